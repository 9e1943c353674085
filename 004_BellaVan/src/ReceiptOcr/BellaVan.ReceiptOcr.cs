/*
 * Groups a page's ink pixels into connected blobs and estimates a typical text height from them.
 * It then measures skew, including a receipt lying sideways, and arranges blobs into text lines,
 * glyphs and word-like segments. Blobify must run first, because it fills Mask, Labels, Blobs and
 * TextH, which EstimateSkew and BuildLines read. BuildLines sets each blob's Line and fills Lines,
 * then calls BuildGlyphs and BuildSegments for each line. NumberRun is a plain record holding one
 * number's glyphs, text and confidence.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace BellaVan.ReceiptOcr
{
    internal sealed class PageLayout
    {
        public readonly List<TextLineBox> Lines = new List<TextLineBox>();
        public GrayImage Ink;
        /// <summary>
        /// One flag per pixel in row-major order (index y*w+x), as returned by InkMap.Mask.
        /// </summary>
        public bool[] Mask;
        /// <summary>
        /// Blob Id for each pixel, with 0 for background; Ids start at 1 so that 0 can mark a pixel
        /// as not yet visited.
        /// </summary>
        public int[] Labels;
        public List<Blob> Blobs;
        /// <summary>
        /// Stays 0 when fewer than five blobs qualify, and EstimateSkew and BuildLines then return
        /// early.
        /// </summary>
        public int TextH;

        /// <summary>Collects blobs and estimates text height.</summary>
        public static PageLayout Blobify(GrayImage ink)
        {
            PageLayout page = new PageLayout { Ink = ink };
            int fg;
            page.Mask = InkMap.Mask(ink, out fg);
            int w = ink.W, h = ink.H;
            bool[] mask = page.Mask;
            int[] lbl = new int[w * h];
            List<Blob> blobs = new List<Blob>();
            // Pending pixel indices go on an explicit stack that starts at 4096 entries and
            // doubles when full, so blob size has no fixed limit.
            int[] stack = new int[4096];
            byte[] px = ink.Px;
            for (int i0 = 0; i0 < mask.Length; i0++)
            {
                // Skips background pixels and pixels already labelled, so each foreground pixel
                // starts or joins exactly one blob.
                if (!mask[i0] || lbl[i0] != 0) continue;
                // The bounds start inverted so the first pixel popped sets all four, and Id =
                // Count + 1 keeps 0 free to mean unlabelled.
                Blob blob = new Blob { Id = blobs.Count + 1, X0 = int.MaxValue, Y0 = int.MaxValue, X1 = -1, Y1 = -1 };
                int sp = 0;
                stack[sp++] = i0;
                // Pixels are labelled when pushed rather than when popped, so no index can enter
                // the stack twice.
                lbl[i0] = blob.Id;
                while (sp > 0)
                {
                    int idx = stack[--sp];
                    // Recovers coordinates from the flat index; with w = 100, index 250 gives x =
                    // 50 and y = 2.
                    int px2 = idx % w, py = idx / w;
                    blob.Area++;
                    if (px2 < blob.X0) blob.X0 = px2;
                    if (px2 > blob.X1) blob.X1 = px2;
                    if (py < blob.Y0) blob.Y0 = py;
                    if (py > blob.Y1) blob.Y1 = py;
                    if (px[idx] > blob.Peak) blob.Peak = px[idx];
                    // Visits all eight neighbours, diagonals included, so touching diagonal
                    // strokes merge; the centre pixel is already labelled and is skipped by the
                    // test below.
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int ny = py + dy;
                        if (ny < 0 || ny >= h) continue;
                        for (int dx = -1; dx <= 1; dx++)
                        {
                            int nx = px2 + dx;
                            if (nx < 0 || nx >= w) continue;
                            int ni = ny * w + nx;
                            if (!mask[ni] || lbl[ni] != 0) continue;
                            lbl[ni] = blob.Id;
                            if (sp == stack.Length) Array.Resize(ref stack, stack.Length * 2);
                            stack[sp++] = ni;
                        }
                    }
                }
                blobs.Add(blob);
            }
            page.Labels = lbl;
            page.Blobs = blobs;
            page.TextH = EstimateTextHeight(blobs, h);
            return page;
        }

        private static int EstimateTextHeight(List<Blob> blobs, int pageH)
        {
            // Only blobs at least 5 pixels tall, no taller than a sixth of the page, with area of
            // at least 8 and width from 2 up to 10 times their height count here, which drops
            // specks, long rules and page-height bars.
            List<int> heights = new List<int>();
            foreach (Blob b in blobs)
                if (b.Area >= 8 && b.Hh >= 5 && b.Hh <= pageH / 6 && b.W <= 10 * b.Hh && b.W >= 2)
                    heights.Add(b.Hh);
            if (heights.Count < 5) return 0;
            heights.Sort();
            // Takes the 70th percentile rather than the median; with 10 heights it picks index 7,
            // the eighth smallest, which favours full-height glyphs over short ones.
            return heights[(int)(heights.Count * 0.7)];
        }

        /// <summary>Skew by projection-profile variance over the glyph centroids,
        /// scanning vertical lines too (a receipt stored sideways). Returns the angle
        /// to rotate by.</summary>
        public double EstimateSkew(out bool sideways)
        {
            sideways = false;
            if (TextH <= 0) return 0;
            List<Blob> use = new List<Blob>();
            foreach (Blob b in Blobs)
                if (b.Hh >= TextH * 0.4 && b.Hh <= TextH * 3 && b.W <= TextH * 12 && b.Area >= 8) use.Add(b);
            if (use.Count < 25) return 0;
            // Histogram bins are a third of a text height wide, never under 2 pixels.
            double bin = Math.Max(2, TextH / 3.0);
            // Rotates each blob centroid, projects it across the rows (or across the columns when
            // vertical is true), bins the results and sums the squared counts. Aligned lines pile
            // into few bins: 30 centroids in 3 bins score 300, but spread over 30 bins they score
            // 30.
            Func<double, bool, double> score = (deg, vertical) =>
            {
                double rad = deg * Math.PI / 180.0;
                double sin = Math.Sin(rad), cos = Math.Cos(rad);
                Dictionary<int, double> hist = new Dictionary<int, double>();
                foreach (Blob b in use)
                {
                    double cx = (b.X0 + b.X1) / 2.0, cy = (b.Y0 + b.Y1) / 2.0;
                    double along = vertical ? cx * cos + cy * sin : cy * cos - cx * sin;
                    int k = (int)Math.Floor(along / bin);
                    double c;
                    hist.TryGetValue(k, out c);
                    hist[k] = c + 1;
                }
                double s = 0;
                foreach (double v in hist.Values) s += v * v;
                return s;
            };
            double base0 = score(0, false), ninety = score(0, true);
            double best = 0, bestScore = base0;
            // Coarse scan of 61 angles from -15° to 15° in 0.5° steps; the 15.01 bound allows for
            // floating-point drift so 15 is still included. Strict > keeps the earliest angle on
            // ties, starting from 0.
            for (double deg = -15; deg <= 15.01; deg += 0.5)
            {
                double s = score(deg, false);
                if (s > bestScore) { bestScore = s; best = deg; }
            }
            double bestV = 0, bestVS = ninety;
            for (double deg = -15; deg <= 15.01; deg += 0.5)
            {
                double s = score(deg, true);
                if (s > bestVS) { bestVS = s; bestV = deg; }
            }
            // A sideways page wins when its maximum plainly dominates the upright one.
            if (bestVS > bestScore * 1.25)
            {
                sideways = true;
                bestScore = bestVS;
                best = bestV;
                // Swaps the baseline so the final dominance test compares against the sideways
                // zero-angle score.
                base0 = ninety;
            }
            // refine the angle at 0.1° around the winner
            double refined = best;
            // Tries nine angles from best - 0.4° to best + 0.4°; refined moves only when a score
            // strictly beats the coarse winner.
            for (double deg = best - 0.4; deg <= best + 0.41; deg += 0.1)
            {
                double s = score(deg, sideways);
                if (s > bestScore) { bestScore = s; refined = deg; }
            }
            // No skew worth applying unless the best angle clearly dominates zero skew.
            if (bestScore <= base0 * 1.08) return 0;
            return refined;
        }

        /// <summary>
        /// Keeps running sums so Top and Bot are the mean top and bottom of the members; they
        /// divide by Members.Count, which is never 0 because an accumulator is created only to
        /// receive a blob.
        /// </summary>
        private sealed class LineAcc
        {
            public readonly List<Blob> Members = new List<Blob>();
            private double sumTop, sumBot;
            public double Top { get { return sumTop / Members.Count; } }
            public double Bot { get { return sumBot / Members.Count; } }

            public void Add(Blob b)
            {
                Members.Add(b);
                sumTop += b.Y0;
                sumBot += b.Y1;
            }
        }

        /// <summary>Assigns every substantial blob to a text line by vertical overlap,
        /// splits each line into glyphs and segments. Later calls re-run after widening
        /// the admission; everything is re-derived rather than incrementally patched.</summary>
        public void BuildLines()
        {
            // Lines is cleared and every blob's Line is reset to -1, so a repeated call starts
            // from scratch.
            Lines.Clear();
            if (TextH <= 0) return;
            int pageW = Ink.W;
            foreach (Blob b in Blobs) b.Line = -1;
            List<Blob> cand = new List<Blob>();
            foreach (Blob b in Blobs)
            {
                if (b.Area < 4) continue;
                if (b.Hh > TextH * 5) continue;
                // The width cap is the larger of 30 text heights or 70% of the page width.
                if (b.W > Math.Max(TextH * 30, pageW * 0.7)) continue;
                if (b.W > 14 * b.Hh && b.Hh < TextH * 0.35) continue; // thin rule drawn over text
                if (b.Hh > 8 * b.W && b.Hh > TextH * 2.2) continue; // tombstone
                cand.Add(b);
            }
            List<Blob> order = new List<Blob>();
            foreach (Blob b in cand)
                if (b.Hh >= TextH * 0.45) order.Add(b); // dots and tittles attach after
            // Seeds lines from the top of the page downward, so each blob is compared against
            // lines already started above it.
            order = order.OrderBy(b => b.Y0).ToList();
            List<LineAcc> accs = new List<LineAcc>();
            foreach (Blob b in order)
            {
                LineAcc best = null;
                double bestD = double.MaxValue;
                double cy = (b.Y0 + b.Y1) / 2.0;
                foreach (LineAcc a in accs)
                {
                    double top = a.Top, bot = a.Bot;
                    // Inclusive overlap must reach half of the smaller of blob height and band
                    // height. A blob spanning rows 10 to 29 against a band from 15 to 34 overlaps
                    // 15 rows against a need of 10, so it joins.
                    double ov = Math.Min(b.Y1, bot) - Math.Max(b.Y0, top) + 1;
                    double need = 0.5 * Math.Min(b.Hh, bot - top + 1);
                    if (ov < need) continue;
                    // Among all bands it overlaps, the blob joins the one whose centre is nearest
                    // its own.
                    double d = Math.Abs(cy - (top + bot) / 2.0);
                    if (d < bestD)
                    {
                        bestD = d;
                        best = a;
                    }
                }
                if (best == null)
                {
                    best = new LineAcc();
                    accs.Add(best);
                }
                best.Add(b);
            }
            // Sorting by mean top makes Index run top to bottom and equal each line's position in
            // Lines, which later code relies on through Line and Index.
            accs = accs.OrderBy(a => a.Top).ToList();
            for (int i = 0; i < accs.Count; i++)
            {
                TextLineBox line = new TextLineBox { Index = i, Y0 = (int)accs[i].Top, Y1 = (int)accs[i].Bot };
                List<int> hs = new List<int>();
                foreach (Blob m in accs[i].Members) hs.Add(m.Hh);
                hs.Sort((a, b) => a.CompareTo(b));
                // GlyphH is the median member height and TallH roughly the 90th percentile; with 7
                // members they are indices 3 and 6.
                line.GlyphH = hs[hs.Count / 2];
                line.TallH = hs[Math.Min(hs.Count - 1, (int)(hs.Count * 0.9))];
                foreach (Blob m in accs[i].Members)
                {
                    m.Line = i;
                    line.Blobs.Add(m);
                }
                Lines.Add(line);
            }
            // A dot lying outside its nearest line's band (descender gap) belongs to
            // the adjacent text line when it sits within a glyph of that column.
            foreach (TextLineBox line in Lines)
            {
                // Iterates a copy because dots are removed from line.Blobs inside the loop.
                List<Blob> snapshot = new List<Blob>(line.Blobs);
                foreach (Blob dot in snapshot)
                {
                    double cy = (dot.Y0 + dot.Y1) / 2.0;
                    foreach (TextLineBox other in Lines)
                    {
                        if (ReferenceEquals(other, line)) continue;
                        if (dot.Hh > 0.55 * other.TallH || dot.W > 0.5 * other.TallH) continue; // a dot, not a glyph
                        double otherH = other.Y1 - other.Y0 + 1;
                        // The other line's band is widened by 25% of its height above and 35%
                        // below.
                        if (cy < other.Y0 - 0.25 * otherH || cy > other.Y1 + 0.35 * otherH) continue;
                        bool columnHit = false;
                        foreach (Blob m in other.Blobs)
                            if (m.Hh >= 0.45 * other.TallH &&
                                m.X0 - 0.5 * other.TallH <= dot.X1 && m.X1 + 0.5 * other.TallH >= dot.X0)
                            {
                                columnHit = true;
                                break;
                            }
                        if (!columnHit) continue;
                        line.Blobs.Remove(dot);
                        other.Blobs.Add(dot);
                        dot.Line = other.Index;
                        break;
                    }
                }
            }
            // Remaining medium blobs (broken letter pieces, dot stacks) join the nearest line.
            foreach (Blob b in cand)
            {
                if (b.Line >= 0) continue;
                double cy = (b.Y0 + b.Y1) / 2.0;
                TextLineBox best = null;
                double bestD = double.MaxValue;
                foreach (TextLineBox line in Lines)
                {
                    double lh = line.Y1 - line.Y0 + 1;
                    // Only lines whose band, widened by 70% of its height on each side, contains
                    // the blob's centre are considered.
                    if (cy < line.Y0 - 0.7 * lh || cy > line.Y1 + 0.7 * lh) continue;
                    // Distance is 0 inside the band, otherwise the gap to the nearer edge (centre
                    // 5 above a band starting at 10 gives 5); the small centre term breaks ties
                    // between bands.
                    double d = cy < line.Y0 ? line.Y0 - cy : (cy > line.Y1 ? cy - line.Y1 : 0);
                    d += Math.Abs(cy - (line.Y0 + line.Y1) / 2.0) * 0.01; // among bands, nearest center
                    if (d >= bestD) continue;
                    // Require horizontal overlap with a full-height member of the line.
                    double band = 1.5 * lh;
                    bool colHit = false;
                    foreach (Blob m in line.Blobs)
                        if (m.X0 - band <= b.X1 && m.X1 + band >= b.X0 && m.Hh >= TextH * 0.45)
                        {
                            colHit = true;
                            break;
                        }
                    if (!colHit) continue;
                    bestD = d;
                    best = line;
                }
                // A blob matching no line keeps Line = -1 and stays out of every line's glyphs.
                if (best != null)
                {
                    b.Line = best.Index;
                    best.Blobs.Add(b);
                }
            }
            foreach (TextLineBox line in Lines)
            {
                BuildGlyphs(line);
                BuildSegments(line);
            }
        }

        private static void BuildGlyphs(TextLineBox line)
        {
            List<Blob> parts = line.Blobs.OrderBy(b => b.X0).ToList();
            foreach (Blob b in parts)
            {
                Glyph target = null;
                // Looks back at most four glyphs; a part joins one when their horizontal overlap
                // covers at least half the narrower width, so a dot stacked over its stem merges
                // into one glyph.
                for (int i = line.Glyphs.Count - 1; i >= 0 && i >= line.Glyphs.Count - 4; i--)
                {
                    Glyph g = line.Glyphs[i];
                    if (Math.Min(g.X1, b.X1) - Math.Max(g.X0, b.X0) + 1 >= 0.5 * Math.Min(g.W, b.W))
                    {
                        target = g;
                        break;
                    }
                }
                if (target == null)
                {
                    target = new Glyph { X0 = b.X0, Y0 = b.Y0, X1 = b.X1, Y1 = b.Y1 };
                    line.Glyphs.Add(target);
                }
                else
                {
                    target.X0 = Math.Min(target.X0, b.X0);
                    target.Y0 = Math.Min(target.Y0, b.Y0);
                    target.X1 = Math.Max(target.X1, b.X1);
                    target.Y1 = Math.Max(target.Y1, b.Y1);
                }
                target.Blobs.Add(b);
            }
            // Merging can pull a glyph's X0 left of its neighbour's, so the list is re-sorted.
            line.Glyphs.Sort((a, b) => a.X0.CompareTo(b.X0));
        }

        private static void BuildSegments(TextLineBox line)
        {
            // A new segment starts when the horizontal gap exceeds twice the median glyph height,
            // and never less than 16 pixels; GlyphH 12 gives a gap of 24.
            int gap = 2 * Math.Max(line.GlyphH, 8);
            Segment cur = null;
            int lastX1 = int.MinValue;
            foreach (Glyph g in line.Glyphs)
            {
                if (cur == null || g.X0 - lastX1 > gap)
                {
                    cur = new Segment { Line = line, X0 = g.X0, Y0 = g.Y0, X1 = g.X1, Y1 = g.Y1 };
                    line.Segments.Add(cur);
                    lastX1 = g.X1;
                }
                cur.Glyphs.Add(g);
                cur.X0 = Math.Min(cur.X0, g.X0);
                cur.Y0 = Math.Min(cur.Y0, g.Y0);
                cur.X1 = Math.Max(cur.X1, g.X1);
                cur.Y1 = Math.Max(cur.Y1, g.Y1);
                // lastX1 tracks the rightmost edge seen so far, so a narrow glyph nested under a
                // wide one doesn't shrink the measured gap.
                lastX1 = Math.Max(lastX1, g.X1);
            }
        }
    }

    /// <summary>One scanned number: glyphs, recognized text, per-glyph character mapping.</summary>
    internal sealed class NumberRun
    {
        public Segment Seg;
        public int X0, X1;
        public readonly List<Glyph> Glyphs = new List<Glyph>();
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string Text = "";
        public readonly List<int> CharGlyph = new List<int>();
        public bool Persian;
        public DigitBand Band;
        public bool HasBand;
        public float Confidence;
        public int DigitCount;
    }
}
