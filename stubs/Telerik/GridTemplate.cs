// Part of a working replacement for Telerik's WinForms controls: the grid template (columns, rows, binding, sort and filter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// Stands in for Telerik's grid template: it keeps columns, rows and sort, filter and group
    /// descriptors, binds to a data source, and rebuilds the shown rows lazily, dropping the cached
    /// view when descriptors, rows or the bound list change and telling the owning grid through its
    /// raise methods.
    /// </summary>
    public enum SystemRowPosition { Top, Bottom }

    /// <summary>Holds the columns and rows of a grid, binds to a data source, and works out the visible (filtered, sorted) rows.</summary>
    public class MasterGridViewTemplate : GridViewTemplate { }

    public class GridViewTemplate : Component, ISupportInitialize
    {
        readonly GridViewColumnCollection columns;
        readonly GridViewRowCollection rows;
        readonly SortDescriptorCollection sorts = new SortDescriptorCollection();
        readonly FilterDescriptorCollection filters = new FilterDescriptorCollection();
        readonly GroupDescriptorCollection groups = new GroupDescriptorCollection();
        readonly GridViewSummaryRowItemCollection summaryBottom, summaryTop;
        readonly GridViewTemplateCollection templates = new GridViewTemplateCollection();
        GridViewChildRowCollection childRows;
        GridViewInfo viewInfo;
        object dataSource;
        IList boundList;
        int updateCount;
        internal RadGridView Owner;

        public GridViewTemplate()
        {
            columns = new GridViewColumnCollection(this);
            rows = new GridViewRowCollection(this);
            summaryBottom = new GridViewSummaryRowItemCollection(this);
            summaryTop = new GridViewSummaryRowItemCollection(this);
            sorts.CollectionChanged += (s, e) => OnDataViewChanged();
            filters.CollectionChanged += (s, e) => { OnDataViewChanged(); if (Owner != null) Owner.RaiseFilterChanged(e); };
            groups.CollectionChanged += (s, e) => { OnDataViewChanged(); if (Owner != null) Owner.RaiseGroupByChanged(); };
        }

        public GridViewColumnCollection Columns { get { return columns; } }
        public GridViewRowCollection Rows { get { return rows; } }
        public SortDescriptorCollection SortDescriptors { get { return sorts; } }
        public FilterDescriptorCollection FilterDescriptors { get { return filters; } }
        public GroupDescriptorCollection GroupDescriptors { get { return groups; } }
        public GridViewSummaryRowItemCollection SummaryRowsBottom { get { return summaryBottom; } }
        public GridViewSummaryRowItemCollection SummaryRowsTop { get { return summaryTop; } }
        public GridViewTemplateCollection Templates { get { return templates; } }
        public GridViewInfo ViewInfo { get { return viewInfo ?? (viewInfo = new GridViewInfo(this)); } }
        /// <summary>
        /// This stub returns the template itself, even for a template held in Templates, unlike
        /// Telerik, where MasterTemplate gives the root master template of the hierarchy.
        /// </summary>
        public GridViewTemplate MasterTemplate { get { return this; } }
        /// <summary>The rows shown: those that pass the filters, in sorted order.</summary>
        public GridViewChildRowCollection ChildRows { get { return childRows ?? (childRows = new GridViewChildRowCollection(ComputeView())); } }
        public GridViewChildRowCollection DataView { get { return ChildRows; } }

        bool _allowAddNewRow = true;
        public bool AllowAddNewRow { get { return _allowAddNewRow; } set { _allowAddNewRow = value; Changed(); } }
        public bool AllowDeleteRow { get; set; } = true;
        bool _allowEditRow = true;
        public bool AllowEditRow { get { return _allowEditRow; } set { _allowEditRow = value; Changed(); } }
        public bool ReadOnly { get { return !AllowEditRow; } set { AllowEditRow = !value; Changed(); } }
        public bool AutoGenerateColumns { get; set; } = true;
        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode { get { return autoSize; } set { autoSize = value; Changed(); } }
        GridViewAutoSizeColumnsMode autoSize;
        public bool EnableGrouping { get; set; } = true;
        public bool EnableSorting { get; set; } = true;
        bool enableFiltering;
        /// <summary>Filter descriptors take effect only while filtering is on.</summary>
        public bool EnableFiltering { get { return enableFiltering; } set { enableFiltering = value; OnDataViewChanged(); } }
        bool enableCustomFiltering;
        public bool EnableCustomFiltering { get { return enableCustomFiltering; } set { enableCustomFiltering = value; OnDataViewChanged(); } }
        /// <summary>
        /// This stub stores the flag but never reads it, so no custom sorting event is raised,
        /// unlike Telerik, where it makes the grid raise CustomSorting.
        /// </summary>
        public bool EnableCustomSorting { get; set; }
        /// <summary>
        /// This stub stores the flag but never reads it, so no custom grouping event is raised,
        /// unlike Telerik, where it makes the grid raise CustomGrouping.
        /// </summary>
        public bool EnableCustomGrouping { get; set; }
        bool _enableAlternatingRowColor;
        public bool EnableAlternatingRowColor { get { return _enableAlternatingRowColor; } set { _enableAlternatingRowColor = value; Changed(); } }
        /// <summary>
        /// This stub never reads the flag, so all rows show at once, unlike Telerik, where it
        /// splits the rows into pages.
        /// </summary>
        public bool EnablePaging { get; set; }
        public bool AllowDragToGroup { get; set; } = true;
        public bool ShowFilteringRow { get; set; } = true;
        public bool ShowHeaderCellButtons { get; set; }
        public bool ShowFilterCellOperatorText { get; set; } = true;
        bool _showRowHeaderColumn = true;
        public bool ShowRowHeaderColumn { get { return _showRowHeaderColumn; } set { _showRowHeaderColumn = value; Changed(); } }
        bool _showColumnHeaders = true;
        public bool ShowColumnHeaders { get { return _showColumnHeaders; } set { _showColumnHeaders = value; Changed(); } }
        bool _showTotals;
        public bool ShowTotals { get { return _showTotals; } set { _showTotals = value; Changed(); } }
        public bool ShowGroupedColumns { get; set; }
        public bool AllowCellContextMenu { get; set; } = true;
        public bool AllowColumnHeaderContextMenu { get; set; } = true;
        public bool AllowColumnChooser { get; set; } = true;
        public bool AllowColumnReorder { get; set; } = true;
        public bool AllowColumnResize { get; set; } = true;
        public bool AllowRowReorder { get; set; }
        public bool AllowRowResize { get; set; } = true;
        public bool AllowSearchRow { get; set; }
        public bool AutoExpandGroups { get; set; }
        public bool MultiSelect { get; set; }
        GridViewSelectionMode selectionMode;
        public GridViewSelectionMode SelectionMode { get { return selectionMode; } set { selectionMode = value; Changed(); } }
        public SystemRowPosition AddNewRowPosition { get; set; }
        public ScrollState VerticalScrollState { get; set; }
        public ScrollState HorizontalScrollState { get; set; }
        public TabPositions ChildViewTabsPosition { get; set; }
        public string Caption { get; set; }
        public string DataMember { get; set; }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; Bind(); }
        }

        public void BeginInit() { updateCount++; }
        public void EndInit() { if (updateCount > 0) updateCount--; Changed(); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (updateCount > 0) updateCount--; OnDataViewChanged(); }
        public void EndUpdate(bool notify) { EndUpdate(); }
        internal bool Updating { get { return updateCount > 0; } }
        public void Refresh() { OnDataViewChanged(); }
        public void Reset() { Bind(); }
        /// <summary>
        /// This stub's body is empty and nothing is expanded, unlike Telerik, where ExpandAll
        /// expands every group row.
        /// </summary>
        public void ExpandAll() { }
        /// <summary>
        /// This stub's body is empty and nothing is collapsed, unlike Telerik, where CollapseAll
        /// collapses every group row.
        /// </summary>
        public void CollapseAll() { }
        public void BestFitColumns() { if (Owner != null) Owner.BestFitColumns(); }
        /// <summary>
        /// This stub ignores the mode and does the same as the overload without it, unlike Telerik,
        /// where the mode picks which cells are measured.
        /// </summary>
        public void BestFitColumns(BestFitColumnMode mode) { BestFitColumns(); }

        void Changed() { if (Owner != null) Owner.OnTemplateChanged(true); }
        internal void OnStructureChanged() { childRows = null; Changed(); }
        internal void OnDataViewChanged() { childRows = null; Changed(); }
        internal void OnColumnChanged(GridViewColumn c, string property)
        {
            if (property == "FieldName" && boundList != null) { }
            Changed();
        }
        internal void OnCellValueChanged(GridViewRowInfo row, GridViewColumn column, object oldValue)
        {
            if (sorts.Count > 0 || filters.Count > 0 || groups.Count > 0 || enableCustomFiltering) childRows = null;
            if (Owner != null) Owner.OnCellValueChangedInternal(row, column, oldValue);
        }
        internal bool OnRowsChanging(NotifyCollectionChangedAction action, GridViewRowInfo row, int index)
        {
            return Owner == null || Owner.RaiseRowsChanging(action, row, index);
        }
        internal void OnRowsChanged(NotifyCollectionChangedAction action, GridViewRowInfo row, int newIndex, int oldIndex)
        {
            childRows = null;
            if (Owner != null) Owner.RaiseRowsChanged(action, row, newIndex, oldIndex);
        }

        /// <summary>The data rows shown, in order, with grouped rows taken out of their groups.</summary>
        internal List<GridViewRowInfo> DataRowsShown()
        {
            var l = new List<GridViewRowInfo>();
            foreach (var r in ChildRows) { var g = r as GridViewGroupRowInfo; if (g != null) l.AddRange(g.Children); else l.Add(r); }
            return l;
        }

        /// <summary>The rows as the view lists them: each group row, then its rows while it is expanded.</summary>
        internal List<GridViewRowInfo> Flatten()
        {
            var l = new List<GridViewRowInfo>();
            foreach (var r in ChildRows) { l.Add(r); var g = r as GridViewGroupRowInfo; if (g != null && g.IsExpanded) l.AddRange(g.Children); }
            return l;
        }

        readonly Dictionary<string, GridViewGroupRowInfo> groupRows = new Dictionary<string, GridViewGroupRowInfo>();

        /// <summary>Visible rows: filter descriptors (by column name), then custom filtering, then sort and group order; grouped rows sit under group rows.</summary>
        List<GridViewRowInfo> ComputeView()
        {
            var list = ComputeDataView();
            var names = groups.SelectMany(g => g.GroupNames).Where(n => !string.IsNullOrEmpty(n.PropertyName)).ToList();
            if (names.Count == 0) return list;
            var result = new List<GridViewRowInfo>();
            GridViewGroupRowInfo current = null;
            string currentKey = null;
            foreach (var r in list)
            {
                object[] key = names.Select(n => ValueOf(r, n.PropertyName)).ToArray();
                string k = string.Join("\u0001", key.Select(o => Convert.ToString(o)));
                if (current == null || k != currentKey)
                {
                    GridViewGroupRowInfo g;
                    if (!groupRows.TryGetValue(k, out g)) groupRows[k] = g = new GridViewGroupRowInfo(ViewInfo);
                    g.template = this;
                    g.Children.Clear();
                    object groupKey = key.Length == 1 ? key[0] : key;
                    string header = string.Join(", ", names.Select((n, i) => (columns.Find(n.PropertyName) != null ? columns.Find(n.PropertyName).HeaderText : n.PropertyName) + ": " + Convert.ToString(key[i])));
                    g.Group = new DataGroup(groupKey, header);
                    if (g.HeaderText == null || g.HeaderText == g.AutoHeader) g.HeaderText = header;
                    g.AutoHeader = header;
                    result.Add(g);
                    current = g; currentKey = k;
                }
                r.parent = current;
                current.Children.Add(r);
            }
            return result;
        }

        List<GridViewRowInfo> ComputeDataView()
        {
            var list = new List<GridViewRowInfo>();
            foreach (var r in rows)
            {
                r.parent = null;
                if (!r.IsVisible) continue;
                bool pass = !enableFiltering || filters.Count == 0 || filters.Evaluate(name => ValueOf(r, name));
                if (EnableCustomFiltering && Owner != null)
                {
                    var e = new GridViewCustomFilteringEventArgs(r, pass);
                    Owner.RaiseCustomFiltering(e);
                    if (e.Handled) pass = e.Visible;
                }
                if (pass) list.Add(r);
            }
            var keys = groups.SelectMany(g => g.GroupNames).Concat(sorts).Where(s => !string.IsNullOrEmpty(s.PropertyName)).ToList();
            if (keys.Count > 0)
            {
                var order = list.Select((r, i) => new { r, i }).ToList();
                order.Sort((a, b) =>
                {
                    foreach (var k in keys)
                    {
                        int c = FilterDescriptor.Compare(ValueOf(a.r, k.PropertyName), ValueOf(b.r, k.PropertyName));
                        if (c != 0) return k.Direction == ListSortDirection.Descending ? -c : c;
                    }
                    return a.i.CompareTo(b.i);
                });
                list = order.Select(o => o.r).ToList();
            }
            return list;
        }

        /// <summary>The value of a row under a column name, or under a field of its bound item.</summary>
        internal object ValueOf(GridViewRowInfo r, string name)
        {
            var c = columns.Find(name);
            if (c != null) return r.GetValue(c);
            if (r.DataBoundItem != null) { var pd = Property(r.DataBoundItem, name); if (pd != null) return pd.GetValue(r.DataBoundItem); }
            return null;
        }

        // ---- binding ----

        internal static IList ListOf(object source)
        {
            if (source == null) return null;
            var ls = source as IListSource;
            if (ls != null) return ls.GetList();
            var l = source as IList;
            if (l != null) return l;
            var en = source as IEnumerable;
            if (en != null && !(source is string)) return en.Cast<object>().ToList();
            return null;
        }

        internal static PropertyDescriptor Property(object item, string name)
        {
            if (item == null || string.IsNullOrEmpty(name)) return null;
            var props = TypeDescriptor.GetProperties(item);
            return props.Find(name, true);
        }

        internal static object ReadMember(object item, string member)
        {
            if (string.IsNullOrEmpty(member)) return item;
            var pd = Property(item, member);
            object v = pd == null ? null : pd.GetValue(item);
            return v is DBNull ? null : v;
        }

        PropertyDescriptorCollection ItemProperties()
        {
            var typed = boundList as ITypedList;
            if (typed != null) return typed.GetItemProperties(null);
            if (boundList != null && boundList.Count > 0 && boundList[0] != null) return TypeDescriptor.GetProperties(boundList[0]);
            if (boundList != null)
            {
                var t = boundList.GetType();
                var ga = t.IsGenericType ? t.GetGenericArguments() : null;
                if (ga != null && ga.Length == 1) return TypeDescriptor.GetProperties(ga[0]);
                if (t.IsArray) return TypeDescriptor.GetProperties(t.GetElementType());
            }
            return null;
        }

        void Bind()
        {
            var bl = boundList as IBindingList;
            if (bl != null) bl.ListChanged -= OnListChanged;
            boundList = ListOf(dataSource);
            if (dataSource is System.Data.DataSet && !string.IsNullOrEmpty(DataMember)) boundList = ((IListSource)((System.Data.DataSet)dataSource).Tables[DataMember]).GetList();
            bl = boundList as IBindingList;
            if (bl != null) bl.ListChanged += OnListChanged;
            if (boundList != null && AutoGenerateColumns)
            {
                var props = ItemProperties();
                if (props != null)
                    foreach (PropertyDescriptor pd in props)
                    {
                        if (typeof(IList).IsAssignableFrom(pd.PropertyType) && pd.PropertyType != typeof(byte[])) continue;
                        if (columns.Any(c => string.Equals(c.FieldName, pd.Name, StringComparison.OrdinalIgnoreCase))) continue;
                        var c = NewColumnFor(pd.PropertyType);
                        c.Name = pd.Name; c.FieldName = pd.Name; c.HeaderText = pd.DisplayName ?? pd.Name;
                        c.DataType = pd.PropertyType;
                        columns.Add(c);
                    }
            }
            LoadBoundRows();
            if (Owner != null) Owner.RaiseDataBindingComplete();
        }

        static GridViewDataColumn NewColumnFor(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(bool)) return new GridViewCheckBoxColumn();
            if (t == typeof(DateTime)) return new GridViewDateTimeColumn();
            if (t == typeof(Image) || t == typeof(Bitmap) || t == typeof(byte[])) return new GridViewImageColumn();
            if (GridViewDataColumn.IsNumeric(t)) return new GridViewDecimalColumn { DecimalPlaces = t == typeof(int) || t == typeof(long) ? 0 : 2 };
            return new GridViewTextBoxColumn();
        }

        void LoadBoundRows()
        {
            var current = Owner == null ? null : Owner.CurrentRow;
            rows.ClearSilently();
            if (boundList != null)
                foreach (object item in boundList)
                {
                    var r = new GridViewDataRowInfo(ViewInfo) { DataBoundItem = item };
                    rows.AddSilently(r);
                }
            childRows = null;
            if (Owner != null) Owner.OnRowsReloaded(current);
        }

        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged) { Changed(); return; }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted
                || e.ListChangedType == ListChangedType.PropertyDescriptorChanged) { Bind(); return; }
            if (adding) return;
            if (e.ListChangedType == ListChangedType.ItemAdded && e.NewIndex >= 0 && e.NewIndex < boundList.Count)
            {
                object item = boundList[e.NewIndex];
                if (rows.Any(r => ReferenceEquals(r.DataBoundItem, item))) { Changed(); return; }
                rows.InsertSilently(Math.Min(e.NewIndex, rows.Count), new GridViewDataRowInfo(ViewInfo) { DataBoundItem = item });
                childRows = null;
                if (Owner != null) Owner.OnTemplateChanged(false);
                return;
            }
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                var live = new HashSet<object>(boundList.Cast<object>());
                foreach (var r in rows.Where(r => r.DataBoundItem != null && !live.Contains(r.DataBoundItem)).ToList()) rows.RemoveSilently(r);
                childRows = null;
                if (Owner != null) Owner.OnRowsRemovedOutside();
                return;
            }
            LoadBoundRows();
        }

        /// <summary>Ends the edit of a new or changed data-table row once it holds valid values; the list's own change notice is not taken as a reload.</summary>
        internal void Commit(System.Data.DataRowView drv)
        {
            if (!drv.IsEdit && !drv.IsNew) return;
            adding = true;
            try { drv.EndEdit(); }
            catch (System.Data.DataException) { }
            catch (ArgumentException) { }
            finally { adding = false; }
        }

        bool adding;
        /// <summary>Adds a row (a new item of the bound list when there is one), asks for its defaults and makes it current.</summary>
        internal GridViewRowInfo AddNewRow(bool byUser)
        {
            GridViewRowInfo row;
            var bl = boundList as IBindingList;
            if (boundList != null)
            {
                object item;
                adding = true;
                try
                {
                    if (bl != null && bl.AllowNew) item = bl.AddNew();
                    else
                    {
                        var props = ItemProperties();
                        Type et = boundList.GetType().IsGenericType ? boundList.GetType().GetGenericArguments()[0] : null;
                        item = et == null ? null : Activator.CreateInstance(et);
                        boundList.Add(item);
                    }
                }
                finally { adding = false; }
                row = new GridViewDataRowInfo(ViewInfo) { DataBoundItem = item };
            }
            else row = new GridViewDataRowInfo(ViewInfo);
            row.template = this;
            row.index = rows.Count;
            if (Owner != null) Owner.RaiseDefaultValuesNeeded(row);
            if (Owner != null) { Owner.RaiseCreateRow(row); Owner.adding = true; }
            row.index = -1;
            try { rows.Add(row); } finally { if (Owner != null) Owner.adding = false; }
            if (row.index < 0) { row.template = null; return row; }
            var newDrv = row.DataBoundItem as System.Data.DataRowView;
            if (newDrv != null) Commit(newDrv);
            if (Owner != null) { Owner.CurrentRow = row; if (byUser) Owner.RaiseUserAddedRow(row); }
            return row;
        }

        internal void RemoveBoundItem(GridViewRowInfo row)
        {
            if (row.DataBoundItem == null || boundList == null) return;
            adding = true;
            try
            {
                var drv = row.DataBoundItem as System.Data.DataRowView;
                if (drv != null) drv.Delete();
                else if (!boundList.IsFixedSize && !boundList.IsReadOnly) boundList.Remove(row.DataBoundItem);
            }
            finally { adding = false; }
        }
    }
}
