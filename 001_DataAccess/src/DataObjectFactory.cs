using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace DataAccess
{
    /// <summary>
    /// Every object built here is a SqlClient type behind an ADO.NET interface. Callers may
    /// therefore cast the results to SqlParameter or SqlCommand, as EmployeeDAL does with its
    /// output parameter.
    /// </summary>
    public class DataObjectFactory
    {
        /// <summary>
        /// Creates an empty DbCommand object that can be used to invoke a stored procedure.
        /// </summary>
        /// <returns>An IDbCommand object</returns>
        public static IDbCommand CreateStoredProcedureCommand()
        {
            // The command has no connection or text yet; both must be set before it can run.
            return CreateStoredProcedureCommandObject();
        }


        /// <summary>
        /// Creates an empty DbCommand object that can be used to invoke a stored procedure,
        /// using the specified IDbConnection object.
        /// </summary>
        /// <returns>An IDbCommand object</returns>
        public static IDbCommand CreateStoredProcedureCommand(IDbConnection connection)
        {
            IDbCommand command = CreateStoredProcedureCommandObject();
            // The connection is only attached, not opened; the caller opens it and owns its
            // disposal.
            command.Connection = connection;

            return command;
        }

        /// <summary>
        /// Creates an empty DbCommand object that can be used to invoke a stored procedure,
        /// using the specified IDbConnection object,
        /// </summary>
        /// <param name="connection">A IDbConnection object</param>
        /// <param name="storedProcedureName">Used to set CommandText.</param>
        /// <returns>An IDbCommand object</returns>
        public static IDbCommand CreateStoredProcedureCommand(IDbConnection connection, string storedProcedureName)
        {
            IDbCommand command = CreateStoredProcedureCommand(connection);
            // The name goes into CommandText as given. With CommandType.StoredProcedure it is
            // treated as a procedure name, not as SQL text.
            command.CommandText = storedProcedureName;

            return command;
        }

        /// <summary>
        /// Creates an IDbConnection object.
        /// </summary>
        /// <returns>An IDbConnection object</returns>
        public static IDbConnection CreateConnectionObject()
        {
            // Reads the "ConnectionString" app setting on every call. If the key is missing, the
            // connection is created without a connection string and fails only when Open is
            // called.
            return new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
        }

        /// <summary>
        /// Helper function for creating an IDataParameter.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="dataTypeSQLServer">The type of the SqlDbType.</param>
        /// <param name="paramValue">The value of the parameter.</param>
        /// <returns>An IDataParameter</returns>
        public static SqlParameter CreateCommandParameter(string paramName, System.Data.SqlDbType dataTypeSQLServer,
            object paramValue)
        {
            // Passing -1 means no size is set, so SqlClient infers it from the value.
            return CreateCommandParameter(paramName, dataTypeSQLServer, -1, paramValue);
        }

        /// <summary>
        /// Helper function for creating an IDataParameter.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="dataTypeSQLServer">The type of the SqlDbType.</param>		
        /// <param name="paramValue">The value of the parameter.</param>
        /// <returns>An IDataParameter</returns>
        public static SqlParameter CreateCommandParameter(string paramName,
            System.Data.SqlDbType dataTypeSQLServer, int columnMaxSize, object paramValue)
        {
            SqlParameter param = new SqlParameter();

            param.ParameterName = paramName;
            param.SqlDbType = dataTypeSQLServer;
            param.Value = paramValue;

            // Zero or negative sizes are ignored. A positive size fixes the parameter length,
            // which also caps how much of a string value is sent.
            if (columnMaxSize > 0)
            {
                param.Size = columnMaxSize;
            }

            return param;
        }

        /// <summary>
        /// Helper function for creating an IDataParameter.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="sourceColumnName">The name of the source column.</param>
        /// <param name="dataTypeSQLServer">The type of the SqlDbType.</param>
        /// <returns>An IDataParameter</returns>
        public static SqlParameter CreateCommandParameter(string paramName, string sourceColumnName,
            System.Data.SqlDbType dataTypeSQLServer)
        {
            // These source-column overloads leave Value unset; the value is taken from the mapped
            // DataRow column when a data adapter runs an insert, update or delete command. Current
            // is the default row version.
            return CreateCommandParameter(paramName, sourceColumnName, dataTypeSQLServer, -1, DataRowVersion.Current);
        }

        /// <summary>
        /// Helper function for creating an IDataParameter.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="sourceColumnName">The name of the source column.</param>
        /// <param name="dataTypeSQLServer">The type of the SqlDbType.</param>
        /// <returns>An IDataParameter</returns>
        public static SqlParameter CreateCommandParameter(string paramName, string sourceColumnName,
            System.Data.SqlDbType dataTypeSQLServer, int columnMaxSize)
        {
            return CreateCommandParameter(paramName, sourceColumnName, dataTypeSQLServer, columnMaxSize, DataRowVersion.Current);
        }

        /// <summary>
        /// Helper function for creating an IDataParameter.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="sourceColumnName">The name of the source column.</param>
        /// <param name="dataTypeSQLServer">The type of the SqlDbType.</param>
        /// <returns>An IDataParameter</returns>
        public static SqlParameter CreateCommandParameter(string paramName, string sourceColumnName,
            System.Data.SqlDbType dataTypeSQLServer, System.Data.DataRowVersion sourceRowVersion)
        {
            return CreateCommandParameter(paramName, sourceColumnName, dataTypeSQLServer, -1, sourceRowVersion);
        }

        /// <summary>
        /// Helper function for creating an IDataParameter.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="sourceColumnName">The name of the source column.</param>
        /// <param name="dataTypeSQLServer">The type of the SqlDbType.</param>
        /// <returns>An IDataParameter</returns>
        public static SqlParameter CreateCommandParameter(string paramName, string sourceColumnName,
            System.Data.SqlDbType dataTypeSQLServer, int columnMaxSize, System.Data.DataRowVersion sourceRowVersion)
        {
            SqlParameter param = new SqlParameter();

            param.ParameterName = paramName;
            param.SqlDbType = dataTypeSQLServer;
            param.SourceColumn = sourceColumnName;
            // Original selects the value as loaded, for example to match the old key in an
            // update's WHERE clause; Current selects the edited value.
            param.SourceVersion = sourceRowVersion;

            if (columnMaxSize > 0)
            {
                param.Size = columnMaxSize;
            }

            return param;
        }

        /// <summary>
        /// Creates an IDataAdapter object.
        /// </summary>
        /// <returns>An IDataAdapter object</returns>
        public static IDbDataAdapter CreateDataAdapter()
        {
            // Returned as IDbDataAdapter; its SelectCommand must be assigned before Fill.
            return new SqlDataAdapter();
        }

        /// <summary>
        /// Creates a DbCommand object.
        /// </summary>
        /// <returns>An IDbCommand object</returns>
        protected static IDbCommand CreateCommandObject()
        {
            return new SqlCommand();
        }

        /// <summary>
        /// Creates an empty DbCommand object that can be used to invoke a stored procedure.
        /// </summary>
        /// <returns>An IDbCommand object</returns>
        protected static IDbCommand CreateStoredProcedureCommandObject()
        {
            IDbCommand cmd = CreateCommandObject();
            // Without StoredProcedure, the command text would be run as a SQL batch instead of
            // being called by name with the parameters bound.
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }
    }
}
