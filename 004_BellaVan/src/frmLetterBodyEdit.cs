/*
 * Shows one rich-text body in an editor for editing, optionally on letter paper, with a side
 * palette of fields and snippets when a template is given. Confirming with the button or F2 copies
 * the editor's RTF into Rtf and closes with OK. The revert button also closes with OK but leaves
 * Rtf unset and sets Reverted, so a caller must check Reverted before reading Rtf. AllowRevert has
 * to be set before the form loads, because the revert button's visibility is read only in the Load
 * handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan
{
    /// <summary>ویرایشگر متن یک گیرنده؛ روی سربرگ و با پالت جای خالی\u200Cها.</summary>
    public class frmLetterBodyEdit : frmJaltelin
    {
        /// <summary>
        /// Holds the text being edited; its RTF is copied out only in Accept, so cancel or revert
        /// discard every edit.
        /// </summary>
        private readonly RtfEditor editor;
        internal string Rtf { get; private set; }
        /// <summary>
        /// True only when the dialog closed through the revert button; Rtf then keeps its default
        /// null.
        /// </summary>
        internal bool Reverted { get; private set; }
        /// <summary>
        /// Read once, in the Load handler; changing it after the form has loaded has no effect.
        /// </summary>
        internal bool AllowRevert { get; set; }

        internal frmLetterBodyEdit(string title, string rtf, LetterPaper paper, LetterTemplate template)
        {
            ModernFields = false;
            KeyPreview = true;
            Text = title;
            var wa = Screen.PrimaryScreen.WorkingArea;
            // The size is capped at 1200x820 but shrinks to fit the screen, e.g. a 1024x768
            // working area gives 1004x728.
            ClientSize = new Size(Math.Min(1200, wa.Width - 20), Math.Min(820, wa.Height - 40));
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            editor = new RtfEditor();
            editor.Rtf = rtf;
            // A null paper leaves the editor's own default page, and the paper cannot be changed
            // from this dialog.
            if (paper != null) editor.SetPaper(paper);
            editor.PaperEditable = false;
            Panel er = CheckFormKit.Card("متن", null, LetterKit.Accent);
            // One side margin drops to 0 when a splitter and palette column sit next to the editor
            // card.
            er.Margin = new Padding(8, 10, template == null ? 8 : 0, 8);
            CheckFormKit.CardBody(er).Controls.Add(editor);

            // One column with no template; with one, three columns: editor, splitter, palette.
            var split = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = template == null ? 1 : 3, RowCount = 1, RightToLeft = RightToLeft.Yes };
            split.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            split.Controls.Add(er, 0, 0);
            if (template != null)
            {
                var palette = CheckFormKit.Card("جای خالی\u200Cها", null, LetterKit.Accent);
                palette.Margin = new Padding(0, 10, 8, 8);
                TreeView tv = FieldPalette.Create(node =>
                {
                    // A snippet node replaces the current selection with the snippet's RTF, a
                    // string tag is inserted as a field, and any other tag does nothing.
                    if (node.Tag is LetterSnippet sn) editor.Cur.SelectedRtf = sn.Body;
                    else if (node.Tag is string) editor.InsertField((string)node.Tag);
                });
                // If filling the palette fails, the error is logged and the dialog still opens
                // with an empty tree.
                try { FieldPalette.Fill(tv, template.Kind, TemplateMode.Text, template.Fields, LetterDb.Snippets(), null, null); }
                catch (Exception ex) { clsErrorLog.Write(ex, "فهرست جای خالی\u200Cها در ویرایش متن"); }
                CheckFormKit.CardBody(palette).Controls.Add(tv);
                // The splitter and palette get fixed widths (10 and 260), and the editor's percent
                // column takes the rest.
                split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10));
                split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 260));
                split.Controls.Add(new ColumnSplitter(split, 1, "BodyEdit.split"), 1, 0);
                split.Controls.Add(palette, 2, 0);
            }

            var root = CheckFormKit.Root(new float[] { 0f });
            root.Controls.Add(split, 0, 0);
            var foot = new Label { Font = CheckFormKit.Regular(9f), Text = template == null ? "متن همین نامه؛ شماره و گیرنده عوض نمی\u200Cشود" : "فقط برای همین صدور؛ قالب اصلی دست نمی\u200Cخورد" };
            var ok = LetterKit.Button("btnOk", "تایید", "F2", 0xE74E, true, Color.White, 130, Accept);
            // Closes with OK without copying the editor text into Rtf.
            KitButton revert = LetterKit.Button("btnRevert", "متن قالب", null, 0xE7A7, false, CheckFormKit.Accent, 130, () => { Reverted = true; DialogResult = DialogResult.OK; Close(); });
            var cancel = LetterKit.Button("btnExitJaltelin", "انصراف", "Esc", 0xE711, false, CheckFormKit.Danger, 110, Close);
            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(foot, ok, revert, cancel));
            // Visibility is deferred to Load so a caller can set AllowRevert between construction
            // and showing.
            Load += (s, e) => revert.Visible = AllowRevert;
            FormStyler.StyleShell(this);
        }

        private void Accept()
        {
            Rtf = editor.Rtf;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 is handled at form level so it confirms even while the editor has focus.
            if (keyData == Keys.F2) { Accept(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
