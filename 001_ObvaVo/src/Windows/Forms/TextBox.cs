/*
 * A WinForms TextBox restricts what can be typed or pasted according to Input_Text_Type, sets
 * right-to-left layout from Input_Languge, highlights itself while focused, and moves focus with
 * the arrow and Enter keys. OnKeyPress filters typed keys. When DisablePasteString is on,
 * OnTextChanged cleans text that arrives by paste, and it also regroups Currency amounts with
 * fa-IR group separators; bolTextChange keeps its own rewrite from being filtered again. Number
 * and Currency boxes get "0" when left empty, and NullableText together with _textEdited controls
 * a placeholder for an unedited empty box.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace ObvaVo.Windows.Forms
{
    public class TextBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Set before OnTextChanged rewrites Text, so the TextChanged raised by that rewrite returns
        /// at once and is not filtered a second time.
        /// </summary>
        Boolean bolTextChange = false;

        private Enumaration.Input_Languege _input_languge;
        System.Globalization.CultureInfo _farsi_Languege;
        System.Globalization.CultureInfo _english_Languege;

        System.Windows.Forms.ErrorProvider _errorProvider;
        private Text_Input_Type _input_text_type;

        /// <summary>
        /// Field initializers have already run, so _nullText is null and _textEdited is false here.
        /// The last line therefore reads NullableText's getter, which returns the current Text, and
        /// leaves Text as it was.
        /// </summary>
        public TextBox()
        {

            _farsi_Languege = new System.Globalization.CultureInfo("fa-IR");
            _english_Languege = new System.Globalization.CultureInfo("en-US");
            // Goes through the property setter, so the box starts right-to-left.
            Input_Languge = Enumaration.Input_Languege.Farsi;
            Input_Text_Type = Enumaration.Text_Input_Type.Text;
            Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            Is_Require = false;
            this.Text = NullableText;

        }
        #region Fields

        // Operation flags:
        private bool _disablecopyandpaste;
        private bool _disablepastestring;

        // Keyboard keys:
        private const Keys CopyKeys = Keys.C | Keys.Control;
        private const Keys PasteKeys = Keys.V | Keys.Control;
        /// <summary>
        /// Keys.LButton, MButton, Back and Space are 1, 4, 8 and 32, which together make 45, the
        /// value of Keys.Insert, so this constant is Shift+Insert.
        /// </summary>
        private const Keys PasteKeysShiftInsert = Keys.LButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Shift;
        private const Keys MenuKeys = Keys.RMenu;

        #endregion
        #region PublicProperties

        /// <summary>
        /// These two flags exclude each other: turning either one on turns the other off, while
        /// turning one off leaves the other as it is.
        /// </summary>
        public Boolean DisablePasteString { get { return _disablepastestring; } set { _disablepastestring = value; if (value) DisableCopyAndPaste = false; } }



        public Boolean DisableCopyAndPaste { get { return _disablecopyandpaste; } set { _disablecopyandpaste = value; if (value) DisablePasteString = false; } }

        public System.Drawing.Color Back_Color_On_Focuse { get; set; }
        public System.Drawing.Color Back_Color_On_Lost_Focuse { get; set; }

        public Enumaration.Input_Languege Input_Languge
        {
            get { return _input_languge; }
            set
            {
                _input_languge = value;
                switch (_input_languge)
                {
                    case Enumaration.Input_Languege.Farsi:
                        RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                        break;
                    case Enumaration.Input_Languege.English:
                        RightToLeft = System.Windows.Forms.RightToLeft.No;
                        break;
                    default:
                        break;
                }
            }
        }
        public Enumaration.Text_Input_Type Input_Text_Type
        {
            get { return _input_text_type; }
            set
            {
                _input_text_type = value;
                // A Number box blocks pasted non-digits unless copy and paste are fully disabled,
                // and an empty Number box shows 0.
                if (value == Enumaration.Text_Input_Type.Number && !DisableCopyAndPaste) DisablePasteString = true;
                if (value == Enumaration.Text_Input_Type.Number && string.IsNullOrEmpty(this.Text)) this.Text = "0";
            }
        }
        public Boolean Is_Require { get; set; }
        #endregion
        #region protectedmethods

        /// <summary>
        /// Keys are compared as exact combinations, so Ctrl+C matches but Ctrl+Shift+C does not.
        /// Returning true marks the key as handled, so the base TextBox never copies or pastes it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (DisableCopyAndPaste)
            {
                if ((keyData == CopyKeys) ||
                    (keyData == PasteKeys) ||
                    (keyData == PasteKeysShiftInsert) ||
                    (keyData == MenuKeys))
                {
                    return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        [Browsable(false)]
        public override RightToLeft RightToLeft { get => base.RightToLeft; set => base.RightToLeft = value; }
        /// <summary>
        /// Up and Down move focus to the previous or next control by sending Shift+Tab or Tab
        /// through SendKeys.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {

            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Up)
                SendKeys.Send("+{Tab}");
            else if (e.KeyCode == Keys.Down)
                SendKeys.Send("{Tab}");

        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Clears the flag so that the change after the skipped one is filtered again.
            if (bolTextChange)
            {
                bolTextChange = false;
                return;
            }

            if (DisablePasteString)
            {
                //حتی در زمانی که با دکمه پیست متن کپی شده را جایگزاری می نماییم با تایپ این مورد 
                //وارد شود سعی بر پاک سازی آن می کنیم و فقط اعداد نمایش داده می شوند
                string strOldText = this.Text;
                string strNewText = string.Empty;
                decimal decText;

                // Keeps digits, and for Currency also the first '/' and the first '.'. For
                // example, in a Number box the pasted text "12a.5" keeps "125", and in a Currency
                // box "1,234.5" keeps "1234.5".
                foreach (char ch in strOldText)
                {
                    if (Char.IsDigit(ch)) strNewText += ch.ToString();
                    if (_input_text_type == Text_Input_Type.Currency && ((ch == '/' && !strNewText.Contains("/")) || (ch == '.' && !strNewText.Contains(".")))) strNewText += ch.ToString();
                }
                if (strNewText.Length > 0)
                    try
                    {
                        // Used only as a check. If the kept text does not parse as a decimal, the
                        // catch leaves Text unchanged.
                        decText = decimal.Parse(strNewText);
                        // For Currency every '.' becomes '/', so the kept "1234.5" is written back
                        // as "1234/5".
                        string strFiltered = ((strNewText.Contains(".") && _input_text_type == Text_Input_Type.Number) || (_input_text_type == Text_Input_Type.Currency)) ? strNewText.Replace(".", "/") : strNewText;
                        // Only a rewrite that changes the text raises TextChanged, so only then is the next
                        // change skipped. An amount's group separators are the regrouping's below, so
                        // they are no change (stripping them raised the regrouping again, without end).
                        string strShown = _input_text_type == Text_Input_Type.Currency ? this.Text.Replace(",", "").Replace("،", "") : this.Text;
                        bolTextChange = strFiltered != strShown;
                        if (bolTextChange) this.Text = strFiltered;

                    }
                    catch (Exception)
                    {

                    }
            }


            bool bolEdited = false;
            if (_input_text_type == Text_Input_Type.Currency)
            {
                if (!String.IsNullOrEmpty(this.Text))
                {
                    if (bolEdited)
                    {
                        bolEdited = false;
                        this.SelectionStart = this.TextLength;
                        return;

                    }
                    double cur_value = 0;
                    // Only a whole amount with no '/' or '.' is parsed and regrouped; a fraction
                    // leaves cur_value at 0 and the text as typed. For example, "1234" is
                    // rewritten as 1234 formatted with "#,#" and the fa-IR group separator.
                    if (!this.Text.Contains("/") && !this.Text.Contains(".")) cur_value = Convert.ToDouble(this.Text.Replace(",", "").Replace("،", ""));
                    if (cur_value > 0)
                    {
                        bolEdited = true;
                        // This assignment raises TextChanged again, which re-enters this method
                        // before the caret move below.
                        if (!this.Text.Contains("/") && !this.Text.Contains(".")) this.Text = cur_value.ToString("#,#", _farsi_Languege.NumberFormat);
                    }
                    // Moves the caret to the end, since a rewrite of Text resets its position.
                    this.SelectionStart = this.TextLength;
                }
            }

        }
        /// <summary>
        /// Set on each key press: true after a printable character, false after a control character
        /// such as Backspace or Enter. NullableText, OnEnter and OnLeave read it.
        /// </summary>
        Boolean _textEdited = false;
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            _textEdited = !Char.IsControl(e.KeyChar);
            // '.' is changed to '/' before the checks. A Number box therefore rejects it like any
            // other non-digit, while a Currency box accepts it again at the end of this method.
            if ((_input_text_type == Text_Input_Type.Currency || _input_text_type == Text_Input_Type.Number) && e.KeyChar == '.') e.KeyChar = '/';
            switch (_input_text_type)
            {
                case Text_Input_Type.Text:
                    break;
                case Text_Input_Type.Number:
                    // (char)8 is Backspace. Char.IsNumber also accepts non-Latin digits such as
                    // Persian ones.
                    if (!(Char.IsNumber(e.KeyChar) || e.KeyChar == (char)8) || e.KeyChar == '\r') e.Handled = true; break;
                case Text_Input_Type.Currency:
                    if (!(Char.IsNumber(e.KeyChar) || e.KeyChar == (char)8) || e.KeyChar == '\r') e.Handled = true; break;
                case Text_Input_Type.Date:
                    if (!(Char.IsNumber(e.KeyChar) || e.KeyChar == (char)8) || e.KeyChar == '\r') e.Handled = true;
                    break;
                default:
                    break;
            }
            // Enter moves focus on like Tab and is never inserted.
            if (e.KeyChar == (char)Keys.Return)
            {
                SendKeys.Send("{Tab}");
                e.Handled = true;
            }
            // Re-allows a single '/' in Currency. Typing "12" then '.' gives "12/", and a second
            // '.' is still refused.
            if (_input_text_type == Text_Input_Type.Currency && e.KeyChar == '/' && !this.Text.Contains("/")) e.Handled = false;

        }

        #endregion
        #region NullableText
        [Browsable(true)]
        [DefaultValue("مقدار خالی را وارد نمایید")]
        [DisplayName("NullText")]
        [Description("اگر در این قسمت عبارتی وارد کنیم زمانیکه تکست خالی باشه به کار بر این مقدار را نشان میدهد"), Category("ObvaVo www.controls.example")]
        public String NullableText
        {
            // Returns the stored placeholder only when _textEdited is set, and then also writes it
            // into Text; otherwise it returns the current Text.
            get
            {
                if (_textEdited)
                {
                    this.Text = _nullText;
                    return _nullText;
                }
                else
                {
                    return this.Text;
                }
            }
            // Both branches store the value and write it into Text, so setting this property
            // always replaces the displayed text.
            set
            {
                _nullText = value;
                if (!_textEdited)
                {
                    this.Text = value;
                }
                else
                    this.Text = _nullText;

            }
        }
        string _nullText = null;

        #endregion
        protected override void OnEnter(EventArgs e)
        {

            base.OnEnter(e);

            // Clears the placeholder only if Text still equals it and the last key press was not a
            // printable character.
            if (!_textEdited && this.Text == _nullText)
            {

                this.Text = string.Empty;
                this.ForeColor = Color.Black;
            }

            switch (_input_languge)
            {
                case Input_Languege.Farsi:
                    // != on CultureInfo compares references, so this is true whenever the current
                    // input language's Culture is not the very instance created in the
                    // constructor.
                    if (System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture != _farsi_Languege)
                    {
                        switch (this.Input_Text_Type)
                        {
                            case Text_Input_Type.Text:
                                break;
                            case Text_Input_Type.Number:
                                // Number and Currency boxes align right for Farsi and left for
                                // English, and a lone "0" is cleared so typing starts fresh.
                                TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                                if (this.Text == "0") this.Text = "";
                                break;
                            case Text_Input_Type.Currency:
                                TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                                if (this.Text == "0") this.Text = "";
                                break;

                            default:
                                break;
                        }


                    }

                    break;
                case Input_Languege.English:
                    if (System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture != _english_Languege)
                    {
                        switch (this.Input_Text_Type)
                        {
                            case Text_Input_Type.Text:
                                break;
                            case Text_Input_Type.Number:
                                TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
                                if (this.Text == "0") this.Text = "";
                                break;
                            case Text_Input_Type.Currency:
                                TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
                                if (this.Text == "0") this.Text = "";
                                break;

                            default:
                                break;
                        }

                    }

                    break;
                default:
                    break;


            }

            // Selects the whole text of a single-line box on entry so that typing replaces it.
            this.BackColor = Back_Color_On_Focuse;
            if (!this.Multiline)
            {
                this.SelectionStart = 0;
                this.SelectionLength = this.Text.Length;
                this.SelectAll();

            }


        }
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // Assigns NullableText back to Text and grays the fore color when the box is empty and
            // the last key press was not printable.
            if (!_textEdited && string.IsNullOrEmpty(this.Text))
            {
                this.Text = NullableText;
                this.ForeColor = System.Drawing.Color.DimGray;
            }
        }
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);

        }
        protected override void OnValidating(CancelEventArgs e)
        {
            // Empty Number and Currency boxes become "0" before Validating handlers run;
            // OnLostFocus repeats this.
            if ((Input_Text_Type == Text_Input_Type.Number || Input_Text_Type == Text_Input_Type.Currency) && string.IsNullOrEmpty(this.Text)) this.Text = "0";
            base.OnValidating(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Restores the unfocused color from Back_Color_On_Lost_Focuse, undoing the highlight
            // set in OnEnter.
            this.BackColor = Back_Color_On_Lost_Focuse;
            if ((Input_Text_Type == Text_Input_Type.Number || Input_Text_Type == Text_Input_Type.Currency) && string.IsNullOrEmpty(this.Text)) this.Text = "0";
            base.OnLostFocus(e);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // TextBox
            this.Click += new System.EventHandler(this.TextBox_Click);
            this.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.ResumeLayout(false);

        }

        private void TextBox_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Selects all text before DoubleClick handlers run.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {

            this.SelectionStart = 0;
            this.SelectionLength = this.Text.Length;
            this.SelectAll();
            base.OnDoubleClick(e);


        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);


        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
        }




    }
}
