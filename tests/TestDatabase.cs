/*
 * Before the first test, the static constructor drops and rebuilds vmgold_test from the schema and
 * example scripts. It leaves one open connection, and every test class shares it through
 * TestDataLib; the assembly attribute runs tests one at a time because of that sharing. The
 * helpers build ProcessParameters and selection views the way the host does, and flatten results
 * to strings for comparison.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.Report;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VMGold.MI.Tests
{
    //A fresh vmgold_test database from db/schema.sql with the rows of db/example.sql, culture en-IN as the host runs
    static class TestDatabase
    {
        public static readonly DataLib TestDataLib;

        static TestDatabase()
        {
            // Tests run under the host's en-IN culture, so DateTime.Parse and Convert.ToString
            // behave as they do there.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-IN");
            // Database is cleared so the connection opens before vmgold_test exists; the script's
            // USE then selects it. The connection is never disposed because TestDataLib uses it
            // for every test.
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(Environment.GetEnvironmentVariable("MI_CONNECTION")
                ?? "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root") { Database = "" };
            MySqlConnection connection = new MySqlConnection(builder.ConnectionString);
            connection.Open();
            using MySqlCommand command = new MySqlCommand("DROP DATABASE IF EXISTS vmgold_test; CREATE DATABASE vmgold_test; USE vmgold_test;" +
                File.ReadAllText("db/schema.sql") + File.ReadAllText("db/example.sql"), connection);
            command.ExecuteNonQuery();
            TestDataLib = new DataLib(connection);
        }

        //Name, value, name, value ...: later names replace earlier ones
        public static ProcessParameters Parameters(params object[] namesAndValues)
        {
            ProcessParameters parameters = new ProcessParameters();
            // An odd count of arguments makes namesAndValues[i + 1] go out of range.
            for (int i = 0; i < namesAndValues.Length; i += 2)
                parameters.Add((string)namesAndValues[i], namesAndValues[i + 1]);
            return parameters;
        }

        //A view of the columns ("A,B") with one row a string ("a,b")
        public static DataView View(string columns, params string[] rows)
        {
            DataTable table = new DataTable();
            foreach (string column in columns.Split(','))
                table.Columns.Add(column);
            foreach (string row in rows)
                table.Rows.Add(row.Split(','));
            // Every column is a string column, so IDs such as "1" are compared as text.
            return table.DefaultView;
        }

        public static string[] Names(DataMembers dataMembers)
        {
            return dataMembers.Select(member => member.ReportName + ":" + member.ReportObjectType).ToArray();
        }

        public static string[] Column(DataTable table, string column, string filter = "")
        {
            // The empty filter selects every row in table order. DBNull becomes "" and dates
            // become yyyy-MM-dd.
            return table.Select(filter).Select(row => row[column] is DateTime date ? date.ToString("yyyy-MM-dd") : Convert.ToString(row[column])).ToArray();
        }
    }
}
