/*
 * Shows one customer's ledger statement in a grouped grid, with totals tiles below it, filters by
 * document type and by row marks, and can print the statement (default or custom layout) or send
 * it through a messenger. Rows arrive through SetStatement into allStatementRows. ShowStatement
 * then filters them into statementRows, RecalculateBalances writes running balances, UpdateTotals
 * fills the tiles, and the grid is rebound grouped by StatementGroup. Rows with RefrenceID -1 are
 * document headers: they supply group titles and types and are never bound to the grid, while
 * StatementNote rows are free-text lines with no number, mark or balance. Printing, sending and
 * the totals all read statementRows and TurnoverTotals, so they reflect the latest ShowStatement.
 * Column fitting and merge-mode checks are deferred through BeginInvoke and coalesced by pending
 * flags.
 */
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BellaVan.Classes;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using ObvaVo.Windows.Forms;
using BellaVan.Forms_Report;
using System.Collections;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;


namespace BellaVan.Definition
{
    public class frmCustomerReport : frmJaltelin
    {
        /// <summary>
        /// The choice handed to DocumentHandler after the user picks an action from the document
        /// menu for the current row.
        /// </summary>
        public enum DocumentAction
        {
            View,
            Edit,
            Print
        }

        /// <summary>
        /// Callback that opens or prints the chosen document; while it is null, Enter and
        /// double-click on a row do nothing, because ShowDocumentMenu returns early.
        /// </summary>
        public Action<sp_Report_Customer_CompleteResult, DocumentAction> DocumentHandler;
        /// <summary>
        /// Supplies the per-row title shown in the document menu; when null the menu uses a fixed
        /// label, and in both cases digits are converted before display.
        /// </summary>
        public Func<sp_Report_Customer_CompleteResult, string> DocumentTitle;
        /// <summary>
        /// Supplies the icon key passed to clsDocumentOpener.Ask; when null the key "other" is
        /// used.
        /// </summary>
        public Func<sp_Report_Customer_CompleteResult, string> DocumentIcon;
        /// <summary>
        /// Mark state keyed by each row's StatementKey; ShowStatement reads its filter and
        /// ApplyMarksForPrint copies its per-row values into StatementMark before any report is
        /// built.
        /// </summary>
        private clsGridMarks.Handle marks;

        private Button btnDocumentTypes;
        private Button btnPrintCustom;
        private Button btnSend;
        private clsDocActions actions;
        private Panel pnlTiles;
        private Label lblPeriod;
        private Label lblPeriodNote;
        private Label lblDebitTotal;
        private Label lblDebitNote;
        private Label lblCreditTotal;
        private Label lblCreditNote;
        private Label lblBalance;
        private Label lblBalanceNote;
        private const string GlyphSend = "\uE724";

        /// <summary>
        /// Type label for rows whose StatementGroup has no header row. It is the filter entry for
        /// such rows, the fallback group title, and the value OpeningHidden looks for in
        /// hiddenTypes.
        /// </summary>
        private const string OpeningType = "نقل از قبل";
        /// <summary>
        /// Becomes true when a saved grid layout exists or when the user drags a column edge with
        /// the left mouse button; after that, automatic fitting never runs again for this form.
        /// </summary>
        private bool widthsByUser;
        /// <summary>
        /// True only while FitColumnWidths is writing widths, so the ColumnWidthChanged handlers do
        /// not treat those writes as user changes and the fit cannot re-enter itself.
        /// </summary>
        private bool fitting;
        /// <summary>
        /// Coalesces ScheduleFit calls so several size changes queue a single deferred fit.
        /// </summary>
        private bool fitPending;
        /// <summary>
        /// Set in OnShown; every fit request is ignored until then.
        /// </summary>
        private bool shown;

        /// <summary>
        /// Pixels subtracted from the grid's client width for space not used by columns; the
        /// fitting code and the scroll check both depend on this value.
        /// </summary>
        private const int GridChrome = 56;
        /// <summary>
        /// While true, the merge predicate registered with clsGridMerge returns false, so note rows
        /// are drawn cell by cell instead of merged.
        /// </summary>
        private bool mergeSuspended;
        /// <summary>
        /// Coalesces merge-mode checks into one deferred UpdateMergeMode call.
        /// </summary>
        private bool mergePending;

        /// <summary>
        /// Name of the DataTable registered for the custom print. The band expressions in
        /// BuildCustomBands spell this name literally as KardexRows, so the two must be changed
        /// together.
        /// </summary>
        private const string CustomSource = "KardexRows";
        /// <summary>
        /// Zero means no customer is known; SendStatement then skips the name lookup and the phone
        /// lookup.
        /// </summary>
        public long StatementCustomerId;

        #region Constructor

        public frmCustomerReport()
        {
            InitializeComponent();

            // Extra quantity columns follow the configured unit count: two units show the second
            // quantity, three show both the second and the third.
            if (clsOption.UnitCount >= 2)
            {
                grdSerialList.Columns["clmQuantity2"].IsVisible = true;
            }

            if (clsOption.UnitCount == 3)
            {
                grdSerialList.Columns["clmQuantity3"].IsVisible = true;
            }

            // Hidden column bound to StatementGroup, the field that ShowStatement's group
            // descriptor names.
            GridViewDecimalColumn grouping = new GridViewDecimalColumn();
            grouping.Name = "StatementGroup";
            grouping.FieldName = "StatementGroup";
            grouping.HeaderText = "سند";
            grouping.IsVisible = false;
            grdSerialList.MasterTemplate.Columns.Add(grouping);
            // The loop below sets MinWidth to 40 on every column present at that point, including
            // the ones AddStatementColumns just inserted. Custom field columns are added later and
            // keep their own minimum.
            AddStatementColumns();

            // Overrides the designer's AutoGenerateHierarchy = true, because the rows are flat
            // objects grouped only by the descriptor.
            grdSerialList.AutoGenerateHierarchy = false;
            grdSerialList.AutoSizeRows = true;
            grdSerialList.TableElement.RowHeight = 30;
            grdSerialList.Columns["clmOperation"].WrapText = true;
            grdSerialList.Columns["clmRowDescription"].WrapText = true;
            grdSerialList.Columns["clmNoeHesab"].WrapText = true;
            grdSerialList.TableElement.GroupHeaderHeight = 34;
            grdSerialList.TableElement.TableHeaderHeight = 42;
            grdSerialList.Columns["clmDocumentNumber"].HeaderText = "شماره سند";
            grdSerialList.Columns["clmDate"].WrapText = false;
            foreach (GridViewDataColumn column in grdSerialList.MasterTemplate.Columns)
            {
                column.MinWidth = 40;
                column.HeaderTextAlignment = ContentAlignment.MiddleCenter;
            }
            // The rename comes before the saved-layout check, so that check looks up the layout
            // under this name.
            this.grdSerialList.Name = "grdKardexRows";
            widthsByUser = clsGridLayout.HasSaved(this, this.grdSerialList);
            // A width change counts as user resizing only when no fit is running and the left
            // mouse button is down, so resizes made by code or by layout leave automatic fitting
            // on.
            this.grdSerialList.ColumnWidthChanged += (s, e) => { if (!fitting && (Control.MouseButtons & MouseButtons.Left) != 0) widthsByUser = true; };
            this.grdSerialList.SizeChanged += (s, e) => { ScheduleFit(); ScheduleMergeMode(); };
            this.grdSerialList.ColumnWidthChanged += (s, e) => ScheduleMergeMode();
            // Sorting is off because the running balance in RecalculateBalances follows list
            // order, and a sorted view would show balances out of sequence.
            this.grdSerialList.EnableSorting = false;          //مرتب سازی ندارد
            // Grouping is needed only for the code-added StatementGroup descriptor; the group
            // panel is hidden so the user cannot change it.
            this.grdSerialList.EnableGrouping = true; //گروه بندی موقت
            this.grdSerialList.ShowGroupPanel = false;
            this.grdSerialList.MasterTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            this.grdSerialList.MasterTemplate.EnableAlternatingRowColor = false;
            this.grdSerialList.ViewCellFormatting += new CellFormattingEventHandler(grdSerialList_ViewCellFormatting);
            this.grdSerialList.CurrentRowChanging += new CurrentRowChangingEventHandler(grdSerialList_CurrentRowChanging);
            this.grdSerialList.CurrentRowChanged += new CurrentRowChangedEventHandler(grdSerialList_CurrentRowChanged);
            // The predicate is evaluated per row, so UpdateMergeMode can switch merging off and on
            // through mergeSuspended without registering the grid again.
            clsGridMerge.Enable(grdSerialList, row => IsNoteRow(row) && !mergeSuspended, "clmOperation");

            this.grdSerialList.KeyDown += new KeyEventHandler(grdSerialList_KeyDown);
            this.grdSerialList.CellDoubleClick += new GridViewCellEventHandler(grdSerialList_CellDoubleClick);

            // BuildTotalsBar must run before BuildActions, which reorders pnlTiles.
            // BuildColumnsButton must also run before BuildActions, which places its own button
            // beside btnDocumentTypes.
            BuildTotalsBar();
            AddCustomFieldColumns();
            // The separate debit and creditor columns start hidden; the amount and type pair added
            // in AddStatementColumns shows the same values in two columns instead.
            grdSerialList.Columns["clmDebit"].IsVisible = false;
            grdSerialList.Columns["clmCreditor"].IsVisible = false;
            clsGridColumns.Attach(grdSerialList, "CustomerKardex",
                new[] { "clmDebit", "clmCreditor" },
                new[] { new[] { "clmAmount", "clmAmountType" }, new[] { "clmDebit", "clmCreditor" } });
            marks = clsGridMarks.Attach(grdSerialList, "CustomerKardex", o => ((sp_Report_Customer_CompleteResult)o).StatementKey);
            // Note rows cannot be marked, which matches ApplyMarksForPrint giving them mark 0.
            marks.Markable = o => !((sp_Report_Customer_CompleteResult)o).StatementNote;
            marks.CanFilter = true;
            // Changing the mark filter rebuilds the visible rows, totals and grouping through
            // ShowStatement.
            marks.FilterChanged += (s, e) => ShowStatement();
            BuildColumnsButton();
            BuildActions();
            BuildHeadline();
        }
        #endregion

        #region IsNoteRow
        /// <summary>
        /// Is i Note Row
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>The result.</returns>
        private static bool IsNoteRow(GridViewRowInfo row)
        {
            // A null row, or a row bound to any other type such as a group row, is never treated
            // as a note.
            sp_Report_Customer_CompleteResult result = row == null ? null : row.DataBoundItem as sp_Report_Customer_CompleteResult;
            return result != null && result.StatementNote;
        }
        #endregion

        #region grdSerialList_CurrentRowChanged
        /// <summary>
        /// Grd Serial List Current Row Changed
        /// </summary>
        private void grdSerialList_CurrentRowChanged(object sender, CurrentRowChangedEventArgs e)
        {
            // Repaints only when a note row is left or entered; moves between ordinary rows skip
            // the extra invalidation.
            if (!IsNoteRow(e.OldRow) && !IsNoteRow(e.CurrentRow)) return;
            if (e.OldRow != null) grdSerialList.TableElement.InvalidateRow(e.OldRow);
            if (e.CurrentRow != null) grdSerialList.TableElement.InvalidateRow(e.CurrentRow);
        }
        #endregion

        #region AddStatementColumns
        /// <summary>
        /// Adds the Statement Columns.
        /// </summary>
        private void AddStatementColumns()
        {
            // The row number sits at index 0. Its format has an empty zero section, so header and
            // note rows, which get StatementRowNumber 0, show blank, while 1234 shows as 1,234.
            GridViewDecimalColumn rowColumn = new GridViewDecimalColumn();
            rowColumn.Name = "clmRowNumber";
            rowColumn.FieldName = "StatementRowNumber";
            rowColumn.HeaderText = "ردیف";
            rowColumn.FormatString = "{0:#,0;-#,0;}";
            rowColumn.DecimalPlaces = 0;
            rowColumn.Width = 50;
            rowColumn.MinWidth = 45;
            grdSerialList.MasterTemplate.Columns.Insert(0, rowColumn);

            GridViewDecimalColumn amountColumn = new GridViewDecimalColumn();
            amountColumn.Name = "clmAmount";
            amountColumn.FieldName = "StatementAmount";
            amountColumn.HeaderText = "مبلغ";
            amountColumn.FormatString = "{0:#,0.##}";
            amountColumn.Width = 120; amountColumn.MinWidth = 95;
            GridViewTextBoxColumn typeColumn = new GridViewTextBoxColumn();
            typeColumn.Name = "clmAmountType";
            typeColumn.FieldName = "StatementAmountType";
            typeColumn.HeaderText = "بد/بس";
            typeColumn.TextAlignment = ContentAlignment.MiddleCenter;
            typeColumn.Width = 50; typeColumn.MinWidth = 45;
            // The amount and type columns go right after clmCreditor. For example, if clmCreditor
            // sits at index 19, the amount lands at 20 and the type at 21.
            int pairStart = grdSerialList.Columns.IndexOf(grdSerialList.Columns["clmCreditor"]) + 1;
            grdSerialList.MasterTemplate.Columns.Insert(pairStart, amountColumn);
            grdSerialList.MasterTemplate.Columns.Insert(pairStart + 1, typeColumn);
        }
        #endregion

        #region AddCustomFieldColumns
        /// <summary>
        /// Adds the Custom Field Columns.
        /// </summary>
        private void AddCustomFieldColumns()
        {
            // Only fields flagged for this ledger get a column. The list is kept in productFields
            // so that LoadProductFields can skip all database work when it is empty.
            productFields = clsProductCustomization.ActiveFieldsSafe()
                .Where(f => f.ShowInCustomerKardex).ToList();
            foreach (ProductCustomField field in productFields)
            {
                GridViewTextBoxColumn column = new GridViewTextBoxColumn();
                // The cf_ prefix plus the field id (field 12 becomes cf_12) is parsed back in
                // ViewCellFormatting and CellText. These columns have no FieldName, so their text
                // comes only from ExtraFields.
                column.Name = "cf_" + field.FieldID.ToString();
                column.HeaderText = field.Caption;
                column.IsVisible = false;
                column.WrapText = true;
                column.MinWidth = 90; column.Width = 110;
                grdSerialList.MasterTemplate.Columns.Add(column);
            }
        }
        #endregion

        #region BuildColumnsButton
        /// <summary>
        /// Builds the Columns Button.
        /// </summary>
        private void BuildColumnsButton()
        {
            // The column-customize button is placed first; the document-type filter button goes
            // beside it, and ShowStatement keeps the filter button's caption current.
            Button columns = clsCustomizeButton.AddForGrid(panelHeaderFooterBody2, this, this.grdSerialList);
            btnDocumentTypes = clsCustomizeButton.AddBeside(columns, "نوع سندها: همه", "\uE71C",
                170, "نمایش فقط نوع سندهای انتخاب‌شده در کاردکس");
            btnDocumentTypes.Click += (s, e) => ShowDocumentTypeMenu();
        }
        #endregion

        private void LoadProductFields(List<sp_Report_Customer_CompleteResult> rows)
        {
            // With no custom fields configured, rows keep whatever ExtraFields they already had
            // and no query runs.
            if (productFields.Count == 0) return;
            try
            {
                BellaVanRepositorydbmlDataContext datacontext = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                // Only rows tied to an invoice line (InvoiceDetailsID not 0) can carry product
                // fields; duplicate line ids are collapsed before querying.
                List<long> lineIds = rows.Where(r => r.InvoiceDetailsID != 0)
                    .Select(r => r.InvoiceDetailsID).Distinct().ToList();
                Dictionary<long, long> lineProduct = new Dictionary<long, long>();
                // Queries in batches of 1000 ids so each Contains list stays bounded. For example,
                // 2500 ids run as three queries of 1000, 1000 and 500.
                for (int start = 0; start < lineIds.Count; start += 1000)
                {
                    List<long> chunk = lineIds.Skip(start).Take(1000).ToList();
                    var lines = datacontext.TblInvoiceDetails.Where(x => chunk.Contains(x.InvoiceDetailsID))
                        .Select(x => new { x.InvoiceDetailsID, x.ProductID });
                    // Builds a map from invoice line to product; a line id the database does not
                    // return simply stays unmapped.
                    foreach (var line in lines) lineProduct[line.InvoiceDetailsID] = line.ProductID;
                }
                // Loads custom values once per distinct product rather than once per row.
                Dictionary<long, Dictionary<int, string>> values = clsProductCustomization.Values(lineProduct.Values.Distinct().ToList());
                foreach (sp_Report_Customer_CompleteResult r in rows)
                {
                    long productID;
                    Dictionary<int, string> productValues;
                    // A row gets a fresh ExtraFields only when its line maps to a product that has
                    // values. Rows without a match are left untouched.
                    if (lineProduct.TryGetValue(r.InvoiceDetailsID, out productID) && values.TryGetValue(productID, out productValues))
                    {
                        // Each field's stored value goes through clsProductCustomization.Display,
                        // so the grid and the prints show display text, not the raw stored value.
                        r.ExtraFields = new Dictionary<int, string>();
                        foreach (ProductCustomField field in productFields)
                        {
                            string value;
                            if (productValues.TryGetValue(field.FieldID, out value))
                                r.ExtraFields[field.FieldID] = clsProductCustomization.Display(field, value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the statement still shows, only without
                // some or all custom field values.
                clsErrorLog.Write(ex, "فیلدهای سفارشی کالا در کاردکس اشخاص");
            }
        }

        #region ShowDocumentMenu
        /// <summary>
        /// Shows the Document Menu.
        /// </summary>
        private void ShowDocumentMenu()
        {
            // Uses the grid's current row, whether it was reached by keyboard or by the
            // double-click that called this method.
            sp_Report_Customer_CompleteResult row = grdSerialList.CurrentRow == null ? null : grdSerialList.CurrentRow.DataBoundItem as sp_Report_Customer_CompleteResult;
            // Header rows are never bound, and rows with neither an account nor an invoice id have
            // nothing to open, so both leave the menu unshown.
            if (row == null || (row.AccountID == 0 && row.InvoiceID == 0) || DocumentHandler == null) return;
            string title = DocumentTitle != null ? DocumentTitle(row) : "سند";
            title = clsDigits.Convert(title);
            DocumentAction? action = AskDocumentAction(row, title);
            // The handler runs only when the dialog returns an action; a null result leaves the
            // row as it was.
            if (action.HasValue) DocumentHandler(row, action.Value);
        }
        #endregion

        #region AskDocumentAction
        /// <summary>
        /// Asks the Document Action.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="strTitle">The strTitle.</param>
        /// <returns>The result.</returns>
        private DocumentAction? AskDocumentAction(sp_Report_Customer_CompleteResult row, string strTitle)
        {
            // Shows the action dialog owned by this form, using the row's icon key and the already
            // converted title.
            return BellaVan.Classes.clsDocumentOpener.Ask(this,
                DocumentIcon != null ? DocumentIcon(row) : "other", strTitle);
        }
        #endregion

        #region grdSerialList_KeyDown
        /// <summary>
        /// Grd Serial List Key Down
        /// </summary>
        private void grdSerialList_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is intercepted; every other key keeps the grid's default handling.
            if (e.KeyCode != Keys.Return) return;
            e.Handled = true;
            // Suppressing the key press stops the grid from also moving to the next row on Enter.
            e.SuppressKeyPress = true;
            ShowDocumentMenu();
        }
        #endregion

        #region grdSerialList_CellDoubleClick
        /// <summary>
        /// Grd Serial List Cell Double Click
        /// </summary>
        private void grdSerialList_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Only data rows open the menu, so double-clicking a group header or a column header
            // does nothing here.
            if (e.Row is GridViewDataRowInfo) ShowDocumentMenu();
        }
        #endregion

        public string StatementPeriod
        {
            get { return statementPeriod; }
            set
            {
                // A null value is stored as an empty string, so the tile and SendStatement never
                // see null.
                statementPeriod = value ?? "";
                // The label exists once the constructor has run BuildTotalsBar; before that, the
                // value is only stored, and BuildTotalsBar copies it into the label itself.
                if (lblPeriod != null) lblPeriod.Text = clsDigits.Convert(statementPeriod);
            }
        }

        #region BuildTotalsBar
        /// <summary>
        /// Builds the Totals Bar.
        /// </summary>
        private void BuildTotalsBar()
        {
            // Four right-to-left tiles in one row: period, debit turnover, credit turnover and
            // balance. Their widths are 31, 23, 23 and 23 percent, which add up to 100.
            TableLayoutPanel row = new TableLayoutPanel();
            row.Dock = DockStyle.Fill;
            row.RightToLeft = RightToLeft.Yes;
            row.ColumnCount = 4; row.RowCount = 1;
            row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 31));
            row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 23));
            row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 23));
            row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 23));
            row.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            // Tile returns each tile's value label and note label through out parameters;
            // UpdateTotals later writes into those labels.
            row.Controls.Add(frmBankCashSummary.Tile("بازه صورتحساب", CheckFormKit.Accent, out lblPeriod, out lblPeriodNote), 0, 0);
            row.Controls.Add(frmBankCashSummary.Tile("جمع گردش بدهکار", frmTwoColumnTrial.DebitInk, out lblDebitTotal, out lblDebitNote), 1, 0);
            row.Controls.Add(frmBankCashSummary.Tile("جمع گردش بستانکار", frmTwoColumnTrial.CreditInk, out lblCreditTotal, out lblCreditNote), 2, 0);
            row.Controls.Add(frmBankCashSummary.Tile("مانده کل حساب", CheckFormKit.Teal, out lblBalance, out lblBalanceNote), 3, 0);
            lblPeriod.Font = clsUiFont.Make(12F, FontStyle.Bold);
            foreach (Label value in new[] { lblDebitTotal, lblCreditTotal, lblBalance })
                value.Font = clsUiFont.Make(14F, FontStyle.Bold);
            lblDebitTotal.ForeColor = frmTwoColumnTrial.DebitInk;
            lblCreditTotal.ForeColor = frmTwoColumnTrial.CreditInk;
            lblPeriod.Text = clsDigits.Convert(statementPeriod);

            // A bottom-docked panel holding the tiles, added to the form's own controls rather
            // than to the footer panel.
            pnlTiles = new Panel();
            pnlTiles.Dock = DockStyle.Bottom;
            pnlTiles.Height = 106;
            pnlTiles.Padding = new Padding(10, 4, 10, 4);
            pnlTiles.BackColor = CheckFormKit.PageBack;
            pnlTiles.RightToLeft = RightToLeft.Yes;
            pnlTiles.Controls.Add(row);
            Controls.Add(pnlTiles);
        }
        #endregion

        #region BuildActions
        /// <summary>
        /// Builds the Actions.
        /// </summary>
        private void BuildActions()
        {
            // F9, F8 and F11 in the button captions match the shortcuts handled in ProcessCmdKey.
            btnPrint.Text = "چاپ پیش‌فرض (F9)";
            btnPrintCustom = new Button { Name = "btnPrintCustom", Text = "چاپ سفارشی (F8)", TabStop = false };
            btnPrintCustom.Click += (s, e) => PrintCustom();
            btnSend = new Button { Name = "btnMessenger", Text = "ارسال (F11)", TabStop = false };
            btnSend.Click += (s, e) => SendStatement();
            panelHeaderFooterBody1.Controls.Add(btnPrintCustom);
            panelHeaderFooterBody1.Controls.Add(btnSend);

            // clsDocActions takes over the print and send buttons and shows them in its own
            // actions panel, opened by the button added below.
            actions = clsDocActions.Attach(this, panelHeaderFooterBody1, null, btnPrint, btnPrintCustom, btnSend);
            actions.Title = () => "کاردکس اشخاص";
            actions.Subtitle = () => clsDigits.Convert(HeadlineText(lblTitle.Text));
            actions.Glyph = "\uE9F9";
            actions.ExitTitle = "خروج";
            actions.ExitDescription = "بستن کاردکس";
            // Before the panel shows, all three buttons are enabled only when at least one
            // non-header row is visible; otherwise they are disabled.
            actions.BeforeShow = () => btnPrint.Enabled = btnPrintCustom.Enabled = btnSend.Enabled =
                statementRows.Any(r => r.RefrenceID != -1);
            // Per-button descriptions; any button that is neither print button gets the send
            // description.
            actions.Describe = b => b == btnPrint ? "چاپ صورتحساب با طرح پیش‌فرض"
                : b == btnPrintCustom ? "چاپ با همان ستون‌ها و ترتیبی که در جدول می‌بینید"
                : "ارسال صورتحساب (PDF یا تصویر) در واتس‌اپ، بله یا تلگرام همین شخص";
            actions.GlyphOf = b => b == btnPrint ? "\uE749" : b == btnPrintCustom ? "\uE7C9" : "\uE724";

            // Placed beside the document-type button, which is why BuildColumnsButton must run
            // first.
            Button actionsButton = clsCustomizeButton.AddBeside(btnDocumentTypes, "عملیات (Esc)",
                clsDocActions.ButtonGlyph, 140, "ذخیره، چاپ، منصرف و خروج (Esc)");
            actionsButton.Click += (s, e) => actions.Show();
            // Changes the tile panel's z-order among the form's controls, which decides how it
            // docks against the other bottom-docked footer panel.
            Controls.SetChildIndex(pnlTiles, 1);
        }
        #endregion

        /// <summary>
        /// Strips the date-range part of the title for the headline and the action subtitle.
        /// </summary>
        private static string HeadlineText(string title)
        {
            string text = title ?? "";
            // Cuts at the first occurrence of the date marker. A marker at index 0 fails the index
            // > 0 test, so the whole text is kept, and a title without the marker is only trimmed.
            int index = text.IndexOf(" از تاریخ ", StringComparison.Ordinal);
            return (index > 0 ? text.Substring(0, index) : text).Trim();
        }

        #region ProcessCmdKey
        /// <summary>
        /// Processes the Cmd Key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The shortcuts work wherever focus is on the form; returning true stops the key from
            // reaching the focused control.
            if (keyData == Keys.F9) { PrintDefault(); return true; }
            if (keyData == Keys.F8) { PrintCustom(); return true; }
            if (keyData == Keys.F11) { SendStatement(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region UpdateTotals
        /// <summary>
        /// Updates the Totals.
        /// </summary>
        private void UpdateTotals()
        {
            decimal debit, creditor, balance;
            string balanceType;
            // Computes the same figures the printed summary uses, so the screen and the paper
            // agree.
            TurnoverTotals(out debit, out creditor, out balance, out balanceType);

            string strAccountType = string.IsNullOrWhiteSpace(balanceType) ? "" : balanceType.Trim();
            // Counts only real lines: header rows and note rows are left out of every row count.
            List<sp_Report_Customer_CompleteResult> lines = statementRows.Where(r => r.RefrenceID != -1 && !r.StatementNote).ToList();
            lblDebitTotal.Text = Money(debit);
            lblCreditTotal.Text = Money(creditor);
            // Counts rows with a non-zero debit; a row with both a debit and a credit is counted
            // in both tiles.
            lblDebitNote.Text = clsDigits.Convert(lines.Count(r => r.Debit.GetValueOrDefault() != 0).ToString() + " ردیف بدهکار");
            lblCreditNote.Text = clsDigits.Convert(lines.Count(r => r.Creditor.GetValueOrDefault() != 0).ToString() + " ردیف بستانکار");
            // Shows the number of visible document headers, then the number of lines.
            lblPeriodNote.Text = clsDigits.Convert(statementRows.Count(r => r.RefrenceID == -1).ToString()
                + " سند  •  " + lines.Count + " ردیف");
            // The balance is shown without its sign; the color and the account type in the note
            // carry the direction. Positive is shown in danger color, negative in success color,
            // and zero in plain ink.
            lblBalance.Text = Money(Math.Abs(balance));
            lblBalance.ForeColor = balance > 0 ? CheckFormKit.Danger
                : balance < 0 ? CheckFormKit.Success : CheckFormKit.Ink;
            // When the opening balance is excluded, the note adds a suffix saying so, so the
            // balance is not read as the full account balance.
            lblBalanceNote.Text = clsDigits.Convert(strAccountType + (OpeningHidden ? "  •  بدون احتساب مانده از قبل" : ""));
            lblBalanceNote.ForeColor = lblBalance.ForeColor;
        }
        #endregion

        #region Money
        /// <summary>
        /// Formats the money value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The result.</returns>
        private static string Money(decimal value)
        {
            // Formats with at most two decimals and grouping: 1234.5 becomes 1,234.5 and 1000
            // becomes 1,000, then digits are converted.
            return clsDigits.Convert(value.ToString("#,0.##", clsPublic.farsi_Languege_Culture));
        }
        #endregion

        #region TurnoverTotals
        /// <summary>
        /// Turnover Totals
        /// </summary>
        /// <param name="dclDebit">The dclDebit.</param>
        /// <param name="dclCreditor">The dclCreditor.</param>
        /// <param name="dclBalance">The dclBalance.</param>
        /// <param name="strBalanceType">The strBalanceType.</param>
        private void TurnoverTotals(out decimal dclDebit, out decimal dclCreditor, out decimal dclBalance, out string strBalanceType)
        {
            // Turnover sums use only visible lines, so hiding a document type or filtering by
            // marks lowers the debit and credit totals.
            var lines = statementRows.Where(r => r.RefrenceID != -1 && !r.StatementNote).ToList();
            dclDebit = lines.Sum(r => r.Debit.GetValueOrDefault());
            dclCreditor = lines.Sum(r => r.Creditor.GetValueOrDefault());
            // با مخفی شدن مانده از قبل، مانده انتهایی باید همان جمع گردش دیده‌شده باشد.
            if (OpeningHidden)
            {
                // When the opening rows are hidden, the balance is the net of the visible lines.
                // For example, debits 200 and credits 300 give -100, and its type comes from
                // clsPublic.NoeHesab.
                dclBalance = lines.Sum(r => r.Debit.GetValueOrDefault() - r.Creditor.GetValueOrDefault());
                strBalanceType = clsPublic.NoeHesab(dclBalance);
                return;
            }
            // Otherwise the balance is the running total on the last line of all rows, including
            // hidden types. It depends on RecalculateBalances having already run; with no lines it
            // is 0 with an empty type.
            var lastLine = allStatementRows.Where(r => r.RefrenceID != -1 && !r.StatementNote).LastOrDefault();
            dclBalance = lastLine == null ? 0 : lastLine.TotalAmount.GetValueOrDefault();
            strBalanceType = lastLine == null ? "" : lastLine.AccountType;
        }
        #endregion

        #region grdSerialList_CurrentRowChanging
        /// <summary>
        /// Grd Serial List Current Row Changing
        /// </summary>
        private void grdSerialList_CurrentRowChanging(object sender, CurrentRowChangingEventArgs e)
        {
            // Only moves onto a group header row are redirected; moves onto data rows pass through
            // unchanged.
            if (!(e.NewRow is GridViewGroupRowInfo))
                return;
            var dataRows = new List<GridViewRowInfo>();
            CollectVisibleRows(grdSerialList.MasterView.ChildRows, dataRows);
            // Builds the visible order of group and data rows to find the nearest data row to the
            // header being entered.
            int currentIndex = dataRows.IndexOf(e.NewRow);
            int previousIndex = e.CurrentRow == null ? -1 : dataRows.IndexOf(e.CurrentRow);
            // Takes the direction of travel. With the visible order [G1, d1, d2, G2, d3], moving
            // from d2 (index 2) to G2 (index 3) goes forward and lands on d3, while moving from d3
            // up to G2 goes back and lands on d2.
            int direction = currentIndex >= previousIndex ? 1 : -1;
            GridViewRowInfo next = null;
            // If the header is not in the visible list, currentIndex is -1, the loop never runs
            // and the move is simply cancelled.
            for (int i = currentIndex; i >= 0 && i < dataRows.Count; i += direction)
                if (dataRows[i] is GridViewDataRowInfo) { next = dataRows[i]; break; }
            // The header move is always cancelled, even when no data row is found in that
            // direction.
            e.Cancel = true;
            if (next != null)
            {
                GridViewRowInfo row = next;
                // The new current row is set after this event finishes, because changing
                // CurrentRow inside its own Changing event would start a nested change.
                BeginInvoke(new Action(() => grdSerialList.CurrentRow = row));
            }
        }
        #endregion

        #region CollectVisibleRows
        /// <summary>
        /// Collects the Visible Rows.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="list">The list.</param>
        private static void CollectVisibleRows(IEnumerable<GridViewRowInfo> rows, List<GridViewRowInfo> list)
        {
            // Walks depth-first and adds group rows as well as data rows; children of collapsed
            // groups are skipped because they are not visible.
            foreach (GridViewRowInfo row in rows)
            {
                list.Add(row);
                GridViewGroupRowInfo group = row as GridViewGroupRowInfo;
                if (group != null && group.IsExpanded) CollectVisibleRows(group.ChildRows, list);
            }
        }
        #endregion

        #region SetStatement
        /// <summary>
        /// Sets the Statement.
        /// </summary>
        /// <param name="rows">The rows.</param>
        public void SetStatement(List<sp_Report_Customer_CompleteResult> rows)
        {
            // Keeps the full list; every later filter works from this list, so calling
            // SetStatement again replaces the previous statement entirely.
            allStatementRows = rows;
            // Mark state is reloaded for the new rows and the filter goes back to showing
            // everything before the first ShowStatement.
            if (marks != null) { marks.Reload(); marks.ResetFilter(); }
            // Custom field values are loaded before display because cell formatting and CellText
            // read ExtraFields.
            LoadProductFields(rows);
            // Header rows map their StatementGroup to the date followed by the operation text.
            // StatementGroup must be unique among header rows, because ToDictionary throws on a
            // repeated key.
            groupTitles = rows.Where(r => r.RefrenceID == -1).ToDictionary(
                r => r.StatementGroup,
                r => (r.Date.HasValue ? r.Date.Value.ToShortDateString() + "     " : "") + r.Operation);
            // Each group's document type is its RefrenceName; a blank name falls back to a generic
            // type label.
            groupTypes = rows.Where(r => r.RefrenceID == -1).ToDictionary(
                r => r.StatementGroup,
                r => string.IsNullOrWhiteSpace(r.RefrenceName) ? "سایر" : r.RefrenceName.Trim());
            // Runs the full filter, balance, totals and rebind pass.
            ShowStatement();
        }
        #endregion

        // ردیف بدون سند مربوط هم افتتاحیه است.
        private string TypeOf(sp_Report_Customer_CompleteResult row)
        {
            string type;
            // A header row gets its own group's type, so hiding a type hides its header rows as
            // well as its lines.
            return groupTypes.TryGetValue(row.StatementGroup, out type) ? type : OpeningType;
        }

        private bool OpeningHidden
        {
            get
            {
                // Requires both that the opening label is hidden and that opening rows exist;
                // hiding the label when no opening row exists leaves the balance mode unchanged.
                return hiddenTypes.Contains(OpeningType) && allStatementRows.Any(IsOpeningRow);
            }
        }

        /// <summary>
        /// Opening rows are real lines whose group has no header row.
        /// </summary>
        private bool IsOpeningRow(sp_Report_Customer_CompleteResult row)
        {
            // ردیف مانده موقت حساب (Refrence=-1) هم بدون سند مادر است، ولی خط افتتاحیه نیست.
            return row.RefrenceID != -1 && !groupTypes.ContainsKey(row.StatementGroup);
        }

        #region ShowStatement
        /// <summary>
        /// Shows the Statement.
        /// </summary>
        private void ShowStatement()
        {
            // Hides every row whose type is in hiddenTypes, whether it is a line, a note or a
            // header.
            var visible = allStatementRows.Where(r => !hiddenTypes.Contains(TypeOf(r)));
            // With a mark filter active, lines must pass the filter, and headers and notes survive
            // only if their group still has a passing line. For example, if group 5 has lines a
            // (passes) and b (fails) plus note n, the header, a and n remain; a group with no
            // passing line disappears.
            if (marks != null && marks.Filter != clsGridMarks.MarkFilter.All)
            {
                HashSet<sp_Report_Customer_CompleteResult> lines = new HashSet<sp_Report_Customer_CompleteResult>(
                    visible.Where(r => r.RefrenceID != -1 && !r.StatementNote && marks.Passes(r)));
                HashSet<int> groups = new HashSet<int>(lines.Select(r => r.StatementGroup));
                visible = visible.Where(r => r.RefrenceID == -1 || r.StatementNote
                    ? groups.Contains(r.StatementGroup) : lines.Contains(r)).ToList();
            }
            // Materialised once, so the later passes all see the same row list.
            statementRows = visible.ToList();
            // Balances are recomputed over all rows, not only the visible ones. Hiding a document
            // type therefore does not change the balances shown on the remaining lines; only
            // hiding the opening rows does.
            RecalculateBalances();
            // Lines are numbered 1, 2, 3 across groups in display order; headers and notes get 0,
            // which the row-number format shows as blank.
            int row = 0;
            foreach (sp_Report_Customer_CompleteResult result in statementRows)
                result.StatementRowNumber = (result.RefrenceID != -1 && !result.StatementNote) ? ++row : 0;
            UpdateTotals();
            // Descriptors are cleared before rebinding and added back afterwards, so grouping is
            // rebuilt against the new data source.
            grdSerialList.GroupDescriptors.Clear();
            // Header rows are never bound; each document's header appears only as the group header
            // row built from groupTitles.
            grdSerialList.DataSource = statementRows.Where(r => r.RefrenceID != -1).ToList();
            grdSerialList.GroupDescriptors.Add(new GroupDescriptor("StatementGroup ASC"));

            // Group rows exist only after the descriptor is added, so headers are titled after
            // grouping.
            ApplyGroupHeaders();
            FitColumnWidths();
            btnDocumentTypes.Text = clsDocumentTypeFilter.Caption(DocumentTypes(), hiddenTypes);
            // Focus returns to the grid so Enter and the arrow keys act on rows right away.
            this.ActiveControl = this.grdSerialList;
        }
        #endregion

        #region RecalculateBalances
        /// <summary>
        /// Recalculates the Balances.
        /// </summary>
        private void RecalculateBalances()
        {
            // The running balance starts at zero and follows the order of allStatementRows.
            decimal balance = 0;
            // Walks all rows so that every row's TotalAmount and AccountType are rewritten on each
            // pass, including rows that are hidden.
            foreach (sp_Report_Customer_CompleteResult r in allStatementRows)
            {
                if (r.RefrenceID == -1)
                {
                    r.TotalAmount = null; r.AccountType = "";
                    continue;
                }
                // When the opening rows are hidden, they contribute nothing. For example, opening
                // debit 500, invoice debit 200 and payment credit 300 give 500, 700 and 400
                // normally, but blank, 200 and -100 with the opening hidden.
                if (OpeningHidden && IsOpeningRow(r))
                {
                    r.TotalAmount = null; r.AccountType = "";
                    continue;
                }
                // Null debit or credit counts as 0.
                balance += r.Debit.GetValueOrDefault() - r.Creditor.GetValueOrDefault();
                // A note row still adds its debit and credit to the balance, but its own balance
                // cell stays blank.
                if (r.StatementNote) { r.TotalAmount = null; r.AccountType = ""; continue; }
                r.TotalAmount = balance;
                r.AccountType = clsPublic.NoeHesab(balance);
            }
        }
        #endregion

        private bool HorizontalScrollShown()
        {
            // Compares the total width of visible columns with the usable width. With a client
            // width of 1000, the columns must exceed 952 (1000 - 56 + 8) to count as overflowing.
            return grdSerialList.Columns.Where(c => c.IsVisible).Sum(c => c.Width) > grdSerialList.ClientSize.Width - GridChrome + 8;
        }

        private void ScheduleMergeMode()
        {
            // Deferred calls require a window handle; until one exists the request is dropped.
            if (mergePending || !IsHandleCreated) return;
            mergePending = true;
            BeginInvoke(new Action(() => { mergePending = false; UpdateMergeMode(); }));
        }

        private void UpdateMergeMode()
        {
            bool show = HorizontalScrollShown();
            // Refreshes the grid only when the overflow state actually flips, so repeated size
            // events cost nothing.
            if (show == mergeSuspended) return;
            mergeSuspended = show;
            // A state-changed update makes the grid run the merge predicate again with the new
            // mergeSuspended value.
            grdSerialList.TableElement.Update(GridUINotifyAction.StateChanged);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Marks the form as shown before fitting, because FitColumnWidths returns early while
            // shown is false.
            shown = true;
            FitColumnWidths();
        }

        private void ScheduleFit()
        {
            // Skipped before the form is shown, while a fit is queued or running, after the user
            // has set widths, and when no handle exists yet.
            if (!shown || fitPending || fitting || widthsByUser || !IsHandleCreated) return;
            fitPending = true;
            BeginInvoke(new Action(() => { fitPending = false; FitColumnWidths(); }));
        }

        #region FitColumnWidths
        /// <summary>
        /// Fit Column Widths
        /// </summary>
        private void FitColumnWidths()
        {
            // Wrapping is set again on every call, so the two text columns wrap even when the fit
            // itself is skipped.
            grdSerialList.Columns["clmOperation"].WrapText = true;
            grdSerialList.Columns["clmRowDescription"].WrapText = true;

            // Even when the widths are left alone, the merge mode is rechecked because the columns
            // may now overflow.
            if (widthsByUser || fitting || !shown) { ScheduleMergeMode(); return; }

            fitting = true;
            try
            {
                Font measureFont = grdSerialList.Font;
                var rows = statementRows.Where(r => r.RefrenceID != -1).ToList();
                // Measures text as a single line after digit conversion and adds 16 pixels of
                // padding.
                Func<string, int> measure = text =>
                    TextRenderer.MeasureText(clsDigits.Convert(text ?? ""), measureFont,
                        new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width + 16;
                var visible = grdSerialList.Columns.Where(c => c.IsVisible).ToList();
                var natural = new Dictionary<GridViewDataColumn, int>();
                var flexible = new List<GridViewDataColumn>();
                foreach (GridViewDataColumn column in visible)
                {
                    // Quantity columns are sized to fit six digits or their header, whichever is
                    // wider.
                    if (column.Name == "clmQuantity1" || column.Name == "clmQuantity2" || column.Name == "clmQuantity3")
                        natural[column] = Math.Max(measure("666666"), measure(column.HeaderText));
                    else if (NaturalColumns.Contains(column.Name))
                    {
                        int width = measure(column.HeaderText);
                        foreach (sp_Report_Customer_CompleteResult r in rows) width = Math.Max(width, measure(CellText(r, column)));
                        // Natural columns take the width of their widest cell or header, capped at
                        // 190 pixels; every other visible column shares the remaining space.
                        natural[column] = Math.Min(width, 190);
                    }
                    else flexible.Add(column);
                }
                // Usable width is the client width less GridChrome; for example, 1056 gives 1000.
                int space = grdSerialList.ClientSize.Width - GridChrome;
                int needed = natural.Values.Sum();
                int remaining = space - needed;
                double weight(GridViewDataColumn c) => c.Name == "clmOperation" ? 4 : c.Name == "clmRowDescription" ? 2 : 1;
                int minWidth;
                int MinWidth(GridViewDataColumn c) => c.Name == "clmOperation" ? 130 : c.Name == "clmRowDescription" ? 90 : 80;
                // The floor is the sum of the flexible columns' minimums: 130 for operation, 90
                // for row description and 80 for any other.
                int floor = flexible.Sum(MinWidth);
                // If the natural columns leave less room than the floor, they are shrunk toward
                // their header widths in proportion to how far each exceeds its header.
                if (remaining < floor)
                {
                    int removable = natural.Sum(p => Math.Max(0, p.Value - measure(p.Key.HeaderText)));
                    if (removable > 0)
                    {
                        // For example, space 800, natural total 700 and header total 500 give
                        // removable 200, remaining 100 and floor 220. That makes take = 120/200 =
                        // 0.6, so each natural column gives up 60% of its excess.
                        double take = Math.Min(1, (floor - remaining) / (double)removable);
                        foreach (GridViewDataColumn c in new List<GridViewDataColumn>(natural.Keys))
                            natural[c] -= (int)(Math.Max(0, natural[c] - measure(c.HeaderText)) * take);
                    }
                    remaining = space - natural.Values.Sum();
                }
                // Remaining space is split by weight, 4 for operation, 2 for row description and 1
                // for any other. With 300 pixels left, operation gets 200 and row description gets
                // 100, each raised to its minimum if lower.
                double weights = flexible.Sum(weight);
                foreach (GridViewDataColumn c in flexible)
                {
                    minWidth = MinWidth(c);
                    natural[c] = Math.Max(minWidth, weights == 0 ? 0 : (int)(remaining * weight(c) / weights));
                }
                foreach (KeyValuePair<GridViewDataColumn, int> pair in natural)
                {
                    // Clears any maximum width so the assigned width is not clipped; each width is
                    // also kept at or above the column's own MinWidth.
                    pair.Key.MaxWidth = 0;
                    pair.Key.Width = Math.Max(pair.Key.MinWidth, pair.Value);
                }
            }
            finally
            {
                fitting = false;
            }
            ScheduleMergeMode();
        }
        #endregion

        #region BuildHeadline
        /// <summary>
        /// Builds the Headline.
        /// </summary>
        private void BuildHeadline()
        {
            Label headline = new Label();
            headline.Name = "lblHeadline";
            headline.Dock = DockStyle.Fill;
            headline.AutoSize = false;
            headline.AutoEllipsis = true;
            headline.RightToLeft = RightToLeft.Yes;
            headline.TextAlign = ContentAlignment.MiddleLeft;
            headline.Font = CheckFormKit.Bold(13);
            headline.ForeColor = CheckFormKit.Ink;
            headline.BackColor = Color.Transparent;
            // The large left padding keeps the headline text clear of the buttons placed in the
            // same header panel.
            headline.Padding = new Padding(500, 0, 14, 0);
            panelHeaderFooterBody2.Controls.Add(headline);
            headline.SendToBack();
            // The original title label stays hidden but still holds the full title that the
            // reports, the send title and the subtitle read.
            lblTitle.Visible = false;
            // The headline follows every later change to lblTitle's text, with the date range
            // removed.
            Action refresh = () => headline.Text = clsDigits.Convert(HeadlineText(lblTitle.Text));
            this.lblTitle.TextChanged += (s, e) => refresh();
            refresh();
        }
        #endregion

        private List<string> DocumentTypes()
        {
            List<string> types = new List<string>();
            // The opening label is listed only when opening rows exist, and it comes first.
            if (allStatementRows.Any(r => r.RefrenceID != -1 && !groupTypes.ContainsKey(r.StatementGroup)))
                types.Add(OpeningType);
            // Types follow the order of their group keys, with duplicates removed, so each type
            // appears once.
            types.AddRange(groupTypes.OrderBy(g => g.Key).Select(g => g.Value).Distinct());
            return types;
        }

        private void ShowDocumentTypeMenu()
        {
            // The menu gets the shared hiddenTypes set and ShowStatement as its callback.
            ContextMenuStrip strip = clsDocumentTypeFilter.Build(DocumentTypes(), hiddenTypes, ShowStatement);
            // Disposal is deferred so the strip is not disposed inside its own Closed handler.
            strip.Closed += (s, e) => BeginInvoke(new Action(strip.Dispose));
            strip.Show(btnDocumentTypes, new Point(0, btnDocumentTypes.Height));
        }

        private void ApplyGroupHeaders()
        {
            // Only top-level rows are checked, because the single descriptor produces a single
            // level of groups.
            foreach (GridViewRowInfo row in grdSerialList.MasterView.ChildRows)
            {
                GridViewGroupRowInfo group = row as GridViewGroupRowInfo;
                if (group != null) group.HeaderText = GroupTitle(group);
            }
        }

        private string GroupTitle(GridViewGroupRowInfo groupRow)
        {
            object key = groupRow.Group.Key;
            // A group key can come as an object array; its first element is the StatementGroup
            // value.
            object[] values = key as object[];
            if (values != null && values.Length > 0) key = values[0];
            int group;
            // An unparsable key leaves group at 0, which then gets a title only if a header row
            // uses group 0; otherwise it falls back to the opening label.
            int.TryParse(Convert.ToString(key), out group);
            string type;
            return clsDigits.Convert(groupTitles.TryGetValue(group, out type) ? type : OpeningType);
        }

        #region grdSerialList_ViewCellFormatting
        /// <summary>
        /// Grd Serial List View Cell Formatting
        /// </summary>
        private void grdSerialList_ViewCellFormatting(object sender, CellFormattingEventArgs e)
        {
            // Column headers get a flat fill, a heavier bottom border and centred bold text, and
            // then return without any data-cell formatting.
            GridHeaderCellElement header = e.CellElement as GridHeaderCellElement;
            if (header != null)
            {
                header.DrawFill = true;
                header.GradientStyle = GradientStyles.Solid;
                header.NumberOfColors = 1;
                header.BackColor = HeaderBack;
                header.ForeColor = HeaderInk;
                header.Font = headerFont;
                header.BorderBoxStyle = BorderBoxStyle.FourBorders;
                header.BorderColor = CheckFormKit.Hairline;
                header.BorderBottomColor = HeaderLine;
                header.BorderBottomWidth = 2f;
                header.TextAlignment = ContentAlignment.MiddleCenter;
                return;
            }

            GridViewGroupRowInfo groupRow = e.Row as GridViewGroupRowInfo;
            if (groupRow == null)
            {
                if (!(e.Row is GridViewDataRowInfo) || e.Column == null) return;
                sp_Report_Customer_CompleteResult result = e.Row.DataBoundItem as sp_Report_Customer_CompleteResult;
                // A note row's row-number cell is blanked explicitly, whatever the column format
                // would produce.
                if (result != null && result.StatementNote && e.Column.Name == "clmRowNumber")
                {
                    e.CellElement.Text = "";
                    return;
                }
                // Custom field cells take their text from ExtraFields and show empty when the row
                // has no value for that field.
                if (e.Column.Name != null && e.Column.Name.StartsWith("cf_"))
                {
                    int fieldId;
                    string value;
                    if (result != null && result.ExtraFields != null && int.TryParse(e.Column.Name.Substring("cf_".Length), out fieldId)
                        && result.ExtraFields.TryGetValue(fieldId, out value))
                        e.CellElement.Text = value;
                    else e.CellElement.Text = "";
                }
                // A negative StatementAmount shades the amount cell with the creditor color.
                if (e.Column.Name == "clmAmount" && result != null && result.StatementAmount < 0)
                {
                    e.CellElement.DrawFill = true;
                    e.CellElement.GradientStyle = GradientStyles.Solid;
                    e.CellElement.BackColor = CreditorShade;
                }
                else
                {
                    // Every other cell has its local fill settings reset, because the grid reuses
                    // cell elements and a shade set for one row would otherwise remain on another.
                    e.CellElement.ResetValue(LightVisualElement.DrawFillProperty, ValueResetFlags.Local);
                    e.CellElement.ResetValue(LightVisualElement.GradientStyleProperty, ValueResetFlags.Local);
                    e.CellElement.ResetValue(VisualElement.BackColorProperty, ValueResetFlags.Local);
                }
                // Digit conversion comes last so it also covers the custom field text; the text is
                // written back only when conversion changed it.
                string converted = clsDigits.Convert(e.CellElement.Text);
                if (converted != e.CellElement.Text) e.CellElement.Text = converted;
                return;
            }

            // Group rows get a light blue fill and the bold group font.
            e.CellElement.DrawFill = true;
            e.CellElement.NumberOfColors = 1;
            e.CellElement.BackColor = Color.FromArgb(222, 232, 245);
            e.CellElement.Font = groupFont;
            // Only the content cell gets the title text, taken from groupTitles through
            // GroupTitle.
            if (e.CellElement is GridGroupContentCellElement) e.CellElement.Text = GroupTitle(groupRow);
        }
        #endregion

        #region frmCustomerReport_Activated
        /// <summary>
        /// frm Customer Report Activated
        /// </summary>
        private void frmCustomerReport_Activated(object sender, EventArgs e)
        {
            // When activated, the form hides its parent control if it has one.
            if (Parent != null) Parent.Hide();
        }
        #endregion

        #region btnPrint_Click
        /// <summary>
        /// btn Print Click
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            PrintDefault();
        }
        #endregion

        #region PrintDefault
        /// <summary>
        /// Prints the Default.
        /// </summary>
        private void PrintDefault()
        {
            // Does nothing when only headers are visible, matching the disabled print buttons in
            // the actions panel.
            if (!statementRows.Any(r => r.RefrenceID != -1)) return;
            try
            {
                // Marks are copied onto the rows first because the styled report's mark conditions
                // read StatementMark.
                ApplyMarksForPrint();
                StiReport report = DefaultReport(true);
                // If rendering with the added styling fails, the error is logged and a plain
                // version of the report is built and rendered instead.
                try { report.Render(false); }
                catch (Exception styleEx)
                {
                    clsErrorLog.Write(styleEx, "قالب‌بندی چاپ کاردکس اشخاص");
                    report = DefaultReport(false);
                    report.Render(false);
                }
                // Digits are converted after rendering because the values are formatted during
                // Render.
                ConvertRenderedDigits(report);
                report.Show();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ کاردکس اشخاص");
                AppMessageBox.Show("چاپ با خطا روبرو شد:\n" + ex.Message, "چاپ",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region DefaultReport
        /// <summary>
        /// Default report
        /// </summary>
        /// <param name="bolStyled">The bolStyled.</param>
        /// <returns>The result.</returns>
        private StiReport DefaultReport(bool bolStyled)
        {
            StiReport report = new StiReport();
            report.Load(Application.StartupPath + "\\Reports\\Customer_Report_1.mrt");
            // The business object is statementRows, which includes header rows; the condition on
            // RefrenceID -1 below prints those rows as bold document bands.
            report.RegBusinessObject("ReportDetails", "ReportDetails", statementRows);
            report.Dictionary.Synchronize();
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable(
                "Header", "ReportDate", typeof(string), DateTime.Now.ToShortDateString(), false));
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable(
                "Header", "Title", typeof(string), lblTitle.Text, false));

            // The second-quantity column is shown 20 units wide when more than one unit is
            // configured, and collapsed to width 0 otherwise.
            Stimulsoft.Report.Components.StiText quantityHeader = report.GetComponents()["HeaderReportDetails_Quantity2"]
                as Stimulsoft.Report.Components.StiText;
            Stimulsoft.Report.Components.StiText quantityData = report.GetComponents()["DataReportDetails_Quantity2"]
                as Stimulsoft.Report.Components.StiText;
            if (quantityHeader != null && quantityData != null)
            {
                quantityData.Width = quantityHeader.Width = clsOption.UnitCount > 1 ? 20 : 0;
            }

            Stimulsoft.Report.Components.StiDataBand data = report.Pages[0].Components.OfType<Stimulsoft.Report.Components.StiDataBand>().FirstOrDefault();
            // The shading, the mark colors, the row numbers and the note merging are added only to
            // the styled version; the plain fallback skips them.
            if (bolStyled && data != null)
            {
                foreach (Stimulsoft.Report.Components.StiText cell in data.Components.OfType<Stimulsoft.Report.Components.StiText>())
                {
                    // Text9 is shaded when a row's credit exceeds its debit.
                    if (cell.Name == "Text9")
                        cell.Conditions.Add(new Stimulsoft.Report.Components.StiCondition(
                            "(ReportDetails.Creditor ?? 0) > (ReportDetails.Debit ?? 0)",
                            Color.Black, CreditorShade, cell.Font, true));
                    // Every cell in a header row is bold on the document background color, and
                    // each cell also gets the mark colors.
                    cell.Conditions.Add(new Stimulsoft.Report.Components.StiCondition(
                        "ReportDetails.RefrenceID == -1", PrintAccent, PrintDocumentBack, new Font(cell.Font, FontStyle.Bold), true));
                    clsGridMarks.AddMarkConditions(cell, "ReportDetails.StatementMark");
                }
                Stimulsoft.Report.Components.StiText clmNumber = data.Components.OfType<Stimulsoft.Report.Components.StiText>().FirstOrDefault(t => t.Name == "Text5");
                // The row-number cell is rewritten only when it still holds the {Line} expression,
                // so that header and note rows print blank instead of counting.
                if (clmNumber != null && clmNumber.Text.Value == "{Line}")
                {
                    clmNumber.Text = "{ReportDetails.StatementRowNumber == 0 ? \"\" : ReportDetails.StatementRowNumber.ToString()}";
                    clmNumber.Type = Stimulsoft.Report.Components.StiSystemTextType.Expression;
                }
                Stimulsoft.Report.Components.StiText operationCell = data.Components.OfType<Stimulsoft.Report.Components.StiText>().FirstOrDefault(t => t.Name == "DataReportDetails_Operation");
                if (operationCell != null)
                {
                    string strOperation = operationCell.Text.Value.Trim();
                    // The operation expression is wrapped so that note rows print it empty; the
                    // merged note overlay shows their text instead.
                    if (strOperation.StartsWith("{") && strOperation.EndsWith("}"))
                        operationCell.Text = "{ReportDetails.StatementNote ? \"\" : "
                            + strOperation.Substring(1, strOperation.Length - 2) + "}";
                }
                MergeNoteRows(data, data.Width, data.Height, "ReportDetails.StatementNote", "ReportDetails.Operation");
            }
            // The amount cell shows StatementAmount in both the styled and the plain version.
            if (data != null)
            {
                Stimulsoft.Report.Components.StiText clmAmount = data.Components.OfType<Stimulsoft.Report.Components.StiText>().FirstOrDefault(t => t.Name == "Text9");
                if (clmAmount != null)
                {
                    clmAmount.Text = "{ReportDetails.StatementAmount}";
                    clmAmount.Type = Stimulsoft.Report.Components.StiSystemTextType.Expression;
                }
            }
            // The opening note and the summary values are added to every default report, styled or
            // plain.
            AddOpeningNote(report);
            ApplySummaryValues(report);
            return report;
        }
        #endregion

        #region ApplySummaryValues
        /// <summary>
        /// Applies the Summary Values.
        /// </summary>
        private void ApplySummaryValues(StiReport report)
        {
            if (report.Pages.Count == 0) return;
            decimal debit, creditor, balance;
            string type;
            // The printed totals come from the same TurnoverTotals as the on-screen tiles; the
            // balance keeps its sign here.
            TurnoverTotals(out debit, out creditor, out balance, out type);
            SetSummaryCell(report, "Text12", debit);
            SetSummaryCell(report, "Text14", creditor);
            SetSummaryCell(report, "Text16", balance);
        }
        #endregion

        #region SetSummaryCell
        /// <summary>
        /// Sets the Summary Cell.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        private static void SetSummaryCell(StiReport report, string name, decimal value)
        {
            Stimulsoft.Report.Components.StiText cell = report.GetComponents()[name] as Stimulsoft.Report.Components.StiText;
            if (cell == null) return;
            // Writes the figure as fixed text, so the template's own summary expression is not
            // evaluated for these cells.
            cell.Text = clsDigits.Convert(value.ToString("#,0.##"));
            cell.Type = Stimulsoft.Report.Components.StiSystemTextType.SystemVariables;
        }
        #endregion

        #region AddOpeningNote
        /// <summary>
        /// Adds the Opening Note.
        /// </summary>
        private void AddOpeningNote(StiReport report)
        {
            // Added only when the opening balance is excluded; the name check below keeps it from
            // being added twice to the same report.
            if (!OpeningHidden || report.Pages.Count == 0) return;
            Stimulsoft.Report.Components.StiPage page = report.Pages[0];
            Stimulsoft.Report.Components.StiBand summary = page.Components.OfType<Stimulsoft.Report.Components.StiBand>()
                .FirstOrDefault(b => b.Name == "ReportSummaryBand2");
            // Returns when the band is missing or when the note is already present.
            if (summary == null || summary.Components.OfType<Stimulsoft.Report.Components.StiText>().Any(t => t.Name == "OpeningNote")) return;

            double width = page.PageWidth - page.Margins.Left - page.Margins.Right;
            Stimulsoft.Report.Components.StiText total = summary.Components.OfType<Stimulsoft.Report.Components.StiText>().FirstOrDefault();
            // Moves the first text down 4 units and grows the band 4 units, so the 4-unit-high
            // note fits above it across the printable width.
            if (total != null) total.Top += 4;
            summary.Height += 4;
            Stimulsoft.Report.Components.StiText note = new Stimulsoft.Report.Components.StiText(new Stimulsoft.Base.Drawing.RectangleD(0, 0, width, 4));
            note.Name = "OpeningNote";
            note.Text = "بدون احتساب مانده از قبل";
            note.HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
            note.VertAlignment = Stimulsoft.Base.Drawing.StiVertAlignment.Center;
            note.Font = new Font(FirstFont(summary, new Font("Tahoma", 7)), FontStyle.Regular);
            note.TextBrush = new Stimulsoft.Base.Drawing.StiSolidBrush(PrintAccent);
            note.WordWrap = false;
            note.TextOptions.RightToLeft = true;
            summary.Components.Add(note);
        }
        #endregion

        #region MergeNoteRows
        /// <summary>
        /// Merges the Note Rows.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dblWidth">The dblWidth.</param>
        /// <param name="dblHeight">The dblHeight.</param>
        /// <param name="isNoteExpression">The isNoteExpression.</param>
        /// <param name="textExpression">The textExpression.</param>
        private static void MergeNoteRows(Stimulsoft.Report.Components.StiDataBand data, double dblWidth, double dblHeight, string isNoteExpression, string textExpression)
        {
            Font cellFont = FirstFont(data, new Font("Tahoma", 8));
            Color ink = Color.FromArgb(55, 65, 81);
            Stimulsoft.Report.Components.StiText noteCell = new Stimulsoft.Report.Components.StiText(new Stimulsoft.Base.Drawing.RectangleD(0, 0, dblWidth, dblHeight));
            noteCell.Name = "NoteMerged";
            // The overlay spans the whole data band and shows the note text only when the note
            // expression is true; on other rows it is empty.
            noteCell.Text = "{" + isNoteExpression + " ? " + textExpression + " : \"\"}";
            noteCell.HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Right;
            noteCell.VertAlignment = Stimulsoft.Base.Drawing.StiVertAlignment.Center;
            noteCell.Font = cellFont;
            noteCell.TextBrush = new Stimulsoft.Base.Drawing.StiSolidBrush(ink);
            // Borders default to none, so the overlay adds no lines on ordinary rows.
            noteCell.Border = new Stimulsoft.Base.Drawing.StiBorder(Stimulsoft.Base.Drawing.StiBorderSides.None, PrintGridLine, 0.5, Stimulsoft.Base.Drawing.StiPenStyle.Solid);
            noteCell.WordWrap = true;
            noteCell.CanGrow = false;
            noteCell.GrowToHeight = true;
            noteCell.Margins = new Stimulsoft.Report.Components.StiMargins(2, 2, 0, 0);
            noteCell.TextOptions.RightToLeft = true;
            // On note rows the condition sets a white background and full borders, so the overlay
            // covers the cells beneath it.
            noteCell.Conditions.Add(new Stimulsoft.Report.Components.StiCondition(
                isNoteExpression, ink, Color.White, cellFont, true, false, "", "",
                Stimulsoft.Report.Components.StiConditionBorderSides.All,
                Stimulsoft.Report.Components.StiConditionPermissions.TextColor
                | Stimulsoft.Report.Components.StiConditionPermissions.BackColor
                | Stimulsoft.Report.Components.StiConditionPermissions.Borders));
            // Added after the band's other cells, so it is drawn above them.
            data.Components.Add(noteCell);
        }
        #endregion

        #region ApplyMarksForPrint
        /// <summary>
        /// Applies the Marks For Print.
        /// </summary>
        private void ApplyMarksForPrint()
        {
            // Header and note rows get mark 0; every other row takes its mark from the marks
            // handle.
            foreach (sp_Report_Customer_CompleteResult r in statementRows)
                r.StatementMark = r.RefrenceID == -1 || r.StatementNote ? 0 : marks.Get(r);
        }
        #endregion

        #region PrintCustom
        /// <summary>
        /// Prints the Custom.
        /// </summary>
        private void PrintCustom()
        {
            // Prints the visible grid columns in their on-screen order with their current widths.
            List<GridViewDataColumn> columns =
                grdSerialList.Columns.Where(c => c.IsVisible).OrderBy(c => c.Index).ToList();
            if (columns.Count == 0 || !statementRows.Any(r => r.RefrenceID != -1)) return;
            try
            {
                ApplyMarksForPrint();
                StiReport report = new StiReport();
                report.Load(Application.StartupPath + "\\Reports\\Customer_Report_1.mrt");
                // The template's bands are replaced before the data is registered and the
                // dictionary synchronised, so the dictionary includes the new KardexRows fields.
                BuildCustomBands(report, columns);
                report.RegData(CustomSource, CustomPrintData(columns));
                report.Dictionary.Synchronize();
                // ReportDetails is still registered; the template's summary cells that named it
                // have already been replaced with fixed text.
                report.RegBusinessObject("ReportDetails", "ReportDetails", statementRows);
                report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable(
                    "Header", "ReportDate", typeof(string), DateTime.Now.ToShortDateString(), false));
                report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable(
                    "Header", "Title", typeof(string), lblTitle.Text, false));
                report.Render(false);
                ConvertRenderedDigits(report);
                report.Show();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ سفارشی کاردکس اشخاص");
                AppMessageBox.Show("چاپ سفارشی با خطا روبرو شد:\n" + ex.Message, "چاپ سفارشی",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region CustomPrintData
        /// <summary>
        /// Custom Print Data
        /// </summary>
        private DataTable CustomPrintData(List<GridViewDataColumn> columns)
        {
            DataTable data = new DataTable(CustomSource);
            data.Columns.Add("DocGroup", typeof(int));
            data.Columns.Add("DocTitle", typeof(string));
            data.Columns.Add("IsCreditor", typeof(int));
            data.Columns.Add("Mark", typeof(int));
            data.Columns.Add("IsNote", typeof(int));
            data.Columns.Add("NoteText", typeof(string));
            // Each visible column becomes a string field C0, C1 and so on, in the same order as
            // the columns list.
            for (int i = 0; i < columns.Count; i++) data.Columns.Add("C" + i.ToString(), typeof(string));
            foreach (sp_Report_Customer_CompleteResult r in statementRows.Where(r => r.RefrenceID != -1))
            {
                DataRow row = data.NewRow();
                row["DocGroup"] = r.StatementGroup;
                // IsCreditor is 1 when StatementAmount is negative, which drives the amount
                // shading in the custom layout.
                row["IsCreditor"] = r.StatementAmount < 0 ? 1 : 0;
                row["Mark"] = r.StatementMark;
                row["IsNote"] = r.StatementNote ? 1 : 0;
                row["NoteText"] = r.StatementNote ? clsDigits.Convert(r.Operation) : "";
                string title;
                row["DocTitle"] = clsDigits.Convert(groupTitles.TryGetValue(r.StatementGroup, out title) ? title : OpeningType);
                // Note rows get empty column cells and carry their text in NoteText for the merged
                // overlay.
                for (int i = 0; i < columns.Count; i++) row["C" + i.ToString()] = r.StatementNote ? "" : clsDigits.Convert(CellText(r, columns[i]));
                data.Rows.Add(row);
            }
            return data;
        }
        #endregion

        #region CellText
        /// <summary>
        /// Gets the display text of a cell.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns>The result.</returns>
        private static string CellText(sp_Report_Customer_CompleteResult row, GridViewDataColumn column)
        {
            string name = column.Name ?? "";
            // Custom field columns are read from ExtraFields; an unknown field or a missing value
            // gives an empty string.
            if (name.StartsWith("cf_"))
            {
                int fieldId;
                string value;
                return row.ExtraFields != null && int.TryParse(name.Substring("cf_".Length), out fieldId)
                    && row.ExtraFields.TryGetValue(fieldId, out value) ? value : "";
            }
            if (string.IsNullOrEmpty(column.FieldName)) return "";
            // Any other column is read from the row property named by its FieldName; a missing
            // property or a null value gives an empty string.
            PropertyInfo property = typeof(sp_Report_Customer_CompleteResult).GetProperty(column.FieldName);
            object value2 = property == null ? null : property.GetValue(row, null);
            if (value2 == null) return "";
            string format = string.IsNullOrEmpty(column.FormatString) ? "{0}" : column.FormatString;
            // Uses the column's own format. For example, row number 0 with {0:#,0;-#,0;} gives an
            // empty string, and an amount of 1234.5 with {0:#,0.##} gives 1,234.5 before trimming.
            return clsNumberDisplay.Trim(string.Format(column.FormatInfo ?? CultureInfo.CurrentCulture, format, value2));
        }
        #endregion

        #region BuildCustomBands
        /// <summary>
        /// Builds the Custom Bands.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="columns">The columns.</param>
        private void BuildCustomBands(StiReport report, List<GridViewDataColumn> columns)
        {
            Stimulsoft.Report.Components.StiPage page = report.Pages[0];
            double pageWidth = page.PageWidth - page.Margins.Left - page.Margins.Right;
            Stimulsoft.Report.Components.StiBand oldHeader = page.Components.OfType<Stimulsoft.Report.Components.StiHeaderBand>().FirstOrDefault();
            Stimulsoft.Report.Components.StiBand oldData = page.Components.OfType<Stimulsoft.Report.Components.StiDataBand>().FirstOrDefault();
            Font headerFont = FirstFont(oldHeader, new Font("Tahoma", 8, FontStyle.Bold));
            Font dataFont = FirstFont(oldData, new Font("Tahoma", 8));
            double headerHeight = oldHeader != null ? oldHeader.Height : 10;
            double dataHeight = oldData != null ? oldData.Height : 6;
            // The new bands go where the old header band was; without a header band they go at
            // position 1.
            int oldIndex = oldHeader != null ? page.Components.IndexOf(oldHeader) : 1;
            if (oldHeader != null) page.Components.Remove(oldHeader);
            if (oldData != null) page.Components.Remove(oldData);
            // More than eight columns switch a portrait page to landscape.
            if (columns.Count > 8 && page.Orientation != Stimulsoft.Report.Components.StiPageOrientation.Landscape)
            {
                double swappedWidth = page.PageWidth;
                double swappedHeight = page.PageHeight;
                page.Orientation = Stimulsoft.Report.Components.StiPageOrientation.Landscape;
                // Width and height are swapped only if the orientation change left the page taller
                // than wide.
                if (page.PageWidth < page.PageHeight)
                {
                    page.PageWidth = swappedHeight;
                    page.PageHeight = swappedWidth;
                }
            }
            double printableWidth = page.PageWidth - page.Margins.Left - page.Margins.Right;
            // The template's other bands are scaled to the new printable width. For example, going
            // from 190 to 277 multiplies each component's left and width by about 1.46.
            double ratio = printableWidth / pageWidth;
            foreach (Stimulsoft.Report.Components.StiBand band in page.Components.OfType<Stimulsoft.Report.Components.StiBand>())
            {
                foreach (Stimulsoft.Report.Components.StiComponent component in band.Components)
                {
                    if (ratio != 1)
                    {
                        component.Left *= ratio;
                        component.Width *= ratio;
                    }
                    Stimulsoft.Report.Components.StiText cell = component as Stimulsoft.Report.Components.StiText;
                    // The template's summary expressions over ReportDetails are replaced with
                    // computed text, since the new data band reads KardexRows.
                    if (cell != null && cell.Text.Value != null && cell.Text.Value.Contains("ReportDetails."))
                        cell.Text.Value = SummaryText(cell.Text.Value);
                }
            }

            Stimulsoft.Report.Components.StiHeaderBand header = new Stimulsoft.Report.Components.StiHeaderBand();
            header.Name = "CustomHeader"; header.Height = headerHeight; header.PrintOnAllPages = true;
            Stimulsoft.Report.Components.StiGroupHeaderBand group = new Stimulsoft.Report.Components.StiGroupHeaderBand();
            // Each document group prints its title on a band one unit taller than a data row, and
            // a group may be split across pages.
            group.Name = "CustomDocument"; group.Height = dataHeight + 1; group.KeepGroupTogether = false;
            group.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression("{KardexRows.DocGroup}");
            // Groups keep their data order instead of being sorted, so documents stay in statement
            // order.
            group.SortDirection = Stimulsoft.Report.Components.StiGroupSortDirection.None;
            Stimulsoft.Report.Components.StiDataBand data = new Stimulsoft.Report.Components.StiDataBand();
            data.Name = "CustomData"; data.DataSourceName = CustomSource; data.Height = dataHeight;
            if (report.Styles["ZebraRow"] != null) data.OddStyle = "ZebraRow";
            Stimulsoft.Report.Components.StiText documentTitle = PrintCell("CustomDocTitle", 0,
                printableWidth, group.Height, "{KardexRows.DocTitle}", new Font(dataFont, FontStyle.Bold),
                PrintDocumentBack, PrintAccent);
            documentTitle.HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Right;
            documentTitle.Margins = new Stimulsoft.Report.Components.StiMargins(2, 2, 0, 0);
            group.Components.Add(documentTitle);
            // Column widths are proportional to the grid widths, with a floor of 20. For example,
            // widths 100, 50 and 10 count as 100, 50 and 20, out of a total of 170.
            int pairTotal = columns.Sum(c => Math.Max(c.Width, 20));
            // Columns are laid from the right edge leftward, so the first grid column prints
            // rightmost for right-to-left reading.
            double x = printableWidth;
            for (int i = 0; i < columns.Count; i++)
            {
                double cellWidth = printableWidth * Math.Max(columns[i].Width, 20) / pairTotal;
                double cellX = x - cellWidth;
                x = cellX;
                Stimulsoft.Report.Components.StiText header2 = PrintCell("CustomH" + i.ToString(), cellX, cellWidth,
                    headerHeight, columns[i].HeaderText, headerFont, PrintAccent, Color.White);
                header2.Border = new Stimulsoft.Base.Drawing.StiBorder(Stimulsoft.Base.Drawing.StiBorderSides.All, Color.White, 0.5, Stimulsoft.Base.Drawing.StiPenStyle.Solid);
                header.Components.Add(header2);
                Stimulsoft.Report.Components.StiText cell = PrintCell("CustomD" + i.ToString(), cellX, cellWidth,
                    dataHeight, "{KardexRows.C" + i.ToString() + "}", dataFont, Color.Transparent, Color.Black);
                if (columns[i].WrapText) cell.HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Right;
                if (columns[i].Name == "clmAmount")
                    cell.Conditions.Add(new Stimulsoft.Report.Components.StiCondition("KardexRows.IsCreditor == 1",
                        Color.Black, CreditorShade, dataFont, true));
                clsGridMarks.AddMarkConditions(cell, "KardexRows.Mark");
                data.Components.Add(cell);
            }
            // The note overlay is added after the column cells so it covers them on note rows.
            MergeNoteRows(data, printableWidth, dataHeight, "KardexRows.IsNote == 1", "KardexRows.NoteText");
            // Header, group and data bands are inserted in that order at the old position.
            page.Components.Insert(oldIndex, header);
            page.Components.Insert(oldIndex + 1, group);
            page.Components.Insert(oldIndex + 2, data);
            AddOpeningNote(report);
        }
        #endregion

        #region SummaryText
        /// <summary>
        /// Replaces a summary expression with its computed text.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The result.</returns>
        private string SummaryText(string expression)
        {
            decimal debit, creditor, balance;
            string type;
            TurnoverTotals(out debit, out creditor, out balance, out type);
            string compact = expression.Replace(" ", "");
            decimal? value = null;
            // The balance pattern is tested first because it also contains the debit sum and would
            // otherwise match as debit.
            if (compact.Contains("Sum(ReportDetails.Debit)-Sum(ReportDetails.Creditor)")) value = balance;
            else if (compact.Contains("Sum(ReportDetails.Debit)")) value = debit;
            else if (compact.Contains("Sum(ReportDetails.Creditor)")) value = creditor;
            // Any other ReportDetails expression becomes empty text.
            if (value == null) return "";
            return clsDigits.Convert(value.Value.ToString("#,0.##"));
        }
        #endregion

        #region FirstFont
        /// <summary>
        /// First Font
        /// </summary>
        /// <param name="band">The band.</param>
        /// <param name="fallback">The fallback.</param>
        /// <returns>The result.</returns>
        private static Font FirstFont(Stimulsoft.Report.Components.StiBand band, Font fallback)
        {
            // Takes the font of the band's first text component; a missing band, an empty band or
            // a null font falls back to the given font.
            Stimulsoft.Report.Components.StiText text = band == null ? null : band.Components.OfType<Stimulsoft.Report.Components.StiText>().FirstOrDefault();
            return text == null || text.Font == null ? fallback : text.Font;
        }
        #endregion

        #region PrintCell
        /// <summary>
        /// Prints the Cell.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="x">The x.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="back">The back.</param>
        /// <param name="fore">The fore.</param>
        /// <returns>The result.</returns>
        private static Stimulsoft.Report.Components.StiText PrintCell(string name, double x, double width, double height, string text, Font font, Color back, Color fore)
        {
            Stimulsoft.Report.Components.StiText cell = new Stimulsoft.Report.Components.StiText(new Stimulsoft.Base.Drawing.RectangleD(x, 0, width, height));
            cell.Name = name;
            cell.Text = text;
            cell.HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center;
            cell.VertAlignment = Stimulsoft.Base.Drawing.StiVertAlignment.Center;
            cell.Font = font;
            cell.TextBrush = new Stimulsoft.Base.Drawing.StiSolidBrush(fore);
            cell.Border = new Stimulsoft.Base.Drawing.StiBorder(Stimulsoft.Base.Drawing.StiBorderSides.All, PrintGridLine, 0.5, Stimulsoft.Base.Drawing.StiPenStyle.Solid);
            cell.WordWrap = true;
            cell.CanGrow = true;
            cell.GrowToHeight = true;
            cell.TextOptions.RightToLeft = true;
            // A transparent back color leaves the cell without a brush.
            if (back != Color.Transparent) cell.Brush = new Stimulsoft.Base.Drawing.StiSolidBrush(back);
            return cell;
        }
        #endregion

        #region ConvertRenderedDigits
        /// <summary>
        /// Converts the Rendered Digits.
        /// </summary>
        /// <param name="report">The report.</param>
        private static void ConvertRenderedDigits(StiReport report)
        {
            if (report.RenderedPages == null) return;
            // Walks every rendered page after rendering and converts the digits in each text
            // component.
            foreach (object pageObject in report.RenderedPages)
            {
                foreach (object componentObject in ((Stimulsoft.Report.Components.StiPage)pageObject).GetComponents())
                {
                    Stimulsoft.Report.Components.StiText text = componentObject as Stimulsoft.Report.Components.StiText;
                    if (text == null || text.Text == null || string.IsNullOrEmpty(text.Text.Value)) continue;
                    string converted = clsDigits.Convert(text.Text.Value);
                    // Writes the text back only when conversion changed it.
                    if (converted != text.Text.Value) text.SetTextInternal(converted);
                }
            }
        }
        #endregion

        #region SendStatement
        /// <summary>
        /// Sends the Statement.
        /// </summary>
        private void SendStatement()
        {
            // Does nothing when only headers are visible, matching the disabled send button.
            if (!statementRows.Any(r => r.RefrenceID != -1)) return;
            frmSendMessenger.Open(this, () =>
            {
                // The balance comes from the last line of all rows, which is the running balance
                // without the opening-hidden adjustment used by the tiles.
                var last = allStatementRows.Where(r => r.RefrenceID != -1 && !r.StatementNote).LastOrDefault();
                decimal balance = last == null ? 0 : last.TotalAmount.GetValueOrDefault();
                string type = last == null ? "" : (last.AccountType ?? "").Trim();
                // The customer name is looked up only when an id is set; otherwise it stays empty
                // and the file name ends with a space.
                string customerName = StatementCustomerId != 0 ? clsMessengerDocuments.CustomerName(StatementCustomerId) : "";
                MessengerDocument doc = new MessengerDocument
                {
                    Kind = "statement",
                    Title = clsDigits.Convert(lblTitle.Text.Replace("کاردکس", "صورتحساب")),
                    FileName = "صورتحساب " + customerName,
                    CustomerId = StatementCustomerId,
                    CustomerName = customerName
                };
                if (StatementCustomerId != 0) clsMessengerDocuments.AddCustomerPhones(doc, StatementCustomerId);
                doc.Values = clsMessenger.CommonValues();
                doc.Values["نام"] = customerName;
                doc.Values["نوع"] = "صورتحساب";
                doc.Values["بازه"] = clsDigits.Convert(StatementPeriod ?? "");
                doc.Values["تاریخ"] = clsDigits.Convert(clsDateInput.ToText(DateTime.Now));
                // The balance is formatted, followed by the unit value from CommonValues and the
                // account type, and the price field reuses the same text.
                doc.Values["مانده"] = clsDigits.Convert((balance.ToString("#,0.##", clsPublic.farsi_Languege_Culture)
                    + " " + doc.Values["واحد"] + " " + type).Trim());
                doc.Values["مبلغ"] = doc.Values["مانده"];
                doc.Values["شماره"] = "";
                // Rendering goes through the same styled-then-plain path as PrintDefault, then
                // exports to PDF or to an image depending on asImage.
                doc.Render = (layout, asImage) =>
                {
                    ApplyMarksForPrint();
                    StiReport report = DefaultReport(true);
                    try { report.Render(false); }
                    catch (Exception ex)
                    {
                        clsErrorLog.Write(ex, "قالب‌بندی صورتحساب برای پیام‌رسان");
                        report = DefaultReport(false);
                        report.Render(false);
                    }
                    ConvertRenderedDigits(report);
                    return clsMessengerDocuments.Export(report, doc.FileName, asImage);
                };
                return doc;
            });
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Initializes the Component.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDataColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn7 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn8 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn9 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn10 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDataColumn11 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDataColumn12 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDataColumn13 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDataColumn14 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn15 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn16 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn17 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDataColumn18 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDataColumn19 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDataColumn20 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn21 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn22 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn23 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewDataColumn24 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.grdSerialList = new Telerik.WinControls.UI.RadGridView();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitle = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnPrint = new ObvaVo.Windows.Forms.Button(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList.MasterTemplate)).BeginInit();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdSerialList
            // 
            this.grdSerialList.AutoGenerateHierarchy = true;
            this.grdSerialList.AutoSizeRows = true;
            this.grdSerialList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSerialList.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdSerialList.Location = new System.Drawing.Point(0, 49);
            this.grdSerialList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.grdSerialList.MasterTemplate.AllowAddNewRow = false;
            this.grdSerialList.MasterTemplate.AllowCellContextMenu = false;
            this.grdSerialList.MasterTemplate.AllowDeleteRow = false;
            this.grdSerialList.MasterTemplate.AllowEditRow = false;
            this.grdSerialList.MasterTemplate.AutoExpandGroups = true;
            
            gridViewDataColumn1.FieldName = "Date";
            gridViewDataColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDataColumn1.FormatString = "{0:d}";
            gridViewDataColumn1.HeaderText = "تاریخ عملکرد";
            gridViewDataColumn1.Name = "clmDate";
            gridViewDataColumn1.Width = 105;
            gridViewDataColumn1.WrapText = true;
            gridViewDataColumn2.FieldName = "DateTimeOFRegister";
            gridViewDataColumn2.HeaderText = "زمان ثبت در سیستم";
            gridViewDataColumn2.IsVisible = false;
            gridViewDataColumn2.Name = "clmTime";
            gridViewDataColumn2.Width = 100;
            gridViewDataColumn2.WrapText = true;
            gridViewDataColumn3.FieldName = "MainDocumentID";
            gridViewDataColumn3.HeaderText = "شماره سند کلی";
            gridViewDataColumn3.IsVisible = false;
            gridViewDataColumn3.Name = "clmMainDocumentID";
            gridViewDataColumn3.Width = 73;
            gridViewDataColumn3.WrapText = true;
            gridViewDataColumn4.FieldName = "DocumentNumber";
            gridViewDataColumn4.HeaderText = "شماره سند/فاکتور";
            gridViewDataColumn4.Name = "clmDocumentNumber";
            gridViewDataColumn4.Width = 80;
            gridViewDataColumn4.WrapText = true;
            gridViewDataColumn5.FieldName = "RefrenceName";
            gridViewDataColumn5.HeaderText = "نوع عملیات";
            gridViewDataColumn5.IsVisible = false;
            gridViewDataColumn5.Name = "clmRefrenceName";
            gridViewDataColumn5.VisibleInColumnChooser = false;
            gridViewDataColumn5.Width = 90;
            gridViewDataColumn5.WrapText = true;
            gridViewDataColumn6.FieldName = "Operation";
            gridViewDataColumn6.HeaderText = "شرح عملیات";
            gridViewDataColumn6.Name = "clmOperation";
            gridViewDataColumn6.Width = 256;
            gridViewDataColumn6.WrapText = true;
            gridViewDataColumn7.FieldName = "AccountID";
            gridViewDataColumn7.HeaderText = "AccountID";
            gridViewDataColumn7.IsVisible = false;
            gridViewDataColumn7.Name = "clmAccountID";
            gridViewDataColumn7.VisibleInColumnChooser = false;
            gridViewDataColumn7.Width = 49;
            gridViewDataColumn8.FieldName = "InvoiceID";
            gridViewDataColumn8.HeaderText = "InvoiceID";
            gridViewDataColumn8.IsVisible = false;
            gridViewDataColumn8.Name = "clmInvoiceID";
            gridViewDataColumn8.VisibleInColumnChooser = false;
            gridViewDataColumn8.Width = 49;
            gridViewDataColumn9.FieldName = "DebitID";
            gridViewDataColumn9.HeaderText = "DebitID";
            gridViewDataColumn9.IsVisible = false;
            gridViewDataColumn9.Name = "clmDebitID";
            gridViewDataColumn9.VisibleInColumnChooser = false;
            gridViewDataColumn9.Width = 90;
            gridViewDataColumn10.FieldName = "CreditorID";
            gridViewDataColumn10.HeaderText = "CreditorID";
            gridViewDataColumn10.HeaderTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewDataColumn10.IsVisible = false;
            gridViewDataColumn10.Name = "clmCreditorID";
            gridViewDataColumn10.VisibleInColumnChooser = false;
            gridViewDataColumn10.Width = 47;
            gridViewDataColumn11.DataEditFormatString = "{0:#,#.##}";
            gridViewDataColumn11.FieldName = "Quantity1";
            gridViewDataColumn11.FormatString = "{0:#,#.##}";
            gridViewDataColumn11.HeaderText = "تعداد";
            gridViewDataColumn11.Name = "clmQuantity1";
            gridViewDataColumn11.Width = 80;
            gridViewDataColumn12.DataEditFormatString = "{0:#,#.##}";
            gridViewDataColumn12.FieldName = "Quantity2";
            gridViewDataColumn12.FormatString = "{0:#,#.##}";
            gridViewDataColumn12.HeaderText = "تعداد 2";
            gridViewDataColumn12.IsVisible = false;
            gridViewDataColumn12.Name = "clmQuantity2";
            gridViewDataColumn12.Width = 80;
            gridViewDataColumn13.DataEditFormatString = "{0:#,#.##}";
            gridViewDataColumn13.FieldName = "Quantity3";
            gridViewDataColumn13.FormatString = "{0:#,#.##}";
            gridViewDataColumn13.HeaderText = "3 تعداد";
            gridViewDataColumn13.IsVisible = false;
            gridViewDataColumn13.Name = "clmQuantity3";
            gridViewDataColumn13.Width = 80;
            gridViewDataColumn14.DataEditFormatString = "{0:#,#.##}";
            gridViewDataColumn14.FieldName = "UnitPrice";
            gridViewDataColumn14.FormatString = "{0:#,#.##}";
            gridViewDataColumn14.HeaderText = "مبلغ فی";
            gridViewDataColumn14.Name = "clmUnitPrice";
            gridViewDataColumn14.Width = 100;
            gridViewDataColumn15.FieldName = "UnitName1";
            gridViewDataColumn15.HeaderText = "واحد شمارش";
            gridViewDataColumn15.IsVisible = false;
            gridViewDataColumn15.Name = "clmUnitName1";
            gridViewDataColumn15.Width = 70;
            gridViewDataColumn15.WrapText = true;
            gridViewDataColumn16.FieldName = "UnitName2";
            gridViewDataColumn16.HeaderText = "واحد شمارش 2";
            gridViewDataColumn16.IsVisible = false;
            gridViewDataColumn16.Name = "clmUnitName2";
            gridViewDataColumn16.Width = 70;
            gridViewDataColumn16.WrapText = true;
            gridViewDataColumn17.FieldName = "UnitName3";
            gridViewDataColumn17.HeaderText = "واحد شمارش 3";
            gridViewDataColumn17.IsVisible = false;
            gridViewDataColumn17.Name = "clmUnitName3";
            gridViewDataColumn17.Width = 70;
            gridViewDataColumn17.WrapText = true;
            gridViewDataColumn18.DataEditFormatString = "{0:#,#.##}";
            gridViewDataColumn18.FieldName = "Debit";
            gridViewDataColumn18.FormatString = "{0:#,#.##}";
            gridViewDataColumn18.HeaderText = "بدهکار";
            gridViewDataColumn18.Name = "clmDebit";
            gridViewDataColumn18.Width = 120;
            gridViewDataColumn18.WrapText = true;
            gridViewDataColumn19.DataEditFormatString = "{0:#,#.##}";
            gridViewDataColumn19.FieldName = "Creditor";
            gridViewDataColumn19.FormatString = "{0:#,#.##}";
            gridViewDataColumn19.HeaderText = "بستانکار";
            gridViewDataColumn19.Name = "clmCreditor";
            gridViewDataColumn19.Width = 120;
            gridViewDataColumn19.WrapText = true;
            gridViewDataColumn20.DataEditFormatString = "{0:#,#.##}";
            gridViewDataColumn20.FieldName = "TotalAmount";
            gridViewDataColumn20.FormatString = "{0:#,#.##}";
            gridViewDataColumn20.HeaderText = "مانده";
            gridViewDataColumn20.Name = "clmTotalAmount";
            gridViewDataColumn20.Width = 140;
            gridViewDataColumn21.FieldName = "RepositoryName";
            gridViewDataColumn21.HeaderText = "نام انبار";
            gridViewDataColumn21.IsVisible = false;
            gridViewDataColumn21.Name = "clmRepositoryName";
            gridViewDataColumn21.Width = 90;
            gridViewDataColumn21.WrapText = true;
            gridViewDataColumn22.FieldName = "RepositoryCod";
            gridViewDataColumn22.HeaderText = "کد انبار";
            gridViewDataColumn22.IsVisible = false;
            gridViewDataColumn22.Name = "clmRepositoryCod";
            gridViewDataColumn22.Width = 45;
            gridViewDataColumn22.WrapText = true;
            gridViewDataColumn23.FieldName = "AccountType";
            gridViewDataColumn23.HeaderText = "نوع حساب";
            gridViewDataColumn23.Name = "clmNoeHesab";
            gridViewDataColumn23.Width = 70;
            gridViewDataColumn24.FieldName = "RowDescription";
            gridViewDataColumn24.HeaderText = "شرح ردیف";
            gridViewDataColumn24.Name = "clmRowDescription";
            gridViewDataColumn24.Width = 180;
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn1);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn2);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn3);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn4);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn5);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn6);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn7);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn8);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn9);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn10);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn11);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn12);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn13);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn14);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn15);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn16);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn17);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn18);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn19);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn20);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn21);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn22);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn23);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDataColumn24);
            this.grdSerialList.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdSerialList.Name = "grdSerialList";
            this.grdSerialList.Size = new System.Drawing.Size(1028, 488);
            this.grdSerialList.TabIndex = 12;
            this.grdSerialList.Text = "radGridView1";
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.lblTitle);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(1028, 49);
            this.panelHeaderFooterBody2.TabIndex = 1;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.ReportHeader;
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.Font = new System.Drawing.Font("2  Titr", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitle.Size = new System.Drawing.Size(1028, 49);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "---";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.btnPrint);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 537);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(1028, 52);
            this.panelHeaderFooterBody1.TabIndex = 0;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.ReportHeader;
            // 
            // btnPrint
            // 
            this.btnPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrint.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnPrint.FlatAppearance.BorderSize = 0;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnPrint.Image_On_Focuse = null;
            this.btnPrint.Image_On_Lost_Focuse = null;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(0, 0);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(116, 52);
            this.btnPrint.TabIndex = 1;
            this.btnPrint.Text = "چاپ";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseCompatibleTextRendering = true;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // frmCustomerReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1028, 589);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdSerialList);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Child;
            this.Name = "frmCustomerReport";
            this.Text = "کاردکس اشخاص";
            this.Activated += new System.EventHandler(this.frmCustomerReport_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList)).EndInit();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Backing field for StatementPeriod; never null because the setter replaces null with an
        /// empty string.
        /// </summary>
        private string statementPeriod = "";
        private static readonly Color HeaderBack = Color.FromArgb(241, 245, 249);
        private static readonly Color HeaderInk = Color.FromArgb(51, 65, 85);
        private static readonly Color HeaderLine = Color.FromArgb(148, 163, 184);
        private static readonly Font headerFont = CheckFormKit.Bold(9.5F);
        /// <summary>
        /// Columns sized by their content in FitColumnWidths; every other visible column is
        /// flexible.
        /// </summary>
        private static readonly string[] NaturalColumns = new[] { "clmRowNumber", "clmDate", "clmDocumentNumber", "clmQuantity1", "clmQuantity2", "clmQuantity3",
            "clmUnitPrice", "clmDebit", "clmCreditor", "clmAmount", "clmAmountType", "clmTotalAmount", "clmNoeHesab", "clmRepositoryCod", "clmMainDocumentID" };
        private Font groupFont = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(178)));
        /// <summary>
        /// Every row from the last SetStatement, in the order that running balances follow.
        /// </summary>
        private List<sp_Report_Customer_CompleteResult> allStatementRows = new List<sp_Report_Customer_CompleteResult>();
        /// <summary>
        /// The rows left after the type and mark filters, including header rows; the grid binds
        /// this list without the headers.
        /// </summary>
        private List<sp_Report_Customer_CompleteResult> statementRows = new List<sp_Report_Customer_CompleteResult>();
        /// <summary>
        /// Maps StatementGroup to the date and operation text from that group's header row.
        /// </summary>
        private Dictionary<int, string> groupTitles = new Dictionary<int, string>();
        /// <summary>
        /// Maps StatementGroup to its document type; a group missing here is treated as opening.
        /// </summary>
        private Dictionary<int, string> groupTypes = new Dictionary<int, string>();
        /// <summary>
        /// Type names currently hidden; read by ShowStatement, OpeningHidden and the filter
        /// caption.
        /// </summary>
        private readonly HashSet<string> hiddenTypes = new HashSet<string>();
        private static readonly Color CreditorShade = Color.FromArgb(254, 240, 240);
        private static readonly Color PrintAccent = Color.FromArgb(31, 58, 95);
        private static readonly Color PrintGridLine = Color.FromArgb(203, 213, 225);
        private static readonly Color PrintDocumentBack = Color.FromArgb(226, 234, 246);
        private List<ProductCustomField> productFields = new List<ProductCustomField>();
        public ObvaVo.Windows.Forms.Button btnPrint;
        protected internal RadGridView grdSerialList;
        private PanelHeaderFooterBody panelHeaderFooterBody1;
        private PanelHeaderFooterBody panelHeaderFooterBody2;
        protected internal ObvaVo.Windows.Forms.Label lblTitle;
        private System.ComponentModel.IContainer components;
    }
}
