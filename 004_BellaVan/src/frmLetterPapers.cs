/*
 * Edits the stored letter paper templates: page size, margins, where the letter number, date and
 * attachment are placed, the header font, the background image, the header and footer, and the
 * watermark. Reload fills the grid from LetterDb, and selecting a row calls ShowPaper, which
 * copies one LetterPaper into the controls while the loading flag is set. Every edit goes through
 * Changed, which restarts a short timer; when the timer fires, RenderPreview reads the controls
 * quietly and draws a sample letter. Header and footer RTF and the watermark have no controls on
 * this form. They live in the extras copy, which the dialogs update and Read merges into the
 * result. Saving, test printing and the ruler dialog all start from Read(false), which validates
 * the input and reports the first problem it finds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan
{
    /// <summary>قالب کاغذ و سربرگ نامه‌ها.</summary>
    public class frmLetterPapers : frmJaltelin
    {
        private DataGridView grid;
        private TextBox txtName;
        private ComboBox cmbKind;
        private CheckBox chkLandscape;
        private TextBox txtWidth, txtHeight, txtTop, txtRight, txtBottom, txtLeft;
        private TextBox txtFontSize;
        private TextBox txtNumberX, txtNumberY, txtDateX, txtDateY, txtAttachX, txtAttachY;
        private ComboBox cmbFont;
        private CheckBox chkLabels, chkPrintBack, chkDefault;
        private TextBox txtHeaderTop, txtFooterBottom;
        private CheckBox chkHeaderFirst;
        private Label lblImage, lblMessage, lblCount;
        private PictureBox picPreview;
        private Panel editCard;
        private FieldPanel fieldsPaper, fieldsNumbers, fieldsPrint;
        private FlowLayoutPanel imageBar;
        private KitButton btnDelete;
        private CollapseBar helpBar, paperBar, numbersBar, printBar, listBar, editBar;
        /// <summary>
        /// Debounces the preview. Changed stops and restarts this timer, so a burst of edits leads
        /// to one render 350 ms after the last one. The Tick handler stops the timer before
        /// rendering so it fires only once.
        /// </summary>
        private readonly Timer previewTimer = new Timer { Interval = 350 };
        /// <summary>
        /// Rows from the last Reload. ShowPaper also checks its count to decide whether a new
        /// template starts out checked as the default.
        /// </summary>
        private List<LetterPaper> papers = new List<LetterPaper>();
        /// <summary>
        /// The record now shown, or null for a new template. Read copies its Id, using 0 when it is
        /// null, and DoSave uses null to tell a new template from an edited one.
        /// </summary>
        private LetterPaper current;
        /// <summary>
        /// Background image bytes, kept outside the controls; null means no image. It is set by
        /// ShowPaper, UseImage, ImportWord and the remove button, and Read puts it into
        /// LetterPaper.Background.
        /// </summary>
        private byte[] image;
        /// <summary>
        /// Holds the header and footer RTF and the watermark settings, which have no controls here.
        /// ShowPaper replaces it with a clone of the shown record, EditPage and WatermarkDialog
        /// change it, and Read copies its fields into every LetterPaper it builds.
        /// </summary>
        private LetterPaper extras = new LetterPaper();
        /// <summary>
        /// While true, Changed does nothing, the grid's SelectionChanged is ignored and KindChanged
        /// leaves the width and height boxes alone. It is set around every bulk fill of the
        /// controls, so one Changed call can follow instead of one per control.
        /// </summary>
        private bool loading;

        public frmLetterPapers()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "قالب کاغذ و سربرگ";
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Caps the window to the working area. For example, on a 1280×720 working area the
            // client size becomes 1260×680 and the minimum size 1100×640.
            ClientSize = new Size(Math.Min(1340, wa.Width - 20), Math.Min(800, wa.Height - 40));
            MinimumSize = new Size(Math.Min(1100, wa.Width - 20), Math.Min(640, wa.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            previewTimer.Tick += delegate { previewTimer.Stop(); RenderPreview(); };
            // Builds the controls before the shell styling call that follows.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Builds a five-column table holding the list card, a resize bar, the editor card, a
        /// second resize bar and the preview card. Below it sits a footer of buttons and above it a
        /// banner, and the change events are wired last.
        /// </summary>
        void BuildLayout()
        {
            Color acc = LetterKit.Accent;

            // فهرست
            lblCount = new Label();
            Panel listCard = CheckFormKit.Card("قالب\u200Cها", lblCount, acc);
            listCard.Margin = new Padding(8, 10, 0, 8);
            lblCount.Width = 90;

            grid = CheckFormKit.Grid();
            DataGridViewTextBoxColumn clmName = CheckFormKit.AddColumn(grid, "clmName", "نام", 150);
            clmName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            clmName.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
            CheckFormKit.AddColumn(grid, "clmSize", "اندازه", 80);
            // Refilling rows in Reload and ShowPaper's own updates happen under loading, so only a
            // user's selection reaches ShowPaper. Each row's Tag carries its LetterPaper.
            grid.SelectionChanged += delegate { if (!loading && grid.CurrentRow != null) ShowPaper(grid.CurrentRow.Tag as LetterPaper); };
            CheckFormKit.CardBody(listCard).Controls.Add(grid);

            // ویرایش
            editCard = CheckFormKit.Card("مشخصات قالب", null, acc);
            editCard.Margin = new Padding(8, 10, 8, 8);

            txtName = new TextBox { Name = "txtName", RightToLeft = RightToLeft.Yes, MaxLength = 150 };

            cmbKind = LetterKit.Combo("cmbKind");
            // Each item stores the byte key of LetterPaper.Kinds as its Id, so KindChanged, Read
            // and ImportWord can cast SelectedId back to byte.
            foreach (KeyValuePair<byte, string> k in LetterPaper.Kinds) cmbKind.Items.Add(new LetterKit.Item { Id = k.Key, Text = k.Value });
            cmbKind.SelectedIndexChanged += delegate { KindChanged(); };
            chkLandscape = new CheckBox { Text = "افقی", RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9f) };

            txtWidth = LetterKit.NumberBox("txtWidth", 6);
            txtHeight = LetterKit.NumberBox("txtHeight", 6);
            txtTop = LetterKit.NumberBox("txtTop", 5);
            txtRight = LetterKit.NumberBox("txtRight", 5);
            txtBottom = LetterKit.NumberBox("txtBottom", 5);
            txtLeft = LetterKit.NumberBox("txtLeft", 5);

            cmbFont = new ComboBox { Name = "cmbFont", DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.No };
            // DropDown style lets a font name outside the list be typed. Read falls back to Tahoma
            // when the box is blank.
            cmbFont.Items.AddRange(LetterKit.FontNames().Cast<object>().ToArray());
            txtFontSize = LetterKit.NumberBox("txtFontSize", 4);
            chkLabels = new CheckBox { Text = "عنوان «شماره:، تاریخ:، پیوست:» هم چاپ شود", RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9f) };

            txtNumberX = LetterKit.NumberBox("txtNumberX", 6);
            txtNumberY = LetterKit.NumberBox("txtNumberY", 6);
            txtDateX = LetterKit.NumberBox("txtDateX", 6);
            txtDateY = LetterKit.NumberBox("txtDateY", 6);
            txtAttachX = LetterKit.NumberBox("txtAttachX", 6);
            txtAttachY = LetterKit.NumberBox("txtAttachY", 6);

            txtHeaderTop = LetterKit.NumberBox("txtHeaderTop", 6);
            txtFooterBottom = LetterKit.NumberBox("txtFooterBottom", 6);
            chkHeaderFirst = new CheckBox { Text = "سرصفحه و پاصفحه در صفحه اول هم چاپ شود", RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9f) };
            chkPrintBack = new CheckBox { Text = "تصویر هم چاپ شود (کاغذ سفید)", RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9f) };
            chkDefault = new CheckBox { Text = "قالب پیش\u200Cفرض", RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9f) };

            fieldsPaper = new FieldPanel();
            fieldsPaper.Add(0, "نام قالب (مثلاً سربرگ A4 شرکت، فرم مرخصی)", txtName, 0, 0);
            fieldsPaper.Add(1, "اندازه کاغذ", cmbKind, 170, 0);
            fieldsPaper.Add(1, "عرض (میلی\u200Cمتر)", txtWidth, 92, 0);
            fieldsPaper.Add(1, "ارتفاع", txtHeight, 92, 0);
            fieldsPaper.Add(1, "", chkLandscape, 70, 0);
            fieldsPaper.AddHeading(2, "حاشیه\u200Cها = جای نوشته نامه (میلی\u200Cمتر)");
            fieldsPaper.Add(3, "بالا", txtTop, 82, 0);
            fieldsPaper.Add(3, "راست", txtRight, 82, 0);
            fieldsPaper.Add(3, "پایین", txtBottom, 82, 0);
            fieldsPaper.Add(3, "چپ", txtLeft, 82, 0);

            fieldsNumbers = new FieldPanel();
            fieldsNumbers.Add(0, "شماره: از چپ", txtNumberX, 84, 0);
            fieldsNumbers.Add(0, "شماره: از بالا", txtNumberY, 84, 0);
            fieldsNumbers.Add(0, "تاریخ: از چپ", txtDateX, 84, 0);
            fieldsNumbers.Add(0, "تاریخ: از بالا", txtDateY, 84, 0);
            fieldsNumbers.Add(1, "پیوست: از چپ", txtAttachX, 84, 0);
            fieldsNumbers.Add(1, "پیوست: از بالا", txtAttachY, 84, 0);
            fieldsNumbers.Add(1, "اندازه قلم", txtFontSize, 70, 0);
            fieldsNumbers.Add(1, "قلم شماره و تاریخ", cmbFont, 0, 0);
            fieldsNumbers.Add(2, "", chkLabels, 0, 0);

            fieldsPrint = new FieldPanel();
            fieldsPrint.Add(0, "سرصفحه از بالا", txtHeaderTop, 120, 0);
            fieldsPrint.Add(0, "پاصفحه از پایین", txtFooterBottom, 120, 0);
            fieldsPrint.Add(1, "", chkHeaderFirst, 0, 0);
            fieldsPrint.Add(2, "", chkPrintBack, 230, 0);
            fieldsPrint.Add(2, "", chkDefault, 0, 0);

            lblImage = new Label { AutoSize = true, Font = CheckFormKit.Regular(8.75f), ForeColor = CheckFormKit.Muted, Margin = new Padding(12, 10, 0, 0), RightToLeft = RightToLeft.Yes };
            // The remove button only clears image and calls Changed to refresh the label and
            // preview. The print-image checkbox keeps its state.
            imageBar = LetterKit.Toolbar(
                LetterKit.ToolButton("تصویر از فایل...", 0xEB9F, acc, PickImage),
                LetterKit.ToolButton("اسکن از اسکنر", 0xE8FE, acc, ScanImage),
                LetterKit.ToolButton("ورود از فایل Word...", 0xE7C3, acc, ImportWord),
                LetterKit.ToolButton("برداشتن تصویر", 0xE74D, CheckFormKit.Danger, delegate { image = null; Changed(); }),
                LetterKit.ToolButton("سرصفحه، پاصفحه و حاشیه\u200Cها (خط\u200Cکش)...", 0xE8A5, acc, EditPage),
                LetterKit.ToolButton("واترمارک...", 0xE8EC, acc, EditWatermark),
                lblImage);
            imageBar.WrapContents = true;
            imageBar.AutoSize = true;
            imageBar.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            imageBar.MinimumSize = new Size(0, 46);
            imageBar.Padding = new Padding(10, 7, 10, 7);
            // Overrides each toolbar child's margin so the wrapped buttons have even gaps;
            // lblImage then gets its own margin back.
            foreach (Control c in imageBar.Controls) c.Margin = new Padding(6, 0, 0, 6);
            lblImage.Margin = new Padding(12, 8, 0, 0);

            Label help = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(16, 8, 16, 8),
                Font = CheckFormKit.Regular(8.75f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White,
                Text = "• حاشیه\u200Cها جای نوشته نامه است؛ سربرگ آماده معمولاً حاشیه بالای بیشتری می\u200Cخواهد." +
                       "\n• جای شماره، تاریخ و پیوست: فاصله شروع نوشته (لبه راست آن) از لبه چپ کاغذ و از لبه بالا، به میلی\u200Cمتر؛ عدد منفی یعنی چاپ نشود." +
                       "\n• برای فرم چاپی (اسکن فرم آماده): تصویر فرم را بگذارید، «تصویر هم چاپ شود» را خاموش نگه دارید و در قالب نامه حالت «فرم» را انتخاب کنید؛ فقط مقدارها روی همان فرم چاپ می\u200Cشوند." +
                       "\n• تصویر را با اندازه کامل کاغذ اسکن کنید (۲۰۰ تا ۳۰۰ dpi)."
            };
            // Docked siblings are laid out from the last added to the first, so the controls are
            // added in reverse of their on-screen order: paperBar ends up at the top and the Fill
            // help label, added first, takes whatever space is left.
            Panel body = CheckFormKit.CardBody(editCard);
            body.BackColor = Color.White;
            body.Controls.Add(help);
            helpBar = new CollapseBar("راهنما", DockStyle.Top, help);
            body.Controls.Add(helpBar);
            body.Controls.Add(imageBar);
            body.Controls.Add(fieldsPrint);
            // This one bar opens and closes both the print fields and the image toolbar.
            printBar = new CollapseBar("تصویر، سرصفحه و چاپ", DockStyle.Top, fieldsPrint, imageBar);
            body.Controls.Add(printBar);
            body.Controls.Add(fieldsNumbers);
            numbersBar = new CollapseBar("جای شماره، تاریخ و پیوست؛ قلم", DockStyle.Top, fieldsNumbers);
            body.Controls.Add(numbersBar);
            body.Controls.Add(fieldsPaper);
            paperBar = new CollapseBar("کاغذ: نام، اندازه و حاشیه\u200Cها", DockStyle.Top, fieldsPaper);
            body.Controls.Add(paperBar);
            // When a section is opened, EnsureFit closes other sections until the estimated height
            // fits, and it never closes the section just opened.
            foreach (CollapseBar bb in new[] { paperBar, numbersBar, printBar, helpBar })
            {
                CollapseBar opened = bb;
                bb.Toggled += delegate { if (opened.Open) EnsureFit(opened); };
            }

            // پیش\u200Cنمایش
            Panel previewCard = CheckFormKit.Card("پیش\u200Cنمایش", null, acc);
            previewCard.Margin = new Padding(0, 10, 8, 8);
            // Zoom keeps the rendered page's aspect ratio. Each resize restarts the timer, so the
            // page is rendered again at the new width once resizing pauses.
            picPreview = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.FromArgb(226, 232, 240) };
            picPreview.Resize += delegate { previewTimer.Start(); };
            CheckFormKit.CardBody(previewCard).Controls.Add(picPreview);

            // With RightToLeft on, column 0, the 260 px list, appears at the right. Columns 1 and
            // 3 are 16 px resize bars, and the editor and preview share the rest 58 to 42.
            TableLayoutPanel main = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 5, RowCount = 1, RightToLeft = RightToLeft.Yes };
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 260));
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16));
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 58));
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16));
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 42));
            main.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

            listBar = new CollapseBar(null, DockStyle.Right, listCard) { Dock = DockStyle.Fill, Margin = new Padding(0, 10, 0, 8) };
            editBar = new CollapseBar(null, DockStyle.Right, editCard) { Dock = DockStyle.Fill, Margin = new Padding(0, 10, 0, 8) };
            listBar.EnableResize(main, 1, "Papers.list");
            editBar.EnableResize(main, 3, "Papers.edit");
            ColumnStyle listKept = null, editKept = null;
            // The handler treats Open as the new state. On closing, the current width of column 0
            // is saved and the column is set to 0. On reopening, the saved style is restored, or
            // 260 px if the list was never closed. The next line does the same for the editor
            // column with a 58% default.
            listBar.Toggled += delegate { if (!listBar.Open) listKept = new ColumnStyle(main.ColumnStyles[0].SizeType, main.ColumnStyles[0].Width); main.ColumnStyles[0] = listBar.Open ? (listKept ?? new ColumnStyle(SizeType.Absolute, 260)) : new ColumnStyle(SizeType.Absolute, 0); };
            editBar.Toggled += delegate { if (!editBar.Open) editKept = new ColumnStyle(main.ColumnStyles[2].SizeType, main.ColumnStyles[2].Width); main.ColumnStyles[2] = editBar.Open ? (editKept ?? new ColumnStyle(SizeType.Percent, 58)) : new ColumnStyle(SizeType.Absolute, 0); };
            main.Controls.Add(listCard, 0, 0); main.Controls.Add(listBar, 1, 0);
            main.Controls.Add(editCard, 2, 0); main.Controls.Add(editBar, 3, 0);
            main.Controls.Add(previewCard, 4, 0);

            TableLayoutPanel content = CheckFormKit.Root(new float[1]);
            content.Controls.Add(main, 0, 0);

            lblMessage = new Label { Font = CheckFormKit.Regular(9f), AutoEllipsis = true };
            KitButton btnSave = LetterKit.Button("btnSaveJaltelin", "ذخیره", "F2", 0xE74E, true, Color.White, 140, DoSave);
            KitButton btnNew = LetterKit.Button("btnNewJaltelin", "قالب تازه", "Insert", 0xE710, false, CheckFormKit.Accent, 140, NewPaper);
            KitButton btnTest = LetterKit.Button("btnTestPrint", "چاپ آزمایشی", "F6", 0xE749, false, CheckFormKit.Accent, 150, TestPrint);
            btnDelete = LetterKit.Button("btnDeleteJaltelin", "حذف", null, 0xE74D, false, CheckFormKit.Danger, 110, DoDelete);
            KitButton btnExit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);

            Panel banner = CheckFormKit.Banner(Text, "اندازه کاغذ، حاشیه، تصویر سربرگ یا فرم و جای شماره و تاریخ" + "   •   F2 ذخیره" + "   •   F6 چاپ آزمایشی",
                LetterKit.Glyph(0xE7C3), acc);
            Controls.Add(content);
            Panel foot = CheckFormKit.Footer(lblMessage, btnSave, btnNew, btnTest, btnDelete, btnExit);
            Controls.Add(foot);
            Controls.Add(banner);

            clsDocActions home = clsDocActions.AttachFooter(this, foot, btnExit, btnSave, btnNew, btnTest, btnDelete);
            home.Glyph = LetterKit.Glyph(0xE7C3);
            home.Accent = acc;
            home.Title = delegate { return Text; };
            // Returns a description only for the test print button, and null for every other
            // footer button.
            home.Describe = delegate (Button b) { return b == btnTest ? "نمونه نامه با همین قالب روی چاپگر؛ برای تنظیم جای متن روی کاغذ سربرگ\u200Cدار" : null; };
            CheckFormKit.AddBannerActions(banner, home);

            // cmbKind is not listed because its own handler runs KindChanged, which ends in
            // Changed. chkDefault is not watched either, so flipping it alone does not restart the
            // preview timer.
            List<Control> watch = new List<Control> { txtName, txtWidth, txtHeight, txtTop, txtRight, txtBottom, txtLeft, txtFontSize, txtNumberX, txtNumberY, txtDateX, txtDateY, txtAttachX, txtAttachY, txtHeaderTop, txtFooterBottom, cmbFont };
            foreach (Control c in watch) c.TextChanged += delegate { Changed(); };
            foreach (CheckBox c in new[] { chkLandscape, chkLabels, chkPrintBack, chkHeaderFirst }) c.CheckedChanged += delegate { Changed(); };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The three field panels are arranged here in OnLoad instead of in BuildLayout.
            fieldsPaper.Arrange();
            fieldsNumbers.Arrange();
            fieldsPrint.Arrange();
            Rectangle wa = Screen.FromControl(this).WorkingArea;
            // On working areas under 1500×860 the help section starts closed to leave room for the
            // fields.
            if (wa.Height < 860 || wa.Width < 1500) helpBar.Open = false;
            // With 0, the first paper in the list is selected unless a stored paper has Id 0.
            Reload(0);
            // Runs after the pending layout messages, when the editor body has a real height.
            // Before that, EnsureFit would see a height of 0 and return at once.
            BeginInvoke(new MethodInvoker(() => EnsureFit(paperBar)));
        }

        /// <summary>
        /// Estimates the editor height the open sections need: 96 for the bars, plus the height of
        /// each open field panel, plus the image toolbar with the print section, and a fixed 150
        /// for help. For example, with paper (200) and numbers (120) open and the rest closed, the
        /// estimate is 416.
        /// </summary>
        int OpenHeight()
        {
            int h = 96;
            if (paperBar.Open) h += fieldsPaper.Height;
            if (numbersBar.Open) h += fieldsNumbers.Height;
            if (printBar.Open) h += fieldsPrint.Height + imageBar.Height;
            if (helpBar.Open) h += 150;
            return h;
        }

        /// <summary>
        /// Closes sections in the order help, numbers, print, paper, skipping keep, and stops as
        /// soon as the estimate fits the body height. For example, with a view of 400 and an
        /// estimate of 600 with help open, closing help brings it to 450, so numbers is closed
        /// next. Paper is closed only if the others are not enough.
        /// </summary>
        void EnsureFit(CollapseBar keep)
        {
            int view = CheckFormKit.CardBody(editCard).ClientSize.Height;
            if (view <= 0) return;
            foreach (CollapseBar b in new[] { helpBar, numbersBar, printBar, paperBar })
            {
                if (OpenHeight() <= view) break;
                if (b != keep) b.Open = false;
            }
        }

        void Reload(int selectId)
        {
            // If reading fails, the error is logged and the list is left empty, so the form still
            // opens with a blank new template.
            try { papers = LetterDb.Papers(true); }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن قالب\u200Cهای کاغذ نامه"); papers = new List<LetterPaper>(); }

            // Clearing and adding rows moves the grid selection, and loading keeps those moves
            // from calling ShowPaper.
            loading = true;
            grid.Rows.Clear();
            foreach (LetterPaper p in papers)
            {
                // The size column uses PageWidth and PageHeight, not the stored WidthMm and
                // HeightMm, and appends a star to the default template's name.
                int i = grid.Rows.Add(new object[] { p.Name + (p.IsDefault ? "  ★" : ""), LetterKit.Text(p.PageWidth) + "×" + LetterKit.Text(p.PageHeight) });
                grid.Rows[i].Tag = p;
            }
            loading = false;
            lblCount.Text = clsDigits.Convert(papers.Count + " قالب");

            // Prefers the row with the saved or requested Id, and falls back to the first row.
            LetterPaper first = papers.FirstOrDefault(p => p.Id == selectId) ?? papers.FirstOrDefault();
            if (first != null)
                foreach (DataGridViewRow r in grid.Rows) if (r.Tag == first) grid.CurrentCell = r.Cells[0];
            // Called directly so the editor is filled even when setting CurrentCell does not raise
            // SelectionChanged, and so an empty list (first is null) shows a blank new template.
            ShowPaper(first);
        }

        /// <summary>
        /// A null p shows a fresh LetterPaper with an empty name, and current stays null so the
        /// next save is treated as new. Fields are copied under loading, and then one KindChanged
        /// and one Changed run afterwards.
        /// </summary>
        void ShowPaper(LetterPaper p)
        {
            current = p;
            LetterPaper q = p ?? new LetterPaper { Name = "" };
            loading = true;
            try
            {
                txtName.Text = q.Name;
                LetterKit.Select(cmbKind, q.PaperKind);
                txtWidth.Text = LetterKit.Text(q.WidthMm);
                txtHeight.Text = LetterKit.Text(q.HeightMm);
                chkLandscape.Checked = q.Landscape;
                txtTop.Text = LetterKit.Text(q.MarginTop);
                txtRight.Text = LetterKit.Text(q.MarginRight);
                txtBottom.Text = LetterKit.Text(q.MarginBottom);
                txtLeft.Text = LetterKit.Text(q.MarginLeft);
                cmbFont.Text = q.HeaderFont;
                txtFontSize.Text = LetterKit.Text(q.HeaderFontSize);
                chkLabels.Checked = q.ShowHeaderLabels;
                txtNumberX.Text = LetterKit.Text(q.NumberX);
                txtNumberY.Text = LetterKit.Text(q.NumberY);
                txtDateX.Text = LetterKit.Text(q.DateX);
                txtDateY.Text = LetterKit.Text(q.DateY);
                txtAttachX.Text = LetterKit.Text(q.AttachX);
                txtAttachY.Text = LetterKit.Text(q.AttachY);
                chkPrintBack.Checked = q.PrintBackground;
                // When no template exists yet, the new one starts checked as the default.
                chkDefault.Checked = q.IsDefault || papers.Count == 0;
                txtHeaderTop.Text = LetterKit.Text(q.HeaderTop);
                txtFooterBottom.Text = LetterKit.Text(q.FooterBottom);
                chkHeaderFirst.Checked = q.HeaderFirstPage;
                // A clone, so editing the header, footer or watermark does not touch the object in
                // the grid row before it is saved.
                extras = q.Clone();
                image = q.Background;
            }
            finally { loading = false; }
            // Runs after loading is cleared. For a standard kind it disables the size boxes and
            // overwrites them with the table size, so the boxes always show the table values for a
            // standard kind.
            KindChanged();
            // Adds the number of letter templates using this paper to the title when there are
            // any; a new template gets its own title.
            CheckFormKit.SetCardTitle(editCard, p == null ? "قالب تازه" : "اصلاح «" + p.Name + "»" + (p.Templates > 0 ? clsDigits.Convert("  (" + p.Templates + " قالب نامه)") : ""));
            btnDelete.Enabled = p != null;
            Changed();
        }

        /// <summary>برای اندازه\u200Cهای استاندارد، عدد کادر عرض/ارتفاع از جدول گرفته می\u200Cشود.</summary>
        void KindChanged()
        {
            decimal w, h;
            // Inside ShowPaper's fill, loading is set, so only the boxes' Enabled state changes
            // and Changed returns early. After a user changes the kind, the table size is written
            // into the boxes.
            bool standard = LetterPaper.StandardSize((byte)LetterKit.SelectedId(cmbKind), out w, out h);
            txtWidth.Enabled = txtHeight.Enabled = !standard;
            if (standard && !loading)
            {
                txtWidth.Text = LetterKit.Text(w);
                txtHeight.Text = LetterKit.Text(h);
            }
            Changed();
        }

        void Changed()
        {
            if (loading) return;
            // Shows the image size through ArchiveKit.SizeText, or a no-image note when image is
            // null.
            lblImage.Text = image == null ? "بدون تصویر" : clsDigits.Convert("تصویر " + ArchiveKit.SizeText(image.Length));
            previewTimer.Stop();
            previewTimer.Start();
        }

        /// <summary>
        /// Builds a LetterPaper from the controls, or returns null on the first bad number or
        /// failed check. With quiet set, as RenderPreview does, nothing is shown or focused, so
        /// half-typed input just skips a render and the old preview stays. An empty name is allowed
        /// here; DoSave rejects it.
        /// </summary>
        LetterPaper Read(bool quiet)
        {
            LetterPaper p = new LetterPaper { Id = current == null ? 0 : current.Id, Name = txtName.Text.Trim(), PaperKind = (byte)LetterKit.SelectedId(cmbKind) };
            // The array order fixes which v[] index lands in which property below. Adding or
            // moving a box means updating both lists together.
            TextBox[] nums = { txtWidth, txtHeight, txtTop, txtRight, txtBottom, txtLeft, txtFontSize, txtNumberX, txtNumberY, txtDateX, txtDateY, txtAttachX, txtAttachY, txtHeaderTop, txtFooterBottom };
            decimal[] v = new decimal[nums.Length];
            for (int i = 0; i < nums.Length; i++)
                if (!LetterKit.TryDecimal(nums[i], out v[i])) { if (!quiet) { AppMessageBox.Show(this, "عدد این کادر درست نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); nums[i].Focus(); } return null; }
            p.WidthMm = v[0]; p.HeightMm = v[1];
            p.MarginTop = v[2]; p.MarginRight = v[3]; p.MarginBottom = v[4]; p.MarginLeft = v[5];
            p.HeaderFontSize = v[6];
            p.NumberX = v[7]; p.NumberY = v[8]; p.DateX = v[9]; p.DateY = v[10]; p.AttachX = v[11]; p.AttachY = v[12];
            p.HeaderTop = v[13]; p.FooterBottom = v[14];
            p.HeaderFirstPage = chkHeaderFirst.Checked;
            // The values from the ruler and watermark dialogs come from extras, because no control
            // holds them.
            p.HeaderRtf = extras.HeaderRtf; p.FooterRtf = extras.FooterRtf;
            p.WatermarkText = extras.WatermarkText; p.WatermarkFont = extras.WatermarkFont; p.WatermarkSize = extras.WatermarkSize;
            p.WatermarkAngle = extras.WatermarkAngle; p.WatermarkColor = extras.WatermarkColor; p.WatermarkBold = extras.WatermarkBold;
            p.Landscape = chkLandscape.Checked;
            p.HeaderFont = string.IsNullOrWhiteSpace(cmbFont.Text) ? "Tahoma" : cmbFont.Text.Trim();
            p.ShowHeaderLabels = chkLabels.Checked;
            p.PrintBackground = chkPrintBack.Checked;
            p.IsDefault = chkDefault.Checked;
            p.Background = image;
            // Both sides must be between 50 and 1000 mm, inclusive.
            if (p.WidthMm < 50 || p.HeightMm < 50 || p.WidthMm > 1000 || p.HeightMm > 1000)
            { if (!quiet) AppMessageBox.Show(this, "اندازه کاغذ باید بین ۵۰ و ۱۰۰۰ میلی\u200Cمتر باشد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); return null; }
            // At least 20 mm must remain between the margins on each axis. For example, on a page
            // 210 wide, left 20 plus right 20 gives 40, which is less than 190 and passes, while
            // left 100 plus right 95 gives 195 and is rejected.
            if (p.MarginLeft + p.MarginRight >= p.PageWidth - 20 || p.MarginTop + p.MarginBottom >= p.PageHeight - 20)
            { if (!quiet) AppMessageBox.Show(this, "با این حاشیه\u200Cها جایی برای نوشته نمی\u200Cماند.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); return null; }
            return p;
        }

        /// <summary>نمونه نامه برای پیش\u200Cنمایش و چاپ آزمایشی (تاریخ و شرکت واقعی\u200Cاند).</summary>
        internal static LetterPage SamplePage(LetterPaper p)
        {
            string rtf = LetterFields.SampleLetterRtf();
            Dictionary<string, string> f = new Dictionary<string, string>();
            LetterFields.AddCompany(f);
            f["نام"] = "علی رضایی";
            f["کد ملی"] = "0012345678";
            f["موضوع"] = "نمونه نامه برای تنظیم قالب کاغذ";
            f["متن اصلی"] = "این متن نمونه است تا جای نوشته روی سربرگ دیده شود. حاشیه\u200Cها را طوری تنظیم کنید که متن روی آرم، نشانی و خطوط سربرگ نیفتد و شماره و تاریخ در جای خودشان بنشینند.";
            return new LetterPage { Paper = p, Rtf = LetterFields.ReplaceNumber(LetterFields.Fill(rtf, f), "1405/123"), Number = "1405/123", Date = clsDateInput.ToText(clsDateInput.Today), Attachment = "ندارد" };
        }

        void RenderPreview()
        {
            // Quiet read: invalid input or a box narrower than 50 px leaves the current image in
            // place.
            LetterPaper p = Read(true);
            if (p == null || picPreview.Width < 50) return;
            Image old = picPreview.Image;
            // Renders at twice the box width, capped at 1400. For example, a 500 px box gives 1000
            // and a 900 px box gives 1400.
            try { picPreview.Image = LetterPrint.Render(SamplePage(p), Math.Min(1400, picPreview.Width * 2)); }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیش\u200Cنمایش قالب کاغذ"); picPreview.Image = null; }
            // The previous image is disposed only after it has been replaced, including when
            // rendering failed and the box was set to null.
            if (old != null) old.Dispose();
        }

        /// <summary>حاشیه\u200Cها، سرصفحه، پاصفحه و واترمارک با خط\u200Cکش روی نمونه نامه.</summary>
        void EditPage()
        {
            // Validates with messages first, so the dialog never opens on unreadable numbers. p
            // already includes extras, so the editor starts with the current header, footer and
            // watermark.
            LetterPaper p = Read(false);
            if (p == null) return;
            Rectangle wa = Screen.FromControl(this).WorkingArea;
            using (Form f = new Form
            {
                Text = "سرصفحه، پاصفحه و حاشیه\u200Cها: " + p.Name,
                StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(Math.Min(1200, wa.Width - 40), Math.Min(840, wa.Height - 60)),
                ShowInTaskbar = false,
                RightToLeft = RightToLeft.Yes,
                BackColor = CheckFormKit.PageBack
            })
            {
                RtfEditor re = new RtfEditor { Rtf = SamplePage(p).Rtf };
                re.Box.ReadOnly = true;
                re.SetPaper(p);
                Button ok = new Button { Text = "تایید", DialogResult = DialogResult.OK, Size = new Size(130, 34) };
                Button no = new Button { Text = "انصراف", DialogResult = DialogResult.Cancel, Size = new Size(110, 34) };
                Label tip = new Label { AutoSize = true, ForeColor = CheckFormKit.Muted, Text = "لبه حاشیه\u200Cها را روی خط\u200Cکش\u200Cها بکشید؛ مثلث\u200Cهای آبی کنار خط\u200Cکش عمودی فاصله سرصفحه و پاصفحه از لبه کاغذ را می\u200Cکشند. متن زیر نمونه است." };
                FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 52, Padding = new Padding(12, 8, 12, 0), BackColor = Color.White, RightToLeft = RightToLeft.Yes };
                bar.Controls.Add(ok);
                bar.Controls.Add(no);
                bar.Controls.Add(tip);
                tip.Margin = new Padding(12, 10, 0, 0);
                f.Controls.Add(re);
                f.Controls.Add(bar);
                f.AcceptButton = ok;
                f.CancelButton = no;
                // Cancel or closing the dialog leaves every field and extras as they were.
                if (f.ShowDialog(this) != DialogResult.OK) return;
                LetterPaper q = re.Paper;
                // Copies back only the margins, the header and footer distances, the first-page
                // flag and the extras values. Loading is set so the many text changes lead to one
                // Changed at the end.
                loading = true;
                try
                {
                    txtTop.Text = LetterKit.Text(q.MarginTop);
                    txtRight.Text = LetterKit.Text(q.MarginRight);
                    txtBottom.Text = LetterKit.Text(q.MarginBottom);
                    txtLeft.Text = LetterKit.Text(q.MarginLeft);
                    txtHeaderTop.Text = LetterKit.Text(q.HeaderTop);
                    txtFooterBottom.Text = LetterKit.Text(q.FooterBottom);
                    chkHeaderFirst.Checked = q.HeaderFirstPage;
                    extras.HeaderRtf = q.HeaderRtf;
                    extras.FooterRtf = q.FooterRtf;
                    extras.WatermarkText = q.WatermarkText;
                    extras.WatermarkFont = q.WatermarkFont;
                    extras.WatermarkSize = q.WatermarkSize;
                    extras.WatermarkAngle = q.WatermarkAngle;
                    extras.WatermarkColor = q.WatermarkColor;
                    extras.WatermarkBold = q.WatermarkBold;
                }
                finally { loading = false; }
            }
            Changed();
        }

        /// <summary>تنظیم واترمارک قالب.</summary>
        void EditWatermark()
        {
            // The dialog gets the extras object itself. When it returns true the preview is
            // refreshed, and the next Read takes whatever watermark values extras then holds.
            if (WatermarkDialog.Edit(this, extras)) Changed();
        }
        void PickImage()
        {
            string name;
            // A null result means nothing was picked; name is filled in by LetterScan for use as a
            // template name.
            byte[] picked = LetterScan.FromFile(this, Text, out name);
            if (picked != null) UseImage(picked, name);
        }

        /// <summary>اسکن فرم از اسکنر و گذاشتن آن به جای تصویر قالب.</summary>
        void ScanImage()
        {
            byte[] got = LetterScan.Scan(this, Text);
            // A scanned image is named after today's date, and that name is used only if the name
            // box is empty.
            if (got != null) UseImage(got, "فرم اسکن\u200Cشده " + clsDateInput.ToText(clsDateInput.Today));
        }

        /// <summary>
        /// Replaces the image. A landscape image turns the landscape checkbox on but never turns it
        /// off, and the given name fills the name box only when the box is blank.
        /// </summary>
        void UseImage(byte[] picked, string name)
        {
            image = picked;
            if (LetterScan.IsLandscape(image) && !chkLandscape.Checked) chkLandscape.Checked = true;
            if (txtName.Text.Trim().Length == 0 && !string.IsNullOrEmpty(name)) txtName.Text = name;
            Changed();
        }

        /// <summary>Word سربرگ یا فرم: مشخصات فیزیکی کاغذ و صفحه اول به قالب کاغذ می\u200Cرود تا هر سربرگ سازمانی با یک قالب به همان شکل چاپ شود.</summary>
        void ImportWord()
        {
            string path;
            using (OpenFileDialog d = new OpenFileDialog { Filter = "فایل Word|*.docx;*.doc;*.dotx;*.dot|همه فایل\u200Cها|*.*", Title = "فایل Word سربرگ یا فرم" })
            {
                if (d.ShowDialog(this) != DialogResult.OK) return;
                path = d.FileName;
            }
            // Without Word installed no question is asked, and the Yes path is used.
            DialogResult asBackground = DialogResult.Yes;
            if (WordBridge.WordInstalled)
                asBackground = AppMessageBox.Show(this, "تصویر قالب از چه چیزی ساخته شود؟" +
                    "\n\n«بله»: فقط سرصفحه و پاصفحه (سربرگ آماده؛ متن نامه در تصویر نمی\u200Cآید)" +
                    "\n«خیر»: کل صفحه اول با همه چیزش (فرم چاپی با خط و کادر)",
                    Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (asBackground == DialogResult.Cancel) return;

            bool wholePage = asBackground == DialogResult.Yes;
            // The cursor is restored in finally, even if reading the file throws.
            Cursor last = Cursor;
            Cursor = Cursors.WaitCursor;
            string note;
            WordPaperInfo r;
            try { r = WordPaper.Read(path, wholePage, out note); }
            finally { Cursor = last; }
            // Read returns null on failure, with the reason in note; a generic message is used
            // when note is null.
            if (r == null) { AppMessageBox.Show(this, note ?? "فایل خوانده نشد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); return; }

            // Each standard kind whose table size is within 1.5 mm of the Word page on both sides
            // matches, and the last match in Kinds wins. For example, a page 0.8 mm off a table
            // size still matches, while one 2 mm off keeps kind 9.
            byte kind = 9; // دلخواه
            foreach (KeyValuePair<byte, string> k in LetterPaper.Kinds)
            {
                decimal w, h;
                if (LetterPaper.StandardSize(k.Key, out w, out h) && Math.Abs(w - r.WidthMm) <= 1.5M && Math.Abs(h - r.HeightMm) <= 1.5M) kind = k.Key;
            }
            loading = true;
            try
            {
                LetterKit.Select(cmbKind, kind);
                txtWidth.Text = LetterKit.Text(r.WidthMm);
                txtHeight.Text = LetterKit.Text(r.HeightMm);
                chkLandscape.Checked = r.Landscape;
                txtTop.Text = LetterKit.Text(r.MarginTop);
                txtRight.Text = LetterKit.Text(r.MarginRight);
                txtBottom.Text = LetterKit.Text(r.MarginBottom);
                txtLeft.Text = LetterKit.Text(r.MarginLeft);
                // A new image also switches on printing it. Without an image, the current image
                // and checkbox stay as they were.
                if (r.Image != null)
                {
                    image = r.Image;
                    chkPrintBack.Checked = true;
                }
                if (txtName.Text.Trim().Length == 0) txtName.Text = System.IO.Path.GetFileNameWithoutExtension(path);
            }
            finally { loading = false; }
            // Runs after loading is cleared, so a matched standard kind snaps the width and height
            // boxes to its table size, replacing the values from Word.
            KindChanged();
            LetterKit.Say(lblMessage, "مشخصات کاغذ از فایل Word آمد" +
                (r.Image != null ? " و تصویر سربرگ گذاشته شد (چاپ تصویر روشن است؛ برای کاغذ سربرگ\u200Cدار چاپی خاموشش کنید)." : "."), true);
            // Any extra note from the Word reader is shown after the status line.
            if (r.Note != null) AppMessageBox.Show(this, r.Note, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        void NewPaper()
        {
            // ShowPaper(null) resets current, so the next save is treated as new and Delete is
            // disabled.
            grid.ClearSelection();
            ShowPaper(null);
            paperBar.Open = true;
            txtName.Focus();
        }

        void DoSave()
        {
            LetterPaper p = Read(false);
            if (p == null) return;
            // Names are required only here, and the paper section is reopened so the name box can
            // be seen.
            if (p.Name.Length == 0) { AppMessageBox.Show(this, "نام قالب را بنویسید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); paperBar.Open = true; txtName.Focus(); return; }
            // An Id of 0 means the save failed; the form keeps the entered values so nothing is
            // lost.
            int id = LetterDb.SavePaper(p);
            if (id == 0) { LetterKit.Say(lblMessage, "ذخیره نشد.", false); return; }
            // Captured before Reload, because Reload's ShowPaper replaces current with the saved
            // row.
            bool wasNew = current == null;
            // Reselects the saved template by its returned Id.
            Reload(id);
            LetterKit.Say(lblMessage, (wasNew ? "قالب تازه «" : "قالب «") + p.Name + (wasNew ? "» ثبت شد." : "» اصلاح شد."), true);
        }

        void DoDelete()
        {
            if (current == null) return;
            // The confirmation defaults to the second button (No).
            if (AppMessageBox.Show(this, "قالب «" + current.Name + "» حذف شود؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            string was = current.Name;
            // A non-null return is the reason the delete was refused, and it is shown as is with
            // no reload.
            string refused = LetterDb.DeletePaper(current);
            if (refused != null) { AppMessageBox.Show(this, refused, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); return; }
            Reload(0);
            LetterKit.Say(lblMessage, "قالب «" + was + "» حذف شد.", true);
        }

        /// <summary>
        /// Builds one sample page from the validated fields and opens the print preview, so
        /// placement can be checked on real paper.
        /// </summary>
        void TestPrint()
        {
            LetterPaper p = Read(false);
            if (p == null) return;
            LetterPrint.Preview(this, new List<LetterPage> { SamplePage(p) }, "چاپ آزمایشی «" + p.Name + "»", null);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F2: DoSave(); return true;
                case Keys.F6: TestPrint(); return true;
                case Keys.Insert:
                    // Insert starts a new template only when focus is not in a text box, so inside
                    // a text box it keeps its normal role.
                    if (!(ActiveControl is TextBoxBase)) { NewPaper(); return true; }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Disposes the debounce timer and the last rendered preview, which RenderPreview otherwise
        /// disposes only when it replaces it.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            previewTimer.Dispose();
            if (picPreview.Image != null) picPreview.Image.Dispose();
            base.OnFormClosed(e);
        }
    }
}
