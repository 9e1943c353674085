/*
 * Shows, for a chosen date range, the opening balance, receipts, payments and closing balance of
 * every bank and cash account, plus counts and amounts of customer checks and our own checks by
 * movement type. OnLoad places the date fields in the banner and fills them with the preset dates
 * or today. OnShown, F5 and the show button call LoadReport, which validates both dates, calls
 * clsFundStatus.Load once and keeps the result in last. Fill turns that result into flat row lists
 * bound to two grids and updates four summary cards. The by-user switch refills from last without
 * going back to the database. Enter or double-click on a row opens its bank or check report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Label = System.Windows.Forms.Label;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using Button = System.Windows.Forms.Button;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// خلاصه وضعیت حساب‌ها و چک‌ها (گزارشات → ورودی‌ها و تجمیع → خلاصه وضعیت):
    /// موجودی فعلی بانک‌ها و صندوق‌ها با ریز گردش در بازه انتخابی، و تعداد و مبلغ همهٔ چک‌های این
    /// حال — مشتری و خودمان — به تفکیک نوع گردش.
    /// خود فرم بر اساس تاریخ شروع و تاریخ پایان بازه گزارش را نمایش می‌دهد.
    /// </summary>
    public class frmFundStatus : frmJaltelin
    {
        /// <summary>
        /// Pixel widths that PlaceFields uses to lay the banner fields out from right to left.
        /// </summary>
        private const int DateWidth = 116;
        private const int CaptionWidth = 24;
        private const int ShowWidth = 128;
        /// <summary>
        /// Width requested for the banner tools panel. When the panel is this wide, PlaceFields
        /// ends with the show button at x = 14, so every field fits.
        /// </summary>
        private const int ToolsWidth = 634;

        /// <summary>
        /// Receipt and payment colours tint both the grid columns and the two check cards, so money
        /// in and money out read the same everywhere.
        /// </summary>
        private static readonly Color ReceiptInk = Color.FromArgb(21, 128, 61);
        private static readonly Color PaymentInk = Color.FromArgb(194, 65, 12);
        private static readonly Color TotalBack = Color.FromArgb(239, 246, 255);
        private static readonly Color SectionBack = Color.FromArgb(241, 245, 249);   // عنوان بخشی بانک‌ها و چک‌ها

        /// <summary>
        /// Chooses the row styling in StyleByKind, and only Item and User rows can open a bank
        /// report.
        /// </summary>
        private enum Kind { Section, Item, User, Total }    // قالب ردیف جدول

        /// <summary>
        /// One bound grid row. Amounts are preformatted strings, so the grid shows them as they
        /// are. Closing stays a decimal so AccountCellFormatting can flag negatives. Section and
        /// total rows keep BankId at 0, so OpenBankReport ignores them.
        /// </summary>
        private sealed class AccountRow
        {
            public Kind Kind; public int BankId; public decimal Closing;     // BankId فقط برای ردیف حساب/کاربر
            public string Title { get; set; }                            // عنوان ستون یکسان برای بانک و چک
            public string Opening { get; set; }
            public string Receipt { get; set; }
            public string ReceiptCount { get; set; }
            public string Payment { get; set; }
            public string PaymentCount { get; set; }
            public string Closed { get; set; }
        }

        /// <summary>
        /// One bound row of the checks grid. View is passed as-is to CheckReports.Run when the row
        /// is opened.
        /// </summary>
        private sealed class CheckRow
        {
            public Kind Kind;
            public string Title { get; set; }                            // عنوان ستون یکسان برای بانک و چک
            public string MoveCount { get; set; }
            public string MoveAmount { get; set; }
            public string NowCount { get; set; }
            public string NowAmount { get; set; }
            /// <summary>
            /// Section rows never set View, so they keep -1 and OpenCheckReport does nothing for
            /// them.
            /// </summary>
            public int View = -1;                                        // ‎-1: ردیفی که گزارش دفترچه چک ندارد
        }

        /// <summary>
        /// Set after the first OnLoad so field placement and date seeding run only once.
        /// </summary>
        private bool placed;
        /// <summary>
        /// Most recent successful report. It stays null until the first load succeeds, and a failed
        /// load leaves the previous result in place.
        /// </summary>
        private clsFundStatus.Result last;

        private Panel tools;
        private MaskedTextBox mskFrom;
        private MaskedTextBox mskTo;
        private ToggleSwitch chkByUser;
        private KitButton btnShow;

        // کارت‌های آمار بالای صفحه
        private Label lblBank;
        private Label lblCash;
        private Label lblHeld;          // چک‌های مشتری نزد ما
        private Label lblOwn;           // چک‌های خودمان پاس‌نشده
        private Label lblBankNote;
        private Label lblCashNote;
        private Label lblHeldNote;
        private Label lblOwnNote;
        private Label lblAccountCount;
        private Label lblCheckCount;
        private Label lblMessage;

        private DataGridView gridAccounts;     // بانک‌ها و صندوق‌ها
        private DataGridView gridChecks;       // دفترچه چک‌ها

        /// <summary>
        /// The client size is clamped to the working area. For example, on a 1366×728 work area it
        /// becomes 1120×688.
        /// </summary>
        public frmFundStatus()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "خلاصه وضعیت بانک، صندوق و اسناد";
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1120, screen.Width - 20), Math.Min(780, screen.Height - 40));
            MinimumSize = new Size(1060, 600);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            Color accent = CheckFormKit.Accent;

            // This initial text is replaced in OnLoad when SetDate writes the real dates.
            mskFrom = new MaskedTextBox { Masked = Mask.NormalDateWithSlash, Text = "13" };
            mskTo = new MaskedTextBox { Masked = Mask.NormalDateWithSlash, Text = "13" };
            // These controls are created here but only parented to the banner tools panel later,
            // in PlaceFields.
            btnShow = new KitButton("نمایش", "F5", ((char)0xE72C).ToString(), true, Color.White);
            btnShow.Name = "btnShowFundStatus";
            btnShow.Click += delegate { LoadReport(); };
            chkByUser = new ToggleSwitch
            {
                Text = "به تفکیک کاربر",
                Size = new Size(150, 38),
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9),
                ForeColor = CheckFormKit.Ink,
                BackColor = Color.White
            };
            // Before the first successful load, last is null and toggling does nothing.
            chkByUser.CheckedChanged += delegate
            {
                if (last != null) Fill(last);       // تفکیک کاربر فقط نمایش است؛ داده را دوباره نمی‌سازد
            };

            //  نوار آمار بالای صفحه — چهار کارت
            TableLayoutPanel summary = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 4,
                RowCount = 1,
                Margin = new Padding(0, 10, 0, 4)
            };
            // Four equal 25% columns, one per summary card.
            for (int column = 0; column < 4; column++) summary.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            summary.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // Tile returns the card and hands out its value and note labels, which Fill writes on
            // every refresh.
            summary.Controls.Add(frmBankCashSummary.Tile("موجودی بانک‌ها (پایان بازه)", accent, out lblBank, out lblBankNote), 0, 0);
            summary.Controls.Add(frmBankCashSummary.Tile("موجودی صندوق‌ها (پایان بازه)", CheckFormKit.Teal, out lblCash, out lblCashNote), 1, 0);
            summary.Controls.Add(frmBankCashSummary.Tile("چک‌های مشتری نزد ما (فعلی)", ReceiptInk, out lblHeld, out lblHeldNote), 2, 0);
            summary.Controls.Add(frmBankCashSummary.Tile("چک‌های خودمان پاس‌نشده (فعلی)", PaymentInk, out lblOwn, out lblOwnNote), 3, 0);

            //  جدول بانک‌ها و صندوق‌ها
            lblAccountCount = new Label();
            Panel accountsCard = CheckFormKit.Card("بانک‌ها و صندوق‌ها", lblAccountCount, accent);
            gridAccounts = CheckFormKit.Grid();
            gridAccounts.RowTemplate.Height = 28;
            // The helper names each column "clm" plus the property name. AccountCellFormatting
            // finds the closing column through the name "clmClosed".
            DataGridViewTextBoxColumn titleColumn = AddColumn(gridAccounts, "Title", "حساب", 260);
            titleColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            titleColumn.MinimumWidth = 200;
            AddColumn(gridAccounts, "Opening", "مانده ابتدای بازه", 140);
            AddColumn(gridAccounts, "Receipt", "دریافت / واریز", 130).DefaultCellStyle.ForeColor = ReceiptInk;
            AddColumn(gridAccounts, "ReceiptCount", "تعداد", 55);
            AddColumn(gridAccounts, "Payment", "پرداخت / برداشت", 130).DefaultCellStyle.ForeColor = PaymentInk;
            AddColumn(gridAccounts, "PaymentCount", "تعداد", 55);
            AddColumn(gridAccounts, "Closed", "مانده پایان بازه", 150).DefaultCellStyle.Font = CheckFormKit.Bold(8.25F);
            gridAccounts.CellFormatting += AccountCellFormatting;
            // RowIndex is -1 on the header, so double-clicking a column header opens nothing.
            gridAccounts.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) OpenBankReport(); };
            gridAccounts.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // The key is suppressed so the grid does not move to the next row before
                // OpenBankReport reads CurrentRow.
                if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; OpenBankReport(); }
            };
            CheckFormKit.CardBody(accountsCard).Controls.Add(gridAccounts);

            //  جدول چک‌ها — همان نوع گردشی که در گزارش دفترچه چک نمایش داده می‌شود
            lblCheckCount = new Label();
            Panel checksCard = CheckFormKit.Card("اسناد (چک‌ها)", lblCheckCount, CheckFormKit.Teal);
            gridChecks = CheckFormKit.Grid();
            gridChecks.RowTemplate.Height = 28;
            DataGridViewTextBoxColumn checkTitle = AddColumn(gridChecks, "Title", "نوع گردش چک", 260);
            checkTitle.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            checkTitle.MinimumWidth = 200;
            AddColumn(gridChecks, "MoveCount", "تعداد در بازه", 110);
            AddColumn(gridChecks, "MoveAmount", "مبلغ در بازه", 160);
            AddColumn(gridChecks, "NowCount", "تعداد فعلی", 110);
            AddColumn(gridChecks, "NowAmount", "مبلغ فعلی", 160);
            gridChecks.CellFormatting += CheckCellFormatting;
            gridChecks.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) OpenCheckReport(); };
            gridChecks.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; OpenCheckReport(); }
            };
            CheckFormKit.CardBody(checksCard).Controls.Add(gridChecks);

            //  چیدمان عمودی: آمار، جدول بانک‌ها (بالای صفحه)، جدول چک‌ها (پایین صفحه)
            TableLayoutPanel root = CheckFormKit.Root(108F, 0, 0);     // 108 px برای چهار کارت
            // The two grids share the height left after the 108 px summary row, split 55/45.
            root.RowStyles[1] = new RowStyle(SizeType.Percent, 55F);   // سهم جدول بانک‌ها
            root.RowStyles[2] = new RowStyle(SizeType.Percent, 45F);   // سهم جدول چک‌ها

            root.Controls.Add(summary, 0, 0);
            root.Controls.Add(accountsCard, 0, 1);
            root.Controls.Add(checksCard, 0, 2);

            //  پاورقی
            lblMessage = new Label();
            KitButton exit = new KitButton("بستن", "Esc", ((char)0xE711).ToString(), false, CheckFormKit.Danger);
            exit.Name = "btnExitFundStatus";
            exit.Width = 140;
            exit.Margin = new Padding(0, 2, 0, 0);
            exit.Click += delegate { Close(); };

            //  هِدر
            Panel banner = CheckFormKit.Banner("خلاصه وضعیت بانک، صندوق و اسناد", "مانده و گردش بانک‌ها، صندوق‌ها و چک‌ها   •   Enter: جزئیات", ((char)0xE825).ToString(), accent);
            // Fields are not placed here, because their positions depend on the panel's laid-out
            // width. PlaceFields handles that during OnLoad.
            tools = CheckFormKit.BannerTools(banner, ToolsWidth);

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { exit }));
            exit.Height = 44;
            Controls.Add(banner);
        }

        /// <summary>
        /// DataPropertyName binds the column to the AccountRow or CheckRow property with the same
        /// name. Fill also relies on it to find the Opening and Closed columns it hides.
        /// </summary>
        private static DataGridViewTextBoxColumn AddColumn(DataGridView grid, string property, string header, int width)
        {
            DataGridViewTextBoxColumn column = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            column.DataPropertyName = property;
            return column;
        }

        /// <summary>
        /// Works leftwards from the right edge. Example with a 634-wide panel: right starts at 626.
        /// The "از" caption takes 602–626 and mskFrom sits at 482. After a 12 px gap, "تا" sits at
        /// 446 and mskTo at 326. The switch lands at 158 and the button at 14.
        /// </summary>
        private void PlaceFields()
        {
            int top = CheckFormKit.BannerTop(tools);
            int right = tools.Width - 8;
            right = PlaceCaption("از", right, top);
            right -= DateWidth + 4;
            PlaceDate(mskFrom, right, top);

            right -= 12;
            right = PlaceCaption("تا", right, top);
            right -= DateWidth + 4;
            PlaceDate(mskTo, right, top);

            // The switch uses its own width, which the constructor sets to 150.
            right -= 18 + chkByUser.Width;
            chkByUser.Parent = tools;
            chkByUser.SetBounds(right, top, chkByUser.Width, 38);

            right -= ShowWidth + 14;
            btnShow.Parent = tools;
            // The button is drawn 2 px larger on every side than its slot.
            btnShow.SetBounds(right - 2, top - 2, ShowWidth + 4, 42);

            // Tab order follows the visual reading order: from date, to date, switch, then show.
            mskFrom.TabIndex = 0;
            mskTo.TabIndex = 1;
            chkByUser.TabIndex = 2;
            btnShow.TabIndex = 3;
        }

        /// <summary>
        /// Adds a fixed-width caption label ending at right and returns its left edge, which
        /// becomes the next right boundary.
        /// </summary>
        private int PlaceCaption(string text, int right, int top)
        {
            new Label
            {
                Parent = tools,
                Text = text,
                AutoSize = false,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(9),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleCenter
            }.SetBounds(right - CaptionWidth, top, CaptionWidth, 38);
            return right - CaptionWidth;
        }

        /// <summary>
        /// x is the left edge of the input. DecorateFramed is given the full 38 px-high rectangle.
        /// </summary>
        private void PlaceDate(Control input, int x, int top)
        {
            input.Parent = tools;
            FieldStyler.DecorateFramed(input, new Rectangle(x, top, DateWidth, 38), 38);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // PerformLayout runs first so the tools panel has its final width before
                // PlaceFields reads it.
                PerformLayout();
                PlaceFields();

                clsDateInput.Mark(mskFrom, DateRole.ReportEnd);
                clsDateInput.Mark(mskTo, DateRole.ReportEnd);
                // Dates passed to Preset win over today's date.
                clsDateInput.SetDate(mskFrom, presetFrom ?? clsDateInput.Today);
                clsDateInput.SetDate(mskTo, presetTo ?? clsDateInput.Today);

                placed = true;
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Stay null unless Preset is called before the form loads. They are only read once, in the
        /// first OnLoad.
        /// </summary>
        private DateTime? presetFrom;
        private DateTime? presetTo;

        /// <summary>
        /// تاریخ‌های شروع و پایان بازه پیش از نمایش فرم؛ بدون آن تاریخ امروز گذاشته می‌شود.
        /// </summary>
        public void Preset(DateTime from, DateTime to)
        {
            // The time part is dropped, so only calendar days reach the date fields.
            presetFrom = from.Date;
            presetTo = to.Date;
        }

        /// <summary>
        /// The report loads after the form is visible. Focus moves to the bank grid only when it
        /// has rows, so Enter works at once.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadReport();
            if (gridAccounts.RowCount > 0) gridAccounts.Focus();
        }

        /// <summary>
        /// Reads both date fields and rejects an incomplete or reversed range before touching the
        /// database. Only a successful load replaces last and refills the screen.
        /// </summary>
        private void LoadReport()
        {
            DateTime? from = BellaVan.Forms_Report.CheckReports.ParseDate(mskFrom.Text);
            DateTime? to = BellaVan.Forms_Report.CheckReports.ParseDate(mskTo.Text);
            if (!from.HasValue || !to.HasValue)
            {
                ShowMessage("تاریخ شروع و پایان گزارش را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true);
                (from.HasValue ? mskTo : mskFrom).Focus();
                return;
            }

            if (from.Value > to.Value)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ‌تر است.", true);
                mskFrom.Focus();
                return;
            }

            clsFundStatus.Result result;
            // The previous cursor is restored in finally, whether the load succeeds or throws.
            Cursor previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // On failure the error is logged and shown, and the method returns early, so last and
            // both grids keep their earlier content.
            try { result = clsFundStatus.Load(from.Value, to.Value); }
            catch (Exception ex) { clsErrorLog.Write(ex, "خلاصه وضعیت بانک، صندوق و اسناد"); ShowMessage("گزارش ساخته نشد: " + ex.Message, true); return; }
            finally { Cursor.Current = previous; }

            // Stored before Fill so the by-user switch can rebuild from this same result later.
            last = result;
            Fill(result);
        }

        /// <summary>جدول‌ها و نوار آمار از نتیجهٔ آمادهٔ گزارش پر می‌شوند — بدون رفتن دوباره به پایگاه داده</summary>
        private void Fill(clsFundStatus.Result result)
        {
            // Read once so both grids use the same setting throughout this fill.
            bool byUser = chkByUser.Checked;

            // ردیف‌های بانک و صندوق؛ هر حساب در صورت فعال بودن تفکیک کاربر، ردیفی هم برای هر کاربر دارد
            List<AccountRow> accountRows = new List<AccountRow>();
            AddAccountSection(accountRows, "بانک‌ها", "جمع بانک‌ها", result.Banks, byUser);
            AddAccountSection(accountRows, "صندوق‌ها", "جمع صندوق‌ها", result.Cashes, byUser);
            // The combined total appears only when both groups exist. With one group, that group's
            // own rows already cover it.
            if (result.Banks.Count > 0 && result.Cashes.Count > 0)
                accountRows.Add(TotalRow("جمع بانک‌ها و صندوق‌ها", clsFundStatus.Total(result.Banks.Concat(result.Cashes))));
            // A fresh list is bound on every fill, which replaces all earlier rows.
            gridAccounts.DataSource = accountRows;

            // ردیف‌های دفترچه چک — همان گردش‌هایی که در گزارش دفترچه چک نمایش داده می‌شوند
            List<CheckRow> checkRows = new List<CheckRow>();
            AddCheckSection(checkRows, "چک‌های مشتری (اسناد دریافتنی)", result.CustomerChecks, byUser);
            AddCheckSection(checkRows, "چک‌های خودمان (اسناد پرداختنی)", result.OwnChecks, byUser);
            gridChecks.DataSource = checkRows;

            // کارت‌های آمار؛ موجودی فقط جمع بانک‌ها و جمع صندوق‌ها
            clsFundStatus.Line bankTotal = clsFundStatus.Total(result.Banks);
            clsFundStatus.Line cashTotal = clsFundStatus.Total(result.Cashes);
            // Closing balances are formatted with Signed, the same formatter the grid uses for
            // balances.
            lblBank.Text = frmBankCashSummary.Signed(bankTotal.Closing);
            lblBankNote.Text = "در " + result.Banks.Count.ToString("#,0") + " حساب بانکی";
            lblCash.Text = frmBankCashSummary.Signed(cashTotal.Closing);
            lblCashNote.Text = "در " + result.Cashes.Count.ToString("#,0") + " صندوق";
            lblHeld.Text = frmBankCashSummary.Money(result.HeldAmount);
            lblHeldNote.Text = result.HeldCount.ToString("#,0") + " فقره   •   در جریان وصول: " + result.InCollectionCount.ToString("#,0") + " فقره";
            lblOwn.Text = frmBankCashSummary.Money(result.OwnPendingAmount);
            lblOwnNote.Text = result.OwnPendingCount.ToString("#,0") + " فقره";

            lblBank.ForeColor = bankTotal.Closing < 0 ? CheckFormKit.Danger : CheckFormKit.Accent;
            lblCash.ForeColor = cashTotal.Closing < 0 ? CheckFormKit.Danger : CheckFormKit.Teal;
            // Digit conversion runs on all eight card labels after they are formatted.
            foreach (Label value in new[] { lblBank, lblBankNote, lblCash, lblCashNote, lblHeld, lblHeldNote, lblOwn, lblOwnNote })
                value.Text = clsDigits.Convert(value.Text);

            // موجودی بازهٔ بانک‌ها و صندوق‌ها جزو کارت‌ها و جدول بانک‌ها است و بدون دسترسی قابل مشاهده نیستند
            if (!clsAccess.CanSeeBankBalance)
            {
                lblBank.Text = lblCash.Text = "•••";
                lblBankNote.Text = lblCashNote.Text = "بدون دسترسی مشاهده موجودی";
                lblBank.ForeColor = lblCash.ForeColor = CheckFormKit.Muted;
                foreach (DataGridViewColumn column in gridAccounts.Columns)
                    if (column.DataPropertyName == "Opening" || column.DataPropertyName == "Closed") column.Visible = false;
            }

            // The count covers banks and cash boxes together. The checks card caption shows the
            // report's own From/To dates.
            lblAccountCount.Text = clsDigits.Convert((result.Banks.Count + result.Cashes.Count).ToString("#,0") + " حساب");
            lblCheckCount.Text = clsDigits.Convert("از " + clsPublic.ConvertEnglishDateToPersianDate(result.From) + " تا " + clsPublic.ConvertEnglishDateToPersianDate(result.To));

            // With no accounts at all the message is shown as an error. Otherwise an informational
            // note is shown.
            if (result.Banks.Count + result.Cashes.Count == 0)
                ShowMessage("هیچ بانک یا صندوقی تعریف نشده است؛ ابتدا آن را در تعریف بانک‌ها و صندوق‌ها ثبت کنید.", true);
            else
                ShowMessage("دریافت و پرداخت بانک‌ها همه اسناد (چک، انتقال بین بانک‌ها و کارمزد) را در بر می‌گیرد؛ "
                    + "وضعیت فعلی چک‌ها مربوط به همین حالا است و به کاربر وابسته نیست.", false);
        }

        /// <summary>
        /// Appends one section of account rows: a header, one Item row per account, optional User
        /// rows, and a total. An empty list adds nothing, not even the header. For example, three
        /// banks without by-user give one header, three items and one total: five rows.
        /// </summary>
        private static void AddAccountSection(List<AccountRow> rows, string section, string total, List<clsFundStatus.Line> lines, bool byUser)
        {
            if (lines.Count == 0) return;
            rows.Add(new AccountRow { Kind = Kind.Section, Title = section });
            foreach (clsFundStatus.Line line in lines)
            {
                rows.Add(new AccountRow
                {
                    Kind = Kind.Item,
                    BankId = line.BankId,
                    Closing = line.Closing,
                    Title = line.Detail.Length > 0 ? line.Title + "   (" + line.Detail + ")" : line.Title,
                    Opening = frmBankCashSummary.Signed(line.Opening),
                    Receipt = frmBankCashSummary.Money(line.Receipt),
                    ReceiptCount = line.ReceiptCount.ToString("#,0"),
                    Payment = frmBankCashSummary.Money(line.Payment),
                    PaymentCount = line.PaymentCount.ToString("#,0"),
                    Closed = frmBankCashSummary.Signed(line.Closing)
                });
                // User rows carry only receipt and payment figures. They repeat the parent's
                // BankId, so opening one shows that account's bank report.
                if (byUser)
                    foreach (clsFundStatus.Line user in line.Users)
                        rows.Add(new AccountRow
                        {
                            Kind = Kind.User,
                            BankId = line.BankId,
                            Title = "      کاربر: " + user.Title,
                            Receipt = frmBankCashSummary.Money(user.Receipt),
                            ReceiptCount = user.ReceiptCount.ToString("#,0"),
                            Payment = frmBankCashSummary.Money(user.Payment),
                            PaymentCount = user.PaymentCount.ToString("#,0")
                        });
            }
            // A single account gets no total row, because its own row already is the total.
            if (lines.Count > 1)
                rows.Add(TotalRow(total, clsFundStatus.Total(lines)));
        }

        /// <summary>
        /// Builds a bold summary row from a precomputed total. BankId is left at 0, so the row
        /// cannot open a bank report.
        /// </summary>
        private static AccountRow TotalRow(string title, clsFundStatus.Line total)
        {
            return new AccountRow
            {
                Kind = Kind.Total,
                Closing = total.Closing,
                Title = title,
                Opening = frmBankCashSummary.Signed(total.Opening),
                Receipt = frmBankCashSummary.Money(total.Receipt),
                ReceiptCount = total.ReceiptCount.ToString("#,0"),
                Payment = frmBankCashSummary.Money(total.Payment),
                PaymentCount = total.PaymentCount.ToString("#,0"),
                Closed = frmBankCashSummary.Signed(total.Closing)
            };
        }

        /// <summary>
        /// Appends one check section: a header, one Item row per movement type, and optional
        /// per-user rows. Unlike the account sections, it adds no total row.
        /// </summary>
        private static void AddCheckSection(List<CheckRow> rows, string section, List<clsFundStatus.CheckLine> lines, bool byUser)
        {
            if (lines.Count == 0) return;
            rows.Add(new CheckRow { Kind = Kind.Section, Title = section });
            foreach (clsFundStatus.CheckLine line in lines)
            {
                rows.Add(new CheckRow
                {
                    Kind = Kind.Item,
                    View = line.View,
                    Title = line.Title,
                    MoveCount = line.MoveCount.ToString("#,0"),
                    MoveAmount = frmBankCashSummary.Money(line.MoveAmount),
                    NowCount = line.NowCount.ToString("#,0"),
                    NowAmount = frmBankCashSummary.Money(line.NowAmount)
                });
                // Per-user rows fill only the range count and amount, never the current columns.
                // They reuse the parent's View, so opening one shows the same movement type.
                if (byUser)
                    foreach (clsFundStatus.CheckLine user in line.Users)
                        rows.Add(new CheckRow
                        {
                            Kind = Kind.User,
                            View = line.View,
                            Title = "      کاربر: " + user.Title,
                            MoveCount = user.MoveCount.ToString("#,0"),
                            MoveAmount = frmBankCashSummary.Money(user.MoveAmount)
                        });
            }
        }

        // ردیف‌های جمع و سرگروه با رنگ زمینه متمایز می‌شوند
        private void AccountCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Negative row indexes are header cells, which have no bound item.
            if (e.RowIndex < 0) return;
            AccountRow row = gridAccounts.Rows[e.RowIndex].DataBoundItem as AccountRow;
            if (row == null) return;
            StyleByKind(e.CellStyle, row.Kind);
            // Red applies only in the closing column and only on Item and Total rows. Section and
            // User rows never set Closing.
            if (row.Kind != Kind.User && row.Kind != Kind.Section && gridAccounts.Columns[e.ColumnIndex].Name == "clmClosed" && row.Closing < 0)
                e.CellStyle.ForeColor = CheckFormKit.Danger;       // برداشت بیشتر از موجودی - نیاز به توجه خاص
        }

        /// <summary>
        /// Check rows get only the kind-based styling, with no negative-amount highlight.
        /// </summary>
        private void CheckCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0) return;
            CheckRow row = gridChecks.Rows[e.RowIndex].DataBoundItem as CheckRow;
            if (row != null) StyleByKind(e.CellStyle, row.Kind);
        }

        /// <summary>
        /// Item rows keep the grid defaults. Section rows set their selection colour equal to their
        /// background, so selecting a header shows no highlight.
        /// </summary>
        private static void StyleByKind(DataGridViewCellStyle style, Kind kind)
        {
            switch (kind)
            {
                case Kind.Section:
                    style.BackColor = SectionBack;
                    style.SelectionBackColor = SectionBack;
                    style.ForeColor = CheckFormKit.Muted;
                    style.Font = CheckFormKit.Bold(8.75F);
                    break;
                case Kind.Total:
                    style.BackColor = TotalBack;
                    style.Font = CheckFormKit.Bold(8.25F);
                    break;
                case Kind.User:
                    style.ForeColor = CheckFormKit.Muted;
                    style.Font = CheckFormKit.Regular(8.25F);
                    break;
            }
        }

        /// <summary>
        /// Errors are shown in the danger colour and notes in muted grey. All message text passes
        /// through digit conversion.
        /// </summary>
        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }

        /// <summary>دابل کلیک روی ردیف بانک یا صندوق، گزارش همان بانک را نمایش می‌دهد</summary>
        private void OpenBankReport()
        {
            // Opens a report only for Item or User rows with a positive BankId. The new report is
            // shown with this form's owner as its owner.
            AccountRow row = gridAccounts.CurrentRow == null ? null : gridAccounts.CurrentRow.DataBoundItem as AccountRow;
            if (row == null || row.BankId <= 0 || (row.Kind != Kind.Item && row.Kind != Kind.User)) return;
            new frmBankReport(row.BankId).Show(Owner);
        }

        /// <summary>
        /// دابل کلیک روی ردیف چک، همان دفترچه چک قبلی را با همان نوع گردش نمایش می‌دهد.
        /// </summary>
        private void OpenCheckReport()
        {
            // Rows with a negative View, which includes section headers, do nothing.
            CheckRow row = gridChecks.CurrentRow == null ? null : gridChecks.CurrentRow.DataBoundItem as CheckRow;
            if (row == null || row.View < 0) return;
            BellaVan.Forms_Report.CheckReports.Run(this, row.View);
        }

        /// <summary>
        /// F5 and Esc are handled at form level, so they work whichever control has focus,
        /// including inside the grids.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F5) { LoadReport(); return true; }
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
