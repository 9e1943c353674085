/*
 * A painted WinForms control that draws numbered step circles joined by connector lines, laid out
 * right to left, with a label under each circle. Callers set Steps and Current, and each paint
 * redraws the whole bar from them. Steps before Current show a green check, the Current step is
 * filled with Accent, and later steps are hollow with grey rings. Steps and Current are plain
 * fields, so changing them does not trigger a repaint on its own.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>مسیر گام‌های راست‌به‌چپ با پاداشک سبز تیک‌خورده (طراحی مرجع).</summary>
    internal sealed class WizardStepBar : Control
    {
        public Color Accent = InstallmentUi.Accent;
        public string[] Steps = new string[0];
        public int Current; // 0..n-1

        public WizardStepBar()
        {
            // Double buffering with all painting in WM_PAINT avoids flicker. ResizeRedraw repaints
            // on every size change, which matters because every position scales with Width.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Color.White);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // At least one slot is kept, so an empty Steps array still draws one circle with a
            // blank label and seg is never a division by zero.
            int n = Math.Max(1, Steps.Length);
            float seg = (float)Width / n;
            // Fixed circle centre height. Labels end at cy + 14 + 4 + 22, which is 66, so a
            // shorter control clips them.
            float cy = 26;

            using (Pen hair = new Pen(CheckFormKit.Hairline))
                g.DrawLine(hair, 0, Height - 1, Width, Height - 1);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            // گام‌ها را از راست شروع می‌کنیم (طراحی راست‌به‌چپ).
            using (sf)
            using (Font numF = CheckFormKit.Bold(10))
            using (Font labF = CheckFormKit.Regular(9))
            using (Font labFb = CheckFormKit.Bold(9))
            {
                for (int i = 0; i < n; i++)
                {
                    // Centres run from the right. With Width 600 and three steps, seg is 200 and
                    // the centres are at 500, 300 and 100.
                    float cx = Width - (i + 0.5f) * seg;
                    // A Current at or beyond n marks every step done; a negative Current leaves no
                    // step done or active.
                    bool isDone = i < Current;
                    bool isActive = i == Current;
                    if (i < n - 1)
                    {
                        // خط رابط به گام بعد (چپ)
                        float nx = Width - (i + 1.5f) * seg;
                        // The connector turns green once this step is done, and it stops 4 pixels
                        // outside each 14-pixel circle radius.
                        using (Pen p = new Pen(isDone ? CheckFormKit.Success : CheckFormKit.Hairline, 2.5f))
                            g.DrawLine(p, cx - 14 - 4, cy, nx + 14 + 4, cy);
                    }

                    Color fillC = isDone ? CheckFormKit.Success : (isActive ? Accent : Color.White);
                    Color ringC = isDone ? CheckFormKit.Success : (isActive ? Accent : Color.FromArgb(203, 213, 225));
                    using (SolidBrush b = new SolidBrush(fillC))
                        g.FillEllipse(b, cx - 14, cy - 14, 28, 28);
                    using (Pen p = new Pen(ringC, 2f))
                        g.DrawEllipse(p, cx - 14, cy - 14, 28, 28);

                    if (isDone)
                    {
                        using (Pen p = new Pen(Color.White, 2.4f))
                        {
                            // These two strokes form the white check mark inside a finished step's
                            // circle.
                            g.DrawLine(p, cx - 6, cy, cx - 1.5f, cy + 5);
                            g.DrawLine(p, cx - 1.5f, cy + 5, cx + 6.5f, cy - 5);
                        }
                    }
                    else
                    {
                        using (SolidBrush b = new SolidBrush(isActive ? Color.White : CheckFormKit.Muted))
                            g.DrawString(clsDigits.Convert((i + 1).ToString()), numF, b, new RectangleF(cx - 14, cy - 14, 28, 28), sf);
                    }

                    string label = i < Steps.Length ? Steps[i] : "";
                    // The label is bold Accent for the active step, ink for done steps and muted
                    // otherwise. It is centred in a box one segment wide under the circle.
                    using (SolidBrush b = new SolidBrush(isActive ? Accent : (isDone ? CheckFormKit.Ink : CheckFormKit.Muted)))
                        g.DrawString(label, isActive ? labFb : labF, b, new RectangleF(cx - seg / 2, cy + 14 + 4, seg, 22), sf);
                }
            }
        }
    }
}
