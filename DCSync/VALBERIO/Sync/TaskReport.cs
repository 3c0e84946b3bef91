using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The progress view of the main window for device operations: the operation's title, its
    /// report lines and a Cancel button while a cancellable operation runs. Called from pool
    /// threads; each call is passed to the UI thread.
    /// </summary>
    internal static class TaskReport
    {
        internal sealed class View : UserControl
        {
            internal readonly Label Title = new Label { Dock = DockStyle.Top, Height = 20 };
            internal readonly ListBox Lines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            internal readonly Button Cancel = new Button { Dock = DockStyle.Right, Text = "Cancel", Enabled = false };
            internal Action OnCancel;

            public View()
            {
                Dock = DockStyle.Bottom;
                Height = 120;
                Controls.Add(Lines);
                Controls.Add(Cancel);
                Controls.Add(Title);
                Cancel.Click += delegate
                {
                    Cancel.Enabled = false;
                    if (OnCancel != null) OnCancel();
                };
            }
        }

        static View view;

        static void Ui(Action<View> a)
        {
            Form form = DC.GetMainForm();
            if (form == null || form.IsDisposed || !form.IsHandleCreated) return;
            Action run = () =>
            {
                if (view == null || view.IsDisposed)
                {
                    view = new View();
                    form.Controls.Add(view);
                }
                a(view);
            };
            if (form.InvokeRequired) form.BeginInvoke(run); else run();
        }

        /// <summary>Starts an operation's report; a null cancel means it cannot be cancelled.</summary>
        public static void Show(string title, Action cancel)
        {
            Ui(v =>
            {
                v.Title.Text = title;
                v.Lines.Items.Clear();
                v.OnCancel = cancel;
                v.Cancel.Enabled = cancel != null;
                v.Visible = true;
            });
        }

        /// <summary>Adds lines of progress.</summary>
        public static void Run(string[] lines)
        {
            Ui(v => { foreach (string s in lines) v.Lines.Items.Add(s); });
        }

        /// <summary>Adds a line; running false means the operation has stopped with it.</summary>
        public static void Run(string line, bool running)
        {
            Ui(v =>
            {
                v.Lines.Items.Add(line);
                if (!running) v.Cancel.Enabled = false;
            });
        }

        /// <summary>Adds lines of steps that are done.</summary>
        public static void Done(string[] lines)
        {
            Run(lines);
        }

        /// <summary>The operation is done; a null or empty line adds nothing.</summary>
        public static void Done(string line)
        {
            Ui(v =>
            {
                if (!String.IsNullOrEmpty(line)) v.Lines.Items.Add(line);
                v.Cancel.Enabled = false;
            });
        }

        /// <summary>The operation has finished with its closing line.</summary>
        public static void Finish(string line)
        {
            Done(line);
        }
    }
}
