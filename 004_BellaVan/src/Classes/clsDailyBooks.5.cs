/*
 * Builds the detailed daily-book view for a date range. LoadDetailSource first gathers the
 * period's documents, side invoices, invoice items and check descriptions into one DetailSource.
 * BuildDetailed then turns each document into a group: a header row followed by item rows and
 * debit/credit rows. Side invoices get groups of their own. ShowGroups filters the groups by
 * search words and appends them to the result, after which a debit/credit total row, four summary
 * tiles and a status message are added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BellaVan.Classes
{
    internal partial class clsDailyBooks
    {
        private static DetailSource LoadDetailSource(BellaVanRepositorydbmlDataContext db, DailyBookResult r)
        {
            var source = new DetailSource { Period = LoadPeriod(db, r.From, r.To) };
            // Only invoices whose Recycle flag equals 1 are read.
            byte exist = 1;
            var start = r.From;
            // The end bound is exclusive and one day past To, so the whole last day is covered,
            // including entries with a time of day.
            var end = r.To.AddDays(1);
            source.Side = [.. db.TblInvoices.Where(i => i.Recycle == exist && i.InvoiceDate >= start && i.InvoiceDate < end && (i.InvoiceType == InvoiceType.Sale || i.InvoiceType == InvoiceType.Purchase || i.InvoiceType == InvoiceType.Returns || i.InvoiceType == InvoiceType.Purchase_Returns || i.InvoiceType == InvoiceType.Forward)).Select(i => new SideInvoice { InvoiceID = i.InvoiceID, InvoiceType = i.InvoiceType, DocumentNumber = i.DocumentNumber, InvoiceDate = i.InvoiceDate, CustomerID = i.CustomerID, Description = i.Description })];
            LoadNames(db, source.Period, source.Side.Select(i => i.CustomerID));
            // The ID list combines draft invoices of invoice documents and side invoice IDs
            // without duplicates, and is queried in chunks of up to 1000 so each Contains list
            // stays bounded.
            foreach (var chunk in Chunks([.. source.Period.Docs.Where(d => IsInvoiceOp(d.Op) && d.DraftID.HasValue).Select(d => d.DraftID!.Value).Concat(source.Side.Select(i => i.InvoiceID)).Distinct()], 1000))
            {
                // Headers are stored before the item lines are read, because an item line is kept
                // only when its invoice header was found.
                foreach (var h in db.TblInvoices.Where(x => chunk.Contains(x.InvoiceID)).Select(x => new { x.InvoiceID, x.DiscountAmount, x.Transfer })) source.Invoices[h.InvoiceID] = new InvoiceDetail { Discount = h.DiscountAmount, Transfer = (decimal)h.Transfer };
                // Ordering by InvoiceDetailsID keeps items in the order they were entered.
                foreach (var j in db.TblInvoiceDetails.Where(d => chunk.Contains(d.InvoiceID)).OrderBy(d => d.InvoiceDetailsID).Select(d => new { d.InvoiceID, ProductName = d.TblProduct!.ProductName, d.Quantity, d.UnitPrice, d.TotalAmountTaxDiscount }).ToList())
                    if (source.Invoices.TryGetValue(j.InvoiceID, out var h))
                        h.Items.Add(new ItemLine { Name = (j.ProductName ?? "").Trim(), Quantity = j.Quantity, UnitPrice = j.UnitPrice, Amount = j.TotalAmountTaxDiscount });
            }
            // Check text is looked up only for debit-only lines of money documents. A later check
            // with the same AccountDetailsID overwrites an earlier one.
            foreach (var chunk in Chunks([.. source.Period.Docs.Where(d => IsMoneyOp(d.Op)).SelectMany(d => d.Lines).Where(p => p.Debit > 0 && p.Credit == 0).Select(p => p.DetailID)], 1000))
                foreach (var n in db.TblChecks.Where(x => chunk.Contains(x.AccountDetailsID) && x.ParentID == 0).Select(x => new { x.AccountDetailsID, x.CheckNumber, BankName = x.TblBank != null ? x.TblBank.BankName : "", x.CheckDate }))
                    source.Checks[n.AccountDetailsID] = "شماره " + n.CheckNumber + (string.IsNullOrWhiteSpace(n.BankName) ? "" : "، بانک " + n.BankName.Trim()) + "، سررسید " + DateText(n.CheckDate.Date);
            return source;
        }

        /// <summary>
        /// A non-invoice document tied to an invoice draft that has a bill number gets a title
        /// naming that bill; all others use OpText.
        /// </summary>
        private static string GroupTitle(Doc d) { return d.BillNumber > 0 && d.DraftID.HasValue && d.DraftID.Value > 0 && !IsInvoiceOp(d.Op) ? OpTitle(d.Op) + " بابت فاکتور " + d.BillNumber : OpText(d); }

        private static void AddItems(List<DailyRow> rows, Doc d, DetailSource s)
        {
            // Nothing is added for non-invoice documents or when the invoice was not loaded.
            if (!IsInvoiceOp(d.Op) || !d.DraftID.HasValue || !s.Invoices.TryGetValue(d.DraftID.Value, out var h)) return;
            foreach (var i in h.Items) rows.Add(Detail(d, i.Name, "", "", new DailyQty(i.Quantity), i.UnitPrice, i.Amount, null, null));
            // The discount is negated so the detail amounts add up to items minus discount plus
            // transfer cost, matching the side-invoice total.
            if (h.Discount != 0) rows.Add(Detail(d, "تخفیف کل فاکتور", "", "", null, null, -h.Discount, null, null));
            if (h.Transfer != 0) rows.Add(Detail(d, "هزینه حمل", "", "", null, null, h.Transfer, null, null));
        }

        private static List<DailyRow> SideGroup(SideInvoice i, DetailSource s)
        {
            var op = SideOp(i.InvoiceType); s.Invoices.TryGetValue(i.InvoiceID, out var h);
            // Example: items 100 and 50, discount 20, transfer 10 gives 140. Transfer invoices,
            // and invoices with no loaded header, show 0.
            var amount = op == DailyOp.Transfer || h == null ? 0m : h.Items.Sum(l => l.Amount) - h.Discount + h.Transfer;
            // Non-transfer notes get a notice appended saying the amount is approximate and not
            // posted to accounts.
            var note = (i.Description ?? "").Trim(); if (op != DailyOp.Transfer) note = (note.Length > 0 ? note + " - " : "") + "امانی؛ مبلغ تقریبی است و در حساب\u200Cها اثر ندارد";
            // Tone 3 marks side rows. Transfer rows show no party name.
            var g = NewRow(DailyRowType.Group, i.InvoiceDate.Date, "-", OpTitle(op) + " شماره " + i.DocumentNumber, op == DailyOp.Transfer ? "" : s.Period.Name(i.CustomerID), note, null, null, amount, null, null); g.Op = op; g.InvoiceID = i.InvoiceID; g.Tone = 3;
            var rows = new List<DailyRow> { g };
            // Transfer item rows show only the quantity, with no price or amount.
            if (h != null) foreach (var l in h.Items) { var d = NewRow(DailyRowType.Detail, null, null, l.Name, "", "", new DailyQty(l.Quantity), op == DailyOp.Transfer ? null : l.UnitPrice, op == DailyOp.Transfer ? null : l.Amount, null, null); d.InvoiceID = i.InvoiceID; d.Tone = 3; rows.Add(d); }
            return rows;
        }

        private static List<List<DailyRow>> ShowGroups(DailyBookResult r, List<KeyValuePair<long, List<DailyRow>>> groups, string[] words)
        {
            // Groups are ordered by header date, with undated ones first, then by key. A search
            // keeps or drops a whole group, matched against the text of all its rows.
            var list = groups.OrderBy(g => g.Value[0].Date ?? DateTime.MinValue).ThenBy(g => g.Key).Select(g => g.Value).Where(g => words.Length == 0 || Matches(string.Join(" ", g.Select(x => string.Join(" ", x.Text))), words)).ToList();
            // Count is the number of groups shown, not the number of rows.
            foreach (var g in list) r.Rows.AddRange(g); r.Count = list.Count; return list;
        }

        /// <summary>
        /// No total row is added when nothing is shown. The cells array is sized from Columns, so
        /// the columns must already exist.
        /// </summary>
        private static void AddDebitCreditTotal(DailyBookResult r, decimal debit, decimal credit) { if (r.Count == 0) return; var cells = new object[r.Columns.Count]; cells[2] = "جمع"; cells[8] = debit; cells[9] = credit; r.Rows.Add(NewRow(DailyRowType.Total, cells)); }

        private void BuildDetailed(BellaVanRepositorydbmlDataContext db, DailyBookResult r, string[] words)
        {
            // DetailColumns runs first because AddDebitCreditTotal sizes its cells from r.Columns.
            DetailColumns(r, "حساب"); var s = LoadDetailSource(db, r); var groups = new List<KeyValuePair<long, List<DailyRow>>>();
            foreach (var d in s.Period.Docs)
            {
                var t = NewRow(DailyRowType.Group, d.Date, d.Number.ToString(CultureInfo.InvariantCulture), GroupTitle(d), s.Period.Name(d.PartyID), DescriptionOf(d), null, null, AmountOf(d), null, null); Mark(t, d);
                var rows = new List<DailyRow> { t }; AddItems(rows, d, s); var bank = IsMoneyOp(d.Op);
                // Debit lines are listed before credit lines. A line with both sides positive
                // appears twice.
                foreach (var p in d.Lines.Where(x => x.Debit > 0).Concat(d.Lines.Where(x => x.Credit > 0)))
                {
                    // For money documents, every line except Adjust also names its payment method.
                    var debit = p.Debit > 0; var side = debit ? "بدهکار" : "بستانکار"; if (bank && p.PayType != PayType.Adjust) side += " - " + MethodTitle(p.PayType);
                    // A row note that equals the document description is cleared so it is not
                    // shown twice.
                    var note = (p.RowDescription ?? "").Trim(); if (note == d.Description) note = "";
                    if (debit && s.Checks.TryGetValue(p.DetailID, out var c)) note = (note.Length > 0 ? note + " - " : "") + "چک " + c;
                    rows.Add(Detail(d, side, s.Period.Name(debit ? p.DebitID : p.CreditID), note, null, null, null, debit ? p.Debit : null, debit ? null : p.Credit));
                }
                groups.Add(new KeyValuePair<long, List<DailyRow>>(d.Number, rows));
            }
            // Keys offset by long.MaxValue / 2 place side groups after documents on the same date
            // whose numbers are below that offset.
            foreach (var i in s.Side) groups.Add(new KeyValuePair<long, List<DailyRow>>(long.MaxValue / 2 + i.DocumentNumber, SideGroup(i, s)));
            var list = ShowGroups(r, groups, words);
            // Totals cover only the non-header rows of the shown groups. Side and item rows carry
            // null in columns 8 and 9, so they add nothing.
            var items = list.SelectMany(g => g.Skip(1)).ToList(); decimal debits = items.Sum(x => x.Number[8] ?? 0), credits = items.Sum(x => x.Number[9] ?? 0); AddDebitCreditTotal(r, debits, credits);
            // Tile sums come from column 7 of the header rows. Payments and expenses are combined.
            var main = list.Select(g => g[0]).ToList(); decimal sales = main.Where(x => x.Op == DailyOp.Sale).Sum(x => x.Number[7] ?? 0), purchases = main.Where(x => x.Op == DailyOp.Purchase).Sum(x => x.Number[7] ?? 0), receipts = main.Where(x => x.Op == DailyOp.Receipt).Sum(x => x.Number[7] ?? 0), pays = main.Where(x => x.Op == DailyOp.Payment || x.Op == DailyOp.Expense).Sum(x => x.Number[7] ?? 0);
            r.Tiles.Add(Tile("فروش", Money(sales), Count(main.Count(x => x.Op == DailyOp.Sale), "فاکتور فروش"), Blue));
            r.Tiles.Add(Tile("خرید", Money(purchases), Count(main.Count(x => x.Op == DailyOp.Purchase), "فاکتور خرید"), Orange));
            r.Tiles.Add(Tile("دریافت", Money(receipts), Count(main.Count(x => x.Op == DailyOp.Receipt), "سند دریافت"), Green));
            r.Tiles.Add(Tile("پرداخت و هزینه", Money(pays), Count(main.Count(x => x.Op == DailyOp.Payment || x.Op == DailyOp.Expense), "سند پرداخت و هزینه"), Teal));
            // Unequal totals trigger a prompt to check the documents in the accounting books.
            r.Message = r.Count == 0 ? "در این بازه چیزی ثبت نشده است." : debits == credits ? "جمع بدهکار و بستانکار برابر است. ردیف\u200Cهای کم\u200Cرنگ (امانی) سند ندارند." : "جمع بدهکار و بستانکار برابر نیست؛ سندها را در دفاتر حسابداری بررسی کنید.";
        }
    }
}
