/*
 * Creates a backup file of a chosen financial book, or restores a backup file onto a chosen book;
 * the Tag set by the caller picks the mode once, in OnLoad. Build lays out a book card shared by
 * both modes and a file card for the chosen mode, then fills the book list and runs BookChanged to
 * show the book's details. Every long operation goes through Run, which does the work on a
 * background task, sends progress to the UI thread through Report, and calls a completion callback
 * back on the UI thread. While work runs, the busy flag blocks input and closing. In restore mode
 * a file must first be staged and its header read by LoadRestoreFile, and only then can
 * StartRestore run; StartRestore may take a safety backup first and roll back to it if the book
 * guard refuses the restored data. Any staged copy is deleted by DiscardStaged when another file
 * is loaded, after a successful restore, and when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// کپی پشتیبان: گرفتن فایل پشتیبان از یک دفتر (و روی فلش / SD / کارت حافظه /
    /// کامپیوتر دیگری حفظ کردن آن)، و بازیابی آن.
    /// </summary>
    public class frmRestoreBackUp : frmJaltelin
    {
        /// <summary>
        /// Current-user registry key that holds the last folder used for backups; LastFolder reads
        /// it and SaveFolder writes it, and both ignore any registry error.
        /// </summary>
        private const string RegistryPath = @"Software\NorroraSetting\Backup";
        /// <summary>
        /// Filter for the open-file dialog in restore mode: backup extensions first, then all
        /// files.
        /// </summary>
        private const string FileFilter = "فایل پشتیبان (*.asr;*.bak)|*.asr;*.bak|همه فایل‌ها (*.*)|*.*";

        /// <summary>
        /// Set once in OnLoad and never changed afterwards; every branch between backup and restore
        /// behaviour reads this flag.
        /// </summary>
        private bool restoreMode;
        /// <summary>
        /// placed makes Build run only once. busy is true from the start of Run until just before
        /// its completion callback, and it blocks new operations, closing, Enter-loading, path-note
        /// updates and late progress reports.
        /// </summary>
        private bool placed, busy;
        /// <summary>
        /// Both cards are created in Build; the Place* methods position their children using the
        /// cards' current widths.
        /// </summary>
        private SettingsCard bookCard, fileCard;
        /// <summary>
        /// Created only by PlaceBackupCard or PlaceRestoreCard, so they are null until Build has
        /// run; SetBusy checks for null before using them.
        /// </summary>
        private KitButton btnBrowse, btnSecond;
        private Button btnStart, btnClose;
        /// <summary>
        /// A new source is made for every Run; CloseOrCancel cancels it only when the running
        /// operation allows cancelling.
        /// </summary>
        private CancellationTokenSource cancel;
        /// <summary>
        /// Copied from Run's canCancel argument. Backup and file reading pass true; restore and
        /// rollback pass false, so the Close/Stop button stays disabled while they run.
        /// </summary>
        private bool cancelable;

        // فقط در حالت بازیابی
        private string sqlPath;           // مسیر فایلی که SQL Server برای خواندن می‌بیند
        /// <summary>
        /// Kept only for display and for the audit log entry; the restore itself reads sqlPath.
        /// </summary>
        private string sourcePath;        // همان فایل، روی چشم مدیر
        /// <summary>
        /// True only when StageForRead made a copy of the file, so DiscardStaged never deletes the
        /// file the user picked.
        /// </summary>
        private bool stagedCopy;          // کپی فایل در پوشه کار SQL Server (شبکه)
        /// <summary>
        /// Header of the loaded backup file. It is null until LoadRestoreFile succeeds and again
        /// after a restore finishes; StartRestore will not proceed without it.
        /// </summary>
        private SqlBackupInfo info;

        // دفتر و نام فایل
        private readonly ComboBox cmbBook = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label lblBookInfo = new Label();
        private readonly TextBox txtFolder = new TextBox { RightToLeft = RightToLeft.No };
        private readonly TextBox txtFileName = new TextBox { RightToLeft = RightToLeft.No };
        private readonly TextBox txtFile = new TextBox { RightToLeft = RightToLeft.No };
        /// <summary>
        /// A single checkbox whose meaning depends on the mode: in backup mode it requests
        /// verification after writing, in restore mode it requests a safety backup before
        /// overwriting.
        /// </summary>
        private readonly CheckBox chkOption = new CheckBox();
        private readonly Panel pnlFileInfo = new Panel();
        private readonly Label lblFileInfo = new Label();
        private readonly Label lblNote = new Label();
        private readonly Label lblStatus = new Label();
        private readonly ProgressBar bar = new ProgressBar { Minimum = 0, Maximum = 100 };
        /// <summary>
        /// Shows the full path when it is too long for the text box.
        /// </summary>
        private readonly ToolTip pathTip = new ToolTip();
        // مدیر نام فایل را دست نزده → هر چه دفتر عوض می‌شود نام به همان دفتر برگردانده شود
        private bool autoName = true;

        /// <summary>
        /// Only window properties are set here. The controls are built in OnLoad because the mode
        /// comes from Tag, and a caller can only set Tag after the constructor returns.
        /// </summary>
        public frmRestoreBackUp()
        {
            ModernFields = false;
            KeyPreview = true;
            ClientSize = new Size(700, 600);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            RightToLeft = RightToLeft.Yes;
            Text = "کپی پشتیبان";
        }

        // ─── دفتر جاری (انتخاب‌شده) ───────────────────────────
        private string CurrentBook
        {
            get
            {
                // Falls back to the program's open database when nothing is selected, for example
                // when the list came back empty.
                var item = cmbBook.SelectedItem as BookItem;
                return item != null ? item.Database : clsPublic.CurrentDBName;
            }
        }

        /// <summary>
        /// Display title matching CurrentBook; used in confirmation and result messages, including
        /// the "(current book)" suffix when present.
        /// </summary>
        private string CurrentBookTitle
        {
            get
            {
                var item = cmbBook.SelectedItem as BookItem;
                return item != null ? item.Text : clsPublic.CurrentDBName;
            }
        }

        // ─── ساخت ──────────────────────────────────────────────
        protected override void OnLoad(EventArgs e)
        {
            // The placed guard stops a second load from adding the controls twice; the designer
            // never builds them.
            if (!placed && !DesignMode)
            {
                placed = true;
                // Any Tag other than "backup" (compared without regard to case), null included,
                // opens the form in restore mode.
                restoreMode = Tag == null || !string.Equals(Tag.ToString(), "backup", StringComparison.OrdinalIgnoreCase);
                Build();
            }
            base.OnLoad(e);
        }

        private void Build()
        {
            // Title, accent colour, card captions and button text all come from the mode, so
            // restoreMode must be set before Build runs.
            Text = restoreMode ? "بازیابی کپی پشتیبان" : "تهیه کپی پشتیبان";
            var accent = restoreMode ? Color.FromArgb(217, 119, 6) : CheckFormKit.Accent;
            bookCard = CheckFormKit.FieldCard(restoreMode ? "بازیابی روی دفتر" : "دفتر مالی", accent);
            fileCard = CheckFormKit.FieldCard("فایل پشتیبان", accent);

            var body = CheckFormKit.Root(new float[] { 150, 0 });
            body.Controls.Add(bookCard, 0, 0);
            body.Controls.Add(fileCard, 0, 1);

            btnStart = CheckFormKit.NewButton(restoreMode ? "شروع بازیابی" : "شروع تهیه پشتیبان", true);
            btnStart.Name = "btnStartBackup";
            btnStart.Width = 190;
            // One Start button serves both modes and dispatches on restoreMode each time it is
            // clicked.
            btnStart.Click += delegate { if (restoreMode) StartRestore(); else StartBackup(); };
            btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Name = "btnCloseBackup";
            btnClose.Width = 130;
            // The Close button also acts as Stop while an operation runs; see CloseOrCancel.
            btnClose.Click += delegate { CloseOrCancel(); };
            var help = CheckFormKit.Footer(new Label(), new[] { btnStart, btnClose });
            string sub = restoreMode
                ? "اطلاعات دفتر انتخاب‌شده کامل با اطلاعات فایل پشتیبان جایگزین می‌شود؛ پیش از آن از اطلاعات فعلی پشتیبان ایمنی گرفته می‌شود"
                : "از همه اطلاعات دفتر مالی یک فایل پشتیبان کامل گرفته می‌شود؛ فایل را روی فلش یا کامپیوتر دیگری هم نگه دارید";
            Controls.Add(body);
            Controls.Add(help);
            Controls.Add(CheckFormKit.Banner(Text, sub,
                ((char)(restoreMode ? 0xE777 : 0xE74E)).ToString(), accent));
            FormStyler.StyleShell(this);
            // No default button, so Enter never starts a backup or restore by accident; in remote
            // restore mode Enter is handled in ProcessCmdKey to load the typed path instead.
            AcceptButton = null;
            // Forces layout before fields are placed, because the Place* methods compute positions
            // from the cards' Width.
            PerformLayout();

            PlaceBookCard();
            if (restoreMode) PlaceRestoreCard(); else PlaceBackupCard();
            PlaceStatus();

            // The list is filled before SelectedIndexChanged is subscribed, so setting the
            // selection during filling does not fire BookChanged repeatedly; BookChanged is then
            // called once explicitly.
            LoadBooks();
            cmbBook.SelectedIndexChanged += delegate { BookChanged(); };
            BookChanged();
        }

        // ─── ریختن فیلدها ───

        private static Label Muted(Label l, Control parent, Rectangle bounds, AnchorStyles anchor)
        {
            // Turns a label into a fixed-size, ellipsised, muted right-to-left caption inside the
            // given parent and returns the same label, so callers can change it further.
            l.Parent = parent;
            l.AutoSize = false;
            l.AutoEllipsis = true;
            l.BackColor = Color.Transparent;
            l.Font = CheckFormKit.Regular(8.25f);
            l.ForeColor = CheckFormKit.Muted;
            l.RightToLeft = RightToLeft.Yes;
            l.TextAlign = ContentAlignment.MiddleLeft;
            l.Bounds = bounds;
            l.Anchor = anchor;
            return l;
        }

        /// <summary>
        /// Usable width inside a card: 16 pixels of margin on each side, which matches the x of 16
        /// used throughout.
        /// </summary>
        private int Inner(Control card) { return card.Width - 32; }

        private void PlaceBookCard()
        {
            int top = 48;
            var anchor = AnchorStyles.Top | AnchorStyles.Right;
            CheckFormKit.PlaceField(bookCard, "دفتر", cmbBook, 16, Inner(bookCard), top, anchor);
            Muted(lblBookInfo, bookCard, new Rectangle(16, top + 64, Inner(bookCard), 20), anchor);
        }

        private void PlaceBackupCard()
        {
            int top = 48, label = 150, gap = 8;
            var anchor = AnchorStyles.Top | AnchorStyles.Right;

            // Text box width is the inner width less two button slots of 158 (150 plus gap 8). For
            // a 668-wide card: inner 636, text 320, textRight 332, buttonRight 174,
            // firstButtonRight 16. In general firstButtonRight always works out to 16, the left
            // margin, whatever the card width.
            int availableText = Inner(fileCard) - 2 * (label + gap);
            int textRight = fileCard.Width - 16 - availableText;
            int buttonRight = textRight - gap - label;
            int firstButtonRight = buttonRight - gap - label;
            CheckFormKit.PlaceField(fileCard, "پوشه ذخیره", txtFolder, textRight, availableText, top, anchor);
            btnBrowse = new KitButton("انتخاب پوشه...", null, ((char)0xE838).ToString(), false, CheckFormKit.Accent);
            btnBrowse.Click += delegate { BrowseFolder(); };
            CheckFormKit.PlaceButton(fileCard, btnBrowse, buttonRight, label, top, anchor);
            btnSecond = new KitButton("باز کردن پوشه", null, ((char)0xE8DA).ToString(), false, CheckFormKit.Accent);
            btnSecond.Click += delegate { OpenFolder(); };
            CheckFormKit.PlaceButton(fileCard, btnSecond, firstButtonRight, label, top, anchor);

            top += 70;
            CheckFormKit.PlaceField(fileCard, "نام فایل", txtFileName, 16, Inner(fileCard), top, anchor);
            txtFileName.TextChanged += delegate
            {
                // Only typing while the box has focus turns autoName off; the text BookChanged
                // sets happens while the combo has focus, so automatic naming continues.
                if (txtFileName.Focused) autoName = false;
                UpdatePathNote();
            };
            txtFolder.TextChanged += delegate { UpdatePathNote(); };

            top += 72;
            // Verification is on by default; the value is read from chkOption when StartBackup
            // runs.
            PlaceCheck("پس از تهیه، سلامت فایل پشتیبان بررسی شود (کمی بیشتر طول می‌کشد)", top, true);
            top += 30;
            Muted(lblNote, fileCard, new Rectangle(16, top, Inner(fileCard), 40), anchor);
            lblNote.TextAlign = ContentAlignment.TopLeft;

            // When SQL Server is local, the folder is chosen only through the dialog. Otherwise
            // the folder is the server's backup directory, and browsing or opening is disabled
            // because those dialogs would show this computer's disks.
            if (clsSqlBackup.IsLocal)
            {
                txtFolder.ReadOnly = true;
                txtFolder.BackColor = Color.White;
                // Starts from the last folder used, or the default folder under Documents when
                // none is stored or it no longer exists.
                ShowPath(txtFolder, LastFolder());
            }
            else
            {
                btnBrowse.Enabled = btnSecond.Enabled = false;
                txtFolder.Text = clsSqlBackup.ServerBackupDirectory();
            }
        }

        private void PlaceRestoreCard()
        {
            int top = 48, label = 150, gap = 8;
            var anchor = AnchorStyles.Top | AnchorStyles.Right;

            // Same layout arithmetic as the backup card: a text box on the right and two 150-wide
            // buttons to its left, the second at x 16.
            int availableText = Inner(fileCard) - 2 * (label + gap);
            int textRight = fileCard.Width - 16 - availableText;
            int buttonRight = textRight - gap - label;
            int secondButtonRight = buttonRight - gap - label;
            CheckFormKit.PlaceField(fileCard, clsSqlBackup.IsLocal ? "فایل پشتیبان" : "مسیر فایل روی کامپیوتر سرور (Enter)",
                txtFile, textRight, availableText, top, anchor);
            btnBrowse = new KitButton("انتخاب فایل...", null, ((char)0xE838).ToString(), false, CheckFormKit.Accent);
            btnBrowse.Click += delegate { BrowseFile(); };
            CheckFormKit.PlaceButton(fileCard, btnBrowse, buttonRight, label, top, anchor);
            btnSecond = new KitButton("از ایمیل...", null, ((char)0xE715).ToString(), false, CheckFormKit.Accent);
            btnSecond.Click += delegate { RestoreFromEmail(); };
            CheckFormKit.PlaceButton(fileCard, btnSecond, secondButtonRight, label, top, anchor);
            new ToolTip().SetToolTip(btnSecond,
                "فهرست پشتیبان‌هایی که به ایمیل فرستاده شده‌اند (تنظیمات ← ایمیل ← پشتیبان خودکار به ایمیل)");

            top += 70;
            pnlFileInfo.Parent = fileCard;
            pnlFileInfo.BackColor = CheckFormKit.HeaderBack;
            pnlFileInfo.SetBounds(16, top, Inner(fileCard), 70);
            pnlFileInfo.Anchor = anchor;
            // Draws a one-pixel border; Width - 1 and Height - 1 keep the right and bottom edges
            // inside the panel.
            pnlFileInfo.Paint += delegate(object s, PaintEventArgs e)
            {
                using (var pen = new Pen(CheckFormKit.Hairline))
                    e.Graphics.DrawRectangle(pen, 0, 0, pnlFileInfo.Width - 1, pnlFileInfo.Height - 1);
            };
            lblFileInfo.Parent = pnlFileInfo;
            lblFileInfo.Dock = DockStyle.Fill;
            lblFileInfo.Padding = new Padding(12, 6, 12, 6);
            lblFileInfo.Font = CheckFormKit.Regular(9);
            lblFileInfo.ForeColor = CheckFormKit.Muted;
            lblFileInfo.RightToLeft = RightToLeft.Yes;
            lblFileInfo.TextAlign = ContentAlignment.MiddleLeft;
            // info is still null here, so this shows the prompt asking the user to pick a file.
            ShowFileInfo();

            top += 82;
            // The safety-backup option is on by default; turning it off leads to a second
            // confirmation in StartRestore.
            PlaceCheck("پیش از بازیابی، از اطلاعات فعلی همین دفتر پشتیبان ایمنی گرفته شود (پیشنهاد می‌شود)", top, true);
            top += 30;
            Muted(lblNote, fileCard, new Rectangle(16, top, Inner(fileCard), 20), anchor);

            if (clsSqlBackup.IsLocal)
            {
                txtFile.ReadOnly = true;
                txtFile.BackColor = Color.White;
                // The box is read-only locally, so a double-click opens the file dialog as a
                // shortcut to Browse.
                txtFile.DoubleClick += delegate { BrowseFile(); };
            }
            else
            {
                // With a remote server the path must be one the server can see; the user types it
                // and presses Enter, which ProcessCmdKey turns into LoadRestoreFile.
                btnBrowse.Enabled = false;
                lblNote.Text = "SQL Server روی کامپیوتر دیگری است؛ مسیر کامل فایل را روی همان کامپیوتر بنویسید و Enter بزنید.";
            }
            // Start stays disabled until a file has been read successfully.
            btnStart.Enabled = false;
        }

        private void PlaceCheck(string text, int top, bool value)
        {
            // Called exactly once per mode, so the shared checkbox is placed in the file card with
            // that mode's caption and default value.
            chkOption.Parent = fileCard;
            chkOption.Text = text;
            chkOption.Checked = value;
            chkOption.Font = CheckFormKit.Regular(9f);
            chkOption.ForeColor = CheckFormKit.Ink;
            chkOption.BackColor = Color.Transparent;
            chkOption.RightToLeft = RightToLeft.Yes;
            chkOption.AutoSize = false;
            chkOption.CheckAlign = ContentAlignment.MiddleRight;
            chkOption.TextAlign = ContentAlignment.MiddleRight;
            chkOption.SetBounds(16, top, Inner(fileCard), 24);
            chkOption.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        }

        private void PlaceStatus()
        {
            var anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Positions are measured from the card's bottom and anchored there. For card height H,
            // the bar spans H-24 to H-14 and the status label spans H-50 to H-28, 4 pixels above
            // the bar.
            int top = fileCard.Height - 14;
            bar.Parent = fileCard;
            bar.SetBounds(16, top - 10, Inner(fileCard), 10);
            bar.Anchor = anchor;
            bar.Visible = false;
            Muted(lblStatus, fileCard, new Rectangle(16, top - 10 - 26, Inner(fileCard), 22), anchor);
            lblStatus.Font = CheckFormKit.Bold(9f);
            lblStatus.ForeColor = CheckFormKit.Ink;
        }

        // ─── داده‌ها ───────────────────────────────────────────

        /// <summary>
        /// دفترهای مالی که در SQL Server روی همین سرور هستند؛ اگر از SQL Server
        /// خوانده نشد، با همان فهرست قبلی برنامه.
        /// </summary>
        private void LoadBooks()
        {
            List<clsDataBasePropperty> books;
            // Any failure to list from the server, such as a connection or permission error, falls
            // back to the program's own cached list.
            try { books = clsFinancialBook.ListBooks(clsFinancialBook.ServerConnectionString()); }
            catch (Exception) { books = clsPublic.ListeDatabase.ToList(); }

            // دفتر جاری همیشه جلوی چشم مدیر هست، حتی وقتی فهرست ناقص است
            if (!books.Any(b => string.Equals(b.DataBaseName, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase)) &&
                !string.IsNullOrEmpty(clsPublic.CurrentDBName))
                books.Insert(0, new clsDataBasePropperty { DataBaseName = clsPublic.CurrentDBName });

            // Titles are keyed by database name without regard to case, so names that differ only
            // in case share a single entry.
            cmbBook.Items.Clear();
            var titles = books.ToDictionary(b => b.DataBaseName, b => BookTitle(b), StringComparer.OrdinalIgnoreCase);
            foreach (var b in books)
            {
                // Digits in the title are converted for display. If other books share the same
                // title (compared before conversion), the database name is appended; two books
                // both titled "Shop" show as "Shop • db1" and "Shop • db2".
                string title = clsDigits.Convert(titles[b.DataBaseName]);
                // وقتی چند دفتر اسم یکسان دارند همان نام فایل SQL Server می‌ماند که
                // مدیر ببیند کدام را انتخاب کرده
                if (titles.Values.Count(t => t == titles[b.DataBaseName]) > 1)
                    title += "  •  " + b.DataBaseName + "‏";
                if (string.Equals(b.DataBaseName, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase))
                    title += "  (دفتر جاری)";
                // Each item keeps the raw database name for SQL work and the decorated title for
                // display; the open book is selected as it is added.
                int i = cmbBook.Items.Add(new BookItem { Database = b.DataBaseName, Text = title });
                if (string.Equals(b.DataBaseName, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase))
                    cmbBook.SelectedIndex = i;
            }
            // If the open book is not in the list (for example its name is empty), the first book
            // is selected so the form always has a target when the list is not empty.
            if (cmbBook.SelectedIndex < 0 && cmbBook.Items.Count > 0) cmbBook.SelectedIndex = 0;
        }

        private static string BookTitle(clsDataBasePropperty b)
        {
            // Title precedence: the trimmed account name, then a name derived from the database
            // name, then the database name itself; the fiscal-year name is appended when present.
            string name = string.IsNullOrWhiteSpace(b.AccName) ? clsFinancialBook.NameFromDatabase(b.DataBaseName) : b.AccName.Trim();
            if (string.IsNullOrWhiteSpace(name)) name = b.DataBaseName;
            if (!string.IsNullOrWhiteSpace(b.FiscalYearName)) name += "  •  " + b.FiscalYearName.Trim();
            return name;
        }

        private string TitleOf(string database)
        {
            // Looks up the combo's display title for a database named in a backup header and
            // removes the current-book suffix; a database not in the list shows under its own
            // name.
            foreach (BookItem it in cmbBook.Items)
                if (string.Equals(it.Database, database, StringComparison.OrdinalIgnoreCase))
                    return it.Text.Replace("  (دفتر جاری)", "");
            return database + "‏";
        }

        private void ShowPath(TextBox box, string path)
        {
            // The caret is placed at the end so the file name at the end of a long path stays
            // visible; the tooltip holds the full path.
            box.Text = path;
            box.Select(box.Text.Length, 0);
            pathTip.SetToolTip(box, path);
        }

        // ─── دفتر و نام فایل (حالت پشتیبان) ───────────────────

        private void BookChanged()
        {
            // In restore mode only the warning and the file info are refreshed, because whether
            // the loaded backup belongs to another book depends on the selected book.
            string db = CurrentBook;
            if (restoreMode)
            {
                // نام دفتر داخل فایلِ پشتیبان هشدار هم می‌آید، وقتی فایل انتخاب شده
                lblBookInfo.ForeColor = CheckFormKit.WarnInk;
                lblBookInfo.Text = "همه اطلاعات فعلی این دفتر با اطلاعات فایل پشتیبان جایگزین می‌شود.";
                ShowFileInfo();
                return;
            }

            // Regenerates the file name for the new book unless the user has typed one.
            if (autoName) txtFileName.Text = DefaultFileName(db);

            string user;
            var last = clsSqlBackup.LastBackup(db, out user);
            lblBookInfo.ForeColor = CheckFormKit.Muted;
            if (last == null)
                lblBookInfo.Text = "برای این دفتر هنوز پشتیبانی ثبت نشده است.";
            else
            {
                // Whole days are truncated: a backup 30 hours old shows as 1 day, anything under
                // 24 hours shows as today, and 7 days or more turns the text to the warning
                // colour.
                int days = (int)(DateTime.Now - last.Value).TotalDays;
                lblBookInfo.Text = "آخرین پشتیبان: " + clsEmailBackup.ShamsiText(last.Value)
                    + (days > 0 ? clsDigits.Convert("  (" + days + " روز پیش)") : "  (امروز)");
                if (days >= 7) lblBookInfo.ForeColor = CheckFormKit.WarnInk;
            }
        }

        /// <summary>
        /// نام پیش‌فرض: نام دفتر (بی‌پیشوند)، تاریخ شمسی و ساعت و دقیقه تهیه.
        /// </summary>
        private static string DefaultFileName(string db)
        {
            // Builds name_YYYY-MM-DD_HHmm.asr from the Persian calendar date and the local time.
            // The invariant culture keeps the digits ASCII and the format fixed for file names.
            DateTime now = DateTime.Now;
            var pc = new PersianCalendar();
            string mine = clsFinancialBook.WithoutPrefix(db);
            // If removing the prefix leaves nothing, the full database name is used so the file
            // name never starts with an underscore.
            if (string.IsNullOrWhiteSpace(mine)) mine = db;
            return string.Format(CultureInfo.InvariantCulture, "{0}_{1:0000}-{2:00}-{3:00}_{4:00}{5:00}{6}",
                mine, pc.GetYear(now), pc.GetMonth(now), pc.GetDayOfMonth(now),
                now.Hour, now.Minute, ".asr");
        }

        private static string LastFolder()
        {
            // A stored folder is used only if it still exists; any registry error is swallowed and
            // leads to the default.
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    string path = key?.GetValue("Folder") as string;
                    if (!string.IsNullOrEmpty(path) && Directory.Exists(path)) return path;
                }
            }
            catch (Exception) { }
            // The default folder under Documents may not exist yet; OpenFolder tells the user it
            // will be created by the first backup.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "IHesab Backup");
        }

        private static void SaveFolder(string dir)
        {
            // Remembering the folder is optional, so a registry failure does not disturb a
            // finished backup or read.
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(RegistryPath))
                    key.SetValue("Folder", dir);
            }
            catch (Exception) { }
        }
        private void BrowseFolder()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = "پوشه‌ای که فایل پشتیبان در آن ذخیره شود (بهتر است فلش یا دیسکی غیر از درایو ویندوز باشد)";
                dlg.ShowNewFolderButton = true;
                // Opens the dialog at the current folder when it exists; otherwise the dialog uses
                // its own starting folder.
                if (Directory.Exists(txtFolder.Text)) dlg.SelectedPath = txtFolder.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    ShowPath(txtFolder, dlg.SelectedPath);
            }
        }

        /// <summary>بازکردن پوشه در کاوشگر</summary>
        private void OpenFolder()
        {
            // Opens Explorer with the target file selected when it already exists, or the folder
            // otherwise; paths are quoted to allow spaces, and a failure to start Explorer is
            // ignored.
            string folder = txtFolder.Text.Trim();
            if (!Directory.Exists(folder))
            {
                AppMessageBox.Show(this, "این پوشه هنوز ساخته نشده است؛ با اولین پشتیبان ساخته می‌شود.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string target = TargetPath();
            try
            {
                System.Diagnostics.Process.Start("explorer.exe",
                    target != null && File.Exists(target) ? "/select,\"" + target + "\"" : "\"" + folder + "\"");
            }
            catch (Exception) { }
        }

        private string TargetPath()
        {
            // Returns null when the folder or name is empty or contains invalid characters, which
            // callers treat as "not ready".
            string folder = txtFolder.Text.Trim();
            string name = txtFileName.Text.Trim();
            if (folder.Length == 0 || name.Length == 0 ||
                name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                folder.IndexOfAny(Path.GetInvalidPathChars()) >= 0) return null;
            // The extension is checked without regard to case and .asr is appended unless it is
            // .asr or .bak: "data.txt" becomes "data.txt.asr", "Data.BAK" stays as it is.
            string ext = Path.GetExtension(name).ToLowerInvariant();
            if (ext != ".asr" && ext != ".bak") name += ".asr";
            // Path.Combine can still throw on unusual input, so any exception also yields null.
            try { return Path.Combine(folder, name); }
            catch (Exception) { return null; }
        }

        private void UpdatePathNote()
        {
            // Does nothing in restore mode, where lblNote holds the server-path hint, and while
            // busy; SetBusy(false) calls it again once work ends.
            if (restoreMode || busy) return;
            string target = TargetPath();
            // For a remote server the note names the server, because the path refers to that
            // computer's disk.
            string where = clsSqlBackup.IsLocal ? "" : "روی کامپیوتر سرور (" + clsPublic.ServerName + "): ";
            lblNote.ForeColor = target == null ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblNote.Text = target == null
                ? "نام فایل یا پوشه درست نیست (این نویسه‌ها مجاز نیستند: \\ / : * ? \" < > |)."
                : "فایل در این مسیر ذخیره می‌شود: " + where + "‎" + target;
        }

        // ═══════════════════════════ تهیه ══════════════════════════

        private void StartBackup()
        {
            string target = TargetPath();
            if (target == null)
            {
                AppMessageBox.Show(this, "پوشه و نام فایل پشتیبان را درست وارد کنید.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtFileName.Focus();
                return;
            }
            // The overwrite question is asked only when the server is local, since File.Exists
            // checks this computer's file system.
            if (clsSqlBackup.IsLocal && File.Exists(target) &&
                AppMessageBox.Show(this, "فایلی با همین نام در این پوشه هست. جایگزین شود؟",
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // Book and option are copied on the UI thread before Run, because the worker must not
            // read controls.
            string db = CurrentBook;
            bool verify = chkOption.Checked;
            // Backups can be cancelled from the Stop button; Backup receives the progress callback
            // and the token.
            Run(true, delegate (Action<string, int> progress, CancellationToken token)
            {
                clsSqlBackup.Backup(db, target, verify, progress, token);
            },
            delegate (Exception error)
            {
                if (error == null)
                {
                    // The folder is remembered only when it is a folder on this computer.
                    if (clsSqlBackup.IsLocal) SaveFolder(Path.GetDirectoryName(target));
                    string size = "";
                    // Size is shown only when the file is visible from here; any error reading it
                    // leaves the size out.
                    try { if (File.Exists(target)) size = "\nحجم: " + clsEmailBackup.SizeText(new FileInfo(target).Length); }
                    catch (Exception) { }
                    Log("تهیه کپی پشتیبان", db, "فایل: " + target);
                    SetStatus("کپی پشتیبان با موفقیت تهیه شد.", CheckFormKit.Success);
                    // Refreshes the last-backup line, which should now show today, and regenerates
                    // the name while autoName is on.
                    BookChanged();
                    AppMessageBox.Show(this, "کپی پشتیبان با موفقیت تهیه شد.\n\nفایل: ‎" + target + size,
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (error is OperationCanceledException)
                    SetStatus("تهیه پشتیبان متوقف شد.", CheckFormKit.Muted);
                else
                {
                    clsErrorLog.Write(error, Text);
                    SetStatus("تهیه پشتیبان انجام نشد.", CheckFormKit.Danger);
                    AppMessageBox.Show(this, "تهیه کپی پشتیبان انجام نشد.\n\n" + Describe(error),
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            });
        }

        // ═══════════════════════════ بازیابی ═══════════════════════

        private void BrowseFile()
        {
            // Guarded here because the double-click shortcut reaches this method even while the
            // Browse button is disabled.
            if (busy || !clsSqlBackup.IsLocal) return;
            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = "انتخاب فایل پشتیبان برای بازیابی";
                dlg.Filter = FileFilter;
                string last = LastFolder();
                if (Directory.Exists(last)) dlg.InitialDirectory = last;
                if (dlg.ShowDialog(this) == DialogResult.OK) LoadRestoreFile(dlg.FileName, false);
            }
        }

        /// <summary>
        /// خواندن مشخصات فایل پشتیبان. startAfter: پس از خواندن موفق، بازیابی
        /// بلافاصله شروع شود.
        /// </summary>
        private void LoadRestoreFile(string path, bool startAfter)
        {
            // Old staged copy and header are cleared first, so a failed read leaves Start disabled
            // and no stale file behind.
            DiscardStaged();
            info = null;
            sourcePath = path;
            ShowPath(txtFile, path);
            ShowFileInfo();
            btnStart.Enabled = false;

            // These locals are written on the worker thread and read in the completion callback,
            // which runs only after the task has finished.
            string staged = null; bool copied = false;
            SqlBackupInfo read = null;
            Run(true, delegate (Action<string, int> progress, CancellationToken token)
            {
                // StageForRead returns the path SQL Server should read and reports through copied
                // whether a separate copy was made.
                staged = clsSqlBackup.StageForRead(path, out copied, progress, token);
                // A percent of -1 switches the bar to marquee, because reading the header has no
                // measurable progress.
                progress("خواندن مشخصات فایل پشتیبان...", -1);
                read = clsSqlBackup.ReadInfo(staged);
            },
            delegate (Exception error)
            {
                if (error != null)
                {
                    // Only a copy made by staging is deleted; the user's own file is left alone.
                    if (copied) clsSqlBackup.TryDelete(staged);
                    if (error is OperationCanceledException) SetStatus("", CheckFormKit.Muted);
                    else { SetStatus("فایل پشتیبان خوانده نشد.", CheckFormKit.Danger);
                        AppMessageBox.Show(this, "این فایل خوانده نشد یا فایل پشتیبان درستی نیست.\n\n" + Describe(error),
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
                    ShowFileInfo();
                    return;
                }
                // The form's state is changed only after a successful read; the staged path and
                // copy flag are kept so DiscardStaged can remove the copy later.
                sqlPath = staged; stagedCopy = copied; info = read;
                SetStatus("", CheckFormKit.Muted);
                ShowFileInfo();
                btnStart.Enabled = true;
                if (clsSqlBackup.IsLocal) SaveFolder(Path.GetDirectoryName(path));
                // startAfter is true only for files fetched from email, which go straight to the
                // restore confirmations.
                if (startAfter) StartRestore(); else btnStart.Focus();
            });
        }

        private void ShowFileInfo()
        {
            // Backup mode has no file-info panel, so the call from BookChanged is harmless there.
            if (!restoreMode) return;
            if (info == null)
            {
                lblFileInfo.ForeColor = CheckFormKit.Muted;
                lblFileInfo.Text = "فایل پشتیبان را انتخاب کنید؛ مشخصات آن (دفتر، تاریخ تهیه و حجم) اینجا نشان داده می‌شود.";
                return;
            }
            // A finish time of DateTime.MinValue is shown as unknown; the title comes from the
            // book list when the database appears in it.
            var text = "پشتیبانِ دفتر: " + TitleOf(info.DatabaseName)
                + "\nتاریخ تهیه: " + (info.Finished == DateTime.MinValue ? "نامشخص" : clsEmailBackup.ShamsiText(info.Finished))
                + "     حجم: " + clsEmailBackup.SizeText(info.SizeBytes);
            // Restoring a backup of another book onto the selected one is allowed, but it is
            // flagged in the warning colour.
            bool other = !string.Equals(info.DatabaseName, CurrentBook, StringComparison.OrdinalIgnoreCase);
            if (other) text += "\nاین پشتیبان مال دفتر دیگری است؛ اطلاعات آن روی دفتر انتخاب‌شده بالا نوشته می‌شود.";
            lblFileInfo.ForeColor = other ? CheckFormKit.WarnInk : CheckFormKit.Ink;
            lblFileInfo.Text = text;
        }

        /// <summary>
        /// تأیید مدیر، در صورت انتخاب پشتیبان ایمنی از اطلاعات فعلی، و بازیابی فایل
        /// انتخاب‌شده روی دفتر انتخاب‌شده.
        /// </summary>
        private void StartRestore()
        {
            // Both the header and the staged path must exist, meaning LoadRestoreFile finished
            // successfully.
            if (info == null || sqlPath == null)
            {
                AppMessageBox.Show(this, "اول فایل پشتیبان را انتخاب کنید.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Target, title and option are captured before any dialog or background work, so the
            // selection cannot change partway through.
            string db = CurrentBook, title = CurrentBookTitle;
            bool doSafety = chkOption.Checked;
            string when = info.Finished == DateTime.MinValue ? "" : " (تهیه‌شده در " + clsEmailBackup.ShamsiText(info.Finished) + ")";

            string message = "همه اطلاعات فعلی دفتر «" + title + "» پاک و اطلاعات فایل پشتیبان" + when + " جایگزین آن می‌شود.\n\n" +
                (doSafety ? "پیش از بازیابی از اطلاعات فعلی پشتیبان ایمنی گرفته می‌شود." : "پشتیبان ایمنی گرفته نمی‌شود و اطلاعات فعلی دیگر برنمی‌گردد.") +
                "\nاگر برنامه روی کامپیوترهای دیگر شبکه باز است، کار آن‌ها با این دفتر قطع می‌شود.\n\nبازیابی انجام شود؟";
            // Both confirmations default to No. Declining the safety backup needs a second
            // confirmation before anything is overwritten.
            if (AppMessageBox.Show(this, message, Text, MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            if (!doSafety && AppMessageBox.Show(this, "بدون پشتیبان ایمنی، اطلاعات فعلی این دفتر برای همیشه پاک می‌شود. مطمئن هستید؟",
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            string safetyPath = null;
            if (doSafety)
            {
                // Any failure to find a safety location is treated like a null path and needs
                // explicit approval to continue without one.
                try { safetyPath = clsSqlBackup.SafetyBackupPath(db); }
                catch (Exception) { }
                // جای پشتیبان ایمنی پیدا نشد: فقط با تأیید مدیر بدون آن ادامه می‌دهیم
                if (safetyPath == null && AppMessageBox.Show(this, "جای ذخیره پشتیبان ایمنی پیدا نشد. بدون پشتیبان ایمنی ادامه می‌دهید؟",
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }

            // Restoring the book the program has open requires a restart afterwards; other books
            // only reset the form.
            bool current = string.Equals(db, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase);
            string file = sqlPath, source = sourcePath;
            var backup = info;
            // Restore runs with canCancel false, so it cannot be stopped halfway and Close stays
            // disabled.
            Run(false, delegate (Action<string, int> progress, CancellationToken token)
            {
                // A null safetyPath means no safety backup is taken before the book is
                // overwritten.
                clsSqlBackup.Restore(db, file, backup, safetyPath, progress, token);
            },
            delegate (Exception error)
            {
                // The safety backup's location is added to every result message so the user can
                // find it later.
                string safetyNote = safetyPath == null ? "" : "\n\nپشتیبان ایمنی اطلاعات قبلی: ‎" + safetyPath;
                if (error != null)
                {
                    clsErrorLog.Write(error, Text);
                    SetStatus("بازیابی انجام نشد.", CheckFormKit.Danger);
                    AppMessageBox.Show(this, "بازیابی کپی پشتیبان انجام نشد.\n\n" + Describe(error) + safetyNote,
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The staged copy is removed only after success; after a failure it stays so Start
                // can be retried with the same file.
                DiscardStaged();
                // اطلاعاتِ پشتیبانِ این دفتر همین الان باز شده‌اند: اگر قفل / سریالِ
                // همین سیستم تأیید نمی‌شود، بلافاصله همین پشتیبان ایمنی را برگردان
                if (!Classes.clsBookGuard.EnsureAuthorized(this, db))
                {
                    // A refused book is put back from the safety backup, or the user is told that
                    // it cannot be.
                    RollbackRefused(db, safetyPath, title);
                    return;
                }
                // An audit entry is written only when the restored book is the one the program has
                // open.
                if (current) Log("بازیابی کپی پشتیبان", db, "فایل: " + source + (safetyPath == null ? "" : " — پشتیبان ایمنی: " + safetyPath));
                SetStatus("بازیابی با موفقیت انجام شد.", CheckFormKit.Success);
                if (current)
                {
                    AppMessageBox.Show(this, "بازیابی کپی پشتیبان با موفقیت انجام شد.\n\n" +
                        "برنامه دوباره اجرا می‌شود تا اطلاعات تازه خوانده شود." + safetyNote,
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // This flag is set before Restart so the main form can tell that the program
                    // is restarting on purpose.
                    frmMain.bolEndOrRestartProgramFromCode = true;
                    Application.Restart();
                }
                else
                {
                    AppMessageBox.Show(this, "بازیابی کپی پشتیبان روی دفتر «" + title + "» با موفقیت انجام شد." + safetyNote,
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Clears the loaded file so another restore needs the file to be read again.
                    info = null; txtFile.Text = ""; ShowFileInfo(); btnStart.Enabled = false;
                }
            });
        }

        /// <summary>
        /// قفل / سریال این سیستم اطلاعات بازیابی‌شده را تأیید نکرد؛ پشتیبان ایمنیِ
        /// گرفته‌شده دوباره بازیابی می‌شود تا اطلاعات قبلی دفتر برگردد.
        /// </summary>
        private void RollbackRefused(string db, string safetyPath, string title)
        {
            const string reason = "اطلاعات این پشتیبان برای قفل / سریال این سیستم تأیید نشده است.";
            // Without a safety backup there is nothing to restore, so the refused data stays in
            // place and only a warning is shown.
            if (safetyPath == null)
            {
                SetStatus("بازیابی تأیید نشد.", CheckFormKit.Danger);
                AppMessageBox.Show(this, reason + "\n\nپشتیبان ایمنی گرفته نشده بود، پس اطلاعات قبلی دفتر «" + title +
                    "» برنمی‌گردد. با «شمارهٔ درخواست» از شرکت کد تأیید بگیرید یا پشتیبان خودتان را بازیابی کنید.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            SetStatus("برگرداندن اطلاعات قبلی...", CheckFormKit.Muted);
            Run(false, delegate (Action<string, int> progress, CancellationToken token)
            {
                // The safety file's header is read on the worker thread. It is restored with no
                // further safety backup and CancellationToken.None, so the rollback cannot be
                // interrupted.
                var local = clsSqlBackup.ReadInfo(safetyPath);
                clsSqlBackup.Restore(db, safetyPath, local, null, progress, CancellationToken.None);
            },
            delegate (Exception error)
            {
                if (error != null)
                {
                    clsErrorLog.Write(error, Text);
                    SetStatus("برگرداندن انجام نشد.", CheckFormKit.Danger);
                    AppMessageBox.Show(this, reason + "\n\nاطلاعات قبلی برنگشت: " + Describe(error) +
                        "\nپشتیبان ایمنی: ‎" + safetyPath,
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                SetStatus("بازیابی انجام نشد؛ اطلاعات قبلی برگشت.", CheckFormKit.Danger);
                AppMessageBox.Show(this, reason + "\n\nاطلاعات قبلی دفتر «" + title + "» برگردانده شد. برای باز کردن آن پشتیبان، "
                    + "دوباره بازیابی کنید و «شمارهٔ درخواست» پنجرهٔ بعدی را به شرکت بگویید تا کد تأیید بدهد.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // As after a normal restore onto another book, the form returns to the no-file
                // state.
                info = null; txtFile.Text = ""; ShowFileInfo(); btnStart.Enabled = false;
            });
        }

        private void DiscardStaged()
        {
            // sqlPath is cleared in every case so StartRestore cannot reuse a deleted or old path.
            if (stagedCopy) clsSqlBackup.TryDelete(sqlPath);
            stagedCopy = false; sqlPath = null;
        }

        // ═══════════════════════════ عملیات در تسک ══════════════════

        private void Run(bool canCancel, Action<Action<string, int>, CancellationToken> work, Action<Exception> done)
        {
            // Marks the form busy and locks the controls before the task starts, so a second click
            // cannot start overlapping work.
            busy = true; cancelable = canCancel;
            cancel = new CancellationTokenSource();
            var token = cancel.Token;
            SetBusy(true);

            // LongRunning asks the default scheduler for a dedicated thread for blocking SQL work.
            // StartNew gets CancellationToken.None so the delegate always runs; cancelling works
            // only through the token passed to work.
            Task.Factory.StartNew(delegate { work(Report, token); },
                CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default)
                .ContinueWith(delegate(Task t)
                {
                    // GetBaseException unwraps the AggregateException the task throws, so Describe
                    // sees the real SqlException or IOException.
                    Exception error = t.Exception == null ? null : t.Exception.GetBaseException();
                    // After Stop is pressed any failure is reported as cancellation, for example a
                    // SQL error raised by the interrupted backup.
                    if (error != null && token.IsCancellationRequested) error = new OperationCanceledException();
                    // BeginInvoke needs a live window handle, so if the form has already closed
                    // the callback is skipped.
                    if (IsDisposed || !IsHandleCreated) return;
                    BeginInvoke((Action)delegate
                    {
                        // busy is cleared and controls are re-enabled before done runs, so done
                        // can itself start another Run, as LoadRestoreFile and RestoreFromEmail
                        // do.
                        busy = false; SetBusy(false);
                        done(error);
                    });
                });
        }

        private void Report(string text, int percent)
        {
            // Called from the worker thread; the update is posted to the UI thread and dropped
            // once the form is gone.
            if (IsDisposed || !IsHandleCreated) return;
            BeginInvoke((Action)delegate
            {
                // Reports that arrive after the operation has ended are ignored so they cannot
                // overwrite the final status.
                if (!busy) return;
                if (percent < 0)
                {
                    bar.Style = ProgressBarStyle.Marquee;
                    lblStatus.Text = text;
                }
                else
                {
                    bar.Style = ProgressBarStyle.Continuous;
                    // Percent is clamped to 0–100 before it is shown: 135 shows as 100, and -1
                    // never gets here because negatives take the marquee branch.
                    bar.Value = Math.Max(0, Math.Min(100, percent));
                    lblStatus.Text = clsDigits.Convert(text + "  " + bar.Value + "٪");
                }
            });
        }

        private void SetBusy(bool on)
        {
            Cursor = on ? Cursors.AppStarting : Cursors.Default;
            // All inputs are locked while busy. Browse is allowed only with a local server, and
            // the second button is always available in restore mode (email) but in backup mode
            // only locally (opening the folder).
            cmbBook.Enabled = txtFileName.Enabled = txtFolder.Enabled = txtFile.Enabled = chkOption.Enabled = !on;
            if (btnBrowse != null) btnBrowse.Enabled = !on && clsSqlBackup.IsLocal;
            if (btnSecond != null) btnSecond.Enabled = !on && (restoreMode || clsSqlBackup.IsLocal);
            // In restore mode Start comes back only if a file header is loaded; Close stays
            // enabled while busy only when the work can be cancelled.
            btnStart.Enabled = !on && (!restoreMode || info != null);
            btnClose.Enabled = !on || cancelable;
            btnClose.Text = (on ? "توقف" : "بستن") + Environment.NewLine + "(Esc)";
            bar.Visible = on;
            // When work ends in backup mode the path note is redrawn, because UpdatePathNote
            // skipped changes while busy.
            if (on) { bar.Style = ProgressBarStyle.Marquee; lblStatus.ForeColor = CheckFormKit.Ink; lblStatus.Text = "در حال آماده‌سازی..."; }
            else if (!restoreMode) UpdatePathNote();
        }

        private void SetStatus(string text, Color color)
        {
            lblStatus.ForeColor = color;
            lblStatus.Text = text;
        }

        private void CloseOrCancel()
        {
            // When idle the button closes the form. While busy it requests cancellation only once
            // and only for cancellable work; during a restore it does nothing.
            if (!busy) { Close(); return; }
            if (cancelable && cancel != null && !cancel.IsCancellationRequested)
            {
                cancel.Cancel();
                lblStatus.Text = "در حال توقف...";
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape always goes through CloseOrCancel, so it can stop a backup instead of closing
            // mid-operation.
            if (keyData == Keys.Escape) { CloseOrCancel(); return true; }
            // Enter loads the typed path only in remote restore mode with the file box active and
            // no work running; everywhere else the key is handled normally.
            if (keyData == Keys.Return && restoreMode && !clsSqlBackup.IsLocal &&
                ActiveControl == txtFile && !busy && txtFile.Text.Trim().Length > 0)
            {
                LoadRestoreFile(txtFile.Text.Trim(), false);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A user close during work becomes a stop request; closes for other reasons, such as
            // Windows shutting down, go ahead.
            if (busy && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                CloseOrCancel();
                return;
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Removes any staged copy left by a read that was never restored.
            DiscardStaged();
            base.OnFormClosed(e);
        }

        // ─── کمک ───────────────────────────────────────────────

        private static void Log(string action, string db, string details)
        {
            // Audit failures are swallowed so that a completed backup or restore is still reported
            // as successful.
            try { clsAuditLog.Write(action, "کپی پشتیبان", db, details); }
            catch (Exception) { }
        }

        /// <summary>
        /// متن خطا برای مدیر: برای خطاهای شناخته‌شده اول یک توضیح و بعد متن خود خطا.
        /// </summary>
        private static string Describe(Exception error)
        {
            // Only SqlException gets number-based hints. The first SqlError in the collection that
            // matches a known number or message chooses the hint, and the loop stops there.
            var ex = error as SqlException;
            string hint = null;
            if (ex != null)
            {
                foreach (SqlError e in ex.Errors)
                {
                    // Number 3201, or a message containing "Operating system error 5", is treated
                    // as a path-access problem on the server side.
                    if (e.Number == 3201 || e.Message.IndexOf("Operating system error 5", StringComparison.OrdinalIgnoreCase) >= 0)
                        hint = "SQL Server اجازه دسترسی به این مسیر را ندارد. پوشه دیگری (مثلاً روی درایو D) را امتحان کنید.";
                    else if (e.Number == 3101)
                        hint = "دفتر در حال استفاده است و اتصال‌ها قطع نشدند. برنامه را روی کامپیوترهای دیگر ببندید و دوباره تلاش کنید.";
                    else if (e.Number == 3241 || e.Number == 3203)
                        hint = "فایل پشتیبان خراب است یا فایل پشتیبان SQL Server نیست.";
                    else if (e.Number == 3169)
                        hint = "این پشتیبان با نسخه جدیدتر SQL Server گرفته شده و روی این سرور بازیابی نمی‌شود.";
                    else if (e.Number == 262 || e.Number == 916 || e.Number == 15247)
                        hint = "کاربر برنامه در SQL Server اجازه پشتیبان‌گیری یا بازیابی ندارد (باید sysadmin باشد).";
                    else if (e.Number == 3257 || e.Number == 112)
                        hint = "جای خالی دیسک کافی نیست.";
                    // Later errors in the collection are not examined once a hint has been found.
                    if (hint != null) break;
                }
            }
            else if (error is UnauthorizedAccessException)
                hint = "اجازه نوشتن یا خواندن در این مسیر نیست. پوشه دیگری انتخاب کنید.";
            else if (error is IOException)
                hint = "فایل باز نشد یا جای خالی دیسک کافی نیست.";
            else if (error is InvalidOperationException)
                return error.Message;
            // The hint, if any, comes first, then a blank line and the original message; an
            // InvalidOperationException is returned above with its message alone.
            return (hint == null ? "" : hint + "\n\n") + error.Message;
        }
        // ═══════════ بازیابی از فایل پشتیبانِ فرستاده‌شده به ایمیل ═══════════

        /// <summary>
        /// بازیابی از ایمیل: فهرست پشتیبان‌های فرستاده‌شده به ایمیل نشان داده می‌شود و
        /// فایلِ دریافت‌شده مثل هر فایل پشتیبان دیگری خوانده و بازیابی می‌شود.
        /// </summary>
        private void RestoreFromEmail()
        {
            // Email restore needs this computer to be the server, because the downloaded file must
            // be on a disk that SQL Server can read.
            if (busy) return;
            if (!clsEmailBackup.CanBackupHere)
            {
                AppMessageBox.Show(this,
                    "بازیابی از ایمیل فقط روی کامپیوتری انجام می‌شود که SQL Server روی آن نصب است " +
                    "(کامپیوتر سرور)، چون فایل پشتیبان باید روی دیسک همان کامپیوتر باشد.",
                    "بازیابی از ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            MyEmailSettings cfg;
            // A failure to load the settings is shown with its message and stops the email
            // restore.
            try { cfg = clsMyEmail.Load(); }
            catch (Exception ex)
            {
                AppMessageBox.Show(this, "تنظیمات ایمیل خوانده نشد:\n\n" + ex.Message,
                    "بازیابی از ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // CanRead checks that the settings needed to read the mailbox have been entered.
            if (!cfg.CanRead)
            {
                AppMessageBox.Show(this,
                    "حساب ایمیل (آدرس، رمز و سرور خواندن IMAP) هنوز ثبت نشده است.\n\n" +
                    "کاربر اصلی باید در «تنظیمات ← ایمیل» آن را ثبت کند.",
                    "بازیابی از ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string saved;
            using (var pick = new frmEmailBackupList(cfg))
            {
                // Cancelling the list or finishing without a downloaded file leaves the form
                // unchanged.
                if (pick.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(pick.DownloadedPath)) return;
                saved = pick.DownloadedPath;
            }
            // The downloaded file goes through the normal read path; startAfter moves straight on
            // to the restore confirmations.
            LoadRestoreFile(saved, startAfter: true);
        }
        /// <summary>
        /// Combo item that keeps the database name apart from its decorated title; ToString
        /// supplies the text the combo displays.
        /// </summary>
        private sealed class BookItem
        {
            public string Database, Text;
            public override string ToString() { return Text; }
        }
    }
}
