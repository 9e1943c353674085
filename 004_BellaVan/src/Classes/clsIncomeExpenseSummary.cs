/*
 * Builds a month-by-month income and expense summary of a date range from accounting voucher
 * lines. Build first makes one empty IncomeExpenseMonth per Persian month, from the month holding
 * the start date through the end date. It then reads the range's voucher lines in one SQL query,
 * drops every voucher that touches ClosingAccount, and hands each nonzero debit or credit to Post,
 * which adds it to one of the month's five stored totals by account. Finally, a running sum of
 * each month's Net fills Cumulative, while the result's own totals are summed over its months on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>درآمد و هزینه‌ی یک ماه شمسی</summary>
    public class IncomeExpenseMonth
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public decimal Sales { get; set; }
        public decimal Services { get; set; }
        public decimal OtherIncome { get; set; }
        public decimal Purchase { get; set; }
        public decimal OtherExpense { get; set; }
        /// <summary>
        /// Income, Expense and Net are derived on each read, so only the five stored totals ever
        /// need setting.
        /// </summary>
        public decimal Income { get { return Sales + Services + OtherIncome; } }
        public decimal Expense { get { return Purchase + OtherExpense; } }
        public decimal Net { get { return Income - Expense; } }
        /// <summary>جمع سود از ابتدای بازه تا پایان این ماه</summary>
        public decimal Cumulative { get; set; }
        /// <summary>
        /// IsEmpty tests the stored totals rather than Net, so a month whose income exactly equals
        /// its nonzero expense still counts as not empty.
        /// </summary>
        public bool IsEmpty { get { return Sales == 0 && Services == 0 && OtherIncome == 0 && Purchase == 0 && OtherExpense == 0; } }
    }

    /// <summary>خلاصه وضعیت درآمد و هزینه‌ی یک بازه، ماه به ماه</summary>
    public class IncomeExpenseResult
    {
        public IncomeExpenseResult() { Months = new List<IncomeExpenseMonth>(); }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public List<IncomeExpenseMonth> Months { get; private set; }
        public decimal Sales { get { return Months.Sum(m => m.Sales); } }
        public decimal Services { get { return Months.Sum(m => m.Services); } }
        public decimal OtherIncome { get { return Months.Sum(m => m.OtherIncome); } }
        public decimal Purchase { get { return Months.Sum(m => m.Purchase); } }
        public decimal OtherExpense { get { return Months.Sum(m => m.OtherExpense); } }
        public decimal Income { get { return Months.Sum(m => m.Income); } }
        public decimal Expense { get { return Months.Sum(m => m.Expense); } }
        public decimal Net { get { return Income - Expense; } }
    }

    /// <summary>
    /// درآمد و هزینه از اسناد حسابداری: فروش (خالص برگشت و تخفیف)، خدمات و سایر درآمدهای گروه ۶؛
    /// خرید خالص و سایر هزینه‌های گروه ۷ و ۸. موجودی کالا حساب نمی‌شود.
    /// </summary>
    public static class clsIncomeExpenseSummary
    {
        private static readonly PersianCalendar Pc = new PersianCalendar();
        private static readonly string[] Names =
        {
            "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
            "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند"
        };

        private const long ClosingAccount = 90, OpeningAccount = 89;
        /// <summary>
        /// These sets are checked in Post before the account groups, so an account listed here
        /// never also counts as other income or other expense.
        /// </summary>
        private static readonly HashSet<long> SalesSide = new HashSet<long> { 77, 18, 101 };
        private static readonly HashSet<long> ServiceSide = new HashSet<long> { 78 };
        private static readonly HashSet<long> PurchaseSide = new HashSet<long> { 99, 19, 100 };

        /// <summary>نام ماه شمسی (۱ تا ۱۲)؛ عدد بیرون از این بازه خالی است</summary>
        public static string MonthName(int month)
        {
            return month >= 1 && month <= 12 ? Names[month - 1] : "";
        }

        private sealed class Row
        {
            public long AccountID { get; set; }
            public DateTime AccountDate { get; set; }
            public decimal Debit { get; set; }
            public decimal Creditor { get; set; }
            public long DebitID { get; set; }
            public long CreditorID { get; set; }
        }

        public static IncomeExpenseResult Build(DateTime from, DateTime to)
        {
            var result = new IncomeExpenseResult { From = from.Date, To = to.Date };
            // One row per Persian month of the range, empty months included.
            var months = new Dictionary<int, IncomeExpenseMonth>();
            // Starting at day 1 of the start date's Persian month keeps a range that begins
            // mid-month from losing that month. Each month is keyed as year * 100 + month, so
            // month 7 of 1402 becomes 140207.
            for (DateTime d = new DateTime(Pc.GetYear(from), Pc.GetMonth(from), 1, Pc); d <= to.Date; d = Pc.AddMonths(d, 1))
            {
                var m = new IncomeExpenseMonth { Year = Pc.GetYear(d), Month = Pc.GetMonth(d) };
                months[m.Year * 100 + m.Month] = m;
                result.Months.Add(m);
            }

            using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                db.ObjectTrackingEnabled = false;
                var groups = new clsFinancialStatements().AccountGroups(db);
                // The upper bound is the day after the end date, compared with <, so the whole
                // last day is included whatever its time of day.
                var rows = db.ExecuteQuery<Row>(
                    "SELECT d.AccountID, CAST(a.AccountDate AS datetime) AS AccountDate, d.Debit, d.Creditor, d.DebitID, d.CreditorID " +
                    "FROM dbo.TblAccountDetails d JOIN dbo.TblAccount a ON a.AccountID = d.AccountID " +
                    "WHERE a.Recycle = 1 AND a.AccountDate >= {0} AND a.AccountDate < {1}", from.Date, to.Date.AddDays(1)).ToList();
                // Closing vouchers are left out whole, so the year-end does not cancel the year.
                var skip = new HashSet<long>(rows.Where(r => r.DebitID == ClosingAccount || r.CreditorID == ClosingAccount).Select(r => r.AccountID));
                foreach (var r in rows)
                {
                    if (skip.Contains(r.AccountID)) continue;
                    IncomeExpenseMonth m;
                    // A line whose date falls in no built month is skipped rather than creating a
                    // new row.
                    if (!months.TryGetValue(Pc.GetYear(r.AccountDate) * 100 + Pc.GetMonth(r.AccountDate), out m)) continue;
                    if (r.Debit != 0) Post(m, groups, r.DebitID, r.Debit);
                    // Credits are passed as negative amounts, so Post handles a single signed
                    // value for both sides of a line.
                    if (r.Creditor != 0) Post(m, groups, r.CreditorID, -r.Creditor);
                }
            }
            // Cumulative follows the month order from the start of the range. For example, monthly
            // nets of 100 and -30 give 100 and then 70.
            decimal running = 0;
            foreach (var m in result.Months)
            {
                running += m.Net;
                m.Cumulative = running;
            }
            return result;
        }

        /// <summary>signed: debit positive, credit negative.</summary>
        private static void Post(IncomeExpenseMonth m, Dictionary<long, int> groups, long account, decimal signed)
        {
            // Amounts on the opening or closing account are ignored on either side of a line.
            if (account == OpeningAccount || account == ClosingAccount) return;
            int g;
            // Income totals subtract the signed amount, so a credit of 500 to a sales account
            // raises Sales by 500 and a debit of 200 lowers it by 200. Expense totals add it, so
            // debits raise them. An account in no set and no group, or in a group other than 6, 7
            // or 8, is not counted.
            if (SalesSide.Contains(account)) m.Sales -= signed;
            else if (ServiceSide.Contains(account)) m.Services -= signed;
            else if (PurchaseSide.Contains(account)) m.Purchase += signed;
            else if (groups.TryGetValue(account, out g))
            {
                if (g == 6) m.OtherIncome -= signed;
                else if (g == 7 || g == 8) m.OtherExpense += signed;
            }
        }
    }
}
