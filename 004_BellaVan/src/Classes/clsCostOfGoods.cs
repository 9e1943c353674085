/*
 * Reads stock movements of purchase, sale and both return invoices with raw SQL, turns them into
 * CostMovement records and passes them to CostOfGoodsEngine for period cost of goods, each
 * invoice's profit under every report method, and the purchase layers a sale row can be costed
 * from. While shaping the movements, each invoice's header discount and discount items are spread
 * over its goods rows in proportion to their net amount, and a stored chosen purchase row is
 * attached to each sale row that has one. The chosen rows live in a side table that EnsureSchema
 * creates on first use for each connection string; every method that reads or writes that table
 * calls it first, QueryMovements through Sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// بهای تمام‌شده کالا: گردش کالا از فاکتورها (خرید، فروش و برگشتی‌ها) خوانده و به
    /// CostOfGoodsEngine داده می‌شود؛ منبع خرید انتخابی هر ردیف فروش (روش نقطه به نقطه) در
    /// TblInvoiceDetailsCostSource نگه داشته می‌شود.
    /// </summary>
    public static class clsCostOfGoods
    {
        /// <summary>
        /// The Recycle value every query here matches for the invoices it counts.
        /// </summary>
        private const byte Exist = 1;
        /// <summary>
        /// InvoiceType codes; TypeOf maps them, and the movement SQL only lets these four through.
        /// </summary>
        private const byte Buy = 1, Sale = 2, BuyReturn = 3, SaleReturn = 4;
        /// <summary>نوع کالای «تخفیف»؛ ۳ تا ۵ خدمات و مانند آن‌اند و گردش انبار ندارند</summary>
        private const byte DiscountProduct = 2;
        /// <summary>
        /// InvoiceDetailsID is the table's primary key, so a sale row has at most one chosen
        /// source.
        /// </summary>
        private const string SourceTable = "dbo.TblInvoiceDetailsCostSource";

        /// <summary>روش‌هایی که ستون قیمت خرید در کاردکس دارند (جای هر کدام در تنظیمات ذخیره می‌شود)</summary>
        public static readonly CostMethod[] Methods =
        {
            CostMethod.WeightedAverage, CostMethod.Fifo, CostMethod.Lifo, CostMethod.LastPurchase, CostMethod.SpecificIdentification
        };

        /// <summary>روش‌هایی که گزارش‌های سود و بها در کمبو نشان می‌دهند</summary>
        public static readonly CostMethod[] ReportMethods = Methods;

        /// <summary>
        /// Any method after the first four cases, SpecificIdentification included, gets the
        /// point-to-point name.
        /// </summary>
        public static string MethodName(CostMethod method)
        {
            switch (method)
            {
                case CostMethod.WeightedAverage: return "میانگین موزون";
                case CostMethod.Fifo: return "اولین صادره از اولین وارده (FIFO)";
                case CostMethod.Lifo: return "اولین صادره از آخرین وارده (LIFO)";
                case CostMethod.LastPurchase: return "آخرین قیمت خرید";
                default: return "نقطه به نقطه";
            }
        }

        /// <summary>سود یک فاکتور با یک روش</summary>
        public class InvoiceProfit
        {
            public CostMethod Method { get; set; }
            public decimal Profit { get; set; }
        }

        /// <summary>ردیف فروش یا برگشت از فروشی که یک خرید را منبع بهای خود گرفته است</summary>
        public class CostSourceUsage
        {
            public long InvoiceDetailsID { get; set; }
            public long SourceInvoiceDetailsID { get; set; }
            public bool IsSaleReturn { get; set; }
            public long DocumentNumber { get; set; }
            public DateTime Date { get; set; }
            public string CustomerName { get; set; }
            public string ProductName { get; set; }
            public decimal Quantity { get; set; }
        }

        /// <summary>
        /// Filled by ExecuteQuery from the movement SQL's columns by name; HeaderDiscount is the
        /// invoice's discount, repeated on each of its rows.
        /// </summary>
        private sealed class MovementRow
        {
            public long InvoiceDetailsID { get; set; }
            public long InvoiceID { get; set; }
            public long ProductID { get; set; }
            public byte ProductTypeID { get; set; }
            public DateTime InvoiceDate { get; set; }
            public long DocumentNumber { get; set; }
            public string CustomerName { get; set; }
            public byte InvoiceType { get; set; }
            public decimal Quantity { get; set; }
            public decimal TotalAmount { get; set; }
            public decimal DiscountAmount { get; set; }
            public decimal HeaderDiscount { get; set; }
        }

        // ------------------------------------------------------------------
        // Movements

        /// <summary>
        /// Every live stock movement up to and including asOf (null: all), optionally of one
        /// product, leaving out one invoice (the one being edited). Amounts are the row net of
        /// its own discount and before tax; the invoice discount and discount items are spread
        /// over the goods rows of the invoice by their net amount.
        /// </summary>
        public static List<CostMovement> QueryMovements(BellaVanRepositorydbmlDataContext db, DateTime? asOf,
            long? productId = null, long excludeInvoiceId = 0, bool withSources = true)
        {
            // Parameters: {0} the Recycle value, {1} the invoice to leave out (0 leaves none out),
            // {2} the last date, inclusive; pre-invoices and product types 3 to 5 are dropped in
            // the query itself.
            string sql =
                "SELECT d.InvoiceDetailsID, d.InvoiceID, d.ProductID, p.ProductTypeID, CAST(i.InvoiceDate AS datetime) AS InvoiceDate, " +
                "i.DocumentNumber, i.CustomerName, i.InvoiceType, d.Quantity, d.TotalAmount, d.DiscountAmount, i.DiscountAmount AS HeaderDiscount " +
                "FROM dbo.TblInvoiceDetails d JOIN dbo.TblInvoice i ON i.InvoiceID = d.InvoiceID " +
                "JOIN dbo.TblProduct p ON p.ProductID = d.ProductID " +
                "WHERE i.Recycle = {0} AND i.IsPreInvoice = 0 AND i.InvoiceType IN (1, 2, 3, 4) " +
                "AND (p.ProductTypeID NOT IN (3, 4, 5)) AND ({1} = 0 OR i.InvoiceID <> {1}) " +
                "AND i.InvoiceDate <= {2}";
            // Only the date part counts; a null asOf becomes DateTime.MaxValue.Date, which puts no
            // upper bound on the dates.
            DateTime to = (asOf ?? DateTime.MaxValue.Date).Date;
            List<MovementRow> rows = productId.HasValue
                // Discount items of the same invoices are needed for the spread, so a product
                // filter keeps the product's own invoices whole.
                ? db.ExecuteQuery<MovementRow>(sql + " AND d.InvoiceID IN (SELECT x.InvoiceID FROM dbo.TblInvoiceDetails x WHERE x.ProductID = {3})",
                    Exist, excludeInvoiceId, to, productId.Value).ToList()
                : db.ExecuteQuery<MovementRow>(sql, Exist, excludeInvoiceId, to).ToList();

            // With withSources false the side table is neither read nor created.
            Dictionary<long, long> sources = withSources ? Sources(db) : new Dictionary<long, long>();
            var result = new List<CostMovement>();
            foreach (var invoice in rows.GroupBy(r => r.InvoiceID))
            {
                // Only non-discount rows with positive quantity become movements; discount items
                // feed the spread, and rows of zero or negative quantity are dropped.
                var goods = invoice.Where(r => r.ProductTypeID != DiscountProduct && r.Quantity > 0).ToList();
                decimal net = goods.Sum(r => r.TotalAmount - r.DiscountAmount);
                // Every row of the invoice carries the same header value from the join, so the
                // first row is enough.
                decimal header = invoice.First().HeaderDiscount;
                // Discount items count by absolute value, so one entered as a negative amount
                // spreads the same as a positive one.
                decimal items = invoice.Where(r => r.ProductTypeID == DiscountProduct).Sum(r => Math.Abs(r.TotalAmount - r.DiscountAmount));
                foreach (MovementRow r in goods)
                {
                    // The product filter is applied only after net was taken over the whole
                    // invoice, so shares stay relative to every goods row.
                    if (productId.HasValue && r.ProductID != productId.Value) continue;
                    decimal amount = r.TotalAmount - r.DiscountAmount;
                    // Example: goods rows net 600 and 400, header discount 100, discount items 50:
                    // the first row gets share 0.6, header 60 and item 30, the second 40 and 20; a
                    // net of 0 spreads nothing.
                    decimal share = net > 0 ? amount / net : 0;
                    long source;
                    result.Add(new CostMovement
                    {
                        InvoiceDetailsID = r.InvoiceDetailsID,
                        InvoiceID = r.InvoiceID,
                        ProductID = r.ProductID,
                        Date = r.InvoiceDate,
                        DocumentNumber = r.DocumentNumber,
                        CustomerName = r.CustomerName ?? "",
                        Type = TypeOf(r.InvoiceType),
                        Quantity = r.Quantity,
                        Amount = amount,
                        RowDiscount = r.DiscountAmount,
                        HeaderDiscount = header * share,
                        ItemDiscount = items * share,
                        SourceInvoiceDetailsID = sources.TryGetValue(r.InvoiceDetailsID, out source) ? (long?)source : null
                    });
                }
            }
            return result;
        }

        /// <summary>Movements for the reports: all of them up to dateTo, with chosen sources.</summary>
        public static List<CostMovement> LoadMovements(BellaVanRepositorydbmlDataContext db, DateTime? dateTo, long? productId, long excludeInvoiceId)
        {
            return QueryMovements(db, dateTo, productId, excludeInvoiceId, true);
        }

        /// <summary>
        /// Any code outside the case list, such as Sale (2), maps to Sale.
        /// </summary>
        private static CostMovementType TypeOf(byte invoiceType)
        {
            switch (invoiceType)
            {
                case Buy: return CostMovementType.Purchase;
                case BuyReturn: return CostMovementType.PurchaseReturn;
                case SaleReturn: return CostMovementType.SaleReturn;
                default: return CostMovementType.Sale;
            }
        }

        // ------------------------------------------------------------------
        // Reports

        /// <summary>Cost of goods sold between from and to, with the products' names.</summary>
        public static CostOfGoodsResult Calculate(DateTime from, DateTime to, CostMethod method, out Dictionary<long, CostProductInfo> products)
        {
            using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                // The context only reads, so change tracking is switched off; it is disposed when
                // the calculation returns.
                db.ObjectTrackingEnabled = false;
                return Calculate(db, from, to, method, out products);
            }
        }

        public static CostOfGoodsResult Calculate(BellaVanRepositorydbmlDataContext db, DateTime from, DateTime to, CostMethod method,
            out Dictionary<long, CostProductInfo> products)
        {
            // All movements from the start up to to are loaded, and the from–to bounds are given
            // to the engine.
            List<CostMovement> movements = LoadMovements(db, to.Date, null, 0);
            CostOfGoodsResult result = new CostOfGoodsEngine(method).Calculate(movements, from.Date, to.Date);
            // Names are looked up only for products in the result; null names and serials become
            // empty strings.
            var ids = result.Products.Select(p => p.ProductID).ToList();
            products = new Dictionary<long, CostProductInfo>();
            foreach (var p in db.TblProducts.Where(p => ids.Contains(p.ProductID))
                         .Select(p => new { p.ProductID, p.ProductName, p.ProductSerial }).ToList())
                products[p.ProductID] = new CostProductInfo { ProductID = p.ProductID, ProductName = p.ProductName ?? "", ProductSerial = p.ProductSerial ?? "" };
            return result;
        }

        /// <summary>
        /// The profit of one sale or sale-return invoice under every report method. A return's
        /// profit is negative: it takes back what the sale earned.
        /// </summary>
        public static List<InvoiceProfit> InvoiceProfits(long invoiceId)
        {
            return Db.Read(db =>
            {
                var invoice = db.TblInvoices.Where(i => i.InvoiceID == invoiceId).Select(i => new { i.InvoiceDate, i.InvoiceType }).FirstOrDefault();
                var list = new List<InvoiceProfit>();
                // An empty list means the invoice is missing or is not a sale or sale return.
                if (invoice == null || (invoice.InvoiceType != Sale && invoice.InvoiceType != SaleReturn)) return list;
                var productIds = db.TblInvoiceDetails.Where(d => d.InvoiceID == invoiceId).Select(d => d.ProductID).Distinct().ToList();
                // Only movements of the invoice's own products, up to its date, are costed; other
                // products cannot change these lines.
                var movements = LoadMovements(db, invoice.InvoiceDate, null, 0).Where(m => productIds.Contains(m.ProductID)).ToList();
                // Also empty when none of the invoice's rows became a movement, for example when
                // all are services or discount items.
                if (!movements.Any(m => m.InvoiceID == invoiceId)) return list;
                foreach (CostMethod method in ReportMethods)
                {
                    // The engine runs once per method over a one-day period on the invoice date;
                    // adjustment lines and other invoices' lines are skipped.
                    var lines = new CostOfGoodsEngine(method).Calculate(movements, invoice.InvoiceDate, invoice.InvoiceDate).Lines
                        .Where(l => !l.IsAdjustment && l.Movement.InvoiceID == invoiceId);
                    // Sale-return lines are negated: a return line with Profit 30 adds −30.
                    decimal profit = lines.Sum(l => l.Movement.Type == CostMovementType.SaleReturn ? -l.Profit : l.Profit);
                    list.Add(new InvoiceProfit { Method = method, Profit = profit });
                }
                return list;
            });
        }

        /// <summary>
        /// The purchase layers of a product on the sale date (point-to-point), for choosing the
        /// purchase a sale row is costed from.
        /// </summary>
        public static List<CostLayer> PurchaseLayers(long productId, DateTime saleDate, long excludeInvoiceId)
        {
            return Db.Read(db =>
            {
                // Sources are loaded here, so purchases already chosen by other sales are
                // accounted for when the layers are built.
                var movements = QueryMovements(db, saleDate, productId, excludeInvoiceId);
                return new CostOfGoodsEngine(CostMethod.SpecificIdentification).Layers(movements, saleDate.Date)
                    .Where(l => l.IsPurchase).ToList();
            });
        }

        // ------------------------------------------------------------------
        // Chosen sources

        private static readonly object ensureLock = new object();
        /// <summary>
        /// The connection string the table was last checked for; when it changes, the next call
        /// checks again, and the lock keeps two threads from checking at once.
        /// </summary>
        private static string ensuredFor;

        private static void EnsureSchema(BellaVanRepositorydbmlDataContext db)
        {
            lock (ensureLock)
            {
                if (ensuredFor == clsPublic.strConnectionString) return;
                // The table is created only when OBJECT_ID finds none, so the command can run
                // repeatedly.
                db.ExecuteCommand("IF OBJECT_ID(N'" + SourceTable + "', N'U') IS NULL CREATE TABLE " + SourceTable +
                    " (InvoiceDetailsID BIGINT NOT NULL CONSTRAINT PK_TblInvoiceDetailsCostSource PRIMARY KEY, SourceInvoiceDetailsID BIGINT NOT NULL)");
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        private static Dictionary<long, long> Sources(BellaVanRepositorydbmlDataContext db)
        {
            EnsureSchema(db);
            // The whole table comes back as a map from sale row to chosen purchase row.
            return db.ExecuteQuery<SourceRow>("SELECT InvoiceDetailsID, SourceInvoiceDetailsID FROM " + SourceTable)
                .ToDictionary(r => r.InvoiceDetailsID, r => r.SourceInvoiceDetailsID);
        }

        private sealed class SourceRow
        {
            public long InvoiceDetailsID { get; set; }
            public long SourceInvoiceDetailsID { get; set; }
        }

        /// <summary>Stores (or with null, clears) the purchase row a sale row is costed from.</summary>
        public static void SaveCostSource(long invoiceDetailsId, long? sourceInvoiceDetailsId)
        {
            Db.Read(db =>
            {
                EnsureSchema(db);
                // Delete then insert replaces any earlier choice; with null, only the delete runs
                // and no row remains.
                db.ExecuteCommand("DELETE FROM " + SourceTable + " WHERE InvoiceDetailsID = {0}", invoiceDetailsId);
                if (sourceInvoiceDetailsId.HasValue)
                    db.ExecuteCommand("INSERT INTO " + SourceTable + " (InvoiceDetailsID, SourceInvoiceDetailsID) VALUES ({0}, {1})",
                        invoiceDetailsId, sourceInvoiceDetailsId.Value);
                // The 0 is only the lambda's result; SaveCostSource returns nothing.
                return 0;
            });
        }

        public static long? GetCostSource(long invoiceDetailsId)
        {
            return Db.Read(db =>
            {
                EnsureSchema(db);
                // Yields null when the row has no stored choice.
                return db.ExecuteQuery<SourceRow>("SELECT InvoiceDetailsID, SourceInvoiceDetailsID FROM " + SourceTable + " WHERE InvoiceDetailsID = {0}",
                    invoiceDetailsId).Select(r => (long?)r.SourceInvoiceDetailsID).FirstOrDefault();
            });
        }

        /// <summary>Live sale and sale-return rows that chose a row of this purchase invoice as their source.</summary>
        public static List<CostSourceUsage> UsagesOfPurchase(long purchaseInvoiceId)
        {
            return Db.Read(db =>
            {
                EnsureSchema(db);
                // Joins through the source row to keep only choices that point into this purchase
                // invoice; IsSaleReturn is true for InvoiceType 4, and results run by date, then
                // document number.
                return db.ExecuteQuery<CostSourceUsage>(
                    "SELECT s.InvoiceDetailsID, s.SourceInvoiceDetailsID, CAST(CASE WHEN i.InvoiceType = 4 THEN 1 ELSE 0 END AS bit) AS IsSaleReturn, " +
                    "i.DocumentNumber, CAST(i.InvoiceDate AS datetime) AS Date, ISNULL(i.CustomerName, N'') AS CustomerName, " +
                    "ISNULL(p.ProductName, N'') AS ProductName, d.Quantity " +
                    "FROM " + SourceTable + " s JOIN dbo.TblInvoiceDetails d ON d.InvoiceDetailsID = s.InvoiceDetailsID " +
                    "JOIN dbo.TblInvoice i ON i.InvoiceID = d.InvoiceID JOIN dbo.TblProduct p ON p.ProductID = d.ProductID " +
                    "JOIN dbo.TblInvoiceDetails src ON src.InvoiceDetailsID = s.SourceInvoiceDetailsID " +
                    "WHERE src.InvoiceID = {0} AND i.Recycle = {1} ORDER BY i.InvoiceDate, i.DocumentNumber",
                    purchaseInvoiceId, Exist).ToList();
            });
        }
    }
}
