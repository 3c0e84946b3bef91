using System;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.Sync
{
    static class Program
    {
        /// <summary>
        /// The one device connection of the program; the toolbar's device buttons use it.
        /// </summary>
        internal static RapiManagerClass RapiManager;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Delay.Start();
            VALBERIO.Dashboard.DashboardConfig.Current = new AppDashboardConfig();
            VALBERIO.Dashboard.DashboardConfig.Current.Init();
            RapiManager = new RapiManagerClass();
            RapiManager.StartTimer();
            Application.Run(new MainForm());
        }
    }
}
