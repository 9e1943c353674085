/*
 * Supplies grid controls and XML-serializable posting settings for custom forms. RowGrid lets an
 * attached handler take over the Enter key. GridDateColumn, GridDateCell and GridDateEditor give a
 * grid column whose cells are edited as dates through a masked text box, with values passed
 * through CustomValue on the way in and out. CustomPosting and its PostingLine list are written as
 * XML attributes and name the form fields and accounts a posting draws on. CustomPost carries a
 * posted result and builds its display title from Kind and Number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BellaVan.CustomForms
{
    internal sealed class RowGrid : DataGridView
    { public Func<bool> EnterPressed;
        /// <summary>
        /// Enter is consumed only when a handler is attached and returns true; otherwise the grid's
        /// normal Enter handling runs.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        { if (keyData == Keys.Return && EnterPressed != null && EnterPressed()) return true;
            return base.ProcessCmdKey(ref msg, keyData); } }

    internal sealed class GridDateColumn : DataGridViewColumn
    { public GridDateColumn() : base(new GridDateCell()) { } }

    internal sealed class GridDateCell : DataGridViewTextBoxCell
    {
        public override System.Type EditType { get { return typeof(GridDateEditor); } }
        public override System.Type ValueType { get { return typeof(string); } }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        { base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            GridDateEditor editor = DataGridView.EditingControl as GridDateEditor;
            // A null cell value becomes an empty string before passing through CustomValue.Ascii
            // and CustomValue.NormalizeDate; if NormalizeDate returns null, the editor starts
            // empty.
            if (editor != null) editor.Text = CustomValue.NormalizeDate(CustomValue.Ascii(Convert.ToString(Value) ?? "")) ?? ""; }
    }

    internal sealed class GridDateEditor : MaskedTextBox, IDataGridViewEditingControl
    {
        private DataGridView owner; private bool changed;
        /// <summary>
        /// The mask takes digits in four-two-two groups, and the space prompt leaves unfilled
        /// positions blank, which is why an empty entry is later detected by stripping the slashes
        /// and trimming.
        /// </summary>
        public GridDateEditor() { Mask = "0000/00/00"; PromptChar = ' '; TextAlign = HorizontalAlignment.Center; RightToLeft = RightToLeft.No; BorderStyle = BorderStyle.None; }
        public DataGridView EditingControlDataGridView { get { return owner; } set { owner = value; } }
        public object EditingControlFormattedValue { get { return Text; } set { Text = Convert.ToString(value); } }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get { return changed; } set { changed = value; } }
        public Cursor EditingPanelCursor { get { return Cursors.IBeam; } }
        public bool RepositionEditingControlOnValueChange { get { return false; } }
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle style) { Font = style.Font; ForeColor = style.ForeColor; BackColor = style.BackColor; }
        /// <summary>
        /// Caret and deletion keys stay in the editor so the user can move within the mask; any
        /// other key goes to the grid whenever the grid wants it.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        { switch (key & Keys.KeyCode) { case Keys.Back: case Keys.End: case Keys.Home: case Keys.Left: case Keys.Right: case Keys.Delete: return true; default: return !dataGridViewWantsInputKey; } }
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        { string value = CustomValue.NormalizeDate(Text);
            // An untouched editor reads as spaces and slashes, which strips to an empty string and
            // clears the cell; non-empty text that NormalizeDate rejects is returned unchanged.
            return value ?? (Text.Replace("/", "").Trim().Length == 0 ? "" : Text); }
        public void PrepareEditingControlForEdit(bool selectAll) { if (selectAll) SelectAll(); }
        /// <summary>
        /// Flagging the current cell dirty makes the grid treat typing as a pending edit to commit.
        /// </summary>
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); changed = true; if (owner != null) owner.NotifyCurrentCellDirty(true); }
    }

    /// <summary>تنظیمات ثبت سند برای فرم سفارشی</summary>
    public class CustomPosting
    {
        [XmlAttribute] public PostingKind Kind;
        [XmlAttribute] public byte InvoiceType = 2;
        [XmlAttribute] public string PartyField = "";
        [XmlAttribute] public string DateField = "";
        [XmlAttribute] public string NumberField = "";
        [XmlAttribute] public string Description = "";
        [XmlAttribute] public string GridField = "";
        [XmlAttribute] public string ProductColumn = "";
        [XmlAttribute] public string QuantityColumn = "";
        [XmlAttribute] public string PriceColumn = "";
        [XmlAttribute] public string DiscountColumn = "";
        [XmlAttribute] public string TaxColumn = "";
        [XmlAttribute] public string RowDescription = "";
        [XmlAttribute] public string DiscountField = "";
        [XmlAttribute] public string TransferField = "";
        [XmlAttribute] public InvoicePriceMode PriceMode;
        [XmlAttribute] public InvoiceTaxMode TaxMode;
        [XmlAttribute] public bool CheckStock = true;
        [XmlAttribute] public string CashField = "";
        [XmlAttribute] public string CardField = "";
        [XmlAttribute] public int RepositoryId;
        [XmlAttribute] public int CardBankId;
        [XmlAttribute] public string DocDescription = "";
        [XmlArrayItem("Line")] public List<PostingLine> Lines = new List<PostingLine>();

        /// <summary>
        /// Kind zero means no posting; any other value counts as active.
        /// </summary>
        [XmlIgnore] public bool IsActive { get { return Kind != 0; } }
        /// <summary>
        /// True only for the Invoice kind with InvoiceType 2, the default, and at least one of the
        /// cash or card field names set.
        /// </summary>
        [XmlIgnore] public bool HasPayments { get { return Kind == PostingKind.Invoice && InvoiceType == 2 && (CashField.Length > 0 || CardField.Length > 0); } }

        /// <summary>
        /// XmlSerializer calls this by naming convention, so Lines is left out of the XML when it
        /// is null or empty.
        /// </summary>
        public bool ShouldSerializeLines() { return Lines != null && Lines.Count > 0; }
    }

    public class PostingLine
    {
        [XmlAttribute] public PostingSide Side;
        [XmlAttribute] public PostingAccount Account;
        [XmlAttribute] public long AccountId;
        [XmlAttribute] public string AccountTitle = "";
        [XmlAttribute] public string FieldKey = "";
        [XmlAttribute] public string Amount = "";
        [XmlAttribute] public string Description = "";
        [XmlAttribute] public bool PerRow;

        /// <summary>
        /// The shallow copy is independent of the source, since every field is an enum, a number, a
        /// bool or an immutable string.
        /// </summary>
        public PostingLine Clone() { return (PostingLine)MemberwiseClone(); }
    }

    public sealed class CustomPost
    {
        public byte Kind; public long EntityId; public long Number;
        public string Title
        {
            get
            {
                // Kinds 1 and 3 each get their own title, and every other value, including 0 and
                // 2, falls back to the general accounting document title, with Number appended.
                switch (Kind) { case 1: return "فاکتور شماره " + Number; case 3: return "سند دریافت شماره " + Number; default: return "سند حسابداری شماره " + Number; }
            }
        }
    }
}
