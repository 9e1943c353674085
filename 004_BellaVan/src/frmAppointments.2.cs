/*
 * Runs the day tab. It picks the day, builds one board column per provider with the matching table
 * rows, totals the four day tiles, and keeps the side panel in step with the selection. SetDay
 * moves both date controls while the loading flag is set, then refreshes the strip and the day.
 * FillDay fills the board and grdDay from the same slots. UpdateSide, DayBooking and DaySlot read
 * the selection from whichever view tableView says is showing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Forms_Report;

namespace BellaVan
{
    public partial class frmAppointments
    {
        /// <summary>
        /// Saves and restores the old loading value instead of clearing it, so a call made while
        /// the form is still loading stays suppressed. While the flag is set, the mskDay and
        /// dayStrip change handlers skip their own refresh, so the strip and the day are refreshed
        /// once, by the two calls at the end.
        /// </summary>
        private void SetDay(DateTime d)
        {
            bool wasLoading = loading;
            loading = true;
            clsDateInput.SetDate(mskDay, d);
            dayStrip.Selected = d;
            loading = wasLoading;
            LoadDayStrip();
            FillDay();
        }

        /// <summary>
        /// Keeps active providers that have at least one shift. A provider id of 0, which
        /// ProviderOf returns for the leading all-providers entry, keeps every such provider.
        /// </summary>
        private List<ApptProvider> DayProviders()
        {
            int providerId = ProviderOf(cmbDayProvider);
            return providers.Where(x => x.Active && x.Shifts.Count > 0 && (providerId == 0 || x.ProviderID == providerId)).ToList();
        }

        private void LoadDayStrip()
        {
            // Does nothing until OnLoad has set placed. Failures are written to the error log and
            // not rethrown, so the strip keeps the counts it already shows.
            if (!placed || dayStrip == null) return;
            try
            {
                var list = DayProviders();
                // With no matching providers the strip gets an empty list, and FreeCounts is not
                // called.
                dayStrip.SetData(list.Count == 0
                    ? new List<clsAppt.DayFree>()
                    : clsAppt.FreeCounts(list, dayStrip.Start, 10));
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "نوار روزهای نوبت\u200Cدهی"); }
        }

        private void FillDay()
        {
            var day = DateOf(mskDay, clsPublic.DefaultInputDate);
            // Read before the rows are cleared, so RestoreRow can put the cursor back on the same
            // booking or slot after the rebuild.
            string keepKey = RowKey(grdDay);
            grdDay.Rows.Clear();
            var columns = new List<ApptBoard.Column>();
            int free = 0, taken = 0, used = 0, cancelled = 0, totalSlots = 0;
            foreach (var p in DayProviders())
            {
                var slots = clsAppt.Slots(p, day);
                // Start and end are the same day, so this fetches all of this provider's bookings
                // for the day. The result feeds the unplaced extras below and the used and
                // cancelled counts.
                var rows = clsAppt.Search(day, day, p.ProviderID, null, null, 0, 0, 0);
                var col = new ApptBoard.Column { Provider = p, Slots = slots };
                foreach (var s in slots)
                {
                    totalSlots++;
                    // A taken slot that carries its booking gets a booking row and counts only as
                    // taken. Any other slot gets an empty row and adds to free only when it is
                    // bookable.
                    if (s.State == ApptSlotState.Taken && s.Booking != null)
                    {
                        taken++;
                        AddBookingRow(grdDay, s.Booking, s);
                        continue;
                    }
                    if (s.Bookable) free++;
                    AddBookingRow(grdDay, null, s);
                    // Empty slot rows have a blank provider cell, so when all providers are shown
                    // the name is written into the row just added.
                    if (ProviderOf(cmbDayProvider) == 0) grdDay.Rows[grdDay.Rows.Count - 1].Cells["clmProvider"].Value = p.Name;
                }
                // A booking that occupies time but is tied to no slot of this provider goes into
                // the column's Extra list. It counts as taken and also as one more cell in
                // totalSlots.
                foreach (var b in rows.Where(x => x.Occupies && !slots.Any(sl => sl.Booking != null && sl.Booking.BookingID == x.BookingID)))
                {
                    taken++;
                    totalSlots++;
                    col.Extra.Add(b);
                    AddBookingRow(grdDay, b, null);
                }
                used += rows.Count(x => x.Status == 2 || x.Status == 3);
                cancelled += rows.Count(x => ApptStatusInfo.IsCancelled(x.Status));
                columns.Add(col);
            }
            board.SetColumns(columns);
            lblDaySide.Text = ApptUi.DateWithDay(day);
            dayValue[0].Text = ApptUi.Num(taken); dayNote[0].Text = "از " + ApptUi.Num(totalSlots) + " خانه";
            // The fill share is the non-free part of all cells. For example, 20 cells with 5 free
            // give 15 * 100 / 20 = 75, shown as 75 percent. With zero cells the no-schedule note
            // is shown and the division is skipped.
            dayValue[1].Text = ApptUi.Num(free); dayNote[1].Text = totalSlots == 0 ? "برنامه ندارد" :
                clsDigits.Convert(((totalSlots - free) * 100.0 / totalSlots).ToString("0", CultureInfo.InvariantCulture)) + "٪ پر";
            dayValue[2].Text = ApptUi.Num(used); dayNote[2].Text = "حاضر یا انجام\u200Cشده";
            dayValue[3].Text = ApptUi.Num(cancelled); dayNote[3].Text = "لغو یا جابه\u200Cجاشده";
            RestoreRow(grdDay, keepKey);
            // The message is cleared first. A holiday title, if there is one, then replaces it in
            // the muted colour.
            lblMessage.Text = "";
            var h = HolidayNote(day);
            if (h != null)
            {
                lblMessage.ForeColor = CheckFormKit.Muted;
                lblMessage.Text = ApptUi.DateWithDay(day) + " تعطیل رسمی است (" + h + ").";
            }
            UpdateSide();
        }

        private ApptBooking DayBooking()
        {
            // In table view the booking comes from the current grid row, otherwise from the board
            // selection. Either one can be null.
            if (tableView) return RowOf(grdDay)?.Booking;
            return board.Selected?.Booking;
        }

        private ApptSlot DaySlot(out int providerId)
        {
            providerId = 0;
            if (tableView)
            {
                var r = RowOf(grdDay);
                // providerId is set only when the current table row holds a slot. A booking row
                // without a slot leaves it at 0.
                if (r != null && r.Slot != null) providerId = r.Slot.ProviderID;
                return r?.Slot;
            }
            if (board.Selected == null) return null;
            providerId = board.Selected.ProviderId;
            return board.Selected.Slot;
        }

        private void UpdateSide()
        {
            if (lblSideTitle == null) return;
            var b = DayBooking();
            var slot = DaySlot(out var pid);
            // All side buttons are hidden first, so each branch below turns on only the ones it
            // needs.
            foreach (var c in sideButton.Values) c.Visible = false;
            // A booking takes precedence over its slot. Only a selection with no booking reaches
            // the slot branch.
            if (b != null)
            {
                lblSideTitle.Text = b.Display;
                lblSideStatus.Text = ApptStatusInfo.Name(b.Status) + "   -   شماره " + ApptUi.Num(b.BookingNumber);
                lblSideStatus.ForeColor = ApptStatusInfo.Color(b.Status);
                lblSideInfo.Text = ApptUi.DateWithDay(b.BookDate) + "  ساعت " + ApptTime.Text(b.StartMin) + "\n" +
                    b.ProviderName + (string.IsNullOrWhiteSpace(b.PhoneToUse) ? "" : "\nموبایل: " + clsDigits.Convert(b.PhoneToUse)) +
                    (string.IsNullOrWhiteSpace(b.Service) ? "" : "\nخدمت: " + b.Service) +
                    (b.InvoiceID > 0 ? "\nفاکتور شماره " + ApptUi.Num(b.InvoiceNumber) : "") +
                    (string.IsNullOrWhiteSpace(b.CancelReason) ? "" : "\nعلت: " + b.CancelReason);
                sideButton["details"].Visible = true;
                if (b.IsOpen)
                {
                    // The arrived button stays hidden when the status is already 2.
                    sideButton["arrived"].Visible = b.Status != 2;
                    sideButton["done"].Visible = sideButton["noshow"].Visible =
                        sideButton["move"].Visible = sideButton["cancel"].Visible = true;
                }
                sideButton["receipt"].Visible = b.Occupies; sideButton["message"].Visible = b.IsOpen;
                // Invoicing is offered only when there is no invoice yet, a customer is linked,
                // and the booking is open or has status 3.
                sideButton["invoice"].Visible = b.InvoiceID == 0 && b.CustomerID > 0 && (b.IsOpen || b.Status == 3);
                return;
            }
            if (slot != null)
            {
                lblSideTitle.Text = slot.TimeText;
                lblSideStatus.Text = ApptDraw.SlotLine(slot);
                lblSideStatus.ForeColor = slot.Bookable ? ApptDraw.Green : CheckFormKit.Muted;
                var provider = providers.FirstOrDefault(x => x.ProviderID == pid);
                lblSideInfo.Text = ApptUi.DateWithDay(slot.Date) + (provider == null ? "" : "\n" + provider.Name);
                // A past slot gets the new-booking button only when the settings allow past
                // bookings.
                sideButton["new"].Visible = slot.Bookable || (slot.State == ApptSlotState.Past && ApptSettings.Current.AllowPast);
                return;
            }
            lblSideTitle.Text = ""; lblSideStatus.Text = "";
            lblSideInfo.Text = "یک خانه یا " + ApptText.Booking + " را از تخته انتخاب کنید؛ دوبار کلیک روی خانه\u200Cی خالی، " + ApptText.Booking + " تازه ثبت می\u200Cکند.";
        }

        private void DayOpen()
        {
            var b = DayBooking();
            // A selected booking opens its details, and the tab is reloaded afterwards because the
            // dialog may have changed it.
            if (b != null) { ApptActions.Details(this, b.BookingID); ReloadAll(); return; }
            var slot = DaySlot(out var pid);
            // Past slots pass this check as well as bookable ones. The slot's own start minute is
            // passed on as the booking time.
            if (slot != null && (slot.Bookable || slot.State == ApptSlotState.Past))
            {
                var created = ApptActions.NewBooking(this, pid, slot.Date, slot.StartMin, null);
                // When no booking was created, only the day is refilled rather than the whole
                // current tab.
                if (created != null) ReloadAll(); else FillDay();
            }
        }
    }
}
