/*
 * Builds and runs SQLite schema statements for one table through the shared SQLiteHandler. Callers
 * register columns with Add and may pick a key column with SetPrimaryKey; CreateTable then turns
 * that state into one CREATE TABLE statement. CreateIndex and DropIndex issue index statements
 * against the same table name. Identifiers are quoted through DbSafe, and column types go through
 * GetTypeAffinity, which throws for any type it does not map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace VALBERIO.Database2
{
    /// <summary>
    /// Another SQLite handler class that can create database tables without the use
    /// of primary keys.<br></br>
    /// <strong>NOTE:</strong> Currently, nor is its Column class compatible with collections of names and affinities, NOR is it intended for frequently iterated inserts.
    /// Its primary function is for mapping business objects to DB tables. Unknown compatibility with db objects with no primary keys.
    /// </summary>
    public class SQLiteTable
    {
        // fields
        private SQLiteHandler db;
        private string tableName;
        /// <summary>
        /// List order is the column order in the generated statement; Add appends without checking
        /// for duplicates.
        /// </summary>
        private List<SQLiteColumn> columns = new List<SQLiteColumn>();

        // auto increment helper fields
        private SQLiteColumn autoKey;

        // constructors
        public SQLiteTable(SQLiteHandler db, string tableName)
        {
            this.db = db;
            this.tableName = tableName;
        }

        /// <summary>
        /// Only stores the column; it takes effect on the next CreateTable call, and a later call
        /// replaces it.
        /// </summary>
        public void SetPrimaryKey(SQLiteColumn column)
        {
            autoKey = column;
        }

        public void Add(SQLiteColumn column)
        {
            columns.Add(column);
        }

        public void CreateTable()
        {
            StringBuilder sb = new StringBuilder(SQLiteConstants.CREATE_TABLE);
            // GetSafeIdentifier wraps the name in double quotes and doubles any inner ones, so a"b
            // becomes "a""b".
            sb.Append(DbSafe.GetSafeIdentifier(tableName)).Append('(');
            // The key column is always written first, so every added column below can be preceded
            // by a comma.
            if (autoKey != null)
            {
                sb.Append(DbSafe.GetSafeStringLiteral(autoKey.Name)).Append(GetTypeAffinity(autoKey.Type)).Append(SQLiteConstants.PRIMARY_KEY_NOTNULL);
                if (autoKey.AutoIncrement)
                {
                    sb.Append(SQLiteConstants.AUTO_INCREMENT);
                }
            }
            else
            {
                sb.Append(SQLiteConstants.DEFAULT_PRIMARY_KEY).Append(SQLiteConstants.PRIMARY_KEY_AUTOINCREMENT);
            }
            // Columns follow the key in the order they were added.
            for (int i = 0; i < columns.Count; ++i)
            {
                SQLiteColumn col = columns[i];
                // SQLite takes AUTOINCREMENT only on the integer primary key, so a column's flag
                // writes nothing here.
                sb.Append(',').Append(DbSafe.GetSafeStringLiteral(col.Name)).Append(GetTypeAffinity(col.Type));
                if (col.NotNullable)
                {
                    sb.Append(SQLiteConstants.NOTNULL);
                }
            }
            // A result of -1 from the handler is reported as the table already existing.
            if (db.ExecuteNonQuery(sb.Append(')').ToString()) == -1)
            {
                throw new DatabaseException(SQLiteConstants.DBOBJECT_ALREADY_EXISTS + tableName + SQLiteConstants.ALREADY_MAPPED);
            }
        }

        public void CreateIndex(string indexName, params string[] colNames)
        {
            // Rejected before any SQL is built, since an index needs at least one column.
            if (colNames == null || colNames.Length == 0)
            {
                throw new DatabaseException(SQLiteConstants.NO_COLUMNS_SPECIFIED);
            }
            StringBuilder sb = new StringBuilder(SQLiteConstants.CREATE_INDEX);
            // The first column is written outside the loop so commas fall only between columns;
            // for {"a","b"} the list is "a", then ,"b", each followed by ASCENDING_KEY.
            sb.Append(DbSafe.GetSafeIdentifier(indexName)).Append(SQLiteConstants.ON).Append(DbSafe.GetSafeIdentifier(tableName)).Append(SQLiteConstants.L_PAREN).Append(DbSafe.GetSafeIdentifier(colNames[0])).Append(SQLiteConstants.ASCENDING_KEY);
            for (int i = 1; i < colNames.Length; ++i)
            {
                sb.Append(',').Append(DbSafe.GetSafeIdentifier(colNames[i])).Append(SQLiteConstants.ASCENDING_KEY);
            }
            if (db.ExecuteNonQuery(sb.Append(SQLiteConstants.R_PAREN).ToString()) == -1)
            {
                throw new DatabaseException(SQLiteConstants.INDEX_ALREADY_EXISTS + indexName + SQLiteConstants.INDEX_ALREADY_MAPPED);
            }
        }

        public void DropIndex(string indexName)
        {
            StringBuilder sb = new StringBuilder(SQLiteConstants.DROP_INDEX);
            sb.Append(DbSafe.GetSafeIdentifier(indexName)).Append(';');
            db.ExecuteNonQuery(sb.ToString());
        }

        public void Reset()
        {
            // Clears the name and the added columns; the column set by SetPrimaryKey is left as it
            // was.
            tableName = null;
            columns.Clear();
        }

        /// <summary>
        /// Date and time types map to NUMERIC, the three integer sizes to INTEGER and String to
        /// TEXT; any other type, such as DbType.Boolean, throws a DatabaseException that names the
        /// type.
        /// </summary>
        public static string GetTypeAffinity(DbType type)
        {
            switch (type)
            {
                case DbType.Date:
                case DbType.DateTime:
                case DbType.Time:
                    return SQLiteConstants.NUMERIC;

                case DbType.Int16:
                case DbType.Int32:
                case DbType.Int64:
                    return SQLiteConstants.INTEGER;

                case DbType.String:
                    return SQLiteConstants.TEXT;

                default:
                    throw new DatabaseException(SQLiteConstants.INCOMPATIBLE_DBOBJECT + Enum.GetName(typeof(DbType), type) + SQLiteConstants.NO_TYPE_AFFINITY);
            }
        }
    }
}
