using System.Windows.Forms;

namespace VALBERIO.Sync
{
    /// <summary>
    /// A sub-tab of a main window tab that shows one palette.
    /// </summary>
    public class CntrlPaletteSubTabView : UserControl
    {
        private readonly CntrlPaletteBase palette;

        public CntrlPaletteSubTabView(CntrlPaletteBase palette)
        {
            this.palette = palette;
            palette.Dock = DockStyle.Fill;
            Controls.Add(palette);
        }

        public CntrlPaletteBase Palette { get { return palette; } }
    }
}
