/*
 * Reads a start index, page size and optional sort expression from the arguments, prints the page
 * of employees the business layer returns, then prints the total it reports through the ref
 * argument, and exits with 0.
 */
using System;
using BusinessLogic;
using Common;

namespace Example
{
    /// <summary>
    /// Usage: Example startIndex pageSize [sortBy]; prints one page of employees and the total.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            int totalEmployees = 0;
            try
            {
                foreach (EmployeeInfo employee in new EmployeeBLL().GetAllEmployee(int.Parse(args[0]), int.Parse(args[1]),
                    args.Length > 2 ? args[2] : null, ref totalEmployees))
                {
                    Console.WriteLine(employee);
                }
                Console.WriteLine("Total employees: {0}", totalEmployees);
                return 0;
            }
            catch (DALException ex)
            {
                // Only DALException becomes exit code 1. A missing argument or a non-numeric one
                // makes args or int.Parse throw straight out of Main.
                Console.WriteLine("Stored procedure: {0}", ex.StoredProcedureName);
                Console.WriteLine("Source: {0}", ex.Source);
                Console.WriteLine("Connection string: {0}", ex.ConnectingString);
                return 1;
            }
        }
    }
}
