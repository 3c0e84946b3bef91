using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The left frame of the main window: the suite's apps in order. Choosing one makes it the app
    /// being edited, after the unsaved-change guard for the app left.
    /// </summary>
    public class CntrlLeftFrame : UserControl
    {
        public static readonly CntrlLeftFrame Instance = new CntrlLeftFrame();

        readonly ListBox list = new ListBox();
        List<AppInfo> apps = new List<AppInfo>();
        int selected = -1;
        bool updating;

        CntrlLeftFrame()
        {
            list.Dock = DockStyle.Fill;
            list.SelectedIndexChanged += new EventHandler(list_SelectedIndexChanged);
            Controls.Add(list);
            Dock = DockStyle.Left;
            Width = 200;
        }

        public ListBox List { get { return list; } }

        /// <summary>
        /// Lists apps by AppOrder and makes the app whose AppOrder is mode the active one; 0
        /// selects none.
        /// </summary>
        public static void UpdateApps(List<AppInfo> apps, byte mode)
        {
            CntrlLeftFrame f = Instance;
            f.updating = true;
            f.apps = apps.OrderBy(ai => ai.AppOrder).ToList();
            f.list.Items.Clear();
            foreach (AppInfo ai in f.apps)
            {
                f.list.Items.Add(ai.FriendlyName);
            }
            f.selected = -1;
            f.list.SelectedIndex = -1;
            f.updating = false;
            int index = f.apps.FindIndex(ai => ai.AppOrder == mode);
            if (index >= 0)
            {
                f.list.SelectedIndex = index;
            }
        }

        void list_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = list.SelectedIndex;
            if (updating || index < 0 || index == selected)
            {
                return;
            }
            string name = apps[index].AppName;
            if (!Manager.CheckAppsCritical())
            {
                // Stays on the app being edited.
                updating = true;
                list.SelectedIndex = selected;
                updating = false;
                return;
            }
            // A save while asking reloads the list, so the app is taken from the list as it is now.
            index = apps.FindIndex(ai => ai.AppName == name);
            if (index >= 0)
            {
                selected = index;
                updating = true;
                list.SelectedIndex = index;
                updating = false;
                Manager.SetActiveApp(apps[index]);
            }
        }
    }
}
