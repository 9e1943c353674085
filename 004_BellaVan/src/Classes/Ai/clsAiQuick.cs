/*
 * Recognizes short Persian report requests without calling a model and turns them into chained
 * report commands. Try normalizes the input, lets clsAiReport.ListMatches claim spans first, then
 * the Rules patterns, then at most one period phrase, all in one shared used-mask. Any leftover
 * word outside Fillers makes Try return null. The reminder classes are plain field holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// جواب سریع بدون مدل برای گزارش‌گیری کوتاه.
    /// فقط وقتی بر می‌گردد که همه‌ی کلمات باقی‌مانده به فهرست کوچک «زوائد» محدود باشند.
    /// </summary>
    internal static class clsAiQuick
    {
        /// <summary>
        /// The lookarounds reject a match that touches another Arabic-block letter, so فروش matches
        /// alone but not inside فروشنده.
        /// </summary>
        private const string Begin = "(?<![\u0600-\u06FF])"; private const string End = "(?![\u0600-\u06FF])";
        private static Rule R(string type, string words)
        {
            return new Rule { Type = type, Words = new Regex(Begin + "(?:" + words + ")" + End, RegexOptions.Compiled) };
        }
        private static KeyValuePair<string, Regex> P(string key, string words)
        {
            return new KeyValuePair<string, Regex>(key, new Regex(Begin + "(?:" + words + ")" + End, RegexOptions.Compiled));
        }
        /// <summary>
        /// Order matters because earlier rules claim characters first: top_products and returns
        /// consume the فروش in پر فروش ترین or برگشت از فروش, so the sales rule adds no extra hit
        /// for them.
        /// </summary>
        private static readonly Rule[] Rules =
        {
            R("daily_summary",
              @"گزارش\s*(?:ی\s*)?کار(?:ها)?|خلاصه\s*(?:ی\s*)?(?:کار|وضعیت|عملکرد|حساب\s*ها)|خلاصه|چه\s*خبر|وضعیت\s*(?:ی\s*)?کار"),
            R("top_products",
              @"پر\s*فروش\s*ترین\s*(?:کالا|کالاها|اجناس|محصولات)?|(?:کالا|کالاها|کالاهای|اجناس|محصولات)\s*(?:ی\s*)?پر\s*فروش"),
            R("returns",
              @"(?:برگشتی|مرجوعی|برگشت\s*از\s*فروش|برگشت\s*از\s*خرید)(?:\s*ها|\s*های)?"),
            R("sales", @"فروش(?:\s*ها|\s*های|مون|امون|م)?"),
            R("purchases", @"خرید(?:\s*ها|\s*های|امون|مون)?"),
            R("receipts", @"(?:دریافتی|وصولی)(?:\s*ها|\s*های)?|دریافت\s*ها"),
            R("payments", @"پرداختی(?:\s*ها|\s*های)?|پرداخت\s*ها"),
            R("cash_bank",
              @"موجودی\s*(?:ی\s*)?(?:صندوق|بانک|بانک\s*ها|نقد|نقدی|حساب\s*های\s*بانکی)(?:\s*(?:و|،)\s*(?:صندوق|بانک|بانک\s*ها))?"),
            R("profit", @"سود\s*(?:و\s*)?(?:زیان|ضرر)|سود|زیان|سوددهی|سود\s*دهی"),
            R("expenses", @"(?:هزینه|مخارج)(?:\s*ها|\s*های)?"),
            R("due_checks", @"(?:چک|چک\s*ها|چکها|چک\s*های|چکهای)\s*(?:ی\s*)?(?:سررسید|سر\s*رسید)(?:\s*شده)?|سررسید\s*(?:ی\s*)?(?:چک|چک\s*ها|چکها)")
        };
        private static readonly KeyValuePair<string, Regex>[] Periods =
        {
            P("today", @"امروز(?:مون)?"), P("yesterday", @"دیروز(?:مون)?"),
            P("this_week", @"این\s*هفته|هفته\s*(?:ی\s*)?جاری"), P("last_week", @"هفته\s*(?:ی\s*)?(?:قبل|گذشته|پیش)"),
            P("this_month", @"این\s*ماه|ماه\s*(?:ی\s*)?جاری"), P("last_month", @"ماه\s*(?:ی\s*)?(?:قبل|گذشته|پیش)"),
            P("this_year", @"امسال|این\s*سال|سال\s*(?:ی\s*)?جاری"), P("last_year", @"پارسال|سال\s*(?:ی\s*)?(?:قبل|گذشته|پیش)")
        };
        /// <summary>
        /// Matched by exact ordinal comparison after normalization; phrases such as می شه appear as
        /// separate words because tokens are checked one at a time.
        /// </summary>
        private static readonly HashSet<string> Fillers = new HashSet<string>(
            ("و یا هم رو را لطفا لطفاً خواهشا خواهشاً سلام بگو بگید بگین بگویید بده بدید بدین بدهید بفرست بفرستید بفرستین بیار بیارید بیارین نشون نشان اعلام چقدر چقدره چنده چند چیه چی چطور چطوره چطوریه چه چیست شد شده بود هست است داریم داشتیم گزارش گزارشی لیست فهرست میزان مبلغ جمع کل مجموع کلی برام برامون برای به من ما مون ی ها های ای وضعیت میشه می شه میخوام می خوام میخواستم خواستم ببینم بدونم دقیقا دقیقاً الان تا حالا").Split(' '),
            StringComparer.Ordinal);
        private static readonly Regex Token = new Regex(@"[^\s،,.؟?!؛;:«»""()\-]+", RegexOptions.Compiled);
        private sealed class Rule { public string Type; public Regex Words; }

        public static AiCommand Try(string said)
        {
            // Zero-width non-joiners become spaces, and Arabic yeh and kaf become Persian forms,
            // so patterns and Fillers need one spelling.
            string text = clsAiMatch.Latin(said ?? "").Replace("\u200C", " ").Replace('ي', 'ی').Replace('ك', 'ک');
            if (text.Trim().Length == 0 || text.Length > 160) return null;
            bool[] used = new bool[text.Length];
            var hits = new List<Tuple<string, int>>();
            foreach (var h in clsAiReport.ListMatches(said))
            {
                // A span reaching past the normalized text cannot be mapped onto used, so the
                // quick path gives up.
                if (h.Item2 + h.Item3 > text.Length) return null;
                Mark(used, h.Item2, h.Item3);
                hits.Add(Tuple.Create(h.Item1, h.Item2));
            }
            foreach (var rule in Rules)
                foreach (Match m in rule.Words.Matches(text))
                    if (!Enumerable.Range(m.Index, m.Length).Any(i => used[i]))
                    { Mark(used, m.Index, m.Length); if (!hits.Any(f => f.Item1 == rule.Type)) hits.Add(Tuple.Create(rule.Type, m.Index)); }
            if (hits.Count == 0) return null;
            string period = "";
            foreach (var p in Periods)
                foreach (Match m in p.Value.Matches(text))
                    if (!Enumerable.Range(m.Index, m.Length).Any(i => used[i]))
                    {
                        // Repeating one period is accepted, but two different ones, such as امروز
                        // and دیروز, return null.
                        if (period.Length > 0 && period != p.Key) return null;
                        period = p.Key; Mark(used, m.Index, m.Length);
                    }
            char[] rest = text.ToCharArray();
            // Claimed characters are blanked so only unclaimed words reach the filler check.
            for (int i = 0; i < rest.Length; i++) if (used[i]) rest[i] = ' ';
            foreach (Match m in Token.Matches(new string(rest)))
                if (!Fillers.Contains(m.Value)) return null;
            // Commands follow the order topics appear in the text and share the single period,
            // which is empty when none was said.
            var queries = hits.OrderBy(f => f.Item2)
                .Select(f => new AiCommand
                {
                    Action = "report", Heard = said.Trim(), Local = true,
                    Raw = "(جواب سریع بدون مدل: " + f.Item1 + (period.Length > 0 ? ", " + period : "") + ")",
                    Query = new AiReportQuery { Type = f.Item1, Period = period }
                }).ToList();
            AiCommand first = queries[0];
            // The first command carries the others in Next, so one request can cover several
            // topics.
            first.Next = queries.Skip(1).ToList();
            return first;
        }
        /// <summary>
        /// Stops at the end of used, so an overlong span is clipped.
        /// </summary>
        private static void Mark(bool[] used, int index, int length) { for (int i = index; i < index + length && i < used.Length; i++) used[i] = true; }
    }

    internal sealed class AiReminder
    {
        public string Text = "";
        public string When = "";
        public string Via = "";
    }
    /// <summary>
    /// Ok defaults to false and both strings to empty, so an unfilled result reads as a failure
    /// with no text.
    /// </summary>
    internal sealed class AiReminderResult
    {
        public bool Ok;
        public string Text = "";
        public string Speech = "";
    }
}
