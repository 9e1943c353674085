/*
 * Report windows for the daily and accounting books share one base form that lays out a filter
 * row, a strip of summary tiles, a grid card and a status line, and routes the Show button, Enter
 * in the search box, F5, F8, F9 and row double clicks to its methods. Each subclass fills cmbBook
 * with its own list and implements ShowReport and OpenRow. ShowReport reads the date range, asks a
 * builder object for a result, and rebuilds the grid's columns, rows and tiles from it. A
 * presetting flag in each subclass keeps programmatic combo changes from starting extra reports.
 * The first report runs from OnLoad, after any Preset call has set the book and dates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan.Forms_Report
{
    /// <summary>
    /// The layout the book windows share: a filter card (book, dates, search, show), a row of
    /// summary tiles and the grid. F5 shows, F8 prints the grid and F9 previews it; a double click
    /// on a row opens its document.
    /// </summary>
    public abstract class BooksFormBase : frmJaltelin
    {
        /// <summary>
        /// Each subclass fills the items. DropDownList limits the choice to listed entries.
        /// </summary>
        protected readonly ComboBox cmbBook = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Width = 230 };
        /// <summary>
        /// OnLoad keeps dates already placed here and only fills a default range when either box
        /// does not parse.
        /// </summary>
        protected readonly MaskedTextBox mskFrom = InstallmentUi.DateBox(), mskTo = InstallmentUi.DateBox();
        protected readonly TextBox txtSearch = new TextBox { Width = 180 };
        protected readonly DataGridView grid = CheckFormKit.Grid();
        /// <summary>
        /// Height 0 hides the strip until SetTiles adds tiles.
        /// </summary>
        protected readonly FlowLayoutPanel tiles = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 0, RightToLeft = RightToLeft.Yes, WrapContents = false, AutoScroll = true };
        protected readonly Label lblMessage = new Label();
        /// <summary>
        /// Holds each subclass's own filter controls, placed between the dates and the search box.
        /// </summary>
        protected readonly FlowLayoutPanel extra = new FlowLayoutPanel { AutoSize = true, RightToLeft = RightToLeft.Yes, WrapContents = false, Margin = new Padding(0) };
        /// <summary>
        /// Set by SetTitle to the side note in the card header, such as the row count.
        /// </summary>
        private readonly Label lblSide = new Label();
        /// <summary>
        /// Kept so SetTitle can change the card's title after construction.
        /// </summary>
        private readonly Panel cardGrid;

        protected BooksFormBase(string title)
        {
            Text = title;
            KeyPreview = true;
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterScreen;
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Caps the window at 1180x760 but shrinks it to fit the primary screen, for example to
            // 1004 wide on a 1024-wide working area.
            ClientSize = new Size(Math.Min(1180, wa.Width - 20), Math.Min(760, wa.Height - 40));
            BackColor = CheckFormKit.PageBack;
            Font = CheckFormKit.Regular(9F);

            Button btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            btnShow.Width = 110;
            btnShow.Click += delegate { ShowReport(); };
            var filter = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 46, RightToLeft = RightToLeft.Yes, WrapContents = false, Padding = new Padding(10, 8, 10, 4), BackColor = Color.White };
            filter.Controls.Add(cmbBook);
            filter.Controls.Add(Caption("از"));
            filter.Controls.Add(mskFrom);
            filter.Controls.Add(Caption("تا"));
            filter.Controls.Add(mskTo);
            filter.Controls.Add(extra);
            filter.Controls.Add(Caption("جستجو"));
            filter.Controls.Add(txtSearch);
            filter.Controls.Add(btnShow);
            mskFrom.Width = mskTo.Width = 100;
            // SuppressKeyPress keeps Enter from also reaching the text box as a key press.
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ShowReport(); } };

            cardGrid = CheckFormKit.Card(title, lblSide, CheckFormKit.Accent);
            cardGrid.Dock = DockStyle.Fill;
            grid.Dock = DockStyle.Fill;
            // RowIndex is -1 for the header row, so double clicks there are ignored. Each row's
            // Tag is set by the subclass's ShowReport.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) OpenRow(grid.Rows[e.RowIndex].Tag); };
            CheckFormKit.CardBody(cardGrid).Controls.Add(grid);

            // Docked controls take their edges from the last added backwards. The bottom bar and
            // the filter row claim their edges first, the tiles sit under the filter, and the
            // card, added first, fills what remains.
            Controls.Add(cardGrid);
            Controls.Add(tiles);
            Controls.Add(filter);
            Controls.Add(new Panel { Dock = DockStyle.Bottom, Height = 28, Controls = { lblMessage } });
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.ForeColor = CheckFormKit.Muted;
            lblMessage.TextAlign = ContentAlignment.MiddleRight;
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// The top margin of 7 lines a caption up with the text boxes beside it.
        /// </summary>
        protected static Label Caption(string text)
        {
            return new Label { Text = text, AutoSize = true, Margin = new Padding(8, 7, 4, 0) };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DateTime from, to;
            // Dates set by Preset before the window loads pass this check and are kept.
            if (!clsDateInput.TryParse(mskFrom.Text, out from) || !clsDateInput.TryParse(mskTo.Text, out to))
                clsDateInput.SetReportRange(mskFrom, mskTo);
            // Runs once here. The selection-change handlers skip reports until the handle exists.
            ShowReport();
        }

        /// <summary>The dates of the filter; false (with a message) when one is not a whole date.</summary>
        protected bool ReadRange(out DateTime from, out DateTime to)
        {
            // An out parameter must be assigned on every path. When the first parse fails, the
            // short-circuit skips the parse that would set it.
            to = DateTime.MinValue;
            if (!clsDateInput.TryParse(mskFrom.Text, out from) || !clsDateInput.TryParse(mskTo.Text, out to))
            {
                lblMessage.Text = "تاریخ شروع و پایان را کامل وارد کنید.";
                return false;
            }
            // A start later than the end is swapped rather than rejected, so both orders give the
            // same report.
            if (from > to) { DateTime t = from; from = to; to = t; }
            return true;
        }

        protected void SetTitle(string title, string side)
        {
            CheckFormKit.SetCardTitle(cardGrid, title);
            // A null side text shows as empty.
            lblSide.Text = clsDigits.Convert(side ?? "");
        }

        /// <summary>
        /// Each tuple is (title, value, note, color), read as Item1, Item2, Item3 and Item4. Old
        /// tiles are cleared first, so each report replaces the whole strip.
        /// </summary>
        protected void SetTiles(IEnumerable<Tuple<string, string, string, Color>> list)
        {
            tiles.Controls.Clear();
            foreach (var t in list)
            {
                Label value, note;
                Panel tile = frmBankCashSummary.Tile(t.Item1, t.Item4, out value, out note);
                tile.Width = 220;
                tile.Height = 86;
                value.Text = clsDigits.Convert(t.Item2 ?? "");
                note.Text = clsDigits.Convert(t.Item3 ?? "");
                tiles.Controls.Add(tile);
            }
            // The strip is 96 high with any tile and 0 when the list is empty, which hides it.
            tiles.Height = tiles.Controls.Count > 0 ? 96 : 0;
        }

        protected static string Money(decimal value)
        {
            // Zero gives an empty string so blank cells stay blank. Otherwise the value gets group
            // separators and up to two decimals: 1234.567 gives "1,234.57" and -50 gives "-50".
            return value == 0 ? "" : value.ToString("#,0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>Runs the report for the filter and fills the grid.</summary>
        protected abstract void ShowReport();

        /// <summary>Opens the document behind a row (its Tag).</summary>
        protected abstract void OpenRow(object tag);

        /// <summary>
        /// Prints the grid's visible columns in display order, scaled to the page width, and
        /// carries rows over as many pages as needed.
        /// </summary>
        private void PrintGrid(bool preview)
        {
            using (var doc = new System.Drawing.Printing.PrintDocument())
            {
                doc.DocumentName = Text;
                // Declared outside the page handler so each PrintPage call continues from the
                // first row not yet printed.
                int next = 0;
                doc.PrintPage += (s, e) =>
                {
                    var g = e.Graphics;
                    float y = e.MarginBounds.Top;
                    var visible = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
                    // Scales the screen widths to the margin width: columns totalling 1000 with a
                    // 700-wide margin give a scale of 0.7, so a 100-wide column prints 70 wide.
                    // Max(1, …) avoids dividing by zero when no column is visible.
                    float total = visible.Sum(c => (float)c.Width), scale = e.MarginBounds.Width / Math.Max(1, total);
                    using (var font = new Font("Tahoma", 8f))
                    using (var bold = new Font("Tahoma", 8f, FontStyle.Bold))
                    using (var sf = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
                    {
                        // The handler runs once per page, so the window title heads every page.
                        g.DrawString(Text, bold, Brushes.Black, new RectangleF(e.MarginBounds.Left, y, e.MarginBounds.Width, 20), sf);
                        y += 24;
                        // Draws one line from the right margin leftwards to match the
                        // right-to-left grid. Each cell is drawn 2 units narrower than its slot to
                        // leave a gap, then y moves down 17.
                        Action<Func<DataGridViewColumn, string>, Font> line = (cell, f) =>
                        {
                            float x = e.MarginBounds.Right;
                            foreach (var c in visible)
                            {
                                float w = c.Width * scale;
                                g.DrawString(cell(c) ?? "", f, Brushes.Black, new RectangleF(x - w, y, w - 2, 16), sf);
                                x -= w;
                            }
                            y += 17;
                        };
                        // The header row is repeated on every page.
                        line(c => c.HeaderText, bold);
                        // A row is added only while a whole 17-high line still fits above the
                        // bottom margin.
                        while (next < grid.Rows.Count && y < e.MarginBounds.Bottom - 17)
                        {
                            DataGridViewRow row = grid.Rows[next++];
                            line(c => Convert.ToString(row.Cells[c.Index].FormattedValue), font);
                        }
                    }
                    // True while rows remain, which makes the print system call PrintPage for
                    // another page.
                    e.HasMorePages = next < grid.Rows.Count;
                };
                try
                {
                    // Preview opens modally. Otherwise the document goes to the default printer. A
                    // failure in either is reported in the status line.
                    if (preview) using (var dialog = new PrintPreviewDialog { Document = doc, Width = 1000, Height = 700 }) dialog.ShowDialog(this);
                    else doc.Print();
                }
                catch (Exception ex) { lblMessage.Text = "چاپ انجام نشد: " + ex.Message; }
            }
        }

        /// <summary>
        /// ProcessCmdKey sees keys before the focused control, so these keys work from any filter
        /// field. Returning true marks the key as handled, and all other keys go to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5: ShowReport(); return true;
                case Keys.F8: PrintGrid(false); return true;
                case Keys.F9: PrintGrid(true); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>
    /// The daily books (clsDailyBooks.Books): the journal, the sale, purchase, return, receipt,
    /// payment, cash, discount, stock and cheque books. Book 19 is the accounting books window.
    /// </summary>
    public class frmDailyBooks : BooksFormBase
    {
        /// <summary>
        /// Choosing this book number opens the accounting books window instead of filling this
        /// grid.
        /// </summary>
        private const int AccountingBook = 19;
        private readonly clsDailyBooks books = new clsDailyBooks();
        /// <summary>
        /// True while Preset changes the selection, so the change handler does not start a report.
        /// </summary>
        private bool presetting;

        public frmDailyBooks() : base("دفاتر روزانه")
        {
            foreach (DailyBookDef def in clsDailyBooks.Books) cmbBook.Items.Add(new BookItem(def));
            // The index is set before the handler is attached, so it starts no report. The
            // IsHandleCreated check also leaves the first report to OnLoad.
            cmbBook.SelectedIndex = 0;
            cmbBook.SelectedIndexChanged += delegate { if (!presetting && IsHandleCreated) ShowReport(); };
        }

        private sealed class BookItem
        {
            public readonly DailyBookDef Def;
            public BookItem(DailyBookDef def) { Def = def; }
            /// <summary>
            /// The combo shows each entry through ToString.
            /// </summary>
            public override string ToString() { return Def.Title; }
        }

        /// <summary>Chooses the book and the range before the window is shown.</summary>
        public void Preset(int book, DateTime from, DateTime to)
        {
            presetting = true;
            // A number with no match leaves the current selection. If several entries matched, the
            // last would win.
            for (int i = 0; i < cmbBook.Items.Count; i++)
                if (((BookItem)cmbBook.Items[i]).Def.No == book) cmbBook.SelectedIndex = i;
            clsDateInput.SetDate(mskFrom, from);
            clsDateInput.SetDate(mskTo, to);
            presetting = false;
        }

        protected override void ShowReport()
        {
            BookItem item = cmbBook.SelectedItem as BookItem;
            DateTime from, to;
            // A missing selection returns silently. ReadRange has already written a message for
            // bad dates.
            if (item == null || !ReadRange(out from, out to)) return;
            if (item.Def.No == AccountingBook)
            {
                // Each run opens a new accounting window for the same range, owned by this form's
                // owner when it has one, and leaves this grid as it was.
                var books = new frmAccountingBooks();
                books.Preset(BookKind.Journal, from, to);
                books.Show(Owner ?? this);
                return;
            }
            DailyBookResult result;
            // The finally block restores the cursor on every path. On failure the error is logged
            // and the previous grid stays on screen.
            Cursor = Cursors.WaitCursor;
            try { result = books.Build(item.Def.No, from, to, txtSearch.Text); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "دفاتر روزانه");
                lblMessage.Text = "گزارش ساخته نشد: " + ex.Message;
                return;
            }
            finally { Cursor = Cursors.Default; }

            grid.SuspendLayout();
            grid.Rows.Clear();
            // Columns are rebuilt on each run because each book defines its own columns.
            grid.Columns.Clear();
            for (int c = 0; c < result.Columns.Count; c++)
            {
                DailyColumn col = result.Columns[c];
                var column = CheckFormKit.AddColumn(grid, "clm" + c, col.Header, 100);
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // Fill mode shares the width by these weights. A weight of 1.5 gives 150, while
                // 0.05 gives 5 and is raised to the floor of 10.
                column.FillWeight = Math.Max(10, col.Weight * 100);
                if (col.Center || col.Numeric)
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            foreach (DailyRow row in result.Rows)
            {
                object[] cells = new object[result.Columns.Count];
                for (int c = 0; c < cells.Length; c++)
                {
                    // A number at the column's index wins, formatted by Money, so zero shows
                    // blank. Otherwise the text at that index is used, and otherwise an empty
                    // string. Either array may be null or shorter than the column count. Number
                    // {null, 1200} with Text {"Cash"} gives "Cash" and "1,200".
                    decimal? number = row.Number != null && c < row.Number.Length ? row.Number[c] : null;
                    cells[c] = number.HasValue ? Money(number.Value) : row.Text != null && c < row.Text.Length ? row.Text[c] : "";
                }
                int at = grid.Rows.Add(cells);
                // OpenRow later reads this Tag.
                grid.Rows[at].Tag = row;
                if (row.Type == DailyRowType.Total || row.Type == DailyRowType.Group)
                    grid.Rows[at].DefaultCellStyle.Font = CheckFormKit.Bold(8.5F);
                if (row.Type == DailyRowType.Total) grid.Rows[at].DefaultCellStyle.BackColor = CheckFormKit.HeaderBack;
                else if (row.Type == DailyRowType.Detail) grid.Rows[at].DefaultCellStyle.ForeColor = CheckFormKit.Muted;
            }
            grid.ResumeLayout();
            SetTiles(result.Tiles.Select(t => Tuple.Create(t.Title, t.Value, t.Note, t.Color)));
            SetTitle(item.Def.Title, result.Count + " ردیف");
            // The result's own message is preferred. Otherwise the book's hint is shown.
            lblMessage.Text = result.Message ?? clsDigits.Convert(item.Def.Hint ?? "");
        }

        protected override void OpenRow(object tag)
        {
            DailyRow row = tag as DailyRow;
            if (row == null) return;
            // An invoice id takes precedence over a document number. Rows with neither open
            // nothing.
            if (row.InvoiceID > 0)
                clsDocumentOpener.OpenInvoice(this, row.InvoiceID, BellaVan.Definition.frmCustomerReport.DocumentAction.View, "فاکتور");
            else if (row.DocumentNumber > 0)
                clsDocumentOpener.OpenAccountingDocument(this, row.DocumentNumber, row.DocumentType, row.Automatic, row.DraftID);
        }
    }

    /// <summary>
    /// The accounting books (clsAccountingBooks): the journal, the general (kol) and subsidiary
    /// (moin) ledgers with each account's turnover, and the detail ledger of one account.
    /// </summary>
    public class frmAccountingBooks : BooksFormBase
    {
        private readonly clsAccountingBooks books = new clsAccountingBooks();
        /// <summary>
        /// Shown only for the single-account ledger and filled on first use by FillAccounts.
        /// </summary>
        private readonly ComboBox cmbAccount = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Width = 220, Visible = false };
        /// <summary>
        /// Passed to Summary for the kol and moin books. It has no change handler, so toggling it
        /// takes effect on the next report.
        /// </summary>
        private readonly CheckBox chkActive = new CheckBox { Text = "فقط حساب‌های دارای گردش", Checked = true, AutoSize = true, Margin = new Padding(8, 6, 4, 0) };
        private bool presetting;

        /// <summary>
        /// The code casts the combo index to BookKind and back, so this array's order must follow
        /// BookKind. The title also reads it by that index.
        /// </summary>
        private static readonly string[] Kinds = { "دفتر روزنامه", "دفتر کل", "دفتر معین", "دفتر تفصیلی (یک حساب)" };

        public frmAccountingBooks() : base("دفاتر حسابداری")
        {
            cmbBook.Items.AddRange(Kinds);
            cmbBook.SelectedIndex = 0;
            extra.Controls.Add(cmbAccount);
            extra.Controls.Add(chkActive);
            cmbBook.SelectedIndexChanged += delegate
            {
                cmbAccount.Visible = cmbBook.SelectedIndex == (int)BookKind.ByAccount;
                chkActive.Visible = cmbBook.SelectedIndex == (int)BookKind.Kol || cmbBook.SelectedIndex == (int)BookKind.Moin;
                if (!presetting && IsHandleCreated) ShowReport();
            };
            // Index 0 was selected before the handler was attached, so the initial visibility is
            // set here.
            chkActive.Visible = false;
            cmbAccount.SelectedIndexChanged += delegate { if (!presetting && IsHandleCreated) ShowReport(); };
        }

        /// <summary>Chooses the book and the range before the window is shown.</summary>
        public void Preset(BookKind kind, DateTime from, DateTime to)
        {
            // The selection handler still updates which extra controls are visible, but the flag
            // stops it from running a report.
            presetting = true;
            cmbBook.SelectedIndex = (int)kind;
            clsDateInput.SetDate(mskFrom, from);
            clsDateInput.SetDate(mskTo, to);
            presetting = false;
        }

        private sealed class AccountItem
        {
            public readonly BookAccount Account;
            public AccountItem(BookAccount a) { Account = a; }
            /// <summary>
            /// A null code shows as empty before the two-space gap and the name.
            /// </summary>
            public override string ToString() { return (Account.Code ?? "") + "  " + Account.Name; }
        }

        protected override void ShowReport()
        {
            DateTime from, to;
            if (!ReadRange(out from, out to)) return;
            // Max maps -1 (nothing selected) to 0.
            BookKind kind = (BookKind)Math.Max(0, cmbBook.SelectedIndex);
            BookResult result;
            Cursor = Cursors.WaitCursor;
            try
            {
                // Prepare is called with the end date unless IsPrepared already reports it ready
                // for that date.
                if (!books.IsPrepared(to)) books.Prepare(to);
                if (kind == BookKind.ByAccount)
                {
                    FillAccounts();
                    AccountItem item = cmbAccount.SelectedItem as AccountItem;
                    // With no account, the rows are cleared but the old columns and tiles stay.
                    // The finally block still restores the cursor.
                    if (item == null) { lblMessage.Text = "حسابی با گردش پیدا نشد."; grid.Rows.Clear(); return; }
                    result = books.Ledger(item.Account.ID, from, to);
                }
                else if (kind == BookKind.Journal)
                    result = books.Journal(from, to, null, null, txtSearch.Text);
                else
                    result = books.Summary(kind, from, to, chkActive.Checked);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "دفاتر حسابداری");
                lblMessage.Text = "گزارش ساخته نشد: " + ex.Message;
                return;
            }
            finally { Cursor = Cursors.Default; }

            // All book kinds share these nine columns. Only the fourth header changes.
            bool journal = kind == BookKind.Journal;
            grid.SuspendLayout();
            grid.Rows.Clear();
            grid.Columns.Clear();
            CheckFormKit.AddColumn(grid, "clmDate", "تاریخ", 90);
            CheckFormKit.AddColumn(grid, "clmNumber", "سند", 70);
            CheckFormKit.AddColumn(grid, "clmCode", "کد", 90);
            // Journal and summary rows name an account here, while ledger rows carry a
            // description.
            CheckFormKit.AddColumn(grid, "clmTitle", journal || result.IsSummary ? "حساب" : "شرح", 260);
            CheckFormKit.AddColumn(grid, "clmDescription", "توضیحات", 220);
            CheckFormKit.AddColumn(grid, "clmDebit", "بدهکار", 120);
            CheckFormKit.AddColumn(grid, "clmCredit", "بستانکار", 120);
            CheckFormKit.AddColumn(grid, "clmBalance", "مانده", 120);
            CheckFormKit.AddColumn(grid, "clmKind", "تشخیص", 60);
            foreach (DataGridViewColumn c in grid.Columns)
            {
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // Using the preset width as FillWeight keeps the 90:70:90:260… proportions while
                // the columns fill the grid.
                c.FillWeight = c.Width;
                if (c.Name != "clmTitle" && c.Name != "clmDescription") c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            foreach (BookRow row in result.Rows)
            {
                string title = row.Title + (string.IsNullOrEmpty(row.SubAccount) ? "" : " / " + row.SubAccount);
                // Balance and its side are left blank for journal lines and document headers, and
                // for every row of the journal.
                bool hasBalance = row.Type != BookRowType.JournalLine && row.Type != BookRowType.DocumentHeader && !journal;
                // The balance shows as an absolute amount with a side marker from IsCredit. A
                // Balance of -2500 shows "2,500" with that marker, and a zero balance shows
                // neither.
                int at = grid.Rows.Add(row.Date.HasValue ? clsDateInput.ToText(row.Date.Value) : "",
                    row.DocumentNumber > 0 ? row.DocumentNumber.ToString() : "", row.Code, title, row.Description,
                    Money(row.Debit), Money(row.Credit), hasBalance ? Money(Math.Abs(row.Balance)) : "",
                    hasBalance && row.Balance != 0 ? (row.IsCredit ? "بس" : "بد") : "");
                grid.Rows[at].Tag = row;
                if (row.Type == BookRowType.Total || row.Type == BookRowType.DocumentHeader || row.Type == BookRowType.Opening || row.Type == BookRowType.Closing)
                    grid.Rows[at].DefaultCellStyle.Font = CheckFormKit.Bold(8.5F);
                if (row.Type == BookRowType.Total || row.Type == BookRowType.Closing) grid.Rows[at].DefaultCellStyle.BackColor = CheckFormKit.HeaderBack;
            }
            grid.ResumeLayout();
            // Debit and credit totals appear for every kind. Ledgers add the closing balance with
            // the opening one as a note, and the journal adds the document count.
            var list = new List<Tuple<string, string, string, Color>>
            {
                Tuple.Create("جمع بدهکار", Money(result.TotalDebit), "", CheckFormKit.Accent),
                Tuple.Create("جمع بستانکار", Money(result.TotalCredit), "", CheckFormKit.Teal)
            };
            if (!journal && !result.IsSummary)
                list.Add(Tuple.Create("مانده پایان دوره", Money(Math.Abs(result.ClosingBalance)), "اول دوره: " + Money(result.OpeningBalance), CheckFormKit.Muted));
            if (journal)
                list.Add(Tuple.Create("تعداد سند", result.Count.ToString(), result.UnbalancedDocuments > 0 ? result.UnbalancedDocuments + " سند ناتراز" : "", result.UnbalancedDocuments > 0 ? CheckFormKit.Danger : CheckFormKit.Muted));
            SetTiles(list);
            // The account name is appended only when the result names one.
            SetTitle(Kinds[(int)kind] + (result.Account != null ? ": " + result.Account.Name : ""), result.Lines + " ردیف");
            lblMessage.Text = "";
        }

        /// <summary>
        /// Loads the account list once: kol, then moin, then tafsili accounts, each sorted by code,
        /// with the first selected.
        /// </summary>
        private void FillAccounts()
        {
            if (cmbAccount.Items.Count > 0) return;
            // Selecting the first account would otherwise trigger the account handler and start a
            // nested report from inside ShowReport.
            presetting = true;
            foreach (BookLevel level in new[] { BookLevel.Kol, BookLevel.Moin, BookLevel.Tafsili })
                foreach (BookAccount a in books.AccountsOf(level).OrderBy(a => a.Code))
                    cmbAccount.Items.Add(new AccountItem(a));
            if (cmbAccount.Items.Count > 0) cmbAccount.SelectedIndex = 0;
            presetting = false;
        }

        protected override void OpenRow(object tag)
        {
            BookRow row = tag as BookRow;
            if (row == null) return;
            // A row with a document number opens that document. Otherwise a row pointing to a
            // known account opens the account's detail ledger here.
            if (row.DocumentNumber > 0)
                clsDocumentOpener.OpenAccountingDocument(this, row.DocumentNumber, row.DocumentType, row.Automatic, row.DraftID);
            else if (row.TargetID > 0 && books.Find(row.TargetID) != null)
            {
                // An account row of a ledger opens that account's detail ledger.
                FillAccounts();
                // FillAccounts has just reset the flag, so it is raised again before switching.
                // The switch then runs exactly one report, through the explicit call. An account
                // missing from the list leaves the window unchanged.
                for (int i = 0; i < cmbAccount.Items.Count; i++)
                    if (((AccountItem)cmbAccount.Items[i]).Account.ID == row.TargetID)
                    {
                        presetting = true;
                        cmbBook.SelectedIndex = (int)BookKind.ByAccount;
                        cmbAccount.SelectedIndex = i;
                        presetting = false;
                        ShowReport();
                        return;
                    }
            }
        }
    }
}
