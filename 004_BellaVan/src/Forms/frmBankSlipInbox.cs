/*
 * Shows a right-to-left inbox of bank slips that arrive as images, with a grid of slips and a
 * preview pane for the selected slip's picture and details. Reload fetches up to 300 slips from
 * clsBankSlipInbox and rebuilds the grid, storing each SlipItem in its row's Tag. It then restores
 * the previous selection by Id and refreshes the preview. The loading flag stops selection events
 * and the timer from re-entering Reload while rows are rebuilt. Footer buttons, configurable
 * shortcut keys, and a double-click or Enter on the grid call the actions on the current slip, and
 * most actions end by reloading. After the first load, a 20-second timer and the Activated event
 * keep the list current.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes.BankSlip;

namespace BellaVan.Forms
{
    /// <summary>
    ///     فهرست فیش‌هایی که به‌صورت عکس از پیام‌رسان‌ها یا API برای حسابداری رسیده‌اند.
    ///     کاربر هر فیش را با یکی از کلیدهای «ثبت سند»، «انتخاب شخص» یا «نادیده» می‌بندد.
    /// </summary>
    internal sealed class frmBankSlipInbox : BellaVan.frmJaltelin
    {
        private DataGridView grid;
        private PictureBox picture;
        private Label lblPreviewInfo;
        private Label lblMessage;
        private Label lblDrop;
        private Label lblSide;
        private Panel banner;
        private Panel cardGrid;
        private Panel cardPreview;
        private Button btnRegister;
        private Button btnPerson;
        private Button btnIgnore;
        private Button btnRestore;
        private Button btnClosed;
        private Button btnRefresh;
        private Button btnSettings;
        private Button btnClose;
        private Timer timer;
        private Label bannerHint;
        /// <summary>
        /// When false, slips that already carry a document number are filtered out of the list;
        /// ToggleClosed flips it and reloads.
        /// </summary>
        private bool showClosed;
        /// <summary>
        /// Set for the whole of Reload, both to block re-entry and to keep SelectionChanged from
        /// loading previews for rows that are still being rebuilt.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Becomes true only after a Reload that finishes without an exception, and gates the
        /// reload on Activated.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Slips from the last reload, in the same order as the grid rows, so an index into this
        /// list is also a row index.
        /// </summary>
        private List<SlipItem> items = new List<SlipItem>();

        public frmBankSlipInbox()
        {
            this.ModernFields = false;
            this.KeyPreview = true;
            this.Text = "فیش‌های دریافتی";
            var wa = Screen.PrimaryScreen.WorkingArea;
            // The size is clamped to the screen's working area, e.g. on a 1366×728 work area the
            // client becomes min(1400, 1346) = 1346 by min(760, 668) = 668.
            this.ClientSize = new Size(Math.Min(1400, wa.Width - 20), Math.Min(760, wa.Height - 60));
            this.MinimumSize = new Size(Math.Min(1000, wa.Width - 20), Math.Min(560, wa.Height - 60));
            this.StartPosition = FormStartPosition.CenterParent;
            this.BackColor = CheckFormKit.PageBack;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.RightToLeft = RightToLeft.Yes;
            this.BuildLayout();
            BellaVan.FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            this.lblSide = new Label { Text = "برای باز کردن سند روی فیش دابل‌کلیک کنید" };
            this.cardGrid = CheckFormKit.Card("فیش‌های رسیده", this.lblSide, CheckFormKit.Accent);
            this.grid = CheckFormKit.Grid();
            CheckFormKit.AddColumn(this.grid, "clmStatus", "وضعیت", 110);
            CheckFormKit.AddColumn(this.grid, "clmTime", "دریافت", 140);
            CheckFormKit.AddColumn(this.grid, "clmSource", "پیام‌رسان / گروه", 140);
            CheckFormKit.AddColumn(this.grid, "clmSender", "فرستنده", 150);
            var personCol = CheckFormKit.AddColumn(this.grid, "clmPerson", "شخص", 150);
            personCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            personCol.MinimumWidth = 130;
            CheckFormKit.AddColumn(this.grid, "clmAmount", "مبلغ (ریال)", 115);
            CheckFormKit.AddColumn(this.grid, "clmDate", "تاریخ فیش", 85);
            CheckFormKit.AddColumn(this.grid, "clmTracking", "کد پیگیری", 150);
            // Rows.Clear and Rows.Add raise SelectionChanged repeatedly during a reload; the guard
            // skips those calls, and Reload calls ShowPreview once at the end instead.
            this.grid.SelectionChanged += (s, e) =>
            {
                if (!this.loading) this.ShowPreview();
            };
            // RowIndex is -1 for a header double-click, which must not open a receipt.
            this.grid.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0) this.Register();
            };
            CheckFormKit.CardBody(this.cardGrid).Controls.Add(this.grid);

            this.lblPreviewInfo = new Label
            {
                Dock = DockStyle.Bottom,
                Height = 96,
                AutoSize = false,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopLeft,
                Padding = new Padding(14, 8, 14, 4),
                Font = CheckFormKit.Regular(9F),
                ForeColor = CheckFormKit.Ink,
            };
            this.picture = new PictureBox
            {
                Dock = DockStyle.Fill,
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.White,
            };
            this.lblDrop = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(10F),
                BackColor = Color.White,
                Text = "فیشی انتخاب نشده",
            };
            this.cardPreview = CheckFormKit.Card("تصویر فیش", null, CheckFormKit.Accent);
            var previewBody = CheckFormKit.CardBody(this.cardPreview);
            previewBody.Controls.Add(this.picture);
            previewBody.Controls.Add(this.lblDrop);
            previewBody.Controls.Add(this.lblPreviewInfo);
            // The placeholder label sits in front of the picture and covers it whenever
            // ShowPreview makes it visible.
            this.lblDrop.BringToFront();

            var cards = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                BackColor = CheckFormKit.PageBack,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(14, 2, 14, 0),
            };
            // The grid card takes all remaining width and the preview card a fixed 340 px; with
            // RightToLeft on, column 0 is laid out on the right.
            cards.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            cards.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 340F));
            cards.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.cardGrid.Margin = new Padding(0, 4, 8, 8);
            this.cardPreview.Margin = new Padding(8, 4, 0, 8);
            cards.Controls.Add(this.cardGrid, 0, 0);
            cards.Controls.Add(this.cardPreview, 1, 0);

            this.lblMessage = new Label();

            this.btnRegister = NewButton("ثبت سند دریافت از این فیش" + Environment.NewLine + "(F2)", true, "btnInboxRegister", 190);
            this.btnRegister.Click += (s, e) => this.Register();
            this.btnPerson = NewButton("انتخاب شخصِ این فیش" + Environment.NewLine + "(F3)", false, "btnInboxPerson", 170);
            this.btnPerson.Click += (s, e) => this.ChoosePerson();
            this.btnIgnore = NewButton("نادیده گرفتن" + Environment.NewLine + "(F4)", false, "btnInboxIgnore", 130);
            // Passes the raw status byte straight to clsBankSlipInbox.SetStatus, as the Restore
            // button does with 0.
            this.btnIgnore.Click += (s, e) => this.SetStatus(1);
            this.btnRestore = NewButton("برگرداندن به فهرست جدید", false, "btnInboxRestore", 170);
            this.btnRestore.Click += (s, e) => this.SetStatus(0);
            this.btnClosed = NewButton("نمایش فیش‌های بسته‌شده" + Environment.NewLine + "(F6)", false, "btnInboxClosed", 170);
            this.btnClosed.Click += (s, e) => this.ToggleClosed();
            this.btnRefresh = NewButton("تازه‌سازی" + Environment.NewLine + "(F5)", false, "btnInboxRefresh", 120);
            this.btnRefresh.Click += (s, e) => this.Reload();
            this.btnSettings = NewButton("تنظیمات دریافت فیش" + Environment.NewLine + "(F8)", false, "btnInboxSettings", 170);
            this.btnSettings.Click += (s, e) => this.OpenSettings();
            this.btnClose = NewButton("بستن" + Environment.NewLine + "(Esc)", false, "btnInboxClose", 120);
            this.btnClose.Click += (s, e) => this.Close();

            var footer = CheckFormKit.Footer(this.lblMessage,
                this.btnClose, this.btnRegister, this.btnPerson, this.btnIgnore, this.btnRestore, this.btnClosed, this.btnRefresh, this.btnSettings);

            this.banner = CheckFormKit.Banner(this.Text, "فیش مشتری‌ها از ربات بله، تلگرام و روبیکا، واتس‌اپ و API؛ فرستنده با شماره‌ی موبایلش شناخته می‌شود", "\uE715", CheckFormKit.Accent);
            // Looks in the banner's panels for the first top-docked label that is 20 px high, to
            // reuse it as a live hint; it may be null, and Reload checks for that.
            this.bannerHint = this.banner.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Label>()).FirstOrDefault(l => l.Dock == DockStyle.Top && l.Height == 20);
            this.Controls.Add(cards);
            this.Controls.Add(footer);
            this.Controls.Add(this.banner);
            var actions = clsDocActions.AttachFooter(this, footer, this.btnClose, this.btnRegister, this.btnPerson, this.btnIgnore, this.btnRestore, this.btnClosed, this.btnRefresh, this.btnSettings);
            actions.Glyph = "\uE715";
            CheckFormKit.AddBannerActions(this.banner, actions);

            // Every 20 000 ms (20 s) the timer reloads, but only when the form is visible, not
            // mid-reload and the active form, so nothing reloads while a modal child such as the
            // person search is open.
            this.timer = new Timer { Interval = 20000 };
            this.timer.Tick += (s, e) => { if (this.Visible && !this.loading && Form.ActiveForm == this) this.Reload(); };
            // The timer is disposed when the form closes, so no Tick can run against a closed
            // form.
            this.FormClosed += (s, e) => this.timer.Dispose();
        }

        /// <summary>
        /// Wraps the kit button and sets the control name and fixed width.
        /// </summary>
        private static Button NewButton(string text, bool primary, string name, int width)
        {
            var b = CheckFormKit.NewButton(text, primary);
            b.Name = name;
            b.Width = width;
            return b;
        }

        /// <summary>
        /// The first reload runs before the timer starts, and the Activated handler is attached
        /// only here; it reloads only when loaded is true, i.e. after a successful first load.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.Reload();
            this.timer.Start();
            // بازگشت از سند ثبت‌شده
            this.Activated += (s, a) => { if (this.loaded) this.Reload(); };
        }

        /// <summary>
        /// Finds the user-configured key for the shortcut id among this form's shortcut items; a
        /// missing id or any exception from the lookup returns the default key.
        /// </summary>
        private Keys KeyOf(string id, Keys fallback)
        {
            try
            {
                foreach (var item in clsShortcutKeys.ForForm(this.GetType()))
                    if (item.Id == id) return clsShortcutKeys.Get(item);
            }
            catch (Exception) { }
            return fallback;
        }

        /// <summary>
        /// The keys are checked in order and the first match wins, so if two ids are set to the
        /// same key the earlier action runs. Enter registers only while the grid has focus; any
        /// other key goes to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == this.KeyOf("bankSlipInbox.register", Keys.F2)) { this.Register(); return true; }
            if (keyData == this.KeyOf("bankSlipInbox.person", Keys.F3)) { this.ChoosePerson(); return true; }
            if (keyData == this.KeyOf("bankSlipInbox.ignore", Keys.F4)) { this.SetStatus(1); return true; }
            if (keyData == this.KeyOf("bankSlipInbox.refresh", Keys.F5)) { this.Reload(); return true; }
            if (keyData == this.KeyOf("bankSlipInbox.closed", Keys.F6)) { this.ToggleClosed(); return true; }
            if (keyData == this.KeyOf("bankSlipInbox.settings", Keys.F8)) { this.OpenSettings(); return true; }
            if (keyData == Keys.Enter && this.ActiveControl == this.grid) { this.Register(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ---------------------------------------------------------------- داده

        private SlipItem Current { get { var r = this.grid.CurrentRow; return r == null ? null : r.Tag as SlipItem; } }

        // Human readable status for the grid.
        private static string StatusText(SlipItem i)
        {
            // A document number takes precedence over status, so a registered slip shows its
            // document whatever its status; any status other than New, Ignored or Done falls
            // through to the last text.
            if (i.DocNumber > 0) return "ثبت‌شده — سند " + i.DocNumber;
            if (i.Status == (byte)SlipStatus.New) return "جدید";
            if (i.Status == (byte)SlipStatus.Ignored) return "نادیده";
            if (i.Status == (byte)SlipStatus.Done) return "انجام‌شده";
            return "تکراری";
        }

        private void Reload()
        {
            if (this.loading) return;
            this.loading = true;
            // Remembers the selected slip's Id, or 0 when nothing is selected, so the selection
            // can be restored after the rows are rebuilt.
            long keep = this.Current == null ? 0 : this.Current.Id;
            try
            {
                // The server list is capped at 300 slips; when closed slips are hidden, any slip
                // with a document number is still removed here.
                this.items = clsBankSlipInbox.List(this.showClosed, 300);
                if (!this.showClosed) this.items = this.items.Where(i => i.DocNumber == 0).ToList();
                this.grid.Rows.Clear();
                foreach (var i in this.items)
                {
                    string person = i.PersonName.Length > 0 ? i.PersonName : "— نامشخص —";
                    // کانال و گروهی که فیش از آن رسیده
                    string source = i.ChannelTitle + (i.IsGroup && i.ChatTitle.Length > 0 ? " — " + i.ChatTitle : "");
                    // Values must follow the column order given to AddColumn in BuildLayout.
                    int r = this.grid.Rows.Add(StatusText(i),
                        clsDigits.Convert(Jalali(i.Received) + "  " + i.Received.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)),
                        source,
                        clsDigits.Convert(i.SenderText),
                        clsDigits.Convert(person),
                        i.Amount > 0 ? clsDigits.Convert(i.Amount.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture)) : "—",
                        clsDigits.Convert(i.SlipDate),
                        clsDigits.Convert(i.Tracking));
                    DataGridViewRow row = this.grid.Rows[r];
                    // Current reads the SlipItem back from this Tag, so every action works on the
                    // object behind the selected row.
                    row.Tag = i;
                    string tip = clsDigits.Convert((i.Note.Length > 0 ? i.Note + Environment.NewLine : "")
                        + source + (i.SenderText.Length > 0 ? Environment.NewLine + i.SenderText : ""));
                    foreach (DataGridViewCell cell in row.Cells) cell.ToolTipText = tip;
                    // Registered or done rows get a green background and duplicates a red one;
                    // ignored rows also get muted text, the person cell is marked when no person
                    // is linked, and new unregistered slips show their status in bold.
                    if (i.DocNumber > 0 || i.Status == (byte)SlipStatus.Done) row.DefaultCellStyle.BackColor = GoodBack;
                    else if (i.Status == (byte)SlipStatus.Duplicate) row.DefaultCellStyle.BackColor = BadBack;
                    if (i.Status == (byte)SlipStatus.Ignored) row.DefaultCellStyle.ForeColor = MutedInk;
                    if (i.PersonId == null) row.Cells["clmPerson"].Style.ForeColor = CheckFormKit.WarnInk;
                    if (i.Status == (byte)SlipStatus.New && i.DocNumber == 0) row.Cells["clmStatus"].Style.Font = CheckFormKit.Bold(9F);
                }
                // FindIndex returns -1 when the kept slip is no longer listed, and Math.Max turns
                // that into row 0; e.g. keep = 57 missing gives idx -1, so the first row is
                // selected.
                int idx = keep == 0 ? 0 : this.items.FindIndex(x => x.Id == keep);
                if (this.grid.Rows.Count > 0)
                {
                    this.grid.CurrentCell = this.grid.Rows[Math.Max(0, idx)].Cells["clmStatus"];
                    this.grid.Rows[Math.Max(0, idx)].Selected = true;
                }
                // Counts only new slips without a document; the banner hint shows this pending
                // count.
                int pending = this.items.Count(x => x.Status == (byte)SlipStatus.New && x.DocNumber == 0);
                if (this.bannerHint != null) this.bannerHint.Text = clsDigits.Convert((pending > 0 ? pending + " فیش جدید منتظر بررسی است" : "فیش جدیدی منتظر نیست") + "   •   فرستنده با شماره‌ی موبایلش شناخته می‌شود");
                this.lblMessage.Text = clsDigits.Convert(this.items.Count + " فیش" + (this.showClosed ? " (با فیش‌های بسته‌شده)" : ""));
                this.loaded = true;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown in red; the rows already in the grid
                // are left as they were.
                clsErrorLog.Write(ex, "فهرست فیش‌های دریافتی");
                this.lblMessage.ForeColor = CheckFormKit.Danger;
                this.lblMessage.Text = "فهرست خوانده نشد: " + ex.Message;
            }
            finally
            {
                this.loading = false;
            }
            // Runs after loading is cleared so the preview and button states match the final
            // selection, even when the reload failed.
            this.ShowPreview();
        }

        // Shared Persian-date helper
        private static string Jalali(DateTime d) { return BellaVan.Classes.BankSlip.clsBankSlip.Jalali(d); }

        private void ToggleClosed()
        {
            this.showClosed = !this.showClosed;
            // The button caption shows the view a click will switch to.
            this.btnClosed.Text = (this.showClosed ? "فقط فیش‌های جدید" : "نمایش فیش‌های بسته‌شده") + Environment.NewLine + "(F6)";
            this.Reload();
        }

        private void ShowPreview()
        {
            SlipItem c = this.Current;
            // Register, person and ignore need a selection; Restore is shown only for slips
            // without a document whose status is not New, and Ignore only for New or duplicate
            // slips or when nothing is selected.
            this.btnRegister.Enabled = this.btnPerson.Enabled = this.btnIgnore.Enabled = c != null;
            this.btnRestore.Visible = c != null && c.DocNumber == 0 && c.Status != (byte)SlipStatus.New;
            this.btnIgnore.Visible = c == null || c.Status == (byte)SlipStatus.New || c.Status == (byte)SlipStatus.Duplicate;
            // The old image is detached before it is disposed, so the picture box never paints a
            // disposed image.
            Image old = this.picture.Image;
            this.picture.Image = null;
            if (old != null) old.Dispose();
            if (c == null)
            {
                this.lblDrop.Visible = true;
                this.lblPreviewInfo.Text = "";
                return;
            }
            try
            {
                byte[] bytes = clsBankSlipInbox.ImageOf(c.Id);
                if (bytes != null)
                {
                    using (var ms = new System.IO.MemoryStream(bytes))
                    using (Image src = Image.FromStream(ms))
                    {
                        // GDI+ needs the source stream to stay open for the life of an image read
                        // from it, so the image is copied into a new Bitmap before the stream and
                        // source are disposed.
                        this.picture.Image = new Bitmap(src);
                    }
                }
                // Missing bytes or a decode failure leave the placeholder label showing instead of
                // an empty picture.
                this.lblDrop.Visible = this.picture.Image == null;
            }
            catch (Exception) { this.lblDrop.Visible = true; }
            // Builds the info text: the sender (or unknown) with its channel and group, the person
            // with how they were found (or not yet set), then the note and caption when present.
            this.lblPreviewInfo.Text = clsDigits.Convert("فرستنده: " + (c.SenderText.Length > 0 ? c.SenderText : "نامعلوم") + "  (" + c.ChannelTitle + (c.IsGroup && c.ChatTitle.Length > 0 ? " — گروه «" + c.ChatTitle + "»" : "") + ")"
                + "\nشخص: " + (c.PersonName.Length > 0 ? c.PersonName + (c.PersonSource.Length > 0 ? "  ← " + clsBankSlipInbox.PersonSourceTitle(c.PersonSource) : "") : "هنوز مشخص نیست")
                + "\n" + (c.Note.Length > 0 ? c.Note + "\n" : "")
                + (c.Caption.Length > 0 ? "متن همراه: " + c.Caption : ""));
        }

        // -------------------------------------------------------------- کلیدها

        private void Register()
        {
            SlipItem c = this.Current;
            if (c == null) return;
            // An already registered slip needs explicit confirmation before another receipt is
            // made; the default button is No.
            if (c.DocNumber > 0 && AppMessageBox.Show(this,
                "این فیش در سند شماره‌ی " + c.DocNumber + " ثبت شده است. باز هم سند تازه ساخته شود؟",
                "فیش ثبت‌شده", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            // Hands the slip to the receipt form; this method does not reload the list itself.
            Norrora.Forms.frmPayReceipt.OpenReceiptForInbox(this, c);
        }

        private void ChoosePerson()
        {
            SlipItem c = this.Current;
            if (c == null) return;
            using (var f = new frmSearchCustomer(false))
            {
                // Cancelling, or a result with no customer or a non-positive ID, returns without
                // saving anything.
                if (f.ShowDialog(this) != DialogResult.OK || f.TblCustomerInstance == null || f.TblCustomerInstance.CustomerID <= 0) return;
                long customerId = f.TblCustomerInstance.CustomerID;
                // Links the slip to the chosen customer with the source "manual", then stores the
                // sender's keys against that customer only when the slip has any.
                clsBankSlipInbox.SetPerson(c.Id, customerId, "manual");
                List<string> senderKeys = clsBankSlipInbox.SenderKeysOf(c.Id);
                if (senderKeys.Count > 0) clsBankSlipInbox.LearnSender(senderKeys, customerId);
                lblMessage.ForeColor = CheckFormKit.Success;
                lblMessage.Text = clsDigits.Convert(senderKeys.Count > 0
                    ? "شخص ثبت شد و برای فیش‌های بعدی این فرستنده به یاد می‌ماند."
                    : "شخص ثبت شد (فرستنده شناسه‌ی ثابتی ندارد، پس به یاد نمی‌ماند).");
                this.Reload();
            }
        }

        private void SetStatus(byte status)
        {
            SlipItem c = this.Current;
            if (c == null) return;
            // Writes the new status and reloads; because Reload restores the selection by Id, the
            // same slip stays selected if it is still listed.
            clsBankSlipInbox.SetStatus(c.Id, status);
            Reload();
        }

        private void OpenSettings()
        {
            using (var f = new frmBankSlipSources())
            {
                f.ShowDialog(this);
            }
            // Reloads after the settings dialog closes, whatever its result.
            Reload();
        }

        // ---------------------------------------------------------------- رنگ‌ها

        private static readonly Color GoodBack = Color.FromArgb(236, 253, 245);
        /// <summary>
        /// Row colors that Reload uses for duplicate slips and for ignored slips' text.
        /// </summary>
        private static readonly Color BadBack = Color.FromArgb(254, 242, 242);
        private static readonly Color MutedInk = Color.FromArgb(148, 163, 184);

        protected override void Dispose(bool disposing)
        {
            // Releases the last preview image, which ShowPreview otherwise disposes only when it
            // replaces it.
            if (disposing && this.picture != null && this.picture.Image != null) { this.picture.Image.Dispose(); this.picture.Image = null; }
            base.Dispose(disposing);
        }
    }
}
