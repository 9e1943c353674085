/*
 * Drives the ObvaVo input controls as a user would. A date box is given a Persian date and
 * validated on a shown form, the same box is overtyped key by key, and a number box is given mixed
 * text. The date tests read back English_Date, the Gregorian value, and Persian_Date.
 */
namespace BellaVan.Tests.Libraries
{
    using System;
    using System.Windows.Forms;
    using Xunit;

    public class ObvaVoInputTests
    {
        [Fact]
        public void DateBoxOnAFormReadsThePersianDateBackAsGregorian()
        {
            using (Form form = new Form())
            {
                ObvaVo.Windows.Forms.MaskedTextBox box = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.Date };
                ObvaVo.Image_UserControl picture = new ObvaVo.Image_UserControl();
                form.Controls.Add(box);
                form.Controls.Add(picture);
                form.Show();
                box.Text = "1403/01/15";

                // ValidateChildren must return true for a well-formed date, and the Gregorian
                // value is read only after it.
                Assert.True(form.ValidateChildren());

                Assert.Equal(new DateTime(2024, 4, 3), box.English_Date);
                Assert.Equal("1403/01/15", box.Persian_Date);
            }
        }

        [Fact]
        public void DateBoxTakesTheDigitsTypedOverItsDate()
        {
            using (Form form = new Form())
            {
                ObvaVo.Windows.Forms.MaskedTextBox box = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.Date };
                form.Controls.Add(box);
                form.Show();
                box.Text = "1403/01/15";
                box.SelectAll();
                // OnKeyPress is protected on Control, so it is reached by reflection to feed
                // keystrokes to the box while its whole text is selected.
                var press = typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                foreach (char c in "030220") press.Invoke(box, new object[] { new KeyPressEventArgs(c) });

                Assert.Equal("1403/02/20", box.Text);
                Assert.True(form.ValidateChildren());
                // The overtyped date converts the same way as a date set directly as text.
                Assert.Equal(new DateTime(2024, 5, 9), box.English_Date);
            }
        }

        [Fact]
        public void NumberBoxKeepsOnlyTheDigitsOfPastedText()
        {
            ObvaVo.Windows.Forms.TextBox box = new ObvaVo.Windows.Forms.TextBox { Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number };

            // Setting Text directly drops every character that is not a digit, and no form is
            // needed for this.
            box.Text = "12a3";

            Assert.Equal("123", box.Text);
        }
    }
}
