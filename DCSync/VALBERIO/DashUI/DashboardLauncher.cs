using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.QuickBooks;
using VALBERIO.Sync;
using VALBERIO.Sync.QuickBooks;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The launch system on a screen of the handheld's size: the dashboard shows a tile per app of
    /// the suite, and a tile's click runs its app in the runner on the same screen, with the keys
    /// and the mouse, until it is left.
    /// </summary>
    public class DashboardLauncher
    {
        readonly Control screen;
        readonly CntrlDashboard2 dashboard = new CntrlDashboard2();
        List<AppInfo> apps = new List<AppInfo>();
        ControlAbs running;

        public DashboardLauncher(Control screen)
        {
            this.screen = screen;
            screen.Controls.Add(dashboard);
        }

        public CntrlDashboard2 Dashboard
        {
            get { return dashboard; }
        }

        /// <summary>
        /// The app started from a tile, or null while the dashboard shows.
        /// </summary>
        public ControlAbs Running
        {
            get { return running; }
        }

        /// <summary>
        /// Lays out the tiles of apps with the suite's page size, pictures and colour.
        /// </summary>
        public void Show(List<AppInfo> apps, SuiteInfo suite, Action settingsBtnPressed)
        {
            Leave();
            this.apps = apps;
            List<IAppTile> tiles = new List<IAppTile>();
            for (int i = 0; i < apps.Count; i++)
            {
                AppInfo ai = apps[i];
                CntrlAppButton tile;
                bool startable = true;
                if (ai.isDCUplink())
                {
                    // This copy has no licence: the uplink tile stays grey and starts nothing.
                    AppButtonDCUplink uplink = new AppButtonDCUplink();
                    uplink.Licensed = startable = DC.IsSyncAllowed();
                    tile = uplink;
                }
                else
                    tile = new CntrlAppButton();
                tile.Init(ai.FriendlyName, ai.RGBSecond, ai.RGBMain, ai.AppName, i);
                tile.AppInfo = ai;
                if (startable)
                    tile.AppClicked += index => StartApp(index);
                tiles.Add(tile);
            }
            int perPage;
            int.TryParse(suite.AppsPerPage, out perPage);
            dashboard.SettingsBtnPressed = settingsBtnPressed;
            dashboard.SetupDashboardUI(tiles, perPage, suite.SettingsImage, suite.Logo, XVH.StrToColor(suite.BackColor, Color.Black));
            dashboard.BringToFront();
        }

        /// <summary>
        /// The product's own app for ai first, then the QuickBooks app, else a standard app.
        /// </summary>
        public static ControlAbs CreateApp(AppInfo ai)
        {
            ControlAbs app = DashboardConfig.Current == null ? null : DashboardConfig.Current.GetCustomApp(ai);
            if (app == null && ai is QBAppInfo)
                app = new QBControl(ai);
            if (app == null)
                app = new AppLogic(ai);
            return app;
        }

        /// <summary>
        /// Runs the app of the tile with this index over the dashboard; false when it did not start.
        /// </summary>
        public bool StartApp(int appIndex)
        {
            Leave();
            ControlAbs app = CreateApp(apps[appIndex]);
            Control view = (Control)app.App;
            view.Location = Point.Empty;
            screen.Controls.Add(view);
            view.BringToFront();
            if (!app.OnStart())
            {
                screen.Controls.Remove(view);
                app.Dispose();
                return false;
            }
            running = app;
            Forward(view);
            return true;
        }

        void Forward(Control c)
        {
            c.KeyPress += (s, e) => { if (running != null) running.OnKeyPressPreview(e.KeyChar); };
            c.KeyUp += (s, e) => { if (running != null) running.OnKeyUpPreview(e.KeyValue); };
            c.MouseMove += (s, e) => { if (running != null) running.OnMouseMove(); };
            foreach (Control child in c.Controls)
                Forward(child);
        }

        /// <summary>
        /// Closes the running app, if any, and the dashboard is back.
        /// </summary>
        public void Leave()
        {
            if (running == null)
                return;
            ControlAbs app = running;
            running = null;
            screen.Controls.Remove((Control)app.App);
            app.Dispose();
        }
    }
}
