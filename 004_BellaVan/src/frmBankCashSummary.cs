/*
 * Shows a date-range report of money in and out of each bank account and each cash box, alongside
 * current balances. The constructor builds the controls. OnLoad places the filter fields once and
 * sets the default range, and OnShown runs the first report. After that, the Show button or F5
 * calls LoadReport, which validates the dates, calls clsBankCashSummary.Load under a wait cursor
 * and hands the result to Fill. Fill binds both grids through GridRow wrappers and writes the four
 * summary tiles. A GridRow whose Source is null is a total row, and both cell formatting and the
 * bank-report shortcut depend on that.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BellaVan.Classes;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// Bank and cash inflow / outflow summary for a range: how much was paid into and taken out of each bank
    /// account, and how much passed through each cash box, beside the live balances as of now.
    /// The aggregation belongs to <see cref="clsBankCashSummary"/>.
    /// </summary>
    public class frmBankCashSummary : frmJaltelin
    {
        /// <summary>
        /// Set after the first OnLoad, so field placement and the default date range run only once.
        /// </summary>
        private bool placed;
        private SettingsCard cardFilter;
        private ObvaVo.Windows.Forms.MaskedTextBox mskFrom;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTo;
        private Button btnShow;
        private Label lblReceipt;
        private Label lblPayment;
        private Label lblNet;
        private Label lblBalance;
        private Label lblReceiptNote;
        private Label lblPaymentNote;
        private Label lblNetNote;
        private Label lblBalanceNote;
        private Label lblCount;
        private Label lblMessage;
        private DataGridView grid;
        private DataGridView gridCash;
        private Label lblCashCount;

        /// <summary>Green and red for inflow and outflow.</summary>
        private static readonly Color ReceiptInk = Color.FromArgb(0x15, 0x80, 0x3D);
        private static readonly Color PaymentInk = Color.FromArgb(0xC2, 0x41, 0x0C);
        /// <summary>
        /// Background for total rows, which GridCellFormatting recognises by a null Source.
        /// </summary>
        private static readonly Color TotalBack = Color.FromArgb(0xEF, 0xF6, 0xFF);

        public frmBankCashSummary()
        {
            this.ModernFields = false;
            this.KeyPreview = true;
            this.Text = "واریز و برداشت بانک‌ها و صندوق‌ها";
            var wa = Screen.PrimaryScreen.WorkingArea;
            // The size is clamped to the primary screen's working area; for a 1366×728 area this
            // gives Math.Min(1100, 1346) by Math.Min(820, 688), so 1100×688.
            this.ClientSize = new Size(Math.Min(1100, wa.Width - 20), Math.Min(820, wa.Height - 40));
            this.MinimumSize = new Size(900, 640);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = CheckFormKit.PageBack;
            this.RightToLeft = RightToLeft.Yes;
            this.BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            var accent = CheckFormKit.Accent;
            this.mskFrom = new ObvaVo.Windows.Forms.MaskedTextBox
            {
                Masked = ObvaVo.Windows.Forms.Mask.Date,
                Text = "13",
            };
            this.mskTo = new ObvaVo.Windows.Forms.MaskedTextBox
            {
                Masked = ObvaVo.Windows.Forms.Mask.Date,
                Text = "13",
            };
            this.btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            // Runs the same LoadReport path as F5 in ProcessCmdKey.
            this.btnShow.Click += (s, e) => this.LoadReport();
            this.cardFilter = CheckFormKit.FieldCard("بازه گزارش", accent);

            var summaryStrip = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 4,
                RowCount = 1,
                Margin = new Padding(0, 4, 0, 4),
            };
            // Four equal 25% columns, one per tile; with RightToLeft set, column 0 is the
            // rightmost.
            for (var i = 0; i < 4; i++)
                summaryStrip.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            summaryStrip.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            // Tile returns its value and note labels through out parameters, and Fill later writes
            // their text and colour.
            summaryStrip.Controls.Add(Tile("جمع واریز به بانک‌ها", ReceiptInk, out this.lblReceipt, out this.lblReceiptNote), 0, 0);
            summaryStrip.Controls.Add(Tile("جمع برداشت از بانک‌ها", PaymentInk, out this.lblPayment, out this.lblPaymentNote), 1, 0);
            // This tile is given Muted, which Tile swaps to Ink for the value text so the figure
            // is not greyed out.
            summaryStrip.Controls.Add(Tile("جمع بازه (واریز منهای برداشت)", CheckFormKit.Muted, out this.lblNet, out this.lblNetNote), 2, 0);
            summaryStrip.Controls.Add(Tile("موجودی فعلی همه بانک‌ها", accent, out this.lblBalance, out this.lblBalanceNote), 3, 0);

            this.lblCount = new Label();
            var cardGrid = CheckFormKit.Card("بانک‌ها", this.lblCount, accent);
            // Only the bank grid gets the Enter and double-click shortcut; cash-box rows have no
            // bank report to open.
            this.grid = BuildGrid("حساب بانکی", "واریز", "برداشت", openBankReport: true);
            CheckFormKit.CardBody(cardGrid).Controls.Add(this.grid);

            this.lblCashCount = new Label();
            var cardCash = CheckFormKit.Card("صندوق‌ها", this.lblCashCount, CheckFormKit.Teal);
            // The cash grid reuses the same column set, so cash-box names also bind to the GridRow
            // property Bank.
            this.gridCash = BuildGrid("صندوق", "ورودی", "خروجی", openBankReport: false);
            CheckFormKit.CardBody(cardCash).Controls.Add(this.gridCash);

            var content = CheckFormKit.Root(128, 98, 0, 0);
            content.Controls.Add(this.cardFilter, 0, 0);
            content.Controls.Add(summaryStrip, 0, 1);
            content.Controls.Add(cardGrid, 0, 2);
            content.Controls.Add(cardCash, 0, 3);

            this.lblMessage = new Label();
            var btnExit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)");
            btnExit.Name = "btnExitBankCashSummary";
            btnExit.Width = 120;
            btnExit.Click += (s, e) => this.Close();

            this.Controls.Add(content);
            this.Controls.Add(CheckFormKit.Footer(this.lblMessage, new[] { btnExit }));
            this.Controls.Add(CheckFormKit.Banner("واریز و برداشت بانک‌ها و صندوق‌ها", "جمع واریز و برداشت هر بانک و ورودی و خروجی هر صندوق در بازه تاریخ، با موجودی فعلی   •   F5 نمایش   •   Enter: گردش کامل بانک", '\uE825'.ToString(), accent));
        }

        /// <summary>
        /// Every column's DataPropertyName matches a GridRow property, and its Name is that
        /// property with a "clm" prefix, which GridCellFormatting compares against.
        /// </summary>
        private DataGridView BuildGrid(string nameHeader, string inHeader, string outHeader, bool openBankReport)
        {
            var grid = CheckFormKit.Grid();
            AddColumn(grid, "Index", "ردیف", 50);
            var clmName = AddColumn(grid, "Bank", nameHeader, 260);
            clmName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            clmName.MinimumWidth = 200;
            AddColumn(grid, "Receipt", inHeader, 140).DefaultCellStyle.ForeColor = ReceiptInk;
            AddColumn(grid, "ReceiptCount", "تعداد", 60);
            AddColumn(grid, "Payment", outHeader, 140).DefaultCellStyle.ForeColor = PaymentInk;
            AddColumn(grid, "PaymentCount", "تعداد", 60);
            AddColumn(grid, "Net", "جمع بازه", 140).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            AddColumn(grid, "Balance", "موجودی فعلی", 150).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            // Both grids share one CellFormatting handler and tell themselves apart through the
            // sender.
            grid.CellFormatting += this.GridCellFormatting;
            if (openBankReport)
            {
                // A RowIndex of -1 means the header was double-clicked, so nothing opens.
                grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) this.OpenBankReport(); };
                grid.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        // Suppressing Enter stops the grid from moving to the next row, so
                        // OpenBankReport reads the row the user was on.
                        e.Handled = e.SuppressKeyPress = true;
                        this.OpenBankReport();
                    }
                };
            }
            return grid;
        }

        private static DataGridViewTextBoxColumn AddColumn(DataGridView g, string property, string header, int width)
        {
            // The "clm" prefix produces names such as clmNet and clmBalance, which are tested in
            // GridCellFormatting.
            var clm = CheckFormKit.AddColumn(g, "clm" + property, header, width);
            clm.DataPropertyName = property;
            return clm;
        }

        /// <summary>One summary tile with a coloured rule on its leading edge.</summary>
        internal static Panel Tile(string title, Color color, out Label value, out Label note)
        {
            var tile = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(4, 4, 4, 4),
                Padding = new Padding(10, 8, 18, 6),
            };
            // Draws a one-pixel hairline border and a 4-pixel colour band near the right edge; for
            // a tile 200 wide the band covers x 195 to 198 and the border's right side is at x
            // 199.
            tile.Paint += (s, e) =>
            {
                using (var pen = new Pen(CheckFormKit.Hairline))
                    e.Graphics.DrawRectangle(pen, 0, 0, tile.Width - 1, tile.Height - 1);
                using (var band = new SolidBrush(color))
                    e.Graphics.FillRectangle(band, tile.Width - 5, 0, 4, tile.Height);
            };
            // The band's position depends on the width, so a resize must trigger a repaint or the
            // band would be left behind at the old edge.
            tile.Resize += (s, e) => tile.Invalidate();

            var title_ = TileLabel(title, CheckFormKit.Regular(8.75f), CheckFormKit.Muted, 20);
            title_.Name = "tileCaption";
            // The value shows "-" until Fill writes a figure.
            value = TileLabel("-", CheckFormKit.Bold(14f), color == CheckFormKit.Muted ? CheckFormKit.Ink : color, 34);
            note = TileLabel("", CheckFormKit.Regular(8.25f), CheckFormKit.Muted, 20);
            // With Dock Top, a control added later sits above the earlier ones, so adding note,
            // value, title in that order stacks title on top, then value, then note.
            tile.Controls.Add(note);
            tile.Controls.Add(value);
            tile.Controls.Add(title_);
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
                TextAlign = ContentAlignment.MiddleLeft,
            };
        }

        /// <summary>
        /// Fields are laid out from the card's right edge leftwards, each control moving left by
        /// its width plus 8. For a card 1000 wide, the from-date goes at 844, the to-date at 696
        /// and the button at 578.
        /// </summary>
        private void PlaceFields()
        {
            var top = AnchorStyles.Top | AnchorStyles.Right;
            const int y = 44;
            var right = this.cardFilter.Width - 16 - 140;
            CheckFormKit.PlaceField(this.cardFilter, "از تاریخ", this.mskFrom, right, 140, y, top);
            right -= 140 + 8;
            CheckFormKit.PlaceField(this.cardFilter, "تا تاریخ", this.mskTo, right, 140, y, top);
            right -= 110 + 8;
            CheckFormKit.PlaceButton(this.cardFilter, this.btnShow, right, 110, y, top);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!this.placed)
            {
                // Forces docking to finish so cardFilter.Width is the real width before
                // PlaceFields reads it.
                this.PerformLayout();
                this.PlaceFields();
                clsDateInput.SetReportRange(this.mskFrom, this.mskTo);
                this.placed = true;
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Loading here, rather than in OnLoad, lets the form appear before the query runs. The
            // grid takes focus only when there are rows, so Enter can open a bank report straight
            // away.
            this.LoadReport();
            if (this.grid.RowCount > 0)
                this.grid.Focus();
        }

        private void LoadReport()
        {
            // Both dates must parse. When either fails, the message is shown and focus goes to the
            // first field that failed.
            var from = CheckReports.ParseDate(this.mskFrom.Text);
            var to = CheckReports.ParseDate(this.mskTo.Text);
            if (!from.HasValue || !to.HasValue)
            {
                this.ShowMessage("تاریخ شروع و پایان گزارش را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", error: true);
                (!from.HasValue ? this.mskFrom : this.mskTo).Focus();
                return;
            }
            // A start after the end is rejected, while equal dates are accepted as a single-day
            // range.
            if (from.Value > to.Value)
            {
                this.ShowMessage("تاریخ شروع از تاریخ پایان بزرگ‌تر است.", error: true);
                this.mskFrom.Focus();
                return;
            }

            clsBankCashSummary.Result result;
            // The previous cursor is restored in finally, whether Load succeeds or throws.
            var previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try { result = clsBankCashSummary.Load(from.Value, to.Value); }
            catch (Exception ex)
            {
                // On failure the error is logged and shown, and the grids keep whatever the last
                // successful run bound.
                clsErrorLog.Write(ex, "گزارش نقدی بانک‌ها");
                this.ShowMessage("گزارش ساخته نشد: " + ex.Message, error: true);
                return;
            }
            finally { Cursor.Current = previous; }
            // Fill sits outside the try, so its exceptions are not reported as a load failure.
            this.Fill(result);
        }

        private void Fill(clsBankCashSummary.Result result)
        {
            // Total rows use the totals carried by result rather than sums of the visible rows.
            this.grid.DataSource = Rows(result.Lines, "جمع همه بانک‌ها",
                result.Receipt, result.ReceiptCount, result.Payment, result.PaymentCount, result.Balance);
            this.gridCash.DataSource = Rows(result.Cashes, "جمع همه صندوق‌ها",
                result.CashInput, result.CashInputCount, result.CashOutput, result.CashOutputCount, result.CashBalance);
            this.lblCashCount.Text = clsDigits.Convert(result.Cashes.Count.ToString("#,0") + " صندوق");
            this.lblReceipt.Text = Money(result.Receipt);
            this.lblReceiptNote.Text = result.ReceiptCount.ToString("#,0") + " ردیف واریز";
            this.lblPayment.Text = Money(result.Payment);
            this.lblPaymentNote.Text = result.PaymentCount.ToString("#,0") + " ردیف برداشت";
            this.lblNet.Text = Signed(result.Net);
            this.lblNetNote.Text = "از " + PersianDate(result.From) + " تا " + PersianDate(result.To);
            this.lblBalance.Text = Signed(result.Balance);
            this.lblBalanceNote.Text = "در " + result.Lines.Count.ToString("#,0") + " حساب بانکی";

            // The net figure turns Danger when negative; a balance that is not negative keeps the
            // accent colour.
            this.lblNet.ForeColor = result.Net < 0 ? CheckFormKit.Danger : CheckFormKit.Ink;
            this.lblBalance.ForeColor = result.Balance < 0 ? CheckFormKit.Danger : CheckFormKit.Accent;
            // The tile texts pass through clsDigits.Convert only after they are fully composed.
            // The access-restricted text set below is assigned afterwards and bypasses this
            // conversion.
            foreach (var word in new[] { this.lblReceipt, this.lblReceiptNote, this.lblPayment, this.lblPaymentNote, this.lblNet, this.lblNetNote, this.lblBalance, this.lblBalanceNote })
                word.Text = clsDigits.Convert(word.Text);
            // Without balance access, the balance tile is masked and every column bound to Balance
            // is hidden in both grids.
            if (!clsAccess.CanSeeBankBalance)
            {
                this.lblBalance.Text = "•••";
                this.lblBalance.ForeColor = CheckFormKit.Muted;
                this.lblBalanceNote.Text = "بدون دسترسی مشاهده موجودی";
                foreach (var gridView in new[] { this.grid, this.gridCash })
                    foreach (DataGridViewColumn column in gridView.Columns)
                        if (column.DataPropertyName == "Balance")
                            column.Visible = false;
            }
            this.lblCount.Text = clsDigits.Convert(result.Lines.Count.ToString("#,0") + " حساب بانکی");

            // Both grids are already bound, as empty lists, by the time this message is shown.
            if (result.Lines.Count == 0 && result.Cashes.Count == 0)
            {
                this.ShowMessage("هیچ حساب بانکی یا صندوقی تعریف نشده است.", error: true);
                return;
            }
            // This note is shown in Muted because error is false.
            this.ShowMessage("بانک‌ها: واریز و برداشت بدون چک و انتقال بین بانک‌ها. صندوق‌ها: همه ورودی و خروجی. موجودی فعلی همه اسناد ثبت‌شده را در بر می‌گیرد.", error: false);
        }

        /// <summary>
        /// Shapes the aggregates for one grid, adding a total row when there is more than one line.
        /// </summary>
        private static List<GridRow> Rows(List<clsBankCashSummary.Line> lines, string totalTitle,
            decimal receipt, int receiptCount, decimal payment, int paymentCount, decimal balance)
        {
            // The counter is captured by the lambda, and ToList evaluates the query once, so rows
            // are numbered 1 to n in list order.
            var index = 0;
            var rows = lines.Select(l => new GridRow
            {
                Source = l,
                Index = (++index).ToString("#,0"),
                Bank = l.Detail.Length > 0 ? l.Title + "   (" + l.Detail + ")" : l.Title,
                Receipt = Money(l.Receipt),
                ReceiptCount = l.ReceiptCount.ToString("#,0"),
                Payment = Money(l.Payment),
                PaymentCount = l.PaymentCount.ToString("#,0"),
                Net = Signed(l.Net),
                Balance = Signed(l.Balance)
            }).ToList();
            // A single line is its own total, so a total row is added only for two or more lines.
            // It leaves Source and Index null, and its Net is recomputed as receipt minus payment.
            if (lines.Count > 1)
                rows.Add(new GridRow
                {
                    Bank = totalTitle,
                    Receipt = Money(receipt), ReceiptCount = receiptCount.ToString("#,0"),
                    Payment = Money(payment), PaymentCount = paymentCount.ToString("#,0"),
                    Net = Signed(receipt - payment), Balance = Signed(balance)
                });
            return rows;
        }

        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var grid = (DataGridView)sender;
            // Header cells have RowIndex -1 and are not styled.
            if (e.RowIndex < 0) return;
            var row = grid.Rows[e.RowIndex].DataBoundItem as GridRow;
            if (row == null) return;
            if (row.Source == null)
            {
                e.CellStyle.BackColor = TotalBack;
                e.CellStyle.Font = CheckFormKit.Bold(8.25f);
            }
            var column = grid.Columns[e.ColumnIndex].Name;
            // Total rows read 0 here and are never coloured red; only source lines with a negative
            // Net or Balance turn Danger in those two columns.
            var net = row.Source != null ? row.Source.Net : 0;
            var balance = row.Source != null ? row.Source.Balance : 0;
            if (row.Source != null && column == "clmNet" && net < 0) e.CellStyle.ForeColor = CheckFormKit.Danger;
            if (row.Source != null && column == "clmBalance" && balance < 0) e.CellStyle.ForeColor = CheckFormKit.Danger;
        }

        private void ShowMessage(string text, bool error)
        {
            this.lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            // Every footer message passes through clsDigits.Convert, both errors and the
            // informational note.
            this.lblMessage.Text = clsDigits.Convert(text);
        }

        internal static string Money(decimal value)
        {
            // The "#,0" format rounds to whole units and groups with the culture's separator;
            // 1234567.6 becomes 1,234,568 in that culture's digits and separators.
            return value.ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        /// <summary>Net and balance can be negative; show the sign in words, not a bare minus lost in these figures.</summary>
        internal static string Signed(decimal value)
        {
            // Negative values get a word prefix and their absolute value, so -2500 becomes "منفی "
            // followed by Money(2500); zero and positive values pass straight to Money.
            return value < 0 ? "منفی " + Money(-value) : Money(value);
        }

        private static string PersianDate(DateTime value)
        {
            return clsPublic.ConvertEnglishDateToPersianDate(value);
        }

        private void OpenBankReport()
        {
            // Returns quietly when there is no current row or the row is a total, since a total
            // row has no Source and so no BankId.
            var row = this.grid.CurrentRow == null ? null : this.grid.CurrentRow.DataBoundItem as GridRow;
            if (row == null || row.Source == null) return;
            // The bank report opens modeless, owned by this form's owner rather than by this form.
            new frmBankReport(row.Source.BankId).Show(this.Owner);
        }

        /// <summary>
        /// Only public properties become bound columns. Source is a field, so it rides along with
        /// the row without showing, and its null value marks the total row.
        /// </summary>
        private class GridRow
        {
            public clsBankCashSummary.Line Source;
            public string Index { get; set; }
            public string Bank { get; set; }
            public string Receipt { get; set; }
            public string ReceiptCount { get; set; }
            public string Payment { get; set; }
            public string PaymentCount { get; set; }
            public string Net { get; set; }
            public string Balance { get; set; }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled at form level so F5 and Esc work whichever control has focus; returning true
            // stops the key going any further.
            if (keyData == Keys.F5)
            {
                this.LoadReport();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
