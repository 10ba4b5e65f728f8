using System.Collections.Generic;
using System.Data;

namespace Bralerio.Shared.Report
{
    public enum ReportObjectType
    {
        MainReport,
        SubReport,
        MainReportObject,
        SubReportObject,
        DataMember,
        Chart
    }

    //One report object (main report or sub-report) and the data set it is bound to
    public class DataMember
    {
        public DataSet DataSource { get; set; }
        public string ReportName { get; set; }
        public ReportObjectType ReportObjectType { get; set; }
    }

    //The report objects that the report renderer prints
    public class DataMembers : List<DataMember>
    {
    }

    public class ProcessParameter
    {
        public object Value { get; set; }
    }

    //The named values the caller hands to a report class
    public class ProcessParameters
    {
        private Dictionary<string, ProcessParameter> items = new Dictionary<string, ProcessParameter>();

        public void Add(string name, object value)
        {
            items[name] = new ProcessParameter { Value = value };
        }

        public ProcessParameter Item(string name)
        {
            return items[name];
        }
    }
}
