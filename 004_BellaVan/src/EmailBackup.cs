/*
 * Lists the backups that were mailed to one account and downloads the one the user picks, without
 * restoring it. frmEmailBackupList reads the mailbox when it is first shown, and again on request,
 * filling a grid whose rows carry their entries. On confirmation it downloads the chosen entry and
 * closes with OK, leaving the file path and the entry in two public fields for the caller. Both
 * mailbox jobs run through frmEmailProgress.Run, which shows a modal progress box, runs the work
 * on a background task and returns null on success, the Canceled sentinel, or an error text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// بازیابی پشتیبان از صندوق ایمیل. این فرم فقط فهرست را می‌خواند و فایل انتخاب‌شده را دانلود می‌کند؛
    /// هیچ‌چیز در دیتابیس نوشته نمی‌شود و بازگشایی در کد فرم فراخوان است.
    /// </summary>
    internal sealed class frmEmailBackupList : Form
    {
        /// <summary>
        /// Mailbox account used for both the listing and the download; it is fixed for the form's
        /// lifetime.
        /// </summary>
        private readonly MyEmailSettings account;
        private readonly DataGridView grid;
        private readonly Label lblStatus;

        /// <summary>
        /// Set only after a successful download, together with Selected, just before the form
        /// closes with OK; the caller reads both.
        /// </summary>
        public string DownloadedPath;
        public EmailBackupEntry Selected;
        /// <summary>
        /// Entries from the last successful read; a failed or cancelled read keeps the previous
        /// list and grid.
        /// </summary>
        private List<EmailBackupEntry> entries = new List<EmailBackupEntry>();

        public frmEmailBackupList(MyEmailSettings account)
        {
            this.account = account;
            UiKit.Form(this, "بازیابی پشتیبان از ایمیل", new Size(760, 460));
            Padding = new Padding(16);

            Label lblCaption = UiKit.Label("پشتیبان‌های فرستاده‌شده به " + account.Address.Trim(), true, false);
            lblCaption.Dock = DockStyle.Top; lblCaption.AutoSize = false; lblCaption.Height = 30; lblCaption.TextAlign = ContentAlignment.MiddleRight;

            grid = UiKit.Grid();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add(UiKit.TextColumn("when", "زمان پشتیبان", 26f));
            grid.Columns.Add(UiKit.TextColumn("db", "دفتر", 24f));
            grid.Columns.Add(UiKit.TextColumn("size", "حجم", 14f));
            grid.Columns.Add(UiKit.TextColumn("parts", "تعداد نامه", 12f));
            grid.Columns.Add(UiKit.TextColumn("machine", "کامپیوتر", 14f));
            grid.Columns.Add(UiKit.TextColumn("state", "وضعیت", 14f));
            // RowIndex is -1 for a header double-click, which must not start a restore.
            grid.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) RestoreClicked(); };

            lblStatus = UiKit.Label("", false, true);
            lblStatus.Dock = DockStyle.Bottom; lblStatus.AutoSize = false; lblStatus.Height = 28;
            lblStatus.TextAlign = ContentAlignment.MiddleRight;

            Button btnRestore = UiKit.Button("دریافت و بازیابی", true, false);
            Button btnReload = UiKit.Button("بارگذاری دوباره", false, false);
            Button btnCancel = UiKit.Button("انصراف", false, false);
            btnCancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel row = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 46, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, Padding = new Padding(0, 8, 0, 0) };
            row.Controls.Add(btnRestore); row.Controls.Add(btnReload); row.Controls.Add(btnCancel);

            // WinForms docks the last-added control first, so the button row takes the bottom
            // edge, the status label sits above it, the caption takes the top, and the grid, added
            // first, fills what remains.
            Controls.Add(grid);
            Controls.Add(lblCaption);
            Controls.Add(lblStatus);
            Controls.Add(row);
            CancelButton = btnCancel;

            btnRestore.Click += delegate { RestoreClicked(); };
            btnReload.Click += delegate { Reload(); };
            // The mailbox is read on Shown rather than in the constructor, so the progress box has
            // a visible owner.
            Shown += delegate { Reload(); };
        }

        private void Reload()
        {
            List<EmailBackupEntry> found = null;
            string error = frmEmailProgress.Run(this, "خواندن صندوق ایمیل", delegate(Action<string, int> progress, System.Threading.CancellationToken token)
            {
                // Listing messages carry no percentage, so each one is forwarded with -1, which
                // keeps the progress bar in marquee mode.
                found = clsEmailBackup.List(account, delegate(string text) { progress(text, -1); }, token);
            });
            // A cancelled read is silent and leaves the grid as it was.
            if (error == frmEmailProgress.Canceled)
                return;
            if (error != null)
            {
                lblStatus.Text = "صندوق ایمیل خوانده نشد.";
                AppMessageBox.Show(this, "صندوق ایمیل خوانده نشد:\n\n" + error, "بازیابی از ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // A null result is treated as an empty mailbox, so the grid clears and the "none
            // found" message shows.
            entries = found ?? new List<EmailBackupEntry>();
            grid.Rows.Clear();
            foreach (EmailBackupEntry entry in entries)
            {
                // CreatedUtc == DateTime.MinValue means no time is known and shows a blank cell.
                // An incomplete entry shows how many parts arrived, for example "ناقص (2 از 3)"
                // when 2 of 3 parts are present, with the digits passed through clsDigits.Convert.
                int i = grid.Rows.Add(
                    entry.CreatedUtc == DateTime.MinValue ? "" : clsEmailBackup.ShamsiText(entry.CreatedUtc.ToLocalTime()),
                    entry.DatabaseName + (string.Equals(entry.DatabaseName, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase) ? "  (دفتر جاری)" : ""),
                    clsEmailBackup.SizeText(entry.ZipSize),
                    clsDigits.Convert(entry.PartCount.ToString()),
                    entry.Machine,
                    entry.Complete ? "کامل" : clsDigits.Convert(string.Format("ناقص ({0} از {1})", entry.Parts.Count, entry.PartCount)));
                // The entry is kept on the row so RestoreClicked can read it back from CurrentRow
                // instead of matching by index.
                grid.Rows[i].Tag = entry;
                if (!entry.Complete) grid.Rows[i].DefaultCellStyle.ForeColor = UiKit.Danger;
            }
            lblStatus.Text = entries.Count == 0
                ? "پشتیبانی در صندوق ایمیل پیدا نشد. (اگر تازه فرستاده شده، چند دقیقه بعد دوباره بارگذاری کنید؛ پوشه هرزنامه هم جستجو می‌شود.)"
                : clsDigits.Convert(entries.Count.ToString() + " پشتیبان پیدا شد. جدیدترین بالاست؛ حجم نمایش‌داده‌شده حجم فشرده است.");
        }

        private void RestoreClicked()
        {
            EmailBackupEntry entry = grid.CurrentRow == null ? null : grid.CurrentRow.Tag as EmailBackupEntry;
            if (entry == null)
            {
                AppMessageBox.Show(this, "یک پشتیبان را از فهرست انتخاب کنید.", "بازیابی از ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Incomplete entries still appear, in the danger colour, but they cannot be
            // downloaded.
            if (!entry.Complete)
            {
                AppMessageBox.Show(this, "همه نامه‌های این پشتیبان در صندوق ایمیل نیست و قابل بازیابی نیست. پشتیبان دیگری را انتخاب کنید.", "بازیابی از ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!string.Equals(entry.DatabaseName, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase))
            {
                // Button2 (No) is the default, so pressing Enter by habit does not restore another
                // ledger's backup over the current one.
                DialogResult sure = AppMessageBox.Show(this,
                    "این پشتیبان از دفتر «" + entry.DatabaseName + "» است، نه دفتر جاری («" + clsPublic.CurrentDBName + "»). ادامه می‌دهید؟",
                    "بازیابی از ایمیل", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (sure != DialogResult.Yes)
                    return;
            }

            string path = null;
            string error = frmEmailProgress.Run(this, "دریافت پشتیبان از ایمیل", delegate(Action<string, int> progress, System.Threading.CancellationToken token)
            {
                // The download passes the real progress callback, so it can switch the bar to a
                // continuous percentage.
                path = clsEmailBackup.Download(account, entry, progress, token);
            });
            if (error == frmEmailProgress.Canceled)
                return;
            if (error != null)
            {
                AppMessageBox.Show(this, "پشتیبان دریافت نشد:\n\n" + error, "بازیابی از ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DownloadedPath = path;
            Selected = entry;
            // Setting DialogResult closes the modal form, so the path and the entry must be
            // assigned before this line.
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// فرم پیشرفت کوچک برای کارهای صندوق ایمیل، با دکمهٔ انصراف.
    /// </summary>
    internal sealed class frmEmailProgress : Form
    {
        /// <summary>
        /// The leading control character keeps this value distinct from any text
        /// clsMyEmail.Describe produces; callers compare with == (string value equality) to tell a
        /// cancel from a failure.
        /// </summary>
        public const string Canceled = "\u0001canceled";

        private readonly Label lblStatus;
        private readonly ProgressBar bar;
        private readonly Button btnCancel;
        /// <summary>
        /// Its token is passed to the work delegate; the Cancel button only requests cancellation,
        /// so the work must honour the token itself.
        /// </summary>
        private readonly System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource();
        private readonly Action<Action<string, int>, System.Threading.CancellationToken> work;
        /// <summary>
        /// Written by the background task and read by Run after ShowDialog returns; it stays null
        /// when the work succeeds.
        /// </summary>
        private string error;

        private frmEmailProgress(string title, Action<Action<string, int>, System.Threading.CancellationToken> work)
        {
            this.work = work;
            UiKit.Form(this, title, new Size(460, 150));
            MinimumSize = Size.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            // Without a control box the dialog cannot be closed from the title bar while work
            // runs; it closes only when the task finishes.
            ControlBox = false;
            BackColor = Color.White;

            lblStatus = UiKit.Label("در حال آماده‌سازی...", false, false);
            lblStatus.AutoSize = false;
            lblStatus.TextAlign = ContentAlignment.MiddleRight;
            lblStatus.SetBounds(20, 18, 420, 30);

            bar = new ProgressBar { Minimum = 0, Maximum = 100, Style = ProgressBarStyle.Marquee, MarqueeAnimationSpeed = 30 };
            bar.SetBounds(20, 54, 420, 18);

            btnCancel = UiKit.Button("انصراف", false, false);
            btnCancel.Location = new Point(20, 98);
            // Cancel disables itself and shows "cancelling" but does not close the form; the form
            // closes through the task continuation once the work actually stops.
            btnCancel.Click += delegate { btnCancel.Enabled = false; lblStatus.Text = "در حال لغو..."; cancel.Cancel(); };

            Controls.AddRange(new Control[] { lblStatus, bar, btnCancel });
            CancelButton = btnCancel;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The work starts on Shown, so the window handle exists before Report calls
            // BeginInvoke. LongRunning gives blocking mail I/O its own thread instead of holding a
            // pool thread.
            System.Threading.Tasks.Task.Factory.StartNew(delegate
            {
                try
                {
                    work(Report, cancel.Token);
                }
                catch (OperationCanceledException)
                {
                    error = Canceled;
                }
                catch (Exception ex)
                {
                    // Once cancel was requested, any exception, such as a socket closed mid-read,
                    // counts as a cancel and is not logged. Only real failures are described and
                    // written to the error log.
                    error = cancel.IsCancellationRequested ? Canceled : clsMyEmail.Describe(ex);
                    if (error != Canceled) clsErrorLog.Write(ex, Text);
                }
            }, System.Threading.Tasks.TaskCreationOptions.LongRunning).ContinueWith(delegate
            {
                // The continuation runs whether the work succeeded, failed or was cancelled.
                // Setting DialogResult on the UI thread ends ShowDialog in Run.
                if (!IsDisposed) BeginInvoke(new Action(delegate { DialogResult = DialogResult.OK; }));
            });
        }

        private void Report(string text, int percent)
        {
            // Reports that arrive before the handle exists or after disposal are dropped, because
            // BeginInvoke needs a live handle.
            if (IsDisposed || !IsHandleCreated) return;
            BeginInvoke(new Action(delegate
            {
                // After cancel, later progress text would overwrite the "cancelling" message, so
                // it is ignored.
                if (cancel.IsCancellationRequested) return;
                lblStatus.Text = text;
                if (percent < 0)
                {
                    bar.Style = ProgressBarStyle.Marquee;
                }
                else
                {
                    bar.Style = ProgressBarStyle.Continuous;
                    // Out-of-range values are clamped to the bar's 0–100 range, for example 130
                    // becomes 100 and -0 stays 0; any negative percent chooses marquee above.
                    bar.Value = Math.Max(0, Math.Min(100, percent));
                }
            }));
        }

        public static string Run(IWin32Window owner, string title, Action<Action<string, int>, System.Threading.CancellationToken> work)
        {
            using (frmEmailProgress form = new frmEmailProgress(title, work))
            {
                // With no owner the dialog centres on the screen instead of over a parent window.
                if (owner == null)
                    form.StartPosition = FormStartPosition.CenterScreen;
                form.ShowDialog(owner);
                // The form's error is read inside the using block, before disposal: null,
                // Canceled, or a message.
                return form.error;
            }
        }
    }
}
