/*
 * Turns each customer's sale and return invoice lines into a short, ranked list of sales
 * suggestions with a price, a discount ceiling, an approach and a ready message. Customers,
 * invoice lines, products, co-purchase pairs, per-product sales figures and stock are read from
 * SQL Server into a shared Book. Build then assigns a segment, applies manual rules, generates
 * candidates of several kinds and keeps the best score per product. For serves one customer and
 * loads only the products it needs, while ForAll loads everything once and reuses the same Book
 * for every customer. In both, Build runs while the connection is open, and LoadCosts then Finish
 * run afterwards, because prices and discounts need the costs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.Linq;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Forms_Report;

namespace BellaVan.Crm
{
    //: منطق پیشنهاد فروش (CRM). هیچ‌جا محاسبهٔ پیشنهاد در رابط کاربری نباید تکرار
    //: شود تا پنل و گزارش‌ها و پیامک‌ها همیشه یک نتیجه بدهند
    public static class CrmSuggest
    {
        /// <summary>
        /// These three settings are mutable statics read on every call: MinMarginPercent feeds the
        /// discount ceiling in PriceAndDiscount, OfferGapDays sets the next-offer date in Rules,
        /// and MaxItems cuts the list in Build.
        /// </summary>
        public static int MinMarginPercent = 10;   //: حداقل حاشیه سود نسبت به بهای تمام‌شده
        public static int OfferGapDays = 7;        //: در این بازه برای یک مشتری فقط یک پیشنهاد فروش
        public static int MaxItems = 8;                                    //: سقف پیشنهاد هر مشتری
        /// <summary>
        /// HistoryDays bounds ReadLines and the customer's own products in ReadCross. BasketDays
        /// bounds CrossFromLines, and ReadCross uses the literal 730 for the same window.
        /// </summary>
        public const int HistoryDays = 1095;                               //: تاریخچهٔ سه سال
        public const int BasketDays = 730;                                 //: سبد دو سال

        /// <summary>
        /// These values are compared with InvoiceType and Recycle columns in the queries; Exist is
        /// always the value a live invoice, product or account must carry in Recycle.
        /// </summary>
        const byte Exist = 1, Sale = 2, SaleCurrency = 11, SaleReturn = 4;
        const byte NormalProduct = 1;
        /// <summary>
        /// Produces the text "2, 11", which is pasted straight into SQL IN lists.
        /// </summary>
        static readonly string SaleTypes = Sale + ", " + SaleCurrency;

        /// <summary>
        /// Segment labels are compared by string equality in Priority, Build, PriceAndDiscount and
        /// Approach, so changing one text changes every test that uses it.
        /// </summary>
        public const string SegmentLoyal = "وفادار";
        public const string SegmentRegular = "عادی";
        public const string SegmentNew = "جدید";
        public const string SegmentAtRisk = "در خطر رفتن";
        public const string SegmentInactive = "غیرفعال";
        public const string SegmentNone = "بدون خرید";

        //: ---------- نام نمایشی ----------
        public static string Title(SuggestKind kind)
        {
            // The default branch covers Popular and any kind not listed.
            switch (kind)
            {
                case SuggestKind.Replenish: return "خرید دوباره";
                case SuggestKind.CrossSell: return "کالای مکمل";
                case SuggestKind.UpSell: return "مدل بالاتر";
                case SuggestKind.WinBack: return "برگرداندن مشتری";
                case SuggestKind.Clearance: return "کالای راکد";
                default: return "پرفروش";
            }
        }

        //: ---------- یک مشتری (پنل) ----------
        public static CustomerSuggestions For(long customerId, DateTime today)
        {
            // Truncating to midnight makes every day difference below count whole days, and makes
            // all date windows start at a day boundary.
            today = today.Date;
            Book book = new Book { Today = today };
            Person person;
            CustomerSuggestions result;

            // Everything that needs this connection, including Build through the Percentile
            // delegate, must run before the using block closes it.
            using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
            {
                con.Open();
                // When no row matches, a bare Person with only the Id is used, so the result still
                // exists but has an empty name and mobile.
                person = ReadPeople(con, customerId).FirstOrDefault() ?? new Person { Id = customerId };
                person.Lines = ReadLines(con, customerId, today);
                // ReadFacts does not use con; it reads through CrmDb and Db.Read, and its failures
                // are logged rather than thrown.
                ReadFacts(new List<Person> { person }, customerId, today);

                Dictionary<long, Bought> bought = Summarize(person.Lines);
                // Only the products this customer bought are loaded first, because TopGroups below
                // looks them up in book.Products to find their group ids.
                LoadProducts(con, book, bought.Keys.ToList(), null, false);

                // Co-purchase rows are queried only when the customer has a net purchase;
                // otherwise the cross list stays empty.
                List<CrossRow> cross = bought.Count > 0 ? ReadCross(con, customerId, today) : new List<CrossRow>();
                book.AddCross(cross);
                // This second load brings in the products suggested by the cross rows, plus every
                // product in the customer's top five groups, which UpSell and Clearance pick from.
                LoadProducts(con, book, cross.Select(c => c.Other).ToList(), TopGroups(bought, book), false);

                // A customer with no net purchases gets the store's recent best sellers loaded, so
                // Popular has candidates.
                if (bought.Count == 0) LoadPopular(con, book, today);
                // Market figures and stock come after all product loads, because both query only
                // products already in the Book.
                LoadMarket(con, book, today, false);
                LoadStock(con, book, false);
                // The delegate captures the open connection, which is why Build must be called
                // inside the using block.
                book.Percentile = m => Percentile(con, m, today);
                result = Build(person, book);
            }

            // Costs are fetched only for the items that survived Build's filter and cut-off, which
            // keeps the per-product cost calls few.
            LoadCosts(book, result.Items.Select(s => s.ProductId));
            Finish(result, person, book);
            return result;
        }

        //: ---------- همهٔ مشتریان فعال (گزارش) ----------
        public static List<CustomerSuggestions> ForAll(DateTime today, Action<string> progress = null)
        {
            today = today.Date;
            // Wraps the optional progress callback so each step can report without a null check.
            Action<string> say = text => { if (progress != null) progress(text); };
            Book book = new Book { Today = today };
            List<Person> people;
            List<CustomerSuggestions> results;
            Dictionary<long, Person> byId;

            using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
            {
                con.Open();
                say("خواندن فاکتورهای فروش ...");
                // One query reads the lines of all matching customers, then groups them by
                // customer so every Person gets its own list.
                Dictionary<long, List<Line>> lines = ReadLines(con, null, today).GroupBy(l => l.CustomerId).ToDictionary(g => g.Key, g => g.ToList());
                // People with no lines in the history window are dropped; only they are ever
                // built.
                people = ReadPeople(con, null).Where(p => lines.ContainsKey(p.Id)).ToList();
                foreach (Person p in people) p.Lines = lines[p.Id];

                say("خواندن کالاها، موجودی و فروش هر کالا ...");
                // With all set to true, every live non-group product is loaded, so any product
                // referenced later is in the Book.
                LoadProducts(con, book, null, null, true);
                LoadMarket(con, book, today, true);
                LoadStock(con, book, true);

                say("پیدا کردن کالاهای مکمل ...");
                // Co-purchase pairs are counted in memory from the lines just read, instead of one
                // ReadCross query per customer.
                book.AddCross(CrossFromLines(lines.Values.SelectMany(x => x), today));
                DateTime yearAgo = today.AddDays(-365);
                // Each customer's yearly total sums InvoiceTotal once per invoice, excluding
                // returns, so the array holds one sorted value per customer with a nonzero total.
                // For example, totals 0, 500 and 1,200 give the array [500, 1200].
                decimal[] totals = lines.Values.Select(x => x.Where(l => l.Type != SaleReturn && l.Date > yearAgo)
                    .GroupBy(l => l.InvoiceId).Sum(g => g.First().InvoiceTotal)).Where(t => t != 0)
                    .OrderBy(t => t).ToArray();
                // The share of customers whose total is strictly below m. With [500, 1200] and m =
                // 1,200, LowerBound returns 1, giving 0.5.
                book.Percentile = m => totals.Length == 0 ? 0 : (double)LowerBound(totals, m) / totals.Length;
            }

            say("مانده حساب، سقف اعتبار و چک‌های برگشتی ...");
            // Runs after the connection is closed, since it uses its own database access.
            ReadFacts(people, null, today);

            say("محاسبه پیشنهادها ...");
            results = new List<CustomerSuggestions>();
            foreach (Person person in people) results.Add(Build(person, book));
            say("بهای تمام‌شده و سقف تخفیف ...");
            // Costs are loaded once, for the union of all suggested products, before any Finish
            // call needs them.
            LoadCosts(book, results.SelectMany(r => r.Items).Select(s => s.ProductId));
            byId = people.ToDictionary(p => p.Id);
            // Finish needs the Person again for its personal prices, so results are matched back
            // to people by id.
            foreach (CustomerSuggestions r in results) Finish(r, byId[r.CustomerId], book);
            // Customers left with no items after pricing are dropped, and the rest are sorted by
            // Priority, highest first.
            return results.Where(r => r.Items.Count > 0).OrderByDescending(Priority).ToList();
        }

        //: اولویت پیشنهاد در فهرست: بالاترین امتیاز پیشنهاد، با کمک گرفتن از وضعیت مشتری
        public static double Priority(CustomerSuggestions r)
        {
            // A customer with no items ranks at zero.
            if (r.Items.Count == 0) return 0;
            double top = r.Items.Max(s => s.Score);
            // The segment bonus adds 6 for at-risk and 4 for loyal customers on top of the best
            // item score.
            if (r.Segment == SegmentAtRisk) top += 6;
            else if (r.Segment == SegmentLoyal) top += 4;
            // Subtracting 100 pushes customers whose Contactable is false far below reachable
            // ones.
            if (!r.Contactable) top -= 100;
            return top;
        }

        //: کوچک‌ترین اندیس که مقدارش مساوی یا بزرگ‌تر از value باشد
        static int LowerBound(decimal[] sorted, decimal value)
        {
            // This is a binary search over [low, high): it keeps the first index whose value is at
            // least value. For [10, 20, 20, 30] and value 20 it returns 1, and it returns Length
            // when every element is smaller.
            int low = 0, high = sorted.Length;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (sorted[mid] < value) low = mid + 1;
                else high = mid;
            }
            return low;
        }

        //: ---------- مشتری‌ها و شماره تماس ----------
        static List<Person> ReadPeople(SqlConnection con, long? customerId)
        {
            List<Person> result = new List<Person>();
            // For a single id, no status filter applies, so that customer is read whatever their
            // flags. Otherwise only customers passing the same filter as ReadLines and Percentile
            // are returned. The last column is the sum of both credit columns, with nulls counted
            // as zero.
            using (SqlCommand command = new SqlCommand(
                "SELECT c.[CustomerID], c.[CustomerName], c.[CustomerMob], c.[CustomerTel], " +
                "ISNULL(c.[CreditWithoutCheck], 0) + ISNULL(c.[CreditWithCheck], 0) " +
                "FROM [dbo].[TblCustomer] c WHERE " + (customerId.HasValue ? "c.[CustomerID] = @c"
                    : "c.[Recycle] = 0 AND c.[IdentityID] <> 7 AND c.[CustomerTypeCode] = 1"), con))
            {
                // The id is passed as a parameter; the SQL text only changes between the two fixed
                // WHERE forms.
                if (customerId.HasValue) command.Parameters.Add(new SqlParameter("@c", SqlDbType.BigInt) { Value = customerId.Value });
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        // Column 3 is read separately below, so the mobile can fall back to it.
                        Person person = new Person
                        {
                            Id = reader.GetInt64(0),
                            Name = reader.IsDBNull(1) ? "" : reader.GetString(1).Trim(),
                            Mobile = reader.IsDBNull(2) ? "" : reader.GetString(2).Trim(),
                            Limit = reader.IsDBNull(4) ? 0 : Convert.ToInt64(reader.GetValue(4))
                        };
                        // When the mobile column is empty, the telephone column is used as the
                        // mobile number.
                        if (person.Mobile.Length == 0 && !reader.IsDBNull(3)) person.Mobile = reader.GetString(3).Trim();
                        result.Add(person);
                    }
            }
            return result;
        }

        //: خط فاکتور فروش تصویب‌شده در سه سال اخیر
        static List<Line> ReadLines(SqlConnection con, long? customerId, DateTime today)
        {
            List<Line> result = new List<Line>();
            // Each row is one invoice line of a sale, a sale in currency or a return. Amount
            // prefers the line total after tax and discount, then the plain total. Discounted is 1
            // when either the line or the invoice carries a discount amount or percent.
            // InvoiceTotal repeats on every line of its invoice, so callers take it from the first
            // line of each invoice group.
            using (SqlCommand command = new SqlCommand(
                "SELECT i.[CustomerID], i.[InvoiceID], i.[InvoiceDate], i.[InvoiceType], " +
                "d.[ProductID], ISNULL(d.[Quantity], 0), ISNULL(d.[UnitPrice], 0), " +
                "ISNULL(d.[TotalAmountTaxDiscount], ISNULL(d.[TotalAmount], 0)), " +
                "CASE WHEN ISNULL(d.[DiscountAmount], 0) > 0 OR ISNULL(d.[DiscountPercent], 0) > 0 OR " +
                "ISNULL(i.[DiscountAmount], 0) > 0 OR ISNULL(i.[DiscountPercent], 0) > 0 THEN 1 ELSE 0 END, " +
                "ISNULL(i.[TotalAmount], 0) " +
                "FROM [dbo].[TblInvoice] i INNER JOIN [dbo].[TblInvoiceDetails] d ON d.[InvoiceID] = i.[InvoiceID] " +
                (customerId.HasValue ? "" : "INNER JOIN [dbo].[TblCustomer] c ON c.[CustomerID] = i.[CustomerID] " +
                    "AND c.[Recycle] = 0 AND c.[IdentityID] <> 7 AND c.[CustomerTypeCode] = 1 ") +
                "WHERE " + (customerId.HasValue ? "i.[CustomerID] = @c AND " : "") +
                "i.[Recycle] = @e AND i.[InvoiceType] IN (" + SaleTypes + ", " + (byte)SaleReturn + ") " +
                "AND i.[InvoiceDate] > @w", con))
            {
                // The all-customers form scans three years of lines, so the timeout is raised from
                // the default.
                command.CommandTimeout = 120;
                if (customerId.HasValue) command.Parameters.Add(new SqlParameter("@c", SqlDbType.BigInt) { Value = customerId.Value });
                command.Parameters.Add(new SqlParameter("@e", SqlDbType.TinyInt) { Value = Exist });
                // The window is strictly after today minus 1095 days.
                command.Parameters.Add(new SqlParameter("@w", SqlDbType.DateTime) { Value = today.AddDays(-HistoryDays) });
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(new Line
                        {
                            CustomerId = reader.GetInt64(0), InvoiceId = reader.GetInt64(1), Date = reader.GetDateTime(2),
                            Type = reader.GetByte(3), ProductId = reader.GetInt64(4), Quantity = reader.GetDecimal(5),
                            UnitPrice = reader.GetDecimal(6), Amount = reader.GetDecimal(7), Discounted = reader.GetInt32(8) == 1,
                            InvoiceTotal = reader.GetDecimal(9)
                        });
            }
            return result;
        }

        //: مانده حساب، چک‌های برگشتی و روش تماس ترجیحی
        static void ReadFacts(List<Person> people, long? customerId, DateTime today)
        {
            // Person ids must be distinct, because ToDictionary throws on a duplicate key.
            Dictionary<long, Person> byId = people.ToDictionary(p => p.Id);

            // Each of the three reads has its own try block, so a failure in one still lets the
            // others fill their fields. Values that were not read stay at their defaults: not
            // blocked, no balance, no bounced checks.
            try
            {
                foreach (CrmDb.OfferFacts fact in CrmDb.GetOfferFacts(customerId))
                {
                    Person person;
                    // Facts for customers not in this run are skipped.
                    if (!byId.TryGetValue(fact.CustomerId, out person)) continue;
                    person.Preferred = (fact.PreferredContact ?? "").Trim();
                    person.NoOffers = fact.NoOffers;
                    person.LastOffer = fact.LastOffer;
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "قاعده‌های پیشنهاد فروش (CRM)"); }

            try
            {
                if (customerId.HasValue)
                {
                    long id = customerId.Value;
                    // A single customer's balance comes from a dedicated query; it is stored only
                    // when a row comes back.
                    CustomerTotalAmountResult result = Db.Read(db => db.CustomerTotalAmountOf(id));
                    if (result != null && byId.ContainsKey(id)) byId[id].Balance = result.CustomerTotalAmount ?? 0;
                }
                else foreach (CustomerTotalAmountResult result in Db.Read(db => ReportLists.PersonTotals(db)))
                {
                    Person person;
                    if (byId.TryGetValue(result.customerId, out person)) person.Balance = result.CustomerTotalAmount ?? 0;
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "مانده حساب برای پیشنهاد فروش"); }

            try
            {
                // Values are copied into locals so the LINQ-to-SQL query can translate them as
                // parameters.
                byte own = Exist;
                int[] bounced = clsCheckOperation.BouncedStatuses;
                DateTime yearAgo = today.AddDays(-365);
                long only = customerId ?? 0;
                // Counts checks with ParentID 0, a CheckType other than own, and a status in
                // BouncedStatuses, where the account is live and the check date falls within the
                // last 365 days. When only is 0, every customer's checks are read and grouped by
                // CustomerID.
                foreach (var group in Db.Read(db => (from c in db.TblChecks
                        where c.ParentID == 0 && c.CheckType != own && c.TblCheckStatus != null
                          && bounced.Contains(c.TblCheckStatus.CheckStatus)
                          && c.TblAccountDetail.TblAccount.Recycle == Exist && c.CheckDate > yearAgo
                          && (only == 0 || c.TblAccountDetail.TblAccount.CustomerID == only)
                        select new { CustomerID = c.TblAccountDetail.TblAccount.CustomerID, Amount = c.Amount }).ToList()).GroupBy(c => c.CustomerID))
                {
                    Person person;
                    if (!byId.TryGetValue(group.Key, out person)) continue;
                    person.Bounced = group.Count();
                    person.BouncedSum = group.Sum(c => (decimal)c.Amount);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "چک‌های برگشتی برای پیشنهاد فروش"); }
        }

        static string IdList(IEnumerable<long> ids)
        {
            // Duplicates are removed, and invariant culture keeps the digits plain for the SQL
            // text. Because the values are longs, the list can hold only numbers and commas.
            return string.Join(",", ids.Distinct().Select(i => i.ToString(CultureInfo.InvariantCulture)));
        }

        //: مشخصات کالا: کالاهای فهرست‌شده یا کالاهای این گروه‌ها (ParentID)
        static void LoadProducts(SqlConnection con, Book book, List<long> ids, List<long> groups, bool all)
        {
            // For a partial load, ids already in the Book are dropped. The query then matches the
            // remaining ids OR the given groups, and returns early when neither is left.
            List<string> where = new List<string>();
            if (!all)
            {
                ids = (ids ?? new List<long>()).Where(i => !book.Products.ContainsKey(i)).ToList();
                if (ids.Count > 0) where.Add("p.[ProductID] IN (" + IdList(ids) + ")");
                if (groups != null && groups.Count > 0) where.Add("p.[ParentID] IN (" + IdList(groups) + ")");
                if (where.Count == 0) return;
            }
            //: فقط کالاهای فعال، نه گروه‌ها
            using (SqlCommand command = new SqlCommand(
                "SELECT p.[ProductID], p.[ProductName], ISNULL(p.[ParentID], 0), g.[ProductName], " +
                "ISNULL(p.[ProductTypeID], 1), ISNULL(p.[UnitPrice], 0), u.[UnitName] " +
                "FROM [dbo].[TblProduct] p LEFT JOIN [dbo].[TblProduct] g ON g.[ProductID] = p.[ParentID] " +
                "LEFT JOIN [dbo].[TblUnit] u ON u.[UnitID] = p.[UnitID1] " +
                "WHERE p.[Recycle] = @e AND ISNULL(p.[IsGroup], 0) = 0" + (all ? "" : " AND (" + string.Join(" OR ", where) + ")"), con))
            {
                command.Parameters.Add(new SqlParameter("@e", SqlDbType.TinyInt) { Value = Exist });
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        long id = reader.GetInt64(0);
                        // A product already in the Book keeps its first entry, so later calls
                        // never overwrite its market or stock figures.
                        if (book.Products.ContainsKey(id)) continue;
                        book.Products[id] = new ProductInfo
                        {
                            Id = id, Name = reader.IsDBNull(1) ? "" : reader.GetString(1).Trim(), GroupId = reader.GetInt64(2),
                            GroupName = reader.IsDBNull(3) ? "" : reader.GetString(3).Trim(),
                            Type = reader.GetByte(4), ListPrice = reader.GetDecimal(5),
                            Unit = reader.IsDBNull(6) ? "" : reader.GetString(6).Trim()
                        };
                    }
            }
            // Clearing ByGroup forces Book.Group to rebuild its cache, so the new products appear
            // in their groups.
            book.ByGroup = null;
        }

        //: پرفروش‌های فروشگاه، وقتی مشتری تاریخچه ندارد
        static void LoadPopular(SqlConnection con, Book book, DateTime today)
        {
            // Ranks products by the number of distinct sale invoices in the last 90 days and keeps
            // the top 10; the ranking is for the whole store, not this customer.
            List<long> ids = new List<long>();
            using (SqlCommand command = new SqlCommand(
                "SELECT TOP 10 d.[ProductID] FROM [dbo].[TblInvoice] i INNER JOIN [dbo].[TblInvoiceDetails] d " +
                "ON d.[InvoiceID] = i.[InvoiceID] WHERE i.[Recycle] = @e AND i.[InvoiceType] IN (" + SaleTypes + ") " +
                "AND i.[InvoiceDate] > @f GROUP BY d.[ProductID] ORDER BY COUNT(DISTINCT i.[InvoiceID]) DESC", con))
            {
                command.Parameters.Add(new SqlParameter("@e", SqlDbType.TinyInt) { Value = Exist });
                command.Parameters.Add(new SqlParameter("@f", SqlDbType.DateTime) { Value = today.AddDays(-90) });
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read()) ids.Add(reader.GetInt64(0));
            }
            LoadProducts(con, book, ids, null, false);
        }

        //: فروش سال اخیر و ۹۰ روز اخیر و آخرین فروش، برای همهٔ کالاهای شناخته‌شده
        static IEnumerable<string> ProductFilters(Book book, IEnumerable<long> ids, bool all)
        {
            // A full run yields one empty filter. Otherwise ids are split into batches of 800,
            // each becoming its own IN clause, so 1,700 ids make three queries of 800, 800 and
            // 100.
            if (all) { yield return ""; yield break; }
            List<long> list = ids.ToList();
            for (int start = 0; start < list.Count; start += 800)
                yield return " AND d.[ProductID] IN (" + IdList(list.GetRange(start, Math.Min(800, list.Count - start))) + ")";
        }

        static void LoadMarket(SqlConnection con, Book book, DateTime today, bool all)
        {
            // For each product, this reads the distinct sale invoices in the last 365 days and in
            // the last 90 days, and a quantity-weighted average price over the year. It counts
            // only lines with positive quantity and price, and NULLIF turns a zero quantity into
            // NULL, which is stored as 0. It also reads the latest sale date over all time.
            if (book.Products.Count == 0) return;
            foreach (string filter in ProductFilters(book, book.Products.Keys, all))
                using (SqlCommand command = new SqlCommand(
                    "SELECT d.[ProductID], " +
                    "COUNT(DISTINCT CASE WHEN i.[InvoiceDate] > @y THEN i.[InvoiceID] END), " +
                    "COUNT(DISTINCT CASE WHEN i.[InvoiceDate] > @q THEN i.[InvoiceID] END), " +
                    "SUM(CASE WHEN i.[InvoiceDate] > @y AND d.[Quantity] > 0 AND d.[UnitPrice] > 0 " +
                    "THEN d.[Quantity] * d.[UnitPrice] ELSE 0 END) / " +
                    "NULLIF(SUM(CASE WHEN i.[InvoiceDate] > @y AND d.[Quantity] > 0 AND d.[UnitPrice] > 0 " +
                    "THEN d.[Quantity] ELSE 0 END), 0), " +
                    "MAX(i.[InvoiceDate]) " +
                    "FROM [dbo].[TblInvoice] i INNER JOIN [dbo].[TblInvoiceDetails] d ON d.[InvoiceID] = i.[InvoiceID] " +
                    "WHERE i.[Recycle] = @e AND i.[InvoiceType] IN (" + SaleTypes + ")" + filter + " GROUP BY d.[ProductID]", con))
                {
                    command.CommandTimeout = 120;
                    command.Parameters.Add(new SqlParameter("@e", SqlDbType.TinyInt) { Value = Exist });
                    command.Parameters.Add(new SqlParameter("@y", SqlDbType.DateTime) { Value = today.AddDays(-365) });
                    command.Parameters.Add(new SqlParameter("@q", SqlDbType.DateTime) { Value = today.AddDays(-90) });
                    using (SqlDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            ProductInfo product;
                            // Rows for products outside the Book are skipped, which matters in the
                            // unfiltered full run.
                            if (!book.Products.TryGetValue(reader.GetInt64(0), out product)) continue;
                            product.YearInvoices = reader.GetInt32(1);
                            product.RecentInvoices = reader.GetInt32(2);
                            product.YearAvgPrice = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3);
                            product.LastSale = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                        }
                }
        }

        static void LoadStock(SqlConnection con, Book book, bool all)
        {
            // Stock is computed only for products whose NeedsStock is true, meaning Type 1.
            List<long> ids = book.Products.Values.Where(p => p.NeedsStock).Select(p => p.Id).ToList();
            if (ids.Count == 0) return;
            // Each line adds or subtracts its quantity according to the two type lists in the
            // CASE. For types 1 and 2, a line counts as 0 when its ChangeFromInvoiceID points to a
            // live invoice of type 7 (for 1) or 10 (for 2). Other types count 0. There is no date
            // limit, so the total covers all history.
            foreach (string filter in ProductFilters(book, ids, all))
                using (SqlCommand command = new SqlCommand(
                    "SELECT d.[ProductID], SUM(CASE " +
                    "WHEN ci.[InvoiceID] IS NOT NULL THEN 0 " +
                    "WHEN i.[InvoiceType] IN (1, 4, 5, 7, 17) THEN d.[Quantity] " +
                    "WHEN i.[InvoiceType] IN (2, 3, 11, 10, 18) THEN -d.[Quantity] ELSE 0 END) " +
                    "FROM [dbo].[TblInvoice] i INNER JOIN [dbo].[TblInvoiceDetails] d ON d.[InvoiceID] = i.[InvoiceID] " +
                    "LEFT JOIN [dbo].[TblInvoice] ci ON ci.[InvoiceID] = i.[ChangeFromInvoiceID] " +
                    "AND i.[InvoiceType] IN (1, 2) AND ci.[Recycle] = @e " +
                    " AND ci.[InvoiceType] = CASE WHEN i.[InvoiceType] = 1 THEN 7 ELSE 10 END " +
                    "WHERE i.[Recycle] = @e" + filter + " GROUP BY d.[ProductID]", con))
                {
                    command.CommandTimeout = 120;
                    command.Parameters.Add(new SqlParameter("@e", SqlDbType.TinyInt) { Value = Exist });
                    using (SqlDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            ProductInfo product;
                            if (book.Products.TryGetValue(reader.GetInt64(0), out product))
                                product.Stock = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1);
                        }
                }
        }

        //: ---------- هم‌بودی کالاها ----------
        //: کالاهایی که با کالاهای خریده‌شدهٔ این مشتری در یک فاکتور آمده‌اند
        static List<CrossRow> ReadCross(SqlConnection con, long customerId, DateTime today)
        {
            // s holds distinct invoice-and-product pairs from store-wide sales in the last 730
            // days. mine holds the products this customer bought within HistoryDays. anchor counts
            // how many invoices in s contain each of those products. The final select pairs each
            // anchor with every other product on the same invoice, keeping pairs seen together at
            // least twice.
            List<CrossRow> result = new List<CrossRow>();
            using (SqlCommand command = new SqlCommand(
                ";WITH s AS (SELECT DISTINCT i.[InvoiceID], d.[ProductID] FROM [dbo].[TblInvoice] i " +
                "INNER JOIN [dbo].[TblInvoiceDetails] d ON d.[InvoiceID] = i.[InvoiceID] " +
                "WHERE i.[Recycle] = @e AND i.[InvoiceType] IN (" + SaleTypes + ") AND i.[InvoiceDate] > @f), " +
                "mine AS (SELECT DISTINCT d.[ProductID] FROM [dbo].[TblInvoice] i " +
                "INNER JOIN [dbo].[TblInvoiceDetails] d ON d.[InvoiceID] = i.[InvoiceID] " +
                "WHERE i.[CustomerID] = @c AND i.[Recycle] = @e AND i.[InvoiceType] IN (" + SaleTypes + ") AND i.[InvoiceDate] > @w), " +
                "anchor AS (SELECT s.[ProductID], COUNT(*) AS [N] FROM s INNER JOIN mine ON mine.[ProductID] = s.[ProductID] GROUP BY s.[ProductID]) " +
                "SELECT a.[ProductID], b.[ProductID], COUNT(*), MAX(n.[N]) FROM s a " +
                "INNER JOIN anchor n ON n.[ProductID] = a.[ProductID] " +
                "INNER JOIN s b ON b.[InvoiceID] = a.[InvoiceID] AND b.[ProductID] <> a.[ProductID] " +
                "GROUP BY a.[ProductID], b.[ProductID] HAVING COUNT(*) >= 2", con))
            {
                command.CommandTimeout = 60;
                command.Parameters.Add(new SqlParameter("@c", SqlDbType.BigInt) { Value = customerId });
                command.Parameters.Add(new SqlParameter("@e", SqlDbType.TinyInt) { Value = Exist });
                command.Parameters.Add(new SqlParameter("@f", SqlDbType.DateTime) { Value = today.AddDays(-730) });
                command.Parameters.Add(new SqlParameter("@w", SqlDbType.DateTime) { Value = today.AddDays(-HistoryDays) });
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        CrossRow row = new CrossRow { Anchor = reader.GetInt64(0), Other = reader.GetInt64(1), Together = reader.GetInt32(2), AnchorCount = reader.GetInt32(3) };
                        // Confidence is the share of the anchor's invoices that also contain the
                        // other product. For example, 4 of 20 gives 0.2 and is kept, while 2 of 20
                        // gives 0.1 and is dropped.
                        if (row.Confidence >= 0.15) result.Add(row);
                    }
            }
            return result;
        }

        static List<CrossRow> CrossFromLines(IEnumerable<Line> lines, DateTime today)
        {
            // This mirrors ReadCross but uses only the lines already read for active customers.
            // Returns are excluded, and only invoices after today minus BasketDays count.
            DateTime from = today.AddDays(-BasketDays);
            Dictionary<long, int> alone = new Dictionary<long, int>();
            Dictionary<long, Dictionary<long, int>> together = new Dictionary<long, Dictionary<long, int>>();
            foreach (IGrouping<long, Line> invoice in lines.Where(l => l.Type != SaleReturn && l.Date > from).GroupBy(l => l.InvoiceId))
            {
                // Only the first 40 distinct products of an invoice are counted, which bounds the
                // pair loop at 40 × 39 increments per invoice.
                List<long> items = invoice.Select(l => l.ProductId).Distinct().Take(40).ToList();
                foreach (long item in items)
                {
                    int old;
                    // TryGetValue leaves old at 0 for a new key, so the first sighting stores 1.
                    alone.TryGetValue(item, out old);
                    alone[item] = old + 1;
                    Dictionary<long, int> row;
                    if (!together.TryGetValue(item, out row)) together[item] = row = new Dictionary<long, int>();
                    foreach (long other in items)
                        if (other != item)
                        {
                            row.TryGetValue(other, out old);
                            row[other] = old + 1;
                        }
                }
            }
            List<CrossRow> result = new List<CrossRow>();
            foreach (KeyValuePair<long, Dictionary<long, int>> row in together)
                foreach (KeyValuePair<long, int> other in row.Value)
                    if (other.Value >= 2)
                    {
                        // Every key in together was also counted in alone during the same loop, so
                        // this lookup cannot miss.
                        CrossRow cross = new CrossRow { Anchor = row.Key, Other = other.Key, Together = other.Value, AnchorCount = alone[row.Key] };
                        if (cross.Confidence >= 0.15) result.Add(cross);
                    }
            return result;
        }

        //: چند درصد مشتریان در سال اخیر کمتر از این مشتری خریده‌اند
        static double Percentile(SqlConnection con, decimal m, DateTime today)
        {
            if (m <= 0) return 0;   //: بدون تاریخچهٔ فروش هیچ رتبه‌ای بدون فاکتور معنی ندارد
            // Sums TotalAmount per customer over sales in the last 365 days, using the same
            // customer filter as ReadPeople. It ignores zero totals and returns the share of those
            // customers whose total is strictly below m.
            using (SqlCommand command = new SqlCommand(
                "SELECT COUNT(*), SUM(CASE WHEN t.[Total] < @m THEN 1 ELSE 0 END) FROM ( " +
                "SELECT i.[CustomerID], SUM(i.[TotalAmount]) AS [Total] FROM [dbo].[TblInvoice] i " +
                " INNER JOIN [dbo].[TblCustomer] c ON c.[CustomerID] = i.[CustomerID] " +
                "AND c.[Recycle] = 0 AND c.[IdentityID] <> 7 AND c.[CustomerTypeCode] = 1 " +
                "WHERE i.[Recycle] = @e AND i.[InvoiceType] IN (" + SaleTypes + ") AND i.[InvoiceDate] > @y " +
                "GROUP BY i.[CustomerID]) t WHERE t.[Total] <> 0", con))
            {
                // Precision and scale are set explicitly so the decimal is sent with four fraction
                // digits, not inferred from the value.
                command.Parameters.Add(new SqlParameter("@m", SqlDbType.Decimal) { Value = m, Precision = 28, Scale = 4 });
                command.Parameters.Add(new SqlParameter("@e", SqlDbType.TinyInt) { Value = Exist });
                command.Parameters.Add(new SqlParameter("@y", SqlDbType.DateTime) { Value = today.AddDays(-365) });
                using (SqlDataReader reader = command.ExecuteReader())
                    if (reader.Read() && reader.GetInt32(0) > 0)
                        return (double)(reader.IsDBNull(1) ? 0 : reader.GetInt32(1)) / reader.GetInt32(0);
            }
            return 0;
        }

        //: بهای تمام‌شده هر کالا، مثل گزارش بهای تمام‌شدهٔ کالا
        static void LoadCosts(Book book, IEnumerable<long> ids)
        {
            // Only ids not already in the Costs cache are requested, so calling again for the same
            // products costs nothing.
            List<long> need = ids.Distinct().Where(id => !book.Costs.ContainsKey(id)).ToList();
            if (need.Count == 0) return;
            DateTime today = book.Today;
            try
            {
                Db.Read(db =>
                {
                    foreach (long id in need)
                    {
                        // All products are costed as of the Book's day inside one Db.Read call;
                        // the returned 0 only satisfies the delegate's result type.
                        ProductCost cost = clsInventoryCost.Product(db, id, today, 0);
                        // Only a positive weighted average is cached. A product without one counts
                        // as having no known cost in PriceAndDiscount.
                        if (cost.WeightedAverage > 0) book.Costs[id] = cost.WeightedAverage;
                    }
                    return 0;
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بهای تمام‌شده برای پیشنهاد فروش"); }
        }

        //: جمع خالص و تاریخ‌های خرید هر کالا از فاکتورهای فروش و مرجوعی
        static Dictionary<long, Bought> Summarize(List<Line> lines)
        {
            Dictionary<long, Bought> result = new Dictionary<long, Bought>();
            // Lines are processed in date, then invoice, order, so LastPrice and Last end on the
            // most recent sale, and Dates grows in ascending order.
            foreach (Line line in lines.OrderBy(l => l.Date).ThenBy(l => l.InvoiceId))
            {
                Bought bought;
                if (!result.TryGetValue(line.ProductId, out bought)) result[line.ProductId] = bought = new Bought { ProductId = line.ProductId };
                if (line.Type == SaleReturn)
                {
                    //: مرجوعی ممکن است در سال بعدتر ثبت شده باشد؛ به تاریخ فاکتور اصلی نمی‌رسیم و تاریخ مرجوعی نادرست است
                    bought.NetQuantity -= line.Quantity;
                    // A return reduces NetQuantity and Amount, but leaves Dates, Last and
                    // LastPrice untouched.
                    bought.Amount -= line.Amount;
                    continue;
                }
                bought.NetQuantity += line.Quantity;
                bought.Amount += line.Amount;
                // A zero unit price, as on a free line, does not replace the last known price.
                if (line.UnitPrice > 0) bought.LastPrice = line.UnitPrice;
                bought.Last = line.Date.Date;
                // Several purchases of the same product on one day merge into one date, with their
                // quantities added, so the purchase cycle is measured in distinct days.
                if (bought.Dates.Count > 0 && bought.Dates[bought.Dates.Count - 1] == line.Date.Date) bought.Quantities[bought.Quantities.Count - 1] += line.Quantity;
                else { bought.Dates.Add(line.Date.Date); bought.Quantities.Add(line.Quantity); }
            }
            // This also drops a product with only returns in the window, since its Dates list is
            // empty.
            foreach (long id in result.Where(x => x.Value.Dates.Count == 0 || x.Value.NetQuantity <= 0).Select(x => x.Key).ToList())
                result.Remove(id);    //: همه مرجوع شده‌اند
            return result;
        }

        static List<long> TopGroups(Dictionary<long, Bought> bought, Book book)
        {
            // Returns up to five group ids, ranked by the customer's net Amount in each group;
            // products with no group or no Book entry are ignored.
            return bought.Values.Where(b => book.Products.ContainsKey(b.ProductId) && book.Products[b.ProductId].GroupId > 0)
                .GroupBy(b => book.Products[b.ProductId].GroupId).OrderByDescending(g => g.Sum(b => b.Amount)).Take(5).Select(g => g.Key).ToList();
        }

        static CustomerSuggestions Build(Person person, Book book)
        {
            DateTime today = book.Today;
            CustomerSuggestions result = new CustomerSuggestions
            {
                CustomerId = person.Id, Name = person.Name, Mobile = person.Mobile
            };
            // A recorded preferred contact method wins, with the mobile appended when there is
            // one. Otherwise the text falls back to the mobile alone, or to a no-number notice.
            if (person.Preferred.Length > 0)
                result.Channel = person.Preferred + (person.Mobile.Length > 0 ? " (" + person.Mobile + ")" : "");
            else
                result.Channel = person.Mobile.Length > 0 ? "تماس یا پیام به " + person.Mobile + " — روش مناسب تماس در پرونده ثبت نشده" : "شماره تماس ثبت نشده";

            Dictionary<long, Bought> bought = Summarize(person.Lines);
            // Distinct, ascending purchase days across all products, excluding returns; their
            // count decides the new, at-risk and popular branches.
            List<DateTime> dates = person.Lines.Where(l => l.Type != SaleReturn).Select(l => l.Date.Date).Distinct().OrderBy(d => d).ToList();
            // Segment must run before the generators, because UpSell, WinBack and PriceAndDiscount
            // read Segment and PriceSensitive.
            Segment(result, person.Lines, dates, today, book.Percentile);
            Rules(result, person, today);

            List<long> groups = TopGroups(bought, book);
            Dictionary<long, CrossRow> cross = new Dictionary<long, CrossRow>();
            // For each product the customer bought, this gathers its co-purchase rows for products
            // not yet bought. A candidate reachable from several anchors keeps the row with the
            // highest confidence, and on a tie the one with the larger Together.
            foreach (long id in bought.Keys)
            {
                List<CrossRow> rows;
                if (!book.CrossByAnchor.TryGetValue(id, out rows)) continue;
                foreach (CrossRow row in rows)
                {
                    if (bought.ContainsKey(row.Other)) continue;
                    CrossRow old;
                    if (!cross.TryGetValue(row.Other, out old) || row.Confidence > old.Confidence || row.Confidence == old.Confidence && row.Together > old.Together) cross[row.Other] = row;
                }
            }
            // Only the 30 strongest candidates, by confidence then Together, go on to Cross.
            cross = cross.Values.OrderByDescending(c => c.Confidence).ThenByDescending(c => c.Together).Take(30).ToDictionary(c => c.Other);

            List<SalesSuggestion> list = new List<SalesSuggestion>();
            // Generators may suggest the same product more than once; the loop below keeps one
            // entry per product.
            Replenish(bought, book, list, today);
            Cross(cross, book, list);
            // Price-sensitive customers get no UpSell candidates.
            if (!result.PriceSensitive) UpSell(result, bought, book, list);
            if (result.Segment == SegmentAtRisk || result.Segment == SegmentInactive) WinBack(bought, book, list, today);
            Clearance(bought, book, groups, list, today);
            // Best sellers are offered only when the customer has no purchase day in the window.
            if (dates.Count == 0) Popular(book, list);

            //: هر کالا یک‌بار، با بهترین امتیاز
            foreach (IGrouping<long, SalesSuggestion> sale in list.GroupBy(c => c.ProductId).OrderByDescending(g => g.Max(c => c.Score)))
            {
                // Groups are visited by their best score, and within a group the highest-scoring
                // suggestion is kept. Every generator takes products from book.Products, so the
                // lookup below always finds them.
                SalesSuggestion item = sale.OrderByDescending(c => c.Score).First();
                ProductInfo product = book.Products[item.ProductId];
                // A stock-tracked product with no stock is skipped. Only for a Replenish
                // suggestion is a warning added to prompt a purchase order.
                if (product.NeedsStock && product.Stock <= 0)
                {
                    if (item.Kind == SuggestKind.Replenish) result.Warnings.Add("وقت خرید دوباره «" + product.Name + "» رسیده ولی موجودی ندارد؛ برای سفارش خرید در نظر بگیرید.");
                    continue;
                }
                item.Stock = product.Stock;
                result.Items.Add(item);
                // The item limit counts only kept items, so skipped products do not use up places.
                if (result.Items.Count >= MaxItems) break;
            }
            return result;
        }

        //: فی، سقف تخفیف، راهکار و متن هر پیشنهاد — فقط برای آن‌ها که بعد از فیلتر باقی‌اند
        static void Finish(CustomerSuggestions r, Person person, Book book)
        {
            // Pricing must come first: it sets MaxDiscount, which Approach and Message read, and
            // it can remove items and add warnings.
            PriceAndDiscount(r, person, book);
            foreach (SalesSuggestion item in r.Items)
            {
                item.Approach = Approach(r, item);
                item.Message = Message(r, item);
            }
            // Every text field passes through clsDigits.Convert last, so any text appended after
            // this point would skip the conversion.
            r.Warnings = r.Warnings.Select(clsDigits.Convert).ToList();
            foreach (SalesSuggestion item in r.Items)
            {
                item.Reason = clsDigits.Convert(item.Reason);
                item.Approach = clsDigits.Convert(item.Approach);
                item.Message = clsDigits.Convert(item.Message);
            }
            r.History = clsDigits.Convert(r.History);
            r.Strategy = clsDigits.Convert(r.Strategy);
            r.Channel = clsDigits.Convert(r.Channel);
        }

        //: ---------- وضعیت مشتری (RFM) ----------
        static void Segment(CustomerSuggestions r, List<Line> lines, List<DateTime> dates, DateTime today, Func<decimal, double> percentileOf)
        {
            if (dates.Count == 0)
            {
                r.Segment = SegmentNone;
                r.History = "در سه سال اخیر فاکتور فروشی برای این شخص ثبت نشده است.";
                r.Strategy = "خرید اول: با پرفروش‌های اخیر شروع کنید و از نیازش بپرسید؛ تخفیف لازم نیست.";
                return;
            }
            // One entry per sale invoice, with its date, its total taken from the first line, and
            // a flag set when any line was discounted.
            var invoices = lines.Where(l => l.Type != SaleReturn).GroupBy(l => l.InvoiceId)
                .Select(g => new { Date = g.First().Date.Date, Total = g.First().InvoiceTotal, Discounted = g.Any(l => l.Discounted) })
                .ToList();
            DateTime first = dates[0], last = dates[dates.Count - 1];
            r.LastPurchase = last;
            // Recency is whole days since the last purchase day.
            int recency = (int)(today - last).TotalDays;
            // Period is the mean gap between distinct purchase days. For example, purchase days on
            // day 0, 20 and 60 give 60 / 2 = 30, and a single day gives 0.
            double period = dates.Count > 1 ? (last - first).TotalDays / (dates.Count - 1) : 0;
            DateTime yearAgo = today.AddDays(-365);
            decimal year = invoices.Where(i => i.Date > yearAgo).Sum(i => i.Total);
            // Rank is the share of customers below this one's yearly total; it stays 0 when there
            // was no purchase in the last year.
            double rank = year > 0 ? percentileOf(year) : 0;
            int discounted = invoices.Count(i => i.Discounted);
            //: حساس به قیمت: دست‌کم نیمی از فاکتورها با تخفیف
            r.PriceSensitive = invoices.Count >= 2 && discounted * 2 >= invoices.Count;

            // Conditions are tested in order, so the first match wins. With three purchase days
            // and a period of 30, recency 70 exceeds max(45, 60) and gives at-risk. Recency 200
            // would already have given inactive. Loyal needs rank ≥ 0.8 and recency within max(60,
            // 1.5 × period).
            if (recency > 180) r.Segment = SegmentInactive;
            else if (dates.Count >= 3 && recency > Math.Max(45, 2 * period)) r.Segment = SegmentAtRisk;
            else if ((today - first).TotalDays <= 60 && dates.Count <= 2) r.Segment = SegmentNew;
            else if (rank >= 0.8 && recency <= Math.Max(60, 1.5 * period)) r.Segment = SegmentLoyal;
            else r.Segment = SegmentRegular;

            // The history line shows the invoice count, the first and last purchase dates, the
            // mean gap when it is at least one day, and the yearly total. It adds the percentile
            // only when rank is positive.
            r.History = Num(invoices.Count) + " فاکتور فروش از " + clsDateInput.ToText(first) + "؛ آخرین خرید " + clsDateInput.ToText(last)
                + " (" + Num(recency) + " روز پیش)" + (period >= 1 ? "؛ به طور میانگین هر " + Num((int)Math.Round(period)) + " روز" : "")
                + "؛ خرید سال اخیر " + Money(year) + (rank > 0 ? " (بیشتر از " + Num((int)Math.Round(rank * 100)) + "٪ مشتریان)" : "");
            switch (r.Segment)
            {
                case SegmentLoyal: r.Strategy = "مشتری وفادار: تخفیف لازم نیست؛ کالای تازه و «اول به شما خبر دادیم» بیشتر جواب می‌دهد."; break;
                case SegmentAtRisk: r.Strategy = "در خطر رفتن: دیرتر از همیشه خرید نکرده؛ پیام شخصی با اشاره به آخرین خرید و یک امتیاز کوچک."; break;
                case SegmentInactive: r.Strategy = "غیرفعال: بیش از شش ماه خرید نکرده؛ دلیل قطع خرید را بپرسید و پیشنهاد برگشت بدهید."; break;
                case SegmentNew: r.Strategy = "مشتری جدید: رضایت از خرید اول را بپرسید و خرید دوم را با کالای مکمل بگیرید."; break;
                default: r.Strategy = "مشتری عادی: پیشنهاد مرتبط با خریدهای قبلی‌اش."; break;
            }
            // The price-sensitive note is appended to any segment's strategy.
            if (r.PriceSensitive) r.Strategy += " حساس به قیمت (" + Num(discounted) + " از " + Num(invoices.Count) + " فاکتور با تخفیف): بسته یا خرید عمده پیشنهاد کنید.";
        }

        //: ---------- قاعده‌های دستی ----------
        static void Rules(CustomerSuggestions r, Person p, DateTime today)
        {
            r.NoOffers = p.NoOffers;
            // For example, a last offer 3 days ago with a gap of 7 days sets NextOfferDate to 4
            // days from today. An offer 7 or more days ago sets nothing.
            if (p.LastOffer.HasValue && p.LastOffer.Value.Date.AddDays(OfferGapDays) > today) r.NextOfferDate = p.LastOffer.Value.Date.AddDays(OfferGapDays);
            if (r.NoOffers) r.Warnings.Add("مشتری خواسته پیشنهاد فروش نگیرد؛ پیامی نفرستید.");
            if (r.NextOfferDate.HasValue) r.Warnings.Add("در " + Num(OfferGapDays) + " روز گذشته پیشنهاد فروش گرفته؛ پیشنهاد بعدی از " + clsDateInput.ToText(r.NextOfferDate.Value) + ".");
            // Cash-only applies only when a credit limit exists and the balance has reached it. A
            // positive balance under the limit, or with no limit, only adds a follow-up warning.
            if (p.Limit > 0 && p.Balance >= p.Limit)
            {
                r.CashOnly = true;
                r.Warnings.Add("بدهی " + Money(p.Balance) + " از سقف اعتبار " + Money(p.Limit) + " گذشته؛ فقط فروش نقدی.");
            }
            else if (p.Balance > 0) r.Warnings.Add("بدهکار " + Money(p.Balance) + (p.Limit > 0 ? " (سقف اعتبار " + Money(p.Limit) + ")" : "") + "؛ پیش از فروش نسیه پیگیری کنید.");
            // Any bounced check in the last year forces cash-only, whatever the balance.
            if (p.Bounced > 0)
            {
                r.CashOnly = true;
                r.Warnings.Add(Num(p.Bounced) + " چک برگشتی در سال اخیر (" + Money(p.BouncedSum) + ")؛ فقط فروش نقدی.");
            }
        }

        //: ---------- انواع پیشنهاد ----------
        static void Replenish(Dictionary<long, Bought> bought, Book book, List<SalesSuggestion> list, DateTime today)
        {
            foreach (Bought item in bought.Values)
            {
                ProductInfo product;
                // Needs at least three distinct purchase days, so there are two gaps, and a
                // sellable product in the Book.
                if (item.Dates.Count < 3 || !book.Products.TryGetValue(item.ProductId, out product) || !product.IsSellable) continue;
                List<double> gaps = new List<double>();
                // For example, purchase days 1, 31 and 63 give gaps 30 and 32, so the median cycle
                // is 31.
                for (int n = 1; n < item.Dates.Count; n++) gaps.Add((item.Dates[n] - item.Dates[n - 1]).TotalDays);
                double cycle = Median(gaps);
                // Cycles under three days are ignored.
                if (cycle < 3) continue;
                int due = (int)(today - item.Last).TotalDays;
                double ratio = due / cycle;
                // The suggestion is made only when the days since the last purchase fall between
                // 0.85 and 3 cycles. With a cycle of 31, that is 27 to 93 days.
                if (ratio < 0.85 || ratio > 3) continue;
                // The score peaks when ratio is 1.1. For example, a cycle of 30, 33 days since the
                // last purchase and 4 purchase days give 95 − 0 + 4 = 99. The suggested quantity
                // is the median of the per-day quantities.
                list.Add(new SalesSuggestion { Kind = SuggestKind.Replenish, ProductId = product.Id, ProductName = product.Name, Unit = product.Unit, Quantity = Median(item.Quantities), DaysSince = due, Score = 95 - Math.Abs(ratio - 1.1) * 20 + Math.Min(5, item.Dates.Count), Reason = "معمولاً هر " + Num((int)Math.Round(cycle)) + " روز می‌خرد (" + Num(item.Dates.Count) + " بار)؛ آخرین خرید " + Num(due) + " روز پیش." });
            }
        }

        static void Cross(Dictionary<long, CrossRow> cross, Book book, List<SalesSuggestion> list)
        {
            foreach (CrossRow row in cross.Values)
            {
                ProductInfo other, anchor;
                // The suggested product must be sellable, and the anchor must be in the Book so
                // its name can be shown.
                if (!book.Products.TryGetValue(row.Other, out other) || !other.IsSellable || !book.Products.TryGetValue(row.Anchor, out anchor)) continue;
                int percent = (int)Math.Round(row.Confidence * 100);
                // For example, confidence 0.4 with 6 shared invoices scores 40 + 20 + 6 = 66; the
                // Together bonus is capped at 8.
                list.Add(new SalesSuggestion { Kind = SuggestKind.CrossSell, ProductId = other.Id, ProductName = other.Name, Unit = other.Unit, Anchor = anchor.Name, Score = 40 + row.Confidence * 50 + Math.Min(8, row.Together), Reason = Num(percent) + "٪ فاکتورهایی که «" + anchor.Name + "» داشته‌اند «" + other.Name + "» را هم داشته‌اند (" + Num(row.Together) + " فاکتور)؛ این مشتری «" + anchor.Name + "» را خریده ولی این را نه." });
            }
        }

        static void UpSell(CustomerSuggestions r, Dictionary<long, Bought> bought, Book book, List<SalesSuggestion> list)
        {
            // Only the customer's three largest products by net Amount are considered.
            foreach (Bought item in bought.Values.OrderByDescending(x => x.Amount).Take(3))
            {
                ProductInfo line; if (!book.Products.TryGetValue(item.ProductId, out line) || line.GroupId <= 0 || item.LastPrice <= 0) continue;
                // The candidate must be in the same group and sellable, not yet bought, and on at
                // least two sale invoices this year. Its yearly average price must be between 1.15
                // and 2.5 times the customer's last price. The one with the most invoices is
                // chosen.
                ProductInfo up = book.Group(line.GroupId).Where(p => p.Id != line.Id && p.IsSellable && !bought.ContainsKey(p.Id) && p.YearInvoices >= 2 && p.YearAvgPrice >= item.LastPrice * 1.15m && p.YearAvgPrice <= item.LastPrice * 2.5m).OrderByDescending(p => p.YearInvoices).FirstOrDefault();
                if (up == null) continue;
                // For example, a last price of 100,000 and a candidate average of 130,000 give 30
                // percent.
                int percent = (int)Math.Round((up.YearAvgPrice / item.LastPrice - 1) * 100);
                list.Add(new SalesSuggestion { Kind = SuggestKind.UpSell, ProductId = up.Id, ProductName = up.Name, Unit = up.Unit, Anchor = line.Name, Score = 45 + (r.Segment == SegmentLoyal ? 12 : 0) + Math.Min(8, up.YearInvoices / 3.0), Reason = "هم‌گروه «" + line.Name + "» (گروه " + (line.GroupName.Length > 0 ? line.GroupName : "—") + ") و حدود " + Num(percent) + "٪ گران‌تر؛ در سال اخیر " + Num(up.YearInvoices) + " فاکتور فروش داشته." });
            }
        }

        static void WinBack(Dictionary<long, Bought> bought, Book book, List<SalesSuggestion> list, DateTime today)
        {
            // Only the customer's two largest products by net Amount are used, and this runs only
            // for at-risk or inactive customers.
            foreach (Bought item in bought.Values.OrderByDescending(x => x.Amount).Take(2))
            {
                ProductInfo product; if (!book.Products.TryGetValue(item.ProductId, out product) || !product.IsSellable) continue;
                int days = (int)(today - item.Last).TotalDays;
                // The score is 75 plus one point per purchase day, up to 10.
                list.Add(new SalesSuggestion { Kind = SuggestKind.WinBack, ProductId = product.Id, ProductName = product.Name, Unit = product.Unit, Quantity = Median(item.Quantities), DaysSince = days, Score = 75 + Math.Min(10, item.Dates.Count), Reason = "پرخریدترین کالای این مشتری (" + Num(item.Dates.Count) + " بار، جمع " + Money(item.Amount) + ")؛ " + Num(days) + " روز است نخریده." });
            }
        }

        static void Clearance(Dictionary<long, Bought> bought, Book book, List<long> groups, List<SalesSuggestion> list, DateTime today)
        {
            DateTime still = today.AddDays(-90);
            // From the customer's top groups, this takes stock-tracked products with stock on hand
            // and no sale in the last 90 days, or no sale ever. It ranks them by stock times the
            // higher of average and list price, and keeps three.
            foreach (ProductInfo product in groups.SelectMany(book.Group).Where(p => p.NeedsStock && p.Stock > 0 && (!p.LastSale.HasValue || p.LastSale.Value < still)).OrderByDescending(p => p.Stock * Math.Max(p.YearAvgPrice, p.ListPrice)).Take(3))
            {
                bool known = bought.ContainsKey(product.Id);
                // Products the customer already bought get 10 extra points.
                list.Add(new SalesSuggestion { Kind = SuggestKind.Clearance, ProductId = product.Id, ProductName = product.Name, Unit = product.Unit, Score = 35 + (known ? 10 : 0), Reason = Qty(product.Stock, product.Unit) + " در انبار و " + (product.LastSale.HasValue ? Num((int)(today - product.LastSale.Value.Date).TotalDays) + " روز فروش نداشته" : "تا حالا فروش نداشته") + "؛ " + (known ? "این مشتری قبلاً همین را خریده." : "مشتری از گروه «" + product.GroupName + "» خرید می‌کند.") });
            }
        }

        static void Popular(Book book, List<SalesSuggestion> list)
        {
            // Uses whatever products are in the Book. In For that means the ten loaded by
            // LoadPopular plus any others, and the top five by 90-day invoices are offered.
            foreach (ProductInfo product in book.Products.Values.Where(p => p.IsSellable && p.RecentInvoices > 0).OrderByDescending(p => p.RecentInvoices).Take(5))
                list.Add(new SalesSuggestion { Kind = SuggestKind.Popular, ProductId = product.Id, ProductName = product.Name, Unit = product.Unit, Score = 30 + Math.Min(10, product.RecentInvoices / 3.0), Reason = "از پرفروش‌های ۹۰ روز اخیر (" + Num(product.RecentInvoices) + " فاکتور)." });
        }

        //: ---------- فی و تخفیف و سود ----------
        static void PriceAndDiscount(CustomerSuggestions r, Person person, Book book)
        {
            DateTime yearAgo = book.Today.AddDays(-365);
            //: فی این مشتری به خودش (آخرین فروش سال اخیر)
            Dictionary<long, decimal> personal = new Dictionary<long, decimal>();
            // The customer's own latest positive unit price per product in the last year; later
            // lines overwrite earlier ones because of the sort.
            foreach (Line l in person.Lines.Where(l => l.Type != SaleReturn && l.Date > yearAgo && l.UnitPrice > 0).OrderBy(l => l.Date).ThenBy(l => l.InvoiceId)) personal[l.ProductId] = l.UnitPrice;
            bool hasCost = false;
            // The loop walks a copy, because items priced at or below cost are removed from
            // r.Items inside it.
            foreach (SalesSuggestion item in r.Items.ToList())
            {
                ProductInfo product = book.Products[item.ProductId];
                decimal fromHim;
                // Price order: the customer's own recent price, then the list price, then the
                // yearly average. It can still be 0.
                decimal price = personal.TryGetValue(item.ProductId, out fromHim) ? fromHim : (product.ListPrice > 0 ? product.ListPrice : product.YearAvgPrice);
                item.Price = Math.Round(price);
                // The discount ceiling is 10 for Clearance and 5 for WinBack or a price-sensitive
                // customer, otherwise 0. Loyal customers drop to 0 for everything but Clearance.
                int cap = item.Kind == SuggestKind.Clearance ? 10 : item.Kind == SuggestKind.WinBack ? 5 : r.PriceSensitive ? 5 : 0;
                if (r.Segment == SegmentLoyal && item.Kind != SuggestKind.Clearance) cap = 0; //: مشتری وفادار بدون تخفیف
                decimal cost;
                if (book.Costs.TryGetValue(item.ProductId, out cost) && item.Price > 0)
                {
                    if (item.Price <= cost)
                    {
                        r.Items.Remove(item);
                        r.Warnings.Add("«" + item.ProductName + "» کنار رفت: فی فروش (" + Money(item.Price) + ") از بهای تمام‌شده (" + Money(cost) + ") بیشتر نیست.");
                        continue;
                    }
                    //: تخفیف نباید سود را از حداقل حاشیه پایین‌تر ببرد
                    decimal maximum = (1 - cost * (100 + MinMarginPercent) / 100 / item.Price) * 100;
                    item.MaxDiscount = Math.Max(0, Math.Min(cap, (int)Math.Floor(maximum)));
                }
                else
                {
                    // Without a known cost, or with a zero price, the ceiling is taken as is, and
                    // hasCost marks that an unchecked discount was granted.
                    item.MaxDiscount = item.Price > 0 ? cap : 0;
                    if (cap > 0 && item.Price > 0) hasCost = true;
                }
            }
            // One warning per customer covers every item whose discount was not checked against
            // cost.
            if (hasCost) r.Warnings.Add("بهای تمام‌شده بعضی کالاها معلوم نیست؛ سقف تخفیف آن‌ها با حداقل سود سنجیده نشده.");
        }

        //: ---------- راهکار و متن ----------
        static string Approach(CustomerSuggestions r, SalesSuggestion s)
        {
            string at;
            switch (s.Kind)
            {
                case SuggestKind.Replenish: at = "یادآوری خرید دوباره" + (s.Quantity > 0 ? "؛ همان مقدار همیشگی (" + Qty(s.Quantity, s.Unit) + ")" : ""); break;
                case SuggestKind.CrossSell: at = "کنار «" + s.Anchor + "» معرفی کنید؛ بگویید با هم چه کاری بهتر انجام می‌دهند"; break;
                case SuggestKind.UpSell: at = "تفاوت کیفیت و کارایی با «" + s.Anchor + "» را بگویید، نه قیمت را"; break;
                case SuggestKind.WinBack: at = "پیام شخصی با اشاره به آخرین خرید؛ دلیل خرید نکردن را بپرسید"; break;
                case SuggestKind.Clearance: at = "پیشنهاد ویژه تا تمام شدن موجودی"; break;
                default: at = "معرفی کوتاه و پرسیدن نیاز"; break;
            }
            // A granted discount is named first. Otherwise loyal customers get a no-discount note,
            // and price-sensitive ones get a bundle or bulk suggestion. The cash-only note is
            // added in every case.
            if (s.MaxDiscount > 0) at += "؛ تا " + Num(s.MaxDiscount) + "٪ تخفیف";
            else if (r.Segment == SegmentLoyal) at += (s.Kind == SuggestKind.UpSell || s.Kind == SuggestKind.CrossSell ? "؛ «اول به شما خبر دادیم»، بدون تخفیف" : "؛ بدون تخفیف");
            else if (r.PriceSensitive) at += "؛ به جای تخفیف، بسته یا خرید عمده";
            if (r.CashOnly) at += "؛ فقط نقدی";
            return at;
        }

        static string Message(CustomerSuggestions r, SalesSuggestion s)
        {
            // The greeting includes the customer's name only when it is not empty after trimming.
            string name = (r.Name ?? "").Trim();
            string text = name.Length > 0 ? "سلام " + name + " عزیز،\n" : "سلام،\n";
            // The discount clause is empty when no discount was granted, so the same sentence
            // works either way.
            string discount = s.MaxDiscount > 0 ? " و برای شما تا " + Num(s.MaxDiscount) + "٪ تخفیف در نظر گرفته‌ایم" : "";
            string body;
            switch (s.Kind)
            {
                case SuggestKind.Replenish: body = "از آخرین خرید «" + s.ProductName + "» حدود " + Num(s.DaysSince) + " روز گذشته" + discount + ". " + (s.Quantity > 0 ? "اگر موافق باشید " + Qty(s.Quantity, s.Unit) + " دیگر برایتان آماده کنیم؟" : "برایتان آماده کنیم؟"); break;
                case SuggestKind.CrossSell: body = "برای «" + s.Anchor + "» که از ما تهیه کرده‌اید، «" + s.ProductName + "» را هم پیشنهاد می‌کنیم؛ بیشتر مشتریان این دو را با هم استفاده می‌کنند" + discount + ". آماده کنیم؟"; break;
                case SuggestKind.UpSell: body = "«" + s.ProductName + "» هم‌خانواده «" + s.Anchor + "» است که معمولاً تهیه می‌کنید و کارایی بالاتری دارد" + discount + ". مایلید مشخصاتش را بفرستیم؟"; break;
                case SuggestKind.WinBack: body = "مدتی است از شما خبری نداریم و جایتان خالی است. «" + s.ProductName + "» موجود است" + discount + ". سفارش بدهید تا آماده کنیم؟"; break;
                case SuggestKind.Clearance: body = "«" + s.ProductName + "» با شرایط ویژه و تعداد محدود موجود است" + discount + ". برایتان کنار بگذاریم؟"; break;
                default: body = "«" + s.ProductName + "» از پرفروش‌ترین کالاهای این روزهای ماست" + discount + ". مایلید اطلاعاتش را بفرستیم؟"; break;
            }
            // Cash-only customers get an extra final line.
            return text + body + (r.CashOnly ? "\n(فروش نقدی)" : "");
        }

        //: ---------- ابزار عددی ----------
        static double Median(List<double> values)
        {
            // For example, [4, 1, 3] gives 3, and [1, 2, 3, 4] gives 2.5; an empty list gives 0.
            List<double> sorted = values.OrderBy(x => x).ToList();
            if (sorted.Count == 0) return 0;
            return sorted.Count % 2 == 1 ? sorted[sorted.Count / 2] : (sorted[sorted.Count / 2 - 1] + sorted[sorted.Count / 2]) / 2.0;
        }

        static decimal Median(List<decimal> values)
        {
            // The decimal median passes through double, so very precise quantities can lose
            // digits.
            return (decimal)Median(values.Select(x => (double)x).ToList());
        }

        //: ---------- شکل‌دهی متن (ایران: سه رقم سه رقم) ----------
        static string Num(int value) { return value.ToString("#,0", CultureInfo.InvariantCulture); }

        static string Money(decimal value)
        {
            // Rounds to whole units and groups digits by three with commas.
            return Math.Round(value).ToString("#,0", CultureInfo.InvariantCulture) + " " + MoneyUnit;
        }

        //: واحد پول همان است که در تنظیمات نرم‌افزار هست؛ اگر خالی باشد «ریال»
        public static string MoneyUnit
        {
            get
            {
                // An empty setting, or any exception while reading it, falls back to the default
                // unit.
                try { string unit = (clsOption.UnitPrice ?? "").Trim(); return unit.Length > 0 ? unit : "ریال"; }
                catch (Exception) { return "ریال"; }
            }
        }

        static string Qty(decimal value, string unit)
        {
            // Whole quantities print without decimals, and others with up to two, so 2.5 prints as
            // 2.5 and 3 as 3. A missing unit gets a default unit word.
            return (value == Math.Round(value) ? value.ToString("#,0", CultureInfo.InvariantCulture) : value.ToString("#,0.##", CultureInfo.InvariantCulture)) + " " + (string.IsNullOrEmpty(unit) ? "عدد" : unit);
        }

        /// <summary>
        /// One invoice line joined with its invoice header.
        /// </summary>
        class Line
        {
            public long CustomerId, InvoiceId, ProductId;
            public DateTime Date;
            public byte Type;
            public decimal Quantity, UnitPrice, Amount, InvoiceTotal;
            public bool Discounted;
        }
        /// <summary>
        /// Product data plus the market and stock figures filled in later by LoadMarket and
        /// LoadStock.
        /// </summary>
        class ProductInfo
        {
            public long Id, GroupId;
            public string Name = "", GroupName = "", Unit = "";
            public byte Type;
            public decimal ListPrice, YearAvgPrice, Stock;
            public int YearInvoices, RecentInvoices;
            public DateTime? LastSale;
            /// <summary>
            /// Only types 1, 4 and 5 may be suggested, and only type 1 is stock-checked.
            /// </summary>
            public bool IsSellable { get { return Type == 1 || Type == 4 || Type == 5; } }
            public bool NeedsStock { get { return Type == 1; } }
        }
        /// <summary>
        /// Per-product totals for one customer. Dates and Quantities are parallel lists with one
        /// entry per distinct purchase day.
        /// </summary>
        class Bought
        {
            public long ProductId;
            public decimal NetQuantity, Amount, LastPrice;
            public DateTime Last;
            public List<DateTime> Dates = new List<DateTime>();
            public List<decimal> Quantities = new List<decimal>();
        }
        class CrossRow
        {
            public long Other, Anchor;
            public int Together, AnchorCount;
            /// <summary>
            /// Confidence is 0 when AnchorCount is zero, so a row without anchor counts never
            /// passes the 0.15 filter.
            /// </summary>
            public double Confidence { get { return AnchorCount == 0 ? 0 : (double)Together / AnchorCount; } }
        }
        /// <summary>
        /// Starts with empty strings and zeros, so a customer whose facts failed to load still
        /// builds.
        /// </summary>
        class Person
        {
            public long Id;
            public string Name = "", Mobile = "", Preferred = "";
            public bool NoOffers;
            public DateTime? LastOffer;
            public decimal Balance;
            public long Limit;
            public int Bounced;
            public decimal BouncedSum;
            public List<Line> Lines = new List<Line>();
        }
        /// <summary>
        /// State shared by every customer in one run: products, group cache, cross rows by anchor,
        /// costs and the percentile function.
        /// </summary>
        class Book
        {
            public DateTime Today;
            public Dictionary<long, ProductInfo> Products = new Dictionary<long, ProductInfo>();
            public Dictionary<long, List<ProductInfo>> ByGroup;
            public Dictionary<long, List<CrossRow>> CrossByAnchor = new Dictionary<long, List<CrossRow>>();
            /// <summary>
            /// The default percentile of 0 applies until For or ForAll sets a real one.
            /// </summary>
            public Func<decimal, double> Percentile = m => 0;
            public Dictionary<long, decimal> Costs = new Dictionary<long, decimal>();
            public List<ProductInfo> Group(long id)
            {
                // The group cache is built on first use and cleared by LoadProducts, so it
                // reflects every product loaded so far. An unknown group returns a new empty list.
                if (ByGroup == null) ByGroup = Products.Values.Where(p => p.GroupId > 0).GroupBy(p => p.GroupId).ToDictionary(g => g.Key, g => g.ToList());
                List<ProductInfo> list;
                return ByGroup.TryGetValue(id, out list) ? list : new List<ProductInfo>();
            }
            /// <summary>
            /// Rows are indexed by anchor; calling this twice with the same rows stores duplicates.
            /// </summary>
            public void AddCross(IEnumerable<CrossRow> rows)
            {
                foreach (CrossRow row in rows)
                {
                    List<CrossRow> list;
                    if (!CrossByAnchor.TryGetValue(row.Anchor, out list)) CrossByAnchor[row.Anchor] = list = new List<CrossRow>();
                    list.Add(row);
                }
            }
        }
    }
}
