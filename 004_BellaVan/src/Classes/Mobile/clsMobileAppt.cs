using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// Getting appointments - the payload the web screen renders: the setup, the bookings and the waits.
    /// Read only.
    /// </summary>
    static class clsMobileAppt
    {
        /// <summary>A live booking joined to the names the screen shows - the provider resolved through the provider and the person, the invoice number resolved.</summary>
        const string BookingSelect = "SELECT b.BookingID, b.BookingNumber, b.ProviderID, b.ShiftID, CAST(b.BookDate AS datetime) AS BookDate, b.StartMin, b.EndMin, b.CustomerID, b.PersonName, b.Phone, b.Service, b.ProductID, b.Status, b.Notes, b.InvoiceID, b.PrevBookingID, b.Source, b.CancelReason, b.CancelledAt, b.RemindMask, b.UserID, b.CreatedAt, b.UpdatedAt, ISNULL(s.SalesManName, N'') AS ProviderName, ISNULL(s.SalesManMob, N'') AS ProviderMobile, ISNULL(c.CustomerName, N'') AS CustomerName, ISNULL(c.CustomerMob, N'') AS CustomerMob, ISNULL(i.DocumentNumber, 0) AS InvoiceNumber FROM dbo.TblApptBooking b LEFT JOIN dbo.TblApptProvider p ON p.ProviderID = b.ProviderID LEFT JOIN dbo.TblSalesMan s ON s.SalesManID = p.SalesManID LEFT JOIN dbo.TblCustomer c ON c.CustomerID = b.CustomerID AND b.CustomerID > 0 LEFT JOIN dbo.TblInvoice i ON i.InvoiceID = b.InvoiceID AND b.InvoiceID > 0";

        /// <summary>A date as a local calendar day - never UTC, or a booking from a day east of it lands a day early for the screen.</summary>
        static string Iso(DateTime d)
        {
            return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>A stamp with its time.</summary>
        static string IsoTime(DateTime d)
        {
            return d.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Any exception from the licence flag or the permission check counts as unavailable, so
        /// every list below returns empty instead of failing.
        /// </summary>
        public static bool Available(AccessCheck access)
        {
            try { return clsOption.ApptLicensed && access.Can("appt.open"); }
            catch (Exception) { return false; }
        }

        /// <summary>The screen's configuration (setup response) - the providers with their shifts, the closures, the holidays and what the user may do.</summary>
        public static Dictionary<long, JObject> Setup(IEnumerable<long> ids, AccessCheck access)
        {
            var o = new Dictionary<long, JObject>();
            // Only whether any id was asked matters here; the ids themselves are never read, and
            // the whole setup goes under key 1.
            if (!ids.Any() || !Available(access)) return o;

            ApptSettings set = ApptSettings.Load();
            JArray providers = new JArray();
            foreach (ApptProvider p in clsAppt.LoadProviders(false))
            {
                JArray shifts = new JArray();
                foreach (ApptShift s in p.Shifts)
                    shifts.Add(new JObject { { "id", s.ShiftID }, { "weekDay", s.WeekDay }, { "start", s.StartMin }, { "end", s.EndMin }, { "capacity", s.Capacity }, { "title", s.Title ?? "" } });
                providers.Add(new JObject { { "id", p.ProviderID }, { "salesManId", p.SalesManID }, { "name", p.Name ?? "" }, { "mobile", p.Mobile ?? "" }, { "active", p.Active }, { "advanceDays", p.AdvanceDays }, { "minNotice", p.MinNoticeMin }, { "title", p.Title ?? "" }, { "productId", p.ProductID }, { "shifts", shifts } });
            }

            /* the closures - only from yesterday on */
            JArray offs = new JArray();
            // The day before today is included, so a closure that runs through today is still
            // sent.
            foreach (ApptOff f in clsAppt.LoadAllOffs(DateTime.Today.AddDays(-1)))
                offs.Add(new JObject { { "id", f.OffID }, { "providerId", f.ProviderID }, { "from", Iso(f.FromDate) }, { "to", Iso(f.ToDate) }, { "start", f.StartMin.HasValue ? (JToken)f.StartMin.Value : JValue.CreateNull() }, { "end", f.EndMin.HasValue ? (JToken)f.EndMin.Value : JValue.CreateNull() }, { "reason", f.Reason ?? "" } });

            /* the days an office closes - from yesterday to 120 days ahead, so the screen paints them as closed */
            JArray holiday = new JArray();
            // The window covers 122 days, from -1 to 120 inclusive. With SkipHolidays off, the
            // array goes out empty, not absent.
            if (set.SkipHolidays)
                for (int i = -1; i <= 120; i++)
                {
                    string title = clsAppt.HolidayTitle(DateTime.Today.AddDays(i), set);
                    if (title != null)
                        holiday.Add(new JObject { { "date", Iso(DateTime.Today.AddDays(i)) }, { "title", title } });
                }

            // Key 1 is the only entry ever produced, whatever ids were asked.
            o[1L] = new JObject
            {
                { "id", 1L },
                { "labels", new JObject { { "booking", set.BookingLabel }, { "provider", set.ProviderLabel }, { "client", set.ClientLabel } } },
                { "providers", providers },
                { "offs", offs },
                { "holidays", holiday },
                { "allowPast", set.AllowPast },
                { "can", new JObject { { "new", access.Can("appt.new") }, { "move", access.Can("appt.move") }, { "cancel", access.Can("appt.cancel") }, { "invoice", access.Can("appt.invoice") }, { "invoiceOpen", true } } }
            };
            return o;
        }
        /* ----------------------------------- bookings ---------------------------------- */

        /// <summary>The bookings asked by id - a booking of a person the user may not use here is left out, the rule every list of this file keeps.</summary>
        public static Dictionary<long, JObject> Bookings(IEnumerable<long> ids, AccessCheck access)
        {
            var o = new Dictionary<long, JObject>();
            // Materialised once, because the ids are both counted and written into the query.
            var wanted = ids.ToList();
            if (wanted.Count == 0 || !Available(access)) return o;

            /* only the last 90 days */
            DateTime from = DateTime.Today.AddDays(-90);
            // The 90-day floor is applied in SQL, so an asked id older than that is silently
            // absent from the result, not reported.
            var rows = ApptDb.Query<ApptBooking>(BookingSelect + " WHERE b.BookingID IN (" + ApptDb.In(wanted) + ") AND b.BookDate >= @p0", from.Date);
            foreach (ApptBooking b in rows)
            {
                // A booking with no person (CustomerID 0 or below) skips the account check and is
                // always returned.
                if (b.CustomerID > 0 && !access.CanUseAccount(b.CustomerID)) continue;
                // Keyed by BookingID, so asking for the same id twice still yields one entry.
                o[b.BookingID] = new JObject
                {
                    { "id", b.BookingID }, { "number", b.BookingNumber },
                    { "providerId", b.ProviderID }, { "providerName", b.ProviderName ?? "" },
                    { "date", Iso(b.BookDate) }, { "start", b.StartMin }, { "end", b.EndMin },
                    { "customerId", b.CustomerID }, { "name", b.Display }, { "phone", b.PhoneToUse },
                    { "service", b.Service ?? "" }, { "notes", b.Notes ?? "" },
                    { "status", (int)b.Status }, { "invoiceId", b.InvoiceID }, { "invoiceNumber", b.InvoiceNumber },
                    { "prevId", b.PrevBookingID }, { "cancelReason", b.CancelReason ?? "" },
                    { "createdAt", IsoTime(b.CreatedAt) }, { "source", (int)b.Source }
                };
            }
            return o;
        }
        /* ----------------------------------- waitlist ---------------------------------- */

        /// <summary>The waits asked by id, created in the last 90 days - their provider and the person resolved the same way the office's own list builds them.</summary>
        public static Dictionary<long, JObject> Waits(IEnumerable<long> ids, AccessCheck access)
        {
            var o = new Dictionary<long, JObject>();
            var wanted = ids.ToList();
            if (wanted.Count == 0 || !Available(access)) return o;

            // Filtered in memory after loading every wait. The 90-day window here is on CreatedAt,
            // not on the wanted date.
            foreach (ApptWait w in clsAppt.LoadWaits().Where(x => wanted.Contains(x.WaitID) && x.CreatedAt >= DateTime.Today.AddDays(-90)))
            {
                if (w.CustomerID > 0 && !access.CanUseAccount(w.CustomerID)) continue;
                var j = new JObject
                {
                    { "id", w.WaitID }, { "providerId", w.ProviderID },
                    { "customerId", w.CustomerID }, { "name", w.Display }, { "phone", w.PhoneToUse },
                    { "note", w.Note ?? "" }, { "state", (int)w.State }, { "bookingId", w.BookingID },
                    { "createdAt", IsoTime(w.CreatedAt) }
                };
                // With no wanted date, the key is omitted, so the screen must treat a missing
                // wantDate as none.
                if (w.WantDate.HasValue) j["wantDate"] = Iso(w.WantDate.Value);
                o[w.WaitID] = j;
            }
            return o;
        }
    }
}
