using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Forms_Report
{
    /// <summary>
    /// "Checks that are passed and not yet settled" report.
    /// Covers both our own cheques and customer cheques. The date used is the cheque date
    /// (the day it can clear), not the entry date.
    /// </summary>
    public static class DueChecks
    {
        static readonly Color OverdueColor = Color.FromArgb(185, 28, 28);
        static readonly Color OverdueBack = Color.FromArgb(254, 242, 242);

        /// <summary>Number of days ahead within which a future check counts as "upcoming".</summary>
        public static int UpcomingDays
        {
            // If the option cannot be read, the window falls back to 7 days so the report and the
            // filter chip caption still work.
            get { try { return clsOption.DueChecksDays; } catch (Exception) { return 7; } }
        }

        /// <summary>Reads the due checks (overdue + upcoming UpcomingDays) and formats our display columns.</summary>
        public static List<DueRow> Load()
        {
            // Today is read once so the cutoff, Overdue and DaysPassed all agree on the same day,
            // even if the clock passes midnight during the query.
            DateTime today = DateTime.Today;
            // The cutoff is today plus UpcomingDays. CheckDate.Date drops the time of day, so a
            // cheque due today is never overdue. DaysPassed is positive when overdue, zero when
            // due today and negative ahead: a cheque due in 3 days gets -3.
            return CheckReports.LoadDue(today.AddDays(UpcomingDays)).
                Select(c => new DueRow { Check = c, Overdue = c.CheckDate.Date < today, DaysPassed = (int)(today - c.CheckDate.Date).TotalDays }).
                OrderByDescending(r => r.Overdue).      // Overdue first
                ThenBy(r => r.Check.CheckDate).         // Then earliest due date
                ThenBy(r => r.CheckNumber)
                .ToList();
        }

        /// <summary>
        /// The start of the program: if there are any due checks, the report window opens once. 
        /// Any exception in the query must not prevent the program from opening.
        /// </summary>
        public static void ShowAtStartup(IWin32Window owner)
        {
            List<DueRow> rows;
            // Both the option read and the query sit inside the try, so any failure just skips the
            // window.
            try
            {
                if (!clsOption.ShowDueChecksAtStartup)
                    return; // User does not want the reminder window every time the program opens.
                rows = Load();
            }
            catch (Exception) { return; }
            // An empty list opens no window at all.
            if (rows.Count != 0)
                Show(owner, rows);
        }

        /// <summary>
        /// Shows the report with row color, filter chips, a running summary at the bottom, and the details of each cheque on double click.
        /// </summary>
        public static void Show(IWin32Window owner, List<DueRow> rows = null)
        {
            // Called without rows, the report queries afresh.
            if (rows == null)
                rows = Load();

            // The form is disposed as soon as the modal dialog closes.
            using (var f = new frmReportList<DueRow>("چک\u200Cهای سررسید رسیده", rows))
            {
                f.AddRowNumberColumn("ردیف", 55);
                f.AddColumn("مبلغ", "Amount", 110, "#,0.##", false, false, true);
                f.AddColumn("صاحب چک", "OwnerName", 100, null, true, true, false);
                f.AddColumn("شماره چک", "CheckNumber", 90, null, false, false, false);
                f.AddColumn("تاریخ سررسید", "DueDate", 90, null, false, false, false);
                f.AddColumn("تاریخ دریافت", "ReceiveDate", 90, null, false, false, false);
                f.AddColumn("روز", "DaysText", 100, null, false, false, true);
                f.AddColumn("نوع", "Kind", 90, null, false, false, false);
                f.AddColumn("وضعیت", "Status", 90, null, false, false, false);
                f.AddColumn("بانک", "BankName", 100, null, false, false, false);
                f.AddColumn("گروه", "Group", 110, null, false, false, true);

                // Definition of the filter chips and their behavior.
                f.SetFilter(new[] { "همه", "گذشته", "تا " + UpcomingDays + " روز آینده" },
                    (r, i) => i == 0 || (i == 1) == r.Overdue, 0);

                // The overdue ones are colored (red). The upcoming ones remain normal.
                f.RowColor = r => r.Overdue ? OverdueColor : (Color?)null;
                // Rows that are not overdue return null, which keeps the list's default colors.
                f.RowBackColor = r => r.Overdue ? OverdueBack : (Color?)null;

                // Running summary at the bottom: Sum of overdue and upcoming, which is the main part of this report.
                f.SummaryText = list =>
                {
                    // Both queries are lazy and read the list passed in at each refresh, so the
                    // totals follow whatever rows the window hands over.
                    var over = list.Where(r => r.Overdue);
                    var up = list.Where(r => !r.Overdue);
                    return string.Format("گذشته: {0} فقره ({1})      پیش رو: {2} فقره ({3})",
                        over.Count().ToString("#,0"), ReportLists.Money(over.Sum(r => r.Amount)),
                        up.Count().ToString("#,0"), ReportLists.Money(up.Sum(r => r.Amount)));
                };

                // Double click of a row opens the details of the corresponding cheque.
                f.RowAction = r => ShowDetails(f, r);

                // The detail box uses the report form as owner, so it opens over the report rather
                // than over the caller.
                f.ShowDialog(owner);
            }
        }

        static void ShowDetails(IWin32Window owner, DueRow r)
        {
            // DaysPassed is negative for future cheques, so it is negated for display: -4 shows as
            // 4 days remaining.
            string days = r.Overdue ? "تعداد روز گذشته از سررسید: " + r.DaysPassed
                        : r.DaysPassed == 0 ? "سررسید: امروز" : "مانده تا سررسید: " + (-r.DaysPassed) + " روز";
            string info = string.Join(Environment.NewLine, new[]
            {
                "مبلغ: " + r.Amount.ToString("#,0"),
                "صاحب چک: " + r.OwnerName,
                "شماره چک: " + r.CheckNumber,
                "بانک: " + r.BankName + (string.IsNullOrEmpty(r.Check.BranchName) ? "" : " - شعبه " + r.Check.BranchName),
                "تاریخ سررسید: " + r.DueDate,
                "تاریخ دریافت: " + r.ReceiveDate,
                days,
                "نوع: " + r.Kind + " - " + r.Status,
                "محل فعلی: " + r.Check.Location
            });
            AppMessageBox.Show(owner, clsDigits.Convert(info), "مشخصات چک",
                MessageBoxButtons.OK, r.Overdue ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
        }

        /// <summary>Column and color map of the report.</summary>
        public class DueRow
        {
            /// <summary>
            /// Every display property dereferences Check, so it must be set before the row is
            /// shown.
            /// </summary>
            public CheckReports.CheckLedgerRow Check;
            public bool Overdue { get; set; }
            public int DaysPassed { get; set; }

            // Display columns: we keep the formatting here and the window only displays the text.
            public string Group { get { return Overdue ? "گذشته" : "پیش رو"; } }
            public string Kind { get { return Check.IsOwn ? "چک خودمان" : "چک مشتری"; } }
            public long Amount { get { return Check.Amount; } }
            /// <summary>
            /// Our own cheques show the person's name in parentheses instead of an owner name.
            /// </summary>
            public string OwnerName { get { return Check.IsOwn ? "خودمان (" + Check.Person + ")" : Check.OwnerName; } }
            public long CheckNumber { get { return Check.CheckNumber; } }
            public string BankName { get { return Check.BankName; } }
            public string DueDate { get { return clsPublic.ConvertEnglishDateToPersianDate(Check.CheckDate); } }
            public string ReceiveDate { get { return clsPublic.ConvertEnglishDateToPersianDate(Check.ReceiveDate); } }
            public string Status { get { return Check.Status; } }
            public string DaysText
            {
                get
                {
                    // Same day rules as the detail box, so the column and the details always
                    // agree.
                    if (Overdue) return DaysPassed + " روز گذشته";
                    return DaysPassed == 0 ? "امروز" : (-DaysPassed) + " روز مانده";
                }
            }
        }
    }
}
