/*
 * Explains how an edited document differs from the version that replaced it. Describe starts from
 * an audit row and picks the Spec for its table. It loads the old header row by key, then takes
 * the replacement as the first later row whose Match columns equal the old row's. It then lists
 * header columns whose formatted values differ, skipping Ignored ones. LineDifference adds detail
 * rows found in only one version, comparing each row as text with product and customer ids turned
 * into names. Describe returns null when the row does not apply and a message string when the
 * comparison cannot be made.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BellaVan
{
    // ---------------------------------------------------------
    // مقایسه نسخه قبلی و نسخه اصلاح‌شده یک سند.
    // نسخه جایگزین، اولین ردیف با کلید بزرگ‌تر و همان مشخصات
    // سند است
    // ---------------------------------------------------------
    internal static class clsChangeCompare
    {
        /// <summary>
        /// Exact matches here use ordinal, case-sensitive equality, while the date-time substrings
        /// and the Server/Client prefixes ignore case. So "ServerTime" and "clientIP" are skipped
        /// but "recycle" is still compared.
        /// </summary>
        private static bool Ignored(string column)
        {
            // ستون‌هایی که هر بار مستقل از اصلاح عوض می‌شوند
            return column == "Recycle"
                || column == "MainDocumentID"
                || column == "DraftID"
                || column.IndexOf("DateTimeRegister", StringComparison.OrdinalIgnoreCase) >= 0
                || column.IndexOf("SystemDateTime", StringComparison.OrdinalIgnoreCase) >= 0
                || column.StartsWith("Server", StringComparison.OrdinalIgnoreCase)
                || column.StartsWith("Client", StringComparison.OrdinalIgnoreCase);
        }

        // شرح تفاوت‌های یک سند اصلاح‌شده با نسخه جایگزین آن
        public static string Describe(AuditLogRow row)
        {
            // Null here means "not applicable", unlike the message strings returned later. Only
            // edit rows whose details begin with the replacement phrase are compared.
            if (row.Action != "اصلاح" || row.Details == null
                || !row.Details.StartsWith("با نسخه اصلاح‌شده جایگزین شد", StringComparison.Ordinal))
                return null;

            // Takes the part after the last dot, so "dbo.TblInvoice" gives "TblInvoice". A null
            // TableName becomes "", which matches no Spec.
            string table = (row.TableName ?? "").Split('.').Last();
            Spec spec = Specs.FirstOrDefault(s => s.Table.Equals(table, StringComparison.OrdinalIgnoreCase));
            long oldId;
            // RecordKey must be a plain invariant integer: "1200" parses, but "1,200" or an empty
            // key returns null.
            if (spec == null || !long.TryParse(row.RecordKey, NumberStyles.Integer, CultureInfo.InvariantCulture, out oldId))
                return null;

            try
            {
                // Suppressing the ambient transaction keeps the connection opened below out of any
                // transaction the caller has open.
                using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
                {
                    con.Open();
                    // Only the id is a parameter. Table and column names are spliced in from the
                    // Specs array.
                    Dictionary<string, object> oldDoc = ReadOne(con, "SELECT * FROM [dbo].[" + spec.Table + "] WHERE [" + spec.Key + "] = @id",
                        new SqlParameter("@id", oldId));
                    if (oldDoc == null)
                        return "نسخه قبلی در دیتابیس پیدا نشد.";

                    // جست‌وجوی نسخه جایگزین با کلید بزرگ‌تر و همان مشخصات سند
                    StringBuilder where = new StringBuilder("[" + spec.Key + "] > @id");
                    // A fresh @id parameter is created here because a SqlParameter can belong to
                    // only one command's parameter collection.
                    List<SqlParameter> ps = new List<SqlParameter> { new SqlParameter("@id", oldId) };
                    // For TblInvoice this builds "[InvoiceID] > @id AND [DocumentNumber] = @m0 AND
                    // [InvoiceType] = @m1". If the old row lacks a Match column, the indexer
                    // throws and the catch below returns its message.
                    for (int i = 0; i < spec.Match.Length; i++)
                    {
                        where.Append(" AND [" + spec.Match[i] + "] = @m" + i);
                        ps.Add(new SqlParameter("@m" + i, oldDoc[spec.Match[i]] ?? DBNull.Value));
                    }
                    // Ascending key order with TOP 1 picks the nearest later match: with old id
                    // 100 and matching rows 105 and 130, the replacement is 105.
                    Dictionary<string, object> newDoc = ReadOne(con, "SELECT TOP 1 * FROM [dbo].[" + spec.Table + "] WHERE " + where
                        + " ORDER BY [" + spec.Key + "]", ps.ToArray());
                    if (newDoc == null)
                        return "نسخه اصلاح‌شده (با همان شماره) پیدا نشد؛ شاید سند اصلاح‌شده بعدا حذف شده یا هنوز ثبت نشده است.";

                    long newId = Convert.ToInt64(newDoc[spec.Key], CultureInfo.InvariantCulture);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("مقایسه نسخه قبلی (" + oldId.ToString(CultureInfo.InvariantCulture) + ") با نسخه اصلاح‌شده (" + newId.ToString(CultureInfo.InvariantCulture) + "):");

                    int changed = 0;
                    // Only columns of the old row are walked, so a column present only in the new
                    // row is never reported.
                    foreach (string column in oldDoc.Keys)
                    {
                        // The key is skipped because the two versions always have different keys.
                        if (column == spec.Key || Ignored(column) || !newDoc.ContainsKey(column))
                            continue;

                        // Values are compared after formatting, so two values that format to the
                        // same text count as unchanged.
                        string before = clsAuditLog.Format(oldDoc[column]);
                        string after = clsAuditLog.Format(newDoc[column]);
                        if (before == after)
                            continue;

                        changed++;
                        // Empty formatted values are shown as a placeholder so a cleared or newly
                        // filled column is still readable.
                        sb.AppendLine(column + ": " + (before.Length == 0 ? "(خالی)" : before) + " ← " + (after.Length == 0 ? "(خالی)" : after));
                    }

                    List<string> removedLines, addedLines;
                    // Detail rows are read on the same open connection after the header readers
                    // have been disposed.
                    LineDifference(con, spec, oldId, newId, out removedLines, out addedLines);
                    foreach (string line in removedLines)
                        sb.AppendLine("ردیف حذف‌شده: " + line);
                    foreach (string line in addedLines)
                        sb.AppendLine("ردیف اضافه‌شده: " + line);

                    // The no-difference note is written only when header columns and detail rows
                    // both show nothing.
                    if (changed == 0 && removedLines.Count == 0 && addedLines.Count == 0)
                        sb.AppendLine("تفاوتی بین دو نسخه پیدا نشد.");
                    return sb.ToString();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and its message returned instead of rethrown, so Describe
                // yields text for any failure after its applicability checks.
                clsErrorLog.Write(ex, "مقایسه نسخه‌های اصلاح‌شده");
                return "مقایسه انجام نشد: " + ex.Message;
            }
        }

        /// <summary>
        /// Returns the first row as a column-name map with DBNull mapped to null, or null when
        /// there is no row. The reader is disposed before returning, which frees the connection for
        /// the next command.
        /// </summary>
        private static Dictionary<string, object> ReadOne(SqlConnection con, string sql, params SqlParameter[] ps)
        {
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                foreach (SqlParameter p in ps)
                    cmd.Parameters.Add(p);
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.Read())
                        return null;
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    for (int i = 0; i < dr.FieldCount; i++)
                        row[dr.GetName(i)] = dr.IsDBNull(i) ? null : dr.GetValue(i);
                    return row;
                }
            }
        }

        /// <summary>
        /// Same mapping as ReadOne but for every row; an empty result gives an empty list, not
        /// null.
        /// </summary>
        private static List<Dictionary<string, object>> ReadMany(SqlConnection con, string sql, params SqlParameter[] ps)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                foreach (SqlParameter p in ps)
                    cmd.Parameters.Add(p);
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        Dictionary<string, object> row = new Dictionary<string, object>();
                        for (int i = 0; i < dr.FieldCount; i++)
                            row[dr.GetName(i)] = dr.IsDBNull(i) ? null : dr.GetValue(i);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        // ---- ردیف‌های حذف/اضافه شده در جدول جزئیات ----
        // هر ردیف با ستون‌های آن جدول (نام کالا/مشتری به جای شناسه)
        // به‌شکل متن ساخته و دو نسخه بر اساس همین متن مقایسه می‌شوند
        private static void LineDifference(SqlConnection con, Spec spec, long oldId, long newId,
            out List<string> removed, out List<string> added)
        {
            // Reads the detail rows of one header by its link column; the same SQL text serves
            // both versions with different @id values.
            string sql = "SELECT * FROM [dbo].[" + spec.Child + "] WHERE [" + spec.ChildLink + "] = @id ORDER BY [" + spec.ChildKey + "]";
            List<Dictionary<string, object>> oldLines = ReadMany(con, sql, new SqlParameter("@id", oldId));
            List<Dictionary<string, object>> newLines = ReadMany(con, sql, new SqlParameter("@id", newId));

            // One name cache serves both versions, so an id found in both is looked up only once.
            Dictionary<string, string> names = new Dictionary<string, string>();
            Dictionary<string, List<string>> oldKeys = Group(con, spec, oldLines, names);
            Dictionary<string, List<string>> newKeys = Group(con, spec, newLines, names);

            removed = new List<string>();
            added = new List<string>();
            // Works as a multiset difference on the row texts. If the old version has text A three
            // times and the new version once, two copies of A are reported as removed.
            foreach (KeyValuePair<string, List<string>> pair in oldKeys)
            {
                int matching = newKeys.ContainsKey(pair.Key) ? newKeys[pair.Key].Count : 0;
                for (int i = matching; i < pair.Value.Count; i++)
                    removed.Add(pair.Value[i]);
            }
            // The same count rule in reverse gives added rows: surplus copies of a text in the new
            // version.
            foreach (KeyValuePair<string, List<string>> pair in newKeys)
            {
                int matching = oldKeys.ContainsKey(pair.Key) ? oldKeys[pair.Key].Count : 0;
                for (int i = matching; i < pair.Value.Count; i++)
                    added.Add(pair.Value[i]);
            }
        }

        /// <summary>
        /// Buckets the rows of one version by their text so LineDifference can compare occurrence
        /// counts per text.
        /// </summary>
        private static Dictionary<string, List<string>> Group(SqlConnection con, Spec spec,
            List<Dictionary<string, object>> rows, Dictionary<string, string> names)
        {
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
            foreach (Dictionary<string, object> row in rows)
            {
                List<string> parts = new List<string>();
                foreach (KeyValuePair<string, object> column in row)
                {
                    // The detail key, the link and RowIndex differ between versions even for
                    // unchanged rows, so they are left out of the text.
                    if (column.Key == spec.ChildKey || column.Key == spec.ChildLink
                        || column.Value == null || column.Key == "RowIndex")
                        continue;
                    string value = clsAuditLog.Format(column.Value);
                    // Empty and "0" values are dropped, so a column going from 0 to null leaves
                    // the row text unchanged.
                    if (value.Length == 0 || value == "0")
                        continue;
                    // ProductID becomes a product name; CustomerID, DebitID and CreditorID become
                    // customer names.
                    if (column.Key == "ProductID")
                        value = Name(con, "TblProduct", "ProductID", "ProductName", Convert.ToInt64(column.Value, CultureInfo.InvariantCulture), names);
                    else if (column.Key == "CustomerID" || column.Key == "DebitID" || column.Key == "CreditorID")
                        value = Name(con, "TblCustomer", "CustomerID", "CustomerName", Convert.ToInt64(column.Value, CultureInfo.InvariantCulture), names);
                    parts.Add(column.Key + ": " + value);
                }
                // Parts follow the column order of SELECT *, so identical rows in both versions
                // give identical text.
                string line = string.Join("  |  ", parts);
                List<string> bucket;
                if (!result.TryGetValue(line, out bucket))
                    result[line] = bucket = new List<string>();
                bucket.Add(line);
            }
            return result;
        }

        /// <summary>
        /// Looks up one display name through the shared cache, keyed as table#id, e.g.
        /// "TblProduct#42". A missing row or null name falls back to the id text; names are
        /// trimmed.
        /// </summary>
        private static string Name(SqlConnection con, string table, string key, string name, long id, Dictionary<string, string> cache)
        {
            string cacheKey = table + "#" + id.ToString(CultureInfo.InvariantCulture);
            string cached;
            if (cache.TryGetValue(cacheKey, out cached))
                return cached;
            using (SqlCommand cmd = new SqlCommand("SELECT [" + name + "] FROM [dbo].[" + table + "] WHERE [" + key + "] = @id", con))
            {
                cmd.Parameters.AddWithValue("@id", id);
                object value = cmd.ExecuteScalar();
                cached = value == null || value is DBNull
                    ? id.ToString(CultureInfo.InvariantCulture)
                    : Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            }
            // The assignment stores the value in the cache and also returns it.
            return cache[cacheKey] = cached;
        }

        /// <summary>
        /// Describes one document type: the header table and key, the Match columns a replacement
        /// must share, and the detail table with its key and the link column that holds the header
        /// key.
        /// </summary>
        private sealed class Spec
        {
            public string Table, Key, Child, ChildKey, ChildLink;
            public string[] Match;
        }

        /// <summary>
        /// Only these two document types are compared; an audit row for any other table makes
        /// Describe return null.
        /// </summary>
        private static readonly Spec[] Specs = new Spec[]
        {
            new Spec { Table = "TblInvoice", Key = "InvoiceID", Match = new[] { "DocumentNumber", "InvoiceType" }, Child = "TblInvoiceDetails", ChildKey = "InvoiceDetailsID", ChildLink = "InvoiceID" },
            new Spec { Table = "TblAccount", Key = "AccountID", Match = new[] { "DocumentNumber", "Automatic", "AccountType" }, Child = "TblAccountDetails", ChildKey = "AccountDetailsID", ChildLink = "AccountID" }
        };
    }
}
