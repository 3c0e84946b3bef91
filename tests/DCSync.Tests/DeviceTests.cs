using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Sync;
using Xunit;

namespace DCSync.Tests
{
    /// <summary>
    /// Lives in the program's domain: drives the program's one RapiManagerClass (Program.RapiManager)
    /// from a test thread and waits for each operation's pool thread to end.
    /// </summary>
    public class DeviceSide : MarshalByRefObject
    {
        /// <summary>
        /// The program's members are reached by reflection, many of them private or static.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static Assembly Exe { get { return typeof(Const).Assembly; } }
        internal static object Rapi { get { return Exe.GetType("VALBERIO.Sync.Program").GetField("RapiManager", Any).GetValue(null); } }

        internal static object Call(object o, string name, params object[] args)
        {
            // Picks the first method with this name and argument count whose first parameter
            // accepts args[0]. Later parameters are not checked. A null args[0] matches nothing,
            // so it is only usable with no arguments.
            return o.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length
                && (args.Length == 0 || m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]))).Invoke(o, args);
        }

        public string AppDir() { return Const.APP_STORAGE_DIR; }
        public string SyncDir() { return Const.SYNC_STORAGE_DIR; }
        public string FetchDir() { return Const.FETCH_STORAGE_DIR; }

        public bool WaitConnected(bool connected)
        {
            // Polls up to 100 × 100 ms = 10 s. GetRetrievingData and WMDCStatus must both equal
            // `connected`.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                if ((bool)Call(Rapi, "GetRetrievingData") == connected && VALBERIOSyncSettings.WMDCStatus == connected)
                    return true;
            return false;
        }

        /// <summary>Starts an operation of RapiManagerClass, waits for its end; true when it was queued.</summary>
        public bool Run(string op, object arg)
        {
            object rapi = Rapi;
            // A null arg selects the parameterless overload, since Call cannot match a null
            // argument.
            bool queued = (bool)(arg == null ? Call(rapi, op) : Call(rapi, op, arg));
            WaitIdle(rapi);
            return queued;
        }

        internal static void WaitIdle(object rapi)
        {
            System.Reflection.FieldInfo busy = rapi.GetType().GetField("RetrievingData", Any);
            // Waits up to 300 × 100 ms = 30 s while the operation runs.
            for (int i = 0; i < 300 && (bool)busy.GetValue(rapi); i++)
                Thread.Sleep(100);
            // An empty Invoke waits for the UI thread. Work the operation posted there earlier
            // runs first, so the report lines are in place afterwards.
            DC.GetMainForm().Invoke((MethodInvoker)delegate { });
        }

        public string ExceptionEvent() { return (string)Call(Rapi, "GetExceptionEvent"); }

        public void Setting(string name, string value) { DC.Settings.Option(name, value); }

        /// <summary>The progress view's lines.</summary>
        public string[] Report()
        {
            Form f = DC.GetMainForm();
            // Controls are read on the UI thread. With no View shown the result is empty.
            return (string[])f.Invoke(new Func<string[]>(() =>
            {
                Control view = f.Controls.Cast<Control>().FirstOrDefault(c => c.GetType().Name == "View");
                return view == null ? new string[0] : view.Controls.OfType<ListBox>().First().Items.Cast<object>().Select(o => o.ToString()).ToArray();
            }));
        }

        /// <summary>Binds the device's data files to the device suite's apps as a sync does; the suite.</summary>
        internal static DCSuiteXML Bind(string binDir, string dbDir)
        {
            // RapiOps is non-public and its constructor takes the RapiState.
            object state = Activator.CreateInstance(Exe.GetType("VALBERIO.Sync.RapiState"), true);
            object ops = Activator.CreateInstance(Exe.GetType("VALBERIO.Sync.DCRapiOps.RapiOps"), Any, null, new[] { state }, null);
            DCSuiteXML suite = DCSuiteXML.LoadFromPath(binDir);
            Call(ops, "BindDataFilesWithApps", Call(Rapi, "GetSyncInfo"), suite, DataFileXML.LoadFromPath(dbDir));
            return suite;
        }

        /// <summary>Binds the device's data files to the device suite's apps as a sync does, then fetches.</summary>
        public bool Fetch(string binDir, string dbDir)
        {
            Bind(binDir, dbDir);
            // The list is passed as one argument, so Call picks the CheckDevCon overload whose
            // first parameter takes a List<object>.
            return Run("CheckDevCon", new List<object> { null, false, false, true });
        }

        /// <summary>Starts InstallNewVersion, closes the message box it shows and returns its caption.</summary>
        public string InstallNewVersionBox()
        {
            // Created before the call so it catches the box InstallNewVersion opens.
            BoxPresser boxes = new BoxPresser();
            object rapi = Rapi;
            Call(rapi, "InstallNewVersion");
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
            {
                string box = boxes.Take().FirstOrDefault();
                if (box != null)
                {
                    WaitIdle(rapi);
                    // Boxes are logged as "caption|text|answer"; the first part is the caption.
                    return box.Split('|')[0];
                }
            }
            return null;
        }
    }

    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// A unique root per test instance, so parallel runs never share a device folder.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "dcdevice_" + Guid.NewGuid().ToString("N"));
        readonly string _save;
        readonly string _bin, _db;
        readonly ProgramHost _host;
        readonly DeviceSide _dev;

        /// <summary>libc's chmod: the test starts no process of its own.</summary>
        [System.Runtime.InteropServices.DllImport("libc")]
        static extern int chmod(string path, int mode);

        public DeviceTests()
        {
            // The save path lies outside the device folder and is deleted separately in Dispose.
            _save = _root + "_out";
            _bin = Path.Combine(_root, "Program Files", "DCSuite", "Bin");
            _db = Path.Combine(_root, "Program Files", "DCSuite", "Database");
            Directory.CreateDirectory(_bin);
            Directory.CreateDirectory(_db);
            File.WriteAllText(Path.Combine(_bin, "VALBERIO_App.xml"), SuiteXml(_save));
            File.WriteAllText(Path.Combine(_bin, "Inv_1.db"), "lookup");
            File.WriteAllText(Path.Combine(_bin, "valberioDI.xml"), "<DeviceInfoXML><SN>SN-42</SN></DeviceInfoXML>");
            // Count.Inv.db is listed with <r>3</r> and Old.Inv.db with <r>0</r>. Empty.Inv.db is
            // not listed. The fetch test expects no report line for Old.
            File.WriteAllText(Path.Combine(_db, "valberioDF.xml"), "<dfi><dfs>"
                + "<df><f>\\Program Files\\DCSuite\\Database\\Count.Inv.db</f><r>3</r></df>"
                + "<df><f>\\Program Files\\DCSuite\\Database\\Old.Inv.db</f><r>0</r></df></dfs></dfi>");
            DataDb("Count.Inv.db", "Inv", "A", "B", "C");
            DataDb("Empty.Inv.db", "Inv");
            DataDb("Old.Inv.db", "Inv", "Z");
            // App Gone is not in the suite, so this file has no app to go to.
            DataDb("Stray.Gone.db", "Gone", "Y");
            File.WriteAllText(Path.Combine(_root, "registry.txt"), "Software\\VALBERIO\\DCSuite\\Version=4.1.2\n");
            // Set before the program starts, so the device is present from its first check.
            Environment.SetEnvironmentVariable("DCSYNC_DEVICE", _root);
            _host = new ProgramHost();
            _dev = _host.Probe.New<DeviceSide>();
            Assert.True(_dev.WaitConnected(true));
        }

        public void Dispose()
        {
            // The program is stopped before the folders it works in are deleted.
            _host.Dispose();
            Environment.SetEnvironmentVariable("DCSYNC_DEVICE", null);
            foreach (string d in new[] { _root, _save })
                if (Directory.Exists(d)) Directory.Delete(d, true);
        }

        static string SuiteXml(string savePath)
        {
            // The XML lists Qty before Item, but the capture orders are Item=1 and Qty=2. The
            // fetch expects "Item,Qty", so columns follow CaptureOrder, not XML order.
            return "<DCSuite><AppInfo><App><AppName>Inv</AppName><SavePath>" + savePath + "</SavePath>"
                + "<DataFileName>Counts.csv</DataFileName><FileType>0</FileType>"
                + "<Fields><Field><CaptureName>Qty</CaptureName><CaptureOrder>2</CaptureOrder></Field>"
                + "<Field><CaptureName>Item</CaptureName><CaptureOrder>1</CaptureOrder></Field></Fields>"
                + "<Lookup><RealFileName>Inv_1.db</RealFileName></Lookup></App></AppInfo></DCSuite>";
        }

        /// <summary>A device data file: table app (id, Item, Qty), one row per item, Qty its position.</summary>
        void DataDb(string name, string app, params string[] items)
        {
            using (var c = new SQLiteConnection("Data Source=" + Path.Combine(_db, name)))
            {
                c.Open();
                // The table is named after the app. Qty holds the row's position as text.
                new SQLiteCommand("CREATE TABLE " + app + " (id integer PRIMARY KEY, Item TEXT, Qty TEXT)", c).ExecuteNonQuery();
                for (int i = 0; i < items.Length; i++)
                {
                    var cmd = new SQLiteCommand("INSERT INTO " + app + " (Item, Qty) VALUES (@i, @q)", c);
                    cmd.Parameters.AddWithValue("@i", items[i]);
                    cmd.Parameters.AddWithValue("@q", (i + 1).ToString());
                    cmd.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void DisconnectedDeviceIsFollowedAndOperationsChangeNothing()
        {
            string suite = Path.Combine(_dev.AppDir(), "VALBERIO_App.xml");
            string before = File.Exists(suite) ? File.ReadAllText(suite) : null;
            // Pointing the variable at a missing folder unplugs the device.
            Environment.SetEnvironmentVariable("DCSYNC_DEVICE", _root + "_gone");
            Assert.True(_dev.WaitConnected(false));

            Assert.False(_dev.Run("RefetchApps", null));
            Assert.Equal("No device is connected. Connect the handheld and try again.", _dev.ExceptionEvent());
            Assert.False(_dev.Run("InstallApp", null));
            // The app folder's suite file must be as before, or still absent.
            Assert.Equal(before, File.Exists(suite) ? File.ReadAllText(suite) : null);

            // The device program needs no update, so no message is shown and no web page opens.
            string page = Path.Combine(_root, "page.sh"), opened = Path.Combine(_root, "opened");
            // If the program opened MainSite, this script would run and create `opened`. chmod
            // 755, octal, makes it executable.
            File.WriteAllText(page, "#!/bin/sh\ntouch '" + opened + "'\n");
            Assert.Equal(0, chmod(page, Convert.ToInt32("755", 8)));
            _dev.Setting("MainSite", page);
            try
            {
                Environment.SetEnvironmentVariable("DCSYNC_DEVICE", _root);
                Assert.True(_dev.WaitConnected(true));
                // Gives the program a second to react to the reconnect before the check.
                Thread.Sleep(1000);
                Assert.False(File.Exists(opened));
            }
            finally
            {
                // Reset even on failure, because settings outlive the test.
                _dev.Setting("MainSite", "");
            }
        }

        [Fact]
        public void InstallAppSendsTheAppFolderToTheDeviceBin()
        {
            string app = _dev.AppDir();
            string suite = Path.Combine(app, "VALBERIO_App.xml"), def = Path.Combine(app, "dev_test.def"), look = Path.Combine(app, "DevTest_9.db");
            // AppDir is the program's own folder, shared by all tests, so its suite file is put
            // back afterwards.
            string kept = File.Exists(suite) ? File.ReadAllText(suite) : null;
            try
            {
                File.WriteAllText(suite, SuiteXml("sent"));
                File.WriteAllText(def, "x");
                File.WriteAllText(look, "lookup");
                // A loose file in the DCSuite folder, expected gone after the install. The .def
                // file is expected neither kept nor sent.
                File.WriteAllText(Path.Combine(_root, "Program Files", "DCSuite", "old.db"), "old version file");

                Assert.True(_dev.Run("InstallApp", null));

                Assert.Equal(SuiteXml("sent"), File.ReadAllText(Path.Combine(_bin, "VALBERIO_App.xml")));
                Assert.Equal("lookup", File.ReadAllText(Path.Combine(_bin, "DevTest_9.db")));
                Assert.False(File.Exists(def));
                Assert.False(File.Exists(Path.Combine(_bin, "dev_test.def")));
                Assert.False(File.Exists(Path.Combine(_root, "Program Files", "DCSuite", "old.db")));
                Assert.Equal("Task completed.", _dev.Report().Last());
            }
            finally
            {
                File.Delete(look);
                if (kept != null) File.WriteAllText(suite, kept); else File.Delete(suite);
            }
        }

        [Fact]
        public void RefetchAppsMakesTheDeviceSuiteTheWorkingCopy()
        {
            string suite = Path.Combine(_dev.AppDir(), "VALBERIO_App.xml"), look = Path.Combine(_dev.AppDir(), "Inv_1.db");
            string kept = File.Exists(suite) ? File.ReadAllText(suite) : null;
            try
            {
                Assert.True(_dev.Run("RefetchApps", null));
                // The device's suite and lookup file become the app folder's copies.
                Assert.Equal(SuiteXml(_save), File.ReadAllText(suite));
                Assert.Equal("lookup", File.ReadAllText(look));
                Assert.Equal("Task completed.", _dev.Report().Last());
            }
            finally
            {
                File.Delete(look);
                if (kept != null) File.WriteAllText(suite, kept); else File.Delete(suite);
            }
        }

        [Fact]
        public void FetchWritesEachDataFileIntoItsAppAndReportsTheOthers()
        {
            try
            {
                Assert.True(_dev.Fetch(_bin, _db));

                // Count.Inv.db's three rows go to Counts.csv, with the header in capture order.
                // Empty gives a no-rows line and Stray a no-app line. The fetched copy is removed
                // from the fetch folder afterwards.
                Assert.Equal(new[] { "Item,Qty", "A,1", "B,2", "C,3" }, File.ReadAllLines(Path.Combine(_save, "Counts.csv")));
                string[] report = _dev.Report();
                Assert.Contains(report, l => l.StartsWith("Counts.csv - ") && l.Contains("3 rows"));
                Assert.Contains("Counts.csv -  The data file has no rows.", report);
                Assert.Contains("Stray -  No app of the suite takes this data file.", report);
                Assert.DoesNotContain(report, l => l.Contains("Old"));
                Assert.Equal("Task completed.", report.Last());
                Assert.False(File.Exists(Path.Combine(_dev.FetchDir(), "Count.Inv.db")));
            }
            finally
            {
                // Cleared even on failure, since the fetch folder is the program's own.
                foreach (string f in new[] { "Count.Inv.db", "Empty.Inv.db", "Stray.Gone.db" })
                    File.Delete(Path.Combine(_dev.FetchDir(), f));
            }
        }

        [Fact]
        public void CheckSendsTheUpdateAndTheDeviceProgramTakesItsVersion()
        {
            // The zip library's dll is copied as DC_new.exe. Its file version is the one the
            // device must then report.
            string dir = Path.GetDirectoryName(typeof(Const).Assembly.Location), dll = typeof(Ionic.Zip.ZipFile).Assembly.Location;
            string version = FileVersionInfo.GetVersionInfo(dll).FileVersion;
            File.Copy(dll, Path.Combine(dir, "DC_new.exe"), true);
            File.WriteAllText(Path.Combine(dir, "Update.ini"), "[Update]");
            try
            {
                Assert.True(_dev.Run("InstallNewVersion", null));

                Assert.Contains("DC.exe was updated to version " + version + ".", _dev.Report());
                // The update reaches the device as DCSuite.exe. The registry gets the new version
                // and a WorkFolderProtect entry. No loose files stay in the DCSuite folder.
                Assert.Equal(File.ReadAllBytes(dll), File.ReadAllBytes(Path.Combine(_bin, "DCSuite.exe")));
                string[] registry = File.ReadAllLines(Path.Combine(_root, "registry.txt"));
                Assert.Contains("Software\\VALBERIO\\DCSuite\\Version=" + version, registry);
                Assert.Contains("Software\\VALBERIO\\DCSuite\\WorkFolderProtect=", registry);
                Assert.Empty(Directory.GetFiles(Path.Combine(_root, "Program Files", "DCSuite")));
            }
            finally
            {
                File.Delete(Path.Combine(dir, "DC_new.exe"));
                File.Delete(Path.Combine(dir, "Update.ini"));
            }
        }

        [Fact]
        public void SyncStopsAtTheLicenceAndUpdateWithoutTheDownloadedUpdate()
        {
            string synced = Path.Combine(_dev.SyncDir(), "VALBERIO_App.xml");
            File.Delete(synced);
            // The sync is expected to stop before VALBERIO_App.xml is written.
            Assert.False(_dev.Run("CheckDevCon", false));
            Assert.False(File.Exists(synced));

            // Without DC_new.exe the update stops with this box, and the device Bin keeps only its
            // three files.
            Assert.Equal("DC update failed", _dev.InstallNewVersionBox());
            Assert.Contains("DC.exe cannot be updated: the update file \"DC_new.exe\" is missing. Download the update first.", _dev.Report());
            Assert.Equal(new[] { "Inv_1.db", "VALBERIO_App.xml", "valberioDI.xml" }, Directory.GetFiles(_bin).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        }
    }
}
