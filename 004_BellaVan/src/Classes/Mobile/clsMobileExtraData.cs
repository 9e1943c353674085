/*
 * Builds JSON objects for mobile endpoints from calendar notes, installment plans, monthly
 * payrolls and customer locations, each returned in a dictionary keyed by id. Every lookup takes a
 * set of ids and returns an empty dictionary when none are given. Ids that are not found, or that
 * the caller may not see, are simply absent from the result. Installments and payrolls need an
 * operation permission from AccessCheck and are also filtered per customer account. EnsureTables
 * can be called first so the backing tables exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Mobile
{
    internal static class clsMobileExtraData
    {
        /// <summary>
        /// Uses the invariant culture so the output is the same on every machine: a four-digit
        /// year, month and day joined by dashes, with the time appended after a literal T in
        /// IsoTime.
        /// </summary>
        private static string Iso(DateTime d) => d.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        private static string IsoTime(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// Builds the comma list for an SQL IN clause, for example ids 3 and 17 give "3,17".
        /// Because the input is long values, the text holds only numbers.
        /// </summary>
        private static string In(IEnumerable<long> ids) => string.Join(",", ids.Select(i => i.ToString(System.Globalization.CultureInfo.InvariantCulture)));

        /// <summary>
        /// Ensure the optional mobile tables exist (idempotent) so the endpoints
        /// can run on a fresh database.
        /// </summary>
        public static void EnsureTables()
        {
            clsInstallment.EnsureSchema();
            clsPayroll.EnsureSchema();
            clsAppt.EnsureSchema();
            // Opening and disposing the calendar-note connection is all this needs to do. No query
            // is run.
            using (clsCalendarNote.Open()) { }
        }

        // ---------------- Calendar notes ----------------

        public static Dictionary<long, JObject> Notes(IEnumerable<long> ids, short userId)
        {
            Dictionary<long, JObject> map = new Dictionary<long, JObject>();
            List<long> list = ids.ToList();
            // Returning here avoids opening a connection and avoids building "IN ()", which SQL
            // Server rejects as a syntax error.
            if (list.Count == 0) return map;
            using (SqlConnection cn = clsCalendarNote.Open())
            using (SqlCommand cmd = new SqlCommand(
                "SELECT NoteID, NoteDate, NoteText, IsDone, RemindAt, RemindState, RemindVia " +
                "FROM dbo.TblCalendarNote WHERE UserID = @user AND NoteID IN (" + In(list) + ")", cn))
            {
                // The user filter means a requested note owned by another user is left out of the
                // map.
                cmd.Parameters.Add("@user", System.Data.SqlDbType.SmallInt).Value = userId;
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        // NoteID is read as a 32-bit int and widened to the long key.
                        long id = r.GetInt32(0);
                        JObject o = new JObject
                        {
                            { "id", id },
                            { "date", Iso(r.GetDateTime(1)) },
                            { "text", r.GetString(2) },
                            { "done", r.GetBoolean(3) }
                        };
                        // The optional reminder fields are added only when the column is not null,
                        // so the JSON key is missing rather than null.
                        if (!r.IsDBNull(4)) o["remindAt"] = IsoTime(r.GetDateTime(4));
                        if (!r.IsDBNull(5)) o["remindState"] = (int)r.GetByte(5);
                        // This is true only when RemindVia equals 4. A null RemindVia gives false.
                        o["phoneOnly"] = !r.IsDBNull(6) && r.GetByte(6) == 4;
                        map[id] = o;
                    }
            }
            return map;
        }

        // ---------------- Installment plans ----------------

        public static Dictionary<long, JObject> Installments(IEnumerable<long> ids, AccessCheck access)
        {
            Dictionary<long, JObject> map = new Dictionary<long, JObject>();
            List<long> list = ids.ToList();
            // A missing permission returns the same empty map as an empty id list.
            if (list.Count == 0 || !access.Can("inv.installment.open")) return map;

            List<InstallmentPlanInfo> plans = BellaVan.Core.Db.Read(db => clsInstallment.Load(db, "p.PlanID IN (" + In(list) + ")"));
            foreach (InstallmentPlanInfo plan in plans)
            {
                // A plan whose customer account the caller cannot use is dropped entirely.
                if (!access.CanUseAccount(plan.CustomerID)) continue;
                JArray rows = new JArray();
                // Rows are emitted in RowNo order whatever order Load returned them in.
                foreach (InstallmentInfo ins in plan.Rows.OrderBy(x => x.RowNo))
                {
                    JObject row = new JObject
                    {
                        { "no", ins.RowNo }, { "due", Iso(ins.DueDate) },
                        { "amount", ins.Amount }, { "principal", ins.PrincipalPart },
                        { "interest", ins.InterestPart }, { "paid", ins.Paid },
                        { "note", ins.Note ?? "" }
                    };
                    if (ins.LastPay.HasValue) row["lastPay"] = Iso(ins.LastPay.Value);
                    rows.Add(row);
                }
                // Null text fields become empty strings, and the customer name is trimmed.
                map[plan.PlanID] = new JObject
                {
                    { "id", plan.PlanID }, { "number", plan.PlanNumber }, { "invoiceId", plan.InvoiceID },
                    { "invoiceNumber", plan.InvoiceNumber }, { "customerId", plan.CustomerID },
                    { "customerName", (plan.CustomerName ?? "").Trim() }, { "date", Iso(plan.PlanDate) },
                    { "invoiceAmount", plan.InvoiceAmount }, { "prePayment", plan.PrePayment },
                    { "principal", plan.Principal }, { "method", plan.MethodText }, { "interval", plan.IntervalText },
                    { "count", plan.InstallmentCount }, { "firstDue", Iso(plan.FirstDue) },
                    { "totalInterest", plan.TotalInterest }, { "totalAmount", plan.TotalAmount },
                    { "graceDays", plan.GraceDays }, { "guarantee", plan.Guarantee ?? "" },
                    { "description", plan.Description ?? "" }, { "rows", rows }
                };
            }
            return map;
        }

        // ---------------- Payroll (monthly) ----------------

        public static Dictionary<long, JObject> Payrolls(IEnumerable<long> ids, AccessCheck access)
        {
            Dictionary<long, JObject> map = new Dictionary<long, JObject>();
            // The set removes duplicate ids and serves the membership test in the filter below.
            HashSet<long> wanted = new HashSet<long>(ids);
            if (wanted.Count == 0 || !access.Can("payroll.open")) return map;

            // All live heads are loaded and then filtered in memory, so an id that is not among
            // them yields no entry.
            foreach (clsPayroll.PayrollHead h in clsPayroll.LiveHeads(0).Where(h => wanted.Contains(h.PayrollID)))
            {
                JArray rows = new JArray();
                foreach (PayrollLine l in clsPayroll.LoadLines(h.PayrollID))
                {
                    // Lines for disallowed accounts are skipped, but the head is still returned.
                    // Its employeeCount and totals come from the head and are not recomputed.
                    if (!access.CanUseAccount(l.CustomerID)) continue;
                    JObject o = new JObject
                    {
                        { "customerId", l.CustomerID }, { "name", (l.Name ?? "").Trim() }, { "code", l.PersonalCode ?? "" },
                        { "workDays", l.WorkDays }, { "absenceDays", l.AbsenceDays }, { "workHours", l.WorkHours },
                        { "overtimeHours", l.OvertimeHours }, { "deficitHours", l.DeficitHours },
                        { "children", l.Children }, { "insured", l.Insured }, { "married", l.Married },
                        { "deductions", l.TotalDeductions }
                    };
                    // Each name in MoneyColumns is looked up as a public field of PayrollLine. It
                    // is added under that name only when such a field exists and is decimal, and
                    // any other name is skipped.
                    foreach (string col in clsPayroll.MoneyColumns)
                    {
                        FieldInfo f = typeof(PayrollLine).GetField(col);
                        if (f != null && f.FieldType == typeof(decimal)) o[col] = (decimal)f.GetValue(l);
                    }
                    rows.Add(o);
                }
                map[h.PayrollID] = new JObject
                {
                    { "id", h.PayrollID }, { "year", h.PYear }, { "month", h.PMonth }, { "docDate", Iso(h.DocDate) },
                    { "number", h.DocumentNumber }, { "description", h.Description ?? "" },
                    { "employeeCount", h.EmployeeCount }, { "totalGross", h.TotalGross }, { "totalNet", h.TotalNet },
                    { "rows", rows }
                };
            }
            return map;
        }

        // ---------------- Customer locations ----------------

        public static Dictionary<long, JArray> Locations(IEnumerable<long> customerIds)
        {
            Dictionary<long, JArray> map = new Dictionary<long, JArray>();
            List<long> list = customerIds.ToList();
            if (list.Count == 0) return map;

            // The query joins location details to their locations for each id subset that Db.ByIds
            // passes in as part.
            var found = BellaVan.Core.Db.ByIds(list, part => BellaVan.Core.Db.Read(db =>
                (from d in db.TblLocationDetails
                 join l in db.TblLocations on d.LocationID equals l.LocationID
                 where part.Contains(d.CustomerID)
                 select new { d.CustomerID, l.LocationName }).ToList()));

            // Per customer, names are trimmed, blanks dropped, duplicates removed and the rest
            // sorted. For example, " North", "North" and "" give ["North"]. A customer with only
            // blank names gets an empty array, while a customer with no rows gets no entry.
            foreach (var g in found.GroupBy(r => r.CustomerID))
                map[g.Key] = new JArray(g.Select(r => (r.LocationName ?? "").Trim())
                                         .Where(n => n.Length > 0)
                                         .Distinct()
                                         .OrderBy(n => n));
            return map;
        }

    }
}
