/*
 * Shows PersianMessageBox modally and answers it from a WinForms timer, whose ticks still run
 * while the modal dialog pumps messages. The timer polls the open forms every 200 ms until one has
 * the expected caption. It then stops, inspects the dialog and clicks a button, so Show returns
 * and the result can be checked.
 */
namespace BellaVan.Tests.Libraries
{
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    public class PersianMessageBoxTests
    {
        [Fact]
        public void YesNoWithIconShowsPersianButtonsAndReturnsTheClickedOne()
        {
            string[] labels = null;
            bool hasPicture = false;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The dialog is found by its caption, which is the title passed to Show.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "پرسش");
                if (box == null)
                    return;
                timer.Stop();
                Button[] buttons = box.Controls.OfType<Button>().ToArray();
                labels = buttons.Select(b => b.Text).ToArray();
                // Single requires exactly one PictureBox, and the Question icon must have put an
                // image in it.
                hasPicture = box.Controls.OfType<PictureBox>().Single().Image != null;
                // Clicking the button with the second label must come back from Show as No.
                buttons.Single(b => b.Text == "خیر").PerformClick();
            };
            timer.Start();

            DialogResult result = PersianMessageBox.MessageBox.Show("ذخیره شود؟", "پرسش", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            Assert.Equal(DialogResult.No, result);
            Assert.Equal(new[] { "بله", "خیر" }, labels);
            Assert.True(hasPicture);
        }

        [Fact]
        public void EnterAnswersWithTheChosenDefaultButton()
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "حذف");
                if (box == null)
                    return;
                timer.Stop();
                // With Button2 as the default, the form's AcceptButton, the one Enter presses,
                // must be the No button.
                box.AcceptButton.PerformClick();
            };
            timer.Start();

            DialogResult result = PersianMessageBox.MessageBox.Show("حذف شود؟", "حذف", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2);

            Assert.Equal(DialogResult.No, result);
        }
    }
}
