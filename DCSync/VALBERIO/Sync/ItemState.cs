namespace VALBERIO.Sync
{
    /// <summary>
    /// The state of one device data file in the task list.
    /// </summary>
    public enum ItemState
    {
        CheckingRemote,
        Ready,
        SyncOperationFailed
    }
}
