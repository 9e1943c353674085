namespace PersianMessageBox
{
    /// <summary>
    /// Message dialog with Yes, No and Cancel, with an icon.
    /// </summary>
    public class Form6 : MessageForm
    {
        public Form6()
            : base(3, true)
        {
        }
    }
}
