/*
 * A label with a transparent background and a Tahoma 9 font, set to right-to-left layout with its
 * text aligned middle-left.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObvaVo.Windows.Forms
{
    public class Label : System.Windows.Forms.Label
    {
        public Label()
        {
            // User painting, all painting in WM_PAINT and double buffering make the label draw
            // through an off-screen buffer to limit flicker, and UpdateStyles applies these
            // styles.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();

            this.BackColor = Color.Transparent;
            Font font = new Font("Tahoma", 9, FontStyle.Regular);
            this.Font = font;
            this.RightToLeft = RightToLeft.Yes;
            this.TextAlign = ContentAlignment.MiddleLeft;
        }

        public double Opacity
        {
            get;
            set;
        }

    }
}
