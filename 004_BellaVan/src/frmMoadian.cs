/*
 * Lists the invoices of a date range in a grid and sends, inquires, cancels and refreshes them
 * against the tax system through clsMoadian. The last loaded list lives in `rows`, and ticked rows
 * are kept by key in `selected`. LoadRows fetches, Filtered narrows by the status combo and the
 * search box, Fill rebuilds the grid, and UpdateTiles recounts the four stat tiles. Every network
 * action goes through Run, which sets `busy`, does the work on a background task and reloads the
 * rows before passing the outcome to a report method. While `busy` is set, reloads, the other
 * actions and closing the form are refused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using BellaVan.Classes;
using BellaVan.Classes.Moadian;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// سامانه مودیان / صورتحساب الکترونیکی
    /// </summary>
    public class frmMoadian : frmJaltelin
    {
        /// <summary>
        /// Each of these colours paints one tile's stripe and value, and StateColor reuses them for
        /// the text of the state column.
        /// </summary>
        private static readonly Color OkInk = Color.FromArgb(21, 128, 61);
        private static readonly Color WaitInk = Color.FromArgb(180, 83, 9);
        private static readonly Color BadInk = Color.FromArgb(185, 28, 28);
        private static readonly Color Violet = Color.FromArgb(124, 58, 237);
        /// <summary>
        /// Order matters: the selected index is what Filtered switches on, with 0 for all and 5 for
        /// changed-or-deleted.
        /// </summary>
        private static readonly string[] FilterNames = { "همه", "نیاز به ارسال", "در انتظار نتیجه", "تأیید شده", "رد شده",
            "ویرایش یا حذف پس از تأیید" };

        private MaskedTextBox mskFrom, mskTo;
        private Button btnShow;
        private ComboBox cmbFilter;
        private TextBox txtSearch;
        private SettingsCard cardFilter;
        private Label lblTodo, lblPending, lblAccepted, lblRejected, lblTodoNote, lblPendingNote, lblAcceptedNote, lblRejectedNote;
        private Label lblCount, lblMessage;
        private DataGridView grid;
        private Button btnSend, btnInquire, btnDetails, btnSettings;
        private ContextMenuStrip menu;
        private ToolStripMenuItem mnuDetails, mnuCancel, mnuCopyTaxId, mnuSelectTodo, mnuClearSelection, mnuCarpoosheh, mnuPayment;
        /// <summary>
        /// `placed` makes the field layout in OnLoad run once. `busy` is true while Run is working,
        /// and it blocks reloads, actions, the settings dialog and closing.
        /// </summary>
        private bool placed, busy;
        /// <summary>
        /// Holds the full, unfiltered result of the last load. The tiles and SendSelected read this
        /// list, not the grid.
        /// </summary>
        private List<clsMoadian.PanelRow> rows = new List<clsMoadian.PanelRow>();
        /// <summary>
        /// Holds PanelRow.Key values rather than grid indices, so ticks survive Fill, filter
        /// changes and reloads. LoadRows drops keys that no longer exist.
        /// </summary>
        private readonly HashSet<string> selected = new HashSet<string>();

        public frmMoadian()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "سامانه مودیان";
            var area = Screen.PrimaryScreen.WorkingArea;
            // Caps the size to the screen's working area. For example, a 1366×728 working area
            // gives min(1400, 1346) × min(860, 688) = 1346×688.
            ClientSize = new Size(Math.Min(1400, area.Width - 20), Math.Min(860, area.Height - 40));
            MinimumSize = new Size(1100, 640);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Builds the filter card, the four stat tiles, the grid card, the footer buttons and the
        /// banner, and wires every keyboard and mouse handler.
        /// </summary>
        private void BuildLayout()
        {
            var accent = CheckFormKit.Teal;

            // Both date boxes start with only "13". OnLoad later fills in the real range with
            // clsDateInput.SetReportRange.
            mskFrom = new MaskedTextBox { Masked = Mask.Date, Text = "13" };
            mskTo = new MaskedTextBox { Masked = Mask.Date, Text = "13" };
            btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            btnShow.Click += (s, e) => LoadRows();

            cmbFilter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbFilter.Items.AddRange(FilterNames);
            cmbFilter.SelectedIndex = 0;
            // Changing the filter or the search text only re-renders from `rows` in memory;
            // nothing is reloaded.
            cmbFilter.SelectedIndexChanged += (s, e) => Fill();

            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 60 };
            txtSearch.TextChanged += (s, e) => Fill();
            // پایین از کادر جستجو، ردیف اول را برمی‌دارد.
            txtSearch.KeyDown += (s, e) =>
            {
                // Down moves into the grid only when it has rows. The grid's Up handler on the
                // first row sends focus back here.
                if (e.KeyCode == Keys.Down && grid.RowCount > 0)
                {
                    e.Handled = true;
                    grid.Focus();
                }
            };

            cardFilter = CheckFormKit.FieldCard("بازه فاکتورها", accent);
            var stats = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 4,
                RowCount = 1,
                Margin = new Padding(0, 4, 0, 4)
            };
            for (int i = 0; i < 4; i++) stats.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            stats.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            // Tile returns the panel and hands back its value and note labels, which UpdateTiles
            // later rewrites.
            stats.Controls.Add(Tile("نیاز به ارسال", Violet, out lblTodo, out lblTodoNote), 0, 0);
            stats.Controls.Add(Tile("در انتظار نتیجه", WaitInk, out lblPending, out lblPendingNote), 1, 0);
            stats.Controls.Add(Tile("تأیید شده", OkInk, out lblAccepted, out lblAcceptedNote), 2, 0);
            stats.Controls.Add(Tile("رد شده", BadInk, out lblRejected, out lblRejectedNote), 3, 0);

            lblCount = new Label();
            var card = CheckFormKit.Card("صورتحساب\u200Cها", lblCount, accent);
            grid = CheckFormKit.Grid();
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            grid.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(249, 250, 252);

            // The check box column must stay at index 0. Fill, Toggle and the click handlers all
            // address it by that index, and Fill sets its value from `selected`.
            var pick = new DataGridViewCheckBoxColumn
            {
                Name = "clmPick",
                HeaderText = "",
                Width = 34,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            grid.Columns.Add(pick);
            // The column order below must match the argument order of grid.Rows.Add in Fill.
            CheckFormKit.AddColumn(grid, "clmIndex", "ردیف", 48);
            CheckFormKit.AddColumn(grid, "clmDate", "تاریخ", 88);
            CheckFormKit.AddColumn(grid, "clmNumber", "شماره", 70);
            CheckFormKit.AddColumn(grid, "clmType", "نوع", 112);
            var buyer = CheckFormKit.AddColumn(grid, "clmBuyer", "خریدار", 180);
            buyer.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            buyer.MinimumWidth = 120;
            CheckFormKit.AddColumn(grid, "clmBuyerCode", "شناسه خریدار", 110);
            CheckFormKit.AddColumn(grid, "clmTotal", "مبلغ فاکتور", 110);
            CheckFormKit.AddColumn(grid, "clmState", "وضعیت", 150).DefaultCellStyle.Font = CheckFormKit.Bold(8.25F);
            CheckFormKit.AddColumn(grid, "clmCarpoosheh", "وضعیت در کارپوشه", 150);
            CheckFormKit.AddColumn(grid, "clmNext", "اقدام لازم", 110);
            CheckFormKit.AddColumn(grid, "clmTaxId", "شماره منحصربه\u200Cفرد مالیاتی", 180);
            CheckFormKit.AddColumn(grid, "clmMessage", "پیام سامانه / هشدار", 210).DefaultCellStyle.WrapMode =
                DataGridViewTriState.True;

            // تیک‌زدن با کلیک روی خانه انتخاب؛ Space و Enter هم کار می‌کنند.
            grid.CellMouseClick += (s, e) =>
            {
                // Only a left click on the check box column toggles a row, so clicks elsewhere
                // just move the current cell.
                if (e.Button == MouseButtons.Left && e.RowIndex >= 0 && e.ColumnIndex == 0)
                    Toggle(e.RowIndex);
            };
            // Double-clicking the check box column is excluded so fast ticking does not open the
            // details dialog.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex > 0) ShowDetails(); };
            grid.KeyDown += (s, e) =>
            {
                // Space ticks the current row and then moves down one row to column 1, which is
                // off the check box column. On the last row it stays put.
                if (e.KeyCode == Keys.Space && grid.CurrentCell != null)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    Toggle(grid.CurrentCell.RowIndex);
                    if (grid.CurrentCell.RowIndex < grid.RowCount - 1)
                        grid.CurrentCell = grid.Rows[grid.CurrentCell.RowIndex + 1].Cells[1];
                }
                else if (e.KeyCode == Keys.Return)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    ShowDetails();
                }
                else if (e.KeyCode == Keys.Up && grid.CurrentCell != null && grid.CurrentCell.RowIndex == 0)
                {
                    e.Handled = true;
                    FocusField(txtSearch);
                }
            };
            grid.CellMouseDown += (s, e) =>
            {
                // کلیک راست روی یک ردیف، ردیف را هم جاری می‌کند (منوی راست‌کلیک روی همان ردیف).
                if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
                    grid.CurrentCell = grid.Rows[e.RowIndex].Cells[Math.Max(1, e.ColumnIndex)];
            };

            // The menu must exist before it is assigned to the grid.
            BuildMenu();
            grid.ContextMenuStrip = menu;
            CheckFormKit.CardBody(card).Controls.Add(grid);

            var layout = CheckFormKit.Root(128, 98, 0);
            layout.Controls.Add(cardFilter, 0, 0);
            layout.Controls.Add(stats, 0, 1);
            layout.Controls.Add(card, 0, 2);

            lblMessage = new Label();
            btnSend = CheckFormKit.NewButton("ارسال به سامانه" + Environment.NewLine + "(F3)", true);
            btnSend.Name = "btnSendMoadian";
            btnSend.Width = 140;
            btnSend.Click += (s, e) => SendSelected();
            btnInquire = CheckFormKit.NewButton("استعلام نتیجه" + Environment.NewLine + "(F6)", false);
            btnInquire.Name = "btnInquireMoadian";
            btnInquire.Width = 130;
            btnInquire.Click += (s, e) => InquireAll();
            btnDetails = CheckFormKit.NewButton("جزئیات و پیش\u200Cنمایش" + Environment.NewLine + "(F4)", false);
            btnDetails.Name = "btnDetailsMoadian";
            btnDetails.Width = 150;
            btnDetails.Click += (s, e) => ShowDetails();
            btnSettings = CheckFormKit.NewButton("تنظیمات" + Environment.NewLine + "(F2)", false);
            btnSettings.Name = "btnSettingsMoadian";
            btnSettings.Width = 120;
            btnSettings.Click += (s, e) => OpenSettings();
            var exit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            exit.Name = "btnExitMoadian";
            exit.Width = 110;
            exit.Click += (s, e) => Close();

            Controls.Add(layout);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnSend, btnInquire, btnDetails, btnSettings, exit));
            Controls.Add(CheckFormKit.Banner("سامانه مودیان",
                "ارسال صورتحساب فروش و برگشت از فروش به سازمان امور مالیاتی   •   " +
                "Space یا کلیک: انتخاب ردیف   •   F3 ارسال انتخاب\u200Cشده\u200Cها   •   F6 استعلام   •   F7 وضعیت در کارپوشه   •   Enter جزئیات",
                '\uE8A5'.ToString(), accent));
        }

        /// <summary>
        /// Draws a hairline border plus a 4-pixel stripe in the tile colour at the right edge,
        /// which suits the right-to-left layout. The paint depends on size, so Resize invalidates
        /// the tile.
        /// </summary>
        private static Panel Tile(string title, Color color, out Label value, out Label note)
        {
            var tile = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(4, 4, 4, 4),
                Padding = new Padding(10, 8, 18, 6)
            };
            tile.Paint += (s, e) =>
            {
                using (var pen = new Pen(CheckFormKit.Hairline)) e.Graphics.DrawRectangle(pen, 0, 0, tile.Width - 1, tile.Height - 1);
                using (var brush = new SolidBrush(color)) e.Graphics.FillRectangle(brush, tile.Width - 5, 0, 4, tile.Height);
            };
            tile.Resize += (s, e) => tile.Invalidate();
            var titleLabel = TileLabel(title, CheckFormKit.Regular(8.75F), CheckFormKit.Muted, 20);
            value = TileLabel("-", CheckFormKit.Bold(14F), color, 34);
            note = TileLabel("", CheckFormKit.Regular(8.25F), CheckFormKit.Muted, 20);
            // Top-docked controls stack by the reverse of their add order, so adding note, value,
            // then title shows title at the top, then value, then note.
            tile.Controls.Add(note);
            tile.Controls.Add(value);
            tile.Controls.Add(titleLabel);
            return tile;
        }

        /// <summary>
        /// Fixed-height, non-autosizing labels with ellipsis, so long text cannot push the tile's
        /// rows apart.
        /// </summary>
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

        private void BuildMenu()
        {
            menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5F) };
            mnuDetails = new ToolStripMenuItem("جزئیات، پیش\u200Cنمایش و سابقه ارسال", null, (s, e) => ShowDetails())
            { ShortcutKeyDisplayString = "Enter" };
            mnuCancel = new ToolStripMenuItem("ابطال صورتحساب در سامانه", null, (s, e) => CancelCurrent());
            mnuCarpoosheh = new ToolStripMenuItem("وضعیت در کارپوشه (تأیید یا رد خریدار)", null,
                                                  (s, e) => RefreshCarpoosheh()) { ShortcutKeyDisplayString = "F7" };
            mnuPayment = new ToolStripMenuItem("ثبت پرداخت فاکتور نسیه...", null, (s, e) => RegisterPayment());
            mnuCopyTaxId = new ToolStripMenuItem("کپی شماره منحصربه\u200Cفرد مالیاتی", null, (s, e) => CopyTaxId());
            mnuSelectTodo = new ToolStripMenuItem("انتخاب همه ردیف\u200Cهای نیازمند ارسال", null, (s, e) => SelectTodo())
            { ShortcutKeyDisplayString = "Ctrl+A" };
            mnuClearSelection = new ToolStripMenuItem("برداشتن همه انتخاب\u200Cها", null, (s, e) =>
            {
                selected.Clear();
                Fill();
            });
            menu.Items.AddRange(new ToolStripItem[]
            {
                mnuDetails,
                mnuCopyTaxId,
                new ToolStripSeparator(),
                mnuCarpoosheh,
                mnuPayment,
                mnuCancel,
                new ToolStripSeparator(),
                mnuSelectTodo,
                mnuClearSelection
            });
            // Enable states are recomputed every time the menu opens, from the current row and
            // `busy`. Details stays available even while busy.
            menu.Opening += (s, e) =>
            {
                var row = CurrentRow();
                mnuDetails.Enabled = row != null;
                mnuCarpoosheh.Enabled = !busy;
                // Payment is offered only for accepted rows whose last successful submission has a
                // subject other than 3, the value CancelCurrent sends.
                mnuPayment.Enabled = !busy && row != null && row.State == clsMoadian.State.Accepted
                    && row.LastSuccess != null && row.LastSuccess.Subject != 3;
                mnuCopyTaxId.Enabled = row != null && row.Last != null && !string.IsNullOrEmpty(row.Last.TaxID);
                // Cancel needs a successful submission whose subject is not 3, on a row that is
                // neither pending nor already cancelled.
                mnuCancel.Enabled = !busy && row != null && row.LastSuccess != null
                                    && row.LastSuccess.Subject != 3
                                    && row.State != clsMoadian.State.Pending
                                    && row.State != clsMoadian.State.Cancelled;
            };
        }

        /// <summary>
        /// Positions are computed right to left from the card's width. For a 1000-pixel card:
        /// from-date at 860, to-date at 728, button at 610, combo at 356, and the search box from x
        /// = 16 with width max(120, 348 − 16) = 332.
        /// </summary>
        private void PlaceFields()
        {
            var anchorRight = AnchorStyles.Top | AnchorStyles.Right;
            var anchorWide = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            int top = 44;
            int right = cardFilter.Width - 16 - 124;
            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, right, 124, top, anchorRight);
            right -= 132;
            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, right, 124, top, anchorRight);
            right -= 118;
            CheckFormKit.PlaceButton(cardFilter, btnShow, right, 110, top, anchorRight);
            right -= 254;
            CheckFormKit.PlaceField(cardFilter, "وضعیت", cmbFilter, right, 230, top, anchorRight);
            right -= 8;
            CheckFormKit.PlaceField(cardFilter, "جستجو (شماره، خریدار، شناسه، شماره مالیاتی)", txtSearch,
                                    16, Math.Max(120, right - 16), top, anchorWide);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Forces layout first, so cardFilter.Width is final before PlaceFields reads it.
                PerformLayout();
                PlaceFields();
                clsDateInput.SetReportRange(mskFrom, mskTo);
                placed = true;
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // This only warns; the rows still load. The send actions check settings more strictly
            // through EnsureSettings.
            if (!clsMoadian.LoadSettings().HasCredentials)
                ShowMessage("تنظیمات سامانه مودیان کامل نیست؛ با «تنظیمات (F2)» شناسه حافظه مالیاتی، کلید خصوصی و گواهی را ثبت کنید.", true);
            LoadRows();
            FocusField(mskFrom);
        }

        private void FocusField(Control c)
        {
            if (c != null && c.CanFocus)
            {
                c.Focus();
                var box = c as TextBox;
                if (box != null) box.SelectAll();
            }
        }

        /// <summary>
        /// Refuses to run while busy. That is why Run clears `busy` before calling it.
        /// </summary>
        private void LoadRows()
        {
            if (busy) return;
            var from = CheckReports.ParseDate(((Control)mskFrom).Text);
            var to = CheckReports.ParseDate(((Control)mskTo).Text);
            if (from == null || to == null)
            {
                ShowMessage("تاریخ شروع و پایان را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true);
                // Focus goes to whichever date failed to parse, starting with the start date.
                FocusField(from == null ? (Control)mskFrom : mskTo);
                return;
            }
            if (from.Value > to.Value)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ\u200Cتر است.", true);
                FocusField(mskFrom);
                return;
            }
            var cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                rows = clsMoadian.Load(from.Value, to.Value);
                // Drops ticks whose rows are no longer in the new range, so a send cannot pick up
                // keys that are not in `rows`.
                var keys = new HashSet<string>(rows.Select(r => r.Key));
                selected.RemoveWhere(k => !keys.Contains(k));
                Fill();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "سامانه مودیان: بارگذاری");
                // On failure the list is emptied, so the grid and tiles never show rows from the
                // previous load next to the error.
                rows = new List<clsMoadian.PanelRow>();
                Fill();
                ShowMessage("فهرست خوانده نشد: " + ex.Message, true);
            }
            finally { Cursor.Current = cursor; }
        }

        /// <summary>
        /// A row needs sending exactly when clsMoadian gives it a next subject. This drives the
        /// first tile, filter 1, SelectTodo and SendSelected.
        /// </summary>
        private static bool NeedsAction(clsMoadian.PanelRow r)
        {
            return r.NextSubject != null;
        }

        private IEnumerable<clsMoadian.PanelRow> Filtered()
        {
            IEnumerable<clsMoadian.PanelRow> list = rows;
            switch (cmbFilter.SelectedIndex)
            {
                case 1: list = list.Where(NeedsAction); break;
                case 2: list = list.Where(r => r.State == clsMoadian.State.Pending); break;
                case 3: list = list.Where(r => r.State == clsMoadian.State.Accepted); break;
                case 4: list = list.Where(r => r.State == clsMoadian.State.Rejected); break;
                case 5: list = list.Where(r => r.State == clsMoadian.State.Changed || r.State == clsMoadian.State.Deleted); break;
            }
            // The search text passes through clsSayad.Digits first. Buyer and buyer code match
            // case-sensitively, the tax ID ignores case, and nulls count as empty.
            string q = clsSayad.Digits(txtSearch.Text).Trim();
            if (q.Length > 0)
            {
                list = list.Where(r => r.DocumentNumber.ToString().Contains(q)
                                       || (r.Buyer ?? "").Contains(q)
                                       || (r.BuyerCode ?? "").Contains(q)
                                       || (r.Last != null && (r.Last.TaxID ?? "").IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0));
            }
            return list;
        }

        /// <summary>
        /// Rebuilds every grid row from Filtered, numbering from 1 in filtered order. Each row's
        /// Tag holds its PanelRow so the handlers can map back.
        /// </summary>
        private void Fill()
        {
            grid.SuspendLayout();
            grid.Rows.Clear();
            int i = 0;
            foreach (var r in Filtered())
            {
                var next = r.NextSubject;
                // Shows the errors if there are any. Otherwise it shows the warnings only when
                // Status is 2, and otherwise nothing. Only the first line reaches the grid.
                string message = r.Last == null ? "" : (r.Last.Errors ?? (r.Last.Status == 2 ? r.Last.Warnings : null) ?? "");
                int index = grid.Rows.Add(
                    selected.Contains(r.Key),
                    ++i,
                    r.InvoiceDate.ToShortDateString(),
                    r.DocumentNumber,
                    r.IsReturn ? "برگشت از فروش" : "فروش",
                    r.Buyer,
                    r.BuyerCode,
                    CheckFormKit.Money((long)r.Total),
                    clsMoadian.StateText(r.State),
                    r.LastSuccess != null ? clsMoadian.CarpoosheText(r.LastSuccess.InvoiceStatus, r.LastSuccess.Article6) : "",
                    next != null ? "ارسال " + clsMoadian.SubjectText((byte)next) : "",
                    r.Last != null ? r.Last.TaxID : "",
                    FirstLine(message));
                var row = grid.Rows[index];
                row.Tag = r;
                row.Cells["clmState"].Style.ForeColor = StateColor(r.State);
                if (r.Deleted) row.DefaultCellStyle.BackColor = CheckFormKit.WarnBack;
            }
            grid.ResumeLayout();
            // Clears the highlight that Rows.Add leaves, so no row looks chosen, since ticking is
            // separate from grid selection.
            grid.ClearSelection();
            UpdateTiles();
        }

        /// <summary>
        /// Cuts at the first line break and marks the cut. For example, "a\r\nb" becomes "a …".
        /// </summary>
        private static string FirstLine(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            int n = text.IndexOfAny(new[] { '\r', '\n' });
            return n < 0 ? text : text.Substring(0, n) + " …";
        }

        private static Color StateColor(clsMoadian.State s)
        {
            switch (s)
            {
                case clsMoadian.State.Accepted: return OkInk;
                case clsMoadian.State.Pending: return WaitInk;
                case clsMoadian.State.Rejected:
                // Rejected and Deleted share the same red.
                case clsMoadian.State.Deleted: return BadInk;
                case clsMoadian.State.Changed: return Violet;
                case clsMoadian.State.Cancelled: return CheckFormKit.Muted;
                default: return CheckFormKit.Ink;
            }
        }

        /// <summary>
        /// The tile counts cover every loaded row and ignore the filter and search. Only lblCount
        /// uses grid.RowCount, the filtered count.
        /// </summary>
        private void UpdateTiles()
        {
            var todo = rows.Where(NeedsAction).ToList();
            var pending = rows.Where(r => r.State == clsMoadian.State.Pending).ToList();
            var accepted = rows.Where(r => r.State == clsMoadian.State.Accepted).ToList();
            var rejected = rows.Where(r => r.State == clsMoadian.State.Rejected).ToList();
            lblTodo.Text = todo.Count.ToString("#,0").Convert();
            // The note counts rows needing action that are in the Changed or Deleted state.
            lblTodoNote.Text = ("اصلاحی/ابطال: " + todo.Count(r => r.State == clsMoadian.State.Changed || r.State == clsMoadian.State.Deleted).ToString("#,0")).Convert();
            lblPending.Text = pending.Count.ToString("#,0").Convert();
            lblPendingNote.Text = pending.Count > 0 ? "با «استعلام نتیجه» به\u200Cروز کنید" : "";
            lblAccepted.Text = accepted.Count.ToString("#,0").Convert();
            lblAcceptedNote.Text = ("فروش: " + accepted.Count(r => !r.IsReturn).ToString("#,0")
                                    + "   •   برگشت: " + accepted.Count(r => r.IsReturn).ToString("#,0")).Convert();
            lblRejected.Text = rejected.Count.ToString("#,0").Convert();
            lblRejectedNote.Text = rejected.Count > 0 ? "علت را در جزئیات ببینید و دوباره بفرستید" : "";
            int shown = grid.RowCount;
            lblCount.Text = (shown.ToString("#,0") + " صورتحساب"
                             + (selected.Count > 0 ? "   •   " + selected.Count.ToString("#,0") + " انتخاب شده" : "")).Convert();
        }

        /// <summary>
        /// Flips one row's tick in both `selected` and the check box cell without calling Fill, so
        /// the scroll position and current cell stay. Out-of-range indices and rows without a
        /// PanelRow tag are ignored.
        /// </summary>
        private void Toggle(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= grid.RowCount) return;
            var r = grid.Rows[rowIndex].Tag as clsMoadian.PanelRow;
            if (r == null) return;
            bool on = !selected.Contains(r.Key);
            if (on) selected.Add(r.Key); else selected.Remove(r.Key);
            grid.Rows[rowIndex].Cells[0].Value = on;
            UpdateTiles();
        }

        /// <summary>
        /// Adds only the rows that are both visible under the current filter and search and need
        /// action. Earlier ticks are kept.
        /// </summary>
        private void SelectTodo()
        {
            foreach (var r in Filtered().Where(NeedsAction)) selected.Add(r.Key);
            Fill();
        }

        private clsMoadian.PanelRow CurrentRow()
        {
            return grid.CurrentRow == null ? null : grid.CurrentRow.Tag as clsMoadian.PanelRow;
        }

        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = (text ?? "").Convert();
        }

        /// <summary>
        /// Clipboard failures are swallowed, so the user gets no message in that case.
        /// </summary>
        private void CopyTaxId()
        {
            var r = CurrentRow();
            if (r == null || r.Last == null || string.IsNullOrEmpty(r.Last.TaxID)) return;
            try
            {
                Clipboard.SetText(r.Last.TaxID);
                ShowMessage("شماره منحصربه\u200Cفرد مالیاتی کپی شد: " + r.Last.TaxID, false);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Requires both credentials and a non-empty economic code. It returns false even after
        /// opening settings, so the user has to start the action again.
        /// </summary>
        private bool EnsureSettings()
        {
            var settings = clsMoadian.LoadSettings();
            if (settings.HasCredentials && settings.EconomicCode.Length > 0) return true;
            if (AppMessageBox.Show("تنظیمات سامانه مودیان (شناسه حافظه مالیاتی، شماره اقتصادی، کلید خصوصی و گواهی) کامل نیست.\nاکنون تنظیمات باز شود؟",
                                   "سامانه مودیان", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                OpenSettings();
            return false;
        }

        private async void SendSelected()
        {
            if (busy || !EnsureSettings()) return;
            // Reads `rows`, not Filtered, so ticked rows hidden by the filter or search are still
            // included. If nothing is ticked, the current row is used.
            var chosen = rows.Where(r => selected.Contains(r.Key)).ToList();
            if (chosen.Count == 0)
            {
                var current = CurrentRow();
                if (current != null) chosen.Add(current);
            }
            var todo = chosen.Where(NeedsAction).ToList();
            if (todo.Count == 0)
            {
                ShowMessage(chosen.Count == 0 ? "ردیفی انتخاب نشده است (Space یا کلیک روی خانه انتخاب)." : "ردیف\u200Cهای انتخاب\u200Cشده ارسال لازم ندارند.", true);
                return;
            }
            // برای هر برگشت از فروش: شماره فاکتور فروشی که برگشت مربوط به آن است.
            var refs = new Dictionary<string, long>();
            foreach (var r in todo.Where(x => x.IsReturn && x.NextSubject == clsMoadian.Subject.Return))
            {
                long number;
                if (!AskReference(r, out number)) return;
                refs[r.Key] = number;
            }
            int corrections = todo.Count(r => r.NextSubject == clsMoadian.Subject.Correction);
            int cancels = todo.Count(r => r.NextSubject == clsMoadian.Subject.Cancel);
            if (AppMessageBox.Show(
                    (todo.Count.ToString("#,0") + " صورتحساب به سامانه مودیان فرستاده شود؟"
                     + (corrections > 0 ? "\n" + corrections.ToString("#,0") + " مورد اصلاحی است (فاکتور پس از تأیید ویرایش شده)." : "")
                     + (cancels > 0 ? "\n" + cancels.ToString("#,0") + " مورد ابطالی است (فاکتور پس از تأیید حذف شده)." : "")).Convert(),
                    "ارسال به سامانه مودیان", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Passes null as the subject argument, where CancelCurrent passes 3. Progress is
            // called from the worker thread.
            await Run(() => clsMoadian.Send(todo, refs, null, Progress), outcomes => Report(outcomes));
        }

        /// <summary>
        /// Pre-fills the prompt from RefDocumentNumber, or else from the document number of the
        /// invoice with ID ChangeFromInvoiceID and type 2. A failed lookup leaves the prompt empty.
        /// Returns false only when the prompt is cancelled (null).
        /// </summary>
        private bool AskReference(clsMoadian.PanelRow r, out long number)
        {
            number = 0;
            string suggestion = r.RefDocumentNumber == null ? "" : r.RefDocumentNumber.Value.ToString();
            if (suggestion.Length == 0 && r.ChangeFromInvoiceID > 0)
            {
                try
                {
                    long from = r.ChangeFromInvoiceID;
                    var src = Core.Db.Read(db => db.TblInvoices.FirstOrDefault(i => i.InvoiceID == from && i.InvoiceType == 2));
                    if (src != null) suggestion = src.DocumentNumber.ToString();
                }
                catch (Exception) { }
            }
            while (true)
            {
                string text = AppInputBox.Show(this, "برگشت از فروش " + r.DocumentNumber,
                    "شماره فاکتور فروشی که این برگشت مربوط به آن است را وارد کنید.\nدر سامانه مودیان برگشت به صورتحساب فروش ارجاع می\u200Cشود و اقلام باقی\u200Cمانده آن فرستاده می\u200Cشود.",
                    suggestion);
                if (text == null) return false;
                // Non-numeric input, zero or a negative number shows a warning and asks again.
                if (long.TryParse(clsSayad.Digits(text).Trim(), out number) && number > 0) return true;
                AppMessageBox.Show("شماره فاکتور فروش را با رقم وارد کنید.", "برگشت از فروش", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Works on the current row only, ignoring ticks, and sends it with subject 3 after a
        /// warning confirmation.
        /// </summary>
        private async void CancelCurrent()
        {
            var r = CurrentRow();
            if (busy || r == null || r.LastSuccess == null || !EnsureSettings()) return;
            if (AppMessageBox.Show(
                    ("صورتحساب «" + r.LastSuccess.TaxID + "» (فاکتور " + r.DocumentNumber + ") در سامانه مودیان ابطال شود؟\n"
                     + "ابطال در سامانه برگشت\u200Cپذیر نیست و فاکتور برنامه دست نمی\u200Cخورد.").Convert(),
                    "ابطال در سامانه مودیان", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            var one = new List<clsMoadian.PanelRow> { r };
            await Run(() => clsMoadian.Send(one, null, (clsMoadian.Subject)3, Progress), outcomes => Report(outcomes));
        }

        private async void InquireAll()
        {
            if (busy || !EnsureSettings()) return;
            // Only ticked rows that are pending. If there are none, null is passed instead of an
            // empty list.
            var chosen = rows.Where(r => selected.Contains(r.Key) && r.State == clsMoadian.State.Pending).ToList();
            await Run(() => clsMoadian.InquirePending(chosen.Count > 0 ? chosen : null, Progress), result =>
                ReportInquiry(result, "نتیجه ", " صورتحساب به\u200Cروز شد.", "نتیجه تازه\u200Cای نیامد (صورتحساب\u200Cهای در انتظار هنوز بررسی نشده\u200Cاند)."));
        }

        private async void RefreshCarpoosheh()
        {
            if (busy || !EnsureSettings()) return;
            // Uses ticked rows with a successful submission, otherwise the current row if it has
            // one, otherwise null.
            var chosen = rows.Where(r => selected.Contains(r.Key) && r.LastSuccess != null).ToList();
            if (chosen.Count == 0)
            {
                var current = CurrentRow();
                if (current != null && current.LastSuccess != null) chosen.Add(current);
            }
            await Run(() => clsMoadian.RefreshCarpoosheh(chosen.Count > 0 ? chosen : null, Progress), result =>
                ReportInquiry(result, "وضعیت ", " صورتحساب در کارپوشه تغییر کرده بود.",
                              result.Checked == 0 ? "صورتحساب تأییدشده\u200Cای برای پرسیدن نبود." : "وضعیت " + result.Checked.ToString("#,0") + " صورتحساب پرسیده شد؛ تغییری نبود."));
        }

        private void ReportInquiry(clsMoadian.InquiryResult result, string prefix, string suffix, string none)
        {
            // The status line turns red when any problem was reported. At most five distinct
            // problems are shown in the dialog.
            ShowMessage(result.Changed > 0 ? prefix + result.Changed.ToString("#,0") + suffix : none, result.Problems.Count > 0);
            if (result.Problems.Count > 0)
                AppMessageBox.Show(string.Join("\n\n", result.Problems.Distinct().Take(5)).Convert(),
                    "مشکل در استعلام از سامانه مودیان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void RegisterPayment()
        {
            var r = CurrentRow();
            if (busy || r == null || r.LastSuccess == null || !EnsureSettings()) return;
            // The rows are reloaded after the dialog closes, whatever its result.
            using (var form = new frmMoadianPayment(r)) form.ShowDialog(this);
            LoadRows();
        }

        /// <summary>
        /// Runs on the worker thread. BeginInvoke moves the label update onto the UI thread, and
        /// the IsDisposed check stops posting to a form that is already closed.
        /// </summary>
        private void Progress(string text)
        {
            if (IsDisposed) return;
            BeginInvoke(new Action(() => ShowMessage(text, false)));
        }

        /// <summary>
        /// Sets busy, disables the buttons and runs `work` on the thread pool. `busy` is cleared
        /// before LoadRows, because LoadRows returns early while it is set. The reload happens
        /// before `done`, so the report methods see fresh rows. On an exception the error is
        /// logged, the rows are reloaded and the error is shown, and `done` is skipped.
        /// </summary>
        private async Task Run<T>(Func<T> work, Action<T> done)
        {
            busy = true;
            SetButtons(false);
            Cursor = Cursors.AppStarting;
            try
            {
                var result = await Task.Run(work);
                busy = false;
                LoadRows();
                done(result);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "سامانه مودیان");
                busy = false;
                LoadRows();
                ShowMessage(ex.Message, true);
                AppMessageBox.Show(ex.Message, "سامانه مودیان", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                busy = false;
                SetButtons(true);
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The details and exit buttons are left enabled. The other entry points rely on the `busy`
        /// checks instead.
        /// </summary>
        private void SetButtons(bool enabled)
        {
            btnSend.Enabled = btnInquire.Enabled = btnSettings.Enabled = btnShow.Enabled = enabled;
        }

        /// <summary>
        /// Successful rows are unticked and failed rows stay ticked for a retry. The dialog lists
        /// at most 8 failures and counts the rest, so 11 failures show 8 plus "3 more".
        /// </summary>
        private void Report(List<clsMoadian.Outcome> outcomes)
        {
            int ok = outcomes.Count(o => o.Ok);
            int bad = outcomes.Count - ok;
            ShowMessage(ok.ToString("#,0") + " صورتحساب فرستاده شد" + (bad > 0 ? "، " + bad.ToString("#,0") + " مورد نشد" : "") + ".", bad > 0);
            foreach (var o in outcomes.Where(x => x.Ok)) selected.Remove(o.Row.Key);
            Fill();
            var failed = outcomes.Where(o => !o.Ok).ToList();
            if (failed.Count > 0)
            {
                string text = string.Join("\n\n", failed.Take(8).Select(o => "فاکتور " + o.Row.DocumentNumber + ": " + o.Message));
                if (failed.Count > 8) text += "\n\n... و " + (failed.Count - 8).ToString("#,0") + " مورد دیگر";
                AppMessageBox.Show(text.Convert(), "نتیجه ارسال به سامانه مودیان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void ShowDetails()
        {
            var r = CurrentRow();
            if (r == null) return;
            using (var form = new frmMoadianDetails(r)) form.ShowDialog(this);
        }

        /// <summary>
        /// Reloads only when the settings dialog returns OK.
        /// </summary>
        private void OpenSettings()
        {
            if (busy) return;
            using (var form = new frmMoadianSettings())
                if (form.ShowDialog(this) == DialogResult.OK) LoadRows();
        }

        /// <summary>
        /// Runs before the focused control sees the key, so these shortcuts work from any field.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5: LoadRows(); return true;
                case Keys.F3: SendSelected(); return true;
                case Keys.F6: InquireAll(); return true;
                case Keys.F7: RefreshCarpoosheh(); return true;
                case Keys.F4: ShowDetails(); return true;
                case Keys.F2: OpenSettings(); return true;
                case Keys.Control | Keys.A:
                    // Ctrl+A is left to text boxes for their own select-all.
                    if (!(ActiveControl is TextBoxBase)) { SelectTodo(); return true; }
                    break;
                case Keys.Control | Keys.F: FocusField(txtSearch); return true;
                case Keys.Escape:
                    // Escape clears a non-empty search first. Only with an empty search does it
                    // close the form, and not while busy.
                    if (txtSearch.Text.Length > 0) txtSearch.Clear();
                    else if (!busy) Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing is refused while Run is working, so the worker's results still reach a live
            // form.
            if (busy)
            {
                e.Cancel = true;
                ShowMessage("ارسال در جریان است؛ تا پایان آن صبر کنید.", true);
                return;
            }
            base.OnFormClosing(e);
        }
    }
}
