using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using VALBERIO.Database2;

namespace VALBERIO.Sync
{
    /// <summary>
    /// An open SQLite data file of the device (a fetched data file or a lookup file), shared by
    /// the files of one operation through ref and released once.
    /// </summary>
    internal sealed class SyncTable : IDisposable
    {
        private readonly SQLiteConnection conn;
        private readonly string dbPath;

        private SyncTable(string path)
        {
            dbPath = path;
            conn = new SQLiteConnection("Data Source=" + path);
            conn.Open();
        }

        /// <summary>The table open on path: the one given when it is, else a new one in its place.</summary>
        public static SyncTable Open(ref SyncTable table, string path)
        {
            if (table != null && table.dbPath == path)
                return table;
            if (table != null)
                table.Dispose();
            table = new SyncTable(path);
            return table;
        }

        /// <summary>The rows of a table, or null when the file has no such table.</summary>
        public DataTable Read(string tableName)
        {
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name = @name", conn))
            {
                cmd.Parameters.AddWithValue("@name", tableName);
                if (cmd.ExecuteScalar() == null)
                    return null;
            }
            DataTable dt = new DataTable(tableName);
            using (SQLiteDataAdapter da = new SQLiteDataAdapter("SELECT * FROM " + DbSafe.GetSafeIdentifier(tableName), conn))
                da.Fill(dt);
            return dt;
        }

        /// <summary>Replaces a table's rows: the table is made anew with the given text columns.</summary>
        public void Replace(string tableName, string[] columns, List<string[]> rows)
        {
            string table = DbSafe.GetSafeIdentifier(tableName);
            List<string> names = new List<string>();
            foreach (string c in columns)
                names.Add(DbSafe.GetSafeIdentifier(c));
            using (SQLiteTransaction tr = conn.BeginTransaction())
            {
                using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE IF EXISTS " + table, conn, tr))
                    cmd.ExecuteNonQuery();
                using (SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE " + table + " (" + String.Join(" TEXT, ", names) + " TEXT)", conn, tr))
                    cmd.ExecuteNonQuery();
                List<string> ps = new List<string>();
                for (int i = 0; i < columns.Length; i++)
                    ps.Add("@p" + i);
                using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO " + table + " (" + String.Join(", ", names) + ") VALUES (" + String.Join(", ", ps) + ")", conn, tr))
                {
                    foreach (string[] row in rows)
                    {
                        cmd.Parameters.Clear();
                        for (int i = 0; i < columns.Length; i++)
                            cmd.Parameters.AddWithValue(ps[i], i < row.Length ? row[i] : null);
                        cmd.ExecuteNonQuery();
                    }
                }
                tr.Commit();
            }
        }

        public void Dispose()
        {
            conn.Dispose();
        }
    }
}
