/*
 * Runs appointment commands sent from a phone against the shared clsAppt logic, turning each
 * command's JSON data into calls and answering through Done, Reject or Reply. Every command first
 * passes a null check on its data and the appointment availability check for the user, then a
 * switch on the command kind. Book and move use the command id as a client key, so a repeated
 * command finds the booking it already produced through ByKey. When clsAppt refuses a change to an
 * existing booking, the reply carries that booking's current id and status. AfterApptInvoice links
 * an invoice saved from a phone to an appointment, and two small classes hold pairs of account
 * rows and money lines with their checks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;

namespace BellaVan.Classes.Mobile
{
    // ═══════════ نوبت\u200Cدهی به فرمان گوشی ═══════════
    // کارهای نوبت همان clsAppt دسکتاپ است و اینجا فقط ورودی/خروجی فرمان گوشی می\u200Cآید.
    // فرمان تکراری با کلید ClientKey (شمارهٔ فرمان) همان نوبت قبلی را برمی\u200Cگرداند.
    internal static partial class clsMobileCommands
    {
        /// <summary>فرمان نوبت\u200Cدهی گوشی را اجرا می\u200Cکند: ثبت، لغو، جابه\u200Cجایی، تغییر وضعیت و لیست انتظار.</summary>
        private static JObject Appt(Guid id, string kind, string device, short userId, JObject data)
        {
            // A null data object is rejected before anything else, since every branch reads fields
            // from it.
            if (data == null) return Reject(id, kind, device, userId, "داده فرمان خالی است.");
            // acc is built once and used for the module check, for per-command rights and for
            // customer-account checks.
            AccessCheck acc = clsAccess.For(userId);
            // When the module is off or not granted, every kind is rejected here, unknown kinds
            // included.
            if (!clsMobileAppt.Available(acc))
                return Reject(id, kind, device, userId, "نوبت\u200Cدهی در این دفتر روشن نیست یا دسترسی آن به شما داده نشده است.");
            // The "N" format writes the Guid as 32 hex digits without hyphens. This string is the
            // ClientKey passed to clsAppt and searched by ByKey.
            string key = id.ToString("N");
            // label is the office's configured word for a booking and appears only in reply and
            // audit texts.
            string label = ApptSettings.Load().BookingLabel;
            try
            {
                // Each branch returns on its own. Exceptions thrown inside a branch are caught
                // below instead of producing a rejection.
                switch (kind)
                {
                    case "appt.book":
                        {
                            if (!acc.Can("appt.new"))
                                return Reject(id, kind, device, userId, "دسترسی ثبت " + label + " داده نشده است.");
                            // کلید تکراری همان نوبت قبلی را برمی\u200Cگرداند تا یک نوبت دوبار ساخته نشود.
                            ApptBooking dup = ByKey(key);
                            // A duplicate answers Done with the earlier booking's id and number,
                            // without checking the date or customer again.
                            if (dup != null)
                                return Done(id, kind, device, userId, label + " شماره " + dup.BookingNumber, dup.BookingID, dup.BookingNumber);
                            // An unparsable date rejects the command before anything is booked.
                            if (!Day(data["date"], out DateTime date))
                                return Reject(id, kind, device, userId, "تاریخ نادرست است.");
                            // A customerId of zero or less means no linked account, so the
                            // account-access check is skipped.
                            long custId = Long(data["customerId"]);
                            if (custId > 0 && !acc.CanUseAccount(custId))
                                return Reject(id, kind, device, userId, "دسترسی به حساب این شخص داده نشده است.");
                            // Source 1 and AllowPast false are fixed for phone bookings, and the
                            // command key goes in as ClientKey.
                            var res = clsAppt.Book(new ApptRequest
                            {
                                ProviderID = (int)Long(data["providerId"]), Date = date,
                                StartMin = (int)Long(data["start"]), CustomerID = custId,
                                PersonName = StringOf(data["name"]), Phone = StringOf(data["phone"]),
                                Service = StringOf(data["service"]), Notes = StringOf(data["notes"]),
                                Source = 1, AllowPast = false, UserID = userId, ClientKey = key,
                            });
                            if (!res.Ok) return Reject(id, kind, device, userId, res.Error);
                            // The audit entry is written only after a successful booking, and its
                            // reference is the command id, not the booking id.
                            clsAuditLog.Write("ثبت", PhotoMark, id.ToString(),
                                label + " شماره " + res.Booking.BookingNumber + " — فرمان " + kind);
                            return Done(id, kind, device, userId,
                                label + " شماره " + res.Booking.BookingNumber + " (" + clsAppt.Describe(res.Booking) + ")",
                                res.Booking.BookingID, res.Booking.BookingNumber);
                        }
                    case "appt.cancel":
                        {
                            // An entityId of zero or below counts as not found without querying.
                            ApptBooking b = Long(data["entityId"]) > 0 ? clsAppt.GetBooking(Long(data["entityId"])) : null;
                            if (b == null) return Reject(id, kind, device, userId, label + " پیدا نشد؛ همگام\u200Cسازی کنید.");
                            if (b.CustomerID > 0 && !acc.CanUseAccount(b.CustomerID))
                                return Reject(id, kind, device, userId, "دسترسی به حساب این شخص داده نشده است.");
                            // This snapshot of the server's id and status is returned in "current"
                            // when clsAppt refuses, so the phone can correct its copy.
                            var current = new JObject { { "id", b.BookingID }, { "status", (int)b.Status } };
                            // The right is checked only after the booking is found and its
                            // customer passes. A missing booking therefore answers "not found"
                            // even to a user without cancel rights.
                            if (!acc.Can("appt.cancel"))
                                return Reject(id, kind, device, userId, "دسترسی لغو " + label + " داده نشده است.");
                            // A booking already cancelled answers Done again, so a repeated cancel
                            // succeeds. NoShow is excluded here, so a no-show booking still goes
                            // through clsAppt.Cancel.
                            if (ApptStatusInfo.IsCancelled(b.Status) && b.Status != ApptStatusInfo.NoShow)
                                return Done(id, kind, device, userId, label + " شماره " + b.BookingNumber + " لغو شد", b.BookingID, b.BookingNumber);
                            // The provider flag is true only when "by" is exactly "provider"; any
                            // other or missing value passes false.
                            var res = clsAppt.Cancel(b.BookingID, StringOf(data["by"]) == "provider",
                                StringOf(data["reason"]), userId);
                            if (!res.Ok) return Reject(id, kind, device, userId, res.Error, new JObject { { "current", current } });
                            clsAuditLog.Write("حذف", PhotoMark, id.ToString(), "لغو " + label + " شماره " + b.BookingNumber + " — فرمان " + kind);
                            var out_ = Done(id, kind, device, userId, "لغو " + label + " شماره " + b.BookingNumber, b.BookingID, b.BookingNumber);
                            // Notes from clsAppt are copied into a "notes" array only when there
                            // is at least one.
                            if (res.Notes.Count > 0) out_["notes"] = new JArray(res.Notes);
                            return out_;
                        }
                    case "appt.move":
                        {
                            ApptBooking b = Long(data["entityId"]) > 0 ? clsAppt.GetBooking(Long(data["entityId"])) : null;
                            if (b == null) return Reject(id, kind, device, userId, label + " پیدا نشد؛ همگام\u200Cسازی کنید.");
                            if (b.CustomerID > 0 && !acc.CanUseAccount(b.CustomerID))
                                return Reject(id, kind, device, userId, "دسترسی به حساب این شخص داده نشده است.");
                            var current = new JObject { { "id", b.BookingID }, { "status", (int)b.Status } };
                            if (!acc.Can("appt.move"))
                                return Reject(id, kind, device, userId, "دسترسی جابه\u200Cجایی " + label + " داده نشده است.");
                            // جابه\u200Cجایی تکراری با همان کلید همان نتیجه را برمی\u200Cگرداند.
                            ApptBooking already = ByKey(key);
                            // A booking already holding this key means the move ran before. The
                            // reply text keeps b's number, but the ids come from the keyed
                            // booking.
                            if (already != null)
                                return Done(id, kind, device, userId, "جابه\u200Cجایی " + label + " شماره " + b.BookingNumber, already.BookingID, already.BookingNumber);
                            if (!Day(data["date"], out DateTime date))
                                return Reject(id, kind, device, userId, "تاریخ نادرست است.");
                            // providerId صفر یعنی همان کارشناس.
                            int providerId = (int)Long(data["providerId"]) > 0 ? (int)Long(data["providerId"]) : b.ProviderID;
                            // The provider flag and reason follow the same rules as cancel, and
                            // the command key is passed along as well.
                            var res = clsAppt.Move(b.BookingID, providerId, date, (int)Long(data["start"]),
                                StringOf(data["by"]) == "provider", StringOf(data["reason"]), userId, false, key);
                            if (!res.Ok) return Reject(id, kind, device, userId, res.Error, new JObject { { "current", current } });
                            clsAuditLog.Write("اصلاح", PhotoMark, id.ToString(), "جابه\u200Cجایی " + label + " شماره " + b.BookingNumber + " — فرمان " + kind);
                            // The success text describes the booking returned by Move rather than
                            // b, so it reflects the new placement.
                            var out_ = Done(id, kind, device, userId, "جابه\u200Cجایی " + label + " به " + clsAppt.Describe(res.Booking),
                                res.Booking.BookingID, res.Booking.BookingNumber);
                            if (res.Notes.Count > 0) out_["notes"] = new JArray(res.Notes);
                            return out_;
                        }
                    case "appt.status":
                        {
                            ApptBooking b = Long(data["entityId"]) > 0 ? clsAppt.GetBooking(Long(data["entityId"])) : null;
                            if (b == null) return Reject(id, kind, device, userId, label + " پیدا نشد؛ همگام\u200Cسازی کنید.");
                            if (b.CustomerID > 0 && !acc.CanUseAccount(b.CustomerID))
                                return Reject(id, kind, device, userId, "دسترسی به حساب این شخص داده نشده است.");
                            var current = new JObject { { "id", b.BookingID }, { "status", (int)b.Status } };
                            // The number is cut to a byte before the cast, so 300 becomes 44.
                            // Whether the status is allowed is left to SetStatus.
                            var to = (ApptStatus)(byte)Long(data["status"]);
                            // SetStatus signals failure by returning a message and success by
                            // returning null.
                            string err = clsAppt.SetStatus(b.BookingID, to, userId);
                            if (err != null) return Reject(id, kind, device, userId, err, new JObject { { "current", current } });
                            return Done(id, kind, device, userId, label + " شماره " + b.BookingNumber + ": " + ApptStatusInfo.Name((byte)to),
                                b.BookingID, b.BookingNumber);
                        }
                    case "appt.wait.add":
                        {
                            if (!acc.Can("appt.new"))
                                return Reject(id, kind, device, userId, "دسترسی ثبت در لیست انتظار داده نشده است.");
                            DateTime wantDate;
                            // The wanted date is optional: when Day fails, the entry is added with
                            // a null date instead of being rejected.
                            bool hasDate = Day(data["wantDate"], out wantDate);
                            long custId = Long(data["customerId"]);
                            if (custId > 0 && !acc.CanUseAccount(custId))
                                return Reject(id, kind, device, userId, "دسترسی به حساب این شخص داده نشده است.");
                            string err = clsAppt.AddWait(
                                (int)Long(data["providerId"]),
                                hasDate ? (DateTime?)wantDate : null,
                                custId,
                                StringOf(data["name"]), StringOf(data["phone"]),
                                StringOf(data["note"]), userId);
                            // پیش\u200Cتر ثبت شده باشد = موفق.
                            if (err != null && !err.Contains("قبلاً")) return Reject(id, kind, device, userId, err);
                            // Both ids are zero because a wait-list entry creates no booking.
                            return Done(id, kind, device, userId, "ثبت در لیست انتظار", 0, 0);
                        }
                    case "appt.wait.remove":
                        {
                            if (!acc.Can("appt.cancel"))
                                return Reject(id, kind, device, userId, "دسترسی حذف از لیست انتظار داده نشده است.");
                            // RemoveWait's outcome is not examined, so the reply is Done whatever
                            // entityId holds.
                            clsAppt.RemoveWait(Long(data["entityId"]));
                            return Done(id, kind, device, userId, "حذف از لیست انتظار", 0, 0);
                        }
                    default:
                        // Kinds outside the six handled above are rejected, with the kind quoted
                        // in the message.
                        return Reject(id, kind, device, userId, "فرمان نوبت\u200Cدهی ناشناخته است: " + kind);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and answered through Reply with status "error" rather than
                // Reject, and the text says the command will be tried again later.
                clsErrorLog.Write(ex, "فرمان نوبت\u200Cدهی گوشی");
                return Reply(id, "error", "انجام نشد؛ بعداً دوباره تلاش می\u200Cشود: " + ex.Message);
            }
        }

        /// <summary>نوبت با کلید فرمان گوشی.</summary>
        private static ApptBooking ByKey(string key)
        {
            // Finds the first booking row whose ClientKey equals the command key. A result of zero
            // or less means no match, and null is returned.
            long id = ApptDb.ScalarLong("SELECT TOP 1 BookingID FROM dbo.TblApptBooking WHERE ClientKey = @p0", key);
            return id > 0 ? clsAppt.GetBooking(id) : null;
        }

        /// <summary>اگر فاکتور ثبت\u200Cشدهٔ گوشی شناسهٔ نوبت داشته باشد و مجوز نوبت فعال باشد، آن را به نوبت متصل می\u200Cکند.
        /// هر خطا فقط در گزارش می\u200Cماند.</summary>
        private static void AfterApptInvoice(JObject data, JObject result)
        {
            try
            {
                // A missing data object or apptId field gives zero, which ends the method at the
                // next check.
                long apptId = data == null ? 0 : Long(data["apptId"]);
                // The saved invoice's id is read from the "entity" object in the reply built for
                // the invoice command.
                var saved = result == null ? null : result["entity"] as JObject;
                if (apptId <= 0 || saved == null || Long(saved["id"]) <= 0) return;
                // Linking is skipped when the appointment module is not licensed, even if an
                // apptId was sent.
                if (!clsOption.ApptLicensed) return;
                clsAppt.LinkInvoice(apptId, Long(saved["id"]), 0);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "اتصال فاکتور گوشی به نوبت"); }
        }

        /// <summary>
        /// Holds a credit row and its matching debit row from account details, with their position
        /// and any checks attached.
        /// </summary>
        private class MoneyPair
        {
            public int Index;
            public TblAccountDetail Credit;
            public TblAccountDetail Debit;
            /// <summary>
            /// The amount comes from the credit row's Creditor value, so Credit must be set before
            /// Amount is read.
            /// </summary>
            public decimal Amount => Credit.Creditor;
            public bool IsCheck;
            public List<TblCheck> Checks = new List<TblCheck>();
        }

        /// <summary>
        /// One money line with amount, account, bank and kind, optionally tied to an existing pair
        /// through Old.
        /// </summary>
        private class MoneyItem
        {
            public MoneyPair Old;
            public decimal Amount;
            public long AccountId;
            public int BankId;
            public int Kind;
            public string Text = "";
            public List<TblCheck> KeepChecks = new List<TblCheck>();
            /// <summary>
            /// KeepChecks holds existing TblCheck rows and NewChecks holds AiCheck entries; both
            /// start as empty lists, not null.
            /// </summary>
            public List<AiCheck> NewChecks = new List<AiCheck>();
        }
    }
}
