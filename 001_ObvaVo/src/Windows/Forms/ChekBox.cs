/*
 * A check box where Enter moves focus onward by sending a Tab keystroke, and a space key press
 * flips Checked.
 */
using System.Windows.Forms;

namespace ObvaVo.Windows.Forms
{
    public class ChekBox : System.Windows.Forms.CheckBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.KeyChar == 13)
                SendKeys.Send("{Tab}");
            if (e.KeyChar == 32)
                this.Checked = !Checked;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Suppressing the key press keeps the Enter character from reaching KeyPress, so only
            // one Tab is sent per press.
            if (e.KeyCode == Keys.Enter)
            {
                System.Windows.Forms.SendKeys.Send("{Tab}");
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
    }

}
