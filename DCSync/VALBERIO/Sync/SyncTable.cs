using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using VALBERIO.Database2;

namespace VALBERIO.Sync
{
    /// <summary>
    /// An open SQLite data file of the device (a fetched data file or a lookup file), shared by
    /// the files of one operation through ref and released once.
    /// </summary>
    internal sealed class SyncTable : IDisposable
    {
        private readonly SQLiteHandler db;

        private SyncTable(string path)
        {
            db = new SQLiteHandler(path);
            db.CreateDB(false);
            db.Open();
        }

        /// <summary>The table open on path: the one given when it is, else a new one in its place.</summary>
        public static SyncTable Open(ref SyncTable table, string path)
        {
            if (table != null && table.db.DataSource == path)
                return table;
            if (table != null)
                table.Dispose();
            table = new SyncTable(path);
            return table;
        }

        /// <summary>The rows of a table, or null when the file has no such table.</summary>
        public DataTable Read(string tableName)
        {
            if (!db.TableExists(tableName))
                return null;
            DataTable dt = new DataTable(tableName);
            using (DbDataReader reader = db.ExecuteReader(SQLiteConstants.SELECT + DbSafe.GetSafeIdentifier(tableName)))
                dt.Load(reader);
            return dt;
        }

        /// <summary>Replaces a table's rows: the table is made anew with the given text columns.</summary>
        public void Replace(string tableName, string[] columns, List<string[]> rows)
        {
            db.BeginTrans();
            if (db.TableExists(tableName))
                db.DeleteTable(tableName);
            db.CreateTable(tableName, columns);
            db.SetInsertCommand(tableName, columns);
            foreach (string[] row in rows)
            {
                string[] values = new string[columns.Length];
                Array.Copy(row, values, Math.Min(row.Length, values.Length));
                db.Insert(values);
            }
            db.CommmitAndDisposeTrans();
        }

        public void Dispose()
        {
            db.Dispose();
        }
    }
}
