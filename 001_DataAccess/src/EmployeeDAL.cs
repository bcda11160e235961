using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Common;

namespace DataAccess
{
    /// <summary>
    /// This class implementes all the Employee data access
    /// operations.
    /// </summary>
    public class EmployeeDAL
    {
        #region Selecting 

        /// <summary>
        /// Returns one page of employees in sortBy order and writes the procedure's total row count
        /// into totalEmployees. The count is assigned only on success, so after a throw the
        /// caller's value is unchanged.
        /// </summary>
        public List<EmployeeInfo> GetAllEmployee(int startIndex, int pageSize, string sortBy, ref int totalEmployees)
        {
            // Initialize ADO.NET objects
            // use the shared factory DataObjectFactory to create
            // our database connection and database command objects
            IDbConnection conn = null;
            IDbCommand cmd = null;
            string connectionString = null;

            // create a DataSet to hold the records
            DataSet empDataSet = new DataSet();
            // create a data adapter to retrieve the data from the database
            IDbDataAdapter empDataAdapter = DataObjectFactory.CreateDataAdapter();

            // Only SqlException is wrapped here. Any other exception, including a failed
            // conversion of the output value, reaches the caller unchanged.
            try
            {
                // create connection; it is disposed when the block ends
                using (conn = DataObjectFactory.CreateConnectionObject())
                {
                    // kept for the catch: a disposed connection reports an empty string
                    connectionString = conn.ConnectionString;
                    // create command; it is disposed when the block ends
                    using (cmd = DataObjectFactory.CreateStoredProcedureCommand(conn,
                        "TestApp_spGetAllEmployee"))
                    {
                        // database optimization parameters
                        cmd.Parameters.Add(DataObjectFactory.CreateCommandParameter
                            ("@startIndex", SqlDbType.Int, startIndex));
                        cmd.Parameters.Add(DataObjectFactory.CreateCommandParameter
                            ("@pageSize", SqlDbType.Int, pageSize));
                        // With a size of 30, longer sortBy text is cut to 30 characters before it
                        // reaches the procedure.
                        cmd.Parameters.Add(DataObjectFactory.CreateCommandParameter
                            ("@sortBy", SqlDbType.NVarChar, 30, sortBy));

                        // total records output parameter
                        cmd.Parameters.Add(DataObjectFactory.CreateCommandParameter
                            ("@totalEmployees", SqlDbType.Int, 0));
                        ((SqlParameter)cmd.Parameters["@totalEmployees"]).Direction = ParameterDirection.Output;


                        // make sure we have an opened connection
                        if (conn.State != ConnectionState.Open) conn.Open();
                        // set the data adapters connection command
                        empDataAdapter.SelectCommand = cmd;
                        // fill the DataSet using default values for DataTable names, etc.
                        empDataAdapter.Fill(empDataSet);

                        // read total employee from output parameter
                        totalEmployees = Convert.ToInt32(((SqlParameter)cmd.Parameters["@totalEmployees"]).Value);
                    }
                }
            }
            catch (SqlException)
            {
                // if an error occurred, close the connection
                if (conn.State != ConnectionState.Closed) conn.Close();

                // wrap it and rethrow
                DALException dalex = new DALException();
                // Record the connection string and procedure name so a handler can tell which call
                // failed.
                dalex.ConnectingString = connectionString;
                dalex.StoredProcedureName = cmd.CommandText;
                dalex.Source = "GetAllEmployee";

                throw dalex;
            }

            // The DataSet holds its rows without a connection, so converting after both using
            // blocks have disposed their objects still works.
            return ConvertorUtility.ConvertToEmployeeInfoCollection(empDataSet);
        }
        #endregion
    }
}
