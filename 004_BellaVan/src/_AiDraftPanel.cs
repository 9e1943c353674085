/*
 * Three owner-drawn right-to-left controls that each paint their whole surface. AiNoteBox shows a
 * rounded note, tinted green or amber, with a badge and wrapped text supplied through SetNote.
 * AiModelPill shows one or two ellipsised lines and a coloured status dot supplied through
 * SetInfo. AiEmptyDrafts draws a fixed, centred badge, title and explanation. Both setter-driven
 * controls keep their state in fields, repaint when it changes, and draw only the parent's
 * background while their main text is empty.
 */
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>One line of the note shown under the prompt box (success / question / error).</summary>
    internal sealed class AiNoteBox : Control
    {
        /// <summary>
        /// Selects the green styling with a check badge when true, and the amber styling with a "!"
        /// badge otherwise.
        /// </summary>
        private bool ok;

        public AiNoteBox()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Font = CheckFormKit.Regular(9f);
            RightToLeft = RightToLeft.Yes;
        }

        /// <summary>Sets the note text and kind (success gets a check badge, anything else a "!").</summary>
        public void SetNote(string text, bool ready)
        {
            ok = ready;
            // Null becomes an empty string, so the Text.Length test in OnPaint can rely on a
            // value; the text is stored after passing through clsDigits.Convert.
            Text = clsDigits.Convert(text ?? "");
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush back = new SolidBrush(Parent != null ? Parent.BackColor : Color.White))
                g.FillRectangle(back, ClientRectangle);
            // An empty note draws no box at all, only the parent-coloured background.
            if (Text.Length == 0)
                return;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Color backColor = ok ? Color.FromArgb(240, 253, 244) : Color.FromArgb(255, 251, 235);
            Color stroke = ok ? Color.FromArgb(187, 247, 208) : Color.FromArgb(253, 230, 138);
            Color ink = ok ? CheckFormKit.Success : CheckFormKit.WarnInk;
            // The half-pixel inset puts the 1 px outline on pixel centres, so its edges are not
            // clipped by the client area.
            using (GraphicsPath path = LoginPaint.RoundedRect(
                new RectangleF(0.5f, 0.5f, Width - 1, Height - 1), 10f))
            {
                using (SolidBrush b = new SolidBrush(backColor))
                    g.FillPath(b, path);
                using (Pen p = new Pen(stroke))
                    g.DrawPath(p, path);
            }
            // The badge sits in a 30 px column ending 6 px from the right edge, where
            // right-to-left text begins.
            using (Font badge = CheckFormKit.Bold(11f))
                TextRenderer.DrawText(g, ok ? "✓" : "!", badge,
                    new Rectangle(Width - 36, 0, 30, Height), ink,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            // The text box runs from x = 12 to Width - 38, which stays clear of the badge column;
            // e.g. Width 300 gives text 12..262 and badge 264..294.
            TextRenderer.DrawText(g, Text, Font,
                new Rectangle(12, 6, Width - 50, Height - 12), ink,
                TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right |
                TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }

    /// <summary>Header pill: the selected model (bold, with a green/red readiness dot) and a second line under it.</summary>
    internal sealed class AiModelPill : Control
    {
        private bool ready;
        private string line1 = "";
        private string line2 = "";

        public AiModelPill()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            RightToLeft = RightToLeft.Yes;
        }

        /// <summary>Sets the two display lines and the readiness dot color (green / red).</summary>
        public void SetInfo(string first, string second, bool ok)
        {
            // Nulls are normalised so the Length checks in OnPaint never see a null string.
            line1 = first ?? "";
            line2 = second ?? "";
            ready = ok;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush back = new SolidBrush(Parent != null ? Parent.BackColor : Color.White))
                g.FillRectangle(back, ClientRectangle);
            // With no first line, the pill draws nothing beyond the parent background.
            if (line1.Length == 0)
                return;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = LoginPaint.RoundedRect(
                new RectangleF(0.5f, 0.5f, Width - 1, Height - 1), 10f))
            {
                using (SolidBrush b = new SolidBrush(CheckFormKit.HeaderBack))
                    g.FillPath(b, path);
                using (Pen p = new Pen(CheckFormKit.Hairline))
                    g.DrawPath(p, path);
            }
            // readiness dot
            using (SolidBrush dot = new SolidBrush(ready ? Color.FromArgb(34, 197, 94) : CheckFormKit.Danger))
                g.FillEllipse(dot, Width - 22, Height / 2 - 4, 8, 8);

            // With a second line, the bold line takes the top half starting at y = 4 and the muted
            // line takes the bottom half; otherwise the bold line is centred over the full height.
            // For example, Height 40 gives rectangles at y 4 (18 high) and y 20 (16 high).
            bool two = line2.Length > 0;
            using (Font bold = CheckFormKit.Bold(8.5f))
                TextRenderer.DrawText(g, line1, bold,
                    new Rectangle(10, two ? 4 : 0, Width - 40, two ? Height / 2 - 2 : Height), CheckFormKit.Ink,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right |
                    TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            if (two)
                using (Font small = CheckFormKit.Regular(8f))
                    TextRenderer.DrawText(g, line2, small,
                        new Rectangle(10, Height / 2, Width - 40, Height / 2 - 4), CheckFormKit.Muted,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right |
                        TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>Whole-panel empty state shown when there are no drafts: green check badge, a title and an explanation.</summary>
    internal sealed class AiEmptyDrafts : Control
    {
        public AiEmptyDrafts()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Clears with its own white BackColor rather than the parent's colour, unlike the
            // other two controls.
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The content block starts 90 px above the vertical middle, but never less than 20 px
            // from the top; e.g. Height 400 gives 110, and Height 200 gives 20.
            int cy = Math.Max(20, Height / 2 - 90);
            Rectangle badge = new Rectangle(Width / 2 - 30, cy, 60, 60);
            using (SolidBrush b = new SolidBrush(Color.FromArgb(220, 252, 231)))
                g.FillEllipse(b, badge);
            // The icon is rendered on every paint and disposed straight after drawing, rather than
            // cached in a field.
            using (Image img = ButtonStyler.RenderIcon("\uE73E", CheckFormKit.Success, 26))
                g.DrawImage(img, badge.X + (60 - img.Width) / 2, badge.Y + (60 - img.Height) / 2,
                    img.Width, img.Height);
            // The text width keeps 20 px margins and is capped at 380; e.g. Width 300 gives 260,
            // and Width 600 gives 380.
            int w = Math.Min(Width - 40, 380);
            using (Font bold = CheckFormKit.Bold(11f))
                TextRenderer.DrawText(g, "سندی در انتظار تایید نیست", bold,
                    new Rectangle((Width - w) / 2, badge.Bottom + 14, w, 26), CheckFormKit.Ink,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix |
                    TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak);
            // The explanation starts 44 px below the badge, 4 px under the 26 px-high title box at
            // 14 px, and wraps within 60 px.
            using (Font normal = CheckFormKit.Regular(9f))
                TextRenderer.DrawText(g, "فاکتور، دریافت یا پرداختی که بگویید اینجا به صورت موقت می\u200Cماند؛ " +
                    "تا «تایید و ثبت» نزنید در موجودی، حساب اشخاص و گزارش\u200Cها اثری ندارد.", normal,
                    new Rectangle((Width - w) / 2, badge.Bottom + 44, w, 60), CheckFormKit.Muted,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix |
                    TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak);
        }
    }
}
