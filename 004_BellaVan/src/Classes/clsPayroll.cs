/*
 * Handles payroll data: it creates the four payroll tables on first use for each connection, keeps
 * the payroll settings in the option table, and reads employees and their daily attendance. It
 * builds one computed line per employee for a month and posts a saved payroll as one balanced
 * accounting document, a head record and one row record per line. BuildLines runs the employee and
 * attendance reads through PayrollCalc.Summarize, NewLine, Apply and PayrollCalc.Compute. Save
 * passes the lines through DocumentRows and InsertRow, and LoadLines reads the rows back by
 * reflection over the same MoneyColumns names. The only static state is the connection string the
 * schema was last ensured for. Save, Delete and the attendance writers run on Db.Shared, and Save
 * refuses any document row whose account is still 0, which EnsureAccounts fills in beforehand.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Transactions;
using BellaVan.Core;

namespace BellaVan.Classes
{
    public static class clsPayroll
    {
        /// <summary>
        /// These table names are public. AttendanceTable is the name handed to the recycle-bin
        /// archive before attendance rows are deleted, so it must stay the same table the schema
        /// commands create.
        /// </summary>
        public const string PayrollTable = "dbo.TblPayroll";
        public const string RowTable = "dbo.TblPayrollRow";
        public const string EmployeeTable = "dbo.TblPayrollEmployee";
        public const string AttendanceTable = "dbo.TblAttendance";

        /// <summary>
        /// Each option name is this prefix plus a PayrollSettings property name. LoadSettings
        /// strips Prefix.Length characters from the names its LIKE 'Payroll.%' query returns, so
        /// the prefix and that pattern must stay the same text.
        /// </summary>
        private const string Prefix = "Payroll.";
        /// <summary>
        /// These are AccIDs of chart groups under which EnsureAccount creates a missing account.
        /// Each Ensure call passes one of the first kind as the preferred parent and a broader
        /// group as the fallback when the chart lacks the parent.
        /// </summary>
        private const long SalaryExpenseAccID = 48;
        private const long ExpenseGroupAccID = 7;
        private const long OtherPayablesAccID = 24;
        private const long CurrentLiabilityGroupAccID = 3;
        private const long ReservesAccID = 30;
        private const long EndOfServiceAccID = 34;
        private const long LongTermLiabilityGroupAccID = 4;

        // Every amount of a payroll line. Adding one here and on the row and
        // the line keeps the table, the reload and the total in step.
        public static readonly string[] MoneyColumns = new string[]
        {
            nameof(PayrollLine.BasePay), nameof(PayrollLine.OvertimePay), nameof(PayrollLine.NightPay),
            nameof(PayrollLine.HolidayPay), nameof(PayrollLine.Housing), nameof(PayrollLine.Grocery),
            nameof(PayrollLine.ChildPay), nameof(PayrollLine.MarriedPay), nameof(PayrollLine.SeniorityPay),
            nameof(PayrollLine.OtherBenefit), nameof(PayrollLine.Bonus), nameof(PayrollLine.Earnings),
            nameof(PayrollLine.DeficitDeduction), nameof(PayrollLine.AbsenceDeduction), nameof(PayrollLine.Gross),
            nameof(PayrollLine.InsuranceBase), nameof(PayrollLine.EmployeeInsurance), nameof(PayrollLine.EmployerInsurance),
            nameof(PayrollLine.Taxable), nameof(PayrollLine.Tax), nameof(PayrollLine.OtherDeduction), nameof(PayrollLine.Net),
            nameof(PayrollLine.EydiAccrual), nameof(PayrollLine.SanavatAccrual)
        };
        /// <summary>
        /// Together these make a double-checked guard. ensuredFor holds the connection string the
        /// schema commands last ran against, so connecting to another database runs them again.
        /// </summary>
        private static readonly object ensureLock = new object();
        private static string ensuredFor;
        /// <summary>
        /// Each command tests for its table first and only creates tables that are missing. It
        /// never alters a table that already exists, so running the commands again changes nothing
        /// once all four tables are there.
        /// </summary>
        private static readonly string[] SchemaCommands = new string[]
        {
            "IF OBJECT_ID(N'dbo.TblPayroll', N'U') IS NULL BEGIN CREATE TABLE dbo.TblPayroll (PayrollID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblPayroll PRIMARY KEY, PYear int NOT NULL, PMonth int NOT NULL, DocDate date NOT NULL, DocumentNumber bigint NOT NULL, Description nvarchar(400) NOT NULL CONSTRAINT DF_TblPayroll_Description DEFAULT (N''), EmployeeCount int NOT NULL, TotalGross decimal(28,4) NOT NULL, TotalNet decimal(28,4) NOT NULL, Recycle tinyint NOT NULL CONSTRAINT DF_TblPayroll_Recycle DEFAULT (1), UserID smallint NOT NULL, StoreID int NOT NULL, CreatedAt datetime NOT NULL CONSTRAINT DF_TblPayroll_CreatedAt DEFAULT (GETDATE())); CREATE INDEX IX_TblPayroll_Month ON dbo.TblPayroll (PYear, PMonth); END",
            "IF OBJECT_ID(N'dbo.TblPayrollRow', N'U') IS NULL BEGIN CREATE TABLE dbo.TblPayrollRow (RowID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblPayrollRow PRIMARY KEY, PayrollID bigint NOT NULL, RowNo int NOT NULL, CustomerID bigint NOT NULL, Name nvarchar(200) NOT NULL CONSTRAINT DF_TblPayrollRow_Name DEFAULT (N''), PersonalCode nvarchar(50) NOT NULL CONSTRAINT DF_TblPayrollRow_PersonalCode DEFAULT (N''), Method tinyint NOT NULL, Rate decimal(28,4) NOT NULL, MonthDays int NOT NULL, EmployedDays int NOT NULL, UnpaidDays int NOT NULL, WorkDays decimal(9,2) NOT NULL, AbsenceDays decimal(9,2) NOT NULL, WorkHours decimal(9,2) NOT NULL, OvertimeHours decimal(9,2) NOT NULL, NightHours decimal(9,2) NOT NULL, HolidayHours decimal(9,2) NOT NULL, DeficitHours decimal(9,2) NOT NULL, Children int NOT NULL, Insured bit NOT NULL, Married bit NOT NULL, Tracked bit NOT NULL CONSTRAINT DF_TblPayrollRow_Tracked DEFAULT (0), #MONEY#, Manual nvarchar(400) NOT NULL CONSTRAINT DF_TblPayrollRow_Manual DEFAULT (N'')); CREATE INDEX IX_TblPayrollRow_Payroll ON dbo.TblPayrollRow (PayrollID, RowNo); CREATE INDEX IX_TblPayrollRow_Customer ON dbo.TblPayrollRow (CustomerID); END",
            "IF OBJECT_ID(N'dbo.TblPayrollEmployee', N'U') IS NULL CREATE TABLE dbo.TblPayrollEmployee (CustomerID bigint NOT NULL CONSTRAINT PK_TblPayrollEmployee PRIMARY KEY, Children int NOT NULL, Married bit NOT NULL, Insured bit NOT NULL, Housing decimal(28,4) NULL, Grocery decimal(28,4) NULL, Seniority decimal(28,4) NOT NULL, OtherBenefit decimal(28,4) NOT NULL, FixedDeduction decimal(28,4) NOT NULL, UpdatedAt datetime NOT NULL CONSTRAINT DF_TblPayrollEmployee_UpdatedAt DEFAULT (GETDATE()))",
            "IF OBJECT_ID(N'dbo.TblAttendance', N'U') IS NULL BEGIN CREATE TABLE dbo.TblAttendance (AttendanceID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblAttendance PRIMARY KEY, CustomerID bigint NOT NULL, WorkDate date NOT NULL, TimeIn smallint NULL, TimeOut smallint NULL, Kind tinyint NOT NULL, Note nvarchar(200) NOT NULL CONSTRAINT DF_TblAttendance_Note DEFAULT (N''), UserID smallint NOT NULL, CreatedAt datetime NOT NULL CONSTRAINT DF_TblAttendance_CreatedAt DEFAULT (GETDATE())); CREATE UNIQUE INDEX UX_TblAttendance_Day ON dbo.TblAttendance (CustomerID, WorkDate); END"
        };

        /// <summary>
        /// Builds one column definition per name and joins them with commas. For example, BasePay
        /// becomes "BasePay decimal(28,4) NOT NULL CONSTRAINT DF_TblPayrollRow_BasePay DEFAULT
        /// (0)". Each constraint name carries its column name, so no two collide.
        /// </summary>
        static string RowMoney(params string[] names)
        {
            return string.Join(", ", names.Select(n => n + " " + string.Format(CultureInfo.InvariantCulture, MoneyColumnSql, n)));
        }

        /// <summary>
        /// {0} is the column name. The zero default lets a row be inserted without naming every
        /// amount column.
        /// </summary>
        private const string MoneyColumnSql = "decimal(28,4) NOT NULL CONSTRAINT DF_TblPayrollRow_{0} DEFAULT (0)";

        /// <summary>
        /// The fast path returns without taking the lock once this connection is done, and the
        /// check is repeated inside the lock so two threads do not both run the commands. A null
        /// connection string counts as "". ensuredFor is set only after every command succeeds, so
        /// a failing command is tried again on the next call.
        /// </summary>
        public static void EnsureSchema()
        {
            string current = clsPublic.strConnectionString ?? "";
            if (ensuredFor == current)
                return;
            lock (ensureLock)
            {
                if (ensuredFor == current)
                    return;
                // Suppressing the ambient transaction and opening a new context runs the table
                // creation on its own. A caller's rollback then does not undo it, and the DDL does
                // not join the caller's transaction.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var db = Db.NewContext())
                {
                    // A batch aborts at its first bad statement, so every
                    // statement starts with an existence test; the '#MONEY#'
                    // marker becomes one column for every amount.
                    foreach (string command in SchemaCommands)
                        db.ExecuteCommand(command.Replace("#MONEY#", RowMoney(MoneyColumns)));
                }
                ensuredFor = current;
            }
        }

        // -----------------------------------------------------------------
        // Settings - kept in the option table under the "Payroll." prefix.

        public static PayrollSettings LoadSettings()
        {
            // The dictionary is case-insensitive and keyed by the name without the prefix, so
            // "Payroll.MonthHours" is stored under "MonthHours".
            EnsureSchema();
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in Db.Read(db => db.ExecuteQuery<OptionPair>(
                "SELECT OptionName, OptionValueText FROM dbo.TblOption WHERE OptionName LIKE N'Payroll.%'").ToList()))
            {
                // A row with a null or empty name is skipped. Substring relies on the LIKE filter,
                // which only returns names that begin with the prefix.
                if (!string.IsNullOrEmpty(row.OptionName))
                    options[row.OptionName.Substring(Prefix.Length)] = row.OptionValueText ?? "";
            }

            var s = new PayrollSettings();
            // Returns null when the option is absent, which makes the money and flag helpers use
            // their fallback.
            Func<string, string> text = name =>
            {
                string value;
                return options.TryGetValue(name, out value) ? value : null;
            };
            // Parses the stored text with the invariant culture and NumberStyles.Number. Text that
            // does not parse also gives the fallback. The same helper reads the integer and
            // account settings, and the later casts truncate, so "22.9" becomes 22.
            Func<string, decimal, decimal> money = (name, fallback) =>
            {
                string stored = text(name);
                decimal value;
                return stored != null &&
                       decimal.TryParse(stored, NumberStyles.Number, CultureInfo.InvariantCulture, out value)
                    ? value : fallback;
            };
            // A stored value is true only when it is exactly "1", so "true" or "yes" reads as
            // false. Only a missing option gives the fallback.
            Func<string, bool, bool> flag = (name, fallback) =>
            {
                string stored = text(name);
                return stored != null ? stored == "1" : fallback;
            };
            // The stored value, or the property's default, must be above zero, or else 220 hours
            // is used. For example, a stored "0" or "-5" gives 220. DayHours is held above zero
            // the same way, with 7.33.
            s.MonthHours = Positive(money(nameof(PayrollSettings.MonthHours), s.MonthHours), 220m);
            s.DayHours = Positive(money(nameof(PayrollSettings.DayHours), s.DayHours), 7.33m);
            s.DailyHours = money(nameof(PayrollSettings.DailyHours), s.DailyHours);
            s.ThursdayHours = money(nameof(PayrollSettings.ThursdayHours), s.ThursdayHours);
            s.NightFrom = (int)money(nameof(PayrollSettings.NightFrom), s.NightFrom);
            s.NightTo = (int)money(nameof(PayrollSettings.NightTo), s.NightTo);
            s.OvertimeFactor = money(nameof(PayrollSettings.OvertimeFactor), s.OvertimeFactor);
            s.NightFactor = money(nameof(PayrollSettings.NightFactor), s.NightFactor);
            s.HolidayFactor = money(nameof(PayrollSettings.HolidayFactor), s.HolidayFactor);
            s.Housing = money(nameof(PayrollSettings.Housing), s.Housing);
            s.Grocery = money(nameof(PayrollSettings.Grocery), s.Grocery);
            s.ChildAllowance = money(nameof(PayrollSettings.ChildAllowance), s.ChildAllowance);
            s.MarriedAllowance = money(nameof(PayrollSettings.MarriedAllowance), s.MarriedAllowance);
            s.HousingInsured = flag(nameof(PayrollSettings.HousingInsured), s.HousingInsured);
            s.GroceryInsured = flag(nameof(PayrollSettings.GroceryInsured), s.GroceryInsured);
            s.ChildInsured = flag(nameof(PayrollSettings.ChildInsured), s.ChildInsured);
            s.EmployeeInsuranceRate = money(nameof(PayrollSettings.EmployeeInsuranceRate), s.EmployeeInsuranceRate);
            s.EmployerInsuranceRate = money(nameof(PayrollSettings.EmployerInsuranceRate), s.EmployerInsuranceRate);
            s.InsuranceCap = money(nameof(PayrollSettings.InsuranceCap), s.InsuranceCap);
            s.InsuranceTaxCredit = flag(nameof(PayrollSettings.InsuranceTaxCredit), s.InsuranceTaxCredit);
            // Brackets have no fallback: a missing option gives an empty list.
            s.TaxBrackets = ParseBrackets(text(nameof(PayrollSettings.TaxBrackets)));

            s.AccrueEydi = flag(nameof(PayrollSettings.AccrueEydi), s.AccrueEydi);
            s.AccrueSanavat = flag(nameof(PayrollSettings.AccrueSanavat), s.AccrueSanavat);
            s.EydiCap = money(nameof(PayrollSettings.EydiCap), s.EydiCap);
            // Account settings default to 0 when missing, not to the property's own value. A 0 is
            // what EnsureAccounts treats as an account not yet chosen.
            s.ExpenseAccount = (long)money(nameof(PayrollSettings.ExpenseAccount), 0);
            s.EmployerExpenseAccount = (long)money(nameof(PayrollSettings.EmployerExpenseAccount), 0);
            s.InsurancePayableAccount = (long)money(nameof(PayrollSettings.InsurancePayableAccount), 0);
            s.TaxPayableAccount = (long)money(nameof(PayrollSettings.TaxPayableAccount), 0);
            s.OtherDeductionAccount = (long)money(nameof(PayrollSettings.OtherDeductionAccount), 0);
            s.EydiExpenseAccount = (long)money(nameof(PayrollSettings.EydiExpenseAccount), 0);
            s.EydiReserveAccount = (long)money(nameof(PayrollSettings.EydiReserveAccount), 0);
            s.SanavatExpenseAccount = (long)money(nameof(PayrollSettings.SanavatExpenseAccount), 0);
            s.SanavatReserveAccount = (long)money(nameof(PayrollSettings.SanavatReserveAccount), 0);
            return s;
        }

        /// <summary>
        /// Zero and negative values give the fallback. For example, Positive(0, 220) is 220 and
        /// Positive(8, 220) is 8.
        /// </summary>
        static decimal Positive(decimal value, decimal fallback)
        {
            return value > 0 ? value : fallback;
        }

        /// <summary>
        /// Writes every setting in the text form LoadSettings reads back: invariant decimals, "1"
        /// or "0" for flags, and the bracket string. Each value is written as its own option
        /// through clsOption.TextOptionSet, and a null value is stored as "".
        /// </summary>
        public static void SaveSettings(PayrollSettings s)
        {
            Action<string, string> set = (name, value) => clsOption.TextOptionSet(Prefix + name, value ?? "");
            // Integer and long settings reach this through implicit conversion to decimal. So
            // NightFrom 22 is stored as "22" and loads back through money and the int cast.
            Func<decimal, string> num = v => v.ToString(CultureInfo.InvariantCulture);
            Func<bool, string> flag = v => v ? "1" : "0";
            set(nameof(PayrollSettings.MonthHours), num(s.MonthHours));
            set(nameof(PayrollSettings.DayHours), num(s.DayHours));
            set(nameof(PayrollSettings.DailyHours), num(s.DailyHours));
            set(nameof(PayrollSettings.ThursdayHours), num(s.ThursdayHours));
            set(nameof(PayrollSettings.NightFrom), num(s.NightFrom));
            set(nameof(PayrollSettings.NightTo), num(s.NightTo));
            set(nameof(PayrollSettings.OvertimeFactor), num(s.OvertimeFactor));
            set(nameof(PayrollSettings.NightFactor), num(s.NightFactor));
            set(nameof(PayrollSettings.HolidayFactor), num(s.HolidayFactor));
            set(nameof(PayrollSettings.Housing), num(s.Housing));
            set(nameof(PayrollSettings.Grocery), num(s.Grocery));
            set(nameof(PayrollSettings.ChildAllowance), num(s.ChildAllowance));
            set(nameof(PayrollSettings.MarriedAllowance), num(s.MarriedAllowance));
            set(nameof(PayrollSettings.HousingInsured), flag(s.HousingInsured));
            set(nameof(PayrollSettings.GroceryInsured), flag(s.GroceryInsured));
            set(nameof(PayrollSettings.ChildInsured), flag(s.ChildInsured));
            set(nameof(PayrollSettings.EmployeeInsuranceRate), num(s.EmployeeInsuranceRate));
            set(nameof(PayrollSettings.EmployerInsuranceRate), num(s.EmployerInsuranceRate));
            set(nameof(PayrollSettings.InsuranceCap), num(s.InsuranceCap));
            set(nameof(PayrollSettings.InsuranceTaxCredit), flag(s.InsuranceTaxCredit));
            set(nameof(PayrollSettings.TaxBrackets), FormatBrackets(s.TaxBrackets));
            set(nameof(PayrollSettings.AccrueEydi), flag(s.AccrueEydi));
            set(nameof(PayrollSettings.AccrueSanavat), flag(s.AccrueSanavat));
            set(nameof(PayrollSettings.EydiCap), num(s.EydiCap));
            set(nameof(PayrollSettings.ExpenseAccount), num(s.ExpenseAccount));
            set(nameof(PayrollSettings.EmployerExpenseAccount), num(s.EmployerExpenseAccount));
            set(nameof(PayrollSettings.InsurancePayableAccount), num(s.InsurancePayableAccount));
            set(nameof(PayrollSettings.TaxPayableAccount), num(s.TaxPayableAccount));
            set(nameof(PayrollSettings.OtherDeductionAccount), num(s.OtherDeductionAccount));
            set(nameof(PayrollSettings.EydiExpenseAccount), num(s.EydiExpenseAccount));
            set(nameof(PayrollSettings.EydiReserveAccount), num(s.EydiReserveAccount));
            set(nameof(PayrollSettings.SanavatExpenseAccount), num(s.SanavatExpenseAccount));
            set(nameof(PayrollSettings.SanavatReserveAccount), num(s.SanavatReserveAccount));
        }

        // Brackets are kept as "upTo:rate;upTo:rate"; a malformed pair is skipped.
        public static List<TaxBracket> ParseBrackets(string text)
        {
            // Example: "1000:0;5000:10" gives two brackets, (1000, 0) and (5000, 10), while
            // "abc;2000:5" gives only (2000, 5). Pairs keep the order they are written in and are
            // not sorted. Null or empty text gives an empty list.
            var brackets = new List<TaxBracket>();
            foreach (string pair in (text ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A pair with more than one colon splits into more than two parts and is skipped
                // like any other malformed pair.
                string[] parts = pair.Split(new[] { ':' });
                decimal upTo, rate;
                if (parts.Length == 2 &&
                    decimal.TryParse(parts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out upTo) &&
                    decimal.TryParse(parts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out rate))
                    brackets.Add(new TaxBracket { UpTo = upTo, Rate = rate });
            }
            return brackets;
        }

        /// <summary>
        /// This is the inverse of ParseBrackets. Invariant culture gives a dot for decimals and no
        /// grouping, so the text parses back unchanged. A null list gives "".
        /// </summary>
        public static string FormatBrackets(IEnumerable<TaxBracket> brackets)
        {
            return string.Join(";", (brackets ?? new TaxBracket[0]).Select(b =>
                b.UpTo.ToString(CultureInfo.InvariantCulture) + ":" + b.Rate.ToString(CultureInfo.InvariantCulture)));
        }

        // The displayed and printed numbers hold no currency unit, but with
        // rounding decimals on they are shown with two.
        public static int Decimals
        {
            // Answers 2 when the display setting turns decimals on and 0 otherwise. Any exception
            // while reading the setting also gives 0.
            get
            {
                try
                {
                    return clsNumberDisplay.UseDecimals ? 2 : 0;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Formats the absolute value, then puts the minus sign in front before clsDigits.Convert
        /// runs. With decimals, -1234.56 gives "-1,234.56" and 10.50 gives "10.5". Without
        /// decimals, -1234.56 gives "-1,235".
        /// </summary>
        public static string Money(decimal value)
        {
            decimal abs = Math.Abs(value);
            string text = abs.ToString(Decimals > 0 ? "#,0.##" : "#,0", CultureInfo.InvariantCulture);
            return clsDigits.Convert(value < 0 ? "-" + text : text);
        }

        /// <summary>
        /// Rounds to two places and drops trailing zeros, with no grouping: 7.333 gives "7.33" and
        /// 8.00 gives "8".
        /// </summary>
        public static string Number(decimal value)
        {
            return clsDigits.Convert(Math.Round(value, 2).ToString("0.##", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Passes the date through clsPublic.ConvertEnglishDateToPersianDate, then through
        /// clsDigits.Convert.
        /// </summary>
        public static string Date(DateTime date)
        {
            return clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(date));
        }

        /// <summary>
        /// The unit option trimmed; a null option or an exception while reading it gives "".
        /// </summary>
        public static string UnitName
        {
            get
            {
                try
                {
                    return (clsOption.UnitPrice ?? "").Trim();
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        // -----------------------------------------------------------------
        // People
        public static string AccountName(long customerId)
        {
            // An ID of 0 or below returns "" without a query. A missing customer or a null name
            // also gives "".
            if (customerId <= 0)
                return "";
            return Db.Read(db => db.TblCustomers.Where(c => c.CustomerID == customerId)
                                   .Select(c => c.CustomerName).FirstOrDefault()) ?? "";
        }

        /// <summary>
        /// The row shape for the option query; the property names must match the selected column
        /// names for ExecuteQuery to fill them.
        /// </summary>
        public sealed class OptionPair
        {
            public string OptionName { get; set; }
            public string OptionValueText { get; set; }
        }

        /// <summary>
        /// Filled by column name from EmployeeSql, so each property name, PeronalCode included,
        /// must match a column alias there.
        /// </summary>
        public sealed class EmployeeDb
        {
            public long CustomerID { get; set; }
            public string CustomerName { get; set; }
            public long CustomerCod { get; set; }
            public string CustomerMob { get; set; }
            public string CustomerNationalCod { get; set; }
            public string PeronalCode { get; set; }
            public long InsuranceCode { get; set; }
            public int MethodOfSalaryID { get; set; }
            public decimal Salary { get; set; }
            public decimal OverTimePrice { get; set; }
            public decimal MaxHoursOfDelay { get; set; }
            public byte TypeOfWorkTime { get; set; }
            public decimal CoOverTime { get; set; }
            public decimal CoNightWork { get; set; }
            public decimal CoHoliday { get; set; }
            public decimal CoDelay { get; set; }
            public decimal CoAbsence { get; set; }
            public DateTime? DateStart { get; set; }
            public DateTime? DateEnd { get; set; }
            public bool Active { get; set; }
            public bool HasMarriedDate { get; set; }
            public bool HasInfo { get; set; }
            public int Children { get; set; }
            public bool Married { get; set; }
            public bool Insured { get; set; }
            public decimal? Housing { get; set; }
            public decimal? Grocery { get; set; }
            public decimal Seniority { get; set; }
            public decimal OtherBenefit { get; set; }
            public decimal FixedDeduction { get; set; }

            /// <summary>
            /// HasInfo is false when the person has no TblPayrollEmployee row. Children is then 0,
            /// Married comes from whether a marriage date exists, and Insured is true. With a row,
            /// the stored values are used. A null Housing or Grocery is passed on, and NewLine
            /// replaces it with the setting.
            /// </summary>
            public PayrollEmployeeInfo ToInfo()
            {
                return new PayrollEmployeeInfo
                {
                    CustomerID = CustomerID,
                    Children = HasInfo ? Children : 0,
                    Married = HasInfo ? Married : HasMarriedDate,
                    Insured = !HasInfo || Insured,
                    Housing = Housing,
                    Grocery = Grocery,
                    Seniority = Seniority,
                    OtherBenefit = OtherBenefit,
                    FixedDeduction = FixedDeduction
                };
            }
        }

        // The latest active employment record of every live person, with the
        // payroll's own data when there is any.
        private const string EmployeeSql =
            "SELECT c.CustomerID, ISNULL(c.CustomerName, N'') AS CustomerName, c.CustomerCod, " +
            "ISNULL(c.CustomerMob, N'') AS CustomerMob, ISNULL(c.CustomerNationalCod, N'') AS CustomerNationalCod, " +
            "ISNULL(e.PeronalCode, N'') AS PeronalCode, e.InsuranceCode, e.MethodOfSalaryID, e.Salary, e.OverTimePrice, " +
            "e.MaxHoursOfDelay, e.TypeOfWorkTime, e.CoOverTime, e.CoNightWork, e.CoHoliday, e.CoDelay, e.CoAbsence, " +
            "e.DateStart, e.DateEnd, c.Active, " +
            "CAST(CASE WHEN c.DateOfMarried IS NULL THEN 0 ELSE 1 END AS bit) AS HasMarriedDate, " +
            "CAST(CASE WHEN pe.CustomerID IS NULL THEN 0 ELSE 1 END AS bit) AS HasInfo, ISNULL(pe.Children, 0) AS Children, " +
            "ISNULL(pe.Married, 0) AS Married, ISNULL(pe.Insured, 1) AS Insured, pe.Housing, pe.Grocery, " +
            "ISNULL(pe.Seniority, 0) AS Seniority, ISNULL(pe.OtherBenefit, 0) AS OtherBenefit, " +
            "ISNULL(pe.FixedDeduction, 0) AS FixedDeduction " +
            "FROM (SELECT x.*, ROW_NUMBER() OVER (PARTITION BY x.CustomerID ORDER BY x.EmployeeID DESC) AS rn FROM dbo.TblEmploee x) e " +
            "JOIN dbo.TblCustomer c ON c.CustomerID = e.CustomerID " +
            "LEFT JOIN dbo.TblPayrollEmployee pe ON pe.CustomerID = c.CustomerID " +
            "WHERE e.rn = 1 AND e.IsActive = 1 AND c.Recycle = 0";

        // An employee of a month: one hired after its end or gone before its
        // start is left out.
        public static List<EmployeeDb> EmployeesOfMonth(DateTime monthStart, DateTime monthEnd)
        {
            // The month end binds to {0} and the month start to {1}. A person counts when they
            // start on or before the month's end and leave on or after its start, and a null date
            // passes its test. So someone hired on the 15th, or gone on the 1st, is still
            // included. Only people with Active = 1 are returned, ordered by name.
            EnsureSchema();
            return Db.Read(db => db.ExecuteQuery<EmployeeDb>(
                EmployeeSql + " AND c.Active = 1 AND (e.DateStart IS NULL OR CAST(e.DateStart AS date) <= {0}) AND (e.DateEnd IS NULL OR CAST(e.DateEnd AS date) >= {1}) ORDER BY c.CustomerName",
                monthEnd.Date, monthStart.Date).ToList());
        }

        // Everyone the people list still holds, for the person to choose
        // with.
        public static List<EmployeeDb> AllEmployees()
        {
            // Has no Active filter, so inactive people are listed after the active ones.
            // RestoreBases uses this so a saved line still finds a person who became inactive.
            EnsureSchema();
            return Db.Read(db => db.ExecuteQuery<EmployeeDb>(
                EmployeeSql + " ORDER BY c.Active DESC, c.CustomerName").ToList());
        }

        /// <summary>
        /// Returns the person's single row whether active or not, or null when there is none.
        /// </summary>
        public static EmployeeDb Employee(long customerId)
        {
            EnsureSchema();
            return Db.Read(db => db.ExecuteQuery<EmployeeDb>(
                EmployeeSql + " AND c.CustomerID = {0}", customerId).FirstOrDefault());
        }

        /// <summary>
        /// Updates the person's row or inserts one. A null Housing or Grocery is written as SQL
        /// NULL by swapping its placeholder for the literal, so NewLine later falls back to the
        /// setting. The 0 still passed for {4} or {5} then goes unused. A negative child count is
        /// saved as 0.
        /// </summary>
        public static void SaveEmployeeInfo(PayrollEmployeeInfo info)
        {
            EnsureSchema();
            Db.Read(db => db.ExecuteCommand(
                "IF EXISTS (SELECT 1 FROM dbo.TblPayrollEmployee WHERE CustomerID = {0}) " +
                "UPDATE dbo.TblPayrollEmployee SET Children = {1}, Married = {2}, Insured = {3}, Housing = " +
                (info.Housing.HasValue ? "{4}" : "NULL") + ", Grocery = " + (info.Grocery.HasValue ? "{5}" : "NULL") +
                ", Seniority = {6}, OtherBenefit = {7}, FixedDeduction = {8}, UpdatedAt = GETDATE() WHERE CustomerID = {0} " +
                "ELSE INSERT INTO dbo.TblPayrollEmployee (CustomerID, Children, Married, Insured, Housing, Grocery, Seniority, OtherBenefit, FixedDeduction) " +
                "VALUES ({0}, {1}, {2}, {3}, " + (info.Housing.HasValue ? "{4}" : "NULL") + ", " +
                (info.Grocery.HasValue ? "{5}" : "NULL") + ", {6}, {7}, {8})",
                info.CustomerID, Math.Max(0, info.Children), info.Married, info.Insured,
                info.Housing ?? 0, info.Grocery ?? 0, info.Seniority, info.OtherBenefit, info.FixedDeduction));
        }

        // -----------------------------------------------------------------
        // Attendance

        public sealed class AttendanceDb
        {
            public long CustomerID { get; set; }
            public DateTime WorkDate { get; set; }
            public short? TimeIn { get; set; }
            public short? TimeOut { get; set; }
            // AttendanceKind is a byte.
            public byte Kind { get; set; }
            public string Note { get; set; }
        }

        // Every row of the period.
        public static Dictionary<long, List<AttendanceDay>> LoadAttendance(DateTime from, DateTime to, long customerId)
        {
            // A customerId of 0 or below loads every employee; otherwise the {2} filter is
            // appended, though {2} is passed either way. BETWEEN on the date column includes both
            // end days. Rows arrive ordered, so each list is in date order. A person with no rows
            // has no key, and BuildLines then hands Summarize a null list.
            EnsureSchema();
            // WorkDate is cast to datetime so the query result maps onto the DateTime property.
            var rows = Db.Read(db => db.ExecuteQuery<AttendanceDb>(
                "SELECT CustomerID, CAST(WorkDate AS datetime) AS WorkDate, TimeIn, TimeOut, Kind, Note FROM dbo.TblAttendance " +
                "WHERE WorkDate BETWEEN {0} AND {1}" + (customerId > 0 ? " AND CustomerID = {2}" : "") +
                " ORDER BY CustomerID, WorkDate", from.Date, to.Date, customerId).ToList());
            var byEmployee = new Dictionary<long, List<AttendanceDay>>();
            foreach (var row in rows)
            {
                List<AttendanceDay> days;
                // The first row of each person creates that person's list in the dictionary.
                if (!byEmployee.TryGetValue(row.CustomerID, out days))
                    byEmployee[row.CustomerID] = days = new List<AttendanceDay>();
                days.Add(new AttendanceDay
                {
                    Date = row.WorkDate.Date,
                    In = row.TimeIn.HasValue ? (int?)row.TimeIn.Value : null,
                    Out = row.TimeOut.HasValue ? (int?)row.TimeOut.Value : null,
                    Kind = (AttendanceKind)row.Kind,
                    Note = row.Note ?? ""
                });
            }
            return byEmployee;
        }

        // The days of the employee inside the period are replaced by what the
        // grid holds; a day that was cleared goes too because the grid shows
        // it empty.
        public static void SaveAttendance(long customerId, DateTime from, DateTime to, IList<AttendanceDay> days)
        {
            // Runs on Db.Shared. Each stored day in the range that is missing from the list is
            // archived through clsRecycleBin.ArchiveForDelete and then deleted, and
            // MergeAttendance then writes every listed day. Archiving comes first because the row
            // must still exist to be copied. Listed days outside the range are still written, and
            // only absent days are removed.
            EnsureSchema();
            var db = Db.Shared;
            // Days are matched by date alone, so any time part on a listed day does not stop it
            // from being kept.
            var keep = new HashSet<DateTime>(days.Select(d => d.Date.Date));
            var existing = db.ExecuteQuery<DateTime>(
                    "SELECT CAST(WorkDate AS datetime) FROM dbo.TblAttendance WHERE CustomerID = {0} AND WorkDate BETWEEN {1} AND {2}",
                    customerId, from.Date, to.Date).ToList();
            foreach (var date in existing.Where(d => !keep.Contains(d.Date)))
            {
                clsRecycleBin.ArchiveForDelete(db, AttendanceTable, "تردد کارمندان",
                    "CustomerID = {0} AND WorkDate = {1}", customerId, date.Date);
                db.ExecuteCommand("DELETE FROM dbo.TblAttendance WHERE CustomerID = {0} AND WorkDate = {1}", customerId, date.Date);
            }
            MergeAttendance(customerId, days);
        }

        // Only the listed days are written; the days not listed stay as they
        // are.
        public static void MergeAttendance(long customerId, IList<AttendanceDay> days)
        {
            // Updates or inserts each day on the key (CustomerID, WorkDate), the key the unique
            // index UX_TblAttendance_Day enforces. A null In or Out becomes SQL NULL by swapping
            // the placeholder for the literal, so the 0 passed for it is ignored. Notes are cut to
            // 200 characters to fit the column, and UserID records the current user.
            EnsureSchema();
            var db = Db.Shared;
            foreach (var day in days)
            {
                string timeIn = day.In.HasValue ? "{2}" : "NULL";
                string timeOut = day.Out.HasValue ? "{3}" : "NULL";
                db.ExecuteCommand(
                    "IF EXISTS (SELECT 1 FROM dbo.TblAttendance WHERE CustomerID = {0} AND WorkDate = {1}) " +
                    "UPDATE dbo.TblAttendance SET TimeIn = " + timeIn + ", TimeOut = " + timeOut +
                    ", Kind = {4}, Note = {5}, UserID = {6} WHERE CustomerID = {0} AND WorkDate = {1} " +
                    "ELSE INSERT INTO dbo.TblAttendance (CustomerID, WorkDate, TimeIn, TimeOut, Kind, Note, UserID) " +
                    "VALUES ({0}, {1}, " + timeIn + ", " + timeOut + ", {4}, {5}, {6})",
                    customerId, day.Date.Date, (short)(day.In ?? 0), (short)(day.Out ?? 0), (byte)day.Kind, Trim(day.Note, 200), clsPublic.shortUserID);
            }
        }

        /// <summary>
        /// Any exception from the calendar lookup makes Fridays, and only Fridays, count as
        /// holidays.
        /// </summary>
        public static bool IsHoliday(DateTime date)
        {
            try { return IranCalendarEvents.IsHoliday(date); }
            catch (Exception) { return date.DayOfWeek == DayOfWeek.Friday; }
        }

        // -----------------------------------------------------------------
        // Build and save

        public static List<PayrollLine> BuildLines(int year, int month, PayrollSettings s)
        {
            // Attendance for all employees is read in one query for the month. Each employee then
            // goes through Summarize, NewLine and Apply, gets a fixed deduction, and is computed
            // with the current Decimals. Apply and the OtherDeduction assignment must come before
            // PayrollCalc.Compute, which works from the hours and amounts already on the line.
            DateTime from = PayrollCalc.MonthStart(year, month);
            DateTime to = PayrollCalc.MonthEnd(year, month);
            var employees = EmployeesOfMonth(from, to);
            var attendance = LoadAttendance(from, to, 0);
            int daysInMonth = PayrollCalc.DaysInMonth(year, month);
            var lines = new List<PayrollLine>();
            foreach (var e in employees)
            {
                List<AttendanceDay> days;
                attendance.TryGetValue(e.CustomerID, out days);
                var summary = PayrollCalc.Summarize(days, from, to, e.DateStart, e.DateEnd, s, IsHoliday);
                var line = NewLine(e, s, daysInMonth);
                Apply(line, summary);
                // FixedDeduction is 0 for a person without a payroll info row, because the query's
                // ISNULL supplies the 0.
                line.OtherDeduction = e.ToInfo().FixedDeduction;
                PayrollCalc.Compute(line, s, Decimals);
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// A MethodOfSalaryID that PayMethod does not define falls back to Daily. An insurance code
        /// of 0 or below is shown as "". The housing and grocery bases use the person's own value
        /// when set and the setting otherwise. EmployedDays starts at the full month, and in
        /// BuildLines Apply then replaces it with the attendance figure.
        /// </summary>
        public static PayrollLine NewLine(EmployeeDb e, PayrollSettings s, int monthDays)
        {
            var info = e.ToInfo();
            var method = Enum.IsDefined(typeof(PayMethod), e.MethodOfSalaryID) ? (PayMethod)e.MethodOfSalaryID : PayMethod.Daily;
            var line = new PayrollLine
            {
                CustomerID = e.CustomerID,
                Name = (e.CustomerName ?? "").Trim(),
                PersonalCode = (e.PeronalCode ?? "").Trim(),
                InsuranceCode = e.InsuranceCode > 0 ? e.InsuranceCode.ToString(CultureInfo.InvariantCulture) : "",
                NationalCode = (e.CustomerNationalCod ?? "").Trim(),
                Method = method,
                Rate = e.Salary,
                OvertimeRate = e.OverTimePrice,
                CoOverTime = e.CoOverTime,
                CoNight = e.CoNightWork,
                CoHoliday = e.CoHoliday,
                CoDelay = e.CoDelay,
                CoAbsence = e.CoAbsence,
                DelayAllowance = e.MaxHoursOfDelay,
                Insured = info.Insured,
                Married = info.Married,
                Children = info.Children,
                HousingBase = info.Housing ?? s.Housing,
                GroceryBase = info.Grocery ?? s.Grocery,
                SeniorityBase = info.Seniority,
                OtherBenefitBase = info.OtherBenefit,
                MonthDays = monthDays,
                EmployedDays = monthDays
            };
            return line;
        }

        // Takes the employee's current codes, rates and bases back onto
        // loaded lines; MonthDays already written on a saved line stands.
        public static void RestoreBases(IList<PayrollLine> lines, PayrollSettings s)
        {
            // Uses AllEmployees, so inactive people are still matched. Grouping keeps the first
            // row should a CustomerID appear twice. Only the fields listed below are refreshed;
            // Name, PersonalCode, Method, Rate, Insured, Married and Children keep their saved
            // values.
            var fresh = AllEmployees().GroupBy(e => e.CustomerID).ToDictionary(g => g.Key, g => g.First());
            foreach (var line in lines)
            {
                EmployeeDb e;
                if (fresh.TryGetValue(line.CustomerID, out e))
                {
                    var copy = NewLine(e, s, line.MonthDays);
                    line.InsuranceCode = copy.InsuranceCode;
                    line.NationalCode = copy.NationalCode;
                    line.OvertimeRate = copy.OvertimeRate;
                    line.CoOverTime = copy.CoOverTime;
                    line.CoNight = copy.CoNight;
                    line.CoHoliday = copy.CoHoliday;
                    line.CoDelay = copy.CoDelay;
                    line.CoAbsence = copy.CoAbsence;
                    line.DelayAllowance = copy.DelayAllowance;
                    line.HousingBase = copy.HousingBase;
                    line.GroceryBase = copy.GroceryBase;
                    line.SeniorityBase = copy.SeniorityBase;
                    line.OtherBenefitBase = copy.OtherBenefitBase;
                    continue;
                }
                // Not an employee any more: restore the bases from the month
                // proportion the line already carries.
                decimal days = line.MonthDays > 0 && line.WorkDays > 0 ? Math.Min(1, line.WorkDays / line.MonthDays) : 1;
                line.HousingBase = line.Housing / days;
                line.GroceryBase = line.Grocery / days;
                line.SeniorityBase = line.SeniorityPay / days;
                line.OtherBenefitBase = line.OtherBenefit / days;
            }
        }

        /// <summary>
        /// Copies the attendance summary onto the line and clears WorkDaysManual so the line's work
        /// days follow the summary again. For hourly pay without tracked attendance, WorkHours is
        /// forced to 0.
        /// </summary>
        public static void Apply(PayrollLine l, AttendanceSummary sum)
        {
            l.Tracked = sum.Tracked;
            l.EmployedDays = sum.EmployedDays;
            l.UnpaidDays = sum.UnpaidDays;
            l.AbsenceDays = sum.AbsenceDays;
            l.WorkDaysManual = null;
            l.WorkHours = sum.WorkHours;
            l.OvertimeHours = sum.OvertimeHours;
            l.NightHours = sum.NightHours;
            l.HolidayHours = sum.HolidayHours;
            l.DeficitHours = sum.DeficitHours;
            if (!sum.Tracked && l.Method == PayMethod.Hourly)
                l.WorkHours = 0; // untracked hours are not counted
        }

        // -----------------------------------------------------------------
        // Documents

        public class PayrollHead
        {
            /// <summary>
            /// Its properties must match the columns LiveHeadSql selects; DocDate is cast to
            /// datetime there so it maps onto the DateTime property.
            /// </summary>
            public long PayrollID { get; set; }
            public int PYear { get; set; }
            public int PMonth { get; set; }
            public DateTime DocDate { get; set; }
            public long DocumentNumber { get; set; }
            public string Description { get; set; }
            public int EmployeeCount { get; set; }
            public decimal TotalGross { get; set; }
            public decimal TotalNet { get; set; }
            public short UserID { get; set; }
            public DateTime CreatedAt { get; set; }
        }

        // The live payrolls of a month, with the same rule the document
        // report uses: one that was later edited (Recycle = 2) or deleted
        // (Recycle = 3) turned its document off too, and so no longer exists
        // as far as the books are concerned.
        public static List<PayrollHead> LiveHeads(int year)
        {
            // A year of 0 or below lists every year, newest month first. The {0} argument is
            // passed even when it is not used.
            EnsureSchema();
            return Db.Read(db => db.ExecuteQuery<PayrollHead>(
                LiveHeadSql + (year > 0 ? " AND p.PYear = {0}" : "") + " ORDER BY p.PYear DESC, p.PMonth DESC", year).ToList());
        }

        /// <summary>
        /// Opens its own read. The private overload takes a context so Save can run the same query
        /// on Db.Shared, inside its own locked work.
        /// </summary>
        public static PayrollHead LiveHead(int year, int month)
        {
            EnsureSchema();
            return Db.Read(db => LiveHead(db, year, month));
        }

        private static PayrollHead LiveHead(BellaVanRepositorydbmlDataContext db, int year, int month)
        {
            // Ordering by PayrollID descending picks the newest when more than one head of the
            // month is live.
            return db.ExecuteQuery<PayrollHead>(LiveHeadSql + " AND p.PYear = {0} AND p.PMonth = {1} ORDER BY p.PayrollID DESC", year, month).FirstOrDefault();
        }

        /// <summary>
        /// A head is live only when its Recycle is 1 and a TblAccount with its DocumentNumber also
        /// has Recycle 1. Save and Delete set both to 2 or 3 together.
        /// </summary>
        private const string LiveHeadSql =
            "SELECT p.PayrollID, p.PYear, p.PMonth, CAST(p.DocDate AS datetime) AS DocDate, p.DocumentNumber, p.Description, p.EmployeeCount, p.TotalGross, p.TotalNet, p.UserID, p.CreatedAt " +
            "FROM dbo.TblPayroll p WHERE p.Recycle = 1 AND EXISTS (SELECT 1 FROM dbo.TblAccount a WHERE a.DocumentNumber = p.DocumentNumber AND a.Recycle = 1)";

        // -----------------------------------------------------------------
        // Rows of a payroll, for the editor and the printed form.

        public sealed class RowDb
        {
            /// <summary>
            /// Filled by SELECT * from TblPayrollRow. LoadLines matches each property name to a
            /// public PayrollLine field of the same name and type, so a renamed or retyped property
            /// stops being copied without any error.
            /// </summary>
            public long CustomerID { get; set; }
            public int RowNo { get; set; }
            public string Name { get; set; }
            public string PersonalCode { get; set; }
            public byte Method { get; set; }
            public decimal Rate { get; set; }
            public int MonthDays { get; set; }
            public int EmployedDays { get; set; }
            public int UnpaidDays { get; set; }
            public decimal WorkDays { get; set; }
            public decimal AbsenceDays { get; set; }
            public decimal WorkHours { get; set; }
            public decimal OvertimeHours { get; set; }
            public decimal NightHours { get; set; }
            public decimal HolidayHours { get; set; }
            public decimal DeficitHours { get; set; }
            public int Children { get; set; }
            public bool Insured { get; set; }
            public bool Married { get; set; }
            public bool Tracked { get; set; }
            public decimal BasePay { get; set; }
            public decimal OvertimePay { get; set; }
            public decimal NightPay { get; set; }
            public decimal HolidayPay { get; set; }
            public decimal Housing { get; set; }
            public decimal Grocery { get; set; }
            public decimal ChildPay { get; set; }
            public decimal MarriedPay { get; set; }
            public decimal SeniorityPay { get; set; }
            public decimal OtherBenefit { get; set; }
            public decimal Bonus { get; set; }
            public decimal Earnings { get; set; }
            public decimal DeficitDeduction { get; set; }
            public decimal AbsenceDeduction { get; set; }
            public decimal Gross { get; set; }
            public decimal InsuranceBase { get; set; }
            public decimal EmployeeInsurance { get; set; }
            public decimal EmployerInsurance { get; set; }
            public decimal Taxable { get; set; }
            public decimal Tax { get; set; }
            public decimal OtherDeduction { get; set; }
            public decimal Net { get; set; }
            public decimal EydiAccrual { get; set; }
            public decimal SanavatAccrual { get; set; }
            public string Manual { get; set; }
        }

        /// <summary>
        /// The properties are reflected once and reused for every row loaded.
        /// </summary>
        private static readonly PropertyInfo[] RowProperties = typeof(RowDb).GetProperties();

        /// <summary>
        /// For each row, every property value is copied onto the PayrollLine field of the same name
        /// when that field exists, is writable and has the same type. Method is turned from byte
        /// into PayMethod first. Null values are skipped by the loop, so Name and PersonalCode are
        /// then set explicitly to avoid leaving them null.
        /// </summary>
        public static List<PayrollLine> LoadLines(long payrollId)
        {
            EnsureSchema();
            var rows = Db.Read(db => db.ExecuteQuery<RowDb>(
                "SELECT * FROM dbo.TblPayrollRow WHERE PayrollID = {0} ORDER BY RowNo", payrollId).ToList());
            var lines = new List<PayrollLine>();
            foreach (var row in rows)
            {
                var line = new PayrollLine();
                foreach (var property in RowProperties)
                {
                    var field = typeof(PayrollLine).GetField(property.Name);
                    if (field == null || field.IsInitOnly)
                        continue;
                    object value = property.GetValue(row, null);
                    if (value == null)
                        continue;
                    if (field.FieldType == typeof(PayMethod))
                        value = (PayMethod)(byte)value;
                    if (field.FieldType != value.GetType())
                        continue;
                    field.SetValue(line, value);
                }
                line.Name = row.Name ?? "";
                line.PersonalCode = row.PersonalCode ?? "";
                // A saved WorkDays other than the one the days give was
                // entered by hand.
                decimal computed = Math.Max(0, row.EmployedDays - row.UnpaidDays - row.AbsenceDays);
                if (row.WorkDays != computed)
                    line.WorkDaysManual = row.WorkDays;
                // Manual holds the comma-joined names of overridden fields, as InsertRow writes
                // them. Each name that is a decimal field of PayrollLine is put back into
                // Overrides with its loaded value, and any other name is ignored.
                var manual = (row.Manual ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var name in manual)
                {
                    var field = typeof(PayrollLine).GetField(name);
                    if (field != null && field.FieldType == typeof(decimal))
                        line.Overrides[name] = (decimal)field.GetValue(line);
                }
                lines.Add(line);
            }
            return lines;
        }

        // An account setting left at 0, or pointing at an account that does
        // not exist any more, gets an account of its own under its group; the
        // new account is saved to the setting too.
        public static void EnsureAccounts(PayrollSettings s)
        {
            // The five main accounts are always ensured, and the accrual reserve and expense
            // accounts only when their accrual is on. Each call may create an account and save it
            // to its option, and s is updated in place.
            s.ExpenseAccount = Ensure(s.ExpenseAccount, nameof(PayrollSettings.ExpenseAccount), "حقوق و دستمزد", SalaryExpenseAccID, ExpenseGroupAccID);
            s.EmployerExpenseAccount = Ensure(s.EmployerExpenseAccount, nameof(PayrollSettings.EmployerExpenseAccount), "بیمه سهم کارفرما", SalaryExpenseAccID, ExpenseGroupAccID);
            s.InsurancePayableAccount = Ensure(s.InsurancePayableAccount, nameof(PayrollSettings.InsurancePayableAccount), "حق بیمه پرداختنی (تامین اجتماعی)", OtherPayablesAccID, CurrentLiabilityGroupAccID);
            s.TaxPayableAccount = Ensure(s.TaxPayableAccount, nameof(PayrollSettings.TaxPayableAccount), "مالیات حقوق پرداختنی", OtherPayablesAccID, CurrentLiabilityGroupAccID);
            s.OtherDeductionAccount = Ensure(s.OtherDeductionAccount, nameof(PayrollSettings.OtherDeductionAccount), "سایر کسور حقوق کارکنان", OtherPayablesAccID, CurrentLiabilityGroupAccID);
            if (s.AccrueEydi)
            {
                s.EydiExpenseAccount = Ensure(s.EydiExpenseAccount, nameof(PayrollSettings.EydiExpenseAccount), "عیدی و پاداش کارکنان", SalaryExpenseAccID, ExpenseGroupAccID);
                s.EydiReserveAccount = Ensure(s.EydiReserveAccount, nameof(PayrollSettings.EydiReserveAccount), "ذخیره عیدی و پاداش کارکنان", ReservesAccID, CurrentLiabilityGroupAccID);
            }
            if (s.AccrueSanavat)
            {
                s.SanavatExpenseAccount = Ensure(s.SanavatExpenseAccount, nameof(PayrollSettings.SanavatExpenseAccount), "مزایای پایان خدمت کارکنان", SalaryExpenseAccID, ExpenseGroupAccID);
                s.SanavatReserveAccount = Ensure(s.SanavatReserveAccount, nameof(PayrollSettings.SanavatReserveAccount), "ذخیره مزایای پایان خدمت (سنوات)", EndOfServiceAccID, LongTermLiabilityGroupAccID);
            }
        }

        /// <summary>
        /// The option is written only when the account differs from the current setting, so an
        /// existing account causes no write.
        /// </summary>
        private static long Ensure(long current, string option, string name, long parentAccID, long fallbackAccID)
        {
            long account = EnsureAccount(current, name, parentAccID, fallbackAccID);
            if (account != current)
                clsOption.TextOptionSet(Prefix + option, account.ToString(CultureInfo.InvariantCulture));
            return account;
        }

        /// <summary>
        /// Runs on its own context outside the ambient transaction, so a created account stays
        /// committed whatever the caller does next. A current account is kept when it exists and is
        /// not recycled. Otherwise the parent group is looked up, then the fallback group, and an
        /// exception is thrown if neither is in the chart. A live account of the same name under
        /// that parent is reused, so repeated calls do not create duplicates.
        /// </summary>
        private static long EnsureAccount(long current, string name, long parentAccID, long fallbackAccID)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                if (current > 0 && db.TblCustomers.Any(c => c.CustomerID == current && c.Recycle == false))
                    return current;
                AccountChart chart = clsAccountChart.Load();
                AccountNode parent;
                if (!chart.ByAccID.TryGetValue(parentAccID, out parent) && !chart.ByAccID.TryGetValue(fallbackAccID, out parent))
                    throw new InvalidOperationException("حساب «" + name + "» ساخته نشد: گروه حساب مربوط در کدینگ پیدا نشد. حساب را در تنظیمات حقوق و دستمزد انتخاب کنید.");
                long parentId = parent.AccID;
                var found = db.TblCustomers.FirstOrDefault(c => c.Recycle == false && c.AccParentID == parentId && c.CustomerName == name);
                if (found != null)
                    return found.CustomerID;
                // The root group is reached by walking Parent links, and both the account type and
                // the balance defaults come from it.
                AccountNode root = parent;
                while (root.Parent != null)
                    root = root.Parent;
                long prefix = parent.ChildPrefix;
                // A negative ChildPrefix means no child code can be formed under this group, and
                // an exception is thrown.
                if (prefix < 0)
                    throw new InvalidOperationException("حساب «" + name + "» ساخته نشد: کد حساب گروه بیش از حد طولانی است.");
                // The new code is the highest live sibling code plus one, so the first account
                // under a group gets code 1.
                long code = (db.TblCustomers.Where(c => c.Recycle == false && c.AccParentID == parentId)
                                .Max(c => (long?)c.CustomerCod) ?? 0) + 1;
                // The type is 2 when the root is the expense group, 3 when the root's AccID is 6,
                // and 1 otherwise.
                int accType = root.AccID == ExpenseGroupAccID ? 2 : root.AccID == 6 ? 3 : 1;
                var account = new TblCustomer
                {
                    StoreID = clsPublic.StoreId, LevelID = 1, TurnID = 1, CustomerAccType = accType, AccID = clsAcc.MaxAccID(),
                    IdentityID = 7, Recycle = false, RelationID = 2, CustomerName = name, AccMainCod = prefix, CustomerCod = code,
                    Description = "ساخته\u200cشده برای حقوق و دستمزد", AccParentID = parentId,
                    TypeOfBalance = clsAccountChart.DefaultBalanceOfGroup(root.AccID), Nature = clsAccountChart.NatureOfGroup(root.AccID)
                };
                db.TblCustomers.InsertOnSubmit(account);
                db.SubmitChanges();
                return account.CustomerID;
            }
        }

        /// <summary>
        /// Each row uses one side only: either Debit or Credit holds the amount and the other is 0.
        /// </summary>
        public sealed class DocRow { public long Account; public decimal Debit, Credit; public string Text; }

        // -----------------------------------------------------------------

        public static List<DocRow> DocumentRows(IList<PayrollLine> lines, PayrollSettings s, string monthTitle)
        {
            // debit adds a debit row for a positive amount, a credit row of the absolute value for
            // a negative one, and no row for zero. credit flips the sign first. So a zero total
            // never reaches Save's account check, and an unset account with nothing to post is
            // accepted.
            var rows = new List<DocRow>();
            Action<long, decimal, string> debit = (acc, amount, text) =>
            {
                if (amount > 0) rows.Add(new DocRow { Account = acc, Debit = amount, Text = text });
                else if (amount < 0) rows.Add(new DocRow { Account = acc, Credit = -amount, Text = text });
            };
            Action<long, decimal, string> credit = (acc, amount, text) => debit(acc, -amount, text);

            // The document balances when the gross total equals net plus employee insurance plus
            // tax plus other deductions. Example: gross 1000 and employer 200 debit 1200. Net 900,
            // insurance 70 + 200, tax 30 and other 0 credit the same 1200.
            decimal gross = lines.Sum(l => l.Gross);
            decimal employer = lines.Sum(l => l.EmployerInsurance);
            decimal eydi = lines.Sum(l => l.EydiAccrual);
            decimal sanavat = lines.Sum(l => l.SanavatAccrual);

            debit(s.ExpenseAccount, gross, "حقوق و دستمزد " + monthTitle);
            debit(s.EmployerExpenseAccount, employer, "بیمه سهم کارفرما " + monthTitle);
            debit(s.EydiExpenseAccount, eydi, "ذخیره عیدی و پاداش " + monthTitle);
            debit(s.SanavatExpenseAccount, sanavat, "ذخیره سنوات " + monthTitle);

            // The net of each employee is owed to him, on his own account.
            foreach (var l in lines)
                credit(l.CustomerID, l.Net, "خالص حقوق " + monthTitle + " - " + l.Name);
            // Employee and employer insurance go to one payable row, so the employer share debited
            // above is credited here.
            credit(s.InsurancePayableAccount, lines.Sum(l => l.EmployeeInsurance) + employer, "حق بیمه " + monthTitle + " (سهم کارکنان و کارفرما)");
            credit(s.TaxPayableAccount, lines.Sum(l => l.Tax), "مالیات حقوق " + monthTitle);
            credit(s.OtherDeductionAccount, lines.Sum(l => l.OtherDeduction), "سایر کسور حقوق " + monthTitle);
            credit(s.EydiReserveAccount, eydi, "ذخیره عیدی و پاداش " + monthTitle);
            credit(s.SanavatReserveAccount, sanavat, "ذخیره سنوات " + monthTitle);

            return rows;
        }

        /// <summary>
        /// An EditPayrollId of 0 means a new payroll. Only lines with Include set are saved.
        /// </summary>
        public sealed class SaveRequest
        {
            public int Year;
            public int Month;
            public DateTime Date;
            public string Description = "";
            public PayrollSettings Settings;
            public long EditPayrollId;
            public List<PayrollLine> Lines = new List<PayrollLine>();
        }

        /// <summary>
        /// Returns null on success and a message otherwise. On failure before the document is
        /// written, both out values stay 0. All work runs on Db.Shared: the month is locked, the
        /// live head is checked, the rows are built and validated, and an edited payroll's document
        /// and head are retired under the same number. The document, its details, the head and the
        /// rows are then inserted in that order.
        /// </summary>
        public static string Save(SaveRequest r, out long documentNumber, out long payrollId)
        {
            documentNumber = 0; payrollId = 0;
            var rows = r.Lines.Where(l => l.Include).ToList();
            if (rows.Count == 0)
                return "هیچ کارمندی در لیست حقوق انتخاب نشده است.";
            var db = Db.Shared;
            string title = PayrollCalc.MonthTitle(r.Year, r.Month);

            // Two people of two windows must not both slip past the "is there
            // one already" check; the lock holds until the transaction ends.
            db.ExecuteQuery<int>("SELECT COUNT(*) FROM dbo.TblPayroll WITH (UPDLOCK, HOLDLOCK) WHERE PYear = {0} AND PMonth = {1}", r.Year, r.Month).First();

            var existing = LiveHead(db, r.Year, r.Month);
            // A live payroll of the month that is not the one being edited blocks the save.
            // Editing the live one passes, and an edit whose payroll is no longer live is refused
            // by the next check.
            if (existing != null && existing.PayrollID != r.EditPayrollId)
                return "سند حقوق " + title + " همین حالا (سند شماره " + existing.DocumentNumber + ") ثبت شده است. برای تغییر، همان لیست را باز و اصلاح کنید.";
            if (existing == null && r.EditPayrollId > 0)
                return "لیست حقوقی که اصلاح می\u200cکردید دیگر وجود ندارد (سند آن حذف شده است). لیست را از نو بسازید.";

            var docRows = DocumentRows(rows, r.Settings, title);
            // Any row still on account 0 or below stops the save before anything is written.
            foreach (var dr in docRows)
            {
                if (dr.Account <= 0) return "حساب\u200cهای سند حقوق کامل نیست؛ تنظیمات حقوق و دستمزد (حساب\u200cها) را بررسی کنید.";
            }
            // Balance is checked before emptiness; an empty row list balances at 0 = 0, so the
            // count check below is still needed.
            if (docRows.Sum(x => x.Debit) != docRows.Sum(x => x.Credit))
                return "جمع بدهکار و بستانکار سند حقوق برابر نشد.";
            if (docRows.Count == 0)
                return "مبلغی برای ثبت سند حقوق نیست.";

            // The Recycle comparisons use a byte variable so they match the byte column's type.
            byte exist = 1;
            if (existing != null)
            {
                // An edit reuses the old document number. The old document rows and the old head
                // move to Recycle 2, so LiveHeadSql no longer finds them, while the new pair
                // written below with the same number becomes the live one.
                documentNumber = existing.DocumentNumber;
                long number = documentNumber;
                foreach (var doc in db.TblAccounts.Where(a => a.DocumentNumber == number && a.Recycle == exist).ToList())
                    doc.Recycle = 2;
                db.SubmitChanges();
                db.ExecuteCommand("UPDATE dbo.TblPayroll SET Recycle = 2 WHERE PayrollID = {0}", existing.PayrollID);
            }
            else
                documentNumber = new clsAccount().MaxDocumentNumber();

            // A blank description defaults to the month title, and it is cut to 250 characters for
            // the document.
            string description = Trim(string.IsNullOrWhiteSpace(r.Description) ? "سند حقوق و دستمزد " + title : r.Description.Trim(), 250);
            var doc2 = new TblAccount
            {
                Recycle = exist, StoreID = clsPublic.StoreId, CustomerID = 0, AccountDate = r.Date.Date,
                Description = description, DocumentNumber = documentNumber, DraftID = 0, BillNumber = 0,
                UserID = clsPublic.shortUserID, MainDocumentID = clsMainDocument.NewDocumentID(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.سند_عادي_حسابداری, 0, clsMainDocument.MaxDocumentSerialNumber(), 0),
                AccountDateTimeRegister = clsPublic.ServerDateTim(), AccountType = 12
            };
            db.TblAccounts.InsertOnSubmit(doc2);
            // Submitting here assigns doc2.AccountID, which every detail row below refers to.
            db.SubmitChanges();

            // Detail rows are numbered from 1 in DocumentRows order. DebitID or CreditorID is set
            // only for the side the row uses, and PayReceiptID records that side.
            int rowNo = 1;
            foreach (var dr in docRows)
            {
                db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = doc2.AccountID, BankId = 0, CashID = 0, DraftCostID = 0,
                    Debit = dr.Debit, Creditor = dr.Credit,
                    DebitID = dr.Debit > 0 ? dr.Account : 0, CreditorID = dr.Credit > 0 ? dr.Account : 0,
                    PayReceiptID = dr.Debit > 0 ? (int)ObvaVo.Windows.Enumaration.Payreceipt_Status.پرداخت_شده : (int)ObvaVo.Windows.Enumaration.Payreceipt_Status.دریافت_شده,
                    RowDescription = Trim(dr.Text, 250), RowIndex = rowNo++
                });
            }
            // The details are committed before the head is inserted, so the head always refers to
            // a document that already has rows.
            db.SubmitChanges();
            // OUTPUT into a table variable returns the new identity. The head stores the request's
            // own description trimmed to 400, which may be empty, with totals over the included
            // lines only.
            payrollId = db.ExecuteQuery<long>(
                "DECLARE @o TABLE (id bigint); " +
                "INSERT INTO dbo.TblPayroll (PYear, PMonth, DocDate, DocumentNumber, Description, EmployeeCount, TotalGross, TotalNet, Recycle, UserID, StoreID) " +
                "OUTPUT INSERTED.PayrollID INTO @o VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, 1, {8}, {9}); " +
                "SELECT id FROM @o",
                r.Year, r.Month, r.Date.Date, documentNumber, Trim(r.Description, 400), rows.Count, rows.Sum(l => l.Gross), rows.Sum(l => l.Net), clsPublic.shortUserID, clsPublic.StoreId).First();
            // Rows are numbered from 1 in line order, and LoadLines reads them back by RowNo in
            // the same order.
            int index = 1;
            foreach (var l in rows)
                InsertRow(db, payrollId, index++, l);
            return null;
        }

        /// <summary>
        /// The fixed columns come first. Then each MoneyColumns name is read from the PayrollLine
        /// field of that name and cast to decimal, so every entry there must be a public decimal
        /// field of PayrollLine. Manual stores the override names joined by commas, which LoadLines
        /// turns back into Overrides.
        /// </summary>
        private static void InsertRow(BellaVanRepositorydbmlDataContext db, long payrollId, int rowNo, PayrollLine l)
        {
            var names = new List<string> { "PayrollID", "RowNo", "CustomerID", "Name", "PersonalCode", "Method", "Rate", "MonthDays", "EmployedDays", "UnpaidDays", "WorkDays", "AbsenceDays", "WorkHours", "OvertimeHours", "NightHours", "HolidayHours", "DeficitHours", "Children", "Insured", "Married", "Tracked", "Manual" };
            var values = new List<object> { payrollId, rowNo, l.CustomerID, Trim(l.Name, 200), Trim(l.PersonalCode, 50), (byte)l.Method, l.Rate, l.MonthDays, l.EmployedDays, l.UnpaidDays, l.WorkDays, l.AbsenceDays, l.WorkHours, l.OvertimeHours, l.NightHours, l.HolidayHours, l.DeficitHours, l.Children, l.Insured, l.Married, l.Tracked, Trim(string.Join(",", l.Overrides.Keys), 400) };
            foreach (var name in MoneyColumns)
            {
                names.Add(name);
                values.Add((decimal)typeof(PayrollLine).GetField(name).GetValue(l));
            }
            // One placeholder per value: the 22 fixed columns plus 24 amounts give "{0}, {1}, …,
            // {45}", so the names and values lists must stay the same length and order.
            string holders = string.Join(", ", Enumerable.Range(0, values.Count).Select(i => "{" + i.ToString(CultureInfo.InvariantCulture) + "}"));
            db.ExecuteCommand("INSERT INTO dbo.TblPayrollRow (" + string.Join(", ", names) + ") VALUES (" + holders + ")", values.ToArray());
        }

        // Turns off the payroll and its document.
        public static void Delete(PayrollHead head)
        {
            // Nothing is removed. The document rows and the head move to Recycle 3 on Db.Shared,
            // inside whatever transaction the caller holds, and LiveHeadSql then skips the
            // payroll.
            var db = Db.Shared;
            byte exist = 1;
            long number = head.DocumentNumber;
            foreach (var doc in db.TblAccounts.Where(a => a.DocumentNumber == number && a.Recycle == exist).ToList())
                doc.Recycle = 3;
            db.SubmitChanges();
            db.ExecuteCommand("UPDATE dbo.TblPayroll SET Recycle = 3 WHERE PayrollID = {0}", head.PayrollID);
        }

        /// <summary>
        /// Null becomes "", and the text is trimmed of surrounding white space and then cut to max
        /// characters: "  abc  " with max 2 gives "ab".
        /// </summary>
        public static string Trim(string text, int max)
        {
            text = (text ?? "").Trim();
            return text.Length <= max ? text : text.Substring(0, max);
        }
    }
}
