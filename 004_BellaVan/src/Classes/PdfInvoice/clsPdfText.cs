using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;

namespace BellaVan.Classes.PdfInvoice
{
    /// <summary>
    /// Word level PDF text with coordinates.
    ///
    /// The whole file is judged once to be in visual or logical order. In a
    /// visual file every word is reversed and each run of digits and Latin
    /// letters is then put back into its own order; otherwise the words are
    /// only normalized.
    /// </summary>
    internal static class clsPdfText
    {
        /// <summary>
        /// Returns words in line order, top to bottom and right to left within a line, not in the
        /// order the PDF stores them, because Glue rebuilds the list from lines. pages is set while
        /// the document is open.
        /// </summary>
        public static List<PdfWord> ReadWords(string path, out int pages)
        {
            List<PdfWord> result = new List<PdfWord>();

            using (PdfDocument doc = PdfDocument.Open(path))
            {
                pages = doc.NumberOfPages;
                foreach (UglyToad.PdfPig.Content.Page page in doc.GetPages())
                {
                    foreach (UglyToad.PdfPig.Content.Word w in page.GetWords())
                    {
                        string t = w.Text ?? "";
                        // Blank words are dropped here, so every later Text is non-empty, which
                        // EndsStandalone relies on.
                        if (t.Trim().Length == 0) continue;
                        result.Add(new PdfWord
                        {
                            Page = page.Number,
                            Left = w.BoundingBox.Left,
                            Right = w.BoundingBox.Right,
                            Bottom = w.BoundingBox.Bottom,
                            Top = w.BoundingBox.Top,
                            Text = t.Trim()
                        });
                    }
                }
            }

            // The order is decided once for the whole file.
            bool visual = IsVisualOrder(result.Select(w => w.Text));
            // Conversion runs before Glue so that EndsStandalone sees the real end of each word
            // and merged pieces are joined in logical order.
            foreach (PdfWord w in result)
                w.Text = visual ? Logical(w.Text) : Normalize(w.Text);

            return Glue(result);
        }

        public static bool HasText(List<PdfWord> words)
        {
            // A null list, or fewer than five words, counts as no text.
            return words != null && words.Count >= 5;
        }

        /// <summary>
        /// Counts the Arabic script words that are known invoice keywords as
        /// they stand and those that become keywords once reversed. The larger
        /// count wins; on a tie the file is taken as visual when it uses
        /// Arabic presentation forms.
        /// </summary>
        public static bool IsVisualOrder(IEnumerable<string> words)
        {
            int logical = 0, visual = 0;
            bool presForms = false;
            foreach (string raw in words)
            {
                // Only Arabic script words vote. A file with none of them is judged logical, since
                // both counts stay zero and presForms stays false.
                if (!HasArabicLetter(raw)) continue;

                // These are the Unicode Arabic Presentation Forms-A and -B blocks.
                if (raw.Any(c => (c >= 0xFB50 && c <= 0xFDFF) || (c >= 0xFE70 && c <= 0xFEFF)))
                    presForms = true;

                // One word can count on both sides. For example, "هرامش:" matches only once
                // reversed, since Key drops the colon of ":شماره", so it adds to visual.
                if (Keys.Contains(Key(Normalize(raw)))) logical++;
                if (Keys.Contains(Key(Logical(raw)))) visual++;
            }

            if (visual != logical) return visual > logical;
            return presForms;
        }

        /// <summary>
        /// Turns a visual string into logical order: the whole string is
        /// reversed, then each run of digits and Latin letters (with the
        /// joiners between them) is reversed back so it keeps its own order.
        /// </summary>
        public static string Logical(string visual)
        {
            char[] chars = (visual ?? "").ToCharArray();
            // For example, "12.5" reverses to "5.21", and the run "5.21" is reversed back to
            // "12.5".
            Array.Reverse(chars);
            string s = new string(chars);

            StringBuilder sb = new StringBuilder(s.Length);
            int i = 0;
            while (i < s.Length)
            {
                if (!IsLtrCore(s[i]))
                {
                    sb.Append(s[i]);
                    i++;
                    continue;
                }

                int j = i, last = i;
                // A joiner joins the run only when a core character follows it directly. So a
                // trailing '.' or '%' stays outside the run, and two joiners in a row end it.
                while (j < s.Length && (IsLtrCore(s[j]) ||
                       (IsLtrJoiner(s[j]) && j + 1 < s.Length && HasLtrCoreAhead(s, j + 1))))
                {
                    if (IsLtrCore(s[j])) last = j;
                    j++;
                }

                // last is the final core character, so the reversed run never ends on a joiner.
                char[] run = s.Substring(i, last - i + 1).ToCharArray();
                Array.Reverse(run);
                sb.Append(run);
                i = last + 1;
            }
            return Normalize(sb.ToString());
        }

        static bool HasLtrCoreAhead(string s, int from)
        {
            return from < s.Length && IsLtrCore(s[from]);
        }

        static bool IsLtrCore(char c)
        {
            // Core characters are ASCII, Persian and Arabic-Indic digits, plus ASCII letters only.
            if ((c >= '0' && c <= '9') || (c >= 0x06F0 && c <= 0x06F9) ||
                (c >= 0x0660 && c <= 0x0669)) return true;
            if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z')) return true;
            return false;
        }

        /// <summary>
        /// Characters that stay inside a run of digits or Latin letters when
        /// another such character follows them.
        /// </summary>
        static bool IsLtrJoiner(char c)
        {
            return c == '.' || c == ',' || c == '/' || c == ':' ||
                   c == '-' || c == '_' || c == '%' ||
                   c == '\u066B' || c == '\u066C' || c == '\u066A';
        }

        /// <summary>
        /// NFKC normalization folds Arabic presentation forms to plain
        /// letters; diacritics and tatweel are dropped and Arabic yeh and
        /// kaf become their Persian forms, so the same label always yields
        /// the same key.
        /// </summary>
        public static string Normalize(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            // NFKC throws ArgumentException on malformed text such as a lone surrogate. The string
            // then goes on unnormalized.
            try { s = s.Normalize(NormalizationForm.FormKC); }
            catch (ArgumentException) { }

            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\u0640': // tatweel
                    case '\u064B': case '\u064C': case '\u064D': case '\u064E':
                    case '\u064F': case '\u0650': case '\u0651': case '\u0652':
                        continue;            // diacritics
                    case '\u0649': // ى
                    case '\u064A': // ي
                        sb.Append('\u06CC'); break; // ی
                    case '\u0643': // ك
                        sb.Append('\u06A9'); break; // ک
                    default:
                        sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// A comparison key: the normalized text with every space and
        /// punctuation mark dropped, so labels can be found regardless of
        /// formatting.
        /// </summary>
        public static string Key(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in Normalize(s))
            {
                // Persian and Arabic-Indic digits count as digits and are kept as they are, not
                // folded to ASCII. A null or empty input gives an empty key.
                if (char.IsLetterOrDigit(c)) sb.Append(c);
            }
            return sb.ToString();
        }

        public static bool HasArabicLetter(string s)
        {
            // Every character of U+0600 to U+06FF counts except the two digit sets, so Arabic
            // punctuation such as '،' counts too.
            return s != null && s.Any(c =>
                (c >= 0x0600 && c <= 0x06FF && !(c >= 0x06F0 && c <= 0x06F9) && !(c >= 0x0660 && c <= 0x0669)) ||
                (c >= 0xFB50 && c <= 0xFEFF));
        }

        public static bool HasLatinLetter(string s)
        {
            return s != null && s.Any(c => (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'));
        }

        /// <summary>
        /// Folds Persian and Arabic-Indic digits to ASCII so the same number
        /// can be compared and parsed regardless of the layout the PDF used.
        /// </summary>
        public static string LatinDigits(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                // For example, "۱۲۳" becomes "123". The Arabic thousands and decimal separators
                // become ',' and '.'.
                if (c >= '\u06F0' && c <= '\u06F9') sb.Append((char)('0' + (c - '\u06F0')));
                else if (c >= '\u0660' && c <= '\u0669') sb.Append((char)('0' + (c - '\u0660')));
                else if (c == '\u066C') sb.Append(',');
                else if (c == '\u066B') sb.Append('.');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Merges words that belong to the same printed word into one token.
        /// </summary>
        static List<PdfWord> Glue(List<PdfWord> words)
        {
            List<PdfWord> result = new List<PdfWord>();

            // Pages keep the order in which they first appear, and the lines of a page come top to
            // bottom.
            foreach (var page in words.GroupBy(w => w.Page))
            {
                foreach (PdfLine line in Lines(page.ToList(), false))
                {
                    // cur is the token on the right. Each next word lies to its left, so its text
                    // is appended after cur's, which is logical order for Persian.
                    PdfWord cur = null;
                    foreach (PdfWord w in line.Words)
                    {
                        // For example, with line height 10, two words merge when the gap is under
                        // 1.2 and any overlap is under 3. Both must hold Arabic letters, and cur
                        // must not end in punctuation such as ':' or '،'.
                        if (cur != null &&
                            cur.Left - w.Right < line.Height * 0.12 &&
                            cur.Left - w.Right > -line.Height * 0.3 &&
                            HasArabicLetter(cur.Text) && HasArabicLetter(w.Text) &&
                            !EndsStandalone(cur.Text))
                        {
                            cur.Text += w.Text;
                            // Right keeps cur's value, the rightmost edge, while the box grows
                            // left, up and down.
                            cur.Left = Math.Min(cur.Left, w.Left);
                            cur.Top = Math.Max(cur.Top, w.Top);
                            cur.Bottom = Math.Min(cur.Bottom, w.Bottom);
                            continue;
                        }
                        if (cur != null) result.Add(cur);
                        // This is a copy, so merging never changes the words passed in.
                        cur = new PdfWord
                        {
                            Page = w.Page, Left = w.Left, Right = w.Right,
                            Top = w.Top, Bottom = w.Bottom, Text = w.Text
                        };
                    }
                    if (cur != null) result.Add(cur);
                }
            }
            return result;
        }

        static bool EndsStandalone(string t)
        {
            // t is never empty here, because blank words were dropped on reading.
            char last = t[t.Length - 1];
            return last == ':' || last == '،' || last == ',' || last == '.' ||
                   last == ')' || last == '»';
        }

        /// <summary>
        /// Groups words into visual lines, top to bottom, each ordered
        /// right to left (visual order).
        /// </summary>
        public static List<PdfLine> Lines(List<PdfWord> words)
        {
            List<PdfLine> lines = new List<PdfLine>();
            foreach (var page in words.GroupBy(w => w.Page).OrderBy(g => g.Key))
            {
                lines.AddRange(Lines(page.ToList(), true));
            }
            return lines;
        }

        /// <summary>
        /// Groups the words of one page into visual lines by their vertical
        /// centre, top to bottom, each ordered right to left.
        /// </summary>
        static List<PdfLine> Lines(List<PdfWord> pageWords, bool ltrRuns)
        {
            List<PdfLine> lines = new List<PdfLine>();
            if (pageWords.Count == 0) return lines;

            // For an even count, the element at Count/2 is the upper median. A zero height falls
            // back to 10 so lines still get a tolerance.
            double median = pageWords.Select(w => w.Height)
                .OrderBy(h => h).ElementAt(pageWords.Count / 2);
            if (median <= 0) median = 10;

            // PDF y grows upward, so descending CenterY walks the page from top to bottom.
            foreach (PdfWord w in pageWords.OrderByDescending(x => x.CenterY))
            {
                PdfLine found = null;
                foreach (PdfLine l in lines)
                {
                    // For example, median 10, line height 12 and word height 8 give a tolerance of
                    // max(10, 8) * 0.5 = 5. The first line within that tolerance wins.
                    if (Math.Abs(l.CenterY - w.CenterY) <= Math.Max(median, Math.Min(l.Height, w.Height)) * 0.5)
                    {
                        found = l;
                        break;
                    }
                }
                if (found == null)
                {
                    found = new PdfLine { Page = w.Page, CenterY = w.CenterY, Height = w.Height > 0 ? w.Height : median };
                    lines.Add(found);
                }
                else
                {
                    int count = found.Words.Count;
                    // This is a running mean with count taken before the word is added. A centre
                    // of 100 over 2 words plus a word at 103 gives 101.
                    found.CenterY = (found.CenterY * count + w.CenterY) / (count + 1);
                    found.Height = Math.Max(found.Height, w.Height);
                }
                found.Words.Add(w);
            }

            foreach (PdfLine l in lines)
            {
                // The largest CenterX comes first.
                l.Words = l.Words.OrderByDescending(w => w.CenterX).ToList();
            }
            return lines.OrderByDescending(l => l.CenterY).ToList();
        }

        /// <summary>
        /// Rejoins a visual token list into logical text: a run of Latin
        /// tokens printed right to left is written back left to right,
        /// while the other tokens are joined as they are.
        /// </summary>
        public static string Join(IList<PdfWord> rtl)
        {
            List<string> out_ = new List<string>();
            int i = 0;
            while (i < rtl.Count)
            {
                // A token with no Latin letter, or with any Arabic letter, ends a run, so
                // digit-only tokens stay where they are.
                if (!IsLatinWord(rtl[i].Text)) { out_.Add(rtl[i].Text); i++; continue; }
                // For example, ["فاکتور", "Pro", "Max"] joins to "فاکتور Max Pro".
                int j = i;
                while (j + 1 < rtl.Count && IsLatinWord(rtl[j + 1].Text)) j++;
                // rtl[j] .. rtl[i] is the run in visual order; reverse it.
                for (int k = j; k >= i; k--) out_.Add(rtl[k].Text);
                i = j + 1;
            }
            return string.Join(" ", out_);
        }

        static bool IsLatinWord(string t)
        {
            return HasLatinLetter(t) && !HasArabicLetter(t);
        }

        // Keywords already folded by Key() so they compare directly.
        static readonly HashSet<string> Keys = new HashSet<string>(new[]
        {
            "فاکتور", "شماره", "تاریخ", "تعداد", "مبلغ", "تخفیف", "شرح", "کالا",
            "جمع", "کل", "ردیف", "واحد", "قیمت", "مالیات", "پرداخت", "خریدار",
            "فروشنده", "نام", "ارزش", "افزوده", "فی", "قابل", "مقدار", "خدمات",
            "کد", "نشانی", "آدرس", "تلفن", "صورتحساب", "عوارض", "ریال", "تومان",
            "فروش", "خرید", "مشتری", "بها", "خالص", "نهایی"
        });
    }
}
