/*
 * Lists persons from LetterDb, minus those already added, and lets the user filter by text and an
 * employee-only flag and tick any number of rows. Ticks live in the chosen set keyed by
 * CustomerID, not in the grid, because every filter change rebuilds the grid rows from persons and
 * restores each checkbox from that set. Accepting (button, F2, or Enter in the grid) fills Picked
 * with every ticked person, including ones hidden by the current filter. If nothing is ticked, a
 * message is shown and the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan
{
    /// <summary>افزودنِ چند تن به گیرنده\u200Cهای نامه از فهرست اشخاص.</summary>
    public class frmLetterPersons : frmJaltelin
    {
        private DataGridView grid;
        private TextBox txtSearch;
        private CheckBox chkEmployees;
        private Label lblCount;
        /// <summary>
        /// The full list after exclusion; the grid shows only a filtered subset of it.
        /// </summary>
        private List<LetterDb.PersonRow> persons = new List<LetterDb.PersonRow>();
        /// <summary>
        /// The authoritative selection, kept in sync by CellValueChanged; it outlives grid rebuilds
        /// and keeps ticks on rows the filter hides.
        /// </summary>
        private readonly HashSet<long> chosen = new HashSet<long>();
        private readonly HashSet<long> exclude;
        internal List<LetterDb.PersonRow> Picked { get; private set; }

        internal frmLetterPersons(IEnumerable<long> alreadyAdded)
        {
            // A null argument is treated as an empty list, so nobody is excluded.
            exclude = new HashSet<long>(alreadyAdded ?? new long[0]);
            ModernFields = false;
            KeyPreview = true;
            Text = "انتخاب گیرنده\u200Cها";
            var wa = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1000, wa.Width - 20), Math.Min(640, wa.Height - 40));
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;
            // Stays empty unless Accept finds at least one tick.
            Picked = new List<LetterDb.PersonRow>();
            Build();
            FormStyler.StyleShell(this);
        }

        private void Build()
        {
            lblCount = new Label();
            Panel card = CheckFormKit.Card("اشخاص", lblCount, LetterKit.Accent);
            card.Margin = new Padding(0, 10, 0, 8);
            lblCount.Width = 320;
            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f), Width = 360, Margin = new Padding(6, 4, 0, 0) };
            // Every keystroke rebuilds the whole grid.
            txtSearch.TextChanged += (s, e) => Apply();
            txtSearch.KeyDown += (s, e) =>
            {
                // Down or Enter moves focus to the grid only when it has rows; otherwise the key
                // is left alone.
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Return)
                {
                    if (grid.Rows.Count > 0)
                    {
                        e.Handled = e.SuppressKeyPress = true;
                        grid.Focus();
                    }
                }
            };
            chkEmployees = new CheckBox
            {
                Text = "فقط کارمندان",
                AutoSize = true,
                Font = CheckFormKit.Regular(9f),
                Margin = new Padding(14, 9, 0, 0),
                RightToLeft = RightToLeft.Yes
            };
            chkEmployees.CheckedChanged += (s, e) => Apply();
            FlowLayoutPanel toolbar = LetterKit.Toolbar(
                new Label { Text = "جستجو", AutoSize = true, Font = CheckFormKit.Regular(9f), Margin = new Padding(4, 9, 0, 0) },
                txtSearch,
                chkEmployees,
                LetterKit.ToolButton("تیک همه", 0xE710, CheckFormKit.Success, () => CheckAll(true)),
                LetterKit.ToolButton("برداشتن تیک\u200Cها", 0xE711, CheckFormKit.Danger, () => CheckAll(false))
            );

            grid = CheckFormKit.Grid();
            grid.ReadOnly = false;
            grid.MultiSelect = true;
            // Added first, so the handlers' checks for ColumnIndex 0 refer to this checkbox
            // column.
            DataGridViewCheckBoxColumn chk = new DataGridViewCheckBoxColumn { Name = "clmCheck", HeaderText = "", Width = 36 };
            grid.Columns.Add(chk);
            CheckFormKit.AddColumn(grid, "clmName", "نام", 220).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmCode", "کد", 80);
            CheckFormKit.AddColumn(grid, "clmNational", "کد ملی", 110);
            CheckFormKit.AddColumn(grid, "clmPersonal", "کد پرسنلی", 90);
            CheckFormKit.AddColumn(grid, "clmMobile", "موبایل", 110);
            CheckFormKit.AddColumn(grid, "clmWork", "نوع کار", 110);
            foreach (DataGridViewColumn c in grid.Columns)
                c.ReadOnly = !ReferenceEquals(c, chk);
            grid.CellContentClick += (s, e) =>
            {
                // A checkbox edit is not committed until the cell is left, so committing on click
                // makes CellValueChanged fire at once and update chosen and the count.
                if (e.RowIndex >= 0 && e.ColumnIndex == 0)
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            grid.CellValueChanged += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex != 0) return;
                var p = (LetterDb.PersonRow)grid.Rows[e.RowIndex].Tag;
                // Mono raises this while Rows.Add is still filling the row, before its Tag is set.
                if (p == null) return;
                // Comparing with Equals(..., true) makes a null cell value count as unticked.
                if (Equals(grid.Rows[e.RowIndex].Cells[0].Value, true)) chosen.Add(p.CustomerID); else chosen.Remove(p.CustomerID);
                ShowCount();
            };
            // Double-clicking any cell except the checkbox toggles the row; the checkbox itself is
            // handled by the content click.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex > 0) Toggle(grid.Rows[e.RowIndex]); };
            grid.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Space)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    // Each selected row is toggled on its own, so mixed rows flip in opposite
                    // directions.
                    foreach (DataGridViewRow r in grid.SelectedRows) Toggle(r);
                }
                else if (e.KeyCode == Keys.Return)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    // With nothing ticked, Enter first ticks the current row, so a single Enter
                    // adds the highlighted person; otherwise it accepts the existing ticks.
                    if (chosen.Count == 0 && grid.CurrentRow != null) Toggle(grid.CurrentRow);
                    Accept();
                }
            };
            Panel body = CheckFormKit.CardBody(card);
            body.Controls.Add(grid);
            body.Controls.Add(toolbar);

            var root = CheckFormKit.Root(new float[] { 0f });
            root.Controls.Add(card, 0, 0);
            var foot = new Label { Font = CheckFormKit.Regular(9f), Text = "Space یا دوبار کلیک: تیک   •   Enter یا F2: افزودن تیک\u200Cخورده\u200Cها" };
            var ok = LetterKit.Button("btnOk", "افزودن به گیرنده\u200Cها", "F2", 0xE710, true, Color.White, 200, Accept);
            var cancel = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
            Panel banner = CheckFormKit.Banner(Text, "اشخاص تعریف\u200Cشده در «معرفی اشخاص»؛ مشخصات کارمندی (کد پرسنلی، بیمه، شروع کار) از همان\u200Cجا می\u200Cآید",
                LetterKit.Glyph(0xE716), LetterKit.Accent);
            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(foot, ok, cancel));
            Controls.Add(banner);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // On failure the error is logged, persons stays an empty list and the grid shows
            // nothing.
            try { persons = LetterDb.Persons().Where(p => !exclude.Contains(p.CustomerID)).ToList(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "فهرست اشخاص نامه"); }
            Apply();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtSearch.Focus();
        }

        private void Apply()
        {
            string kw = txtSearch.Text.Trim();
            bool emp = chkEmployees.Checked;
            grid.SuspendLayout();
            // Clearing rows drops only the checkboxes; chosen still holds the ticks and each
            // re-added row takes its state from it.
            grid.Rows.Clear();
            foreach (LetterDb.PersonRow p in persons)
            {
                // With the employee filter on, rows whose IsEmployee is 0 are skipped.
                if (emp && p.IsEmployee == 0) continue;
                if (kw.Length > 0)
                {
                    // Name, code, national code, personnel code and mobile are searched; the work
                    // type is shown but not searched.
                    string hay = string.Join(" ", new object[] { p.CustomerName, p.CustomerCod, p.CustomerNationalCod, p.PeronalCode, p.CustomerMob });
                    if (!ArchiveKit.Matches(hay, kw)) continue;
                }
                int i = grid.Rows.Add(chosen.Contains(p.CustomerID), (p.CustomerName ?? "").Trim(), p.CustomerCod, p.CustomerNationalCod,
                    p.PeronalCode, p.CustomerMob, p.TypeOfWork);
                grid.Rows[i].Tag = p;
                // Inactive persons are greyed but can still be ticked.
                if (!p.Active) grid.Rows[i].DefaultCellStyle.ForeColor = CheckFormKit.Muted;
                // The list stops at 3000 rows; ticked persons past the cap stay in chosen and are
                // still returned.
                if (grid.Rows.Count >= 3000) break;
            }
            grid.ResumeLayout();
            ShowCount();
        }

        private void ShowCount()
        {
            lblCount.Text = clsDigits.Convert(grid.Rows.Count.ToString("#,0") + " نفر   •   " + chosen.Count.ToString("#,0") + " انتخاب\u200Cشده");
        }

        private void Toggle(DataGridViewRow r)
        {
            // A null or false cell becomes true, a true one becomes false; the new value reaches
            // chosen through CellValueChanged.
            r.Cells[0].Value = !Equals(r.Cells[0].Value, true);
        }

        private void CheckAll(bool on)
        {
            // Only the rows visible under the current filter are affected.
            foreach (DataGridViewRow r in grid.Rows) r.Cells[0].Value = on;
        }

        private void Accept()
        {
            // Commits any pending checkbox edit so chosen is current before it is read.
            grid.EndEdit();
            // Picked follows the order of persons, not the order in which rows were ticked.
            Picked = persons.Where(p => chosen.Contains(p.CustomerID)).ToList();
            if (Picked.Count == 0)
            {
                AppMessageBox.Show(this, "کسی تیک نخورده است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 is caught at form level so it accepts from the search box as well as the grid.
            if (keyData == Keys.F2) { Accept(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
