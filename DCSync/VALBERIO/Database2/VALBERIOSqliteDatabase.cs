/*
 * Gives DbHandlerBase its SQLite pieces: the connection, database file creation, and the query
 * that tests whether a table exists. It also builds create-table SQL and offers a static one-call
 * table reader. Table and column names pass through DbSafe before they go into SQL text.
 */
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Text;

namespace VALBERIO.Database2
{
    public class VALBERIOSqliteDatabase : DbHandlerBase
    {
        public VALBERIOSqliteDatabase(IErrorLog errorLog) : base(errorLog)
        { }

        /// <summary>
        /// The connection string holds only the data source path.
        /// </summary>
        protected override DbConnection CreateDbConnection(string dbDataSource)
        { return new SQLiteConnection("Data Source=" + dbDataSource); }

        protected override void CreateDatabase(string dbDataSource)
        {
            SQLiteConnection.CreateFile(dbDataSource);
        }

        protected override string GetTableExistsSQL(string tableName)
        {
            // The query returns one row when the table exists and none when it does not.
            StringBuilder sb = new StringBuilder(
@"SELECT name FROM sqlite_master WHERE type = 'table' AND name = ");
            sb.Append(DbSafe.GetSafeStringLiteral(tableName));
            return sb.ToString();
        }

        /// <summary>
        /// Builds a table with an integer primary key id, a blob rng column, and then one TEXT
        /// column for each name, in array order.
        /// </summary>
        protected string GetCreateTableSQL(string tableName, string[] columnNames)
        {
            StringBuilder createCmd = new StringBuilder(
@"CREATE TABLE ");
            createCmd.Append(DbSafe.GetSafeIdentifier(tableName));
            createCmd.Append(
@" (
	id	integer PRIMARY KEY,
	rng	blob(
		1,1
	)");
            //column values
            for (short i = 0; i < columnNames.Length; i++)
            {
                createCmd.Append(',');
                createCmd.Append(DbSafe.GetSafeIdentifier(columnNames[i]));
                createCmd.Append("\tTEXT");
            }
            createCmd.Append(')');
            return createCmd.ToString();
        }

        /// <summary>
        /// Opens a short-lived database with no error log and disposes it before returning. The
        /// result is null whenever the base GetDataTable reports failure.
        /// </summary>
        public static System.Data.DataTable GetDataTable(string dataSource, string tableName)
        {
           
            using (VALBERIOSqliteDatabase db = new VALBERIOSqliteDatabase(null))
            {
                db.DataSource = dataSource;
       
                System.Data.DataTable dt = null;

                if (GetDataTable(db, ref dt, tableName))
                {
                    return dt;
                }
                else
                {
                    return null;
                }
            }
        }
    }//Sqlite DB
}
