using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;

namespace VALBERIO.Sync
{
    /// <summary>
    /// Implements a third-party specific behaviors by a third-party
    /// program which runs on VALBERIO precollectors.
    /// </summary>
    public abstract class ThirdPartyConfig
    {
        protected ThirdPartyConfig() { }

        public virtual Image GetAboutLogo() { return null; }

        public virtual Image GetLogo() { return null; }

        /// <summary>
        /// The default adds nothing to the dictionary.
        /// </summary>
        public virtual void SetButtonImages(
            Dictionary<TwoStateBtn, ButtonTwoState> TwoStateImages) { }

        public virtual string GetRegistrationUrl() { return null; }

        /// <summary>
        /// Uplink stays on unless a vendor turns it off, while update checks stay off unless a
        /// vendor turns them on.
        /// </summary>
        public virtual bool SupportDCUplink() { return true; }

        public virtual bool SupportUpdateCheck() { return false; }

        public virtual Image GetAppStatusBar() { return null; }
    }
}
