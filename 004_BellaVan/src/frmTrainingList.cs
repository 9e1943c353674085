/*
 * Lists the training courses in a date range and shows them in one of four views: the courses
 * themselves, participants with their training summed per person, teachers, and training
 * categories. Reload reads the courses for the range, rebuilds the category and teacher combos and
 * then calls Apply, which filters into `shown` and lets Fill rebuild the grid's columns and rows
 * for the current view. The participant view needs per-member details, which EnsureDetails loads
 * on demand and caches until the next Reload. Opening, creating or deleting a course sets a flag
 * so the list reloads the next time the form is activated.
 */
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Forms_Report;
using BellaVan.Letters;
using BellaVan.Training;

namespace BellaVan
{
    /// <summary>
    /// فهرست دوره‏های آموزشی به سه روش نمایش:
    /// دوره‏ها / شرکت‏کنندگان (سوابق آموزشی اشخاص) / استادها و گروه‏ها
    /// </summary>
    public class frmTrainingList : frmJaltelin
    {
        /// <summary>
        /// View index to show first; OnLoad clamps it to the range 0..3 before calling SetView.
        /// </summary>
        readonly int startView;
        /// <summary>
        /// Page passed to the course form by Enter, double-click and the open button; a value of 1
        /// also selects the alternate window title.
        /// </summary>
        readonly int openPage;                    // 0 مشخصات ‚ 1 حضور و غیاب
        /// <summary>
        /// One segment button per view, in caption order, so a button's list index is the view
        /// number stored in `view`.
        /// </summary>
        readonly List<SegmentButton> views = new List<SegmentButton>();

        MaskedTextBox mskFrom, mskTo;
        ComboBox cmbStatus, cmbCategory, cmbTeacher;
        TextBox txtSearch;
        DataGridView grid;
        Label lblSummary, lblMessage;
        Panel listCard;
        FieldPanel filters;

        Button btnColumns;
        KitButton btnOpen, btnAttendance, btnDelete, btnPrint;

        /// <summary>
        /// Current view: 0 courses, 1 participants, 2 teachers, 3 categories; Fill sends both 2 and
        /// 3 to FillGroups.
        /// </summary>
        int view;
        /// <summary>
        /// True while combos are filled or set from code, so their SelectedIndexChanged handlers
        /// skip Apply until the update is complete.
        /// </summary>
        bool loading;
        /// <summary>
        /// Every course read for the date range; `shown` below is the subset that passes the
        /// current filters and feeds every view.
        /// </summary>
        List<TrainingCourse> courses = new List<TrainingCourse>();
        List<TrainingCourse> shown = new List<TrainingCourse>();

        /// <summary>
        /// Null means not loaded yet; Reload resets it to null because it belongs to the previous
        /// course list.
        /// </summary>
        List<TrainingCourse> detailed;            // جزئیات دوره‏های همین بازه (شرکت‏کنندگان)
        List<PersonSum> people = new List<PersonSum>();
        List<string> courseColumns = TrainingKit.DefaultCourseColumns.ToList();
        /// <summary>
        /// Stays null until OnLoad reads the saved choice, so Fill must not run for the participant
        /// view before OnLoad.
        /// </summary>
        List<string> personColumns;
        /// <summary>
        /// Custom field values of courses are fetched at most once per Reload, and only when a
        /// custom column is shown.
        /// </summary>
        bool customLoaded;
        /// <summary>
        /// Set when a child course form closes; OnActivated reloads once and clears it.
        /// </summary>
        bool reloadOnActivate;

        /// <summary>
        /// One participant-view row. Members of different courses with the same
        /// TrainingPrint.PersonKey are merged into one PersonSum, and the row's Tag holds it.
        /// </summary>
        class PersonSum
        {
            public string Key;
            public TrainingMember Member;
            public int Courses;
            public int Passed;
            public decimal Hours;                 // ساعت دوره‏هایی که در آن‏ها بوده
            public decimal Attended;              // ساعت حضور
            public TrainingCourse Last;           // آخرین دوره
            public string Search = "";
        }
        /// <summary>
        /// One row of the teacher or category view; these rows carry no Tag, so no course can be
        /// opened from them.
        /// </summary>
        class GroupSum
        {
            public string Name = "";
            public int Courses;
            public int Members;
            public int Passed;
            public decimal Hours;
            public DateTime Last;
        }

        public frmTrainingList() : this(0) { }

        public frmTrainingList(int startView) : this(startView, 0) { }

        /// <summary>
        /// The size is clamped to the working area: on a 1366×728 area the client size becomes
        /// 1346×688 and the minimum 1100×600.
        /// </summary>
        public frmTrainingList(int startView, int openPage)
        {
            this.startView = startView;
            this.openPage = openPage;
            ModernFields = false;
            KeyPreview = true;
            Text = openPage == 1 ? "حضور و غیاب ← انتخاب دوره" : "فهرست آموزش‏ها";

            var work = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1460, work.Width - 20), Math.Min(860, work.Height - 40));
            MinimumSize = new Size(Math.Min(1100, work.Width - 20), Math.Min(600, work.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        void BuildLayout()
        {
            var accent = TrainingKit.Accent;

            mskFrom = new MaskedTextBox { Name = "mskFrom", Masked = Mask.Numbers, Text = "13", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            mskTo = new MaskedTextBox { Name = "mskTo", Masked = Mask.Numbers, Text = "13", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            clsDateInput.Mark(mskFrom, DateRole.ReportStart);
            clsDateInput.Mark(mskTo, DateRole.ReportEnd);

            cmbStatus = LetterKit.Combo("cmbStatus");
            // Status item ids: 0 means no filter, -1 means running or finished, and any other id
            // is the byte value of a CourseStatus; Matches reads these exact ids.
            cmbStatus.Items.Add(new LetterKit.Item { Id = 0, Text = "همه" });
            cmbStatus.Items.Add(new LetterKit.Item { Id = -1, Text = "برگزارشده و در حال برگزاری" });
            foreach (CourseStatus status in Enum.GetValues(typeof(CourseStatus)))
                cmbStatus.Items.Add(new LetterKit.Item { Id = (byte)status, Text = TrainingKit.Name(status) });
            cmbCategory = LetterKit.Combo("cmbCategory");
            cmbTeacher = LetterKit.Combo("cmbTeacher");
            txtSearch = new TextBox { Name = "txtSearch", RightToLeft = RightToLeft.Yes, MaxLength = 80 };

            foreach (var combo in new[] { cmbStatus, cmbCategory, cmbTeacher })
                combo.SelectedIndexChanged += (s, e) => { if (!loading) Apply(); };
            // No `loading` guard is needed here, because FillFilterLists never changes the search
            // text.
            txtSearch.TextChanged += (s, e) => Apply();     // در همان لحظه تایپ
            txtSearch.KeyDown += (s, e) =>
            {
                // Down or Enter moves into the grid only when it has rows; SuppressKeyPress keeps
                // the key from also reaching the text box.
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Return)
                    if (grid.Rows.Count > 0) { e.Handled = e.SuppressKeyPress = true; grid.Focus(); }
            };

            filters = new FieldPanel();
            filters.Add(0, "از تاریخ", mskFrom, 112);
            filters.Add(0, "تا تاریخ", mskTo, 112);
            filters.Add(0, "وضعیت", cmbStatus, 200);
            filters.Add(0, "گروه آموزشی", cmbCategory, 170);
            filters.Add(0, "استاد", cmbTeacher, 190);
            filters.Add(0, "جستجو (عنوان، استاد، محل، نام، کد ملی و فیلدهای سفارشی اشخاص)", txtSearch);

            lblSummary = new Label();
            listCard = CheckFormKit.Card("دوره‏ها", lblSummary, accent);
            listCard.Margin = new Padding(0, 8, 0, 8);
            lblSummary.Width = 640;

            grid = CheckFormKit.Grid();
            grid.Name = "grdTraining";
            // Multi-selection lets several courses be deleted at once and limits the
            // person-history print to the selected people.
            grid.MultiSelect = true;
            // A row index of -1 is the header row, so double-clicking a header does not open a
            // course.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) OpenCurrent(openPage); };
            grid.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; OpenCurrent(openPage); }
                else if (e.KeyCode == Keys.Delete) { e.Handled = true; DoDelete(); }
            };
            grid.SelectionChanged += (s, e) => ShowState();
            grid.CellFormatting += (s, e) =>
            {
                // Only the status cell of the course view is recoloured, using the course stored
                // in the row's Tag.
                if (view != 0 || e.RowIndex < 0 || grid.Columns[e.ColumnIndex].Name != "clmStatus") return;
                if (grid.Rows[e.RowIndex].Tag is TrainingCourse course)
                    e.CellStyle.ForeColor = TrainingKit.ColorOf(course.Status);
            };

            var viewBar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 44, RightToLeft = RightToLeft.Yes,
                FlowDirection = FlowDirection.LeftToRight, WrapContents = false,
                Padding = new Padding(10, 7, 10, 0), BackColor = Color.White
            };
            // The order of these captions fixes the view numbers used throughout the form.
            foreach (var caption in new[] { "دوره‏ها", "شرکت‏کنندگان (سوابق آموزشی)", "استادها", "گروه‏های آموزشی" })
            {
                var tab = new SegmentButton(caption)
                {
                    Font = CheckFormKit.Regular(9F),
                    Margin = new Padding(4, 0, 0, 0)
                };
                tab.Width = TextRenderer.MeasureText(caption, tab.Font).Width + 30;
                // The index is copied into a local inside the loop, so each button's lambda keeps
                // its own view number.
                int index = views.Count;
                tab.Click += (s, e) => SetView(index);
                views.Add(tab);
                viewBar.Controls.Add(tab);
            }
            viewBar.Controls.Add(LetterKit.ToolButton("نمایش (F5)", 0xE72C, accent, Reload));
            btnColumns = LetterKit.ToolButton("ستون‏های اشخاص", 0xE8A9, accent, PickColumns);
            viewBar.Controls.Add(btnColumns);

            var listBody = CheckFormKit.CardBody(listCard);
            listBody.Controls.Add(grid);
            listBody.Controls.Add(viewBar);

            var root = CheckFormKit.Root(0F);
            root.Controls.Add(listCard, 0, 0);

            lblMessage = new Label { Font = CheckFormKit.Regular(9F), AutoEllipsis = true };
            // The open button follows `openPage`, while the attendance button always opens page 1
            // of the course form.
            btnOpen = LetterKit.Button("btnOpenCourse", "باز کردن و اصلاح", "Enter", 0xE70F, true, Color.White, 170, () => OpenCurrent(openPage));
            btnAttendance = LetterKit.Button("btnAttendance", "حضور و غیاب", null, 0xE9D5, false, TrainingKit.AttendAccent, 150, () => OpenCurrent(1));
            var btnNew = LetterKit.Button("btnNewJaltelin", "دوره تازه", "Insert", 0xE710, false, CheckFormKit.Accent, 130, NewCourse);
            btnPrint = LetterKit.Button("btnPrint", "چاپ", "F4", 0xE749, false, accent, 110, ShowPrintMenu);
            var btnDesign = LetterKit.Button("btnPrintDesign", "طراحی چاپ‏ها", null, 0xE790, false, accent, 150,
                () => { using (var design = new frmTrainingPrints(null)) design.ShowDialog(this); });
            var btnExcel = LetterKit.Button("btnExcel", "خروجی Excel", null, 0xE80A, false, CheckFormKit.Success, 130, Export);
            btnDelete = LetterKit.Button("btnDeleteJaltelin", "حذف", null, 0xE74D, false, CheckFormKit.Danger, 100, DoDelete);
            var btnExit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 0xE711, false, CheckFormKit.Danger, 100, Close);

            var banner = CheckFormKit.Banner(Text,
                "Enter یا دوبار کلیک: باز کردن دوره   •   F5 نمایش   •   F4 چاپ   •   Insert دوره تازه",
                TrainingKit.Glyph(0xE7BE), accent);

            Controls.Add(root);
            Controls.Add(filters);
            var footer = CheckFormKit.Footer(lblMessage, btnOpen, btnAttendance, btnNew, btnPrint, btnDesign, btnExcel, btnDelete, btnExit);
            Controls.Add(footer);
            Controls.Add(banner);
            var doc = clsDocActions.AttachFooter(this, footer, btnExit, btnOpen, btnAttendance, btnNew, btnPrint, btnDesign, btnExcel, btnDelete);
            doc.Glyph = TrainingKit.Glyph(0xE7BE);
            doc.Accent = accent;
            doc.Title = () => Text;
            // Only these three buttons get extra descriptions; returning null leaves the others
            // with none.
            doc.Describe = b =>
            {
                if (b == btnAttendance) return "دوره انتخاب‏شده در بخش جلسه‏ها و حضور و غیاب";
                if (b == btnPrint) return "فهرست دوره‏ها، سوابق آموزشی اشخاص و چاپ‏های دوره انتخاب‏شده";
                if (b == btnDelete) return "حذف دوره؛ از «لاگ سیستم» قابل بازگرداندن است";
                return null;
            };
            CheckFormKit.AddBannerActions(banner, doc);
        }

        void SetView(int index)
        {
            view = index;
            for (int i = 0; i < views.Count; i++) views[i].Selected = i == index;
            CheckFormKit.SetCardTitle(listCard, views[index].Text);
            // Column choice exists only for the course and participant views; the same button
            // edits either list depending on the view.
            btnColumns.Visible = index == 0 || index == 1;
            btnColumns.Text = index == 0 ? "ستون‏های دوره‏ها" : "ستون‏های اشخاص";
            // Loading details here lets BuildPeople work at once; ShownDetailed would also load
            // them, so the call order is not critical.
            if (index == 1) EnsureDetails();          // برای فیلترهای شخص هم لازم است
            Apply();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            filters.Arrange();

            // The report range is set first, and then the start date is replaced by month 1, day 1
            // of the current Persian calendar year.
            clsDateInput.SetReportRange(mskFrom, mskTo);
            var today = clsDateInput.Today;
            var p = new PersianCalendar();
            clsDateInput.SetDate(mskFrom, p.ToDateTime(p.GetYear(today), 1, 1, 0, 0, 0, 0));

            // Selecting "all" would fire SelectedIndexChanged; the guard keeps Apply from running
            // before the column lists are read.
            loading = true;
            cmbStatus.SelectedIndex = 0;
            loading = false;

            // The person columns default to PersonalCode and Mobile; NationalCode is dropped
            // because FillPeople always shows it in its own column.
            personColumns = TrainingKit.SavedColumns("people", "PersonalCode", "Mobile")
                .Where(k => k != "NationalCode").ToList();          // کد ملی جدا ستون دارد
            courseColumns = TrainingKit.SavedColumns("courses", TrainingKit.DefaultCourseColumns);
            // A start view of 7 becomes 3 and -2 becomes 0. SetView applies the filters to the
            // still-empty list, and Reload then fills it.
            SetView(Math.Max(0, Math.Min(3, startView)));
            Reload();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtSearch.Focus();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (reloadOnActivate)
            {
                reloadOnActivate = false;
                // Runs once after a child course form has closed, so edits and deletions made
                // there appear in the list.
                Reload();                   // پس از باز کردن/اصلاح/حذف دوره
            }
        }

        // ---------------------------------------------------------------- داده‏ها

        void Reload()
        {
            var from = CheckReports.ParseDate(mskFrom.Text);
            var to = CheckReports.ParseDate(mskTo.Text);
            Cursor = Cursors.WaitCursor;
            try
            {
                // On failure the list becomes empty, the error is logged and shown in the footer,
                // and the rest of the method still runs on the empty list.
                courses = TrainingDb.Courses(from, to);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن فهرست آموزش‏ها");
                courses = new List<TrainingCourse>();
                LetterKit.Say(lblMessage, "فهرست خوانده نشد: " + ex.Message, false);
            }
            finally { Cursor = Cursors.Default; }

            // The cached details and custom values belong to the previous list, so both are
            // invalidated before filtering again.
            detailed = null;
            customLoaded = false;
            FillFilterLists();
            if (view == 1) EnsureDetails();
            Apply();
        }

        /// <summary>
        /// Rebuilds the category and teacher combos from the loaded courses and keeps the user's
        /// selection by text, because item ids are renumbered from 1 on each run. If teacher "B"
        /// had id 2 and a new name now sorts before it, "B" gets id 3 but is still found by its
        /// text. A name no longer present falls back to "all".
        /// </summary>
        void FillFilterLists()
        {
            loading = true;
            try
            {
                long keepCategory = LetterKit.SelectedId(cmbCategory);
                long keepTeacher = LetterKit.SelectedId(cmbTeacher);
                string keepCategoryText = cmbCategory.SelectedItem == null ? "" : ((LetterKit.Item)cmbCategory.SelectedItem).Text;
                string keepTeacherText = cmbTeacher.SelectedItem == null ? "" : ((LetterKit.Item)cmbTeacher.SelectedItem).Text;

                cmbCategory.Items.Clear();
                cmbCategory.Items.Add(new LetterKit.Item { Id = 0, Text = "همه" });
                int id = 0;
                // Blank categories get no item, so courses without a category can be listed only
                // while "all" is selected.
                foreach (var name in courses.Select(c => c.Category).Where(c => c.Length > 0).Distinct().OrderBy(c => c))
                    cmbCategory.Items.Add(new LetterKit.Item { Id = ++id, Text = name, Tag = name });

                cmbTeacher.Items.Clear();
                cmbTeacher.Items.Add(new LetterKit.Item { Id = 0, Text = "همه" });
                id = 0;
                foreach (var name in courses.SelectMany(c => c.TeacherNames).Distinct().OrderBy(t => t))
                    cmbTeacher.Items.Add(new LetterKit.Item { Id = ++id, Text = name, Tag = name });

                // The `keepCategory != 0` test keeps "all" selected when it was selected before,
                // even if some item's text happened to match.
                var newCategory = cmbCategory.Items.OfType<LetterKit.Item>().FirstOrDefault(i => keepCategory != 0 && i.Text == keepCategoryText);
                cmbCategory.SelectedItem = newCategory ?? cmbCategory.Items[0];
                var newTeacher = cmbTeacher.Items.OfType<LetterKit.Item>().FirstOrDefault(i => keepTeacher != 0 && i.Text == keepTeacherText);
                cmbTeacher.SelectedItem = newTeacher ?? cmbTeacher.Items[0];
            }
            finally { loading = false; }
        }

        void EnsureDetails()
        {
            if (detailed != null) return;
            Cursor = Cursors.WaitCursor;
            try
            {
                detailed = TrainingDb.CoursesWithDetails(courses);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن شرکت‏کنندگان آموزش‏ها");
                detailed = new List<TrainingCourse>();
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Status, category and teacher filters apply in every view; the free-text filter applies
        /// to courses only outside the participant view, where BuildPeople matches it against
        /// people instead.
        /// </summary>
        bool Matches(TrainingCourse c, string q)
        {
            long status = LetterKit.SelectedId(cmbStatus);
            // Id -1 keeps only running and finished courses, and any positive id must equal the
            // course's status byte.
            if (status == -1 && c.Status != CourseStatus.Running && c.Status != CourseStatus.Finished) return false;
            if (status > 0 && (long)(byte)c.Status != status) return false;
            var category = cmbCategory.SelectedItem as LetterKit.Item;
            // Category and teacher items keep their name in Tag; id 0 is the "all" item, which
            // filters nothing.
            if (category != null && category.Id != 0 && c.Category != (string)category.Tag) return false;
            var teacher = cmbTeacher.SelectedItem as LetterKit.Item;
            if (teacher != null && teacher.Id != 0 && !c.TeacherNames.Contains((string)teacher.Tag)) return false;
            if (q.Length == 0 || view == 1) return true;      // جستجوی شخص در فهرست اشخاص انجام می‏شود
            // `q` is already normalized, so the course text is normalized the same way before the
            // substring test.
            string text = Normalize(c.Title + " " + c.TeacherName + " " + c.Location + " " + c.Category + " " + c.Number + " " + c.Description);
            return text.Contains(q);
        }

        /// <summary>
        /// Replaces Arabic yeh and kaf with the Persian letters and lower-cases invariantly, so the
        /// search ignores case and which of the two letter forms was typed.
        /// </summary>
        static string Normalize(string text) =>
            LetterKit.Latin(text ?? "").Replace('ي', 'ی').Replace('ك', 'ک').ToLowerInvariant();

        /// <summary>
        /// Every filter or view change ends here: filter the courses, rebuild the people list if
        /// needed, then rebuild the grid.
        /// </summary>
        void Apply()
        {
            string q = Normalize(txtSearch.Text.Trim());
            shown = courses.Where(c => Matches(c, q)).ToList();
            if (view == 1) BuildPeople(q);
            Fill();
        }

        /// <summary>
        /// `detailed` covers every course in the date range, so it is narrowed to the ids of the
        /// currently shown courses.
        /// </summary>
        List<TrainingCourse> ShownDetailed()
        {
            EnsureDetails();
            var ids = new HashSet<long>(shown.Select(c => c.Id));
            return detailed.Where(c => ids.Contains(c.Id)).ToList();
        }

        /// <summary>
        /// For each shown course and each member, adds one participation to that person's sum.
        /// Hours adds the course's full hours and Attended the member's own hours over held
        /// sessions: a person in a 10-hour course who attended 8 hours and a 6-hour course who
        /// attended 6 gets Courses 2, Hours 16, Attended 14.
        /// </summary>
        void BuildPeople(string q)
        {
            var allColumns = TrainingKit.AllColumns();
            var dict = new Dictionary<string, PersonSum>();
            foreach (var course in ShownDetailed())
            {
                var held = course.HeldSessions();
                foreach (var m in course.Members)
                {
                    string key = TrainingPrint.PersonKey(m);
                    // The search text is built only from the first member record met for the key,
                    // so later courses do not change it.
                    if (!dict.TryGetValue(key, out var sum))
                    {
                        sum = new PersonSum { Key = key, Member = m };
                        sum.Search = Normalize(m.Name + " " + m.NationalCode + " " +
                            string.Join(" ", allColumns.Select(col => TrainingKit.Value(m, col))));
                        dict[key] = sum;
                    }
                    var mine = course.Sum(m, held);
                    sum.Courses++;
                    if (m.Status == MemberStatus.Passed) sum.Passed++;
                    sum.Hours += course.TotalHours;
                    sum.Attended += mine.Hours;
                    // The later start wins; on equal starts the course met first is kept.
                    if (sum.Last == null || course.Start > sum.Last.Start) sum.Last = course;
                }
            }
            // The text filter is applied to the merged people, and the result is sorted by the
            // first record's name.
            people = dict.Values.Where(p => q.Length == 0 || p.Search.Contains(q))
                         .OrderBy(p => p.Member.Name).ToList();
        }

        /// <summary>
        /// Each view defines its own columns, so both rows and columns are cleared before the
        /// view's fill method runs.
        /// </summary>
        void Fill()
        {
            grid.SuspendLayout();
            grid.Rows.Clear();
            grid.Columns.Clear();
            switch (view)
            {
                case 0: FillCourses(); break;
                case 1: FillPeople(); break;
                default: FillGroups(view == 2); break;
            }
            grid.ResumeLayout();
            ShowState();
        }

        void EnsureCustomValues()
        {
            if (customLoaded) return;
            // customLoaded is set even when this fails, so a failure is logged once and not
            // retried until the next Reload.
            try { TrainingDb.CourseCustomValues(courses); }
            catch (Exception ex) { clsErrorLog.Write(ex, "مقدار فیلدهای دلخواه دوره‏ها در فهرست"); }
            customLoaded = true;
        }

        void FillCourses()
        {
            // If no saved key resolves to a column, the defaults are used so the grid is never
            // left without columns.
            var columns = TrainingKit.CourseColumns(courseColumns);
            if (columns.Count == 0) columns = TrainingKit.CourseColumns(TrainingKit.DefaultCourseColumns);
            if (columns.Any(c => c.IsCustom)) EnsureCustomValues();

            for (int i = 0; i < columns.Count; i++)
            {
                // A star marks custom fields; Export strips it from the header text again.
                var col = CheckFormKit.AddColumn(grid, "clm" + columns[i].Key, columns[i].Caption + (columns[i].IsCustom ? " ★" : ""), columns[i].Width);
                if (columns[i].Key == "Title") col.DefaultCellStyle.Font = CheckFormKit.Bold();
                // The last column takes the remaining width but keeps its configured width as a
                // minimum.
                if (i == columns.Count - 1) { col.MinimumWidth = columns[i].Width; col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; }
            }
            foreach (var c in shown)
            {
                // Each column supplies its cell value from the course, and the Tag is what
                // CurrentCourse, SelectedCourses and the status colouring read.
                int row = grid.Rows.Add(columns.Select(col => col.Value(c)).ToArray());
                grid.Rows[row].Tag = c;
            }

            lblSummary.Text = clsDigits.Convert(shown.Count + " دوره   •   " + shown.Sum(c => c.MemberCount) + " شرکت‏کننده   •   " +
                              LetterKit.Text(shown.Sum(c => c.TotalHours)) + " ساعت آموزش   •   " +
                              shown.Count(c => c.Status == CourseStatus.Running) + " در حال برگزاری");
        }

        /// <summary>
        /// Fixed columns come first, then the chosen person columns with a "p_" name prefix, then
        /// the per-person totals, with the last-course column filling the rest.
        /// </summary>
        void FillPeople()
        {
            var columns = TrainingKit.Columns(personColumns);
            CheckFormKit.AddColumn(grid, "clmRow", "ردیف", 46);
            CheckFormKit.AddColumn(grid, "clmName", "نام", 190).DefaultCellStyle.Font = CheckFormKit.Bold();
            CheckFormKit.AddColumn(grid, "clmCode", "کد ملی", 105);
            foreach (var col in columns)
                CheckFormKit.AddColumn(grid, "p_" + col.Key, col.Caption + (col.IsCustom ? " ★" : ""), col.Key == "Address" ? 220 : 115);
            CheckFormKit.AddColumn(grid, "clmCourses", "دوره‏ها", 60);
            CheckFormKit.AddColumn(grid, "clmPassed", "قبول", 56);
            CheckFormKit.AddColumn(grid, "clmHours", "ساعت دوره‏ها", 90);
            CheckFormKit.AddColumn(grid, "clmAttended", "ساعت حضور", 90);
            CheckFormKit.AddColumn(grid, "clmLast", "آخرین دوره", 220).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            int row = 0;
            foreach (var p in people)
            {
                var values = new List<object>();
                // Row numbers restart at 1 on every fill and follow the name order of `people`.
                values.Add((++row).ToString(CultureInfo.InvariantCulture));
                values.Add(p.Member.Name);
                values.Add(p.Member.NationalCode);
                values.AddRange(columns.Select(c => TrainingKit.Value(p.Member, c)));
                values.Add(p.Courses.ToString(CultureInfo.InvariantCulture));
                values.Add(p.Passed.ToString(CultureInfo.InvariantCulture));
                // Zero hours are left blank instead of showing 0.
                values.Add(p.Hours > 0 ? LetterKit.Text(p.Hours) : "");
                values.Add(p.Attended > 0 ? LetterKit.Text(p.Attended) : "");
                values.Add(p.Last == null ? "" : p.Last.Title + "  (" + clsDateInput.ToText(p.Last.Start) + ")");
                int rowIndex = grid.Rows.Add(values.ToArray());
                grid.Rows[rowIndex].Tag = p;
                // Rows whose member has no linked Person are drawn in the danger colour.
                if (p.Member.Person == null) grid.Rows[rowIndex].DefaultCellStyle.ForeColor = CheckFormKit.Danger;
            }

            lblSummary.Text = clsDigits.Convert(people.Count + " نفر   •   " + people.Sum(p => p.Courses) + " شرکت در دوره   •   " +
                              LetterKit.Text(people.Sum(p => p.Attended)) + " ساعت حضور");
        }

        /// <summary>
        /// Groups shown courses by teacher or by category. In the teacher view a course with two
        /// teachers counts in both rows, so the row totals can exceed the number of shown courses.
        /// Courses with no teacher or category gather under an empty key and are shown with a
        /// placeholder name. Rows are sorted by course count, largest first, then by name.
        /// </summary>
        void FillGroups(bool teachers)
        {
            var groups = shown
                .SelectMany(c =>
                {
                    if (!teachers) return new List<string> { c.Category };
                    return c.TeacherNames.Count > 0 ? c.TeacherNames : new List<string> { "" };
                }, (c, key) => new { Key = key, Course = c })
                .GroupBy(x => x.Key)
                .Select(g => new GroupSum
                {
                    Name = g.Key.Length > 0 ? g.Key : (teachers ? "(بدون استاد)" : "(بدون گروه)"),
                    Courses = g.Count(),
                    Members = g.Sum(x => x.Course.MemberCount),
                    Passed = g.Sum(x => x.Course.PassedCount),
                    Hours = g.Sum(x => x.Course.TotalHours),
                    Last = g.Max(x => x.Course.Start)
                })
                .OrderByDescending(g => g.Courses).ThenBy(g => g.Name).ToList();

            CheckFormKit.AddColumn(grid, "clmName", teachers ? "استاد" : "گروه آموزشی", 260).DefaultCellStyle.Font = CheckFormKit.Bold();
            CheckFormKit.AddColumn(grid, "clmCourses", "دوره‏ها", 80);
            CheckFormKit.AddColumn(grid, "clmHours", "ساعت آموزش", 100);
            CheckFormKit.AddColumn(grid, "clmMembers", "شرکت‏کننده", 100);
            CheckFormKit.AddColumn(grid, "clmPassed", "قبول", 80);
            CheckFormKit.AddColumn(grid, "clmLast", "آخرین شروع", 120).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            foreach (var g in groups)
                grid.Rows.Add(g.Name, g.Courses.ToString(CultureInfo.InvariantCulture),
                    g.Hours > 0 ? LetterKit.Text(g.Hours) : "", g.Members.ToString(CultureInfo.InvariantCulture),
                    g.Passed.ToString(CultureInfo.InvariantCulture), clsDateInput.ToText(g.Last));

            // The summary counts groups and the distinct shown courses, not the sum of the rows.
            lblSummary.Text = clsDigits.Convert(groups.Count + (teachers ? " استاد" : " گروه") + "   •   " + shown.Count + " دوره");
        }

        TrainingCourse CurrentCourse()
        {
            if (grid.CurrentRow == null) return null;
            if (grid.CurrentRow.Tag is TrainingCourse course) return course;
            // A participant row opens that person's most recent course.
            if (grid.CurrentRow.Tag is PersonSum sum) return sum.Last;     // شخص ‏← آخرین دوره
            return null;
        }

        List<TrainingCourse> SelectedCourses()
        {
            // Only rows tagged with a course count, so the selection is empty in every view except
            // the course view.
            return grid.SelectedRows.Cast<DataGridViewRow>()
                .Select(r => r.Tag as TrainingCourse).Where(c => c != null).Distinct().ToList();
        }

        void ShowState()
        {
            // Deletion is limited to the course view, while open and attendance also work on
            // participant rows through their last course.
            bool course = view == 0 && CurrentCourse() != null;
            btnDelete.Enabled = course;
            btnAttendance.Enabled = CurrentCourse() != null;
            btnOpen.Enabled = CurrentCourse() != null;
        }

        void PickColumns()
        {
            if (view == 0)
            {
                var picked = TrainingKit.PickCourseColumns(this, courseColumns);
                // Null means the picker was cancelled; an empty course choice falls back to the
                // default columns.
                if (picked == null) return;
                courseColumns = picked.Count > 0 ? picked : TrainingKit.DefaultCourseColumns.ToList();
                TrainingKit.SaveColumns("courses", courseColumns);
                Fill();
                return;
            }
            var chosen = TrainingKit.PickColumns(this, "ستون‏های فهرست شرکت‏کنندگان", personColumns);
            if (chosen == null) return;
            // NationalCode is removed again because FillPeople always shows it in its own column.
            personColumns = chosen.Where(k => k != "NationalCode").ToList();
            TrainingKit.SaveColumns("people", personColumns);
            Fill();
        }

        /// <summary>
        /// Opens the course form without blocking and flags a reload when it closes, so OnActivated
        /// refreshes the list on return.
        /// </summary>
        void OpenCurrent(int page)
        {
            var course = CurrentCourse();
            if (course == null) return;
            var form = new frmTrainingCourse(course.Id, page);
            form.FormClosed += (s, e) => reloadOnActivate = true;
            // The form is owned by this form's owner when it has one, otherwise by its top-level
            // control, otherwise by this form.
            form.Show(Owner ?? TopLevelControl ?? (IWin32Window)this);
        }

        void NewCourse()
        {
            var form = new frmTrainingCourse();
            form.FormClosed += (s, e) => reloadOnActivate = true;
            form.Show(Owner ?? TopLevelControl ?? (IWin32Window)this);
        }

        void DoDelete()
        {
            var selected = view == 0 ? SelectedCourses() : new List<TrainingCourse>();
            // Nothing happens without a selection; the access check runs before any confirmation
            // is asked.
            if (selected.Count == 0 || !clsAccess.Demand("tools.training.delete", this)) return;

            string question = selected.Count == 1
                ? "دوره شماره " + selected[0].Number + " «" + selected[0].Title + "» حذف شود؟"
                : selected.Count + " دوره حذف شود؟";
            // The second button (No) is the default, so pressing Enter does not confirm the
            // deletion.
            if (AppMessageBox.Show(this, clsDigits.Convert(question) + "\n\nاز «لاگ سیستم» قابل بازگرداندن است.",
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            // Count with TrainingDb.Delete as predicate deletes each course in turn and counts
            // those it reports as deleted.
            int deleted = selected.Count(TrainingDb.Delete);
            LetterKit.Say(lblMessage, deleted + " دوره حذف شد.", deleted > 0);
            Reload();
        }

        // ---------------------------------------------------------------- خروجی / چاپ

        string FilterText()
        {
            var parts = new List<string>();
            foreach (var combo in new[] { cmbStatus, cmbCategory, cmbTeacher })
                if (combo.SelectedItem is LetterKit.Item i && i.Id != 0) parts.Add(i.Text);
            if (txtSearch.Text.Trim().Length > 0) parts.Add("«" + txtSearch.Text.Trim() + "»");
            return string.Join("، ", parts);
        }

        TrainingPrintData ListData(TrainingPrintKind kind)
        {
            return new TrainingPrintData
            {
                Title = TrainingPrint.Title(kind),
                Filter = FilterText(),
                From = CheckReports.ParseDate(mskFrom.Text),
                To = CheckReports.ParseDate(mskTo.Text)
            };
        }

        /// <summary>
        /// Offers two list prints whose Data lambdas run only when chosen, so they read `shown` and
        /// `people` at that moment. For the person history in the participant view, two or more
        /// selected rows limit it to those people; otherwise every listed person is included. The
        /// chooser also receives a freshly read copy of the current course, and any deferred action
        /// runs only after the dialog is disposed.
        /// </summary>
        void ShowPrintMenu()
        {
            var choices = new List<frmTrainingPrintChoose.ListPrint>
            {
                new frmTrainingPrintChoose.ListPrint
                {
                    Kind = TrainingPrintKind.CourseList,
                    Description = clsDigits.Convert(shown.Count + " دوره با فیلترهای همین صفحه"),
                    Data = () => { var d = ListData(TrainingPrintKind.CourseList); d.Courses = shown; return d; }
                },
                new frmTrainingPrintChoose.ListPrint
                {
                    Kind = TrainingPrintKind.PersonHistory,
                    Description = view == 1 ? clsDigits.Convert(people.Count + " نفر همین فهرست") : "شرکت‏کنندگان دوره‏های همین فهرست",
                    Data = () =>
                    {
                        var d = ListData(TrainingPrintKind.PersonHistory);
                        d.Courses = ShownDetailed();
                        if (view == 1)                    // فقط همین افراد
                        {
                            // A single selected row counts as no choice, so the whole list is
                            // printed.
                            var list = grid.SelectedRows.Count > 1
                                ? grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Tag as PersonSum).Where(p => p != null).ToList()
                                : people;
                            d.PersonKeys = new HashSet<string>(list.Select(p => p.Key));
                        }
                        return d;
                    }
                }
            };
            var current = CurrentCourse();
            Action deferred;
            using (var window = new frmTrainingPrintChoose(
                current == null ? null : TrainingDb.Course(current.Id), null, null, choices, false))
            {
                window.ShowDialog(this);
                deferred = window.Deferred;
            }
            deferred?.Invoke();
        }

        void Export()
        {
            // Writes the visible columns in display order to a CSV file. Every value is quoted
            // with inner quotes doubled, so He said "hi" becomes "He said ""hi""". Cells pass
            // through clsDigits.Convert like the on-screen summaries.
            if (grid.Rows.Count == 0) { AppMessageBox.Show(this, "چیزی برای خروجی نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            using (var save = new SaveFileDialog { Filter = "CSV (Excel)|*.csv", FileName = views[view].Text + ".csv" })
            {
                if (save.ShowDialog(this) != DialogResult.OK) return;
                Func<string, string> csv = value => "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";
                var builder = new StringBuilder();
                var columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
                builder.AppendLine(string.Join(",", columns.Select(c => csv(c.HeaderText.Replace(" ★", "")))));
                foreach (DataGridViewRow r in grid.Rows)
                    builder.AppendLine(string.Join(",", columns.Select(c => csv(clsDigits.Convert(Convert.ToString(r.Cells[c.Index].Value ?? ""))))));
                try
                {
                    // UTF8Encoding(true) writes a byte-order mark, so spreadsheet programs read
                    // the non-Latin text as UTF-8.
                    File.WriteAllText(save.FileName, builder.ToString(), new UTF8Encoding(true));
                    LetterKit.Say(lblMessage, "در «" + Path.GetFileName(save.FileName) + "» ذخیره شد.", true);
                }
                catch (Exception ex)
                { AppMessageBox.Show(this, "فایل ذخیره نشد:\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error); }
            }
        }

        /// <summary>
        /// F4 and F5 work from any control; Insert is left to text boxes and creates a course only
        /// when focus is elsewhere.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F4) { ShowPrintMenu(); return true; }
            if (keyData == Keys.F5) { Reload(); return true; }
            if (keyData == Keys.Insert && !(ActiveControl is TextBoxBase)) { NewCourse(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
