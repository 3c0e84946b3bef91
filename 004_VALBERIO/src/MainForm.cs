using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The main window of the program.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = Const.FRIENDLY_NAME;
            ClientSize = new Size(900, 600);
            VALBERIOMsgBox.MainInstance = this;
        }
    }
}
