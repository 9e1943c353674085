/*
 * A dashboard for the main user to manage phones paired with the current book. It builds a row of
 * four tiles, two status cards and a device grid, then checks access on load, starts the mobile
 * host, loads the devices and starts a two‑second timer. Reload copies the device list into the
 * `devices` field and the grid in the same order. Cell painting, Selected and the refresh loops
 * all reach a device by its row index, so the list and the rows must stay in step. RefreshStatus
 * and RefreshBilling rewrite every label from host, feed and billing state on each tick. The pair,
 * remove and toggle actions finish by calling Reload or RefreshStatus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Classes.Ai;
using BellaVan.Classes.Mobile;

namespace BellaVan
{
    // مدیریت هاست گوشی‌های موبایل: روشن/خاموش کردن همگام‌سازی، دیدن گوشی‌های جفت‌شده، ساختن QR جفت‌سازی،
    // وضعیت آخرین ارتباط هر گوشی، قطع‌کردن گوشی و سابقه ورود.
    public class frmMobileApp : frmJaltelin
    {
        /// <summary>
        /// Runs on the UI thread, so its ticks can touch controls directly. The constructor wires
        /// each tick to RefreshStatus, but the timer only starts in OnLoad after the access check.
        /// OnFormClosed stops and disposes it.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 2000 };
        /// <summary>
        /// Snapshot of the current book's devices, replaced whole on every Reload. Entry i belongs
        /// to grid row i, so every index into it is checked against Count first.
        /// </summary>
        private List<MobileDevice> devices = new List<MobileDevice>();
        /// <summary>
        /// Shared by the fourth tile, the dot for a device seen within 24 hours, the chip for an
        /// access that ends within a week, and the second card.
        /// </summary>
        private static readonly Color Amber = Color.FromArgb(217, 119, 6);
        private DataGridView grid;
        /// <summary>
        /// Only one of `empty` and `grid` is visible at a time; Reload shows the legend together
        /// with the grid.
        /// </summary>
        private Panel empty; private Panel legend;
        private Label lblStatus, lblFeed, lblNet, lblMessage, lblCount;
        private Label lblBillLicense, lblBillCredit, lblBillToday;
        private Label lblTile1, lblTile1Note, lblTile2, lblTile2Note, lblTile3, lblTile3Note, lblTile4, lblTile4Note;
        private MobileStatusPill pill;
        /// <summary>
        /// Kept as fields because UpdateButtons, RefreshStatus and RefreshBilling later change
        /// their Enabled state or text.
        /// </summary>
        private KitButton btnFeed, btnBackground, btnPair, btnQr, btnPeople, btnUser, btnRemove, btnBuy;

        public frmMobileApp()
        {
            // KeyPreview lets the form see keys first; ProcessCmdKey handles F2 and Esc at form
            // level.
            ModernFields = false; KeyPreview = true;
            Text = "اپ موبایل";
            // داشبورد بزرگ‌تر؛ روی صفحه‌های کوچک محدود به صفحه.
            Rectangle wa = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // Clamps the window to the primary screen's working area. For example, a 1024×728
            // working area gives a client size of min(1120, 1004) by min(740, 688), which is
            // 1004×688.
            ClientSize = new Size(Math.Min(1120, wa.Width - 20), Math.Min(740, wa.Height - 40));
            // The minimum size is clamped the same way, so on a small screen it never asks for
            // more than the screen can show.
            MinimumSize = new Size(Math.Min(1000, wa.Width - 20), Math.Min(680, wa.Height - 40));
            StartPosition = FormStartPosition.CenterParent; BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;
            // BuildLayout creates every label and button that RefreshStatus writes to. The tick
            // handler is attached only after that, and OnLoad starts the timer later still.
            BuildLayout();
            FormStyler.StyleShell(this);
            timer.Tick += (s, e) => RefreshStatus();
        }

        /// <summary>
        /// Builds the whole control tree: tiles on row 0, and on row 1 the left status column
        /// beside the devices card, with a header banner and a footer. Docked controls are laid out
        /// from the last one added to the first, so the order of the Controls.Add calls sets which
        /// edge each control takes.
        /// </summary>
        private void BuildLayout()
        {
            Color accent = CheckFormKit.Accent;

            TableLayoutPanel tiles = new TableLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, ColumnCount = 4, RowCount = 1, Margin = new Padding(0, 6, 0, 2) };
            // Four equal 25% columns, one per tile.
            for (int i = 0; i < 4; i++) tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            // Tile returns the tile panel and hands out its value and note labels, which
            // RefreshStatus (tiles 1 to 3) and RefreshBilling (tile 4) fill on every refresh.
            tiles.Controls.Add(frmBankCashSummary.Tile("گوشی‌های جفت‌شده", accent, out lblTile1, out lblTile1Note), 0, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("ارتباط مستقیم", CheckFormKit.Teal, out lblTile2, out lblTile2Note), 1, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("همگام‌سازی این دفتر", accent, out lblTile3, out lblTile3Note), 2, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("گوشی‌های فعال", Amber, out lblTile4, out lblTile4Note), 3, 0);

            // کارت وضعیت ارتباط با گوشی‌ها (ستون چپ)
            lblStatus = new Label(); lblFeed = new Label(); lblNet = new Label();
            btnFeed = new KitButton("روشن / خاموش کردن همگام‌سازی", null, "\uE895", false, accent);
            btnFeed.Name = "btnMobileFeed";
            // The caption set here is only a starting value; RefreshStatus replaces it with the on
            // or off wording on each refresh.
            btnFeed.Click += (s, e) => ToggleFeed();
            btnBackground = new KitButton("ادامه با بسته بودن برنامه", null, "\uE7E8", false, accent);
            btnBackground.Name = "btnMobileBackground";
            // RefreshStatus also replaces this caption, based on clsAiAgent.MobileWanted.
            btnBackground.Click += (s, e) => ToggleBackground();
            // The third row passes fill = true, so it takes the space left between the top rows
            // and the buttons; its height of 0 is ignored.
            SettingsCard card1 = InfoCard("ارتباط با گوشی‌ها", accent, btnFeed, btnBackground,
                InfoRow("وضعیت ارتباط مستقیم", lblStatus, 50, false),
                InfoRow("همگام‌سازی این دفتر", lblFeed, 42, false),
                InfoRow("آدرس‌های اتصال گوشی", lblNet, 0, true));
            lblBillLicense = new Label(); lblBillCredit = new Label(); lblBillToday = new Label();
            btnBuy = new KitButton("به‌روزرسانی وضعیت گوشی‌ها", null, "\uE72C", true, Color.White);
            btnBuy.Name = "btnMobileBuy";
            btnBuy.AccentColor = Amber;
            // Despite the field name, the click only calls BuyCredit, which re-queries billing
            // state from the server.
            btnBuy.Click += (s, e) => BuyCredit();
            // `extra` is null here, so this card carries only the single refresh button.
            SettingsCard card2 = InfoCard("فعال‌سازی گوشی‌ها", Amber, btnBuy, null,
                InfoRow("لایسنس", lblBillLicense, 50, false),
                InfoRow("گوشی‌های فعال", lblBillCredit, 42, false),
                InfoRow("نکته", lblBillToday, 0, true));
            TableLayoutPanel left = new TableLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, ColumnCount = 1, RowCount = 2, Margin = new Padding(0, 4, 8, 8), Padding = new Padding(0) };
            left.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // Two equal halves, one for each card; the margins below put a 10‑pixel gap between
            // them.
            left.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            left.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            card1.Margin = new Padding(0, 0, 0, 5);
            card2.Margin = new Padding(0, 5, 0, 0);
            left.Controls.Add(card1, 0, 0);
            left.Controls.Add(card2, 0, 1);

            // کارت لیست گوشی‌ها (ستون راست)
            lblCount = new Label();
            // The card header hosts lblCount, which Reload fills with the device count or leaves
            // blank when there are none.
            Panel devicesCard = CheckFormKit.Card("گوشی‌های جفت‌شده با این کامپیوتر", lblCount, accent);
            devicesCard.Margin = new Padding(8, 4, 0, 8);
            lblCount.Width = 190;
            grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = 40;
            CheckFormKit.AddColumn(grid, "clmName", "نام گوشی", 150).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmSub", "دسترسی", 185);
            CheckFormKit.AddColumn(grid, "clmUser", "آخرین کاربر", 150);
            CheckFormKit.AddColumn(grid, "clmSeen", "آخرین ارتباط", 105);
            CheckFormKit.AddColumn(grid, "clmCreated", "جفت‌سازی", 105);
            grid.Columns["clmName"].MinimumWidth = 120;
            // The name and access columns are drawn by hand in GridCellPainting; the other three
            // use default cell painting.
            grid.CellPainting += GridCellPainting;
            // Re-evaluated whenever the selection moves, including while Reload clears and refills
            // the rows.
            grid.SelectionChanged += (s, e) => UpdateButtons();
            // Ignores double-clicks on the header row (index -1). ReShowQr itself reads the
            // current row through Selected.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && e.RowIndex < devices.Count) ReShowQr(); };
            // Enter on a selected row reopens its QR; the key is marked handled and suppressed so
            // it goes no further.
            grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return && Selected() != null) { e.Handled = e.SuppressKeyPress = true; ReShowQr(); } };
            // The "F2" hint matches ProcessCmdKey, which calls Pair on F2 from anywhere in the
            // form.
            btnPair = new KitButton("جفت‌سازی گوشی", "F2", "\uE710", true, Color.White);
            btnPair.Name = "btnMobilePair"; btnPair.Width = 160;
            btnPair.Click += (s, e) => Pair();
            btnQr = new KitButton("QR دوباره", null, "\uE722", false, accent);
            btnQr.Name = "btnMobileQr"; btnQr.Width = 110;
            btnQr.Click += (s, e) => ReShowQr();
            btnUser = new KitButton("سابقه‌ی ورودها", null, "\uE77B", false, accent);
            btnUser.Name = "btnMobileUser"; btnUser.Width = 120;
            btnUser.Click += (s, e) => ShowHistory();
            btnPeople = new KitButton("کاربران و وضعیت", null, "\uE716", false, accent);
            btnPeople.Name = "btnMobilePeople"; btnPeople.Width = 150;
            // Modal dialog, disposed by `using` once it closes; this button stays enabled whether
            // or not a row is selected.
            btnPeople.Click += (s, e) => { using (frmMobileUsers dlg = new frmMobileUsers()) dlg.ShowDialog(this); };
            btnRemove = new KitButton("قطع گوشی", null, "\uE711", false, CheckFormKit.Danger);
            btnRemove.Name = "btnMobileRemove"; btnRemove.Width = 110;
            btnRemove.Click += (s, e) => RemoveDevice();
            // WrapContents = false keeps all five buttons on one row; buttons that do not fit are
            // cut off rather than wrapped.
            FlowLayoutPanel toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 58, BackColor = Color.White, RightToLeft = RightToLeft.Yes, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Padding = new Padding(10, 10, 10, 0) };
            foreach (KitButton b in new[] { btnPair, btnQr, btnPeople, btnUser, btnRemove }) { b.Margin = new Padding(0, 0, 8, 0); toolbar.Controls.Add(b); }
            // Draws a one-pixel divider along the toolbar's bottom edge on each paint.
            toolbar.Paint += (s, e) => { using (Pen p = new Pen(Color.FromArgb(238, 240, 243))) e.Graphics.DrawLine(p, 0, toolbar.Height - 1, toolbar.Width, toolbar.Height - 1); };
            empty = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            empty.Paint += (s, e) => PaintEmpty(e.Graphics, empty.ClientRectangle);
            // Panel does not repaint on resize by default, and PaintEmpty centres its content on
            // the client rectangle, so a forced repaint keeps it centred.
            empty.Resize += (s, e) => empty.Invalidate();
            Panel cardBody = CheckFormKit.CardBody(devicesCard);
            // Added as grid, empty, toolbar. The toolbar docks first and takes the top, then grid
            // and empty both fill what remains; only one of them is visible at a time.
            cardBody.Controls.Add(grid); cardBody.Controls.Add(empty); cardBody.Controls.Add(toolbar);
            // راهنمای داشبورد (پایین جدول):
            // نقطه‌ی رنگی کنار نام گوشی و برچسب دسترسی روی هر ردیف، چه چیزی را نشان می‌دهند؟
            legend = new Panel { Dock = DockStyle.Bottom, Height = 66, BackColor = Color.White };
            legend.Paint += (s, e) => PaintLegend(e.Graphics, legend.ClientRectangle);
            legend.Resize += (s, e) => legend.Invalidate();
            // Added last, so it docks before the toolbar and takes the bottom edge under the grid.
            cardBody.Controls.Add(legend);

            TableLayoutPanel cards = new TableLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, ColumnCount = 2, RowCount = 1 };
            // The status column is fixed at 390 pixels and the devices card takes the rest of the
            // width.
            cards.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 390));
            cards.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            cards.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            cards.Controls.Add(left, 0, 0);
            cards.Controls.Add(devicesCard, 1, 0);

            TableLayoutPanel layout = CheckFormKit.Root(100f, 0f);
            layout.Controls.Add(tiles, 0, 0);
            layout.Controls.Add(cards, 0, 1);

            // AutoEllipsis trims the long messages set by BuyCredit and ToggleBackground so they
            // fit the footer.
            lblMessage = new Label { Font = CheckFormKit.Regular(9f), AutoEllipsis = true };
            KitButton btnClose = new KitButton("بستن", "Esc", "\uE711", false, CheckFormKit.Danger);
            btnClose.Name = "btnExitMobileApp"; btnClose.Width = 130;
            btnClose.Click += (s, e) => Close();
            Panel header = CheckFormKit.Banner("اپ موبایل",
                "گوشی با QR به همین دفتر جفت می‌شود؛ ثبت‌های گوشی با همان مسیر ذخیره‌ی برنامه"
                + " (سند متعادل، شماره بی‌فاصله، دسترسی کاربر) اجرا می‌شود", "\uE8EA", accent);
            Panel tools = CheckFormKit.BannerTools(header, 190);
            pill = new MobileStatusPill();
            // Centres the 34‑pixel pill in the header, leaving out its last pixel row. For
            // example, a header 81 pixels high gives y = (81 − 1 − 34) / 2 = 23.
            pill.SetBounds(14, (header.Height - 1 - 34) / 2, 160, 34);
            tools.Controls.Add(pill);
            // The header is added last, so it docks first at the top; the footer then takes the
            // bottom and the layout fills the middle.
            Controls.Add(layout);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { btnClose }));
            Controls.Add(header);
        }

        /// <summary>
        /// Assembles a card from rows and buttons, relying on reverse docking order. The first Fill
        /// row is added first so it docks last and takes the leftover middle; any further Fill rows
        /// are dropped. Rows with other dock styles are dropped too. Next the optional `extra`
        /// button goes in, then `action`, which docks lower so it sits at the very bottom. Top rows
        /// are added in reverse so they appear in the given order. For example, rows A(top),
        /// B(top), C(fill) are added as C, extra, action, B, A, which shows A over B at the top, C
        /// in the middle, then extra and action. `action` must not be null.
        /// </summary>
        private static SettingsCard InfoCard(string title, Color accent, KitButton action, KitButton extra, params Panel[] rows)
        {
            SettingsCard card = CheckFormKit.FieldCard(title, accent);
            card.Padding = new Padding(16, 44, 16, 10);
            Panel fill = rows.FirstOrDefault(r => r.Dock == DockStyle.Fill);
            if (fill != null) card.Controls.Add(fill);
            if (extra != null) { extra.Dock = DockStyle.Bottom; extra.Height = 38; card.Controls.Add(extra); }
            action.Dock = DockStyle.Bottom; action.Height = 44; card.Controls.Add(action);
            foreach (Panel row in rows.Where(r => r.Dock == DockStyle.Top).Reverse()) card.Controls.Add(row);
            return card;
        }

        /// <summary>
        /// Builds a caption-over-value panel and restyles the caller's value label in place. The
        /// caption is added last so it docks first at the top, and the value fills the rest. When
        /// `fill` is true the panel fills its card and `height` is ignored.
        /// </summary>
        private static Panel InfoRow(string caption, Label value, int height, bool fill)
        {
            Panel panel = new Panel { BackColor = Color.White, RightToLeft = RightToLeft.Yes, Padding = new Padding(0, 0, 0, 4) };
            if (fill) panel.Dock = DockStyle.Fill; else { panel.Dock = DockStyle.Top; panel.Height = height; }
            Label cap = new Label { Text = caption, Dock = DockStyle.Top, Height = 18, AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.25f), ForeColor = CheckFormKit.Muted, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft };
            value.AutoSize = false; value.Dock = DockStyle.Fill; value.BackColor = Color.Transparent;
            value.Font = CheckFormKit.Regular(9f); value.ForeColor = CheckFormKit.Ink;
            value.RightToLeft = RightToLeft.Yes;
            value.TextAlign = ContentAlignment.TopLeft;
            panel.Controls.Add(value); panel.Controls.Add(cap);
            return panel;
        }

        // ستون نام و ستون دسترسی خودشان نقطه‌ی رنگی و چیپ وضعیت را می‌کشند.
        private void GridCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Skips header cells, row-header cells and any row with no matching entry in
            // `devices`, so a refresh racing the paint leaves default painting in place.
            if (e.RowIndex < 0 || e.RowIndex >= devices.Count || e.ColumnIndex < 0) return;
            string colName = grid.Columns[e.ColumnIndex].Name;
            if (colName != "clmName" && colName != "clmSub") return;
            MobileDevice d = devices[e.RowIndex];
            // Marking the event handled stops the default text painting. PaintBackground with true
            // still draws the selection highlight, so the custom drawing sits on the normal row
            // colour.
            e.Handled = true;
            e.PaintBackground(e.ClipBounds, true);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle r = e.CellBounds;
            if (colName == "clmName")
            {
                Color dotColor = SeenColor(d);
                // The 16‑pixel halo and the 8‑pixel dot share the centre point (r.Right − 18,
                // vertical middle), giving a soft ring around a solid dot.
                using (SolidBrush halo = new SolidBrush(Color.FromArgb(40, dotColor))) g.FillEllipse(halo, r.Right - 26, r.Top + r.Height / 2 - 8, 16, 16);
                using (SolidBrush brush = new SolidBrush(dotColor)) g.FillEllipse(brush, r.Right - 22, r.Top + r.Height / 2 - 4, 8, 8);
                // The text rectangle ends 34 pixels short of the right edge, so right-aligned
                // names never run over the dot; long names end in an ellipsis.
                Rectangle text = new Rectangle(r.Left + 6, r.Top, r.Width - 40, r.Height);
                TextRenderer.DrawText(g, clsDigits.Convert(d.Name ?? ""), CheckFormKit.Bold(9f), text, CheckFormKit.Ink,
                    TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine
                    | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
            }
            else
            {
                // The chip shows whatever text Reload or RefreshBilling last stored in the cell; a
                // null value becomes an empty string.
                string value = Convert.ToString(e.Value);
                Color c = SubColor(d);
                Font f = CheckFormKit.Regular(8.25f);
                Size text = TextRenderer.MeasureText(g, value, f, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine);
                // The chip is the text width plus 22, capped to the cell width minus 14. For
                // example, 60‑pixel text in a 185‑pixel cell gives w = 82, with the chip placed
                // from r.Right − 90 to r.Right − 8.
                int w = Math.Min(r.Width - 14, text.Width + 22);
                Rectangle chip = new Rectangle(r.Right - 8 - w, r.Top + (r.Height - 24) / 2, w, 24);
                // A radius of 12 is half the 24‑pixel chip height, so the ends are fully rounded;
                // the half-pixel inset keeps the border inside the chip.
                using (GraphicsPath path = LoginPaint.RoundedRect(new RectangleF(chip.X + 0.5f, chip.Y + 0.5f, chip.Width - 1, chip.Height - 1), 12f))
                {
                    using (SolidBrush fill = new SolidBrush(Color.FromArgb(28, c))) g.FillPath(fill, path);
                    using (Pen border = new Pen(Color.FromArgb(90, c))) g.DrawPath(border, path);
                }
                TextRenderer.DrawText(g, value, f, chip, c, TextFormatFlags.NoPrefix | TextFormatFlags.HorizontalCenter
                    | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
                    | TextFormatFlags.VerticalCenter);
            }
        }

        // آخرین فعالیت گوشی: تا ۵ دقیقه پیش=سبز (وصل یا تازه در دسترس)، امروز=کهربایی، قدیمی‌تر=خاکستری.
        private static Color SeenColor(MobileDevice d)
        {
            // Checks run in order: never seen is light grey; within 5 minutes is Success; under 24
            // hours is Amber (so "today" means the last 24 hours, not the calendar day); anything
            // older is grey. For example, a device seen 3 hours ago gets Amber. A future timestamp
            // gives a negative span and counts as recent.
            if (!d.LastSeen.HasValue) return Color.FromArgb(203, 213, 225);
            TimeSpan span = DateTime.Now - d.LastSeen.Value;
            if (span.TotalMinutes <= 5) return CheckFormKit.Success;
            if (span.TotalHours < 24) return Amber;
            return Color.FromArgb(148, 163, 184);
        }

        // رنگ چیپ دسترسی: فعال=سبز؛ نزدیک پایان=کهربایی؛ فعال نشده یا تمام‌شده=قرمز؛ آزمایشی=خاکستری.
        private static Color SubColor(MobileDevice d)
        {
            // Checks run in order, so the empty-Until case is caught before IsPermanent and
            // DaysLeft ever see an empty string. Without enforcement, or with no subscription
            // record, the chip is Muted.
            if (!clsMobileBilling.Enforced) return CheckFormKit.Muted;
            MobileDeviceSub s = clsMobileBilling.SubOf(d.Id);
            if (s == null) return CheckFormKit.Muted;
            if (s.Until.Length == 0) return CheckFormKit.Danger;
            if (clsMobileBilling.IsPermanent(s.Until)) return CheckFormKit.Success;
            int left = clsMobileBilling.DaysLeft(s.Until);
            // More than 7 days left gives Success, 0 to 7 days gives Amber, and a negative count
            // gives Danger. For example, 5 days left gives Amber.
            if (left >= 0) return left > 7 ? CheckFormKit.Success : Amber;
            return CheckFormKit.Danger;
        }

        // پایین جدول: کدگشای رنگ‌های داشبورد (وصل=سبز، امروز=کهربایی، قدیمی=خاکستری؛
        // فعال=سبز، فعال نشده=قرمز، آزمایشی=خاکستری).
        private void PaintLegend(Graphics g, Rectangle r)
        {
            // Lays out two legend rows by hand from right to left. Each row starts 16 pixels in
            // from the right edge and moves `x` left past each marker and label. Nothing wraps, so
            // items beyond the left edge are cut off. Rows start at y = 5 and y = 33, which fits
            // the legend's 66‑pixel height.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen line = new Pen(Color.FromArgb(238, 240, 243))) g.DrawLine(line, 0, 0, r.Width, 0);
            Font cap = CheckFormKit.Bold(8.25f), text = CheckFormKit.Regular(8.25f);
            Color neutral = Color.FromArgb(148, 163, 184);
            int rowH = 28;
            string[] caps = { "نقطه‌ی کنار نام گوشی:", "برچسب دسترسی:" };
            Tuple<Color, string>[][] items = {
                new[] { Tuple.Create(CheckFormKit.Success, "وصل (تا ۵ دقیقه پیش)"), Tuple.Create(Amber, "امروز وصل بوده"), Tuple.Create(neutral, "قدیمی یا هرگز وصل نشده") },
                new[] { Tuple.Create(CheckFormKit.Success, "فعال"), Tuple.Create(CheckFormKit.Danger, "فعال نشده — تماس با شرکت"), Tuple.Create(CheckFormKit.Muted, "آزمایشی / نامشخص") }
            };
            for (int row = 0; row < 2; row++)
            {
                int y = 5 + row * rowH;
                int x = r.Width - 16;
                Size capSize = TextRenderer.MeasureText(g, caps[row], cap, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                TextRenderer.DrawText(g, caps[row], cap, new Rectangle(x - capSize.Width, y, capSize.Width, rowH - 4), CheckFormKit.Ink, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft);
                x -= capSize.Width + 14;
                foreach (Tuple<Color, string> item in items[row])
                {
                    int cy = y + (rowH - 4) / 2;
                    if (row == 0)
                    {
                        // Row 0 repeats the grid's dot drawing: a 16‑pixel halo and an 8‑pixel dot
                        // sharing one centre, followed by a 22‑pixel step.
                        using (SolidBrush halo = new SolidBrush(Color.FromArgb(40, item.Item1))) g.FillEllipse(halo, x - 16, cy - 8, 16, 16);
                        using (SolidBrush brush = new SolidBrush(item.Item1)) g.FillEllipse(brush, x - 12, cy - 4, 8, 8);
                        x -= 22;
                    }
                    else
                    {
                        // Row 1 draws a small 29×13 chip with half-height corners, echoing the
                        // grid's access chip, followed by a 36‑pixel step.
                        using (GraphicsPath path = LoginPaint.RoundedRect(new RectangleF(x - 30 + 0.5f, cy - 7 + 0.5f, 29f, 13f), 6.5f))
                        {
                            using (SolidBrush fill = new SolidBrush(Color.FromArgb(28, item.Item1))) g.FillPath(fill, path);
                            using (Pen border = new Pen(Color.FromArgb(110, item.Item1))) g.DrawPath(border, path);
                        }
                        x -= 36;
                    }
                    Size itemSize = TextRenderer.MeasureText(g, item.Item2, text, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                    TextRenderer.DrawText(g, item.Item2, text, new Rectangle(x - itemSize.Width, y, itemSize.Width, rowH - 4), CheckFormKit.Muted, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft);
                    // Each label is measured before drawing so the next marker starts 18 pixels
                    // past its left end.
                    x -= itemSize.Width + 18;
                }
            }
        }

        // حالت خالی داشبورد: مراحل جفت‌سازی به‌جای یک پیام خشک.
        private void PaintEmpty(Graphics g, Rectangle r)
        {
            // Draws the icon, title, one-line note and three numbered steps as one block centred
            // in the panel.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            string[] steps = { "اپ «دفتریار» را روی گوشی اندروید نصب کنید.", "روی «جفت‌سازی گوشی» بزنید، نام گوشی و کاربر را انتخاب کنید تا QR نشان داده شود.", "در اپ «جفت‌سازی» را بزنید و QR را اسکن کنید؛ بعد فاکتور، دریافت و گزارش‌ها را از گوشی بگیرید." };
            int width = Math.Min(520, r.Width - 40);
            int left = (r.Width - width) / 2;
            int rowH = 50;
            // The block height is 154 plus 50 per step, which is 304 for three steps. On a
            // 500‑pixel panel, y = max(8, (500 − 304) / 2) = 98; the top margin never goes below
            // 8.
            int total = 154 + steps.Length * rowH;
            int y = Math.Max(8, (r.Height - total) / 2);
            using (SolidBrush halo = new SolidBrush(CheckFormKit.SelectBack)) g.FillEllipse(halo, (r.Width - 64) / 2, y, 64, 64);
            // The rendered icon bitmap is disposed by `using` right after it is drawn.
            using (Image icon = ButtonStyler.RenderIcon("\uE8EA", CheckFormKit.Accent, 30))
                g.DrawImage(icon, (r.Width - icon.Width) / 2, y + (64 - icon.Height) / 2, icon.Width, icon.Height);
            y += 76;
            TextRenderer.DrawText(g, "هنوز گوشی‌ای جفت نشده", CheckFormKit.Bold(11.25f), new Rectangle(left, y, width, 30), CheckFormKit.Ink, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft);
            y += 34;
            TextRenderer.DrawText(g, "هر گوشی فقط به همین دفتر وصل می‌شود و داده مستقیم بین گوشی و این کامپیوتر می‌رود", CheckFormKit.Regular(8.75f), new Rectangle(left, y, width, 24), CheckFormKit.Muted, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis);
            y += 44;
            for (int i = 0; i < steps.Length; i++)
            {
                Rectangle row = new Rectangle(left, y, width, rowH - 8);
                using (GraphicsPath path = LoginPaint.RoundedRect(new RectangleF(row.X + 0.5f, row.Y + 0.5f, row.Width - 1, row.Height - 1), 8f))
                {
                    using (SolidBrush fill = new SolidBrush(CheckFormKit.HeaderBack)) g.FillPath(fill, path);
                    using (Pen border = new Pen(CheckFormKit.Hairline)) g.DrawPath(border, path);
                }
                // Each step has a 26‑pixel badge centred near the right end of its row; the step
                // text is kept 58 pixels narrower than the row so it does not overlap the badge.
                Rectangle b = new Rectangle(row.Right - 38, row.Y + (row.Height - 26) / 2, 26, 26);
                using (SolidBrush brush = new SolidBrush(CheckFormKit.Accent)) g.FillEllipse(brush, b);
                TextRenderer.DrawText(g, clsDigits.Convert((i + 1).ToString()), CheckFormKit.Bold(9f), b, Color.White, TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                // WordBreak lets a long step wrap inside its 42‑pixel‑high row instead of being
                // cut off.
                TextRenderer.DrawText(g, steps[i], CheckFormKit.Regular(9f), new Rectangle(row.X + 12, row.Y, row.Width - 58, row.Height), CheckFormKit.Ink, TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                y += rowH;
            }
        }

        // فقط کاربر اصلی این فرم را باز می‌کند؛ هاست روشن می‌شود و وضعیت هر ۲ ثانیه تازه می‌شود.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The check runs before the host starts and before the timer starts, so a refused user
            // leaves nothing running; Close then ends the form.
            if (!clsAccess.IsMainUser(clsPublic.shortUserID)) { AppMessageBox.Show("مدیریت اپ موبایل فقط برای کاربر اصلی مجاز است."); Close(); return; }
            // Reload comes after Start so the first RefreshStatus already shows the host state;
            // the timer then keeps that state current.
            clsMobileHost.Start(); Reload(); timer.Start();
            // Billing is only requested here; its result appears on later ticks through
            // RefreshBilling, which reads clsMobileBilling.Current and LastError.
            clsMobileBilling.RefreshAsync(null);
        }

        // وضعیت اشتراک گوشی‌ها را دوباره از سرور می‌پرسد.
        private void BuyCredit()
        {
            // Buys nothing: it posts a note and asks the server for billing state again. The new
            // state shows up on the next timer tick.
            lblMessage.Text = "وضعیت گوشی‌ها از سرور دفتریار پرسیده شد؛ گوشی تازه را شرکت فعال می‌کند (برای فعال‌سازی تماس بگیرید).";
            clsMobileBilling.RefreshAsync(null);
        }

        /// <summary>
        /// Stopping the timer first means no tick can reach RefreshStatus on controls that are
        /// being disposed.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e) { timer.Stop(); timer.Dispose(); base.OnFormClosed(e); }

        // فهرست گوشی‌های این دفتر را می‌خواند و نمایش می‌دهد.
        private void Reload()
        {
            // The list is replaced before the rows are rebuilt, so any SelectionChanged fired by
            // Clear reads the new list; Selected's bounds check covers the rows that are not there
            // yet.
            devices = clsMobileDevices.ForCurrentBook();
            grid.Rows.Clear();
            foreach (MobileDevice d in devices)
            {
                // A LastUserId of zero or less means nobody has logged in yet. Otherwise the cell
                // shows the name, then the login age when known, then a note when that user may no
                // longer use the app.
                string user = d.LastUserId > 0
                    ? d.LastUserName + (d.LastLogin.HasValue ? " — " + Ago(d.LastLogin.Value) : "") + (clsAccess.CanUseMobile(d.LastUserId) ? "" : " (اپ موبایل غیرفعال)")
                    : "هنوز وارد نشده";
                // Cells are added in column order: name, access, user, last seen, created. The
                // access and last-seen cells are rewritten on every tick by RefreshBilling and
                // RefreshStatus.
                grid.Rows.Add(d.Name, clsMobileBilling.Enforced ? clsMobileBilling.SubText(clsMobileBilling.SubOf(d.Id)) : "بدون محدودیت (نسخه آزمایشی)",
                    user, d.LastSeen.HasValue ? Ago(d.LastSeen.Value) : "هنوز وصل نشده",
                    d.CreatedAt.ToString("yyyy/MM/dd"));
            }
            // The grid with its legend and the empty-state panel are shown in turn, depending on
            // whether any device exists.
            grid.Visible = devices.Count > 0;
            empty.Visible = devices.Count == 0;
            legend.Visible = devices.Count > 0;
            lblCount.Text = devices.Count == 0 ? "" : clsDigits.Convert(devices.Count.ToString()) + " گوشی";
            // UpdateButtons must run after the rows are rebuilt; RefreshStatus then fills tiles,
            // ages and access chips for the new list.
            UpdateButtons();
            RefreshStatus();
        }

        private void UpdateButtons()
        {
            // QR, history and remove all need a selected device; pair and users stay enabled.
            bool hasRow = devices.Count > 0 && Selected() != null;
            btnQr.Enabled = btnUser.Enabled = btnRemove.Enabled = hasRow;
        }

        /// <summary>
        /// Rounds down into buckets. Under 90 seconds shows "just now"; 90 seconds is already
        /// floored to 1 minute; 150 minutes gives 2 hours; 50 hours gives 2 days. The numbers are
        /// written without the digit conversion used elsewhere.
        /// </summary>
        private static string Ago(DateTime when)
        {
            TimeSpan span = DateTime.Now - when;
            if (span.TotalSeconds < 90) return "همین حالا";
            if (span.TotalMinutes < 60) return Math.Floor(span.TotalMinutes) + " دقیقه پیش";
            if (span.TotalHours < 24) return Math.Floor(span.TotalHours) + " ساعت پیش";
            return Math.Floor(span.TotalDays) + " روز پیش";
        }

        // وضعیت هاست، همگام‌سازی و کاشی‌ها را تازه می‌کند.
        private void RefreshStatus()
        {
            // A null state counts as "off". Any value other than online, error or standby takes
            // the off wording, and standby shares off's Muted colour.
            string state = clsMobileHost.State ?? "off";
            Color color = state == "online" ? CheckFormKit.Success : state == "error" ? CheckFormKit.Danger : CheckFormKit.Muted;
            string word = state == "online" ? "آماده" : state == "error" ? "خطا" : state == "standby" ? "در کنار" : "خاموش";
            string reason = clsMobileHost.StateMessage ?? "";
            // When there is no state message, non-online states get the default off explanation;
            // the online status text never uses `reason`.
            if (reason.Length == 0 && state != "online") reason = "خاموش — با جفت‌سازی اولین گوشی روشن می‌شود";
            lblStatus.Text = state == "online" ? "آماده — ارتباط مستقیم؛ اگر مستقیم نشد، از راه واسط رمزشده‌ی سرور (سرور محتوا را نمی‌خواند و نگه نمی‌دارد)" : reason;
            bool background = clsAiAgent.MobileWanted;
            btnBackground.Text = background ? "خاموش کردن ادامه با بسته بودن برنامه" : "ادامه با بسته بودن برنامه";
            lblStatus.ForeColor = color;
            string internet = clsMobileHost.InternetNote ?? "";
            List<string> candidates = clsMobileHost.Candidates ?? new List<string>();
            // The addresses are only listed while online: the internet note on its own line, then
            // the candidates joined by separators.
            lblNet.Text = state == "online" ? ((internet.Length > 0 ? internet + System.Environment.NewLine : "") + string.Join("  ،  ", candidates)) : "—";
            lblNet.ForeColor = CheckFormKit.Muted;
            bool feedOn = false;
            // If reading the feed state throws, it is shown as off so the two-second refresh keeps
            // going.
            try { feedOn = clsMobileStore.IsEnabled(); } catch (Exception) { }
            lblFeed.Text = feedOn ? "روشن" : "خاموش (با جفت‌سازی اولین گوشی خودکار روشن می‌شود)";
            lblFeed.ForeColor = feedOn ? CheckFormKit.Success : CheckFormKit.Muted;
            btnFeed.Text = feedOn ? "خاموش کردن همگام‌سازی" : "روشن کردن همگام‌سازی";
            pill.Set(state == "online" ? "آماده" : state == "error" ? "خطا در ارتباط" : state == "standby" ? "سرویس پس‌زمینه" : "ارتباط خاموش", color);
            lblTile1.Text = clsDigits.Convert(devices.Count.ToString());
            lblTile1Note.Text = devices.Count == 0 ? "هنوز جفت‌سازی نشده" : "فقط به همین دفتر وصل‌اند";
            lblTile2.Text = word; lblTile2.ForeColor = color;
            lblTile2Note.Text = state == "online" ? (clsMobileHost.RelayActive ? "مستقیم + واسط رمزشده" : "مستقیم") : reason;
            lblTile3.Text = feedOn ? "روشن" : "خاموش";
            lblTile3.ForeColor = feedOn ? CheckFormKit.Success : CheckFormKit.Muted;
            lblTile3Note.Text = feedOn ? "تغییرات به گوشی‌ها می‌رسد" : "فرمان گوشی‌ها پذیرفته نمی‌شود";
            // Rewritten on every tick so the "minutes ago" text advances without a Reload. The
            // loop stops at the shorter of the list and the rows.
            for (int i = 0; i < devices.Count && i < grid.Rows.Count; i++)
                grid.Rows[i].Cells["clmSeen"].Value = devices[i].LastSeen.HasValue ? Ago(devices[i].LastSeen.Value) : "هنوز وصل نشده";
            RefreshBilling();
            // Repaints the grid because dot and chip colours depend on the current time and
            // billing state, even when no cell value changed.
            grid.Invalidate();
        }

        /// <summary>
        /// Has four outcomes: no enforcement, no status yet, license refused, or per-device counts.
        /// The first three return early, after resetting the labels they do not use.
        /// </summary>
        private void RefreshBilling()
        {
            if (!clsMobileBilling.Enforced)
            {
                lblBillLicense.Text = "نسخه‌ی آزمایشی (Debug): اپ موبایل بدون محدودیت و بدون اشتراک کار می‌کند.";
                lblBillLicense.ForeColor = CheckFormKit.Muted;
                lblBillCredit.Text = lblBillToday.Text = "—"; lblBillCredit.ForeColor = lblBillToday.ForeColor = CheckFormKit.Muted;
                btnBuy.Enabled = false;
                lblTile4.Text = "آزمایشی"; lblTile4.ForeColor = CheckFormKit.Muted; lblTile4Note.Text = "بدون محدودیت";
                return;
            }
            btnBuy.Enabled = true;
            MobileBillingStatus s = clsMobileBilling.Current;
            string err = clsMobileBilling.LastError ?? "";
            lblBillLicense.Text = "فعال — هر گوشی یک بار پرداخت و توسط شرکت فعال می‌شود؛ گوشی فعال‌نشده دسترسی ندارد";
            lblBillLicense.ForeColor = CheckFormKit.Success;
            // ستون دسترسی ردیف‌های گوشی هر ۲ ثانیه با وضعیت تازه تکمیل می‌شود.
            for (int i = 0; i < devices.Count && i < grid.Rows.Count; i++)
                grid.Rows[i].Cells["clmSub"].Value = clsMobileBilling.SubText(clsMobileBilling.SubOf(devices[i].Id));
            if (s == null)
            {
                lblBillCredit.Text = "—"; lblBillCredit.ForeColor = CheckFormKit.Muted;
                // While the status is missing, a non-empty LastError is shown in Danger; otherwise
                // the text says the status is still being read.
                lblBillToday.Text = err.Length > 0 ? "اشتراک‌ها از سرور خوانده نشد: " + err : "در حال خواندن اشتراک گوشی‌ها از سرور لایسنس…";
                lblBillToday.ForeColor = err.Length > 0 ? CheckFormKit.Danger : CheckFormKit.Muted;
                lblTile4.Text = "…"; lblTile4.ForeColor = CheckFormKit.Muted;
                lblTile4Note.Text = err.Length > 0 ? "خواندن از سرور ناموفق بود" : "در حال خواندن از سرور";
                return;
            }
            // An unlicensed status, or code "blocked" or "refused", shows the server's message
            // when present and otherwise a fixed explanation.
            if (!s.Licensed || s.Code == "blocked" || s.Code == "refused")
            {
                lblBillLicense.Text = s.Message.Length > 0 ? s.Message : "اپ موبایل در لایسنس این سیستم فعال نیست؛ برای فعال شدن با پشتیبانی دفتریار تماس بگیرید تا کلید فعال‌سازی تازه با تیک اپ موبایل صادر شود.";
                lblBillLicense.ForeColor = CheckFormKit.Danger;
                lblBillCredit.Text = lblBillToday.Text = "—"; lblBillCredit.ForeColor = lblBillToday.ForeColor = CheckFormKit.Muted;
                lblTile4.Text = "غیرفعال"; lblTile4.ForeColor = CheckFormKit.Danger; lblTile4Note.Text = "لایسنس اپ موبایل فعال نیست";
                return;
            }
            int active = 0, soon = 0, notStarted = 0;
            foreach (MobileDevice d in devices)
            {
                MobileDeviceSub sub = clsMobileBilling.SubOf(d.Id);
                // A device counts as not activated when it has no subscription, an empty Until, or
                // a negative DaysLeft; every other device counts as active. For example, with
                // three devices of which one has no subscription, the card shows "2 of 3 — 1 not
                // activated" in Danger.
                if (sub == null || sub.Until.Length == 0 || clsMobileBilling.DaysLeft(sub.Until) < 0) notStarted++;
                else active++;
            }
            lblBillCredit.Text = clsDigits.Convert(active.ToString()) + " از " + clsDigits.Convert(devices.Count.ToString())
                + (notStarted > 0 ? " — " + clsDigits.Convert(notStarted.ToString()) + " گوشی فعال نشده (دسترسی ندارد)" : "");
            lblBillCredit.ForeColor = notStarted > 0 ? CheckFormKit.Danger : CheckFormKit.Ink;
            string hint = notStarted > 0 ? "برای فعال‌سازی گوشی‌های تازه با شرکت (پشتیبانی دفتریار) تماس بگیرید؛ بعد از فعال‌سازی «به‌روزرسانی وضعیت گوشی‌ها» را بزنید." : "";
            // The trial note is added only when the status reports trial days and at least one
            // device exists; a server error is then appended after the other hints.
            if (s.TrialDays > 0 && devices.Count > 0) hint += (hint.Length > 0 ? " " : "") + "گوشی تازه " + clsDigits.Convert(s.TrialDays.ToString()) + " روز آزمایشی رایگان دارد.";
            if (err.Length > 0) hint += (hint.Length > 0 ? " — " : "") + "ارتباط با سرور ناموفق بود (از آخرین وضعیت استفاده می‌شود): " + err;
            lblBillToday.Text = hint.Length > 0 ? hint : "—";
            lblBillToday.ForeColor = soon > 0 || err.Length > 0 ? CheckFormKit.Danger : CheckFormKit.Muted;
            // The tile shows "—" for no devices and "active of total" otherwise. Its colour goes
            // to Danger first, then Amber, then Muted for zero devices, then Success.
            lblTile4.Text = devices.Count == 0 ? "—" : clsDigits.Convert(active.ToString()) + " از " + clsDigits.Convert(devices.Count.ToString());
            lblTile4.ForeColor = notStarted > 0 ? CheckFormKit.Danger : soon > 0 ? Amber : devices.Count == 0 ? CheckFormKit.Muted : CheckFormKit.Success;
            lblTile4Note.Text = devices.Count == 0 ? "هنوز گوشی‌ای جفت نشده"
                : notStarted > 0 ? clsDigits.Convert(notStarted.ToString()) + " گوشی منتظر فعال‌سازی شرکت"
                : soon > 0 ? clsDigits.Convert(soon.ToString()) + " گوشی در هفته‌ی آینده تمام می‌شود" : "همه فعال‌اند";
        }

        private MobileDevice Selected()
        {
            // Returns null when there is no current row or its index falls outside `devices`, such
            // as while Reload is rebuilding the rows.
            return grid.CurrentRow == null || grid.CurrentRow.Index < 0 || grid.CurrentRow.Index >= devices.Count ? null : devices[grid.CurrentRow.Index];
        }

        // روشن یا خاموش‌کردن همگام‌سازی این دفتر از داشبورد: خاموش عمومی است و گوشی‌ها هم منتظر می‌مانند.
        private void ToggleFeed()
        {
            try
            {
                // Only turning sync off asks for confirmation; turning it on goes straight to
                // EnableFeed.
                if (clsMobileStore.IsEnabled())
                {
                    if (AppMessageBox.Show("همگام‌سازی خاموش شود؟ گوشی‌ها تا روشن شدن دوباره تغییرات تازه را نمی‌گیرند و فرمانشان پذیرفته نمی‌شود.",
                        "اپ موبایل", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;
                    clsMobileStore.Disable();
                }
                else EnableFeed();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "روشن یا خاموش کردن همگام‌سازی موبایل"); AppMessageBox.Show("انجام نشد: " + ex.Message); }
            // Runs on every path, including a cancelled prompt or a caught error, so the labels
            // always show the real feed state.
            RefreshStatus();
        }

        // روشن یا خاموش‌کردن سرویس پس‌زمینه‌ی اپ موبایل.
        private void ToggleBackground()
        {
            try
            {
                // Flips the current setting. The button caption follows on the RefreshStatus call
                // below, which reads MobileWanted again.
                bool wanted = !clsAiAgent.MobileWanted;
                clsAiAgent.ConfigureMobile(wanted);
                lblMessage.Text = wanted ? "سرویس پس‌زمینه روشن شد: با بسته بودن برنامه هم گوشی‌ها همگام می‌شوند و دستیار هوشمند گوشی جواب می‌دهد (کامپیوتر باید روشن باشد). تا یک دقیقه‌ی دیگر شروع می‌شود." : "سرویس پس‌زمینه‌ی اپ موبایل خاموش شد؛ گوشی‌ها فقط وقتی برنامه باز است سرویس می‌گیرند.";
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "روشن یا خاموش کردن سرویس پس‌زمینه‌ی اپ موبایل"); AppMessageBox.Show("انجام نشد: " + ex.Message); }
            RefreshStatus();
        }

        /// <summary>
        /// Shared by ToggleFeed and Pair; any exception from Enable reaches the caller's catch
        /// block.
        /// </summary>
        private static void EnableFeed()
        {
            Cursor.Current = Cursors.WaitCursor;
            clsMobileStore.Enable();
        }

        private void Pair()
        {
            // Pairing first makes sure sync is on. A declined prompt or a failed enable returns
            // before the pairing dialog opens.
            if (!clsMobileStore.IsEnabled())
            {
                // جفت‌سازی بدون همگام‌سازی معنا ندارد: گوشی وصل می‌شود اما داده‌ای نمی‌گیرد.
                if (AppMessageBox.Show("برای ارتباط با گوشی، همگام‌سازی این دفتر باید روشن شود. روشن شود؟",
                    "اپ موبایل", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;
                try { EnableFeed(); } catch (Exception ex) { clsErrorLog.Write(ex, "روشن کردن همگام‌سازی موبایل"); AppMessageBox.Show("روشن نشد: " + ex.Message); return; }
            }
            using (frmMobilePair dlg = new frmMobilePair()) dlg.ShowDialog(this);
            // Runs after the dialog closes however it was closed, then Reload picks up any newly
            // paired device.
            clsAiAgent.EnsureMobileDefault();
            Reload();
        }

        private void ShowHistory()
        {
            // Opens the general audit-log dialog modally; the selected device is not passed to it.
            using (frmAuditLog dlg = new frmAuditLog()) dlg.ShowDialog(this);
        }

        // QR همان گوشی انتخاب‌شده را دوباره نشان می‌دهد و در سابقه ثبت می‌کند.
        private void ReShowQr()
        {
            MobileDevice d = Selected();
            if (d == null) return;
            // The audit entry is written before the dialog opens, so it is recorded even if the
            // dialog is closed at once.
            clsAuditLog.Write("اصلاح", "اپ موبایل", d.Id, "QR گوشی «" + d.Name + "» دوباره نمایش داده شد");
            using (frmMobilePair dlg = new frmMobilePair(d)) dlg.ShowDialog(this);
        }

        private void RemoveDevice()
        {
            MobileDevice d = Selected();
            if (d == null) return;
            // Nothing is changed until the user confirms with Yes.
            if (AppMessageBox.Show("گوشی «" + d.Name + "» قطع شود؟ این گوشی دیگر به این دفتر وصل نمی‌شود و برای وصل شدن دوباره باید QR جدید بگیرد. ثبت‌هایی که از قبل به دسکتاپ رسیده‌اند می‌مانند.",
                "اپ موبایل", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.Yes) return;
            // Steps run in order: remove locally, release on the server, tell the host the device
            // set changed, write the audit entry, then Reload so the grid and tiles drop the
            // device.
            clsMobileDevices.Remove(d.Id);
            clsMobileAuth.ReleaseOnServer(d.Id);
            clsMobileHost.DevicesChanged();
            clsAuditLog.Write("حذف", "اپ موبایل", d.Id, "گوشی «" + d.Name + "» قطع شد");
            Reload();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled at form level before the focused control sees the key, so F2 pairs and Esc
            // closes even from inside the grid; returning true consumes the key.
            if (keyData == Keys.F2) { Pair(); return true; }
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
