/*
 * Edits one employee's daily attendance for one Persian-calendar month in a grid, and imports
 * punch records from attendance-device text files for all employees. Init loads payroll settings
 * and employees, then LoadData reads the month's records into the in-memory days list, and
 * FillGrid draws one row per calendar day from it. Cell edits, kind changes, Delete, fill and
 * clear change only days and set dirty. Save, import, switching employee or period, closing the
 * form and the draft-recovery interface each check dirty or write days back. The loading flag
 * stops grid events from treating values the code writes itself as user edits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>
    /// Window for one employee's monthly attendance; it also implements IDraftForm so unsaved edits
    /// can be written out as XML and restored later.
    /// </summary>
    public class frmAttendance : frmJaltelin, IDraftForm
    {
        /// <summary>
        /// Becomes true after a successful save or import, so the form that opened this one can
        /// tell the stored attendance changed; it is never reset to false.
        /// </summary>
        public bool Changed { get; private set; }

        /// <summary>
        /// Employee whose month is shown; zero or less means none is chosen yet, and Save then
        /// refuses to write.
        /// </summary>
        private long customerId;
        private int year;
        private int month;
        /// <summary>
        /// Payroll settings from clsPayroll.LoadSettings, or a fresh PayrollSettings when loading
        /// throws; Required and FillRow read its hours and night window.
        /// </summary>
        private PayrollSettings settings;
        /// <summary>
        /// Kept in the same order as the items of cmbEmployee, so a combo index maps directly to an
        /// entry here.
        /// </summary>
        private List<clsPayroll.EmployeeDb> employees = new List<clsPayroll.EmployeeDb>();
        /// <summary>
        /// Holds only the days that have a record; a date with no entry is an empty row, and counts
        /// as absence once the month has any record at all.
        /// </summary>
        private readonly List<AttendanceDay> days = new List<AttendanceDay>();

        /// <summary>
        /// First and last date of the shown month from PayrollCalc.MonthStart and MonthEnd, both
        /// included; grid rows, fill, save and summary all use this range.
        /// </summary>
        private DateTime start, end;
        /// <summary>
        /// placed makes Init run once, loading is true while the code writes grid cells, and dirty
        /// marks days as changed since the last load or save.
        /// </summary>
        private bool placed, loading, dirty;

        #region Controls

        private ComboBox cmbEmployee;
        private ComboBox cmbMonth;
        private TextBox txtYear;
        private TextBox txtShiftStart;
        private DataGridView grid;
        private Label lblSummary, lblMessage, lblInfo;
        private Button btnSave, btnFill, btnImport, btnClear, btnClose;

        #endregion

        /// <summary>
        /// Zero values let Init choose the current month and the first employee.
        /// </summary>
        public frmAttendance() : this(0, 0, 0) { }

        public frmAttendance(long customerId, int year, int month)
        {
            this.customerId = customerId;
            this.year = year;
            this.month = month;

            ModernFields = false;
            KeyPreview = true;
            Text = "تردد کارمندان";

            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            // Uses 1100×860 when the screen's working area allows it, otherwise shrinks to fit
            // with a small margin.
            ClientSize = new Size(Math.Min(1100, work.Width - 20), Math.Min(860, work.Height - 30));
            MinimumSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            Color accent = PayrollUi.Accent;

            SettingsCard period = InstallmentUi.Card("کارمند و ماه");
            TableLayoutPanel fields = InstallmentUi.FieldGrid(period, 8, 1);

            cmbEmployee = InstallmentUi.Combo();
            cmbEmployee.DropDownWidth = 360;
            // SelectionChangeCommitted fires only on a user pick, so setting SelectedIndex in code
            // does not trigger a switch.
            cmbEmployee.SelectionChangeCommitted += delegate { SwitchTo(SelectedEmployee, year, month); };

            txtYear = InstallmentUi.NumberBox(4);
            // The year is checked only when the box loses focus, so a half-typed value never
            // triggers a reload.
            txtYear.Leave += delegate { YearChanged(); };

            cmbMonth = InstallmentUi.Combo(PayrollCalc.MonthNames);
            // The month combo lists the 12 month names in order, so index 0 is month 1.
            cmbMonth.SelectionChangeCommitted += delegate { SwitchTo(customerId, year, cmbMonth.SelectedIndex + 1); };

            // Used only by FillWorkdays as the arrival time of the rows it fills.
            txtShiftStart = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 5, Text = "08:00" };
            clsDigits.MarkNumberBox(txtShiftStart);

            InstallmentUi.Field(fields, "کارمند", cmbEmployee, 0, 0, 3);
            InstallmentUi.Field(fields, "سال", txtYear, 3, 0, 1);
            InstallmentUi.Field(fields, "ماه", cmbMonth, 4, 0, 2);
            InstallmentUi.Field(fields, "ساعت ورود معمول (برای پر کردن)", txtShiftStart, 6, 0, 2);

            lblInfo = InstallmentUi.Info(8.5f);
            lblInfo.Dock = DockStyle.Fill;
            lblInfo.Padding = new Padding(6, 4, 6, 0);

            lblSummary = new Label();
            Panel table = CheckFormKit.Card("روزهای ماه", lblSummary, accent);
            lblSummary.Width = 640;

            grid = CheckFormKit.Grid();
            grid.ReadOnly = false;
            grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowTemplate.Height = 28;

            // Date and Day are filled from the row's date and cannot be edited; Hours, Diff and
            // Night are computed by FillRow and are also read-only.
            InstallmentUi.NumberColumn(grid, "Date", "تاریخ", 96).ReadOnly = true;
            CheckFormKit.AddColumn(grid, "Day", "روز", 90).ReadOnly = true;

            DataGridViewComboBoxColumn kind = new DataGridViewComboBoxColumn
            {
                Name = "Kind", HeaderText = "وضعیت", Width = 150,
                FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // The blank first item means "no record"; every other item's position inside KindNames
            // is used as the AttendanceKind value, so KindNames must stay in enum order.
            kind.Items.AddRange(new object[] { "" }.Concat(PayrollCalc.KindNames.Cast<object>()).ToArray());
            grid.Columns.Add(kind);

            InstallmentUi.NumberColumn(grid, "In", "ورود", 80);
            InstallmentUi.NumberColumn(grid, "Out", "خروج", 80);
            InstallmentUi.NumberColumn(grid, "Hours", "ساعت کار", 80).ReadOnly = true;
            InstallmentUi.NumberColumn(grid, "Diff", "اضافه / کسر", 100).ReadOnly = true;
            InstallmentUi.NumberColumn(grid, "Night", "شب‌کاری", 76).ReadOnly = true;
            CheckFormKit.AddColumn(grid, "Note", "توضیح", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // A light tint marks the four columns the user can edit.
            foreach (string name in new[] { "Kind", "In", "Out", "Note" })
            {
                grid.Columns[name].DefaultCellStyle.BackColor = Color.FromArgb(250, 250, 255);
            }

            // Before In or Out is edited, the cell text goes through PayrollCalc.Latin, the same
            // normalisation the import applies to file lines.
            grid.CellBeginEdit += delegate (object sender, DataGridViewCellCancelEventArgs e)
            {
                if (e.ColumnIndex == grid.Columns["In"].Index || e.ColumnIndex == grid.Columns["Out"].Index)
                {
                    DataGridViewCell cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    cell.Value = PayrollCalc.Latin(Convert.ToString(cell.Value));
                }
            };
            grid.CellEndEdit += GridCellEndEdit;
            // A combo cell normally commits only when the user leaves the cell; committing right
            // away makes CellValueChanged, and so KindChanged, run as soon as a kind is picked.
            grid.CurrentCellDirtyStateChanged += delegate
            {
                if (grid.IsCurrentCellDirty && grid.CurrentCell != null
                    && grid.CurrentCell.OwningColumn.Name == "Kind")
                {
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            grid.CellValueChanged += delegate (object sender, DataGridViewCellEventArgs e)
            {
                // Values written by FillRow run with loading set, so only real user picks reach
                // KindChanged.
                if (!loading && e.RowIndex >= 0 && grid.Columns[e.ColumnIndex].Name == "Kind")
                {
                    KindChanged(e.RowIndex);
                }
            };
            // Keeps the grid from raising its own error dialog, for example when a Kind value is
            // not among the combo items.
            grid.DataError += delegate (object sender, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            grid.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                // Delete removes the whole day's record, but only when no cell is being edited, so
                // Delete inside a cell still works as text editing.
                if (e.KeyCode == Keys.Delete && grid.CurrentCell != null && !grid.IsCurrentCellInEditMode)
                {
                    e.Handled = true;
                    ClearDay(grid.CurrentCell.RowIndex);
                }
            };

            CheckFormKit.CardBody(table).Controls.Add(grid);

            TableLayoutPanel body = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, ColumnCount = 1, RowCount = 3,
                Padding = new Padding(10, 4, 10, 0)
            };
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Fixed heights for the selector card and the info line; the grid card takes the rest.
            body.RowStyles.Add(new RowStyle(SizeType.Absolute, 120));
            body.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            body.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.Margin = new Padding(4, 2, 4, 8);
            body.Controls.Add(period, 0, 0);
            body.Controls.Add(lblInfo, 0, 1);
            body.Controls.Add(table, 0, 2);

            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveAttendance";
            btnSave.Width = 120;
            btnSave.Click += delegate { Save(); };

            btnFill = CheckFormKit.NewButton("پر کردن روزهای کاری" + Environment.NewLine + "(F6)", false);
            btnFill.Name = "btnFillAttendance";
            btnFill.Width = 170;
            btnFill.Click += delegate { FillWorkdays(); };

            btnImport = CheckFormKit.NewButton("ورود از فایل دستگاه" + Environment.NewLine + "(F7)", false);
            btnImport.Name = "btnImportAttendance";
            btnImport.Width = 170;
            btnImport.Click += delegate { ImportFile(); };

            btnClear = CheckFormKit.NewButton("پاک کردن ماه", false);
            btnClear.Name = "btnClearAttendance";
            btnClear.Width = 120;
            btnClear.Click += delegate { ClearMonth(); };

            btnClose = CheckFormKit.NewButton("خروج" + Environment.NewLine + "(Esc)", false);
            btnClose.Name = "btnCloseAttendance";
            btnClose.Width = 100;
            btnClose.Click += delegate { Close(); };

            Controls.Add(body);

            Panel footer = CheckFormKit.Footer(lblMessage, new[] { btnSave, btnFill, btnImport, btnClear, btnClose });
            Controls.Add(footer);
            Controls.Add(CheckFormKit.Banner(Text,
                "ورود و خروج روزانه، مرخصی، ماموریت و غیبت؛ اضافه‌کاری و کسر کار خودکار در لیست حقوق"
                + "   •   Delete پاک کردن روز",
                "\uE823", accent));

            // AttachFooter receives the action buttons and btnClose; Describe supplies a
            // tooltip-style text for each action button and an empty string for any other.
            clsDocActions actions = clsDocActions.AttachFooter(this, footer, btnClose,
                new[] { btnSave, btnFill, btnImport, btnClear });
            actions.Title = () => "کارهای تردد کارمندان";
            actions.Accent = accent;
            actions.Describe = b =>
                  ReferenceEquals(b, btnSave) ? "ذخیره تردد این کارمند در این ماه"
                : ReferenceEquals(b, btnFill) ? "روزهای کاری خالی با ساعت موظف پر شوند؛ بعد فقط استثناها را عوض کنید"
                : ReferenceEquals(b, btnImport) ? "فایل متنی یا CSV دستگاه حضور و غیاب (کد پرسنلی، تاریخ، ساعت) برای همه کارمندان"
                : ReferenceEquals(b, btnClear) ? "همه روزهای این ماه این کارمند خالی شود (بعد ذخیره کنید)"
                : "";
        }

        /// <summary>
        /// Data loads before base.OnLoad, so grid and selectors are ready before Load handlers run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Init();
            base.OnLoad(e);
        }

        /// <summary>
        /// Also called from LoadDraft, which may run before the form loads; the placed guard keeps
        /// the second call from reloading and resetting state.
        /// </summary>
        private void Init()
        {
            if (placed)
            {
                return;
            }
            placed = true;

            try
            {
                settings = clsPayroll.LoadSettings();
                employees = clsPayroll.AllEmployees();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تردد کارمندان");
                // If settings loaded but employees failed, the loaded settings are kept; if both
                // failed, defaults are used and the employee list stays empty.
                settings = settings ?? new PayrollSettings();
            }

            // Without a period from the caller, the Persian year and month of
            // clsPublic.DefaultInputDate are used.
            if (year <= 0 || month <= 0)
            {
                PersianCalendar calendar = new PersianCalendar();
                year = calendar.GetYear(clsPublic.DefaultInputDate);
                month = calendar.GetMonth(clsPublic.DefaultInputDate);
            }

            cmbEmployee.Items.Clear();
            foreach (clsPayroll.EmployeeDb employee in employees)
            {
                cmbEmployee.Items.Add(EmployeeText(employee));
            }

            // Without a customer from the caller, the first employee in the list is shown.
            if (customerId <= 0 && employees.Count > 0)
            {
                customerId = employees[0].CustomerID;
            }

            LoadData();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The info line is otherwise filled by ShowInfo, which returns early when no employee
            // matches.
            if (employees.Count == 0)
            {
                lblInfo.Text = ("کارمندی تعریف نشده است. کارمند در «معرفی اشخاص ← مشخصات کارمندی» "
                    + "با «تعریف بعنوان کارمند» تعریف می‌شود.");
            }

            grid.Focus();
        }

        /// <summary>
        /// Builds the combo text as the trimmed name, then the personnel code in parentheses when
        /// present, then a suffix for inactive employees, passed through clsDigits.Convert.
        /// </summary>
        private static string EmployeeText(clsPayroll.EmployeeDb e)
        {
            string code = string.IsNullOrWhiteSpace(e.PeronalCode) ? "" : "  (" + e.PeronalCode.Trim() + ")";
            return clsDigits.Convert((e.CustomerName ?? "").Trim() + code + (e.Active ? "" : "  - غیرفعال"));
        }

        /// <summary>
        /// Falls back to the current customerId when the combo has no valid selection, so SwitchTo
        /// then sees no change in employee.
        /// </summary>
        private long SelectedEmployee
        {
            get
            {
                return cmbEmployee.SelectedIndex < 0 || cmbEmployee.SelectedIndex >= employees.Count
                    ? customerId
                    : employees[cmbEmployee.SelectedIndex].CustomerID;
            }
        }

        /// <summary>
        /// A one- or two-digit entry is taken as 14xx: typing 3 gives 1403. Values outside
        /// 1300–1500, or equal to the current year, only restore the box text and do nothing else.
        /// </summary>
        private void YearChanged()
        {
            int value = (int)InstallmentUi.ParseNumber(txtYear);
            if (value > 0 && value < 100)
            {
                value += 1400;
            }

            if (value < 1300 || value > 1500 || value == year)
            {
                txtYear.Text = clsDigits.Convert(year.ToString(CultureInfo.InvariantCulture));
                return;
            }

            SwitchTo(customerId, value, month);
        }

        /// <summary>
        /// Does nothing when nothing changed; otherwise asks about unsaved edits first. Cancel, or
        /// Yes with a failed save, puts the selectors back on the current period and keeps the
        /// unsaved data.
        /// </summary>
        private void SwitchTo(long id, int y, int m)
        {
            if (id == customerId && y == year && m == month)
            {
                return;
            }

            if (dirty)
            {
                DialogResult answer = AppMessageBox.Show(this, "تردد این ماه ذخیره نشده است. قبل از رفتن ذخیره شود؟",
                    Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (answer == DialogResult.Cancel || answer == DialogResult.Yes && !Save())
                {
                    ShowSelectors();
                    return;
                }
            }

            // Answering No falls through here and LoadData drops the unsaved edits.
            customerId = id;
            year = y;
            month = m;
            LoadData();
        }

        /// <summary>
        /// Sets combos and year text from the fields; loading is raised so these writes are not
        /// taken as user edits. An employee missing from the list gives index -1, which clears the
        /// selection.
        /// </summary>
        private void ShowSelectors()
        {
            loading = true;
            int index = employees.FindIndex(e => e.CustomerID == customerId);
            cmbEmployee.SelectedIndex = index;
            txtYear.Text = clsDigits.Convert(year.ToString(CultureInfo.InvariantCulture));
            cmbMonth.SelectedIndex = month - 1;
            loading = false;
        }

        /// <summary>
        /// Order matters: start and end must be set before FillGrid walks the dates. A read failure
        /// is logged and shown, and the month then appears empty.
        /// </summary>
        private void LoadData()
        {
            ShowSelectors();

            start = PayrollCalc.MonthStart(year, month);
            end = PayrollCalc.MonthEnd(year, month);

            days.Clear();
            try
            {
                List<AttendanceDay> rows;
                // LoadAttendance returns records grouped by customer; only this customer's list is
                // taken, and nothing is read when no employee is chosen.
                if (customerId > 0 && clsPayroll.LoadAttendance(start, end, customerId).TryGetValue(customerId, out rows))
                {
                    days.AddRange(rows);
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تردد کارمندان");
                AppMessageBox.Show(this, "تردد خوانده نشد: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Freshly read data counts as unchanged, including after a failed read.
            dirty = false;
            FillGrid();
        }

        /// <summary>
        /// Looks up the employee by customerId each time, so it is null when the id is not in the
        /// list.
        /// </summary>
        private clsPayroll.EmployeeDb Employee
        {
            get { return employees.FirstOrDefault(e => e.CustomerID == customerId); }
        }

        /// <summary>
        /// Rebuilds every row from days: one row per date from start to end inclusive, each row's
        /// Tag holding its DateTime for DayAt and the edit handlers.
        /// </summary>
        private void FillGrid()
        {
            loading = true;
            grid.Rows.Clear();
            clsPayroll.EmployeeDb employee = Employee;

            for (DateTime date = start; date <= end; date = date.AddDays(1))
            {
                int r = grid.Rows.Add();
                DataGridViewRow row = grid.Rows[r];
                row.Tag = date;
                row.Cells["Date"].Value = clsPublic.ConvertEnglishDateToPersianDate(date);
                bool holiday = clsPayroll.IsHoliday(date);
                // The holiday tag is added to non-Friday holidays only; holiday rows also get a
                // pink background.
                row.Cells["Day"].Value = clsInstallment.WeekDay(date) + (holiday && date.DayOfWeek != DayOfWeek.Friday ? " (تعطیل)" : "");

                // Days before DateStart or after DateEnd, compared on the date part, are greyed
                // and get a tooltip; they stay editable.
                bool outside = employee != null && (employee.DateStart.HasValue && date < employee.DateStart.Value.Date
                               || employee.DateEnd.HasValue && date > employee.DateEnd.Value.Date);

                if (holiday)
                {
                    row.DefaultCellStyle.BackColor = Color.FromArgb(254, 242, 242);
                }

                if (outside)
                {
                    row.DefaultCellStyle.ForeColor = CheckFormKit.Muted;
                    row.Cells["Day"].ToolTipText = "خارج از دوره همکاری";
                }

                FillRow(r);
            }

            // Summary and info are drawn once after all rows, not per row.
            loading = false;
            ShowSummary();
            ShowInfo();
        }

        /// <summary>
        /// Linear search of days for the row's date; null means the date has no record.
        /// </summary>
        private AttendanceDay DayAt(int r)
        {
            DateTime date = (DateTime)grid.Rows[r].Tag;
            return days.FirstOrDefault(x => x.Date == date);
        }

        /// <summary>
        /// ساعت کار موظف یک روز: تعطیلی صفر است؛
        /// پنجشنبه با ساعت خودش.
        /// </summary>
        private decimal Required(DateTime d)
        {
            if (clsPayroll.IsHoliday(d))
            {
                return 0;
            }

            return d.DayOfWeek == DayOfWeek.Thursday ? settings.ThursdayHours : settings.DailyHours;
        }

        /// <summary>
        /// Writes one row from its record: the editable cells, then Hours, Diff and Night. The
        /// previous loading value is saved and restored, so a call from inside FillGrid leaves the
        /// flag set until FillGrid clears it.
        /// </summary>
        private void FillRow(int r)
        {
            bool before = loading;
            loading = true;

            DataGridViewRow row = grid.Rows[r];
            DateTime date = (DateTime)row.Tag;
            AttendanceDay day = DayAt(r);

            // An AttendanceKind value indexes KindNames, the reverse of the mapping in
            // KindChanged.
            row.Cells["Kind"].Value = day == null ? "" : PayrollCalc.KindNames[(int)day.Kind];
            row.Cells["In"].Value = day == null ? "" : PayrollCalc.TimeText(day.In);
            row.Cells["Out"].Value = day == null ? "" : PayrollCalc.TimeText(day.Out);
            row.Cells["Note"].Value = day == null ? "" : day.Note;

            string hours = "", diff = "", night = "";
            Color diffColor = Color.Empty;

            // Figures are computed only for a Present day with both times. Example: Minutes 540 on
            // a weekday with DailyHours 8 gives hours 9 and diff +1 in green; Minutes 420 gives -1
            // in red.
            if (day != null && day.Kind == AttendanceKind.Present && day.In.HasValue && day.Out.HasValue)
            {
                decimal worked = day.Minutes / 60m;
                hours = clsPayroll.Number(worked);

                decimal required = Required(date);
                decimal value = worked - required;

                // On a day with zero required hours, any work is labelled holiday work instead of
                // showing a difference.
                if (required == 0)
                {
                    diff = "تعطیل‌کاری";
                    diffColor = PayrollUi.Accent;
                }
                else
                {
                    if (value != 0)
                    {
                        diff = (value > 0 ? "+" : "-") + clsPayroll.Number(Math.Abs(value));
                        diffColor = value > 0 ? Color.FromArgb(21, 128, 61) : Color.FromArgb(185, 28, 28);
                    }
                }

                // Night time is measured from the in time to in time plus worked minutes, against
                // the settings' night window.
                int nightMinutes = PayrollCalc.NightMinutes(day.In.Value, day.In.Value + day.Minutes, settings.NightFrom, settings.NightTo);
                night = nightMinutes > 0 ? clsPayroll.Number(nightMinutes / 60m) : "";
            }
            else if (day != null && day.Kind == AttendanceKind.Present)
            {
                hours = "ساعت ناقص";
            }
            else if (day == null && days.Count > 0 && Required(date) > 0 && Inside(date))
            {
                diff = "غیبت";
                diffColor = Color.FromArgb(185, 28, 28);
            }

            row.Cells["Hours"].Value = hours;
            row.Cells["Diff"].Value = diff;
            row.Cells["Diff"].Style.ForeColor = diffColor;
            row.Cells["Night"].Value = night;

            loading = before;
        }

        /// <summary>
        /// True when no employee is found or the date lies within the employment dates; both bounds
        /// are inclusive and compared on the date part.
        /// </summary>
        private bool Inside(DateTime d)
        {
            clsPayroll.EmployeeDb e = Employee;
            return e == null || ((!e.DateStart.HasValue || d >= e.DateStart.Value.Date) && (!e.DateEnd.HasValue || d <= e.DateEnd.Value.Date));
        }

        private void ShowSummary()
        {
            // Totals come from PayrollCalc.Summarize over days for the month, the employment
            // dates, the settings and clsPayroll.IsHoliday.
            AttendanceSummary s = PayrollCalc.Summarize(days, start, end, Employee == null ? null : Employee.DateStart,
                Employee == null ? null : Employee.DateEnd, settings, clsPayroll.IsHoliday);

            // Tracked false means no attendance is recorded, and the label explains that the
            // payroll then assumes a full month.
            if (!s.Tracked)
            {
                lblSummary.Text = "تردد ثبت نشده؛ در لیست حقوق کارکرد کامل فرض می‌شود";
                lblSummary.ForeColor = CheckFormKit.Muted;
            }
            else
            {
                lblSummary.Text = clsDigits.Convert(string.Format(
                    "حضور {0} روز • مرخصی/ماموریت {1} • بدون حقوق {2} • غیبت {3} • اضافه‌کاری {4} • کسر کار {5} • شب‌کاری {6} • تعطیل‌کاری {7} ساعت",
                    s.PresentDays, s.PaidLeaveDays, s.UnpaidDays, s.AbsenceDays,
                    clsPayroll.Number(s.OvertimeHours), clsPayroll.Number(s.DeficitHours),
                    clsPayroll.Number(s.NightHours), clsPayroll.Number(s.HolidayHours)));
                lblSummary.ForeColor = CheckFormKit.Ink;
            }

            // The footer message always reflects dirty after a summary refresh, so it also clears
            // any earlier message.
            lblMessage.Text = dirty ? "تغییرها ذخیره نشده است (F2)" : "";
            lblMessage.ForeColor = dirty ? CheckFormKit.WarnInk : CheckFormKit.Muted;
        }

        private void ShowInfo()
        {
            clsPayroll.EmployeeDb e = Employee;
            if (e == null)
            {
                return;
            }

            List<string> info = new List<string>();
            // An unknown MethodOfSalaryID is replaced with a fixed PayMethod value, so MethodName
            // always receives a defined member.
            info.Add("حقوق " + PayrollCalc.MethodName((PayMethod)(Enum.IsDefined(typeof(PayMethod), e.MethodOfSalaryID) ? e.MethodOfSalaryID : 3))
                     + " " + clsPayroll.Money(e.Salary));
            info.Add("ساعت موظف: شنبه تا چهارشنبه " + clsPayroll.Number(settings.DailyHours)
                     + "، پنجشنبه " + clsPayroll.Number(settings.ThursdayHours) + "، جمعه و تعطیل رسمی تعطیل");
            info.Add("شب: " + PayrollCalc.TimeText(settings.NightFrom) + " تا " + PayrollCalc.TimeText(settings.NightTo));
            if (e.DateStart.HasValue)
            {
                info.Add("شروع همکاری " + clsPublic.ConvertEnglishDateToPersianDate(e.DateStart.Value));
            }
            if (e.DateEnd.HasValue)
            {
                info.Add("پایان همکاری " + clsPublic.ConvertEnglishDateToPersianDate(e.DateEnd.Value));
            }

            lblInfo.Text = clsDigits.Convert(string.Join("   •   ", info));
        }

        /// <summary>
        /// Returns the row's record, creating a Present record with no times when there is none, so
        /// edits always have a record to write to.
        /// </summary>
        private AttendanceDay Ensure(int r)
        {
            AttendanceDay day = DayAt(r);
            if (day == null)
            {
                day = new AttendanceDay { Date = (DateTime)grid.Rows[r].Tag, Kind = AttendanceKind.Present };
                days.Add(day);
            }
            return day;
        }

        /// <summary>
        /// Handles only In, Out and Note; Kind goes through CellValueChanged. Each edit updates
        /// days, then the row is redrawn from days.
        /// </summary>
        private void GridCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (loading || e.RowIndex < 0)
            {
                return;
            }

            string column = grid.Columns[e.ColumnIndex].Name;
            if (column != "In" && column != "Out" && column != "Note")
            {
                return;
            }

            string text = Convert.ToString(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            AttendanceDay day = DayAt(e.RowIndex);

            if (column == "Note")
            {
                // An empty note on a day with no record creates nothing.
                if (day == null && string.IsNullOrWhiteSpace(text))
                {
                    return;
                }
                Ensure(e.RowIndex).Note = (text ?? "").Trim();
            }
            else
            {
                // Input the parser rejects shows a hint, and the row is redrawn from days, putting
                // back the last stored value.
                int? minute = PayrollCalc.ParseTime(text);
                if (!minute.HasValue && !string.IsNullOrWhiteSpace(text))
                {
                    lblMessage.Text = "ساعت را مثل ۰۸:۳۰ یا ۸۳۰ وارد کنید.";
                    lblMessage.ForeColor = CheckFormKit.Danger;
                    BeginInvoke(new Action(() => FillRow(e.RowIndex)));
                    return;
                }
                // Clearing a time on a day that has no record changes nothing.
                if (day == null && !minute.HasValue)
                {
                    return;
                }

                day = Ensure(e.RowIndex);
                // Entering a time turns a leave, mission or other kind back into Present.
                if (minute.HasValue && day.Kind != AttendanceKind.Present)
                {
                    day.Kind = AttendanceKind.Present;
                }
                if (column == "In")
                {
                    day.In = minute;
                }
                else
                {
                    day.Out = minute;
                }

                // A Present record left with no times and no note is dropped, so the date returns
                // to empty and may show as absent.
                if (!day.In.HasValue && !day.Out.HasValue && day.Kind == AttendanceKind.Present && string.IsNullOrEmpty(day.Note))
                {
                    days.Remove(day);
                }
            }

            dirty = true;
            // Redrawing is posted with BeginInvoke so it runs after the grid finishes its own
            // end-edit handling; the row index is checked because the rows may have been rebuilt
            // in the meantime.
            BeginInvoke(new Action(() => { if (e.RowIndex < grid.Rows.Count) FillRow(e.RowIndex); RefreshAbsenceMarks(); ShowSummary(); }));
        }

        /// <summary>
        /// Picking the blank item removes the record; any other item sets its kind, and a kind
        /// other than Present clears both times.
        /// </summary>
        private void KindChanged(int r)
        {
            string text = Convert.ToString(grid.Rows[r].Cells["Kind"].Value);
            int index = Array.IndexOf(PayrollCalc.KindNames, text);

            AttendanceDay day = DayAt(r);
            if (index < 0)
            {
                // گزینه خالی = روز بدون ثبت = غیبت
                if (day != null)
                {
                    days.Remove(day);
                }
            }
            else
            {
                day = Ensure(r);
                // The item's position in KindNames becomes the enum value: index 0 is value 0.
                day.Kind = (AttendanceKind)unchecked((byte)index);
                if (day.Kind != AttendanceKind.Present)
                {
                    day.In = day.Out = null;
                }
            }

            dirty = true;
            // Posted for the same reason as in GridCellEndEdit; RefreshAbsenceMarks follows
            // because adding or removing a record can change days.Count for every empty row.
            BeginInvoke(new Action(() => { FillRow(r); RefreshAbsenceMarks(); ShowSummary(); }));
        }

        /// <summary>
        /// Removes the row's record if there is one and redraws right away, since no grid edit is
        /// active when Delete is handled.
        /// </summary>
        private void ClearDay(int r)
        {
            AttendanceDay day = DayAt(r);
            if (day == null)
            {
                return;
            }

            days.Remove(day);
            dirty = true;
            FillRow(r);
            RefreshAbsenceMarks();
            ShowSummary();
        }

        /// <summary>
        /// Absence marks depend on whether days is empty, so every empty row is redrawn after any
        /// record is added or removed.
        /// </summary>
        private void RefreshAbsenceMarks()
        {
            for (int r = 0; r < grid.Rows.Count; r++)
            {
                if (DayAt(r) == null)
                {
                    FillRow(r);
                }
            }
        }

        /// <summary>
        /// Adds a Present record to every working day inside the employment period that has no
        /// record yet; existing records and zero-hour days are left alone.
        /// </summary>
        private void FillWorkdays()
        {
            int? shift = PayrollCalc.ParseTime(txtShiftStart.Text);
            if (!shift.HasValue)
            {
                AppMessageBox.Show(this, "ساعت ورود معمول را مثل ۰۸:۰۰ وارد کنید.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtShiftStart.Focus();
                return;
            }

            int added = 0;
            for (DateTime d = start; d <= end; d = d.AddDays(1))
            {
                decimal hours = Required(d);
                if (hours <= 0 || !Inside(d) || days.Any(x => x.Date == d))
                {
                    continue;
                }

                days.Add(new AttendanceDay
                {
                    Date = d,
                    Kind = AttendanceKind.Present,
                    In = shift,
                    Out = (shift.Value + (int)Math.Round(hours * 60)) % 1440
                });
                added++;
            }

            // With nothing added, only a footer message appears and dirty is not set.
            if (added == 0)
            {
                lblMessage.Text = "روز کاری خالی نمانده است.";
                return;
            }

            dirty = true;
            FillGrid();
        }

        /// <summary>
        /// Empties days in memory only, after a confirm whose default is No; the database is
        /// changed only by a later Save.
        /// </summary>
        private void ClearMonth()
        {
            if (days.Count == 0)
            {
                return;
            }

            if (AppMessageBox.Show(this, "همه روزهای این ماه برای این کارمند خالی شود؟ (تا ذخیره نکنید چیزی پاک نمی‌شود)",
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            days.Clear();
            dirty = true;
            FillGrid();
        }

        /// <summary>
        /// Ending an active edit first sends the pending cell value through CellEndEdit, so it is
        /// included. Returns false without a customer or when Db.Save reports failure; SwitchTo and
        /// closing treat false as "stay".
        /// </summary>
        private bool Save()
        {
            if (grid.IsCurrentCellInEditMode)
            {
                grid.EndEdit();
            }
            if (customerId <= 0)
            {
                return false;
            }

            // Only records inside the shown month are written; the range is passed so
            // SaveAttendance gets the whole month being saved.
            List<AttendanceDay> toSave = days.Where(d => d.Date >= start && d.Date <= end).ToList();
            // The lambda captures local copies of the current customer and range rather than the
            // fields.
            long id = customerId;
            DateTime from = start;
            DateTime to = end;

            if (!Db.Save(() => clsPayroll.SaveAttendance(id, from, to, toSave)))
            {
                return false;
            }

            dirty = false;
            Changed = true;
            clsDraftRecovery.Saved(this);
            ShowSummary();
            lblMessage.Text = "تردد ذخیره شد.";
            lblMessage.ForeColor = CheckFormKit.Success;
            return true;
        }

        #region Import

        // Date forms that devices and Excel produce (year first):
        //   1403/01/15   1403-01-15   2024/03/06
        private static readonly Regex DateToken = new Regex(@"(\d{4})[-/.](\d{1,2})[-/.](\d{1,2})", RegexOptions.Compiled);
        /// <summary>
        /// Matches H:MM or HH:MM with optional seconds; the lookarounds reject matches that sit
        /// inside a longer run of digits or colons.
        /// </summary>
        private static readonly Regex TimeToken = new Regex(@"(?<![\d:])(\d{1,2}):(\d{2})(?::\d{2})?(?![\d:])", RegexOptions.Compiled);

        /// <summary>
        /// Saves pending edits first because the import ends with LoadData, which would otherwise
        /// discard them; a failed or refused save stops the import.
        /// </summary>
        private void ImportFile()
        {
            if (dirty && !Save())
            {
                return;
            }

            string path;
            using (OpenFileDialog picker = new OpenFileDialog
            {
                Title = "فایل تردد دستگاه حضور و غیاب",
                Filter = "فایل متنی (*.txt;*.csv;*.dat;*.log)|*.txt;*.csv;*.dat;*.log|همه فایل‌ها|*.*"
            })
            {
                if (picker.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                path = picker.FileName;
            }
            ImportFile(path);
        }

        /// <summary>
        /// Builds a code→employee map, parses each line into a punch, reports what was found, and
        /// after confirmation merges one record per employee per day.
        /// </summary>
        private void ImportFile(string path)
        {
            // کد پرسنلی (همان شماره‌ای که دستگاه می‌نویسد) هر کارمند در مشخصات او
            Dictionary<string, long> codes = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            foreach (clsPayroll.EmployeeDb e in employees)
            {
                string code = NormalizeCode(e.PeronalCode);
                // When two employees share a code, the first in the list keeps it.
                if (code.Length > 0 && !codes.ContainsKey(code))
                {
                    codes[code] = e.CustomerID;
                }
            }

            if (codes.Count == 0)
            {
                AppMessageBox.Show(this,
                    "برای هیچ کارمندی «کد پرسنلی» ثبت نشده است. کد پرسنلی هر کارمند (همان کد دستگاه) را در معرفی اشخاص وارد کنید.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            List<Punch> punches = new List<Punch>();
            HashSet<string> unknown = new HashSet<string>();
            int lines = 0, broken = 0;

            try
            {
                foreach (string raw in File.ReadAllLines(path, DetectEncoding(path)))
                {
                    string line = PayrollCalc.Latin(raw ?? "").Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    lines++;

                    Match date = DateToken.Match(line);
                    // The time is searched only after the date, so digits of the date are never
                    // read as a time.
                    Match time = TimeToken.Match(line, date.Success ? date.Index + date.Length : 0);
                    if (!date.Success || !time.Success)
                    {
                        broken++;
                        continue;
                    }

                    DateTime when;
                    if (!ParseDate(date, out when))
                    {
                        broken++;
                        continue;
                    }

                    // بقیه عدد خط = کد پرسنلی (فیلد اول یا دوم؛ دستگاه‌های متفاوت ترتیب متفاوت دارند)
                    Match code = Regex.Match(line.Remove(time.Index, time.Length).Remove(date.Index, date.Length), @"\d+");
                    if (!code.Success)
                    {
                        broken++;
                        continue;
                    }

                    string key = NormalizeCode(code.Value);
                    long id;
                    // Lines with codes no employee has are skipped and collected; at most ten are
                    // listed in the messages.
                    if (!codes.TryGetValue(key, out id))
                    {
                        unknown.Add(key);
                        continue;
                    }

                    // The punch time becomes minutes after midnight: 07:45 gives 7 × 60 + 45 =
                    // 465.
                    punches.Add(new Punch { CustomerID = id, Date = when, Minute = int.Parse(time.Groups[1].Value) * 60 + int.Parse(time.Groups[2].Value) });
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ورود تردد از فایل");
                AppMessageBox.Show(this, "فایل خوانده نشد: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (punches.Count == 0)
            {
                AppMessageBox.Show(this,
                    clsDigits.Convert(string.Format("{0} خط خوانده شد ولی هیچ ثبتی به کارمندی نخورد.", lines)
                        + (unknown.Count > 0 ? "\nکدهای ناشناخته: " + string.Join("، ", unknown.Take(10)) : "")
                        + (broken > 0 ? "\n" + broken + " خط تاریخ یا ساعت نداشت." : "")),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // روز به روز: اولین ثبت ورود، آخرین خروج
            var grouped = punches.GroupBy(p => new { p.CustomerID, p.Date }).ToList();
            string range = clsPublic.ConvertEnglishDateToPersianDate(punches.Min(p => p.Date))
                           + " تا " + clsPublic.ConvertEnglishDateToPersianDate(punches.Max(p => p.Date));

            string message = string.Format("{0} ثبت برای {1} کارمند در {2} روز ({3}) پیدا شد.{4}{5}\n\n"
                + "اولین ثبت هر روز ورود و آخرین ثبت خروج حساب می‌شود و همین روزها جایگزین می‌شوند. ادامه می‌دهید؟",
                punches.Count, punches.Select(p => p.CustomerID).Distinct().Count(), grouped.Count, range,
                unknown.Count > 0 ? "\nکدهای بدون کارمند (کنار گذاشته شد): " + string.Join("، ", unknown.Take(10)) : "",
                broken > 0 ? "\n" + broken + " خط تاریخ یا ساعت نداشت." : "");

            if (AppMessageBox.Show(this, clsDigits.Convert(message), Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
            {
                return;
            }

            Dictionary<long, List<AttendanceDay>> perEmployee = grouped.GroupBy(g => g.Key.CustomerID)
                .ToDictionary(
                    e => e.Key,
                    e => e.Select(g => new AttendanceDay
                    {
                        Date = g.Key.Date,
                        Kind = AttendanceKind.Present,
                        In = g.Min(p => p.Minute),
                        Out = g.Max(p => p.Minute) > g.Min(p => p.Minute) ? g.Max(p => p.Minute) : (int?)null,
                        Note = "دستگاه"
                    }).ToList());

            // All employees are merged inside one Db.Save call; on failure the form is left as it
            // was.
            if (!Db.Save(() =>
            {
                foreach (KeyValuePair<long, List<AttendanceDay>> item in perEmployee)
                {
                    clsPayroll.MergeAttendance(item.Key, item.Value);
                }
            }))
            {
                return;
            }

            Changed = true;
            // Reloads the shown employee's month, so imported days appear and dirty is cleared.
            LoadData();
            AppMessageBox.Show(this, clsDigits.Convert(string.Format(
                "{0} روز تردد ثبت شد. روزهایی که فقط یک ثبت داشتند «ساعت ناقص» نشان داده می‌شوند؛ ساعت خروج آن‌ها را وارد کنید.",
                grouped.Count)), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Codes are compared without leading zeros: "0042" and "42" both become "42". An all-zero
        /// code such as "000" is kept as it was instead of becoming empty.
        /// </summary>
        private static string NormalizeCode(string code)
        {
            string clean = PayrollCalc.Latin(code ?? "").Trim();
            string trimmed = clean.TrimStart('0');
            return trimmed.Length == 0 ? clean : trimmed;
        }

        /// <summary>
        /// A first number below 1700 is read as a Persian date, otherwise as Gregorian. Example:
        /// 1403/01/15 goes through PersianCalendar; 2024/03/06 builds a DateTime directly. Invalid
        /// values return false instead of throwing.
        /// </summary>
        private static bool ParseDate(Match m, out DateTime date)
        {
            date = DateTime.MinValue;
            int a = int.Parse(m.Groups[1].Value);
            int b = int.Parse(m.Groups[2].Value);
            int c = int.Parse(m.Groups[3].Value);

            try
            {
                if (a < 1700)
                {
                    PersianCalendar calendar = new PersianCalendar();
                    // Month and day are checked against the Persian calendar before conversion:
                    // 1403/12/31 is rejected when that year's month 12 has 30 days.
                    if (b < 1 || b > 12 || c < 1 || c > calendar.GetDaysInMonth(a, b))
                    {
                        return false;
                    }
                    date = calendar.ToDateTime(a, b, c, 0, 0, 0, 0);
                }
                else
                {
                    date = new DateTime(a, b, c);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Looks at the first bytes for a UTF-16 byte-order mark, little-endian (FF FE) or
        /// big-endian (FE FF); every other file is read as UTF-8. A file shorter than four bytes
        /// leaves the rest of the buffer zero.
        /// </summary>
        private static Encoding DetectEncoding(string path)
        {
            byte[] bom = new byte[4];
            using (FileStream stream = File.OpenRead(path))
            {
                stream.Read(bom, 0, 4);
            }

            if (bom[0] == 0xFF && bom[1] == 0xFE)
            {
                return Encoding.Unicode;
            }
            if (bom[0] == 0xFE && bom[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode;
            }
            return Encoding.UTF8;
        }

        #endregion

        #region Keys

        /// <summary>
        /// Handled at form level so the shortcuts work while the grid has focus; returning true
        /// stops further processing of the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F2:
                    Save();
                    return true;

                case Keys.F6:
                    FillWorkdays();
                    return true;

                case Keys.F7:
                    ImportFile();
                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Ending the edit first lets a pending cell change set dirty before the check; the prompt
        /// appears only when the user closes the form.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (grid.IsCurrentCellInEditMode)
            {
                grid.EndEdit();
            }

            if (dirty && e.CloseReason == CloseReason.UserClosing)
            {
                DialogResult answer = AppMessageBox.Show(this, "تردد ذخیره نشده است. قبل از خروج ذخیره شود؟",
                    "خروج", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (answer == DialogResult.Cancel || answer == DialogResult.Yes && !Save())
                {
                    e.Cancel = true;
                    return;
                }
                // Telling clsDraftRecovery that closing was confirmed after No lets the unsaved
                // draft be dropped.
                if (answer == DialogResult.No)
                {
                    clsDraftRecovery.CloseConfirmed(this);
                }
            }

            base.OnFormClosing(e);
        }

        #endregion

        #region پیش‌نویس بازیابی

        /// <summary>
        /// A draft exists only for unsaved changes to a real employee.
        /// </summary>
        internal bool HasDraft
        {
            get { return dirty && customerId > 0; }
        }

        internal string DraftSummary()
        {
            clsPayroll.EmployeeDb e = Employee;
            return (e == null ? "" : (e.CustomerName ?? "").Trim() + "، ") + PayrollCalc.MonthTitle(year, month);
        }

        /// <summary>
        /// Serialises the customer, year, month and every record into one XML string; a missing in
        /// or out time is written as an empty attribute.
        /// </summary>
        string IDraftForm.SaveDraft()
        {
            if (!HasDraft)
            {
                return null;
            }

            XElement root = new XElement("attendance",
                new XAttribute("c", customerId), new XAttribute("y", year), new XAttribute("m", month));
            foreach (AttendanceDay d in days)
            {
                root.Add(new XElement("d",
                    new XAttribute("t", d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                    new XAttribute("k", (int)d.Kind),
                    new XAttribute("i", d.In.HasValue ? d.In.Value.ToString(CultureInfo.InvariantCulture) : ""),
                    new XAttribute("o", d.Out.HasValue ? d.Out.Value.ToString(CultureInfo.InvariantCulture) : ""),
                    new XAttribute("n", d.Note ?? "")));
            }
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Init and LoadData set up employees, the month range and the selectors first; the loaded
        /// records are then replaced by the draft's and the form is marked dirty so the restored
        /// data still needs saving.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            XElement root = XElement.Parse(state);
            Init();
            customerId = (long)root.Attribute("c");
            year = (int)root.Attribute("y");
            month = (int)root.Attribute("m");
            LoadData();

            // ابتدا همه ردیف‌های ماه را خالی می‌کنیم و نسخه کاربر را می‌گذاریم.
            days.Clear();
            // Empty attributes become null times again, the reverse of SaveDraft.
            Func<string, int?> asInt = t => string.IsNullOrEmpty(t)
                ? (int?)null : int.Parse(t, CultureInfo.InvariantCulture);

            foreach (XElement el in root.Elements("d"))
            {
                days.Add(new AttendanceDay
                {
                    Date = DateTime.ParseExact((string)el.Attribute("t"), "yyyy-MM-dd", CultureInfo.InvariantCulture),
                    Kind = (AttendanceKind)unchecked((byte)(int)el.Attribute("k")),
                    In = asInt((string)el.Attribute("i")),
                    Out = asInt((string)el.Attribute("o")),
                    Note = (string)el.Attribute("n") ?? ""
                });
            }

            dirty = true;
            FillGrid();
        }

        #endregion

        /// <summary>
        /// One parsed device line: the matched employee, the calendar date and the time of day in
        /// minutes after midnight.
        /// </summary>
        private sealed class Punch
        {
            public long CustomerID;
            public DateTime Date;
            public int Minute;
        }
    }
}
