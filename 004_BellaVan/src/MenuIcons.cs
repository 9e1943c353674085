/*
 * Builds menu icon bitmaps entirely from GDI+ vector drawing. Make takes a kind string, creates a
 * 192-pixel transparent canvas scaled so every drawing routine works in a 0–100 coordinate box,
 * and dispatches to a drawing routine, with unmatched kinds falling back to the four-tile mosaic.
 * The icon routines compose a few shared primitives: rounded rectangles, polygons, ellipses,
 * arrows, gears, a document and a bank note. Most fills pass through Glossy, which lays down a
 * vertical gradient, a clipped translucent highlight over the upper part and an outline. Shapes
 * are painted in call order, so later calls cover earlier ones, and rotated parts wrap their
 * transforms in Save/Restore so the canvas scale survives for the next shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BellaVan
{
    /// <summary>
    /// Vector icons drawn as tiles for the grouped dropdown windows: a
    /// white document with a money note for sell/buy, a U-turn arrow for
    /// the returns, a note with an arrow for receipt/payment, a
    /// four-block mosaic "other" and further tiles for the other menus.
    /// </summary>
    public static class MenuIcons
    {
        // The drawn bitmap keeps the same glossy look; Make() renders the
        // 100-unit layout scaled up onto this bigger canvas.
        private const int Canvas = 192;
        /// <summary>
        /// Shorthand for an opaque colour, since the three-argument Color.FromArgb sets alpha to
        /// 255.
        /// </summary>
        private static Color C(int r, int g, int b) { return Color.FromArgb(r, g, b); }

        /// <summary>
        /// Scales each RGB channel by f and keeps alpha, so an f below 1 darkens. Callers pass 0.6
        /// or 0.62 to derive an outline from a fill's bottom colour; for example, C(30,106,220) at
        /// 0.62 truncates to (18,65,136). An f above 1 could push a channel past 255, which
        /// Color.FromArgb rejects with an exception.
        /// </summary>
        private static Color Darker(Color c, float f)
        {
            return Color.FromArgb(c.A, (int)(c.R * f), (int)(c.G * f), (int)(c.B * f));
        }

        private static PointF P(float x, float y) { return new PointF(x, y); }

        /// <summary>
        /// Builds a rounded rectangle from four quarter arcs walked clockwise: top-left from 180°,
        /// top-right from 270°, bottom-right from 0° and bottom-left from 90°. GraphicsPath joins
        /// consecutive arcs with straight segments, and those segments form the sides. The caller
        /// owns the returned path and disposes it.
        /// </summary>
        private static GraphicsPath RR(float x, float y, float w, float h, float r)
        {
            var p = new GraphicsPath();
            // The corner diameter is clamped to the shorter side so opposite arcs never cross. A
            // 40×10 rectangle with r 8 gets d = min(16, 10) = 10, which turns its short ends into
            // half circles, while RR(6,8,84,20,6) keeps d = 12.
            float d = Math.Min(r * 2f, Math.Min(w, h));
            p.AddArc(x, y, d, d, 180, 90);
            p.AddArc(x + w - d, y, d, d, 270, 90);
            p.AddArc(x + w - d, y + h - d, d, d, 0, 90);
            p.AddArc(x, y + h - d, d, d, 90, 90);
            p.CloseFigure();
            return p;
        }

        // gradient fill, a glossy highlight on the top half and an outline
        private static void Glossy(Graphics g, GraphicsPath p,
            Color top, Color bottom, Color line, float lw)
        {
            // GetBounds works in path coordinates, before the world transform, and the brush is
            // transformed with the path. As a result, a rotated arrow or note gets a gradient that
            // runs along its own unrotated height.
            RectangleF b = p.GetBounds();
            // The brush rectangle reaches half a unit above and below the bounds. This keeps the
            // shape's top and bottom rows strictly inside the gradient instead of on its wrap
            // boundary. The 90° angle runs the gradient from top to bottom.
            using (var br = new LinearGradientBrush(
                new RectangleF(b.X, b.Y - 0.5f, b.Width, b.Height + 1f),
                top, bottom, 90f))
                g.FillPath(br, p);
            // Saving the graphics state before clipping lets Restore drop the clip afterwards;
            // otherwise every later shape would be clipped to this one.
            var st = g.Save();
            g.SetClip(p, CombineMode.Intersect);
            // The highlight ellipse is 1.5 times as wide as the shape and runs from 0.62 heights
            // above it to 0.55 heights down (−0.62 + 1.17). After clipping, only the upper 55
            // percent of the shape is lit, and the lit area's lower edge bulges downward in the
            // middle.
            var shine = new RectangleF(b.X - b.Width * 0.25f, b.Y - b.Height * 0.62f,
                b.Width * 1.5f, b.Height * 1.17f);
            using (var hp = new GraphicsPath())
            {
                hp.AddEllipse(shine);
                // Alpha fades from 135 at the ellipse top to 8 at its bottom, so the sheen is
                // strongest along the shape's upper edge and nearly vanishes where it ends.
                using (var hb = new LinearGradientBrush(shine,
                    Color.FromArgb(135, 255, 255, 255), Color.FromArgb(8, 255, 255, 255), 90f))
                    g.FillPath(hb, hp);
            }
            // The outline is drawn after the clip is removed, so the pen's full width straddles
            // the edge instead of only its inner half showing.
            g.Restore(st);
            using (var pen = new Pen(line, lw))
            {
                // Round joins keep sharp corners, such as arrow tips and polygon points, from
                // growing long mitred spikes.
                pen.LineJoin = LineJoin.Round;
                g.DrawPath(pen, p);
            }
        }

        // rounded tile with a strong glossy top and a darker edge
        private static void GlossyRR(Graphics g, float x, float y, float w, float h,
            float r, Color top, Color bottom)
        {
            // The outline is 62 percent of the bottom colour, the same rule that Ellipse and Poly
            // use, so these primitives share one edge style. The temporary path is disposed right
            // after drawing.
            using (var p = RR(x, y, w, h, r))
                Glossy(g, p, top, bottom, Darker(bottom, 0.62f), 1.3f);
        }

        private static void Ellipse(Graphics g, float x, float y, float w, float h,
            Color top, Color bottom)
        {
            using (var p = new GraphicsPath())
            {
                p.AddEllipse(x, y, w, h);
                Glossy(g, p, top, bottom, Darker(bottom, 0.62f), 1.3f);
            }
        }

        /// <summary>
        /// AddPolygon closes the figure from the last point back to the first, so callers list each
        /// corner once.
        /// </summary>
        private static void Poly(Graphics g, PointF[] pts, Color top, Color bottom)
        {
            using (var p = new GraphicsPath())
            {
                p.AddPolygon(pts);
                Glossy(g, p, top, bottom, Darker(bottom, 0.62f), 1.3f);
            }
        }

        // straight delivery arrow, angle in degrees (0 points up)
        private static GraphicsPath ArrowPath(float w, float h)
        {
            var path = new GraphicsPath();
            // Builds an upward arrow centred on the origin, h tall and w wide. The head fills the
            // upper half (hh = h/2) and the shaft is 44 percent of the width. For a 34×42 arrow,
            // the tip is at y −21, the head's base spans x ±17 at y 0, and the shaft spans x ±7.48
            // down to y 21.
            float sw = w * 0.44f, hh = h * 0.5f;
            path.AddPolygon(new[] {
                P(0, -h / 2f),
                P(w / 2f, -h / 2f + hh),
                P(sw / 2f, -h / 2f + hh),
                P(sw / 2f, h / 2f),
                P(-sw / 2f, h / 2f),
                P(-sw / 2f, -h / 2f + hh),
                P(-w / 2f, -h / 2f + hh)});
            return path;
        }

        /// <summary>
        /// Moves the origin to (cx, cy) and rotates clockwise by angle degrees, because screen y
        /// points down. An angle of 90 points the tip right and 180 points it down. Since the path
        /// is built around the origin, the rotation pivots on the arrow's centre.
        /// </summary>
        private static void Arrow(Graphics g, float cx, float cy, float w, float h,
            float angle, Color top, Color bottom)
        {
            // Restore brings back the state saved here, which is the 1.92 scale set in Make, not
            // an identity transform.
            var st = g.Save();
            g.TranslateTransform(cx, cy);
            g.RotateTransform(angle);
            using (var path = ArrowPath(w, h))
                Glossy(g, path, top, bottom, Darker(bottom, 0.6f), 1.3f);
            g.Restore(st);
        }

        // U-turned arrow: the cash going back to the customer
        private static void UTurn(Graphics g, float cx, float cy, float r, float thick,
            Color top, Color bottom)
        {
            // The square bounding the arc puts the stroke's centre line at radius r. Pens stroke
            // centred on this line, so the visible band spreads thick/2 to each side.
            var outer = new RectangleF(cx - r, cy - r, r * 2, r * 2);
            // A dark pen 2.6 units wider is drawn first. This leaves a 1.3-unit dark rim on each
            // side of the coloured stroke painted over it.
            using (var dark = new Pen(Darker(bottom, 0.6f), thick + 2.6f))
            {
                dark.StartCap = LineCap.Round;
                // GDI+ angles grow clockwise from the positive x axis. The stroke starts at 205°
                // (left, slightly above centre), runs over the top and down the right side, and
                // stops at 205 + 245 = 450°, which equals 90°, the bottom of the circle.
                g.DrawArc(dark, outer, 205, 245);
            }
            using (var c = new Pen(bottom, thick))
            {
                // Only the start gets a round cap; the flat end at the bottom is hidden under the
                // arrowhead.
                c.StartCap = LineCap.Round;
                g.DrawArc(c, outer, 205, 245);
            }
            // A thinner translucent stroke sits on a circle 0.18·thick larger in radius and sweeps
            // from 211° to 351°. This puts a shine along the outer edge across the top of the
            // loop.
            using (var hl = new Pen(Color.FromArgb(120, top), thick * 0.42f))
                g.DrawArc(hl, new RectangleF(cx - r - thick * 0.18f,
                    cy - r - thick * 0.18f, r * 2 + thick * 0.36f, r * 2 + thick * 0.36f),
                    211, 140);
            // The head is placed at the arc's end angle of 450°. Here (ex, ey) is the end point,
            // (tx, ty) = (−sin, cos) is the direction of travel and (nx, ny) = (cos, sin) points
            // away from the centre. For DocMoney's UTurn(35, 38, 14, 9), this gives an end near
            // (35, 52), a tangent of (−1, 0) and a normal of (0, 1).
            double a = 450 * Math.PI / 180;
            float ex = cx + r * (float)Math.Cos(a), ey = cy + r * (float)Math.Sin(a);
            float tx = -(float)Math.Sin(a), ty = (float)Math.Cos(a);
            float nx = (float)Math.Cos(a), ny = (float)Math.Sin(a);
            // The triangle spans len to each side of the stroke and reaches wid forward. With
            // thick 9, len is 11.7 and wid is 15.3, giving the points (35, 63.7), (19.7, 52) and
            // (35, 40.3), so the arrowhead points left.
            float len = thick * 1.3f, wid = thick * 1.7f;
            Poly(g, new[] {
                P(ex + nx * len, ey + ny * len),
                P(ex + tx * wid, ey + ty * wid),
                P(ex - nx * len, ey - ny * len)}, top, bottom);
        }

        /// <summary>
        /// Draws a page whose top-right corner is cut off for a dog-ear 30 percent of the width
        /// deep. For Doc(8, 8, 56, 76), fold is 16.8, so the cut runs from (47.2, 8) to (64, 24.8).
        /// </summary>
        private static void Doc(Graphics g, float x, float y, float w, float h)
        {
            float fold = w * 0.3f;
            using (var p = new GraphicsPath())
            {
                p.AddPolygon(new[] {
                    P(x, y), P(x + w - fold, y), P(x + w, y + fold),
                    P(x + w, y + h), P(x, y + h)});
                Glossy(g, p, C(252, 254, 255), C(190, 210, 236), C(96, 122, 160), 1.3f);
            }
            // The fold triangle is drawn over the page with a diagonal 45° gradient, so the corner
            // looks turned down.
            using (var p = new GraphicsPath())
            {
                p.AddPolygon(new[] { P(x + w - fold, y), P(x + w - fold, y + fold),
                    P(x + w, y + fold) });
                using (var fg = new LinearGradientBrush(p.GetBounds(),
                    C(255, 255, 255), C(165, 188, 218), 45f))
                    g.FillPath(fg, p);
                using (var pen = new Pen(C(96, 122, 160), 1.1f)) g.DrawPath(pen, p);
            }
            // Four ruled lines start at 40 percent of the height and step down by 14 percent each,
            // inset 14 percent from both sides. For Doc(8, 8, 56, 76), they fall at y 38.4, 49.04,
            // 59.68 and 70.32 and run from x 15.84 to 56.16.
            using (var pen = new Pen(C(120, 150, 196), 1.6f))
                for (int i = 0; i < 4; i++)
                {
                    float yy = y + h * 0.4f + i * h * 0.14f;
                    g.DrawLine(pen, x + w * 0.14f, yy, x + w * 0.86f, yy);
                }
        }

        /// <summary>
        /// Draws a bank note in local coordinates after moving the origin to (cx, cy) and rotating
        /// it by angle. Every size inside is a fraction of the note's height h.
        /// </summary>
        private static void Money(Graphics g, float cx, float cy, float w, float h, float angle)
        {
            var st = g.Save();
            g.TranslateTransform(cx, cy);
            g.RotateTransform(angle);
            using (var p = RR(-w / 2f, -h / 2f, w, h, h * 0.16f))
                Glossy(g, p, C(168, 226, 128), C(52, 146, 66), C(24, 92, 42), 1.3f);
            // The inner border is inset 0.1h on every side. For Money(66, 74, 54, 32, −14), that
            // is 3.2 units, and the outer corner radius is 0.16h = 5.12.
            using (var p = RR(-w / 2f + h * 0.1f, -h / 2f + h * 0.1f,
                w - h * 0.2f, h * 0.8f, h * 0.1f))
            using (var pen = new Pen(Color.FromArgb(150, 255, 255, 255), 1.1f))
                g.DrawPath(pen, p);
            // The central medallion has a diameter of 0.46h, which is 14.72 for a 32-unit note.
            float od = h * 0.46f;
            using (var p = new GraphicsPath())
            {
                p.AddEllipse(-od / 2f, -od / 2f, od, od);
                using (var fill = new SolidBrush(Color.FromArgb(205, 232, 250, 214)))
                    g.FillPath(fill, p);
                using (var pen = new Pen(C(30, 100, 48), 1.1f)) g.DrawPath(pen, p);
            }
            using (var dots = new SolidBrush(Color.FromArgb(190, 232, 250, 214)))
            {
                // The two dots mirror each other. The left one starts 0.2h in from the left edge,
                // and the right one starts 0.34h before the right edge, so with a 0.14h diameter
                // it also ends 0.2h inside.
                g.FillEllipse(dots, -w / 2f + h * 0.2f, -h * 0.07f, h * 0.14f, h * 0.14f);
                g.FillEllipse(dots, w / 2f - h * 0.34f, -h * 0.07f, h * 0.14f, h * 0.14f);
            }
            g.Restore(st);
        }

        // gear with flat-topped teeth plus an open hole
        private static GraphicsPath GearPath(float cx, float cy, float rOut, float rIn,
            int teeth, float hole)
        {
            // Alternate fill mode turns the hole ellipse, which lies inside the tooth polygon,
            // into an unfilled opening, because points enclosed by both figures count as outside.
            var path = new GraphicsPath(FillMode.Alternate);
            // Each tooth contributes four points: two on the inner radius at ±0.3 step from its
            // centre angle, and two on the outer radius at ±0.17 step. The tooth narrows from 0.6
            // step at the root to a flat 0.34 step top, and a straight chord on the inner radius
            // crosses the 0.4 step between teeth. With 9 teeth, step is 40°, so the first tooth
            // uses −12°, −6.8°, 6.8° and 12°.
            var pts = new PointF[teeth * 4];
            float step = 360f / teeth;
            for (int i = 0; i < teeth; i++)
            {
                float a0 = i * step;
                float[] ang = { a0 - step * 0.3f, a0 - step * 0.17f,
                    a0 + step * 0.17f, a0 + step * 0.3f };
                float[] rad = { rIn, rOut, rOut, rIn };
                for (int k = 0; k < 4; k++)
                {
                    double rr = ang[k] * Math.PI / 180;
                    pts[i * 4 + k] = P(cx + rad[k] * (float)Math.Cos(rr),
                        cy + rad[k] * (float)Math.Sin(rr));
                }
            }
            // The polygon closes from the last tooth's inner point back to the first tooth's.
            path.AddPolygon(pts);
            path.AddEllipse(cx - hole, cy - hole, hole * 2, hole * 2);
            return path;
        }

        private static void Gear(Graphics g, float cx, float cy, float rOut, float rIn,
            int teeth, float hole, Color top, Color bottom)
        {
            using (var path = GearPath(cx, cy, rOut, rIn, teeth, hole))
                Glossy(g, path, top, bottom, Darker(bottom, 0.6f), 1.3f);
        }
        /// <summary>
        /// Returns a fresh 192×192 bitmap on every call; the caller owns it and disposes it. Kinds
        /// match exactly and case-sensitively, and any other string, including null, reaches the
        /// default branch.
        /// </summary>
        public static Bitmap Make(string kind)
        {
            // A newly created 32-bit ARGB bitmap starts fully transparent, so only the drawn
            // shapes show.
            var big = new Bitmap(Canvas, Canvas,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(big))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // keep the 100-unit layout, just drawn on the bigger canvas
                g.ScaleTransform(Canvas / 100f, Canvas / 100f);
            // Sell and buy share DocMoney, with the arrow up (0°) or down (180°). The two return
            // kinds replace the arrow with the U-turn in different colours. Receipt and pay draw
            // the note with a large arrow pointing down or up.
            switch (kind)
            {
                case "sell": DocMoney(g, true,
                    C(96, 176, 255), C(24, 98, 214), 0f); break;
                case "buy": DocMoney(g, true,
                    C(150, 228, 110), C(40, 156, 52), 180f); break;
                case "returnSell": DocMoney(g, false,
                    C(255, 196, 96), C(226, 112, 20), 0f); break;
                case "returnBuy": DocMoney(g, false,
                    C(206, 160, 250), C(122, 64, 206), 0f); break;
                case "receipt": MoneyArrow(g,
                    C(150, 228, 110), C(40, 156, 52), 180f); break;
                case "pay": MoneyArrow(g,
                    C(255, 168, 96), C(222, 66, 30), 0f); break;
                case "other": Other(g); break;
                case "bank": Bank(g); break;
                case "check": Cheque(g); break;
                case "edit": Edit(g); break;
                case "changebook": ChangeBook(g); break;
                case "view": Eye(g); break;
                case "print": Printer(g); break;
                case "tools": Tools(g); break;
                case "define": Book(g); break;
                case "people": People(g); break;
                case "product": Product(g); break;
                case "report": Chart(g); break;
                case "exit": Exit(g); break;
                case "accounting": Ledger(g); break;
                case "backup": Backup(g); break;
                case "serial": Barcode(g); break;
                case "installment": Installment(g); break;
                case "payroll": Payroll(g); break;
                case "appt": Appointment(g); break;
                case "letters": Letters(g); break;
                case "training": Training(g); break;
                case "stats": Stats(g); break;
                case "trial2": TwoColumnTrial(g); break;
                case "profit2": TwoColumnProfit(g); break;
                case "archive": Archive(g); break;
                case "bankslip": BankSlip(g); break;
                case "slipinbox": SlipInbox(g); break;
                case "mobile": Mobile(g); break;
                case "api": Api(g); break;
                case "scale": ScaleIcon(g); break;
                case "about": About(g); break;
                case "userpanel": UserPanel(g); break;
                // Any unmatched kind draws the mosaic instead of leaving the bitmap empty.
                default: Other(g); break;
            }
            }
            // The Graphics object is disposed before the bitmap is returned, so the image carries
            // no open drawing surface.
            return big;
        }

        private static void DocMoney(Graphics g, bool straightArrow,
            Color top, Color bottom, float angle)
        {
            // The page sits at the upper left and the note overlaps its lower right corner, tilted
            // 14° counter-clockwise. The arrow or U-turn is drawn last, on the page's upper half,
            // so it stays above both.
            Doc(g, 8, 8, 56, 76);
            Money(g, 66, 74, 54, 32, -14);
            if (straightArrow)
                Arrow(g, 34, 38, 34, 42, angle, top, bottom);
            else
                UTurn(g, 35, 38, 14, 9, top, bottom);
        }

        private static void MoneyArrow(Graphics g, Color top, Color bottom, float angle)
        {
            // The note tilts 6° clockwise when the arrow points up (angle 0) and 6°
            // counter-clockwise for any other angle.
            Money(g, 48, 68, 76, 40, angle == 0 ? 6 : -6);
            Arrow(g, 50, 28, 38, 44, angle, top, bottom);
        }

        private static void Other(Graphics g)
        {
            // Four 40-unit tiles sit on a 2×2 grid with a 4-unit gutter, covering 8–48 and 52–92
            // on each axis. Each tile gets a white plus whose 16-unit arms cross at the tile's
            // centre, such as (28, 28) for the first.
            GlossyRR(g, 8, 8, 40, 40, 8, C(130, 196, 255), C(30, 106, 220));
            GlossyRR(g, 52, 8, 40, 40, 8, C(160, 232, 120), C(44, 160, 56));
            GlossyRR(g, 8, 52, 40, 40, 8, C(255, 214, 110), C(236, 140, 20));
            GlossyRR(g, 52, 52, 40, 40, 8, C(214, 170, 252), C(128, 70, 210));
            using (var pen = new Pen(Color.FromArgb(235, 255, 255, 255), 4.5f))
            {
                pen.StartCap = LineCap.Round; pen.EndCap = LineCap.Round;
                g.DrawLine(pen, 28, 20, 28, 36); g.DrawLine(pen, 20, 28, 36, 28);
                g.DrawLine(pen, 72, 20, 72, 36); g.DrawLine(pen, 64, 28, 80, 28);
                g.DrawLine(pen, 28, 64, 28, 80); g.DrawLine(pen, 20, 72, 36, 72);
                g.DrawLine(pen, 72, 64, 72, 80); g.DrawLine(pen, 64, 72, 80, 72);
            }
        }

        private static void Bank(Graphics g)
        {
            var cream = C(246, 250, 254);
            var lineC = C(150, 176, 208);
            // The building is stacked from the bottom up (base step, plinth, columns, entablature,
            // pediment, emblem), so each later part covers the seam of the one below it.
            GlossyRR(g, 5, 85, 90, 9, 2, C(214, 228, 244), C(132, 160, 196));
            GlossyRR(g, 11, 77, 78, 9, 2, cream, lineC);
            // Columns start at x 15.5, 34.5, 53.5 and 72.5, each 13 wide, so the last one ends at
            // 85.5, inside the plinth's 11–89 span.
            for (int i = 0; i < 4; i++)
                GlossyRR(g, 15.5f + i * 19, 40, 13, 38, 3, cream, lineC);
            GlossyRR(g, 9, 33, 82, 8, 2, cream, lineC);
            // The pediment spans x 6 to 94 with its apex at (50, 6). The emblem circle, centred at
            // (50, 23), is drawn on top of it.
            Poly(g, new[] { P(50, 6), P(94, 31), P(6, 31) },
                C(250, 253, 255), C(138, 168, 206));
            Ellipse(g, 44, 17, 12, 12, C(130, 190, 250), C(40, 110, 214));
        }

        private static void Cheque(Graphics g)
        {
            // cheque sheet
            GlossyRR(g, 5, 18, 90, 58, 6, C(255, 252, 238), C(234, 222, 184));
            // The header band reuses the sheet's left edge, top, width and radius, so its top
            // corners line up exactly with the sheet's.
            using (var p = RR(5, 18, 90, 14, 6))
                Glossy(g, p, C(110, 176, 250), C(36, 100, 210), C(26, 70, 150), 1.3f);
            using (var pen = new Pen(C(150, 134, 92), 1.8f))
            {
                g.DrawLine(pen, 13, 44, 52, 44);
                g.DrawLine(pen, 13, 53, 44, 53);
            }
            GlossyRR(g, 62, 38, 26, 14, 3, C(255, 255, 255), C(226, 232, 242));
            // signature curve
            using (var pen = new Pen(C(36, 90, 190), 2.2f))
            {
                pen.LineJoin = LineJoin.Round;
                g.DrawCurve(pen, new[] {
                    P(12, 68), P(20, 60), P(26, 70), P(34, 61), P(44, 68), P(52, 64)});
            }
            // fountain pen over the cheque
            var st = g.Save();
            // After the 135° rotation, local +x points down and left. The nib tip at local (30, 0)
            // lands near (54.8, 87.2), while the barrel at negative x extends up and right across
            // the cheque. The smaller dark triangle forms the tip of the nib.
            g.TranslateTransform(76, 66);
            g.RotateTransform(135);
            Poly(g, new[] { P(15, -5), P(30, 0), P(15, 5) }, C(255, 224, 170), C(224, 170, 96));
            Poly(g, new[] { P(26.5f, -1.6f), P(30, 0), P(26.5f, 1.6f) },
                C(90, 90, 90), C(30, 30, 30));
            GlossyRR(g, -24, -5.5f, 40, 11, 3, C(120, 190, 255), C(26, 96, 206));
            GlossyRR(g, -9, -5.5f, 5, 11, 1, C(255, 255, 255), C(178, 190, 206));
            g.Restore(st);
        }

        private static void Edit(Graphics g)
        {
            // The pencil uses the same transform trick as the cheque's pen. Its tip at local (30,
            // 0) lands near (40.8, 83.2), close to the bottom of the page, which ends at 84.
            Doc(g, 6, 8, 56, 76);
            var st = g.Save();
            g.TranslateTransform(62, 62);
            g.RotateTransform(135);
            Poly(g, new[] { P(15, -6), P(30, 0), P(15, 6) }, C(255, 226, 178), C(226, 172, 100));
            Poly(g, new[] { P(26.5f, -1.8f), P(30, 0), P(26.5f, 1.8f) }, C(90, 90, 90), C(30, 30, 30));
            GlossyRR(g, -22, -6, 38, 12, 1.5f, C(255, 226, 100), C(236, 146, 24));
            GlossyRR(g, -26, -6, 6, 12, 1, C(214, 222, 232), C(130, 146, 168));
            // The eraser spans local x −36 to −25, overlapping the ferrule (−26 to −20) by one
            // unit so no gap shows between them.
            GlossyRR(g, -36, -6, 11, 12, 4, C(255, 170, 190), C(226, 80, 112));
            g.Restore(st);
        }

        private static void ChangeBook(Graphics g)
        {
            // The darker spine strip reuses the cover's left edge, height and radius so its outer
            // corners match.
            GlossyRR(g, 8, 7, 70, 86, 6, C(255, 182, 102), C(214, 84, 16));
            using (var p = RR(8, 7, 13, 86, 6))
                Glossy(g, p, C(226, 120, 40), C(150, 52, 8), C(110, 36, 6), 1.3f);
            GlossyRR(g, 28, 18, 42, 56, 3, C(255, 251, 238), C(238, 224, 190));
            using (var pen = new Pen(C(190, 120, 60), 2f))
            {
                g.DrawLine(pen, 34, 30, 64, 30);
                g.DrawLine(pen, 34, 39, 64, 39);
                g.DrawLine(pen, 34, 48, 54, 48);
            }
            // The clock badge and its white face are both centred at (72, 74). One hand runs 10
            // units straight up, and the other runs 8 right and 5 down.
            Ellipse(g, 50, 52, 44, 44, C(130, 196, 255), C(30, 106, 220));
            using (var b = new SolidBrush(C(250, 253, 255)))
                g.FillEllipse(b, 56, 58, 32, 32);
            using (var pen = new Pen(C(22, 70, 160), 3f))
            {
                pen.StartCap = LineCap.Round; pen.EndCap = LineCap.Round;
                g.DrawLine(pen, 72, 74, 72, 64);
                g.DrawLine(pen, 72, 74, 80, 79);
            }
        }

        private static void Eye(Graphics g)
        {
            using (var p = new GraphicsPath())
            {
                // Two cubic Béziers meeting at (5, 50) and (95, 50) form the almond-shaped eye
                // outline.
                p.AddBezier(P(5, 50), P(28, 18), P(72, 18), P(95, 50));
                p.AddBezier(P(95, 50), P(72, 82), P(28, 82), P(5, 50));
                p.CloseFigure();
                Glossy(g, p, C(255, 255, 255), C(206, 220, 240), C(70, 96, 140), 1.8f);
            }
            // The iris and pupil are both centred at (50, 50). The glint is offset up and to the
            // left inside the pupil.
            Ellipse(g, 32, 28, 36, 44, C(120, 190, 255), C(26, 96, 206));
            using (var pupil = new SolidBrush(C(14, 24, 48)))
                g.FillEllipse(pupil, 42, 40, 16, 20);
            using (var glint = new SolidBrush(Color.FromArgb(230, 255, 255, 255)))
                g.FillEllipse(glint, 46, 41, 6, 7);
        }

        private static void Printer(Graphics g)
        {
            // paper exiting a printer
            GlossyRR(g, 26, 6, 48, 34, 3, C(255, 255, 255), C(214, 226, 244));
            using (var pen = new Pen(C(150, 170, 200), 1.6f))
            {
                g.DrawLine(pen, 33, 16, 67, 16);
                g.DrawLine(pen, 33, 24, 67, 24);
            }
            // The top sheet is drawn before the body, so the body, starting at y 34, hides its
            // lower part. The output sheet is drawn after the body, so it comes out in front. The
            // status light is centred at (80.5, 48.5).
            GlossyRR(g, 6, 34, 88, 40, 8, C(150, 166, 192), C(64, 78, 108));
            GlossyRR(g, 24, 58, 52, 34, 3, C(255, 255, 255), C(226, 234, 246));
            using (var pen = new Pen(C(150, 170, 200), 1.6f))
            {
                g.DrawLine(pen, 31, 68, 69, 68);
                g.DrawLine(pen, 31, 76, 69, 76);
            }
            Ellipse(g, 76, 44, 9, 9, C(170, 236, 130), C(40, 156, 56));
        }

        // two gears
        private static void Tools(Graphics g)
        {
            // The large gear is centred at (40, 42) with an outer radius of 36, and the small one
            // at (72, 73) with 22. The centres are about 44.5 apart, less than the 58 sum of the
            // outer radii, so the second gear overlaps the first.
            Gear(g, 40, 42, 36, 27, 9, 11, C(166, 206, 250), C(46, 108, 214));
            Gear(g, 72, 73, 22, 16, 7, 7, C(255, 214, 120), C(232, 126, 16));
        }

        private static void Book(Graphics g)
        {
            // The page strip and coloured tabs are drawn before the cover. The cover (x 10 to 84)
            // therefore hides all of the strip except 84–86, while the tabs stick out past the
            // right edge.
            GlossyRR(g, 78, 14, 8, 74, 2, C(255, 255, 255), C(206, 214, 224));
            GlossyRR(g, 84, 22, 11, 9, 2, C(255, 140, 130), C(220, 50, 50));
            GlossyRR(g, 84, 35, 11, 9, 2, C(255, 240, 130), C(236, 190, 20));
            GlossyRR(g, 84, 48, 11, 9, 2, C(160, 236, 140), C(56, 164, 56));
            GlossyRR(g, 10, 7, 74, 86, 6, C(240, 196, 100), C(160, 100, 28));
            using (var p = RR(10, 7, 13, 86, 6))
                Glossy(g, p, C(190, 128, 40), C(104, 62, 14), C(80, 46, 10), 1.3f);
            GlossyRR(g, 33, 24, 40, 26, 3, C(255, 246, 214), C(236, 214, 150));
            using (var pen = new Pen(C(160, 110, 40), 2f))
            {
                g.DrawLine(pen, 39, 33, 67, 33);
                g.DrawLine(pen, 39, 41, 58, 41);
            }
            // A faint highlight line at x 27 runs just right of the spine, which spans 10–23.
            using (var pen = new Pen(Color.FromArgb(170, 255, 236, 170), 1.4f))
                g.DrawLine(pen, 27, 12, 27, 88);
        }

        // vector person: rounded head on a shoulder mass
        private static void Person(Graphics g, float cx, float top, float scale,
            Color hTop, Color hBottom, Color bTop, Color bBottom)
        {
            using (var p = new GraphicsPath())
            {
                // AddPie starting at 180° with a 180° sweep keeps the upper half of a 54×84
                // ellipse. This gives rounded shoulders whose flat base lies at top + 72·scale.
                p.AddPie(cx - 27 * scale, top + 30 * scale, 54 * scale, 84 * scale, 180, 180);
                p.CloseFigure();
                Glossy(g, p, bTop, bBottom, Darker(bBottom, 0.62f), 1.3f);
            }
            // The head is 28·scale across, starting at top, so it ends 2·scale above the
            // shoulders, which start at top + 30·scale.
            Ellipse(g, cx - 14 * scale, top, 28 * scale, 28 * scale, hTop, hBottom);
        }

        private static void People(Graphics g)
        {
            // The smaller figure, at scale 0.74, is drawn first, so the full-size figure drawn
            // next stands in front of it. Their bases land at y 67.3 and y 90.
            Person(g, 68, 14, 0.74f, C(255, 226, 190), C(226, 170, 120),
                C(160, 226, 130), C(52, 150, 62));
            Person(g, 40, 18, 1f, C(255, 232, 200), C(232, 176, 126),
                C(130, 196, 255), C(30, 110, 226));
        }

        // wrapped parcel seen from above
        private static void Product(Graphics g)
        {
            var top = P(50, 8); var right = P(92, 28); var mid = P(50, 48);
            var left = P(8, 28); var row = P(8, 72); var bottom = P(50, 94);
            var lowerRight = P(92, 72);
            // All three faces share mid at (50, 48). The left and right faces are drawn first, and
            // the lightest top face last, so its edges lie over theirs.
            Poly(g, new[] { left, mid, bottom, row }, C(236, 180, 100), C(184, 118, 40));
            Poly(g, new[] { mid, right, lowerRight, bottom }, C(214, 150, 66), C(150, 90, 24));
            Poly(g, new[] { top, right, mid, left }, C(255, 222, 150), C(236, 176, 80));
            using (var pen = new Pen(Color.FromArgb(200, 255, 248, 226), 5f))
            {
                pen.LineJoin = LineJoin.Round;
                // The tape runs from the middle of the top face's upper-left edge (29, 18) to the
                // middle of its lower-right edge (71, 38), then straight down the right face.
                g.DrawLine(pen, 29, 18, 71, 38);
                g.DrawLine(pen, 71, 38, 71, 83);
            }
        }

        private static void Chart(Graphics g)
        {
            GlossyRR(g, 6, 8, 88, 84, 7, C(255, 255, 255), C(214, 228, 246));
            using (var pen = new Pen(C(200, 214, 232), 1.2f))
            {
                // The gridlines fall at y 28, 42, 56 and 70.
                for (int i = 0; i < 4; i++)
                    g.DrawLine(pen, 14, 28 + i * 14, 86, 28 + i * 14);
            }
            // Each bar's y plus its height equals 82 (52+30, 34+48, 44+38, 24+58), so all four
            // stand on the axis line drawn at 83.
            GlossyRR(g, 15, 52, 14, 30, 2.5f, C(130, 196, 255), C(30, 110, 226));
            GlossyRR(g, 32, 34, 14, 48, 2.5f, C(166, 236, 120), C(46, 164, 56));
            GlossyRR(g, 49, 44, 14, 38, 2.5f, C(255, 214, 110), C(236, 140, 20));
            GlossyRR(g, 66, 24, 14, 58, 2.5f, C(255, 150, 160), C(216, 52, 74));
            using (var pen = new Pen(C(96, 118, 150), 2f)) g.DrawLine(pen, 12, 83, 88, 83);
        }

        private static void Exit(Graphics g)
        {
            // door: dark frame, open doorway, cream door leaf, arrow out
            GlossyRR(g, 50, 6, 44, 88, 4, C(110, 124, 150), C(48, 58, 82));
            // The black doorway is inset 6 units inside the frame. The door leaf's right edge is
            // shorter (19–85 against 12–88), so the door looks swung open.
            using (var b = new SolidBrush(C(14, 18, 28)))
                g.FillRectangle(b, 56, 12, 32, 76);
            Poly(g, new[] { P(56, 12), P(80, 19), P(80, 85), P(56, 88) },
                C(246, 236, 210), C(176, 156, 112));
            using (var b = new SolidBrush(C(120, 96, 52)))
                g.FillEllipse(b, 73, 48, 4, 4);
            // The 90° rotation points the arrow right, toward the door.
            Arrow(g, 26, 50, 40, 46, 90, C(255, 150, 120), C(222, 40, 26));
        }

        // two journal columns with bars: a trial balance
        private static void TwoColumnTrial(Graphics g)
        {
            GlossyRR(g, 6, 8, 84, 80, 6, C(255, 255, 255), C(226, 220, 248));
            using (var p = RR(6, 8, 84, 20, 6))
                Glossy(g, p, C(196, 160, 255), C(124, 58, 237), C(84, 36, 170), 1.3f);
            using (var pen = new Pen(C(170, 150, 220), 1.6f))
            {
                // A divider at x 48 starts below the header, and rules fall at y 40, 52, 64 and
                // 76.
                g.DrawLine(pen, 48, 28, 48, 88);
                for (int i = 0; i < 4; i++) g.DrawLine(pen, 6, 40 + i * 12, 90, 40 + i * 12);
            }
            using (var blue = new SolidBrush(C(29, 78, 216)))
                for (int i = 0; i < 3; i++) g.FillRectangle(blue, 54, 32 + i * 12, 26 - i * 6, 4);
            using (var red = new SolidBrush(C(234, 108, 40)))
                for (int i = 0; i < 3; i++) g.FillRectangle(red, 12 + i * 4, 44 + i * 12, 28 - i * 4, 4);
            // The badge circle spans 58 to 96 on both axes and carries a white equals sign.
            Ellipse(g, 58, 58, 38, 38, C(255, 200, 120), C(232, 112, 24));
            using (var pen = new Pen(Color.White, 5f))
            {
                pen.StartCap = LineCap.Round; pen.EndCap = LineCap.Round;
                g.DrawLine(pen, 68, 72, 86, 72);
                g.DrawLine(pen, 68, 82, 86, 82);
            }
        }

        // two journal columns plus an upward trend: profit and loss
        private static void TwoColumnProfit(Graphics g)
        {
            // Uses the same sheet, columns and bars as the trial balance, in a green palette.
            GlossyRR(g, 6, 8, 84, 80, 6, C(255, 255, 255), C(214, 240, 226));
            using (var p = RR(6, 8, 84, 20, 6))
                Glossy(g, p, C(110, 220, 160), C(22, 163, 74), C(16, 110, 52), 1.3f);
            using (var pen = new Pen(C(150, 205, 175), 1.6f))
            {
                g.DrawLine(pen, 48, 28, 48, 88);
                for (int i = 0; i < 4; i++) g.DrawLine(pen, 6, 40 + i * 12, 90, 40 + i * 12);
            }
            using (var blue = new SolidBrush(C(29, 78, 216)))
                for (int i = 0; i < 3; i++) g.FillRectangle(blue, 54, 32 + i * 12, 26 - i * 6, 4);
            using (var red = new SolidBrush(C(234, 108, 40)))
                for (int i = 0; i < 3; i++) g.FillRectangle(red, 12 + i * 4, 44 + i * 12, 28 - i * 4, 4);
            Ellipse(g, 58, 58, 38, 38, C(120, 220, 160), C(22, 150, 70));
            using (var pen = new Pen(Color.White, 5f))
            {
                pen.StartCap = LineCap.Round; pen.EndCap = LineCap.Round; pen.LineJoin = LineJoin.Round;
                // The badge shows a zigzag polyline that ends at its highest point, (89, 66).
                g.DrawLines(pen, new[] { P(66, 84), P(74, 74), P(80, 80), P(89, 66) });
            }
        }

        // accounting ledger: a sheet with columns and a check mark
        private static void Ledger(Graphics g)
        {
            GlossyRR(g, 6, 10, 88, 76, 6, C(255, 255, 255), C(214, 228, 246));
            using (var p = RR(6, 10, 88, 18, 6))
                Glossy(g, p, C(120, 184, 252), C(34, 104, 214), C(26, 70, 150), 1.3f);
            using (var pen = new Pen(C(150, 176, 212), 1.4f))
            {
                // Columns are drawn at x 37 and 65, and rows at y 42, 56 and 70.
                g.DrawLine(pen, 37, 28, 37, 86);
                g.DrawLine(pen, 65, 28, 65, 86);
                for (int i = 0; i < 3; i++) g.DrawLine(pen, 6, 42 + i * 14, 94, 42 + i * 14);
            }
            Ellipse(g, 60, 58, 36, 36, C(170, 236, 130), C(40, 156, 56));
            using (var pen = new Pen(Color.White, 5f))
            {
                pen.StartCap = LineCap.Round; pen.EndCap = LineCap.Round; pen.LineJoin = LineJoin.Round;
                g.DrawLines(pen, new[] { P(68, 77), P(75, 84), P(88, 69) });
            }
        }

        // database drum with a down arrow: backup
        private static void Backup(Graphics g)
        {
            using (var p = new GraphicsPath())
            {
                // The first arc traces the upper half of the top ellipse from left to right, and
                // the second traces the lower half of the bottom ellipse from right to left. The
                // path joins them with a straight right side, and CloseFigure adds the left side,
                // giving a cylinder from y 4 to 87.
                p.AddArc(11, 4, 66, 18, 180, 180);
                p.AddArc(11, 69, 66, 18, 0, 180);
                p.CloseFigure();
                Glossy(g, p, C(176, 190, 248), C(86, 102, 190), C(52, 62, 132), 1.3f);
            }
            using (var pen = new Pen(Color.FromArgb(200, 255, 255, 255), 1.6f))
            {
                // The lower halves of ellipses at y 24 and 45 mark the drum into stacked disks.
                g.DrawArc(pen, 11, 24, 66, 18, 0, 180);
                g.DrawArc(pen, 11, 45, 66, 18, 0, 180);
            }
            using (var p = new GraphicsPath())
            {
                // The lid ellipse is drawn last, in lighter colours, so it covers the drum's top
                // edge.
                p.AddEllipse(11, 4, 66, 18);
                Glossy(g, p, C(236, 240, 255), C(170, 182, 238), C(52, 62, 132), 1.3f);
            }
            Arrow(g, 76, 74, 30, 36, 180, C(255, 190, 110), C(232, 90, 14));
        }

        // barcode strip under a laser line
        private static void Barcode(Graphics g)
        {
            GlossyRR(g, 5, 14, 90, 72, 7, C(255, 255, 255), C(206, 220, 240));
            // The entries alternate between bar and gap widths: even indices are filled, and odd
            // ones only advance x. Each entry advances 0.9 times its value plus 1.4. Starting at
            // 14, the first bar is 3 wide, x moves to 18.1, the gap moves it to 21.3, and the next
            // bar is 5 wide. The whole list advances 49·0.9 + 14·1.4 = 63.7 units, ending at 77.7.
            float[] bars = { 3, 2, 5, 2, 4, 6, 2, 3, 5, 2, 3, 6, 2, 4 };
            float x = 14;
            using (var b = new SolidBrush(C(28, 36, 52)))
                for (int i = 0; i < bars.Length; i++)
                {
                    if (i % 2 == 0) g.FillRectangle(b, x, 24, bars[i], 52);
                    x += bars[i] * 0.9f + 1.4f;
                }
            // A translucent 7-wide line is drawn first as a glow, then the thin solid line on top
            // of it.
            using (var pen = new Pen(Color.FromArgb(90, 255, 50, 50), 7f))
                g.DrawLine(pen, 2, 50, 98, 50);
            using (var pen = new Pen(C(255, 40, 40), 2.6f))
            {
                pen.StartCap = LineCap.Round; pen.EndCap = LineCap.Round;
                g.DrawLine(pen, 2, 50, 98, 50);
            }
        }

        private static void CalendarPage(Graphics g, Color headTop, Color headBottom)
        {
            // Shared by Installment and Appointment, which fill in the grid below the header
            // themselves.
            GlossyRR(g, 6, 12, 88, 80, 9, C(255, 255, 255), C(214, 226, 244));
            // The header uses the page's radius of 9, so its top corners match the page's.
            using (var p = RR(6, 12, 88, 24, 9))
                Glossy(g, p, headTop, headBottom, Darker(headBottom, 0.62f), 1.3f);
            // The binder rings run from y 4 to 20, straddling the page's top edge at 12.
            GlossyRR(g, 24, 4, 8, 16, 3, C(240, 244, 250), C(150, 166, 192));
            GlossyRR(g, 68, 4, 8, 16, 3, C(240, 244, 250), C(150, 166, 192));
        }

        private static void Coin(Graphics g, float cx, float cy, float d)
        {
            Ellipse(g, cx - d / 2, cy - d / 2, d, d, C(255, 232, 120), C(230, 150, 20));
            // The inner rim has a diameter of 0.68d, and the vertical mark is 0.4d long, both
            // centred on the coin.
            using (var p = new Pen(Color.FromArgb(200, 150, 90, 10), 1.4f))
                g.DrawEllipse(p, cx - d * 0.34f, cy - d * 0.34f, d * 0.68f, d * 0.68f);
            using (var p = new Pen(Color.FromArgb(220, 140, 80, 10), 2f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                g.DrawLine(p, cx, cy - d * 0.2f, cx, cy + d * 0.2f);
            }
        }

        private static void Installment(Graphics g)
        {
            CalendarPage(g, C(150, 120, 246), C(104, 62, 212));
            // The grid draws 12×8 cells at x 14, 32, 50 and 68 and at y 44 and 60.
            using (var b = new SolidBrush(C(150, 170, 204)))
                for (int r = 0; r < 2; r++)
                    for (int c = 0; c < 4; c++)
                        g.FillRectangle(b, 14 + c * 18, 44 + r * 16, 12, 8);
            // The coins overlap the grid's lower right corner. The smaller coin is drawn last, so
            // it sits in front.
            Coin(g, 72, 76, 34);
            Coin(g, 60, 84, 24);
        }

        private static void Payroll(Graphics g)
        {
            Money(g, 56, 72, 74, 44, -8);
            // The head spans 20–46 across and 6–32 down. The shoulders below are the top half of a
            // 50×40 ellipse, with CloseFigure joining the chord, which puts the flat base at y 54.
            Ellipse(g, 20, 6, 26, 26, C(255, 214, 170), C(226, 150, 90));
            using (var p = new GraphicsPath())
            {
                p.AddArc(8, 34, 50, 40, 180, 180);
                p.CloseFigure();
                Glossy(g, p, C(130, 196, 255), C(30, 106, 220), C(20, 70, 150), 1.3f);
            }
        }

        private static void Appointment(Graphics g)
        {
            CalendarPage(g, C(60, 200, 190), C(14, 140, 128));
            // The three-column grid leaves the right side free for the clock.
            using (var b = new SolidBrush(C(150, 170, 204)))
                for (int r = 0; r < 2; r++)
                    for (int c = 0; c < 3; c++)
                        g.FillRectangle(b, 14 + c * 18, 44 + r * 16, 12, 8);
            // The clock is centred at (75, 73). One hand runs 14 units up, and the other runs 10
            // right and 5 down.
            Ellipse(g, 52, 50, 46, 46, C(255, 255, 255), C(214, 226, 244));
            using (var p = new Pen(C(36, 90, 190), 3f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                g.DrawLine(p, 75, 73, 75, 59);
                g.DrawLine(p, 75, 73, 85, 78);
            }
        }

        private static void Letters(Graphics g)
        {
            GlossyRR(g, 6, 22, 88, 62, 7, C(255, 252, 240), C(226, 214, 176));
            using (var p = new Pen(C(170, 150, 100), 2.2f))
            {
                p.LineJoin = LineJoin.Round;
                // The flap V runs from the top corners down to (50, 58), and the two lower
                // diagonals run from the bottom corners inward to y 52.
                g.DrawLines(p, new[] { P(8, 26), P(50, 58), P(92, 26) });
                g.DrawLine(p, 8, 82, 38, 52);
                g.DrawLine(p, 92, 82, 62, 52);
            }
            // The seal is centred at (50, 53), just below the flap's point.
            Ellipse(g, 41, 44, 18, 18, C(255, 130, 120), C(206, 40, 44));
        }

        private static void Training(Graphics g)
        {
            using (var p = new GraphicsPath())
            {
                p.AddPolygon(new[] { P(22, 46), P(22, 68), P(50, 82), P(78, 68), P(78, 46) });
                // The cap's pentagon body is drawn first, so the diamond board drawn next covers
                // its top.
                Glossy(g, p, C(120, 150, 210), C(40, 62, 130), C(24, 40, 90), 1.3f);
            }
            Poly(g, new[] { P(50, 14), P(96, 38), P(50, 62), P(4, 38) },
                C(110, 140, 214), C(34, 56, 128));
            using (var p = new Pen(C(255, 210, 80), 2.4f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                // The tassel cord drops from near the board's right corner, and the ellipse at its
                // lower end forms the tassel.
                g.DrawLine(p, 88, 41, 88, 66);
            }
            Ellipse(g, 83, 64, 10, 14, C(255, 232, 120), C(230, 150, 20));
        }

        private static void Stats(Graphics g)
        {
            var r = new RectangleF(10, 14, 76, 76);
            // The sweeps total 360, so the wedges close the circle. They start at −90° (the top)
            // and run clockwise.
            float[] sweeps = { 140, 100, 80, 40 };
            var lights = new[] { C(130, 196, 255), C(166, 236, 120),
                C(255, 214, 110), C(255, 150, 160) };
            var darks = new[] { C(30, 110, 226), C(46, 164, 56),
                C(236, 140, 20), C(216, 52, 74) };
            float start = -90;
            for (int i = 0; i < sweeps.Length; i++)
            {
                double ang = (start + sweeps[i] / 2) * Math.PI / 180;
                // Every wedge except the first is pushed 3.5 units outward along its mid-angle.
                // The second wedge starts at 50°, so its mid-angle is 100° and its offset is about
                // (−0.61, 3.45).
                float ox = (i == 0) ? 0 : (float)Math.Cos(ang) * 3.5f;
                float oy = (i == 0) ? 0 : (float)Math.Sin(ang) * 3.5f;
                using (var path = new GraphicsPath())
                {
                    path.AddPie(r.X + ox, r.Y + oy, r.Width, r.Height, start, sweeps[i]);
                    Glossy(g, path, lights[i], darks[i], Darker(darks[i], 0.62f), 1.3f);
                }
                // Each wedge begins where the previous one ended, whatever its offset.
                start += sweeps[i];
            }
            // The two bars are drawn after the pie, so they overlap its right side.
            GlossyRR(g, 74, 62, 8, 30, 2, C(255, 255, 255), C(206, 214, 224));
            GlossyRR(g, 85, 48, 8, 44, 2, C(255, 255, 255), C(206, 214, 224));
        }

        private static void Archive(Graphics g)
        {
            GlossyRR(g, 10, 36, 80, 56, 6, C(250, 214, 140), C(214, 150, 50));
            // The wider lid (y 16 to 40) is drawn after the body, which starts at 36, so it covers
            // the body's top edge.
            GlossyRR(g, 5, 16, 90, 24, 6, C(255, 226, 160), C(226, 164, 60));
            GlossyRR(g, 34, 52, 32, 14, 3, C(255, 255, 255), C(226, 232, 242));
            using (var p = new Pen(C(150, 134, 92), 1.8f))
                g.DrawLine(p, 39, 59, 61, 59);
        }

        private static void BankSlip(Graphics g)
        {
            GlossyRR(g, 14, 6, 56, 80, 6, C(255, 255, 255), C(214, 222, 236));
            using (var p = new Pen(C(160, 172, 196), 3.2f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                g.DrawLine(p, 24, 22, 60, 22);
                g.DrawLine(p, 24, 33, 52, 33);
                g.DrawLine(p, 24, 44, 58, 44);
            }
            using (var p = new Pen(C(40, 156, 52), 5f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                g.DrawLine(p, 24, 58, 50, 58);
            }
            // The three circles share the centre (72, 72) and are stacked from largest to
            // smallest.
            Ellipse(g, 50, 50, 44, 44, C(110, 200, 255), C(30, 110, 220));
            Ellipse(g, 61, 61, 22, 22, C(255, 255, 255), C(214, 230, 250));
            Ellipse(g, 66, 66, 12, 12, C(60, 120, 210), C(20, 70, 160));
        }

        private static void SlipInbox(Graphics g)
        {
            GlossyRR(g, 22, 8, 50, 58, 6, C(255, 255, 255), C(214, 222, 236));
            using (var p = new Pen(C(160, 172, 196), 3f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                g.DrawLine(p, 31, 22, 62, 22);
                g.DrawLine(p, 31, 33, 55, 33);
            }
            using (var p = new Pen(C(40, 156, 52), 4.5f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                g.DrawLine(p, 31, 46, 52, 46);
            }
            // The tray is drawn after the slip, so it hides the slip's lower part; the slip ends
            // at 66 and the tray starts at 56.
            GlossyRR(g, 8, 56, 84, 36, 8, C(110, 200, 255), C(30, 110, 220));
            // The badge is centred at (78, 34) and carries a downward arrow, with the shaft drawn
            // first and the chevron over its end.
            Ellipse(g, 62, 18, 32, 32, C(150, 232, 120), C(40, 160, 56));
            using (var p = new Pen(Color.White, 4f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round; p.LineJoin = LineJoin.Round;
                g.DrawLine(p, 78, 25, 78, 41);
                g.DrawLines(p, new[] { new PointF(71, 35), new PointF(78, 42), new PointF(85, 35) });
            }
        }

        private static void PadLock(Graphics g)
        {
            using (var p = new Pen(C(120, 134, 160), 9f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                // The shackle is the top half of a 42×46 ellipse centred at y 31. Its legs
                // continue straight down from that height to 46.
                g.DrawArc(p, 29, 8, 42, 46, 180, 180);
                g.DrawLine(p, 29, 31, 29, 46);
                g.DrawLine(p, 71, 31, 71, 46);
            }
            // The body starts at y 44, so it covers the ends of the shackle's legs. The keyhole
            // circle and stem are drawn on top of it.
            GlossyRR(g, 17, 44, 66, 48, 10, C(255, 214, 110), C(236, 140, 20));
            Ellipse(g, 43, 58, 14, 14, C(120, 70, 10), C(86, 46, 4));
            using (var p = new Pen(C(86, 46, 4), 5f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round;
                g.DrawLine(p, 50, 68, 50, 80);
            }
        }

        private static void UserPanel(Graphics g)
        {
            // panel behind a detached head and shoulders
            Ellipse(g, 6, 6, 88, 88, C(150, 150, 255), C(66, 56, 214));
            // The head is centred at (50, 32) inside the disk.
            Ellipse(g, 38, 20, 24, 24, C(255, 255, 255), C(222, 224, 250));
            // A corner radius of 16 on a 34-high box gives d = 32, so the shoulders are nearly
            // pill-shaped.
            GlossyRR(g, 24, 50, 52, 34, 16, C(255, 255, 255), C(222, 224, 250));
            // The check badge overlaps the disk's lower right and is drawn last.
            Ellipse(g, 64, 62, 28, 28, C(150, 232, 120), C(40, 160, 56));
            using (var p = new Pen(Color.White, 4.5f))
            {
                p.StartCap = LineCap.Round; p.EndCap = LineCap.Round; p.LineJoin = LineJoin.Round;
                g.DrawLines(p, new[] { new PointF(71, 76), new PointF(76, 81), new PointF(85, 70) });
            }
        }

        private static void About(Graphics g)
        {
            Ellipse(g, 6, 6, 88, 88, C(130, 196, 255), C(30, 100, 220));
            // The dot centred at (50, 27) and the stem spanning 41–59 by 42–82 form an "i" glyph
            // on the disk.
            Ellipse(g, 43, 20, 14, 14, C(255, 255, 255), C(214, 226, 244));
            GlossyRR(g, 41, 42, 18, 40, 5, C(255, 255, 255), C(214, 226, 244));
        }

        private static void Api(Graphics g)
        {
            GlossyRR(g, 10, 16, 80, 68, 14, C(110, 214, 236), C(14, 116, 144));
            using (var pen = new Pen(Color.FromArgb(245, 255, 255, 255), 6.5f))
            {
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                pen.LineJoin = LineJoin.Round;
                // The two chevrons mirror each other around x 50, and the slash crosses between
                // them.
                g.DrawLines(pen, new[] { new PointF(38, 36), new PointF(24, 50), new PointF(38, 64) });
                g.DrawLines(pen, new[] { new PointF(62, 36), new PointF(76, 50), new PointF(62, 64) });
                g.DrawLine(pen, 55, 32, 45, 68);
            }
            using (var pen = new Pen(C(14, 116, 144), 4f))
            {
                // Stubs leave the tile's top (16) and bottom (84) edges and end under the cap
                // ellipses at y 0–10 and 90–100, which are drawn afterwards.
                g.DrawLine(pen, 50, 4, 50, 16);
                g.DrawLine(pen, 50, 84, 50, 96);
            }
            Ellipse(g, 43, 0, 14, 10, C(255, 214, 110), C(236, 140, 20));
            Ellipse(g, 43, 90, 14, 10, C(160, 232, 120), C(44, 160, 56));
        }
        private static void ScaleIcon(Graphics g)
        {
            // The weighing platform and its post are drawn before the body, so the body's top at
            // 42 covers the post's lower end.
            GlossyRR(g, 10, 14, 80, 16, 7, C(226, 232, 240), C(148, 163, 184));
            using (var pen = new Pen(C(100, 116, 139), 6f))
                g.DrawLine(pen, 50, 30, 50, 44);

            GlossyRR(g, 6, 42, 88, 50, 12, C(110, 214, 200), C(13, 128, 116));
            GlossyRR(g, 18, 52, 48, 22, 4, C(30, 41, 59), C(15, 23, 42));
            // Three-unit strokes on the dark display form segment-style characters inside the
            // 18–66 window.
            using (var pen = new Pen(C(134, 239, 172), 3f))
            {
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                g.DrawLine(pen, 25, 57, 25, 69);
                g.DrawLines(pen, new[]
                {
                    new PointF(32, 57), new PointF(39, 57), new PointF(39, 69), new PointF(32, 69)
                });
                g.DrawLine(pen, 32, 63, 39, 63);
                g.DrawLines(pen, new[]
                {
                    new PointF(46, 57), new PointF(46, 63), new PointF(53, 63)
                });
                g.DrawLine(pen, 53, 57, 53, 69);
            }

            // Two round buttons sit to the right of the display.
            Ellipse(g, 72, 54, 12, 12, C(255, 214, 110), C(236, 140, 20));
            Ellipse(g, 72, 72, 12, 12, C(255, 255, 255), C(203, 213, 225));
        }

        private static void Mobile(Graphics g)
        {
            // The screen is inset inside the body, and the home button sits below the screen.
            GlossyRR(g, 26, 4, 48, 92, 9, C(110, 124, 150), C(40, 52, 76));
            GlossyRR(g, 31, 14, 38, 66, 3, C(150, 210, 255), C(40, 120, 226));
            Ellipse(g, 44, 83, 12, 10, C(214, 224, 240), C(130, 146, 172));
            using (var pen = new Pen(Color.FromArgb(235, 255, 255, 255), 3f))
            {
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                // Two arcs sweep over the top, one of radius 10 centred at (50, 44) and one of
                // radius 15 centred at (50, 43). With the dot at (50, 56), they form a signal
                // symbol on the screen.
                g.DrawArc(pen, 40, 34, 20, 20, 200, 140);
                g.DrawArc(pen, 35, 28, 30, 30, 205, 130);
            }
            Ellipse(g, 46, 52, 8, 8, C(255, 255, 255), C(214, 226, 244));
        }
    }
}
