/*
 * Builds a modal dialog that gathers cheque report criteria: a view choice, four text filters and
 * three optional from/to date ranges. The constructor lays out the controls, then loads a starting
 * Criteria (a new one when null) into them through Fill. Accept, reached from the show button,
 * Enter, F5 or Ctrl+Enter, checks every date box, copies the trimmed values into Result and closes
 * the dialog with OK. ClearFilters refills the boxes from an empty Criteria but keeps the chosen
 * view, and ProcessCmdKey maps the keyboard shortcuts onto these same methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan.Forms_Report
{
    /// <summary>
    /// Filter panel for the "Document Report".
    ///
    /// Each item has its own row, with the caption on the right and the box on the left, and a
    /// dropdown menu for the type of report. Tab moves between the boxes in order; keyboard
    /// shortcuts show, clear and pick the report type.
    /// </summary>
    public class frmCheckReportFilter : frmJaltelin
    {
        static readonly Color PageBack = Color.FromArgb(243, 245, 249);
        static readonly Color CardBorder = Color.FromArgb(226, 232, 240);
        static readonly Color TextDark = Color.FromArgb(15, 23, 42);
        static readonly Color TextMuted = Color.FromArgb(100, 116, 139);
        static readonly Color BlueAccent = Color.FromArgb(37, 99, 235);

        /// <summary>Result selected by the user (null if the user cancels).</summary>
        public CheckReports.Criteria Result { get; private set; }

        /// <summary>
        /// DropDownList lets the user pick only items from CheckReports.Views, and the selected
        /// index is what goes into Criteria.View.
        /// </summary>
        readonly ComboBox cmbView = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly TextBox txtOwner = new TextBox(), txtRecipient = new TextBox();
        readonly TextBox txtBank = new TextBox(), txtJari = new TextBox();
        /// <summary>
        /// Each range pair gets ReportStart for its "from" box and ReportEnd for its "to" box as
        /// the role handed to clsDateInput.MarkOptional.
        /// </summary>
        readonly MaskedTextBox dueFrom = NewDate(DateRole.ReportStart), dueTo = NewDate(DateRole.ReportEnd);
        readonly MaskedTextBox receiveFrom = NewDate(DateRole.ReportStart), receiveTo = NewDate(DateRole.ReportEnd);
        readonly MaskedTextBox transferFrom = NewDate(DateRole.ReportStart), transferTo = NewDate(DateRole.ReportEnd);

        public frmCheckReportFilter(CheckReports.Criteria start)
        {
            // BuildUi must run before Fill, because Fill sets cmbView.SelectedIndex, and setting
            // index 0 on a combo with no items yet throws.
            BuildUi();
            Fill(start ?? new CheckReports.Criteria());
        }

        static MaskedTextBox NewDate(DateRole role)
        {
            // Dates are typed left to right.
            var box = new MaskedTextBox
            {
                Masked = Mask.Date,
                Text = "13",
                TextAlign = HorizontalAlignment.Center,
                RightToLeft = RightToLeft.No
            };
            // Optional: blank means no limit on that side.
            clsDateInput.MarkOptional(box, role);
            return box;
        }

        void BuildUi()
        {
            SuspendLayout();
            Text = "گزارش اسناد - فیلتر";
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            RightToLeft = RightToLeft.Yes;
            // Text flows right to left, but the form's layout is not mirrored; the table and
            // button panel set RightToLeft themselves.
            RightToLeftLayout = false;
            BackColor = PageBack;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 560);
            KeyPreview = true;

            var content = new Panel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(16, 16, 16, 0)
            };

            var card = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            card.Paint += (s, e) =>
            {
                using (var p = new Pen(CardBorder))
                    e.Graphics.DrawRectangle(p, 0, 0, card.Width - 1, card.Height - 1);
            };

            // Column 0 holds captions, column 1 the main input, column 2 the "until" label and
            // column 3 the second range box. For example, 560 wide minus 16+16 content padding and
            // 16+16 table padding leaves 496, and 496 - 120 - 34 = 342, so each percent column
            // gets about 171.
            var table = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(16, 12, 16, 8),
                ColumnCount = 4,
                BackColor = Color.White
            };
            // Two columns are a pair of (Caption | Input): the wider area is the input, and the middle column is for "until".
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 34));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            // The order of CheckReports.Views fixes the view indices, so it also decides which
            // Ctrl+digit picks which view.
            cmbView.Items.AddRange(CheckReports.Views);
            // Each AddWide or AddRange call appends one table row, so this sequence is the
            // top-to-bottom order on screen.
            AddWide(table, "نوع گزارش:", cmbView);
            AddWide(table, "صاحب چک:", txtOwner);
            AddWide(table, "گیرنده:", txtRecipient);
            AddWide(table, "بانک:", txtBank);
            AddWide(table, "حساب جاری:", txtJari);
            AddRange(table, "سررسید از:", dueFrom, dueTo);
            AddRange(table, "تاریخ دریافت از:", receiveFrom, receiveTo);
            AddRange(table, "تاریخ واگذاری از:", transferFrom, transferTo);

            card.Controls.Add(table);
            content.Controls.Add(card);

            var lblHint = new Label
            {
                Text = "تاریخ\u200Cها بازه\u200Cای هستند؛ خالی یعنی بدون محدودیت.\r\n" +
                       "F5: نمایش  |  Ctrl+Delete: پاک کردن  |  Ctrl+1 تا Ctrl+6: نوع گزارش  |  Esc: انصراف",
                ForeColor = TextMuted,
                Dock = DockStyle.Top,
                Height = 64,
                Padding = new Padding(0, 6, 0, 0),
                AutoSize = false
            };

            var btnShow = NewButton("نمایش گزارش (F5)", true);
            var btnClear = NewButton("پاک کردن فیلترها", false);
            var btnCancel = NewButton("انصراف", false);
            // Clearing and cancelling need no validation of the boxes.
            btnClear.CausesValidation = false;
            btnCancel.CausesValidation = false;

            var flow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                WrapContents = false
            };
            flow.Controls.AddRange(new Control[] { btnShow, btnClear, btnCancel });

            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 130, Padding = new Padding(16, 0, 16, 12) };
            bottom.Controls.Add(flow);
            bottom.Controls.Add(lblHint);

            btnShow.Click += (s, e) => Accept();
            btnClear.Click += (s, e) => ClearFilters();
            // Cancel only sets DialogResult; Result is left untouched.
            btnCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;

            // Enter triggers btnShow, which runs Accept; the button has no DialogResult of its
            // own, so a failed date check keeps the dialog open.
            AcceptButton = btnShow;
            CancelButton = btnCancel;

            Controls.Add(content);
            Controls.Add(bottom);
            ResumeLayout(true);
        }

        void ClearFilters()
        {
            // Keeps the current view, with no selection (-1) mapped to the first view, while every
            // other filter is reset.
            Fill(new CheckReports.Criteria { View = cmbView.SelectedIndex < 0 ? 0 : cmbView.SelectedIndex });
        }

        // The form itself handles the shortcuts, so they work regardless of the focus.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled, so the focused control never receives it.
            if (keyData == Keys.F5 || keyData == (Keys.Control | Keys.Enter))
            {
                Accept();
                return true;
            }
            if (keyData == (Keys.Control | Keys.Delete))
            {
                ClearFilters();
                return true;
            }
            // Control is a modifier bit above the key code and D1 to D9 are consecutive, so this
            // range matches exactly Ctrl+1 to Ctrl+9.
            if (keyData >= (Keys.Control | Keys.D1) && keyData <= (Keys.Control | Keys.D9))
            {
                // For Ctrl+3 the key code is D3, and D3 - D1 = 2 selects the third view; an index
                // past the item count falls through to the base handling.
                int i = (int)(keyData & Keys.KeyCode) - (int)Keys.D1;
                if (i < cmbView.Items.Count) { cmbView.SelectedIndex = i; return true; }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The primary button is filled with the accent blue, and the others are white with the
        /// light card border.
        /// </summary>
        static Button NewButton(string text, bool primary)
        {
            return new Button
            {
                Text = text,
                Size = new Size(120, 34),
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                BackColor = primary ? BlueAccent : Color.White,
                ForeColor = primary ? Color.White : TextDark,
                UseVisualStyleBackColor = false,
                FlatAppearance = { BorderColor = primary ? BlueAccent : CardBorder }
            };
        }

        static Label NewCaption(string text)
        {
            return new Label
            {
                Text = text,
                ForeColor = TextMuted,
                AutoSize = false,
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleRight
            };
        }

        // Single-cell pair: caption + box, spanning 4 columns.
        static void AddWide(TableLayoutPanel table, string caption, Control box)
        {
            const int rowHeight = 44;
            // RowCount++ returns the old count, which becomes the new row's index; adding one
            // RowStyle per row keeps the styles aligned with the rows.
            int row = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, rowHeight));
            box.Dock = DockStyle.Fill;
            box.Margin = new Padding(3, 5, 3, 5);
            table.Controls.Add(NewCaption(caption), 0, row);
            table.Controls.Add(box, 1, row);
            // Spanning three columns lets a single box cover the input, "until" and second input
            // columns.
            table.SetColumnSpan(box, 3);
        }

        // Two-cell pair: caption + "from" box, "until" text + "to" box.
        static void AddRange(TableLayoutPanel table, string caption, Control from, Control to)
        {
            int row = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 44));
            from.Dock = to.Dock = DockStyle.Fill;
            from.Margin = to.Margin = new Padding(3, 5, 3, 5);
            table.Controls.Add(NewCaption(caption), 0, row);
            table.Controls.Add(from, 1, row);
            var lblTo = NewCaption("تا");
            lblTo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            table.Controls.Add(lblTo, 2, row);
            table.Controls.Add(to, 3, row);
        }

        void Fill(CheckReports.Criteria c)
        {
            // An out-of-range view from the caller falls back to the first item instead of
            // throwing.
            cmbView.SelectedIndex = c.View >= 0 && c.View < cmbView.Items.Count ? c.View : 0;
            // Assigning null to a TextBox's Text shows an empty box, so a Criteria with unset
            // strings fills cleanly.
            txtOwner.Text = c.Owner;
            txtRecipient.Text = c.Recipient;
            txtBank.Text = c.Bank;
            txtJari.Text = c.Jari;
            SetDate(dueFrom, c.DueFrom);
            SetDate(dueTo, c.DueTo);
            SetDate(receiveFrom, c.ReceiveFrom);
            SetDate(receiveTo, c.ReceiveTo);
            SetDate(transferFrom, c.TransferFrom);
            SetDate(transferTo, c.TransferTo);
        }

        /// <summary>
        /// Blank or whitespace-only values clear the box; any other value is trimmed before it is
        /// shown.
        /// </summary>
        static void SetDate(MaskedTextBox box, string value)
        {
            ((Control)box).Text = string.IsNullOrWhiteSpace(value) ? "" : value.Trim();
        }

        // Accepted as is if the date can be parsed; otherwise empty.
        static string DateValue(MaskedTextBox box)
        {
            // Text that does not parse becomes "", meaning no limit, so a box still holding only a
            // year prefix adds no filter.
            return CheckReports.ParseDate(((Control)box).Text) == null ? "" : ((Control)box).Text.Trim();
        }

        void Accept()
        {
            // Every box is checked in this order, and the first invalid one stops the loop.
            foreach (var b in new[] { dueFrom, dueTo, receiveFrom, receiveTo, transferFrom, transferTo })
            {
                // A box holding no more than the start of a year (the mask's blanks aside) counts as empty; anything longer must be a valid date.
                string t = ((Control)b).Text.Replace(" ", "");
                // With spaces removed, "12" (length 2) and "1234/" (length 5, "1234" after
                // trimming the slash) are both skipped as empty, while "1234/5" (length 6) must
                // parse.
                if (t.Length <= 5 && t.TrimEnd('/').Length <= 4)
                    continue;
                if (CheckReports.ParseDate(t) == null)
                {
                    AppMessageBox.Show(this, "تاریخ وارد شده کامل یا معتبر نیست (سال/ماه/روز).",
                        "گزارش اسناد", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Focuses the bad box and returns before Result is set, so the dialog stays
                    // open for correction.
                    b.Focus();
                    return;
                }
            }

            // Date fields go through DateValue, so each one is either a parseable trimmed date or
            // "" for no limit.
            Result = new CheckReports.Criteria
            {
                View = cmbView.SelectedIndex < 0 ? 0 : cmbView.SelectedIndex,
                Owner = txtOwner.Text.Trim(),
                Recipient = txtRecipient.Text.Trim(),
                Bank = txtBank.Text.Trim(),
                Jari = txtJari.Text.Trim(),
                DueFrom = DateValue(dueFrom),
                DueTo = DateValue(dueTo),
                ReceiveFrom = DateValue(receiveFrom),
                ReceiveTo = DateValue(receiveTo),
                TransferFrom = DateValue(transferFrom),
                TransferTo = DateValue(transferTo)
            };
            // Setting DialogResult closes the modal form, and ShowDialog returns OK with Result
            // filled.
            DialogResult = DialogResult.OK;
        }
    }
}
