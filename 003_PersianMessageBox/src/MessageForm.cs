namespace PersianMessageBox
{
    using System.Drawing;
    using System.Media;
    using System.Windows.Forms;

    /// <summary>
    /// Body shared by the dialogs Form1 … Form6: a right-to-left message, one to three buttons
    /// (Button1 on the right), and on the icon forms PictureBox1 with ImageList1 and a sound.
    /// </summary>
    public class MessageForm : Form
    {
        private const int Pad = 12;
        private const int TextWidth = 320;

        internal Label Label1;
        internal Button Button1;
        internal Button Button2;
        internal Button Button3;
        internal PictureBox PictureBox1;
        internal ImageList ImageList1;

        /// <summary>1-based position of the default button (focus and Enter); 0 or a position the form lacks keeps Button1.</summary>
        internal int buttonSelected;

        /// <summary>Sound played when shown, in ImageList1's order: 0 warning, 1 error, 2 information, 3 question; -1 none.</summary>
        internal int sound = -1;

        private readonly Button[] buttons;

        protected MessageForm(int buttonCount, bool withIcon)
        {
            this.Font = new Font("Tahoma", 9F);
            this.RightToLeft = RightToLeft.Yes;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = string.Empty;

            this.Label1 = new Label { Name = "Label1", AutoSize = false, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleRight };
            this.Controls.Add(this.Label1);

            if (withIcon)
            {
                this.PictureBox1 = new PictureBox { Name = "PictureBox1", Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.CenterImage };
                this.ImageList1 = new ImageList { ImageSize = new Size(32, 32), ColorDepth = ColorDepth.Depth32Bit };
                this.ImageList1.Images.Add(SystemIcons.Warning);
                this.ImageList1.Images.Add(SystemIcons.Error);
                this.ImageList1.Images.Add(SystemIcons.Information);
                this.ImageList1.Images.Add(SystemIcons.Question);
                this.Controls.Add(this.PictureBox1);
            }

            // Default results: one button is OK, two are OK/Cancel, three are Yes/No/Cancel.
            if (buttonCount == 1)
            {
                this.Button1 = this.AddButton("Button1", "تأیید", DialogResult.OK);
                this.buttons = new[] { this.Button1 };
            }
            else if (buttonCount == 2)
            {
                this.Button1 = this.AddButton("Button1", "تأیید", DialogResult.OK);
                this.Button2 = this.AddButton("Button2", "انصراف", DialogResult.Cancel);
                this.buttons = new[] { this.Button1, this.Button2 };
            }
            else
            {
                this.Button1 = this.AddButton("Button1", "بله", DialogResult.Yes);
                this.Button2 = this.AddButton("Button2", "خیر", DialogResult.No);
                this.Button3 = this.AddButton("Button3", "انصراف", DialogResult.Cancel);
                this.buttons = new[] { this.Button1, this.Button2, this.Button3 };
            }
            this.AcceptButton = this.Button1;
        }

        /// <summary>The text shown in the dialog.</summary>
        public string Message
        {
            get { return this.Label1.Text; }
            set { this.Label1.Text = value; }
        }

        private Button AddButton(string name, string text, DialogResult result)
        {
            Button b = new Button { Name = name, Text = text, DialogResult = result, Size = new Size(80, 28), RightToLeft = RightToLeft.Yes };
            this.Controls.Add(b);
            return b;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // Laid out here, after the caller has set the message and relabelled the buttons.
            int iconWidth = this.PictureBox1 == null ? 0 : this.PictureBox1.Width + Pad;
            Size text = TextRenderer.MeasureText(this.Message ?? string.Empty, this.Font, new Size(TextWidth, 0), TextFormatFlags.WordBreak | TextFormatFlags.RightToLeft);
            int textHeight = System.Math.Max(text.Height, 32);
            int width = Pad + TextWidth + iconWidth + Pad;

            if (this.PictureBox1 != null)
                this.PictureBox1.Location = new Point(width - Pad - this.PictureBox1.Width, Pad + (textHeight - this.PictureBox1.Height) / 2);
            this.Label1.Bounds = new Rectangle(Pad, Pad, TextWidth, textHeight);

            int x = width - Pad;
            int y = Pad + textHeight + Pad;
            foreach (Button b in this.buttons)
            {
                x -= b.Width;
                b.Location = new Point(x, y);
                x -= 6;
            }
            this.ClientSize = new Size(width, y + this.Button1.Height + Pad);

            // Escape answers with the Cancel button where there is one, else with the single button.
            foreach (Button b in this.buttons)
                if (b.DialogResult == DialogResult.Cancel)
                    this.CancelButton = b;
            if (this.buttons.Length == 1)
                this.CancelButton = this.Button1;

            base.OnLoad(e);
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // The default button has the focus and answers Enter.
            if (this.buttonSelected >= 1 && this.buttonSelected <= this.buttons.Length)
            {
                this.AcceptButton = this.buttons[this.buttonSelected - 1];
                this.buttons[this.buttonSelected - 1].Focus();
            }

            if (this.sound == 0)
                SystemSounds.Exclamation.Play();
            else if (this.sound == 1)
                SystemSounds.Hand.Play();
            else if (this.sound == 2)
                SystemSounds.Asterisk.Play();
            else if (this.sound == 3)
                SystemSounds.Question.Play();
        }
    }
}
