/*
 * Turns a free-form Persian report request into an AiReportFilter and applies it to report rows
 * and answers. The filter holds numeric bounds with strictness, a field, a row limit, a sort
 * order, stale days and a group. ParseFilter normalises the text, then Ranges walks its words with
 * At and AmountAt and hands each bound to Bound, while Limits and Stale read row counts and idle
 * periods with regexes. Fit later drops filter parts that don't suit the query type, the Filter
 * overloads narrow and sort rows, and Condition turns the filter back into shown and spoken
 * wording. ListSpans finds which list reports a sentence names and where, and Segments,
 * SegmentStarts and Remainder cut the sentence at those places.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BellaVan.Core;
using Telerik.WinControls;
using BellaVan.Forms_Report;

namespace BellaVan.Classes.Ai
{
    internal static partial class clsAiReport
    {
        /// <summary>
        /// Maps each report type to its slice of the sentence, from its segment start up to the
        /// next span's start or the end of the text. When a type appears twice only its first slice
        /// is kept. Spans must be in index order, as ListSpans returns them.
        /// </summary>
        private static Dictionary<string, string> Segments(string said, List<ListSpan> spans)
        {
            var output = new Dictionary<string, string>();
            var starts = SegmentStarts(said, spans);
            for (var i = 0; i < spans.Count; i++)
            {
                var end = i + 1 < spans.Count ? starts[i + 1] : said.Length;
                if (!output.ContainsKey(spans[i].Type)) output[spans[i].Type] = said.Substring(starts[i], Math.Max(0, end - starts[i]));
            }
            return output;
        }


        /// <summary>
        /// Each span's start is the position of the last Conjunction match in the gap between the
        /// previous span's end and this span, so a linking word travels with the report after it.
        /// With no match the gap's own start is used. Example: the gap runs from 10 to 20 and
        /// matches fall at gap offsets 2 and 6, so the start is 16.
        /// </summary>
        private static List<int> SegmentStarts(string said, List<ListSpan> spans)
        {
            var output = new List<int>();
            var previousEnd = 0;
            foreach (var span in spans)
            {
                var start = previousEnd;
                // Each match overwrites start, so only the last conjunction in the gap counts; a
                // span lying before previousEnd gives an empty gap through Math.Max.
                foreach (Match conjunction in Regex.Matches(said.Substring(previousEnd, Math.Max(0, span.Index - previousEnd)), Conjunction)) start = previousEnd + conjunction.Index;
                output.Add(start);
                previousEnd = span.Index + span.Length;
            }
            return output;
        }


        /// <summary>
        /// Returns what was said before the first report phrase and its linking word, or the whole
        /// text when no report was found.
        /// </summary>
        private static string Remainder(string said, List<ListSpan> spans)
        {
            if (spans.Count == 0) return said;
            var starts = SegmentStarts(said, spans);
            return said.Substring(0, starts[0]);
        }


        // هر عدد داخل متن، یک بار وزن و مقدارش خوانده می‌شود تا 15 میلیون
        // به «بین 1 و 5 میلیون» تبدیل نشود.
        public static AiReportFilter ParseFilter(string text)
        {
            var filter = new AiReportFilter();
            // Digits are made Latin, Arabic ye and kaf become their Persian forms, the zero-width
            // non-joiner becomes a space and a spelling variant is unified, so the later word
            // lists and regexes only need one spelling.
            var said = clsAiMatch.Latin(text ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Replace("\u200C", " ").Replace("پائین", "پایین");
            // Whitespace runs collapse to single spaces and two split compounds are written
            // joined, so phrase lists only have to hold the joined form.
            said = Regex.Replace(said, "\\s+", " ").Replace("پر فروش", "پرفروش").Replace("پر خرید", "پرخرید").Trim();
            said = Joined.Replace(said, "$1$2");
            if (said.Length == 0) return filter;

            // Ranges gets the words with punctuation turned into spaces, while Limits, Stale and
            // GroupRule run on the punctuated sentence.
            Ranges(filter, clsAiMatch.Words(Punctuation.Replace(said, " ")));
            Limits(filter, said);
            Stale(filter, said);
            var group = GroupRule.Match(said);
            // A group is accepted only when its first word is not a number word, so a number
            // caught by GroupRule is never taken as a group name.
            if (group.Success && !clsAiMatch.IsNumberWord(group.Groups["g"].Value.Split(' ')[0])) filter.Group = group.Groups["g"].Value.Trim();
            return filter;
        }


        /// <summary>
        /// At each index it tries, in order: a strict maximum, an inclusive maximum, a strict
        /// minimum, an inclusive minimum, a two-amount range, and finally a lone number followed by
        /// an after-word. The first phrase that is followed by an amount wins. A later bound on the
        /// same side overwrites an earlier one.
        /// </summary>
        private static void Ranges(AiReportFilter filter, string[] w)
        {
            for (var i = 0; i < w.Length; i++)
            {
                int n;
                // At returns the phrase length and the amount is read right after the phrase; if
                // no amount follows, control falls through to the next phrase list.
                if ((n = At(w, i, MaxWords)) > 0)
                {
                    var max = AmountAt(w, i + n);
                    if (max != null)
                    {
                        Bound(filter, max, w, i, false, true);
                        // The loop's own increment then lands on the first word after the amount,
                        // so its number words are never read a second time.
                        i = max.End - 1;
                        continue;
                    }
                }
                if ((n = At(w, i, MaxInclusive)) > 0)
                {
                    var max = AmountAt(w, i + n);
                    if (max != null)
                    {
                        Bound(filter, max, w, i, false, false);
                        i = max.End - 1;
                        continue;
                    }
                }
                if ((n = At(w, i, MinWords)) > 0)
                {
                    var min = AmountAt(w, i + n);
                    if (min != null)
                    {
                        Bound(filter, min, w, i, true, true);
                        i = min.End - 1;
                        continue;
                    }
                }
                if ((n = At(w, i, MinInclusive)) > 0)
                {
                    var min = AmountAt(w, i + n);
                    if (min != null)
                    {
                        Bound(filter, min, w, i, true, false);
                        i = min.End - 1;
                        continue;
                    }
                }
                if ((n = At(w, i, RangeWords)) > 0)
                {
                    var first = AmountAt(w, i + n);
                    // A range needs a connecting word right after the first amount; otherwise the
                    // words are left for the lone-number check below.
                    if (first != null && first.End < w.Length && (w[first.End] == "و" || w[first.End] == "تا"))
                    {
                        var second = AmountAt(w, first.End + 1);
                        if (second != null)
                        {
                            // «دو و نیم میلیون» یک مقدار کامل است، اما «دو تا سه میلیون» بازه.
                            if (first.Multiplier == 0 && second.Multiplier > 0 && first.Value * second.Multiplier <= second.Value) first.Value *= second.Multiplier;
                            // A first amount with no unit borrows the second's unit and money
                            // factor. Example: in a range given in tomans while the display unit
                            // is rials, a bare 2 is scaled by 10 just like the second value.
                            if (first.Unit.Length == 0)
                            {
                                first.Unit = second.Unit;
                                first.Value *= MoneyFactor(second.Unit);
                            }
                            if (first.Field.Length == 0) first.Field = second.Field;
                            // The smaller value becomes the inclusive minimum and the larger the
                            // inclusive maximum, so a range said in reverse order still works.
                            // Both bounds use the range word's index for field detection.
                            Bound(filter, first.Value <= second.Value ? first : second, w, i, true, false);
                            Bound(filter, first.Value <= second.Value ? second : first, w, i, false, false);
                            i = second.End - 1;
                            continue;
                        }
                    }
                }
                // عدد تنها هنم باید پس/بیش/بالا/پایین را پس از خود داشته باشد.
                if (clsAiMatch.IsNumberWord(w[i]) && (i == 0 || !clsAiMatch.IsNumberWord(w[i - 1])) && AmountAt(w, i) is SaidNumber amount)
                {
                    // After-words for a minimum give an inclusive minimum, otherwise after-words
                    // for a maximum give an inclusive maximum. With neither, nothing is set, but
                    // the number is still skipped.
                    if ((n = At(w, amount.End, AfterMin)) > 0) Bound(filter, amount, w, i, true, false);
                    else if ((n = At(w, amount.End, AfterMax)) > 0) Bound(filter, amount, w, i, false, false);
                    i = amount.End - 1;
                }
            }
        }


        /// <summary>
        /// Sets one side's value and strictness, then picks the field. A money amount becomes price
        /// when a price word is among the three words before the bound phrase. An amount with no
        /// field takes the earliest price or quantity word in that window. An empty field leaves
        /// filter.Field as it was.
        /// </summary>
        private static void Bound(AiReportFilter filter, SaidNumber amount, string[] w, int index, bool min, bool strict)
        {
            if (min) { filter.Min = amount.Value; filter.MinStrict = strict; }
            else { filter.Max = amount.Value; filter.MaxStrict = strict; }
            var field = amount.Field;
            // Example: with index 1 only w[0] is checked; with index 0 the range is empty and
            // nothing is checked.
            if (field == "amount" && Enumerable.Range(Math.Max(0, index - 3), Math.Min(3, index)).Any(j => PriceWords.Contains(w[j]))) field = "price";
            for (var j = Math.Max(0, index - 3); j < index && field.Length == 0; j++)
                field = PriceWords.Contains(w[j]) ? "price" : QuantityWords.Contains(w[j]) ? "quantity" : field;
            if (field.Length > 0) filter.Field = field;
        }


        /// <summary>
        /// Returns the length of the first phrase whose words equal w from position i onward, or 0,
        /// so the order inside each phrase list decides between overlapping phrases.
        /// </summary>
        private static int At(string[] w, int i, string[][] phrases)
        {
            foreach (var p in phrases) if (i + p.Length <= w.Length && !p.Where((x, j) => w[i + j] != x).Any()) return p.Length;
            return 0;
        }


        /// <summary>
        /// Reads the longest run of number words starting at i, letting a connecting word sit
        /// between two of them only where JoinsNext allows. It remembers the last multiplier word
        /// in the run, and NumberValue values the whole run as one phrase.
        /// </summary>
        private static SaidNumber AmountAt(string[] w, int i)
        {
            if (i >= w.Length || !clsAiMatch.IsNumberWord(w[i])) return null;
            int end = i; decimal multiplier = 0;
            while (end < w.Length)
            {
                if (clsAiMatch.IsNumberWord(w[end])) { if (clsAiMatch.MultiplierOf(w[end]) > 0) multiplier = clsAiMatch.MultiplierOf(w[end]); end++; continue; }
                // This keeps "two and a half million" as one number, while two small numbers
                // joined the same way stay separate amounts for a range.
                if (w[end] == "و" && end > i && end + 1 < w.Length && clsAiMatch.IsNumberWord(w[end + 1]) && JoinsNext(w[end - 1], w[end + 1])) { end++; continue; }
                break;
            }
            var amount = new SaidNumber { Value = clsAiMatch.NumberValue(string.Join(" ", w.Skip(i).Take(end - i))), End = end, Multiplier = multiplier };
            // A number followed by a time unit is rejected, so a period such as a count of days is
            // never read as a bound.
            if (end < w.Length && TimeUnits.Contains(w[end])) return null;
            // A following money unit marks the amount as money, scales it to the display unit and
            // is consumed. A quantity unit marks it as a quantity and is consumed too, except when
            // the word is the range connector followed by another number; then it is left for
            // Ranges.
            if (end < w.Length && MoneyUnits.Contains(w[end])) { amount.Unit = w[end]; amount.Field = "amount"; amount.Value *= MoneyFactor(w[end]); amount.End = end + 1; }
            else if (end < w.Length && QuantityUnits.Contains(w[end]))
                if (w[end].StartsWith("تا") && end + 1 < w.Length && clsAiMatch.IsNumberWord(w[end + 1])) { }
                else { amount.Field = "quantity"; amount.End = end + 1; }
            // A multiplier with no unit, such as a bare million, is still taken as money.
            if (amount.Field.Length == 0 && multiplier > 0) amount.Field = "amount";
            // A zero result is rejected unless the first word itself is zero, written as a word or
            // a digit.
            return amount.Value > 0 || w[i] == "صفر" || w[i] == "0" ? amount : null;
        }


        /// <summary>
        /// Joins after a multiplier word or the hundred word and before the half word. Otherwise
        /// two spelled words join only when the first is at least 20 and the second is smaller than
        /// both the first and 10 (first under 100) or 100. Example: 20 and 5 join to 25, 300 and 40
        /// join, 5 and 3 do not, and digits never join by this last rule.
        /// </summary>
        private static bool JoinsNext(string prev, string next)
        {
            if (clsAiMatch.MultiplierOf(prev) > 0 || prev == "صد") return true;
            var previous = clsAiMatch.NumberValue(prev);
            var following = clsAiMatch.NumberValue(next);
            return next == "نیم" || (!prev.Any(char.IsDigit) && !next.Any(char.IsDigit) && previous >= 20 && following < previous && following < (previous >= 100 ? 100 : 10));
        }


        /// <summary>
        /// With tomans as the display unit a rial amount is multiplied by 0.1; with any other
        /// display unit a toman amount is multiplied by 10; everything else, null included, gives
        /// 1. StartsWith lets inflected unit words count.
        /// </summary>
        private static decimal MoneyFactor(string unit)
        {
            var division = Unit == "تومان";
            return (unit ?? "").StartsWith("توم") && !division ? 10 : (unit ?? "").StartsWith("ریال") && division ? 0.1M : 1M;
        }


        /// <summary>
        /// The first LimitRules match with a positive count sets Limit, capped at MaxLimit, and a
        /// last or final word in group w makes the order ascending.
        /// </summary>
        private static void Limits(AiReportFilter filter, string said)
        {
            foreach (var rule in LimitRules)
                if (rule.Match(said) is { Success: true } match && clsAiMatch.NumberValue(match.Groups["n"].Value) is var count && count > 0)
                {
                    filter.Limit = (int)Math.Min(MaxLimit, count);
                    if (match.Groups["w"].Value == "آخر" || match.Groups["w"].Value == "پایانی") filter.Order = -1;
                    break;
                }
            // Lowest words force ascending order. Highest words set descending only while no order
            // is set, so lowest wins when both appear.
            if (LowestWords.IsMatch(said)) filter.Order = -1;
            else if (filter.Order == 0 && HighestWords.IsMatch(said)) filter.Order = 1;
        }


        private static void Stale(AiReportFilter filter, string said)
        {
            if (StaleRules.Match(said) is not { Success: true } match) return;
            var raw = match.Groups["n"].Value;
            // A missing count, or the colloquial word for one, counts as 1.
            var count = raw.Length == 0 || raw == "یه" ? 1M : clsAiMatch.NumberValue(raw);
            var unit = match.Groups["u"].Value;
            // A week counts 7 days and a year 365; any other unit counts as a single day.
            var day = unit == "هفته" ? 7 : unit == "ماه" ? ListRows : unit == "سال" ? 365 : 1;
            // The count is raised to at least 1 and the total capped at 3650 days. Example: three
            // years give 1095 days, while twenty years are capped at 3650.
            filter.StaleDays = (int)Math.Min(3650M, Math.Max(1M, count) * day);
        }


        /// <summary>
        /// Stock-style lists read a money bound as price, and TopProducts reads a price bound as
        /// money. Every other type drops the field along with any quantity bound. A group survives
        /// only for stock-style lists, and stale days only for the person lists.
        /// </summary>
        private static void Fit(AiReportQuery q)
        {
            q.Filter ??= new AiReportFilter();
            var f = q.Filter;
            // && binds tighter than ||, so the empty-product check applies to Stock alone; the
            // same holds for PartyBalance on the next line.
            var stock = q.Type == StockSummary || q.Type == ProductList || q.Type == Stock && q.Product.Trim().Length == 0;
            var people = q.Type == Debtors || q.Type == Creditors || q.Type == Balances || q.Type == PersonList || q.Type == PartyBalance && q.Party.Trim().Length == 0;
            if (stock) { if (f.Field == "amount") f.Field = "price"; }
            else if (q.Type == TopProducts)
            {
                if (f.Field == "price") f.Field = "amount";
            }
            else
            {
                if (f.Field == "quantity") f.Min = f.Max = null;
                f.Field = "";
            }
            if (!stock) f.Group = "";
            if (!people) f.StaleDays = 0;
        }


        /// <summary>
        /// The range is tested on the absolute balance, so creditors' negative totals are compared
        /// with positive bounds. Stale filtering keeps people with no last payment or receipt date,
        /// or one on or before today minus StaleDays. Rows are sorted by absolute balance,
        /// ascending only when f.Ascending is set.
        /// </summary>
        private static List<CustomerTotalAmountResult> Filter(List<CustomerTotalAmountResult> rows, AiReportFilter f, DateTime today)
        {
            IEnumerable<CustomerTotalAmountResult> output = rows;
            if (f.HasRange && f.On("amount", "amount")) output = output.Where(c => f.Pass(Math.Abs(c.CustomerTotalAmount ?? 0M)));
            if (f.StaleDays > 0)
            {
                var cutoff = today.AddDays(-f.StaleDays);
                output = output.Where(c => c.LastPayAndReceiptDate == null || c.LastPayAndReceiptDate.Value.Date <= cutoff);
            }
            return (f.Ascending ? output.OrderBy(c => Math.Abs(c.CustomerTotalAmount ?? 0M)) : output.OrderByDescending(c => Math.Abs(c.CustomerTotalAmount ?? 0M))).ToList();
        }


        /// <summary>
        /// With Order 0 the input order is kept; nothing runs until ToList.
        /// </summary>
        private static List<T> Filter<T>(IEnumerable<T> rows, AiReportFilter f, Func<T, decimal> value)
        {
            var output = f.HasRange ? rows.Where(x => f.Pass(value(x))) : rows;
            if (f.Order < 0) output = output.OrderBy(value);
            else if (f.Order > 0) output = output.OrderByDescending(value);
            return output.ToList();
        }


        private static int Rows(AiReportFilter f, int fallback) { return f.Limit > 0 ? f.Limit : fallback; }


        /// <summary>
        /// Returns the filter as a phrase that begins with a space and joins its parts with a
        /// Persian comma, or an empty string for a null or empty filter. The fallback is used when
        /// the filter has no field. Quantities are shown with a count word, and money is spoken in
        /// words or shown with up to two decimals plus Unit. Both bounds together give a between
        /// phrase, and a single bound is worded by its strictness.
        /// </summary>
        private static string Condition(AiReportFilter f, string fallback, bool spoken, string quantityTitle = "تعداد")
        {
            if (f == null) return "";
            var field = f.Field.Length > 0 ? f.Field : fallback;
            Func<decimal, string> Value = x => field == "quantity" ? (spoken ? Say.Words(x) : Quantity(x)) + " عدد" : spoken ? SpokenMoney(x) : x.ToString("#,0.##", CultureInfo.InvariantCulture) + " " + Unit;
            var prefix = field == "price" ? "با قیمت " : field == "quantity" ? "با " + quantityTitle + " " : "";
            var output = new List<string>();
            if (f.Min != null && f.Max != null) output.Add(prefix + "بین " + Value(f.Min.Value) + " و " + Value(f.Max.Value));
            else if (f.Max != null) output.Add(prefix + (f.MaxStrict ? "کمتر از " : "حداکثر ") + Value(f.Max.Value));
            else if (f.Min != null) output.Add(prefix + (f.MinStrict ? "بیشتر از " : "حداقل ") + Value(f.Min.Value));
            if (f.StaleDays > 0) output.Add("بدون دریافت و پرداخت در " + (spoken ? clsSayadPrint.NumberWords(f.StaleDays) : Digits(f.StaleDays)) + " روز گذشته");
            if (f.Group.Length > 0) output.Add("در گروه «" + f.Group + "»");
            return output.Count == 0 ? "" : " " + string.Join("، ", output);
        }


        /// <summary>
        /// The period comes from Resolve, with this month as the default. The end moves one day
        /// forward and the query uses &lt;, so the whole last day is included. The query type
        /// chooses the invoice kinds, title and daily book, and any type not named falls to the
        /// default branch.
        /// </summary>
        private static AiReportAnswer InvoiceList(AiReportQuery q, AccessCheck access, DateTime today)
        {
            var r = Resolve(q, today, "this_month");
            var start = r.From;
            var end = r.To.AddDays(1);
            const int exist = 1;
            byte[] kinds;
            string title; int book;
            switch (q.Type)
            {
                case Purchases: kinds = new byte[] { 1 }; title = "فاکتورهای خرید"; book = 3; break;
                case Returns: kinds = new byte[] { 4, 3 }; title = "برگشتی‌ها"; book = 4; break;
                default: kinds = new byte[] { 2 }; title = "فاکتورهای فروش"; book = 2; break;
            }
            var f = q.Filter;
            var min = f.Min; var max = f.Max;
            // Rows come newest first, with document number breaking ties on the same date.
            var rows = Db.Read(d => d.TblInvoices.Where(x => kinds.Contains(x.InvoiceType) && x.InvoiceDate >= start && x.InvoiceDate < end && x.Recycle == exist && (!min.HasValue || x.TotalAmount >= min) && (!max.HasValue || x.TotalAmount <= max)).OrderByDescending(x => x.InvoiceDate).ThenByDescending(x => x.DocumentNumber).ToList());
            // && binds tighter than ||: rows are re-sorted by total when an order was asked for,
            // or when a limit was given without a range.
            if (f.Order != 0 || f.Limit > 0 && !f.HasRange) rows = (f.Order < 0 ? rows.OrderBy(x => x.TotalAmount) : rows.OrderByDescending(x => x.TotalAmount)).ToList();
            var condition = Condition(f, "amount", false, "تعداد");
            var spokenCondition = Condition(f, "amount", true, "تعداد");
            var rank = f.Order < 0 ? "کوچک‌ترین " : !f.HasRange ? "بزرگ‌ترین " : "";
            var say = new Say();
            if (rows.Count == 0) say.T(title + condition + " در " + r.Text + " پیدا نشد.", title + spokenCondition + " در " + r.Spoken + " پیدا نشد.");
            else
            {
                // The total and count cover every matching row; only the first Rows(f, ListRows)
                // invoices are listed, and the rest are summed up as a count.
                var show = Rows(f, ListRows);
                say.T(rank + title + condition + " " + r.Text, rank + title + spokenCondition + " " + r.Spoken).T(": ").Count(rows.Count, "فاکتور").T(" به جمع ").Money(rows.Sum(x => x.TotalAmount));
                var n = 0;
                foreach (var x in rows.Take(show))
                {
                    var customer = (x.CustomerName ?? "").Trim();
                    say.Shown("\n• " + clsDateInput.ToText(x.InvoiceDate) + " — " + customer + " — شماره " + x.DocumentNumber.ToString(CultureInfo.InvariantCulture) + ": ").ShownMoney(x.TotalAmount);
                    // Only the first three invoices are read aloud, the first after a full stop
                    // and the others after commas.
                    if (++n <= 3) say.Spoken((n == 1 ? ".\n" : "، ") + customer + " ").Spoken(SpokenMoney(x.TotalAmount));
                }
                if (rows.Count > show) say.Shown("\nو " + Digits(rows.Count - show) + " فاکتور دیگر");
            }
            var answer = say.Answer();
            answer.OpenTitle = clsDailyBooks.Find(book).Title;
            // The button opens the same daily book over the resolved period r.
            answer.Open = owner => OpenDailyBook(owner, book, r);
            return answer;
        }


        /// <summary>
        /// Ascending order gives the lowest word; descending order or any limit gives the highest
        /// word; otherwise there is no rank word.
        /// </summary>
        private static string Rank(AiReportFilter f) { return f.Order < 0 ? "کمترین " : f.Order > 0 || f.Limit > 0 ? "بیشترین " : ""; }


        public static List<string> ListReports(string said) { return ListSpans(said).Select(f => f.Type).ToList(); }
        public static List<Tuple<string, int, int>> ListMatches(string said) { return ListSpans(said).Select(f => Tuple.Create(f.Type, f.Index, f.Length)).ToList(); }
        /// <summary>
        /// Normalises like ParseFilter but without collapsing spaces. Rules are tried in ListRules
        /// order, and every character of a match is claimed, so a later rule cannot overlap an
        /// earlier match. Only the first span of each type is kept, but later matches of that type
        /// still claim their characters.
        /// </summary>
        private static List<ListSpan> ListSpans(string said)
        {
            var s = clsAiMatch.Latin(said ?? "").Replace("\u200C", " ").Replace('ي', 'ی').Replace('ك', 'ک');
            var used = new bool[s.Length]; var output = new List<ListSpan>();
            foreach (var rule in ListRules)
                foreach (Match match in rule.Words.Matches(s))
                {
                    if (match.Length == 0 || Enumerable.Range(match.Index, match.Length).Any(i => used[i])) continue;
                    for (var i = match.Index; i < match.Index + match.Length; i++) used[i] = true;
                    if (!output.Any(f => f.Type == rule.Type)) output.Add(new ListSpan { Index = match.Index, Length = match.Length, Type = rule.Type });
                }
            // Debtor and creditor spans within 60 characters of a balances span are dropped in its
            // favour.
            foreach (var balance in output.Where(f => f.Type == Balances).ToList()) output.RemoveAll(f => (f.Type == Debtors || f.Type == Creditors) && Math.Abs(f.Index - balance.Index) <= 60);
            // IsInactiveQuestion looks at the original text, and when it holds, the top-customers
            // span is removed.
            if (IsInactiveQuestion(said)) output.RemoveAll(f => f.Type == TopCustomers);
            return output.OrderBy(f => f.Index).ToList();
        }


        /// <summary>
        /// True when the query lacks its subject (party or product), or when its type is one of the
        /// listed list reports. Sales qualifies only when the sentence also names top customers,
        /// and any other type only when Known is false for it.
        /// </summary>
        public static bool IsReplaceable(AiReportQuery q, List<string> said)
        {
            switch (q.Type)
            {
                case Sales: return q.Party.Trim().Length == 0 && said.Contains(TopCustomers);
                case PartyBalance: return q.Party.Trim().Length == 0;
                case Stock: return q.Product.Trim().Length == 0;
                case ProductPrice: return q.Product.Trim().Length == 0;
                case StockSummary:
                case IdleAccounts:
                case TopCustomers:
                case Debtors:
                case Creditors:
                case Balances:
                case PersonList:
                case ProductList:
                case PreInvoices:
                    return true;
                default: return !Known(q.Type);
            }
        }


        /// <summary>
        /// Title returns the generic report word for types it does not recognise.
        /// </summary>
        private static bool Known(string type) { return Title(type) != "گزارش"; }


        /// <summary>
        /// Requires the customer report permission. Persons are split by the sign of their balance,
        /// and each side is filtered with the same filter, so zero balances appear on neither side.
        /// The creditor total is negated so both totals print as positive. The net line appears
        /// only without a range, and each side lists up to 15 people or the limit.
        /// </summary>
        private static AiReportAnswer AllBalances(AiReportQuery q, AccessCheck access, DateTime today)
        {
            if (!access.Can("rep.customer.open")) return Denied(Balances);
            var f = q.Filter;
            var rows = Persons(access);
            var debtors = Filter(rows.Where(c => c.CustomerTotalAmount > 0).ToList(), f, today);
            var creditors = Filter(rows.Where(c => c.CustomerTotalAmount < 0).ToList(), f, today);
            var debtorTotal = debtors.Sum(c => c.CustomerTotalAmount ?? 0M);
            var creditorTotal = -creditors.Sum(c => c.CustomerTotalAmount ?? 0M);
            var condition = Condition(f, "amount", false); var spokenCondition = Condition(f, "amount", true);
            var say = new Say();
            if (debtors.Count == 0 && creditors.Count == 0) say.T(f.Any ? "شخصی" + condition + " بدهکار یا بستانکار نیست." : "حساب همه اشخاص تسویه است.", f.Any ? "شخصی" + spokenCondition + " بدهکار یا بستانکار نیست." : "حساب همه اشخاص تسویه است.");
            else
            {
                say.T("مانده حساب اشخاص" + condition + ":", "مانده حساب اشخاص" + spokenCondition).Line()
                   .T("بدهکاران: ").Money(debtorTotal).T(" (").Count(debtors.Count, "شخص").T(")").Line()
                   .T("بستانکاران: ").Money(creditorTotal).T(" (").Count(creditors.Count, "شخص").T(")");
                if (!f.HasRange)
                    say.Line().T(debtorTotal >= creditorTotal ? "خالص طلب ما: " : "خالص بدهی ما: ").Money(Math.Abs(debtorTotal - creditorTotal));
                PersonRows(say, "بدهکاران", debtors, Rows(f, 15));
                PersonRows(say, "بستانکاران", creditors, Rows(f, 15));
            }
            var answer = say.Answer();
            answer.OpenTitle = "مانده حساب اشخاص";
            answer.Open = owner => ReportLists.CustomerTotals(ReportLists.PersonTotals(), ReportLists.CustomerFilter.All).Show(owner);
            return answer;
        }

        private static List<CustomerTotalAmountResult> Persons(AccessCheck access)
        {
            // Only accounts with CustomerCod above 100 that the user may access are kept; the rest
            // are dropped after the read.
            return Db.Read(db => ReportLists.PersonTotals(db)).Where(c => c.CustomerCod > 100 && access.CanUseAccount(c.customerId)).ToList();
        }
    }
}
