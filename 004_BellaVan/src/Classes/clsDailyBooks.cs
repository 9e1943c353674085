/*
 * Builds the daily operations books and per-operation totals from accounting documents. LoadPeriod
 * loads every detail row of the non-recycled documents dated in a range and groups the rows into
 * documents by AccountID. It classifies each document as an operation, looking up invoice types
 * for automatic documents whose DraftID points to an invoice, and then resolves party and account
 * names. Build runs the builder for the chosen book number inside one Db.Read call and fills the
 * result in place. Totals and TotalsByDay walk the same loaded period and add each document's
 * amount and count to its operation bucket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// Daily operations books, built from TblAccount / TblAccountDetail.
    /// Automatic documents are linked to their invoice through DraftID = InvoiceID.
    /// </summary>
    internal partial class clsDailyBooks
    {
        /// <summary>
        /// Book number that Build sends to BuildJournal.
        /// </summary>
        public const int JournalNo = 1;

        public const int AccountingBooksNo = 19;
        
        // Discount accounts
        private const long SalesDiscount = 101L;     // تخفيف فروش
        /// <summary>
        /// Account IDs used as discount filters by Build: book 10 uses the receipt discount, book
        /// 11 the payment discount, and book 12 all four.
        /// </summary>
        private const long PurchaseDiscount = 100L;  // تخفيف خريد
        private const long ReceiptDiscount = 104L;   // تخفيف دريافت از اشخاص
        private const long PaymentDiscount = 103L;   // تخفيف پرداخت به اشخاص

        // Sales/purchase tax accounts
        private const long SalesTax = 26L;       // ماليات بر ارزش افزوده فروش
        private const long PurchaseTax = 25L;    // ماليات بر ارزش افزوده خريد

        // Invoice types (TblInvoice.InvoiceType)
        private const byte KharidType = 1;
        /// <summary>
        /// Only codes 1 to 4 are checked by OpOf. Automatic documents from invoices of any other
        /// type, such as 7, 10 or 15, are classed as Manual.
        /// </summary>
        private const byte ForoshType = 2;
        private const byte BargashtKharidType = 3;
        private const byte BargashtForoshType = 4;
        private const byte KharideAmaniType = 7;
        private const byte ForosheAmaniType = 10;
        private const byte KhorojType = 15;

        private const int ColTitle = 2;
        private const int ColQuantity = 5;
        private const int ColUnitPrice = 6;
        private const int ColAmount = 7;
        private const int ColDebit = 8;
        private const int ColCredit = 9;

        /// <summary>
        /// The last argument is stored as HasTable. Build checks it before opening the database,
        /// and when it is false the book returns only its header fields.
        /// </summary>
        private static DailyBookDef Def(int no, string title, string hint, bool empty)
        {
            return new DailyBookDef { No = no, Title = title, Hint = hint, HasTable = empty };
        }

        public static DailyBookDef Find(int no)
        {
            // Returns null when no definition in Books has this number. Build then returns a
            // result with Book set to null and no rows.
            return Books.FirstOrDefault(b => b.No == no);
        }

        public static string OpTitle(DailyOp op)
        {
            // Any operation without a case here, including Manual, gets the generic
            // accounting-document title from the default branch.
            switch (op)
            {
                case DailyOp.Sale: return "فاکتور فروش";
                case DailyOp.Purchase: return "فاکتور خرید";
                case DailyOp.SaleReturn: return "برگشت از فروش";
                case DailyOp.PurchaseReturn: return "برگشت از خرید";
                case DailyOp.Receipt: return "دریافت";
                case DailyOp.Payment: return "پرداخت";
                case DailyOp.Expense: return "ثبت هزینه";
                case DailyOp.CheckDeposit: return "گذاشتن چک به حساب";
                case DailyOp.CheckBounce: return "برگشت چک";
                case DailyOp.CheckCollect: return "وصول چک";
                case DailyOp.CheckPass: return "پاس شدن چک";
                case DailyOp.ConsignmentBuy: return "خرید امانی";
                case DailyOp.ConsignmentSell: return "فروش امانی";
                case DailyOp.ConsignmentReturnSell: return "برگشت فروش امانی";
                case DailyOp.ConsignmentReturnBuy: return "برگشت خرید امانی";
                case DailyOp.Transfer: return "جابه\u200cجایی کالا بین انبارها";
                default: return "سند حسابداری";
            }
        }

        private static bool IsInvoiceOp(DailyOp op)
        {
            // True only for the four plain invoice operations. The consignment operations are not
            // counted.
            return op == DailyOp.Sale || op == DailyOp.Purchase
                || op == DailyOp.SaleReturn || op == DailyOp.PurchaseReturn;
        }

        // Title of a cheque event by its TblAccountDetailCheck.Mode reference.
        private static string CheckEventTitle(int reference)
        {
            // Codes 1 to 16 each have their own label, and any other code gets the generic
            // cheque-turnover label.
            switch (reference)
            {
                case 1: return "دریافت چک از مشتری";
                case 2: return "واگذاری چک به دیگران";
                case 3: return "گذاشتن چک به حساب";
                case 4: return "وصول چک";
                case 5: return "برگشت چک";
                case 6: return "برگشت چک از دریافت\u200cکننده";
                case 7: return "عودت چک برگشتی به مشتری";
                case 8: return "پرداخت چک خودمان";
                case 9: return "پاس شدن چک خودمان";
                case 10: return "برگشت چک خودمان";
                case 11: return "دریافت چک امانی";
                case 12: return "پرداخت چک امانی";
                case 13: return "عودت چک امانی";
                case 14: return "پس گرفتن چک امانی";
                case 15: return "برگشت چک از بانک";
                case 16: return "عودت چک برگشتی به شخص دیگر";
                default: return "گردش چک";
            }
        }

        /// <summary>
        /// From and To are cut to their date part before they are stored. The search text is split
        /// into words once, outside the database read. Book numbers without a case in the switch,
        /// 19 among them, still open a read but add no rows.
        /// </summary>
        public DailyBookResult Build(int no, DateTime from, DateTime to, string search)
        {
            DailyBookDef def = Find(no);
            DailyBookResult result = new DailyBookResult
            {
                Book = def,
                From = from.Date,
                To = to.Date
            };
            // Returning here skips the database entirely for unknown books and for books without a
            // table.
            if (def == null || !def.HasTable)
            {
                return result;
            }

            string[] words = Words(search);

            Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                switch (no)
                {
                    case JournalNo: BuildJournal(db, result, words); break;
                    case 2: BuildInvoices(db, result, words, new[] { DailyOp.Sale }, "مشتری", false); break;
                    case 3: BuildInvoices(db, result, words, new[] { DailyOp.Purchase }, "فروشنده", false); break;
                    // Book 4 holds both kinds of return in one list. The party column is labelled
                    // generically because it can hold a customer or a supplier.
                    case 4: BuildInvoices(db, result, words, new[] { DailyOp.SaleReturn, DailyOp.PurchaseReturn }, "طرف حساب", true); break;
                    case 5: BuildMoney(db, result, words, true); break;
                    case 6: BuildMoney(db, result, words, false); break;
                    case 7: BuildCash(db, result, words, 1); break;
                    case 8: BuildCash(db, result, words, 2); break;
                    case 9: BuildCash(db, result, words, 0); break;
                    case 10: BuildDiscounts(db, result, words, new[] { ReceiptDiscount }); break;
                    case 11: BuildDiscounts(db, result, words, new[] { PaymentDiscount }); break;
                    case 12: BuildDiscounts(db, result, words, new[] { SalesDiscount, PurchaseDiscount, ReceiptDiscount, PaymentDiscount }); break;
                    case 13: BuildNet(db, result); break;
                    case 14: BuildStockControl(db, result, words); break;
                    case 15: BuildTradeControl(db, result, words); break;
                    case 16: BuildChecks(db, result, words, null); break;
                    case 17: BuildChecks(db, result, words, BouncedReferences); break;
                    case 18: BuildChecks(db, result, words, CollectedReferences); break;
                    case 20: BuildDetailed(db, result, words); break;
                    case 21: BuildOneSided(db, result, words); break;
                }
                // The delegate's return value is not used. All output is written into the result
                // object.
                return 0;
            });
            return result;
        }

        /// <summary>
        /// Turnover and document count per operation type in the period.
        /// </summary>
        public static Dictionary<DailyOp, OpTotal> Totals(DateTime from, DateTime to)
        {
            var totals = new Dictionary<DailyOp, OpTotal>();
            // Every operation is seeded with a zero total, so callers can index any operation
            // without checking that the key exists.
            foreach (DailyOp op in Enum.GetValues(typeof(DailyOp)))
            {
                totals[op] = new OpTotal();
            }

            Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                Period period = LoadPeriod(db, from, to);
                foreach (Doc doc in period.Docs)
                {
                    // Each document counts once, under the operation OpOf gave it.
                    totals[doc.Op].Amount += AmountOf(doc);
                    totals[doc.Op].Count++;
                }
                return 0;
            });

            return totals;
        }

        /// <summary>
        /// Per-day breakdown of Totals() above. Only days with at least one
        /// document appear.
        /// </summary>
        internal static Dictionary<DateTime, Dictionary<DailyOp, OpTotal>> TotalsByDay(DateTime from, DateTime to)
        {
            var days = new Dictionary<DateTime, Dictionary<DailyOp, OpTotal>>();

            Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                Period period = LoadPeriod(db, from, to);
                foreach (Doc doc in period.Docs)
                {
                    Dictionary<DailyOp, OpTotal> byOp;
                    // Days are keyed by date only. The first document of a day creates that day's
                    // map with a zero entry for every operation, so days with no documents never
                    // appear.
                    if (!days.TryGetValue(doc.Date.Date, out byOp))
                    {
                        byOp = new Dictionary<DailyOp, OpTotal>();
                        foreach (DailyOp op in Enum.GetValues(typeof(DailyOp)))
                        {
                            byOp[op] = new OpTotal();
                        }
                        days[doc.Date.Date] = byOp;
                    }
                    byOp[doc.Op].Amount += AmountOf(doc);
                    byOp[doc.Op].Count++;
                }
                return 0;
            });

            return days;
        }

        private static Period LoadPeriod(BellaVanRepositorydbmlDataContext db, DateTime from, DateTime to)
        {
            // This gives a half-open range that covers the whole last day whatever its time. For
            // example, from = day 3 at 15:00 and to = day 5 at 09:00 give start = day 3 at 00:00
            // and end = day 6 at 00:00.
            DateTime start = from.Date;
            DateTime end = to.Date.AddDays(1);
            // Only documents whose Recycle flag equals 1 are loaded.
            byte exist = 1;
            // The query joins each detail row to its header and returns one Posting per detail
            // row, with the header fields repeated on each. ToList runs the query once.
            var docs = (from tad in db.TblAccountDetails
                        join ta in db.TblAccounts on tad.AccountID equals ta.AccountID
                        where ta.Recycle == exist
                           && ta.AccountDate >= start
                           && ta.AccountDate < end
                        select new Posting
                        {
                            AccountID = ta.AccountID,
                            DetailID = tad.AccountDetailsID,
                            RowIndex = tad.RowIndex,
                            DocumentNumber = ta.DocumentNumber,
                            Date = ta.AccountDate,
                            DocumentDescription = ta.Description,
                            DocumentType = ta.AccountType,
                            Automatic = ta.Automatic,
                            DraftID = ta.DraftID,
                            BillNumber = ta.BillNumber,
                            PartyID = ta.CustomerID,
                            DebitID = tad.DebitID,
                            CreditID = tad.CreditorID,
                            PayType = tad.PayReceiptID,
                            Debit = tad.Debit,
                            Credit = tad.Creditor,
                            RowDescription = tad.RowDescription
                        }).ToList();

            var period = new Period();
            Dictionary<long, Doc> byAccount = new Dictionary<long, Doc>();
            // Sorting by RowIndex, then DetailID, keeps each document's Lines in row order. The
            // first posting seen for an AccountID creates the Doc with the header fields, and
            // every posting adds to its Debit and Credit sums.
            foreach (Posting p in docs.OrderBy(p => p.RowIndex).ThenBy(p => p.DetailID))
            {
                Doc doc;
                if (!byAccount.TryGetValue(p.AccountID, out doc))
                {
                    doc = new Doc
                    {
                        AccountID = p.AccountID,
                        Number = p.DocumentNumber,
                        Date = p.Date.Date,
                        Description = (p.DocumentDescription ?? "").Trim(),
                        Type = p.DocumentType,
                        Automatic = p.Automatic == 1,
                        DraftID = p.DraftID,
                        BillNumber = p.BillNumber,
                        PartyID = p.PartyID
                    };
                    byAccount[p.AccountID] = doc;
                }
                doc.Lines.Add(p);
                doc.Debit += p.Debit;
                doc.Credit += p.Credit;
            }

            // Invoice lookups are needed only for automatic type-12 documents whose DraftID is
            // positive. Distinct makes documents that share an invoice cost one lookup.
            var invoiceIDs = (from doc in byAccount.Values
                              where doc.Type == 12
                                 && doc.Automatic
                                 && doc.DraftID.HasValue
                                 && doc.DraftID.Value > 0
                              select doc.DraftID.Value).Distinct().ToList();

            var invoiceTypes = new Dictionary<long, byte>();
            // Splitting the IDs into groups of 1000 keeps the list that Contains turns into a
            // query parameter list bounded. An empty ID list runs no query at all.
            foreach (List<long> chunk in Chunks(invoiceIDs, 1000))
            {
                foreach (var row in from x in db.TblInvoices
                                    where chunk.Contains(x.InvoiceID)
                                    select new { x.InvoiceID, x.InvoiceType })
                {
                    invoiceTypes[row.InvoiceID] = row.InvoiceType;
                }
            }

            // OpOf runs only after invoiceTypes is complete, because it reads that map.
            foreach (Doc doc in byAccount.Values)
            {
                doc.Op = OpOf(doc, invoiceTypes);
                period.Docs.Add(doc);
            }
            // Documents are ordered by date, then number, then AccountID, so documents with the
            // same number on the same day still come out in a stable order.
            period.Docs = period.Docs
                .OrderBy(d => d.Date).ThenBy(d => d.Number).ThenBy(d => d.AccountID)
                .ToList();

            // Resolve the names of every party and debit/credit account on the loaded documents.
            var wanted = new HashSet<long>();
            foreach (Doc doc in period.Docs)
            {
                // Zero and negative IDs are not collected, so documents without a party or rows
                // without an account add nothing to the name lookup.
                if (doc.PartyID > 0) wanted.Add(doc.PartyID);
                foreach (Posting p in doc.Lines)
                {
                    if (p.DebitID > 0) wanted.Add(p.DebitID);
                    if (p.CreditID > 0) wanted.Add(p.CreditID);
                }
            }
            LoadNames(db, period, wanted);

            return period;
        }

        private static void LoadNames(BellaVanRepositorydbmlDataContext db, Period period, IEnumerable<long> wanted)
        {
            // IDs already in period.Names and non-positive IDs are dropped first, so a later call
            // only queries new IDs. Names are read from TblCustomers, and an ID with no matching
            // row stays missing from Names.
            var unresolved = wanted.Where(id => id > 0 && !period.Names.ContainsKey(id)).Distinct().ToList();
            foreach (List<long> chunk in Chunks(unresolved, 1000))
            {
                foreach (var row in from x in db.TblCustomers where chunk.Contains(x.CustomerID) select new { x.CustomerID, x.CustomerName })
                {
                    period.Names[row.CustomerID] = row.CustomerName;
                }
            }
        }

        /// <summary>
        /// Yields consecutive slices of the list. For 2500 IDs and a size of 1000 it returns ranges
        /// starting at 0, 1000 and 2000, with 1000, 1000 and 500 items. An empty list yields
        /// nothing.
        /// </summary>
        private static IEnumerable<List<long>> Chunks(List<long> list, int size)
        {
            for (int i = 0; i < list.Count; i += size)
            {
                yield return list.GetRange(i, Math.Min(size, list.Count - i));
            }
        }

        /// <summary>
        /// The document types with their own case map straight to one operation. For the
        /// accounting-document type, the operation comes from the linked invoice's type, and only
        /// when the document is automatic and its DraftID was found in invoiceTypes. Documents with
        /// no DraftID, no matching invoice, or an invoice type outside 1 to 4 become Manual. OpOf
        /// never returns the consignment or transfer operations.
        /// </summary>
        private static DailyOp OpOf(Doc d, Dictionary<long, byte> invoiceTypes)
        {
            switch ((EnumarationAccount.AccountNoeSanad)d.Type)
            {
                case EnumarationAccount.AccountNoeSanad.Daryaft: return DailyOp.Receipt;
                case EnumarationAccount.AccountNoeSanad.Pardakht: return DailyOp.Payment;
                case EnumarationAccount.AccountNoeSanad.HazineKala: return DailyOp.Expense;
                case EnumarationAccount.AccountNoeSanad.GozashtaneCheckBeHesab: return DailyOp.CheckDeposit;
                case EnumarationAccount.AccountNoeSanad.BargashteCheck: return DailyOp.CheckBounce;
                case EnumarationAccount.AccountNoeSanad.VosoleCheck: return DailyOp.CheckCollect;
                case EnumarationAccount.AccountNoeSanad.PaseCheck: return DailyOp.CheckPass;
                case EnumarationAccount.AccountNoeSanad.SanadeHesabdari:
                    byte invoiceType;
                    // TryGetValue fails for DraftIDs that were never looked up, such as zero, so
                    // those documents also fall through to Manual.
                    if (d.Automatic && d.DraftID.HasValue && invoiceTypes.TryGetValue(d.DraftID.Value, out invoiceType))
                    {
                        if (invoiceType == ForoshType) return DailyOp.Sale;
                        if (invoiceType == KharidType) return DailyOp.Purchase;
                        if (invoiceType == BargashtForoshType) return DailyOp.SaleReturn;
                        if (invoiceType == BargashtKharidType) return DailyOp.PurchaseReturn;
                    }
                    return DailyOp.Manual;
                default: return DailyOp.Manual;
            }
        }
    }
}
