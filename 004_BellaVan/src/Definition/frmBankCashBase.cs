/*
 * Builds a right-to-left definition window with three summary tiles over an editor card and a
 * filterable grid, and routes loading, selecting, saving and deleting through abstract hooks that
 * a derived screen fills in. Initialize builds the whole layout; OnLoad then, once only, places
 * the search box, calls BuildEditor, loads the rows and resets the editor to a new item. allRows
 * holds every loaded row, current is the row shown in the editor, and loadingRows silences
 * selection events while the grid is rebound or cleared. After a successful save or delete the
 * rows are reloaded and the editor is reset, and Balances gives derived screens net ledger
 * balances per account.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Definition
{
    //ius: Base for the bank and cash definition screens: an editor card beside a searchable list
    //ius: under three summary tiles. This base supplies the layout, the shared
    //ius: search/load/save/delete plumbing and the shortcuts; a screen supplies its fields and rows.
    public abstract class frmBankCashBase : frmJaltelin
    {
        /// <summary>
        /// These captions, headers and colours are read by BuildLayout while Initialize runs, and
        /// ItemNoun is read again by EditorTitle and the save and delete messages.
        /// </summary>
        protected abstract string PageTitle { get; }
        protected abstract string PageHint { get; }
        protected abstract string Glyph { get; }
        protected abstract Color Accent { get; }
        protected abstract string ItemNoun { get; }
        protected abstract string ListTitle { get; }
        protected abstract string DetailHeader { get; }
        protected abstract string ExtraHeader { get; }
        protected abstract string KindHeader { get; }
        protected abstract string Tile1Caption { get; }
        protected abstract string Tile3Caption { get; }
        protected abstract Color Tile3Color { get; }
        /// <summary>
        /// Called once from OnLoad after PerformLayout, so fields placed with Place see the editor
        /// card's settled width.
        /// </summary>
        protected abstract void BuildEditor();
        /// <summary>
        /// Called on every Reload; the returned list becomes allRows, and it is bound to the grid
        /// itself whenever the search box is empty.
        /// </summary>
        protected abstract List<Row> LoadRows();
        /// <summary>
        /// Reached only through Activate, and only when a row with a different Id becomes current.
        /// </summary>
        protected abstract void ShowRow(Row row);
        protected abstract void ClearEditor();
        /// <summary>
        /// Returning false leaves the list, the editor and the message line untouched; true makes
        /// the base reload and start a new item.
        /// </summary>
        protected abstract bool SaveItem();
        protected abstract bool DeleteItem();
        /// <summary>
        /// Receives every loaded row, counted or not; tile 1's figure and tile 2's total are worked
        /// out by the base from the Counted rows alone.
        /// </summary>
        protected abstract void CountTiles(List<Row> rows, out string tile1Note, out string tile3Value, out string tile3Note);
        /// <summary>
        /// May be null; focusing it on show, on Enter in the grid and in StartNew is then skipped.
        /// </summary>
        protected abstract Control FirstField { get; }

        protected Row Current { get { return current; } }

        private const int RowHeight = 64;

        protected enum Part { Full, Right, Left }

        //ius: The editor card's own title; a screen may override it.
        protected virtual string EditorTitle(Row row)
        {
            return row == null ? ItemNoun + " تازه" : "اصلاح " + ItemNoun + ": " + row.Title;
        }

        //ius: The current item's name, trimmed.
        protected string CurrentName { get { return current == null ? "" : (current.Title ?? "").Trim(); } }

        //ius: A row of the list. Amount is kept apart from Balance because it feeds the
        //ius: summary tiles: Balance is the string for display, Amount the figure the tiles sum.
        protected class Row
        {
            public long Id;
            public long AccountId;
            public bool Inactive;
            //ius: false when the row is kept on display although it is left out of the
            //ius: screen's counters.
            public bool Counted = true;
            public decimal Amount;
            public string Title { get; set; }
            public string Detail { get; set; }
            public string Extra { get; set; }
            public string Kind { get; set; }
            public string Balance { get; set; }
        }

        private SettingsCard editorCard;
        private Panel searchBar;
        private TextBox txtSearch;
        private DataGridView grid;
        private Label lblCount;
        private Label lblMessage;
        private Label lblBalance;
        private Label lblTile1, lblTile1Note, lblTile2, lblTile2Note, lblTile3, lblTile3Note;
        private KitButton btnSave, btnNew, btnDelete;
        private Row current;
        private bool placed;
        private bool loadingRows;

        protected void Initialize()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = PageTitle;
            var wa = Screen.PrimaryScreen.WorkingArea;
            // The size is clamped to the working area: on a 1024 × 768 area the client becomes
            // min(1120, 1004) × min(740, 728) = 1004 × 728.
            ClientSize = new Size(Math.Min(1120, wa.Width - 20), Math.Min(740, wa.Height - 40));
            MinimumSize = new Size(Math.Min(1020, wa.Width - 20), Math.Min(680, wa.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            var accent = Accent;
            var tiles = new TableLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, ColumnCount = 3, RowCount = 1, Margin = new Padding(0, 10, 0, 4) };
            // Three equal percentage columns, so the tiles share the width evenly at any window
            // size.
            for (var index = 0; index < 3; index++) tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 3f));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tiles.Controls.Add(frmBankCashSummary.Tile(Tile1Caption, accent, out lblTile1, out lblTile1Note), 0, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("جمع موجودی", CheckFormKit.Success, out lblTile2, out lblTile2Note), 1, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile(Tile3Caption, Tile3Color, out lblTile3, out lblTile3Note), 2, 0);

            // Starts with the new-item title; ShowEditorState retitles the card whenever current
            // changes.
            editorCard = CheckFormKit.FieldCard(EditorTitle(null), accent);
            editorCard.Dock = DockStyle.Fill;
            editorCard.Margin = new Padding(0, 4, 8, 8);
            // Stays without a parent and hidden until PlaceBalanceLine puts it on the card and
            // ShowEditorState finds a row with an account.
            lblBalance = new Label
            {
                AutoSize = false, AutoEllipsis = true, BackColor = Color.Transparent,
                Font = CheckFormKit.Bold(9f), ForeColor = CheckFormKit.Muted, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft, Visible = false
            };

            lblCount = new Label();
            var listCard = CheckFormKit.Card(ListTitle, lblCount, accent);
            listCard.Margin = new Padding(8, 4, 0, 8);
            lblCount.Width = 140;
            grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = 34;
            // Only the title column fills the remaining width; the others keep their fixed widths.
            var title = AddColumn("Title", ItemNoun, 200);
            title.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            title.MinimumWidth = 130;
            AddColumn("Detail", DetailHeader, 110);
            AddColumn("Extra", ExtraHeader, 100);
            AddColumn("Kind", KindHeader, 80);
            AddColumn("Balance", "مانده", 120).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            grid.CellFormatting += CellFormatting;
            // Both events lead to OnGridSelection, and Activate ignores a row whose Id is already
            // current, so one click that fires both does no double work.
            grid.SelectionChanged += delegate { OnGridSelection(); };
            grid.CurrentCellChanged += delegate { OnGridSelection(); };
            grid.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // Enter is swallowed so the grid does not also move to the next row, and focus
                // jumps to the editor's first field.
                if (e.KeyCode == Keys.Return && FirstField != null) { e.Handled = e.SuppressKeyPress = true; FirstField.Focus(); }
            };
            // Created here but parented to searchBar only in OnLoad, once the bar has a real
            // width.
            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 60 };
            txtSearch.TextChanged += delegate { ApplyFilter(); };
            searchBar = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.White };
            var listBody = CheckFormKit.CardBody(listCard);
            listBody.Controls.Add(grid);
            listBody.Controls.Add(searchBar);

            var split = new TableLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, ColumnCount = 2, RowCount = 1 };
            // The editor column is a fixed 430 px and the list takes the rest; with right-to-left
            // layout column 0 is on the right.
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 430)); split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            split.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            split.Controls.Add(editorCard, 0, 0); split.Controls.Add(listCard, 1, 0);

            var root = CheckFormKit.Root(new[] { 108f, 0f });
            root.Controls.Add(tiles, 0, 0); root.Controls.Add(split, 0, 1);

            lblMessage = new Label { Font = CheckFormKit.Regular(9f), AutoEllipsis = true };
            btnSave = new KitButton("ذخیره", "F2", "\uE74E", true, Color.White) { Name = "btnSaveJaltelin", Width = 150 };
            btnSave.Click += delegate { DoSave(); };
            btnNew = new KitButton("جدید", null, "\uE710", false, CheckFormKit.Accent) { Name = "btnNewJaltelin", Width = 120 };
            btnNew.Click += delegate { StartNew(); };
            // Disabled until a row becomes current; ShowEditorState keeps it in step with current.
            btnDelete = new KitButton("حذف", null, "\uE74D", false, CheckFormKit.Danger) { Name = "btnDeleteJaltelin", Width = 120, Enabled = false };
            btnDelete.Click += delegate { DoDelete(); };
            var bExit = new KitButton("بستن", "Esc", "\uE711", false, CheckFormKit.Danger) { Name = "btnExitJaltelin", Width = 130 };
            bExit.Click += delegate { Close(); };
            var header = CheckFormKit.Banner(PageTitle, PageHint, Glyph, accent);
            Controls.Add(root);
            var footer = CheckFormKit.Footer(lblMessage, new Button[] { btnSave, btnNew, btnDelete, bExit });
            Controls.Add(footer);
            Controls.Add(header);
            var docActions = clsDocActions.AttachFooter(this, footer, bExit, new Button[] { btnSave, btnNew, btnDelete });
            docActions.Glyph = Glyph;
            docActions.Accent = accent;
            docActions.Title = delegate { return PageTitle; };
            // The delete button's state doubles as the edit-or-new marker for the subtitle.
            docActions.Subtitle = delegate { return btnDelete.Enabled ? "اصلاح" : "تعریف جدید"; };
            CheckFormKit.AddBannerActions(header, docActions);
        }

        private DataGridViewTextBoxColumn AddColumn(string property, string header, int width)
        {
            var column = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            column.DataPropertyName = property;
            return column;
        }

        //ius: The editor-card geometry in one place: every field sits on the same 16 px inset,
        //ius: one RowHeight per line below the card's caption, across the full width or in the
        //ius: right or left half.
        protected void Place(string caption, Control input, int line, Part part)
        {
            const int inset = 16;
            var fieldWidth = editorCard.Width - inset * 2;
            // Worked example: a 430 px card gives fieldWidth 398 and halfWidth (398 − 10) / 2 =
            // 194.
            var halfWidth = (fieldWidth - 10) / 2;
            int left = inset, width = fieldWidth;
            var anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            if (part != Part.Full)
            {
                width = halfWidth;
                // With those figures a Right field starts at 16 + 398 − 194 = 220 and a Left field
                // at 16, ending at 210 and leaving a 10 px gap.
                left = part == Part.Right ? inset + fieldWidth - halfWidth : inset;
                // Half-width fields drop the right anchor so they keep their width instead of
                // stretching with the card.
                anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            CheckFormKit.PlaceField(editorCard, caption, input, left, width, 48 + line * RowHeight, anchor);
        }

        //ius: End-of-form current-balance line. Kept apart from the title so a long balance never
        //ius: crowds it; a row that carries no account keeps it hidden.
        protected void PlaceBalanceLine(int line)
        {
            const int inset = 16;
            lblBalance.Parent = editorCard;
            // Offset 4 px into its line and 26 px tall, across the same inset width as a full
            // field.
            lblBalance.SetBounds(inset, 48 + line * RowHeight + 4, editorCard.Width - inset * 2, 26);
            lblBalance.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        protected static TextBox NewText(int maxLength, bool ltr = false)
        {
            // A left-to-right box is also centred, which suits codes and numbers typed in a
            // right-to-left form.
            return new TextBox { MaxLength = maxLength, RightToLeft = ltr ? RightToLeft.No : RightToLeft.Yes, TextAlign = ltr ? HorizontalAlignment.Center : HorizontalAlignment.Left };
        }

        protected static ComboBox NewCombo()
        {
            // DropDownList allows only listed items, with no free typing.
            return new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
        }

        protected override void OnLoad(EventArgs e)
        {
            // The placed flag keeps this setup from running more than once.
            if (!placed)
            {
                // Forces layout first so searchBar and editorCard report their final widths to the
                // bounds below and to BuildEditor.
                PerformLayout();
                const int inset = 16;
                txtSearch.Parent = searchBar;
                txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                FieldStyler.DecorateFramed(txtSearch, new Rectangle(inset, 9, searchBar.Width - inset * 2, 38), 38);
                // The right anchor is added only after the bounds are set, so later stretching
                // starts from the decorated width.
                txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                BuildEditor();
                placed = true;
                // Passing 0 selects nothing; StartNew then leaves the editor on an empty new item.
                Reload(0);
                StartNew();
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (FirstField != null) FirstField.Focus();
        }

        protected static string MoneyText(decimal amount)
        {
            // Math.Round on a decimal rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4
            // before formatting.
            var digits = CheckFormKit.Money((long)Math.Round(amount));
            return digits;
        }

        private void Reload(long selectId)
        {
            allRows = LoadRows();
            if (!clsAccess.CanSeeBankBalance)
                foreach (var row in allRows) row.Balance = "•••";
            grid.Columns["clmBalance"].Visible = clsAccess.CanSeeBankBalance;
            string note3, value3, note1;
            CountTiles(allRows, out note1, out value3, out note3);
            // Only Counted rows count: amounts 500 and −200 plus an uncounted 1000 give a total of
            // 300 and a tile 1 count of 2.
            var total = allRows.Where(r => r.Counted).Sum(r => r.Amount);
            lblTile1.Text = clsDigits.Convert(allRows.Count(r => r.Counted).ToString("#,0"));
            lblTile1Note.Text = clsDigits.Convert(note1);
            lblTile3.Text = clsDigits.Convert(value3);
            lblTile3Note.Text = clsDigits.Convert(note3);
            if (clsAccess.CanSeeBankBalance)
            {
                lblTile2.Text = clsDigits.Convert(CheckFormKit.Money((long)Math.Round(total)));
                // A negative total shows in the danger colour, zero or more in the success colour.
                lblTile2.ForeColor = total < 0 ? CheckFormKit.Danger : CheckFormKit.Success;
                lblTile2Note.Text = "ریال، از اسناد ثبت\u200Cشده";
            }
            else
            {
                lblTile2.Text = "•••"; lblTile2.ForeColor = CheckFormKit.Muted; lblTile2Note.Text = "بدون دسترسی مشاهده موجودی";
            }
            ApplyFilter();
            // Every call shown passes 0, so no row is selected here; ApplyFilter may still
            // reselect current by its Id.
            if (selectId != 0) SelectRow(selectId);
        }

        private void ApplyFilter()
        {
            var key = (txtSearch.Text ?? "").Trim();
            // An empty key binds allRows itself; any other key binds a new filtered list.
            var shown = key.Length == 0 ? allRows : allRows.Where(r => Matches(r, key)).ToList();
            // The Id is taken before rebinding because the rebind and ClearSelection drop the
            // grid's selection.
            var keepId = current == null ? 0 : current.Id;
            loadingRows = true;
            // Clearing DataSource first forces a real rebind even when the same list instance is
            // assigned again.
            grid.DataSource = null;
            grid.DataSource = shown;
            grid.ClearSelection();
            grid.CurrentCell = null;
            loadingRows = false;
            // Unfiltered it shows just the count; filtered it shows the shown count out of the
            // full count, such as 3 of 10.
            lblCount.Text = clsDigits.Convert(shown.Count.ToString("#,0") + (key.Length == 0 ? " مورد" : " از " + allRows.Count.ToString("#,0") + " مورد"));
            // If current is filtered out, SelectRow finds nothing and the editor keeps showing the
            // hidden row.
            if (keepId != 0) SelectRow(keepId);
        }

        private static bool Matches(Row r, string key)
        {
            // Null parts join as empty text, so a row with missing fields still searches without
            // error.
            var haystack = r.Title + " " + r.Detail + " " + r.Extra + " " + r.Kind;
            return haystack.IndexOf(key, StringComparison.CurrentCultureIgnoreCase) >= 0
                   || clsDigits.Convert(haystack).IndexOf(clsDigits.Convert(key), StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private void SelectRow(long id)
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                var rowData = row.DataBoundItem as Row;
                if (rowData == null || rowData.Id != id) continue;
                // Setting CurrentCell also raises the selection events; the explicit Activate
                // below covers the case where they are silenced, and a repeat with the same Id
                // returns at once.
                grid.CurrentCell = row.Cells["clmTitle"];
                row.Selected = true;
                Activate(rowData);
                return;
            }
        }

        //ius: Inactive rows are greyed out; a visible balance of a row with an account turns red
        //ius: when it is negative.
        private void CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Guards against header cells and indexes past the bound rows.
            if (e.RowIndex < 0 || e.RowIndex >= grid.Rows.Count) return;
            var row = grid.Rows[e.RowIndex].DataBoundItem as Row;
            if (row == null) return;
            // Greying of an inactive row takes precedence, so its balance never turns red.
            if (row.Inactive) { e.CellStyle.ForeColor = CheckFormKit.Muted; return; }
            if (grid.Columns[e.ColumnIndex].Name == "clmBalance" && clsAccess.CanSeeBankBalance && row.AccountId != 0)
                e.CellStyle.ForeColor = row.Amount < 0 ? CheckFormKit.Danger : CheckFormKit.Ink;
        }

        private void OnGridSelection()
        {
            // Ignores events raised while rows are rebound or the selection is cleared in code.
            if (loadingRows || grid.CurrentCell == null) return;
            var row = grid.Rows[grid.CurrentCell.RowIndex].DataBoundItem as Row;
            if (row != null) Activate(row);
        }

        private void Activate(Row row)
        {
            // A row with the same Id as current is ignored, so repeated selection events do not
            // call ShowRow again.
            if (current != null && current.Id == row.Id) return;
            current = row;
            ShowRow(row);
            ShowEditorState();
        }

        private void ShowEditorState()
        {
            editorCard.Title = EditorTitle(current);
            editorCard.Invalidate();
            btnDelete.Enabled = current != null;
            btnSave.Text = current == null ? "ذخیره" : "ذخیره اصلاحات";
            btnSave.Invalidate();
            // The balance line appears only for a current row tied to an account and only with
            // permission to see balances.
            if (current != null && current.AccountId != 0 && clsAccess.CanSeeBankBalance)
            {
                lblBalance.Visible = true;
                lblBalance.Text = clsDigits.Convert("مانده فعلی: " + CheckFormKit.Money((long)Math.Round(current.Amount)) + " ریال");
                lblBalance.ForeColor = current.Amount < 0 ? CheckFormKit.Danger : CheckFormKit.Success;
            }
            else lblBalance.Visible = false;
        }

        protected void StartNew()
        {
            current = null;
            // The flag keeps the events raised by clearing from reactivating a row.
            loadingRows = true;
            grid.ClearSelection();
            grid.CurrentCell = null;
            loadingRows = false;
            ClearEditor();
            ShowEditorState();
            if (FirstField != null) FirstField.Focus();
        }

        protected void Say(string text, bool good)
        {
            lblMessage.ForeColor = good ? CheckFormKit.Success : CheckFormKit.Danger;
            lblMessage.Text = text;
        }

        private void DoSave()
        {
            // F2 reaches this method directly through ProcessCmdKey, so the button's enabled state
            // is checked here too.
            if (!btnSave.Enabled) return;
            // Name and edit mode are read before SaveItem, since Reload and StartNew afterwards
            // clear current.
            var name = CurrentName;
            var editing = current != null;
            if (!SaveItem()) return;
            Reload(0);
            StartNew();
            Say(editing ? ItemNoun + " " + name + " اصلاح شد." : ItemNoun + " ذخیره شد.", true);
        }

        private void DoDelete()
        {
            if (current == null || !btnDelete.Enabled) return;
            if (!DeleteItem()) return;
            // Read after DeleteItem but before Reload and StartNew, while current still holds the
            // deleted row.
            var name = CurrentName;
            Reload(0);
            StartNew();
            Say(ItemNoun + " " + name + " حذف شد.", true);
        }

        //ius: Net balance per requested account from the ledger lines: debits added, credits
        //ius: subtracted, all accounts in one query per direction.
        protected static Dictionary<long, decimal> Balances(BellaVanRepositorydbmlDataContext db, List<long> accountIds)
        {
            var result = new Dictionary<long, decimal>();
            // An empty request returns an empty map without querying the database.
            if (accountIds.Count == 0) return result;
            const byte exist = 1;
            // Only detail lines whose TblAccount has Recycle equal to 1 take part.
            var rows = db.TblAccountDetails.Where(d => d.TblAccount.Recycle == exist);
            var debits = rows.Where(x => accountIds.Contains(x.DebitID)).GroupBy(x => x.DebitID).Select(g => new { Id = g.Key, Sum = g.Sum(x => x.Debit) }).ToList();
            // Worked example: debit lines of 1000 and credit lines of 300 on one account give 700;
            // an account with only credits of 300 gives −300; an account with no lines has no
            // entry at all.
            foreach (var pair in debits) result[pair.Id] = (result.ContainsKey(pair.Id) ? result[pair.Id] : 0) + pair.Sum;
            var creditors = rows.Where(x => accountIds.Contains(x.CreditorID)).GroupBy(x => x.CreditorID).Select(g => new { Id = g.Key, Sum = g.Sum(x => x.Creditor) }).ToList();
            foreach (var pair in creditors) result[pair.Id] = (result.ContainsKey(pair.Id) ? result[pair.Id] : 0) - pair.Sum;
            return result;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 and Esc are handled here, ahead of whichever control has focus, and report the
            // key as consumed.
            if (keyData == Keys.F2) { DoSave(); return true; }
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Starts empty, so any filter applied before the first Reload binds an empty list rather
        /// than null.
        /// </summary>
        private List<Row> allRows = new List<Row>();
    }
}
