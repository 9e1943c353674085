/*
 * A modal password prompt. Its OK button runs Check, which loads the signed-in user, or the user
 * with the lowest UserID when shortUserID is not positive. The dialog closes with OK only when
 * clsUserPassword.MatchesUserOwn accepts the typed text. On a mismatch it shows an error and stays
 * open for another try, while Cancel or Esc returns Cancel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// Asks for the password of the signed-in user (or, before anyone signs in, of the first user)
    /// before a document is edited or a connection file is written. OK only when it matches.
    /// </summary>
    public class frmValidatePassEditAndView : frmJaltelin
    {
        /// <summary>
        /// Public so a caller can replace the prompt text before showing the dialog.
        /// </summary>
        public readonly Label lblTitr = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter, Text = "رمز عبور را وارد نمایید." };
        private readonly TextBox txtPassword = new TextBox { UseSystemPasswordChar = true, Width = 220, TextAlign = HorizontalAlignment.Center };
        private readonly Label lblMessage = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleCenter, ForeColor = CheckFormKit.Danger };

        public frmValidatePassEditAndView()
        {
            Text = "تأیید رمز";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            Font = CheckFormKit.Regular(9.5F);
            BackColor = Color.White;
            CloseFormWithEsc = true;
            ClientSize = new Size(340, 170);
            Button ok = CheckFormKit.NewButton("تأیید", true), cancel = CheckFormKit.NewButton("انصراف");
            // OK runs Check instead of setting DialogResult, so a wrong password keeps the dialog
            // open.
            ok.Click += delegate { Check(); };
            cancel.Click += delegate { DialogResult = DialogResult.Cancel; };
            var row = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40, Padding = new Padding(50, 4, 50, 0), RightToLeft = RightToLeft.Yes };
            row.Controls.Add(txtPassword);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 46, Padding = new Padding(70, 4, 70, 0), RightToLeft = RightToLeft.Yes };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            // Top-docked controls added later are laid out first, so the title ends up on top,
            // then the password row, then the buttons; the message label sits at the bottom.
            Controls.Add(buttons);
            Controls.Add(row);
            Controls.Add(lblTitr);
            Controls.Add(lblMessage);
            AcceptButton = ok;
            CancelButton = cancel;
            // Focus is set on Shown, once the form is visible and its controls can take it.
            Shown += delegate { txtPassword.Focus(); };
        }

        private void Check()
        {
            TblUser user = null;
            try
            {
                var users = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers;
                // With no signed-in user, the lowest UserID across the whole table is used.
                user = clsPublic.shortUserID > 0 ? users.FirstOrDefault(u => u.UserID == clsPublic.shortUserID) : users.OrderBy(u => u.UserID).FirstOrDefault();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "تأیید رمز"); }
            // A failed lookup leaves user null, which is treated the same as a wrong password.
            if (user != null && clsUserPassword.MatchesUserOwn(user, txtPassword.Text))
            {
                DialogResult = DialogResult.OK;
                return;
            }
            lblMessage.Text = "رمز وارد شده اشتباه است.";
            // Selecting the text lets the next attempt overwrite it.
            txtPassword.SelectAll();
            txtPassword.Focus();
        }
    }
}
