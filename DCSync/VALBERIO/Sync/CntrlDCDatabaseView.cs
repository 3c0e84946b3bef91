using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// Where the active app stores its data on the device.
    /// </summary>
    public class CntrlDCDatabaseView : CntrlSetupView
    {
        public static readonly CntrlDCDatabaseView Instance = new CntrlDCDatabaseView();

        public static void UpdateDCDatabaseSetup()
        {
            AppInfo ai = Manager.appInfo;
            Instance.ShowLines("Save Path: " + ai.SavePath, "Data File: " + ai.DataFileName, "File Type: " + ai.FileType);
        }

        public static void ResetDCDatabaseSetup()
        {
            Instance.ShowLines();
        }
    }
}
