/*
 * Builds read-only answers for the assistant from live data. It covers person lists and balances,
 * persons with no account activity, customer sales rankings, invoices with one party, product
 * price lists and stock statistics. Report methods first check a permission key with access.Can
 * and return Denied if it fails. They then read rows through Persons, Db.Read or PriceItems and
 * narrow them with the query's AiReportFilter. The text goes into a Say builder, which keeps a
 * displayed text (Shown) and a shorter spoken text (Spoken) side by side. Most answers also set
 * OpenTitle and an Open callback that opens the matching report form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BellaVan.Core;
using BellaVan.Forms_Report;

namespace BellaVan.Classes.Ai {
    // خواندن گزارش‌های زنده، فقط خواندن:
    // فروش / خرید / برگشت / مانده اشخاص / اشخاص / کالاها / آمار موجودی.
    internal static partial class clsAiReport {
        // سطرهای یک فهرست اشخاص (نمایش + «بیشترین …» در گفتار)
        private static void PersonRows(Say say, string title,
            List<CustomerTotalAmountResult> rows, int max)
        {
            // An empty list adds nothing to either channel, not even the title, so a caller can
            // pass a section that may turn out empty.
            if (rows.Count == 0) return;
            say.Shown("\n\n" + title + ":");
            // The display gets the title as a heading, while speech starts a new sentence of the
            // form "most <title>:" followed by names only, without amounts.
            say.Spoken(".\nبیشترین " + title + ": ");
            var spoken = 0;
            foreach (var r in rows.Take(max)) {
                var name = (r.CustomerName ?? "").Trim();
                say.Shown("\n• " + name + ": ")
                    .ShownMoney(Math.Abs(r.CustomerTotalAmount.GetValueOrDefault()));
                // Only the first three names are spoken, and only the first has no comma before
                // it. With rows A, B, C, D and max 10, four bullets are shown and "A، B، C" is
                // spoken.
                if (++spoken <= 3)
                    say.Spoken((spoken > 1 ? "، " : "") + name);
            }
            // The remainder is counted against max, not against the spoken three. With 25 rows and
            // max 10, the display ends with "and 15 more persons".
            if (rows.Count > max)
                say.Shown("\nو " + Digits(rows.Count - max) + " نفر دیگر");
        }

        // فهرست اشخاص با مانده و در صورت نیاز تاریخ آخرین دریافت / پرداخت
        private static void PersonLines(Say say,
            List<CustomerTotalAmountResult> rows, int max, bool lastPay)
        {
            // There is no empty check here. An empty list skips the loop and the remainder line,
            // so nothing is added.
            var spoken = 0;
            foreach (var r in rows.Take(max)) {
                var name = (r.CustomerName ?? "").Trim();
                var a = Math.Abs(r.CustomerTotalAmount.GetValueOrDefault());
                say.Shown("\n• " + name + ": ").ShownMoney(a);
                // With lastPay set, each line ends with the last receipt/payment date, or with a
                // "no receipt or payment" note when LastPayAndReceiptDate is null.
                if (lastPay)
                    say.Shown(r.LastPayAndReceiptDate.HasValue
                        ? " — آخرین دریافت / پرداخت " + clsDateInput.ToText(r.LastPayAndReceiptDate.Value)
                        : " — بدون دریافت و پرداخت");
                // Speech gets both name and amount for the first three. The first one opens a new
                // sentence and the others follow a comma.
                if (++spoken <= 3)
                    say.Spoken((spoken == 1 ? ".\n" : "، ") + name + " ").Spoken(SpokenMoney(a));
            }
            if (rows.Count > max)
                say.Shown("\nو " + Digits(rows.Count - max) + " نفر دیگر");
        }

        // لیست کامل اشخاص — همراه باز کردن فرم مانده حساب اشخاص
        private static AiReportAnswer PersonListReport(AiReportQuery q,
            AccessCheck access, DateTime today)
        {
            // This permission key is shared with Idle, and both read the same Persons(access)
            // source.
            if (!access.Can("rep.customer.open")) return Denied(PersonList);
            var f = q.Filter;
            // Rows are ordered by customer code before filtering, so this is the order whenever
            // Filter keeps it.
            var rows = Persons(access).OrderBy(c => c.CustomerCod).ToList();
            // Filter runs only for an amount range, a stale-days limit or an ordering. Other
            // filter settings reach only the wording through f.Any and Rows(f, ...).
            if (f.HasRange || f.StaleDays > 0 || f.Order != 0)
                rows = Filter(rows, f, today);
            var say = new Say();
            // Condition gets false for the displayed wording and true for the spoken wording, as
            // in every pair in this file. When nothing matches and no filter was given, the
            // message says no person is defined yet.
            if (rows.Count == 0) {
                say.T(f.Any
                    ? "شخصی" + Condition(f, "amount", false, "تعداد") + " پیدا نشد."
                    : "هنوز شخصی تعریف نشده است.",
                    f.Any ? "شخصی" + Condition(f, "amount", true, "تعداد") + " پیدا نشد." : "هنوز شخصی تعریف نشده است.");
            }
            else {
                // A heading that describes the condition is used only for range or stale-days
                // filters. An ordering alone keeps the plain "defined persons" heading, whose
                // spoken form adds "is defined".
                if (f.HasRange || f.StaleDays > 0)
                    say.T("اشخاص با مانده" + Condition(f, "amount", false, "تعداد") + ": ",
                        "اشخاص با مانده" + Condition(f, "amount", true, "تعداد") + " ")
                        .Count(rows.Count, "شخص");
                else
                    say.T("اشخاص تعریف‌شده: ", "").Count(rows.Count, "شخص")
                        .Spoken(" تعریف شده است");
                // Each bullet shows name and code, plus the mobile number when it is not blank
                // after trimming.
                foreach (var r in rows.Take(Rows(f, ListRows))) {
                    var amount = r.CustomerTotalAmount.GetValueOrDefault();
                    say.Shown("\n• " + (r.CustomerName ?? "").Trim()
                        + " (کد " + r.CustomerCod.ToString(CultureInfo.InvariantCulture)
                        + ((r.CustomerMob ?? "").Trim().Length > 0 ? "، " + r.CustomerMob.Trim() : "") + ")");
                    // A zero balance shows no amount. A positive balance is shown as its absolute
                    // value with بدهکار and a negative one with بستانکار, so -2000 appears as 2000
                    // followed by بستانکار.
                    if (amount != 0)
                        say.Shown(" — ").ShownMoney(Math.Abs(amount))
                            .Shown(amount > 0 ? " بدهکار" : " بستانکار");
                }
                if (rows.Count > Rows(f, ListRows))
                    say.Shown("\nو " + Digits(rows.Count - Rows(f, ListRows)) + " شخص دیگر");
                // Speech lists the first five names of the filtered list and adds "and others"
                // only when there are more than five.
                say.Spoken(": " + string.Join("، ", rows.Take(5)
                    .Select(c => (c.CustomerName ?? "").Trim())) + (rows.Count > 5 ? " و دیگران" : ""));
            }
            var answer = say.Answer();
            answer.OpenTitle = "مانده حساب اشخاص";
            // The form opens with every customer (CustomerFilter.All), whatever filter shaped the
            // text answer.
            answer.Open = o => ReportLists.CustomerTotals(ReportLists.PersonTotals(),
                ReportLists.CustomerFilter.All).Show(o);
            return answer;
        }

        // اشخاص بدون هیچ گردش حساب
        private static AiReportAnswer Idle(AiReportQuery q, AccessCheck access)
        {
            if (!access.Can("rep.customer.open")) return Denied(IdleAccounts);
            // An idle person has no last invoice date, no last receipt/payment date and a zero
            // balance. All three must hold.
            var list = Persons(access)
                .Where(c => !c.LastInvoiceDate.HasValue && !c.LastPayAndReceiptDate.HasValue
                    && c.CustomerTotalAmount.GetValueOrDefault() == 0)
                .OrderBy(c => c.CustomerCod).ToList();
            var say = new Say();
            // When no person is idle, one sentence serves both display and speech.
            if (list.Count == 0) say.T("همه اشخاص گردش حساب دارند.");
            else {
                say.T("اشخاص بدون گردش (بدون فاکتور، دریافت و پرداخت): ", "اشخاص بدون گردش: ")
                    .Count(list.Count, "شخص");
                var rows = Rows(q.Filter, ListRows);
                foreach (var r in list.Take(rows))
                    say.Shown("\n• " + (r.CustomerName ?? "").Trim()
                        + " (کد " + r.CustomerCod.ToString(CultureInfo.InvariantCulture) + ")");
                if (list.Count > rows)
                    say.Shown("\nو " + Digits(list.Count - rows) + " شخص دیگر");
                // Unlike the person list, the spoken list of up to five names has no "and others"
                // suffix.
                say.Spoken(": " + string.Join("، ", list.Take(5)
                    .Select(c => (c.CustomerName ?? "").Trim())));
            }
            // اجرای حذف نیست — فقط راهنمایی به فرم
            if (DeleteSaid(lastSaid))
                say.Line().T("حذف حساب از دستیار انجام نمی‌شود؛ برای حذف از «تعاریف ← اشخاص» استفاده کنید.");
            // No form is attached to this answer.
            return say.Answer();
        }

        public static bool DeleteSaid(string said)
        {
            // Zero-width non-joiners become spaces before matching, so a word typed with a
            // half-space is tested in its spaced form. A null utterance is treated as empty.
            return DeleteWords.IsMatch((said ?? "").Replace('\u200C', ' '));
        }

        // رتبه‌بندی فروش به مشتریان در بازه
        private static AiReportAnswer BestCustomers(AiReportQuery q,
            AccessCheck access, DateTime today)
        {
            if (!access.Can("rep.sales.open"))
                return Denied(TopCustomers);
            // "this_year" is given to Resolve as the default period. r supplies From/To plus
            // displayed and spoken period text.
            var r = Resolve(q, today, "this_year");
            var start = r.From;
            // The end is the day after To and is compared with <. Invoices at any time on the last
            // day are included: a To of day D gives an end of D+1 at midnight.
            var end = r.To.AddDays(1);
            // These values are matched against Recycle, InvoiceType and CustomerTypeCode in the
            // query below. PartyFlow uses the same sale type 2 for its default case.
            const byte exist = 1;
            const int sale = 2;
            const int person = 1;
            var f = q.Filter;
            // برای فیلتر عدد/کمترین، نمونه بزرگ‌تر گرفته می‌شود تا سقف خطا نخورد
            var fetch = f.HasRange || f.Order < 0 ? 2000 : MaxLimit;
            // The database groups sale invoices in the period by customer, restricted to customers
            // of the person type. It sums TotalAmount, counts the invoices and keeps the fetch
            // highest totals. Names are then looked up one row at a time inside the same read. The
            // account-access filter runs in memory after this, so fewer than fetch rows may
            // remain.
            var all = Db.Read(db => (from x in db.TblInvoices
                where x.Recycle == exist
                    && x.InvoiceType == sale
                    && x.InvoiceDate >= start && x.InvoiceDate < end
                    && db.TblCustomers.Any(a => a.CustomerID == x.CustomerID
                        && a.CustomerTypeCode == person)
                group x by x.CustomerID into g
                select new
                {
                    Cod = g.Key,
                    Total = g.Sum(x => x.TotalAmount),
                    Count = g.Count()
                }).OrderByDescending(x => x.Total).Take(fetch)
                .ToList()
                .Select(x => new { x.Cod, x.Total, x.Count,
                    Name = db.TblCustomers.Where(a => a.CustomerID == x.Cod).Select(a => a.CustomerName).FirstOrDefault() ?? "" })
                .ToList())
                .Where(x => access.CanUseAccount(x.Cod)).ToList();
            // all still holds the unfiltered totals, so the empty messages below can tell "no
            // sales at all" apart from "no customer passed the filter".
            var sel = Filter(all, f, x => x.Total);
            var rows = sel.Take(Rows(f, 10)).ToList();
            var f1 = Condition(f, "amount", false, "تعداد");
            var f2 = Condition(f, "amount", true, "تعداد");
            // A "least" ordering takes priority over a range in the heading. A plain request gets
            // "best customers" followed by the period.
            var tA = f.Order < 0 ? "کمترین خریدهای مشتریان در " :
                f.HasRange ? "مشتریان با خرید" + f1 + " در " : "بهترین مشتریان ";
            var tB = f.Order < 0 ? "کمترین خریدهای مشتریان در " :
                f.HasRange ? "مشتریان با خرید" + f2 + " در " : "بهترین مشتریان ";
            var say = new Say();
            // No sales in the period gives one message, while sales filtered away completely give
            // another that repeats the condition.
            if (all.Count == 0) {
                say.T("فروشی در " + r.Text + " ثبت نشده است.",
                    "فروشی در " + r.Spoken + " ثبت نشده است.");
            }
            else if (rows.Count == 0) {
                say.T("مشتری با خرید" + f1 + " در " + r.Text + " پیدا نشد.",
                    "مشتری با خرید" + f2 + " در " + r.Spoken + " پیدا نشد.");
            }
            else {
                say.T(tA + r.Text, tB + r.Spoken);
                // With a range, the count and sum cover every selected customer (sel), not only
                // the rows displayed.
                if (f.HasRange)
                    say.T(": ").Count(sel.Count, "مشتری").T("، جمع ")
                        .Money(sel.Sum(x => x.Total));
                say.T(":");
                var spoken = 0;
                foreach (var x in rows) {
                    say.Shown("\n• " + x.Name + ": ").ShownMoney(x.Total)
                        .Shown(" (" + Digits(x.Count) + " فاکتور)");
                    // Speech carries name and total for the first three. The first is preceded by
                    // a space and the rest by a comma.
                    if (++spoken <= 3)
                        say.Spoken((spoken > 1 ? "، " : " ") + x.Name + " ")
                            .Spoken(SpokenMoney(x.Total));
                }
                if (sel.Count > rows.Count)
                    say.Shown("\nو " + Digits(sel.Count - rows.Count) + " مشتری دیگر");
            }
            return say.Answer();
        }

        // فروش/خرید/برگشت به یک شخص در بازه — فهرست فاکتورها صفحه کاردکس را باز می‌کند
        private static AiReportAnswer PartyFlow(AiReportQuery q, AccessCheck access,
            clsAiMatch match, DateTime today)
        {
            // Purchases and returns are gated by the sales permission too, and the denial names
            // the requested type.
            if (!access.Can("rep.sales.open"))
                return Denied(q.Type);
            AiMatch m;
            // Up to 8 people matching q.Party are looked up, with a 40-result lookup given to Pick
            // as a wider search. A non-null result from Pick is returned as the whole answer;
            // otherwise m holds the chosen person.
            var pick = Pick(match.People(q.Party, 8), q.Party, "شخصی", out m,
                p => match.People(p, 40));
            if (pick != null) return pick;
            // Account access is checked only after one person is settled, because it needs the
            // matched ID.
            if (!access.CanUseAccount(m.ID)) return Denied(q.Type);
            var r = Resolve(q, today, "this_year");
            var start = r.From;
            var end = r.To.AddDays(1);
            const byte exist = 1;
            byte[] kinds;
            string partyword;
            // Purchases read type 1 and Returns read types 4 and 3. Every other type, including
            // sales, reads type 2. partyword starts the heading accordingly.
            switch (q.Type) {
                case Purchases:
                    kinds = new byte[] { 1 };
                    partyword = "خرید از ";
                    break;
                case Returns:
                    kinds = new byte[] { 4, 3 };
                    partyword = "برگشتی‌های ";
                    break;
                default:
                    kinds = new byte[] { 2 };
                    partyword = "فروش به ";
                    break;
            }
            var id = m.ID;
            var sel = Db.Read(db => (from x in db.TblInvoices
                where x.Recycle == exist
                    && x.CustomerID == id
                    && kinds.Contains(x.InvoiceType)
                    && x.InvoiceDate >= start && x.InvoiceDate < end
                select new { x.InvoiceDate, x.DocumentNumber, x.TotalAmount })
                .ToList());
            var title = m.Title.Trim();
            var f = q.Filter;
            var fit = f.HasRange ? " (فاکتورهای" + Condition(f, "amount", false, "تعداد") + ")" : "";
            var fia = f.HasRange ? "، فاکتورهای" + Condition(f, "amount", true, "تعداد") + "،" : "";
            // Invoices are sorted newest first before Filter applies the amount condition to
            // TotalAmount.
            sel = Filter(sel.OrderByDescending(x => x.InvoiceDate).ToList(), f, x => x.TotalAmount);
            var say = new Say();
            if (sel.Count == 0) {
                say.T(partyword + title + fit + " در " + r.Text + " ثبت نشده است.",
                    partyword + title + fia + " در " + r.Spoken + " ثبت نشده است.");
            }
            else {
                // The heading carries the total and invoice count for all matched invoices. Speech
                // ends there, and only the display lists invoices with date and document number,
                // capped by Rows(f, 10).
                say.T(partyword + title + fit + " در " + r.Text,
                    partyword + title + fia + " در " + r.Spoken).T(": ")
                    .Money(sel.Sum(x => x.TotalAmount)).T(" در ").Count(sel.Count, "فاکتور");
                foreach (var x in sel.Take(Rows(f, 10)))
                    say.Shown("\n• " + clsDateInput.ToText(x.InvoiceDate) + " — شماره " +
                        x.DocumentNumber.ToString(CultureInfo.InvariantCulture) + ": ")
                        .ShownMoney(x.TotalAmount);
            }
            var answer = say.Answer();
            answer.OpenTitle = "کاردکس " + title;
            // The callback opens the kardex of the matched person through
            // ReportLists.ShowCustomerKardex.
            answer.Open = o => ReportLists.ShowCustomerKardex(o as Form, m.ID);
            return answer;
        }

        private static List<PriceListItem> PriceItems(params int[] kinds)
        {
            // Every call asks for stock and name order. Products and StockOverview pass no kinds,
            // so Kinds stays empty, and FilteredProducts passes SaleKinds when the field is price.
            var q = new PriceListQuery { NeedStock = true, Sort = PriceListSort.Name };
            q.Kinds.AddRange(kinds);
            return clsPriceList.Build(q);
        }

        // لیست قیمت کالا — همان منبع فرم لیست قیمت + امکان توجه به موجودی
        private static AiReportAnswer Products(AiReportQuery q, AccessCheck access)
        {
            if (!access.Can("rep.product.open")) return Denied(ProductList);
            if (q.Filter.Any)
                return FilteredProducts(q.Filter, ProductList);
            // The name order from PriceItems is replaced by code order for this list.
            var list = PriceItems().OrderBy(i => i.Code).ToList();
            var say = new Say();
            if (list.Count == 0)
                say.T("هنوز کالایی تعریف نشده است.");
            else {
                say.T("کالاهای تعریف‌شده: ", "").Count(list.Count, "کالا")
                    .Spoken(" تعریف شده است");
                // Each bullet shows name, code, group path when non-empty, and stock. The display
                // is capped at ListRows, whatever filter values exist.
                foreach (var i in list.Take(ListRows))
                    say.Shown("\n• " + i.Name.Trim() + " (کد " + i.Code.ToString("G", CultureInfo.InvariantCulture) +
                        (i.GroupPath.Length > 0 ? "، " + i.GroupPath : "") + ") — موجودی " + Quantity(i.Stock));
                if (list.Count > ListRows)
                    say.Shown("\nو " + Digits(list.Count - ListRows) + " کالای دیگر");
                say.Spoken(": " + string.Join("، ", list.Take(5)
                    .Select(i => i.Name.Trim())) + (list.Count > 5 ? " و دیگر کالاها" : ""));
            }
            var answer = say.Answer();
            answer.OpenTitle = "لیست قیمت کالا";
            answer.Open = o => new BellaVan.Forms_Report.frmPriceList().Show(o);
            return answer;
        }

        // آمار موجودی کالاها — تعداد و جمع موجودی، بیشترین و نقطه سفارش ناکافی
        private static AiReportAnswer StockOverview(AiReportQuery q, AccessCheck access)
        {
            if (!access.Can("rep.product.open")) return Denied(StockSummary);
            if (q.Filter.Any)
                return FilteredProducts(q.Filter, StockSummary);
            var all = PriceItems();
            // The three groups split items by sign of Stock. The "not in stock" count is derived
            // as all minus positive minus negative, which is the zero-stock items.
            var inStock = all.Where(i => i.Stock > 0).ToList();
            var negative = all.Where(i => i.Stock < 0).ToList();
            // Low means a positive order point with stock between zero and that point. With point
            // 5, stock 3 or 0 is low, while stock -2 counts only as negative.
            var low = all.Where(i => i.PointOfOrder > 0 && i.Stock >= 0
                && i.Stock <= i.PointOfOrder).ToList();
            var say = new Say();
            if (all.Count == 0)
                say.T("هنوز کالایی تعریف نشده است.");
            else {
                say.T("آمار کالا: ").Count(all.Count, "کالا")
                    .T("؛ موجود ").Count(inStock.Count, "کالا")
                    .T("، ناموجود ").Count(all.Count - inStock.Count - negative.Count, "کالا");
                if (negative.Count > 0)
                    say.T("، موجودی منفی ").Count(negative.Count, "کالا");
                // The stock total sums positive stocks only, so negative items do not reduce it.
                say.Line().T("جمع موجودی: ").Quantity(inStock.Sum(i => i.Stock));
                if (inStock.Count > 0) {
                    say.Shown("\n\nبیشترین موجودی:");
                    foreach (var i in inStock.OrderByDescending(i => i.Stock).Take(10))
                        say.Shown("\n• " + i.Name.Trim() + ": " + Quantity(i.Stock));
                }
                if (negative.Count > 0) {
                    say.Shown("\n\nموجودی منفی (فروش بیش از موجودی):");
                    foreach (var i in negative.OrderBy(i => i.Stock).Take(10))
                        say.Shown("\n• " + i.Name.Trim() + ": " + Quantity(i.Stock));
                    // Display sorts negatives from most negative, but speech names the first three
                    // in the name order that PriceItems returned.
                    say.Spoken(".\nموجودی منفی: " + string.Join("، ", negative.Take(3).Select(i => i.Name.Trim())));
                }
                if (low.Count > 0) {
                    say.Line().T("رسیده به نقطه سفارش: ").Count(low.Count, "کالا");
                    foreach (var i in low.OrderBy(i => i.Stock).Take(10))
                        say.Shown("\n• " + i.Name.Trim() + ": " + Quantity(i.Stock) +
                            " (نقطه سفارش " + Quantity(i.PointOfOrder) + ")");
                    // As with negatives, the three spoken names follow name order, while the
                    // displayed list is sorted by stock ascending.
                    say.Spoken(": " + string.Join("، ", low.Take(3).Select(i => i.Name.Trim())));
                }
            }
            var answer = say.Answer();
            answer.OpenTitle = "آمار کالا";
            answer.Open = o => new BellaVan.Forms_Report.frmTotalProduct().Show(o);
            return answer;
        }

        // کالا با شرط عدد / مرتب «کمترین / بیشترین»
        private static AiReportAnswer FilteredProducts(AiReportFilter f, string type)
        {
            var price = f.Field == "price";
            // For the price field only sale-kind prices are built. Otherwise all items are read
            // and the value compared is Stock.
            var all = price ? PriceItems(SaleKinds) : PriceItems();
            if (f.Group.Length > 0) {

                var g = Plain(f.Group);
                // Group matching compares normalized text by substring, so "خانگي" in the filter
                // matches a group path containing "خانگی".
                all = all.Where(i => Plain(i.GroupPath).Contains(g)).ToList();
            }
            Func<PriceListItem, decimal> value = i => price ? SalePrice(i) : i.Stock;
            // Items without a positive sale price are left out when ranking by price.
            var pool = price ? all.Where(i => SalePrice(i) > 0) : all;
            if (f.HasRange) pool = pool.Where(i => f.Pass(value(i)));
            // Without a range, ordering or limit, the list is in code order. Otherwise it is
            // sorted by the chosen value, in the direction f.Ascending selects.
            var sel = (!f.HasRange && f.Order == 0 && f.Limit <= 0
                ? (IEnumerable<PriceListItem>)pool.OrderBy(i => i.Code)
                : f.Ascending ? pool.OrderBy(value) : pool.OrderByDescending(value))
                .ToList();
            var fa = price ? "قیمت" : "موجودی";
            var f1 = Condition(f, "quantity", false, "موجودی");
            var f2 = Condition(f, "quantity", true, "موجودی");
            // Only when there is no range does an ordering or limit add "with least/most
            // price/stock" to the wording.
            if (!f.HasRange)
                if (f.Order != 0 || f.Limit > 0) {
                    f1 = " با " + (f.Ascending ? "کمترین " : "بیشترین ") + fa + f1;
                    f2 = " با " + (f.Ascending ? "کمترین " : "بیشترین ") + fa + f2;
                }
            var say = new Say();
            // The group message is tested on the group-filtered list before the price and range
            // filters, so it appears only when the group itself matched nothing.
            if (f.Group.Length > 0 && all.Count == 0)
                say.T("کالایی در گروه «" + f.Group + "» پیدا نشد.");
            else if (sel.Count == 0) say.T("کالایی" + f1 + " پیدا نشد.",
                "کالایی" + f2 + " پیدا نشد.");
            else {
                var rows = Rows(f, ListRows);
                say.T("کالاهای" + f1 + ": ",
                    "کالاهای" + f2 + " ").Count(sel.Count, "کالا");
                if (!price)
                    say.T("، جمع موجودی ").Quantity(sel.Sum(i => Math.Max(0, i.Stock)));
                foreach (var i in sel.Take(rows)) {
                    say.Shown("\n• " + i.Name.Trim() + ": موجودی " + Quantity(i.Stock));
                    if (price) say.Shown("، قیمت ").ShownMoney(SalePrice(i));
                }
                if (sel.Count > rows)
                    say.Shown("\nو " + Digits(sel.Count - rows) + " کالای دیگر");
                // Speech names the first three selected items with their sale price, or with their
                // stock in words followed by "عدد".
                say.Spoken(": " + string.Join("، ", sel.Take(3)
                    .Select(i => i.Name.Trim() + " " +
                        (price ? SpokenMoney(SalePrice(i)) : Say.Words(i.Stock) + " عدد"))));
            }
            var answer = say.Answer();
            // The form follows the report type that called this method, not the filter field.
            if (type == ProductList) {
                answer.OpenTitle = "لیست قیمت کالا";
                answer.Open = o => new BellaVan.Forms_Report.frmPriceList().Show(o);
            }
            else {
                answer.OpenTitle = "آمار کالا";
                answer.Open = o => new BellaVan.Forms_Report.frmTotalProduct().Show(o);
            }
            return answer;
        }

        // نخستین قیمت فروش مثبت به ترتیب انواع فروش
        private static decimal SalePrice(PriceListItem i)
        {
            // Kinds are tried in SaleKinds order, and the first positive price wins. With prices
            // {first kind: 0, second kind: 120}, the result is 120. With no positive price, the
            // result is 0.
            foreach (var k in SaleKinds) {
                decimal v;
                if (i.Prices.TryGetValue(k, out v) && v > 0) return v;
            }
            return 0;
        }

        // یکسان‌سازی متن برای جست‌وجو: بدون فاصله و نیم‌فاصله، ی و ک فارسی
        private static string Plain(string s)
        {
            // Spaces and zero-width non-joiners are removed and Arabic yeh and kaf become their
            // Persian forms. Spacing or keyboard differences therefore do not block a substring
            // match.
            return (s ?? "").Replace(" ", "").Replace("\u200C", "")
                .Replace('ي', 'ی').Replace('ك', 'ک');
        }
    }
}
