using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using VALBERIO.Dashboard;
using VALBERIO.Dashboard.Network;
using VALBERIO.Sync.QuickBooks;

namespace VALBERIO.Sync
{
    /// <summary>
    /// Takes the rows of a data file fetched from the device (a SQLite file friendly.app.db with
    /// a table named after its app) to where its app keeps its data.
    /// </summary>
    internal static class DataFetcher
    {
        /// <summary>
        /// A QuickBooks app's data file is merged into QuickBooks (QB.Merge); qb is made once and
        /// reused for the following files.
        /// </summary>
        public static SvrTaskResult FetchTable(string fetchDir, NetDCDataFile file, ref QB qb, bool rawSyncData,
            DateTime startTime, string serialNumber, ref string serialNumberToSave)
        {
            if (qb == null)
                qb = new QB();
            string msg = null;
            SvrTaskResult r = qb.Merge(fetchDir, file, ref msg);
            if (r == SvrTaskResult.Error)
                file.SetItemState(msg);
            else if (!String.IsNullOrEmpty(msg))
                file.SetMessageAppend(" " + msg);
            return r;
        }

        /// <summary>
        /// Writes the rows of the app's table into the app's data file: SavePath (the fetch folder
        /// when empty) and the file's friendly name (DataFileName; ".csv" or ".txt" added when it
        /// has no extension), comma separated (CSV) or tab separated (TSV), with a header line.
        /// DataAppend adds to an existing file, else the file is written anew. rawSyncData writes
        /// every column of the table, else the app's capture fields in capture order. Without
        /// useExistingDB the fetched copy is deleted once written. The table name is always the
        /// app's: a selected table only names the palette's choice.
        /// </summary>
        public static SvrTaskResult FetchTable(string fetchDir, string selectedTable, NetDCDataFile file, ref SyncTable table,
            bool useExistingDB, bool rawSyncData, DateTime startTime, string serialNumber,
            ref int tableLookupExistCount, ref string serialNumberToSave)
        {
            AppInfo app = file.App;
            string dbPath = Path.Combine(fetchDir, file.FileName);
            DataTable rows = SyncTable.Open(ref table, dbPath).Read(file.AssociatedApp);
            if (rows == null)
            {
                file.SetItemState("The data file holds no data of the app " + file.AssociatedApp + ".");
                return SvrTaskResult.Error;
            }
            if (rows.Rows.Count == 0)
            {
                file.NoDataRows = true;
                file.SetMessageAppend(" The data file has no rows.");
                return SvrTaskResult.NoData;
            }

            char separator;
            string ext;
            switch (app.FileType)
            {
                case DataFileType.CSV_ExtIsCSV: separator = ','; ext = ".csv"; break;
                case DataFileType.CSV: separator = ','; ext = ".txt"; break;
                case DataFileType.TSV: separator = '\t'; ext = ".txt"; break;
                default:
                    file.SetItemState("The data file type " + app.FileType + " of the app " + app.AppName + " cannot be written.");
                    return SvrTaskResult.NotSupported;
            }

            string[] columns;
            if (rawSyncData || file.SortedCaptureFields == null)
                columns = rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            else
                columns = file.SortedCaptureFields.Select(f => f.CaptureName).Where(rows.Columns.Contains).ToArray();

            string name = file.FriendlyName;
            if (!Path.HasExtension(name))
                name += ext;
            string target = Path.Combine(String.IsNullOrEmpty(app.SavePath) ? fetchDir : app.SavePath, name);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            bool header = !app.DataAppend || !File.Exists(target);
            using (StreamWriter w = new StreamWriter(target, app.DataAppend))
            {
                if (header)
                    w.WriteLine(String.Join(separator.ToString(), columns.Select(c => Field(c, separator))));
                foreach (DataRow row in rows.Rows)
                    w.WriteLine(String.Join(separator.ToString(), columns.Select(c => Field(Convert.ToString(row[c]), separator))));
            }
            file.SetMessageAppend(" " + rows.Rows.Count + " rows to " + target);

            if (!useExistingDB)
            {
                table.Dispose();
                table = null;
                File.Delete(dbPath);
            }
            return SvrTaskResult.Success;
        }

        /// <summary>A value as a field of the data file: quoted when it holds the separator, a quote or a line break.</summary>
        static string Field(string value, char separator)
        {
            if (value.IndexOf(separator) < 0 && value.IndexOf('"') < 0 && value.IndexOf('\n') < 0 && value.IndexOf('\r') < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
