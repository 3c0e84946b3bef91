using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The active app's data log options.
    /// </summary>
    public class CntrlLogView : CntrlSetupView
    {
        public static readonly CntrlLogView Instance = new CntrlLogView();

        /// <summary>
        /// Reads Manager.appInfo, which must be set; ResetLogOption needs no app.
        /// </summary>
        public static void UpdateLogOption()
        {
            AppInfo ai = Manager.appInfo;
            Instance.ShowLines("Append Data: " + ai.DataAppend, "Remove Columns: " + ai.ColRemove,
                "Columns Modified: " + ai.ColModified, "Lock Data File: " + ai.LockDataFile);
        }

        public static void ResetLogOption()
        {
            Instance.ShowLines();
        }
    }
}
