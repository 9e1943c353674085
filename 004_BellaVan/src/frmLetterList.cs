/*
 * Shows a register of letters and mission orders in one grid with four switchable views: letters,
 * people, templates and headings, and mission destinations. Reload reads the date range from the
 * database into letters and members, Apply filters them into shown, and Fill rebuilds the grid
 * columns and rows for the current view from shown. Each view is a regrouping of the same filtered
 * list, so changing a filter updates every view and the summary line. Print, edit, cancel and
 * delete act only on rows selected in the letters view. Rows in the other views can be opened as a
 * search back in the letters view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Letters;
using BellaVan.Forms_Report;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using Mask = ObvaVo.Windows.Forms.Mask;

namespace BellaVan
{
    /// <summary>
    /// دفتر نامه‌ها و احکام مأموریت به چهار نما
    /// (نامه‌ها / اشخاص / قالب‌ها و سرفصل‌ها / مقصدهای مأموریت).
    /// Enter در نمای نامه‌ها پیش‌نمایش است و در نماهای دیگر به «نامه‌ها» با جستجوی همان ردیف برمی‌گردد.
    /// </summary>
    public class frmLetterList : frmJaltelin
    {
        // ---------------- نماها ----------------
        private readonly List<SegmentButton> views = new List<SegmentButton>();
        /// <summary>
        /// Also indexes the views list; Fill sends any value above 2 to the destinations view.
        /// </summary>
        private int view;            // 0 نامه‌ها 1 اشخاص 2 قالب‌ها 3 مقصدها
        private MaskedTextBox mskFrom, mskTo;
        private ComboBox cmbKind, cmbStatus, cmbTitle, cmbTemplate;
        private TextBox txtSearch;
        private DataGridView grid;
        private Label lblSummary;
        private Panel listCard;
        private KitButton btnPreview, btnPrint, btnEdit, btnCancel, btnDelete;
        /// <summary>
        /// Every letter in the loaded date range, unfiltered; Apply derives shown from it, and
        /// print and delete update it in place.
        /// </summary>
        private List<Letter> letters = new List<Letter>();
        /// <summary>
        /// The filtered subset that every Fill method and the summary read from.
        /// </summary>
        private List<Letter> shown = new List<Letter>();
        /// <summary>
        /// Recipients keyed by letter Id; a letter with no entry falls back to its own recipient in
        /// PeopleOf.
        /// </summary>
        private Dictionary<long, List<LetterMember>> members = new Dictionary<long, List<LetterMember>>();
        private FieldPanel filtersPanel;
        private Label lblMessage;
        /// <summary>
        /// True while OnLoad fills the combos, so their SelectedIndexChanged events and Apply do
        /// nothing until all filters hold their initial "all" choice.
        /// </summary>
        private bool loading;

        public frmLetterList()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "دفتر نامه‌ها و احکام";
            var area = Screen.PrimaryScreen.WorkingArea;
            // Clamps the start size to the working area, e.g. a 1366-pixel-wide area gives
            // min(1460, 1346) = 1346.
            ClientSize = new Size(Math.Min(1460, area.Width - 20), Math.Min(860, area.Height - 40));
            this.MinimumSize = new Size(Math.Min(1100, Screen.PrimaryScreen.WorkingArea.Width - 20), Math.Min(600, Screen.PrimaryScreen.WorkingArea.Height - 40));
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = CheckFormKit.PageBack;
            this.RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            var accent = LetterKit.Accent;
            // Both date boxes start with just the century prefix; OnLoad replaces them with the
            // report range through SetReportRange.
            mskFrom = new MaskedTextBox { Name = "mskFrom", Masked = Mask.Date, Text = "13", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            mskTo = new MaskedTextBox { Name = "mskTo", Masked = Mask.Date, Text = "13", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            clsDateInput.Mark(mskFrom, DateRole.ReportStart);
            clsDateInput.Mark(mskTo, DateRole.ReportEnd);

            cmbKind = LetterKit.Combo("cmbKind");
            // The item Ids match the numeric values Apply compares with l.Kind, with 0 meaning no
            // filtering.
            cmbKind.Items.AddRange(new object[] { new LetterKit.Item { Id = 0, Text = "همه" }, new LetterKit.Item { Id = 1, Text = "نامه" }, new LetterKit.Item { Id = 2, Text = "حکم ماموریت" } });
            cmbStatus = LetterKit.Combo("cmbStatus");
            // Id 3 means issued and never printed, which Apply checks through PrintCount == 0.
            cmbStatus.Items.AddRange(new object[] { new LetterKit.Item { Id = 0, Text = "همه" }, new LetterKit.Item { Id = 1, Text = "صادرشده" }, new LetterKit.Item { Id = 2, Text = "باطل" }, new LetterKit.Item { Id = 3, Text = "چاپ‌نشده" } });
            cmbTitle = LetterKit.Combo("cmbTitle");
            cmbTemplate = LetterKit.Combo("cmbTemplate");
            txtSearch = new TextBox { Name = "txtSearch", RightToLeft = RightToLeft.Yes, MaxLength = 80 };
            foreach (var combo in new[] { cmbKind, cmbStatus, cmbTitle, cmbTemplate })
                combo.SelectedIndexChanged += (s, e) => { if (!loading) Apply(); };
            // Unlike the combos, this handler does not check loading itself; Apply returns early
            // on its own while loading is set.
            txtSearch.TextChanged += (s, e) => Apply();
            // Down or Enter moves focus into the grid only when it has rows; the key is swallowed
            // so it does not also move the caret or beep.
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Return) { if (grid.Rows.Count > 0) { e.Handled = e.SuppressKeyPress = true; grid.Focus(); } } };

            filtersPanel = new FieldPanel();
            filtersPanel.Add(0, "از تاریخ", mskFrom, 112);
            filtersPanel.Add(0, "تا تاریخ", mskTo, 112);
            filtersPanel.Add(0, "نوع", cmbKind, 120);
            filtersPanel.Add(0, "وضعیت", cmbStatus, 110);
            filtersPanel.Add(0, "سرفصل", cmbTitle, 150);
            filtersPanel.Add(0, "قالب", cmbTemplate, 190);
            filtersPanel.Add(0, "جستجو (نام، کد ملی، شماره، موضوع، مقصد)", txtSearch, 0);
            var btnLoad = LetterKit.ToolButton("نمایش (F5)", 59180, accent, Reload);

            lblSummary = new Label();
            listCard = CheckFormKit.Card("نامه‌ها", lblSummary, accent);
            listCard.Margin = new Padding(0, 8, 0, 8);
            lblSummary.Width = 640;

            grid = CheckFormKit.Grid();
            grid.Name = "grdLetters";
            grid.MultiSelect = true;
            // RowIndex -1 is the header row, so double-clicking a header does nothing.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Activate(); };
            grid.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; Activate(); }
                else if (e.KeyCode == Keys.Delete) { e.Handled = true; DoDelete(); }
            };
            // Selection drives which footer buttons are enabled, so every redraw or click re-runs
            // ShowState.
            grid.SelectionChanged += (s, e) => ShowState();
            grid.CellFormatting += (s, e) =>
            {
                // Only letter rows carry a Letter in Tag, so the styling applies to the letters
                // view alone.
                if (view != 0 || e.RowIndex < 0) return;
                var l = grid.Rows[e.RowIndex].Tag as Letter;
                if (l == null || l.Status != LetterStatus.Cancelled) return;
                e.CellStyle.ForeColor = CheckFormKit.Muted;
                // Cancelled letters stay listed but are drawn muted and struck through.
                e.CellStyle.Font = e.CellStyle.Font == null ? null : new Font(e.CellStyle.Font, FontStyle.Strikeout);
            };

            var nav = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 44, RightToLeft = RightToLeft.Yes, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Padding = new Padding(10, 7, 10, 0), BackColor = Color.White };
            foreach (var t in new[] { "نامه‌ها", "اشخاص", "قالب‌ها و سرفصل‌ها", "مقصدهای ماموریت" })
            {
                var b = new SegmentButton(t) { Font = CheckFormKit.Regular(9F), Margin = new Padding(4, 0, 0, 0) };
                b.Width = TextRenderer.MeasureText(t, b.Font).Width + 30;
                // The index is copied into a fresh local each pass, so each button's closure keeps
                // its own view number: the first button opens view 0, the fourth view 3.
                int index = views.Count;
                b.Click += (s, e) => SetView(index);
                views.Add(b);
                nav.Controls.Add(b);
            }
            nav.Controls.Add(btnLoad);
            var body = CheckFormKit.CardBody(listCard);
            body.Controls.Add(grid);
            body.Controls.Add(nav);
            var root = CheckFormKit.Root(new float[1]);
            root.Controls.Add(listCard, 0, 0);

            lblMessage = new Label { Font = CheckFormKit.Regular(9F), AutoEllipsis = true };
            btnPreview = LetterKit.Button("btnPreview", "پیش‌نمایش", "F6", 59536, true, Color.White, 140, () => PrintSelected(true));
            btnPrint = LetterKit.Button("btnPrint", "چاپ نامه‌ها", "F4", 59209, false, accent, 140, () => PrintSelected(false));
            btnEdit = LetterKit.Button("btnEditLetter", "اصلاح متن", null, 59151, false, accent, 130, EditLetter);
            btnCancel = LetterKit.Button("btnCancelLetter", "ابطال / برگرداندن", null, 59608, false, LetterKit.MissionAccent, 170, ToggleCancel);
            btnDelete = LetterKit.Button("btnDeleteJaltelin", "حذف", null, 59213, false, CheckFormKit.Danger, 100, DoDelete);
            var btnNew = LetterKit.Button("btnNewJaltelin", "صدور تازه", "Insert", 59152, false, CheckFormKit.Accent, 130, NewLetter);
            var btnReport = LetterKit.Button("btnReportPrint", "چاپ گزارش", "F9", 59897, false, CheckFormKit.Accent, 130, PrintReport);
            var btnExcel = LetterKit.Button("btnExcel", "خروجی Excel", null, 59402, false, CheckFormKit.Success, 130, Export);
            var btnSetup = LetterKit.Button("btnPrintSetup", "تنظیم جای چاپ", null, 59557, false, CheckFormKit.Accent, 150, PrintSetup);
            var btnExit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 59153, false, CheckFormKit.Danger, 100, Close);
            var banner = CheckFormKit.Banner(this.Text, "Enter یا دوبار کلیک: پیش‌نمایش   •   چند ردیف را با Ctrl/Shift انتخاب کنید و یک‌جا چاپ کنید   •   F5 نمایش", LetterKit.Glyph(59897), accent);
            this.Controls.Add(root);
            this.Controls.Add(filtersPanel);
            var footer = CheckFormKit.Footer(lblMessage, new[] { btnPreview, btnPrint, btnEdit, btnCancel, btnDelete, btnNew, btnReport, btnExcel, btnSetup, btnExit });
            this.Controls.Add(footer);
            this.Controls.Add(banner);
            // The returned object describes the footer buttons; Describe gives extra text for five
            // of them and null for the rest.
            var screenBack = clsDocActions.AttachFooter(this, footer, btnExit, btnPreview, btnPrint, btnEdit, btnCancel, btnDelete, btnNew, btnReport, btnExcel, btnSetup);
            screenBack.Glyph = LetterKit.Glyph(59897);
            screenBack.Accent = accent;
            screenBack.Title = () => this.Text;
            screenBack.Describe = b =>
            {
                if (b == btnPrint) return "نامه‌های انتخاب‌شده روی چاپگر (تعداد چاپ ثبت می‌شود)";
                if (b == btnCancel) return "نامه باطل در دفتر می‌ماند و با مهر «باطل شد» چاپ می‌شود؛ در جمع ماموریت‌ها حساب نمی‌شود";
                if (b == btnDelete) return "حذف از دفتر؛ از «لاگ سیستم» قابل بازگرداندن است";
                if (b == btnSetup) return "چاپگر و جابه‌جایی افقی و عمودی چاپ نامه‌ها برای همین کامپیوتر، با چاپ آزمایشی";
                if (b == btnReport) return "چاپ همین جدول با فیلترها";
                return null;
            };
            CheckFormKit.AddBannerActions(banner, screenBack);
        }

        // ---------------- بار داده ----------------
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            filtersPanel.Arrange();
            // Runs before the first Reload so the initial load uses the default report range
            // rather than the bare prefix.
            clsDateInput.SetReportRange(mskFrom, mskTo);
            loading = true;
            cmbKind.SelectedIndex = 0;
            cmbStatus.SelectedIndex = 0;
            try
            {
                // Any failure while loading headings or templates is only logged, and the form
                // still opens with whatever items were added.
                LetterDb.Ensure();
                cmbTitle.Items.Add(new LetterKit.Item { Id = 0, Text = "همه" });
                foreach (var t in LetterDb.Titles()) cmbTitle.Items.Add(new LetterKit.Item { Id = t.Id, Text = t.Name });
                cmbTemplate.Items.Add(new LetterKit.Item { Id = 0, Text = "همه" });
                foreach (var t in LetterDb.Templates()) cmbTemplate.Items.Add(new LetterKit.Item { Id = t.Id, Text = t.Name });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فیلترهای دفتر نامه‌ها"); }
            // If nothing was added because of an error, the combo is left with no selection (-1)
            // instead of throwing on index 0.
            cmbTitle.SelectedIndex = cmbTitle.Items.Count > 0 ? 0 : -1;
            cmbTemplate.SelectedIndex = cmbTemplate.Items.Count > 0 ? 0 : -1;
            loading = false;
            // SetView draws the grid once from the still-empty shown list; Reload then loads and
            // redraws.
            SetView(0);
            Reload();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtSearch.Focus();
        }

        private void SetView(int index)
        {
            // Sets the view before Fill, because Fill and every Fill method switch on it.
            view = index;
            for (int i = 0; i < views.Count; i++) views[i].Selected = i == index;
            CheckFormKit.SetCardTitle(listCard, views[index].Text);
            Fill();
        }

        /// <summary>بازهٔ تاریخ را از دیتابیس می‌خواند.</summary>
        private void Reload()
        {
            // Either date may come back null; the null is passed on to LetterDb.Letters unchanged.
            DateTime? from = CheckReports.ParseDate(mskFrom.Text);
            DateTime? to = CheckReports.ParseDate(mskTo.Text);
            Cursor = Cursors.WaitCursor;
            try
            {
                letters = LetterDb.Letters(from, to);
                members = LetterDb.MembersOf(letters);
            }
            catch (Exception ex)
            {
                // On a read error both caches are reset to empty so the grid shows nothing rather
                // than stale rows.
                clsErrorLog.Write(ex, "خواندن دفتر نامه‌ها");
                letters = new List<Letter>();
                members = new Dictionary<long, List<LetterMember>>();
            }
            finally { Cursor = Cursors.Default; }
            // Apply runs even after a failure, so the grid and summary always match the lists just
            // set.
            Apply();
        }

        /// <summary>گیرندگان یک سند؛ سند بدون فهرست افراد، خود گیرنده را تنها فرد می‌گیرد.</summary>
        private List<LetterMember> PeopleOf(Letter l)
        {
            List<LetterMember> list;
            if (members.TryGetValue(l.Id, out list)) return list;
            return new List<LetterMember>
            {
                new LetterMember { CustomerId = l.CustomerId, Name = l.RecipientName, NationalCode = l.NationalCode, PersonalCode = l.PersonalCode }
            };
        }

        private void Apply()
        {
            // Guards against events fired while OnLoad is setting up the combos.
            if (loading) return;
            long kind = LetterKit.SelectedId(cmbKind), status = LetterKit.SelectedId(cmbStatus);
            long title = LetterKit.SelectedId(cmbTitle), templateId = LetterKit.SelectedId(cmbTemplate);
            string key = txtSearch.Text.Trim();
            // All active filters are combined with AND; a zero Id or an empty search key turns its
            // test off. For example, status 3 with kind 2 keeps only mission orders that are
            // issued and have PrintCount 0.
            shown = letters.Where(l =>
                (kind == 0 || (long)l.Kind == kind)
                && (status == 0
                    || (status == 1 && l.Status == LetterStatus.Issued)
                    || (status == 2 && l.Status == LetterStatus.Cancelled)
                    || (status == 3 && l.PrintCount == 0 && l.Status == LetterStatus.Issued))
                && (title == 0 || l.TitleId == title)
                && (templateId == 0 || l.TemplateId == templateId)
                && (key.Length == 0 || ArchiveKit.Matches(string.Join(" ",
                    new[] { l.NumberText, l.RecipientName, l.NationalCode, l.PersonalCode, l.Subject, l.Mission.Destination, l.Description, string.Join(" ", PeopleOf(l).Select(m => m.Name + " " + m.NationalCode)) }), key))).ToList();
            Fill();
        }

        /// <summary>
        /// Formats an optional date, giving an empty cell when there is no value.
        /// </summary>
        private static string D(DateTime? d) { return d.HasValue ? clsDateInput.ToText(d.Value) : ""; }

        // ---------------- پر کردن نماها ----------------
        private void Fill()
        {
            // Columns are cleared as well as rows because each view has its own column set.
            grid.Columns.Clear();
            grid.Rows.Clear();
            switch (view)
            {
                case 0: FillLetters(); break;
                case 1: FillPersons(); break;
                case 2: FillTemplates(); break;
                default: FillDestinations(); break;
            }
            // Cancelled letters count in the first total and in the cancelled total, but not in
            // missions, person-days or unprinted.
            var issued = shown.Where(l => l.Status == LetterStatus.Issued).ToList();
            int missions = issued.Count(l => l.Kind == LetterKind.Mission);
            // Person-days multiply each issued mission's days by its recipient count, e.g. a 3-day
            // order for 4 people adds 12.
            int days = issued.Where(l => l.Kind == LetterKind.Mission).Sum(l => l.Mission.Days * PeopleOf(l).Count);
            lblSummary.Text = clsDigits.Convert(shown.Count.ToString("#,0") + " نامه   •   " + missions.ToString("#,0") + " حکم ماموریت   •   " + days.ToString("#,0") + " نفر-روز ماموریت   •   " + issued.Count(l => l.PrintCount == 0).ToString("#,0") + " چاپ‌نشده   •   " + shown.Count(l => l.Status == LetterStatus.Cancelled).ToString("#,0") + " باطل");
            // The grid was just rebuilt, so the button states are refreshed against the new
            // selection.
            ShowState();
        }

        private DataGridViewTextBoxColumn Col(string name, string header, int width, bool fill = false)
        {
            var c = CheckFormKit.AddColumn(grid, name, header, width);
            // A fill column stretches into spare width but never shrinks below its given width.
            if (fill) { c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; c.MinimumWidth = width; }
            return c;
        }

        private void FillLetters()
        {
            var num = Col("clmNumber", "شماره", 90); num.DefaultCellStyle.Font = CheckFormKit.Bold(8.75F);
            Col("clmDate", "تاریخ", 86);
            Col("clmKind", "نوع", 86);
            Col("clmTitle", "سرفصل", 100);
            Col("clmRecipient", "گیرنده", 180, true);
            Col("clmCode", "کد ملی", 100);
            Col("clmSubject", "موضوع", 180, true);
            Col("clmDestination", "مقصد", 100);
            Col("clmFrom", "از", 82);
            Col("clmTo", "تا", 82);
            Col("clmDays", "روز", 46);
            Col("clmPrint", "چاپ", 46);
            Col("clmStatus", "وضعیت", 70);
            Col("clmUser", "کاربر", 90);
            foreach (var l in shown)
            {
                bool mission = l.Kind == LetterKind.Mission;
                // The values must follow the column order added above; destination is blanked for
                // plain letters, while the from, to and day cells are shown whenever the letter
                // has them.
                int r = grid.Rows.Add(new object[] { l.NumberText, D(l.Date), LetterKit.KindName(l.Kind), l.TitleName, l.RecipientName, l.NationalCode, l.Subject, mission ? l.Mission.Destination : "", D(l.Mission.From), D(l.Mission.To), l.Mission.Days > 0 ? l.Mission.Days.ToString() : "", l.PrintCount == 0 ? "-" : l.PrintCount.ToString(), l.Status == LetterStatus.Cancelled ? "باطل" : "صادرشده", l.UserName });
                // Tag links the row back to its Letter; SelectedLetters, CellFormatting and the
                // print actions depend on it.
                grid.Rows[r].Tag = l;
                if (mission) grid.Rows[r].Cells["clmKind"].Style.ForeColor = LetterKit.MissionAccent;
                // Issued letters never printed get their print cell in the danger colour.
                if (l.PrintCount == 0 && l.Status == LetterStatus.Issued) grid.Rows[r].Cells["clmPrint"].Style.ForeColor = CheckFormKit.Danger;
            }
        }

        /// <summary>یک فردِ واقعی؛ سندِ قدیمیِ بدون شناسایه با نام تجمیع می‌شود.</summary>
        private sealed class PersonSum { public int Letters, Missions, Days; public DateTime Last; public string Name = "", Code = "", LastDestination = ""; }

        private void FillPersons()
        {
            var name = Col("clmName", "نام", 220, true); name.DefaultCellStyle.Font = CheckFormKit.Bold(8.75F);
            Col("clmCode", "کد ملی", 110);
            Col("clmLetters", "نامه", 70);
            Col("clmMissions", "حکم ماموریت", 100);
            Col("clmDays", "روز ماموریت", 100);
            Col("clmLast", "آخرین نامه", 100);
            Col("clmDestination", "آخرین مقصد", 160);
            var sum = new Dictionary<string, PersonSum>();
            // Only issued letters are counted, so cancelled ones add nothing to a person's totals.
            foreach (var l in shown.Where(x => x.Status == LetterStatus.Issued))
            {
                foreach (var p in PeopleOf(l))
                {
                    // The identity key prefers the customer Id, then the normalized national code,
                    // then the trimmed name; the prefixes keep an Id and a code with the same
                    // digits from merging.
                    string key = p.CustomerId != 0 ? "id:" + p.CustomerId : (LetterDb.NormalizeCode(p.NationalCode).Length > 0 ? "nc:" + LetterDb.NormalizeCode(p.NationalCode) : "nm:" + p.Name.Trim());
                    PersonSum x;
                    // The first letter seen for a key sets the displayed name and code; later
                    // letters never change them.
                    if (!sum.TryGetValue(key, out x)) sum[key] = x = new PersonSum { Name = p.Name, Code = p.NationalCode };
                    if (l.Kind == LetterKind.Mission) { x.Missions++; x.Days += l.Mission.Days; } else x.Letters++;
                    // Last starts at the minimum DateTime, so the first letter always sets it; a
                    // later non-mission letter moves Last but leaves LastDestination at the
                    // previous mission's destination.
                    if (l.Date >= x.Last) { x.Last = l.Date; if (l.Kind == LetterKind.Mission) x.LastDestination = l.Mission.Destination; }
                }
            }
            // Most mission days first, then the most letters of both kinds, then by name.
            foreach (var x in sum.Values.OrderByDescending(v => v.Days).ThenByDescending(v => v.Letters + v.Missions).ThenBy(v => v.Name))
            {
                var row = grid.Rows.Add(new object[] { x.Name, x.Code, x.Letters.ToString("#,0"), x.Missions.ToString("#,0"), x.Days.ToString("#,0"), D(x.Last), x.LastDestination });
                // Tag holds the PersonSum, not a Letter, so SelectedLetters ignores these rows.
                grid.Rows[row].Tag = x;
            }
        }

        private void FillTemplates()
        {
            Col("clmTitle", "سرفصل", 140);
            var tpl = Col("clmTemplate", "قالب", 220, true); tpl.DefaultCellStyle.Font = CheckFormKit.Bold(8.75F);
            Col("clmKind", "نوع", 100);
            Col("clmCount", "نامه", 80);
            Col("clmPeople", "نفر", 80);
            Col("clmUnprinted", "چاپ‌نشده", 90);
            Col("clmCancelled", "باطل", 70);
            Col("clmRange", "شماره‌ها", 160);
            // Groups by heading, template and kind together, so one template used for both kinds
            // appears on two rows; cancelled letters count here too.
            foreach (var g in shown.GroupBy(l => new { l.TitleName, l.TemplateName, l.Kind }).OrderBy(g => g.Key.TitleName).ThenBy(g => g.Key.TemplateName))
            {
                // Ordered by Number so the range column shows the lowest and highest number, e.g.
                // "12 to 30", or a single number when the group has one letter.
                var part = g.OrderBy(l => l.Number).ToList();
                // An empty template name gets a placeholder in parentheses, which Activate treats
                // as no search term.
                grid.Rows.Add(new object[] { g.Key.TitleName, g.Key.TemplateName.Length == 0 ? "(قالب حذف‌شده)" : g.Key.TemplateName, LetterKit.KindName(g.Key.Kind), part.Count.ToString("#,0"), part.Sum(l => PeopleOf(l).Count).ToString("#,0"), part.Count(l => l.PrintCount == 0 && l.Status == LetterStatus.Issued).ToString("#,0"), part.Count(l => l.Status == LetterStatus.Cancelled).ToString("#,0"), part.First().NumberText + (part.Count > 1 ? " تا " + part.Last().NumberText : "") });
            }
        }

        private void FillDestinations()
        {
            var dest = Col("clmDestination", "مقصد", 200, true); dest.DefaultCellStyle.Font = CheckFormKit.Bold(8.75F);
            Col("clmCount", "حکم", 80);
            Col("clmPeople", "نفر", 80);
            Col("clmDays", "نفر-روز", 90);
            Col("clmVehicle", "وسیله‌ها", 200);
            Col("clmLast", "آخرین", 100);
            // Only issued mission orders count; destinations are trimmed and null becomes empty,
            // so "Tabriz" and " Tabriz" share a row, and the busiest destination comes first.
            foreach (var g in shown.Where(l => l.Kind == LetterKind.Mission && l.Status == LetterStatus.Issued).GroupBy(l => (l.Mission.Destination ?? "").Trim()).OrderByDescending(g => g.Count()))
            {
                var part = g.ToList();
                // Lists at most four distinct non-empty vehicles per destination; the last column
                // is the latest order date in the group.
                grid.Rows.Add(new object[] { g.Key.Length == 0 ? "(بدون مقصد)" : g.Key, part.Count.ToString("#,0"), part.Sum(l => PeopleOf(l).Count).ToString("#,0"), part.Sum(l => l.Mission.Days * PeopleOf(l).Count).ToString("#,0"), string.Join("، ", part.Select(l => l.Mission.Vehicle).Where(v => v.Length > 0).Distinct().Take(4)), D(part.Max(l => l.Date)) });
            }
        }

        private List<Letter> SelectedLetters()
        {
            // Outside the letters view rows are not letters, so every action that needs a
            // selection is off there.
            if (view != 0) return new List<Letter>();
            // Sorted by date then number so batch printing follows register order whatever order
            // the rows were clicked in.
            return grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Tag as Letter).Where(l => l != null).OrderBy(l => l.Date).ThenBy(l => l.Number).ToList();
        }

        private void ShowState()
        {
            int n = SelectedLetters().Count;
            // Preview, print, cancel and delete work on any non-empty selection, while editing
            // needs exactly one letter.
            btnPrint.Enabled = btnPreview.Enabled = n > 0;
            btnCancel.Enabled = btnDelete.Enabled = n > 0;
            btnEdit.Enabled = n == 1;
        }

        /// <summary>Enter: در نامه‌ها همان پیش‌نمایش؛ در بقیه نماها دوباره نامه‌های همان گروه با این فیلتر.</summary>
        private void Activate()
        {
            if (view == 0) { PrintSelected(true); return; }
            var row = grid.CurrentRow;
            if (row == null) return;
            // The person view searches by national code, the template view by template name and
            // the destination view by destination.
            string value = view == 1 ? Convert.ToString(row.Cells["clmCode"].Value) : view == 2 ? Convert.ToString(row.Cells["clmTemplate"].Value) : Convert.ToString(row.Cells["clmDestination"].Value);
            // People without a national code are searched by name instead.
            if (view == 1 && value.Trim().Length == 0) value = Convert.ToString(row.Cells["clmName"].Value);
            SetView(0);
            // Placeholder labels start with "(", so they clear the search instead of being
            // searched for.
            txtSearch.Text = value.StartsWith("(", StringComparison.Ordinal) ? "" : value;
            // Assigning the text runs Apply through TextChanged only when it actually changes;
            // clearing an already empty box does not, so Apply is called here directly.
            if (view == 0 && value.StartsWith("(", StringComparison.Ordinal)) Apply();
        }

        private List<Letter> WithBody(List<Letter> list)
        {
            Cursor = Cursors.WaitCursor;
            // Loads the full letters with their bodies by Id; the finally restores the cursor even
            // if the read throws.
            try { return LetterDb.LettersWithBody(list.Select(l => l.Id)); }
            finally { Cursor = Cursors.Default; }
        }

        private void PrintSetup()
        {
            // The dialog is modal and disposed when it closes.
            using (var f = new frmLetterPrintSetup()) f.ShowDialog(this);
        }

        private void PrintSelected(bool preview)
        {
            var list = SelectedLetters();
            if (list.Count == 0) return;
            var pages = WithBody(list);
            // The prompt receives the full letters and can stop printing before anything is built.
            if (!frmLetterPrintAsk.Ask(this, pages)) return;
            foreach (var p in pages)
            {
                var shown = letters.FirstOrDefault(x => x.Id == p.Id);
                // Copies the values from the full letter back onto the cached letter with the same
                // Id.
                if (shown != null) shown.Values = p.Values;
            }
            var prepared = LetterBuilder.Pages(pages);
            string title = list.Count == 1 ? LetterKit.KindName(list[0].Kind) + " شماره " + list[0].NumberText : list.Count + " نامه";
            if (!LetterPrint.AskBackground(this, Text, prepared)) return;
            // Called with the Ids actually printed: the database count and the cached PrintCount
            // both go up by one, then BeginInvoke queues Fill on the form's thread instead of
            // running it inside the callback.
            Action<List<long>> done = ids =>
            {
                LetterDb.MarkPrinted(ids);
                foreach (var l in letters.Where(x => ids.Contains(x.Id))) l.PrintCount++;
                BeginInvoke(new Action(Fill));
            };
            if (preview) LetterPrint.Preview(this, prepared, title, done); else LetterPrint.Print(this, prepared, title, done);
        }

        private void EditLetter()
        {
            var list = SelectedLetters();
            // Editing needs exactly one selected letter in the letters view.
            if (list.Count != 1) return;
            var l = WithBody(list).FirstOrDefault();
            if (l == null) return;
            // Form-style letters and cancelled letters are refused with a message before any
            // editor opens.
            if (l.IsForm) { AppMessageBox.Show(this, "نامه حالت فرم متن ندارد؛ برای تغییر مقدارها آن را باطل و دوباره صادر کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (l.Status == LetterStatus.Cancelled) { AppMessageBox.Show(this, "نامه باطل‌شده اصلاح نمی‌شود.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            List<string> tokens;
            // Field markers in the stored body become tokens for the editor, and the tokens list
            // carries them back through TokensToMarkers after editing.
            string text = LetterFields.MarkersToTokens(l.Body, out tokens);
            using (var edit = new frmLetterBodyEdit("اصلاح نامه شماره " + clsDigits.Convert(l.NumberText) + " — " + l.RecipientName, text, LetterDb.Paper(l.PaperId), null))
            {
                // A cancelled dialog or a missing RTF result leaves the stored letter unchanged.
                if (edit.ShowDialog(this) != DialogResult.OK || edit.Rtf == null) return;
                l.Body = LetterFields.TokensToMarkers(edit.Rtf, tokens);
            }
            // The confirmation shows only when UpdateLetter reports success.
            if (LetterDb.UpdateLetter(l)) LetterKit.Say(lblMessage, "نامه شماره " + l.NumberText + " اصلاح شد.", true);
        }

        private void ToggleCancel()
        {
            var list = SelectedLetters();
            if (list.Count == 0) return;
            // If any selected letter is issued the action cancels, and only the issued ones are
            // touched; otherwise every selected letter is cancelled and gets restored. For
            // example, two issued and one cancelled letter means two get cancelled.
            bool cancel = list.Any(l => l.Status == LetterStatus.Issued);
            var part = list.Where(l => l.Status == (cancel ? LetterStatus.Issued : LetterStatus.Cancelled)).ToList();
            string reason = "";
            if (cancel)
            {
                reason = AppInputBox.Show(this, "ابطال نامه", clsDigits.Convert(part.Count + " نامه باطل می‌شود. دلیل ابطال:"), "");
                // A null from the input box aborts; an empty reason is still accepted.
                if (reason == null) return;
            }
            else if (AppMessageBox.Show(this, clsDigits.Convert(part.Count + " نامه از ابطال برگردد؟"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            if (!LetterDb.SetCancelled(part, cancel, reason)) return;
            // Fill redraws from the current shown list without re-running the filters.
            Fill();
            LetterKit.Say(lblMessage, part.Count + " نامه " + (cancel ? "باطل شد." : "از ابطال برگشت."), true);
        }

        private void DoDelete()
        {
            var list = SelectedLetters();
            // The delete permission is checked before the confirmation, so a refused user never
            // sees it.
            if (list.Count == 0 || !clsAccess.Demand("tools.letters.delete", this)) return;
            if (AppMessageBox.Show(this, clsDigits.Convert(list.Count + " نامه از دفتر حذف شود؟\n(شماره‌شان دوباره داده نمی‌شود و از «لاگ سیستم» قابل بازگرداندن است؛ معمولاً «ابطال» بهتر است.)"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            if (!LetterDb.Delete(list)) return;
            var ids = new HashSet<long>(list.Select(l => l.Id));
            // Deleted letters are removed from the full cache and Apply rebuilds shown from it, so
            // they leave every view.
            letters.RemoveAll(l => ids.Contains(l.Id));
            Apply();
            LetterKit.Say(lblMessage, list.Count + " نامه حذف شد.", true);
        }

        private void NewLetter()
        {
            // Opens the issue form non-modally, owned by this form's owner or top-level control
            // when there is one.
            new frmLetterIssue().Show(Owner ?? TopLevelControl ?? (IWin32Window)this);
        }

        // ---------------- گزارش و Excel ----------------
        private List<string[]> VisibleRows(out string[] headers)
        {
            // Only visible columns are taken, in on-screen display order, so the report and export
            // match what the user sees.
            var cols = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            headers = cols.Select(c => c.HeaderText).ToArray();
            var rows = new List<string[]>();
            // Cells are read by each column's own Index, because the display order can differ from
            // the column order.
            foreach (DataGridViewRow r in grid.Rows) rows.Add(cols.Select(c => Convert.ToString(r.Cells[c.Index].Value)).ToArray());
            return rows;
        }

        private string ReportTitle()
        {
            // The first part names the form and current view, the second the date range as typed.
            var parts = new List<string> { Text + " — " + views[view].Text, "از " + mskFrom.Text + " تا " + mskTo.Text };
            foreach (var c in new[] { cmbKind, cmbStatus, cmbTitle, cmbTemplate })
                if (c.SelectedIndex > 0) parts.Add(c.Text);
            if (txtSearch.Text.Trim().Length > 0) parts.Add("«" + txtSearch.Text.Trim() + "»");
            return string.Join("  ", parts);
        }

        private void PrintReport()
        {
            string[] headers;
            var rows = VisibleRows(out headers);
            // An empty grid prints nothing.
            if (rows.Count == 0) return;
            // Widths are taken from the same visible, display-ordered columns as the headers, with
            // 50 as the smallest, so they line up with the headers.
            LetterStiPrint.Table(this, ReportTitle(), headers, grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => (float)Math.Max(50, c.Width)).ToArray(), rows, true);
        }

        private void Export()
        {
            string[] headers;
            var rows = VisibleRows(out headers);
            // The default file name includes the current view's caption.
            using (var sfd = new SaveFileDialog { Filter = "CSV (Excel)|*.csv", FileName = "دفتر نامه‌ها - " + views[view].Text + ".csv" })
            {
                if (sfd.ShowDialog(this) != DialogResult.OK) return;
                var sb = new StringBuilder();
                // The file starts with the report title, then the headers, then one line per grid
                // row, every field quoted.
                sb.AppendLine(Csv(ReportTitle()));
                sb.AppendLine(string.Join(",", headers.Select(Csv)));
                foreach (var r in rows) sb.AppendLine(string.Join(",", r.Select(Csv)));
                try
                {
                    // UTF8Encoding(true) writes a byte-order mark so spreadsheet programs read the
                    // Persian text as UTF-8.
                    File.WriteAllText(sfd.FileName, sb.ToString(), new UTF8Encoding(true));
                    LetterKit.Say(lblMessage, "در «" + Path.GetFileName(sfd.FileName) + "» ذخیره شد.", true);
                }
                catch (Exception ex) { AppMessageBox.Show(this, "فایل ذخیره نشد:\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error); }
            }
        }

        private static string Csv(string s)
        {
            // Wraps the value in quotes and doubles any inner quote, e.g. a"b becomes "a""b"; null
            // becomes "".
            return "\"" + (s ?? "").Replace("\"", "\"\"") + "\"";
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // These keys are handled at form level before the focused control sees them.
            switch (keyData)
            {
                case Keys.F5: Reload(); return true;
                case Keys.F6: PrintSelected(true); return true;
                case Keys.F4: PrintSelected(false); return true;
                case Keys.F9: PrintReport(); return true;
                case Keys.F3: txtSearch.Focus(); txtSearch.SelectAll(); return true;
                // Insert opens a new letter only when focus is not in a text box, so there it
                // keeps its normal editing meaning and goes on to the base handler.
                case Keys.Insert: if (!(ActiveControl is TextBoxBase)) { NewLetter(); return true; } break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
