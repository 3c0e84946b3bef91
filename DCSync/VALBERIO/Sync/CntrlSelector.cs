using System.Windows.Forms;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// Chooses what the main window shows.
    /// </summary>
    internal static class CntrlSelector
    {
        /// <summary>
        /// Brings the suite manager, the "Program Setup" tab, to the front.
        /// </summary>
        public static void ShowDCSuiteManager(SessionType sessionType)
        {
            MainForm form = DC.GetMainForm() as MainForm;
            if (form != null)
            {
                form.ShowTab("Program Setup");
            }
        }

        /// <summary>
        /// Shows the suite that the working copy now holds (as loaded from the device); callable
        /// from a device operation's thread.
        /// </summary>
        public static void RefreshApps()
        {
            Form form = DC.GetMainForm();
            if (form != null && !form.IsDisposed)
            {
                form.Invoke((MethodInvoker)delegate { Manager.LoadDCSuite(0); });
            }
        }
    }
}
