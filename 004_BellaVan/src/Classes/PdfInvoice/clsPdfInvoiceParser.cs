/*
 * Turns the positioned words of a PDF invoice into a PdfInvoiceData record, working only from text
 * layout and arithmetic. Parse groups the words into lines and then runs four passes in a fixed
 * order. The first reads the invoice number, date and parties from the first page. The second
 * finds table header rows, builds data columns from the horizontal spacing of the numeric lines,
 * and turns each body line into a row. The third collects labelled totals from the footer. The
 * last reconciles rows against those totals to decide discounts and tax and to raise warnings.
 * Each pass writes into the same data object, and the later passes read what the earlier ones set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
namespace BellaVan.Classes.PdfInvoice
{
    /// <summary>
    /// تجزیه متن PDF → داده ساختاریافته:
    /// سرستون جدول از خود فاکتور خوانده می\u200Cشود (نه نام ستون ثابت)؛ ستون\u200Cها با فاصله واقعی بین فاصله\u200Cحرف\u200Cها ساخته می\u200Cشوند.
    /// </summary>
    static class clsPdfInvoiceParser
    {
        /// <summary>
        /// Words a header continuation line may contain even when Classify gives them no kind.
        /// Header2 accepts a line only if every keyed word is in this set or classifiable.
        /// </summary>
        static readonly HashSet<string> HeaderFiller = new HashSet<string>
        {
            "کل", "واحد", "پس", "از", "تخفیف", "مبلغ", "جمع", "ریال", "تومان", "خالص", "فروش", "اندازهگیری",
            "و", "قیمت", "بها", "فی", "درصد", "مقدار", "تعداد", "مالیات", "ارزش", "افزوده", "عوارض", "پساز",
            "شرح", "کالا", "خدمات", "نام", "کد", "ردیف", "هر", "سنجش", "اولیه", "نهایی"
        };
        /// <summary>
        /// Footer labels in keyed form, matched as substrings of a line's keyed text. The first
        /// match on a page ends table reading for the rest of that page and starts footer reading.
        /// </summary>
        static readonly string[] FooterWords = { "جمعکل", "جمعفاکتور", "جمعنهایی", "قابلپرداخت", "مبلغنهایی", "جمعمبلغ", "مجموع", "جمعکلفاکتور", "جمعپسازتخفیف", "تخفیفکل", "جمعکلتخفیف", "جمعریال" };
        /// <summary>
        /// Keyed words that end a buyer or seller name in ValueAfter, even when they come first.
        /// </summary>
        static readonly string[] PartyStops = { "شماره", "کد", "تلفن", "نشانی", "آدرس", "تاریخ", "اقتصادی", "ملی", "شناسه", "پستی", "موبایل", "همراه",
                                                "فکس", "استان", "شهر", "ثبت", "تلفنهمراه", "صورتحساب", "فاکتور" };
        /// <summary>
        /// Keyed words skipped only while nothing of the party name has been collected yet. After
        /// that they count as part of the name.
        /// </summary>
        static readonly string[] PartyFiller = { "نام", "شخص", "حقیقی", "حقوقی", "حقیقیحقوقی", "و", "یا", "مشخصات" };
        /// <summary>
        /// A four-digit year, then month and day of one or two digits, split by '/', '-' or '.'
        /// with optional spaces. The lookarounds stop it from matching inside a longer digit run.
        /// Example: "1402 / 7 / 15" gives 1402, 7 and 15.
        /// </summary>
        static readonly Regex DateRx = new Regex(@"(?<!\d)(\d{4})\s*[/\-.]\s*(\d{1,2})\s*[/\-.]\s*(\d{1,2})(?!\d)", RegexOptions.Compiled);

        /// <summary>استانداردسازی ستون از روی متن سرستون (بعد از کلیدسازی).</summary>
        static PdfCol Classify(string cell)
        {
            // The order of the tests decides ties. Percent-plus-discount is checked before plain
            // discount, and tax before net. Total with "کل" comes before Price, so "قیمت کل" is
            // Total while "قیمت واحد" is Price. Price comes before Unit, and the generic sum or
            // amount words fall back to Total only after Qty.
            var t = clsPdfText.Key(cell);
            if (t.Length == 0) return PdfCol.None;
            if (t.Contains("درصد") && t.Contains("تخفیف")) return PdfCol.DiscPercent;
            if (t.Contains("تخفیف")) return PdfCol.DiscAmount;
            if (t.Contains("مالیات") || t.Contains("افزوده") || t.Contains("عوارض")) return PdfCol.Tax;
            if (t.Contains("پساز") || t.Contains("خالص")) return PdfCol.Net;
            if (t.Contains("کل") && (t.Contains("قیمت") || t.Contains("بها") || t.Contains("مبلغ") || t.Contains("جمع") || t.Contains("ارزش"))) return PdfCol.Total;
            if (t == "فی" || t.StartsWith("فی", StringComparison.Ordinal) || t.Contains("قیمت") || t.Contains("بها") || t.Contains("نرخ") || t.Contains("مبلغواحد") || t.Contains("مبلغفی")) return PdfCol.Price;
            if (t.Contains("واحد")) return PdfCol.Unit;
            if (t.Contains("تعداد") || t.Contains("مقدار")) return PdfCol.Qty;
            if (t.Contains("جمع") || t.Contains("مبلغ")) return PdfCol.Total;
            // A code header is accepted only when the text lacks the description word, so a
            // combined description-and-code header stays a Name column.
            if (!t.Contains("شرح") && (t.Contains("بارکد") || t.Contains("شناسه") || t.StartsWith("کد", StringComparison.Ordinal))) return PdfCol.Code;
            if (t.Contains("شرح") || t.Contains("کالا") || t.Contains("خدمات") || t.Contains("محصول") || t.Contains("عنوان") || t.Contains("بیان") || t == "نام") return PdfCol.Name;
            // Very short row markers are matched exactly, so they never match inside longer
            // headers.
            if (t.Contains("ردیف") || t == "ش" || t == "#" || t == "رد") return PdfCol.Row;
            return PdfCol.None;
        }

        /// <summary>
        /// عدد با نوشتاریِ هر دو زبان: جداکنندهٔ هزار، اعشار، درصد و منفی.
        /// </summary>
        public static bool TryNumber(string text, bool amount, out decimal value)
        {
            // value stays 0 on every false return.
            value = 0;
            if (string.IsNullOrWhiteSpace(text)) return false;
            // Digits are made Latin and all spaces removed before any checks, so "1 250 000" is
            // read as "1250000".
            var t = clsPdfText.LatinDigits(text).Trim().Replace(" ", "");
            bool neg = false;
            // A value in parentheses, or with a leading or trailing minus, is negative. Each form
            // is stripped before the digit checks.
            if (t.StartsWith("(", StringComparison.Ordinal) && t.EndsWith(")", StringComparison.Ordinal)) { neg = true; t = t.Substring(1, t.Length - 2); }
            if (t.StartsWith("-", StringComparison.Ordinal)) { neg = true; t = t.Substring(1); }
            if (t.EndsWith("-", StringComparison.Ordinal)) { neg = true; t = t.Substring(0, t.Length - 1); }
            t = t.TrimEnd('%', ':');
            // After trailing '%' and ':' are removed, the text must begin and end with a digit. A
            // lone separator or sign is therefore rejected.
            if (t.Length == 0 || !char.IsDigit(t[0]) || !char.IsDigit(t[t.Length - 1])) return false;
            if (!t.All(c => char.IsDigit(c) || c == ',' || c == '.' || c == '/')) return false;
            var slashes = t.Count(c => c == '/');
            // A single slash with no other separator is a decimal mark: "12/5" becomes 12.5. Any
            // other use of a slash, such as a date "1402/07/15", makes the word non-numeric.
            if (slashes == 1 && !t.Contains(".") && !t.Contains(",")) t = t.Replace('/', '.');
            else if (slashes > 0) return false;
            // Dots are counted before commas are removed, so "1,234.5" is seen as having one dot.
            var dots = t.Count(c => c == '.');
            if (t.Contains(","))
            {
                // تنها جداکنندهٔ هزار سه رقمی مجاز است
                if (!t.Split(',').Skip(1).All(g => g.Length >= 3 || g.Contains("."))) return false;
                t = t.Replace(",", "");
            }
            // Several dots can only be thousands separators: "1.234.567" becomes 1234567.
            if (dots > 1) t = t.Replace(".", "");
            else if (dots == 1 && amount)
            {
                var parts = t.Split('.');
                // In amount mode, one dot followed by exactly three digits, after a non-zero part
                // of one to three digits, is read as a thousands separator. "12.500" becomes
                // 12500, while "0.500" stays 0.5. In quantity and percent mode "12.500" stays
                // 12.5.
                if (parts[1].Length == 3 && parts[0].Length <= 3 && parts[0].Length >= 1 && parts[0] != "0") t = parts[0] + parts[1];
            }
            if (!decimal.TryParse(t, NumberStyles.Number, CultureInfo.InvariantCulture, out value)) return false;
            if (neg) value = -value;
            return true;
        }

        static bool IsNumberWord(string text)
        {
            // Uses amount mode, the most lenient reading, so anything that parses as any kind of
            // number counts.
            return TryNumber(text, true, out _);
        }

        public static PdfInvoiceData Parse(List<PdfWord> words, int pages)
        {
            // Only Pages is set when no lines are found, and the one warning explains the empty
            // result.
            var data = new PdfInvoiceData { Pages = pages };
            var lines = clsPdfText.Lines(words);
            if (lines.Count == 0) { data.Warnings.Add("متنی در PDF پیدا نشد"); return data; }
            // Currency words are counted on raw words by key prefix, so forms with suffixes
            // attached also count.
            data.RialWords = words.Count(w => clsPdfText.Key(w.Text).StartsWith("ریال", StringComparison.Ordinal));
            data.TomanWords = words.Count(w => clsPdfText.Key(w.Text).StartsWith("تومان", StringComparison.Ordinal));
            // The passes must run in this order. ReadFooter only reads once ReadTable has set
            // ColumnsFound, and Resolve needs both rows and footer values.
            ReadHeaderInfo(lines, data);
            ReadTable(lines, data);
            ReadFooter(lines, data);
            Resolve(data);
            return data;
        }

        // ---------- هویت فروشنده و خریدار ----------

        static void ReadHeaderInfo(List<PdfLine> lines, PdfInvoiceData data)
        {
            // pendingKind records a buyer or seller label that had nothing after it on its line.
            // It is not cleared, so a later "نام" word, on this or any following header line, can
            // fill that party. Only lines on the first line's page are scanned, at most 40 of
            // them. The first number found and the first date found win.
            string pendingKind = "";
            // هویت فرستادن/گرفتن فقط در سرصفحهٔ فاکتور (نمونه: نام (حقیقی ,حقوقی) → نام)
            var headerLines = lines.Where(l => l.Page == lines[0].Page).Take(40);
            foreach (var line in headerLines)
            {
                var w = line.Words.Select(x => x.Text).ToList();
                var t = line.Text;
                var k = clsPdfText.Key(t);
                // Number and date are looked up on every header line until each is found once.
                if (data.Number.Length == 0) data.Number = NumberAfterLabel(w);
                if (!data.Date.HasValue && FindDate(t, out var d, out var ds)) { data.Date = d; data.DateText = ds; }
                for (int i = 0; i < w.Count; i++)
                {
                    var wk = clsPdfText.Key(w[i]);
                    bool isBuyer = wk == "خریدار" || wk == "مشتری" || wk == "گیرنده";
                    bool isSeller = wk == "فروشنده" || wk == "تامینکننده" || wk == "ارسالکننده";
                    if (isBuyer || isSeller)
                    {
                        // The value starts right after the label word, so "خریدار: ..." takes the
                        // rest of the line up to a stop word.
                        var v = ValueAfter(w, i + 1);
                        // The first value found for a party is kept, so a repeated label later in
                        // the header does not overwrite it.
                        if (v.Length > 0) { if (isBuyer && data.Buyer.Length == 0) data.Buyer = v; if (isSeller && data.Seller.Length == 0) data.Seller = v; }
                        else pendingKind = isBuyer ? "buyer" : "seller";
                    }
                    else if (wk == "نام" && pendingKind.Length > 0 && i + 1 < w.Count && clsPdfText.Key(w[i + 1]) != "کالا")
                    {
                        // ValueAfter starts at the "نام" word itself; PartyFiller then drops it
                        // and any filler that follows it.
                        var v = ValueAfter(w, i);
                        if (v.Length > 0) { if (pendingKind == "buyer" && data.Buyer.Length == 0) data.Buyer = v; if (pendingKind == "seller" && data.Seller.Length == 0) data.Seller = v; }
                    }
                }
            }
        }

        /// <summary>
        /// Collects words from the given index until a stop condition is met and joins them with
        /// spaces.
        /// </summary>
        static string ValueAfter(List<string> w, int from)
        {
            var parts = new List<string>();
            for (int i = from; i < w.Count; i++)
            {
                var k = clsPdfText.Key(w[i]);
                // Words that key to nothing, such as punctuation, are skipped without ending the
                // value.
                if (k.Length == 0) continue;
                if (parts.Count == 0 && PartyFiller.Contains(k)) continue;
                // && binds tighter than ||, so a stop word ends the value at once. A word ending
                // in ':', or a number of eight or more digits, ends it only after at least one
                // part has been collected.
                if (PartyStops.Contains(k) || w[i].EndsWith(":", StringComparison.Ordinal) && parts.Count > 0
                    || IsNumberWord(w[i]) && parts.Count > 0 && clsPdfText.LatinDigits(w[i]).Length >= 8) break;
                // A word ending in ':' is kept only with its colon removed, and only as the first
                // part.
                parts.Add(w[i].TrimEnd(':'));
            }
            return string.Join(" ", parts).Trim();
        }

        /// <summary>
        /// Returns the first usable token found within four words after a number or serial label,
        /// or "" if there is none.
        /// </summary>
        static string NumberAfterLabel(List<string> w)
        {
            for (int i = 0; i < w.Count; i++)
            {
                var k = clsPdfText.Key(w[i]);
                if (k != "شماره" && k != "شمارهفاکتور" && k != "شمارهصورتحساب" && k != "شمارهسریال" && k != "سریال") continue;
                for (int j = i + 1; j < w.Count && j <= i + 4; j++)
                {
                    var s = w[j].Trim(':');
                    var sk = clsPdfText.Key(s);
                    // Words that continue the label, and words that key to nothing, are passed
                    // over without using up the search.
                    if (sk == "فاکتور" || sk == "صورتحساب" || sk == "سریال" || sk == "فروش" || sk == "خرید" || sk.Length == 0) continue;
                    var ld = clsPdfText.LatinDigits(s);
                    if (ld.Length == 0) break;
                    // The first other word decides. If it holds only digits, letters, '-' or '/'
                    // and at least one digit, it is returned with Latin digits; otherwise the
                    // search for this label stops.
                    if (ld.All(c => char.IsDigit(c) || c == '-' || c == '/' || char.IsLetter(c)) && ld.Any(char.IsDigit)) return ld;
                    break;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the first match that forms a valid date. A match that fails the range tests, or
        /// that throws, moves the search on to the next match.
        /// </summary>
        public static bool FindDate(string text, out DateTime date, out string found)
        {
            date = DateTime.MinValue;
            found = "";
            var t = clsPdfText.LatinDigits(text ?? "");
            foreach (Match m in DateRx.Matches(t))
            {
                int y = int.Parse(m.Groups[1].Value), mo = int.Parse(m.Groups[2].Value), day = int.Parse(m.Groups[3].Value);
                try
                {
                    // The Solar Hijri and Gregorian year ranges do not overlap, so the year alone
                    // decides which calendar is used.
                    if (y >= 1300 && y <= 1500 && mo >= 1 && mo <= 12 && day >= 1 && day <= 31)
                    {
                        // PersianCalendar throws ArgumentException for a day beyond the month's
                        // length, for example day 31 in month 7. The catch below turns that into a
                        // skip.
                        date = new PersianCalendar().ToDateTime(y, mo, day, 0, 0, 0, 0);
                        // The found text is always zero-padded, so "1402/7/5" is stored as
                        // "1402/07/05".
                        found = $"{y:0000}/{mo:00}/{day:00}";
                        return true;
                    }
                    if (y >= 1990 && y <= 2100 && mo >= 1 && mo <= 12 && day >= 1 && day <= 31)
                    {
                        date = new DateTime(y, mo, day);
                        found = date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                        return true;
                    }
                }
                catch (ArgumentException) { /* تاریخ نامعتبر */ }
            }
            return false;
        }

        // ---------- جدول ----------

        static void ReadTable(List<PdfLine> lines, PdfInvoiceData data)
        {
            // Runs in two passes. The first splits lines into blocks, one per detected header row,
            // so a header repeated on each page starts a new block. The second turns each block's
            // body lines into rows.
            var blocks = new List<Block>();
            Block current = null;
            int page = -1;
            bool inFooter = false;
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                // Footer state is per page. A footer ends table reading only until the next page
                // begins.
                if (line.Page != page) { page = line.Page; inFooter = false; }
                // The inFooter test runs before TryHeader, so a header-like line below a footer on
                // the same page is never seen as a header.
                if (inFooter) continue;
                var t = TryHeader(lines, i);
                if (t != null)
                {
                    // ColumnsFound is taken only from the first header.
                    if (current == null) data.ColumnsFound = t.Found;
                    current = new Block { T = t };
                    blocks.Add(current);
                    // Header continuation lines are skipped so they are not read as body rows.
                    i = HeaderEnd(lines, i, t);
                    continue;
                }
                // Lines above the first header, such as party and date lines, never reach a block.
                if (current == null) continue;
                if (IsFooter(line)) { inFooter = true; continue; }
                current.Body.Add(line);
            }
            var rows = data.Rows;
            foreach (var b in blocks)
            {
                BuildColumns(b);
                PdfInvoiceRow current2 = null;
                double lastY = 0;
                int lastPage = -1;
                foreach (var line in b.Body)
                {
                    var cells = Assign(line, b.T);
                    bool hasNumber = false;
                    // A line becomes a new row only if one of the numeric columns actually holds a
                    // number. Lines with only names, codes or units cannot start rows.
                    foreach (var key in new[] { PdfCol.Qty, PdfCol.Price, PdfCol.Total, PdfCol.Net, PdfCol.DiscAmount })
                        if (cells.ContainsKey(key) && cells[key].Any(w => IsNumberWord(w.Text))) hasNumber = true;
                    if (hasNumber)
                    {
                        var row = BuildRow(cells, line.Page);
                        rows.Add(row);
                        current2 = row;
                        lastY = line.CenterY;
                        lastPage = line.Page;
                    }
                    else if (current2 != null && lastPage == line.Page && lastY - line.CenterY < line.Height * 3
                             && cells.Count > 0 && cells.Keys.All(k => k == PdfCol.Name || k == PdfCol.None))
                    {
                        // ادامهٔ شرح کالا در خط پایین
                        if (cells.ContainsKey(PdfCol.Name))
                            current2.Name = (current2.Name + " " + clsPdfText.Join(cells[PdfCol.Name])).Trim();
                        // lastY moves to each continuation line, so a description spread over
                        // several lines keeps chaining.
                        lastY = line.CenterY;
                    }
                }
            }
            // The two warnings tell apart "no header at all" and "header found but no rows under
            // it".
            if (blocks.Count == 0) { data.Warnings.Add("سرستون جدول (شرح کالا، تعداد، فی، ...) پیدا نشد؛ ساختار این فاکتور شناخته نشد"); return; }
            if (rows.Count == 0) data.Warnings.Add("سرستون جدول پیدا شد ولی ردیفی زیر آن خوانده نشد");
        }

        // ---------- ستون\u200Cها از فاصلهٔ واقعی بین حرف\u200Cها + هم\u200Cترازی با سرستون ----------

        /// <summary>
        /// بندهای افقی جدول (فاصلهٔ بین کاراکترها) مرز ستون هستند؛ بعد هر ستون با بهینه\u200Cسازی هم\u200Cترازی به سرستون نوعش وصل می\u200Cشود.
        /// هم\u200Cترازی با الگوریتم دقیق (برنامه\u200Cریزی پویا روی مرز ستون\u200Cها) تصمیم می\u200Cگیرد نه حد و مرز ثابت.
        /// </summary>
        static void BuildColumns(Block b)
        {
            // Band words come only from body lines with two or more words, at least one of them
            // numeric, so description-only lines do not shape the columns.
            var t = b.T;
            var band = b.Body.Where(l => l.Words.Count >= 2 && l.Words.Any(w => IsNumberWord(w.Text))).SelectMany(l => l.Words).ToList();
            // Without numeric lines, each header cell becomes a column spanning its Lo..Hi bounds.
            if (band.Count == 0) { t.Cols = t.Cells.Select((c, k) => new Col { L = c.Lo, R = c.Hi, Kind = c.Kind, Header = k }).ToList(); return; }
            // charH is the upper median word height. With a non-positive height it falls back to
            // 10.
            double charH = band.Select(w => w.Height).OrderBy(x => x).ElementAt(band.Count / 2);
            if (charH <= 0) charH = 10;
            var clusters = new List<double[]>();
            foreach (var w in band.OrderBy(x => x.Left))
            {
                var last = clusters.Count > 0 ? clusters[clusters.Count - 1] : null;
                // Words sorted by left edge merge into the current cluster when the gap is under
                // 0.8 charH. With charH 10, a word starting 6 units after the cluster's right edge
                // joins it, while one starting 10 units after opens a new cluster. Words from all
                // numeric lines share one clustering, so each cluster is the union of a column's
                // extents.
                if (last != null && w.Left - last[1] < charH * 0.8) last[1] = Math.Max(last[1], w.Right);
                else clusters.Add(new[] { w.Left, w.Right });
            }
            // The scale is the full table width covered by headers and clusters, at least 1, so
            // alignment costs do not depend on page units.
            double bandL = Math.Min(t.Cells.Min(c => c.Left), clusters.Min(c => c[0])), bandR = Math.Max(t.Cells.Max(c => c.Right), clusters.Max(c => c[1]));
            var headers = AlignColumns(clusters, t.Cells, Math.Max(1, bandR - bandL));
            for (int i = 0; i < clusters.Count; i++)
                t.Cols.Add(new Col { L = clusters[i][0], R = clusters[i][1], Header = headers[i], Kind = headers[i] >= 0 ? t.Cells[headers[i]].Kind : PdfCol.None });
        }

        static double Gap(double aL, double aR, double bL, double bR)
        {
            // Returns 0 when the two intervals overlap; otherwise it returns the empty space
            // between them. [10,20] and [25,40] give 5.
            return Math.Max(0, Math.Max(aL - bR, bL - aR));
        }

        /// <summary>
        /// برنامه\u200Cریزی پویا: هر ستون داده به یک سرستون وصل می\u200Cشود (ترتیب حفظ می\u200Cشود) و سرستون بی\u200Cستون رد می\u200Cشود.
        /// هزینهٔ وصل = فاصلهٔ ستون تا سرستون نسبت به پهنای جدول، با جریمه برای چند ستون روی یک سرستون؛ هزینهٔ رد شدن از سرستون = جریمهٔ ثابت.
        /// </summary>
        static int[] AlignColumns(List<double[]> clusters, List<Cell> cells, double scale)
        {
            // cost[c,h] is the best total with the first c clusters placed using headers up to h.
            // gap[c,h] is the best total with cluster c placed on header h. Miss marks states that
            // cannot be reached.
            int C = clusters.Count, H = cells.Count;
            const double Miss = 1e9;
            var cost = new double[C + 1, H + 1];
            var gap = new double[C + 1, H + 1];
            var fromS = new int[C + 1, H + 1];
            var fromG = new int[C + 1, H + 1];
            for (int c = 0; c <= C; c++)
                for (int h = 0; h <= H; h++)
                {
                    // With no clusters placed, skipping h headers costs 0.02 each. Any state with
                    // clusters but no headers is unreachable, so every cluster must go to some
                    // header.
                    cost[c, h] = c == 0 ? h * 0.02 : Miss;
                    gap[c, h] = Miss;
                }
            for (int c = 1; c <= C; c++)
                for (int h = 1; h <= H; h++)
                {
                    double g = Gap(clusters[c - 1][0], clusters[c - 1][1], cells[h - 1].Left, cells[h - 1].Right) / scale;
                    // A cluster on header h either opens that header (stay comes from the diagonal
                    // state) or shares it with the previous cluster at a 0.2 penalty.
                    double stay = cost[c - 1, h - 1];
                    double adjacency = c > 1 ? gap[c - 1, h] + 0.2 : Miss;
                    // Ties favour opening a header over sharing one.
                    if (stay <= adjacency) { gap[c, h] = g + stay; fromG[c, h] = 0; }
                    else { gap[c, h] = g + adjacency; fromG[c, h] = 1; }
                    // Skipping a header costs 0.02. On a 500-unit table, skipping equals 10 units
                    // of distance and sharing equals 100, so a nearby unused header is usually
                    // better than doubling up.
                    double skip = cost[c, h - 1] + 0.02;
                    if (skip <= gap[c, h]) { cost[c, h] = skip; fromS[c, h] = 0; }
                    else { cost[c, h] = gap[c, h]; fromS[c, h] = 1; }
                }
            // The backtrack walks from the final state. In skip mode it moves to the previous
            // header. In gap mode it assigns cluster i-1 to header j-1 and, using fromG, either
            // stays on that header for the next cluster or steps both back.
            var headers = Enumerable.Repeat(-1, C).ToArray();
            int i = C, j = H;
            var inGap = false;
            while (i > 0 && j > 0)
            {
                if (!inGap)
                {
                    if (fromS[i, j] == 0) j--;
                    else inGap = true;
                    continue;
                }
                headers[i - 1] = j - 1;
                if (fromG[i, j] == 0) { i--; j--; inGap = false; }
                else i--;
            }
            return headers;
        }

        class Cell
        {
            public PdfCol Kind;
            /// <summary>
            /// Left and Right start at the extremes so the first Min/Max sets them. Lo and Hi are
            /// midpoints to neighbouring cells, or infinite at the table edges.
            /// </summary>
            public double Left = double.MaxValue, Right = double.MinValue, Lo, Hi;
            public List<PdfWord> Words = new List<PdfWord>();
        }
        class Col
        {
            public double L, R;
            public PdfCol Kind;
            /// <summary>
            /// Index into the table's Cells for the header this column was aligned to, or -1.
            /// </summary>
            public int Header;
        }
        class Table
        {
            public List<Cell> Cells = new List<Cell>();
            public List<Col> Cols = new List<Col>();
            /// <summary>
            /// A readable list of the detected column kinds, copied into ColumnsFound for the first
            /// header.
            /// </summary>
            public string Found = "";
        }
        class Block
        {
            public Table T;
            public List<PdfLine> Body = new List<PdfLine>();
        }

        static bool IsFooter(PdfLine line)
        {
            var k = clsPdfText.Key(line.Text);
            // Substring matching makes a line a footer whenever its keyed text contains any footer
            // label anywhere.
            return FooterWords.Any(f => k.Contains(f));
        }

        /// <summary>
        /// Returns null when the line at i is not a table header. Otherwise it returns the header
        /// cells, with kinds and horizontal bounds, built from this line and any stacked header
        /// lines around it.
        /// </summary>
        static Table TryHeader(List<PdfLine> lines, int i)
        {
            var anchor = lines[i];
            // A word parsing as a number of two or more digits rules the line out. A single digit
            // is still allowed.
            if (anchor.Words.Any(w => IsNumberWord(w.Text) && clsPdfText.LatinDigits(w.Text).Length > 1)) return null;
            var kinds = new HashSet<PdfCol>();
            foreach (var w in anchor.Words) { var k = Classify(w.Text); if (k != PdfCol.None) kinds.Add(k); }
            // Needs at least three distinct kinds, at least one of Name or Qty, and at least one
            // of Qty, Price, Total or Net. For example, the words row, description, goods,
            // quantity, unit price and amount give Row, Name, Qty, Price and Total, which passes.
            if (kinds.Count < 3 || (!kinds.Contains(PdfCol.Name) && !kinds.Contains(PdfCol.Qty)) || (!kinds.Contains(PdfCol.Qty) && !kinds.Contains(PdfCol.Price) && !kinds.Contains(PdfCol.Total) && !kinds.Contains(PdfCol.Net))) return null;
            // سرستون ممکن است در سطر بالا و پایین هم باشد (فاصلهٔ ستونی ردیف را پاره کرده) — همان باند جدول الحاق می\u200Cشود
            var band = new List<PdfWord>(anchor.Words);
            // The line above and up to two lines below are merged when they lie within BandLimit,
            // since a header split across lines must be read as one.
            foreach (var j in new[] { i - 1, i + 1, i + 2 })
            {
                if (j < 0 || j >= lines.Count || lines[j].Page != anchor.Page) continue;
                if (Math.Abs(lines[j].CenterY - anchor.CenterY) > BandLimit(lines, anchor)) continue;
                // سطر دوم پایین\u200Cتر فقط وقتی الحاق می\u200Cشود که سطر میانی هم سرستون باشد
                if (j == i + 2 && !(Header2(lines[i + 1]) && Header2(lines[j]))) continue;
                if (Header2(lines[j])) band.AddRange(lines[j].Words);
            }
            var t = new Table();
            // Words are grouped into cells by position, not by line, so the parts of a two-line
            // title end up in one cell.
            foreach (var grp in Group(band, anchor.Height))
            {
                var c = new Cell { Words = grp };
                foreach (var w in grp) { c.Left = Math.Min(c.Left, w.Left); c.Right = Math.Max(c.Right, w.Right); }
                // کلمات چند خط سرستون چند عنصر بالا-پایینِ هم ترازِ x هستند: از بالا به پایین (نزولی) چسبانده می\u200Cشوند
                var text = string.Join(" ", grp.GroupBy(w => Math.Round(w.CenterY / Math.Max(1, anchor.Height * 0.6))).OrderByDescending(x => x.Key).Select(x => clsPdfText.Join(x.OrderByDescending(w => w.CenterX).ToList())));
                c.Kind = Classify(text);
                t.Cells.Add(c);
            }
            // Cells are sorted by centre, because AlignColumns and the Lo/Hi midpoints rely on
            // left-to-right order.
            t.Cells = t.Cells.OrderBy(c => (c.Left + c.Right) / 2).ToList();
            for (int c = 0; c < t.Cells.Count; c++)
            {
                t.Cells[c].Lo = c == 0 ? double.MinValue : (t.Cells[c - 1].Right + t.Cells[c].Left) / 2;
                t.Cells[c].Hi = c == t.Cells.Count - 1 ? double.MaxValue : (t.Cells[c].Right + t.Cells[c + 1].Left) / 2;
            }
            if (!t.Cells.Any(c => c.Kind == PdfCol.Name))
            {
                // With no Name cell, the widest unclassified cell becomes Name. Edge cells have
                // infinite Lo or Hi (the span test > 1e8), so their actual word width is used
                // instead.
                var widest = t.Cells.Where(c => c.Kind == PdfCol.None).OrderByDescending(c => c.Hi - c.Lo > 1e8 ? c.Right - c.Left : c.Hi - c.Lo).FirstOrDefault();
                if (widest != null) widest.Kind = PdfCol.Name;
            }
            t.Found = string.Join("، ", t.Cells.Where(c => c.Kind != PdfCol.None).Select(c => KindTitle(c.Kind)));
            return t;
        }

        /// <summary>حد فاصلهٔ عمودی سطرهای یک سرستون چندسطری: بیشینهٔ ۴٫۲ برابر ارتفاع سطر و ۱٫۳ برابر میانهٔ فاصلهٔ سطرها.</summary>
        static double BandLimit(List<PdfLine> lines, PdfLine anchor)
        {
            // Gaps are measured as the previous line's centre minus this line's centre, only
            // between lines on the same page.
            var gaps = new List<double>();
            for (int k = 1; k < lines.Count; k++) if (lines[k].Page == lines[k - 1].Page) gaps.Add(lines[k - 1].CenterY - lines[k].CenterY);
            double typical = gaps.Count > 0 ? gaps.OrderBy(g => g).ElementAt(gaps.Count / 2) : 0;
            // Example: height 8 and a median gap of 14 give max(33.6, 18.2) = 33.6.
            return Math.Max(anchor.Height * 4.2, typical * 1.3);
        }

        static bool Header2(PdfLine line)
        {
            if (line.Words.Count == 0) return false;
            // The same rule as TryHeader: a multi-digit number means this is not a header line.
            if (line.Words.Any(w => IsNumberWord(w.Text) && clsPdfText.LatinDigits(w.Text).Length > 1)) return false;
            return line.Words.All(w => HeaderFiller.Contains(clsPdfText.Key(w.Text)) || Classify(w.Text) != PdfCol.None);
        }

        /// <summary>
        /// Returns the index of the last line among the next two that lies within the band and
        /// passes Header2, so ReadTable resumes after it. Unlike TryHeader, the second line counts
        /// here even if the first does not.
        /// </summary>
        static int HeaderEnd(List<PdfLine> lines, int i, Table t)
        {
            int end = i;
            double y = lines[i].CenterY;
            for (int j = i + 1; j < lines.Count && j <= i + 2; j++)
            {
                if (lines[j].Page != lines[i].Page) continue;
                if (Math.Abs(lines[j].CenterY - y) > BandLimit(lines, lines[i])) continue;
                if (Header2(lines[j])) end = j;
            }
            return end;
        }

        static List<List<PdfWord>> Group(List<PdfWord> band, double h)
        {
            int n = band.Count;
            var parent = Enumerable.Range(0, n).ToArray();
            Func<int, int> find = null;
            // find uses path compression, so each word points straight to its group root.
            find = x => parent[x] != x ? (parent[x] = find(parent[x])) : x;
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    var a = band[i]; var b = band[j];
                    double gap = Math.Max(b.Left - a.Right, a.Left - b.Right);
                    // Words on the same text row (centre difference under 0.6h) join if they are
                    // less than 0.55h apart; with h=10, a gap of 4 joins and a gap of 6 does not.
                    // Words on different rows join if they overlap horizontally by more than 30%
                    // of the narrower one, which is how stacked titles are linked.
                    bool together = Math.Abs(a.CenterY - b.CenterY) < h * 0.6
                        ? gap < h * 0.55
                        : Math.Min(a.Right, b.Right) - Math.Max(a.Left, b.Left) > Math.Min(a.Width, b.Width) * 0.3;
                    if (together) parent[find(i)] = find(j);
                }
            // Groups come out in order of their first word's index.
            return Enumerable.Range(0, n).GroupBy(x => find(x)).Select(g => g.Select(x => band[x]).ToList()).ToList();
        }

        static string KindTitle(PdfCol c)
        {
            // Titles used only to build the Found list. None gives an empty string.
            switch (c) { case PdfCol.Row: return "ردیف"; case PdfCol.Name: return "شرح"; case PdfCol.Code: return "کد"; case PdfCol.Qty: return "تعداد"; case PdfCol.Unit: return "واحد"; case PdfCol.Price: return "فی"; case PdfCol.DiscAmount: return "مبلغ تخفیف"; case PdfCol.DiscPercent: return "درصد تخفیف"; case PdfCol.Total: return "جمع"; case PdfCol.Net: return "جمع بعد از تخفیف"; case PdfCol.Tax: return "مالیات"; default: return ""; }
        }

        /// <summary>هر واژهٔ سطر به ستونی وصل می\u200Cشود که فاصلهٔ واقعی بینشان کمتر است (نه فقط نزدیک الفبایی)؛ فاصلهٔ برابر یعنی مراکز به هم نزدیک\u200Cتر.</summary>
        static Dictionary<PdfCol, List<PdfWord>> Assign(PdfLine line, Table t)
        {
            var cells = new Dictionary<PdfCol, List<PdfWord>>();
            foreach (var w in line.Words)
            {
                // The nearest column by edge gap wins. Overlapping columns all have gap 0, and
                // then the closest centre decides.
                var col = t.Cols.OrderBy(c => Gap(w.Left, w.Right, c.L, c.R)).ThenBy(c => Math.Abs(w.CenterX - (c.L + c.R) / 2)).FirstOrDefault();
                if (col == null) continue;
                var kind = col.Kind;
                // اگر ستونی پیش\u200Cتر همین نوع را از سرستون دیگری گرفته باشد، این ستون بی\u200Cنوع می\u200Cماند
                if (kind != PdfCol.None && t.Cols.TakeWhile(c => c != col).Any(c => c.Kind == kind && c.Header != col.Header)) kind = PdfCol.None;
                List<PdfWord> list;
                if (!cells.TryGetValue(kind, out list)) cells[kind] = list = new List<PdfWord>();
                list.Add(w);
            }
            return cells;
        }

        static PdfInvoiceRow BuildRow(Dictionary<PdfCol, List<PdfWord>> cells, int page)
        {
            var r = new PdfInvoiceRow { Page = page };
            Func<PdfCol, string> get = c => cells.ContainsKey(c) ? clsPdfText.Join(cells[c]).Trim() : "";
            // Missing kinds read as empty strings, so TryNumber returns false for them and the Has
            // flags stay unset.
            r.Name = get(PdfCol.Name); r.Code = get(PdfCol.Code); r.Unit = get(PdfCol.Unit);
            // شماره شناسهٔ داخلی سامانه (۱۳ رقمی لاتین) اگر در بخش شرح/کد خوانده شود
            foreach (var key in new[] { PdfCol.Code, PdfCol.Name, PdfCol.None })
                if (cells.ContainsKey(key)) foreach (var w in cells[key])
                    {
                        var ld = clsPdfText.LatinDigits(w.Text).Trim().Trim(':');
                        // A 13-digit Latin-digit token is taken from code, name or unclassified
                        // cells in that order. A later match overwrites an earlier one.
                        if (ld.Length == 13 && ld.All(char.IsDigit)) r.StuffId = ld;
                    }
            decimal v;
            // Quantity and percent use non-amount parsing, so "1.500" is 1.5 here but 1500 as a
            // price.
            if (TryNumber(get(PdfCol.Qty), false, out v)) { r.Qty = v; r.HasQty = true; }
            if (TryNumber(get(PdfCol.Price), true, out v)) { r.UnitPrice = v; r.HasPrice = true; }
            if (TryNumber(get(PdfCol.DiscAmount), true, out v)) { r.DiscountAmount = v; r.HasDiscount = true; }
            if (TryNumber(get(PdfCol.DiscPercent), false, out v)) { r.DiscountPercent = v; r.HasDiscount = true; }
            // ستون خالص بر ستون جمع ترجیح دارد
            if (TryNumber(get(PdfCol.Net), true, out v)) { r.PrintedTotal = v; r.HasTotal = true; r.TotalIsNet = true; }
            else if (TryNumber(get(PdfCol.Total), true, out v)) { r.PrintedTotal = v; r.HasTotal = true; }
            // Tax is stored as printed; ResolveTax later decides whether it is an amount or a
            // percent.
            if (TryNumber(get(PdfCol.Tax), true, out v)) r.Tax = v;
            return r;
        }

        // ---------- کف فاکتور ----------

        static void ReadFooter(List<PdfLine> lines, PdfInvoiceData data)
        {
            // Per page, footer reading starts at the first footer line and runs to the page's end.
            // Nothing is read unless a table header was found.
            int page = -1;
            bool inFooter = false;
            foreach (var line in lines)
            {
                if (line.Page != page) { page = line.Page; inFooter = false; }
                if (!inFooter && IsFooter(line)) inFooter = true;
                if (!inFooter || data.ColumnsFound.Length == 0) continue;
                var t = clsPdfText.Key(line.Text);
                if (t.Length == 0) continue;
                int labelAt;
                var type = FooterType(line, t, out labelAt);
                decimal v;
                if (type == null || !NearestNumber(line, labelAt, out v)) continue;
                switch (type)
                {
                    // The payable amount is overwritten, so the last one found wins. Discounts are
                    // kept as a list for Resolve to choose from.
                    case "payable": data.PrintedPayable = v; break;
                    case "discount": data.PrintedDiscounts.Add(v); break;
                    // Tax and transfer lines add up, so several tax or fee lines are combined.
                    case "tax": data.PrintedTax = (data.PrintedTax ?? 0) + v; break;
                    case "transfer": data.PrintedTransfer = (data.PrintedTransfer ?? 0) + v; break;
                    // Only the first sum found is kept.
                    case "sum": if (data.PrintedSum == null) data.PrintedSum = v; break;
                }
            }
        }

        /// <summary>نوع سطر کف فاکتور از روی برچسب؛ حمل، ارسال و بسته\u200Cبندی هزینهٔ جانبی سند است.</summary>
        static string FooterType(PdfLine line, string k, out int labelAt)
        {
            labelAt = 0;
            // Groups are tested in order and the first label in the keyed line wins. Payable
            // labels come first, so "جمع کل فاکتور" is payable rather than sum. The bare sum word
            // comes last, so a discount or tax line containing it keeps its own type.
            var groups = new[,] {
                {"payable","قابلپرداخت"}, {"payable","مبلغنهایی"}, {"payable","جمعنهایی"}, {"payable","مبلغکلفاکتور"}, {"payable","جمعکلفاکتور"}, {"payable","مانده"},
                {"discount","تخفیف"}, {"tax","مالیات"}, {"tax","افزوده"}, {"tax","عوارض"},
                {"transfer","حمل"}, {"transfer","ارسال"}, {"transfer","بستهبندی"},
                {"sum","جمعکل"}, {"sum","جمعفاکتور"}, {"sum","جمعمبلغ"}, {"sum","مجموع"}, {"sum","جمع"} };
            for (int g = 0; g < groups.GetLength(0); g++)
            {
                if (!k.Contains(groups[g, 1])) continue;
                for (int i = 0; i < line.Words.Count; i++)
                    if (clsPdfText.Key(line.Words[i].Text).Length > 0 && groups[g, 1].Contains(clsPdfText.Key(line.Words[i].Text))) labelAt = i;
                return groups[g, 0];
            }
            return null;
        }

        static bool NearestNumber(PdfLine line, int labelAt, out decimal value)
        {
            value = 0;
            // labelAt is clamped to the last word so the anchor index stays in range.
            var anchor = line.Words[Math.Min(labelAt, line.Words.Count - 1)];
            PdfWord best = null;
            decimal bestV = 0;
            double bestD = double.MaxValue;
            foreach (var w in line.Words)
            {
                decimal v;
                if (!TryNumber(w.Text, true, out v)) continue;
                double d = Math.Abs(w.CenterX - anchor.CenterX);
                // Example: a number 30 units left of the label scores 30, one 10 units right
                // scores 210, so the left one is chosen.
                if (w.CenterX > anchor.CenterX) d += 200; // در متن راست\u200Cبه\u200Cچپ مقدار سمت چپ برچسب است
                if (d < bestD) { bestD = d; best = w; bestV = v; }
            }
            value = bestV;
            // False when no word on the line parses as a number.
            return best != null;
        }

        /// <summary>
        /// Tolerance is the larger of 1 and 0.2% of b. For b = 1,000,000 it is 2,000; for b = 100
        /// it is 1.
        /// </summary>
        static bool Close(decimal a, decimal b) { return Math.Abs(a - b) <= Math.Max(1, Math.Abs(b) * 0.002m); }

        // ---------- تصمیم با شاهد ----------

        /// <summary>
        /// تصمیم با شاهد (نه با شکل حرف):
        /// ۱) اگر جمع ردیف\u200Cهای دارای تخفیف بیشتر با تعداد × فی − تخفیف بخواند، ستون «جمع» خالص است.
        /// ۲) فی یا تعداد خوانده\u200Cنشده از روی جمع ردیف بازسازی می\u200Cشود و هر ردیف با تعداد × فی سنجیده می\u200Cشود.
        /// ۳) تخفیف کل فاکتور تخفیفی است که جمع ردیف\u200Cها را به مبلغ قابل پرداخت می\u200Cرساند.
        /// </summary>
        static void Resolve(PdfInvoiceData data)
        {
            // Voting uses only rows with quantity, price, a total not already marked net, and a
            // non-zero discount. Those are the only rows where a gross total and a net total
            // differ.
            if (data.Rows.Count == 0) return;
            int netVotes = 0, grossVotes = 0;
            foreach (var r in data.Rows.Where(x => x.HasQty && x.HasPrice && x.HasTotal && !x.TotalIsNet))
            {
                decimal d = DiscountOf(r);
                if (d == 0) continue;
                if (Close(r.Qty * r.UnitPrice, r.PrintedTotal)) grossVotes++;
                if (Close(r.Qty * r.UnitPrice - d, r.PrintedTotal)) netVotes++;
            }
            // Ties count as gross. A net result marks every row's total as net.
            bool rowNet = netVotes > grossVotes;
            data.RowTotalsAreNet = rowNet || data.Rows.Any(x => x.TotalIsNet);
            foreach (var r in data.Rows)
            {
                if (rowNet) r.TotalIsNet = true;
                decimal disc = DiscountOf(r);
                // A percent is filled into an amount, or an amount into a percent. Example:
                // quantity 2, price 50,000 and 10% give an amount of 10,000.
                if (r.DiscountPercent > 0 && r.DiscountAmount == 0 && r.HasQty && r.HasPrice)
                    r.DiscountAmount = Math.Round(r.Qty * r.UnitPrice * r.DiscountPercent / 100, 2, MidpointRounding.AwayFromZero);
                else if (r.DiscountPercent == 0 && r.DiscountAmount > 0 && r.HasQty && r.HasPrice && r.Qty * r.UnitPrice != 0)
                    r.DiscountPercent = Math.Round(r.DiscountAmount / (r.Qty * r.UnitPrice) * 100, 4);
                // A missing price is rebuilt from the total, adding the discount back when the
                // total is net. With a net total of 90,000, a discount of 10,000 and quantity 2,
                // the price is 50,000.
                if (!r.HasPrice && r.HasQty && r.Qty != 0 && r.HasTotal)
                {
                    r.UnitPrice = Math.Round((r.TotalIsNet ? r.PrintedTotal + disc : r.PrintedTotal) / r.Qty, 4);
                    r.HasPrice = true;
                    r.Notes.Add("فی از روی جمع ردیف و تعداد محاسبه شد");
                }
                else if (!r.HasQty && r.HasPrice && r.UnitPrice != 0 && r.HasTotal)
                {
                    r.Qty = Math.Round((r.TotalIsNet ? r.PrintedTotal + disc : r.PrintedTotal) / r.UnitPrice, 4);
                    r.HasQty = true;
                    r.Notes.Add("تعداد از روی جمع ردیف و فی محاسبه شد");
                }
                else if (!r.HasQty && !r.HasPrice)
                    r.Notes.Add("تعداد و فی خوانده نشد");
                if (r.HasQty && r.HasPrice && r.HasTotal)
                {
                    decimal expect1 = r.TotalIsNet ? r.Qty * r.UnitPrice - r.DiscountAmount : r.Qty * r.UnitPrice;
                    // A note is added only when none of the four readings matches the printed
                    // total: expected, expected plus tax, net, or gross.
                    if (!Close(expect1, r.PrintedTotal) && !Close(expect1 + r.Tax, r.PrintedTotal) && !Close(r.Qty * r.UnitPrice - r.DiscountAmount, r.PrintedTotal) && !Close(r.Qty * r.UnitPrice, r.PrintedTotal))
                        r.Notes.Add("جمع ردیف با تعداد × فی − تخفیف نمی\u200Cخواند (چاپ\u200Cشده " + r.PrintedTotal.ToString("#,0.##", CultureInfo.InvariantCulture) + "، محاسبه " + expect1.ToString("#,0.##", CultureInfo.InvariantCulture) + ")");
                }
            }
            decimal rowDiscounts = data.Rows.Sum(r => r.DiscountAmount), sumG = data.Rows.Sum(r => r.Net), sumGross = data.Rows.Sum(r => r.Gross), tax = data.PrintedTax ?? 0, transfer = data.PrintedTransfer ?? 0;
            data.InvoiceDiscount = 0;
            if (data.PrintedPayable != null)
            {
                // With a payable amount, the invoice discount is the first distinct printed
                // discount that brings the row net sum to the payable amount, with or without tax.
                foreach (var d in data.PrintedDiscounts.Distinct())
                {
                    if (Close(sumG - d + tax + transfer, data.PrintedPayable.Value) || Close(sumG - d + transfer, data.PrintedPayable.Value))
                    {
                        data.InvoiceDiscount = d;
                        break;
                    }
                }
            }
            else data.InvoiceDiscount = data.PrintedDiscounts.Where(d => !Close(d, rowDiscounts)).DefaultIfEmpty(0).Last();
            // Must run after InvoiceDiscount is set, because the invoice-level tax basis subtracts
            // it.
            ResolveTax(data, sumG);
            if (data.PrintedSum != null && !Close(sumGross, data.PrintedSum.Value) && !Close(sumG, data.PrintedSum.Value))
            {
                // The sum warning is raised only if the printed sum matches neither the gross sum,
                // the net sum, nor the plain sum of printed row totals.
                if (!Close(data.Rows.Where(r => r.HasTotal).Sum(r => r.PrintedTotal), data.PrintedSum.Value))
                    data.Warnings.Add("جمع ردیف\u200Cها (" + sumG.ToString("#,0.##", CultureInfo.InvariantCulture) + ") با جمع چاپ\u200Cشده\u200Cی فاکتور (" + data.PrintedSum.Value.ToString("#,0.##", CultureInfo.InvariantCulture) + ") نمی\u200Cخواند؛ شاید ردیفی خوانده نشده یا عددی اشتباه است");
            }
            if (data.PrintedPayable != null)
            {
                decimal computed = sumG - data.InvoiceDiscount + tax + transfer;
                if (!Close(computed, data.PrintedPayable.Value) && !Close(sumG - data.InvoiceDiscount, data.PrintedPayable.Value))
                    data.Warnings.Add("مبلغ قابل پرداخت چاپ\u200Cشده (" + data.PrintedPayable.Value.ToString("#,0.##", CultureInfo.InvariantCulture) + ") با جمع محاسبه\u200Cشده (" + computed.ToString("#,0.##", CultureInfo.InvariantCulture) + ") نمی\u200Cخواند");
            }
            if (data.Date == null) data.Warnings.Add("تاریخ فاکتور پیدا نشد");
        }

        /// <summary>مبنای مالیات = جمع خالص ردیف. مالیات ردیفی کمتر از ۱۰۰ روی مبلغ بزرگ خودِ درصد است؛ اگر ردیفی درصد نداشت، درصد از مالیات کل فاکتور (۰٫۵ تا ۳۰) به همهٔ ردیف\u200Cها داده می\u200Cشود.</summary>
        static void ResolveTax(PdfInvoiceData data, decimal sumNet)
        {
            // The basis is the row's net amount.
            foreach (var r in data.Rows.Where(x => x.Tax > 0))
            {
                decimal basis = r.Net;
                // A small tax value on a large row is read as a percent: tax 9 on a net of
                // 1,000,000 becomes 9% and an amount of 90,000.
                if (r.Tax < 100 && basis > 10000)
                {
                    r.TaxPercent = r.Tax; r.Tax = Math.Round(basis * r.TaxPercent / 100, 2, MidpointRounding.AwayFromZero);
                }
                else if (basis > 0) r.TaxPercent = SnapPercent(r.Tax / basis * 100);
            }
            // Used only when no row has a percent: a percent derived from the printed invoice tax
            // is applied to all rows.
            if (!data.Rows.Any(r => r.TaxPercent > 0) && data.PrintedTax != null && data.PrintedTax > 0)
            {
                decimal basis = sumNet - data.InvoiceDiscount;
                if (basis > 0)
                {
                    var pct = SnapPercent(data.PrintedTax.Value / basis * 100);
                    if (pct >= 0.5m && pct <= 30) foreach (var r in data.Rows) r.TaxPercent = pct;
                    else data.Warnings.Add("درصد مالیات از روی جمع\u200Cها معقول نیست (" + pct.ToString("0.##", CultureInfo.InvariantCulture) + ")؛ مالیات منتقل نشد");
                }
            }
            // The invoice percent is the highest row percent, or 0 when there are no rows.
            data.TaxPercent = data.Rows.Select(r => r.TaxPercent).DefaultIfEmpty(0).Max();
        }

        static decimal SnapPercent(decimal p)
        {
            decimal r = Math.Round(p, 0, MidpointRounding.AwayFromZero);
            // Values within 0.2 of a whole number snap to it: 8.93 becomes 9. Others keep two
            // decimals: 8.75 stays 8.75.
            return Math.Abs(p - r) < 0.2m ? r : Math.Round(p, 2, MidpointRounding.AwayFromZero);
        }

        static decimal DiscountOf(PdfInvoiceRow r)
        {
            // A stored amount comes first. A percent is used only when quantity and price are
            // known. Otherwise the result is 0.
            if (r.DiscountAmount > 0) return r.DiscountAmount;
            if (r.DiscountPercent > 0 && r.HasQty && r.HasPrice) return Math.Round(r.Qty * r.UnitPrice * r.DiscountPercent / 100, 2, MidpointRounding.AwayFromZero);
            return 0;
        }
    }
}
