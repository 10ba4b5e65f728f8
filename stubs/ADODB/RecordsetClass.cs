// Stand-in for the ADO COM library (ADODB), which is not served as a package and cannot run here:
// a recordset over in-memory rows, with only the members the report classes call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ADODB
{
    public class Field
    {
        public object Value { get; set; }
    }

    public class Fields
    {
        private RecordsetClass recordset;

        internal Fields(RecordsetClass owner)
        {
            recordset = owner;
        }

        //The named field of the current row
        public Field this[string name]
        {
            get { return new Field { Value = RecordsetClass.Get(recordset.Current, name) }; }
        }
    }

    public class RecordsetClass
    {
        private string filter = "";
        private int position = 0;

        //The rows, each a set of named values
        public List<IDictionary<string, object>> Rows { get; } = new List<IDictionary<string, object>>();

        public RecordsetClass()
        {
            Fields = new Fields(this);
        }

        public Fields Fields { get; }

        public bool EOF
        {
            get { return position >= Visible().Count; }
        }

        internal IDictionary<string, object> Current
        {
            get { return Visible()[position]; }
        }

        //A condition such as PolicyNo='X'; "" shows every row. Setting it moves to the first row
        public string Filter
        {
            get { return filter; }
            set
            {
                filter = value ?? "";
                position = 0;
            }
        }

        public void MoveFirst()
        {
            position = 0;
        }

        public void MoveNext()
        {
            position++;
        }

        internal static object Get(IDictionary<string, object> row, string name)
        {
            return row.First(field => string.Equals(field.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }

        private List<IDictionary<string, object>> Visible()
        {
            if (filter == "")
                return Rows;
            string[] condition = filter.Split(new[] { '=' }, 2);
            string value = condition[1].Trim().Trim('\'').Replace("''", "'");
            return Rows.Where(row => Convert.ToString(Get(row, condition[0].Trim())) == value).ToList();
        }
    }
}
