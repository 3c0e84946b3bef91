using System.Collections.Generic;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The active app's screen: its fields in display order.
    /// </summary>
    public class CntrlScreenView : CntrlSetupView
    {
        public static readonly CntrlScreenView Instance = new CntrlScreenView();

        /// <summary>
        /// The suite's dashboard on a screen of the handheld's size: a tile per app, each starting
        /// its app in the runner.
        /// </summary>
        public readonly VALBERIO.DashUI.DashboardLauncher Dashboard;

        public CntrlScreenView()
        {
            Panel screen = new Panel { Dock = DockStyle.Left, Width = 240 };
            Controls.Add(screen);
            Dashboard = new VALBERIO.DashUI.DashboardLauncher(screen);
        }

        public static void LoadAppData(Form main)
        {
            List<string> lines = new List<string>();
            foreach (FieldInfo fi in Manager.appInfo.Fields7)
            {
                lines.Add(fi.DisplayOrder + ". " + fi.DisplayName + " [" + fi.CaptureName + "] " + fi.CntrlType);
            }
            Instance.ShowLines(lines.ToArray());
            Instance.Dashboard.Show(Manager.storage.Apps, Manager.suiteInfo, null);
        }

        public static void ClearAppData(Form main)
        {
            Instance.ShowLines();
            if (Manager.storage != null && Manager.suiteInfo != null)
                Instance.Dashboard.Show(Manager.storage.Apps, Manager.suiteInfo, null);
        }
    }
}
