/*
 * Paints an animated frosted-glass activity card inside panel7 and handles mouse hover and clicks
 * on it. PaintActivityCard is the entry point: it reads elapsed seconds T from activityClock,
 * draws moving colour orbs, a shadow, the glass body, glare, a shimmer sweep and the border, then
 * clips to the card and draws its content. The content is a welcome animation that fades out,
 * followed by either the info page or the tip page, with page dots when tips exist. The static
 * helpers draw small hearts, smileys, flowers and sparkles around a centre point with a size and
 * an alpha. The mouse handlers share cardPage, cardPageSince, cardPageManual, tipIndex, tipDir and
 * tipChangeT with painting, and test against hit rectangles that each paint pass first resets to
 * empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        /// <summary>
        /// Builds a heart from two cubic Béziers mirrored about x = cx, both running between the
        /// bottom tip (cx, cy + 0.95s) and the top notch (cx, cy − 0.45s); with s = 10 the tip is
        /// 9.5 below cy, the notch 4.5 above, and the outer control points sit 14.5 to each side.
        /// The caller owns the returned path and must dispose it.
        /// </summary>
        private static System.Drawing.Drawing2D.GraphicsPath HeartPath(float cx, float cy, float s)
        {
            System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath();
            p.AddBezier(cx, cy + s * 0.95f, cx - s * 1.45f, cy - s * 0.05f, cx - s * 0.75f, cy - s * 1.20f, cx, cy - s * 0.45f);
            p.AddBezier(cx, cy - s * 0.45f, cx + s * 0.75f, cy - s * 1.20f, cx + s * 1.45f, cy - s * 0.05f, cx, cy + s * 0.95f);
            p.CloseFigure();
            return p;
        }
        /// <summary>
        /// Fills the heart with a vertical light-to-dark gradient taken over the path's bounds,
        /// outlines it with a pen that is 8% of s wide but never under 1 px, then adds a
        /// translucent highlight; every colour is passed through A with the given alpha.
        /// </summary>
        private static void DrawHeart(Graphics g, float cx, float cy, float s, double alpha)
        {
            using (System.Drawing.Drawing2D.GraphicsPath p = HeartPath(cx, cy, s))
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush b =
                    new System.Drawing.Drawing2D.LinearGradientBrush(p.GetBounds(),
                        A(Color.FromArgb(255, 120, 140), alpha),
                        A(Color.FromArgb(214, 30, 62), alpha), 90f))
                {
                    g.FillPath(b, p);
                }
                using (Pen pen = new Pen(A(Color.FromArgb(160, 20, 45), alpha), Math.Max(1f, s * 0.08f)))
                {
                    g.DrawPath(pen, p);
                }
            }
            // برقِ داخل قلب
            using (SolidBrush gl = new SolidBrush(A(Color.FromArgb(150, 255, 255, 255), alpha)))
            {
                // The highlight ellipse sits in the upper-left lobe, from cx − 0.75s to cx −
                // 0.33s; it is drawn after the path is disposed because it does not use the path.
                g.FillEllipse(gl, cx - s * 0.75f, cy - s * 0.62f, s * 0.42f, s * 0.26f);
            }
        }

        /// <summary>صورتک: زرد با گونه‌ها، چشم‌ها و لبخند.</summary>
        private static void DrawSmiley(Graphics g, float cx, float cy, float r, double alpha)
        {
            // Bounding square of the circle of radius r centred on (cx, cy), shared by the
            // gradient fill and the outline.
            RectangleF box = new RectangleF(cx - r, cy - r, r * 2f, r * 2f);
            using (System.Drawing.Drawing2D.LinearGradientBrush b =
                new System.Drawing.Drawing2D.LinearGradientBrush(box,
                    A(Color.FromArgb(255, 238, 110), alpha),
                    A(Color.FromArgb(250, 172, 12), alpha), 90f))
            {
                g.FillEllipse(b, box);
            }
            using (Pen pen = new Pen(A(Color.FromArgb(205, 130, 10), alpha), Math.Max(1f, r * 0.07f)))
            {
                g.DrawEllipse(pen, box);
            }
            using (SolidBrush cheek = new SolidBrush(A(Color.FromArgb(120, 255, 110, 110), alpha)))
            {
                // The cheeks are mirror images: the left spans cx − 0.78r to cx − 0.44r and the
                // right spans cx + 0.44r to cx + 0.78r.
                g.FillEllipse(cheek, cx - r * 0.78f, cy + r * 0.05f, r * 0.34f, r * 0.22f);
                g.FillEllipse(cheek, cx + r * 0.44f, cy + r * 0.05f, r * 0.34f, r * 0.22f);
            }
            using (SolidBrush eye = new SolidBrush(A(Color.FromArgb(80, 48, 10), alpha)))
            {
                // The eyes are also symmetric, spanning cx − 0.42r to cx − 0.22r and cx + 0.22r to
                // cx + 0.42r, and they are taller than wide (0.2r by 0.32r).
                g.FillEllipse(eye, cx - r * 0.42f, cy - r * 0.42f, r * 0.2f, r * 0.32f);
                g.FillEllipse(eye, cx + r * 0.22f, cy - r * 0.42f, r * 0.2f, r * 0.32f);
            }
            using (Pen lip = new Pen(A(Color.FromArgb(120, 60, 10), alpha), Math.Max(1.5f, r * 0.12f)))
            {
                lip.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                lip.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                // In GDI+ angles run clockwise from the x axis with y pointing down, so the 25° to
                // 155° sweep is the lower part of the ellipse, which forms the smile; its lowest
                // point is near cy + 0.62r.
                g.DrawArc(lip, cx - r * 0.55f, cy - r * 0.38f, r * 1.1f, r * 1.0f, 25f, 130f);
            }
            using (SolidBrush gl = new SolidBrush(A(Color.FromArgb(BotCardHeight, 255, 255, 255), alpha)))
            {
                g.FillEllipse(gl, cx - r * 0.7f, cy - r * 0.85f, r * 0.7f, r * 0.34f);
            }
        }

        /// <summary>گل پنج‌پر با هسته طلایی.</summary>
        private static void DrawFlower(Graphics g, float cx, float cy, float r, float rotation, double alpha)
        {
            // Saving the state first lets Restore at the end undo the translate and every
            // rotation, so the caller's own transform (DrawWelcome's translate and scale) is left
            // unchanged.
            GraphicsState st = g.Save();
            g.TranslateTransform(cx, cy);
            g.RotateTransform(rotation);
            // In local coordinates each petal spans y = −r to −0.22r, so its inner end lies inside
            // the core circle of radius 0.3r that is drawn over it afterwards.
            RectangleF petal = new RectangleF(-r * 0.3f, -r, r * 0.6f, r * 0.78f);
            for (int i = 0; i < 5; i++)
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush b =
                    new System.Drawing.Drawing2D.LinearGradientBrush(petal,
                        A(Color.FromArgb(255, 196, 214), alpha),
                        A(Color.FromArgb(236, 72, 153), alpha), 90f))
                {
                    g.FillEllipse(b, petal);
                }
                using (Pen pen = new Pen(A(Color.FromArgb(190, 40, BotCardHeight), alpha), Math.Max(1f, r * 0.05f)))
                {
                    g.DrawEllipse(pen, petal);
                }
                // Turns 72° after each petal; five turns add up to 360°, so the core is drawn with
                // the same rotation as the first petal.
                g.RotateTransform(360f / 5f);
            }
            RectangleF core = new RectangleF(-r * 0.3f, -r * 0.3f, r * 0.6f, r * 0.6f);
            using (System.Drawing.Drawing2D.LinearGradientBrush b =
                new System.Drawing.Drawing2D.LinearGradientBrush(core,
                    A(Color.FromArgb(255, 235, 120), alpha), A(Color.FromArgb(245, 158, 11), alpha), 90f))
            {
                g.FillEllipse(b, core);
            }
            g.Restore(st);
        }

        /// <summary>درخشش ستاره‌ای چهارپر (۸ رأس) برای پس‌زمینه.</summary>
        private static void DrawSparkle(Graphics g, float cx, float cy, float s, Color color)
        {
            // Alternates outer tips at distance s on the axes with inner corners at 0.22s on the
            // diagonals, giving a thin four-pointed star. Unlike the other helpers, the colour is
            // used as passed, with no alpha argument.
            PointF[] pts =
            {
                new PointF(cx, cy - s),
                new PointF(cx + s * 0.22f, cy - s * 0.22f),
                new PointF(cx + s, cy),
                new PointF(cx + s * 0.22f, cy + s * 0.22f),
                new PointF(cx, cy + s),
                new PointF(cx - s * 0.22f, cy + s * 0.22f),
                new PointF(cx - s, cy),
                new PointF(cx - s * 0.22f, cy - s * 0.22f)
            };
            using (SolidBrush b = new SolidBrush(color))
            {
                g.FillPolygon(b, pts);
            }
        }

        private void PaintActivityCard(Graphics g, Rectangle free)
        {
            // The card spans panel7's width less 6 px on each side and the free height less 4 px
            // top and bottom; nothing is drawn, and activityCardRect keeps its old value, until
            // the activity is ready and the card is at least 120 × 100.
            Rectangle r = new Rectangle(6, free.Top + 4, panel7.ClientSize.Width - 12, free.Height - 8);
            if (!activityReady || r.Height < 100 || r.Width < 120)
            {
                return;
            }
            activityCardRect = r;
            EnsureCardFonts();

            // Without a clock, a fixed 1000 seconds is used as the elapsed time, so every
            // time-based phase is evaluated at a late moment instead of at zero.
            double T = activityClock == null ? 1000 : activityClock.Elapsed.TotalSeconds;

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            // ۱) نورهای محیطی متحرک (اوربی رنگی پشت شیشه)
            Color[] orbColors = {
                Color.FromArgb(120, 139, 92, 246), // بنفش
                Color.FromArgb(105, 6, 182, 212),  // فیروزه‌ای
                Color.FromArgb(95, 236, 72, 153)   // صورتی
            };
            // The phases are about a third of a turn apart, so the three orbs never move in step.
            double[] orbPhase = { 0.0, 2.1, 4.2 };
            for (int k = 0; k < orbColors.Length; k++)
            {
                // The orb radius is half the larger side; for a 300 × 180 card od is 150, so each
                // orb is 300 across and spills past the card.
                int od = Math.Max(r.Width, r.Height) / 2;
                // Orb k is centred at 20%, 50% and 80% of the width and 25%, 50% and 75% of the
                // height, and wanders ±12% of the width and ±8% of the height.
                float cx = r.Left + r.Width * (.2f + .30f * k) + (float)(Math.Sin(T * 0.70 + orbPhase[k]) * r.Width * 0.12);
                float cy = r.Top + r.Height * (.25f + .25f * k) + (float)(Math.Cos(T * 0.50 + orbPhase[k]) * r.Height * 0.08);
                using (System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    gp.AddEllipse(cx - od, cy - od, od * 2, od * 2);
                    using (System.Drawing.Drawing2D.PathGradientBrush pb = new System.Drawing.Drawing2D.PathGradientBrush(gp))
                    {
                        pb.CenterColor = orbColors[k];
                        // The edge colour has the same RGB at alpha 0, so each orb fades radially
                        // to nothing.
                        pb.SurroundColors = new Color[] { Color.FromArgb(0, orbColors[k]) };
                        g.FillPath(pb, gp);
                    }
                }
            }

            // ۲) سایه تیره زیر کارت (عمق)
            using (System.Drawing.Drawing2D.GraphicsPath sh = RoundRect(new Rectangle(r.X, r.Y + 3, r.Width, r.Height), 14))
            {
                using (SolidBrush sb = new SolidBrush(Color.FromArgb(60, 0, 0, 0)))
                {
                    g.FillPath(sb, sh);
                }
            }

            using (System.Drawing.Drawing2D.GraphicsPath card = RoundRect(r, 14))
            {
                // ۳) بدنه شیشه‌ای نیمه‌شفاف
                using (System.Drawing.Drawing2D.LinearGradientBrush fill =
                    new System.Drawing.Drawing2D.LinearGradientBrush(r,
                        Color.FromArgb(70, 255, 255, 255),
                        Color.FromArgb(18, 255, 255, 255), 60f))
                {
                    g.FillPath(fill, card);
                }
                // ۴) برق گوشه بالا چپ (شیشه)
                GraphicsState clip = g.Save();
                g.SetClip(card, System.Drawing.Drawing2D.CombineMode.Intersect);
                // The glare triangle runs from the top-left corner to 3/5 of the way across the
                // top edge and halfway down the left edge.
                Point[] glare = { new Point(r.Left, r.Top), new Point(r.Left + r.Width * 3 / 5, r.Top), new Point(r.Left, r.Top + r.Height / 2) };
                using (SolidBrush gb = new SolidBrush(Color.FromArgb(26, 255, 255, 255)))
                {
                    g.FillPolygon(gb, glare);
                }
                // ۵) نوار درخشش عبوری (Shimmer) که گاه‌به‌گاه از روی کارت می‌گذرد
                double shimT = (T % 5.0) / 1.4;
                if (shimT < 1.0)
                {
                    float band = r.Width * 0.45f;
                    // As shimT goes from 0 to 1, sx moves from r.Left − band to r.Right + band, so
                    // the band enters and leaves fully outside the card.
                    float sx = r.Left - band + (float)(shimT * (r.Width + band * 2f));
                    // The parallelogram's top edge is 24 px to the right of its bottom edge, which
                    // makes the band slant.
                    PointF[] sh2 = { new PointF(sx + 24, r.Top), new PointF(sx + 24 + band, r.Top), new PointF(sx + band, r.Bottom), new PointF(sx, r.Bottom) };
                    using (System.Drawing.Drawing2D.LinearGradientBrush shb =
                        new System.Drawing.Drawing2D.LinearGradientBrush(new RectangleF(sx, r.Top, band + 24, r.Height), Color.Transparent, Color.Transparent, 0f))
                    {
                        // The brush is built with transparent end colours; InterpolationColors
                        // replaces them with a three-stop blend that is clear at both edges and
                        // brightest in the middle.
                        System.Drawing.Drawing2D.ColorBlend cb = new System.Drawing.Drawing2D.ColorBlend(3);
                        cb.Colors = new Color[]
                        {
                            Color.FromArgb(0,   255, 255, 255),
                            Color.FromArgb(70,  255, 255, 255),
                            Color.FromArgb(0,   255, 255, 255)
                        };
                        cb.Positions = new float[] { 0f, .5f, 1f };
                        shb.InterpolationColors = cb;
                        g.FillPolygon(shb, sh2);
                    }
                }
                g.Restore(clip);

                // ۶) حاشیه شیشه‌ای (hairline)
                using (System.Drawing.Drawing2D.LinearGradientBrush hb =
                    new System.Drawing.Drawing2D.LinearGradientBrush(r,
                        Color.FromArgb(150, 255, 255, 255),
                        Color.FromArgb(24, 255, 255, 255), 45f))
                using (Pen pen = new Pen(hb, 1.4f))
                {
                    g.DrawPath(pen, card);
                }

                // ۷) محتوای کارت
                g.SetClip(card, System.Drawing.Drawing2D.CombineMode.Intersect);
                // The welcome alpha falls from 1 as Seg advances from WelcomeEnd; near-invisible
                // frames are skipped.
                double welcomeAlpha = 1.0 - Seg(T, WelcomeEnd, InfoStart - WelcomeEnd + 0.5);
                if (welcomeAlpha > 0.001)
                    DrawWelcome(g, r, T, welcomeAlpha);
                // All hit rectangles are cleared on every paint, so CardHitTest only responds to
                // controls laid out in this frame; before InfoStart they all stay empty.
                tipPrevRect = tipNextRect = dotInfoRect = dotTipRect = Rectangle.Empty;
                if (T >= InfoStart)
                {
                    // Switches to the tips by itself only while the user has not navigated;
                    // SetCardPage with manual = false leaves cardPageManual unchanged, and once
                    // cardPage is 1 this branch no longer fires.
                    if (!cardPageManual && cardPage == 0 && HasTips && T >= TipAutoStart)
                    {
                        SetCardPage(1, T, false);                 // نکته‌ها پس از چند ثانیه، خودشان می‌آیند
                    }
                    if (cardPage == 1 && HasTips)
                    {
                        // Receives page-local time (since the last page switch) for entrance
                        // effects and absolute T for looping effects.
                        DrawTip(g, r, T - cardPageSince, T);
                    }
                    else
                    {
                        DrawInfo(g, r, T - cardPageSince, T);
                    }
                    if (HasTips)
                    {
                        DrawPageDots(g, r, Seg(T, InfoStart, 0.6));
                    }
                }
                g.ResetClip();
            }
        }
        /// <summary>
        /// خوش‌آمدگویی پویا باکیفیت: ذرات قلب حرکت رأسی، انیمیشن پاپ‌آت، نوشتار تایپ‌شده باشکوه و متحرک.
        /// </summary>
        private void DrawWelcome(Graphics g, Rectangle card, double T, double alpha)
        {
            // Falls back to a generic greeting when no user name is set.
            string name = string.IsNullOrEmpty(activityUserName) ? "کاربر گرامی" : activityUserName;
            // Shrinks everything for cards shorter than 150 px and never enlarges; a 120 px card
            // gives scale 0.8.
            float scale = Math.Min(1.0f, card.Height / 150f);
            int tw = card.Width - 24;
            float cx = card.Left + card.Width / 2f;
            float ease = (float)EaseOutCubic(Seg(T, WelcomeEnd, InfoStart - WelcomeEnd + 0.5));
            // Nine rising particles: i = 0, 3 and 6 are hearts; the rest are sparkles, yellow for
            // even i (2, 4, 8) and light blue for odd i (1, 5, 7).
            for (int i = 0; i < 9; i++)
            {
                // lap runs from 0 to 1 about every 4.5 s (1 / 0.22), offset per particle, and
                // moves each particle from the bottom edge to the top.
                double lap = (T * 0.22 + i * 0.113) % 1.0;
                // The fractional part of i × 0.381 spreads the particles across the width, and the
                // sine adds a ±6 px sideways sway.
                float hx = card.Left + 12 + (float)(((i * 0.381) % 1.0) * (card.Width - 24)) + (float)(Math.Sin(T * 1.3 + i) * 6f);
                float hy = card.Bottom - 6 - (float)(lap * (card.Height - 12));
                // sin(lap·π) is zero at the bottom and the top and peaks halfway, so each particle
                // fades in and out; Seg staggers each particle's first appearance by 0.1 s.
                double fa = Math.Sin(lap * Math.PI) * 0.75 * alpha * Seg(T, 0.2 + i * 0.1, 0.6);
                // Base sizes are 4.5, 6.1 and 7.7 by i % 3, reduced to 70% on very small cards.
                float hs = (4.5f + (i % 3) * 1.6f) * (scale < 0.7f ? 0.7f : 1f);
                if (i % 3 == 0)
                    DrawHeart(g, hx, hy, hs, fa);
                else
                    DrawSparkle(g, hx, hy, hs + 1.5f, A(i % 2 == 0 ? Color.FromArgb(253, 224, 71) : Color.FromArgb(186, 230, 253), fa));
            }
            float curH = 132f * scale;
            // The content block, 132 × scale tall, is centred vertically and lifted by up to 14 px
            // as the welcome eases out.
            float boxY = card.Top + (card.Height - curH) / 2f - ease * 14f;
            float pr = 15f * scale;
            float prowY = boxY + 23f * scale;
            // Heart on the left, smiley in the centre, flower on the right, 44 × scale apart; the
            // smiley starts first (0 s), then the heart (0.15 s), then the flower (0.3 s).
            float[] olTop = { cx - 44f * scale, cx, cx + 44f * scale };
            double[] olStart = { 0.15, 0.0, 0.3 };
            for (int k = 0; k < 3; k++)
            {
                double ks = Seg(T, olStart[k], 0.55);
                // Skips an icon whose entrance progress is not yet positive.
                if (ks <= 0) continue;
                float bounce = (float)EaseOutBack(ks);
                // A bounce of up to 5 × scale px, multiplied by a second Seg starting at 0.9 s so
                // the bobbing fades in after the pop entrance.
                float bob = (float)(Math.Abs(Math.Sin(T * 3.2 + k * 1.1)) * 5.0 * scale) * (float)Seg(T, 0.9, 0.3);
                float biy = prowY - bob;
                // Each icon is drawn at the origin after a translate, so the bounce scale grows it
                // about its own centre; Save and Restore stop the transform from carrying over to
                // the next icon.
                GraphicsState s2 = g.Save();
                g.TranslateTransform(olTop[k], biy);
                g.ScaleTransform(bounce, bounce);
                if (k == 0)
                {
                    // The heart beats ±12% in size at 5 radians per second.
                    float hb = 1f + 0.12f * (float)Math.Sin(T * 5.0);
                    DrawHeart(g, 0, 0, pr * 0.95f * hb, alpha);
                }
                else if (k == 1)
                {
                    DrawSmiley(g, 0, 0, pr * 1.12f, alpha);
                }
                else
                {
                    // T × 40 turns the flower 40° per second.
                    DrawFlower(g, 0, 0, pr * 1.05f, (float)(T * 40), alpha);
                }
                g.Restore(s2);
            }
            double titleDelay = Seg(T, 0.65, 0.5);
            // The title slides down from 10 px above its resting place and fades in as titleDelay
            // reaches 1.
            float titleY = boxY + 54f * scale + (float)((1.0 - EaseOutCubic(titleDelay)) * -10);
            DrawFa(g, "کاربر محترم", cardTitle, A(Color.FromArgb(191, 219, 254), alpha * titleDelay),
                new Rectangle(card.Left + 12, (int)titleY, tw, (int)(18f * scale) + 2), true);
            // The name font starts at 16 × scale, never below 11, and is fitted to the text width
            // tw.
            Font nameFont = FitNameFont(g, name, tw, 16f * scale < 11f ? 11f : 16f * scale);
            // Typewriter reveal: it starts at T = 1.0 and lasts 0.18 + 0.07 s per character, so a
            // 10-character name takes 0.88 s; the ceiling shows the first character as soon as
            // progress is above zero, and Min guards the Substring.
            int nChars = (int)Math.Ceiling(Seg(T, 1.0, 0.18 + 0.07 * name.Length) * name.Length);
            string shown = name.Substring(0, Math.Min(name.Length, nChars));
            Rectangle nameRect = new Rectangle(card.Left + 12, (int)(boxY + 74f * scale), tw, (int)(32f * scale) + 2);
            // Right-to-left and no-wrap, so the partly typed Persian name grows from its right end
            // on one line.
            using (StringFormat csf = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap))
            {
                csf.Alignment = StringAlignment.Center;
                csf.LineAlignment = StringAlignment.Center;
                using (System.Drawing.Drawing2D.LinearGradientBrush nb =
                    new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(nameRect.X, nameRect.Y - 2, nameRect.Width, nameRect.Height + 4),
                        A(Color.FromArgb(254, 240, 138), alpha), A(Color.FromArgb(251, 146, 60), alpha), 90f))
                {
                    g.DrawString(shown, nameFont, nb, new RectangleF(nameRect.X, nameRect.Y, nameRect.Width, nameRect.Height), csf);
                }
            }
            // The greeting starts 0.10 s after the typewriter's end time (same start plus
            // duration) and slides up from 10 px below.
            double greetDelay = Seg(T, 1.0 + 0.18 + 0.07 * name.Length + 0.10, 0.6);
            float greetY = boxY + 110f * scale + (float)((1.0 - EaseOutCubic(greetDelay)) * 10);
            DrawFa(g, "به آی حساب خوش آمدید", cardGreet,
                A(Color.White, alpha * greetDelay),
                new Rectangle(card.Left + 8, (int)greetY, card.Width - 16, (int)(24f * scale) + 2), true);
        }

        private void DrawInfo(Graphics g, Rectangle card, double t, double T)
        {
            // Stacks an optional 40 px user row (only on cards at least 190 tall), a 52 px
            // last-login box, an 8 px gap and stat tiles up to 150 tall, centred vertically. For a
            // 240-tall card: 220 available, statH = min(120, 150) = 120, needed = 220, offset 0.
            int pad = 12, left = card.Left + pad, tw = card.Width - 2 * pad;
            int top = card.Top + 10, bottom = card.Bottom - 10;
            bool showUser = card.Height >= 190;
            int statH = Math.Min(bottom - top - (showUser ? 40 : 0) - 52 - 8, 150);
            int needed = (showUser ? 40 : 0) + 52 + 8 + Math.Max(statH, 0);
            // A negative statH counts as 0 in needed, so the centring offset is never negative.
            top += Math.Max(0, ((bottom - top) - needed) / 2);

            if (showUser)
            {
                double ue = EaseOutCubic(Seg(t, 0.0, 0.55));
                // The user row slides in from 40 px to the right as ue approaches 1.
                int sx = (int)((1.0 - ue) * 40);
                Rectangle iconR = new Rectangle(left + tw - 30 + sx, top, 30, 30);
                // هاله پالسی پشت آیکن
                double pulse = (T * 0.9) % 1.0;
                using (Pen halo = new Pen(A(Color.FromArgb(147, 197, 253), (1.0 - pulse) * 0.8 * ue), 2f))
                {
                    g.DrawEllipse(halo, iconR.X - 2 - (float)(pulse * 7), iconR.Y - 2 - (float)(pulse * 7),
                        34 + (float)(pulse * 14), 34 + (float)(pulse * 14));
                }
                using (System.Drawing.Drawing2D.LinearGradientBrush ib =
                    new System.Drawing.Drawing2D.LinearGradientBrush(iconR,
                        A(Color.FromArgb(167, 139, 250), ue), A(Color.FromArgb(59, 130, 246), ue), 45f))
                {
                    g.FillEllipse(ib, iconR);
                }
                using (SolidBrush eye = new SolidBrush(A(Color.FromArgb(235, 255, 255, 255), ue)))
                {
                    // A person glyph: a head circle plus the upper half of an ellipse (a 180°
                    // sweep starting at 180°) for the shoulders.
                    g.FillEllipse(eye, iconR.X + 10, iconR.Y + 6, 10, 10);
                    g.FillPie(eye, iconR.X + 6, iconR.Y + 18, 18, 14, 180, 180);
                }
                DrawFa(g, "کاربر", cardSmall, A(Color.FromArgb(190, 219, 254), ue),
                    new Rectangle(left + sx, top, tw - 38, 14), false);
                DrawFa(g, string.IsNullOrEmpty(activityUserName) ? "—" : activityUserName, cardValue,
                    A(Color.White, ue), new Rectangle(left + sx, top + 14, tw - 38, 18), false);
                top += 40;
            }

            double le = EaseOutCubic(Seg(t, 0.18, 0.55));
            // The last-login box slides in from 60 px to the right, starting 0.18 s after the user
            // row.
            int sxl = (int)((1.0 - le) * 60);
            Rectangle box = new Rectangle(left + sxl, top, tw, 52);
            using (System.Drawing.Drawing2D.GraphicsPath bp = RoundRect(box, 10))
            {
                using (SolidBrush bb = new SolidBrush(A(Color.FromArgb(34, 255, 255, 255), le))) g.FillPath(bb, bp);
                using (Pen bpen = new Pen(A(Color.FromArgb(46, 255, 255, 255), le))) g.DrawPath(bpen, bp);
            }
            Rectangle bic = new Rectangle(box.Right - 34, box.Y + 12, 28, 28);
            using (System.Drawing.Drawing2D.LinearGradientBrush cb =
                new System.Drawing.Drawing2D.LinearGradientBrush(bic,
                    A(Color.FromArgb(125, 211, 252), le), A(Color.FromArgb(14, 165, 233), le), 45f))
            {
                g.FillEllipse(cb, bic);
            }
            using (Pen whp = new Pen(A(Color.White, le), 2f))
            {
                whp.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                whp.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                float hcx = bic.X + 14, hcy = bic.Y + 14;
                // The long hand turns once every ~5.2 s (2π / 1.2) and the short hand once every
                // ~63 s.
                double h1 = T * 1.2, h2 = T * 0.1;
                g.DrawLine(whp, hcx, hcy, hcx + (float)(Math.Sin(h1) * 9), hcy - (float)(Math.Cos(h1) * 9));
                g.DrawLine(whp, hcx, hcy, hcx + (float)(Math.Sin(h2) * 6), hcy - (float)(Math.Cos(h2) * 6));
            }
            DrawFa(g, "آخرین ورود شما", cardSmall, A(Color.FromArgb(190, 219, 254), le),
                new Rectangle(box.X + 8, box.Y + 7, box.Width - 46, 14), false);
            // A null last login shows the first-login text instead.
            DrawFa(g, activityLastLogin ?? "اولین ورود شما", cardValue,
                A(Color.White, le), new Rectangle(box.X + 8, box.Y + 24, box.Width - 46, 20), false);
            top += 52 + 8;

            // Tiles are drawn only when at least 46 px of height is left.
            if (statH >= 46)
            {
                int gap = 8, halfW = (tw - gap) / 2;
                // r1 is the right half (read first in right-to-left order) and r2 the left; with
                // tw = 276 each is 134 wide with an 8 px gap.
                Rectangle r1 = new Rectangle(left + tw - halfW, top, halfW, statH);
                Rectangle r2 = new Rectangle(left, top, halfW, statH);
                DrawStatTile(g, r1, Color.FromArgb(251, 191, 36), Color.FromArgb(234, 88, 12),
                    "فاکتور دیروز", yesterdayInvoices, t - 0.38, T);
                DrawStatTile(g, r2, Color.FromArgb(52, 211, 153), Color.FromArgb(13, 148, 136),
                    "سند دیروز", yesterdayDocuments, t - 0.55, T);
            }
        }

        /// <summary>کاشی آمار: ورود به‌صورت پاپ و عدد شمارشی روان.</summary>
        private void DrawStatTile(Graphics g, Rectangle r, Color top, Color bottom, string caption,
            int count, double t, double T)
        {
            // Draws nothing until the tile's entrance progress is positive.
            double e = Seg(t, 0.0, 0.6);
            if (e <= 0) return;
            // The scale starts at 0.55 and reaches 1 as e reaches 1; the alpha reaches full at e ≈
            // 0.45 (1 / 2.2).
            float sc = (float)(0.55 + 0.45 * EaseOutBack(e));
            double a = Math.Min(1.0, e * 2.2);
            float cx2 = r.X + r.Width / 2f, cy2 = r.Y + r.Height / 2f;
            // Moves the origin to the tile centre and scales, then draws in r2, which is centred
            // on the origin, so the pop grows from the middle; the final Restore undoes both.
            GraphicsState sg = g.Save();
            g.TranslateTransform(cx2, cy2);
            g.ScaleTransform(sc, sc);
            Rectangle r2 = new Rectangle(-r.Width / 2, -r.Height / 2, r.Width, r.Height);
            using (System.Drawing.Drawing2D.GraphicsPath p = RoundRect(r2, 10))
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush b =
                    new System.Drawing.Drawing2D.LinearGradientBrush(r2, A(top, a), A(bottom, a), 60f))
                {
                    g.FillPath(b, p);
                }
                // A nested save for the clip, so the glow border after Restore(gg) is drawn
                // unclipped.
                GraphicsState gg = g.Save();
                g.SetClip(p, System.Drawing.Drawing2D.CombineMode.Intersect);
                // The gloss covers the upper half plus 1 px and fades to transparent downward.
                Rectangle lig = new Rectangle(r2.X, r2.Y, r2.Width, r2.Height / 2 + 1);
                using (System.Drawing.Drawing2D.LinearGradientBrush glb =
                    new System.Drawing.Drawing2D.LinearGradientBrush(lig,
                        A(Color.FromArgb(70, 255, 255, 255), a),
                        Color.FromArgb(0, 255, 255, 255), 90f))
                {
                    g.FillRectangle(glb, lig);
                }
                // درخشش عبوری سبک
                double sh = (T * 0.35 + (r.X % 7) * 0.1) % 2.2;
                if (sh < 1.0)
                {
                    // The 26 px strip travels from 20 px left of the tile to 20 px past its right
                    // edge.
                    float sx = r2.X - 20 + (float)(sh * (r2.Width + 40));
                    using (System.Drawing.Drawing2D.LinearGradientBrush sb =
                        new System.Drawing.Drawing2D.LinearGradientBrush(new RectangleF(sx, r2.Y, 26, r2.Height),
                            Color.Transparent, Color.Transparent, 0f))
                    {
                        System.Drawing.Drawing2D.ColorBlend cbl = new System.Drawing.Drawing2D.ColorBlend(3);
                        cbl.Colors = new Color[]
                        {
                            Color.FromArgb(0, 255, 255, 255),
                            Color.FromArgb((int)(60 * a), 255, 255, 255),
                            Color.FromArgb(0, 255, 255, 255)
                        };
                        cbl.Positions = new float[] { 0f, .5f, 1f };
                        sb.InterpolationColors = cbl;
                        g.FillRectangle(sb, sx, r2.Y, 26, r2.Height);
                    }
                }
                g.Restore(gg);
                // The border alpha swings between 70 and 130, scaled by a and clamped to 0–255.
                int glowA = (int)((100 + 30.0 * Math.Sin(T * 2.4)) * a);
                using (Pen wp = new Pen(Color.FromArgb(Math.Max(0, Math.Min(255, glowA)), 255, 255, 255)))
                {
                    g.DrawPath(wp, p);
                }
            }
            DrawFa(g, caption, cardSmall, A(Color.FromArgb(245, 255, 255, 255), a),
                new Rectangle(r2.X + 4, r2.Y + 6, r2.Width - 8, 16), true);
            // The number counts up from 0 to count over 1.3 s; a negative count shows an em dash
            // instead.
            double nPop = EaseOutCubic(Seg(t, 0.25, 1.3));
            string num = count < 0 ? "—" : ToPersianDigits(((int)Math.Round(count * nPop)).ToString());
            // The size is 36% of the tile height, clamped to 18–34 pt; an 80 px tile gives 28.8.
            float big = Math.Max(18f, Math.Min(34f, r.Height * 0.36f));
            // The font is created and disposed each frame; charset 178 is the GDI Arabic character
            // set.
            using (Font f = new Font(cardBig.FontFamily, big, FontStyle.Bold, GraphicsUnit.Point, 178))
            {
                DrawFa(g, num, f, A(Color.White, a), new Rectangle(r2.X + 2, r2.Y + InfoIconSize, r2.Width - 4, r2.Height - 28), true);
            }
            g.Restore(sg);
        }


        // ── فاز نکته ──────────────────────────────────────────────
        private bool HasTips
        {
            get
            {
                // Also false when the tip list is null, so callers need no separate null check.
                return tips != null && tips.Count > 0;
            }
        }
        private void SetCardPage(int page, double T, bool manual)
        {
            // Restarts the page clock and the tip transition; the manual flag is only ever set
            // here, never cleared.
            cardPage = page;
            cardPageSince = T;
            tipChangeT = T;
            tipDir = 1;
            if (manual)
            {
                cardPageManual = true;
            }
        }
        private void MoveTip(int step)
        {
            if (!HasTips)
            {
                return;
            }
            // C# % keeps the sign of the left operand, so adding Count and taking % again wraps
            // both ways: with 5 tips, index 0 and step −1 give (−1 + 5) % 5 = 4.
            tipIndex = ((tipIndex + step) % tips.Count + tips.Count) % tips.Count;
            // tipDir records the direction of movement, and marking the change as manual stops the
            // automatic page switch.
            tipDir = step >= 0 ? 1 : -1;
            tipChangeT = activityClock == null ? 0 : activityClock.Elapsed.TotalSeconds;
            cardPageManual = true;
        }
        /// <summary>
        /// Returns 1 for previous, 2 for next, 3 for the info dot, 4 for the tip dot and 0 for
        /// nothing; the checks run in that order, so an earlier rectangle wins where two overlap.
        /// </summary>
        private int CardHitTest(Point p)
        {
            if (tipPrevRect.Contains(p))
            {
                return 1;
            }
            if (tipNextRect.Contains(p))
            {
                return 2;
            }
            if (dotInfoRect.Contains(p))
            {
                return 3;
            }
            if (dotTipRect.Contains(p))
            {
                return 4;
            }
            return 0;
        }
        private void PanelCardMouseMove(object sender, MouseEventArgs e)
        {
            int hit = CardHitTest(e.Location);
            // The cursor and a repaint change only when the hovered target changes, not on every
            // mouse move.
            if (hit != tipHover)
            {
                tipHover = hit;
                panel7.Cursor = hit == 0 ? Cursors.Default : Cursors.Hand;
                panel7.Invalidate();
            }
        }
        private void PanelCardMouseClick(object sender, MouseEventArgs e)
        {
            // Only left clicks count, and only while there are tips, since every target belongs to
            // tip navigation.
            if (e.Button != MouseButtons.Left || !HasTips)
            {
                return;
            }
            double T = activityClock == null ? 0 : activityClock.Elapsed.TotalSeconds;
            switch (CardHitTest(e.Location))
            {
                case 1:
                    MoveTip(-1);
                    break;
                case 2:
                    MoveTip(1);
                    break;
                case 3:
                    // Clicking the dot of the page already shown only marks the choice as manual,
                    // which stops the automatic switch without restarting that page's entrance
                    // animation.
                    if (cardPage != 0)
                    {
                        SetCardPage(0, T, true);
                    }
                    else
                    {
                        cardPageManual = true;
                    }
                    break;
                case 4:
                    if (cardPage != 1)
                    {
                        SetCardPage(1, T, true);
                    }
                    else
                    {
                        cardPageManual = true;
                    }
                    break;
                default:
                    // A click outside every target returns without repainting.
                    return;
            }
            panel7.Invalidate();
        }
    }
}
