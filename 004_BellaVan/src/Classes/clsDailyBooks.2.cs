/*
 * Builds two daily-book reports, a journal and invoice books, from documents loaded for the date
 * range in r.From and r.To. NewRow and DocRow turn values into DailyRow objects, each holding
 * display text and a numeric array in step with it, one entry per column. Finish then drops normal
 * rows that fail the search, numbers the rows that remain, may append a total row, and copies the
 * rows into the result. BuildJournal and BuildInvoices add their columns first, because Finish
 * sizes and sums the total row by r.Columns. Each builder then computes its summary tiles from the
 * normal rows that Finish returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes
{
    internal partial class clsDailyBooks
    {
        // The amount of a document. For an invoice it is what the document moved
        // on the party's account, otherwise the larger of its debit and credit.
        private static decimal AmountOf(Doc d)
        {
            // Only invoice operations with a party take the party-side amount. For example, lines
            // debiting the party 1,000 and 500 give byDebit 1,500, and with no credit to the party
            // the amount is 1,500.
            if (IsInvoiceOp(d.Op) && d.PartyID > 0)
            {
                decimal byDebit = d.Lines.Where(p => p.Debit > 0 && p.DebitID == d.PartyID).Sum(p => p.Debit);
                decimal byCredit = d.Lines.Where(p => p.Credit > 0 && p.CreditID == d.PartyID).Sum(p => p.Credit);
                decimal byHeader = Math.Max(byDebit, byCredit);
                // If no line touches the party, byHeader is 0 and the code falls through to the
                // header amounts.
                if (byHeader > 0)
                    return byHeader;
            }
            return Math.Max(d.Debit, d.Credit);
        }

        // What a document did to an account, its debit less its credit.
        private static decimal NetOf(Doc d, long accountId)
        {
            // One line can add its debit and subtract its credit when both sides name the account.
            // For example, a debit of 200 and a credit of 50 give 150. The result is negative when
            // credits outweigh debits.
            decimal result = 0;
            foreach (var p in d.Lines)
            {
                if (p.Debit > 0 && p.DebitID == accountId) result += p.Debit;
                if (p.Credit > 0 && p.CreditID == accountId) result -= p.Credit;
            }
            return result;
        }

        // The operation and, for a document tied to a draft, its invoice number.
        private static string OpText(Doc d)
        {
            string text = OpTitle(d.Op);
            // The bill number is added only when it is positive and the draft ID is present and
            // positive. Invoice operations take it as part of the title; other operations show it
            // in parentheses.
            if (d.BillNumber > 0 && d.DraftID.HasValue && d.DraftID.Value > 0)
                text += IsInvoiceOp(d.Op) ? " شماره " + d.BillNumber : " (فاکتور " + d.BillNumber + ")";
            return text;
        }

        // The description of a document, or else the first row description it holds.
        private static string DescriptionOf(Doc d)
        {
            // A description made only of spaces still has a length above 0, so it is returned as
            // it is. Row descriptions, by contrast, are skipped when blank and are trimmed.
            if (d.Description.Length > 0)
                return d.Description;
            Posting line = d.Lines.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.RowDescription));
            return line != null ? line.RowDescription.Trim() : "";
        }

        private static string Money(decimal value)
        {
            // Rounds to a whole number with group separators from the Farsi culture, so 1234.6 is
            // shown as 1,235 with that culture's separator.
            return value.ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        private static string Quantity(decimal value)
        {
            // Shows up to two decimals and drops trailing zeros, so 2.5 stays 2.5 and 3 becomes 3.
            return value.ToString("#,0.##", clsPublic.farsi_Languege_Culture);
        }

        private static string DateText(DateTime date)
        {
            return clsPublic.ConvertEnglishDateToPersianDate(date);
        }

        private static DailyColumn Text(string header, float weight, bool center = false)
        {
            return new DailyColumn { Header = header, Weight = weight, Center = center };
        }

        private static DailyColumn Amount(string header, float weight)
        {
            return new DailyColumn { Header = header, Weight = weight, Center = true, Numeric = true, Summable = true };
        }

        private static DailyColumn Qty(string header, float weight)
        {
            return new DailyColumn { Header = header, Weight = weight, Center = true, Numeric = true, Summable = true, Quantity = true };
        }

        /// <summary>
        /// Balance columns are numeric but not Summable, so Finish never totals them. Amount and
        /// Qty columns are totalled, and Qty marks its total to be formatted as a quantity.
        /// </summary>
        private static DailyColumn Balance(string header, float weight)
        {
            return new DailyColumn { Header = header, Weight = weight, Center = true, Numeric = true };
        }

        /// <summary>
        /// Cell i becomes Text[i] and Number[i], so the order of the cells must match the order of
        /// the columns.
        /// </summary>
        private static DailyRow NewRow(DailyRowType type, params object[] cells)
        {
            var row = new DailyRow
            {
                Type = type,
                Text = new string[cells.Length],
                Number = new decimal?[cells.Length]
            };
            for (int i = 0; i < cells.Length; i++)
            {
                object cell = cells[i];
                // A null cell leaves Number[i] null, so Finish and Sum skip it.
                if (cell == null) { row.Text[i] = ""; continue; }
                if (cell is string) { row.Text[i] = (string)cell; continue; }
                if (cell is DateTime)
                {
                    row.Text[i] = DateText((DateTime)cell);
                    // Only the first DateTime cell sets row.Date, with its time removed.
                    // BuildJournal sorts by this value.
                    if (!row.Date.HasValue) row.Date = ((DateTime)cell).Date;
                    continue;
                }
                if (cell is DailyQty)
                {
                    decimal amount = ((DailyQty)cell).Value;
                    // A zero quantity shows as "-" but keeps 0 in Number, so it still counts
                    // toward sums.
                    row.Text[i] = amount == 0 ? "-" : Quantity(amount);
                    row.Number[i] = amount;
                    continue;
                }
                // Any other cell must convert to decimal. Zero shows as "-", and other values are
                // shown through Money.
                decimal number = Convert.ToDecimal(cell, System.Globalization.CultureInfo.InvariantCulture);
                row.Text[i] = number == 0 ? "-" : Money(number);
                row.Number[i] = number;
            }
            return row;
        }

        /// <summary>
        /// Copies the document's identity fields onto the row beside its cells.
        /// </summary>
        private static DailyRow DocRow(Doc d, params object[] cells)
        {
            DailyRow row = NewRow(DailyRowType.Normal, cells);
            row.Op = d.Op;
            row.AccountID = d.AccountID;
            row.DocumentNumber = d.Number;
            row.DocumentType = d.Type;
            row.Automatic = d.Automatic;
            row.DraftID = d.DraftID;
            return row;
        }

        private static string[] Words(string search)
        {
            // A null search counts as empty. Splitting on spaces with empty entries removed gives
            // no words for a blank search, and then Finish does no filtering.
            return clsAccountingBooks.Normalize(search ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // A row matches when it holds every word.
        private static bool Matches(DailyRow row, string[] words)
        {
            // The words are tested as substrings of all cell texts joined together, including the
            // formatted dates and amounts. The row-number cell is still empty at this point.
            string text = clsAccountingBooks.Normalize(string.Join(" ", row.Text));
            return words.All(w => text.Contains(w));
        }

        // Filters, sums and numbers the rows and puts them in the result.
        private static List<DailyRow> Finish(DailyBookResult r, List<DailyRow> rows, string[] words, string totalLabel, int labelColumn)
        {
            // Only normal rows are filtered by the search.
            if (words.Length > 0)
                rows = rows.Where(x => x.Type != DailyRowType.Normal || Matches(x, words)).ToList();

            // Rows are numbered after filtering, so the numbers run without gaps over the visible
            // rows. The number is written into Text[0], so column 0 must be the row column. Only
            // normal rows are numbered and counted in r.Count.
            int count = 0;
            foreach (var x in rows)
                if (x.Type == DailyRowType.Normal)
                    x.Text[0] = (++count).ToString(System.Globalization.CultureInfo.InvariantCulture);
            r.Rows.AddRange(rows);
            r.Count = count;

            // The total row is added only when a label is given and at least one normal row
            // remains. BuildJournal passes null, so it gets no total row.
            if (count > 0 && totalLabel != null)
            {
                // Entries left unset stay null, and NewRow turns them into blank cells.
                object[] cells = new object[r.Columns.Count];
                cells[labelColumn] = totalLabel;
                for (int i = 0; i < r.Columns.Count; i++)
                    if (r.Columns[i].Summable)
                    {
                        // Rows with Tone 3 are left out of the totals, and only rows that passed
                        // the search are summed. Quantity columns are wrapped in DailyQty so that
                        // NewRow formats the total as a quantity.
                        decimal sum = rows.Where(x => x.Type == DailyRowType.Normal && x.Tone != 3 && x.Number[i].HasValue).Sum(x => x.Number[i].Value);
                        cells[i] = r.Columns[i].Quantity ? (object)new DailyQty(sum) : (object)sum;
                    }
                r.Rows.Add(NewRow(DailyRowType.Total, cells));
            }
            // Returns the filtered rows without the total row, and callers build their tiles from
            // them.
            return rows;
        }

        private static IEnumerable<DailyRow> Normal(IEnumerable<DailyRow> rows)
        {
            return rows.Where(x => x.Type == DailyRowType.Normal);
        }

        private static decimal Sum(IEnumerable<DailyRow> rows, int column)
        {
            // Sums only normal rows that hold a value in the column.
            return Normal(rows).Where(x => x.Number[column].HasValue).Sum(x => x.Number[column].Value);
        }

        private static DailyTile Tile(string title, string value, string note, System.Drawing.Color color)
        {
            return new DailyTile { Title = title, Value = value, Note = note, Color = color };
        }

        /// <summary>
        /// Formats the count with group separators, followed by a space and the unit.
        /// </summary>
        private static string Count(int n, string unit)
        {
            return n.ToString("#,0", clsPublic.farsi_Languege_Culture) + " " + unit;
        }

        private void BuildJournal(BellaVanRepositorydbmlDataContext db, DailyBookResult r, string[] words)
        {
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("تاریخ", 80, true));
            r.Columns.Add(Text("شماره سند", 72, true));
            r.Columns.Add(Text("نوع عملیات", 190));
            r.Columns.Add(Text("طرف حساب", 170));
            r.Columns.Add(Text("شرح", 250));
            r.Columns.Add(Amount("مبلغ", 115));

            Period period = LoadPeriod(db, r.From, r.To);
            var docs = new List<KeyValuePair<long, DailyRow>>();
            foreach (Doc d in period.Docs)
            {
                DailyRow row = DocRow(d,
                    "",
                    d.Date,
                    d.Number.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    OpText(d),
                    period.Name(d.PartyID),
                    DescriptionOf(d),
                    AmountOf(d));
                // The document number is the secondary sort key.
                docs.Add(new KeyValuePair<long, DailyRow>(d.Number, row));
            }

            // Consignment invoices and goods transfers post no document, so they
            // are added from the invoices as faint rows that stay out of the
            // totals. They sort after the documents of the same date.
            var start = r.From;
            // The end is one day past To and the test is "less than", so invoices at any time on
            // the last day are included.
            var end = r.To.AddDays(1);
            // Only invoices whose Recycle value equals 1 are read.
            byte existing = 1;
            var invoices = db.TblInvoices
                .Where(i => i.Recycle == existing && i.InvoiceDate >= start && i.InvoiceDate < end
                            && (i.InvoiceType == (short)enumInvoiceType.ConsignmentSales
                                || i.InvoiceType == (short)enumInvoiceType.ConsignmentPurchase
                                || i.InvoiceType == (short)enumInvoiceType.ConsignmentSalesReturn
                                || i.InvoiceType == (short)enumInvoiceType.ConsignmentPurchaseReturn
                                || i.InvoiceType == (short)enumInvoiceType.TransferKala))
                .Select(i => new
                {
                    i.InvoiceID,
                    i.InvoiceType,
                    i.DocumentNumber,
                    i.InvoiceDate,
                    i.CustomerID,
                    i.Description,
                    i.DiscountAmount,
                    i.Transfer
                })
                .ToList();
            if (invoices.Count > 0)
            {
                var totals = new Dictionary<long, decimal>();
                // The invoice IDs go to Chunks in groups of 1000, and each group is queried on its
                // own with Contains, so no single query carries every ID.
                foreach (var chunk in Chunks(invoices.Select(i => i.InvoiceID).ToList(), 1000))
                {
                    var list = chunk;
                    var sums = db.TblInvoiceDetails
                        .Where(x => list.Contains(x.InvoiceID))
                        .GroupBy(x => x.InvoiceID)
                        .Select(g => new { ID = g.Key, Total = g.Sum(x => x.TotalAmountTaxDiscount) });
                    // An invoice with no detail rows gets no entry here, and TryGetValue later
                    // leaves its goods total at 0.
                    foreach (var s in sums)
                        totals[s.ID] = s.Total;
                }

                // The names of the invoice parties.
                LoadNames(db, period, invoices.Select(i => i.CustomerID));

                foreach (var i in invoices)
                {
                    // Every type outside the four consignment types maps to Transfer. The query
                    // admits only TransferKala besides those four.
                    DailyOp op = i.InvoiceType == (short)enumInvoiceType.ConsignmentSales ? DailyOp.ConsignmentSale
                        : i.InvoiceType == (short)enumInvoiceType.ConsignmentPurchase ? DailyOp.ConsignmentPurchase
                        : i.InvoiceType == (short)enumInvoiceType.ConsignmentSalesReturn ? DailyOp.ConsignmentSaleReturn
                        : i.InvoiceType == (short)enumInvoiceType.ConsignmentPurchaseReturn ? DailyOp.ConsignmentPurchaseReturn
                        : DailyOp.Transfer;
                    decimal amount = 0;
                    string note = "";
                    // Transfers keep an amount of 0, shown as "-", and get no note. Consignment
                    // amount is goods less discount plus transfer, so 10,000 − 500 + 200 gives
                    // 9,700.
                    if (op != DailyOp.Transfer)
                    {
                        decimal products;
                        totals.TryGetValue(i.InvoiceID, out products);
                        amount = products - i.DiscountAmount + i.Transfer;
                        note = "امانی؛ مبلغ تقریبی است و در حساب\u200Cها اثر ندارد";
                    }
                    string description = (i.Description ?? "").Trim();
                    // These rows have no document, so the number cell shows "-". The description
                    // and note are joined with " - " only when both are non-empty.
                    DailyRow row = NewRow(DailyRowType.Normal,
                        "",
                        i.InvoiceDate.Date,
                        "-",
                        OpTitle(op) + " شماره " + i.DocumentNumber,
                        op == DailyOp.Transfer ? "" : period.Name(i.CustomerID),
                        description.Length > 0 && note.Length > 0 ? description + " - " + note : description + note,
                        amount);
                    row.Op = op;
                    row.InvoiceID = i.InvoiceID;
                    // Tone 3 keeps these rows out of Finish totals. Their consignment and transfer
                    // operations also keep them out of the tile sums below.
                    row.Tone = 3;
                    // The large offset puts invoice keys above document numbers, so on a shared
                    // date invoice rows sort after documents as long as document numbers stay
                    // below the offset.
                    docs.Add(new KeyValuePair<long, DailyRow>(4611686018427387903 + i.DocumentNumber, row));
                }
            }

            // Documents and invoices in date order, then by number.
            List<DailyRow> rows = docs.OrderBy(x => x.Value.Date ?? DateTime.MinValue).ThenBy(x => x.Key).Select(x => x.Value).ToList();

            // The null label means no total row, so the label column is not used.
            rows = Finish(r, rows, words, null, 5);

            // The tiles use the rows that passed the search.
            List<DailyRow> all = Normal(rows).ToList();
            // Number[6] is the amount column, the seventh column added above, so adding or
            // reordering columns would change what these tiles sum. Returns and expenses are
            // handled only as the code lists them.
            decimal sale = all.Where(x => x.Op == DailyOp.Sale).Sum(x => x.Number[6].GetValueOrDefault());
            decimal purchase = all.Where(x => x.Op == DailyOp.Purchase).Sum(x => x.Number[6].GetValueOrDefault());
            decimal receipt = all.Where(x => x.Op == DailyOp.Receipt).Sum(x => x.Number[6].GetValueOrDefault());
            decimal payment = all.Where(x => x.Op == DailyOp.Payment || x.Op == DailyOp.Expense).Sum(x => x.Number[6].GetValueOrDefault());
            r.Tiles.Add(Tile("فروش", Money(sale), Count(all.Count(x => x.Op == DailyOp.Sale), "فاکتور فروش"), Blue));
            r.Tiles.Add(Tile("خرید", Money(purchase), Count(all.Count(x => x.Op == DailyOp.Purchase), "فاکتور خرید"), Orange));
            r.Tiles.Add(Tile("دریافت", Money(receipt), Count(all.Count(x => x.Op == DailyOp.Receipt), "سند دریافت"), Green));
            r.Tiles.Add(Tile("پرداخت و هزینه", Money(payment), Count(all.Count(x => x.Op == DailyOp.Payment || x.Op == DailyOp.Expense), "سند پرداخت و هزینه"), Teal));
            // The message is chosen by r.Count, which covers only normal rows that passed the
            // search.
            r.Message = r.Count == 0 ? "در این بازه چیزی ثبت نشده است." : "ردیف\u200Cهای کم\u200Cرنگ (امانی و جابه\u200Cجایی کالا) در جمع\u200Cها نیستند.";
        }

        // An invoice book: the goods, discount, tax and total of each invoice.
        private void BuildInvoices(BellaVanRepositorydbmlDataContext db, DailyBookResult r, string[] words, DailyOp[] ops, string partyHeader, bool kindColumn)
        {
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("تاریخ", 80, true));
            r.Columns.Add(Text("شماره فاکتور", 82, true));
            // The optional kind column moves every later column right by one, which is why the
            // indexes below are counted back from the end.
            if (kindColumn)
                r.Columns.Add(Text("نوع", 115, true));
            r.Columns.Add(Text(partyHeader, 170));
            r.Columns.Add(Text("شرح", 200));
            r.Columns.Add(Amount("جمع کالا و خدمات", 115));
            r.Columns.Add(Amount("تخفیف", 95));
            r.Columns.Add(Amount("مالیات و عوارض", 100));
            r.Columns.Add(Amount("مبلغ فاکتور", 120));
            int goodsColumn = r.Columns.Count - 4;
            int discountColumn = r.Columns.Count - 3;
            int taxColumn = r.Columns.Count - 2;
            int totalColumn = r.Columns.Count - 1;

            Period period = LoadPeriod(db, r.From, r.To);
            var rows = new List<DailyRow>();
            // Only documents whose operation is in ops become rows.
            foreach (Doc d in period.Docs.Where(x => ops.Contains(x.Op)))
            {
                bool sales = d.Op == DailyOp.Sale || d.Op == DailyOp.SaleReturn;
                decimal amount = AmountOf(d);
                // Sales and sale returns read the sales discount and tax accounts, and all other
                // operations read the purchase ones. Abs drops the sign, because the sign depends
                // on which side of the account the document posted to.
                decimal discount = Math.Abs(NetOf(d, sales ? SalesDiscount : PurchaseDiscount));
                decimal tax = Math.Abs(NetOf(d, sales ? SalesTax : PurchaseTax));
                var cells = new List<object>
                {
                    "",
                    d.Date,
                    (d.BillNumber > 0 ? d.BillNumber : d.Number).ToString(System.Globalization.CultureInfo.InvariantCulture)
                };
                if (kindColumn)
                    cells.Add(OpTitle(d.Op));
                cells.Add(period.Name(d.PartyID));
                cells.Add(DescriptionOf(d));
                // Goods are worked back from the invoice amount. For example, an amount of 1,090
                // with a discount of 100 and tax of 90 gives goods of 1,100.
                cells.Add(amount + discount - tax);
                cells.Add(discount);
                cells.Add(tax);
                cells.Add(amount);
                rows.Add(DocRow(d, cells.ToArray()));
            }

            // The total label goes in the party column, which is index 4 with the kind column and
            // 3 without it.
            rows = Finish(r, rows, words, "جمع", kindColumn ? 4 : 3);

            List<DailyRow> all = Normal(rows).ToList();
            // A single operation is treated as Sale or else as purchase for the unit and colour.
            // With more than one operation, the tiles split sale returns from purchase returns,
            // while the overall tile counts every row that passed.
            if (ops.Length == 1)
            {
                string unit = ops[0] == DailyOp.Sale ? "فاکتور فروش" : "فاکتور خرید";
                r.Tiles.Add(Tile("جمع مبلغ فاکتورها", Money(Sum(all, totalColumn)), Count(all.Count, unit), ops[0] == DailyOp.Sale ? Blue : Orange));
                r.Tiles.Add(Tile("جمع کالا و خدمات", Money(Sum(all, goodsColumn)), "قبل از تخفیف و مالیات", Slate));
                r.Tiles.Add(Tile("جمع تخفیف", Money(Sum(all, discountColumn)), "تخفیف فاکتورها", Teal));
                r.Tiles.Add(Tile("جمع مالیات و عوارض", Money(Sum(all, taxColumn)), "ارزش افزوده و عوارض", Green));
            }
            else
            {
                List<DailyRow> saleReturns = all.Where(x => x.Op == DailyOp.SaleReturn).ToList();
                List<DailyRow> purchaseReturns = all.Where(x => x.Op == DailyOp.PurchaseReturn).ToList();
                r.Tiles.Add(Tile("برگشت از فروش", Money(Sum(saleReturns, totalColumn)), Count(saleReturns.Count, "سند"), Blue));
                r.Tiles.Add(Tile("برگشت از خرید", Money(Sum(purchaseReturns, totalColumn)), Count(purchaseReturns.Count, "سند"), Orange));
                r.Tiles.Add(Tile("جمع برگشتی\u200Cها", Money(Sum(all, totalColumn)), Count(all.Count, "سند"), Slate));
                r.Tiles.Add(Tile("جمع تخفیف", Money(Sum(all, discountColumn)), "تخفیف اسناد برگشتی", Teal));
            }
            r.Message = r.Count == 0 ? "در این بازه فاکتوری ثبت نشده است." : "برای دیدن فاکتور روی سطر آن دابل\u200Cکلیک کنید.";
        }
    }
}
