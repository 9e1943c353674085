/*
 * Manages letter titles, each with its own prefix and its own numbering, through a grid of saved
 * titles beside an edit card. Selecting a grid row loads that title into the edit fields. Saving
 * or deleting calls LetterDb and then rebuilds the grid through Reload, which selects a title by
 * id. The list, the title being edited (`current`, null for a new one) and the `loading` flag are
 * shared by every handler. Insert and F2 are caught for the whole form, while Enter and Delete act
 * only inside the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Letters;

namespace BellaVan
{
    /// <summary>
    /// مدیریت سرفصل‌های نامه. هر سرفصل شماره‌گذاری جدا با پیشوند خودش دارد.
    /// </summary>
    public class frmLetterTitles : frmJaltelin
    {
        /// <summary>
        /// Both sizes are clamped to the primary screen's working area. For example, a 1024×728
        /// area gives a client size of min(980, 1004) by min(600, 688), which is 980×600.
        /// BuildLayout creates every control that OnLoad and the handlers use later.
        /// </summary>
        public frmLetterTitles()
        {
            this.ModernFields = false;
            this.KeyPreview = true;
            Text = "سرفصل نامه‌ها";
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(980, wa.Width - 20), Math.Min(600, wa.Height - 40));
            MinimumSize = new Size(Math.Min(820, wa.Width - 20), Math.Min(500, wa.Height - 40));
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            ShowInTaskbar = false;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// This holds the list from the last Reload. DoSave checks for duplicate names against it,
        /// so it reflects the database only as of that reload.
        /// </summary>
        private List<LetterTitle> titles = new List<LetterTitle>();
        private DataGridView grid;
        private TextBox txtName, txtPrefix, txtStart, txtDescription;
        private Label lblSample, lblMessage, lblCount;
        private KitButton btnSave, btnNew, btnDelete;
        private Panel editCard;
        private FieldPanel fields;
        /// <summary>
        /// This is null while a new title is being entered. Only Show assigns it, and DoSave and
        /// DoDelete branch on it.
        /// </summary>
        private LetterTitle current;
        /// <summary>
        /// This is true while Reload refills the grid. It stops SelectionChanged from calling Show
        /// for rows that are still being added.
        /// </summary>
        private bool loading;

        private void BuildLayout()
        {
            Color accent = LetterKit.Accent;

            lblCount = new Label();
            Panel listCard = CheckFormKit.Card("سرفصل‌ها", lblCount, accent);
            listCard.Margin = new Padding(8, 10, 0, 8);
            lblCount.Width = 160;
            grid = CheckFormKit.Grid();
            grid.Name = "grdTitles";
            DataGridViewTextBoxColumn colName = CheckFormKit.AddColumn(grid, "clmName", "سرفصل", 160);
            colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colName.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
            CheckFormKit.AddColumn(grid, "clmPrefix", "پیشوند", 90);
            CheckFormKit.AddColumn(grid, "clmNext", "شماره بعدی", 100);
            CheckFormKit.AddColumn(grid, "clmLetters", "نامه", 70);
            // A row's Tag holds its LetterTitle, so a selection change shows that object directly
            // without any lookup.
            grid.SelectionChanged += delegate
            {
                if (!loading && grid.CurrentRow != null)
                    Show(grid.CurrentRow.Tag as LetterTitle);
            };
            grid.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // Suppressing Enter stops the grid from moving to the next row, so Enter jumps to
                // the name field to edit the selected title instead.
                if (e.KeyCode == Keys.Return)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    txtName.Focus();
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    e.Handled = true;
                    DoDelete();
                }
            };
            CheckFormKit.CardBody(listCard).Controls.Add(grid);

            editCard = CheckFormKit.Card("مشخصات سرفصل", null, accent);
            editCard.Margin = new Padding(0, 10, 8, 8);
            txtName = new TextBox { Name = "txtName", RightToLeft = RightToLeft.Yes, MaxLength = 150 };
            txtPrefix = new TextBox
            {
                Name = "txtPrefix",
                RightToLeft = RightToLeft.No,
                TextAlign = HorizontalAlignment.Center,
                MaxLength = 30
            };
            txtStart = LetterKit.NumberBox("txtStartNumber", 9);
            txtDescription = new TextBox
            {
                Name = "txtDescription",
                RightToLeft = RightToLeft.Yes,
                MaxLength = 500,
                Multiline = true,
                AcceptsReturn = true,
                ScrollBars = ScrollBars.Vertical
            };
            fields = new FieldPanel();
            fields.Add(0, "نام سرفصل (مثلاً اداری، مالی، احکام ماموریت)", txtName, 0, 0);
            fields.Add(1, "پیشوند شماره", txtPrefix, 150, 0);
            fields.Add(1, "اولین شماره", txtStart, 120, 0);
            fields.Add(2, "توضیح", txtDescription, 0, 80);
            // The sample depends only on the prefix and the start number, so only those two boxes
            // refresh it.
            txtPrefix.TextChanged += delegate { ShowSample(); };
            txtStart.TextChanged += delegate { ShowSample(); };
            lblSample = new Label
            {
                Dock = DockStyle.Top,
                Height = 64,
                Padding = new Padding(16, 6, 16, 6),
                Font = CheckFormKit.Regular(8.75f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopLeft,
                BackColor = Color.White
            };
            Panel editBody = CheckFormKit.CardBody(editCard);
            editBody.BackColor = Color.White;
            editBody.Controls.Add(lblSample);
            editBody.Controls.Add(fields);

            TableLayoutPanel center = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = 1,
                RightToLeft = RightToLeft.Yes,
                Margin = new Padding(0)
            };
            // Two equal halves are separated by a fixed 10-pixel column that holds the splitter.
            center.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            center.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            center.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            center.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            center.Controls.Add(listCard, 0, 0);
            center.Controls.Add(new ColumnSplitter(center, 1, "Titles.split"), 1, 0);
            center.Controls.Add(editCard, 2, 0);

            TableLayoutPanel root = CheckFormKit.Root(0);
            root.Controls.Add(center, 0, 0);

            lblMessage = new Label { Font = CheckFormKit.Regular(9F), AutoEllipsis = true };
            btnSave = LetterKit.Button("btnSaveJaltelin", "ذخیره", "F2", 59214, true, Color.White, 140, DoSave);
            btnNew = LetterKit.Button("btnNewJaltelin", "سرفصل تازه", "Insert", 59152, false, CheckFormKit.Accent,
                150, NewTitle);
            btnDelete = LetterKit.Button("btnDeleteJaltelin", "حذف", null, 59213, false, CheckFormKit.Danger,
                110, DoDelete);
            KitButton btnExit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 59153, false,
                CheckFormKit.Danger, 110, Close);

            Panel banner = CheckFormKit.Banner(Text,
                "هر سرفصل شماره‌گذاری جدا با پیشوند خودش دارد   •   F2 ذخیره   •   Insert سرفصل تازه",
                LetterKit.Glyph(59628), accent);
            Controls.Add(root);

            Panel footer = CheckFormKit.Footer(lblMessage, btnSave, btnNew, btnDelete, btnExit);
            Controls.Add(footer);
            Controls.Add(banner);

            clsDocActions actions = clsDocActions.AttachFooter(this, footer, btnExit, btnSave, btnNew, btnDelete);
            actions.Glyph = LetterKit.Glyph(59628);
            actions.Accent = accent;
            // Title and Subtitle are lambdas, so they read Text and `current` each time they are
            // asked for, not once when the form is built.
            actions.Title = () => Text;
            actions.Subtitle = () => current == null ? "سرفصل تازه" : current.Name;
            CheckFormKit.AddBannerActions(banner, actions);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reload(0) selects a row only if some title has Id 0. Otherwise the form opens in
            // new-title mode.
            fields.Arrange();
            Reload(0);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtName.Focus();
        }

        /// <summary>بارگذاری دوباره فهرست و انتخاب سرفصل موردنظر.</summary>
        private void Reload(int selectId)
        {
            try
            {
                // A read failure is logged and leaves an empty list, so the form still opens
                // instead of throwing.
                titles = LetterDb.Titles();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن سرفصل نامه‌ها");
                titles = new List<LetterTitle>();
            }

            loading = true;
            grid.Rows.Clear();
            foreach (LetterTitle t in titles)
            {
                // The "next number" column combines the prefix with SafePeek, so a failed peek
                // shows the start number rather than breaking the whole list.
                int i = grid.Rows.Add(t.Name, t.Prefix, LetterDb.NumberText(t.Prefix, SafePeek(t)),
                    t.Letters.ToString("#,0"));
                grid.Rows[i].Tag = t;
            }

            loading = false;
            // The "#,0" format adds group separators, so 1234 titles reads "1,234".
            lblCount.Text = clsDigits.Convert(titles.Count.ToString("#,0") + " سرفصل");

            // Setting CurrentCell can itself raise SelectionChanged now that `loading` is false.
            // Show is still called explicitly, so the edit card is filled either way.
            LetterTitle pick = titles.FirstOrDefault(t => t.Id == selectId);
            if (pick != null)
            {
                foreach (DataGridViewRow row in grid.Rows)
                    if (row.Tag == pick)
                        grid.CurrentCell = row.Cells[0];

                Show(pick);
            }
            else
            {
                // If no title matches the id, no row stays highlighted and the edit card switches
                // to a blank new title.
                grid.ClearSelection();
                Show(null);
            }
        }

        /// <summary>
        /// This falls back to the title's StartNumber if LetterDb.PeekNumber throws, so grid
        /// filling and sample updates never fail on a numbering error.
        /// </summary>
        private static long SafePeek(LetterTitle t)
        {
            try { return LetterDb.PeekNumber(t); }
            catch (Exception) { return t.StartNumber; }
        }

        /// <summary>نمایش یک سرفصل در فرم ویرایش.</summary>
        private void Show(LetterTitle t)
        {
            current = t;
            txtName.Text = t == null ? "" : t.Name;
            txtPrefix.Text = t == null ? "" : t.Prefix;
            // Invariant culture keeps the text parseable by the long.TryParse calls in ShowSample
            // and DoSave.
            txtStart.Text = (t == null ? 1 : t.StartNumber).ToString(CultureInfo.InvariantCulture);
            txtDescription.Text = t == null ? "" : t.Description;
            CheckFormKit.SetCardTitle(editCard, t == null ? "سرفصل تازه" : "اصلاح سرفصل «" + t.Name + "»");
            btnDelete.Enabled = t != null;
            ShowSample();
        }

        /// <summary>نمونهٔ شمارهٔ بعدی که این سرفصل می‌گیرد.</summary>
        private void ShowSample()
        {
            long start;
            // Text that does not parse, or any value below 1 (for example "0"), becomes 1. DoSave
            // uses the same rule, so the sample matches what gets saved.
            if (!long.TryParse(LetterKit.Latin(txtStart.Text), out start) || start < 1)
                start = 1;

            // An existing title is peeked using the typed start number, and the larger of the two
            // values wins. A typed start of 50 against a peek of 12 shows 50, while a start of 5
            // shows 12. A new title shows the start number as it is.
            long next = current == null ? start : Math.Max(start, SafePeek(new LetterTitle
            {
                Id = current.Id,
                StartNumber = start
            }));
            lblSample.Text = clsDigits.Convert(
                "شماره نامه بعدی این سرفصل: " + LetterDb.NumberText(txtPrefix.Text.Trim(), next)
                + "\nپیشوند می‌تواند سال یا نشانه واحد باشد، مثلاً «1405/اد/». "
                + "شماره نامه‌های حذف‌شده دوباره داده نمی‌شود.");
        }

        private void NewTitle()
        {
            // Clearing the selection before Show(null) keeps a highlighted row from appearing to
            // belong to the blank form.
            grid.ClearSelection();
            Show(null);
            txtName.Focus();
        }

        private void DoSave()
        {
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                AppMessageBox.Show(this, "نام سرفصل را بنویسید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtName.Focus();
                return;
            }

            // Names are compared ignoring case in the current culture. The title being edited is
            // excluded by reference, so saving it under its own name is allowed.
            if (titles.Any(x => x != current && string.Equals(x.Name, name, StringComparison.CurrentCultureIgnoreCase)))
            {
                AppMessageBox.Show(this, "سرفصل «" + name + "» از قبل هست.", Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                txtName.Focus();
                return;
            }

            long start;
            if (!long.TryParse(LetterKit.Latin(txtStart.Text), out start) || start < 1)
                start = 1;

            // Id 0 marks a new title, and an existing title keeps its id, so the same call serves
            // both insert and update.
            int id = LetterDb.SaveTitle(new LetterTitle
            {
                Id = current == null ? 0 : current.Id,
                Name = name,
                Prefix = txtPrefix.Text.Trim(),
                StartNumber = start,
                Description = txtDescription.Text.Trim()
            });
            // A returned id of 0 is treated as failure. The typed values stay on screen so they
            // can be saved again.
            if (id == 0)
            {
                LetterKit.Say(lblMessage, "ذخیره نشد.", false);
                return;
            }

            // This is captured before Reload, because Reload calls Show and replaces `current`.
            bool edited = current != null;
            Reload(id);
            LetterKit.Say(lblMessage, edited ? "سرفصل «" + name + "» اصلاح شد." : "سرفصل «" + name + "» ثبت شد.", true);
        }

        private void DoDelete()
        {
            if (current == null)
                return;

            if (AppMessageBox.Show(this, "سرفصل «" + current.Name + "» حذف شود؟", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                != DialogResult.Yes)
                return;

            // The name is copied before Reload(0) clears `current`, so the success message can
            // still use it.
            string name = current.Name;
            // A non-null result is a message explaining why the title was not deleted. The message
            // is shown and the grid is left as it is.
            string reason = LetterDb.DeleteTitle(current);
            if (reason != null)
            {
                AppMessageBox.Show(this, reason, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Reload(0) after a deletion normally leaves the form in new-title mode.
            Reload(0);
            LetterKit.Say(lblMessage, "سرفصل «" + name + "» حذف شد.", true);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // This runs before the focused control sees the key, so Insert and F2 work even from
            // inside a text box. Delete is not caught here, so it still edits text normally
            // outside the grid.
            switch (keyData)
            {
                case Keys.Insert:
                    NewTitle();
                    return true;
                case Keys.F2:
                    DoSave();
                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
