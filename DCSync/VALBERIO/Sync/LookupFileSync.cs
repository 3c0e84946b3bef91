using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace VALBERIO.Sync
{
    /// <summary>
    /// Refreshes a device lookup file from its update file on this computer.
    /// </summary>
    internal sealed class LookupFileSync
    {
        /// <summary>
        /// Fills the lookup's table in dir\RealFileName from UpdatePath\UpdateFileName (one row a
        /// line, values split by the lookup's Delimiter, in the order of its columns) when that file
        /// changed since UpdateDate, or always when force. Returns null when the lookup was
        /// updated, else the message to report.
        /// </summary>
        public string UpdateLookup(LookupFileEx lookup, string dir, ref SyncTable table, bool force, Action isCancelled)
        {
            string source = Path.Combine(lookup.UpdatePath, lookup.UpdateFileName);
            if (!File.Exists(source))
                return "The update file " + source + " was not found.";
            string date = File.GetLastWriteTime(source).ToString(CultureInfo.InvariantCulture);
            if (!force && date == lookup.UpdateDate)
                return lookup.UpdateFileName + " is up to date.";
            string[] columns = lookup.GetColumnsAsArray();
            if (columns == null)
                return lookup.UpdateFileName + ": the lookup has no columns.";

            char separator = String.IsNullOrEmpty(lookup.Delimiter) ? ',' : lookup.Delimiter[0];
            List<string[]> rows = new List<string[]>();
            foreach (string line in File.ReadLines(source))
            {
                isCancelled();
                if (line.Length > 0)
                    rows.Add(line.Split(separator));
            }
            SyncTable.Open(ref table, Path.Combine(dir, lookup.RealFileName)).Replace(lookup.GetTableName(), columns, rows);
            lookup.UpdateDate = date;
            return null;
        }
    }
}
