/*
 * Keeps a tree of archive titles: a set of summary tiles, an editor card that creates or edits one
 * title, and a tree card that lists all titles and can be filtered by search. On first load the
 * editor fields are positioned, ArchiveKit.LoadTitles fills the cached list, and the editor opens
 * in new-title mode. Picking a tree node calls Activate, which copies that title into the editor
 * and makes it current. Save and delete write through Db.Save, then Reload refreshes the tiles and
 * tree, and StartNew resets the editor. The filling flag blocks tree selection events while the
 * code itself rebuilds or clears the tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan
{
    public class frmArchive : frmJaltelin
    {
        /// <summary>
        /// Vertical step between editor rows in PlaceEditor, so the fields start at 48, 112, 176
        /// and 240 pixels from the card top.
        /// </summary>
        private const int RowHeight = 64;

        private SettingsCard editorCard;
        private TreeView tree;
        private TextBox txtSearch;
        private TextBox txtTitle, txtDescription;
        private ComboBox cmbParent, cmbImportance;
        private Panel searchBar;
        private Label lblCount, lblMessage;
        private Label lblInfo;
        private Label lblTile1, lblTile1Note, lblTile2, lblTile2Note, lblTile3, lblTile3Note;
        private KitButton btnSave, btnNew, btnChild, btnDelete;

        /// <summary>
        /// Flat list of every title from the last Reload. FillTree, FillParents and the duplicate
        /// check in DoSave all read it, so it is reloaded after each database change.
        /// </summary>
        private List<ArchiveKit.TitleNode> titles = new List<ArchiveKit.TitleNode>();
        private ArchiveKit.TitleNode current;                   // nil = حالت «تازه»

        /// <summary>
        /// Set on the first OnLoad so that placement, the importance items and the first load run
        /// only once, even if OnLoad is raised again.
        /// </summary>
        private bool placed;
        /// <summary>
        /// True while code rebuilds the tree or changes its selection, so AfterSelect does not
        /// treat those changes as the user picking a title.
        /// </summary>
        private bool filling;

        public frmArchive()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "عنوان‌ها و گروه‌بندی مدارک";

            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            // Aims for 1080×720 but is capped to the working area less a margin; a 1024×768 work
            // area gives a client size of 1004×720.
            ClientSize = new Size(Math.Min(1080, work.Width - 20), Math.Min(720, work.Height - 40));
            MinimumSize = new Size(Math.Min(940, work.Width - 20), Math.Min(640, work.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            Color accent = ArchiveKit.Accent;

            TableLayoutPanel tiles = new TableLayoutPanel();
            tiles.Dock = DockStyle.Fill;
            tiles.RightToLeft = RightToLeft.Yes;
            tiles.ColumnCount = 3;
            tiles.RowCount = 1;
            tiles.Margin = new Padding(0, 10, 0, 4);
            // Three equal columns of about 33.3 percent each hold the summary tiles whose labels
            // Reload fills.
            for (int i = 0; i < 3; i++)
                tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 3f));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            // Tile hands back its value label and its note label through out parameters; Reload
            // later writes the counts into them.
            tiles.Controls.Add(frmBankCashSummary.Tile("عنوان‌ها", accent, out lblTile1, out lblTile1Note), 0, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("مدارک بایگانی‌شده", CheckFormKit.Accent, out lblTile2, out lblTile2Note), 1, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("عنوان‌های بدون مدرک", CheckFormKit.Muted, out lblTile3, out lblTile3Note), 2, 0);

            editorCard = CheckFormKit.FieldCard("عنوان تازه", accent);
            editorCard.Dock = DockStyle.Fill;
            editorCard.Margin = new Padding(0, 4, 8, 8);
            txtTitle = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 250 };
            cmbParent = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbImportance = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            txtDescription = new TextBox
            {
                RightToLeft = RightToLeft.Yes,
                MaxLength = 2000,
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                AcceptsReturn = true
            };
            lblInfo = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.75f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopLeft
            };

            lblCount = new Label();
            // lblCount is placed in the tree card's header and shows the total or filtered title
            // count that FillTree writes.
            Panel treeCard = CheckFormKit.Card("درخت عنوان‌ها", lblCount, accent);
            treeCard.Margin = new Padding(8, 4, 0, 8);
            lblCount.Width = 160;
            tree = ArchiveKit.NewTree();
            // Ignored while filling is set, so FillTree and StartNew can move the selection
            // without reloading the editor over the user's input.
            tree.AfterSelect += (s, e) => { if (!filling && e.Node != null) Activate(e.Node.Tag as ArchiveKit.TitleNode); };
            tree.KeyDown += (s, e) =>
            {
                // Enter on the tree moves focus to the title box of the node just activated, so it
                // can be edited from the keyboard.
                if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; txtTitle.Focus(); }
            };
            txtSearch = new TextBox();
            // Every keystroke rebuilds the tree with the current filter; FillTree also restores
            // the selection of the current title.
            txtSearch.TextChanged += delegate { FillTree(); };
            searchBar = ArchiveKit.SearchBar(txtSearch);
            Panel body = CheckFormKit.CardBody(treeCard);
            body.Controls.Add(tree);
            body.Controls.Add(searchBar);

            TableLayoutPanel workArea = new TableLayoutPanel();
            workArea.Dock = DockStyle.Fill;
            workArea.RightToLeft = RightToLeft.Yes;
            workArea.ColumnCount = 2;
            workArea.RowCount = 1;
            // The editor column is fixed at 440 pixels and the tree column takes all remaining
            // width.
            workArea.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 440));
            workArea.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            workArea.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            workArea.Controls.Add(editorCard, 0, 0);
            workArea.Controls.Add(treeCard, 1, 0);

            // The first row of the root table holds the tiles and the second holds the editor and
            // tree area.
            TableLayoutPanel root = CheckFormKit.Root(new[] { 108f, 0f });
            root.Controls.Add(tiles, 0, 0);
            root.Controls.Add(workArea, 0, 1);

            lblMessage = new Label
            {
                Font = CheckFormKit.Regular(9f),
                AutoEllipsis = true
            };

            // Save is the primary button; ShowEditorState switches its caption between new-title
            // and edit modes.
            btnSave = new KitButton("ذخیره", "F2", ArchiveKit.Glyph(59214), true, Color.White)
            {
                Name = "btnSaveJaltelin",
                Width = 150
            };
            btnSave.Click += delegate { DoSave(); };
            btnNew = new KitButton("عنوان تازه", null, ArchiveKit.Glyph(59152), false, CheckFormKit.Accent)
            {
                Name = "btnNewJaltelin",
                Width = 130
            };
            btnNew.Click += delegate { StartNew(0, true); };
            // Child and delete start disabled because no title is current until one is picked;
            // ShowEditorState turns them on and off.
            btnChild = new KitButton("زیرعنوان تازه", null, ArchiveKit.Glyph(59575), false, ArchiveKit.Accent)
            {
                Name = "btnNewChild",
                Width = 150,
                Enabled = false
            };
            // Opens new-title mode with the selected title already chosen as parent, so the new
            // title is saved beneath it.
            btnChild.Click += delegate { if (current != null) StartNew(current.Id, true); };
            btnDelete = new KitButton("حذف", null, ArchiveKit.Glyph(59213), false, CheckFormKit.Danger)
            {
                Name = "btnDeleteJaltelin",
                Width = 110,
                Enabled = false
            };
            btnDelete.Click += delegate { DoDelete(); };
            KitButton btnExit = new KitButton("بستن", "Esc", ArchiveKit.Glyph(59153), false, CheckFormKit.Danger)
            {
                Name = "btnExitJaltelin",
                Width = 120
            };
            btnExit.Click += delegate { Close(); };

            string bannerGlyph = ArchiveKit.Glyph(59628);
            Panel banner = CheckFormKit.Banner(
                Text,
                "عنوان‌ها مثل پوشه‌اند و زیرعنوان می‌گیرند؛ هر مدرک در یک عنوان بایگانی می‌شود" +
                "   •   انتخاب از درخت: اصلاح" +
                "   •   F2 ذخیره   •   F3 جستجو",
                bannerGlyph, accent);

            Controls.Add(root);
            Panel footer = CheckFormKit.Footer(lblMessage, new Button[] { btnSave, btnNew, btnChild, btnDelete, btnExit });
            Controls.Add(footer);
            Controls.Add(banner);

            // The exit button is passed apart from the action buttons. The callbacks below are
            // delegates that run when they are read, so the subtitle and the child-button text
            // follow whatever title is current at that moment.
            clsDocActions actions = clsDocActions.AttachFooter(
                this, footer, btnExit, new Button[] { btnSave, btnNew, btnChild, btnDelete });
            actions.Glyph = bannerGlyph;
            actions.Accent = accent;
            actions.Title = () => Text;
            actions.Subtitle = () => current == null ? "عنوان تازه" : "اصلاح " + current.Name;
            actions.Describe = b =>
            {
                // Only the child and new buttons get a custom description; null is returned for
                // the others.
                if (b == btnChild) return "عنوان تازه زیر «" + (current == null ? "" : current.Name) + "»";
                if (b == btnNew) return "کادر را برای تعریف عنوان تازه خالی می‌کند";
                return null;
            };
            CheckFormKit.AddBannerActions(banner, actions);
        }

        /// <summary>
        /// Positions the editor fields in absolute pixels inside editorCard, so it needs the card's
        /// final width; OnLoad calls PerformLayout before it for that reason.
        /// </summary>
        private void PlaceEditor()
        {
            const int pad = 16;
            int contentWidth = editorCard.Width - pad * 2;
            const int top = 48;
            const AnchorStyles grow = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // For example, a 432-pixel card, which is the 440 column less its 8-pixel margin,
            // gives contentWidth 400 and half 195.
            int half = (contentWidth - 10) / 2;

            CheckFormKit.PlaceField(editorCard, "عنوان", txtTitle, pad, contentWidth, top, grow);
            CheckFormKit.PlaceField(editorCard, "زیرمجموعه\u200Cی", cmbParent, pad, contentWidth, top + RowHeight, grow);
            // Placed at pad + contentWidth - half and anchored top-right, the importance box keeps
            // its width and stays at the right edge as the card widens.
            CheckFormKit.PlaceField(editorCard, "اهمیت", cmbImportance, pad + contentWidth - half, half,
                top + RowHeight * 2, AnchorStyles.Top | AnchorStyles.Right);

            int descLabelTop = top + RowHeight * 3;
            CheckFormKit.PlaceField(editorCard, "توضیحات", txtDescription, pad, contentWidth, descLabelTop, grow);
            const int descHeight = 110;
            // The description box gets an explicit frame that is 110 pixels tall and starts 20
            // pixels below its label's top.
            FieldStyler.SetFrame(txtDescription, new Rectangle(pad, descLabelTop + 20, contentWidth, descHeight));

            lblInfo.Parent = editorCard;
            // The info label sits 12 pixels under the description box: 240 + 20 + 110 + 12 = 382
            // pixels from the card top, and it is 60 pixels tall.
            lblInfo.SetBounds(pad, descLabelTop + 20 + descHeight + 12, contentWidth, 60);
            lblInfo.Anchor = grow;
        }

        /// <summary>
        /// The order matters. Layout runs first so widths are real. The importance items must exist
        /// before StartNew falls back to index 0. Reload must come before StartNew so that
        /// FillParents has titles to offer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                PerformLayout();
                ArchiveKit.PlaceSearch(searchBar);
                PlaceEditor();
                cmbImportance.Items.AddRange(ArchiveKit.Importances().ToArray());
                placed = true;
                Reload();
                StartNew(0, false);
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus is set after the form is shown, because the control cannot take it before
            // that.
            txtTitle.Focus();
        }

        // ---------------------------------------------------------------
        // داده
        // ---------------------------------------------------------------
        private void Reload()
        {
            // documents adds up each title's direct documents, roots counts titles at depth zero,
            // and empty counts titles whose total, including descendants, is zero.
            titles = ArchiveKit.LoadTitles();
            int documents = titles.Sum(t => t.Documents);
            int roots = titles.Count(t => t.Depth == 0);
            int empty = titles.Count(t => t.TotalDocuments == 0);

            lblTile1.Text = clsDigits.Convert(titles.Count.ToString("#,0"));
            lblTile1Note.Text = clsDigits.Convert(roots.ToString("#,0") + " عنوان در سطح اول");
            lblTile2.Text = clsDigits.Convert(documents.ToString("#,0"));
            lblTile2Note.Text = clsDigits.Convert(titles.Count(t => t.Documents > 0).ToString("#,0") + " عنوان مدرک دارند");
            lblTile3.Text = clsDigits.Convert(empty.ToString("#,0"));
            // The note under the third tile changes wording when no title is empty.
            lblTile3Note.Text = empty == 0 ? "همه عنوان‌ها مدرک دارند" : "خودشان و زیرعنوان‌هایشان خالی‌اند";

            FillTree();
        }

        private void FillTree()
        {
            // An empty or blank search box means no filter (show stays null), and every title is
            // shown.
            string key = (txtSearch.Text ?? "").Trim();
            HashSet<long> show = null;
            if (key.Length > 0)
            {
                show = new HashSet<long>();
                foreach (ArchiveKit.TitleNode t in titles.Where(t => ArchiveKit.Matches(t.Name + " " + t.Description, key)))
                    for (ArchiveKit.TitleNode p = t; p != null && show.Add(p.Id); p = p.Parent) { }
            }

            filling = true;
            tree.BeginUpdate();
            try
            {
                tree.Nodes.Clear();
                // Only top-level titles are passed as roots; the visibility predicate is null when
                // there is no search key.
                ArchiveKit.FillTree(tree,
                    titles.Where(t => t.Parent == null),
                    NodeText,
                    show == null ? (Func<ArchiveKit.TitleNode, bool>)null : t => show.Contains(t.Id));
                // Everything is expanded when filtering, so matches are visible, or when there are
                // fewer than 60 titles; larger unfiltered trees are not expanded here.
                if (show != null || titles.Count < 60)
                    tree.ExpandAll();

                // The nodes were recreated, so the current title is found again by Id. If the
                // filter hides it, the selection becomes null but current stays set.
                TreeNode selected = current == null ? null : ArchiveKit.FindNode(tree.Nodes, current.Id);
                tree.SelectedNode = selected;
                if (selected != null) selected.EnsureVisible();
            }
            finally
            {
                tree.EndUpdate();
                filling = false;
            }

            // With a filter, the count includes ancestors added only to reach a match, not just
            // the matches themselves.
            int visible = show == null ? titles.Count : titles.Count(t => show.Contains(t.Id));
            lblCount.Text = clsDigits.Convert(key.Length == 0
                ? titles.Count.ToString("#,0") + " عنوان"
                : visible.ToString("#,0") + " از " + titles.Count.ToString("#,0") + " عنوان");
        }

        private static string NodeText(ArchiveKit.TitleNode t)
        {
            // The total is appended in parentheses only when it is positive; a total of 1234 shows
            // as the name followed by (1,234).
            return t.TotalDocuments <= 0 ? t.Name : t.Name + "   (" + t.TotalDocuments.ToString("#,0") + ")";
        }

        private void FillParents(ArchiveKit.TitleNode editing, long selectId)
        {
            // When editing, the title's own subtree is kept out of the parent choices so it cannot
            // be moved beneath itself; Id 0 is the top-level entry added first.
            HashSet<long> exclude = editing == null ? new HashSet<long>() : ArchiveKit.Subtree(editing);
            List<ArchiveKit.Option> items = new List<ArchiveKit.Option>();
            items.Add(new ArchiveKit.Option { Id = 0, Text = "— سطح اول (بدون عنوان بالاتر) —" });
            // Parents are listed by Path, so titles with the same name under different parents can
            // still be told apart.
            items.AddRange(titles.Where(t => !exclude.Contains(t.Id)).Select(t => new ArchiveKit.Option { Id = t.Id, Text = t.Path }));
            cmbParent.BeginUpdate();
            cmbParent.Items.Clear();
            cmbParent.Items.AddRange(items.ToArray());
            cmbParent.EndUpdate();
            ArchiveKit.Select(cmbParent, selectId);
        }

        private void Activate(ArchiveKit.TitleNode node)
        {
            // Returns early when the node is already current, so picking the same node again does
            // not overwrite unsaved edits in the fields.
            if (node == null || (current != null && current.Id == node.Id)) return;
            current = node;
            txtTitle.Text = node.Name;
            txtDescription.Text = node.Description;
            // The parent list is rebuilt for each activation because the excluded subtree depends
            // on the title being edited.
            FillParents(node, node.ParentId);
            ArchiveKit.Select(cmbImportance, node.ImportanceId);
            ShowEditorState();
        }

        private void ShowEditorState()
        {
            // Caption, button states and the info text all follow current: null means new-title
            // mode.
            editorCard.Title = current == null ? "عنوان تازه" : "اصلاح عنوان: " + current.Name;
            editorCard.Invalidate();
            btnDelete.Enabled = current != null;
            btnChild.Enabled = current != null;
            btnSave.Text = current == null ? "ذخیره" : "ذخیره اصلاحات";
            btnSave.Invalidate();

            if (current == null)
            {
                lblInfo.Text = "برای اصلاح، عنوان را از درخت انتخاب کنید. عنوانی که «زیرمجموعه\u200Cی» آن خالی است در سطح اول درخت می‌آید.";
                return;
            }
            List<string> facts = new List<string>();
            // Facts are joined with bullets; the creation date is included only when the record
            // has one.
            if (current.Created.HasValue)
                facts.Add("تعریف‌شده در " + clsDateInput.ToText(current.Created.Value));
            facts.Add(current.Documents == 0 ? "بدون مدرک مستقیم" : current.Documents.ToString("#,0") + " مدرک در همین عنوان");
            // The children line also gives TotalDocuments, which counts documents in the title and
            // in everything below it.
            if (current.Children.Count > 0)
                facts.Add(current.Children.Count.ToString("#,0") + " زیرعنوان، روی هم " + current.TotalDocuments.ToString("#,0") + " مدرک");
            lblInfo.Text = clsDigits.Convert(string.Join("   •   ", facts));
        }

        private void StartNew(long parentId, bool focus)
        {
            current = null;
            // filling guards the selection clear so that AfterSelect cannot call Activate while
            // the editor is being reset.
            filling = true;
            tree.SelectedNode = null;
            filling = false;

            txtTitle.Text = txtDescription.Text = "";
            FillParents(null, parentId);
            // Importance keeps its previous choice across consecutive new titles and falls back to
            // the first item only when nothing is selected.
            if (cmbImportance.SelectedIndex < 0 && cmbImportance.Items.Count > 0)
                cmbImportance.SelectedIndex = 0;
            ShowEditorState();
            if (focus) txtTitle.Focus();
        }

        // ---------------------------------------------------------------
        // ذخیره
        // ---------------------------------------------------------------
        private void Say(string text, bool good)
        {
            // Success messages are green and failures red; the text goes through clsDigits.Convert
            // like the other displayed numbers.
            lblMessage.ForeColor = good ? CheckFormKit.Success : CheckFormKit.Danger;
            lblMessage.Text = clsDigits.Convert(text);
        }

        private void DoSave()
        {
            // F2 arrives through ProcessCmdKey whatever the button state is, so this check makes
            // the key obey btnSave.Enabled.
            if (!btnSave.Enabled) return;
            string name = txtTitle.Text.Trim();
            if (name.Length == 0)
            {
                AppMessageBox.Show("عنوان را وارد کنید.", "عنوان", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtTitle.Focus();
                return;
            }
            // Missing parent or importance selections fall back to 0, and a parent of 0 means top
            // level.
            ArchiveKit.Option parent = cmbParent.SelectedItem as ArchiveKit.Option;
            long parentId = parent == null ? 0 : parent.Id;
            ArchiveKit.Option rank = cmbImportance.SelectedItem as ArchiveKit.Option;
            int importanceId = rank == null ? 0 : (int)rank.Id;

            long editId = current == null ? 0 : current.Id;
            // Rejects a parent that lies inside the edited title's subtree, because saving it
            // would make a loop in the tree.
            if (current != null && parentId != 0 && ArchiveKit.Subtree(current).Contains(parentId))
            {
                AppMessageBox.Show("یک عنوان نمی‌تواند زیرمجموعه خودش یا زیرعنوان‌های خودش باشد.",
                    "زیرمجموعه", MessageBoxButtons.OK, MessageBoxIcon.Information);
                cmbParent.Focus();
                return;
            }
            // A duplicate is a title with the same parent and the same name, compared
            // case-insensitively in the current culture, excluding the title being edited.
            ArchiveKit.TitleNode duplicate = titles.FirstOrDefault(t => t.Id != editId && t.ParentId == parentId
                && string.Equals(t.Name, name, StringComparison.CurrentCultureIgnoreCase));
            if (duplicate != null)
            {
                AppMessageBox.Show("عنوان «" + duplicate.Path + "» در همین جا قبلاً تعریف شده است؛ عنوان دیگری بنویسید.",
                    "عنوان تکراری", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtTitle.Focus();
                return;
            }
            string description = txtDescription.Text.Trim();
            long savedId = 0;
            // When Db.Save reports failure, the form keeps its fields and current title so the
            // user can try again.
            if (!Db.Save(() =>
            {
                BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                // New rows get DateOfCreate stamped now; edits load the existing row by Id and
                // leave its creation date unchanged.
                TblArchiveTitle record = editId == 0
                    ? new TblArchiveTitle { DateOfCreate = DateTime.Now }
                    : db.TblArchiveTitles.First(t => t.ArchiveTitleID == editId);
                record.ArchiveTitleName = name;
                record.ArchiveTitleParentID = parentId;
                record.ImportanceID = importanceId;
                record.ArchiveDescription = description;
                if (editId == 0) db.TblArchiveTitles.InsertOnSubmit(record);
                db.SubmitChanges();
                savedId = record.ArchiveTitleID;
            }))
            {
                Say("ذخیره نشد.", false);
                return;
            }

            // Reload comes before StartNew so that the parent list and the tree include the row
            // just saved.
            Reload();
            if (editId == 0)
            {
                // همان پدر می‌ماند تا نوشتن چند عنوان هم‌سطح پشت سر هم میسر باشد.
                StartNew(parentId, true);
                Say("عنوان «" + name + "» ذخیره شد؛ عنوان بعدی را بنویسید.", true);
            }
            else
            {
                // After an edit the editor returns to top-level new-title mode instead of staying
                // on the edited title.
                StartNew(0, true);
                Say("عنوان «" + name + "» اصلاح شد.", true);
            }
        }

        private void DoDelete()
        {
            // Blocks Delete when there is no current title or the button is disabled.
            if (current == null || !btnDelete.Enabled) return;
            ArchiveKit.TitleNode node = current;
            long id = node.Id;
            // Children and documents are counted live from the database instead of from the cached
            // list; a title that has either is refused before any confirmation is asked.
            int children = Db.Read(db => db.TblArchiveTitles.Count(t => t.ArchiveTitleParentID == id));
            int papers = Db.Read(db => db.TblArchiveMains.Count(m => m.ArchiveTitleID == id));
            if (children > 0 || papers > 0)
            {
                List<string> parts = new List<string>();
                if (children > 0) parts.Add(children.ToString("#,0") + " زیرعنوان");
                if (papers > 0) parts.Add(papers.ToString("#,0") + " مدرک");
                AppMessageBox.Show(clsDigits.Convert(
                    "عنوان «" + node.Name + "» " + string.Join(" و ", parts) + " دارد و حذف نمی‌شود.\n" +
                    "اول آن‌ها را به عنوان دیگری ببرید یا حذف کنید."), "حذف عنوان", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The default button is the second one (No), so pressing Enter cancels the delete.
            if (AppMessageBox.Show("عنوان «" + node.Path + "» حذف شود؟", "حذف عنوان",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            if (!Db.Save(() =>
            {
                BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                TblArchiveTitle record = db.TblArchiveTitles.FirstOrDefault(t => t.ArchiveTitleID == id);
                // A row that is already gone leaves the lambda without changes, so it is reported
                // like a completed delete.
                if (record == null) return;
                db.TblArchiveTitles.DeleteOnSubmit(record);
                db.SubmitChanges();
            }))
            {
                Say("حذف نشد.", false);
                return;
            }
            Reload();
            // The title is kept in a local variable because StartNew clears current; the editor
            // reopens in new-title mode under the deleted title's parent.
            StartNew(node.ParentId, true);
            Say("عنوان «" + node.Name + "» حذف شد.", true);
        }

        // ---------------------------------------------------------------
        // کلید‌ها
        // ---------------------------------------------------------------
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 and F3 are handled at form level, so they work whichever control has focus; F3
            // also selects the search text so typing replaces it.
            if (keyData == Keys.F2) { DoSave(); return true; }
            if (keyData == Keys.F3) { txtSearch.Focus(); txtSearch.SelectAll(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
