using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;
using VALBERIO.Dashboard;
using VALBERIO.Sync;
using Xunit;

namespace DCSync.Tests
{
    /// <summary>
    /// Lives in the program's domain: works the Fetch tab's palette (CntrlFetchPalette) as a user
    /// would, on the UI thread, and answers the boxes and dialogs it opens with the queued button
    /// texts (none queued: the box is closed). Each box is logged as "caption|text|answer".
    /// </summary>
    public class FetchSide : MarshalByRefObject
    {
        /// <summary>
        /// A null lifetime service gives the remote object an unlimited lease, so its proxy does
        /// not expire between slow test steps.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static Assembly Exe { get { return typeof(Const).Assembly; } }
        /// <summary>
        /// The program's main form is its first open form.
        /// </summary>
        static Form Main { get { return Application.OpenForms[0]; } }
        readonly BoxPresser _boxes = new BoxPresser();

        static IEnumerable<Control> All(Control c)
        {
            return BoxPresser.Descendants(c);
        }

        static Control Palette { get { return All(Main).First(c => c.GetType().Name == "CntrlFetchPalette"); } }

        /// <summary>
        /// Reads a private field by name, so the names must match the palette's fields.
        /// </summary>
        static T Part<T>(Control palette, string field) { return (T)palette.GetType().GetField(field, Any).GetValue(palette); }

        T Ui<T>(Func<T> f, params string[] answers)
        {
            // Answers are queued before the call. A box opens during the call and blocks the UI
            // thread until it is answered.
            _boxes.Answer(answers);
            return (T)Main.Invoke(f);
        }

        public string[] TakeBoxes()
        {
            return _boxes.Take();
        }

        public void Type(string location) { Ui(() => Part<TextBox>(Palette, "txtLocation").Text = location); }

        public void Check(string box, bool value, params string[] answers)
        {
            Ui(() => Part<CheckBox>(Palette, box).Checked = value, answers);
        }

        /// <summary>Clicks a palette button and waits for the device operation it started.</summary>
        public void Click(string button, params string[] answers)
        {
            Ui(() =>
            {
                ((MainForm)Main).ShowTab("Fetch");
                Part<Button>(Palette, button).PerformClick();
                return 0;
            }, answers);
            // The click only starts the device operation, so it is waited for, and then the UI
            // thread is flushed once more.
            DeviceSide.WaitIdle(DeviceSide.Rapi);
            Main.Invoke((MethodInvoker)delegate { });
        }

        /// <summary>What a new palette (the next start) shows: location, backup, result, zip.</summary>
        public string[] NextStart()
        {
            return Ui(() =>
            {
                // A fresh palette reads the kept settings, as one built at the next start would.
                // It is disposed at once.
                using (Control p = (Control)Activator.CreateInstance(Exe.GetType("VALBERIO.Sync.CntrlFetchPalette"), true))
                    return new[] { Part<TextBox>(p, "txtLocation").Text, Part<CheckBox>(p, "chkBackup").Checked.ToString(),
                        Part<CheckBox>(p, "chkFetch").Checked.ToString(), Part<CheckBox>(p, "chkZip").Checked.ToString() };
            });
        }

        public string Setting(string name) { return DC.Settings.GetText(name); }

        public string FetchDir() { return Const.FETCH_STORAGE_DIR; }

        public void Setting(string name, string value) { DC.Settings.Option(name, value); }

        public bool Connected()
        {
            // Polls up to 10 s for the manager to report the device.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                if ((bool)DeviceSide.Call(DeviceSide.Rapi, "GetRetrievingData"))
                    return true;
            return false;
        }

        /// <summary>Lists the device's data files with their apps, as a sync does; the device suite's app becomes the active app.</summary>
        public void Bind(string binDir, string dbDir)
        {
            DCSuiteXML suite = DeviceSide.Bind(binDir, dbDir);
            // The suite's first app becomes the active app that the fetch and template use.
            Exe.GetType("VALBERIO.Suite.Manager").GetField("appInfo").SetValue(null, suite.Apps[0]);
        }

        public string SelectedTab() { return Ui(() => All(Main).OfType<TabControl>().First().SelectedTab.Name); }

        public string[] ViewLines()
        {
            return Ui(() => All(All(Main).First(c => c.GetType().Name == "CntrlFetchView")).OfType<ListBox>().First()
                .Items.Cast<object>().Select(o => o.ToString()).ToArray());
        }
    }

    public class FetchTests : IDisposable
    {
        /// <summary>
        /// These settings outlive the program, so the constructor saves them and Dispose restores
        /// them.
        /// </summary>
        static readonly string[] Kept = { "FetchLocation", "FetchBackup", "FetchResult", "FetchZip" };
        readonly string _root = Path.Combine(Path.GetTempPath(), "dcfetch_" + Guid.NewGuid().ToString("N"));
        readonly string _bin, _db, _loc;
        readonly string[] _kept;
        readonly ProgramHost _host;
        readonly FetchSide _side;

        public FetchTests()
        {
            _bin = Path.Combine(_root, "device", "Program Files", "DCSuite", "Bin");
            _db = Path.Combine(_root, "device", "Program Files", "DCSuite", "Database");
            _loc = Path.Combine(_root, "fetched");
            Directory.CreateDirectory(_bin);
            Directory.CreateDirectory(_db);
            Directory.CreateDirectory(_loc);
            File.WriteAllText(Path.Combine(_bin, "VALBERIO_App.xml"),
                "<DCSuite><AppInfo><App><AppName>Inv</AppName><DataFileName>Counts.csv</DataFileName><FileType>0</FileType>"
                + "<Fields><Field><CaptureName>Qty</CaptureName><CaptureOrder>2</CaptureOrder></Field>"
                + "<Field><CaptureName>Item</CaptureName><CaptureOrder>1</CaptureOrder></Field></Fields></App></AppInfo></DCSuite>");
            using (var c = new SQLiteConnection("Data Source=" + Path.Combine(_db, "Count.Inv.db")))
            {
                c.Open();
                new SQLiteCommand("CREATE TABLE Inv (id integer PRIMARY KEY, Item TEXT, Qty TEXT); INSERT INTO Inv (Item, Qty) VALUES ('A', '1'), ('B', '2')", c).ExecuteNonQuery();
            }
            File.WriteAllText(Path.Combine(_root, "device", "registry.txt"), "Software\\VALBERIO\\DCSuite\\Version=4.1.2\n");
            // Set before the program starts, so it finds the device at once.
            Environment.SetEnvironmentVariable("DCSYNC_DEVICE", Path.Combine(_root, "device"));
            _host = new ProgramHost();
            _side = _host.Probe.New<FetchSide>();
            _kept = Kept.Select(_side.Setting).ToArray();
        }

        public void Dispose()
        {
            // Restored through the program's domain, so this must run before the host is disposed.
            for (int i = 0; i < Kept.Length; i++)
                _side.Setting(Kept[i], _kept[i]);
            _host.Dispose();
            Environment.SetEnvironmentVariable("DCSYNC_DEVICE", null);
            Directory.Delete(_root, true);
        }

        [Fact]
        public void BrowseAndTheCheckBoxesAreKeptForTheNextStart()
        {
            _side.Type(_loc);
            _side.Click("btnBrowse");
            _side.Check("chkFetch", true);
            _side.Check("chkZip", true);
            // Checking backup opens a "Backup" box. The answer No leaves it unchecked, so the next
            // start shows False.
            _side.Check("chkBackup", true, "No");

            Assert.Equal(_loc, _side.Setting("FetchLocation"));
            Assert.Single(_side.TakeBoxes(), b => b.StartsWith("Backup|"));
            // Order: location, backup, result (chkFetch), zip.
            Assert.Equal(new[] { _loc, "False", "True", "True" }, _side.NextStart());
        }

        [Fact]
        public void FetchWritesTheDeviceDataIntoTheLocationWithBackupZipAndResult()
        {
            string old = Path.Combine(_loc, "old.txt");
            File.WriteAllText(old, "mine");
            // A day-old file in the location. With backup on, it must turn up under Backup with
            // its content kept.
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-1));
            Assert.True(_side.Connected());
            _side.Bind(_bin, _db);
            _side.Type(_loc);
            _side.Check("chkBackup", true, "Yes");
            _side.Check("chkZip", true);
            _side.Check("chkFetch", true);

            _side.Click("btnFetchEx");

            Assert.Equal("mine", File.ReadAllText(Directory.GetFiles(Path.Combine(_loc, "Backup"), "old.txt", SearchOption.AllDirectories).Single()));
            // With zip on, the location holds Counts.zip and not a loose Counts.csv.
            Assert.Equal(new[] { "Counts.zip", "old.txt" }, Directory.GetFiles(_loc).Select(Path.GetFileName).OrderBy(f => f));
            using (ZipFile zip = ZipFile.Read(Path.Combine(_loc, "Counts.zip")))
            using (var text = new StreamReader(zip["Counts.csv"].OpenReader()))
                Assert.Equal(new[] { "Item,Qty", "A,1", "B,2" }, text.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal("Fetch", _side.SelectedTab());
            Assert.Contains(_side.ViewLines(), l => l.StartsWith("Counts.csv - ") && l.Contains("2 rows"));
        }

        [Fact]
        public void StartFetchesQuietlyWhenALocationIsKept()
        {
            // The kept location makes the next start fetch without asking. The only report line
            // expected is the completion.
            _side.Setting("FetchLocation", _loc);
            _host.Dispose();
            using (var next = new ProgramHost())
            {
                DeviceSide dev = next.Probe.New<DeviceSide>();
                // Polls up to 10 s for the first report line.
                for (int i = 0; i < 100 && dev.Report().Length == 0; i++)
                    Thread.Sleep(100);
                Assert.Equal(new[] { "Task completed." }, dev.Report());
            }
        }

        [Fact]
        public void FetchWithoutLocationAsksForOne()
        {
            _side.Bind(_bin, _db);
            // An empty location asks for a folder and writes nothing.
            _side.Type("");

            _side.Click("btnFetchEx");

            Assert.Contains("Select the folder to fetch the device's data into.", _side.TakeBoxes().Single());
            Assert.False(File.Exists(Path.Combine(_side.FetchDir(), "Counts.csv")));
        }

        [Fact]
        public void TemplateShowsTheActiveAppsDataFileHeader()
        {
            // With no active app, the template gives this box.
            _side.Click("btnTemplate");
            Assert.StartsWith("Sync Suite|Load a valid application", _side.TakeBoxes().Single());

            _side.Bind(_bin, _db);
            _side.Click("btnTemplate");
            // After Bind, the box text is the app's header in capture order.
            Assert.EndsWith(" - Template|Item,Qty|!", _side.TakeBoxes().Single());
        }
    }
}
