using System;

namespace VALBERIO.Sync
{
    /// <summary>
    /// If not specified, fields are blindly copied, defaults are applied
    /// to non-copied fields. Numeric Fields require parseable numbers (./0-9)
    /// </summary>
    [Flags]
    public enum LookupFlags : byte
    {
        /// <summary>
        /// Independent bits that may be combined, e.g. 3 = InvalidIfNotFound | ImportColumnNames.
        /// </summary>
        None = 0,
        InvalidIfNotFound = 1,
        ImportColumnNames = 2,
        Rules = 4,
        DisableAlert = 8,
        /// <summary>Read only: a QuickBooks list cache attached to an app (QB.ImportNew).</summary>
        Read = 16
    }
}
