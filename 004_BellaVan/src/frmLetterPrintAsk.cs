/*
 * Lets the user edit, just before printing, the custom field values that letters mark to be asked
 * at print time. Ask filters the letters and shows the dialog only when at least one issued letter
 * has such a field. The grid has one row per letter and one column per distinct field name, and
 * each row's Tag holds its letter. Accept reads the Tags back, writes the changed values into each
 * letter, and saves them in one batch with a change note.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// فیلدهایی که قالب آن‌ها را «هنگام چاپ» تعیین کرده، جلوی چاپ پرسیده می‌شوند؛ هر بار چاپ می‌شود عوضشان کرد ـ مثل شماره قرارداد.
    /// </summary>
    public class frmLetterPrintAsk : frmJaltelin
    {
        private readonly List<BellaVan.Letters.Letter> letters;
        private readonly List<BellaVan.Letters.LetterCustomField> fields;
        private DataGridView grid;

        /// <summary>
        /// Returns true when printing may go ahead, either because no letter needs input or because
        /// the user confirmed the dialog.
        /// </summary>
        internal static bool Ask(IWin32Window owner, List<BellaVan.Letters.Letter> letters)
        {
            List<BellaVan.Letters.Letter> atPrint = letters
                .Where(l => l.Status == BellaVan.Letters.LetterStatus.Issued
                            && BellaVan.Letters.LetterFields.AtPrintFields(l.Values).Count > 0).ToList();
            // With nothing to ask, no dialog is shown and printing goes ahead at once.
            if (atPrint.Count == 0) return true;
            using (frmLetterPrintAsk f = new frmLetterPrintAsk(atPrint))
                return f.ShowDialog(owner) == DialogResult.OK;
        }

        private frmLetterPrintAsk(List<BellaVan.Letters.Letter> letters)
        {
            this.letters = letters;
            fields = new List<BellaVan.Letters.LetterCustomField>();
            // Merges field lists across letters by name, keeping the first definition met. A later
            // letter's field with the same name but another type reuses that first definition.
            foreach (BellaVan.Letters.LetterCustomField f in letters.SelectMany(l => BellaVan.Letters.LetterFields.AtPrintFields(l.Values)))
                if (fields.All(x => x.Name != f.Name)) fields.Add(f);

            ModernFields = false;
            KeyPreview = true;
            Text = "مقدارهای هنگام چاپ";
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Width grows 170 per field column, and height grows 34 per letter row. For example, 3
            // fields give max(760, 840) = 840 and 10 letters give max(380, 570) = 570. Both are
            // then capped to the screen's working area less 40, and height is also capped at 720.
            ClientSize = new Size(Math.Min(Math.Max(760, 330 + fields.Count * 170), wa.Width - 40), Math.Min(Math.Max(380, 230 + letters.Count * 34), Math.Min(720, wa.Height - 40)));
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;
            Build();
            FormStyler.StyleShell(this);
        }

        private void Build()
        {
            int n = letters.Count;
            Panel card = CheckFormKit.Card(clsDigits.Convert(n + " نامه"), null, BellaVan.Letters.LetterKit.Accent);
            card.Margin = new Padding(8, 10, 8, 8);

            grid = CheckFormKit.Grid();
            grid.ReadOnly = false;
            grid.EditMode = DataGridViewEditMode.EditOnKeystroke;
            DataGridViewTextBoxColumn clmNumber = CheckFormKit.AddColumn(grid, "clmNumber", "شماره", 90);
            clmNumber.ReadOnly = true;
            DataGridViewTextBoxColumn clmTo = CheckFormKit.AddColumn(grid, "clmRecipient", "گیرنده", 180);
            clmTo.ReadOnly = true;
            clmTo.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            foreach (BellaVan.Letters.LetterCustomField f in fields)
            {
                // Column names are "fld:" plus the field name, and CopyDown and Accept use that
                // key to find the cells. For date fields only the header text gets an example
                // appended.
                DataGridViewTextBoxColumn c = CheckFormKit.AddColumn(grid, "fld:" + f.Name, f.Name + (f.Type == BellaVan.Letters.LetterFieldType.Date ? " (۱۴۰۵/۰۱/۳۱)" : ""), 160);
                c.DefaultCellStyle.BackColor = Color.FromArgb(255, 251, 235);
                c.MaxInputLength = 2000;
            }
            foreach (BellaVan.Letters.Letter l in letters)
            {
                List<string> own = BellaVan.Letters.LetterFields.AtPrintFields(l.Values).Select(f => f.Name).ToList();
                List<object> cells = new List<object> { clsDigits.Convert(l.NumberText), l.RecipientName };
                foreach (BellaVan.Letters.LetterCustomField f in fields)
                    cells.Add(own.Contains(f.Name) && l.Values.TryGetValue(f.Name, out string cur) ? clsDigits.Convert(cur ?? "") : "");
                int row = grid.Rows.Add(cells.ToArray());
                // Accept later casts this Tag back to the letter it updates.
                grid.Rows[row].Tag = l;
                foreach (BellaVan.Letters.LetterCustomField f in fields.Where(f => !own.Contains(f.Name)))
                {
                    DataGridViewCell cell = grid.Rows[row].Cells["fld:" + f.Name];
                    // Read-only cells mark fields the letter does not use. CopyDown leaves them
                    // unchanged and Accept skips them.
                    cell.ReadOnly = true;
                    cell.Style.BackColor = CheckFormKit.HeaderBack;
                }
            }
            // Puts the caret on the first editable column so typing starts there.
            if (grid.Rows.Count > 0 && fields.Count > 0)
                grid.CurrentCell = grid.Rows[0].Cells["fld:" + fields[0].Name];

            Panel body = CheckFormKit.CardBody(card);
            body.Controls.Add(grid);
            // Copy-down is offered only when there are several rows to copy into.
            if (letters.Count > 1)
                body.Controls.Add(BellaVan.Letters.LetterKit.Toolbar(new Control[] { BellaVan.Letters.LetterKit.ToolButton("این مقدار برای همه ردیف‌ها", 0xE8C8, BellaVan.Letters.LetterKit.Accent, CopyDown) }));

            TableLayoutPanel root = CheckFormKit.Root(new float[] { 0f });
            root.Controls.Add(card, 0, 0);

            Label note = new Label { Font = CheckFormKit.Regular(9f), Text = "روی خانه تایپ کنید؛ مقدار تازه در نامه ذخیره می‌شود   •   F2 چاپ" };
            KitButton ok = BellaVan.Letters.LetterKit.Button("btnOk", "چاپ با این مقدارها", "F2", 0xE749, true, Color.White, 190, Accept);
            KitButton cancel = BellaVan.Letters.LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
            Panel banner = CheckFormKit.Banner(Text, "فیلدهایی که قالب آن‌ها را «هنگام چاپ» تعیین کرده؛ هر بار چاپ می‌شود عوضشان کرد", BellaVan.Letters.LetterKit.Glyph(0xE749), BellaVan.Letters.LetterKit.Accent);

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(note, new Button[] { ok, cancel }));
            Controls.Add(banner);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            grid.Focus();
        }

        private void CopyDown()
        {
            // EndEdit commits a pending edit so the anchor's Value holds what is on screen.
            grid.EndEdit();
            DataGridViewCell anchor = grid.CurrentCell;
            // Works only from a field column, so the number and recipient columns are never
            // overwritten.
            if (anchor == null || !grid.Columns[anchor.ColumnIndex].Name.StartsWith("fld:", StringComparison.Ordinal)) return;
            foreach (DataGridViewRow row in grid.Rows)
                if (!row.Cells[anchor.ColumnIndex].ReadOnly)
                    row.Cells[anchor.ColumnIndex].Value = anchor.Value;
        }

        // مقدارهای تازه روی خود نامه نوشته می‌شوند (بقیه قالب دست‌نخورده می‌ماند)
        private void Accept()
        {
            grid.EndEdit();
            List<BellaVan.Letters.Letter> changed = new List<BellaVan.Letters.Letter>();
            System.Text.StringBuilder note = new System.Text.StringBuilder("تغییر مقدار هنگام چاپ:");
            foreach (DataGridViewRow row in grid.Rows)
            {
                BellaVan.Letters.Letter l = (BellaVan.Letters.Letter)row.Tag;
                List<string> diffs = new List<string>();
                foreach (BellaVan.Letters.LetterCustomField f in fields)
                {
                    DataGridViewCell cell = row.Cells["fld:" + f.Name];
                    if (cell.ReadOnly) continue;
                    // Each value is passed through FormatCustom before it is compared, so the
                    // stored text is the formatted form.
                    string text = BellaVan.Letters.LetterFields.FormatCustom(f, Convert.ToString(cell.Value));
                    l.Values.TryGetValue(f.Name, out string old);
                    // A missing or null old value counts as empty. A blank cell on a field with no
                    // value is therefore no change.
                    if ((old ?? "") != text) { l.Values[f.Name] = text; diffs.Add(f.Name + ": «" + old + "» ← «" + text + "»"); }
                }
                if (diffs.Count > 0)
                {
                    changed.Add(l);
                    note.Append(Environment.NewLine).Append("شماره ").Append(l.NumberText).Append(" (").Append(l.RecipientName).Append("): ").Append(string.Join("، ", diffs));
                }
            }
            // The letters' Values are already updated at this point. If the save returns false,
            // the dialog stays open without an OK result. The save is skipped when nothing
            // changed.
            if (changed.Count > 0 && !BellaVan.Letters.LetterDb.UpdateValues(changed, note.ToString())) return;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 confirms even while a cell is being edited, because Accept commits the edit
            // first.
            if (keyData == Keys.F2) { Accept(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
