/*
 * Provides the editing window for a single training course. It has a header for number, start
 * date, title, teachers and status, a details panel, an optional panel of user-defined fields, and
 * three tab pages: participants, sessions with an attendance grid, and course stages. The `course`
 * object is the one model. Fill methods rebuild each grid from it by row index, and the edit
 * handlers write cell text back into it and set `dirty`. The shared `loading` flag is raised
 * whenever code fills controls, so change events neither mark the form dirty nor re-enter the edit
 * handlers. OnLoad loads lists and the stored course, ShowCourse paints everything, Save validates
 * through ReadHeader(true) and persists, and the IDraftForm members round-trip an unsaved course
 * through XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ObvaVo.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using Button = System.Windows.Forms.Button;
using BellaVan.Forms_Report;
using BellaVan.Letters;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan
{
    /// <summary>
    /// فرم دوره آموزشی: مشخصات دوره، شرکت‌کنندگان، جلسه‌ها و حضور و غیاب و مراحل آموزش.
    /// </summary>
    public class frmTrainingCourse : frmJaltelin, IDraftForm
    {
        /// <summary>
        /// Id of the course to open. Zero means a new course, and OnLoad only queries the database
        /// when this is above zero.
        /// </summary>
        readonly long openId;
        /// <summary>
        /// Requested starting tab (0 participants, 1 sessions, 2 stages). OnLoad clamps it to that
        /// range before use.
        /// </summary>
        readonly int startPage;
        /// <summary>
        /// The course being edited. OnLoad, NewCourse and LoadDraft replace it, and every grid
        /// handler indexes Members, Sessions or Stages by grid row, so grid rows must stay in the
        /// same order as these lists.
        /// </summary>
        BellaVan.Training.TrainingCourse course = new BellaVan.Training.TrainingCourse();
        /// <summary>
        /// `loading` silences Changed and the grid edit handlers while code writes into controls.
        /// `saved` turns true after a successful save so HasDraft stops reporting a draft. `dirty`
        /// drives the unsaved-changes prompts in NewCourse and OnFormClosing.
        /// </summary>
        bool loading, saved, dirty;
        DocHeader header;

        // ---- مشخصات
        TextBox txtNumber, txtTitle, txtHours, txtCapacity, txtPassScore, txtDescription;
        /// <summary>
        /// mskStart is created by NewDate with prefilled text and required marking. mskEnd starts
        /// empty and is marked optional.
        /// </summary>
        MaskedTextBox mskStart, mskEnd;
        ComboBox cmbTeacher, cmbStatus, cmbCategory, cmbLocation, cmbExecutor, cmbApprover;
        TeacherPicker teachers;
        CheckBox chkAllTeachers;
        /// <summary>
        /// `details` holds the secondary course fields in two rows. `customPanel` holds the
        /// user-defined field inputs and is hidden when no such field is active.
        /// </summary>
        FieldPanel details, customPanel;
        /// <summary>
        /// Pairs each active custom field with the control created for it. ShowCustom, ReadHeader
        /// and SaveDraft all walk this list, and its order decides which invalid field gets focus
        /// first.
        /// </summary>
        readonly List<KeyValuePair<ProductCustomField, Control>> customInputs
            = new List<KeyValuePair<ProductCustomField, Control>>();

        // ---- بستر تب‌ها: شرکت‌کنندگان / جلسه‌ها و حضور و غیاب / مراحل آموزش
        Panel pagesHost;
        /// <summary>
        /// Parallel lists: pages[i] is shown by tabs[i]. Index 0 is participants, 1 is sessions and
        /// attendance, 2 is stages, the same order as the Ctrl+1..3 shortcuts.
        /// </summary>
        readonly List<Panel> pages = new List<Panel>();
        readonly List<SegmentButton> tabs = new List<SegmentButton>();
        /// <summary>
        /// Index of the visible tab. It decides which members are offered for printing, whether
        /// Enter and Insert act on the participants grid, and whether changes also rebuild the
        /// attendance grid.
        /// </summary>
        int page;

        /// <summary>
        /// The attendance grid is rebuilt in FillAttendance with a row-number column, a name
        /// column, one column per session whose Tag is that session, and a sum column kept last.
        /// </summary>
        DataGridView grdSessions, grdAttendance;
        MaskedTextBox mskSession;
        TextBox txtFrom, txtTo, txtTopic;
        Label lblSessions, lblAttendance;
        FieldPanel sessionEditor;   // تاریخ جلسه | از ساعت | تا ساعت | موضوع
        DataGridView grdMembers, grdStages;
        Label lblMembers, lblStages, lblMessage;
        KitButton btnPrint, btnDelete;
        ContextMenuStrip printMenu;
        /// <summary>
        /// Keys of extra person columns shown in the participants grid and in attendance tooltips.
        /// NationalCode is always filtered out because a fixed column already shows it.
        /// </summary>
        List<string> memberColumns;
        /// <summary>
        /// Active persons loaded by LoadLists. They feed the teacher picker and are used to resolve
        /// a teacher id stored in an older draft format.
        /// </summary>
        List<LetterDb.PersonRow> personRows;

        /// <summary>
        /// Opens an empty new course on the participants tab.
        /// </summary>
        public frmTrainingCourse() : this(0, 0) { }

        /// <summary>startPage: 0 شرکت‌کنندگان، 1 جلسه‌ها و حضور و غیاب، 2 مراحل.</summary>
        public frmTrainingCourse(long id, int startPage)
        {
            openId = id;
            this.startPage = startPage;
            ModernFields = false;
            KeyPreview = true;
            Text = "دوره آموزشی";
            // Size is capped by the primary screen's working area. For example, on a 1366×768
            // working area the client size becomes min(1440, 1346) × min(900, 728) = 1346 × 728.
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1440, wa.Width - 20), Math.Min(900, wa.Height - 40));
            MinimumSize = new Size(Math.Min(1150, wa.Width - 20), Math.Min(680, wa.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            // Only controls and event wiring are created here. Lists and course data are read
            // later, in OnLoad.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Builds every control, grid column, toolbar and footer action. Most header and detail
        /// fields route their text or selection changes to Changed, which marks the form dirty only
        /// when `loading` is false.
        /// </summary>
        void BuildLayout()
        {
            Color accent = BellaVan.Training.TrainingKit.Accent;

            txtNumber = new TextBox { Name = "txtNumber", ReadOnly = true, TabStop = false, TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            mskStart = NewDate("mskStart");
            txtTitle = new TextBox { Name = "txtTitle", RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            cmbTeacher = new ComboBox { Name = "cmbTeacher", RightToLeft = RightToLeft.Yes };
            // The teacher picker is bound to the combo and calls Changed when its selection
            // changes. ReadHeader later copies its Selected list into course.Teachers.
            teachers = TeacherPicker.Attach(cmbTeacher, Changed);
            chkAllTeachers = new CheckBox { Name = "chkAllTeachers", Text = "نمایش اسامی همه اساتید", Checked = true, AutoSize = false, RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent };
            chkAllTeachers.CheckedChanged += delegate { Changed(); };
            cmbStatus = LetterKit.Combo("cmbStatus");
            // Each status item stores the enum value as its Id. StatusOf casts it back and falls
            // back to Planned when nothing is selected.
            foreach (BellaVan.Training.CourseStatus s in Enum.GetValues(typeof(BellaVan.Training.CourseStatus)))
                cmbStatus.Items.Add(new LetterKit.Item { Id = (byte)s, Text = BellaVan.Training.TrainingKit.Name(s) });

            // Category, location, executor and approver combos are editable dropdowns, so their
            // Text can hold values not present in their item lists.
            cmbCategory = new ComboBox { Name = "cmbCategory", DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.Yes, MaxLength = 100,
                                         AutoCompleteMode = AutoCompleteMode.SuggestAppend, AutoCompleteSource = AutoCompleteSource.ListItems };
            cmbLocation = new ComboBox { Name = "cmbLocation", DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.Yes, MaxLength = 1000 };
            // گروه: یک‌انتخابی
            LocationPicker.AttachSingle(cmbCategory, "گروه تازه (Enter برای افزودن)");
            LocationPicker.Attach(cmbLocation);
            mskEnd = new MaskedTextBox { Name = "mskEnd", Masked = Mask.DateOnly, Text = "", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            clsDateInput.MarkOptional(mskEnd, DateRole.Operation);
            txtHours = LetterKit.NumberBox("txtHours", 7);
            txtCapacity = LetterKit.NumberBox("txtCapacity", 5);
            txtPassScore = LetterKit.NumberBox("txtPassScore", 6);
            txtDescription = new TextBox { Name = "txtDescription", RightToLeft = RightToLeft.Yes, MaxLength = 1000 };

            details = new FieldPanel { BackColor = Color.FromArgb(240, 253, 250) };
            details.Add(0, "گروه آموزشی", cmbCategory, 190);
            details.Add(0, "محل برگزاری (یک یا چند محل)", cmbLocation, 260);
            details.Add(0, "تاریخ پایان", mskEnd, 120);
            details.Add(0, "مدت کل (ساعت)", txtHours, 130);
            details.Add(0, "ظرفیت", txtCapacity, 80);
            details.Add(0, "حد نصاب نمره", txtPassScore, 100);
            details.Add(0, "توضیحات", txtDescription);
            // ردیف دوم: رده اجراکننده و تأییدکننده
            cmbExecutor = new ComboBox { Name = "cmbExecutor", DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.Yes, MaxLength = 500 };
            cmbApprover = new ComboBox { Name = "cmbApprover", DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.Yes, MaxLength = 500 };
            // چندگزینه‌ای: هر رده یک ردیف علامت‌خورده
            LocationPicker.AttachMulti(cmbExecutor, "رده تازه (Enter برای افزودن)");
            LocationPicker.AttachMulti(cmbApprover, "رده تازه (Enter برای افزودن)");
            details.Add(1, "رده اجرا کننده (یک یا چند رده)", cmbExecutor);
            details.Add(1, "رده تایید کننده (یک یا چند رده)", cmbApprover);
            cmbExecutor.TextChanged += delegate { Changed(); };
            cmbApprover.TextChanged += delegate { Changed(); };
            // Every typed field here, including the start date, reports to Changed. The teacher
            // checkbox and the executor and approver combos were wired individually above.
            foreach (Control c in new Control[] { txtTitle, cmbCategory, cmbLocation, mskEnd, txtHours, txtCapacity, txtPassScore, txtDescription, mskStart })
                c.TextChanged += delegate { Changed(); };
            cmbStatus.SelectedIndexChanged += delegate { Changed(); };
            // Capacity and hours also refresh the participant and session count labels. These
            // handlers run even while `loading` is set, so labels stay current during ShowCourse.
            txtCapacity.TextChanged += delegate { ShowMemberCount(); };
            txtHours.TextChanged += delegate { ShowSessionCount(); };

            // ---- بستر تب‌ها
            pagesHost = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack };
            // Pages are added in the same order as the tab titles below, which is what makes
            // tabs[i] show pages[i].
            pages.Add(BuildMembersPage(accent));
            pages.Add(BuildSessionsPage());
            pages.Add(BuildStagesPage());
            foreach (Panel pg in pages)
            {
                pg.Dock = DockStyle.Fill;
                // Every page starts hidden. SetPage makes exactly one visible.
                pg.Visible = false;
                pagesHost.Controls.Add(pg);
            }
            FlowLayoutPanel pageTabs = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 46,
                RightToLeft = RightToLeft.Yes,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Padding = new Padding(14, 9, 14, 0),
                BackColor = CheckFormKit.PageBack
            };
            foreach (string title in new[] { "شرکت‌کنندگان", "جلسه‌ها و حضور و غیاب", "مراحل آموزش" })
            {
                SegmentButton st = new SegmentButton(title) { Font = CheckFormKit.Bold(9F), Height = 34, Margin = new Padding(4, 0, 0, 0) };
                // Tab width is the measured title width plus 36 pixels of padding, so longer
                // titles get wider buttons.
                st.Width = TextRenderer.MeasureText(title, st.Font).Width + 36;
                // `index` is taken from tabs.Count before the add, giving 0, 1, 2 in turn. Each
                // click handler keeps its own copy.
                int index = tabs.Count;
                st.Click += delegate { SetPage(index); };
                tabs.Add(st);
                pageTabs.Controls.Add(st);
            }
            Label hint = new Label { AutoSize = true, Text = "Ctrl+1، Ctrl+2، Ctrl+3: رفتن به بخش‌ها", ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25F), Margin = new Padding(14, 10, 0, 0) };
            pageTabs.Controls.Add(hint);

            lblMessage = new Label { Font = CheckFormKit.Regular(9F), AutoEllipsis = true };
            // Each footer button is given a key hint and a handler. The hinted keys are actually
            // handled in ProcessCmdKey below.
            KitButton btnSave = LetterKit.Button("btnSaveJaltelin", "ذخیره", "F2", 59214, true, Color.White, 120, delegate { Save(); });
            KitButton btnSavePrint = LetterKit.Button("btnSavePrint", "ذخیره و چاپ", "F3", 59209, false, accent, 150, SaveAndPrint);
            btnPrint = LetterKit.Button("btnPrint", "چاپ", "F4", 59209, false, accent, 110, ShowPrintMenu);
            KitButton btnDesign = LetterKit.Button("btnPrintDesign", "طراحی چاپ‌ها", null, 59280, false, accent, 150, DesignPrints);
            KitButton btnFields = LetterKit.Button("btnCourseFields", "فیلدهای دوره", null, 59561, false, accent, 140, ManageCustomFields);
            KitButton btnNew = LetterKit.Button("btnNewJaltelin", "دوره تازه", null, 59152, false, CheckFormKit.Accent, 120, NewCourse);
            KitButton btnList = LetterKit.Button("btnTrainingList", "فهرست آموزش‌ها", "F8", 59645, false, CheckFormKit.Accent, 160, OpenList);
            btnDelete = LetterKit.Button("btnDeleteJaltelin", "حذف دوره", null, 59213, false, CheckFormKit.Danger, 120, DeleteCourse);
            KitButton btnExit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 59153, false, CheckFormKit.Danger, 100, Close);

            // A single-cell root table hosts the tab pages and fills whatever space the docked
            // header, tab strip, details and footer leave.
            TableLayoutPanel grid = CheckFormKit.Root(new float[1]);
            grid.Padding = new Padding(0);
            grid.Controls.Add(pagesHost, 0, 0);

            Controls.Add(grid);
            Controls.Add(pageTabs);
            Controls.Add(details);
            customPanel = new FieldPanel { BackColor = details.BackColor, Visible = false };
            Controls.Add(customPanel);
            // Gives customPanel the child index details had, so the custom-field panel sits next
            // to the details panel in the docking order.
            Controls.SetChildIndex(customPanel, Controls.GetChildIndex(details));

            Panel footer = CheckFormKit.Footer(lblMessage, btnSave, btnSavePrint, btnPrint, btnDesign, btnFields, btnNew, btnList, btnDelete, btnExit);
            Controls.Add(footer);
            header = new DocHeader("دوره آموزشی", "", BellaVan.Training.TrainingKit.Glyph(59326), accent);
            header.AddDocField("شماره دوره", txtNumber);
            header.AddDocField("تاریخ شروع", mskStart);
            header.AddField("عنوان دوره", txtTitle);
            header.AddField("استاد (یک یا چند نفر)", cmbTeacher, 280);
            header.AddField("", chkAllTeachers, 170);
            header.AddField("وضعیت", cmbStatus, 150);
            Button btnDefineName = new Button { Name = "btnDefinePerson", Text = "معرفی اشخاص" };
            btnDefineName.Click += delegate { OpenPersons(); };
            header.AddTool(btnDefineName, BellaVan.Training.TrainingKit.Glyph(59259));

            Controls.Add(header);
            // Run after the header is added, so the header's fields come first when tabbing.
            header.MakeFirstInTabOrder();
            printMenu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes };

            // Registers the footer buttons as document actions and adds them to the header.
            // Describe returns the explanatory text for each known button and null for any other.
            clsDocActions acts = clsDocActions.AttachFooter(this, footer, btnExit, btnSave, btnSavePrint, btnPrint, btnDesign, btnFields, btnNew, btnList, btnDelete);
            acts.AddTo(header);
            acts.Describe = delegate(Button b)
            {
                if (b == btnSave) return "مشخصات، شرکت‌کنندگان، حضور و غیاب و مراحل با هم ذخیره می‌شوند";
                if (b == btnSavePrint) return "ذخیره می‌شود و بلافاصله فرم چاپ (طرح، پیش‌نمایش و تعداد نسخه) باز می‌شود";
                if (b == btnPrint) return "فرم چاپ: گواهی، قالب‌های نامه، حضور و غیاب و برگه امضا با پیش‌نمایش";
                if (b == btnDesign) return "طرح هر چاپ را با طراح چاپی یا قالب نامه تغییر دهید (برای همه کاربران)";
                if (b == btnFields) return "فیلدهای دلخواه همین فرم (مثل کد مصوب)؛ در نامه‌ها و چاپ‌ها هم جای خالی می‌شوند";
                if (b == btnDelete) return "حذف از فهرست؛ از «لاگ سیستم» قابل بازگرداندن است";
                return null;
            };
        }

        /// <summary>کادر تاریخ شمسی.</summary>
        static MaskedTextBox NewDate(string name)
        {
            // Date boxes created here start with a two-character prefix already typed and are
            // marked as required operation dates. mskEnd, by contrast, is built separately and
            // marked optional.
            MaskedTextBox m = new MaskedTextBox { Name = name, Masked = Mask.DateOnly, Text = "13", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            clsDateInput.Mark(m, DateRole.Operation);
            return m;
        }

        // ---- تب شرکت‌کنندگان -------------------------------------------------

        Panel BuildMembersPage(Color accent)
        {
            // Builds the participants tab: an editable grid whose rows mirror course.Members, plus
            // a toolbar for adding, removing, setting status and numbering certificates.
            Panel page = new Panel { Padding = new Padding(14, 0, 14, 8), BackColor = CheckFormKit.PageBack };
            lblMembers = new Label();
            Panel card = CheckFormKit.Card("شرکت‌کنندگان", lblMembers, accent);
            card.Dock = DockStyle.Fill;
            lblMembers.Width = 460;

            grdMembers = CheckFormKit.Grid();
            grdMembers.Name = "grdMembers";
            grdMembers.ReadOnly = false;
            grdMembers.MultiSelect = true;
            grdMembers.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            // Cell edits are written back to the member only when editing ends. MemberEdited
            // decides per column what is stored.
            grdMembers.CellEndEdit += delegate(object s, DataGridViewCellEventArgs e) { MemberEdited(e.RowIndex, e.ColumnIndex); };
            // فهرست‌کشویی پس از انتخاب هم ذخیره شود
            grdMembers.CurrentCellDirtyStateChanged += delegate
            {
                // Only combo cells are committed at once. Text cells still commit when the edit
                // ends.
                if (grdMembers.IsCurrentCellDirty && grdMembers.CurrentCell is DataGridViewComboBoxCell)
                    grdMembers.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            // Grid data errors are swallowed, for example a status or quality value that is not
            // among the combo items, instead of raising an exception.
            grdMembers.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            // دوبار-کلیک روی یک فرد: چاپ همان فرد
            grdMembers.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e)
            {
                // Double-click prints only from read-only columns, so editable cells still open
                // their editor. Header clicks (row or column −1) are ignored.
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || !grdMembers.Columns[e.ColumnIndex].ReadOnly) return;
                PrintMember(e.RowIndex);
            };
            grdMembers.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // While a cell editor is open, Delete belongs to the editor and must not remove
                // members.
                if (grdMembers.IsCurrentCellInEditMode) return;
                if (e.KeyCode == Keys.Delete) { e.Handled = true; RemoveMembers(); }
            };
            grdMembers.CellFormatting += delegate(object s, DataGridViewCellFormattingEventArgs e)
            {
                // Rows are matched to members by index. Rows beyond course.Members, such as during
                // a rebuild, are left unformatted.
                if (e.RowIndex < 0 || e.RowIndex >= course.Members.Count) return;
                BellaVan.Training.TrainingMember m = course.Members[e.RowIndex];
                string col = grdMembers.Columns[e.ColumnIndex].Name;
                // Name and code turn red for members not linked to a stored person, and the code
                // also turns red when a non-empty national code fails validation.
                if (m.Person == null && (col == "clmName" || col == "clmCode")) e.CellStyle.ForeColor = CheckFormKit.Danger;
                if (col == "clmCode" && m.NationalCode.Length > 0 && !LetterDb.IsValidNationalCode(m.NationalCode))
                    e.CellStyle.ForeColor = CheckFormKit.Danger;
                // Passed shows in the success colour, Failed and Withdrawn in the danger colour,
                // and every other status in the normal ink colour.
                if (col == "clmStatus")
                    e.CellStyle.ForeColor = m.Status == BellaVan.Training.MemberStatus.Passed ? CheckFormKit.Success
                        : m.Status == BellaVan.Training.MemberStatus.Failed || m.Status == BellaVan.Training.MemberStatus.Withdrawn ? CheckFormKit.Danger : CheckFormKit.Ink;
            };

            ContextMenuStrip statusMenu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes };
            foreach (BellaVan.Training.MemberStatus s in Enum.GetValues(typeof(BellaVan.Training.MemberStatus)))
            {
                // Copied into `v` so each menu item's handler sets the status it was created for.
                BellaVan.Training.MemberStatus v = s;
                statusMenu.Items.Add(BellaVan.Training.TrainingKit.Name(s), null, delegate { SetStatus(v); });
            }
            // The button is created with an empty handler. The real click handler opens the status
            // menu at the button's lower corner, Point(Width, Height) in button coordinates.
            Button btnStatus = LetterKit.ToolButton("وضعیت انتخاب‌شده‌ها", 59151, accent, delegate { });
            btnStatus.Click += delegate { statusMenu.Show(btnStatus, new Point(btnStatus.Width, btnStatus.Height)); };

            Panel body = CheckFormKit.CardBody(card);
            body.Controls.Add(grdMembers);
            // Toolbar actions all work on course.Members, and each ends by rebuilding the grid
            // through FillMembers.
            body.Controls.Add(LetterKit.Toolbar(
                LetterKit.ToolButton("اشخاص (Insert)", 59158, accent, AddPersons),
                LetterKit.ToolButton("کد ملی / نام", 59604, accent, AddByList),
                LetterKit.ToolButton("همه کارمندان", 59259, accent, AddEmployees),
                LetterKit.ToolButton("ستون‌های اشخاص", 59561, accent, PickMemberColumns),
                btnStatus,
                LetterKit.ToolButton("شماره گواهی قبول‌شده‌ها", 60309, CheckFormKit.Success, NumberCertificates),
                LetterKit.ToolButton("حذف", 59213, CheckFormKit.Danger, RemoveMembers)));
            page.Controls.Add(card);
            return page;
        }

        Panel BuildStagesPage()
        {
            // Builds the stages tab: an editable grid of course.Stages with date, time, teacher
            // and done columns, plus toolbar actions to add, suggest, move and remove stages.
            Color accent = BellaVan.Training.TrainingKit.StageAccent;
            Panel page = new Panel { Padding = new Padding(14, 0, 14, 8), BackColor = CheckFormKit.PageBack };

            lblStages = new Label();
            Panel card = CheckFormKit.Card("مراحل آموزش", lblStages, accent);
            card.Dock = DockStyle.Fill;
            lblStages.Width = 420;

            grdStages = CheckFormKit.Grid();
            grdStages.Name = "grdStages";
            grdStages.ReadOnly = false;
            grdStages.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            // Column order here must match the value order in FillStages' Rows.Add call, since
            // rows are added positionally.
            CheckFormKit.AddColumn(grdStages, "clmRow", "ردیف", 50).ReadOnly = true;
            CheckFormKit.AddColumn(grdStages, "clmTitle", "مرحله", 200);
            DataGridViewComboBoxColumn cTeacher = new DataGridViewComboBoxColumn
            {
                Name = "clmTeacher",
                HeaderText = "استاد مرحله",
                Width = 150,
                FlatStyle = FlatStyle.Flat,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            grdStages.Columns.Add(cTeacher);
            // The teacher combo may hold a name missing from its items. The error is swallowed so
            // such rows still display.
            grdStages.DataError += delegate (object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            CheckFormKit.AddColumn(grdStages, "clmLocation", "محل آموزش", 120);
            CheckFormKit.AddColumn(grdStages, "clmPlanned", "تاریخ برنامه", 105);
            DataGridViewCheckBoxColumn cDone = new DataGridViewCheckBoxColumn { Name = "clmDone", HeaderText = "انجام شد", Width = 80, SortMode = DataGridViewColumnSortMode.NotSortable };
            grdStages.Columns.Add(cDone);
            CheckFormKit.AddColumn(grdStages, "clmDoneDate", "اجرا از تاریخ", 105);
            CheckFormKit.AddColumn(grdStages, "clmStartTime", "از ساعت", 70);
            CheckFormKit.AddColumn(grdStages, "clmEndDate", "تا تاریخ", 105);
            CheckFormKit.AddColumn(grdStages, "clmEndTime", "تا ساعت", 70);
            CheckFormKit.AddColumn(grdStages, "clmDays", "روز", 55);
            CheckFormKit.AddColumn(grdStages, "clmHours", "جمع ساعت", 80);
            CheckFormKit.AddColumn(grdStages, "clmDesc", "توضیحات", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // Checkbox and combo cells commit immediately, so CellValueChanged fires as soon as
            // the tick or teacher changes rather than when the cell is left.
            grdStages.CurrentCellDirtyStateChanged += delegate
            {
                if (grdStages.IsCurrentCellDirty && (grdStages.CurrentCell is DataGridViewCheckBoxCell || grdStages.CurrentCell is DataGridViewComboBoxCell))
                    grdStages.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            // Done and teacher columns are processed on value change. Every other column is
            // processed on end of edit (the next handler), so each column reaches StageEdited
            // through exactly one path.
            grdStages.CellValueChanged += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (!loading && e.RowIndex >= 0 && (grdStages.Columns[e.ColumnIndex].Name == "clmDone" || grdStages.Columns[e.ColumnIndex].Name == "clmTeacher"))
                    StageEdited(e.RowIndex, e.ColumnIndex);
            };
            grdStages.CellEndEdit += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (grdStages.Columns[e.ColumnIndex].Name != "clmDone" && grdStages.Columns[e.ColumnIndex].Name != "clmTeacher")
                    StageEdited(e.RowIndex, e.ColumnIndex);
            };
            grdStages.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (grdStages.IsCurrentCellInEditMode) return;
                if (e.KeyCode == Keys.Delete) { e.Handled = true; RemoveStage(); }
            };
            grdStages.CellFormatting += delegate(object s, DataGridViewCellFormattingEventArgs e)
            {
                // A completed stage shows its title in the success colour.
                if (e.RowIndex >= 0 && e.RowIndex < course.Stages.Count && course.Stages[e.RowIndex].Done && grdStages.Columns[e.ColumnIndex].Name == "clmTitle")
                    e.CellStyle.ForeColor = CheckFormKit.Success;
            };

            Panel body = CheckFormKit.CardBody(card);
            body.Controls.Add(grdStages);
            body.Controls.Add(LetterKit.Toolbar(
                LetterKit.ToolButton("مرحله تازه", 59152, accent, AddStage),
                LetterKit.ToolButton("مراحل پیشنهادی", 59645, accent, AddDefaultStages),
                LetterKit.ToolButton("بالا", 59150, accent, delegate { MoveStage(-1); }),
                LetterKit.ToolButton("پایین", 59149, accent, delegate { MoveStage(1); }),
                LetterKit.ToolButton("حذف", 59213, CheckFormKit.Danger, RemoveStage),
                new Label { AutoSize = true, Text = "تیک «انجام شد» تاریخ امروز را می‌گذارد؛ روز و جمع ساعت خودکارند و با نوشتن دستی عوض می‌شوند (خالی = خودکار)", ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25F), Margin = new Padding(10, 9, 0, 0) }));
            page.Controls.Add(card);
            return page;
        }

        /// <summary>
        /// Shows pages[index] and highlights its tab. The attendance grid is rebuilt only when its
        /// tab is shown, because it is recreated from scratch each time.
        /// </summary>
        void SetPage(int index)
        {
            page = index;
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Visible = i == index;
                tabs[i].Selected = i == index;
            }
            if (index == 1) FillAttendance();
        }

        /// <summary>
        /// Loads with `loading` raised, so list filling and custom input creation cannot mark the
        /// form dirty. On a database error, the message is shown and the form continues with the
        /// empty course it already holds.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Details are arranged before any data is written into them.
            details.Arrange();
            loading = true;
            try
            {
                BellaVan.Training.TrainingDb.Ensure();
                LoadLists();
                BuildCustomInputs();
                if (openId > 0)
                {
                    BellaVan.Training.TrainingCourse loaded = BellaVan.Training.TrainingDb.Course(openId);
                    // A missing course shows a message and queues Close with BeginInvoke, so the
                    // form closes after the load event finishes. The return still runs the finally
                    // block but skips ShowCourse.
                    if (loaded == null)
                    {
                        AppMessageBox.Show(this, "این دوره پیدا نشد (شاید حذف شده باشد).", Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        BeginInvoke(new Action(Close));
                        return;
                    }
                    course = loaded;
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "باز کردن دوره آموزشی");
                AppMessageBox.Show(this, "اطلاعات آموزش خوانده نشد:\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                loading = false;
            }
            ShowCourse();
            // Clamps the start tab, so 5 becomes 2 and −1 becomes 0.
            SetPage(Math.Max(0, Math.Min(2, startPage)));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus goes to the first header field, and for a new course moves on to the title
            // with its text selected.
            DocHeader.FocusFirst(this, mskStart);
            if (course.Id == 0) { txtTitle.Focus(); txtTitle.SelectAll(); }
        }

        /// <summary>
        /// Reloads persons, teacher choices, combo item lists and saved member columns. A failing
        /// person query leaves an empty list, so the teacher picker still works.
        /// </summary>
        void LoadLists()
        {
            try
            {
                personRows = LetterDb.Persons().Where(p => p.Active).ToList();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فهرست اشخاص برای استاد دوره");
                personRows = new List<LetterDb.PersonRow>();
            }
            teachers.SetPersons(personRows);

            // Current texts are kept and written back after the item lists are rebuilt. This way
            // reloading (for example after OpenPersons) keeps what the user typed.
            string cat = cmbCategory.Text, loc = cmbLocation.Text, exec = cmbExecutor.Text, appr = cmbApprover.Text;
            cmbExecutor.Items.Clear();
            cmbApprover.Items.Clear();
            cmbCategory.Items.Clear();
            cmbLocation.Items.Clear();
            try
            {
                cmbCategory.Items.AddRange(BellaVan.Training.TrainingDb.Categories().Cast<object>().ToArray());
                cmbLocation.Items.AddRange(BellaVan.Training.TrainingDb.Locations().Cast<object>().ToArray());
                // Executor and approver share one ranks array, so both offer the same choices.
                object[] ranks = BellaVan.Training.TrainingDb.Ranks().Cast<object>().ToArray();
                cmbExecutor.Items.AddRange(ranks);
                cmbApprover.Items.AddRange(ranks);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "گروه‌ها و محل‌های آموزش");
            }
            cmbCategory.Text = cat;
            cmbLocation.Text = loc;
            cmbExecutor.Text = exec;
            cmbApprover.Text = appr;
            // The saved column choice defaults to personal code and mobile, and NationalCode is
            // removed as in PickMemberColumns.
            memberColumns = BellaVan.Training.TrainingKit.SavedColumns("members", new[] { "PersonalCode", "Mobile" }).Where(k => k != "NationalCode").ToList();
        }

        /// <summary>
        /// Writes every field of `course` into the controls under `loading`, switches the header
        /// between new and edit mode, rebuilds all grids, and clears `dirty`.
        /// </summary>
        void ShowCourse()
        {
            loading = true;
            try
            {
                long number = course.Number;
                // An unsaved course shows the next number from PeekNumber, or 1 if that fails.
                // Only display is affected; the field is read-only.
                if (number == 0)
                {
                    try { number = BellaVan.Training.TrainingDb.PeekNumber(); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "شماره دوره بعدی"); number = 1; }
                }
                txtNumber.Text = clsDigits.Convert(number.ToString(NumberFormatInfo.InvariantInfo));
                // Today's date is used only for a truly fresh course: no id, not opened by id, and
                // no title. Every other case shows the course's own start date.
                if (course.Id == 0 && openId == 0 && course.Title.Length == 0) clsDateInput.SetDate(mskStart, clsDateInput.Today);
                else clsDateInput.SetDate(mskStart, course.Start);
                txtTitle.Text = course.Title;
                teachers.SetSelected(course.Teachers);
                chkAllTeachers.Checked = course.ShowAllTeachers;
                LetterKit.Select(cmbStatus, (byte)course.Status);
                cmbCategory.Text = course.Category;
                cmbLocation.Text = course.Location;
                cmbExecutor.Text = course.ExecutorRank ?? "";
                cmbApprover.Text = course.ApproverRank ?? "";
                if (course.End.HasValue) clsDateInput.SetDate(mskEnd, course.End.Value);
                else mskEnd.Text = "";
                // Zero hours or capacity and a missing pass score show as blank. ReadHeader turns
                // blank back into 0 or null, so the values round-trip.
                txtHours.Text = course.Hours > 0 ? LetterKit.Text(course.Hours) : "";
                txtCapacity.Text = course.Capacity > 0 ? course.Capacity.ToString(NumberFormatInfo.InvariantInfo) : "";
                txtPassScore.Text = course.PassScore.HasValue ? LetterKit.Text(course.PassScore.Value) : "";
                txtDescription.Text = course.Description;
                ShowCustom();
            }
            finally
            {
                loading = false;
            }
            btnDelete.Visible = course.Id > 0;
            header.Title = course.Id > 0 ? "اصلاح دوره آموزشی" : "دوره آموزشی تازه";
            header.Accent = course.Id > 0 ? LetterKit.EditAccent : BellaVan.Training.TrainingKit.Accent;
            // Columns are rebuilt before FillMembers because the column set depends on
            // memberColumns.
            BuildMemberColumns();
            FillMembers();
            FillSessions();
            FillStages();
            ShowSubtitle();
            // Cleared last, since the controls now match the course as loaded.
            dirty = false;
        }

        /// <summary>
        /// Builds the header subtitle. Status appears only for saved courses, then member and
        /// session counts, then stage progress when stages exist, for example "5 نفر • 3 جلسه".
        /// </summary>
        void ShowSubtitle()
        {
            List<string> parts = new List<string>();
            if (course.Id > 0) parts.Add(BellaVan.Training.TrainingKit.Name(StatusOf()));
            parts.Add(course.Members.Count.ToString() + " نفر");
            parts.Add(course.Sessions.Count.ToString() + " جلسه");
            if (course.Stages.Count > 0) parts.Add("مراحل " + course.Progress);
            header.Subtitle = clsDigits.Convert(string.Join("   •   ", parts));
        }

        /// <summary>
        /// Reads the status from the combo rather than from `course`, so unsaved status changes
        /// count immediately.
        /// </summary>
        BellaVan.Training.CourseStatus StatusOf()
        {
            long id = LetterKit.SelectedId(cmbStatus);
            return id != 0 ? (BellaVan.Training.CourseStatus)(byte)id : BellaVan.Training.CourseStatus.Planned;
        }

        /// <summary>
        /// Marks unsaved changes only for user edits. Programmatic fills run with `loading` raised.
        /// </summary>
        void Changed()
        {
            if (loading) return;
            dirty = true;
        }

        List<BellaVan.Training.PersonColumn> MemberPersonColumns()
        {
            return BellaVan.Training.TrainingKit.Columns(memberColumns);
        }

        /// <summary>
        /// Recreates the participants grid columns in a fixed order: row, name (frozen), code, one
        /// "p_"+key column per chosen person field, status combo, score, quality combo, certificate
        /// number, certificate date, attendance (read-only), description. FillMembers adds values
        /// in exactly this order.
        /// </summary>
        void BuildMemberColumns()
        {
            grdMembers.SuspendLayout();
            // Rows are cleared before columns so no stale row outlives the column set it was built
            // for.
            grdMembers.Rows.Clear();
            grdMembers.Columns.Clear();
            CheckFormKit.AddColumn(grdMembers, "clmRow", "ردیف", 46).ReadOnly = true;
            DataGridViewTextBoxColumn name = CheckFormKit.AddColumn(grdMembers, "clmName", "نام", 200);
            name.ReadOnly = true;
            name.DefaultCellStyle.Font = CheckFormKit.Bold(8.75F);
            name.Frozen = true;
            CheckFormKit.AddColumn(grdMembers, "clmCode", "کد ملی", 110).ReadOnly = true;
            foreach (BellaVan.Training.PersonColumn c in MemberPersonColumns())
                CheckFormKit.AddColumn(grdMembers, "p_" + c.Key, c.Caption + (c.IsCustom ? " ★" : ""), c.Key == "Address" ? 220 : 115).ReadOnly = true;
            DataGridViewComboBoxColumn status = new DataGridViewComboBoxColumn
            {
                Name = "clmStatus",
                HeaderText = "وضعیت",
                Width = 120,
                FlatStyle = FlatStyle.Flat,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            foreach (BellaVan.Training.MemberStatus s in Enum.GetValues(typeof(BellaVan.Training.MemberStatus)))
                status.Items.Add(BellaVan.Training.TrainingKit.Name(s));
            grdMembers.Columns.Add(status);
            CheckFormKit.AddColumn(grdMembers, "clmScore", "نمره", 70);
            DataGridViewComboBoxColumn quality = new DataGridViewComboBoxColumn
            {
                Name = "clmQuality",
                HeaderText = "کیفیت",
                Width = 90,
                FlatStyle = FlatStyle.Flat,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // A blank first item lets a member have no quality value.
            quality.Items.Add("");
            foreach (string q in BellaVan.Training.TrainingKit.Qualities) quality.Items.Add(q);
            grdMembers.Columns.Add(quality);
            CheckFormKit.AddColumn(grdMembers, "clmCert", "شماره گواهی", 110);
            CheckFormKit.AddColumn(grdMembers, "clmCertDate", "تاریخ گواهی", 105);
            CheckFormKit.AddColumn(grdMembers, "clmPercent", "حضور", 90).ReadOnly = true;
            CheckFormKit.AddColumn(grdMembers, "clmDesc", "توضیحات", 200).MinimumWidth = 120;
            // Read-only columns get a light grey background so editable ones stand out.
            foreach (DataGridViewColumn c in grdMembers.Columns)
                if (c.ReadOnly) c.DefaultCellStyle.BackColor = Color.FromArgb(250, 250, 250);
            grdMembers.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds participant rows from course.Members, restoring the current cell afterwards.
        /// Rows are added under `loading`, so MemberEdited ignores them.
        /// </summary>
        void FillMembers()
        {
            int row = grdMembers.CurrentCell == null ? 0 : grdMembers.CurrentCell.RowIndex;
            int col = grdMembers.CurrentCell == null ? 1 : grdMembers.CurrentCell.ColumnIndex;
            List<BellaVan.Training.PersonColumn> cols = MemberPersonColumns();
            // Held sessions are computed once and reused for every member's attendance sum.
            HashSet<Guid> held = course.HeldSessions();
            grdMembers.SuspendLayout();
            loading = true;
            try
            {
                grdMembers.Rows.Clear();
                for (int i = 0; i < course.Members.Count; i++)
                {
                    BellaVan.Training.TrainingMember m = course.Members[i];
                    // Stores the 1-based display row on the member.
                    m.Row = i + 1;
                    BellaVan.Training.AttendanceSum g = course.Sum(m, held);
                    List<object> rowPer = new List<object> { (i + 1).ToString(NumberFormatInfo.InvariantInfo), m.Name, m.NationalCode };
                    rowPer.AddRange(from c in cols select (object)BellaVan.Training.TrainingKit.Value(m, c));
                    rowPer.Add(BellaVan.Training.TrainingKit.Name(m.Status));
                    rowPer.Add(m.Score.HasValue ? LetterKit.Text(m.Score.Value) : "");
                    rowPer.Add(m.Quality ?? "");
                    rowPer.Add(m.CertificateNo);
                    rowPer.Add(m.CertificateDate.HasValue ? clsDateInput.ToText(m.CertificateDate.Value) : "");
                    // Attendance text is empty until a session is held. For example, Percent 75,
                    // Attended 3 and Held 4 give "75٪ (3/4)".
                    rowPer.Add(g.Held > 0 ? g.Percent.ToString(NumberFormatInfo.InvariantInfo) + "٪ (" + g.Attended.ToString() + "/" + g.Held.ToString() + ")" : "");
                    rowPer.Add(m.Description);
                    grdMembers.Rows.Add(rowPer.ToArray());
                }
            }
            finally
            {
                loading = false;
                grdMembers.ResumeLayout();
            }
            if (grdMembers.Rows.Count > 0)
            {
                // Clamps the old position to the new grid, so row 10 in an 8-row grid becomes row
                // 7. A hidden target cell is skipped.
                int r = Math.Min(row, grdMembers.Rows.Count - 1);
                int cc = Math.Min(col, grdMembers.Columns.Count - 1);
                if (grdMembers.Rows[r].Cells[cc].Visible) grdMembers.CurrentCell = grdMembers.Rows[r].Cells[cc];
            }
            ShowMemberCount();
        }

        /// <summary>
        /// Shows the member count, capacity, number passed and number unlinked. Exceeding a
        /// positive capacity turns the label red, for example 12 members with capacity 10. An
        /// unparsable or blank capacity counts as 0 and shows no limit.
        /// </summary>
        void ShowMemberCount()
        {
            int cap;
            int.TryParse(LetterKit.Latin(txtCapacity.Text), out cap);
            int unlinked = course.Members.Count(m => m.Person == null);
            string text = course.Members.Count.ToString("#,0") + " نفر";
            if (cap > 0) text += " از ظرفیت " + cap.ToString();
            text += "   •   قبول " + course.Members.Count(m => m.Status == BellaVan.Training.MemberStatus.Passed).ToString();
            if (unlinked > 0) text += "   •   " + unlinked.ToString() + " نفر تعریف نشده (قرمز)";
            lblMembers.Text = clsDigits.Convert(text);
            lblMembers.ForeColor = cap > 0 && course.Members.Count > cap ? CheckFormKit.Danger : CheckFormKit.Muted;
            ShowSubtitle();
        }

        /// <summary>
        /// Copies one edited participant cell into its member by column name. Columns not handled,
        /// such as read-only person data, return without marking the form dirty.
        /// </summary>
        void MemberEdited(int row, int col)
        {
            if (loading || row < 0 || row >= course.Members.Count) return;
            BellaVan.Training.TrainingMember m = course.Members[row];
            DataGridViewCell cell = grdMembers.Rows[row].Cells[col];
            string value = Convert.ToString(cell.Value ?? "").Trim();
            switch (grdMembers.Columns[col].Name)
            {
                // The row is invalidated so CellFormatting recolours the status cell.
                case "clmStatus": m.Status = BellaVan.Training.TrainingKit.MemberStatusOf(value); grdMembers.InvalidateRow(row); ShowMemberCount(); break;
                case "clmScore":
                    decimal sc, pass;
                    // A blank score clears it. Numbers outside 0..10000 or non-numbers show a
                    // message and keep the previous score.
                    if (value.Length == 0) m.Score = null;
                    else if (BellaVan.Training.TrainingKit.TryDecimal(value, out sc) && sc >= 0 && sc <= 10000)
                    {
                        m.Score = sc;
                        // حد نصاب دوره: قبول یا مردود
                        if (BellaVan.Training.TrainingKit.TryDecimal(txtPassScore.Text, out pass) && pass > 0
                            && (m.Status == BellaVan.Training.MemberStatus.Registered || m.Status == BellaVan.Training.MemberStatus.Studying))
                        {
                            m.Status = sc >= pass ? BellaVan.Training.MemberStatus.Passed : BellaVan.Training.MemberStatus.Failed;
                            grdMembers.Rows[row].Cells["clmStatus"].Value = BellaVan.Training.TrainingKit.Name(m.Status);
                            ShowMemberCount();
                        }
                    }
                    else LetterKit.Say(lblMessage, "نمره «" + value + "» عدد نیست.", false);
                    // The normalized score text is written back with `loading` raised, so rejected
                    // input is replaced by the stored value.
                    loading = true;
                    cell.Value = m.Score.HasValue ? LetterKit.Text(m.Score.Value) : "";
                    loading = false;
                    break;
                // Quality is kept only if it is one of the listed qualities; anything else becomes
                // empty.
                case "clmQuality": m.Quality = BellaVan.Training.TrainingKit.Qualities.Contains(value) ? value : ""; break;
                case "clmCert": m.CertificateNo = BellaVan.Training.TrainingDb.Cut(value, 50); break;
                case "clmCertDate":
                    DateTime? d = BellaVan.Training.TrainingKit.ParseDate(value);
                    // An unparsable certificate date shows a message and keeps the old date. A
                    // blank entry clears it. The cell then shows the stored value either way.
                    if (value.Length > 0 && !d.HasValue) LetterKit.Say(lblMessage, "تاریخ گواهی «" + value + "» درست نیست (مثلاً ۱۴۰۵/۰۶/۳۱).", false);
                    else m.CertificateDate = d;
                    loading = true;
                    cell.Value = m.CertificateDate.HasValue ? clsDateInput.ToText(m.CertificateDate.Value) : "";
                    loading = false;
                    break;
                case "clmDesc": m.Description = BellaVan.Training.TrainingDb.Cut(value, 500); break;
                default: return;
            }
            dirty = true;
        }

        /// <summary>افزودن به فهرست شرکت‌کنندگان: یک نفر تکراری (کد ملی یا ردیف حسابداری) دوباره اضافه نمی‌شود.</summary>
        void AddMembers(IEnumerable<Recipient> list)
        {
            // Materialized once, because the list is read twice: for the person lookup and for the
            // add loop.
            List<Recipient> people = list.ToList();
            Dictionary<long, BellaVan.Training.TrainingPerson> known;
            // Looks up stored person details for all incoming ids at once. On failure the lookup
            // is empty and new members stay unlinked (shown in red).
            try { known = BellaVan.Training.TrainingDb.Persons(people.Select(r => r.CustomerId)); }
            catch (Exception ex) { clsErrorLog.Write(ex, "مشخصات شرکت‌کنندگان"); known = new Dictionary<long, BellaVan.Training.TrainingPerson>(); }
            // Duplicates are caught by customer id (ignoring 0) or by normalized national code.
            // Both sets also grow during the loop, so a person listed twice in the incoming list
            // is added once and counted once as repeated.
            HashSet<long> ids = new HashSet<long>(course.Members.Where(m => m.CustomerId != 0).Select(m => m.CustomerId));
            HashSet<string> codes = new HashSet<string>(course.Members.Select(m => LetterDb.NormalizeCode(m.NationalCode)).Where(c => c.Length > 0));
            int added = 0, repeated = 0;
            foreach (Recipient p in people)
            {
                string code = LetterDb.NormalizeCode(p.NationalCode);
                if ((p.CustomerId != 0 && ids.Contains(p.CustomerId)) || (code.Length > 0 && codes.Contains(code))) { repeated++; continue; }
                if (p.CustomerId != 0) ids.Add(p.CustomerId);
                if (code.Length > 0) codes.Add(code);
                BellaVan.Training.TrainingPerson info;
                course.Members.Add(new BellaVan.Training.TrainingMember
                {
                    CustomerId = p.CustomerId,
                    Name = p.Name.Length > 0 ? p.Name : "(تعریف نشده)",
                    NationalCode = code.Length > 0 ? code : p.NationalCode,
                    Person = p.CustomerId != 0 && known.TryGetValue(p.CustomerId, out info) ? info : null,
                    Status = StatusOf() == BellaVan.Training.CourseStatus.Running ? BellaVan.Training.MemberStatus.Studying : BellaVan.Training.MemberStatus.Registered
                });
                added++;
            }
            if (added > 0) dirty = true;
            FillMembers();
            if (page == 1) FillAttendance();
            // The message reports added and repeated counts, and LetterKit.Say gets success only
            // when someone was actually added.
            LetterKit.Say(lblMessage, added.ToString() + " نفر اضافه شد" + (repeated > 0 ? "، " + repeated.ToString() + " نفر تکراری بود" : "") + ".", added > 0);
        }

        void AddPersons()
        {
            // The picker is given the ids already in the course. Its picks are added only when it
            // closes with OK.
            using (frmLetterPersons picker = new frmLetterPersons(course.Members.Where(m => m.CustomerId != 0).Select(m => m.CustomerId)))
            {
                picker.Text = "انتخاب شرکت‌کنندگان";
                if (picker.ShowDialog(this) == DialogResult.OK) AddMembers(picker.Picked.Select(Recipient.From));
            }
        }

        void AddByList()
        {
            using (frmLetterCodeList list = new frmLetterCodeList(true))
            {
                list.Text = "شرکت‌کنندگان با کد ملی یا نام";
                if (list.ShowDialog(this) == DialogResult.OK) AddMembers(list.Result);
            }
        }

        void AddEmployees()
        {
            // Adds every active person flagged as an employee. A failure is logged and nothing is
            // added.
            try { AddMembers(LetterDb.Persons().Where(p => p.IsEmployee == 1 && p.Active).Select(Recipient.From).ToList()); }
            catch (Exception ex) { clsErrorLog.Write(ex, "فهرست کارمندان"); }
        }

        /// <summary>
        /// Collects the rows of all selected cells plus the current cell's row, removes duplicates
        /// and out-of-range rows, and returns their members in row order. For example, selected
        /// cells in rows 3, 3 and 1 with the current cell in row 5 give members 1, 3 and 5.
        /// </summary>
        List<BellaVan.Training.TrainingMember> SelectedMembers()
        {
            return grdMembers.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex)
                .Concat(grdMembers.CurrentCell != null ? new[] { grdMembers.CurrentCell.RowIndex } : new int[0])
                .Distinct()
                .Where(i => i >= 0 && i < course.Members.Count)
                .OrderBy(i => i)
                .Select(i => course.Members[i])
                .ToList();
        }

        void RemoveMembers()
        {
            List<BellaVan.Training.TrainingMember> selected = SelectedMembers();
            if (selected.Count == 0) return;
            // When any chosen member has a non-empty attendance mark, a score or a certificate
            // number, the confirmation warns that these will be lost as well.
            bool loaded = selected.Any(m => m.Attendance.Values.Any(v => (byte)v != 0) || m.Score.HasValue || m.CertificateNo.Length > 0);
            if (AppMessageBox.Show(this, clsDigits.Convert(selected.Count == 1 ? "«" + selected[0].Name + "» از دوره برداشته شود؟" : selected.Count.ToString() + " نفر از دوره برداشته شوند؟")
                + (loaded ? "\n\nحضور و غیاب، نمره و گواهی آن‌ها هم پاک می‌شود." : ""), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            // Removing a member drops its attendance dictionary with it, so no per-session cleanup
            // is needed.
            foreach (BellaVan.Training.TrainingMember m in selected) course.Members.Remove(m);
            dirty = true;
            FillMembers();
        }

        void SetStatus(BellaVan.Training.MemberStatus status)
        {
            List<BellaVan.Training.TrainingMember> selected = SelectedMembers();
            // Applies the status to every selected member without checking scores. The form is
            // marked dirty only when something was selected.
            foreach (BellaVan.Training.TrainingMember m in selected) m.Status = status;
            if (selected.Count > 0) dirty = true;
            FillMembers();
        }

        /// <summary>به قبول‌شده‌هایی که شماره گواهی ندارند شماره پشت‌سرهم می‌دهد.</summary>
        void NumberCertificates()
        {
            List<BellaVan.Training.TrainingMember> pending = course.Members.Where(m => m.Status == BellaVan.Training.MemberStatus.Passed && m.CertificateNo.Length == 0).ToList();
            if (pending.Count == 0) { LetterKit.Say(lblMessage, "قبول‌شده‌ای بدون شماره گواهی نیست؛ اول وضعیت نفرات را «قبول» کنید.", false); return; }
            // Certificate numbers are "course number-sequence". The prefix is the course number as
            // shown in the header.
            string prefix = LetterKit.Latin(txtNumber.Text);
            // Continues after the highest numeric suffix already using this prefix. With prefix 45
            // and existing "45-3" and "45-7", the next is 8; with none it is 1. Suffixes that are
            // not numbers count as 0.
            int next = course.Members.Select(m => m.CertificateNo).Where(c => c.StartsWith(prefix + "-", StringComparison.Ordinal)).Select(c => { int n; return int.TryParse(c.Substring(prefix.Length + 1), out n) ? n : 0; }).DefaultIfEmpty(0).Max() + 1;
            // The issue date is the course end date if it parses, otherwise today. It fills only
            // empty certificate dates.
            DateTime issued = CheckReports.ParseDate(mskEnd.Text) ?? clsDateInput.Today;
            foreach (BellaVan.Training.TrainingMember m in pending)
            {
                m.CertificateNo = prefix + "-" + next++;
                if (!m.CertificateDate.HasValue) m.CertificateDate = issued;
            }
            dirty = true;
            FillMembers();
            LetterKit.Say(lblMessage, pending.Count.ToString() + " شماره گواهی داده شد.", true);
        }

        void PickMemberColumns()
        {
            // A null result means the picker was cancelled. Otherwise the choice is saved and both
            // grids are rebuilt.
            List<string> picked = BellaVan.Training.TrainingKit.PickColumns(this, "ستون‌های جدول شرکت‌کنندگان و چاپ‌ها", memberColumns);
            if (picked == null) return;
            memberColumns = picked.Where(k => k != "NationalCode").ToList();
            BellaVan.Training.TrainingKit.SaveColumns("members", memberColumns);
            BuildMemberColumns();
            FillMembers();
            if (page == 1) FillAttendance();
        }

        // ---- مراحل آموزش ------------------------------------------------------

        void FillStages()
        {
            loading = true;
            try
            {
                grdStages.Rows.Clear();
                DataGridViewComboBoxColumn teacherColumn = (DataGridViewComboBoxColumn)grdStages.Columns["clmTeacher"];
                teacherColumn.Items.Clear();
                teacherColumn.Items.Add("");
                // Teacher choices are a blank, the course's selected teachers, and any teacher
                // name already stored on a stage. A stage keeps its name even when that person is
                // no longer a course teacher.
                foreach (string name in teachers.Selected.Select(t => t.Name).Concat(course.Stages.Select(s => s.TeacherName)).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct())
                    teacherColumn.Items.Add(name);
                for (int i = 0; i < course.Stages.Count; i++)
                {
                    BellaVan.Training.TrainingStage s = course.Stages[i];
                    grdStages.Rows.Add((i + 1).ToString(NumberFormatInfo.InvariantInfo), s.Title, s.TeacherName ?? "", s.Location ?? "",
                        s.Planned.HasValue ? clsDateInput.ToText(s.Planned.Value) : "", s.Done, s.DoneDate.HasValue ? clsDateInput.ToText(s.DoneDate.Value) : "",
                        clsDigits.Convert(s.StartTime ?? ""), s.EndDate.HasValue ? clsDateInput.ToText(s.EndDate.Value) : "", clsDigits.Convert(s.EndTime ?? ""),
                        s.Days.HasValue ? clsDigits.Convert(s.Days.Value.ToString(NumberFormatInfo.InvariantInfo)) : "",
                        s.Hours.HasValue ? clsDigits.Convert(LetterKit.Text(s.Hours.Value)) : "", s.Description);
                    // Days or hours typed by hand show in the accent colour, so they can be told
                    // apart from computed values.
                    if (s.DaysManual.HasValue) grdStages.Rows[i].Cells["clmDays"].Style.ForeColor = CheckFormKit.Accent;
                    if (s.HoursManual.HasValue) grdStages.Rows[i].Cells["clmHours"].Style.ForeColor = CheckFormKit.Accent;
                }
            }
            finally
            {
                loading = false;
            }
            // Totals use each stage's Days and Hours values, as shown in the grid. For example, 2
            // of 5 stages done with 6 days and 18 hours appear in one line.
            int done = course.Stages.Count(s => s.Done);
            int days = course.Stages.Sum(s => s.Days ?? 0);
            decimal hours = course.Stages.Sum(s => s.Hours ?? 0);
            lblStages.Text = course.Stages.Count == 0
                ? "هنوز مرحله‌ای تعریف نشده"
                : clsDigits.Convert(done.ToString() + " از " + course.Stages.Count.ToString() + " مرحله انجام شده" + (days > 0 || hours > 0 ? "   •   جمع " + days.ToString() + " روز، " + LetterKit.Text(hours) + " ساعت" : "")
                    + (course.Stages.Any(s => !s.Done && s.Planned.HasValue && s.Planned.Value.Date < clsDateInput.Today.Date) ? "   •   مرحله عقب‌افتاده دارد" : ""));
            // The label turns red when any unfinished stage has a planned date before today.
            lblStages.ForeColor = course.Stages.Any(s => !s.Done && s.Planned.HasValue && s.Planned.Value.Date < clsDateInput.Today.Date) ? CheckFormKit.Danger : CheckFormKit.Muted;
            ShowSubtitle();
        }

        /// <summary>
        /// Copies one edited stage cell into its stage. Dates, times, days, hours and the done tick
        /// trigger a full FillStages, deferred with BeginInvoke so the grid is not cleared from
        /// inside its own cell event.
        /// </summary>
        void StageEdited(int row, int col)
        {
            if (loading || row < 0 || row >= course.Stages.Count) return;
            BellaVan.Training.TrainingStage s = course.Stages[row];
            DataGridViewCell cell = grdStages.Rows[row].Cells[col];
            string value = Convert.ToString(cell.Value ?? "").Trim();
            switch (grdStages.Columns[col].Name)
            {
                case "clmTitle": s.Title = BellaVan.Training.TrainingDb.Cut(value, 200); break;
                case "clmTeacher":
                    // The teacher id is found by matching the name among the selected teachers. A
                    // name with no match keeps id 0 but is still stored.
                    BellaVan.Training.TrainingTeacher picked = teachers.Selected.FirstOrDefault(t => t.Name == value);
                    s.TeacherId = picked == null ? 0 : picked.Id;
                    s.TeacherName = value;
                    break;
                case "clmLocation": s.Location = BellaVan.Training.TrainingDb.Cut(value, 200); break;
                case "clmPlanned":
                case "clmEndDate":
                case "clmDoneDate":
                    string dateColumn = grdStages.Columns[col].Name;
                    DateTime? date = BellaVan.Training.TrainingKit.ParseDate(value);
                    // Unparsable date text shows a message and keeps that column's previous value.
                    // A blank entry clears the date.
                    if (value.Length > 0 && !date.HasValue)
                    {
                        LetterKit.Say(lblMessage, "تاریخ «" + value + "» درست نیست (مثلاً ۱۴۰۵/۰۶/۳۱).", false);
                        date = dateColumn == "clmPlanned" ? s.Planned : dateColumn == "clmDoneDate" ? s.DoneDate : s.EndDate;
                    }
                    if (dateColumn == "clmPlanned") s.Planned = date;
                    else if (dateColumn == "clmDoneDate") { s.DoneDate = date; if (date.HasValue) s.Done = true; if (date.HasValue && s.EndDate.HasValue && s.EndDate.Value.Date < date.Value.Date) s.EndDate = date; }
                    else
                    {
                        // «تاریخ پایان اجرا» نمی‌تواند پیش از «اجرا از تاریخ» باشد
                        if (date.HasValue && s.DoneDate.HasValue && date.Value.Date < s.DoneDate.Value.Date)
                        {
                            LetterKit.Say(lblMessage, "تاریخ پایان اجرا پیش از تاریخ شروع آن است.", false);
                            date = s.EndDate;
                        }
                        s.EndDate = date;
                        if (date.HasValue && !s.DoneDate.HasValue) s.DoneDate = date;
                    }
                    BeginInvoke(new Action(FillStages));
                    break;
                case "clmStartTime":
                case "clmEndTime":
                    // Blank text clears the time. Non-blank text that ParseTime cannot read (empty
                    // result) shows a message and keeps the old time.
                    string time = value.Length == 0 ? "" : BellaVan.Training.TrainingKit.ParseTime(value);
                    if (value.Length > 0 && time.Length == 0)
                    {
                        LetterKit.Say(lblMessage, "ساعت «" + value + "» درست نیست (مثلاً ۰۸:۳۰).", false);
                        time = grdStages.Columns[col].Name == "clmStartTime" ? s.StartTime : s.EndTime;
                    }
                    if (grdStages.Columns[col].Name == "clmStartTime") s.StartTime = time;
                    else s.EndTime = time;
                    BeginInvoke(new Action(FillStages));
                    break;
                case "clmDays":
                    string dText = LetterKit.Latin(value);
                    int days;
                    // Blank text, or text equal to the computed AutoDays, returns the stage to
                    // automatic days. If AutoDays is 3, typing 3 stays automatic and typing 5
                    // stores 5 as manual, within the range 0..9999.
                    if (dText.Length == 0 || (int.TryParse(dText, out days) && days == s.AutoDays)) s.DaysManual = null;   // همان مقدار خودکار → خودکار
                    else if (int.TryParse(dText, out days) && days >= 0 && days <= 9999) s.DaysManual = days;
                    else LetterKit.Say(lblMessage, "تعداد روز باید عدد صحیح باشد.", false);
                    BeginInvoke(new Action(FillStages));
                    break;
                case "clmHours":
                    decimal h;
                    // Hours follow the same rule as days: blank or equal to AutoHours means
                    // automatic, otherwise 0..99999 is kept as manual.
                    if (value.Length == 0 || (BellaVan.Training.TrainingKit.TryDecimal(value, out h) && h == s.AutoHours)) s.HoursManual = null;
                    else if (BellaVan.Training.TrainingKit.TryDecimal(value, out h) && h >= 0 && h <= 99999) s.HoursManual = h;
                    else LetterKit.Say(lblMessage, "جمع ساعت باید عدد باشد.", false);
                    BeginInvoke(new Action(FillStages));
                    break;
                case "clmDone":
                    // Ticking sets today as the run date when none exists. Unticking clears both
                    // run dates.
                    s.Done = cell.Value is bool && (bool)cell.Value;
                    if (s.Done && !s.DoneDate.HasValue) s.DoneDate = clsDateInput.Today;   // زدن تیک تاریخ را می‌گذارد
                    else if (!s.Done) { s.DoneDate = null; s.EndDate = null; }
                    BeginInvoke(new Action(FillStages));
                    break;
                case "clmDesc": s.Description = BellaVan.Training.TrainingDb.Cut(value, 500); break;
                default: return;
            }
            dirty = true;
        }

        /// <summary>
        /// New stages default to the first selected teacher, if any, and to the course location
        /// text.
        /// </summary>
        BellaVan.Training.TrainingStage NewStage(string title, DateTime? planned)
        {
            BellaVan.Training.TrainingTeacher first = teachers.Selected.FirstOrDefault();
            return new BellaVan.Training.TrainingStage { Title = title, Planned = planned, TeacherId = first == null ? 0 : first.Id, TeacherName = first == null ? "" : first.Name, Location = cmbLocation.Text.Trim() };
        }

        /// <summary>
        /// Appends a numbered stage, then puts the title cell of the new last row into edit mode.
        /// </summary>
        void AddStage()
        {
            course.Stages.Add(NewStage("مرحله " + clsDigits.Convert((course.Stages.Count + 1).ToString(NumberFormatInfo.InvariantInfo)), null));
            dirty = true;
            FillStages();
            grdStages.CurrentCell = grdStages.Rows[grdStages.Rows.Count - 1].Cells["clmTitle"];
            grdStages.Focus();
            grdStages.BeginEdit(true);
        }

        void AddDefaultStages()
        {
            // Suggested stages get planned dates by position: the first two get the start date,
            // the next two the end date. A blank end date falls back to the start date, and an
            // unparsable start date to today.
            DateTime start = CheckReports.ParseDate(mskStart.Text) ?? clsDateInput.Today;
            DateTime end = CheckReports.ParseDate(mskEnd.Text) ?? start;
            DateTime?[] plan = { start, start, end, end };
            int added = 0;
            for (int i = 0; i < BellaVan.Training.TrainingKit.DefaultStages.Length; i++)
            {
                // A suggested title already present is skipped, so pressing the button twice adds
                // nothing new.
                if (course.Stages.Any(s => s.Title == BellaVan.Training.TrainingKit.DefaultStages[i])) continue;
                course.Stages.Add(NewStage(BellaVan.Training.TrainingKit.DefaultStages[i], plan[i]));
                added++;
            }
            if (added > 0) dirty = true;
            FillStages();
        }

        /// <summary>
        /// Moves the current stage one place up (−1) or down (+1) and keeps the cursor on it. For
        /// example, row 2 with step −1 moves to row 1 in the same column. Moves past either end do
        /// nothing.
        /// </summary>
        void MoveStage(int step)
        {
            if (grdStages.CurrentCell == null) return;
            int from = grdStages.CurrentCell.RowIndex, to = from + step;
            if (from < 0 || to < 0 || to >= course.Stages.Count) return;
            BellaVan.Training.TrainingStage s = course.Stages[from];
            course.Stages.RemoveAt(from);
            course.Stages.Insert(to, s);
            int col = grdStages.CurrentCell.ColumnIndex;
            dirty = true;
            FillStages();
            grdStages.CurrentCell = grdStages.Rows[to].Cells[col];
        }

        /// <summary>
        /// Removes the current stage at once, without confirmation.
        /// </summary>
        void RemoveStage()
        {
            if (grdStages.CurrentCell == null || grdStages.CurrentCell.RowIndex >= course.Stages.Count) return;
            course.Stages.RemoveAt(grdStages.CurrentCell.RowIndex);
            dirty = true;
            FillStages();
        }

        // ---- فیلدهای دلخواه دوره --------------

        void BuildCustomInputs()
        {
            // Recreates the custom-field inputs from the active field definitions. A failed query
            // leaves none and hides the panel. The new inputs start empty; ShowCustom fills them.
            customPanel.Clear();
            customInputs.Clear();
            List<ProductCustomField> fields = new List<ProductCustomField>();
            try { fields = BellaVan.Training.TrainingDb.ActiveCourseFields(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "فیلدهای دلخواه دوره در فرم"); }
            customPanel.Visible = fields.Count > 0;
            if (fields.Count == 0) return;
            customPanel.AddHeading(0, "فیلدهای دلخواه دوره");
            foreach (ProductCustomField field in fields)
            {
                Control input = BellaVan.Training.TrainingFieldInput.Create(field);
                // Required fields get a star after the caption.
                customPanel.Add(1, field.Caption + (field.Required ? " *" : ""), input, BellaVan.Training.TrainingFieldInput.WidthOf(field), BellaVan.Training.TrainingFieldInput.HeightOf(field));
                // Combo inputs report selection changes, all others text changes, both to Changed.
                if (input is ComboBox combo) combo.SelectedIndexChanged += delegate { Changed(); };
                else input.TextChanged += delegate { Changed(); };
                customInputs.Add(new KeyValuePair<ProductCustomField, Control>(field, input));
            }
            customPanel.Arrange();
        }

        void ShowCustom()
        {
            // Default values are used only for a new course with no stored custom values.
            // Otherwise a missing value shows as empty.
            bool fresh = course.Id == 0 && course.Custom.Count == 0;
            foreach (KeyValuePair<ProductCustomField, Control> input in customInputs)
            {
                string raw;
                if (!course.Custom.TryGetValue(input.Key.FieldID, out raw)) raw = fresh ? clsProductCustomization.DefaultStored(input.Key) : "";
                BellaVan.Training.TrainingFieldInput.Show(input.Value, input.Key, raw);
            }
        }

        /// <summary>
        /// Typed custom values are first copied into course.Custom, because the inputs are
        /// destroyed and rebuilt after the field manager closes. ShowCustom then restores them.
        /// </summary>
        void ManageCustomFields()
        {
            ReadHeader(false);
            using (BellaVan.Training.frmTrainingFields picker = new BellaVan.Training.frmTrainingFields())
                picker.ShowDialog(this);
            loading = true;
            try
            {
                BuildCustomInputs();
                ShowCustom();
            }
            finally { loading = false; }
        }

        // ---- خواندن/ذخیره ------------------------------------------------------

        /// <summary>همه فیلدها را می‌خواند؛ با forSave اعتبارسنجی هم می‌کند.</summary>
        bool ReadHeader(bool forSave)
        {
            // Copies every header, detail and custom-field control into `course`. It runs even
            // when forSave is false, so any caller (printing, drafts, field manager) works on
            // current values.
            course.Title = txtTitle.Text.Trim();
            DateTime? start = CheckReports.ParseDate(mskStart.Text);
            DateTime? end = CheckReports.ParseDate(mskEnd.Text);

            // Person details already loaded for teachers are kept by id. GroupBy tolerates a
            // teacher listed twice. Only ids without details are fetched, and a failed fetch
            // leaves those teachers without details.
            Dictionary<long, BellaVan.Training.TrainingPerson> known = course.Teachers.Where(t => t.Person != null).GroupBy(t => t.Id).ToDictionary(g => g.Key, g => g.First().Person);
            course.Teachers = teachers.Selected;
            List<long> missing = course.Teachers.Where(t => !known.ContainsKey(t.Id)).Select(t => t.Id).ToList();
            if (missing.Count > 0)
                try { foreach (KeyValuePair<long, BellaVan.Training.TrainingPerson> p in BellaVan.Training.TrainingDb.Persons(missing)) known[p.Key] = p.Value; }
                catch (Exception ex) { clsErrorLog.Write(ex, "مشخصات استاد دوره"); }
            foreach (BellaVan.Training.TrainingTeacher t in course.Teachers)
            {
                BellaVan.Training.TrainingPerson info;
                t.Person = known.TryGetValue(t.Id, out info) ? info : null;
            }
            course.ShowAllTeachers = chkAllTeachers.Checked;
            // Called after Teachers, their persons and ShowAllTeachers are all set.
            course.ApplyTeachers();
            course.Status = StatusOf();
            course.Category = cmbCategory.Text.Trim();
            course.Location = cmbLocation.Text.Trim();
            course.ExecutorRank = cmbExecutor.Text.Trim();
            course.ApproverRank = cmbApprover.Text.Trim();
            decimal hours;
            // Blank, invalid or non-positive hours and capacity become 0. The pass score becomes
            // null in the same cases.
            course.Hours = BellaVan.Training.TrainingKit.TryDecimal(txtHours.Text, out hours) && hours > 0 ? hours : 0;
            int cap;
            course.Capacity = int.TryParse(LetterKit.Latin(txtCapacity.Text), out cap) && cap > 0 ? cap : 0;
            decimal pass;
            course.PassScore = BellaVan.Training.TrainingKit.TryDecimal(txtPassScore.Text, out pass) && pass > 0 ? pass : (decimal?)null;
            course.Description = txtDescription.Text.Trim();
            // An unparsable start date leaves the previous start in place. The save validation
            // below reports it.
            if (start.HasValue) course.Start = start.Value;
            course.End = end;

            string problem = null;
            Control fix = null;
            foreach (KeyValuePair<ProductCustomField, Control> input in customInputs)
            {
                string value = BellaVan.Training.TrainingFieldInput.Read(input.Value, input.Key);
                // Empty custom values are removed from the dictionary rather than stored as empty
                // strings.
                if (value.Length > 0) course.Custom[input.Key.FieldID] = value;
                else course.Custom.Remove(input.Key.FieldID);
                // `fix` moves with each field while no problem is found, so it ends on the first
                // field whose Problem is non-null.
                if (problem == null)
                {
                    problem = BellaVan.Training.TrainingFieldInput.Problem(input.Key, value);
                    fix = input.Value;
                }
            }
            if (!forSave) return true;
            string bad = null;
            Control focusOn = null;
            // Checks run in order: title, then start date, then end before start, then custom
            // fields. Only the first failure is shown, and its control gets focus.
            if (course.Title.Length == 0) { bad = "عنوان دوره را بنویسید."; focusOn = txtTitle; }
            else if (!start.HasValue) { bad = "تاریخ شروع درست نیست."; focusOn = mskStart; }
            else if (end.HasValue && end.Value.Date < start.Value.Date) { bad = "تاریخ پایان پیش از تاریخ شروع است."; focusOn = mskEnd; }
            if (bad == null && problem != null) { bad = problem; focusOn = fix; }
            if (bad == null) return true;
            AppMessageBox.Show(this, bad, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            if (focusOn != null) focusOn.Focus();
            return false;
        }

        void SaveAndPrint()
        {
            if (Save()) ShowPrintMenu();
        }

        bool Save()
        {
            // Any open cell editor is closed first, so the last typed value reaches the model
            // before saving.
            if (grdMembers.IsCurrentCellInEditMode) grdMembers.EndEdit();
            if (grdStages.IsCurrentCellInEditMode) grdStages.EndEdit();
            if (!ReadHeader(true)) return false;
            int cap = course.Capacity;
            // Exceeding a positive capacity asks for confirmation, with No as the default.
            if (cap > 0 && course.Members.Count > cap
                && AppMessageBox.Show(this, clsDigits.Convert("تعداد شرکت‌کنندگان (" + course.Members.Count.ToString() + ") از ظرفیت (" + cap.ToString() + ") بیشتر است. ذخیره شود؟"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return false;
            bool adding = course.Id == 0;
            Cursor = Cursors.WaitCursor;
            bool ok;
            // The wait cursor is reset even when Save throws. The exception itself still
            // propagates.
            try { ok = BellaVan.Training.TrainingDb.Save(course); }
            finally { Cursor = Cursors.Default; }
            if (!ok) { LetterKit.Say(lblMessage, "ذخیره نشد.", false); return false; }
            saved = true;
            // Tells draft recovery this form is saved, and `saved` keeps HasDraft false from here
            // on.
            clsDraftRecovery.Saved(this);
            dirty = false;
            loading = true;
            // Shows course.Number as it stands after the save call, under `loading`.
            txtNumber.Text = clsDigits.Convert(course.Number.ToString(NumberFormatInfo.InvariantInfo));
            loading = false;
            btnDelete.Visible = true;
            header.Title = "اصلاح دوره آموزشی";
            header.Accent = LetterKit.EditAccent;
            ShowSubtitle();
            // The message differs for a first insert and a later update and ends with the current
            // time as HH:mm.
            LetterKit.Say(lblMessage, (adding ? "دوره شماره " : "تغییرات دوره شماره ") + course.Number.ToString() + (adding ? " ثبت شد" : " ذخیره شد") + "   •   " + DateTime.Now.ToString("HH:mm", NumberFormatInfo.InvariantInfo), true);
            return true;
        }

        void NewCourse()
        {
            // Unsaved changes ask for confirmation, with No as the default.
            if (dirty && AppMessageBox.Show(this, "تغییرات این دوره ذخیره نشده است. دوره تازه باز شود؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            clsDraftRecovery.Saved(this);
            course = new BellaVan.Training.TrainingCourse();
            saved = false;
            ShowCourse();
            SetPage(0);
            txtTitle.Focus();
        }

        void DeleteCourse()
        {
            // Only a saved course can be deleted, and only when the "tools.training.delete" access
            // check passes.
            if (course.Id == 0 || !clsAccess.Demand("tools.training.delete", this)) return;
            if (AppMessageBox.Show(this, clsDigits.Convert("دوره شماره " + course.Number.ToString() + " «" + course.Title + "» حذف شود؟\n\nاز «لاگ سیستم» قابل بازگرداندن است."),
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            // The member count is recorded on the course before it is handed to Delete.
            course.MemberCount = course.Members.Count;
            if (!BellaVan.Training.TrainingDb.Delete(course)) return;
            // Cleared so OnFormClosing does not ask about unsaved changes of a deleted course.
            dirty = false;
            Close();
        }

        void OpenList()
        {
            // The list window is shown modeless, owned by this form's owner when there is one.
            new frmTrainingList().Show(Owner ?? this);
        }

        void OpenPersons()
        {
            try
            {
                using (frmCustomer picker = new frmCustomer())
                    picker.ShowDialog(this);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "معرفی اشخاص از دوره آموزشی"); }
            // After the person dialog, lists are reloaded under `loading`, so newly defined
            // persons appear without marking the form dirty.
            loading = true;
            LoadLists();
            loading = false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The prompt appears only when the user closes a saved course with changes; new
            // courses close without it. If the user declines, the close is cancelled and the base
            // handler is skipped.
            if (!e.Cancel && e.CloseReason == CloseReason.UserClosing && course.Id > 0 && dirty
                && AppMessageBox.Show(this, "تغییرات این دوره ذخیره نشده است. فرم بسته شود؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                e.Cancel = true;
            else base.OnFormClosing(e);
        }

        // ---- چاپ‌ها ------------------------------------------------------------

        BellaVan.Training.TrainingPrintData PrintData(BellaVan.Training.TrainingPrintKind kind)
        {
            // Copies the controls into `course` before printing, without validation.
            ReadHeader(false);
            if (course.Number == 0)
            {
                long n;
                // For an unsaved course, the number shown in the header (PeekNumber's value) is
                // stored on the course so printed sheets carry it.
                course.Number = long.TryParse(LetterKit.Latin(txtNumber.Text), out n) ? n : 0;   // قبل از ذخیره هم شماره دوره روی برگه بیاید
            }
            return new BellaVan.Training.TrainingPrintData { Title = BellaVan.Training.TrainingPrint.Title(kind), Course = course };
        }

        void ShowPrintMenu()
        {
            // تب شرکت‌کنندگان = نفرات انتخاب‌شده؛ تب‌های دیگر = همه
            ShowPrintMenu(page == 0 ? SelectedMembers() : new List<BellaVan.Training.TrainingMember>(), false);
        }

        /// <summary>
        /// Prints exactly one member. Used by double-click and Enter on a read-only participant
        /// cell.
        /// </summary>
        void PrintMember(int row)
        {
            if (row < 0 || row >= course.Members.Count) return;
            ShowPrintMenu(new List<BellaVan.Training.TrainingMember> { course.Members[row] }, true);
        }

        void ShowPrintMenu(List<BellaVan.Training.TrainingMember> selected, bool exact)
        {
            Action deferred;
            // The chooser receives the course, the members, the session selected in the sessions
            // grid, and whether the member list is exact.
            using (BellaVan.Training.frmTrainingPrintChoose picker = new BellaVan.Training.frmTrainingPrintChoose(PrintData(BellaVan.Training.TrainingPrintKind.CourseSheet).Course, selected, CurrentSession(), null, exact))
            {
                picker.ShowDialog(this);
                deferred = picker.Deferred;
            }
            // An action the chooser leaves behind runs only after the dialog has been disposed.
            if (deferred != null) deferred();   // پس از بستن فرم انتخاب چاپ اجرا می‌شود
        }

        void DesignPrints()
        {
            ReadHeader(false);
            // The designer gets sample print data only when the course has members or sessions;
            // otherwise it gets null.
            using (frmTrainingPrints designer = new frmTrainingPrints(course.Members.Count > 0 || course.Sessions.Count > 0 ? PrintData(BellaVan.Training.TrainingPrintKind.CourseSheet) : null))
                designer.ShowDialog(this);
        }

        // ---- کلیدها -----------------------------------------------------

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:   // Enter روی شرکت‌کننده = چاپ همان فرد
                    // Enter prints the current member only on the participants tab, with the grid
                    // focused, not editing, on a read-only column. Otherwise Enter falls through
                    // to the base handling.
                    if (page == 0 && ActiveControl == grdMembers && !grdMembers.IsCurrentCellInEditMode
                        && grdMembers.CurrentCell != null && grdMembers.Columns[grdMembers.CurrentCell.ColumnIndex].ReadOnly)
                    { PrintMember(grdMembers.CurrentCell.RowIndex); return true; }
                    break;

                case Keys.F2:
                    Save();
                    return true;

                case Keys.F3:
                    SaveAndPrint();
                    return true;

                case Keys.F4:
                    ShowPrintMenu();
                    return true;

                case Keys.F8:
                    OpenList();
                    return true;

                case Keys.Control | Keys.D1:
                    SetPage(0);
                    return true;

                case Keys.Control | Keys.D2:
                    SetPage(1);
                    return true;

                case Keys.Control | Keys.D3:
                    SetPage(2);
                    return true;

                case Keys.Insert:
                    // Insert adds persons on the participants tab unless a text box has focus,
                    // except a grid cell editor whose parent is grdMembers.
                    if (page == 0 && (!(ActiveControl is TextBoxBase) || ActiveControl.Parent == grdMembers))
                    { AddPersons(); return true; }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ---- پیش‌نویس -------------------------------

        internal bool HasDraft
        {
            // A draft exists only for an unsaved new course that has a title, members, sessions or
            // stages.
            get { return course.Id == 0 && !saved
                    && (txtTitle.Text.Trim().Length > 0 || course.Members.Count > 0 || course.Sessions.Count > 0 || course.Stages.Count > 0); }
        }

        /// <summary>
        /// Draft dates use invariant "yyyy-MM-dd". A missing date becomes an empty string, and the
        /// reading overload turns empty or unparsable text back into null.
        /// </summary>
        static string DraftDate(DateTime? d) { return d.HasValue ? d.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : ""; }
        static DateTime? DraftDate(string s) { DateTime d; return DateTime.TryParseExact(s ?? "", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null; }

        string IDraftForm.SaveDraft()
        {
            // Returns null when there is nothing to keep. ReadHeader(false) first moves
            // custom-field input into course.Custom.
            if (!HasDraft) return null;
            ReadHeader(false);

            // Header fields are stored as raw control text, not parsed values, so half-typed dates
            // and numbers come back exactly as they were.
            XElement xml = new XElement("course",
                new XElement("title", txtTitle.Text), new XElement("start", mskStart.Text), new XElement("end", mskEnd.Text),
                new XElement("teachers", new XAttribute("all", chkAllTeachers.Checked),
                    teachers.Selected.Select(t => new XElement("t", new XAttribute("id", t.Id), new XAttribute("name", t.Name)))),
                new XElement("status", LetterKit.SelectedId(cmbStatus)), new XElement("category", cmbCategory.Text), new XElement("location", cmbLocation.Text),
                new XElement("executor", cmbExecutor.Text), new XElement("approver", cmbApprover.Text), new XElement("hours", txtHours.Text),
                new XElement("capacity", txtCapacity.Text), new XElement("pass", txtPassScore.Text), new XElement("description", txtDescription.Text));
            foreach (KeyValuePair<int, string> f in course.Custom) xml.Add(new XElement("cf", new XAttribute("id", f.Key), new XAttribute("v", f.Value ?? "")));
            foreach (BellaVan.Training.TrainingSession s in course.Sessions)
                xml.Add(new XElement("s", new XAttribute("key", s.Key), new XAttribute("date", DraftDate(s.Date)), new XAttribute("from", s.From), new XAttribute("to", s.To),
                    new XAttribute("hours", s.Hours.ToString(CultureInfo.InvariantCulture)), new XAttribute("topic", s.Topic), new XAttribute("desc", s.Description)));
            foreach (BellaVan.Training.TrainingMember m in course.Members)
            {
                XElement xm = new XElement("m",
                    new XAttribute("key", m.Key), new XAttribute("id", m.CustomerId), new XAttribute("name", m.Name), new XAttribute("code", m.NationalCode),
                    new XAttribute("status", (byte)m.Status), new XAttribute("score", m.Score.HasValue ? m.Score.Value.ToString(CultureInfo.InvariantCulture) : ""),
                    new XAttribute("quality", m.Quality ?? ""), new XAttribute("cert", m.CertificateNo), new XAttribute("certDate", DraftDate(m.CertificateDate)),
                    new XAttribute("desc", m.Description));
                // Only non-empty attendance marks are written, matching how Mark removes cleared
                // entries.
                foreach (KeyValuePair<Guid, BellaVan.Training.Presence> a in m.Attendance.Where(a => (byte)a.Value != 0))
                    xm.Add(new XElement("a", new XAttribute("s", a.Key), new XAttribute("v", (byte)a.Value)));
                xml.Add(xm);
            }
            foreach (BellaVan.Training.TrainingStage s in course.Stages)
                xml.Add(new XElement("g", new XAttribute("key", s.Key), new XAttribute("title", s.Title), new XAttribute("planned", DraftDate(s.Planned)), new XAttribute("doneDate", DraftDate(s.DoneDate)),
                    new XAttribute("done", s.Done), new XAttribute("desc", s.Description),
                    new XAttribute("teacherId", s.TeacherId), new XAttribute("teacher", s.TeacherName ?? ""), new XAttribute("place", s.Location ?? ""),
                    new XAttribute("startTime", s.StartTime ?? ""), new XAttribute("endDate", DraftDate(s.EndDate)), new XAttribute("endTime", s.EndTime ?? ""),
                    new XAttribute("days", s.DaysManual.HasValue ? s.DaysManual.Value.ToString(CultureInfo.InvariantCulture) : ""),
                    new XAttribute("hours", s.HoursManual.HasValue ? s.HoursManual.Value.ToString(CultureInfo.InvariantCulture) : "")));
            return xml.ToString(SaveOptions.DisableFormatting);
        }

        void IDraftForm.LoadDraft(string state)
        {
            // Builds a new course from the draft XML, shows it with ShowCourse, then overwrites
            // the header controls with the raw draft text under `loading` and marks the form
            // dirty.
            XElement x = XElement.Parse(state);
            Func<string, string> read = n => (string)x.Element(n) ?? "";
            Func<XElement, string, string> attr = (e, n) => (string)e.Attribute(n) ?? "";
            BellaVan.Training.TrainingCourse draft = new BellaVan.Training.TrainingCourse();
            foreach (XElement f in x.Elements("cf")) { int id; if (int.TryParse(attr(f, "id"), out id)) draft.Custom[id] = attr(f, "v"); }
            foreach (XElement s in x.Elements("s"))
                draft.Sessions.Add(new BellaVan.Training.TrainingSession { Key = new Guid(attr(s, "key")), Date = DraftDate(attr(s, "date")) ?? clsDateInput.Today, From = attr(s, "from"), To = attr(s, "to"), Hours = decimal.TryParse(attr(s, "hours"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal h) ? h : 0, Topic = attr(s, "topic"), Description = attr(s, "desc") });
            List<XElement> members = x.Elements("m").ToList();
            Dictionary<long, BellaVan.Training.TrainingPerson> known = new Dictionary<long, BellaVan.Training.TrainingPerson>();
            // All member ids are looked up in one call. On failure, members are restored without
            // person details.
            try { known = BellaVan.Training.TrainingDb.Persons(members.Select(r => (long)r.Attribute("id"))); }
            catch (Exception ex) { clsErrorLog.Write(ex, "بازیابی شرکت‌کنندگان دوره"); }
            foreach (XElement r in members)
            {
                long id = (long)r.Attribute("id");
                BellaVan.Training.TrainingMember m = new BellaVan.Training.TrainingMember { Key = new Guid(attr(r, "key")), CustomerId = id, Name = attr(r, "name"), NationalCode = attr(r, "code") };
                byte status;
                // A status byte that is missing or not defined in MemberStatus falls back to
                // Registered.
                m.Status = byte.TryParse(attr(r, "status"), out status) && Enum.IsDefined(typeof(BellaVan.Training.MemberStatus), status) ? (BellaVan.Training.MemberStatus)status : BellaVan.Training.MemberStatus.Registered;
                decimal score;
                m.Score = decimal.TryParse(attr(r, "score"), NumberStyles.Number, CultureInfo.InvariantCulture, out score) ? (decimal?)score : null;
                m.Quality = attr(r, "quality");
                m.CertificateNo = attr(r, "cert");
                m.CertificateDate = DraftDate(attr(r, "certDate"));
                m.Description = attr(r, "desc");
                m.Person = id != 0 && known.TryGetValue(id, out BellaVan.Training.TrainingPerson info) ? info : null;
                // Linked members take the person's current stored name instead of the name saved
                // in the draft.
                if (m.Person != null) m.Name = (m.Person.Row.CustomerName ?? "").Trim();
                foreach (XElement a in r.Elements("a"))
                {
                    byte v;
                    // Attendance values not defined in Presence are skipped.
                    if (byte.TryParse(attr(a, "v"), out v) && Enum.IsDefined(typeof(BellaVan.Training.Presence), v))
                        m.Attendance[new Guid(attr(a, "s"))] = (BellaVan.Training.Presence)v;
                }
                draft.Members.Add(m);
            }
            foreach (XElement s in x.Elements("g"))
            {
                BellaVan.Training.TrainingStage st = new BellaVan.Training.TrainingStage { Key = new Guid(attr(s, "key")), Title = attr(s, "title"), Planned = DraftDate(attr(s, "planned")), DoneDate = DraftDate(attr(s, "doneDate")) };
                st.TeacherId = long.TryParse(attr(s, "teacherId"), out long sid) ? sid : 0;
                st.TeacherName = attr(s, "teacher");
                st.Location = attr(s, "place");
                st.StartTime = attr(s, "startTime");
                st.EndDate = DraftDate(attr(s, "endDate"));
                st.EndTime = attr(s, "endTime");
                st.DaysManual = int.TryParse(attr(s, "days"), out int d) ? (int?)d : null;
                st.HoursManual = decimal.TryParse(attr(s, "hours"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal hr) ? (decimal?)hr : null;
                // Boolean attributes are written as "true" or "false", so only the exact text
                // "true" restores a done stage.
                st.Done = attr(s, "done") == "true";
                st.Description = attr(s, "desc");
                draft.Stages.Add(st);
            }
            course = draft;
            // ShowCourse fills grids and defaults first. The lines below then replace the header
            // values with the draft's own text.
            ShowCourse();
            loading = true;
            txtTitle.Text = read("title");
            mskStart.Text = read("start");
            mskEnd.Text = read("end");
            XElement t = x.Element("teachers");
            if (t != null)
            {
                teachers.SetSelected(t.Elements("t").Select(el => new BellaVan.Training.TrainingTeacher { Id = (long)el.Attribute("id"), Name = attr(el, "name") }));
                // The "all teachers" box stays checked unless the draft explicitly says "false".
                chkAllTeachers.Checked = attr(t, "all") != "false";
            }
            else
            {
                long teacher;   // پیش‌نویس قدیمی: یک استاد
                // An older draft holds one teacher id under "teacher", which is resolved against
                // the loaded active persons. An unknown id leaves no teacher selected.
                LetterDb.PersonRow one = long.TryParse(read("teacher"), out teacher) && teacher != 0 ? personRows.FirstOrDefault(p => p.CustomerID == teacher) : null;
                teachers.SetSelected(one == null ? new BellaVan.Training.TrainingTeacher[0] : new[] { new BellaVan.Training.TrainingTeacher { Id = one.CustomerID, Name = (one.CustomerName ?? "").Trim() } });
            }
            long statusId;
            // The status is selected only when the stored value parses as a number.
            if (long.TryParse(read("status"), out statusId)) LetterKit.Select(cmbStatus, statusId);
            cmbCategory.Text = read("category");
            cmbLocation.Text = read("location");
            cmbExecutor.Text = read("executor");
            cmbApprover.Text = read("approver");
            txtHours.Text = read("hours");
            txtCapacity.Text = read("capacity");
            txtPassScore.Text = read("pass");
            txtDescription.Text = read("description");
            loading = false;
            // Marked dirty because the restored draft has not been saved.
            dirty = true;
            ShowMemberCount();
        }

        internal string DraftSummary()
        {
            string title = txtTitle.Text.Trim();
            // A short description for draft recovery: the title if any, then member and session
            // counts.
            return (title.Length > 0 ? title + "، " : "") + clsDigits.Convert(course.Members.Count.ToString() + " شرکت‌کننده، " + course.Sessions.Count.ToString() + " جلسه");
        }

        // ---- جلسه‌ها و حضور و غیاب --------------------------------------------

        Panel BuildSessionsPage()
        {
            // Builds the sessions tab: a fixed-width sessions card with an editor and list, next
            // to an attendance grid that fills the rest.
            Color accent = BellaVan.Training.TrainingKit.AttendAccent;
            Panel page = new Panel { Padding = new Padding(14, 0, 14, 8), BackColor = CheckFormKit.PageBack };

            lblSessions = new Label();
            Panel left = CheckFormKit.Card("جلسه‌ها", lblSessions, accent);
            left.Dock = DockStyle.Fill;
            left.Margin = new Padding(8, 0, 0, 0);
            lblSessions.Width = 230;

            mskSession = NewDate("mskSession");
            txtFrom = new TextBox { Name = "txtFrom", RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 5 };
            txtTo = new TextBox { Name = "txtTo", RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 5 };
            clsDigits.MarkNumberBox(txtFrom);
            clsDigits.MarkNumberBox(txtTo);
            txtTopic = new TextBox { Name = "txtTopic", RightToLeft = RightToLeft.Yes, MaxLength = 300 };
            foreach (TextBox time in new[] { txtFrom, txtTo })
            {
                TextBox box = time;
                // On leaving a time box, text that ParseTime understands is replaced by its
                // normalized form. Other text stays as typed.
                box.Leave += delegate
                {
                    string parsed = BellaVan.Training.TrainingKit.ParseTime(box.Text);
                    if (parsed.Length > 0) box.Text = parsed;
                };
            }
            // Enter in the topic box adds the session and suppresses the key so it goes no
            // further.
            txtTopic.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; AddSession(); } };

            sessionEditor = new FieldPanel();
            sessionEditor.Add(0, "تاریخ جلسه", mskSession, 115);
            sessionEditor.Add(0, "از ساعت", txtFrom, 70);
            sessionEditor.Add(0, "تا ساعت", txtTo, 70);
            sessionEditor.Add(1, "موضوع جلسه (Enter: افزودن)", txtTopic);

            grdSessions = CheckFormKit.Grid();
            grdSessions.Name = "grdSessions";
            CheckFormKit.AddColumn(grdSessions, "clmRow", "ردیف", 42);
            CheckFormKit.AddColumn(grdSessions, "clmDate", "تاریخ", 88);
            CheckFormKit.AddColumn(grdSessions, "clmDay", "روز", 72);
            CheckFormKit.AddColumn(grdSessions, "clmTime", "ساعت", 92);
            CheckFormKit.AddColumn(grdSessions, "clmTopic", "موضوع", 150).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Selecting a session row loads it into the editor, except during programmatic fills.
            grdSessions.SelectionChanged += delegate { if (!loading) LoadSessionEditor(); };
            grdSessions.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Delete) { e.Handled = true; RemoveSession(); } };

            Panel body = CheckFormKit.CardBody(left);
            body.Controls.Add(grdSessions);
            body.Controls.Add(LetterKit.Toolbar(
                LetterKit.ToolButton("افزودن", 59152, CheckFormKit.Success, AddSession),
                LetterKit.ToolButton("ثبت تغییر", 59214, accent, UpdateSession),
                LetterKit.ToolButton("حذف", 59213, CheckFormKit.Danger, RemoveSession),
                LetterKit.ToolButton("ساخت خودکار", 59717, accent, PlanSessions)));
            body.Controls.Add(sessionEditor);

            lblAttendance = new Label();
            Panel right = CheckFormKit.Card("حضور و غیاب", lblAttendance, accent);
            right.Dock = DockStyle.Fill;
            lblAttendance.Width = 520;

            grdAttendance = CheckFormKit.Grid();
            grdAttendance.Name = "grdAttendance";
            grdAttendance.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grdAttendance.MultiSelect = true;
            grdAttendance.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            grdAttendance.ColumnHeadersHeight = 50;
            grdAttendance.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            grdAttendance.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grdAttendance.CellClick += delegate(object s, DataGridViewCellEventArgs e)
            {
                // A plain click cycles one attendance cell. Shift or Ctrl clicks only extend the
                // selection, and non-session columns are ignored.
                if (e.RowIndex >= 0 && SessionAt(e.ColumnIndex) != null && (Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
                    Mark(new[] { grdAttendance.Rows[e.RowIndex].Cells[e.ColumnIndex] }, null);
            };
            grdAttendance.KeyDown += delegate(object s, KeyEventArgs e)
            {
                BellaVan.Training.Presence? to = null;
                bool keep = false;
                switch (e.KeyCode)
                {
                    // Space cycles to the next mark, 1 to 4 set a mark, and Delete or 0 clears it.
                    // Any other key is left to the grid.
                    case Keys.Space: keep = true; break;
                    case Keys.D1: case Keys.NumPad1: to = BellaVan.Training.Presence.Present; break;
                    case Keys.D2: case Keys.NumPad2: to = BellaVan.Training.Presence.Absent; break;
                    case Keys.D3: case Keys.NumPad3: to = BellaVan.Training.Presence.Late; break;
                    case Keys.D4: case Keys.NumPad4: to = BellaVan.Training.Presence.Excused; break;
                    case Keys.Delete: case Keys.D0: case Keys.NumPad0: to = BellaVan.Training.Presence.None; break;
                    default: return;
                }
                e.Handled = e.SuppressKeyPress = true;
                // Only selected cells in session columns are marked.
                List<DataGridViewCell> cells = grdAttendance.SelectedCells.Cast<DataGridViewCell>().Where(c => SessionAt(c.ColumnIndex) != null).ToList();
                if (cells.Count > 0) Mark(cells, keep ? (BellaVan.Training.Presence?)null : to);
            };
            grdAttendance.CellFormatting += delegate(object s, DataGridViewCellFormattingEventArgs e)
            {
                if (e.RowIndex < 0 || e.RowIndex >= course.Members.Count) return;
                BellaVan.Training.TrainingSession session = SessionAt(e.ColumnIndex);
                if (session == null) return;
                // Cell text comes from the member's mark for that column's session, so the grid
                // itself stores no attendance values.
                BellaVan.Training.Presence v = course.Members[e.RowIndex].At(session.Key);
                e.Value = BellaVan.Training.TrainingKit.Mark(v);
                e.CellStyle.BackColor = BellaVan.Training.TrainingKit.BackOf(v);
                e.CellStyle.ForeColor = BellaVan.Training.TrainingKit.ColorOf(v);
                e.CellStyle.SelectionBackColor = ControlPaint.Dark(BellaVan.Training.TrainingKit.BackOf(v), 0.08F);
                e.CellStyle.SelectionForeColor = BellaVan.Training.TrainingKit.ColorOf(v);
                // Present and Absent marks use a larger font (11) than the other marks (7.5).
                e.CellStyle.Font = CheckFormKit.Bold(v == BellaVan.Training.Presence.Present || v == BellaVan.Training.Presence.Absent ? 11F : 7.5F);
                e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                e.FormattingApplied = true;
            };
            grdAttendance.CurrentCellChanged += delegate
            {
                BellaVan.Training.TrainingSession s = grdAttendance.CurrentCell == null ? null : SessionAt(grdAttendance.CurrentCell.ColumnIndex);
                // Moving within the attendance grid selects the matching session row, except while
                // `loading` suppresses it.
                if (s != null && !loading) SelectSession(s);
            };

            body = CheckFormKit.CardBody(right);
            body.Controls.Add(grdAttendance);
            body.Controls.Add(LetterKit.Toolbar(
                LetterKit.ToolButton("همه حاضر در این جلسه", 59861, CheckFormKit.Success, delegate { MarkSession(BellaVan.Training.Presence.Present); }),
                LetterKit.ToolButton("پاک کردن جلسه", 59303, CheckFormKit.Danger, delegate { MarkSession(BellaVan.Training.Presence.None); }),
                new Label { AutoSize = true, Text = "کلیک یا Space: تغییر   •   ۱ حاضر   ۲ غایب   ۳ تأخیر   ۴ موجه   •   Delete پاک", ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25F), Margin = new Padding(10, 9, 0, 0) }));

            TableLayoutPanel split = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                RightToLeft = RightToLeft.Yes,
                BackColor = CheckFormKit.PageBack
            };
            // The sessions card takes a fixed 470 pixels, and the attendance card takes the
            // remaining width.
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 470F));
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            split.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            split.Controls.Add(left, 0, 0);   // ستون اول در RTL سمت راست = جلسه‌ها
            split.Controls.Add(right, 1, 0);  // و حضور و غیاب در ستون باقی‌مانده سمت چپ

            page.Controls.Add(split);
            return page;
        }

        void SortSessions()
        {
            // Sessions are ordered by date, then by their From time text. The list is refilled in
            // place, so the same Sessions object is kept.
            List<BellaVan.Training.TrainingSession> sorted = course.Sessions.OrderBy(s => s.Date.Date).ThenBy(s => s.From).ToList();
            course.Sessions.Clear();
            course.Sessions.AddRange(sorted);
        }

        /// <summary>
        /// Rebuilds the session list under `loading`, tagging each row with its session, then
        /// refreshes counts, editor defaults (only when no session exists) and, on the sessions
        /// tab, the attendance grid.
        /// </summary>
        void FillSessions()
        {
            loading = true;
            try
            {
                grdSessions.Rows.Clear();
                for (int i = 0; i < course.Sessions.Count; i++)
                {
                    BellaVan.Training.TrainingSession s = course.Sessions[i];
                    s.Row = i + 1;
                    string time = s.From.Length > 0 || s.To.Length > 0 ? s.From + " - " + s.To : "";
                    int row = grdSessions.Rows.Add((i + 1).ToString(NumberFormatInfo.InvariantInfo), clsDateInput.ToText(s.Date), BellaVan.Training.TrainingKit.WeekDay(s.Date), time, s.Topic);
                    grdSessions.Rows[row].Tag = s;
                }
            }
            finally { loading = false; }
            ShowSessionCount();
            if (course.Sessions.Count == 0) SetEditorDefaults();
            if (page == 1) FillAttendance();
        }

        void ShowSessionCount()
        {
            // Returns when the sessions page has not been built yet, since the hours box handler
            // can call this at any time.
            if (lblSessions == null) return;
            decimal total = course.Sessions.Sum(s => s.Hours);
            decimal set;
            string text = course.Sessions.Count.ToString() + " جلسه" + (total > 0 ? "، " + LetterKit.Text(total) + " ساعت" : "");
            // The course's planned hours are shown only when they differ from the session total,
            // for example "18 ساعت (دوره 20)".
            if (BellaVan.Training.TrainingKit.TryDecimal(txtHours.Text, out set) && set > 0 && total > 0 && total != set)
                text += " (دوره " + LetterKit.Text(set) + ")";
            lblSessions.Text = clsDigits.Convert(text);
            ShowSubtitle();
        }

        /// <summary>
        /// Returns the session tagged on the current row of the sessions grid, or null when no row
        /// is current.
        /// </summary>
        BellaVan.Training.TrainingSession CurrentSession()
        {
            return grdSessions.CurrentRow != null && grdSessions.CurrentRow.Tag is BellaVan.Training.TrainingSession ? (BellaVan.Training.TrainingSession)grdSessions.CurrentRow.Tag : null;
        }

        void SelectSession(BellaVan.Training.TrainingSession session)
        {
            foreach (DataGridViewRow row in grdSessions.Rows)
                if (row.Tag == session)
                {
                    // The current cell is moved only when a different row is current, avoiding
                    // needless selection events.
                    if (grdSessions.CurrentRow != row) grdSessions.CurrentCell = row.Cells[1];
                    break;
                }
        }

        void SetEditorDefaults()
        {
            BellaVan.Training.TrainingSession last = course.Sessions.LastOrDefault();
            // The next suggested date is one week after the last session. With no sessions it is
            // the course start date, or today.
            DateTime next = last == null ? (CheckReports.ParseDate(mskStart.Text) ?? clsDateInput.Today) : last.Date.AddDays(7);
            clsDateInput.SetDate(mskSession, next);
            // Times are copied from the last session. With no sessions, the typed times are kept.
            txtFrom.Text = last != null ? last.From : txtFrom.Text;
            txtTo.Text = last != null ? last.To : txtTo.Text;
            txtTopic.Text = "";
        }

        void LoadSessionEditor()
        {
            BellaVan.Training.TrainingSession s = CurrentSession();
            if (s == null) return;
            clsDateInput.SetDate(mskSession, s.Date);
            txtFrom.Text = s.From;
            txtTo.Text = s.To;
            txtTopic.Text = s.Topic;
        }

        /// <summary>ویرایشگر بالا را می‌خواند (جلسه تازه یا همان جلسه برای اصلاح).</summary>
        BellaVan.Training.TrainingSession ReadEditor(BellaVan.Training.TrainingSession into)
        {
            // Returns null after a message and focus when the date is invalid. Writing into an
            // existing session keeps its Key, so attendance marks stay attached.
            DateTime? date = CheckReports.ParseDate(mskSession.Text);
            if (!date.HasValue) { LetterKit.Say(lblMessage, "تاریخ جلسه درست نیست.", false); mskSession.Focus(); return null; }
            string from = BellaVan.Training.TrainingKit.ParseTime(txtFrom.Text);
            string to = BellaVan.Training.TrainingKit.ParseTime(txtTo.Text);
            BellaVan.Training.TrainingSession s = into ?? new BellaVan.Training.TrainingSession();
            s.Date = date.Value;
            s.From = from;
            s.To = to;
            // Hours come from the parsed From and To times.
            s.Hours = BellaVan.Training.TrainingKit.HoursBetween(from, to);
            s.Topic = BellaVan.Training.TrainingDb.Cut(txtTopic.Text, 300);
            return s;
        }

        void AddSession()
        {
            BellaVan.Training.TrainingSession s = ReadEditor(null);
            if (s == null) return;
            // A blank topic becomes "جلسه n", where n is the session count plus one before adding.
            if (s.Topic.Length == 0) s.Topic = "جلسه " + clsDigits.Convert((course.Sessions.Count + 1).ToString(NumberFormatInfo.InvariantInfo));
            course.Sessions.Add(s);
            SortSessions();
            dirty = true;
            FillSessions();
            SelectSession(s);
            SetEditorDefaults();
            mskSession.Focus();
            // The reported number is the session's position after sorting, which may differ from
            // where it was typed.
            LetterKit.Say(lblMessage, "جلسه " + (course.Sessions.IndexOf(s) + 1).ToString() + " اضافه شد.", true);
        }

        void UpdateSession()
        {
            BellaVan.Training.TrainingSession s = CurrentSession();
            // With no session selected, the button adds a new one instead of updating.
            if (s == null) { AddSession(); return; }
            if (ReadEditor(s) == null) return;
            SortSessions();
            dirty = true;
            FillSessions();
            SelectSession(s);
            LetterKit.Say(lblMessage, "جلسه " + (course.Sessions.IndexOf(s) + 1).ToString() + " اصلاح شد.", true);
        }

        void RemoveSession()
        {
            BellaVan.Training.TrainingSession s = CurrentSession();
            if (s == null) return;
            // Counts members with a non-empty mark in this session. Confirmation is asked only
            // when there are any.
            int held = course.Members.Count(m => (byte)m.At(s.Key) != 0);
            if (held > 0 && AppMessageBox.Show(this, clsDigits.Convert("حضور و غیاب " + held.ToString() + " نفر در این جلسه ثبت شده است. جلسه حذف شود؟"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            course.Sessions.Remove(s);
            // Marks for the removed session are deleted from every member, so attendance sums stop
            // counting it.
            foreach (BellaVan.Training.TrainingMember m in course.Members) m.Attendance.Remove(s.Key);
            dirty = true;
            FillSessions();
            FillMembers();
        }

        /// <summary>ساخت خودکار جلسه‌ها از روز بعد از آخرین جلسه (یا تاریخ شروع دوره).</summary>
        void PlanSessions()
        {
            DateTime startFrom;
            if (course.Sessions.Count <= 0)
                startFrom = CheckReports.ParseDate(mskStart.Text) ?? clsDateInput.Today;
            else
                startFrom = course.Sessions.Last().Date.AddDays(1);
            // The generator starts from the day after the last session, or from the course start,
            // and receives the editor times and the existing session count.
            using (frmTrainingSessionPlan generator = new frmTrainingSessionPlan(startFrom, BellaVan.Training.TrainingKit.ParseTime(txtFrom.Text), BellaVan.Training.TrainingKit.ParseTime(txtTo.Text), course.Sessions.Count))
            {
                if (generator.ShowDialog(this) != DialogResult.OK || generator.Result.Count == 0) return;
                course.Sessions.AddRange(generator.Result);
            }
            SortSessions();
            dirty = true;
            FillSessions();
            // تاریخ پایان اگر خالی یا زودتر از جلسه آخر بود، تا آخرین جلسه می‌رود
            DateTime lastSession = course.Sessions.Last().Date;
            DateTime? end = CheckReports.ParseDate(mskEnd.Text);
            if (!end.HasValue || end.Value < lastSession) clsDateInput.SetDate(mskEnd, lastSession);
            LetterKit.Say(lblMessage, "جلسه‌ها ساخته شد؛ تاریخ پایان دوره هم با جلسه آخر تنظیم شد.", true);
        }

        BellaVan.Training.TrainingSession SessionAt(int column)
        {
            // Returns the session tagged on an attendance column, or null for out-of-range and
            // non-session columns.
            return column < 0 || column >= grdAttendance.Columns.Count ? null : grdAttendance.Columns[column].Tag as BellaVan.Training.TrainingSession;
        }

        /// <summary>
        /// Recreates the attendance grid's columns and rows from course.Sessions and
        /// course.Members, then restores the row and session that were current.
        /// </summary>
        void FillAttendance()
        {
            if (grdAttendance == null) return;
            int row = grdAttendance.CurrentCell == null ? 0 : grdAttendance.CurrentCell.RowIndex;
            // The session to restore is taken from the current attendance column, or failing that
            // from the sessions grid.
            BellaVan.Training.TrainingSession current = grdAttendance.CurrentCell != null ? SessionAt(grdAttendance.CurrentCell.ColumnIndex) ?? CurrentSession() : CurrentSession();
            loading = true;
            grdAttendance.SuspendLayout();
            try
            {
                grdAttendance.Rows.Clear();
                grdAttendance.Columns.Clear();
                CheckFormKit.AddColumn(grdAttendance, "clmRow", "ردیف", 42);
                DataGridViewTextBoxColumn name = CheckFormKit.AddColumn(grdAttendance, "clmName", "نام", 190);
                name.DefaultCellStyle.Font = CheckFormKit.Bold(8.75F);
                name.Frozen = true;
                for (int i = 0; i < course.Sessions.Count; i++)
                {
                    BellaVan.Training.TrainingSession s = course.Sessions[i];
                    string day = clsDateInput.ToText(s.Date);
                    // Each session header shows its number and the date from the sixth character
                    // onward. For example, "1405/06/31" becomes "06/31".
                    DataGridViewTextBoxColumn c = CheckFormKit.AddColumn(grdAttendance, "s_" + i.ToString(), clsDigits.Convert("ج " + (i + 1).ToString() + "\n" + (day.Length >= 10 ? day.Substring(5) : day)), 58);
                    c.Tag = s;
                    c.ToolTipText = clsDigits.Convert(BellaVan.Training.TrainingKit.WeekDay(s.Date) + " " + day + (s.From.Length > 0 ? "  " + s.From + " تا " + s.To : "") + (s.Topic.Length > 0 ? "\n" + s.Topic : ""));
                    c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                CheckFormKit.AddColumn(grdAttendance, "clmSum", "حضور", 110);
                HashSet<Guid> held = course.HeldSessions();
                List<BellaVan.Training.PersonColumn> cols = MemberPersonColumns();
                for (int i = 0; i < course.Members.Count; i++)
                {
                    BellaVan.Training.TrainingMember m = course.Members[i];
                    // Only row number, name and sum are filled. Session cells stay empty and get
                    // their text from CellFormatting.
                    object[] rowPer = new object[grdAttendance.Columns.Count];
                    rowPer[0] = (i + 1).ToString(NumberFormatInfo.InvariantInfo);
                    rowPer[1] = m.Name;
                    rowPer[rowPer.Length - 1] = SumText(m, held);
                    int r = grdAttendance.Rows.Add(rowPer);
                    // The name tooltip lists the national code and every non-empty chosen person
                    // field, one per line.
                    grdAttendance.Rows[r].Cells[1].ToolTipText = clsDigits.Convert(string.Join("\n", new[] { (m.NationalCode.Length > 0 ? "کد ملی: " + m.NationalCode : "") }.Concat(cols.Select(c =>
                    {
                        string value = BellaVan.Training.TrainingKit.Value(m, c);
                        return value.Length > 0 ? c.Caption + ": " + value : "";
                    })).Where(t => t.Length > 0)));
                }
            }
            finally
            {
                grdAttendance.ResumeLayout();
                loading = false;
            }
            if (grdAttendance.Rows.Count > 0)
            {
                // Session columns start at index 2, so session index i sits in column i + 2. With
                // no remembered session, the first session column is used, and the result is
                // clamped to the last column.
                int wanted = current != null ? course.Sessions.IndexOf(current) + 2 : 1;
                if (wanted < 2 && course.Sessions.Count > 0) wanted = 2;
                wanted = Math.Max(1, Math.Min(wanted, grdAttendance.Columns.Count - 1));
                // Set under `loading` so the move does not change the session selection.
                loading = true;
                grdAttendance.CurrentCell = grdAttendance.Rows[Math.Min(row, grdAttendance.Rows.Count - 1)].Cells[wanted];
                loading = false;
            }
            ShowAttendanceSummary();
        }

        /// <summary>
        /// Empty when no session counted as held. Otherwise percent plus attended/held, as in the
        /// participants grid.
        /// </summary>
        string SumText(BellaVan.Training.TrainingMember m, HashSet<Guid> held)
        {
            BellaVan.Training.AttendanceSum g = course.Sum(m, held);
            return g.Held == 0 ? "" : g.Percent.ToString(NumberFormatInfo.InvariantInfo) + "٪  (" + g.Attended.ToString() + "/" + g.Held.ToString() + ")";
        }

        /// <summary>
        /// Guides the user while sessions or members are missing, then shows held sessions out of
        /// all sessions and the average attendance.
        /// </summary>
        void ShowAttendanceSummary()
        {
            if (course.Sessions.Count == 0) { lblAttendance.Text = "اول جلسه‌ها را تعریف کنید (سمت راست)"; lblAttendance.ForeColor = CheckFormKit.Muted; return; }
            if (course.Members.Count == 0) { lblAttendance.Text = "اول شرکت‌کنندگان را اضافه کنید"; lblAttendance.ForeColor = CheckFormKit.Muted; return; }
            HashSet<Guid> held = course.HeldSessions();
            int marked = course.Members.Sum(m => m.Attendance.Count(a => (byte)a.Value != 0));
            int attended = course.Members.Sum(m => m.Attendance.Count(a => a.Value == BellaVan.Training.Presence.Present || a.Value == BellaVan.Training.Presence.Late));
            // The average counts Present and Late out of all non-empty marks. For example, 7 of 9
            // marks gives round(77.8) = 78%.
            lblAttendance.Text = clsDigits.Convert(held.Count.ToString() + " از " + course.Sessions.Count.ToString() + " جلسه ثبت شده" + (marked > 0 ? "   •   میانگین حضور " + Math.Round(100m * attended / marked).ToString() + "٪" : ""));
            lblAttendance.ForeColor = CheckFormKit.Muted;
        }

        /// <summary>
        /// Cycles a mark: None → Present → Absent → Late → Excused → None.
        /// </summary>
        static BellaVan.Training.Presence Next(BellaVan.Training.Presence p)
        {
            switch (p)
            {
                case BellaVan.Training.Presence.None: return BellaVan.Training.Presence.Present;
                case BellaVan.Training.Presence.Present: return BellaVan.Training.Presence.Absent;
                case BellaVan.Training.Presence.Absent: return BellaVan.Training.Presence.Late;
                case BellaVan.Training.Presence.Late: return BellaVan.Training.Presence.Excused;
                default: return BellaVan.Training.Presence.None;
            }
        }

        void Mark(IEnumerable<DataGridViewCell> cells, BellaVan.Training.Presence? to)
        {
            List<DataGridViewCell> picked = cells.Where(c => c.RowIndex >= 0 && c.RowIndex < course.Members.Count).ToList();
            if (picked.Count == 0) return;
            BellaVan.Training.TrainingSession s = SessionAt(picked[0].ColumnIndex);
            // With no explicit value, the next mark is computed from the first picked cell and
            // applied to all picked cells, so a mixed selection becomes uniform.
            BellaVan.Training.Presence value = to ?? Next(course.Members[picked[0].RowIndex].At(s.Key));
            foreach (DataGridViewCell c in picked)
            {
                BellaVan.Training.TrainingSession session = SessionAt(c.ColumnIndex);
                if (session == null) continue;
                BellaVan.Training.TrainingMember m = course.Members[c.RowIndex];
                // A None value removes the entry instead of storing it, so dictionaries only hold
                // real marks.
                if ((byte)value == 0) m.Attendance.Remove(session.Key);
                else m.Attendance[session.Key] = value;
                grdAttendance.InvalidateCell(c);
            }
            RefreshSums();
            dirty = true;
        }

        /// <summary>
        /// Recomputes the sum column and the participants grid's attendance column in place,
        /// without rebuilding either grid.
        /// </summary>
        void RefreshSums()
        {
            HashSet<Guid> held = course.HeldSessions();
            int sumColumn = grdAttendance.Columns.Count - 1;
            for (int i = 0; i < course.Members.Count && i < grdAttendance.Rows.Count; i++)
                grdAttendance.Rows[i].Cells[sumColumn].Value = SumText(course.Members[i], held);
            ShowAttendanceSummary();
            if (grdMembers.Columns.Contains("clmPercent"))
                for (int i = 0; i < course.Members.Count && i < grdMembers.Rows.Count; i++)
                {
                    BellaVan.Training.AttendanceSum g = course.Sum(course.Members[i], held);
                    grdMembers.Rows[i].Cells["clmPercent"].Value = g.Held > 0 ? g.Percent.ToString(NumberFormatInfo.InvariantInfo) + "٪ (" + g.Attended.ToString() + "/" + g.Held.ToString() + ")" : "";
                }
        }

        void MarkSession(BellaVan.Training.Presence value)
        {
            BellaVan.Training.TrainingSession s = grdAttendance.CurrentCell != null ? SessionAt(grdAttendance.CurrentCell.ColumnIndex) : null;
            s = s ?? CurrentSession();
            if (s == null) { LetterKit.Say(lblMessage, "یک جلسه را انتخاب کنید.", false); return; }
            // Applies the value to every member's cell in the chosen session's column, at session
            // index + 2.
            int col = course.Sessions.IndexOf(s) + 2;
            Mark(grdAttendance.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[col]).ToList(), value);
        }
    }
}
