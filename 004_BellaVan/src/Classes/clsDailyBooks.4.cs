/*
 * Builds three period reports into a DailyBookResult and holds small helpers that the other daily
 * books share. Each Build method follows the same order. It adds column definitions, loads records
 * for r.From through r.To, and folds them into one row per day or per product. It then hands those
 * rows to Finish and only afterwards reads r.Rows back through Normal to compute the summary tiles
 * and the message. Two of the reports share LoadDetails, which turns invoice lines into flat
 * DetailLine records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BellaVan.Classes
{
    internal partial class clsDailyBooks
    {
        #region دفتر خالص فروش و خرید

        void BuildNet(BellaVanRepositorydbmlDataContext db, DailyBookResult r)
        {
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("تاریخ", 90, true));
            r.Columns.Add(Amount("فروش", 115));
            r.Columns.Add(Amount("برگشت از فروش", 115));
            r.Columns.Add(Amount("فروش خالص", 120));
            r.Columns.Add(Amount("خرید", 115));
            r.Columns.Add(Amount("برگشت از خرید", 115));
            r.Columns.Add(Amount("خرید خالص", 120));

            // The period's documents are filtered to invoice operations and grouped by date, so
            // each date with at least one such document yields one row.
            Period p = LoadPeriod(db, r.From, r.To);

            List<DailyRow> rows = new List<DailyRow>();
            foreach (var day in p.Docs.Where(d => IsInvoiceOp(d.Op)).GroupBy(d => d.Date).OrderBy(g => g.Key))
            {
                // Each day's four totals are summed separately. The net columns subtract the
                // matching return, for example sale 500 and saleBack 100 give a net of 400.
                decimal sale = day.Where(d => d.Op == DailyOp.Sale).Sum(d => AmountOf(d));
                decimal saleBack = day.Where(d => d.Op == DailyOp.SaleReturn).Sum(d => AmountOf(d));
                decimal buy = day.Where(d => d.Op == DailyOp.Purchase).Sum(d => AmountOf(d));
                decimal buyBack = day.Where(d => d.Op == DailyOp.PurchaseReturn).Sum(d => AmountOf(d));
                rows.Add(NewRow(DailyRowType.Normal, "", day.Key,
                    sale, saleBack, sale - saleBack,
                    buy, buyBack, buy - buyBack));
            }
            // An empty words array is passed here, while the other two books pass the caller's
            // words through.
            Finish(r, rows, new string[0], "جمع", 1);

            // The tile sums index the columns in the order they were added above. Index 3 is the
            // sale-return column, 4 is net sale, 6 is the purchase-return column and 7 is net
            // purchase.
            List<DailyRow> dataRows = Normal(r.Rows).ToList();
            r.Tiles.Add(Tile("فروش خالص", Money(Sum(dataRows, 4)), "فروش منهای برگشت از فروش", Blue));
            r.Tiles.Add(Tile("خرید خالص", Money(Sum(dataRows, 7)), "خرید منهای برگشت از خرید", Orange));
            r.Tiles.Add(Tile("برگشت از فروش", Money(Sum(dataRows, 3)), "کم‌شده از فروش", Slate));
            r.Tiles.Add(Tile("برگشت از خرید", Money(Sum(dataRows, 6)), "کم‌شده از خرید", Teal));
            // Which message is shown depends only on whether r.Count is zero after Finish.
            r.Message = r.Count == 0 ? "در این بازه فاکتوری ثبت نشده است." : "مبلغ نهایی فاکتور (بعد از تخفیف، با مالیات)؛ بدون امانی.";
        }

        #endregion

        #region دفتر کنترل موجودی

        static List<DetailLine> LoadDetails(BellaVanRepositorydbmlDataContext db, DateTime from, DateTime to)
        {
            // The range is widened to whole days with an exclusive end. A To of the 5th at 14:00
            // gives an end of the 6th at 00:00, so everything on the 5th is included.
            DateTime start = from.Date;
            DateTime end = to.Date.AddDays(1);
            byte exist = (byte)clsInvoice.InvoiceStatus.Exist;
            // Only invoices whose Recycle equals the Exist status are kept. Products whose type ID
            // lies between service and serialTracking, inclusive, are excluded.
            var query = db.TblInvoiceDetails.Where(d => d.TblInvoice.Recycle == exist
                && d.TblInvoice.InvoiceDate >= start && d.TblInvoice.InvoiceDate < end
                && (d.TblProduct.ProductTypeID < (int)clsProduct.ProductType.service
                    || d.TblProduct.ProductTypeID > (int)clsProduct.ProductType.serialTracking));
            return query.Select(d => new DetailLine
            {
                ProductID = d.ProductID,
                ProductName = d.TblProduct.ProductName,
                InvoiceID = d.InvoiceID,
                InvoiceType = d.TblInvoice.InvoiceType,
                Quantity = d.Quantity,
                Amount = d.TotalAmount - d.DiscountAmount
            }).ToList();
        }

        void BuildStockControl(BellaVanRepositorydbmlDataContext db, DailyBookResult r, string[] words)
        {
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("نام کالا", 300, false));
            r.Columns.Add(Qty("ورودی", 120));
            r.Columns.Add(Qty("خروجی", 120));
            r.Columns.Add(Qty("تغییر موجودی", 130));
            r.Columns.Add(Amount("تعداد سند", 100));

            List<DetailLine> lines = LoadDetails(db, r.From, r.To);
            // Only the IDs of invoices of type 1 or 2 are passed in. The returned set feeds
            // PhysicalSign as a per-invoice flag.
            HashSet<long> converted = clsConsignment.Conversions(db, lines.Where(l => l.InvoiceType == 1 || l.InvoiceType == 2)
                .Select(l => l.InvoiceID));

            List<DailyRow> rows = new List<DailyRow>();
            // Products are grouped by ID but ordered by the name on their first line.
            foreach (var product in lines.GroupBy(l => l.ProductID).OrderBy(g => g.First().ProductName))
            {
                decimal inQty = 0, outQty = 0;
                HashSet<long> docs = new HashSet<long>();
                foreach (var l in product)
                {
                    // A positive sign counts the quantity as incoming and a negative sign as
                    // outgoing. A zero sign skips the line entirely, so its invoice is not counted
                    // as a document either.
                    int sign = clsConsignment.PhysicalSign(l.InvoiceType, converted.Contains(l.InvoiceID));
                    if (sign > 0) inQty += l.Quantity;
                    else if (sign < 0) outQty += l.Quantity;
                    else continue;
                    // docs is a set, so several lines of one invoice for the same product count as
                    // one document.
                    docs.Add(l.InvoiceID);
                }
                // A product whose lines all had a zero sign produces no row.
                if (docs.Count == 0) continue;
                // The last column is the number of distinct invoices. For example, in 10 and out 4
                // across three invoices gives a change of 6 and a count of 3.
                rows.Add(NewRow(DailyRowType.Normal, "", (product.First().ProductName ?? "").Trim(),
                    new DailyQty(inQty), new DailyQty(outQty), new DailyQty(inQty - outQty), docs.Count));
            }
            Finish(r, rows, words, "جمع", 1);

            List<DailyRow> dataRows = Normal(r.Rows).ToList();
            // Index 2 is the incoming column and index 3 the outgoing column, so their difference
            // equals the summed change column.
            decimal totalIn = Sum(dataRows, 2), totalOut = Sum(dataRows, 3);
            r.Tiles.Add(Tile("جمع ورودی", Quantity(totalIn), "خرید، برگشت از فروش و خرید امانی", Green));
            r.Tiles.Add(Tile("جمع خروجی", Quantity(totalOut), "فروش، برگشت از خرید و فروش امانی", Orange));
            r.Tiles.Add(Tile("تغییر موجودی", Quantity(totalIn - totalOut), "ورودی منهای خروجی", Blue));
            r.Tiles.Add(Tile("تعداد کالا", dataRows.Count.ToString("#,0", clsPublic.farsi_Languege_Culture), "کالای دارای گردش", Slate));
            r.Message = r.Count == 0 ? "در این بازه کالایی وارد یا خارج نشده است." : "جابه‌جایی بین انبارها در این گزارش نیست چون جمع موجودی را تغییر نمی‌دهد.";
        }

        #endregion

        #region دفتر کنترل خرید و فروش

        void BuildTradeControl(BellaVanRepositorydbmlDataContext db, DailyBookResult r, string[] words)
        {
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("نام کالا", 260, false));
            r.Columns.Add(Qty("تعداد خرید", 105));
            r.Columns.Add(Amount("مبلغ خرید", 120));
            r.Columns.Add(Qty("تعداد فروش", 105));
            r.Columns.Add(Amount("مبلغ فروش", 120));
            r.Columns.Add(Qty("اختلاف تعداد", 110));

            List<DetailLine> lines = LoadDetails(db, r.From, r.To);
            List<DailyRow> rows = new List<DailyRow>();
            foreach (var product in lines.GroupBy(l => l.ProductID).OrderBy(g => g.First().ProductName))
            {
                decimal buyQty = 0, buyAmount = 0, sellQty = 0, sellAmount = 0;
                foreach (var l in product)
                {
                    // Type 1 adds to the purchase totals and type 3 subtracts from them. Type 2
                    // adds to the sale totals and type 4 subtracts from them. Every other type is
                    // ignored.
                    if (l.InvoiceType == 1) { buyQty += l.Quantity; buyAmount += l.Amount; }
                    else if (l.InvoiceType == 3) { buyQty -= l.Quantity; buyAmount -= l.Amount; }
                    else if (l.InvoiceType == 2) { sellQty += l.Quantity; sellAmount += l.Amount; }
                    else if (l.InvoiceType == 4) { sellQty -= l.Quantity; sellAmount -= l.Amount; }
                }
                // Products left with all four totals at zero are dropped. This covers products
                // with only ignored types and products whose additions and subtractions cancel
                // out.
                if (buyQty == 0 && sellQty == 0 && buyAmount == 0 && sellAmount == 0) continue;
                // The last column is buyQty minus sellQty. For example, buying 10 and selling 12
                // gives -2.
                rows.Add(NewRow(DailyRowType.Normal, "", (product.First().ProductName ?? "").Trim(),
                    new DailyQty(buyQty), buyAmount, new DailyQty(sellQty), sellAmount, new DailyQty(buyQty - sellQty)));
            }
            Finish(r, rows, words, "جمع", 1);

            List<DailyRow> dataRows = Normal(r.Rows).ToList();
            // Index 3 is the purchase amount column and index 5 the sale amount column. The third
            // tile is their difference, sale minus purchase.
            decimal totalBuy = Sum(dataRows, 3), totalSell = Sum(dataRows, 5);
            r.Tiles.Add(Tile("جمع خرید", Money(totalBuy), "خرید منهای برگشت از خرید", Orange));
            r.Tiles.Add(Tile("جمع فروش", Money(totalSell), "فروش منهای برگشت از فروش", Blue));
            r.Tiles.Add(Tile("فروش منهای خرید", Money(totalSell - totalBuy), "مبلغ فروش منهای مبلغ خرید", Green));
            r.Tiles.Add(Tile("تعداد کالا", dataRows.Count.ToString("#,0", clsPublic.farsi_Languege_Culture), "کالای خرید یا فروش‌شده", Slate));
            r.Message = r.Count == 0 ? "در این بازه خرید یا فروشی ثبت نشده است." : "مبلغ‌ها بدون مالیات و بعد از تخفیف ردیف؛ اختلاف منفی = فروش بیش از خرید.";
        }

        #endregion

        #region helper های مشترک دفترها

        /// <summary>
        /// Maps a numeric payment type to a display title. Codes 3 and 6 share one title, and any
        /// code not listed falls to the default.
        /// </summary>
        static string MethodTitle(int payType)
        {
            switch (payType)
            {
                case 0: return "نقد";
                case 1: return "بانک و کارت‌خوان";
                case 2: return "چک خودمان";
                case 3:
                case 6: return "چک";
                case 7: return "تخفیف";
                case 9: return "واریز به حساب دیگران";
                default: return "سایر";
            }
        }

        /// <summary>
        /// Only these three operations count as money operations. Every other DailyOp returns
        /// false.
        /// </summary>
        static bool IsMoneyOp(DailyOp op)
        {
            return op == DailyOp.Receipt || op == DailyOp.Payment || op == DailyOp.Expense;
        }

        /// <summary>
        /// Four invoice types map to specific consignment operations. Every other value, including
        /// unexpected ones, becomes Transfer.
        /// </summary>
        static DailyOp SideOp(byte invoiceType)
        {
            switch (invoiceType)
            {
                case 18: return DailyOp.ConsignmentReturnBuy;
                case 17: return DailyOp.ConsignmentReturnSell;
                case 10: return DailyOp.ConsignmentSell;
                case 7: return DailyOp.ConsignmentBuy;
                default: return DailyOp.Transfer;
            }
        }

        /// <summary>
        /// Adds the ten columns of a detail listing, with the caller's header as the fourth column.
        /// Only the last five are flagged numeric, and only the count column is also flagged as a
        /// quantity.
        /// </summary>
        static void DetailColumns(DailyBookResult r, string accountHeader)
        {
            r.Columns.Add(Text("تاریخ", 80, true));
            r.Columns.Add(Text("شماره سند", 72, true));
            r.Columns.Add(Text("شرح ردیف", 230, false));
            r.Columns.Add(Text(accountHeader, 160, false));
            r.Columns.Add(Text("توضیحات", 200, false));
            r.Columns.Add(new DailyColumn { Header = "تعداد", Weight = 70, Center = true, Numeric = true, Quantity = true });
            r.Columns.Add(new DailyColumn { Header = "قیمت واحد", Weight = 95, Center = true, Numeric = true });
            r.Columns.Add(new DailyColumn { Header = "مبلغ", Weight = 110, Center = true, Numeric = true });
            r.Columns.Add(new DailyColumn { Header = "بدهکار", Weight = 115, Center = true, Numeric = true });
            r.Columns.Add(new DailyColumn { Header = "بستانکار", Weight = 115, Center = true, Numeric = true });
        }

        #endregion
    }
}
