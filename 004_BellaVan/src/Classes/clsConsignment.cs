/*
 * Tracks consignment stock: consignment purchases (7) and consignment sales (10) are reference
 * invoices, and ordinary purchases or sales (1, 2) and consignment returns (17, 18) settle them by
 * pointing ChangeFromInvoiceID at them. EnsureSchema runs SchemaSql once per connection string,
 * adding the 17/18 reference rows and patching report procedures before any of these types is
 * reported. Lines is the core query: it totals each reference invoice per product and sums linked
 * settlements into Converted and Returned. ValidateSettlement, ValidateSourceEdit and
 * SettlementsOf build user-facing messages on top of Lines, and PhysicalSign, Conversions and
 * PhysicalOpening keep converted invoices from moving physical stock a second time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data;
using System.Data.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObvaVo.Windows;
using static ObvaVo.Windows.Enumaration;
using Telerik.WinControls.UI;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// قواعد فاکتور امانی (کنسیگنمنت) — خرید امانی، فروش امانی و برگشت‌های آن‌ها
    /// </summary>
    /// <remarks>
    /// فاکتور امانی (خرید 7، فروش 10) مرجع است. فاکتور قطعی خرید/فروش یا برگشت امانی (17/18)
    /// با TblInvoice.ChangeFromInvoiceID به آن وصل می‌شود و مانده آن را تسویه می‌کند.
    /// مرجع خرید امانی فقط با خرید یا برگشت خرید امانی، و مرجع فروش امانی فقط با فروش یا برگشت فروش امانی تسویه می‌شود.
    /// نوع‌های 17/18 با افزودن ردیف به TblRefrence و اصلاح چند روال ذخیره‌شده، بدون تغییر جدول اضافه می‌شوند.
    /// </remarks>
    public static class clsConsignment
    {
        /// <summary>
        /// Public return codes, shared with callers that create return invoices; the four private
        /// codes below are the raw InvoiceType values these rules compare against.
        /// </summary>
        public const byte BargashtForosheAmani = 17;
        public const byte BargashtKharideAmani = 18;
        private const byte Kharid = 1;
        private const byte Forosh = 2;
        private const byte KharideAmani = 7;
        private const byte ForosheAmani = 10;
        /// <summary>
        /// The same codes as the enum type, for callers that pass Invoice_And_PayReceipt_Type;
        /// ReturnTypeOf returns these two fields.
        /// </summary>
        public static readonly ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type BargashtForosheAmaniType = (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)17;
        public static readonly ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type BargashtKharideAmaniType = (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)18;
        /// <summary>
        /// Connection strings for which SchemaSql has already completed in this process; read and
        /// written only while ensureLock is held.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<string> ensured = new System.Collections.Generic.HashSet<string>();
        private static readonly object ensureLock = new object();
        /// <summary>
        /// Idempotent schema script: adds rows 17 and 18 to TblRefrence when missing, turning
        /// IDENTITY_INSERT on only if RefrenceID is an identity column. It then rewrites procedure
        /// text: the two customer procedures lose the InvoiceType 7 and 10 terms from an OR chain,
        /// and sp_Report_Product gets 17/18 labels after the type 10 case. sp_TotalProduct gets
        /// signed TotalTrust sums (+ for 7, 17, 2, − otherwise), a filter widened to consignment
        /// types and conversions, and TotalTrust1 added to ProductTotalCount. Each rewrite runs
        /// only when the old text is found, and the first CREATE becomes ALTER; if the text
        /// differs, the procedure is left untouched without error.
        /// </summary>
        private const string SchemaSql = @"
IF OBJECT_ID(N'dbo.TblRefrence', N'U') IS NOT NULL
BEGIN
	DECLARE @identity INT = COLUMNPROPERTY(OBJECT_ID(N'dbo.TblRefrence'), N'RefrenceID', 'IsIdentity');
	IF NOT EXISTS (SELECT 1 FROM dbo.TblRefrence WHERE RefrenceID = 17)
	BEGIN
		IF @identity = 1 SET IDENTITY_INSERT dbo.TblRefrence ON;
		INSERT INTO dbo.TblRefrence (RefrenceID, RefrenceName, RefrenceDescription) VALUES (17, N'برگشت فروش امانی', N'17');
		IF @identity = 1 SET IDENTITY_INSERT dbo.TblRefrence OFF;
	END
	IF NOT EXISTS (SELECT 1 FROM dbo.TblRefrence WHERE RefrenceID = 18)
	BEGIN
		IF @identity = 1 SET IDENTITY_INSERT dbo.TblRefrence ON;
		INSERT INTO dbo.TblRefrence (RefrenceID, RefrenceName, RefrenceDescription) VALUES (18, N'برگشت خرید امانی', N'18');
		IF @identity = 1 SET IDENTITY_INSERT dbo.TblRefrence OFF;
	END
END

DECLARE @name SYSNAME, @def NVARCHAR(MAX), @changed BIT;
DECLARE procs CURSOR LOCAL FAST_FORWARD FOR
	SELECT N'CustomerTotalAmount' UNION ALL SELECT N'sp_Report_Customer_Complete' UNION ALL SELECT N'sp_Report_Product';
OPEN procs;
FETCH NEXT FROM procs INTO @name;
WHILE @@FETCH_STATUS = 0
BEGIN
	SET @def = OBJECT_DEFINITION(OBJECT_ID(N'dbo.' + @name));
	SET @changed = 0;
	IF @def IS NOT NULL
	BEGIN
		IF @name <> N'sp_Report_Product' AND (CHARINDEX(N' or ti.InvoiceType = 7)', @def) > 0 OR CHARINDEX(N' or ti.InvoiceType = 10 or ', @def) > 0)
		BEGIN
			SET @def = REPLACE(REPLACE(@def, N' or ti.InvoiceType = 7)', N')'), N' or ti.InvoiceType = 10 or ', N' or ');
			SET @changed = 1;
		END
		IF @name = N'sp_Report_Product' AND CHARINDEX(N'when InvoiceType = 17', @def) = 0
			AND CHARINDEX(N'when InvoiceType = 10 then N''فروش امانی به '' + tblIdentity.IdentityName + '' '' + tc.CustomerName', @def) > 0
		BEGIN
			SET @def = REPLACE(@def, N'when InvoiceType = 10 then N''فروش امانی به '' + tblIdentity.IdentityName + '' '' + tc.CustomerName',
				N'when InvoiceType = 10 then N''فروش امانی به '' + tblIdentity.IdentityName + '' '' + tc.CustomerName' + NCHAR(13) + NCHAR(10)
				+ N'when InvoiceType = 17 then N''برگشت امانی از '' + tblIdentity.IdentityName + '' '' + tc.CustomerName' + NCHAR(13) + NCHAR(10)
				+ N'when InvoiceType = 18 then N''برگشت امانی به '' + tblIdentity.IdentityName + '' '' + tc.CustomerName');
			SET @changed = 1;
		END
		IF @changed = 1
		BEGIN
			SET @def = STUFF(@def, CHARINDEX(N'CREATE', @def), 6, N'ALTER');
			EXEC (@def);
		END
	END
	FETCH NEXT FROM procs INTO @name;
END
CLOSE procs;
DEALLOCATE procs;

SET @def = OBJECT_DEFINITION(OBJECT_ID(N'dbo.sp_TotalProduct'));
IF @def IS NOT NULL AND CHARINDEX(N'TotalTrust1),0) ProductTotalCount', @def) = 0
	AND CHARINDEX(N'COALESCE(sum(tid.quantity),0) TotalTrust1,COALESCE(sum(tid.quantity2),0) TotalTrust2,COALESCE(sum(tid.quantity3),0) TotalTrust3', @def) > 0
	AND CHARINDEX(N'ti.InvoiceType = 7 ''', @def) > 0
	AND CHARINDEX(N'(COALESCE(sum(TotalQuantitySales1),0)+COALESCE(sum(TotalQuantityReturnOfBuy1),0)) ProductTotalCount', @def) > 0
BEGIN
	SET @def = REPLACE(@def,
		N'COALESCE(sum(tid.quantity),0) TotalTrust1,COALESCE(sum(tid.quantity2),0) TotalTrust2,COALESCE(sum(tid.quantity3),0) TotalTrust3',
		N'COALESCE(sum(CASE WHEN ti.InvoiceType IN (7, 17, 2) THEN 1 ELSE -1 END * tid.quantity),0) TotalTrust1,'
		+ N'COALESCE(sum(CASE WHEN ti.InvoiceType IN (7, 17, 2) THEN 1 ELSE -1 END * tid.quantity2),0) TotalTrust2,'
		+ N'COALESCE(sum(CASE WHEN ti.InvoiceType IN (7, 17, 2) THEN 1 ELSE -1 END * tid.quantity3),0) TotalTrust3');
	SET @def = REPLACE(@def, N'ti.InvoiceType = 7 ''',
		N'(ti.InvoiceType IN (7, 10, 17, 18) OR (ti.InvoiceType IN (1, 2) AND EXISTS (SELECT 1 FROM tblInvoice ci WHERE ci.InvoiceID = ti.ChangeFromInvoiceID'
		+ N' AND ci.Recycle = 1 AND ci.InvoiceType = CASE WHEN ti.InvoiceType = 1 THEN 7 ELSE 10 END))) ''');
	SET @def = REPLACE(@def,
		N'(COALESCE(sum(TotalQuantitySales1),0)+COALESCE(sum(TotalQuantityReturnOfBuy1),0)) ProductTotalCount',
		N'(COALESCE(sum(TotalQuantitySales1),0)+COALESCE(sum(TotalQuantityReturnOfBuy1),0)) + COALESCE(sum(TotalTrust1),0) ProductTotalCount');
	SET @def = STUFF(@def, CHARINDEX(N'CREATE', @def), 6, N'ALTER');
	EXEC (@def);
END";

        /// <summary>فاکتور امانی مرجع (خرید امانی یا فروش امانی).</summary>
        public static bool IsSource(byte type)
        {
            // True only for 7 and 10; settlements and returns are not sources even when they link
            // to one.
            return type == KharideAmani || type == ForosheAmani;
        }

        /// <summary>برگشت امانی (فروش یا خرید).</summary>
        public static bool IsReturn(byte type)
        {
            // True only for 17 and 18.
            return type == BargashtForosheAmani || type == BargashtKharideAmani;
        }

        /// <summary>
        /// True for exactly the four codes 7, 10, 17 and 18.
        /// </summary>
        public static bool IsConsignment(byte type)
        {
            return IsSource(type) || IsReturn(type);
        }

        /// <summary>طرف تأمین‌کننده: خرید امانی و برگشت خرید امانی.</summary>
        public static bool IsSupplierSide(byte type)
        {
            // Groups 7 with 18; the customer side is 10 with 17.
            return type == KharideAmani || type == BargashtKharideAmani;
        }

        /// <summary>نوع فاکتور قطعی که یک امانی مرجع به آن تبدیل می‌شود.</summary>
        public static ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type FinalTypeOf(byte sourceType)
        {
            // Any code other than 10 maps to a purchase (1), so a non-consignment input also
            // yields 1; callers pass a source type.
            if (sourceType != ForosheAmani)
                return (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)Kharid;
            return (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)Forosh;
        }

        /// <summary>نوع برگشت امانی متناظر با یک امانی مرجع.</summary>
        public static ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type ReturnTypeOf(byte sourceType)
        {
            // As in FinalTypeOf, anything but 10 is treated as the supplier side: 10 → 17,
            // everything else → 18.
            if (sourceType != ForosheAmani)
                return BargashtKharideAmaniType;
            return BargashtForosheAmaniType;
        }

        /// <summary>آیا سندی از این نوع می‌تواند امانی مرجع را تسویه کند.</summary>
        public static bool Settles(byte sourceType, byte type)
        {
            // Pairs are strict: 10 accepts 2 or 17, 7 accepts 1 or 18, and any other source type
            // accepts nothing, e.g. Settles(7, 17) is false.
            if (sourceType == ForosheAmani)
                return type == Forosh || type == BargashtForosheAmani;
            return sourceType == KharideAmani && (type == Kharid || type == BargashtKharideAmani);
        }

        /// <summary>
        /// Label used in validation messages and SettlementsOf; any code not listed falls back to
        /// the generic invoice label.
        /// </summary>
        public static string Title(byte type)
        {
            switch (type)
            {
                case KharideAmani:
                    return "خرید امانی";
                case ForosheAmani:
                    return "فروش امانی";
                case BargashtForosheAmani:
                    return "برگشت فروش امانی";
                case BargashtKharideAmani:
                    return "برگشت خرید امانی";
                case Forosh:
                    return "فاکتور فروش";
                case Kharid:
                    return "فاکتور خرید";
                default:
                    return "فاکتور";
            }
        }

        /// <summary>
        /// ردیف‌های 17/18 و اصلاح روال‌های گزارش را یک بار برای هر رشته اتصال اجرا می‌کند.
        /// </summary>
        public static void EnsureSchema()
        {
            // A null connection string and an empty one share a single cache entry.
            string key = clsPublic.strConnectionString ?? "";
            // The check, the script and the Add all sit under one lock, so two threads on the same
            // connection cannot run the script at the same time; other callers wait while it runs.
            lock (ensureLock)
            {
                if (ensured.Contains(key))
                    return;
                // The key is added only after this call returns, so if the script throws, the
                // connection stays unmarked and the next call tries again.
                Db.Read<int>(db => db.ExecuteCommand(SchemaSql));
                ensured.Add(key);
            }
        }

        /// <summary>
        /// Same as EnsureSchema but swallows every exception, so a failed script leaves the caller
        /// running without the 17/18 rows or procedure changes until a later attempt succeeds.
        /// </summary>
        public static void TryEnsureSchema()
        {
            try
            {
                EnsureSchema();
            }
            catch (Exception)
            {
            }
        }

        #region دسته زدن و ویرایش‌های در دست ادامه

        /// <summary>
        /// مانده امانی کالا از یک امانی مرجع؛ sourceInvoiceId=0 یعنی همه. excludeInvoiceId
        /// تسویه‌ای که خودش در حال ویرایش است را کنار می‌گذارد تا مقدار خود آن دوبار از مانده کسر نشود.
        /// </summary>
        public static List<ConsignmentLine> Lines(BellaVanRepositorydbmlDataContext db, long sourceInvoiceId = 0, long excludeInvoiceId = 0)
        {
            // Only invoices whose Recycle equals 1 count here; the same literal is repeated as a
            // local in each query method.
            const byte exist = 1;
            // Starts from detail rows of active 7 and 10 invoices; a sourceInvoiceId of a
            // non-consignment invoice therefore yields an empty list.
            var source = db.TblInvoiceDetails
                .Where(tid => tid.TblInvoice.Recycle == exist && (tid.TblInvoice.InvoiceType == KharideAmani || tid.TblInvoice.InvoiceType == ForosheAmani));
            if (sourceInvoiceId > 0)
                source = source.Where(tid => tid.InvoiceID == sourceInvoiceId);
            // خط‌های یک کالا در هر امانی یکجا جمع می‌شوند و کمترین RepositoryID انبار آن خط است.
            var groups = source
                .GroupBy(tid => new { tid.InvoiceID, tid.ProductID })
                .Select(g => new
                {
                    InvoiceID = g.Key.InvoiceID,
                    ProductID = g.Key.ProductID,
                    Quantity = g.Sum(s => s.Quantity),
                    Amount = g.Sum(s => s.TotalAmount - s.DiscountAmount),
                    RepositoryID = g.Min(s => s.RepositoryID)
                })
                .ToList();
            // Returning early avoids the header, product and settlement queries when no
            // consignment rows match.
            if (groups.Count == 0)
                return new List<ConsignmentLine>();

            // Distinct ids keep each chunk's IN list as small as possible.
            var invoiceIds = groups.Select(r => r.InvoiceID).Distinct().ToList();
            var productIds = groups.Select(r => r.ProductID).Distinct().ToList();
            var headers = new Dictionary<long, Header>();
            var products = new Dictionary<long, TblProduct>();
            var settled = new Dictionary<string, decimal>();

            // SQL Server حداکثر ۲۱۰۰ پارامتر می‌پذیرد؛ شناسه‌ها ۱۰۰۰تایی فرستاده می‌شوند.
            foreach (var chunk in Chunks(invoiceIds, 1000))
            {
                // Left join to customers: an invoice without a matching customer still gets a
                // header, with the customer-side name, identity and mobile left null.
                foreach (var h in from t in db.TblInvoices
                                  where chunk.Contains(t.InvoiceID)
                                  join c in db.TblCustomers on t.CustomerID equals c.CustomerID into cs
                                  from c in cs.DefaultIfEmpty()
                                  select new Header
                                  {
                                      InvoiceID = t.InvoiceID,
                                      InvoiceType = t.InvoiceType,
                                      DocumentNumber = t.DocumentNumber,
                                      InvoiceDate = t.InvoiceDate,
                                      CustomerID = t.CustomerID,
                                      InvoiceCustomerName = t.CustomerName,
                                      InvoiceMob = t.Mob,
                                      CustomerName = c != null ? c.CustomerName : null,
                                      IdentityName = c != null && c.tblIdentity != null ? c.tblIdentity.IdentityName : null,
                                      CustomerMob = c != null ? c.CustomerMob : null
                                  })
                    headers[h.InvoiceID] = h;

                // Sums settlement detail quantities per source, product and settlement type,
                // skipping excludeInvoiceId. Types 1, 2, 17 and 18 are all collected here; the
                // per-type key lets each source pick only its own pair later, e.g. a type 2 row
                // linked to a type 7 source is stored but never read.
                foreach (var r in from tid in db.TblInvoiceDetails
                                  where tid.TblInvoice.Recycle == exist
                                      && chunk.Contains(tid.TblInvoice.ChangeFromInvoiceID)
                                      && tid.InvoiceID != excludeInvoiceId
                                      && (tid.TblInvoice.InvoiceType == Kharid
                                        || tid.TblInvoice.InvoiceType == Forosh
                                        || tid.TblInvoice.InvoiceType == BargashtForosheAmani
                                        || tid.TblInvoice.InvoiceType == BargashtKharideAmani)
                                  group tid by new { tid.TblInvoice.ChangeFromInvoiceID, tid.ProductID, tid.TblInvoice.InvoiceType } into g
                                  select new { g.Key.ChangeFromInvoiceID, g.Key.ProductID, g.Key.InvoiceType, Quantity = g.Sum(s => s.Quantity) })
                    settled[SettledKey(r.ChangeFromInvoiceID, r.ProductID, r.InvoiceType)] =
                        (settled.ContainsKey(SettledKey(r.ChangeFromInvoiceID, r.ProductID, r.InvoiceType)) ? settled[SettledKey(r.ChangeFromInvoiceID, r.ProductID, r.InvoiceType)] : 0m) + r.Quantity;
            }
            // Products are fetched in the same 1000-id chunks; a product id with no TblProduct row
            // simply has no entry.
            foreach (var chunk in Chunks(productIds, 1000))
                foreach (var p in db.TblProducts.Where(p => chunk.Contains(p.ProductID)))
                    products[p.ProductID] = p;

            var lines = new List<ConsignmentLine>();
            // One output line per source invoice and product. Every group's InvoiceID came from
            // the source query, so its header was loaded in the chunk loop above.
            foreach (var r in groups)
            {
                Header h = headers[r.InvoiceID];
                // A missing product leaves p null, giving an empty name and serial rather than an
                // error.
                products.TryGetValue(r.ProductID, out var p);
                // Example: for source 42 of type 10 and product 7, Converted reads key "42:7:2"
                // and Returned reads "42:7:17"; a missing key leaves the value at 0.
                var finalType = (byte)FinalTypeOf(h.InvoiceType);
                var returnType = (byte)ReturnTypeOf(h.InvoiceType);
                settled.TryGetValue(SettledKey(r.InvoiceID, r.ProductID, finalType), out var converted);
                settled.TryGetValue(SettledKey(r.InvoiceID, r.ProductID, returnType), out var returned);
                // The name prefers the customer record, prefixed by the identity name and trimmed
                // when that is null, falling back to the name stored on the invoice. The mobile
                // likewise prefers the customer's and falls back to the invoice's. ApproxUnitPrice
                // divides net amount by quantity, e.g. 1000 over 3 gives 333.33, and is 0 when the
                // quantity is 0.
                lines.Add(new ConsignmentLine
                {
                    SourceInvoiceID = r.InvoiceID,
                    SourceType = h.InvoiceType,
                    DocumentNumber = h.DocumentNumber,
                    Date = h.InvoiceDate,
                    CustomerID = h.CustomerID,
                    CustomerName = h.CustomerName != null
                        ? ((h.IdentityName ?? "") + " " + h.CustomerName).Trim()
                        : (h.InvoiceCustomerName ?? ""),
                    CustomerMobile = !string.IsNullOrEmpty(h.CustomerMob) ? h.CustomerMob : h.InvoiceMob,
                    ProductID = r.ProductID,
                    ProductName = p != null ? p.ProductName : "",
                    ProductSerial = p != null ? p.ProductSerial : "",
                    RepositoryID = r.RepositoryID,
                    Quantity = r.Quantity,
                    Converted = converted,
                    Returned = returned,
                    // قیمت واحد تقریبی فقط نمایشی است.
                    ApproxUnitPrice = r.Quantity != 0 ? Math.Round(r.Amount / r.Quantity, 2) : 0
                });
            }
            // Sorted by date, then document number, then product name, so lines from one invoice
            // stay together.
            return lines.OrderBy(l => l.Date).ThenBy(l => l.DocumentNumber).ThenBy(l => l.ProductName).ToList();
        }

        /// <summary>
        /// Plain string key; for example source 42, product 7, type 2 gives "42:7:2".
        /// </summary>
        private static string SettledKey(long sourceId, long productId, byte type)
        {
            return sourceId.ToString() + ":" + productId.ToString() + ":" + type.ToString();
        }

        /// <summary>
        /// Splits ids into consecutive slices: 2500 ids give slices of 1000, 1000 and 500, and an
        /// empty list yields no slice at all.
        /// </summary>
        private static IEnumerable<List<long>> Chunks(List<long> ids, int size)
        {
            for (int offset = 0; offset < ids.Count; offset += size)
                yield return ids.GetRange(offset, Math.Min(size, ids.Count - offset));
        }

        /// <summary>
        /// جهت اثر هر نوع فاکتور بر انبار فیزیکی: ۱ ورود، ۱- خروج، ۰ بی‌اثر.
        /// فاکتوری که از امانی تبدیل شده اثر فیزیکی ندارد.
        /// </summary>
        public static int PhysicalSign(byte type, bool isConversion)
        {
            // A conversion returns 0 before the type is looked at. Example: a type 1 invoice
            // converted from an active 7 adds nothing, because the 7 already counted the goods in.
            if (isConversion)
                return 0;
            // The numeric codes 4 and 5 are grouped with the inbound types and 3 and 11 with the
            // outbound ones; every other code, including unknown values, has no stock effect.
            switch (type)
            {
                case Kharid:
                case 4:
                case 5:
                case KharideAmani:
                case BargashtForosheAmani:
                    return 1;
                case Forosh:
                case 3:
                case 11:
                case ForosheAmani:
                case BargashtKharideAmani:
                    return -1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// فاکتورهای خرید/فروش عادی که از یک امانی مرجع فعال تبدیل شده‌اند؛ همان‌ها باید از
        /// برداشت حذف شوند تا کالای امانی دوبار حساب نشود.
        /// </summary>
        public static HashSet<long> Conversions(BellaVanRepositorydbmlDataContext db, IEnumerable<long> invoiceIds)
        {
            // The candidate list is made distinct before chunking, so duplicate ids cost nothing.
            const byte exist = 1;
            var result = new HashSet<long>();
            // An id counts only if it is a 1 linked to an active 7 or a 2 linked to an active 10.
            // A purchase pointing at a deleted source, or at the wrong source side, still counts
            // as physical stock.
            foreach (var chunk in Chunks(invoiceIds.Distinct().ToList(), 1000))
                foreach (var id in (from t in db.TblInvoices
                                    where chunk.Contains(t.InvoiceID) && t.ChangeFromInvoiceID > 0
                                        && (t.InvoiceType == Kharid
                                            || t.InvoiceType == Forosh)
                                    join s in db.TblInvoices on t.ChangeFromInvoiceID equals s.InvoiceID
                                    where s.Recycle == exist && ((t.InvoiceType == Kharid && s.InvoiceType == KharideAmani)
                                        || (t.InvoiceType == Forosh && s.InvoiceType == ForosheAmani))
                                    select t.InvoiceID))
                    result.Add(id);
            // Ids that did not qualify are simply absent; the set is empty when nothing matched.
            return result;
        }

        /// <summary>
        /// موجودی فیزیکی سه واحد یک کالا پیش از یک تاریخ؛ خرید/فروشِ تبدیل‌شده از امانی
        /// دوباره حساب نمی‌شود.
        /// </summary>
        public static decimal[] PhysicalOpening(BellaVanRepositorydbmlDataContext db, long productId, DateTime before)
        {
            // Totals for all three quantity columns before the given moment.
            const byte exist = 1;
            // The date test is strict, so invoices dated exactly at before are excluded. Null
            // Quantity2 and Quantity3 count as 0, and quantities are first summed per invoice so
            // each invoice gets one sign.
            var rows = (from tid in db.TblInvoiceDetails
                        where tid.ProductID == productId && tid.TblInvoice.Recycle == exist && tid.TblInvoice.InvoiceDate < before
                        group tid by new { tid.InvoiceID, tid.TblInvoice.InvoiceType } into g
                        select new { g.Key.InvoiceID, g.Key.InvoiceType, Q1 = g.Sum(x => x.Quantity), Q2 = g.Sum(x => x.Quantity2 ?? 0m), Q3 = g.Sum(x => x.Quantity3 ?? 0m) }).ToList();
            // Only types 1 and 2 can be conversions, so only those ids are sent to Conversions.
            var conversions = Conversions(db, rows.Where(r => r.InvoiceType == Kharid
                || r.InvoiceType == Forosh).Select(r => r.InvoiceID));
            // Index 0, 1 and 2 match Quantity, Quantity2 and Quantity3.
            var result = new decimal[3];
            foreach (var r in rows)
            {
                // Example: purchase 10 (+1), consignment sale 4 (−1), and the sale converted from
                // that consignment 4 (0) give an opening of 6 for that unit.
                int sign = PhysicalSign(r.InvoiceType, conversions.Contains(r.InvoiceID));
                result[0] += sign * r.Q1;
                result[1] += sign * r.Q2;
                result[2] += sign * r.Q3;
            }
            return result;
        }

        /// <summary>تاریخ فاکتورهای خرید امانی فعال از میان شناسه‌های داده‌شده.</summary>
        public static Dictionary<long, DateTime> ConsignmentInDates(BellaVanRepositorydbmlDataContext db, IEnumerable<long> invoiceIds)
        {
            // Returns dates only for active type 7 invoices among the given ids; consignment sales
            // and all other ids are absent from the result.
            const byte exist = 1;
            var result = new Dictionary<long, DateTime>();
            // Duplicate input ids are removed before chunking; the indexer assignment would also
            // tolerate repeats.
            foreach (var chunk in Chunks(invoiceIds.Distinct().ToList(), 1000))
                foreach (var r in db.TblInvoices.Where(t => chunk.Contains(t.InvoiceID)
                    && t.InvoiceType == KharideAmani && t.Recycle == exist)
                    .Select(t => new { t.InvoiceID, t.InvoiceDate }))
                    result[r.InvoiceID] = r.InvoiceDate;
            return result;
        }

        /// <summary>
        /// اعتبارسنجی یک سند تسویه: مرجع هنوز فعال است، این نوع سند می‌تواند آن را تسویه کند،
        /// و مقدار هر کالا از مانده فعلی آن بیشتر نیست. null یعنی بدون خطا.
        /// </summary>
        public static string ValidateSettlement(BellaVanRepositorydbmlDataContext db, long sourceInvoiceId, byte type, IDictionary<long, decimal> quantities, long editingInvoiceId = 0)
        {
            // Checks run in order and stop at the first failing header check, so product checks
            // happen only for an active source this type can settle.
            const byte exist = 1;
            // A missing invoice and a deleted one (Recycle other than 1) get the same message.
            var source = db.TblInvoices.Where(t => t.InvoiceID == sourceInvoiceId).FirstOrDefault();
            if (source == null || source.Recycle != exist)
                return "فاکتور امانی این سند حذف یا اصلاح شده است. سند را از «مانده کالای امانی» دوباره صادر کنید.";
            // Example: a type 18 settlement against a type 10 source fails here, since 10 accepts
            // only 2 or 17.
            if (!Settles(source.InvoiceType, type))
                return string.Format("این سند نمی‌تواند {0} شماره {1} را تسویه کند.", Title(source.InvoiceType), source.DocumentNumber);
            // The edited document is excluded from Lines, so its own saved quantities do not
            // shrink the balance it is checked against.
            var balances = Lines(db, sourceInvoiceId, editingInvoiceId).ToDictionary(l => l.ProductID);
            var errors = new List<string>();
            // Every product is checked and all problems are collected, so the user sees every
            // error at once rather than only the first.
            foreach (var entry in quantities)
            {
                ConsignmentLine line;
                // A product the source does not contain gets its name looked up, falling back to
                // the raw id when the product itself is missing.
                if (!balances.TryGetValue(entry.Key, out line))
                {
                    var product = db.TblProducts.Where(p => p.ProductID == entry.Key).FirstOrDefault();
                    errors.Add(string.Format("«{0}» در {1} شماره {2} نیست.", product != null ? product.ProductName : entry.Key.ToString(), Title(source.InvoiceType), source.DocumentNumber));
                }
                else if (entry.Value > line.Remaining)
                    errors.Add(string.Format("«{0}»: مانده امانی {1} است، {2} وارد شده.", line.ProductName, Number(line.Remaining), Number(entry.Value)));
            }
            // Null means valid; otherwise messages are joined one per line.
            return errors.Count == 0 ? null : string.Join(Environment.NewLine, errors);
        }

        /// <summary>
        /// کنترل ویرایش سند مرجع: اگر از کالایی قبلاً چیزی تبدیل یا برگشت شده، تعداد جدید
        /// نباید کمتر از آن باشد.
        /// </summary>
        public static string ValidateSourceEdit(BellaVanRepositorydbmlDataContext db, long sourceInvoiceId, IDictionary<long, decimal> quantities)
        {
            // Protects settlements already made: a source line cannot drop below what was
            // converted plus returned.
            var errors = new List<string>();
            // Lines is called with no exclusion, so every linked settlement counts.
            foreach (var line in Lines(db, sourceInvoiceId, 0))
            {
                var settled = line.Converted + line.Returned;
                // Products with nothing settled are skipped, so they may be reduced or removed
                // freely.
                if (settled <= 0)
                    continue;
                decimal newQty;
                // A product missing from quantities leaves newQty at 0, so removing a settled
                // product from the source is reported as an error.
                quantities.TryGetValue(line.ProductID, out newQty);
                // Example: converted 3 and returned 2 give 5, so a new quantity of 4 is rejected
                // and 5 is accepted. Products added to the source are not in Lines and are not
                // checked.
                if (newQty < settled)
                    errors.Add(string.Format("«{0}»: {1} عدد آن تبدیل به فاکتور قطعی یا برگشت شده؛ تعداد کمتر از این نمی‌شود.", line.ProductName, Number(settled)));
            }
            return errors.Count == 0 ? null : string.Join(Environment.NewLine, errors);
        }

        /// <summary>فاکتورهای تسویه یک امانی با نوع و شماره، برای پیام‌های هشدار.</summary>
        public static string SettlementsOf(BellaVanRepositorydbmlDataContext db, long sourceInvoiceId)
        {
            // Lists only active settlement documents (1, 2, 17, 18) linked to the source.
            const byte exist = 1;
            var linked = (from t in db.TblInvoices
                          where t.Recycle == exist && t.ChangeFromInvoiceID == sourceInvoiceId
                              && (t.InvoiceType == Kharid
                                || t.InvoiceType == Forosh
                                || t.InvoiceType == BargashtForosheAmani || t.InvoiceType == BargashtKharideAmani)
                          select new { t.InvoiceType, t.DocumentNumber }).ToList();
            // Null when nothing is linked; otherwise entries such as a type label plus document
            // number, joined with an Arabic comma.
            return linked.Count == 0 ? null
                : string.Join("، ", linked.Select(d => Title(d.InvoiceType) + " " + d.DocumentNumber.ToString()));
        }

        /// <summary>
        /// سندهای تسویه‌ای که به یک فاکتور امانی وصل‌اند را به شناسه جدید همان فاکتور منتقل می‌کند.
        /// </summary>
        public static void Relink(BellaVanRepositorydbmlDataContext db, long oldInvoiceId, long newInvoiceId)
        {
            // Zero, negative or identical ids change nothing.
            if (oldInvoiceId <= 0 || newInvoiceId <= 0 || oldInvoiceId == newInvoiceId)
                return;
            // LINQ to SQL turns {0} and {1} into query parameters. The update does not filter on
            // Recycle, so deleted settlements move too, and it does not check the new invoice's
            // type.
            db.ExecuteCommand("UPDATE dbo.TblInvoice SET ChangeFromInvoiceID = {0} WHERE ChangeFromInvoiceID = {1} AND InvoiceType IN (1, 2, 17, 18)",
                newInvoiceId, oldInvoiceId);
        }

        private static string Number(decimal value)
        {
            // The pattern adds group separators and keeps at most two decimals, e.g. 1234.5
            // becomes 1,234.5 and 3 stays 3, before clsDigits.Convert is applied.
            return clsDigits.Convert(value.ToString("#,0.##"));
        }

        /// <summary>
        /// Holds both the invoice-stored name and mobile and the linked customer's record, so Lines
        /// can prefer the customer's values and fall back to the invoice's.
        /// </summary>
        private sealed class Header
        {
            public long InvoiceID { get; set; }
            public byte InvoiceType { get; set; }
            public long DocumentNumber { get; set; }
            public DateTime InvoiceDate { get; set; }
            public long CustomerID { get; set; }
            public string InvoiceCustomerName { get; set; }
            public string InvoiceMob { get; set; }
            public string CustomerName { get; set; }
            public string IdentityName { get; set; }
            public string CustomerMob { get; set; }
        }

        #endregion
    }
}
