/*
 * Records who holds a check identified by a 16-digit Sayad ID. It runs either on its own or as a
 * dialog opened from a document row. On its own, the user enters a Sayad ID or check number, and
 * the lookups fill the fields from a matching program check kept in linked. Save then writes the
 * check and one registration with its holders, and clears the form for the next check. In dialog
 * mode a RowContext supplies the check fields and locks them, and Save only returns ResultSayadId
 * and ResultHolders with DialogResult OK. While code sets fields, the loading flag is raised so
 * the Leave and SelectedIndexChanged handlers do not start lookups or reset the registration kind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>
    /// ثبت چک صیادی: برای یک شناسه صیادی، ثبت‌ها و گیرندگان هر ثبت نگه داشته می‌شوند
    /// و در صورت امکان به چک ثبت شده در برنامه پیوند می‌خورند.
    /// </summary>
    public class frmSayadCheck : frmJaltelin
    {
        #region فیلدها

        /// <summary>
        /// A null value means standalone mode. A non-null value turns on Dialog, which locks the
        /// check fields, hides tracking and makes Save return results instead of writing them.
        /// </summary>
        private readonly RowContext row;                  // زمینه ثبت از سند (ذخیره و بازگشت)
        /// <summary>
        /// Set through Linked() and by ApplyRowContext. DefaultKind reads its Status, Save takes
        /// its CheckID as the root id, and the Enter handler on txtSayad checks whether it is null.
        /// </summary>
        private clsCheckTrack.CheckRef linked;            // چک برنامه‌ای پیدا شده با شماره/شناسه
        /// <summary>
        /// Raised inside try/finally by ApplyRowContext, Apply and ClearForNext. The txtSayad.Leave
        /// and cmbDirection.SelectedIndexChanged handlers do nothing while it is true.
        /// </summary>
        private bool loading;                             // در حال بارگذاری (جلوگیری از رویدادهای ناخواسته)
        private readonly System.Windows.Forms.TextBox txtSayad;
        private readonly System.Windows.Forms.TextBox txtNumber;
        private readonly System.Windows.Forms.Button btnFind;
        private readonly System.Windows.Forms.ComboBox cmbDirection;
        private readonly System.Windows.Forms.ComboBox cmbBank;
        private readonly System.Windows.Forms.TextBox txtAmount;
        private readonly MaskedTextBox mskDue;
        private readonly MaskedTextBox mskRegister;
        private readonly System.Windows.Forms.ComboBox cmbKind;
        private readonly System.Windows.Forms.TextBox txtDescription;
        private readonly System.Windows.Forms.Label lblLinked;
        private readonly SettingsCard cardCheck;
        private readonly System.Windows.Forms.DataGridView grdHolders;
        private readonly System.Windows.Forms.Label lblHoldersHint;
        private readonly System.Windows.Forms.DataGridView grdHistory;
        private readonly System.Windows.Forms.Panel cardHistory;
        private readonly System.Windows.Forms.Label lblMessage;
        private readonly System.Windows.Forms.Button btnSave;
        private readonly System.Windows.Forms.Button btnCustomer;
        private readonly System.Windows.Forms.Button btnTrack;
        private readonly System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Guards OnLoad so field placement and data loading run only once, even if OnLoad is
        /// raised again.
        /// </summary>
        private bool placed;

        /// <summary>حالت گفتگو از سند: فقط لیست گیرندگان را وارد/اصلاح می‌کنند.</summary>
        private bool Dialog { get { return row != null; } }

        /// <summary>لیست گیرندگان وارد شده (حالت گفتگو).</summary>
        public List<clsSayad.Holder> ResultHolders { get; private set; }

        /// <summary>شناسه صیادی وارد شده (حالت گفتگو).</summary>
        public string ResultSayadId { get; private set; }

        #endregion

        /// <summary>
        /// A null context makes Dialog false, so this opens the standalone registration form.
        /// </summary>
        public frmSayadCheck() : this(null) { }

        /// <param name="context">اگر چک در سند ثبت چک دریافتی/پرداختی داده شود:
        /// فقط ثبت صیادی همان چک (شناسه، نوع با توجه به پرداختی/دریافتی و وضعیت اولیه) آماده می‌شود.</param>
        public frmSayadCheck(RowContext context)
        {
            // Must be assigned first, because the title, the Save caption, the footer buttons and
            // the banner text below all test Dialog.
            row = context;
            ModernFields = false;
            KeyPreview = true;
            Text = Dialog ? "گیرندگان چک صیادی" : "ثبت چک صیادی";
            var wa = Screen.PrimaryScreen.WorkingArea;
            // Caps the size at 1080x780 but shrinks it to fit the working area. For example, a
            // 1366x728 working area gives min(1080, 1346) = 1080 by min(780, 668) = 668.
            ClientSize = new Size(Math.Min(1080, wa.Width - 20), Math.Min(780, wa.Height - 60));
            MinimumSize = new Size(920, 620);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;

            #region ساخت کنترل‌ها

            txtSayad = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 24, TextAlign = HorizontalAlignment.Center };
            // Leaving the box runs a silent lookup (fromEnter false), which shows no note for a
            // wrong-length ID. It is skipped while loading is set.
            txtSayad.Leave += (s, e) => { if (!loading) LookupSayad(false); };
            txtNumber = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 18, TextAlign = HorizontalAlignment.Center };
            btnFind = CheckFormKit.NewButton("جستجو");
            // The button looks up by check number only. The Sayad ID, when complete, just filters
            // the results inside LookupNumber.
            btnFind.Click += (s, e) => LookupNumber();

            cmbDirection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // Index 0 is received and index 1 is issued. DefaultKind, Apply, ApplyRowContext and
            // Save all depend on this order.
            cmbDirection.Items.AddRange(new object[] { "چک دریافتی (مشتری)", "چک صادره (خودمان)" });
            cmbDirection.SelectedIndex = 0;
            // Changing the direction by hand resets the registration kind through DefaultKind, but
            // not while fields are being filled in code.
            cmbDirection.SelectedIndexChanged += (s, e) => { if (!loading) DefaultKind(); };

            cmbBank = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            txtAmount = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 22 };
            CheckFormKit.MoneyInput(txtAmount);
            mskDue = new MaskedTextBox { Masked = Mask.Date };
            mskRegister = new MaskedTextBox { Masked = Mask.Date };
            cmbKind = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // Index 0, Transferred, becomes the initial selection. SelectKind matches by value, so
            // the order otherwise only affects display.
            foreach (var kind in new[] { clsSayad.Kind.Transferred, clsSayad.Kind.Issued, clsSayad.Kind.Received, clsSayad.Kind.Other })
                cmbKind.Items.Add(new KindOption { Kind = kind });
            cmbKind.SelectedIndex = 0;
            txtDescription = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 400 };
            lblLinked = new Label
            {
                AutoSize = false,
                AutoEllipsis = true,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.75f),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft
            };
            // The card is created empty here. PlaceFields adds its fields in OnLoad, once the
            // card's real width is known.
            cardCheck = CheckFormKit.FieldCard("مشخصات چک", CheckFormKit.Teal);

            lblHoldersHint = new Label
            {
                Text = "F3: انتخاب از اشخاص  |  Delete: حذف ردیف  |  کد/شناسه ملی را بزنید؛ اگر سابقه‌ای باشد نام و نوع شخص خودکار می‌آید، وگرنه نام را وارد کنید",
            };
            var cardHolders = CheckFormKit.Card("گیرندگان (ذینفعان) چک در سامانه صیاد", lblHoldersHint, CheckFormKit.Teal);
            grdHolders = CheckFormKit.Grid();
            grdHolders.ReadOnly = false;
            grdHolders.AllowUserToAddRows = true;
            grdHolders.AllowUserToDeleteRows = true;
            grdHolders.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grdHolders.EditMode = DataGridViewEditMode.EditOnEnter;
            grdHolders.StandardTab = false;

            // The row number is read-only and is rewritten by NumberHolderRows whenever rows are
            // added or removed.
            CheckFormKit.AddColumn(grdHolders, "clmRow", "ردیف", 50).ReadOnly = true;
            var type = new DataGridViewComboBoxColumn
            {
                Name = "clmType",
                HeaderText = "نوع شخص",
                Width = 130
            };
            // A position in TypeNames plus one is the PersonType byte that ReadHolder produces.
            // For example, the second name gives PersonType 2.
            type.Items.AddRange(TypeNames);
            type.FlatStyle = FlatStyle.Flat;
            // DisplayStyle Nothing draws the cell as plain text, without the drop-down button,
            // while it is not being edited.
            type.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            type.SortMode = DataGridViewColumnSortMode.NotSortable;
            grdHolders.Columns.Add(type);
            CheckFormKit.AddColumn(grdHolders, "clmCode", "کد ملی / شناسه ملی", 170).MaxInputLength = 14;
            CheckFormKit.AddColumn(grdHolders, "clmName", "نام و نام خانوادگی / نام شرکت", 260).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdHolders, "clmState", "بررسی", 230).ReadOnly = true;
            // A hidden column holding the program customer id behind the row. ReadHolder turns
            // anything blank, unparseable or not positive into a null CustomerID.
            CheckFormKit.AddColumn(grdHolders, "clmCustomer", "", 10).Visible = false;

            // A new row starts with the first person type, so ReadHolder finds a valid index even
            // if the user never touches the type cell.
            grdHolders.DefaultValuesNeeded += (s, e) => { e.Row.Cells["clmType"].Value = TypeNames[0]; };
            // After any cell edit the row is re-validated into clmState. A code edit first tries
            // to fill the name and type from known records, so validation sees the filled values.
            grdHolders.CellEndEdit += (s, e) =>
            {
                if (e.RowIndex < 0)
                    return;
                var r = grdHolders.Rows[e.RowIndex];
                if (grdHolders.Columns[e.ColumnIndex].Name == "clmCode")
                    FillHolderFromCode(r);
                CheckHolderRow(r);
            };
            // Renumbering runs on each add and remove, so deleting a middle row closes the gap in
            // the numbers.
            grdHolders.RowsAdded += (s, e) => NumberHolderRows();
            grdHolders.RowsRemoved += (s, e) => NumberHolderRows();
            // Cell value errors raised by the grid, such as a type value not in the combo list,
            // are swallowed instead of thrown.
            grdHolders.DataError += (s, e) => { e.ThrowException = false; };
            // Delete removes the whole row only when no cell is being edited and the current row
            // is not the placeholder new row. While editing, the key still edits the text.
            grdHolders.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Delete && !grdHolders.IsCurrentCellInEditMode
                    && grdHolders.CurrentRow != null && !grdHolders.CurrentRow.IsNewRow)
                {
                    grdHolders.Rows.Remove(grdHolders.CurrentRow);
                    e.Handled = true;
                }
            };
            CheckFormKit.CardBody(cardHolders).Controls.Add(grdHolders);

            // The history grid is filled only by LoadHistory, which clears it on each call.
            cardHistory = CheckFormKit.Card("ثبت‌های قبلی این چک", null, CheckFormKit.Teal);
            grdHistory = CheckFormKit.Grid();
            grdHistory.TabStop = false; // سابقه فقط برای مشاهده است و با Tab وارد نمی‌شود
            CheckFormKit.AddColumn(grdHistory, "clmDate", "تاریخ ثبت", 100);
            CheckFormKit.AddColumn(grdHistory, "clmKind", "نوع ثبت", 190);
            CheckFormKit.AddColumn(grdHistory, "clmHolders", "گیرندگان", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdHistory, "clmCodes", "کد / شناسه ملی", 220);
            CheckFormKit.AddColumn(grdHistory, "clmDocument", "سند", 80);
            CheckFormKit.CardBody(cardHistory).Controls.Add(grdHistory);

            var shell = CheckFormKit.Root(new[] { 240f, 0f, 170f });
            shell.Controls.Add(cardCheck, 0, 0);
            shell.Controls.Add(cardHolders, 0, 1);
            shell.Controls.Add(cardHistory, 0, 2);

            lblMessage = new Label();
            // In dialog mode the same button reads as confirm. Save then returns the holders
            // instead of writing them.
            btnSave = CheckFormKit.NewButton((Dialog ? "تایید" : "ذخیره") + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveSayad";
            btnSave.Width = 130;
            btnSave.Click += (s, e) => Save();
            btnCustomer = CheckFormKit.NewButton("انتخاب از اشخاص" + Environment.NewLine + "(F3)");
            btnCustomer.Name = "btnSelectCustomerSayad";
            btnCustomer.Width = 150; // «انتخاب از اشخاص (F3)»
            btnCustomer.Click += (s, e) => PickCustomer();
            btnTrack = CheckFormKit.NewButton("رهگیری چک" + Environment.NewLine + "(F6)");
            btnTrack.Name = "btnTrackSayad";
            btnTrack.Width = 130;
            btnTrack.Click += (s, e) => OpenTracking();
            btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)");
            btnCancel.Name = "btnCancelSayad";
            btnCancel.Width = 130;
            btnCancel.Click += (s, e) => Close();

            #endregion

            Controls.Add(shell);
            // The tracking button is left out of the dialog footer. ProcessCmdKey also ignores F6
            // in that mode.
            Controls.Add(Dialog
                ? CheckFormKit.Footer(lblMessage, btnSave, btnCustomer, btnCancel)
                : CheckFormKit.Footer(lblMessage, btnSave, btnCustomer, btnTrack, btnCancel));
            Controls.Add(CheckFormKit.Banner(Text,
                Dialog
                    ? "گیرندگانی را که چک در سامانه صیاد به نامشان ثبت می‌شود وارد کنید   •   F3 انتخاب از اشخاص   •   F2 تایید"
                    : "شناسه صیادی یا شماره چک را وارد کنید و Enter بزنید   •   گیرندگان را در جدول وارد کنید   •   F3 انتخاب از اشخاص   •   F2 ذخیره",
                "\uE8A1",
                CheckFormKit.Teal));
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Lays the fields out from the card's right edge leftward. right1 steps left by each field
        /// width plus a gap, and the bank and description fields take what is left from x = 16 and
        /// stretch. With a 1000-pixel card: ID at 784, number at 626, Find at 528, direction at
        /// 330, then the bank from 16 with width 306.
        /// </summary>
        private void PlaceFields()
        {
            const AnchorStyles right = AnchorStyles.Top | AnchorStyles.Right;
            const AnchorStyles wide = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            int row1 = 44;
            // Works out to 112: the first row's 20 + 38 plus a 10-pixel gap.
            int row2 = row1 + 20 + 38 + 10;
            int right1 = cardCheck.Width - 16;
            right1 -= 200; // شناسه صیادی
            CheckFormKit.PlaceField(cardCheck, "شناسه صیادی (۱۶ رقم)", txtSayad, right1, 200, row1, right);
            right1 -= 158;
            CheckFormKit.PlaceField(cardCheck, "شماره چک", txtNumber, right1, 150, row1, right);
            right1 -= 98;
            CheckFormKit.PlaceButton(cardCheck, btnFind, right1, 90, row1, right);
            right1 -= 198;
            CheckFormKit.PlaceField(cardCheck, "نوع چک", cmbDirection, right1, 190, row1, right);
            right1 -= 8;
            CheckFormKit.PlaceField(cardCheck, "بانک", cmbBank, 16, right1 - 16, row1, wide);
            // The second row restarts from the right edge of the card.
            right1 = cardCheck.Width - 16;
            right1 -= 170; // مبلغ
            CheckFormKit.PlaceField(cardCheck, "مبلغ (ریال)", txtAmount, right1, 170, row2, right);
            right1 -= 132;
            CheckFormKit.PlaceField(cardCheck, "تاریخ سررسید", mskDue, right1, 124, row2, right);
            right1 -= 132;
            CheckFormKit.PlaceField(cardCheck, "تاریخ ثبت در صیاد", mskRegister, right1, 124, row2, right);
            right1 -= 208; // نوع ثبت
            CheckFormKit.PlaceField(cardCheck, "نوع ثبت", cmbKind, right1, 200, row2, right);
            right1 -= 8;
            CheckFormKit.PlaceField(cardCheck, "توضیحات", txtDescription, 16, right1 - 16, row2, wide);
            lblLinked.Parent = cardCheck;
            // Sits under the second row at 112 + 66 = 178 and spans the card's width minus 32.
            lblLinked.SetBounds(16, row2 + 20 + 38 + 8,
                cardCheck.Width - 32, 24);
            lblLinked.Anchor = wide;
        }

        #region بارگذاری

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                PerformLayout(); // تا عرض واقعی کارت برای قرار دادن فیلدها آماده شود
                PlaceFields();
                try
                {
                    // Must run before any clsSayad read, including the one in ApplyRowContext's
                    // history load.
                    clsSayad.EnsureSchema();
                    LoadBanks();
                    // Sets the default register date first, so ApplyRowContext can replace it with
                    // the row's own date when one is given.
                    mskRegister.Text = clsPublic.DefaultInputDate.ToShortDateString();
                    if (Dialog)
                        ApplyRowContext();
                    else
                        Linked(null, null);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "بارگذاری فرم ثبت چک صیادی");
                    AppMessageBox.Show("اطلاعات چک صیادی خوانده نشد.\n" + ex.Message,
                        "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // The base call comes after setup, so Load subscribers see fields that are already
            // placed and filled.
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // When a full-length ID arrived from the document, the caret goes straight to the
            // holders grid. It lands on the code cell of the last row, which is the blank new row
            // while adding rows is allowed.
            if (Dialog && txtSayad.Text.Length == 16)
            {
                // شناسه صیادی از سند رسیده: همان ابتدا به جدول گیرندگان می‌رود
                grdHolders.Focus();
                if (grdHolders.Rows.Count > 0)
                    grdHolders.CurrentCell = grdHolders.Rows[Math.Max(0, grdHolders.Rows.Count - 1)].Cells["clmCode"];
            }
            else
                ActiveControl = txtSayad;
        }

        /// <summary>
        /// Only banks with BankId &gt; 0 and Recycle == 0 are listed, sorted by name. The branch
        /// and account are appended when they are non-empty, so a bank with a branch but no account
        /// shows "name، شعبه branch".
        /// </summary>
        private void LoadBanks()
        {
            // بانک‌های تعریف شده؛ ردیف اول «-» یعنی بدون بانک
            var banks = Db.Read(db => (from b in db.TblBanks
                                       where b.BankId > 0 && b.Recycle == 0
                                       orderby b.BankName
                                       select new BankOption
                                       {
                                           BankId = b.BankId,
                                           Text = b.BankName + (b.Branch != null && b.Branch != "" ? "، شعبه " + b.Branch : "")
                                               + (b.Jari != null && b.Jari != "" ? "، حساب " + b.Jari : "")
                                       }).ToList());
            cmbBank.Items.Clear();
            // The BankId 0 entry means no bank. SelectBank falls back to it, and Save turns it
            // into a null bank id.
            cmbBank.Items.Add(new BankOption { BankId = 0, Text = "-" });
            foreach (var b in banks)
                cmbBank.Items.Add(b);
            cmbBank.SelectedIndex = 0;
        }

        /// <summary>چک داده شده با سند: فقط ثبت صیادی همان چک است و شماره و مبلغ قفل می‌شوند.</summary>
        private void ApplyRowContext()
        {
            // loading must be set before cmbDirection changes. Otherwise DefaultKind would run and
            // override the row's Kind that SelectKind applies just after.
            loading = true;
            try
            {
                txtSayad.Text = clsSayad.Digits(row.SayadID);
                txtNumber.Text = row.CheckNumber.ToString();
                txtAmount.Text = row.Amount > 0 ? CheckFormKit.Money(row.Amount) : "";
                if (row.CheckDate.HasValue)
                    mskDue.Text = row.CheckDate.Value.ToShortDateString();
                if (row.RegisterDate.HasValue)
                    mskRegister.Text = row.RegisterDate.Value.ToShortDateString();
                // Only Direction.Issued maps to index 1. Any other direction shows as received.
                cmbDirection.SelectedIndex = row.Direction == clsSayad.Direction.Issued ? 1 : 0;
                SelectBank(row.BankId);
                SelectKind(row.Kind);
                // Number, direction, bank, kind, amount and dates are locked, leaving only the
                // Sayad ID, the description and the holders editable in dialog mode.
                txtNumber.ReadOnly = true;
                txtNumber.TabStop = false;
                btnFind.Enabled = false;
                cmbDirection.Enabled = cmbBank.Enabled = cmbKind.Enabled = false;
                txtAmount.ReadOnly = true;
                mskDue.Enabled = mskRegister.Enabled = false;
                lblLinked.ForeColor = CheckFormKit.Muted;
                lblLinked.Text = "چک شماره " + row.CheckNumber
                    + (row.Amount > 0 ? "، مبلغ " + CheckFormKit.Money(row.Amount) : "")
                    + (string.IsNullOrEmpty(row.PartyName) ? "" : "  •  طرف حساب سند: " + row.PartyName)
                    + "  •  گیرندگان با ذخیره سند ثبت می‌شوند.";
                // Replaces the grid with the row's holders through AddHolder, so entries that
                // repeat a national code are dropped with a note.
                FillHolders(row.Holders);
                // The program check is linked only for a positive RootCheckId. Lookups in dialog
                // mode never change linked afterwards.
                if (row.RootCheckId.HasValue && row.RootCheckId.Value > 0)
                    linked = clsCheckTrack.FindRoot(row.RootCheckId.Value);
                LoadHistory();
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>انتخاب بانک چک در فهرست (در صورت نبودن، «-»).</summary>
        private void SelectBank(int bankId)
        {
            // Linear search by id. An id that is missing from the list, 0 included, selects the
            // "-" entry.
            for (int i = 0; i < cmbBank.Items.Count; i++)
            {
                if (((BankOption)cmbBank.Items[i]).BankId == bankId)
                {
                    cmbBank.SelectedIndex = i;
                    return;
                }
            }
            cmbBank.SelectedIndex = 0;
        }

        /// <summary>
        /// If no option carries the kind, the current selection is left unchanged.
        /// </summary>
        private void SelectKind(clsSayad.Kind kind)
        {
            for (int i = 0; i < cmbKind.Items.Count; i++)
            {
                if (((KindOption)cmbKind.Items[i]).Kind == kind)
                {
                    cmbKind.SelectedIndex = i;
                    return;
                }
            }
        }

        private clsSayad.Kind SelectedKind()
        {
            var option = cmbKind.SelectedItem as KindOption;
            // With nothing selected, the registration kind falls back to Other.
            return option != null ? option.Kind : clsSayad.Kind.Other;
        }

        /// <summary>نوع ثبت پیش‌فرض بر اساس نوع چک و وضعیت چک برنامه‌ای.</summary>
        private void DefaultKind()
        {
            // صادره از خودمان
            if (cmbDirection.SelectedIndex == 1)
                SelectKind(clsSayad.Kind.Issued);
            else if (linked != null && linked.Status == 2)
                SelectKind(clsSayad.Kind.Transferred);
            else
                SelectKind(clsSayad.Kind.Received);
        }

        #endregion

        #region پیدا کردن چک و شناسه صیادی

        /// <summary>پیدا کردن چک اصلی و سابقه صیادی با شناسه ۱۶ رقمی یا آوردن جزئیات شناسه در حالت سند.</summary>
        private void LookupSayad(bool fromEnter)
        {
            // Blank input returns silently. A wrong-length ID only shows a note when the lookup
            // came from Enter, so leaving the box with a partial ID stays quiet.
            string id = clsSayad.Digits(txtSayad.Text);
            if (id.Length == 0)
                return;
            if (id.Length != 16)
            {
                if (fromEnter)
                    ShowNote("شناسه صیادی باید ۱۶ رقم باشد.", true);
                return;
            }
            // Writes the digits back, so later reads of txtSayad see exactly the 16 characters
            // that were checked.
            txtSayad.Text = id;
            // In dialog mode the check is fixed by the document, so only the history is refreshed.
            // linked and the locked fields stay as they are.
            if (Dialog)
            {
                LoadHistory();
                return;
            }
            try
            {
                // A known ID fills the form from its check through Apply, overwriting number,
                // amount, due date, direction and bank.
                var existing = clsCheckTrack.FindBySayadId(id);
                if (existing != null)
                {
                    Apply(existing);
                    ShowNote("این شناسه صیادی قبلاً ثبت شده است؛ گیرندگان جدید به سابقه آن اضافه می‌شوند.", false);
                }
                else if (fromEnter)
                {
                    // A new ID moves focus to the check number only after Enter. A silent Leave
                    // lookup does nothing for an unknown ID.
                    ShowNote("شناسه صیادی جدید است؛ شماره چک را وارد کنید.", false);
                    txtNumber.Focus();
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "جستجوی شناسه صیادی");
                ShowNote("جستجوی شناسه صیادی انجام نشد.", true);
            }
        }

        /// <summary>پیدا کردن چک برنامه‌ای با شماره چک (و شناسه صیادی در صورت وارد شدن).</summary>
        private void LookupNumber()
        {
            // ParseLong returns 0 for blank or unparseable text, so the one test rejects both.
            long number = ParseLong(txtNumber.Text);
            if (number <= 0)
            {
                ShowNote("شماره چک را وارد کنید.", true);
                txtNumber.Focus();
                return;
            }
            try
            {
                var found = clsCheckTrack.FindByNumber(number);
                string sayad = clsSayad.Digits(txtSayad.Text);
                // With a complete Sayad ID, candidates carrying a different ID are dropped.
                // Candidates with no ID are kept, because they may still be this check.
                if (sayad.Length == 16)
                    found = found.Where(c => string.IsNullOrEmpty(c.SayadID) || c.SayadID == sayad).ToList();
                if (found.Count == 0)
                {
                    // With no match, linked is cleared but the typed fields stay. Saving still
                    // works and stores only the Sayad data without a root check.
                    Linked(null, "چکی با شماره " + number + " در برنامه ثبت نشده است؛ فقط اطلاعات صیادی آن ذخیره می‌شود.");
                    cmbDirection.Focus();
                    return;
                }
                // A single match is applied directly. Several matches open a chooser, and a null
                // choice leaves the form unchanged.
                var selected = found.Count == 1
                    ? found[0]
                    : CheckChooserDialog.Choose(this, found, "چند چک با شماره " + number + " ثبت شده است؛ چک مورد نظر را انتخاب کنید");
                if (selected != null)
                    Apply(selected);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "جستجوی چک برای ثبت صیادی");
                ShowNote("جستجوی چک انجام نشد.", true);
            }
        }

        /// <summary>
        /// Lets a caller prefill the standalone form from a program check. It does nothing for null
        /// or in dialog mode.
        /// </summary>
        public void LoadCheck(clsCheckTrack.CheckRef c)
        {
            if (c != null && !Dialog)
                Apply(c);
        }

        /// <summary>مقدار دادن فرم از روی یک چک برنامه‌ای.</summary>
        private void Apply(clsCheckTrack.CheckRef c)
        {
            // loading keeps the direction change from running DefaultKind before linked is updated
            // below.
            loading = true;
            try
            {
                // Only replaces the typed Sayad ID when the check has one of its own, so an ID the
                // user entered survives a lookup by number.
                if (!string.IsNullOrEmpty(c.SayadID))
                    txtSayad.Text = c.SayadID;
                txtNumber.Text = c.CheckNumber.ToString();
                txtAmount.Text = c.Amount > 0 ? CheckFormKit.Money(c.Amount) : "";
                if (c.CheckDate.HasValue)
                    mskDue.Text = c.CheckDate.Value.ToShortDateString();
                cmbDirection.SelectedIndex = c.IsOwnCheck == true ? 1 : 0;
                SelectBank(c.BankId);
            }
            finally
            {
                loading = false;
            }
            // Must run before DefaultKind, which reads linked.Status. A check with a non-positive
            // CheckID is applied to the fields but not linked, so Save passes no root id for it.
            Linked(c.CheckID > 0 ? c : null, null);
            DefaultKind();
            LoadHistory();
            // چک بدون گیرنده: اگر طرف حساب چک شخص تعریف شده باشد، پیشنهادش در جدول می‌آید
            if (HolderRows().Count == 0 && c.LastPartyID > 0 && SelectedKind() != clsSayad.Kind.Received)
            {
                long id = c.LastPartyID;
                var customer = Db.Read(db => db.TblCustomers.FirstOrDefault(x => x.CustomerID == id));
                if (customer != null)
                    AddHolder(clsSayad.FromCustomer(customer));
            }
            grdHolders.Focus();
        }

        private void Linked(clsCheckTrack.CheckRef c, string note)
        {
            // linked is replaced on every call, so passing null also removes the root id that Save
            // would use.
            linked = c;
            if (c == null)
            {
                lblLinked.ForeColor = CheckFormKit.Muted;
                lblLinked.Text = note ?? "شناسه صیادی یا شماره چک را وارد کنید تا چک از برنامه پیدا شود.";
                return;
            }
            lblLinked.ForeColor = CheckFormKit.Success;
            // Builds one summary line with number, bank, amount, optional due date, the direction
            // and customer with the document number, and the status text.
            lblLinked.Text = "چک برنامه: شماره " + c.CheckNumber
                + "، " + c.BankName
                + "، مبلغ " + CheckFormKit.Money(c.Amount)
                + (c.CheckDate.HasValue ? "، سررسید " + c.CheckDate.Value.ToShortDateString() : "")
                + "  •  " + (c.IsOwnCheck ? "صادره برای " : "دریافت از ")
                + (c.CustomerName ?? "").Trim() + " (سند " + c.DocumentNumber + ")"
                + "  •  وضعیت: " + c.StatusText
                + (string.IsNullOrEmpty(c.LastPartyName) || c.IsOwnCheck == true
                    ? "" : "، نزد " + c.LastPartyName.Trim());
        }

        #endregion

        private void LoadHistory()
        {
            // Clears first, so an incomplete or unknown ID leaves an empty history and not rows
            // from the previous check.
            grdHistory.Rows.Clear();
            string id = clsSayad.Digits(txtSayad.Text);
            if (id.Length != 16)
                return;
            try
            {
                var check = clsSayad.FindBySayadId(id);
                if (check == null)
                    return;
                // One row per registration. Holder names, each followed by its person type, and
                // their national codes are joined into single cells, and a missing document number
                // shows as "-".
                foreach (var reg in clsSayad.LoadRegistrations(check.SayadCheckID))
                {
                    grdHistory.Rows.Add(
                        reg.RegisterDate.ToShortDateString(),
                        clsSayad.KindText(reg.Kind),
                        string.Join("،  ", reg.Holders.Select(h => h.Name + " (" + clsSayad.PersonTypeText(h.PersonType) + ")")),
                        string.Join("،  ", reg.Holders.Select(h => h.NationalCode)),
                        reg.DocumentNumber.HasValue ? reg.DocumentNumber.Value.ToString() : "-");
                }
                grdHistory.ClearSelection();
            }
            catch (Exception ex)
            {
                // Failures are only logged. The grid keeps whatever rows were added before the
                // exception.
                clsErrorLog.Write(ex, "خواندن سابقه چک صیادی");
            }
        }

        #region گیرندگان

        private void FillHolders(IEnumerable<clsSayad.Holder> holders)
        {
            // Always clears the grid, so a null list leaves it empty. Duplicates by code are
            // filtered by AddHolder.
            grdHolders.Rows.Clear();
            if (holders == null)
                return;
            foreach (var h in holders)
                AddHolder(h);
        }

        /// <summary>اضافه کردن یک گیرنده به جدول (تکراری‌های همان کد ملی نادیده گرفته می‌شوند).</summary>
        private void AddHolder(clsSayad.Holder h)
        {
            if (h == null)
                return;
            string code = clsSayad.Digits(h.NationalCode);
            foreach (DataGridViewRow existing in grdHolders.Rows)
            {
                // Duplicates are checked only for a non-empty code, so holders without a national
                // code are always added.
                if (!existing.IsNewRow && clsSayad.Digits("" + existing.Cells["clmCode"].Value) == code && code.Length > 0)
                {
                    ShowNote("«" + h.Name + "» قبلاً در لیست گیرندگان است.", true);
                    return;
                }
            }
            int index = grdHolders.Rows.Add();
            var r = grdHolders.Rows[index];
            // PersonType is clamped into 1..3 before becoming a TypeNames index. For example, 0
            // gives index 0 and 5 gives index 2.
            r.Cells["clmType"].Value = TypeNames[Math.Max(0, Math.Min(2, h.PersonType - 1))];
            r.Cells["clmCode"].Value = code;
            r.Cells["clmName"].Value = h.Name;
            r.Cells["clmCustomer"].Value = h.CustomerID;
            // Validates the new row at once, so clmState shows a result without waiting for an
            // edit.
            CheckHolderRow(r);
            NumberHolderRows();
        }

        private void NumberHolderRows()
        {
            // Numbering starts at 1 and skips the placeholder new row.
            int i = 1;
            foreach (DataGridViewRow r in grdHolders.Rows)
            {
                if (!r.IsNewRow)
                    r.Cells["clmRow"].Value = i++;
            }
        }

        /// <summary>خواندن یک سطر جدول گیرندگان.</summary>
        private static clsSayad.Holder ReadHolder(DataGridViewRow r)
        {
            // A type text missing from TypeNames, including a blank cell, gives index -1 and so
            // PersonType 1.
            int typeIndex = Array.IndexOf(TypeNames, "" + r.Cells["clmType"].Value);
            object id = r.Cells["clmCustomer"].Value;
            long customerId;
            return new clsSayad.Holder
            {
                PersonType = (byte)(typeIndex < 0 ? 1 : typeIndex + 1),
                NationalCode = clsSayad.Digits("" + r.Cells["clmCode"].Value),
                Name = ("" + r.Cells["clmName"].Value).Trim(),
                CustomerID = id == null || !long.TryParse(id.ToString(), out customerId) || customerId <= 0
                    ? (long?)null : customerId
            };
        }

        private List<clsSayad.Holder> HolderRows()
        {
            var list = new List<clsSayad.Holder>();
            foreach (DataGridViewRow r in grdHolders.Rows)
            {
                if (r.IsNewRow)
                    continue;
                var h = ReadHolder(r);
                // Rows with both name and code empty are dropped, so untouched blank rows never
                // reach validation or saving.
                if (h.Name.Length > 0 || h.NationalCode.Length > 0)
                    list.Add(h);
            }
            return list;
        }

        /// <summary>وارد کردن کد ملی: اگر سابقه داشت نام و نوع شخص از سابقه صیادی یا اشخاص می‌آید.</summary>
        private void FillHolderFromCode(DataGridViewRow r)
        {
            if (r == null)
                return;
            // Writes the normalized code back even when it ends up empty, so the cell shows what
            // will be saved.
            string code = clsSayad.Digits("" + r.Cells["clmCode"].Value);
            r.Cells["clmCode"].Value = code;
            if (code.Length == 0)
                return;
            // Captured before the lookup, so a name the user already typed is never replaced by
            // the known name.
            bool hasName = ("" + r.Cells["clmName"].Value).Trim().Length > 0;
            try
            {
                var known = clsSayad.FindPersonByCode(code);
                if (known != null)
                {
                    r.Cells["clmType"].Value = TypeNames[Math.Max(0, Math.Min(2, known.PersonType - 1))];
                    if (!hasName)
                        r.Cells["clmName"].Value = known.Name;
                    // The customer link is kept only when the row's name matches the known name
                    // after trimming. A user-typed different name clears the link.
                    r.Cells["clmCustomer"].Value = ("" + r.Cells["clmName"].Value).Trim() == (known.Name ?? "").Trim()
                        ? known.CustomerID : (long?)null;
                    ShowNote("مشخصات «" + known.Name + "» "
                        + (known.RegistrationID > 0 ? "از سابقه گیرندگان چک‌های صیادی" : "از اشخاص تعریف‌شده")
                        + " آمد.", false);
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failed lookup is only logged and falls through to the length-based type guess
                // below.
                clsErrorLog.Write(ex, "جستجوی گیرنده صیادی با کد ملی");
            }
            // ۱۱ رقمی = اشخاص حقوقی و ۱۰ رقمی = اشخاص حقیقی
            if (code.Length == 11)
                r.Cells["clmType"].Value = TypeNames[1];
            else if (code.Length == 10)
                r.Cells["clmType"].Value = TypeNames[0];
            if (!hasName)
                ShowNote("برای این کد سابقه‌ای نیست؛ نام را وارد کنید (در سابقه چک‌های صیادی نگه داشته می‌شود).", false);
        }

        private void CheckHolderRow(DataGridViewRow r)
        {
            if (r == null || r.IsNewRow)
                return;
            var h = ReadHolder(r);
            // Normalizes the code cell as a side effect of every check.
            r.Cells["clmCode"].Value = h.NationalCode;
            if (h.Name.Length == 0 && h.NationalCode.Length == 0)
            {
                r.Cells["clmState"].Value = "";
                return;
            }
            // A missing code is reported first. Otherwise the holder is validated with a "-" name
            // when the name is empty, so a code error is found before the missing-name error that
            // follows.
            string error = h.NationalCode.Length == 0
                ? clsSayad.CodeCaption(h.PersonType) + " را وارد کنید."
                : clsSayad.ValidateHolder(h.Name.Length > 0
                    ? h
                    : new clsSayad.Holder { PersonType = h.PersonType, NationalCode = h.NationalCode, Name = "-" });
            if (error == null && h.Name.Length == 0)
                error = "نام را وارد کنید.";
            // A valid row shows the "correct" text in the success colour. Otherwise the error text
            // appears in the danger colour.
            r.Cells["clmState"].Value = error == null ? "درست" : error;
            r.Cells["clmState"].Style.ForeColor = error == null ? CheckFormKit.Success : CheckFormKit.Danger;
        }

        private void PickCustomer()
        {
            using (var form = new frmSearchCustomer(false))
            {
                form.lblTitr.Text = "گیرنده چک را انتخاب کنید";
                if (form.ShowDialog(this) == DialogResult.OK && form.TblCustomerInstance != null)
                {
                    var holder = clsSayad.FromCustomer(form.TblCustomerInstance);
                    // A customer without a national code is still added, with a warning. Its row
                    // then shows the missing-code error until the user types one.
                    if (string.IsNullOrEmpty(holder.NationalCode))
                        ShowNote("برای «" + holder.Name + "» کد ملی ثبت نشده است؛ آن را در جدول وارد کنید.", true);
                    AddHolder(holder);
                }
            }
            grdHolders.Focus();
        }

        #endregion

        #region ذخیره

        private void Save()
        {
            // Commits any cell still being edited, so its value is read and CellEndEdit has
            // normalized and checked it.
            grdHolders.EndEdit();
            string id = clsSayad.Digits(txtSayad.Text);
            // The checks run in order: Sayad ID, check number, holders, then a conflicting stored
            // ID. The first failure shows a message, focuses the field and stops.
            string error = clsSayad.ValidateSayadId(id);
            if (error != null)
            {
                AppMessageBox.Show(error, "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtSayad.Focus();
                return;
            }
            long number = ParseLong(txtNumber.Text);
            if (number <= 0)
            {
                AppMessageBox.Show("شماره چک را وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtNumber.Focus();
                return;
            }
            var holders = HolderRows();
            error = clsSayad.ValidateHolders(holders);
            if (error != null)
            {
                AppMessageBox.Show(error, "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                grdHolders.Focus();
                return;
            }

            // Dialog mode takes the root check from the document row. Standalone mode uses the
            // linked check when its CheckID is positive, otherwise null.
            long? rootId = Dialog ? row.RootCheckId : (linked != null && linked.CheckID > 0 ? linked.CheckID : (long?)null);
            try
            {
                // An ID already stored for a different check number blocks the save. If the lookup
                // itself fails, that is only logged and saving continues.
                var existing = clsSayad.FindBySayadId(id);
                if (existing != null && existing.CheckNumber != number)
                {
                    AppMessageBox.Show("شناسه صیادی " + id + " قبلاً برای چک شماره " + existing.CheckNumber + " ثبت شده است.",
                        "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtSayad.Focus();
                    return;
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "بررسی شناسه صیادی");
            }

            // Dialog mode returns here, before the register date is checked and before anything is
            // written.
            if (Dialog)
            {
                // در حالت سند گیرندگان به سند برمی‌گردند و با ذخیره سند ثبت می‌شوند
                ResultSayadId = id;
                ResultHolders = holders;
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            DateTime registerDate;
            // The register date is required, while the due date is optional and becomes null when
            // incomplete.
            if (!TryDate(mskRegister, out registerDate))
            {
                AppMessageBox.Show("تاریخ ثبت در صیاد را کامل وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                mskRegister.Focus();
                return;
            }
            DateTime due;
            DateTime? dueDate = TryDate(mskDue, out due) ? (DateTime?)due : null;
            // An amount of 0, including blank or unparseable text, is saved as null.
            long amount = ParseLong(txtAmount.Text);
            var bank = cmbBank.SelectedItem as BankOption;
            var direction = cmbDirection.SelectedIndex == 1 ? clsSayad.Direction.Issued : clsSayad.Direction.Received;
            var kind = SelectedKind();
            string description = txtDescription.Text;
            // The check and its registration are written inside one callback. A false result
            // returns without the success message, leaving the form filled.
            if (!Db.Save(() =>
            {
                long checkId = clsSayad.SaveCheck(id, rootId, number, amount > 0 ? (long?)amount : null, dueDate
                    , bank != null && bank.BankId > 0 ? (int?)bank.BankId : null, direction, null);
                clsSayad.SaveRegistration(checkId, null, kind, registerDate, null, description, holders);
                return true;
            }))
                return;
            // The message defaults to showing if the option cannot be read.
            bool message = true;
            try
            {
                message = clsOption.ShowSuccedMessageAfterSaveOdeEdit;
            }
            catch (Exception)
            {
            }
            if (message)
                AppMessageBox.Show("گیرندگان چک صیادی " + id + " ثبت شد.", "ذخیره", MessageBoxButtons.OK, MessageBoxIcon.Information);
            ClearForNext();
        }

        /// <summary>خالی کردن برای چک بعدی؛ نوع چک و نوع ثبت باقی می‌مانند.</summary>
        private void ClearForNext()
        {
            // Raised so the cleared fields start no lookups. Direction, kind and register date are
            // kept for the next check.
            loading = true;
            try
            {
                txtSayad.Text = txtNumber.Text = txtAmount.Text = txtDescription.Text = "";
                mskDue.Text = "";
                cmbBank.SelectedIndex = 0;
                grdHolders.Rows.Clear();
                grdHistory.Rows.Clear();
            }
            finally
            {
                loading = false;
            }
            // Also clears linked, so the next Save has no root check until a new lookup.
            Linked(null, null);
            ShowNote("", false);
            txtSayad.Focus();
        }

        #endregion

        #region رهگیری

        private void OpenTracking()
        {
            // Opens tracking on the 16-digit Sayad ID when one is complete, otherwise on the
            // digits of the check number.
            using (var form = new frmCheckTracking(clsSayad.Digits(txtSayad.Text).Length == 16
                ? clsSayad.Digits(txtSayad.Text) : clsSayad.Digits(txtNumber.Text)))
                form.ShowDialog(this);
        }

        #endregion

        private void ShowNote(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            // A null text clears the note.
            lblMessage.Text = text ?? "";
        }

        /// <summary>تفسیر عددی متن شامل ارقام فارسی و انگلیسی.</summary>
        private static long ParseLong(string text)
        {
            // Keeps only digit characters. Empty text or a value beyond long's range returns 0,
            // for example a 22-digit amount.
            string digits = new string((clsSayad.Digits(text)).Where(char.IsDigit).ToArray());
            long value;
            return digits.Length > 0 && long.TryParse(digits, out value) ? value : 0;
        }

        private static bool TryDate(MaskedTextBox mask, out DateTime date)
        {
            date = DateTime.MinValue;
            try
            {
                // Any unfilled underscore positions make the text shorter than 10 characters, so
                // an incomplete date is rejected before parsing.
                if (mask.Text.Replace("_", "").Length < 10)
                    return false;
                // The text is read: English_Date follows it only once the box is left, so a date
                // set in code (the default register date) never reached it.
                return clsDateInput.TryParse(mask.Text, out date);
            }
            catch (Exception)
            {
                // Any exception counts as no date, with date left at DateTime.MinValue.
                return false;
            }
        }

        #region ورودی مختصر

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shortcuts are read before the focused control sees them, so F2 and F3 work even
            // while a grid cell is being edited.
            switch (keyData)
            {
                case Keys.F2:
                    Save();
                    return true;
                case Keys.F3:
                    PickCustomer();
                    return true;
                // In dialog mode F6 is swallowed and does nothing.
                case Keys.F6:
                    if (!Dialog)
                        OpenTracking();
                    return true;
                case Keys.Escape:
                    // While a grid cell is being edited, Escape goes to the grid so it cancels the
                    // edit instead of closing the form.
                    if (!grdHolders.IsCurrentCellInEditMode)
                    {
                        Close();
                        return true;
                    }
                    break;
                case Keys.Enter:
                    // Enter looks up the ID. If the ID is complete but no program check got
                    // linked, focus moves on to the check number in standalone mode.
                    if (txtSayad.Focused)
                    {
                        LookupSayad(true);
                        if (clsSayad.Digits(txtSayad.Text).Length == 16 && linked == null && !Dialog)
                            txtNumber.Focus();
                        return true;
                    }
                    if (txtNumber.Focused)
                    {
                        LookupNumber();
                        return true;
                    }
                    if (cmbDirection.Focused)
                    {
                        cmbBank.Focus();
                        return true;
                    }
                    if (cmbBank.Focused)
                    {
                        txtAmount.Focus();
                        return true;
                    }
                    if (txtAmount.Focused)
                    {
                        mskDue.Focus();
                        return true;
                    }
                    // ContainsFocus is used for the masked date boxes, so focus on a child control
                    // inside them also counts.
                    if (mskDue.ContainsFocus)
                    {
                        mskRegister.Focus();
                        return true;
                    }
                    if (mskRegister.ContainsFocus)
                    {
                        cmbKind.Focus();
                        return true;
                    }
                    if (cmbKind.Focused)
                    {
                        txtDescription.Focus();
                        return true;
                    }
                    // From the description, Enter moves to the type cell of the last grid row,
                    // which is the new row while adding is allowed.
                    if (txtDescription.Focused)
                    {
                        grdHolders.Focus();
                        if (grdHolders.Rows.Count > 0)
                            grdHolders.CurrentCell = grdHolders.Rows[grdHolders.Rows.Count - 1].Cells["clmType"];
                        return true;
                    }
                    // Enter elsewhere, for example inside the grid, falls through to the default
                    // handling.
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region زمینه و گزینه‌ها

        /// <summary>
        /// The position plus one is the stored PersonType. FillHolderFromCode's length rule depends
        /// on index 0 and index 1 being the first two types.
        /// </summary>
        private static readonly string[] TypeNames = { "حقیقی", "حقوقی", "اتباع خارجی" };

        /// <summary>مشخصات چک و سند داده شده برای ثبت از روی سند.</summary>
        public class RowContext
        {
            public string SayadID;
            public long CheckNumber;
            public long Amount;
            public DateTime? CheckDate;
            /// <summary>شناسه بانک چک در فهرست بانک‌های برنامه (بدون بانک = ۰).</summary>
            public int BankId;
            /// <summary>
            /// A positive value links the program check and is passed as the root id when the
            /// document saves the holders.
            /// </summary>
            public long? RootCheckId;
            public clsSayad.Direction Direction;
            public clsSayad.Kind Kind;
            /// <summary>تاریخ ثبت در صیاد.</summary>
            public DateTime? RegisterDate;
            /// <summary>شماره سند حساب.</summary>
            public long DocumentNumber;
            public string PartyName;
            /// <summary>گیرندگان چک.</summary>
            public List<clsSayad.Holder> Holders;
        }

        /// <summary>
        /// Combo item for a bank. ToString supplies the displayed text, and BankId 0 stands for no
        /// bank.
        /// </summary>
        private class BankOption
        {
            public int BankId;
            public string Text;
            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Combo item for a registration kind. It displays KindText of the kind's byte value, and
        /// SelectKind matches on Kind.
        /// </summary>
        private class KindOption
        {
            public clsSayad.Kind Kind;
            public override string ToString()
            {
                return clsSayad.KindText((byte)Kind);
            }
        }

        #endregion
    }
}
