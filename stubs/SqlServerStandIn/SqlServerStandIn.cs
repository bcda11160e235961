// Stand-in for SQL Server, not a database: it speaks just enough of the TDS protocol on 127.0.0.1
// for System.Data.SqlClient to log in and call TestApp_spGetAllEmployee, which it answers from the
// Employee rows of a CSV file by the rules of 001_DataAccess/sql/Employee.sql. Any login is accepted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Common;

namespace Stubs
{
    public class SqlServerStandIn
    {
        private const string ServerName = "SqlServerStandIn";
        private const string ProcedureName = "TestApp_spGetAllEmployee";
        private static readonly string[] Columns = { "EmployeeID", "EmployeeCode", "Name", "Department", "Salary" };
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly byte[] Version = { 0x0F, 0x00, 0x07, 0xD0 };

        /// <summary>
        /// Usage: SqlServerStandIn &lt;port&gt; &lt;Employees.csv&gt;; serves until stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Reads the rows (a header line, then EmployeeID,EmployeeCode,Name,Department,Salary) and
        /// serves every connection on a thread of its own until the returned listener is stopped.
        /// </summary>
        public static TcpListener Start(int port, string csvPath)
        {
            List<EmployeeInfo> employees = new List<EmployeeInfo>();
            string[] lines = File.ReadAllLines(csvPath);
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0) continue;
                string[] fields = lines[i].Split(',');
                EmployeeInfo employee = new EmployeeInfo();
                employee.EmployeeID = int.Parse(fields[0]);
                employee.EmployeeCode = fields[1];
                employee.Name = fields[2];
                employee.Department = fields[3];
                employee.Salary = double.Parse(fields[4], CultureInfo.InvariantCulture);
                employees.Add(employee);
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => Accept(listener, employees)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Accept(TcpListener listener, List<EmployeeInfo> employees)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => Serve(client, employees)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client, List<EmployeeInfo> employees)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        byte type;
                        byte[] request = ReadMessage(stream, out type);
                        MemoryStream answer = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(answer);
                        // Only the three message types handled here get an answer. Any other type,
                        // such as a SQL batch or an attention, silently ends the connection,
                        // whereas SQL Server answers both.
                        if (type == 0x12) WritePreLogin(writer);
                        else if (type == 0x10) WriteLogin(writer);
                        else if (type == 0x03) WriteCall(writer, request, employees);
                        else return;
                        WriteMessage(stream, answer.ToArray());
                    }
                }
                catch (IOException)
                {
                    // the client closed the connection
                }
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                stream.ReadExactly(header, 0, 8);
                byte[] part = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(part, 0, part.Length);
                body.Write(part, 0, part.Length);
            } while ((header[1] & 0x01) == 0);
            type = header[0];
            return body.ToArray();
        }

        private static void WriteMessage(Stream stream, byte[] body)
        {
            // Every reply is cut into packets of at most 4096 bytes, whatever packet size the
            // client asked for at login, whereas SQL Server uses the negotiated size.
            const int maxPart = 4096 - 8;
            byte packetId = 1;
            for (int offset = 0; offset < body.Length; offset += maxPart)
            {
                int length = Math.Min(maxPart, body.Length - offset);
                bool last = offset + length == body.Length;
                byte[] header = { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(body, offset, length);
            }
        }

        private static void WritePreLogin(BinaryWriter writer)
        {
            // VERSION at offset 11 (6 bytes), ENCRYPTION at 17 (1 byte: not supported, so no TLS)
            writer.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF });
            writer.Write(Version);
            writer.Write(new byte[] { 0, 0, 0x02 });
        }

        private static void WriteLogin(BinaryWriter writer)
        {
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + ServerName.Length * 2 + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(writer, ServerName);
            writer.Write(Version);

            writer.Write((byte)0xE3);
            writer.Write((ushort)8);
            writer.Write((byte)7);
            writer.Write((byte)5);
            writer.Write(Collation);
            writer.Write((byte)0);

            WriteDone(writer, 0xFD, 0, 0);
        }

        private static void WriteCall(BinaryWriter writer, byte[] request, List<EmployeeInfo> employees)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(request), Encoding.Unicode);
            reader.ReadBytes(reader.ReadInt32() - 4);
            string procedure = new string(reader.ReadChars(reader.ReadUInt16()));
            // Only this one procedure exists here, and any other name gets error 2812, whereas SQL
            // Server runs whatever procedure the database holds.
            if (!procedure.Equals(ProcedureName, StringComparison.OrdinalIgnoreCase))
            {
                WriteError(writer, 2812, string.Format("Could not find stored procedure '{0}'.", procedure), "");
                return;
            }
            reader.ReadUInt16();

            Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = new string(reader.ReadChars(reader.ReadByte()));
                reader.ReadByte();
                // Only int parameters are decoded as such. Any other type is read with the
                // nvarchar layout, whereas SQL Server accepts every parameter type.
                if (reader.ReadByte() == 0x26)
                {
                    reader.ReadByte();
                    parameters[name] = reader.ReadByte() == 0 ? null : (object)reader.ReadInt32();
                }
                else
                {
                    // nvarchar: max length and collation, then the value's byte length
                    reader.ReadBytes(7);
                    int length = reader.ReadUInt16();
                    parameters[name] = length == 0xFFFF ? null : new string(reader.ReadChars(length / 2));
                }
            }

            string sortBy = ((string)parameters["@sortBy"] ?? "").TrimEnd(' ');
            string[] parts = (sortBy.Length == 0 ? "EmployeeID" : sortBy).Split(' ');
            int column = Array.FindIndex(Columns, c => c.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
            bool descending = parts.Length == 2 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
            if (column < 0 || parts.Length > 2 || (parts.Length == 2 && !descending && !parts[1].Equals("ASC", StringComparison.OrdinalIgnoreCase)))
            {
                WriteError(writer, 50000, string.Format("Invalid sortBy '{0}'.", sortBy), ProcedureName);
                return;
            }

            int startIndex = (int)(parameters["@startIndex"] ?? 0);
            int pageSize = (int)(parameters["@pageSize"] ?? 0);
            if (startIndex < 0)
            {
                WriteError(writer, 10742, "The offset specified in a OFFSET clause may not be negative.", ProcedureName);
                return;
            }
            if (pageSize < 1)
            {
                WriteError(writer, 10744, "The number of rows provided for a FETCH clause must be greater then zero.", ProcedureName);
                return;
            }

            List<EmployeeInfo> sorted = new List<EmployeeInfo>(employees);
            sorted.Sort((a, b) =>
            {
                int order = Compare(column, a, b) * (descending ? -1 : 1);
                return order != 0 ? order : a.EmployeeID.CompareTo(b.EmployeeID);
            });
            List<EmployeeInfo> page = startIndex < sorted.Count
                ? sorted.GetRange(startIndex, Math.Min(pageSize, sorted.Count - startIndex))
                : new List<EmployeeInfo>();

            writer.Write((byte)0x81);
            writer.Write((ushort)Columns.Length);
            for (int i = 0; i < Columns.Length; i++)
            {
                writer.Write(0);
                writer.Write((ushort)0x0001);
                if (i == 0) writer.Write(new byte[] { 0x26, 4 });
                else if (i == 4) writer.Write(new byte[] { 0x6D, 8 });
                else
                {
                    writer.Write((byte)0xE7);
                    writer.Write((ushort)200);
                    writer.Write(Collation);
                }
                WriteBVarChar(writer, Columns[i]);
            }
            foreach (EmployeeInfo employee in page)
            {
                writer.Write((byte)0xD1);
                writer.Write((byte)4);
                writer.Write(employee.EmployeeID);
                WriteNVarChar(writer, employee.EmployeeCode);
                WriteNVarChar(writer, employee.Name);
                WriteNVarChar(writer, employee.Department);
                writer.Write((byte)8);
                writer.Write(employee.Salary);
            }
            WriteDone(writer, 0xFF, 0x0011, page.Count);

            writer.Write((byte)0x79);
            writer.Write(0);

            writer.Write((byte)0xAC);
            writer.Write((ushort)3);
            WriteBVarChar(writer, "@totalEmployees");
            writer.Write((byte)0x01);
            writer.Write(0);
            writer.Write((ushort)0x0001);
            writer.Write(new byte[] { 0x26, 4, 4 });
            writer.Write(employees.Count);

            WriteDone(writer, 0xFE, 0, 0);
        }

        private static int Compare(int column, EmployeeInfo a, EmployeeInfo b)
        {
            switch (column)
            {
                case 0: return a.EmployeeID.CompareTo(b.EmployeeID);
                case 1: return string.Compare(a.EmployeeCode, b.EmployeeCode, StringComparison.InvariantCultureIgnoreCase);
                case 2: return string.Compare(a.Name, b.Name, StringComparison.InvariantCultureIgnoreCase);
                case 3: return string.Compare(a.Department, b.Department, StringComparison.InvariantCultureIgnoreCase);
                default: return a.Salary.CompareTo(b.Salary);
            }
        }

        private static void WriteError(BinaryWriter writer, int number, string message, string procedure)
        {
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + ServerName.Length * 2 + 1 + procedure.Length * 2 + 4));
            writer.Write(number);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)message.Length);
            writer.Write(Encoding.Unicode.GetBytes(message));
            WriteBVarChar(writer, ServerName);
            WriteBVarChar(writer, procedure);
            writer.Write(1);
            WriteDone(writer, 0xFD, 0x0002, 0);
        }

        private static void WriteDone(BinaryWriter writer, byte token, ushort status, long rowCount)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write((ushort)0);
            writer.Write(rowCount);
        }

        private static void WriteBVarChar(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        private static void WriteNVarChar(BinaryWriter writer, string text)
        {
            writer.Write((ushort)(text.Length * 2));
            writer.Write(Encoding.Unicode.GetBytes(text));
        }
    }
}
