/*
 * Plain data holders for payroll: company-wide settings (allowances, work calendar, overtime,
 * night and holiday factors, insurance and tax rates, ledger accounts), a list of tax brackets,
 * and per-employee details whose nullable amounts override the general ones. The only logic is the
 * emptiness check on the settings.
 */
namespace BellaVan.Classes
{
    public sealed class TaxBracket
    {
        public decimal UpTo;   // سقف پایه سالانه شامل این شیب؛ ۰ برای شیب آخر
        public decimal Rate;   // درصد
    }

    public sealed class PayrollSettings
    {
        /// <summary>
        /// True only when housing, grocery and child allowance are all zero and no tax bracket
        /// exists; every other field is ignored, so a nonzero MarriedAllowance or a changed
        /// calendar still counts as empty.
        /// </summary>
        public bool LooksEmpty { get { return Housing == 0 && Grocery == 0 && ChildAllowance == 0 && TaxBrackets.Count == 0; } }

        public decimal Housing;
        public decimal Grocery;
        public decimal ChildAllowance;
        public decimal MarriedAllowance;
        public bool ChildInsured;
        public decimal InsuranceCap;
        public bool AccrueEydi;
        public bool AccrueSanavat;
        public decimal EydiCap;

        // تقویم کار
        public decimal MonthHours = 220;
        public decimal DayHours = 7.33m;
        public decimal DailyHours = 8;
        public decimal ThursdayHours = 4;
        /// <summary>
        /// Night bounds are minutes after midnight (22*60 = 1320, 6*60 = 360); since NightFrom is
        /// greater than NightTo, the night window runs across midnight.
        /// </summary>
        public int NightFrom = 22 * 60;
        public int NightTo = 6 * 60;
        public decimal OvertimeFactor = 1.4m;
        public decimal NightFactor = 0.35m;
        public decimal HolidayFactor = 1.4m;
        public bool HousingInsured = true;
        public bool GroceryInsured = true;

        // ریز بیمه و مالیات
        public decimal EmployeeInsuranceRate = 7;
        public decimal EmployerInsuranceRate = 23;
        public bool InsuranceTaxCredit = true;
        public System.Collections.Generic.List<TaxBracket> TaxBrackets = new System.Collections.Generic.List<TaxBracket>();

        // کتابداری
        public long ExpenseAccount;
        public long EmployerExpenseAccount;
        public long InsurancePayableAccount;
        public long TaxPayableAccount;
        public long OtherDeductionAccount;
        public long EydiExpenseAccount;
        public long EydiReserveAccount;
        public long SanavatExpenseAccount;
        public long SanavatReserveAccount;
    }

    public sealed class PayrollEmployeeInfo
    {
        public long CustomerID;
        public int Children;
        public bool Married;
        // NULL: از رابطه کلی استفاده می‌شود
        public decimal? Housing;
        public decimal? Grocery;
        public decimal Seniority;
        public decimal OtherBenefit;
        public decimal FixedDeduction;
        public bool Insured = true;
    }
}
