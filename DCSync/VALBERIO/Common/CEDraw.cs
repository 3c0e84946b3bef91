using System.Drawing;
using VALBERIO.Dashboard;

namespace VALBERIO.Common
{
    /// <summary>
    /// Fonts and font colours for the dashboard controls: DPI's fonts and GHelp's font colour.
    /// </summary>
    public static class CEDraw
    {
        public static Font GetFont(float emSize, FontStyle style)
        {
            return DPI.GetFont(emSize, style);
        }

        public static Font GetFontNoRef(float emSize, FontStyle style)
        {
            return DPI.GetFontNoRef(emSize, style);
        }

        public static Color GetFontColor(Color backColor)
        {
            return GHelp.GetFontColor(backColor);
        }
    }
}
