/*
 * Builds a turnover summary for a date range that keeps bank accounts and independent cash boxes
 * apart. Load fills the cash list first through LoadCashes, which queries account-detail lines for
 * each cash record directly. It then takes bank rows from clsBankReport, keeps only non-opening
 * rows that IsCash accepts, groups them by account and totals them per bank. Result computes its
 * totals on each read from Lines or Cashes, so a cash box never enters the bank totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    ///<summary>گزارش صندوق‌گردانی — صندوق‌ها مستقل از بانک لیست می‌شوند و در ردیف‌ها نمی‌آیند؛
    ///فقط دریافت و پرداخت صندوق در «دریافت‌ها/پرداخت‌ها» جمع زده می‌شود.</summary>
    public static class clsBankCashSummary
    {
        /// <summary>
        /// Net is derived, so Receipt 500 and Payment 200 give 300. Cash-box lines leave BankId at
        /// 0.
        /// </summary>
        public class Line
        {
            public int BankId;
            public long AccountId;
            public string Title = "";
            public string Detail = "";
            public decimal Receipt;
            public decimal Payment;
            public int ReceiptCount;
            public int PaymentCount;
            public decimal Balance;
            public decimal Net => Receipt - Payment;
        }

        public class Result
        {
            public DateTime From;
            public DateTime To;
            /// <summary>خطوط حسابداری بانک</summary>
            public List<Line> Lines = new List<Line>();
            /// <summary>صندوق‌های مستقل (فقط برای جمع دریافت/پرداخت)</summary>
            public List<Line> Cashes = new List<Line>();
            public decimal Receipt => Lines.Sum(l => l.Receipt);
            public decimal Payment => Lines.Sum(l => l.Payment);
            public int ReceiptCount => Lines.Sum(l => l.ReceiptCount);
            public int PaymentCount => Lines.Sum(l => l.PaymentCount);
            public decimal Net => Receipt - Payment;
            public decimal Balance => Lines.Sum(l => l.Balance);
            /// <summary>جمع دریافت صندوق</summary>
            public decimal CashInput => Cashes.Sum(l => l.Receipt);
            /// <summary>جمع پرداخت صندوق</summary>
            public decimal CashOutput => Cashes.Sum(l => l.Payment);
            public int CashInputCount => Cashes.Sum(l => l.ReceiptCount);
            public int CashOutputCount => Cashes.Sum(l => l.PaymentCount);
            public decimal CashBalance => Cashes.Sum(l => l.Balance);
        }

        private static void LoadCashes(Result result, DateTime from, DateTime to)
        {
            // The window is half-open, from midnight of from to the midnight after to, so a to
            // value that carries a time of day still covers that whole day.
            var start = from.Date;
            var end = to.Date.AddDays(1);
            // Only cash records and parent account documents whose Recycle flag equals 1 are
            // counted.
            const byte exist = 1;
            Db.Read(db =>
            {
                // CustomerID is the account id that detail lines debit or credit, so records with
                // a zero id are skipped.
                var cashes = db.TblCashes
                    .Where(c => c.Recycle == exist && c.CashID > 0 && c.CustomerID != 0)
                    .OrderBy(c => c.CashName)
                    .Select(c => new { c.CustomerID, c.CashName })
                    .ToList();
                foreach (var c in cashes)
                {
                    var id = c.CustomerID;
                    // Receipts are positive debits to the cash account and payments are positive
                    // credits. Each is loaded as a list so that Sum and Count come from the same
                    // rows, and an empty list gives 0 and 0.
                    var income = db.TblAccountDetails.Where(d => d.TblAccount.Recycle == exist &&
                        d.TblAccount.AccountDate >= start && d.TblAccount.AccountDate < end &&
                        d.DebitID == id && d.Debit > 0).Select(d => d.Debit).ToList();
                    var outcome = db.TblAccountDetails.Where(d => d.TblAccount.Recycle == exist &&
                        d.TblAccount.AccountDate >= start && d.TblAccount.AccountDate < end &&
                        d.CreditorID == id && d.Creditor > 0).Select(d => d.Creditor).ToList();
                    result.Cashes.Add(new Line
                    {
                        AccountId = id,
                        Title = string.IsNullOrWhiteSpace(c.CashName) ? "صندوق" : c.CashName.Trim(),
                        Receipt = income.Sum(),
                        Payment = outcome.Sum(),
                        ReceiptCount = income.Count,
                        PaymentCount = outcome.Count,
                        Balance = clsBankOperation.Balance(db, id)
                    });
                }
                // The 0 is not used; results go into result.Cashes.
                return 0;
            });
        }

        /// <summary>
        /// Only rows in the Cash, Other or Fee categories count toward bank receipts and payments.
        /// </summary>
        public static bool IsCash(clsBankReport.Row row)
            => row.Category == clsBankReport.Category.Cash ||
               row.Category == clsBankReport.Category.Other ||
               row.Category == clsBankReport.Category.Fee;

        public static Result Load(DateTime from, DateTime to)
        {
            var result = new Result { From = from.Date, To = to.Date };
            // Cashes are loaded before the bank check, so they still appear when there are no
            // banks.
            LoadCashes(result, from, to);
            var banks = clsBankReport.Banks();
            if (banks.Count == 0) return result;   // بانکی در سامانه نیست؛ فقط صندوق نمایش داده می‌شود
            // Distinct stops ToDictionary below from throwing when two banks share an account.
            var accountIds = banks.Select(b => b.AccountId).Distinct().ToList();
            // Opening rows are dropped, so only movements inside the range are summed.
            var rows = clsBankReport.Load(accountIds, from, to).Rows
                .Where(r => !r.IsOpening && IsCash(r))
                .ToLookup(r => r.BankAccountId);
            var balances = Db.Read(db => accountIds.ToDictionary(id => id, id =>
                clsBankOperation.Balance(db, id)));

            foreach (var bank in banks)
            {
                // A lookup returns an empty sequence for a missing key, so a bank with no
                // movements gets zero totals.
                var list = rows[bank.AccountId].ToList();
                result.Lines.Add(new Line
                {
                    BankId = bank.BankId,
                    AccountId = bank.AccountId,
                    Title = bank.Title,
                    Detail = bank.Detail,
                    Receipt = list.Sum(r => r.Deposit),
                    Payment = list.Sum(r => r.Withdraw),
                    ReceiptCount = list.Count(r => r.Deposit > 0),
                    PaymentCount = list.Count(r => r.Withdraw > 0),
                    Balance = balances[bank.AccountId]
                });
            }
            return result;
        }
    }
}
