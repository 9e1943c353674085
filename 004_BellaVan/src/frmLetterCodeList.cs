/*
 * A dialog that turns pasted text, one national code or name per line, into a list of recipients.
 * Check loads the person list once, matches each line by its normalized code or its normalized
 * name, and fills the shared lines list. Show draws that list into the grid, and the grid events
 * write the user's combo and checkbox choices back into each Line. Accept reads the lines and
 * builds Result. Accept runs Check itself if the user never did, so the order of calls does not
 * depend on the user.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan
{
    /// <summary>ورودی فهرست کد ملی یا نام</summary>
    public class frmLetterCodeList : frmJaltelin
    {
        private TextBox txtList;
        private DataGridView grid;
        private Label lblSummary;
        /// <summary>
        /// Loaded on the first Check and reused by every later Check, so person edits made while
        /// the dialog is open are not seen.
        /// </summary>
        private List<LetterDb.PersonRow> persons;
        /// <summary>
        /// When true, Accept also keeps unmatched lines that have a code, and the button and banner
        /// texts change to match.
        /// </summary>
        private readonly bool keepMissing;

        /// <summary>رکوردهای قابل استفاده؛ اگر انصراف شود خالی</summary>
        internal List<Recipient> Result { get; private set; }

        public frmLetterCodeList() : this(false) { }

        internal frmLetterCodeList(bool keepMissing)
        {
            this.keepMissing = keepMissing;
            ModernFields = false;
            KeyPreview = true;
            Text = "فهرست کد ملی یا نام";
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Uses the preferred 1100×660 size but shrinks it to fit the working area; for
            // example, a 1024-pixel-wide area gives a width of 1004.
            ClientSize = new Size(Math.Min(1100, wa.Width - 20), Math.Min(660, wa.Height - 40));
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;
            // Starts empty so a caller reading Result after cancel gets an empty list, not null.
            Result = new List<Recipient>();
            Build();
            FormStyler.StyleShell(this);
        }

        private void Build()
        {
            Panel inputCard = CheckFormKit.Card("هر خط یک کد ملی یا نام", null, LetterKit.Accent);
            inputCard.Margin = new Padding(8, 10, 0, 8);
            txtList = new TextBox { Multiline = true, AcceptsReturn = true, AcceptsTab = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, Font = new Font("Tahoma", 11f), RightToLeft = RightToLeft.Yes, WordWrap = false };
            Panel field = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12), BackColor = Color.White };
            field.Controls.Add(txtList);
            CheckFormKit.CardBody(inputCard).Controls.Add(field);
            CheckFormKit.CardBody(inputCard).Controls.Add(LetterKit.Toolbar(
                LetterKit.ToolButton("بررسی فهرست (F5)", 0xE721, LetterKit.Accent, Check),
                LetterKit.ToolButton("چسباندن", 0xE77F, LetterKit.Accent, () => { if (Clipboard.ContainsText()) txtList.Text = Clipboard.GetText(); Check(); })));

            lblSummary = new Label();
            Panel resultCard = CheckFormKit.Card("نتیجه", lblSummary, LetterKit.Accent);
            resultCard.Margin = new Padding(0, 10, 8, 8);
            lblSummary.Width = 380;
            grid = CheckFormKit.Grid();
            grid.ReadOnly = false;
            CheckFormKit.AddColumn(grid, "clmInput", "ورودی", 150);
            CheckFormKit.AddColumn(grid, "clmState", "وضعیت", 120);
            DataGridViewComboBoxColumn personColumn = new DataGridViewComboBoxColumn { Name = "clmPerson", HeaderText = "شخص", FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            grid.Columns.Add(personColumn);
            DataGridViewCheckBoxColumn freeColumn = new DataGridViewCheckBoxColumn { Name = "clmFree", HeaderText = "گیرنده آزاد", Width = 80 };
            grid.Columns.Add(freeColumn);
            // Only the person combo and the free checkbox can be edited; Show then locks them
            // again cell by cell.
            foreach (DataGridViewColumn colView in grid.Columns) colView.ReadOnly = colView != personColumn && colView != freeColumn;
            // Grid data errors, such as a combo value that is not among the cell's items, are
            // swallowed instead of thrown.
            grid.DataError += (s, e) => e.ThrowException = false;
            // Commits combo and checkbox edits at once, so CellValueChanged and the summary update
            // without the user leaving the cell.
            grid.CurrentCellDirtyStateChanged += (s, e) => { if (grid.IsCurrentCellDirty) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            grid.CellValueChanged += (s, e) =>
            {
                if (e.RowIndex < 0) return;
                Line line = (Line)grid.Rows[e.RowIndex].Tag;
                // Mono raises this while Rows.Add is still filling the row, before its Tag is set.
                if (line == null) return;
                if (e.ColumnIndex == personColumn.Index)
                {
                    string chosenText = Convert.ToString(grid.Rows[e.RowIndex].Cells[personColumn.Index].Value);
                    // Maps the shown text back to a person through Describe; if two matches give
                    // the same text, the first one wins.
                    line.Chosen = line.Matches.FirstOrDefault(p => Describe(p) == chosenText);
                }
                else if (e.ColumnIndex == freeColumn.Index) line.Free = Equals(grid.Rows[e.RowIndex].Cells[freeColumn.Index].Value, true);
                Summarize();
            };
            CheckFormKit.CardBody(resultCard).Controls.Add(grid);

            TableLayoutPanel split = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1, RightToLeft = RightToLeft.Yes };
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 330f));
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10f));
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            split.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            split.Controls.Add(inputCard, 0, 0);
            split.Controls.Add(new ColumnSplitter(split, 1, "CodePicker.split"), 1, 0);
            split.Controls.Add(resultCard, 2, 0);

            TableLayoutPanel rows = CheckFormKit.Root(0f);
            rows.Controls.Add(split, 0, 0);
            Label note = new Label { Font = CheckFormKit.Regular(9f), Text = "از Excel دو ستون (کد ملی، نام) هم می\u200Cشود چسباند؛ نام برای گیرنده آزاد به کار می\u200Cرود" };
            KitButton acceptButton = LetterKit.Button("btnOk", keepMissing ? "افزودن به فهرست" : "افزودن به گیرنده\u200Cها", "F2", 0xE710, true, Color.White, 200, Accept);
            KitButton cancelButton = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
            Panel bannerControl = CheckFormKit.Banner(Text, keepMissing ? "مشخصات هر کد ملی از معرفی اشخاص می\u200Cآید؛ کد تعریف\u200Cنشده هم با وضعیت «تعریف نشده» در فهرست می\u200Cماند" : "برای هر کد ملی یا نام، نامه یا حکم با مشخصات همان شخص پر می\u200Cشود", LetterKit.Glyph(0xE8D4), LetterKit.Accent);
            Controls.Add(rows);
            Controls.Add(CheckFormKit.Footer(note, acceptButton, cancelButton));
            Controls.Add(bannerControl);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtList.Focus();
        }

        /// <summary>یک‌شکل‌سازی متن برای مقایسه</summary>
        private static string Norm(string s)
        {
            // Replaces the Arabic forms of yeh and kaf with the Persian forms, treats the
            // zero-width non-joiner as a space, and collapses each run of whitespace to one space;
            // for example " a \t b " becomes "a b".
            StringBuilder sb = new StringBuilder();
            bool space = false;
            foreach (char ch in (s ?? "").Trim())
            {
                char c = ch == 'ي' || ch == 'ى' ? 'ی' : ch == 'ك' ? 'ک' : ch == '\u200C' ? ' ' : ch;
                if (char.IsWhiteSpace(c))
                {
                    // The Length check drops leading whitespace, and the final Trim drops a
                    // trailing space left by a joiner at the end.
                    if (!space && sb.Length > 0) sb.Append(' ');
                    space = true;
                }
                else { space = false; sb.Append(c); }
            }
            return sb.ToString().Trim();
        }

        private static string Describe(LetterDb.PersonRow p)
        {
            string nc = (p.CustomerNationalCod ?? "").Trim();
            // This text is the combo item and also the key that CellValueChanged uses to find the
            // person, so both must come from this one method.
            return clsDigits.Convert((p.CustomerName ?? "").Trim() + (nc.Length > 0 ? "  (" + nc + ")" : "") + "  کد " + p.CustomerCod);
        }

        /// <summary>هر خط را با فهرست اشخاص می‌سنجد و جدول را می‌سازد</summary>
        private void Check()
        {
            if (persons == null)
            {
                Cursor = Cursors.WaitCursor;
                try { persons = LetterDb.Persons(); } finally { Cursor = Cursors.Default; }
            }
            // Persons whose normalized code is empty are left out; grouping lets several persons
            // share one code and come back as several matches.
            Dictionary<string, List<LetterDb.PersonRow>> byCode = persons.Where(p => LetterDb.NormalizeCode(p.CustomerNationalCod).Length > 0).GroupBy(p => LetterDb.NormalizeCode(p.CustomerNationalCod)).ToDictionary(g => g.Key, g => g.ToList());
            // Exact lookup by normalized name; persons with a null name fall under the empty key.
            Dictionary<string, List<LetterDb.PersonRow>> byName = persons.GroupBy(p => Norm(p.CustomerName)).ToDictionary(g => g.Key, g => g.ToList());
            lines.Clear();
            HashSet<string> seen = new HashSet<string>();
            // RemoveEmptyEntries drops blank lines and the empty piece between \r and \n.
            foreach (string raw in txtList.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Tab, semicolon and comma all separate cells, so a two-column paste from a
                // spreadsheet is split into code and name.
                string[] cells = raw.Split(new[] { '\t', ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
                if (cells.Length == 0) continue;
                // The code cell is the first cell whose normalized code is at least eight
                // characters long and as long as the cell's digit count.
                string codeCell = cells.FirstOrDefault(c => LetterDb.NormalizeCode(c).Length >= 8 && LetterDb.NormalizeCode(c).Length == c.Count(char.IsDigit));
                // The name cell is another cell whose normalized code is shorter than half its
                // length plus one; for a 10-character cell that means fewer than 6.
                string nameCell = cells.FirstOrDefault(c => c != codeCell && LetterDb.NormalizeCode(c).Length < c.Length / 2 + 1);
                Line line = new Line { Input = raw.Trim(), Name = nameCell == null ? "" : Norm(nameCell) };
                // Repeated lines are dropped by their exact trimmed text, so "a,b" and "a, b" both
                // stay.
                if (!seen.Add(raw.Trim())) continue;
                if (codeCell != null)
                {
                    line.Code = LetterDb.NormalizeCode(codeCell);
                    // Short codes get leading zeros up to ten digits; for example 12345678 becomes
                    // 0012345678. Longer codes stay as they are.
                    if (line.Code.Length < 10) line.Code = line.Code.PadLeft(10, '0');
                    if (byCode.TryGetValue(line.Code, out List<LetterDb.PersonRow> match))
                    {
                        line.Matches = match;
                        // When several persons share a code nothing is preselected, and the user
                        // must pick one in the combo.
                        line.Chosen = match.Count == 1 ? match[0] : null;
                        line.State = match.Count == 1 ? "پیدا شد" : "چند نفر با این کد";
                    }
                    else
                    {
                        bool valid = LetterDb.IsValidNationalCode(line.Code);
                        // کد ملی درست است ولی در فهرست اشخاص معرفی نشده — گیرنده آزاد
                        line.State = valid ? "تعریف نشده" : "کد ملی نامعتبر";
                        // Free is preset only for a valid code that came with a name, because a
                        // free recipient takes its name from the input.
                        line.Free = valid && line.Name.Length > 0;
                    }
                }
                else
                {
                    // A line with neither a code nor a name cell is skipped and adds no row.
                    if (line.Name.Length <= 0) continue;
                    // With no exact name match, it falls back to a substring search that ignores
                    // case, capped at 30 persons.
                    if (!byName.TryGetValue(line.Name, out List<LetterDb.PersonRow> match))
                        match = persons.Where(p => Norm(p.CustomerName).IndexOf(line.Name, StringComparison.CurrentCultureIgnoreCase) >= 0).Take(30).ToList();
                    line.Matches = match;
                    line.Chosen = match.Count == 1 ? match[0] : null;
                    line.State = match.Count == 0 ? "پیدا نشد" : match.Count == 1 ? "پیدا شد" : match.Count + " نفر؛ انتخاب کنید";
                }
                lines.Add(line);
            }
            // Inside this class, Show() is the method below that rebuilds the grid; it does not
            // show the form.
            Show();
        }

        /// <summary>
        /// The lines list is shared state: Check rebuilds it, Show renders it, the grid events
        /// change Chosen and Free, and Summarize and Accept read it.
        /// </summary>
        private readonly List<Line> lines = new List<Line>();

        /// <summary>جدول نتیجه را از فهرست می‌سازد</summary>
        private void Show()
        {
            DataGridViewComboBoxColumn personColumn = (DataGridViewComboBoxColumn)grid.Columns["clmPerson"];
            grid.Rows.Clear();
            foreach (Line line in lines)
            {
                // The person cell starts as null; it gets its items and value only after the Tag
                // is set below.
                int row = grid.Rows.Add(line.Input, line.State, null, line.Free);
                DataGridViewRow dataRow = grid.Rows[row];
                dataRow.Tag = line;
                DataGridViewComboBoxCell combo = (DataGridViewComboBoxCell)dataRow.Cells[personColumn.Index];
                combo.Items.Clear();
                foreach (LetterDb.PersonRow p in line.Matches) combo.Items.Add(Describe(p));
                if (line.Chosen != null) combo.Value = Describe(line.Chosen);
                // The combo opens only when there is a real choice, that is, two or more matches.
                combo.ReadOnly = line.Matches.Count <= 1;
                // Free can be toggled only on a code line with no match, so name-only lines never
                // become free recipients.
                dataRow.Cells["clmFree"].ReadOnly = line.Matches.Count > 0 || line.Code == null;
                // Green means a person is chosen, the warning color means a choice is still
                // pending, and the danger color means no result.
                Color stateColor = line.Chosen != null ? CheckFormKit.Success : line.Matches.Count > 1 ? CheckFormKit.WarnInk : CheckFormKit.Danger;
                dataRow.Cells["clmState"].Style.ForeColor = stateColor;
                if (line.Matches.Count > 1 && line.Chosen == null) dataRow.DefaultCellStyle.BackColor = CheckFormKit.WarnBack;
            }
            Summarize();
        }

        private void Summarize()
        {
            int ok = lines.Count(l => l.Chosen != null);
            int free = lines.Count(l => l.Chosen == null && l.Free);
            // Every line that is neither a chosen person nor free counts as without a result,
            // including lines kept under keepMissing.
            int bad = lines.Count - ok - free;
            lblSummary.Text = clsDigits.Convert(lines.Count + " ردیف   •   " + ok + " شخص   •   " + free + " گیرنده آزاد   •   " + bad + " بدون نتیجه");
        }

        private void Accept()
        {
            // Pushes any open cell edit into its Line before the lines are read.
            grid.EndEdit();
            // Lets F2 work on freshly pasted text without a Check first.
            if (lines.Count == 0) Check();
            HashSet<long> used = new HashSet<long>();
            List<Recipient> list = new List<Recipient>();
            foreach (Line line in lines)
            {
                if (line.Chosen != null)
                {
                    // Duplicate persons are removed by CustomerID, so two lines pointing to the
                    // same person give one recipient. Free recipients are not removed this way.
                    if (used.Add(line.Chosen.CustomerID)) list.Add(Recipient.From(line.Chosen));
                }
                else if (line.Free || keepMissing)
                {
                    // A line without a code cannot become a recipient without a person.
                    if (line.Code == null) continue;
                    list.Add(new Recipient { NationalCode = line.Code, Name = line.Name });
                }
            }
            if (list.Count == 0)
            {
                AppMessageBox.Show(this, "هیچ ردیفی به شخص یا گیرنده آزاد نرسید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Counts the lines the loop above skipped for lack of a person or a code, to warn
            // before they are dropped.
            int empty = lines.Count(l => l.Chosen == null && !l.Free && !(keepMissing && l.Code != null));
            // Continuing needs an explicit Yes; any other answer keeps the dialog open with Result
            // unchanged.
            if (empty > 0 && AppMessageBox.Show(this, clsDigits.Convert(empty + " ردیف بدون نتیجه کنار گذاشته می\u200Cشود. ادامه می\u200Cدهید؟"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes) return;
            Result = list;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled here with KeyPreview so F2 and F5 work even while focus is inside the text
            // box or the grid.
            if (keyData == Keys.F2) { Accept(); return true; }
            if (keyData == Keys.F5) { Check(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>یک ردیف ورودی و شخص نظیرش</summary>
        private sealed class Line
        {
            /// <summary>
            /// Code stays null when the line had no code cell, and Name is stored normalized.
            /// </summary>
            public string Input, Code, Name;
            /// <summary>
            /// Starts as an empty list, so Count checks in Show and Summarize hold even for lines
            /// that never matched.
            /// </summary>
            public List<LetterDb.PersonRow> Matches = new List<LetterDb.PersonRow>();
            public LetterDb.PersonRow Chosen;
            public bool Free;
            public string State;
        }
    }
}
