/*
 * Exception type for the data access layer that, besides the base Exception data, carries a
 * connection string and a stored procedure name, both set through properties after construction.
 */
using System;

namespace Common
{
    public class DALException:Exception
    {
        string _connectingString;
        string _storedProcedureName;

        public string ConnectingString
        {
            get { return _connectingString; }
            set { _connectingString = value; }
        }

        public string StoredProcedureName
        {
            get { return _storedProcedureName; }
            set { _storedProcedureName = value; }
        }


        public DALException()
            : base()
        {
            
        }

    }
}
