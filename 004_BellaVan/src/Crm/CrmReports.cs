/*
 * Builds and shows the CRM reports: open follow-ups, contact history over a date range, customers'
 * social network accounts, customer files with balance and last invoice, upcoming birthdays and
 * marriage anniversaries, and customers with no recent invoice. Every report follows the same
 * pattern: a read delegate pulls records from CrmDb and wraps them in row objects, the shared Load
 * helper runs it and reports failures, and a frmReportList is configured with columns, filters,
 * row colours, a summary line, a row action and a print action before being shown modally. Where a
 * row action saves a contact, the report either reloads the same form through its read delegate
 * or, in the contact history report, closes and rebuilds the form. Dates are shown in the Persian
 * calendar through D, and the Occasions report works directly with PersianCalendar.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Forms_Report;

namespace BellaVan.Crm
{
    /// <summary>
    /// گزارش‌های CRM.
    /// </summary>
    public static class CrmReports
    {
        /// <summary>
        /// Formats an optional date for display; a missing date becomes an empty string so grid
        /// cells and printed cells stay blank rather than failing.
        /// </summary>
        private static string D(DateTime? date)
        {
            if (!date.HasValue) return "";
            return clsPublic.ConvertEnglishDateToPersianDate(date.Value);
        }

        /// <summary>
        /// خواندن گزارش با نمایش خطا.
        /// </summary>
        private static bool Load<T>(IWin32Window owner, string what, Func<T> load, out T result)
        {
            // Runs a report's read delegate and catches every exception, so callers only check the
            // returned flag and stop the report on false.
            try
            {
                // The wait cursor is shown only while the delegate runs; the finally block always
                // restores the default cursor, on success and on failure alike.
                Cursor.Current = Cursors.WaitCursor;
                result = load();
                return true;
            }
            catch (Exception ex)
            {
                // On failure the exception is logged under the report title, the message is shown
                // to the user, and result is set to default (null for the list types used here)
                // because an out parameter must be assigned before returning.
                clsErrorLog.Write(ex, what);
                AppMessageBox.Show(owner, "گزارش خوانده نشد:\n" + ex.Message, what,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = default(T);
                return false;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// عرض فرم را تا حد عرض صفحه نمایش افزایش می‌دهد.
        /// </summary>
        private static void Wide(Form f, int width)
        {
            // Caps the requested client width at the primary screen's working width minus 20
            // pixels; for example, a request for 1200 on a 1024-pixel-wide working area gives
            // 1004, while on 1366 it stays 1200. The height is left unchanged.
            int limit = Screen.PrimaryScreen.WorkingArea.Width - 20;
            f.ClientSize = new Size(Math.Min(width, limit), f.ClientSize.Height);
        }

        /// <summary>
        /// Opens the contact editor for an existing record and returns whether it was saved, which
        /// callers use to decide whether to refresh; the form is disposed when the dialog closes.
        /// </summary>
        private static bool EditContact(IWin32Window owner, CrmContact contact)
        {
            using (var form = new frmCrmContact(contact))
            {
                form.ShowDialog(owner);
                return form.Saved;
            }
        }

        /// <summary>
        /// Opens the contact editor for a new record of the given customer; Contacts passes 0 and
        /// an empty name so that no customer is preselected.
        /// </summary>
        private static bool NewContact(IWin32Window owner, long customerId, string customerName)
        {
            using (var form = new frmCrmContact(customerId, customerName))
            {
                form.ShowDialog(owner);
                return form.Saved;
            }
        }

        /// <summary>
        /// Returns the number of follow-ups due as of the application's current date; any failure
        /// is logged and reported as 0, so a database error looks the same as having nothing due.
        /// </summary>
        public static int DueCount()
        {
            try
            {
                return CrmDb.DueFollowUpCount(clsDateInput.Today);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "شمارش پیگیری‌های CRM");
                return 0;
            }
        }

        /// <summary>
        /// Shared row colours: LateColor marks overdue items and long-inactive customers,
        /// TodayColor marks items due today, DoneColor marks finished contacts and occasions within
        /// a week, and MutedColor marks customers who have never had an invoice.
        /// </summary>
        private static readonly Color LateColor = Color.FromArgb(185, 28, 28);
        private static readonly Color TodayColor = Color.FromArgb(180, 83, 9);
        private static readonly Color DoneColor = Color.FromArgb(21, 128, 61);
        private static readonly Color MutedColor = Color.FromArgb(100, 116, 139);

        /// <summary>
        /// Wraps one open follow-up for the grid; the text columns read straight from the source
        /// contact, and only the day counts and state are computed once, in the constructor.
        /// </summary>
        public class FollowUpRow
        {
            public CrmContact Source { get; private set; }
            public string Customer { get { return Source.CustomerName; } }
            public string Type { get { return Source.ContactType; } }
            public string Subject { get { return Source.Subject; } }
            public string Result { get { return Source.Result; } }
            public string ContactDate { get { return D(Source.Date); } }
            public string NextDate { get { return D(Source.NextDate); } }
            public int LateDays { get; private set; }
            public int DaysToGo { get; private set; }
            public string State { get; private set; }
            public string User { get { return Source.UserName; } }

            public FollowUpRow(CrmContact c, DateTime today)
            {
                Source = c;
                // days is today minus the follow-up date, so it is positive when late: a follow-up
                // date three days ago gives 3, and one five days ahead gives -5. The constructor
                // reads NextDate.Value, so it relies on every open follow-up having a next date.
                int days = (int)(today.Date - c.NextDate.Value.Date).TotalDays;
                LateDays = Math.Max(0, days);
                DaysToGo = days;
                // LateDays clamps the future case to 0, while DaysToGo keeps the sign that the
                // filters, colours and summary below test against: greater than 0 is late, 0 is
                // today and less than 0 is upcoming.
                State = days > 0 ? "عقب‌افتاده" : (days == 0 ? "امروز" : "پیش رو");
            }
        }

        /// <summary>پیگیری‌های باز مشتریان.</summary>
        public static void FollowUps(IWin32Window owner)
        {
            // today is read inside the delegate, so every refresh recomputes the late and upcoming
            // days against the current date rather than the date the report was first opened.
            Func<List<FollowUpRow>> read = delegate
            {
                DateTime today = clsDateInput.Today;
                return CrmDb.GetOpenFollowUps().Select(c => new FollowUpRow(c, today)).ToList();
            };

            List<FollowUpRow> all;
            // If the first read fails, the error has already been shown by Load and no form is
            // created.
            if (!Load(owner, "پیگیری‌های باز", read, out all)) return;

            var f = new frmReportList<FollowUpRow>("پیگیری‌های باز مشتریان", all);
            f.AddRowNumberColumn("ردیف", 55);
            f.AddColumn("مشتری", "Customer", 170, null, false, true, true);
            f.AddColumn("تاریخ پیگیری", "NextDate", 95, null, false, false, true);
            f.AddColumn("وضعیت", "State", 80, null, false, false, true);
            f.AddColumn("روز تأخیر", "LateDays", 70, "#,0", false, false, true);
            f.AddColumn("نوع ارتباط قبلی", "Type", 100, null, false, false, false);
            f.AddColumn("موضوع", "Subject", 160, null, false, true, false);
            f.AddColumn("نتیجه ارتباط قبلی", "Result", 100, null, true, true, false);
            f.AddColumn("تاریخ ارتباط", "ContactDate", 90, null, false, false, false);
            f.SettingsKey = "CrmFollowUps";
            // Filter indices follow the label array: 0 shows all, 1 only late, 2 only today.
            // Indices 3 and 4 use DaysToGo >= -7 and >= -30, so they also include late and today
            // items. For example, a follow-up due in 10 days (DaysToGo -10) appears under index 4
            // but not under index 3.
            f.SetFilter(new[] { "همه پیگیری‌های باز", "عقب‌افتاده", "امروز", "تا ۷ روز آینده", "تا ۳۰ روز آینده" },
                delegate (FollowUpRow r, int n)
                {
                    switch (n)
                    {
                        case 1: return r.DaysToGo > 0;
                        case 2: return r.DaysToGo == 0;
                        case 3: return r.DaysToGo >= -7;
                        case 4: return r.DaysToGo >= -30;
                        default: return true;
                    }
                }, 0);
            // Late rows get LateColor and today's rows get TodayColor; upcoming rows return null
            // and keep the grid's default colour.
            f.RowColor = delegate (FollowUpRow r) { return r.DaysToGo > 0 ? (Color?)LateColor : (r.DaysToGo == 0 ? (Color?)TodayColor : null); };
            // The summary is computed from the list passed in by the form, so its counts follow
            // whatever filter is active; late, today and upcoming together add up to the total.
            f.SummaryText = list => string.Format("تعداد: {0}      عقب‌افتاده: {1}      امروز: {2}      پیش رو: {3}",
                list.Count.ToString("#,0"),
                list.Count(r => r.DaysToGo > 0).ToString("#,0"),
                list.Count(r => r.DaysToGo == 0).ToString("#,0"),
                list.Count(r => r.DaysToGo < 0).ToString("#,0"));

            // Re-reads with the same delegate and replaces the form's rows in place; on failure
            // Load shows the error and the old rows stay.
            Action refresh = delegate
            {
                List<FollowUpRow> fresh;
                if (Load(f, "پیگیری‌های باز", read, out fresh))
                    f.Reload(fresh);
            };

            f.RowAction = delegate (FollowUpRow r)
            {
                // Only a saved edit triggers a reload, since marking a contact done or changing
                // its next date can move it into or out of this report.
                if (EditContact(f, r.Source)) refresh();
            };

            f.AddButton("پیگیری انجام شد", delegate
            {
                FollowUpRow row = f.CurrentItem;
                if (row == null) return;
                try
                {
                    // Marks the selected contact's follow-up as done; on success the refresh
                    // removes it from the list if it is no longer returned as open.
                    CrmDb.SetDone(row.Source.Id, true);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "تغییر وضعیت پیگیری");
                    AppMessageBox.Show(f, "وضعیت پیگیری تغییر نکرد:\n" + ex.Message, "خطا",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning here skips the refresh, so after a failed update the grid still
                    // shows the unchanged row.
                    return;
                }
                refresh();
            });

            f.AddButton("ثبت ارتباط جدید", delegate
            {
                FollowUpRow row = f.CurrentItem;
                // A new contact is recorded for the same customer as the selected row, and the
                // report reloads only when the editor reports a save.
                if (row != null && NewContact(f, row.Source.CustomerId, row.Source.CustomerName))
                    refresh();
            });

            // headers, weights and each printed row must have the same length, eight here. The
            // printout omits the contact date column that the grid shows.
            string[] headers = new[] { "ردیف", "مشتری", "تاریخ پیگیری", "وضعیت", "روز تأخیر", "نوع ارتباط قبلی", "موضوع", "نتیجه ارتباط قبلی" };
            float[] weights = new float[] { 0.5f, 2f, 1.1f, 1f, 0.8f, 1.2f, 2f, 3f };
            f.PrintAction = delegate (List<FollowUpRow> visible, int n, bool preview)
            {
                // Prints only the rows the form passes in as visible, renumbered from 1 in their
                // current order.
                CrmPrint.Print("پیگیری‌های باز مشتریان", headers, weights,
                    visible.Select((r, i) => new[] { (i + 1).ToString(), r.Customer, r.NextDate, r.State, r.LateDays.ToString(), r.Type, r.Subject, r.Result }).ToList(), preview);
            };
            f.ShowDialog(owner);
        }

        /// <summary>
        /// Wraps one contact record for the history grid; State is fixed at construction from the
        /// next date, the done flag and today's date.
        /// </summary>
        public class ContactRow
        {
            public CrmContact Source { get; private set; }
            public string Date { get { return D(Source.Date); } }
            public string Customer { get { return Source.CustomerName; } }
            public string Type { get { return Source.ContactType; } }
            public string Subject { get { return Source.Subject; } }
            public string Result { get { return Source.Result; } }
            public string Next { get { return D(Source.NextDate); } }
            public string State { get; private set; }
            public string User { get { return Source.UserName; } }

            public ContactRow(CrmContact c, DateTime today)
            {
                Source = c;
                // No next date gives a dash; otherwise done wins over dates, then a next date
                // before today is late, and anything from today on is open. RowColor in Contacts
                // compares against these exact labels, so renaming one requires changing both
                // places.
                State = !c.NextDate.HasValue ? "—"
                    : c.IsDone ? "انجام شد"
                    : c.NextDate.Value.Date < today.Date ? "عقب‌افتاده"
                    : "باز";
            }
        }

        /// <summary>سوابق ارتباط با مشتریان در یک بازه تاریخ.</summary>
        public static void Contacts(IWin32Window owner)
        {
            DateTime from;
            DateTime to;
            // The range is asked for before the first read; cancelling here leaves without showing
            // any report.
            using (var range = new frmCrmRange("سوابق ارتباط با مشتریان", "بازه تاریخ ارتباط‌ها را مشخص کنید"))
            {
                if (range.ShowDialog(owner) != DialogResult.OK) return;
                from = range.From;
                to = range.To;
            }

            // Each pass builds a new form for the current range. A pass ends with the form closed
            // as Retry, which starts another pass, or with any other result, which leaves the
            // loop.
            while (true)
            {
                Func<List<ContactRow>> read = delegate
                {
                    DateTime today = clsDateInput.Today;
                    // from and to are captured by the delegate, so a new range chosen later in the
                    // loop is used by the next read.
                    return CrmDb.GetContacts(from, to).Select(c => new ContactRow(c, today)).ToList();
                };

                List<ContactRow> all;
                if (!Load(owner, "سوابق ارتباط", read, out all)) return;

                string rangeText = "از " + D(from) + " تا " + D(to);
                // Filter index 0 means all types and each later index maps to the same position in
                // this array, which the filter delegate reads back as types[n].
                string[] types = new[] { "همه انواع ارتباط" }.Concat(CrmDb.ContactTypes).ToArray();
                // Set when a contact is saved from this form, so that the next pass reloads the
                // same range instead of asking for a new one.
                bool again = false;

                var f = new frmReportList<ContactRow>("سوابق ارتباط با مشتریان - " + clsDigits.Convert(rangeText), all);
                f.AddRowNumberColumn("ردیف", 55);
                f.AddColumn("تاریخ", "Date", 90, null, false, false, false);
                f.AddColumn("مشتری", "Customer", 100, null, true, true, false);
                f.AddColumn("نوع ارتباط", "Type", 110, null, false, false, false);
                f.AddColumn("موضوع", "Subject", 190, null, false, true, false);
                f.AddColumn("شرح و نتیجه", "Result", 250, null, false, true, false);
                f.AddColumn("پیگیری بعدی", "Next", 100, null, false, false, false);
                f.AddColumn("وضعیت", "State", 90, null, false, false, true);
                f.AddColumn("ثبت‌کننده", "User", 90, null, false, false, false);
                f.SettingsKey = "CrmContacts";
                // Rows match when the first entry is selected or their type equals the chosen
                // label exactly; a type not listed in CrmDb.ContactTypes only appears under the
                // first entry.
                f.SetFilter(types, delegate (ContactRow r, int n) { return n == 0 || r.Type == types[n]; }, 0);
                f.RowColor = delegate (ContactRow r)
                {
                    // Colours rely on the State labels set by ContactRow: late rows get LateColor,
                    // done rows get DoneColor, and open or dateless rows keep the default colour.
                    return r.State == "عقب‌افتاده" ? (Color?)LateColor : (r.State == "انجام شد" ? (Color?)DoneColor : null);
                };
                f.SummaryText = list => string.Format("تعداد: {0}      {1}", list.Count.ToString("#,0"), rangeText);
                f.RowAction = delegate (ContactRow r)
                {
                    if (EditContact(f, r.Source))
                    {
                        again = true;
                        // Setting DialogResult on a modal form closes it; Retry with again set
                        // makes the loop rebuild the report over the same range, so the edited row
                        // shows its new values.
                        f.DialogResult = DialogResult.Retry;
                    }
                };
                f.AddButton("تغییر بازه", delegate
                {
                    // Retry with again left false makes the loop ask for a new date range after
                    // the form closes.
                    f.DialogResult = DialogResult.Retry;
                });
                f.AddButton("ثبت ارتباط جدید", delegate
                {
                    // New contacts are not tied to a customer here, because this report lists many
                    // customers; a save rebuilds the report over the same range.
                    if (NewContact(f, 0L, ""))
                    {
                        again = true;
                        f.DialogResult = DialogResult.Retry;
                    }
                });

                string[] headers = new[] { "ردیف", "تاریخ", "مشتری", "نوع ارتباط", "موضوع", "شرح و نتیجه", "پیگیری بعدی", "وضعیت" };
                float[] weights = new float[] { 0.5f, 1f, 2f, 1.1f, 2f, 3.2f, 1f, 1f };
                f.PrintAction = delegate (List<ContactRow> visible, int n, bool preview)
                {
                    CrmPrint.Print("سوابق ارتباط با مشتریان (" + rangeText + ")", headers, weights,
                        visible.Select((r, i) => new[] { (i + 1).ToString(), r.Date, r.Customer, r.Type, r.Subject, r.Result, r.Next, r.State }).ToList(), preview);
                };

                // The form is disposed at the end of each pass, and any close other than Retry,
                // such as the user closing the window, ends the report.
                using (f)
                {
                    f.ShowDialog(owner);
                    if (f.DialogResult != DialogResult.Retry) break;
                }

                // Only the change-range button leaves again false, so only that path reopens the
                // range dialog.
                if (!again)
                {
                    using (var range = new frmCrmRange("سوابق ارتباط با مشتریان", "بازه تاریخ ارتباط‌ها را مشخص کنید"))
                    {
                        // Cancelling the range dialog ends the report rather than showing the old
                        // range again.
                        if (range.ShowDialog(owner) != DialogResult.OK) break;
                        from = range.From;
                        to = range.To;
                    }
                }
            }
        }

        /// <summary>حساب‌های شبکه‌های اجتماعی مشتریان.</summary>
        public static void SocialAccounts(IWin32Window owner)
        {
            List<CrmDb.SocialRow> rows;
            List<SocialNetwork> networks;
            // The two reads are chained with ||, so the networks are not read if the rows fail,
            // and either failure ends the report after Load has shown the error.
            if (!Load(owner, "شبکه‌های اجتماعی مشتریان", () => CrmDb.GetSocialRows(), out rows)
                || !Load(owner, "شبکه‌های اجتماعی مشتریان", () => CrmDb.GetNetworks(false), out networks))
                return;

            List<string> names = new List<string> { "همه شبکه‌ها" };
            // The filter lists only networks that have at least one account row, in the order the
            // networks were returned, after the leading all-networks entry.
            names.AddRange(networks.Where(n => rows.Any(r => r.NetworkId == n.Id)).Select(n => n.Title));

            var f = new frmReportList<CrmDb.SocialRow>("شبکه‌های اجتماعی مشتریان", rows);
            f.AddRowNumberColumn("ردیف", 55);
            f.AddColumn("کد", "Code", 70, null, false, false, false);
            f.AddColumn("مشتری", "Name", 100, null, true, true, false);
            f.AddColumn("موبایل", "Mobile", 110, null, false, false, false);
            f.AddColumn("شبکه اجتماعی", "Network", 120, null, false, false, false);
            f.AddColumn("شناسه / آدرس حساب", "AccountDisplay", 220, null, false, false, false);
            f.AddColumn("توضیح", "Note", 160, null, false, true, false);
            f.SettingsKey = "CrmSocial";
            // Index 0 shows all rows; other indices match the row's Network text against the title
            // at the same position in names.
            f.SetFilter(names.ToArray(), delegate (CrmDb.SocialRow r, int n) { return n == 0 || r.Network == names[n]; }, 0);
            f.SummaryText = list =>
            {
                // Groups the visible rows by network name and lists each with its count, largest
                // group first; the customer count below counts distinct customer ids, since one
                // customer can have several accounts.
                string byNetwork = string.Join("، ", list.GroupBy(r => r.Network)
                    .OrderByDescending(g => g.Count())
                    .Select(g => g.Key + " " + g.Count().ToString("#,0"))
                    .ToArray());
                return string.Format("تعداد حساب: {0}      مشتری: {1}      {2}",
                    list.Count.ToString("#,0"),
                    list.Select(r => r.CustomerId).Distinct().Count().ToString("#,0"),
                    byNetwork);
            };
            f.RowAction = delegate (CrmDb.SocialRow r)
            {
                // An empty link means the network has no link prefix defined, so the user is told
                // that instead of Process.Start being handed an empty string.
                if (r.Link.Length == 0)
                {
                    AppMessageBox.Show(f, "برای این شبکه پیشوند لینک تعریف نشده است.", "باز کردن حساب",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                try
                {
                    // Process.Start with a single string goes through the shell, so the link opens
                    // with whatever program is registered for it; failures are logged and shown
                    // with the link text.
                    Process.Start(r.Link);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "باز کردن حساب شبکه اجتماعی");
                    AppMessageBox.Show(f, "آدرس باز نشد:\n" + r.Link, "باز کردن حساب",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            };

            string[] headers = new[] { "ردیف", "کد", "مشتری", "موبایل", "شبکه اجتماعی", "شناسه / آدرس حساب", "توضیح" };
            float[] weights = new float[] { 0.5f, 0.7f, 2.2f, 1.3f, 1.3f, 2.6f, 2f };
            f.PrintAction = delegate (List<CrmDb.SocialRow> visible, int n, bool preview)
            {
                // The printout uses Account while the grid shows AccountDisplay; each printed row
                // has seven cells to match headers and weights.
                CrmPrint.Print("شبکه‌های اجتماعی مشتریان", headers, weights,
                    visible.Select((r, i) => new[] { (i + 1).ToString(), r.Code.ToString(), r.Name, r.Mobile, r.Network, r.Account, r.Note }).ToList(), preview);
            };
            f.ShowDialog(owner);
        }

        /// <summary>
        /// Collects each person's totals keyed by customer id; for a repeated id the later entry
        /// replaces the earlier one.
        /// </summary>
        private static Dictionary<long, CustomerTotalAmountResult> Totals()
        {
            var totals = new Dictionary<long, CustomerTotalAmountResult>();
            try
            {
                foreach (CustomerTotalAmountResult c in ReportLists.PersonTotals())
                    totals[c.customerId] = c;
            }
            catch (Exception ex)
            {
                // Failures are logged but not shown, and the entries read before the error are
                // still returned, so the reports using this still open, with blank balances and
                // last invoices for the missing customers.
                clsErrorLog.Write(ex, "خواندن مانده اشخاص برای گزارش CRM");
            }
            return totals;
        }

        /// <summary>
        /// Combines a CRM customer summary with the balance and last invoice date looked up from
        /// the totals; most display columns are read from the summary each time they are shown.
        /// </summary>
        public class FileRow
        {
            public CrmDb.CustomerSummary Source { get; private set; }
            public decimal Balance { get; private set; }
            public DateTime? LastInvoiceDate { get; private set; }
            public long Code { get { return Source.Code; } }
            public string Name { get { return Source.Name; } }
            public string Mobile { get { return Source.Mobile; } }
            public string Category { get { return Source.Category; } }
            public string Origin { get { return Source.Source; } }
            public int ContactCount { get { return Source.ContactCount; } }
            public string LastContact { get { return D(Source.LastContact); } }
            public string NextFollowUp { get { return D(Source.NextFollowUp); } }
            public int SocialCount { get { return Source.SocialCount; } }
            public string LastInvoice { get { return D(LastInvoiceDate); } }
            public string BalanceText
            {
                get
                {
                    // Zero shows as blank. The absolute value is printed with thousands separators
                    // and up to two decimals, and the sign picks the label: 1500.5 gives 1,500.5
                    // with the debtor label, and -1500.5 gives the same number with the creditor
                    // label.
                    if (Balance == 0) return "";
                    return Math.Abs(Balance).ToString("#,0.##") + (Balance > 0 ? " بدهکار" : " بستانکار");
                }
            }

            public FileRow(CrmDb.CustomerSummary s, decimal balance, DateTime? lastInvoice)
            {
                Source = s;
                Balance = balance;
                LastInvoiceDate = lastInvoice;
            }
        }

        /// <summary>پرونده CRM مشتریان همراه با مانده حساب و آخرین فاکتور.</summary>
        public static void CustomerFiles(IWin32Window owner)
        {
            // The totals are re-read on every call, so a reload after adding a contact also picks
            // up current balances.
            Func<List<FileRow>> read = delegate
            {
                Dictionary<long, CustomerTotalAmountResult> totals = Totals();
                return CrmDb.GetCustomerSummaries()
                    .Select(delegate (CrmDb.CustomerSummary s)
                    {
                        CustomerTotalAmountResult t;
                        totals.TryGetValue(s.CustomerId, out t);
                        // A customer with no totals entry gets a zero balance and no last invoice
                        // date, as does one whose total amount is null.
                        return new FileRow(s, t == null ? 0 : (t.CustomerTotalAmount ?? 0), t == null ? null : t.LastInvoiceDate);
                    })
                    .ToList();
            };

            List<FileRow> all;
            if (!Load(owner, "پرونده مشتریان", read, out all)) return;

            // Distinct non-empty categories, sorted; filter entries from index 5 onward follow
            // this order.
            List<string> categories = all.Select(r => r.Category).Where(c => c.Length > 0).Distinct().OrderBy(c => c).ToList();
            List<string> kinds = new List<string> { "همه مشتریان", "بدون هیچ ارتباط ثبت‌شده", "دارای پیگیری باز", "بدون حساب شبکه اجتماعی", "بدون طبقه‌بندی" };
            // The five fixed filter entries take indices 0 to 4, and one category entry is
            // appended for each category.
            kinds.AddRange(categories.Select(c => "طبقه‌بندی: " + c));

            var f = new frmReportList<FileRow>("پرونده مشتریان (CRM)", all);
            // This report has the most columns, so the form is widened to 1200 pixels, or less if
            // the screen is narrower.
            Wide(f, 1200);
            f.AddRowNumberColumn("ردیف", 55);
            f.AddColumn("کد", "Code", 70, null, false, false, false);
            f.AddColumn("مشتری", "Name", 100, null, true, true, false);
            f.AddColumn("موبایل", "Mobile", 110, null, false, false, false);
            f.AddColumn("طبقه‌بندی", "Category", 90, null, false, false, false);
            f.AddColumn("نحوه آشنایی", "Origin", 120, null, false, true, false);
            f.AddColumn("تعداد ارتباط", "ContactCount", 80, "#,0", false, false, false);
            f.AddColumn("آخرین ارتباط", "LastContact", 95, null, false, false, false);
            f.AddColumn("پیگیری بعدی", "NextFollowUp", 95, null, false, false, false);
            f.AddColumn("شبکه‌های اجتماعی", "SocialCount", 90, "#,0", false, false, false);
            f.AddColumn("آخرین فاکتور", "LastInvoice", 95, null, false, false, false);
            f.AddColumn("مانده حساب", "BalanceText", 130, null, false, false, false);
            f.SettingsKey = "CrmFiles";
            f.SetFilter(kinds.ToArray(), delegate (FileRow r, int n)
            {
                switch (n)
                {
                    case 0: return true;
                    case 1: return r.ContactCount == 0;
                    case 2: return r.Source.NextFollowUp != null;
                    case 3: return r.SocialCount == 0;
                    case 4: return r.Category.Length == 0;
                    // Index n from 5 maps to categories[n - 5]; for example, index 6 selects the
                    // second category in sorted order.
                    default: return r.Category == categories[n - 5];
                }
            }, 0);

            // The open follow-up count tests whether the summary has a next follow-up date at all,
            // the same test as filter index 2.
            f.SummaryText = list => string.Format("تعداد مشتری: {0}      با ارتباط ثبت‌شده: {1}      پیگیری باز: {2}",
                list.Count.ToString("#,0"),
                list.Count(r => r.ContactCount > 0).ToString("#,0"),
                list.Count(r => r.Source.NextFollowUp != null).ToString("#,0"));

            f.RowAction = delegate (FileRow r)
            {
                List<FileRow> fresh;
                // Adds a contact for the clicked customer, then reloads only when the contact was
                // saved and the read succeeded.
                if (NewContact(f, r.Source.CustomerId, r.Name) && Load(f, "پرونده مشتریان", read, out fresh))
                    f.Reload(fresh);
            };

            string[] headers = new[] { "ردیف", "کد", "مشتری", "موبایل", "طبقه‌بندی", "نحوه آشنایی", "تعداد ارتباط", "آخرین ارتباط", "پیگیری بعدی", "آخرین فاکتور", "مانده حساب" };
            float[] weights = new float[] { 0.5f, 0.7f, 2.2f, 1.2f, 0.9f, 1.4f, 0.8f, 1.0f, 1.0f, 1.0f, 1.5f };
            f.PrintAction = delegate (List<FileRow> visible, int n, bool preview)
            {
                CrmPrint.Print("پرونده مشتریان (CRM)", headers, weights,
                    visible.Select((r, i) => new[] { (i + 1).ToString(), r.Code.ToString(), r.Name, r.Mobile, r.Category, r.Origin, r.ContactCount.ToString(), r.LastContact, r.NextFollowUp, r.LastInvoice, r.BalanceText }).ToList(), preview);
            };
            f.ShowDialog(owner);
        }

        /// <summary>
        /// Shared PersianCalendar instance used to take the month and day of stored dates and to
        /// build this year's or next year's occurrence.
        /// </summary>
        private static readonly PersianCalendar Pc = new PersianCalendar();

        /// <summary>
        /// تاریخ جلالی؛ اگر روز در آن ماه وجود نداشته باشد، آخرین روز ماه گرفته می‌شود.
        /// </summary>
        private static DateTime PersianDate(int year, int month, int day)
        {
            // Clamps the day to the month's length; for example, day 30 of the twelfth month in a
            // year whose last month has 29 days becomes day 29, and day 31 in the seventh month
            // becomes day 30.
            return Pc.ToDateTime(year, month, Math.Min(day, Pc.GetDaysInMonth(year, month)), 0, 0, 0, 0);
        }

        /// <summary>
        /// A flat row for one upcoming birthday or anniversary; every value, including the display
        /// dates, is filled in by Occasion.
        /// </summary>
        public class OccasionRow
        {
            public long CustomerId { get; set; }
            public string Customer { get; set; }
            public string Mobile { get; set; }
            public string Kind { get; set; }
            public string OriginalDate { get; set; }
            public string NextDate { get; set; }
            public int DaysLeft { get; set; }
            public int Years { get; set; }
        }

        private static OccasionRow Occasion(CrmDb.CustomerSummary s, DateTime original, string kind, DateTime today)
        {
            // Dates with a Gregorian year below 1700 produce no row, so the caller skips them.
            if (original.Year < 1700) return null;
            int month = Pc.GetMonth(original);
            int day = Pc.GetDayOfMonth(original);
            int year = Pc.GetYear(today);
            // The occasion is first placed in the current Persian year; if that date is already
            // before today, it moves to next year. So DaysLeft is 0 on the day itself and never
            // negative.
            DateTime next = PersianDate(year, month, day);
            if (next < today.Date) { year++; next = PersianDate(year, month, day); }
            // Years is the Persian year of the next occurrence minus the original year: a birth
            // date in 1370 with the next birthday in 1403 gives 33.
            return new OccasionRow
            {
                CustomerId = s.CustomerId, Customer = s.Name, Mobile = s.Mobile, Kind = kind,
                OriginalDate = D(original), NextDate = D(next), DaysLeft = (int)(next - today.Date).TotalDays,
                Years = year - Pc.GetYear(original)
            };
        }

        /// <summary>مناسبت‌های نزدیک تولد و سالگرد ازدواج مشتریان.</summary>
        public static void Occasions(IWin32Window owner)
        {
            // Each customer can add up to two rows, one for a birth date and one for a marriage
            // date, and either is skipped when missing or rejected by Occasion.
            Func<List<OccasionRow>> read = delegate
            {
                DateTime today = clsDateInput.Today;
                var list = new List<OccasionRow>();
                foreach (var s in CrmDb.GetCustomerSummaries())
                {
                    var birth = s.BirthDay == null ? null : Occasion(s, s.BirthDay.Value, "تولد", today);
                    var anniversary = s.MarriageDay == null ? null : Occasion(s, s.MarriageDay.Value, "سالگرد ازدواج", today);
                    if (birth != null) list.Add(birth);
                    if (anniversary != null) list.Add(anniversary);
                }
                // The soonest occasions come first, and ties on the same day are ordered by
                // customer name.
                return list.OrderBy(r => r.DaysLeft).ThenBy(r => r.Customer).ToList();
            };

            List<OccasionRow> all;
            if (!Load(owner, "تولد و سالگرد ازدواج", read, out all)) return;

            var f = new frmReportList<OccasionRow>("تولد و سالگرد ازدواج مشتریان", all);
            f.AddRowNumberColumn("ردیف", 55);
            f.AddColumn("مشتری", "Customer", 100, null, true, true, true);
            f.AddColumn("موبایل", "Mobile", 110, null, false, false, false);
            f.AddColumn("مناسبت", "Kind", 110, null, false, false, false);
            f.AddColumn("تاریخ اصلی", "OriginalDate", 95, null, false, false, false);
            f.AddColumn("مناسبت بعدی", "NextDate", 95, null, false, false, true);
            f.AddColumn("روز مانده", "DaysLeft", 80, "#,0", false, false, true);
            f.AddColumn("سن / سال", "Years", 80, "#,0", false, false, false);
            f.SettingsKey = "CrmOccasions";
            // Indices 2 and 3 are upper bounds on DaysLeft, so they include today's occasions.
            // Index 5 keeps every non-birthday row, which here means anniversaries only.
            f.SetFilter(new[] { "همه", "امروز", "تا ۷ روز آینده", "تا ۳۰ روز آینده", "فقط تولدها", "فقط سالگرد ازدواج" },
                delegate (OccasionRow r, int n)
                {
                    switch (n)
                    {
                        case 1: return r.DaysLeft == 0;
                        case 2: return r.DaysLeft <= 7;
                        case 3: return r.DaysLeft <= 30;
                        case 4: return r.Kind == "تولد";
                        case 5: return r.Kind != "تولد";
                        default: return true;
                    }
                }, 0);
            // Today's occasions get TodayColor and those within seven days get DoneColor; the
            // today test comes first, so a row due today is not recoloured by the second check.
            f.RowColor = delegate (OccasionRow r) { return r.DaysLeft == 0 ? (Color?)TodayColor : (r.DaysLeft <= 7 ? (Color?)DoneColor : null); };
            f.SummaryText = list => string.Format("تعداد: {0}      امروز: {1}      تا ۷ روز آینده: {2}",
                list.Count.ToString("#,0"), list.Count(r => r.DaysLeft == 0).ToString("#,0"), list.Count(r => r.DaysLeft <= 7).ToString("#,0"));
            // Opens a new contact for that customer; nothing is reloaded because adding a contact
            // does not change any occasion row.
            f.RowAction = delegate (OccasionRow r) { NewContact(f, r.CustomerId, r.Customer); };

            string[] headers = new[] { "ردیف", "مشتری", "موبایل", "مناسبت", "تاریخ اصلی", "مناسبت بعدی", "روز مانده", "سن / سال" };
            float[] weights = new float[] { 0.5f, 2.5f, 1.3f, 1.3f, 1.1f, 1.1f, 0.9f, 0.9f };
            f.PrintAction = delegate (List<OccasionRow> visible, int n, bool preview)
            {
                CrmPrint.Print("تولد و سالگرد ازدواج مشتریان", headers, weights,
                    visible.Select((r, i) => new[] { (i + 1).ToString(), r.Customer, r.Mobile, r.Kind, r.OriginalDate, r.NextDate, r.DaysLeft.ToString(), r.Years.ToString() }).ToList(), preview);
            };
            f.ShowDialog(owner);
        }

        /// <summary>
        /// A flat row for the inactive customers report; DaysSince is -1 for a customer with no
        /// invoice, which DaysText shows as the never label.
        /// </summary>
        public class InactiveRow
        {
            public long CustomerId { get; set; }
            public long Code { get; set; }
            public string Name { get; set; }
            public string Mobile { get; set; }
            public string Tel { get; set; }
            public string LastInvoice { get; set; }
            public int DaysSince { get; set; }
            public string DaysText { get { return DaysSince < 0 ? "هرگز" : DaysSince.ToString("#,0"); } }
            public string LastContact { get; set; }
            public string NextFollowUp { get; set; }
            public string BalanceText { get; set; }
        }

        /// <summary>مشتریانی که از مدت مشخصی فاکتور نداشته‌اند.</summary>
        public static void InactiveCustomers(IWin32Window owner)
        {
            // Days since the last invoice are counted against today and clamped at 0, so an
            // invoice dated in the future still shows 0 rather than a negative number that would
            // be mistaken for never.
            Func<List<InactiveRow>> read = delegate
            {
                DateTime today = clsDateInput.Today;
                Dictionary<long, CustomerTotalAmountResult> totals = Totals();
                // Ordering maps never-invoiced customers to int.MaxValue, so they come first,
                // followed by the longest-inactive customers, with ties ordered by name.
                return CrmDb.GetCustomerSummaries().Select(delegate (CrmDb.CustomerSummary s)
                {
                    CustomerTotalAmountResult t;
                    totals.TryGetValue(s.CustomerId, out t);
                    DateTime? last = t == null ? null : t.LastInvoiceDate;
                    decimal balance = t == null ? 0 : (t.CustomerTotalAmount ?? 0);
                    return new InactiveRow
                    {
                        CustomerId = s.CustomerId, Code = s.Code, Name = s.Name, Mobile = s.Mobile, Tel = s.Tel,
                        LastInvoice = D(last), DaysSince = last == null ? -1 : Math.Max(0, (int)(today.Date - last.Value.Date).TotalDays),
                        LastContact = D(s.LastContact), NextFollowUp = D(s.NextFollowUp),
                        BalanceText = balance == 0 ? "" : Math.Abs(balance).ToString("#,0.##") + (balance > 0 ? " بدهکار" : " بستانکار")
                    };
                }).OrderByDescending(r => r.DaysSince < 0 ? int.MaxValue : r.DaysSince).ThenBy(r => r.Name).ToList();
            };

            List<InactiveRow> all;
            if (!Load(owner, "مشتریان بدون خرید", read, out all)) return;

            // The first five filter entries match these limits by index; their labels are built
            // from the same numbers.
            int[] limits = new[] { 30, 60, 90, 180, 365 };
            List<string> conditions = limits.Select(d => clsDigits.Convert("بیش از " + d.ToString() + " روز")).ToList();
            conditions.Add("هرگز فاکتور نداشته");
            // Adding these two labels makes index 5 never-invoiced only and index 6 all customers.
            conditions.Add("همه مشتریان");

            var f = new frmReportList<InactiveRow>("مشتریان بدون خرید", all);
            f.AddRowNumberColumn("ردیف", 55);
            f.AddColumn("کد", "Code", 70, null, false, false, false);
            f.AddColumn("مشتری", "Name", 100, null, true, true, false);
            f.AddColumn("موبایل", "Mobile", 110, null, false, false, false);
            f.AddColumn("تلفن", "Tel", 100, null, false, false, false);
            f.AddColumn("آخرین فاکتور", "LastInvoice", 95, null, false, false, false);
            f.AddColumn("روز از آخرین فاکتور", "DaysText", 110, null, false, false, true);
            f.AddColumn("آخرین ارتباط", "LastContact", 95, null, false, false, false);
            f.AddColumn("پیگیری بعدی", "NextFollowUp", 95, null, false, false, false);
            f.AddColumn("مانده حساب", "BalanceText", 130, null, false, false, false);
            f.SettingsKey = "CrmInactive";
            f.SetFilter(conditions.ToArray(), delegate (InactiveRow r, int n)
            {
                // For n of 5 or more, index 5 keeps only never-invoiced customers and index 6
                // keeps everyone. For n below 5, never-invoiced customers are always kept, and
                // others must exceed the limit: with index 2 (90 days), 100 days passes and 90
                // does not. The trailing 2 passed to SetFilter is the index of that 90-day entry.
                if (n >= limits.Length) return n != limits.Length || r.DaysSince < 0;
                return r.DaysSince < 0 || r.DaysSince > limits[n];
            }, 2);
            // Never-invoiced rows get MutedColor, rows over 180 days get LateColor, and the rest
            // keep the default colour.
            f.RowColor = delegate (InactiveRow r) { return r.DaysSince < 0 ? (Color?)MutedColor : (r.DaysSince > 180 ? (Color?)LateColor : null); };
            f.SummaryText = list => string.Format("تعداد: {0}", list.Count.ToString("#,0"));
            f.RowAction = delegate (InactiveRow r)
            {
                List<InactiveRow> fresh;
                // Reloading after a saved contact refreshes the last contact and next follow-up
                // columns for the clicked customer.
                if (NewContact(f, r.CustomerId, r.Name) && Load(f, "مشتریان بدون خرید", read, out fresh))
                    f.Reload(fresh);
            };

            string[] headers = new[] { "ردیف", "کد", "مشتری", "موبایل", "تلفن", "آخرین فاکتور", "روز از آخرین فاکتور", "آخرین ارتباط", "مانده حساب" };
            float[] weights = new float[] { 0.5f, 0.7f, 2.4f, 1.2f, 1.2f, 1.1f, 1.1f, 1.1f, 1.5f };
            f.PrintAction = delegate (List<InactiveRow> visible, int n, bool preview)
            {
                // Each printed row has nine cells to match headers and weights; the next follow-up
                // column shown in the grid is left out of the printout.
                CrmPrint.Print("مشتریان بدون خرید", headers, weights,
                    visible.Select((r, i) => new[] { (i + 1).ToString(), r.Code.ToString(), r.Name, r.Mobile, r.Tel, r.LastInvoice, r.DaysText, r.LastContact, r.BalanceText }).ToList(), preview);
            };
            f.ShowDialog(owner);
        }
    }
}
