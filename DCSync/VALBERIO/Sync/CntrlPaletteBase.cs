using System.Windows.Forms;

namespace VALBERIO.Sync
{
    /// <summary>
    /// A palette: the row of buttons and settings a tab of the main window shows above its view.
    /// </summary>
    public class CntrlPaletteBase : UserControl
    {
        /// <summary>
        /// Sets the palette up again, loading the saved layouts when asked.
        /// </summary>
        public virtual void Init(bool loadLayouts)
        {
        }

        /// <summary>
        /// Turns the palette's buttons on or off while a job runs.
        /// </summary>
        public virtual void EnableButtons(bool enabled)
        {
        }
    }
}
