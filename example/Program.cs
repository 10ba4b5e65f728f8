// The report host's part: runs one MI report class on the database and prints what it returns.
// dotnet run --project example -- PremiumCalendarBL Name=Value ...
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Bralerio.AppServices.BusinessLogic.VMGold.MI;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.Report;
using MySqlConnector;

//The code parses dates written day first
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-IN");

using MySqlConnection connection = new MySqlConnection(Environment.GetEnvironmentVariable("MI_CONNECTION")
    ?? "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root;Database=vmgold");
connection.Open();
DataLib datalib = new DataLib(connection);

// The first argument names a class in the MI namespace of the assembly that holds CommonLibBL, so
// "PremiumCalendarBL" loads "Bralerio.AppServices.BusinessLogic.VMGold.MI.PremiumCalendarBL". The
// true argument makes an unknown name throw. The DataLib is the constructor's argument, and
// dynamic binds ProcessData at run time.
dynamic report = Activator.CreateInstance(typeof(CommonLibBL).Assembly.GetType("Bralerio.AppServices.BusinessLogic.VMGold.MI." + args[0], true), datalib);
ProcessParameters parameters = new ProcessParameters();
// Each argument is split at its first '=': "FinancialYear=2026" gives the name FinancialYear and
// the int 2026. An argument with no '=' makes Substring(0, -1) throw, and a repeated name replaces
// the earlier value.
foreach (string argument in args.Skip(1))
    parameters.Add(argument.Substring(0, argument.IndexOf('=')), ParseValue(argument.Substring(argument.IndexOf('=') + 1)));

DataMembers dataMembers = report.ProcessData(parameters);
if (dataMembers.Count == 0)
    Console.WriteLine("No DataMembers: nothing to print");
foreach (DataMember dataMember in dataMembers)
    Console.WriteLine(dataMember.ReportName + " (" + dataMember.ReportObjectType + ")");
// Only the first DataMember's data set is printed; with no members, FirstOrDefault gives null and
// ?? yields no tables.
foreach (DataTable table in dataMembers.Select(member => member.DataSource).FirstOrDefault()?.Tables.Cast<DataTable>() ?? Enumerable.Empty<DataTable>())
{
    Console.WriteLine();
    Console.WriteLine(table.TableName + ": " + table.Rows.Count + " rows");
    Console.WriteLine(string.Join(" | ", table.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
    foreach (DataRow row in table.Rows)
        Console.WriteLine(string.Join(" | ", row.ItemArray.Select(value => value is DateTime date ? date.ToString("yyyy-MM-dd") : Convert.ToString(value))));
}

//empty: null; true/false; yyyy-MM-dd: date; a whole number: byte when it fits, else int; Col1,Col2:a,b;c,d: a DataView; else the text
static object ParseValue(string text)
{
    if (text == "")
        return null;
    if (bool.TryParse(text, out bool flag))
        return flag;
    if (DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
        return date;
    // The order of the checks decides the type: "true" is a bool, "2026-01-01" a date, "5" the
    // byte 5, and "300" or "-1" an int.
    if (int.TryParse(text, out int number))
        return number >= byte.MinValue && number <= byte.MaxValue ? (object)(byte)number : number;
    // "GrouID:1;2" gives one string column with rows "1" and "2". "GrouID:" gives a view with no
    // rows, unlike an empty value, which gives null. A row with more values than columns makes
    // Rows.Add throw.
    if (text.Contains(':'))
    {
        DataTable table = new DataTable();
        foreach (string column in text.Substring(0, text.IndexOf(':')).Split(','))
            table.Columns.Add(column);
        foreach (string row in text.Substring(text.IndexOf(':') + 1).Split(';', StringSplitOptions.RemoveEmptyEntries))
            table.Rows.Add(row.Split(','));
        return table.DefaultView;
    }
    return text;
}
