/*
 * Lets the user choose a SQL Server address and login, tests them on a background thread, and
 * saves them under the current user's registry key so that ShowAndRestart can restart the program
 * with them. The typed values are copied into a ProbeArgs. Probe opens a connection to master,
 * reads version data and, if asked, the database list. probeWorker_Completed keeps the ProbeResult
 * in tested only if the controls still hold the same values. Any edit clears tested through
 * ConnectionChanged and InvalidateTest, which turns off save, export and the database actions;
 * those actions take server and login from tested, not from the controls. Drop, Detach and Attach
 * run T-SQL through RunServerAction, which then re-runs the test to refresh the list, while a
 * second worker adds servers found on the network to the address list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// مشخصات بانک اطلاعاتی:
    ///
    ///   • «آزمایش اتصال» در پس زمینه اجرا می شود و تا پایان آن فرم بسته نمی شود.
    ///
    ///   • فهرست بانک های موجود روی سرور نمایش داده می شود و می توان همان جا
    ///     یک بانک را حذف (Drop)، از سرور جدا (Detach) یا به سرور اضافه (Attach) کرد.
    ///
    ///   • ذخیره فقط بعد از آزمایش موفق ممکن است و مشخصات در Registry ثبت می شود.
    /// </summary>
    public class frmServerSetting : frmJaltelin
    {
        // مسیر ثبت تنظیمات در Registry
        private const string RegistryPath = @"Software\NorroraSetting\DataBase";

        private ComboBox cmbServer;
        private Button btnFindServers;
        private RadioButton rdoWindows;
        private RadioButton rdoSql;
        private TextBox txtSqlUser;
        private TextBox txtSqlPass;
        private CheckBox chkShowPass;
        private CheckBox chkInternetConnection;
        private Label lblStatus;
        private Label lblDetail;
        private Button btnTest;
        private DataGridView grid;
        private Button btnRefresh;
        private Button btnAttachDatabase;
        private Button btnDeAttach;
        private Button btnDrop;
        private Label lblDbNote;
        private Button btnExport;
        private Button btnSave;
        private Button btnCancel;
        private ToolTip toolTip1;
        private BackgroundWorker probeWorker;
        private BackgroundWorker findWorker;
        /// <summary>
        /// The result of the last successful test whose server, user and password still match the
        /// controls; null means "not tested". Save, export and all database buttons depend on it
        /// being non-null.
        /// </summary>
        private ProbeResult tested;
        /// <summary>
        /// Counts the servers reported by the network search that are not this computer. It is
        /// reset when a search starts and read by the progress and completion handlers.
        /// </summary>
        private int foundCount;
        private IContainer components;

        /// <summary>
        /// Set to false before the dialog opens and to true only by btnSave_Click. ShowAndRestart
        /// restarts the program only when this is true and the dialog returned OK.
        /// </summary>
        public static bool bolChkConnection = false;
        /// <summary>
        /// Green used for success messages in ShowStatus; failures use UiKit.Danger.
        /// </summary>
        private static readonly Color Success = Color.FromArgb(22, 128, 61);

        #region ساخت واسط

        /// <summary>
        /// دیالوگ انتخاب مسیر بانک اطلاعاتی؛ بعد از ذخیره موفق برنامه را مجدد
        /// با تنظیمات جدید راه اندازی می کند.
        /// اگر نمونه دیگری از برنامه در حال اجرا باشد تغییر مسیر ممکن نیست.
        /// </summary>
        public static void ShowAndRestart(IWin32Window owner)
        {
            // The process name is the entry assembly's file name without extension, so every
            // running copy of the same executable is counted, including this one.
            string processName = Path.GetFileNameWithoutExtension(
                Assembly.GetEntryAssembly().Location);
            // A count above one means another copy is running, so the dialog is not shown at all.
            if (Process.GetProcessesByName(processName).Length > 1)
            {
                AppMessageBox.Show(owner,
                    "برنامه دیگری به دیتابیس متصل است و امکان تغییر مسیر وجود ندارد.",
                    "تغییر مسیر دیتابیس", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // Cleared first so that a flag left over from an earlier call cannot trigger a restart
            // when the user cancels this time.
            bolChkConnection = false;
            using (frmServerSetting dialog = new frmServerSetting())
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK || !bolChkConnection)
                    return;
            }

            AppMessageBox.Show(owner,
                "مسیر ارتباط با دیتابیس تغییر کرده و برنامه مجددا راه اندازی میشود.",
                "تغییر مسیر دیتابیس", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Set before Application.Restart so that frmMain can tell this exit apart from a
            // normal close by the user.
            frmMain.bolEndOrRestartProgramFromCode = true;
            Application.Restart();
        }

        public frmServerSetting()
        {
            InitializeComponent();
            BuildUi();
        }

        private void BuildUi()
        {
            // بلندی بر اساس محتوا تنظیم می شود، به شرطی که از ارتفاع صفحه بیشتر نشود.
            int formHeight = Math.Min(760, Screen.PrimaryScreen.WorkingArea.Height - 60);
            // The height is capped to the screen: with a 700-pixel working area the form is 640
            // high, and the minimum height below becomes Math.Min(660, 640) = 640, so the form
            // still fits.
            UiKit.Form(this, "تنظیمات بانک اطلاعاتی", new Size(800, formHeight));
            this.MinimumSize = new Size(760, Math.Min(660, formHeight));
            this.StartPosition = FormStartPosition.CenterScreen;

            toolTip1 = new ToolTip(components);

            Panel header = new Panel { Dock = DockStyle.Top, Height = 76, BackColor = UiKit.Accent };
            Label title = new Label
            {
                Text = "تنظیمات بانک اطلاعاتی", ForeColor = Color.White,
                Font = new Font("Tahoma", 13F, FontStyle.Bold), AutoSize = false,
                TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Top,
                Height = 42, Padding = new Padding(16, 6, 16, 0)
            };
            Label hint = new Label
            {
                Text = "آدرس SQL Server و نحوه ورود را مشخص کنید، اتصال را آزمایش کنید و "
                     + "سپس ذخیره کنید. بعد از ذخیره برنامه با تنظیم جدید راه‌اندازی می‌شود.",
                ForeColor = Color.White, AutoSize = false,
                TextAlign = ContentAlignment.TopLeft, Dock = DockStyle.Fill,
                Padding = new Padding(16, 0, 16, 0)
            };
            // The Fill label is added before the Top title because docking is laid out in reverse
            // order of addition; the title takes the top 42 pixels and the hint fills the rest.
            header.Controls.Add(hint);
            header.Controls.Add(title);

            // دکمه های پایین — در نوار جدا در پایین فرم.
            Panel footer = new Panel
            {
                Dock = DockStyle.Bottom, Height = 60, BackColor = Color.White,
                Padding = new Padding(16, 12, 16, 12)
            };
            // Draws a one-pixel line in the border colour along the footer's top edge to separate
            // it from the page.
            footer.Paint += (s, e) => e.Graphics.DrawLine(new Pen(UiKit.Border), 0, 0, footer.Width, 0);

            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, WrapContents = false, BackColor = Color.Transparent
            };
            btnSave = UiKit.Button("ذخیره و اعمال", true);
            // Save and export start disabled and are turned on only after a successful test
            // (probeWorker_Completed) and, for export, a selected database row
            // (UpdateDatabaseButtons).
            btnSave.Enabled = false;
            btnSave.Click += btnSave_Click;
            btnCancel = UiKit.Button("انصراف", false, false);
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            btnExport = UiKit.Button("فایل تنظیم اتصال", false);
            btnExport.Enabled = false;
            btnExport.Click += btnExport_Click;
            toolTip1.SetToolTip(btnExport, "ذخیره مشخصات اتصال بانک انتخاب شده در فایل nationalsetting.txt برای اتصال اینترنتی");

            buttons.Controls.Add(btnSave);
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnExport);
            footer.Controls.Add(buttons);

            // کارت اتصال به سرور
            SettingsCard connectionCard = new SettingsCard
            {
                Title = "اتصال به سرور", Dock = DockStyle.Top, Height = 304,
                RightToLeft = RightToLeft.Yes, Padding = new Padding(16, 44, 16, 10)
            };
            connectionCard.Controls.Add(BuildConnectionTable());

            // کارت بانک های موجود روی سرور
            SettingsCard databaseCard = new SettingsCard
            {
                Title = "بانک‌های اطلاعاتی روی سرور", Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes, Padding = new Padding(16, 44, 16, 10)
            };
            BuildDatabasePanel(databaseCard);

            Panel page = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 14, 16, 14), BackColor = UiKit.Page };
            Panel spacer = new Panel
            {
                Dock = DockStyle.Top, Height = 12, BackColor = Color.Transparent
            };
            // Added in this order so that the Fill card takes whatever space the two Top controls
            // leave: the last-added connectionCard docks at the very top, with the 12-pixel spacer
            // below it.
            page.Controls.Add(databaseCard);
            page.Controls.Add(spacer);
            page.Controls.Add(connectionCard);

            // Same docking rule as above: the Fill page is added before the footer and header so
            // it only gets the space between them.
            this.Controls.Add(page);
            this.Controls.Add(footer);
            this.Controls.Add(header);

            // The probe worker has no cancellation; once a test starts it always runs to
            // completion, which is why FormClosing blocks closing while it is busy.
            probeWorker = new BackgroundWorker();
            probeWorker.DoWork += probeWorker_DoWork;
            probeWorker.RunWorkerCompleted += probeWorker_Completed;

            // Supports progress so each server found can be added on the UI thread as it arrives,
            // and supports cancellation so the button and FormClosing can stop it.
            findWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            findWorker.DoWork += findWorker_DoWork;
            findWorker.ProgressChanged += findWorker_ProgressChanged;
            findWorker.RunWorkerCompleted += findWorker_Completed;

            this.CancelButton = btnCancel;
            // Enter starts a test at first; after a successful test probeWorker_Completed moves
            // AcceptButton to Save, and InvalidateTest moves it back.
            this.AcceptButton = btnTest;
            this.Load += frmServerSetting_Load;
            this.FormClosing += (s, e) =>
            {
                // در حین آزمایش اتصال فرم بسته نمی شود (تا وضعیت درست بماند)؛
                // جستجوی سرورها در صورت اجرا متوقف می شود.
                if (probeWorker.IsBusy) { e.Cancel = true; return; }
                // Closing is not blocked for the search; the request only asks the worker to stop,
                // so its late events are guarded by IsDisposed checks.
                if (findWorker.IsBusy) findWorker.CancelAsync();
            };
        }

        /// <summary>
        /// جدول مشخصات اتصال: ستون برچسب، ستون ورودی و ستون دکمه ها.
        /// </summary>
        private TableLayoutPanel BuildConnectionTable()
        {
            // This local TableLayoutPanel is a different object from the DataGridView field of the
            // same name used for the database list.
            TableLayoutPanel grid = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 7,
                RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent
            };
            // Columns: 112 pixels for labels, all remaining width for inputs, and 156 pixels for
            // the buttons on the right side of each row.
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 112));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 156));
            // Rows 0 to 3 (server, login type, user, password) are 36 pixels each, row 4 is the
            // internet checkbox, row 5 is status and test, and row 6 takes the rest for lblDetail.
            for (int i = 0; i < 4; i++) grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 38));
            grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            // آدرس سرور — قابل نوشتن برای سرور اینترنتی/هاست
            cmbServer = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.No,
                Dock = DockStyle.Fill, Margin = new Padding(3, 5, 3, 5)
            };
            // Both events go to ConnectionChanged, so a typed address and one picked from the list
            // both discard an earlier test result.
            cmbServer.TextChanged += ConnectionChanged;
            cmbServer.SelectedIndexChanged += ConnectionChanged;
            toolTip1.SetToolTip(cmbServer, "نام کامپیوتر یا آدرس IP به همراه نام instance؛ مثل .\\hrr_asn یا 192.168.1.10\\hrr_asn یا 192.168.1.10,1433");

            btnFindServers = UiKit.Button("جستجو در شبکه", false);
            btnFindServers.Dock = DockStyle.Fill;
            btnFindServers.Margin = new Padding(3, 3, 3, 3);
            btnFindServers.Click += btnFindServers_Click;
            toolTip1.SetToolTip(btnFindServers, "SQL Serverهای روشن در شبکه را پیدا می‌کند؛ هر سرور همان لحظه به فهرست اضافه می‌شود");

            grid.Controls.Add(FieldLabel("آدرس سرور :"), 0, 0);
            grid.Controls.Add(cmbServer, 1, 0);
            grid.Controls.Add(btnFindServers, 2, 0);

            // ورود ویندوز / SQL
            rdoWindows = new RadioButton
            {
                Text = "حساب ویندوز (Windows)", AutoSize = true,
                Margin = new Padding(8, 8, 8, 0)
            };
            rdoSql = new RadioButton
            {
                Text = "حساب SQL Server", AutoSize = true,
                Margin = new Padding(8, 8, 8, 0)
            };
            // Only rdoSql is handled: both radio buttons sit in authRow, so checking one unchecks
            // the other and rdoSql.CheckedChanged fires in either direction.
            rdoSql.CheckedChanged += AuthModeChanged;
            FlowLayoutPanel authRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, WrapContents = false,
                BackColor = Color.Transparent
            };
            authRow.Controls.Add(rdoSql);
            authRow.Controls.Add(rdoWindows);
            grid.Controls.Add(FieldLabel("نوع ورود :"), 0, 1);
            grid.Controls.Add(authRow, 1, 1);
            grid.SetColumnSpan(authRow, 2);

            // نام کاربری
            txtSqlUser = new TextBox
            {
                RightToLeft = RightToLeft.No, Dock = DockStyle.Fill,
                Margin = new Padding(3, 5, 3, 5)
            };
            txtSqlUser.TextChanged += ConnectionChanged;
            grid.Controls.Add(FieldLabel("نام کاربری :"), 0, 2);
            grid.Controls.Add(txtSqlUser, 1, 2);

            // رمز عبور و نمایش آن
            txtSqlPass = new TextBox
            {
                RightToLeft = RightToLeft.No, Dock = DockStyle.Fill,
                UseSystemPasswordChar = true, Margin = new Padding(3, 5, 3, 5)
            };
            txtSqlPass.TextChanged += ConnectionChanged;
            chkShowPass = new CheckBox
            {
                Text = "نمایش رمز", AutoSize = true, Margin = new Padding(8, 9, 3, 0)
            };
            // Only switches masking; it does not go through ConnectionChanged because the password
            // text itself does not change.
            chkShowPass.CheckedChanged += (s, e) =>
                txtSqlPass.UseSystemPasswordChar = !chkShowPass.Checked;
            grid.Controls.Add(FieldLabel("رمز عبور :"), 0, 3);
            grid.Controls.Add(txtSqlPass, 1, 3);
            grid.Controls.Add(chkShowPass, 2, 3);

            // سرور اینترنتی (فهرست بانک را نخواند)
            chkInternetConnection = new CheckBox
            {
                Text = "سرور اینترنتی / هاست (فهرست بانک‌های سرور خوانده نشود)",
                AutoSize = true, Margin = new Padding(8, 6, 3, 0)
            };
            // Toggling this changes whether the next test reads the database list, so it also
            // discards the current test result.
            chkInternetConnection.CheckedChanged += ConnectionChanged;
            grid.Controls.Add(chkInternetConnection, 1, 4);
            grid.SetColumnSpan(chkInternetConnection, 2);

            // وضعیت + دکمه آزمایش
            lblStatus = new Label
            {
                Text = "هنوز اتصال آزمایش نشده است.", AutoSize = false, Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft, ForeColor = UiKit.Muted,
                Font = new Font("Tahoma", 9.5F, FontStyle.Bold),
                Margin = new Padding(3, 0, 3, 0)
            };
            btnTest = UiKit.Button("آزمایش اتصال", true);
            btnTest.Dock = DockStyle.Fill;
            btnTest.Margin = new Padding(3, 6, 3, 6);
            btnTest.Click += btnTest_Click;
            grid.Controls.Add(lblStatus, 0, 5);
            grid.SetColumnSpan(lblStatus, 2);
            grid.Controls.Add(btnTest, 2, 5);

            // جزئیات خطا / اطلاعات سرور — متن کامل در Tooltip
            lblDetail = new Label
            {
                Text = "", AutoSize = false, Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.TopLeft, ForeColor = UiKit.Muted,
                Margin = new Padding(3, 0, 3, 0)
            };
            grid.Controls.Add(lblDetail, 0, 6);
            grid.SetColumnSpan(lblDetail, 3);

            return grid;
        }

        private static Label FieldLabel(string text)
        {
            return new Label
            {
                Text = text, AutoSize = false, Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft, ForeColor = UiKit.Ink
            };
        }

        private void BuildDatabasePanel(SettingsCard card)
        {
            // The form's single ToolTip instance, created in BuildUi before this method runs, so
            // every tooltip here belongs to the components container.
            ToolTip toolTip = this.toolTip1;

            lblDbNote = new Label
            {
                AutoSize = false,
                Dock = DockStyle.Bottom, Height = 26, TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = UiKit.Muted,
                Text = "برای دیدن بانک‌های سرور ابتدا اتصال را آزمایش کنید."
            };

            FlowLayoutPanel actions = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 40, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, WrapContents = false, BackColor = Color.Transparent
            };
            btnRefresh = UiKit.Button("بازخوانی");
            btnAttachDatabase = UiKit.Button("Attach", false);
            btnDeAttach = UiKit.Button("Detach", false);
            btnDrop = UiKit.Button("حذف (Drop)", false, true);
            // Refresh re-runs the full connection test, which also reloads the database list.
            btnRefresh.Click += btnTest_Click;
            btnAttachDatabase.Click += btnAttachDatabase_Click;
            btnDeAttach.Click += btnDeAttach_Click;
            btnDrop.Click += btnDelete_Click;
            toolTip.SetToolTip(btnAttachDatabase, "اضافه کردن فایل بانک اطلاعاتی (MDF) به سرور؛ فقط روی کامپیوتر سرور");
            toolTip.SetToolTip(btnDeAttach, "جدا کردن بانک انتخاب شده از سرور (فایل‌ها حذف نمی‌شوند)");
            toolTip.SetToolTip(btnDrop, "حذف کامل بانک انتخاب شده و فایل‌هایش از سرور");
            actions.Controls.Add(btnRefresh);
            actions.Controls.Add(btnAttachDatabase);
            actions.Controls.Add(btnDeAttach);
            actions.Controls.Add(btnDrop);

            grid = UiKit.Grid();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.Columns.Add(UiKit.TextColumn("colName", "نام بانک اطلاعاتی", 30));
            grid.Columns.Add(UiKit.TextColumn("colSize", "حجم (مگابایت)", 16));
            grid.Columns.Add(UiKit.TextColumn("colState", "وضعیت", 12));
            grid.Columns.Add(UiKit.TextColumn("colPath", "مسیر پوشه فایل‌ها", 42));
            grid.Columns["colPath"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            // Any change of selected row recomputes which database buttons are enabled.
            grid.SelectionChanged += (s, e) => UpdateDatabaseButtons();

            // لایه بالا به پایین: گرید سپس note سپس actions
            card.Controls.Add(grid);
            card.Controls.Add(lblDbNote);
            card.Controls.Add(actions);

            // Called here before any test has run, so tested is null and every database button
            // starts disabled.
            UpdateDatabaseButtons();
        }

        #endregion

        #region بارگذاری مشخصات ذخیره شده

        private void frmServerSetting_Load(object sender, EventArgs e)
        {
            // CreateSubKey opens the key, or creates it if missing, so GetValue below never runs
            // on a null key.
            RegistryKey registry = Registry.CurrentUser.CreateSubKey(RegistryPath);

            // ابتدا Registry؛ در صورت خالی بودن تنظیم شبکه برنامه یا instance پیش فرض
            string savedServer = Convert.ToString(registry.GetValue("ServerName", ""));
            // Fallback order for the address: the saved registry value, then the program's network
            // config value from clsNetworkDb, then the built-in default instance.
            if (savedServer.Length == 0)
                savedServer = clsNetworkDb.ReadServerConfig("Server") ?? @".\hrr_asn";

            // پیشنهادها برای انتخاب سریع — آدرس را خودکار آزمایش نمی کنند:
            // instance پیش فرض برنامه، instance های نصب شده روی همین کامپیوتر و نام کامپیوتر.
            List<string> suggestions = new List<string> { @".\hrr_asn" };
            // Suggestions are only added to the drop-down; none of them is selected or tested
            // automatically.
            suggestions.AddRange(LocalInstanceNames());
            suggestions.Add(Environment.MachineName);
            foreach (string suggestion in suggestions)
                AddServerSuggestion(suggestion);
            // The saved address is added last; if it already matches a suggestion, ignoring case,
            // AddServerSuggestion skips it, and the Text line below shows it either way.
            AddServerSuggestion(savedServer);
            cmbServer.Text = savedServer;

            // Three cases, matching what btnSave_Click writes: no value means this form never
            // saved, an empty string means Windows login, and any other value is an SQL Server
            // user name.
            object userId = registry.GetValue("ServerUserID", null);
            if (userId == null)
            {
                // هرگز از این فرم ذخیره نشده — پیش فرض ورود SQL Server با کاربر sa.
                rdoSql.Checked = true;
                txtSqlUser.Text = "sa";
                // DecryptPassword returns an empty string for empty input, so this leaves the
                // password box blank.
                txtSqlPass.Text = DecryptPassword("");
            }
            else if (Convert.ToString(userId).Length == 0)
            {
                rdoWindows.Checked = true;
            }
            else
            {
                rdoSql.Checked = true;
                txtSqlUser.Text = Convert.ToString(userId);
                txtSqlPass.Text = DecryptPassword(Convert.ToString(registry.GetValue("ServerUserPassword", "")));
            }
            // Syncs the enabled state of the login fields with the radio choice set above.
            AuthModeChanged(null, null);
            // tested is still null here, so this only clears the grid and buttons without showing
            // a "changed" message.
            InvalidateTest();
            this.ActiveControl = btnTest;
        }

        internal static string DecryptPassword(string stored)
        {
            // An empty stored value gives an empty password without calling the converter.
            if (string.IsNullOrEmpty(stored)) return string.Empty;
            try
            {
                // The stored text is passed through clsPrinter.ReturnPrinterName; a null result
                // becomes empty, and if the call throws, the stored text is returned unchanged.
                return clsPrinter.ReturnPrinterName(stored) ?? string.Empty;
            }
            catch (Exception) { return stored; }
        }

        /// <summary>
        /// نام instance های نصب شده روی همین کامپیوتر از Registry.
        /// instance پیش فرض (MSSQLSERVER) به صورت «.» برگردانده می شود.
        /// </summary>
        private static IEnumerable<string> LocalInstanceNames()
        {
            List<string> names = new List<string>();
            try
            {
                // Reads the 64-bit registry view of the machine hive, where SQL Server lists its
                // installed instances as value names under this key.
                using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey instances = hive.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
                {
                    if (instances == null) return names;

                    // The default instance becomes "." and named instances become ".\" plus the
                    // name; for example, a value named SQLEXPRESS gives ".\SQLEXPRESS".
                    foreach (string instanceName in instances.GetValueNames())
                        names.Add(instanceName.Equals("MSSQLSERVER", StringComparison.OrdinalIgnoreCase)
                            ? "." : ".\\" + instanceName);
                }
            }
            catch (Exception) { }

            // Any error is swallowed, and whatever names were collected before it are returned, so
            // the caller may receive an empty or partial list.
            return names;
        }

        /// <summary>افزودن بی تکرار به فهرست پیشنهادها — بدون انتخاب خودکار و بدون تست.</summary>
        private void AddServerSuggestion(string server)
        {
            // Blank or whitespace-only entries are never added.
            if (string.IsNullOrWhiteSpace(server)) return;
            // Duplicate check ignores case, so ".\HRR_ASN" and ".\hrr_asn" count as one entry.
            foreach (object item in cmbServer.Items)
                if (string.Equals(Convert.ToString(item), server, StringComparison.OrdinalIgnoreCase))
                    return;
            cmbServer.Items.Add(server);
        }

        private bool WindowsAuth { get { return rdoWindows.Checked; } }
        private string CurrentServer { get { return cmbServer.Text.Trim(); } }
        /// <summary>
        /// With Windows login the user and password are always empty strings; btnSave_Click saves
        /// that empty user, and frmServerSetting_Load reads an empty user back as Windows login.
        /// </summary>
        private string CurrentUser { get { return WindowsAuth ? string.Empty : txtSqlUser.Text.Trim(); } }
        private string CurrentPassword { get { return WindowsAuth ? string.Empty : txtSqlPass.Text; } }

        private void AuthModeChanged(object sender, EventArgs e)
        {
            bool sqlAuth = !WindowsAuth;
            txtSqlUser.Enabled = sqlAuth;
            txtSqlPass.Enabled = sqlAuth;
            chkShowPass.Enabled = sqlAuth;
            // Switching login type also discards an earlier test result, through the same path as
            // any other edit.
            this.ConnectionChanged(sender, e);
        }

        /// <summary>هر تغییر در مشخصات اتصال، نتیجه قبلی آزمایش را نامعتبر می کند.</summary>
        private void ConnectionChanged(object sender, EventArgs e)
        {
            // Does nothing while tested is null, so edits made before a test, or while a test is
            // running, do not reset anything; edits made during a test are caught instead by the
            // comparison in probeWorker_Completed.
            if (tested != null) InvalidateTest();
        }

        /// <summary>
        /// هر تغییر در مشخصات اتصال نتیجه آزمایش قبلی را نامعتبر می کند:
        /// ذخیره بسته می شود، فهرست بانک های سرور خالی و دکمه آزمایش پیش فرض می شود.
        /// </summary>
        private void InvalidateTest()
        {
            // Remembered so that the "changed, test again" message appears only when a real test
            // result is being thrown away.
            bool wasConnected = tested != null;
            tested = null;
            btnSave.Enabled = false;
            btnExport.Enabled = false;
            grid.Rows.Clear();
            lblDbNote.Text = "برای دیدن بانک‌های سرور ابتدا اتصال را آزمایش کنید.";
            UpdateDatabaseButtons();
            this.AcceptButton = btnTest;
            if (wasConnected)
                ShowStatus("مشخصات اتصال تغییر کرد؛ دوباره آزمایش کنید.", UiKit.Muted, null);
        }

        /// <summary>نمایش وضعیت و جزئیات؛ جزئیات بلندتر از ۱۵۰ نویسه بریده می شود و متن کامل در Tooltip است.</summary>
        private void ShowStatus(string text, Color color, string detail)
        {
            // Text passes through clsDigits.Convert before it is shown, both for the status line
            // and the detail.
            lblStatus.Text = clsDigits.Convert(text);
            lblStatus.ForeColor = color;
            string detailText = clsDigits.Convert(detail ?? string.Empty);
            // Example: a 200-character detail shows its first 150 characters, trailing spaces
            // trimmed, plus " ..."; the full 200 characters go into the tooltip.
            lblDetail.Text = detailText.Length > 150
                ? detailText.Substring(0, 150).TrimEnd() + " ..." : detailText;
            toolTip1.SetToolTip(lblDetail, detailText);
        }

        /// <summary>
        /// در حین آزمایش اتصال کنترل های مشخصات اتصال و دکمه های آزمایش و انصراف
        /// غیرفعال می شوند و بعد از آن به حالت عادی برمی گردند.
        /// </summary>
        private void SetBusy(bool busy)
        {
            // The database buttons and Save are not touched here; btnTest_Click has already
            // disabled them by clearing tested.
            this.UseWaitCursor = busy;
            cmbServer.Enabled = !busy;
            btnFindServers.Enabled = !busy;
            rdoWindows.Enabled = !busy;
            rdoSql.Enabled = !busy;
            chkInternetConnection.Enabled = !busy;
            btnTest.Enabled = !busy;
            btnCancel.Enabled = !busy;
            if (!busy)
            {
                // Restores the user and password boxes according to the login choice. The
                // ConnectionChanged call inside it does nothing, because probeWorker_Completed
                // calls SetBusy(false) before it sets tested.
                AuthModeChanged(null, null);  // به حالت عادی برگرداند
            }
            else
            {
                // While busy, the login boxes are turned off regardless of login type; the
                // Windows/SQL choice is restored afterwards by AuthModeChanged.
                txtSqlUser.Enabled = false;
                txtSqlPass.Enabled = false;
            }
        }

        #endregion

        #region آزمایش مشخصات (پس زمینه)

        /// <summary>
        /// Also reached from the Refresh button and from RunServerAction with null arguments, so it
        /// must not rely on sender or e.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            // A second click during a running test is ignored, because the worker cannot run twice
            // at once.
            if (probeWorker.IsBusy) return;

            if (CurrentServer.Length == 0)
            {
                AppMessageBox.Show(this, "آدرس سرور را وارد کنید.",
                    "تنظیمات بانک اطلاعاتی", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                cmbServer.Focus();
                return;
            }
            if (!WindowsAuth && CurrentUser.Length == 0)
            {
                AppMessageBox.Show(this, "نام کاربری SQL Server را وارد کنید یا ورود با حساب ویندوز را انتخاب کنید.",
                    "تنظیمات بانک اطلاعاتی", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtSqlUser.Focus();
                return;
            }

            // اتصال قبلی و فهرست بانک ها بسته/پاک می شوند — هنوز چیزی ذخیره نشده.
            tested = null;
            btnSave.Enabled = false;
            btnExport.Enabled = false;
            grid.Rows.Clear();
            lblDbNote.Text = "برای دیدن بانک‌های سرور ابتدا اتصال را آزمایش کنید.";
            UpdateDatabaseButtons();

            ShowStatus("در حال اتصال به سرور ...", UiKit.Accent,
                "اتصال به سرور دیگر در شبکه ممکن است تا ۱۵ ثانیه طول بکشد.");
            SetBusy(true);
            // The current values are copied into ProbeArgs so that the worker thread never reads
            // controls, and so the completion handler can compare them with the controls
            // afterwards.
            probeWorker.RunWorkerAsync(new ProbeArgs
            {
                Server = CurrentServer, User = CurrentUser, Password = CurrentPassword,
                ListDatabases = !chkInternetConnection.Checked
            });
        }

        private void probeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The result is handed back through e.Result; Probe itself touches no controls.
            e.Result = Probe((ProbeArgs)e.Argument);
        }

        /// <summary>اجرا در پس زمینه — SqlException به پیام فارسی قابل هضم کاربر تبدیل می شود.</summary>
        private static ProbeResult Probe(ProbeArgs args)
        {
            // Args is stored on the result so probeWorker_Completed and later actions know exactly
            // which values were tested.
            ProbeResult result = new ProbeResult { Args = args };
            try
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(
                    clsNetworkDb.BuildConnectionString(args.Server, "master", args.User, args.Password, false));
                // Pooling is turned off so that closing this test connection really ends the
                // session on the server instead of leaving it in the pool.
                builder.Pooling = false;   // فقط برای آزمایش؛ بعد از Open بسته می شود.

                using (SqlConnection conn = new SqlConnection(builder.ConnectionString))
                {
                    conn.Open();

                    // نسخه، ویرایش و نام کامپیوتر SQL Server برای نمایش به کاربر
                    const string productSql =
                        @"SELECT CONVERT(nvarchar(128), SERVERPROPERTY('ProductVersion')),
                                 CONVERT(nvarchar(128), SERVERPROPERTY('Edition')),
                                 CONVERT(nvarchar(128), SERVERPROPERTY('MachineName'))";
                    using (SqlCommand command = new SqlCommand(productSql, conn))
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Column 0 (version) is read without a null check; edition and machine
                            // name fall back to empty strings when null.
                            result.Product = DescribeProduct(reader.GetString(0),
                                reader.IsDBNull(1) ? "" : reader.GetString(1));
                            result.MachineName = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        }
                    }

                    // فهرست بانک های موجود روی سرور با حجم و مسیر فایل ها؛
                    // برای سرور اینترنتی (هاست) فهرست بانک ها خوانده نمی شود.
                    if (args.ListDatabases)
                    {
                        // database_id above 4 skips SQL Server's four system databases, and names
                        // containing '$' are excluded. Size is the sum of 8 KB pages across all
                        // files: for example, 1280 pages give 1280 * 8 / 1024 = 10.0 MB. The path
                        // is the alphabetically first physical file name.
                        const string databasesSql =
                            @"SELECT d.name, d.state_desc, CAST(SUM(CAST(mf.size AS bigint)) * 8.0 / 1024 AS decimal(18, 1)), MIN(mf.physical_name)
                              FROM sys.databases d
                              JOIN sys.master_files mf ON mf.database_id = d.database_id
                              WHERE d.database_id > 4 AND d.name NOT LIKE '%$%'
                              GROUP BY d.name, d.state_desc
                              ORDER BY d.name";
                        try
                        {
                            using (SqlCommand command = new SqlCommand(databasesSql, conn))
                            using (SqlDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    result.Databases.Add(new DbRow
                                    {
                                        Name = reader.GetString(0),
                                        State = reader.GetString(1),
                                        SizeMb = reader.IsDBNull(2) ? 0M : reader.GetDecimal(2),
                                        Path = reader.IsDBNull(3) ? "" : reader.GetString(3)
                                    });
                                }
                            }
                        }
                        catch (SqlException ex)
                        {
                            // Only the list failed; the outer connection succeeded, so Ok still
                            // becomes true and FillDatabases shows this message under the grid.
                            result.DatabasesError = ex.Message;     // اتصال خوبه، فقط لیست نخوانده شد
                        }
                    }
                }
                // Checked after the connection is closed and only on success; IsLocal later
                // decides whether Attach is offered.
                result.IsLocal = clsNetworkDb.IsLocalServer(args.Server);
                result.Ok = true;
            }
            catch (SqlException ex)
            {
                // The short message comes from FriendlyError, and the raw server message becomes
                // the detail shown in the tooltip.
                result.Error = FriendlyError(ex);
                result.Detail = ex.Message;
            }
            catch (Exception ex)
            {
                result.Error = "اتصال به سرور برقرار نشد.";
                result.Detail = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// پیام کوتاه فارسی برای خطاهای اتصال بر اساس شماره خطا — جزئیات کامل به Tooltip می رود.
        /// </summary>
        private static string FriendlyError(SqlException exception)
        {
            // The errors are checked in order and the first one with a known number decides the
            // message; if none match, the generic message at the end is used.
            foreach (SqlError error in exception.Errors)
            {
                switch (error.Number)
                {
                    case -2:
                        return "سرور در زمان مجاز پاسخ نداد (Timeout).";
                    case -1:
                    case 64:
                    case 2:
                    case 53:
                    case 1326:
                    case 10060:     // connection attempt timed out
                    case 10061:     // connection refused
                    case 11001:     // no such host
                        return "سرور پیدا نشد یا پاسخ نمی‌دهد. آدرس و نام instance را بررسی کنید "
                             + "و مطمئن شوید SQL Server روشن است (سرویس SQL Browser و فایروال را هم کنترل کنید).";
                    case 18452:
                    case 18456:
                        return "سرور پیدا شد ولی ورود پذیرفته نشد؛ نام کاربری یا رمز عبور اشتباه است "
                             + "(یا این کاربر اجازه ورود ندارد).";
                }
            }
            return "اتصال به سرور برقرار نشد.";
        }

        /// <summary>
        /// نام و سال نسخه SQL Server بر اساس شماره اصلی نسخه، همراه با ویرایش.
        /// </summary>
        private static string DescribeProduct(string version, string edition)
        {
            string year = string.Empty;
            int major;
            string[] numbers = (version ?? string.Empty).Split('.');
            // Only the first dot-separated part is parsed. Example: "15.0.2000.5" with edition
            // "Express Edition" gives "SQL Server 2019 (15.0.2000.5) - Express Edition"; an
            // unlisted or unparsable major number gives no year.
            if (numbers.Length > 0 && int.TryParse(numbers[0], out major))
            {
                switch (major)
                {
                    case 16: year = " 2022"; break;
                    case 15: year = " 2019"; break;
                    case 14: year = " 2017"; break;
                    case 13: year = " 2016"; break;
                    case 12: year = " 2014"; break;
                    case 11: year = " 2012"; break;
                    case 10: year = " 2008"; break;
                }
            }
            return "SQL Server" + year + " (" + version + ")"
                 + (string.IsNullOrEmpty(edition) ? "" : " - " + edition);
        }

        private void probeWorker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // Called before anything else, and in particular before tested is set below, so the
            // ConnectionChanged call inside SetBusy does not discard this result.
            SetBusy(false);

            // e.Error is set only if an exception escaped DoWork; failures caught inside Probe
            // arrive as a result with Ok false instead.
            if (e.Error != null)
            {
                ShowStatus("اتصال به سرور برقرار نشد.", UiKit.Danger, e.Error.Message);
                return;
            }
            ProbeResult result = (ProbeResult)e.Result;
            if (!result.Ok)
            {
                ShowStatus(result.Error, UiKit.Danger, result.Detail);
                return;
            }

            // کاربر در حین آزمایش مشخصات را عوض کرده — نتیجه این آزمایش دیگر معتبر نیست.
            if (!string.Equals(result.Args.Server, CurrentServer, StringComparison.Ordinal)
                || result.Args.User != CurrentUser
                || result.Args.Password != CurrentPassword)
            {
                ShowStatus("مشخصات اتصال تغییر کرد؛ دوباره آزمایش کنید.", UiKit.Muted, null);
                return;
            }

            // From here on, save, refresh and the database actions use these tested values, not
            // whatever the controls hold.
            tested = result;
            string scope = result.IsLocal ? "SQL Server روی همین کامپیوتر است."
                                          : "SQL Server روی کامپیوتر «" + result.MachineName + "» (سرور دیگر) است.";
            ShowStatus("ارتباط با بانک اطلاعاتی برقرار شد.", Success, result.Product + "\n" + scope);
            FillDatabases(result);

            btnSave.Enabled = true;
            // Export stays off until a database row is selected; FillDatabases clears the
            // selection, so the user must pick a row first.
            btnExport.Enabled = false;           // نام بانک هنوز انتخاب نشده
            this.AcceptButton = btnSave;
            btnSave.Focus();
        }

        #endregion

        #region فهرست بانک های سرور

        /// <summary>
        /// One row of the server database list; the whole object is stored in the grid row's Tag so
        /// that actions can read the real name and full path.
        /// </summary>
        private sealed class DbRow
        {
            public string Name;
            public string State;
            public decimal SizeMb;
            public string Path;
        }

        /// <summary>
        /// A snapshot of the connection values taken on the UI thread for the background test.
        /// </summary>
        private sealed class ProbeArgs
        {
            public string Server;
            public string User;
            public string Password;
            public bool ListDatabases;
        }

        private sealed class ProbeResult
        {
            public ProbeArgs Args;
            public bool Ok;
            public bool IsLocal;
            public string Error;
            public string Detail;
            public string Product;
            public string MachineName;
            public string DatabasesError;
            /// <summary>
            /// Created empty, so FillDatabases can loop over it even when listing was skipped or
            /// failed.
            /// </summary>
            public List<DbRow> Databases = new List<DbRow>();
        }

        private void FillDatabases(ProbeResult result)
        {
            grid.Rows.Clear();
            foreach (DbRow row in result.Databases)
            {
                // Size is formatted with invariant culture and one decimal, for example 1234.5
                // gives "1,234.5", then passed through clsDigits.Convert; the path column shows
                // only the folder.
                int index = grid.Rows.Add(row.Name, clsDigits.Convert(row.SizeMb.ToString("N1", System.Globalization.CultureInfo.InvariantCulture)),
                    StateText(row.State), SafeDirectory(row.Path));
                // SelectedDatabase reads the DbRow back from Tag, so the displayed cell text is
                // never used as a database name.
                grid.Rows[index].Tag = row;
                grid.Rows[index].Cells["colPath"].ToolTipText = row.Path;
            }
            // The note explains an empty or partial grid, in this priority: listing skipped for an
            // internet server, listing failed, no user databases, otherwise the count.
            if (!result.Args.ListDatabases)
                lblDbNote.Text = "برای سرور اینترنتی فهرست بانک‌ها خوانده نمی‌شود.";
            else if (result.DatabasesError != null)
                lblDbNote.Text = "فهرست بانک‌ها خوانده نشد: " + result.DatabasesError;
            else if (result.Databases.Count == 0)
                lblDbNote.Text = "هنوز بانک اطلاعاتی روی این سرور نیست؛ بعد از ورود به برنامه دفتر مالی بسازید یا با Attach یک بانک اضافه کنید.";
            else
                lblDbNote.Text = clsDigits.Convert("تعداد بانک‌های اطلاعاتی روی سرور: " + result.Databases.Count.ToString());

            // No row starts selected, so Detach, Drop and Export stay disabled until the user
            // clicks a database.
            if (grid.Rows.Count > 0) grid.ClearSelection();
            UpdateDatabaseButtons();
        }

        private static string SafeDirectory(string path)
        {
            // GetDirectoryName returns null for a root path such as "C:\" and throws
            // ArgumentException for invalid characters; in both cases the full path is shown
            // instead.
            try { return Path.GetDirectoryName(path) ?? path; }
            catch (ArgumentException) { return path; }
        }

        private static string StateText(string state)
        {
            // Known states are shown translated; any other state text is returned unchanged, and
            // null input returns null.
            switch ((state ?? string.Empty).ToUpperInvariant())
            {
                case "ONLINE": return "فعال";
                case "OFFLINE": return "غیرفعال";
                case "RESTORING": return "در حال بازیابی";
                case "RECOVERING": return "در حال بازسازی";
                case "SUSPECT": return "مشکوک (خراب)";
            }
            return state;
        }

        private DbRow SelectedDatabase()
        {
            // Returns null when nothing is selected or when the first selected row has no DbRow in
            // its Tag.
            if (grid.SelectedRows.Count == 0) return null;
            return grid.SelectedRows[0].Tag as DbRow;
        }

        private void UpdateDatabaseButtons()
        {
            bool connected = tested != null;
            bool database = connected && SelectedDatabase() != null;
            // tested.IsLocal is read only when connected is true, so a null tested never reaches
            // that access.
            bool localServer = connected && tested.IsLocal;

            btnRefresh.Enabled = connected;
            // Attach picks files with a dialog on this computer and passes their paths to the
            // server, so it is offered only when the server is this computer and the database list
            // was read.
            btnAttachDatabase.Enabled = connected && localServer && tested.Args.ListDatabases;   // Attach فقط روی سرور همین کامپیوتر، نه اینترنتی
            btnDeAttach.Enabled = database;
            btnDrop.Enabled = database;
            btnExport.Enabled = database;
        }

        /// <summary>
        /// جستجوی SQL Serverهای شبکه در پس زمینه؛ هر سرور پیدا شده همان لحظه به
        /// فهرست اضافه می شود. کلیک دوباره جستجو را متوقف می کند.
        /// </summary>
        private void btnFindServers_Click(object sender, EventArgs e)
        {
            // The same button starts and stops the search; a stop request only sets the cancel
            // flag, and the button text is reset in findWorker_Completed.
            if (findWorker.IsBusy)
            {
                findWorker.CancelAsync();
                return;
            }
            // No search is started during a connection test; SetBusy also disables this button
            // then.
            if (probeWorker.IsBusy) return;

            foundCount = 0;
            btnFindServers.Text = "توقف جستجو";
            ShowStatus("در حال جستجوی SQL Serverهای شبکه ...", UiKit.Accent,
                "هر سرور که پیدا شود همان لحظه به فهرست «آدرس سرور» اضافه می‌شود. جستجو حداکثر چند ثانیه طول می‌کشد.");
            findWorker.RunWorkerAsync();
        }

        private void findWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The first delegate lets clsSqlBrowser.Discover check for a stop request; the second
            // reports each find through ReportProgress, which raises ProgressChanged on the UI
            // thread.
            clsSqlBrowser.Discover(
                () => findWorker.CancellationPending,
                (found) => findWorker.ReportProgress(0, found));
        }

        private void findWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress can arrive after the form has closed, because closing only requests
            // cancellation, so disposed controls are not touched.
            if (this.IsDisposed) return;
            clsSqlBrowser.Found found = (clsSqlBrowser.Found)e.UserState;
            // SQL Server همین کامپیوتر از قبل در فهرست است — آن را بازتکرار نکن
            if (string.Equals(found.ServerName, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return;
            AddServerSuggestion(found.DataSource);
            // Counted for every report that passes the check above, even when AddServerSuggestion
            // skipped it as a duplicate.
            this.foundCount++;
            lblStatus.Text = clsDigits.Convert("در حال جستجو ... " + foundCount.ToString() + " سرور پیدا شد");
        }

        private void findWorker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // Same guard as in ProgressChanged: the search may finish after the form is gone.
            if (this.IsDisposed) return;
            btnFindServers.Text = "جستجو در شبکه";
            if (e.Cancelled)
            {
                ShowStatus(foundCount > 0
                    ? foundCount.ToString() + " سرور تا لحظه توقف پیدا شد."
                    : "جستجو متوقف شد.", UiKit.Muted, null);
                return;
            }
            if (this.foundCount == 0)
            {
                ShowStatus("سرور دیگری در شبکه پیدا نشد.", UiKit.Danger,
                    "SQL Serverهای همین کامپیوتر از قبل در فهرست هستند. برای سرور دیگر، SQL Browser باید روشن و فایروال باز باشد (UDP 1434)؛ یا آدرس را دستی وارد کنید، مثل 192.168.1.10\\hrr_asn");
                return;
            }
            ShowStatus(foundCount.ToString() + " سرور در شبکه پیدا شد.", Success,
                "یکی را از فهرست «آدرس سرور» انتخاب کنید.");
            cmbServer.Focus();
            // On success the address list is opened so the user can pick one of the servers just
            // found.
            cmbServer.DroppedDown = true;
        }

        #endregion

        #region ذخیره و عملیات بانک

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Save is only possible for a tested connection; the button is also disabled while
            // tested is null.
            if (tested == null) return;

            using (RegistryKey registry = Registry.CurrentUser.CreateSubKey(RegistryPath))
            {
                // The tested values are written, not the controls; they match, because any edit
                // would have cleared tested.
                registry.SetValue("ServerName", tested.Args.Server);
                registry.SetValue("ServerUserID", tested.Args.User);
                // An empty user (Windows login) stores an empty password; otherwise the password
                // is stored after passing through clsPrinter.SavePrinterName, which
                // DecryptPassword undoes on the next load.
                registry.SetValue("ServerUserPassword",
                    tested.Args.User.Length == 0 ? string.Empty
                    : clsPrinter.SavePrinterName(tested.Args.Password));
            }

            // Together with DialogResult OK, this tells ShowAndRestart to restart the program.
            bolChkConnection = true;
            DialogResult = DialogResult.OK;     // ShowAndRestart برنامه را مجدد راه اندازی می کند
            Close();
        }

        /// <summary>
        /// باز کردن اتصال جدید به master با مشخصات آزمایش شده (بدون Pooling).
        /// </summary>
        private SqlConnection OpenServerConnection()
        {
            // Uses the tested values and a non-pooled connection to master; the caller owns the
            // connection and must dispose it. tested must be non-null.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(
                clsNetworkDb.BuildConnectionString(tested.Args.Server, "master",
                    tested.Args.User, tested.Args.Password, false));
            builder.Pooling = false;

            SqlConnection connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>نام امن در T-SQL — براکت بسته در نام به دو براکت تبدیل می شود (جلوگیری از Injection)</summary>
        private static string Quote(string name)
        {
            // Closing brackets are doubled inside the brackets; for example, the name a]b becomes
            // [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

        private bool ConfirmWithSystemPassword()
        {
            // True only when the system password dialog returns OK; every Drop, Detach and Attach
            // requires it.
            using (frmSystemPassSecurity dialog = new frmSystemPassSecurity())
                return dialog.ShowDialog(this) == DialogResult.OK;
        }

        /// <summary>اجرای یک دسته T-SQL روی سرور با خطای قابل نمایش فارسی</summary>
        private void RunServerAction(string[] commands, string successMessage)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // All pools of this process are cleared first so that pooled sessions held by the
                // program do not keep the target database in use.
                SqlConnection.ClearAllPools();
                using (SqlConnection connection = OpenServerConnection())
                {
                    // The commands run in order on one connection; if one throws, the ones after
                    // it are not run and the catch below reports the error.
                    foreach (string command in commands)
                        using (SqlCommand sqlCommand = new SqlCommand(command, connection))
                        {
                            // Each command may run up to 120 seconds, since SINGLE_USER, DROP and
                            // attach can take longer than the default timeout.
                            sqlCommand.CommandTimeout = 120;
                            sqlCommand.ExecuteNonQuery();
                        }
                }
            }
            catch (Exception ex)
            {
                // On failure the list is not refreshed and the current test result stays in place.
                this.Cursor = Cursors.Default;
                AppMessageBox.Show(this, "عملیات انجام نشد.\n\n" + ex.Message,
                    "تنظیمات بانک اطلاعاتی", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally { this.Cursor = Cursors.Default; }

            AppMessageBox.Show(this, successMessage, "تنظیمات بانک اطلاعاتی",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            // آزمایش دوباره اتصال تا فهرست بانک های سرور بازخوانی شود.
            btnTest_Click(null, null);
        }

        /// <summary>
        /// Drop needs three steps in order: a Yes/No warning defaulting to No, the system password,
        /// and then the SQL.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            DbRow database = SelectedDatabase();
            if (tested == null || database == null) return;

            if (AppMessageBox.Show(this,
                    "بانک اطلاعاتی «" + database.Name + "» همراه با همه فایل‌هایش از سرور حذف می‌شود و قابل بازگشت نیست.\n\nمطمئن هستید؟",
                    "حذف بانک اطلاعاتی", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            if (!ConfirmWithSystemPassword()) return;

            string name = Quote(database.Name);
            // The session is connected to master, so switching the target database to single user
            // with immediate rollback disconnects every other session and rolls back its open
            // transactions before the DROP.
            RunServerAction(new[]
                {
                    // قطع اتصالات دیگر به این بانک پیش از حذف
                    "ALTER DATABASE " + name + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE",
                    "DROP DATABASE " + name
                },
                "بانک اطلاعاتی «" + database.Name + "» حذف شد.");
        }

        private void btnDeAttach_Click(object sender, EventArgs e)
        {
            DbRow database = SelectedDatabase();
            if (tested == null || database == null) return;

            if (AppMessageBox.Show(this,
                    "بانک اطلاعاتی «" + database.Name + "» از سرور جدا می‌شود (فایل‌ها حذف نمی‌شوند) و تا Attach دوباره در برنامه دیده نمی‌شود.\n\nادامه می‌دهید؟",
                    "Detach بانک اطلاعاتی", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            if (!ConfirmWithSystemPassword()) return;

            string name = Quote(database.Name);
            // The name also goes into an N'...' string literal, where single quotes are doubled;
            // for example, O'Neil becomes O''Neil.
            string escapedName = database.Name.Replace("'", "''");
            RunServerAction(new[]
                {
                    "ALTER DATABASE " + name + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE",
                    "EXEC master.dbo.sp_detach_db @dbname = N'" + escapedName + "'"
                },
                "بانک اطلاعاتی «" + database.Name + "» از سرور جدا شد.");
        }

        /// <summary>انتخاب فایل MDF/LDF واقع روی همین کامپیوتر و اضافه کردن آن به سرور</summary>
        private void btnAttachDatabase_Click(object sender, EventArgs e)
        {
            if (tested == null) return;
            // The system password is asked for before any file is chosen.
            if (!ConfirmWithSystemPassword()) return;

            string mdfPath;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "فایل بانک اطلاعاتی (MDF) را انتخاب کنید";
                dialog.Filter = "SQL Data File (*.mdf)|*.mdf";
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // The path is taken from this computer's file system and then used by the server,
                // which is only meaningful because Attach is enabled for local servers only.
                mdfPath = dialog.FileName;
            }

            // اگر فایل لاگ همنام در همان پوشه باشد همان استفاده می شود؛ در غیر این صورت
            // از کاربر پرسیده می شود و بدون آن بانک با لاگ جدید (FOR ATTACH_REBUILD_LOG) باز می شود.
            string ldfPath = Path.Combine(Path.GetDirectoryName(mdfPath), Path.GetFileNameWithoutExtension(mdfPath) + "_log.ldf");
            string attachSql;
            if (File.Exists(ldfPath))
            {
                // The new database is named after the data file name without its extension,
                // bracket-quoted, and both paths have their single quotes doubled for the N'...'
                // literals.
                attachSql = "CREATE DATABASE " + Quote(Path.GetFileNameWithoutExtension(mdfPath)) +
                    " ON (FILENAME = N'" + mdfPath.Replace("'", "''") + "'), (FILENAME = N'" + ldfPath.Replace("'", "''") +
                    "') FOR ATTACH";
            }
            else
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Title = "فایل لاگ (LDF) را انتخاب کنید - اگر ندارید انصراف دهید";
                    dialog.Filter = "SQL Log File (*.ldf)|*.ldf";
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        ldfPath = dialog.FileName;
                    else
                        ldfPath = null;
                }
                // If the user cancels the log dialog, FOR ATTACH_REBUILD_LOG is used so the server
                // builds a new log for the data file.
                attachSql = "CREATE DATABASE " + Quote(Path.GetFileNameWithoutExtension(mdfPath)) +
                    " ON (FILENAME = N'" + mdfPath.Replace("'", "''") + "')" +
                    (ldfPath != null ? ", (FILENAME = N'" + ldfPath.Replace("'", "''") + "') FOR ATTACH"
                                     : " FOR ATTACH_REBUILD_LOG");
            }
            // The database name in the success message is the same one derived from the file name
            // for the CREATE DATABASE statement.
            RunServerAction(new[] { attachSql },
                "بانک اطلاعاتی «" + Path.GetFileNameWithoutExtension(mdfPath) + "» به سرور اضافه شد.");
        }

        /// <summary>فایل تنظیم اتصال nationalsetting.txt — برای اتصال اینترنتی به بانک انتخاب شده</summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            DbRow database = SelectedDatabase();
            // This check still runs even though the button is disabled without a selected row.
            if (tested == null || database == null)
            {
                AppMessageBox.Show(this, "ابتدا بانک اطلاعاتی مورد نظر را از فهرست انتخاب کنید.",
                    "فایل تنظیم اتصال", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // تأیید رمز پیش از ذخیره مشخصات اتصال در فایل
            frmValidatePassEditAndView authenticationForm = new frmValidatePassEditAndView();
            // The password form must return OK before any file dialog is shown.
            if (authenticationForm.ShowDialog(this) != DialogResult.OK) return;

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "ذخیره فایل تنظیم اتصال";
                dialog.FileName = "nationalsetting.txt";
                dialog.Filter = "Text (*.txt)|*.txt";
                if (dialog.ShowDialog(this) != DialogResult.OK) return;

                // Four lines in this fixed order: server, database, user, password, each passed
                // through clsPrinter.SavePrinterName; with Windows login the user and password
                // come from tested as empty strings.
                string[] lines = new[]
                {
                    clsPrinter.SavePrinterName(tested.Args.Server),
                    clsPrinter.SavePrinterName(database.Name),
                    clsPrinter.SavePrinterName(tested.Args.User),
                    clsPrinter.SavePrinterName(tested.Args.Password)
                };
                File.WriteAllLines(dialog.FileName, lines, Encoding.UTF8);
            }
            AppMessageBox.Show(this, "فایل تنظیم اتصال ذخیره شد.\nآن را با نام nationalsetting.txt کنار فایل اجرایی برنامه کپی کنید.",
                "فایل تنظیم اتصال", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // components holds toolTip1, so disposing it here also disposes the form's tooltips.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only creates the container that BuildUi uses for the ToolTip; all other controls are
        /// built in code by BuildUi.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.Name = "frmServerSetting";
        }
    }
}
