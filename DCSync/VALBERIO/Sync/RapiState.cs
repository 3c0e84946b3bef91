namespace VALBERIO.Sync
{
    /// <summary>
    /// The state of one device operation: the user's cancel (set from the UI thread, read by the
    /// operation's pool thread) and the message an install or patch leaves.
    /// </summary>
    internal sealed class RapiState
    {
        public volatile bool IsCancelled;
        public string InstallPatchErrorMsg;
    }
}
