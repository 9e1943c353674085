/*
 * Runs the user-facing appointment actions. Each public method checks a permission key through
 * clsAccess.Demand where one applies, validates the booking's state, and gathers choices through
 * message boxes, input boxes or modal forms. It then hands the change to clsAppt or clsApptNotify
 * and shows any returned error to the user. Methods that return a booking or a bool tell the
 * caller whether anything changed, and null or false means refused, invalid or abandoned. Cancel
 * can lead to OfferReplace, which can lead to Replace, so a cancellation can end with a waiting
 * person booked into the freed slot and a receipt printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// کارهای روی نوبت\u200cها (ایجاد، جابه\u200cجایی، لغو، جایگزینی، پیام، فاکتور و...)؛
    /// کارهایی که مجوز مستقل دارند همین\u200cجا مجوزشان بررسی می\u200cشود.
    /// </summary>
    internal static class ApptActions
    {
        /// <summary>
        /// Permission keys passed to clsAccess.Demand; when Demand returns false the action stops
        /// before showing any form or changing data.
        /// </summary>
        public const string KeyOpen = "appt.open";
        public const string KeyNew = "appt.new";
        public const string KeyCancel = "appt.cancel";
        public const string KeyMove = "appt.move";
        public const string KeyInvoice = "appt.invoice";
        public const string KeySettings = "appt.settings";

        /// <summary>ایجاد یک نوبت تازه. خروجی: نوبت ساخته\u200cشده یا null در صورت انصراف.</summary>
        public static ApptBooking NewBooking(IWin32Window owner, int providerId, DateTime date, int startMin, TblCustomer customer)
        {
            if (!clsAccess.Demand(KeyNew, owner)) return null;
            // The method returns the form's Result after the dialog closes, whichever way it was
            // closed.
            using (var frm = new frmApptBooking(providerId, date, startMin, customer))
            {
                frm.ShowDialog(owner);
                return frm.Result;
            }
        }

        /// <summary>جابه\u200cجایی یک نوبت - همان فرم ثبت نوبت، با نوبت موجود.</summary>
        public static ApptBooking Move(IWin32Window owner, ApptBooking b)
        {
            if (!clsAccess.Demand(KeyMove, owner)) return null;
            // Only open bookings can be moved (the message names reserved or present ones); any
            // other status gets an information box and null.
            if (!b.IsOpen)
            {
                AppMessageBox.Show(owner, "فقط " + ApptText.Booking + " رزرو یا حاضر قابل جابه\u200cجایی است.", "جابه\u200cجایی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            // Passing the existing booking, instead of provider, date and start minute, makes the
            // booking form work on that booking.
            using (var frm = new frmApptBooking(b))
            {
                frm.ShowDialog(owner);
                return frm.Result;
            }
        }

        /// <summary>لغو با پرسیدن علت و صاحب لغو. پس از لغو، اگر جایگزینی خودکار خاموش باشد، جایگزینی از لیست انتظار را پیشنهاد می\u200cکند.</summary>
        public static bool Cancel(IWin32Window owner, ApptBooking b)
        {
            if (!clsAccess.Demand(KeyCancel, owner)) return false;
            if (!b.IsOpen)
            {
                AppMessageBox.Show(owner, "این " + ApptText.Booking + " قابل لغو نیست (" + ApptStatusInfo.Name(b.Status) + ").", "لغو", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Three-way choice: Yes means the client asked, No means the provider cancelled, and
            // Cancel aborts. The third button is the default, so pressing Enter does not cancel
            // the booking.
            var by = AppMessageBox.ShowChoice(owner,
                ApptText.Booking + " شماره " + ApptUi.Num(b.BookingNumber) + " (" + b.Display + " - " + clsAppt.Describe(b) + ") لغو شود؟\n\nلغو از طرف چه کسی است؟",
                "لغو " + ApptText.Booking, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button3,
                "به درخواست " + ApptText.Client, "از طرف " + ApptText.Provider, "انصراف");
            if (by == DialogResult.Cancel) return false;
            // A null reason means the input box was dismissed and aborts the cancel; an empty
            // string is accepted because the reason is optional.
            var reason = ApptUi.AskReason(owner, "علت لغو", "علت لغو (اختیاری؛ در پیام به " + ApptText.Client + " می\u200cآید):");
            if (reason == null) return false;
            // The second argument is true only when the provider side was chosen
            // (DialogResult.No).
            var res = clsAppt.Cancel(b.BookingID, by == DialogResult.No, reason, ApptUi.UserId);
            if (!res.Ok)
            {
                AppMessageBox.Show(owner, res.Error, "لغو", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Notes returned by the cancel, such as waiting-list outcomes, are shown together, one
            // per line.
            if (res.Notes.Count > 0)
                AppMessageBox.Show(owner, string.Join("\n", res.Notes), "لیست انتظار", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // در حالت خودکار، پیشنهاد دستی جایگزینی نمایش داده نمی\u200cشود.
            if (!ApptSettings.Current.AutoReplace) OfferReplace(owner, b);
            return true;
        }

        /// <summary>
        /// اگر نفرِ منتظر برای این روز هست، عرضه می\u200cکند تا یکی به جای نوبتِ لغوشده بنشیند.
        /// در صورت قبول و ثبت، true برمی\u200cگرداند.
        /// </summary>
        public static bool OfferReplace(IWin32Window owner, ApptBooking freed)
        {
            // A freed slot whose end time has already passed is not offered, so no replacement is
            // booked into the past.
            if (freed.End <= DateTime.Now) return false; // بازهٔ گذشته را کسی نمی\u200cخواهد
            var waiters = clsAppt.WaitersFor(freed.ProviderID, freed.BookDate);
            if (waiters.Count == 0) return false;
            if (AppMessageBox.Show(owner,
                    ApptUi.Num(waiters.Count) + " نفر در لیست انتظار " + freed.ProviderName + " هستند.\n\n"
                    + "یکی از آن\u200cها جایگزین " + ApptText.Booking + " خالی\u200cشده (" + clsAppt.Describe(freed) + ") شود؟",
                    "جایگزینی", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;
            // Reached only after the user answers Yes; the freed slot's provider, date and start
            // minute are reused for the new booking.
            return Replace(owner, freed.ProviderID, freed.BookDate, freed.StartMin, waiters);
        }

        /// <summary>انتخاب یک نفر از فهرست انتظار و جایگزینی\u200cفوری او در این بازهٔ زمانی.</summary>
        public static bool Replace(IWin32Window owner, int providerId, DateTime date, int startMin, List<ApptWait> waiters)
        {
            // The displayed list is built in the same order as waiters, so the returned index maps
            // straight back to the ApptWait; a negative value means nothing was chosen.
            int idx = frmApptPick.Pick(owner, "انتخاب جایگزین", "کدام نفر جایگزین شود؟",
                waiters.Select(w => ApptUi.WaitText(w)).ToList());
            if (idx < 0) return false;
            var r = clsAppt.ReplaceWith(waiters[idx], providerId, date, startMin, ApptUi.UserId, true);
            if (!r.Ok)
            {
                AppMessageBox.Show(owner, r.Error, "جایگزینی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            AppMessageBox.Show(owner, "«" + waiters[idx].Display + "» با شماره " + ApptUi.Num(r.Booking.BookingNumber)
                + " جایگزین شد و پیام تأیید برایش رفت.", "جایگزینی", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // With ReceiptMode 1 the new booking's receipt goes to the print dialog without a
            // preview.
            if (ApptSettings.Current.ReceiptMode == 1) ApptPrint.PrintReceipt(r.Booking, false);
            return true;
        }

        /// <summary>
        /// clsAppt.SetStatus returns null on success or an error text; the text is shown and the
        /// method returns false.
        /// </summary>
        public static bool SetStatus(IWin32Window owner, ApptBooking b, ApptStatus status)
        {
            var err = clsAppt.SetStatus(b.BookingID, status, ApptUi.UserId);
            if (err != null)
            {
                AppMessageBox.Show(owner, err, "وضعیت", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        public static void Receipt(ApptBooking b)
        {
            ApptPrint.PrintReceipt(b, false);
        }

        /// <summary>پیام دستی به یک نوبت - با پیش\u200cنمایشِ همان الگوی یادآوری.</summary>
        public static void Message(IWin32Window owner, ApptBooking b)
        {
            // The suggested text is the reminder template filled in for this booking, so the user
            // edits a preview instead of starting blank.
            var def = clsApptNotify.Text(ApptSettings.Current.TextReminder, b, null, null);
            string text = AppInputBox.Show(owner, "پیام به " + ApptText.Client,
                "متن پیام (به " + (string.IsNullOrWhiteSpace(b.PhoneToUse) ? "شماره\u200cی ثبت\u200cنشده" : b.PhoneToUse) + "):", def);
            // A dismissed or blank input sends nothing.
            if (text == null || text.Trim().Length == 0) return;
            var r = clsApptNotify.SendManual(b, text, true);
            // When nothing was queued and no problem text came back, the method ends without any
            // message.
            if (r.Queued > 0)
                AppMessageBox.Show(owner, "پیام در صف ارسال " + string.Join(" و ", r.Channels) + " قرار گرفت.", "پیام", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else if (!string.IsNullOrEmpty(r.Problem))
                AppMessageBox.Show(owner, r.Problem, "پیام", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>فرم فاکتورِ این نوبت را باز می\u200cکند تا اصلاح و ثبت شود.</summary>
        public static void Invoice(IWin32Window owner, ApptBooking b)
        {
            if (!clsAccess.Demand(KeyInvoice, owner)) return;
            // A booking carries only one invoice; a positive InvoiceID means one exists, so its
            // number is shown instead.
            if (b.InvoiceID > 0)
            {
                AppMessageBox.Show(owner, "برای این " + ApptText.Booking + " قبلاً فاکتور شماره " + ApptUi.Num(b.InvoiceNumber) + " صادر شده است.", "فاکتور",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The invoice needs a customer record, so a booking with only a typed name (CustomerID
            // zero or less) is refused.
            if (b.CustomerID <= 0)
            {
                AppMessageBox.Show(owner, ApptText.Client + " از فهرست اشخاص انتخاب نشده است. برای صدور فاکتور ابتدا او را به فهرست اشخاص اضافه و با ویرایش " + ApptText.Booking + " انتخاب کنید.",
                    "فاکتور", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The invoice form is shown without an owner and is not disposed here; once shown it
            // stays open independently.
            frmInvoice.ForAppointment(b).Show(); // غیرمدال باز می\u200cشود
        }

        /// <summary>
        /// Opens the booking details as a modal dialog by ID and disposes it when it closes.
        /// </summary>
        public static void Details(IWin32Window owner, long bookingId)
        {
            using (var frm = new frmApptDetails(bookingId)) frm.ShowDialog(owner);
        }
    }
}
