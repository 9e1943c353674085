/*
 * A modal payroll settings form: on first load it reads the stored settings and the employee list,
 * copies them into text boxes, check boxes, a tax-bracket grid, nine account pickers and an
 * employee grid, and it writes them back on save. Each editable grid strips number formatting when
 * a cell edit begins and reformats the value when the edit ends, so cells hold display text that
 * is parsed again at save time. Edits to employee rows are tracked by customer ID, so only touched
 * employees are written. Saving checks the edit permission, the night times and the tax brackets
 * before storing anything, and the form closes with OK only after every write succeeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// تنظیمات حقوق و دستمزد: مبالغ مصوب ماهانه، حساب\u200cهای سند
    /// حقوق و بیمه/مالیات، ذخیره ماهانه عیدی و سنوات، و جدول مشخصات هر کارمند.
    /// </summary>
    public class frmPayrollSettings : frmJaltelin
    {
        /// <summary>
        /// Settings object assigned in OnLoad, copied into the controls by Fill, and overwritten
        /// field by field in SaveSettings before being passed back to clsPayroll.SaveSettings; it
        /// stays null until OnLoad runs.
        /// </summary>
        private BellaVan.Classes.PayrollSettings s;
        /// <summary>
        /// Starts as an empty list, so if AllEmployees throws during OnLoad the employee grid stays
        /// empty while the settings still show.
        /// </summary>
        private List<BellaVan.Classes.clsPayroll.EmployeeDb> employees = new List<BellaVan.Classes.clsPayroll.EmployeeDb>();
        /// <summary>
        /// Customer IDs of employee rows edited since loading; being a set, repeated edits of one
        /// row add it once, and SaveSettings writes only these rows.
        /// </summary>
        private readonly HashSet<long> changedEmployees = new HashSet<long>();
        /// <summary>
        /// The nine account pickers in caption order; position 0–8 maps to the same settings
        /// property in both Fill's ids array and the assignments in SaveSettings, so all three
        /// orders must agree.
        /// </summary>
        private readonly List<AccountField> accounts = new List<AccountField>();
        /// <summary>
        /// Set on the first OnLoad so loading and filling happen once even if OnLoad is raised
        /// again.
        /// </summary>
        private bool placed;

        private TextBox txtHousing, txtGrocery, txtChild, txtMarried;
        private TextBox txtEmpRate, txtEmployerRate, txtInsCap;
        private CheckBox chkHousingIns, chkGroceryIns, chkChildIns, chkTaxCredit;
        private TextBox txtMonthHours, txtDayHours, txtDaily, txtThursday;
        private TextBox txtNightFrom, txtNightTo, txtOvertime, txtNight, txtHoliday;
        private CheckBox chkEydi, chkSanavat;
        private TextBox txtEydiCap;
        private DataGridView grdTax;
        private DataGridView grdEmployees;
        private Label lblMessage;
        private Panel pageRules, pageEmployees;

        public frmPayrollSettings()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "تنظیمات حقوق و دستمزد";
            var work = Screen.PrimaryScreen.WorkingArea;
            // Fits the form to the primary screen's working area with a cap of 1240×880; on a
            // 1366×728 work area this gives 1240×698.
            ClientSize = new Size(Math.Min(1240, work.Width - 20), Math.Min(880, work.Height - 30));
            MinimumSize = new Size(1000, 680);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>true = تب کارمندان از ابتدا باز است.</summary>
        public bool StartWithEmployees { get; set; }

        private static TextBox Money() { return InstallmentUi.MoneyBox(); }

        private static TextBox Num(int length)
        {
            return InstallmentUi.NumberBox(length);
        }

        /// <summary>
        /// Time entry box: MaxLength 5 fits an "HH:mm" value such as 22:00, and left-to-right
        /// layout keeps the digits and colon in order inside the right-to-left form.
        /// </summary>
        private static TextBox Time()
        {
            var box = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 5 };
            clsDigits.MarkNumberBox(box);
            return box;
        }

        /// <summary>
        /// Builds every control and event handler without data; values arrive later from Fill,
        /// called in OnLoad.
        /// </summary>
        private void BuildLayout()
        {
            Color accent = PayrollUi.Accent;
            string unit = BellaVan.Classes.clsPayroll.UnitName;
            // Suffix added to money captions, e.g. " (unit)", or nothing when the unit name is
            // empty.
            string unitHint = unit.Length > 0 ? " (" + unit + ")" : "";

            // ---------- تب قوانین و حساب\u200cها ----------
            var cardAmounts = InstallmentUi.Card("مبلغ\u200cهای مصوب ماهانه (ماه کامل؛ به نسبت کارکرد کم می\u200cشوند)");
            var amounts = InstallmentUi.FieldGrid(cardAmounts, 4, 2);
            txtHousing = Money();
            txtGrocery = Money();
            txtChild = Money();
            txtMarried = Money();
            InstallmentUi.Field(amounts, "حق مسکن" + unitHint, txtHousing, 0, 0);
            InstallmentUi.Field(amounts, "بن خواربار" + unitHint, txtGrocery, 1, 0);
            InstallmentUi.Field(amounts, "حق اولاد هر فرزند" + unitHint, txtChild, 2, 0);
            InstallmentUi.Field(amounts, "حق تاهل" + unitHint, txtMarried, 3, 0);
            chkHousingIns = InstallmentUi.Check("حق مسکن مشمول بیمه", true);
            chkGroceryIns = InstallmentUi.Check("بن مشمول بیمه", true);
            chkChildIns = InstallmentUi.Check("حق اولاد مشمول بیمه", false);
            InstallmentUi.CheckCell(amounts, 0, 1, 1, chkHousingIns);
            InstallmentUi.CheckCell(amounts, 1, 1, 1, chkGroceryIns);
            InstallmentUi.CheckCell(amounts, 2, 1, 1, chkChildIns);

            var cardIns = InstallmentUi.Card("بیمه تامین اجتماعی");
            var insurance = InstallmentUi.FieldGrid(cardIns, 2, 2);
            txtEmpRate = Num(6);
            txtEmployerRate = Num(6);
            txtInsCap = Money();
            InstallmentUi.Field(insurance, "سهم کارمند ٪", txtEmpRate, 0, 0);
            InstallmentUi.Field(insurance, "سهم کارفرما ٪ (با بیکاری)", txtEmployerRate, 1, 0);
            InstallmentUi.Field(insurance, "سقف دستمزد مشمول بیمه" + unitHint, txtInsCap, 0, 1, 2);
            // An empty box and zero mean the same here, because SetMoney shows a zero cap as an
            // empty box.
            new ToolTip().SetToolTip(txtInsCap, "خالی یا صفر یعنی بی\u200cسقف");

            var cardWork = InstallmentUi.Card("ساعت کار و ضریب\u200cها (اگر در مشخصات کارمند ضریب نیامده باشد)");
            var work = InstallmentUi.FieldGrid(cardWork, 6, 2);
            txtMonthHours = Num(6);
            txtDayHours = Num(6);
            txtDaily = Num(5);
            txtThursday = Num(5);
            txtNightFrom = Time();
            txtNightTo = Time();
            txtOvertime = Num(6);
            txtNight = Num(6);
            txtHoliday = Num(6);
            InstallmentUi.Field(work, "ساعت کار ماه", txtMonthHours, 0, 0);
            InstallmentUi.Field(work, "ساعت کار روز", txtDayHours, 1, 0);
            InstallmentUi.Field(work, "موظف روز کاری", txtDaily, 2, 0);
            InstallmentUi.Field(work, "موظف پنجشنبه", txtThursday, 3, 0);
            var workTip = new ToolTip();
            // 220 and 7.33 are also the fallbacks SaveSettings stores when these boxes are empty
            // or zero.
            workTip.SetToolTip(txtMonthHours, "مزد ساعتی حقوق ماهانه = حقوق ماهانه ÷ این عدد (قانون کار: ۲۲۰)");
            workTip.SetToolTip(txtDayHours, "مزد ساعتی حقوق روزانه = مزد روزانه ÷ این عدد (قانون کار: ۷٫۳۳)");
            workTip.SetToolTip(txtDaily, "ساعت موظف هر روز شنبه تا چهارشنبه در ثبت تردد؛ بیشتر از آن اضافه\u200cکاری و کمتر کسر کار است");
            workTip.SetToolTip(txtThursday, "ساعت موظف پنجشنبه در ثبت تردد (۸ × ۵ + ۴ = ۴۴ ساعت در هفته)");
            InstallmentUi.Field(work, "شروع شب", txtNightFrom, 4, 0);
            InstallmentUi.Field(work, "پایان شب", txtNightTo, 5, 0);
            InstallmentUi.Field(work, "ضریب اضافه\u200cکاری", txtOvertime, 0, 1, 2);
            InstallmentUi.Field(work, "اضافه شب\u200cکاری (۰٫۳۵ = ۳۵٪)", txtNight, 2, 1, 2);
            InstallmentUi.Field(work, "ضریب تعطیل\u200cکاری", txtHoliday, 4, 1, 2);

            var cardReserve = InstallmentUi.Card("ذخیره ماهانه عیدی و سنوات (اختیاری)");
            var reserve = InstallmentUi.FieldGrid(cardReserve, 4, 1);
            chkEydi = InstallmentUi.Check("ذخیره عیدی و پاداش (۲ ماه مزد در سال)", false);
            chkSanavat = InstallmentUi.Check("ذخیره سنوات (۱ ماه مزد در سال)", false);
            txtEydiCap = Money();
            InstallmentUi.CheckCell(reserve, 0, 0, 2, chkEydi, chkSanavat);
            InstallmentUi.Field(reserve, "سقف عیدی سالانه" + unitHint, txtEydiCap, 2, 0, 2);

            var tax = new Label { Text = "سقف خالی = پله آخر", Width = 160 };
            Panel cardTax = CheckFormKit.Card("جدول مالیات حقوق ماهانه", tax, accent);
            grdTax = CheckFormKit.Grid();
            grdTax.ReadOnly = false;
            grdTax.AllowUserToAddRows = true;
            grdTax.AllowUserToDeleteRows = true;
            grdTax.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grdTax.EditMode = DataGridViewEditMode.EditOnEnter;
            InstallmentUi.NumberColumn(grdTax, "UpTo", "تا درآمد ماهانه" + unitHint, 170).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InstallmentUi.NumberColumn(grdTax, "Rate", "نرخ ٪", 80);
            // Shows the raw number while editing: commas are removed and the digits passed through
            // PayrollCalc.Latin, so "12,000,000" becomes "12000000" in the editor.
            grdTax.CellBeginEdit += delegate(object o, DataGridViewCellCancelEventArgs e)
            {
                DataGridViewCell cell = grdTax.Rows[e.RowIndex].Cells[e.ColumnIndex];
                cell.Value = PayrollCalc.Latin(Convert.ToString(cell.Value)).Replace(",", "");
            };
            grdTax.CellEndEdit += delegate(object o, DataGridViewCellEventArgs e)
            {
                DataGridViewCell cell = grdTax.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // ParseCell yields 0 for text, zero or negative input; a blank cell stays blank so
                // an empty UpTo still marks the open-ended last bracket, while Rate is formatted
                // as a plain number and UpTo as money.
                decimal parsed = ParseCell(cell.Value);
                string typed = Convert.ToString(cell.Value);
                cell.Value = string.IsNullOrWhiteSpace(typed) ? "" : grdTax.Columns[e.ColumnIndex].Name == "Rate"
                    ? BellaVan.Classes.clsPayroll.Number(parsed) : BellaVan.Classes.clsPayroll.Money(parsed);
            };
            // Stops a bad cell value from raising the grid's default error dialog.
            grdTax.DataError += delegate(object o, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            var taxHint = InstallmentUi.Info(8f);
            taxHint.Dock = DockStyle.Bottom;
            taxHint.Height = 48;
            taxHint.Text = "پله\u200cها را از بخشنامه مالیات حقوق سال جاری وارد کنید؛ پله اول معافیت با نرخ صفر است. مثال: تا معافیت ۰٪، تا سقف بعد ۱۰٪ ... و پله آخر با سقف خالی.";
            Panel taxBody = CheckFormKit.CardBody(cardTax);
            taxBody.Controls.Add(grdTax);
            taxBody.Controls.Add(taxHint);
            chkTaxCredit = InstallmentUi.Check("دو هفتم بیمه سهم کارمند از درآمد مشمول مالیات کم شود", true);
            chkTaxCredit.Dock = DockStyle.Bottom;
            taxBody.Controls.Add(chkTaxCredit);

            var cardAccounts = InstallmentUi.Card("حساب\u200cهای سند حقوق (کلیک برای انتخاب؛ خالی = خودکار ساخته می\u200cشود)");
            var accountsGrid = InstallmentUi.FieldGrid(cardAccounts, 3, 3);
            string[] captions =
            {
                "هزینه حقوق و دستمزد", "هزینه بیمه سهم کارفرما", "حق بیمه پرداختنی", "مالیات حقوق پرداختنی", "سایر کسور حقوق",
                "هزینه عیدی و پاداش", "ذخیره عیدی و پاداش", "هزینه سنوات", "ذخیره سنوات"
            };
            // Lays the nine captions out with i % 3 and i / 3 as the grid position arguments: i =
            // 4 gives (1, 1) and i = 7 gives (1, 2).
            for (int i = 0; i < captions.Length; i++)
            {
                var field = new AccountField { Caption = captions[i] };
                field.Box = AccountBox(field);
                accounts.Add(field);
                InstallmentUi.Field(accountsGrid, captions[i], field.Box, i % 3, i / 3);
            }

            // Billing column: amounts and work-hours cards take fixed 190-pixel rows and the
            // accounts card takes the remaining height.
            var colBilling = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                ColumnCount = 1, RowCount = 3, Margin = new Padding(0)
            };
            colBilling.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            colBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 190f));
            colBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 190f));
            colBilling.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            colBilling.Controls.Add(cardAmounts, 0, 0);
            colBilling.Controls.Add(cardWork, 0, 1);
            colBilling.Controls.Add(cardAccounts, 0, 2);

            // Insurance column: insurance card fixed at 190, reserve card fixed at 136, and the
            // tax card stretches between them.
            var colInsurance = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                ColumnCount = 1, RowCount = 3, Margin = new Padding(0)
            };
            colInsurance.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            colInsurance.RowStyles.Add(new RowStyle(SizeType.Absolute, 190f));
            colInsurance.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            colInsurance.RowStyles.Add(new RowStyle(SizeType.Absolute, 136f));
            cardTax.Margin = new Padding(4, 8, 4, 4);
            colInsurance.Controls.Add(cardIns, 0, 0);
            colInsurance.Controls.Add(cardTax, 0, 1);
            colInsurance.Controls.Add(cardReserve, 0, 2);
            // Right-to-left table, so column 0 (billing, 64%) is placed on the right and the
            // insurance column on the left.
            var rulesRow = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 2, RowCount = 1, Margin = new Padding(0)
            };
            rulesRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 64f));
            rulesRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 36f));
            rulesRow.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            rulesRow.Controls.Add(colBilling, 0, 0);
            rulesRow.Controls.Add(colInsurance, 1, 0);
            pageRules = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack };
            pageRules.Controls.Add(rulesRow);

            // ---------- تب کارمندان ----------
            var hint = new Label { Text = "مسکن و بن خالی = مبلغ تنظیمات", Width = 260 };
            Panel cardEmployees = CheckFormKit.Card("مشخصات حقوقی کارمندان", hint, accent);
            cardEmployees.Dock = DockStyle.Fill;
            cardEmployees.Margin = new Padding(4, 8, 4, 8);
            grdEmployees = CheckFormKit.Grid();
            grdEmployees.ReadOnly = false;
            grdEmployees.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grdEmployees.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            // Name, code and salary are display only; the editable numeric columns get the light
            // tint set below.
            CheckFormKit.AddColumn(grdEmployees, "Name", "نام کارمند", 200).ReadOnly = true;
            InstallmentUi.NumberColumn(grdEmployees, "Code", "کد پرسنلی", 80).ReadOnly = true;
            CheckFormKit.AddColumn(grdEmployees, "Salary", "حقوق (معرفی اشخاص)", 150).ReadOnly = true;
            InstallmentUi.NumberColumn(grdEmployees, "Children", "فرزند", 56);
            grdEmployees.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Married", HeaderText = "متاهل", Width = 56, SortMode = DataGridViewColumnSortMode.NotSortable });
            grdEmployees.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Insured", HeaderText = "بیمه", Width = 50, SortMode = DataGridViewColumnSortMode.NotSortable });
            InstallmentUi.NumberColumn(grdEmployees, "Housing", "حق مسکن", 100);
            InstallmentUi.NumberColumn(grdEmployees, "Grocery", "بن", 100);
            InstallmentUi.NumberColumn(grdEmployees, "Seniority", "پایه سنوات", 100);
            InstallmentUi.NumberColumn(grdEmployees, "OtherBenefit", "سایر مزایای ثابت", 120);
            InstallmentUi.NumberColumn(grdEmployees, "FixedDeduction", "کسور ثابت ماهانه", 120).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            foreach (string col in new[] { "Children", "Housing", "Grocery", "Seniority", "OtherBenefit", "FixedDeduction" })
                grdEmployees.Columns[col].DefaultCellStyle.BackColor = Color.FromArgb(250, 250, 255);
            // Same formatting strip as the tax grid, skipping check box cells whose value is a
            // bool rather than text.
            grdEmployees.CellBeginEdit += delegate(object o, DataGridViewCellCancelEventArgs e)
            {
                DataGridViewCell cell = grdEmployees.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (!(cell is DataGridViewCheckBoxCell))
                    cell.Value = PayrollCalc.Latin(Convert.ToString(cell.Value)).Replace(",", "");
            };
            grdEmployees.CellEndEdit += delegate(object o, DataGridViewCellEventArgs e)
            {
                DataGridViewCell cell = grdEmployees.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (!(cell is DataGridViewCheckBoxCell))
                {
                    string typed = Convert.ToString(cell.Value);
                    decimal parsed = ParseCell(cell.Value);
                    string name = grdEmployees.Columns[e.ColumnIndex].Name;
                    // Blank Housing or Grocery stays blank, meaning the settings amount applies;
                    // Children is capped at 20, so typing 25 gives 20; every other column is
                    // money-formatted, so a blank becomes the formatted zero.
                    cell.Value = string.IsNullOrWhiteSpace(typed) && (name == "Housing" || name == "Grocery") ? ""
                        : name == "Children" ? BellaVan.Classes.clsPayroll.Number(Math.Min(20, parsed)) : BellaVan.Classes.clsPayroll.Money(parsed);
                }
                // Row Tag holds the customer ID set in Fill; recording it here is what makes
                // SaveSettings write the row.
                if (grdEmployees.Rows[e.RowIndex].Tag is long) changedEmployees.Add((long)grdEmployees.Rows[e.RowIndex].Tag);
            };
            // A check box cell stays dirty until focus leaves it, so the edit is committed at
            // once; without this a click followed directly by Save would lose the tick and never
            // mark the row changed.
            grdEmployees.CurrentCellDirtyStateChanged += delegate(object o, EventArgs e)
            {
                if (grdEmployees.IsCurrentCellDirty && grdEmployees.CurrentCell is DataGridViewCheckBoxCell)
                {
                    grdEmployees.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    if (grdEmployees.CurrentRow != null && grdEmployees.CurrentRow.Tag is long) changedEmployees.Add((long)grdEmployees.CurrentRow.Tag);
                }
            };
            grdEmployees.DataError += delegate(object o, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            var employeesHint = InstallmentUi.Info(8.25f);
            employeesHint.Dock = DockStyle.Bottom;
            employeesHint.Height = 40;
            employeesHint.Text = "روش و میزان حقوق، مبلغ فی و ضریب\u200cهای اضافه\u200cکاری، شب\u200cکاری، تعطیل\u200cکاری، دیرکرد و غیبت، کد پرسنلی و تاریخ شروع و پایان همکاری در «معرفی اشخاص ← مشخصات کارمندی» وارد می\u200cشوند.";
            Panel employeesBody = CheckFormKit.CardBody(cardEmployees);
            employeesBody.Controls.Add(grdEmployees);
            employeesBody.Controls.Add(employeesHint);

            // ---------- تب ها ----------
            pageEmployees = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Padding = new Padding(6, 0, 6, 0), Visible = false };
            pageEmployees.Controls.Add(cardEmployees);

            var tabs = new Forms_Report.StatsTabs { Dock = DockStyle.Top, Height = 42 };
            tabs.Add("قوانین و حساب\u200cها", '\uE713', accent);
            tabs.Add("کارمندان", '\uE716', CheckFormKit.Accent);
            tabs.SelectedChanged += delegate
            {
                pageRules.Visible = tabs.SelectedIndex == 0;
                pageEmployees.Visible = tabs.SelectedIndex == 1;
            };
            // Runs after the form is displayed, which is after OnLoad has already filled both
            // grids.
            Shown += delegate { if (StartWithEmployees) tabs.SelectedIndex = 1; };

            var content = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Padding = new Padding(10, 0, 10, 0) };
            content.Controls.Add(pageRules);
            content.Controls.Add(pageEmployees);
            // Tabs are added last so they dock to the top first, and the two fill panels share the
            // space left under them.
            content.Controls.Add(tabs);

            lblMessage = new Label();
            var btnSave = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true);
            btnSave.Width = 130;
            btnSave.Click += delegate { SaveSettings(); };
            var btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Width = 130;
            btnCancel.Click += delegate { Close(); };

            Controls.Add(content);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { btnSave, btnCancel }));
            Controls.Add(CheckFormKit.Banner(Text, "مبلغ\u200cهای مصوب، بیمه، مالیات، ساعت کار، ضریب\u200cها و حساب\u200cهای سند حقوق   •   F2 ذخیره", "\uE713", accent));
        }

        /// <summary>باکس فقط\u200cخواندنی با انتخاب از جستجوی اشخاص برای یک حساب سند حقوق.</summary>
        private TextBox AccountBox(AccountField field)
        {
            var box = new TextBox
            {
                ReadOnly = true, RightToLeft = RightToLeft.Yes,
                Cursor = Cursors.Hand, BackColor = Color.White
            };
            Action pick = () =>
            {
                using (var f = new frmSearchCustomer(true))
                {
                    f.lblTitr.Text = "حساب «" + field.Caption + "» را انتخاب کنید";
                    if (f.ShowDialog(this) == DialogResult.OK && f.TblCustomerInstance != null
                        && f.TblCustomerInstance.CustomerID > 0)
                    {
                        field.Id = f.TblCustomerInstance.CustomerID;
                        box.Text = f.TblCustomerInstance.CustomerName;
                    }
                }
            };
            box.Click += delegate { pick(); };
            box.KeyDown += delegate(object o, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.F3)
                {
                    e.SuppressKeyPress = true;
                    pick();
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    e.SuppressKeyPress = true;
                    field.Id = 0;
                    box.Text = AccountText(0);
                }
            };
            return box;
        }

        /// <summary>
        /// Zero or negative IDs show the auto-create text; an ID whose name lookup returns empty
        /// shows the not-found text.
        /// </summary>
        private static string AccountText(long id)
        {
            if (id <= 0) return "(خودکار ساخته می\u200cشود)";
            string name = BellaVan.Classes.clsPayroll.AccountName(id);
            return string.IsNullOrEmpty(name) ? "(حساب پیدا نشد؛ خودکار ساخته می\u200cشود)" : name;
        }

        /// <summary>
        /// Drops commas, reads "/" as the decimal point and parses with the invariant culture, so
        /// "1,250/5" becomes 1250.5; unparsable, zero and negative input all return 0.
        /// </summary>
        private static decimal ParseCell(object value)
        {
            decimal result;
            return decimal.TryParse(PayrollCalc.Latin(Convert.ToString(value)).Replace(",", "").Replace("/", ".").Trim(),
                NumberStyles.Number, CultureInfo.InvariantCulture, out result) && result > 0 ? result : 0;
        }

        /// <summary>
        /// True for the main user or holders of the "payroll.settings" permission; OnLoad uses it
        /// to show the warning, and SaveSettings uses it to refuse saving.
        /// </summary>
        private static bool CanEdit { get { return clsAccess.IsMain || clsAccess.Can("payroll.settings"); } }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                try
                {
                    // If LoadSettings throws, s stays null and the catch below substitutes a fresh
                    // default object; if only AllEmployees throws, the loaded settings are kept.
                    s = BellaVan.Classes.clsPayroll.LoadSettings();
                    employees = BellaVan.Classes.clsPayroll.AllEmployees();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "تنظیمات حقوق و دستمزد");
                    s = s ?? new BellaVan.Classes.PayrollSettings();
                }
                Fill();
                if (!CanEdit)
                {
                    lblMessage.ForeColor = CheckFormKit.Danger;
                    lblMessage.Text = "اجازه تغییر تنظیمات حقوق را ندارید.";
                }
            }
            // Called after filling, so Load subscribers run with the controls already populated.
            base.OnLoad(e);
        }

        private static string NumText(decimal v) { return BellaVan.Classes.clsPayroll.Number(v); }
        /// <summary>
        /// A zero amount is shown as an empty box rather than a formatted 0.
        /// </summary>
        private static void SetMoney(TextBox box, decimal v) { box.Text = v == 0 ? "" : BellaVan.Classes.clsPayroll.Money(v); }

        private void Fill()
        {
            SetMoney(txtHousing, s.Housing);
            SetMoney(txtGrocery, s.Grocery);
            SetMoney(txtChild, s.ChildAllowance);
            SetMoney(txtMarried, s.MarriedAllowance);
            chkHousingIns.Checked = s.HousingInsured;
            chkGroceryIns.Checked = s.GroceryInsured;
            chkChildIns.Checked = s.ChildInsured;
            txtEmpRate.Text = NumText(s.EmployeeInsuranceRate);
            txtEmployerRate.Text = NumText(s.EmployerInsuranceRate);
            SetMoney(txtInsCap, s.InsuranceCap);
            chkTaxCredit.Checked = s.InsuranceTaxCredit;
            txtMonthHours.Text = NumText(s.MonthHours);
            txtDayHours.Text = NumText(s.DayHours);
            txtDaily.Text = NumText(s.DailyHours);
            txtThursday.Text = NumText(s.ThursdayHours);
            txtNightFrom.Text = BellaVan.Classes.PayrollCalc.TimeText(s.NightFrom);
            txtNightTo.Text = BellaVan.Classes.PayrollCalc.TimeText(s.NightTo);
            txtOvertime.Text = NumText(s.OvertimeFactor);
            txtNight.Text = NumText(s.NightFactor);
            txtHoliday.Text = NumText(s.HolidayFactor);
            chkEydi.Checked = s.AccrueEydi;
            chkSanavat.Checked = s.AccrueSanavat;
            SetMoney(txtEydiCap, s.EydiCap);

            grdTax.Rows.Clear();
            // Sorts brackets by cap with open-ended ones (UpTo ≤ 0) mapped to decimal.MaxValue, so
            // caps 0, 10,000 and 20,000 display as 10,000, 20,000, then the blank-cap row last.
            foreach (BellaVan.Classes.TaxBracket bracket in s.TaxBrackets.OrderBy(delegate(BellaVan.Classes.TaxBracket b)
            {
                return b.UpTo <= 0 ? decimal.MaxValue : b.UpTo;
            }))
                grdTax.Rows.Add(bracket.UpTo > 0 ? BellaVan.Classes.clsPayroll.Money(bracket.UpTo) : "", BellaVan.Classes.clsPayroll.Number(bracket.Rate));
            // Same order as the captions in BuildLayout: slot 0 is the salary expense account and
            // slot 8 the sanavat reserve.
            long[] ids =
            {
                s.ExpenseAccount, s.EmployerExpenseAccount, s.InsurancePayableAccount, s.TaxPayableAccount, s.OtherDeductionAccount,
                s.EydiExpenseAccount, s.EydiReserveAccount, s.SanavatExpenseAccount, s.SanavatReserveAccount
            };
            for (int i = 0; i < accounts.Count; i++)
            {
                accounts[i].Id = ids[i];
                accounts[i].Box.Text = AccountText(ids[i]);
            }

            grdEmployees.Rows.Clear();
            foreach (var emp in employees)
            {
                var info = emp.ToInfo();
                // An unknown salary method ID is shown as Monthly in the salary column.
                PayMethod method = Enum.IsDefined(typeof(PayMethod), emp.MethodOfSalaryID) ? (PayMethod)emp.MethodOfSalaryID : PayMethod.Monthly;
                // Eleven values in column order; inactive employees get a suffix on their name.
                int row = grdEmployees.Rows.Add(new object[]
                {
                    (emp.CustomerName ?? "").Trim() + (emp.Active ? "" : " (غیرفعال)"),
                    emp.PeronalCode ?? "",
                    PayrollCalc.MethodName(method) + " " + BellaVan.Classes.clsPayroll.Money(emp.Salary),
                    BellaVan.Classes.clsPayroll.Number(info.Children), info.Married, info.Insured,
                    info.Housing.HasValue ? BellaVan.Classes.clsPayroll.Money(info.Housing.Value) : "",
                    info.Grocery.HasValue ? BellaVan.Classes.clsPayroll.Money(info.Grocery.Value) : "",
                    BellaVan.Classes.clsPayroll.Money(info.Seniority),
                    BellaVan.Classes.clsPayroll.Money(info.OtherBenefit),
                    BellaVan.Classes.clsPayroll.Money(info.FixedDeduction)
                });
                // The is-long checks in the edit handlers and in the save loop read this ID back.
                grdEmployees.Rows[row].Tag = emp.CustomerID;
                // A salary of zero or below is shown in the danger colour.
                if (emp.Salary <= 0) grdEmployees.Rows[row].Cells["Salary"].Style.ForeColor = CheckFormKit.Danger;
            }
        }

        /// <summary>
        /// Validates the night times and tax brackets, copies every control into s, saves it, then
        /// saves each changed employee; any failed check shows a message and returns without
        /// writing.
        /// </summary>
        private void SaveSettings()
        {
            if (!CanEdit)
            {
                AppMessageBox.Show(this, lblMessage.Text, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Commits a cell still being edited so its typed value, and the CellEndEdit formatting
            // and change marking, are included in the save.
            if (grdTax.IsCurrentCellInEditMode) grdTax.EndEdit();
            if (grdEmployees.IsCurrentCellInEditMode) grdEmployees.EndEdit();

            int? nightFrom = BellaVan.Classes.PayrollCalc.ParseTime(txtNightFrom.Text);
            int? nightTo = BellaVan.Classes.PayrollCalc.ParseTime(txtNightTo.Text);
            if (nightFrom == null || nightTo == null)
            {
                AppMessageBox.Show(this, "شروع و پایان شب را مثل ۲۲:۰۰ و ۰۶:۰۰ وارد کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtNightFrom.Focus();
                return;
            }
            var brackets = new List<BellaVan.Classes.TaxBracket>();
            bool hasOpenEnded = false;
            foreach (DataGridViewRow row in grdTax.Rows)
            {
                // Skips the grid's blank new-row placeholder and any row where both cells are
                // empty.
                if (row.IsNewRow) continue;
                string upToText = Convert.ToString(row.Cells["UpTo"].Value);
                string rateText = Convert.ToString(row.Cells["Rate"].Value);
                if (string.IsNullOrWhiteSpace(upToText) && string.IsNullOrWhiteSpace(rateText)) continue;
                decimal upTo = ParseCell(upToText);
                decimal rate = ParseCell(rateText);
                // Negative rates already become 0 through ParseCell, so only values above 100 are
                // rejected here.
                if (rate > 100)
                {
                    AppMessageBox.Show(this, "نرخ مالیات بیش از ۱۰۰٪ است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Any cap that parses to 0 or less (blank, zero, negative or text) counts as the
                // open-ended last bracket, and only one such row is allowed.
                if (upTo <= 0)
                {
                    if (hasOpenEnded)
                    {
                        AppMessageBox.Show(this, "فقط یک پله مالیات می\u200cتواند سقف خالی (پله آخر) داشته باشد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    hasOpenEnded = true;
                }
                brackets.Add(new BellaVan.Classes.TaxBracket { UpTo = upTo, Rate = rate });
            }
            // Rejects two brackets with the same positive cap, such as two rows both ending at
            // 24,000,000.
            if (brackets.Where(b => b.UpTo > 0).GroupBy(b => b.UpTo).Any(g => g.Count() > 1))
            {
                AppMessageBox.Show(this, "سقف دو پله مالیات یکی است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Returns the fallback when the box is empty or zero, e.g. a blank month-hours box
            // saves 220.
            Func<TextBox, decimal, decimal> nonZero = delegate(TextBox box, decimal fallback)
            {
                decimal v = InstallmentUi.ParseNumber(box);
                return v > 0 ? v : fallback;
            };
            s.Housing = InstallmentUi.ParseMoney(txtHousing);
            s.Grocery = InstallmentUi.ParseMoney(txtGrocery);
            s.ChildAllowance = InstallmentUi.ParseMoney(txtChild);
            s.MarriedAllowance = InstallmentUi.ParseMoney(txtMarried);
            s.HousingInsured = chkHousingIns.Checked;
            s.GroceryInsured = chkGroceryIns.Checked;
            s.ChildInsured = chkChildIns.Checked;
            // Insurance rates are clamped to 100, so typing 120 stores 100 without a warning.
            s.EmployeeInsuranceRate = Math.Min(100, InstallmentUi.ParseNumber(txtEmpRate));
            s.EmployerInsuranceRate = Math.Min(100, InstallmentUi.ParseNumber(txtEmployerRate));
            s.InsuranceCap = InstallmentUi.ParseMoney(txtInsCap);
            s.InsuranceTaxCredit = chkTaxCredit.Checked;
            s.TaxBrackets = brackets;
            s.MonthHours = nonZero(txtMonthHours, 220m);
            s.DayHours = nonZero(txtDayHours, 7.33m);
            // Daily hours, Thursday hours and the night factor may be stored as zero; they have no
            // fallback.
            s.DailyHours = InstallmentUi.ParseNumber(txtDaily);
            s.ThursdayHours = InstallmentUi.ParseNumber(txtThursday);
            s.NightFrom = nightFrom.Value;
            s.NightTo = nightTo.Value;
            s.OvertimeFactor = nonZero(txtOvertime, 1.4m);
            s.NightFactor = InstallmentUi.ParseNumber(txtNight);
            s.HolidayFactor = nonZero(txtHoliday, 1.4m);
            s.AccrueEydi = chkEydi.Checked;
            s.AccrueSanavat = chkSanavat.Checked;
            s.EydiCap = InstallmentUi.ParseMoney(txtEydiCap);
            // Index order must match the ids array in Fill and the captions in BuildLayout.
            s.ExpenseAccount = accounts[0].Id;
            s.EmployerExpenseAccount = accounts[1].Id;
            s.InsurancePayableAccount = accounts[2].Id;
            s.TaxPayableAccount = accounts[3].Id;
            s.OtherDeductionAccount = accounts[4].Id;
            s.EydiExpenseAccount = accounts[5].Id;
            s.EydiReserveAccount = accounts[6].Id;
            s.SanavatExpenseAccount = accounts[7].Id;
            s.SanavatReserveAccount = accounts[8].Id;
            try
            {
                // Settings are written before any employee; if an employee save throws, the
                // settings and earlier employees are already stored, and the form stays open
                // showing the error.
                BellaVan.Classes.clsPayroll.SaveSettings(s);
                foreach (DataGridViewRow row in grdEmployees.Rows)
                {
                    // Rows without a long Tag, or never edited, are skipped.
                    if (!(row.Tag is long) || !changedEmployees.Contains((long)row.Tag)) continue;
                    string housing = Convert.ToString(row.Cells["Housing"].Value);
                    string grocery = Convert.ToString(row.Cells["Grocery"].Value);
                    BellaVan.Classes.clsPayroll.SaveEmployeeInfo(new BellaVan.Classes.PayrollEmployeeInfo
                    {
                        CustomerID = (long)row.Tag,
                        Children = (int)ParseCell(row.Cells["Children"].Value),
                        Married = Convert.ToBoolean(row.Cells["Married"].Value),
                        Insured = Convert.ToBoolean(row.Cells["Insured"].Value),
                        Housing = string.IsNullOrWhiteSpace(housing) ? (decimal?)null : ParseCell(housing),
                        Grocery = string.IsNullOrWhiteSpace(grocery) ? (decimal?)null : ParseCell(grocery),
                        Seniority = ParseCell(row.Cells["Seniority"].Value),
                        OtherBenefit = ParseCell(row.Cells["OtherBenefit"].Value),
                        FixedDeduction = ParseCell(row.Cells["FixedDeduction"].Value)
                    });
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره تنظیمات حقوق و دستمزد");
                AppMessageBox.Show(this, "تنظیمات ذخیره نشد: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // OK is set only after every write succeeds, letting the caller refresh its data.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// F2 saves from any control; Escape closes the form only when no grid cell is being
        /// edited, so inside a cell it cancels that edit instead.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F2)
            {
                SaveSettings();
                return true;
            }
            if (keyData == Keys.Escape && !grdTax.IsCurrentCellInEditMode && !grdEmployees.IsCurrentCellInEditMode)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Caption titles the search dialog, Id 0 means the account is created automatically, and
        /// Box shows the chosen name.
        /// </summary>
        private sealed class AccountField
        {
            public string Caption;
            public long Id;
            public TextBox Box;
        }
    }
}
