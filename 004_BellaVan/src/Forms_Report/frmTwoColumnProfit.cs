/*
 * A two-column profit and loss statement form: it validates a date range, builds the report for
 * the chosen costing method, and shows it as a ruled table with summary tiles, a detail grid, a
 * status line and single-page printing. The constructor loads the saved table theme, builds the
 * controls and applies sizes. OnLoad places the date fields and fills the whole document range.
 * OnShown loads the first report. After that, LoadReport is the one path that rebuilds the result;
 * Fill pushes it into the table, tiles and message line, and selecting a table row makes
 * ShowDetail refill the detail grid. The latest result is kept in last so that print, the header
 * subtitle and theme changes can reuse it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan.Forms_Report
{
    /// <summary>
    /// تراز سود و زیان دو ستونی — همان تراز دو ستونی، با این تفاوت که هر حساب موقت
    /// (خرید، فروش، هزینه، درآمد) روی ستونی می‌آید که سود در آن تعیین تکلیف می‌شود.
    /// </summary>
    public class frmTwoColumnProfit : frmJaltelin
    {
        /// <summary>
        /// Purple used for the banner, the method card, the gross profit tile and button hovers.
        /// ApplyTheme later replaces the show button's accent with the stored theme's accent.
        /// </summary>
        private static readonly Color Accent = Color.FromArgb(124, 58, 237);

        /// <summary>
        /// Shared by the on-screen table and the printed table style, so both carry the same
        /// heading.
        /// </summary>
        private const string Heading = "تراز سود و زیان";

        /// <summary>
        /// Stays false until OnLoad has placed the date fields and filled the range. Until then it
        /// keeps the method combo's change handler from loading a report, which matters because the
        /// constructor sets the combo's index.
        /// </summary>
        private bool placed;
        /// <summary>
        /// The last report built successfully. It stays as it was when validation or building
        /// fails, and it is null before the first load, which disables printing and empties the
        /// header subtitle.
        /// </summary>
        private Classes.TwoColumnProfitResult last;
        /// <summary>
        /// Table theme and colour-print flag are read from stored settings in the constructor. Each
        /// change from the colour menu writes both back.
        /// </summary>
        private frmTwoColumnTrial.TrialTheme theme;
        private bool colorPrint;

        private Panel tools;
        private ObvaVo.Windows.Forms.MaskedTextBox mskFrom;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTo;
        private KitButton btnShow;
        private KitButton btnWhole;
        private Button btnPrint;
        private Button btnColor;
        private Button btnClose;
        private Label lblDebit;
        private Label lblCredit;
        private Label lblProfit;
        private Label lblGross;
        private Label lblDebitNote;
        private Label lblCreditNote;
        private Label lblProfitNote;
        private Label lblGrossNote;
        private Label lblTrialSide;
        private Label lblDetailSide;
        private Label lblMessage;
        private Panel cardDetail;
        private frmTwoColumnTrial.RuledTable gridTrial;
        private DataGridView gridDetail;

        /// <summary>اولین و آخرین سند ثبت\u200Cشده.</summary>
        private DateTime? firstDocument;
        private DateTime? lastDocument;

        /// <summary>
        /// Its items follow clsCostOfGoods.ReportMethods in order, so the selected index maps
        /// straight back into that array.
        /// </summary>
        private ComboBox cmbMethod;

        /// <summary>
        /// Math.Max turns a -1 index (nothing selected) into 0, so the first report method is used
        /// rather than an out-of-range read.
        /// </summary>
        private Classes.CostMethod SelectedMethod
        {
            get { return Classes.clsCostOfGoods.ReportMethods[Math.Max(cmbMethod.SelectedIndex, 0)]; }
        }

        /// <summary>
        /// Pixel widths used by PlaceFields to lay out the banner tools from right to left.
        /// </summary>
        private const int DateWidth = 116;
        private const int CaptionWidth = 52;
        private const int ShowWidth = 112;
        private const int WholeWidth = 112;
        private const int ActionsWidth = 170;
        private const int ToolsWidth = 802;

        /// <summary>
        /// The steps run in order: theme first, because ApplyTheme at the end needs it; layout
        /// before styling and font; FitTiles after those so its fixed heights are the last ones
        /// set.
        /// </summary>
        public frmTwoColumnProfit()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "تراز سود و زیان دو ستونی";

            // Client size is clamped to the primary screen's working area. On a 1366×728 working
            // area this gives min(1180, 1346) = 1180 wide and min(800, 688) = 688 high.
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1180, work.Width - 20), Math.Min(800, work.Height - 40));
            MinimumSize = new Size(980, 620);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            frmTwoColumnTrial.LoadStoredTheme(out theme, out colorPrint);

            BuildLayout();
            FormStyler.StyleShell(this);
            clsUiFont.Apply(this);

            FitTiles();
            ApplyTheme();
        }

        /// <summary>
        /// Forces fixed heights on the four tiles: 38 for each value label, 26 for any sibling
        /// named tileCaption, and 24 for each note label.
        /// </summary>
        private void FitTiles()
        {
            foreach (Label value in new[] { lblDebit, lblCredit, lblProfit, lblGross })
            {
                value.Height = 38;
                foreach (Control other in value.Parent.Controls)
                {
                    if (other.Name == "tileCaption") other.Height = 26;
                }
            }
            foreach (Label note in new[] { lblDebitNote, lblCreditNote, lblProfitNote, lblGrossNote })
                note.Height = 24;
        }

        /// <summary>
        /// Creates every control and wires the events. The date fields and the show and whole-range
        /// buttons are only created here and are positioned later in PlaceFields, because their
        /// positions depend on the banner tools' final width.
        /// </summary>
        private void BuildLayout()
        {
            mskFrom = new ObvaVo.Windows.Forms.MaskedTextBox
            {
                Masked = ObvaVo.Windows.Forms.Mask.Date,
                Text = "13"
            };
            mskTo = new ObvaVo.Windows.Forms.MaskedTextBox
            {
                Masked = ObvaVo.Windows.Forms.Mask.Date,
                Text = "13"
            };

            btnShow = new KitButton("نمایش", "F5", "\uE72C", primary: true, hoverGlyph: Color.White);
            btnShow.Name = "btnShowTwoColumnProfit";
            btnShow.AccentColor = Accent;
            btnShow.Click += (s, e) => LoadReport();
            btnWhole = new KitButton("کل بازه", "", "\uE787", primary: false, hoverGlyph: Accent);
            btnWhole.Name = "btnWholeRangeTwoColumnProfit";
            // Resets both dates to the first and last document, then reloads at once.
            btnWhole.Click += (s, e) =>
            {
                SetWholeRange();
                LoadReport();
            };

            TableLayoutPanel tiles = new TableLayoutPanel();
            tiles.Dock = DockStyle.Fill;
            tiles.RightToLeft = RightToLeft.Yes;
            tiles.ColumnCount = 4;
            tiles.RowCount = 1;
            tiles.Margin = new Padding(0, 10, 0, 4);
            // Four equal 25% columns: debit total, credit total, net profit and gross profit.
            for (int column = 0; column < 4; column++)
                tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tiles.Controls.Add(frmBankCashSummary.Tile("جمع ستون بدهکار", frmTwoColumnTrial.DebitInk, out lblDebit, out lblDebitNote), 0, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("جمع ستون بستانکار", frmTwoColumnTrial.CreditInk, out lblCredit, out lblCreditNote), 1, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("سود ویژه", frmTwoColumnTrial.ProfitInk, out lblProfit, out lblProfitNote), 2, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("سود ناخالص", Accent, out lblGross, out lblGrossNote), 3, 0);

            lblTrialSide = new Label();
            Panel card = CheckFormKit.Card("تراز سود و زیان دو ستونی", lblTrialSide, Accent);
            // The trial card's side label is kept hidden and very narrow, but Fill still writes
            // the range and method text into it.
            lblTrialSide.Width = 4; lblTrialSide.Visible = false;

            cmbMethod = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                Name = "cmbCostMethodTwoColumnProfit"
            };
            cmbMethod.Items.AddRange(Classes.clsCostOfGoods.ReportMethods.Select(m => (object)Classes.clsCostOfGoods.MethodName(m)).ToArray());
            // Weighted average is the default method. Setting the index fires SelectedIndexChanged
            // here, but placed is still false, so no report loads.
            cmbMethod.SelectedIndex = Array.IndexOf(Classes.clsCostOfGoods.ReportMethods, Classes.CostMethod.WeightedAverage);
            cmbMethod.SelectedIndexChanged += (s, e) => { if (placed) LoadReport(); };
            Label lblBy = new Label { Text = "روش بها:", Dock = DockStyle.Right, Width = 62,
                TextAlign = ContentAlignment.MiddleCenter, RightToLeft = RightToLeft.Yes,
                ForeColor = CheckFormKit.Muted, BackColor = Color.Transparent };
            Panel byBox = new Panel { Dock = DockStyle.Left, Width = 330,
                Padding = new Padding(8, 7, 8, 7), BackColor = Color.White };
            byBox.Controls.Add(cmbMethod);
            byBox.Controls.Add(lblBy);
            // Puts the method picker into the card's top-docked header panel. First throws if the
            // card has no top-docked panel.
            card.Controls.OfType<Panel>().First(p => p.Dock == DockStyle.Top).Controls.Add(byBox);

            gridTrial = new frmTwoColumnTrial.RuledTable { Name = "tblTwoColumnProfit", Heading = Heading };
            // Every selection change in the table rebuilds the detail grid for the selected row.
            gridTrial.SelectedChanged += (s, e) => ShowDetail();
            // Activating a table row moves focus into the detail grid, but only when it has rows
            // to navigate.
            gridTrial.Activated += (s, e) => { if (gridDetail.RowCount > 0) gridDetail.Focus(); };
            CheckFormKit.CardBody(card).Controls.Add(gridTrial);

            lblDetailSide = new Label();
            cardDetail = CheckFormKit.Card("ریز سطر", lblDetailSide, CheckFormKit.Teal);
            lblDetailSide.Width = 110;

            gridDetail = NewGrid(28);
            AddColumn(gridDetail, "Code", "کد", 80);
            DataGridViewTextBoxColumn name = AddColumn(gridDetail, "Name", "حساب", 200);
            name.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            name.MinimumWidth = 140;
            AddColumn(gridDetail, "Debit", "بدهکار", 120).DefaultCellStyle.ForeColor = frmTwoColumnTrial.DebitInk;
            AddColumn(gridDetail, "Creditor", "بستانکار", 120).DefaultCellStyle.ForeColor = frmTwoColumnTrial.CreditInk;
            gridDetail.KeyDown += (s, e) =>
            {
                // Backspace or Ctrl+Left in the detail grid returns focus to the main table. The
                // key is suppressed so the grid does not act on it.
                if (e.KeyCode == Keys.Back || (e.KeyCode == Keys.Left && Control.ModifierKeys == Keys.Control))
                {
                    e.Handled = e.SuppressKeyPress = true;
                    gridTrial.Focus();
                }
            };
            CheckFormKit.CardBody(cardDetail).Controls.Add(gridDetail);

            // جدول و ریز سطر کنار هم.
            TableLayoutPanel layout = new TableLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.RightToLeft = RightToLeft.Yes;
            layout.ColumnCount = 2;
            layout.RowCount = 1;
            layout.Margin = new Padding(0);
            layout.Padding = new Padding(0);
            // The main table gets 56% of the width and the row detail gets 44%.
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 56f));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 44f));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            card.Margin = new Padding(6, 0, 0, 0);
            cardDetail.Margin = new Padding(0, 0, 6, 0);
            layout.Controls.Add(card, 0, 0);
            layout.Controls.Add(cardDetail, 1, 0);

            // Row 0 holds the tiles and row 1 holds the side-by-side table and detail cards.
            TableLayoutPanel root = CheckFormKit.Root(124, 0);
            root.Controls.Add(tiles, 0, 0);
            root.Controls.Add(layout, 0, 1);

            lblMessage = new Label();
            btnPrint = new KitButton("چاپ", "Ctrl+P", "\uE749", primary: false, hoverGlyph: Accent);
            btnPrint.Name = "btnPrintTwoColumnProfit"; btnPrint.Width = 140;
            btnPrint.Click += (s, e) => Print();
            btnColor = new KitButton("رنگ جدول", "Ctrl+R", "\uE790", primary: false, hoverGlyph: Accent);
            btnColor.Name = "btnColorTwoColumnProfit"; btnColor.Width = 140;
            btnColor.Click += (s, e) => ShowColorMenu();
            btnClose = new KitButton("بستن", "Esc", "\uE711", primary: false, hoverGlyph: CheckFormKit.Danger);
            btnClose.Name = "btnExitTwoColumnProfit"; btnClose.Width = 140;
            btnClose.Click += (s, e) => Close();

            Panel banner = CheckFormKit.Banner(
                "تراز سود و زیان دو ستونی", "پیش‌فرض: اولین تا آخرین سند   •   Esc: چاپ یا خروج", "\uE9D2", Accent);
            tools = CheckFormKit.BannerTools(banner, ToolsWidth);
            tools.Height = banner.Height;

            Panel footer = CheckFormKit.Footer(lblMessage, btnClose, btnPrint, btnColor);
            // Add order decides docking priority. WinForms docks the control added last first, so
            // the banner and footer take their edges before root gets the space left over.
            Controls.Add(root);
            Controls.Add(footer);
            Controls.Add(banner);

            clsDocActions actions = clsDocActions.AttachFooter(this, footer, btnClose, btnPrint, btnColor);
            actions.Title = () => "تراز سود و زیان دو ستونی";
            // Subtitle is empty until a report exists. After that it shows the last result's range
            // with converted digits.
            actions.Subtitle = () => last == null ? "" : clsDigits.Convert(last.RangeText);
            actions.Glyph = "\uE9D2"; actions.Accent = Accent; actions.ExitDescription = "بستن گزارش";
            actions.Describe = b => b == btnPrint ? "پیش‌نمایش و چاپ تراز سود و زیان"
                                   : b == btnColor ? "عوض کردن رنگ جدول و چاپ رنگی" : "";
            actions.GlyphOf = b => b == btnColor ? "\uE790" : null;
            // Extra action offered on exit: cancels leaving and puts focus back in the table if it
            // has rows.
            actions.Extras.Add(new clsDocActions.Extra
            {
                Title = "ادامه گزارش", Description = "منصرف شدن از خروج و بازگشت به تراز",
                Glyph = "\uE7A7", Run = () => { if (gridTrial.Rows.Count > 0) gridTrial.Focus(); }
            });
            actions.AddToHeaderPanel(tools);
        }

        /// <summary>
        /// Builds a kit-styled grid with the given row height and 9.5pt regular cells under bold
        /// headers.
        /// </summary>
        private static DataGridView NewGrid(int rowHeight)
        {
            DataGridView grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = rowHeight;
            grid.DefaultCellStyle.Font = clsUiFont.Make(9.5f, FontStyle.Regular);
            grid.ColumnHeadersDefaultCellStyle.Font = clsUiFont.Make(9.5f, FontStyle.Bold);
            return grid;
        }

        /// <summary>
        /// Names the column "clm" plus the property and binds it by DataPropertyName to the
        /// DetailRow property of the same name. Only the Debit and Creditor columns are centred.
        /// </summary>
        private static DataGridViewTextBoxColumn AddColumn(DataGridView grid, string property, string header, int width)
        {
            DataGridViewTextBoxColumn column = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            column.DataPropertyName = property;
            if (property == "Debit" || property == "Creditor")
            {
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            return column;
        }

        /// <summary>
        /// Creates a 52×38 muted caption label directly on the banner tools at the given position.
        /// </summary>
        private Label Caption(string text, int x, int top)
        {
            Label label = new Label
            {
                Parent = tools,
                Text = text,
                AutoSize = false,
                BackColor = Color.Transparent,
                Font = clsUiFont.Make(9f, FontStyle.Regular),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleCenter
            };
            label.SetBounds(x, top, CaptionWidth, 38);
            return label;
        }

        /// <summary>
        /// Walks leftward from the right edge of tools. For a tools width of 802: start at 794. The
        /// from-caption goes at 742 and the from-date at 622. The to-caption goes at 556 and the
        /// to-date at 436. The show button goes at 308 (310 − 2) and the whole-range button at 186
        /// (188 − 2). Both buttons are drawn DateWidth wide and 42 high.
        /// </summary>
        private void PlaceFields()
        {
            int top = CheckFormKit.BannerTop(tools);
            int remaining = tools.Width - 8;
            remaining -= CaptionWidth;
            Caption("از تاریخ", remaining, top);
            remaining -= DateWidth + 4;
            mskFrom.Parent = tools;
            FieldStyler.DecorateFramed(mskFrom, new Rectangle(remaining, top, DateWidth, 38), 38);
            remaining -= CaptionWidth + 14;
            Caption("تا تاریخ", remaining, top);
            remaining -= DateWidth + 4;
            mskTo.Parent = tools;
            FieldStyler.DecorateFramed(mskTo, new Rectangle(remaining, top, DateWidth, 38), 38);
            remaining -= ShowWidth + 14;
            btnShow.Parent = tools;
            btnShow.SetBounds(remaining - 2, top - 2, DateWidth, 42);
            remaining -= WholeWidth + 10;
            btnWhole.Parent = tools;
            btnWhole.SetBounds(remaining - 2, top - 2, DateWidth, 42);

            // Tab order runs from-date, to-date, show, whole range, matching right-to-left reading
            // order.
            mskFrom.TabIndex = 0; mskTo.TabIndex = 1; btnShow.TabIndex = 2; btnWhole.TabIndex = 3;
        }

        /// <summary>
        /// Runs the one-time setup only once, even if OnLoad is called again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Forces layout first so tools already has its final width when PlaceFields
                // computes positions from it.
                PerformLayout();
                PlaceFields();
                clsDateInput.Mark(mskFrom, DateRole.ReportStart);
                clsDateInput.Mark(mskTo, DateRole.ReportEnd);
                // Fills both dates before placed becomes true and before OnShown loads the first
                // report.
                SetWholeRange();
                placed = true;
            }
            base.OnLoad(e);
        }

        /// <summary>بازه کامل: از اولین تا آخرین سند ثبت\u200Cشده؛ بدون سند باز امروز می\u200Cماند.</summary>
        private void SetWholeRange()
        {
            // On failure the error is logged and both dates are cleared, so the fields fall back
            // to today, the same as when no document exists.
            try { Classes.clsFinancialStatements.DocumentDateRange(out firstDocument, out lastDocument); }
            catch (Exception ex) { clsErrorLog.Write(ex, "تراز سود و زیان دو ستونی"); firstDocument = lastDocument = null; }
            DateTime today = clsDateInput.Today.Date;
            clsDateInput.SetDate(mskFrom, firstDocument ?? today);
            clsDateInput.SetDate(mskTo, lastDocument ?? today);
        }

        /// <summary>
        /// The first report loads only after the form is visible, and focus goes to the table when
        /// it has rows.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadReport();
            if (gridTrial.Rows.Count > 0) gridTrial.Focus();
        }

        /// <summary>
        /// Parses both dates and rejects a missing start, then a missing end, then a start later
        /// than the end. Each rejection shows an error and focuses the field at fault. Only a
        /// successful build replaces last and refills the screen; a failed one is logged and shown,
        /// and the previous table stays as it is.
        /// </summary>
        private void LoadReport()
        {
            DateTime? from = CheckReports.ParseDate(mskFrom.Text);
            DateTime? to = CheckReports.ParseDate(mskTo.Text);
            if (from == null) { ShowMessage("تاریخ شروع را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true); mskFrom.Focus(); return; }
            if (to == null) { ShowMessage("تاریخ پایان را کامل وارد کنید (مثلاً ۱۴۰۵/۰۸/۳۰).", true); mskTo.Focus(); return; }
            if (from.Value > to.Value) { ShowMessage("تاریخ شروع بعد از تاریخ پایان است.", true); mskFrom.Focus(); return; }

            Classes.TwoColumnProfitResult result;
            Cursor previous = Cursor.Current;
            // The wait cursor is restored in finally, so it comes back after both success and the
            // early return on exception.
            Cursor.Current = Cursors.WaitCursor;
            try { result = new Classes.clsFinancialStatements().BuildTwoColumnProfit(from.Value, to.Value, SelectedMethod); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تراز سود و زیان دو ستونی");
                ShowMessage("تراز ساخته نشد: " + ex.Message, true); return;
            }
            finally { Cursor.Current = previous; }

            last = result;
            Fill(result);
        }

        /// <summary>مبلغ صفر خالی نشان داده می\u200Cشود.</summary>
        private static string Money(decimal value) { return value == 0m ? "" : frmBankCashSummary.Money(value); }

        /// <summary>
        /// Turns the result into table rows: one per line, then the profit or loss row, then the
        /// balance row. It then sets the tiles, converts their digits and builds the status
        /// message.
        /// </summary>
        private void Fill(Classes.TwoColumnProfitResult r)
        {
            List<frmTwoColumnTrial.TrialRow> rows = new List<frmTwoColumnTrial.TrialRow>();
            foreach (Classes.TwoColumnProfitLine line in r.Lines)
            {
                rows.Add(new frmTwoColumnTrial.TrialRow
                {
                    Kind = line.Extra ? frmTwoColumnTrial.Kind.Other : frmTwoColumnTrial.Kind.Item,
                    Items = line.Items,
                    DebitValue = line.Debit,
                    CreditValue = line.Creditor,
                    Title = line.Title,
                    Debit = Money(line.Debit),
                    Creditor = Money(line.Creditor)
                });
            }

            // Net profit goes on the debit side so that it balances the credits. A loss goes on
            // the credit side as a positive amount. For NetProfit = −250: loss is true,
            // CreditValue is 250, Creditor shows 250 and Debit is blank.
            bool loss = r.NetProfit < 0m;
            string details = (loss ? "زیان ویژه" : "سود ویژه") + " این دوره";
            rows.Add(new frmTwoColumnTrial.TrialRow
            {
                Kind = frmTwoColumnTrial.Kind.Profit,
                Loss = loss,
                Items = r.ProfitItems,
                DebitValue = loss ? 0m : r.NetProfit,
                CreditValue = loss ? -r.NetProfit : 0m,
                Title = details,
                Debit = loss ? "" : Money(r.NetProfit),
                Creditor = loss ? Money(-r.NetProfit) : ""
            });
            // The balance row gets an empty item list, so selecting it leaves the detail grid
            // empty. Its totals use the bank summary Money directly, so a zero total still shows
            // rather than going blank.
            rows.Add(new frmTwoColumnTrial.TrialRow
            {
                Kind = frmTwoColumnTrial.Kind.Total,
                Items = new List<Classes.TwoColumnItem>(),
                DebitValue = r.TotalDebit,
                CreditValue = r.TotalCreditor,
                Title = "موازنه",
                Debit = frmBankCashSummary.Money(r.TotalDebit),
                Creditor = frmBankCashSummary.Money(r.TotalCreditor)
            });
            gridTrial.Rows = rows;

            lblDebit.Text = frmBankCashSummary.Money(r.TotalDebit);
            lblCredit.Text = frmBankCashSummary.Money(r.TotalCreditor);
            // "+ profit" is added only when net profit is above zero and "+ loss" only when it is
            // below zero. At exactly zero, neither note changes.
            lblDebitNote.Text = "هزینه‌ها، خرید و موجودی اول دوره" + (r.NetProfit > 0m ? " + سود" : "");
            lblCreditNote.Text = "فروش، درآمدها و موجودی پایان دوره" + (loss ? " + زیان" : "");

            // Both profit tiles show the absolute amount. The sign is shown by the swapped caption
            // and the danger colour instead.
            lblProfit.Text = frmBankCashSummary.Money(Math.Abs(r.NetProfit));
            lblProfit.ForeColor = loss ? CheckFormKit.Danger : frmTwoColumnTrial.ProfitInk;
            SetTileCaption(lblProfit, loss ? "زیان ویژه" : "سود ویژه");
            lblProfitNote.Text = r.RangeText;

            bool grossLoss = r.GrossProfit < 0m;
            lblGross.Text = frmBankCashSummary.Money(Math.Abs(r.GrossProfit));
            lblGross.ForeColor = grossLoss ? CheckFormKit.Danger : theme.Accent;
            SetTileCaption(lblGross, grossLoss ? "زیان ناخالص" : "سود ناخالص");
            lblGrossNote.Text = "فروش خالص منهای بهای تمام‌شده";

            // Digit conversion runs once, after every tile text is set, and covers all eight
            // labels.
            foreach (Label note in new[] { lblDebit, lblDebitNote, lblCredit, lblCreditNote, lblProfit, lblProfitNote, lblGross, lblGrossNote })
                note.Text = clsDigits.Convert(note.Text);

            lblTrialSide.Text = clsDigits.Convert(r.RangeText + "   •   " + Classes.clsCostOfGoods.MethodName(r.Method));

            List<string> notes = new List<string>();
            // Each warning is collected separately and all of them are joined into one line.
            if (r.Difference != 0m) notes.Add("دو ستون برابر نشد؛ لطفاً با پشتیبانی تماس بگیرید.");
            if (r.InvoicesWithoutDocument > 0) notes.Add(r.InvoicesWithoutDocument.ToString("#,0") + " فاکتور سند حسابداری ندارد و در تراز نیامده است.");
            if (r.SalesWithoutPurchase.Count > 0) notes.Add(r.SalesWithoutPurchase.Count.ToString("#,0") + " کالا بدون خرید با مبلغ فروخته شده؛ سود آن‌ها صفر حساب شد.");
            if (r.EndInventory < 0m) notes.Add("موجودی کالای پایان دوره منفی است (فروش بیش از موجودی) و در ستون بدهکار آمده است.");
            // With no warnings, the line instead reports the first and last document dates, or
            // says that no document exists.
            if (notes.Count == 0)
            {
                notes.Add(firstDocument != null
                    ? "اولین سند در " + clsPublic.ConvertEnglishDateToPersianDate(firstDocument.Value) + " و آخرین سند در " + clsPublic.ConvertEnglishDateToPersianDate(lastDocument.Value) + " ثبت شده است؛ سند اختتامیه حساب نمی‌شود."
                    : "سندی ثبت نشده است.");
            }
            // The message is coloured as an error only for an unbalanced difference or for
            // invoices without documents. The other warnings use the muted colour.
            ShowMessage(string.Join("   ", notes), r.Difference != 0m || r.InvoicesWithoutDocument > 0);
        }

        /// <summary>
        /// Renames the caption of the tile that holds the given value label. Nothing happens if the
        /// label has no parent.
        /// </summary>
        private static void SetTileCaption(Label value, string text)
        {
            Control tile = value.Parent;
            if (tile == null) return;
            foreach (Control control in tile.Controls) { if (control.Name == "tileCaption") control.Text = text; }
        }

        /// <summary>
        /// Rebuilds the detail grid from the selected row's items. With no selection the grid is
        /// emptied and the default title is used. The balance row gets the title "balance" and no
        /// row count.
        /// </summary>
        private void ShowDetail()
        {
            frmTwoColumnTrial.TrialRow current = gridTrial.Current;
            List<DetailRow> rows = new List<DetailRow>();
            if (current != null && current.Items != null)
            {
                foreach (Classes.TwoColumnItem item in current.Items)
                {
                    // A positive balance shows under debit and a negative one under credit as a
                    // positive amount. A zero balance leaves both cells blank.
                    rows.Add(new DetailRow
                    {
                        Code = item.Code, Name = item.Name,
                        Debit = item.Balance > 0m ? Money(item.Balance) : "",
                        Creditor = item.Balance < 0m ? Money(-item.Balance) : ""
                    });
                }
            }
            gridDetail.DataSource = rows;
            bool total = current != null && current.Kind == frmTwoColumnTrial.Kind.Total;
            CheckFormKit.SetCardTitle(cardDetail, current == null ? "ریز سطر" : total ? "موازنه" : "ریز: " + current.Title);
            lblDetailSide.Text = current == null || total ? "" : clsDigits.Convert(rows.Count.ToString("#,0") + " ردیف");
        }

        /// <summary>
        /// Row type bound to the detail grid. Its property names must match the DataPropertyName
        /// values set in AddColumn.
        /// </summary>
        private class DetailRow
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public string Debit { get; set; }
            public string Creditor { get; set; }
        }

        /// <summary>
        /// Sets the footer message in danger or muted colour, with its digits converted.
        /// </summary>
        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }

        // ========================================================================================
        // رنگ جدول و چاپ
        // ========================================================================================
        private void ApplyTheme()
        {
            // Pushes the current theme into the table and the show button, then redraws the table.
            gridTrial.Theme = theme;
            btnShow.AccentColor = theme.Accent;
            // The gross tile takes the theme accent only when there is a result without a gross
            // loss, so a loss keeps its danger colour.
            if (last != null && last.GrossProfit >= 0m) lblGross.ForeColor = theme.Accent;
            gridTrial.Invalidate();
        }

        private void ShowColorMenu()
        {
            // The first callback handles a new theme and the second handles the colour-print
            // toggle. Each one saves both values together.
            frmTwoColumnTrial.ShowColorMenu(this, lblMessage, theme, colorPrint,
                chosen => { theme = chosen; frmTwoColumnTrial.SaveStoredTheme(theme, colorPrint); ApplyTheme(); },
                on => { colorPrint = on; frmTwoColumnTrial.SaveStoredTheme(theme, colorPrint); });
        }

        /// <summary>
        /// Opens a maximised print preview of the current table. The PrintDocument is disposed once
        /// the preview closes.
        /// </summary>
        private void Print()
        {
            // Does nothing until a report has loaded and the table has rows.
            if (last == null || gridTrial.Rows.Count == 0) return;
            using (PrintDocument document = new PrintDocument())
            {
                document.DocumentName = "تراز سود و زیان دو ستونی";
                document.DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
                clsPrintCredit.Attach(document);
                document.PrintPage += PrintPage;
                using (PrintPreviewDialog dialog = new PrintPreviewDialog
                {
                    Document = document,
                    WindowState = FormWindowState.Maximized,
                    ShowIcon = false
                })
                    dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Draws a single page: the store name if set, then the title, the range and method line,
        /// the table, and the print date. colorPrint decides whether the theme is passed to the
        /// paper style.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle area = e.MarginBounds;
            float y = area.Top;
            List<frmTwoColumnTrial.TrialRow> rows = gridTrial.Rows;
            using (Font title = clsUiFont.Make(15f, FontStyle.Bold))
            using (Font small = clsUiFont.Make(10f, FontStyle.Regular))
            using (StringFormat right = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (StringFormat left = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center })
            using (frmTwoColumnTrial.TableStyle style = frmTwoColumnTrial.TableStyle.Paper(colorPrint ? theme : null))
            {
                style.Heading = Heading;
                string store = clsOption.StoreName;
                if (!string.IsNullOrEmpty(store))
                {
                    graphics.DrawString(store, small, Brushes.Black,
                        new RectangleF(area.Left, y, area.Width, small.Height + 4), right);
                    y += small.Height + 4;
                }
                graphics.DrawString("تراز سود و زیان دو ستونی", title, Brushes.Black,
                    new RectangleF(area.Left, y, area.Width, title.Height + 6), right);
                y += title.Height + 6;
                graphics.DrawString(clsDigits.Convert(last.RangeText + "   •   " + Classes.clsCostOfGoods.MethodName(last.Method)), small, Brushes.Black,
                    new RectangleF(area.Left, y, area.Width, small.Height + 4), right);
                y += small.Height + 16;

                // Row height is the name font's height plus 14 points of padding.
                float rowHeight = style.Name.GetHeight(graphics) + 14;
                // The table height is capped at the space left on the page minus 40, which leaves
                // room for the print-date line below it.
                float height = Math.Min(frmTwoColumnTrial.TableHeight(rows, rowHeight), area.Bottom - y - 40);
                RectangleF table = new RectangleF(area.Left + 4, y, area.Width - 8, height);
                frmTwoColumnTrial.DrawTable(graphics, table, rows, rowHeight, -1, false, style);
                y = table.Bottom + 14;
                graphics.DrawString(clsDigits.Convert("تاریخ چاپ: " + clsPublic.ConvertEnglishDateToPersianDate(DateTime.Now)), small, Brushes.DimGray,
                    new RectangleF(area.Left, y, area.Width, small.Height + 4), left);
            }
            // Printing always stops after this one page.
            e.HasMorePages = false;
        }

        /// <summary>
        /// F5 reloads, Ctrl+P prints and Ctrl+R opens the colour menu. All three are handled
        /// regardless of focus.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5: LoadReport(); return true;
                case Keys.Control | Keys.P: Print(); return true;
                case Keys.Control | Keys.R: ShowColorMenu(); return true;
                // Enter loads the report only when focus is inside the to-date field, then moves
                // focus to the table if it has rows. Elsewhere, Enter falls through to the base
                // handling.
                case Keys.Enter:
                    if (mskTo.ContainsFocus) { LoadReport(); if (gridTrial.Rows.Count > 0) gridTrial.Focus(); return true; }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
