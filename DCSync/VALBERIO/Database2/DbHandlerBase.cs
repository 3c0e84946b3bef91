using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;

namespace VALBERIO.Database2
{
    /// <summary>
    /// Loads whole tables into memory on top of the connection handling in DbBase; the last table
    /// loaded by Open is owned here and disposed on Close.
    /// </summary>
    public abstract class DbHandlerBase : DbBase, Dashboard.IDbHandlerBase
    {
        // fields
        private DataTable fillTable;

        // properties
        public DataTable DataTable
        {
            get
            {
                return fillTable;
            }
        }

        // abstract methods
        protected abstract override DbConnection CreateDbConnection(string dbDataSource);

        protected abstract override void CreateDatabase(string dbDataSource);

        // constructors
        protected DbHandlerBase(IErrorLog errorLog) : base(errorLog)
        {
        }

        // methods
        public override void Close()
        {
            // The loaded table is released before the connection so nothing still refers to the
            // closed database.
            if (fillTable != null)
            {
                fillTable.Dispose();
                fillTable = null;
            }
            base.Close();
        }

        public bool Open(string tableName)
        {
            // Passes the field by ref so a reload disposes the previous table and replaces it in
            // place.
            return GetDataTable(this, ref fillTable, tableName);
        }

        public static bool GetDataTable(DbHandlerBase db, ref DataTable table, string tableName)
        {
            // Any table passed in is disposed and replaced even if the query later fails, so the
            // caller always receives a fresh, possibly empty table.
            if (table != null)
            {
                table.Dispose();
            }

            table = new DataTable();
            StringBuilder sql = new StringBuilder(SQLiteConstants.SELECT);
            // The table name is quoted as an identifier, so embedded double quotes are doubled
            // rather than ending the name.
            sql.Append(DbSafe.GetSafeIdentifier(tableName));
            sql.Append(SQLiteConstants.ORDER_BY);
            sql.Append(SQLiteConstants.DEFAULT_PRIMARY_KEY);

            bool result = false;
            DbDataReader reader = null;
            try
            {
                if (db.GetDataReader(sql.ToString(), out reader))
                {
                    table.Clear();
                    // Rows are only loaded when a reader was obtained; on failure the method
                    // returns false with an empty table.
                    table.Load(reader);
                    result = true;
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                if (reader != null)
                    reader.Close();
                db.HandleError("[DbHandlerBase.FillTable]: ", ex);
            }

            return result;
        }
    }
}
