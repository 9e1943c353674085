/*
 * Shows a review dialog for an invoice read from a PDF and turns the reviewed rows into an
 * AiInvoiceDraft for the calling sale or purchase invoice. The constructor builds the controls,
 * and the Shown event starts Open, which loads matching data and reads the PDF on a background
 * task, then sets the party, matches rows with MatchRows and draws them with Fill. The matched
 * list is the shared state: grid row i shows matched[i], and edits, product choices and totals all
 * read or write that list. Confirm converts amounts out of the PDF's currency unit, records
 * learned aliases and hands the draft back through Result with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes.Ai;
using BellaVan.Classes.PdfInvoice;

namespace BellaVan.Forms
{
    /// <summary>
    /// بازبینی فاکتورِ PDF پیش از انتقال به فاکتور. هر ردیف به یک کالای برنامه تطبیق داده می‌شود؛ طرف حساب
    /// اگر روی PDF پیدا نشد در برنامه انتخاب می‌شود.
    /// ردیف‌های حدسی پیش از انتقال تایید کاربر می‌خواهند؛ هیچ چیز خودکار ثبت نمی‌شود.
    /// </summary>
    internal sealed class frmPdfInvoiceImport : Form
    {
        // ستون‌های جداول به‌جای عدد ۰-۸
        private const int cNo = 0, cText = 1, cProduct = 2, cSource = 3, cQty = 4,
                          cPrice = 5, cDisc = 6, cTotal = 7, cNote = 8;

        /// <summary>
        /// Only passed on to the PDF reader in Open; nothing else in this form branches on it.
        /// </summary>
        private readonly bool purchase;
        private readonly string path;
        /// <summary>
        /// Stays null until Open succeeds; RefreshTotals and Confirm return early while it is null,
        /// and PickParty skips re-matching.
        /// </summary>
        private PdfImportResult result;
        /// <summary>
        /// Matching data loaded in Open and handed to both the PDF reader and
        /// clsPdfInvoiceMatch.Match.
        /// </summary>
        private clsAiMatch match;
        private long partyId;          // 0 ⇐ روی PDF طرف حسابی پیدا نشد (تا انتخاب کاربر)
        private long formPartyId;      // 0 ⇐ از فاکتور در نیامده؛ در غیر این صورت طرف حساب همان فاکتور است و عوض نمی‌شود
        private bool filling;          // هنگام پر کردن جدول، رویداد ویرایش نادیده گرفته می‌شود
        private readonly Button btnOk = new Button();
        private readonly ComboBox cmbMoney = new ComboBox();   // واحد پولِ خودِ PDF
        private readonly TextBox txtParty = new TextBox();
        private readonly Button btnParty = new Button();
        private readonly Label lblFile = new Label();
        private readonly Label lblInfo = new Label();
        private readonly Label lblWarn = new Label();
        private readonly DataGridView grid = new DataGridView();
        /// <summary>
        /// One entry per invoice row, in grid order; MatchRows replaces the whole list.
        /// </summary>
        private List<PdfMatchedRow> matched = new List<PdfMatchedRow>();
        private string partyName = "";

        /// <summary>ردیف‌های فاکتور. تفکیک فروش/خرید در خودِ فاکتور انجام می‌شود.</summary>
        public AiInvoiceDraft Result;

        /// <param name="formPartyId">طرف حسابی که در فاکتور انتخاب شده → همین طرف حساب به‌کار می‌رود و PDF نباید عوضش کند.</param>
        /// <param name="formPartyName">نام همان طرف حساب (برای نمایش).</param>
        public frmPdfInvoiceImport(string path, bool purchase, long formPartyId, string formPartyName)
        {
            this.path = path;
            this.purchase = purchase;
            this.formPartyId = formPartyId;
            // Starting from the form's party means Open only overwrites partyId from the PDF when
            // formPartyId is 0 or less.
            this.partyId = formPartyId;
            this.partyName = formPartyName ?? "";

            Text = "افزودن از فایل PDF";
            RightToLeft = RightToLeft.Yes;
            // فونت مستقل از تم فرم تا متن فارسیِ خوانده‌شده درست نمایش داده شود
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.White;
            // پنجره روی صفحهٔ کوچک هم جا شود و روی صفحهٔ بزرگ بیش از اندازه بزرگ نشود
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Clamps to the working area, e.g. a 1366×728 working area gives 1180×668, because 728
            // − 60 is smaller than 680.
            ClientSize = new Size(Math.Min(1180, wa.Width - 40), Math.Min(680, wa.Height - 60));
            MinimumSize = new Size(Math.Min(900, wa.Width - 40), Math.Min(480, wa.Height - 60));
            KeyPreview = true;
            ShowInTaskbar = false;
            MinimizeBox = false;

            // Controls are built before the window shows; Open runs on Shown so the dialog is
            // visible while the PDF is read and can own any error message.
            Build();
            Shown += (s, e) => Open();
        }

        #region عناصر ظاهری

        private static readonly Color clrInk = Color.FromArgb(17, 24, 39);
        private static readonly Color clrMuted = Color.FromArgb(100, 116, 139);
        private static readonly Color clrCard = Color.FromArgb(248, 250, 252);
        private static readonly Color clrGood = Color.FromArgb(220, 252, 231);
        private static readonly Color clrWarn = Color.FromArgb(254, 243, 199);
        private static readonly Color clrBad = Color.FromArgb(254, 226, 226);

        private void Build()
        {
            Panel top = new Panel { Dock = DockStyle.Top, Height = 118, BackColor = Color.White, Padding = new Padding(16, 10, 16, 6) };

            Label lblTitle = new Label
            {
                Text = "افزودن از فایل PDF", Dock = DockStyle.Top, Height = 28,
                Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(178))), ForeColor = clrInk
            };

            lblFile.Dock = DockStyle.Top;
            lblFile.Height = 22;
            lblFile.ForeColor = clrMuted;

            FlowLayoutPanel btns = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 40, FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false, Padding = new Padding(0, 4, 0, 0)
            };

            StyleButton(btnOk, "تایید و انتقال به فاکتور", 190);
            // Stays disabled until Fill finds at least one row.
            btnOk.Enabled = false;
            btnOk.BackColor = Color.FromArgb(22, 163, 74);
            btnOk.ForeColor = Color.White;
            btnOk.Click += (s, e) => Confirm();

            Button btnCancel = new Button();
            StyleButton(btnCancel, "انصراف (Esc)", 120);
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            // Setting CancelButton makes Esc trigger the same cancel-and-close handler.
            CancelButton = btnCancel;

            // واحد پولِ مبالغِ خودِ PDF: برخی صورت‌حساب‌ها ریالی‌اند و برنامه با تومان کار می‌کند
            cmbMoney.DropDownStyle = ComboBoxStyle.DropDownList;
            // Index 1 is the rial option; Divisor returns 10 for it and 1 for index 0.
            cmbMoney.Items.AddRange(new object[] { "مبلغ\u200Cها همان است", "PDF ریال است ← تومان (÷۱۰)" });
            cmbMoney.SelectedIndex = 0;
            cmbMoney.Width = 190;
            cmbMoney.Margin = new Padding(6, 6, 6, 0);
            // Changing the unit only redraws the totals line; grid cells keep showing PDF amounts,
            // and conversion happens in RefreshTotals and Confirm.
            cmbMoney.SelectedIndexChanged += (s, e) => RefreshTotals();

            btns.Controls.Add(btnOk);
            btns.Controls.Add(btnCancel);
            btns.Controls.Add(new Label
            {
                Text = "واحد پول:", AutoSize = true,
                Margin = new Padding(12, 10, 0, 0), ForeColor = clrMuted
            });
            btns.Controls.Add(cmbMoney);

            TableLayoutPanel party = new TableLayoutPanel
            {
                Dock = DockStyle.Top, Height = 34, ColumnCount = 3, Padding = new Padding(0, 4, 0, 0)
            };
            party.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            party.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            party.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            party.Controls.Add(new Label { Text = "طرف حساب:", AutoSize = true, Anchor = AnchorStyles.Right, ForeColor = clrMuted }, 0, 0);
            txtParty.ReadOnly = true;
            txtParty.Dock = DockStyle.Fill;
            party.Controls.Add(txtParty, 1, 0);
            StyleButton(btnParty, "انتخاب…", 90);
            btnParty.Height = 26;
            // طرف حساب از فاکتور آمده → همان به‌کار می‌رود و دستی عوض نمی‌شود
            btnParty.Visible = formPartyId <= 0;
            btnParty.Click += (s, e) => PickParty();
            party.Controls.Add(btnParty, 2, 0);

            // Docked controls are laid out from the last added to the first, so the title ends up
            // topmost, then the file label, the party row and the button row.
            top.Controls.Add(btns);
            top.Controls.Add(party);
            top.Controls.Add(lblFile);
            top.Controls.Add(lblTitle);

            lblWarn.Dock = DockStyle.Bottom;
            lblWarn.Height = 78;
            lblWarn.Padding = new Padding(16, 6, 16, 6);
            lblWarn.ForeColor = Color.FromArgb(146, 64, 14);
            lblWarn.BackColor = clrCard;

            lblInfo.Dock = DockStyle.Bottom;
            lblInfo.Height = 28;
            lblInfo.Padding = new Padding(16, 4, 16, 2);
            lblInfo.ForeColor = clrInk;
            lblInfo.BackColor = clrCard;

            grid.Dock = DockStyle.Fill;
            grid.RightToLeft = RightToLeft.Yes;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.MultiSelect = false;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.BackColor = clrCard;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = clrInk;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.ColumnHeadersHeight = 32;
            grid.RowTemplate.Height = 30;
            grid.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            grid.GridColor = Color.FromArgb(226, 232, 240);
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            // Columns must be added in the same order as the cNo…cNote constants, because cells
            // are read and written by those indexes.
            AddColumn("no", "ردیف", 5, true);
            AddColumn("text", "نوشته\u200Cی روی فاکتور", 24, true, DataGridViewContentAlignment.MiddleRight);
            AddColumn("product", "کالا در برنامه (کلیک برای تغییر)", 25, true, DataGridViewContentAlignment.MiddleRight);
            AddColumn("source", "تشخیص", 11, true);
            // Quantity, unit price and discount are the only editable columns; OnEdited handles
            // exactly these three.
            AddColumn("qty", "تعداد", 7, false);
            AddColumn("price", "فی", 10, false);
            AddColumn("disc", "تخفیف", 9, false);
            AddColumn("total", "جمع بعد از تخفیف", 11, true);
            AddColumn("note", "یادداشت", 18, true, DataGridViewContentAlignment.MiddleRight);

            // RowIndex −1 is the header row, so clicking the product header does nothing.
            grid.CellClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex == cProduct) ChooseProduct(e.RowIndex); };
            grid.CellEndEdit += (s, e) => OnEdited(e.RowIndex, e.ColumnIndex);
            grid.KeyDown += (s, e) =>
            {
                // Return or F2 on the product cell opens the chooser; marking the key handled
                // stops the grid's default Enter move to the next row.
                if ((e.KeyCode == Keys.Return || e.KeyCode == Keys.F2)
                    && grid.CurrentCell != null && grid.CurrentCell.ColumnIndex == cProduct && !grid.IsCurrentCellInEditMode)
                {
                    ChooseProduct(grid.CurrentCell.RowIndex);
                    e.Handled = true;
                }
            };

            Controls.Add(grid);
            Controls.Add(lblInfo);
            Controls.Add(lblWarn);
            Controls.Add(top);
        }

        private static void StyleButton(Button b, string text, int width)
        {
            b.Text = text;
            b.Width = width;
            b.Height = 32;
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.White;
            b.ForeColor = clrInk;
            b.Cursor = Cursors.Hand;
            b.Margin = new Padding(6, 0, 6, 0);
            b.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        }

        private void AddColumn(string name, string header, float weight, bool readOnly,
                               DataGridViewContentAlignment align = DataGridViewContentAlignment.MiddleCenter)
        {
            // Sorting is turned off so grid row indexes stay equal to indexes in matched, which
            // OnEdited, ChooseProduct and SetProduct rely on.
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn
            {
                Name = name,
                HeaderText = header,
                FillWeight = weight,
                ReadOnly = readOnly,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // هدر و محتوا در یک راستا باشند
            col.DefaultCellStyle.Alignment = align;
            grid.Columns.Add(col);
        }

        #endregion

        #region باز کردن و پیدا کردن

        /// <summary>
        /// Runs as an async void handler from Shown, so any failure that matters is caught inside
        /// the background lambda and turned into a message.
        /// </summary>
        private async void Open()
        {
            lblFile.Text = "در حال خواندن " + Path.GetFileName(path) + " ...";
            ShowParty("");
            Cursor = Cursors.WaitCursor;
            try
            {
                PdfImportResult read = null;
                clsAiMatch loaded = null;
                string error = null;
                // Matcher loading and PDF reading run together off the UI thread; the results come
                // back through captured locals, and an exception is logged and reduced to its
                // message.
                await Task.Run(() =>
                {
                    try
                    {
                        // بارگذاری داده‌های تطبیق کند است؛ همراه خواندن PDF در پس‌زمینه انجام می‌شود
                        loaded = clsAiMatch.Load();
                        read = clsPdfInvoiceImport.Read(path, purchase, loaded, formPartyId);
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                        clsErrorLog.Write(ex, "خواندن PDF فاکتور");
                    }
                });

                // The user may close the dialog while the task is running, so nothing is touched
                // on a disposed form.
                if (IsDisposed) return;
                if (error != null || read == null || read.Problem != null)
                {
                    lblFile.Text = "خواندن PDF ممکن نشد.";
                    // Message priority: the exception text first, then a generic text when nothing
                    // was read, otherwise the reader's own Problem text.
                    AppMessageBox.Show(this, clsDigits.Convert(error ?? (read == null ? "خواندن PDF ممکن نشد." : read.Problem)), Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }

                result = read;
                match = loaded;
                // A party found on the PDF is used only when the caller did not already fix one.
                if (formPartyId <= 0) { partyId = result.PartyId; partyName = result.PartyName; }
                lblFile.Text = Path.GetFileName(path) + " — " + result.Data.Pages + " صفحه";
                ShowParty(result.PartySpoken);
                MatchRows();
                Fill();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void ShowParty(string spoken)
        {
            // A party from the invoice always wins and is shown with a note, whatever the PDF
            // said.
            if (formPartyId > 0)
            {
                // طرف حساب در خودِ فاکتور انتخاب شده و PDF نمی‌تواند عوضش کند
                txtParty.Text = clsDigits.Convert(partyName + "  (طرف حساب انتخاب\u200Cشده\u200Cی فاکتور)");
                txtParty.ForeColor = clrInk;
                return;
            }
            // Without a party, the text tells whether the PDF named one that was not found (spoken
            // non-empty) or named none at all; the orange colour marks the missing party.
            txtParty.Text = clsDigits.Convert(partyId > 0 ? partyName
                : (spoken.Length > 0 ? "«" + spoken + "» در برنامه پیدا نشد؛ «انتخاب…» را بزنید یا در فاکتور انتخاب کنید"
                                     : "روی PDF پیدا نشد؛ «انتخاب…» را بزنید یا در فاکتور انتخاب کنید"));
            txtParty.ForeColor = partyId > 0 ? clrInk : Color.FromArgb(180, 83, 9);
        }

        private void PickParty()
        {
            using (frmSearchCustomer f = new frmSearchCustomer(false))
            {
                // Cancelling, or a pick with no customer or a non-positive ID, leaves the current
                // party untouched.
                if (f.ShowDialog(this) != DialogResult.OK || f.TblCustomerInstance == null || f.TblCustomerInstance.CustomerID <= 0) return;
                partyId = f.TblCustomerInstance.CustomerID;
                partyName = (f.TblCustomerInstance.CustomerName ?? "").Trim();
                ShowParty("");
                // The party affects matching, so rows are matched again and the grid redrawn, but
                // only once a PDF has been read.
                if (result != null) { MatchRows(); Fill(); }
            }
        }

        private void MatchRows()
        {
            // تطبیق دوباره پس از عوض شدن طرف حساب؛ هر چه خودِ کاربر تایید کرده بود همان می‌ماند
            Dictionary<PdfInvoiceRow, PdfMatchedRow> kept = matched.Where(m => m.Confirmed)
                .ToDictionary(m => m.Row, m => m);
            // Confirmed entries were saved just above so fresh matching cannot undo a choice the
            // user made.
            matched = clsPdfInvoiceMatch.Match(result.Data, partyId, match);
            clsPdfInvoiceMatch.PreselectGuesses(matched);
            // A fresh entry whose Row equals a kept key is swapped for the kept, confirmed entry,
            // so the user's product survives the re-match.
            for (int i = 0; i < matched.Count; i++)
            {
                PdfMatchedRow keep;
                if (kept.TryGetValue(matched[i].Row, out keep)) matched[i] = keep;
            }
        }

        #endregion

        #region نشستن و تایید کاربر

        private static string Num(decimal v)
        {
            // Up to two decimals with invariant separators, e.g. 1234.5 becomes "1,234.5" before
            // digit conversion.
            return clsDigits.Convert(v.ToString("#,0.##", CultureInfo.InvariantCulture));
        }

        /// <summary>ضریب واحد پول: هر واحد PDF چند واحد برنامه (ریال ÷۱۰ = تومان).</summary>
        private decimal Divisor { get { return cmbMoney.SelectedIndex == 1 ? 10M : 1M; } }

        private void Fill()
        {
            // While set, OnEdited ignores events so refilling cells is not treated as user edits;
            // the finally clears it even if drawing fails.
            filling = true;
            try
            {
                grid.Rows.Clear();
                for (int i = 0; i < matched.Count; i++)
                {
                    PdfMatchedRow m = matched[i];
                    // Rows.Add() returns the new row's index, which is used to fetch the row
                    // itself.
                    DataGridViewRow r = grid.Rows[grid.Rows.Add()];
                    r.Cells[cNo].Value = clsDigits.Convert((i + 1).ToString());
                    r.Cells[cText].Value = clsDigits.Convert(m.Row.Name);
                    ShowRow(r, m);
                }
            }
            finally { filling = false; }
            // Totals and the OK button are refreshed after the flag is cleared and every row is
            // drawn.
            RefreshTotals();
            btnOk.Enabled = matched.Count > 0;

            // Copying into a new list keeps the inserted and appended notices out of
            // result.Data.Warnings, so repeated Fill calls do not pile them up.
            List<string> warn = new List<string>(result.Data.Warnings);
            if (result.Data.ColumnsFound.Length > 0)
                warn.Insert(0, "ستون\u200Cهای شناخته\u200Cشده: " + result.Data.ColumnsFound);
            int resolved = matched.Count(m => m.Resolved);
            int unresolved = matched.Count - resolved;
            if (unresolved > 0) warn.Add(unresolved + " ردیف کالای مشخص ندارد؛ روی ستون «کالا در برنامه» کلیک کنید و کالا را انتخاب کنید.");
            // Guesses count only while unconfirmed; choosing a product through SetProduct removes
            // a row from this count.
            int guesses = matched.Count(m => m.Resolved && m.Source == "guess" && !m.Confirmed);
            if (guesses > 0) warn.Add(guesses + " ردیف (با علامت ؟) فقط حدس برنامه است؛ درست بودنش را بررسی یا با کلیک روی همان ستون تایید کنید.");
            lblWarn.Text = clsDigits.Convert(string.Join("\n", warn));
        }

        private void ShowRow(DataGridViewRow r, PdfMatchedRow m)
        {
            // Score is a fraction, e.g. 0.873 becomes 87.3, rounds to 87 and shows as " 87٪".
            string pct = " " + clsDigits.Convert(Math.Round(m.Score * 100).ToString()) + "٪";
            // Resolved rows show their product, with "؟" for unconfirmed guesses; unresolved rows
            // show the first suggestion if any, otherwise a prompt.
            if (m.Resolved)
            {
                r.Cells[cProduct].Value = clsDigits.Convert((m.Source == "guess" && !m.Confirmed ? "؟ " : "") + m.ProductName);
                r.Cells[cSource].Value = clsPdfInvoiceMatch.SourceTitle(m.Source)
                    + (m.Source == "similar" || m.Source == "guess" ? pct : "");
            }
            else if (m.Choices.Count > 0)
            {
                r.Cells[cProduct].Value = clsDigits.Convert("پیشنهاد: " + m.Choices[0].Title + " — کلیک کنید");
                r.Cells[cSource].Value = "پیشنهاد" + pct;
            }
            else
            {
                r.Cells[cProduct].Value = "— کلیک کنید و کالا را انتخاب کنید —";
                r.Cells[cSource].Value = clsPdfInvoiceMatch.SourceTitle("");
            }
            // Quantity keeps up to four decimals, so 2.5 shows as "2.5" and 3 as "3".
            r.Cells[cQty].Value = clsDigits.Convert(m.Row.Qty.ToString("0.####", CultureInfo.InvariantCulture));
            r.Cells[cPrice].Value = Num(m.Row.UnitPrice);
            r.Cells[cDisc].Value = Num(m.Row.DiscountAmount);
            r.Cells[cTotal].Value = Num(m.Row.Net);
            r.Cells[cNote].Value = clsDigits.Convert(string.Join(" ؛ ", m.Row.Notes));

            // حدس رنگ مخصوص دارد تا یک‌نگاه دیده شود که خودکار رفته و باید بررسی شود
            r.DefaultCellStyle.BackColor = !m.Resolved ? (m.Choices.Count > 0 ? clrWarn : clrBad)
                : (m.Source == "learned" || m.Confirmed ? clrGood
                    : (m.Source == "guess" ? clrWarn : Color.White));
            // یادداشت‌های ردیف نارنجی تا دیده شوند
            r.Cells[cNote].Style.ForeColor = m.Row.Notes.Count > 0 ? Color.FromArgb(180, 83, 9) : clrInk;
        }

        private void OnEdited(int rowIndex, int col)
        {
            // Filling, header or out-of-range rows are ignored so only real user edits reach
            // matched.
            if (filling || rowIndex < 0 || rowIndex >= matched.Count) return;
            PdfMatchedRow m = matched[rowIndex];
            DataGridViewRow r = grid.Rows[rowIndex];

            decimal val;
            // The second argument is true for every editable column except quantity; an unparsable
            // or negative value simply redraws the row, restoring the old number.
            if (!clsPdfInvoiceParser.TryNumber(Convert.ToString(r.Cells[col].Value) ?? "", col != cQty, out val) || val < 0)
            {
                ShowRow(r, m);
                return;
            }
            if (col == cQty)
            {
                m.Row.Qty = val;
                m.Row.HasQty = true;
            }
            else if (col == cPrice)
            {
                m.Row.UnitPrice = val;   // به واحد خودِ PDF؛ تبدیل واحد موقع انتقال به فاکتور انجام می‌شود
                m.Row.HasPrice = true;
            }
            else if (col == cDisc)
            {
                m.Row.DiscountAmount = val;
                // A typed discount is an amount, so the percentage is zeroed and only
                // DiscountAmount remains.
                m.Row.DiscountPercent = 0;
            }
            ShowRow(r, m);
            RefreshTotals();
        }

        private void ChooseProduct(int rowIndex)
        {
            // Guards against clicks or keys on an index that has no matched entry.
            if (rowIndex < 0 || rowIndex >= matched.Count) return;
            PdfMatchedRow m = matched[rowIndex];

            ContextMenuStrip menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = Font };
            foreach (AiMatch choice in m.Choices)
            {
                AiMatch c = choice;
                // Each suggestion becomes a menu item showing title and detail; choosing it
                // confirms that product through SetProduct.
                menu.Items.Add(clsDigits.Convert(c.Title + "   (" + c.Detail + ")"), null, (s, e) => SetProduct(rowIndex, c.ID, c.Title));
            }
            if (m.Choices.Count > 0) menu.Items.Add(new ToolStripSeparator());
            // جستجوی آزاد در کل فهرست کالاها، وقتی هیچ پیشنهادی درست نیست
            menu.Items.Add("جستجوی کالا در فهرست…", null, (s, e) =>
            {
                using (frmSearchProduct f = new frmSearchProduct())
                {
                    f.lblTitr.Text = clsDigits.Convert("کالای «" + m.Row.Name + "» را انتخاب کنید");
                    if (f.ShowDialog(this) == DialogResult.OK && f.TblProductInstance != null && f.TblProductInstance.ProductID > 0)
                        SetProduct(rowIndex, f.TblProductInstance.ProductID, (f.TblProductInstance.ProductName ?? "").Trim());
                }
            });

            // The menu opens just below the product cell of the chosen row.
            Rectangle cell = grid.GetCellDisplayRectangle(cProduct, rowIndex, false);
            menu.Show(grid, new Point(cell.Left, cell.Bottom));
        }

        /// <summary>
        /// کاربر کالا را انتخاب کرده (از پیشنهادها یا جستجوی آزاد). ردیف تاییدشده علامت می‌خورد تا هنگام
        /// انتقال به فاکتور یادگیری شود.
        /// </summary>
        private void SetProduct(int rowIndex, long id, string name)
        {
            // Any manual choice counts as learned with full score and confirmed, so Confirm
            // neither warns about it nor marks it as a guess.
            PdfMatchedRow m = matched[rowIndex];
            m.ProductId = id;
            m.ProductName = name;
            m.Score = 1;
            m.Source = "learned";
            m.Confirmed = true;

            // The flag keeps the redraw from being taken as a user edit.
            filling = true;
            try { ShowRow(grid.Rows[rowIndex], m); }
            finally { filling = false; }
            RefreshTotals();
        }

        private void RefreshTotals()
        {
            // The currency combo can fire before a PDF is read, so nothing is shown until result
            // exists.
            if (result == null) return;
            PdfInvoiceData d = result.Data;
            // Sums stay in PDF units; each amount is divided by Divisor only for display, e.g.
            // 1,250,000 rial shows as 125,000. The tax percentage is shown as is.
            decimal lines = matched.Sum(m => m.Row.Net);
            decimal lineDisc = matched.Sum(m => m.Row.DiscountAmount);

            decimal f = Divisor;   // نمایش به واحد برنامه
            lblInfo.Text = clsDigits.Convert(
                "شماره فاکتور: " + (d.Number.Length > 0 ? d.Number : "—")
                + "     تاریخ: " + (d.DateText.Length > 0 ? d.DateText : "—")
                + "     جمع ردیف\u200Cها: " + Num(lines / f)
                + (lineDisc > 0 ? "     تخفیف ردیف\u200Cها: " + Num(lineDisc / f) : "")
                + (d.InvoiceDiscount > 0 ? "     تخفیف کل فاکتور: " + Num(d.InvoiceDiscount / f) : "")
                + (d.TaxPercent > 0 ? "     مالیات: " + d.TaxPercent.ToString("0.##", CultureInfo.InvariantCulture) + "٪" : "")
                + (d.PrintedPayable.HasValue ? "     قابل پرداخت چاپ\u200Cشده: " + Num(d.PrintedPayable.Value / f) : ""));
        }

        #endregion

        #region تایید و انتقال به فاکتور

        private void Confirm()
        {
            // No read result or no rows means nothing to transfer.
            if (result == null || matched.Count == 0) return;

            // Unresolved rows are dropped and unconfirmed guesses are transferred with a mark, so
            // the user must accept both before going on.
            int unresolved = matched.Count(m => !m.Resolved);
            int guesses = matched.Count(m => m.Resolved && m.Source == "guess" && !m.Confirmed);
            if (unresolved > 0 || guesses > 0)
            {
                string msg = (unresolved > 0 ? unresolved + " ردیف کالای مشخص ندارد و منتقل نمی\u200Cشود.\n" : "")
                           + (guesses > 0 ? guesses + " ردیف فقط حدسی است (در توضیح ردیف فاکتور با ؟ علامت می\u200Cخورد) و باید در فاکتور بررسی شود.\n" : "")
                           + "ادامه می\u200Cدهید؟";
                if (AppMessageBox.Show(this, clsDigits.Convert(msg), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    != DialogResult.Yes) return;
            }
            // Even after a Yes, a draft with no resolved row at all is refused.
            if (matched.All(m => !m.Resolved))
            {
                AppMessageBox.Show(this, "هیچ ردیفی کالا ندارد؛ اول کالاها را انتخاب کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            PdfInvoiceData d = result.Data;
            decimal f = Divisor;   // مبالغ به واحد برنامه (تومان)
            // CustomerID stays 0 when the invoice already has its party; the invoice discount is
            // converted and rounded to two decimals.
            AiInvoiceDraft draft = new AiInvoiceDraft
            {
                CustomerID = formPartyId > 0 ? 0 : partyId,   // طرف حساب قبلاً در خودِ فاکتور انتخاب شده
                Date = d.Date,
                InvoiceDiscount = Math.Round(d.InvoiceDiscount / f, 2, MidpointRounding.AwayFromZero)
            };

            // ردیف‌های دارای کالا با مقدار PDF و به واحد برنامه منتقل می‌شوند؛ ردیف حدسی در توضیح با ؟ علامت
            // می‌خورد و اگر نوشتهٔ فاکتور با نام کالا فرق دارد، همان نوشته در توضیح می‌آید.
            foreach (PdfMatchedRow m in matched.Where(x => x.Resolved))
            {
                // A guess counts only while unconfirmed; such rows get "؟" and the PDF text in
                // their description.
                bool guessed = m.Source == "guess" && !m.Confirmed;
                // Unit price is rounded to four decimals and discount to two after division, e.g.
                // 12,345 rial becomes 1,234.5 and a 15 rial discount becomes 1.5. The PDF text is
                // also kept when its clsPdfText key differs from the product name.
                draft.Rows.Add(new AiInvoiceDraft.Row
                {
                    ProductID = m.ProductId,
                    Quantity = m.Row.Qty,
                    UnitPrice = Math.Round(m.Row.UnitPrice / f, 4, MidpointRounding.AwayFromZero),
                    DiscountAmount = Math.Round(m.Row.DiscountAmount / f, 2, MidpointRounding.AwayFromZero),
                    TaxPercent = m.Row.TaxPercent,
                    Description = (guessed ? "؟ " : "")
                        + ((guessed || clsPdfText.Key(m.Row.Name) != clsPdfText.Key(m.ProductName)) ? m.Row.Name : "")
                });
            }

            // یادگیری: هر چه کاربر تایید کرده، متن فاکتور ⇒ کالای برنامه یاد گرفته می‌شود تا
            // دفعهٔ بعد همین متن بی‌نیاز از تایید پیدا شود.
            foreach (PdfMatchedRow m in matched.Where(x => x.Resolved && (x.Confirmed || x.Source == "learned")))
                clsPdfAlias.Learn(partyId, m.Row.Name, m.ProductId);

            // The caller reads Result only after this form closes with OK.
            Result = draft;
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion
    }
}
