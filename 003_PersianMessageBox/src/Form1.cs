namespace PersianMessageBox
{
    /// <summary>
    /// Message dialog with OK.
    /// </summary>
    public class Form1 : MessageForm
    {
        public Form1()
            : base(1, false)
        {
        }
    }
}
