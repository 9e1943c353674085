/*
 * Runs installment sales on SQL Server: it creates its own tables when they are missing, keeps
 * settings as prefixed option rows, turns a sale invoice into a plan with scheduled rows, and
 * posts balanced accounting documents for interest, late penalties and interest realization. Reads
 * go through Load, which builds the live plans and attaches each plan's rows together with paid
 * totals taken from payment rows. SavePlan, DeletePlan, RecordReceipt and AfterInvoiceEdited work
 * on the shared data context, mixing LINQ inserts with raw SQL commands. A payment row counts
 * toward a row's paid total only while its accounting document is still live (Recycle = 1), so
 * marking that document deleted reopens the installments it paid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Globalization;
using System.Collections;
using System.Transactions;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// موتور فروش اقساطی: جدول‌ها، تنظیمات، پرونده‌های اقساط، اسناد حسابداری
    /// سود و جریمه و دریافت اقساط.
    /// </summary>
    public static class clsInstallment
    {
        #region جدول‌ها و گزینه‌ها

        /// <summary>
        /// Table names spliced into the raw SQL throughout the class; SchemaCommands spells the
        /// same names out literally, so a rename has to change both places.
        /// </summary>
        public const string PlanTable = "dbo.TblInstallmentPlan";
        public const string RowTable = "dbo.TblInstallment";
        public const string PayTable = "dbo.TblInstallmentPay";
        public const string NotifyTable = "dbo.TblInstallmentNotify";
        public const string RunTable = "dbo.TblInstallmentNotifyRun";

        /// <summary>نوع سطر پرداخت: دریافت قسط.</summary>
        public const byte KindPay = 1;
        /// <summary>نوع سطر پرداخت: جریمه تأخیر.</summary>
        public const byte KindPenalty = 2;

        /// <summary>
        /// Every option row for this feature is stored in dbo.TblOption under this prefix.
        /// LoadSettings strips it by length after matching the literal pattern 'Installment.%', so
        /// the constant and that pattern must stay identical.
        /// </summary>
        private const string Prefix = "Installment.";

        /// <summary>الگوی پیش‌فرض پیام پیش از سررسید.</summary>
        public const string DefaultTextBefore = "{نام} عزیز، سلام\nقسط {شماره_قسط} از {تعداد_اقساط} شما به مبلغ {مبلغ} {واحد} در تاریخ {سررسید} ({روز}) سررسید می‌شود.\nمانده اقساط: {مانده_کل} {واحد}\n{فروشگاه} {تلفن}";
        /// <summary>الگوی پیش‌فرض پیام روز سررسید.</summary>
        public const string DefaultTextDue = "{نام} عزیز، سلام\nامروز {سررسید} سررسید قسط {شماره_قسط} شما به مبلغ {مبلغ} {واحد} است. لطفاً نسبت به پرداخت اقدام فرمایید.\n{فروشگاه} {تلفن}";
        /// <summary>الگوی پیش‌فرض پیام معوق.</summary>
        public const string DefaultTextOverdue = "{نام} عزیز، سلام\nقسط {شماره_قسط} شما به مبلغ {مبلغ} {واحد} با سررسید {سررسید}، {روز_تاخیر} روز معوق است.{جریمه}\nلطفاً هرچه زودتر پرداخت فرمایید.\n{فروشگاه} {تلفن}";
        /// <summary>الگوی پیش‌فرض پیام تشکر دریافت.</summary>
        public const string DefaultTextReceipt = "{نام} عزیز، سلام\nمبلغ {مبلغ_دریافتی} {واحد} بابت اقساط فاکتور {فاکتور} در تاریخ {تاریخ} دریافت شد. سپاسگزاریم.\nمانده اقساط: {مانده_کل} {واحد}{قسط_بعدی}\n{فروشگاه}";
        /// <summary>الگوی پیام بلافاصلهٔ ثبت طرح اقساطی.</summary>
        public const string DefaultTextPlan = "{نام} عزیز، سلام\nفاکتور {فاکتور} به {تعداد_اقساط} قسط تبدیل شد؛ مبلغ هر قسط {مبلغ_قسط} {واحد} و سررسید قسط اول {سررسید_اول}.\nجمع اقساط: {جمع_اقساط} {واحد}\n{فروشگاه} {تلفن}";

        /// <summary>شرح متغیرهای الگو برای نمایش در بالای صفحه.</summary>
        public const string PlaceholderHelp = "{نام}  {شماره_قسط}  {تعداد_اقساط}  {مبلغ}  {سررسید}  {روز}  {روز_تاخیر}  {جریمه}  {مانده_کل}  {فاکتور}  {مبلغ_دریافتی}  {تاریخ}  {قسط_بعدی}  {مبلغ_قسط}  {سررسید_اول}  {جمع_اقساط}  {فروشگاه}  {تلفن}  {واحد}";

        /// <summary>گروه حساب پیش‌فرض برای حساب‌های درآمد فروش اقساطی.</summary>
        private const long OtherOperatingIncomeAccID = 43;
        /// <summary>گروه حساب پیش‌فرض برای سود تحقق‌نیافته.</summary>
        private const long DeferredIncomeAccID = 35;
        /// <summary>
        /// Fallback parent groups for EnsureAccount, used only when the preferred groups 43 and 35
        /// are not found in the account chart.
        /// </summary>
        private const long IncomeGroupAccID = 6;
        private const long LongTermLiabilityGroupAccID = 4;

        /// <summary>
        /// Connection string for which the schema commands last completed. A different connection
        /// string makes EnsureSchema run them again. Before the first run it is null, so even an
        /// empty connection string triggers one run.
        /// </summary>
        private static string ensuredFor;
        private static readonly object ensureLock = new object();

        /// <summary>
        /// Each command creates a table and its indexes only when OBJECT_ID finds no such table, so
        /// running the commands again leaves existing tables untouched. For the same reason, a
        /// column added here never reaches a database that already has the table.
        /// </summary>
        private static readonly string[] SchemaCommands = new string[] {
            // جدول پرونده‌های اقساط
            "IF OBJECT_ID(N'dbo.TblInstallmentPlan', N'U') IS NULL " +
            "BEGIN CREATE TABLE dbo.TblInstallmentPlan (" +
            "PlanID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblInstallmentPlan PRIMARY KEY, " +
            "PlanNumber bigint NOT NULL, " +
            "InvoiceID bigint NOT NULL, " +
            "InvoiceNumber bigint NOT NULL, " +
            "CustomerID bigint NOT NULL, " +
            "PlanDate date NOT NULL, " +
            "InvoiceAmount decimal(28,4) NOT NULL, " +
            "PriorPaid decimal(28,4) NOT NULL, " +
            "PrePayment decimal(28,4) NOT NULL, " +
            "Principal decimal(28,4) NOT NULL, " +
            "PrePayDocNumber bigint NOT NULL CONSTRAINT DF_TblInstallmentPlan_PrePayDoc DEFAULT (0), " +
            "Method tinyint NOT NULL, " +
            "AnnualRate decimal(12,4) NOT NULL, " +
            "Formula nvarchar(500) NOT NULL CONSTRAINT DF_TblInstallmentPlan_Formula DEFAULT (N''), " +
            "FormulaTarget tinyint NOT NULL CONSTRAINT DF_TblInstallmentPlan_FormulaTarget DEFAULT (0), " +
            "InstallmentCount int NOT NULL, " +
            "IntervalValue int NOT NULL, " +
            "IntervalUnit tinyint NOT NULL, " +
            "FirstDue date NOT NULL, " +
            "RoundTo decimal(28,4) NOT NULL, " +
            "RemainderOnFirst bit NOT NULL, " +
            "TotalInterest decimal(28,4) NOT NULL, " +
            "TotalAmount decimal(28,4) NOT NULL, " +
            "PenaltyMode tinyint NOT NULL, " +
            "PenaltyValue decimal(28,4) NOT NULL, " +
            "GraceDays int NOT NULL, " +
            "DeferInterest bit NOT NULL, " +
            "InterestDocNumber bigint NOT NULL CONSTRAINT DF_TblInstallmentPlan_InterestDoc DEFAULT (0), " +
            "Guarantee nvarchar(400) NOT NULL CONSTRAINT DF_TblInstallmentPlan_Guarantee DEFAULT (N''), " +
            "Description nvarchar(400) NOT NULL CONSTRAINT DF_TblInstallmentPlan_Description DEFAULT (N''), " +
            "Notify bit NOT NULL CONSTRAINT DF_TblInstallmentPlan_Notify DEFAULT (1), " +
            "Recycle tinyint NOT NULL CONSTRAINT DF_TblInstallmentPlan_Recycle DEFAULT (1), " +
            "UserID smallint NOT NULL, " +
            "StoreID int NOT NULL, " +
            "CreatedAt datetime NOT NULL CONSTRAINT DF_TblInstallmentPlan_CreatedAt DEFAULT (GETDATE()), " +
            "Notes nvarchar(max) NULL); " +
            "CREATE INDEX IX_TblInstallmentPlan_Invoice ON dbo.TblInstallmentPlan (InvoiceID); " +
            "CREATE INDEX IX_TblInstallmentPlan_Customer ON dbo.TblInstallmentPlan (CustomerID); END",

            // جدول سطرهای قسط هر پرونده
            "IF OBJECT_ID(N'dbo.TblInstallment', N'U') IS NULL " +
            "BEGIN CREATE TABLE dbo.TblInstallment (" +
            "InstallmentID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblInstallment PRIMARY KEY, " +
            "PlanID bigint NOT NULL, " +
            "RowNo int NOT NULL, " +
            "DueDate date NOT NULL, " +
            "Amount decimal(28,4) NOT NULL, " +
            "PrincipalPart decimal(28,4) NOT NULL, " +
            "InterestPart decimal(28,4) NOT NULL, " +
            "Note nvarchar(200) NOT NULL CONSTRAINT DF_TblInstallment_Note DEFAULT (N'')); " +
            "CREATE INDEX IX_TblInstallment_Plan ON dbo.TblInstallment (PlanID, RowNo); " +
            "CREATE INDEX IX_TblInstallment_Due ON dbo.TblInstallment (DueDate); END",

            // جدول دریافت/پرداخت هر قسط
            "IF OBJECT_ID(N'dbo.TblInstallmentPay', N'U') IS NULL " +
            "BEGIN CREATE TABLE dbo.TblInstallmentPay (" +
            "PayID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblInstallmentPay PRIMARY KEY, " +
            "PlanID bigint NOT NULL, " +
            "InstallmentID bigint NOT NULL, " +
            "Kind tinyint NOT NULL, " +
            "Amount decimal(28,4) NOT NULL, " +
            "InterestPart decimal(28,4) NOT NULL CONSTRAINT DF_TblInstallmentPay_Interest DEFAULT (0), " +
            "PayDate date NOT NULL, " +
            "DocNumber bigint NOT NULL, " +
            "RealizeDocNumber bigint NOT NULL CONSTRAINT DF_TblInstallmentPay_Realize DEFAULT (0), " +
            "UserID smallint NOT NULL, " +
            "CreatedAt datetime NOT NULL CONSTRAINT DF_TblInstallmentPay_CreatedAt DEFAULT (GETDATE())); " +
            "CREATE INDEX IX_TblInstallmentPay_Installment ON dbo.TblInstallmentPay (InstallmentID, Kind); " +
            "CREATE INDEX IX_TblInstallmentPay_Plan ON dbo.TblInstallmentPay (PlanID); " +
            "CREATE INDEX IX_TblInstallmentPay_Doc ON dbo.TblInstallmentPay (DocNumber); END",

            // جدول گزارش پیام‌های ارسالی
            "IF OBJECT_ID(N'dbo.TblInstallmentNotify', N'U') IS NULL " +
            "BEGIN CREATE TABLE dbo.TblInstallmentNotify (" +
            "NotifyID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblInstallmentNotify PRIMARY KEY, " +
            "InstallmentID bigint NOT NULL, " +
            "PlanID bigint NOT NULL, " +
            "CustomerID bigint NOT NULL, " +
            "Kind tinyint NOT NULL, " +
            "Channel tinyint NOT NULL, " +
            "Phone varchar(20) NOT NULL CONSTRAINT DF_TblInstallmentNotify_Phone DEFAULT (''), " +
            "Body nvarchar(max) NULL, " +
            "State tinyint NOT NULL, " +
            "Error nvarchar(400) NULL, " +
            "RefID bigint NOT NULL CONSTRAINT DF_TblInstallmentNotify_Ref DEFAULT (0), " +
            "SentDate date NOT NULL, " +
            "UserID smallint NOT NULL, " +
            "CreatedAt datetime NOT NULL CONSTRAINT DF_TblInstallmentNotify_CreatedAt DEFAULT (GETDATE())); " +
            "CREATE INDEX IX_TblInstallmentNotify_Installment ON dbo.TblInstallmentNotify (InstallmentID, Kind, SentDate); " +
            "CREATE INDEX IX_TblInstallmentNotify_Date ON dbo.TblInstallmentNotify (SentDate); END",

            // روزهای اجرای خودکار پیام‌ها
            "IF OBJECT_ID(N'dbo.TblInstallmentNotifyRun', N'U') IS NULL " +
            "CREATE TABLE dbo.TblInstallmentNotifyRun (" +
            "RunDate date NOT NULL CONSTRAINT PK_TblInstallmentNotifyRun PRIMARY KEY, " +
            "Machine nvarchar(100) NULL, " +
            "RunAt datetime NOT NULL CONSTRAINT DF_TblInstallmentNotifyRun_RunAt DEFAULT (GETDATE()))"
        };

        /// <summary>
        /// Runs the schema commands once per connection string using double-checked locking. The
        /// unlocked check skips the lock once the schema is in place, and the check inside the lock
        /// stops two threads that passed the first check together from both running the commands.
        /// </summary>
        public static void EnsureSchema()
        {
            // A null connection string is treated as "", so the comparison with ensuredFor never
            // has to deal with null on this side.
            var constr = clsPublic.strConnectionString ?? "";
            if (ensuredFor == constr)
                return;
            lock (ensureLock)
            {
                if (ensuredFor == constr)
                    return;
                // Suppress keeps the DDL out of any ambient transaction the caller has open, so a
                // later rollback there cannot undo table creation.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var db = Db.NewContext())
                    foreach (string sql in SchemaCommands)
                        db.ExecuteCommand(sql);
                // Recorded only after every command has succeeded. If one command throws, the next
                // call runs the whole list again.
                ensuredFor = constr;
            }
        }

        /// <summary>
        /// Result shape for ExecuteQuery; the property names must match the selected column names
        /// exactly.
        /// </summary>
        public sealed class OptionPair
        {
            public string OptionName { get; set; }
            public string OptionValueText { get; set; }
        }

        /// <summary>
        /// Starts from a new InstallmentSettings with its own defaults and overlays each stored
        /// value. A key that is missing or cannot be parsed keeps the default.
        /// </summary>
        public static InstallmentSettings LoadSettings()
        {
            EnsureSchema();
            // Keys are the option names without the prefix, compared case-insensitively, so
            // "installment.count" and "Installment.Count" land on the same entry.
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (OptionPair row in Db.Read(db => db.ExecuteQuery<OptionPair>("SELECT OptionName, OptionValueText FROM dbo.TblOption WHERE OptionName LIKE N'Installment." + "%'").ToList()))
                if (!string.IsNullOrEmpty(row.OptionName))
                    values[row.OptionName.Substring(Prefix.Length)] = row.OptionValueText ?? "";
            var settings = new InstallmentSettings();
            Func<string, string> text = name => values.TryGetValue(name, out string value) ? value : null;
            // Parses with the invariant culture, the same format SaveSettings writes, so a stored
            // "2.5" reads back as 2.5 whatever the machine's locale is.
            Func<string, decimal, decimal> dec = (name, fallback) => { string raw = text(name); return raw != null && decimal.TryParse(raw, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : fallback; };
            // Integers go through the decimal parser and a cast that drops the fraction: "3.9"
            // gives 3. A value beyond the int range makes the cast throw OverflowException.
            Func<string, int, int> num = (name, fallback) => (int)dec(name, fallback);
            // Only the exact text "1" counts as true; any other stored text, "true" included,
            // reads as false. A missing key keeps the default.
            Func<string, bool, bool> flag = (name, fallback) => { string raw = text(name); return raw != null ? raw == "1" : fallback; };
            // Blank or whitespace-only text counts as missing. An emptied message template
            // therefore falls back to its built-in default instead of sending an empty message.
            Func<string, string, string> str = (name, fallback) => { string raw = text(name); return string.IsNullOrWhiteSpace(raw) ? fallback : raw; };
            // EntryMode is clamped to 0..2: a stored 5 becomes 2 and -1 becomes 0.
            settings.EntryMode = (InstallmentEntryMode)Math.Max(0, Math.Min(2, num("EntryMode", (int)settings.EntryMode)));
            // Enum values pass through an unchecked byte cast with no range check, so only the low
            // byte survives: a stored 300 becomes 44.
            settings.Method = (InstallmentMethod)(byte)num("Method", (int)settings.Method);
            settings.AnnualRate = dec("AnnualRate", settings.AnnualRate);
            // Count and Interval are forced to at least 1, so a stored 0 cannot give an empty
            // schedule or a zero step between due dates.
            settings.Count = Math.Max(1, num("Count", settings.Count));
            settings.Interval = Math.Max(1, num("Interval", settings.Interval));
            settings.Unit = (InstallmentUnit)(byte)num("Unit", (int)settings.Unit);
            settings.PrePayPercent = dec("PrePayPercent", settings.PrePayPercent);
            settings.RoundTo = dec("RoundTo", settings.RoundTo);
            settings.RemainderOnFirst = flag("RemainderOnFirst", settings.RemainderOnFirst);
            settings.Formula = str("Formula", settings.Formula);
            settings.FormulaTarget = (InstallmentFormulaTarget)(byte)num("FormulaTarget", (int)settings.FormulaTarget);
            settings.Surplus = (InstallmentSurplus)(byte)num("Surplus", (int)settings.Surplus);
            settings.PenaltyMode = (InstallmentPenalty)(byte)num("PenaltyMode", (int)settings.PenaltyMode);
            settings.PenaltyValue = dec("PenaltyValue", settings.PenaltyValue);
            settings.GraceDays = num("GraceDays", settings.GraceDays);
            settings.DeferInterest = flag("DeferInterest", settings.DeferInterest);
            // Account ids default to 0 rather than to anything in the settings object.
            // EnsureAccounts treats 0 as "not chosen" and finds or creates the account.
            settings.InterestAccount = (long)dec("InterestAccount", 0);
            settings.DeferredAccount = (long)dec("DeferredAccount", 0);
            settings.PenaltyAccount = (long)dec("PenaltyAccount", 0);
            settings.NotifyEnabled = flag("NotifyEnabled", settings.NotifyEnabled);
            settings.NotifySms = flag("NotifySms", settings.NotifySms);
            settings.NotifyBale = flag("NotifyBale", settings.NotifyBale);
            settings.NotifyTelegram = flag("NotifyTelegram", settings.NotifyTelegram);
            settings.NotifyWhatsApp = flag("NotifyWhatsApp", settings.NotifyWhatsApp);
            settings.NotifyAllChannels = flag("NotifyAllChannels", settings.NotifyAllChannels);
            settings.DaysBefore = num("DaysBefore", settings.DaysBefore);
            settings.OnDueDay = flag("OnDueDay", settings.OnDueDay);
            settings.NotifyOverdue = flag("NotifyOverdue", settings.NotifyOverdue);
            // Overdue reminders repeat at least every 1 day, and the maximum count cannot go below
            // 0.
            settings.OverdueEvery = Math.Max(1, num("OverdueEvery", settings.OverdueEvery));
            settings.OverdueMax = Math.Max(0, num("OverdueMax", settings.OverdueMax));
            settings.ReceiptThanks = flag("ReceiptThanks", settings.ReceiptThanks);
            // The send hour is clamped to a valid clock hour, 0..23.
            settings.SendHour = Math.Max(0, Math.Min(23, num("SendHour", settings.SendHour)));
            settings.ShowAtStartup = flag("ShowAtStartup", settings.ShowAtStartup);
            // Templates fall back to the class's Default* constants, not to whatever the settings
            // object was created with.
            settings.TextBefore = str("TextBefore", DefaultTextBefore);
            settings.TextDue = str("TextDue", DefaultTextDue);
            settings.TextOverdue = str("TextOverdue", DefaultTextOverdue);
            settings.TextReceipt = str("TextReceipt", DefaultTextReceipt);
            settings.TextPlan = str("TextPlan", DefaultTextPlan);
            return settings;
        }

        /// <summary>
        /// Writes every setting as text through TextOptionSet under the prefixed name, using the
        /// formats LoadSettings parses: invariant-culture numbers, enums as their numeric value and
        /// flags as "1" or "0".
        /// </summary>
        public static void SaveSettings(InstallmentSettings s)
        {
            // A null value is stored as "". LoadSettings reads "" in a text setting as blank and
            // substitutes the default template.
            Action<string, string> put = (name, value) => clsOption.TextOptionSet(Prefix + name, value ?? "");
            Func<decimal, string> dec = v => v.ToString(CultureInfo.InvariantCulture);
            Func<bool, string> flag = v => v ? "1" : "0";
            put("EntryMode", ((int)s.EntryMode).ToString(CultureInfo.InvariantCulture));
            put("Method", ((byte)s.Method).ToString(CultureInfo.InvariantCulture));
            put("AnnualRate", dec(s.AnnualRate));
            put("Count", s.Count.ToString(CultureInfo.InvariantCulture));
            put("Interval", s.Interval.ToString(CultureInfo.InvariantCulture));
            put("Unit", ((byte)s.Unit).ToString(CultureInfo.InvariantCulture));
            put("PrePayPercent", dec(s.PrePayPercent));
            put("RoundTo", dec(s.RoundTo));
            put("RemainderOnFirst", flag(s.RemainderOnFirst));
            put("Formula", s.Formula);
            put("FormulaTarget", ((byte)s.FormulaTarget).ToString(CultureInfo.InvariantCulture));
            put("Surplus", ((byte)s.Surplus).ToString(CultureInfo.InvariantCulture));
            put("PenaltyMode", ((byte)s.PenaltyMode).ToString(CultureInfo.InvariantCulture));
            put("PenaltyValue", dec(s.PenaltyValue));
            put("GraceDays", s.GraceDays.ToString(CultureInfo.InvariantCulture));
            put("DeferInterest", flag(s.DeferInterest));
            // An account id of 0 is stored as-is and still means "not chosen" when read back.
            put("InterestAccount", s.InterestAccount.ToString(CultureInfo.InvariantCulture));
            put("DeferredAccount", s.DeferredAccount.ToString(CultureInfo.InvariantCulture));
            put("PenaltyAccount", s.PenaltyAccount.ToString(CultureInfo.InvariantCulture));
            put("NotifyEnabled", flag(s.NotifyEnabled));
            put("NotifySms", flag(s.NotifySms));
            put("NotifyBale", flag(s.NotifyBale));
            put("NotifyTelegram", flag(s.NotifyTelegram));
            put("NotifyWhatsApp", flag(s.NotifyWhatsApp));
            put("NotifyAllChannels", flag(s.NotifyAllChannels));
            put("DaysBefore", s.DaysBefore.ToString(CultureInfo.InvariantCulture));
            put("OnDueDay", flag(s.OnDueDay));
            put("NotifyOverdue", flag(s.NotifyOverdue));
            put("OverdueEvery", s.OverdueEvery.ToString(CultureInfo.InvariantCulture));
            put("OverdueMax", s.OverdueMax.ToString(CultureInfo.InvariantCulture));
            put("ReceiptThanks", flag(s.ReceiptThanks));
            put("SendHour", s.SendHour.ToString(CultureInfo.InvariantCulture));
            put("ShowAtStartup", flag(s.ShowAtStartup));
            put("TextBefore", s.TextBefore);
            put("TextDue", s.TextDue);
            put("TextOverdue", s.TextOverdue);
            put("TextReceipt", s.TextReceipt);
            put("TextPlan", s.TextPlan);
        }

        #endregion

        #region قالب متنی

        /// <summary>تعداد رقم اعشار مبالغ بر اساس تنظیم نمایش اعداد.</summary>
        public static int Decimals
        {
            // Rounding precision for money in this class: 2 when the number-display setting uses
            // decimals, otherwise 0. Any exception while reading that setting gives 0.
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

        /// <summary>مبلغ با جداکنندهٔ هزارگان و ارقام تبدیل‌شده.</summary>
        public static string Money(decimal value)
        {
            decimal abs = Math.Abs(value);
            // Formats the absolute value and adds the sign afterwards, so the minus stays in front
            // after digit conversion. With decimals, "#,0.##" drops trailing zeros (1234.50 gives
            // "1,234.5"); without them the value is rounded to whole units (1234.56 gives
            // "1,235").
            string body = abs.ToString(Decimals > 0 ? "#,0.##" : "#,0", CultureInfo.InvariantCulture);
            return clsDigits.Convert(value < 0 ? "-" + body : body);
        }

        /// <summary>نمایش درصد به قالب سیستم.</summary>
        public static string Percent(decimal value)
        {
            // Rounds to two places and drops trailing zeros before the percent sign is added:
            // 12.50 gives "12.5", 7.006 gives "7.01".
            return clsDigits.Convert(Math.Round(value, 2).ToString("0.##", CultureInfo.InvariantCulture) + "٪");
        }

        /// <summary>تبدیل میلادی به شمسی.</summary>
        public static string Date(DateTime date)
        {
            // The calendar conversion itself happens in clsPublic; this only passes its result
            // through digit conversion.
            return clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(date));
        }

        public static string Date(DateTime? date)
        {
            // A null date shows as an empty string.
            return !date.HasValue ? "" : Date(date.Value);
        }

        /// <summary>روز هفته فارسی از روی تقویم.</summary>
        public static string WeekDay(DateTime date)
        {
            // DayOfWeek counts from Sunday = 0 to Saturday = 6, so the WeekDays array must start
            // with Sunday's name and end with Saturday's.
            return WeekDays[(int)date.DayOfWeek];
        }


        /// <summary>
        /// Indexed by DayOfWeek, so the order must stay Sunday first and Saturday last.
        /// </summary>
        private static readonly string[] WeekDays = new string[] { "یکشنبه", "دوشنبه", "سه‌شنبه", "چهارشنبه", "پنجشنبه", "جمعه", "شنبه" };

        /// <summary>واحد پول تنظیم‌شدهٔ سامانه برای نمایش در فرم‌ها و پیام‌ها.</summary>
        public static string UnitName
        {
            get
            {
                // A null or failing currency setting gives "", so callers can append the unit name
                // without checking it.
                try { return (clsOption.UnitPrice ?? "").Trim(); }
                catch (Exception) { return ""; }
            }
        }

        #endregion

        #region حساب‌های پیش‌فرض

        /// <summary>
        /// حساب‌های سود، جریمه و (در حالت سود تحقق‌نیافته) سود معوق را در صورت
        /// نبود یا حذف‌شدن می‌سازد و شناسهٔ تازه را در تنظیمات ذخیره می‌کند.
        /// </summary>
        public static void EnsureAccounts(InstallmentSettings s)
        {
            // EnsureAccount returns either the current id or the id of an account it found or
            // created. The interest and penalty accounts share the same parent group but have
            // different names, so they never collapse into one account.
            long id = EnsureAccount(s.InterestAccount, "سود فروش اقساطی", OtherOperatingIncomeAccID, IncomeGroupAccID);
            // The id is written back to the settings object and to the stored option only when it
            // changed, so repeated calls with valid accounts write nothing.
            if (id != s.InterestAccount)
            {
                s.InterestAccount = id;
                clsOption.TextOptionSet(Prefix + "InterestAccount", id.ToString(CultureInfo.InvariantCulture));
            }
            id = EnsureAccount(s.PenaltyAccount, "درآمد جریمه تأخیر اقساط", OtherOperatingIncomeAccID, IncomeGroupAccID);
            if (id != s.PenaltyAccount)
            {
                s.PenaltyAccount = id;
                clsOption.TextOptionSet(Prefix + "PenaltyAccount", id.ToString(CultureInfo.InvariantCulture));
            }
            // The deferred-interest account is checked only when interest is deferred; otherwise
            // its stored id is left as it is, possibly 0.
            if (s.DeferInterest)
            {
                id = EnsureAccount(s.DeferredAccount, "سود تحقق‌نیافته فروش اقساطی", DeferredIncomeAccID, LongTermLiabilityGroupAccID);
                if (id != s.DeferredAccount)
                {
                    s.DeferredAccount = id;
                    clsOption.TextOptionSet(Prefix + "DeferredAccount", id.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Returns the name of a TblCustomers row. Posting accounts are rows of the same table
        /// (EnsureAccount creates them there), so this serves both people and ledger accounts. An
        /// id of 0 or below, or an unknown id, gives "".
        /// </summary>
        public static string AccountName(long customerId)
        {
            if (customerId <= 0)
                return "";
            return Db.Read(db => (from c in db.TblCustomers where c.CustomerID == customerId select c.CustomerName).FirstOrDefault()) ?? "";
        }

        /// <summary>
        /// حساب داده‌شده را اگر موجود باشد برمی‌گرداند؛ وگرنه حسابی به همین نام
        /// زیر گروه مربوط (یا گروه جایگزین) پیدا یا ساخته می‌شود.
        /// </summary>
        private static long EnsureAccount(long current, string name, long parentAccID, long fallbackAccID)
        {
            // Suppress runs the lookups and the insert outside any ambient transaction, so an
            // account created here is kept even if the caller's transaction later rolls back.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                // The current id is kept only if that row still exists and is not recycled; a
                // recycled account counts as missing.
                if (current > 0 && (from c in db.TblCustomers where c.CustomerID == current && c.Recycle == false select c.CustomerID).Any())
                    return current;
                AccountChart chart = clsAccountChart.Load();
                AccountNode parent;
                // Tries the preferred parent group first, then the fallback. If neither exists in
                // the chart it throws, and the message asks the user to choose the account in the
                // settings.
                if (!chart.ByAccID.TryGetValue(parentAccID, out parent) && !chart.ByAccID.TryGetValue(fallbackAccID, out parent))
                    throw new InvalidOperationException("حساب «" + name + "» ساخته نشد: گروه حساب مربوط در کدینگ پیدا نشد. حساب را در تنظیمات فروش اقساطی انتخاب کنید.");
                long parentId = parent.AccID;
                // Before creating anything, reuses a live account with the same name under the
                // same parent, so a lost or zeroed setting does not produce duplicates on every
                // call.
                TblCustomer existing = (from c in db.TblCustomers where c.Recycle == false && c.AccParentID == parentId && c.CustomerName == name select c).FirstOrDefault();
                if (existing != null)
                    return existing.CustomerID;
                // نوع، مانده و ماهیت حساب از ریشهٔ شاخهٔ گروه به دست می‌آید.
                AccountNode top = parent;
                // Climbs to the root of the group's branch. The root group decides the new
                // account's type, default balance and nature.
                while (top.Parent != null)
                    top = top.Parent;
                // A negative child prefix is rejected with the message that the group code is too
                // long.
                long prefix = parent.ChildPrefix;
                if (prefix < 0)
                    throw new InvalidOperationException("حساب «" + name + "» ساخته نشد: کد حساب گروه بیش از حد طولانی است.");
                // The new code is the highest live code under this parent plus one: existing codes
                // 1, 2 and 5 give 6, and an empty parent gives 1.
                long next = (from c in db.TblCustomers where c.Recycle == false && c.AccParentID == parentId select (long?)c.CustomerCod).Max() ?? 0;
                // The root group id picks the type: root 7 gives 2, root 6 gives 3, any other root
                // gives 1.
                int accType = top.AccID == 7 ? 2 : top.AccID == 6 ? 3 : 1;
                var created = new TblCustomer {
                    StoreID = clsPublic.StoreId, LevelID = 1, TurnID = 1, CustomerAccType = accType,
                    AccID = clsAcc.MaxAccID(), IdentityID = 7, Recycle = false, RelationID = 2,
                    CustomerName = name, AccMainCod = prefix, CustomerCod = next + 1,
                    Description = "ساخته\u200Cشده برای فروش اقساطی", AccParentID = parentId,
                    TypeOfBalance = clsAccountChart.DefaultBalanceOfGroup(top.AccID), Nature = clsAccountChart.NatureOfGroup(top.AccID) };
                // Submitted at once on its own context. LINQ to SQL fills the database-generated
                // CustomerID on the object during SubmitChanges, which is what gets returned.
                db.TblCustomers.InsertOnSubmit(created);
                db.SubmitChanges();
                return created.CustomerID;
            }
        }

        #endregion

        #region سند حسابداری

        /// <summary>
        /// One posting of a single amount from the Debit account to the Credit account; both are
        /// TblCustomers ids. PostDocument requires both to be positive and different.
        /// </summary>
        public sealed class DocLine
        {
            public long Debit, Credit;
            public decimal Amount;
            public string Text;
        }

        /// <summary>
        /// ثبت سند اقساط با AccountType = 12 و BillNumber = شمارهٔ فاکتور فروش.
        /// هر ردیف یک سطر بدهکار و یک سطر بستانکار با همان حساب‌ها می‌سازد.
        /// شمارهٔ سند ثبت‌شده را برمی‌گرداند.
        /// </summary>
        public static long PostDocument(long customerId, DateTime date, string description, long billNumber, IList<DocLine> lines)
        {
            // Lines with a zero or negative amount are dropped. If none remain, nothing is posted
            // and 0 is returned, which callers store as "no document" (DeleteDocument ignores
            // numbers of 0 or below).
            var rows = lines.Where(l => l.Amount > 0).ToList();
            if (rows.Count == 0)
                return 0;
            // Every line is checked before anything is written, so a missing interest or penalty
            // account stops the posting with no partial document left behind.
            foreach (DocLine l in rows)
                if (l.Debit <= 0 || l.Credit <= 0 || l.Debit == l.Credit)
                    throw new InvalidOperationException("حساب\u200Cهای سند فروش اقساطی کامل نیست؛ تنظیمات فروش اقساطی (حساب سود و جریمه) را بررسی کنید.");
            // The header is submitted first on its own because the detail rows need the AccountID
            // the database generates for it.
            BellaVanRepositorydbmlDataContext db = Db.Shared;
            // The main-document record is created before the header, which refers to it through
            // MainDocumentID.
            long docId = clsMainDocument.NewDocumentID(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.ConversionDoc, customerId, clsMainDocument.MaxDocumentSerialNumber(), 0);
            // Description and row texts are trimmed and cut to 250 characters.
            string desc = (description ?? "").Trim();
            var account = new TblAccount
            {
                Recycle = 1,
                StoreID = clsPublic.StoreId,
                CustomerID = customerId,
                AccountDate = date.Date,
                Description = desc.Length > 250 ? desc.Substring(0, 250) : desc,
                DocumentNumber = new clsAccount().MaxDocumentNumber(),
                DraftID = 0,
                BillNumber = billNumber,
                UserID = clsPublic.shortUserID,
                MainDocumentID = docId,
                AccountDateTimeRegister = clsPublic.ServerDateTim(),
                AccountType = 12,
            };
            db.TblAccounts.InsertOnSubmit(account);
            db.SubmitChanges();
            int index = 1;
            // Every detail row of these documents carries PayReceiptID 8.
            int method = 8;
            // Each line becomes two detail rows, both naming the same debit and credit accounts:
            // the first holds the amount as a debit, the second as a credit. The document
            // therefore always balances, and RowIndex runs on across lines, so two lines get
            // indexes 1 to 4.
            foreach (DocLine l in rows)
            {
                string rowDesc = (l.Text ?? "").Trim();
                if (rowDesc.Length > 250)
                    rowDesc = rowDesc.Substring(0, 250);
                db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = account.AccountID,
                    BankId = 0,
                    CashID = 0,
                    DraftCostID = 0,
                    Debit = l.Amount,
                    Creditor = 0,
                    DebitID = l.Debit,
                    CreditorID = l.Credit,
                    PayReceiptID = method,
                    RowDescription = rowDesc,
                    RowIndex = index++,
                });
                db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = account.AccountID,
                    BankId = 0,
                    CashID = 0,
                    DraftCostID = 0,
                    Debit = 0,
                    Creditor = l.Amount,
                    DebitID = l.Debit,
                    CreditorID = l.Credit,
                    PayReceiptID = method,
                    RowDescription = rowDesc,
                    RowIndex = index++,
                });
            }
            // All detail rows go to the database in one SubmitChanges after the loop.
            db.SubmitChanges();
            return account.DocumentNumber;
        }

        /// <summary>سند حسابداری موجود با این شماره را حذف‌شده (Recycle = 3) علامت می‌زند.</summary>
        public static void DeleteDocument(long documentNumber)
        {
            // Numbers of 0 or below mean no document was posted and are ignored.
            if (documentNumber <= 0)
                return;
            byte exist = 1;
            BellaVanRepositorydbmlDataContext db = Db.Shared;
            // Only live headers (Recycle 1) with this number are marked 3, and every one of them
            // is marked if the number repeats. Detail rows are left alone. Payment rows pointing
            // at this number stop counting toward paid totals, because LivePaySql requires a live
            // header.
            foreach (TblAccount account in db.TblAccounts.Where(a => a.DocumentNumber == documentNumber && a.Recycle == exist).ToList())
                account.Recycle = 3;
            db.SubmitChanges();
        }

        /// <summary>دریافت خالص از شخص در یک سند: جمع بستانکار منهای جمع بدهکار او.</summary>
        public static decimal ReceivedFrom(BellaVanRepositorydbmlDataContext db, long accountId, long customerId)
        {
            // Works on one header's detail rows, selected by AccountID rather than document
            // number. Each row names both accounts but has only one non-zero side, so summing
            // Creditor over rows where the person is the creditor picks up only credit amounts.
            // Summing nullable values returns 0 instead of failing when there are no rows.
            // Example: credits of 5,000,000 and debits of 200,000 give 4,800,000.
            decimal credit = db.TblAccountDetails.Where(d => d.AccountID == accountId && d.CreditorID == customerId).Sum(d => (decimal?)d.Creditor) ?? 0;
            decimal debit = db.TblAccountDetails.Where(d => d.AccountID == accountId && d.DebitID == customerId).Sum(d => (decimal?)d.Debit) ?? 0;
            return credit - debit;
        }

        /// <summary>
        /// مبلغ تسویه‌شدهٔ فاکتور فروش: جمع بستانکار منهای بدهکار شخص در سندهای
        /// غیرخودکار و موجودی که به این فاکتور (DraftID) زده شده‌اند.
        /// </summary>
        public static decimal SettledOnInvoice(BellaVanRepositorydbmlDataContext db, long invoiceId, long customerId)
        {
            byte exist = 1;
            // Counts only live, non-automatic documents whose DraftID points at the invoice.
            // Documents from PostDocument carry DraftID 0, so the interest and penalty documents
            // posted here never count as settlement of a real invoice.
            IQueryable<TblAccountDetail> rows = db.TblAccountDetails.Where(d => d.TblAccount.DraftID == invoiceId && d.TblAccount.Automatic == 0 && d.TblAccount.Recycle == exist);
            decimal credit = rows.Where(d => d.CreditorID == customerId).Sum(d => (decimal?)d.Creditor) ?? 0;
            decimal debit = rows.Where(d => d.DebitID == customerId).Sum(d => (decimal?)d.Debit) ?? 0;
            return credit - debit;
        }

        #endregion

        #region خواندن پرونده‌ها

        /// <summary>
        /// Column aliases must match the InstallmentPlanRow property names for ExecuteQuery to map
        /// them. ISNULL on the left-joined customer columns gives empty strings when the customer
        /// row is missing, and the dates are cast to datetime so they map onto DateTime.
        /// </summary>
        private const string PlanColumns = "p.PlanID, p.PlanNumber, p.InvoiceID, p.InvoiceNumber, p.CustomerID, ISNULL(c.CustomerName, N'') AS CustomerName, ISNULL(c.CustomerMob, N'') AS CustomerMob, " +
            "CAST(p.PlanDate AS datetime) AS PlanDate, p.InvoiceAmount, p.PriorPaid, p.PrePayment, p.Principal, p.PrePayDocNumber, p.Method, p.AnnualRate, p.Formula, p.FormulaTarget, " +
            "p.InstallmentCount, p.IntervalValue, p.IntervalUnit, CAST(p.FirstDue AS datetime) AS FirstDue, p.RoundTo, p.RemainderOnFirst, p.TotalInterest, p.TotalAmount, p.PenaltyMode, p.PenaltyValue, p.GraceDays, p.DeferInterest, p.InterestDocNumber, p.Guarantee, p.Description, p.Notify, p.UserID, p.CreatedAt, p.Notes";

        /// <summary>
        /// Read once, then reused by ToInfo for every plan.
        /// </summary>
        private static readonly PropertyInfo[] PlanProperties = typeof(InstallmentPlanRow).GetProperties();

        /// <summary>
        /// Copies each public property of the row onto a new info object by reflection. This works
        /// only if InstallmentPlanInfo accepts every property declared on InstallmentPlanRow.
        /// </summary>
        private static InstallmentPlanInfo ToInfo(InstallmentPlanRow row)
        {
            var plan = new InstallmentPlanInfo();
            foreach (PropertyInfo p in PlanProperties)
                p.SetValue(plan, p.GetValue(row, null), null);
            return plan;
        }

        /// <summary>
        /// جمع دریافتی و آخرین تاریخ دریافت هر قسط، فقط از سندهای موجود؛
        /// سندهای حذف‌شده در جمع نمی‌آیند.
        /// </summary>
        private const string LivePaySql = "SELECT a.InstallmentID, SUM(a.Amount) AS Paid, MAX(a.PayDate) AS LastPay " +
                "FROM " + PayTable + " a WHERE a.Kind = 1 AND EXISTS (SELECT 1 FROM dbo.TblAccount t WHERE t.DocumentNumber = a.DocNumber AND t.Recycle = 1) GROUP BY a.InstallmentID";

        /// <summary>
        /// Both queries below add the same where fragment with the same arguments, so the rows read
        /// are exactly those of the plans read. The fragment may refer only to the plan alias p
        /// (and c in the first query), and its {n} placeholders become SQL parameters through
        /// ExecuteQuery.
        /// </summary>
        public static List<InstallmentPlanInfo> Load(BellaVanRepositorydbmlDataContext db, string where, params object[] args)
        {
            EnsureSchema();
            // The caller's condition is wrapped in parentheses so that an OR inside it cannot
            // escape the Recycle = 1 test.
            string filter = string.IsNullOrEmpty(where) ? "" : " AND (" + where + ")";
            // Only live plans are read, newest plan number first.
            List<InstallmentPlanInfo> plans = db.ExecuteQuery<InstallmentPlanRow>("SELECT " + PlanColumns +
                    " FROM " + PlanTable + " p LEFT JOIN dbo.TblCustomer c ON c.CustomerID = p.CustomerID WHERE p.Recycle = 1" + filter + " ORDER BY p.PlanNumber DESC", args)
                .Select(ToInfo).ToList();
            // With no plans, the row query is skipped.
            if (plans.Count == 0)
                return plans;
            var byId = plans.ToDictionary(p => p.PlanID);
            // Rows with no live payments get Paid 0 and LastPay null through the LEFT JOIN. Only
            // Kind 1 rows are summed, so recorded penalties never reduce a row's remaining amount.
            string sql = "SELECT i.InstallmentID, i.PlanID, i.RowNo, CAST(i.DueDate AS datetime) AS DueDate, i.Amount, i.PrincipalPart, i.InterestPart, i.Note, " +
                    "ISNULL(lp.Paid, 0) AS Paid, CAST(lp.LastPay AS datetime) AS LastPay " +
                    "FROM " + RowTable + " i JOIN " + PlanTable + " p ON p.PlanID = i.PlanID LEFT JOIN (" + LivePaySql + ") lp ON lp.InstallmentID = i.InstallmentID WHERE p.Recycle = 1" + filter + " ORDER BY i.PlanID, i.RowNo";
            foreach (RowDb row in db.ExecuteQuery<RowDb>(sql, args))
            {
                InstallmentPlanInfo plan;
                if (!byId.TryGetValue(row.PlanID, out plan))
                    continue;
                // Rows arrive sorted by plan and RowNo, so each plan's Rows list is in schedule
                // order. Each row keeps a reference back to its plan.
                plan.Rows.Add(new InstallmentInfo
                {
                    InstallmentID = row.InstallmentID,
                    PlanID = row.PlanID,
                    RowNo = row.RowNo,
                    DueDate = row.DueDate,
                    Amount = row.Amount,
                    PrincipalPart = row.PrincipalPart,
                    InterestPart = row.InterestPart,
                    Note = row.Note ?? "",
                    Paid = row.Paid,
                    LastPay = row.LastPay,
                    Plan = plan,
                });
            }
            return plans;
        }

        /// <summary>
        /// Result shape of the row query in Load; the property names match the aliases used there.
        /// </summary>
        public sealed class RowDb
        {
            public long InstallmentID { get; set; }
            public long PlanID { get; set; }
            public int RowNo { get; set; }
            public DateTime DueDate { get; set; }
            public decimal Amount { get; set; }
            public decimal PrincipalPart { get; set; }
            public decimal InterestPart { get; set; }
            public string Note { get; set; }
            public decimal Paid { get; set; }
            public DateTime? LastPay { get; set; }
        }

        /// <summary>
        /// Every live plan with its rows.
        /// </summary>
        public static List<InstallmentPlanInfo> LoadAll()
        {
            return Db.Read(db => Load(db, null));
        }

        /// <summary>
        /// The live plan with this id, or null.
        /// </summary>
        public static InstallmentPlanInfo LoadPlan(long planId)
        {
            return Db.Read(db => Load(db, "p.PlanID = {0}", planId).FirstOrDefault());
        }

        /// <summary>
        /// Non-positive ids return null without a query.
        /// </summary>
        public static InstallmentPlanInfo PlanOfInvoice(long invoiceId)
        {
            if (invoiceId <= 0)
                return null;
            return Db.Read(db => Load(db, "p.InvoiceID = {0}", invoiceId).FirstOrDefault());
        }

        /// <summary>
        /// Only live plans count. After DeletePlan marks a plan 3, the invoice can be converted
        /// again.
        /// </summary>
        public static bool HasPlan(long invoiceId)
        {
            if (invoiceId <= 0)
                return false;
            EnsureSchema();
            return Db.Read(db => db.ExecuteQuery<int>("SELECT COUNT(*) FROM " + PlanTable + " WHERE InvoiceID = {0} AND Recycle = 1", invoiceId).First()) > 0;
        }

        /// <summary>
        /// دریافت‌ها و جریمه‌های ثبت‌شده برای پرونده‌های موجود؛ Live نشان می‌دهد
        /// که سند مربوط هنوز موجود است.
        /// </summary>
        public static List<InstallmentPayInfo> Payments(string where, params object[] args)
        {
            // The schema check runs first, so the query does not fail on a database without the
            // tables yet.
            EnsureSchema();
            // The condition is wrapped in parentheses like in Load and may use the aliases a and
            // p.
            string filter = string.IsNullOrEmpty(where) ? "" : " AND (" + where + ")";
            // Returns both receipt rows (Kind 1) and penalty rows (Kind 2). Live is 1 while a live
            // header with the row's document number exists. Results are ordered newest payment
            // date first, with ties broken by newest PayID.
            return Db.Read(db => db.ExecuteQuery<InstallmentPayInfo>("SELECT a.PayID, a.PlanID, a.InstallmentID, a.Kind, a.Amount, a.InterestPart, CAST(a.PayDate AS datetime) AS PayDate, a.DocNumber, a.RealizeDocNumber, a.UserID, a.CreatedAt, " +
                "CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.TblAccount t WHERE t.DocumentNumber = a.DocNumber AND t.Recycle = 1) THEN 1 ELSE 0 END AS bit) AS Live " +
                "FROM " + PayTable + " a JOIN " + PlanTable + " p ON p.PlanID = a.PlanID WHERE p.Recycle = 1" + filter + " ORDER BY a.PayDate DESC, a.PayID DESC", args).ToList());
        }

        #endregion

        #region فاکتور فروش قابل قسطی کردن

        /// <summary>
        /// A sale invoice that can be offered for conversion; Settled and Converted are filled
        /// after the main query.
        /// </summary>
        public sealed class InvoiceCandidate
        {
            public long InvoiceID { get; set; }
            public long DocumentNumber { get; set; }
            public DateTime InvoiceDate { get; set; }
            public long CustomerID { get; set; }
            public string CustomerName { get; set; }
            public decimal TotalAmount { get; set; }
            public decimal Settled { get; set; }
            public bool Converted { get; set; }

            /// <summary>
            /// Never negative: a total of 10,000,000 with 12,000,000 settled shows 0 remaining.
            /// </summary>
            public decimal Remaining => Math.Max(0, TotalAmount - Settled);
            public string DateText => Date(InvoiceDate);
        }

        /// <summary>
        /// Reads only a live (Recycle 1) sale (type 2) invoice and returns null for anything else.
        /// Settlement and conversion status come from two further reads.
        /// </summary>
        public static InvoiceCandidate Invoice(long invoiceId)
        {
            byte exist = 1, sale = 2;
            InvoiceCandidate candidate = Db.Read(db => (from i in db.TblInvoices
                where i.InvoiceID == invoiceId && i.Recycle == exist && i.InvoiceType == sale
                select new InvoiceCandidate
                {
                    InvoiceID = i.InvoiceID,
                    DocumentNumber = i.DocumentNumber,
                    InvoiceDate = i.InvoiceDate,
                    CustomerID = i.CustomerID,
                    CustomerName = i.TblCustomer.CustomerName,
                    TotalAmount = i.TotalAmount,
                }).FirstOrDefault());
            if (candidate == null)
                return null;
            candidate.Settled = Db.Read(db => SettledOnInvoice(db, candidate.InvoiceID, candidate.CustomerID));
            candidate.Converted = HasPlan(candidate.InvoiceID);
            return candidate;
        }

        /// <summary>فاکتور فروش موجود با این شماره (در صورت تکرار، تازه‌ترین).</summary>
        public static InvoiceCandidate InvoiceByNumber(long documentNumber)
        {
            byte exist = 1, sale = 2;
            // When several live sale invoices share this number, the highest InvoiceID wins. No
            // match gives 0, which returns null below.
            long invoiceId = Db.Read(db => (from i in db.TblInvoices
                where i.DocumentNumber == documentNumber && i.Recycle == exist && i.InvoiceType == sale
                orderby i.InvoiceID descending
                select i.InvoiceID).FirstOrDefault());
            if (invoiceId <= 0)
                return null;
            // Reloads through Invoice so the settled amount and conversion flag are filled as
            // well.
            return Invoice(invoiceId);
        }

        /// <summary>
        /// فاکتورهای فروش اخیر که هنوز قسطی نشده‌اند، همراه با مبلغ تسویه‌شدهٔ هر یک.
        /// </summary>
        public static List<InvoiceCandidate> RecentInvoices(int take)
        {
            EnsureSchema();
            byte exist = 1, sale = 2;
            // Ids of invoices that already have a live plan; these are filtered out of the list
            // below.
            var converted = new HashSet<long>(Db.Read(db => db.ExecuteQuery<long>("SELECT InvoiceID FROM " + PlanTable + " WHERE Recycle = 1").ToList()));
            // Twice the requested count is read to leave room for the converted invoices removed
            // afterwards. If more than half of them are converted, fewer than requested come back:
            // take 50 reads 100, and with 60 converted, 40 are returned.
            List<InvoiceCandidate> list = Db.Read(db => (from i in db.TblInvoices
                where i.Recycle == exist && i.InvoiceType == sale
                orderby i.InvoiceDate descending, i.DocumentNumber descending
                select new InvoiceCandidate
                {
                    InvoiceID = i.InvoiceID,
                    DocumentNumber = i.DocumentNumber,
                    InvoiceDate = i.InvoiceDate,
                    CustomerID = i.CustomerID,
                    CustomerName = i.TblCustomer.CustomerName,
                    TotalAmount = i.TotalAmount,
                }).Take(take * 2).ToList());
            list = list.Where(i => !converted.Contains(i.InvoiceID)).Take(take).ToList();
            var ids = list.Select(i => i.InvoiceID).ToList();
            if (ids.Count > 0)
            {
                // One query fetches the settlement rows for all listed invoices instead of
                // querying once per invoice.
                var settled = Db.Read(db => (from d in db.TblAccountDetails
                    where d.TblAccount.DraftID != null && ids.Contains(d.TblAccount.DraftID.Value) && d.TblAccount.Automatic == 0 && d.TblAccount.Recycle == exist
                    select new { Invoice = d.TblAccount.DraftID.Value, d.CreditorID, d.Creditor, d.DebitID, d.Debit }).ToList());
                foreach (InvoiceCandidate i in list)
                {
                    long cid = i.CustomerID;
                    long iid = i.InvoiceID;
                    // Same formula as SettledOnInvoice, computed in memory: the person's credits
                    // on the invoice's documents minus their debits.
                    i.Settled = settled.Where(s => s.Invoice == iid && s.CreditorID == cid).Sum(s => s.Creditor)
                        - settled.Where(s => s.Invoice == iid && s.DebitID == cid).Sum(s => s.Debit);
                }
            }
            return list;
        }

        #endregion

        #region ثبت و ویرایش پرونده اقساط

        /// <summary>
        /// Input for SavePlan. Schedule must be marked Ok, have at least one line, and its line
        /// amounts must add up exactly to Total.
        /// </summary>
        public sealed class PlanRequest
        {
            public long InvoiceId;
            public DateTime PlanDate;
            public InstallmentTerms Terms;
            public InstallmentSchedule Schedule;
            public decimal PrePayment;
            public long PrePayDocNumber;
            public InstallmentPenalty PenaltyMode;
            public decimal PenaltyValue;
            public int GraceDays;
            public bool DeferInterest;
            public InstallmentSettings Settings;
            public string Guarantee = "";
            public string Description = "";
            public bool Notify = true;
        }

        /// <summary>
        /// ثبت پرونده اقساط برای فاکتور فروش: بررسی فاکتور و جدول اقساط، ثبت سند
        /// سود (در صورت وجود)، درج پرونده و سطرهای آن. در صورت خطا پیام آن را
        /// برمی‌گرداند و در صورت موفقیت null.
        /// </summary>
        public static string SavePlan(PlanRequest r, out long planId, out long planNumber)
        {
            // Both outputs are zeroed first, so every early return leaves them 0.
            planId = planNumber = 0;
            // A non-null license trial message is returned as the error and nothing is saved.
            string trialBlock = clsModuleLicense.TrialBlock(LicenseModule.Installment);
            if (trialBlock != null)
                return trialBlock;
            BellaVanRepositorydbmlDataContext db = Db.Shared;
            byte exist = 1;
            // The invoice must still be live and a sale (type 2); it may have been edited or
            // deleted since the form loaded it.
            TblInvoice invoice = db.TblInvoices.FirstOrDefault(i => i.InvoiceID == r.InvoiceId && i.Recycle == exist);
            if (invoice == null || invoice.InvoiceType != 2)
                return "فاکتور فروش پیدا نشد؛ شاید در همین زمان اصلاح یا حذف شده است.";
            // UPDLOCK and HOLDLOCK make the count take and keep range locks. When the call runs
            // inside a transaction, a second save for the same invoice waits until the first one
            // ends instead of also seeing zero plans.
            if (db.ExecuteQuery<int>("SELECT COUNT(*) FROM " + PlanTable + " WITH (UPDLOCK, HOLDLOCK) WHERE InvoiceID = {0} AND Recycle = 1", r.InvoiceId).First() > 0)
                return "این فاکتور قبلاً به اقساط تبدیل شده است.";
            if (r.Schedule == null || !r.Schedule.Ok || r.Schedule.Lines.Count == 0)
                return "جدول اقساط کامل نیست.";
            // An exact comparison, so any rounding remainder has to sit inside one of the lines.
            if (r.Schedule.Lines.Sum(l => l.Amount) != r.Schedule.Total)
                return "جمع اقساط با کل بدهی برابر نیست.";
            long customerId = invoice.CustomerID;
            // Settlement on the invoice minus the prepayment. When the prepayment's own document
            // already counts as settlement, this leaves what was paid before it: 3,000,000 settled
            // with a 1,000,000 prepayment stores 2,000,000. A negative result is stored as 0.
            decimal debtBeforePlan = SettledOnInvoice(db, invoice.InvoiceID, customerId) - r.PrePayment;
            // The next plan number is the highest existing one plus one, so the first plan gets 1.
            // The lock hints stop two saves in transactions from reading the same maximum.
            planNumber = db.ExecuteQuery<long>("SELECT ISNULL(MAX(PlanNumber), 0) + 1 FROM " + PlanTable + " WITH (UPDLOCK, HOLDLOCK)").First();
            long interestDoc = 0;
            // An interest document is posted only when the schedule has interest. It debits the
            // customer and credits the deferred account or the interest account, depending on
            // DeferInterest, with the invoice's document number as BillNumber.
            if (r.Schedule.TotalInterest > 0)
            {
                long income = r.DeferInterest ? r.Settings.DeferredAccount : r.Settings.InterestAccount;
                string title = "سود فروش اقساطی فاکتور فروش " + invoice.DocumentNumber + " - " + r.Terms.Count + " قسط، " + InstallmentCalc.MethodName(r.Terms.Method);
                interestDoc = PostDocument(customerId, r.PlanDate, title + (r.DeferInterest ? " (تحقق‌نیافته)" : ""), invoice.DocumentNumber,
                    new[] { new DocLine { Debit = customerId, Credit = income, Amount = r.Schedule.TotalInterest, Text = title } });
            }
            InstallmentTerms t = r.Terms;
            // OUTPUT ... INTO a table variable followed by SELECT lets ExecuteQuery return the new
            // identity value. Recycle is fixed at 1 (live).
            string planSql = "DECLARE @o TABLE (id bigint); INSERT INTO " + PlanTable + " (PlanNumber, InvoiceID, InvoiceNumber, CustomerID, PlanDate, InvoiceAmount, PriorPaid, PrePayment, Principal, PrePayDocNumber, Method, AnnualRate, Formula, FormulaTarget, InstallmentCount, IntervalValue, IntervalUnit, FirstDue, RoundTo, RemainderOnFirst, TotalInterest, TotalAmount, PenaltyMode, PenaltyValue, GraceDays, DeferInterest, InterestDocNumber, Guarantee, Description, Notify, Recycle, UserID, StoreID) OUTPUT INSERTED.PlanID INTO @o VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}, {18}, {19}, {20}, {21}, {22}, {23}, {24}, {25}, {26}, {27}, {28}, {29}, 1, {30}, {31}); SELECT id FROM @o";
            // Arguments follow the placeholder order. A formula is stored only for the Formula
            // method, and the count stored is the number of schedule lines, not the requested
            // count in Terms.
            planId = db.ExecuteQuery<long>(planSql,
                    planNumber, invoice.InvoiceID, invoice.DocumentNumber, customerId, r.PlanDate.Date, invoice.TotalAmount, Math.Max(0m, debtBeforePlan), r.PrePayment, t.Principal,
                    r.PrePayDocNumber, (byte)t.Method, t.AnnualRate, Trim(t.Method == InstallmentMethod.Formula ? t.Formula : "", 500), (byte)t.FormulaTarget,
                    r.Schedule.Lines.Count, t.Interval, (byte)t.Unit, t.FirstDue.Date, t.RoundTo, t.RemainderOnFirst ? true : false,
                    r.Schedule.TotalInterest, r.Schedule.Total, (byte)r.PenaltyMode, r.PenaltyValue, r.GraceDays, r.DeferInterest ? true : false,
                    interestDoc, Trim(r.Guarantee, 400), Trim(r.Description, 400), r.Notify ? true : false, clsPublic.shortUserID, clsPublic.StoreId).First();
            // Rows are inserted after the plan because they need its new PlanID.
            InsertRows(db, planId, r.Schedule.Lines);
            // null means success.
            return null;
        }

        /// <summary>
        /// Inserts the rows in chunks of 200 per statement. At six parameters per row that is 1,200
        /// parameters, below SQL Server's limit of 2,100 per command.
        /// </summary>
        private static void InsertRows(BellaVanRepositorydbmlDataContext db, long planId, IList<ScheduleLine> lines)
        {
            for (int start = 0; start < lines.Count; start += 200)
            {
                List<ScheduleLine> chunk = lines.Skip(start).Take(200).ToList();
                var sb = new StringBuilder("INSERT INTO " + RowTable + " (PlanID, RowNo, DueDate, Amount, PrincipalPart, InterestPart) VALUES ");
                var args = new List<object>();
                for (int i = 0; i < chunk.Count; i++)
                {
                    int b = args.Count;
                    // The doubled braces emit literal {n} placeholders numbered by the running
                    // argument count: the first row uses {0} to {5}, the second {6} to {11}. The
                    // count restarts with each chunk because args is rebuilt.
                    sb.Append(i == 0 ? "" : ", ").AppendFormat(CultureInfo.InvariantCulture, "({{{0}}}, {{{1}}}, {{{2}}}, {{{3}}}, {{{4}}}, {{{5}}})", b, b + 1, b + 2, b + 3, b + 4, b + 5);
                    args.Add(planId);
                    args.Add(chunk[i].No);
                    args.Add(chunk[i].Due.Date);
                    args.Add(chunk[i].Amount);
                    args.Add(chunk[i].Principal);
                    args.Add(chunk[i].Interest);
                }
                db.ExecuteCommand(sb.ToString(), args.ToArray());
            }
        }

        /// <summary>
        /// null becomes "", the text is trimmed, then cut to max characters to fit the target
        /// column.
        /// </summary>
        private static string Trim(string text, int max)
        {
            text = (text ?? "").Trim();
            return text.Length <= max ? text : text.Substring(0, max);
        }

        /// <summary>حذف پرونده‌ای که قسطی از آن دریافت نشده، همراه با سند سود آن.</summary>
        public static string DeletePlan(long planId)
        {
            BellaVanRepositorydbmlDataContext db = Db.Shared;
            // Loads the plan with live paid totals, because the check below relies on them.
            InstallmentPlanInfo plan = Load(db, "p.PlanID = {0}", planId).FirstOrDefault();
            if (plan == null)
                return "پرونده اقساط پیدا نشد.";
            // Refused while any row has a live payment. Payments whose receipt documents were
            // already deleted do not block.
            if (plan.Rows.Any(r => r.Paid > 0))
                return "برای این پرونده قسط دریافت شده است؛ اول سندهای دریافت اقساط را حذف کنید یا پرونده را تسویه کنید.";
            // Marks the interest document deleted; a stored 0 (no interest) is ignored.
            DeleteDocument(plan.InterestDocNumber);
            // A soft delete with a timestamped note. Row and payment records stay in place but
            // drop out of every query, since each one joins to live plans only.
            db.ExecuteCommand("UPDATE " + PlanTable + " SET Recycle = 3, Notes = ISNULL(Notes, N'') + {1} WHERE PlanID = {0}", planId, Note("پرونده حذف شد"));
            return null;
        }

        /// <summary>یادداشت با تاریخ و ساعت برای پرونده‌ها.</summary>
        private static string Note(string text)
        {
            // Prefixes the text with the local date and HH:mm time. The trailing newline keeps
            // appended notes one per line.
            return "[" + clsPublic.ConvertEnglishDateToPersianDate(DateTime.Now) + " " + DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture) + "] " + text + "\n";
        }

        /// <summary>
        /// Changes only the due date and note; amounts and payments are untouched. The note is cut
        /// to 200 characters to fit its column.
        /// </summary>
        public static void UpdateInstallment(long installmentId, DateTime due, string note)
        {
            EnsureSchema();
            Db.Save(() => Db.Shared.ExecuteCommand("UPDATE " + RowTable + " SET DueDate = {1}, Note = {2} WHERE InstallmentID = {0}", installmentId, due.Date, Trim(note, 200)));
        }

        /// <summary>
        /// Turns message sending on or off for one plan.
        /// </summary>
        public static void SetNotify(long planId, bool notify)
        {
            Db.Save(() => Db.Shared.ExecuteCommand("UPDATE " + PlanTable + " SET Notify = {1} WHERE PlanID = {0}", planId, notify));
        }

        #endregion

        #region دریافت اقساط

        /// <summary>اقلام باز پرونده برای تابع تقسیم دریافت.</summary>
        public static List<InstallmentCalc.OpenItem> OpenItems(InstallmentPlanInfo plan)
        {
            // Only rows with something still remaining are offered to the allocation, each with
            // its id, schedule number and due date.
            return plan.Rows.Where(r => r.Remaining > 0).Select(r => new InstallmentCalc.OpenItem { Id = r.InstallmentID, No = r.RowNo, Due = r.DueDate, Remaining = r.Remaining }).ToList();
        }

        /// <summary>
        /// ثبت سند دریافت روی پرونده: جریمه تأخیر با سند جداگانه به حساب درآمد
        /// جریمه می‌رود و باقی مبلغ بر اساس حالت سرریز روی اقساط باز تقسیم می‌شود.
        /// در حالت سود تحقق‌نیافته، سهم سود مبالغ دریافتی با سند تحقق سود منتقل
        /// می‌شود. مبلغی که بیش از اقساط باقیمانده باشد در یادداشت پرونده ثبت می‌شود.
        /// </summary>
        public static InstallmentCalc.Allocation RecordReceipt(long planId, long receiptAccountId, DateTime payDate, InstallmentSurplus mode, decimal penalty, long penaltyInstallmentId, InstallmentSettings s, out decimal received)
        {
            BellaVanRepositorydbmlDataContext db = Db.Shared;
            // Reads the plan with live paid totals, so remaining amounts already reflect earlier
            // receipts.
            InstallmentPlanInfo plan = Load(db, "p.PlanID = {0}", planId).FirstOrDefault();
            if (plan == null)
                throw new InvalidOperationException("پرونده اقساط پیدا نشد.");
            // The receipt document is looked up by its header id; First throws if there is no such
            // header.
            TblAccount doc = db.TblAccounts.First(a => a.AccountID == receiptAccountId);
            // Only the person's net credit in this one document counts as received for the plan.
            received = ReceivedFrom(db, receiptAccountId, plan.CustomerID);
            // A document that received nothing, or net paid out to the person, is rejected.
            if (received <= 0)
                throw new InvalidOperationException("سند دریافت، مبلغی از این شخص دریافت نکرده است.");
            // The penalty is clamped between 0 and the amount received: 500,000 received with an
            // 800,000 penalty charges 500,000, and a negative penalty charges nothing.
            penalty = Math.Max(0, Math.Min(penalty, received));
            if (penalty > 0)
            {
                // The penalty gets its own document, debiting the customer and crediting the
                // penalty income account. That debit offsets the same part of the receipt's credit
                // to the person, so their balance nets out while the penalty lands in income.
                long penaltyDoc = PostDocument(plan.CustomerID, payDate, "جریمه تأخیر اقساط فاکتور فروش " + plan.InvoiceNumber, plan.InvoiceNumber,
                    new[] { new DocLine { Debit = plan.CustomerID, Credit = s.PenaltyAccount, Amount = penalty, Text = "جریمه تأخیر اقساط فاکتور فروش " + plan.InvoiceNumber + " (پرونده " + plan.PlanNumber + ")" } });
                // The penalty row is attached to the given installment, or else to the plan's
                // first row by RowNo, which requires the plan to have at least one row.
                long target = penaltyInstallmentId > 0 ? penaltyInstallmentId : plan.Rows.OrderBy(r => r.RowNo).First().InstallmentID;
                // Kind 2 is a penalty row; paid totals ignore it, so it never reduces what is
                // still owed on an installment.
                db.ExecuteCommand("INSERT INTO " + PayTable + " (PlanID, InstallmentID, Kind, Amount, PayDate, DocNumber, UserID) VALUES ({0}, {1}, 2, {2}, {3}, {4}, {5})",
                    planId, target, penalty, payDate.Date, penaltyDoc, clsPublic.shortUserID);
            }
            // What remains after the penalty is spread over the open rows according to the surplus
            // mode, with rounding at Decimals places. For example, 3,000,000 received with a
            // 200,000 penalty allocates 2,800,000.
            InstallmentCalc.Allocation result = InstallmentCalc.Allocate(OpenItems(plan), payDate, received - penalty, mode, Decimals);
            var byId = plan.Rows.ToDictionary(r => r.InstallmentID);
            decimal totalInterest = 0;
            var meta = new List<KeyValuePair<long, decimal[]>>();
            foreach (KeyValuePair<long, decimal> kv in result.Amounts)
            {
                InstallmentInfo row = byId[kv.Key];
                // When interest is deferred, each applied amount carries interest in the row's own
                // proportion: 550,000 paid on a 1,100,000 row holding 100,000 interest realizes
                // 50,000. Without deferral, or on a zero-amount row, the share is 0.
                decimal interestShare = plan.DeferInterest && row.Amount > 0 ? InstallmentCalc.Round(kv.Value * row.InterestPart / row.Amount, Decimals) : 0;
                totalInterest += interestShare;
                meta.Add(new KeyValuePair<long, decimal[]>(kv.Key, new[] { kv.Value, interestShare }));
            }
            // A single realization document per receipt moves the total realized interest from the
            // deferred account to the interest income account.
            long realizeDoc = 0;
            if (totalInterest > 0)
            {
                string title = "تحقق سود فروش اقساطی فاکتور فروش " + plan.InvoiceNumber + " - دریافت سند " + doc.DocumentNumber;
                realizeDoc = PostDocument(plan.CustomerID, payDate, title, plan.InvoiceNumber,
                    new[] { new DocLine { Debit = s.DeferredAccount, Credit = s.InterestAccount, Amount = totalInterest, Text = title } });
            }
            // One Kind 1 row for each installment that received money, linked to the receipt's
            // document number and to the realization document (0 if none). These rows count as
            // paid only while the receipt document stays live.
            foreach (KeyValuePair<long, decimal[]> m in meta)
                db.ExecuteCommand("INSERT INTO " + PayTable + " (PlanID, InstallmentID, Kind, Amount, InterestPart, PayDate, DocNumber, RealizeDocNumber, UserID) VALUES ({0}, {1}, 1, {2}, {3}, {4}, {5}, {6}, {7})",
                    planId, m.Key, m.Value[0], m.Value[1], payDate.Date, doc.DocumentNumber, realizeDoc, clsPublic.shortUserID);
            // Money left over after every open row is covered is not posted anywhere; it is only
            // recorded in the plan notes and stays as a credit on the person's account.
            if (result.Unapplied > 0)
                db.ExecuteCommand("UPDATE " + PlanTable + " SET Notes = ISNULL(Notes, N'') + {1} WHERE PlanID = {0}", planId, Note("سند دریافت " + doc.DocumentNumber + ": مبلغ " + result.Unapplied.ToString("#,0.##", CultureInfo.InvariantCulture) + " بیشتر از کل اقساط باقیمانده بود و بستانکار حساب شخص ماند."));
            return result;
        }

        #endregion

        #region اصلاح فاکتور اقساطی

        /// <summary>
        /// پس از اصلاح فاکتور اقساطی، پرونده را به فاکتور تازه منتقل می‌کند و
        /// تفاوت مبلغ را روی اقساط باز سرشکن می‌کند؛ در صورت تغییر مبلغ پیام آن را برمی‌گرداند.
        /// </summary>
        public static string AfterInvoiceEdited(long oldInvoiceId, long newInvoiceId, long newNumber, decimal newTotal)
        {
            // Non-positive ids mean there is nothing to move, and null means there is no message.
            if (oldInvoiceId <= 0 || newInvoiceId <= 0)
                return null;
            EnsureSchema();
            BellaVanRepositorydbmlDataContext db = Db.Shared;
            // Finds the live plan of the old invoice; an invoice without one needs nothing done.
            InstallmentPlanInfo plan = Load(db, "p.InvoiceID = {0}", oldInvoiceId).FirstOrDefault();
            if (plan == null)
                return null;
            // The plan is repointed to the new invoice id and number even when the amount did not
            // change.
            db.ExecuteCommand("UPDATE " + PlanTable + " SET InvoiceID = {1}, InvoiceNumber = {2} WHERE PlanID = {0}", plan.PlanID, newInvoiceId, newNumber);
            // The change is measured against the invoice amount stored on the plan, not against
            // the schedule total.
            decimal delta = newTotal - plan.InvoiceAmount;
            if (delta != 0)
            {
                List<InstallmentInfo> open = plan.Rows.Where(r => r.Remaining > 0).OrderBy(r => r.RowNo).ToList();
                decimal applied = 0;
                var add = new Dictionary<long, decimal>();
                if (open.Count > 0)
                {
                    // An increase is split across all open rows by SplitAmounts at the current
                    // precision (300,000 over three open rows gives about 100,000 each), and the
                    // whole increase counts as applied.
                    if (delta > 0)
                    {
                        decimal[] parts = InstallmentCalc.SplitAmounts(delta, open.Count, 0, false, Decimals);
                        for (int i = 0; i < open.Count; i++)
                            add[open[i].InstallmentID] = parts[i];
                        applied = delta;
                    }
                    else
                    {
                        // A decrease is taken from the last open row backwards, each row giving up
                        // at most its remaining amount. With remaining amounts of 400,000 and then
                        // 250,000 and a decrease of 500,000, the last row loses 250,000 and the
                        // one before it 250,000.
                        decimal left = -delta;
                        for (int i = open.Count - 1; i >= 0 && left > 0; i--)
                        {
                            decimal part = Math.Min(left, open[i].Remaining);
                            add[open[i].InstallmentID] = -part;
                            left -= part;
                            applied -= part;
                        }
                    }
                }
                // Amount and PrincipalPart change together, so InterestPart stays fixed and only
                // principal absorbs the edit.
                foreach (KeyValuePair<long, decimal> kv in add)
                    db.ExecuteCommand("UPDATE " + RowTable + " SET Amount = Amount + {1}, PrincipalPart = PrincipalPart + {1} WHERE InstallmentID = {0}", kv.Key, kv.Value);
                // Without open rows nothing is applied, and the message reports 0 spread over the
                // installments.
                string message = "فاکتور " + newNumber + " اصلاح شد؛ مبلغ از " + Money(plan.InvoiceAmount) + " به " + Money(newTotal) + " تغییر کرد و " + Money(Math.Abs(applied)) + " " + (applied >= 0 ? "به" : "از") + " اقساط باز سرشکن شد.";
                // Whatever could not be applied (a decrease larger than the open balance, or any
                // change when no rows are open) is reported as left on the person's account.
                if (applied != delta)
                    message += " " + Money(Math.Abs(delta - applied)) + " بیشتر از اقساط باز بود و در حساب شخص ماند.";
                // InvoiceAmount takes the new total, while Principal and TotalAmount change only
                // by the applied part, so plan totals stay equal to the sum of the rows after the
                // edit.
                db.ExecuteCommand("UPDATE " + PlanTable + " SET InvoiceAmount = {1}, Principal = Principal + {2}, TotalAmount = TotalAmount + {2}, Notes = ISNULL(Notes, N'') + {3} WHERE PlanID = {0}",
                    plan.PlanID, newTotal, applied, Note(message));
                // The message is prefixed with the plan number and passed through digit
                // conversion.
                return clsDigits.Convert("پرونده اقساط شماره " + plan.PlanNumber + ": " + message);
            }
            // An unchanged amount returns null: no message and no row changes.
            return null;
        }

        #endregion

        #region جلوگیری از حذف فاکتور اقساطی

        /// <summary>
        /// اگر فاکتور پرونده اقساط داشته باشد، با نمایش پیام از حذف آن جلوگیری
        /// می‌کند و true برمی‌گرداند.
        /// </summary>
        public static bool BlockInvoiceDelete(IWin32Window owner, long invoiceId)
        {
            // If the plan lookup itself fails, the error is logged and false is returned, so the
            // caller goes on with the delete.
            bool converted;
            try
            {
                converted = HasPlan(invoiceId);
            }
            catch (Exception exception)
            {
                clsErrorLog.Write(exception, "بررسی پرونده اقساط فاکتور");
                return false;
            }
            if (!converted)
                return false;
            // The user is told to delete the plan first; true tells the caller to stop the delete.
            AppMessageBox.Show(owner, "این فاکتور به اقساط تبدیل شده است. برای حذف فاکتور ابتدا پرونده اقساط آن را از «مدیریت اقساط» حذف کنید.", "فاکتور اقساطی", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return true;
        }
        #endregion
    }
}
