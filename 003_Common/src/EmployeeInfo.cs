/*
 * Plain data holder for one employee record, filled by ConvertorUtility from a DataSet row and
 * printable as one line through ToString.
 */
namespace Common
{
    public class EmployeeInfo
    {
        private int _employeeID;
        private string _employeeCode;
        private string _Name;
        private string _department;
        private double _salary;

        public int EmployeeID
        {
            get { return _employeeID; }
            set { _employeeID = value; }
        }

        public string EmployeeCode
        {
            get { return _employeeCode; }
            set { _employeeCode = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Department
        {
            get { return _department; }
            set { _department = value; }
        }

        public double Salary
        {
            get{return _salary;}
            set{_salary=value;}
        }

        /// <summary>
        /// The string fields start as empty strings rather than null, so ToString prints nothing
        /// for unset text; EmployeeID keeps its default of 0.
        /// </summary>
        public EmployeeInfo()
        {
            _employeeCode = "";
            _department = "";
            _Name = "";
            _salary = 0.0;
        }

        public override string ToString()
        {

            // Salary uses the current culture's default double formatting, so a value of 1500.5
            // prints as 1500.5 or 1500,5 depending on that culture.
            return string.Format("Employee ID: {0}, Employee Code: {1}, Name: {2}, Department: {3}, Salary: {4}",
                                      this.EmployeeID,
                                       this.EmployeeCode,
                                        this.Name,
                                         this.Department,
                                          this.Salary.ToString());
        }
    }
}
