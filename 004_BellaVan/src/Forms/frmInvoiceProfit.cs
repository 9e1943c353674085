/*
 * A window that shows, for one calculator object, the net sales, cost of goods and profit of each
 * line and of the whole invoice under a cost method and percent base picked from two combos. The
 * constructor builds every control first, then restores both choices from the option store, and
 * only then attaches the change handlers. Restoring the choices therefore neither writes them back
 * nor recomputes. Each later change saves both choices and calls Refill, which asks the calculator
 * for a result and rewrites the summary cards, grid and note. Reads and writes to the option store
 * swallow every exception, so a failing store never stops the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan.Forms
{
    /// <summary>
    /// Shows the sales-invoice profit next to the cost of the goods sold.
    /// </summary>
    internal sealed class frmInvoiceProfit : Form
    {
        /// <summary>
        /// Both choices are stored as integer text: the method as the enum's integer value, the
        /// percent base as the combo index 0 or 1.
        /// </summary>
        private const string MethodKey = "InvoiceProfitMethod";
        private const string PercentKey = "InvoiceProfitPercentBase";

        /// <summary>
        /// Only read here: For gives the result for a method, and IgnoredLines feeds the note.
        /// </summary>
        private readonly clsInvoiceProfitCalc calc;
        private readonly ComboBox cmbMethod = new ComboBox();
        private readonly ComboBox cmbPercent = new ComboBox();
        private readonly Label lblSales = new Label();
        private readonly Label lblCost = new Label();
        private readonly Label lblProfit = new Label();
        /// <summary>
        /// The profit and percent titles are fields because Refill retitles them on every
        /// recompute.
        /// </summary>
        private readonly Label lblProfitTitle = new Label();
        private readonly Label lblPercent = new Label();
        private readonly Label lblPercentTitle = new Label();
        private readonly Label lblNote = new Label();
        private readonly DataGridView grid = new DataGridView();

        public frmInvoiceProfit(clsInvoiceProfitCalc calc, string title, string subtitle)
        {
            this.calc = calc;
            Text = title;
            RightToLeft = RightToLeft.Yes;
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.Sizable;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            KeyPreview = true;
            BackColor = Color.White;
            ClientSize = new Size(760, 560);
            MinimumSize = new Size(640, 460);

            // Build must come first, because StyleCombo fills the combo items, and setting
            // SelectedIndex on an empty combo throws.
            Build(title, subtitle);

            // IndexOf gives -1 when the fallback method is not one of the four in Methods, and
            // Math.Max turns that into item 0.
            cmbMethod.SelectedIndex = Math.Max(0, Array.IndexOf(Methods, SavedMethod()));
            cmbPercent.SelectedIndex = SavedPercent();
            // These handlers are attached only after the initial selection, so restoring the saved
            // choices does not call Remember, and Refill runs just once, below.
            cmbMethod.SelectedIndexChanged += (_, __) => { Remember(); Refill(); };
            cmbPercent.SelectedIndexChanged += (_, __) => { Remember(); Refill(); };
            Refill();
        }

        /// <summary>
        /// The method saved in the options, else the sale-price check's method, else weighted average.
        /// An unreadable or unknown saved value falls back rather than raising.
        /// </summary>
        private static CostMethod SavedMethod()
        {
            string saved = null;
            try
            {
                saved = clsOption.TextOptionGet(MethodKey);
            }
            catch (Exception)
            {
            }
            // A missing or failing read leaves null, which fails TryParse. A number that is a
            // defined CostMethod but not among the offered four also falls through.
            if (int.TryParse(saved, out var code)
                && Enum.IsDefined(typeof(CostMethod), code) && Methods.Contains((CostMethod)code))
                return (CostMethod)code;
            return clsSalePriceCheck.Method ?? CostMethod.WeightedAverage;
        }

        private static int SavedPercent()
        {
            string text = null;
            try
            {
                text = clsOption.TextOptionGet(PercentKey);
            }
            catch (Exception)
            {
            }
            // Only the exact text "1" selects the cost base. Anything else, including null, gives
            // 0, the sales base.
            return text == "1" ? 1 : 0;
        }

        private void Remember()
        {
            try
            {
                // The enum's integer is saved rather than the combo position, and SavedMethod
                // checks it against Methods when it is read. Math.Max guards the -1 that means no
                // item is selected.
                clsOption.TextOptionSet(MethodKey, ((int)Methods[Math.Max(0, cmbMethod.SelectedIndex)]).ToString());
                clsOption.TextOptionSet(PercentKey, cmbPercent.SelectedIndex.ToString());
            }
            catch (Exception)
            {
            }
        }

        private void Build(string title, string subtitle)
        {
            var head = new Panel { Dock = DockStyle.Top, Height = 62, BackColor = Color.White, Padding = new Padding(16, 10, 16, 6) };
            // Inside the header the title docks to the top and the subtitle to the bottom.
            head.Controls.Add(new Label { Text = title, Dock = DockStyle.Top, Height = 26, Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, 178), ForeColor = clrInk });
            head.Controls.Add(new Label { Text = subtitle, Dock = DockStyle.Bottom, Height = 20, ForeColor = clrMuted });

            var options = new TableLayoutPanel { Dock = DockStyle.Top, Height = 40, ColumnCount = 4, Padding = new Padding(16, 4, 16, 4) };
            options.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45));
            options.Controls.Add(OptionLabel("روش بهای تمام‌شده:"), 0, 0);
            options.Controls.Add(StyleCombo(cmbMethod, Methods.Select(m => clsCostOfGoods.MethodName(m)).ToArray()), 1, 0);
            options.Controls.Add(OptionLabel("درصد سود نسبت به:"), 2, 0);
            options.Controls.Add(StyleCombo(cmbPercent, new[] { "فروش خالص", "بهای تمام‌شده" }), 3, 0);

            var summary = new TableLayoutPanel { Dock = DockStyle.Top, Height = 84, ColumnCount = 4, Padding = new Padding(12, 6, 12, 6) };
            // Four equal 25% columns, one per summary card.
            for (var i = 0; i < 4; i++) summary.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            summary.Controls.Add(Card("فروش خالص", lblSales), 0, 0);
            summary.Controls.Add(Card("بهای تمام‌شده", lblCost), 1, 0);
            // These two cards take the field labels rather than fixed text, so Refill can retitle
            // them.
            summary.Controls.Add(Card(lblProfitTitle, lblProfit), 2, 0);
            summary.Controls.Add(Card(lblPercentTitle, lblPercent), 3, 0);

            lblNote.Dock = DockStyle.Bottom;
            lblNote.Height = 88;
            lblNote.Padding = new Padding(16, 6, 16, 6);
            lblNote.ForeColor = clrMuted;
            lblNote.BackColor = Color.FromArgb(248, 250, 252);

            var close = new Button { Text = "بستن (Esc)", Dock = DockStyle.Bottom, Height = 38, FlatStyle = FlatStyle.Flat, BackColor = Color.White, ForeColor = clrInk, Cursor = Cursors.Hand };
            close.FlatAppearance.BorderColor = Color.FromArgb(226, 232, 240);
            close.Click += (_, __) => Close();
            // As the CancelButton, this button is also clicked when the user presses Esc.
            CancelButton = close;

            grid.Dock = DockStyle.Fill;
            grid.RightToLeft = RightToLeft.Yes;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.BackColor = clrCard;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = clrInk;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.ColumnHeadersHeight = 32;
            grid.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.RowTemplate.Height = 30;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            grid.GridColor = Color.FromArgb(226, 232, 240);

            // The fill weights are relative and add up to 100 (34+9+15+15+15+12), so the product
            // name gets about a third of the width.
            AddColumn("name", "کالا", 34, DataGridViewContentAlignment.MiddleRight);
            AddColumn("qty", "تعداد", 9, DataGridViewContentAlignment.MiddleCenter);
            AddColumn("sales", "فروش خالص", 15, DataGridViewContentAlignment.MiddleCenter);
            AddColumn("cost", "بهای تمام‌شده", 15, DataGridViewContentAlignment.MiddleCenter);
            AddColumn("profit", "سود / (زیان)", 15, DataGridViewContentAlignment.MiddleCenter);
            AddColumn("percent", "درصد", 12, DataGridViewContentAlignment.MiddleCenter);

            // Docking is laid out from the last-added control backwards. The header, options and
            // summary stack down from the top, the close button sits at the very bottom with the
            // note above it, and the grid fills what remains.
            Controls.Add(grid);
            Controls.Add(lblNote);
            Controls.Add(close);
            Controls.Add(summary);
            Controls.Add(options);
            Controls.Add(head);
            grid.BringToFront();
        }

        private void AddColumn(string name, string header, float weight, DataGridViewContentAlignment align)
        {
            // Sorting is off, so rows stay in the order Refill adds them.
            var col = new DataGridViewTextBoxColumn { Name = name, HeaderText = header, FillWeight = weight, SortMode = DataGridViewColumnSortMode.NotSortable };
            col.DefaultCellStyle.Alignment = align;
            grid.Columns.Add(col);
        }

        private static Label OptionLabel(string text)
        {
            return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Right, Margin = new Padding(8, 8, 4, 0), ForeColor = clrMuted };
        }

        private static ComboBox StyleCombo(ComboBox combo, string[] items)
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Dock = DockStyle.Fill;
            combo.Items.AddRange(items);
            return combo;
        }

        private static Panel Card(string title, Label value)
        {
            return Card(new Label { Text = title }, value);
        }

        private static Panel Card(Label title, Label value)
        {
            // The value label is added before the title, so the title docks to the top first and
            // the value fills the rest of the card.
            var card = new Panel { Dock = DockStyle.Fill, Margin = new Padding(4), BackColor = clrCard, Padding = new Padding(10, 8, 10, 6) };
            title.Dock = DockStyle.Top;
            title.Height = 20;
            title.ForeColor = clrMuted;
            value.Dock = DockStyle.Fill;
            value.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, 178);
            value.ForeColor = clrInk;
            value.TextAlign = ContentAlignment.MiddleRight;
            card.Controls.Add(value);
            card.Controls.Add(title);
            return card;
        }

        private static string Money(decimal value)
        {
            // The sign is dropped through Math.Abs, so callers show it by color or parentheses.
            // Math.Round on decimal rounds halves to even: with decimals off, -1234.5 shows as
            // 1234.
            return clsDigits.Convert(clsNumberDisplay.Format(Math.Round(Math.Abs(value), clsNumberDisplay.UseDecimals ? 2 : 0), "#,0.##"));
        }

        private static string Signed(decimal value)
        {
            var text = Money(value);
            // The sign is tested after the same rounding, so -0.3 with decimals off shows as 0,
            // without parentheses.
            return Math.Round(value, clsNumberDisplay.UseDecimals ? 2 : 0) < 0 ? "(" + text + ")" : text;
        }

        private static string Percent(decimal? value)
        {
            // A null value means the base was zero, and a dash is shown.
            if (!value.HasValue) return "—";
            // One decimal place at most: -12.34 becomes "(12.3٪)" before the digit conversion.
            var text = clsDigits.Convert(Math.Abs(value.Value).ToString("0.#", CultureInfo.CurrentCulture)) + "٪";
            return value.Value < 0 ? "(" + text + ")" : text;
        }

        private void Refill()
        {
            var method = Methods[Math.Max(0, cmbMethod.SelectedIndex)];
            // Any index other than 1 means the percent is taken against net sales.
            var salesBase = cmbPercent.SelectedIndex != 1;
            var result = calc.For(method);

            lblSales.Text = Money(result.Sales);
            lblCost.Text = Money(result.Cost);

            // Loss is judged on the rounded profit so that it matches the shown figure. Money
            // shows the amount without a sign, so the title and color tell profit from loss.
            var loss = Math.Round(result.Profit, clsNumberDisplay.UseDecimals ? 2 : 0) < 0;
            lblProfitTitle.Text = loss ? "زیان فاکتور" : "سود فاکتور";
            lblProfit.Text = Money(result.Profit);
            lblProfit.ForeColor = loss ? clrLoss : clrProfit;
            // With the sales base the result's MarginPercent is shown, otherwise its
            // MarkupPercent.
            var sharedPercent = salesBase ? result.MarginPercent : result.MarkupPercent;
            lblPercentTitle.Text = salesBase ? "درصد سود از فروش" : "درصد سود از بها";
            lblPercent.Text = Percent(sharedPercent);
            lblPercent.ForeColor = loss ? clrLoss : clrProfit;

            // Refill runs on every combo change, so the old rows must go first.
            grid.Rows.Clear();
            foreach (var row in result.Rows)
            {
                // The row percent is worked out here against the chosen base, with zero giving
                // null. For sales 200 and profit 50 it is 25; against a cost of 150 it is 33.33…,
                // shown as 33.3٪.
                var rowPercent = salesBase
                    ? (row.Sales == 0 ? null : (decimal?)(row.Profit * 100 / row.Sales))
                    : (row.Cost == 0 ? null : (decimal?)(row.Profit * 100 / row.Cost));
                var index = grid.Rows.Add(
                    row.ProductName,
                    clsDigits.Convert(clsNumberDisplay.Format(row.Quantity)),
                    Money(row.Sales),
                    Money(row.Cost),
                    Signed(row.Profit),
                    Percent(rowPercent));
                var made = grid.Rows[index];
                if (row.NoPurchase)
                    made.DefaultCellStyle.ForeColor = clrMuted;
                // A cell style overrides the row default, so the profit and percent cells stay red
                // or green even in a greyed no-purchase row.
                var color = Math.Round(row.Profit, clsNumberDisplay.UseDecimals ? 2 : 0) < 0 ? clrLoss : clrProfit;
                made.Cells["profit"].Style.ForeColor = color;
                made.Cells["percent"].Style.ForeColor = color;
            }

            var notes = new List<string>
            {
                "فروش خالص بعد از تخفیف ردیف و تخفیف کل فاکتور و بدون مالیات است؛ بها به روش «" + clsCostOfGoods.MethodName(method) + "» روی همه گردش‌های کالا حساب شده است؛ اگر هنگام فروش موجودی نبوده، بهای واقعی همان خریدِ بعدی که کسری را پر کرده گرفته شده است (در صورت سود و زیان همین اختلاف در تاریخ آن خرید «تعدیل بها» می‌شود)."
            };
            // Each extra note is added only when its count is positive.
            if (result.NoPurchaseCount > 0)
                notes.Add(result.NoPurchaseCount + " ردیف کالایی است که هنوز خرید با فی ندارد؛ سودی برایش شناسایی نشد (بها = مبلغ فروش) تا خرید یا موجودی اول دوره با فی ثبت شود.");
            if (result.NoStockQuantity > 0)
                notes.Add(clsNumberDisplay.Format(result.NoStockQuantity) + " عدد از فروش هنگام فروش موجودی نداشت؛ بهایش با خریدهای بعدی همان کالا (و اگر هنوز خریدی نیست، برابر مبلغ فروش) حساب شد.");
            if (calc.IgnoredLines > 0)
                notes.Add(calc.IgnoredLines + " ردیف خدمات یا هزینه است و در سود کالا نمی‌آید.");
            // The notes are joined with newlines, and the digit conversion runs over the whole
            // text, counts included.
            lblNote.Text = clsDigits.Convert(string.Join("\n", notes));
        }

        private static readonly Color clrInk = Color.FromArgb(17, 24, 39);
        private static readonly Color clrMuted = Color.FromArgb(100, 116, 139);
        private static readonly Color clrProfit = Color.FromArgb(22, 163, 74);
        private static readonly Color clrLoss = Color.FromArgb(220, 38, 38);
        private static readonly Color clrCard = Color.FromArgb(248, 250, 252);

        /// <summary>
        /// This order sets the combo items and maps SelectedIndex to a method in the constructor,
        /// Remember and Refill. SavedMethod also accepts only these values.
        /// </summary>
        private static readonly CostMethod[] Methods =
        {
            CostMethod.WeightedAverage, CostMethod.Fifo, CostMethod.Lifo, CostMethod.LastPurchase
        };
    }
}
