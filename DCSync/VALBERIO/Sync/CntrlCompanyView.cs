using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The active app's colours and parameters.
    /// </summary>
    public class CntrlCompanyView : CntrlSetupView
    {
        public static readonly CntrlCompanyView Instance = new CntrlCompanyView();

        /// <summary>
        /// The form is not used; the lines come from Manager.appInfo, which must be set.
        /// </summary>
        public static void LoadAppData(Form main)
        {
            AppInfo ai = Manager.appInfo;
            Instance.ShowLines("Main Colour: " + ai.RGBMain_Str, "Second Colour: " + ai.RGBSecond_Str,
                "Select Colour: " + ai.RGBSelect_Str, "Parameters: " + ai.Params);
        }

        /// <summary>
        /// Needs no active app.
        /// </summary>
        public static void ClearAppData(Form main)
        {
            Instance.ShowLines();
        }
    }
}
