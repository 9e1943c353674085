/*
 * Catches Ctrl+Shift+A key-downs for the whole application, before any control sees them, and
 * opens or brings forward the AI assistant for the form they came from.
 */
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// کلید میانبر کل برنامه برای دستیار هوشمند: Ctrl+Shift+A (فهرست clsShortcutKeys، «general.ai»).
    /// </summary>
    public class clsAiShortcut : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100;
        private static bool bolInstalled;

        public static void Install()
        {
            // Only the first call adds a filter, so one key press never opens the assistant twice.
            if (bolInstalled) return;
            Application.AddMessageFilter(new clsAiShortcut());
            bolInstalled = true;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_KEYDOWN || m.WParam.ToInt32() != (int)Keys.A || Control.ModifierKeys != (Keys.Control | Keys.Shift))
                return false;
            Control target = Control.FromHandle(m.HWnd);
            Form form = target != null ? target.FindForm() : Form.ActiveForm;
            frmAiAssistant.ShowOrActivate(form);
            // Returning true stops the key from reaching the focused control.
            return true;
        }
    }
}
