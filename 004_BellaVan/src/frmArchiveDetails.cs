/*
 * Archives one document record (a number, a date, a title, a name, a description and any number of
 * attached files), and can also load, change or delete an existing record. The mode lives in Tag:
 * "edit" means an existing record is being worked on, and anything else means a new one. A nonzero
 * id passed to the constructor is loaded in OnLoad. Attachments are kept in memory as FileRow
 * objects mirrored one-to-one in the grid. New files carry their bytes read from disk, while saved
 * ones fetch their bytes lazily through DataOf. Removals and note edits are only recorded until
 * DoSave writes the header, the deletions, the note changes and the inserts inside one Db.Save
 * call. The draft methods keep the paths and notes of unsaved files so they can be read from disk
 * again later.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// فرم بایگانی مدرک (با شماره ترتیب و عنوان و چند فایل پیوست)؛ جدید، اصلاح یا حذف.
    /// </summary>
    public class frmArchiveDetails : frmJaltelin, IDraftForm
    {
        /// <summary>
        /// Id given to the constructor. When it is nonzero, a successful save or delete closes the
        /// form with OK instead of resetting it for the next document.
        /// </summary>
        private readonly long openId;
        private DocHeader header;

        private TextBox txtDocumentNumber, txtName, txtDescription;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDate;
        private ComboBox cmbTitle;
        private SettingsCard descriptionCard;
        private DataGridView grdFiles;
        private Panel filesCard;
        private Panel preview;
        private PictureBox picPreview;
        private Label lblPreviewIcon, lblPreviewName, lblPreviewInfo, lblFiles, lblMessage;
        private KitButton btnSave, btnNew, btnDelete, btnAddFile, btnOpenFile, btnSaveFile, btnRemoveFile;
        private Button btnList, btnTitles;

        /// <summary>
        /// Record currently being edited. It is null while a new document is being entered, and
        /// also in edit mode until a number is found. ShowState and DoSave branch on it.
        /// </summary>
        private TblArchiveMain loaded;
        /// <summary>
        /// Attachments in display order. RefreshFiles puts each one into the Tag of its own grid
        /// row, so grid rows and this list always correspond by reference.
        /// </summary>
        private readonly System.Collections.Generic.List<FileRow> files = new System.Collections.Generic.List<FileRow>();
        /// <summary>
        /// Detail ids of saved files the user removed. They are deleted from the database only in
        /// DoSave, and Clear and LoadDocument discard them.
        /// </summary>
        private readonly System.Collections.Generic.List<long> removedIds = new System.Collections.Generic.List<long>();
        /// <summary>
        /// Last title list loaded. DoSave uses its Count to decide whether to send the user to
        /// ManageTitles, and ManageTitles uses it to auto-select a lone title.
        /// </summary>
        private System.Collections.Generic.List<ArchiveKit.TitleNode> titles = new System.Collections.Generic.List<ArchiveKit.TitleNode>();
        /// <summary>
        /// Row the preview currently shows. CurrentCellChanged compares against it so that moving
        /// between cells of the same row does not reload the image.
        /// </summary>
        private FileRow previewRow;
        /// <summary>
        /// Makes the field placement and first load in OnLoad run only once.
        /// </summary>
        private bool placed;
        /// <summary>
        /// Set after a successful save or delete. SaveDraft then reports no draft once the file
        /// list is empty.
        /// </summary>
        private bool saved;

        /// <summary>پارامتری بدون id: مدرک جدید.</summary>
        public frmArchiveDetails() : this(0) { }

        /// <summary>باز کردن فرم؛ اگر id داده شود مدرک همان شماره اصلاح, در غیر این صورت مدرک جدید.</summary>
        public frmArchiveDetails(long archiveMainId)
        {
            openId = archiveMainId;
            // Tag is the mode flag read by EditMode. NewDocument sets it back to null and
            // LoadDocument sets it to "edit".
            if (archiveMainId != 0) Tag = "edit";
            ModernFields = false;
            KeyPreview = true;
            AllowDrop = true;
            Text = "بایگانی مدرک";
            var wa = Screen.PrimaryScreen.WorkingArea;
            // Size is clamped to the primary screen's working area. For example, a 1024×728 area
            // gives a client size of min(1100, 1004) by min(780, 688), that is 1004×688.
            ClientSize = new Size(Math.Min(1100, wa.Width - 20), Math.Min(780, wa.Height - 40));
            MinimumSize = new Size(Math.Min(960, wa.Width - 20), Math.Min(660, wa.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private bool EditMode { get { return string.Equals(Convert.ToString(Tag), "edit", StringComparison.OrdinalIgnoreCase); } }
        internal bool IsNewDocument { get { return !EditMode; } }
        private void BuildLayout()
        {
            var accent = ArchiveKit.Accent;

            // Shows the next number read-only in new mode. In edit mode it is editable, and Enter
            // looks the number up.
            txtDocumentNumber = new TextBox { Name = "txtDocumentNumber", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No, MaxLength = 12 };
            clsDigits.MarkNumberBox(txtDocumentNumber);
            txtDocumentNumber.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // Enter searches only while the box is editable, that is in edit mode. Suppressing
                // the key stops it from being handled again elsewhere.
                if (e.KeyCode == Keys.Return && !txtDocumentNumber.ReadOnly) { e.Handled = e.SuppressKeyPress = true; LoadByNumber(); }
            };

            mskDate = new ObvaVo.Windows.Forms.MaskedTextBox
            {
                Name = "mskDate",
                Masked = ObvaVo.Windows.Forms.Mask.Date,
                Text = "13",
                TextAlign = HorizontalAlignment.Center,
                RightToLeft = RightToLeft.No
            };
            clsDateInput.Mark(mskDate, DateRole.Operation);

            cmbTitle = new ComboBox { Name = "cmbTitle", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            txtName = new TextBox { Name = "txtName", RightToLeft = RightToLeft.Yes, MaxLength = 250 };
            txtDescription = new TextBox { Name = "txtDescription", RightToLeft = RightToLeft.Yes, MaxLength = 4000, Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };
            descriptionCard = CheckFormKit.FieldCard("شرح مدرک", accent);
            descriptionCard.Margin = new Padding(0, 10, 0, 4);

            // Must run before AttachFooter below, because the file buttons passed there are
            // created inside BuildFilesCard.
            BuildFilesCard(accent);

            var body = CheckFormKit.Root(new float[] { 150, 0 });
            body.Controls.Add(descriptionCard, 0, 0);
            body.Controls.Add(filesCard, 0, 1);

            lblMessage = new Label { Font = CheckFormKit.Regular(9.0f), AutoEllipsis = true };
            btnSave = new KitButton("ذخیره", "F2", ArchiveKit.Glyph(0xE74E), true, Color.White); btnSave.Name = "btnSaveJaltelin"; btnSave.Width = 150; btnSave.Click += delegate { DoSave(); };
            btnNew = new KitButton("مدرک تازه", null, ArchiveKit.Glyph(0xE710), false, CheckFormKit.Accent); btnNew.Name = "btnNewJaltelin"; btnNew.Width = 130; btnNew.Click += delegate { NewDocument(); };
            btnDelete = new KitButton("حذف مدرک", null, ArchiveKit.Glyph(0xE74D), false, CheckFormKit.Danger); btnDelete.Name = "btnDeleteJaltelin"; btnDelete.Width = 130; btnDelete.Enabled = false; btnDelete.Click += delegate { DoDelete(); };
            var btnExit = new KitButton("بستن", "Esc", ArchiveKit.Glyph(0xE711), false, CheckFormKit.Danger);
            btnExit.Name = "btnExitJaltelin";
            btnExit.Width = 120;
            btnExit.Click += delegate { Close(); };

            Controls.Add(body);
            var footer = CheckFormKit.Footer(lblMessage, new Button[] { btnSave, btnNew, btnDelete, btnExit });
            Controls.Add(footer);

            header = new DocHeader("بایگانی مدرک", "مدرک تازه", ArchiveKit.Glyph(0xE7B8), accent);
            header.AddDocField("شماره مدرک", txtDocumentNumber);
            header.AddDocField("تاریخ مدرک", mskDate);
            header.AddField("عنوان", cmbTitle, 330);
            header.AddField("نام مدرک", txtName, 0);
            btnList = new Button { Name = "btnArchiveList", Text = "فهرست مدارک (F3)" };
            btnList.Click += delegate { PickFromList(); };
            header.AddTool(btnList, ArchiveKit.Glyph(0xE721));
            btnTitles = new Button { Name = "btnArchiveTitles", Text = "عنوان‌ها" };
            btnTitles.Click += delegate { ManageTitles(); };
            header.AddTool(btnTitles, ArchiveKit.Glyph(0xE8EC));
            Controls.Add(header);
            header.MakeFirstInTabOrder();

            var actions = clsDocActions.AttachFooter(this, footer, btnExit, new Button[] { btnSave, btnNew, btnDelete, btnAddFile, btnOpenFile, btnSaveFile, btnRemoveFile });
            actions.AddTo(header);
            // Extra hint text for three buttons. A null result means no extra description for the
            // others.
            actions.Describe = delegate(Button b)
            {
                if (b == btnNew) return "فرم را برای بایگانی مدرک دیگری خالی می‌کند";
                if (b == btnAddFile) return "انتخاب یک یا چند فایل؛ کشیدن فایل روی فرم هم کار می‌کند";
                if (b == btnRemoveFile) return "فایل انتخاب‌شده با ذخیره مدرک از آن برداشته می‌شود";
                return null;
            };

            // The form accepts only file-list drops, shown as a copy. Dropped paths take the same
            // route as browsed ones through AddFiles, which ignores them while adding is disabled.
            DragEnter += delegate(object s, DragEventArgs e) { e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None; };
            DragDrop += delegate(object s, DragEventArgs e) { AddFiles(e.Data.GetData(DataFormats.FileDrop) as string[]); };
        }

        private void BuildFilesCard(Color accent)
        {
            lblFiles = new Label();
            filesCard = CheckFormKit.Card("فایل‌های پیوست", lblFiles, accent);
            filesCard.Margin = new Padding(0, 4, 0, 8);
            lblFiles.Width = 320;

            btnAddFile = new KitButton("افزودن فایل", "Insert", ArchiveKit.Glyph(0xE723), false, CheckFormKit.Accent); btnAddFile.Name = "btnAddFile"; btnAddFile.Width = 160; btnAddFile.Click += delegate { BrowseFiles(); };
            btnOpenFile = new KitButton("باز کردن", "Enter", ArchiveKit.Glyph(0xE8E5), false, CheckFormKit.Accent); btnOpenFile.Name = "btnOpenFile"; btnOpenFile.Width = 130; btnOpenFile.Click += delegate { OpenSelected(); };
            btnSaveFile = new KitButton("ذخیره در...", null, ArchiveKit.Glyph(0xE896), false, CheckFormKit.Accent); btnSaveFile.Name = "btnSaveFileAs"; btnSaveFile.Width = 120; btnSaveFile.Click += delegate { SaveSelectedAs(); };
            btnRemoveFile = new KitButton("برداشتن فایل", "Delete", ArchiveKit.Glyph(0xE74D), false, CheckFormKit.Danger); btnRemoveFile.Name = "btnRemoveFile"; btnRemoveFile.Width = 160; btnRemoveFile.Click += delegate { RemoveSelected(); };

            var bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 54,
                RightToLeft = RightToLeft.Yes,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Padding = new Padding(12, 8, 12, 0),
                BackColor = Color.White
            };
            foreach (var b in new[] { btnAddFile, btnOpenFile, btnSaveFile, btnRemoveFile })
            {
                b.Margin = new Padding(8, 0, 0, 0);
                bar.Controls.Add(b);
            }
            var hint = new Label { AutoSize = true, Text = "فایل‌ها را می‌توانید روی همین فرم بکشید و رها کنید", Font = CheckFormKit.Regular(8.25f), ForeColor = CheckFormKit.Muted, Margin = new Padding(12, 12, 0, 0) };
            bar.Controls.Add(hint);

            grdFiles = CheckFormKit.Grid();
            grdFiles.Name = "grdFiles";
            // The grid is editable only so that the note column can be typed into; the loop below
            // makes every other column read-only.
            grdFiles.ReadOnly = false;
            grdFiles.EditMode = DataGridViewEditMode.EditOnKeystroke;
            grdFiles.RowTemplate.Height = 36;
            grdFiles.AllowDrop = true;
            // The icon callback returns null for indexes outside the grid. Otherwise it reads the
            // kind from the row's FileRow, so it depends on the Tag set in RefreshFiles.
            ArchiveKit.AddIconColumn(grdFiles, delegate(int row) { return row < 0 || row >= grdFiles.Rows.Count ? null : ArchiveKit.KindOf(RowAt(row).KindCode); });
            var clmName = CheckFormKit.AddColumn(grdFiles, "clmName", "نام فایل", 260);
            clmName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            clmName.MinimumWidth = 160;
            CheckFormKit.AddColumn(grdFiles, "clmKind", "نوع", 90);
            CheckFormKit.AddColumn(grdFiles, "clmSize", "حجم", 100);
            var clmNote = CheckFormKit.AddColumn(grdFiles, "clmNote", "توضیح فایل (قابل نوشتن)", 280);
            clmNote.MaxInputLength = 1000;
            foreach (DataGridViewColumn c in grdFiles.Columns) c.ReadOnly = (c != clmNote);
            clmNote.DefaultCellStyle.BackColor = Color.FromArgb(255, 251, 235);

            // Copies the trimmed note back into the FileRow. DoSave later compares Note with
            // SavedNote to find which saved files need an update.
            grdFiles.CellEndEdit += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && grdFiles.Columns[e.ColumnIndex] == clmNote)
                    RowAt(e.RowIndex).Note = Convert.ToString(grdFiles.Rows[e.RowIndex].Cells[e.ColumnIndex].Value).Trim();
            };
            // Double-clicking the note column is left to start editing. Any other column opens the
            // file.
            grdFiles.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && grdFiles.Columns[e.ColumnIndex] != clmNote) OpenSelected();
            };
            grdFiles.CurrentCellChanged += delegate { if (Selected != previewRow) ShowPreview(); };
            grdFiles.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // While a note is being edited, Delete and Enter belong to the cell editor, not to
                // remove or open.
                if (grdFiles.IsCurrentCellInEditMode) return;
                if (e.KeyCode == Keys.Delete) { e.Handled = true; RemoveSelected(); }
                else if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; OpenSelected(); }
            };
            // The grid has its own AllowDrop, so it needs the same drop handlers as the form;
            // otherwise drops landing on it would not reach AddFiles.
            grdFiles.DragEnter += delegate(object s, DragEventArgs e) { e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None; };
            grdFiles.DragDrop += delegate(object s, DragEventArgs e) { AddFiles(e.Data.GetData(DataFormats.FileDrop) as string[]); };

            BuildPreview();

            // WinForms docks the last-added control first. So the button bar takes the top edge,
            // then the preview takes the left edge, and then the one-pixel divider sits beside it.
            var divider = new Panel { Dock = DockStyle.Left, Width = 1, BackColor = CheckFormKit.Hairline };
            var body = CheckFormKit.CardBody(filesCard);
            body.Controls.Add(grdFiles);
            body.Controls.Add(divider);
            body.Controls.Add(preview);
            body.Controls.Add(bar);
        }

        private void BuildPreview()
        {
            preview = new Panel
            {
                Dock = DockStyle.Left,
                Width = 300,
                BackColor = CheckFormKit.HeaderBack,
                Padding = new Padding(14)
            };
            // The picture and the icon label both fill the same area. ShowPreview makes exactly
            // one of them visible.
            picPreview = new PictureBox
            {
                Dock = DockStyle.Fill,
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = CheckFormKit.HeaderBack,
                Cursor = Cursors.Hand
            };
            picPreview.DoubleClick += delegate { OpenSelected(); };
            lblPreviewIcon = new Label { Dock = DockStyle.Fill, BackColor = Color.Transparent, ImageAlign = ContentAlignment.MiddleCenter };
            lblPreviewIcon.DoubleClick += delegate { OpenSelected(); };
            lblPreviewName = new Label
            {
                Dock = DockStyle.Bottom,
                Height = 44,
                AutoEllipsis = true,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Bold(9.0f),
                ForeColor = CheckFormKit.Ink,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleCenter
            };
            lblPreviewInfo = new Label
            {
                Dock = DockStyle.Bottom,
                Height = 24,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.25f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleCenter
            };
            // The info label is added last, so it docks to the bottom first and sits below the
            // name label.
            preview.Controls.Add(picPreview);
            preview.Controls.Add(lblPreviewIcon);
            preview.Controls.Add(lblPreviewName);
            preview.Controls.Add(lblPreviewInfo);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Layout is forced first so that descriptionCard.Width is the real width. With
                // 16-pixel margins, a card 1000 wide gives a description box 968 wide.
                PerformLayout();
                int p = 16;
                CheckFormKit.PlaceField(descriptionCard, "شرح و توضیح مدرک (اختیاری)", txtDescription, p, descriptionCard.Width - p * 2, 40, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                FieldStyler.SetFrame(txtDescription, new Rectangle(p, 60, descriptionCard.Width - p * 2, 72));
                placed = true;
                // Titles are loaded before the document so that LoadDocument can select the
                // record's title in the combo.
                LoadTitles(0);
                if (openId != 0)
                {
                    // A record that no longer exists comes back as null, and LoadDocument turns
                    // that into a cleared form with a message.
                    LoadDocument(Db.Read(delegate(BellaVanRepositorydbmlDataContext db) { return db.TblArchiveMains.FirstOrDefault(m => m.ArchiveMainID == openId); }));
                }
                else
                {
                    Clear();
                }
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // With a record already loaded the number is known, so focus goes straight to the
            // name.
            if (loaded != null) { txtName.Focus(); return; }
            DocHeader.FocusFirst(this, txtDocumentNumber, mskDate);
        }

        /// <summary>
        /// Rebuilds the combo with one Option per title, using its Id and its Path text. It then
        /// selects the given id, or nothing when the id is 0.
        /// </summary>
        private void LoadTitles(long selectId)
        {
            titles = ArchiveKit.LoadTitles();
            cmbTitle.BeginUpdate();
            cmbTitle.Items.Clear();
            cmbTitle.Items.AddRange(titles.Select(delegate(ArchiveKit.TitleNode t) { return new ArchiveKit.Option { Id = t.Id, Text = t.Path }; }).ToArray());
            cmbTitle.EndUpdate();
            if (selectId != 0) ArchiveKit.Select(cmbTitle, selectId); else cmbTitle.SelectedIndex = -1;
        }

        /// <summary>
        /// Resets the fields without changing mode. New mode gets a fresh number and keeps the
        /// chosen title for the next document. Edit mode clears the number and title and waits for
        /// a number or a pick from the list.
        /// </summary>
        private void Clear()
        {
            loaded = null;
            files.Clear(); removedIds.Clear();
            RefreshFiles();
            txtName.Text = txtDescription.Text = "";
            // The title is captured before the branch, because the edit branch clears the
            // selection.
            var keepTitle = cmbTitle.SelectedItem as ArchiveKit.Option;
            clsDateInput.SetDate(mskDate, clsDateInput.Today);
            if (EditMode)
            {
                txtDocumentNumber.ReadOnly = false;
                txtDocumentNumber.TabStop = true;
                txtDocumentNumber.Text = "";
                header.Title = "اصلاح مدرک";
                header.Subtitle = "شماره مدرک را بنویسید و Enter بزنید، یا از «فهرست مدارک» انتخاب کنید";
                header.Accent = Color.FromArgb(194, 65, 12);
                cmbTitle.SelectedIndex = -1;
            }
            else
            {
                txtDocumentNumber.ReadOnly = true;
                txtDocumentNumber.TabStop = false;
                // This number is only shown on screen. DoSave asks for it again inside the save
                // and moves past it if it is already taken.
                txtDocumentNumber.Text = clsArchive.NextDocumentNumber().ToString();
                header.Title = "بایگانی مدرک";
                header.Subtitle = "مدرک تازه";
                header.Accent = ArchiveKit.Accent;
                if (keepTitle != null) ArchiveKit.Select(cmbTitle, keepTitle.Id);
            }
            ShowState();
        }

        /// <summary>اصلاح: مدرک بر اساس شماره مدرک جستجو می‌شود.</summary>
        private void LoadByNumber()
        {
            long number;
            // Persian digits are mapped to ASCII before parsing, so "۱۲" becomes "12" and then 12.
            // Blank, non-numeric, zero or negative input returns without any message.
            if (!long.TryParse(new string((txtDocumentNumber.Text ?? "").Select(delegate(char c) { return c >= '۰' && c <= '۹' ? (char)('0' + (c - '۰')) : c; }).ToArray()).Trim(), out number) || number <= 0) return;
            var m = Db.Read(delegate(BellaVanRepositorydbmlDataContext db) { return db.TblArchiveMains.FirstOrDefault(x => x.DocumentNumber == number); });
            if (m == null)
            {
                AppMessageBox.Show(clsDigits.Convert("مدرکی با شماره " + number + " پیدا نشد."), "اصلاح مدرک", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                txtDocumentNumber.SelectAll();
                return;
            }
            LoadDocument(m);
            txtName.Focus();
        }

        /// <summary>
        /// A null record clears the form and warns. Otherwise the form switches to edit mode and
        /// the file list is replaced by saved rows without their bytes. Note and SavedNote start
        /// equal so that only later edits count as changes.
        /// </summary>
        private void LoadDocument(TblArchiveMain main)
        {
            if (main == null) { Clear(); Say("این مدرک دیگر در بایگانی نیست.", false); return; }
            Tag = "edit";
            loaded = main;
            files.Clear(); removedIds.Clear();
            foreach (var f in ArchiveKit.LoadFileInfos(main.ArchiveMainID))
                files.Add(new FileRow { DetailId = f.ArchiveDetailsID, FileName = f.FileName, SourceFolder = f.Path, KindCode = f.FileTypeID, Size = f.Size, Note = (f.ArchiveDetialsDescription ?? "").Trim(), SavedNote = (f.ArchiveDetialsDescription ?? "").Trim() });

            txtDocumentNumber.ReadOnly = false;
            txtDocumentNumber.TabStop = true;
            txtDocumentNumber.Text = main.DocumentNumber.ToString();
            if (main.ArchiveDate.HasValue) clsDateInput.SetDate(mskDate, main.ArchiveDate.Value);
            // When the record's title is missing from the combo, the titles are reloaded with that
            // id selected. If it is still absent afterwards, the selection is cleared, so saving
            // will require a title to be picked.
            if (cmbTitle.Items.OfType<ArchiveKit.Option>().All(delegate(ArchiveKit.Option o) { return o.Id != main.ArchiveTitleID; })) LoadTitles(main.ArchiveTitleID);
            ArchiveKit.Select(cmbTitle, main.ArchiveTitleID);
            if (cmbTitle.Items.OfType<ArchiveKit.Option>().All(delegate(ArchiveKit.Option o) { return o.Id != main.ArchiveTitleID; })) cmbTitle.SelectedIndex = -1;
            txtName.Text = main.ArchiveName;
            txtDescription.Text = main.ArchiveDescription;
            header.Title = "اصلاح مدرک";
            var meta = new System.Collections.Generic.List<string> { "شماره " + main.DocumentNumber };
            // Adds the change count, plus the last change date when there is one. For example,
            // CountOfChange 3 yields "3 بار اصلاح" in the subtitle.
            if (main.CountOfChange > 0) meta.Add(main.CountOfChange + " بار اصلاح" + (main.LastUpGradeDate.HasValue ? "، آخرین " + clsDateInput.ToText(main.LastUpGradeDate.Value) : ""));
            header.Subtitle = string.Join("   •   ", meta.ToArray());
            header.Accent = Color.FromArgb(194, 65, 12);
            RefreshFiles();
            ShowState();
        }

        /// <summary>
        /// Delete needs a loaded record. Save and add-file are always on in new mode, but in edit
        /// mode only after a record is loaded. Because BrowseFiles and AddFiles check
        /// btnAddFile.Enabled, this also blocks drops and pastes while edit mode has nothing
        /// loaded.
        /// </summary>
        private void ShowState()
        {
            btnDelete.Enabled = loaded != null;
            btnSave.Enabled = !EditMode || loaded != null;
            btnAddFile.Enabled = btnSave.Enabled;
            btnSave.Text = loaded == null ? "ذخیره" : "ذخیره اصلاحات";
            btnSave.Invalidate();
            Text = loaded == null ? (EditMode ? "اصلاح مدرک" : "بایگانی مدرک") : "اصلاح مدرک «" + (loaded.ArchiveName ?? "").Trim() + "»";
        }

        /// <summary>
        /// Valid only for rows created by RefreshFiles, whose Tag holds a FileRow.
        /// </summary>
        private FileRow RowAt(int index) { return (FileRow)grdFiles.Rows[index].Tag; }

        private FileRow Selected { get { return grdFiles.CurrentRow == null ? null : grdFiles.CurrentRow.Tag as FileRow; } }

        private void RefreshFiles()
        {
            var keep = Selected;
            grdFiles.Rows.Clear();
            foreach (var f in files)
            {
                int i = grdFiles.Rows.Add(null, f.FileName, ArchiveKit.KindOf(f.KindCode).Name, ArchiveKit.SizeText(f.Size), f.Note);
                grdFiles.Rows[i].Tag = f;
                if (f.DetailId == 0) grdFiles.Rows[i].Cells["clmName"].Style.ForeColor = CheckFormKit.Success;
            }
            if (keep != null)
                foreach (DataGridViewRow row in grdFiles.Rows)
                    if (row.Tag == keep) grdFiles.CurrentCell = row.Cells["clmName"];
            long total = files.Sum(delegate(FileRow f) { return f.Size; });
            int fresh = files.Count(delegate(FileRow f) { return f.DetailId == 0; });
            string text = files.Count == 0 ? "فایلی پیوست نشده" : (files.Count.ToString("#,0") + " فایل" + "   •   " + ArchiveKit.SizeText(total));
            if (fresh > 0) text += "   •   " + fresh.ToString("#,0") + " فایل تازه";
            if (removedIds.Count > 0) text += "   •   " + removedIds.Count.ToString("#,0") + " فایل برداشته می‌شود";
            lblFiles.Text = clsDigits.Convert(text);
            bool any = files.Count > 0;
            btnOpenFile.Enabled = btnSaveFile.Enabled = btnRemoveFile.Enabled = any;
            ShowPreview();
        }

        /// <summary>پیش نمایش فایل انتخاب شده: تصویر را نشان می دهد و برای سایر فایل ها نماد نوع و مشخصات را.</summary>
        private void ShowPreview()
        {
            var row = Selected;
            previewRow = row;
            // The previous image is detached and disposed before a new one is built, so bitmaps do
            // not pile up as the selection moves.
            var old = picPreview.Image;
            picPreview.Image = null;
            if (old != null) old.Dispose();
            if (row == null)
            {
                picPreview.Visible = false;
                lblPreviewIcon.Visible = true;
                lblPreviewIcon.Image = ButtonStyler.RenderIcon(ArchiveKit.Glyph(0xE723), CheckFormKit.Hairline, 56);
                lblPreviewName.Text = files.Count == 0 ? "فایلی پیوست نشده" : "";
                lblPreviewInfo.Text = files.Count == 0 ? "«افزودن فایل» یا کشیدن فایل روی فرم" : "";
                return;
            }
            var kind = ArchiveKit.KindOf(row.KindCode);
            lblPreviewName.Text = row.FileName;
            lblPreviewInfo.Text = clsDigits.Convert(kind.Name + "   •   " + ArchiveKit.SizeText(row.Size));
            Image thumb = null;
            // Only picture kinds up to 25 MB (26,214,400 bytes) are decoded. Everything else shows
            // the kind icon.
            if (ArchiveKit.IsPicture(row.KindCode) && row.Size <= 25 * 1024 * 1024)
            {
                // For saved rows this may read the bytes from the database, and they are then
                // cached on the row.
                byte[] data = DataOf(row);
                if (data != null)
                {
                    try
                    {
                        // The image is redrawn into a new Bitmap so it stays usable after the
                        // stream and the decoded image are disposed. A decode failure falls back
                        // to the icon.
                        using (var ms = new MemoryStream(data))
                        using (var img = Image.FromStream(ms)) thumb = new Bitmap(img);
                    }
                    catch (Exception) { thumb = null; }
                }
            }
            picPreview.Visible = thumb != null;
            lblPreviewIcon.Visible = thumb == null;
            if (thumb != null) picPreview.Image = thumb;
            else lblPreviewIcon.Image = ArchiveKit.Icon(kind, 64);
        }

        /// <summary>
        /// Loads the bytes of a saved row only once and keeps them in Data. New rows already have
        /// Data from ReadFile.
        /// </summary>
        private static byte[] DataOf(FileRow f)
        {
            if (f.Data == null && f.DetailId != 0) f.Data = ArchiveKit.LoadFileData(f.DetailId);
            return f.Data;
        }

        private void BrowseFiles()
        {
            // The Insert key reaches this directly, so the enabled state is checked here as well.
            if (!btnAddFile.Enabled) return;
            using (var dlg = new OpenFileDialog())
            {
                dlg.Filter = ArchiveKit.OpenFilter();
                dlg.Multiselect = true;
                dlg.Title = "انتخاب فایل‌های مدرک";
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                AddFiles(dlg.FileNames);
            }
        }

        private void AddFiles(string[] paths)
        {
            if (paths == null || paths.Length == 0 || !btnAddFile.Enabled) return;
            var skipped = new System.Collections.Generic.List<string>();
            FileRow last = null;
            foreach (var path in paths)
            {
                // Folders are listed as skipped with a reason instead of being read.
                if (Directory.Exists(path)) { skipped.Add(Path.GetFileName(path) + " (پوشه است)"); continue; }
                var row = ReadFile(path, skipped);
                if (row == null) continue;
                // A file is silently ignored when an unsaved row already has the same name
                // (compared case-insensitively) and the same size. Saved rows are not compared.
                if (files.Any(delegate(FileRow f) { return f.DetailId == 0 && string.Equals(f.FileName, row.FileName, StringComparison.OrdinalIgnoreCase) && f.Size == row.Size; })) continue;
                files.Add(row);
                last = row;
            }
            // An empty name is filled from the first unsaved file in the list, without its
            // extension. For example, "Contract.pdf" gives "Contract".
            if (last != null && txtName.Text.Trim().Length == 0)
                txtName.Text = Path.GetFileNameWithoutExtension(files.First(delegate(FileRow f) { return f.DetailId == 0; }).FileName);
            RefreshFiles();
            // Selects the last file added so the preview shows it.
            if (last != null)
                foreach (DataGridViewRow row in grdFiles.Rows)
                    if (row.Tag == last) grdFiles.CurrentCell = row.Cells["clmName"];
            // Skipped files are reported in one message box. If nothing was skipped, success is
            // noted in the footer instead.
            if (skipped.Count > 0)
                AppMessageBox.Show("این فایل‌ها اضافه نشدند:\n\n" + string.Join("\n", skipped.ToArray()), "افزودن فایل", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            else if (last != null)
                Say("فایل اضافه شد؛ با ذخیره مدرک در بایگانی ثبت می‌شود.", true);
        }

        /// <summary>
        /// Reads the whole file into memory and rejects anything over 100 MB (104,857,600 bytes).
        /// The share flags allow reading a file another program holds open for writing or deleting.
        /// Any exception is logged and its message is added to the skipped list, and the method
        /// returns null. The kind code is chosen from the file name.
        /// </summary>
        private static FileRow ReadFile(string path, System.Collections.Generic.List<string> skipped)
        {
            string name = Path.GetFileName(path);
            try
            {
                FileInfo info = new FileInfo(path);
                if (!info.Exists) { skipped.Add(name + " (پیدا نشد)"); return null; }
                if (info.Length > 100L * 1024 * 1024) { skipped.Add(name + " (" + ArchiveKit.SizeText(info.Length) + "؛ بیشتر از " + ArchiveKit.SizeText(100L * 1024 * 1024) + ")"); return null; }
                byte[] data;
                using (FileStream s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    data = ms.ToArray();
                }
                return new FileRow { FileName = name, SourceFolder = Path.GetDirectoryName(path) ?? "", KindCode = ArchiveKit.KindOfFile(name).Code, Size = data.Length, Data = data, Note = "", SavedNote = "" };
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن فایل برای بایگانی");
                skipped.Add(name + " (" + ex.Message + ")");
                return null;
            }
        }

        /// <summary>
        /// Both actions get the bytes through DataOf, so saved files are fetched from the database
        /// on first use.
        /// </summary>
        private void OpenSelected() { var f = Selected; if (f != null) ArchiveKit.OpenFile(f.FileName, DataOf(f)); }
        private void SaveSelectedAs() { var f = Selected; if (f != null) ArchiveKit.SaveFileAs(this, f.FileName, DataOf(f)); }

        private void RemoveSelected()
        {
            var f = Selected;
            if (f == null) return;
            // A saved file is removed only after confirmation, with No as the default, and its id
            // is queued for deletion. An unsaved file is dropped without asking, since it was
            // never stored.
            if (f.DetailId != 0)
            {
                if (AppMessageBox.Show("فایل «" + string.Format("{0}", f.FileName) + "» از این مدرک برداشته شود؟\nبا ذخیره مدرک از بایگانی برداشته می‌شود.", "برداشتن فایل", MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                removedIds.Add(f.DetailId);
            }
            int at = files.IndexOf(f);
            files.Remove(f);
            RefreshFiles();
            // Keeps the selection at the same position. For example, removing index 2 of 3 rows
            // leaves 2 rows, and min(2, 1) selects index 1.
            if (grdFiles.Rows.Count > 0) grdFiles.CurrentCell = grdFiles.Rows[Math.Min(at, grdFiles.Rows.Count - 1)].Cells["clmName"];
        }

        private void Say(string text, bool good)
        {
            lblMessage.ForeColor = good ? CheckFormKit.Success : CheckFormKit.Danger;
            lblMessage.Text = clsDigits.Convert(text);
        }

        private void NewDocument()
        {
            // A null Tag means new mode, so Clear issues a fresh number.
            Tag = null;
            Clear();
            DocHeader.FocusFirst(this, txtDocumentNumber, mskDate);
        }

        private void DoSave()
        {
            if (!btnSave.Enabled) return;
            // Commits a note still being typed, so that its CellEndEdit updates the FileRow before
            // the changes are collected.
            grdFiles.EndEdit();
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
                // With no titles defined at all, the user is sent to title management instead of
                // the combo.
                AppMessageBox.Show(titles.Count == 0 ? "هنوز عنوانی تعریف نشده است؛ اول از «عنوان‌ها» یک عنوان (مثلاً «قراردادها») بسازید." : "عنوان مدرک را انتخاب کنید.", "عنوان", MessageBoxButtons.OK, MessageBoxIcon.Information);
                if (titles.Count == 0) ManageTitles(); else cmbTitle.Focus();
                return;
            }
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                AppMessageBox.Show("نام مدرک را بنویسید.", "نام مدرک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtName.Focus();
                return;
            }
            // Saving with no attachments needs an explicit Yes, and the default is No.
            if (files.Count == 0 && AppMessageBox.Show("فایلی به این مدرک پیوست نشده است. بدون فایل ذخیره شود؟", "فایل‌های پیوست", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            // Captured outside the delegate so the save and the messages afterwards agree on
            // whether this was an edit.
            long editId = loaded == null ? 0 : loaded.ArchiveMainID;
            string description = txtDescription.Text.Trim();

            long number = 0;
            Cursor = Cursors.WaitCursor;
            bool ok;
            try
            {
                ok = Db.Save(delegate
                {
                    BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                    TblArchiveMain m;
                    if (editId == 0)
                    {
                        number = clsArchive.NextDocumentNumber();
                        // If the suggested number is already used, the highest number plus one is
                        // taken instead. For example, a suggestion of 15 that already exists, with
                        // a maximum of 20, gives 21.
                        if (db.TblArchiveMains.Any(x => x.DocumentNumber == number)) number = (db.TblArchiveMains.Max(x => (long?)x.DocumentNumber) ?? 0) + 1;
                        m = new TblArchiveMain { DocumentNumber = number, CustomerID = 0, CountOfChange = 0 };
                    }
                    else
                    {
                        m = db.TblArchiveMains.First(x => x.ArchiveMainID == editId);
                        number = m.DocumentNumber;
                        // Every save of an existing record increments its change count and stamps
                        // the change time.
                        m.CountOfChange = m.CountOfChange + 1;
                        m.LastUpGradeDate = DateTime.Now;
                    }
                    m.ArchiveTitleID = title.Id;
                    m.ArchiveName = name;
                    m.ArchiveDescription = description;
                    m.ArchiveDate = date.Value;
                    if (editId == 0) db.TblArchiveMains.InsertOnSubmit(m);
                    // The first submit assigns ArchiveMainID to a new record, and the detail rows
                    // below need it.
                    db.SubmitChanges();
                    long id = m.ArchiveMainID;

                    // Deletions are limited to detail rows of this record whose ids are in
                    // removedIds.
                    if (removedIds.Count > 0)
                        foreach (var old in db.TblArchiveDetails.Where(d => d.ArchiveMainID == id && removedIds.Contains(d.ArchiveDetailsID)).ToList())
                            db.TblArchiveDetails.DeleteOnSubmit(old);
                    // Only saved files whose note differs from the stored one are updated.
                    var changedNotes = files.Where(delegate(FileRow f) { return f.DetailId != 0 && f.Note != f.SavedNote; }).ToList();
                    if (changedNotes.Count > 0)
                    {
                        var ids = changedNotes.Select(delegate(FileRow f) { return f.DetailId; }).ToList();
                        foreach (var old in db.TblArchiveDetails.Where(d => d.ArchiveMainID == id && ids.Contains(d.ArchiveDetailsID)).ToList())
                            old.ArchiveDetialsDescription = changedNotes.First(delegate(FileRow f) { return f.DetailId == old.ArchiveDetailsID; }).Note;
                    }
                    // New files are inserted with their name cut to 150 characters and their
                    // lower-cased extension cut to 10. The second submit writes the deletions, the
                    // note changes and the inserts.
                    foreach (var f in files.Where(delegate(FileRow x) { return x.DetailId == 0; }))
                        db.TblArchiveDetails.InsertOnSubmit(new TblArchiveDetail
                        {
                            ArchiveMainID = id,
                            FileName = Fit(f.FileName, 150),
                            Path = f.SourceFolder ?? "",
                            FileTypeID = f.KindCode,
                            ArchiveFileExtension = Fit((Path.GetExtension(f.FileName) ?? "").ToLowerInvariant(), 10),
                            ArchiveFile = new System.Data.Linq.Binary(f.Data),
                            ArchiveDetialsDescription = f.Note
                        });
                    db.SubmitChanges();
                });
            }
            finally { Cursor = Cursors.Default; }
            // A failed save leaves every field and file in place so the user can try again.
            if (!ok) { Say("ذخیره نشد.", false); return; }
            Db.ResetShared();
            saved = true;
            if (openId != 0)
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            bool edited = editId != 0;
            // After an edit the form stays in edit mode and waits for the next number. After a new
            // document it resets with a fresh number. The message uses the number fixed inside the
            // save.
            if (edited) Clear(); else NewDocument();
            Say(edited ? "مدرک شماره " + number + " اصلاح شد." : "مدرک «" + name + "» با شماره " + number + " بایگانی شد.", true);
            if (edited) txtDocumentNumber.Focus();
        }

        /// <summary>
        /// Shortens text to max while keeping the extension. With max 10, "report-final.pdf" keeps
        /// its first 6 characters and becomes "report.pdf". An extension as long as max or longer
        /// is simply cut.
        /// </summary>
        private static string Fit(string text, int max)
        {
            text = text ?? "";
            if (text.Length <= max) return text;
            string ext = Path.GetExtension(text) ?? "";
            if (ext.Length >= max) return text.Substring(0, max);
            return text.Substring(0, max - ext.Length) + ext;
        }

        private void DoDelete()
        {
            if (loaded == null || !btnDelete.Enabled) return;
            string name = (loaded.ArchiveName ?? "").Trim();
            // The form changes only when DeleteDocument returns true.
            if (!ArchiveKit.DeleteDocument(loaded.ArchiveMainID, loaded.DocumentNumber, name)) return;
            saved = true;
            if (openId != 0) { DialogResult = DialogResult.OK; Close(); return; }
            Clear();
            Say("مدرک «" + name + "» حذف شد.", true);
            DocHeader.FocusFirst(this, txtDocumentNumber, mskDate);
        }

        /// <summary>فهرست مدارک با انتخاب از نوار ابزار؛ مدرک انتخاب شده باز می شود.</summary>
        private void PickFromList()
        {
            long id;
            using (frmArchiveList picker = frmArchiveList.ForPicking())
            {
                if (picker.ShowDialog(this) != DialogResult.OK) return;
                id = picker.PickedId;
            }
            // An id of 0 means nothing was picked.
            if (id == 0) return;
            LoadDocument(Db.Read(delegate(BellaVanRepositorydbmlDataContext db) { return db.TblArchiveMains.FirstOrDefault(m => m.ArchiveMainID == id); }));
            txtName.Focus();
        }

        /// <summary>
        /// After title management closes, titles are reloaded with the previous choice kept. If
        /// nothing was chosen and exactly one title exists, that title is selected.
        /// </summary>
        private void ManageTitles()
        {
            var was = cmbTitle.SelectedItem as ArchiveKit.Option;
            using (frmArchive form = new frmArchive()) form.ShowDialog(this);
            LoadTitles(was == null ? 0 : was.Id);
            if (was == null && titles.Count == 1) cmbTitle.SelectedIndex = 0;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F2: DoSave(); return true;
                case Keys.F3: PickFromList(); return true;
                case Keys.Insert: BrowseFiles(); return true;
                case Keys.V | Keys.Control:
                    // Ctrl+V adds copied files. When a text box is focused and the clipboard also
                    // holds text, the key falls through so that normal text paste works.
                    if (Clipboard.ContainsFileDropList() && !(ActiveControl is TextBoxBase && Clipboard.ContainsText()))
                    {
                        AddFiles(Clipboard.GetFileDropList().Cast<string>().ToArray());
                        return true;
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Disposes the last preview image, which ShowPreview would otherwise have replaced.
            if (picPreview.Image != null) picPreview.Image.Dispose();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// مسیر و توضیح فایل های تازه (هنوز ذخیره نشده) را به صورت پیش نویس نگه می دارد.
        /// </summary>
        string IDraftForm.SaveDraft()
        {
            // Keeps only the full paths and notes of unsaved files, not their bytes or the other
            // fields. It returns null when no unsaved file exists.
            if (saved && files.Count == 0) return null;
            var doc = new System.Xml.Linq.XElement("archive");
            foreach (var f in files.Where(delegate(FileRow x) { return x.DetailId == 0; }))
            {
                doc.Add(new System.Xml.Linq.XElement("f",
                    new System.Xml.Linq.XAttribute("path", DraftValue.Safe(Path.Combine(f.SourceFolder ?? "", f.FileName ?? ""))),
                    new System.Xml.Linq.XAttribute("note", DraftValue.Safe(f.Note ?? ""))));
            }
            return doc.HasElements ? doc.ToString(System.Xml.Linq.SaveOptions.DisableFormatting) : null;
        }

        /// <summary>
        /// Each path is read from disk again through ReadFile. Any that can no longer be read are
        /// named in the footer, and the per-file reasons are dropped.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            var doc = System.Xml.Linq.XElement.Parse(state);
            var missing = new System.Collections.Generic.List<string>();
            foreach (var node in doc.Elements("f"))
            {
                var skipped = new System.Collections.Generic.List<string>();
                var row = ReadFile((string)node.Attribute("path"), skipped);
                if (row == null) { missing.Add(Path.GetFileName((string)node.Attribute("path"))); continue; }
                row.Note = (string)node.Attribute("note") ?? "";
                files.Add(row);
            }
            RefreshFiles();
            if (missing.Count > 0)
                Say("این فایل‌ها دیگر در جای قبلی‌شان نیستند و برنگشتند: " + string.Join("، ", missing.ToArray()), false);
        }

        /// <summary>
        /// Joins the name, the title text and the number of unsaved files, leaving out whichever is
        /// empty.
        /// </summary>
        internal string DraftSummary()
        {
            var parts = new System.Collections.Generic.List<string>();
            if (txtName.Text.Trim().Length > 0) parts.Add(txtName.Text.Trim());
            var title = cmbTitle.SelectedItem as ArchiveKit.Option;
            if (title != null) parts.Add(title.Text);
            int fresh = files.Count(delegate(FileRow f) { return f.DetailId == 0; });
            if (fresh > 0) parts.Add(fresh + " فایل");
            return string.Join("، ", parts.ToArray());
        }

        /// <summary>
        /// One attachment. DetailId 0 means it is not yet stored. SavedNote is the stored note,
        /// used to detect edits. Data may be null for stored rows until DataOf loads it.
        /// </summary>
        private sealed class FileRow
        {
            public long DetailId;
            public string FileName;
            public string SourceFolder;
            public int KindCode;
            public long Size;
            public byte[] Data;
            public string Note;
            public string SavedNote;
        }
    }
}
