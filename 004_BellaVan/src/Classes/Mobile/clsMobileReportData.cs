using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using BellaVan.Core;
using BellaVan.Forms_Report;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// Report data computed on the server and shipped to the mobile client as its sync
    /// cache. Days are keyed by yyyymmdd ids, day ops carry only non-zero totals under
    /// the enum names, and rows are positional arrays.
    /// </summary>
    internal static class clsMobileReportData
    {
        /// <summary>
        /// Cap on a run's length. A run's last day lies fewer than 366 days after its first, so one
        /// totals read spans at most a year.
        /// </summary>
        const int WindowDays = 366;
        static readonly DailyOp[] Ops = {DailyOp.Sale, DailyOp.Purchase, DailyOp.SaleReturn,
            DailyOp.PurchaseReturn, DailyOp.Receipt, DailyOp.Payment, DailyOp.Expense};

        /// <summary>Turns a yyyymmdd day id back into a date.</summary>
        public static DateTime DayOf(long id)
        {
            // Inverse of IdOf: 20240315 gives 2024-03-15. An id with an impossible month or day
            // makes the DateTime constructor throw.
            return new DateTime((int)(id / 10000), (int)(id / 100 % 100), (int)(id % 100));
        }

        static string Iso(DateTime d)
        {
            // The invariant culture keeps the Gregorian calendar and ASCII digits whatever the
            // server's culture is.
            return d.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        static double R(decimal v)
        {
            // Rounds in decimal before the double cast. Math.Round on decimal rounds half to even,
            // so 2.345 gives 2.34 and 2.355 gives 2.36.
            return (double)Math.Round(v, 2);
        }

        /// <summary>
        /// Split the trade days into runs whose first and last day lie less than WindowDays
        /// apart, so each daily-totals read covers one run instead of the whole gap between
        /// distant trade days.
        /// </summary>
        static List<KeyValuePair<DateTime, DateTime>> Windows(IEnumerable<long> ids)
        {
            // Sorting is required, because a run is closed by the first day too far from its
            // start.
            List<DateTime> days = ids.Select(DayOf).OrderBy(d => d).ToList();
            List<KeyValuePair<DateTime, DateTime>> windows = new List<KeyValuePair<DateTime, DateTime>>();
            DateTime? from = null, last = null;
            foreach (DateTime day in days)
            {
                // Trade days 2023-01-01, 2023-06-01 and 2024-01-05 give two runs. 2024-01-05 is
                // 369 days after 2023-01-01, so the first run ends at 2023-06-01.
                if (from.HasValue && (day - from.Value).TotalDays >= WindowDays)
                {
                    windows.Add(new KeyValuePair<DateTime, DateTime>(from.Value, last.Value));
                    from = null;
                }
                if (!from.HasValue) from = day;
                last = day;
            }
            // Closes the last open run. No ids give no runs.
            if (from.HasValue) windows.Add(new KeyValuePair<DateTime, DateTime>(from.Value, last.Value));
            return windows;
        }

        static long IdOf(DateTime d)
        {
            // 2024-03-15 gives 20240315, so ids sort in date order.
            return d.Year * 10000L + d.Month * 100 + d.Day;
        }

        /// <summary>One object per trade day: non-zero daily-book totals, the daily
        /// product book and the daily expense book.</summary>
        public static Dictionary<long, JObject> Days(IEnumerable<long> ids)
        {
            var result = new Dictionary<long, JObject>();
            List<long> distinct = ids.Distinct().ToList();
            // Empty input returns an empty map and reads nothing.
            if (distinct.Count == 0) return result;
            HashSet<long> wanted = new HashSet<long>(distinct);

            foreach (KeyValuePair<DateTime, DateTime> window in Windows(distinct))
            {
                Dictionary<DateTime, Dictionary<DailyOp, clsDailyBooks.OpTotal>> totals =
                    clsDailyBooks.TotalsByDay(window.Key, window.Value);
                Dictionary<DateTime, List<object[]>> products = ProductsByDay(window.Key, window.Value);
                Dictionary<DateTime, List<ExpenseDay>> expenses = clsExpenseList.ByDay(window.Key, window.Value)
                    .Where(e => e.Amount != 0 || e.Count > 0)
                    .GroupBy(e => e.Date)
                    .ToDictionary(g => g.Key, g => g.ToList());

                // Walks every calendar day of the run but emits only the asked-for ids. Every
                // asked-for id gets an object, even when ops, products and expenses are all empty.
                for (DateTime d = window.Key; d <= window.Value; d = d.AddDays(1))
                {
                    long id = IdOf(d);
                    if (!wanted.Contains(id)) continue;

                    JObject ops = new JObject();
                    Dictionary<DailyOp, clsDailyBooks.OpTotal> dayTotals;
                    // Each day's totals must hold an entry for every op in Ops, or the indexer
                    // throws.
                    if (totals.TryGetValue(d, out dayTotals))
                        foreach (DailyOp op in Ops)
                            // a zero amount still counts when the day had entries
                            if (dayTotals[op].Count > 0 || dayTotals[op].Amount != 0)
                                ops[op.ToString()] = new JArray(R(dayTotals[op].Amount), dayTotals[op].Count);

                    JArray products_ = new JArray();
                    List<object[]> rows;
                    if (products.TryGetValue(d, out rows))
                        foreach (object[] row in rows) products_.Add(new JArray(row));

                    JArray expenses_ = new JArray();
                    List<ExpenseDay> accounts;
                    if (expenses.TryGetValue(d, out accounts))
                        foreach (ExpenseDay e in accounts.OrderBy(x => x.AccountID))
                            expenses_.Add(new JArray(e.AccountID, e.Name, R(e.Amount), e.Count));

                    result[id] = new JObject
                    {
                        {"date", Iso(d)}, {"ops", ops}, {"products", products_}, {"expenses", expenses_}
                    };
                }
            }
            return result;
        }

        /// <summary>
        /// Net quantity, net amount and sale line count per product and day, from the sale
        /// and sale-return invoices that are not in the recycle bin.
        /// </summary>
        static Dictionary<DateTime, List<object[]>> ProductsByDay(DateTime from, DateTime to)
        {
            // The end bound is the next midnight and is exclusive, so invoices stamped later on
            // the last day are still included.
            DateTime start = from.Date, end = to.Date.AddDays(1); byte exist = 1, sale = 2, back = 4;
            var rows = Db.Read(db =>
                db.TblInvoiceDetails
                    .Where(d => d.TblInvoice.Recycle == exist
                        && (d.TblInvoice.InvoiceType == sale || d.TblInvoice.InvoiceType == back)
                        && d.TblInvoice.InvoiceDate >= start && d.TblInvoice.InvoiceDate < end)
                    .GroupBy(d => new
                    {
                        d.ProductID, d.TblInvoice.InvoiceDate, d.TblInvoice.InvoiceType
                    })
                    .Select(g => new
                    {
                        g.Key.ProductID, g.Key.InvoiceDate, g.Key.InvoiceType,
                        Qty = g.Sum(x => x.Quantity), Amt = g.Sum(x => x.TotalAmount - x.DiscountAmount),
                        Cnt = g.Count()
                    })
                    .ToList());

            // net = sales - returns
            var byDay = new Dictionary<DateTime, Dictionary<long, decimal[]>>();
            foreach (var r in rows)
            {
                Dictionary<long, decimal[]> day;
                if (!byDay.TryGetValue(r.InvoiceDate.Date, out day)) byDay[r.InvoiceDate.Date] = day = new Dictionary<long, decimal[]>();
                decimal[] cell;
                if (!day.TryGetValue(r.ProductID, out cell)) day[r.ProductID] = cell = new decimal[3];
                // Returns subtract quantity and amount. Sales of 5 units for 100 on 2 lines and a
                // return of 1 for 20 give [id, 4, 80, 2].
                int sign = r.InvoiceType == back ? -1 : 1;
                cell[0] += sign * r.Qty;
                cell[1] += sign * r.Amt;
                // The count covers sale lines only. Return lines do not lower it.
                if (sign > 0) cell[2] += r.Cnt;
            }
            // Products are ordered by id. The count is held as decimal in the cell and cast back
            // to int here.
            return byDay.ToDictionary(d => d.Key, d => d.Value.OrderBy(p => p.Key)
                .Select(p => new object[] {p.Key, R(p.Value[0]), R(p.Value[1]), (int)p.Value[2]}).ToList());
        }

        /// <summary>
        /// Net sales and cost per product and day for each reported costing method, from
        /// the cost-of-goods engine run over the movements up to the last wanted day.
        /// </summary>
        public static Dictionary<long, JObject> Profits(IEnumerable<long> ids)
        {
            var result = new Dictionary<long, JObject>();
            List<long> distinct = ids.Distinct().ToList();
            if (distinct.Count == 0) return result;
            HashSet<long> wanted = new HashSet<long>(distinct);
            // The engine is asked for min..max, which can include days that were not asked for.
            // Those lines are dropped below.
            DateTime min = distinct.Select(DayOf).Min(), max = distinct.Select(DayOf).Max();

            // method name -> day -> product -> {netSales, cost}
            var byMethod = new Dictionary<string, Dictionary<long, Dictionary<long, decimal[]>>>();
            using (BellaVanRepositorydbmlDataContext db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                // The context only reads, so change tracking is switched off.
                db.ObjectTrackingEnabled = false;
                // One movement list is loaded and shared by every costing method.
                List<CostMovement> movements = clsCostOfGoods.LoadMovements(db, max, null, 0L);
                foreach (CostMethod method in clsCostOfGoods.ReportMethods)
                {
                    var day = new Dictionary<long, Dictionary<long, decimal[]>>();
                    CostOfGoodsResult calc = new CostOfGoodsEngine(method).Calculate(movements, min, max);
                    foreach (CostSaleLine line in calc.Lines)
                    {
                        long id = IdOf(line.Movement.Date.Date);
                        if (!wanted.Contains(id)) continue;
                        Dictionary<long, decimal[]> products;
                        if (!day.TryGetValue(id, out products)) day[id] = products = new Dictionary<long, decimal[]>();
                        decimal[] cell;
                        if (!products.TryGetValue(line.Movement.ProductID, out cell)) products[line.Movement.ProductID] = cell = new decimal[2];
                        cell[0] += line.NetSalesAmount;
                        cell[1] += line.CostAmount;
                    }
                    // Methods are keyed by their enum name.
                    byMethod[method.ToString()] = day;
                }
            }
            // Every asked-for id gets every method key, with an empty array when that method has
            // no lines for the day.
            foreach (long id in distinct)
            {
                JObject methods = new JObject();
                foreach (KeyValuePair<string, Dictionary<long, Dictionary<long, decimal[]>>> method in byMethod)
                {
                    JArray products = new JArray();
                    Dictionary<long, decimal[]> byProduct;
                    if (method.Value.TryGetValue(id, out byProduct))
                        foreach (KeyValuePair<long, decimal[]> p in byProduct.OrderBy(p => p.Key))
                            products.Add(new JArray(p.Key, R(p.Value[0]), R(p.Value[1])));
                    methods[method.Key] = products;
                }
                result[id] = new JObject {{"date", Iso(DayOf(id))}, {"methods", methods}};
            }
            return result;
        }

        /// <summary>
        /// Cash and bank balances as of today from the fund-status report, plus the counts
        /// and amounts of held checks and own pending checks.
        /// </summary>
        public static JObject Fund()
        {
            DateTime today = DateTime.Today;
            clsFundStatus.Result fund = clsFundStatus.Load(today, today);
            Func<List<clsFundStatus.Line>, JArray> rows = list =>
            {
                JArray a = new JArray();
                foreach (clsFundStatus.Line line in list)
                    a.Add(new JArray((line.Title ?? "").Trim(), (line.Detail ?? "").Trim(), R(line.Closing)));
                return a;
            };
            return new JObject
            {
                {"cashes", rows(fund.Cashes)}, {"banks", rows(fund.Banks)},
                {"heldCount", fund.HeldCount}, {"heldAmount", (double)fund.HeldAmount},
                {"ownPendingCount", fund.OwnPendingCount}, {"ownPendingAmount", (double)fund.OwnPendingAmount}
            };
        }

        /// <summary>
        /// The check register due within thirty years from today, ordered by check date,
        /// with the upcoming-days setting so the client can split due and upcoming checks.
        /// </summary>
        public static JObject Checks()
        {
            DateTime today = DateTime.Today;
            JArray rows = new JArray();
            // The thirty-year limit works as an effectively open end date.
            foreach (CheckReports.CheckLedgerRow r in CheckReports.LoadDue(today.AddYears(30)).OrderBy(c => c.CheckDate))
                rows.Add(new JArray(r.IsOwn != false ? 1 : 0, (double)r.Amount, Iso(r.CheckDate),
                    (r.Person ?? "").Trim(), (r.BankName ?? "").Trim(), r.CheckNumber));
            return new JObject {{"upcomingDays", DueChecks.UpcomingDays}, {"rows", rows}};
        }
    }
}
