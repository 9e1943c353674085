/*
 * Paints a summary card for one booking, or only the background when none is set; assigning
 * Booking triggers a repaint. The card is laid out right to left: time, dated day and provider on
 * the right, then a divider, then the customer, the phone and service line and the tracking
 * number. On the left it shows either a three-step progress track for statuses 1–3 or a status
 * badge, with the cancel reason, for any other status.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>نوار نشان: در نگاه اول زمان و ارائه‌دهنده و وضعیت را نشان می‌دهد</summary>
    internal sealed class ApptHero : Panel
    {
        private ApptBooking booking;

        public ApptHero()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            RightToLeft = RightToLeft.Yes;
            BackColor = CheckFormKit.PageBack;
            Height = 128;
            Dock = DockStyle.Top;
            Padding = new Padding(10, 6, 10, 4);
        }

        public ApptBooking Booking
        {
            get { return booking; }
            // Every assignment repaints, even when the same booking is set again.
            set { booking = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            g.Clear(BackColor);
            if (booking == null)
            {
                return;
            }
            // Inset by the same 10/6 margins as the control's Padding.
            RectangleF card = new RectangleF(10f, 6f, Width - 20, Height - 12);
            ApptDraw.Card(g, card, Color.White, ApptDraw.Line, 12, 1f);
            Color accent = ApptStatusInfo.Color(booking.Status);
            using (SolidBrush b = new SolidBrush(accent))
            {
                g.FillRectangle(b, card.Right - 6f, card.Y + 14f, 4f, card.Height - 28f);
            }
            using (Font timeF = CheckFormKit.Bold(28f), dateF = CheckFormKit.Bold(11f), svcF = CheckFormKit.Bold(14f), smallF = CheckFormKit.Regular(9.5f))
            {
                // The right block is 190 pixels wide. The divider sits at right - 205, and the
                // middle block is the 300 pixels ending at right - 225.
                float right = card.Right - 22f;
                ApptDraw.Text(g, ApptTime.Text(booking.StartMin), timeF, ApptUi.Accent, new RectangleF(right - 190f, card.Y + 8, 190f, 52f), ApptDraw.Rtl);
                ApptDraw.Text(g, ApptUi.DateWithDay(booking.BookDate), dateF, ApptDraw.Ink, new RectangleF(right - 190f, card.Y + 60, 190f, 22f), ApptDraw.Rtl);
                ApptDraw.Text(g, booking.ProviderName ?? "", smallF, ApptDraw.Muted, new RectangleF(right - 190f, card.Y + 84, 190f, 20f), ApptDraw.Rtl);
                using (Pen p = new Pen(ApptDraw.Line))
                {
                    g.DrawLine(p, right - 205f, card.Y + 16, right - 205f, card.Bottom - 16);
                }
                float mid = right - 225f;
                ApptDraw.Text(g, booking.Display, svcF, ApptDraw.Ink, new RectangleF(mid - 300f, card.Y + 12, 300f, 30f), ApptDraw.Rtl);
                string sub = (string.IsNullOrWhiteSpace(booking.PhoneToUse) ? "" : booking.PhoneToUse) + (string.IsNullOrWhiteSpace(booking.Service) ? "" : "   ·   " + booking.Service);
                ApptDraw.Text(g, sub, smallF, ApptDraw.Muted, new RectangleF(mid - 300f, card.Y + 46, 300f, 22f), ApptDraw.Rtl);
                // The invoice number is added only when InvoiceID is above zero.
                ApptDraw.Text(g, "شماره پیگیری " + ApptUi.Num(booking.BookingNumber) + (booking.InvoiceID > 0 ? "   ·   فاکتور " + ApptUi.Num(booking.InvoiceNumber) : ""), smallF, ApptDraw.Muted, new RectangleF(mid - 300f, card.Y + 72, 300f, 22f), ApptDraw.Rtl);
                float left = card.X + 30f;
                // The width left of the middle block, clamped to 200–380. With a width of 1000:
                // right = 968, mid = 743, left = 40, and 743 - 330 - 40 = 373.
                float span = Math.Min(380f, Math.Max(200f, mid - 330f - left));
                // Statuses 1, 2 and 3 map to steps 0, 1 and 2 on the track; every other status is
                // shown as a badge instead.
                if (booking.Status == 1 || booking.Status == 2 || booking.Status == 3)
                {
                    string[] names = { "رزرو شده", "حاضر", "انجام شد" };
                    int step = booking.Status == 1 ? 0 : (booking.Status == 2 ? 1 : 2);
                    float sw = span / 2;
                    float y = card.Y + 44;
                    // Connectors are drawn from the right, one per gap; connector i uses the
                    // accent colour when i < step. For status 2 (step 1), the first connector and
                    // the first two nodes are highlighted.
                    for (int i = 0; i < 2; i++)
                    {
                        float x = left + span - (i * sw);
                        using (Pen p = new Pen(i < step ? ApptUi.Accent : ApptDraw.Line, 3f))
                        {
                            g.DrawLine(p, x, y, x - sw, y);
                        }
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        float x = left + span - (i * sw);
                        bool done = i <= step;
                        using (SolidBrush b = new SolidBrush(done ? ApptUi.Accent : Color.White))
                        {
                            g.FillEllipse(b, x - 11, y - 11, 22, 22);
                        }
                        using (Pen p = new Pen(done ? ApptUi.Accent : ApptDraw.Line, 2f))
                        {
                            g.DrawEllipse(p, x - 11, y - 11, 22, 22);
                        }
                        if (done)
                        {
                            ApptDraw.Text(g, "✓", CheckFormKit.Bold(10f), Color.White, new RectangleF(x - 11, y - 11, 22, 22), ApptDraw.RtlCenter);
                        }
                        ApptDraw.Text(g, names[i], smallF, done ? ApptDraw.Ink : ApptDraw.Muted, new RectangleF(x - 50, y + 16, 100, 20), ApptDraw.RtlCenter);
                    }
                }
                else
                {
                    RectangleF state = new RectangleF(left, card.Y + 34, 200f, 40f);
                    ApptDraw.Card(g, state, ApptStatusInfo.Back(booking.Status), accent, 10, 1.5f);
                    ApptDraw.Text(g, ApptStatusInfo.Name(booking.Status), dateF, accent, state, ApptDraw.RtlCenter);
                    // Anything in CancelReason is shown under the badge, whatever the status.
                    if (!string.IsNullOrWhiteSpace(booking.CancelReason))
                    {
                        ApptDraw.Text(g, booking.CancelReason, smallF, ApptDraw.Muted, new RectangleF(left, card.Y + 78, 330, 20), ApptDraw.Rtl);
                    }
                }
            }
        }
    }
}
