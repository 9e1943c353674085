/*
 * Builds an invoice-based gross profit statement for a date range under a chosen cost method.
 * Build loads cost movements once and uses them three ways: a cost engine run over the period for
 * per-sale cost lines, per-product stock value snapshots before and at the end of the period, and
 * a split of in-period purchase and purchase-return amounts. BuildLines turns those figures into
 * ordered StatementLine entries on result.Lines, fills the headline totals and appends warnings.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// گزارش سود و زیان «فاکتوری»: فروش خالص، بهای تمام شده کالای فروش رفته (با موتور بهای تمام شده)
    /// و سود ناخالص.
    /// «سود ناخالص = فروش خالص − بهای تمام شده فروش رفته» تعریف می\u200Cشود.
    /// فروش خالص = مبلغ ردیف‌ها منهای برگشت از فروش و تخفیف ردیف، تخفیف کلی فاکتور و کالای تخفیف.
    /// </summary>
    public static class clsInvoiceProfitLoss
    {
        public static InvoiceProfitLossResult Build(DateTime dateFrom, DateTime dateTo, CostMethod method)
        {
            DateTime from = dateFrom.Date;
            // Dates are compared by calendar day: from is the start of dateFrom and toExclusive
            // the start of the day after dateTo, so an invoice timed late on dateTo still falls
            // inside the range.
            DateTime toExclusive = dateTo.Date.AddDays(1);
            byte bytExist = 1;
            byte bytBuy = 1;
            // Purchase invoices with this customer ID are handled apart below: their movements
            // join the opening inventory line instead of the period purchase line.
            long lngOpeningCustomer = 89;

            InvoiceProfitLossResult result = new InvoiceProfitLossResult { Method = method };

            using (BellaVanRepositorydbmlDataContext dbml = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                // One movement list feeds the engine run, the snapshots and the purchase split, so
                // all three work from the same data.
                List<CostMovement> movements = clsCostOfGoods.LoadMovements(dbml, dateTo.Date, null, 0);

                // موجودی اول دوره = موجودی پایان روز قبل از شروع دوره
                CostOfGoodsEngine engine = new CostOfGoodsEngine(method);
                // Only fullRun.Lines is used later; its per-sale cost lines, adjustment lines
                // included, supply sales, returns and cost of sales in BuildLines.
                CostOfGoodsResult fullRun = engine.Calculate(movements, from, dateTo.Date);

                // IDs of non-pre-invoice purchase invoices from lngOpeningCustomer dated inside
                // the range; the HashSet gives constant-time lookups in the movement loop below.
                HashSet<long> purchaseInvoiceIDs = new HashSet<long>(dbml.TblInvoices.Where(ti => ti.Recycle == bytExist
                    && !ti.IsPreInvoice && ti.InvoiceType == bytBuy && ti.CustomerID == lngOpeningCustomer
                    && ti.InvoiceDate >= from && ti.InvoiceDate < toExclusive).Select(ti => ti.InvoiceID));

                // Counts discounted purchase invoices from any customer; the count only drives a
                // warning and changes none of the figures.
                int purchaseInvoicesWithDiscount = dbml.TblInvoices.Count(ti => ti.Recycle == bytExist
                    && !ti.IsPreInvoice && ti.InvoiceType == bytBuy && ti.DiscountAmount != 0
                    && ti.InvoiceDate >= from && ti.InvoiceDate < toExclusive);

                decimal beginInventory = 0;
                decimal endInventory = 0;
                // Each product's snapshots come from its own movements and are summed; the day
                // before from gives the value at the previous day's close, and dateTo gives the
                // value at the period's close.
                foreach (var group in movements.GroupBy(m => m.ProductID))
                {
                    List<CostMovement> productMovements = group.ToList();
                    CostSnapshot beforePeriod = engine.Snapshot(productMovements, from.AddDays(-1));
                    CostSnapshot atEnd = engine.Snapshot(productMovements, dateTo.Date);
                    beginInventory += beforePeriod.StockValue;
                    endInventory += atEnd.StockValue;
                }

                decimal purchaseFromPeriodInvoices = 0;
                decimal purchaseOpeningStock = 0;
                decimal returnOfPurchase = 0;
                foreach (CostMovement m in movements)
                {
                    // Only movements dated from through dateTo inclusive count; earlier ones are
                    // already reflected in beginInventory.
                    if (m.Date.Date < from || m.Date.Date > dateTo.Date)
                    {
                        continue;
                    }
                    // Each in-period Purchase goes into exactly one bucket, by whether its invoice
                    // is in purchaseInvoiceIDs; movement types other than Purchase and
                    // PurchaseReturn are ignored here.
                    if (m.Type == CostMovementType.Purchase)
                    {
                        if (purchaseInvoiceIDs.Contains(m.InvoiceID))
                        {
                            purchaseFromPeriodInvoices += m.Amount;
                        }
                        else
                        {
                            purchaseOpeningStock += m.Amount;
                        }
                    }
                    else if (m.Type == CostMovementType.PurchaseReturn)
                    {
                        returnOfPurchase += m.Amount;
                    }
                }

                // Figures are rounded to whole units before they are passed on; in-period
                // purchases from lngOpeningCustomer are added to opening inventory, and
                // purchaseOpeningStock is passed as the period purchase figure.
                BuildLines(result, fullRun.Lines,
                    Math.Round(beginInventory + purchaseFromPeriodInvoices, 0),
                    Math.Round(purchaseOpeningStock, 0),
                    Math.Round(returnOfPurchase, 0),
                    Math.Round(endInventory, 0),
                    purchaseInvoicesWithDiscount);
            }
            return result;
        }

        /// <summary>
        /// Appends the statement to result.Lines in display order and sets the headline totals on
        /// result; the inventory and purchase arguments arrive already rounded.
        /// </summary>
        private static void BuildLines(InvoiceProfitLossResult result, List<CostSaleLine> costLines,
            decimal dclBeginInventory, decimal dclPurchase, decimal dclReturnOfPurchase, decimal dclEndInventory, int intPurchaseInvoicesWithDiscount)
        {
            List<StatementLine> lines = result.Lines;

            // Adjustment lines are kept out of sales and returns, so they affect only cost, never
            // revenue or discounts.
            List<CostSaleLine> sales = costLines.Where(l => !l.IsAdjustment && l.Movement.Type == CostMovementType.Sale).ToList();
            List<CostSaleLine> returns = costLines.Where(l => !l.IsAdjustment && l.Movement.Type == CostMovementType.SaleReturn).ToList();
            decimal adjustments = Math.Round(costLines.Where(l => l.IsAdjustment).Sum(l => l.CostAmount), 0);

            // اقلام فروش خالص
            decimal rowDiscounts = sales.Sum(l => l.Movement.RowDiscount) - returns.Sum(l => l.Movement.RowDiscount);
            // Each discount kind is net of the same discount on sale returns; for example, a
            // header discount of 500 on sales and 100 on returns gives 400.
            decimal invoiceDiscounts = sales.Sum(l => l.Movement.HeaderDiscount) - returns.Sum(l => l.Movement.HeaderDiscount);
            decimal itemDiscounts = sales.Sum(l => l.Movement.ItemDiscount) - returns.Sum(l => l.Movement.ItemDiscount);
            decimal totalDiscounts = rowDiscounts + invoiceDiscounts + itemDiscounts;
            // RowDiscount is added back to Amount to form the gross figure; for example, Amount
            // 900 with RowDiscount 100 shows 1000 gross, and the 100 is deducted again as a row
            // discount.
            decimal saleGross = sales.Sum(l => l.Movement.Amount + l.Movement.RowDiscount);
            decimal returnGross = returns.Sum(l => l.Movement.Amount + l.Movement.RowDiscount);
            decimal netSales = saleGross - returnGross - totalDiscounts;
            // Unlike the sales figures, this sums every cost line, adjustments included.
            decimal costOfSales = costLines.Sum(l => l.CostAmount);

            // Components are rounded first and the sums rebuilt from the rounded values so the
            // displayed lines add up exactly; for example, gross 1000.6 with row discount 200.4
            // and invoice discount 0.4 becomes 1001, 200 and 0, netting to 801.
            saleGross = Math.Round(saleGross, 0);
            returnGross = Math.Round(returnGross, 0);
            rowDiscounts = Math.Round(rowDiscounts, 0);
            invoiceDiscounts = Math.Round(invoiceDiscounts, 0);
            itemDiscounts = Math.Round(itemDiscounts, 0);
            totalDiscounts = rowDiscounts + invoiceDiscounts + itemDiscounts;
            netSales = saleGross - returnGross - totalDiscounts;
            costOfSales = Math.Round(costOfSales, 0);

            // Item lines pass their amount as the third argument and subtotal or total lines as
            // the fourth; the last argument is 1 for main items and 2 for their breakdown.
            lines.Add(new StatementLine(StatementLineType.Header, "فروش"));
            lines.Add(new StatementLine(StatementLineType.Item, "فروش ناخالص", saleGross, null, 1));
            lines.Add(new StatementLine(StatementLineType.Item, "کسر می‌شود: برگشت از فروش", -returnGross, null, 1));
            lines.Add(new StatementLine(StatementLineType.Item, "کسر می‌شود: جمع تخفیفات فروش", -totalDiscounts, null, 1));
            // Breakdown lines appear only for non-zero kinds, while the total discount line is
            // always shown.
            if (rowDiscounts != 0)
            {
                lines.Add(new StatementLine(StatementLineType.Item, "تخفیف ردیف‌های فاکتور", -rowDiscounts, null, 2));
            }
            if (invoiceDiscounts != 0)
            {
                lines.Add(new StatementLine(StatementLineType.Item, "تخفیف کلی فاکتور", -invoiceDiscounts, null, 2));
            }
            if (itemDiscounts != 0)
            {
                lines.Add(new StatementLine(StatementLineType.Item, "کالای تخفیف", -itemDiscounts, null, 2));
            }
            lines.Add(new StatementLine(StatementLineType.Subtotal, "فروش خالص", null, netSales));

            // بهای تمام شده کالای فروش رفته: کالای آماده برای فروش = اول + خرید − برگشت از خرید
            decimal available = dclBeginInventory + dclPurchase - dclReturnOfPurchase;
            // Measures how far engine cost of sales departs from available minus ending stock; for
            // example, available 10000, ending 4000 and costOfSales 6010 give 10, which is shown,
            // while 6003 gives 3, which stays under the tolerance of 5 and is hidden.
            decimal inventoryDifference = costOfSales - (available - dclEndInventory);
            lines.Add(new StatementLine(StatementLineType.Header, "بهای تمام شده کالای فروش رفته (" + clsCostOfGoods.MethodName(result.Method) + ")"));
            lines.Add(new StatementLine(StatementLineType.Item, "موجودی کالای اول دوره", dclBeginInventory, null, 1));
            lines.Add(new StatementLine(StatementLineType.Item, "خرید طی دوره", dclPurchase, null, 1));
            lines.Add(new StatementLine(StatementLineType.Item, "کسر می‌شود: برگشت از خرید", -dclReturnOfPurchase, null, 1));
            lines.Add(new StatementLine(StatementLineType.Item, "کالای آماده برای فروش", available, null, 1));
            lines.Add(new StatementLine(StatementLineType.Item, "کسر می‌شود: موجودی کالای پایان دوره", -dclEndInventory, null, 1));
            if (Math.Abs(inventoryDifference) > 5)
            {
                lines.Add(new StatementLine(StatementLineType.Item, "اختلاف محاسبه", inventoryDifference, null, 1));
            }
            // The subtotal is the engine's cost of sales, not the inventory equation, so the lines
            // above may differ from it by inventoryDifference.
            lines.Add(new StatementLine(StatementLineType.Subtotal, "بهای تمام شده کالای فروش رفته", null, -costOfSales));
            // Adjustments are already included in costOfSales; this detail line only breaks them
            // out.
            if (adjustments != 0)
            {
                lines.Add(new StatementLine(StatementLineType.Item, "از جمله تعدیل بها (اصلاح بهای فروش بدون موجودی با خرید بعدی، اختلاف فی برگشت از خرید" + (result.Method == CostMethod.LastPurchase ? "، تجدید ارزش به آخرین قیمت خرید" : "") + ")", -adjustments, null, 2));
            }

            // A zero result takes the profit label.
            decimal grossProfit = netSales - costOfSales;
            lines.Add(new StatementLine(StatementLineType.Total, grossProfit >= 0 ? "سود ناخالص" : "زیان ناخالص", null, grossProfit));

            result.GrossSales = saleGross;
            result.NetSales = netSales;
            result.BeginInventory = dclBeginInventory;
            result.EndInventory = dclEndInventory;
            result.CostOfSales = costOfSales;
            result.GrossProfit = grossProfit;

            // Each warning count comes from flags on the engine's cost lines and is reported only
            // when positive; the closing note about scope is always added.
            int shortageRows = costLines.Count(l => l.ShortageQuantity > 0);
            if (shortageRows > 0)
            {
                lines.Add(new StatementLine(StatementLineType.Warning, shortageRows + " ردیف با موجودی صفر یا منفی فروخته شده: بهای کسری با " + (result.Method == CostMethod.LastPurchase ? "آخرین قیمت خرید" : "آخرین میانگین موزون") + " برآورد شد و خرید بعدی همان کالا آن را در تاریخ خرید به بهای واقعی تعدیل می‌کند."));
            }
            int noCostRows = costLines.Count(l => l.NoCostBasis);
            if (noCostRows > 0)
            {
                lines.Add(new StatementLine(StatementLineType.Warning, noCostRows + " ردیف فروش کالایی است که هنوز هیچ خریدی ندارد؛ برای آن سودی شناسایی نشد (بها = مبلغ فروش) تا خرید یا موجودی اول دوره با فی ثبت شود."));
            }
            int noSourceRows = costLines.Count(l => l.SourceNotUsed);
            if (noSourceRows > 0)
            {
                lines.Add(new StatementLine(StatementLineType.Warning, noSourceRows + " ردیف، خرید انتخابی‌اش مانده نداشت یا حذف شده بود و بها از سایر خریدها محاسبه شد."));
            }
            if (intPurchaseInvoicesWithDiscount > 0)
            {
                lines.Add(new StatementLine(StatementLineType.Warning, intPurchaseInvoicesWithDiscount + " فاکتور خرید در این بازه تخفیف کلی دارد؛ تخفیف کلی فاکتور خرید در قیمت خرید کالا لحاظ نمی‌شود."));
            }
            lines.Add(new StatementLine(StatementLineType.Warning, "فقط کالا حساب شده و مبالغ بدون مالیات است. تخفیف کلی هر فاکتور فروش (و کالای تخفیف) به نسبت مبلغ ردیف‌های کالا بین آن‌ها تقسیم و از فروش کسر شده است. هزینه‌ها، درآمدهای دیگر و سود خالص: «صورت سود و زیان (از اسناد حسابداری)»."));
        }
    }
}
