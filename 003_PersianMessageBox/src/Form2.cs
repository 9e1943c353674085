namespace PersianMessageBox
{
    /// <summary>
    /// Message dialog with OK, with an icon.
    /// </summary>
    public class Form2 : MessageForm
    {
        public Form2()
            : base(1, true)
        {
        }
    }
}
