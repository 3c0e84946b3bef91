using System;

namespace VALBERIO.Dashboard.Network
{
    [Flags]
    public enum SvrTaskResult : int
    {
        None = 0,
        Success = 1,
        Error = 2,
        InUse = 4,
        NoData = 8,
        ExcelError = 16,
        Exists = 32,
        Cancelled = 64,
        NotSupported = 128,
        Skipped = 256,
        /// <summary>A fetch that gave up after its retries (RapiOps marks the file failed).</summary>
        RetryLimitExceeded = 512,
        /// <summary>
        /// Ignore (bit 21) and Delete (bit 20) sit well above the low result bits and are declared
        /// out of numeric order.
        /// </summary>
        Ignore = 2097152,
        Delete = 1048576,
        /// <summary>The QuickBooks merge's results (QB.Merge): a file that could not be read fails
        /// with no data, a readable file without rows is NoData alone.</summary>
        SUCCESSFUL = Success,
        FAILED = Error,
        FALIED_NO_DATA = Error | NoData,
        NO_DATA_ROWS = NoData
    }

    /// <summary>
    /// Positional values: SuiteXML = 1 through QB = 4.
    /// </summary>
    public enum SvrTaskType : int { Unknown = 0, SuiteXML, NetDataFile, LookupUpdate, QB }
}
