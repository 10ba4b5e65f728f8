using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.Report;

namespace Bralerio.AppServices.DataAccess.VMGold.MI
{
    //The SQL parameters of one MI query, and the selection rule that the DALs and CommonLibBL share
    public class MIQuery
    {
        private DataLib datalib = null;
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        public MIQuery(DataLib datalibrary)
        {
            datalib = datalibrary;
        }

        //Adds a value and returns its parameter name for the SQL text
        public string Parameter(object value)
        {
            string name = "@p" + parameters.Count;
            parameters.Add(name, value);
            return name;
        }

        //"column IN (...)" of the values; no values match no row
        public string InList(string column, IEnumerable<object> values)
        {
            string list = string.Join(",", values.Select(Parameter));
            return list == "" ? "1=0" : column + " IN (" + list + ")";
        }

        //Members (Memb m) of the selected groups, narrowed to the selected holders when that view is not null
        public string Selection(DataView groupView, DataView holderView)
        {
            string where = InList("m.GrouID", Column(groupView, "GrouID"));
            if (holderView != null)
                where = where + " AND " + InList("m.MembID", Column(holderView, "MembID"));
            return where;
        }

        public string Selection(ProcessParameters processParameters)
        {
            return Selection((DataView)processParameters.Item("TempCustomerGroupTable").Value, (DataView)processParameters.Item("TempPolicyHolderTable").Value);
        }

        public DataTable Fill(string tableName, string sql)
        {
            return datalib.GetDataTable(tableName, sql, parameters);
        }

        private static IEnumerable<object> Column(DataView view, string columnName)
        {
            return view == null ? Enumerable.Empty<object>() : view.Cast<DataRowView>().Select(row => row[columnName]);
        }
    }
}
