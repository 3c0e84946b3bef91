using VALBERIO.Dashboard;

namespace VALBERIO.Sync
{
    /// <summary>
    /// A data file fetched from the device (friendly.app.db) together with the app it belongs to.
    /// </summary>
    public class NetDCDataFile : DCDataFileDevice
    {
        public NetDCDataFile(string file)
        {
            // A device path ("\Program Files\DCSuite\Database\x.app.db") keeps its folder in Path.
            int sep = file.LastIndexOfAny(new char[] { '\\', '/' });
            Path = (sep < 0) ? "" : file.Substring(0, sep);
            FileName = file.Substring(sep + 1);
        }

        /// <summary>
        /// The suite's app the file's AssociatedApp names.
        /// </summary>
        public AppInfo App { get; set; }

        /// <summary>
        /// Set by a merge that found the file readable but without rows.
        /// </summary>
        public bool NoDataRows { get; set; }

        /// <summary>
        /// The file's fetch report: the error that stopped it, or what was done with it.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The app's capture fields in capture order, set with App.
        /// </summary>
        public FieldInfo[] SortedCaptureFields { get; set; }

        private ItemState syncState = ItemState.CheckingRemote;

        public bool HasAssociatedApp() { return !string.IsNullOrEmpty(AssociatedApp); }

        public ItemState GetSyncState() { return syncState; }

        public void SetItemState(ItemState state) { syncState = state; }

        /// <summary>
        /// The file failed with this message.
        /// </summary>
        public void SetItemState(string message)
        {
            syncState = ItemState.SyncOperationFailed;
            Message = message;
        }

        public string GetTaskMessage() { return Message; }

        public void SetMessageAppend(string text) { Message += text; }

        /// <summary>
        /// true shows the file under its default friendly name (the file's own name on the
        /// device) again, as once its data has left the app.
        /// </summary>
        public void SetFriendlyName(bool useDefault)
        {
            if (useDefault)
                FriendlyName = "";
        }
    }
}
