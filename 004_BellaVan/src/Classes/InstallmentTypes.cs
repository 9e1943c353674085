/*
 * Defines the data shapes for installment plans: form and reminder settings with defaults, a raw
 * plan record, a plan that adds its installment rows and derived totals and status, a single
 * installment with paid, remaining and overdue logic, and a payment record. InstallmentInfo
 * derives its state from Amount and Paid. It hands lateness and penalty work to InstallmentCalc,
 * using the penalty settings of its parent Plan. InstallmentPlanInfo builds every total and status
 * by aggregating over its Rows. Status strings are returned in Persian for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Classes;

namespace BellaVan.Classes
{
    /// <summary>تنظیمات فرم قسط‌بندی</summary>
    public sealed class InstallmentSettings
    {
        public InstallmentEntryMode EntryMode;
        public InstallmentMethod Method = InstallmentMethod.WithRas;
        public decimal AnnualRate = 24m;
        public int Count = 12;
        public InstallmentUnit Unit;
        public int Interval = 1;
        public decimal PrePayPercent = 0m;            // پیش‌پرداخت: درصد سند (0 یا خالی = بدون پیش‌پرداخت)
        public decimal RoundTo;                       // 0 = بدون گرد کردن
        public bool RemainderOnFirst;                 // اختلاف رقم گرد بر کدام قسط
        public InstallmentFormulaTarget FormulaTarget; // فرمول بر
        public string Formula = "P*R*(N+1)/2400";     // فرمول توانا
        public InstallmentSurplus Surplus;
        public int GraceDays = 3;
        public InstallmentPenalty PenaltyMode;
        public decimal PenaltyValue = 0m;
        public bool DeferInterest = false;
        public long InterestAccount = 0;
        public long DeferredAccount = 0;
        public long PenaltyAccount = 0;

        // اطلاع‌رسانی
        public bool NotifyEnabled = true;
        public bool NotifySms = true, NotifyBale = true, NotifyTelegram = true, NotifyWhatsApp = true;
        public int DaysBefore = 3;
        public bool OnDueDay = true;
        public bool NotifyOverdue = true;
        public int OverdueEvery = 7, OverdueMax = 3;
        public bool ReceiptThanks = true;
        public int SendHour = 9;
        public bool NotifyAllChannels = false;
        public bool ShowAtStartup = true;

        // قالب پیامک (متغیرهای {نام} {شماره_قسط} {تعداد_اقساط} {مبلغ} {واحد} {سررسید} {روز} {روز_تاخیر}
        //                {جریمه} {مبلغ_دریافتی} {فاکتور} {تاریخ} {مانده_کل} {قسط_بعدی} {فروشگاه} {تلفن}
        //                {مبلغ_قسط} {سررسید_اول} {جمع_اقساط})
        public string TextBefore = "{نام} عزیز، سلام\nقسط {شماره_قسط} از {تعداد_اقساط} شما به مبلغ {مبلغ} {واحد} در تاریخ {سررسید} ({روز}) سررسید می\u200Cشود.\nمانده اقساط: {مانده_کل} {واحد}\n{فروشگاه} {تلفن}";
        public string TextDue = "{نام} عزیز، سلام\nامروز {سررسید} سررسید قسط {شماره_قسط} شما به مبلغ {مبلغ} {واحد} است. لطفاً نسبت به پرداخت اقدام فرمایید.\n{فروشگاه} {تلفن}";
        public string TextOverdue = "{نام} عزیز، سلام\nقسط {شماره_قسط} شما به مبلغ {مبلغ} {واحد} با سررسید {سررسید}، {روز_تاخیر} روز معوق است.{جریمه}\nلطفاً هرچه زودتر پرداخت فرمایید.\n{فروشگاه} {تلفن}";
        public string TextReceipt = "{نام} عزیز، سلام\nمبلغ {مبلغ_دریافتی} {واحد} بابت اقساط فاکتور {فاکتور} در تاریخ {تاریخ} دریافت شد. سپاسگزاریم.\nمانده اقساط: {مانده_کل} {واحد}{قسط_بعدی}\n{فروشگاه}";
        public string TextPlan = "{نام} عزیز، سلام\nفاکتور {فاکتور} به {تعداد_اقساط} قسط تبدیل شد؛ مبلغ هر قسط {مبلغ_قسط} {واحد} و سررسید قسط اول {سررسید_اول}.\nجمع اقساط: {جمع_اقساط} {واحد}\n{فروشگاه} {تلفن}";
    }

    /// <summary>یک سطر قسط (InvoiceInstallment) + فیلدهای محاسبه‌شده</summary>
    public sealed class InstallmentInfo
    {
        public long InstallmentID { get; set; }
        public long PlanID { get; set; }
        public int RowNo { get; set; }
        public DateTime DueDate { get; set; }
        public decimal Amount { get; set; }
        public decimal PrincipalPart { get; set; }
        public decimal InterestPart { get; set; }
        public string Note { get; set; }
        public decimal Paid { get; set; }          // جمع پرداخت‌های زنده (اصل+بهره)
        public DateTime? LastPay { get; set; }

        /// <summary>
        /// Clamped at zero, so an overpaid row counts as nothing left rather than negative: Amount
        /// 100 and Paid 120 give 0, not -20.
        /// </summary>
        public decimal Remaining { get { return Math.Max(0m, Amount - Paid); } }
        /// <summary>
        /// A row whose Amount is 0 counts as paid even with no payment recorded.
        /// </summary>
        public bool IsPaid { get { return Paid >= Amount; } }

        /// <summary>
        /// StatusText reads the result by sign: positive means late, zero means due today, negative
        /// means still in the future.
        /// </summary>
        public int DaysLate(DateTime asOf) { return InstallmentCalc.DaysLate(DueDate, asOf); }
        /// <summary>
        /// Only the date parts are compared, so a row due today is not yet overdue. A partly paid
        /// row stays overdue until Paid reaches Amount.
        /// </summary>
        public bool IsOverdue(DateTime asOf) { return !IsPaid && DueDate.Date < asOf.Date; }

        /// <summary>جریمهٔ محاسبه‌شده برای همین قسط تا تاریخ مبنا</summary>
        public decimal PenaltyOn(DateTime asOf)
        {
            // Without an attached Plan there are no penalty settings, so the result is 0.
            // Otherwise the penalty is computed only on the unpaid Remaining, using the plan's
            // mode, value and grace days, rounded to clsInstallment.Decimals.
            if (Plan == null || IsPaid) return 0m;
            return InstallmentCalc.Penalty(Remaining, DueDate, asOf,
                (InstallmentPenalty)Plan.PenaltyMode, Plan.PenaltyValue, Plan.GraceDays, clsInstallment.Decimals);
        }

        /// <summary>
        /// The checks run in this order: paid, then late or due today with a partial-payment
        /// suffix, and finally the future case, which is split by whether anything was paid.
        /// </summary>
        public string StatusText(DateTime asOf)
        {
            if (IsPaid) return "پرداخت\u200Cشده";
            int late = DaysLate(asOf);
            string part = (Paid > 0m) ? " (ناقص)" : "";
            if (late > 0) return "معوق" + part;
            if (late == 0) return "سررسید امروز" + part;
            return (Paid > 0m) ? "پرداخت ناقص" : "آینده";
        }

        /// <summary>ارجاع به برنامهٔ والد</summary>
        public InstallmentPlanInfo Plan;
    }

    /// <summary>ردیف خام InstallmentPlan</summary>
    public class InstallmentPlanRow
    {
        public long PlanID { get; set; }
        public long PlanNumber { get; set; }
        public long InvoiceID { get; set; }
        public long InvoiceNumber { get; set; }
        public long CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerMob { get; set; }
        public DateTime PlanDate { get; set; }
        public decimal InvoiceAmount { get; set; }
        public decimal PriorPaid { get; set; }
        public decimal PrePayment { get; set; }
        public decimal Principal { get; set; }
        public long PrePayDocNumber { get; set; }
        /// <summary>
        /// Stored as a byte. MethodText casts it to InstallmentMethod and shows no rate when it is
        /// 0.
        /// </summary>
        public byte Method { get; set; }
        public decimal AnnualRate { get; set; }
        public string Formula { get; set; }
        public byte FormulaTarget { get; set; }
        public int InstallmentCount { get; set; }
        public int IntervalValue { get; set; }
        /// <summary>
        /// IntervalText reads 1 as days and any other value as months.
        /// </summary>
        public byte IntervalUnit { get; set; }
        public DateTime FirstDue { get; set; }
        public decimal RoundTo { get; set; }
        public bool RemainderOnFirst { get; set; }
        public decimal TotalInterest { get; set; }
        public decimal TotalAmount { get; set; }
        public byte PenaltyMode { get; set; }
        public decimal PenaltyValue { get; set; }
        public int GraceDays { get; set; }
        public bool DeferInterest { get; set; }
        public long InterestDocNumber { get; set; }
        public string Guarantee { get; set; }
        public string Description { get; set; }
        public bool Notify { get; set; }
        public short UserID { get; set; }
        public DateTime CreatedAt { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>یک برنامهٔ قسط‌بندی همراه با ردیف‌های قسط و فیلدهای محاسبه‌شده</summary>
    public sealed class InstallmentPlanInfo : InstallmentPlanRow
    {
        /// <summary>
        /// Starts empty, so every aggregate below gives 0, null or false on a plan with no rows.
        /// </summary>
        public List<InstallmentInfo> Rows = new List<InstallmentInfo>();

        /// <summary>
        /// Each row's Paid is capped at its Amount, so an overpayment adds nothing extra. A row
        /// with Amount 100 and Paid 130 contributes 100. With non-negative Paid, PaidTotal plus
        /// Remaining equals the sum of Amounts.
        /// </summary>
        public decimal PaidTotal { get { return Rows.Sum(r => Math.Min(r.Paid, r.Amount)); } }
        public decimal Remaining { get { return Rows.Sum(r => r.Remaining); } }
        /// <summary>
        /// A plan with no rows is never treated as settled.
        /// </summary>
        public bool Settled { get { return Rows.Count > 0 && Rows.All(r => r.IsPaid); } }
        public int PaidCount { get { return Rows.Count(r => r.IsPaid); } }

        public decimal OverdueAmount(DateTime asOf) { return Rows.Where(r => r.IsOverdue(asOf)).Sum(r => r.Remaining); }
        public int OverdueCount(DateTime asOf) { return Rows.Count(r => r.IsOverdue(asOf)); }
        /// <summary>
        /// Picks the earliest-due unpaid row, using RowNo to break ties on the same date. Returns
        /// null once every row is paid.
        /// </summary>
        public InstallmentInfo NextOpen { get { return Rows.Where(r => !r.IsPaid).OrderBy(r => r.DueDate).ThenBy(r => r.RowNo).FirstOrDefault(); } }
        public int MaxDaysLate(DateTime asOf)
        {
            // Uses the overdue row with the earliest DueDate and returns its DaysLate, or 0 when
            // nothing is overdue.
            var m = Rows.Where(r => r.IsOverdue(asOf)).OrderBy(r => r.DueDate).FirstOrDefault();
            return m != null ? m.DaysLate(asOf) : 0;
        }
        public string StatusText(DateTime asOf)
        {
            // Settled wins first, and any overdue row outranks an installment due today. A plan
            // with no rows falls through to the current status.
            if (Settled) return "تسویه\u200Cشده";
            int n = OverdueCount(asOf);
            if (n > 0) return n + " قسط معوق";
            var next = NextOpen;
            if (next != null && next.DueDate.Date == asOf.Date) return "سررسید امروز";
            return "جاری";
        }
        public string MethodText
        {
            get
            {
                string s = InstallmentCalc.MethodName((InstallmentMethod)Method);
                // For Method 0 only the name is shown. Other methods append the annual rate
                // formatted by clsInstallment.Percent, for example name plus 24 percent annual.
                return (Method == 0) ? s : (s + "، " + clsInstallment.Percent(AnnualRate) + " سالانه");
            }
        }
        public string IntervalText
        {
            get
            {
                // For example, unit 1 with value 10 gives every 10 days. Any other unit with value
                // 1 gives monthly, and with value 3 gives every 3 months.
                return (IntervalUnit == 1) ? ("هر " + IntervalValue + " روز")
                    : ((IntervalValue == 1) ? "ماهانه" : ("هر " + IntervalValue + " ماه"));
            }
        }
    }

    /// <summary>یک سطر InstallmentPay</summary>
    public sealed class InstallmentPayInfo
    {
        public long PayID { get; set; }
        public long PlanID { get; set; }
        public long InstallmentID { get; set; }   // 0 = پرداخت آزاد
        public byte Kind { get; set; }
        public decimal Amount { get; set; }
        public decimal InterestPart { get; set; }
        public DateTime PayDate { get; set; }
        public long DocNumber { get; set; }
        public long RealizeDocNumber { get; set; }
        public short UserID { get; set; }
        public DateTime CreatedAt { get; set; }
        public bool Live { get; set; }
    }
}
