using System;
using System.Collections.Generic;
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
    /// The suite manager's jobs through the real DCSync.exe: dialogs and message boxes are
    /// answered by ManagerJobs as a user would.
    /// </summary>
    public class ManagerTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test, so suites and dialogs never meet files left by another
        /// test.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "dcsync-mgr-" + Guid.NewGuid().ToString("N"));
        readonly ProgramHost _host = new ProgramHost();
        readonly ManagerJobs _jobs;

        public ManagerTests()
        {
            Directory.CreateDirectory(_dir);
            // ManagerJobs is created inside the program's domain, so its calls reach the running
            // program and not a copy in the test domain.
            _jobs = _host.Probe.New<ManagerJobs>();
            // Empties the program's app storage first, so a test never starts with files cached by
            // an earlier run.
            _jobs.ClearStorage();
            // Makes the suite file dialogs open in this test's folder.
            _jobs.SuiteFolder(_dir);
        }

        public void Dispose()
        {
            // Runs before the host is disposed, while the program's domain can still serve the
            // call.
            _jobs.ClearStorage();
            _host.Dispose();
            // Recursive, because Act leaves a .src folder beside each .act.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The lookup file is optional. RealFileName is its name inside the .act, and Act writes it
        /// with comma-delimited content to match the Delimiter.
        /// </summary>
        static AppInfo App(string name, byte order, string lookup = null)
        {
            AppInfo ai = new AppInfo { FriendlyName = name, Driver = name, AppOrder = order };
            ai.AddField(new VALBERIO.Dashboard.FieldInfo(ai) { DisplayName = "Item", CaptureName = "Item", CntrlType = ControlType.LargeTextBox, DisplayOrder = 1, MaxLength = 20 });
            if (lookup != null)
                ai.AddLookupFile(new LookupFileEx(ai) { RealFileName = lookup, OrigFileName = lookup + ".txt", Type = LookupType.CharDelimited, Delimiter = "," });
            return ai;
        }

        /// <summary>An .act suite file: VALBERIO_App.xml with the apps and each lookup file.</summary>
        string Act(string name, params AppInfo[] apps)
        {
            string src = Path.Combine(_dir, name + ".src");
            Directory.CreateDirectory(src);
            DCSuiteXML suite = new DCSuiteXML();
            suite.Apps.AddRange(apps);
            suite.SaveToFile(Path.Combine(src, DCSuiteXML.FILENAME));
            foreach (AppInfo ai in apps)
                foreach (LookupFileEx lf in ai.LookupFiles)
                    File.WriteAllText(Path.Combine(src, lf.RealFileName), "a,b");
            string act = Path.Combine(_dir, name + ".act");
            using (ZipFile zf = new ZipFile())
            {
                // An empty path in the archive puts the suite file and the lookup files at the
                // root of the .act.
                zf.AddDirectory(src, "");
                zf.Save(act);
            }
            return act;
        }

        static string[] Entries(string act)
        {
            using (ZipFile zf = ZipFile.Read(act))
                return zf.EntryFileNames.OrderBy(n => n).ToArray();
        }

        static DCSuiteXML SuiteIn(string act)
        {
            using (ZipFile zf = ZipFile.Read(act))
            using (MemoryStream ms = new MemoryStream())
            {
                // LoadFromFile takes a path, so the entry goes through a temp file, which is
                // deleted even when loading throws.
                zf[DCSuiteXML.FILENAME].Extract(ms);
                string tmp = Path.GetTempFileName();
                File.WriteAllBytes(tmp, ms.ToArray());
                try { return DCSuiteXML.LoadFromFile(tmp); }
                finally { File.Delete(tmp); }
            }
        }

        static string[] AppsIn(string act)
        {
            // The "name:order" pairs let one assert check both renames and renumbering, e.g.
            // "Sales East:1".
            return SuiteIn(act).Apps.OrderBy(a => a.AppOrder).Select(a => a.FriendlyName + ":" + a.AppOrder).ToArray();
        }

        [Fact]
        public void OpenEditSaveAndReopenAnActSuite()
        {
            // The files of the suite open before are not carried into this one.
            _jobs.Call("OpenDCSuite", Act("last", App("Receiving", 1, "Receiving_1.db")));
            string act = Act("shop", App("Sales", 1, "Sales_1.db"), App("Stock", 2));
            // On failure, the message lists the boxes shown.
            Assert.True((bool)_jobs.Call("OpenDCSuite", act), string.Join("\n", _jobs.TakeBoxes()));
            Assert.Equal(new[] { "Sales", "Stock" }, _jobs.LeftFrame());
            Assert.Contains("App Name: Sales", _jobs.AppSetup());

            _jobs.EditFriendlyName("Sales East");
            Assert.Equal("Program Setup *", _jobs.SetupTabText());
            // Answers the next box, shown during the save.
            _jobs.Answer("OK");
            Assert.True((bool)_jobs.Call("SaveIntoUserFile"), string.Join("\n", _jobs.TakeBoxes()));
            Assert.Equal(new[] { "Sales East:1", "Stock:2" }, AppsIn(act));
            // Only Sales' lookup file: the earlier suite's Receiving_1.db is not in the archive.
            Assert.Equal(new[] { "Sales_1.db", DCSuiteXML.FILENAME }, Entries(act));

            // Dropping the cache makes the reopen read what the save wrote to the .act.
            _jobs.ClearStorage();
            Assert.True((bool)_jobs.Call("OpenDCSuite", act));
            Assert.Equal(new[] { "Sales East", "Stock" }, _jobs.LeftFrame());
            Assert.Equal("Program Setup", _jobs.SetupTabText());
        }

        [Fact]
        public void NewSuiteFromTheToolbarThenBlankAppsGetUniqueNamesAndSave()
        {
            _jobs.Call("OpenDCSuite", Act("last", App("Receiving", 1, "Receiving_1.db")));
            string act = Path.Combine(_dir, "new.act");
            // Queued before the click, so the new-suite file dialog takes this path.
            _jobs.Answer(act);
            _jobs.Click("NewSuite");
            Assert.True(File.Exists(act), string.Join("\n", _jobs.TakeBoxes()));
            Assert.Equal(new[] { DCSuiteXML.FILENAME }, Entries(act));
            Assert.Empty(_jobs.LeftFrame());

            _jobs.Click("NewApp");
            _jobs.Click("LoadBlank");
            _jobs.Click("NewApp");
            _jobs.Click("LoadBlank");
            // With no SaveSuite click, both blank apps are already in the .act. The second one
            // gets " 2" because "New App" is taken.
            Assert.Equal(new[] { "New App:1", "New App 2:2" }, AppsIn(act));
            Assert.Equal(new[] { "New App", "New App 2" }, _jobs.LeftFrame());
            Assert.Empty(_jobs.TakeBoxes());

            _jobs.SelectApp(0);
            _jobs.EditFriendlyName("Putaway");
            _jobs.Answer("OK");
            _jobs.Click("SaveSuite");
            Assert.Equal(new[] { "Putaway:1", "New App 2:2" }, AppsIn(act));
        }

        [Fact]
        public void ACopyCanBeRenamedButNotOntoAnotherAppsName()
        {
            string act = Act("rename", App("Receiving", 1), App("Cycle Count", 2));
            _jobs.Call("OpenDCSuite", act);
            _jobs.Answer("OK");
            _jobs.Click("CopyApp");
            // The copy is the third app, at index 2.
            _jobs.SelectApp(2);
            _jobs.EditFriendlyName("Dock");
            _jobs.Answer("OK");
            _jobs.Click("SaveSuite");
            Assert.Equal(new[] { "Receiving:1", "Cycle Count:2", "Dock:3" }, AppsIn(act));

            // Empties the log, so the Single below sees only the box about the refused rename.
            _jobs.TakeBoxes();
            _jobs.EditFriendlyName("Cycle Count");
            _jobs.Answer("OK");
            _jobs.Click("SaveSuite");
            Assert.Contains("already linked", _jobs.TakeBoxes().Single());
            // The refused rename leaves the file as it was.
            Assert.Equal(new[] { "Receiving:1", "Cycle Count:2", "Dock:3" }, AppsIn(act));
        }

        [Fact]
        public void LoaderAddsThePredefinedAppsAndReportsAFileThatIsNoSuite()
        {
            string act = Act("load", App("Sales", 1));
            string bad = Path.Combine(_dir, "bad.xml");
            // Unclosed XML, so the file cannot be opened as a suite.
            File.WriteAllText(bad, "<DCSuite>");
            _jobs.Call("OpenDCSuite", act);
            _jobs.Click("NewApp");
            _jobs.Click("LoadPredefined");
            Assert.Equal(new[] { "Sales:1", "Inventory:2" }, AppsIn(act));

            // The path answers the file dialog, and OK the error box that follows.
            _jobs.Answer(bad, "OK");
            _jobs.Click("NewApp");
            _jobs.Click("LoadFile");
            Assert.Contains("could not be opened", _jobs.TakeBoxes().Last());
            Assert.Equal(new[] { "Sales", "Inventory" }, _jobs.LeftFrame());
        }

        [Fact]
        public void DeleteRenumbersAndDropsOnlyTheUnsharedLookupFile()
        {
            // Misc shares Stock's lookup file.
            string act = Act("del", App("Sales", 1, "Sales_1.db"), App("Stock", 2, "Stock_1.db"), App("Misc", 3, "Stock_1.db"));
            _jobs.Call("OpenDCSuite", act);
            _jobs.Answer("OK");
            _jobs.Click("DeleteApp");
            // Deleting the first app renumbers the rest from 1 and removes Sales_1.db, which no
            // other app uses.
            Assert.Equal(new[] { "Stock:1", "Misc:2" }, AppsIn(act));
            Assert.Equal(new[] { "Stock_1.db", DCSuiteXML.FILENAME }, Entries(act));

            _jobs.Answer("OK");
            _jobs.Click("DeleteApp");
            Assert.Equal(new[] { "Misc:1" }, AppsIn(act));
            // Stock_1.db stays because Misc still refers to it.
            Assert.Equal(new[] { "Stock_1.db", DCSuiteXML.FILENAME }, Entries(act));
        }

        [Fact]
        public void CopyTakesANewNameAndItsOwnLookupFile()
        {
            // Stock's lookup file already has the name a first copy of Sales would take.
            string act = Act("copy", App("Sales", 1, "Sales_1.db"), App("Stock", 2, "Sales_2_1.db"));
            _jobs.Call("OpenDCSuite", act);
            _jobs.Answer("OK");
            _jobs.Click("CopyApp");
            Assert.Equal(new[] { "Sales:1", "Stock:2", "Sales 2:3" }, AppsIn(act));
            // The copy's lookup file skips Sales_2_1.db, which Stock holds, and takes
            // Sales_2_2.db.
            Assert.Equal(new[] { "Sales_1.db", "Sales_2_1.db", "Sales_2_2.db", DCSuiteXML.FILENAME }, Entries(act));
        }

        [Fact]
        public void LeavingAnEditedAppAsksCancelStaysNoDiscardsYesSaves()
        {
            string act = Act("guard", App("Sales", 1), App("Stock", 2));
            _jobs.Call("OpenDCSuite", act);
            _jobs.EditFriendlyName("Sales East");

            _jobs.Answer("Cancel");
            // Cancel keeps the selection on the edited app.
            Assert.Equal(0, _jobs.SelectApp(1));
            Assert.Contains("App Details", _jobs.TakeBoxes().Single());
            Assert.Equal("Program Setup *", _jobs.SetupTabText());

            _jobs.Answer("No");
            Assert.Equal(1, _jobs.SelectApp(1));
            Assert.Contains("App Name: Stock", _jobs.AppSetup());
            // No switches apps without writing the edit.
            Assert.Equal(new[] { "Sales:1", "Stock:2" }, AppsIn(act));

            _jobs.EditFriendlyName("Stock Room");
            // Yes saves the edit, and OK answers the box that follows.
            _jobs.Answer("Yes", "OK");
            _jobs.SelectApp(0);
            Assert.Equal(new[] { "Sales:1", "Stock Room:2" }, AppsIn(act));
            Assert.Equal(new[] { "Sales", "Stock Room" }, _jobs.LeftFrame());
        }

        [Fact]
        public void DcfSuitesAndTheDeviceSuiteReplaceTheCache()
        {
            string dcf = Path.Combine(_dir, "old.dcf");
            DCSuiteXML suite = new DCSuiteXML();
            suite.Apps.Add(App("Old", 1));
            suite.SaveToFile(dcf);
            // A .dcf that cannot be read keeps the open suite's files; one that opens drops them.
            _jobs.Call("OpenDCSuite", Act("last", App("Receiving", 1, "Receiving_1.db")));
            // Answers the error box of the missing .dcf below.
            _jobs.Answer("OK");
            Assert.False((bool)_jobs.Call("OpenDCSuite", Path.Combine(_dir, "missing.dcf")));
            Assert.Contains("could not be opened", _jobs.TakeBoxes().Single());
            string kept = Path.Combine(_dir, "kept.act");
            // Writes the cache as it stands, to show what the failed open left in it.
            _jobs.Call("CopyCacheFileToSuiteFile", kept);
            Assert.Equal(new[] { "Receiving_1.db", DCSuiteXML.FILENAME }, Entries(kept));
            Assert.True((bool)_jobs.Call("OpenDCSuite", dcf));
            Assert.True((bool)_jobs.Call("OpenDCSuite", dcf));
            string act = Path.Combine(_dir, "old.act");
            // In order: the first box, the save dialog, which takes the new .act path, and the box
            // after saving.
            _jobs.Answer("OK", act, "OK");
            Assert.True((bool)_jobs.Call("SaveIntoUserFile"), string.Join("\n", _jobs.TakeBoxes()));
            // The cached Receiving_1.db is no longer there after the .dcf opened.
            Assert.Equal(new[] { DCSuiteXML.FILENAME }, Entries(act));
            Assert.Equal(new[] { "Old:1" }, AppsIn(act));

            suite.Apps.Add(App("Dev", 2));
            // The device suite is Old plus Dev. ResetCurrentSession is expected to load it without
            // a box.
            suite.SaveToFile(_jobs.DeviceSuitePath());
            Assert.True((bool)_jobs.Call("ResetCurrentSession"));
            Assert.Equal(new[] { "Old", "Dev" }, _jobs.LeftFrame());
            Assert.Empty(_jobs.TakeBoxes());

            // Edited suite details of the device suite go into the file that Yes saves it as.
            _jobs.SelectApp(0);
            _jobs.EditServerIP("10.0.0.9");
            string synced = Path.Combine(_dir, "synced.act");
            _jobs.Answer("Yes", synced, "OK");
            // Returns false on the call that saves through Yes. The next call below, with no
            // answers queued, returns true.
            Assert.False((bool)_jobs.Call("CheckSessionCriticalEx"));
            Assert.Contains("[synced.act]", _jobs.TakeBoxes().Last());
            Assert.Equal("10.0.0.9", SuiteIn(synced).SuiteInfo.ServerIP);
            Assert.True((bool)_jobs.Call("CheckSessionCriticalEx"));
        }

        [Fact]
        public void UplinkAppIsAddedOnceAndCannotBeDeleted()
        {
            string act = Act("up", App("Sales", 1));
            _jobs.Call("OpenDCSuite", act);
            _jobs.Call("AddUpdateDCUplinkApp", true);
            // A second call adds no second uplink app.
            _jobs.Call("AddUpdateDCUplinkApp", true);
            Assert.Equal(new[] { "Sales", "DC UPLINK" }, _jobs.LeftFrame());
            Assert.True((bool)_jobs.Call("UplinkApps"));

            _jobs.SelectApp(1);
            _jobs.Answer("OK");
            _jobs.Click("DeleteApp");
            Assert.Contains("reserved", _jobs.TakeBoxes().Single());

            // Declining to send the sync configuration without a server address leaves retail mode 2K20.
            _jobs.RetailMode("2K20");
            // Answers the box that asks for a Sync Server IP.
            _jobs.Answer("Cancel");
            _jobs.Call("AutoUploadManagerQBConfig");
            Assert.Contains("Sync Server IP", _jobs.TakeBoxes().Single());
            Assert.Equal("2K11", _jobs.RetailMode(null));
        }

        [Fact]
        public void SaveAsAndCopyToAnotherSuiteFile()
        {
            string act = Act("src", App("Sales", 1, "Sales_1.db"));
            string other = Act("other", App("Stock", 1));
            string saved = Path.Combine(_dir, "saved.act");
            _jobs.Call("OpenDCSuite", act);
            // The target suite is chosen in a file dialog. The copy goes after Stock and brings
            // its lookup file.
            _jobs.Answer(other, "OK");
            _jobs.Click("CopyAppTo");
            Assert.Equal(new[] { "Stock:1", "Sales:2" }, AppsIn(other));
            Assert.Equal(new[] { "Sales_1.db", DCSuiteXML.FILENAME }, Entries(other));

            _jobs.Answer(saved, "OK");
            _jobs.Click("SaveSuiteAs");
            Assert.Equal(new[] { "Sales:1" }, AppsIn(saved));
            // After Save As, the name has no folder and no extension.
            Assert.Equal("saved", (string)_jobs.Call("AppFileName"));
        }
    }

    /// <summary>
    /// Lives in the program's domain: calls VALBERIO.Suite.Manager on the UI thread and answers
    /// the boxes and file dialogs it shows, in order, with the queued answers (a button's text, or
    /// a file name for a file dialog). A box with no answer queued is cancelled and logged.
    /// </summary>
    public class ManagerJobs : MarshalByRefObject
    {
        /// <summary>
        /// A null lease keeps this proxy alive for the whole test. Otherwise the remoting lease
        /// could expire between calls.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// Found by name in the program's assembly, the one that holds Const.
        /// </summary>
        static readonly Type Manager = typeof(Const).Assembly.GetType("VALBERIO.Suite.Manager");
        /// <summary>
        /// Every ManagerJobs starts its own presser thread.
        /// </summary>
        readonly BoxPresser _boxes = new BoxPresser();

        /// <summary>
        /// The first open form is taken as the main window.
        /// </summary>
        static Form Main { get { return Application.OpenForms[0]; } }

        public void Answer(params string[] answers)
        {
            _boxes.Answer(answers);
        }

        public string[] TakeBoxes()
        {
            return _boxes.Take();
        }

        static T Ui<T>(Func<T> f)
        {
            // Invoke waits until f has run on the UI thread, and brings back any exception thrown
            // there.
            return (T)Main.Invoke(f);
        }

        static IEnumerable<Control> Descendants(Control c)
        {
            return BoxPresser.Descendants(c);
        }

        /// <summary>Calls the Manager method of that name whose parameter count matches.</summary>
        public object Call(string method, params object[] args)
        {
            // Static members of any visibility. When overloads have the same parameter count, the
            // first one found is used. First throws when the name has no such method.
            MethodInfo m = Manager.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            // An exception inside the method comes back wrapped in a TargetInvocationException.
            return Ui(() => m.Invoke(null, args));
        }

        /// <summary>Presses a toolbar or loader button of the main window.</summary>
        public void Click(string button)
        {
            // A box that the click opens runs its own modal loop inside PerformClick. The
            // presser's BeginInvoke posts are handled there, which is why Invoke returns only
            // after the box is answered.
            Ui(() => { Descendants(Main).OfType<Button>().First(b => b.Name == button).PerformClick(); return true; });
        }

        /// <summary>The folder the suite file dialogs open in, as remembered from the last suite.</summary>
        public void SuiteFolder(string dir)
        {
            DC.DCRegistry.WriteString("Suite Folder", dir);
        }

        public string DeviceSuitePath()
        {
            return Path.Combine(Const.SYNC_STORAGE_DIR, DCSuiteXML.FILENAME);
        }

        /// <summary>Sets the retail mode unless null; returns it.</summary>
        public string RetailMode(string mode)
        {
            if (mode != null)
                DC.RetailMode(mode);
            return DC.RetailMode();
        }

        public void ClearStorage()
        {
            // Top-level files only. Subfolders stay.
            foreach (string f in Directory.GetFiles(Const.APP_STORAGE_DIR))
                File.Delete(f);
        }

        public string[] LeftFrame()
        {
            // Throws if an item in the list is not a string.
            return Ui(() => CntrlLeftFrame.Instance.List.Items.Cast<string>().ToArray());
        }

        public int SelectApp(int index)
        {
            // Reading back after setting shows whether the change was refused: a Cancel leaves the
            // old index.
            return Ui(() => { CntrlLeftFrame.Instance.List.SelectedIndex = index; return CntrlLeftFrame.Instance.List.SelectedIndex; });
        }

        public string AppSetup()
        {
            return Ui(() => CntrlAppSetupView.Instance.Details);
        }

        /// <summary>Types into the app setup's friendly-name box.</summary>
        public void EditFriendlyName(string name)
        {
            // Takes the first editable TextBox in depth-first order.
            Ui(() => Descendants(CntrlAppSetupView.Instance).OfType<TextBox>().First(t => !t.ReadOnly).Text = name);
        }

        /// <summary>Types into the suite settings' Sync Server IP box.</summary>
        public void EditServerIP(string ip)
        {
            Ui(() => Descendants(CntrlSyncParmsView.Instance).OfType<TextBox>().First(t => !t.ReadOnly).Text = ip);
        }

        public void ShowSubTab(string name)
        {
            // Selects the page through its parent TabControl.
            Ui(() => { TabPage p = Descendants(Main).OfType<TabPage>().First(t => t.Name == name); ((TabControl)p.Parent).SelectedTab = p; return true; });
        }

        public string SetupTabText()
        {
            return Ui(() => Descendants(Main).OfType<TabPage>().First(p => p.Name == "Program Setup").Text);
        }
    }
}
