using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>نقاش نوار ابزار تخت: بی‌حاشیه و بی‌گرادیان؛ دکمهٔ زیر نشانگر یا فشرده با زمینهٔ آبی کم‌رنگ گرد.</summary>
    internal sealed class FlatToolRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(e.ToolStrip.BackColor)) e.Graphics.FillRectangle(b, e.AffectedBounds);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            bool on = e.Item.Selected || e.Item.Pressed || (button != null && button.Checked);
            if (!on) return;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = PageUi.Round(new Rectangle(0, 0, e.Item.Width - 1, e.Item.Height - 1), 6))
            using (SolidBrush b = new SolidBrush(e.Item.Pressed ? Color.FromArgb(191, 219, 254) : PageUi.BlueSoft)) e.Graphics.FillPath(b, path);
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            OnRenderButtonBackground(e);
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            int x = e.Item.Width / 2;
            using (Pen p = new Pen(PageUi.Line)) e.Graphics.DrawLine(p, x, 4, x, e.Item.Height - 4);
        }
    }
}
