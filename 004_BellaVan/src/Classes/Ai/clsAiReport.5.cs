/*
 * Answers report questions by building a written and a spoken reply for each: product sales and
 * purchases, list prices, pre-invoices, currency and gold rates, and one person's ledger. Most
 * answer methods follow the same path: check access, let Pick settle which product or person is
 * meant (or return its clarifying question), resolve a date range, query through Db.Read, build
 * the text with Say, and then set OpenTitle and Open so the matching form can be opened. Rate
 * answers read quotes from RateData, which keeps rateCache and rateCachedAt under rateLock.
 * RateReport and StatementSaidRange also read the whole sentence from lastSaid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaVan.Core;
using BellaVan.Forms_Report;
using BellaVan.Frm_Panel;
using RateMatch = System.Text.RegularExpressions.Match;
using NetEnc = System.Text.Encoding;

namespace BellaVan.Classes.Ai
{
    internal static partial class clsAiReport
    {
        /// <summary>
        /// Sums quantity and tax-and-discount amount per invoice type for one product over the
        /// resolved range, which defaults to the current month, and reads the sale and purchase
        /// groups back out of that list.
        /// </summary>
        private static AiReportAnswer ProductStats(AiReportQuery q, AccessCheck access,
            clsAiMatch match, DateTime today)
        {
            if (!access.Can("rep.product.open")) return Denied(Stock);
            // Pick searches up to 8 candidates; when it returns an answer, that question or
            // refusal is returned unchanged, and otherwise product holds the chosen match.
            AiMatch product; AiReportAnswer ask = Pick(match.Products(ProductItem(q.Product), 8),
                q.Product, "کالایی", out product, t => match.Products(ProductItem(t), 8));
            if (ask != null) return ask;
            long productId = product.ID; string name = product.Title.Trim();
            Range range = Resolve(q, today, "this_month");
            // The end is the day after To and is compared with a strict less-than, so invoices at
            // any time on the last day count; for example, To on the 10th gives end at midnight on
            // the 11th.
            DateTime start = range.From; DateTime end = range.To.AddDays(1);
            // Only invoices whose Recycle equals exist and whose type is sale or buy are read, and
            // the grouping leaves at most one row per type.
            const int exist = 1, sale = 2, buy = 1; const decimal count = 0;
            var data = Db.Read(db =>
                (from rec in db.TblInvoiceDetails
                 where rec.ProductID == productId && rec.TblInvoice.Recycle == exist
                    && (rec.TblInvoice.InvoiceType == sale || rec.TblInvoice.InvoiceType == buy)
                    && rec.TblInvoice.InvoiceDate >= start && rec.TblInvoice.InvoiceDate < end
                 group rec by rec.TblInvoice.InvoiceType into g
                 select new { ProductType = (int)g.Key, Quantity = g.Sum(x => x.Quantity), Amount = g.Sum(x => x.TotalAmountTaxDiscount) })
                    .ToList());
            // The literal 2 and 1 match the sale and buy constants; a type with no invoices in the
            // range has no group, so its variable is null.
            var sold = data.FirstOrDefault(r => r.ProductType == 2);
            var bought = data.FirstOrDefault(r => r.ProductType == 1);
            var say = new Say().T("موجودی " + name + ": ", "موجودی " + name + " ").Quantity(count);
            if (sold != null) say.Line().T("فروش " + range.Text + ": ",
                "فروش " + range.Spoken + " ").Quantity(sold.Quantity).T(" به مبلغ ").Money(sold.Amount);
            else say.Line().T("در " + range.Text + " فروشی نداشته است.",
                "در " + range.Spoken + " فروشی نداشته است.");
            // The purchase line needs both purchase rows and the view.cost permission; without
            // either, only the sales line is given.
            if (bought != null && access.Can("view.cost"))
                say.Line().T("خرید " + range.Text + ": ",
                    "خرید " + range.Spoken + " ").Quantity(bought.Quantity).T(" به مبلغ ")
                        .Money(bought.Amount);
            AiReportAnswer answer = say.Answer();
            answer.OpenTitle = "آمار کالا";
            // Open is a delegate, so the form is created only when the caller runs it with an
            // owner window.
            answer.Open = owner => new frmTotalProduct().Show(owner);
            return answer;
        }

        /// <summary>List prices need rep.product.open, nothing more.</summary>
        private static AiReportAnswer Price(AiReportQuery q, AccessCheck access, clsAiMatch match)
        {
            if (!access.Can("rep.product.open")) return Denied(ProductPrice);
            // A blank product text gets a question back before any search is made.
            if (q.Product.Trim().Length == 0) return Ask("قیمت کدام کالا را می‌خواهید؟");
            AiMatch product; AiReportAnswer ask = Pick(match.Products(ProductItem(q.Product), 8),
                q.Product, "کالایی", out product, t => match.Products(ProductItem(t), 8));
            if (ask != null) return ask;
            int[] kinds = SaleKinds;
            // PriceItems is built for the sale kinds, and this takes the row for the chosen
            // product's ID; it is null when that product has no row.
            PriceListItem row = PriceItems(kinds).FirstOrDefault(i => i.ProductID == product.ID);
            string name = product.Title.Trim();
            var say = new Say();
            // A missing row and a row whose prices are all zero or negative both give the same
            // no-price sentence.
            if (row == null || row.Prices.Values.All(p => p <= 0)) say.T(
                "برای " + name + " قیمت فروشی ثبت نشده است.");
            else
            {
                say.T("قیمت " + name + ":", "قیمت " + name + " ");
                bool first = true;
                // Kinds follow the order of SaleKinds and skip missing or non-positive prices;
                // each one is listed on screen, but only the first is spoken. For example, with
                // two priced kinds the screen shows both and the speech names one.
                foreach (int k in kinds.Where(k => row.Prices.ContainsKey(k) && row.Prices[k] > 0))
                {
                    say.Shown("\n• " + clsPriceList.KindName(k) + ": ").ShownMoney(row.Prices[k]);
                    if (first) say.Spoken(clsPriceList.KindName(k) + " ").Spoken(
                        SpokenMoney(row.Prices[k]));
                    first = false;
                }
                // Stock is added to the shown text only, never to the speech.
                say.Shown("\nموجودی: " + Quantity(row.Stock));
            }
            AiReportAnswer answer = say.Answer();
            answer.OpenTitle = "لیست قیمت کالا";
            answer.Open = owner => new frmPriceList().Show(owner);
            return answer;
        }

        private static AiReportAnswer PreInvoiceList(AiReportQuery q, AccessCheck access,
            DateTime today)
        {
            if (!access.Can("rep.preinvoice.open")) return Denied(PreInvoices);
            Range range = Resolve(q, today, "this_month");
            DateTime start = range.From; DateTime end = range.To.AddDays(1);
            const int exist = 1, pre = 6;
            // The database filters by Recycle, type, and date, and the sorting (newest date, then
            // highest document number) happens in memory after ToList.
            var rows = Db.Read(db =>
                    db.TblInvoices.Where(x => x.Recycle == exist && x.InvoiceType == pre
                        && x.InvoiceDate >= start && x.InvoiceDate < end)
                        .ToList())
                .OrderByDescending(x => x.InvoiceDate).ThenByDescending(x => x.DocumentNumber)
                .ToList();
            AiReportFilter filter = q.Filter;
            // The amount filter from the query is applied to TotalAmount before anything is
            // counted, so the count, the sum, and the list all describe the filtered rows.
            rows = Filter(rows, filter, x => x.TotalAmount);
            // The filter's condition phrase is built twice, once for the written sentence and once
            // for speech, and is inserted right after the noun.
            string word = Condition(filter, "amount", false, "تعداد");
            string spoken = Condition(filter, "amount", true, "تعداد");
            var say = new Say();
            if (rows.Count == 0) say.T(
                "در " + range.Text + " پیش‌فاکتوری" + word + " صادر نشده است.",
                "در " + range.Spoken + " پیش فاکتوری" + spoken + " صادر نشده است.");
            else
            {
                say.T("پیش‌فاکتورهای" + word + " " + range.Text, "پیش فاکتورهای" + spoken + " " +
                    range.Spoken).T(": ").Count(rows.Count, "پیش‌فاکتور").T(" به جمع ").Money(
                        rows.Sum(x => x.TotalAmount));
                // Rows caps the listed lines, 15 unless the filter says otherwise, while the count
                // and total above cover every filtered row.
                foreach (var row in rows.Take(Rows(
                    filter, 15))) say.Shown("\n• " + clsDateInput.ToText(row.InvoiceDate) +
                    " — " + (row.CustomerName ?? "").Trim() + ": ").ShownMoney(row.TotalAmount);
            }
            AiReportAnswer answer = say.Answer();
            answer.OpenTitle = "لیست پیش فاکتور";
            answer.Open = owner => new frmPreInvoiceList().Show(owner);
            return answer;
        }

        private static string Digits(int n)
        {
            // Groups thousands with commas in the invariant culture; for example, 1234567 becomes
            // "1,234,567".
            return n.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string Quantity(decimal q)
        {
            // Shows at most two decimals and drops trailing zeros; for example, 3.456 gives "3.46"
            // and 10.00 gives "10".
            return q.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A price always ends with the spoken unit.</summary>
        private static string SpokenMoney(decimal amount)
        {
            // The fraction is truncated, not rounded, before the number is turned into words;
            // 1999.9 is spoken as 1999 followed by Unit.
            return clsSayadPrint.NumberWords((long)System.Math.Truncate(amount)) + " " + Unit;
        }

        // region نرخ ارز

        /// <summary>True for a rate question that names a known rate.</summary>
        public static bool IsRateQuestion(string said)
        {
            string text = RateNormalize(said);
            // Both conditions are needed: a rate word in the sentence and at least one known rate
            // name.
            return RateWords.IsMatch(text) && RateFind(text).Count > 0;
        }

        /// <summary>True when the text names a known rate.</summary>
        public static bool IsRateName(string text)
        {
            return RateFind(RateNormalize(text)).Count > 0;
        }

        /// <summary>Lower case, Latin digits and Persian letters; punctuation becomes a space.</summary>
        private static string RateNormalize(string text)
        {
            var buf = new StringBuilder((text ?? "").Length);
            string lower = (text ?? "").ToLowerInvariant();
            for (int i = 0; i < lower.Length; i++)
            {
                char c = lower[i];
                // Persian and Arabic-Indic digits are mapped to ASCII by their offset from zero;
                // for example, '۵' becomes '5'.
                if (c >= '۰' && c <= '۹') c = (char)('0' + (c - '۰'));
                else if (c >= '٠' && c <= '٩') c = (char)('0' + (c - '٠'));
                else if (c == 'ي' || c == 'ى') c = 'ی';
                else if (c == 'ك') c = 'ک';
                else if (c == 'أ' || c == 'إ') c = 'ا';
                else if (c == '\u200c' || c == '،' || c == ',' || c == '؟' || c == '?' ||
                    c == '.' || c == '!') c = ' ';
                buf.Append(c);
            }
            // Runs of whitespace collapse to one space, and a single space is added at each end so
            // the lookarounds in RateFind also match at the first and last word.
            return " " + Regex.Replace(buf.ToString(), @"\s+", " ").Trim() + " ";
        }

        /// <summary>
        /// Every rate the text names, longest alias first so "قیمت دلار" wins over "دلار".
        /// A group adds its codes at the place the group name was said.
        /// </summary>
        private static List<string> RateFind(string normalized)
        {
            // Single rates contribute one code per alias and groups contribute all their codes;
            // sorting by alias length, longest first, lets the longer phrase claim its text before
            // a shorter alias inside it.
            var aliases = RateItems
                .SelectMany(i => i.Aliases.Select(a => new { Alias = a, Codes = new[] { i.Code } }))
                .Concat(RateGroups.SelectMany(g => g.Aliases.Select(a => new { Alias = a, Codes = g.Codes })))
                .OrderByDescending(x => x.Alias.Length).ToList();
            // used marks every character already claimed by a match, so a shorter alias can't
            // match again inside a longer one.
            var used = new bool[normalized.Length];
            var hits = new List<KeyValuePair<int, string[]>>();
            // Each alias is normalized the same way as the text and must have whitespace on both
            // sides, with an optional suffix, so it is matched as a whole word.
            foreach (var alias in aliases)
                foreach (RateMatch m in Regex.Matches(normalized,
                    "(?<=\\s)" + Regex.Escape(RateNormalize(alias.Alias).Trim()) +
                    "(?:ه|ی|ها|های|هه)?(?=\\s)"))
            {
                int start = m.Index;
                // A match that overlaps any claimed character is dropped whole.
                if (Enumerable.Range(m.Index, m.Length).Any(i => used[i])) continue;
                for (int i = m.Index; i < m.Index + m.Length; i++) used[i] = true;
                hits.Add(new KeyValuePair<int, string[]>(start, alias.Codes));
            }
            // Hits are ordered by where they were said, then flattened; Distinct keeps the first
            // occurrence, so rates come out in spoken order without repeats.
            return hits.OrderBy(f => f.Key).SelectMany(f => f.Value).Distinct().ToList();
        }

        /// <summary>Cached for two minutes; when every source fails, a cache up to six hours old is used.</summary>
        private static JObject RateData()
        {
            // The lock makes the freshness check and the refresh one step, so concurrent callers
            // wait and then reuse a just-filled cache.
            lock (rateLock)
            {
                // A cache younger than 120 seconds is returned without any request.
                if (rateCache != null && (DateTime.Now - rateCachedAt).TotalSeconds < 120)
                    return rateCache;
                // TLS 1.2 is added to the enabled protocols while the ones already allowed are
                // kept.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                Exception last = null;
                // URLs are tried in order, and the first that yields rates is cached and returned;
                // each failure is kept in last and the next URL is tried.
                foreach (string url in RateUrls) try
                {
                    var req = (HttpWebRequest)WebRequest.Create(url);
                    req.Timeout = req.ReadWriteTimeout = RateTimeoutMs;
                    req.UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64)";
                    req.AutomaticDecompression = DecompressionMethods.GZip |
                        DecompressionMethods.Deflate;
                    using (WebResponse res = req.GetResponse())
                    using (var reader = new System.IO.StreamReader(res.GetResponseStream(),
                        NetEnc.UTF8))
                    {
                        // The rates must sit under a non-empty "current" object; a body without
                        // one throws and is handled like a network failure.
                        var rates = JObject.Parse(reader.ReadToEnd())["current"] as JObject;
                        if (rates == null || rates.Count == 0)
                            throw new System.IO.InvalidDataException("tgju: no current rates");
                        rateCache = rates; rateCachedAt = DateTime.Now; return rates;
                    }
                }
                catch (Exception ex) { last = ex; }
                // When every URL fails, a cache up to six hours old is still returned.
                if (rateCache != null && (DateTime.Now - rateCachedAt).TotalHours < 6)
                    return rateCache;
                // With no usable cache, the last failure is logged and thrown to the caller.
                clsErrorLog.Write(last, "clsAiReport.RateData");
                throw last;
            }
        }

        private static AiReportAnswer RateReport(AiReportQuery q)
        {
            // Codes come first from the rate text in the query, then from the whole sentence in
            // lastSaid.
            List<string> codes = RateFind(RateNormalize(q.Rate));
            if (codes.Count == 0) codes = RateFind(RateNormalize(lastSaid));
            // A non-empty rate text that names no known rate and has no rate word gets a reply
            // listing the rates that can be asked.
            if (codes.Count == 0 && q.Rate.Trim().Length > 0 &&
                !RateWords.IsMatch(RateNormalize(q.Rate)))
                return Ask("نرخ «" + q.Rate.Trim() + "» را ندارم. می‌توانید نرخ " +
                    "دلار، یورو، درهم، پوند، لیر، یوان، سکه، طلا، مثقال، انس یا تتر را بپرسید.");
            // With nothing named at all, the default codes are reported.
            if (codes.Count == 0) codes = RateDefault.ToList();
            JObject quotes;
            // Any failure from RateData becomes an offline reply that is both shown and spoken, so
            // no exception reaches the caller.
            try { quotes = RateData(); }
            catch (Exception) { var offline =
                "نرخ ارز دریافت نشد؛ اتصال اینترنت را بررسی کنید و دوباره بپرسید."; return
                    new AiReportAnswer { Text = offline, Speech = offline }; }
            // When the unit is toman, prices not in dollars are divided by 10 and rounded; for
            // example, 600,005 becomes 60,000 (60,000.5 rounds to the even value).
            bool toman = Unit == "تومان"; var say = new Say();
            DateTime newest = DateTime.MinValue; int shown = 0;
            foreach (string code in codes)
            {
                RateItem item = RateItems.First(i => i.Code == code);
                var row = quotes[code] as JObject;
                // Codes missing from the quotes, or whose p field doesn't parse or isn't positive,
                // are skipped; commas are removed first so "1,234" parses.
                if (row == null) continue;
                decimal price;
                if (!decimal.TryParse(((string)row["p"] ?? "").Replace(",", ""),
                    System.Globalization.NumberStyles.Number,
                    System.Globalization.CultureInfo.InvariantCulture, out price) || price <= 0)
                    continue;
                // Every item after the first shown one starts on a new line, and shown counts only
                // items that were actually written.
                if (shown++ > 0) say.Line();
                string label = item.Title + (item.Per.Length > 0 ? " (" + item.Per + ")" : "");
                // Several codes are listed as bullets; a single code is introduced as a rate.
                say.T((codes.Count > 1 ? "• " : "نرخ ") + label + ": ", item.Title + " ");
                // Dollar-priced items keep up to two decimals on screen and are rounded to whole
                // dollars for speech.
                if (item.Usd)
                    say.T(price.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture)
                        + " دلار",
                        clsSayadPrint.NumberWords((long)Math.Round(price)) + " دلار");
                else say.Money(Math.Round(toman ? price / 10m : price));
                decimal changed;
                string direction = ((string)row["dt"] ?? "").Trim();
                // The percent change is shown only when it parses, isn't zero, and has a
                // direction; "low" gets a down arrow and any other direction an up arrow.
                if (decimal.TryParse(Convert.ToString(row["dp"],
                    System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.NumberStyles.Number,
                    System.Globalization.CultureInfo.InvariantCulture, out changed)
                    && changed != 0 && direction.Length > 0)
                    say.Shown(" (" + (direction == "low" ? "▼ " : "▲ ") +
                        changed.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) +
                        "٪)");
                DateTime when;
                // The newest valid timestamp among the shown rows is kept for the update line.
                if (DateTime.TryParseExact((string)row["ts"] ?? "", "yyyy-MM-dd HH:mm:ss",
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out when) && when > newest)
                    newest = when;
            }
            // When quotes came back but none of the asked codes could be shown, a separate
            // retry-later reply is returned.
            if (shown == 0)
            {
                var offline = "نرخ خواسته‌شده الان در سایت نرخ ارز نیست؛ کمی بعد دوباره بپرسید.";
                return new AiReportAnswer { Text = offline, Speech = offline };
            }
            // The date is left out when the newest update is from today, so only the time is
            // shown.
            if (newest > DateTime.MinValue)
                say.Line().Shown("بازار آزاد، به‌روز شده " +
                    (newest.Date == DateTime.Today ? "" : clsDateInput.ToText(newest) + " ") +
                    "ساعت " + newest.ToString("HH:mm",
                        System.Globalization.CultureInfo.InvariantCulture));
            return say.Answer();
        }

        // endregion

        // region معاملات فردی

        /// <summary>True when the WORDS themselves ask for a person's ledger.</summary>
        public static bool IsStatementQuestion(string said)
        {
            // Matches the statement words against the normalized text.
            return StatementWords.IsMatch(Normal(said));
        }

        /// <summary>The name still said after "cardex of", for the person search.</summary>
        public static string StatementParty(string said)
        {
            // Returns the "p" group of the match, trimmed, or an empty string when the pattern
            // doesn't match.
            Match m = StatementPartyAfter.Match(Normal(said));
            return m.Success ? m.Groups["p"].Value.Trim() : "";
        }

        private static string Normal(string said)
        {
            // Latin comes from clsAiMatch, zero-width non-joiners become spaces, and Arabic ye and
            // kaf become their Persian forms so the patterns match both spellings.
            return clsAiMatch.Latin(said ?? "").Replace("\u200c", " ").Replace('ي', 'ی')
                .Replace('ك', 'ک');
        }

        /// <summary>
        /// The date phrase said WITH this question («کاردکس فلان از پریروز تا دیروز»).
        /// </summary>
        private static Range StatementSaidRange(DateTime today)
        {
            // Reads the full sentence in lastSaid, not the parsed query, and returns null when it
            // holds no such range.
            Match m = StatementRange.Match(Normal(lastSaid));
            if (!m.Success) return null;
            // RelativeDay maps دیروز to 1, پریروز to 2, and any other word to 0 (today); for
            // example, «از پریروز تا دیروز» gives today−2 through today−1.
            DateTime from = today.AddDays(-RelativeDay(m.Groups["a"].Value));
            DateTime to = today.AddDays(-RelativeDay(m.Groups["b"].Value));
            if (to < from) return null;    // "از فردا تا امروز": not a period
            string text = "از " + clsDateInput.ToText(from) + " تا " + clsDateInput.ToText(to);
            return new Range { From = from, To = to, Text = text, Spoken = "از " +
                m.Groups["a"].Value + " تا " + m.Groups["b"].Value };
        }

        private static int RelativeDay(string word)
        {
            return word == "دیروز" ? 1 : word == "پریروز" ? 2 : 0;
        }

        /// <summary>
        /// One person's ledger for a range, one row per document.
        /// </summary>
        private static AiReportAnswer Statement(AiReportQuery q, AccessCheck access,
            clsAiMatch match, DateTime today)
        {
            if (!access.Can("rep.customer.open")) return Denied(PartyStatement);
            if (q.Party.Trim().Length == 0) return Ask("کاردکس کدام شخص را می‌خواهید؟");
            AiMatch person; AiReportAnswer ask = Pick(match.People(q.Party, 8), q.Party, "شخصی",
                out person, t => match.People(t, 8));
            if (ask != null) return ask;
            // Beyond the report permission, the chosen account itself must be allowed.
            if (!access.CanUseAccount(person.ID)) return Denied(PartyStatement);
            // A range said in the sentence comes first.
            Range range = StatementSaidRange(today) ?? Resolve(q, today, "this_year");
            long accountID = person.ID; string name = person.Title.Trim();
            List<sp_Report_Customer_CompleteResult> rows = Db.Read(db => db
                .sp_Report_Customer_Complete(new long?(accountID), new DateTime?(range.From),
                    new DateTime?(range.To)).ToList());
            // Rows with both AccountID and InvoiceID at zero carry the opening balance, summed as
            // debit minus credit, so a positive value is a debtor balance.
            decimal before = rows.Where(t => t.AccountID == 0 && t.InvoiceID == 0)
                .Sum(t => (t.Debit ?? 0) - (t.Creditor ?? 0));
            decimal balance = before;
            // The remaining rows are grouped per document: by invoice when AccountID is zero,
            // otherwise by account. The date, name, and number come from the first row that isn't
            // a cheque-detail row.
            var docs = rows.Where(t => t.AccountID != 0 || t.InvoiceID != 0)
                .GroupBy(t => t.AccountID == 0 ? "I" + t.InvoiceID : "A" + t.AccountID)
                .Select(g => new
                {
                    First = g.First(t => t.RefrenceName != "مشخصات چک"),
                    Debit = g.Sum(t => t.Debit ?? 0),
                    Credit = g.Sum(t => t.Creditor ?? 0)
                })
                // By date (date part only), then by document.
                .OrderBy(g => g.First.Date.HasValue ? g.First.Date.Value.Date : DateTime.MinValue)
                .ThenBy(g => g.First.MainDocumentID).ToList();
            var say = new Say();
            // The empty reply is used only when there are no documents and no opening balance; an
            // opening balance alone still gets the full summary.
            if (docs.Count == 0 && before == 0)
                say.T("کاردکس " + name + " در " + range.Text + " گردشی ندارد.",
                    "کاردکس " + name + " در " + range.Spoken + " گردشی ندارد.");
            else
            {
                decimal debit = docs.Sum(d => d.Debit), credit = docs.Sum(d => d.Credit);
                say.T("کاردکس " + name + " " + range.Text, "کاردکس " + name + " " +
                    range.Spoken).T(": ").Count(docs.Count, "سند").Line().T("جمع بدهکار: ")
                        .Money(debit).Line().T("جمع بستانکار: ").Money(credit);
                if (before != 0)
                    say.Line().T("نقل از قبل: ").Money(Math.Abs(before)).T(
                        before > 0 ? " بدهکار" : " بستانکار");
                // A positive final balance is a debtor balance; for example, opening 100, debit
                // 50, and credit 200 give −50, shown as 50 بستانکار.
                decimal final = before + debit - credit;
                say.Line().T(final == 0 ? "مانده پایان بازه: تسویه" : "مانده پایان بازه: ");
                if (final != 0)
                    say.Money(Math.Abs(final)).T(final > 0 ? " بدهکار" : " بستانکار");
                // The running balance starts from the opening balance and moves with each listed
                // document, so every line shows the balance after that document.
                foreach (var doc in docs.Take(ListRows))
                {
                    balance += doc.Debit - doc.Credit;
                    decimal row = doc.Debit - doc.Credit;
                    say.Shown("\n• " + (doc.First.Date.HasValue
                        ? clsDateInput.ToText(doc.First.Date.Value) : "") + " — " +
                        (doc.First.RefrenceName ?? "").Trim() + " " +
                        (doc.First.DocumentNumber ?? "").Trim() + ": ").ShownMoney(
                        Math.Abs(row)).Shown(row > 0 ? " بدهکار" : row < 0 ? " بستانکار" : "");
                    say.Shown(" (مانده ").ShownMoney(Math.Abs(balance)).Shown(
                        balance > 0 ? " بدهکار)" : balance < 0 ? " بستانکار)" : ")");
                }
                // Documents beyond ListRows are only counted, and the reply points to the full
                // statement.
                if (docs.Count > ListRows) say.Shown("\nو " +
                    (docs.Count - ListRows).ToString("#,0",
                        System.Globalization.CultureInfo.InvariantCulture) +
                    " سند دیگر؛ کاردکس کامل را باز کنید.");
            }
            AiReportAnswer answer = say.Answer();
            answer.OpenTitle = "کاردکس " + name;
            // The full statement opens for the same account and the same resolved range used for
            // this answer.
            answer.Open = owner => frm_Panel_Account_Report
                .OpenCustomerStatement(accountID, range.From, range.To, owner);
            return answer;
        }

        // endregion
    }
}
