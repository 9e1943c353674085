// Part of a working replacement for Telerik's WinForms controls: sort, filter and group descriptors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace Telerik.WinControls.Data
{
    /// <summary>
    /// Sort, filter and group descriptors held in collections that raise CollectionChanged for each
    /// insert, removal, replacement, move and clear; Move raises one Move event instead of a
    /// removal and an add. FilterDescriptor.Evaluate fetches one value by property name through the
    /// lookup it is given. Text operators test the value's current-culture string, while ordering
    /// operators go through Compare, which tries decimal, then DateTime, then bool, then
    /// case-insensitive text, with null and DBNull sorting first. FilterDescriptorCollection joins
    /// its members with And or Or and stops at the first result that decides, and
    /// CompositeFilterDescriptor nests one such collection, inverted by NotOperator.
    /// </summary>
    public enum NotifyCollectionChangedAction { Add, Remove, Replace, Move, Reset, Batch, ItemChanging, ItemChanged }

    public class NotifyCollectionChangedEventArgs : EventArgs
    {
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList newItems, IList oldItems, int newIndex, int oldIndex)
        { Action = action; NewItems = newItems; OldItems = oldItems; NewStartingIndex = newIndex; OldStartingIndex = oldIndex; }
        public NotifyCollectionChangedAction Action { get; private set; }
        public IList NewItems { get; private set; }
        public IList OldItems { get; private set; }
        public int NewStartingIndex { get; private set; }
        public int OldStartingIndex { get; private set; }
    }
    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

    /// <summary>A collection that reports every change through CollectionChanged.</summary>
    public class NotifyCollection<T> : Collection<T>
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e) { var h = CollectionChanged; if (h != null) h(this, e); }
        protected void Raise(NotifyCollectionChangedAction a, T item, int newIndex, int oldIndex)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(a, a == NotifyCollectionChangedAction.Remove ? null : new List<T> { item },
                a == NotifyCollectionChangedAction.Add ? null : new List<T> { item }, newIndex, oldIndex));
        }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Raise(NotifyCollectionChangedAction.Add, item, index, -1); }
        protected override void RemoveItem(int index) { T item = this[index]; base.RemoveItem(index); Raise(NotifyCollectionChangedAction.Remove, item, -1, index); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); Raise(NotifyCollectionChangedAction.Replace, item, index, index); }
        protected override void ClearItems() { base.ClearItems(); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset, null, null, -1, -1)); }
        public void AddRange(params T[] items) { foreach (T i in items) Add(i); }
        public void AddRange(IEnumerable<T> items) { foreach (T i in items) Add(i); }
        public void Move(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex) return;
            T item = this[oldIndex];
            base.RemoveItem(oldIndex);
            base.InsertItem(newIndex, item);
            Raise(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex);
        }
    }

    public class SortDescriptor
    {
        public SortDescriptor() { }
        public SortDescriptor(string propertyName, ListSortDirection direction) { PropertyName = propertyName; Direction = direction; }
        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    public class SortDescriptorCollection : NotifyCollection<SortDescriptor>
    {
        public void Add(string propertyName, ListSortDirection direction) { Add(new SortDescriptor(propertyName, direction)); }
        public bool Contains(string propertyName) { return IndexOf(propertyName) >= 0; }
        public int IndexOf(string propertyName)
        {
            for (int i = 0; i < Count; i++) if (string.Equals(this[i].PropertyName, propertyName, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        public bool Remove(string propertyName) { int i = IndexOf(propertyName); if (i < 0) return false; RemoveAt(i); return true; }
    }

    public enum FilterOperator
    {
        None, IsLike, IsNotLike, IsLessThan, IsLessThanOrEqualTo, IsEqualTo, IsNotEqualTo, IsGreaterThanOrEqualTo, IsGreaterThan,
        StartsWith, EndsWith, Contains, NotContains, IsNull, IsNotNull, IsContainedIn, IsNotContainedIn
    }
    public enum FilterLogicalOperator { And, Or }

    /// <summary>One condition on a value found by property (column) name.</summary>
    public class FilterDescriptor
    {
        public FilterDescriptor() { }
        public FilterDescriptor(string propertyName, FilterOperator filterOperator, object value) { PropertyName = propertyName; Operator = filterOperator; Value = value; }
        public virtual string PropertyName { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
        public bool IsFilterEditor { get; set; }

        /// <summary>True when the value that getValue returns for PropertyName passes this condition.</summary>
        public virtual bool Evaluate(Func<string, object> getValue)
        {
            object v = getValue(PropertyName);
            string text = v == null || v is DBNull ? null : Convert.ToString(v, CultureInfo.CurrentCulture);
            string arg = Value == null ? null : Convert.ToString(Value, CultureInfo.CurrentCulture);
            switch (Operator)
            {
                case FilterOperator.None: return true;
                case FilterOperator.IsNull: return text == null;
                case FilterOperator.IsNotNull: return text != null;
                case FilterOperator.Contains: return arg == null || (text ?? "").IndexOf(arg, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case FilterOperator.NotContains: return arg == null || (text ?? "").IndexOf(arg, StringComparison.CurrentCultureIgnoreCase) < 0;
                case FilterOperator.StartsWith: return arg == null || (text ?? "").StartsWith(arg, StringComparison.CurrentCultureIgnoreCase);
                case FilterOperator.EndsWith: return arg == null || (text ?? "").EndsWith(arg, StringComparison.CurrentCultureIgnoreCase);
                case FilterOperator.IsLike: return Like(text ?? "", arg ?? "");
                case FilterOperator.IsNotLike: return !Like(text ?? "", arg ?? "");
                case FilterOperator.IsContainedIn:
                case FilterOperator.IsNotContainedIn:
                    bool found = false;
                    var list = Value as IEnumerable;
                    if (list != null && !(Value is string)) foreach (object o in list) if (Compare(v, o) == 0) { found = true; break; }
                    return found == (Operator == FilterOperator.IsContainedIn);
            }
            int c = Compare(v, Value);
            switch (Operator)
            {
                case FilterOperator.IsEqualTo: return c == 0;
                case FilterOperator.IsNotEqualTo: return c != 0;
                case FilterOperator.IsLessThan: return c < 0;
                case FilterOperator.IsLessThanOrEqualTo: return c <= 0;
                case FilterOperator.IsGreaterThan: return c > 0;
                case FilterOperator.IsGreaterThanOrEqualTo: return c >= 0;
            }
            return true;
        }

        static bool Like(string text, string pattern)
        {
            string rx = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("\\*", ".*").Replace("_", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(text, rx, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>Compares two values as numbers, dates or text, whichever both can be read as.</summary>
        public static int Compare(object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            decimal da, db;
            if (IsNumber(a, out da) && IsNumber(b, out db)) return da.CompareTo(db);
            if (a is DateTime && b is DateTime) return ((DateTime)a).CompareTo((DateTime)b);
            if (a is bool && b is bool) return ((bool)a).CompareTo((bool)b);
            return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCultureIgnoreCase);
        }

        static bool IsNumber(object o, out decimal d)
        {
            d = 0;
            if (o is string || o is bool || o is DateTime || o is char) return false;
            if (o is IConvertible) { try { d = Convert.ToDecimal(o, CultureInfo.InvariantCulture); return true; } catch { return false; } }
            return false;
        }
    }

    /// <summary>A group of conditions joined by And or Or.</summary>
    public class CompositeFilterDescriptor : FilterDescriptor
    {
        readonly FilterDescriptorCollection filters = new FilterDescriptorCollection();
        public FilterDescriptorCollection FilterDescriptors { get { return filters; } }
        public FilterLogicalOperator LogicalOperator { get { return filters.LogicalOperator; } set { filters.LogicalOperator = value; } }
        public bool NotOperator { get; set; }
        public override bool Evaluate(Func<string, object> getValue) { return filters.Evaluate(getValue) != NotOperator; }
    }

    public class FilterDescriptorCollection : NotifyCollection<FilterDescriptor>
    {
        FilterLogicalOperator logical;
        public FilterLogicalOperator LogicalOperator
        {
            get { return logical; }
            set { logical = value; OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset, null, null, -1, -1)); }
        }
        public void Add(string propertyName, FilterOperator filterOperator, object value) { Add(new FilterDescriptor(propertyName, filterOperator, value)); }
        public bool Contains(string propertyName) { foreach (var f in this) if (string.Equals(f.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase)) return true; return false; }
        public bool Remove(string propertyName)
        {
            bool any = false;
            for (int i = Count - 1; i >= 0; i--) if (string.Equals(this[i].PropertyName, propertyName, StringComparison.OrdinalIgnoreCase)) { RemoveAt(i); any = true; }
            return any;
        }
        /// <summary>An empty collection lets everything through.</summary>
        public bool Evaluate(Func<string, object> getValue)
        {
            if (Count == 0) return true;
            foreach (var f in this)
            {
                bool r = f.Evaluate(getValue);
                if (logical == FilterLogicalOperator.Or && r) return true;
                if (logical == FilterLogicalOperator.And && !r) return false;
            }
            return logical == FilterLogicalOperator.And;
        }
    }

    /// <summary>Groups rows by one or more properties; "Name ASC" or "Name DESC" text is accepted.</summary>
    public class GroupDescriptor
    {
        readonly SortDescriptorCollection names = new SortDescriptorCollection();
        public GroupDescriptor() { }
        public GroupDescriptor(string expression)
        {
            foreach (string part in (expression ?? "").Split(','))
            {
                string[] w = part.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                names.Add(w[0], w.Length > 1 && w[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) ? ListSortDirection.Descending : ListSortDirection.Ascending);
            }
        }
        public GroupDescriptor(string propertyName, ListSortDirection direction) { names.Add(propertyName, direction); }
        public SortDescriptorCollection GroupNames { get { return names; } }
    }

    public class GroupDescriptorCollection : NotifyCollection<GroupDescriptor>
    {
        public void Add(string propertyName, ListSortDirection direction) { Add(new GroupDescriptor(propertyName, direction)); }
    }
}
