using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The main window of the program: the toolbar, the loader, the left frame listing the suite's
    /// apps, and the tabs.
    /// </summary>
    public class MainForm : Form
    {
        readonly FlowLayoutPanel toolbar = new FlowLayoutPanel();
        readonly FlowLayoutPanel loader = new FlowLayoutPanel();
        readonly TabControl tabs = new TabControl();
        readonly Dictionary<TwoStateBtn, Button> buttons = new Dictionary<TwoStateBtn, Button>();

        public MainForm()
        {
            Text = Const.FRIENDLY_NAME;
            ClientSize = new Size(1240, 600); // the Fetch palette is laid out 1024 wide, beside the left frame
            VALBERIOMsgBox.MainInstance = this;

            // Filled before any AddButton call, because AddButton asks TwoStateBtnImages for each
            // button's up image. Every id except Invalid gets the same pair.
            TwoStateBtnImages.ButtonPairs = new Dictionary<TwoStateBtn, ButtonTwoState>();
            foreach (TwoStateBtn id in Enum.GetValues(typeof(TwoStateBtn)))
            {
                if (id != TwoStateBtn.Invalid)
                {
                    TwoStateBtnImages.ButtonPairs[id] = new ButtonTwoState(ImageResources.Image01, ImageResources.Image02);
                }
            }

            // The Fill tabs are added before the top-docked bars. WinForms docks the last added
            // control first, so the toolbar sits topmost, the loader under it, and the tabs take
            // what is left.
            tabs.Dock = DockStyle.Fill;
            TabControl setup = new TabControl { Dock = DockStyle.Fill };
            AddPage(setup, "App Setup", CntrlAppSetupView.Instance);
            AddPage(setup, "Screen", CntrlScreenView.Instance);
            AddPage(setup, "Lookup", CntrlLookupView.Instance);
            AddPage(setup, "Company", CntrlCompanyView.Instance);
            AddPage(setup, "Log", CntrlLogView.Instance);
            AddPage(setup, "DC Database", CntrlDCDatabaseView.Instance);
            AddPage(setup, "Sync Parameters", CntrlSyncParmsView.Instance);
            // AddPage sets Name to the caption. ShowTab and ShowModifiedStatus look top-level
            // pages up by that Name.
            AddPage(tabs, "Program Setup", setup);
            MainFetchView fetch = new MainFetchView();
            tabs.TabPages.Add(fetch);
            tabs.TabPages.Add(new VALBERIO.Sync.QuickBooks.MainQuickbooksView());
            Controls.Add(tabs);
            Controls.Add(CntrlLeftFrame.Instance);

            loader.Dock = DockStyle.Top;
            loader.AutoSize = true;
            // Hidden until ShowLoader(true). Each loader action hides it before it runs, and
            // LoadFile does so only once a file is chosen.
            loader.Visible = false;
            AddButton(loader, TwoStateBtn.LoadPredefined, delegate { ShowLoader(false); AppSelector.LoadFile(Const.TEMPLATE_APP_XML_FILE_NAME2); });
            AddButton(loader, TwoStateBtn.LoadDevice, delegate { ShowLoader(false); Program.RapiManager.RefetchApps(); });
            AddButton(loader, TwoStateBtn.LoadFile, delegate { LoadFile(); });
            AddButton(loader, TwoStateBtn.LoadBlank, delegate { ShowLoader(false); Manager.ReloadApp(AppSelector.BlankApp()); });
            AddButton(loader, TwoStateBtn.LoaderClose, delegate { ShowLoader(false); });
            Controls.Add(loader);

            toolbar.Dock = DockStyle.Top;
            toolbar.AutoSize = true;
            AddButton(toolbar, TwoStateBtn.NewSuite, delegate { Manager.CreateNewSuiteFile(); });
            // The suite is opened only when CheckSessionCriticalEx returns true.
            AddButton(toolbar, TwoStateBtn.OpenSuite, delegate { if (Manager.CheckSessionCriticalEx()) Manager.OpenNewSuiteFile(); });
            AddButton(toolbar, TwoStateBtn.SaveSuite, delegate { Manager.SaveIntoUserFile(); });
            AddButton(toolbar, TwoStateBtn.SaveSuiteAs, delegate { Manager.SaveAppStorageFileAs(); });
            AddButton(toolbar, TwoStateBtn.NewApp, delegate { AppSelector.CreateApp(); });
            // The app commands run only when ActiveApp finds an active app.
            AddButton(toolbar, TwoStateBtn.DeleteApp, delegate { if (ActiveApp()) Manager.DeleteApp(); });
            AddButton(toolbar, TwoStateBtn.CopyApp, delegate { if (ActiveApp()) Manager.CopyApp(); });
            AddButton(toolbar, TwoStateBtn.CopyAppTo, delegate { if (ActiveApp()) Manager.UploadAppDetail(); });
            // The device buttons run the device connection's operations (fetch: no table, a new
            // database, Clear also deletes failed files from the device, the app's fields).
            AddButton(toolbar, TwoStateBtn.SuiteToDevice, delegate { Program.RapiManager.InstallApp(); });
            AddButton(toolbar, TwoStateBtn.SyncRefresh, delegate { Program.RapiManager.CheckDevCon(false); });
            AddButton(toolbar, TwoStateBtn.SyncClear, delegate { Program.RapiManager.CheckDevCon(new List<object> { null, false, true, true }); });
            AddButton(toolbar, TwoStateBtn.SyncFetch, delegate { DataHelper.FetchWorker(false); });
            AddButton(toolbar, TwoStateBtn.Check, delegate { Program.RapiManager.InstallNewVersion(); });
            Controls.Add(toolbar);
            // Once shown, the fetch palette loads its layouts and fetches quietly into the kept location.
            Shown += delegate { fetch.Palette.Init(true); };
        }

        static void AddPage(TabControl tc, string name, Control view)
        {
            TabPage page = new TabPage(name) { Name = name };
            page.Controls.Add(view);
            tc.TabPages.Add(page);
        }

        /// <summary>
        /// A toolbar button showing its up image, and its down image while pressed.
        /// </summary>
        void AddButton(FlowLayoutPanel bar, TwoStateBtn id, EventHandler click)
        {
            Button b = new Button { Name = id.ToString(), Text = id.ToString(), Tag = id, AutoSize = true };
            b.Image = TwoStateBtnImages.GetUpImage(id);
            b.TextImageRelation = TextImageRelation.ImageAboveText;
            // MouseUp always restores the up image, whatever MouseDown flipped to.
            b.MouseDown += delegate { b.Image = TwoStateBtnImages.FlipImageFor(id, b.Image); };
            b.MouseUp += delegate { b.Image = TwoStateBtnImages.GetUpImage(id); };
            if (click != null)
            {
                b.Click += click;
            }
            // Buttons are keyed by id; a second AddButton with the same id replaces the entry.
            // GetButton throws KeyNotFoundException for Invalid or any id never added.
            buttons[id] = b;
            bar.Controls.Add(b);
        }

        public Button GetButton(TwoStateBtn id)
        {
            return buttons[id];
        }

        /// <summary>
        /// The app operations need an active app; without one, Manager says so.
        /// </summary>
        internal static bool ActiveApp()
        {
            if (Manager.appInfo == null)
            {
                Manager.SetActiveApp(null);
                return false;
            }
            return true;
        }

        void LoadFile()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // Gives "<filter> files (*.dcf;*.xml)|*.dcf;*.xml": the caption, then the patterns
                // the dialog applies.
                dlg.Filter = Manager.APP_SUITE_FILE_NAME_FILTER + " files (*.dcf;*.xml)|*.dcf;*.xml";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Cancelling the dialog leaves the loader shown.
                    ShowLoader(false);
                    AppSelector.LoadFile(dlg.FileName);
                }
            }
        }

        public void ShowLoader(bool show)
        {
            loader.Visible = show;
        }

        public void ShowTab(string name)
        {
            // ContainsKey matches a page's Name, not its caption; unknown names are ignored.
            if (tabs.TabPages.ContainsKey(name))
            {
                tabs.SelectedTab = tabs.TabPages[name];
            }
        }

        /// <summary>
        /// The tab's caption carries a star while its content is modified.
        /// </summary>
        public void ShowModifiedStatus(bool modified, string tabName)
        {
            if (tabs.TabPages.ContainsKey(tabName))
            {
                // Only Text changes and Name stays, so later calls still find the page and the
                // star is never doubled. Ex: "Log" shows as "Log *".
                tabs.TabPages[tabName].Text = modified ? tabName + " *" : tabName;
            }
        }
    }
}
