/*
 * Edits letter and mission-order templates in one window: a side column with four tabs (template
 * list, field palette, custom fields, person-table columns) sits beside an edit card that shows
 * either a rich-text editor or a form canvas over a paper image. OnLoad fills the lookups and
 * templates, then Show copies one template into the controls while the loading flag is set. User
 * edits raise MarkDirty, and Collect reads the controls back into a LetterTemplate that DoSave
 * checks and writes through LetterDb. The shared dirty flag makes ConfirmLeave ask before
 * switching, creating, copying or closing, and the IDraftForm members turn the collected template
 * into XML for draft recovery. A floating state lets a text template place form boxes over a
 * rendered image of its own page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan
{
    /// <summary>قالب\u200Cهای نامه و حکم</summary>
    public class frmLetterTemplates : frmJaltelin, IDraftForm
    {
        /// <summary>
        /// Every control below is created in code by BuildLayout and its Build helpers; the
        /// constructor runs them before the form is shown.
        /// </summary>
        private DataGridView grdTemplates, grdFields;
        private TextBox txtSearch, txtName, txtSubject, txtAttachment, txtListRows, txtListGap;
        private ComboBox cmbKind, cmbMode, cmbTitle, cmbPaper;
        private CheckBox chkActive, chkListPad, chkPaperText;
        private CheckedListBox lstColumns;
        private FieldPanel header;
        private RtfEditor editor;
        private FormCanvas canvas;
        /// <summary>
        /// sideHost holds the four tab panels, of which ShowTab keeps exactly one visible; bodyHost
        /// holds the editor, formHost and floatBar, and ShowMode decides which of the editor and
        /// formHost shows.
        /// </summary>
        private Panel searchBar, bodyHost, formHost, sideHost, templatesHost, paletteHost, customHost, listHost;
        private Panel editCard;
        private FlowLayoutPanel floatBar;
        private Button btnFloatOn, btnFloatOff;
        private Label lblFloatHint;
        /// <summary>
        /// floating is true while a text template is shown on the canvas so boxes can be placed
        /// over its page; headWasOpen keeps the header bar state from before that, so it can be
        /// reopened on the way out.
        /// </summary>
        private bool floating;
        private bool headWasOpen;
        private TreeView palette;
        private TextBox paletteSearch;
        private Panel paletteSearchBar;
        /// <summary>
        /// Set on the first visit to the palette tab, so the palette search bar is placed only
        /// once.
        /// </summary>
        private bool paletteSearchPlaced;
        private Label lblMessage, lblCount, lblListHint;
        private KitButton btnDelete;
        private CollapseBar headBar, itemBar, sideBar;
        private FieldPanel itemPanel;
        private ComboBox cmbItemField, cmbItemFont, cmbItemAlign;
        private TextBox txtItemText, txtItemX, txtItemY, txtItemW, txtItemH, txtItemSize;
        private TextBox txtItemRows, txtItemStep;
        private CheckBox chkItemBold;
        /// <summary>
        /// The index of each button in this list is the index ShowTab receives: 0 list, 1 palette,
        /// 2 custom fields, 3 person table.
        /// </summary>
        private readonly List<SegmentButton> tabs = new List<SegmentButton>();

        /// <summary>
        /// Cached copies of the database lists; LoadLookups replaces titles, papers and snippets,
        /// and Reload replaces templates.
        /// </summary>
        private List<LetterTemplate> templates = new List<LetterTemplate>();
        private List<LetterTitle> titles = new List<LetterTitle>();
        private List<LetterPaper> papers = new List<LetterPaper>();
        private List<LetterSnippet> snippets = new List<LetterSnippet>();
        /// <summary>
        /// current is a clone of the shown template, so edits never touch the cached entry in
        /// templates; Collect starts from another clone of it, which keeps values that have no
        /// control, such as the issued-letter count.
        /// </summary>
        private LetterTemplate current;
        /// <summary>
        /// currentId 0 means the shown template has not been saved yet; Open, CopyTemplate and
        /// DoDelete test for this.
        /// </summary>
        private int currentId;
        /// <summary>
        /// Id returned by the last successful DoSave; it stays 0 until a save succeeds.
        /// </summary>
        public int SavedTemplateId { get; private set; }
        /// <summary>
        /// dirty is set only through MarkDirty while loading is false; loading guards programmatic
        /// fills, itemLoading stops ApplyItem while the box editors are being filled, and
        /// paperEdited records margin or header edits made in the editor, which DoSave writes back
        /// to the paper record.
        /// </summary>
        private bool dirty, loading, itemLoading, paperEdited;
        /// <summary>
        /// Template id asked for at construction; OnLoad hands it to Reload.
        /// </summary>
        private readonly int openId;
        /// <summary>
        /// When true, the window title changes and FillPalette passes an extra group name to the
        /// palette.
        /// </summary>
        private readonly bool fromTraining;
        /// <summary>
        /// Starting width in pixels of the side column in the main table.
        /// </summary>
        private const float SideWidth = 360f;

        /// <summary>
        /// StartNew and the three presets below are read only in OnLoad, and only when a fresh
        /// template is started there.
        /// </summary>
        public bool StartNew;
        public TemplateMode? PresetMode;
        /// <summary>
        /// Optional callback; PreviewSample calls it on every preview and passes its dictionary to
        /// LetterBuilder.Sample.
        /// </summary>
        internal Func<Dictionary<string, string>> PreviewExtra;
        public string PresetName = "";
        public string PresetTitle = "";

        /// <summary>
        /// Opens with no template id; Reload then falls back to the first stored template.
        /// </summary>
        public frmLetterTemplates()
            : this(0)
        {
        }

        public frmLetterTemplates(int templateId)
            : this(templateId, false)
        {
        }

        /// <summary>
        /// Sizes the window to the screen, then builds every control before the styling call.
        /// </summary>
        public frmLetterTemplates(int templateId, bool fromTraining)
        {
            openId = templateId;
            this.fromTraining = fromTraining;
            ModernFields = false;
            KeyPreview = true;
            Text = fromTraining ? "قالب چاپ آموزش (نامه\u200Cنگاری)" : "قالب نامه\u200Cها و احکام";
            var work = Screen.PrimaryScreen.WorkingArea;
            // The client size is capped at 1480×900 and shrunk to the working area less 20 and 40
            // pixels; on a 1366×728 working area the client is 1346×688 and the minimum size is
            // 1180×680.
            ClientSize = new Size(Math.Min(1480, work.Width - 20), Math.Min(900, work.Height - 40));
            MinimumSize = new Size(Math.Min(1180, work.Width - 20), Math.Min(680, work.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            // BuildLayout runs first, so every control already exists when StyleShell is called.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        // ----- چیدمان -----

        private string floatRtf = "";

        /// <summary>
        /// Builds the side column, the edit card, the main table and the footer, then wires the
        /// change events last, so nothing built above can mark the template dirty.
        /// </summary>
        private void BuildLayout()
        {
            var accent = LetterKit.Accent;

            #region قالب\u200Cها

            lblCount = new Label { Width = 80 };
            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes };
            // The list is filtered again on each keystroke.
            txtSearch.TextChanged += delegate { FillList(); };
            searchBar = ArchiveKit.SearchBar(txtSearch);

            grdTemplates = CheckFormKit.Grid();
            grdTemplates.Name = "grdTemplates";
            var nameColumn = CheckFormKit.AddColumn(grdTemplates, "clmName", "نام", 150);
            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            nameColumn.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
            CheckFormKit.AddColumn(grdTemplates, "clmKind", "نوع", 82);
            CheckFormKit.AddColumn(grdTemplates, "clmLetters", "نامه", 46);
            // A single click opens the clicked template, going through ConfirmLeave inside Open.
            grdTemplates.CellClick += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0)
                    Open(grdTemplates.Rows[e.RowIndex].Tag as LetterTemplate);
            };
            // A double-click moves on to the palette tab once a template is shown.
            grdTemplates.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && current != null)
                    ShowTab(1);
            };
            grdTemplates.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // Enter opens the current row; the key is suppressed so the grid does not also
                // move to the next row.
                if (e.KeyCode == Keys.Return && grdTemplates.CurrentRow != null)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    Open(grdTemplates.CurrentRow.Tag as LetterTemplate);
                }
            };

            templatesHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            // In WinForms docking the control added first is laid out last, so the grid fills
            // whatever is left after the search bar and toolbar added after it.
            templatesHost.Controls.Add(grdTemplates);
            templatesHost.Controls.Add(searchBar);
            templatesHost.Controls.Add(LetterKit.Toolbar(
                LetterKit.ToolButton("تازه", 0xE710, CheckFormKit.Success, NewTemplate),
                LetterKit.ToolButton("کپی", 0xE8C8, accent, CopyTemplate)));

            #endregion

            #region ویرایش قالب (محافظ)

            // Show replaces this title with the name of the shown template.
            editCard = CheckFormKit.Card("قالب تازه", null, accent);
            editCard.Margin = new Padding(8, 10, 8, 8);

            txtName = new TextBox { Name = "txtName", RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            cmbKind = LetterKit.Combo("cmbKind");
            // The Id values matter: the Kind property maps Id 2 to Mission and any other value to
            // Letter.
            cmbKind.Items.Add(new LetterKit.Item { Id = 1, Text = "نامه" });
            cmbKind.Items.Add(new LetterKit.Item { Id = 2, Text = "حکم ماموریت" });
            cmbMode = LetterKit.Combo("cmbMode");
            // The Mode property maps Id 2 to Form; Id 1, or no selection, means Text.
            cmbMode.Items.Add(new LetterKit.Item { Id = 1, Text = "متن (شبیه Word)" });
            cmbMode.Items.Add(new LetterKit.Item { Id = 2, Text = "فرم روی تصویر" });
            chkActive = new CheckBox { Text = "فعال", RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.0f), Checked = true };
            cmbTitle = LetterKit.Combo("cmbTitle");
            cmbPaper = LetterKit.Combo("cmbPaper");
            txtSubject = new TextBox { Name = "txtSubject", RightToLeft = RightToLeft.Yes, MaxLength = 500 };
            txtAttachment = new TextBox { Name = "txtAttachment", RightToLeft = RightToLeft.Yes, MaxLength = 200 };

            header = new FieldPanel();
            header.Add(0, "نام قالب", txtName, 0, 0);
            header.Add(0, "نوع", cmbKind, 150);
            header.Add(0, "چیدمان", cmbMode, 175);
            header.Add(0, "", chkActive, 64);
            header.Add(1, "سرفصل (شماره\u200Cگذاری)", cmbTitle, 170);
            header.Add(1, "قالب کاغذ و سربرگ", cmbPaper, 190);
            header.Add(1, "موضوع (جای خالی هم می\u200Cگیرد، مثلاً حکم ماموریت {نام})", txtSubject, 0, 0);
            header.Add(1, "پیوست", txtAttachment, 110);
            txtListGap = LetterKit.NumberBox("txtListGap", 3);
            header.Add(2, "فاصله بین سطرهای لیست\u200Cها (نقطه؛ ۰ = بدون فاصله اضافه)", txtListGap, 300);
            chkPaperText = new CheckBox
            {
                Name = "chkPaperText",
                Text = "چاپ متن\u200Cهای خودکار قالب کاغذ (شماره، تاریخ، پیوست، سرصفحه، پاصفحه، واترمارک)",
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.0f),
                AutoSize = false,
            };
            header.Add(2, "", chkPaperText);
            var titlesButton = LetterKit.ToolButton("سرفصل\u200Cها", 0xE8EC, accent, ManageTitles);
            var papersButton = LetterKit.ToolButton("قالب کاغذ", 0xE7C3, accent, ManagePapers);

            editor = new RtfEditor();
            // Editor edits mark the template dirty; a paper change also sets paperEdited, so
            // DoSave writes the margins back to the paper.
            editor.Changed += delegate { MarkDirty(); };
            editor.PaperChanged += delegate { paperEdited = true; MarkDirty(); };
            // formHost is created inside BuildFormHost, so this call has to come before bodyHost
            // adds it.
            BuildFormHost();
            bodyHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            bodyHost.Controls.Add(editor);
            // The editor and formHost share bodyHost; ShowMode toggles their Visible flags so only
            // one of them shows.
            bodyHost.Controls.Add(formHost);
            btnFloatOn = LetterKit.ToolButton("جای فیلدها روی صفحه (با موس)", 0xE8AC, LetterKit.Accent, delegate { SetFloating(true); });
            btnFloatOff = LetterKit.ToolButton("بازگشت به نوشتن متن", 0xE70F, LetterKit.Accent, delegate { SetFloating(false); });
            lblFloatHint = new Label
            {
                AutoSize = true,
                Font = CheckFormKit.Regular(8.25f),
                ForeColor = CheckFormKit.Muted,
                Margin = new Padding(12, 9, 0, 0),
                RightToLeft = RightToLeft.Yes,
                Text = "جای خالی را از ستون کناری روی هر نقطه صفحه رها کنید؛ با موس جابه\u200Cجا و از گوشه\u200Cها اندازه\u200Cاش عوض می\u200Cشود. فقط روی صفحه اول چاپ می\u200Cشود.",
            };
            // ShowMode shows either btnFloatOn alone or btnFloatOff with the hint, depending on
            // floating, and hides the whole bar in form mode.
            floatBar = LetterKit.Toolbar(btnFloatOn, btnFloatOff, lblFloatHint);
            floatBar.Height = 44;
            bodyHost.Controls.Add(floatBar);

            var editBody = CheckFormKit.CardBody(editCard);
            editBody.BackColor = Color.White;
            editBody.Controls.Add(bodyHost);
            var toolbar = LetterKit.Toolbar(titlesButton, papersButton);
            editBody.Controls.Add(toolbar);
            editBody.Controls.Add(header);
            // One collapse bar hides the header fields and the titles and papers toolbar together;
            // DoSave reopens it when it points at a header field.
            headBar = new CollapseBar("مشخصات قالب (نام، نوع، سرفصل، کاغذ، موضوع)", DockStyle.Top, header, toolbar);
            editBody.Controls.Add(headBar);

            #endregion

            #region ستون کناری (سه زبانه)

            var sideCard = CheckFormKit.Card("قالب\u200Cها و ابزار", lblCount, accent);
            sideCard.Margin = new Padding(8, 10, 0, 8);

            // These builders create paletteHost, customHost and listHost, which sideHost adds
            // next, so they must run first.
            BuildPalette();
            BuildCustomFields();
            BuildListSpec();
            sideHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            sideHost.Controls.Add(templatesHost);
            sideHost.Controls.Add(paletteHost);
            sideHost.Controls.Add(customHost);
            sideHost.Controls.Add(listHost);
            var tabBar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 40,
                RightToLeft = RightToLeft.Yes,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Padding = new Padding(8, 6, 8, 0),
                BackColor = CheckFormKit.HeaderBack,
            };
            foreach (var text in new[] { "قالب\u200Cها", "جای خالی\u200Cها", "فیلد دلخواه", "جدول اشخاص" })
            {
                var tab = new SegmentButton(text) { Font = CheckFormKit.Regular(8.5f), Margin = new Padding(2, 0, 0, 0) };
                // index is a fresh local on each pass, so each Click handler keeps its own tab
                // number instead of the final count.
                int index = tabs.Count;
                tab.Click += delegate { ShowTab(index); };
                tabs.Add(tab);
                tabBar.Controls.Add(tab);
            }
            tabBar.Resize += delegate
            {
                // The tabs share the bar width equally, with a floor of 60; on a 360-pixel bar
                // with 16 pixels of padding each tab gets 344 / 4 - 2 = 84.
                int w = (tabBar.ClientSize.Width - tabBar.Padding.Horizontal) / tabs.Count - 2;
                foreach (var tab in tabs)
                    tab.Width = Math.Max(60, w);
            };
            var sideBody = CheckFormKit.CardBody(sideCard);
            sideBody.Controls.Add(sideHost);
            sideBody.Controls.Add(tabBar);
            // The list tab is shown first; the palette search bar is placed only when its tab is
            // first shown.
            ShowTab(0);

            #endregion

            #region بندی

            // Three columns: the side card at SideWidth, a 16-pixel collapse bar, and the rest for
            // the edit card; with right-to-left the side card is on the right.
            var main = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = 1,
                RightToLeft = RightToLeft.Yes,
            };
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, SideWidth));
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16f));
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            main.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

            sideBar = new CollapseBar(null, DockStyle.Right, sideCard) { Dock = DockStyle.Fill, Margin = new Padding(0, 10, 0, 8) };
            sideBar.EnableResize(main, 1, "Templates.side");
            // sideKept holds the side width from before a collapse so reopening restores it; if
            // the user dragged it to 420 and collapses, the column goes to 0 and comes back at
            // 420.
            float sideKept = main.ColumnStyles[0].Width;
            sideBar.Toggled += delegate
            {
                // The width is stored only while it is above 0, so collapsing an already collapsed
                // column never overwrites the kept width with 0.
                if (!sideBar.Open && main.ColumnStyles[0].Width > 0)
                    sideKept = main.ColumnStyles[0].Width;
                main.ColumnStyles[0].Width = sideBar.Open ? sideKept : 0f;
            };

            main.Controls.Add(sideCard, 0, 0);
            main.Controls.Add(sideBar, 1, 0);
            main.Controls.Add(editCard, 2, 0);

            var root = CheckFormKit.Root(new float[] { 0f });
            root.Controls.Add(main, 0, 0);

            #endregion

            lblMessage = new Label { Font = CheckFormKit.Regular(9.0f), AutoEllipsis = true };
            // F2, F6 and Ctrl+N are also handled in ProcessCmdKey; the same methods run from a key
            // or a button.
            var btnSave = LetterKit.Button("btnSaveJaltelin", "ذخیره قالب", "F2", 0xE74E, true, Color.White, 150, delegate { DoSave(); });
            var btnPreview = LetterKit.Button("btnPreview", "پیش\u200Cنمایش", "F6", 0xE890, false, accent, 140, PreviewSample);
            var btnNew = LetterKit.Button("btnNewJaltelin", "قالب تازه", "Ctrl+N", 0xE710, false, CheckFormKit.Accent, 140, NewTemplate);
            var btnCopy = LetterKit.Button("btnCopyTemplate", "کپی قالب", null, 0xE8C8, false, CheckFormKit.Accent, 130, CopyTemplate);
            btnDelete = LetterKit.Button("btnDeleteJaltelin", "حذف", null, 0xE74D, false, CheckFormKit.Danger, 110, DoDelete);
            var btnExit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);

            var banner = CheckFormKit.Banner(Text, "جای خالی\u200Cها را از ستون کناری بکشید و در متن یا روی تصویر فرم رها کنید   •   F2 ذخیره   •   F6 پیش\u200Cنمایش با یک شخص",
                LetterKit.Glyph(0xE8A5), accent);
            Controls.Add(root);
            var foot = CheckFormKit.Footer(lblMessage, btnSave, btnPreview, btnNew, btnCopy, btnDelete, btnExit);
            Controls.Add(foot);
            Controls.Add(banner);
            var ops = clsDocActions.AttachFooter(this, foot, btnExit, btnSave, btnPreview, btnNew, btnCopy, btnDelete);
            ops.Glyph = LetterKit.Glyph(0xE8A5);
            ops.Accent = accent;
            ops.Title = delegate { return Text; };
            ops.Subtitle = delegate { return txtName.Text; };
            // Extra descriptions are given for the preview and copy buttons only; null leaves
            // every other button as it is.
            ops.Describe = delegate(Button b)
            {
                if (b == btnPreview) return "نمونه چاپ با مشخصات یک کارمند (یا شخص نمونه)";
                if (b == btnCopy) return "قالب تازه از روی همین قالب";
                return null;
            };
            CheckFormKit.AddBannerActions(banner, ops);

            // وابستگی: تغییر هر خانه قالب (به جز بازسازی هنگام بارگذاری) دیالوگ بستن می\u200Cآورَد.
            foreach (Control c in new Control[] { txtName, txtSubject, txtAttachment, txtListGap })
                c.TextChanged += delegate { MarkDirty(); };
            chkActive.CheckedChanged += delegate { MarkDirty(); };
            chkPaperText.CheckedChanged += delegate { MarkDirty(); };
            // The kind decides whether mission-only fields are offered, so the palette is rebuilt.
            cmbKind.SelectedIndexChanged += delegate { MarkDirty(); RefreshPalette(); };
            cmbMode.SelectedIndexChanged += delegate
            {
                // Only a user change of mode presets paper text, on for Text and off for Form;
                // during Show the stored value is kept.
                if (!loading) chkPaperText.Checked = Mode == TemplateMode.Text;
                MarkDirty();
                ShowMode();
            };
            cmbTitle.SelectedIndexChanged += delegate { MarkDirty(); };
            // A different paper is loaded into both the editor and the canvas at once.
            cmbPaper.SelectedIndexChanged += delegate { MarkDirty(); ApplyPaper(); };
        }

        private void BuildPalette()
        {
            // Activate is the callback handed to the palette, and it receives the chosen tree
            // node.
            palette = FieldPalette.Create(Activate);
            var hint = new Label
            {
                Dock = DockStyle.Top,
                Height = 44,
                Padding = new Padding(10, 4, 10, 0),
                Font = CheckFormKit.Regular(8.25f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                Text = "بکشید و در متن یا روی فرم رها کنید؛ دوبار کلیک: درج در محل مکان\u200Cنما",
            };
            paletteHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(4, 0, 4, 0) };
            paletteHost.Controls.Add(palette);
            paletteHost.Controls.Add(LetterKit.Toolbar(
                LetterKit.ToolButton("ذخیره انتخاب", 0xE74E, CheckFormKit.Success, SaveSnippet),
                LetterKit.ToolButton("حذف", 0xE74D, CheckFormKit.Danger, DeleteSnippet)));
            paletteSearch = new TextBox { Name = "txtPaletteSearch", RightToLeft = RightToLeft.Yes };
            paletteSearch.TextChanged += delegate { FillPalette(); };
            paletteSearchBar = ArchiveKit.SearchBar(paletteSearch);
            paletteHost.Controls.Add(paletteSearchBar);
            // The hint is added last, so it docks at the very top, above the search bar and
            // toolbar, and the tree fills the rest.
            paletteHost.Controls.Add(hint);
        }

        /// <summary>
        /// Each grid row is one custom field; ReadFields turns the rows back into LetterCustomField
        /// objects.
        /// </summary>
        private void BuildCustomFields()
        {
            grdFields = CheckFormKit.Grid();
            grdFields.ReadOnly = false;
            grdFields.AllowUserToAddRows = true;
            grdFields.AllowUserToDeleteRows = true;
            grdFields.EditMode = DataGridViewEditMode.EditOnEnter;
            var nameColumn = CheckFormKit.AddColumn(grdFields, "clmField", "نام فیلد", 110);
            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            nameColumn.MaxInputLength = 50;
            var typeColumn = new DataGridViewComboBoxColumn
            {
                Name = "clmType",
                HeaderText = "نوع",
                Width = 54,
                FlatStyle = FlatStyle.Flat,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
            };
            // These type words are compared as strings in ReadFields and LockPersonRow, so any
            // change here has to be made there too.
            typeColumn.Items.AddRange("متن", "عدد", "مبلغ", "تاریخ", "شخص");
            grdFields.Columns.Add(typeColumn);
            grdFields.Columns.Add(new DataGridViewCheckBoxColumn { Name = "clmEach", HeaderText = "هر نفر", Width = 40 });
            grdFields.Columns.Add(new DataGridViewCheckBoxColumn { Name = "clmAsk", HeaderText = "هنگام چاپ", Width = 50 });
            CheckFormKit.AddColumn(grdFields, "clmDefault", "پیش\u200Cفرض", 60).MaxInputLength = 200;
            // Bad cell values are swallowed rather than thrown, for example a stored type name
            // that is not in the combo list.
            grdFields.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            // A new row starts as a text field, filled per recipient and not asked for on print.
            grdFields.DefaultValuesNeeded += delegate(object s, DataGridViewRowEventArgs e)
            {
                e.Row.Cells["clmType"].Value = "متن";
                e.Row.Cells["clmEach"].Value = true;
                e.Row.Cells["clmAsk"].Value = false;
            };
            // A finished edit rebuilds the palette, so a new field name appears there at once.
            grdFields.CellEndEdit += delegate { MarkDirty(); RefreshPalette(); };
            grdFields.CellValueChanged += delegate(object s, DataGridViewCellEventArgs e)
            {
                // A change of type can lock or unlock the person-only cells.
                if (e.RowIndex >= 0 && grdFields.Columns[e.ColumnIndex].Name == "clmType")
                    LockPersonRow(grdFields.Rows[e.RowIndex]);
            };
            grdFields.UserDeletedRow += delegate { MarkDirty(); RefreshPalette(); };
            grdFields.CurrentCellDirtyStateChanged += delegate
            {
                // A checkbox change is committed at once, so CellValueChanged fires without
                // leaving the cell.
                if (grdFields.IsCurrentCellDirty && grdFields.CurrentCell is DataGridViewCheckBoxCell)
                    grdFields.CommitEdit(DataGridViewDataErrorContexts.Commit); // تیک بلافاصله پیش\u200Cنمایش را عوض کند نه بعد از ذخیره
            };
            var hint = new Label
            {
                Dock = DockStyle.Top,
                Height = 150,
                Padding = new Padding(10, 6, 10, 0),
                Font = CheckFormKit.Regular(8.25f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                Text = "جای خالی\u200Cهایی که در مشخصات اشخاص نیست (مثلاً «مبلغ پاداش»، «سمت جدید»). "
                    + "«هر نفر»: هنگام صدور برای هر گیرنده یک ستون جدا؛ بدون تیک یک بار برای همه پر می\u200Cشود. "
                    + "«هنگام چاپ»: هر بار چاپ نامه صادرشده مقدارش پرسیده می\u200Cشود. "
                    + "نوع «شخص» (مثلاً «ضامن»): در سربرگ صدور از معرفی اشخاص انتخاب می\u200Cشود و همه مشخصاتش جای خالی می\u200Cشود ({ضامن}، {کد ملی ضامن}، ...).",
            };
            customHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            customHost.Controls.Add(grdFields);
            customHost.Controls.Add(hint);
        }

        private void BuildListSpec()
        {
            lstColumns = new CheckedListBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                CheckOnClick = true,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.0f),
                IntegralHeight = false,
            };
            // ItemCheck is raised before the new state is applied, so MarkDirty is queued with
            // BeginInvoke to run after it; loading is tested now, so the refills in RefreshPalette
            // do not mark the template dirty.
            lstColumns.ItemCheck += delegate { if (!loading) BeginInvoke(new Action(MarkDirty)); }; // پس از تغییر تیک
            txtListRows = LetterKit.NumberBox("txtListRows", 3);
            txtListRows.TextChanged += delegate { MarkDirty(); };
            chkListPad = new CheckBox { Text = "ردیف\u200Cهای خالی هم کشیده شوند", RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.0f) };
            chkListPad.CheckedChanged += delegate { MarkDirty(); };
            var rowsPanel = new FieldPanel();
            rowsPanel.Add(0, "تعداد ردیف هر نامه", txtListRows, 110);
            rowsPanel.Add(0, "", chkListPad);
            lblListHint = new Label
            {
                Dock = DockStyle.Top,
                Height = 100,
                Padding = new Padding(10, 6, 10, 0),
                Font = CheckFormKit.Regular(8.25f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
            };
            var orderBar = LetterKit.Toolbar(
                LetterKit.ToolButton("بالا", 0xE70E, LetterKit.Accent, delegate { MoveColumn(-1); }),
                LetterKit.ToolButton("پایین", 0xE70D, LetterKit.Accent, delegate { MoveColumn(+1); }));

            listHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            listHost.Controls.Add(lstColumns);
            listHost.Controls.Add(orderBar);
            listHost.Controls.Add(rowsPanel);
            listHost.Controls.Add(lblListHint);
            // The rows panel is kept in Tag so ShowTab can arrange it each time this tab is shown.
            listHost.Tag = rowsPanel;
        }

        /// <summary>ابزار فرم روی تصویر: فیلدها با موس جابه\u200Cجا و کادرها اصلاح می\u200Cشوند.</summary>
        private void BuildFormHost()
        {
            // Canvas edits mark the template dirty, and a new selection fills the box editors
            // through ShowItem.
            canvas = new FormCanvas();
            canvas.Changed += delegate { MarkDirty(); };
            canvas.SelectionChanged += delegate { ShowItem(); };
            cmbItemField = new ComboBox { Name = "cmbItemField", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            txtItemText = new TextBox { Name = "txtItemText", RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            txtItemX = LetterKit.NumberBox("txtItemX", 6);
            txtItemY = LetterKit.NumberBox("txtItemY", 6);
            txtItemW = LetterKit.NumberBox("txtItemW", 6);
            txtItemH = LetterKit.NumberBox("txtItemH", 6);
            cmbItemFont = new ComboBox { Name = "cmbItemFont", DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.No };
            cmbItemFont.Items.AddRange(LetterKit.FontNames().Cast<object>().ToArray());
            txtItemSize = LetterKit.NumberBox("txtItemSize", 4);
            chkItemBold = new CheckBox { Text = "پررنگ", RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.0f) };
            cmbItemAlign = LetterKit.Combo("cmbItemAlign");
            cmbItemAlign.Items.AddRange(new object[] { "راست\u200Cچین", "وسط", "چپ\u200Cچین" });
            txtItemRows = LetterKit.NumberBox("txtItemRows", 3);
            txtItemStep = LetterKit.NumberBox("txtItemStep", 6);
            itemPanel = new FieldPanel { Dock = DockStyle.Bottom, BackColor = CheckFormKit.HeaderBack };
            itemPanel.Add(0, "جای خالی کادر", cmbItemField, 170);
            itemPanel.Add(0, "متن ثابت (اگر جای خالی ندارد)", txtItemText, 0, 0);
            itemPanel.Add(0, "تعداد ردیف (فهرست)", txtItemRows, 110);
            itemPanel.Add(0, "فاصله ردیف (میلی\u200Cمتر)", txtItemStep, 120);
            itemPanel.Add(1, "از چپ", txtItemX, 70);
            itemPanel.Add(1, "از بالا", txtItemY, 70);
            itemPanel.Add(1, "عرض", txtItemW, 70);
            itemPanel.Add(1, "ارتفاع", txtItemH, 70);
            itemPanel.Add(1, "قلم", cmbItemFont, 150);
            itemPanel.Add(1, "اندازه", txtItemSize, 60);
            itemPanel.Add(1, "تراز", cmbItemAlign, 116);
            itemPanel.Add(1, "", chkItemBold);
            // Every box editor feeds ApplyItem, which writes all of them back to the selected box;
            // itemLoading blocks it while ShowItem fills them.
            foreach (Control c in new Control[] { txtItemText, txtItemX, txtItemY, txtItemW, txtItemH, txtItemSize, txtItemRows, txtItemStep, cmbItemFont })
                c.TextChanged += delegate { ApplyItem(); };
            cmbItemField.SelectedIndexChanged += delegate { ApplyItem(); };
            cmbItemAlign.SelectedIndexChanged += delegate { ApplyItem(); };
            chkItemBold.CheckedChanged += delegate { ApplyItem(); };
            var toolbar = LetterKit.Toolbar(
                LetterKit.ToolButton("اسکن فرم", 0xE8FE, LetterKit.Accent, delegate { FormImage(true); }),
                LetterKit.ToolButton("تصویر فرم از فایل", 0xEB9F, LetterKit.Accent, delegate { FormImage(false); }),
                LetterKit.ToolButton("متن ثابت تازه", 0xE710, CheckFormKit.Success, delegate { canvas.AddFreeText(new PointF((float)canvas.Paper.PageWidth / 2f, 30f)); }),
                LetterKit.ToolButton("کپی کادر (Ctrl+D)", 0xE8C8, LetterKit.Accent, delegate { canvas.DuplicateSelected(); }),
                LetterKit.ToolButton("حذف کادر (Delete)", 0xE74D, CheckFormKit.Danger, delegate { canvas.RemoveSelected(); }),
                new Label
                {
                    AutoSize = true,
                    Font = CheckFormKit.Regular(8.25f),
                    ForeColor = CheckFormKit.Muted,
                    Margin = new Padding(12, 9, 0, 0),
                    RightToLeft = RightToLeft.Yes,
                    Text = "جهت\u200Cها: جابه\u200Cجایی (Shift پنج میلی\u200Cمتر)، Ctrl+جهت: اندازه",
                });
            // formHost starts hidden; ShowMode shows it in form mode or while floating.
            formHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Visible = false };
            formHost.Controls.Add(canvas);
            // The canvas is added first and fills the space left by the toolbar at the top and the
            // item bar and panel at the bottom.
            formHost.Controls.Add(toolbar);       // بالا
            itemBar = new CollapseBar("مشخصات کادر انتخاب\u200Cشده (جای خالی، مکان، اندازه، قلم)", DockStyle.Bottom, itemPanel);
            formHost.Controls.Add(itemBar);
            formHost.Controls.Add(itemPanel);
        }

        private void ShowTab(int index)
        {
            // Exactly one tab button is selected and exactly one host is visible.
            for (int i = 0; i < tabs.Count; i++)
                tabs[i].Selected = i == index;
            templatesHost.Visible = index == 0;
            paletteHost.Visible = index == 1;
            // The palette search bar is placed once, the first time its tab shows, after the panel
            // has been laid out.
            if (index == 1 && !paletteSearchPlaced)
            {
                paletteSearchPlaced = true;
                paletteHost.PerformLayout();
                ArchiveKit.PlaceSearch(paletteSearchBar);
            }
            customHost.Visible = index == 2;
            listHost.Visible = index == 3;
            // The rows panel is arranged again whenever the person-table tab is shown.
            if (index == 3)
                ((FieldPanel)listHost.Tag).Arrange();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Order matters here: panels are arranged, lookups are loaded before Reload because
            // Show selects the title and paper by id in combos that LoadLookups fills, and only
            // then are the presets applied.
            base.OnLoad(e);
            header.Arrange();
            itemPanel.Arrange();
            ArchiveKit.PlaceSearch(searchBar);
            // صفحهٔ کوتاه: پانل\u200Cهای کشویی بسته تا دکمهٔ ذخیره دیده شود.
            var work = Screen.FromControl(this).WorkingArea;
            // On a working area under 860 high or 1500 wide, for example 1366×728, both
            // collapsible panels start closed.
            if (work.Height < 860 || work.Width < 1500)
            {
                headBar.Open = false;
                itemBar.Open = false;
            }
            LoadLookups();
            Reload(openId);
            // A fresh template is started when there are no templates, none could be picked, or
            // StartNew is set; the presets are applied after Show has cleared loading, so they
            // mark the template dirty.
            if (templates.Count == 0 || current == null || StartNew)
            {
                NewTemplate();
                if (PresetName.Length > 0)
                    txtName.Text = PresetName;
                if (PresetMode.HasValue)
                    LetterKit.Select(cmbMode, (byte)PresetMode.Value);
                SelectPresetTitle();
            }
        }

        /// <summary>سرفصل پیشنهادی؛ اگر نباشد ساخته می\u200Cشود.</summary>
        private void SelectPresetTitle()
        {
            // Looks the title up by exact name; if it is missing it is saved, the lookups are
            // reloaded and the new id is selected. An id of 0 or less from SaveTitle leaves the
            // title unselected, and any exception is only logged.
            if (PresetTitle.Length == 0)
                return;
            try
            {
                var title = titles.FirstOrDefault(t => t.Name == PresetTitle);
                if (title == null)
                {
                    int id = LetterDb.SaveTitle(new LetterTitle { Name = PresetTitle });
                    if (id > 0)
                    {
                        LoadLookups();
                        title = titles.FirstOrDefault(t => t.Id == id);
                    }
                }
                if (title != null)
                    LetterKit.Select(cmbTitle, title.Id);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "سرفصل پیشنهادی قالب آموزش");
            }
        }

        /// <summary>فهرست سرفصل\u200Cها، کاغذها و متن\u200Cهای آماده از پایگاه داده.</summary>
        private void LoadLookups()
        {
            // Seeds the tables if they are empty, then reads all three lists; on an exception the
            // previous lists stay in place.
            try
            {
                LetterDb.SeedIfEmpty();
                titles = LetterDb.Titles();
                papers = LetterDb.Papers(false);
                snippets = LetterDb.Snippets();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن تعریف\u200Cهای نامه\u200Cنگاری");
            }
            // The selected ids are read before the combos are cleared and are selected again
            // afterwards; loading is saved and restored rather than reset, so a call made during
            // another fill leaves it set.
            long titleId = LetterKit.SelectedId(cmbTitle), paperId = LetterKit.SelectedId(cmbPaper);
            bool old = loading;
            loading = true;
            cmbTitle.Items.Clear();
            foreach (var t in titles)
                cmbTitle.Items.Add(new LetterKit.Item { Id = t.Id, Text = t.Name, Tag = t });
            cmbPaper.Items.Clear();
            // Id 0 stands for the default paper; choosing it stores PaperId 0 and
            // LetterDb.Paper(0) is asked for that paper.
            cmbPaper.Items.Add(new LetterKit.Item { Id = 0, Text = "قالب پیش\u200Cفرض" });
            foreach (var p in papers)
                cmbPaper.Items.Add(new LetterKit.Item { Id = p.Id, Text = p.Name, Tag = p });
            LetterKit.Select(cmbTitle, titleId);
            LetterKit.Select(cmbPaper, paperId);
            loading = old;
        }

        private void Reload(int selectId)
        {
            // On a read failure the list becomes empty, so FillList shows nothing and Reload picks
            // no template.
            try { templates = LetterDb.Templates(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن قالب نامه\u200Cها"); templates = new List<LetterTemplate>(); }
            FillList();
            // The pick is the requested id, or the first template when nothing is shown yet, or
            // the currently shown one; after a delete, Reload(0) with currentId 0 picks the first
            // template, or nothing if none is left.
            var pick = templates.FirstOrDefault(t => t.Id == selectId)
                       ?? (currentId == 0
                           ? templates.FirstOrDefault()
                           : templates.FirstOrDefault(t => t.Id == currentId));
            // Show is called directly, without ConfirmLeave; each caller has already dealt with
            // unsaved changes.
            if (pick != null)
                Show(pick);
        }

        private void FillList()
        {
            // The search text is matched against name and subject together; the count label shows
            // every template, not just the matching ones.
            string key = txtSearch.Text.Trim();
            grdTemplates.Rows.Clear();
            foreach (var t in templates.Where(t => ArchiveKit.Matches(t.Name + " " + t.Subject, key)))
            {
                string kind = LetterKit.KindName(t.Kind) + (t.Mode == TemplateMode.Form ? " (فرم)" : "");
                // The issued-letter count is written with group separators, for example 1234 as
                // 1,234.
                int row = grdTemplates.Rows.Add(t.Name, kind, t.Letters.ToString("#,0"));
                grdTemplates.Rows[row].Tag = t;
                if (!t.Active)
                    grdTemplates.Rows[row].DefaultCellStyle.ForeColor = CheckFormKit.Muted;
                if (t.Kind == LetterKind.Mission)
                    grdTemplates.Rows[row].Cells["clmKind"].Style.ForeColor = LetterKit.MissionAccent;
                // The shown template's row becomes the current row again after each refill.
                if (t.Id == currentId)
                    grdTemplates.CurrentCell = grdTemplates.Rows[row].Cells[0];
            }
            lblCount.Text = clsDigits.Convert(templates.Count + " قالب");
        }

        // ----- جابه\u200Cجایی و ذخیره -----

        private void Open(LetterTemplate t)
        {
            // Clicking the template that is already shown does nothing; when the user cancels the
            // leave prompt, the grid, which has already moved, is put back on the shown row.
            if (t == null || t.Id == currentId)
                return;
            if (!ConfirmLeave())
            {
                SelectRow(currentId); // کاربر از ذخیره انصراف داده
                return;
            }
            Show(t);
        }

        private void SelectRow(int id)
        {
            // Every row carries the LetterTemplate it was built from, put in Tag by FillList.
            foreach (DataGridViewRow row in grdTemplates.Rows)
                if (((LetterTemplate)row.Tag).Id == id)
                    grdTemplates.CurrentCell = row.Cells[0];
        }

        private void Show(LetterTemplate t)
        {
            // All controls are filled while loading is true, so their events neither mark dirty
            // nor rebuild the palette; the mode, paper and palette are refreshed after the block,
            // and dirty is cleared last because those calls can set it.
            current = t.Clone();
            currentId = t.Id;
            loading = true;
            try
            {
                txtName.Text = t.Name;
                LetterKit.Select(cmbKind, (byte)t.Kind);
                LetterKit.Select(cmbMode, (byte)t.Mode);
                chkActive.Checked = t.Active;
                LetterKit.Select(cmbTitle, t.TitleId);
                LetterKit.Select(cmbPaper, t.PaperId);
                txtSubject.Text = t.Subject;
                txtAttachment.Text = t.Attachment;
                // A gap of 0 is shown as an empty box; Collect reads an empty box back as 0.
                txtListGap.Text = t.ListGap > 0f ? LetterKit.Text((decimal)t.ListGap) : "";
                chkPaperText.Checked = t.ShowsPaperText;
                editor.Rtf = t.Body;
                // Showing a template always leaves the floating state, reopening the header if it
                // was open before.
                if (floating && headWasOpen)
                    headBar.Open = true;
                floating = false;
                canvas.UnderlayProvider = null;
                // The canvas gets its own copies of the boxes, so dragging them never changes
                // current.
                canvas.Items = t.Items.Select(i => i.Clone()).ToList();
                FillCustomFields(t.Fields);
                FillListSpec(t.List);
            }
            finally { loading = false; }
            // ApplyPaper also clears paperEdited, since the editor now shows the stored paper.
            ApplyPaper();
            ShowMode();
            RefreshPalette();
            dirty = false;
            CheckFormKit.SetCardTitle(editCard, t.Id == 0 ? "قالب تازه" : "اصلاح قالب «" + t.Name + "»"
                + (t.Letters > 0 ? clsDigits.Convert("  (" + t.Letters + " نامه صادر شده)") : ""));
            // Only a saved template can be deleted.
            btnDelete.Enabled = t.Id != 0;
            SelectRow(t.Id);
        }

        private void FillCustomFields(List<LetterCustomField> fields)
        {
            grdFields.Rows.Clear();
            foreach (var f in fields)
            {
                // Rows.Add returns the new row index; each row is locked at once if it is a person
                // field.
                var row = grdFields.Rows[grdFields.Rows.Add(f.Name, f.TypeName, f.PerRecipient, f.AskOnPrint, f.Default)];
                LockPersonRow(row);
            }
        }

        /// <summary>جای خالی «شخص» از یک انتخاب گروهی گرفته می\u200Cشود، پس «هر نفر» و «هنگام چاپ» جا ندارد.</summary>
        private static void LockPersonRow(DataGridViewRow r)
        {
            // The grid's placeholder row for new entries is skipped.
            if (r.IsNewRow)
                return;
            // A person field cannot be per recipient, asked on print, or have a default, so those
            // cells are cleared and made read-only; changing the type back makes them writable
            // again.
            bool person = Convert.ToString(r.Cells["clmType"].Value) == "شخص";
            if (person)
            {
                r.Cells["clmEach"].Value = false;
                r.Cells["clmAsk"].Value = false;
                r.Cells["clmDefault"].Value = "";
            }
            r.Cells["clmAsk"].ReadOnly = r.Cells["clmDefault"].ReadOnly = r.Cells["clmEach"].ReadOnly = person;
        }

        private void FillListSpec(ListSpec list)
        {
            // A null list is handled as a default ListSpec. Ticked columns come first in their
            // saved order, followed by the other choices unticked; a saved column no longer among
            // the choices is dropped, so saved [B, X] with choices [row, A, B] gives B ticked,
            // then row and A.
            var spec = list ?? new ListSpec();
            var choices = ListColumnChoices();
            lstColumns.Items.Clear();
            foreach (var name in spec.Columns.Where(choices.Contains))
                lstColumns.Items.Add(name, true);
            foreach (var name in choices.Where(n => !spec.Columns.Contains(n)))
                lstColumns.Items.Add(name, false);
            // Rows are written with invariant digits so ReadListSpec can parse them back.
            txtListRows.Text = spec.Rows.ToString(CultureInfo.InvariantCulture);
            chkListPad.Checked = spec.PadEmpty;
        }

        /// <summary>ستون\u200Cهایی که فهرست اشخاص می\u200Cتواند داشته باشد: ردیف و مشخصات اشخاص + جای خالی\u200Cهای هر نفر.</summary>
        private List<string> ListColumnChoices()
        {
            // The row-number column comes first, then the person fields and the per-recipient
            // custom fields; Distinct removes a custom field that reuses a person field name.
            var columns = new List<string> { "ردیف" };
            columns.AddRange(LetterFields.PersonFieldNames);
            columns.AddRange(ReadFields().Where(f => f.PerRecipient).Select(f => f.Name));
            return columns.Distinct().ToList();
        }

        private void MoveColumn(int step)
        {
            // With nothing selected i is -1, and a move past either end is ignored; moving row 0
            // up gives j = -1 and returns.
            int i = lstColumns.SelectedIndex, j = i + step;
            if (i < 0 || j < 0 || j >= lstColumns.Items.Count)
                return;
            object item = lstColumns.Items[i];
            // Removing the item loses its tick, so the tick is read first and applied again at the
            // new position.
            bool ticked = lstColumns.GetItemChecked(i);
            lstColumns.Items.RemoveAt(i);
            lstColumns.Items.Insert(j, item);
            lstColumns.SetItemChecked(j, ticked);
            lstColumns.SelectedIndex = j;
            MarkDirty();
        }

        // ----- چیدمان قالب (متن / فرم) -----

        private TemplateMode Mode { get { return LetterKit.SelectedId(cmbMode) == 2L ? TemplateMode.Form : TemplateMode.Text; } }
        /// <summary>
        /// Both properties map combo Id 2 to the second enum value and anything else, including no
        /// selection, to the first.
        /// </summary>
        private LetterKind Kind { get { return LetterKit.SelectedId(cmbKind) == 2L ? LetterKind.Mission : LetterKind.Letter; } }

        private void ShowMode()
        {
            // Form mode cannot be floating, so that state is ended first; the canvas shows for a
            // form or while floating, and the float bar only in text mode.
            bool form = Mode == TemplateMode.Form;
            if (form && floating)
                SetFloating(false);
            editor.Visible = !form && !floating;
            formHost.Visible = form || floating;
            if (formHost.Visible)
            {
                // The box editors and the host are laid out again when they become visible.
                itemPanel.Arrange();
                formHost.PerformLayout();
            }
            floatBar.Visible = !form;
            btnFloatOn.Visible = !floating;
            btnFloatOff.Visible = lblFloatHint.Visible = floating;
            // The person-table hint explains the form-mode or text-mode meaning of the list to
            // match the current mode.
            lblListHint.Text = form
                ? "در حالت فرم، ستون فهرست اشخاص یعنی کادری با «تعداد ردیف» بیش از یک (پایین بوم). بیشترین تعداد ردیف کادرها، تعداد نفر هر نامه است و نامه\u200Cها گروهی صادر می\u200Cشوند."
                : "جای خالی {جدول اشخاص} را در متن بگذارید تا نامه گروهی شود: هر نامه جدولی از چند نفر با ستون\u200Cهای تیک\u200Cخورده (به ترتیب همین فهرست). اگر گیرنده\u200Cها بیشتر از تعداد ردیف باشند نامه بعدی ساخته می\u200Cشود.";
            // The palette content depends on the mode, so it is rebuilt.
            RefreshPalette();
        }

        /// <summary>فرم موقت روی صفحهٔ نامه\u200Cنگاری؛ تغییری که نوشته شده عوض نمی\u200Cشود.</summary>
        private void SetFloating(bool on)
        {
            // Only a text template can float; in form mode the request is ignored.
            if (on && Mode != TemplateMode.Text)
                return;
            if (on)
            {
                // The header is closed to make room, and its earlier state is kept in headWasOpen.
                headWasOpen = headBar.Open;
                headBar.Open = false;
                // The RTF is taken at this moment, and RenderFloatPage draws this copy, so the
                // page under the boxes shows the text as it was when floating began.
                floatRtf = editor.Rtf;
                // The canvas uses the editor's paper, margin edits included, so the boxes line up
                // with the rendered page.
                canvas.Paper = editor.Paper;
                canvas.UnderlayProvider = RenderFloatPage;
            }
            else
            {
                if (floating && headWasOpen)
                    headBar.Open = true;
                canvas.UnderlayProvider = null;
                // Leaving floating puts the stored paper of the selected entry back on the canvas.
                canvas.Paper = LetterDb.Paper((int)LetterKit.SelectedId(cmbPaper));
            }
            // floating is set before ShowMode, which reads it.
            floating = on;
            ShowMode();
        }

        private Image RenderFloatPage(int widthPx)
        {
            // The number and date show as their placeholder tokens, since a template has no real
            // letter number or date.
            var page = new LetterPage
            {
                Paper = editor.Paper,
                Rtf = floatRtf,
                Number = LetterFields.Token("شماره نامه"),
                Date = LetterFields.Token("تاریخ نامه"),
            };
            return LetterPrint.Render(page, widthPx);
        }

        /// <summary>تصویر کاغذ فعلی در خودِ فرم (پس\u200Cزمینه از پایگاه داده).</summary>
        private void ApplyPaper()
        {
            // The selected id, or 0 for the default paper, is loaded again from the database into
            // the editor and the canvas.
            var paper = LetterDb.Paper((int)LetterKit.SelectedId(cmbPaper));
            editor.SetPaper(paper);
            paperEdited = false;
            canvas.Paper = paper;
        }

        // ----- کتابچه جای خالی\u200Cها و گنجینه متن\u200Cهای آماده -----

        private void FillPalette()
        {
            // While floating the palette is filled as for Form mode, so it offers boxes to drop on
            // the page; a training window passes an extra group name.
            FieldPalette.Fill(palette, Kind, floating ? TemplateMode.Form : Mode, ReadFields(), snippets, fromTraining ? "دوره آموزشی" : null,
                paletteSearch == null ? null : paletteSearch.Text);
        }

        /// <summary>به\u200Cروزرسانی فهرست (فیلد دلخواه نو و ستون\u200Cهای فهرست).</summary>
        private void RefreshPalette()
        {
            // Skipped during Show, which calls it after loading ends.
            if (loading)
                return;
            FillPalette();
            if (lstColumns.Items.Count > 0)
            {
                // The list spec is read and refilled so per-recipient fields added or removed in
                // the grid join or leave the choices, keeping ticks and order.
                var spec = ReadListSpec();
                loading = true;
                try { FillListSpec(spec); }
                finally { loading = false; }
            }
            // Names offered for a box: fixed text first, then custom field names, built-in fields,
            // person and course custom fields, and the date parts of every date field.
            var names = new List<string> { "(متن ثابت)" };
            names.AddRange(ReadFields().SelectMany(f => f.Names()));
            // Mission-only fields appear only for a mission order, and the person-table
            // placeholder is never offered for a box.
            names.AddRange(LetterFields.BuiltIn.Where(f => (Kind == LetterKind.Mission || !f.MissionOnly) && f.Name != "جدول اشخاص").Select(f => f.Name));
            names.AddRange(LetterFields.PersonCustomFields().Select(f => f.Caption.Trim()));
            names.AddRange(LetterFields.CourseCustomFields().Select(f => f.Caption.Trim()));
            names.AddRange(LetterFields.DatePartNamesFor(
                ReadFields().Where(f => f.Type == LetterFieldType.Date && !f.IsPerson).Select(f => f.Name)
                .Concat(LetterFields.PersonCustomFields().Where(f => f.FieldType == ProductFieldType.Date).Select(f => f.Caption.Trim()))
                .Concat(LetterFields.CourseCustomFields().Where(f => f.FieldType == ProductFieldType.Date).Select(f => f.Caption.Trim()))));
            // The selection is kept and restored when the name is still listed, with itemLoading
            // set so the cleared combo does not write an empty field into the selected box.
            itemLoading = true; // فهرست جای خالی\u200Cهای تازه به جایی که انتخاب شده دست نزند.
            var keep = cmbItemField.SelectedItem as string;
            cmbItemField.Items.Clear();
            cmbItemField.Items.AddRange(names.Distinct().Cast<object>().ToArray());
            if (keep != null && cmbItemField.Items.Contains(keep))
                cmbItemField.SelectedItem = keep;
            itemLoading = false;
        }

        // ----- مشخصات کادر فرم -----

        private void MarkDirty()
        {
            // Programmatic fills never mark the template dirty.
            if (!loading)
                dirty = true;
        }

        private void ShowItem()
        {
            var item = canvas.Selected;
            itemLoading = true;
            try
            {
                // With no box selected every box editor is disabled and nothing is filled.
                foreach (Control c in itemPanel.Controls)
                    c.Enabled = item != null;
                if (item == null)
                    return;
                // A box without a field is shown as the fixed-text entry, and only then can its
                // text be typed.
                string field = string.IsNullOrEmpty(item.Field) ? "(متن ثابت)" : item.Field;
                // A field name not in the list is added, so the box still shows its own field.
                if (!cmbItemField.Items.Contains(field))
                    cmbItemField.Items.Add(field);
                cmbItemField.SelectedItem = field;
                txtItemText.Text = item.Text;
                txtItemText.Enabled = string.IsNullOrEmpty(item.Field);
                txtItemX.Text = LetterKit.Text(item.X);
                txtItemY.Text = LetterKit.Text(item.Y);
                txtItemW.Text = LetterKit.Text(item.W);
                txtItemH.Text = LetterKit.Text(item.H);
                cmbItemFont.Text = item.Font;
                txtItemSize.Text = LetterKit.Text(item.Size);
                chkItemBold.Checked = item.Bold;
                // Align is capped at 2 to match the three entries of the combo.
                cmbItemAlign.SelectedIndex = Math.Min(2, (int)item.Align);
                txtItemRows.Text = item.Rows.ToString(CultureInfo.InvariantCulture);
                txtItemStep.Text = LetterKit.Text(item.RowStep);
                // Row count and row step only take effect in form mode, so they are disabled
                // otherwise.
                txtItemRows.Enabled = txtItemStep.Enabled = Mode == TemplateMode.Form;
            }
            finally { itemLoading = false; }
        }

        private void ApplyItem()
        {
            var item = canvas.Selected;
            // Writes each editor back to the selected box; a number that does not parse, or is out
            // of range, leaves that property as it was.
            if (itemLoading || item == null)
                return;
            string field = cmbItemField.SelectedItem as string;
            item.Field = field == null || field == "(متن ثابت)" ? "" : field;
            txtItemText.Enabled = item.Field.Length == 0;
            item.Text = txtItemText.Text;
            decimal d;
            // X and Y below 0 become 0; width or height under 3 is ignored, size must be 5 to 72,
            // rows 1 to 200, and the step above 0. Typing 2 as the width keeps the old width, and
            // 3.7 rows is cut to 3.
            if (LetterKit.TryDecimal(txtItemX, out d)) item.X = Math.Max(0m, d);
            if (LetterKit.TryDecimal(txtItemY, out d)) item.Y = Math.Max(0m, d);
            if (LetterKit.TryDecimal(txtItemW, out d) && d >= 3) item.W = d;
            if (LetterKit.TryDecimal(txtItemH, out d) && d >= 3) item.H = d;
            if (LetterKit.TryDecimal(txtItemSize, out d) && d >= 5 && d <= 72) item.Size = d;
            if (LetterKit.TryDecimal(txtItemRows, out d) && d >= 1 && d <= 200) item.Rows = (int)d;
            if (LetterKit.TryDecimal(txtItemStep, out d) && d > 0) item.RowStep = d;
            // An empty font falls back to Tahoma.
            item.Font = string.IsNullOrWhiteSpace(cmbItemFont.Text) ? "Tahoma" : cmbItemFont.Text.Trim();
            item.Bold = chkItemBold.Checked;
            // With no align selected, index -1 becomes 0.
            item.Align = (byte)Math.Max(0, cmbItemAlign.SelectedIndex);
            canvas.RefreshItems();
            MarkDirty();
        }

        private void Activate(TreeNode node)
        {
            var snippet = node.Tag as LetterSnippet;
            // In form mode or while floating a string tag adds a box at half the page width plus
            // 20, 40 from the top; the tag @free-text adds a fixed-text box, and snippets are
            // ignored.
            if (Mode == TemplateMode.Form || floating)
            {
                if (node.Tag is string)
                {
                    var at = new PointF((float)canvas.Paper.PageWidth / 2f + 20f, 40f);
                    if ((string)node.Tag == "@free-text")
                        canvas.AddFreeText(at);
                    else
                        canvas.Add((string)node.Tag, "", at);
                }
                return; // متن آماده در حالت فرم نیست
            }
            // In text mode a snippet replaces the current selection with its RTF, and a string tag
            // is inserted as a field; a node with any other tag does nothing.
            if (snippet != null)
            {
                editor.Cur.SelectedRtf = snippet.Body;
                editor.Cur.Focus();
            }
            else if (node.Tag is string)
                editor.InsertField((string)node.Tag);
        }

        /// <summary>ذخیره بخش انتخاب\u200Cشده متن به\u200Cعنوان متن آماده.</summary>
        private void SaveSnippet()
        {
            // A snippet needs text mode and a non-empty selection.
            if (Mode != TemplateMode.Text || editor.Cur.SelectionLength == 0)
            {
                AppMessageBox.Show(this, "اول بخشی از متن را (مثلاً یک یا چند پاراگراف) انتخاب کنید تا به\u200Cعنوان متن آماده ذخیره شود.", "متن آماده", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The suggested name is the selected text on one line, cut to 40 characters.
            string suggested = LetterDb.Cut(editor.Cur.SelectedText.Replace("\n", " "), 40);
            string name = AppInputBox.Show(this, "متن آماده", "نام متن آماده:", suggested);
            if (string.IsNullOrWhiteSpace(name))
                return;
            var snippet = new LetterSnippet { Name = name.Trim(), Body = editor.Cur.SelectedRtf };
            // 0 from SaveSnippet means nothing was saved, so the list is not reloaded.
            if (LetterDb.SaveSnippet(snippet) == 0)
                return;
            // The snippets are read again and the palette rebuilt, so the new one can be dragged
            // at once.
            snippets = LetterDb.Snippets();
            RefreshPalette();
            LetterKit.Say(lblMessage, "متن آماده «" + snippet.Name + "» ذخیره شد؛ از «جای خالی\u200Cها» در هر قالبی بکشید.", true);
        }

        /// <summary>حذف متن آماده انتخاب\u200Cشده در کتابچه جای خالی\u200Cها.</summary>
        private void DeleteSnippet()
        {
            // Only a node that carries a snippet can be deleted; the confirmation defaults to No.
            var snippet = palette.SelectedNode == null ? null : palette.SelectedNode.Tag as LetterSnippet;
            if (snippet == null)
            {
                AppMessageBox.Show(this, "یک متن آماده را در فهرست انتخاب کنید.", "متن آماده", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (AppMessageBox.Show(this, "متن آماده «" + snippet.Name + "» حذف شود؟", "متن آماده",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            if (LetterDb.DeleteSnippet(snippet))
            {
                snippets = LetterDb.Snippets();
                RefreshPalette();
            }
        }

        private List<LetterCustomField> ReadFields()
        {
            var fields = new List<LetterCustomField>();
            foreach (DataGridViewRow row in grdFields.Rows)
            {
                if (row.IsNewRow)
                    continue;
                // Braces are stripped, so {Bonus} and Bonus give the same name.
                string name = Convert.ToString(row.Cells["clmField"].Value).Trim()
                    .Replace("{", "").Replace("}", "");
                // Empty names and repeats are skipped, the first row with a name wins; rows
                // {Bonus} and Bonus give one field.
                if (name.Length == 0 || fields.Any(x => x.Name == name)) // نام تکراری مسدود می\u200Cشود
                    continue;
                string type = Convert.ToString(row.Cells["clmType"].Value);
                // Any type text not listed, including an empty cell, becomes a text field.
                LetterFieldType ft = type == "عدد" ? LetterFieldType.Number
                    : type == "مبلغ" ? LetterFieldType.Money
                    : type == "تاریخ" ? LetterFieldType.Date
                    : type == "شخص" ? LetterFieldType.Person : LetterFieldType.Text;
                var field = new LetterCustomField
                {
                    Name = name,
                    Type = ft,
                    PerRecipient = !Equals(row.Cells["clmEach"].Value, false), // بی\u200Cمقدار → پیش\u200Cفرض «هر نفر»
                    AskOnPrint = Equals(row.Cells["clmAsk"].Value, true),
                    Default = Convert.ToString(row.Cells["clmDefault"].Value).Trim(),
                };
                field.Normalize();
                fields.Add(field);
            }
            return fields;
        }

        /// <summary>چیدمان جدول اشخاص: تعداد ردیف و ستون\u200Cهای تیک\u200Cخورده به ترتیب فهرست.</summary>
        private ListSpec ReadListSpec()
        {
            int rows;
            // Digits are converted to Latin before parsing; an empty, bad or below-1 entry gives
            // 10 rows, and anything over 200 is cut, so 500 becomes 200.
            if (!int.TryParse(LetterKit.Latin(txtListRows.Text), out rows) || rows < 1)
                rows = 10;
            var columns = new List<string>();
            // Ticked columns are taken in the order shown, which is the order MoveColumn sets.
            for (int i = 0; i < lstColumns.Items.Count; i++)
                if (lstColumns.GetItemChecked(i))
                    columns.Add((string)lstColumns.Items[i]);
            return new ListSpec { Rows = Math.Min(200, rows), PadEmpty = chkListPad.Checked, Columns = columns };
        }

        private LetterTemplate Collect()
        {
            // A grid edit in progress is committed first, or ReadFields would miss it.
            grdFields.EndEdit();
            var t = current == null ? new LetterTemplate() : current.Clone();
            t.Id = currentId;
            t.Name = txtName.Text.Trim();
            t.Kind = Kind;
            t.Mode = Mode;
            t.Active = chkActive.Checked;
            t.TitleId = (int)LetterKit.SelectedId(cmbTitle);
            t.PaperId = (int)LetterKit.SelectedId(cmbPaper);
            t.Subject = txtSubject.Text.Trim();
            t.Attachment = txtAttachment.Text.Trim();
            t.PaperText = chkPaperText.Checked;
            decimal gap;
            // The gap is parsed with invariant rules after digit conversion; a value at or below
            // 0, or bad input, gives 0, and the maximum is 200, so 250 becomes 200.
            t.ListGap = decimal.TryParse(LetterKit.Latin(txtListGap.Text), NumberStyles.Number, CultureInfo.InvariantCulture, out gap) && gap > 0m
                ? (float)Math.Min(gap, 200m) : 0f;
            t.Fields = ReadFields();
            // In form mode the editor is not used, so the stored body is kept unchanged.
            t.Body = t.Mode == TemplateMode.Text ? editor.Rtf : ((current == null) ? "" : current.Body);
            t.Items = canvas.Items.Select(i => i.Clone()).ToList();
            var list = ReadListSpec();
            // The person table is kept only in text mode with at least one ticked column;
            // otherwise it is null.
            t.List = t.Mode == TemplateMode.Text && list.Columns.Count > 0 ? list : null;
            return t;
        }

        private bool DoSave()
        {
            // Checks run in order (name, title, unique name, non-empty content, unknown
            // placeholders, person table) and any failure returns false before writing anything.
            var t = Collect();
            if (t.Name.Length == 0)
            {
                AppMessageBox.Show(this, "نام قالب را بنویسید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                headBar.Open = true;
                txtName.Focus();
                return false;
            }
            if (t.TitleId == 0)
            {
                // With no titles at all the title manager is opened; the save still stops so the
                // user can pick the new title.
                if (titles.Count == 0)
                {
                    AppMessageBox.Show(this, "هنوز سرفصلی تعریف نشده؛ اول یک سرفصل (مثلاً «اداری») بسازید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ManageTitles();
                }
                else
                {
                    AppMessageBox.Show(this, "سرفصل قالب را انتخاب کنید (شماره نامه\u200Cها از آن است).", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    headBar.Open = true;
                    cmbTitle.Focus();
                }
                return false;
            }
            // Names must differ from every other template ignoring case; the template's own id is
            // excluded.
            if (templates.Any(x => x.Id != t.Id
                && string.Equals(x.Name, t.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                AppMessageBox.Show(this, "قالب دیگری با همین نام هست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                headBar.Open = true;
                txtName.Focus();
                return false;
            }
            // A text template with a blank body passes when it has floating boxes.
            if (t.Mode == TemplateMode.Text && LetterFields.PlainText(t.Body).Trim().Length == 0 && t.Items.Count == 0)
            {
                AppMessageBox.Show(this, "متن قالب خالی است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                editor.Box.Focus();
                return false;
            }
            if (t.Mode == TemplateMode.Form && t.Items.Count == 0)
            {
                AppMessageBox.Show(this, "هنوز کادری روی فرم نیست؛ جای خالی\u200Cها را از فهرست روی تصویر بکشید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Placeholders are gathered from the body in text mode, the box fields and the
            // subject, then built-ins and names the template already knows are removed.
            var used = (t.Mode == TemplateMode.Text ? LetterFields.Used(LetterFields.PlainText(t.Body)) : Enumerable.Empty<string>())
                .Concat(t.Items.Where(i => i.Field.Length > 0).Select(i => i.Field))
                .Concat(LetterFields.Used(t.Subject)).Distinct()
                .Where(n => !LetterFields.IsBuiltIn(n) && !t.Knows(n)).ToList();
            if (used.Count > 0)
            {
                var answer = AppMessageBox.Show(this,
                    "این جای خالی\u200Cها در فهرست نیستند:\n" + string.Join("، ", used.Select(LetterFields.Token))
                    + "\n\nبه\u200Cعنوان فیلد دلخواه (هنگام صدور برای هر گیرنده پر می\u200Cشود) اضافه شوند؟",
                    Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                // Cancel stops the save, No saves with the names left unknown, and Yes adds them
                // as per-recipient fields and shows them in the grid.
                if (answer == DialogResult.Cancel)
                    return false;
                if (answer == DialogResult.Yes)
                {
                    foreach (string n in used)
                        t.Fields.Add(new LetterCustomField { Name = n, PerRecipient = true });
                    FillCustomFields(t.Fields);
                }
            }
            // A body that uses the person table needs at least one ticked column, otherwise
            // Collect left the list null; the person-table tab is opened.
            if (t.Mode == TemplateMode.Text && t.List == null && LetterFields.Used(LetterFields.PlainText(t.Body))
                    .Contains("جدول اشخاص"))
            {
                AppMessageBox.Show(this, "متن {جدول اشخاص} دارد ولی هیچ ستونی برای جدول تیک نخورده (زبانه «جدول اشخاص»).", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ShowTab(3);
                return false;
            }

            // حاشیه\u200Cها و سرصفحه اصلاح\u200Cشده به همان قالب کاغذ برمی\u200Cگردد (و همهٔ قالب\u200Cهای دیگر که از آن استفاده می\u200Cکنند).
            var note = "";
            // Margin and header edits go back to the paper record only in text mode and only for a
            // stored paper, Id above 0; a failed save leaves paperEdited set.
            if (paperEdited && t.Mode == TemplateMode.Text)
            {
                var paper = editor.Paper.Clone();
                if (paper.Id > 0 && LetterDb.SavePaper(paper) > 0)
                {
                    paperEdited = false;
                    note = "  حاشیه\u200Cها، سرصفحه و پاصفحه در قالب کاغذ «" + paper.Name + "» هم ذخیره شد"
                        + (paper.Templates > 1 ? clsDigits.Convert(" (برای همه " + paper.Templates + " قالب نامه\u200Cای که از آن استفاده می\u200Cکنند).") : ".");
                }
                else if (paper.Id <= 0)
                    note = "  حاشیه\u200Cها و سرصفحه ذخیره نشد: اول یک قالب کاغذ بسازید.";
            }
            // 0 from SaveTemplate means failure, and the form stays dirty.
            int saved = LetterDb.SaveTemplate(t);
            if (saved == 0)
            {
                LetterKit.Say(lblMessage, "ذخیره نشد.", false);
                return false;
            }
            // Whether this was an update is read before currentId is replaced by the new id.
            bool existing = currentId != 0;
            currentId = saved;
            SavedTemplateId = saved;
            dirty = false;
            clsDraftRecovery.Saved(this);
            // Reload shows the saved template again from the database, which rebuilds the list and
            // resets current.
            Reload(saved);
            LetterKit.Say(lblMessage, (existing ? "قالب «" : "قالب تازه «") + t.Name + (existing ? "» اصلاح شد." : "» ثبت شد.")
                + (t.IsGroup ? clsDigits.Convert("  نامه گروهی، هر نامه " + t.GroupSize + " نفر.") : "") + note, true);
            return true;
        }

        /// <summary>پرسش هنگام جابه\u200Cجایی یا خروج.</summary>
        private bool ConfirmLeave()
        {
            // With nothing changed the caller may go on; Yes returns the save result, so a failed
            // check keeps the user on the template, and No drops the changes and tells draft
            // recovery.
            if (!dirty)
                return true;
            var answer = AppMessageBox.Show(this, "تغییرهای قالب «" + txtName.Text.Trim() + "» ذخیره شود؟", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (answer == DialogResult.Cancel)
                return false;
            if (answer == DialogResult.Yes)
                return DoSave();
            dirty = false;
            clsDraftRecovery.CloseConfirmed(this);
            return true;
        }

        private void NewTemplate()
        {
            if (!ConfirmLeave())
                return;
            var first = titles.FirstOrDefault();
            // The paper is the first default paper, or 0 when none is marked default.
            var paper = papers.Where(p => p.IsDefault).Select(p => p.Id).FirstOrDefault();
            Show(new LetterTemplate { Name = "", TitleId = first == null ? 0 : first.Id, PaperId = paper, Attachment = "ندارد", Body = "" });
            // No grid row stays selected for an unsaved template.
            grdTemplates.ClearSelection();
            headBar.Open = true;
            txtName.Focus();
        }

        private void CopyTemplate()
        {
            // Only a saved template can be copied, and unsaved changes are dealt with first.
            if (currentId == 0 || !ConfirmLeave())
                return;
            var t = Collect();
            // Id 0 makes the save insert a new template, and the letter count starts over.
            t.Id = 0;
            t.Letters = 0;
            t.Name = t.Name + " (کپی)";
            Show(t);
            // Show cleared dirty, so it is set again here.
            dirty = true; // کپیِ از روی قالب ذخیره\u200Cشده هنوز ذخیره نشده؛ بستن باید بپرسد.
            headBar.Open = true;
            txtName.Focus();
            txtName.SelectAll();
        }

        private void DoDelete()
        {
            if (currentId == 0)
                return;
            // The cached entry supplies the name and letter count for the prompt; the prompt
            // defaults to No.
            var t = templates.FirstOrDefault(x => x.Id == currentId);
            if (t == null)
                return;
            if (AppMessageBox.Show(this, "قالب «" + t.Name + "» حذف شود؟" + (t.Letters > 0 ? clsDigits.Convert("\n" + t.Letters + " نامه صادرشده با آن سر جایشان می\u200Cمانند.") : ""), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            if (!LetterDb.DeleteTemplate(t))
                return;
            // dirty is cleared before Reload so the NewTemplate call below does not ask to save
            // the deleted template.
            dirty = false;
            currentId = 0;
            current = null;
            Reload(0);
            if (current == null)
                NewTemplate();
            LetterKit.Say(lblMessage, "قالب «" + t.Name + "» حذف شد.", true);
        }

        /// <summary>تصویر فرم: اسکن یا فایل از سیستم.</summary>
        private void FormImage(bool scan)
        {
            string label = null;
            // The image comes from the scanner or from a file; only the file path supplies a
            // label. A null image means the user cancelled.
            byte[] image = scan ? LetterScan.Scan(this, Text) : LetterScan.FromFile(this, Text, out label);
            if (image == null)
                return;
            int id = (int)LetterKit.SelectedId(cmbPaper);
            var paper = LetterDb.Paper(id).Clone();
            bool own = false;
            // A stored paper that already has an image may be replaced or branched into a new
            // paper; the prompt defaults to No, a new paper.
            if (id != 0 && paper.Id == id && paper.Background != null)
            {
                // How many templates use this paper, read from the cached list, for the prompt.
                int shared = papers.Where(p => p.Id == id).Select(p => p.Templates).FirstOrDefault();
                var answer = AppMessageBox.Show(this,
                    "تصویر قالب کاغذ «" + paper.Name + "» با این تصویر عوض شود؟"
                    + (shared > 1 ? clsDigits.Convert("\n(این قالب کاغذ در " + shared + " قالب نامه به کار رفته است.)") : "")
                    + "\n\nبله: همین قالب کاغذ   •   خیر: قالب کاغذ تازه",
                    Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (answer == DialogResult.Cancel)
                    return;
                own = answer == DialogResult.Yes;
            }
            if (!own) // قالب\u200Cهای پیش\u200Cفرض و قالب کاغذِ مشترکِ دیگر عوض نمی\u200Cشوند.
            {
                // The proposed name uses the template name, else the file label, else today's
                // date.
                string proposal = "فرم " + (txtName.Text.Trim().Length > 0 ? txtName.Text.Trim() : (label ?? clsDateInput.ToText(clsDateInput.Today)));
                string name = proposal, taken = name;
                int n = 2;
                // A number is added until the name is free; if X and X (2) exist the proposal
                // becomes X (3).
                while (papers.Any(p => string.Equals(p.Name, name, StringComparison.CurrentCultureIgnoreCase)))
                    name = proposal + " (" + (n++) + ")";
                // The user is asked until a non-empty, unused name is given; a cancelled box
                // returns without saving.
                while (true)
                {
                    name = AppInputBox.Show(this, "نام فرم", "نام این فرم (مثلاً «فرم مرخصی»، «حکم کارگزینی»):", name);
                    if (name == null)
                        return;
                    name = name.Trim();
                    taken = name;
                    if (name.Length > 0 && !papers.Any(p => string.Equals(p.Name, taken, StringComparison.CurrentCultureIgnoreCase)))
                        break;
                    AppMessageBox.Show(this, name.Length == 0 ? "نام فرم را بنویسید." : "قالب کاغذ دیگری با همین نام هست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                if (txtName.Text.Trim().Length == 0)
                    txtName.Text = name;
                // Id 0 makes SavePaper insert a new paper; as a clone it keeps the other settings
                // of the paper it came from.
                paper.Id = 0;
                paper.Name = LetterDb.Cut(name, 150);
                paper.IsDefault = false;
                paper.PrintBackground = false; // فرم پیش\u200Cچاپ روی تصویر چاپ می\u200Cشود؛ خودِ تصویر روی کاغذ نیفتد.
            }
            paper.Background = image;
            // The orientation follows the image.
            paper.Landscape = LetterScan.IsLandscape(image);
            int savedId = LetterDb.SavePaper(paper);
            if (savedId == 0)
            {
                LetterKit.Say(lblMessage, "تصویر فرم ذخیره نشد.", false);
                return;
            }
            // The lookups are read again so the new paper is in the combo, then it is selected and
            // loaded; the template is marked dirty because its paper changed.
            LoadLookups();
            LetterKit.Select(cmbPaper, savedId);
            ApplyPaper();
            MarkDirty();
            LetterKit.Say(lblMessage, "تصویر فرم در قالب کاغذ «" + paper.Name + "» ذخیره شد؛ جای خالی\u200Cها را روی آن بکشید و قالب را ذخیره کنید.", true);
        }

        /// <summary>پیش\u200Cنمایش قالب با یک شخص نمونه.</summary>
        private void PreviewSample()
        {
            // The preview uses the current controls, saved or not.
            var t = Collect();
            LetterDb.PersonRow person = null;
            try
            {
                var persons = LetterDb.Persons();
                // The sample person is the first active employee, else the first active person; on
                // a read error it stays null and the preview still runs.
                person = persons.FirstOrDefault(p => p.IsEmployee == 1 && p.Active) ?? persons.FirstOrDefault(p => p.Active);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "شخص نمونه پیش\u200Cنمایش قالب"); }
            var page = LetterBuilder.Sample(t, LetterDb.Paper(t.PaperId), person, PreviewExtra == null ? null : PreviewExtra());
            LetterPrint.Preview(this, new List<LetterPage> { page }, "پیش\u200Cنمایش قالب «" + (t.Name.Length > 0 ? t.Name : "تازه") + "»", null);
        }

        private void ManageTitles()
        {
            using (var form = new frmLetterTitles())
                form.ShowDialog(this);
            // The dirty flag is kept across the lookup reload, so managing titles neither adds nor
            // clears unsaved changes.
            bool old = dirty;
            LoadLookups();
            dirty = old; // سرفصل تازه با قالب باز دعوا ندارد
        }

        private void ManagePapers()
        {
            using (var form = new frmLetterPapers() { StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
                form.ShowDialog(this);
            bool old = dirty;
            LoadLookups();
            // The selected paper may have been edited in the dialog, so it is loaded again; this
            // also clears paperEdited.
            ApplyPaper();
            dirty = old;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keys are caught here before the focused control sees them; returning true ends their
            // handling.
            switch (keyData)
            {
                case Keys.F2:
                    DoSave();
                    return true;
                case Keys.F6:
                    PreviewSample();
                    return true;
                case Keys.Control | Keys.N:
                    NewTemplate();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a user close asks about unsaved changes; other close reasons go ahead.
            if (e.CloseReason == CloseReason.UserClosing && !ConfirmLeave())
                e.Cancel = true; // می\u200Cماند و ذخیره را می\u200Cپرسد
            base.OnFormClosing(e);
        }

        // ----- پیش\u200Cنویس -----

        internal bool HasUnsaved { get { return dirty; } }

        string IDraftForm.SaveDraft()
        {
            // A clean form has no draft, shown by null.
            if (!dirty)
                return null;
            var t = Collect();
            // The collected template is written as one unformatted XML element; LoadDraft reads
            // the same attribute and element names back.
            return new System.Xml.Linq.XElement("template",
                new System.Xml.Linq.XAttribute("id", t.Id),
                new System.Xml.Linq.XAttribute("name", t.Name),
                new System.Xml.Linq.XAttribute("kind", (byte)t.Kind),
                new System.Xml.Linq.XAttribute("mode", (byte)t.Mode),
                new System.Xml.Linq.XAttribute("title", t.TitleId),
                new System.Xml.Linq.XAttribute("paper", t.PaperId),
                new System.Xml.Linq.XAttribute("active", t.Active ? 1 : 0),
                new System.Xml.Linq.XElement("subject", t.Subject),
                new System.Xml.Linq.XElement("attachment", t.Attachment),
                new System.Xml.Linq.XElement("body", t.Body),
                new System.Xml.Linq.XElement("fields", t.FieldsXml()),
                new System.Xml.Linq.XElement("layout", t.LayoutXml())).ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        void IDraftForm.LoadDraft(string state)
        {
            // The inverse of SaveDraft: kind and mode 2 give Mission and Form, and active is true
            // unless it is exactly 0.
            var xml = System.Xml.Linq.XElement.Parse(state);
            var t = new LetterTemplate
            {
                Id = (int)xml.Attribute("id"),
                Name = (string)xml.Attribute("name") ?? "",
                Kind = (byte)(int)xml.Attribute("kind") == 2 ? LetterKind.Mission : LetterKind.Letter,
                Mode = (byte)(int)xml.Attribute("mode") == 2 ? TemplateMode.Form : TemplateMode.Text,
                TitleId = (int)xml.Attribute("title"),
                PaperId = (int)xml.Attribute("paper"),
                Active = (string)xml.Attribute("active") != "0",
                Subject = (string)xml.Element("subject") ?? "",
                Attachment = (string)xml.Element("attachment") ?? "",
                Body = (string)xml.Element("body") ?? "",
                Fields = LetterTemplate.ParseFields((string)xml.Element("fields")),
            };
            List<FormItem> items;
            ListSpec list;
            // The items, list spec, gap and paper-text flag are all read out of the layout
            // element.
            LetterTemplate.ParseLayout((string)xml.Element("layout"), out items, out list);
            t.Items = items;
            t.List = list;
            t.ListGap = LetterTemplate.ParseGap((string)xml.Element("layout"));
            t.PaperText = LetterTemplate.ParseAuto((string)xml.Element("layout"));
            // The letter count comes from the cached template with the same id, for display only.
            var saved = templates.FirstOrDefault(s => s.Id == t.Id); // تعداد نامه\u200Cهای صادر شده (فقط نمایشی)
            if (saved != null)
                t.Letters = saved.Letters;
            Show(t);
            // Show clears dirty, so the restored draft is marked unsaved again here.
            dirty = true;
        }

        internal string DraftSummary()
        {
            // The summary is the template name, or a new-template label when the name is empty.
            return txtName.Text.Trim().Length > 0 ? "قالب «" + txtName.Text.Trim() + "»" : "قالب تازه";
        }
    }
}
