using System;
using System.IO;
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
}
