using System;

using System.Data;
using System.Data.Common;
using System.IO;

namespace VALBERIO.Database2
{
	public abstract class DbBase : IDisposable
	{
		public const string UNIQUE_COLUMN_NAME = "RowID";

		private IErrorLog m_errorLog;
		protected DbConnection m_connection;
		protected DbCommand m_command;
		protected DbTransaction m_transaction;
		private string m_dataSource = string.Empty; // file address for local db or connection string for remote db
		private bool m_disposed;

		public string DataSource 
		{
			get { return m_dataSource; }
			set 
			{ 
				// Changing the source closes the connection and drops any open transaction and
				// command.
				Close();
				m_dataSource = value; 
			}
		}

		#region Constructor

		protected DbBase(IErrorLog errorLog)
		{
			m_errorLog = errorLog;
		}

		~DbBase()
		{
			Dispose(false);
		}

		#endregion

		#region IDisposable methods

		/// <summary>
		/// Release memory and resources. Implements the Finalize pattern for derived classes.
		/// You should override method Dispose( bool disposing ) to release resources in derived classes
		/// </summary>
		public void Dispose()
		{
			if (m_disposed)
				return;

			// Call Dispose with disposing = true.
			Dispose(true);

			// Take yourself off of the Finalization queue
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);

			// set disposed flag to indicate the object was disposed
			m_disposed = true;
		}

		/// <summary>
		/// You should override this method in derived classes to release resources,
		/// but remember to call this base method at the end of your Dispose
		/// </summary>
		/// 
		/// <param name="disposing">If true you are calling this method from user code and resources for 
		/// all managed members should be released. If false you are calling this method from Finalize()
		/// and handle exclusively unmanaged resources.</param>
		/// 
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				Close();
		}

		#endregion

		#region general query operation methods

		public void BeginTrans()
		{
			// A previous transaction is disposed without a commit, and the connection must already
			// be open.
			if (m_transaction != null)
				m_transaction.Dispose();
			m_transaction = m_connection.BeginTransaction();
		}

		public void CommitAndBeginTrans()
		{
			CommmitAndDisposeTrans();
			m_transaction = m_connection.BeginTransaction();
		}

		public void CommmitAndDisposeTrans()
		{
			if (m_transaction != null)
			{
				m_transaction.Commit();
				m_transaction.Dispose();
				m_transaction = null;
			}
		}

		/// <summary>
		/// The caller's transaction is disposed and replaced; m_transaction is not touched.
		/// </summary>
		public bool GetTransaction(ref DbTransaction transaction)
		{
			if (OpenConnection() == false)
				return false;

			try
			{
				if (transaction != null)
					transaction.Dispose();
				transaction = m_connection.BeginTransaction();
			}
			catch (Exception ex)
			{
				if (transaction != null)
					transaction.Dispose();
				HandleError("Cannot create transaction object.", ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Uses m_command directly, so a successful Open must come first.
		/// </summary>
		public int ExecuteNonQuery(string sql)
		{
			m_command.CommandText = sql;
			return m_command.ExecuteNonQuery();
		}

		public bool TryExecuteNonQuery(string sql, ref int retVal)
		{
			// All errors are swallowed here, bypassing the error log; retVal stays unchanged on
			// failure.
			try
			{
				retVal = ExecuteNonQuery(sql);
			}
			catch
			{
				// suppress all errors
				return false;
			}
			return true;
		}

		public object ExecuteScalar(string sql)
		{
			m_command.CommandText = sql;
			return m_command.ExecuteScalar();
		}

		public bool ExecuteScalar(string sql, ref int retVal)
		{
			string val = string.Empty;

			if (ExecuteScalar(sql, ref val))
			{
				// A null or DBNull scalar reaches here as an empty string and yields 0; "42"
				// yields 42; non-numeric text is reported and returns false.
				if (val != string.Empty)
				{
					try
					{
						retVal = Convert.ToInt32(val);
					}
					catch (Exception ex)
					{
						HandleError("Error occured computing scalar: " + sql, ex);
						return false;
					}
				}
				else
				{
					retVal = 0;
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool ExecuteScalar(string sql, ref string retVal)
		{
			if (OpenConnection() == false)
				return false;

			try
			{
				m_command.CommandText = sql;
				object scalar = m_command.ExecuteScalar();

				if (scalar != null)
					retVal = scalar.ToString();
			}
			catch (Exception ex)
			{
				HandleError("Error occured computing scalar: " + sql, ex);
				return false;
			}
			return true;
		}
		protected bool OpenConnection()
		{
			try
			{
				if (m_connection != null)
				{
					// An open connection is reused as is, and a command is created only if none
					// exists yet.
					if (m_connection.State == ConnectionState.Open)
					{
						if (m_command == null)
							m_command = m_connection.CreateCommand();
						return true;
					}
					// A connection in any other state is dropped and rebuilt from m_dataSource, so
					// a changed DataSource takes effect here.
					if (m_connection.State != ConnectionState.Closed)
					{
						m_connection.Close();
					}
					m_connection.Dispose();
					m_connection = null;

				}

				// Only a file that already exists is opened, so CreateDB must run first; a missing
				// path is reported through HandleError.
				if (File.Exists(m_dataSource))
				{
					m_connection = CreateDbConnection(m_dataSource);
					m_connection.Open();
				}
				else
				{
					throw new Exception("Cannot open database connection. Database file does not exist");
				}

				if (m_connection.State == ConnectionState.Open)
				{
					if (m_command != null)
						m_command.Dispose();
					m_command = m_connection.CreateCommand();
					return true;
				}
				else
				{
					throw new Exception("Cannot open database connection.");
				}


			}
			catch (Exception ex)
			{
				// Both objects are disposed and nulled on failure, so the next call starts from
				// nothing.
				if (m_command != null)
				{
					m_command.Dispose();
					m_command = null;
				}
				if (m_connection != null)
				{
					m_connection.Dispose();
					m_connection = null;
				}
				// With no error log this throws, so the false return is reached only when a log is
				// present.
				HandleError("Cannot open database connection.", ex);
				return false;
			}
		}

		protected abstract void CreateDatabase(string dbDataSource);

		protected abstract DbConnection CreateDbConnection(string dbDataSource);

		public virtual bool CreateDB(bool overwrite)
		{
			try
			{
				// if database file exist
				if (File.Exists(m_dataSource))
				{
					// if overwrite switch is true remove database file and proceed with creation
					if (overwrite == true)
					{
						// Close first so the open connection is released before the file is
						// deleted.
						Close();
						File.Delete(m_dataSource);
					}
					// else do not delete existing database file
					else
					{
						// An existing file with overwrite false counts as success, and
						// CreateDatabase is not called.
						return true;
					}
				}
				else
				{
					Close();
				}

				CreateDatabase(m_dataSource);

				return true;
			}
			catch (Exception ex)
			{
				HandleError("Cannot create database file.", ex);
				return false;
			}
		}

		protected void HandleDBError(Exception ex)
		{
			throw ex;
		}

		protected void HandleDBError(string message)
		{
			throw new Exception(message);
		}

		protected void HandleError(string message, Exception ex)
		{
			// log the exception if error log specified
			if (m_errorLog != null)
				m_errorLog.LogError(message, ex);
			// otherwise throw generic exception
			else
				throw new Exception(message, ex);
		}

		#endregion

		#region forward only query methods

		public DbDataReader ExecuteReader(string sql)
		{
			m_command.CommandText = sql;
			return m_command.ExecuteReader();
		}

		public bool GetDataReader(string sql, out DbDataReader reader)
		{
			reader = null;

			if (OpenConnection() == false)
				return false;

			try
			{
				reader = ExecuteReader(sql);
			}
			catch(Exception ex)
			{
				HandleError("Cannot create db reader object.", ex);
				return false;
			}
			return true;
		}
		public virtual bool Open()
		{
			return OpenConnection();
		}
		public virtual void Close()
		{
			if (m_transaction != null)
			{
				m_transaction.Dispose();
				m_transaction = null;
			}
			if (m_command != null)
			{
				m_command.Dispose();
				m_command = null;
			}
			if (m_connection != null)
			{
				try
				{
					// Errors while closing are ignored so that Dispose can always finish.
					m_connection.Close();
					m_connection.Dispose();
					m_connection = null;
				}
				catch
				{
					/* do not do anything here */
				}
			}
		}

		#endregion

		public virtual bool TableExists(string tableName)
		{
			string result = string.Empty;
			// True only if the query returns exactly tableName; the string comparison is
			// case-sensitive.
			return ExecuteScalar(GetTableExistsSQL(tableName), ref result) && result == tableName;
		}
		protected abstract string GetTableExistsSQL(string tableName);

		public void DeleteDB()
		{
			Close();

			if (File.Exists(m_dataSource))
                File.Delete(m_dataSource);
		}
	}
}
