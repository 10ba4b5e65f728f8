using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Bralerio.Shared.Report;

namespace Bralerio.Shared.DataAccess
{
    //Implemented by the DAL of each report
    public interface IProcessReportData
    {
        DataSet ProcessReportData(ProcessParameters parameters);
    }

    //Runs the report queries on the open connection the caller hands it
    public class DataLib
    {
        private DbConnection connection = null;

        public DataLib(DbConnection dbConnection)
        {
            connection = dbConnection;
        }

        //Fills a table of the given name with the provider's own data adapter, so that
        //the table carries no keys or length limits and the report classes can add rows to it
        public DataTable GetDataTable(string tableName, string sql, IDictionary<string, object> parameters)
        {
            DataTable dataTable = new DataTable(tableName);
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    DbParameter dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = parameter.Key;
                    dbParameter.Value = parameter.Value ?? System.DBNull.Value;
                    command.Parameters.Add(dbParameter);
                }
                DbDataAdapter adapter = DbProviderFactories.GetFactory(connection).CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(dataTable);
            }
            return dataTable;
        }
    }
}
