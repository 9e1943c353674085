/*
 * Controls a guard for USB flash and external drives. The main tab lists attached drives with
 * their last scan result and lets the user scan a selected drive or reveal its hidden items. A
 * second tab shows the scan log with a per-scan report, and a third manages quarantined files. All
 * data and settings go through static members of clsUsbGuard; the form reads from it, writes the
 * six checkbox settings back, and redraws its grids. Long jobs run on a background thread through
 * RunOnThread, which is guarded by the busy flag, and their results return to the UI thread
 * through Post.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using BellaVan.Classes;
using BellaVan.Classes.UsbGuard;

namespace BellaVan
{
    // محافظ فلش / هارد اکسترنال: ضد ویروسک روی دستگاه‌های قابل حمل.
    public class frmUsbGuard : frmJaltelin
    {
        #region  Fields

        /// <summary>
        /// Tab order matters: index 0 is drives and settings, 1 is the log, 2 is quarantine. Both
        /// the SelectedIndexChanged handler and RefreshFromGuard compare against these indexes.
        /// </summary>
        TabControl tabs;

        /// <summary>
        /// lblMessage is the footer status line shared by all three tabs, and most actions
        /// overwrite it. lblState shows the guard state on the main tab.
        /// </summary>
        Label lblMessage, lblState;
        PictureBox picGuard;

        // فلش‌های وصل‌شده
        DataGridView grdDrives;

        // لاگ
        DataGridView grdLog;
        TextBox txtDetail;
        /// <summary>
        /// Holds whatever LoadLog last fetched, up to 500 entries. SaveReport writes from this
        /// list, not from clsUsbGuard, so saving only covers what the log tab has loaded. It starts
        /// empty until the log tab is opened.
        /// </summary>
        List<UsbScanResult> log = new List<UsbScanResult>();

        // قرنطینه
        DataGridView grdQuarantine;
        Button btnRestore, btnDelete;

        // تنظیم‌ها
        CheckBox chkOn, chkClean, chkHidden, chkDefender, chkAutorun, chkNotify;

        Button btnScan, btnReveal;

        /// <summary>
        /// True only while LoadAll pushes stored settings into the checkboxes. Their CheckedChanged
        /// handlers then return early instead of writing the same values back.
        /// </summary>
        bool loading;
        /// <summary>
        /// Set and cleared on the UI thread by RunOnThread. While it is true, RunOnThread and
        /// RefreshFromGuard do nothing and LoadDrives keeps the scan buttons disabled.
        /// </summary>
        volatile bool busy;

        #endregion

        #region  Ctor

        /// <summary>
        /// The parameterless form opens centred on its parent.
        /// </summary>
        public frmUsbGuard()
            : this(false)
        {
        }

        /// <summary>
        /// standalone chooses a manual start position instead of centring on a parent form.
        /// </summary>
        public frmUsbGuard(bool standalone)
        {
            ModernFields = false;
            KeyPreview = true;

            Text = "محافظ فلش";

            // Size is clamped to the primary working area. For example, a 1366×728 area gives
            // Math.Min(1120, 1346) by Math.Min(740, 698), so the client size is 1120×698.
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1120, work.Width - 20),
                                  Math.Min(740, work.Height - 30));
            MinimumSize = new Size(860, 580);
            StartPosition = standalone ? FormStartPosition.Manual : FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);

            Icon = UsbGuardIcon.Get(GuardState.Normal, 32);
            ShowIcon = true;

            // Settings and drives are first read when the form is shown, not during construction.
            Shown += (o, e) => LoadAll();

            // KeyPreview lets the form see these keys even when a grid or checkbox has focus.
            KeyDown += (o, e) =>
            {
                if (e.KeyCode == Keys.Escape) Close();
                else if (e.KeyCode == Keys.F5) RefreshFromGuard();
            };
        }

        #endregion

        #region  Layout

        void BuildLayout()
        {
            tabs = new TabControl
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes, RightToLeftLayout = true,
                Font = CheckFormKit.Regular(10f),
                Padding = new Point(18, 6)
            };

            var tabMain = new TabPage("فلش\u200Cهای وصل\u200Cشده و تنظیم\u200Cها") { BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes };
            var tabLog = new TabPage("لاگ اسکن\u200Cها") { BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes };
            var tabQuarantine = new TabPage("قرنطینه") { BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes };

            BuildMain(tabMain);
            BuildLog(tabLog);
            BuildQuarantine(tabQuarantine);

            tabs.TabPages.Add(tabMain);
            tabs.TabPages.Add(tabLog);
            tabs.TabPages.Add(tabQuarantine);
            // Log and quarantine grids are loaded lazily, each time their tab is selected. The
            // drives tab is only reloaded by F5, the refresh button or an action. The message is
            // cleared first so the loader's own text, if any, replaces stale text from another
            // tab.
            tabs.SelectedIndexChanged += (o, e) =>
            {
                lblMessage.Text = "";
                if (tabs.SelectedIndex == 1) LoadLog();
                else if (tabs.SelectedIndex == 2) LoadQuarantine();
            };

            // lblMessage is created after BuildMain, BuildLog and BuildQuarantine. Those methods
            // only use it inside event handlers, which run later.
            lblMessage = new Label();
            Button btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Width = 130;
            btnClose.Click += (o, e) => Close();

            // WinForms docks controls in reverse order of adding. The banner (top) and footer
            // (bottom) claim their edges first, and the Fill tabs take the remaining space.
            Controls.Add(tabs);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnClose));
            Controls.Add(CheckFormKit.Banner(Text,
                "با وصل شدن فلش یا هارد اکسترنال، ویروس و میان\u200Cبر جعلی پیدا و قرنطینه می\u200Cشود و پوشه\u200Cهای مخفی\u200Cشده دوباره دیده می\u200Cشوند",
                "", InstallmentUi.Accent));
        }

        // نوار بالا: وضعیت + دکمه‌ها
        void BuildMain(TabPage page)
        {
            var head = new Panel { Dock = DockStyle.Top, Height = 60, BackColor = CheckFormKit.PageBack };

            picGuard = new PictureBox
            {
                Dock = DockStyle.Right, Width = 60,
                SizeMode = PictureBoxSizeMode.Zoom,
                Padding = new Padding(8),
                Image = UsbGuardIcon.Draw(96, GuardState.Normal)
            };

            lblState = new Label
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Bold(10f),
                ForeColor = CheckFormKit.Ink, TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                Padding = new Padding(10, 0, 4, 0)
            };

            // The Fill label is added before the right-docked picture, so the picture claims the
            // right edge and the label fills the rest.
            head.Controls.Add(lblState);
            head.Controls.Add(picGuard);

            var actions = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 66,
                FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(6, 10, 6, 6),
                BackColor = CheckFormKit.PageBack
            };
            btnScan = CheckFormKit.NewButton("اسکن و پاکسازی فلش", true);
            btnReveal = CheckFormKit.NewButton("فقط نمایان کردن مخفی\u200Cها", false);
            Button btnRefresh = CheckFormKit.NewButton("تازه\u200Cسازی (F5)", false);
            // In a RightToLeft flow panel the first button, scan, sits at the right edge.
            foreach (Button b in new[] { btnScan, btnReveal, btnRefresh })
            {
                b.Width = 190;
                actions.Controls.Add(b);
            }
            btnScan.Click += (o, e) => ScanSelected();
            btnReveal.Click += (o, e) => RevealSelected();
            btnRefresh.Click += (o, e) => RefreshFromGuard();

            // فلش‌های وصل‌شده
            grdDrives = CheckFormKit.Grid();
            // Column names double as keys for KeepLatin and must match the names passed to it.
            CheckFormKit.AddColumn(grdDrives, "drive", "درایو", 60);
            CheckFormKit.AddColumn(grdDrives, "model", "مدل دستگاه", 220);
            CheckFormKit.AddColumn(grdDrives, "label", "نام", 140);
            CheckFormKit.AddColumn(grdDrives, "serial", "سریال", 170);
            CheckFormKit.AddColumn(grdDrives, "size", "حجم", 110);
            CheckFormKit.AddColumn(grdDrives, "free", "خالی", 110);
            CheckFormKit.AddColumn(grdDrives, "format", "فایل\u200Cسیستم", 90);
            CheckFormKit.AddColumn(grdDrives, "last", "آخرین اسکن", 200).AutoSizeMode =
                DataGridViewAutoSizeColumnMode.Fill;
            KeepLatin(grdDrives, "drive", "model", "label", "serial", "format");

            // تنظیم‌ها
            SettingsCard card = InstallmentUi.Card("تنظیم\u200Cها");
            card.Dock = DockStyle.Bottom;
            card.Height = 246;
            chkOn = InstallmentUi.Check("محافظ فلش با ویندوز اجرا شود (با بسته بودن برنامه هم کار می\u200Cکند)", true);
            chkClean = InstallmentUi.Check("موارد خطرناک خودکار به قرنطینه برود (حذف نمی\u200Cشود و از «قرنطینه» قابل بازگردانی است)", true);
            chkHidden = InstallmentUi.Check("پوشه\u200Cها و فایل\u200Cهای مخفی\u200Cشده\u200Cی فلش همیشه نمایان شوند (خاموش: فقط وقتی نشانه\u200Cی ویروس پیدا شود)", true);
            chkDefender = InstallmentUi.Check("بعد از بررسی سریع، اسکن عمیق با آنتی\u200Cویروس ویندوز (Defender) هم انجام شود", true);
            chkAutorun = InstallmentUi.Check("اجرای خودکار برنامه از روی فلش (AutoRun) در ویندوز بسته شود", true);
            chkNotify = InstallmentUi.Check("نتیجه\u200Cی فلش سالم هم کنار ساعت اعلام شود", true);
            // Checkboxes are stacked 32 pixels apart starting at 44, so the sixth sits at 204,
            // inside the 246-pixel card.
            int cy = 44;
            foreach (CheckBox c in new[] { chkOn, chkClean, chkHidden, chkDefender, chkAutorun, chkNotify })
            {
                c.Location = new Point(16, cy);
                c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                card.Controls.Add(c);
                // Every toggle saves all settings immediately, except during LoadAll, where the
                // loading flag blocks it.
                c.CheckedChanged += (o, e) => SaveSettings();
                cy += 32;
            }

            // Add order sets docking: head is added last, so it takes the top edge above actions.
            // The card takes the bottom, and the grid fills what is left.
            page.Controls.Add(grdDrives);
            page.Controls.Add(card);
            page.Controls.Add(actions);
            page.Controls.Add(head);
        }

        // لاگ اسکن‌ها: جدول + جزئیات هر فلش
        void BuildLog(TabPage page)
        {
            var head = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 66,
                FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(6, 10, 6, 6),
                BackColor = CheckFormKit.PageBack
            };
            Button btnSaveReport = CheckFormKit.NewButton("ذخیره\u200Cی گزارش این اسکن", false);
            Button btnSaveAll = CheckFormKit.NewButton("ذخیره\u200Cی همه\u200Cی لاگ", false);
            foreach (Button b in new[] { btnSaveReport, btnSaveAll })
            {
                b.Width = 190;
                head.Controls.Add(b);
            }
            btnSaveReport.Click += (o, e) => SaveReport(false);
            btnSaveAll.Click += (o, e) => SaveReport(true);

            grdLog = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grdLog, "time", "تاریخ و ساعت اسکن", 175);
            CheckFormKit.AddColumn(grdLog, "device", "فلش", 220);
            CheckFormKit.AddColumn(grdLog, "serial", "سریال", 150);
            CheckFormKit.AddColumn(grdLog, "size", "حجم", 100);
            InstallmentUi.NumberColumn(grdLog, "entries", "بررسی\u200Cشده", 80);
            InstallmentUi.NumberColumn(grdLog, "found", "پیدا شده", 75);
            InstallmentUi.NumberColumn(grdLog, "quarantined", "قرنطینه", 70);
            InstallmentUi.NumberColumn(grdLog, "hidden", "نمایان\u200Cشده", 80);
            CheckFormKit.AddColumn(grdLog, "status", "وضعیت", 110).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            KeepLatin(grdLog, "device", "serial");
            grdLog.SelectionChanged += (o, e) => ShowDetail();

            txtDetail = new TextBox
            {
                Dock = DockStyle.Bottom, Height = 210,
                Multiline = true, ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle,
                Font = CheckFormKit.Regular(9.5f), ForeColor = CheckFormKit.Ink
            };

            page.Controls.Add(grdLog);
            // Added between the grid and the detail box, the splitter docks just above txtDetail
            // and lets the user resize it against the grid.
            page.Controls.Add(new Splitter { Dock = DockStyle.Bottom, Height = 5, BackColor = CheckFormKit.Hairline });
            page.Controls.Add(txtDetail);
            page.Controls.Add(head);
        }

        // قرنطینه: فایل‌هایی که مشکوک بودند و برداشته شده‌اند
        void BuildQuarantine(TabPage page)
        {
            var head = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 66,
                FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(6, 10, 6, 6),
                BackColor = CheckFormKit.PageBack
            };
            btnRestore = CheckFormKit.NewButton("بازگردانی به فلش", false);
            btnDelete = CheckFormKit.NewButton("حذف همیشگی", true);
            foreach (Button b in new[] { btnRestore, btnDelete })
            {
                b.Width = 190;
                head.Controls.Add(b);
            }
            btnRestore.Click += (o, e) => RestoreSelected();
            btnDelete.Click += (o, e) => DeleteSelected();

            grdQuarantine = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grdQuarantine, "time", "زمان", 150);
            CheckFormKit.AddColumn(grdQuarantine, "drive", "درایو", 70);
            CheckFormKit.AddColumn(grdQuarantine, "file", "فایل اصلی", 340);
            CheckFormKit.AddColumn(grdQuarantine, "reason", "دلیل", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            KeepLatin(grdQuarantine, "drive", "file");

            page.Controls.Add(grdQuarantine);
            page.Controls.Add(head);
        }

        // شماره‌های انگلیسی و حرف درایو در RTL به هم می‌ریختند ("0001 1/4"، "E:").
        static void KeepLatin(DataGridView grid, params string[] columns)
        {
            // For the named columns, the formatting event hands the grid the raw cell value and
            // sets FormattingApplied, so the grid skips its own formatting of those cells.
            HashSet<string> names = new HashSet<string>(columns);
            grid.CellFormatting += (o, e) =>
            {
                // Negative indexes are header cells and are left alone.
                if (e.RowIndex < 0 || e.ColumnIndex < 0
                    || !names.Contains(grid.Columns[e.ColumnIndex].Name)) return;
                e.Value = grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                e.FormattingApplied = true;
            };
        }

        #endregion

        #region  Data

        /// <summary>
        /// The loading flag brackets the six assignments so the CheckedChanged events they raise do
        /// not call back into clsUsbGuard. LoadDrives then also refreshes the state line through
        /// ShowState.
        /// </summary>
        void LoadAll()
        {
            loading = true;
            chkOn.Checked = clsUsbGuard.Enabled;
            chkClean.Checked = clsUsbGuard.AutoClean;
            chkHidden.Checked = clsUsbGuard.RevealAlways;
            chkDefender.Checked = clsUsbGuard.UseDefender;
            chkAutorun.Checked = clsUsbGuard.BlockAutorun;
            chkNotify.Checked = clsUsbGuard.NotifyClean;
            loading = false;
            LoadDrives();
        }

        // F5: تازه‌سازی همه‌ی اطلاعات.
        internal void RefreshFromGuard()
        {
            // While a background job runs, refresh does nothing; the job's completion callback
            // reloads the drives itself.
            if (busy) return;
            LoadDrives();
            if (tabs.SelectedIndex == 1) LoadLog();
            else if (tabs.SelectedIndex == 2) LoadQuarantine();
        }

        void SaveSettings()
        {
            // The four plain flags are written on every change, whichever box changed.
            if (loading) return;
            clsUsbGuard.AutoClean = chkClean.Checked;
            clsUsbGuard.RevealAlways = chkHidden.Checked;
            clsUsbGuard.UseDefender = chkDefender.Checked;
            clsUsbGuard.NotifyClean = chkNotify.Checked;
            // اجرای خودکار ویندوز را فقط وقتی عوض می‌کنیم که واقعاً فرق کرده باشد.
            if (chkAutorun.Checked != clsUsbGuard.BlockAutorun)
                clsUsbGuard.BlockAutorun = chkAutorun.Checked;
            // BlockAutorun and Configure are only touched when the checkbox differs from the
            // stored value. Enabling goes through Configure instead of a plain property.
            if (chkOn.Checked != clsUsbGuard.Enabled)
                clsUsbGuard.Configure(chkOn.Checked);
            ShowState();
        }

        /// <summary>
        /// Three texts: off (warning colour), on and running (paid colour), on but not yet running
        /// (normal ink). The icon only distinguishes on from off.
        /// </summary>
        void ShowState()
        {
            bool on = clsUsbGuard.Enabled;
            bool running = clsUsbGuard.Running();
            lblState.Text = !on
                ? "محافظ فلش خاموش است؛ فلش\u200Cها خودکار اسکن نمی\u200Cشوند."
                : running
                    ? "محافظ فلش فعال است؛ هر فلشی که وصل شود خودکار اسکن می\u200Cشود."
                    : "محافظ فلش روشن است ولی هنوز اجرا نشده (با ورود بعدی به ویندوز یا باز کردن برنامه بالا می\u200Cآید).";
            lblState.ForeColor = !on ? CheckFormKit.WarnInk
                : running ? InstallmentUi.PaidColor : CheckFormKit.Ink;

            // The old image is disposed only after the PictureBox holds the new one, so the
            // control never paints a disposed image.
            Image old = picGuard.Image;
            picGuard.Image = UsbGuardIcon.Draw(96, on ? GuardState.Normal : GuardState.Bad);
            if (old != null) old.Dispose();
        }

        /// <summary>
        /// Only the codes "found", "hidden" and "error" have their own text. Any other status,
        /// including null, shows as clean.
        /// </summary>
        static string StatusText(UsbScanResult r)
        {
            switch (r.Status)
            {
                case "found": return "آلوده بود";
                case "hidden": return "مخفی\u200Cها نمایان شد";
                case "error": return "انجام نشد";
                default: return "سالم";
            }
        }

        void LoadDrives()
        {
            // Up to 200 log entries are fetched once and searched per drive. A drive whose scans
            // are not among them shows as not yet scanned.
            List<UsbScanResult> results = clsUsbGuard.Log(200);
            grdDrives.Rows.Clear();
            foreach (UsbDriveRow d in clsUsbGuard.Drives())
            {
                // آخرین اسکن هر درایو از لاگ
                UsbScanResult last = results.FirstOrDefault(x =>
                    d.VolumeSerial.Length > 0 ? x.VolumeSerial == d.VolumeSerial : x.Drive == d.Letter);
                // An empty model falls back to a generic flash-card or external-disk name chosen
                // by Removable. An empty device serial falls back to the volume serial.
                int r = grdDrives.Rows.Add(
                    d.Letter,
                    d.Model.Length > 0 ? d.Model : (d.Removable ? "فلش / کارت حافظه" : "هارد اکسترنال"),
                    d.Label,
                    d.DeviceSerial.Length > 0 ? d.DeviceSerial : d.VolumeSerial,
                    clsUsbGuard.SizeText(d.Size),
                    clsUsbGuard.SizeText(d.Free),
                    d.Format,
                    last == null ? "هنوز اسکن نشده" : last.Time.ToString("yyyy/MM/dd HH:mm") + " — " + StatusText(last));
                // SelectedDrive reads the drive back from this Tag, so actions never parse cell
                // text.
                grdDrives.Rows[r].Tag = d;
            }

            ShowState();

            // Scan buttons need at least one drive and no running job. The message is only cleared
            // when idle, so the wait text of a running job survives a reload.
            btnScan.Enabled = btnReveal.Enabled = grdDrives.Rows.Count > 0 && !busy;
            if (grdDrives.Rows.Count == 0) lblMessage.Text = "فلشی وصل نیست.";
            else if (!busy) lblMessage.Text = "";
        }

        void LoadLog()
        {
            log = clsUsbGuard.Log(500);
            grdLog.Rows.Clear();
            foreach (UsbScanResult r in log)
            {
                // The found column adds quick findings and Defender threats; for example, 2
                // findings plus 1 threat shows 3.
                int i = grdLog.Rows.Add(
                    r.Time.ToString("yyyy/MM/dd HH:mm"),
                    clsUsbGuard.DeviceName(r.Model, r.Label, r.Drive),
                    r.DeviceSerial.Length > 0 ? r.DeviceSerial : r.VolumeSerial,
                    r.Size > 0 ? clsUsbGuard.SizeText(r.Size) : "",
                    r.Entries,
                    r.Findings.Count + r.DefenderThreats.Count,
                    r.Quarantined,
                    r.HiddenRestored,
                    StatusText(r));
                grdLog.Rows[i].Tag = r;
                // Infected scans are coloured as overdue and reveal-only scans as today; the rest
                // keep the default colour.
                if (r.Status == "found") grdLog.Rows[i].DefaultCellStyle.ForeColor = InstallmentUi.OverdueColor;
                else if (r.Status == "hidden") grdLog.Rows[i].DefaultCellStyle.ForeColor = InstallmentUi.TodayColor;
            }

            // With no log, the detail box is cleared, since ShowDetail is not called on this path.
            if (log.Count == 0)
            {
                txtDetail.Text = "";
                lblMessage.Text = "هنوز فلشی اسکن نشده است.";
            }
            else
            {
                int bad = log.Count(x => x.Status == "found");
                lblMessage.Text = clsDigits.Convert(log.Count + " اسکن ثبت شده؛ " + bad + " بار فلش آلوده بوده است.");
                // Called explicitly so the detail box matches the current row after the rows were
                // rebuilt.
                ShowDetail();
            }
        }

        void ShowDetail()
        {
            UsbScanResult r = grdLog.CurrentRow == null ? null : grdLog.CurrentRow.Tag as UsbScanResult;
            txtDetail.Text = r == null ? "" : clsUsbGuard.Report(r);
        }

        void SaveReport(bool all)
        {
            // The check is against the cached log list, so nothing can be saved before the log tab
            // has loaded.
            if (log.Count == 0) { lblMessage.Text = "لاگی برای ذخیره نیست."; return; }

            UsbScanResult one = grdLog.CurrentRow == null ? null : grdLog.CurrentRow.Tag as UsbScanResult;
            // A single report needs a selected row and returns silently without one; saving all
            // ignores the selection.
            if (!all && one == null) return;

            using (SaveFileDialog sfd = new SaveFileDialog { Filter = "فایل متنی|*.txt" })
            {
                sfd.FileName = all ? "UsbGuard-Log.txt" : "UsbGuard-Scan.txt";
                if (sfd.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // Reports are joined with a line of 60 dashes. Encoding.UTF8 writes a
                    // byte-order mark before the text.
                    string separator = Environment.NewLine + new string('-', 60) + Environment.NewLine;
                    File.WriteAllText(sfd.FileName,
                        all ? string.Join(separator, log.Select(clsUsbGuard.Report)) : clsUsbGuard.Report(one),
                        Encoding.UTF8);
                    lblMessage.Text = "گزارش ذخیره شد.";
                }
                catch (Exception ex)
                {
                    AppMessageBox.Show(this, "ذخیره\u200Cی گزارش انجام نشد: " + ex.Message, "محافظ فلش",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Restore and delete are only enabled while the quarantine has rows. The selection is
        /// taken from the grid's current row at click time.
        /// </summary>
        void LoadQuarantine()
        {
            grdQuarantine.Rows.Clear();
            List<UsbQuarantineRow> rows = clsUsbGuard.Quarantined();
            foreach (UsbQuarantineRow r in rows)
            {
                int i = grdQuarantine.Rows.Add(r.Time.ToString("yyyy/MM/dd HH:mm"), r.Drive, r.Original, r.Reason);
                grdQuarantine.Rows[i].Tag = r;
            }
            btnRestore.Enabled = btnDelete.Enabled = rows.Count > 0;
            lblMessage.Text = rows.Count == 0 ? "قرنطینه خالی است." : "";
        }

        UsbDriveRow SelectedDrive()
        {
            return grdDrives.CurrentRow == null ? null : grdDrives.CurrentRow.Tag as UsbDriveRow;
        }

        // اجرای کار روی ترد UI؛ اگر فرم بسته شده باشد کاری انجام نمی‌شود.
        void Post(Action action)
        {
            // Drops the action once the form is disposed or has no handle. The completion of a job
            // that outlives the form is then simply lost.
            if (IsDisposed || !IsHandleCreated) return;
            // BeginInvoke can still throw if the form closes between the check and this call; the
            // exception is swallowed so the worker thread ends quietly.
            try { BeginInvoke(action); }
            catch (Exception) { }
        }

        // اجرای کار روی ترد مستقل (اسکن عمیق Defender چند دقیقه طول می‌کشد و نباید
        // رابط را قفل کند). در غیر این صورت ترد UI قفل می‌شود.
        void RunOnThread(string wait, Func<string> work, Action<string> done)
        {
            // A second job is ignored while one is running. The buttons stay disabled and the wait
            // text and busy cursor stay up until done runs.
            if (busy) return;
            busy = true;
            btnScan.Enabled = btnReveal.Enabled = false;
            lblMessage.Text = wait;
            Cursor = Cursors.AppStarting;

            // An exception from work is logged and turned into an error string, so done always
            // receives text. Completion always goes back through Post to the UI thread.
            Thread t = new Thread(new ThreadStart(() =>
            {
                string result;
                try { result = work(); }
                catch (Exception exc)
                {
                    clsErrorLog.Write(exc, "محافظ فلش");
                    result = "خطا: " + exc.Message;
                }
                Post(() =>
                {
                    // busy is cleared before done runs, so a LoadDrives call inside done can
                    // re-enable the scan buttons.
                    busy = false;
                    Cursor = Cursors.Default;
                    lblMessage.Text = "";
                    done(result);
                });
            }))
            {
                IsBackground = true
            };
            // The worker thread runs in a single-threaded apartment. IsBackground keeps it from
            // holding the process open after the app exits.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        void ScanSelected()
        {
            // The letter is copied into a local so the worker thread never touches the grid.
            UsbDriveRow d = SelectedDrive();
            if (d == null) { lblMessage.Text = "فلش را از فهرست انتخاب کنید."; return; }

            string letter = d.Letter;
            UsbScanResult result = null;
            RunOnThread("در حال اسکن " + letter + " ...",
                () =>
                {
                    // The callback receives the quick-check result while the Defender scan
                    // continues. It posts a progress message and a drive reload to the UI thread.
                    result = clsUsbGuard.ScanDrive(letter, true, "manual",
                        quick =>
                        {
                            string text = "بررسی سریع " + letter + ": " + clsUsbGuard.Summary(quick, false) + " — اسکن عمیق آنتی\u200Cویروس ادامه دارد (ممکن است چند دقیقه طول بکشد)…";
                            Post(() =>
                            {
                                lblMessage.Text = text;
                                LoadDrivesQuiet();
                            });
                        });
                    return clsUsbGuard.Summary(result, true);
                },
                text =>
                {
                    LoadDrives();
                    // A null result means ScanDrive did not return a result, usually because it
                    // threw. text then holds RunOnThread's error string, so it is shown instead of
                    // a report.
                    if (result == null)
                    {
                        AppMessageBox.Show(this, text, "محافظ فلش", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    AppMessageBox.Show(this, clsUsbGuard.Report(result), "نتیجه\u200Cی اسکن " + letter,
                        MessageBoxButtons.OK, result.Infected ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
                    if (tabs.SelectedIndex == 1) LoadLog();
                });
        }

        void LoadDrivesQuiet()
        {
            // During a job, LoadDrives may still replace the message with the no-drive text.
            // Restoring the saved text keeps the progress message visible.
            string keep = lblMessage.Text;
            LoadDrives();
            lblMessage.Text = keep;
        }

        void RevealSelected()
        {
            // The revealed count is returned as a string to fit RunOnThread. TryParse then
            // separates a count from an error string.
            UsbDriveRow d = SelectedDrive();
            if (d == null) { lblMessage.Text = "فلش را از فهرست انتخاب کنید."; return; }

            string letter = d.Letter;
            RunOnThread("در حال نمایان کردن مخفی\u200Cهای " + letter + " ...",
                () => clsUsbGuard.RevealHidden(letter).ToString(),
                text =>
                {
                    // For example, "3" gives the three-items message, "0" gives the nothing-found
                    // message, and an error string is shown unchanged.
                    int n; bool parsed = int.TryParse(text, out n);
                    LoadDrives();
                    AppMessageBox.Show(this,
                        !parsed ? text
                            : n > 0 ? clsDigits.Convert(n + " پوشه یا فایل مخفی\u200Cشده در " + letter + " نمایان شد.")
                            : "پوشه یا فایل مخفی\u200Cشده\u200Cای در " + letter + " پیدا نشد.",
                        "محافظ فلش", MessageBoxButtons.OK, MessageBoxIcon.Information);
                });
        }

        UsbQuarantineRow SelectedQuarantine()
        {
            return grdQuarantine.CurrentRow == null ? null : grdQuarantine.CurrentRow.Tag as UsbQuarantineRow;
        }

        void RestoreSelected()
        {
            // The confirm dialog defaults to No. After the call the grid is reloaded whether or
            // not it worked.
            UsbQuarantineRow r = SelectedQuarantine();
            if (r == null) return;
            if (AppMessageBox.Show(this,
                    "این فایل به\u200Cخاطر مشکوک بودن به قرنطینه رفته است. فقط اگر مطمئن هستید که سالم است برگردانید.\n\n" + r.Original,
                    "بازگردانی از قرنطینه", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            // An empty string means success; any other text is shown as the error.
            string err = clsUsbGuard.RestoreQuarantined(r.Id);
            LoadQuarantine();
            lblMessage.Text = err.Length == 0 ? "فایل بازگردانده شد." : err;
        }

        void DeleteSelected()
        {
            // Uses the same confirm-then-reload pattern as restore, with No as the default button.
            UsbQuarantineRow r = SelectedQuarantine();
            if (r == null) return;
            if (AppMessageBox.Show(this, "فایل برای همیشه پاک شود؟\n\n" + r.Original,
                    "حذف از قرنطینه", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            // As with restore, an empty string from clsUsbGuard means the file was deleted.
            string err = clsUsbGuard.DeleteQuarantined(r.Id);
            LoadQuarantine();
            lblMessage.Text = err.Length == 0 ? "فایل پاک شد." : err;
        }

        #endregion
    }
}
