/*
 * Plain data models for scheduling, with no LINQ to SQL dependency: provider shifts split into
 * fixed-length capacity slots, provider time off, generated slots, bookings, waiting-list entries,
 * change-log and message rows, booking requests and results, and per-provider and per-day counts.
 * Most members are simple properties. The logic consists of slot-boundary arithmetic on ApptShift,
 * date coverage on ApptOff, weekday capacity sums on ApptProvider, and display, phone and status
 * helpers on ApptBooking and ApptWait. Bookings and slots keep times as minutes from midnight
 * together with a separate date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes
{
    // DTOها: بدون وابستگی به LINQ to SQL.

    /// <summary>شیفت/ظرفیت خدمت‌دهنده</summary>
    public sealed class ApptShift
    {
        public int ShiftID { get; set; }
        public int ProviderID { get; set; }
        public int WeekDay { get; set; }
        public int StartMin { get; set; }
        public int EndMin { get; set; }
        public int Capacity { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// مدت هر ظرفیت از تقسیم پنجره بر تعداد.
        /// </summary>
        public double SlotMinutes
        {
            // The shift window is split evenly by Capacity. For example, StartMin 540 and EndMin
            // 600 with Capacity 4 give 15 minutes per slot. A Capacity of zero or less returns 0
            // instead of dividing.
            get { return Capacity > 0 ? (EndMin - StartMin) / (double)Capacity : 0; }
        }

        /// <summary>
        /// Each boundary is computed from StartMin and rounded on its own, so rounding never builds
        /// up and neighbouring slots share boundaries. With a 60-minute window and Capacity 7, slot
        /// 1 starts at StartMin+9, since 8.57 rounds to 9. Index is expected to run from 0 to
        /// Capacity-1 with Capacity above zero, because this getter does not guard against zero the
        /// way SlotMinutes does.
        /// </summary>
        public int SlotStart(int index)
        {
            return StartMin + (int)Math.Round(index * (EndMin - StartMin) / (double)Capacity);
        }

        public int SlotEnd(int index)
        {
            // Uses the same formula as SlotStart(index + 1), so the last slot always ends exactly
            // at EndMin. With a 60-minute window and Capacity 7, slot 1 ends at StartMin+17 (17.14
            // rounded). Math.Round uses banker's rounding by default, so an exact .5 goes to the
            // even neighbour.
            return StartMin + (int)Math.Round((index + 1) * (EndMin - StartMin) / (double)Capacity);
        }
    }

    /// <summary>مرخصی خدمت‌دهنده: از تاریخ تا تاریخ؛ نبودن ساعت یعنی همه روز.</summary>
    public sealed class ApptOff
    {
        public int OffID { get; set; }
        public int ProviderID { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int? StartMin { get; set; }
        public int? EndMin { get; set; }
        public string Reason { get; set; }

        /// <summary>
        /// If either bound is missing, the whole day counts as off, even when the other bound is
        /// set.
        /// </summary>
        public bool WholeDay { get { return !StartMin.HasValue || !EndMin.HasValue; } }

        public bool Covers(DateTime date)
        {
            // Only the date parts are compared, and both ends are inclusive, so a leave from the
            // 3rd to the 3rd covers that whole day.
            return date.Date >= FromDate.Date && date.Date <= ToDate.Date;
        }
    }

    /// <summary>خدمت‌دهنده</summary>
    public sealed class ApptProvider
    {
        public int ProviderID { get; set; }
        public int SalesManID { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public bool Active { get; set; }

        public int AdvanceDays { get; set; }
        public int MinNoticeMin { get; set; }
        public string Title { get; set; }
        public string Notes { get; set; }

        public long ProductID { get; set; }

        /// <summary>
        /// شیفت‌ها؛ هر کدام ظرفیت خودش را دارد.
        /// </summary>
        public List<ApptShift> Shifts = new List<ApptShift>();

        /// <summary>جمع ظرفیت شیفت‌های یک روز هفته</summary>
        public int TotalCapacity(DayOfWeek day)
        {
            // WeekDay is matched against the numeric DayOfWeek value, where Sunday is 0. All
            // matching shifts are added together, so two shifts on one day with capacities 5 and 3
            // give 8.
            return Shifts.Where(s => s.WeekDay == (int)day).Sum(s => s.Capacity);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>یک خانهٔ زمانی نوبت</summary>
    public sealed class ApptSlot
    {
        public int ProviderID;
        public DateTime Date;
        public int ShiftID;
        public int Index;      // کدام ظرفیت در این شیفت
        public int StartMin;
        public int EndMin;
        public ApptSlotState State;

        public string Note;
        public ApptBooking Booking;

        /// <summary>
        /// Formatting the time is left to ApptTime.Text, which receives the slot's starting minute.
        /// </summary>
        public string TimeText { get { return ApptTime.Text(StartMin); } }
        /// <summary>
        /// Only a Free slot can be booked. Every other ApptSlotState blocks booking.
        /// </summary>
        public bool Bookable { get { return State == ApptSlotState.Free; } }
    }

    /// <summary>نوبت</summary>
    public sealed class ApptBooking
    {
        public long BookingID { get; set; }

        public long BookingNumber { get; set; }
        public int ProviderID { get; set; }
        public int ShiftID { get; set; }

        public DateTime BookDate { get; set; }
        public int StartMin { get; set; }
        public int EndMin { get; set; }

        public long CustomerID { get; set; }

        public string PersonName { get; set; }
        public string Phone { get; set; }
        public string Service { get; set; }
        public long ProductID { get; set; }

        public byte Status { get; set; }

        public ApptStatus StatusValue
        {
            // The stored byte is cast straight to the enum. An unknown byte still yields an enum
            // value, with no check.
            get { return (ApptStatus)Status; }
        }

        /// <summary>
        /// Whether the booking holds its slot is decided by ApptStatusInfo, not here.
        /// </summary>
        public bool Occupies { get { return ApptStatusInfo.Occupies(Status); } }

        /// <summary>
        /// Only Booked and Arrived count as still open. Every other status, including a finished
        /// one, is closed.
        /// </summary>
        public bool IsOpen { get { return Status == (byte)ApptStatus.Booked || Status == (byte)ApptStatus.Arrived; } }

        public string Notes { get; set; }

        public long InvoiceID { get; set; }
        public long PrevBookingID { get; set; }

        public byte Source { get; set; }
        public string CancelReason { get; set; }
        public DateTime? CancelledAt { get; set; }
        public byte RemindMask { get; set; }
        public short UserID { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }

        public string ProviderName { get; set; }
        public string ProviderMobile { get; set; }
        public string CustomerName { get; set; }
        public string CustomerMob { get; set; }
        public long InvoiceNumber { get; set; }

        public string Display
        {
            get
            {
                // A non-blank linked customer name takes precedence over the typed PersonName. The
                // result is never null.
                if (!string.IsNullOrWhiteSpace(CustomerName)) return CustomerName;
                return PersonName ?? "";
            }
        }

        public string PhoneToUse
        {
            get
            {
                // The booking's own phone wins when it is not blank. Otherwise the customer's
                // mobile is used. Both are trimmed, and an empty string is returned when neither
                // is present.
                if (!string.IsNullOrWhiteSpace(Phone)) return Phone.Trim();
                return (CustomerMob ?? "").Trim();
            }
        }

        public DateTime Start
        {
            // Time of day is dropped before the minutes are added, so a BookDate carrying a time
            // does not shift the result. For example, StartMin 570 gives 09:30 on BookDate.
            get { return BookDate.Date.AddMinutes(StartMin); }
        }

        public DateTime End
        {
            // EndMin is added to midnight, so a value past 1440 lands on the following day.
            get { return BookDate.Date.AddMinutes(EndMin); }
        }
    }

    /// <summary>فهرست انتظار</summary>
    public sealed class ApptWait
    {
        public long WaitID { get; set; }
        public int ProviderID { get; set; }
        public DateTime? WantDate { get; set; }
        public long CustomerID { get; set; }
        public string PersonName { get; set; }
        public string Phone { get; set; }
        public string Note { get; set; }
        public byte State { get; set; }
        public long BookingID { get; set; }
        public short UserID { get; set; }
        public DateTime CreatedAt { get; set; }

        public string ProviderName { get; set; }
        public string CustomerName { get; set; }
        public string CustomerMob { get; set; }

        public string Display
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(CustomerName)) return CustomerName;
                return PersonName ?? "";
            }
        }

        public string PhoneToUse
        {
            get
            {
                // Uses the same preference as ApptBooking.PhoneToUse, written as one conditional:
                // a trimmed Phone if it is not blank, otherwise the trimmed customer mobile or an
                // empty string.
                return string.IsNullOrWhiteSpace(Phone) ? (CustomerMob ?? "").Trim() : Phone.Trim();
            }
        }
    }

    /// <summary>سابقهٔ تغییرات نوبت</summary>
    public sealed class ApptLogRow
    {
        public long LogID { get; set; }
        public long BookingID { get; set; }
        public byte Action { get; set; }
        public string Detail { get; set; }
        public short UserID { get; set; }
        public DateTime At { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>یادآوری/پیام</summary>
    public sealed class ApptEventRow
    {
        public long EventID { get; set; }
        public long BookingID { get; set; }
        public long WaitID { get; set; }
        public long CustomerID { get; set; }
        public byte Kind { get; set; }
        public byte Channel { get; set; }
        public string Phone { get; set; }
        public string Body { get; set; }
        public byte State { get; set; }
        public string Error { get; set; }
        public DateTime CreatedAt { get; set; }

        public string Display { get; set; }
        public long BookingNumber { get; set; }
    }

    /// <summary>درخواست ثبت نوبت</summary>
    public sealed class ApptRequest
    {
        public int ProviderID;
        public DateTime Date;
        public int StartMin;
        public string PersonName = "";
        public string Phone = "";
        public long CustomerID;
        public string Service = "";
        public long ProductID;
        public string Notes = "";

        public byte Source;

        public long PrevBookingID;

        public long IgnoreBookingID;

        public bool AllowPast;
        public short UserID;

        public bool Silent;

        public string ClientKey;
    }

    /// <summary>نتیجهٔ ثبت نوبت</summary>
    public sealed class ApptResult
    {
        public bool Ok;
        public string Error = "";
        public ApptBooking Booking;

        public List<string> Notes = new List<string>();
    }

    public sealed class ApptProviderStat
    {
        public int ProviderID;
        public string Name = "";
        public int Capacity;

        public int Booked;
        public int Done;
        public int Arrived;
        public int CancelledByClient;
        public int CancelledByProvider;
        public int NoShow;
        public int Moved;

        /// <summary>
        /// Cancellations of either kind and Moved are left out of the used capacity. Booked,
        /// Arrived, Done and NoShow all count as taking a place.
        /// </summary>
        public int Used { get { return Booked + Arrived + Done + NoShow; } }

        /// <summary>
        /// Gives a percentage of Capacity. For example, 15 used out of 20 gives 75.0. With no
        /// capacity the result is 0, and it can go above 100 when more are used than the capacity.
        /// </summary>
        public double Fill { get { return Capacity > 0 ? Used * 100.0 / Capacity : 0; } }
    }

    public sealed class ApptDayCount
    {
        public DateTime Date;
        public int Booked;
        public int Capacity;
        public int Cancelled;
    }
}
