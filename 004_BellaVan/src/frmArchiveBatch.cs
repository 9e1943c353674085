/*
 * Attaches scanned documents to people in bulk. Files come from a file dialog, a folder, a
 * drag-drop or a Ctrl+V paste, and files whose folded base names are equal are grouped into one
 * row. Each row's base name is matched against a person index built from the checked match fields,
 * and the row is ready to save only when it has exactly one person. The list `rows` is the single
 * source of truth: the grid is cleared and rebuilt from it on every change, and the `refreshing`
 * flag keeps handlers from acting on changes the code makes itself. Duplicate status depends on
 * the selected document title. On save, the checked rows are grouped by person into one new
 * document each, duplicates need confirmation, and saved rows leave the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// افزودن گروهی مدارک: فایلهای متعدد (خرده اسکنها) روی فرم رها میشوند و هر فایل
    /// با کد یا نام شخص تطبیق داده میشود؛ حداکثر اندازه هر فایل ۱۰۰ مگابایت.
    /// </summary>
    public class frmArchiveBatch : frmJaltelin
    {
        /// <summary>یک ردیف فهرست: فایلهای همنام (بدون پسوند) یک مدرک</summary>
        private sealed class BatchRow
        {
            /// <summary>
            /// Base name of the first file that created the row; it is matched against the person
            /// index, and later files whose folded base name equals its folded form join this row.
            /// </summary>
            public string Stem;
            public List<string> Paths = new List<string>();
            /// <summary>
            /// Total bytes of every file in Paths, summed in AddPaths as each file joins the row.
            /// </summary>
            public long Size;
            /// <summary>
            /// People the index returned for Stem. Person is filled automatically only when this
            /// holds exactly one entry.
            /// </summary>
            public List<ArchiveBatch.Person> Candidates = new List<ArchiveBatch.Person>();
            public ArchiveBatch.Person Person;
            /// <summary>
            /// Text shown in the "matched by" column; it stays empty when the index found no match.
            /// </summary>
            public string MatchedBy = "";
            public bool Manual;   // شخص را کاربر دستی انتخاب کرده (تغییر نمیکند)
            /// <summary>
            /// Mirrors the grid check box. It is forced to false while Person is null, and only
            /// rows with Include set and a Person are saved.
            /// </summary>
            public bool Include;
            /// <summary>
            /// Documents of the selected title that Person already has, or null when there are
            /// none, no person or no title; set by ApplyExisting.
            /// </summary>
            public List<ArchiveBatch.Existing> Existing;
        }

        /// <summary>
        /// Every grid row's Tag points back to its entry here, so removing from this list and
        /// calling RefreshGrid is how a row leaves the grid.
        /// </summary>
        private readonly List<BatchRow> rows = new List<BatchRow>();
        private DocHeader header;
        private TextBox txtNumber;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDate;
        private ComboBox cmbTitle;
        private Panel matchCard, filesCard;
        private FlowLayoutPanel fieldFlow;
        private readonly List<CheckBox> fieldChecks = new List<CheckBox>();
        private CheckBox chkSub;
        private DataGridView grid;
        private Label lblFiles, lblMatchInfo, lblMessage;
        private KitButton btnSave, btnAddFiles, btnAddFolder, btnPick, btnRemove, btnClear;
        private Button btnTitles;
        /// <summary>
        /// Cached person index for the checked match fields. Rematch builds it lazily, and toggling
        /// any field check box sets it to null so the next match rebuilds it.
        /// </summary>
        private ArchiveBatch.Index index;
        /// <summary>
        /// refreshing is set while code changes the title combo or the grid, so their change
        /// handlers return early. loadedOnce keeps the OnLoad setup from running twice.
        /// </summary>
        private bool refreshing, loadedOnce;
        /// <summary>
        /// Existing documents for the selected title, keyed by person Id; RefreshDuplicates
        /// replaces it.
        /// </summary>
        private Dictionary<long, List<ArchiveBatch.Existing>> existing = new Dictionary<long, List<ArchiveBatch.Existing>>();
        private List<ArchiveKit.TitleNode> titles = new List<ArchiveKit.TitleNode>();

        public frmArchiveBatch()
        {
            ModernFields = false;
            KeyPreview = true;
            AllowDrop = true;
            Text = "افزودن گروهی مدرک";
            // Sizes are clamped to the working area. With a 1024-pixel-wide area, the client width
            // becomes min(1180, 1004) = 1004 and the minimum width becomes min(980, 1004) = 980.
            var wa = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1180, wa.Width - 20), Math.Min(780, wa.Height - 40));
            MinimumSize = new Size(Math.Min(980, wa.Width - 20), Math.Min(640, wa.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            var accent = ArchiveKit.Accent;

            txtNumber = new TextBox { Name = "txtDocumentNumber", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No, Text = "خودکار", Enabled = false };
            // The mask starts with placeholder text; OnLoad replaces it with today's date.
            mskDate = new ObvaVo.Windows.Forms.MaskedTextBox { Name = "mskDate", Masked = ObvaVo.Windows.Forms.Mask.PersianDate, Text = "13", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            clsDateInput.Mark(mskDate, DateRole.Operation);
            cmbTitle = new ComboBox { Name = "cmbTitle", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // Existing documents depend on the title, so a new selection recomputes duplicates.
            // The guard skips the repeated events while LoadTitles repopulates the combo, because
            // LoadTitles refreshes once itself at its end.
            cmbTitle.SelectedIndexChanged += (s, e) => { if (!refreshing) RefreshDuplicates(true); };

            BuildMatchCard(accent);
            BuildFilesCard(accent);

            var root = CheckFormKit.Root(120, 0);
            root.Controls.Add(matchCard, 0, 0);
            root.Controls.Add(filesCard, 0, 1);

            lblMessage = new Label { Font = CheckFormKit.Regular(9), AutoEllipsis = true };
            btnSave = new KitButton("ثبت مدارک", "F2", ArchiveKit.Glyph(0xE74E), true, Color.White) { Name = "btnSaveJaltelin", Width = 160 };
            btnSave.Click += (s, e) => DoSave();
            var btnExit = new KitButton("بستن", "Esc", ArchiveKit.Glyph(0xE711), false, CheckFormKit.Danger) { Name = "btnExitJaltelin", Width = 120 };
            btnExit.Click += (s, e) => Close();
            Controls.Add(root);
            var footer = CheckFormKit.Footer(lblMessage, btnSave, btnExit);
            Controls.Add(footer);

            header = new DocHeader("افزودن گروهی مدرک", "فایل\u200Cها با کد یا نام شخص تطبیق داده می\u200Cشوند", ArchiveKit.Glyph(0xE7B8), accent);
            header.AddDocField("شماره مدرک", txtNumber);
            header.AddDocField("تاریخ مدرک", mskDate);
            header.AddField("نوع مدرک", cmbTitle, 0);
            btnTitles = new Button { Name = "btnArchiveTitles", Text = "عنوان\u200Cها" };
            btnTitles.Click += (s, e) => ManageTitles();
            header.AddTool(btnTitles, ArchiveKit.Glyph(0xE8EC));
            Controls.Add(header);
            header.MakeFirstInTabOrder();

            // This runs after BuildFilesCard has created the toolbar buttons, so real button
            // instances are handed to the footer actions rather than nulls.
            var act = clsDocActions.AttachFooter(this, footer, btnExit, btnSave, btnAddFiles, btnAddFolder, btnPick, btnRemove, btnClear);
            act.AddTo(header);
            // Supplies the hint text for each action button; buttons without a hint get null.
            act.Describe = b =>
            {
                if (b == btnSave) return "هر شخص یک مدرک تازه می\u200Cگیرد؛ مدرک تکراری فقط با تأیید شما افزوده می\u200Cشود";
                if (b == btnAddFiles) return "انتخاب چند فایل؛ کشیدن فایل و پوشه روی فرم هم کار می\u200Cکند";
                if (b == btnAddFolder) return "همه فایل\u200Cهای یک پوشه (با گزینه زیرپوشه\u200Cها)";
                if (b == btnPick) return "برای فایلی که شخصش پیدا نشده یا چند شخص دارد";
                if (b == btnRemove) return "ردیف انتخابی از فهرست برداشته می\u200Cشود (فایل اصلی دست نمی\u200Cخورد)";
                return null;
            };

            // Only file drops show the copy cursor. The grid wires the same handlers below because
            // it takes its own drops.
            DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            // The cast gives null for data that is not a file list, and AddPaths returns at once
            // on null.
            DragDrop += (s, e) => AddPaths(e.Data.GetData(DataFormats.FileDrop) as string[]);
        }

        private void BuildMatchCard(Color accent)
        {
            lblMatchInfo = new Label();
            matchCard = CheckFormKit.Card("نام فایل با کدام فیلد شخص مقایسه شود", lblMatchInfo, accent);
            matchCard.Margin = new Padding(0, 10, 0, 4);

            lblMatchInfo.Width = 360;
            lblMatchInfo.Text = "اولویت از راست به چپ؛ پسوند فایل در مقایسه نمی\u200Cآید";

            fieldFlow = new FlowLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, FlowDirection = FlowDirection.LeftToRight, WrapContents = true, AutoScroll = true, Padding = new Padding(10, 8, 10, 4), BackColor = Color.White };
            // One check box per match field. Tag keeps the field so ChosenFields can read it back,
            // and the initial state comes from the field's Default.
            foreach (var f in ArchiveBatch.Fields())
            {
                var chk = new CheckBox { Text = f.Caption, Tag = f, Checked = f.Default, AutoSize = true, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9), ForeColor = CheckFormKit.Ink, Margin = new Padding(8, 6, 8, 6) };
                chk.CheckedChanged += (s, e) =>
                {
                    // Toggling a field discards the cached index and rematches only automatic
                    // rows, so people the user picked by hand are kept.
                    if (refreshing) return;
                    index = null;
                    Rematch(rows.Where(r => !r.Manual));
                    RefreshGrid();
                };
                fieldChecks.Add(chk);
                fieldFlow.Controls.Add(chk);
            }
            CheckFormKit.CardBody(matchCard).Controls.Add(fieldFlow);
        }

        private void BuildFilesCard(Color accent)
        {
            lblFiles = new Label();
            filesCard = CheckFormKit.Card("فایل\u200Cها و شخص پیدا\u200Cشده", lblFiles, accent);
            filesCard.Margin = new Padding(0, 4, 0, 8);

            lblFiles.Width = 420;

            btnAddFiles = new KitButton("افزودن فایل\u200Cها", "Insert", ArchiveKit.Glyph(0xE723), false, CheckFormKit.Accent) { Name = "btnAddFiles", Width = 170 };
            btnAddFiles.Click += (s, e) => BrowseFiles();
            btnAddFolder = new KitButton("افزودن پوشه", null, ArchiveKit.Glyph(0xED25), false, CheckFormKit.Accent) { Name = "btnAddFolder", Width = 150 };
            btnAddFolder.Click += (s, e) => BrowseFolder();
            btnPick = new KitButton("انتخاب شخص", "F4", ArchiveKit.Glyph(0xE721), false, CheckFormKit.Accent) { Name = "btnPickPerson", Width = 160 };
            btnPick.Click += (s, e) => PickPerson();
            btnRemove = new KitButton("برداشتن ردیف", "Delete", ArchiveKit.Glyph(0xE74D), false, CheckFormKit.Danger) { Name = "btnRemoveRows", Width = 170 };
            btnRemove.Click += (s, e) => RemoveSelected();
            btnClear = new KitButton("پاک کردن فهرست", null, ArchiveKit.Glyph(0xE74D), false, CheckFormKit.Danger) { Name = "btnClearRows", Width = 170 };
            btnClear.Click += (s, e) => ClearAll();

            var toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 54, RightToLeft = RightToLeft.Yes, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Padding = new Padding(12, 8, 12, 0), BackColor = Color.White };
            foreach (var b in new[] { btnAddFiles, btnAddFolder, btnPick, btnRemove, btnClear })
            {
                b.Margin = new Padding(8, 0, 0, 0);
                toolbar.Controls.Add(b);
            }
            chkSub = new CheckBox { Text = "شامل زیرپوشه\u200Cها", AutoSize = true, Checked = true, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9), ForeColor = CheckFormKit.Ink, Margin = new Padding(12, 10, 0, 0) };
            toolbar.Controls.Add(chkSub);

            grid = CheckFormKit.Grid();
            grid.Name = "grdBatch";
            grid.ReadOnly = false;
            grid.EditMode = DataGridViewEditMode.EditOnEnter;
            grid.RowTemplate.Height = 36;
            grid.AllowDrop = true;

            var include = new DataGridViewCheckBoxColumn { Name = "clmInclude", HeaderText = "ثبت", Width = 52, SortMode = DataGridViewColumnSortMode.NotSortable };
            grid.Columns.Add(include);
            // The icon is chosen from the first file of the row. The bounds and null checks cover
            // calls for rows that are missing or not yet tagged.
            ArchiveKit.AddIconColumn(grid, row => row < 0 || row >= grid.Rows.Count || RowAt(row) == null ? null : ArchiveKit.KindOfFile(RowAt(row).Paths[0]));
            var cFile = CheckFormKit.AddColumn(grid, "clmFile", "نام فایل", 240); cFile.MinimumWidth = 140; cFile.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
            var cPerson = CheckFormKit.AddColumn(grid, "clmPerson", "شخص", 260); cPerson.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; cPerson.MinimumWidth = 160;
            CheckFormKit.AddColumn(grid, "clmType", "نوع مدرک", 150);
            CheckFormKit.AddColumn(grid, "clmBy", "تطبیق با", 140);
            CheckFormKit.AddColumn(grid, "clmStatus", "وضعیت", 270);
            // Only the include check box column can be edited; all other cells are display only.
            foreach (DataGridViewColumn c in grid.Columns) c.ReadOnly = c != include;

            // A DataGridView check box raises CellValueChanged only after its edit is committed,
            // so committing on the dirty state makes a click take effect at once.
            grid.CurrentCellDirtyStateChanged += (s, e) => { if (grid.IsCurrentCellDirty && grid.CurrentCell is DataGridViewCheckBoxCell) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            grid.CellValueChanged += (s, e) =>
            {
                // Changes made during a rebuild or in other columns are ignored, so RefreshGrid's
                // own Rows.Add calls never rewrite Include.
                if (refreshing || e.RowIndex < 0 || grid.Columns[e.ColumnIndex] != include) return;
                var r = RowAt(e.RowIndex);
                if (r == null) return;
                // A row without a person cannot be included. The cell is reset to false under
                // `refreshing` so this handler does not run again for that reset.
                r.Include = r.Person != null && Convert.ToBoolean(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                if (r.Person == null) { refreshing = true; grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = false; refreshing = false; }
                ShowSummary();
            };
            // The include column is excluded so that double-clicking the check box toggles it
            // rather than opening the person picker.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && grid.Columns[e.ColumnIndex] != include) PickPerson(); };
            grid.KeyDown += (s, e) =>
            {
                // Delete removes the current row. Enter opens the person picker, and
                // SuppressKeyPress stops the grid's default move to the next row.
                if (e.KeyCode == Keys.Delete) { e.Handled = true; RemoveSelected(); }
                else if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; PickPerson(); }
            };
            grid.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            grid.DragDrop += (s, e) => AddPaths(e.Data.GetData(DataFormats.FileDrop) as string[]);

            var body = CheckFormKit.CardBody(filesCard);
            body.Controls.Add(grid);
            body.Controls.Add(toolbar);
        }

        // ===================== حالت =====================

        protected override void OnLoad(EventArgs e)
        {
            // First load only: load the titles with none selected, put today's date in the date
            // box and show the empty summary.
            if (!loadedOnce)
            {
                loadedOnce = true;
                LoadTitles(0);
                clsDateInput.SetDate(mskDate, clsDateInput.Today);
                ShowSummary();
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // When the header gives focus to none of its fields, the title combo gets it.
            if (!DocHeader.FocusFirst(this, txtNumber, mskDate)) cmbTitle.Focus();
        }

        private void LoadTitles(long selectId)
        {
            // Selection events are muted while the combo is cleared, filled and reselected; then
            // RefreshDuplicates runs once for the final selection. A selectId of 0 leaves nothing
            // selected.
            refreshing = true;
            try
            {
                titles = ArchiveKit.LoadTitles();
                cmbTitle.BeginUpdate();
                cmbTitle.Items.Clear();
                cmbTitle.Items.AddRange(titles.Select(t => new ArchiveKit.Option { Id = t.Id, Text = t.Path }).ToArray());
                cmbTitle.EndUpdate();
                if (selectId != 0) ArchiveKit.Select(cmbTitle, selectId); else cmbTitle.SelectedIndex = -1;
            }
            finally { refreshing = false; }
            RefreshDuplicates(true);
        }

        private void ManageTitles()
        {
            // The selection is remembered by Id before the title manager opens, because the list
            // may change there. When nothing was selected and exactly one title now exists, that
            // title is picked, which fires a duplicate refresh.
            var current = cmbTitle.SelectedItem as ArchiveKit.Option;
            using (var f = new frmArchive())
                f.ShowDialog(this);
            LoadTitles(current == null ? 0 : current.Id);
            if (current == null && titles.Count == 1) cmbTitle.SelectedIndex = 0;
        }

        private BatchRow RowAt(int rowIndex)
        {
            // Returns null for indexes outside the grid and for rows whose Tag is not a BatchRow.
            return rowIndex < 0 || rowIndex >= grid.Rows.Count ? null : grid.Rows[rowIndex].Tag as BatchRow;
        }

        private BatchRow Current => grid.CurrentRow == null ? null : grid.CurrentRow.Tag as BatchRow;

        // ===================== افزودن فایل =====================

        private void BrowseFiles()
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Filter = ArchiveKit.OpenFilter();
                dlg.Multiselect = true;
                dlg.Title = "انتخاب فایل\u200Cهای مدارک";
                if (dlg.ShowDialog(this) == DialogResult.OK) AddPaths(dlg.FileNames);
            }
        }

        private void BrowseFolder()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = "پوشه فایل\u200Cهای مدارک را انتخاب کنید";
                // The folder is passed as a single path; Expand lists its files, including
                // subfolders when the check box is ticked.
                if (dlg.ShowDialog(this) == DialogResult.OK) AddPaths(new[] { dlg.SelectedPath });
            }
        }

        /// <summary>فایلها را به ردیفی که همنام بن دارند میچسباند؛ خرده اسکن یک مدرک است؛ ردیفهای تازه با تطبیق</summary>
        private void AddPaths(string[] paths)
        {
            // Files already held by any row are skipped, compared case-insensitively. A file whose
            // length cannot be read is skipped silently, and files over 104,857,600 bytes (100 ×
            // 1024 × 1024) are only counted.
            if (paths == null || paths.Length == 0) return;
            Cursor = Cursors.WaitCursor;
            try
            {
                var files = ArchiveBatch.Expand(paths, chkSub.Checked);
                var known = new HashSet<string>(rows.SelectMany(r => r.Paths), StringComparer.OrdinalIgnoreCase);
                var fresh = new List<BatchRow>();
                int tooBig = 0;
                foreach (var file in files.Where(p => !known.Contains(p)))
                {
                    long size;
                    try { size = new FileInfo(file).Length; } catch (Exception) { continue; }
                    if (size > 104857600L) { tooBig++; continue; }

                    var name = Path.GetFileNameWithoutExtension(file);
                    // Base names are compared in folded form. "A12.jpg" and "A12.pdf" both fold to
                    // the stem of "A12", so they share one row with two paths.
                    var foldedStem = clsSearchWords.Fold(name);
                    // گروه خرده اسکن: همنام بن، در هر پسوندی که باشد
                    var row = rows.FirstOrDefault(r => clsSearchWords.Fold(r.Stem) == foldedStem);
                    if (row == null)
                    {
                        row = new BatchRow { Stem = name };
                        rows.Add(row);
                        fresh.Add(row);
                    }
                    row.Paths.Add(file);
                    row.Size += size;
                }
                // Duplicates are refreshed without a redraw, because RefreshGrid runs next anyway.
                Rematch(fresh);
                RefreshDuplicates(false);
                RefreshGrid();
                if (tooBig > 0) AppMessageBox.Show(clsDigits.Convert(tooBig + " فایل بزرگ\u200Cتر از " + ArchiveKit.SizeText(104857600L) + " بود و اضافه نشد."), "افزودن فایل", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // "No file found" appears only when expansion gave nothing. Otherwise the count of
                // new rows is shown; it can be zero when every file was known already or joined an
                // existing row.
                if (files.Count == 0) Say("فایلی پیدا نشد.", false);
                else Say(clsDigits.Convert(fresh.Count + " ردیف تازه اضافه شد."), true);
            }
            finally { Cursor = Cursors.Default; }
        }

        // ===================== تطبیق =====================

        private List<ArchiveBatch.MatchField> ChosenFields()
        {
            // The fields are returned in the order their check boxes were created, limited to the
            // checked ones.
            return fieldChecks.Where(c => c.Checked).Select(c => (ArchiveBatch.MatchField)c.Tag).ToList();
        }

        /// <summary>هر ردیف داده‌شده را با شاخص شخصها تطبیق میدهد</summary>
        private void Rematch(IEnumerable<BatchRow> target)
        {
            // The rows are gathered first so the index is not built when there is nothing to
            // match.
            var list = target.ToList();
            if (list.Count == 0) return;
            if (index == null)
            {
                var fields = ChosenFields();
                index = ArchiveBatch.BuildIndex(fields);
            }
            foreach (var r in list)
            {
                // A null match leaves no candidates and an empty MatchedBy. Three candidates leave
                // Person null and Include false, and the status then shows the count; exactly one
                // is assigned and included.
                var m = ArchiveBatch.Find(index, r.Stem);
                r.Candidates = m == null ? new List<ArchiveBatch.Person>() : m.Candidates;
                // ByTrimmedName adds a note that the match ignored a trailing number.
                r.MatchedBy = m == null ? "" : m.FieldCaption + (m.ByTrimmedName ? " (بدون شماره پایانی)" : "");
                r.Person = r.Candidates.Count == 1 ? r.Candidates[0] : null;
                r.Include = r.Person != null;
            }
        }

        /// <summary>مدارکی که همین حالا برای همان شخص و همین عنوان موجودند</summary>
        private void RefreshDuplicates(bool redraw)
        {
            var t = cmbTitle.SelectedItem as ArchiveKit.Option;
            // With no title selected the map is empty, so every row's Existing becomes null.
            existing = t == null ? new Dictionary<long, List<ArchiveBatch.Existing>>() : ArchiveBatch.ExistingByPerson(t.Id);
            foreach (var r in rows) ApplyExisting(r);
            if (redraw) RefreshGrid();
        }

        private void ApplyExisting(BatchRow r)
        {
            List<ArchiveBatch.Existing> list;
            // Rows without a person, or whose person has no entry, get null.
            r.Existing = r.Person != null && existing.TryGetValue(r.Person.Id, out list) ? list : null;
        }

        private string TypeText()
        {
            var t = cmbTitle.SelectedItem as ArchiveKit.Option;
            if (t != null) return t.Text;
            return "—";
        }

        /// <summary>
        /// The checks run in priority order: a missing person is red, a duplicate uses the warning
        /// colors, and anything else is green and ready. With existing numbers 5, 8, 9 and 12, the
        /// text lists "5، 8، 9 ...)".
        /// </summary>
        private string StatusOf(BatchRow r, out Color fore, out Color back)
        {
            back = Color.White;
            if (r.Person == null)
            {
                fore = CheckFormKit.Danger;
                // A count of one or less here means nothing was found, because a single candidate
                // would already have been assigned.
                return r.Candidates.Count <= 1 ? "شخصی پیدا نشد؛ انتخاب شخص بزنید" : "چند شخص با این مقدار هست (" + r.Candidates.Count + ")؛ انتخاب شخص بزنید";
            }
            if (r.Existing != null)
            {
                fore = CheckFormKit.WarnInk; back = CheckFormKit.WarnBack;
                return "قبلاً بارگذاری شده (مدرک شماره " + string.Join("، ", r.Existing.Take(3).Select(x => x.Number.ToString())) + (r.Existing.Count > 3 ? " ...)" : ")");
            }
            fore = CheckFormKit.Success;
            return "آماده ثبت";
        }

        // ===================== فهرست =====================

        private void RefreshGrid()
        {
            // The current BatchRow is remembered before the grid is cleared and is found again by
            // Tag reference afterwards. `refreshing` keeps the cell handlers quiet during the
            // rebuild.
            var current = Current;
            refreshing = true;
            grid.SuspendLayout();
            try
            {
                grid.Rows.Clear();
                foreach (var r in rows)
                {
                    Color fore, back;
                    var status = StatusOf(r, out fore, out back);
                    // A single file shows its full name inside left-to-right marks. A group shows
                    // its stem and the number of files in it.
                    var fileCell = r.Paths.Count == 1 ? LtrEmbed + Path.GetFileName(r.Paths[0]) + LtrEnd : r.Stem + "  (" + r.Paths.Count + " فایل)";
                    // The values follow the column order: include, icon (drawn by callback), file,
                    // person, type, matched-by and status. The type is shown only when a person is
                    // set.
                    int i = grid.Rows.Add(r.Include, null, fileCell, r.Person == null ? "—" : r.Person.Display(true), r.Person == null ? "" : TypeText(), r.MatchedBy, status);
                    var row = grid.Rows[i];
                    row.Tag = r;
                    var st = row.Cells["clmStatus"];
                    st.Style.ForeColor = fore;
                    st.Style.BackColor = back;
                    st.Style.SelectionForeColor = fore;
                    if (r.Person != null) row.Cells["clmPerson"].Style.Font = CheckFormKit.Bold(8.75f);
                    else row.Cells["clmPerson"].Style.ForeColor = CheckFormKit.Muted;
                }
                if (current != null)
                    foreach (DataGridViewRow row in grid.Rows)
                        if (row.Tag == current) { grid.CurrentCell = row.Cells["clmFile"]; break; }
            }
            finally
            {
                grid.ResumeLayout();
                refreshing = false;
            }
            // Called after `refreshing` is cleared, so the counts and button states reflect the
            // rebuilt grid.
            ShowSummary();
        }

        private void ShowSummary()
        {
            // People and duplicates count distinct person Ids. Two rows matched to the same person
            // who already has this title add 2 rows but only 1 person and 1 duplicate.
            var people = rows.Where(r => r.Person != null).Select(r => r.Person.Id).Distinct().Count();
            var noPerson = rows.Count(r => r.Person == null);
            var existingCount = rows.Where(r => r.Existing != null).Select(r => r.Person.Id).Distinct().Count();
            var fileCount = rows.Sum(r => r.Paths.Count);
            lblFiles.Text = clsDigits.Convert(rows.Count == 0
                ? "فایلی اضافه نشده؛ «افزودن فایل\u200Cها» یا کشیدن فایل و پوشه روی فرم"
                : fileCount + " فایل   •   " + people + " شخص   •   " + noPerson + " بدون شخص   •   " + existingCount + " تکراری");
            // Pick and remove follow the grid row count; clear follows the list.
            btnPick.Enabled = btnRemove.Enabled = grid.Rows.Count > 0;
            btnClear.Enabled = rows.Count > 0;
        }

        private void Say(string text, bool good)
        {
            lblMessage.ForeColor = good ? CheckFormKit.Success : CheckFormKit.Danger;
            // The text passes through clsDigits.Convert, as every other message in this form does.
            lblMessage.Text = clsDigits.Convert(text);
        }

        private void RemoveSelected()
        {
            var r = Current;
            if (r == null) return;
            // The selection stays at the same position, clamped to the end. Removing index 4 of 5
            // rows selects the new last row, index 3.
            int at = grid.CurrentRow.Index;
            rows.Remove(r);
            RefreshGrid();
            if (grid.Rows.Count > 0) grid.CurrentCell = grid.Rows[Math.Min(at, grid.Rows.Count - 1)].Cells["clmFile"];
        }

        private void ClearAll()
        {
            if (rows.Count == 0) return;
            // The default button is the second one, so pressing Enter does not clear the list.
            if (AppMessageBox.Show("همه ردیف\u200Cهای فهرست برداشته شود؟ (فایل\u200Cهای اصلی دست نمی\u200Cخورند)", "پاک کردن فهرست", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            rows.Clear();
            RefreshGrid();
        }

        // ===================== انتخاب دستی شخص =====================

        private void PickPerson()
        {
            var current = Current;
            if (current == null) return;
            ArchiveBatch.Person chosen = null;
            // Several candidates open a choice among them. Zero or one candidate opens the full
            // customer search, which can also replace an automatic match.
            if (current.Candidates.Count > 1) chosen = ChooseCandidate(current);
            else chosen = SearchPerson();
            if (chosen == null) return;
            current.Person = chosen;
            // Manual keeps this person when the match fields change. ApplyExisting then updates
            // the duplicate status for the new person.
            current.Manual = true;
            current.MatchedBy = "انتخاب دستی";
            current.Include = true;
            ApplyExisting(current);
            RefreshGrid();
        }

        /// <summary>
        /// Builds a modal list of the row's candidates and returns the selected one, or null when
        /// the dialog is cancelled.
        /// </summary>
        private ArchiveBatch.Person ChooseCandidate(BatchRow row)
        {
            using (var dialog = new Form())
            {
                dialog.Text = "کدام شخص؟";
                dialog.RightToLeft = RightToLeft.Yes;
                dialog.RightToLeftLayout = true;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MinimizeBox = dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.ClientSize = new Size(560, 360);
                dialog.BackColor = Color.White;
                dialog.Font = CheckFormKit.Regular(9.75f);

                var lbl = new Label { Dock = DockStyle.Top, Height = 48, Padding = new Padding(12, 10, 12, 0), Text = clsDigits.Convert("برای فایل «" + row.Stem + "» چند شخص با «" + row.MatchedBy + "» یکسان هست؛ یکی را انتخاب کنید."), ForeColor = CheckFormKit.Ink };
                var list = new ListBox { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, ItemHeight = 28, DrawMode = DrawMode.OwnerDrawFixed, BorderStyle = BorderStyle.None };
                foreach (var p in row.Candidates) list.Items.Add(p);
                // Owner drawing right-aligns each person's display text for the right-to-left
                // list.
                list.DrawItem += (s, e) =>
                {
                    if (e.Index < 0) return;
                    e.DrawBackground();
                    var p = (ArchiveBatch.Person)list.Items[e.Index];
                    TextRenderer.DrawText(e.Graphics, p.Display(true), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter);
                };
                // Setting DialogResult closes the modal dialog with OK.
                list.DoubleClick += (s, e) => { if (list.SelectedItem != null) dialog.DialogResult = DialogResult.OK; };
                var ok = new Button { Text = "انتخاب", DialogResult = DialogResult.OK, Width = 110, Height = 36 };
                var cancel = new Button { Text = "انصراف", DialogResult = DialogResult.Cancel, Width = 110, Height = 36 };
                var bottom = new Panel { Dock = DockStyle.Bottom, Height = 52, Padding = new Padding(10, 8, 10, 8) };
                ok.Dock = DockStyle.Right;
                cancel.Dock = DockStyle.Left;
                bottom.Controls.Add(ok);
                bottom.Controls.Add(cancel);
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                // The fill list is added before the top label and the bottom panel, so those two
                // claim their edges first and the list takes the remaining space.
                dialog.Controls.Add(list);
                dialog.Controls.Add(lbl);
                dialog.Controls.Add(bottom);
                // The first candidate is preselected, so Enter or OK returns it straight away.
                list.SelectedIndex = 0;
                if (dialog.ShowDialog(this) != DialogResult.OK || list.SelectedItem == null) return null;
                return (ArchiveBatch.Person)list.SelectedItem;
            }
        }

        private ArchiveBatch.Person SearchPerson()
        {
            using (var frm = new frmSearchCustomer(false))
            {
                // The chosen customer becomes a Person whose Group is the parent customer's name,
                // read by CustomerParentID. Null names become empty and are trimmed.
                if (frm.ShowDialog(this) != DialogResult.OK || frm.TblCustomerInstance == null) return null;
                var c = frm.TblCustomerInstance;
                var parent = Db.Read(db => db.TblCustomers.Where(x => x.CustomerID == c.CustomerParentID).Select(x => x.CustomerName).FirstOrDefault());
                return new ArchiveBatch.Person { Id = c.CustomerID, Name = (c.CustomerName ?? "").Trim(), Code = c.CustomerCod, Group = (parent ?? "").Trim() };
            }
        }

        // ===================== ثبت =====================

        private void DoSave()
        {
            // Commits any pending check box edit before Include is read.
            grid.EndEdit();
            var date = CheckReports.ParseDate(mskDate.Text);
            if (date == null)
            {
                AppMessageBox.Show("تاریخ مدرک درست نیست.", "تاریخ", MessageBoxButtons.OK, MessageBoxIcon.Information);
                mskDate.Focus();
                return;
            }
            var title = cmbTitle.SelectedItem as ArchiveKit.Option;
            if (title == null)
            {
                // With no titles defined at all, the title manager opens; otherwise focus moves to
                // the combo.
                AppMessageBox.Show(titles.Count == 0 ? "هنوز نوع مدرکی تعریف نشده است؛ اول از «عنوان\u200Cها» یک عنوان (مثلاً «کارت ملی») بسازید." : "نوع مدرک را انتخاب کنید.", "نوع مدرک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                if (titles.Count == 0) ManageTitles(); else cmbTitle.Focus();
                return;
            }
            // Duplicates are recomputed just before saving, so rows sharing a person carry the
            // same Existing list; this lets the first row of each group stand for the whole group.
            RefreshDuplicates(true);
            var targets = rows.Where(r => r.Include && r.Person != null).ToList();
            if (targets.Count == 0)
            {
                AppMessageBox.Show(rows.Count == 0 ? "فایلی اضافه نشده است." : "ردیفی برای ثبت علامت نخورده یا شخصش معلوم نیست.", "افزودن گروهی مدرک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // هر شخص یک مدرک است؛ چند ردیف همنام بنِ یک شخص یک مدرک با چند فایل
            var groups = targets.GroupBy(r => r.Person.Id).ToList();
            var dupGroups = groups.Where(g => g.First().Existing != null).ToList();
            bool onlyNew = false;
            if (dupGroups.Count > 0)
            {
                var typeName = title.Text;
                // At most 12 groups are listed. With 15, twelve lines appear followed by "... and
                // 3 more".
                var msg = clsDigits.Convert(dupGroups.Count + " مورد از این مدارک قبلاً بارگذاری شده است؛ برای همان شخص مدرکی از همان نوع هست:\n\n"
                    + string.Join("\n", dupGroups.Take(12).Select(g => "• " + g.First().Person.Display(false) + "  —  " + typeName + "  (مدرک شماره " + g.First().Existing[0].Number + ")"))
                    + (dupGroups.Count > 12 ? "\n... و " + (dupGroups.Count - 12) + " مورد دیگر" : "")
                    + "\n\nمدرک تکراری هم افزوده شود؟");
                // Yes adds everything, No keeps only the non-duplicates and Cancel returns to the
                // form; the third button is the default.
                var ans = AppMessageBox.ShowChoice(this, msg, "مدرک تکراری", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button3, "افزودن همه", "فقط موارد تازه", "بازگشت");
                if (ans == DialogResult.Cancel) return;
                onlyNew = ans == DialogResult.No;
            }

            var docs = new List<ArchiveBatch.NewDocument>();
            var taken = new List<BatchRow>();
            // The title's own Name is preferred to the path text shown in the combo.
            var typeDisplay = titles.Where(t => t.Id == title.Id).Select(t => t.Name).FirstOrDefault() ?? title.Text;
            foreach (var g in groups)
            {
                if (onlyNew && g.First().Existing != null) continue;
                // Each document is named "type - person name", and its description lists the stems
                // of the grouped rows.
                var doc = new ArchiveBatch.NewDocument { Person = g.First().Person, Name = typeDisplay + " - " + g.First().Person.Name, Description = "بارگذاری گروهی؛ تطبیق نام فایل: " + string.Join("، ", g.Select(r => r.Stem)) };
                foreach (var r in g) { doc.Paths.AddRange(r.Paths); taken.Add(r); }
                docs.Add(doc);
            }
            // Reached when "only new" was chosen and every group was a duplicate.
            if (docs.Count == 0)
            {
                Say("همه موارد تکراری بودند و چیزی افزوده نشد.", false);
                return;
            }

            var skipped = new List<string>();
            int created;
            Cursor = Cursors.WaitCursor;
            bool ok;
            try
            {
                // Save runs on the UI thread, so the progress callback calls Refresh to paint the
                // label while the loop is still running.
                ok = ArchiveBatch.Save(docs, title.Id, date.Value, (done, total) =>
                {
                    lblMessage.ForeColor = CheckFormKit.Muted;
                    lblMessage.Text = clsDigits.Convert("در حال ثبت " + done + " از " + total + " ...");
                    lblMessage.Refresh();
                }, skipped, out created);
            }
            finally { Cursor = Cursors.Default; }

            // On failure the list is left as it was, so the user can retry.
            if (!ok)
            {
                Say("ذخیره نشد؛ هیچ مدرکی ثبت نشد.", false);
                return;
            }
            // Only rows that went into a document are removed; unchecked or unmatched rows stay
            // for later.
            foreach (var r in taken) rows.Remove(r);
            RefreshDuplicates(true);
            // Both counts use `created` because each document belongs to exactly one person.
            Say(created + " مدرک برای " + created + " شخص با نوع «" + title.Text + "» بایگانی شد.", true);
            if (skipped.Count > 0)
                AppMessageBox.Show("این فایل\u200Cها ثبت نشدند:\n\n" + string.Join("\n", skipped.Take(20)) + (skipped.Count > 20 ? "\n..." : ""), "افزودن گروهی مدرک", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // F2 saves, F4 picks a person and Insert opens the file dialog, whichever control
                // has focus.
                case Keys.F2: DoSave(); return true;
                case Keys.F4: PickPerson(); return true;
                case Keys.Insert: BrowseFiles(); return true;
                case Keys.Control | Keys.V:
                    // Ctrl+V adds clipboard files unless a text box is focused and the clipboard
                    // also holds text, so normal text paste still works there.
                    if (Clipboard.ContainsFileDropList() && !(ActiveControl is TextBoxBase && Clipboard.ContainsText()))
                    {
                        AddPaths(Clipboard.GetFileDropList().Cast<string>().ToArray());
                        return true;
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Unicode left-to-right embedding and pop-directional-formatting marks keep file names
        /// reading left to right inside the right-to-left grid.
        /// </summary>
        private static readonly string LtrEmbed = "\u202a", LtrEnd = "\u202c";
    }
}
