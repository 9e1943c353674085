// Part of a working replacement for Telerik's WinForms controls: the grid control, shown through a virtual-mode DataGridView.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.UI
{
    public enum RadGridViewNewRowEnterKeyMode { None, EnterMovesToNextCell, EnterMovesToLastAddedRow, EnterMovesToNextRow }
    public enum RadGridViewEnterKeyMode { None, EnterMovesToNextCell, EnterMovesToNextRow, EnterMovesToLastAddedRow }

    /// <summary>The DataGridView a RadGridView paints and edits through.</summary>
    [ToolboxItem(false)]
    public class GridDataView : DataGridView
    {
        internal RadGridView Owner;
        public GridDataView() { DoubleBuffered = true; }
        /// <summary>Enter moves to the next cell when the grid's enter key mode asks for it.</summary>
        internal bool EnterRaised;
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The table takes Enter before its KeyDown; the grid's KeyDown handlers see it first here.
            if ((keyData & Keys.KeyCode) == Keys.Enter && Owner != null)
            {
                var k = new KeyEventArgs(keyData);
                Owner.RaiseKeyDown(k);
                EnterRaised = true;
                if (k.Handled) return true;
            }
            if (keyData == Keys.Enter && Owner != null && CurrentCell != null && Owner.EnterMovesToNextCell(CurrentCell.RowIndex))
            {
                if (IsCurrentCellInEditMode && !EndEdit()) return true;
                int col = CurrentCell.ColumnIndex, row = CurrentCell.RowIndex;
                for (int c = col + 1; c < ColumnCount; c++) if (Columns[c].Visible) { CurrentCell = this[c, row]; return true; }
                if (row + 1 < RowCount) for (int c = 0; c < ColumnCount; c++) if (Columns[c].Visible) { CurrentCell = this[c, row + 1]; return true; }
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        /// <summary>Mono can be left on column -1 of a row after rows under its current cell are removed (a row count
        /// reset); the next move then failed leaving that cell, and the view stopped half rebuilt. There is no cell to leave.</summary>
        protected override void OnCellLeave(DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && e.RowIndex < Rows.Count) base.OnCellLeave(e);
        }
        /// <summary>Mono's table hands a key its open editor wants to the editor alone; as on Windows, the parents (a form's
        /// KeyPreview, its F2) see the key first.</summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (m.Msg != 0x100 || !IsCurrentCellInEditMode || Owner == null) return base.ProcessKeyPreview(ref m);
            if (Owner.PreviewKey(ref m)) return true;
            // A parent that ended the edit (a save) has had the key; the table would hand it up once more.
            return IsCurrentCellInEditMode && base.ProcessKeyPreview(ref m);
        }
    }

    /// <summary>
    /// A grid of columns and rows kept in its MasterTemplate. The rows that pass the filters, in sorted order, are shown
    /// in a DataGridView in virtual mode, followed by a row for adding (when allowed) and the summary rows.
    /// </summary>
    public class RadGridView : RadControl
    {
        protected override Size DefaultSize { get { return new Size(240, 150); } }
        internal readonly GridDataView View;
        readonly MasterGridViewTemplate master;
        List<GridViewRowInfo> shownData = new List<GridViewRowInfo>();
        TableViewDefinition viewDefinition;
        GridNavigator navigator;
        readonly GridTableElement tableElement;
        List<GridViewRowInfo> shown = new List<GridViewRowInfo>();
        GridViewNewRowInfo newRow;
        GridViewRowInfo currentRow;
        GridViewDataColumn currentColumn;
        bool syncing, dirty, queued, columnsDirty = true, showNewRow;
        internal bool rowsStale, adding;
        int inViewEvent, summaryCount;
        IInputEditor activeEditor;
        RadGridViewBeginEditMode beginEditMode = RadGridViewBeginEditMode.BeginEditOnKeystrokeOrF2;

        public RadGridView()
        {
            master = new MasterGridViewTemplate { Owner = this };
            View = new GridDataView
            {
                Dock = DockStyle.Fill, VirtualMode = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                AutoGenerateColumns = false, MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2, BackgroundColor = SystemColors.Window, BorderStyle = BorderStyle.None,
                AllowUserToResizeRows = false, RowHeadersWidth = 24,
            };
            View.Owner = this;
            tableElement = new GridTableElement(this);
            Controls.Add(View);
            Hook();
        }

        // ---------------- template passthrough ----------------
        [Browsable(false)] public MasterGridViewTemplate MasterTemplate { get { return master; } }
        [Browsable(false)] public GridViewInfo MasterView { get { return master.ViewInfo; } }
        [Browsable(false)] public GridTableElement CurrentView { get { return tableElement; } }
        [Browsable(false)] public GridNavigator GridNavigator { get { return navigator ?? (navigator = new GridNavigator(this)); } }
        [Browsable(false)] public int RowCount { get { return master.Rows.Count; } }
        [Browsable(false)] public int ColumnCount { get { return master.Columns.Count; } }
        /// <summary>
        /// This is only stored, and no child templates are ever built from it, unlike Telerik,
        /// which generates hierarchy levels from related data when it is set.
        /// </summary>
        public bool AutoGenerateHierarchy { get; set; }
        /// <summary>
        /// This is only stored and changes nothing about how the DataGridView scrolls, unlike
        /// Telerik, where it changes how rows are redrawn while the scroll bar is dragged.
        /// </summary>
        public bool EnableFastScrolling { get; set; }
        /// <summary>
        /// This is only stored, and focus cues are left to the DataGridView's own drawing rather
        /// than switched by this flag as in Telerik.
        /// </summary>
        public bool AllowShowFocusCues { get; set; }
        public bool EnableCustomSorting { get { return master.EnableCustomSorting; } set { master.EnableCustomSorting = value; } }
        /// <summary>
        /// This is only stored, and group rows open and close at once when clicked, with none of
        /// the expand animation Telerik plays for the chosen type.
        /// </summary>
        public GridExpandAnimationType GroupExpandAnimationType { get; set; }
        /// <summary>A view definition whose row layout may place cells differently (merged rows).</summary>
        public TableViewDefinition ViewDefinition
        {
            get { return viewDefinition ?? (viewDefinition = new TableViewDefinition()); }
            set { viewDefinition = value; if (value != null) value.CreateViewUIElement(master.ViewInfo); View.Invalidate(); }
        }

        /// <summary>Folds "Sum(col)", "Count(col)", "Avg(col)", "Min(col)" or "Max(col)" over the given rows.</summary>
        public object Evaluate(string expression, IEnumerable<GridViewRowInfo> rows)
        {
            // Only a single aggregate over one column name is understood, such as "Sum(Price)" or
            // "Avg([Qty])", and anything else throws ArgumentException; Telerik's Evaluate takes
            // its full expression syntax, with arithmetic and several functions in one expression.
            var m = System.Text.RegularExpressions.Regex.Match(expression ?? "", @"^\s*(\w+)\s*\(\s*\[?([^\]\)]+?)\]?\s*\)\s*$");
            if (!m.Success) throw new ArgumentException("Unsupported expression: " + expression);
            GridAggregateFunction f;
            if (!Enum.TryParse(m.Groups[1].Value, true, out f)) f = m.Groups[1].Value.Equals("Average", StringComparison.OrdinalIgnoreCase) ? GridAggregateFunction.Avg : GridAggregateFunction.None;
            return new GridViewSummaryItem(m.Groups[2].Value.Trim(), null, f).Compute(master, rows.ToList());
        }
        [Browsable(false)] public GridViewColumnCollection Columns { get { return master.Columns; } }
        [Browsable(false)] public GridViewRowCollection Rows { get { return master.Rows; } }
        [Browsable(false)] public GridViewChildRowCollection ChildRows { get { return master.ChildRows; } }
        [Browsable(false)] public SortDescriptorCollection SortDescriptors { get { return master.SortDescriptors; } }
        [Browsable(false)] public FilterDescriptorCollection FilterDescriptors { get { return master.FilterDescriptors; } }
        [Browsable(false)] public GroupDescriptorCollection GroupDescriptors { get { return master.GroupDescriptors; } }
        [Browsable(false)] public GridViewSummaryRowItemCollection SummaryRowsBottom { get { return master.SummaryRowsBottom; } }
        [Browsable(false)] public GridViewSummaryRowItemCollection SummaryRowsTop { get { return master.SummaryRowsTop; } }
        [Browsable(false)] public GridTableElement TableElement { get { return tableElement; } }
        [Browsable(false)] public GridTableElement GridViewElement { get { return tableElement; } }
        public object DataSource { get { return master.DataSource; } set { master.DataSource = value; } }
        public string DataMember { get { return master.DataMember; } set { master.DataMember = value; } }
        public bool AllowAddNewRow { get { return master.AllowAddNewRow; } set { master.AllowAddNewRow = value; OnTemplateChanged(true); } }
        public bool AllowDeleteRow { get { return master.AllowDeleteRow; } set { master.AllowDeleteRow = value; } }
        public bool AllowEditRow { get { return master.AllowEditRow; } set { master.AllowEditRow = value; } }
        public bool ReadOnly { get { return master.ReadOnly; } set { master.ReadOnly = value; } }
        public bool AutoGenerateColumns { get { return master.AutoGenerateColumns; } set { master.AutoGenerateColumns = value; } }
        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode { get { return master.AutoSizeColumnsMode; } set { master.AutoSizeColumnsMode = value; } }
        public bool EnableGrouping { get { return master.EnableGrouping; } set { master.EnableGrouping = value; } }
        public bool EnableSorting { get { return master.EnableSorting; } set { master.EnableSorting = value; } }
        public bool EnableFiltering { get { return master.EnableFiltering; } set { master.EnableFiltering = value; } }
        public bool EnableCustomFiltering { get { return master.EnableCustomFiltering; } set { master.EnableCustomFiltering = value; } }
        public bool EnableAlternatingRowColor { get { return master.EnableAlternatingRowColor; } set { master.EnableAlternatingRowColor = value; OnTemplateChanged(false); } }
        public bool ShowFilteringRow { get { return master.ShowFilteringRow; } set { master.ShowFilteringRow = value; } }
        public bool ShowHeaderCellButtons { get { return master.ShowHeaderCellButtons; } set { master.ShowHeaderCellButtons = value; } }
        public bool ShowRowHeaderColumn { get { return master.ShowRowHeaderColumn; } set { master.ShowRowHeaderColumn = value; OnTemplateChanged(false); } }
        public bool ShowColumnHeaders { get { return master.ShowColumnHeaders; } set { master.ShowColumnHeaders = value; OnTemplateChanged(false); } }
        public bool AllowColumnReorder { get { return master.AllowColumnReorder; } set { master.AllowColumnReorder = value; } }
        public bool AllowColumnResize { get { return master.AllowColumnResize; } set { master.AllowColumnResize = value; } }
        public bool AllowRowReorder { get { return master.AllowRowReorder; } set { master.AllowRowReorder = value; } }
        public bool AllowColumnChooser { get { return master.AllowColumnChooser; } set { master.AllowColumnChooser = value; } }
        public bool AllowCellContextMenu { get { return master.AllowCellContextMenu; } set { master.AllowCellContextMenu = value; } }
        public bool AllowDragToGroup { get { return master.AllowDragToGroup; } set { master.AllowDragToGroup = value; } }
        public bool MultiSelect { get { return master.MultiSelect; } set { master.MultiSelect = value; View.MultiSelect = value; } }
        public GridViewSelectionMode SelectionMode { get { return master.SelectionMode; } set { master.SelectionMode = value; OnTemplateChanged(false); } }
        /// <summary>
        /// This is only stored, and no group panel is shown above the rows, unlike Telerik, which
        /// shows the panel that columns are dragged onto for grouping.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
        public bool AllowAutoSizeColumns { get; set; }
        public bool AutoSizeRows { get; set; }
        public bool StandardTab { get { return View.StandardTab; } set { View.StandardTab = value; } }
        /// <summary>
        /// This is only stored, and rows are not highlighted under the mouse as Telerik does when
        /// it is on.
        /// </summary>
        public bool EnableHotTracking { get; set; }
        /// <summary>
        /// This is only stored, and an empty grid shows just empty space, not the "no data" text
        /// Telerik draws in an empty grid when it is on.
        /// </summary>
        public bool ShowNoDataText { get; set; }
        /// <summary>
        /// This and ShowRowErrors below are only stored, and no error indicators are drawn for
        /// cells or rows, unlike Telerik, which marks data errors in the grid when they are on.
        /// </summary>
        public bool ShowCellErrors { get; set; }
        public bool ShowRowErrors { get; set; }
        /// <summary>
        /// This is only stored, and the grid cannot be scrolled by dragging its content as with
        /// Telerik's kinetic scrolling.
        /// </summary>
        public bool EnableKineticScrolling { get; set; }
        public bool UseScrollbarsInHierarchy { get; set; }
        public RadSortOrder ColumnChooserSortOrder { get; set; }
        public RadGridViewNewRowEnterKeyMode NewRowEnterKeyMode { get; set; }
        public RadGridViewEnterKeyMode EnterKeyMode { get; set; }
        public RadGridViewBeginEditMode BeginEditMode
        {
            get { return beginEditMode; }
            set
            {
                beginEditMode = value;
                View.EditMode = value == RadGridViewBeginEditMode.BeginEditOnKeystroke ? DataGridViewEditMode.EditOnKeystroke
                    : value == RadGridViewBeginEditMode.BeginEditOnF2 ? DataGridViewEditMode.EditOnF2
                    : value == RadGridViewBeginEditMode.BeginEditOnEnter ? DataGridViewEditMode.EditOnEnter
                    : value == RadGridViewBeginEditMode.BeginEditProgrammatically ? DataGridViewEditMode.EditProgrammatically
                    : DataGridViewEditMode.EditOnKeystrokeOrF2;
            }
        }
        public override Font Font { get { return base.Font; } set { base.Font = value; View.Font = value; } }
        public override RightToLeft RightToLeft { get { return base.RightToLeft; } set { base.RightToLeft = value; View.RightToLeft = value; } }

        // ---------------- current row, column, cell, selection ----------------
        [Browsable(false)]
        public GridViewRowInfo CurrentRow { get { return currentRow; } set { ChangeCurrentRow(value); } }
        [Browsable(false)]
        public GridViewDataColumn CurrentColumn
        {
            get { return currentColumn; }
            set
            {
                if (value == currentColumn) return;
                var oldCell = CellOf(currentRow, currentColumn);
                var old = currentColumn;
                currentColumn = value;
                OnCurrentColumnChanged(this, new CurrentColumnChangedEventArgs(old, value));
                OnCurrentCellChanged(this, new CurrentCellChangedEventArgs(oldCell, CellOf(currentRow, value)));
                SyncViewCurrent();
            }
        }
        /// <summary>The current cell as an element, or null when there is no current row or column.</summary>
        [Browsable(false)]
        public GridDataCellElement CurrentCell
        {
            get
            {
                if (currentRow == null || currentColumn == null) return null;
                object v = currentRow.GetValue(currentColumn);
                return new GridDataCellElement(this, currentRow, currentColumn, v, currentColumn.FormatValue(v), null);
            }
        }
        [Browsable(false)]
        public IList<GridViewRowInfo> SelectedRows
        {
            get { return master.Rows.Where(r => r.IsSelected).ToList(); }
        }
        [Browsable(false)]
        public IList<GridViewCellInfo> SelectedCells { get { var l = new List<GridViewCellInfo>(); if (currentRow != null && currentColumn != null) l.Add(currentRow.Cells[currentColumn]); return l; } }
        [Browsable(false)] public bool IsInEditMode { get { return View.IsCurrentCellInEditMode; } }
        [Browsable(false)] public IInputEditor ActiveEditor { get { return activeEditor; } }

        static GridViewCellInfo CellOf(GridViewRowInfo r, GridViewColumn c) { return r == null || c == null ? null : r.Cells[c]; }

        bool ChangeCurrentRow(GridViewRowInfo row)
        {
            if (row == currentRow) return true;
            var e = new CurrentRowChangingEventArgs(currentRow, row);
            OnCurrentRowChanging(this, e);
            if (e.Cancel) return false;
            var old = currentRow;
            var oldCell = CellOf(old, currentColumn);
            currentRow = row;
            if (!master.MultiSelect) { foreach (var r in master.Rows) if (r.IsSelected && r != row) r.IsSelected = false; }
            if (row != null) row.IsSelected = true;
            if (row != null && currentColumn == null) currentColumn = Columns.FirstOrDefault(c => c.IsVisible);
            OnCurrentRowChanged(this, new CurrentRowChangedEventArgs(old, row));
            OnCurrentCellChanged(this, new CurrentCellChangedEventArgs(oldCell, CellOf(row, currentColumn)));
            SyncViewCurrent();
            return true;
        }

        public void ClearSelection()
        {
            foreach (var r in master.Rows) if (r.IsSelected) r.IsSelected = false;
            if (!syncing && inViewEvent == 0) View.ClearSelection();
        }
        public void SelectAll() { foreach (var r in master.ChildRows) r.IsSelected = true; View.SelectAll(); }

        // ---------------- editing ----------------
        /// <summary>Opens the editor on the current cell; inside the table's own events it opens once they are done.</summary>
        public bool BeginEdit()
        {
            if (inViewEvent > 0) { if (IsHandleCreated) BeginInvoke((MethodInvoker)(() => BeginEdit())); return true; }
            RefreshNow();
            bool was = syncing; syncing = true;
            try { SyncViewCurrentNow(); } finally { syncing = was; }
            return View.CurrentCell != null && View.BeginEdit(true);
        }
        public bool EndEdit()
        {
            if (!View.IsCurrentCellInEditMode) return true;
            // Mono takes the active editor out before it focuses the table, so the form would pass focus on to its next
            // control (and validate that one on the way back); the table takes focus first, as on Windows.
            var box = View.GetContainerControl() as ContainerControl;
            if (box != null && box.ActiveControl == View.EditingControl) View.Focus();
            try { return View.EndEdit(); } catch (InvalidOperationException) { return false; }
        }
        public bool CancelEdit() { return View.CancelEdit(); }
        public void BeginUpdate() { master.BeginUpdate(); }
        public void EndUpdate() { master.EndUpdate(); }
        public void EndUpdate(bool notify) { master.EndUpdate(); }
        public override void Refresh() { master.Refresh(); RefreshNow(); base.Refresh(); }
        public void BestFitColumns() { RefreshNow(); View.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells); foreach (DataGridViewColumn c in View.Columns) ((GridViewColumn)c.Tag).Width = c.Width; }
        /// <summary>
        /// The mode is ignored and every column is sized over all its cells, whereas Telerik
        /// measures only the cells the given mode names, for instance only the header or only the
        /// displayed cells.
        /// </summary>
        public void BestFitColumns(BestFitColumnMode mode) { BestFitColumns(); }
        internal void BestFitColumn(GridViewColumn col) { RefreshNow(); var c = ViewColumnOf(col); if (c != null) { View.AutoResizeColumn(c.Index, DataGridViewAutoSizeColumnMode.AllCells); col.Width = c.Width; } }

        // ---------------- events ----------------
        public event GridViewCellEventHandler CellClick, CellDoubleClick, CellEndEdit, CellValueChanged, ValueChanged;
        public event GridViewCellCancelEventHandler CellBeginEdit;
        public event CellValidatingEventHandler CellValidating;
        public event CellValidatedEventHandler CellValidated;
        public event CellFormattingEventHandler CellFormatting, ViewCellFormatting;
        public event RowFormattingEventHandler RowFormatting;
        public event GridViewRowEventHandler UserAddedRow, UserDeletedRow, DefaultValuesNeeded;
        public event GridViewRowCancelEventHandler UserDeletingRow, UserAddingRow;
        public event RowValidatingEventHandler RowValidating;
        public event CurrentRowChangingEventHandler CurrentRowChanging;
        public event CurrentRowChangedEventHandler CurrentRowChanged;
        public event CurrentCellChangedEventHandler CurrentCellChanged;
        public event CurrentColumnChangedEventHandler CurrentColumnChanged;
        public event GridViewCustomFilteringEventHandler CustomFiltering;
        public event GridViewCreateRowEventHandler CreateRow;
        public event GridViewCollectionChangingEventHandler RowsChanging;
        public event GridViewCollectionChangedEventHandler RowsChanged, FilterChanged, SortChanged;
        public event GridViewBindingCompleteEventHandler DataBindingComplete;
        public event GridViewDataErrorEventHandler DataError;
        public event ContextMenuOpeningEventHandler ContextMenuOpening;
        public event EventHandler SelectionChanged;
        public event GridViewCellEventHandler CellEditorInitialized;
        public event ColumnWidthChangedEventHandler ColumnWidthChanged;
        public event GridViewCollectionChangedEventHandler ViewColumnsChanged;
        public event GridViewCollectionChangedEventHandler GroupByChanged;

        protected virtual void OnCellClick(object sender, GridViewCellEventArgs e) { var h = CellClick; if (h != null) h(this, e); }
        protected virtual void OnCellDoubleClick(object sender, GridViewCellEventArgs e) { var h = CellDoubleClick; if (h != null) h(this, e); }
        protected virtual void OnCellEndEdit(object sender, GridViewCellEventArgs e) { var h = CellEndEdit; if (h != null) h(this, e); }
        protected virtual void OnCellValueChanged(object sender, GridViewCellEventArgs e) { var h = CellValueChanged; if (h != null) h(this, e); }
        protected virtual void OnValueChanged(object sender, GridViewCellEventArgs e) { var h = ValueChanged; if (h != null) h(this, e); }
        protected virtual void OnCellBeginEdit(object sender, GridViewCellCancelEventArgs e) { var h = CellBeginEdit; if (h != null) h(this, e); }
        protected virtual void OnCellValidating(object sender, CellValidatingEventArgs e) { var h = CellValidating; if (h != null) h(this, e); }
        protected virtual void OnCellValidated(object sender, CellValidatedEventArgs e) { var h = CellValidated; if (h != null) h(this, e); }
        protected virtual void OnCellFormatting(object sender, CellFormattingEventArgs e) { var h = CellFormatting; if (h != null) h(this, e); }
        protected virtual void OnViewCellFormatting(object sender, CellFormattingEventArgs e) { var h = ViewCellFormatting; if (h != null) h(this, e); }
        protected virtual void OnRowFormatting(object sender, RowFormattingEventArgs e) { var h = RowFormatting; if (h != null) h(this, e); }
        protected virtual void OnUserAddedRow(object sender, GridViewRowEventArgs e) { var h = UserAddedRow; if (h != null) h(this, e); }
        protected virtual void OnUserDeletedRow(object sender, GridViewRowEventArgs e) { var h = UserDeletedRow; if (h != null) h(this, e); }
        protected virtual void OnDefaultValuesNeeded(object sender, GridViewRowEventArgs e) { var h = DefaultValuesNeeded; if (h != null) h(this, e); }
        protected virtual void OnUserDeletingRow(object sender, GridViewRowCancelEventArgs e) { var h = UserDeletingRow; if (h != null) h(this, e); }
        protected virtual void OnUserAddingRow(object sender, GridViewRowCancelEventArgs e) { var h = UserAddingRow; if (h != null) h(this, e); }
        protected virtual void OnRowValidating(object sender, RowValidatingEventArgs e) { var h = RowValidating; if (h != null) h(this, e); }
        protected virtual void OnCurrentRowChanging(object sender, CurrentRowChangingEventArgs e) { var h = CurrentRowChanging; if (h != null) h(this, e); }
        protected virtual void OnCurrentRowChanged(object sender, CurrentRowChangedEventArgs e) { var h = CurrentRowChanged; if (h != null) h(this, e); }
        protected virtual void OnCurrentCellChanged(object sender, CurrentCellChangedEventArgs e) { var h = CurrentCellChanged; if (h != null) h(this, e); }
        protected virtual void OnCurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e) { var h = CurrentColumnChanged; if (h != null) h(this, e); }
        protected virtual void OnCustomFiltering(object sender, GridViewCustomFilteringEventArgs e) { var h = CustomFiltering; if (h != null) h(this, e); }
        protected virtual void OnCreateRow(object sender, GridViewCreateRowEventArgs e) { var h = CreateRow; if (h != null) h(this, e); }
        protected virtual void OnRowsChanging(object sender, GridViewCollectionChangingEventArgs args) { var h = RowsChanging; if (h != null) h(this, args); }
        protected virtual void OnRowsChanged(object sender, GridViewCollectionChangedEventArgs e) { var h = RowsChanged; if (h != null) h(this, e); }
        protected virtual void OnDataBindingComplete(object sender, GridViewBindingCompleteEventArgs e) { var h = DataBindingComplete; if (h != null) h(this, e); }
        protected virtual void OnDataError(object sender, GridViewDataErrorEventArgs e) { var h = DataError; if (h != null) h(this, e); }
        protected virtual void OnContextMenuOpening(object sender, ContextMenuOpeningEventArgs e) { var h = ContextMenuOpening; if (h != null) h(this, e); }

        // ---------------- calls from the template ----------------
        internal void RaiseCustomFiltering(GridViewCustomFilteringEventArgs e) { OnCustomFiltering(this, e); }
        internal void RaiseDefaultValuesNeeded(GridViewRowInfo row) { OnDefaultValuesNeeded(this, new GridViewRowEventArgs(row)); }
        internal void RaiseCreateRow(GridViewRowInfo row) { OnCreateRow(this, new GridViewCreateRowEventArgs(row)); }
        internal void RaiseUserAddedRow(GridViewRowInfo row) { OnUserAddedRow(this, new GridViewRowEventArgs(row)); }
        internal void RaiseDataBindingComplete() { OnDataBindingComplete(this, new GridViewBindingCompleteEventArgs(ListChangedType.Reset)); }
        internal void RaiseGroupByChanged() { var h = GroupByChanged; if (h != null) h(this, new GridViewCollectionChangedEventArgs(master, NotifyCollectionChangedAction.Reset, null, null, -1, -1)); }
        internal void RaiseFilterChanged(NotifyCollectionChangedEventArgs e)
        {
            var h = FilterChanged; if (h != null) h(this, new GridViewCollectionChangedEventArgs(master, e.Action, e.NewItems, e.OldItems, e.NewStartingIndex, e.OldStartingIndex));
        }
        internal bool RaiseRowsChanging(NotifyCollectionChangedAction action, GridViewRowInfo row, int index)
        {
            var e = new GridViewCollectionChangingEventArgs(master, action, row == null ? null : new[] { row }, index);
            OnRowsChanging(this, e);
            return !e.Cancel;
        }
        internal void RaiseRowsChanged(NotifyCollectionChangedAction action, GridViewRowInfo row, int newIndex, int oldIndex)
        {
            if (currentRow != null && currentRow != newRow && currentRow.template == null)
            {
                // The current row left the grid: the next row at its place becomes current.
                var view = master.ChildRows;
                currentRow = null;
                int at = Math.Min(Math.Max(oldIndex, 0), view.Count - 1);
                ChangeCurrentRow(at >= 0 ? view[at] : null);
            }
            else if (action == NotifyCollectionChangedAction.Reset && currentRow != null && currentRow != newRow) { var old = currentRow; currentRow = null; OnCurrentRowChanged(this, new CurrentRowChangedEventArgs(old, null)); }
            else if (action == NotifyCollectionChangedAction.Add && currentRow == null && row != null && row.IsVisible && !adding) ChangeCurrentRow(row);
            var list = row == null ? null : new[] { row };
            OnRowsChanged(this, new GridViewCollectionChangedEventArgs(master, action, action == NotifyCollectionChangedAction.Remove ? null : list,
                action == NotifyCollectionChangedAction.Remove ? list : null, newIndex, oldIndex));
            OnTemplateChanged(true);
        }
        internal void OnRowsRemovedOutside()
        {
            if (currentRow != null && currentRow != newRow && currentRow.template == null)
            {
                var view = master.ChildRows;
                currentRow = null;
                ChangeCurrentRow(view.Count > 0 ? view[0] : null);
            }
            OnTemplateChanged(false);
        }
        internal void OnRowsReloaded(GridViewRowInfo previous)
        {
            currentRow = null;
            OnTemplateChanged(true);
            // A reload of the same list keeps the current item current.
            var same = previous == null || previous.DataBoundItem == null ? null : master.Rows.FirstOrDefault(r => Equals(r.DataBoundItem, previous.DataBoundItem));
            if (same != null) { currentRow = same; same.IsSelected = true; SyncViewCurrent(); return; }
            var view = master.ChildRows;
            if (view.Count > 0) ChangeCurrentRow(view[0]);
            else if (previous != null) OnCurrentRowChanged(this, new CurrentRowChangedEventArgs(previous, null));
        }
        internal void OnCellValueChangedInternal(GridViewRowInfo row, GridViewColumn column, object oldValue)
        {
            if (row.template != null && row.index >= 0 && row.index < master.Rows.Count && master.Rows[row.index] == row)
            {
                var e = new GridViewCellEventArgs(row, column, activeEditor);
                OnValueChanged(this, e);
                OnCellValueChanged(this, e);
            }
            if (master.SortDescriptors.Count > 0 || master.FilterDescriptors.Count > 0 || master.GroupDescriptors.Count > 0 || master.EnableCustomFiltering || summaryCount > 0) OnTemplateChanged(false);
            else InvalidateRow(row);
        }

        /// <summary>Marks the view stale; it is rebuilt once the current message is done.</summary>
        internal void OnTemplateChanged(bool structure)
        {
            dirty = true;
            if (structure) columnsDirty = true;
            if (queued || !IsHandleCreated || IsDisposed) return;
            queued = true;
            BeginInvoke((MethodInvoker)RefreshNow);
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); dirty = true; columnsDirty = true; RefreshNow(); }

        // ---------------- view building ----------------
        internal int ViewIndexOf(GridViewRowInfo row) { return row == newRow && showNewRow ? shown.Count : shown.IndexOf(row); }
        GridViewRowInfo RowAt(int viewIndex)
        {
            if (viewIndex >= 0 && viewIndex < shown.Count) return shown[viewIndex];
            if (showNewRow && viewIndex == shown.Count) return NewRowInfo;
            return null;
        }
        GridViewNewRowInfo NewRowInfo { get { if (newRow == null) newRow = new GridViewNewRowInfo(master.ViewInfo); newRow.template = master; return newRow; } }
        int SummaryIndex(int viewIndex) { int i = viewIndex - shown.Count - (showNewRow ? 1 : 0); return i >= 0 && i < summaryCount ? i : -1; }
        GridViewDataColumn ColumnAt(int viewColumn) { return viewColumn >= 0 && viewColumn < View.Columns.Count ? View.Columns[viewColumn].Tag as GridViewDataColumn : null; }
        DataGridViewColumn ViewColumnOf(GridViewColumn c) { foreach (DataGridViewColumn v in View.Columns) if (v.Tag == c) return v; return null; }

        /// <summary>Brings the DataGridView in line with the template: columns, row count and current cell.</summary>
        void RefreshNow()
        {
            queued = false;
            if (!dirty || master.Updating || IsDisposed) return;
            if (inViewEvent > 0) return;   // Guard posts the refresh once the view event ends (re-posting here spun while a handler showed a dialog)
            if (View.IsCurrentCellInEditMode) { try { View.EndEdit(); } catch (InvalidOperationException) { } }
            dirty = false;
            syncing = true;
            try
            {
                if (columnsDirty) BuildColumns();
                columnsDirty = false;
                UpdateColumnLook();
                shown = master.Flatten();
                shownData = master.DataRowsShown();
                showNewRow = master.AllowAddNewRow && master.AllowEditRow && !master.ReadOnly;
                // Only the bottom summary rows are shown; SummaryRowsTop is kept by the template
                // but never drawn, unlike Telerik, which shows top summary rows above the data.
                summaryCount = master.SummaryRowsBottom.Count;
                View.RowHeadersVisible = master.ShowRowHeaderColumn;
                View.ColumnHeadersVisible = master.ShowColumnHeaders;
                View.SelectionMode = master.SelectionMode == GridViewSelectionMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
                View.AlternatingRowsDefaultCellStyle.BackColor = master.EnableAlternatingRowColor ? Color.FromArgb(240, 244, 250) : Color.Empty;
                View.AllowUserToResizeColumns = master.AllowColumnResize;
                // Column dragging stays off whatever AllowColumnReorder holds, unlike Telerik,
                // where users can reorder columns by dragging their headers when that property is
                // true.
                View.AllowUserToOrderColumns = false;
                View.AutoSizeRowsMode = AutoSizeRows ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None;
                int count = shown.Count + (showNewRow ? 1 : 0) + summaryCount;
                if (View.Columns.Count > 0)
                {
                    int first = View.FirstDisplayedScrollingRowIndex;
                    if (View.RowCount != count || rowsStale) { View.RowCount = 0; View.RowCount = count; }
                    rowsStale = false;
                    for (int i = 0; i < summaryCount; i++)
                    {
                        var r = View.Rows[shown.Count + (showNewRow ? 1 : 0) + i];
                        r.ReadOnly = true;
                        r.DefaultCellStyle.Font = new Font(Font, FontStyle.Bold);
                        r.DefaultCellStyle.BackColor = Color.FromArgb(230, 230, 230);
                    }
                    if (first > 0 && first < count) { try { View.FirstDisplayedScrollingRowIndex = first; } catch (InvalidOperationException) { } }
                }
                // A filter that hides the current row moves the current row to the first row shown.
                if (currentRow != null && currentRow != newRow && currentRow.template != null && !shownData.Contains(currentRow) && master.FilterDescriptors.Count + (master.EnableCustomFiltering ? 1 : 0) > 0)
                    ChangeCurrentRow(shownData.FirstOrDefault());
                SyncViewCurrentNow();
                View.Invalidate();
            }
            finally { syncing = false; }
        }

        void BuildColumns()
        {
            var want = master.Columns.Where(c => c.IsVisible).ToList();
            if (want.Count == View.Columns.Count && want.Select((c, i) => View.Columns[i].Tag == c && KindMatches(View.Columns[i], c)).All(b => b)) return;
            var vh = ViewColumnsChanged;
            if (vh != null) BeginInvoke((MethodInvoker)(() => vh(this, new GridViewCollectionChangedEventArgs(master, NotifyCollectionChangedAction.Reset, null, null, -1, -1))));
            View.Columns.Clear();
            foreach (var c in master.Columns)
            {
                if (!c.IsVisible) continue;
                DataGridViewColumn v;
                if (c is GridViewCheckBoxColumn) v = new DataGridViewCheckBoxColumn { ThreeState = false };
                else if (c is GridViewImageColumn) v = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom, DefaultCellStyle = { NullValue = null } };
                else if (c is GridViewCommandColumn) v = new DataGridViewButtonColumn { Text = ((GridViewCommandColumn)c).DefaultText, UseColumnTextForButtonValue = ((GridViewCommandColumn)c).UseDefaultText };
                else v = new DataGridViewTextBoxColumn { ValueType = typeof(string) };
                v.Tag = c;
                v.SortMode = DataGridViewColumnSortMode.Programmatic;
                View.Columns.Add(v);
            }
        }

        static bool KindMatches(DataGridViewColumn v, GridViewDataColumn c)
        {
            if (c is GridViewCheckBoxColumn) return v is DataGridViewCheckBoxColumn;
            if (c is GridViewImageColumn) return v is DataGridViewImageColumn;
            if (c is GridViewCommandColumn) return v is DataGridViewButtonColumn;
            return v is DataGridViewTextBoxColumn;
        }

        void UpdateColumnLook()
        {
            bool fill = master.AutoSizeColumnsMode == GridViewAutoSizeColumnsMode.Fill;
            foreach (DataGridViewColumn v in View.Columns)
            {
                var c = (GridViewDataColumn)v.Tag;
                v.HeaderText = c.HeaderText;
                v.Name = c.Name;
                v.ReadOnly = c.ReadOnly;
                v.AutoSizeMode = fill ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.NotSet;
                if (fill) v.FillWeight = Math.Max(1, c.FillWeight);
                else v.Width = Math.Max(c.MinWidth, Math.Max(5, c.Width));
                v.MinimumWidth = Math.Max(5, c.MinWidth);
                v.DefaultCellStyle.Alignment = Align(c.TextAlignment);
                v.DefaultCellStyle.WrapMode = c.WrapText ? DataGridViewTriState.True : DataGridViewTriState.False;
                v.HeaderCell.Style.Alignment = Align(c.HeaderTextAlignment);
                var tb = v as DataGridViewTextBoxColumn;
                var tc = c as GridViewTextBoxColumn;
                if (tb != null && tc != null && tc.MaxLength > 0) tb.MaxInputLength = tc.MaxLength;
                var s = c.SortOrder;
                v.HeaderCell.SortGlyphDirection = s == RadSortOrder.Ascending ? SortOrder.Ascending : s == RadSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
            }
        }

        static DataGridViewContentAlignment Align(ContentAlignment a)
        {
            switch (a)
            {
                case ContentAlignment.TopLeft: return DataGridViewContentAlignment.TopLeft;
                case ContentAlignment.TopCenter: return DataGridViewContentAlignment.TopCenter;
                case ContentAlignment.TopRight: return DataGridViewContentAlignment.TopRight;
                case ContentAlignment.MiddleCenter: return DataGridViewContentAlignment.MiddleCenter;
                case ContentAlignment.MiddleRight: return DataGridViewContentAlignment.MiddleRight;
                case ContentAlignment.BottomLeft: return DataGridViewContentAlignment.BottomLeft;
                case ContentAlignment.BottomCenter: return DataGridViewContentAlignment.BottomCenter;
                case ContentAlignment.BottomRight: return DataGridViewContentAlignment.BottomRight;
                default: return DataGridViewContentAlignment.MiddleLeft;
            }
        }

        void SyncViewCurrent()
        {
            if (syncing || inViewEvent > 0 || dirty) { if (IsHandleCreated && !IsDisposed) { dirty = true; OnTemplateChanged(false); } return; }
            bool was = syncing; syncing = true;
            try { SyncViewCurrentNow(); } finally { syncing = was; }
        }

        void SyncViewCurrentNow()
        {
            int r = currentRow == null ? -1 : ViewIndexOf(currentRow);
            if (r < 0 || View.Columns.Count == 0) { if (View.CurrentCell != null && currentRow == null) { try { View.CurrentCell = null; } catch (InvalidOperationException) { } } return; }
            var vc = currentColumn == null ? null : ViewColumnOf(currentColumn);
            int c = vc != null ? vc.Index : (View.CurrentCell != null ? View.CurrentCell.ColumnIndex : FirstVisibleViewColumn());
            if (c < 0 || r >= View.RowCount) return;
            try { if (View.CurrentCell == null || View.CurrentCell.RowIndex != r || View.CurrentCell.ColumnIndex != c) View.CurrentCell = View[c, r]; }
            catch (InvalidOperationException) { }
        }
        int FirstVisibleViewColumn() { foreach (DataGridViewColumn v in View.Columns) if (v.Visible) return v.Index; return -1; }

        internal void InvalidateRow(GridViewRowInfo row)
        {
            int i = ViewIndexOf(row);
            if (i >= 0 && i < View.RowCount && !dirty) View.InvalidateRow(i);
        }

        internal void EnsureVisible(GridViewRowInfo row, GridViewColumn column)
        {
            RefreshNow();
            int i = ViewIndexOf(row);
            if (i < 0 || i >= View.RowCount) return;
            try { if (!View.Rows[i].Displayed) View.FirstDisplayedScrollingRowIndex = i; } catch (InvalidOperationException) { }
        }

        /// <summary>Group rows are drawn as one band with their header; rows that the row layout merges get their anchor text across the band.</summary>
        void PaintRow(DataGridViewRowPostPaintEventArgs e)
        {
            var row = RowAt(e.RowIndex);
            if (row == null) return;
            var g = row as GridViewGroupRowInfo;
            bool rtl = View.RightToLeft == RightToLeft.Yes;
            var flags = TextFormatFlags.VerticalCenter | (rtl ? TextFormatFlags.Right | TextFormatFlags.RightToLeft : TextFormatFlags.Left);
            if (g != null)
            {
                var band = Span(View.Columns.Cast<DataGridViewColumn>(), e.RowBounds);
                using (var b = new SolidBrush(Color.FromArgb(232, 236, 242))) e.Graphics.FillRectangle(b, band);
                string text = (g.IsExpanded ? "\u25BE " : "\u25B8 ") + g.HeaderText;
                TextRenderer.DrawText(e.Graphics, text, new Font(View.Font, FontStyle.Bold), band, View.ForeColor, flags | TextFormatFlags.SingleLine);
                return;
            }
            var layout = tableElement.ViewElement.RowLayout;
            if (viewDefinition == null || layout.GetType() == typeof(TableViewRowLayout)) return;
            layout.Attach(this);
            // The row layout places each cell; in a merged row one cell takes the place of several and the others get none.
            var client = new RectangleF(0, 0, e.RowBounds.Width, e.RowBounds.Height);
            var placed = new List<KeyValuePair<GridViewDataColumn, RectangleF>>();
            bool merged = false;
            foreach (var c in layout.ScrollableColumns.OfType<GridViewDataColumn>())
            {
                object v = row.GetValue(c);
                var info = layout.Layout.GetArrangeInfo(c);
                if (info == null) continue;
                var r = layout.ArrangeCell(client, new GridDataCellElement(this, row, c, v, c.FormatValue(v), new GridRowElement(this, row)));
                if (Math.Abs(r.X - info.OffsetX) > 0.5f || Math.Abs(r.Width - c.Width) > 0.5f) merged = true;
                placed.Add(new KeyValuePair<GridViewDataColumn, RectangleF>(c, r));
            }
            if (!merged || placed.Count == 0) return;
            var anchor = placed.OrderByDescending(p => p.Value.Width).First();
            // The anchor covers the columns whose own places start inside its place.
            var covered = placed.Where(p => { var i = layout.Layout.GetArrangeInfo(p.Key); return i != null && i.OffsetX >= anchor.Value.X - 0.5f && i.OffsetX < anchor.Value.Right - 0.5f; })
                .Select(p => ViewColumnOf(p.Key)).Where(v => v != null);
            var rect = Span(covered, e.RowBounds);
            if (rect.Width <= 0) return;
            var col = anchor.Key;
            object value = row.GetValue(col);
            var el = new GridDataCellElement(this, row, col, value, col.FormatValue(value), new GridRowElement(this, row));
            OnCellFormatting(this, new CellFormattingEventArgs(el));
            OnViewCellFormatting(this, new CellFormattingEventArgs(el));
            Color back = row.IsSelected ? View.DefaultCellStyle.SelectionBackColor : (!el.BackColor.IsEmpty ? el.BackColor : View.DefaultCellStyle.BackColor);
            Color fore = row.IsSelected ? View.DefaultCellStyle.SelectionForeColor : (!el.ForeColor.IsEmpty ? el.ForeColor : View.DefaultCellStyle.ForeColor);
            using (var b = new SolidBrush(back)) e.Graphics.FillRectangle(b, rect);
            TextRenderer.DrawText(e.Graphics, el.Text, el.Font ?? View.Font, rect, fore,
                flags | TextFormatFlags.EndEllipsis | (el.TextWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine));
        }

        /// <summary>The part of a row that the given columns take on screen now.</summary>
        Rectangle Span(IEnumerable<DataGridViewColumn> cols, Rectangle rowBounds)
        {
            Rectangle r = Rectangle.Empty;
            foreach (var c in cols)
            {
                if (!c.Visible) continue;
                var d = View.GetColumnDisplayRectangle(c.Index, false);
                if (d.Width <= 0) continue;
                r = r.IsEmpty ? d : Rectangle.Union(r, d);
            }
            return r.IsEmpty ? Rectangle.Empty : new Rectangle(r.X, rowBounds.Y, r.Width - 1, rowBounds.Height - 1);
        }

        /// <summary>Column offsets from the row start, in column order, with the widths shown.</summary>
        internal float OffsetOf(GridViewColumn column)
        {
            float x = 0;
            foreach (DataGridViewColumn v in View.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex))
            {
                if (!v.Visible) continue;
                if (v.Tag == column) return x;
                x += v.Width;
            }
            return -1;
        }

        protected override RadElement HitTest(Point p)
        {
            var hit = View.HitTest(p.X, p.Y);
            var row = RowAt(hit.RowIndex);
            var col = ColumnAt(hit.ColumnIndex);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader && col != null) return new GridHeaderCellElement(this, col);
            if (row != null && col != null) { object v = row.GetValue(col); return new GridDataCellElement(this, row, col, v, col.FormatValue(v), null); }
            return null;
        }

        // ---------------- DataGridView events ----------------
        void Hook()
        {
            View.CellValueNeeded += (s, e) => e.Value = ValueForView(e.RowIndex, e.ColumnIndex);
            View.CellValuePushed += (s, e) => Guard(() => PushValue(e.RowIndex, e.ColumnIndex, e.Value));
            View.CellFormatting += (s, e) => Guard(() => FormatCell(e));
            View.CurrentCellChanged += (s, e) => { if (!syncing) Guard(ViewCurrentCellChanged); };
            View.CellBeginEdit += (s, e) => { if (!syncing) Guard(() => ViewBeginEdit(e)); };
            View.CellEndEdit += (s, e) => Guard(() =>
            {
                var row = RowAt(e.RowIndex); var col = ColumnAt(e.ColumnIndex);
                activeEditor = null;
                if (row != null && col != null && !syncing) OnCellEndEdit(this, new GridViewCellEventArgs(row, col, null));
            });
            View.CellValidating += (s, e) => { if (!syncing) Guard(() => ViewCellValidating(e)); };
            View.CellValidated += (s, e) => { if (!syncing) Guard(() => { var r = RowAt(e.RowIndex); var c = ColumnAt(e.ColumnIndex); if (r != null && c != null) OnCellValidated(this, new CellValidatedEventArgs(r, c, r.GetValue(c))); }); };
            View.RowValidating += (s, e) => { if (!syncing) Guard(() => { var r = RowAt(e.RowIndex); if (r != null && r != newRow) { var a = new RowValidatingEventArgs(r); OnRowValidating(this, a); e.Cancel = a.Cancel; } }); };
            View.RowPostPaint += (s, e) => Guard(() => PaintRow(e));
            View.CellPainting += (s, e) =>
            {
                // Summary rows show no check boxes, images or buttons.
                if (e.RowIndex < 0 || SummaryIndex(e.RowIndex) < 0 || e.ColumnIndex < 0 || View.Columns[e.ColumnIndex] is DataGridViewTextBoxColumn) return;
                e.PaintBackground(e.CellBounds, false);
                e.Handled = true;
            };
            View.CellClick += (s, e) => Guard(() => { var g = RowAt(e.RowIndex) as GridViewGroupRowInfo; if (g != null) g.IsExpanded = !g.IsExpanded; });
            View.CellClick += (s, e) => Guard(() => { var r = RowAt(e.RowIndex); var c = ColumnAt(e.ColumnIndex); if (r != null && c != null) OnCellClick(this, new GridViewCellEventArgs(r, c, null)); });
            View.CellDoubleClick += (s, e) => Guard(() => { var r = RowAt(e.RowIndex); var c = ColumnAt(e.ColumnIndex); if (r != null && c != null && r != newRow) OnCellDoubleClick(this, new GridViewCellEventArgs(r, c, null)); });
            View.CellContentClick += (s, e) => Guard(() => { var r = RowAt(e.RowIndex); var c = ColumnAt(e.ColumnIndex) as GridViewCommandColumn; if (r != null && c != null) RaiseCommandCellClick(r, c); });
            View.ColumnHeaderMouseClick += (s, e) => { if (e.Button == MouseButtons.Left) SortBy(ColumnAt(e.ColumnIndex)); };
            View.CurrentCellDirtyStateChanged += (s, e) => { if (View.IsCurrentCellDirty && View.CurrentCell is DataGridViewCheckBoxCell) View.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            View.DataError += (s, e) => { e.ThrowException = false; var a = new GridViewDataErrorEventArgs(e.Exception, e.ColumnIndex, e.RowIndex, e.Context); OnDataError(this, a); };
            View.EditingControlShowing += (s, e) => { MakeEditor(e.Control); Guard(InitEditor); };
            View.SelectionChanged += (s, e) =>
            {
                if (syncing || !master.MultiSelect) return;
                foreach (DataGridViewRow vr in View.Rows) { var r = RowAt(vr.Index); if (r != null && r != newRow && vr.Index < shown.Count && r.IsSelected != vr.Selected) r.IsSelected = vr.Selected; }
                var h = SelectionChanged; if (h != null) h(this, EventArgs.Empty);
            };
            View.KeyDown += (s, e) =>
            {
                bool seen = e.KeyCode == Keys.Enter && View.EnterRaised;
                View.EnterRaised = false;
                if (!seen) OnKeyDown(e);
                if (!e.Handled) Guard(() => ViewKeyDown(e));
            };
            View.KeyUp += (s, e) => OnKeyUp(e);
            View.KeyPress += (s, e) => OnKeyPress(e);
            View.PreviewKeyDown += (s, e) => OnPreviewKeyDown(e);
            View.MouseDown += (s, e) => { OnMouseDown(e); if (e.Button == MouseButtons.Right) ShowContextMenu(e.Location); };
            View.MouseUp += (s, e) => OnMouseUp(e);
            View.MouseClick += (s, e) => OnMouseClick(e);
            View.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            View.MouseMove += (s, e) => OnMouseMove(e);
            View.Click += (s, e) => OnClick(e);
            View.DoubleClick += (s, e) => OnDoubleClick(e);
            View.LostFocus += (s, e) => OnLostFocus(e);
            View.Scroll += (s, e) => OnScroll(e);
            View.ColumnWidthChanged += (s, e) =>
            {
                var c = ColumnAt(e.Column.Index);
                if (c == null) return;
                c.SetWidthSilently(e.Column.Width);
                if (!syncing) { var h = ColumnWidthChanged; if (h != null) h(this, new ColumnWidthChangedEventArgs(c)); }
            };
        }

        protected virtual void OnScroll(ScrollEventArgs e) { }
        internal void RaiseKeyDown(KeyEventArgs e) { OnKeyDown(e); }
        internal bool PreviewKey(ref Message m) { return ProcessKeyPreview(ref m); }
        /// <summary>Focus given to the grid goes on to its table. Mono raises the grid's Enter again for that move (a loop for
        /// an Enter handler that selects the grid); the grid was entered already.</summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); if (!View.Focused && View.CanFocus) { passingFocus = true; try { View.Focus(); } finally { passingFocus = false; } } }
        bool passingFocus;
        protected override void OnEnter(EventArgs e) { if (!passingFocus) base.OnEnter(e); }
        internal bool EnterMovesToNextCell(int viewRow)
        {
            return RowAt(viewRow) == newRow && newRow != null ? NewRowEnterKeyMode == RadGridViewNewRowEnterKeyMode.EnterMovesToNextCell : EnterKeyMode == RadGridViewEnterKeyMode.EnterMovesToNextCell;
        }
        public event GridViewCellEventHandler CommandCellClick;
        void RaiseCommandCellClick(GridViewRowInfo r, GridViewCommandColumn c) { var h = CommandCellClick; if (h != null) h(this, new GridViewCellEventArgs(r, c, null)); }

        /// <summary>Runs a handler for a DataGridView event, so changes made by callers inside it are put off until it returns.</summary>
        void Guard(Action a)
        {
            inViewEvent++;
            try { a(); }
            finally { inViewEvent--; if (inViewEvent == 0 && dirty && !queued && IsHandleCreated) { queued = true; BeginInvoke((MethodInvoker)RefreshNow); } }
        }

        object ValueForView(int rowIndex, int colIndex)
        {
            var col = ColumnAt(colIndex);
            if (col == null) return null;
            int si = SummaryIndex(rowIndex);
            if (si >= 0)
            {
                if (col is GridViewCheckBoxColumn || col is GridViewImageColumn || col is GridViewCommandColumn) return null;
                var item = master.SummaryRowsBottom[si].FirstOrDefault(x => string.Equals(x.Name, col.Name, StringComparison.OrdinalIgnoreCase));
                return item == null ? null : item.Text(master, shownData);
            }
            var row = RowAt(rowIndex);
            if (row == null || row is GridViewGroupRowInfo) return null;
            object v = row.GetValue(col);
            if (col is GridViewCheckBoxColumn) { try { return v != null && Convert.ToBoolean(v); } catch { return false; } }
            if (col is GridViewImageColumn)
            {
                var bytes = v as byte[];
                if (bytes != null) { try { return Image.FromStream(new System.IO.MemoryStream(bytes)); } catch (ArgumentException) { return null; } }
                return v as Image;
            }
            if (col is GridViewCommandColumn) return v == null ? ((GridViewCommandColumn)col).DefaultText : Convert.ToString(v);
            return v;
        }

        void PushValue(int rowIndex, int colIndex, object value)
        {
            var row = RowAt(rowIndex); var col = ColumnAt(colIndex);
            if (row == null || col == null) return;
            object v;
            try { v = col.ParseValue(value); }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                OnDataError(this, new GridViewDataErrorEventArgs(ex, colIndex, rowIndex, DataGridViewDataErrorContexts.Parsing));
                return;
            }
            if (row == newRow)
            {
                var args = new GridViewRowCancelEventArgs(row);
                OnUserAddingRow(this, args);
                if (args.Cancel) return;
                row = master.AddNewRow(true);
                if (row.template == null) return;
            }
            row.SetValue(col, v);
        }

        void FormatCell(DataGridViewCellFormattingEventArgs e)
        {
            var col = ColumnAt(e.ColumnIndex);
            var row = RowAt(e.RowIndex);
            if (col == null || row == null || row is GridViewGroupRowInfo) return;
            object v = row.GetValue(col);
            bool textual = View.Columns[e.ColumnIndex] is DataGridViewTextBoxColumn;
            string text = textual ? col.FormatValue(v) : Convert.ToString(v);
            var rowEl = new GridRowElement(this, row);
            OnRowFormatting(this, new RowFormattingEventArgs(rowEl));
            var cell = new GridDataCellElement(this, row, col, v, text, rowEl);
            OnCellFormatting(this, new CellFormattingEventArgs(cell));
            OnViewCellFormatting(this, new CellFormattingEventArgs(cell));
            var style = row.IsAttached ? row.Cells[col].Style : null;
            Color fore = Pick(cell.ForeColor, rowEl.ForeColor, style == null ? Color.Empty : style.ForeColor);
            Color back = Pick(cell.IsSet(VisualElement.BackColorProperty) ? cell.BackColor : Color.Empty,
                rowEl.IsSet(VisualElement.BackColorProperty) ? rowEl.BackColor : Color.Empty, style == null ? Color.Empty : style.BackColor);
            Font font = cell.Font ?? rowEl.Font ?? (style == null ? null : style.Font);
            foreach (var c in master.Columns)
                foreach (var cf in c.ConditionalFormattingObjectList)
                {
                    if (!cf.Enabled || (!cf.ApplyToRow && c != col) || !cf.Evaluate(row.GetValue(c))) continue;
                    if (c == col) { if (!cf.CellBackColor.IsEmpty) back = cf.CellBackColor; if (!cf.CellForeColor.IsEmpty) fore = cf.CellForeColor; if (cf.CellFont != null) font = cf.CellFont; }
                    if (cf.ApplyToRow) { if (!cf.RowBackColor.IsEmpty) back = cf.RowBackColor; if (!cf.RowForeColor.IsEmpty) fore = cf.RowForeColor; if (cf.RowFont != null) font = cf.RowFont; }
                }
            if (!fore.IsEmpty) e.CellStyle.ForeColor = fore;
            if (!back.IsEmpty) { e.CellStyle.BackColor = back; }
            if (font != null) e.CellStyle.Font = font;
            if (cell.IsSet(LightVisualElement.TextAlignmentProperty)) e.CellStyle.Alignment = Align(cell.TextAlignment);
            if (textual)
            {
                e.Value = cell.Visibility == ElementVisibility.Visible ? cell.Text : "";
                e.FormattingApplied = true;
            }
        }
        static Color Pick(params Color[] colors) { foreach (var c in colors) if (!c.IsEmpty) return c; return Color.Empty; }

        void ViewCurrentCellChanged()
        {
            var cell = View.CurrentCell;
            if (cell == null) return;
            var row = RowAt(cell.RowIndex);
            var col = ColumnAt(cell.ColumnIndex);
            if (row == null) return;
            if (row != currentRow && !ChangeCurrentRow(row)) { OnTemplateChanged(false); return; }
            if (col != null && col != currentColumn)
            {
                var oldCell = CellOf(currentRow, currentColumn);
                var old = currentColumn;
                currentColumn = col;
                OnCurrentColumnChanged(this, new CurrentColumnChangedEventArgs(old, col));
                OnCurrentCellChanged(this, new CurrentCellChangedEventArgs(oldCell, CellOf(currentRow, col)));
            }
        }

        void ViewBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            var row = RowAt(e.RowIndex); var col = ColumnAt(e.ColumnIndex);
            if (row == null || col == null || row is GridViewGroupRowInfo || col.ReadOnly || !master.AllowEditRow || !row.AllowEdit || (row.IsAttached && row.Cells[col].ReadOnly)) { e.Cancel = true; return; }
            var a = new GridViewCellCancelEventArgs(row, col, null);
            OnCellBeginEdit(this, a);
            e.Cancel = a.Cancel;
        }

        void ViewCellValidating(DataGridViewCellValidatingEventArgs e)
        {
            var row = RowAt(e.RowIndex); var col = ColumnAt(e.ColumnIndex);
            if (row == null || col == null) return;
            object old = row.GetValue(col);
            object value = old;
            if (View.IsCurrentCellInEditMode) { try { value = col.ParseValue(e.FormattedValue); } catch (Exception) { value = e.FormattedValue; } }
            var a = new CellValidatingEventArgs(row, col, value, old, activeEditor);
            OnCellValidating(this, a);
            e.Cancel = a.Cancel;
        }

        void MakeEditor(Control c)
        {
            var col = currentColumn;
            if (col is GridViewDecimalColumn)
            {
                var d = (GridViewDecimalColumn)col;
                var ed = new GridSpinEditor(c);
                var el = (GridSpinEditorElement)ed.EditorElement;
                el.DecimalPlaces = d.DecimalPlaces; el.ThousandsSeparator = d.ThousandsSeparator; el.MinValue = d.Minimum; el.MaxValue = d.Maximum;
                activeEditor = ed;
            }
            else if (col is GridViewMaskBoxColumn) activeEditor = new RadMaskedEditBoxEditor(c);
            else if (col is GridViewComboBoxColumn && c is TextBox)
            {
                // The list's display texts are offered while typing.
                var tb = (TextBox)c;
                var source = new AutoCompleteStringCollection();
                source.AddRange(((GridViewComboBoxColumn)col).DisplayTexts().ToArray());
                try { tb.AutoCompleteCustomSource = source; tb.AutoCompleteSource = AutoCompleteSource.CustomSource; tb.AutoCompleteMode = AutoCompleteMode.SuggestAppend; }
                catch (NotImplementedException) { }
                activeEditor = new RadTextBoxEditor(c);
            }
            else if (col is GridViewDateTimeColumn) activeEditor = new RadDateTimeEditor(c);
            else activeEditor = new RadTextBoxEditor(c);
        }

        /// <summary>A text or number editor opens on the cell's value, not on the text the formatting events showed; then CellEditorInitialized.</summary>
        void InitEditor()
        {
            if (currentRow == null || currentColumn == null) return;
            if (activeEditor is RadTextBoxEditor || activeEditor is GridSpinEditor)
                ((BaseGridEditor)activeEditor).Value = currentRow.GetValue(currentColumn);
            OnCellEditorInitialized(this, new GridViewCellEventArgs(currentRow, currentColumn, activeEditor));
        }
        protected virtual void OnCellEditorInitialized(object sender, GridViewCellEventArgs e) { var h = CellEditorInitialized; if (h != null) h(this, e); }

        void ViewKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && !View.IsCurrentCellInEditMode && master.AllowDeleteRow && !master.ReadOnly && currentRow != null && currentRow.IsAttached && currentRow != newRow)
            {
                var row = currentRow;
                var a = new GridViewRowCancelEventArgs(row);
                OnUserDeletingRow(this, a);
                if (a.Cancel) return;
                master.Rows.Remove(row);
                OnUserDeletedRow(this, new GridViewRowEventArgs(row));
                e.Handled = true;
            }
        }

        /// <summary>Sorts by a column on a header click: ascending, then descending, then unsorted.</summary>
        void SortBy(GridViewDataColumn col)
        {
            if (col == null || !master.EnableSorting || !col.AllowSort) return;
            var s = col.SortOrder;
            master.SortDescriptors.Clear();
            if (s == RadSortOrder.None) master.SortDescriptors.Add(col.Name, ListSortDirection.Ascending);
            else if (s == RadSortOrder.Ascending) master.SortDescriptors.Add(col.Name, ListSortDirection.Descending);
            var h = SortChanged; if (h != null) h(this, new GridViewCollectionChangedEventArgs(master, NotifyCollectionChangedAction.Reset, null, null, -1, -1));
        }

        void ShowContextMenu(Point p)
        {
            var hit = View.HitTest(p.X, p.Y);
            var row = RowAt(hit.RowIndex); var col = ColumnAt(hit.ColumnIndex);
            if (row == null || col == null || !master.AllowCellContextMenu) return;
            // The menu starts empty and is shown only if a ContextMenuOpening handler adds items,
            // whereas Telerik hands handlers its default cell menu already filled with commands
            // such as copy and delete.
            var menu = new RadDropDownMenu();
            object v = row.GetValue(col);
            var a = new ContextMenuOpeningEventArgs(new GridDataCellElement(this, row, col, v, col.FormatValue(v), null), menu);
            OnContextMenuOpening(this, a);
            if (a.Cancel || a.ContextMenu == null || a.ContextMenu.Items.Count == 0) return;
            a.ContextMenu.Show(View, p);
        }
    }
}
