using System;
using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The active app's details; its friendly name is edited here on the working copy.
    /// </summary>
    public class CntrlAppSetupView : CntrlSetupView
    {
        public static readonly CntrlAppSetupView Instance = new CntrlAppSetupView();

        readonly System.Windows.Forms.TextBox friendlyName;
        /// <summary>
        /// True while the box is filled from the app, so that change is not written back to it.
        /// </summary>
        bool loading;

        CntrlAppSetupView()
        {
            friendlyName = AddEditBox("Friendly Name");
            friendlyName.TextChanged += new EventHandler(friendlyName_TextChanged);
            // Disabled until an app is loaded, so nothing can be typed with no app.
            friendlyName.Enabled = false;
        }

        void friendlyName_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke changes the working copy's name at once.
            if (!loading && Manager.appInfo != null)
            {
                Manager.appInfo.FriendlyName = friendlyName.Text;
            }
        }

        public static void LoadAppData()
        {
            // Needs an active app; a null appInfo throws on the first member read.
            AppInfo ai = Manager.appInfo;
            Instance.loading = true;
            Instance.friendlyName.Text = ai.FriendlyName;
            Instance.friendlyName.Enabled = true;
            Instance.loading = false;
            Instance.ShowLines("App Name: " + ai.AppName, "App Type: " + ai.AppType, "Driver: " + ai.Driver,
                "App Order: " + ai.AppOrder, "Fields: " + ai.Fields7.Count, "Lookup Files: " + ai.LookupFiles.Count);
        }

        public static void ClearAppData()
        {
            Instance.loading = true;
            Instance.friendlyName.Text = string.Empty;
            Instance.friendlyName.Enabled = false;
            Instance.loading = false;
            Instance.ShowLines();
        }
    }
}
