/*
 * Backs a touch sales screen over an Entity Framework context. It reads the product catalog, table
 * numbers, customers and saved invoices, and it writes sale invoices. Read methods each open a
 * short-lived context from CreateContext and project into Pos* and Receipt* objects. SaveOrder
 * writes inside a transaction scope, in this order: a master document row, then the invoice with
 * its detail rows, then (on an edit) it retires the replaced invoice. Payment and accounting hooks
 * from PosSettings run either inside that transaction or after it, depending on whether
 * CreateSaveContext shares the application's transactional connection. Invoice totals are
 * recomputed from cart lines using per-line rounded taxes, and the same rounding is used when
 * saved invoices are read back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading;
using System.Transactions;
using BellaVan.Core;

namespace BellaVan.TouchPos
{
    using BellaVan.CodeFirst;
    /// <summary>
    /// All the data access for the touch sales screen. SaveOrder creates the master document
    /// row first, on its own, to obtain MainDocumentID, and then writes the invoice that
    /// points to it.
    /// </summary>
    public class PosService
    {
        /// <summary>
        /// Every query and every saved row takes its recycle flags, ids, tax rates and hooks from
        /// this object.
        /// </summary>
        private readonly PosSettings _settings;

        /// <summary>
        /// The AccountType a document linked to the invoice must have before LoadPayments accepts
        /// it as a receipt.
        /// </summary>
        private const byte ReceiptAccountType = 8;
        /// <summary>
        /// PayReceiptID values on account detail rows. LoadPayments treats 0 as cash and PayCard as
        /// card, and rejects every other value.
        /// </summary>
        private const int  PayCash            = 0;
        private const int  PayCard            = 1;

        public PosService(PosSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Read contexts turn off lazy loading and proxy creation, so queries return plain
        /// entities. Navigation properties stay unloaded unless a query projects them. Each caller
        /// disposes its context with using.
        /// </summary>
        private NorroraDbContext CreateContext()
        {
            return new NorroraDbContext(_settings.ConnectionString)
            {
                Configuration =
                {
                    LazyLoadingEnabled   = false,
                    ProxyCreationEnabled = false
                }
            };
        }

        /// <summary>
        /// Brings the database schema up to date for this screen.
        /// </summary>
        public void UpgradeDatabase()
        {
            // A first failure is retried once after a short pause.
            try
            {
                // If the second attempt also fails, its exception reaches the caller.
                NorroraDbContext.UpgradeDatabase(_settings.ConnectionString);
            }
            catch (Exception)
            {
                Thread.Sleep(1500);
                NorroraDbContext.UpgradeDatabase(_settings.ConnectionString);
            }
        }

        /// <summary>
        /// Loads the visible product groups and their products. A row is a group when it is
        /// flagged as one or when other products name it as their parent; products whose
        /// group is not listed are put into a catch-all group with Id 0.
        /// </summary>
        public void LoadCatalog(out List<PosCategory> categories, out List<PosProduct> products)
        {
            // RecycleExist is the Recycle value that marks a row as current. Rows with any other
            // value are treated as deleted or replaced throughout this class.
            byte exist = _settings.RecycleExist;

            using (NorroraDbContext ctx = CreateContext())
            {
                // One query loads only the needed columns of every current product with a positive
                // id. Both lists below are then built in memory from this single result.
                var rows = ctx.TblProducts
                              .AsNoTracking()
                              .Where(p => p.Recycle == exist && p.ProductID > 0)
                              .Select(p => new
                              {
                                  p.ProductID, p.ParentID, p.IsGroup, p.ProductName, p.SingleUnitPrice,
                                  p.UnitPrice, p.FactoryID,
                                  p.Image1, p.Image2, p.ProductCod,
                                  p.ProductDiscountAmount,
                                  p.ProductDiscountAmountPercent
                              })
                              .ToList();

                // Holds every ParentID that some other row points to. A row whose ParentID equals
                // its own ProductID does not put itself in this set, so it does not become a group
                // that way.
                var parents = new HashSet<long>(rows.Where(r => r.ParentID != r.ProductID).Select(r => r.ParentID));

                // Sellable products are rows that are neither flagged as groups nor named as
                // anyone's parent. For example, with SingleUnitPrice 0 and UnitPrice null, the
                // price comes out as 0.
                products = rows
                    .Where(r => !r.IsGroup && !parents.Contains(r.ProductID))
                    .OrderBy(r => r.ProductCod).ThenBy(r => r.ProductName)
                    .Select(r => new PosProduct
                    {
                        Id              = r.ProductID,
                        GroupId         = r.ParentID,
                        Name            = r.ProductName,
                        // SingleUnitPrice first, UnitPrice only where it was left at zero.
                        Price           = r.SingleUnitPrice != 0 ? r.SingleUnitPrice : (r.UnitPrice ?? 0),
                        FactoryId       = r.FactoryID,
                        ImagePath       = FirstNotEmpty(r.Image1, r.Image2),
                        // ProductDiscountMode 2 uses the per-unit amount, 1 the percent, 0 neither.
                        DiscountPerUnit = (_settings.ProductDiscountMode == 2) ? r.ProductDiscountAmount        : 0m,
                        DiscountPercent = (_settings.ProductDiscountMode == 1) ? r.ProductDiscountAmountPercent : 0m
                    })
                    .ToList();

                // The group test here is the exact complement of the product test, so each row
                // lands in exactly one of the two lists.
                categories = rows
                    .Where(r => r.IsGroup || parents.Contains(r.ProductID))
                    .OrderBy(r => r.ProductCod).ThenBy(r => r.ProductName)
                    .Select(r => new PosCategory { Id = r.ProductID, Name = r.ProductName, ImagePath = FirstNotEmpty(r.Image1, r.Image2) })
                    .ToList();

                // The id set is taken before the catch-all group is added. Any product whose
                // GroupId matches no listed group, including GroupId 0, is therefore moved under
                // Id 0.
                HashSet<long> groupIds = new HashSet<long>(categories.Select(c => c.Id));
                if (products.Any(p => !groupIds.Contains(p.GroupId)))
                {
                    // The catch-all group gets one name when it is the only group and another when
                    // real groups exist. It is appended after the sorted groups, so it shows last.
                    categories.Add(new PosCategory { Id = 0, Name = categories.Count == 0 ? "کالاها" : "سایر" });
                    foreach (PosProduct p in products.Where(p => !groupIds.Contains(p.GroupId)))
                        p.GroupId = 0;
                }
            }
        }

        /// <summary>
        /// Real group ids come from ProductIDs above zero and the catch-all group uses 0, so -1
        /// cannot collide with either.
        /// </summary>
        public const long BestSellersCategoryId = -1;

        /// <summary>
        /// Products sold most in the last 30 days, best first.
        /// </summary>
        public List<long> BestSellerIds(int count)
        {
            // The window covers today plus the 30 previous days. InvoiceDate is compared against
            // midnight of the first day.
            DateTime since = DateTime.Today.AddDays(-30);
            byte exist = _settings.RecycleExist;
            byte invoiceType = _settings.InvoiceType;

            using (NorroraDbContext ctx = CreateContext())
            {
                // Detail quantities of current invoices of the configured type are summed per
                // product and sorted by that sum, and the top count ids are kept. The order among
                // equal sums is left to the database. Ids of products no longer in the catalog can
                // still appear.
                return ctx.TblInvoiceDetails
                    .Join(ctx.TblInvoices, d => d.InvoiceID, i => i.InvoiceID, (d, i) => new { d, i })
                    .Where(h => h.i.Recycle == exist && h.i.InvoiceType == invoiceType && h.i.InvoiceDate >= since)
                    .GroupBy(h => h.d.ProductID)
                    .Select(g => new { Id = g.Key, Qty = g.Sum(x => x.d.Quantity) })
                    .OrderByDescending(x => x.Qty)
                    .Take(count)
                    .Select(x => x.Id)
                    .ToList();
            }
        }

        /// <summary>
        /// The active dining tables, ordered by SortOrder and then TableNumber. Falls back to
        /// the numbers 1..DefaultTableCount when none are defined.
        /// </summary>
        public List<int> TableNumbers()
        {
            // Inactive tables are skipped. Equal SortOrder values fall back to ascending
            // TableNumber.
            using (NorroraDbContext ctx = CreateContext())
            {
                List<int> tables = ctx.TblDiningTables
                                      .AsNoTracking()
                                      .Where(t => t.IsActive)
                                      .OrderBy(t => t.SortOrder)
                                      .ThenBy(t => t.TableNumber)
                                      .Select(t => t.TableNumber)
                                      .ToList();
                if (tables.Count > 0) return tables;
            }
            // With DefaultTableCount 0 this returns an empty list. Enumerable.Range throws on a
            // negative count.
            return Enumerable.Range(1, _settings.DefaultTableCount).ToList();
        }

        public HashSet<int> TablesWithOrdersToday()
        {
            DateTime today = DateTime.Today;
            byte exist = _settings.RecycleExist;

            using (NorroraDbContext ctx = CreateContext())
            {
                // The match on InvoiceDate is exact equality with midnight today, which works
                // because SaveOrder stores new invoices with now.Date. Takeaway invoices have a
                // null TableNumber and are left out.
                return new HashSet<int>(ctx.TblInvoices
                                           .AsNoTracking()
                                           .Where(i => i.Recycle == exist && i.InvoiceDate == today && i.TableNumber != null)
                                           .Select(i => i.TableNumber.Value)
                                           .Distinct()
                                           .ToList());
            }
        }

        public decimal TaxPercentTotal
        {
            // The national and city rates are simply added. With ApplyTax off, both count as zero.
            get { return _settings.ApplyTax ? _settings.TaxPercent + _settings.TaxCityPercent : 0m; }
        }

        public decimal TaxOf(decimal amount)
        {
            // This rounds the combined tax once to a whole amount. Math.Round with no mode rounds
            // half to even: for example, 12345 at 9% gives 1111.05, which becomes 1111.
            return Math.Round(amount * TaxPercentTotal / 100m, 0);
        }

        /// <summary>
        /// Each line's two taxes are rounded separately and then summed, using the same formula
        /// SaveOrder applies to lineTax and lineCity. The result can differ from
        /// TaxOf(order.SubTotal) by a few units because of the per-line rounding.
        /// </summary>
        public decimal TaxOf(PosOrder order)
        {
            decimal tax, city;
            TaxPercents(order, out tax, out city);
            return order.Lines.Sum(l => Math.Round(l.NetTotal * tax / 100m, 0)
                                      + Math.Round(l.NetTotal * city / 100m, 0));
        }

        /// <summary>Subtotal - product discount + tax - invoice discount, floored at 0.</summary>
        public decimal PayableOf(PosOrder order)
        {
            // For example, a subtotal of 100000 with a product discount of 10000 and tax of 8100
            // gives a gross of 98100. An invoice discount of 120000 is cut to 98100, so the
            // payable amount is 0.
            decimal gross = order.SubTotal - order.ProductDiscount + TaxOf(order);
            return Math.Max(0m, gross - Math.Min(order.Discount, Math.Max(gross, 0m)));
        }

        /// <summary>
        /// Card readers defined in tblBank (Type 0), skipping BankId 0.
        /// </summary>
        public List<PosCardReader> CardReaders()
        {
            using (NorroraDbContext ctx = CreateContext())
            {
                // The filter compares Recycle with the literal 0, not with RecycleExist. BankName
                // and Branch are trimmed only after ToList, in memory. When Branch is blank,
                // Detail falls back to Jari, and a null becomes an empty string.
                return ctx.TblBanks
                          .AsNoTracking()
                          .Where(b => b.Recycle == 0 && b.Type == 0 && b.BankId > 0)
                          .OrderBy(b => b.BankName)
                          .Select(b => new { b.BankId, b.BankName, b.Branch, b.Jari })
                          .ToList()
                          .Select(b => new PosCardReader
                          {
                              BankId = b.BankId,
                              Name   = (b.BankName ?? "").Trim(),
                              Detail = !string.IsNullOrWhiteSpace(b.Branch) ? b.Branch.Trim() : (b.Jari ?? "").Trim()
                          })
                          .ToList();
            }
        }

        /// <summary>
        /// Reads back a saved invoice's payment lines. Returns null unless the invoice has a
        /// single receipt document whose lines are all cash or card payments. A line with
        /// BankId 0 counts as cash.
        /// </summary>
        private List<PosPayment> LoadPayments(NorroraDbContext ctx, long invoiceId)
        {
            // The invoice counts as having a simple receipt only when exactly one manual
            // (Automatic 0), current account document is attached through DraftID. It must also
            // have the ReceiptAccountType type.
            byte exist = _settings.RecycleExist;

            var accountIds = ctx.TblAccounts.AsNoTracking()
                                .Where(a => a.DraftID == invoiceId && a.Automatic == 0 && a.Recycle == exist)
                                .Select(a => new { a.AccountID, a.AccountType }).ToList();
            if (accountIds.Count != 1 || accountIds[0].AccountType != ReceiptAccountType) return null;
            long accountId = accountIds[0].AccountID;

            // Detail rows keep their RowIndex order, so the payment lines come back in the order
            // they were recorded.
            var rows = ctx.TblAccountDetails.AsNoTracking()
                          .Where(d => d.AccountID == accountId)
                          .OrderBy(d => d.RowIndex)
                          .Select(d => new { d.PayReceiptID, d.BankId, d.Debit })
                          .ToList();

            // Any row that is neither cash (0) nor PayCard, for example a cheque, makes the whole
            // receipt unreadable here, and the method returns null.
            if (rows.Any(r => r.PayReceiptID != 0 && r.PayReceiptID != PayCard)) return null;

            // All bank names are fetched in one query. ToDictionary throws if tblBank returns the
            // same BankId twice.
            var bankIds = rows.Where(r => r.BankId != 0).Select(r => r.BankId).Distinct().ToList();
            Dictionary<int, string> names;
            if (bankIds.Count > 0)
            {
                var found = ctx.TblBanks.AsNoTracking()
                               .Where(b => bankIds.Contains(b.BankId))
                               .Select(b => new { b.BankId, b.BankName })
                               .ToList();
                names = found.ToDictionary(b => b.BankId, b => b.BankName);
            }
            else
            {
                names = new Dictionary<int, string>();
            }

            // Only rows with a positive Debit become payments, and rows are not merged. For
            // example, rows (0, bank 0, 50000), (PayCard, bank 3, 70000) and (PayCard, bank 0,
            // 20000) give cash 50000, a card line titled with bank 3's name, and a cash line of
            // 20000.
            return rows.Where(r => r.Debit > 0m)
                       .Select(r =>
                       {
                           bool cash = r.PayReceiptID == 0 || r.BankId == 0;
                           string title;
                           return new PosPayment
                           {
                               BankId = cash ? 0 : r.BankId,
                               Title  = cash ? "نقد"
                                             : (names.TryGetValue(r.BankId, out title) && !string.IsNullOrEmpty(title) ? title : "کارتخوان"),
                               Amount = r.Debit
                           };
                       })
                       .ToList();
        }

        /// <summary>
        /// Fits a payment split to the invoice total: card lines are kept as entered (their
        /// sum may not exceed the total) and cash is capped at what remains. Returns null
        /// when there is no split.
        /// </summary>
        private static List<PosPayment> NormalizePayments(List<PosPayment> payments, decimal total)
        {
            // A null list means the caller gave no split. SaveOrder then falls back to the plain
            // Received amount.
            if (payments == null) return null;

            // A negative total is treated as 0, so any card line with a positive amount will then
            // throw.
            total = Math.Max(0m, total);
            // Card lines with zero or negative amounts are dropped. The rest are taken through
            // Clone before being returned.
            var card = payments.Where(p => !p.IsCash && p.Amount > 0m).Select(p => p.Clone()).ToList();
            decimal cardTotal = card.Sum(p => p.Amount);
            if (cardTotal > total)
                throw new InvalidOperationException("جمع مبلغ کارت‌ها از مبلغ فاکتور بیشتر است. دریافت وجه را اصلاح کنید.");

            // All cash entries are combined into one line, capped at what the cards leave. For
            // example, with a total of 100000, cash of 80000 and a card of 50000, cash becomes
            // 50000. Cash goes first in the result, followed by the cards.
            decimal cash = Math.Min(payments.Where(p => p.IsCash).Sum(p => p.Amount), total - cardTotal);
            var result = new List<PosPayment>();
            if (cash > 0m) result.Add(new PosPayment { BankId = 0, Title = "نقد", Amount = cash });
            result.AddRange(card);
            return result;
        }

        private void TaxPercents(PosOrder order, out decimal tax, out decimal city)
        {
            // An order's own rates win; LoadOrder fills them from the saved detail rows, so an
            // edit keeps the rates the invoice was sold with. Null falls back to the settings, or
            // to 0 when ApplyTax is off.
            tax  = order.TaxPercent  ?? (_settings.ApplyTax ? _settings.TaxPercent     : 0m);
            city = order.TaxCityPercent ?? (_settings.ApplyTax ? _settings.TaxCityPercent : 0m);
        }

        /// <summary>
        /// Creates a new invoice or, in <see cref="PosMode.Edit"/>, replaces an existing one:
        /// the new rows are written, the old invoice and its master document are marked with
        /// RecycleEdit and a TblRecycle row links the two. When the save shares the
        /// application's transactional connection, payments and accounting run inside the
        /// same transaction; otherwise they run after it and a failure there only sets
        /// <see cref="LastWarning"/>.
        /// </summary>
        public ReceiptData SaveOrder(PosOrder order)
        {
            // View mode and empty carts are refused before any database work starts.
            if (order.Mode == PosMode.View)
                throw new InvalidOperationException("این فاکتور در حالت مشاهده است و قابل ذخیره نیست.");
            if (order.Lines.Count == 0)
                throw new InvalidOperationException("سفارش خالی است.");

            bool edit = (order.Mode == PosMode.Edit);
            if (edit && order.InvoiceId == 0)
                throw new InvalidOperationException("شماره فاکتور برای اصلاح مشخص نیست.");

            BellaVan.CodeFirst.TblInvoice oldInvoice = null;
            ReceiptData receipt;
            long savedInvoiceId, replacedInvoiceId;
            List<PosPayment> payments;

            // A single timestamp is taken once and used for the invoice time, the detail
            // DateOfTsv, the recycle row and the receipt.
            DateTime now = DateTime.Now;
            decimal tax, city;
            TaxPercents(order, out tax, out city);

            bool sharedConnection;
            // The scope is opened before the context, so CreateSaveContext reads
            // DbTransactionScope.CurrentConnection after Db.BeginTransaction has run. If any
            // exception leaves this block before scope.Complete, the scope ends uncompleted.
            using (DbTransactionScope scope = Db.BeginTransaction(TransactionScopeOption.Required, TimeSpan.FromSeconds(30), System.Transactions.IsolationLevel.ReadCommitted))
            using (NorroraDbContext ctx = CreateSaveContext(out sharedConnection))
            {
                TblMainDocument oldMain = null;
                if (edit)
                {
                    long oldId = order.InvoiceId;
                    byte exist = _settings.RecycleExist;
                    // The old invoice is read again inside the transaction, and it must still
                    // carry RecycleExist. If another save has already retired it, this edit stops
                    // here instead of replacing it a second time.
                    oldInvoice = ctx.TblInvoices.FirstOrDefault(i => i.InvoiceID == oldId && i.Recycle == exist);
                    if (oldInvoice == null)
                        throw new InvalidOperationException("این فاکتور دیگر در دسترس نیست (حذف شده یا قبلاً توسط کاربر دیگری اصلاح شده است).");

                    // Editability is checked again at save time, because the check made in
                    // LoadOrder may be out of date by now.
                    EnsureEditable(ctx, oldInvoice);

                    // oldMain may be null. The code below then creates a new serial and skips
                    // retiring the old master row.
                    oldMain = ctx.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == oldInvoice.MainDocumentID);
                }

                // The customer is taken from the order first and from the configured default
                // second. If neither resolves to an existing row, the save stops with an error.
                TblCustomer customer = null;
                if (order.CustomerId != 0)
                    customer = ctx.TblCustomers.FirstOrDefault(c => c.CustomerID == order.CustomerId);
                if (customer == null && _settings.CustomerId != 0)
                    customer = ctx.TblCustomers.FirstOrDefault(c => c.CustomerID == _settings.CustomerId);
                if (customer == null)
                    throw new InvalidOperationException("مشتری نقدی (فروش سریع) در تنظیمات برنامه مشخص نشده است. آن را در تنظیمات انتخاب کنید یا در صفحه فروش لمسی یک مشتری انتخاب کنید.");

                // With no configured value, the lowest existing id is used. FirstOrDefault yields
                // 0 when the table is empty.
                int repositoryId = _settings.RepositoryId != 0
                    ? _settings.RepositoryId
                    : ctx.TblRepositories.OrderBy(r => r.RepositoryID).Select(r => r.RepositoryID).FirstOrDefault();
                int salesManId = _settings.SalesManId != 0
                    ? _settings.SalesManId
                    : ctx.TblSalesMans.OrderBy(s => s.SalesManID).Select(s => s.SalesManID).FirstOrDefault();

                // An edit keeps the invoice's installer; a new invoice takes the configured one (0 = none).
                int? installerId = edit ? oldInvoice.InstallerID : (_settings.InstallerId != 0 ? (int?)_settings.InstallerId : null);

                // An edit keeps the old invoice's number. A new invoice takes the next number from
                // NextDocumentNumber, whose locking query runs inside this transaction.
                long newDocumentNumber = edit
                    ? oldInvoice.DocumentNumber
                    : NextDocumentNumber(ctx);

                // An edit keeps the master document's serial number; otherwise max + 1 under an update lock.
                long serverDocumentNumber = (edit && oldMain != null)
                    ? oldMain.DocumentSerialNumber
                    : ctx.Database.SqlQuery<long?>(
                              "SELECT MAX(DocumentSerialNumber) FROM dbo.TblMainDocument WITH (UPDLOCK, HOLDLOCK)")
                          .Single().GetValueOrDefault() + 1L;

                // A new master row is added even on an edit. The old one is only marked with
                // RecycleEdit further down.
                TblMainDocument main = new TblMainDocument
                {
                    StoreID             = edit ? oldInvoice.StoreID : _settings.StoreId,
                    CustomerID          = customer.CustomerID,
                    RefrenceID          = _settings.InvoiceType,
                    DocumentSerialNumber= serverDocumentNumber,
                    BankID              = 0
                };
                ctx.TblMainDocuments.Add(main);
                ctx.SaveChanges();

                // Persian.TableText turns the table number into text for the description.
                string description = order.Takeaway
                    ? "فروش لمسی - بیرون‌بر"
                    : "فروش لمسی - " + Persian.TableText(order.TableNumber);
                // An edited invoice keeps a description that was not written by this screen.
                if (edit && !string.IsNullOrEmpty(oldInvoice.Description) && !oldInvoice.Description.StartsWith("فروش لمسی"))
                    description = oldInvoice.Description;

                // totalTax accumulates each line's net amount plus its two taxes, so it ends up as
                // the invoice total before the invoice discount, not the tax alone.
                decimal grossTotal = 0m, totalTax = 0m, totalProductDiscount = 0m;

                // Phone, telephone and stored customer name are carried over from the old invoice
                // only when the customer has not changed. A mobile typed into the order always
                // wins. DiscountType and DiscountAmount set here are overwritten after the lines
                // are summed.
                TblInvoice invoice = new TblInvoice
                {
                    MainDocumentID = main.MainDocumentID,
                    CustomerID     = customer.CustomerID,
                    CustomerName   = (edit && customer.CustomerID == oldInvoice.CustomerID && !string.IsNullOrEmpty(oldInvoice.CustomerName)) ? oldInvoice.CustomerName : customer.CustomerName,
                    Mob            = (!string.IsNullOrWhiteSpace(order.Mobile)) ? order.Mobile.Trim()
                                                                             : (edit && customer.CustomerID == oldInvoice.CustomerID) ? oldInvoice.Mob
                                                                                                                                 : customer.CustomerMob,
                    Tel            = (edit && customer.CustomerID == oldInvoice.CustomerID) ? oldInvoice.Tel     : customer.CustomerTel,
                    Address        = (edit) ? oldInvoice.Address : null,
                    InvoiceDate    = edit ? oldInvoice.InvoiceDate : now.Date,
                    InvoiceSystemDateTime = now,
                    DocumentNumber = newDocumentNumber,
                    InvoiceType    = _settings.InvoiceType,
                    Recycle        = _settings.RecycleExist,
                    Decisive       = true,
                    IsPreInvoice   = false,
                    UserID         = _settings.UserId,
                    InstallerID    = installerId,
                    StoreID        = edit ? oldInvoice.StoreID : _settings.StoreId,
                    NationalCod    = edit && !string.IsNullOrEmpty(oldInvoice.NationalCod) ? oldInvoice.NationalCod : "0",
                    DiscountType   = (byte) (order.Discount > 0 ? 2 : 0),
                    DiscountAmount = order.Discount,
                    TableNumber    = order.Takeaway ? null : (int?) order.TableNumber,
                    Description    = description
                };
                foreach (CartLine line in order.Lines)
                {
                    // For example, a LineTotal of 30000 with a discount of 3000 gives a net of
                    // 27000. At 9% and 3%, the taxes are 2430 and 810.
                    decimal lineTotal = line.LineTotal;
                    decimal discount  = line.Discount;
                    decimal lineNet   = lineTotal - discount;

                    decimal lineTax  = Math.Round(lineNet * tax  / 100m, 0);
                    decimal lineCity = Math.Round(lineNet * city / 100m, 0);

                    grossTotal          += lineTotal;
                    totalProductDiscount+= discount;
                    totalTax            += lineNet + lineTax + lineCity;

                    // For the example line, DiscountPercent comes out as 10.0000 and
                    // TotalAmountTaxDiscount as 30240. A zero-priced line gets a percent of 0
                    // instead of a division by zero. Quantity3 repeats Quantity, and Quantity2
                    // stays 0.
                    invoice.TblInvoiceDetails.Add(new TblInvoiceDetail
                    {
                        ProductID               = line.Product.Id,
                        FactoryID               = line.Product.FactoryId,
                        RepositoryID            = repositoryId,
                        SalesManID              = salesManId,
                        Quantity                = line.Quantity,
                        Quantity2               = 0m,
                        Quantity3               = line.Quantity,
                        UnitPrice               = line.Product.Price,
                        TotalAmount             = lineTotal,
                        DiscountAmount          = discount,
                        DiscountPercent         = (lineTotal > 0m) ? Math.Round(discount / lineTotal * 100m, 4) : 0m,
                        TaxPercent              = tax,
                        TaxAmount               = lineTax,
                        TaxCityPercent          = city,
                        TaxCityAmount           = lineCity,
                        TotalAmountTaxDiscount  = lineNet + lineTax + lineCity,
                        DateOfTsv = now,
                        RowDescription          = ""
                    });
                }
                // The invoice discount is capped at the taxed total, so TotalAmount never goes
                // below zero. For example, with totalTax 30240 and Discount 40000, the discount
                // becomes 30240, the total becomes 0, and DiscountType is 2. A zero discount sets
                // DiscountType to 0.
                decimal finalInvoiceDiscount = Math.Min(order.Discount, Math.Max(totalTax, 0m));
                invoice.DiscountType   = (byte) (finalInvoiceDiscount > 0 ? 2 : 0);
                invoice.DiscountAmount = finalInvoiceDiscount;
                invoice.TotalAmount    = totalTax - finalInvoiceDiscount;

                // NormalizePayments can throw when the card lines exceed the total. That happens
                // before Complete, so the save is abandoned.
                payments = NormalizePayments(order.Payments, invoice.TotalAmount);
                // A plain received amount becomes a single cash line, except on an edit where it
                // equals what was already recorded for the invoice.
                if (payments == null && order.Received.HasValue)
                {
                    // For example, with Received 50000 and a total of 30240, cash becomes 30240.
                    // On an edit whose saved payments also sum to 30240, payments stays null, so
                    // the existing receipt is not rewritten.
                    decimal cash  = Math.Min(Math.Max(0m, order.Received.Value), Math.Max(0m, invoice.TotalAmount));
                    decimal saved = order.SavedPayments != null ? order.SavedPayments.Sum(p => p.Amount) : 0m;
                    if (!edit || saved != cash)
                    {
                        payments = new List<PosPayment>();
                        if (cash > 0m)
                            payments.Add(new PosPayment { BankId = 0, Title = "نقد", Amount = cash });
                    }
                }
                // PrePay takes the split sum if there is one, otherwise the plain Received,
                // otherwise the full total. It is then rounded half to even and floored at zero.
                decimal received = payments != null ? payments.Sum(p => p.Amount)
                                 : (order.Received ?? invoice.TotalAmount);
                invoice.PrePay = (long) Math.Round(Math.Max(0m, received), 0);

                // InvoiceID is only known after this SaveChanges. The recycle row and the hooks
                // below both need it.
                ctx.TblInvoices.Add(invoice);
                ctx.SaveChanges();

                if (edit)
                {
                    // The old invoice and master rows are still tracked by this context, so
                    // setting RecycleEdit and calling the next SaveChanges updates them.
                    oldInvoice.Recycle = _settings.RecycleEdit;
                    if (oldMain != null)
                        oldMain.Recycle = _settings.RecycleEdit;

                    // Despite the field names, the before and after columns receive invoice ids,
                    // not master document ids.
                    ctx.TblRecycles.Add(new TblRecycle
                    {
                        ComputerName            = Environment.MachineName,
                        DocumetMainIDAfterEdit  = invoice.InvoiceID,
                        DocumetMainIDBeforeEdit = oldInvoice.InvoiceID,
                        RecycleDateTime         = now,
                        RecycleType             = _settings.RecycleEdit,
                        RefrenceID              = _settings.InvoiceType,
                        UserID                  = _settings.UserId
                    });
                    ctx.SaveChanges();
                }

                // On a shared connection, the payment and accounting hooks run before Complete. If
                // one of them throws, the whole save fails inside the same transaction.
                if (sharedConnection)
                    RunAccounting(invoice.InvoiceID, edit ? oldInvoice.InvoiceID : 0, payments);

                scope.Complete();
                // Closed outside the completed scope, as Core.Db closes its connection: Mono refuses the
                // completed scope's transaction to a context that reads it on close.
                using (new TransactionScope(TransactionScopeOption.Suppress)) ctx.Dispose();

                // The receipt is built from the values in memory, not read back from the database.
                // Its content therefore matches exactly what was written.
                receipt = NewReceipt();
                receipt.InvoiceId      = invoice.InvoiceID;
                receipt.DocumentNumber = newDocumentNumber;
                receipt.DateTime       = now;
                receipt.TableNumber    = invoice.TableNumber;

                foreach (CartLine line in order.Lines)
                {
                    receipt.Lines.Add(new ReceiptLine
                    {
                        Name     = line.Product.Name,
                        Quantity = line.Quantity,
                        UnitPrice= line.Product.Price,
                        Total    = line.LineTotal,
                        Discount = line.Discount
                    });
                }

                receipt.SubTotal       = grossTotal;
                // This subtracts the net amount from totalTax, which leaves the sum of the rounded
                // line taxes. For the example line that is 30240 minus 27000, which gives 3240.
                receipt.Tax            = totalTax - (grossTotal - totalProductDiscount);
                receipt.ProductDiscount= totalProductDiscount;
                receipt.InvoiceDiscount= finalInvoiceDiscount;
                receipt.Payable        = invoice.TotalAmount;
                receipt.Payments       = payments;

                // Both ids are copied out so RunAfterSave can use them after the context and scope
                // have been disposed.
                savedInvoiceId    = invoice.InvoiceID;
                replacedInvoiceId = edit ? oldInvoice.InvoiceID : 0;
            }

            // LastWarning is cleared on every successful save, so a warning left over from an
            // earlier save does not carry over.
            LastWarning = null;
            // On a separate connection, payments and accounting run only after the scope has been
            // completed and disposed. A failure there then only produces a warning.
            if (!sharedConnection)
                RunAfterSave(savedInvoiceId, replacedInvoiceId, payments);

            return receipt;
        }

        /// <summary>
        /// Hands the invoice's payments to the application's payment recording, when there
        /// is something to record or an earlier invoice is being replaced.
        /// </summary>
        private void RunPayments(long invoiceId, long replacedInvoiceId, List<PosPayment> payments)
        {
            // Without a SavePayments hook nothing is recorded. When replacing an invoice, the hook
            // is still called with null payments, so it can act on the replaced invoice's
            // documents.
            if (_settings.SavePayments == null) return;
            if (payments != null || replacedInvoiceId != 0)
                _settings.SavePayments(invoiceId, replacedInvoiceId, payments);
        }

        /// <summary>
        /// Runs the payment hook first, then exactly one of the edited or saved hooks. Exceptions
        /// reach the caller, which on the shared path is inside SaveOrder's transaction.
        /// </summary>
        private void RunAccounting(long invoiceId, long replacedInvoiceId, List<PosPayment> payments)
        {
            RunPayments(invoiceId, replacedInvoiceId, payments);
            if (replacedInvoiceId != 0)
            {
                if (_settings.AfterInvoiceEdited != null)
                    _settings.AfterInvoiceEdited(invoiceId, replacedInvoiceId);
            }
            else if (_settings.AfterInvoiceSaved != null)
            {
                _settings.AfterInvoiceSaved(invoiceId);
            }
        }

        /// <summary>
        /// Null after a save with no problems. After a failed step in RunAfterSave, it holds one or
        /// two messages separated by a newline.
        /// </summary>
        public string LastWarning { get; private set; }

        /// <summary>
        /// Everything after the invoice's own insert, isolated from the caller: a failure here
        /// must not surface as a save error when the invoice has already been committed.
        /// </summary>
        private void RunAfterSave(long invoiceId, long replacedInvoiceId, List<PosPayment> payments)
        {
            // Each step sits in its own try block and its own suppressed scope. A failing payment
            // hook therefore does not stop the accounting hook, and neither joins an ambient
            // transaction.
            LastWarning = null;
            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                    RunPayments(invoiceId, replacedInvoiceId, payments);
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                // Only the innermost exception's message is kept, because it usually names the
                // real database error.
                LastWarning = "سند دریافت وجه این فاکتور ثبت نشد: " + ex.Message + "\n";
            }
            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                {
                    if (replacedInvoiceId != 0)
                    {
                        if (_settings.AfterInvoiceEdited != null)
                            _settings.AfterInvoiceEdited(invoiceId, replacedInvoiceId);
                    }
                    else if (_settings.AfterInvoiceSaved != null)
                    {
                        _settings.AfterInvoiceSaved(invoiceId);
                    }
                }
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                // += appends to the payment message when there is one. Concatenating onto a null
                // LastWarning yields just this message.
                LastWarning += "سند حسابداری خودکار این فاکتور ثبت نشد: " + ex.Message;
            }
        }

        /// <summary>
        /// Refuses to edit an invoice this screen can't keep consistent: one of another
        /// branch (when each branch may only edit its own data), one with serials, or one
        /// whose payment documents are not a plain cash/card receipt.
        /// </summary>
        private void EnsureEditable(NorroraDbContext ctx, TblInvoice invoice)
        {
            // The checks run from cheapest to dearest. The last one calls LoadPayments only when
            // manual account documents exist.
            long id = invoice.InvoiceID;
            byte exist = _settings.RecycleExist;

            // StoreId 1 is exempt from the branch rule. Every other store may edit only invoices
            // with its own StoreID, and only when EachStoreOnlyEditOwnData is set.
            if (_settings.EachStoreOnlyEditOwnData && _settings.StoreId != 1 && invoice.StoreID != _settings.StoreId)
                throw new InvalidOperationException("این فاکتور مربوط به شعبه دیگری است و قابل اصلاح نیست.");
            if (ctx.TblSerialMains.Any(s => s.InvoiceID == id && s.Recycle == exist))
                throw new InvalidOperationException("برای این فاکتور سریال ثبت شده است. آن را با «نوع فاکتور: معمولی» اصلاح کنید.");
            // An invoice with no manual account documents at all passes. One with documents passes
            // only if LoadPayments can read them as a simple cash and card receipt.
            if (ctx.TblAccounts.Any(a => a.DraftID == id && a.Automatic == 0 && a.Recycle == exist)
                && LoadPayments(ctx, id) == null)
                throw new InvalidOperationException("برای این فاکتور سند دریافت/پرداخت (چک یا چند سند) ثبت شده است. آن را با «نوع فاکتور: معمولی» اصلاح کنید.");
        }

        /// <summary>The POS's default customer, to pre-fill the top bar.</summary>
        public PosCustomer GetDefaultCustomer()
        {
            // Returns null when no default customer is configured, or when that customer is
            // missing or has been recycled.
            long id = _settings.CustomerId;
            if (id == 0) return null;

            using (NorroraDbContext ctx = CreateContext())
            {
                // On customers, Recycle is a bool, unlike the byte flag on invoices, so current
                // rows are the ones where it is false.
                return ctx.TblCustomers
                          .AsNoTracking()
                          .Where(c => c.CustomerID == id && !c.Recycle)
                          .Select(c => new PosCustomer { Id = c.CustomerID, Code = c.CustomerCod, Name = c.CustomerName, Mobile = c.CustomerMob, Tel = c.CustomerTel })
                          .FirstOrDefault();
            }
        }

        /// <summary>
        /// Searches customers by name (every word must occur in the name), or by mobile,
        /// phone, or exact code when the text is a number. At most 40 results, by name.
        /// </summary>
        public List<PosCustomer> SearchCustomers(string text)
        {
            // Null or blank input returns an empty list without opening a context.
            text = (text ?? "").Trim();
            if (text.Length == 0) return new List<PosCustomer>();

            long code;
            // Numeric text is still matched as a substring of mobile and telephone. The code is
            // matched only on exact equality, and only when the text parses as a long.
            bool isCode = long.TryParse(text, out code);

            using (NorroraDbContext ctx = CreateContext())
            {
                var byName = ctx.TblCustomers.AsNoTracking().Where(c => !c.Recycle);
                // Each word adds one more Contains filter, so a customer must match all words.
                // Copying word into w gives each lambda its own captured value.
                foreach (string word in clsSearchWords.Split(text))
                {
                    string w = word;
                    byName = byName.Where(c => c.CustomerName.Contains(w));
                }

                var byPhoneOrCode = ctx.TblCustomers.AsNoTracking()
                                   .Where(c => !c.Recycle && (c.CustomerMob.Contains(text) || c.CustomerTel.Contains(text) || (isCode && c.CustomerCod == code)));
                // Union removes customers found by both queries. Ordering and Take(40) run in the
                // database on the merged set.
                return byName
                          .Select(c => new PosCustomer { Id = c.CustomerID, Code = c.CustomerCod, Name = c.CustomerName, Mobile = c.CustomerMob, Tel = c.CustomerTel })
                          .Union(byPhoneOrCode
                                    .Select(c => new PosCustomer { Id = c.CustomerID, Code = c.CustomerCod, Name = c.CustomerName, Mobile = c.CustomerMob, Tel = c.CustomerTel }))
                          .OrderBy(c => c.Name)
                          .Take(40)
                          .ToList();
            }
        }

        public List<PosInvoiceSummary> ListInvoices(DateTime day)
        {
            // The time part is dropped because InvoiceDate is compared by equality.
            day = day.Date;
            byte exist = _settings.RecycleExist;
            byte type  = _settings.InvoiceType;
            // Applies the same branch rule as EnsureEditable: a restricted store lists only its
            // own invoices, while store 1 sees all of them.
            bool eachStore = _settings.EachStoreOnlyEditOwnData && _settings.StoreId != 1;
            int  store = _settings.StoreId;

            using (NorroraDbContext ctx = CreateContext())
            {
                var head = ctx.TblInvoices.AsNoTracking()
                              .Where(i => i.Recycle == exist && i.InvoiceType == type && i.InvoiceDate == day);
                if (eachStore) head = head.Where(i => i.StoreID == store);

                // Newest invoices come first, by descending id.
                var rows = head.OrderByDescending(i => i.InvoiceID)
                               .Select(i => new { i.InvoiceID, i.DocumentNumber, i.InvoiceDate, i.InvoiceSystemDateTime, i.TableNumber, i.TotalAmount, i.PrePay })
                               .ToList();

                var ids = rows.Select(i => i.InvoiceID).ToList();
                // Quantities come from a second grouped query. With no invoices that query is
                // skipped, and invoices without detail rows get 0.
                Dictionary<long, decimal> quantities = ids.Count == 0 ? new Dictionary<long, decimal>() :
                    ctx.TblInvoiceDetails.AsNoTracking()
                       .Where(d => ids.Contains(d.InvoiceID))
                       .GroupBy(d => d.InvoiceID)
                       .Select(g => new { Id = g.Key, Qty = g.Sum(x => x.Quantity) })
                       .ToList().ToDictionary(x => x.Id, x => x.Qty);

                // ItemCount sums quantities rather than counting rows, so 2 pieces plus 1.5 kg
                // shows 3.5. The time shown falls back to InvoiceDate when no system time was
                // stored.
                return rows.Select(i => new PosInvoiceSummary
                {
                    InvoiceId      = i.InvoiceID,
                    DocumentNumber = i.DocumentNumber,
                    DateTime       = i.InvoiceSystemDateTime ?? i.InvoiceDate,
                    TableNumber    = i.TableNumber,
                    Total          = i.TotalAmount,
                    Received       = i.PrePay,
                    ItemCount      = quantities.ContainsKey(i.InvoiceID) ? quantities[i.InvoiceID] : 0m
                }).ToList();
            }
        }

        /// <summary>
        /// Rebuilds an order from a saved invoice, merging detail rows of the same product,
        /// price and per-unit discount into one cart line. In Edit mode the invoice must
        /// still be current and editable.
        /// </summary>
        public PosOrder LoadOrder(long invoiceId, PosMode mode)
        {
            using (NorroraDbContext ctx = CreateContext())
            {
                // View mode accepts recycled invoices too. Only Edit mode requires a current and
                // editable one.
                TblInvoice invoice = ctx.TblInvoices.AsNoTracking().FirstOrDefault(i => i.InvoiceID == invoiceId);
                if (invoice == null)
                    throw new InvalidOperationException("فاکتور پیدا نشد.");
                if (mode == PosMode.Edit)
                {
                    if (invoice.Recycle != _settings.RecycleExist)
                        throw new InvalidOperationException("این فاکتور قبلاً اصلاح یا حذف شده است.");
                    EnsureEditable(ctx, invoice);
                }

                // This is an inner join to products, so detail rows whose product no longer exists
                // are not loaded.
                var details = ctx.TblInvoiceDetails.AsNoTracking()
                                 .Join(ctx.TblProducts.AsNoTracking(),
                                       d => d.ProductID, p => p.ProductID,
                                       (d, p) => new { d, p })
                                 .Where(h => h.d.InvoiceID == invoiceId)
                                 .OrderBy(h => h.d.InvoiceDetailsID)
                                 .Select(h => new { h.d.ProductID, h.p.ProductName, h.d.FactoryID, h.d.Quantity, h.d.UnitPrice, h.d.TaxPercent, h.d.TaxCityPercent, h.d.DiscountAmount, h.p.Image1, h.p.Image2 })
                                 .ToList();

                // Tax rates are taken from the first detail row, so the saved rates apply again on
                // save. Received is preloaded with PrePay.
                var order = new PosOrder
                {
                    Mode             = mode,
                    InvoiceId        = invoice.InvoiceID,
                    DocumentNumber   = invoice.DocumentNumber,
                    TableNumber      = invoice.TableNumber,
                    Takeaway         = (invoice.TableNumber == null),
                    TaxPercent       = details.Count > 0 ? details[0].TaxPercent     : 0m,
                    TaxCityPercent   = details.Count > 0 ? details[0].TaxCityPercent : 0m,
                    CustomerId       = invoice.CustomerID,
                    CustomerName     = invoice.CustomerName,
                    Mobile           = invoice.Mob,
                    Received         = invoice.PrePay
                };

                foreach (var d in details)
                {
                    PosProduct product = new PosProduct
                    {
                        Id        = d.ProductID,
                        Name      = d.ProductName,
                        Price     = d.UnitPrice,
                        FactoryId = d.FactoryID,
                        ImagePath = FirstNotEmpty(d.Image1, d.Image2)
                    };

                    // For example, rows for product 5 at 20000 with discount 2000 on 2 units and
                    // 1000 on 1 unit both give 1000 per unit, so they merge into one line of 3.
                    decimal perUnit = d.Quantity != 0 ? d.DiscountAmount / d.Quantity : 0m;
                    CartLine line = order.Lines.FirstOrDefault(l => l.Product.Id == product.Id
                                                                  && l.Product.Price == product.Price
                                                                  && l.DiscountPerUnit == perUnit);
                    if (line == null)
                    {
                        order.Lines.Add(new CartLine
                        {
                            Product         = product,
                            Quantity        = d.Quantity,
                            DiscountPerUnit = perUnit
                        });
                    }
                    else
                    {
                        line.Quantity += d.Quantity;
                    }
                }

                decimal subTotal = order.SubTotal;
                // DiscountType 1 is treated as a percentage of the rebuilt subtotal, rounded. Any
                // other type reads DiscountAmount as stored.
                order.Discount = (invoice.DiscountType == 1)
                                 ? Math.Round(subTotal * invoice.DiscountPercent / 100m, 0)
                                 : invoice.DiscountAmount;

                // SavedPayments is null when the receipt is not a simple cash and card one.
                // SaveOrder compares against its sum when only Received is given.
                order.SavedPayments = LoadPayments(ctx, invoiceId);

                return order;
            }
        }


        private NorroraDbContext CreateSaveContext(out bool sharedConnection)
        {
            SqlConnection transactional = DbTransactionScope.CurrentConnection;
            // The context reuses the application's open transactional connection only when one
            // exists and the connection strings are identical under ordinal comparison. Otherwise
            // it gets its own connection.
            sharedConnection = (transactional != null
                                && string.Equals(_settings.ConnectionString, clsPublic.strConnectionString, StringComparison.Ordinal));
            NorroraDbContext ctx = sharedConnection
                ? new NorroraDbContext(transactional)
                : new NorroraDbContext(_settings.ConnectionString);

            ctx.Configuration.LazyLoadingEnabled   = false;
            ctx.Configuration.ProxyCreationEnabled = false;

            // Opening its own connection explicitly makes Entity Framework leave it open across
            // the several SaveChanges calls, instead of reopening it for each one inside the
            // scope.
            if (!sharedConnection)
                ((IObjectContextAdapter) ctx).ObjectContext.Connection.Open();
            return ctx;
        }

        private long NextDocumentNumber(NorroraDbContext ctx)
        {
            // Only invoices with the same InvoiceType and the RecycleExist flag count toward the
            // maximum. An edited invoice keeps its number on the replacement, so that number stays
            // counted.
            SqlParameter type = new SqlParameter("@type", (int) _settings.InvoiceType);
            SqlParameter exist = new SqlParameter("@exist", (int) _settings.RecycleExist);

            if (!_settings.EachStoreUseOwnFactor)
            {
                // With no invoices yet, MAX is null and the first number is 1. The locking hints
                // keep the range locked until SaveOrder's transaction ends.
                return ctx.Database.SqlQuery<long?>(
                              "SELECT MAX(DocumentNumber) FROM dbo.TblInvoice WITH (UPDLOCK, HOLDLOCK) WHERE Recycle = @exist AND InvoiceType = @type",
                              type, exist)
                          .Single().GetValueOrDefault() + 1L;
            }

            // Each branch keeps its own range: max + 1, but never below the branch's own range start.
            SqlParameter store = new SqlParameter("@store", _settings.StoreId);
            long? maxInStore = ctx.Database.SqlQuery<long?>(
                                      "SELECT MAX(DocumentNumber) FROM dbo.TblInvoice WITH (UPDLOCK, HOLDLOCK) WHERE Recycle = @exist AND InvoiceType = @type AND StoreID = @store",
                                      type, exist, store)
                                  .Single();

            // FactorFrom is the start of the branch's range. A missing store row yields 0 through
            // FirstOrDefault.
            long rangeFloor = ctx.TblStores
                                 .Where(s => s.StoreID == _settings.StoreId)
                                 .Select(s => s.FactorFrom)
                                 .FirstOrDefault();

            // For example, with FactorFrom 5000: no invoices or a maximum of 100 both become 4999,
            // giving 5000. A maximum of 5123 gives 5124.
            if (!maxInStore.HasValue || maxInStore.Value < rangeFloor - 1)
                maxInStore = rangeFloor - 1;

            return maxInStore.Value + 1L;
        }


        /// <summary>
        /// Only the shop header and currency are filled in here. Callers add the invoice, its lines
        /// and the totals.
        /// </summary>
        public ReceiptData NewReceipt()
        {
            return new ReceiptData
            {
                ShopName      = _settings.ShopName,
                ShopSubTitle  = _settings.ShopSubTitle,
                ShopAddress   = _settings.ShopAddress,
                ShopTel       = _settings.ShopTel,
                FooterMessage = _settings.FooterMessage,
                CurrencyUnit  = _settings.CurrencyUnit
            };
        }

        public ReceiptData LoadReceipt(long invoiceId)
        {
            using (NorroraDbContext ctx = CreateContext())
            {
                // A missing invoice returns null here, whereas LoadOrder throws for the same case.
                TblInvoice invoice = ctx.TblInvoices.AsNoTracking().FirstOrDefault(i => i.InvoiceID == invoiceId);
                if (invoice == null)
                    return null;

                var lines = ctx.TblInvoiceDetails.AsNoTracking()
                               .Join(ctx.TblProducts.AsNoTracking(),
                                     d => d.ProductID, p => p.ProductID,
                                     (d, p) => new { d, p })
                               .Where(h => h.d.InvoiceID == invoiceId)
                               .OrderBy(h => h.d.InvoiceDetailsID)
                               .Select(h => new
                               {
                                   h.p.ProductName,
                                   h.d.Quantity,
                                   h.d.UnitPrice,
                                   h.d.TotalAmount,
                                   h.d.DiscountAmount,
                                   h.d.TotalAmountTaxDiscount
                               })
                               .ToList();

                ReceiptData receipt = NewReceipt();
                receipt.InvoiceId      = invoice.InvoiceID;
                receipt.DocumentNumber = invoice.DocumentNumber;
                receipt.DateTime       = invoice.InvoiceSystemDateTime ?? invoice.InvoiceDate;
                receipt.TableNumber    = invoice.TableNumber;

                foreach (var l in lines)
                {
                    receipt.Lines.Add(new ReceiptLine
                    {
                        Name     = l.ProductName,
                        Quantity = l.Quantity,
                        UnitPrice= l.UnitPrice,
                        Total    = l.TotalAmount,
                        Discount = l.DiscountAmount
                    });
                }

                // The totals are derived from the stored rows in the same way SaveOrder derives
                // them. Tax is the sum of TotalAmountTaxDiscount minus the net, and Payable is the
                // stored TotalAmount.
                receipt.SubTotal       = lines.Sum(l => l.TotalAmount);
                decimal productDiscount = lines.Sum(l => l.DiscountAmount);
                receipt.Tax            = lines.Sum(l => l.TotalAmountTaxDiscount) - (receipt.SubTotal - productDiscount);
                receipt.ProductDiscount= productDiscount;
                receipt.InvoiceDiscount= (invoice.DiscountType == 1)
                                         ? Math.Round(receipt.SubTotal * invoice.DiscountPercent / 100m, 0)
                                         : invoice.DiscountAmount;
                receipt.Payable        = invoice.TotalAmount;
                // Payments is null when the invoice has no simple cash and card receipt.
                receipt.Payments       = LoadPayments(ctx, invoiceId);
                return receipt;
            }
        }

        /// <summary>
        /// The product picture path: Image2 when that file exists, otherwise Image1, otherwise
        /// Image2 as stored.
        /// </summary>
        private static string FirstNotEmpty(string image1, string image2)
        {
            // Blank values become null and the rest are trimmed.
            string p2 = string.IsNullOrWhiteSpace(image2) ? null : image2.Trim();
            string p1 = string.IsNullOrWhiteSpace(image1) ? null : image1.Trim();
            // File.Exists resolves a relative path against the process's current directory, not
            // against ProductImageFolder as LoadThumbnail does. Any exception from the check is
            // ignored.
            try { if (p2 != null && File.Exists(p2)) return p2; } catch (Exception) { }
            return p1 ?? p2;
        }

        public Image LoadThumbnail(string path, int size)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            try
            {
                string fullPath = path;
                // A relative path is tried under ProductImageFolder after removing a leading ~ or
                // slashes. Failing that, only its file name is tried under Images/productImage.
                if (!Path.IsPathRooted(fullPath))
                {
                    string rel = path.TrimStart('~', '/', '\\').Replace('/', Path.DirectorySeparatorChar);
                    fullPath = Path.Combine(_settings.ProductImageFolder ?? "", rel);
                    if (!File.Exists(fullPath))
                        fullPath = Path.Combine(_settings.ProductImageFolder ?? "", "Images", "productImage", Path.GetFileName(rel));
                }
                if (!File.Exists(fullPath))
                    return null;

                // The bytes are read into memory first, so the file itself is closed before
                // decoding. The source image and stream are disposed, and the caller owns the
                // returned Bitmap.
                byte[] bytes = File.ReadAllBytes(fullPath);
                using (MemoryStream ms = new MemoryStream(bytes))
                using (Image original = Image.FromStream(ms))
                {
                    // Images are only ever shrunk. For example, 800x600 with size 120 gives a
                    // scale of 0.15 and a 120x90 thumbnail, while a 100x80 image keeps its size. A
                    // size of 0 gives 1x1.
                    float scale = Math.Min(1f, (float) size / Math.Max(original.Width, original.Height));
                    int w = Math.Max(1, (int) (original.Width * scale));
                    int h = Math.Max(1, (int) (original.Height * scale));

                    Bitmap thumb = new Bitmap(w, h);
                    using (Graphics g = Graphics.FromImage(thumb))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(original, 0, 0, w, h);
                    }
                    return thumb;
                }
            }
            catch (Exception)
            {
                // Any read or decode failure shows up as a missing thumbnail instead of an
                // exception.
                return null;
            }
        }
    }
}
