/*
 * Runs the business layer end to end against an in-process TDS server that starts once for the
 * whole "StandIn" collection. The fixture writes five employees to a temporary CSV and takes the
 * port from the data source of the "ConnectionString" app setting. It stops the listener when the
 * collection is done. The tests check paging, sort order, the total returned through ref, and how
 * a failed procedure call is wrapped.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Net.Sockets;
using BusinessLogic;
using Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in once, on the port of App.config's "ConnectionString", over rows
    /// of its own.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        private readonly TcpListener _listener;

        public StandInFixture()
        {
            string csvPath = Path.GetTempFileName();
            File.WriteAllLines(csvPath, new[]
            {
                "EmployeeID,EmployeeCode,Name,Department,Salary",
                "1,E001,Cleo,Sales,4000",
                "2,E002,Abel,Finance,5000",
                "3,E003,Eden,Research,6000",
                "4,E004,Bea,Sales,3000",
                "5,E005,Dino,Support,2000"
            });
            string dataSource = new SqlConnectionStringBuilder(ConfigurationManager.AppSettings["ConnectionString"]).DataSource;
            // The data source must look like host,port. Without a comma, Split returns one element
            // and indexing [1] throws.
            _listener = Stubs.SqlServerStandIn.Start(int.Parse(dataSource.Split(',')[1]), csvPath);
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }

    [Collection("StandIn")]
    public class EmployeeTests
    {
        [Fact]
        public void GetAllEmployee_ReturnsMiddlePageInSortOrderAndTotal()
        {
            int total = 0;
            List<EmployeeInfo> page = new EmployeeBLL().GetAllEmployee(1, 3, "Name DESC", ref total);
            // Sorted by name descending, the order is Eden, Dino, Cleo, Bea, Abel. Skipping one
            // and taking three leaves Dino, Cleo, Bea, while the total still counts all five rows.
            Assert.Equal(new[] { "Dino", "Cleo", "Bea" }, page.ConvertAll(e => e.Name));
            Assert.Equal(5, total);
        }

        [Fact]
        public void GetAllEmployee_WrapsFailedCallInDALException_AndKeepsTotal()
        {
            int total = -1;
            DALException ex = Assert.Throws<DALException>(() => new EmployeeBLL().GetAllEmployee(0, 3, "Bogus", ref total));
            Assert.Contains("127.0.0.1,14331", ex.ConnectingString);
            Assert.Equal("TestApp_spGetAllEmployee", ex.StoredProcedureName);
            Assert.Equal("GetAllEmployee", ex.Source);
            Assert.Equal(-1, total);
        }
    }
}
