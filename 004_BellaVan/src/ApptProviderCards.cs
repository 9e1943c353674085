/*
 * Paints a right-to-left strip of provider cards; clicking a card selects it and raises
 * SelectedChanged, and Select does the same by provider ID. The selection and hover are indexes
 * into the current providers list. SetFree supplies a free-slot count per ProviderID, which
 * replaces a card's title text once given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>نوار ارائه‌دهنده‌ها — برای هر یک خانه‌های آزاد همان روز را نشان می‌دهد</summary>
    internal sealed class ApptProviderCards : Control
    {
        public event EventHandler SelectedChanged;

        private List<ApptProvider> providers = new List<ApptProvider>();
        private Dictionary<int, int> freeCounts = new Dictionary<int, int>();
        /// <summary>
        /// Index into providers, -1 for none; hot works the same way for the hovered card.
        /// </summary>
        private int selected = -1;
        private int hot = -1;

        public ApptProviderCards()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            RightToLeft = RightToLeft.Yes;
            BackColor = Color.White;
            Height = 70;
            Cursor = Cursors.Hand;
        }

        public ApptProvider Selected
        {
            // Returns null for -1 or for any index outside the current list.
            get { return selected < 0 || selected >= providers.Count ? null : providers[selected]; }
        }

        public void SetProviders(List<ApptProvider> list)
        {
            // The index is kept whenever it is still in range, so after a new list it may point at
            // whichever provider now holds that position.
            providers = list ?? new List<ApptProvider>();
            if (selected >= providers.Count)
            {
                selected = -1;
            }
            Invalidate();
        }

        public void SetFree(Dictionary<int, int> counts)
        {
            // Providers missing from the dictionary show their title instead of a count.
            freeCounts = counts ?? new Dictionary<int, int>();
            Invalidate();
        }

        /// <summary>
        /// Does nothing for an unknown ID or for the provider already selected, so no event is
        /// raised in those cases.
        /// </summary>
        public void Select(int providerId)
        {
            int i = providers.FindIndex((p) => p.ProviderID == providerId);
            if (i >= 0 && i != selected)
            {
                selected = i;
                Invalidate();
                if (SelectedChanged != null)
                {
                    SelectedChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Each card takes an equal share of the width less 8, clamped to 150–230, and cards run
        /// from the right edge. With a width of 800 and 3 providers: 792 / 3 - 8 = 256, clamped to
        /// 230; card 0 spans x 566–796 and card 1 spans x 328–558.
        /// </summary>
        private RectangleF Rect(int i)
        {
            float wide = Math.Min(230f, Math.Max(150f, (Width - 8f) / Math.Max(1, providers.Count) - 8f));
            float right = Width - 4 - ((i + 1) * (wide + 8f));
            return new RectangleF(right + 8f, 4f, wide, Height - 8);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int hovered = -1;
            for (int i = 0; i < providers.Count; i++)
            {
                if (Rect(i).Contains(e.Location))
                {
                    hovered = i;
                }
            }
            // Repaints only when the hovered card changes.
            if (hovered != hot)
            {
                hot = hovered;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hot = -1;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < providers.Count; i++)
            {
                // Clicking the already selected card still raises SelectedChanged; a click between
                // or beside cards does nothing.
                if (Rect(i).Contains(e.Location))
                {
                    selected = i;
                    Invalidate();
                    if (SelectedChanged != null)
                    {
                        SelectedChanged(this, EventArgs.Empty);
                    }
                    return;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            g.Clear(BackColor);
            using (Font nameF = CheckFormKit.Bold(10f), smallF = CheckFormKit.Regular(8.5f))
            {
                for (int i = 0; i < providers.Count; i++)
                {
                    RectangleF r = Rect(i);
                    bool on = i == selected;
                    ApptDraw.Card(g, r, on ? ApptUi.AccentSoft : i == hot ? Color.FromArgb(248, 250, 252) : Color.White, on ? ApptUi.Accent : ApptDraw.Line, 10, on ? 1.8f : 1f);
                    RectangleF avatar = new RectangleF(r.Right - 46f, r.Y + (r.Height - 34f) / 2f, 34f, 34f);
                    using (SolidBrush b = new SolidBrush(on ? ApptUi.Accent : Color.FromArgb(148, 163, 184)))
                    {
                        g.FillEllipse(b, avatar);
                    }
                    string ini = string.IsNullOrWhiteSpace(providers[i].Name) ? "؟" : providers[i].Name.Trim().Substring(0, 1);
                    ApptDraw.Text(g, ini, nameF, Color.White, avatar, ApptDraw.RtlCenter);
                    ApptDraw.Text(g, providers[i].Name, nameF, ApptDraw.Ink, new RectangleF(r.X + 8, r.Y + 10, r.Width - 60, 20), ApptDraw.Rtl);
                    int free;
                    // A count above zero shows how many slots are free, zero shows the
                    // full-or-closed text in red, and a missing entry falls back to the title, or
                    // to nothing when the title is null.
                    string info = freeCounts.TryGetValue(providers[i].ProviderID, out free) ? (free > 0 ? ApptUi.Num(free) + " خانه‌ی آزاد در این روز" : "این روز پر یا بسته است") : (providers[i].Title ?? "");
                    ApptDraw.Text(g, info, smallF, freeCounts.TryGetValue(providers[i].ProviderID, out free) && free == 0 ? ApptDraw.Red : ApptDraw.Muted, new RectangleF(r.X + 8, r.Y + 34, r.Width - 60, 18), ApptDraw.Rtl);
                }
            }
        }
    }
}
