/*
 * Builds a record-control report over a date range. For each document type of invoices, accounting
 * documents and serial documents, it counts existing documents, their detail rows, documents
 * without detail rows and deleted documents, and finds the earliest and latest document date. Read
 * runs every query inside one Db.Read callback, section by section, and appends rows to one shared
 * list in report order. Add merges each section's grouped counts into rows and closes the section
 * with a total built by Total, which folds rows through Accumulate. Automatic accounting documents
 * become one extra row placed before the accounting total, and a grand total over all non-total
 * rows ends the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// گزارش کنترل رکوردهای ثبت شده در سامانه.
    ///
    /// برای هر نوع سند نمایش داده می‎شود: تعداد سند، تعداد سند حذف‎‎‎شده، تعداد رکورد ثبت‎شده، تعداد سند
    /// خالی (بدون رکورد)، و کمترین و بیشترین تاریخ. به علاوه جمع هر گروه و جمع کل.
    ///
    /// سه بخش گزارش جدا دارد: فاکتورها، اسناد حسابداری (اسناد غیر خودکار به تفکیک نوع و اسناد خودکار در
    /// یک ردیف)، و اسناد سریال.
    /// </summary>
    public static class clsRecordControl
    {
        /// <summary>
        /// Each section name labels the Section of its rows and is prefixed to form the group
        /// total's title. Add also compares against it to choose which document family DocTitle is
        /// asked about.
        /// </summary>
        public const string SectionInvoice = "فاکتورها";
        public const string SectionAccount = "اسناد حسابداری";
        public const string SectionSerial = "اسناد سریال";

        /// <summary>
        /// اسناد خودکار حسابداری در یک ردیف جدا به گروه اسناد حسابداری افزوده می‌شوند و در جمع همان گروه
        /// هم حساب می‌شوند.
        /// </summary>
        public static List<RecordControlRow> Read(DateTime from, DateTime to)
        {
            // The range is half-open: start is midnight of from and end is midnight after to. So a
            // to value of 15:30 still includes every document dated anywhere on that day, and the
            // time parts of both arguments are ignored.
            var start = from.Date;
            var end = to.Date.AddDays(1);
            // The queries below compare Recycle only with these two values, so a document with any
            // other Recycle value is counted nowhere.
            const byte exist = 1;
            const byte deleted = 3;
            var result = new List<RecordControlRow>();

            // All queries share the db given to this callback, and the sections are appended to
            // result in the order invoices, accounting, serial.
            Db.Read(db =>
            {
                // فاکتورها

                var invoices = db.TblInvoices
                    .Where(i => i.Recycle == exist && i.InvoiceDate >= start && i.InvoiceDate < end)
                    .GroupBy(i => i.InvoiceType)
                    .Select(g => new
                    {
                        g.Key,
                        Docs = g.Count(),
                        First = g.Min(i => i.InvoiceDate),
                        Last = g.Max(i => i.InvoiceDate),
                    })
                    .ToList();
                // Detail rows are counted through each detail's parent invoice with the same
                // Recycle and date filters as the documents above, so a type's Rows only counts
                // lines of documents included in its Docs.
                var invoiceRows = db.TblInvoiceDetails
                    .Where(d => d.TblInvoice.Recycle == exist
                        && d.TblInvoice.InvoiceDate >= start && d.TblInvoice.InvoiceDate < end)
                    .GroupBy(d => d.TblInvoice.InvoiceType)
                    .Select(g => new { g.Key, Rows = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Rows);
                // Empty documents are those with no detail row at all, so they are a subset of
                // Docs and are not added to it.
                var invoiceEmpty = db.TblInvoices
                    .Where(i => i.Recycle == exist && i.InvoiceDate >= start && i.InvoiceDate < end
                        && !i.TblInvoiceDetails.Any())
                    .GroupBy(i => i.InvoiceType)
                    .Select(g => new { g.Key, Count = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Count);
                // Deleted documents use the same date range and grouping, and they never
                // contribute to Docs, Rows or Empty.
                var invoiceDeleted = db.TblInvoices
                    .Where(i => i.Recycle == deleted && i.InvoiceDate >= start && i.InvoiceDate < end)
                    .GroupBy(i => i.InvoiceType)
                    .Select(g => new { g.Key, Count = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Count);
                // Types missing from the rows, empty or deleted dictionaries read as zero inside
                // Add. DocTitle gets 1 here, 2 for accounting and 3 for serial documents.
                Add(result, SectionInvoice, invoices.Select(x => new Part
                    {
                        Key = x.Key,
                        Title = clsChangeBook.DocTitle(1, x.Key),
                        Docs = x.Docs,
                        First = x.First,
                        Last = x.Last,
                    }), invoiceRows, invoiceEmpty, invoiceDeleted);

                // اسناد حسابداری

                var accounts = db.TblAccounts
                    .Where(a => a.Recycle == exist && a.Automatic == 0
                        && a.AccountDate >= start && a.AccountDate < end)
                    .GroupBy(a => a.AccountType)
                    .Select(g => new
                    {
                        g.Key,
                        Docs = g.Count(),
                        First = g.Min(a => a.AccountDate),
                        Last = g.Max(a => a.AccountDate),
                    })
                    .ToList();
                // Same four-query pattern as invoices, restricted to Automatic == 0. Automatic
                // documents are counted separately below as a single row with no split by type.
                var accountRows = db.TblAccountDetails
                    .Where(d => d.TblAccount.Recycle == exist && d.TblAccount.Automatic == 0
                        && d.TblAccount.AccountDate >= start && d.TblAccount.AccountDate < end)
                    .GroupBy(d => d.TblAccount.AccountType)
                    .Select(g => new { g.Key, Rows = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Rows);
                var accountEmpty = db.TblAccounts
                    .Where(a => a.Recycle == exist && a.Automatic == 0
                        && a.AccountDate >= start && a.AccountDate < end
                        && !a.TblAccountDetails.Any())
                    .GroupBy(a => a.AccountType)
                    .Select(g => new { g.Key, Count = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Count);
                var accountDeleted = db.TblAccounts
                    .Where(a => a.Recycle == deleted && a.Automatic == 0
                        && a.AccountDate >= start && a.AccountDate < end)
                    .GroupBy(a => a.AccountType)
                    .Select(g => new { g.Key, Count = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Count);
                Add(result, SectionAccount, accounts.Select(x => new Part
                    {
                        Key = x.Key,
                        Title = clsChangeBook.DocTitle(2, x.Key),
                        Docs = x.Docs,
                        First = x.First,
                        Last = x.Last,
                    }).ToList(), accountRows, accountEmpty, accountDeleted);

                // This query stays deferred and is reused for the count and both date bounds, each
                // of which runs as its own database query.
                var autoAccounts = db.TblAccounts
                    .Where(a => a.Recycle == exist && a.Automatic == 1
                        && a.AccountDate >= start && a.AccountDate < end);
                var autoCount = autoAccounts.Count();
                // Min and Max run only when something matched, because Min or Max over an empty
                // sequence of non-nullable dates throws. With no documents, both dates stay null.
                DateTime? autoFirst = autoCount > 0 ? autoAccounts.Min(a => a.AccountDate) : (DateTime?)null;
                DateTime? autoLast = autoCount > 0 ? autoAccounts.Max(a => a.AccountDate) : (DateTime?)null;
                var autoRows = db.TblAccountDetails
                    .Where(d => d.TblAccount.Recycle == exist && d.TblAccount.Automatic == 1
                        && d.TblAccount.AccountDate >= start && d.TblAccount.AccountDate < end)
                    .Count();
                var autoEmpty = db.TblAccounts
                    .Where(a => a.Recycle == exist && a.Automatic == 1
                        && a.AccountDate >= start && a.AccountDate < end
                        && !a.TblAccountDetails.Any())
                    .Count();
                var autoDeleted = db.TblAccounts
                    .Where(a => a.Recycle == deleted && a.Automatic == 1
                        && a.AccountDate >= start && a.AccountDate < end)
                    .Count();
                // The row is added only when there is at least one live or deleted automatic
                // document, so a range without any leaves the accounting group unchanged.
                if (autoCount > 0 || autoDeleted > 0)
                {
                    var autoRow = new RecordControlRow
                    {
                        Section = SectionAccount,
                        Title = "سند خودکار فاکتورها",
                        Docs = autoCount,
                        Rows = autoRows,
                        Empty = autoEmpty,
                        Deleted = autoDeleted,
                        FirstDate = autoFirst,
                        LastDate = autoLast,
                    };
                    // Add places the accounting total after its type rows, so the last total in
                    // this section is that group's total. A result of -1 means Add wrote no
                    // accounting rows, neither live nor deleted-only.
                    var total = result.FindLastIndex(r => r.Section == SectionAccount && r.IsTotal);
                    if (total >= 0)
                    {
                        // Inserting at the total's index pushes the total down one place, so
                        // result[total + 1] is the total again. Accumulate then folds the
                        // automatic row into its counts and dates.
                        result.Insert(total, autoRow);
                        Accumulate(result[total + 1], autoRow);
                    }
                    else
                    {
                        // With no other accounting rows, the automatic row gets a group total
                        // built from it alone.
                        result.Add(autoRow);
                        result.Add(Total(SectionAccount, new[] { autoRow }));
                    }
                }

                // اسناد سریال

                var serials = db.TblSerialMains
                    .Where(s => s.Recycle == exist && s.OperationDate >= start && s.OperationDate < end)
                    .GroupBy(s => s.OperationTypeID)
                    .Select(g => new
                    {
                        g.Key,
                        Docs = g.Count(),
                        First = g.Min(s => s.OperationDate),
                        Last = g.Max(s => s.OperationDate),
                    })
                    .ToList();
                var serialRows = db.TblSerialDetails
                    .Where(d => d.TblSerialMain.Recycle == exist
                        && d.TblSerialMain.OperationDate >= start && d.TblSerialMain.OperationDate < end)
                    .GroupBy(d => d.TblSerialMain.OperationTypeID)
                    .Select(g => new { g.Key, Rows = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Rows);
                var serialEmpty = db.TblSerialMains
                    .Where(s => s.Recycle == exist && s.OperationDate >= start && s.OperationDate < end
                        && !s.TblSerialDetails.Any())
                    .GroupBy(s => s.OperationTypeID)
                    .Select(g => new { g.Key, Count = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Count);
                var serialDeleted = db.TblSerialMains
                    .Where(s => s.Recycle == deleted && s.OperationDate >= start && s.OperationDate < end)
                    .GroupBy(s => s.OperationTypeID)
                    .Select(g => new { g.Key, Count = g.Count() })
                    .ToDictionary(x => x.Key, x => x.Count);
                // Serial documents follow the same pattern, keyed by OperationTypeID and dated by
                // OperationDate.
                Add(result, SectionSerial, serials.Select(x => new Part
                    {
                        Key = x.Key,
                        Title = clsChangeBook.DocTitle(3, x.Key),
                        Docs = x.Docs,
                        First = x.First,
                        Last = x.Last,
                    }), serialRows, serialEmpty, serialDeleted);

                // Read never uses the callback's return value.
                return 0;
            });

            // The grand total sums only non-total rows, including the automatic row, so group
            // totals are not counted twice. It is added even when no section produced rows, giving
            // zero counts and null dates.
            var grand = result.ToList().Where(r => !r.IsTotal).ToList();
            result.Add(Total("جمع کل", grand));
            // Section is cleared after Total has built the row, so the grand total belongs to none
            // of the three groups.
            result[result.Count - 1].Section = "";
            return result;
        }

        /// <summary>
        /// Holds one document type's count and date range from a section's main query until Add
        /// merges it with that type's row, empty and deleted counts.
        /// </summary>
        private sealed class Part
        {
            public byte Key;
            public string Title;
            public int Docs;
            public DateTime First, Last;
        }

        /// <summary>
        /// Appends one section's rows to result, one per document type, followed by the section
        /// total, so repeated calls keep each section contiguous.
        /// </summary>
        private static void Add(List<RecordControlRow> result, string section, IEnumerable<Part> parts,
            Dictionary<byte, int> rows, Dictionary<byte, int> empty, Dictionary<byte, int> deleted)
        {
            var block = new List<RecordControlRow>();
            var seen = new HashSet<byte>();
            // Types are ordered by key, so rows within a section follow numeric type order, and
            // seen records which types already have a row.
            foreach (var part in parts.OrderBy(p => p.Key))
            {
                seen.Add(part.Key);
                // Rows and Empty come from the same live, in-range filter as the parts, so their
                // keys are always among the parts. Deleted may hold other keys, which the next
                // loop handles.
                block.Add(new RecordControlRow
                {
                    Section = section,
                    Title = part.Title,
                    Docs = part.Docs,
                    Rows = rows.TryGetValue(part.Key, out var r) ? r : 0,
                    Empty = empty.TryGetValue(part.Key, out var e) ? e : 0,
                    Deleted = deleted.TryGetValue(part.Key, out var d) ? d : 0,
                    FirstDate = part.First,
                    LastDate = part.Last,
                });
            }
            // نوع سند هم که در بازه نیامده و فقط حذف‌شده دارد باید دیده شود.
            foreach (var item in deleted.Where(x => !seen.Contains(x.Key)).OrderBy(x => x.Key))
            {
                // These rows cover types that had only deleted documents in the range. Any section
                // that is neither invoice nor serial is titled as accounting, and Docs, Rows,
                // Empty and both dates keep their defaults.
                var title = section == SectionInvoice ? clsChangeBook.DocTitle(1, item.Key)
                    : section == SectionSerial ? clsChangeBook.DocTitle(3, item.Key)
                    : clsChangeBook.DocTitle(2, item.Key);
                block.Add(new RecordControlRow
                {
                    Section = section,
                    Title = title,
                    Deleted = item.Value,
                });
            }
            result.AddRange(block);
            // A section with no live and no deleted documents adds neither rows nor a total.
            if (block.Count > 0) result.Add(Total(section, block));
        }

        /// <summary>
        /// جمع هر گروه. کمترین و بیشترین تاریخ جمع از میان ردیف‌هایی گرفته می‌شود که تاریخ دارند؛ ردیف‌هایی
        /// که فقط سند حذف شده دارند تاریخ ندارند.
        /// </summary>
        private static RecordControlRow Total(string section, IEnumerable<RecordControlRow> rows)
        {
            var total = new RecordControlRow
            {
                Section = section,
                Title = section.Length > 0 ? "جمع " + section : "جمع کل",
                IsTotal = true,
            };
            // Rows are folded in order; with no rows the total keeps zero counts and null dates.
            foreach (var row in rows)
            {
                Accumulate(total, row);
            }
            return total;
        }

        /// <summary>
        /// Adds r's counts to total and widens its date range. Total calls it for every row, and
        /// Read calls it directly to add the automatic row to an existing group total.
        /// </summary>
        private static void Accumulate(RecordControlRow total, RecordControlRow r)
        {
            total.Docs += r.Docs;
            total.Rows += r.Rows;
            total.Empty += r.Empty;
            total.Deleted += r.Deleted;
            // Null dates never narrow or clear the total. If the total has no first date yet it
            // takes r's, otherwise the earlier wins: rows dated day 5 and day 2 of a month give
            // day 2, while a deleted-only row with null dates changes nothing.
            if (r.FirstDate.HasValue && (!total.FirstDate.HasValue || r.FirstDate < total.FirstDate))
                total.FirstDate = r.FirstDate;
            // The last date works the same way, keeping the later value.
            if (r.LastDate.HasValue && (!total.LastDate.HasValue || r.LastDate > total.LastDate))
                total.LastDate = r.LastDate;
        }
    }
}
