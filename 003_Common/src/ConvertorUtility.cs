/*
 * Turns the first table of a DataSet into a list of EmployeeInfo objects, one per row, reading
 * five columns by name; other tables are ignored.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Common
{
  public  sealed class ConvertorUtility
    {

        public static List<EmployeeInfo> ConvertToEmployeeInfoCollection(DataSet employeeDS)
        {
            // A DataSet without tables is rejected, but an empty first table passes and yields an
            // empty list.
            if(employeeDS==null || employeeDS.Tables.Count ==0)
            {
                throw new ArgumentException("DataSet is null or empty.", "employeeDS");
            }

            List<EmployeeInfo> employeeList = new List<EmployeeInfo>();
          
            try
            {
                foreach (DataRow employeeDR in employeeDS.Tables[0].Rows)
                {
                    EmployeeInfo employee = new EmployeeInfo();
                    employee.EmployeeID = Convert.ToInt32(employeeDR["EmployeeID"]);
                    employee.EmployeeCode = Convert.ToString(employeeDR["EmployeeCode"]);
                    employee.Name = Convert.ToString(employeeDR["Name"]);
                    employee.Department = Convert.ToString(employeeDR["Department"]);
                    employee.Salary = Convert.ToDouble(employeeDR["Salary"]);

                    employeeList.Add(employee);
                }

            }
            catch (Exception ex)
            {
                // Any failure while reading a row is rethrown as a plain Exception that holds only
                // the inner message text.
                throw new Exception(string.Format("Error occur while parsing dataset into EmployeInfo List. Error Detail: {0} {1} ", System.Environment.NewLine, ex.Message));
            }

            return employeeList;



        }
    }
}
