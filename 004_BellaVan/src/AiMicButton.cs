/*
 * Draws a round toggle button entirely in its own OnPaint. Painting clears to the parent's
 * background, picks a disc colour from the enabled, recording and hover state, draws an outer
 * ring, then centres a pre-rendered white glyph. Setting Recording resets the pulse phase and
 * starts or stops a 60 ms timer; each tick advances the phase and repaints, so that timer alone
 * drives the ring animation. The mouse, focus and enabled overrides only record state and
 * invalidate. The control owns the timer and both glyph images and releases them in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Round push-to-toggle microphone button. While recording the disc turns red,
    /// shows a stop icon and draws a pulsing outer ring.
    /// </summary>
    internal sealed class AiMicButton : Button
    {
        private const string GlyphMic = "\uE720";   // Segoe MDL2 "Microphone"
        private const string GlyphStop = "\uE71A";  // "Stop"

        private bool recording;
        private bool hover;
        /// <summary>
        /// Advances 0.06 per tick, so one full pulse takes about 17 ticks, roughly one second at
        /// the 60 ms interval.
        /// </summary>
        private float phase; // 0..1, current pulse-ring phase

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the handler can update phase and
        /// call Invalidate directly.
        /// </summary>
        private readonly Timer pulse = new Timer { Interval = 60 };
        private readonly Image mic = ButtonStyler.RenderIcon(GlyphMic, Color.White, 22);
        private readonly Image stop = ButtonStyler.RenderIcon(GlyphStop, Color.White, 20);

        public AiMicButton()
        {
            // Owner painting with double buffering replaces the standard button look and keeps the
            // ring redraws from flickering.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            FlatStyle = FlatStyle.Flat;
            UseVisualStyleBackColor = false;
            Cursor = Cursors.Hand;
            Text = "";
            pulse.Tick += delegate
            {
                // The modulo wraps the phase so the ring restarts small and opaque, e.g. 0.96 +
                // 0.06 = 1.02 becomes 0.02.
                phase = (phase + 0.06f) % 1f;
                Invalidate();
            };
        }

        /// <summary>True while a recording is in progress (red disc, pulsing ring, stop icon).</summary>
        public bool Recording
        {
            get { return recording; }
            set
            {
                recording = value;
                // Every set restarts the ring from phase 0, even when the value does not change.
                phase = 0f;
                if (value)
                    pulse.Start();
                else
                    pulse.Stop();
                Invalidate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush back = new SolidBrush(Parent != null ? Parent.BackColor : Color.White))
                g.FillRectangle(back, ClientRectangle);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // Leaves a 4 px margin on each side for the ring to grow into; e.g. a 48x40 button
            // gives d = 32 and a disc at (8, 4).
            int d = Math.Min(Width, Height) - 8;
            RectangleF r = new RectangleF((Width - d) / 2f, (Height - d) / 2f, d, d);

            // Disabled takes precedence over recording, and recording over hover.
            Color fill = !Enabled ? Color.FromArgb(147, 177, 242) :
                recording ? CheckFormKit.Danger :
                hover ? Color.FromArgb(29, 78, 216) : CheckFormKit.Accent;

            if (recording)
            {
                RectangleF ring = r;
                // The ring grows from 0 to 4 px while its alpha falls from 160 to 0; at phase 0.5
                // it is inflated 2 px with alpha 80.
                float grow = 4f * phase;
                ring.Inflate(grow, grow);
                using (Pen p = new Pen(Color.FromArgb((int)(160f * (1f - phase)),
                    CheckFormKit.Danger), 2.5f))
                    g.DrawEllipse(p, ring);
            }
            else if (Focused && Enabled)
            {
                RectangleF ring = r;
                ring.Inflate(2.5f, 2.5f);
                using (Pen p = new Pen(Color.FromArgb(70, CheckFormKit.Accent), 3))
                    g.DrawEllipse(p, ring);
            }

            // The disc is filled after the ring, so it covers the ring's inner part.
            using (SolidBrush b = new SolidBrush(fill))
                g.FillEllipse(b, r);

            // Each glyph is centred by its own size, because the two icons are rendered at
            // different sizes (22 and 20).
            Image glyph = recording ? stop : mic;
            g.DrawImage(glyph, r.X + (r.Width - glyph.Width) / 2f,
                r.Y + (r.Height - glyph.Height) / 2f, glyph.Width, glyph.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                pulse.Dispose();
                mic.Dispose();
                stop.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
