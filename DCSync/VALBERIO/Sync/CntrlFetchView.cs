using System;
using System.Linq;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The fetch view: the device's data files of the last sync (the task list of the device
    /// connection) and their fetch messages.
    /// </summary>
    internal sealed class CntrlFetchView : UserControl
    {
        static CntrlFetchView instance;
        static SyncInfo syncInfo;

        readonly ListBox files = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        readonly Label syncInProgress = new Label { Dock = DockStyle.Top, Height = 20, Visible = false, Text = DesktopConnectSuite.Properties.Load.RapiManager.Fetch };

        public CntrlFetchView(SyncInfo tasks)
        {
            instance = this;
            syncInfo = tasks;
            Controls.Add(files);
            Controls.Add(syncInProgress);
        }

        static void Ui(MethodInvoker a)
        {
            CntrlFetchView v = instance;
            if (v == null || v.IsDisposed || !v.IsHandleCreated) return;
            if (v.InvokeRequired) v.BeginInvoke(a); else a();
        }

        /// <summary>Hides the "sync in progress" panel once a fetch has ended.</summary>
        public static void ClosePanelSyncInProgress()
        {
            Ui(() => instance.syncInProgress.Visible = false);
            AfterFetch();
        }

        /// <summary>Lists the task list's data files again.</summary>
        public static void UpdateView()
        {
            Ui(() =>
            {
                instance.files.Items.Clear();
                for (int i = 0; i < syncInfo.GetTaskCount(); i++)
                {
                    UsbDCDataFile f = syncInfo.GetFetchDataFile(i);
                    instance.files.Items.Add(f.FriendlyName + " - " + f.GetTaskMessage());
                }
            });
        }

        static Action afterFetch;

        /// <summary>Lets the user choose the fetch folder; it is kept for the next start.</summary>
        public static void Browse()
        {
            string folder = Win.BrowseDialog(DC.GetMainForm(), Msg.Location);
            if (folder != null)
                ContainerData.GetInstance().Location = folder;
        }

        /// <summary>
        /// Shows the active app's template: the header line of its data file, the capture fields in
        /// capture order with the file type's separator.
        /// </summary>
        public static void ShowTemplate()
        {
            if (!MainForm.ActiveApp())
                return;
            AppInfo app = Manager.appInfo;
            string separator = app.FileType == DataFileType.TSV ? "\t" : ",";
            VALBERIOMsgBox.Show(string.Join(separator, (app.GetSortedCaptureFields() ?? new FieldInfo[0]).Select(f => f.CaptureName)),
                app.FriendlyName + " - " + Msg.TemplateCaption);
        }

        /// <summary>
        /// Fetches the device's data files into location, kept as the fetch folder (empty: the
        /// program's own fetch folder), after a backup of the files there when asked. Once the
        /// fetch has ended, what it wrote there is zipped and the result shown when asked.
        /// </summary>
        public static void Fetch(string location, bool zip, bool backup, bool showResult)
        {
            Workspace.Folder = location;
            if (backup && Workspace.HasFolder())
                DataHelper.Backup(location);
            DateTime start = DateTime.Now;
            afterFetch = () =>
            {
                if (zip && Workspace.HasFolder())
                    DataHelper.ZipFetched(location, start);
                if (showResult)
                {
                    UpdateView();
                    Ui(() => ((MainForm)DC.GetMainForm()).ShowTab(MainFetchView.Title));
                }
            };
            if (!DataHelper.FetchWorker(false))
                afterFetch = null;
        }

        static void AfterFetch()
        {
            Action a = afterFetch;
            afterFetch = null;
            if (a != null)
                a();
        }
    }
}
