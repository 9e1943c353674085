/*
 * Stores and reads user-defined field values for invoice lines and invoice headers in two SQL
 * Server tables, each keyed by owner id and field id. Each save or load that has work to do first
 * calls EnsureTable, which creates or adjusts the tables once per connection string, outside any
 * ambient transaction. Saves delete every stored row for one owner id and then insert one clipped
 * row per map entry, so a save replaces rather than merges. Loads filter and de-duplicate the ids,
 * query in pages of 1000, and group the rows into id -> (field id -> value) maps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Transactions;
using BellaVan.Core;

namespace BellaVan
{
    // User-defined field values stored per invoice line
    // (TblInvoiceDetailsCustomValue, key (InvoiceDetailsID, FieldID)) and per
    // invoice header (TblInvoiceCustomValue, key (InvoiceID, FieldID)).
    public static class clsInvoiceCustomValues
    {
        /// <summary>
        /// Row shape that ExecuteQuery fills from the line-table SELECT; the property names match
        /// the selected column names.
        /// </summary>
        public class ValueRow
        {
            public long InvoiceDetailsID { get; set; }
            public int FieldID { get; set; }
            public string FieldValue { get; set; }
        }

        /// <summary>
        /// Same row shape for the header table, with InvoiceID in place of InvoiceDetailsID.
        /// </summary>
        public class InvoiceValueRow
        {
            public long InvoiceID { get; set; }
            public int FieldID { get; set; }
            public string FieldValue { get; set; }
        }

        const string Table = "dbo.TblInvoiceDetailsCustomValue";
        const string InvoiceTable = "dbo.TblInvoiceCustomValue";

        // Self-healing: never rely on the release build script being run.
        static string _ensuredFor;

        /// <summary>
        /// Runs the guarded DDL until it succeeds for the current connection string; pointing
        /// clsPublic.strConnectionString at another database makes it run again there.
        /// </summary>
        static void EnsureTable()
        {
            if (_ensuredFor == clsPublic.strConnectionString)
                return;

            // DDL must not ride along in the caller's transaction; the
            // statements are guarded, so re-running them is harmless.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                // OBJECT_ID finds no user table only on first use; an existing table keeps its old
                // column types, which is why the next statement checks FieldValue's length.
                db.ExecuteCommand(
                    "IF OBJECT_ID(N'dbo.TblInvoiceDetailsCustomValue', N'U') IS NULL "
                    + "CREATE TABLE dbo.TblInvoiceDetailsCustomValue ("
                    + "InvoiceDetailsID bigint NOT NULL, FieldID int NOT NULL, FieldValue nvarchar(max) NULL, "
                    + "CONSTRAINT PK_TblInvoiceDetailsCustomValue PRIMARY KEY (InvoiceDetailsID, FieldID))"
                    , System.Array.Empty<object>());

                // Ensure an existing table can hold long values.
                db.ExecuteCommand(
                    "IF EXISTS (SELECT * FROM sys.columns WHERE object_id = OBJECT_ID(N'dbo.TblInvoiceDetailsCustomValue') AND name = N'FieldValue' AND max_length <> -1) "
                    + "ALTER TABLE dbo.TblInvoiceDetailsCustomValue ALTER COLUMN FieldValue nvarchar(max) NULL"
                    , System.Array.Empty<object>());

                // Header-level fields get their own table.
                db.ExecuteCommand(
                    "IF OBJECT_ID(N'dbo.TblInvoiceCustomValue', N'U') IS NULL "
                    + "CREATE TABLE dbo.TblInvoiceCustomValue ("
                    + "InvoiceID bigint NOT NULL, FieldID int NOT NULL, FieldValue nvarchar(2000) NULL, "
                    + "CONSTRAINT PK_TblInvoiceCustomValue PRIMARY KEY (InvoiceID, FieldID))"
                    , System.Array.Empty<object>());
            }
            // Set only after all three statements succeed, so a thrown exception leaves the cache
            // unset and the next call retries the DDL.
            _ensuredFor = clsPublic.strConnectionString;
        }

        // Multi-line values are split and rejoined with each part limited to
        // 2000 chars; a single-line value is limited to 2000 chars.
        static string Clip(string value)
        {
            // Null becomes an empty string and surrounding whitespace is removed before any length
            // check, so "  abc  " is stored as "abc".
            value = (value ?? "").Trim();
            // A value containing a newline goes through clsProductCustomization's split and join
            // helpers, so the 2000-char limit applies to each piece rather than to the whole
            // value.
            if (value.IndexOf('\n') >= 0)
                return clsProductCustomization.JoinValues(
                    clsProductCustomization.SplitValues(value)
                        .Select(v => v.Length > 2000 ? v.Substring(0, 2000) : v));
            // Example: a 2500-char single-line value keeps its first 2000 chars.
            return value.Length > 2000 ? value.Substring(0, 2000) : value;
        }

        // Replaces the stored values for one invoice row.
        public static void Save(long invoiceDetailsId, IDictionary<int, string> values)
        {
            // A non-positive id or a null or empty map returns without touching the database, so
            // passing an empty map does not clear stored values.
            if (invoiceDetailsId <= 0 || values == null || values.Count == 0)
                return;

            EnsureTable();
            // The shared, non-disposable context — never wrap in a using.
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;

            // Deleting before inserting makes the stored set equal the given map; fields absent
            // from the map are removed, and unique dictionary keys keep the inserts from colliding
            // on the primary key.
            db.ExecuteCommand(
                "DELETE FROM dbo.TblInvoiceDetailsCustomValue WHERE InvoiceDetailsID = {0}",
                invoiceDetailsId);

            foreach (var kv in values)
            {
                db.ExecuteCommand(
                    "INSERT INTO dbo.TblInvoiceDetailsCustomValue (InvoiceDetailsID, FieldID, FieldValue) VALUES ({0}, {1}, {2})",
                    invoiceDetailsId,
                    kv.Key,
                    Clip(kv.Value));
            }
        }

        // invoiceDetailsId -> (fieldId -> value). Empty ids are skipped; the
        // IN (...) is chunked so a large invoice cannot overflow the
        // 2100-parameter cap.
        public static Dictionary<long, Dictionary<int, string>> Load(
            BellaVanRepositorydbmlDataContext db,
            IEnumerable<long> invoiceDetailsIds)
        {
            var result = new Dictionary<long, Dictionary<int, string>>();
            // Ids of zero or below are dropped and duplicates removed, so [5, 5, 0, 7] queries
            // only 5 and 7.
            var distinctIds = invoiceDetailsIds.Where(id => id > 0).Distinct().ToList();
            if (distinctIds.Count == 0)
                return result;

            EnsureTable();
            const int PageSize = 1000;

            // Example: 2500 ids give three queries with skip 0, 1000 and 2000, the last holding
            // 500 ids.
            for (int skip = 0; skip < distinctIds.Count; skip += PageSize)
            {
                // Invariant-culture formatting keeps the inlined list as plain digits and commas
                // whatever the thread culture is.
                var ids = string.Join(",", distinctIds
                    .Skip(skip).Take(PageSize)
                    .Select(id => id.ToString(CultureInfo.InvariantCulture)));

                foreach (var row in db.ExecuteQuery<ValueRow>(
                    "SELECT InvoiceDetailsID, FieldID, FieldValue "
                    + "FROM dbo.TblInvoiceDetailsCustomValue WHERE InvoiceDetailsID IN (" + ids + ")"))
                {
                    Dictionary<int, string> fields;
                    // Ids with no stored rows get no entry in the result, so callers must look
                    // them up with TryGetValue.
                    if (!result.TryGetValue(row.InvoiceDetailsID, out fields))
                        result[row.InvoiceDetailsID] = fields = new Dictionary<int, string>();

                    // The primary key keeps each (id, field) pair unique, so this assignment never
                    // overwrites; a NULL column value becomes "".
                    fields[row.FieldID] = row.FieldValue ?? "";
                }
            }

            return result;
        }

        /// <summary>
        /// Reads through the shared context instead of a caller-supplied one.
        /// </summary>
        public static Dictionary<long, Dictionary<int, string>> Load(IEnumerable<long> invoiceDetailsIds)
        {
            return Load(clsPublic.BellaVanRepositorydbmlDataContextInstance, invoiceDetailsIds);
        }

        // Replaces the stored header-level values for one invoice.
        public static void SaveInvoice(long invoiceId, IDictionary<int, string> values)
        {
            // Same early-return and replace rules as Save, applied to the header table.
            if (invoiceId <= 0 || values == null || values.Count == 0)
                return;

            EnsureTable();
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            db.ExecuteCommand(
                "DELETE FROM dbo.TblInvoiceCustomValue WHERE InvoiceID = {0}",
                invoiceId);
            foreach (var kv in values)
                db.ExecuteCommand(
                    "INSERT INTO dbo.TblInvoiceCustomValue (InvoiceID, FieldID, FieldValue) VALUES ({0}, {1}, {2})",
                    invoiceId, kv.Key, Clip(kv.Value));
        }

        public static Dictionary<long, Dictionary<int, string>> LoadInvoices(BellaVanRepositorydbmlDataContext db,
            IEnumerable<long> invoiceIds)
        {
            var result = new Dictionary<long, Dictionary<int, string>>();
            // Same filtering, de-duplication and 1000-id paging as Load.
            var distinctIds = invoiceIds.Where(id => id > 0).Distinct().ToList();
            if (distinctIds.Count == 0) return result;

            EnsureTable();
            const int PageSize = 1000;

            for (int skip = 0; skip < distinctIds.Count; skip += PageSize)
            {
                var ids = string.Join(",", distinctIds.Skip(skip).Take(PageSize)
                    .Select(id => id.ToString(CultureInfo.InvariantCulture)));

                foreach (var row in db.ExecuteQuery<InvoiceValueRow>(
                    "SELECT InvoiceID, FieldID, FieldValue FROM dbo.TblInvoiceCustomValue WHERE InvoiceID IN (" + ids + ")"))
                {
                    Dictionary<int, string> fields;
                    if (!result.TryGetValue(row.InvoiceID, out fields))
                        result[row.InvoiceID] = fields = new Dictionary<int, string>();
                    fields[row.FieldID] = row.FieldValue ?? "";
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an empty map rather than null when the invoice has no stored values or its id is
        /// not positive, since LoadInvoices filters such an id out.
        /// </summary>
        public static Dictionary<int, string> LoadInvoice(long invoiceId)
        {
            Dictionary<int, string> fields;
            return LoadInvoices(clsPublic.BellaVanRepositorydbmlDataContextInstance, new[] { invoiceId })
                .TryGetValue(invoiceId, out fields)
                ? fields
                : new Dictionary<int, string>();
        }
    }
}
