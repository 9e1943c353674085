namespace PersianMessageBox
{
    /// <summary>
    /// Message dialog with OK and Cancel, with an icon.
    /// </summary>
    public class Form5 : MessageForm
    {
        public Form5()
            : base(2, true)
        {
        }
    }
}
