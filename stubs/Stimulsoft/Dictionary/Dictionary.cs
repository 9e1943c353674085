// Stand-in for the report engine (Stimulsoft): the report dictionary and the variables the program hands a report.
using System;
using System.Collections.ObjectModel;

namespace Stimulsoft.Report.Dictionary
{
    public class StiDictionary
    {
        private readonly StiVariablesCollection variables = new StiVariablesCollection();

        public StiVariablesCollection Variables
        {
            get { return variables; }
        }

        /// <summary>
        /// Brings the dictionary in line with the registered data. The stand-in reads the
        /// registered data directly, so there is nothing to bring in line.
        /// </summary>
        public void Synchronize()
        {
        }
    }

    public class StiVariable
    {
        public StiVariable(string category, string name, Type type, string value, bool readOnly)
        {
            Category = category;
            Name = name;
            Type = type;
            Value = value;
            ReadOnly = readOnly;
        }

        public StiVariable(string category, string name, object value)
            : this(category, name, value != null ? value.GetType() : typeof(string), Convert.ToString(value), false)
        {
        }

        public string Category { get; set; }
        public string Name { get; set; }
        public Type Type { get; set; }
        public string Value { get; set; }
        public bool ReadOnly { get; set; }
    }

    /// <summary>Variables by name; adding a name again replaces the earlier variable.</summary>
    public class StiVariablesCollection : Collection<StiVariable>
    {
        public StiVariable this[string name]
        {
            get
            {
                int index = IndexOf(name);
                return index < 0 ? null : this[index];
            }
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        protected override void InsertItem(int index, StiVariable item)
        {
            int existing = item != null ? IndexOf(item.Name) : -1;
            if (existing >= 0)
            {
                SetItem(existing, item);
                return;
            }
            base.InsertItem(index, item);
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
                if (this[i] != null && string.Equals(this[i].Name, name, StringComparison.Ordinal)) return i;
            return -1;
        }
    }
}
