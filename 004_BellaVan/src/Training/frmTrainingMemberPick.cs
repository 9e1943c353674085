/*
 * Shows every member of the given course in a grid with a tick column and returns the ticked ones.
 * Ticks start from the preselected members, or from all members when none are given. Clicks,
 * double-clicks, Space and the three toolbar buttons change the ticks, and each change refreshes
 * the count label. When a positive copy count is passed, a copies box is added to the toolbar.
 * Accept, through the Continue button or F2, puts the ticked members in Result and the validated
 * copy count in Copies, then closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan.Training
{
    /// <summary>
    /// انتخاب چند نفر از شرکت‌کنندگان دورهٔ انتخاب‌شده برای صدور نامه.
    /// اعضا با ستون تیک انتخاب می‌شوند و در صورت نیاز تعداد نسخهٔ هر نفر هم پرسیده می‌شود.
    /// </summary>
    public class frmTrainingMemberPick : frmJaltelin
    {
        private readonly TrainingCourse course;
        private readonly DataGridView grid;
        private readonly Label lblMessage;
        private TextBox txtCopies;

        internal List<TrainingMember> Result { get; private set; }

        /// <summary>تعداد نسخه‌ چاپ ثابت آموزش؛ صفر یعنی این پنجره خودش تعداد را نمی‌پرسد.</summary>
        internal int Copies { get; private set; }

        internal frmTrainingMemberPick(string title, TrainingCourse course, IEnumerable<TrainingMember> preselected, int copies = 0)
        {
            // Copies keeps this value unless the copies box is shown and Accept reads a valid
            // number from it.
            Copies = copies;

            this.course = course;
            ModernFields = false;
            KeyPreview = true;
            Text = title;
            ClientSize = new Size(760, 560);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;

            grid = CheckFormKit.Grid();
            grid.Name = "grdMembers";
            grid.MultiSelect = true;
            grid.Columns.Add(new DataGridViewCheckBoxColumn
            {
                Name = "clmPick", HeaderText = "", Width = 44, SortMode = DataGridViewColumnSortMode.NotSortable
            });
            CheckFormKit.AddColumn(grid, "clmName", "نام", 200).DefaultCellStyle.Font = CheckFormKit.Bold(9F);
            CheckFormKit.AddColumn(grid, "clmCode", "کد ملی", 110);
            CheckFormKit.AddColumn(grid, "clmStatus", "وضعیت", 110);
            CheckFormKit.AddColumn(grid, "clmScore", "نمره", 70);
            CheckFormKit.AddColumn(grid, "clmCert", "شماره گواهی", 120).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // A null preselection ticks everyone; otherwise a member is ticked only if it compares
            // equal to an entry in course.Members, so entries that are not in the course are
            // ignored.
            var preset = new HashSet<TrainingMember>(preselected == null ? (IEnumerable<TrainingMember>)course.Members : preselected);
            foreach (TrainingMember m in course.Members)
            {
                int i = grid.Rows.Add(preset.Contains(m), m.Name, m.NationalCode, TrainingKit.Name(m.Status),
                                      m.Score.HasValue ? TrainingKit.Number(m.Score.Value) : "", m.CertificateNo);
                // The row Tag carries the member itself, so Set and Checked map rows back to
                // members without looking them up by name or code.
                grid.Rows[i].Tag = m;
            }

            // A single click toggles only on the tick column, and a double-click on any other
            // column toggles the row, so clicking a text cell once never changes a tick.
            grid.CellClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex == 0) Toggle(new[] { grid.Rows[e.RowIndex] }); };
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex > 0) Toggle(new[] { grid.Rows[e.RowIndex] }); };
            grid.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Space)
                {
                    // Suppressing the key press keeps the grid from also acting on Space after the
                    // toggle has run.
                    e.Handled = e.SuppressKeyPress = true;
                    Toggle(grid.SelectedRows.Cast<DataGridViewRow>().ToList());
                }
            };

            var card = CheckFormKit.Card("شرکت‌کنندگان دوره «" + course.Title + "»", null, TrainingKit.Accent);
            card.Margin = new Padding(0, 10, 0, 8);
            Panel body = CheckFormKit.CardBody(card);
            body.Controls.Add(grid);
            body.Controls.Add(LetterKit.Toolbar(
                                  LetterKit.ToolButton("همه", 59861, TrainingKit.Accent, () => Set(_ => true)),
                                  LetterKit.ToolButton("قبول‌شده‌ها", 60309, CheckFormKit.Success, () => Set(m => m.Status == MemberStatus.Passed)),
                                  LetterKit.ToolButton("هیچ", 59153, CheckFormKit.Danger, () => Set(_ => false)),
                                  new Label { AutoSize = true, Text = "Space: تیک ردیف‌ها", ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25F), Margin = new Padding(10, 9, 0, 0) }));

            if (copies > 0)
            {
                txtCopies = LetterKit.NumberBox("txtCopies", 2);
                txtCopies.Width = 54;
                txtCopies.Text = clsDigits.Convert(copies.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // The grid is not a FlowLayoutPanel, so the first one in the body is the toolbar
                // added above.
                var tools = body.Controls.OfType<FlowLayoutPanel>().First();
                Label lblCopies = new Label
                {
                    AutoSize = true,
                    Text = "تعداد نسخه هر نفر:",
                    ForeColor = CheckFormKit.Ink,
                    Font = CheckFormKit.Bold(8.75F),
                    Margin = new Padding(16, 9, 4, 0)
                };
                txtCopies.Margin = new Padding(0, 4, 0, 0);
                tools.Controls.Add(lblCopies);
                tools.Controls.Add(txtCopies);
                // The toolbar already holds three buttons and the hint label at indices 0–3; these
                // calls put the label and box right after the buttons and push the hint to the
                // end.
                tools.Controls.SetChildIndex(lblCopies, 3);
                tools.Controls.SetChildIndex(txtCopies, 4);
            }

            TableLayoutPanel root = CheckFormKit.Root(0F);
            root.Controls.Add(card, 0, 0);

            lblMessage = new Label { Font = CheckFormKit.Regular(9F), AutoEllipsis = true };
            var btnSave = LetterKit.Button("btnSaveJaltelin", "ادامه", "F2", 59214, true,
                                           Color.White, 110, Accept);
            var btnExit = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 59153,
                                           false, CheckFormKit.Danger, 110, Close);

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnExit, btnSave));

            FormStyler.StyleShell(this);
            Count();
        }

        private void Toggle(IList<DataGridViewRow> rows)
        {
            if (rows.Count == 0) return;
            // If every given row is already ticked, all are unticked; otherwise all are ticked.
            // For example, with two selected rows and one ticked, both become ticked. true.Equals
            // treats a null cell value as unticked.
            bool value = !rows.All(r => true.Equals(r.Cells[0].Value));
            foreach (DataGridViewRow r in rows) r.Cells[0].Value = value;
            Count();
        }

        private void Set(Func<TrainingMember, bool> rule)
        {
            foreach (DataGridViewRow r in grid.Rows) r.Cells[0].Value = rule((TrainingMember)r.Tag);
            Count();
        }

        private List<TrainingMember> Checked()
        {
            // Only cells holding exactly true count, so unset or false cells are left out.
            return grid.Rows.Cast<DataGridViewRow>().Where(r => true.Equals(r.Cells[0].Value)).Select(r => (TrainingMember)r.Tag).ToList();
        }

        private void Count()
        {
            // The message reports the ticked count against the course's full member count, for
            // example "3 of 12".
            LetterKit.Say(lblMessage, clsDigits.Convert(Checked().Count + " نفر از " + course.Members.Count + " نفر انتخاب شده"), true);
        }

        private void Accept()
        {
            Result = Checked();
            // Result is still set to the empty list before returning, so it never keeps the
            // members from an earlier successful accept.
            if (Result.Count == 0) { LetterKit.Say(lblMessage, "کسی انتخاب نشده است.", false); return; }

            if (txtCopies != null)
            {
                int copies;
                // Digits typed in the local script are converted by Latin before parsing; anything
                // outside 1–99 keeps the dialog open and moves focus to the box.
                if (!int.TryParse(LetterKit.Latin(txtCopies.Text), out copies) || copies < 1 || copies > 99)
                {
                    LetterKit.Say(lblMessage, "تعداد نسخه باید عددی از ۱ تا ۹۹ باشد.", false);
                    txtCopies.Focus();
                    return;
                }
                Copies = copies;
            }

            // Setting DialogResult on a modal form closes it and hands OK back to the caller.
            DialogResult = DialogResult.OK;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 is caught at form level so it accepts whichever control has focus, matching the
            // Continue button's shortcut.
            if (keyData == Keys.F2) { Accept(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
