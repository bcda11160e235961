/*
 * Forwards paged, sorted employee requests unchanged to the data-access layer and returns its
 * list.
 */
using System.Collections.Generic;
using DataAccess;
using Common;
namespace BusinessLogic
{
    public class EmployeeBLL
    {
        public List<EmployeeInfo> GetAllEmployee( int startIndex, int pageSize , string sortBy , ref int totalEmployees )
        {
            EmployeeDAL objEmpDAL = new EmployeeDAL();
            // Because totalEmployees is passed by ref, any count the data layer writes to it
            // reaches this method's caller.
            return objEmpDAL.GetAllEmployee( startIndex , pageSize , sortBy , ref totalEmployees);
        }
    }
}
