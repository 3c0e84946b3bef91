namespace VALBERIO.Sync
{
    /// <summary>
    /// Defines ids of two state buttons in Sync Plugin
    /// </summary>
    public enum TwoStateBtn
    {
        /// <summary>
        /// Invalid comes first, so it is the default value 0 of an unset TwoStateBtn.
        /// </summary>
        Invalid,
        LoadPredefined,
        LoadDevice,
        LoadFile,
        LoadBlank,
        LoaderClose, 
 
        NewSuite, 
        OpenSuite,
        SaveSuite,
        SaveSuiteAs,

        NewApp,
        DeleteApp,
        CopyApp,
        CopyAppTo,

        SuiteToDevice,
        SyncRefresh,
        SyncClear,
        SyncFetch,

        Check,
    }
}
