using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// The instalment reports of the instalments window: due and overdue instalments, every
    /// instalment, the receipts, the balance per customer and the months. Each opens in a report
    /// list; a double click opens the row's plan. ShowAtStartup shows the due and overdue ones when
    /// the program starts, if the setting asks for it.
    /// </summary>
    public static class InstallmentReports
    {
        /// <summary>The names of the aging bands of InstallmentReportRow.AgingIndex.</summary>
        public static readonly string[] AgingNames = { "جاری", "تا ۳۰ روز", "۳۱ تا ۶۰ روز", "۶۱ تا ۹۰ روز", "بیش از ۹۰ روز" };

        private static readonly PersianCalendar Pc = new PersianCalendar();

        public static List<InstallmentReportRow> Rows(List<InstallmentPlanInfo> plans, DateTime today)
        {
            return plans.SelectMany(p => p.Rows.Select(r => new InstallmentReportRow { Row = r, Plan = p, Today = today }))
                .OrderBy(r => r.Row.DueDate).ThenBy(r => r.PlanNumber).ThenBy(r => r.Row.RowNo).ToList();
        }

        public static List<InstallmentCustomerRow> CustomerRows(List<InstallmentPlanInfo> plans, DateTime today)
        {
            return plans.GroupBy(p => p.CustomerID).Select(g =>
            {
                var rows = g.SelectMany(p => p.Rows).ToList();
                var next = rows.Where(r => !r.IsPaid).OrderBy(r => r.DueDate).FirstOrDefault();
                var late = rows.Where(r => r.IsOverdue(today)).ToList();
                return new InstallmentCustomerRow
                {
                    CustomerID = g.Key,
                    Customer = (g.First().CustomerName ?? "").Trim(),
                    Mobile = (g.First().CustomerMob ?? "").Trim(),
                    Plans = g.Count(),
                    Total = rows.Sum(r => r.Amount),
                    Paid = rows.Sum(r => Math.Min(r.Paid, r.Amount)),
                    Remaining = rows.Sum(r => r.Remaining),
                    Overdue = late.Sum(r => r.Remaining),
                    OverdueCount = late.Count,
                    MaxLate = late.Count == 0 ? 0 : late.Max(r => r.DaysLate(today)),
                    NextDue = next == null ? "" : clsInstallment.Date(next.DueDate),
                    NextAmount = next == null ? 0 : next.Remaining
                };
            }).OrderByDescending(c => c.Remaining).ToList();
        }

        /// <summary>The Persian month's name and year: "اردیبهشت ۱۴۰۳".</summary>
        public static string MonthName(DateTime monthStart)
        {
            return IranCalendar.MonthYear(CalendarKind.Persian, Pc.GetYear(monthStart), Pc.GetMonth(monthStart));
        }

        /// <summary>Per Persian month from the month of from to the month of to: what fell due, what of it is paid, and what was collected.</summary>
        public static List<InstallmentMonthRow> MonthRows(List<InstallmentPlanInfo> plans, List<InstallmentPayInfo> pays, DateTime from, DateTime to)
        {
            var result = new List<InstallmentMonthRow>();
            var rows = plans.SelectMany(p => p.Rows).ToList();
            for (DateTime start = clsDateInput.MonthStart(from); start <= to; start = InstallmentCalc.AddPersianMonths(start, 1))
            {
                DateTime end = InstallmentCalc.AddPersianMonths(start, 1);
                var due = rows.Where(r => r.DueDate >= start && r.DueDate < end).ToList();
                decimal amount = due.Sum(r => r.Amount), paid = due.Sum(r => Math.Min(r.Paid, r.Amount));
                result.Add(new InstallmentMonthRow
                {
                    Start = start,
                    Month = MonthName(start),
                    Count = due.Count,
                    Due = amount,
                    PaidOfDue = paid,
                    Open = due.Sum(r => r.Remaining),
                    Collected = pays.Where(p => p.Live && p.Kind == 1 && p.PayDate >= start && p.PayDate < end).Sum(p => p.Amount),
                    Rate = amount > 0 ? clsDigits.Convert(Math.Round(paid * 100 / amount, 0).ToString("0", CultureInfo.InvariantCulture) + "٪") : ""
                });
            }
            return result;
        }

        private static frmReportList<InstallmentReportRow> RowList(string title, IEnumerable<InstallmentReportRow> rows, Action<long> openPlan)
        {
            var f = new frmReportList<InstallmentReportRow>(title, rows);
            f.AddRowNumberColumn();
            f.AddColumn("مشتری", "Customer", 170, fill: true, alignRight: true);
            f.AddColumn("موبایل", "Mobile", 110);
            f.AddColumn("پرونده", "PlanNumber", 70);
            f.AddColumn("قسط", "NoText", 70);
            f.AddColumn("سررسید", "Due", 95);
            f.AddColumn("روز", "WeekDay", 75);
            f.AddColumn("مبلغ قسط", "Amount", 110, "#,0.##");
            f.AddColumn("پرداخت‌شده", "Paid", 110, "#,0.##");
            f.AddColumn("مانده", "Remaining", 110, "#,0.##", colored: true);
            f.AddColumn("وضعیت", "Status", 120);
            f.AddColumn("تأخیر", "DaysText", 90);
            f.AddColumn("جریمه", "Penalty", 90, "#,0.##");
            f.AddColumn("سن بدهی", "Aging", 100);
            f.RowColor = r => r.Row.IsOverdue(r.Today) ? InstallmentUi.OverdueColor : r.Row.IsPaid ? InstallmentUi.PaidColor : (Color?)null;
            f.SummaryText = list => clsDigits.Convert(list.Count + " قسط   •   مانده " + clsInstallment.Money(list.Sum(r => r.Remaining)));
            if (openPlan != null) f.RowAction = r => openPlan(r.Plan.PlanID);
            return f;
        }

        private static void Show(IWin32Window owner, Form f)
        {
            Form parent = owner as Form;
            if (parent != null) f.Show(parent); else f.Show();
        }

        /// <summary>Unpaid instalments due from today to the settings' reminder days ahead.</summary>
        public static void Due(IWin32Window owner, List<InstallmentPlanInfo> plans, Action<long> openPlan)
        {
            DateTime today = clsPublic.DefaultInputDate;
            int ahead = Math.Max(0, clsInstallment.LoadSettings().DaysBefore);
            var rows = Rows(plans, today).Where(r => !r.Row.IsPaid && r.Row.DueDate.Date >= today && r.Row.DueDate.Date <= today.AddDays(ahead));
            Show(owner, RowList("اقساط سررسید", rows, openPlan));
        }

        public static void Overdue(IWin32Window owner, List<InstallmentPlanInfo> plans, Action<long> openPlan)
        {
            DateTime today = clsPublic.DefaultInputDate;
            Show(owner, RowList("اقساط معوق", Rows(plans, today).Where(r => r.Row.IsOverdue(today)), openPlan));
        }

        public static void All(IWin32Window owner, List<InstallmentPlanInfo> plans, Action<long> openPlan)
        {
            Show(owner, RowList("همه اقساط", Rows(plans, clsPublic.DefaultInputDate), openPlan));
        }

        public static void Payments(IWin32Window owner, List<InstallmentPlanInfo> plans, Action<long> openPlan)
        {
            Dictionary<long, InstallmentPlanInfo> byId = plans.ToDictionary(p => p.PlanID);
            Dictionary<long, int> rowNo = plans.SelectMany(p => p.Rows).ToDictionary(r => r.InstallmentID, r => r.RowNo);
            var rows = clsInstallment.Payments(null).Where(p => byId.ContainsKey(p.PlanID)).Select(p =>
            {
                int no;
                rowNo.TryGetValue(p.InstallmentID, out no);
                return new InstallmentPayReportRow { Pay = p, Plan = byId[p.PlanID], RowNo = no };
            }).ToList();
            var f = new frmReportList<InstallmentPayReportRow>("دریافت‌های اقساط", rows);
            f.AddRowNumberColumn();
            f.AddColumn("تاریخ", "Date", 95);
            f.AddColumn("مشتری", "Customer", 170, fill: true, alignRight: true);
            f.AddColumn("پرونده", "PlanNumber", 70);
            f.AddColumn("قسط", "Installment", 60);
            f.AddColumn("نوع", "Kind", 100);
            f.AddColumn("مبلغ", "Amount", 110, "#,0.##", colored: true);
            f.AddColumn("بهره", "Interest", 100, "#,0.##");
            f.AddColumn("سند", "DocNumber", 80);
            f.AddColumn("وضعیت", "State", 150);
            f.RowColor = r => r.Pay.Live ? (Color?)null : Color.Gray;
            f.SummaryText = list => clsDigits.Convert(list.Count + " دریافت   •   جمع " + clsInstallment.Money(list.Where(r => r.Pay.Live).Sum(r => r.Amount)));
            if (openPlan != null) f.RowAction = r => { if (r.Plan != null) openPlan(r.Plan.PlanID); };
            Show(owner, f);
        }

        public static void Customers(IWin32Window owner, List<InstallmentPlanInfo> plans, Action<long> openCustomer)
        {
            var f = new frmReportList<InstallmentCustomerRow>("مانده اقساط اشخاص", CustomerRows(plans, clsPublic.DefaultInputDate));
            f.AddRowNumberColumn();
            f.AddColumn("مشتری", "Customer", 180, fill: true, alignRight: true);
            f.AddColumn("موبایل", "Mobile", 110);
            f.AddColumn("پرونده", "Plans", 70);
            f.AddColumn("جمع اقساط", "Total", 110, "#,0.##");
            f.AddColumn("پرداخت‌شده", "Paid", 110, "#,0.##");
            f.AddColumn("مانده", "Remaining", 110, "#,0.##", colored: true);
            f.AddColumn("معوق", "Overdue", 110, "#,0.##");
            f.AddColumn("اقساط معوق", "OverdueCount", 80);
            f.AddColumn("بیشترین تأخیر", "MaxLate", 90);
            f.AddColumn("قسط بعدی", "NextDue", 95);
            f.AddColumn("مبلغ قسط بعدی", "NextAmount", 110, "#,0.##");
            f.RowColor = r => r.Overdue > 0 ? InstallmentUi.OverdueColor : (Color?)null;
            f.SummaryText = list => clsDigits.Convert(list.Count + " شخص   •   مانده " + clsInstallment.Money(list.Sum(r => r.Remaining)));
            if (openCustomer != null) f.RowAction = r => openCustomer(r.CustomerID);
            Show(owner, f);
        }

        public static void Months(IWin32Window owner, List<InstallmentPlanInfo> plans)
        {
            List<InstallmentPayInfo> pays = clsInstallment.Payments(null);
            var dates = plans.SelectMany(p => p.Rows).Select(r => r.DueDate).ToList();
            DateTime today = clsPublic.DefaultInputDate;
            DateTime from = dates.Count == 0 ? today : dates.Min(), to = dates.Count == 0 ? today : dates.Max();
            var f = new frmReportList<InstallmentMonthRow>("اقساط به تفکیک ماه", MonthRows(plans, pays, from, to));
            f.AddColumn("ماه", "Month", 140, fill: true, alignRight: true);
            f.AddColumn("تعداد قسط", "Count", 80);
            f.AddColumn("سررسید", "Due", 120, "#,0.##");
            f.AddColumn("پرداخت‌شده از سررسید", "PaidOfDue", 140, "#,0.##");
            f.AddColumn("باز", "Open", 120, "#,0.##", colored: true);
            f.AddColumn("دریافتی ماه", "Collected", 120, "#,0.##");
            f.AddColumn("درصد وصول", "Rate", 90);
            Show(owner, f);
        }

        /// <summary>At program start: the overdue and soon-due instalments, when the setting is on and there are any.</summary>
        public static void ShowAtStartup(IWin32Window owner)
        {
            List<InstallmentPlanInfo> plans;
            InstallmentSettings settings;
            try
            {
                settings = clsInstallment.LoadSettings();
                if (!settings.ShowAtStartup) return;
                plans = clsInstallment.LoadAll().Where(p => clsAccess.CanUseAccount(p.CustomerID)).ToList();
            }
            catch (Exception) { return; }
            DateTime today = clsPublic.DefaultInputDate;
            var rows = Rows(plans, today).Where(r => !r.Row.IsPaid && r.Row.DueDate.Date <= today.AddDays(Math.Max(0, settings.DaysBefore))).ToList();
            if (rows.Count == 0) return;
            Show(owner, RowList("اقساط سررسید و معوق", rows, null));
        }
    }
}
