using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;

namespace FenviRa
{
    /// <summary>
    /// Reads the tables of an Access database (*.mdb) through the MDB Tools ODBC driver.
    /// </summary>
    public class MDB_reader
    {
        private readonly string connectionString;

        public MDB_reader(string path)
        {
            connectionString = "Driver={MDBTools};DBQ=" + path.Replace('\\', '/');
        }

        /// <summary>
        /// The user tables, sorted by name.
        /// </summary>
        public string[] TableNames()
        {
            List<string> names = new List<string>();
            using (OdbcConnection connection = new OdbcConnection(connectionString))
            using (OdbcCommand command = new OdbcCommand("LIST TABLES", connection))
            {
                connection.Open();
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string name = reader.GetString(0);
                        // System tables are named "MSys..."
                        if (!name.StartsWith("MSys"))
                            names.Add(name);
                    }
                }
            }
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        /// <summary>
        /// The whole table; every column comes back as text, empty cells as DBNull.
        /// </summary>
        public DataTable Table(string name)
        {
            DataTable table = new DataTable(name);
            using (OdbcConnection connection = new OdbcConnection(connectionString))
            using (OdbcDataAdapter adapter = new OdbcDataAdapter("SELECT * FROM [" + name + "]", connection))
            {
                adapter.Fill(table);
            }
            return table;
        }
    }
}
