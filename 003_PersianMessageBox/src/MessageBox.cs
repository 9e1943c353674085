/*
 * Shows a modal dialog and returns the DialogResult the form ends with, taking the same arguments
 * as the framework's MessageBox.Show overloads. Each overload picks a form class by the button set
 * and by whether an icon is wanted. Without an icon it uses Form1 for OK, Form3 for the two-button
 * sets and Form4 for the three-button sets. With an icon it uses Form2, Form5 and Form6 in the
 * same roles. It then sets message and caption, relabels and rewires buttons where one form serves
 * several sets, and blocks in ShowDialog until the form closes. No state is kept between calls,
 * because every call builds a new form.
 */
namespace PersianMessageBox
{
    using System.Windows.Forms;

    /// <summary>
    /// Provides a static function to display a message box.
    /// </summary>
    public class MessageBox
    {
        /// <summary>
        /// Displays a message box with specified text.
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <returns>One of the System.Windows.Forms.DialogResult values indicating the button clicked by the user.</returns>
        public static DialogResult Show(string text)
        {
            // A new Form1 is built on every call, so nothing set by an earlier call carries over.
            // Message must be set before ShowDialog, because ShowDialog does not return until the
            // form is closed.
            Form1 f = new Form1();
            f.Message = text;
            // ShowDialog runs the form modally and returns the DialogResult it closes with, such
            // as the DialogResult of a button that was clicked. Text is not set here, so the title
            // bar keeps whatever Form1 gives it.
            DialogResult result = f.ShowDialog();
            return result;
        }

        /// <summary>
        /// Displays a message box with specified text and caption.
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <returns>One of the System.Windows.Forms.DialogResult values indicating the button clicked by the user.</returns>
        public static DialogResult Show(string text, string caption)
        {
            Form1 f = new Form1();
            f.Message = text;
            // Text is the form's title bar, so the caption replaces the title that the
            // one-argument overload leaves in place.
            f.Text = caption;
            DialogResult result = f.ShowDialog();
            return result;
        }

        /// <summary>
        /// Displays a message box with specified text, caption, and buttons.
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <returns>One of the System.Windows.Forms.DialogResult values indicating the button clicked by the user.</returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            // new DialogResult() is the enum's zero value, DialogResult.None. If buttons matches
            // none of the six branches below, no form is shown and None is returned.
            DialogResult dr = new DialogResult();

            // The six tested MessageBoxButtons values are distinct, so at most one branch runs.
            if (buttons == MessageBoxButtons.OK)
            {
                Form1 f = new Form1();
                f.Message = text;
                f.Text = caption;
                dr = f.ShowDialog();
            }

            else if (buttons == MessageBoxButtons.OKCancel)
            {
                // OKCancel uses Form3 with its buttons as they stand. RetryCancel and YesNo below
                // reuse the same form and overwrite only the buttons whose result differs.
                Form3 f = new Form3();
                f.Message = text;
                f.Text = caption;
                dr = f.ShowDialog();
            }

            else if (buttons == MessageBoxButtons.RetryCancel)
            {
                Form3 f = new Form3();
                f.Message = text;
                f.Text = caption;
                // Only Button1 is changed, so Button2 keeps the caption and result Form3 gives it.
                // Clicking Button1 now closes the dialog with DialogResult.Retry.
                f.Button1.DialogResult = DialogResult.Retry;
                // The caption is changed along with the DialogResult so that the label shown
                // matches the value returned.
                f.Button1.Text = "سعی مجدد";
                dr = f.ShowDialog();
            }

            else if (buttons == MessageBoxButtons.YesNo)
            {
                Form3 f = new Form3();
                f.Message = text;
                f.Text = caption;
                // Both buttons are rewired, so this branch returns Yes or No from the two buttons
                // instead of the results Form3 assigns. Each button's DialogResult and label are
                // set as a pair.
                f.Button1.DialogResult = DialogResult.Yes;
                f.Button1.Text = "بله";
                f.Button2.DialogResult = DialogResult.No;
                f.Button2.Text = "خیر";
                dr = f.ShowDialog();
            }
            else if (buttons == MessageBoxButtons.YesNoCancel)
            {
                // YesNoCancel uses Form4 unchanged. AbortRetryIgnore below reuses Form4 and
                // replaces the results of all three buttons.
                Form4 f = new Form4();
                f.Message = text;
                f.Text = caption;
                dr = f.ShowDialog();
            }

            else if (buttons == MessageBoxButtons.AbortRetryIgnore)
            {
                Form4 f = new Form4();
                f.Message = text;
                f.Text = caption;
                // After these assignments Button1, Button2 and Button3 return Abort, Retry and
                // Ignore, and each gets a matching caption.
                f.Button1.DialogResult = DialogResult.Abort;
                f.Button1.Text = "ساقط کردن";
                f.Button2.DialogResult = DialogResult.Retry;
                f.Button2.Text = "سعی مجدد";
                f.Button3.DialogResult = DialogResult.Ignore;
                f.Button3.Text = "چشم پوشی";
                dr = f.ShowDialog();
            }
            // dr holds what ShowDialog returned in the branch that ran, or None when no branch
            // matched.
            return dr;

        }

        /// <summary>
        /// Displays a message box with specified text, caption, buttons, and icon.
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <returns>One of the System.Windows.Forms.DialogResult values indicating the button clicked by the user.</returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // This stays DialogResult.None and is returned unchanged if buttons matches no branch
            // in either half below.
            DialogResult dr = new DialogResult();

            // With no icon, forms are chosen and set up exactly as in the three-argument overload.
            // Only icon values other than None reach the picture forms.
            if (icon == MessageBoxIcon.None)
            {
                if (buttons == MessageBoxButtons.OK)
                {
                    Form1 f = new Form1();
                    f.Message = text;
                    f.Text = caption;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.OKCancel)
                {
                    Form3 f = new Form3();
                    f.Message = text;
                    f.Text = caption;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.RetryCancel)
                {
                    Form3 f = new Form3();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Retry;
                    f.Button1.Text = "سعی مجدد";
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.YesNo)
                {
                    Form3 f = new Form3();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Yes;
                    f.Button1.Text = "بله";
                    f.Button2.DialogResult = DialogResult.No;
                    f.Button2.Text = "خیر";
                    dr = f.ShowDialog();
                }
                else if (buttons == MessageBoxButtons.YesNoCancel)
                {
                    Form4 f = new Form4();
                    f.Message = text;
                    f.Text = caption;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.AbortRetryIgnore)
                {
                    Form4 f = new Form4();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Abort;
                    f.Button1.Text = "ساقط کردن";
                    f.Button2.DialogResult = DialogResult.Retry;
                    f.Button2.Text = "سعی مجدد";
                    f.Button3.DialogResult = DialogResult.Ignore;
                    f.Button3.Text = "چشم پوشی";
                    dr = f.ShowDialog();
                }
            }

            else
            {
                // i indexes the form's ImageList1 to pick the picture and is also the value given
                // to sound. It starts at 0, so an icon value that matches none of the tests below
                // is shown like Warning.
                int i = 0;
                // Several MessageBoxIcon names share one value: Warning equals Exclamation, Error
                // and Stop equal Hand, and Information equals Asterisk. The groups here therefore
                // gather aliases, and the four tests never overlap. For example,
                // MessageBoxIcon.Stop fails the first test and passes the second, which gives i =
                // 1.
                if (icon == MessageBoxIcon.Exclamation || icon == MessageBoxIcon.Warning)
                    i = 0;
                if (icon == MessageBoxIcon.Hand || icon == MessageBoxIcon.Error || icon == MessageBoxIcon.Stop)
                    i = 1;
                if (icon == MessageBoxIcon.Asterisk || icon == MessageBoxIcon.Information)
                    i = 2;
                // ImageList1 in each picture form must keep its images in the order warning,
                // error, information, question for indices 0 to 3. Reordering them would show the
                // wrong picture for an icon.
                if (icon == MessageBoxIcon.Question)
                    i = 3;

                // The button branches match the no-icon half. Form2, Form5 and Form6 stand in for
                // Form1, Form3 and Form4, and each also gets the picture and sound index.
                if (buttons == MessageBoxButtons.OK)
                {
                    Form2 f = new Form2();
                    f.Message = text;
                    f.Text = caption;
                    // The picture is taken from the new form's own ImageList1 before ShowDialog,
                    // so it is in place when the dialog first appears.
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    // sound gets the same index as the picture, so image and sound always come
                    // from one icon group.
                    f.sound = i;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.OKCancel)
                {
                    // Form5 takes the place of Form3 for two buttons. OKCancel leaves its buttons
                    // as the form sets them.
                    Form5 f = new Form5();
                    f.Message = text;
                    f.Text = caption;
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.RetryCancel)
                {
                    Form5 f = new Form5();
                    f.Message = text;
                    f.Text = caption;
                    // As in the no-icon RetryCancel branch, only Button1 is rewired, and Button2
                    // keeps Form5's own result and caption.
                    f.Button1.DialogResult = DialogResult.Retry;
                    f.Button1.Text = "سعی مجدد";
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.YesNo)
                {
                    Form5 f = new Form5();
                    f.Message = text;
                    f.Text = caption;
                    // Both buttons are rewired as a pair of result and caption, the same as in the
                    // no-icon YesNo branch.
                    f.Button1.DialogResult = DialogResult.Yes;
                    f.Button1.Text = "بله";
                    f.Button2.DialogResult = DialogResult.No;
                    f.Button2.Text = "خیر";
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    dr = f.ShowDialog();
                }
                else if (buttons == MessageBoxButtons.YesNoCancel)
                {
                    // Form6 takes the place of Form4 for the three-button sets when an icon is
                    // wanted.
                    Form6 f = new Form6();
                    f.Message = text;
                    f.Text = caption;
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.AbortRetryIgnore)
                {
                    Form6 f = new Form6();
                    f.Message = text;
                    f.Text = caption;
                    // All three results and captions are replaced, so Button1 to Button3 return
                    // Abort, Retry and Ignore.
                    f.Button1.DialogResult = DialogResult.Abort;
                    f.Button1.Text = "ساقط کردن";
                    f.Button2.DialogResult = DialogResult.Retry;
                    f.Button2.Text = "سعی مجدد";
                    f.Button3.DialogResult = DialogResult.Ignore;
                    f.Button3.Text = "چشم پوشی";
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    dr = f.ShowDialog();
                }
            }
            // Returns None if buttons matched no branch, whether or not an icon was given.
            return dr;
        }


        /// <summary>
        /// Displays a message box with specified text, caption, buttons, icon and default buttons.
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <param name="defaultButton">One of the System.Windows.Forms.MessageBoxDefaultButton values that specifies the default button for the message box.</param>
        /// <returns>One of the System.Windows.Forms.DialogResult values indicating the button clicked by the user.</returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // Converts the MessageBoxDefaultButton value to a 1-based button position. For
            // example, MessageBoxDefaultButton.Button2 gives 2. Any other value leaves 0. The
            // position is not checked against how many buttons the chosen form has, so Button3
            // with OK still passes 3.
            int buttonSelected = 0;
            if (defaultButton == MessageBoxDefaultButton.Button1)
                buttonSelected = 1;
            else if (defaultButton == MessageBoxDefaultButton.Button2)
                buttonSelected = 2;
            else if (defaultButton == MessageBoxDefaultButton.Button3)
                buttonSelected = 3;

            // This stays DialogResult.None if buttons matches no branch, and then no form is
            // shown.
            DialogResult dr = new DialogResult();
            // Apart from setting buttonSelected on each form, this overload selects and sets up
            // forms exactly as the four-argument overload does.
            if (icon == MessageBoxIcon.None)
            {
                if (buttons == MessageBoxButtons.OK)
                {
                    Form1 f = new Form1();
                    f.Message = text;
                    f.Text = caption;
                    // buttonSelected is assigned before ShowDialog so the form already holds it
                    // when it is displayed.
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.OKCancel)
                {
                    Form3 f = new Form3();
                    f.Message = text;
                    f.Text = caption;
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.RetryCancel)
                {
                    Form3 f = new Form3();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Retry;
                    f.Button1.Text = "سعی مجدد";
                    // The button position is set after any rewiring of Button1, with the same
                    // value whatever the button set.
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.YesNo)
                {
                    Form3 f = new Form3();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Yes;
                    f.Button1.Text = "بله";
                    f.Button2.DialogResult = DialogResult.No;
                    f.Button2.Text = "خیر";
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }
                else if (buttons == MessageBoxButtons.YesNoCancel)
                {
                    Form4 f = new Form4();
                    f.Message = text;
                    f.Text = caption;
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.AbortRetryIgnore)
                {
                    Form4 f = new Form4();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Abort;
                    f.Button1.Text = "ساقط کردن";
                    f.Button2.DialogResult = DialogResult.Retry;
                    f.Button2.Text = "سعی مجدد";
                    f.Button3.DialogResult = DialogResult.Ignore;
                    f.Button3.Text = "چشم پوشی";
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }
            }

            else
            {
                // This uses the same icon-to-index mapping as the four-argument overload, and the
                // same image order in ImageList1 applies.
                int i = 0;
                if (icon == MessageBoxIcon.Exclamation || icon == MessageBoxIcon.Warning)
                    i = 0;
                if (icon == MessageBoxIcon.Hand || icon == MessageBoxIcon.Error || icon == MessageBoxIcon.Stop)
                    i = 1;
                if (icon == MessageBoxIcon.Asterisk || icon == MessageBoxIcon.Information)
                    i = 2;
                if (icon == MessageBoxIcon.Question)
                    i = 3;

                if (buttons == MessageBoxButtons.OK)
                {
                    Form2 f = new Form2();
                    f.Message = text;
                    f.Text = caption;
                    // Picture, sound index and default button position are all set on the form
                    // before it is shown.
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.OKCancel)
                {
                    Form5 f = new Form5();
                    f.Message = text;
                    f.Text = caption;
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.RetryCancel)
                {
                    Form5 f = new Form5();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Retry;
                    f.Button1.Text = "سعی مجدد";
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.YesNo)
                {
                    Form5 f = new Form5();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Yes;
                    f.Button1.Text = "بله";
                    f.Button2.DialogResult = DialogResult.No;
                    f.Button2.Text = "خیر";
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }
                else if (buttons == MessageBoxButtons.YesNoCancel)
                {
                    Form6 f = new Form6();
                    f.Message = text;
                    f.Text = caption;
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    // Form6 gets the same three values as Form2 and Form5, here with its own
                    // buttons unchanged for YesNoCancel.
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }

                else if (buttons == MessageBoxButtons.AbortRetryIgnore)
                {
                    Form6 f = new Form6();
                    f.Message = text;
                    f.Text = caption;
                    f.Button1.DialogResult = DialogResult.Abort;
                    f.Button1.Text = "ساقط کردن";
                    f.Button2.DialogResult = DialogResult.Retry;
                    f.Button2.Text = "سعی مجدد";
                    f.Button3.DialogResult = DialogResult.Ignore;
                    f.Button3.Text = "چشم پوشی";
                    f.PictureBox1.Image = f.ImageList1.Images[i];
                    f.sound = i;
                    // The default position is applied to the form after all three buttons have
                    // their new results and captions.
                    f.buttonSelected = buttonSelected;
                    dr = f.ShowDialog();
                }
            }
            // Holds the result of the form that was shown, or None when buttons matched no branch.
            return dr;
        }
    }
}
