/*
 * SvrTaskResult is a bit-flag set, so several outcomes can be combined in one value; SvrTaskType
 * is a plain numbered kind.
 */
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

        /// <summary>
        /// Delete and Ignore sit at bits 20 and 21, well above the outcome bits 0 to 8.
        /// </summary>
        Delete = 1048576,
        Ignore = 2097152,
    }

    public enum SvrTaskType : int
    {
        Unknown = 0,
        SuiteXML = 1,
        NetDataFile = 2,
        LookupUpdate = 3,
        QB = 4,
    }
}
