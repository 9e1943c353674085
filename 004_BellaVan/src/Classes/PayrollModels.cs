using System;
using System.Collections.Generic;

namespace BellaVan.Classes
{
    /// <summary>روش پرداخت حقوق (همان MethodOfSalaryID کارمند)</summary>
    public enum PayMethod
    {
        Hourly = 1,
        Daily = 2,
        Monthly = 3
    }

    /// <summary>نوع روز در جدول تردد (ستون Kind)؛ جای هر نام در PayrollCalc.KindNames همین مقدار است</summary>
    public enum AttendanceKind : byte
    {
        Present = 0,
        Leave = 1,
        Sick = 2,
        Mission = 3,
        UnpaidLeave = 4,
        Absent = 5
    }

    /// <summary>یک روز تردد کارمند؛ ورود و خروج به دقیقه از نیمه‌شب</summary>
    public class AttendanceDay
    {
        public DateTime Date;
        public int? In;
        public int? Out;
        public AttendanceKind Kind;
        public string Note = "";

        /// <summary>دقیقه‌های کار بین ورود و خروج؛ خروج پیش از ورود یعنی شیفت از نیمه‌شب گذشته</summary>
        public int Minutes
        {
            get
            {
                if (!In.HasValue || !Out.HasValue) return 0;
                int m = Out.Value - In.Value;
                return m < 0 ? m + 24 * 60 : m;
            }
        }
    }

    /// <summary>جمع تردد یک کارمند در یک ماه</summary>
    public class AttendanceSummary
    {
        /// <summary>تردد ثبت شده دارد</summary>
        public bool Tracked;
        public int EmployedDays;
        public int UnpaidDays;
        public int PresentDays;
        public int PaidLeaveDays;
        public decimal AbsenceDays;
        public decimal WorkHours;
        public decimal OvertimeHours;
        public decimal NightHours;
        public decimal HolidayHours;
        public decimal DeficitHours;
    }

    /// <summary>
    /// یک سطر فیش حقوق. فیلدهای هم‌نام با clsPayroll.RowDb از جدول TblPayrollRow پر می‌شوند.
    /// </summary>
    public class PayrollLine
    {
        public long CustomerID;
        public int RowNo;
        public string Name = "";
        public string PersonalCode = "";
        public string InsuranceCode = "";
        public string NationalCode = "";
        public PayMethod Method;
        public decimal Rate;
        public decimal OvertimeRate;
        public decimal CoOverTime, CoNight, CoHoliday, CoDelay, CoAbsence;
        public decimal DelayAllowance;
        public bool Include = true;

        // روزها و ساعت‌ها
        public int MonthDays;
        public int EmployedDays;
        public int UnpaidDays;
        public decimal AbsenceDays;
        /// <summary>روزهای کارکرد که کاربر دستی نوشته؛ null یعنی از تردد</summary>
        public decimal? WorkDaysManual;
        public decimal WorkHours, OvertimeHours, NightHours, HolidayHours, DeficitHours;
        public int Children;
        public bool Insured, Married, Tracked;

        // پایه‌های ماه کامل
        public decimal HousingBase, GroceryBase, SeniorityBase, OtherBenefitBase;

        // مبالغ (MoneyColumns)
        public decimal BasePay, OvertimePay, NightPay, HolidayPay, Housing, Grocery, ChildPay, MarriedPay,
            SeniorityPay, OtherBenefit, Bonus, Earnings, DeficitDeduction, AbsenceDeduction, Gross,
            InsuranceBase, EmployeeInsurance, EmployerInsurance, Taxable, Tax, OtherDeduction, Net,
            EydiAccrual, SanavatAccrual;

        /// <summary>مبالغی که کاربر دستی جایگزین کرده، به نام فیلد</summary>
        public readonly Dictionary<string, decimal> Overrides = new Dictionary<string, decimal>();

        /// <summary>روزهای کارکرد: دستی، وگرنه روزهای اشتغال منهای بدون حقوق و غیبت</summary>
        public decimal WorkDays
        {
            get { return WorkDaysManual ?? Math.Max(0, EmployedDays - UnpaidDays - AbsenceDays); }
        }

        /// <summary>جمع کسور سهم کارمند</summary>
        public decimal TotalDeductions
        {
            get { return EmployeeInsurance + Tax + OtherDeduction; }
        }
    }
}
