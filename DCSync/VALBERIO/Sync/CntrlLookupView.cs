using System.Collections.Generic;
using System.Windows.Forms;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The active app's lookup files.
    /// </summary>
    public class CntrlLookupView : CntrlSetupView
    {
        public static readonly CntrlLookupView Instance = new CntrlLookupView();

        /// <summary>
        /// The form is not used; one line per lookup file, and an app with none shows no lines.
        /// </summary>
        public static void LoadAppData(Form main)
        {
            List<string> lines = new List<string>();
            foreach (LookupFileEx lfex in Manager.appInfo.LookupFiles)
            {
                lines.Add(lfex.OrigFileName + " (" + lfex.Type + "): " + lfex.RealFileName);
            }
            Instance.ShowLines(lines.ToArray());
        }

        public static void ClearAppData(Form main)
        {
            Instance.ShowLines();
        }
    }
}
