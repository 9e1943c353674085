namespace PersianMessageBox
{
    /// <summary>
    /// Message dialog with Yes, No and Cancel.
    /// </summary>
    public class Form4 : MessageForm
    {
        public Form4()
            : base(3, false)
        {
        }
    }
}
