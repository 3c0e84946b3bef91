using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;

namespace VALBERIO.Database2
{
    /// <summary>
    /// SQLite implementation of DbBase that keeps one reusable insert, update and two select
    /// commands; each has to be prepared by its Set method before use.
    /// </summary>
    public class SQLiteHandler : DbBase
    {
        // types and fields
        private SQLiteCommand insertCmd = null;
        private SQLiteCommand updateCmd = null;
        private SQLiteCommand selectCmd = null;
        private SQLiteCommand selectCmd2 = null;

        // constructors
        public SQLiteHandler() : base(null)
        {

        }

        public SQLiteHandler(string dataSource) : base(null)
        {
            DataSource = dataSource;
        }

        public SQLiteHandler(IErrorLog errorLog) : base(errorLog)
        {

        }

        // abstract methods
        protected override DbConnection CreateDbConnection(string dbDataSource)
        {
            // The data source path is appended to the constant prefix to form the connection
            // string.
            return new SQLiteConnection(SQLiteConstants.DATA_SOURCE + dbDataSource);
        }

        protected override void CreateDatabase(string dbDataSource)
        {
            SQLiteConnection.CreateFile(dbDataSource);
        }

        protected override string GetTableExistsSQL(string tableName)
        {
            StringBuilder sb = new StringBuilder(SQLiteConstants.SELECT_NAME);
            // The name is passed as a quoted literal because it is compared as a value, not used
            // as an identifier.
            sb.Append(DbSafe.GetSafeStringLiteral(tableName));
            return sb.ToString();
        }

        // public methods
        public bool TableExists(string tableName, params string[] columns)
        {
            if (!base.TableExists(tableName))
            {
                return false;
            }

            // A null or empty column list only checks that the table exists.
            if (columns == null || columns.Length == 0)
            {
                return true;
            }

            return !ColumnsAreDifferent(tableName, columns);
        }

        /// <summary>
        /// The comparison is exact: same count, same order and case-sensitive names, so a reordered
        /// table counts as different.
        /// </summary>
        public bool ColumnsAreDifferent(string tableName, params string[] columns)
        {
            int colLength = (columns != null) ? columns.Length : 0;
            List<string> colNames = GetColumnNames(tableName);
            // A missing table yields an empty name list, so any non-empty request counts as
            // different.
            if (colNames.Count != colLength)
            {
                return true;
            }

            for (int i = 0; i < colLength; ++i)
            {
                if (columns[i] != colNames[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This function creates a SQL query, which is passed to SQLiteCommand.ExecuteNonQuery.<para>
        /// The resulting SQL query is represented by the following expression:<br></br>
        /// CREATE TABLE [tableName] (<br></br>
        /// [primaryKeyName] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,<br></br>
        /// [columnNames[0]][' '+colProperties[0]],<br></br>
        /// ...,<br></br>
        /// [columnNames[i]][' '+colProperties[i]])</para>
        /// </summary>
        /// <param name="tableName">The name of the database table.</param>
        /// <param name="primaryKeyName">The name of the primary key.</param>
        /// <param name="columnNames">The column names of the database table.</param>
        /// <param name="colProperties">(optional) The column properties of the database columns.</param>
        protected string GetCreateTableSQL(string tableName, string primaryKeyName, string[] columnNames, string[] colProperties)
        {
            StringBuilder cmd = new StringBuilder(SQLiteConstants.CREATE_TABLE);
            cmd.Append(DbSafe.GetSafeIdentifier(tableName));
            cmd.Append(SQLiteConstants.L_PAREN);
            // The primary key name is appended unquoted, unlike the table and other column names.
            cmd.Append(primaryKeyName);
            cmd.Append(SQLiteConstants.PRIMARY_KEY_AUTOINCREMENT);
            // Every extra column gets TEXT, and its matching property string, when present, is
            // appended raw after the type.
            for (Int16 i = 0; i < columnNames.Length; ++i)
            {
                cmd.Append(',');
                cmd.Append(DbSafe.GetSafeIdentifier(columnNames[i]));
                cmd.Append(SQLiteConstants.TEXT);
                if (colProperties != null && colProperties.Length > i)
                {
                    cmd.Append(' ').Append(colProperties[i]);
                }
            }
            cmd.Append(')');

            return cmd.ToString();
        }

        public bool CreateTable(string tableName, string[] columnNames)
        {
            return CreateTable(tableName, SQLiteConstants.DEFAULT_PRIMARY_KEY, columnNames, null);
        }

        public bool CreateTable(string tableName, string[] columnNames, string[] colProperties)
        {
            return CreateTable(tableName, SQLiteConstants.DEFAULT_PRIMARY_KEY, columnNames, colProperties);
        }

        public bool CreateTable(string tableName, string primaryKeyName, string[] columnNames, string[] colProperties)
        {
            string tableExists = string.Empty;
            if (ExecuteScalar(GetTableExistsSQL(tableName), ref tableExists)) // Check if table exists
            {
                // An existing table with the same name is reported as success without checking its
                // columns.
                if (tableExists == tableName)
                {
                    return true;
                }

                int result = 0;
                return TryExecuteNonQuery(GetCreateTableSQL(tableName, primaryKeyName, columnNames, colProperties), ref result);
            }

            // False only when the existence check itself failed.
            return false;
        }

        /// <summary>
        /// Returns the total number of database table rows that have been modified, inserted, or deleted by execution of SQL query.
        /// </summary>
        public int DeleteTable(string tableName)
        {
            StringBuilder sql = new StringBuilder(SQLiteConstants.DROP_TABLE);
            return ExecuteNonQuery(sql.Append(DbSafe.GetSafeIdentifier(tableName)).ToString());
        }

        public bool HasRows(string tableName)
        {
            StringBuilder sb = new StringBuilder(SQLiteConstants.SELECT_ROW_COUNT);
            // Compares the scalar's text to the constant for one, so it relies on the count query
            // returning at most one.
            return (ExecuteScalar(sb.Append(DbSafe.GetSafeIdentifier(tableName)).Append(SQLiteConstants.SELECT_ROW_COUNT_END).ToString()).ToString() == SQLiteConstants.ONE);
        }

        // field select query
        public SQLiteDataReader Select(string value)
        {
            // Throws if SetSelectCommand or SetSelectCmd has not been called first, because
            // selectCmd is still null.
            selectCmd.Parameters[0].Value = value;
            return selectCmd.ExecuteReader();
        }

        public SQLiteDataReader Select2(string value)
        {
            selectCmd2.Parameters[0].Value = value;
            return selectCmd2.ExecuteReader();
        }

        public bool SelectHasRows(string value)
        {
            selectCmd.Parameters[0].Value = value;
            object result = selectCmd.ExecuteScalar();
            // Both no row and a NULL first column count as no match.
            return (result != null && result != System.DBNull.Value);
        }

        /// <summary>
        /// The select command will specify a named parameter in its query that can be used later by 
        /// SQLiteCommand.Select(string) to perform a parameterized search.
        /// </summary>
        public void SetSelectCommand(string sql, string matchParameterName)
        {
            SetSelectCmd(ref selectCmd, sql, matchParameterName);
        }

        public void SetSelectCommand2(string sql, string matchParameterName)
        {
            SetSelectCmd(ref selectCmd2, sql, matchParameterName);
        }

        private void SetSelectCmd(ref SQLiteCommand cmd, string sql, string matchParameterName)
        {
            if (cmd == null)
            {
                cmd = m_connection.CreateCommand() as SQLiteCommand;
            }
            else
            {
                // Reusing the command clears old parameters so the new query has exactly one.
                cmd.Parameters.Clear();
            }

            // The parameter name must match the placeholder written in the caller's sql text.
            cmd.Parameters.Add(matchParameterName, System.Data.DbType.String);
            cmd.CommandText = sql;
        }

        // generated select query
        public void SetSelectCmd(string tableName, List<string> columns, string matchColumn)
        {
            SetSelectCmd(ref selectCmd, tableName, columns, matchColumn);
        }

        public void SetSelectCmd2(string tableName, List<string> columns, string matchColumn)
        {
            SetSelectCmd(ref selectCmd2, tableName, columns, matchColumn);
        }

        private void SetSelectCmd(ref SQLiteCommand cmd, string tableName, List<string> columns, string matchColumn)
        {
            // Empty column lists are allowed, but table and match column are required.
            if (tableName == null || tableName.Length == 0 || matchColumn == null || matchColumn.Length == 0)
            {
                throw new Exception("The specified table name was invalid OR the specified column name(s) was(were) invalid!");
            }

            if (cmd == null)
            {
                cmd = m_connection.CreateCommand() as SQLiteCommand;
            }
            else
            {
                cmd.Parameters.Clear();
            }

            StringBuilder sb = new StringBuilder(SQLiteConstants.SELECT_COLUMNS);
            bool appendColumn = (columns != null && columns.Count > 0);
            if (!appendColumn)
            {
                // With no columns given, only the match column is selected.
                sb.Append(DbSafe.GetSafeIdentifier(matchColumn));
            }
            StringBuilder sbCmd = new StringBuilder(SQLiteConstants.FROM);
            sbCmd.Append(DbSafe.GetSafeIdentifier(tableName)).Append(SQLiteConstants.WHERE).Append(DbSafe.GetSafeIdentifier(matchColumn)).Append(SQLiteConstants.EQUALS_PARAM);

            // The single parameter is bound to the placeholder written in the WHERE clause by the
            // EQUALS_PARAM constant.
            cmd.Parameters.Add(SQLiteConstants.SYM_AT, System.Data.DbType.String);
            if (appendColumn)
            {
                for (int i = 0; i < columns.Count; ++i)
                {
                    sb.Append(DbSafe.GetSafeIdentifier(columns[i])).Append(',');
                }
                // Removes the trailing comma after the last column.
                sb.Length--;
            }
            sb.Append(sbCmd);

            cmd.CommandText = sb.ToString();
        }

        public void CreateIndex(string tableName, string indexName, string colName)
        {
            CreateIndex(tableName, indexName, new string[] { colName });
        }

        public void CreateIndex(string tableName, string indexName, string[] colNames)
        {
            StringBuilder sb = new StringBuilder(SQLiteConstants.CREATE_INDEX);
            sb.Append(DbSafe.GetSafeIdentifier(indexName)).Append(SQLiteConstants.ON).Append(DbSafe.GetSafeIdentifier(tableName)).Append(SQLiteConstants.L_PAREN);
            for (int i = 0; i < colNames.Length; ++i)
            {
                if (i != 0)
                {
                    sb.Append(',');
                }
                // Each column is given the ascending key suffix; SQLiteTable.CreateIndex builds
                // the same text.
                sb.Append(DbSafe.GetSafeIdentifier(colNames[i])).Append(SQLiteConstants.ASCENDING_KEY);
            }
            sb.Append(SQLiteConstants.R_PAREN);

            ExecuteNonQuery(sb.ToString());
        }

        public bool DropAllIndexes()
        {
            StringBuilder sb = new StringBuilder(SQLiteConstants.DROP_ALL_INDEXES);
            // The name filter keeps SQLite's automatic indexes out of the drop list.
            sb.Append(SQLiteConstants.NOT_LIKE_AUTOINDEX);
            sb.Append(SQLiteConstants.SEMICOLON);
            sb.Append(SQLiteConstants.WRITABLE_SCHEMA_OFF);
            sb.Append(SQLiteConstants.VACUUM);
            int result = 0;
            return TryExecuteNonQuery(sb.ToString(), ref result);
        }

        /// <summary>
        /// The insert command will specify a named parameter in its query that can be used later by SQLiteCommand.Insert. After the
        /// query has been generated, you can optionally use SQLiteCommand.SetInsertParams.
        /// </summary>
        public void SetInsertCommand(string tableName, string[] columns)
        {
            if (tableName == null || tableName.Length == 0 || columns == null || columns.Length == 0)
            {
                throw new Exception("The specified table name was invalid OR the specified column name(s) was(were) invalid!");
            }

            if (insertCmd == null)
            {
                insertCmd = m_connection.CreateCommand() as SQLiteCommand;
            }
            else
            {
                insertCmd.Parameters.Clear();
            }

            StringBuilder cmd = new StringBuilder(SQLiteConstants.INSERT);
            // The first column and parameter are written before the loop so later ones can be
            // joined with a leading comma.
            cmd.Append(DbSafe.GetSafeIdentifier(tableName)).Append(SQLiteConstants.L_PAREN).Append(DbSafe.GetSafeIdentifier(columns[0]));
            string paramName = SQLiteConstants.INSERT_PARAM;
            StringBuilder paramSb = new StringBuilder(SQLiteConstants.VALUES);
            paramSb.Append(paramName);
            insertCmd.Parameters.Add(paramName, DbType.String);
            for (int i = 1; i < columns.Length; ++i)
            {
                cmd.Append(',').Append(DbSafe.GetSafeIdentifier(columns[i]));
                
                // Later parameters are named by the at sign and a one-based position, so the third
                // column uses @3; the first uses the INSERT_PARAM constant.
                paramName = SQLiteConstants.SYM_AT + (i + 1);
                paramSb.Append(',').Append(paramName);
                insertCmd.Parameters.Add(paramName, DbType.String);
            }
            cmd.Append(')').Append(paramSb).Append(')');

            insertCmd.CommandText = cmd.ToString();
        }

        public void SetInsertParams(string[] values)
        {
            // Values are mapped by position, so their count must equal the number of columns in
            // SetInsertCommand.
            if (values.Length != insertCmd.Parameters.Count)
            {
                throw new Exception("The specified number of parameters was invalid!");
            }

            for (int i = 0; i < values.Length; ++i)
            {
                insertCmd.Parameters[i].Value = values[i];
            }
        }

        public int Insert(string value, int index)
        {
            // Sets only one parameter; the others keep their last values and are inserted again.
            insertCmd.Parameters[index].Value = value;
            return insertCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Note: SetInsertCommand must be used first!
        /// </summary>
        public int Insert(string[] values)
        {
            SetInsertParams(values);
            return insertCmd.ExecuteNonQuery();
        }

        public void SetUpdateCommand(string tableName, string[] columns, string matchColumn)
        {
            if (tableName == null || tableName.Length == 0 || columns == null || columns.Length == 0)
            {
                throw new Exception("The specified table name was invalid OR the specified column name(s) was(were) invalid!");
            }

            if (updateCmd == null)
            {
                updateCmd = m_connection.CreateCommand() as SQLiteCommand;
            }
            else
            {
                updateCmd.Parameters.Clear();
            }

            StringBuilder cmd = new StringBuilder(SQLiteConstants.UPDATE);
            cmd.Append(DbSafe.GetSafeIdentifier(tableName)).Append(SQLiteConstants.SET);
            string paramName = SQLiteConstants.MATCH_PARAM;
            // The match parameter is added first, so it is index 0 and column values start at
            // index 1, as Update expects.
            updateCmd.Parameters.Add(paramName, DbType.String);
            for (int i = 0; i < columns.Length; ++i)
            {
                if (i > 0)
                {
                    cmd.Append(',');
                }
                cmd.Append(DbSafe.GetSafeIdentifier(columns[i])).Append('=');

                paramName = SQLiteConstants.SYM_AT + (i + 1);
                cmd.Append(paramName);
                updateCmd.Parameters.Add(paramName, DbType.String);
            }
            // matchColumn is not validated; an empty name still yields a quoted empty identifier.
            cmd.Append(SQLiteConstants.WHERE).Append(DbSafe.GetSafeIdentifier(matchColumn)).Append(SQLiteConstants.EQUALS_MATCH_PARAM);

            updateCmd.CommandText = cmd.ToString();
        }

        /// <summary>
        /// Note: SetUpdateCommand must be used first!
        /// The number of values must be exactly 1 less than the specified number of patrameters, because 1 parameter (be default the first
        /// parameter) will be reserved for its 'match' value that specifies the table column to seek for a match.
        /// </summary>
        public int Update(string[] values, string matchValue)
        {
            // Three columns give four parameters, so exactly three values are required.
            if (values.Length + 1 != updateCmd.Parameters.Count)
            {
                throw new Exception("The specified number of parameters was invalid!");
            }

            updateCmd.Parameters[0].Value = matchValue;
            for (int i = 0; i < values.Length; ++i)
            {
                updateCmd.Parameters[i + 1].Value = values[i];
            }

            return updateCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Gets the column names as specified in the database in the identical order.
        /// </summary>
        public List<string> GetColumnNames(string tablename)
        {
            List<string> colNames = new List<string>();
            StringBuilder sb = new StringBuilder(SQLiteConstants.SELECT);
            // The query only reads the result schema, so the names come from the reader without
            // loading rows.
            sb.Append(DbSafe.GetSafeIdentifier(tablename)).Append(SQLiteConstants.SELECT_EOF);

            DbDataReader dbReader;
            if (GetDataReader(sb.ToString(), out dbReader))
            {
                for (int i = 0; i < dbReader.FieldCount; ++i)
                {
                    colNames.Add(dbReader.GetName(i));
                }
                dbReader.Close();
            }

            return colNames;
        }

        public override void Close()
        {
            if (insertCmd != null)
            {
                insertCmd.Dispose();
                insertCmd = null;
            }

            if (updateCmd != null)
            {
                updateCmd.Dispose();
                updateCmd = null;
            }

            if (selectCmd != null)
            {
                selectCmd.Dispose();
                selectCmd = null;
            }

            if (selectCmd2 != null)
            {
                selectCmd2.Dispose();
                selectCmd2 = null;
            }

            // Commands are disposed before the base closes the connection they were created from.
            base.Close();
        }
    }
}
