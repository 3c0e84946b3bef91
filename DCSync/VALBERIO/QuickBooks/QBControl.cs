/*
 * Hosts the QuickBooks view in the dashboard. GetNewViewInstance builds the view, OnViewCreated
 * passes the control's Logic into it, and OnStart hands App to Logic.Start and returns its result.
 */
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Sync.QuickBooks;

namespace VALBERIO.QuickBooks
{
    public class QBControl : AppControlAbs
    {
        private QBTable qbTable;
       
        #region Constructor's
        public QBControl(AppInfo info)
            : base(info)
        {         
        }
        #endregion

        #region Override's

        protected override IAppView GetNewViewInstance ()
        {
            return new QuickBooks ();
        }

        /// <summary>
        /// The cast assumes App holds the QuickBooks view built by GetNewViewInstance; any other
        /// type throws InvalidCastException.
        /// </summary>
        protected override void OnViewCreated()
        {
            ((QuickBooks)App).Logic = Logic;
        }

        public override bool OnStart()
        {
            return Logic.Start(this.App, true, true);
        }

        protected override void OnCleanup ()
        {
            base.OnCleanup ();
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// These input and field hooks are empty, so those events do nothing here.
        /// </summary>
        public override void OnModifyFieldInfo() { }
        public override void OnKeyPressPreview(char c) { }
        public override void OnKeyUpPreview(int keyCode) { }
        public override void OnMouseMove() { }

        #endregion
    }
}
