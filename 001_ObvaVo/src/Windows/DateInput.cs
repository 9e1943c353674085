/*
 * Accepts a Solar Hijri date typed into a fixed mask and converts it to a Gregorian DateTime when
 * the box is validated. The mask starts with two fixed century digits, taken from YearForMask or,
 * when that is 0, from the current Persian year, and it is rebuilt whenever YearForMask changes.
 * OnValidating reads year, month and day from fixed positions in Text and stores English_Date and
 * Persian_Date. On a parse or range error it cancels validation and keeps focus in the box. Up,
 * Down and Enter move focus with SendKeys, and losing focus applies the lost-focus colours.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Primitives;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;


namespace ObvaVo.Windows
{
    /// <summary>
    /// فقط تاریخ شمسی را در ظرف خود می گنجاند و سعی می نماید تا تاریخ را از 8 رقم اول به
    /// فرمت تاریخ 2/10/1390 تبدیل نماید علاوه برتاریخ شمسی در مقابل نیز تاریخ میلادی را نگاهداشت می نماید
    /// </summary>
    public partial class DateInput : MaskedTextBox
    {
        #region Initializing

        public DateInput()
        {
            InitializeComponent();
            // The mask is built before RightToLeft is forced to No, so the digits and separators
            // read left to right even on a right-to-left form.
            maskReturn();
            base.RightToLeft = RightToLeft.No;
        }
        PersianCalendar PersianCalendarInatance = new PersianCalendar();
        PersianCalendar pc = new PersianCalendar();

        /// <summary>
        /// 0 means the century digits come from the current Persian year.
        /// </summary>
        private int _yearformask = 0;
        private bool _namayeshetarikheroz = false;

        #endregion

        #region Property


        [Category("ObvaVo")]
        public System.Drawing.Color Back_Color_On_Lost_Focuse { get; set; }
      
        [Category("ObvaVo")]
        public System.Drawing.Color Fore_Color_On_Focuse { get; set; }
       
        [Category("ObvaVo")]
        public System.Drawing.Color Fore_Color_On_Lost_Focuse { get; set; }
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                base.Font = value;
            }
        }

        [Category("ObvaVo")]
     
        public System.Drawing.Color Back_Color_On_Focuse { get; set; }

        /// <summary>
        /// Hidden from the property grid, and the constructor sets it to No.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override RightToLeft RightToLeft
        {
            get
            {
                return base.RightToLeft;
            }

            set
            {
                base.RightToLeft = value;
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// برای حرکت بین کنترل ها
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first. Up then sends Shift+Tab to move to the previous
            // control, and Down sends Tab to move to the next.
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Up)
                SendKeys.Send("+{Tab}");
            else if (e.KeyCode == Keys.Down)
                SendKeys.Send("{Tab}");
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Enter moves to the next control. Other keys go to the mask, which places them.
            if (e.KeyChar == '\r') 
                SendKeys.Send("{Tab}");
            else
                base.OnKeyPress(e);
        }

        [ReadOnly(true)]
        [DisplayName("Curent Shamsi Date")]    
        [Description("تاریخ شمسی فعلی را بر میگرداند")]
        [Category("ObvaVo")]
        public string CurentShamsiDate()
        {
            // Parts are not zero-padded, so day 5 of month 1 in 1402 gives 1402/1/5.
            string Tarikh = PersianCalendarInatance.GetYear(DateTime.Now) + "/" + PersianCalendarInatance.GetMonth(DateTime.Now) + "/" + PersianCalendarInatance.GetDayOfMonth(DateTime.Now);
            return Tarikh;
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // These are applied on every loss of focus, so any colour set in between is
            // overwritten.
            this.BackColor = Back_Color_On_Lost_Focuse;
            this.ForeColor = Fore_Color_On_Lost_Focuse;
        }
        #endregion

        #region Method

        private void maskReturn()
        {
            // Example: current Persian year 1403 gives the prefix 14 and the mask 14##/##/##, and
            // YearForMask 13 gives 13##/##/##. The two prefix digits are literals the user cannot
            // type over, leaving slots for the rest of the year, the month and the day.
            if (YearForMask == 0)
                Mask = pc.GetYear(DateTime.Now).ToString().Substring(0, 2) + "##/##/##";
            else
                Mask = _yearformask + "##/##/##";
        }
        #endregion

        #region Property

        [Category("ObvaVo")]
        public DateTime English_Date { get; set; }

        [Category("ObvaVo")]
        public string Persian_Date { get; set; }

        [Category("ObvaVo")]
        [Description("agar meghdar dehi shavad Avale Sal In Adad Neshan Dade Mishavad Mesle sale 13.. agar 0 bashad Pishfarz Sale Jari Bar Migardad")]
        public int YearForMask
        {
            get { return _yearformask; }
            // Setting the value rebuilds the mask at once, which replaces the prefix shown in the
            // box.
            set { _yearformask = value; maskReturn(); }
        }


        [Category("ObvaVo")]
        [Description("agar true Bashad Tarikhe Roze System Ra Bar Migardanad")]
        [DefaultValue(false)]
        public bool NamayesheTarikheRoz
        {
            get
            {
                return _namayeshetarikheroz;
            }
            set
            {
                _namayeshetarikheroz = value;
                // True writes today's Persian date into Text as year/month/day without zero
                // padding, and false clears Text.
                if (value)
                    Text = string.Format("{0}/{1}/{2}", pc.GetYear(DateTime.Now), pc.GetMonth(DateTime.Now), pc.GetDayOfMonth(DateTime.Now));
                else
                    Text = null;
            }
        }

        #endregion

        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidating(e);
            try
            {
                // Slashes are removed before measuring, so a box holding only the two fixed prefix
                // digits counts as empty. Nothing is parsed then, and English_Date and
                // Persian_Date keep their earlier values.
                string Tarikh = this.Text.Replace("/", "").Trim();
                if (Tarikh.Length > 2)
                {
                    // Positions assume the ten-character yyyy/mm/dd layout the mask produces.
                    // Example: 1402/07/15 gives day 15, month 07 and year 1402. Non-digit text,
                    // text shorter than ten characters, or a month or day out of range makes
                    // Substring, int.Parse or the DateTime constructor throw, which lands in the
                    // catch.
                    string Day = string.Format("{0:0#}", int.Parse(this.Text.Substring(8, 2)));
                    string Month = string.Format("{0:0#}", int.Parse(this.Text.Substring(5, 2)));
                    string Year = this.Text.Substring(0, 4);
                    // The PersianCalendar overload reads the three numbers as Solar Hijri, so
                    // 1402/07/15 becomes 7 October 2023.
                    English_Date = new DateTime(int.Parse(Year), int.Parse(Month), int.Parse(Day), new PersianCalendar());
                    // Persian_Date keeps the text exactly as shown, slashes included.
                    Persian_Date = this.Text;
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("تاریخ وارد شده اشتباه است.", 
                    "اخطار..",
                System.Windows.Forms.MessageBoxButtons.OK, 
                System.Windows.Forms.MessageBoxIcon.Hand,
                System.Windows.Forms.MessageBoxDefaultButton.Button1, 
                (System.Windows.Forms.MessageBoxOptions)(System.Windows.Forms.MessageBoxOptions.RightAlign |
                System.Windows.Forms.MessageBoxOptions.RtlReading));

                
                
                // Cancelling validation keeps focus in this box, and selecting all the text lets
                // the user retype the date at once.
                e.Cancel = true;

                this.Select(0, this.Text.Length);
                this.SelectAll();

                this.Focus();
            }

        }
    }
}
