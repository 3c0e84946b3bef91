using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DCSync.Tests
{
    /// <summary>
    /// Runs the real DCSync.exe as the entry assembly of a child AppDomain (Program.Main on an STA
    /// thread) and reaches its main window through a Probe created in that domain.
    /// </summary>
    public sealed class ProgramHost : IDisposable
    {
        readonly AppDomain _domain;
        readonly Thread _ui;
        public readonly Probe Probe;

        public ProgramHost()
        {
            string exe = typeof(VALBERIO.Sync.Const).Assembly.Location;
            _domain = AppDomain.CreateDomain("dcsync" + Guid.NewGuid().ToString("N"), null,
                new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe) });
            _ui = new Thread(() => { try { _domain.ExecuteAssembly(exe); } catch (AppDomainUnloadedException) { } });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.IsBackground = true;
            _ui.Start();
            Probe = (Probe)_domain.CreateInstanceFromAndUnwrap(typeof(Probe).Assembly.Location, typeof(Probe).FullName);
            Probe.WaitForMainForm();
        }

        public void Dispose()
        {
            try { Probe.Close(); } catch { }
            // The domain is not unloaded: under Mono, unloading a domain that ran Windows Forms
            // can crash later forms of the process in libgdiplus.
            _ui.Join(5000);
        }
    }

    /// <summary>Lives in the program's domain; runs calls on its UI thread and hands back plain values.</summary>
    public class Probe : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public Form MainForm { get; private set; }

        public void WaitForMainForm()
        {
            for (int i = 0; i < 300 && MainForm == null; i++)
            {
                if (Application.OpenForms.Count > 0)
                    MainForm = Application.OpenForms[0];
                else
                    Thread.Sleep(100);
            }
            if (MainForm == null)
                throw new TimeoutException("the main window did not open");
            for (int i = 0; i < 100 && !MainForm.IsHandleCreated; i++)
                Thread.Sleep(100);
        }

        /// <summary>Runs f on the UI thread and returns its result.</summary>
        public T Ui<T>(Func<T> f)
        {
            return (T)MainForm.Invoke(f);
        }

        public string Caption() { return Ui(() => MainForm.Text); }

        /// <summary>Creates a T in the program's domain; its calls then run there.</summary>
        public T New<T>() where T : MarshalByRefObject, new() { return new T(); }

        public void Close()
        {
            if (MainForm != null && !MainForm.IsDisposed)
                MainForm.BeginInvoke((Action)(() => MainForm.Close()));
        }
    }

    /// <summary>
    /// Lives in the program's domain and answers its message boxes and file dialogs (under Mono,
    /// Forms of Application.OpenForms) once each, on the tick after it first saw them open: with
    /// the next queued answer (a button's text; for a file dialog the file name), or by closing the
    /// box when none is queued. Each box is logged as "caption|text|answer" ("!" when closed).
    /// </summary>
    public sealed class BoxPresser
    {
        readonly Queue<string> _answers = new Queue<string>();
        readonly List<string> _boxes = new List<string>();
        readonly HashSet<Form> _seen = new HashSet<Form>();
        readonly HashSet<Form> _answered = new HashSet<Form>();

        static Form Main { get { return Application.OpenForms[0]; } }

        public BoxPresser()
        {
            Thread presser = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(200);
                    try { Main.BeginInvoke((Action)Press); } catch { }
                }
            });
            presser.IsBackground = true;
            presser.Start();
        }

        /// <summary>Queues the answers for the next boxes.</summary>
        public void Answer(params string[] answers)
        {
            lock (_answers)
                foreach (string a in answers)
                    _answers.Enqueue(a);
        }

        /// <summary>The boxes answered since the last call.</summary>
        public string[] Take()
        {
            lock (_boxes)
            {
                string[] b = _boxes.ToArray();
                _boxes.Clear();
                return b;
            }
        }

        void Press()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != Main && f.Visible && !_answered.Contains(f)).ToList())
            {
                if (_seen.Add(f))
                    continue;
                _answered.Add(f);
                List<Control> all = Descendants(f).ToList();
                System.Reflection.FieldInfo textField = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                string text = textField != null ? (string)textField.GetValue(f) : string.Join(" ", all.OfType<Label>().Select(l => l.Text));
                string answer;
                lock (_answers)
                    answer = _answers.Count > 0 ? _answers.Dequeue() : null;
                lock (_boxes)
                    _boxes.Add(f.Text + "|" + text + "|" + (answer ?? "!"));
                // A file dialog's file name box is its last plain ComboBox.
                ComboBox name = all.OfType<ComboBox>().LastOrDefault(c => c.GetType() == typeof(ComboBox));
                if (answer == null)
                    f.Close();
                else if (!(f.GetType().Name.Contains("MessageBox")) && name != null)
                {
                    Button ok = all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save");
                    // An open dialog is first taken to the file's folder, as a user would: under Mono
                    // one with no start folder opens where the last was left, or on the Desktop when
                    // that folder is gone, and takes no file while its folder does not exist.
                    if (ok.Text.Replace("&", "") == "Open")
                    {
                        name.Text = Path.GetDirectoryName(answer);
                        ok.PerformClick();
                    }
                    name.Text = answer;
                    ok.PerformClick();
                }
                else
                    all.OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
            }
        }

        /// <summary>Every control inside c, depth first.</summary>
        public static IEnumerable<Control> Descendants(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (Control y in Descendants(x))
                    yield return y;
            }
        }
    }
}
