/*
 * Tests the factory that builds ADO.NET commands and parameters without opening any connection. A
 * new SqlConnection is only handed to the command and compared by reference. Each parameter is
 * then inspected for its size, source column and source version.
 */
using System.Data;
using System.Data.SqlClient;
using DataAccess;
using Xunit;

namespace Tests
{
    public class DataObjectFactoryTests
    {
        [Fact]
        public void CreateStoredProcedureCommand_SetsTypeConnectionAndName()
        {
            IDbConnection conn = new SqlConnection();
            IDbCommand cmd = DataObjectFactory.CreateStoredProcedureCommand(conn, "TestApp_spGetAllEmployee");
            Assert.Equal(CommandType.StoredProcedure, cmd.CommandType);
            Assert.Same(conn, cmd.Connection);
            Assert.Equal("TestApp_spGetAllEmployee", cmd.CommandText);
        }

        [Fact]
        public void CreateCommandParameter_KeepsPositiveSizeAndSourceColumnRules()
        {
            // A size above 0 is kept; otherwise none is set and the size follows the value.
            Assert.Equal(4, DataObjectFactory.CreateCommandParameter("@sortBy", SqlDbType.NVarChar, 4, "Name DESC").Size);
            // With size 0 nothing is set explicitly, so SqlParameter infers Size from the value:
            // "Name DESC" has nine characters, so Size is 9.
            Assert.Equal(9, DataObjectFactory.CreateCommandParameter("@sortBy", SqlDbType.NVarChar, 0, "Name DESC").Size);

            SqlParameter current = DataObjectFactory.CreateCommandParameter("@name", "Name", SqlDbType.NVarChar);
            Assert.Equal("Name", current.SourceColumn);
            Assert.Equal(DataRowVersion.Current, current.SourceVersion);
            // The overload that takes a source column sets no value. Without a version argument it
            // uses Current, and the next overload shows an explicit Original being kept.
            Assert.Null(current.Value);

            SqlParameter original = DataObjectFactory.CreateCommandParameter("@id", "EmployeeID", SqlDbType.Int, DataRowVersion.Original);
            Assert.Equal(DataRowVersion.Original, original.SourceVersion);
        }
    }
}
