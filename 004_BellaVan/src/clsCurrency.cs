namespace BellaVan
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Transactions;
    using Stimulsoft.Report;
    using Stimulsoft.Report.Dictionary;
    using static BellaVan.clsPublic;
    using BellaVan.Core;

    /// <summary>
    /// چندارزی — ماژول کامل با نصب خودکار.
    /// جدول‌ها در همان بانک و با TransactionScope(Suppress) ساخته می‌شوند؛
    /// بنابراین روی بانک‌های قدیمی هم کار می‌کند.
    /// </summary>
    public static class clsCurrency
    {
        // ---- نوع سند ارز ----------------------------------------------------------------------
        public const byte KindInvoice = 1;   // فاکتور
        public const byte KindAccount = 2;   // سند حساب

        public const string CurrencyTable = "dbo.TblCurrency";
        public const string RateTable = "dbo.TblCurrencyRate";
        public const string DocTable = "dbo.TblDocCurrency";
        public const string ProductTable = "dbo.TblProductCurrency";

        private static string _ensuredFor;

        // ================================ وضعیت مازول ====================================

        /// <summary>آیا چندارزی در تنظیمات روشن شده است؟</summary>
        public static bool Enabled
        {
            get { return clsOption.UseMultiCurrency; }
        }

        /// <summary>مازول فعال است و تنظیم اجازه تغییر ارز سند را داده است؟</summary>
        public static bool DocChangeEnabled
        {
            get { return Enabled && clsOption.AllowDocCurrencyChange; }
        }

        /// <summary>
        /// واحد پول پیش‌فرض برنامه (واحد پایه محاسبات).
        /// همان مقدار <c>UnitPrice</c> در تنظیمات است و اگر خالی باشد «ریال» در نظر گرفته می‌شود.
        /// </summary>
        public static string BaseName
        {
            get
            {
                string unit = clsOption.UnitPrice;
                return string.IsNullOrWhiteSpace(unit) ? "\u0631\u06CC\u0627\u0644" : unit.Trim();
            }
        }

        // ================================ نصب خودکار ====================================

        /// <summary>
        /// اطمینان از وجود جدول‌ها و سازگاری ساختاری دیتابیس با چندارزی.
        /// همه چیز idempotent است (IF NOT EXISTS) و برای هر رشته اتصال یک بار انجام می‌شود.
        /// </summary>
        private static void EnsureSchema()
        {
            // The check is cached per connection string, so switching strConnectionString runs it
            // again. _ensuredFor is set only after every step has succeeded, so a failure here is
            // retried on the next call.
            if (_ensuredFor == strConnectionString) return;

            // ساخت جدول‌ها نباید در تراکنش جاری شرکت کند.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                db.ExecuteCommand(
                    "IF OBJECT_ID(N'dbo.TblCurrency', N'U') IS NULL " +
                    "CREATE TABLE dbo.TblCurrency (" +
                    "CurrencyID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblCurrency PRIMARY KEY, " +
                    "Name nvarchar(50) NOT NULL, " +
                    "Symbol nvarchar(10) NOT NULL CONSTRAINT DF_TblCurrency_Symbol DEFAULT (N''), " +
                    "Decimals tinyint NOT NULL CONSTRAINT DF_TblCurrency_Decimals DEFAULT (2), " +
                    "Active bit NOT NULL CONSTRAINT DF_TblCurrency_Active DEFAULT (1), " +
                    "SortOrder int NOT NULL CONSTRAINT DF_TblCurrency_SortOrder DEFAULT (0))");

                db.ExecuteCommand(
                    "IF OBJECT_ID(N'dbo.TblCurrencyRate', N'U') IS NULL " +
                    "BEGIN " +
                    "CREATE TABLE dbo.TblCurrencyRate (" +
                    "RateID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblCurrencyRate PRIMARY KEY, " +
                    "CurrencyID int NOT NULL, " +
                    "RateDate date NOT NULL, " +
                    "Rate decimal(28,12) NOT NULL, " +
                    "Note nvarchar(200) NULL, " +
                    "CreatedAt datetime NOT NULL CONSTRAINT DF_TblCurrencyRate_CreatedAt DEFAULT (GETDATE()), " +
                    "UserID int NULL); " +
                    "CREATE INDEX IX_TblCurrencyRate_Currency_Date " +
                    "ON dbo.TblCurrencyRate (CurrencyID, RateDate DESC, RateID DESC); " +
                    "END");

                db.ExecuteCommand(
                    "IF OBJECT_ID(N'dbo.TblDocCurrency', N'U') IS NULL " +
                    "CREATE TABLE dbo.TblDocCurrency (" +
                    "DocKind tinyint NOT NULL, " +
                    "DocID bigint NOT NULL, " +
                    "CurrencyID int NOT NULL, " +
                    "Rate decimal(28,12) NOT NULL, " +
                    "ForeignTotal decimal(28,4) NOT NULL CONSTRAINT DF_TblDocCurrency_ForeignTotal DEFAULT (0), " +
                    "CONSTRAINT PK_TblDocCurrency PRIMARY KEY (DocKind, DocID))");

                db.ExecuteCommand(
                    "IF OBJECT_ID(N'dbo.TblProductCurrency', N'U') IS NULL " +
                    "CREATE TABLE dbo.TblProductCurrency (" +
                    "ProductID bigint NOT NULL CONSTRAINT PK_TblProductCurrency PRIMARY KEY, " +
                    "CurrencyID int NOT NULL, " +
                    "SingleUnitPrice decimal(28,4) NOT NULL CONSTRAINT DF_TblProductCurrency_S DEFAULT (0), " +
                    "CooperationUnitPrice decimal(28,4) NOT NULL CONSTRAINT DF_TblProductCurrency_C DEFAULT (0), " +
                    "MajorUnitPrice decimal(28,4) NOT NULL CONSTRAINT DF_TblProductCurrency_M DEFAULT (0), " +
                    "AgencyUnitPrice decimal(28,4) NOT NULL CONSTRAINT DF_TblProductCurrency_A DEFAULT (0))");

                // ستون نرخ در بانک‌هایی که دقت کمتری دارند به ۱۲ رقم اعشار ارتقا می‌یابد.
                foreach (string table in new[] { RateTable, DocTable })
                {
                    db.ExecuteCommand(
                        "IF EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'" + table + "') " +
                        "AND name = N'Rate' AND scale < 12) " +
                        "ALTER TABLE " + table + " ALTER COLUMN Rate decimal(28,12) NOT NULL");
                }

                SeedDefaults(db);
            }

            _ensuredFor = strConnectionString;
        }

        private static readonly DateTime SeedRateDate = new DateTime(2000, 1, 1);

        /// <summary>
        /// داده‌های اولیه:
        /// 1) اگر جدول ارز خالی باشد، «ریال» و «تومان» تعریف می‌شوند و برای ارزی که واحد پایه نیست
        ///    نرخ پیش‌فرض (۰٫۱ یا ۱۰) ثبت می‌شود.
        /// 2) اگر واحد پایه برنامه در لیست ارزها نباشد، همان ارز در انتهای لیست درج می‌شود.
        /// </summary>
        private static void SeedDefaults(BellaVanRepositorydbmlDataContext own)
        {
            string baseName = BaseName;

            if (own.ExecuteQuery<int>("SELECT COUNT(*) FROM dbo.TblCurrency").First() == 0)
            {
                // When the base unit matches the second seeded name, the first seeded currency
                // gets rate 0.1. Otherwise the second gets 10. Either way one seeded unit is worth
                // ten of the other.
                bool base_id = SameName(baseName, "\u062A\u0648\u0645\u0627\u0646");
                own.ExecuteCommand("INSERT INTO dbo.TblCurrency (Name, Symbol, Decimals, Active, SortOrder) VALUES (N'\u0631\u06CC\u0627\u0644', N'\uFDFC', 0, 1, 1)");
                own.ExecuteCommand("INSERT INTO dbo.TblCurrency (Name, Symbol, Decimals, Active, SortOrder) VALUES (N'\u062A\u0648\u0645\u0627\u0646', N'\u062A', 0, 1, 2)");

                string rateName = base_id ? "\u0631\u06CC\u0627\u0644" : "\u062A\u0648\u0645\u0627\u0646";
                decimal rate_name = base_id ? 0.1m : 10m;
                // The seed rate uses SeedRateDate, so StoredRateOn finds it for every later date
                // until a newer rate is added.
                own.ExecuteCommand("INSERT INTO dbo.TblCurrencyRate (CurrencyID, RateDate, Rate, Note) " +
                                    "SELECT CurrencyID, {0}, {1}, N'\u0646\u0631\u062E \u067E\u06CC\u0634\u200C\u0641\u0631\u0636' FROM dbo.TblCurrency WHERE Name = {2}", SeedRateDate, rate_name, rateName);
                return;
            }

            // Makes sure the configured base unit exists as a row. List and DefaultId find the
            // default by name only.
            if (own.ExecuteQuery<int>("SELECT COUNT(*) FROM dbo.TblCurrency WHERE Name = {0}", baseName).First() == 0)
            {
                int nextSort = own.ExecuteQuery<int>("SELECT ISNULL(MAX(SortOrder), 0) + 1 FROM dbo.TblCurrency").First();
                own.ExecuteCommand("INSERT INTO dbo.TblCurrency (Name, Symbol, Decimals, Active, SortOrder) VALUES ({0}, N'', 0, 1, {1})",
                    baseName, nextSort);
            }
        }

        // ================================ الگورود نام ارز ====================================

        /// <summary>برابری نرم نام ارز (یکسان‌سازی «ك/ک» و «ي/ی»، حذف فاصله ابتدا و انتها، بدون حساسیت به بزرگی و کوچکی حروف لاتین).</summary>
        public static bool SameName(string a, string b)
        {
            return Normalize(a) == Normalize(b);
        }

        private static string Normalize(string name)
        {
            // Folds the Arabic yeh forms into the Persian yeh and the Arabic kaf into the Persian
            // kaf, then trims and lowercases. Names typed with either keyboard then compare equal.
            return (name ?? "")
                .Replace('ي', 'ی').Replace('ى', 'ی').Replace('ك', 'ک')
                .Trim().ToLowerInvariant();
        }

        // ================================ خواندن ارزها ====================================

        /// <summary>
        /// ارزها (به ترتیب SortOrder). <paramref name="activeOnly"/> = true فقط ارزهای فعال غیر از واحد پیش‌فرض را می‌دهد؛
        /// false همه ارزها را همراه با واحد پیش‌فرض (با IsDefault روشن) برمی‌گرداند.
        /// </summary>
        public static List<Currency> List(bool activeOnly)
        {
            EnsureSchema();
            List<Currency> result;
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                result = db.ExecuteQuery<Currency>(
                    "SELECT CurrencyID, Name, Symbol, Decimals, Active, SortOrder FROM dbo.TblCurrency" +
                    (activeOnly ? " WHERE Active = 1" : "") +
                    " ORDER BY SortOrder, CurrencyID").ToList();
            }

            string baseName = BaseName;
            // IsDefault is not a column. It is recomputed from the name on every call, so renaming
            // UnitPrice moves the default flag with no data change.
            foreach (Currency c in result)
                c.IsDefault = SameName(c.Name, baseName);

            // With activeOnly, the base unit is left out even when it is active.
            return activeOnly ? result.Where(c => !c.IsDefault).ToList() : result;
        }

        /// <summary>شماره ارز پیش‌فرض برنامه (واحد پایه محاسبات).</summary>
        public static int DefaultId()
        {
            Currency baseOne = List(false).FirstOrDefault(c => c.IsDefault);
            return baseOne == null ? 0 : baseOne.CurrencyID;
        }

        public static Currency Find(int currencyId)
        {
            if (currencyId <= 0) return null;
            return List(false).FirstOrDefault(c => c.CurrencyID == currencyId);
        }

        /// <summary>نام ارز با شماره؛ اگر وجود نداشت (مثلاً حذف شده است) همان واحد پایه برمی‌گردد.</summary>
        public static string NameOf(int currencyId)
        {
            if (currencyId <= 0) return BaseName;
            Currency c = Find(currencyId);
            return c == null ? BaseName : c.Name;
        }

        // ================================ ثبت و حذف ارز ====================================

        /// <summary>
        /// ثبت ارز جدید یا ویرایش ارز موجود؛ در صورت خطا متن پیام و در غیر این صورت null برمی‌گرداند.
        /// اگر نام واحد پیش‌فرض عوض شود، تنظیم <c>UnitPrice</c> هم همراه آن عوض می‌شود.
        /// </summary>
        public static string Save(Currency currency)
        {
            string name = (currency.Name ?? "").Trim();
            if (name.Length == 0) return "نام ارز را وارد کنید.";
            // This cap matches the clamp in ToForeign and Format and the 4-digit scale of the
            // foreign amount columns.
            if (currency.Decimals > 4) return "تعداد رقم اعشار ارز حداکثر ۴ است.";

            Currency existing = currency.CurrencyID > 0 ? Find(currency.CurrencyID) : null;
            // This is worked out from the stored row before the update. UnitPrice is changed only
            // after the update succeeds, so the old name still identifies the default until then.
            bool renameDefault = existing != null && existing.IsDefault && !SameName(existing.Name, name);
            // The default unit cannot be deactivated through Save.
            if (existing != null && existing.IsDefault) currency.Active = true;

            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                // This excludes the row being edited. For a new currency (id 0) every row is
                // checked, because IDENTITY ids start at 1.
                foreach (Currency other in db.ExecuteQuery<Currency>(
                    "SELECT CurrencyID, Name, Symbol, Decimals, Active, SortOrder FROM dbo.TblCurrency WHERE CurrencyID <> {0}",
                    currency.CurrencyID))
                {
                    if (SameName(other.Name, name))
                        return "ارزی با نام «" + name + "» قبلاً تعریف شده است.";
                }

                string symbol = (currency.Symbol ?? "").Trim();
                if (currency.CurrencyID <= 0)
                {
                    // New currencies go to the end of the order. On an empty table nextSort is 1.
                    int nextSort = db.ExecuteQuery<int>("SELECT ISNULL(MAX(SortOrder), 0) + 1 FROM dbo.TblCurrency").First();
                    // The insert and SCOPE_IDENTITY run in one batch, so the id returned belongs
                    // to this insert.
                    currency.CurrencyID = db.ExecuteQuery<int>(
                        "INSERT INTO dbo.TblCurrency (Name, Symbol, Decimals, Active, SortOrder) VALUES ({0}, {1}, {2}, {3}, {4}); " +
                        "SELECT CAST(SCOPE_IDENTITY() AS int)",
                        name, symbol, (int)currency.Decimals, currency.Active, nextSort).First();
                    currency.SortOrder = nextSort;
                }
                else
                {
                    db.ExecuteCommand(
                        "UPDATE dbo.TblCurrency SET Name = {0}, Symbol = {1}, Decimals = {2}, Active = {3} WHERE CurrencyID = {4}",
                        name, symbol, (int)currency.Decimals, currency.Active, currency.CurrencyID);
                }
            }

            if (renameDefault) clsOption.UnitPrice = name;
            currency.Name = name;
            return null;
        }

        /// <summary>حذف ارز به همراه نرخ‌هایش؛ واحد پیش‌فرض و ارزی که در سند یا کالا به کار رفته حذف نمی‌شود.</summary>
        public static string Delete(int currencyId)
        {
            Currency cur = Find(currencyId);
            if (cur != null && cur.IsDefault)
                return "«" + cur.Name + "» واحد پیش\u200Cفرض برنامه است و حذف نمی\u200Cشود.\n" +
                    "اگر می\u200Cخواهید حذفش کنید، ابتدا در تنظیمات (واحد پول) ارز دیگری را پیش\u200Cفرض کنید.";

            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                // The count covers both document and product mappings. Either one blocks the
                // delete.
                int used = db.ExecuteQuery<int>(
                    "SELECT (SELECT COUNT(*) FROM dbo.TblDocCurrency WHERE CurrencyID = {0}) + " +
                    "(SELECT COUNT(*) FROM dbo.TblProductCurrency WHERE CurrencyID = {0})", currencyId).First();
                if (used > 0)
                    return "این ارز در " + clsDigits.Convert(used.ToString()) +
                        " سند یا کالا استفاده شده و حذف نمی\u200Cشود. به جای حذف، آن را غیرفعال کنید.";

                // Rates are removed before the currency row, so no rate row is left pointing at a
                // missing currency.
                db.ExecuteCommand("DELETE FROM dbo.TblCurrencyRate WHERE CurrencyID = {0}", currencyId);
                db.ExecuteCommand("DELETE FROM dbo.TblCurrency WHERE CurrencyID = {0}", currencyId);
            }
            return null;
        }

        // ================================ نرخ‌های ثبت‌شده ====================================

        /// <summary>تاریخچه نرخ‌های یک ارز (جدیدترین اول).</summary>
        public static List<RateRow> Rates(int currencyId)
        {
            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                return db.ExecuteQuery<RateRow>(
                    "SELECT RateID, CurrencyID, RateDate, Rate, Note, CreatedAt FROM dbo.TblCurrencyRate " +
                    "WHERE CurrencyID = {0} ORDER BY RateDate DESC, RateID DESC", currencyId).ToList();
            }
        }

        /// <summary>نرخ ارز در تاریخ داده‌شده؛ واحد پیش‌فرض (و شماره نامعتبر) همیشه نرخ ۱ دارد.</summary>
        public static decimal RateOn(int currencyId, DateTime date)
        {
            // Ids of zero or less, and the default unit, always convert at 1 without touching the
            // rate table.
            if (currencyId <= 0) return 1m;
            if (currencyId == DefaultId()) return 1m;
            return StoredRateOn(currencyId, date);
        }

        /// <summary>
        /// آخرین نرخ ثبت‌شده تا آن تاریخ؛ اگر پیش از آن تاریخ نرخی نباشد، قدیمی‌ترین نرخ و در نبود نرخ صفر.
        /// </summary>
        private static decimal StoredRateOn(int currencyId, DateTime date)
        {
            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                // Example: with rates dated the 1st and the 10th, a query for the 5th gets the
                // 1st. A query dated before the 1st also gets the 1st through the earliest
                // fallback below. A return of 0 means no rate exists, and callers treat it as "no
                // rate".
                List<decimal> onOrBefore = db.ExecuteQuery<decimal>(
                    "SELECT TOP 1 Rate FROM dbo.TblCurrencyRate WHERE CurrencyID = {0} AND RateDate <= {1} " +
                    "ORDER BY RateDate DESC, RateID DESC", currencyId, date.Date).ToList();
                if (onOrBefore.Count > 0) return onOrBefore[0];

                List<decimal> earliest = db.ExecuteQuery<decimal>(
                    "SELECT TOP 1 Rate FROM dbo.TblCurrencyRate WHERE CurrencyID = {0} ORDER BY RateDate, RateID",
                    currencyId).ToList();
                return earliest.Count > 0 ? earliest[0] : 0m;
            }
        }

        public static decimal CurrentRate(int currencyId)
        {
            return RateOn(currencyId, DateTime.Today);
        }

        /// <summary>ثبت نرخ ارز برای یک تاریخ (نرخ قبلی همان تاریخ جایگزین می‌شود) و به‌روزرسانی قیمت کالاها.</summary>
        public static string AddRate(int currencyId, DateTime date, decimal rate, string note)
        {
            if (currencyId <= 0) return "ارز انتخاب نشده است.";
            if (rate <= 0m) return "نرخ باید بزرگ\u200Cتر از صفر باشد.";
            if (currencyId == DefaultId()) return "نرخ واحد پیش\u200Cفرض برنامه همیشه ۱ است و نرخ ندارد.";

            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                // Deleting the same date first keeps at most one rate per currency per day. The
                // time part is dropped, so two entries on one day replace each other.
                db.ExecuteCommand("DELETE FROM dbo.TblCurrencyRate WHERE CurrencyID = {0} AND RateDate = {1}", currencyId, date.Date);
                db.ExecuteCommand(
                    "INSERT INTO dbo.TblCurrencyRate (CurrencyID, RateDate, Rate, Note, UserID) " +
                    "VALUES ({0}, {1}, CONVERT(decimal(28,12), {2}), NULLIF({3}, N''), {4})",
                    currencyId, date.Date, Lit(rate), (note ?? "").Trim(), (int)shortUserID);
            }

            // Products are repriced with today's rate, so a rate added for a past date changes
            // prices only if it is still the latest one.
            RepriceProducts(currencyId);
            return null;
        }

        /// <summary>حذف یک نرخ و به‌روزرسانی قیمت کالاهای همان ارز.</summary>
        public static string DeleteRate(long rateId, int currencyId)
        {
            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                db.ExecuteCommand("DELETE FROM dbo.TblCurrencyRate WHERE RateID = {0}", rateId);
            }

            // If no rate remains, RepriceProducts finds rate 0 and leaves product prices as they
            // were.
            RepriceProducts(currencyId);
            return null;
        }

        // ================================ ارز پیش‌فرض / واحد پایه ====================================

        /// <summary>
        /// ثبت یک ارز به عنوان واحد پیش‌فرض برنامه.
        /// این کار متن <c>UnitPrice</c> (واحد محاسبات و چاپ حروف عدد) را عوض می‌کند و پیش از آن نرخ‌ها
        /// نسبت به ارز جدید بازمحاسبه می‌شوند؛ اگر ارز جدید نرخ نداشته باشد پیام خطا برمی‌گردد.
        /// </summary>
        public static string SetDefault(int newId)
        {
            Currency newOne = Find(newId);
            if (newOne == null) return "\u0627\u0631\u0632 \u0627\u0646\u062A\u062E\u0627\u0628 \u0646\u0634\u062F\u0647 \u0627\u0633\u062A.";
            if (!newOne.Active) return "\u00AB" + newOne.Name + "\u00BB \u063A\u06CC\u0631\u0641\u0639\u0627\u0644 \u0627\u0633\u062A\u061B \u0627\u0628\u062A\u062F\u0627 \u0641\u0639\u0627\u0644\u0634 \u06A9\u0646\u06CC\u062F.";

            int oldId = DefaultId();
            if (oldId != newId)
            {
                string rebase_error = Rebase(oldId, newId);
                if (rebase_error != null) return rebase_error;
            }
            clsOption.UnitPrice = newOne.Name;
            return null;
        }

        /// <summary>
        /// همه نرخ‌ها نسبت به واحد پایه تازه محاسبه می‌شوند: نرخ‌های ارز جدید حذف و واحد پایه قبلی نرخ معکوس می‌گیرد.
        /// اگر واحد پایه قبلی وجود نداشته باشد هیچ نرخی نوشته نمی‌شود.
        /// </summary>
        public static string Rebase(int oldId, int newId)
        {
            if (newId <= 0 || oldId == newId) return null;

            // factor is the new base's own rate against the old base, that is, old-base units per
            // one new unit. With no old base, factor is 1 and no rate rows are rewritten.
            decimal factor = oldId <= 0 ? 1m : StoredRateOn(newId, DateTime.Today);
            // A factor of zero means StoredRateOn found no stored rate for the new currency.
            // Dividing by it is impossible, so nothing is changed.
            if (factor <= 0m)
            {
                Currency neu = Find(newId);
                return "\u0628\u0631\u0627\u06CC \u00AB" + (neu == null ? "" : neu.Name) + "\u00BB \u0647\u0646\u0648\u0632 \u0646\u0631\u062E\u06CC \u062B\u0628\u062A \u0646\u0634\u062F\u0647 \u0627\u0633\u062A.\n" +
                    "\u0627\u0628\u062A\u062F\u0627 \u0646\u0631\u062E \u0622\u0646 \u0631\u0627 \u0646\u0633\u0628\u062A \u0628\u0647 \u0648\u0627\u062D\u062F \u067E\u06CC\u0634\u200C\u0641\u0631\u0636 \u0641\u0639\u0644\u06CC (\u00AB" + BaseName + "\u00BB) \u062B\u0628\u062A \u06A9\u0646\u06CC\u062F.";
            }

            if (oldId > 0)
            {
                EnsureSchema();
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var db = Db.NewContext())
                {
                    // All rewrites are sent as one batch inside BEGIN TRAN with XACT_ABORT ON. Any
                    // failing statement rolls back the whole rebase instead of leaving rates half
                    // converted.
                    var sql = new StringBuilder("SET XACT_ABORT ON; BEGIN TRAN; ");
                    foreach (RateRow row in db.ExecuteQuery<RateRow>(
                        "SELECT RateID, CurrencyID, RateDate, Rate, Note, CreatedAt FROM dbo.TblCurrencyRate WHERE CurrencyID <> {0}", newId).ToList())
                    {
                        // Every stored rate, whatever its date, is divided by today's factor.
                        // Example: factor 10 turns a rate of 50 into 5. The result is rounded to
                        // 12 places to fit decimal(28,12).
                        sql.Append("UPDATE ").Append(RateTable)
                           .Append(" SET Rate = ").Append(Lit(Math.Round(row.Rate / factor, 12)))
                           .Append(" WHERE RateID = ").Append(row.RateID.ToString(CultureInfo.InvariantCulture))
                           .Append("; ");
                    }
                    // The new base's own rates are dropped, because RateOn gives the default unit
                    // 1.
                    sql.Append("DELETE FROM ").Append(RateTable)
                       .Append(" WHERE CurrencyID = ").Append(newId.ToString(CultureInfo.InvariantCulture)).Append("; ");
                    // The old base gets the inverse rate, 1/factor. Example: factor 10 gives 0.1.
                    // It is dated 2000-01-01 so it is the earliest row, and StoredRateOn falls
                    // back to it for any date.
                    sql.Append("INSERT INTO ").Append(RateTable).Append(" (CurrencyID, RateDate, Rate, Note) VALUES (")
                       .Append(oldId.ToString(CultureInfo.InvariantCulture)).Append(", '2000-01-01', ")
                       .Append(Lit(Math.Round(1m / factor, 12))).Append(", N'نرخ واحد پیش\u200Cفرض قبلی'); COMMIT");
                    db.ExecuteCommand(sql.ToString());
                }
            }

            // Base prices of every other currency's products are recomputed after the rate
            // rewrite.
            foreach (Currency c in List(false))
            {
                if (c.CurrencyID != newId) RepriceProducts(c.CurrencyID);
            }
            return null;
        }

        // ================================ نرخ ====================================

        /// <summary>تبدیل مبلغ ارزی به واحد پایه با نرخ داده‌شده و دورسازی طبق تنظیمات.</summary>
        public static decimal ToBase(decimal foreignAmount, decimal rate)
        {
            // A round trip is not exact. Example: 1,000,000 base at rate 42,000 with 2 decimals
            // gives 23.81 foreign, and 23.81 × 42,000 gives back 1,000,020.
            return RoundBase(foreignAmount * rate);
        }

        /// <summary>تبدیل مبلغ واحد پایه به واحد ارز؛ دورسازی بر اساس رقم اعشار همان ارز.</summary>
        public static decimal ToForeign(decimal baseAmount, decimal rate, int decimals)
        {
            // A rate of zero or less gives 0, not a division error. The decimals are clamped to 0
            // through 4.
            if (rate <= 0m) return 0m;
            return Math.Round(baseAmount / rate, Math.Max(0, Math.Min(4, decimals)), MidpointRounding.AwayFromZero);
        }

        /// <summary>دورسازی مبلغ واحد پایه طبق تنظیم نمایش اعشار.</summary>
        public static decimal RoundBase(decimal value)
        {
            // AwayFromZero rounds 2.5 up to 3, where the default banker's rounding would give 2.
            return Math.Round(value, clsOption.UseDecimals ? 2 : 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>قالب نمایش مبلغ ارزی با جداکننده هزارگان و رقم فارسی.</summary>
        public static string Format(decimal amount, int decimals)
        {
            // The fraction digits are optional ("#"), so 12.50 shown with 2 decimals prints as
            // 12.5.
            string mask = decimals > 0 ? "#,0." + new string('#', Math.Min(4, decimals)) : "#,0";
            return clsDigits.Convert(amount.ToString(mask, farsi_Languege_Culture));
        }

        /// <summary>مبلغ به همراه نام ارز برای نمایش و چاپ.</summary>
        public static string FormatWithName(decimal amount, Currency currency)
        {
            // With no currency, the amount is shown as a whole number in the base unit.
            if (currency == null) return clsDigits.Convert(amount.ToString("#,0", farsi_Languege_Culture)) + " " + BaseName;
            return Format(amount, currency.Decimals) + " " + currency.Name;
        }

        /// <summary>قالب نمایش نرخ (کاراکترهای اعشاری ضروری).</summary>
        public static string FormatRate(decimal rate)
        {
            // Twelve optional places match the stored rate scale, and trailing zeros are dropped.
            return clsDigits.Convert(rate.ToString("#,0.############", farsi_Languege_Culture));
        }

        /// <summary>تجزیه متن ورودی کاربر (با سازگاری «/»، «,»، ارقام فارسی و عربی و جداکننده هزارگان).</summary>
        public static bool TryParseAmount(string text, out decimal value)
        {
            // Every comma form is treated as a thousands separator, and "/" and "٫" become the
            // decimal point. Example: "۱۲٬۳۴۵/۶" parses as 12345.6, while "1,5" parses as 15.
            string normalized = ToLatin(text ?? "").Replace(",", "").Replace("،", "").Replace("٬", "").Replace("/", ".").Replace("٫", ".").Trim();
            return decimal.TryParse(normalized, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        private static string ToLatin(string text)
        {
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                // Arabic-Indic and Extended Arabic-Indic digits are mapped to ASCII by their
                // offset from zero. Any other character passes through unchanged.
                if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
                else if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // ================================ اسناد ====================================

        /// <summary>
        /// ذخیره/به‌روزرسانی ارز سند. <paramref name="baseTotal"/> مبلغ کل سند به واحد پایه است تا
        /// مبلغ ارزی (ForeignTotal) در همان لحظه محاسبه و برای نمایش و چاپ ذخیره شود.
        /// <paramref name="currencyId"/> = 0 یعنی سند از نوع ارزی نیست و هر نگاشت قبلی آن پاک می‌شود.
        /// </summary>
        public static void SaveDoc(byte kind, long docId, int currencyId, decimal rate, decimal baseTotal)
        {
            if (docId <= 0) return;
            EnsureSchema();

            // This uses the shared context with no Suppress scope, unlike the other methods here.
            // These writes are therefore not kept apart from a transaction the caller has open.
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;

            // The old mapping is deleted first, so a currency id of 0 or a rate of 0 or less
            // leaves the document with no currency row.
            db.ExecuteCommand("DELETE FROM dbo.TblDocCurrency WHERE DocKind = {0} AND DocID = {1}", kind, docId);

            if (currencyId <= 0 || rate <= 0m)
                return;

            Currency cur = Find(currencyId);
            // If the currency no longer exists, the foreign total is rounded to 2 decimals. It is
            // fixed at save time and is not recomputed when rates change later.
            decimal foreign = ToForeign(baseTotal, rate, cur == null ? 2 : cur.Decimals);

            db.ExecuteCommand(
                "INSERT INTO dbo.TblDocCurrency (DocKind, DocID, CurrencyID, Rate, ForeignTotal) " +
                "VALUES ({0}, {1}, {2}, CONVERT(decimal(28,12), {3}), {4})",
                kind, docId, currencyId, Lit(rate), foreign);
        }

        public static DocInfo LoadDoc(byte kind, long docId)
        {
            if (docId <= 0) return null;
            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                return db.ExecuteQuery<DocInfo>(
                    "SELECT DocKind, DocID, CurrencyID, Rate, ForeignTotal FROM dbo.TblDocCurrency WHERE DocKind = {0} AND DocID = {1}",
                    kind, docId).FirstOrDefault();
            }
        }

        public static Dictionary<long, DocInfo> LoadDocs(byte kind, IEnumerable<long> docIds)
        {
            var result = new Dictionary<long, DocInfo>();
            // Ids of zero or less and duplicates are skipped. Ids are written as invariant-culture
            // integers into IN lists of at most 1000 per query.
            List<long> ids = docIds.Where(id => id > 0).Distinct().ToList();
            if (ids.Count == 0) return result;

            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                for (int offset = 0; offset < ids.Count; offset += 1000)
                {
                    string idList = string.Join(",", ids.Skip(offset).Take(1000).Select(id => id.ToString(CultureInfo.InvariantCulture)));
                    foreach (DocInfo row in db.ExecuteQuery<DocInfo>(
                        "SELECT DocKind, DocID, CurrencyID, Rate, ForeignTotal FROM dbo.TblDocCurrency WHERE DocKind = "
                        + kind + " AND DocID IN (" + idList + ")"))
                    {
                        result[row.DocID] = row;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// متغیرهای چاپ چندارزی (CurrencyName / CurrencyRate / ForeignTotal / ForeignTotalText) را به گزارش اضافه می‌کند.
        /// اگر سند ارزی نباشد خالی می‌مانند و قالبی که از آن‌ها استفاده نکند تغییری در خروجی نمی‌بیند.
        /// </summary>
        public static void AddPrintVariables(StiReport report, byte kind, long docId)
        {
            string name = "", rate = "", foreign = "", foreignText = "";
            try
            {
                DocInfo info = Enabled ? LoadDoc(kind, docId) : null;
                Currency cur = info == null ? null : Find(info.CurrencyID);
                if (info != null && cur != null)
                {
                    name = cur.Name;
                    rate = FormatRate(info.Rate);
                    foreign = Format(info.ForeignTotal, cur.Decimals);
                    foreignText = FormatWithName(info.ForeignTotal, cur);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "متغیرهای ارز چاپ"); }

            AddVariable(report, "CurrencyName", name);
            AddVariable(report, "CurrencyRate", rate);
            AddVariable(report, "ForeignTotal", foreign);
            AddVariable(report, "ForeignTotalText", foreignText);
        }

        private static void AddVariable(StiReport report, string name, string value)
        {
            // Any existing variable of the same name is removed first, so repeated calls replace
            // the value instead of adding a second one.
            if (report.Dictionary.Variables.Contains(name)) report.Dictionary.Variables.Remove(report.Dictionary.Variables[name]);
            report.Dictionary.Variables.Add(new StiVariable("Header", name, typeof(string), value ?? "", false));
        }

        // ================================ قیمت ارزی کالا ====================================

        public static ProductPrices LoadProduct(long productId)
        {
            if (productId <= 0) return null;
            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                return db.ExecuteQuery<ProductPrices>(
                    "SELECT ProductID, CurrencyID, SingleUnitPrice, CooperationUnitPrice, MajorUnitPrice, AgencyUnitPrice " +
                    "FROM dbo.TblProductCurrency WHERE ProductID = {0}", productId).FirstOrDefault();
            }
        }

        /// <summary>ذخیره قیمت ارزی کالا؛ بدون ارز (یا با مقدار null) قیمت ارزی کالا پاک می‌شود.</summary>
        public static void SaveProduct(long productId, ProductPrices prices)
        {
            if (productId <= 0) return;
            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                // Delete then insert keeps at most one foreign price row per product, as the
                // primary key requires. Null prices or a currency id of 0 or less just clear it.
                db.ExecuteCommand("DELETE FROM dbo.TblProductCurrency WHERE ProductID = {0}", productId);
                if (prices == null || prices.CurrencyID <= 0) return;

                db.ExecuteCommand(
                    "INSERT INTO dbo.TblProductCurrency (ProductID, CurrencyID, SingleUnitPrice, CooperationUnitPrice, MajorUnitPrice, AgencyUnitPrice) " +
                    "VALUES ({0}, {1}, {2}, {3}, {4}, {5})",
                    productId, prices.CurrencyID, prices.SingleUnitPrice, prices.CooperationUnitPrice, prices.MajorUnitPrice, prices.AgencyUnitPrice);
            }
        }

        /// <summary>به‌روزرسانی قیمت‌های واحد پایه کالاهای یک ارز بر اساس نرخ جاری (فقط برای کالاهای دارای قیمت ارزی).</summary>
        public static int RepriceProducts(int currencyId)
        {
            decimal rate = CurrentRate(currencyId);
            // With no rate, nothing is updated and 0 is returned as the row count.
            if (rate <= 0m) return 0;
            int decimals = clsOption.UseDecimals ? 2 : 0;

            EnsureSchema();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                // Only products with a foreign price row for this currency are touched. Example: a
                // foreign single price of 12.5 at rate 42,000 becomes 525,000 base. For the
                // default unit the rate is 1, so base prices equal the foreign prices.
                return db.ExecuteCommand(
                    "UPDATE p SET " +
                    "SingleUnitPrice = ROUND(c.SingleUnitPrice * CONVERT(decimal(28,12), {1}), " + decimals + "), " +
                    "CooperationUnitPrice = ROUND(c.CooperationUnitPrice * CONVERT(decimal(28,12), {1}), " + decimals + "), " +
                    "MajorUnitPrice = ROUND(c.MajorUnitPrice * CONVERT(decimal(28,12), {1}), " + decimals + "), " +
                    "AgencyUnitPrice = ROUND(c.AgencyUnitPrice * CONVERT(decimal(28,12), {1}), " + decimals + ") " +
                    "FROM dbo.TblProduct p JOIN dbo.TblProductCurrency c ON c.ProductID = p.ProductID " +
                    "WHERE c.CurrencyID = {0}", currencyId, Lit(rate));
            }
        }

        /// <summary>متن عددی با فرهنگ ثابت و بدون اعشار زائد.</summary>
        private static string Lit(decimal value)
        {
            // Invariant culture keeps "." as the separator whatever the UI culture is. Up to 12
            // places are kept, with trailing zeros dropped, so 0.1 becomes "0.1".
            return value.ToString("0.############", CultureInfo.InvariantCulture);
        }

        // ================================ مدل‌ها ====================================

        public class Currency
        {
            public int CurrencyID { get; set; }
            public string Name { get; set; }
            public string Symbol { get; set; }
            public byte Decimals { get; set; }
            public bool Active { get; set; }
            public int SortOrder { get; set; }
            /// <summary>
            /// This is filled in by List from the name match. It is not read from the table.
            /// </summary>
            public bool IsDefault { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

        public class RateRow
        {
            public long RateID { get; set; }
            public int CurrencyID { get; set; }
            public DateTime RateDate { get; set; }
            public decimal Rate { get; set; }
            public string Note { get; set; }
            public DateTime CreatedAt { get; set; }
        }

        /// <summary>
        /// One row per (DocKind, DocID). DocKind holds KindInvoice or KindAccount.
        /// </summary>
        public class DocInfo
        {
            public byte DocKind { get; set; }
            public long DocID { get; set; }
            public int CurrencyID { get; set; }
            public decimal Rate { get; set; }
            public decimal ForeignTotal { get; set; }
        }

        public class ProductPrices
        {
            public long ProductID { get; set; }
            public int CurrencyID { get; set; }
            public decimal SingleUnitPrice { get; set; }
            public decimal CooperationUnitPrice { get; set; }
            public decimal MajorUnitPrice { get; set; }
            public decimal AgencyUnitPrice { get; set; }
        }
    }
}
