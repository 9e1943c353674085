/*
 * A combo box where Enter moves focus to the next control by sending a Tab keystroke.
 */
using System.Windows.Forms;

namespace ObvaVo.Windows.Forms
{
    public class ComboBox : System.Windows.Forms.ComboBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.KeyChar == 13)
                SendKeys.Send("{Tab}");
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Marking the key handled and suppressing its press stops the Enter from being
            // processed again as a KeyPress character.
            if (e.KeyCode == Keys.Enter)
            {
                System.Windows.Forms.SendKeys.Send("{Tab}");
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
    }
}
