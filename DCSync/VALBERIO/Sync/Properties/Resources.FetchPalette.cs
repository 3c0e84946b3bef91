using System.Drawing;

namespace VALBERIO.Sync.Properties
{
    /// <summary>
    /// The Fetch palette's button pictures (On: up, Dn: pressed). No art exists: blank, transparent
    /// placeholders of the buttons' size.
    /// </summary>
    internal static partial class Resources
    {
        internal static readonly Bitmap btnBrowseOn = new Bitmap(119, 107);
        internal static readonly Bitmap btnBrowseDn = new Bitmap(119, 107);
        internal static readonly Bitmap btnTemplateOn = new Bitmap(119, 107);
        internal static readonly Bitmap btnTemplateDn = new Bitmap(119, 107);
        internal static readonly Bitmap btnFetchOn = new Bitmap(119, 107);
        internal static readonly Bitmap btnFetchDn = new Bitmap(119, 107);
    }
}
