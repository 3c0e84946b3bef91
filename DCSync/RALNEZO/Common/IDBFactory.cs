/*
 * Declares a provider-neutral factory for ADO.NET connection, command, data adapter and parameter
 * objects, so calling code works only with the System.Data interfaces. Each group of overloads
 * adds optional settings on top of its parameterless form.
 */
using System.Data;

namespace RALNEZO.Common
{
	// ADO.NET provider independent DbFactory
	public interface IDBFactory
	{
		// create a connection instance
		IDbConnection CreateDBConnection();
		IDbConnection CreateDBConnection(string ConnectionString);
		
		// create a command instance
		IDbCommand CreateDBCommand();
		IDbCommand CreateDBCommand(string cmdText);
		IDbCommand CreateDBCommand(string cmdText , IDbConnection DBConn);
		/// <summary>
		/// Passing the transaction lets the command run inside work already begun on that
		/// connection.
		/// </summary>
		IDbCommand CreateDBCommand(string cmdText , IDbConnection DBConn , IDbTransaction Trans);

		// create a dataadapter instance
		IDbDataAdapter CreateDbDataAdapter();
		IDbDataAdapter CreateDbDataAdapter(string selectCommandText,IDbConnection selectConnection);
		IDbDataAdapter CreateDbDataAdapter(string selectCommandText,string selectConnectionString);
		IDbDataAdapter CreateDbDataAdapter(IDbCommand selectCommand);

		// create a dataparameter instance
        IDbDataParameter CreateDBDataParameter();
		IDbDataParameter CreateDBDataParameter(string name, object Value);
		/// <summary>
		/// dbType is a plain int rather than a DbType, so which type codes are valid is left to
		/// each implementing factory.
		/// </summary>
		IDbDataParameter CreateDBDataParameter(string name, int dbType);
		IDbDataParameter CreateDBDataParameter(string name, int dbType ,int size);
		IDbDataParameter CreateDBDataParameter(string name, int dbType, int size ,string srcColumn);
		IDbDataParameter CreateDBDataParameter(
			string parameterName, 
			int dbType, 
			int size, 
			ParameterDirection direction,
			bool isNullable, 
			byte precision, 
			byte scale, 
			string srcColumn, 
			DataRowVersion srcVersion, 
			object Value);
	}
}
