/*
 * Shows a modal choice of what to do with checks being recorded as returned and reports the picked
 * BounceAction to the caller. Ask builds the form, shows it modally and reads Chosen after the
 * dialog closes. Each option button stores its action in Chosen before closing with OK. Keys 1 to
 * 3 act as shortcuts, and Escape or the cancel button closes with Cancel. The keep option is
 * turned off when any of the checks has already bounced.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using static BellaVan.Classes.clsCheckOperation;

namespace BellaVan
{
    /// <summary>
    /// Small modal shown when one or more checks are recorded as a return
    /// (برگشت). Asks what happens to those checks:
    ///   1. KeepAsBounced   - they stay as bounced checks (در دفتر بماند)
    ///   2. ReturnToOwner   - they return to their issuer (عودت به صاحب چک)
    ///   3. ReturnToOther   - they pass to another person (عودت به شخص دیگر)
    /// </summary>
    internal sealed class frmCheckBounceChoice : Form
    {
        /// <summary>
        /// Set only by an option button's click, so it keeps its default value when the dialog is
        /// cancelled.
        /// </summary>
        public BounceAction Chosen { get; private set; }

        /// <summary>
        /// Returns true only on OK. action is filled even on cancel, so callers must check the
        /// return value before using it.
        /// </summary>
        public static bool Ask(IWin32Window owner, int checkCount, bool anyAlreadyBounced, out BounceAction action)
        {
            using (var frm = new frmCheckBounceChoice(checkCount, anyAlreadyBounced))
            {
                bool ok = frm.ShowDialog(owner) == DialogResult.OK;
                action = frm.Chosen;
                return ok;
            }
        }

        private frmCheckBounceChoice(int checkCount, bool anyAlreadyBounced)
        {
            Text = "ثبت چک برگشتی";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            Font = CheckFormKit.Regular(9.5f);
            BackColor = CheckFormKit.PageBack;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            KeyPreview = true;
            ClientSize = new Size(460, 300);

            // With one check the title has no count. For 3 checks the count 3 is put in front of
            // the label text.
            var lblTitle = new Label
            {
                Text = (checkCount == 1 ? "چک برگشتی" : checkCount + " چک برگشتی") + " چه شود؟",
                Dock = DockStyle.Top,
                Height = 54,
                Padding = new Padding(16, 14, 16, 0),
                Font = CheckFormKit.Bold(11f),
                ForeColor = CheckFormKit.Ink,
                TextAlign = ContentAlignment.MiddleLeft,
            };

            var pnlOptions = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 4, 16, 8) };

            var btnOther = Choice("۳ - عودت به شخص دیگر",
                "فهرست اشخاص باز می‌شود؛ بعد از تایید، چک به او عودت می‌شود", BounceAction.ReturnToOther);
            var btnOwner = Choice("۲ - عودت به صاحب چک",
                "چک به مشتری برگردانده می‌شود و او به مبلغ چک بدهکار می‌شود", BounceAction.ReturnToOwner);
            var btnKeep = Choice("۱ - در دفتر (اسناد برگشتی) بماند",
                anyAlreadyBounced ? "برای چک‌هایی که قبلاً برگشت خورده‌اند ممکن نیست؛ فقط عودت می‌شوند"
                                  : "چک برگشت می‌خورد و نزد شما در اسناد برگشتی می‌ماند",
                BounceAction.KeepAsBounced, first: true);
            // Checks that have already bounced can't stay as bounced, so only the two return
            // options remain.
            btnKeep.Enabled = !anyAlreadyBounced;

            // Top-docked controls added later dock first, so adding them in reverse order lists
            // them top-down as 1, 2, 3.
            pnlOptions.Controls.Add(btnOther);
            pnlOptions.Controls.Add(btnOwner);
            pnlOptions.Controls.Add(btnKeep);

            var btnCancel = CheckFormKit.NewButton("انصراف (Esc)", primary: false);
            btnCancel.Width = 130;
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            var footer = CheckFormKit.Footer(null, btnCancel);
            footer.Height = 56;

            // The Fill panel is added first so that it docks last and takes only the space the
            // title and footer leave.
            Controls.Add(pnlOptions);
            Controls.Add(lblTitle);
            Controls.Add(footer);

            // KeyPreview makes the form see these keys before the focused button. A disabled keep
            // option leaves key 1 doing nothing.
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.D1 || e.KeyCode == Keys.NumPad1) { if (btnKeep.Enabled) btnKeep.PerformClick(); e.Handled = true; }
                else if (e.KeyCode == Keys.D2 || e.KeyCode == Keys.NumPad2) { btnOwner.PerformClick(); e.Handled = true; }
                else if (e.KeyCode == Keys.D3 || e.KeyCode == Keys.NumPad3) { btnOther.PerformClick(); e.Handled = true; }
            };
            // Focus goes to option 2 when option 1 is disabled.
            Shown += (s, e) => (btnKeep.Enabled ? btnKeep : btnOwner).Focus();
        }

        private Button Choice(string title, string hint, BounceAction action, bool first = false)
        {
            var btn = CheckFormKit.NewButton(title + Environment.NewLine + hint, primary: false);
            btn.Dock = DockStyle.Top;
            btn.Height = 62;
            btn.TextAlign = ContentAlignment.MiddleLeft;
            btn.Padding = new Padding(10, 0, 10, 0);
            btn.Margin = new Padding(0, 0, 0, 8);
            // Chosen is set before the dialog result so that Ask reads the action after ShowDialog
            // returns.
            btn.Click += (s, e) => { Chosen = action; DialogResult = DialogResult.OK; Close(); };
            return btn;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape is handled here as cancel, and returning true stops the key from being
            // processed further.
            if (keyData == Keys.Escape) { DialogResult = DialogResult.Cancel; Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
