using System;
using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The suite settings; the sync server address is edited here on the working copy.
    /// </summary>
    public class CntrlSyncParmsView : CntrlSetupView
    {
        public static readonly CntrlSyncParmsView Instance = new CntrlSyncParmsView();

        readonly System.Windows.Forms.TextBox serverIP;
        bool loading;

        CntrlSyncParmsView()
        {
            serverIP = AddEditBox("Sync Server IP");
            serverIP.TextChanged += new EventHandler(serverIP_TextChanged);
        }

        void serverIP_TextChanged(object sender, EventArgs e)
        {
            // Typed text goes straight into the working copy. With no suite loaded it is dropped.
            if (!loading && Manager.suiteInfo != null)
            {
                Manager.suiteInfo.ServerIP = serverIP.Text;
            }
        }

        public static void LoadSuiteData()
        {
            SuiteInfo si = Manager.suiteInfo;
            // The flag stops this programmatic change from being written back to the working copy
            // through TextChanged.
            Instance.loading = true;
            Instance.serverIP.Text = si.ServerIP;
            Instance.loading = false;
            Instance.ShowLines("Server Port: " + si.ServerPort, "Apps Per Page: " + si.AppsPerPage,
                "Back Colour: " + si.BackColor, "Logo: " + si.Logo, "Version: " + si.Version);
        }
    }
}
