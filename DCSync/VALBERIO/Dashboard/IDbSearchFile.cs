using System;
using VALBERIO.Dashboard.Network;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Used to obtain file info for DataFiles.Add_Existing
    /// </summary>
    public interface IDbSearchFile
    {
        /// <summary>
        /// Used together with GetTableName and Flags when adding an existing data file.
        /// </summary>
        string RealFileName { get; }
        string GetTableName();
        VALBERIO.Sync.LookupFlags Flags { get; }
    }
}
