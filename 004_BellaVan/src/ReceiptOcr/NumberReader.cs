/*
 * Turns the glyphs of a page layout into read numbers. Read filters glyphs by their shape against
 * their line, matches them in parallel against the glyph bank to mark numeric and strong reads,
 * and flags small marks. It then rebuilds every segment's runs through FindRuns and TryAddRun.
 * TryAddRun trims the run's ends, rejects weak runs, finds a digit band and chooses one script for
 * the whole run. It then re-matches under that script, splits fused glyphs, keeps the best stretch
 * and turns some asterisks into zeros. Glyph.Read is replaced at several stages. Compose fills
 * Text and CharGlyph, and TrimWeakEnds depends on CharGlyph, so Compose must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BellaVan.ReceiptOcr
{
    /// <summary>
    /// Digit / amount reading: matching the trained templates, finding contiguous number runs and
    /// segmenting fused digits.
    /// </summary>
    static class NumberReader
    {
        // A crop further than this from every trained template is not a digit.
        public const float MaxDist = 0.105f;
        // A read no further than this beyond the other class still counts as numeric.
        public const float TieTolerance = 0.006f;
        // Clearly strong: nearer its own class than the other class by at least this much.
        public const float StrongMargin = 0.01f;

        /// <summary>Match every plausible glyph against the bank and settle numeric runs.</summary>
        public static void Read(PageLayout page, GlyphBank bank)
        {
            // Filtering runs serially, and only glyphs that pass the shape tests are
            // feature-extracted and matched.
            List<Glyph> candidates = new List<Glyph>();
            foreach (var line in page.Lines)
                foreach (var g in line.Glyphs)
                {
                    // Rejected glyphs keep a null read, which IsNumeric and the small-mark pass
                    // treat as not numeric.
                    g.Read = null;
                    // A crop far wider than tall, or much taller than the line, is not a digit.
                    if (g.W > 1.7 * Math.Max((double)g.Hh, line.GlyphH * 0.5)) continue;
                    // With GlyphH 20, a glyph 8 tall may be at most 17 wide (1.7 × max(8, 10)),
                    // and any glyph over 44 tall is dropped.
                    if (g.Hh > 2.2 * line.GlyphH) continue;
                    if (g.W * g.Hh < 6) continue;      // below six points nothing is in it
                    candidates.Add(g);
                }
            // Each iteration writes only to the fields of its own glyph: Feature, Aspect and Read.
            Parallel.ForEach(candidates, g =>
            {
                g.Feature = GlyphFeature.Extract(page, g, out g.Aspect);
                var first = bank.Match(g.Feature, g.Aspect, g.Y0, g.Y1);
                // Example: Dist 0.05 and OtherDist 0.046 give Numeric, since 0.05 ≤ 0.052. Strong
                // needs 0.06 ≤ 0.046, so that read is numeric but not strong.
                first.Numeric = first.Dist <= MaxDist && first.Dist <= first.OtherDist + TieTolerance;
                first.Strong = first.Numeric && first.Dist + StrongMargin <= first.OtherDist;
                // A crop close to an 'x' is kept as an asterisk-like mark of the number.
                if (!first.Numeric && (first.OtherCh == 'x' || first.OtherCh == 'X') && first.OtherDist <= MaxDist)
                { first.Numeric = true; first.XStar = true; }
                g.Read = first;
            });

            // Small marks on number lines (commas, periods, asterisks) are numeric too.
            foreach (var line in page.Lines)
                foreach (var g in line.Glyphs)
                {
                    // Only glyphs with a read that are not yet numeric qualify. With TallH 30,
                    // they must be under 18.6 tall and under 24 wide, and their distance may reach
                    // 1.3 × MaxDist (about 0.137).
                    if (g.Read != null && !g.Read.Numeric && g.Hh < 0.62 * line.TallH && g.W < 0.8 * line.TallH && g.Read.Dist <= MaxDist * 1.3f)
                    {
                        g.Read.Numeric = true;
                        g.Read.Small = true;
                    }
                }

            // Runs are cleared before being found again, so a repeated Read replaces earlier runs
            // rather than adding to them.
            foreach (var line in page.Lines)
                foreach (var seg in line.Segments)
                {
                    seg.Runs.Clear();
                    FindRuns(page, bank, seg);
                }
        }

        /// <summary>
        /// The range is inclusive at both ends. Every glyph in it must have a non-null read, which
        /// holds inside runs because FindRuns gathers only numeric glyphs.
        /// </summary>
        private static bool HasStrong(List<Glyph> gs, int from, int to)
        {
            for (int i = from; i <= to; i++)
                if (gs[i].Read.Strong) return true;
            return false;
        }

        private static bool IsNumeric(Glyph g)
        {
            return g.Read != null && g.Read.Numeric;
        }

        /// <summary>Collect contiguous numeric glyphs of a segment into candidate runs.</summary>
        private static void FindRuns(PageLayout page, GlyphBank bank, Segment seg)
        {
            // Each numeric glyph starts a run that extends while the next glyph is numeric and
            // close enough. The scan then resumes after the run, so a glyph falls in at most one
            // run.
            List<Glyph> gs = seg.Glyphs;
            int i = 0;
            while (i < gs.Count)
            {
                if (!IsNumeric(gs[i])) { i++; continue; }
                int end = i;
                int tallest = gs[i].Hh;
                // The allowed gap is 1.2 × max(tallest digit so far, 0.6 × GlyphH). For example, a
                // tallest digit of 20 and GlyphH 30 allow a gap of 24.
                while (end + 1 < gs.Count && IsNumeric(gs[end + 1])
                    && gs[end + 1].X0 - gs[end].X1 <= 1.2 * Math.Max((double)tallest, seg.Line.GlyphH * 0.6))
                {
                    end++;
                    // Only digit reads raise the height, so a tall non-digit mark does not widen
                    // the allowed gap.
                    if (gs[end].Read.IsDigit && gs[end].Hh > tallest) tallest = gs[end].Hh;
                }
                TryAddRun(page, bank, seg, i, end);
                i = end + 1;
            }
        }

        private static void TryAddRun(PageLayout page, GlyphBank bank, Segment seg, int from, int to)
        {
            List<Glyph> gs = seg.Glyphs;
            // Glyphs closer than this count as touching within one cluster; with TallH 25 the
            // limit is 6.
            double gapLimit = 0.24 * seg.Line.TallH;

            // Small marks standing apart at either end do not belong to the run.
            while (from < to && gs[from].Read.Small && gs[from + 1].X0 - gs[from].X1 > gapLimit) from++;
            while (to > from && gs[to].Read.Small && gs[to].X0 - gs[to - 1].X1 > gapLimit) to--;

            // A leading cluster glued to a preceding word, with no strong read in it, is part of that word.
            bool changed = true;
            while (changed && from < to)
            {
                changed = false;
                int end = from;
                while (end < to && gs[end + 1].X0 - gs[end].X1 <= gapLimit) end++;
                // The end < to condition keeps at least one cluster in the run.
                if (end < to && from > 0 && !IsNumeric(gs[from - 1]) && gs[from].X0 - gs[from - 1].X1 <= gapLimit && !HasStrong(gs, from, end))
                {
                    from = end + 1;
                    changed = true;
                }
            }
            // The same for a trailing cluster glued to a following word.
            changed = true;
            while (changed && from < to)
            {
                changed = false;
                int start = to;
                while (start > from && gs[start].X0 - gs[start - 1].X1 <= gapLimit) start--;
                // The start > from condition keeps at least one cluster in the run.
                if (start > from && to + 1 < gs.Count && !IsNumeric(gs[to + 1]) && gs[to + 1].X0 - gs[to].X1 <= gapLimit && !HasStrong(gs, start, to))
                {
                    to = start - 1;
                    changed = true;
                }
            }

            int digits = 0;
            int count = to - from + 1;
            int tallest = 0;
            for (int i = from; i <= to; i++)
            {
                if (gs[i].Read.IsDigit)
                {
                    digits++;
                    if (gs[i].Hh > tallest) tallest = gs[i].Hh;
                }
            }
            int tall = 0, tallStrong = 0;
            for (int i = from; i <= to; i++)
            {
                // Glyphs at least 60% of the tallest digit's height count as tall; the rest are
                // small.
                if (gs[i].Hh >= 0.6 * tallest)
                {
                    tall++;
                    if (gs[i].Read.Strong) tallStrong++;
                }
            }
            int small = count - tall;
            bool punctuated = count >= 5 && small >= 2 && tall >= 1;
            // By precedence, a run is rejected when it has no digits, or when fewer than half its
            // tall glyphs are strong (or none is) and it is not punctuated. Example: 4 tall with 1
            // strong gives 2 < 4, so it is rejected unless it has at least 5 glyphs, 2 of them
            // small.
            if (digits == 0 || (tallStrong * 2 < tall || tallStrong == 0) && !punctuated) return;

            for (int i = from; i <= to; i++)
            {
                // Low periods and asterisks count toward the run's length. For example, "5.0"
                // reaches 3 and skips the short-run checks below.
                if (!gs[i].Read.IsDigit && (gs[i].Read.Value == '.' || gs[i].Read.Value == '*') && gs[i].Hh < 0.75 * tallest)
                    digits++;
            }
            if (digits <= 2)
            {
                // A short run crowded by a word on either side is part of that word.
                double crowd = 0.28 * Math.Max((double)tallest, seg.Line.GlyphH * 0.6);
                // With tallest 20 and GlyphH 30, the crowd limit is 0.28 × 20 = 5.6.
                if (from > 0 && !IsNumeric(gs[from - 1]) && gs[from].X0 - gs[from - 1].X1 < crowd) return;
                if (to + 1 < gs.Count && !IsNumeric(gs[to + 1]) && gs[to + 1].X0 - gs[to].X1 < crowd) return;
                // By precedence, a short run needs at least one strong tall glyph, and a single
                // glyph that is tall must itself be strong.
                if (tallStrong == 0 || count == 1 && tallStrong < tall) return;
            }

            var run = new NumberRun { Seg = seg, X0 = gs[from].X0, X1 = gs[to].X1 };
            for (int i = from; i <= to; i++) run.Glyphs.Add(gs[i]);

            // When strong digits exist, the tallest of them replaces the earlier tallest as the
            // reference height for the band and for the zero test further down.
            int strongH = 0;
            foreach (var g in run.Glyphs)
                if (g.Read.IsDigit && g.Read.Strong && g.Hh > strongH) strongH = g.Hh;
            bool hasStrong = strongH > 0;
            if (hasStrong) tallest = strongH;

            // The band starts inverted, so the first digit inside it sets both edges. Only digits
            // 80–115% of the reference height widen it.
            DigitBand band = new DigitBand { Top = float.MaxValue, Bottom = float.MinValue };
            bool anyInBand = false;
            foreach (var g in run.Glyphs)
            {
                if (!g.Read.IsDigit) continue;
                if (hasStrong && !g.Read.Strong) continue;
                if (g.Hh >= 0.8 * tallest && g.Hh <= 1.15 * tallest)
                {
                    band.Top = Math.Min(band.Top, (float)g.Y0);
                    band.Bottom = Math.Max(band.Bottom, (float)g.Y1);
                    anyInBand = true;
                }
            }
            run.Band = band;
            // A band counts only when some digit set it and its height is at least 6.
            run.HasBand = anyInBand && band.Height >= 6f;
            if (run.HasBand)
            {
                // Weak glyphs sticking out of the digit band at the ends are dropped.
                float slack = 0.16f * band.Height;
                // Example: a band height of 20 gives a slack of 3.2. Weak glyphs taller than 10
                // whose edge leaves the band by more than that are peeled off the ends, and one
                // glyph always stays.
                Func<Glyph, bool> offBand = g => !g.Read.Strong && g.Hh > 0.5f * band.Height
                    && (g.Y1 > band.Bottom + slack || g.Y0 < band.Top - slack);
                while (run.Glyphs.Count > 1 && offBand(run.Glyphs[0])) run.Glyphs.RemoveAt(0);
                while (run.Glyphs.Count > 1 && offBand(run.Glyphs[run.Glyphs.Count - 1])) run.Glyphs.RemoveAt(run.Glyphs.Count - 1);
            }
            // The nullable form lets Match run without a band when none was found.
            DigitBand? bandArg = run.HasBand ? band : (DigitBand?)null;

            // Decide the digit script of the whole run.
            double persian = 0, latin = 0;
            for (int i = 0; i < run.Glyphs.Count; i++)
            {
                Glyph g = run.Glyphs[i];
                // This pass uses script 0 to get distances for both scripts. Each distance is
                // capped at 0.3, so one bad glyph cannot decide the script, and only glyphs read
                // as digits in either pass count.
                GlyphRead any = bank.Match(g.Feature, g.Aspect, g.Y0, g.Y1, bandArg, 0);
                if (any.IsDigit || g.Read.IsDigit)
                {
                    persian += Math.Min(any.PersianDist, 0.3f);
                    latin += Math.Min(any.LatinDist, 0.3f);
                }
            }
            // A tie goes to Persian, which maps to script 1; Latin is script 2.
            run.Persian = persian <= latin;
            byte script = run.Persian ? (byte)1 : (byte)2;
            float minConfidence = 1f;

            GlyphRead[] reads = new GlyphRead[run.Glyphs.Count];
            for (int i = 0; i < run.Glyphs.Count; i++)
            {
                Glyph g = run.Glyphs[i];
                // Every glyph is re-read under the chosen script and band. The Strong flag is
                // carried over from the first pass, and an x-like mark is forced back to '*'.
                GlyphRead r = bank.Match(g.Feature, g.Aspect, g.Y0, g.Y1, bandArg, script);
                r.Numeric = true;
                r.Strong = g.Read.Strong;
                if (g.Read.XStar)
                {
                    r.Value = '*';
                    r.IsDigit = false;
                    r.XStar = true;
                }
                // The margin score saturates at 0.03, and the distance score falls from 1 at 0.03
                // to 0 at 0.13. Example: Dist 0.08 and AltDist 0.095 give 0.5 × 0.5 = 0.25.
                float margin = Math.Max(0f, r.AltDist - r.Dist);
                float marginScore = Math.Min(1f, margin / 0.03f);
                float distScore = Math.Max(0f, Math.Min(1f, 1f - (r.Dist - 0.03f) / 0.1f));
                r.Confidence = marginScore * distScore;
                reads[i] = r;
            }

            // SplitMerged may replace both reads and run.Glyphs, and it keeps them index-aligned.
            if (run.HasBand && reads.Length >= 2)
                SplitMerged(page, bank, run, ref reads, band, script);

            if (run.HasBand)
            {
                // Keep the best stretch of reads that are not far off the run's typical distance.
                List<float> dists = reads.Select(x => x.Dist).OrderBy(x => x).ToList();
                // For an even count this takes the upper median. The cut is 0.07 for a median of
                // 0.02, and 0.12 for a median of 0.04.
                float median = dists[dists.Count / 2];
                float cut = Math.Max(0.07f, 2.5f * median + 0.02f);
                int bestFrom = 0, bestTo = -1, bestScore = -1, start = 0;
                // The loop runs one step past the end so the last stretch is scored. Strong reads
                // score 3 and others 1, and x-like marks never break a stretch. The strict > keeps
                // the earlier stretch on a tie.
                for (int i = 0; i <= reads.Length; i++)
                {
                    bool bad = i < reads.Length && !reads[i].XStar && reads[i].Dist > cut;
                    if (i >= reads.Length || bad)
                    {
                        int score = 0;
                        for (int k = start; k < i; k++) score += reads[k].Strong ? 3 : 1;
                        if (i > start && score > bestScore)
                        {
                            bestScore = score;
                            bestFrom = start;
                            bestTo = i - 1;
                        }
                        start = i + 1;
                    }
                }
                // When every read is bad, no stretch exists and no run is added.
                if (bestTo < 0) return;
                if (bestFrom > 0 || bestTo < reads.Length - 1)
                {
                    // The kept range is copied before Clear so glyphs and reads stay aligned.
                    List<Glyph> kept = run.Glyphs.GetRange(bestFrom, bestTo - bestFrom + 1);
                    reads = reads.Skip(bestFrom).Take(bestTo - bestFrom + 1).ToArray();
                    run.Glyphs.Clear();
                    run.Glyphs.AddRange(kept);
                }
            }

            for (int i = 0; i < run.Glyphs.Count; i++)
            {
                GlyphRead r = reads[i];
                // The final reads replace the glyphs' first-pass reads. Only digits count toward
                // DigitCount and the lowest confidence.
                run.Glyphs[i].Read = r;
                if (r.IsDigit)
                {
                    run.DigitCount++;
                    if (r.Confidence < minConfidence) minConfidence = r.Confidence;
                }
            }

            // A lone short asterisk inside a number is a zero.
            for (int i = 0; i < run.Glyphs.Count; i++)
            {
                GlyphRead r = run.Glyphs[i].Read;
                if (r.Value != '*') continue;
                bool starBefore = i > 0 && run.Glyphs[i - 1].Read.Value == '*';
                bool starAfter = i + 1 < run.Glyphs.Count && run.Glyphs[i + 1].Read.Value == '*';
                // An asterisk next to another asterisk, or one at least 75% of the reference
                // height, stays an asterisk.
                if (!starBefore && !starAfter && run.Glyphs[i].Hh < 0.75 * tallest)
                {
                    r.Value = '0';
                    r.IsDigit = true;
                    r.Confidence = Math.Min(r.Confidence, 0.5f);
                    run.DigitCount++;
                    if (r.Confidence < minConfidence) minConfidence = r.Confidence;
                }
            }

            // Leading and trailing punctuation other than asterisks is stripped; DigitCount is
            // unaffected, since these are not digits.
            while (run.Glyphs.Count > 0 && !run.Glyphs[0].Read.IsDigit && run.Glyphs[0].Read.Value != '*')
                run.Glyphs.RemoveAt(0);
            while (run.Glyphs.Count > 0 && !run.Glyphs[run.Glyphs.Count - 1].Read.IsDigit && run.Glyphs[run.Glyphs.Count - 1].Read.Value != '*')
                run.Glyphs.RemoveAt(run.Glyphs.Count - 1);
            if (run.DigitCount == 0 || run.Glyphs.Count == 0) return;

            run.X0 = run.Glyphs[0].X0;
            run.X1 = run.Glyphs[run.Glyphs.Count - 1].X1;
            // Compose must run before TrimWeakEnds, which reads the CharGlyph map it builds.
            Compose(run);
            if (TrimWeakEnds(run))
            {
                if (run.Glyphs.Count == 0 || !run.Glyphs.Any(g => g.Read.IsDigit)) return;
                // After trimming, the digit count, lowest confidence and extent are recomputed
                // from the remaining glyphs, and the text is composed again.
                run.DigitCount = run.Glyphs.Count(g => g.Read.IsDigit);
                minConfidence = run.Glyphs.Where(g => g.Read.IsDigit).Select(g => g.Read.Confidence).DefaultIfEmpty(1f).Min();
                run.X0 = run.Glyphs[0].X0;
                run.X1 = run.Glyphs[run.Glyphs.Count - 1].X1;
                Compose(run);
            }
            // In a grouped amount every asterisk stands for a zero.
            if (run.Text.IndexOf('*') >= 0 && IsGroupedNumber(run.Text))
            {
                foreach (var g in run.Glyphs)
                {
                    if (g.Read.Value != '*') continue;
                    g.Read.Value = '0';
                    g.Read.IsDigit = true;
                    g.Read.Confidence = Math.Min(g.Read.Confidence, 0.6f);
                    run.DigitCount++;
                    if (g.Read.Confidence < minConfidence) minConfidence = g.Read.Confidence;
                }
                Compose(run);
            }
            run.Confidence = minConfidence;
            seg.Runs.Add(run);
        }

        /// <summary>Drop an end group whose every glyph reads far worse than the run's median.</summary>
        private static bool TrimWeakEnds(NumberRun run)
        {
            // CharGlyph holds -1 for each inserted space, so the groups are the space-separated
            // words of the text. Empty groups are removed.
            var groups = new List<List<int>> { new List<int>() };
            foreach (int index in run.CharGlyph)
            {
                if (index < 0) groups.Add(new List<int>());
                else groups[groups.Count - 1].Add(index);
            }
            groups.RemoveAll(x => x.Count == 0);
            // With fewer than two groups nothing is dropped. This means a run made of a single
            // group is never emptied here.
            if (groups.Count < 2) return false;

            List<float> dists = run.Glyphs.Select(g => g.Read.Dist).OrderBy(d => d).ToList();
            // Example: a median of 0.01 gives a limit of 0.04, and a median of 0.03 gives 0.09.
            float limit = Math.Max(0.04f, 3f * dists[dists.Count / 2]);
            var drop = new HashSet<int>();
            // Only the first and last groups are tested. When there are exactly two groups both
            // may be dropped, and the caller then returns without adding a run.
            foreach (var group in new[] { groups[0], groups[groups.Count - 1] })
            {
                if (group.All(k => run.Glyphs[k].Read.Dist > limit))
                    foreach (int k in group) drop.Add(k);
            }
            if (drop.Count == 0) return false;

            var keep = new List<Glyph>();
            for (int i = 0; i < run.Glyphs.Count; i++)
                if (!drop.Contains(i)) keep.Add(run.Glyphs[i]);
            run.Glyphs.Clear();
            run.Glyphs.AddRange(keep);
            return true;
        }

        /// <summary>True for a number grouped in thousands by commas, periods or spaces.</summary>
        public static bool IsGroupedNumber(string text)
        {
            string t = (text ?? "").Trim();
            // A comma or period must appear after the first character. Groups are exactly three
            // digits or asterisks, joined by a comma or period with optional spaces, or by
            // whitespace alone. "1,250" and "1,250 000" match; "1 250" and "12.5" do not. In .NET,
            // \d matches any Unicode decimal digit.
            return t.IndexOfAny(new[] { ',', '.' }) > 0 && Regex.IsMatch(t, "^\\d[\\d*]{0,2}((\\s*[,.]\\s*|\\s+)[\\d*]{3})+$");
        }

        /// <summary>The amount with its grouping normalised to commas.</summary>
        public static string AmountForm(string text)
        {
            string t = (text ?? "").Trim();
            if (IsGroupedNumber(t))
                return Regex.Replace(t, "\\s*[,.]\\s*|\\s+", ",");
            return t.Replace(" ", "");
        }

        /// <summary>Split glyphs too wide for one digit into two better-matching parts.</summary>
        private static void SplitMerged(PageLayout page, GlyphBank bank, NumberRun run, ref GlyphRead[] reads, DigitBand band, byte script)
        {
            List<float> dists = reads.Select(x => x.Dist).OrderBy(x => x).ToList();
            float median = dists[dists.Count / 2];
            var widths = new List<int>();
            for (int i = 0; i < reads.Length; i++)
            {
                // The typical width is the median width of well-read digits other than '0' and
                // '1'. With fewer than two such digits, 0.62 of the band height is used instead.
                if (reads[i].IsDigit && reads[i].Value != '0' && reads[i].Value != '1' && reads[i].Dist <= Math.Max(0.03f, 2f * median))
                    widths.Add(run.Glyphs[i].W);
            }
            widths.Sort();
            double typicalW = widths.Count >= 2 ? widths[widths.Count / 2] : 0.62 * band.Height;

            var glyphs = new List<Glyph>();
            var newReads = new List<GlyphRead>();
            bool split = false;
            for (int i = 0; i < reads.Length; i++)
            {
                Glyph g = run.Glyphs[i];
                GlyphRead r = reads[i];
                Glyph left, right;
                GlyphRead rl, rr;
                // A glyph is split only when it reads poorly, is at least 1.4 × the typical width
                // and 60% of the band height, and both halves read as digit or split punctuation,
                // at least one as a digit. The worse half must also be under 60% of the original
                // distance and at most 0.0525. Example: an original 0.09 with halves 0.04 and 0.05
                // splits, since 0.05 < 0.054.
                if (r.Dist > Math.Max(0.035f, 2.5f * median) && g.W >= 1.4 * typicalW && g.Hh >= 0.6 * band.Height
                    && TrySplit(page, bank, g, band, script, out left, out right, out rl, out rr)
                    && (rl.IsDigit || SplitPunct(rl)) && (rr.IsDigit || SplitPunct(rr)) && (rl.IsDigit || rr.IsDigit)
                    && Math.Max(rl.Dist, rr.Dist) < 0.6f * r.Dist && Math.Max(rl.Dist, rr.Dist) <= 0.0525f)
                {
                    foreach (var part in new[] { rl, rr })
                    {
                        part.Numeric = true;
                        float margin = Math.Max(0f, part.AltDist - part.Dist);
                        // This is the same confidence formula as the run's other reads, capped at
                        // 0.7 for split halves.
                        part.Confidence = Math.Min(0.7f, Math.Min(1f, margin / 0.03f) * Math.Max(0f, Math.Min(1f, 1f - (part.Dist - 0.03f) / 0.1f)));
                    }
                    glyphs.Add(left);
                    glyphs.Add(right);
                    newReads.Add(rl);
                    newReads.Add(rr);
                    split = true;
                    continue;
                }
                glyphs.Add(g);
                newReads.Add(r);
            }
            // When nothing was split, the run and its reads stay as they were.
            if (!split) return;
            run.Glyphs.Clear();
            run.Glyphs.AddRange(glyphs);
            reads = newReads.ToArray();
        }

        private static bool SplitPunct(GlyphRead r)
        {
            return r.Value == '/' || r.Value == ',' || r.Value == '.' || r.Value == '-' || r.Value == ':';
        }

        /// <summary>Try the faintest columns of a glyph as the cut between two digits.</summary>
        private static bool TrySplit(PageLayout page, GlyphBank bank, Glyph g, DigitBand band, byte script,
            out Glyph left, out Glyph right, out GlyphRead rl, out GlyphRead rr)
        {
            left = right = null;
            rl = rr = null;
            int W = page.Ink.W;
            byte[] ink = page.Ink.Px;
            int[] labels = page.Labels;
            var mine = new HashSet<int>(g.Blobs.Select(b => b.Id));
            // This reads ink only where a pixel is unlabelled or belongs to one of the glyph's own
            // blobs, so a neighbour's ink does not affect the column sums.
            Func<int, int, int> at = (x, y) =>
            {
                int p = y * W + x;
                int label = labels[p];
                if (label == 0 || mine.Contains(label)) return ink[p];
                return 0;
            };

            // Cuts stay within 20–80% of the width and at least 3 columns from each edge. Example:
            // X0 100 and W 30 give lo = max(103, 106) = 106.
            int lo = Math.Max(g.X0 + 3, g.X0 + g.W * 20 / 100);
            int hi = Math.Min(g.X1 - 3, g.X0 + g.W * 80 / 100);
            if (hi <= lo) return false;

            long[] sums = new long[hi - lo + 1];
            for (int x = lo; x <= hi; x++)
                for (int y = g.Y0; y <= g.Y1; y++)
                    sums[x - lo] += at(x, y);

            var minima = new List<int>();
            for (int i = 0; i < sums.Length; i++)
            {
                // A plateau yields several minima, and an end column counts when its single
                // neighbour is not lower.
                if ((i == 0 || sums[i] <= sums[i - 1]) && (i == sums.Length - 1 || sums[i] <= sums[i + 1]))
                    minima.Add(i);
            }

            float best = float.MaxValue;
            // The four faintest minima are tried. The cut column belongs to neither part, and the
            // cut kept is the one whose worse half reads nearest.
            foreach (int i in minima.OrderBy(k => sums[k]).Take(4))
            {
                int cut = lo + i;
                Glyph l = Part(g, g.X0, cut - 1, at);
                Glyph r = Part(g, cut + 1, g.X1, at);
                if (l == null || r == null) continue;
                l.Feature = GlyphFeature.Extract(page, l, out l.Aspect);
                r.Feature = GlyphFeature.Extract(page, r, out r.Aspect);
                GlyphRead readL = bank.Match(l.Feature, l.Aspect, l.Y0, l.Y1, band, script);
                GlyphRead readR = bank.Match(r.Feature, r.Aspect, r.Y0, r.Y1, band, script);
                float worst = Math.Max(readL.Dist, readR.Dist);
                if (worst < best)
                {
                    best = worst;
                    left = l;
                    right = r;
                    rl = readL;
                    rr = readR;
                }
            }
            // This is false when no tried cut left two usable parts.
            return left != null;
        }

        /// <summary>The ink box of a glyph between two columns, or null when too little is left.</summary>
        private static Glyph Part(Glyph g, int x0, int x1, Func<int, int, int> at)
        {
            int peak = 1;
            foreach (var b in g.Blobs)
                if (b.Peak > peak) peak = b.Peak;
            // Ink counts at a quarter of the strongest blob's peak or above, with a minimum of 1.
            int threshold = Math.Max(1, peak / 4);
            int top = -1, bottom = -1, left = -1, right = -1;
            for (int y = g.Y0; y <= g.Y1; y++)
            {
                for (int x = x0; x <= x1; x++)
                {
                    if (at(x, y) < threshold) continue;
                    if (top < 0) top = y;
                    bottom = y;
                    if (left < 0 || x < left) left = x;
                    if (x > right) right = x;
                }
            }
            // Null when no ink passes, when the box is under two columns wide or under four rows
            // tall.
            if (top < 0 || right - left < 1 || bottom - top < 3) return null;
            var part = new Glyph { X0 = left, X1 = right, Y0 = top, Y1 = bottom };
            // The part keeps all of the parent's blobs.
            part.Blobs.AddRange(g.Blobs);
            return part;
        }

        /// <summary>Compose the run's text, with spaces where the gaps between glyphs are wide.</summary>
        public static void Compose(NumberRun run)
        {
            List<Glyph> gs = run.Glyphs;
            // At least one glyph is required here, because Max has nothing to work on in an empty
            // list.
            double height = run.HasBand ? run.Band.Height : gs.Max(g => g.Hh);
            var pitches = new List<double>();
            for (int i = 1; i < gs.Count; i++)
            {
                if (gs[i].Read.IsDigit && gs[i - 1].Read.IsDigit)
                    pitches.Add((gs[i].X0 + gs[i].X1) / 2d - (gs[i - 1].X0 + gs[i - 1].X1) / 2d);
            }
            pitches.Sort();
            // The pitch is the median centre spacing of adjacent digit pairs, and it is used only
            // when there are at least three such pairs.
            double pitch = pitches.Count >= 3 ? pitches[pitches.Count / 2] : 0d;

            var sb = new StringBuilder();
            run.CharGlyph.Clear();
            for (int i = 0; i < gs.Count; i++)
            {
                if (i > 0)
                {
                    double gap = gs[i].X0 - gs[i - 1].X1 - 1;
                    // Example with height 20: a gap of 13 is a space. With pitch 12, centres 18
                    // apart and a gap of 5 also give a space, since 18 > 17.4 and 5 > 4.4.
                    bool space = gap > 0.62 * height;
                    if (!space && pitch > 0d && gs[i].Read.IsDigit && gs[i - 1].Read.IsDigit)
                        space = (gs[i].X0 + gs[i].X1) / 2d - (gs[i - 1].X0 + gs[i - 1].X1) / 2d > 1.45 * pitch && gap > 0.22 * height;
                    if (space)
                    {
                        sb.Append(' ');
                        // CharGlyph stays parallel to Text, holding each character's glyph index,
                        // or -1 for an inserted space.
                        run.CharGlyph.Add(-1);
                    }
                }
                sb.Append(gs[i].Read.Value);
                run.CharGlyph.Add(i);
            }
            run.Text = sb.ToString();
        }
    }
}
