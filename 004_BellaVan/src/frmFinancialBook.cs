/*
 * Collects the details of a new financial book (book name, optional store name, a reminder text
 * that also sets the default dates, optional start and end dates, an English-only database name,
 * and an admin user and password), validates them, and passes them to clsFinancialBook.Create on a
 * BackgroundWorker. The database-name box is filtered in three places: KeyPress rejects keys,
 * TextChanged strips anything pasted, and Enter/Leave switch the input language to English and
 * back through languageBeforeDatabaseName. While the worker runs, inputs are disabled, Enter
 * navigation stops and closing is cancelled. On success CreatedDatabaseName holds the worker
 * result and the dialog closes with OK.
 */
namespace BellaVan
{
    public class frmFinancialBook : frmJaltelin
    {

        /// <summary>
        /// Set once by the constructor; when true, Load swaps in the welcome texts and exit caption
        /// instead of prefilling names from the current options.
        /// </summary>
        private readonly bool firstRun;

        /// <summary>
        /// Holds the language that was active before Enter switched to English. It is non-null only
        /// between a successful switch and the next Leave, which restores and clears it.
        /// </summary>
        private System.Windows.Forms.InputLanguage languageBeforeDatabaseName;

        /// <summary>بانک اطلاعاتی ساخته‌شده</summary>
        public string CreatedDatabaseName { get; private set; }

        public frmFinancialBook() : this(false)
        {
        }

        public frmFinancialBook(bool firstRun)
        {
            this.InitializeComponent();
            this.firstRun = firstRun;
            // The event is form-wide, so UpdateKeyboardHint ignores it unless the database box has
            // focus; false means only a non-English language shows the hint.
            this.InputLanguageChanged += (sender, e) => UpdateKeyboardHint(false);
        }

        #region Load

        private void frmFinancialBook_Load(object sender, System.EventArgs e)
        {
            if (this.firstRun)
            {
                this.lblTitle.Text = "به نرم افزار خوش آمدید";
                this.lblIntro.Text = "برای شروع کار یک دفتر مالی بسازید: نام دفتر (نام شرکت یا فروشگاه)، یادآوری (مثلاً 1405) و نام لاتین بانک اطلاعاتی را وارد کنید.";
                this.btnCancel.Text = "خروج از برنامه";
            }
            else
            {
                // Any exception while reading the current option or store is swallowed, and Load
                // goes on with those boxes left empty.
                try
                {
                    this.txtBookName.Text = clsOption.AccName;
                    if (clsPublic.TblStoreInstance != null)
                    this.txtStoreName.Text = clsPublic.TblStoreInstance.StoreName;
                }
                catch
                {
                }
            }

            int year;
            System.DateTime start;
            System.DateTime end;
            // Only the year is used here; SetDatesForYear recomputes the dates from it. Setting
            // txtFiscalYear.Text may already fill the dates through its TextChanged handler, and
            // the explicit call also covers a year outside 1300–1500.
            clsFinancialBook.DefaultFiscalYear(System.DateTime.Now, out year, out start, out end);
            this.txtFiscalYear.Text = year.ToString();
            SetDatesForYear(year);

            // The database box has not raised TextChanged yet, so the preview label is filled
            // explicitly.
            UpdateDatabaseName();
            this.ActiveControl = this.txtBookName;
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Enter moves to the next tab stop (forward, nested, wrapping) unless a button has
            // focus. In that case base handling lets the button or AcceptButton act. While the
            // worker is busy, Enter always goes to base handling.
            if (keyData == System.Windows.Forms.Keys.Enter && !this.worker.IsBusy)
            {
                System.Windows.Forms.Control focus = FocusedControl(this);
                if (focus != null && !(focus is System.Windows.Forms.IButtonControl))
                {
                    this.SelectNextControl(focus, true, true, true, true);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Follows ActiveControl down through nested containers to the innermost focused control,
        /// so a TextBox inside a UserControl is returned rather than the UserControl. It returns
        /// null when nothing is active.
        /// </summary>
        private static System.Windows.Forms.Control FocusedControl(System.Windows.Forms.ContainerControl container)
        {
            System.Windows.Forms.Control active = container.ActiveControl;
            System.Windows.Forms.ContainerControl child = active as System.Windows.Forms.ContainerControl;
            if (child == null || child.ActiveControl == null)
                return active;
            return FocusedControl(child);
        }

        /// <summary>تاریخ شروع و پایان سال مالی را به‌صورت پیش‌فرض پر می‌کند (قابل ویرایش)</summary>
        private void SetDatesForYear(int persianYear)
        {
            System.DateTime start;
            System.DateTime end;
            int ignored;
            // Uses the Gregorian date of month 6, day 1 of the given Persian year as the reference
            // date in place of today, and ignores the year that comes back.
            clsFinancialBook.DefaultFiscalYear(new System.Globalization.PersianCalendar().ToDateTime(persianYear, 6, 1, 0, 0, 0, 0),
                out ignored, out start, out end);

            this.mskStartDate.Text = clsPublic.ConvertEnglishDateToPersianDate(start);
            // Text is the displayed Persian date, and English_Date is what validation and
            // btnCreate_Click read, so both are set together.
            this.mskStartDate.English_Date = start;

            this.mskEndDate.Text = clsPublic.ConvertEnglishDateToPersianDate(end);
            this.mskEndDate.English_Date = end;
        }

        private void txtFiscalYear_TextChanged(object sender, System.EventArgs e)
        {
            int persianYear;
            // Partial typing such as "14" parses but falls outside 1300–1500, so the dates stay as
            // they are until a full year is typed.
            if (int.TryParse(clsFinancialBook.CleanNamePart(this.txtFiscalYear.Text), out persianYear)
                && persianYear >= 1300 && persianYear <= 1500)
                SetDatesForYear(persianYear);
        }

        /// <summary>
        /// فقط حروف و ارقام انگلیسی و زیرخط؛ فاصله به زیرخط تبدیل می‌شود.
        /// </summary>
        private void txtDatabaseName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Backspace, Ctrl+V and other control characters pass through; pasted text is cleaned
            // in TextChanged instead.
            if (char.IsControl(e.KeyChar))
                return;
            if (e.KeyChar == ' ')
            {
                // Handled stays false, so the box inserts the replacement underscore.
                e.KeyChar = '_';
                return;
            }
            if (!clsFinancialBook.IsDatabaseNameChar(e.KeyChar))
            {
                e.Handled = true;
                // Only a rejected letter, such as one typed on a Persian layout, shows the hint;
                // rejected punctuation is dropped silently.
                if (char.IsLetter(e.KeyChar))
                    UpdateKeyboardHint(true);
            }
        }

        private static bool IsEnglish(System.Windows.Forms.InputLanguage language)
        {
            // Any English culture (for example en-US or en-GB) counts, since only the two-letter
            // code is compared.
            return language != null && language.Culture.TwoLetterISOLanguageName == "en";
        }

        /// <summary>
        /// فیلد نام بانک اطلاعاتی فقط انگلیسی می‌پذیرد؛ اگر زبان ورودی انگلیسی نباشد،
        /// زبان انگلیسی به صورت موقت انتخاب و با خروج از فیلد زبان قبلی برگردانده می‌شود.
        /// </summary>
        private void txtDatabaseName_Enter(object sender, System.EventArgs e)
        {
            System.Windows.Forms.InputLanguage current = System.Windows.Forms.InputLanguage.CurrentInputLanguage;
            if (!IsEnglish(current))
            {
                // Picks the first installed English language. The previous language is remembered
                // only if the switch succeeds; if it throws, the loop stops and Leave restores
                // nothing.
                foreach (System.Windows.Forms.InputLanguage installed in System.Windows.Forms.InputLanguage.InstalledInputLanguages)
                {
                    if (IsEnglish(installed))
                    {
                        try
                        {
                            System.Windows.Forms.InputLanguage.CurrentInputLanguage = installed;
                            languageBeforeDatabaseName = current;
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            // Runs even when no English language is installed, in which case the hint appears.
            UpdateKeyboardHint(false);
        }

        private void txtDatabaseName_Leave(object sender, System.EventArgs e)
        {
            if (languageBeforeDatabaseName != null)
            {
                try
                {
                    // A failure to restore is ignored, and the field is cleared either way, so a
                    // later Leave does not try again.
                    System.Windows.Forms.InputLanguage.CurrentInputLanguage = languageBeforeDatabaseName;
                }
                catch
                {
                }
                languageBeforeDatabaseName = null;
            }
            this.lblKeyboardHint.Visible = false;
        }

        /// <summary>
        /// راهنمای تغییر زبان فقط هنگام رد شدن یک حرف یا انگلیسی نبودن زبان ورودی نشان داده می‌شود.
        /// </summary>
        private void UpdateKeyboardHint(bool rejectedLetter)
        {
            // Without this check, a language change in another field would toggle the hint.
            if (!this.txtDatabaseName.ContainsFocus)
                return;
            this.lblKeyboardHint.Visible = rejectedLetter
                || !IsEnglish(System.Windows.Forms.InputLanguage.CurrentInputLanguage);
        }

        /// <summary>
        /// اگر چیزی غیر از انگلیسی بدون گذر از رویداد کلید وارد شود (مثلاً چسباندن)
        /// همین‌جا پاک می‌شود.
        /// </summary>
        private void txtDatabaseName_TextChanged(object sender, System.EventArgs e)
        {
            string raw = this.txtDatabaseName.Text;
            System.Text.StringBuilder clean = new System.Text.StringBuilder(raw.Length);
            // Keeps allowed characters, turns spaces into underscores and drops everything else;
            // pasting "my shop!" yields "my_shop".
            foreach (char ch in raw)
            {
                if (clsFinancialBook.IsDatabaseNameChar(ch))
                {
                    clean.Append(ch);
                }
                else if (ch == ' ')
                {
                    clean.Append('_');
                }
            }

            // The length check catches dropped characters; the string compare catches equal-length
            // results where only spaces became underscores.
            if (clean.Length != raw.Length || clean.ToString() != raw)
            {
                // The caret is clamped to the shorter text: "ab#c" with the caret at 4 becomes
                // "abc" with the caret at 3.
                int caret = System.Math.Min(this.txtDatabaseName.SelectionStart, clean.Length);
                // Assigning Text raises TextChanged again; that pass finds clean text and updates
                // the preview, which is why this pass returns without doing so.
                this.txtDatabaseName.Text = clean.ToString();
                this.txtDatabaseName.SelectionStart = caret;
                return;
            }

            UpdateDatabaseName();
        }

        private void UpdateDatabaseName()
        {
            this.lblDatabaseValue.Text = clsFinancialBook.MakeDatabaseName(this.txtDatabaseName.Text);
        }

        private static bool HasDate(ObvaVo.Windows.Forms.MaskedTextBox box)
        {
            // A complete date such as 1405/06/01 is exactly 10 characters after trimming.
            return box.Text.Trim().Length == 10;
        }

        private static bool IsDateEmpty(ObvaVo.Windows.Forms.MaskedTextBox box)
        {
            // True only when nothing but slashes and spaces remain. A partly typed date counts
            // neither as complete nor as empty.
            return box.Text.Replace("/", "").Trim().Length == 0;
        }

        #endregion

        #region Create

        private void btnCreate_Click(object sender, System.EventArgs e)
        {
            // Guards against the AcceptButton or a second click starting another run.
            if (this.worker.IsBusy)
                return;

            // اعتبارسنجی فرم
            string problem = null;
            System.Windows.Forms.Control problemControl = null;
            // Checks run in order and the first failure wins. A database name made only of
            // underscores (for example, from spaces) counts as empty.
            if (this.txtBookName.Text.Trim().Length == 0)
            {
                problem = "نام دفتر را وارد کنید (مثلاً نام شرکت یا فروشگاه).";
                problemControl = this.txtBookName;
            }
            else if (this.txtDatabaseName.Text.Trim('_').Length == 0)
            {
                problem = "نام لاتین بانک اطلاعاتی را وارد کنید (فقط حروف انگلیسی و عدد، مثلاً MyShop).";
                problemControl = this.txtDatabaseName;
            }
            else if (!HasDate(this.mskStartDate) && !IsDateEmpty(this.mskStartDate))
            {
                problem = "تاریخ شروع سال مالی کامل نیست؛ آن را کامل کنید یا خالی بگذارید.";
                problemControl = this.mskStartDate;
            }
            else if (!HasDate(this.mskEndDate) && !IsDateEmpty(this.mskEndDate))
            {
                problem = "تاریخ پایان سال مالی کامل نیست؛ آن را کامل کنید یا خالی بگذارید.";
                problemControl = this.mskEndDate;
            }
            else if (HasDate(this.mskStartDate) && HasDate(this.mskEndDate)
                && this.mskStartDate.English_Date.Date >= this.mskEndDate.English_Date.Date)
            {
                problem = "تاریخ پایان سال مالی باید بعد از تاریخ شروع باشد.";
                problemControl = this.mskEndDate;
            }
            else if (this.txtUserName.Text.Trim().Length == 0)
            {
                problem = "نام کاربر مدیر را وارد کنید.";
                problemControl = this.txtUserName;
            }
            else if (this.txtPassword.Text != this.txtPasswordRepeat.Text)
            {
                problem = "رمز ورود و تکرار آن یکسان نیستند.";
                problemControl = this.txtPasswordRepeat;
            }

            if (problem != null)
            {
                AppMessageBox.Show(problem, "ساخت دفتر مالی",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                problemControl.Focus();
                return;
            }

            clsFinancialBook.NewBookInfo info = new clsFinancialBook.NewBookInfo();
            info.FiscalYearName = this.txtFiscalYear.Text.Trim();
            info.BookName = this.txtBookName.Text.Trim();
            // The trimmed typed name is sent, not the MakeDatabaseName preview shown in
            // lblDatabaseValue.
            info.DatabaseName = this.txtDatabaseName.Text.Trim();
            // An empty store name falls back to the book name.
            info.StoreName = this.txtStoreName.Text.Trim().Length > 0 ? this.txtStoreName.Text.Trim() : this.txtBookName.Text.Trim();
            // Validation has already rejected partial dates, so a date is either complete or sent
            // as null.
            info.StartDate = HasDate(this.mskStartDate) ? (System.DateTime?)this.mskStartDate.English_Date.Date : null;
            info.EndDate = HasDate(this.mskEndDate) ? (System.DateTime?)this.mskEndDate.English_Date.Date : null;
            info.AdminUserName = this.txtUserName.Text.Trim();
            // The password is not trimmed, unlike the other fields, so surrounding spaces are part
            // of it.
            info.AdminPassword = this.txtPassword.Text;

            SetInputsEnabled(false);
            this.UseWaitCursor = true;
            // The worker gets this snapshot, so DoWork never reads controls from its own thread.
            this.worker.RunWorkerAsync(info);
        }

        private void SetInputsEnabled(bool enabled)
        {
            // Only top-level controls are touched. The header and labels stay enabled so the
            // progress text stays readable, while both buttons are disabled.
            foreach (System.Windows.Forms.Control control in this.Controls)
            {
                if (control == this.pnlHeader || control is System.Windows.Forms.Label)
                    continue;
                control.Enabled = enabled;
            }
        }

        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            clsFinancialBook.NewBookInfo info = (clsFinancialBook.NewBookInfo)e.Argument;
            // ReportProgress raises ProgressChanged on the thread that started the worker, so the
            // label is updated from the UI thread. An exception from Create arrives as e.Error.
            e.Result = clsFinancialBook.Create(clsFinancialBook.ServerConnectionString(), info,
                message => this.worker.ReportProgress(0, message));
        }

        private void worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // A non-string state gives null, which clears the label.
            this.lblProgress.Text = e.UserState as string;
        }

        private void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.UseWaitCursor = false;

            // On failure the form re-enables its inputs and stays open so the user can correct the
            // values and retry.
            if (e.Error != null)
            {
                this.lblProgress.Text = "";
                SetInputsEnabled(true);
                AppMessageBox.Show("دفتر مالی ساخته نشد.\n\n" + e.Error.Message, "ساخت دفتر مالی",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // Set before closing, so the caller can read it once ShowDialog returns OK.
            this.CreatedDatabaseName = (string)e.Result;
            AppMessageBox.Show(
                string.Format("دفتر مالی «{0}» ساخته شد.\n\nبرای ورود از کاربر «{1}» استفاده کنید.",
                    this.txtBookName.Text.Trim(), this.txtUserName.Text.Trim()),
                "ساخت دفتر مالی",
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // IsBusy is already false when RunWorkerCompleted runs, so FormClosing does not cancel
            // this close.
            this.Close();
        }

        #endregion

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void frmFinancialBook_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Blocks the title-bar close and Alt+F4 while Create runs; the buttons are disabled
            // during that time anyway.
            if (this.worker.IsBusy)
                e.Cancel = true;
        }

        #region Designer

        /// <summary>
        /// Never assigned in InitializeComponent, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblFiscalYear;
        private ObvaVo.Windows.Forms.TextBox txtFiscalYear;
        private System.Windows.Forms.Label lblStartDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskStartDate;
        private System.Windows.Forms.Label lblEndDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskEndDate;
        private System.Windows.Forms.Label lblBookName;
        private ObvaVo.Windows.Forms.TextBox txtBookName;
        private System.Windows.Forms.Label lblStoreName;
        private ObvaVo.Windows.Forms.TextBox txtStoreName;
        private System.Windows.Forms.Label lblDbName;
        private ObvaVo.Windows.Forms.TextBox txtDatabaseName;
        private System.Windows.Forms.Label lblDatesHint;
        private System.Windows.Forms.Label lblKeyboardHint;
        private System.Windows.Forms.Label lblUserName;
        private ObvaVo.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPasswordRepeat;
        private System.Windows.Forms.TextBox txtPasswordRepeat;
        private System.Windows.Forms.Label lblDatabaseName;
        private System.Windows.Forms.Label lblDatabaseValue;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.BackgroundWorker worker;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every handler, including txtFiscalYear.TextChanged, which is
        /// therefore live before Load sets the year. WorkerReportsProgress must stay true or
        /// ReportProgress in DoWork throws. AcceptButton is btnCreate, but ProcessCmdKey moves
        /// Enter to the next field unless a button has focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblIntro = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblFiscalYear = new System.Windows.Forms.Label();
            this.txtFiscalYear = new ObvaVo.Windows.Forms.TextBox();
            this.lblStartDate = new System.Windows.Forms.Label();
            this.mskStartDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.lblEndDate = new System.Windows.Forms.Label();
            this.mskEndDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.lblBookName = new System.Windows.Forms.Label();
            this.txtBookName = new ObvaVo.Windows.Forms.TextBox();
            this.lblDbName = new System.Windows.Forms.Label();
            this.txtDatabaseName = new ObvaVo.Windows.Forms.TextBox();
            this.lblDatesHint = new System.Windows.Forms.Label();
            this.lblKeyboardHint = new System.Windows.Forms.Label();
            this.lblStoreName = new System.Windows.Forms.Label();
            this.txtStoreName = new ObvaVo.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new ObvaVo.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPasswordRepeat = new System.Windows.Forms.Label();
            this.txtPasswordRepeat = new System.Windows.Forms.TextBox();
            this.lblDatabaseName = new System.Windows.Forms.Label();
            this.lblDatabaseValue = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlHeader
            //
            this.pnlHeader.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.pnlHeader.Controls.Add(this.lblIntro);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(560, 104);
            this.pnlHeader.TabIndex = 0;
            //
            // lblIntro
            //
            this.lblIntro.ForeColor = System.Drawing.Color.White;
            this.lblIntro.Location = new System.Drawing.Point(16, 46);
            this.lblIntro.Name = "lblIntro";
            this.lblIntro.Size = new System.Drawing.Size(528, 52);
            this.lblIntro.TabIndex = 1;
            this.lblIntro.Text = "برای هر سال مالی یک دفتر جدا ساخته می‌شود. نام دفتر را نام شرکت یا فروشگاه بنویسید؛ یادآوری متن کوتاهی کنار نام دفتر است (مثلاً 1405) و نام لاتین هر دفتر باید تازه باشد.";
            //
            // lblTitle
            //
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(16, 10);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(528, 32);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "ساخت دفتر مالی جدید";
            //
            // lblFiscalYear
            //
            this.lblFiscalYear.Location = new System.Drawing.Point(384, 170);
            this.lblFiscalYear.Name = "lblFiscalYear";
            this.lblFiscalYear.Size = new System.Drawing.Size(160, 28);
            this.lblFiscalYear.TabIndex = 1;
            this.lblFiscalYear.Text = "یادآوری :";
            this.lblFiscalYear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtFiscalYear
            //
            this.txtFiscalYear.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtFiscalYear.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtFiscalYear.Is_Require = false;
            this.txtFiscalYear.Location = new System.Drawing.Point(16, 170);
            this.txtFiscalYear.MaxLength = 30;
            this.txtFiscalYear.Name = "txtFiscalYear";
            this.txtFiscalYear.NullableText = "";
            this.txtFiscalYear.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFiscalYear.Size = new System.Drawing.Size(360, 28);
            this.txtFiscalYear.TabIndex = 3;
            this.txtFiscalYear.TextChanged += new System.EventHandler(this.txtFiscalYear_TextChanged);
            //
            // lblStartDate
            //
            this.lblStartDate.Location = new System.Drawing.Point(384, 220);
            this.lblStartDate.Name = "lblStartDate";
            this.lblStartDate.Size = new System.Drawing.Size(160, 28);
            this.lblStartDate.TabIndex = 3;
            this.lblStartDate.Text = "شروع سال مالی :";
            this.lblStartDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // mskStartDate
            //
            this.mskStartDate.Location = new System.Drawing.Point(216, 220);
            this.mskStartDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskStartDate.Name = "mskStartDate";
            this.mskStartDate.Size = new System.Drawing.Size(160, 28);
            this.mskStartDate.TabIndex = 4;
            //
            // lblEndDate
            //
            this.lblEndDate.Location = new System.Drawing.Point(384, 270);
            this.lblEndDate.Name = "lblEndDate";
            this.lblEndDate.Size = new System.Drawing.Size(160, 28);
            this.lblEndDate.TabIndex = 5;
            this.lblEndDate.Text = "پایان سال مالی :";
            this.lblEndDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // mskEndDate
            //
            this.mskEndDate.Location = new System.Drawing.Point(216, 270);
            this.mskEndDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskEndDate.Name = "mskEndDate";
            this.mskEndDate.Size = new System.Drawing.Size(160, 28);
            this.mskEndDate.TabIndex = 6;
            //
            // lblDatesHint
            //
            this.lblDatesHint.ForeColor = System.Drawing.Color.FromArgb(107, 114, 128);
            this.lblDatesHint.Location = new System.Drawing.Point(16, 220);
            this.lblDatesHint.Name = "lblDatesHint";
            this.lblDatesHint.Size = new System.Drawing.Size(192, 78);
            this.lblDatesHint.TabIndex = 24;
            this.lblDatesHint.Text = "شروع و پایان سال مالی اختیاری است؛ پیش‌فرض از سال جاری پر می‌شود و می‌توانید خالی کنید.";
            this.lblDatesHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblBookName
            //
            this.lblBookName.Location = new System.Drawing.Point(384, 120);
            this.lblBookName.Name = "lblBookName";
            this.lblBookName.Size = new System.Drawing.Size(160, 28);
            this.lblBookName.TabIndex = 7;
            this.lblBookName.Text = "نام دفتر :";
            this.lblBookName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtBookName
            //
            this.txtBookName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtBookName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtBookName.Is_Require = false;
            this.txtBookName.Location = new System.Drawing.Point(16, 120);
            this.txtBookName.MaxLength = 50;
            this.txtBookName.Name = "txtBookName";
            this.txtBookName.NullableText = "";
            this.txtBookName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtBookName.Size = new System.Drawing.Size(360, 28);
            this.txtBookName.TabIndex = 2;
            //
            // lblDbName
            //
            this.lblDbName.Location = new System.Drawing.Point(384, 320);
            this.lblDbName.Name = "lblDbName";
            this.lblDbName.Size = new System.Drawing.Size(160, 28);
            this.lblDbName.TabIndex = 23;
            this.lblDbName.Text = "نام لاتین بانک اطلاعاتی :";
            this.lblDbName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtDatabaseName
            //
            this.txtDatabaseName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtDatabaseName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtDatabaseName.Is_Require = false;
            this.txtDatabaseName.Location = new System.Drawing.Point(16, 320);
            this.txtDatabaseName.MaxLength = 50;
            this.txtDatabaseName.Name = "txtDatabaseName";
            this.txtDatabaseName.NullableText = "";
            this.txtDatabaseName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtDatabaseName.Size = new System.Drawing.Size(360, 28);
            this.txtDatabaseName.TabIndex = 9;
            this.txtDatabaseName.TextChanged += new System.EventHandler(this.txtDatabaseName_TextChanged);
            this.txtDatabaseName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDatabaseName_KeyPress);
            this.txtDatabaseName.Enter += new System.EventHandler(this.txtDatabaseName_Enter);
            this.txtDatabaseName.Leave += new System.EventHandler(this.txtDatabaseName_Leave);
            //
            // lblKeyboardHint
            //
            this.lblKeyboardHint.ForeColor = System.Drawing.Color.FromArgb(220, 38, 38);
            this.lblKeyboardHint.Location = new System.Drawing.Point(16, 350);
            this.lblKeyboardHint.Name = "lblKeyboardHint";
            this.lblKeyboardHint.Size = new System.Drawing.Size(360, 22);
            this.lblKeyboardHint.TabIndex = 25;
            this.lblKeyboardHint.Text = "کیبورد را انگلیسی کنید (Alt+Shift)؛ این کادر فقط حروف انگلیسی و عدد می‌گیرد.";
            this.lblKeyboardHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblKeyboardHint.Visible = false;
            //
            // lblStoreName
            //
            this.lblStoreName.Location = new System.Drawing.Point(384, 394);
            this.lblStoreName.Name = "lblStoreName";
            this.lblStoreName.Size = new System.Drawing.Size(160, 28);
            this.lblStoreName.TabIndex = 22;
            this.lblStoreName.Text = "نام فروشگاه / شرکت :";
            this.lblStoreName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtStoreName
            //
            this.txtStoreName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtStoreName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtStoreName.Is_Require = false;
            this.txtStoreName.Location = new System.Drawing.Point(16, 394);
            this.txtStoreName.MaxLength = 100;
            this.txtStoreName.Name = "txtStoreName";
            this.txtStoreName.NullableText = "";
            this.txtStoreName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtStoreName.Size = new System.Drawing.Size(360, 28);
            this.txtStoreName.TabIndex = 10;
            //
            // lblUserName
            //
            this.lblUserName.Location = new System.Drawing.Point(384, 444);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(160, 28);
            this.lblUserName.TabIndex = 11;
            this.lblUserName.Text = "نام کاربر مدیر :";
            this.lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtUserName
            //
            this.txtUserName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtUserName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtUserName.Is_Require = false;
            this.txtUserName.Location = new System.Drawing.Point(16, 444);
            this.txtUserName.MaxLength = 50;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.NullableText = "";
            this.txtUserName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtUserName.Size = new System.Drawing.Size(360, 28);
            this.txtUserName.TabIndex = 12;
            this.txtUserName.Text = "مدیر سیستم";
            //
            // lblPassword
            //
            this.lblPassword.Location = new System.Drawing.Point(384, 494);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(160, 28);
            this.lblPassword.TabIndex = 13;
            this.lblPassword.Text = "رمز ورود :";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtPassword
            //
            this.txtPassword.Location = new System.Drawing.Point(16, 494);
            this.txtPassword.MaxLength = 50;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtPassword.Size = new System.Drawing.Size(360, 28);
            this.txtPassword.TabIndex = 14;
            this.txtPassword.UseSystemPasswordChar = true;
            //
            // lblPasswordRepeat
            //
            this.lblPasswordRepeat.Location = new System.Drawing.Point(384, 544);
            this.lblPasswordRepeat.Name = "lblPasswordRepeat";
            this.lblPasswordRepeat.Size = new System.Drawing.Size(160, 28);
            this.lblPasswordRepeat.TabIndex = 15;
            this.lblPasswordRepeat.Text = "تکرار رمز ورود :";
            this.lblPasswordRepeat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtPasswordRepeat
            //
            this.txtPasswordRepeat.Location = new System.Drawing.Point(16, 544);
            this.txtPasswordRepeat.MaxLength = 50;
            this.txtPasswordRepeat.Name = "txtPasswordRepeat";
            this.txtPasswordRepeat.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtPasswordRepeat.Size = new System.Drawing.Size(360, 28);
            this.txtPasswordRepeat.TabIndex = 16;
            this.txtPasswordRepeat.UseSystemPasswordChar = true;
            //
            // lblDatabaseName
            //
            this.lblDatabaseName.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.lblDatabaseName.Location = new System.Drawing.Point(384, 596);
            this.lblDatabaseName.Name = "lblDatabaseName";
            this.lblDatabaseName.Size = new System.Drawing.Size(160, 26);
            this.lblDatabaseName.TabIndex = 17;
            this.lblDatabaseName.Text = "نام بانک اطلاعاتی :";
            this.lblDatabaseName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblDatabaseValue
            //
            this.lblDatabaseValue.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.lblDatabaseValue.Location = new System.Drawing.Point(16, 596);
            this.lblDatabaseValue.Name = "lblDatabaseValue";
            this.lblDatabaseValue.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblDatabaseValue.Size = new System.Drawing.Size(364, 26);
            this.lblDatabaseValue.TabIndex = 21;
            this.lblDatabaseValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // lblProgress
            //
            this.lblProgress.ForeColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.lblProgress.Location = new System.Drawing.Point(16, 624);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(528, 26);
            this.lblProgress.TabIndex = 18;
            //
            // btnCreate
            //
            this.btnCreate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCreate.Image = global::BellaVan.Properties.Resources.data_add1;
            this.btnCreate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCreate.Location = new System.Drawing.Point(344, 658);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(200, 40);
            this.btnCreate.TabIndex = 19;
            this.btnCreate.Text = "ساخت دفتر مالی";
            this.btnCreate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            //
            // btnCancel
            //
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.Location = new System.Drawing.Point(16, 658);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(130, 40);
            this.btnCancel.TabIndex = 20;
            this.btnCancel.Text = "انصراف";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // worker
            //
            this.worker.WorkerReportsProgress = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            //
            // frmFinancialBook
            //
            this.AcceptButton = this.btnCreate;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(560, 714);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.lblDatabaseValue);
            this.Controls.Add(this.lblDatabaseName);
            this.Controls.Add(this.txtPasswordRepeat);
            this.Controls.Add(this.lblPasswordRepeat);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtStoreName);
            this.Controls.Add(this.lblKeyboardHint);
            this.Controls.Add(this.txtDatabaseName);
            this.Controls.Add(this.lblDbName);
            this.Controls.Add(this.lblDatesHint);
            this.Controls.Add(this.lblStoreName);
            this.Controls.Add(this.txtBookName);
            this.Controls.Add(this.lblBookName);
            this.Controls.Add(this.mskEndDate);
            this.Controls.Add(this.lblEndDate);
            this.Controls.Add(this.mskStartDate);
            this.Controls.Add(this.lblStartDate);
            this.Controls.Add(this.txtFiscalYear);
            this.Controls.Add(this.lblFiscalYear);
            this.Controls.Add(this.pnlHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFinancialBook";
            this.ShowIcon = false;
            this.Text = "دفتر مالی";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmFinancialBook_FormClosing);
            this.Load += new System.EventHandler(this.frmFinancialBook_Load);
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
