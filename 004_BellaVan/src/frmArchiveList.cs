/*
 * Shows archived documents in a window with a title tree, a document grid and a detail pane that
 * lists attached files and previews images. Reload reads titles, file metadata, customers and
 * document rows from the database into DocRow objects, each with a combined search string, then
 * rebuilds the tree and calls ApplyFilter. ApplyFilter rebinds the grid to the rows that match the
 * selected title subtree and the search text, then reselects a row. ShowDocument fills the detail
 * pane and file grid, and ShowPreview draws the current file. The filling and loadingRows flags
 * stop tree and grid events while those controls are being rebuilt. ForPicking sets pickMode,
 * which makes Enter return the chosen document's id instead of opening the editor.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>
    /// بایگانی مدارک — درخت عناوین در سمت راست، مدارک در مرکز و جزئیات فایل‌های پیوست/پیش‌نمایش در چپ.
    /// حالت انتخاب با پرچم <see cref="pickMode"/> فعال می‌شود.
    /// </summary>
    public class frmArchiveList : frmJaltelin
    {
        /// <summary>
        /// Flat list of every title from the last Reload; FillTree uses the ones with a null Parent
        /// as roots, and ShowDocument looks titles up by Id.
        /// </summary>
        private List<ArchiveKit.TitleNode>    titles = new List<ArchiveKit.TitleNode>();
        /// <summary>
        /// Every document, unfiltered, sorted by descending DocumentNumber; the grid is bound to a
        /// filtered copy built by ApplyFilter.
        /// </summary>
        private List<DocRow>                  docs   = new List<DocRow>();
        /// <summary>
        /// File bytes keyed by ArchiveDetailsID. The cache is cleared on delete and on close, and
        /// also whenever it already holds more than 12 entries and a new file is added.
        /// </summary>
        private readonly Dictionary<long, byte[]> dataCache = new Dictionary<long, byte[]>();

        /// <summary>
        /// Set only through ForPicking. It blocks new, edit and delete actions, and the Delete and
        /// Insert keys.
        /// </summary>
        private bool pickMode;
        private TreeView        tree;
        private TextBox         txtSearch;
        private Panel           searchBar;
        private Panel           docsCard;
        private Panel           detailCard;
        private Panel           detailInfo;
        private Panel           preview;
        private DataGridView    grdDocs;
        private DataGridView    grdFiles;
        private PictureBox      picPreview;
        private Label           lblDocsCount;
        private Label           lblDetailTitle, lblDetailPath, lblDetailMeta, lblDetailDescription;
        private Label           lblPreviewIcon;
        private Label           lblMessage;
        private KitButton       btnPick, btnNew, btnEdit, btnDelete, btnOpenFile, btnSaveFile, btnPersons, btnTitles;

        /// <summary>
        /// Ids of the selected title and all titles under it. Null means no title restriction,
        /// which is the case for the "all documents" node.
        /// </summary>
        private HashSet<long>          titleFilter;
        /// <summary>
        /// Makes the setup in OnLoad run only once, even if OnLoad is raised again.
        /// </summary>
        private bool                   placed;
        /// <summary>
        /// True while the grid's DataSource is being swapped, so the SelectionChanged events raised
        /// by rebinding do not reach ShowDocument.
        /// </summary>
        private bool                   loadingRows;
        /// <summary>
        /// True while FillTree rebuilds the nodes, so AfterSelect does not run ApplyFilter halfway
        /// through; FillTree sets titleFilter itself.
        /// </summary>
        private bool                   filling;
        /// <summary>
        /// The document shown in the detail pane. It is assigned only in ShowDocument and cleared
        /// by ApplyFilter before a row is reselected.
        /// </summary>
        private DocRow                 currentDoc;
        /// <summary>
        /// The file the preview currently shows. CurrentCellChanged compares against it by
        /// reference, so the preview is not redrawn when the selection stays on the same file.
        /// </summary>
        private ArchiveKit.FileInfoRow previewFile;

        /// <summary>شماره مدرکی که کاربر در حالت انتخاب برگزیده است؛ وقتی معتبر است که جواب <c>OK</c> باشد.</summary>
        internal long PickedId { get; private set; }

        // --- Layout ---------------------------------------------------------

        public frmArchiveList()
        {
            ModernFields = false;          // جعبه‌متن‌های مشخصات و جستجو را خودش می‌سازد
            KeyPreview   = true;
            Text         = "بایگانی مدارک";
            var screen   = Screen.PrimaryScreen.WorkingArea;
            // The window is sized to the screen's working area. For example, on a 1366×728 working
            // area the width is min(1280, 1346) = 1280 and the height is min(780, 688) = 688.
            ClientSize   = new Size(Math.Min(1280, screen.Width - 20), Math.Min(780, screen.Height - 40));
            MinimumSize  = new Size(Math.Min(1060, screen.Width - 20), Math.Min(640, screen.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor    = CheckFormKit.PageBack;
            RightToLeft  = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>نمونه حالت انتخاب مدرک.</summary>
        internal static frmArchiveList ForPicking()
        {
            // The constructor has already built the layout with btnPick hidden, so button
            // visibility is changed after construction.
            var f = new frmArchiveList
            {
                pickMode                   = true,
                Text                       = "انتخاب مدرک از بایگانی",
                ShowInTaskbar              = false,
                StartPosition              = FormStartPosition.CenterParent
            };
            f.btnPick.Visible    = true;
            // Chained assignment hides New, Edit, Delete and Titles; Open, Save, Persons and Close
            // stay visible.
            f.btnNew.Visible     = f.btnEdit.Visible   =
            f.btnDelete.Visible  = f.btnTitles.Visible = false;
            return f;
        }

        private void BuildLayout()
        {
            Color accent = ArchiveKit.Accent;

            var titleCard = CheckFormKit.Card("عنوان‌ها", null, accent);
            titleCard.Margin = new Padding(8, 10, 0, 8);
            tree = ArchiveKit.NewTree();
            // The "all documents" node has no TitleNode tag, so selecting it gives a null filter
            // and shows every document.
            tree.AfterSelect += (s, e) =>
            {
                if (filling) return;
                var node = e.Node == null ? null : e.Node.Tag as ArchiveKit.TitleNode;
                titleFilter = node == null ? null : ArchiveKit.Subtree(node);
                ApplyFilter();
            };
            CheckFormKit.CardBody(titleCard).Controls.Add(tree);

            // Created before the card so the card can show it in its header.
            lblDocsCount = new Label();
            docsCard     = CheckFormKit.Card("مدارک", lblDocsCount, accent);
            docsCard.Margin = new Padding(8, 10, 8, 8);
            lblDocsCount.Width = 260;
            // The AddColumn helper below names columns "clm" plus the property name; SelectDoc and
            // the search box key handler rely on the resulting "clmName" column.
            grdDocs = CheckFormKit.Grid();  grdDocs.Name = "grdDocs";  grdDocs.RowTemplate.Height = 34;
            AddColumn(grdDocs, "Number", "شماره", 70);
            AddColumn(grdDocs, "Date",   "تاریخ", 92);
            var clmName = AddColumn(grdDocs, "Name", "نام مدرک", 220); clmName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; clmName.MinimumWidth = 140; clmName.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
            AddColumn(grdDocs, "Title",  "عنوان", 170);
            AddColumn(grdDocs, "Person", "شخص", 150);
            AddColumn(grdDocs, "FileCount", "فایل", 54);
            AddColumn(grdDocs, "Changed",   "آخرین اصلاح", 96);
            grdDocs.SelectionChanged += (s, e) => OnDocSelection();
            // A RowIndex of -1 is a header double-click, which is ignored.
            grdDocs.CellDoubleClick  += (s, e) => { if (e.RowIndex >= 0) EditOrPick(); };
            grdDocs.KeyDown += (s, e) =>
            {
                // SuppressKeyPress stops the grid from handling Enter itself and moving the
                // current row before EditOrPick reads currentDoc.
                if (e.KeyCode == Keys.Return)     { e.Handled = e.SuppressKeyPress = true; EditOrPick(); }
                else if (e.KeyCode == Keys.Delete && !pickMode) { e.Handled = true; DeleteCurrent(); }
            };
            txtSearch = new TextBox();
            txtSearch.TextChanged += (s, e) => ApplyFilter();
            txtSearch.KeyDown += (s, e) =>
            {
                // Down or Enter in the search box moves focus to the grid. If no cell is current,
                // the first row's name cell becomes current, which raises SelectionChanged and
                // shows that document.
                if ((e.KeyCode == Keys.Down || e.KeyCode == Keys.Return) && grdDocs.Rows.Count > 0)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    grdDocs.Focus();
                    if (grdDocs.CurrentCell == null) grdDocs.CurrentCell = grdDocs.Rows[0].Cells["clmName"];
                }
            };
            searchBar = ArchiveKit.SearchBar(txtSearch);
            var docBody = CheckFormKit.CardBody(docsCard);
            docBody.Controls.Add(grdDocs);
            docBody.Controls.Add(searchBar);

            BuildDetailCard(accent);

            // The layout has three columns: a fixed 270 px title tree, the document grid filling
            // the remaining width, and a fixed 340 px detail pane. With RightToLeft set, column 0
            // (the tree) sits at the right edge.
            var split = new TableLayoutPanel();
            split.Dock = DockStyle.Fill;  split.RightToLeft = RightToLeft.Yes;
            split.ColumnCount = 3;  split.RowCount = 1;  split.Margin = new Padding(0);
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 270f));
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 340f));
            split.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            split.Controls.Add(titleCard, 0, 0); split.Controls.Add(docsCard, 1, 0); split.Controls.Add(detailCard, 2, 0);

            var root = CheckFormKit.Root(new float[1]);
            root.Controls.Add(split, 0, 0);

            lblMessage = new Label { Font = CheckFormKit.Regular(9f), AutoEllipsis = true };
            btnPick = new KitButton("انتخاب", "Enter", ArchiveKit.Glyph(59198), primary: true, hoverGlyph: Color.White);     btnPick.Name = "btnPickDocument";    btnPick.Width = 140; btnPick.Visible = false;
            btnPick.Click += (s, e) => Pick();
            btnNew      = new KitButton("مدرک تازه", "Insert", ArchiveKit.Glyph(59152), primary: true, hoverGlyph: Color.White);   btnNew.Name = "btnNewDocument";  btnNew.Width = 160;
            btnNew.Click += (s, e) => NewDocument();
            btnEdit     = new KitButton("اصلاح مدرک", "Enter", ArchiveKit.Glyph(59151), primary: false, hoverGlyph: CheckFormKit.Accent);   btnEdit.Name = "btnEditDocument";  btnEdit.Width = 150;
            btnEdit.Click += (s, e) => EditCurrent();
            btnDelete   = new KitButton("حذف مدرک", null, ArchiveKit.Glyph(59213), primary: false, hoverGlyph: CheckFormKit.Danger);  btnDelete.Name = "btnDeleteJaltelin";  btnDelete.Width = 130;
            btnDelete.Click += (s, e) => DeleteCurrent();
            btnOpenFile = new KitButton("باز کردن فایل", null, ArchiveKit.Glyph(59621), primary: false, hoverGlyph: CheckFormKit.Accent);    btnOpenFile.Name = "btnOpenFile";    btnOpenFile.Width = 140;
            btnOpenFile.Click += (s, e) => OpenFile();
            btnSaveFile = new KitButton("ذخیره فایل در...", null, ArchiveKit.Glyph(59542), primary: false, hoverGlyph: CheckFormKit.Accent);    btnSaveFile.Name = "btnSaveFileAs";    btnSaveFile.Width = 150;
            btnSaveFile.Click += (s, e) => SaveFileAs();
            btnPersons  = new KitButton("اشخاص این نوع مدرک", null, ArchiveKit.Glyph(59628), primary: false, hoverGlyph: ArchiveKit.Accent);     btnPersons.Name  = "btnArchivePersons"; btnPersons.Width = 190;
            btnPersons.Click += (s, e) => ShowPersons();
            btnTitles   = new KitButton("عنوان‌ها", null, ArchiveKit.Glyph(59628), primary: false, hoverGlyph: ArchiveKit.Accent);     btnTitles.Name   = "btnArchiveTitles"; btnTitles.Width = 120;
            btnTitles.Click += (s, e) => ManageTitles();
            var btnExit = new KitButton("بستن", "Esc", ArchiveKit.Glyph(59153), primary: false, hoverGlyph: CheckFormKit.Danger);      btnExit.Name = "btnExitJaltelin";  btnExit.Width = 120;
            btnExit.Click += (s, e) => Close();

            string bannerGlyph = ArchiveKit.Glyph(59320);
            var banner = CheckFormKit.Banner(Text,
                "عنوانی را از درخت انتخاب کنید یا جستجو کنید (نام، شماره، شرح و نام فایل‌ها)   •   Enter اصلاح   •   Insert مدرک تازه   •   F3 جستجو",
                bannerGlyph, accent);

            Controls.Add(root);
            var footer = CheckFormKit.Footer(lblMessage, btnPick, btnNew, btnEdit, btnDelete, btnOpenFile, btnSaveFile, btnPersons, btnTitles, btnExit);
            Controls.Add(footer);
            Controls.Add(banner);

            // Title and Subtitle are delegates, so the footer reads the current window text and
            // document name each time they are used, not at setup.
            var actions = clsDocActions.AttachFooter(this, footer, btnExit,
                btnPick, btnNew, btnEdit, btnDelete, btnOpenFile, btnSaveFile, btnPersons, btnTitles);
            actions.Glyph      = bannerGlyph;
            actions.Accent     = accent;
            actions.Title      = () => Text;
            actions.Subtitle   = () => currentDoc == null ? "" : currentDoc.Name;
            // Buttons without an extra description return null.
            actions.Describe   = b => b == btnOpenFile ? "فایل انتخاب‌شده در پیوست‌ها با برنامه پیش‌فرض ویندوز"
                : b == btnPersons ? "فهرست اشخاصی که از نوع مدرک انتخاب‌شده در درخت مدرک دارند"
                : b == btnTitles  ? "تعریف و گروه‌بندی عنوان‌ها" : null;
            CheckFormKit.AddBannerActions(banner, actions);
        }

        /// <summary>جزئیات مدرک انتخاب‌شده و پیوست‌ها.</summary>
        private void BuildDetailCard(Color accent)
        {
            detailCard = CheckFormKit.Card("مشخصات و پیوست‌ها", null, accent);
            detailCard.Margin = new Padding(0, 10, 8, 8);

            detailInfo = new Panel { Dock = DockStyle.Top, Height = 132, Padding = new Padding(14, 8, 16, 6), BackColor = Color.White };
            lblDetailTitle       = InfoLabel(CheckFormKit.Bold(10.5f), CheckFormKit.Ink, 28);
            lblDetailPath        = InfoLabel(CheckFormKit.Regular(8.75f), ArchiveKit.Accent, 22);
            lblDetailMeta        = InfoLabel(CheckFormKit.Regular(8.25f), CheckFormKit.Muted, 22);
            lblDetailDescription = InfoLabel(CheckFormKit.Regular(8.75f), Color.FromArgb(55, 65, 81), 44);
            lblDetailDescription.Dock = DockStyle.Fill;
            detailInfo.Controls.Add(lblDetailDescription);
            detailInfo.Controls.Add(lblDetailMeta);
            detailInfo.Controls.Add(lblDetailPath);
            // The labels are added in reverse visual order because docking works from the back of
            // the z-order. The title is added last, so it takes the top edge first, and the Fill
            // description takes the space left over.
            detailInfo.Controls.Add(lblDetailTitle);

            grdFiles = CheckFormKit.Grid();  grdFiles.Name = "grdFiles";  grdFiles.ColumnHeadersVisible = false;  grdFiles.RowTemplate.Height = 34;
            // The icon getter returns null for out-of-range rows and casts the row Tag. It relies
            // on ShowDocument putting a FileInfoRow in every row's Tag.
            ArchiveKit.AddIconColumn(grdFiles, row => row < 0 || row >= grdFiles.Rows.Count ? null : ArchiveKit.KindOf(((ArchiveKit.FileInfoRow)grdFiles.Rows[row].Tag).FileTypeID));
            CheckFormKit.AddColumn(grdFiles, "clmName", "نام فایل", 160).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdFiles, "clmSize", "حجم", 112).DefaultCellStyle.ForeColor = CheckFormKit.Muted;
            grdFiles.CurrentCellChanged += (s, e) => { if (SelectedFile != previewFile) ShowPreview(); };
            grdFiles.CellDoubleClick    += (s, e) => { if (e.RowIndex >= 0) OpenFile(); };
            grdFiles.KeyDown            += (s, e) => { if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; OpenFile(); } };

            // picPreview and lblPreviewIcon both fill this bottom panel; ShowPreview makes exactly
            // one of them visible.
            preview = new Panel { Dock = DockStyle.Bottom, Height = 210, BackColor = CheckFormKit.HeaderBack, Padding = new Padding(10) };
            picPreview = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = CheckFormKit.HeaderBack, Cursor = Cursors.Hand };
            picPreview.DoubleClick += (s, e) => OpenFile();
            lblPreviewIcon = new Label { Dock = DockStyle.Fill, BackColor = Color.Transparent, ImageAlign = ContentAlignment.MiddleCenter, TextAlign = ContentAlignment.BottomCenter, Font = CheckFormKit.Regular(8.25f), ForeColor = CheckFormKit.Muted, RightToLeft = RightToLeft.Yes, Padding = new Padding(0, 0, 0, 10) };
            lblPreviewIcon.DoubleClick += (s, e) => OpenFile();
            preview.Controls.Add(picPreview);
            preview.Controls.Add(lblPreviewIcon);

            var hair = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = CheckFormKit.Hairline };
            var body = CheckFormKit.CardBody(detailCard);
            body.Controls.Add(grdFiles);
            body.Controls.Add(hair);
            body.Controls.Add(detailInfo);
            body.Controls.Add(preview);
        }

        private static Label InfoLabel(Font font, Color color, int height)
        {
            // Fixed-height labels with ellipsis, so long names or paths are cut off instead of
            // pushing the other rows down.
            return new Label { Dock = DockStyle.Top, Height = height, AutoSize = false, AutoEllipsis = true, BackColor = Color.Transparent, Font = font, ForeColor = color, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft };
        }

        private DataGridViewTextBoxColumn AddColumn(DataGridView grid, string property, string header, int width)
        {
            // Setting DataPropertyName binds the column to the DocRow property of the same name,
            // so assigning DataSource fills the column.
            var col = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            col.DataPropertyName = property;
            return col;
        }

        protected override void OnLoad(EventArgs e)
        {
            // PerformLayout runs first so the search bar has its final size before PlaceSearch.
            // Reload(0) loads the data without preselecting a document.
            if (!placed)
            {
                PerformLayout();
                ArchiveKit.PlaceSearch(searchBar);
                placed = true;
                Reload(0);
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus is set once the window is visible, so typing goes straight into the search
            // box.
            txtSearch.Focus();
        }

        // --- Data -----------------------------------------------------------

        private void Reload(long selectId)
        {
            // The wait cursor is restored in finally, even if a query throws.
            Cursor = Cursors.WaitCursor;
            try
            {
                titles = ArchiveKit.LoadTitles();
                var titleById = titles.ToDictionary(t => t.Id);
                // Files are grouped by ArchiveMainID once, so each document takes its list from
                // the dictionary instead of running its own query.
                var filesByDoc = ArchiveKit.LoadFileInfos(0L).GroupBy(f => f.ArchiveMainID).ToDictionary(g => g.Key, g => g.ToList());
                // Only customers referenced by at least one archive row are read. Their names are
                // trimmed, and a null name becomes an empty string.
                var persons = Db.Read(db => (from c in db.TblCustomers
                                             where db.TblArchiveMains.Any(m => m.CustomerID == c.CustomerID)
                                             select new { c.CustomerID, c.CustomerName }).ToList())
                    .ToDictionary(c => c.CustomerID, c => (c.CustomerName ?? "").Trim());
                var raw = Db.Read(db => (from m in db.TblArchiveMains
                                         select new
                                         {
                                             m.ArchiveMainID,
                                             m.ArchiveTitleID,
                                             m.DocumentNumber,
                                             m.ArchiveDate,
                                             m.ArchiveName,
                                             m.ArchiveDescription,
                                             m.LastUpGradeDate,
                                             m.CountOfChange,
                                             m.CustomerID
                                         }).ToList());
                // Documents whose title id is not found get a placeholder title, and documents
                // with no files get an empty list. A missing date gives an empty text.
                docs = raw.OrderByDescending(m => m.DocumentNumber).Select(m =>
                {
                    ArchiveKit.TitleNode title;
                    titleById.TryGetValue(m.ArchiveTitleID, out title);
                    List<ArchiveKit.FileInfoRow> files;
                    if (!filesByDoc.TryGetValue(m.ArchiveMainID, out files)) files = new List<ArchiveKit.FileInfoRow>();
                    var d = new DocRow
                    {
                        Id = m.ArchiveMainID, TitleId = m.ArchiveTitleID, CustomerId = m.CustomerID, DocumentNumber = m.DocumentNumber, DateValue = m.ArchiveDate,
                        Description = (m.ArchiveDescription ?? "").Trim(), CountOfChange = m.CountOfChange, Files = files,
                        Number = m.DocumentNumber.ToString(),
                        Date = m.ArchiveDate.HasValue ? clsDateInput.ToText(m.ArchiveDate.Value) : "",
                        Name = (m.ArchiveName ?? "").Trim(),
                        Title = title == null ? "(بدون عنوان)" : title.Name,
                        Person = persons.TryGetValue(m.CustomerID, out var sp) ? sp : "",
                        FileCount = files.Count == 0 ? "-" : files.Count.ToString(),
                        Changed = m.LastUpGradeDate.HasValue ? clsDateInput.ToText(m.LastUpGradeDate.Value) : ""
                    };
                    // The search string holds the number, date, name, description, person and
                    // title path, plus each file's name and description. ArchiveKit.Matches tests
                    // the search box text against it.
                    d.SearchText = string.Join(" ", new[] { d.Number, d.Date, d.Name, d.Description, d.Person, title == null ? "" : title.Path }
                        .Concat(files.Select(f => f.FileName + " " + f.ArchiveDetialsDescription)));
                    return d;
                }).ToList();
                FillTree();
                ApplyFilter();
                // ApplyFilter has already reselected the previous document or the first row; this
                // then moves the selection to the requested id if it is among the filtered rows.
                if (selectId != 0) SelectDoc(selectId);
            }
            finally { Cursor = Cursors.Default; }
        }

        private void FillTree()
        {
            // Remembers the selected title id so a rebuild keeps the user's branch. If that title
            // no longer exists, the selection falls back to the "all" node and the filter to null.
            long keep = 0;
            var prev = tree.SelectedNode == null ? null : tree.SelectedNode.Tag as ArchiveKit.TitleNode;
            if (prev != null) keep = prev.Id;
            filling = true;
            tree.BeginUpdate();
            try
            {
                tree.Nodes.Clear();
                // The "all" node is always the first node and shows the total document count with
                // thousands separators.
                var all = new TreeNode(clsDigits.Convert("همه مدارک   (" + docs.Count.ToString("#,0") + ")")) { ImageKey = "all", SelectedImageKey = "all" };
                tree.Nodes.Add(all);
                ArchiveKit.FillTree(tree, titles.Where(t => t.Parent == null),
                    t => t.TotalDocuments > 0 ? t.Name + "   (" + t.TotalDocuments.ToString("#,0") + ")" : t.Name, null);
                // The tree is fully expanded only when there are fewer than 60 titles.
                if (titles.Count < 60) tree.ExpandAll();
                TreeNode sel = keep == 0 ? null : ArchiveKit.FindNode(tree.Nodes, keep);
                tree.SelectedNode = sel ?? all;
                // Set directly because filling suppresses the AfterSelect handler that would
                // normally set it.
                titleFilter = sel == null ? null : ArchiveKit.Subtree((ArchiveKit.TitleNode)sel.Tag);
            }
            finally { tree.EndUpdate(); filling = false; }
        }

        private void ApplyFilter()
        {
            string key = (txtSearch.Text ?? "").Trim();
            var rows = docs.Where(d => (titleFilter == null || titleFilter.Contains(d.TitleId)) && ArchiveKit.Matches(d.SearchText, key)).ToList();
            // The current id is captured before rebinding, because currentDoc is cleared below and
            // the row is then looked up again.
            long keepId = currentDoc == null ? 0 : currentDoc.Id;

            // Setting DataSource to null and back forces a full rebind. ClearSelection and a null
            // CurrentCell leave no row selected until the code below chooses one.
            loadingRows = true;
            grdDocs.DataSource = null;
            grdDocs.DataSource = rows;
            grdDocs.ClearSelection();
            grdDocs.CurrentCell = null;
            loadingRows = false;

            bool narrowed = key.Length > 0 || titleFilter != null;
            int fileCount = rows.Sum(d => d.Files.Count);
            // When narrowed, the label reads like "12 of 340 documents • 25 files"; otherwise it
            // shows only the total. The file count covers only the visible rows.
            lblDocsCount.Text = clsDigits.Convert((narrowed ? rows.Count.ToString("#,0") + " از " + docs.Count.ToString("#,0") : docs.Count.ToString("#,0")) + " مدرک   •   " + fileCount.ToString("#,0") + " فایل");

            // Selection order: the previous document if it is still visible, otherwise the first
            // row, otherwise the empty detail state.
            currentDoc = null;
            if (keepId != 0) SelectDoc(keepId);
            if (currentDoc == null && grdDocs.Rows.Count > 0)
                SelectDoc(((DocRow)grdDocs.Rows[0].DataBoundItem).Id);
            if (currentDoc == null)
                ShowDocument(null);
        }

        private void SelectDoc(long id)
        {
            // Linear scan of the bound rows. If the id is not among them, nothing changes and
            // currentDoc keeps its value.
            foreach (DataGridViewRow row in grdDocs.Rows)
            {
                var d = row.DataBoundItem as DocRow;
                if (d != null && d.Id == id)
                {
                    grdDocs.CurrentCell = row.Cells["clmName"];
                    row.Selected = true;
                    ShowDocument(d);
                    return;
                }
            }
        }

        // --- Document details ------------------------------------------------

        private void OnDocSelection()
        {
            // Skipped while the grid is rebinding or has no current row, and also when the row is
            // already the document on display.
            if (loadingRows || grdDocs.CurrentRow == null) return;
            var d = grdDocs.CurrentRow.DataBoundItem as DocRow;
            if (d != null && d != currentDoc) ShowDocument(d);
        }

        private void ShowDocument(DocRow d)
        {
            currentDoc = d;
            grdFiles.Rows.Clear();
            // Pick, Edit and Delete are enabled only while a document is shown.
            btnEdit.Enabled = btnDelete.Enabled = btnPick.Enabled = d != null;
            if (d == null)
            {
                // The empty state tells apart an archive with no documents at all from a filter or
                // search that matches nothing.
                lblDetailTitle.Text       = docs.Count == 0 ? "هنوز مدرکی بایگانی نشده" : "مدرکی پیدا نشد";
                lblDetailPath.Text        = "";
                lblDetailMeta.Text        = "";
                lblDetailDescription.Text = docs.Count == 0 ? "با «مدرک تازه» (Insert) اولین مدرک را بایگانی کنید." : "جستجو یا عنوان انتخابی را تغییر دهید.";
                btnOpenFile.Enabled = btnSaveFile.Enabled = false;
                ShowPreview();
                return;
            }
            var title = titles.FirstOrDefault(t => t.Id == d.TitleId);
            lblDetailTitle.Text = d.Name;
            // A document whose title was removed shows a note instead of a path.
            lblDetailPath.Text  = title == null ? "(عنوان این مدرک حذف شده است)" : title.Path;
            var meta = new List<string> { "شماره " + d.Number };
            if (d.Date.Length > 0) meta.Add(d.Date);
            // The meta line is built like "number 17 • date • 3 edits". The date and edit count
            // are left out when empty or zero.
            if (d.CountOfChange > 0) meta.Add(d.CountOfChange + " بار اصلاح");
            lblDetailMeta.Text = clsDigits.Convert(string.Join("   •   ", meta));
            lblDetailDescription.Text      = d.Description.Length == 0 ? "بدون شرح" : d.Description;
            lblDetailDescription.ForeColor = d.Description.Length == 0 ? CheckFormKit.Muted : Color.FromArgb(55, 65, 81);
            foreach (var f in d.Files)
            {
                // A file's description is appended to its name only when it is not blank.
                string shown = string.IsNullOrWhiteSpace(f.ArchiveDetialsDescription) ? f.FileName : f.FileName + "  —  " + f.ArchiveDetialsDescription.Trim();
                // The first cell is null because the icon column draws its own content. The Tag
                // holds the FileInfoRow that SelectedFile and the icon getter read.
                int i = grdFiles.Rows.Add(null, shown, ArchiveKit.SizeText(f.Size));
                grdFiles.Rows[i].Tag = f;
            }
            btnOpenFile.Enabled = btnSaveFile.Enabled = d.Files.Count > 0;
            // Setting the current cell may already redraw the preview; the explicit call below
            // also covers documents with no files, where no cell changes.
            if (grdFiles.Rows.Count > 0) grdFiles.CurrentCell = grdFiles.Rows[0].Cells["clmName"];
            ShowPreview();
        }

        private ArchiveKit.FileInfoRow SelectedFile
        {
            // Null when the file grid has no current row or its Tag is not a FileInfoRow.
            get { return grdFiles.CurrentRow == null ? null : grdFiles.CurrentRow.Tag as ArchiveKit.FileInfoRow; }
        }

        private byte[] DataOf(ArchiveKit.FileInfoRow f)
        {
            byte[] data;
            // If the cache already holds 13 entries, it is emptied before the new file is stored,
            // so it never holds more than 13. A null result is cached too.
            if (!dataCache.TryGetValue(f.ArchiveDetailsID, out data))
            {
                data = ArchiveKit.LoadFileData(f.ArchiveDetailsID);
                if (dataCache.Count > 12) dataCache.Clear();
                dataCache[f.ArchiveDetailsID] = data;
            }
            return data;
        }

        private void ShowPreview()
        {
            // The old image is detached from the PictureBox before it is disposed, so the control
            // never paints a disposed image.
            var old = picPreview.Image;
            picPreview.Image = null;
            if (old != null) old.Dispose();
            var f = SelectedFile;
            previewFile = f;
            Image img = null;
            // Only picture types up to 25 MB (26,214,400 bytes) are decoded; larger files and
            // other types show an icon instead.
            if (f != null && ArchiveKit.IsPicture(f.FileTypeID) && f.Size <= 25 * 1024 * 1024)
            {
                var data = DataOf(f);
                if (data != null)
                {
                    try
                    {
                        // Copying into a new Bitmap makes the image independent of the stream,
                        // which is disposed here. If decoding throws, the preview falls back to
                        // the icon.
                        using (var ms = new MemoryStream(data))
                        using (var src = Image.FromStream(ms)) img = new Bitmap(src);
                    }
                    catch { img = null; }
                }
            }
            // Exactly one of the picture and the icon label is visible.
            picPreview.Visible     = img != null;
            lblPreviewIcon.Visible = img == null;
            if (img != null) { picPreview.Image = img; return; }
            // With no file selected, a placeholder glyph is shown. Its text says the document has
            // no attachments, or is empty when no document is shown.
            if (f == null) { lblPreviewIcon.Image = ButtonStyler.RenderIcon(ArchiveKit.Glyph(59171), CheckFormKit.Hairline, 48); lblPreviewIcon.Text = currentDoc == null ? "" : "این مدرک فایل پیوست ندارد"; return; }
            var kind = ArchiveKit.KindOf(f.FileTypeID);
            lblPreviewIcon.Image = ArchiveKit.Icon(kind, 56);
            // For non-image or oversized files, the label shows the file kind, its size and a
            // double-click hint.
            lblPreviewIcon.Text  = clsDigits.Convert(kind.Name + "   •   " + ArchiveKit.SizeText(f.Size) + "   •   دوبار کلیک: باز کردن");
        }

        private void Say(string text, bool good)
        {
            // Green for success and red for failure; digits are converted before display.
            lblMessage.ForeColor = good ? CheckFormKit.Success : CheckFormKit.Danger;
            lblMessage.Text      = clsDigits.Convert(text);
        }

        // --- Actions ---------------------------------------------------------

        private void EditOrPick()     { if (pickMode) Pick(); else EditCurrent(); }

        private void Pick()
        {
            // PickedId is set before the dialog result, so the caller can read it as soon as
            // ShowDialog returns OK.
            if (currentDoc == null) return;
            PickedId     = currentDoc.Id;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void NewDocument()
        {
            if (pickMode) return;       // در حالت انتخاب مدرک تازه تعریف نمی‌شود
            // The highest document number before the dialog opens. After Reload, any document with
            // a larger number counts as newly created, and the largest one is selected. If the
            // dialog was cancelled, none is found and nothing is selected.
            long before = docs.Count == 0 ? 0 : docs.Max(d => d.DocumentNumber);
            using (var f = new frmArchiveDetails()) f.ShowDialog(this);
            Reload(0);
            var created = docs.Where(d => d.DocumentNumber > before).OrderByDescending(d => d.DocumentNumber).FirstOrDefault();
            // Clearing the search triggers ApplyFilter through TextChanged before SelectDoc runs;
            // a title filter can still hide the new document.
            if (created != null) { txtSearch.Text = ""; SelectDoc(created.Id); }
        }

        private void EditCurrent()
        {
            if (currentDoc == null || pickMode) return;
            long id = currentDoc.Id;
            DialogResult result;
            // The dialog result is captured before the form is disposed. Only OK reloads, and the
            // message checks whether the id still exists to report an edit or a removal.
            using (var f = new frmArchiveDetails(id)) result = f.ShowDialog(this);
            if (result == DialogResult.OK) { Reload(id); Say(docs.Any(d => d.Id == id) ? "مدرک اصلاح شد." : "مدرک حذف شد.", true); }
        }

        private void DeleteCurrent()
        {
            // Also checks btnDelete.Enabled, so the Delete key follows the same rule as the
            // button.
            if (currentDoc == null || pickMode || !btnDelete.Enabled) return;
            var d = currentDoc;
            // If DeleteDocument returns false, nothing is reloaded and no message is shown.
            if (!ArchiveKit.DeleteDocument(d.Id, d.DocumentNumber, d.Name)) return;
            // Cached bytes may belong to the deleted document's files, so the cache is emptied
            // before reloading.
            dataCache.Clear();
            Reload(0);
            Say("مدرک «" + d.Name + "» حذف شد.", true);
        }

        /// <summary>
        /// Both actions read bytes through DataOf, so a file already previewed is not loaded again.
        /// </summary>
        private void OpenFile()     { var f = SelectedFile; if (f != null) ArchiveKit.OpenFile(f.FileName, DataOf(f)); }
        private void SaveFileAs()   { var f = SelectedFile; if (f != null) ArchiveKit.SaveFileAs(this, f.FileName, DataOf(f)); }

        /// <summary>فهرست اشخاصی که مدرک از نوع مدرکِ انتخاب‌شده در درخت (یا همه مدارک) دارند.</summary>
        private void ShowPersons()
        {
            // Used only for the dialog caption; the rows themselves are filtered with titleFilter.
            var selected = tree.SelectedNode == null ? null : tree.SelectedNode.Tag as ArchiveKit.TitleNode;
            // Rows are grouped by customer id, person name and title. A customer id of 0 or an
            // empty name shows a placeholder. Last is the latest non-null DateValue, or null if
            // every date in the group is null. Rows are ordered by title, then person.
            var rows = docs.Where(d => titleFilter == null || titleFilter.Contains(d.TitleId))
                .GroupBy(d => new { d.CustomerId, d.Person, d.Title })
                .Select(g => new
                {
                    Person = g.Key.CustomerId == 0 || g.Key.Person.Length == 0 ? "(بدون شخص)" : g.Key.Person,
                    Title  = g.Key.Title,
                    Docs   = g.Count().ToString("#,0"),
                    Files  = g.Sum(d => d.Files.Count).ToString("#,0"),
                    Last   = g.Max(d => d.DateValue)
                })
                .OrderBy(r => r.Title).ThenBy(r => r.Person).ToList();
            using (var f = new Form())
            {
                f.Text = selected == null ? "اشخاص دارای مدرک" : "اشخاص دارای «" + selected.Name + "»";
                f.RightToLeft = RightToLeft.Yes;  f.RightToLeftLayout = true;
                f.StartPosition = FormStartPosition.CenterParent;  f.ShowInTaskbar = false;  f.KeyPreview = true;  f.BackColor = CheckFormKit.PageBack;
                // The dialog is capped at 760×560 and never larger than this window's client area.
                f.ClientSize = new Size(Math.Min(760, ClientSize.Width), Math.Min(560, ClientSize.Height));
                f.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) f.Close(); };
                var summary = new Label { Dock = DockStyle.Top, Height = 34, Padding = new Padding(10, 0, 10, 0), TextAlign = ContentAlignment.MiddleRight, Font = CheckFormKit.Bold(9f) };
                // The person count is the number of distinct displayed names, so all placeholder
                // rows count as one person.
                summary.Text = clsDigits.Convert(rows.Count.ToString("#,0") + " ردیف   •   " + rows.Select(r => r.Person).Distinct().Count().ToString("#,0") + " شخص");
                var grd = CheckFormKit.Grid();  grd.Dock = DockStyle.Fill;
                CheckFormKit.AddColumn(grd, "clmPerson", "شخص", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                CheckFormKit.AddColumn(grd, "clmTitle",  "نوع مدرک", 180);
                CheckFormKit.AddColumn(grd, "clmDocs",   "تعداد مدرک", 90);
                CheckFormKit.AddColumn(grd, "clmFiles",  "فایل", 70);
                CheckFormKit.AddColumn(grd, "clmLast",   "آخرین تاریخ", 100);
                foreach (var r in rows) grd.Rows.Add(r.Person, r.Title, clsDigits.Convert(r.Docs), clsDigits.Convert(r.Files), r.Last.HasValue ? clsDateInput.ToText(r.Last.Value) : "");
                f.Controls.Add(grd);  f.Controls.Add(summary);
                f.ShowDialog(this);
            }
        }

        /// <summary>ورود به مدیریت عناوین و بازخوانی درخت پس از بازگشت.</summary>
        private void ManageTitles()
        {
            using (var f = new frmArchive()) f.ShowDialog(this);
            // The current document id is passed in so it stays selected if it still passes the
            // filter after titles change.
            Reload(currentDoc == null ? 0 : currentDoc.Id);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // Insert is handled only outside pick mode; otherwise it falls through to the base
                // handler.
                case Keys.F3:     txtSearch.Focus();  txtSearch.SelectAll();  return true;
                case Keys.F5:     Reload(currentDoc == null ? 0 : currentDoc.Id);  return true;
                case Keys.Insert: if (!pickMode) { NewDocument();  return true; }  break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Releases the preview bitmap and drops the cached file bytes when the window closes.
            if (picPreview.Image != null) picPreview.Image.Dispose();
            dataCache.Clear();
            base.OnFormClosed(e);
        }

        private sealed class DocRow
        {
            /// <summary>
            /// The public fields hold raw values used for filtering, grouping, and lookups. The
            /// grid binds only to the string properties below, through DataPropertyName.
            /// </summary>
            public long Id, TitleId, CustomerId, DocumentNumber;
            public DateTime? DateValue;
            public string Description;
            public int    CountOfChange;
            public string SearchText;
            /// <summary>
            /// Defaults to an empty list, so code that reads Files.Count never meets null.
            /// </summary>
            public List<ArchiveKit.FileInfoRow> Files = new List<ArchiveKit.FileInfoRow>();
            public string Number { get; set; }
            public string Date { get; set; }
            public string Name { get; set; }
            public string Title { get; set; }
            public string Person { get; set; }
            public string FileCount { get; set; }
            public string Changed { get; set; }
        }
    }
}
