namespace PersianMessageBox
{
    /// <summary>
    /// Message dialog with OK and Cancel.
    /// </summary>
    public class Form3 : MessageForm
    {
        public Form3()
            : base(2, false)
        {
        }
    }
}
