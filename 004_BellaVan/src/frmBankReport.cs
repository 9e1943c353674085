/*
 * Shows a bank-account turnover report. The user picks one account, or an "all accounts" entry
 * when more than one exists, and a date range. LoadReport then asks clsBankReport.Load for a
 * Result and keeps it in a field, and fills the summary tiles, the footer message and the grid
 * from it. Changes to the operation filter or the search box only re-run Fill, which rebuilds the
 * grid through VisibleRows from the stored result without querying again. Enter or the context
 * menu opens a row's document in the existing accounting or pay/receipt form. Print lays the
 * visible rows onto landscape pages through a PrintPage handler that keeps its place between
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan;
using BellaVan.Classes;
using static BellaVan.Classes.EnumarationAccount;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// گزارش حساب بانکی: مانده ابتدا، همه واریزها، همه برداشت‌ها و مانده پایان؛ با شماره و
    /// صاحب هر چک و بانک مبدأ و مقصدِ انتقال‌ها و صندوق واریزهای نقدی. مشاهده، اصلاح و چاپ سند
    /// هر ردیف با استفاده از فرم حسابداری موجود انجام می‌شود.
    /// </summary>
    [MarkableReport]
    public class frmBankReport : frmJaltelin
    {
        /// <summary>
        /// Compared with BankAccount.BankId in LoadBanks to pick the first selection; when nothing
        /// matches, the first real account is selected.
        /// </summary>
        private readonly int initialBankId;
        /// <summary>
        /// Set once OnLoad has laid out the fields and filled the bank list. Until then a bank
        /// selection change does not load a report, and OnLoad's setup block runs only on the first
        /// call.
        /// </summary>
        private bool placed;
        /// <summary>
        /// True while OnLoad fills the bank combo, so that setting SelectedIndex there does not
        /// start a report before the date range is set.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Last successfully loaded report, or null after a failed load. Fill, VisibleRows and
        /// Print all read it, so filtering and printing reuse it instead of reloading.
        /// </summary>
        private clsBankReport.Result result;
        /// <summary>
        /// Range and scope of the loaded result, captured only after a successful load. Tiles and
        /// printed headings therefore describe the data, not whatever is currently typed in the
        /// date boxes.
        /// </summary>
        private DateTime reportFrom;
        private DateTime reportTo;
        private bool allBanks;
        private string reportBank = "";

        /// <summary>
        /// Text colours shared by the deposit and withdrawal tiles and their grid columns;
        /// OpeningBack is the background of the opening-balance row in the grid.
        /// </summary>
        private static readonly Color DepositInk = Color.FromArgb(21, 128, 61);
        private static readonly Color WithdrawInk = Color.FromArgb(194, 65, 12);
        private static readonly Color OpeningBack = Color.FromArgb(254, 249, 231);

        #region واژها

        private SettingsCard cardFilter;
        private ComboBox cmbBank;
        private ObvaVo.Windows.Forms.MaskedTextBox mskFrom;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTo;
        private Button btnShow;
        private ComboBox cmbFilter;
        private TextBox txtSearch;
        /// <summary>
        /// Each tile gets a value label and a note label, handed back through Tile's out parameters
        /// and written by LoadReport.
        /// </summary>
        private Label lblOpening, lblDeposit, lblWithdraw, lblClosing;
        private Label lblOpeningNote, lblDepositNote, lblWithdrawNote, lblClosingNote;
        private Label lblCount;
        private DataGridView grid;
        private Label lblMessage;
        private Button btnPrint, btnPreview;
        private ContextMenuStrip menu;
        private ToolStripMenuItem mnuView, mnuEdit, mnuPrintDocument, mnuTrack;

        /// <summary>ردیف نمایشی گِرید؛ ردیف اصلی گزارش در Source نگه داشته می‌شود.</summary>
        private class GridRow
        {
            /// <summary>
            /// The report row behind each display row; cell formatting, the context menu, colour
            /// marks and document opening read flags and amounts from it.
            /// </summary>
            public clsBankReport.Row Source;
            /// <summary>
            /// Every display property is a preformatted string; AddColumn binds each column to one
            /// of them by DataPropertyName.
            /// </summary>
            public string Index { get; set; }
            public string Date { get; set; }
            public string Document { get; set; }
            public string Bank { get; set; }
            public string Operation { get; set; }
            public string Party { get; set; }
            public string Description { get; set; }
            public string CheckNumber { get; set; }
            public string CheckDue { get; set; }
            public string Deposit { get; set; }
            public string Withdraw { get; set; }
            public string Balance { get; set; }
            public string Tag { get; set; }
        }

        #endregion

        #region سازنده و ساخت فرم

        /// <summary>
        /// Passes bank id 0 to the main constructor.
        /// </summary>
        public frmBankReport() : this(0) { }

        /// <summary>
        /// <paramref name="bankId"/> بانکی است که ابتدا انتخاب می‌شود؛ اگر پیدا نشود
        /// اولین حساب فهرست انتخاب می‌شود.
        /// </summary>
        public frmBankReport(int bankId)
        {
            initialBankId = bankId;

            ModernFields = false;
            KeyPreview = true;
            Text = "گزارش بانک";
            var work = Screen.PrimaryScreen.WorkingArea;
            // Caps the client area at 1400×860 and shrinks it to the primary screen's working area
            // less a margin; a 1366×728 working area gives 1346×688.
            ClientSize = new Size(Math.Min(1400, work.Width - 20), Math.Min(860, work.Height - 40));
            MinimumSize = new Size(1100, 640);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            // Creates all controls here; field positions are set later in OnLoad, once the filter
            // card has its laid-out width.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Creates the filter controls, four summary tiles, the grid with its columns and handlers,
        /// the footer buttons and the banner, then adds them to the form. Field positions inside
        /// the filter card are left to PlaceFields.
        /// </summary>
        private void BuildLayout()
        {
            var accent = CheckFormKit.Accent;

            // Search combo whose two text lines come from BankAccount.Title and Detail; items of
            // any other type show their ToString text.
            var bank = new frmCheckDeposit.SearchCombo { TitleOf = o => o is clsBankReport.BankAccount ? ((clsBankReport.BankAccount)o).Title : Convert.ToString(o), DetailOf = o => o is clsBankReport.BankAccount ? ((clsBankReport.BankAccount)o).Detail : "", SearchHint = "جستجوی نام بانک، شعبه یا شماره حساب", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // Picking another account reloads at once, but only after OnLoad has finished (placed)
            // and not while LoadBanks is filling the list (loading).
            bank.SelectedIndexChanged += delegate { if (placed && !loading) LoadReport(); };
            bank.Picked += delegate { FocusField(mskFrom); };
            cmbBank = bank;

            // The date range of these boxes is set later in OnLoad through
            // clsDateInput.SetReportRange.
            mskFrom = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.Date, Text = "13" };
            mskTo = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.Date, Text = "13" };

            btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            btnShow.Click += delegate { LoadReport(); };

            cmbFilter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // Filter names come from clsBankReport. VisibleRows passes the selected index to
            // clsBankReport.Matches, and Print treats any index above 0 as an active filter.
            cmbFilter.Items.AddRange(clsBankReport.FilterNames);
            cmbFilter.SelectedIndex = 0;
            // Filter and search changes re-run Fill only, against the stored result.
            cmbFilter.SelectedIndexChanged += delegate { Fill(); };

            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 60 };
            txtSearch.TextChanged += delegate { Fill(); };
            // Down arrow moves from the search box into the grid when it has rows; the grid's Up
            // handler on row 0 returns here, so the keyboard can move between the two.
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Down && grid.RowCount > 0) { e.Handled = true; grid.Focus(); } };

            cardFilter = CheckFormKit.FieldCard("حساب بانکی و بازه گزارش", accent);

            var tiles = new TableLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, ColumnCount = 4, RowCount = 1, Margin = new Padding(0, 4, 0, 4) };
            for (int i = 0; i < 4; i++) tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            // Tile hands back the labels that LoadReport later writes into.
            tiles.Controls.Add(Tile("مانده ابتدای دوره", CheckFormKit.Muted, out lblOpening, out lblOpeningNote), 0, 0);
            tiles.Controls.Add(Tile("جمع واریزها (بدهکار)", DepositInk, out lblDeposit, out lblDepositNote), 1, 0);
            tiles.Controls.Add(Tile("جمع برداشت‌ها (بستانکار)", WithdrawInk, out lblWithdraw, out lblWithdrawNote), 2, 0);
            tiles.Controls.Add(Tile("مانده پایان دوره", accent, out lblClosing, out lblClosingNote), 3, 0);

            lblCount = new Label();
            var gridCard = CheckFormKit.Card("گردش حساب", lblCount, accent);
            grid = CheckFormKit.Grid();
            // Rows size to their displayed cells so that wrapped descriptions show in full.
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            grid.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(249, 250, 252);
            AddColumn("Index", "ردیف", 50);
            AddColumn("Date", "تاریخ", 88);
            AddColumn("Document", "سند", 64);
            // Hidden by default; LoadReport shows this column only for the all-accounts report.
            AddColumn("Bank", "حساب بانکی", 170).Visible = false;
            AddColumn("Operation", "عملیات", 150);
            AddColumn("Party", "طرف حساب / صاحب چک", 190);
            // The description column takes the remaining width, keeps at least 220, and wraps.
            var description = AddColumn("Description", "شرح کامل", 300);
            description.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            description.MinimumWidth = 220;
            description.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            AddColumn("CheckNumber", "شماره چک", 96);
            AddColumn("CheckDue", "سررسید چک", 88);
            AddColumn("Deposit", "واریز", 118).DefaultCellStyle.ForeColor = DepositInk;
            AddColumn("Withdraw", "برداشت", 118).DefaultCellStyle.ForeColor = WithdrawInk;
            AddColumn("Balance", "مانده", 128).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            AddColumn("Tag", "تشخیص", 56);
            grid.CellFormatting += GridCellFormatting;
            // Double-clicking a data row opens its document in View mode; header clicks have
            // RowIndex -1 and are ignored.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) OpenCurrent(DocumentAction.View); };
            grid.KeyDown += (s, e) =>
            {
                // Enter is suppressed so the grid does not also move to the next row before the
                // document opens.
                if (e.KeyCode == Keys.Return) { e.Handled = true; e.SuppressKeyPress = true; OpenCurrent(DocumentAction.View); }
                else if (e.KeyCode == Keys.Up && grid.CurrentCell != null && grid.CurrentCell.RowIndex == 0) { e.Handled = true; FocusField(txtSearch); }
            };

            // Right-click first makes the clicked row current, so the menu's Opening handler and
            // its actions work on the row under the mouse. Math.Max turns the row-header column
            // index -1 into 0.
            grid.CellMouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
                    grid.CurrentCell = grid.Rows[e.RowIndex].Cells[Math.Max(0, e.ColumnIndex)];
            };
            BuildMenu();
            grid.ContextMenuStrip = menu;
            // Colour marks are stored under "BankReport" and keyed by MarkKey. The opening-balance
            // row cannot be marked.
            clsGridMarks.Attach(grid, "BankReport", o =>
                MarkKey(((GridRow)o).Source)).Markable = o => !((GridRow)o).Source.IsOpening;

            CheckFormKit.CardBody(gridCard).Controls.Add(grid);

            var root = CheckFormKit.Root(128, 98, 0);
            root.Controls.Add(cardFilter, 0, 0);
            root.Controls.Add(tiles, 0, 1);
            root.Controls.Add(gridCard, 0, 2);

            lblMessage = new Label();
            // F9 and F8 trigger these same actions through ProcessCmdKey, checking each button's
            // Enabled state first.
            btnPrint = CheckFormKit.NewButton("چاپ" + Environment.NewLine + "(F9)", true);
            btnPrint.Name = "btnPrintBankReport";
            btnPrint.Width = 120;
            btnPrint.Click += delegate { Print(false); };
            btnPreview = CheckFormKit.NewButton("پیش‌نمایش" + Environment.NewLine + "(F8)", false);
            btnPreview.Name = "btnPreviewBankReport";
            btnPreview.Width = 120;
            btnPreview.Click += delegate { Print(true); };
            var exit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            exit.Name = "btnExitBankReport";
            exit.Width = 120;
            exit.Click += delegate { Close(); };

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnPrint, btnPreview, exit));
            Controls.Add(CheckFormKit.Banner("گزارش حساب بانکی",
                "گردش کامل حساب با شماره و صاحب هر چک، بانک مبدأ و مقصد انتقال‌ها و صندوق واریزهای نقدی" +
                "   •   F5 نمایش   •   Enter مشاهده سند   •   کلیک راست: اصلاح، چاپ سند و رهگیری چک",
                "\uE825".ToString(), accent));
        }

        /// <summary>کلید پایدار ردیف برای نشانه رنگی؛ مانده در آن نیست.</summary>
        private static string MarkKey(clsBankReport.Row r)
        {
            // Builds the key from the bank, account, document type, check number, category and
            // both amounts, all with invariant formatting. Bank 3, account 120, type 2, check
            // "45", category 1, deposit 500000 and withdraw 0 give "B3:120:2:45:1:500000:0". The
            // running balance is left out, so a mark stays when earlier rows change the balance.
            // Rows that agree on every one of these fields share a key and therefore a mark.
            return "B" + r.BankAccountId + ":" + r.AccountID + ":" + r.DocumentType + ":" + r.CheckNumber + ":" +
                   (int)r.Category + ":" + r.Deposit.ToString(CultureInfo.InvariantCulture) + ":" +
                   r.Withdraw.ToString(CultureInfo.InvariantCulture);
        }

        private DataGridViewTextBoxColumn AddColumn(string property, string header, int width)
        {
            // Naming the column "clm" + property is what lets LoadReport and GridCellFormatting
            // find "clmBank", "clmBalance" and "clmTag".
            var column = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            column.DataPropertyName = property;
            return column;
        }

        /// <summary>کارت یک شاخص در نوار بالا: عنوان، مقدار به رنگ همان شاخص و توضیح کوتاه.</summary>
        private static Panel Tile(string title, Color color, out Label value, out Label note)
        {
            // The right padding of 18 leaves room for the 4-pixel colour strip painted at the
            // tile's right edge.
            var tile = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Margin = new Padding(4), Padding = new Padding(10, 8, 18, 6) };
            tile.Paint += (s, e) =>
            {
                using (var line = new Pen(CheckFormKit.Hairline)) e.Graphics.DrawRectangle(line, 0, 0, tile.Width - 1, tile.Height - 1);
                using (var strip = new SolidBrush(color)) e.Graphics.FillRectangle(strip, tile.Width - 5, 0, 4, tile.Height);
            };
            // The border and strip are drawn from the current size, so the tile repaints whenever
            // it is resized.
            tile.Resize += (s, e) => tile.Invalidate();
            var titleLabel = TileLabel(title, CheckFormKit.Regular(8.75f), CheckFormKit.Muted, 20);
            // The muted tile (opening balance) shows its value in normal ink; the other tiles use
            // their own colour.
            value = TileLabel("-", CheckFormKit.Bold(14f), color == CheckFormKit.Muted ? CheckFormKit.Ink : color, 34);
            note = TileLabel("", CheckFormKit.Regular(8.25f), CheckFormKit.Muted, 20);
            // Top-docked controls are laid out starting from the last one added, so adding note,
            // value, title in this order puts the title on top.
            tile.Controls.Add(note);
            tile.Controls.Add(value);
            tile.Controls.Add(titleLabel);
            return tile;
        }

        private static Label TileLabel(string text, Font font, Color color, int height)
        {
            return new Label
            {
                Text = text,
                Dock = DockStyle.Top,
                Height = height,
                AutoSize = false,
                AutoEllipsis = true,
                BackColor = Color.Transparent,
                Font = font,
                ForeColor = color,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft
            };
        }

        /// <summary>
        /// Builds the row context menu. Its Opening handler decides, for each row, which items are
        /// available.
        /// </summary>
        private void BuildMenu()
        {
            menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5f) };
            mnuView = new ToolStripMenuItem("مشاهده سند", null, delegate { OpenCurrent(DocumentAction.View); }) { ShortcutKeyDisplayString = "Enter" };
            mnuEdit = new ToolStripMenuItem("اصلاح سند", null, delegate { OpenCurrent(DocumentAction.Edit); });
            mnuPrintDocument = new ToolStripMenuItem("چاپ سند", null, delegate { OpenCurrent(DocumentAction.Print); });
            mnuTrack = new ToolStripMenuItem("رهگیری چک", null, delegate { TrackCheck(CurrentRow()); });
            menu.Items.AddRange(new ToolStripItem[] { mnuView, mnuEdit, mnuPrintDocument, new ToolStripSeparator(), mnuTrack });
            menu.Opening += (s, e) =>
            {
                var row = CurrentRow();
                // No menu for an empty grid or the opening row. Document items are enabled only
                // for types CanOpen accepts, and check tracking only when the row has a check
                // number.
                if (row == null || row.IsOpening) { e.Cancel = true; return; }
                bool viewable = CanOpen(row);
                mnuView.Enabled = mnuEdit.Enabled = mnuPrintDocument.Enabled = viewable;
                mnuTrack.Enabled = row.CheckNumber.Length > 0;
                // The View caption names the document kind and number, e.g. the receipt title
                // followed by its number.
                mnuView.Text = "مشاهده " + clsDigits.Convert(DocumentTitle(row));
            };
        }

        /// <summary>
        /// Lays the fields out from the card's right edge leftward, subtracting each width plus 8
        /// each time; the search box gets the space that is left. On a 1300-wide card, right starts
        /// at 1284, drops by 898 of widths and 40 of spacing to 346, and the search box gets
        /// max(120, 346-16) = 330 at x = 16.
        /// </summary>
        private void PlaceFields()
        {
            var anchorToRight = AnchorStyles.Top | AnchorStyles.Right;
            var anchorToLeft = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            int y = 44;
            const int spacing = 8;
            int right = cardFilter.Width - 16;

            const int bankWidth = 340;
            CheckFormKit.PlaceField(cardFilter, "حساب بانکی", cmbBank, right - bankWidth, bankWidth, y, anchorToRight);
            right -= bankWidth + spacing;
            const int dateWidth = 124;
            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, right - dateWidth, dateWidth, y, anchorToRight);
            right -= dateWidth + spacing;
            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, right - dateWidth, dateWidth, y, anchorToRight);
            right -= dateWidth + spacing;
            const int filterWidth = 200;
            CheckFormKit.PlaceField(cardFilter, "نوع عملیات", cmbFilter, right - filterWidth, filterWidth, y, anchorToRight);
            right -= filterWidth + spacing;
            const int buttonWidth = 110;
            CheckFormKit.PlaceButton(cardFilter, btnShow, right - buttonWidth, buttonWidth, y, anchorToRight);
            right -= buttonWidth + spacing;

            int searchWidth = Math.Max(120, right - spacing * 2);
            // The search box is anchored left and right so it grows and shrinks with the card,
            // while the other fields stay pinned to the right.
            CheckFormKit.PlaceField(cardFilter, "جستجو در گزارش (شماره چک، نام، شرح، مبلغ)", txtSearch, spacing * 2, searchWidth, y, anchorToLeft);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Forces layout first so cardFilter already has its final width when PlaceFields
                // reads it.
                PerformLayout();
                PlaceFields();

                loading = true;
                // A failure here is logged and shown but does not stop the form; the combo stays
                // empty, and OnShown then shows the no-account message.
                try { LoadBanks(); }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "بارگذاری گزارش بانک");
                    AppMessageBox.Show("فهرست حساب‌های بانکی خوانده نشد.\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                clsDateInput.SetReportRange(mskFrom, mskTo);
                loading = false;
                // Set last, so neither LoadBanks nor setting the date range can trigger
                // LoadReport.
                placed = true;
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The first report loads only after the window is on screen, and only when LoadBanks
            // added at least one item.
            if (cmbBank.Items.Count > 0) LoadReport();
            else ShowMessage("هیچ حساب بانکی (بانک‌های خودمان با حساب دفتری) تعریف نشده است؛ ابتدا آن را در تعریف بانک‌ها ثبت کنید.", true);
            FocusField(cmbBank);
        }

        /// <summary>
        /// Fills the combo from clsBankReport.Banks(). With more than one account, an extra entry
        /// goes first that sets no AccountId; LoadReport treats an AccountId of zero or less as the
        /// all-accounts choice.
        /// </summary>
        private void LoadBanks()
        {
            var banks = clsBankReport.Banks();
            cmbBank.Items.Clear();
            if (banks.Count > 1)
                cmbBank.Items.Add(new clsBankReport.BankAccount
                {
                    Title = "همه حساب‌های بانکی",
                    Detail = "گردش همه بانک‌ها با هم؛ ستون «حساب بانکی» نشان داده می‌شود"
                });
            cmbBank.Items.AddRange(banks.Cast<object>().ToArray());
            if (cmbBank.Items.Count == 0) return;

            // Adds one to the match's position when the all-accounts entry sits at index 0. With
            // three banks and a match at banks[2], SelectedIndex becomes 3. With no match it
            // becomes 1, the first real account, or 0 when there is only one bank.
            int preferred = banks.FindIndex(b => b.BankId == initialBankId);
            cmbBank.SelectedIndex = preferred >= 0 ? preferred + (banks.Count > 1 ? 1 : 0)
                                  : (banks.Count > 1 ? 1 : 0);
        }

        private void FocusField(Control control)
        {
            // Ignores null or unfocusable controls; for a TextBox the text is also selected, so
            // typing replaces it.
            if (control == null || !control.CanFocus) return;
            control.Focus();
            if (control is TextBox t) t.SelectAll();
        }

        #endregion

        #region بار گزارش و نمایش

        /// <summary>
        /// Checks the account and date inputs, loads the report, and only on success updates the
        /// captured range, the title, the tiles and the grid.
        /// </summary>
        private void LoadReport()
        {
            var account = cmbBank.SelectedItem as clsBankReport.BankAccount;
            if (account == null) { ShowMessage("حساب بانکی را انتخاب کنید.", true); return; }

            var from = CheckReports.ParseDate(mskFrom.Text);
            var to = CheckReports.ParseDate(mskTo.Text);
            if (from == null || to == null)
            {
                ShowMessage("تاریخ شروع و پایان گزارش را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true);
                FocusField(from == null ? mskFrom : mskTo);
                return;
            }
            // Equal start and end dates are accepted; only a start after the end is refused.
            if (from.Value > to.Value) { ShowMessage("تاریخ شروع از تاریخ پایان بزرگ‌تر است.", true); FocusField(mskFrom); return; }

            // For the all-accounts entry, the ids come from every other combo item with a positive
            // AccountId; otherwise the single selected account is used.
            var ids = account.AccountId <= 0
                ? cmbBank.Items.OfType<clsBankReport.BankAccount>().Where(b => b.AccountId > 0).Select(b => b.AccountId).ToList()
                : new List<long> { account.AccountId };
            // The previous cursor is restored in finally, so a failed load does not leave the wait
            // cursor showing.
            var cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                result = clsBankReport.Load(ids, from.Value, to.Value);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "گزارش بانک");
                // Clearing result makes Fill empty the grid and disable printing. The tiles and
                // window title are not touched on this path.
                result = null;
                Fill();
                ShowMessage("گزارش ساخته نشد: " + ex.Message, true);
                return;
            }
            finally { Cursor.Current = cursor; }

            // Scope and range are captured only here, after the load succeeded.
            allBanks = account.AccountId <= 0;
            reportBank = allBanks ? "همه حساب‌های بانکی" : account.ToString();
            reportFrom = from.Value;
            reportTo = to.Value;
            grid.Columns["clmBank"].Visible = allBanks;
            Text = "گزارش بانک - " + (allBanks ? "همه حساب‌ها" : account.Title);

            // Opening and closing amounts are shown unsigned, followed by BalanceTag. A closing of
            // -2,500,000 shows as the amount, two spaces and the creditor tag, in the danger
            // colour, with the creditor note.
            lblOpening.Text = Money(Math.Abs(result.Opening)) + BalanceTag(result.Opening, true);
            lblOpeningNote.Text = "تا پیش از " + PersianDate(reportFrom);
            lblDeposit.Text = Money(result.TotalDeposit);
            lblDepositNote.Text = result.DepositCount.ToString("#,0") + " ردیف واریز";
            lblWithdraw.Text = Money(result.TotalWithdraw);
            lblWithdrawNote.Text = result.WithdrawCount.ToString("#,0") + " ردیف برداشت";
            lblClosing.Text = Money(Math.Abs(result.Closing)) + BalanceTag(result.Closing, true);
            lblClosingNote.Text = result.Closing < 0 ? "حساب بستانکار است (برداشت بیش از موجودی)" : "تا پایان " + PersianDate(reportTo);
            lblClosing.ForeColor = result.Closing < 0 ? CheckFormKit.Danger : CheckFormKit.Accent;

            // Digit conversion runs once over every tile text after all of them are set.
            foreach (var label in new[] { lblOpening, lblOpeningNote, lblDeposit, lblDepositNote, lblWithdraw, lblWithdrawNote, lblClosing, lblClosingNote })
                label.Text = clsDigits.Convert(label.Text);

            // Without balance access, the opening and closing values are masked and the Balance
            // and Tag columns hidden; deposit and withdrawal totals stay visible.
            if (!clsAccess.CanSeeBankBalance)
            {
                lblOpening.Text = lblClosing.Text = "•••";
                lblOpeningNote.Text = lblClosingNote.Text = "بدون دسترسی مشاهده مانده";
                lblClosing.ForeColor = CheckFormKit.Muted;
                foreach (DataGridViewColumn column in grid.Columns)
                    if (column.DataPropertyName == "Balance" || column.DataPropertyName == "Tag")
                        column.Visible = false;
            }

            Fill();
        }

        /// <summary>ردیف‌های گزارش پس از فیلتر نوع عملیات و جستجوی متن؛ ردیف مانده ابتدای دوره
        /// هنگام جستجو کنار گذاشته می‌شود.</summary>
        private List<clsBankReport.Row> VisibleRows()
        {
            // No result means no rows. A combo index of -1 is clamped to 0 before it is passed to
            // Matches.
            if (result == null) return new List<clsBankReport.Row>();
            int filter = Math.Max(0, cmbFilter.SelectedIndex);
            IEnumerable<clsBankReport.Row> rows = result.Rows.Where(r => clsBankReport.Matches(r, filter));

            // The query goes through the same Normalize as each row's text, then splits on spaces.
            // A row must contain every word (AND), so "1,250,000" becomes "1250000" and matches
            // the raw amount text.
            var words = Normalize(txtSearch.Text).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
                rows = rows.Where(r =>
                {
                    // ردیف مانده ابتدای دوره در زمان جستجو نمایش داده نمی‌شود.
                    if (r.IsOpening) return false;
                    // شماره چک، نام، شرح ردیف و همچنین مبلغ واریز/برداشت/مانده.
                    var haystack = Normalize(string.Join(" ",
                                                                                      r.DocumentNumber,
                                                                                      r.Operation,
                                                                                      r.Party,
                                                                                      r.Description,
                                                                                      r.CheckNumber,
                                                                                      r.Bank,
                                                                                      r.Deposit.ToString("0"),
                                                                                      r.Withdraw.ToString("0"),
                                                                                      Money(r.Deposit + r.Withdraw),
                                                                                      PersianDate(r.Date)));
                    // The haystack includes raw deposit and withdrawal amounts, the formatted sum
                    // of both, and the Persian date, so searches by amount or date work as well as
                    // by name or check number.
                    return words.All(w => haystack.Contains(w));
                });
            return rows.ToList();
        }

        /// <summary>
        /// Rebinds the grid to a fresh GridRow list on every call. Numbering counts only movement
        /// rows, so the opening row has a blank index, date and document, and the first real row is
        /// 1.
        /// </summary>
        private void Fill()
        {
            // Guards calls that arrive before BuildLayout has created the grid.
            if (grid == null) return;
            var rows = VisibleRows();
            int index = 0;
            grid.DataSource = rows.Select(r => new GridRow
            {
                Source = r,
                Index = r.IsOpening ? "" : (++index).ToString("#,0"),
                Date = r.IsOpening ? "" : PersianDate(r.Date),
                Document = r.IsOpening ? "" : r.DocumentNumber.ToString(),
                Bank = r.Bank,
                Operation = r.Operation,
                Party = r.Party,
                Description = r.Description,
                CheckNumber = r.CheckNumber,
                CheckDue = r.CheckDue == null ? "" : PersianDate(r.CheckDue.Value),
                Deposit = r.Deposit > 0 ? Money(r.Deposit) : "",
                Withdraw = r.Withdraw > 0 ? Money(r.Withdraw) : "",
                Balance = Money(Math.Abs(r.Balance)),
                Tag = BalanceTag(r.Balance, false)
            }).ToList();

            var shown = rows.Where(r => !r.IsOpening).ToList();
            // Treats result.Rows.Count - 1 as the number of movement rows, i.e. all rows except
            // the opening one. With 41 rows and 7 shown, the label reads "7 ردیف از 40".
            bool filtered = result != null && shown.Count != result.Rows.Count - 1;
            lblCount.Text = clsDigits.Convert(result == null ? "" :
                shown.Count.ToString("#,0") + " ردیف" + (filtered ? " از " + (result.Rows.Count - 1).ToString("#,0") : ""));
            // Printing needs at least one movement row; the opening row alone does not count.
            btnPrint.Enabled = btnPreview.Enabled = shown.Count > 0;

            if (result == null) { ShowMessage("", false); return; }
            if (shown.Count == 0)
            {
                // Tells apart a range with no activity, where only the opening row exists, from a
                // filter or search that hid every row.
                ShowMessage(result.Rows.Count > 1 ? "ردیفی با این فیلتر یا جستجو پیدا نشد." : "در این بازه گردشی برای این حساب ثبت نشده است.", false);
                return;
            }

            // Footer totals cover only the visible rows, and the net can be negative when
            // withdrawals exceed deposits.
            var dep = shown.Sum(r => r.Deposit);
            var wit = shown.Sum(r => r.Withdraw);
            ShowMessage(string.Format("{0}جمع واریز: {1}   •   جمع برداشت: {2}   •   خالص: {3}",
                                      filtered ? "ردیف‌های فیلترشده — " : "", Money(dep), Money(wit), Money(dep - wit)), false);
        }

        /// <summary>
        /// Runs for each painted cell. It gives the opening row a bold font and tinted background,
        /// and shows negative balances in the danger colour in the balance and tag columns.
        /// </summary>
        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0) return;
            var data = grid.Rows[e.RowIndex].DataBoundItem as GridRow;
            if (data == null) return;
            if (data.Source.IsOpening)
            {
                e.CellStyle.BackColor = OpeningBack;
                e.CellStyle.Font = CheckFormKit.Bold(8.25f);
            }
            string column = grid.Columns[e.ColumnIndex].Name;
            if ((column == "clmBalance" || column == "clmTag") && data.Source.Balance < 0)
                e.CellStyle.ForeColor = CheckFormKit.Danger;
        }

        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Ink;
            lblMessage.Text = clsDigits.Convert(text);
        }

        /// <summary>
        /// Returns null when there is no current row or its bound item is not a GridRow.
        /// </summary>
        private clsBankReport.Row CurrentRow()
        {
            return grid.CurrentRow == null ? null : (grid.CurrentRow.DataBoundItem as GridRow)?.Source;
        }

        #endregion

        #region اختصار قالب نمود

        private static string Money(decimal value)
        {
            // "#,0" drops decimals by rounding, so 1234.6 shows as 1,235, using the group
            // separator of the Farsi culture.
            return value.ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        private static string PersianDate(DateTime value)
        {
            return clsPublic.ConvertEnglishDateToPersianDate(value);
        }

        private static string BalanceTag(decimal balance, bool withSpace)
        {
            // Positive balance gives the debit tag, negative the credit tag, and zero "-". With
            // withSpace (used by the tiles), zero gives "" and the others get two leading spaces,
            // e.g. BalanceTag(-5, false) is "بس".
            string tag = balance > 0 ? "بد" : balance < 0 ? "بس" : "-";
            return withSpace ? (balance == 0 ? "" : "  " + tag) : tag;
        }

        private static string Normalize(string text)
        {
            // Handles null, passes the text through clsSayad.Digits, replaces Arabic yeh and kaf
            // with the Persian forms, removes zero-width non-joiners and both comma kinds, then
            // trims and lowercases.
            return clsSayad.Digits(text ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Replace("\u200C", "")
                .Replace(",", "").Replace("٬", "").Trim().ToLowerInvariant();
        }

        #endregion

        #region بازکردن سند، رهگیری و کلیدها

        private static bool CanOpen(clsBankReport.Row row)
        {
            // Only rows with a positive AccountID whose type is SanadeHesabdari, Daryaft, Pardakht
            // or HazineKala can be opened; other types fall back to check tracking or a message in
            // OpenCurrent.
            var type = (AccountNoeSanad)row.DocumentType;
            return row.AccountID > 0 && (type == AccountNoeSanad.SanadeHesabdari ||
                                         type == AccountNoeSanad.Daryaft || type == AccountNoeSanad.Pardakht ||
                                         type == AccountNoeSanad.HazineKala);
        }

        private static string DocumentTitle(clsBankReport.Row row)
        {
            string kind;
            // Types not listed here get the general accounting-document title.
            switch ((AccountNoeSanad)row.DocumentType)
            {
                case AccountNoeSanad.Daryaft: kind = "سند دریافت"; break;
                case AccountNoeSanad.Pardakht: kind = "سند پرداخت"; break;
                case AccountNoeSanad.HazineKala: kind = "سند هزینه"; break;
                case AccountNoeSanad.VosoleCheck: kind = "سند وصول چک"; break;
                case AccountNoeSanad.PaseCheck: kind = "سند پاس چک"; break;
                case AccountNoeSanad.GozashtaneCheckBeHesab: kind = "سند گذاشتن چک به حساب"; break;
                case AccountNoeSanad.BargashteCheck: kind = "سند برگشت چک"; break;
                default: kind = "سند حسابداری"; break;
            }
            return kind + " " + row.DocumentNumber;
        }

        private enum DocumentAction { View, Edit, Print }

        /// <summary>
        /// Opens the current row's document in the requested action. For rows CanOpen rejects, View
        /// on a check row switches to check tracking, and anything else shows an information
        /// message.
        /// </summary>
        private void OpenCurrent(DocumentAction action)
        {
            var row = CurrentRow();
            if (row == null || row.IsOpening) return;
            if (!CanOpen(row))
            {
                if (row.CheckNumber.Length > 0 && action == DocumentAction.View)
                { TrackCheck(row); return; }
                AppMessageBox.Show(this, "مشاهده و اصلاح «" + clsDigits.Convert(DocumentTitle(row)) + "» از گزارش بانک پشتیبانی نمی‌شود.", "گزارش بانک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            try { OpenDocument(row, action); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "باز کردن سند از گزارش بانک");
                AppMessageBox.Show(this, "سند باز نشد.\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // After a successful edit the report is reloaded, so amounts and balances show
            // whatever the edit saved; a failed open returns before this.
            if (action == DocumentAction.Edit) LoadReport();
        }

        /// <summary>باز کردن سند با همان کنترل‌های فرم حسابداری و پرداخت/دریافت کارتابل؛ به‌جای بازکدگذاری دوباره.</summary>
        private void OpenDocument(clsBankReport.Row row, DocumentAction action)
        {
            // Prepares one of two forms and gives both the same pair of load and print delegates,
            // so the Shown logic below works the same way for either.
            bool edit = action == DocumentAction.Edit;
            // The mode is the enum name as text; the accounting form receives it lowercased in
            // Tag.
            var mode = (edit ? ObvaVo.Windows.Enumaration.Document_Type.Edit : ObvaVo.Windows.Enumaration.Document_Type.Preview).ToString();
            string title = (edit ? "اصلاح " : "مشاهده ") + DocumentTitle(row);
            long number = row.DocumentNumber;
            var type = (AccountNoeSanad)row.DocumentType;

            Form frm;
            Action load, print;
            if (type == AccountNoeSanad.SanadeHesabdari)
            {
                var form = new frmAccounting();
                form.lblTitr.Text = title; form.Text = title;
                form.Tag = mode.ToLower();
                if (!edit)
                {
                    // در حالت مشاهده، دکمه ذخیره موقت به دکمه چاپ تبدیل می‌شود.
                    form.btnSaveMovaghat.Text = "چاپ (F4)";
                    form.btnSaveMovaghat.Image = BellaVan.Properties.Resources.printer2;
                    form.btnDelete.Visible = form.btnSave.Visible = false;
                }
                frm = form;
                load = () => { form.OpenDocument(number); if (!edit) form.ApplyViewOnly(); };
                print = form.PrintLoaded;
            }
            else
            {
                var form = new Norrora.Forms.frmPayReceipt((AccountNoeSanad)type);
                // The pay/receipt form gets Edit's name in Tag for both actions; view mode is set
                // through DraftCostType and ApplyViewOnly.
                form.DraftCostType = edit ? Document_Type.Edit_Mode : Document_Type.View_Mode;
                form.Tag = ObvaVo.Windows.Enumaration.Document_Type.Edit.ToString();
                form.lblTitrJaltelin.Text = title;
                frm = form;
                load = () => { form.OpenDocument(number); if (!edit) form.ApplyViewOnly(); };
                print = form.PrintLoaded;
            }

            // The document is loaded only in Shown, once the form is on screen. For Print, the
            // close is posted with BeginInvoke so it runs after this handler has returned.
            frm.Shown += (s, e) =>
            {
                load();
                if (action == DocumentAction.Print)
                {
                    print();
                    frm.BeginInvoke(new Action(frm.Close));
                }
            };
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.KeyPreview = true;
            frm.KeyDown += (s, ke) => { if (ke.KeyCode == Keys.Escape) { ke.Handled = true; frm.Close(); } };
            // Modal over the report; the form is disposed once the dialog closes.
            frm.ShowDialog(this);
            frm.Dispose();
        }

        private void TrackCheck(clsBankReport.Row row)
        {
            if (row == null || row.CheckNumber.Length == 0) return;
            // شماره چک می‌تواند چند مورد (با «،») باشد؛ چک نخست جست‌وجو می‌شود.
            string number = row.CheckNumber.Split('،')[0].Trim();
            using (var dialog = new frmCheckTracking(number)) dialog.ShowDialog(this);
        }

        /// <summary>
        /// Form-level shortcuts run before the focused control sees the key. The print keys are
        /// consumed even when the buttons are disabled, and Ctrl+P works like F9.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5: LoadReport(); return true;
                case Keys.F9:
                case Keys.Control | Keys.P: if (btnPrint.Enabled) Print(false); return true;
                case Keys.F8: if (btnPreview.Enabled) Print(true); return true;
                case Keys.Control | Keys.F: FocusField(txtSearch); return true;
                case Keys.Escape:
                    // Escape first clears a non-empty search, and closes the form only when the
                    // search is already empty.
                    if (txtSearch.Text.Length > 0) txtSearch.Clear();
                    else Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region چاپ

        /// <summary>چاپ و پیش‌نمایش روی صفحه افقی. فقط ردیف‌های نمایش‌داده‌شده (فیلتر و جستجو) چاپ می‌شوند.</summary>
        private void Print(bool preview)
        {
            // Prints exactly the rows VisibleRows returns, and needs at least one movement row.
            var shown = VisibleRows();
            if (result == null || shown.Count(r => !r.IsOpening) == 0) return;

            bool balanceVisible = clsAccess.CanSeeBankBalance;
            var headers = new List<string> { "ردیف", "تاریخ", "سند" };
            // Weights are relative and get divided by their sum on each page. Without the bank
            // column they sum to 14.05, so the description gets 3.6/14.05 ≈ 25.6% of the width.
            // Headers, weights and each line built below must keep the same order and count.
            var weights = new List<float> { .45f, .85f, .6f };
            if (allBanks) { headers.Add("حساب بانکی"); weights.Add(1.4f); }
            headers.AddRange(new[] { "عملیات", "طرف حساب / صاحب چک", "شرح کامل", "شماره چک", "سررسید", "واریز", "برداشت", "مانده", "تشخیص" });
            weights.AddRange(new[] { 1.25f, 1.6f, 3.6f, .95f, .85f, 1.1f, 1.1f, 1.2f, .5f });

            var cells = new List<string[]>();
            int index = 0;
            foreach (var r in shown)
            {
                var line = new List<string>
                {
                    r.IsOpening ? "" : (++index).ToString("#,0"),
                    r.IsOpening ? "" : PersianDate(r.Date),
                    r.IsOpening ? "" : r.DocumentNumber.ToString()
                };
                if (allBanks) line.Add(r.Bank);
                line.AddRange(new[]
                {
                    r.Operation, r.Party, r.Description, r.CheckNumber,
                    r.CheckDue == null ? "" : PersianDate(r.CheckDue.Value),
                    r.Deposit > 0 ? Money(r.Deposit) : "", r.Withdraw > 0 ? Money(r.Withdraw) : "",
                    balanceVisible ? Money(Math.Abs(r.Balance)) : "•••",
                    balanceVisible ? BalanceTag(r.Balance, false) : ""
                });
                // Every cell goes through digit conversion once, here, before any page is drawn.
                cells.Add(line.Select(clsDigits.Convert).ToArray());
            }

            // Deposit and withdrawal totals in the summary come from the visible rows, but the
            // opening and closing balances come from the whole result, whatever the filter.
            var rows = shown.Where(r => !r.IsOpening).ToList();
            string title = "گزارش حساب بانکی - " + reportBank;
            string subtitle = string.Format("از تاریخ {0} تا تاریخ {1}      تاریخ چاپ: {2}{3}",
                                            PersianDate(reportFrom), PersianDate(reportTo), PersianDate(DateTime.Now),
                                            cmbFilter.SelectedIndex > 0 || txtSearch.Text.Trim().Length > 0
                                                ? "      فیلتر: " + cmbFilter.Text + (txtSearch.Text.Trim().Length > 0 ? "، جستجو: " + txtSearch.Text.Trim() : "")
                                                : "");
            string summary = string.Format("مانده ابتدای دوره: {0} {1}      جمع واریز: {2}      جمع برداشت: {3}      مانده پایان دوره: {4} {5}",
                                           balanceVisible ? Money(Math.Abs(result.Opening)) : "•••",
                                           balanceVisible ? BalanceTag(result.Opening, false) : "",
                                           Money(rows.Sum(r => r.Deposit)), Money(rows.Sum(r => r.Withdraw)),
                                           balanceVisible ? Money(Math.Abs(result.Closing)) : "•••",
                                           balanceVisible ? BalanceTag(result.Closing, false) : "");

            // Marks are looked up by MarkKey, so printed rows get the same colours as in the grid;
            // with no marks, rows print unshaded.
            var marks = clsGridMarks.Find(grid);
            int index2 = 0, page = 0;
            using (var document = new PrintDocument())
            {
                document.DefaultPageSettings.Landscape = true;
                document.DefaultPageSettings.Margins = new Margins(30, 30, 30, 30);
                document.DocumentName = title;
                // Counters reset at the start of each print run, so a preview that renders again,
                // or a print after it, starts from the first row and page 1.
                document.BeginPrint += (s, e) => { index2 = 0; page = 0; };
                clsPrintCredit.Attach(document);

                document.PrintPage += (s, e) =>
                {
                    var g = e.Graphics;
                    var area = e.MarginBounds;
                    float total = weights.Sum();
                    // Column widths come from this page's margin bounds and the weight ratios.
                    var widths = weights.Select(w => area.Width * w / total).ToArray();
                    float y = area.Top;
                    using (var storeFont = new Font("Tahoma", 9))
                    using (var titleFont = new Font("Tahoma", 12, FontStyle.Bold))
                    using (var headerFont = new Font("Tahoma", 8, FontStyle.Bold))
                    using (var rowFont = new Font("Tahoma", 7.5f))
                    using (var center = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    using (var right = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                    {
                        // The store name, title and subtitle are repeated at the top of every
                        // page.
                        g.DrawString(clsDigits.Convert(clsOption.StoreName ?? ""), storeFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 18), center);
                        y += 18;
                        g.DrawString(clsDigits.Convert(title), titleFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 24), center);
                        y += 24;
                        g.DrawString(clsDigits.Convert(subtitle), storeFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 18), center);
                        y += 24;

                        string[] heading = headers.ToArray();
                        // The column heading is also repeated on every page, at a height of at
                        // least 24.
                        float headingHeight = RowHeight(g, heading, widths, headerFont, 24);
                        DrawRow(g, heading, widths, area.Right, y, headingHeight, headerFont, center, Brushes.Gainsboro);
                        y += headingHeight;

                        const float summaryReserve = 22;
                        while (index2 < cells.Count)
                        {
                            float height = RowHeight(g, cells[index2], widths, rowFont, 20);
                            // Stops before a row that would reach into the 22-unit summary
                            // reserve. The second condition keeps drawing while little of the page
                            // is used, so a tall row just under the heading still prints on this
                            // page.
                            if (y + height > area.Bottom - summaryReserve && y > area.Top + 100) break;
                            int mark = marks == null || shown[index2].IsOpening
                                ? 0 : marks.GetByKey(MarkKey(shown[index2]));
                            DrawRow(g, cells[index2], widths, area.Right, y, height, shown[index2].IsOpening ? headerFont : rowFont, right,
                                    shown[index2].IsOpening ? Brushes.LightYellow : (mark != 0 ? clsGridMarks.PrintBackBrush(mark) : null),
                                    mark != 0 ? clsGridMarks.PrintTextBrush(mark) : null);
                            y += height;
                            index2++;
                        }

                        // The summary line is drawn only on the page where the last row was
                        // printed.
                        if (index2 >= cells.Count)
                            g.DrawString(clsDigits.Convert(summary), headerFont, Brushes.Black, new RectangleF(area.Left, y + 4, area.Width, 20), center);

                        page++;
                        g.DrawString(clsDigits.Convert("صفحه " + page), rowFont, Brushes.Gray, new RectangleF(area.Left, area.Bottom - 14, area.Width, 14), center);
                    }
                    // Requests another page while unprinted rows remain; index2 carries the
                    // position between PrintPage calls.
                    e.HasMorePages = index2 < cells.Count;
                };

                try
                {
                    // Any exception from the preview, the print dialog or printing is logged and
                    // reported in the catch below.
                    if (preview)
                    {
                        using (var form = new PrintPreviewDialog { Document = document, WindowState = FormWindowState.Maximized, RightToLeft = RightToLeft.Yes })
                            form.ShowDialog(this);
                    }
                    else
                    {
                        using (var dialog = new PrintDialog { Document = document, UseEXDialog = true })
                            if (dialog.ShowDialog(this) == DialogResult.OK) document.Print();
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "چاپ گزارش بانک");
                    AppMessageBox.Show(this, "چاپ انجام نشد.\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>ارتفاع سطر چاپی به اندازه بلندترین سلولِ چندخطی، دست‌کم min و حداکثر ۱۲۰.</summary>
        private static float RowHeight(Graphics g, string[] cells, float[] widths, Font font, float min)
        {
            // Measures each non-empty cell at its column width minus 6, at least 10, the same
            // inset DrawRow uses, and adds 6. The result is clamped between min and 120, so a
            // three-line description measuring 36 gives 42.
            float height = min;
            using (var wrap = new StringFormat(StringFormatFlags.DirectionRightToLeft))
                for (int i = 0; i < cells.Length; i++)
                {
                    if (string.IsNullOrEmpty(cells[i])) continue;
                    var measured = g.MeasureString(cells[i], font, (int)Math.Max(10, widths[i] - 6), wrap);
                    height = Math.Max(height, measured.Height + 6);
                }
            return Math.Min(height, 120);
        }

        private static void DrawRow(Graphics g, string[] cells, float[] widths, float right, float y, float height,
                                    Font font, StringFormat format, Brush back, Brush text = null)
        {
            // Columns run right to left: the first cell sits at the right edge and each next one
            // moves left by its width. The fill is optional, each cell gets a grey border, and
            // text is inset 3 horizontally and 2 vertically.
            float x = right;
            for (int i = 0; i < cells.Length; i++)
            {
                x -= widths[i];
                var rect = new RectangleF(x, y, widths[i], height);
                if (back != null) g.FillRectangle(back, rect);
                g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width, rect.Height);
                g.DrawString(cells[i] ?? "", font, text ?? Brushes.Black, new RectangleF(rect.X + 3, rect.Y + 2, rect.Width - 6, rect.Height - 4), format);
            }
        }

        #endregion
    }
}
