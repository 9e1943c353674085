// Part of a working replacement for Telerik's WinForms controls: the grid's event arguments and handlers.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.UI
{
    public class GridViewCellEventArgsBase : EventArgs
    {
        public GridViewCellEventArgsBase(GridViewRowInfo row, GridViewColumn column) { Row = row; Column = column; }
        public GridViewRowInfo Row { get; private set; }
        public GridViewColumn Column { get; private set; }
        public int RowIndex { get { return Row == null ? -1 : Row.Index; } }
        public int ColumnIndex { get { return Column == null ? -1 : Column.Index; } }
    }

    public class GridViewCellEventArgs : GridViewCellEventArgsBase
    {
        public GridViewCellEventArgs(GridViewRowInfo row, GridViewColumn column, IInputEditor editor) : base(row, column) { ActiveEditor = editor; }
        public IInputEditor ActiveEditor { get; private set; }
        public object Value { get { return Row == null || Column == null ? null : Row.GetValue(Column); } }
        public GridViewCellInfo CellElement { get { return Row == null || Column == null ? null : Row.Cells[Column]; } }
    }
    public delegate void GridViewCellEventHandler(object sender, GridViewCellEventArgs e);

    public class GridViewCellCancelEventArgs : GridViewCellEventArgs
    {
        public GridViewCellCancelEventArgs(GridViewRowInfo row, GridViewColumn column, IInputEditor editor) : base(row, column, editor) { }
        public bool Cancel { get; set; }
    }
    public delegate void GridViewCellCancelEventHandler(object sender, GridViewCellCancelEventArgs e);

    public class CellValidatingEventArgs : GridViewCellCancelEventArgs
    {
        public CellValidatingEventArgs(GridViewRowInfo row, GridViewColumn column, object value, object oldValue, IInputEditor editor) : base(row, column, editor) { Value = value; OldValue = oldValue; }
        public new object Value { get; set; }
        public object OldValue { get; private set; }
    }
    public delegate void CellValidatingEventHandler(object sender, CellValidatingEventArgs e);

    public class CellValidatedEventArgs : GridViewCellEventArgs
    {
        public CellValidatedEventArgs(GridViewRowInfo row, GridViewColumn column, object value) : base(row, column, null) { Value = value; }
        public new object Value { get; private set; }
    }
    public delegate void CellValidatedEventHandler(object sender, CellValidatedEventArgs e);

    public class GridViewRowEventArgs : EventArgs
    {
        public GridViewRowEventArgs(GridViewRowInfo row) { Row = row; Rows = new[] { row }; }
        public GridViewRowInfo Row { get; private set; }
        public GridViewRowInfo[] Rows { get; private set; }
    }
    public delegate void GridViewRowEventHandler(object sender, GridViewRowEventArgs e);

    public class GridViewRowCancelEventArgs : CancelEventArgs
    {
        public GridViewRowCancelEventArgs(GridViewRowInfo row) { Rows = new[] { row }; }
        public GridViewRowInfo[] Rows { get; private set; }
        public GridViewRowInfo Row { get { return Rows.Length > 0 ? Rows[0] : null; } }
    }
    public delegate void GridViewRowCancelEventHandler(object sender, GridViewRowCancelEventArgs e);

    public class RowValidatingEventArgs : CancelEventArgs
    {
        public RowValidatingEventArgs(GridViewRowInfo row) { Row = row; }
        public GridViewRowInfo Row { get; private set; }
    }
    public delegate void RowValidatingEventHandler(object sender, RowValidatingEventArgs e);

    public class CurrentRowChangingEventArgs : CancelEventArgs
    {
        public CurrentRowChangingEventArgs(GridViewRowInfo current, GridViewRowInfo next) { CurrentRow = current; NewRow = next; }
        public GridViewRowInfo CurrentRow { get; private set; }
        public GridViewRowInfo NewRow { get; private set; }
    }
    public delegate void CurrentRowChangingEventHandler(object sender, CurrentRowChangingEventArgs e);

    public class CurrentRowChangedEventArgs : EventArgs
    {
        public CurrentRowChangedEventArgs(GridViewRowInfo oldRow, GridViewRowInfo current) { OldRow = oldRow; CurrentRow = current; }
        public GridViewRowInfo OldRow { get; private set; }
        public GridViewRowInfo CurrentRow { get; private set; }
    }
    public delegate void CurrentRowChangedEventHandler(object sender, CurrentRowChangedEventArgs e);

    public class CurrentCellChangedEventArgs : EventArgs
    {
        public CurrentCellChangedEventArgs(GridViewCellInfo current, GridViewCellInfo next) { CurrentCell = current; NewCell = next; }
        public GridViewCellInfo CurrentCell { get; private set; }
        public GridViewCellInfo NewCell { get; private set; }
    }
    public delegate void CurrentCellChangedEventHandler(object sender, CurrentCellChangedEventArgs e);

    public class CurrentColumnChangedEventArgs : EventArgs
    {
        public CurrentColumnChangedEventArgs(GridViewColumn oldColumn, GridViewColumn newColumn) { OldColumn = oldColumn; NewColumn = newColumn; }
        public GridViewColumn OldColumn { get; private set; }
        public GridViewColumn NewColumn { get; private set; }
    }
    public delegate void CurrentColumnChangedEventHandler(object sender, CurrentColumnChangedEventArgs e);

    public class CellFormattingEventArgs : EventArgs
    {
        public CellFormattingEventArgs(GridCellElement cell) { CellElement = cell; }
        public GridCellElement CellElement { get; private set; }
        public GridViewRowInfo Row { get { return CellElement.RowInfo; } }
        public GridViewColumn Column { get { return CellElement.ColumnInfo; } }
        public int RowIndex { get { return Row == null ? -1 : Row.Index; } }
        public int ColumnIndex { get { return Column == null ? -1 : Column.Index; } }
    }
    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);

    public class RowFormattingEventArgs : EventArgs
    {
        public RowFormattingEventArgs(GridRowElement row) { RowElement = row; }
        public GridRowElement RowElement { get; private set; }
    }
    public delegate void RowFormattingEventHandler(object sender, RowFormattingEventArgs e);

    public class GridViewCustomFilteringEventArgs : EventArgs
    {
        public GridViewCustomFilteringEventArgs(GridViewRowInfo row, bool visible) { Row = row; Visible = visible; }
        public GridViewRowInfo Row { get; private set; }
        public bool Visible { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void GridViewCustomFilteringEventHandler(object sender, GridViewCustomFilteringEventArgs e);

    public class GridViewCreateRowEventArgs : EventArgs
    {
        public GridViewCreateRowEventArgs(GridViewRowInfo row) { RowInfo = row; }
        public GridViewRowInfo RowInfo { get; private set; }
        public GridRowElement RowElement { get; set; }
        public Type RowType { get; set; }
    }
    public delegate void GridViewCreateRowEventHandler(object sender, GridViewCreateRowEventArgs e);

    public class GridViewCollectionChangingEventArgs : CancelEventArgs
    {
        public GridViewCollectionChangingEventArgs(GridViewTemplate template, NotifyCollectionChangedAction action, IList newItems, int index)
        { GridViewTemplate = template; Action = action; NewItems = newItems; NewStartingIndex = index; }
        public GridViewTemplate GridViewTemplate { get; private set; }
        public NotifyCollectionChangedAction Action { get; private set; }
        public IList NewItems { get; private set; }
        public int NewStartingIndex { get; private set; }
    }
    public delegate void GridViewCollectionChangingEventHandler(object sender, GridViewCollectionChangingEventArgs e);

    public class GridViewCollectionChangedEventArgs : NotifyCollectionChangedEventArgs
    {
        public GridViewCollectionChangedEventArgs(GridViewTemplate template, NotifyCollectionChangedAction action, IList newItems, IList oldItems, int newIndex, int oldIndex)
            : base(action, newItems, oldItems, newIndex, oldIndex) { GridViewTemplate = template; }
        public GridViewTemplate GridViewTemplate { get; private set; }
    }
    public delegate void GridViewCollectionChangedEventHandler(object sender, GridViewCollectionChangedEventArgs e);

    public class GridViewBindingCompleteEventArgs : EventArgs
    {
        public GridViewBindingCompleteEventArgs(ListChangedType type) { ListChangedType = type; }
        public ListChangedType ListChangedType { get; private set; }
    }
    public delegate void GridViewBindingCompleteEventHandler(object sender, GridViewBindingCompleteEventArgs e);

    public class GridViewDataErrorEventArgs : EventArgs
    {
        public GridViewDataErrorEventArgs(Exception ex, int column, int row, DataGridViewDataErrorContexts context) { Exception = ex; ColumnIndex = column; RowIndex = row; Context = context; }
        public Exception Exception { get; private set; }
        public int ColumnIndex { get; private set; }
        public int RowIndex { get; private set; }
        public DataGridViewDataErrorContexts Context { get; private set; }
        public bool ThrowException { get; set; }
        public bool Cancel { get; set; }
    }
    public delegate void GridViewDataErrorEventHandler(object sender, GridViewDataErrorEventArgs e);

    public class ContextMenuOpeningEventArgs : CancelEventArgs
    {
        public ContextMenuOpeningEventArgs(object provider, RadDropDownMenu menu) { ContextMenuProvider = provider; ContextMenu = menu; }
        public object ContextMenuProvider { get; private set; }
        public RadDropDownMenu ContextMenu { get; set; }
    }
    public delegate void ContextMenuOpeningEventHandler(object sender, ContextMenuOpeningEventArgs e);

    public class GridViewCellValueEventArgs : EventArgs
    {
        public GridViewCellValueEventArgs(GridViewRowInfo row, GridViewColumn column) { Row = row; Column = column; }
        public GridViewRowInfo Row { get; private set; }
        public GridViewColumn Column { get; private set; }
        public object Value { get; set; }
    }

    public class EditorRequiredEventArgs : EventArgs
    {
        public Type EditorType { get; set; }
        public IInputEditor Editor { get; set; }
    }
    public delegate void EditorRequiredEventHandler(object sender, EditorRequiredEventArgs e);

    /// <summary>The editor open in a cell.</summary>
    public interface IInputEditor
    {
        /// <summary>
        /// Only the edited value and the modified flag are declared in this stub; Telerik's
        /// IInputEditor also declares the editing life cycle, such as BeginEdit, EndEdit and
        /// Validate, which nothing here can call.
        /// </summary>
        object Value { get; set; }
        bool IsModified { get; }
    }
}
