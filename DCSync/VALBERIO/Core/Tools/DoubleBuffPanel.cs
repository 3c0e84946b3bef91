using System.Windows.Forms;

namespace VALBERIO.Core.Tools
{
    /// <summary>
    /// Panel that paints through an off-screen buffer to avoid flicker on redraw.
    /// </summary>
    public class DoubleBuffPanel : Panel
    {
        public DoubleBuffPanel()
        {
            // Double buffering is set in the constructor so it applies from the first paint.
            this.DoubleBuffered = true;
        }
    }
}
