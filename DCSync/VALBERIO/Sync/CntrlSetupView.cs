using System.Windows.Forms;

namespace VALBERIO.Sync
{
    /// <summary>
    /// Base of the main window's setup views: a read-only text area showing what the view was
    /// handed, above which a view may place its own edit boxes.
    /// </summary>
    public class CntrlSetupView : UserControl
    {
        protected readonly TextBox details = new TextBox();

        public CntrlSetupView()
        {
            details.Multiline = true;
            details.ReadOnly = true;
            details.ScrollBars = ScrollBars.Vertical;
            details.Dock = DockStyle.Fill;
            Controls.Add(details);
            Dock = DockStyle.Fill;
        }

        public string Details { get { return details.Text; } }

        protected void ShowLines(params string[] lines)
        {
            details.Lines = lines;
        }

        /// <summary>
        /// An edit box with its label docked at the top of the view.
        /// </summary>
        protected TextBox AddEditBox(string label)
        {
            Panel row = new Panel { Dock = DockStyle.Top, Height = 26 };
            TextBox box = new TextBox { Left = 120, Top = 2, Width = 260 };
            row.Controls.Add(box);
            row.Controls.Add(new Label { Text = label, Left = 4, Top = 5, Width = 114 });
            Controls.Add(row);
            details.BringToFront();
            return box;
        }
    }
}
