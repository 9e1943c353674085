using System.ComponentModel;

namespace ObvaVo.Windows.Forms
{
    /// <summary>
    /// The forms' masked box: a DateInput (Persian date mask, English_Date and Persian_Date read
    /// back on validation, focus colours) whose mask is picked by Masked.
    /// </summary>
    public class MaskedTextBox : ObvaVo.Windows.DateInput
    {
        private Mask _masked = ObvaVo.Windows.Forms.Mask.DateOnly;

        [Category("ObvaVo")]
        [DefaultValue(ObvaVo.Windows.Forms.Mask.DateOnly)]
        public Mask Masked
        {
            get { return _masked; }
            set
            {
                _masked = value;
                // None takes the mask away; every other value the forms use is a date, which
                // YearForMask rebuilds.
                if (value == ObvaVo.Windows.Forms.Mask.None)
                    base.Mask = string.Empty;
                else
                    YearForMask = YearForMask;
            }
        }
    }
}
