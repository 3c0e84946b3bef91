using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The loader: the buttons that add a new app to the suite.
    /// </summary>
    internal static class AppSelector
    {
        /// <summary>
        /// Opens the loader in the main window.
        /// </summary>
        public static void CreateApp()
        {
            MainForm form = DC.GetMainForm() as MainForm;
            if (form != null)
            {
                form.ShowLoader(true);
            }
        }

        /// <summary>
        /// A blank standard app with one visible field that takes input; ReloadApp makes its name
        /// unique.
        /// </summary>
        public static AppInfo BlankApp()
        {
            AppInfo ai = new AppInfo { FriendlyName = "New App", AppType = AppType.Standard, RGBMain = AppInfo.DefaultRGBMain, RGBSelect = AppInfo.DefaultRGBSelect };
            FieldInfo fi = new FieldInfo(ai) { DisplayName = "Field 1", CaptureName = "Field1", CntrlType = ControlType.LargeTextBox, AllowedInput = AllowedInputType.Any, DisplayOrder = 1 };
            ai.AddField(fi);
            return ai;
        }

        /// <summary>
        /// Adds the apps of another suite file (a VALBERIO_App.xml or .dcf, or the predefined apps
        /// file) to this suite; a file that does not load is reported and adds nothing.
        /// </summary>
        public static void LoadFile(string path)
        {
            DCSuiteXML suite;
            try
            {
                suite = DCSuiteXML.LoadFromFile(path);
            }
            catch (Exception exception)
            {
                VALBERIOMsgBox.Show("The selected file [" + path + "] could not be opened.\n\n" + exception.Message, "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            foreach (AppInfo ai in suite.Apps)
            {
                Manager.ReloadApp(ai);
            }
        }
    }
}
