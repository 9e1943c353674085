/*
 * Works out sale, cost and profit for each goods line of an invoice, using the cost of goods on
 * the sale date. Prepare reads product types in one database read. It adds discount-type lines to
 * a discount pool, drops types 3–5 and lines whose quantity is not positive, and loads cost
 * movements once per remaining product. For then runs a cost engine on that stored state, one
 * combined sale per product, and shares the cost and the discount out across the lines. For only
 * reads the prepared fields, so one prepared instance can be asked for several cost methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// سود/زیان ردیف‌های فاکتور بر پایهٔ بهای تمام‌شدهٔ کالا در تاریخ فروش.
    /// تخفیف سرفاکتور و ردیف‌های تخفیف به‌تناسب مبلغ خالص ردیف‌ها از فروش کسر می‌شود.
    /// کالاهای نوع ۳، ۴ و ۵ و ردیف‌های بدون تعداد مثبت در محاسبه نمی‌آیند.
    /// </summary>
    public class clsInvoiceProfitCalc
    {
        private decimal headerDiscount;
        private decimal itemDiscount;
        private DateTime saleDate;
        private long editingInvoiceID;
        private int ignoredLines;

        /// <summary>تعداد ردیف‌هایی که در محاسبه نیامده‌اند (کالای نوع ۳، ۴ و ۵ یا تعداد غیرمثبت).</summary>
        public int IgnoredLines { get { return ignoredLines; } }

        /// <summary>
        /// ردیف‌ها را به کالا و تخفیف تفکیک می‌کند
        /// و گردش هر کالا را یک‌بار می‌خواند.
        /// </summary>
        public static clsInvoiceProfitCalc Prepare(IList<Line> lines, decimal dclHeaderDiscount, DateTime? asOf, long lngEditingInvoiceID)
        {
            clsInvoiceProfitCalc calc = new clsInvoiceProfitCalc();
            calc.headerDiscount = dclHeaderDiscount;
            // A null asOf means today, and the time part is removed so the sale movement is dated
            // by day only.
            calc.saleDate = (asOf ?? DateTime.Today).Date;
            calc.editingInvoiceID = lngEditingInvoiceID;

            // Null lines and product IDs of zero or less are never looked up. If none are left,
            // the instance has no goods and For returns an empty result.
            List<long> ids = lines.Where(l => l != null && l.ProductID > 0).Select(l => l.ProductID).Distinct().ToList();
            if (ids.Count == 0) { return calc; }
            BellaVan.Core.Db.Read(db =>
            {
                // نوع هر کالا تنها یک‌بار خوانده می‌شود
                var types = db.TblProducts.Where(p => ids.Contains(p.ProductID)).Select(p => new { p.ProductID, p.ProductTypeID }).ToList().ToDictionary(p => p.ProductID, p => (int)p.ProductTypeID);
                foreach (var l in lines)
                {
                    if (l == null) { continue; }
                    int t;
                    // A product missing from the product table is skipped without being counted in
                    // ignoredLines.
                    if (!types.TryGetValue(l.ProductID, out t)) { continue; }
                    // The absolute value is used, so a discount line adds the same amount to the
                    // pool whether it is stored as positive or negative.
                    if (t == 2) { calc.itemDiscount += Math.Abs(l.NetTotal); continue; }
                    if (t == 3 || t == 4 || t == 5 || l.Quantity <= 0) { calc.ignoredLines += 1; continue; }
                    calc.goods.Add(l);
                }
                foreach (long id in calc.goods.Select(l => l.ProductID).Distinct())
                {
                    var movements = clsCostOfGoods.QueryMovements(db, null, id, lngEditingInvoiceID, false);
                    calc.movements[id] = movements;
                    // A product counts as purchased only if some purchase movement has both a
                    // positive quantity and a positive amount.
                    calc.purchases[id] = movements.Any(m => m.Type == CostMovementType.Purchase && m.Quantity > 0 && m.Amount > 0);
                }
                // The value returned here is never used by Prepare.
                return 0;
            });
            return calc;
        }

        /// <summary>سود/زیان ردیف‌های فاکتور با روش بهای تمام‌شدهٔ داده‌شده.</summary>
        public Result For(CostMethod method)
        {
            Result result = new Result();
            // With no goods the Result has no rows, its totals are zero and both percentages are
            // null.
            if (goods.Count == 0) { return result; }
            decimal totalNet = goods.Sum(l => l.NetTotal);
            decimal discountForHide = headerDiscount + itemDiscount;

            // Lines of the same product are summed so the engine prices one combined sale per
            // product, e.g. lines of 2 and 6 units become one sale of 8.
            Dictionary<long, decimal> invoiceQuantity = goods.GroupBy(l => l.ProductID).ToDictionary(g => g.Key, g => g.Sum(l => l.Quantity));
            Dictionary<long, decimal> netQuantity = goods.GroupBy(l => l.ProductID).ToDictionary(g => g.Key, g => g.Sum(l => l.NetTotal));
            Dictionary<long, CostSaleLine> sales = new Dictionary<long, CostSaleLine>();
            CostOfGoodsEngine engine = new CostOfGoodsEngine(method);
            foreach (KeyValuePair<long, decimal> qty in invoiceQuantity)
            {
                // InvoiceDetailsID is -1, and when no invoice is being edited, InvoiceID is
                // long.MaxValue.
                CostMovement saleMovement = new CostMovement { InvoiceDetailsID = -1L, InvoiceID = (editingInvoiceID > 0 ? editingInvoiceID : long.MaxValue), ProductID = qty.Key, Date = saleDate, Type = CostMovementType.Sale, Quantity = qty.Value, Amount = netQuantity[qty.Key] };
                sales[qty.Key] = engine.SaleCost(movements[qty.Key], saleMovement);
            }
            foreach (Line line in goods)
            {
                CostSaleLine sale = sales[line.ProductID];
                decimal groupQty = invoiceQuantity[line.ProductID];
                // The product's cost is split by quantity: with lines of 2 and 6 units, the shares
                // are 0.25 and 0.75. Prepare already drops lines whose quantity is not positive,
                // so the zero guard does not change the result for prepared goods.
                decimal share = groupQty > 0 ? (line.Quantity / groupQty) : 0;
                // The pooled discount is spread in proportion to net amount. With totalNet 1000, a
                // discount of 100 and a line net of 250, sales become 250 − 25 = 225. When
                // totalNet is not positive, no discount is taken.
                decimal sales2 = line.NetTotal - (totalNet > 0 ? (discountForHide * line.NetTotal / totalNet) : 0);
                // When the engine gives no sale line, cost and the shortage quantity both fall to
                // zero.
                decimal cost = sale == null ? 0 : sale.FinalCost * share;
                result.Rows.Add(new Row
                {
                    ProductName = line.ProductName,
                    Quantity = line.Quantity,
                    Sales = sales2,
                    Cost = cost,
                    NoStockQuantity = sale == null ? 0 : sale.ShortageQuantity * share,
                    NoPurchase = !purchases.ContainsKey(line.ProductID) || !purchases[line.ProductID]
                });
            }
            return result;
        }

        /// <summary>
        /// Filled only by Prepare. Holds the lines that take part in the calculation.
        /// </summary>
        private readonly List<Line> goods = new List<Line>();
        /// <summary>
        /// Cost movements per product ID, read once in Prepare and reused by every call to For.
        /// </summary>
        private readonly Dictionary<long, List<CostMovement>> movements = new Dictionary<long, List<CostMovement>>();
        private readonly Dictionary<long, bool> purchases = new Dictionary<long, bool>();

        /// <summary>یک ردیف کالای فاکتور.</summary>
        public class Line
        {
            public long ProductID { get; set; }
            public string ProductName { get; set; }
            public decimal Quantity { get; set; }
            public decimal NetTotal { get; set; }
        }

        /// <summary>ردیف نتیجه: فروش، بهای تمام‌شده و سود یک ردیف کالا.</summary>
        public class Row
        {
            public string ProductName { get; set; }
            public decimal Quantity { get; set; }
            public decimal Sales { get; set; }
            public decimal Cost { get; set; }
            public decimal NoStockQuantity { get; set; }
            public bool NoPurchase { get; set; }
            public decimal Profit { get { return Sales - Cost; } }
        }

        /// <summary>نتیجهٔ محاسبه برای همهٔ ردیف‌ها.</summary>
        public class Result
        {
            public Result() { Rows = new List<Row>(); }

            public List<Row> Rows { get; private set; }
            public decimal Sales { get { return Rows.Sum(r => r.Sales); } }
            public decimal Cost { get { return Rows.Sum(r => r.Cost); } }
            public decimal Profit { get { return Sales - Cost; } }
            /// <summary>درصد سود به فروش؛ null وقتی فروشی نباشد.</summary>
            public decimal? MarginPercent { get { return Sales == 0 ? null : (decimal?)(Profit * 100m / Sales); } }
            /// <summary>درصد سود به بهای تمام‌شده؛ null وقتی بهایی نباشد.</summary>
            public decimal? MarkupPercent { get { return Cost == 0 ? null : (decimal?)(Profit * 100m / Cost); } }
            /// <summary>
            /// Counts rows whose product has no qualifying purchase movement.
            /// </summary>
            public int NoPurchaseCount { get { return Rows.Count(r => r.NoPurchase); } }
            public decimal NoStockQuantity { get { return Rows.Sum(r => r.NoStockQuantity); } }
        }
    }
}
