// Part of a working replacement for Telerik's WinForms controls: the grid's columns, rows, cells and template.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.UI
{
    public enum GridViewAutoSizeColumnsMode { None, Fill }
    public enum GridViewSelectionMode { FullRowSelect, CellSelect }
    public enum RadSortOrder { None, Ascending, Descending }
    public enum GridViewDateTimeEditorType { DateTimePicker, TimePicker }
    public enum GridAggregateFunction { None, Count, Sum, Min, Max, Avg, First, Last }
    public enum MaskType { None, Standard, Numeric, DateTime, Regex, IP, EMail, FreeFormDateTime, TimeSpan }
    public enum ScrollState { AutoHide, AlwaysShow, AlwaysHide }
    public enum PinnedColumnPosition { None, Left, Right }
    public enum BestFitColumnMode { None, AllCells, DisplayedCells, HeaderCells, DisplayedDataCells, SummaryRowCells, FilterCells }

    /// <summary>A column of the grid: its name, field, header and look.</summary>
    public class GridViewColumn : INotifyPropertyChanged
    {
        string name = "", header, fieldName;
        int width = 100;
        bool visible = true, readOnly;
        internal GridViewTemplate template;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void Changed(string property)
        {
            var h = PropertyChanged; if (h != null) h(this, new PropertyChangedEventArgs(property));
            if (template != null) template.OnColumnChanged(this, property);
        }

        public string Name { get { return name; } set { name = value ?? ""; Changed("Name"); } }
        public string HeaderText { get { return header ?? name; } set { header = value; Changed("HeaderText"); } }
        public string FieldName { get { return fieldName ?? ""; } set { fieldName = value; Changed("FieldName"); } }
        public int Width { get { return width; } set { width = value; FillWeight = value; Changed("Width"); } }
        /// <summary>The width set by code; in fill mode it is the column's share, while Width follows what is shown.</summary>
        internal int FillWeight = 100;
        internal void SetWidthSilently(int w) { width = w; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public bool IsVisible { get { return visible; } set { visible = value; Changed("IsVisible"); } }
        public virtual bool ReadOnly { get { return readOnly; } set { readOnly = value; Changed("ReadOnly"); } }
        public bool WrapText { get; set; }
        public bool VisibleInColumnChooser { get; set; }
        public bool AllowResize { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowFiltering { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowReorder { get; set; } = true;
        public bool AllowHide { get; set; } = true;
        public bool IsPinned { get { return PinPosition != PinnedColumnPosition.None; } set { PinPosition = value ? PinnedColumnPosition.Left : PinnedColumnPosition.None; } }
        public PinnedColumnPosition PinPosition { get; set; }
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
        public ContentAlignment HeaderTextAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public object Tag { get; set; }
        public Image HeaderImage { get; set; }
        public BestFitColumnMode AutoSizeMode { get; set; }
        public GridViewTemplate OwnerTemplate { get { return template; } }
        public int Index { get { return template == null ? -1 : template.Columns.IndexOf(this as GridViewDataColumn); } }
        internal RadSortOrder pendingSort;
        /// <summary>Sorting a column replaces the template's sort with this column alone.</summary>
        public RadSortOrder SortOrder
        {
            set
            {
                pendingSort = value;
                if (template == null) return;
                template.SortDescriptors.Remove(Name);
                if (value != RadSortOrder.None) template.SortDescriptors.Add(Name, value == RadSortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
            }
            get
            {
                if (template == null) return RadSortOrder.None;
                foreach (var s in template.SortDescriptors)
                    if (template.Columns.Find(s.PropertyName) == this) return s.Direction == ListSortDirection.Ascending ? RadSortOrder.Ascending : RadSortOrder.Descending;
                return RadSortOrder.None;
            }
        }
        /// <summary>Makes this column the current column of its grid.</summary>
        public bool IsCurrent
        {
            get { return template != null && template.Owner != null && template.Owner.CurrentColumn == this; }
            set { if (value && template != null && template.Owner != null) template.Owner.CurrentColumn = this as GridViewDataColumn; }
        }
        public void BestFit() { if (template != null && template.Owner != null) template.Owner.BestFitColumn(this); }
        public override string ToString() { return Name; }
    }

    /// <summary>A column holding values of a type, shown with a format string such as "{0:#,0}".</summary>
    public class GridViewDataColumn : GridViewColumn
    {
        Type dataType;
        public GridViewDataColumn() { }
        public GridViewDataColumn(string fieldName) { Name = fieldName; FieldName = fieldName; }
        public GridViewDataColumn(string uniqueName, string fieldName) { Name = uniqueName; FieldName = fieldName; }
        public virtual Type DataType { get { return dataType ?? DefaultDataType; } set { dataType = value; } }
        protected virtual Type DefaultDataType { get { return typeof(string); } }
        public string FormatString { get; set; }
        public IFormatProvider FormatInfo { get; set; }
        public object NullValue { get; set; }
        public bool AllowNaturalSort { get; set; }
        public bool ExcludeFromExport { get; set; }
        public FilterDescriptor FilterDescriptor { get; set; }
        public bool EnableExpressionEditor { get; set; }
        public string Expression { get; set; }
        public bool DisableHTMLRendering { get; set; } = true;
        public string DataEditFormatString { get; set; }
        public ConditionalFormattingObjectCollection ConditionalFormattingObjectList { get; } = new ConditionalFormattingObjectCollection();

        /// <summary>Turns an edited text into a value of DataType; throws FormatException when it can't.</summary>
        public virtual object ParseValue(object value)
        {
            if (value == null || value is DBNull) return null;
            Type t = Nullable.GetUnderlyingType(DataType) ?? DataType;
            if (t == typeof(object) || t.IsInstanceOfType(value)) return value;
            string s = value as string;
            if (s != null)
            {
                s = s.Trim();
                if (s.Length == 0) return null;
                if (IsNumeric(t)) s = s.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, "").Replace(",", "");
            }
            if (t == typeof(string)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (t.IsEnum) return Enum.Parse(t, Convert.ToString(value));
            return Convert.ChangeType(s ?? value, t, CultureInfo.CurrentCulture);
        }
        internal static bool IsNumeric(Type t)
        {
            return t == typeof(decimal) || t == typeof(double) || t == typeof(float) || t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte);
        }
        /// <summary>The text shown for a value.</summary>
        public virtual string FormatValue(object value)
        {
            if (value == null || value is DBNull) return NullValue == null ? "" : Convert.ToString(NullValue);
            string f = FormatString;
            var provider = FormatInfo ?? CultureInfo.CurrentCulture;
            if (!string.IsNullOrEmpty(f))
            {
                try { return f.Contains("{0") ? string.Format(provider, f, value) : (value is IFormattable ? ((IFormattable)value).ToString(f, provider) : value.ToString()); }
                catch (FormatException) { }
            }
            return Convert.ToString(value, provider);
        }
    }

    public class GridViewTextBoxColumn : GridViewDataColumn
    {
        public GridViewTextBoxColumn() { }
        public GridViewTextBoxColumn(string fieldName) : base(fieldName) { }
        public GridViewTextBoxColumn(string uniqueName, string fieldName) : base(uniqueName, fieldName) { }
        public int MaxLength { get; set; }
        public CharacterCasing CharacterCasing { get; set; }
        public bool AcceptsReturn { get; set; }
        public bool AutoEllipsis { get; set; }
        public bool Multiline { get; set; }
    }

    public class GridViewDecimalColumn : GridViewDataColumn
    {
        public GridViewDecimalColumn() { Minimum = decimal.MinValue; Maximum = decimal.MaxValue; Step = 1; DecimalPlaces = 2; TextAlignment = ContentAlignment.MiddleRight; }
        public GridViewDecimalColumn(string fieldName) : this() { Name = fieldName; FieldName = fieldName; }
        public GridViewDecimalColumn(string uniqueName, string fieldName) : this() { Name = uniqueName; FieldName = fieldName; }
        protected override Type DefaultDataType { get { return typeof(decimal); } }
        public int DecimalPlaces { get; set; }
        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }
        public decimal Step { get; set; }
        public bool ThousandsSeparator { get; set; }
        public bool ShowUpDownButtons { get; set; } = true;
        public override object ParseValue(object value)
        {
            object v = base.ParseValue(value);
            if (v is decimal) { decimal d = (decimal)v; if (d < Minimum) v = Minimum; else if (d > Maximum) v = Maximum; }
            return v;
        }
    }

    public class GridViewDateTimeColumn : GridViewDataColumn
    {
        public GridViewDateTimeColumn() { }
        public GridViewDateTimeColumn(string fieldName) : base(fieldName) { }
        public GridViewDateTimeColumn(string uniqueName, string fieldName) : base(uniqueName, fieldName) { }
        protected override Type DefaultDataType { get { return typeof(DateTime); } }
        public DateTimePickerFormat Format { get; set; } = DateTimePickerFormat.Short;
        public string CustomFormat { get; set; }
        public GridViewDateTimeEditorType EditorType { get; set; }
        public DateTimeKind DateTimeKind { get; set; }
        public override string FormatValue(object value)
        {
            if (string.IsNullOrEmpty(FormatString) && value is DateTime)
            {
                var d = (DateTime)value;
                if (!string.IsNullOrEmpty(CustomFormat)) return d.ToString(CustomFormat);
                return Format == DateTimePickerFormat.Time ? d.ToLongTimeString() : Format == DateTimePickerFormat.Long ? d.ToLongDateString() : d.ToShortDateString();
            }
            return base.FormatValue(value);
        }
    }

    public class GridViewCheckBoxColumn : GridViewDataColumn
    {
        public GridViewCheckBoxColumn() { }
        public GridViewCheckBoxColumn(string fieldName) : base(fieldName) { }
        public GridViewCheckBoxColumn(string uniqueName, string fieldName) : base(uniqueName, fieldName) { }
        protected override Type DefaultDataType { get { return typeof(bool); } }
        public bool EnableHeaderCheckBox { get; set; }
        public bool EditMode { get; set; }
        public override object ParseValue(object value)
        {
            if (value is CheckState) return (CheckState)value == CheckState.Checked;
            return base.ParseValue(value);
        }
    }

    public class GridViewComboBoxColumn : GridViewDataColumn
    {
        public GridViewComboBoxColumn() { }
        public GridViewComboBoxColumn(string fieldName) : base(fieldName) { }
        public GridViewComboBoxColumn(string uniqueName, string fieldName) : base(uniqueName, fieldName) { }
        protected override Type DefaultDataType { get { return typeof(object); } }
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public RadDropDownStyle DropDownStyle { get; set; } = RadDropDownStyle.DropDownList;
        public bool AutoCompleteMode { get; set; }
        /// <summary>The display text for a stored value, looked up in DataSource by ValueMember.</summary>
        public override string FormatValue(object value)
        {
            object display = Lookup(value, ValueMember, DisplayMember);
            return base.FormatValue(display ?? value);
        }
        /// <summary>An edited display text becomes the value of the matching item; a drop-down list accepts only its items.</summary>
        public override object ParseValue(object value)
        {
            var text = value as string;
            if (text == null || DataSource == null) return base.ParseValue(value);
            foreach (object item in GridViewTemplate.ListOf(DataSource))
                if (string.Equals(Convert.ToString(GridViewTemplate.ReadMember(item, DisplayMember)), text.Trim(), StringComparison.CurrentCultureIgnoreCase))
                    return GridViewTemplate.ReadMember(item, ValueMember);
            if (text.Trim().Length == 0) return null;
            if (DropDownStyle == RadDropDownStyle.DropDownList) throw new FormatException("Not in the list: " + text);
            return text;
        }
        internal IEnumerable<string> DisplayTexts()
        {
            var list = GridViewTemplate.ListOf(DataSource);
            if (list == null) yield break;
            foreach (object item in list) yield return Convert.ToString(GridViewTemplate.ReadMember(item, DisplayMember));
        }

        internal object Lookup(object key, string from, string to)
        {
            var list = GridViewTemplate.ListOf(DataSource);
            if (list == null || key == null) return null;
            foreach (object item in list)
            {
                object k = GridViewTemplate.ReadMember(item, from);
                if (Equals(k, key) || (k != null && FilterDescriptor.Compare(k, key) == 0)) return GridViewTemplate.ReadMember(item, to);
            }
            return null;
        }
    }

    public class GridViewImageColumn : GridViewDataColumn
    {
        public GridViewImageColumn() { }
        public GridViewImageColumn(string fieldName) : base(fieldName) { }
        public GridViewImageColumn(string uniqueName, string fieldName) : base(uniqueName, fieldName) { }
        protected override Type DefaultDataType { get { return typeof(Image); } }
        public ImageLayout ImageLayout { get; set; } = ImageLayout.Zoom;
        public ContentAlignment ImageAlignment { get; set; } = ContentAlignment.MiddleCenter;
    }

    public class GridViewMaskBoxColumn : GridViewDataColumn
    {
        public GridViewMaskBoxColumn() { }
        public GridViewMaskBoxColumn(string fieldName) : base(fieldName) { }
        public GridViewMaskBoxColumn(string uniqueName, string fieldName) : base(uniqueName, fieldName) { }
        public string Mask { get; set; }
        public MaskType MaskType { get; set; }
        public char PromptChar { get; set; } = '_';
    }

    public class GridViewCommandColumn : GridViewDataColumn
    {
        public GridViewCommandColumn() { }
        public GridViewCommandColumn(string fieldName) : base(fieldName) { }
        public GridViewCommandColumn(string uniqueName, string fieldName) : base(uniqueName, fieldName) { }
        public string DefaultText { get; set; }
        public bool UseDefaultText { get; set; }
        public override bool ReadOnly { get { return true; } set { } }
    }

    /// <summary>The columns of a template, found by index or case-insensitive name.</summary>
    public class GridViewColumnCollection : NotifyCollection<GridViewDataColumn>
    {
        readonly GridViewTemplate owner;
        public GridViewColumnCollection(GridViewTemplate owner) { this.owner = owner; }
        public GridViewTemplate Owner { get { return owner; } }
        public GridViewDataColumn this[string name] { get { return Find(name); } }
        internal GridViewDataColumn Find(string name)
        {
            if (name == null) return null;
            foreach (var c in this) if (c.Name == name) return c;
            foreach (var c in this) if (string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) return c;
            foreach (var c in this) if (string.Equals(c.FieldName, name, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }
        public bool Contains(string name) { return IndexOf(name) >= 0; }
        public int IndexOf(string name) { var c = Find(name); return c == null ? -1 : IndexOf(c); }
        public GridViewDataColumn Add(string name) { var c = new GridViewTextBoxColumn(name); Add(c); return c; }
        public GridViewDataColumn Add(string name, string headerText) { var c = new GridViewTextBoxColumn(name) { HeaderText = headerText }; Add(c); return c; }
        public GridViewDataColumn Add(string name, string headerText, string fieldName) { var c = new GridViewTextBoxColumn(name, fieldName) { HeaderText = headerText }; Add(c); return c; }
        public bool Remove(string name) { var c = Find(name); return c != null && Remove(c); }
        public GridViewDataColumn GetColumnByFieldName(string fieldName) { return this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)); }
        public void BeginUpdate() { owner.BeginUpdate(); }
        public void EndUpdate() { owner.EndUpdate(); }
        protected override void InsertItem(int index, GridViewDataColumn item)
        {
            item.template = owner;
            base.InsertItem(index, item);
            if (item.pendingSort != RadSortOrder.None && !owner.SortDescriptors.Contains(item.Name)) item.SortOrder = item.pendingSort;
        }
        protected override void RemoveItem(int index) { this[index].template = null; base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var c in this) c.template = null; base.ClearItems(); }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) { base.OnCollectionChanged(e); owner.OnStructureChanged(); }
    }

    /// <summary>One cell: the value of a row in a column.</summary>
    public class GridViewCellInfo
    {
        readonly GridViewRowInfo row;
        readonly GridViewColumn column;
        internal GridViewCellInfo(GridViewRowInfo row, GridViewColumn column) { this.row = row; this.column = column; }
        public GridViewRowInfo RowInfo { get { return row; } }
        public GridViewColumn ColumnInfo { get { return column; } }
        public object Value { get { return row.GetValue(column); } set { row.SetValue(column, value); } }
        public object Tag { get { return row.GetCellTag(column); } set { row.SetCellTag(column, value); } }
        public string ErrorText { get; set; }
        public bool ReadOnly { get { return row.GetCellReadOnly(column); } set { row.SetCellReadOnly(column, value); } }
        public GridViewCellStyle Style { get { return row.GetCellStyle(column); } }
        /// <summary>Selecting a cell makes it the current cell.</summary>
        public bool IsSelected
        {
            get { var g = row.Grid; return g != null && g.CurrentRow == row && g.CurrentColumn == column; }
            set { var g = row.Grid; if (value && g != null) { g.CurrentRow = row; g.CurrentColumn = column as GridViewDataColumn; } }
        }
        public bool IsCurrent { get { return IsSelected; } }
        public void EnsureVisible() { var g = row.Grid; if (g != null) g.EnsureVisible(row, column); }
        public void BeginEdit() { var g = row.Grid; if (g != null) { IsSelected = true; g.BeginEdit(); } }
    }

    /// <summary>Colours and font set on one cell.</summary>
    public class GridViewCellStyle
    {
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public bool CustomizeFill { get; set; }
        public bool DrawFill { get; set; }
        public void Reset() { ForeColor = BackColor = Color.Empty; Font = null; CustomizeFill = DrawFill = false; }
    }

    public class GridViewCellInfoCollection : IEnumerable<GridViewCellInfo>
    {
        readonly GridViewRowInfo row;
        internal GridViewCellInfoCollection(GridViewRowInfo row) { this.row = row; }
        IList<GridViewDataColumn> Columns { get { var t = row.ViewTemplate; return t == null ? (IList<GridViewDataColumn>)new GridViewDataColumn[0] : t.Columns; } }
        public int Count { get { return Columns.Count; } }
        public GridViewCellInfo this[int index] { get { return row.Cell(Columns[index]); } }
        /// <summary>Null when no column has that name.</summary>
        public GridViewCellInfo this[string name] { get { var t = row.ViewTemplate; var c = t == null ? null : t.Columns.Find(name); return c == null ? null : row.Cell(c); } }
        public GridViewCellInfo this[GridViewColumn column] { get { return row.Cell(column); } }
        public IEnumerator<GridViewCellInfo> GetEnumerator() { foreach (var c in Columns.ToList()) yield return row.Cell(c); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Where a row lives: its template and grid.</summary>
    public class GridViewInfo
    {
        public GridViewInfo(GridViewTemplate template) { ViewTemplate = template; }
        public GridViewTemplate ViewTemplate { get; private set; }
        /// <summary>The rows at the top of the view: group rows when grouped, else the rows that pass the filters.</summary>
        public IList<GridViewRowInfo> Rows { get { return ViewTemplate.ChildRows; } }
        public GridViewChildRowCollection ChildRows { get { return ViewTemplate.ChildRows; } }
        public GridViewRowInfo CurrentRow { get { var g = ViewTemplate.Owner; return g == null ? null : g.CurrentRow; } }
    }

    /// <summary>A row: its values (kept here, or read from the bound item) and its state.</summary>
    public class GridViewRowInfo : INotifyPropertyChanged
    {
        readonly Dictionary<GridViewColumn, object> values = new Dictionary<GridViewColumn, object>();
        Dictionary<GridViewColumn, GridViewCellInfo> cells;
        Dictionary<GridViewColumn, object> cellTags;
        Dictionary<GridViewColumn, GridViewCellStyle> cellStyles;
        HashSet<GridViewColumn> readOnlyCells;
        GridViewCellInfoCollection cellCollection;
        internal GridViewTemplate template;
        internal int index = -1;
        bool visible = true, selected;
        int height = -1;

        public GridViewRowInfo(GridViewInfo viewInfo) { if (viewInfo != null) template = viewInfo.ViewTemplate; }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Changed(string p) { var h = PropertyChanged; if (h != null) h(this, new PropertyChangedEventArgs(p)); }

        public GridViewCellInfoCollection Cells { get { return cellCollection ?? (cellCollection = new GridViewCellInfoCollection(this)); } }
        public GridViewTemplate ViewTemplate { get { return template; } }
        public GridViewInfo ViewInfo { get { return template == null ? null : template.ViewInfo; } }
        internal RadGridView Grid { get { return template == null ? null : template.Owner; } }
        /// <summary>Position in the template's Rows; -1 when not in a grid.</summary>
        public int Index { get { return template == null ? -1 : index; } }
        public object DataBoundItem { get; internal set; }
        public object Tag { get; set; }
        public bool AllowEdit { get; set; } = true;
        public bool AllowResize { get; set; } = true;
        public bool IsPinned { get; set; }
        public int Height { get { return height; } set { height = value; Invalidate(); } }
        public int MinHeight { get; set; }
        public virtual bool IsVisible { get { return visible; } set { visible = value; if (template != null) template.OnStructureChanged(); } }
        public bool IsSelected { get { return selected; } set { selected = value; Changed("IsSelected"); Invalidate(); } }
        public bool IsCurrent
        {
            get { var g = Grid; return g != null && g.CurrentRow == this; }
            set { var g = Grid; if (value && g != null) g.CurrentRow = this; }
        }
        public virtual bool IsExpanded { get; set; }
        public virtual GridViewRowInfo Parent { get { return parent; } }
        internal GridViewRowInfo parent;
        public virtual IList<GridViewRowInfo> ChildRows { get { return new GridViewRowInfo[0]; } }
        public virtual bool HasChildRows() { return ChildRows.Count > 0; }
        public bool IsAttached { get { return template != null; } }

        internal GridViewCellInfo Cell(GridViewColumn c)
        {
            if (cells == null) cells = new Dictionary<GridViewColumn, GridViewCellInfo>();
            GridViewCellInfo cell;
            if (!cells.TryGetValue(c, out cell)) cells[c] = cell = new GridViewCellInfo(this, c);
            return cell;
        }
        internal object GetCellTag(GridViewColumn c) { object v = null; if (cellTags != null) cellTags.TryGetValue(c, out v); return v; }
        internal void SetCellTag(GridViewColumn c, object v) { (cellTags ?? (cellTags = new Dictionary<GridViewColumn, object>()))[c] = v; }
        internal bool GetCellReadOnly(GridViewColumn c) { return readOnlyCells != null && readOnlyCells.Contains(c); }
        internal void SetCellReadOnly(GridViewColumn c, bool v) { if (readOnlyCells == null) readOnlyCells = new HashSet<GridViewColumn>(); if (v) readOnlyCells.Add(c); else readOnlyCells.Remove(c); }
        internal GridViewCellStyle GetCellStyle(GridViewColumn c)
        {
            if (cellStyles == null) cellStyles = new Dictionary<GridViewColumn, GridViewCellStyle>();
            GridViewCellStyle s; if (!cellStyles.TryGetValue(c, out s)) cellStyles[c] = s = new GridViewCellStyle();
            return s;
        }

        /// <summary>A bound row reads the field of its item; other rows read their own table.</summary>
        internal virtual object GetValue(GridViewColumn column)
        {
            var dc = column as GridViewDataColumn;
            if (DataBoundItem != null && dc != null && !string.IsNullOrEmpty(dc.FieldName))
            {
                var pd = GridViewTemplate.Property(DataBoundItem, dc.FieldName);
                if (pd != null) { object v = pd.GetValue(DataBoundItem); return v is DBNull ? null : v; }
            }
            object o; return values.TryGetValue(column, out o) ? o : null;
        }

        internal virtual void SetValue(GridViewColumn column, object value)
        {
            object old = GetValue(column);
            var dc = column as GridViewDataColumn;
            var pd = DataBoundItem != null && dc != null && !string.IsNullOrEmpty(dc.FieldName) ? GridViewTemplate.Property(DataBoundItem, dc.FieldName) : null;
            if (pd != null && !pd.IsReadOnly)
            {
                object v = value;
                if (v == null && DataBoundItem is System.Data.DataRowView) v = DBNull.Value;
                if (v != null && !(v is DBNull))
                {
                    Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                    if (!t.IsInstanceOfType(v) && v is IConvertible && t != typeof(object)) v = Convert.ChangeType(v, t, CultureInfo.CurrentCulture);
                }
                pd.SetValue(DataBoundItem, v);
                var drv = DataBoundItem as System.Data.DataRowView;
                if (drv != null && template != null) template.Commit(drv);
            }
            else values[column] = value;
            if (!Equals(old, value) && template != null) template.OnCellValueChanged(this, column, old);
        }

        internal void SetValueSilently(GridViewColumn column, object value) { values[column] = value; }
        public void Delete() { if (template != null) template.Rows.Remove(this); }
        public void InvalidateRow() { Invalidate(); }
        public void EnsureVisible() { var g = Grid; if (g != null) g.EnsureVisible(this, null); }
        internal void Invalidate() { var g = Grid; if (g != null) g.InvalidateRow(this); }
    }

    public class GridViewDataRowInfo : GridViewRowInfo
    {
        public GridViewDataRowInfo(GridViewInfo viewInfo) : base(viewInfo) { }
    }
    public class GridViewNewRowInfo : GridViewDataRowInfo
    {
        public GridViewNewRowInfo(GridViewInfo viewInfo) : base(viewInfo) { }
    }
    /// <summary>The rows that share a group key.</summary>
    public class DataGroup
    {
        internal DataGroup(object key, string header) { Key = key; Header = header; }
        public object Key { get; private set; }
        public string Header { get; private set; }
    }

    /// <summary>A group header row; its child rows follow it in the view while it is expanded.</summary>
    public class GridViewGroupRowInfo : GridViewRowInfo
    {
        readonly List<GridViewRowInfo> children = new List<GridViewRowInfo>();
        public GridViewGroupRowInfo(GridViewInfo viewInfo) : base(viewInfo) { base.IsExpanded = true; }
        public string HeaderText { get; set; }
        internal string AutoHeader;
        public DataGroup Group { get; internal set; }
        internal List<GridViewRowInfo> Children { get { return children; } }
        public override IList<GridViewRowInfo> ChildRows { get { return children.AsReadOnly(); } }
        public override bool IsExpanded { get { return base.IsExpanded; } set { base.IsExpanded = value; if (template != null) template.OnDataViewChanged(); } }
    }
    public class GridViewTableHeaderRowInfo : GridViewRowInfo
    {
        public GridViewTableHeaderRowInfo(GridViewInfo viewInfo) : base(viewInfo) { }
    }
    public class GridViewSummaryRowInfo : GridViewRowInfo
    {
        public GridViewSummaryRowInfo(GridViewInfo viewInfo) : base(viewInfo) { }
    }

    public class GridViewChildRowCollection : ReadOnlyCollection<GridViewRowInfo>
    {
        public GridViewChildRowCollection(IList<GridViewRowInfo> rows) : base(rows) { }
    }

    /// <summary>The rows of a template. Adding and removing raise the grid's row events.</summary>
    public class GridViewRowCollection : Collection<GridViewRowInfo>
    {
        readonly GridViewTemplate owner;
        bool moving;
        public GridViewRowCollection(GridViewTemplate owner) { this.owner = owner; }
        public GridViewTemplate Owner { get { return owner; } }

        /// <summary>Adds a row with the given values in column order.</summary>
        public GridViewRowInfo Add(params object[] values)
        {
            var row = NewRow();
            if (values != null) for (int i = 0; i < values.Length && i < owner.Columns.Count; i++) row.SetValueSilently(owner.Columns[i], values[i]);
            Add(row);
            return row;
        }
        public new void Add(GridViewRowInfo row) { base.Add(row); }
        public new void Insert(int index, GridViewRowInfo row) { base.Insert(index, row); }
        public GridViewDataRowInfo NewRow() { return new GridViewDataRowInfo(owner.ViewInfo); }
        /// <summary>Adds an empty row (a new item when bound), fills its defaults and makes it current.</summary>
        public GridViewRowInfo AddNew() { return owner.AddNewRow(false); }
        public void InsertAt(int index, GridViewRowInfo row) { Insert(index, row); }
        public void Insert(int index, params object[] values)
        {
            var row = NewRow();
            for (int i = 0; i < values.Length && i < owner.Columns.Count; i++) row.SetValueSilently(owner.Columns[i], values[i]);
            Insert(index, row);
        }
        public void Move(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex) return;
            var r = this[oldIndex];
            moving = true;
            try { base.RemoveItem(oldIndex); base.InsertItem(newIndex, r); } finally { moving = false; }
            Renumber();
            owner.OnRowsChanged(NotifyCollectionChangedAction.Move, r, newIndex, oldIndex);
        }
        public void AddRange(params GridViewRowInfo[] rows) { foreach (var r in rows) Add(r); }
        public void BeginUpdate() { owner.BeginUpdate(); }
        public void EndUpdate() { owner.EndUpdate(); }
        void Renumber() { for (int i = 0; i < Count; i++) this[i].index = i; }

        protected override void InsertItem(int index, GridViewRowInfo item)
        {
            if (!moving && !owner.OnRowsChanging(NotifyCollectionChangedAction.Add, item, index)) return;
            item.template = owner;
            base.InsertItem(index, item);
            if (moving) return;
            for (int i = index; i < Count; i++) this[i].index = i;
            owner.OnRowsChanged(NotifyCollectionChangedAction.Add, item, index, -1);
        }
        protected override void RemoveItem(int index)
        {
            var item = this[index];
            if (!moving && !owner.OnRowsChanging(NotifyCollectionChangedAction.Remove, item, index)) return;
            base.RemoveItem(index);
            if (moving) return;
            owner.RemoveBoundItem(item);
            item.template = null; item.index = -1;
            for (int i = index; i < Count; i++) this[i].index = i;
            owner.OnRowsChanged(NotifyCollectionChangedAction.Remove, item, -1, index);
        }
        protected override void SetItem(int index, GridViewRowInfo item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }
        protected override void ClearItems()
        {
            if (!owner.OnRowsChanging(NotifyCollectionChangedAction.Reset, null, -1)) return;
            foreach (var r in this) { r.template = null; r.index = -1; }
            base.ClearItems();
            owner.OnRowsChanged(NotifyCollectionChangedAction.Reset, null, -1, -1);
        }
        internal void ClearSilently() { foreach (var r in this) { r.template = null; r.index = -1; } base.ClearItems(); }
        internal void AddSilently(GridViewRowInfo r) { r.template = owner; r.index = Count; base.InsertItem(Count, r); }
        internal void InsertSilently(int index, GridViewRowInfo r) { r.template = owner; base.InsertItem(index, r); Renumber(); }
        internal void RemoveSilently(GridViewRowInfo r) { int i = IndexOf(r); if (i < 0) return; base.RemoveItem(i); r.template = null; r.index = -1; Renumber(); }
    }

    public class GridViewSummaryItem
    {
        public GridViewSummaryItem() { }
        public GridViewSummaryItem(string name, string formatString, GridAggregateFunction aggregate) { Name = name; FormatString = formatString; Aggregate = aggregate; }
        public string Name { get; set; }
        public string FormatString { get; set; }
        public GridAggregateFunction Aggregate { get; set; }
        public object GetSummaryValue(GridViewTemplate template) { return Compute(template, template.DataRowsShown()); }
        public string AggregateExpression { get; set; }

        /// <summary>Folds the aggregate over the rows' values in the column named Name.</summary>
        public virtual object Evaluate(IHierarchicalRow row) { return null; }
        /// <summary>
        /// The grid's summary rows get their values from Compute. The public Evaluate above always
        /// returns null in this stub and folds nothing, whereas Telerik's Evaluate returns the
        /// aggregated value for the given row.
        /// </summary>
        internal object Compute(GridViewTemplate t, IList<GridViewRowInfo> rows)
        {
            var col = t.Columns.Find(Name);
            if (col == null) return null;
            var vals = rows.Select(r => r.GetValue(col)).Where(v => v != null && !(v is DBNull)).ToList();
            Func<object, decimal> num = v => { try { return Convert.ToDecimal(v, CultureInfo.CurrentCulture); } catch { return 0m; } };
            switch (Aggregate)
            {
                case GridAggregateFunction.Count: return rows.Count;
                case GridAggregateFunction.Sum: return vals.Sum(num);
                case GridAggregateFunction.Avg: return vals.Count == 0 ? 0m : vals.Average(num);
                case GridAggregateFunction.Min: return vals.Count == 0 ? null : vals.OrderBy(v => v, Comparer<object>.Create(FilterDescriptor.Compare)).First();
                case GridAggregateFunction.Max: return vals.Count == 0 ? null : vals.OrderBy(v => v, Comparer<object>.Create(FilterDescriptor.Compare)).Last();
                case GridAggregateFunction.First: return vals.FirstOrDefault();
                case GridAggregateFunction.Last: return vals.LastOrDefault();
            }
            return null;
        }
        internal string Text(GridViewTemplate t, IList<GridViewRowInfo> rows)
        {
            object v = Compute(t, rows);
            try { return string.IsNullOrEmpty(FormatString) ? Convert.ToString(v) : string.Format(CultureInfo.CurrentCulture, FormatString, v); }
            catch (FormatException) { return Convert.ToString(v); }
        }
    }
    public interface IHierarchicalRow { }

    public class GridViewSummaryRowItem : List<GridViewSummaryItem>
    {
        public GridViewSummaryRowItem() { }
        public GridViewSummaryRowItem(GridViewSummaryItem[] items) : base(items) { }
    }

    public class GridViewSummaryRowItemCollection : NotifyCollection<GridViewSummaryRowItem>
    {
        readonly GridViewTemplate owner;
        public GridViewSummaryRowItemCollection(GridViewTemplate owner) { this.owner = owner; }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) { base.OnCollectionChanged(e); owner.OnStructureChanged(); }
    }

    public class GridViewTemplateCollection : NotifyCollection<GridViewTemplate> { }

    public enum ConditionTypes { None, Equal, NotEqual, StartsWith, EndsWith, Contains, DoesNotContain, Greater, GreaterOrEqual, Less, LessOrEqual, Between, NotBetween }

    /// <summary>Colours a cell, or its whole row, when the cell's value meets a condition.</summary>
    public class ConditionalFormattingObject
    {
        public ConditionalFormattingObject() { Enabled = true; }
        public ConditionalFormattingObject(string name, ConditionTypes type, string tvalue1, string tvalue2, bool applyToRow)
        { Name = name; ConditionType = type; TValue1 = tvalue1; TValue2 = tvalue2; ApplyToRow = applyToRow; Enabled = true; }
        public string Name { get; set; }
        public ConditionTypes ConditionType { get; set; }
        public string TValue1 { get; set; }
        public string TValue2 { get; set; }
        public bool ApplyToRow { get; set; }
        public bool ApplyOnSelectedRows { get; set; } = true;
        public bool Enabled { get; set; }
        public Color CellBackColor { get; set; }
        public Color CellForeColor { get; set; }
        public Color RowBackColor { get; set; }
        public Color RowForeColor { get; set; }
        public Font CellFont { get; set; }
        public Font RowFont { get; set; }
        public ContentAlignment TextAlignment { get; set; }

        /// <summary>True when the value meets the condition; texts are compared as numbers where both read as numbers.</summary>
        public bool Evaluate(object value)
        {
            string text = value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
            string a = TValue1 ?? "", b = TValue2 ?? "";
            Func<string, int> cmp = t => FilterDescriptor.Compare(Number(text) ?? (object)text, Number(t) ?? (object)t);
            switch (ConditionType)
            {
                case ConditionTypes.Equal: return string.Equals(text, a, StringComparison.OrdinalIgnoreCase) || cmp(a) == 0;
                case ConditionTypes.NotEqual: return !string.Equals(text, a, StringComparison.OrdinalIgnoreCase) && cmp(a) != 0;
                case ConditionTypes.StartsWith: return text.StartsWith(a, StringComparison.CurrentCultureIgnoreCase);
                case ConditionTypes.EndsWith: return text.EndsWith(a, StringComparison.CurrentCultureIgnoreCase);
                case ConditionTypes.Contains: return text.IndexOf(a, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case ConditionTypes.DoesNotContain: return text.IndexOf(a, StringComparison.CurrentCultureIgnoreCase) < 0;
                case ConditionTypes.Greater: return cmp(a) > 0;
                case ConditionTypes.GreaterOrEqual: return cmp(a) >= 0;
                case ConditionTypes.Less: return cmp(a) < 0;
                case ConditionTypes.LessOrEqual: return cmp(a) <= 0;
                case ConditionTypes.Between: return cmp(a) >= 0 && cmp(b) <= 0;
                case ConditionTypes.NotBetween: return cmp(a) < 0 || cmp(b) > 0;
            }
            return false;
        }
        static decimal? Number(string s) { decimal d; return decimal.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d) ? d : (decimal?)null; }
        public override string ToString() { return Name; }
    }
    public class ConditionalFormattingObjectCollection : Collection<ConditionalFormattingObject> { }
}
