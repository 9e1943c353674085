/*
 * Lets the user pick folders to watch for automatic OCR of document images, pair each folder with
 * an archive title, and follow the recognition log. The constructor builds the layout, and the
 * Load event then fills the title combo column and the folder grid from ArchiveKit and
 * clsOcrSettings. The shared titles list supplies both the combo items and the values that
 * SaveSettings reads back. The log grid is redrawn whenever the static ArchiveOcr.Changed event
 * fires. Scan Now always saves the grid before it scans, and Test Image runs OCR and matching off
 * the UI thread and only shows the outcome.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// پوشه\u200Cهای زیر نظر برای OCR خودکار مدارک.
    /// </summary>
    public class frmArchiveWatch : frmJaltelin
    {
        /// <summary>
        /// Shows whether the OCR engine is ready: ShowEngine turns it green with the executable
        /// path, or red with the reason it is not ready.
        /// </summary>
        private Label lblEngine;
        private DataGridView gridWatch;
        private DataGridView gridLog;
        private TextBox txtTest;
        private Label lblMessage;
        /// <summary>
        /// Kept in a field so FormClosed removes the same delegate instance; a second lambda would
        /// be a different delegate and would leave the static event holding this form.
        /// </summary>
        private Action changedHandler;

        // ردیف‌های نوع مدرک به‌صورت «عنوان کامل» نمایش داده می‌شوند
        private readonly List<ArchiveKit.Option> titles = new List<ArchiveKit.Option>();

        /// <summary>
        /// Sizes are capped to the primary screen's working area; for example, a 1366×728 area
        /// gives a ClientSize of 1100×688, because 728 − 40 = 688 is smaller than 760.
        /// </summary>
        public frmArchiveWatch()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "ثبت خودکار مدارک از پوشه (OCR)";
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1100, wa.Width - 20), Math.Min(760, wa.Height - 40));
            MinimumSize = new Size(Math.Min(900, wa.Width - 20), Math.Min(600, wa.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
            // Data is loaded on Load, after the controls exist and the handle is about to be
            // shown.
            Load += (s, e) => LoadAll();
            changedHandler = () =>
            {
                // BeginInvoke queues RefreshLog on the UI thread whichever thread raises Changed;
                // the handle and disposal check avoids calling BeginInvoke before the handle
                // exists or after the form is gone, where it would throw.
                if (IsHandleCreated && !IsDisposed) BeginInvoke(new Action(RefreshLog));
            };
            ArchiveOcr.Changed += changedHandler;
            FormClosed += (s, e) => ArchiveOcr.Changed -= changedHandler;
        }

        /// <summary>
        /// One column and six rows; the log grid gets the only percent row, so it takes all height
        /// left after the fixed and auto-sized rows.
        /// </summary>
        private void BuildLayout()
        {
            Font f = CheckFormKit.Regular(9f);
            TableLayoutPanel t = new TableLayoutPanel();
            t.Dock = DockStyle.Fill; t.ColumnCount = 1; t.RowCount = 6;
            t.Padding = new Padding(16, 12, 16, 8); t.RightToLeft = RightToLeft.Yes;
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));       // وضعیت موتور
            t.RowStyles.Add(new RowStyle(SizeType.Absolute, 150));  // جدول پوشه‌ها
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));       // دکمه‌ها
            t.RowStyles.Add(new RowStyle(SizeType.Percent, 100));   // جدول گزارش
            t.RowStyles.Add(new RowStyle(SizeType.Absolute, 150));  // آزمایش تصویر
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));       // پیام‌ها

            lblEngine = new Label();
            lblEngine.AutoSize = true; lblEngine.Font = f; lblEngine.Padding = new Padding(0, 0, 0, 8);
            lblEngine.MaximumSize = new Size(1000, 0);
            t.Controls.Add(lblEngine, 0, 0);

            gridWatch = CheckFormKit.Grid();
            gridWatch.AllowUserToAddRows = false;
            // The grid stays editable so the on/off checkbox and the title combo can change; the
            // folder column is editable too.
            gridWatch.ReadOnly = false;   // به‌خاطر ستون انتخاب (روشن/خاموش)
            gridWatch.Columns.Add(new DataGridViewCheckBoxColumn { Name = "colOn", HeaderText = "روشن", Width = 60 });
            gridWatch.Columns.Add(new DataGridViewTextBoxColumn
            { Name = "colFolder", HeaderText = "پوشه", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, FillWeight = 60 });
            gridWatch.Columns.Add(new DataGridViewComboBoxColumn
            { Name = "colTitle", HeaderText = "نوع مدرک (عنوان آرشیو)", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, FillWeight = 40, FlatStyle = FlatStyle.Flat });
            gridWatch.CurrentCellDirtyStateChanged += (s, e) =>
            {
                // Commits each checkbox or combo change at once, so Cell.Value holds the new
                // choice even while the cell is still being edited when SaveSettings reads it.
                if (gridWatch.IsCurrentCellDirty) gridWatch.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            // Cancels the default error dialog, which DataGridView shows when a combo cell value
            // is not one of the column's items.
            gridWatch.DataError += (s, e) => e.ThrowException = false;
            t.Controls.Add(gridWatch, 0, 1);

            FlowLayoutPanel row = new FlowLayoutPanel();
            row.AutoSize = true; row.Dock = DockStyle.Top;
            row.FlowDirection = FlowDirection.RightToLeft; row.WrapContents = true;
            row.Padding = new Padding(0, 8, 0, 8);
            // The FlowLayoutPanel runs right to left, so the buttons appear in this order starting
            // from the right edge.
            row.Controls.Add(MakeButton("افزودن پوشه", delegate { AddFolder(); }));
            row.Controls.Add(MakeButton("حذف ردیف", delegate { RemoveRow(); }));
            row.Controls.Add(MakeButton("ذخیره تنظیمات", delegate { SaveSettings(true); }));
            row.Controls.Add(MakeButton("بررسی همین الان", delegate { ScanNow(); }));
            row.Controls.Add(MakeButton("آزمایش تصویر", delegate { TestImage(); }));
            row.Controls.Add(MakeButton("مسیر برنامه OCR", delegate { PickEngine(); }));
            t.Controls.Add(row, 0, 2);

            gridLog = CheckFormKit.Grid();
            gridLog.ReadOnly = true;
            gridLog.Columns.Add(new DataGridViewTextBoxColumn { Name = "colTime", HeaderText = "زمان", Width = 80 });
            gridLog.Columns.Add(new DataGridViewTextBoxColumn { Name = "colFile", HeaderText = "فایل", Width = 240 });
            gridLog.Columns.Add(new DataGridViewTextBoxColumn { Name = "colStatus", HeaderText = "نتیجه", Width = 110 });
            gridLog.Columns.Add(new DataGridViewTextBoxColumn
            { Name = "colDetail", HeaderText = "توضیح", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            t.Controls.Add(gridLog, 0, 3);

            // آزمایش تصویر: تصویر مدرک را می‌خوانیم و نتیجه را نشان می‌دهیم
            txtTest = new TextBox();
            txtTest.Multiline = true; txtTest.ReadOnly = true;
            txtTest.ScrollBars = ScrollBars.Vertical;
            txtTest.Dock = DockStyle.Fill; txtTest.Font = f; txtTest.RightToLeft = RightToLeft.Yes;
            t.Controls.Add(txtTest, 0, 4);

            lblMessage = new Label();
            lblMessage.AutoSize = true; lblMessage.Font = f; lblMessage.Padding = new Padding(0, 6, 0, 0);
            t.Controls.Add(lblMessage, 0, 5);

            Controls.Add(t);
        }

        private static Button MakeButton(string text, EventHandler click)
        {
            Button b = new Button();
            b.Text = text; b.AutoSize = true; b.Padding = new Padding(10, 4, 10, 4);
            b.Margin = new Padding(0, 0, 8, 0);
            b.Click += click;
            return b;
        }

        /// <summary>
        /// Rebuilds titles first, because both the combo items and the matched row values come from
        /// it, so a restored cell value is always one of the listed items.
        /// </summary>
        private void LoadAll()
        {
            try
            {
                titles.Clear();
                foreach (ArchiveKit.TitleNode node in ArchiveKit.LoadTitles())
                    titles.Add(new ArchiveKit.Option { Id = node.Id, Text = node.Path });

                DataGridViewComboBoxColumn titleCol = (DataGridViewComboBoxColumn)gridWatch.Columns["colTitle"];
                titleCol.Items.Clear();
                foreach (ArchiveKit.Option o in titles) titleCol.Items.Add(o);

                gridWatch.Rows.Clear();
                foreach (clsOcrSettings.Watch w in clsOcrSettings.Watches())
                {
                    int index = gridWatch.Rows.Add(w.Enabled, w.Folder);
                    ArchiveKit.Option found = titles.FirstOrDefault(t => t.Id == w.TitleId);
                    // A saved TitleId that matches no current title leaves the cell empty, and
                    // SaveSettings then refuses to save until a title is chosen.
                    if (found != null) gridWatch.Rows[index].Cells["colTitle"].Value = found;
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بارگذاری فرم ثبت خودکار مدارک"); }
            // Runs after the catch as well, so the engine label and the log appear even when
            // loading titles or watches fails.
            ShowEngine();
            RefreshLog();
        }

        private void ShowEngine()
        {
            // A null reason means the engine is ready; any other value is shown as the red
            // message.
            string reason = clsOcr.NotReadyReason();
            if (reason == null)
            {
                lblEngine.ForeColor = Color.FromArgb(21, 128, 61);
                lblEngine.Text = "موتور OCR آماده است: " + clsOcr.FindExe();
            }
            else
            {
                lblEngine.ForeColor = Color.FromArgb(185, 28, 28);
                lblEngine.Text = reason + ". با «مسیر برنامه OCR» برنامه tesseract و پوشه tessdata که fas.traineddata در آن است را نشان دهید.";
            }
        }

        private void RefreshLog()
        {
            gridLog.Rows.Clear();
            List<ArchiveOcr.LogItem> log = ArchiveOcr.Log();
            // At most 200 entries, in the order ArchiveOcr.Log returns them; the grid is cleared
            // first, so each refresh replaces the rows.
            foreach (ArchiveOcr.LogItem item in log.Take(200))
            {
                int index = gridLog.Rows.Add(
                    clsDigits.Convert(item.Time.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)),
                    clsDigits.Convert(item.File), item.Status, clsDigits.Convert(item.Detail));
                // The success status is shown green and any other non-empty status amber; an empty
                // status keeps the default colour.
                if (item.Status == "ثبت شد")
                    gridLog.Rows[index].DefaultCellStyle.ForeColor = Color.FromArgb(21, 128, 61);
                else if (item.Status != "")
                    gridLog.Rows[index].DefaultCellStyle.ForeColor = Color.FromArgb(180, 83, 9);
            }
            // The Busy flag decides whether the label reports work in progress or the general
            // hint.
            lblMessage.Text = ArchiveOcr.Busy ? "در حال خواندن و ثبت تصویرها ..."
                : "پوشه\u200Cهای روشن هر ۱۵ ثانیه بررسی می\u200Cشوند؛ تصویر بررسی\u200Cنشده در زیرپوشه «نیاز به بررسی» می\u200Cماند و متن خوانده\u200Cشده\u200Cاش کنار آن ذخیره می\u200Cشود.";
        }

        private void AddFolder()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = "پوشه\u200Cای که تصویر مدارک در آن گذاشته می\u200Cشود";
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // The new row starts enabled but has no title; the current cell moves to the title
                // column only when titles exist to choose from.
                int index = gridWatch.Rows.Add(true, dialog.SelectedPath);
                if (gridWatch.Rows[index].Cells["colTitle"].Value == null && titles.Count > 0)
                    gridWatch.CurrentCell = gridWatch.Rows[index].Cells["colTitle"];
            }
        }

        private void RemoveRow()
        {
            // This only removes the row from the grid; the change is stored when SaveSettings
            // runs.
            if (gridWatch.CurrentRow != null) gridWatch.Rows.Remove(gridWatch.CurrentRow);
        }

        /// <summary>ذخیره تنظیمات؛ true یعنی همه ردیف‌ها درست بودند.</summary>
        private bool SaveSettings(bool report)
        {
            // Works all or nothing: rows with a blank folder are skipped, and the first row that
            // has a folder but no title shows a warning and returns false before anything is
            // saved.
            List<clsOcrSettings.Watch> watches = new List<clsOcrSettings.Watch>();
            foreach (DataGridViewRow row in gridWatch.Rows)
            {
                string folder = Convert.ToString(row.Cells["colFolder"].Value) ?? "";
                ArchiveKit.Option title = row.Cells["colTitle"].Value as ArchiveKit.Option;
                if (folder.Trim().Length == 0) continue;       // ردیف خالی
                if (title == null)
                {
                    AppMessageBox.Show("برای پوشه «" + folder + "» نوع مدرک را انتخاب کنید.", "ثبت خودکار مدارک", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                watches.Add(new clsOcrSettings.Watch
                {
                    Enabled = row.Cells["colOn"].Value is bool && (bool)row.Cells["colOn"].Value,
                    TitleId = title.Id,
                    Folder = folder.Trim()
                });
            }
            // The executable and data paths are passed back unchanged, so only the watch list
            // changes here.
            clsOcrSettings.Save(watches, clsOcrSettings.ExePath, clsOcrSettings.DataPath);
            if (report) lblMessage.Text = "تنظیمات ذخیره شد.";
            return true;
        }

        private void ScanNow()
        {
            // Saves first so the scan uses the grid as shown; invalid rows stop the scan.
            if (!SaveSettings(false)) return;
            ShowEngine();
            // The engine label is refreshed before this check, so a failed check leaves its reason
            // visible.
            if (clsOcr.NotReadyReason() != null) return;
            ArchiveOcr.ScanNow();
            RefreshLog();
        }

        /// <summary>
        /// Points settings at a chosen tesseract executable and a tessdata folder holding
        /// fas.traineddata.
        /// </summary>
        private void PickEngine()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "برنامه tesseract را انتخاب کنید";
                dialog.Filter = "tesseract|tesseract*";   // tesseract.exe on Windows, tesseract elsewhere
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // Guesses tessdata beside the executable; for example, /usr/bin/tesseract gives
                // /usr/bin/tessdata, and a null directory becomes an empty prefix.
                string data = Path.Combine(Path.GetDirectoryName(dialog.FileName) ?? "", "tessdata");
                // Data kept elsewhere (Debian: /usr/share/tesseract-ocr/5/tessdata) is pointed at by hand.
                if (!File.Exists(Path.Combine(data, "fas.traineddata")))
                    using (FolderBrowserDialog folder = new FolderBrowserDialog { Description = "پوشه tessdata که fas.traineddata در آن است" })
                        data = folder.ShowDialog(this) == DialogResult.OK ? folder.SelectedPath : "";
                // The watch list is re-read from stored settings, not from the grid, and the data
                // path is kept only if fas.traineddata is really there; cancelling the folder
                // dialog gives an empty path, which falls back to the current DataPath.
                clsOcrSettings.Save(clsOcrSettings.Watches(), dialog.FileName,
                    File.Exists(Path.Combine(data, "fas.traineddata")) ? data : clsOcrSettings.DataPath);
                ShowEngine();
            }
        }

        /// <summary>آزمایشی روی یک تصویر دلخواه: نتیجه فقط نمایش داده می\u200Cشود.</summary>
        private void TestImage()
        {
            // Checks the engine before asking for an image, so no file dialog opens when OCR
            // cannot run.
            string reason = clsOcr.NotReadyReason();
            if (reason != null)
            {
                AppMessageBox.Show(reason, "ثبت خودکار مدارک", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string path;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "تصویر مدرک";
                dialog.Filter = "تصویر|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff";
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                path = dialog.FileName;
            }
            Cursor = Cursors.WaitCursor;
            txtTest.Text = "در حال خواندن ...";
            DateTime start = DateTime.Now;
            // OCR and matching run on the thread pool so the form stays responsive; the
            // continuation is scheduled on the UI synchronization context, so it can touch the
            // controls directly.
            System.Threading.Tasks.Task.Run(() =>
            {
                string text = clsOcr.Read(path, ArchiveOcr.HasCandidate);
                ArchiveOcr.Outcome result = ArchiveOcr.Match(ArchiveOcr.BuildIndex(), text);
                return new KeyValuePair<string, ArchiveOcr.Outcome>(text, result);
            }).ContinueWith(t =>
            {
                // The cursor is reset before the disposal check.
                Cursor = Cursors.Default;
                if (IsDisposed) return;
                // For a faulted task, t.Result would throw an AggregateException, so the innermost
                // exception's message is shown and the method returns.
                if (t.Exception != null) { txtTest.Text = "خطا: " + t.Exception.GetBaseException().Message; return; }
                ArchiveOcr.Outcome result = t.Result.Value;
                // A matched person shows the person, field and number, plus a note when the number
                // was repaired; otherwise the Outcome message is shown.
                string verdict = result.Person != null
                    ? "شخص پیدا شد: " + result.Person.Display(true) + "  ←  " + result.Field + " " + result.Number
                      + (result.Repaired ? " (رقم اشتباه خوانده\u200Cشده اصلاح شد)" : "")
                    : result.Message;
                // Wall time covers OCR and matching, rounded to tenths: 3.46 s becomes 3.5,
                // formatted with a dot by the invariant culture before clsDigits.Convert.
                double seconds = Math.Round((DateTime.Now - start).TotalSeconds, 1);
                // The raw OCR text follows a separator, with \n replaced by Environment.NewLine so
                // the multiline TextBox breaks lines.
                txtTest.Text = clsDigits.Convert(verdict + "   (" + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ثانیه)")
                    + Environment.NewLine + "-----" + Environment.NewLine + t.Result.Key.Replace("\n", Environment.NewLine);
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
