/*
 * Answers mobile requests about serial numbers: looking up stock state and history, validating the
 * serials on a draft invoice, and writing or retiring the serial documents tied to an invoice.
 * Lookup cleans the input, then reads one document-ordered result set through Load, which works
 * out per-product stock by counting entry against exit operations. When allowed, it also reads
 * History, and it shapes both into a reply built by Reply. Check also relies on Load, adds to the
 * caller's warnings list, and may set a draft row's repository. Write, Delete and OwnOf work on
 * the serial documents whose Recycle equals Exist, which every query here also filters on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// سریال در درخواست‌های موبایل: جست‌وجو، بررسی پیش‌نویس فاکتور و ثبت سند سریال.
    /// </summary>
    internal static class clsMobileSerials
    {
        /// <summary>
        /// Recycle value of a live serial document; Write and Delete retire documents by setting
        /// other values, which drops them from every query in this class.
        /// </summary>
        private const byte Exist = 1;

        /// <summary>
        /// Target of a raw SQL query in Load, so field names must match the selected column names
        /// for ExecuteQuery to fill them.
        /// </summary>
        private sealed class SerialRow
        {
            public string SerialNumber;
            public long ProductID;
            public int RepositoryID;
            public byte OperationTypeID;
            public long SerialMainID;
            public long InvoiceID;
            public DateTime OperationDate;
            public string Description;
        }

        /// <summary>وضعیت یک سریال برای یک کالا.</summary>
        internal sealed class Stock
        {
            public string Serial;
            public long ProductId;
            /// <summary>
            /// True when entry operations for this serial and product outnumber exit operations.
            /// </summary>
            public bool InStock;
            /// <summary>
            /// Set only when InStock; otherwise left at 0.
            /// </summary>
            public int RepositoryId;
            /// <summary>
            /// Null when the serial has no exit operation for this product.
            /// </summary>
            public DateTime? LastExitDate;
            public string LastExitText;
        }

        /// <summary>قالب فعال سریال.</summary>
        private sealed class Pattern
        {
            /// <summary>
            /// Regular expression tried by FormatProblem, only against serials whose length equals
            /// Length.
            /// </summary>
            public string Text;
            public int Length;
        }

        /// <summary>
        /// یک رویداد تاریخچه‌ی یک سریال. UnitPrice: بهای ردیف فاکتور؛ InvoiceType: از خود فاکتور.
        /// </summary>
        private sealed class HistoryRow
        {
            public string SerialNumber;
            public long ProductID;
            public int RepositoryID;
            public byte OperationTypeID;
            public long SerialMainID;
            /// <summary>
            /// Serial document's own number, shown when the event has no joined invoice number.
            /// </summary>
            public long SerialDoc;
            public long InvoiceID;
            public DateTime OperationDate;
            public string SerialCustomer;
            public string Description;
            /// <summary>
            /// These four come from LEFT JOINs, so they are null when the serial document has no
            /// matching invoice or invoice line.
            /// </summary>
            public byte? InvoiceType;
            public long? InvoiceNumber;
            public string InvoiceCustomer;
            public decimal? UnitPrice;
        }

        /// <summary>فاکتورهایی که سریال را وارد انبار می‌کنند.</summary>
        public static bool IsEntry(string action)
        {
            // Exact, case-sensitive match; any other action, unknown ones included, is treated as
            // an exit by Check and Write.
            return action == "purchase_invoice" || action == "sale_return";
        }

        public static bool HasSerials(AiDraft d)
        {
            // A row whose Serials is null or empty does not count.
            return d.Rows.Any(r => r.Serials != null && r.Serials.Count > 0);
        }

        /// <summary>کلید کالا+سریال.</summary>
        public static string Key(long productId, string serial)
        {
            // Keys match whatever the spacing or letter case of the serial: product 42 with " ab-1
            // " gives "42|AB-1", and a null serial gives "42|". Check recovers the serial as the
            // text after the first '|'.
            return productId.ToString(CultureInfo.InvariantCulture) + "|" + (serial ?? "").Trim().ToUpperInvariant();
        }

        /// <summary>
        /// جست‌وجوی سریال‌ها: وضعیت موجودی و در صورت درخواست، تاریخچه‌ی هر سریال.
        /// </summary>
        public static JObject Lookup(Guid id, JObject data, short userId = 0)
        {
            // The history flag must be present and true; history adds a permission check and a
            // second query.
            bool withHistory = data != null && data["history"] != null && (bool)data["history"];
            AccessCheck access = null;
            if (withHistory)
            {
                // تاریخچه‌ی سریال همان مجوز گشودن سند در نرم‌افزار را می‌خواهد.
                access = userId > 0 ? clsAccess.For(userId) : null;
                if (access == null || !access.Can("rep.product.open"))
                    return Reply(id, "rejected", "اجازه‌ی دیدن سابقه‌ی سریال را ندارید.");
            }

            var serials = new List<string>();
            if (data != null)
            {
                // Both a single "serial" and a "serials" array are accepted, and they are merged
                // into one list.
                if (data["serial"] != null) serials.Add((string)data["serial"]);
                if (data["serials"] is JArray list)
                    serials.AddRange(list.Select(t => (string)t));
            }
            // Clean drops empty and over-long values, and Distinct keeps only the first spelling
            // of serials that differ only in case.
            serials = serials.Select(clsMobileSerials.Clean).Where(s => s != null)
                .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (serials.Count == 0)
                return Reply(id, "rejected", "سریالی برای جست‌وجو فرستاده نشده است.");
            // Above 200 distinct serials the request is rejected without touching the database.
            if (serials.Count > 200)
                return Reply(id, "rejected", "در هر درخواست حداکثر ۲۰۰ سریال.");

            // Keyed by trimmed upper-case serial, each with one Stock per product that has ever
            // carried it.
            Dictionary<string, List<Stock>> all = clsMobileSerials.Load(serials);
            // Product names are fetched in chunks by Db.ByIds, but only for products that appear
            // in some state.
            Dictionary<long, string> names = Db.ByIds<long, TblProduct>(all.Values
                .SelectMany(x => x).Select(x => x.ProductId).Distinct().ToList(),
                part => Db.Read(db => db.TblProducts.Where(p => part.Contains(p.ProductID)).ToList()))
                .ToDictionary(p => p.ProductID, p => (p.ProductName ?? "").Trim());
            Dictionary<int, string> repositories = Db.Read(db => db.TblRepositories.ToList())
                .ToDictionary(r => r.RepositoryID, r => (r.RepositoryName ?? "").Trim());
            // History runs only after the permission check has passed, and reuses the repository
            // and product name maps.
            Dictionary<string, JArray> histories = withHistory
                ? History(serials, access, repositories, names)
                : new Dictionary<string, JArray>();
            // Upper-casing matches the keys History builds; serials are already trimmed by Clean.
            Func<string, JArray> historyOf = s => histories.TryGetValue(s.ToUpperInvariant(), out var h) ? h : new JArray();

            JArray items = new JArray();
            foreach (string serial in serials)
            {
                JArray matches = new JArray();
                foreach (Stock x in StatesOf(all, serial))
                {
                    JObject match = new JObject
                    {
                        { "productId", x.ProductId },
                        { "productName", names.TryGetValue(x.ProductId, out string n) ? n : "" },
                        { "inStock", x.InStock }
                    };
                    // The repository is reported only for serials still in stock.
                    if (x.InStock)
                    {
                        match["repositoryId"] = x.RepositoryId;
                        match["repositoryName"] = repositories.TryGetValue(x.RepositoryId, out string r) ? r : "";
                    }
                    // Exit date is formatted with the invariant culture, so it is always
                    // yyyy-MM-dd.
                    if (x.LastExitDate != null)
                        match["lastExit"] = new JObject
                        {
                            { "date", x.LastExitDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) },
                            { "text", x.LastExitText ?? "" }
                        };
                    matches.Add(match);
                }
                JObject item = new JObject
                {
                    { "serial", serial },
                    { "known", matches.Count > 0 },
                    { "matches", matches }
                };
                // Unknown serials still get an empty history array when history was requested.
                if (withHistory) item["history"] = historyOf(serial);
                // سریال شناخته‌نشده: کالایی که قالبش با این سریال می‌خواند پیشنهاد می‌شود.
                if (matches.Count == 0)
                    try { long guess = clsPublic.Get_ProductID_With_SerialModel(serial); if (guess > 0) item["suggestedProductId"] = guess; }
                    catch (Exception) { }
                // Items keep the order of the cleaned request list.
                items.Add(item);
            }
            JObject reply = Reply(id, "done", null);
            reply["items"] = items;
            return reply;
        }

        /// <summary>عنوان نوع عملیات سند سریال.</summary>
        private static string OperationTitle(byte operation)
        {
            // Used by History for events not linked to an invoice; any unlisted operation gets a
            // generic title.
            switch (operation)
            {
                case (byte)clsPublic.Serial_Type.Vorod: return "ورود به انبار";
                case (byte)clsPublic.Serial_Type.Khoroj: return "خروج از انبار";
                case (byte)clsPublic.Serial_Type.VorodeAnbargardani: return "ورود انبارگردانی";
                case (byte)clsPublic.Serial_Type.VorodeEnteghalAzAnbar: return "ورود (انتقال بین انبارها)";
                case (byte)clsPublic.Serial_Type.KhorojeEnteghalBeAnbar: return "خروج (انتقال بین انبارها)";
                case (byte)clsPublic.Serial_Type.KhorojeAnbarGardani: return "خروج انبارگردانی";
                default: return "رویداد سریال";
            }
        }

        /// <summary>
        /// نوع فاکتورهایی که بهای ردیفشان بهای تمام‌شده است و بدون مجوز view.cost نشان داده نمی‌شود.
        /// </summary>
        private static bool IsCostInvoice(byte type)
        {
            // Used only in History: for the listed invoice types unitPrice is hidden without
            // view.cost, while all other types always show it.
            switch (type)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 18:
                    return true;
                default: return false;
            }
        }

        private static bool IsEntryOperation(byte type)
        {
            // Types outside both this set and the exit set are ignored by Load's counts, and
            // History labels them "out".
            return type == (byte)clsPublic.Serial_Type.Vorod || type == (byte)clsPublic.Serial_Type.VorodeAnbargardani
                || type == (byte)clsPublic.Serial_Type.VorodeEnteghalAzAnbar;
        }

        private static bool IsExitOperation(byte type)
        {
            return type == (byte)clsPublic.Serial_Type.Khoroj || type == (byte)clsPublic.Serial_Type.KhorojeAnbarGardani
                || type == (byte)clsPublic.Serial_Type.KhorojeEnteghalBeAnbar;
        }

        /// <summary>وضعیت هر سریال برای هر کالا از سندهای سریال معتبر؛ کلید: سریال با حروف بزرگ.</summary>
        internal static Dictionary<string, List<Stock>> Load(IEnumerable<string> serials)
        {
            // Null and empty serials are dropped and case-insensitive duplicates removed before
            // querying.
            var list = serials.Where(s => !string.IsNullOrEmpty(s)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var rows = new List<SerialRow>();
            // Serials are queried in batches of 400 to bound the parameter count of each query.
            for (int from = 0; from < list.Count; from += 400)
            {
                var part = list.Skip(from).Take(400).ToList();
                // Builds placeholders such as "{0},{1},{2}" for three serials; ExecuteQuery binds
                // them to args, so serial text never enters the SQL string.
                string marks = string.Join(",", part.Select((s, k) => "{" + k + "}"));
                object[] args = part.Cast<object>().ToArray();
                // Ordering by SerialMainID then SerialDetailsID puts entries and exits in document
                // order, which the repository and last-exit picks rely on.
                rows.AddRange(Db.Read(db => db.ExecuteQuery<SerialRow>(
                    "SELECT d.SerialNumber, d.ProductID, d.RepositoryID, m.OperationTypeID, m.SerialMainID,"
                    + " m.InvoiceID, m.OperationDate, m.Description"
                    + " FROM dbo.TblSerialDetails d JOIN dbo.TblSerialMain m ON m.SerialMainID = d.SerialMainID"
                    + " WHERE m.Recycle = " + Exist + " AND d.SerialNumber IN (" + marks
                    + ") ORDER BY m.SerialMainID, d.SerialDetailsID", args).ToList()));
            }
            var all = new Dictionary<string, List<Stock>>(StringComparer.Ordinal);
            // Rows are grouped by normalized serial and then by product, because one serial may
            // have been recorded under several products.
            foreach (var group in rows.GroupBy(r => (r.SerialNumber ?? "").Trim().ToUpperInvariant()))
            {
                var states = new List<Stock>();
                foreach (var product in group.GroupBy(r => r.ProductID))
                {
                    var entries = product.Where(r => IsEntryOperation(r.OperationTypeID)).ToList();
                    var exits = product.Where(r => IsExitOperation(r.OperationTypeID)).ToList();
                    var state = new Stock
                    {
                        Serial = product.First().SerialNumber.Trim(),
                        ProductId = product.Key,
                        InStock = entries.Count > exits.Count
                    };
                    // Each exit consumes the earliest remaining entry, so the current one is
                    // entries[exits.Count]. With entries in repositories 3 then 5 and one exit,
                    // the serial is in stock in repository 5. The index is in range because
                    // InStock means entries outnumber exits.
                    if (state.InStock) state.RepositoryId = entries[exits.Count].RepositoryID;
                    if (exits.Count > 0)
                    {
                        // The latest exit in document order supplies the reported date and
                        // description.
                        SerialRow last = exits[exits.Count - 1];
                        state.LastExitDate = last.OperationDate;
                        state.LastExitText = last.Description;
                    }
                    states.Add(state);
                }
                all[group.Key] = states;
            }
            return all;
        }

        /// <summary>
        /// تاریخچه‌ی هر سریال، حداکثر ۱۰۰ رویداد. رویدادها از سندهای سریال معتبر می‌آیند؛
        /// خریدار و بهای ردیف از فاکتور مربوط.
        /// </summary>
        private static Dictionary<string, JArray> History(List<string> serials, AccessCheck access,
            Dictionary<int, string> repositories, Dictionary<long, string> names)
        {
            // Batched like Load, but ordered by operation date first, so each history reads oldest
            // to newest.
            var rows = new List<HistoryRow>();
            for (int from = 0; from < serials.Count; from += 400)
            {
                var part = serials.Skip(from).Take(400).ToList();
                string marks = string.Join(",", part.Select((s, k) => "{" + k + "}"));
                object[] args = part.Cast<object>().ToArray();
                rows.AddRange(Db.Read(db => db.ExecuteQuery<HistoryRow>(
                    "SELECT d.SerialNumber, d.ProductID, d.RepositoryID, m.OperationTypeID, m.SerialMainID,"
                    + " m.DocumentNumber AS SerialDoc, m.InvoiceID, m.OperationDate,"
                    + " m.CustomerName AS SerialCustomer, m.Description,"
                    + " i.InvoiceType, i.DocumentNumber AS InvoiceNumber, i.CustomerName AS InvoiceCustomer,"
                    + " v.UnitPrice"
                    + " FROM dbo.TblSerialDetails d JOIN dbo.TblSerialMain m ON m.SerialMainID = d.SerialMainID"
                    + " LEFT JOIN dbo.TblInvoice i ON i.InvoiceID = m.InvoiceID"
                    + " LEFT JOIN dbo.TblInvoiceDetails v ON v.InvoiceDetailsID = d.InvoiceDetailsID"
                    + " WHERE m.Recycle = " + Exist + " AND d.SerialNumber IN (" + marks
                    + ") ORDER BY m.OperationDate, m.SerialMainID, d.SerialDetailsID", args).ToList()));
            }
            // Without an access object no cost price is shown.
            bool seeCost = access != null && access.Can("view.cost");
            var all = new Dictionary<string, JArray>(StringComparer.Ordinal);
            foreach (var group in rows.GroupBy(r => (r.SerialNumber ?? "").Trim().ToUpperInvariant()))
            {
                JArray history = new JArray();
                // Only the 100 earliest events per serial are kept.
                foreach (HistoryRow row in group.Take(100))
                {
                    bool entry = IsEntryOperation(row.OperationTypeID);
                    // Events tied to an existing invoice are titled by invoice type; others by the
                    // serial operation.
                    string title = row.InvoiceType.HasValue && row.InvoiceID > 0L
                        ? clsInvoicePrint.InvoiceTypeTitle(row.InvoiceType.Value)
                        : OperationTitle(row.OperationTypeID);
                    // The invoice customer wins whenever it is non-null, even if blank; the serial
                    // document's customer is used only when it is null.
                    string party = (row.InvoiceCustomer ?? row.SerialCustomer ?? "").Trim();
                    var item = new JObject
                    {
                        { "date", row.OperationDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) },
                        { "direction", entry ? "in" : "out" },
                        { "title", title },
                        { "number", row.InvoiceNumber ?? row.SerialDoc },
                        { "invoice", row.InvoiceID > 0L },
                        { "party", party },
                        { "productId", row.ProductID },
                        { "productName", names.TryGetValue(row.ProductID, out string n) ? n : "" },
                        { "repositoryName", repositories.TryGetValue(row.RepositoryID, out string r) ? r : "" }
                    };
                    // بهای فاکتورهای بهای تمام‌شده فقط با مجوز view.cost.
                    if (row.UnitPrice != null && (seeCost || !row.InvoiceType.HasValue
                        || !IsCostInvoice(row.InvoiceType.Value)))
                        item["unitPrice"] = row.UnitPrice.Value;
                    // Notes are shown only for events without an invoice, whose description is
                    // otherwise not visible.
                    string note = (row.Description ?? "").Trim();
                    if (note.Length > 0 && row.InvoiceID <= 0L) item["note"] = note;
                    history.Add(item);
                }
                all[group.Key] = history;
            }
            return all;
        }

        private static List<Stock> StatesOf(Dictionary<string, List<Stock>> all, string serial)
        {
            // Applies the same normalization as Load's keys; an unknown serial yields a new empty
            // list.
            return all.TryGetValue(serial.Trim().ToUpperInvariant(), out List<Stock> states)
                ? states : new List<Stock>();
        }

        /// <summary>علت نامعتبر بودن سریال ورودی؛ null یعنی معتبر.</summary>
        private static string FormatProblem(string serial, List<Pattern> patterns)
        {
            // When the option is on, every serial passes with no length or pattern check.
            if (clsOption.RegardlessFactoryPatternInEntry) return null;
            // Valid lengths are sorted and deduplicated for the message: patterns of length 10, 12
            // and 10 list "10، 12".
            var lengths = patterns.Select(p => p.Length).Distinct().OrderBy(x => x).ToList();
            if (!lengths.Contains(serial.Length))
                return "طول سریال «" + serial + "» معتبر نیست"
                    + (lengths.Count > 0 ? " (طول‌های معتبر: " + string.Join("، ", lengths) + ")" : " (هیچ قالب سریالی تعریف نشده است)");
            var sameLength = patterns.Where(x => x.Length == serial.Length);
            // A pattern that fails to compile throws ArgumentException and counts as no match, so
            // it cannot abort the check.
            var valid = sameLength.Any(x =>
            {
                try { return Regex.IsMatch(serial, x.Text, RegexOptions.IgnoreCase); }
                catch (ArgumentException) { return false; }
            });
            return valid ? null : "قالب سریال «" + serial + "» معتبر نیست.";
        }

        /// <summary>قالب‌های فعال سریال.</summary>
        private static List<Pattern> LoadPatterns()
        {
            // Only active expressions are loaded; Check loads them at most once per call.
            return Db.Read(db => db.TblExpressions.Where(x => x.IsActive).ToList())
                .Select(x => new Pattern { Text = x.ExpressionText, Length = x.ExpressionTextLength }).ToList();
        }

        /// <summary>بررسی یک پیش‌نویس؛ null یعنی بدون مشکل. هشدارها می‌رود به <paramref name="warnings"/>.</summary>
        public static string Check(AiDraft d, List<string> warnings)
        {
            // Rows without serials are not checked at all.
            var entries = d.Rows.Where(r => r.Serials != null && r.Serials.Count > 0).ToList();
            bool hasOwn = d.OwnSerials != null && d.OwnSerials.Count > 0;
            // Nothing to validate when the draft has no serials and the invoice being edited had
            // none.
            if (entries.Count == 0 && !hasOwn) return null;
            if (entries.Count > 0 && d.Action == "pre_invoice")
                return "پیش‌فاکتور سریال نمی‌گیرد؛ سریال را در فاکتور فروش ثبت کنید.";
            if (entries.Count > 0 && AiCommand.IsConsignment(d.Action))
                return "فاکتور امانی از گوشی سریال نمی‌گیرد؛ سریال را در فاکتور قطعی ثبت کنید.";

            bool entry = IsEntry(d.Action);
            var seenKeys = new HashSet<string>();       // کالا+سریال در یک فاکتور
            var seenAnywhere = new HashSet<string>();   // یک سریال نمی‌تواند دو کالا باشد
            foreach (AiDraftRow row in entries)
            {
                // Serials count whole units, so a fractional quantity is refused.
                if (row.Quantity != Math.Floor(row.Quantity))
                    return "تعداد «" + row.ProductName + "» اعشاری است و سریال نمی‌گیرد.";
                // More serials than units is an error, while fewer only produces a warning.
                if (row.Serials.Count > (int)row.Quantity)
                    return "تعداد سریال‌های «" + row.ProductName + "» (" + row.Serials.Count
                        + ") از تعداد کالا (" + (int)row.Quantity + ") بیشتر است.";
                if (row.Serials.Count < (int)row.Quantity)
                    warnings.Add("برای «" + row.ProductName + "» فقط " + row.Serials.Count
                        + " سریال از " + (int)row.Quantity + " عدد آمده؛ بقیه بدون سریال ثبت می‌شود");
                foreach (string serial in row.Serials)
                {
                    // The first repeat, by product and serial or by serial alone ignoring case,
                    // stops the check with an error.
                    if (!seenKeys.Add(Key(row.ProductId, serial)) || !seenAnywhere.Add(serial.ToUpperInvariant()))
                        return "سریال «" + serial + "» در این فاکتور بیشتر از یک بار آمده است.";
                }
            }

            // سریال‌هایی که در اصلاح از این فاکتور ورودی حذف شده‌اند
            var removed = entry && hasOwn
                ? d.OwnSerials.Keys.Where(k => !seenKeys.Contains(k)).Select(k => k.Substring(k.IndexOf('|') + 1)).ToList()
                : new List<string>();
            // Draft serials and serials removed in this edit are loaded in one pass.
            Dictionary<string, List<Stock>> all = Load(entries.SelectMany(r => r.Serials).Concat(removed));
            List<Pattern> patterns = null;

            foreach (AiDraftRow row in entries)
            {
                // Collects the repository each exit serial is taken from, so the row can be tied
                // to a single repository.
                var repositories = new HashSet<int>();
                foreach (string serial in row.Serials)
                {
                    string ownKey = Key(row.ProductId, serial);
                    // Serials already on the edited invoice are judged by the repository stored
                    // for them in OwnSerials.
                    bool own = hasOwn && d.OwnSerials.ContainsKey(ownKey);
                    List<Stock> states = StatesOf(all, serial);
                    Stock same = states.FirstOrDefault(x => x.ProductId == row.ProductId);
                    Stock other = states.FirstOrDefault(x => x.ProductId != row.ProductId && x.InStock);

                    // For exits, the order is: own serial, then the same product in stock, then
                    // another product in stock (an error), and otherwise only a warning that it is
                    // not in stock.
                    if (!entry)
                    {
                        if (own) repositories.Add(d.OwnSerials[ownKey]);
                        else if (same != null && same.InStock) repositories.Add(same.RepositoryId);
                        else if (other != null)
                            return "سریال «" + serial + "» مربوط به " + ProductName(other.ProductId)
                                + " است و با «" + row.ProductName + "» خارج نمی‌شود.";
                        else
                        {
                            if (patterns == null) patterns = LoadPatterns();
                            warnings.Add("سریال «" + serial + "» در انبار موجود نیست"
                                + (same != null && same.LastExitDate.HasValue
                                    ? " (در تاریخ " + clsDateInput.ToText(same.LastExitDate.Value) + " خارج شده)"
                                    : " (تا حالا ورود نخورده)"));
                        }
                    }
                    else if (!own)
                    {
                        if (patterns == null) patterns = LoadPatterns();
                        string problem = FormatProblem(serial, patterns);
                        if (problem != null) return problem;
                        // A new entry for a serial already in stock under any product is allowed,
                        // with a warning.
                        Stock inStock = states.FirstOrDefault(x => x.InStock);
                        if (inStock != null)
                            warnings.Add("سریال «" + serial + "» از قبل در انبار ثبت شده است ("
                                + ProductName(inStock.ProductId) + ")");
                    }
                }
                // Exit serials spread over repositories cannot share one invoice row.
                if (repositories.Count > 1)
                    return "سریال‌های «" + row.ProductName + "» در چند انبار هستند؛ این ردیف را به چند "
                        + "ردیف (هر انبار یک ردیف) تقسیم کنید.";
                if (repositories.Count == 1)
                {
                    // A repository already chosen on the row must agree with where the serials
                    // are.
                    if (row.RepositoryId > 0 && row.RepositoryId != repositories.First())
                        return "سریال‌های «" + row.ProductName + "» در انبار شماره " + repositories.First()
                            + " هستند، نه انبار شماره " + row.RepositoryId + ".";
                    // This writes into the draft row, so the invoice line takes the serials'
                    // repository.
                    row.RepositoryId = repositories.First();
                }
            }
            // Removed serials that were known but are no longer in stock anywhere get only a
            // warning.
            foreach (string serial in removed)
            {
                List<Stock> states = StatesOf(all, serial);
                if (states.Count > 0 && !states.Any(x => x.InStock))
                    warnings.Add("سریال «" + serial + "» از این فاکتور خرید دیگر در انبار نیست (فروخته شده) "
                        + "ولی در اصلاح حذف شده است");
            }
            return null;

        }

        private static string ProductName(long productId)
        {
            // One query per call; it is used only when building error or warning text.
            string name = Db.Read(db => db.TblProducts.Where(p => p.ProductID == productId).Select(p => p.ProductName).FirstOrDefault());
            // Falls back to a label with the product id when no name is found.
            return "«" + (name ?? "کالای " + productId).Trim() + "»";
        }

        /// <summary>
        /// ثبت سند سریال فاکتور. در اصلاح، سندهای سریال فاکتور قبلی خط‌خورده می‌شوند
        /// و سند تازه شماره‌ی همان سند را می‌گیرد.
        /// </summary>
        public static void Write(AiDraft d, TblInvoice inv, List<KeyValuePair<AiDraftRow, TblInvoiceDetail>> lines, TblInvoice old)
        {
            // Changes go through the shared data context, so they are sent by its SubmitChanges
            // calls.
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // سند جایگزین یک سند خط‌خورده است و شمارنده‌اش دوباره داده نمی‌شود
            long documentNumber = 0;
            // On edit, every live serial document of the old invoice is retired, and the first
            // document number seen is kept for reuse.
            if (old != null)
            {
                foreach (TblSerialMain s in db.TblSerialMains.Where(s => s.InvoiceID == old.InvoiceID && s.Recycle == Exist).ToList())
                {
                    // Refresh loads current database values before the Recycle change is made.
                    db.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, s);
                    if (documentNumber == 0) documentNumber = s.DocumentNumber;
                    s.Recycle = 2;
                }
                // Submitted before the HasSerials check, so an edit that removes all serials still
                // retires the old documents.
                db.SubmitChanges();
            }
            if (!HasSerials(d)) return;

            // Entry actions write an entry operation; every other action writes an exit.
            clsPublic.Serial_Type type = IsEntry(d.Action) ? clsPublic.Serial_Type.Vorod : clsPublic.Serial_Type.Khoroj;
            var main = new TblSerialMain
            {
                StoreID = clsPublic.StoreId,
                UserID = clsPublic.shortUserID,
                InvoiceID = inv.InvoiceID,
                DocumentNumber = documentNumber > 0 ? documentNumber : clsPublic.MaxDocumentNumber(type),
                CustomerID = inv.CustomerID,
                CustomerName = inv.CustomerName,
                OperationDate = inv.InvoiceDate,
                OperationSystemDateTime = DateTime.Now,
                OperationTypeID = (byte)type,
                Recycle = Exist,
                Description = clsAiAssistant.ActionTitle(d.Action) + " " + inv.DocumentNumber.ToString(CultureInfo.InvariantCulture)
            };
            // The header is submitted on its own so that main.SerialMainID, used by the detail
            // rows, is filled in.
            db.TblSerialMains.InsertOnSubmit(main);
            db.SubmitChanges();
            // One detail per serial; repository and invoice line id come from the saved invoice
            // line paired with each draft row.
            foreach (KeyValuePair<AiDraftRow, TblInvoiceDetail> line in lines)
                foreach (string serial in line.Key.Serials)
                    db.TblSerialDetails.InsertOnSubmit(new TblSerialDetail
                    {
                        RepositoryID = line.Value.RepositoryID,
                        ProductID = line.Key.ProductId,
                        InvoiceDetailsID = line.Value.InvoiceDetailsID,
                        SerialNumber = serial,
                        SerialMainID = main.SerialMainID
                    });
            db.SubmitChanges();
        }

        /// <summary>حذف سندهای سریال یک فاکتور.</summary>
        public static void Delete(long invoiceId)
        {
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Live documents of the invoice are set to Recycle 3; if there are none, SubmitChanges
            // has nothing to send.
            foreach (TblSerialMain s in db.TblSerialMains.Where(s => s.InvoiceID == invoiceId && s.Recycle == Exist).ToList())
            {
                db.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, s);
                s.Recycle = 3;
            }
            db.SubmitChanges();
        }

        /// <summary>سریال‌های سند فاکتور: کلید کالا+سریال → انبار.</summary>
        public static Dictionary<string, int> OwnOf(long invoiceId)
        {
            // Keys use the Key format, matching the OwnSerials lookups in Check; on duplicate keys
            // the last repository read wins.
            var map = new Dictionary<string, int>(StringComparer.Ordinal);
            foreach (TblSerialDetail x in Db.Read(db => db.TblSerialDetails.Where(x =>
                db.TblSerialMains.Any(m => m.SerialMainID == x.SerialMainID && m.InvoiceID == invoiceId && m.Recycle == Exist)).ToList()))
                map[Key(x.ProductID, x.SerialNumber)] = x.RepositoryID;
            return map;
        }

        /// <summary>سریال‌های ردیف‌های فاکتور به ترتیب ثبت.</summary>
        public static ILookup<long, string> OfDetails(IEnumerable<long> detailIds)
        {
            var ids = detailIds.ToList();
            // An empty id list returns an empty lookup without a query.
            if (ids.Count == 0) return Enumerable.Empty<long>().ToLookup(x => x, x => "");
            // Serials are read in chunks and ordered by SerialDetailsID, so each invoice line
            // lists them in insert order.
            return Db.ByIds<long, TblSerialDetail>(ids, part =>
                Db.Read(db => db.TblSerialDetails.Where(x => part.Contains(x.InvoiceDetailsID)).ToList()))
                .OrderBy(x => x.SerialDetailsID).ToLookup(x => x.InvoiceDetailsID, x => x.SerialNumber);
        }

        /// <summary>پاک‌سازی سریال ورودی؛ null اگر خالی یا بلندتر از ۲۵۰ نویسه باشد.</summary>
        public static string Clean(string serial)
        {
            // Removes every % and ' and then trims: " AB'12% " becomes "AB12"; null becomes empty
            // and then null.
            string s = (serial ?? "").Replace("%", "").Replace("'", "").Trim();
            return s.Length == 0 || s.Length > 250 ? null : s;
        }

        /// <summary>پاسخ با شناسه، وضعیت و پیام اختیاری.</summary>
        private static JObject Reply(Guid id, string state, string message)
        {
            // The id is echoed back as a string; message is omitted when null.
            var reply = new JObject { { "id", id.ToString() }, { "state", state } };
            if (message != null) reply["message"] = message;
            return reply;
        }
    }
}
