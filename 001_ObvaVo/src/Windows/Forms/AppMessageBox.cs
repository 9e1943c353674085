namespace ObvaVo.Windows.Forms
{
    /// <summary>
    /// The forms' message box under the controls' namespace: the Persian message box, with its
    /// Show overloads.
    /// </summary>
    public class AppMessageBox : PersianMessageBox.MessageBox
    {
    }
}
