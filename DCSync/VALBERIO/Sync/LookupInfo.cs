using System;

namespace VALBERIO.Sync
{
    /// <summary>
    /// These are bit values, so InvalidIfNotFound and DisableAlert can be set together.
    /// </summary>
    [Flags]
    public enum LookupFlags : byte
    {
        None = 0,
        InvalidIfNotFound = 1,
        ImportColumnNames = 2,
        Rules = 4,
        DisableAlert = 8,
    }

    /// <summary>
    /// Specified the derived class so I don't have to use the "is" operator when they are being loaded
    /// </summary>
    public enum LookupType : byte
    {
        /// <summary>VALBERIO_Sync.Lookup.Char.LookupTable</summary>
        CharDelimited = 0,
        /// <summary>VALBERIO_Sync.Lookup.Excel.LookupTable</summary>
        Excel = 1,
    }
}
