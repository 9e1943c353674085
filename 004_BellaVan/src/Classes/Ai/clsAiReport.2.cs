/*
 * Builds short Persian answers for the assistant's report questions: one person's balance, debtor
 * and creditor lists, customers with no recent purchase, best-selling products and due checks.
 * Each report method checks a permission key first, reads rows through BellaVan.Core.Db.Read or a
 * report helper, and composes the reply with Say, which keeps a displayed text and a spoken text.
 * Most report methods also set OpenTitle and an Open action that shows the matching form for a
 * given owner window. SetFilters and ModelFilter fill the AiReportFilter that the reports read
 * from q.Filter. Pick, Ask and Denied produce the clarifying or refusal answers, and HistoryTurn
 * stores each turn as compact JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// اجرا و پاسخ گروه گزارش‌های دستیار هوشمند — هر گزارش یک پاسخ کوتاه فارسی می‌دهد.
    /// </summary>
    internal static partial class clsAiReport
    {
        // ==================== مانده حساب یک نفر ====================
        /// <summary>
        /// مانده کنونی حساب یک شخص — مثبت یعنی بدهکار.
        /// </summary>
        private static AiReportAnswer Balance(AiReportQuery q, AccessCheck access, clsAiMatch match)
        {
            // The general report permission is checked before anything else, so a user without it
            // is refused without a database read or a name search.
            if (!access.Can("rep.customer.open"))
                return Denied(PartyBalance);
            // An empty or whitespace-only party name returns a question instead of searching for
            // every person.
            if (q.Party.Trim().Length == 0)
                return Ask("مانده حساب کدام شخص را می‌خواهید؟");

            AiMatch person;
            // Pick returns null once one person is settled, with person set through the out
            // parameter. Otherwise it returns a ready answer, either a question or a candidate
            // list. The lambda lets Pick retry the same 8-result people search on the previous
            // sentence.
            var pick = Pick(match.People(q.Party, 8), q.Party, "شخصی", out person,
                text => match.People(text, 8));
            if (pick != null)
                return pick;
            // Account-level access can only be checked after a specific person has been chosen, so
            // this second check sits after Pick.
            if (!access.CanUseAccount(person.ID))
                return Denied(PartyBalance);

            CustomerTotalAmountResult row = BellaVan.Core.Db.Read(db => db.CustomerTotalAmountOf(person.ID));
            // A person with no total row is treated as a zero balance. A positive balance is
            // reported as بدهکار and a negative one as بستانکار. Either way the magnitude is shown
            // through Math.Abs, so -1500 is read as 1500 بستانکار.
            decimal balance = (row == null) ? 0 : row.CustomerTotalAmount.GetValueOrDefault();
            string name = person.Title.Trim();

            Say say = new Say();
            if (balance == 0)
                say.T("حساب " + name + " تسویه است.");
            else say.T("مانده حساب " + name + ": ", name + " ")
                .Money(Math.Abs(balance)).T(balance > 0 ? " بدهکار" : " بستانکار").Spoken(" است");
            // The last invoice and last payment dates are added only to the displayed text, not to
            // the speech.
            if (row != null && row.LastInvoiceDate.HasValue)
                say.Shown("\nآخرین فاکتور: " + clsDateInput.ToText(row.LastInvoiceDate.Value));
            if (row != null && row.LastPayAndReceiptDate.HasValue)
                say.Shown("\nآخرین دریافت / پرداخت: " + clsDateInput.ToText(row.LastPayAndReceiptDate.Value));

            AiReportAnswer ans = say.Answer();
            // The ID is copied to a local so the Open lambda captures a plain value rather than
            // the AiMatch object.
            long person_id = person.ID;
            // روشن‌کردن گزارش — کاردکس حساب
            ans.OpenTitle = "کاردکس " + name;
            ans.Open = owner =>
            {
                DateTime today = clsDateInput.Today.Date;
                // The statement runs from day 1 of month 1 of the year that Pc.GetYear gives for
                // today, through today. It is built with Pc, so the year boundary follows that
                // calendar.
                BellaVan.Frm_Panel.frm_Panel_Account_Report.OpenCustomerStatement(
                    person_id, new DateTime(Pc.GetYear(today), 1, 1, Pc), today, owner);
            };
            return ans;
        }

        // ==================== بدهکاران / بستانکاران — همه یا چند نفر ====================
        /// <summary>
        /// لیست بدهکاران/بستانکاران — همان فهرست گزارش پنل، با فیلترهای مبلغ و تعداد.
        /// </summary>
        private static AiReportAnswer People(AiReportQuery q, AccessCheck access, DateTime today)
        {
            // One method serves both lists. debtors chooses the sign test, the labels and the
            // panel filter used by the Open action.
            bool debtors = q.Type == Debtors;
            if (!access.Can("rep.customer.open"))
                return Denied(q.Type);
            AiReportFilter f = q.Filter;
            // Rows are limited to accounts the user may use. Debtors keep strictly positive totals
            // and creditors strictly negative ones, so settled accounts never appear. The query
            // filter is applied last.
            List<CustomerTotalAmountResult> rows = Filter(
                BellaVan.Core.Db.Read(delegate (BellaVan.BellaVanRepositorydbmlDataContext db) { return (BellaVan.Forms_Report.ReportLists.PersonTotals(db)); }).Where(c => access.CanUseAccount(c.customerId)).Where(c => debtors ? c.CustomerTotalAmount.GetValueOrDefault() > 0 : c.CustomerTotalAmount.GetValueOrDefault() < 0).ToList(),
                f, today);

            // Creditor totals are negative, so amounts are summed as absolute values to give a
            // positive total for either list.
            decimal sum = rows.Sum(c => Math.Abs(c.CustomerTotalAmount.GetValueOrDefault()));
            string kind = debtors ? "بدهکاران" : "بستانکاران";

            Say say = new Say();
            if (rows.Count == 0)
            {
                // With a filter, the empty message includes the condition wording, and Condition
                // receives true for the spoken variant. Without a filter, the same "no one"
                // sentence is used for both outputs.
                if (f.Any)
                    say.T("شخصی" + Condition(f, "amount", false, "تعداد") + " " + (debtors ? "بدهکار" : "بستانکار") + " نیست.",
                        "شخصی" + Condition(f, "amount", true, "تعداد") + " " + (debtors ? "بدهکار" : "بستانکار") + " نیست.");
                else say.T(debtors ? "هیچ شخصی بدهکار نیست." : "هیچ شخصی بستانکار نیست.",
                    debtors ? "هیچ شخصی بدهکار نیست." : "هیچ شخصی بستانکار نیست.");
            }
            else if (!f.Any)
            {
                // The unfiltered branch gives the total and count, then the first five rows in the
                // order the list arrives.
                say.T(debtors ? "جمع بدهکاران: " : "جمع بستانکاران: ").Money(sum).T(" از ").Count(rows.Count, "شخص")
                    .Line().T(debtors ? "بیشترین بدهکاران:" : "بیشترین بستانکاران:");
                foreach (CustomerTotalAmountResult c in rows.Take(5))
                {
                    say.Line().T("• " + (c.CustomerName ?? "").Trim() + ": ", (c.CustomerName ?? "").Trim() + " ")
                        .Money(Math.Abs(c.CustomerTotalAmount.GetValueOrDefault()));
                }
            }
            else
            {
                // The filtered branch starts with the rank wording from Rank(f), then the count
                // and sum. PersonLines then lists up to Rows(f, ListRows) people and receives
                // whether a stale-days condition was asked.
                say.T((Rank(f) + kind + Condition(f, "amount", false, "تعداد")), (Rank(f) + kind + Condition(f, "amount", true, "تعداد"))).T(": ").Count(rows.Count, "شخص").T("، جمع ").Money(sum);
                PersonLines(say, rows, Rows(f, ListRows), f.StaleDays > 0);
            }
            AiReportAnswer ans = say.Answer();
            // روشن‌کردن گزارش — فهرست بدهکاران/بستانکاران
            ans.OpenTitle = debtors ? "لیست بدهکاران" : "لیست بستانکاران";
            // The panel list is loaded again by PersonTotals() when the form is opened. It does
            // not reuse the filtered rows above.
            ans.Open = owner => BellaVan.Forms_Report.ReportLists.CustomerTotals(
                BellaVan.Forms_Report.ReportLists.PersonTotals(),
                debtors ? BellaVan.Forms_Report.ReportLists.CustomerFilter.Debtors
                        : BellaVan.Forms_Report.ReportLists.CustomerFilter.Creditors).Show(owner);
            return ans;
        }

        // ==================== مشتری‌های راکد ====================
        /// <summary>
        /// آیا جمله درباره‌ی مشتریانی است که مدتی خرید نکرده‌اند.
        /// </summary>
        public static bool IsInactiveQuestion(string said)
        {
            int days;
            // The day count is discarded; only recognition of the sentence matters to callers.
            return InactiveSentence(said, out days);
        }

        /// <summary>جمله‌ی «نخریده‌اند» را می‌شناسد و طول بازه را به روز برمی‌گرداند — هفته ۷، ماه ۳۰ و سال ۳۶۵ روز، حداکثر ۳۶۵۰.</summary>
        private static bool InactiveSentence(string said, out int days)
        {
            days = 0;
            // Zero-width non-joiners become spaces so the regexes match both joined and spaced
            // spellings of the same words.
            string text = (said ?? "").Replace("\u200C", " ");
            // Without the inactive-purchase wording the sentence is rejected. With the wording but
            // no period match, it still returns true with days left at 0, and InactiveCustomers
            // then uses its 30-day default.
            if (!InactiveWords.IsMatch(text))
                return false;
            Match m = InactivePeriod.Match(text);
            if (m.Success)
            {
                decimal number = clsAiMatch.NumberValue(m.Groups["n"].Value);
                // The words یک and یه are counted as one when NumberValue does not yield a
                // positive value for them.
                if (number <= 0 && (m.Groups["n"].Value == "یک" || m.Groups["n"].Value == "یه")) number = 1;
                int unit = m.Groups["u"].Value == "هفته" ? 7 : m.Groups["u"].Value == "ماه" ? 30
                    : m.Groups["u"].Value == "سال" ? 365 : 1;
                // Example: a number of 2 with unit هفته gives 2 × 7 = 14 days, and 20 سال gives
                // 7300, which is capped at 3650. A non-positive number counts as one unit. An
                // unrecognised unit multiplies by 1, so the number counts as days.
                days = (int)Math.Min(3650, (number > 0 ? number : 1) * unit);
            }
            return true;
        }

        /// <summary>مشتریانی که در N روز گذشته (پیش‌فرض ۳۰) خرید نکرده‌اند — با آخرین خرید و جمع خرید هر کدام.</summary>
        private static AiReportAnswer InactiveCustomers(AiReportQuery q, AccessCheck access, DateTime today)
        {
            if (!access.Can("rep.customer.open"))
                return Denied(Inactive);
            // A missing or non-positive q.Days falls back to a 30-day window.
            int days = q.Days > 0 ? q.Days : 30;
            // The window includes today. With days = 30 the cutoff is today minus 29 days, and a
            // customer is listed only if their last sale date is earlier than that.
            DateTime cutoff = today.AddDays(-days + 1);

            // These locals hold the values compared against Recycle, InvoiceType and
            // CustomerTypeCode in the query below.
            int exist = 1, sale = 2;
            int person = 1;
            // Grouping, last sale date, invoice count and detail total are computed inside the
            // database query. The cutoff and account-access tests run in memory on the
            // materialised list, so every customer with a sale is loaded first.
            var people = BellaVan.Core.Db.Read(db =>
                (from inv in db.TblInvoices
                 where inv.Recycle == exist && inv.InvoiceType == sale
                    && inv.CustomerID > 0
                 join c in db.TblCustomers on inv.CustomerID equals c.CustomerID
                 where c.Recycle == false && c.CustomerTypeCode == person
                 group inv by new { c.CustomerID, c.CustomerName } into g
                 select new
                 {
                     Id = g.Key.CustomerID,
                     Name = (g.Key.CustomerName == null ? "" : g.Key.CustomerName).Trim(),
                     Last = g.Max(i => i.InvoiceDate),
                     Count = g.Count(),
                     Total = (from i in g
                              join rec in db.TblInvoiceDetails on i.InvoiceID equals rec.InvoiceID
                              select (decimal?)rec.TotalAmountTaxDiscount).Sum() ?? 0m,
                 })
                .ToList())
                .Where(x => x.Last.Date < cutoff && access.CanUseAccount(x.Id))
                .OrderByDescending(x => x.Total).ToList();
            // Filter is applied to the purchase total, so amount conditions refer to past buying,
            // and the order stays by total descending.
            people = Filter(people, q.Filter, x => x.Total);
            // At most Rows(q.Filter, 20) customers are written out in full; the rest are
            // summarised as a count.
            int shown = Rows(q.Filter, 20);

            string spanText = clsDigits.Convert(days.ToString(System.Globalization.CultureInfo.InvariantCulture)) + " روز گذشته";
            Say say = new Say();
            if (people.Count == 0)
            {
                // When every customer who has bought before also bought inside the window, the
                // answer says so. The spoken form uses the raw day number, while the displayed
                // form uses clsDigits.Convert.
                say.T("همه مشتریانی که خرید داشته‌اند در " + spanText + " هم خرید کرده‌اند.",
                    "همه مشتریان در " + days + " روز گذشته خرید کرده‌اند.");
            }
            else
            {
                say.T("مشتریانی که در " + spanText + " خرید نکرده‌اند", "مشتریانی که در " + days + " روز گذشته خرید نکرده‌اند");
                if (q.Filter.HasRange)
                    say.T(" (جمع خرید قبلی" + Condition(q.Filter, "amount", false, "تعداد") + ")", "، با جمع خرید قبلی" + Condition(q.Filter, "amount", true, "تعداد") + "،");
                say.T(": ").Count(people.Count, "مشتری");
                foreach (var x in people.Take(shown))
                {
                    // Whole days since the last purchase, for example 45 when the last sale was 45
                    // days before today.
                    int since = (int)(today - x.Last.Date).TotalDays;
                    // The spoken part of each line is empty, so the detailed lines and amounts
                    // appear only in the displayed text.
                    say.Line().T("• " + x.Name + " — آخرین خرید " + clsDateInput.ToText(x.Last)
                            + " (" + clsDigits.Convert(since.ToString(System.Globalization.CultureInfo.InvariantCulture)) + " روز پیش)، جمع خرید ",
                            "").ShownMoney(x.Total);
                }
                // Speech names at most the first five customers instead of the full lines.
                foreach (var x in people.Take(5))
                    say.Spoken("، " + x.Name);
                // Example: 27 matches with shown = 20 adds a displayed-only line for the 7 others.
                if (people.Count > shown)
                    say.Line().T("و " + clsDigits.Convert((people.Count - shown).ToString(System.Globalization.CultureInfo.InvariantCulture)) + " مشتری دیگر.", "");
            }
            return say.Answer();
        }

        // ==================== پرفروش‌ترین کالاها ====================
        /// <summary>
        /// پرفروش‌ترین کالاها در بازه پرسیده‌شده (پیش‌فرض ماه جاری) — بر پایه مبلغ یا تعداد فروش، گروه‌بندی بر «نام + مدل».
        /// </summary>
        private static AiReportAnswer BestSellers(AiReportQuery q, AccessCheck access, DateTime today)
        {
            if (!access.Can("rep.sales.open"))
                return Denied(TopProducts);
            // Resolve falls back to the current month when the question names no period.
            Range r = Resolve(q, today, "this_month");
            // end is the day after the range end, so the query's < end still includes invoices
            // dated on r.To.
            DateTime start = r.From, end = r.To.AddDays(1);
            int existBool = 1, saleInv = 2;
            bool isQty = q.Filter.Field == "quantity";
            // A range filter or a least-selling order needs every group, so up to 5000 are
            // fetched. Otherwise only Max(5, Limit) top groups by amount are taken from the
            // database.
            int fetch = q.Filter.HasRange || q.Filter.Order < 0 ? 5000 : Math.Max(5, q.Filter.Limit);
            var all = BellaVan.Core.Db.Read(db =>
                (from inv in db.TblInvoices
                 where inv.Recycle == existBool
                    && inv.InvoiceType == saleInv
                    && inv.InvoiceDate >= start && inv.InvoiceDate < end
                 join rec in db.TblInvoiceDetails on inv.InvoiceID equals rec.InvoiceID
                 join p in db.TblProducts on rec.ProductID equals p.ProductID
                 group new { quantity = rec.Quantity, final = rec.TotalAmountTaxDiscount } by new { Name = p.ProductName, Model = p.ProductSerial } into g
                 select new
                 {
                     Name = g.Key.Name == null ? "" : g.Key.Name.Trim(),
                     Amount = g.Sum(x => (decimal?)x.final) ?? 0m,
                     Quantity = g.Sum(x => (decimal?)x.quantity) ?? 0m,
                 })
                .OrderByDescending(x => x.Amount).Take(fetch)
                .ToList());
            // فیلترها (بالاتر/پایین‌تر، تعداد) روی همه ردیف‌ها، بر پایه مبلغ یا تعداد فروش
            var hits = Filter(all, q.Filter, x => isQty ? x.Quantity : x.Amount);
            // The query sorted by amount, so when quantity is the measure and no order was asked,
            // the rows are sorted again by quantity.
            if (q.Filter.Order == 0 && isQty)
                hits = hits.OrderByDescending(x => x.Quantity).ToList();
            var best = hits.Take(Rows(q.Filter, 5)).ToList();
            string kind = Condition(q.Filter, "amount", false, "تعداد فروش");
            string spoken = Condition(q.Filter, "amount", true, "تعداد فروش");
            string leadPos = q.Filter.Order < 0 ? "کم‌فروش‌ترین کالاهای " : (q.Filter.HasRange ? "کالاهای فروخته‌شده" + kind + " در " : "پرفروش‌ترین کالاهای ");
            string leadSpoken = q.Filter.Order < 0 ? "کم فروش ترین کالاهای " : (q.Filter.HasRange ? "کالاهای فروخته شده" + spoken + " در " : "پرفروش‌ترین کالاهای ");
            Say say = new Say();
            // An empty all means nothing was sold in the range. An empty best with a non-empty all
            // means there were sales but none met the filter.
            if (all.Count == 0)
                say.T("فروش کالا در " + r.Text + " ثبت نشده است.", "فروش کالا در " + r.Spoken + " ثبت نشده است.");
            else if (best.Count == 0)
                say.T("کالایی" + kind + " در " + r.Text + " فروخته نشده است.", "کالایی" + spoken + " در " + r.Spoken + " فروخته نشده است.");
            else
            {
                say.T(leadPos + r.Text, leadSpoken + r.Spoken);
                // The total hit count is given only when an amount or quantity range was asked.
                if (q.Filter.HasRange) say.T(": ").Count(hits.Count, "کالا");
                say.T(":");
                foreach (var x in best)
                    say.Line().T("• " + x.Name + ": ", x.Name + " ").Quantity(x.Quantity)
                        .T("، ").Money(x.Amount);
                // The number of rows left out is added to the displayed text only.
                if (hits.Count > best.Count)
                    say.Shown("\nو " + Digits(hits.Count - best.Count) + " کالای دیگر");
            }
            // روشن‌کردن گزارش — دفتر روزانه شماره ۱۵ با همان بازه
            AiReportAnswer pop = say.Answer();
            pop.OpenTitle = clsDailyBooks.Find(15).Title;
            pop.Open = owner => OpenDailyBook(owner, 15, r);
            return pop;
        }

        // ==================== چک‌های سررسید ====================
        /// <summary>چک‌های سررسید گذشته و نزدیک — دو دسته جدا می‌آیند: گذشته و رسیدگی‌نشده / امروز و روزهای آینده، هر کدام دریافتنی و پرداختنی.</summary>
        private static AiReportAnswer Checks(AiReportQuery q, AccessCheck access, DateTime today)
        {
            if (!access.Can("rep.check.open"))
                return Denied(DueChecks);
            // Without a period in the question, the due window runs from today up to UpcomingDays
            // days ahead.
            int back = BellaVan.Forms_Report.DueChecks.UpcomingDays;
            DateTime upper = today.AddDays(back);
            string windowText = "تا " + back + " روز آینده", windowSpoken = "تا " + clsSayadPrint.NumberWords(back) + " روز آینده";
            // A period or start date given in the question is resolved with "today" as the
            // default.
            if ((q.Period ?? "").Length > 0 || q.From.Length > 0)
            {
                Range span = Resolve(q, today, "today");
                // A resolved span that ends before today leaves the default ceiling in place.
                if (span.To >= today)   // بازه‌ای که به امروز یا آینده برسد، سقف سررسید را می‌گذارد
                {
                    upper = span.To;
                    windowText = "تا پایان " + span.Text;
                    windowSpoken = "تا پایان " + span.Spoken;
                }
            }
            // LoadDue returns checks up to the ceiling, and the query's amount filter runs on them
            // before they are split at today.
            List<BellaVan.Forms_Report.CheckReports.CheckLedgerRow> due = Filter(BellaVan.Forms_Report.CheckReports.LoadDue(upper),
                q.Filter, c => (decimal)c.Amount);
            // Checks dated before today form the past group and the rest the upcoming group. Each
            // check falls into exactly one of the two.
            List<BellaVan.Forms_Report.CheckReports.CheckLedgerRow> past = due.Where(c => c.CheckDate.Date < today).ToList();
            List<BellaVan.Forms_Report.CheckReports.CheckLedgerRow> soon = due.Where(c => c.CheckDate.Date >= today).ToList();

            Say say = new Say();
            if (due.Count == 0)
                say.T("چک سررسید گذشته یا نزدیکی (" + windowText + ") نیست.",
                    "چک سررسید گذشته یا نزدیکی " + windowSpoken + " نیست.");
            else
            {
                // Each group is split into checks with IsOwn false, written as دریافتنی, and IsOwn
                // true, written as پرداختنی. A side with no checks is omitted, and the separator
                // appears only when both sides are present.
                Action<string, string, List<BellaVan.Forms_Report.CheckReports.CheckLedgerRow>> block = (title, spoken, list) =>
                {
                    List<BellaVan.Forms_Report.CheckReports.CheckLedgerRow> recv = list.Where(c => !c.IsOwn).ToList();
                    List<BellaVan.Forms_Report.CheckReports.CheckLedgerRow> pay = list.Where(c => c.IsOwn).ToList();
                    say.Line().T(title + ": ", spoken + ": ");
                    if (recv.Count > 0) say.T("دریافتنی ").Count(recv.Count, "فقره").T(" ").Money((decimal)recv.Sum(c => c.Amount));
                    if (recv.Count > 0 && pay.Count > 0) say.T("؛ ");
                    if (pay.Count > 0) say.T("پرداختنی ").Count(pay.Count, "فقره").T(" ").Money((decimal)pay.Sum(c => c.Amount));
                };
                say.T("چک‌های سررسید" + Condition(q.Filter, "amount", false, "تعداد") + ":", "چک‌های سررسید" + Condition(q.Filter, "amount", true, "تعداد") + ":");
                if (past.Count > 0) block("گذشته و رسیدگی‌نشده", "گذشته و رسیدگی‌نشده", past);
                if (soon.Count > 0) block("امروز و " + windowText, "امروز و " + windowSpoken, soon);
            }
            AiReportAnswer checks = say.Answer();
            // روشن‌کردن پنل — چک‌های سررسید
            checks.OpenTitle = "چک‌های سررسید رسیده";
            // The panel is opened with null as its second argument, so the window chosen in this
            // answer is not passed to it.
            checks.Open = owner => BellaVan.Forms_Report.DueChecks.Show(owner, null);
            return checks;
        }

        // ==================== تاریخچه گفتگو ====================
        /// <summary>
        /// یک نوبت گفتگو را به JSON کوتاه برمی‌گرداند تا در تاریخچه بماند — فرمان، گزارش با فیلترها و پاسخ یا پرسش.
        /// </summary>
        public static string HistoryTurn(AiCommand c, AiReportAnswer a)
        {
            JObject h = new JObject();
            h["action"] = c.Action;
            // Reminder and report details go into separate nested objects, so a command carrying
            // both keeps both.
            if (c.IsReminder)
            {
                h["remind"] = new JObject { ["text"] = c.Remind.Text, ["when"] = c.Remind.When, ["via"] = c.Remind.Via };
            }
            if (c.IsReport)
            {
                h["report"] = new JObject
                {
                    ["type"] = c.Query.Type, ["period"] = c.Query.Period, ["from"] = c.Query.From, ["to"] = c.Query.To,
                    ["party"] = c.Query.Party, ["product"] = c.Query.Product, ["days"] = c.Query.Days, ["rate"] = c.Query.Rate
                };
            }
            // f is non-null only for reports, so h["report"] already exists when min, max and
            // limit are written into it below.
            AiReportFilter f = c.IsReport ? c.Query.Filter : null;
            if (f != null && f.Min.HasValue)
            {
                // Bounds use the invariant culture with at most two decimals, so 1500000.5 is
                // stored as "1500000.5" whatever the system culture.
                h["report"]["min"] = f.Min.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            }
            if (f != null && f.Max.HasValue)
            {
                h["report"]["max"] = f.Max.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            }
            if (f != null && f.Limit > 0)
            {
                h["report"]["limit"] = f.Limit.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (c.Party.Length > 0)
            {
                h["party"] = c.Party;
            }
            // پاسخ تا ۴۰۰ نویسه کوتاه می‌شود
            string shown = clsAiMatch.Latin(a == null ? c.Question : a.Text);
            if (shown.Length > 400) shown = shown.Substring(0, 400) + " ...";
            // An answer that asks the user something is stored under "question"; everything else,
            // including the null-answer case, goes under "answer".
            h[a != null && a.Asking ? "question" : "answer"] = shown;
            return h.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>دفتر روزانه‌ی شماره‌ی داده‌شده را با همان بازه گزارش باز می‌کند.</summary>
        private static void OpenDailyBook(IWin32Window owner, int book, Range r)
        {
            BellaVan.Forms_Report.frmDailyBooks f = new BellaVan.Forms_Report.frmDailyBooks();
            // The book is preset to the report's own From and To before it is shown non-modally
            // over the owner window.
            f.Preset(book, r.From, r.To);
            f.Show(owner);
        }

        /// <summary>
        /// گزینش هدف گزارش — اگر نام روشن باشد یا جمله‌ی قبلی روشنش کند همان برگزیده می‌شود؛ وگرنه می‌پرسد.
        /// </summary>
        private static AiReportAnswer Pick(List<AiMatch> hits, string spoken, string what, out AiMatch picked, Func<string, List<AiMatch>> find)
        {
            picked = null;
            // A sure match among the current hits is taken directly, and null tells the caller no
            // reply is needed.
            if (clsAiMatch.IsSure(hits))
            {
                picked = hits[0];
                return null;
            }
            // A previous sentence of at most five space-separated words is searched again with the
            // same find function. A short follow-up that is only a name can then settle an unclear
            // question.
            if (lastSaid.Length > 0 && lastSaid.Split(' ').Length <= 5)
            {
                List<AiMatch> sure = find(lastSaid);
                if (clsAiMatch.IsSure(sure))
                {
                    picked = sure[0];
                    return null;
                }
            }
            // Only an empty hit list gets the "not found" question, and it quotes the spoken name.
            if (hits.Count == 0)
                return Ask(what + " با نام «" + spoken.Trim() + "» پیدا نشد. نام را کامل‌تر بگویید.");
            // Only the first four candidates are offered. The displayed list adds each Detail in
            // parentheses, while speech joins the bare titles with "، یا ".
            List<AiMatch> shown = hits.Take(4).ToList();
            StringBuilder text = new StringBuilder("کدام یکی؟");
            foreach (AiMatch h in shown)
                text.Append("\n• ").Append(h.Title.Trim()).Append(h.Detail.Length > 0 ? " (" + h.Detail + ")" : "");
            AiReportAnswer ask = Ask(text.ToString());
            ask.Speech = "کدام یکی؟ " + string.Join("، یا ", shown.Select(h => h.Title.Trim()));
            return ask;
        }

        /// <summary>
        /// نام کالا و مدل — اگر بخش پایانی گفته به عدد برسد، مدل است و بخش آغازین نام کالا.
        /// </summary>
        private static AiItem ProductItem(string spoken)
        {
            // Words are split on single spaces with empty entries dropped, so repeated spaces do
            // not create empty words.
            string[] words = (spoken ?? "").Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The split starts at i = 1, so the first word always stays in the product name. The
            // longest trailing part whose ModelText is non-empty and all digits becomes the model.
            for (int i = 1; i < words.Length; i++)
            {
                string model = clsAiMatch.ModelText(string.Join(" ", words.Skip(i).ToArray()));
                // char.IsDigit accepts any Unicode decimal digit, Persian digits included.
                if (model.Length > 0 && model.All(char.IsDigit))
                {
                    return new AiItem
                    {
                        Product = string.Join(" ", words.Take(i).ToArray()),
                        Model = model
                    };
                }
            }
            // With no numeric tail, the whole phrase, or an empty string for null, is treated as
            // the product name with no model.
            return new AiItem { Product = spoken ?? "" };
        }

        private static AiReportAnswer Ask(string text)
        {
            // Questions are marked Asking so HistoryTurn records them under "question". The
            // displayed text has its digits converted, while speech keeps the original text.
            return new AiReportAnswer { Text = clsDigits.Convert(text), Speech = text, Asking = true };
        }

        private static AiReportAnswer Denied(string type)
        {
            // The refusal names the report through Title(type). The same text is used for both
            // display and speech, and Asking stays false.
            string text = "دسترسی به گزارش «" + Title(type) + "» برای کاربر شما داده نشده است.";
            return new AiReportAnswer { Text = text, Speech = text };
        }

        /// <summary>واحد پول از تنظیمات — پیش‌فرض ریال.</summary>
        private static string Unit
        {
            get
            {
                string unit;
                // Any exception while reading the option, or an empty setting, falls back to ریال.
                try { unit = (clsOption.UnitPrice ?? "").Trim(); }
                catch (Exception) { unit = ""; }
                return unit.Length > 0 ? unit : "ریال";
            }
        }

        // ==================== فیلتر گزارش‌ها ====================
        /// <summary>
        /// فیلتر هر گزارش (مبلغ بیشتر/کمتر، تعداد) را از بخش خود جمله می‌خواند؛ اگر چند گزارش با هم پرسیده شده باشد، هر یک بخش خود را می‌گیرد.
        /// </summary>
        public static void SetFilters(List<AiCommand> all, string said)
        {
            // Commands that are not reports keep no filter, and a sentence with no report commands
            // is left untouched.
            List<AiCommand> reports = all.Where(c => c.IsReport).ToList();
            if (reports.Count == 0)
                return;
            // جدا کردن بخش‌های جمله برای هر گزارش («گزارش بدهکارها و بستانکارها»)
            List<ListSpan> span = ListSpans(said);
            Dictionary<string, string> parts = Segments(said ?? "", span);
            string shared = Remainder(said ?? "", span);
            // rest holds the reports that got no sentence segment of their own.
            List<AiCommand> rest = reports.Where(c => !parts.ContainsKey(c.Query.Type)).ToList();
            foreach (AiCommand c in reports)
            {
                string whole;
                // A lone report gets the whole sentence. A report with its own segment uses that.
                // When exactly one report lacks a segment, it takes the shared remainder, or the
                // whole sentence if no list spans were found. Otherwise it gets an empty string.
                if (reports.Count == 1) whole = said ?? "";
                else if (!parts.TryGetValue(c.Query.Type, out whole))
                    whole = rest.Count == 1 ? (span.Count == 0 ? (said ?? "") : shared) : "";
                AiReportFilter f = ParseFilter(whole);
                // Values from the model's command fill in only what the sentence itself did not
                // set.
                ModelFilter(c, f);
                c.Query.Filter = f;
            }
        }
        private static void ModelFilter(AiCommand c, AiReportFilter f)
        {
            // Model bounds are used only when the sentence gave no range, so the user's own
            // wording takes precedence.
            if (!f.HasRange)
            {
                // حد بالا/پایین از فرمان مدل، با واحد پول گفته‌شده
                decimal money = MoneyFactor(c.Currency == "toman" ? "تومان" : c.Currency == "rial" ? "ریال" : "");
                decimal min = clsAiMatch.NumberValue(c.Query.MinText), max = clsAiMatch.NumberValue(c.Query.MaxText);
                // Model bounds are always strict, and zero or unparsable text leaves a side unset.
                if (min > 0) { f.Min = min * money; f.MinStrict = true; }
                if (max > 0) { f.Max = max * money; f.MaxStrict = true; }
                // Reversed bounds are swapped; for example min 5 and max 2 become min 2 and max 5.
                if (f.Min.HasValue && f.Max.HasValue && f.Min.Value > f.Max.Value)
                { decimal t = f.Min.Value; f.Min = f.Max; f.Max = t; }
            }
            // تعداد ردیف از فرمان مدل، حداکثر MaxLimit
            if (f.Limit == 0)
                f.Limit = (int)Math.Min(MaxLimit, Math.Max(0, clsAiMatch.NumberValue(c.Query.LimitText)));
        }
    }
}
