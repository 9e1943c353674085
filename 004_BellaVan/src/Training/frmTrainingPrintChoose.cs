/*
 * Lets the user pick one printable layout from a grid, previews it for a few of the chosen
 * members, and prints or issues it. The constructor settles the member list, BuildItems collects
 * the entries, BuildLayout creates the controls, and FillGrid puts each entry into a row whose Tag
 * holds it. Changing the selection reloads the copy count and letter-number titles under the
 * loading flag, then calls Schedule. Schedule restarts a 300 ms timer whose tick calls ShowPreview
 * once. PrintNow validates the copy count and the members, saves a changed count, then either
 * renders and prints through Build or hands letter templates to PrintTemplate.
 */
using Stimulsoft.Report;
using Stimulsoft.Report.Viewer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Letters;

namespace BellaVan.Training
{
    // فرم «چاپ» دوره. طرح ها با نام و گروه در یک فهرست کنار هم دیده می شوند و با کلیک یک طرح،
    // پیش نمایش همانجا عوض می شود و اگر طرح به نفر وابسته باشد هنگام چاپ برای هر نفر
    // چاپ می شود. هر قالب نامه ای هم که در قالب نامه نگاری ساخته شده به همین فهرست می آید و
    // چاپش همان صدور مکاتبه است و سرفصل شماره نامه آن همین‌جا انتخاب می شود.
    public class frmTrainingPrintChoose : frmJaltelin
    {
        /// <summary>
        /// The kind picks the branch in Build, PrintNow and DesignCurrent: Template entries go
        /// through TrainingTemplates by TemplateId, Custom entries carry a TrainingCustomPrint, and
        /// Report entries use ReportKind.
        /// </summary>
        enum ItemKind { Report, Custom, Template }

        // تعداد نفرات نمونه برای پیش نمایش
        private const int PreviewPeople = 3;

        private readonly TrainingCourse course;
        private readonly TrainingSession session;
        /// <summary>
        /// Never null after the constructor, so BuildItems can loop over it without a check.
        /// </summary>
        private readonly IList<ListPrint> listPrints;
        /// <summary>
        /// The order of this list is the order of the grid rows, and row 0 is selected first.
        /// </summary>
        private readonly List<Item> items = new List<Item>();

        /// <summary>فهرستی که فرم های دیگر برای چاپ به این فرم می فرستند</summary>
        internal sealed class ListPrint
        {
            public TrainingPrintKind Kind;
            public Func<TrainingPrintData> Data;
            public string Description = "";
        }

        /// <summary>
        /// One grid row. When ListData is set it takes precedence over Kind in Build and
        /// DesignCurrent. The copy callbacks default to a count of 1 and a save that always
        /// succeeds, so entries without a stored count show 1.
        /// </summary>
        private sealed class Item
        {
            public ItemKind Kind;
            public bool PerPerson;
            public TrainingPrintKind ReportKind;
            public bool Blank;
            public Func<TrainingPrintData> ListData;
            public TrainingSession Session;
            public TrainingCustomPrint Custom;
            public int TemplateId;
            public string Title = "";
            public string Group = "";
            public string Description = "";
            public Func<int> LoadCopies = () => 1;
            public Func<int, bool> SaveCopies = n => true;
        }

        /// <summary>
        /// Not readonly because PickMembers replaces the whole list. Printing uses all of it, while
        /// preview and design use only the first PreviewPeople.
        /// </summary>
        private List<TrainingMember> members;

        private DataGridView grid;
        private StiViewerControl viewer;
        private Label lblPreview, lblMembers, lblMessage, lblInfo, lblTitle;
        private TextBox txtCopies;
        private ComboBox cmbTitle;
        private KitButton btnPrint;
        private Button btnDesign;
        private Timer timer;
        /// <summary>
        /// While true, the TextChanged and SelectedIndexChanged handlers and SelectionChanged do
        /// nothing. Filling controls from code therefore neither schedules a preview nor stores a
        /// title choice.
        /// </summary>
        private bool loading;

        internal frmTrainingPrintChoose(TrainingCourse course, List<TrainingMember> selected,
            TrainingSession session, IList<ListPrint> listPrints = null, bool exactSelection = false)
        {
            this.course = course;
            this.session = session;
            this.listPrints = listPrints ?? new List<ListPrint>();
            // Without a course there are no members, and only the list entries passed in can be
            // printed. Otherwise, unless an exact non-empty selection is demanded,
            // TrainingOutputs.Default derives the list from the course and the selection.
            if (course == null)
                members = new List<TrainingMember>();
            else
                // وقتی انتخاب دقیق خواسته شده، همان نفرات انتخاب شده چاپ می شوند.
                members = exactSelection && selected != null && selected.Count > 0
                    ? selected.ToList()
                    : TrainingOutputs.Default(course, selected, true).ToList();

            ModernFields = false;
            KeyPreview = true;
            Text = "چاپ دوره آموزشی";
            var wa = Screen.PrimaryScreen.WorkingArea;
            // The size is clamped to the working area; on a 1366 by 728 area the width stays 1280
            // and the height becomes min(800, 688) = 688.
            ClientSize = new Size(Math.Min(1280, wa.Width - 20), Math.Min(800, wa.Height - 40));
            MinimumSize = new Size(Math.Min(980, wa.Width - 20), Math.Min(600, wa.Height - 40));
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;

            BuildItems();
            BuildLayout();
            FormStyler.StyleShell(this);

            // The timer must exist before FillGrid, because FillGrid reaches Schedule through
            // SelectionChanged. Stopping inside Tick makes each Schedule call produce exactly one
            // preview.
            timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) => { timer.Stop(); ShowPreview(); };
            FillGrid();
        }

        // -------------------------------------------------------------- فهرست طرح ها

        private void BuildItems()
        {
            // چاپ هر قالب نامه نگاری، صدور همان مکاتبه است؛ بنابرهمین به مجوز مشترک قالب نامه ها بسته است
            foreach (var list in listPrints)
                items.Add(new Item
                {
                    Kind = ItemKind.Report,
                    ReportKind = list.Kind,
                    Title = TrainingPrint.Title(list.Kind),
                    Group = "فهرست",
                    Description = list.Description,
                    ListData = list.Data
                });
            // With no course, only the list entries from listPrints are offered; the certificate,
            // custom prints, templates and course reports all need one.
            if (course == null)
                return;
            // This license flag gates both the letter-based custom prints and the list of letter
            // templates below.
            bool templates = clsLicenseModules.TemplatesForTraining;
            // گواهی: اگر برای آن قالب نامه نگاری انتخاب شده باشد همان قالب چاپ می شود؛
            // در غیراین صورت طرح پیش فرض خود نرم افزار
            int default_id = TrainingTemplates.TemplateFor(TrainingPrintKind.Certificate);
            // A positive template id makes the certificate a Template entry; otherwise it is the
            // built-in Certificate report. Either way it gets the same title, group, per-person
            // flag and copy count, stored under the Certificate kind.
            var certificate = default_id > 0
                ? new Item
                {
                    Kind = ItemKind.Template, TemplateId = default_id,
                    Description = "قالب نامه‌نگاری انتخاب‌شده برای گواهی"
                }
                : new Item
                {
                    Kind = ItemKind.Report, ReportKind = TrainingPrintKind.Certificate,
                    Description = TrainingPrint.Describe(TrainingPrintKind.Certificate)
                };
            certificate.Title = TrainingPrint.Title(TrainingPrintKind.Certificate);
            certificate.Group = "گواهی";
            certificate.PerPerson = true;
            certificate.LoadCopies = () => TrainingTemplates.CopiesFor(TrainingPrintKind.Certificate);
            certificate.SaveCopies = n => TrainingTemplates.SetCopiesFor(TrainingPrintKind.Certificate, n);
            items.Add(certificate);
            // Letter-based custom prints become Template entries using their LetterTemplateId, and
            // are skipped without the template license. All others stay Custom entries.
            foreach (TrainingCustomPrint custom in TrainingCustomPrint.All())
            {
                if (custom.IsLetter && !templates)
                    continue;
                var it = custom.IsLetter
                    ? new Item { Kind = ItemKind.Template, TemplateId = custom.LetterTemplateId }
                    : new Item { Kind = ItemKind.Custom, Custom = custom };
                it.Title = custom.Name;
                it.Group = "چاپ دلخواه";
                it.Description = custom.Describe();
                it.PerPerson = custom.PerPerson;
                it.LoadCopies = () => custom.Copies;
                // The count is set on the custom print object and then written back with Put.
                // Put's result decides whether RememberCopies reports success.
                it.SaveCopies = n =>
                {
                    custom.Copies = n;
                    return TrainingCustomPrint.Put(custom);
                };
                items.Add(it);
            }
            if (templates)
            {
                // If reading the templates fails, the failure is logged and the course reports
                // below are still added.
                try
                {
                    foreach (LetterTemplate template in LetterDb.Templates().Where(t => t.Active))
                    {
                        // The copy callbacks use this local id, so each entry reads and writes the
                        // count of its own template.
                        int id = template.Id;
                        items.Add(new Item
                        {
                            Kind = ItemKind.Template, TemplateId = id,
                            Title = template.Name, Group = "قالب نامه",
                            Description = LetterKit.KindName(template.Kind)
                                + (template.Mode == TemplateMode.Form ? "، فرم روی تصویر" : "")
                                + "؛ از قالب‌های نامه‌نگاری",
                            PerPerson = true,
                            LoadCopies = () => TrainingTemplates.CopiesForTemplate(id),
                            SaveCopies = n => TrainingTemplates.SetCopiesForTemplate(id, n)
                        });
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "قالب‌های نامه در فرم چاپ دوره");
                }
            }
            // Helper for the course-report group; blank marks an unfilled form, and sess ties a
            // sheet to one session.
            Func<TrainingPrintKind, string, string, bool, TrainingSession, Item> report =
                (kind, title, description, blank, sess) => new Item
                {
                    Kind = ItemKind.Report, ReportKind = kind,
                    Title = title, Group = "گزارش دوره", Description = description,
                    Blank = blank, Session = sess
                };
            items.Add(report(TrainingPrintKind.CourseSheet, TrainingPrint.Title(TrainingPrintKind.CourseSheet),
                TrainingPrint.Describe(TrainingPrintKind.CourseSheet), false, null));
            items.Add(report(TrainingPrintKind.Attendance, TrainingPrint.Title(TrainingPrintKind.Attendance),
                "با وضعیت ثبت‌شده هر جلسه", false, null));
            // Same Attendance kind as the entry above, but with Blank set, so Build asks for an
            // unfilled table.
            items.Add(report(TrainingPrintKind.Attendance, "جدول حضور و غیاب خالی",
                "برای پر کردن دستی سر کلاس", true, null));
            // Offered only when the caller passed a session. Its description numbers it by its
            // position in course.Sessions plus one, so the third session reads as session 3.
            if (session != null)
                items.Add(report(TrainingPrintKind.SessionSheet, "برگه امضای جلسه انتخاب‌شده",
                    clsDigits.Convert("جلسه " + (course.Sessions.IndexOf(session) + 1) + "، "
                        + clsDateInput.ToText(session.Date)), false, session));
            items.Add(report(TrainingPrintKind.SessionSheet, "برگه امضای همه جلسه‌ها (خالی)",
                "هر جلسه یک صفحه با ستون امضا", true, null));
        }

        // -------------------------------------------------------------- چیدمان

        private void BuildLayout()
        {
            var accent = TrainingKit.Accent;
            viewer = new StiViewerControl
            {
                Dock = DockStyle.Fill, ShowPrint = false, ShowOpen = false,
                ShowThumbsPanel = false, Visible = false
            };
            // پیش نمایش بزرگترین بخش فرم است و تمام ارتفاع را می گیرد
            lblPreview = new Label
            {
                Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter,
                Font = CheckFormKit.Regular(10F), ForeColor = CheckFormKit.Muted, BackColor = Color.White,
                Text = "یک طرح را از فهرست انتخاب کنید"
            };
            // The viewer and the placeholder label both fill the preview body; NoPreview and
            // ShowPreview switch which one is visible.
            var preview = CheckFormKit.Card("پیش‌نمایش چاپ", null, accent);
            preview.Dock = DockStyle.Fill;
            var previewBody = CheckFormKit.CardBody(preview);
            previewBody.Controls.Add(viewer);
            previewBody.Controls.Add(lblPreview);
            var leftScroll = new Panel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(14, 10, 8, 8),
                BackColor = CheckFormKit.PageBack
            };
            leftScroll.Controls.Add(preview);

            grid = CheckFormKit.Grid();
            grid.Name = "grdPrints";
            grid.MultiSelect = false; grid.ReadOnly = true;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            CheckFormKit.AddColumn(grid, "clmTitle", "طرح", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmGroup", "نوع", 95);
            // Every change of the current cell, including keyboard moves, reloads the side
            // controls and schedules a new preview.
            grid.CurrentCellChanged += (s, e) => SelectionChanged();
            // دوبار کلیک روی طرح، همان چاپ است
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) PrintNow(); };
            // Handled and SuppressKeyPress stop the grid from acting on Return itself, so Return
            // only prints the current entry.
            grid.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    PrintNow();
                }
            };
            lblInfo = new Label
            {
                Dock = DockStyle.Bottom, Height = 54, Padding = new Padding(12, 6, 12, 4),
                Font = CheckFormKit.Regular(8.75F), ForeColor = CheckFormKit.Muted, BackColor = Color.White
            };
            lblMembers = new Label
            {
                AutoSize = true, Font = CheckFormKit.Bold(8.75F), ForeColor = CheckFormKit.Ink,
                Margin = new Padding(8, 9, 0, 0)
            };
            txtCopies = LetterKit.NumberBox("txtCopies", 2);
            txtCopies.Width = 54;
            txtCopies.Margin = new Padding(0, 4, 0, 0);
            // Typing a count schedules a fresh preview unless the text is being set by
            // SelectionChanged.
            txtCopies.TextChanged += (s, e) => { if (!loading) Schedule(); };
            var labelCopies = new Label
            {
                AutoSize = true, Text = "تعداد نسخه هر نفر:", ForeColor = CheckFormKit.Ink,
                Font = CheckFormKit.Bold(8.75F), Margin = new Padding(8, 9, 4, 0)
            };
            lblTitle = new Label
            {
                AutoSize = true, Text = "سرفصل شماره نامه:", ForeColor = CheckFormKit.Ink,
                Font = CheckFormKit.Bold(8.75F), Margin = new Padding(8, 9, 4, 0)
            };
            cmbTitle = LetterKit.Combo("cmbTitle");
            cmbTitle.Width = 220;
            cmbTitle.Margin = new Padding(0, 4, 0, 0);
            // A title choice is saved at once, per template, and only for Template entries. Events
            // raised while FillTitles is filling the box are ignored.
            cmbTitle.SelectedIndexChanged += (s, e) =>
            {
                Item it = Current();
                var pick = cmbTitle.SelectedItem as LetterKit.Item;
                if (loading || it == null || it.Kind != ItemKind.Template || pick == null)
                    return;
                TrainingTemplates.SetTitleFor(it.TemplateId, (int)pick.Id);
            };
            var noteCopies = new Label
            {
                AutoSize = true, Text = "۲ = یک برگ بایگانی، یک برگ تحویل", ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8F), Margin = new Padding(8, 10, 0, 0)
            };
            btnDesign = LetterKit.ToolButton("طراحی این طرح", 59280, accent, DesignCurrent);
            var left = CheckFormKit.Card("طرح‌های چاپ", null, accent);
            left.Dock = DockStyle.Fill;
            var leftBody = CheckFormKit.CardBody(left);
            leftBody.Controls.Add(grid);
            leftBody.Controls.Add(lblInfo);
            // The copy, title and member-picking toolbars are placed only when there is a course.
            // Without one, txtCopies and cmbTitle still exist but are never shown.
            if (course != null)
            {
                leftBody.Controls.Add(LetterKit.Toolbar(labelCopies, txtCopies, noteCopies));
                leftBody.Controls.Add(LetterKit.Toolbar(lblTitle, cmbTitle));
                leftBody.Controls.Add(LetterKit.Toolbar(LetterKit.ToolButton("انتخاب نفرات", 59158,
                    accent, PickMembers), lblMembers));
            }
            var side = new Panel
            {
                Dock = DockStyle.Right, Width = 440,
                Padding = new Padding(8, 10, 14, 8), BackColor = CheckFormKit.PageBack
            };
            side.Controls.Add(left);

            lblMessage = new Label
            {
                Font = CheckFormKit.Regular(9F), AutoEllipsis = true
            };
            btnPrint = LetterKit.Button("btnSaveJaltelin", "چاپ", "F2", 59209, true, Color.White, 150, PrintNow);
            KitButton btnClose = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 59153, false, CheckFormKit.Danger, 110, Close);

            // In WinForms docking, controls added later claim their space first. Adding the fill
            // panel first leaves it whatever the side panel, footer and banner do not take.
            Controls.Add(leftScroll);
            Controls.Add(side);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { btnPrint, btnClose, btnDesign }));
            Controls.Add(CheckFormKit.Banner(course == null ? "چاپ آموزش" : "چاپ دوره «" + course.Title + "»",
                "طرح را انتخاب کنید؛ پیش‌نمایش همان‌جا دیده می‌شود و با «چاپ» تأیید می‌شود",
                TrainingKit.Glyph(59209), accent));
            ShowMembers();
        }

        // -------------------------------------------------------------- طرح‌های این فرم

        private void FillGrid()
        {
            // Rows.Add can move the current cell before the row's Tag is set, so SelectionChanged
            // is held off until every row carries its entry.
            loading = true;
            foreach (Item it in items)
            {
                int index = grid.Rows.Add(it.Title, it.Group);
                grid.Rows[index].Tag = it;
            }
            loading = false;
            if (grid.Rows.Count > 0)
            {
                grid.CurrentCell = grid.Rows[0].Cells[0];
                // Called explicitly because setting CurrentCell to a cell that is already current
                // may raise no event.
                SelectionChanged();
            }
        }

        private void ShowMembers()
        {
            // Shows the chosen members against the course total, for example 3 of 12.
            lblMembers.Text = course == null ? ""
                : clsDigits.Convert(members.Count + " نفر از " + course.Members.Count + " نفر");
        }

        private Item Current()
        {
            // Returns null when there is no current row or its Tag is not an entry; every caller
            // stops in that case.
            return grid.CurrentRow == null ? null : grid.CurrentRow.Tag as Item;
        }

        private void SelectionChanged()
        {
            if (loading) return;
            Item it = Current();
            if (it == null) return;
            loading = true;
            try
            {
                // A stored count below 1 is shown as 1. shownCopies records the value actually
                // shown, which RememberCopies later compares against. Only per-person entries let
                // the count be edited.
                int copies = Math.Max(1, it.LoadCopies());
                txtCopies.Text = clsDigits.Convert(copies.ToString(CultureInfo.InvariantCulture));
                shownCopies = copies;
                txtCopies.Enabled = it.PerPerson;
            }
            finally { loading = false; }
            lblInfo.Text = it.Description
                + (it.Kind == ItemKind.Template ? "\nبا «چاپ»، برای هر نفر نامه با شماره‌ی سرفصل انتخاب‌شده صادر و در دفتر نامه‌ها بایگانی می‌شود." : "");
            // The title box is refreshed for every entry, so it is hidden again when a
            // non-template entry is chosen.
            FillTitles(it);
            // طراحی برای همه طرح ها در دسترس است
            btnDesign.Enabled = true;
            Schedule();
        }

        // سرفصل فقط برای قالب نامه‌ی دوره لازم است و شماره‌ی همان سرفصل، شماره‌ی نفر می‌شود
        private void FillTitles(Item it)
        {
            // The title box appears only for Template entries within a course.
            bool show = it.Kind == ItemKind.Template && course != null;
            lblTitle.Visible = cmbTitle.Visible = show;
            if (!show) return;
            loading = true;
            try
            {
                cmbTitle.Items.Clear();
                LetterTemplate lettertemplate = LetterDb.Template(it.TemplateId);
                // The stored title for this template, or 0 when the template no longer exists. If
                // no title matches, the box is left without a selection.
                int choose = lettertemplate == null ? 0 : TrainingTemplates.TitleFor(lettertemplate);
                foreach (LetterTitle title in LetterDb.Titles())
                {
                    int pos = cmbTitle.Items.Add(new LetterKit.Item
                    {
                        Id = title.Id,
                        Text = title.Name + (title.Prefix.Length > 0 ? " (" + title.Prefix + ")" : "")
                    });
                    if (title.Id == choose)
                        cmbTitle.SelectedIndex = pos;
                }
            }
            finally { loading = false; }
        }

        // ---------------------------------------------------------------- پیش‌نمایش و چاپ

        private void Schedule()
        {
            // Stop followed by Start restarts the interval, so repeated changes within 300 ms keep
            // pushing the preview back until input pauses.
            timer.Stop();
            timer.Start();
        }

        /// <summary>
        /// Falls back to 1 for text that does not parse or lies outside 1 to 99, so "0" or "150"
        /// gives 1. PrintNow rejects such text before relying on this.
        /// </summary>
        private int Copies()
        {
            int n;
            return int.TryParse(LetterKit.Latin(txtCopies.Text), out n) && n >= 1 && n <= 99 ? n : 1;
        }

        // گزارش و قالب نامه و چاپ دلخواه یک طرح هستند
        private StiReport Build(Item it, IList<TrainingMember> use, int copies)
        {
            // ListData entries use the caller's own data, whatever their Kind. The other branches
            // build data from the course and the given members. Callers treat a null result as a
            // failed build.
            string title = it.Title;
            if (it.ListData != null)
                return TrainingPrint.Build(it.ReportKind, it.ListData());
            switch (it.Kind)
            {
            case ItemKind.Custom:
                return TrainingPrint.Build(it.Custom, new TrainingPrintData
                {
                    Title = title, Course = course, Courses = new List<TrainingCourse> { course },
                    Members = use.ToList(), Copies = it.PerPerson ? copies : 1
                });
            case ItemKind.Template:
                return TrainingTemplates.PreviewReport(course, it.TemplateId, use, copies, title);
            default:
                // The Certificate report always uses the standard certificate title.
                // Non-per-person reports get no member list and a single copy.
                return TrainingPrint.Build(it.ReportKind, new TrainingPrintData
                {
                    Title = it.Kind == ItemKind.Report && it.ReportKind == TrainingPrintKind.Certificate
                        ? TrainingPrint.Title(it.ReportKind) : title,
                    Course = course,
                    Members = it.PerPerson ? use.ToList() : null,
                    Blank = it.Blank, Session = it.Session,
                    Copies = it.PerPerson ? copies : 1
                });
            }
        }

        private void NoPreview(string text)
        {
            viewer.Visible = false;
            lblPreview.Text = text;
            lblPreview.Visible = true;
        }

        /// <summary>
        /// Per-person entries with no members show a hint instead of a report. Failures are logged,
        /// and their message is shown in the preview area rather than in a dialog.
        /// </summary>
        private void ShowPreview()
        {
            Item it = Current();
            if (it == null)
                return;
            if (it.PerPerson && members.Count == 0)
            {
                NoPreview("نفری انتخاب نشده است؛ «انتخاب نفرات» را بزنید");
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                // فقط چند نفر اول برای پیش نمایش تا دوره های بزرگ سریع باز شوند؛ با چاپ همه نفرات می روند
                StiReport report = Build(it,
                    members.Take(PreviewPeople).ToList(), it.PerPerson ? Copies() : 1);
                if (report == null)
                {
                    NoPreview(it.Kind == ItemKind.Template
                        ? "قالب نامه حذف شده است یا مجوز آن در دسترس نیست"
                        : "پیش‌نمایش ساخته نشد");
                    return;
                }
                // The report is rendered before it is given to the viewer, then zoomed to page
                // width.
                report.Render(false);
                viewer.Report = report;
                viewer.Visible = true;
                viewer.SetZoomPageWidth();
                lblPreview.Visible = false;
                // The note about the first PreviewPeople members appears only when more members
                // are chosen than the preview shows.
                LetterKit.Say(lblMessage, it.PerPerson && members.Count > PreviewPeople
                    ? "پیش‌نمایش " + PreviewPeople + " نفر اول است؛ چاپ برای همه " + members.Count + " نفر انجام می‌شود"
                    : "پیش‌نمایش آماده است", true);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "پیش‌نمایش چاپ آموزش «" + it.Title + "»");
                NoPreview("پیش‌نمایش ساخته نشد:\n" + ex.Message);
            }
            finally { Cursor = Cursors.Default; }
        }

        private void PickMembers()
        {
            // The dialog starts from the current members. Cancelling, or a null result, leaves
            // them unchanged.
            using (var pick = new frmTrainingMemberPick("نفرات چاپ", course, members))
            {
                if (pick.ShowDialog(this) != DialogResult.OK || pick.Result == null)
                    return;
                members = pick.Result;
            }
            ShowMembers();
            Schedule();
        }

        /// <summary>
        /// The count last loaded for or saved by the current entry; RememberCopies saves only when
        /// the count differs from it.
        /// </summary>
        private int shownCopies = 1;

        // تعداد نسخه هر طرح جدا نگه داشته می شود و فقط اگر عوض شده باشد ذخیره می شود
        private bool RememberCopies(Item it, int copies)
        {
            // Counts for non-per-person entries are never saved. If 2 was shown and 3 is printed,
            // SaveCopies(3) runs; on success the baseline becomes 3, so printing 3 again saves
            // nothing. A failed save returns false, and PrintNow stops.
            if (!it.PerPerson || copies == shownCopies) return true;
            if (!it.SaveCopies(copies)) return false;
            shownCopies = copies;
            return true;
        }

        /// <summary>
        /// Checks run in order: a strict 1 to 99 count for per-person entries, then a non-empty
        /// member list, then saving the count. Only after all three does printing proceed, and it
        /// uses every member rather than the preview sample.
        /// </summary>
        private void PrintNow()
        {
            Item it = Current();
            if (it == null)
                return;
            if (it.PerPerson)
            {
                int n;
                if (!int.TryParse(LetterKit.Latin(txtCopies.Text), out n) || n < 1 || n > 99)
                {
                    LetterKit.Say(lblMessage, "تعداد نسخه باید عددی از ۱ تا ۹۹ باشد.", false);
                    txtCopies.Focus();
                    return;
                }
            }
            if (it.PerPerson && members.Count == 0)
            {
                LetterKit.Say(lblMessage, "نفری انتخاب نشده است.", false);
                return;
            }
            int copies = it.PerPerson ? Copies() : 1;
            if (!RememberCopies(it, copies))
            {
                LetterKit.Say(lblMessage, "تعداد نسخه ذخیره نشد.", false);
                return;
            }
            // Template entries are not rendered here; they go to PrintTemplate, which issues them
            // through TrainingTemplates.
            if (it.Kind == ItemKind.Template)
            {
                PrintTemplate(it, copies);
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                StiReport report = Build(it, members, copies);
                if (report == null)
                {
                    LetterKit.Say(lblMessage, "چاپ ساخته نشد.", false);
                    return;
                }
                report.Render(false);
                report.Print(true);
                LetterKit.Say(lblMessage, "«" + it.Title + "» به چاپگر فرستاده شد", true);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ آموزش «" + it.Title + "»");
                AppMessageBox.Show(this, "چاپ با خطا روبرو شد:\n" + ex.Message, it.Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally { Cursor = Cursors.Default; }
        }

        // چاپ قالب نامه نگاری همان صدور آن است که در دفتر نامه ها هم بایگانی می شود
        private void PrintTemplate(Item it, int copies)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // A null return means success. Any other value is an error text shown in the
                // message area, while exceptions get a dialog.
                string error = TrainingTemplates.IssueAndPrint(this, course, members,
                    it.TemplateId, copies, it.Title);
                LetterKit.Say(lblMessage, error != null
                    ? error : "«" + it.Title + "» صادر و در دفتر نامه‌ها بایگانی شد", error == null);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "صدور و چاپ آموزش «" + it.Title + "»");
                AppMessageBox.Show(this, "چاپ با خطا روبرو شد:\n" + ex.Message, it.Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally { Cursor = Cursors.Default; }
        }

        // طراحی همین چاپ؛ چند نفر اول انتخاب شده برای پیش نمایش به طراح فرستاده می شوند
        private void DesignCurrent()
        {
            Item it = Current();
            // Opening a designer needs the tools.trainingprints access check.
            if (it == null || !clsAccess.Demand("tools.trainingprints", this))
                return;
            // List entries are designed with their own data. All other entries get sample data
            // built from the first PreviewPeople members.
            if (it.ListData != null)
            {
                try
                {
                    TrainingPrint.Design(this, it.ReportKind, it.ListData());
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "طراحی چاپ آموزش «" + it.Title + "»");
                    AppMessageBox.Show(this, "طراح باز نشد:\n" + ex.Message, it.Title,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // After the designer closes, the preview is rebuilt so changes to the layout show.
                // The error paths return before this point.
                Schedule();
                return;
            }
            // This data is used only for Custom and Report entries; templates are designed by id
            // with the course.
            var sample = members.Take(PreviewPeople).ToList();
            var data = new TrainingPrintData
            {
                Title = it.Title, Course = course, Courses = new List<TrainingCourse> { course },
                Members = sample, Blank = it.Blank, Session = it.Session
            };
            try
            {
                if (it.Kind == ItemKind.Template)
                    TrainingTemplates.Design(this, it.TemplateId, "", null, course);
                else if (it.Kind == ItemKind.Custom)
                    TrainingPrint.Design(this, it.Custom, data);
                else
                    TrainingPrint.Design(this, it.ReportKind, data);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "طراحی چاپ آموزش «" + it.Title + "»");
                AppMessageBox.Show(this, "طراح باز نشد:\n" + ex.Message, it.Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Schedule();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 prints from anywhere in the form, and returning true keeps the key from reaching
            // the focused control.
            if (keyData == Keys.F2)
            {
                PrintNow();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is disposed along with the form.
            if (disposing && timer != null) timer.Dispose();
            base.Dispose(disposing);
        }

        internal Action Deferred { get; private set; }
    }
}
