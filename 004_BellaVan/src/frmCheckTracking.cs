/*
 * Looks up a check from a typed number, then shows its details and a dated list of events for it.
 * From there the user can open a registration form or a print form for that check. Search first
 * tries 16-digit input as a SayadID, then falls back to the check number, and hands several
 * matches to CheckChooserDialog. ShowCheck stores the chosen CheckRef in current, rebuilds the
 * info table and timeline grid, and sets which action buttons are enabled. RegisterSayad and
 * PrintCheck both work from current. The search card is laid out once in OnLoad, and a query
 * passed to the constructor is run in OnShown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// رهگیری چک به شماره چک یا به شناسه صیادی: از دریافت تا آخرین گیرنده در یک برگه.
    /// </summary>
    public class frmCheckTracking : frmJaltelin
    {
        /// <summary>
        /// Null when the parameterless constructor is used; OnShown only runs a search when this is
        /// non-empty.
        /// </summary>
        private readonly string initialQuery;
        /// <summary>
        /// The check on display, or null when nothing is shown; RegisterSayad and PrintCheck return
        /// at once while it is null.
        /// </summary>
        private clsCheckTrack.CheckRef current;
        private TextBox txtQuery;
        private Button btnSearch;
        private Label lblResult;
        private SettingsCard cardSearch;
        private TableLayoutPanel tblInfo;
        private Label lblStatus;
        private DataGridView grdTimeline;
        private Label lblMessage;
        private Button btnRegister;
        private Button btnPrintCheck;
        /// <summary>
        /// Makes the search-card placement in OnLoad run a single time for this instance.
        /// </summary>
        private bool placed;

        public frmCheckTracking() : this(null) { }

        public frmCheckTracking(string query)
        {
            initialQuery = query;
            ModernFields = false;
            KeyPreview = true;
            Text = "رهگیری چک";
            var working = Screen.PrimaryScreen.WorkingArea;
            // Clamps the window to the screen's working area, e.g. a 1366×728 area gives min(1140,
            // 1346) = 1140 wide and min(780, 668) = 668 high.
            ClientSize = new System.Drawing.Size(Math.Min(1140, working.Width - 20), Math.Min(780, working.Height - 60));
            MinimumSize = new System.Drawing.Size(940, 620);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            // Digits are entered left to right. Search passes the text through clsSayad.Digits and
            // rejects it unless every remaining character is a digit.
            txtQuery = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 24 };
            btnSearch = CheckFormKit.NewButton("جستجو", false);
            btnSearch.Click += (s, e) => Search();
            lblResult = new Label
            {
                AutoSize = false,
                AutoEllipsis = true,
                BackColor = System.Drawing.Color.Transparent,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.75f),
                RightToLeft = RightToLeft.Yes,
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft
            };
            cardSearch = CheckFormKit.FieldCard("جستجوی چک", CheckFormKit.Teal);

            lblStatus = new Label();
            var cardInfo = CheckFormKit.Card("مشخصات چک", lblStatus, CheckFormKit.Teal);
            tblInfo = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 4
            };
            // Four equal 25% columns; AddInfo fills them in reading order and starts a new row
            // every fourth caption/value pair.
            for (var i = 0; i < tblInfo.ColumnCount; i++) tblInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            tblInfo.Padding = new Padding(10, 6, 10, 0);
            CheckFormKit.CardBody(cardInfo).Controls.Add(tblInfo);

            var tlLabel = new Label { Text = "از دریافت تا آخرین گیرنده، به ترتیب تاریخ" };
            var cardTl = CheckFormKit.Card("گردش کامل چک و گیرندگان", tlLabel, CheckFormKit.Teal);
            grdTimeline = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grdTimeline, "clmRow", "ردیف", 50);
            CheckFormKit.AddColumn(grdTimeline, "clmDate", "تاریخ", 100);
            CheckFormKit.AddColumn(grdTimeline, "clmEvent", "رویداد", 220);
            CheckFormKit.AddColumn(grdTimeline, "clmParty", "طرف حساب / گیرندگان", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdTimeline, "clmCodes", "کد / شناسه ملی", 220);
            CheckFormKit.AddColumn(grdTimeline, "clmDocument", "سند", 80);
            CheckFormKit.AddColumn(grdTimeline, "clmSource", "منبع", 70);
            grdTimeline.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            grdTimeline.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            CheckFormKit.CardBody(cardTl).Controls.Add(grdTimeline);

            // The three rows hold, in order, the search card, the info card and the timeline card.
            var root = CheckFormKit.Root(new[] { 128f, 150f, 0 });
            root.Controls.Add(cardSearch, 0, 0);
            root.Controls.Add(cardInfo, 0, 1);
            root.Controls.Add(cardTl, 0, 2);

            lblMessage = new Label();
            btnRegister = CheckFormKit.NewButton("ثبت گیرنده صیادی" + Environment.NewLine + "(F3)", true);
            btnRegister.Name = "btnOkRegisterSayad";
            btnRegister.Width = 160;
            btnRegister.Click += (s, e) => RegisterSayad();
            btnPrintCheck = CheckFormKit.NewButton("چاپ روی چک" + Environment.NewLine + "(F7)", false);
            btnPrintCheck.Name = "btnPrintSayadTracking";
            btnPrintCheck.Width = 140;
            // Stays disabled until ShowCheck displays a check that qualifies for printing.
            btnPrintCheck.Enabled = false;
            btnPrintCheck.Click += (s, e) => PrintCheck();
            var btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Name = "btnExitTracking";
            btnClose.Width = 130;
            btnClose.Click += (s, e) => Close();

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnRegister, btnPrintCheck, btnClose));
            Controls.Add(CheckFormKit.Banner(Text, "شماره چک یا شناسه صیادی (۱۶ رقم) را وارد کنید و Enter بزنید   •   F3 ثبت گیرنده صیادی همین چک   •   F7 چاپ چک خودمان روی برگ چک", "\uE81C", CheckFormKit.Teal));
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                // Forces layout first so cardSearch.Width is the card's real width before
                // positions are computed from it.
                PerformLayout();
                var top = 44;
                var right = AnchorStyles.Top | AnchorStyles.Right;
                // Positions run from the right edge. With a 1100-wide card the field starts at
                // 1100 − 16 − 280 = 804, the button at 804 − 108 = 696, and the label gets max(60,
                // 696 − 24) = 672.
                var fieldWidth = cardSearch.Width - 16 - 280;
                CheckFormKit.PlaceField(cardSearch, "شماره چک یا شناسه صیادی", txtQuery, fieldWidth, 280, top, right);
                fieldWidth -= 108;
                CheckFormKit.PlaceButton(cardSearch, btnSearch, fieldWidth, 100, top, right);
                lblResult.Parent = cardSearch;
                lblResult.SetBounds(16, top + 20, Math.Max(60, fieldWidth - 8 - 16), 38);
                lblResult.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // Starts with an empty display, which also disables both action buttons.
                ShowCheck(null);
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ActiveControl = txtQuery;
            if (!string.IsNullOrEmpty(initialQuery))
            {
                txtQuery.Text = initialQuery;
                // A query passed in at construction goes through the same validation and lookup as
                // typed input.
                Search();
            }
        }

        private void Search()
        {
            var query = clsSayad.Digits(txtQuery.Text).Trim();
            // Empty or non-digit input only sets an error message; the check already on display is
            // left as it is.
            if (query.Length == 0 || !query.All(char.IsDigit))
            {
                Result("شماره چک یا شناسه صیادی را با رقم وارد کنید.", true);
                return;
            }
            try
            {
                clsCheckTrack.CheckRef found = null;
                // Only 16-digit input is tried as a SayadID. When that finds nothing, the same
                // digits fall through to the number search, so a 16-digit check number is still
                // found.
                if (query.Length == 16) found = clsCheckTrack.FindBySayadId(query);
                if (found == null)
                {
                    // Parsing fails for digit strings beyond the long range, e.g. any 20-digit
                    // input, since long holds at most 19 digits.
                    if (!long.TryParse(query, out var number))
                    {
                        Result("شماره وارد شده درست نیست.", true);
                        return;
                    }
                    var files = clsCheckTrack.FindByNumber(number);
                    if (files.Count == 0)
                    {
                        // Clears the previous check so a failed search never leaves stale details
                        // next to the error message.
                        ShowCheck(null);
                        Result(query.Length == 16 ? "چکی با این شناسه صیادی یا شماره پیدا نشد." : "چکی با شماره " + query + " پیدا نشد.", true);
                        return;
                    }
                    // A single match is used directly. Several go to the chooser, which returns
                    // null when the user cancels.
                    found = files.Count == 1 ? files[0] : CheckChooserDialog.Choose(this, files, "چند چک با شماره " + query + " ثبت شده است؛ یکی را انتخاب کنید");
                    // A cancelled choice keeps the earlier display and result text untouched.
                    if (found == null) return;
                }
                ShowCheck(found);
                // A CheckID of zero or less gets a different success message from a check that has
                // a document record.
                Result(found.CheckID > 0 ? "چک پیدا شد." : "این چک فقط ثبت صیادی دارد و در اسناد برنامه نیست.", false);
            }
            catch (Exception ex)
            {
                // Lookup errors are logged and shown in the result label, and the current display
                // is not reset.
                clsErrorLog.Write(ex, "رهگیری چک");
                Result("جستجو انجام نشد: " + ex.Message, true);
            }
        }

        private void Result(string text, bool error)
        {
            lblResult.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Success;
            lblResult.Text = text;
        }

        private void ShowCheck(clsCheckTrack.CheckRef c)
        {
            current = c;
            btnRegister.Enabled = c != null;
            // Printing is offered only for the program's own checks or for entries with CheckID 0.
            btnPrintCheck.Enabled = c != null && (c.IsOwnCheck || c.CheckID == 0);
            // RowCount and RowStyles are reset alongside the controls because AddInfo derives each
            // cell from the control count.
            tblInfo.SuspendLayout();
            tblInfo.Controls.Clear();
            tblInfo.RowStyles.Clear();
            tblInfo.RowCount = 0;
            grdTimeline.Rows.Clear();
            // Layout must be resumed before this early return, or the info table would stay
            // suspended.
            if (c == null)
            {
                lblStatus.Text = "";
                lblMessage.Text = "";
                tblInfo.ResumeLayout();
                return;
            }
            lblStatus.Text = "وضعیت فعلی: " + c.StatusText;
            // Six fields are always added, and two more follow when CheckID > 0, giving one and a
            // half or two full rows of four.
            AddInfo("شماره چک", c.CheckNumber.ToString(), CheckFormKit.Ink);
            AddInfo("شناسه صیادی", string.IsNullOrEmpty(c.SayadID) ? "ثبت نشده" : c.SayadID, string.IsNullOrEmpty(c.SayadID) ? CheckFormKit.Danger : CheckFormKit.Ink);
            AddInfo("بانک", string.IsNullOrEmpty(c.BankName) ? "-" : c.BankName, CheckFormKit.Ink);
            AddInfo("مبلغ", CheckFormKit.Money(c.Amount), CheckFormKit.Ink);
            AddInfo("سررسید", c.CheckDate.HasValue ? c.CheckDate.Value.ToShortDateString() + "، " + c.CheckDate.Value.ToString("dddd") : "-", CheckFormKit.Ink);
            AddInfo("نوع چک", c.IsOwnCheck ? "صادره (خودمان)" : "دریافتی (مشتری)", CheckFormKit.Ink);
            if (c.CheckID > 0)
            {
                AddInfo(c.IsOwnCheck ? "صادره برای" : "دریافت از", (c.CustomerName ?? "").Trim() + " (سند " + c.DocumentNumber + ")", CheckFormKit.Ink);
                // Falls back to the status text when no last party is recorded, and is coloured as
                // an error when clsCheckOperation reports the status as bounced.
                AddInfo("نزد", string.IsNullOrEmpty(c.LastPartyName) ? c.StatusText : c.LastPartyName.Trim(), clsCheckOperation.IsBounced(c.Status) ? CheckFormKit.Danger : CheckFormKit.Ink);
            }
            tblInfo.ResumeLayout();

            // Rows appear in the order clsCheckTrack.Timeline returns them, numbered from 1.
            var timeline = clsCheckTrack.Timeline(c);
            var index = 1;
            foreach (var row in timeline)
            {
                var i = grdTimeline.Rows.Add(index++, row.Date.ToShortDateString(), row.Event, row.Party, row.Codes, row.Document, row.Source);
                // Sayad rows get a pale teal background and edit rows a warning background; a row
                // that is both is shown as Sayad.
                if (row.Sayad) grdTimeline.Rows[i].DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(240, 253, 250);
                else if (row.Edit) grdTimeline.Rows[i].DefaultCellStyle.BackColor = CheckFormKit.WarnBack;
            }
            // Clears the default selection that Rows.Add leaves on the grid.
            grdTimeline.ClearSelection();
            // The footer shows the event count for the check on display.
            lblMessage.Text = timeline.Count + " رویداد";
        }

        private void AddInfo(string caption, string value, System.Drawing.Color valueColor)
        {
            var box = new FlowLayoutPanel { RightToLeft = RightToLeft.Yes, FlowDirection = FlowDirection.LeftToRight, AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            box.Controls.Add(new Label { Text = caption + ":", ForeColor = CheckFormKit.Muted, AutoSize = true, Margin = new Padding(2, 7, 2, 3) });
            // A maximum width of 230 with height 0 lets long values wrap downward instead of
            // widening the column.
            box.Controls.Add(new Label { Text = value, ForeColor = valueColor, Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold), AutoSize = true, MaximumSize = new System.Drawing.Size(230, 0), Margin = new Padding(2, 7, 2, 3) });
            // Each box fills the next cell in reading order; for example the sixth box (n = 5)
            // goes to column 1, row 1. When n is a multiple of four, a new auto-sized row is added
            // first, including row 0 when n = 0.
            var n = tblInfo.Controls.Count;
            if (n % tblInfo.ColumnCount == 0)
            {
                tblInfo.RowCount++;
                tblInfo.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
            tblInfo.Controls.Add(box, n % tblInfo.ColumnCount, n / tblInfo.ColumnCount);
        }

        private void RegisterSayad()
        {
            if (current == null) return;
            // The registration dialog is modal and disposed when it closes.
            using (var form = new frmSayadCheck())
            {
                // current is handed over in Shown, so the form has loaded before LoadCheck fills
                // it.
                form.Shown += (s, e) => form.LoadCheck(current);
                form.ShowDialog(this);
            }
            // Re-reads the check after the dialog, by CheckID when it has one, otherwise by
            // SayadID. If that finds nothing, the old object is kept so the display is not
            // emptied.
            var refreshed = current.CheckID > 0 ? clsCheckTrack.FindRoot(current.CheckID) : (string.IsNullOrEmpty(current.SayadID) ? null : clsCheckTrack.FindBySayadId(current.SayadID));
            ShowCheck(refreshed ?? current);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter triggers a search only while the query box has focus; elsewhere it gets
            // default handling.
            if (keyData == Keys.Return && txtQuery.Focused)
            {
                Search();
                return true;
            }
            // The F3 and F7 shortcuts check the buttons' Enabled state, so they obey the same
            // rules ShowCheck sets.
            if (keyData == Keys.F3 && btnRegister.Enabled)
            {
                RegisterSayad();
                return true;
            }
            if (keyData == Keys.F7 && btnPrintCheck.Enabled)
            {
                PrintCheck();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// چاپ چک صادره در همین برگه روی برگ چک: مبلغ و تاریخ چک و گیرندگان بر اساس اطلاعات صیادی چک.
        /// </summary>
        private void PrintCheck()
        {
            if (current == null) return;
            // Starts from the document data; the payee prefers the last party over the customer
            // and becomes "" when both are null.
            var data = new clsSayadPrint.CheckData
            {
                Amount = current.Amount,
                Date = current.CheckDate,
                CheckNumber = current.CheckNumber,
                SayadId = current.SayadID ?? "",
                Payee = (string.IsNullOrEmpty(current.LastPartyName) ? current.CustomerName : current.LastPartyName) ?? ""
            };
            try
            {
                var sayad = string.IsNullOrEmpty(current.SayadID) ? null : clsSayad.FindBySayadId(current.SayadID);
                if (sayad != null)
                {
                    // Only registrations that list holders are considered. One of Kind 2 is
                    // preferred, otherwise the last in the returned order is used.
                    var registrations = clsSayad.LoadRegistrations(sayad.SayadCheckID).Where(r => r.Holders.Count > 0).ToList();
                    var effective = registrations.FirstOrDefault(r => r.Kind == 2) ?? registrations.LastOrDefault();
                    if (effective != null) frmSayadPrint.ApplyHolders(data, effective.Holders);
                    // Registration data only fills gaps: the amount when it is zero or less, and
                    // the date when it has none.
                    if (data.Amount <= 0 && sayad.Amount.HasValue) data.Amount = sayad.Amount.Value;
                    if (!data.Date.HasValue) data.Date = sayad.CheckDate;
                }
            }
            catch (Exception ex)
            {
                // A failure here is logged, and printing continues with the document values alone.
                clsErrorLog.Write(ex, "خواندن گیرندگان صیادی برای چاپ چک");
            }
            // The print form opens whether or not registration data was found.
            frmSayadPrint.Open(this, data);
        }
    }

    /// <summary>
    /// وقتی چند چک با یک شماره ثبت شده، کاربر باید انتخاب کند کدام را می‌خواهد.
    /// </summary>
    internal class CheckChooserDialog : Form
    {
        private readonly DataGridView grid;
        private readonly List<clsCheckTrack.CheckRef> items;

        /// <summary>
        /// چکی که کاربر انتخاب کرده. 
        /// </summary>
        public clsCheckTrack.CheckRef Chosen { get; private set; }

        /// <summary>
        /// Returns the chosen check only when the dialog ends with OK; cancel, Escape or closing
        /// the window return null.
        /// </summary>
        public static clsCheckTrack.CheckRef Choose(IWin32Window owner, List<clsCheckTrack.CheckRef> list, string title)
        {
            using (var form = new CheckChooserDialog(list, title))
                return form.ShowDialog(owner) == DialogResult.OK ? form.Chosen : null;
        }

        private CheckChooserDialog(List<clsCheckTrack.CheckRef> list, string title)
        {
            items = list;
            Text = title;
            RightToLeft = RightToLeft.Yes;
            Font = CheckFormKit.Regular(9f);
            ClientSize = new System.Drawing.Size(900, 420);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            KeyPreview = true;

            grid = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grid, "clmNumber", "شماره چک", 100);
            CheckFormKit.AddColumn(grid, "clmSayad", "شناسه صیادی", 150);
            CheckFormKit.AddColumn(grid, "clmBank", "بانک", 120);
            CheckFormKit.AddColumn(grid, "clmAmount", "مبلغ", 120);
            CheckFormKit.AddColumn(grid, "clmDate", "سررسید", 90);
            CheckFormKit.AddColumn(grid, "clmParty", "از / برای", 160).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmStatus", "وضعیت", 130);
            foreach (var item in list)
            {
                var i = grid.Rows.Add(item.CheckNumber, item.SayadID ?? "", item.BankName, CheckFormKit.Money(item.Amount),
                    item.CheckDate.HasValue ? item.CheckDate.Value.ToShortDateString() : "-", (item.CustomerName ?? "").Trim(), item.StatusText);
                // Each row carries its own CheckRef, so Accept reads the object from the current
                // row rather than relying on its position.
                grid.Rows[i].Tag = item;
            }
            // Double-clicks on the header (row index −1) are ignored.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Accept(); };

            var body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(14, 14, 14, 0) };
            body.Controls.Add(grid);
            var ok = CheckFormKit.NewButton("انتخاب" + Environment.NewLine + "(Enter)", true);
            ok.Name = "btnOkChooser";
            ok.Width = 130;
            ok.Click += (s, e) => Accept();
            var cancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            cancel.Width = 130;
            cancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            Controls.Add(body);
            Controls.Add(CheckFormKit.Footer(null, ok, cancel));
            FormStyler.StyleShell(this);
            // Focuses the grid so the arrow keys and Enter act on the rows at once.
            Shown += (s, e) => grid.Focus();
        }

        private void Accept()
        {
            // With no current row, or a row without a CheckRef, the dialog simply stays open.
            if (grid.CurrentRow == null) return;
            var item = grid.CurrentRow.Tag as clsCheckTrack.CheckRef;
            if (item == null) return;
            Chosen = item;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter accepts the current row wherever focus is in the dialog.
            if (keyData == Keys.Return) { Accept(); return true; }
            if (keyData == Keys.Escape) { DialogResult = DialogResult.Cancel; Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
