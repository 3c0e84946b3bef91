using System.Windows.Forms;

namespace VALBERIO.Sync
{
    /// <summary>
    /// A tab of the main window: its title, its image and its sub-tabs.
    /// </summary>
    public class CntrlTabHandler : TabPage
    {
        public CntrlTabHandler(string title, int imageIndex)
            : base(title)
        {
            ImageIndex = imageIndex;
        }

        public void Add(CntrlPaletteSubTabView view)
        {
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
        }
    }
}
