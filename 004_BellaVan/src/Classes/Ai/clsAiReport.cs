/*
 * Answers a reporting question. Answer takes a parsed AiReportQuery, may turn it into an
 * inactive-customer query based on the raw sentence, and then routes it by intent name to one
 * handler. Each handler checks rights through AccessCheck, turns the query's period into a date
 * range with Resolve, totals the books or funds, and writes the reply through the Say builder.
 * Most handlers also set OpenTitle and an Open action that shows the matching form, preset to the
 * same range. The current sentence is kept per thread in lastSaid, while the regular expressions
 * and word tables are static and shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using BellaVan.Forms_Report;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// Reads a reporting question and answers it from the same rules the forms
    /// use -- the daily register, credit and stock summaries, cheques and the
    /// fund balances.
    /// </summary>
    internal static partial class clsAiReport
    {
        // ---- Intent names (the public vocabulary) ---------------------------
        public const string Sales = "sales";
        /// <summary>
        /// These intent names are the values Answer and Title switch on. PromptTypes spells the
        /// same values as literal text, so renaming a constant without changing the prompt would
        /// make parsed queries carry a name that no case matches.
        /// </summary>
        public const string Purchases = "purchases";
        public const string Returns = "returns";
        public const string Receipts = "receipts";
        public const string Payments = "payments";
        public const string CashBank = "cash_bank";
        public const string Profit = "profit";
        public const string Expenses = "expenses";
        public const string PartyBalance = "party_balance";
        public const string Debtors = "debtors";
        public const string Creditors = "creditors";
        public const string Stock = "stock";
        public const string TopProducts = "top_products";
        public const string DueChecks = "due_checks";
        public const string Summary = "daily_summary";
        public const string Inactive = "inactive_customers";

        /// <summary>
        /// Tells the question parser which intent names exist, with sample Persian phrasings for
        /// each. It also says which slot to fill: party for one named person, product for one named
        /// product, days for inactive customers, and rate for currency names. For example, «یک ماه»
        /// must arrive as days "30", and an empty rate means all currencies. It also lists intents
        /// whose constants are declared further down, such as balances, person_list and
        /// product_price.
        /// </summary>
        public const string PromptTypes =
            "sales «فروش»; purchases «خرید»; returns «برگشتی، مرجوعی»; receipts «دریافتی‌ها»; payments «پرداختی‌ها»; cash_bank «موجودی صندوق، بانک»; " +
            "sales/purchases/returns of ONE person when a name is said («فروش به رحیمی این ماه») → party = the name; " +
            "profit «سود، زیان»; expenses «هزینه‌ها»; party_balance «مانده حساب، بدهی، طلب» of ONE named person (party); " +
            "balances «لیست مانده حساب اشخاص، مانده همه، بدهکاران و بستانکاران با هم» (all persons, no party); " +
            "debtors «بدهکاران، کیا بهمون بدهکارن»; creditors «بستانکاران، طلبکاران، به کیا بدهکاریم»; " +
            "person_list «لیست اشخاص / افراد / مشتریان، اشخاصی که تعریف کردیم»; " +
            "product_list «لیست کالاها، کالاهای تعریف‌شده»; stock_summary «آمار کالا، موجودی انبار، موجودی همه کالاها، کالاهای تمام‌شده، نقطه سفارش» (no product); " +
            "party_statement «کاردکس / ریز عملکرد / صورتحساب شخص X در بازه» of ONE named PERSON (party, with the period or from/to as said); " +
            "stock «موجودی / آمار / کاردکس / فروش کالای X» of ONE named product (product);" +
            "product_price «قیمت فروش کالای X» (product, our own products); top_products «پرفروش‌ترین کالاها»; top_customers «بهترین مشتریان، کی بیشتر خرید کرده»; " +
            "pre_invoices «لیست پیش فاکتورها» (a list, not a new pre_invoice); " +
            "idle_accounts «اشخاص بدون عملکرد / گردش، حساب‌هایی که تراکنش ندارند»; " +
            "due_checks «چک‌های سررسید»; daily_summary «گزارش کار، خلاصه، امروز چه خبر»; " +
            "inactive_customers «مشتریانی که N روز / ماه خرید نکرده‌اند، مشتری‌های غیرفعال» with days = the number of days as said (یک ماه → \"30\"); " +
            "currency_rate «نرخ / قیمت دلار، یورو، درهم، سکه، طلا، ارز، چند شد» (market rate, not our products) with rate = the currency / coin names exactly as said («دلار و یورو»), \"\" for all; " +
            "sales_suggestion «به X چی بفروشم، چه پیشنهادی بدم، پیشنهاد فروش برای X، چطور بفروشم» (a question, not an invoice) for one person (party); " +
            "sales_opportunities «فرصت‌های فروش، امروز به کی زنگ بزنم، به کیا چی بفروشم» (all customers, no party)";

        /// <summary>
        /// Gives the Persian heading for an intent name. Any value not listed, including null,
        /// falls to the default case and gets the generic heading «گزارش».
        /// </summary>
        public static string Title(string type)
        {
            switch (type)
            {
                case Sales: return "فروش";
                case Purchases: return "خرید";
                case Returns: return "برگشتی‌ها";
                case Receipts: return "دریافت‌ها";
                case Payments: return "پرداخت‌ها";
                case CashBank: return "موجودی صندوق و بانک";
                case Profit: return "سود و زیان";
                case Expenses: return "هزینه‌ها";
                case PartyBalance: return "مانده حساب شخص";
                case Debtors: return "بدهکاران";
                case Creditors: return "بستانکاران";
                case Stock: return "موجودی کالا";
                case TopProducts: return "پرفروش‌ترین کالاها";
                case DueChecks: return "چک‌های سررسید";
                case Summary: return "گزارش کار";
                case Inactive: return "مشتریان بدون خرید";
                case Rates: return "نرخ ارز";
                case SalesSuggest: return "پیشنهاد فروش";
                case PartyStatement: return "کاردکس شخص";
                case SalesOpportunities: return "فرصت‌های فروش";
                case Balances: return "مانده حساب اشخاص";
                case PersonList: return "لیست اشخاص";
                case ProductList: return "لیست کالاها";
                case StockSummary: return "آمار کالا";
                case ProductPrice: return "قیمت کالا";
                case PreInvoices: return "پیش‌فاکتورها";
                case TopCustomers: return "بهترین مشتریان";
                case IdleAccounts: return "اشخاص بدون گردش";
                default: return "گزارش";
            }
        }

        // ---- Reading the question -------------------------------------------

        /// <summary>
        /// What the person said, exactly as the recogniser wrote it.
        /// Kept per thread.
        /// </summary>
        [ThreadStatic]
        private static string lastSaid;

        /// <summary>
        /// Entry point for one question. today is cut to midnight, and the raw sentence is stored
        /// for the matching helpers. The type may be rewritten to Inactive, then Fit adjusts the
        /// query, and the switch hands it to exactly one handler. A type with no case, for example
        /// an empty string, ends in Ask, which returns a prompt listing example reports rather than
        /// an answer.
        /// </summary>
        public static AiReportAnswer Answer(AiReportQuery q, AccessCheck access, clsAiMatch match, DateTime today, string said = "")
        {
            // Ranges are built from today, and CashAndBank compares period.To == today with exact
            // equality. A time part left on today would make that comparison fail and would shift
            // the label from «امروز» to a dated one.
            today = today.Date;
            // A null sentence is stored as "" so that the sentence checks below never receive
            // null.
            lastSaid = (said ?? "").Trim();

            // "مشتری‌هایی که یک ماه است خرید نداشته‌اند" is a list of inactive
            // customers, not a balance per customer.
            if (q.Type == Sales || q.Type == Debtors || q.Type == Creditors || q.Type == Inactive || !Known(q.Type))
            {
                int daysAsked;
                // Only Sales, Debtors, Creditors, Inactive or unrecognised types are checked
                // against the sentence, because those are the intents a "customers who haven't
                // bought in a month" question can be misparsed as. q.Days is overwritten only when
                // a positive count was read, so a sentence without a number keeps the days the
                // parser already supplied.
                if (InactiveSentence(lastSaid, out daysAsked))
                {
                    q.Type = Inactive;
                    if (daysAsked > 0) q.Days = daysAsked;
                }
            }

            // Fit runs after the possible switch to Inactive, so it works on the final type rather
            // than on the type first parsed.
            Fit(q);
            switch (q.Type)
            {
                case Inactive: return InactiveCustomers(q, access, today);
                case Sales:
                case Purchases:
                case Returns:
                    // A party made only of spaces counts as no party. In that case the totals for
                    // the whole period are given instead of one person's flow.
                    if (q.Party.Trim().Length > 0) return PartyFlow(q, access, match, today);
                    return Flow(q, access, today);
                case Receipts:
                case Payments: return Flow(q, access, today);
                case Summary: return WorkSummary(q, access, today);
                case CashBank: return CashAndBank(q, access, today);
                case Profit: return ProfitReport(q, access, today);
                case Expenses: return ExpenseReport(q, access, today);
                case PartyBalance:
                    // With no named person, a party-balance question is answered the same way as
                    // Balances: the balance list of all persons.
                    if (q.Party.Trim().Length <= 0) return AllBalances(q, access, today);
                    return Balance(q, access, match);
                case Balances: return AllBalances(q, access, today);
                case Creditors:
                case Debtors: return People(q, access, today);
                case PersonList: return PersonListReport(q, access, today);
                case IdleAccounts: return Idle(q, access);
                case TopCustomers: return BestCustomers(q, access, today);
                case Stock:
                    // Stock without a product name is treated as StockSummary, giving the overview
                    // of all goods.
                    if (q.Product.Trim().Length <= 0) return StockOverview(q, access);
                    return ProductStats(q, access, match, today);
                case StockSummary: return StockOverview(q, access);
                case ProductList: return Products(q, access);
                case ProductPrice: return Price(q, access, match);
                case PreInvoices: return PreInvoiceList(q, access, today);
                case TopProducts: return BestSellers(q, access, today);
                case DueChecks: return Checks(q, access, today);
                case Rates: return RateReport(q);
                case SalesSuggest: return Suggestions(q, access, match, today);
                case PartyStatement: return Statement(q, access, match, today);
                // Opportunities needs no query fields; it works only from the rights and the date.
                case SalesOpportunities: return Opportunities(access, today);
            }
            return Ask("کدام گزارش را می‌خواهید؟ مثلاً فروش امروز، گزارش کار، موجودی صندوق، مانده حساب اشخاص، بدهکاران، لیست کالاها، آمار کالا، موجودی یک کالا، سود این ماه، بهترین مشتریان، پیش‌فاکتورها، چک‌های سررسید یا نرخ دلار.");
        }

        /// <summary>
        /// One PersianCalendar instance, shared by Resolve, finds the Persian month and year
        /// boundaries and adds Persian months and years.
        /// </summary>
        private static readonly System.Globalization.PersianCalendar Pc = new System.Globalization.PersianCalendar();

        /// <summary>
        /// Turns the query's period words or explicit dates into a Range with From, To, display
        /// Text and Spoken text. The named key is used first. With no key, a non-empty From selects
        /// "custom", otherwise the handler's fallback is used. Each case returns a closed range
        /// whose To is included, and any unrecognised key ends as today.
        /// </summary>
        private static Range Resolve(AiReportQuery q, DateTime today, string fallback)
        {
            string period = PeriodKey(q.Period);
            // A period word that PeriodKey does not recognise stays non-empty. It therefore never
            // becomes "custom" and ends as today in the final return, even when From holds a date.
            if (period.Length == 0) period = q.From.Length > 0 ? "custom" : fallback;

            DateTime monthStart = clsDateInput.MonthStart(today);
            // Day 1 of month 1 in the Persian calendar, converted to a DateTime, so "this_year"
            // runs from the first day of the current Persian year.
            DateTime yearStart = new DateTime(Pc.GetYear(today), 1, 1, Pc);
            // Weeks start on Saturday. Saturday is DayOfWeek 6, so (6+1)%7 = 0 and the week starts
            // today. Friday is 5, giving 6, so it goes back six days to Saturday. Sunday is 0,
            // giving 1, so it goes back one day.
            DateTime weekStart = today.AddDays(-(((int)today.DayOfWeek + 1) % 7));

            switch (period)
            {
                case "yesterday":
                    return Same(today.AddDays(-1), "دیروز");
                case "this_week":
                    return Named(weekStart, today, "این هفته");
                case "last_week":
                    // Last week is the seven days before weekStart, ending on the Friday just
                    // before it, so it never overlaps this week.
                    return Named(weekStart.AddDays(-7), weekStart.AddDays(-1), "هفته گذشته");
                case "this_month":
                    return Named(monthStart, today, "این ماه (" + clsIncomeExpenseSummary.MonthName(Pc.GetMonth(today)) + ")");
                case "last_month":
                    // Last month starts one Persian month before this month's start and ends the
                    // day before this month began. This holds whether that month has 29, 30 or 31
                    // days.
                    DateTime lastMonth = Pc.AddMonths(monthStart, -1);
                    return Named(lastMonth, monthStart.AddDays(-1), "ماه گذشته (" + clsIncomeExpenseSummary.MonthName(Pc.GetMonth(lastMonth)) + ")");
                case "this_year":
                    return Named(yearStart, today, "امسال");
                case "last_year":
                    // Last year runs from one Persian year before yearStart to the day before
                    // yearStart, so the length of the year needs no special handling.
                    return Named(Pc.AddYears(yearStart, -1), yearStart.AddDays(-1), "سال گذشته");
                case "custom":
                    // Each date string is parsed on its own, and a null result is treated as if
                    // that end was not given.
                    DateTime? from = BellaVan.Forms_Report.CheckReports.ParseDate(q.From);
                    DateTime? to = BellaVan.Forms_Report.CheckReports.ParseDate(q.To);
                    // If only To parses, it serves as both ends. If neither parses, the answer
                    // falls back to today.
                    if (from == null) from = to;
                    if (from == null) return Same(today, "امروز");
                    // A missing To, or a To before From, is replaced. A From in the future becomes
                    // a one-day range, otherwise the range runs to today. For example, a From ten
                    // days ago with no To gives ten days ago through today; a From of tomorrow
                    // gives just tomorrow.
                    if (to == null || to.Value < from.Value) to = from.Value > today ? from : (DateTime?)today;
                    // A one-day range that is today gets the «امروز» label. Any other single day
                    // is labelled «روز» followed by its date, written as text and as spoken words.
                    if (from.Value.Date == to.Value.Date)
                    {
                        if (from.Value.Date == today) return Same(today, "امروز");
                        Range one = new Range();
                        one.From = from.Value.Date;
                        one.To = from.Value.Date;
                        one.Text = "روز " + clsDateInput.ToText(from.Value);
                        one.Spoken = "روز " + clsSayadPrint.DateWords(from.Value, false);
                        return one;
                    }
                    // Both ends are cut to midnight here, so a time in the parsed strings cannot
                    // shorten or extend the range.
                    Range span = new Range();
                    span.From = from.Value.Date;
                    span.To = to.Value.Date;
                    span.Text = "از " + clsDateInput.ToText(from.Value) + " تا " + clsDateInput.ToText(to.Value);
                    span.Spoken = "از " + clsSayadPrint.DateWords(from.Value, false) + " تا " + clsSayadPrint.DateWords(to.Value, false);
                    return span;
            }
            return Same(today, "امروز");
        }

        private static string PeriodKey(string period)
        {
            string p = clsAiMatch.Latin(period ?? "").Replace("\u200C", " ").Trim().ToLowerInvariant();
            switch (p)
            {
                case "امروز": return "today";
                case "دیروز": return "yesterday";
                case "این هفته": return "this_week";
                case "هفته قبل": case "هفته پیش": case "هفته گذشته": return "last_week";
                case "این ماه": return "this_month";
                case "ماه قبل": case "ماه پیش": case "ماه گذشته": return "last_month";
                case "امسال": return "this_year";
                case "سال قبل": case "سال گذشته": case "پارسال": return "last_year";
            }
            return p;
        }

        /// <summary>
        /// A one-day range with the same title used for display and for speech.
        /// </summary>
        private static Range Same(DateTime day, string title)
        {
            Range r = new Range();
            r.From = day;
            r.To = day;
            r.Text = title;
            r.Spoken = title;
            return r;
        }

        /// <summary>
        /// A multi-day range; both ends are used as given, so callers pass dates already cut to
        /// midnight.
        /// </summary>
        private static Range Named(DateTime from, DateTime to, string title)
        {
            Range r = new Range();
            r.From = from;
            r.To = to;
            r.Text = title;
            r.Spoken = title;
            return r;
        }

        // ---- Flow books (sales, purchases, returns, receipts, payments) -----

        private static AiReportAnswer Flow(AiReportQuery q, AccessCheck access, DateTime today)
        {
            // Totals for a book over the period. business decides the right needed: rep.sales.open
            // for sales, purchases and returns, rep.document.open for receipts and payments. Each
            // case sets book, which picks both the title of the open button and the daily book
            // that OpenDailyBook shows.
            int book;
            bool business = q.Type == Sales || q.Type == Purchases || q.Type == Returns;
            string right = business ? "rep.sales.open" : "rep.document.open";
            if (!access.Can(right)) return Denied(q.Type);

            // Asked to list, sort or filter («فاکتورهای فروش امروز»,
            // «بزرگترین فاکتور فروش این هفته», «فاکتورهای بیشتر از ۱۰۰ هزار تومان»):
            // the invoices themselves, not only their total.
            if (business && (q.Filter.HasRange || q.Filter.Limit > 0 || q.Filter.Order != 0))
                return InvoiceList(q, access, today);

            Range period = Resolve(q, today, "today");
            // Totals is indexed directly for each DailyOp used below, so it has to return an entry
            // for every one of them, even when the count is zero.
            Dictionary<DailyOp, clsDailyBooks.OpTotal> t = clsDailyBooks.Totals(period.From, period.To);

            clsAiReport.Say answer = new clsAiReport.Say();
            switch (q.Type)
            {
                case Sales:
                    book = 2;
                    answer.T("فروش " + period.Text, "فروش " + period.Spoken).T(": ").Money(t[DailyOp.Sale].Amount)
                        .T(" در ").Count(t[DailyOp.Sale].Count, "فاکتور");
                    // Return and net lines appear only when the period had returns. For example,
                    // 5,000,000 sold and 800,000 returned shows a net sale of 4,200,000.
                    if (t[DailyOp.SaleReturn].Count > 0)
                        answer.Line().T("برگشت از فروش: ").Money(t[DailyOp.SaleReturn].Amount)
                            .Line().T("فروش خالص: ").Money(t[DailyOp.Sale].Amount - t[DailyOp.SaleReturn].Amount);
                    break;
                case Purchases:
                    book = 3;
                    answer.T("خرید " + period.Text, "خرید " + period.Spoken).T(": ").Money(t[DailyOp.Purchase].Amount)
                        .T(" در ").Count(t[DailyOp.Purchase].Count, "فاکتور");
                    if (t[DailyOp.PurchaseReturn].Count > 0)
                        answer.Line().T("برگشت از خرید: ").Money(t[DailyOp.PurchaseReturn].Amount)
                            .Line().T("خرید خالص: ").Money(t[DailyOp.Purchase].Amount - t[DailyOp.PurchaseReturn].Amount);
                    break;
                case Returns:
                    book = 4;
                    answer.T("برگشتی‌های " + period.Text, "برگشتی‌های " + period.Spoken).T(":")
                        .Line().T("برگشت از فروش: ").Money(t[DailyOp.SaleReturn].Amount).T(" (").Count(t[DailyOp.SaleReturn].Count, "سند").T(")")
                        .Line().T("برگشت از خرید: ").Money(t[DailyOp.PurchaseReturn].Amount).T(" (").Count(t[DailyOp.PurchaseReturn].Count, "سند").T(")");
                    break;
                case Receipts:
                    book = 5;
                    answer.T("دریافت‌های " + period.Text, "دریافت‌های " + period.Spoken).T(": ").Money(t[DailyOp.Receipt].Amount)
                        .T(" در ").Count(t[DailyOp.Receipt].Count, "سند");
                    break;
                default:
                    book = 6;
                    // Payments are reported together with expenses: both amounts and both document
                    // counts are added. For example, 3 payments worth 2,000,000 and 2 expenses
                    // worth 500,000 give 2,500,000 in 5 documents.
                    decimal paid = t[DailyOp.Payment].Amount + t[DailyOp.Expense].Amount;
                    answer.T("پرداخت‌ها و هزینه‌های " + period.Text, "پرداخت‌ها و هزینه‌های " + period.Spoken).T(": ").Money(paid)
                        .T(" در ").Count(t[DailyOp.Payment].Count + t[DailyOp.Expense].Count, "سند");
                    break;
            }

            AiReportAnswer result = answer.Answer();
            result.OpenTitle = clsDailyBooks.Find(book).Title;
            // The lambda captures book and period, so the button opens the same book for the same
            // dates the answer described.
            result.Open = (owner) => OpenDailyBook(owner, book, period);
            return result;
        }

        /// <summary>
        /// Work summary for a period, by default today. Each section appears only if its right is
        /// held: sales and purchases need rep.sales.open, receipts and payments need
        /// rep.document.open, and fund balances need both rep.fund.open and view.bankbalance. The
        /// answer is refused only when none of the three sections is allowed.
        /// </summary>
        private static AiReportAnswer WorkSummary(AiReportQuery q, AccessCheck access, DateTime today)
        {
            bool showSales = access.Can("rep.sales.open");
            bool showBooks = access.Can("rep.document.open");
            bool showFunds = access.Can("rep.fund.open") && access.Can("view.bankbalance");
            if (!showSales && !showBooks && !showFunds) return Denied(Summary);

            Range period = Resolve(q, today, "today");
            clsAiReport.Say answer = new clsAiReport.Say().T("گزارش کار " + period.Text, "گزارش کار " + period.Spoken).T(":");

            if (showSales || showBooks)
            {
                Dictionary<DailyOp, clsDailyBooks.OpTotal> t = clsDailyBooks.Totals(period.From, period.To);
                if (showSales)
                {
                    answer.Line().T("فروش: ").Money(t[DailyOp.Sale].Amount).T(" (").Count(t[DailyOp.Sale].Count, "فاکتور").T(")");
                    if (t[DailyOp.SaleReturn].Count > 0) answer.Line().T("برگشت از فروش: ").Money(t[DailyOp.SaleReturn].Amount);
                    answer.Line().T("خرید: ").Money(t[DailyOp.Purchase].Amount).T(" (").Count(t[DailyOp.Purchase].Count, "فاکتور").T(")");
                }
                if (showBooks)
                {
                    answer.Line().T("دریافت: ").Money(t[DailyOp.Receipt].Amount).T(" (").Count(t[DailyOp.Receipt].Count, "سند").T(")");
                    answer.Line().T("پرداخت و هزینه: ").Money(t[DailyOp.Payment].Amount + t[DailyOp.Expense].Amount)
                        .T(" (").Count(t[DailyOp.Payment].Count + t[DailyOp.Expense].Count, "سند").T(")");
                }
            }
            if (showFunds)
            {
                // Funds are loaded for the last day only (period.To to period.To), so the balances
                // shown are closings at the end of the range, not movements during it.
                clsFundStatus.Result funds = clsFundStatus.Load(period.To, period.To);
                answer.Line().T("موجودی صندوق: ").Money(clsFundStatus.Total(funds.Cashes).Closing);
                answer.Line().T("موجودی بانک: ").Money(clsFundStatus.Total(funds.Banks).Closing);
            }

            AiReportAnswer result = answer.Answer();
            // The open action is set only when the book right is held, and it points to daily book
            // 1 for the same range.
            if (showBooks)
            {
                result.OpenTitle = clsDailyBooks.Find(1).Title;
                result.Open = (owner) => OpenDailyBook(owner, 1, period);
            }
            return result;
        }

        /// <summary>
        /// Cash and bank closings at the end of the range, plus counts and amounts of customer
        /// cheques held and our own unpaid cheques. Both fund rights are required. For a range
        /// ending today no date suffix is added; otherwise «در پایان» and the range text are
        /// appended.
        /// </summary>
        private static AiReportAnswer CashAndBank(AiReportQuery q, AccessCheck access, DateTime today)
        {
            if (!access.Can("rep.fund.open") || !access.Can("view.bankbalance")) return Denied(CashBank);
            Range period = Resolve(q, today, "today");
            clsFundStatus.Result funds = clsFundStatus.Load(period.To, period.To);
            string asOf = period.To == today ? "" : " در پایان " + period.Text;
            string asOfSpoken = period.To == today ? "" : " در پایان " + period.Spoken;

            clsAiReport.Say answer = new clsAiReport.Say();
            answer.T("موجودی صندوق" + asOf, "موجودی صندوق" + asOfSpoken).T(": ").Money(clsFundStatus.Total(funds.Cashes).Closing);
            // A breakdown per fund is added only when there is more than one cash fund, and only
            // for funds whose closing balance is non-zero. It uses Shown and ShownMoney rather
            // than T and Money.
            if (funds.Cashes.Count > 1)
                foreach (clsFundStatus.Line line in funds.Cashes.Where(x => x.Closing != 0)) answer.Shown("\n   • " + line.Title + ": ").ShownMoney(line.Closing);
            answer.Line().T("موجودی بانک" + asOf, "موجودی بانک" + asOfSpoken).T(": ").Money(clsFundStatus.Total(funds.Banks).Closing);
            if (funds.Banks.Count > 1)
                foreach (clsFundStatus.Line line in funds.Banks.Where(x => x.Closing != 0)) answer.Shown("\n   • " + line.Title + ": ").ShownMoney(line.Closing);
            // Cheque lines appear only when their count is positive; the amounts are cast to
            // decimal for Money.
            if (funds.HeldCount > 0)
                answer.Line().T("چک‌های مشتری نزد ما: ").Count(funds.HeldCount, "فقره").T(" به مبلغ ").Money((decimal)funds.HeldAmount);
            if (funds.OwnPendingCount > 0)
                answer.Line().T("چک‌های پاس‌نشده خودمان: ").Count(funds.OwnPendingCount, "فقره").T(" به مبلغ ").Money((decimal)funds.OwnPendingAmount);

            AiReportAnswer result = answer.Answer();
            result.OpenTitle = "خلاصه وضعیت بانک، صندوق و اسناد";
            // The form receives the whole range, even though the figures above use only its end
            // date.
            result.Open = (owner) =>
            {
                frmFundStatus screen = new frmFundStatus();
                screen.Preset(period.From, period.To);
                screen.Show(owner);
            };
            return result;
        }

        /// <summary>
        /// Gross profit from invoices, by default for this month, using weighted-average cost. Both
        /// rep.financial.open and view.cost are required. The sign of GrossProfit chooses between
        /// the profit and loss wording, and the amount is shown as its absolute value. For example,
        /// −1,200,000 reads «زیان ناخالص» 1,200,000.
        /// </summary>
        private static AiReportAnswer ProfitReport(AiReportQuery q, AccessCheck access, DateTime today)
        {
            if (!access.Can("rep.financial.open") || !access.Can("view.cost")) return Denied(Profit);

            Range period = Resolve(q, today, "this_month");
            InvoiceProfitLossResult profit = clsInvoiceProfitLoss.Build(period.From, period.To, CostMethod.WeightedAverage);

            clsAiReport.Say answer = new clsAiReport.Say();
            answer.T(profit.GrossProfit >= 0 ? "سود ناخالص " : "زیان ناخالص ").T(period.Text, period.Spoken).T(": ").Money(Math.Abs(profit.GrossProfit));
            // The percentage is shown only when NetSales is non-zero, and Math.Round rounds to the
            // nearest even number on a tie. For example, 23.6 shows as 24 and 22.5 as 22.
            if (profit.NetSales != 0) answer.T(" (").Count((int)Math.Round(profit.GrossProfitPercent), "درصد").T(" فروش خالص)");
            answer.Line().T("فروش خالص: ").Money(profit.NetSales)
                .Line().T("بهای تمام‌شده کالای فروش‌رفته: ").Money(profit.CostOfSales)
                .Shown("\n(بهای تمام‌شده به روش میانگین موزون؛ هزینه‌های جاری کم نشده است)");

            AiReportAnswer result = answer.Answer();
            result.OpenTitle = "صورت سود و زیان (خلاصه از فاکتورها)";
            result.Open = (owner) =>
            {
                frmInvoiceProfitLoss screen = new frmInvoiceProfitLoss();
                screen.Preset(period.From, period.To);
                screen.Show(owner);
            };
            return result;
        }

        /// <summary>
        /// Expense total for the period, by default this month, with the largest items listed.
        /// Items with a zero amount are dropped and the rest are ordered by amount, largest first,
        /// before Filter applies the query's amount range. With a range, up to ListRows items are
        /// listed under a heading made from Condition, or a "no expense" sentence if none fits;
        /// without a range, up to five are listed.
        /// </summary>
        private static AiReportAnswer ExpenseReport(AiReportQuery q, AccessCheck access, DateTime today)
        {
            if (!access.Can("rep.document.open")) return Denied(Expenses);

            Range period = Resolve(q, today, "this_month");
            ExpenseListResult list = clsExpenseList.Build(period.From, period.To);

            clsAiReport.Say answer = new clsAiReport.Say();
            answer.T("هزینه‌های " + period.Text, "هزینه‌های " + period.Spoken).T(": ").Money(list.Total);

            AiReportFilter f = q.Filter;
            List<ExpenseItem> spent = Filter(list.Items.Where(x => x.Amount != 0).OrderByDescending(x => x.Amount), f, x => x.Amount);
            if (f.HasRange)
                answer.Line().T(spent.Count == 0 ? "هزینه‌ای" + Condition(f, "amount", false, "تعداد") + " نبود." : "هزینه‌های" + Condition(f, "amount", false, "تعداد") + ": ",
                                spent.Count == 0 ? "هزینه‌ای" + Condition(f, "amount", true, "تعداد") + " نبود." : "هزینه‌های" + Condition(f, "amount", true, "تعداد") + " ");
            foreach (ExpenseItem item in spent.Take(Rows(f, f.HasRange ? ListRows : 5)))
                answer.Line().T("• " + item.Name.Trim() + ": ", item.Name.Trim() + " ").Money(item.Amount);

            AiReportAnswer result = answer.Answer();
            result.OpenTitle = "لیست هزینه‌ها";
            result.Open = (owner) =>
            {
                frmExpenseList screen = new frmExpenseList();
                screen.Preset(period.From, period.To);
                screen.Show(owner);
            };
            return result;
        }

        private const int MaxLimit = 40;

        /// <summary>
        /// Separators for joined requests: « و » with spaces around it, the Persian comma, or a
        /// linking word such as «سپس» or «همچنین» between spaces. The spaces are required, so a «و»
        /// inside a word does not split it.
        /// </summary>
        private const string Conjunction = @"\s+و\s+|،|\s+(?:بعدش|بعد|سپس|همچنین|ضمنا|ضمناً|بعدشم)\s+";
        private static readonly Regex Joined = new Regex(Conjunction, RegexOptions.CultureInvariant);
        /// <summary>
        /// Matches a run of final punctuation, in Latin or Persian, at the very end of the text
        /// only.
        /// </summary>
        private static readonly Regex Punctuation = new Regex("[.؟?!؛]+$", RegexOptions.CultureInvariant);
        private static readonly Regex InactiveWords = new Regex(
            @"(?:خرید|فروش|تراکنش|گردش)[^.،!؟?;؛]{0,24}(?:نداشتند|نداشته|نکرده|نکردند)" +
            @"|(?:این\s*قدر|اینقدر)[^.،!؟?;؛]{0,16}(?:خرید|فروش)\s*نکرده|فعالیت\s*نداشته|غیر\s*فعال|غیرفعال",
            RegexOptions.CultureInvariant);
        /// <summary>
        /// Reads a count and a unit: n is one to three digits or a Persian number word, and u is
        /// روز, هفته or ماه. Tens with «و» and a unit are tried before the single words, so «سی و
        /// پنج روز» gives n = «سی و پنج» rather than stopping at «سی».
        /// </summary>
        private static readonly Regex InactivePeriod = new Regex(
            @"(?<n>\d{1,3}|(?:بیست|سی|چهل|پنجاه|شصت|هفتاد|هشتاد|نود|صد)(?:\s*و\s*(?:یک|دو|سه|چهار|پنج|شش|هفت|هشت|نه))?|یازده|دوازده|سیزده|چهارده|پانزده|پونزده|شانزده|هفده|هجده|نوزده|یک|دو|سه|چهار|پنج|شش|شیش|هفت|هشت|نه|ده)\s*(?<u>روز|هفته|ماه)",
            RegexOptions.CultureInvariant);

        /// <summary>
        /// Word groups for upper-bound phrasing, held as arrays of arrays. Some words, such as
        /// «حداقل» and «مهلت», also appear in MinWords, so the presence of a word alone does not
        /// fix the direction.
        /// </summary>
        private static readonly string[][] MaxWords = new string[][]
        {
            new[] { "آخر", "اخر", "کمتر", "زیرتر", "کمتراز", "کم‌تر", "درون" },
            new[] { "حداکثر", "زیادترین", "بیشترین", "حداقل" },
            new[] { "مهلت" }
        };
        /// <summary>
        /// Words whose bound includes the number itself.
        /// </summary>
        private static readonly string[][] MaxInclusive = new string[][]
        {
            new[] { "حداکثر" },
            new[] { "مهلت" }
        };
        /// <summary>
        /// Word groups for lower-bound phrasing; «زیادترین», «حداقل» and «مهلت» are shared with
        /// MaxWords.
        /// </summary>
        private static readonly string[][] MinWords = new string[][]
        {
            new[] { "بالای", "بالاتر", "بیشتر", "بیش‌تر" },
            new[] { "زیادترین", "حداقل" },
            new[] { "مهلت" }
        };
        /// <summary>
        /// Lower-bound words whose bound includes the number itself.
        /// </summary>
        private static readonly string[][] MinInclusive = new string[][]
        {
            new[] { "بالای", "حداقل" }
        };
        /// <summary>
        /// Words for a range between two numbers: «بین» and the link word «تا».
        /// </summary>
        private static readonly string[][] RangeWords = new string[][]
        {
            new[] { "بین" },
            new[] { "تا", "بتا" }
        };
        private static readonly string[][] AfterMin = new string[][]
        {
            new[] { "بزرگتر", "بزرگ‌تر", "بیشتر", "بیش‌تر", "کمی" },
            new[] { "تر" }
        };
        private static readonly string[][] AfterMax = new string[][]
        {
            new[] { "بزرگتر", "بزرگ‌تر", "بیشتر", "بیش‌تر", "پایین", "پایین‌ترین", "کوچکتر", "کمتر", "کم‌تر" }
        };
        /// <summary>
        /// Money units. These and the sets below are HashSets of exact strings, so a variant
        /// spelling matches only if it is listed.
        /// </summary>
        private static readonly HashSet<string> MoneyUnits = new HashSet<string>
        {
            "تومان", "تومن", "ریال"
        };
        private static readonly HashSet<string> QuantityUnits = new HashSet<string>
        {
            "عدد", "دانه", "برگ", "بسته", "جعبه", "کارتن", "کیلو", "گرم", "متر", "لیتر", "واحد", "عدد", "عدد"
        };
        private static readonly HashSet<string> TimeUnits = new HashSet<string>
        {
            "روز", "هفته", "هفته‌ای", "ماه", "سال"
        };
        private static readonly HashSet<string> PriceWords = new HashSet<string>
        {
            "قیمت", "مبلغ", "بهاء"
        };
        private static readonly HashSet<string> QuantityWords = new HashSet<string>
        {
            "تعداد", "مقدار", "ماده", "بسته", "جعبه", "شمارش"
        };

        /// <summary>
        /// The number syntax shared by LimitRules and StaleRules. It is the same as in
        /// InactivePeriod except that any count of digits is allowed.
        /// </summary>
        private const string NumberPattern =
            @"(?:\d+|(?:بیست|سی|چهل|پنجاه|شصت|هفتاد|هشتاد|نود|صد)(?:\s*و\s*(?:یک|دو|سه|چهار|پنج|شش|هفت|هشت|نه))?|یازده|دوازده|سیزده|چهارده|پانزده|پونزده|شانزده|هفده|هجده|نوزده|یک|دو|سه|چهار|پنج|شش|شیش|هفت|هشت|نه|ده)";
        /// <summary>
        /// Superlatives meaning "most" or "best", used by HighestWords; Lowest holds the "least"
        /// forms for LowestWords.
        /// </summary>
        private const string Highest = @"(?:بیشترین|بزرگترین|برترین|بهترین|پرفروشترین|بدهکارترین|پرخریدترین)";
        private const string Lowest = @"(?:کمترین|کوچکترین)";

        /// <summary>
        /// Patterns that read a row count into group n. In order they cover: "last N days, weeks,
        /// months or years"; "N تا" followed by a superlative, with a lookahead so the superlative
        /// cannot run on into a longer word; N with «تا» or similar and then up to three
        /// non-Persian tokens before a noun such as customer, invoice, document or suggestion;
        /// «آخرین N» followed by up to two words and such a noun; and a plain N before such a noun.
        /// </summary>
        private static readonly Regex[] LimitRules = new[]
        {
            new Regex(@"(?:آخر\s*)?(?<n>" + NumberPattern + @")\s*(?:عدد\s*)?(?:تای?\s*)?(?:مهلت\s*)?(?:چک\s*)?(?:روز|هفت[ه‌ای]|هفت\s*های|ماه|سال)\s*(?:آخر|گذشته|قبل)", RegexOptions.CultureInvariant),
            new Regex(@"(?::\s*)?(?<n>" + NumberPattern + @")\s*تا\s*(?<q>بالاترین|بیشترین|برترین|بهترین|بزرگترین|بدترین|کمترین)(?![\u0600-\u06FF±])", RegexOptions.CultureInvariant),
            new Regex(@"(?:آخر\s*)?(?<n>" + NumberPattern + @")\s*(?:عدد\s*)?(?:تای?\s*|چند\s+تا\s+|یه\s+تعداد\s*|یک\s+تعداد\s*|ی[هِ]\s+تعداد\s*|یه‌تا\s*)+(?:(?![\u0600-\u06FF±])\S+\s*){0,3}?(?:مشتری|خریدار|حساب‌?دار|فاکتور|نظر|شماره|کد|ردیف|پیش[\s‌]*فاکتور|سند|پیشنها[دز]|پیشنھا|موردنظر)", RegexOptions.CultureInvariant),
            new Regex(@"(?:آخرین|آخرا|اخر|اخراً|اخرا)\s*(?<n>" + NumberPattern + @")\s*(?:عدد\s*)?(?:[\u0600-\u06FF‌]{1,24}\s+){0,2}(?:مشتری|خریدار|حساب‌?دار|فاکتور|نظر|شماره|کد|ردیف)", RegexOptions.CultureInvariant),
            new Regex(@"(?<n>" + NumberPattern + @")\s*(?:عدد\s*)?(?:چند\s*)?(?:(?![\u0600-\u06FF±])\S+\s*){0,3}?(?:مشتری|خریدار|حساب‌?دار|فاکتور|نظر|شماره|کد|ردیف|پیش[\s‌]*فاکتور|سند|پیشنها[دز]|پیشنھا|موردنظر)", RegexOptions.CultureInvariant)
        };
        private static readonly Regex LowestWords = new Regex(Lowest, RegexOptions.CultureInvariant);
        private static readonly Regex HighestWords = new Regex(Highest, RegexOptions.CultureInvariant);
        /// <summary>
        /// Reads a count n followed by «تا», an optional «بالاتر» or «بیشتر», then one to three
        /// Persian words and a plural people noun such as «مشتریان» or «کسانی». The lookaheads stop
        /// it from matching when the people noun comes straight after the count.
        /// </summary>
        private static readonly Regex StaleRules = new Regex(
            @"(?<n>" + NumberPattern + @")\s*(?:عدد\s*)?(?:تای?|تا|تاвін?)\s*(?:بالاتر|بیشتر|گذشته)?\s*(?!مشتری|خریدار|فاکتور|سند|پیشنها)(?!تا\s)(?:[\u0600-\u06FF‌]+\s+){1,3}(?:مشتریان?\b|خریداران\b|حساب‌?داران\b|طرف‌?حساب‌?های?\b|پرونده‌?های?\b|کسانی\b|افرادی\b|اشخاصی\b|آدم‌?های?\b)",
            RegexOptions.CultureInvariant);

        /// <summary>
        /// Detects counts of people: digits followed by «نفر», «دو نفر», «چند نفر», «نفر اول»,
        /// «نفرهای اول», «تعدادی … مشتری», or «تعداد» with an optional «از» before «نفر».
        /// </summary>
        private static readonly Regex GroupRule = new Regex(
            @"(?x)\d+[\s‌]*نفر" +
            @"|دو[\s‌]*نفر(?:ه)?" +
            @"|چند[\s‌]*نفر(?:ه)?" +
            @"|نفر[\s‌]*اول" +
            @"|تعدادی[\s‌]*[\u0600-\u06FF‌]*[\s‌]*مشتری" +
            @"|نفرهای?[\s‌]*اول" +
            @"|(?:\d+|دو|چند|تعداد[\s‌]*(?:از[\s‌]*)?دو|تعداد[\s‌]*(?:از[\s‌]*)?)[\s‌]*(?:نفر)",
            RegexOptions.CultureInvariant);

        /// <summary>
        /// More intent names. They are matched by Answer and Title the same way as those at the
        /// top.
        /// </summary>
        public const string Balances = "balances";
        public const string PersonList = "person_list";
        public const string ProductList = "product_list";
        public const string StockSummary = "stock_summary";
        public const string ProductPrice = "product_price";
        public const string PreInvoices = "pre_invoices";
        public const string TopCustomers = "top_customers";
        public const string IdleAccounts = "idle_accounts";

        /// <summary>
        /// Plural and colloquial forms of persons, customers and accounts. The alternatives are
        /// tried in the order written, and ProductWord does the same for goods and products.
        /// </summary>
        private const string PeopleWord = @"(?:اشخاص|افراد|افرادی|مشتریان|مشتریانی|مشتریا|مشتری\s*ها|مشتری\s*های|طرف\s*حساب\s*ها|طرف\s*حساب\s*های|طرف\s*حسابا|حساب\s*ها|حسابها|حسابای|آدم\s*ها|کسانی)";
        private const string ProductWord = @"(?:کالا|کالاها|کالاهای|کالاهایی|اجناس|جنس\s*ها|جنسا|محصولات|محصولا)";
        /// <summary>the word ends here, so «حساب» does NOT start inside «حساب‌دار» / «حسابداری»</summary>
        private const string WordEnd = "(?![\u0600-ۿ])";
        /// <summary>
        /// Row cap for lists; ExpenseReport uses it when the question carries a range filter.
        /// </summary>
        private const int ListRows = 30;
        /// <summary>
        /// Words that ask for a list or for names.
        /// </summary>
        private const string ListWord = @"(?:لیست|لیسته|فهرست|اسامی|اسم|اسمای|اسم\s*های|نام\s*های)";
        /// <summary>
        /// "Who" forms: persons, customers and accounts ending in «ی», «کیا», and debtor or
        /// creditor forms.
        /// </summary>
        private const string WhoWord = @"(?:کسانی|کسایی|اشخاصی|افرادی|مشتریانی|مشتریایی|مشتری\s*هایی|طرف\s*حساب\s*هایی|حساب\s*هایی|کیا|بدهکارانی|بستانکارانی|طلبکارانی)";
        /// <summary>
        /// Comparison words; ListRules uses them to recognise price questions such as "products
        /// below some price".
        /// </summary>
        private const string CompareWord = @"(?:کمتر|کم\s*تر|بیشتر|بیش\s*تر|بیش\s*از|زیر|بالای|بالاتر|حداقل|حداکثر|بین)";

        /// <summary>
        /// Pairs a sentence pattern with an intent, and on some rules a Kind, either "*" or
        /// ProductList. The patterns cover: persons who did something, lists of defined persons or
        /// products, pre-invoice lists, persons without any purchase, best customers, product
        /// prices, idle accounts, balance lists, debtors and creditors. Several patterns are built
        /// from PeopleWord, ProductWord, ListWord, WhoWord and CompareWord, and they stop at
        /// Persian or Latin sentence punctuation so a match stays within one clause.
        /// </summary>
        private static readonly ListRule[] ListRules = new ListRule[]
        {
            new ListRule { Type = PartyBalance, Kind = "*", Pattern = new Regex(ProductWord + WordEnd + @"(?:\s+[܀-ݏ‌]{1,14}\s+){0,4}(?:[\u0600-\u06FF‌]{1,16}\s+){0,6}?(?:که|همه|همین|کدام|چند|چه)\s+(?:[\u0600-\u06FF‌]{1,16}\s+){0,4}?کسانی\b", RegexOptions.CultureInvariant) },
            new ListRule { Type = PartyBalance, Pattern = new Regex(PeopleWord + WordEnd + @"(?:\s+[܀-ݏ‌]{1,14}\s+){0,4}(?:[\u0600-\u06FF‌]{1,16}\s+){0,6}?(?:که|همه|همین|کدام|چند|چه|از\s*کدام|چه\s*کسانی)\s+(?:[\u0600-\u06FF‌]{1,16}\s+){0,4}?" + WhoWord + @"(?!\s+[܀-ݏ‌]{1,14}\s+(?:خرید|فروش|مانده|تراکنش|گردش))", RegexOptions.CultureInvariant) },

            new ListRule { Type = PersonList, Pattern = new Regex(ListWord + @"[^.,!؟?;؛\n]{0,30}?(?:اشخاص|افراد|افرادی|آدم\s*ها|طرف\s*حساب\s*ها|طرف\s*حسابا|مشتریان|مشتریانی|بدون\s*" + PeopleWord + @")" + WordEnd, RegexOptions.CultureInvariant) },
            new ListRule { Type = PersonList, Pattern = new Regex(@"(?:اشخاصی|مشتریانی|افرادی|طرف\s*حساب\s*هایی)[^.,!؟?;؛\n]{0,12}نکردند\b", RegexOptions.CultureInvariant) },
            new ListRule { Type = PersonList, Kind = ProductList, Pattern = new Regex(ListWord + @"[^.,!؟?;؛\n]{0,30}?(?:کالا|کالاها|کالاهای|کالاهایی|اجناس|جنس\s*ها|جنسا|محصولات|محصولا)[^.,!؟?;؛\n]*(?:تعریف|ثبت)" + WordEnd, RegexOptions.CultureInvariant) },
            new ListRule { Type = StockSummary, Kind = ProductList, Pattern = new Regex(PreWordOr(@"(?:فهرست|لیست)") + @"[^،؛.!؟\n]*?" + ProductWord + @"[^،؛.!؟\n]*?(?:تعریف|تمام\s*ون|ثبت)", RegexOptions.CultureInvariant) },
            new ListRule { Type = PersonList, Pattern = new Regex(@"(?:تعریف(?:\s*شدہ)?|ثبت\s*شدہ)\s*(?:های|هایی|ھای|ھایے)?\s*" + PeopleWord + @"[^،؛.!؟\n]*?(?:کی|کدام|چه)", RegexOptions.CultureInvariant) },
            new ListRule { Type = PersonList, Pattern = new Regex(WhoWord + @"[^،؛.!؟\n]*?" + PeopleWord + @"[^،؛.!؟\n]*?(?:تعریف|دار[یے]ن|اشتند|ورد[یے]ن|کن[یے]د)", RegexOptions.CultureInvariant) },
            new ListRule { Type = ProductList, Pattern = new Regex(@"(?:تعریف(?:\s*شدہ)?|ثبت\s*شدہ)\s*(?:های|هایی|ھای|ھایے)?\s*" + ProductWord + @"[^،؛.!؟\n]*?(?:کی|کدام|چه)", RegexOptions.CultureInvariant) },
            new ListRule { Type = ProductList, Pattern = new Regex(WhoWord + @"[^،؛.!؟\n]*?" + ProductWord + @"[^،؛.!؟\n]*?(?:تعریف|دار[یے]ن|اشتند|ورد[یے]ن|کن[یے]د)", RegexOptions.CultureInvariant) },
            new ListRule { Type = PersonList, Kind = ProductList, Pattern = new Regex(ListWord + @"[^،؛.!؟\n]*?" + ProductWord + @"[^،؛.!؟\n]*?(?:تمام\s*ون|همه\s*ی\s*شان|همه\s*شون|همشون|همه\s*ی\s*ھمون)[^،؛.!؟\n]*?" + PeopleWord, RegexOptions.CultureInvariant) },
            new ListRule { Type = PreInvoices, Pattern = new Regex(ListWord + @"[^،؛.!؟\n]*?پیش\s*فاکتور" + WordEnd, RegexOptions.CultureInvariant) },
            new ListRule { Type = Inactive, Pattern = new Regex(PeopleWord + @"[^،؛.!؟\n]*?بدون(?:\s+هیچ)?[^،؛.!؟\n]*?" + PeopleWord, RegexOptions.CultureInvariant) },
            new ListRule { Type = TopCustomers, Pattern = new Regex(@"(?:پرفروش|پرخرید|بیشترین|بهترین)\s*های?\s*" + PeopleWord + @"[^،؛.!؟\n]*?(?:کی|کدام|چه)", RegexOptions.CultureInvariant) },
            new ListRule { Type = TopCustomers, Pattern = new Regex(@"(?:پرفروش|پرخرید|بیشترین|بهترین)\s*های?\s*" + ProductWord + @"[^،؛.!؟\n]*?" + PeopleWord + @"[^،؛.!؟\n]*?(?:کی|کدام|چه)", RegexOptions.CultureInvariant) },
            new ListRule { Type = ProductPrice, Kind = ProductList, Pattern = new Regex(ProductWord + @"[^،؛.!؟\n]*?(?:قیمت|شصتی|جمعی|نشین)[^،؛.!؟\n]*?(?:کدام|چه|" + CompareWord + ")|" + CompareWord + @"[^،؛.!؟\n]*?قیمت[^،؛.!؟\n]*?" + ProductWord, RegexOptions.CultureInvariant) },
            new ListRule { Type = PreInvoices, Pattern = new Regex(ProductWord + @"[^،؛.!؟\n]*?پیش\s*فاکتور", RegexOptions.CultureInvariant) },
            new ListRule { Type = IdleAccounts, Pattern = new Regex(PeopleWord + @"[^،؛.!؟\n]*?(?:حساب\s*(?:گردشی|جاری)?\s*)?(?:بدون|بی|ندار)\s*(?:هیچ|هر)?\s*(?:نوع\s*)?(?:تراکنص|گردش){0,3}", RegexOptions.CultureInvariant) },
            new ListRule { Type = Balances, Pattern = new Regex(@"یک\s*لیست[^،؛.!؟]{0,16}بستانکار[^،؛.!؟]{0,20}بدهکار|بین[^،؛.!؟]{0,10}بدهکار[^،؛.!؟]{0,10}بستانکار|هر\s*(?:چند|چی|چیز)\s*(?:که\s*)?[^،؛.!؟]*(?:این\s*ها|همشون|همهی\s*شون|کیا|کسانی)[^،؛.!؟]*دار[یے]|موجودی\s*(?:کل\s*)?حساب\s*ها|مانده\s*(?:حساب\s*ها|لیست\s*مانده)|لیست\s*حساب\s*ها|حساب\s*های\s*همه\s*ا[زا]\s*ها", RegexOptions.CultureInvariant) },
            new ListRule { Type = Debtors, Pattern = new Regex(@"(?:بدهکار(?:ان|ها|های|هایی|ی)?|مدیون(?:ین)?)[^،؛.!؟]{0,30}(?:کی|کدام|هستند|چه کسانی|بهمون|به ما|نزد ما)|(?:هر\s*چند|لیست|چه\s*کسانی|کدام\s*ها)[^،؛.!؟]{0,24}بهمون[^،؛.!؟]*دارن", RegexOptions.CultureInvariant) },
            new ListRule { Type = Creditors, Pattern = new Regex(@"بستانکار|(?:طلبکار(?:ان|ها|های|هایی|ی)?)[^،؛.!؟]{0,24}(?:کی|کدام|داریم|چه کسانی)|(?:هر\s*چند|لیست|چه\s*کسانی|کدام\s*ها)[^،؛.!؟]{0,24}ازمون[^،؛.!؟]*دارن", RegexOptions.CultureInvariant) },
            new ListRule { Type = Balances, Pattern = new Regex(@"مانده[^،؛.!؟]{0,16}(?:باقیمانده|لیست)[^،؛.!؟]{0,20}(?:اشخاص|افراد|حساب)", RegexOptions.CultureInvariant) },
            new ListRule { Type = Balances, Pattern = new Regex(@"\d+[\s‌]*(?:عدد|تا|تاız|تạ͂|تẠ͂|عدد)?[\s‌]*(?:اشخاص|افراد)[\s‌]+(?:با\s+)?(?:بالاتر[\s‌]*بوده|بالاترین[\s‌]*مانده[\s‌]*حساب‌?[\s‌]*دار|بالاترین[\s‌]*بستانکار)", RegexOptions.CultureInvariant) },

            new ListRule { Type = Balances, Pattern = new Regex(@"تعدادی\s+حساب[\u0600-\ufb4f‌]*دار|(?:چند|تعداد)\s+حساب[\u0600-\ufb4f‌]*دار\s*(?:انی|ان|ها)", RegexOptions.CultureInvariant) },
            new ListRule { Type = Balances, Pattern = new Regex(@"یک\s*لیست[^،؛.!؟]{0,16}بستانکار[^،؛.!؟]{0,20}بدهکار|بین[^،؛.!؟]{0,10}بدهکار[^،؛.!؟]{0,10}بستانکار|هر\s*(?:چند|چی|چیز)\s*(?:که\s*)?[^،؛.!؟]*(?:این\s*ها|همشون|همهی\s*شون|کیا|کسانی)[^،؛.!؟]*دار[یے]|موجودی\s*(?:کل\s*)?حساب\s*ها|مانده\s*(?:حساب\s*ها|لیست\s*مانده)|لیست\s*حساب\s*ها|حساب\s*های\s*همه\s*ا[زا]\s*ها", RegexOptions.CultureInvariant) },
            new ListRule { Type = Balances, Pattern = new Regex(@"\d+[\s‌]*(?:عدد|تا|تاız|تạ͂|تẠ͂|عدد)?[\s‌]*(?:اشخاص|افراد)[\s‌]+(?:با\s+)?(?:بالاتر[\s‌]*بوده|بالاترین[\s‌]*مانده[\s‌]*حساب‌?[\s‌]*دار|بالاترین[\s‌]*بستانکار)", RegexOptions.CultureInvariant) },
            new ListRule { Type = Debtors, Pattern = new Regex(@"(?:بدهکار(?:ان|ها|های|هایی|ی)?|مدیون(?:ین)?)[^،؛.!؟]{0,30}(?:کی|کدام|هستند|چه کسانی|بهمون|به ما|نزد ما)|(?:هر\s*چند|لیست|چه\s*کسانی|کدام\s*ها)[^،؛.!؟]{0,24}بهمون[^،؛.!؟]*دارن|فهرست\s*بدهکاران", RegexOptions.CultureInvariant) },
            new ListRule { Type = Creditors, Pattern = new Regex(@"بستانکار|(?:طلبکار(?:ان|ها|های|هایی|ی)?)[^،؛.!؟]{0,24}(?:کی|کدام|داریم|چه کسانی)|(?:هر\s*چند|لیست|چه\s*کسانی|کدام\s*ها)[^،؛.!؟]{0,24}ازمون[^،؛.!؟]*دارن|فهرست\s*بستانکاران", RegexOptions.CultureInvariant) },
            new ListRule { Type = Balances, Pattern = new Regex(@"مانده[^،؛.!؟]{0,16}(?:باقیمانده|لیست)[^،؛.!؟]{0,20}(?:اشخاص|افراد|حساب)", RegexOptions.CultureInvariant) }
        };

        /// <summary>
        /// Delete and clear words; «پاک» may be followed by any number of «ی».
        /// </summary>
        private static readonly Regex DeleteWords = new Regex(@"حذف|پاک[ی]*|اریختن", RegexOptions.CultureInvariant);
        /// <summary>
        /// The invoice kinds stored as int: sale, sale return, consignment sale and its return, and
        /// sale demand.
        /// </summary>
        private static readonly int[] SaleKinds = { (int)InvoiceKind.Sale, (int)InvoiceKind.SaleReturn, (int)InvoiceKind.ConsignSale, (int)InvoiceKind.ConsignSaleReturn, (int)InvoiceKind.SaleDemand };

        // ---- Currency rates -------------------------------------------------
        public const string Rates = "currency_rate";
        /// <summary>
        /// The rate cache is kept for 120 seconds, and a rate request times out after 15,000 ms,
        /// that is 15 seconds.
        /// </summary>
        private const int RateCacheSeconds = 120;
        private const int RateTimeoutMs = 15000;
        private static readonly string[] RateUrls;
        /// <summary>
        /// rateCache and rateCachedAt are plain static fields, shared by every thread, unlike
        /// lastSaid. rateLock is a dedicated lock object declared next to them.
        /// </summary>
        private static readonly object rateLock = new object();
        private static JObject rateCache;
        private static DateTime rateCachedAt;
        private static readonly RateItem[] RateItems;
        private static readonly RateGroup[] RateGroups;
        private static readonly string[] RateDefault;
        private static readonly Regex RateWords;

        // ---- Party statement ------------------------------------------------
        public const string PartyStatement = "party_statement";
        /// <summary>
        /// Words for a person's statement or card: «کاردکس», «ریز عملکرد», «ریز حساب», «گردش حساب»,
        /// «صورت حساب». The spaces inside them are optional.
        /// </summary>
        private const string StatementWord = @"(?:کاردکس|کارتکس|ریز\s*عملکرد|ریز\s*حساب|ریز\s*گردش|گردش\s*حساب|صورت\s*حساب)";
        private static readonly Regex StatementWords;
        private static readonly Regex StatementPartyAfter;
        private static readonly Regex StatementRange;

        // ---- Sales suggestions ----------------------------------------------
        public const string SalesSuggest = "sales_suggestion";
        /// <summary>
        /// Words that ask what to sell or what to suggest. WordEnd makes each one end at a word
        /// boundary, so a longer word that begins with one of them is not counted.
        /// </summary>
        private static readonly Regex SuggestWords = new Regex(
            "(?:چی|چه\\s*کالایی|چه\\s*چیزی|چه\\s*پیشنهادی|پیشنهاد[یە]?م?|بفرو[شص]?ı?م|بفروشم|بفروشیم|بفروش[یه]|بفروشند|فروش\\s*رو\\s*فر[شص]اند|فروش\\s*رو\\s*فش|پیشنهاد\\s*فروش|پیشنهاد\\s*بده)" +
            WordEnd, RegexOptions.CultureInvariant);

        /// <summary>
        /// Captures in party up to 36 characters before «به» and an optional «آقای», followed by a
        /// suggestion word. It is built from SuggestWords.ToString(), so SuggestWords must stay
        /// declared above it: static initialisers run in textual order, and a null field here would
        /// fail at type load.
        /// </summary>
        private static readonly Regex SuggestPartyBefore = new Regex(
            "(?<party>[^\\.,!؟?;؛\\n]{1,36}?)\\s*به\\s*(?:آقای\\s+)?" + SuggestWords.ToString(),
            RegexOptions.CultureInvariant);

        /// <summary>
        /// The same idea with the person named after the suggestion word, within 30 characters,
        /// through WhoPattern(). This also depends on SuggestWords being initialised first.
        /// </summary>
        private static readonly Regex SuggestPartyAfter = new Regex(
            "" + SuggestWords.ToString() + "[^\\.,!؟?;؛\\n]{0,30}?به\\s*(?:آقای\\s+)?" + WhoPattern(),
            RegexOptions.CultureInvariant);

        public const string SalesOpportunities = "sales_opportunities";
        private static readonly Regex OpportunityWords = new Regex(
            @"چی\s*بفرو[شص]ا?م|چه\s*(?:کالایی|چیزی|جنسی|کالا)\s*بفرو[شص]|پیشنهاد\s*فروش|چیزایی\s*بفرو[شص]|چه\s*چیزایی\s*بفرو[شص]|فرصت\s*فروش|بفرو[شص]م\s*به\s*کی", RegexOptions.CultureInvariant);

    }
}
