/*
 * Shows a modal dialog that asks for a start and end date for a report and returns them through
 * From and To. The constructor builds the card, the buttons and the banner. OnLoad then places the
 * two masked date fields once, because their positions depend on the card's laid-out width. Enter
 * or the OK button runs Accept, which checks both dates and closes with DialogResult.OK. Escape or
 * Cancel closes with Cancel, so callers should read From and To only after an OK result.
 */
using ObvaVo.Windows.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Forms_Report;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;

namespace BellaVan.Crm
{
    // بازهٔ تاریخ گزارش: یک فرم کوچک با تاریخ «از» و «تا» که با Enter تأیید می‌شود.
    public class frmCrmRange : frmJaltelin
    {
        /// <summary>
        /// Holds both date fields, and OnLoad reads its width to compute where they go.
        /// </summary>
        private readonly SettingsCard card;
        private readonly MaskedTextBox mskFrom = NewDate(), mskTo = NewDate();
        /// <summary>
        /// Makes sure the fields are placed only once, even if OnLoad runs again.
        /// </summary>
        private bool placed;

        /// <summary>
        /// Set only by Accept once both dates parse and the end is not before the start; otherwise
        /// it keeps DateTime's default.
        /// </summary>
        public DateTime From { get; private set; }
        public DateTime To { get; private set; }

        public frmCrmRange(string title, string hint)
        {
            ModernFields = false;
            KeyPreview = true;
            Text = title;
            ClientSize = new Size(560, 300);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            RightToLeft = RightToLeft.Yes;

            card = CheckFormKit.FieldCard("بازه تاریخ", CheckFormKit.Accent);
            var root = CheckFormKit.Root(0f);
            root.Controls.Add(card, 0, 0);

            var ok = CheckFormKit.NewButton("نمایش گزارش" + Environment.NewLine + "(Enter)", true);
            ok.Name = "btnOkRange";
            ok.Width = 150;
            // Accept can leave the dialog open when the input is invalid, so this handler does not
            // close the form itself.
            ok.Click += (s, e) => Accept();
            var cancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            cancel.Name = "btnCancelRange";
            cancel.Width = 130;
            cancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(new Label(), ok, cancel));
            Controls.Add(CheckFormKit.Banner(title, hint, '\uE787'.ToString(),
                CheckFormKit.Accent));
            FormStyler.StyleShell(this);
        }

        private static MaskedTextBox NewDate() => new MaskedTextBox
        {
            Masked = Mask.Date,
            Text = "13",
            TextAlign = HorizontalAlignment.Center,
            RightToLeft = RightToLeft.No
        };

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                // Forces a layout pass so card.Width is the arranged size rather than the initial
                // one.
                PerformLayout();
                // Example: a card 520 wide gives right 504, so the start field spans 304–504 and
                // the end field 96–296, with an 8-pixel gap, and the start date sits on the right
                // to suit the right-to-left form.
                int y = 48, right = card.Width - 16;
                int x = right - 200;
                CheckFormKit.PlaceField(card, "از تاریخ", mskFrom, x, 200, y, AnchorStyles.Top | AnchorStyles.Right);
                x = right - 200 - 8 - 200;
                CheckFormKit.PlaceField(card, "تا تاریخ", mskTo, x, 200, y, AnchorStyles.Top | AnchorStyles.Right);
                clsDateInput.SetReportRange(mskFrom, mskTo);
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ActiveControl = mskFrom;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }
            // When a button has focus, Enter is left to normal handling instead of always
            // accepting, so Enter on Cancel does not submit.
            if (keyData == Keys.Return && !(ActiveControl is Button))
            {
                Accept();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void Accept()
        {
            var from = CheckReports.ParseDate(mskFrom.Text);
            var to = CheckReports.ParseDate(mskTo.Text);
            // Focus goes to the first field that failed to parse, which is the start field when
            // both fail.
            if (from == null || to == null)
            {
                AppMessageBox.Show("تاریخ شروع و پایان را کامل وارد کنید.", "اخطار...",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                (from == null ? (Control)mskFrom : mskTo).Focus();
                return;
            }
            // Equal dates pass this check, so a one-day range is accepted.
            if (to < from)
            {
                AppMessageBox.Show("تاریخ پایان قبل از تاریخ شروع است.", "اخطار...",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                mskTo.Focus();
                return;
            }
            From = from.Value;
            To = to.Value;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
