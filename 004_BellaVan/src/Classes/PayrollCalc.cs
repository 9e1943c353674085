using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace BellaVan.Classes
{
    /// <summary>
    /// محاسبه‌ی حقوق: ماه‌های شمسی، جمع تردد ماه و ریز فیش (کارکرد، اضافه‌کار، شب‌کاری، تعطیل‌کاری،
    /// مزایا، کسر کسری و غیبت، بیمه‌ی سهم کارمند و کارفرما، مالیات پلکانی، عیدی و سنوات).
    /// </summary>
    public static class PayrollCalc
    {
        private static readonly PersianCalendar Pc = new PersianCalendar();

        public static readonly string[] MonthNames =
        {
            "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
            "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند"
        };

        /// <summary>نام هر AttendanceKind؛ جای هر نام همان مقدار نوع است</summary>
        public static readonly string[] KindNames =
        {
            "حاضر", "مرخصی", "استعلاجی", "مأموریت", "مرخصی بدون حقوق", "غیبت"
        };

        public static string MethodName(PayMethod method)
        {
            switch (method)
            {
                case PayMethod.Hourly: return "ساعتی";
                case PayMethod.Daily: return "روزانه";
                default: return "ماهانه";
            }
        }

        // ---------------- Persian months ----------------

        public static DateTime MonthStart(int year, int month) { return new DateTime(year, month, 1, Pc); }

        public static int DaysInMonth(int year, int month) { return Pc.GetDaysInMonth(year, month); }

        public static DateTime MonthEnd(int year, int month) { return MonthStart(year, month).AddDays(DaysInMonth(year, month) - 1); }

        public static string MonthTitle(int year, int month)
        {
            return (month >= 1 && month <= 12 ? MonthNames[month - 1] : month.ToString()) + " " + year.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The Persian month before the one the date falls in.</summary>
        public static void PreviousMonth(DateTime date, out int year, out int month)
        {
            year = Pc.GetYear(date);
            month = Pc.GetMonth(date) - 1;
            if (month < 1) { month = 12; year--; }
        }

        // ---------------- Text ----------------

        /// <summary>Persian and Arabic digits and the Persian decimal sign become Latin.</summary>
        public static string Latin(string text)
        {
            if (string.IsNullOrEmpty(text)) return text ?? "";
            var chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                if (c >= '\u06F0' && c <= '\u06F9') chars[i] = (char)('0' + c - '\u06F0');
                else if (c >= '\u0660' && c <= '\u0669') chars[i] = (char)('0' + c - '\u0660');
                else if (c == '\u066B') chars[i] = '.';
                else if (c == '\u066C') chars[i] = ',';
            }
            return new string(chars);
        }

        /// <summary>Minutes after midnight as "hh:mm"; null gives an empty string.</summary>
        public static string TimeText(int? minutes)
        {
            if (!minutes.HasValue) return "";
            int m = ((minutes.Value % 1440) + 1440) % 1440;
            return (m / 60).ToString("00") + ":" + (m % 60).ToString("00");
        }

        /// <summary>"08:30", "8:30", "830" or "8" as minutes after midnight; null when it is not a time.</summary>
        public static int? ParseTime(string text)
        {
            string t = Latin(text ?? "").Trim().Replace('.', ':').Replace('/', ':');
            if (t.Length == 0) return null;
            int h, m = 0;
            int colon = t.IndexOf(':');
            if (colon >= 0)
            {
                if (!int.TryParse(t.Substring(0, colon), NumberStyles.None, CultureInfo.InvariantCulture, out h)) return null;
                string rest = t.Substring(colon + 1);
                if (rest.Length > 0 && !int.TryParse(rest, NumberStyles.None, CultureInfo.InvariantCulture, out m)) return null;
            }
            else
            {
                int n;
                if (!int.TryParse(t, NumberStyles.None, CultureInfo.InvariantCulture, out n)) return null;
                if (t.Length <= 2) h = n;
                else { h = n / 100; m = n % 100; }
            }
            if (h < 0 || h > 23 || m < 0 || m > 59) return null;
            return h * 60 + m;
        }

        /// <summary>
        /// Minutes of [start, end) inside the night window; end may pass midnight (up to 48 h),
        /// and the window wraps when from is after to (22:00 to 06:00).
        /// </summary>
        public static int NightMinutes(int start, int end, int nightFrom, int nightTo)
        {
            if (end <= start) return 0;
            int total = 0;
            // Night windows of the day before, the day and the day after cover a span up to
            // midnight of the next day.
            for (int day = -1; day <= 1; day++)
            {
                int a = day * 1440 + nightFrom;
                int b = day * 1440 + nightTo + (nightTo <= nightFrom ? 1440 : 0);
                int lo = Math.Max(a, start), hi = Math.Min(b, end);
                if (hi > lo) total += hi - lo;
            }
            return total;
        }

        // ---------------- Attendance ----------------

        /// <summary>
        /// The month's attendance of one employee: days employed inside [from, to], unpaid leave
        /// and absence, hours worked, overtime above the day's normal hours, night and holiday
        /// hours, and the deficit below the normal hours on a day present.
        /// </summary>
        public static AttendanceSummary Summarize(IList<AttendanceDay> days, DateTime from, DateTime to,
            DateTime? dateStart, DateTime? dateEnd, PayrollSettings s, Func<DateTime, bool> isHoliday)
        {
            var sum = new AttendanceSummary();
            DateTime first = from.Date, last = to.Date;
            if (dateStart.HasValue && dateStart.Value.Date > first) first = dateStart.Value.Date;
            if (dateEnd.HasValue && dateEnd.Value.Date < last) last = dateEnd.Value.Date;
            sum.EmployedDays = last >= first ? (last - first).Days + 1 : 0;
            sum.Tracked = days != null && days.Count > 0;
            if (!sum.Tracked) return sum;

            decimal workMinutes = 0, overtime = 0, night = 0, holiday = 0, deficit = 0;
            foreach (var day in days)
            {
                DateTime date = day.Date.Date;
                if (date < first || date > last) continue;
                bool off = isHoliday != null && isHoliday(date);
                decimal normal = off ? 0 : (date.DayOfWeek == DayOfWeek.Thursday ? s.ThursdayHours : s.DailyHours) * 60;
                switch (day.Kind)
                {
                    case AttendanceKind.UnpaidLeave: sum.UnpaidDays++; continue;
                    case AttendanceKind.Absent: sum.AbsenceDays++; continue;
                    case AttendanceKind.Present: sum.PresentDays++; break;
                    default: sum.PaidLeaveDays++; workMinutes += normal; continue;   // paid leave, sick leave, mission
                }
                if (!day.In.HasValue || !day.Out.HasValue)
                {
                    workMinutes += normal;
                    continue;
                }
                int worked = day.Minutes;
                night += NightMinutes(day.In.Value, day.In.Value + worked, s.NightFrom, s.NightTo);
                if (off)
                {
                    holiday += worked;
                    continue;
                }
                workMinutes += Math.Min(worked, normal);
                if (worked > normal) overtime += worked - normal;
                else deficit += normal - worked;
            }
            sum.WorkHours = Math.Round(workMinutes / 60m, 2);
            sum.OvertimeHours = Math.Round(overtime / 60m, 2);
            sum.NightHours = Math.Round(night / 60m, 2);
            sum.HolidayHours = Math.Round(holiday / 60m, 2);
            sum.DeficitHours = Math.Round(deficit / 60m, 2);
            return sum;
        }

        // ---------------- Payslip ----------------

        private static readonly Dictionary<string, FieldInfo> Fields =
            typeof(PayrollLine).GetFields().Where(f => f.FieldType == typeof(decimal)).ToDictionary(f => f.Name);

        /// <summary>
        /// Works out every amount of the line. An amount the user replaced by hand (Overrides)
        /// keeps that value, and what follows it is computed from it.
        /// </summary>
        public static void Compute(PayrollLine l, PayrollSettings s, int decimals)
        {
            Func<decimal, decimal> round = v => Math.Round(v, Math.Max(0, decimals), MidpointRounding.AwayFromZero);
            Func<string, decimal, decimal> set = (name, value) =>
            {
                decimal own;
                decimal v = l.Overrides.TryGetValue(name, out own) ? own : round(value);
                Fields[name].SetValue(l, v);
                return v;
            };

            decimal monthDays = l.MonthDays > 0 ? l.MonthDays : 30;
            decimal workDays = l.WorkDays;
            decimal share = Math.Min(1, Math.Max(0, workDays / monthDays));
            decimal hourRate, dayRate;
            switch (l.Method)
            {
                case PayMethod.Hourly:
                    hourRate = l.Rate;
                    dayRate = l.Rate * s.DailyHours;
                    break;
                case PayMethod.Daily:
                    dayRate = l.Rate;
                    hourRate = s.DayHours > 0 ? l.Rate / s.DayHours : 0;
                    break;
                default:
                    dayRate = l.Rate / monthDays;
                    hourRate = s.MonthHours > 0 ? l.Rate / s.MonthHours : 0;
                    break;
            }
            Func<decimal, decimal, decimal> factor = (own, general) => own > 0 ? own : general;

            decimal basePay = set("BasePay", l.Method == PayMethod.Hourly ? l.Rate * l.WorkHours
                : l.Method == PayMethod.Daily ? l.Rate * workDays : l.Rate * share);
            decimal overtime = set("OvertimePay", l.OvertimeRate > 0 ? l.OvertimeHours * l.OvertimeRate
                : l.OvertimeHours * hourRate * factor(l.CoOverTime, s.OvertimeFactor));
            decimal night = set("NightPay", l.NightHours * hourRate * factor(l.CoNight, s.NightFactor));
            decimal holiday = set("HolidayPay", l.HolidayHours * hourRate * factor(l.CoHoliday, s.HolidayFactor));
            decimal housing = set("Housing", l.HousingBase * share);
            decimal grocery = set("Grocery", l.GroceryBase * share);
            decimal child = set("ChildPay", l.Children * s.ChildAllowance * share);
            decimal married = set("MarriedPay", l.Married ? s.MarriedAllowance * share : 0);
            decimal seniority = set("SeniorityPay", l.SeniorityBase * share);
            decimal other = set("OtherBenefit", l.OtherBenefitBase * share);
            decimal bonus = set("Bonus", l.Bonus);
            decimal earnings = set("Earnings", basePay + overtime + night + holiday + housing + grocery + child + married + seniority + other + bonus);

            decimal deficitHours = Math.Max(0, l.DeficitHours - l.DelayAllowance);
            decimal deficit = set("DeficitDeduction", deficitHours * hourRate * factor(l.CoDelay, 1));
            decimal absence = set("AbsenceDeduction", l.CoAbsence > 0 ? l.AbsenceDays * dayRate * l.CoAbsence : 0);
            decimal gross = set("Gross", earnings - deficit - absence);

            decimal insuranceBase = 0;
            if (l.Insured)
            {
                insuranceBase = gross - (s.HousingInsured ? 0 : housing) - (s.GroceryInsured ? 0 : grocery) - (s.ChildInsured ? 0 : child);
                if (s.InsuranceCap > 0) insuranceBase = Math.Min(insuranceBase, s.InsuranceCap);
                insuranceBase = Math.Max(0, insuranceBase);
            }
            insuranceBase = set("InsuranceBase", insuranceBase);
            decimal employee = set("EmployeeInsurance", insuranceBase * s.EmployeeInsuranceRate / 100);
            set("EmployerInsurance", insuranceBase * s.EmployerInsuranceRate / 100);

            // Two sevenths of the employee's insurance share is free of tax.
            decimal taxable = set("Taxable", Math.Max(0, gross - (s.InsuranceTaxCredit ? employee * 2 / 7 : 0)));
            decimal tax = set("Tax", MonthlyTax(taxable, s.TaxBrackets));
            decimal otherDeduction = set("OtherDeduction", l.OtherDeduction);
            set("Net", gross - employee - tax - otherDeduction);

            // Eydi accrues two months of base pay a year, at most the yearly cap; sanavat one month.
            decimal eydi = s.AccrueEydi ? basePay * 2 / 12 : 0;
            if (s.AccrueEydi && s.EydiCap > 0) eydi = Math.Min(eydi, s.EydiCap / 12);
            set("EydiAccrual", eydi);
            set("SanavatAccrual", s.AccrueSanavat ? basePay / 12 : 0);
        }

        /// <summary>
        /// Tax of one month from yearly brackets: the monthly base times twelve is taxed slab by
        /// slab (UpTo is the top of each slab, 0 for the last), and the year's tax is divided by
        /// twelve.
        /// </summary>
        public static decimal MonthlyTax(decimal monthlyBase, IList<TaxBracket> brackets)
        {
            if (brackets == null || brackets.Count == 0 || monthlyBase <= 0) return 0;
            decimal yearly = monthlyBase * 12, tax = 0, lower = 0;
            foreach (var b in brackets)
            {
                decimal upper = b.UpTo > 0 ? b.UpTo : decimal.MaxValue;
                if (yearly > lower)
                    tax += (Math.Min(yearly, upper) - lower) * b.Rate / 100;
                if (b.UpTo <= 0) break;
                lower = upper;
            }
            return tax / 12;
        }
    }
}
