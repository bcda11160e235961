/*
 * Checks that a DataSet becomes employees, and that an employee prints as text, without any
 * database. A helper builds a DataSet with one table and one row, and the caller supplies the
 * EmployeeID cell. That lets one test feed both a numeric string and a non-numeric one and see
 * both the parsed result and the failure.
 */
using System;
using System.Data;
using Common;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        private static DataSet EmployeeDataSet(object employeeID)
        {
            DataTable table = new DataTable();
            // EmployeeID is a string column, so the conversion has to parse it. "7" comes back as
            // 7, while "seven" makes the conversion fail.
            table.Columns.Add("EmployeeID", typeof(string));
            table.Columns.Add("EmployeeCode", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Department", typeof(string));
            table.Columns.Add("Salary", typeof(double));
            table.Rows.Add(employeeID, "E007", "Ada", "Research", 5200.5);
            DataSet employeeDS = new DataSet();
            employeeDS.Tables.Add(table);
            return employeeDS;
        }

        [Fact]
        public void ConvertorUtility_TurnsFirstTableIntoEmployees_AndRejectsBadInput()
        {
            EmployeeInfo employee = Assert.Single(ConvertorUtility.ConvertToEmployeeInfoCollection(EmployeeDataSet("7")));
            Assert.Equal(7, employee.EmployeeID);
            Assert.Equal("E007", employee.EmployeeCode);
            Assert.Equal("Ada", employee.Name);
            Assert.Equal("Research", employee.Department);
            Assert.Equal(5200.5, employee.Salary);

            // Null, and a DataSet with no tables, both give ArgumentException, while a bad cell
            // gives a plain Exception. Assert.Throws matches the exact type, so a subclass thrown
            // in either case would fail these checks.
            Assert.Throws<ArgumentException>(() => ConvertorUtility.ConvertToEmployeeInfoCollection(null));
            Assert.Throws<ArgumentException>(() => ConvertorUtility.ConvertToEmployeeInfoCollection(new DataSet()));
            Exception ex = Assert.Throws<Exception>(() => ConvertorUtility.ConvertToEmployeeInfoCollection(EmployeeDataSet("seven")));
            Assert.StartsWith("Error occur while parsing dataset", ex.Message);
        }

        [Fact]
        public void EmployeeInfo_ToString_PrintsEveryField()
        {
            EmployeeInfo employee = new EmployeeInfo();
            employee.EmployeeID = 3;
            employee.EmployeeCode = "E003";
            employee.Name = "Grace";
            employee.Department = "Sales";
            employee.Salary = 4100;
            // Salary 4100 is a whole double, so its default formatting prints no decimals. The
            // expected text relies on that.
            Assert.Equal("Employee ID: 3, Employee Code: E003, Name: Grace, Department: Sales, Salary: 4100", employee.ToString());
        }
    }
}
