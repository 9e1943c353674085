using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// The small accent marker + label that heads a management group. It is not a command: like
    /// <see cref="DefinitionTile"/> it draws itself flat, and as a bare <see cref="Control"/> with
    /// <see cref="ControlStyles.Selectable"/> off, TAB never stops on it.
    /// </summary>
    [ToolboxItem(true)]
    public class DefinitionGroupHeader : Control
    {
        Color _accentColor = Color.FromArgb(37, 99, 235);

        public DefinitionGroupHeader()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            // A non-command header must not take keyboard focus — TAB order lands on the tiles only.
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            BackColor = Color.Transparent;
            // Same family lookup as the tiles, so headers and tiles use one typeface.
            Font = new Font(DefinitionTile.FontName, 9.75f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
            ForeColor = Color.FromArgb(51, 65, 85);
            Size = new Size(400, 34);
            Margin = new Padding(6, 10, 6, 0);
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "37, 99, 235")]
        public Color AccentColor
        {
            get { return _accentColor; }
            set { _accentColor = value; Invalidate(); }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Paints the parent's colour as the background, as the tiles do.
            g.Clear(Parent != null ? Parent.BackColor : SystemColors.Control);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            int centreY = Height / 2;

            // accent marker at the right edge — a small vertical pill
            using (GraphicsPath marker = LoginPaint.RoundedRect(new RectangleF(Width - 6, centreY - 8, 4f, 16f), 2f))
            using (SolidBrush brush = new SolidBrush(_accentColor))
                g.FillPath(brush, marker);

            g.TextRenderingHint = TextRenderingHint.AntiAlias;

            RectangleF textBounds;
            using (StringFormat fmt = DefinitionTile.CreateTextFormat(false))
            {
                // The shared format is single-line with an ellipsis. It is also centred vertically
                // in the full header height.
                fmt.LineAlignment = StringAlignment.Center;

                // The text band ends 8px short of the marker.
                textBounds = new RectangleF(0, 0, Width - 6 - 8, Height);
                float textWidth = g.MeasureString(Text, Font, Width, fmt).Width;

                using (SolidBrush brush = new SolidBrush(ForeColor))
                    g.DrawString(Text, Font, brush, textBounds, fmt);

                // Divider rule: a single hairline from the left edge up to 12px short of the text.
                int ruleEnd = (int)(textBounds.Width - System.Math.Ceiling(textWidth) - 12);
                // When the text fills the band, ruleEnd is zero or negative and no rule is drawn.
                if (ruleEnd > 0)
                    using (Pen rule = new Pen(Color.FromArgb(226, 232, 240)))
                        g.DrawLine(rule, 0, centreY, ruleEnd, centreY);
            }
        }
    }
}
