/*
 * Builds three kinds of daily-book report into a DailyBookResult: receipts or payments split by
 * how they were settled, cash-box movements with a running balance, and discount postings. Each
 * builder first adds its column definitions, then loads the date range with LoadPeriod and turns
 * documents into rows through DocRow. It passes those rows through Finish along with the search
 * words, then reads the plain rows back through Normal to fill the summary tiles and the message.
 * Column indexes such as first, columns - 1 and amount are read from r.Columns.Count, so columns
 * must be added before any row values are built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace BellaVan.Classes
{
    partial class clsDailyBooks
    {
        /// <summary>
        /// When receipt is true, only DailyOp.Receipt documents are listed and the party column
        /// gets the payer heading. Otherwise Payment and Expense documents are listed, and an extra
        /// type column tells the two apart.
        /// </summary>
        private void BuildMoney(BellaVanRepositorydbmlDataContext db,
            DailyBookResult r, string[] words, bool receipt)
        {
            var p = LoadPeriod(db, r.From, r.To);
            var ops = receipt
                ? new[] { DailyOp.Receipt }
                : new[] { DailyOp.Payment, DailyOp.Expense };
            var docs = new List<MoneySplit>();
            foreach (var d in p.Docs.Where(x => ops.Contains(x.Op)))
            {
                var s = new MoneySplit { Doc = d };
                // Only credit lines are split. PayType 0 goes to Cash, 1 to Bank, 2, 3 and 6 to
                // Check, and 7 to Discount. Any other code lands in Other.
                foreach (var l in d.Lines.Where(x => x.Credit > 0))
                    switch (l.PayType)
                    {
                        case 0: s.Cash += l.Credit; break;
                        case 1: s.Bank += l.Credit; break;
                        case 2:
                        case 3:
                        case 6: s.Check += l.Credit; break;
                        case 7: s.Discount += l.Credit; break;
                        default: s.Other += l.Credit; break;
                    }
                // If no credit line added anything, for example a document with only debit lines,
                // the whole AmountOf(d) is put in Other so the row still shows an amount.
                if (s.Total == 0)
                    s.Other = AmountOf(d);
                docs.Add(s);
            }

            // The Other column exists only when some document has a nonzero Other. The row builder
            // checks hasOther the same way, so each row has exactly one value per column.
            bool hasOther = docs.Any(x => x.Other != 0);
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("تاریخ", 80, true));
            r.Columns.Add(Text("شماره سند", 72, true));
            // This type column is added only for payments, which the row builder mirrors with its
            // own !receipt check.
            if (!receipt) r.Columns.Add(Text("نوع", 80, true));
            r.Columns.Add(Text(receipt ? "پرداخت‌کننده" : "دریافت‌کننده", 160, false));
            r.Columns.Add(Text("شرح", 200, false));
            // first is the index of the cash column. It is 5 for receipts and 6 for payments,
            // because payments have the extra type column. Bank, check and discount follow at
            // first + 1 to first + 3.
            int first = r.Columns.Count;
            r.Columns.Add(Amount("نقد", 100));
            r.Columns.Add(Amount("بانک", 100));
            r.Columns.Add(Amount("چک", 100));
            r.Columns.Add(Amount("تخفیف", 90));
            if (hasOther) r.Columns.Add(Amount("سایر", 90));
            r.Columns.Add(Amount("جمع تسویه‌شده", 115));

            var rows = new List<DailyRow>();
            foreach (var s in docs)
            {
                var d = s.Doc;
                var values = new List<object>
                {
                    "", d.Date, d.Number.ToString(CultureInfo.InvariantCulture)
                };
                if (!receipt)
                    values.Add(d.Op == DailyOp.Expense ? "هزینه" : "پرداخت");
                values.Add(p.Name(d.PartyID));
                string description = DescriptionOf(d);
                // The bill number is appended only when BillNumber is positive and DraftID has a
                // value above zero. It is joined with " - " only if a description already exists.
                if (d.BillNumber > 0 && d.DraftID.HasValue && d.DraftID.Value > 0)
                    description = (description.Length > 0 ? description + " - " : "")
                        + "فاکتور " + d.BillNumber;
                values.Add(description);
                values.Add(s.Cash);
                values.Add(s.Bank);
                values.Add(s.Check);
                values.Add(s.Discount);
                if (hasOther) values.Add(s.Other);
                values.Add(s.Total);
                rows.Add(DocRow(d, values.ToArray()));
            }
            // first - 1 is the last text column before the amounts: the description column.
            rows = Finish(r, rows, words, "جمع", first - 1);
            var values2 = Normal(rows).ToList();
            int cash = first, bank = first + 1, check = first + 2, discount = first + 3;
            decimal cashTotal = Sum(values2, cash);
            decimal bankTotal = Sum(values2, bank);
            decimal checkTotal = Sum(values2, check);
            decimal discountTotal = Sum(values2, discount);
            // The net tile subtracts the discount column's sum from the last column's sum. For
            // example, if the last column sums to 1,000 and the discount column to 50, the tile
            // shows 950.
            decimal netTotal = Sum(values2, r.Columns.Count - 1) - discountTotal;
            string title = receipt ? "دریافتی" : "پرداختی";
            r.Tiles.Add(Tile("جمع " + title, Money(netTotal),
                Count(values2.Count, "سند") + "، بدون تخفیف",
                receipt ? Green : Orange));
            // Each method tile counts the rows whose value in that column is nonzero. A null cell
            // counts as zero through GetValueOrDefault.
            r.Tiles.Add(Tile("نقد", Money(cashTotal),
                Count(values2.Count(x => x.Number[cash].GetValueOrDefault() != 0), "سند"), Blue));
            r.Tiles.Add(Tile("بانک و کارت‌خوان", Money(bankTotal),
                Count(values2.Count(x => x.Number[bank].GetValueOrDefault() != 0), "سند"), Teal));
            r.Tiles.Add(Tile("چک", Money(checkTotal),
                Count(values2.Count(x => x.Number[check].GetValueOrDefault() != 0), "سند"), Slate));
            r.Message = r.Count == 0
                ? "در این بازه سندی ثبت نشده است."
                : discountTotal != 0
                  ? "«جمع تسویه‌شده» با تخفیف است؛ جمع‌های بالا بدون تخفیف."
                  : "برای دیدن سند روی سطر آن دابل‌کلیک کنید.";
        }

        /// <summary>
        /// Mode 0 shows receipts, payments and a running balance. Mode 1 shows only receipts. Any
        /// other mode shows only payments, each in a single amount column.
        /// </summary>
        private void BuildCash(BellaVanRepositorydbmlDataContext db,
            DailyBookResult r, string[] words, int mode)
        {
            int exist = 1;
            // Cash boxes are identified by their CustomerID, the account ID that document lines
            // carry in DebitID and CreditID. Only rows with Recycle equal to 1, a positive CashID
            // and a nonzero CustomerID are used.
            var cashes = db.TblCashes
                .Where(c => c.Recycle == exist && c.CashID > 0 && c.CustomerID != 0)
                .Select(c => new { c.CustomerID, c.CashName }).ToList();
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("تاریخ", 80, true));
            r.Columns.Add(Text("شماره سند", 72, true));
            r.Columns.Add(Text("نوع عملیات", 150, false));
            r.Columns.Add(Text("طرف حساب", 160, false));
            r.Columns.Add(Text("شرح", 210, false));
            // The cash-box column is added only when there is more than one box. The row builder
            // checks the same flag.
            bool many = cashes.Count > 1;
            if (many)
                r.Columns.Add(Text("صندوق", 100, false));
            if (mode == 0)
            {
                r.Columns.Add(Amount("دریافت", 105));
                r.Columns.Add(Amount("پرداخت", 105));
                r.Columns.Add(Balance("مانده", 115));
            }
            else
                r.Columns.Add(Amount(mode == 1 ? "مبلغ دریافتی" : "مبلغ پرداختی", 120));
            // The method returns after the columns are added, so an empty grid still shows its
            // headings.
            if (cashes.Count == 0)
            {
                r.Message = "هنوز صندوقی تعریف نشده است.";
                return;
            }
            var cashIds = new HashSet<long>(cashes.Select(c => c.CustomerID));
            var cashNames = new Dictionary<long, string>();
            // A blank name falls back to a generic label. If two boxes share a CustomerID, the
            // later name wins.
            foreach (var c in cashes)
                cashNames[c.CustomerID] = string.IsNullOrWhiteSpace(c.CashName)
                    ? "صندوق" : c.CashName.Trim();
            var p = LoadPeriod(db, r.From, r.To);
            var docs = new List<CashItem>();
            foreach (var d in p.Docs)
                foreach (var l in d.Lines)
                {
                    // One line can yield two items. If both its debit and credit accounts are cash
                    // boxes, it is recorded once as a receipt and once as a payment.
                    if (l.Debit > 0 && cashIds.Contains(l.DebitID))
                        docs.Add(new CashItem
                        {
                            Doc = d, Line = l, Receipt = true,
                            CashID = l.DebitID, CounterID = l.CreditID
                        });
                    if (l.Credit > 0 && cashIds.Contains(l.CreditID))
                        docs.Add(new CashItem
                        {
                            Doc = d, Line = l, Receipt = false,
                            CashID = l.CreditID, CounterID = l.DebitID
                        });
                }
            // The opening balance is computed only in mode 0. It is all debits to the cash
            // accounts minus all credits from them, taken over non-recycled account records dated
            // before r.From.
            decimal opening = 0;
            if (mode == 0)
            {
                var ids = cashIds.ToArray();
                var debit = db.TblAccountDetails.Where(d => d.TblAccount.Recycle == exist &&
                        d.TblAccount.AccountDate < r.From && d.Debit > 0 && ids.Contains(d.DebitID))
                    .Sum(d => (decimal?)d.Debit) ?? 0;
                var credit = db.TblAccountDetails.Where(d => d.TblAccount.Recycle == exist &&
                        d.TblAccount.AccountDate < r.From && d.Creditor > 0 && ids.Contains(d.CreditorID))
                    .Sum(d => (decimal?)d.Creditor) ?? 0;
                opening = debit - credit;
            }
            var values = new List<DailyRow>();
            int columns = r.Columns.Count;
            if (mode == 0)
            {
                // The opening row puts its label in column 3, the same column handed to Finish,
                // and the opening amount in the last, balance, column. Every other cell is left
                // null.
                var openingValues = new object[columns];
                openingValues[3] = "مانده از قبل";
                openingValues[columns - 1] = opening;
                values.Add(NewRow(DailyRowType.Opening, openingValues));
            }
            decimal balance = opening, receipts = 0, payments = 0;
            // The running balance is accumulated here, before Finish applies the search words.
            // Each balance cell therefore reflects every cash line up to that point, not just the
            // matching rows.
            foreach (var item in docs.Where(x => mode == 0 || x.Receipt == (mode == 1)))
            {
                var d = item.Doc;
                if (item.Receipt) receipts += item.Amount; else payments += item.Amount;
                balance += item.Receipt ? item.Amount : -item.Amount;
                string description = string.IsNullOrWhiteSpace(item.Line.RowDescription)
                    ? DescriptionOf(d) : item.Line.RowDescription.Trim();
                var values2 = new List<object>
                {
                    "", d.Date, d.Number.ToString(CultureInfo.InvariantCulture),
                    OpText(d), p.Name(item.CounterID), description
                };
                if (many)
                    values2.Add(cashNames[item.CashID]);
                if (mode == 0)
                {
                    values2.Add(item.Receipt ? item.Amount : 0);
                    values2.Add(item.Receipt ? 0 : item.Amount);
                    values2.Add(balance);
                }
                else values2.Add(item.Amount);
                values.Add(DocRow(d, values2.ToArray()));
            }
            values = Finish(r, values, words, "جمع", 3);
            var normal = Normal(values).ToList();
            // In mode 0 the last total row's final cell is overwritten with the closing balance,
            // so that column never shows a sum of balances.
            if (mode == 0)
            {
                var total = r.Rows.LastOrDefault(x => x.Type == DailyRowType.Total);
                if (total != null)
                {
                    total.Text[columns - 1] = Money(balance);
                    total.Number[columns - 1] = balance;
                }
                r.Tiles.Add(Tile("مانده از قبل", Money(opening),
                    "موجودی اول بازه", Slate));
                // These counts come from docs, not from the filtered rows, so they ignore the
                // search words. The message below says so when words are present.
                r.Tiles.Add(Tile("جمع دریافت", Money(receipts),
                    Count(docs.Count(x => x.Receipt), "دریافت"), Green));
                r.Tiles.Add(Tile("جمع پرداخت", Money(payments),
                    Count(docs.Count(x => !x.Receipt), "پرداخت"), Orange));
                r.Tiles.Add(Tile("مانده پایان", Money(balance),
                    "موجودی آخر بازه", Blue));
                r.Message = r.Count == 0
                    ? "در این بازه گردشی در صندوق نیست."
                    : words.Length > 0
                      ? "مانده و جمع‌ها برای همه ردیف‌های صندوق است، نه فقط نتیجه جستجو."
                      : "برای دیدن سند روی سطر آن دابل‌کلیک کنید.";
                return;
            }
            // In modes 1 and 2 the only amount column is the last one.
            int amount2 = columns - 1;
            string title = mode == 1 ? "دریافتی" : "پرداختی";
            var sum = Sum(normal, amount2);
            r.Tiles.Add(Tile("جمع " + title + " صندوق", Money(sum),
                Count(normal.Count, "ردیف"), mode == 1 ? Green : Orange));
            r.Tiles.Add(Tile("تعداد", normal.Count.ToString("#,0", clsPublic.farsi_Languege_Culture),
                "ردیف " + title, Slate));
            r.Tiles.Add(Tile("بزرگ‌ترین",
                Money(normal.Count == 0 ? 0 : normal.Max(x => x.Number[amount2].GetValueOrDefault())),
                "بیشترین مبلغ یک ردیف", Blue));
            // Math.Round uses its default midpoint rule. For example, 1,000 over 3 rows gives
            // 333.33, which shows as 333.
            r.Tiles.Add(Tile("میانگین",
                Money(normal.Count == 0 ? 0 : Math.Round(sum / normal.Count)),
                "میانگین هر ردیف", Teal));
            r.Message = r.Count == 0
                ? "در این بازه چیزی ثبت نشده است."
                : "برای دیدن سند روی سطر آن دابل‌کلیک کنید.";
        }

        /// <summary>
        /// Sales and receipt discounts keep NetOf's sign in the report. All other discount accounts
        /// have theirs negated.
        /// </summary>
        private static bool NormalDebit(long account)
        {
            return account == SalesDiscount || account == ReceiptDiscount;
        }

        /// <summary>
        /// Any account other than the first three, PaymentDiscount included, gets the last title.
        /// </summary>
        private static string DiscountTitle(long account)
        {
            if (account == SalesDiscount) return "تخفیف فاکتور فروش";
            if (account == PurchaseDiscount) return "تخفیف فاکتور خرید";
            if (account == ReceiptDiscount) return "تخفیف هنگام دریافت";
            return "تخفیف هنگام پرداخت";
        }

        /// <summary>
        /// Every document is checked against every requested discount account. Each pair with a
        /// nonzero signed net becomes its own row.
        /// </summary>
        private void BuildDiscounts(BellaVanRepositorydbmlDataContext db,
            DailyBookResult r, string[] words, long[] accounts)
        {
            r.Columns.Add(Text("ردیف", 42, true));
            r.Columns.Add(Text("تاریخ", 80, true));
            r.Columns.Add(Text("شماره سند", 72, true));
            r.Columns.Add(Text("نوع عملیات", 160, false));
            r.Columns.Add(Text("نوع تخفیف", 140, false));
            r.Columns.Add(Text("طرف حساب", 160, false));
            r.Columns.Add(Text("شرح", 200, false));
            r.Columns.Add(Amount("مبلغ تخفیف", 120));
            int amount = r.Columns.Count - 1;
            var p = LoadPeriod(db, r.From, r.To);
            var rows = new List<DailyRow>();
            foreach (var d in p.Docs)
                foreach (long account in accounts)
                {
                    decimal net = NetOf(d, account);
                    // For example, a NetOf result of -200 on a purchase-discount account is shown
                    // as 200. The same result on the sales-discount account stays -200.
                    decimal sign = NormalDebit(account) ? net : -net;
                    if (sign == 0) continue;
                    var row = DocRow(d, new object[] { "", d.Date,
                        d.Number.ToString(CultureInfo.InvariantCulture), OpText(d),
                        DiscountTitle(account), p.Name(d.PartyID), DescriptionOf(d), sign });
                    // Tag keeps the account so the per-type tiles can sum rows for one account.
                    row.Tag = account;
                    rows.Add(row);
                }
            rows = Finish(r, rows, words, "جمع", 4);
            var values = Normal(rows).ToList();
            // With a single account, the tiles show its total, count, largest and average. With
            // several accounts, they show one sum per discount type instead.
            if (accounts.Length == 1)
            {
                decimal sum = Sum(values, amount);
                r.Tiles.Add(Tile("جمع " + DiscountTitle(accounts[0]).Replace("تخفیف ", "تخفیفات "),
                    Money(sum), Count(values.Count, "ردیف"), Teal));
                r.Tiles.Add(Tile("تعداد", values.Count.ToString("#,0", clsPublic.farsi_Languege_Culture),
                    "ثبت تخفیف", Slate));
                r.Tiles.Add(Tile("بزرگ‌ترین",
                    Money(values.Count == 0 ? 0 : values.Max(x => x.Number[amount].GetValueOrDefault())),
                    "بیشترین تخفیف", Blue));
                r.Tiles.Add(Tile("میانگین",
                    Money(values.Count == 0 ? 0 : Math.Round(sum / values.Count)),
                    "میانگین هر تخفیف", Orange));
            }
            else
            {
                // An account that was not requested has no rows, so its tile shows 0.
                r.Tiles.Add(Tile("فاکتور فروش", Money(Sum(values.Where(x =>
                    x.Tag == SalesDiscount), amount)), "تخفیف به مشتری در فاکتور", Blue));
                r.Tiles.Add(Tile("فاکتور خرید", Money(Sum(values.Where(x =>
                    x.Tag == PurchaseDiscount), amount)), "تخفیف از فروشنده در فاکتور", Orange));
                r.Tiles.Add(Tile("هنگام دریافت وجه", Money(Sum(values.Where(x =>
                    x.Tag == ReceiptDiscount), amount)), "تخفیفات دریافتی", Green));
                r.Tiles.Add(Tile("هنگام پرداخت وجه", Money(Sum(values.Where(x =>
                    x.Tag == PaymentDiscount), amount)), "تخفیفات پرداختی", Teal));
            }
            // Amounts can be negative because the sign follows the account's net movement in the
            // document.
            r.Message = r.Count == 0
                ? "در این بازه تخفیفی ثبت نشده است."
                : "مبلغ منفی یعنی تخفیف با برگشت یا اصلاح سند برگردانده شده است.";
        }
    }
}
