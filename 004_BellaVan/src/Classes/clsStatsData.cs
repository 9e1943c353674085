/*
 * Builds the figures behind the statistics charts for four views (products, persons, expenses and
 * profit) over a date range, each returning a StatsResult of per-item StatItems plus day buckets.
 * Each public entry runs a private builder through WithRetry, so a timed-out query reruns the
 * whole build once. The product and person builders query invoices over a half-open day range,
 * count returns as negatives, feed StatBuckets.Add and finish with StatBuckets.Round. Customer
 * balances come from a lock-guarded cache shared across all calls. Expenses and profit reshape
 * results already computed by clsExpenseList and clsCostOfGoods.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    // Figures for the statistics charts: per item totals plus day buckets
    // for the chosen period.
    public static class clsStatsData
    {
        /// <summary>
        /// Set as the command timeout in seconds on each data context opened here; the expense path
        /// hands its work to clsExpenseList and does not use it.
        /// </summary>
        const int CommandSeconds = 120;

        // a timed-out query (error -2) is tried once more; other errors pass on
        static T WithRetry<T>(Func<T> work)
        {
            // The second attempt reruns work from scratch, and each builder creates a fresh
            // StatsResult, so nothing from the failed attempt carries over; a second timeout, or
            // any other exception, propagates to the caller.
            try { return work(); }
            catch (SqlException ex) when (ex.Number == -2) { return work(); }
        }


        // sales minus returns per product, by day, value and quantity
        public static StatsResult Products(DateTime from, DateTime to)
        {
            return WithRetry(() => ProductsOnce(from, to));
        }

        // balances come from a short-lived cache unless a refresh is asked for
        public static StatsResult Persons(DateTime from, DateTime to, bool refreshBalances)
        {
            // The retry passes the same flag, so a requested refresh also reloads balances on the
            // second attempt.
            return WithRetry(() => PersonsOnce(from, to, refreshBalances));
        }

        // expenses by account for the period
        public static StatsResult Expenses(DateTime from, DateTime to)
        {
            return WithRetry(() => ExpensesOnce(from, to));
        }

        // net sales minus cost per sale day and product, by the chosen cost method
        public static StatsResult Profit(DateTime from, DateTime to, CostMethod method)
        {
            return WithRetry(() => ProfitOnce(from, to, method));
        }


        static StatsResult ProductsOnce(DateTime from, DateTime to)
        {
            var result = new StatsResult(from, to);
            // The upper bound is the day after To, making the range half-open: with From 1 March
            // and To 31 March, dates from 1 March 00:00 up to but not including 1 April 00:00
            // match, so times during 31 March count.
            DateTime start = result.From, end = result.To.AddDays(1);
            byte exist = 1, sale = 2, back = 4;

            Db.Read(db =>
            {
                db.CommandTimeout = CommandSeconds;
                // Grouping by product and invoice type gives up to two rows per product, one for
                // sales and one for returns; Amt is line total less line discount.
                var rows = db.TblInvoiceDetails
                    .Where(d => d.TblInvoice.Recycle == exist
                             && (d.TblInvoice.InvoiceType == sale || d.TblInvoice.InvoiceType == back)
                             && d.TblInvoice.InvoiceDate >= start
                             && d.TblInvoice.InvoiceDate < end)
                    .GroupBy(d => new { d.ProductID, d.TblInvoice.InvoiceType })
                    .Select(g => new { g.Key.ProductID, g.Key.InvoiceType,
                        Qty = g.Sum(x => x.Quantity),
                        Amt = g.Sum(x => x.TotalAmount - x.DiscountAmount),
                        Cnt = g.Count(),
                        Last = g.Max(x => x.TblInvoice.InvoiceDate) })
                    .ToList();

                // Day totals use invoice header TotalAmount, not the detail lines summed above, so
                // bucket sums need not equal the item amounts.
                var days = db.TblInvoices
                    .Where(i => i.Recycle == exist
                             && (i.InvoiceType == sale || i.InvoiceType == back)
                             && i.InvoiceDate >= start
                             && i.InvoiceDate < end)
                    .GroupBy(i => new { i.InvoiceDate, i.InvoiceType })
                    .Select(g => new { g.Key.InvoiceDate, g.Key.InvoiceType, Total = g.Sum(i => i.TotalAmount) })
                    .ToList();

                // Documents counts sale invoices only; returns are not included.
                result.Documents = db.TblInvoices
                    .Count(i => i.Recycle == exist
                             && i.InvoiceType == sale
                             && i.InvoiceDate >= start
                             && i.InvoiceDate < end);

                var items = new Dictionary<long, StatItem>();
                foreach (var row in rows)
                {
                    StatItem item;
                    if (!items.TryGetValue(row.ProductID, out item))
                        items.Add(row.ProductID, item = new StatItem { ID = row.ProductID });
                    // Returns subtract: a sale row of Qty 10, Amt 500 and a return row of Qty 2,
                    // Amt 100 leave Quantity 8 and Amount 400.
                    int sign = row.InvoiceType == back ? -1 : 1;
                    item.Amount += sign * row.Amt;
                    item.Quantity += sign * row.Qty;
                    // Count and Last come only from sale rows, so Last is the latest sale date,
                    // never a return date.
                    if (sign > 0)
                    {
                        item.Count += row.Cnt;
                        if (!item.Last.HasValue || row.Last > item.Last.Value) item.Last = row.Last;
                    }
                }

                var products = db.TblProducts.Select(p => new { p.ProductID, p.ProductName, p.ProductSerial }).ToList();
                // Population is every product in the table, sold or not.
                result.Population = products.Count;
                foreach (var p in products)
                {
                    StatItem item;
                    // Only products that had rows get a name; an item whose product is not found
                    // keeps Name null and is dropped below.
                    if (items.TryGetValue(p.ProductID, out item))
                    {
                        item.Name = (p.ProductName ?? "").Trim();
                        item.Code = (p.ProductSerial ?? "").Trim();
                    }
                }

                foreach (var d in days)
                    StatBuckets.Add(result, d.InvoiceDate, d.InvoiceType == back ? -d.Total : d.Total);

                // Also drops items netting to zero on both amount and quantity, such as a product
                // sold and fully returned in the period.
                result.Items.AddRange(items.Values.Where(i => i.Name != null && (i.Amount != 0 || i.Quantity != 0)));
                return 0;
            });

            StatBuckets.Round(result);
            return result;
        }

        /// <summary>
        /// This overload always bypasses the balance cache.
        /// </summary>
        public static StatsResult Persons(DateTime from, DateTime to)
        {
            return Persons(from, to, true);
        }

        /// <summary>
        /// Cache state is static, so it is shared by every caller and thread; all reads and writes
        /// go through balanceLock.
        /// </summary>
        static readonly object balanceLock = new object();
        static List<CustomerTotalAmountResult> balanceCache;
        static DateTime balanceAt;
        static string balanceBook;
        const int BalanceCacheSeconds = 120;

        static List<CustomerTotalAmountResult> Balances(BellaVanRepositorydbmlDataContext db, bool refresh)
        {
            lock (balanceLock)
            {
                string book = clsPublic.strConnectionString;
                // Reloads when a refresh is asked for, nothing is cached yet, the connection
                // string has changed since the load, or the load is over 120 seconds old;
                // otherwise the same list instance is returned.
                if (refresh || balanceCache == null || balanceBook != book
                    || (DateTime.Now - balanceAt).TotalSeconds > BalanceCacheSeconds)
                {
                    balanceCache = Forms_Report.ReportLists.PersonTotals(db);
                    balanceAt = DateTime.Now;
                    balanceBook = book;
                }
                return balanceCache;
            }
        }

        static StatsResult PersonsOnce(DateTime from, DateTime to, bool refreshBalances)
        {
            var result = new StatsResult(from, to);
            DateTime start = result.From, end = result.To.AddDays(1);
            byte exist = 1, sale = 2, back = 4;

            Db.Read(db =>
            {
                db.CommandTimeout = CommandSeconds;
                // Population counts only accounts that clsAccess.CanUseAccount allows.
                var persons = Balances(db, refreshBalances).Where(c => clsAccess.CanUseAccount(c.customerId)).ToList();
                result.Population = persons.Count;

                var rows = db.TblInvoices
                    .Where(i => i.Recycle == exist
                             && (i.InvoiceType == sale || i.InvoiceType == back)
                             && i.InvoiceDate >= start
                             && i.InvoiceDate < end)
                    .GroupBy(i => new { i.CustomerID, i.InvoiceType })
                    .Select(g => new { g.Key.CustomerID, g.Key.InvoiceType,
                        Total = g.Sum(i => i.TotalAmount), Cnt = g.Count(), Last = g.Max(i => i.InvoiceDate) })
                    .ToList();

                // Day buckets are not filtered by customer, so they include invoices of accounts
                // left out of the item list.
                var days = db.TblInvoices
                    .Where(i => i.Recycle == exist
                             && (i.InvoiceType == sale || i.InvoiceType == back)
                             && i.InvoiceDate >= start
                             && i.InvoiceDate < end)
                    .GroupBy(i => new { i.InvoiceDate, i.InvoiceType })
                    .Select(g => new { g.Key.InvoiceDate, g.Key.InvoiceType, Total = g.Sum(i => i.TotalAmount) })
                    .ToList();

                var items = new Dictionary<long, StatItem>();
                foreach (var c in persons)
                    items[c.customerId] = new StatItem
                    {
                        ID = c.customerId,
                        Name = (c.CustomerName ?? "").Trim(),
                        Code = c.CustomerCod.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        Balance = c.CustomerTotalAmount ?? 0,
                        Last = c.LastInvoiceDate
                    };

                foreach (var row in rows)
                {
                    StatItem item;
                    // Invoices of customers outside the permitted list add nothing to items or
                    // Documents.
                    if (!items.TryGetValue(row.CustomerID, out item)) continue;
                    // Returns only lower Amount; Count and Documents grow from sale rows alone.
                    if (row.InvoiceType == back) item.Amount -= row.Total;
                    else { item.Amount += row.Total; item.Count += row.Cnt; result.Documents += row.Cnt; }
                }

                foreach (var d in days)
                    StatBuckets.Add(result, d.InvoiceDate, d.InvoiceType == back ? -d.Total : d.Total);

                // Every permitted person is listed, including those with no invoices in the
                // period, unlike the product view.
                result.Items.AddRange(items.Values);
                return 0;
            });

            StatBuckets.Round(result);
            return result;
        }

        static StatsResult ExpensesOnce(DateTime from, DateTime to)
        {
            ExpenseListResult list = clsExpenseList.Build(from, to);
            // Bounds are taken from the expense list rather than the arguments.
            var result = new StatsResult(list.From, list.To);
            result.Population = list.Items.Count;
            result.Documents = list.Entries;
            // A LastDate of DateTime.MinValue becomes a null Last.
            foreach (ExpenseItem i in list.Items)
                result.Items.Add(new StatItem
                {
                    ID = i.AccountID,
                    Name = (i.Name ?? "").Trim(),
                    Code = i.Code.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Amount = i.Amount,
                    Count = i.Count,
                    Last = i.LastDate == DateTime.MinValue ? (DateTime?)null : i.LastDate
                });
            foreach (ExpenseBucket b in list.Buckets)
                StatBuckets.Add(result, b.Start, b.Amount);
            StatBuckets.Round(result);
            return result;
        }

        static StatsResult ProfitOnce(DateTime from, DateTime to, CostMethod method)
        {
            var result = new StatsResult(from, to);

            // Opens its own context with object tracking off instead of going through Db.Read.
            using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                db.ObjectTrackingEnabled = false;
                db.CommandTimeout = CommandSeconds;

                Dictionary<long, CostProductInfo> info;
                // Calculate fills info with per-product details, and its count becomes Population.
                CostOfGoodsResult cost = clsCostOfGoods.Calculate(db, result.From, result.To, method, out info);
                result.Population = info.Count;

                var docs = new Dictionary<long, int>();
                foreach (CostSaleLine line in cost.Lines)
                {
                    DateTime day = line.Movement.Date;
                    // Lines dated outside From to To, compared by date only, are skipped entirely.
                    if (day.Date < result.From || day.Date > result.To) continue;
                    StatBuckets.Add(result, day, line.Profit);
                    // Profit from every in-range line, adjustments included, reaches the buckets,
                    // but only non-adjustment sale lines are counted per product and in Documents.
                    if (line.IsAdjustment || line.Movement.Type != CostMovementType.Sale) continue;
                    int count;
                    docs.TryGetValue(line.Movement.ProductID, out count);
                    docs[line.Movement.ProductID] = count + 1;
                    result.Documents++;
                }

                foreach (CostProductSummary p in cost.Products)
                {
                    // Products with no sale quantity, sales amount or cost are left out.
                    if (p.SaleQuantity == 0 && p.SalesAmount == 0 && p.CostAmount == 0) continue;
                    CostProductInfo i;
                    // A product missing from info leaves i null, giving an empty Name and Code.
                    info.TryGetValue(p.ProductID, out i);
                    int count;
                    docs.TryGetValue(p.ProductID, out count);
                    result.Items.Add(new StatItem
                    {
                        ID = p.ProductID,
                        Name = i == null ? "" : (i.ProductName ?? "").Trim(),
                        Code = i == null ? "" : (i.ProductSerial ?? "").Trim(),
                        Amount = p.NetSalesAmount,
                        Cost = p.CostAmount,
                        Quantity = p.SaleQuantity,
                        Count = count
                    });
                }
            }

            // Rounding runs after the context is disposed, on the finished buckets.
            StatBuckets.Round(result);
            return result;
        }
    }
}
