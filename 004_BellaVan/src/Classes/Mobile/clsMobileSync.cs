/*
 * Builds the phone's sync feed. Changes reads up to a capped number of outbox entries after a
 * version cursor, Build turns them into change items, and Single reuses Build for one just-saved
 * row. Build checks the user once, then each loader snapshots all ids of its type with one grouped
 * read, filtered by the user's AccessCheck and by the optional document start date. Items come out
 * in feed order: a snapshotted row becomes {type,id,version,op,data}, and a missing row becomes a
 * data-less delete or is dropped. Page.Next carries the cursor the phone sends back as since on
 * its next call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// The sync feed: turns outbox rows into full row snapshots, in stable batches.
    /// Delete ops carry no data: the phone removes the row by Type+Id.
    /// </summary>
    internal static class clsMobileSync
    {
        /// <summary>
        /// Compared against the Recycle byte of invoices, financial documents and products: Exist
        /// marks a live document, Delete marks a deleted product.
        /// </summary>
        private const byte Exist = 1, Delete = 3;

        /// <summary>
        /// One response of the feed, filled by Build; Changes sets More after Build returns, and
        /// ToJson wraps the same Changes array without copying it.
        /// </summary>
        public sealed class Page
        {
            public long Version;                       // server version now
            public JArray Changes = new JArray();      // ordered changes
            public long Next;                          // cursor for the next page
            public bool More;                          // this page was full → pull again

            /// <summary>
            /// The key names here are the wire format the phone reads, so renaming one breaks the
            /// client.
            /// </summary>
            public JObject ToJson()
            {
                return new JObject
                {
                    { "version", Version },
                    { "next", Next },
                    { "more", More },
                    { "changes", Changes }
                };
            }
        }

        // --------------------------------------------------------------
        // single-row snapshots, shared by the feed and by POST results
        // --------------------------------------------------------------

        private static string Iso(DateTime? value)
        {
            // Seconds precision with no fraction or offset, using the invariant culture so the
            // server's locale cannot change digits or separators; a null date stays null in the
            // JSON.
            return value.HasValue ? value.Value.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) : null;
        }

        /// <summary>
        /// Convenience overload for the full pull with no type filter.
        /// </summary>
        public static Page Changes(long since, int limit, DateTime? docsFrom, bool withBalance, short userId)
        {
            return Changes(since, limit, docsFrom, withBalance, userId, null);
        }

        /// <summary>Page of changes since a version (optionally for ONE data type —
        /// the partial "send now" pulls just the type the user changed).</summary>
        public static Page Changes(long since, int limit, DateTime? docsFrom, bool withBalance, short userId, string type)
        {
            // Clamps the page size to 1..2000, so 0 or -3 becomes 1 and 5000 becomes 2000.
            limit = Math.Max(1, Math.Min(limit, 2000));
            // Items dropped later by Build still count here, so a page can hold fewer items than
            // limit and still report More.
            List<clsMobileStore.Change> feed = clsMobileStore.Since(since, limit, type);
            Page page = Build(feed, since, docsFrom, withBalance, userId);
            // More only means the store returned a full batch. With limit 500 and exactly 500
            // pending entries it is true, and the next call gets an empty page whose Next stays at
            // since and whose More is false.
            page.More = feed.Count == limit;
            return page;
        }

        /// <summary>The one row just saved, as a change item ({type,id,version,op,data})
        /// — POST returns this so approved rows do not wait for the next pull.</summary>
        public static JObject Single(string type, long id, short userId)
        {
            // A version of zero or less means the store has no outbox record for this row, so
            // there is nothing to send.
            long version = clsMobileStore.EntityVersion(type, id);
            if (version <= 0)
                return null;
            // Passes since 0, no document date filter and the balance on. Op "U" carries the row
            // as a normal update.
            Page page = Build(new List<clsMobileStore.Change>
            {
                new clsMobileStore.Change { Type = type, Id = id, Version = version, Op = "U" }
            }, 0, null, true, userId);
            // Null when the row was filtered out by the user's rights or the date check. The raw
            // types are the exception: for them the single item is a delete.
            return page.Changes.Count > 0 ? (JObject)page.Changes[0] : null;
        }

        // --------------------------------------------------------------
        // the page: change list in feed order
        // --------------------------------------------------------------

        /// <summary>Snapshot the changed rows in one read per data type, and emit
        /// them in the order of the feed.</summary>
        private static Page Build(List<clsMobileStore.Change> feed, long since,
            DateTime? docsFrom, bool withBalance, short userId)
        {
            // The user check runs before any read and even for an empty feed, so an unaffiliated
            // user always gets the exception rather than an empty page.
            string affiliationProblem = clsMobileCommands.UserProblem(userId);
            if (affiliationProblem != null)
                throw new UnauthorizedAccessException(affiliationProblem);
            // One AccessCheck is shared by every loader below, so all types in a page are filtered
            // against the same rights.
            AccessCheck access = clsAccess.For(userId);

            // Version is read before the snapshots, so rows changed while this page is built are
            // still picked up on the next pull. Next starts at since so an empty page leaves the
            // cursor where it was.
            Page page = new Page { Version = clsMobileStore.CurrentVersion(), Next = since };
            if (feed.Count == 0)
                return page;
            // The cursor moves to the last feed entry's version even when that entry is dropped
            // below, so hidden rows are not asked for again on every pull.
            page.Next = feed[feed.Count - 1].Version;

            // Each loader receives only the ids of its own type and returns a map from id to data.
            // Ids the user may not see are simply absent from it.
            var customers = Customers(feed.Where(f => f.Type == "Customer").Select(f => f.Id), withBalance, access);
            var products = Products(feed.Where(f => f.Type == "Product").Select(f => f.Id));
            // Schema rows come from the definitions one at a time, with the feed id narrowed to
            // int.
            var schema = feed.Where(f => f.Type == "Schema")
                .ToDictionary(f => f.Id, f => clsMobileDefinitions.Schema((int)f.Id));
            var invoices = Invoices(feed.Where(f => f.Type == "Invoice").Select(f => f.Id), docsFrom, access);
            var accounts = Accounts(feed.Where(f => f.Type == "Account").Select(f => f.Id), docsFrom, access);
            var days = ReportDays(feed.Where(f => f.Type == "Day").Select(f => f.Id), access);
            var profits = ReportProfits(feed.Where(f => f.Type == "Profit").Select(f => f.Id), access);
            // Fund and Checks are whole-report snapshots stored under id 1, so any one feed entry
            // of these types triggers a single fresh report.
            var fund = feed.Any(f => f.Type == "Fund") ? ReportFund(access) : new Dictionary<long, JObject>();
            var checks = feed.Any(f => f.Type == "Checks") ? ReportChecks(access) : new Dictionary<long, JObject>();
            // Notes are filtered by user id rather than by the AccessCheck.
            var notes = clsMobileExtraData.Notes(feed.Where(f => f.Type == "Note").Select(f => f.Id), userId);
            var installments = clsMobileExtraData.Installments(feed.Where(f => f.Type == "Installment").Select(f => f.Id), access);
            var payrolls = clsMobileExtraData.Payrolls(feed.Where(f => f.Type == "Payroll").Select(f => f.Id), access);
            var bookings = clsMobileAppt.Bookings(feed.Where(f => f.Type == "Appt").Select(f => f.Id), access);
            var waits = clsMobileAppt.Waits(feed.Where(f => f.Type == "ApptWait").Select(f => f.Id), access);
            var apptSetup = clsMobileAppt.Setup(feed.Where(f => f.Type == "ApptSetup").Select(f => f.Id), access);

            // This second pass walks the feed rather than the maps, which keeps the change order
            // identical to the outbox order.
            foreach (clsMobileStore.Change f in feed)
            {
                Dictionary<long, JObject> source;
                switch (f.Type)
                {
                    case "Customer": source = customers; break;
                    case "Product": source = products; break;
                    case "Schema": source = schema; break;
                    case "Invoice": source = invoices; break;
                    case "Account": source = accounts; break;
                    case "Day": source = days; break;
                    case "Profit": source = profits; break;
                    case "Fund": source = fund; break;
                    case "Checks": source = checks; break;
                    case "Note": source = notes; break;
                    case "Installment": source = installments; break;
                    case "Payroll": source = payrolls; break;
                    case "Appt": source = bookings; break;
                    case "ApptWait": source = waits; break;
                    case "ApptSetup": source = apptSetup; break;
                    // Types this switch does not know are skipped without any item.
                    default: continue;
                }
                // For the other types, a row that is missing and not marked D is dropped rather
                // than deleted on the phone. An example is a customer the user lost access to.
                bool raw = f.Type == "Note" || f.Type == "Installment" || f.Type == "Payroll"
                    || f.Type == "Appt" || f.Type == "ApptWait" || f.Type == "ApptSetup";   // a missing row of these types counts as deleted
                JObject data;
                // Both paths copy the feed item's version, so the phone can compare versions per
                // row.
                if (!source.TryGetValue(f.Id, out data))
                {
                    // not in the snapshot: deleted, or no longer visible to this user
                    if (f.Op == "D" || raw)
                        page.Changes.Add(new JObject
                        {
                            { "type", f.Type }, { "id", f.Id }, { "version", f.Version }, { "op", "D" }
                        });
                    // Only the delete case emits an item here, and it has no data key.
                    continue;
                }
                // The op is passed through as stored, so a row that is still found keeps its op
                // even when the outbox says D.
                page.Changes.Add(new JObject
                {
                    { "type", f.Type }, { "id", f.Id }, { "version", f.Version }, { "op", f.Op }, { "data", data }
                });
            }
            return page;
        }

        // --------------------------------------------------------------
        // snapshots: one data read per type, many rows per read (chunked
        // to stay clear of the IN-parameter limit)

        /// <summary>Customers the user may use, with their custom values, their
        /// locations and, on request, their balance.</summary>
        private static Dictionary<long, JObject> Customers(IEnumerable<long> ids, bool withBalance, AccessCheck access)
        {
            // Customers outside the user's rights are removed before the read, so Build never sees
            // them and sends no update for them.
            Dictionary<long, JObject> map = new Dictionary<long, JObject>();
            List<long> keep = ids.Where(access.CanUseAccount).ToList();
            if (keep.Count == 0)
                return map;
            // The chunked read returns the rows found. Ids with no customer row simply drop out.
            List<TblCustomer> customers = Db.ByIds(keep, part =>
                Db.Read(db => db.TblCustomers.Where(x => part.Contains(x.CustomerID)).ToList()));

            // The values map is indexed directly, so every customer read here needs an entry in
            // it.
            var values = clsMobileDefinitions.CustomerValues(customers);
            var locations = clsMobileExtraData.Locations(customers.Select(c => c.CustomerID));
            foreach (TblCustomer c in customers)
            {
                // Null text fields are sent as empty strings and the name is trimmed, so the phone
                // never receives nulls for these. A null joinParentId becomes 0.
                JObject row = new JObject
                {
                    { "id", c.CustomerID },
                    { "code", c.CustomerCod },
                    { "name", (c.CustomerName ?? "").Trim() },
                    { "mobile", c.CustomerMob ?? "" },
                    { "tel", c.CustomerTel ?? "" },
                    { "address", c.CustomerAddress ?? "" },
                    { "nationalCode", c.CustomerNationalCod ?? "" },
                    { "active", c.Active },
                    { "deleted", c.Recycle },
                    { "typeCode", (int)c.CustomerTypeCode },
                    { "groupId", c.CustomerParentID },
                    { "accType", c.CustomerAccType },
                    { "joinParentId", c.CustomerJoinParentID ?? 0 },
                    { "values", values[c.CustomerID] }
                };
                JArray where;
                // The locations key is added only for customers that have locations, so the phone
                // must treat it as optional.
                if (locations.TryGetValue(c.CustomerID, out where))
                    row["locations"] = where;
                if (withBalance)
                {
                    // Copied into a local so the query lambda captures this customer's id rather
                    // than the loop variable.
                    long id = c.CustomerID;
                    // One database call per customer, made only when the balance is requested. A
                    // null result is sent as 0.
                    CustomerTotalAmountResult balance = Db.Read(db => db.CustomerTotalAmountOf(id));
                    row["balance"] = balance != null ? (balance.CustomerTotalAmount ?? 0m) : 0m;
                }
                map[c.CustomerID] = row;
            }
            return map;
        }

        /// <summary>Product and group rows, with the user-defined values of the
        /// products, the price set and the stock per store.</summary>
        private static Dictionary<long, JObject> Products(IEnumerable<long> ids)
        {
            Dictionary<long, JObject> map = new Dictionary<long, JObject>();
            List<long> keep = ids.ToList();
            if (keep.Count == 0)
                return map;
            // Takes the lowest repository id. With no repositories this is 0, and the per-product
            // stock below is skipped.
            int repository = Db.Read(db => db.TblRepositories.OrderBy(r => r.RepositoryID)
                .Select(r => r.RepositoryID).FirstOrDefault());

            // stock per store
            var stocks = new Dictionary<long, JObject>();
            // A single call with zeros loads totals for all products and stores. The rows are then
            // cut down to the requested ids.
            if (keep.Count > 0)
            {
                try
                {
                    var wanted = new HashSet<long>(keep);
                    foreach (sp_TotalProductResult row in Db.Read(db => db.sp_TotalProduct(0, 0, true).ToList()))
                    {
                        // Rows without a product id or a store id cannot be keyed, so they are
                        // ignored.
                        if (!row.ProductId.HasValue || !wanted.Contains(row.ProductId.Value) || !row.RepositoryID.HasValue)
                            continue;
                        JObject store;
                        if (!stocks.TryGetValue(row.ProductId.Value, out store))
                            stocks[row.ProductId.Value] = store = new JObject();
                        // Stores are keyed by their id as an invariant-culture string, because
                        // JObject property names are strings.
                        store[row.RepositoryID.Value.ToString(CultureInfo.InvariantCulture)] = row.ProductTotalCount ?? 0m;
                    }
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "موجودی انبارها برای اپ موبایل"); }
            }

            List<TblProduct> products = Db.ByIds(keep, part =>
                Db.Read(db => db.TblProducts.Where(x => part.Contains(x.ProductID)).ToList()));
            // Custom values are loaded for non-group products only. Groups never get a values key.
            var values = clsMobileDefinitions.ProductValues(products.Where(x => !x.IsGroup));

            foreach (TblProduct p in products)
            {
                long id = p.ProductID;
                decimal stock = 0;
                // The single-store stock figure is read only for non-group products of type 1, and
                // only when a first repository exists. Everything else reports 0.
                if (!p.IsGroup && p.ProductTypeID == 1 && repository > 0)
                {
                    try
                    {
                        // One procedure call per qualifying product. A null total or no matching
                        // row gives 0.
                        stock = Db.Read(db => db.sp_TotalProduct(id, repository, false)
                            .Where(x => x.ProductId == id).Select(x => x.ProductTotalCount).FirstOrDefault() ?? 0);
                    }
                    catch (Exception ex) { clsErrorLog.Write(ex, "موجودی کالا برای اپ موبایل"); }
                }
                JObject row = new JObject
                {
                    { "id", id },
                    { "code", p.ProductCod },
                    { "name", (p.ProductName ?? "").Trim() },
                    { "barcode", p.ProductBarcod ?? "" },
                    { "groupId", p.GroupID },
                    { "isGroup", p.IsGroup },
                    { "type", (int)p.ProductTypeID },
                    { "recycle", (int)p.Recycle },
                    { "deleted", p.Recycle == Delete },
                    { "stock", stock },
                    { "prices", new JObject
                        {
                            { "unit", p.UnitPrice ?? 0m },
                            { "single", p.SingleUnitPrice },
                            { "cooperation", p.CooperationUnitPrice },
                            { "major", p.MajorUnitPrice },
                            { "agency", p.AgencyUnitPrice }
                        } },
                    { "parentId", p.ParentID },
                    { "profitAmount", p.UnitPriceSalesAmount },
                    { "profitPercent", p.UnitPriceSalesPercent },
                    { "pointOfOrder", p.PointOfOrder }
                };
                // The row is stored before the optional keys are added. JObject is a reference
                // type, so the additions still show in the map.
                map[id] = row;
                JObject store;
                if (stocks.TryGetValue(id, out store))
                    row["stocks"] = store;
                JObject valuesRow;
                if (values.TryGetValue(id, out valuesRow))
                    row["values"] = valuesRow;
            }
            return map;
        }

        /// <summary>Invoices: header, lines with their serials and custom fields,
        /// and the document's currency figures.</summary>
        private static Dictionary<long, JObject> Invoices(IEnumerable<long> ids, DateTime? docsFrom, AccessCheck access)
        {
            Dictionary<long, JObject> map = new Dictionary<long, JObject>();
            List<long> keep = ids.ToList();
            if (keep.Count == 0)
                return map;
            List<TblInvoice> headers = Db.ByIds(keep, part =>
                Db.Read(db => db.TblInvoices.Where(x => part.Contains(x.InvoiceID)).ToList()));
            // A null docsFrom keeps every date. A header is also dropped when its customer is
            // outside the user's rights, which keeps the lines, serials and custom values of that
            // invoice from being loaded.
            headers = headers.Where(h => (docsFrom == null || h.InvoiceDate >= docsFrom.Value)
                && access.CanUseAccount(h.CustomerID)).ToList();

            var kept = headers.Select(h => h.InvoiceID).ToList();
            // Lines are loaded only for the headers that survived the filters. The lookup returns
            // an empty group for an invoice that has no lines.
            var lines = Db.ByIds(kept, part =>
                Db.Read(db => db.TblInvoiceDetails.Where(x => part.Contains(x.InvoiceID)).ToList()))
                    .ToLookup(r => r.InvoiceID);
            // Serial numbers are looked up for all loaded lines in one call.
            var serials = clsMobileSerials.OfDetails(
                lines.SelectMany(g => g).Select(r => r.InvoiceDetailsID));
            var fields = clsMobileInvoiceFields.All();   // every custom cell: its value, or blank
            var lineCustom = new Dictionary<long, Dictionary<int, string>>();
            var headerCustom = new Dictionary<long, Dictionary<int, string>>();
            // Custom values are loaded only when custom fields exist. Otherwise both maps stay
            // empty, headers get a null custom and lines get no custom key.
            if (fields.Count > 0)
            {
                List<long> detailIds = lines.SelectMany(g => g).Select(r => r.InvoiceDetailsID).ToList();
                lineCustom = Db.Read(db => clsInvoiceCustomValues.Load(db, detailIds));
                headerCustom = Db.Read(db => clsInvoiceCustomValues.LoadInvoices(db, kept));
            }
            // Currency data is read only when the currency feature is enabled.
            var currencies = clsCurrency.Enabled
                ? clsCurrency.LoadDocs(1, kept)
                : new Dictionary<long, clsCurrency.DocInfo>();

            foreach (TblInvoice h in headers)
            {
                JArray rows = new JArray();
                // Lines are sent in detail-id order so the phone sees a stable row order.
                foreach (TblInvoiceDetail r in lines[h.InvoiceID].OrderBy(x => x.InvoiceDetailsID))
                {
                    JObject line = new JObject
                    {
                        { "productId", r.ProductID },
                        { "quantity", r.Quantity },
                        { "unitPrice", r.UnitPrice },
                        { "total", r.TotalAmount },
                        { "discount", r.DiscountAmount },
                        { "discountPercent", r.DiscountPercent },
                        { "taxPercent", r.TaxPercent },
                        { "taxCityPercent", r.TaxCityPercent },
                        { "net", r.TotalAmountTaxDiscount },
                        { "repositoryId", r.RepositoryID },
                        { "description", r.RowDescription ?? "" }
                    };
                    // Only lines that have serials get a serials array.
                    if (serials.Contains(r.InvoiceDetailsID))
                        line["serials"] = new JArray(serials[r.InvoiceDetailsID]);
                    if (fields.Count > 0)
                    {
                        Dictionary<int, string> given;
                        // A line with no stored values passes null, and RowJson still builds every
                        // field for it.
                        lineCustom.TryGetValue(r.InvoiceDetailsID, out given);
                        line["custom"] = clsMobileInvoiceFields.RowJson(given, fields);
                    }
                    rows.Add(line);
                }
                Dictionary<int, string> headerGiven;
                headerCustom.TryGetValue(h.InvoiceID, out headerGiven);
                clsCurrency.DocInfo fx;
                map[h.InvoiceID] = new JObject
                {
                    { "custom", fields.Count > 0 ? clsMobileInvoiceFields.RowJson(headerGiven, fields) : (JToken)null },   // every custom cell: its value, or blank
                    { "currency", currencies.TryGetValue(h.InvoiceID, out fx) && fx.CurrencyID > 0
                        ? new JObject { { "id", fx.CurrencyID }, { "rate", fx.Rate }, { "foreignTotal", fx.ForeignTotal } }
                        : (JToken)null },
                    { "id", h.InvoiceID },
                    { "type", (int)h.InvoiceType },
                    { "number", h.DocumentNumber },
                    { "date", Iso(h.InvoiceDate) },
                    { "customerId", h.CustomerID },
                    { "customerName", (h.CustomerName ?? "").Trim() },
                    { "total", h.TotalAmount },
                    { "discount", h.DiscountAmount },
                    { "discountPercent", h.DiscountPercent },
                    { "transfer", h.Transfer },
                    { "description", h.Description ?? "" },
                    { "recycle", (int)h.Recycle },
                    { "live", h.Recycle == Exist },
                    { "userId", (int)h.UserID },
                    { "createdAt", Iso(h.InvoiceSystemDateTime) },
                    { "rows", rows },
                    { "sourceId", h.ChangeFromInvoiceID }
                };
            }
            return map;
        }

        /// <summary>The top-level cheques booked on the given document lines, with
        /// their bank name and whether they are locked.</summary>
        private static Dictionary<long, List<JObject>> AccountChecks(List<long> detailIds)
        {
            Dictionary<long, List<JObject>> map = new Dictionary<long, List<JObject>>();
            if (detailIds.Count == 0)
                return map;

            // The local variable holds the same value as the Exist constant and is used inside the
            // query below.
            byte exist = 1;
            // Only top-level cheques, those with ParentID 0, are read. Follow-up rows hang under
            // them through ParentID.
            List<TblCheck> checks = Db.ByIds(detailIds, part =>
                Db.Read(db => db.TblChecks.Where(c => part.Contains(c.AccountDetailsID) && c.ParentID == 0L).ToList()));
            if (checks.Count == 0)
                return map;

            // cheques that have follow-up rows on live documents
            List<long> checkIds = checks.Select(c => c.CheckID).ToList();
            // A cheque lands in this set when at least one child row belongs to a document whose
            // Recycle equals 1.
            HashSet<long> locked = new HashSet<long>(Db.ByIds(checkIds, part =>
                Db.Read(db => db.TblChecks.Where(c => part.Contains(c.ParentID) && c.TblAccountDetail.TblAccount.Recycle == exist)
                    .Select(c => c.ParentID).Distinct().ToList())));

            // status per cheque
            var latest = Db.ByIds(checkIds, part =>
                Db.Read(db => db.TblCheckStatus.Where(s => part.Contains(s.CheckID)).ToList()))
                    .ToDictionary(s => s.CheckID, s => s.CheckStatus);

            // Bank ids are widened to long for the chunked read, and the resulting map is keyed
            // back by the bank's own id type.
            List<long> bankIds = checks.Select(c => c.BankId).Distinct().ToList().Select(b => (long)b).ToList();
            var banks = Db.ByIds(bankIds, part =>
                Db.Read(db => db.TblBanks.Where(b => part.Contains((long)b.BankId))
                    .Select(b => new { b.BankId, b.BankName }).ToList()))
                    .ToDictionary(b => b.BankId, b => (b.BankName ?? "").Trim());

            foreach (TblCheck c in checks)
            {
                int status;
                // locked: it has follow-up rows, or its status differs from its reference
                bool cleared = locked.Contains(c.CheckID)
                    || (latest.TryGetValue(c.CheckID, out status) && status != c.RefrenceID);
                // Cheques are grouped by the document line they were booked on.
                List<JObject> list;
                if (!map.TryGetValue(c.AccountDetailsID, out list))
                    map[c.AccountDetailsID] = list = new List<JObject>();
                list.Add(new JObject
                {
                    { "id", c.CheckID },
                    { "number", c.CheckNumber },
                    { "amount", c.Amount },
                    { "due", Iso(c.CheckDate) },
                    { "bankId", c.BankId },
                    { "bank", banks.TryGetValue(c.BankId, out string name) ? name : "" },
                    { "locked", cleared }
                });
            }
            return map;
        }

        /// <summary>Financial documents: the header and every line of each one.
        /// Headers are visible per their own rights (their customer/account); each
        /// line must touch no account the user may not use.</summary>
        private static Dictionary<long, JObject> Accounts(IEnumerable<long> ids, DateTime? docsFrom, AccessCheck access)
        {
            Dictionary<long, JObject> map = new Dictionary<long, JObject>();
            List<long> keep = ids.ToList();
            if (keep.Count == 0)
                return map;
            // Only the date filter is applied here. The rights check comes per document in the
            // loop, because it also needs the lines.
            List<TblAccount> headers = Db.ByIds(keep, part =>
                Db.Read(db => db.TblAccounts.Where(x => part.Contains(x.AccountID)).ToList()))
                    .Where(h => docsFrom == null || h.AccountDate >= docsFrom.Value).ToList();

            var lines = Db.ByIds(headers.Select(h => h.AccountID).ToList(), part =>
                Db.Read(db => db.TblAccountDetails.Where(x => part.Contains(x.AccountID)).ToList()))
                    .ToLookup(r => r.AccountID);
            // Cheques are loaded for the lines of every date-kept document, including the ones
            // skipped below for rights.
            var checksByLine = AccountChecks(lines.SelectMany(g => g).Select(d => d.AccountDetailsID).ToList());
            foreach (TblAccount h in headers)
            {
                // Lines are ordered by RowIndex, with the detail id as tie-breaker, so the order
                // is stable even when indexes repeat.
                List<TblAccountDetail> ordered = lines[h.AccountID].OrderBy(x => x.RowIndex).ThenBy(x => x.AccountDetailsID).ToList();
                // The header's customer must be usable. Failing that, or any line's debit or
                // credit account, leaves the whole document out of the map, and Build then sends
                // nothing for it unless its op is D.
                if (!access.CanUseAccount(h.CustomerID))
                    continue;
                if (ordered.Any(d => !access.CanUseAccount(d.DebitID) || !access.CanUseAccount(d.CreditorID)))
                    continue;   // a line touches someone they may not use → skip the whole set
                JArray rows = new JArray();
                foreach (TblAccountDetail r in ordered)
                {
                    JObject line = new JObject
                    {
                        { "index", r.RowIndex },
                        { "debitId", r.DebitID },
                        { "creditId", r.CreditorID },
                        { "debit", r.Debit },
                        { "creditor", r.Creditor },
                        { "bankId", r.BankId },
                        { "kind", r.PayReceiptID },
                        { "description", r.RowDescription ?? "" }
                    };
                    List<JObject> bookedChecks;
                    // The checks key appears only on lines that have top-level cheques.
                    if (checksByLine.TryGetValue(r.AccountDetailsID, out bookedChecks))
                        line["checks"] = new JArray(bookedChecks);
                    rows.Add(line);
                }
                map[h.AccountID] = new JObject
                {
                    { "id", h.AccountID },
                    { "type", (int)h.AccountType },
                    { "number", h.DocumentNumber },
                    { "date", Iso(h.AccountDate) },
                    { "customerId", h.CustomerID },
                    { "description", h.Description ?? "" },
                    { "recycle", (int)h.Recycle },
                    { "live", h.Recycle == Exist },
                    { "automatic", h.Automatic != 0 },
                    { "billNumber", h.BillNumber },
                    { "invoiceId", h.DraftID ?? 0L },
                    { "userId", (int)h.UserID },
                    { "createdAt", Iso(h.AccountDateTimeRegister) },
                    { "rows", rows }
                };
            }
            return map;
        }

        // --------------------------------------------------------------
        // report snapshots, computed fresh for each change notice
        // --------------------------------------------------------------

        private static Dictionary<long, JObject> ReportDays(IEnumerable<long> ids, AccessCheck access)
        {
            // The two rights each govern one part of the day report. Without either right the map
            // stays empty, and since Day is not a raw type, such changes are dropped rather than
            // sent as deletes.
            bool docs = access.Can("rep.sales.open");
            bool ops = access.Can("rep.document.open");
            if (!docs && !ops)
                return new Dictionary<long, JObject>();   // no report rights, no report data
            // Assumes each returned day has an ops object, which is trimmed in place below.
            var map = clsMobileReportData.Days(ids);
            string[] opRows = { "Sale", "Purchase", "SaleReturn", "PurchaseReturn" };
            string[] cashRows = { "Receipt", "Payment", "Expense" };
            foreach (JObject day in map.Values)
            {
                JObject rowsByKind = (JObject)day["ops"];
                // Without the sales right, the sale, purchase and return rows are removed and the
                // products list is emptied.
                foreach (string kind in docs ? new string[0] : opRows) rowsByKind.Remove(kind);
                // Without the document right, the receipt, payment and expense rows are removed
                // and the expenses list is emptied.
                foreach (string kind in ops ? new string[0] : cashRows) rowsByKind.Remove(kind);
                if (!docs) day["products"] = new JArray();
                if (!ops) day["expenses"] = new JArray();
            }
            return map;
        }

        private static Dictionary<long, JObject> ReportProfits(IEnumerable<long> ids, AccessCheck access)
        {
            // Profit data needs both the financial report right and the cost-view right. Missing
            // either returns an empty map, so the changes are dropped.
            if (!access.Can("rep.financial.open") || !access.Can("view.cost"))
                return new Dictionary<long, JObject>();
            return clsMobileReportData.Profits(ids);
        }
        private static Dictionary<long, JObject> ReportFund(AccessCheck access)
        {
            var map = new Dictionary<long, JObject>();
            // Keyed under 1, so only a Fund feed entry with id 1 finds data in Build. This needs
            // both the fund report and bank balance rights.
            if (access.Can("rep.fund.open") && access.Can("view.bankbalance"))
                map[1] = clsMobileReportData.Fund();
            return map;
        }

        private static Dictionary<long, JObject> ReportChecks(AccessCheck access)
        {
            var map = new Dictionary<long, JObject>();
            // Keyed under 1 like the fund report. Only the cheque report right is needed.
            if (access.Can("rep.check.open"))
                map[1] = clsMobileReportData.Checks();
            return map;
        }
    }
}
