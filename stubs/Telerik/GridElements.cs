// Part of a working replacement for Telerik's WinForms controls: the visual elements a grid hands to its formatting events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// Visual elements a grid passes to its handlers. Each holds its grid and its row or column,
    /// and reads current, selected and read-only state back from them on every call.
    /// LightVisualElement keeps most look settings in property slots with defaults, and
    /// RadItem.Text raises TextChanged only when the text differs. GridTableElement, the row layout
    /// and GridNavigator work from the grid's flattened rows and visible columns and write changes
    /// through its View control, while the editors wrap a WinForms control.
    /// </summary>
    public enum GridUINotifyAction { Reset, DataChanged, StateChanged, RowHeightChanged, ColumnWidthChanged, Expanded, Collapsed, ViewChanged }

    public class RadItem : VisualElement
    {
        public static readonly RadProperty TextProperty = new RadProperty("Text");
        public virtual string Text { get { return Get<string>(TextProperty, ""); } set { string old = Text; Set(TextProperty, value); if (old != value) { var t = TextChanged; if (t != null) t(this, EventArgs.Empty); } } }
        public event EventHandler Click, TextChanged;
        public void PerformClick() { OnClick(EventArgs.Empty); }
        protected virtual void OnClick(EventArgs e) { var h = Click; if (h != null) h(this, e); }
    }
    public class RadButtonElement : RadItem { }

    /// <summary>An element that can fill its background, wrap text and show an image.</summary>
    public class LightVisualElement : RadItem
    {
        public static readonly RadProperty DrawFillProperty = new RadProperty("DrawFill");
        public static readonly RadProperty GradientStyleProperty = new RadProperty("GradientStyle");
        public static readonly RadProperty NumberOfColorsProperty = new RadProperty("NumberOfColors");
        public static readonly RadProperty TextWrapProperty = new RadProperty("TextWrap");
        public static readonly RadProperty ImageProperty = new RadProperty("Image");
        public static readonly RadProperty ImageAlignmentProperty = new RadProperty("ImageAlignment");
        public static readonly RadProperty TextImageRelationProperty = new RadProperty("TextImageRelation");
        public static readonly RadProperty TextAlignmentProperty = new RadProperty("TextAlignment");
        public static readonly RadProperty DrawBorderProperty = new RadProperty("DrawBorder");
        public static readonly RadProperty BorderColorProperty = new RadProperty("BorderColor");

        public bool DrawFill { get { return Get(DrawFillProperty, false); } set { Set(DrawFillProperty, value); } }
        public GradientStyles GradientStyle { get { return Get(GradientStyleProperty, GradientStyles.Linear); } set { Set(GradientStyleProperty, value); } }
        public int NumberOfColors { get { return Get(NumberOfColorsProperty, 2); } set { Set(NumberOfColorsProperty, value); } }
        public bool TextWrap { get { return Get(TextWrapProperty, false); } set { Set(TextWrapProperty, value); } }
        public Image Image { get { return Get<Image>(ImageProperty, null); } set { Set(ImageProperty, value); } }
        public ContentAlignment ImageAlignment { get { return Get(ImageAlignmentProperty, ContentAlignment.MiddleCenter); } set { Set(ImageAlignmentProperty, value); } }
        public TextImageRelation TextImageRelation { get { return Get(TextImageRelationProperty, TextImageRelation.Overlay); } set { Set(TextImageRelationProperty, value); } }
        public ContentAlignment TextAlignment { get { return Get(TextAlignmentProperty, ContentAlignment.MiddleLeft); } set { Set(TextAlignmentProperty, value); } }
        public bool DrawBorder { get { return Get(DrawBorderProperty, false); } set { Set(DrawBorderProperty, value); } }
        public Color BorderColor { get { return Get(BorderColorProperty, Color.Empty); } set { Set(BorderColorProperty, value); } }
        public Color BackColor2 { get; set; }
        public BorderBoxStyle BorderBoxStyle { get; set; }
        public GradientStyles BorderGradientStyle { get; set; }
        public float BorderWidth { get; set; } = 1;
        public float BorderTopWidth { get; set; } = 1;
        public float BorderBottomWidth { get; set; } = 1;
        public float BorderLeftWidth { get; set; } = 1;
        public float BorderRightWidth { get; set; } = 1;
        public Color BorderTopColor { get; set; }
        public Color BorderBottomColor { get; set; }
        public Color BorderLeftColor { get; set; }
        public Color BorderRightColor { get; set; }
        public Color BorderTopShadowColor { get; set; }
        public Color BorderBottomShadowColor { get; set; }
        public Color BorderLeftShadowColor { get; set; }
        public Color BorderRightShadowColor { get; set; }
        public ElementShape Shape { get; set; }
        public Size MinSize { get; set; }
        public Padding Padding { get; set; }
        public string ToolTipText { get; set; }
    }

    /// <summary>A cell as painted: its row, column, value and text, with the look set by formatting handlers.</summary>
    public class GridCellElement : LightVisualElement
    {
        internal GridCellElement(RadGridView grid, GridViewRowInfo row, GridViewColumn column, object value, string text, GridRowElement rowElement)
        {
            GridControl = grid; RowInfo = row; ColumnInfo = column; Value = value; RowElement = rowElement;
            values[TextProperty] = text;
            ElementTreeControl = grid;
        }
        public RadGridView GridControl { get; private set; }
        public GridViewRowInfo RowInfo { get; private set; }
        public GridViewColumn ColumnInfo { get; private set; }
        public GridRowElement RowElement { get; private set; }
        public GridTableElement TableElement { get { return GridControl == null ? null : GridControl.TableElement; } }
        public virtual object Value { get; set; }
        public int RowIndex { get { return RowInfo == null ? -1 : RowInfo.Index; } }
        public int ColumnIndex { get { return ColumnInfo == null ? -1 : ColumnInfo.Index; } }
        public bool IsSelected { get { return RowInfo != null && RowInfo.IsSelected; } }
        public bool IsCurrent { get { return GridControl != null && GridControl.CurrentRow == RowInfo && GridControl.CurrentColumn == ColumnInfo; } }
        public bool IsCurrentRow { get { return GridControl != null && RowInfo != null && GridControl.CurrentRow == RowInfo; } }
        /// <summary>
        /// Invalidate repaints the cell's whole row, and a header cell, having no row, is not
        /// repainted; Telerik invalidates the cell element itself.
        /// </summary>
        public override void Invalidate() { if (GridControl != null && RowInfo != null) GridControl.InvalidateRow(RowInfo); }
    }

    public class GridDataCellElement : GridCellElement
    {
        internal GridDataCellElement(RadGridView grid, GridViewRowInfo row, GridViewColumn column, object value, string text, GridRowElement rowElement)
            : base(grid, row, column, value, text, rowElement) { }
        public bool ReadOnly { get { return ColumnInfo != null && (ColumnInfo.ReadOnly || (RowInfo != null && RowInfo.Cells[ColumnInfo].ReadOnly)); } }
    }
    public class GridHeaderCellElement : GridCellElement
    {
        internal GridHeaderCellElement(RadGridView grid, GridViewColumn column) : base(grid, null, column, column.HeaderText, column.HeaderText, null) { }
    }
    public class GridSummaryCellElement : GridCellElement
    {
        internal GridSummaryCellElement(RadGridView grid, GridViewRowInfo row, GridViewColumn column, string text) : base(grid, row, column, text, text, null) { }
    }
    public class GridGroupContentCellElement : GridCellElement
    {
        internal GridGroupContentCellElement(RadGridView grid, GridViewRowInfo row, GridViewColumn column) : base(grid, row, column, null, "", null) { }
    }

    /// <summary>A row as painted.</summary>
    public class GridRowElement : LightVisualElement
    {
        internal GridRowElement(RadGridView grid, GridViewRowInfo row) { GridControl = grid; RowInfo = row; ElementTreeControl = grid; }
        public RadGridView GridControl { get; private set; }
        public GridViewRowInfo RowInfo { get; private set; }
        public bool IsCurrent { get { return GridControl != null && GridControl.CurrentRow == RowInfo; } }
        public bool IsSelected { get { return RowInfo != null && RowInfo.IsSelected; } }
        public GridTableElement TableElement { get { return GridControl == null ? null : GridControl.TableElement; } }
    }

    public enum GridExpandAnimationType { None, Fade, Slide, ExpandAndCollapse }

    public class ColumnWidthChangedEventArgs : EventArgs
    {
        public ColumnWidthChangedEventArgs(GridViewColumn column) { Column = column; }
        public GridViewColumn Column { get; private set; }
        public int ColumnIndex { get { return Column.Index; } }
    }
    public delegate void ColumnWidthChangedEventHandler(object sender, ColumnWidthChangedEventArgs e);

    /// <summary>A view of rows, as made by a view definition.</summary>
    public interface IRowView { }

    /// <summary>Makes the table view of a grid.</summary>
    public class TableViewDefinition
    {
        /// <summary>
        /// Returns the grid's one existing table element instead of making a new view element, as
        /// Telerik does.
        /// </summary>
        public virtual IRowView CreateViewUIElement(GridViewInfo viewInfo)
        {
            var grid = viewInfo == null || viewInfo.ViewTemplate == null ? null : viewInfo.ViewTemplate.Owner;
            return grid == null ? null : grid.TableElement;
        }
    }

    /// <summary>Where a column's cells start from the row start.</summary>
    public class TableViewCellArrangeInfo
    {
        internal TableViewCellArrangeInfo(GridViewColumn column, float offsetX) { Column = column; OffsetX = offsetX; }
        public GridViewColumn Column { get; private set; }
        public float OffsetX { get; private set; }
    }

    public class TableViewLayoutImpl
    {
        readonly TableViewRowLayout owner;
        internal TableViewLayoutImpl(TableViewRowLayout owner) { this.owner = owner; }
        /// <summary>Null when the column is not shown.</summary>
        public TableViewCellArrangeInfo GetArrangeInfo(GridViewColumn column)
        {
            var g = owner.Grid;
            if (g == null || column == null) return null;
            float x = g.OffsetOf(column);
            return x < 0 ? null : new TableViewCellArrangeInfo(column, x);
        }
    }

    /// <summary>Places the cells of a row side by side in column order.</summary>
    public class TableViewRowLayout
    {
        internal RadGridView Grid;
        public TableViewRowLayout() { LayoutImpl = new TableViewLayoutImpl(this); }
        internal void Attach(RadGridView grid) { Grid = grid; }
        protected TableViewLayoutImpl LayoutImpl { get; private set; }
        internal TableViewLayoutImpl Layout { get { return LayoutImpl; } }
        public IList<GridViewColumn> ScrollableColumns
        {
            get { var l = new List<GridViewColumn>(); if (Grid != null) foreach (var c in Grid.Columns) if (c.IsVisible && !c.IsPinned) l.Add(c); return l; }
        }
        public virtual RectangleF ArrangeCell(RectangleF clientRect, GridCellElement cell)
        {
            var info = LayoutImpl.GetArrangeInfo(cell.ColumnInfo);
            var col = cell.ColumnInfo;
            return info == null ? RectangleF.Empty : new RectangleF(clientRect.X + info.OffsetX, clientRect.Y, col.Width, clientRect.Height);
        }
    }
    public class GridTableBodyElement : LightVisualElement
    {
        readonly RadGridView grid;
        TableViewRowLayout layout;
        internal GridTableBodyElement(RadGridView grid) { this.grid = grid; }
        public TableViewRowLayout RowLayout
        {
            get { if (layout == null) { layout = new TableViewRowLayout(); layout.Attach(grid); } return layout; }
            set { layout = value; if (value != null) value.Attach(grid); grid.View.Invalidate(); }
        }
    }

    /// <summary>Moves the current row or column of a grid.</summary>
    public class GridNavigator
    {
        readonly RadGridView grid;
        internal GridNavigator(RadGridView grid) { this.grid = grid; }
        List<GridViewRowInfo> Rows { get { return grid.MasterTemplate.Flatten(); } }
        List<GridViewDataColumn> Columns { get { var l = new List<GridViewDataColumn>(); foreach (var c in grid.Columns) if (c.IsVisible) l.Add(c); return l; } }
        public bool SelectNextRow(int step) { return MoveRow(step); }
        public bool SelectPreviousRow(int step) { return MoveRow(-step); }
        public bool SelectFirstRow() { var r = Rows; return r.Count > 0 && Select(r[0]); }
        public bool SelectLastRow() { var r = Rows; return r.Count > 0 && Select(r[r.Count - 1]); }
        public bool SelectNextColumn() { return MoveColumn(1); }
        public bool SelectPreviousColumn() { return MoveColumn(-1); }
        public bool SelectFirstColumn() { var c = Columns; if (c.Count == 0) return false; grid.CurrentColumn = c[0]; return true; }
        public bool SelectLastColumn() { var c = Columns; if (c.Count == 0) return false; grid.CurrentColumn = c[c.Count - 1]; return true; }
        bool Select(GridViewRowInfo r) { grid.CurrentRow = r; return grid.CurrentRow == r; }
        bool MoveRow(int step)
        {
            var rows = Rows;
            int i = grid.CurrentRow == null ? -1 : rows.IndexOf(grid.CurrentRow);
            int j = Math.Max(0, Math.Min(rows.Count - 1, i + step));
            return rows.Count > 0 && j != i && Select(rows[j]);
        }
        bool MoveColumn(int step)
        {
            var cols = Columns;
            int i = grid.CurrentColumn == null ? -1 : cols.IndexOf(grid.CurrentColumn);
            int j = i + step;
            if (j < 0 || j >= cols.Count) return false;
            grid.CurrentColumn = cols[j];
            return true;
        }
    }

    /// <summary>The table area of a grid: row and header heights, row colours and scrolling.</summary>
    public class GridTableElement : LightVisualElement, IRowView
    {
        /// <summary>The rows on screen now.</summary>
        public IEnumerable<GridRowElement> VisualRows
        {
            // Each read makes new row elements rather than returning the ones in use, as Telerik
            // does.
            get
            {
                var l = new List<GridRowElement>();
                var rows = grid.MasterTemplate.Flatten();
                for (int i = 0; i < grid.View.RowCount && i < rows.Count; i++) if (grid.View.Rows[i].Displayed) l.Add(new GridRowElement(grid, rows[i]));
                return l;
            }
        }
        readonly RadGridView grid;
        internal GridTableElement(RadGridView grid) { this.grid = grid; ElementTreeControl = grid; ViewElement = new GridTableBodyElement(grid); }
        public GridTableBodyElement ViewElement { get; private set; }
        public int RowHeight { get { return grid.View.RowTemplate.Height; } set { grid.View.RowTemplate.Height = value; grid.rowsStale = true; grid.OnTemplateChanged(false); } }
        public int TableHeaderHeight { get { return grid.View.ColumnHeadersHeight; } set { grid.View.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing; grid.View.ColumnHeadersHeight = Math.Max(4, value); } }
        /// <summary>
        /// GroupHeaderHeight, FilterRowHeight, RowSpacing and CellSpacing are only stored in this
        /// stub, so setting them neither refreshes nor relays out the table, unlike Telerik.
        /// </summary>
        public int GroupHeaderHeight { get; set; }
        public int FilterRowHeight { get; set; }
        public Color AlternatingRowColor { get { return grid.View.AlternatingRowsDefaultCellStyle.BackColor; } set { grid.View.AlternatingRowsDefaultCellStyle.BackColor = value; } }
        public int RowSpacing { get; set; }
        public int CellSpacing { get; set; }
        /// <summary>
        /// The action is ignored: every kind rebuilds through OnTemplateChanged and repaints the
        /// whole view, where Telerik handles each action by its kind.
        /// </summary>
        public void Update(GridUINotifyAction action) { grid.OnTemplateChanged(false); grid.View.Invalidate(); }
        public void InvalidateRow(GridViewRowInfo row) { grid.InvalidateRow(row); }
        public void ScrollToRow(GridViewRowInfo row) { grid.EnsureVisible(row, null); }
        public void EnsureRowVisible(GridViewRowInfo row) { grid.EnsureVisible(row, null); }
        /// <summary>
        /// Gives a new element for any row the view holds, whether shown or not; Telerik returns
        /// the live element only for a row on screen and null otherwise.
        /// </summary>
        public GridRowElement GetRowElement(GridViewRowInfo row) { return row == null || grid.ViewIndexOf(row) < 0 ? null : new GridRowElement(grid, row); }
    }

    /// <summary>An open cell editor: the value being typed and the element that edits it.</summary>
    public class BaseGridEditor : IInputEditor
    {
        readonly Control control;
        internal BaseGridEditor(Control control, RadElement element) { this.control = control; EditorElement = element; }
        public RadElement EditorElement { get; private set; }
        public Control EditorControl { get { return control; } }
        /// <summary>
        /// Value is always the control's text, and is set through Convert.ToString; Telerik's
        /// editors give typed values, such as a decimal from the spin editor or a DateTime from the
        /// date editor.
        /// </summary>
        public object Value { get { return control.Text; } set { control.Text = Convert.ToString(value); } }
        public bool IsModified { get; internal set; }
        /// <summary>
        /// BeginEdit does nothing and EndEdit always returns true, where Telerik's editors do work
        /// in both.
        /// </summary>
        public void BeginEdit() { }
        public bool EndEdit() { return true; }
    }
    public class RadTextBoxEditor : BaseGridEditor { internal RadTextBoxEditor(Control c) : base(c, new RadTextBoxEditorElement(c)) { } }
    public class GridSpinEditor : BaseGridEditor { internal GridSpinEditor(Control c) : base(c, new GridSpinEditorElement(c)) { } }
    public class RadMaskedEditBoxEditor : BaseGridEditor
    {
        internal RadMaskedEditBoxEditor(Control c) : base(c, new RadTextBoxEditorElement(c)) { }
        public RadTextBoxEditorElement MaskTextBox { get { return (RadTextBoxEditorElement)EditorElement; } }
    }
    public class RadDateTimeEditor : BaseGridEditor { internal RadDateTimeEditor(Control c) : base(c, new RadTextBoxEditorElement(c)) { } }

    /// <summary>The text box inside a cell editor.</summary>
    public class RadTextBoxEditorElement : LightVisualElement
    {
        internal readonly Control Control;
        internal RadTextBoxEditorElement(Control c) { Control = c; }
        public override string Text { get { return Control.Text; } set { Control.Text = value; } }
        /// <summary>
        /// Makes a new wrapper on each read, whose TextBoxControl is null when the control is not a
        /// TextBox; Telerik returns the same item each time.
        /// </summary>
        public RadTextBoxItem TextBoxItem { get { return new RadTextBoxItem(Control as TextBox); } }
        public int SelectionStart { get { var t = Control as TextBoxBase; return t == null ? 0 : t.SelectionStart; } set { var t = Control as TextBoxBase; if (t != null) t.SelectionStart = value; } }
        public int SelectionLength { get { var t = Control as TextBoxBase; return t == null ? 0 : t.SelectionLength; } set { var t = Control as TextBoxBase; if (t != null) t.SelectionLength = value; } }
    }
    /// <summary>The item that holds an editor's text box.</summary>
    public class RadTextBoxItem
    {
        internal RadTextBoxItem(TextBox box) { TextBoxControl = box; }
        public TextBox TextBoxControl { get; private set; }
        public void SelectAll() { if (TextBoxControl != null) TextBoxControl.SelectAll(); }
    }
    /// <summary>The number box inside a decimal cell editor.</summary>
    public class GridSpinEditorElement : RadTextBoxEditorElement
    {
        internal GridSpinEditorElement(Control c) : base(c) { }
        public int DecimalPlaces { get; set; }
        public bool ThousandsSeparator { get; set; }
        public TextBox TextBoxControl { get { return Control as TextBox; } }
        public bool ShowUpDownButtons { get; set; }
        public bool InterceptArrowKeys { get; set; }
        public bool EnableMouseWheel { get; set; }
        /// <summary>
        /// MinValue and MaxValue are only stored here: the Value setter writes any number to the
        /// text without clamping, where Telerik's spin editor keeps Value within them.
        /// </summary>
        public decimal MinValue { get; set; } = decimal.MinValue;
        public decimal MaxValue { get; set; } = decimal.MaxValue;
        public decimal Value
        {
            get { decimal d; return decimal.TryParse(Control.Text.Replace(",", ""), out d) ? d : 0m; }
            set { Control.Text = value.ToString(); }
        }
    }
}
