/*
 * Row types that turn installment, payment and plan records into values ready to show in
 * installment reports. InstallmentReportRow and InstallmentPayReportRow work out each column when
 * it is read, from the records they wrap, so their fields must be set before any property is read.
 * InstallmentCustomerRow and InstallmentMonthRow only hold values that other code fills in. Text
 * columns fall back to empty strings for null names, and dates are shown through clsPublic's
 * Persian date conversion.
 */
using System;
using System.Globalization;
using System.Linq;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>داده ردیف‌های گزارش اقساط.</summary>
    public sealed class InstallmentReportRow
    {
        /// <summary>
        /// The properties below read Row and Plan with no null checks.
        /// </summary>
        public InstallmentInfo Row;
        public InstallmentPlanInfo Plan;
        /// <summary>
        /// Reference date for the lateness, status and penalty columns.
        /// </summary>
        public DateTime Today;

        public long PlanNumber { get { return Plan.PlanNumber; } }
        public long InvoiceNumber { get { return Plan.InvoiceNumber; } }
        public string Customer { get { return (Plan.CustomerName ?? "").Trim(); } }
        public string Mobile { get { return (Plan.CustomerMob ?? "").Trim(); } }
        /// <summary>
        /// Position text built from RowNo and the count of Plan.Rows, for example row 3 of a 12-row
        /// plan.
        /// </summary>
        public string NoText { get { return Row.RowNo + " از " + Plan.Rows.Count; } }
        public string Due { get { return clsPublic.ConvertEnglishDateToPersianDate(Row.DueDate); } }
        public string WeekDay { get { return clsInstallment.WeekDay(Row.DueDate); } }
        public decimal Amount { get { return Row.Amount; } }
        /// <summary>
        /// Clamped so an overpaid row never shows more paid than its amount.
        /// </summary>
        public decimal Paid { get { return Math.Min(Row.Paid, Row.Amount); } }
        public decimal Remaining { get { return Row.Remaining; } }
        /// <summary>
        /// A row that is not yet due would give negative lateness, which reads as zero here.
        /// </summary>
        public int DaysLate { get { return Math.Max(0, Row.DaysLate(Today)); } }
        public string DaysText { get { return InstallmentUi.DaysText(Row, Today); } }
        public string Status { get { return Row.StatusText(Today); } }
        public decimal Penalty { get { return Row.PenaltyOn(Today); } }
        public string LastPay { get { return Row.LastPay.HasValue ? clsPublic.ConvertEnglishDateToPersianDate(Row.LastPay.Value) : ""; } }
        public string Note { get { return Row.Note ?? ""; } }
        public string Guarantee { get { return (Plan.Guarantee ?? ""); } }
        /// <summary>
        /// Buckets lateness for Aging: 0 when the row is paid or not late, then 1 to 4 for 1–30,
        /// 31–60, 61–90 and over 90 days. For example, an unpaid row 45 days late gives 2.
        /// </summary>
        public int AgingIndex
        {
            get
            {
                int d = DaysLate;
                if (Row.IsPaid || d <= 0) return 0;
                if (d <= 30) return 1;
                if (d <= 60) return 2;
                if (d <= 90) return 3;
                return 4;
            }
        }
        /// <summary>
        /// AgingNames needs at least five entries, because the index runs from 0 to 4.
        /// </summary>
        public string Aging { get { return InstallmentReports.AgingNames[AgingIndex]; } }
    }

    public sealed class InstallmentPayReportRow
    {
        public InstallmentPayInfo Pay;
        /// <summary>
        /// Plan may be null, in which case the plan columns show an empty name and zero numbers.
        /// </summary>
        public InstallmentPlanInfo Plan;
        public int RowNo;
        public string Date { get { return clsPublic.ConvertEnglishDateToPersianDate(Pay.PayDate); } }
        public string Customer { get { return Plan != null ? (Plan.CustomerName ?? "").Trim() : ""; } }
        public long PlanNumber { get { return Plan != null ? Plan.PlanNumber : 0; } }
        public long InvoiceNumber { get { return Plan != null ? Plan.InvoiceNumber : 0; } }
        /// <summary>
        /// A RowNo of zero or less leaves the installment column blank.
        /// </summary>
        public string Installment { get { return RowNo <= 0 ? "" : RowNo.ToString(CultureInfo.InvariantCulture); } }
        public string Kind { get { return Pay.Kind == (int)InstallmentPayKind.Penalty ? "جریمه تأخیر" : "دریافت قسط"; } }
        public decimal Amount { get { return Pay.Amount; } }
        public decimal Interest { get { return Pay.InterestPart; } }
        public long DocNumber { get { return Pay.DocNumber; } }
        /// <summary>
        /// Blank for a live payment; otherwise a note that the deleted document is not counted.
        /// </summary>
        public string State { get { return Pay.Live ? "" : "سند حذف شده (حساب نمی\u200Cشود)"; } }
    }

    public sealed class InstallmentCustomerRow
    {
        /// <summary>
        /// This is a field rather than a property, so property-based data binding does not show it
        /// as a column.
        /// </summary>
        public long CustomerID;
        public string Customer { get; set; }
        public string Mobile { get; set; }
        public int Plans { get; set; }
        public decimal Total { get; set; }
        public decimal Paid { get; set; }
        public decimal Remaining { get; set; }
        public decimal Overdue { get; set; }
        public int OverdueCount { get; set; }
        public int MaxLate { get; set; }
        public string NextDue { get; set; }
        public decimal NextAmount { get; set; }
    }

    public sealed class InstallmentMonthRow
    {
        /// <summary>
        /// This is a field rather than a property, so property-based data binding skips it and it
        /// stays out of the visible columns.
        /// </summary>
        public DateTime Start;
        public string Month { get; set; }
        public int Count { get; set; }
        public decimal Due { get; set; }
        public decimal PaidOfDue { get; set; }
        public decimal Open { get; set; }
        public decimal Collected { get; set; }
        public string Rate { get; set; }
    }
}
