using System.Drawing;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    /// <summary>
    /// A RichTextBox that can be see through.
    /// </summary>
    /// <remarks>
    /// By default RichTextBox paints an opaque background over what lies behind it.
    /// This sets both the transparent extended window style and a transparent
    /// back color.
    /// </remarks>
    internal sealed class SeeThroughRichBox : RichTextBox
    {
        private const int WS_EX_TRANSPARENT = 0x00000020;

        public SeeThroughRichBox()
        {
            // This style must be set before the BackColor line; without it, Color.Transparent is
            // refused.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams parameters = base.CreateParams;
                // Read when the window handle is created, so it applies only to handles made after
                // construction.
                parameters.ExStyle |= WS_EX_TRANSPARENT;
                return parameters;
            }
        }
    }
}
