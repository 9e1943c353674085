/*
 * Builds two daily-book reports into a DailyBookResult. BuildOneSided writes each document once,
 * as a group row whose total goes to the debit column, the credit column or both according to
 * OneSide. For money documents it adds one detail row per counter-party posting, then appends side
 * invoices as extra groups and sums the visible head rows into totals and tiles. BuildChecks
 * queries check movements in the date range, resolves each check's owner through its root check,
 * and turns the filtered rows into totals that differ when a reference filter is given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BellaVan.Properties;

namespace BellaVan.Classes
{
    /// <summary>
    /// دفاتر روزانه: به جای «روزنامه در برابر روزنامه»، هر سند و هر خطِ آن یک بار نوشته می\u200cشود.
    /// </summary>
    partial class clsDailyBooks
    {
        /// <summary>
        /// Picks the column for a document's total: 1 is debit, -1 is credit and 0 is both. Ops
        /// outside the two fixed lists fall back to the party's net balance. For example, a NetOf
        /// of 500 gives -1 (credit), -200 gives 1 (debit), and no party or a zero balance gives 0.
        /// </summary>
        static int OneSide(Doc d)
        {
            switch (d.Op)
            {
                case DailyOp.Purchase: case DailyOp.SaleReturn: case DailyOp.Receipt: return 1;
                case DailyOp.Sale: case DailyOp.PurchaseReturn: case DailyOp.Payment: case DailyOp.Expense: return -1;
                default:
                    // A PartyID of zero or less skips NetOf and counts as a zero balance.
                    decimal balance = d.PartyID > 0 ? NetOf(d, d.PartyID) : 0;
                    return balance > 0 ? -1 : balance < 0 ? 1 : 0;
            }
            // مانده صفر را دو طرفه نگه می\u200cداریم، چون هم بدهکار است و هم بستانکار.
        }

        void BuildOneSided(BellaVanRepositorydbmlDataContext db, DailyBookResult r, string[] words)
        {
            DetailColumns(r, "طرف حساب");
            DetailSource source = LoadDetailSource(db, r);

            var groups = new List<KeyValuePair<long, List<DailyRow>>>();

            foreach (Doc d in source.Period.Docs)
            {
                decimal total = AmountOf(d);
                int side = OneSide(d);

                DailyRow head = NewRow(DailyRowType.Group,
                    d.Date, d.Number.ToString(CultureInfo.InvariantCulture), GroupTitle(d), source.Period.Name(d.PartyID),
                    DescriptionOf(d), null, null, null, side >= 0 ? (object)total : null, side <= 0 ? (object)total : null);
                // Mark must run after NewRow, because it reads the row's Type to decide whether to
                // copy the Op.
                Mark(head, d);
                var group = new List<DailyRow> { head };

                AddItems(group, d, source);

                if (IsMoneyOp(d.Op))
                {
                    bool received = d.Op == DailyOp.Receipt;
                    // Only postings with a positive credit become detail rows, and each one shows
                    // its credited amount.
                    foreach (Posting row in d.Lines.Where(x => x.Credit > 0))
                    {
                        // On a receipt the other party sits on the debit side of the posting; on
                        // every other money op it sits on the credit side. Postings that hit the
                        // document's own party are skipped, since the head row already shows it.
                        long partyID = received ? row.DebitID : row.CreditID;
                        if (partyID == d.PartyID)
                            continue;
                        string note = ((row.RowDescription ?? "").Trim());
                        // A row description that only repeats the document description is dropped,
                        // so the text is not shown twice.
                        if (note == d.Description)
                            note = "";

                        // The check is looked up on a matching debit-only posting at the next
                        // RowIndex with the same account pair. The check number is appended only
                        // when that posting's DetailID is in source.Checks.
                        Posting other = d.Lines.FirstOrDefault(x => x.Debit > 0 && x.Credit == 0 &&
                            x.RowIndex == row.RowIndex + 1 && x.DebitID == row.DebitID && x.CreditID == row.CreditID);
                        string bill;
                        if (other != null && source.Checks.TryGetValue(other.DetailID, out bill))
                            note = (note.Length > 0 ? note + " - " : "") + "چک " + bill;

                        group.Add(Detail(d, MethodTitle(row.PayType), source.Period.Name(partyID), note, null, null, row.Credit, null, null));
                    }
                }

                groups.Add(new KeyValuePair<long, List<DailyRow>>(d.Number, group));
            }

            foreach (SideInvoice next in source.Side)
                groups.Add(new KeyValuePair<long, List<DailyRow>>(4611686018427387903L + next.DocumentNumber, SideGroup(next, source)));

            // Totals use only the first (head) row of each group that ShowGroups returns, and
            // leave out rows whose Tone is 3.
            List<DailyRow> all = ShowGroups(r, groups, words).Select(g => g[0]).Where(x => x.Tone != 3).ToList();

            decimal debit = all.Sum(x => x.Number[8] ?? 0), credit = all.Sum(x => x.Number[9] ?? 0);
            AddDebitCreditTotal(r, debit, credit);

            r.Tiles.Add(Tile("جمع بدهکار", Money(debit), "دریافت، خرید و برگشت از فروش", Green));
            r.Tiles.Add(Tile("جمع بستانکار", Money(credit), "فروش، پرداخت، هزینه و برگشت از خرید", Orange));
            r.Tiles.Add(Tile("بدهکار منهای بستانکار", Money(debit - credit), "تفاوت دو ستون", Blue));
            r.Tiles.Add(Tile("تعداد ثبت", all.Count.ToString("#,0", clsPublic.farsi_Languege_Culture), "سند و فاکتور", Slate));

            r.Message = r.Count == 0 ? "در این بازه چیزی ثبت نشده است." : "طرف دوبل خودکار سند نمی\u200cآید (هر دو طرف: دفتر ۲۰). ردیف\u200cهای کم\u200Cرنگ در جمع نیستند.";
        }

        /// <summary>
        /// Normalizes the text once, then requires every search word to appear in it. An empty word
        /// list therefore matches everything.
        /// </summary>
        static bool Matches(string text, string[] words)
        {
            string normal = clsAccountingBooks.Normalize(text);
            return words.All(w => normal.Contains(w));
        }

        static DailyRow Detail(Doc d, string title, string account, string note, object quantity, object unitPrice, object amount, object debit, object credit)
        {
            DailyRow row = NewRow(DailyRowType.Detail, null, null, title, account, note, quantity, unitPrice, amount, debit, credit);
            Mark(row, d);
            return row;
        }

        static void Mark(DailyRow row, Doc d)
        {
            // Only group rows carry the operation; detail rows get a null Op but keep the document
            // identifiers, so they still link to their document.
            row.Op = row.Type == DailyRowType.Group ? (DailyOp?)d.Op : null;
            row.AccountID = d.AccountID;
            row.DocumentNumber = d.Number;
            row.DocumentType = d.Type;
            row.Automatic = d.Automatic;
            row.DraftID = d.DraftID;
        }

        void BuildChecks(BellaVanRepositorydbmlDataContext db, DailyBookResult r, string[] words, int[] references)
        {
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("تاریخ", 80, true));
            r.Columns.Add(Text("شماره سند", 72, true));
            r.Columns.Add(Text("عملیات", 180, false));
            r.Columns.Add(Text("نوع چک", 80, true));
            r.Columns.Add(Text("شماره چک", 90, true));
            r.Columns.Add(Text("بانک", 110, false));
            r.Columns.Add(Text("سررسید", 80, true));
            r.Columns.Add(Text("صاحب چک", 160, false));
            r.Columns.Add(Amount("مبلغ", 115));
            // Keeps the index of the amount column, which was just added last, for the sums and
            // the maximum below.
            int amount = r.Columns.Count - 1;

            // The end bound is the day after To and is exclusive, so every entry dated on To's day
            // is included.
            DateTime start = r.From, end = r.To.AddDays(1);
            const byte exist = 1;
            IQueryable<TblCheck> query = db.TblChecks.Where(c => c.TblAccountDetail.TblAccount.Recycle == exist
                                                              && c.TblAccountDetail.TblAccount.AccountDate >= start
                                                              && c.TblAccountDetail.TblAccount.AccountDate < end);
            // A null references array means every check event is listed. Otherwise only events
            // whose RefrenceID is in the array are listed.
            if (references != null) query = query.Where(c => references.Contains(c.RefrenceID));

            const byte ours = 1;
            var rows = query.Select(c => new
            {
                c.CheckID,
                c.ParentID,
                c.RefrenceID,
                c.CheckType,
                c.CheckNumber,
                c.Amount,
                c.CheckDate,
                BankName = c.TblBank != null ? c.TblBank.BankName : "",
                AccountID = c.TblAccountDetail.TblAccount.AccountID,
                DocumentNumber = c.TblAccountDetail.TblAccount.DocumentNumber,
                Date = c.TblAccountDetail.TblAccount.AccountDate,
                DocumentType = c.TblAccountDetail.TblAccount.AccountType,
                Automatic = c.TblAccountDetail.TblAccount.Automatic,
                DraftID = c.TblAccountDetail.TblAccount.DraftID,
                PartyID = c.TblAccountDetail.TblAccount.CustomerID
            }).ToList();

            var ownerOf = new Dictionary<long, long>();
            // A root check (ParentID 0) is owned by the party of its own document. Child checks
            // inherit their root's owner.
            foreach (var root in rows.Where(x => x.ParentID == 0))
                ownerOf[root.CheckID] = root.PartyID;

            // Parents that are not among the loaded rows are fetched in batches of 1000 IDs, which
            // keeps each Contains query to a bounded list size.
            foreach (List<long> chunk in Chunks(rows.Where(x => x.ParentID != 0 && !ownerOf.ContainsKey(x.ParentID)).Select(x => x.ParentID).Distinct().ToList(), 1000))
            {
                foreach (var x in db.TblChecks.Where(x => chunk.Contains(x.CheckID)).Select(x => new { x.CheckID, PartyID = x.TblAccountDetail.TblAccount.CustomerID }))
                    ownerOf[x.CheckID] = x.PartyID;
            }

            var names = new Period();
            LoadNames(db, names, ownerOf.Values);

            var all = new List<DailyRow>();
            foreach (var x in rows.OrderBy(x => x.Date).ThenBy(x => x.DocumentNumber).ThenBy(x => x.CheckID))
            {
                long root = x.ParentID == 0 ? x.CheckID : x.ParentID;
                // If no owner is found, partyID stays 0 and the name lookup gets 0.
                ownerOf.TryGetValue(root, out long partyID);
                DailyRow row = NewRow(DailyRowType.Detail, "", x.Date.Date, x.DocumentNumber.ToString(CultureInfo.InvariantCulture), CheckEventTitle(x.RefrenceID),
                    x.CheckType == ours ? "خودمان" : "مشتری", x.CheckNumber.ToString(CultureInfo.InvariantCulture), (x.BankName ?? "").Trim(), x.CheckDate.Date, names.Name(partyID), (decimal)x.Amount);
                row.AccountID = x.AccountID;
                row.DocumentNumber = x.DocumentNumber;
                row.DocumentType = x.DocumentType;
                row.Automatic = x.Automatic == 1;
                row.DraftID = x.DraftID;
                // Tag 1 marks our own checks and Tag 0 marks customer checks; the tiles split on
                // this value. Tone 2 marks bounced events and Tone 1 marks collected ones, with
                // bounced checked first.
                row.Tag = x.CheckType == ours ? 1 : 0;
                row.Tone = BouncedReferences.Contains(x.RefrenceID) ? 2 : CollectedReferences.Contains(x.RefrenceID) ? 1 : 0;
                all.Add(row);
            }

            Finish(r, all, words, "جمع", 3);

            // Figures are taken from the rows Normal returns after Finish, so they follow the
            // search filter. Note that ours1 sums the Tag 0 rows, which the tiles label as
            // customer checks.
            List<DailyRow> part = Normal(r.Rows).ToList();
            decimal total = Sum(part, amount);
            decimal ours1 = Sum(part.Where(x => x.Tag == 0), amount);
            decimal mine = Sum(part.Where(x => x.Tag == 1), amount);
            int customer = part.Count(x => x.Tag == 0);
            int us = part.Count(x => x.Tag == 1);

            if (references == null)
            {
                r.Tiles.Add(Tile("جمع مبلغ گردش\u200Cها", Money(total), Count(part.Count, "گردش"), Blue));
                r.Tiles.Add(Tile("چک\u200Cهای مشتری", Money(ours1), Count(customer, "گردش"), Green));
                r.Tiles.Add(Tile("چک\u200Cهای خودمان", Money(mine), Count(us, "گردش"), Orange));
                // Distinct values in text column 5 of the counted rows give the check count.
                r.Tiles.Add(Tile("تعداد چک", part.Select(x => x.Text[5]).Distinct().Count().ToString("#,0", clsPublic.farsi_Languege_Culture), "شماره چک متفاوت", Slate));
            }
            else
            {
                // This compares references, not contents, so only the BouncedReferences array
                // itself selects the bounced-check titles; any other array gets the collected
                // titles.
                bool returned = references == BouncedReferences;
                r.Tiles.Add(Tile(returned ? "جمع چک\u200Cهای برگشتی" : "جمع چک\u200Cهای وصول\u200Cشده", Money(total), Count(part.Count, "چک"), returned ? Red : Green));
                r.Tiles.Add(Tile("چک مشتری", Money(ours1), Count(customer, "چک"), Blue));
                r.Tiles.Add(Tile("چک خودمان", Money(mine), Count(us, "چک"), Orange));
                // The guard is needed because Max throws on an empty sequence; with no rows the
                // largest amount shows as 0.
                r.Tiles.Add(Tile("بزرگ\u200Cترین", Money(part.Count == 0 ? 0 : part.Max(x => x.Number[amount] ?? 0)), "بیشترین مبلغ یک چک", Slate));
            }

            r.Message = r.Count == 0 ? "در این بازه گردشی برای چک\u200Cها ثبت نشده است." : "تاریخ ردیف تاریخ ثبت عملیات است، نه سررسید.";
        }

    }
}
