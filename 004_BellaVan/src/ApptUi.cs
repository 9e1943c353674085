/*
 * Shared helpers for the appointment screens. They provide fixed colours and button glyphs, and
 * format numbers, dates and waiting-list entries. Small dialogs pick a customer or ask for a
 * reason, and grid rows and day-calendar slot buttons are styled by booking status. Status colours
 * and names come from ApptStatusInfo and date text from clsInstallment, so every screen that uses
 * these helpers shows status and dates the same way. Nothing here holds changing state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>ابزارهای مشترک رابط کاربری نوبت\u200cدهی.</summary>
    internal static class ApptUi
    {
        /// <summary>نشانه\u200cهای قلمیِ دکمه\u200cها.</summary>
        public const string GlyphCalendar = "\uE787";
        public const string GlyphClock = "\uE823";
        public const string GlyphPeople = "\uE716";
        public const string GlyphCancel = "\uE711";
        public const string GlyphPrint = "\uE749";
        public const string GlyphBell = "\uEA8F";
        public const string GlyphSettings = "\uE713";
        public const string GlyphList = "\uE8FD";
        public const string GlyphAdd = "\uE710";
        public const string GlyphSwap = "\uE8AB";

        // رنگ اصلی و زمینهٔ ملایم آن
        public static readonly Color Accent = Color.FromArgb(14, 116, 144);
        public static readonly Color AccentSoft = Color.FromArgb(236, 254, 255);

        /// <summary>رنگ خانه\u200cهای بازهٔ کاری تقویم روزانه/هفتگی.</summary>
        public static readonly Color FreeBack = Color.White;
        /// <summary>
        /// Background for past and out-of-range slots.
        /// </summary>
        public static readonly Color PastBack = Color.FromArgb(243, 244, 246);
        /// <summary>
        /// Background for closed (off) slots.
        /// </summary>
        public static readonly Color OffBack = Color.FromArgb(254, 243, 199);

        /// <summary>
        /// Current user id narrowed to short, the form passed to the clsAppt calls.
        /// </summary>
        public static short UserId { get { return (short)clsPublic.shortUserID; } }

        public static string Date(DateTime d) { return clsInstallment.Date(d); }

        /// <summary>تاریخ همراه با نام روز هفته.</summary>
        public static string DateWithDay(DateTime d)
        {
            return ApptTime.DayName(d.DayOfWeek) + " " + Date(d);
        }

        /// <summary>عدد را با رقم\u200cهای فارسی می\u200cدهد (شماره نوبت و...).</summary>
        public static string Num(long v)
        {
            // Invariant formatting adds no group separators before the digits are converted, so
            // 1234 prints as four converted digits rather than 1,234.
            return clsDigits.Convert(v.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>انتخاب / ثبت شخص از طریق همان جستجوی آشنای سامانه (حالت انتخاب).</summary>
        public static TblCustomer PickCustomer(IWin32Window owner, string title)
        {
            // The customer search form is reused with its title replaced; null comes back when the
            // dialog is not confirmed with OK or no customer was chosen.
            using (var frm = new frmSearchCustomer(false))
            {
                frm.lblTitr.Text = title;
                if (frm.ShowDialog(owner) == DialogResult.OK)
                    if (frm.TblCustomerInstance != null) return frm.TblCustomerInstance;
            }
            return null;
        }

        /// <summary>یک متن کوتاه می\u200cپرسد (علت لغو).</summary>
        public static string AskReason(IWin32Window owner, string caption, string message)
        {
            // Passes the input box result through unchanged, starting from an empty default.
            return AppInputBox.Show(owner, caption, message, "");
        }

        /// <summary>نام وضعیت یک نوبت — به\u200cجای کد عددی در رابط کاربری.</summary>
        public static string StatusText(ApptBooking b)
        {
            return ApptStatusInfo.Name(b.Status);
        }

        /// <summary>ردیف لیست نوبت\u200cها را به رنگ وضعیت درمی\u200cآورد تا در یک نگاه بفهمی جریان چیست.</summary>
        public static void StyleRow(DataGridViewRow row, ApptBooking b)
        {
            var s = ApptStatusInfo.Color(b.Status);
            // Cancelled bookings get muted grey text and all others the standard ink; the status
            // background is applied either way.
            row.DefaultCellStyle.ForeColor = ApptStatusInfo.IsCancelled(b.Status)
                ? Color.FromArgb(120, 113, 108) : CheckFormKit.Ink;
            row.DefaultCellStyle.BackColor = ApptStatusInfo.Back(b.Status);
            // The status cell is coloured and bolded only when the row's grid has a column named
            // clmStatus; grids without it keep only the row-level style.
            if (row.Cells.Count > 0 && row.DataGridView != null
                && row.DataGridView.Columns.Contains("clmStatus"))
            {
                row.Cells["clmStatus"].Style.ForeColor = s;
                row.Cells["clmStatus"].Style.Font = CheckFormKit.Bold(9F);
            }
        }

        #region تقویم روزانه

        /// <summary>ساخت دکمهٔ یک خانهٔ بازهٔ زمانی در تقویم روزانه به رنگ وضعیت آن.</summary>
        public static Button SlotButton(ApptSlot slot, bool selected)
        {
            // Each button carries its slot in Tag, so click handlers can recover the slot from the
            // sender.
            var btn = new Button
            {
                Width = 118, Height = 62,
                FlatStyle = FlatStyle.Flat,
                RightToLeft = RightToLeft.Yes,
                Margin = new Padding(5),
                Font = CheckFormKit.Regular(9F),
                TextAlign = ContentAlignment.MiddleCenter,
                Tag = slot,
                UseVisualStyleBackColor = false
            };
            btn.FlatAppearance.BorderSize = 1;

            string stateText;
            Color back, fore, border;
            // The slot state sets the label and the three colours; a selected free slot is filled
            // with the accent colour.
            switch (slot.State)
            {
                case ApptSlotState.Free:
                    stateText = "آزاد";
                    back = selected ? Accent : FreeBack;
                    fore = selected ? Color.White : CheckFormKit.Ink;
                    border = selected ? Accent : Color.FromArgb(148, 163, 184);
                    break;
                case ApptSlotState.Taken:
                    // A taken slot without booking details shows a generic full label and uses the
                    // Booked status colours.
                    stateText = slot.Booking == null ? "پر" : Short(slot.Booking.Display, 14);
                    var st = slot.Booking == null ? (byte)ApptStatus.Booked : slot.Booking.Status;
                    back = ApptStatusInfo.Back(st);
                    fore = ApptStatusInfo.Color(st);
                    border = fore;
                    break;
                case ApptSlotState.Off:
                    // Off slots show their note, or a default closed label, cut to 14 characters.
                    stateText = Short(string.IsNullOrEmpty(slot.Note) ? "تعطیل" : slot.Note, 14);
                    back = OffBack;
                    fore = CheckFormKit.WarnInk;
                    border = Color.FromArgb(245, 158, 11);
                    break;
                case ApptSlotState.TooFar:
                    stateText = "خارج از بازه";
                    back = PastBack;
                    fore = CheckFormKit.Muted;
                    border = Color.FromArgb(203, 213, 225);
                    break;
                // Any other state is shown as past.
                default:
                    stateText = "گذشته";
                    back = PastBack;
                    fore = CheckFormKit.Muted;
                    border = Color.FromArgb(203, 213, 225);
                    break;
            }
            btn.Text = slot.TimeText + Environment.NewLine + stateText;
            btn.BackColor = back;
            btn.ForeColor = fore;
            btn.FlatAppearance.BorderColor = border;
            return btn;
        }

        /// <summary>کوتاه کردن متن برای نمایش در خانهٔ تقویم.</summary>
        public static string Short(string text, int max)
        {
            text = (text ?? "").Trim();
            // Longer text keeps max - 1 characters plus an ellipsis, so the result is exactly max
            // long: a 20-character name with max 14 becomes 13 characters and the ellipsis.
            return text.Length > max ? text.Substring(0, max - 1) + "…" : text;
        }
        #endregion

        /// <summary>مشخصات یک نفر در لیست انتظار برای نمایش در فهرست.</summary>
        public static string WaitText(ApptWait w)
        {
            // Joins the name, the phone when present, and either the wanted date or an any-day
            // label when the request has no date.
            return w.Display
                + (string.IsNullOrWhiteSpace(w.PhoneToUse) ? "" : " - " + w.PhoneToUse)
                + (w.WantDate.HasValue ? " - " + Date(w.WantDate.Value) : " - هر روز");
        }
    }
}
