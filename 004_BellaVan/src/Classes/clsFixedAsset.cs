/*
 * Manages fixed assets held in two SQL tables: a master row per asset in TblFixedAsset and one
 * detail row per asset for each posted depreciation in TblFixedAssetDep. Register,
 * PostDepreciation, UndoDepreciation and Dispose each build balanced ledger lines, post them
 * through clsStandardDoc.Post, and then write the matching table rows. DepreciatedTo and AccumDep
 * on the asset row carry the state between calls. Compute reads them, PostDepreciation moves them
 * forward, UndoDepreciation moves them back, and Dispose first posts any depreciation still due
 * before closing the asset. Every public entry point calls EnsureSchema first, so the tables exist
 * before any query runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Transactions;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    ///     دارایی‌های ثابت: ثبت دارایی، محاسبه و ثبت استهلاک و فروش.
    ///     هر دارایی یکی از دو روش استهلاک را دارد:
    ///     • خط مستقیم = (بهای تمام‌شده − اسقاط) × روز مصرف ÷ (عمر مفید به ماه × ۳۶۵ ÷ ۱۲)
    ///     • نزولی (سالانه) = ارزش دفتری × نرخ سالانه × روز مصرف ÷ ۳۶۵
    ///     در هر دو روش استهلاک حداکثر تا رسیدن ارزش دفتری به ارزش اسقاط ادامه می‌یابد.
    ///     هر سند استهلاک برای هر دارایی یک سطر جزئیات می‌سازد و ابطال، مقدار همان سطر را از استهلاک انباشته دارایی کم می‌کند.
    /// </summary>
    internal static class clsFixedAsset
    {
        /// <summary>
        /// Stored in the tinyint Method column. Compute uses the declining formula only for
        /// Declining and the straight-line formula for any other value.
        /// </summary>
        public const byte StraightLine = 0;
        public const byte Declining = 1;

        /// <summary>
        /// Group and top-level values passed to clsStandardDoc.EnsureAccount when the asset,
        /// accumulated-depreciation, expense, gain and loss accounts are created.
        /// </summary>
        private const long AssetGroup = 17;   // دارایی‌های ثابت
        private const long AccumGroup = 18;   // استهلاک انباشته
        private const long ExpenseGroup = 49; // هزینه استهلاک
        private const long GainGroup = 44;    // سود و زیان فروش دارایی‌ها
        private const long LossGroup = 52;
        private const long NonCurrentAssets = 2;
        private const long ExpenseTop = 7;
        private const long IncomeTop = 6;

        /// <summary>
        /// Shared select list for List and Load, so each column maps by name onto a property of
        /// Asset. PostDepreciation repeats the same list inline so it can add a lock hint.
        /// </summary>
        private const string AssetColumns = "AssetID, AssetCode, AssetName, Category, AcquireDate, Cost, Salvage, LifeMonths, Method, Rate, AssetAccount, AccumAccount, ExpenseAccount, DepreciatedTo, AccumDep, Status, DisposeDate, DisposeAmount, AcquireDoc, DisposeDoc, Description";

        /// <summary>
        ///     گروه‌های دارایی؛ برای هر گروه یک حساب دارایی و (در صورت استهلاک‌پذیر بودن) یک حساب استهلاک انباشته ساخته می‌شود.
        /// </summary>
        public static readonly string[] Categories =
        {
            "زمین", "ساختمان", "تأسیسات", "ماشین\u200Cآلات و تجهیزات", "وسایل نقلیه",
            "اثاثه و منصوبات", "تجهیزات رایانه\u200Cای", "سایر دارایی\u200Cهای ثابت"
        };
        /// <summary>
        /// Connection string for which the schema commands last completed. It is read once without
        /// the lock as a fast path, then checked again inside the lock.
        /// </summary>
        private static string ensuredFor;
        private static readonly object ensureLock = new object();

        /// <summary>
        /// Each command is guarded by an existence check, so running the set again is harmless.
        /// Recycle defaults to 1 for live rows; queries here filter on Recycle = 1, and undone
        /// detail rows are set to 3.
        /// </summary>
        private static readonly string[] SchemaCommands =
        {
            "IF OBJECT_ID(N'dbo.TblFixedAsset', N'U') IS NULL CREATE TABLE dbo.TblFixedAsset (AssetID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblFixedAsset PRIMARY KEY, AssetCode nvarchar(30) NOT NULL, AssetName nvarchar(200) NOT NULL, Category nvarchar(100) NOT NULL, AcquireDate datetime NOT NULL, Cost decimal(19,4) NOT NULL, Salvage decimal(19,4) NOT NULL, LifeMonths int NOT NULL, Method tinyint NOT NULL, Rate decimal(9,4) NOT NULL, AssetAccount bigint NOT NULL, AccumAccount bigint NOT NULL, ExpenseAccount bigint NOT NULL, DepreciatedTo datetime NOT NULL, AccumDep decimal(19,4) NOT NULL, Status tinyint NOT NULL, DisposeDate datetime NULL, DisposeAmount decimal(19,4) NOT NULL CONSTRAINT DF_TblFixedAsset_DisposeAmount DEFAULT (0), AcquireDoc bigint NOT NULL, DisposeDoc bigint NOT NULL CONSTRAINT DF_TblFixedAsset_DisposeDoc DEFAULT (0), Description nvarchar(400) NULL, Recycle tinyint NOT NULL CONSTRAINT DF_TblFixedAsset_Recycle DEFAULT (1), UserID smallint NOT NULL, StoreID int NOT NULL)",
            "IF OBJECT_ID(N'dbo.TblFixedAssetDep', N'U') IS NULL CREATE TABLE dbo.TblFixedAssetDep (DepID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblFixedAssetDep PRIMARY KEY, AssetID bigint NOT NULL, FromDate datetime NOT NULL, ToDate datetime NOT NULL, Amount decimal(19,4) NOT NULL, DocNumber bigint NOT NULL, Recycle tinyint NOT NULL CONSTRAINT DF_TblFixedAssetDep_Recycle DEFAULT (1))",
            "IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblFixedAssetDep_Asset' AND object_id = OBJECT_ID(N'dbo.TblFixedAssetDep')) CREATE INDEX IX_TblFixedAssetDep_Asset ON dbo.TblFixedAssetDep (AssetID, Recycle)"
        };

        /// <summary>تنها زمین استهلاک ندارد؛ بقیهٔ گروه‌ها به‌نسبت عمر مفید مستهلک می‌شوند.</summary>
        public static bool Depreciable(string category)
        {
            // The comparison is an exact string match against the first category, so any other
            // text, including null or a differently spelled land name, counts as depreciable.
            return category != Categories[0];
        }

        /// <summary>
        /// Runs the schema commands once per connection string. If a command throws, ensuredFor is
        /// not updated and the next call tries again.
        /// </summary>
        public static void EnsureSchema()
        {
            var cs = clsPublic.strConnectionString ?? "";
            if (ensuredFor == cs)
                return;
            lock (ensureLock)
            {
                if (ensuredFor == cs)
                    return;
                // Suppress takes the DDL out of any ambient transaction, so the table creation
                // commits on its own even if the caller's transaction rolls back.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var db = Db.NewContext())
                {
                    foreach (var command in SchemaCommands)
                        db.ExecuteCommand(command);
                }
                ensuredFor = cs;
            }
        }

        /// <summary>
        ///     همه دارایی‌های ثبت‌شده (حذف‌نشده)؛ Status صفر یعنی دارایی فعال است.
        /// </summary>
        public static List<Asset> List()
        {
            EnsureSchema();
            // Returns disposed assets (Status 1) as well as active ones. The padded codes from
            // NextCode keep string ordering numeric, for example "0009" before "0010".
            return Db.Read(db => db.ExecuteQuery<Asset>(
                "SELECT " + AssetColumns + " FROM dbo.TblFixedAsset WHERE Recycle = 1 ORDER BY AssetCode").ToList());
        }

        /// <summary>
        /// Returns a list with at most one live row. Callers take the first element and treat an
        /// empty list as not found.
        /// </summary>
        private static List<Asset> Load(BellaVanRepositorydbmlDataContext db, long assetId)
        {
            return db.ExecuteQuery<Asset>(
                "SELECT " + AssetColumns + " FROM dbo.TblFixedAsset WHERE Recycle = 1 AND AssetID = {0}", assetId).ToList();
        }

        public static string NextCode()
        {
            EnsureSchema();
            // Takes the highest AssetID across all rows, including recycled ones. If the maximum
            // is 41, the suggested code is "0042". Register still checks the result for
            // duplicates.
            var max = Db.Read(db => db.ExecuteQuery<long>(
                "SELECT ISNULL(MAX(AssetID), 0) FROM dbo.TblFixedAsset").First());
            return (max + 1).ToString(CultureInfo.InvariantCulture).PadLeft(4, '0');
        }

        /// <summary>حسابِ تفصیلی دارایی با همان عنوان گروه + در صورت استهلاک‌پذیر بودن حساب استهلاک انباشته و هزینه استهلاک.</summary>
        public static void EnsureAccounts(string category, out long assetAccount, out long accumAccount,
            out long expenseAccount)
        {
            // For land, both the accumulated-depreciation and expense outputs are 0, so a land
            // asset row stores 0 for these accounts. Every depreciable category asks for the same
            // expense account title.
            assetAccount = clsStandardDoc.EnsureAccount(category, AssetGroup, NonCurrentAssets, "ساخته\u200Cشده برای دارایی\u200Cهای ثابت");
            accumAccount = Depreciable(category)
                ? clsStandardDoc.EnsureAccount("استهلاک انباشته " + category, AccumGroup, NonCurrentAssets, "ساخته\u200Cشده برای دارایی\u200Cهای ثابت")
                : 0;
            expenseAccount = Depreciable(category)
                ? clsStandardDoc.EnsureAccount("هزینه استهلاک", ExpenseGroup, ExpenseTop, "ساخته\u200Cشده برای دارایی\u200Cهای ثابت")
                : 0;
        }

        /// <summary>
        /// Makes the same two EnsureAccount calls that Dispose makes, so the gain and loss accounts
        /// can be created before any sale.
        /// </summary>
        public static void EnsureDisposalAccounts()
        {
            clsStandardDoc.EnsureAccount("سود فروش دارایی ثابت", GainGroup, IncomeTop, "ساخته\u200Cشده برای دارایی\u200Cهای ثابت");
            clsStandardDoc.EnsureAccount("زیان فروش دارایی ثابت", LossGroup, ExpenseTop, "ساخته\u200Cشده برای دارایی\u200Cهای ثابت");
        }

        /// <summary>
        ///     ثبت یک دارایی جدید.
        ///     خرید: بهای تمام‌شده + مالیات DR می‌شوند در برابر پرداخت CR.
        ///     دارایی قبلاً موجود: بهای تمام‌شده و استهلاک انباشته آن تا تاریخ ثبت،
        ///     در برابر مانده اول دوره ۸۹ به ترتیب DR/CR می‌شوند.
        /// </summary>
        public static string Register(NewAsset a, out long documentNumber)
        {
            // Set before validation, so every early error return leaves the out value at 0.
            documentNumber = 0;
            EnsureSchema();
            if (string.IsNullOrWhiteSpace(a.Name))
                return "نام دارایی را وارد کنید.";
            if (a.Cost <= 0)
                return "بهای تمام\u200Cشده دارایی را وارد کنید.";

            var depreciable = Depreciable(a.Category);
            // Only the field that the chosen method uses is validated. Rate is a percentage, so 20
            // means 20% a year.
            if (depreciable && a.Method == StraightLine)
            {
                if (a.LifeMonths <= 0)
                    return "عمر مفید دارایی (به ماه) را وارد کنید.";
            }
            else if (depreciable && a.Method == Declining)
            {
                if (a.Rate <= 0 || a.Rate >= 100)
                    return "نرخ استهلاک سالانه نزولی باید بین ۰ و ۱۰۰ باشد.";
            }

            if (a.Salvage < 0 || a.Salvage >= a.Cost)
                return "ارزش اسقاط باید کمتر از بهای تمام\u200Cشده باشد.";

            var purchase = a.Purchase;
            if (purchase && a.PayAccount <= 0)
                return "صندوق، بانک یا شخص پرداخت را انتخاب کنید.";
            // An existing asset cannot carry more accumulated depreciation than its depreciable
            // base. With cost 1,000,000 and salvage 100,000, AccumDep may be at most 900,000.
            if (!purchase && (a.AccumDep < 0 || a.AccumDep > a.Cost - a.Salvage))
                return "استهلاک انباشته باید بین صفر و (بهای تمام\u200Cشده − ارزش اسقاط) باشد.";
            if (!depreciable && a.AccumDep > 0)
                return "زمین استهلاک ندارد.";

            EnsureAccounts(a.Category, out var assetAccount, out var accumAccount, out var expenseAccount);

            var db = Db.Shared;
            // A blank code takes the next generated code; a typed code is trimmed before the
            // duplicate check. Only live rows (Recycle = 1) count as duplicates.
            var code = string.IsNullOrWhiteSpace(a.Code) ? NextCode() : a.Code.Trim();
            var exists = db.ExecuteQuery<int>(
                "SELECT COUNT(*) FROM dbo.TblFixedAsset WHERE Recycle = 1 AND AssetCode = {0}", code).First();
            if (exists > 0)
                return "کد دارایی «" + code + "» قبلاً ثبت شده است.";

            // Amounts are rounded once here, and the same rounded values go into the ledger lines
            // and the inserted row, so the two stay in agreement.
            var total = clsStandardDoc.RoundMoney(a.Cost);
            var vat = clsStandardDoc.RoundMoney(a.Vat);
            var accum = clsStandardDoc.RoundMoney(a.AccumDep);
            var what = "دارایی ثابت " + a.Name.Trim() + " (کد " + code + ")";
            var lines = new List<clsStandardDoc.Line>();
            // A purchase credits the chosen payment account twice: once for the cost against the
            // asset account and once for the VAT against account 25. The bank and cash ids travel
            // on the credit side.
            if (purchase)
            {
                lines.Add(new clsStandardDoc.Line
                {
                    Debit = assetAccount, Credit = a.PayAccount, Amount = total,
                    Text = "خرید " + what,
                    CreditBankId = a.PayBankId, CreditCashId = a.PayCashId
                });
                lines.Add(new clsStandardDoc.Line
                {
                    Debit = 25, Credit = a.PayAccount, Amount = vat,
                    Text = "مالیات بر ارزش افزوده خرید " + what,
                    CreditBankId = a.PayBankId, CreditCashId = a.PayCashId
                });
            }
            else
            {
                // An existing asset is brought in against account 89, and any prior accumulated
                // depreciation moves from account 89 to the accumulated-depreciation account. No
                // line is added when accum is 0.
                lines.Add(new clsStandardDoc.Line
                {
                    Debit = assetAccount, Credit = 89, Amount = total,
                    Text = "مانده اول دوره " + what
                });
                if (accum > 0)
                    lines.Add(new clsStandardDoc.Line
                    {
                        Debit = 89, Credit = accumAccount, Amount = accum,
                        Text = "استهلاک انباشته اول دوره " + what
                    });
            }
            // The ledger document is posted before the asset row is inserted, so its number can be
            // stored as AcquireDoc.
            documentNumber = clsStandardDoc.Post(a.Date, (purchase ? "خرید " : "مانده اول دوره ") + what, 0, lines);

            // A purchased asset starts depreciating from its acquisition date with AccumDep 0. An
            // existing asset resumes from the DepreciatedTo date the user supplies, with the
            // entered accumulated depreciation.
            var depreciatedTo = purchase ? a.Date.Date : a.DepreciatedTo.Date;
            db.ExecuteCommand(
                @"INSERT INTO dbo.TblFixedAsset (AssetCode, AssetName, Category, AcquireDate, Cost, Salvage, LifeMonths,
                    Method, Rate, AssetAccount, AccumAccount, ExpenseAccount, DepreciatedTo, AccumDep, Status,
                    AcquireDoc, Description, UserID, StoreID)
                  VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, 0, {14}, {15}, {16}, {17})",
                code, clsStandardDoc.Trim(a.Name, 200), clsStandardDoc.Trim(a.Category, 100), a.Date.Date,
                total, clsStandardDoc.RoundMoney(a.Salvage), a.LifeMonths, a.Method, a.Rate, assetAccount,
                accumAccount, expenseAccount, depreciatedTo, purchase ? 0 : accum,
                documentNumber, clsStandardDoc.Trim(a.Description, 400), clsPublic.shortUserID, clsPublic.StoreId);
            return null;
        }

        /// <summary>
        ///     میزان استهلاک یک دارایی از آخرین تاریخ استهلاک تا تاریخ مورد نظر (بدون ثبت).
        ///     خط مستقیم: (بهای تمام‌شده − اسقاط) × روز مصرف ÷ (عمر مفید به ماه × ۳۶۵ ÷ ۱۲).
        ///     نزولی: ارزش دفتری × نرخ سالانه × روز مصرف ÷ ۳۶۵.
        ///     در هر دو حالت حداکثر تا اسقاط مستهلک می‌شود.
        /// </summary>
        public static decimal Compute(Asset a, DateTime to)
        {
            // Disposed assets and land return 0, which also removes them from Preview and
            // PostDepreciation.
            if (!a.IsActive() || !Depreciable(a.Category))
                return 0;
            // Whole days from the last depreciated date up to the target date. If DepreciatedTo is
            // Jan 1 and to is Jan 31, days is 30. The next run starts at Jan 31, so no day is
            // counted twice.
            var days = (int)(to.Date - a.DepreciatedTo.Date).TotalDays;
            if (days <= 0)
                return 0;
            // Remaining depreciable amount. The final result is capped at this value, so book
            // value never falls below salvage.
            var depreciable = a.Cost - a.Salvage - a.AccumDep;
            if (depreciable <= 0)
                return 0;
            decimal raw;
            // Declining example: cost 1,000,000, AccumDep 200,000, Rate 20 and 365 days give
            // 800,000 × 20 / 100 × 365 / 365 = 160,000.
            if (a.Method == Declining)
                raw = (a.Cost - a.AccumDep) * a.Rate / 100 * days / 365;
            else
            {
                // Straight-line example: LifeMonths 60 gives 1825 days. With cost 1,200,000,
                // salvage 200,000 and 73 days, the result is 1,000,000 × 73 / 1825 = 40,000.
                // LifeMonths of 0 yields 0.
                var totalDays = a.LifeMonths * 365m / 12;
                raw = totalDays <= 0 ? 0 : (a.Cost - a.Salvage) * days / totalDays;
            }
            // Rounding happens before the cap, so the last period lands exactly on the remaining
            // amount instead of a rounded value above it.
            raw = clsStandardDoc.RoundMoney(raw);
            return System.Math.Min(raw, depreciable);
        }

        /// <summary>
        /// Runs the same calculation as PostDepreciation without locking or posting. Only assets
        /// with a positive amount are returned.
        /// </summary>
        public static List<DepreciationRow> Preview(DateTime to)
        {
            return List().Select(a => new DepreciationRow { Asset = a, Amount = Compute(a, to) })
                .Where(r => r.Amount > 0).ToList();
        }

        /// <summary>
        ///     ثبت استهلاک همه دارایی‌های فعال (یا یکی را با <paramref name="onlyAssetId" />) تا تاریخ داده‌شده:
        ///     یک سند «هزینه استهلاک / استهلاک انباشته» با یک سطر برای هر جفت حساب، و یک سطر جزئیات برای هر دارایی.
        /// </summary>
        public static string PostDepreciation(DateTime to, long onlyAssetId, out long documentNumber)
        {
            documentNumber = 0;
            EnsureSchema();
            var db = Db.Shared;
            // UPDLOCK holds the selected asset rows while amounts are computed and the rows are
            // updated. Passing 0 for onlyAssetId selects every active asset; any other value
            // selects just that asset.
            var assets = db.ExecuteQuery<Asset>(
                "SELECT AssetID, AssetCode, AssetName, Category, AcquireDate, Cost, Salvage, LifeMonths, Method, Rate, AssetAccount, AccumAccount, ExpenseAccount, DepreciatedTo, AccumDep, Status, DisposeDate, DisposeAmount, AcquireDoc, DisposeDoc, Description FROM dbo.TblFixedAsset WITH (UPDLOCK) WHERE Recycle = 1 AND Status = 0 AND ({0} = 0 OR AssetID = {0})",
                onlyAssetId).ToList()
                .Select(a => new DepreciationRow { Asset = a, Amount = Compute(a, to) })
                .Where(r => r.Amount > 0).ToList();
            if (assets.Count == 0)
                return "تا این تاریخ استهلاکی برای ثبت نیست (استهلاک همه دارایی\u200Cها تا این تاریخ ثبت شده یا دارایی\u200Cای نیست).";
            // Assets that share an expense and accumulated-depreciation account pair are summed
            // into one ledger line. A line that covers a single asset names it, and otherwise the
            // line gives the count.
            var lines = assets.GroupBy(r => new { r.Asset.ExpenseAccount, r.Asset.AccumAccount })
                .Select(g => new clsStandardDoc.Line
                {
                    Debit = g.Key.ExpenseAccount,
                    Credit = g.Key.AccumAccount,
                    Amount = g.Sum(x => x.Amount),
                    Text = g.Count() == 1
                        ? "استهلاک " + g.First().Asset.AssetName + " (کد " + g.First().Asset.AssetCode + ")"
                        : "استهلاک " + g.Count() + " دارایی ثابت"
                }).ToList();
            documentNumber = clsStandardDoc.Post(to, "استهلاک دارایی\u200Cهای ثابت تا "
                + clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(to)), 0, lines);
            // Each detail row records the asset's previous DepreciatedTo as FromDate.
            // UndoDepreciation restores that date from the row, so the insert and the update must
            // stay together.
            foreach (var row in assets)
            {
                db.ExecuteCommand(
                    @"INSERT INTO dbo.TblFixedAssetDep (AssetID, FromDate, ToDate, Amount, DocNumber)
                      VALUES ({0}, {1}, {2}, {3}, {4})",
                    row.Asset.AssetID, row.Asset.DepreciatedTo.Date, to.Date, row.Amount, documentNumber);
                db.ExecuteCommand(
                    "UPDATE dbo.TblFixedAsset SET DepreciatedTo = {1}, AccumDep = AccumDep + {2} WHERE AssetID = {0}",
                    row.Asset.AssetID, to.Date, row.Amount);
            }
            return null;
        }

        /// <summary>ابطال یک سند استهلاک: هر سطر مقدار خود را به دارایی برمی‌گرداند؛ استهلاک جدیدتر مانع ابطال می‌شود.</summary>
        public static string UndoDepreciation(long documentNumber)
        {
            EnsureSchema();
            var db = Db.Shared;
            // Only live detail rows are found, so a document that was already undone returns the
            // "not a depreciation document" message.
            var records = db.ExecuteQuery<DepRecord>(
                "SELECT DepID, AssetID, FromDate, ToDate, Amount FROM dbo.TblFixedAssetDep WHERE DocNumber = {0} AND Recycle = 1",
                documentNumber).ToList();
            if (records.Count == 0)
                return "این سند، سند استهلاک دارایی ثابت نیست.";
            // Every record is checked before anything changes, so the undo either restores all
            // assets in the document or none. A later depreciation, or an asset that is no longer
            // active, blocks the whole undo.
            foreach (var r in records)
            {
                var newer = db.ExecuteQuery<int>(
                    "SELECT COUNT(*) FROM dbo.TblFixedAssetDep WHERE AssetID = {0} AND Recycle = 1 AND ToDate > {1}",
                    r.AssetID, r.ToDate).First();
                if (newer > 0)
                    return "بعد از این سند برای بعضی دارایی\u200Cها استهلاک دیگری ثبت شده است؛ ابتدا آخرین سند استهلاک را ابطال کنید.";
                var disposed = db.ExecuteQuery<int>(
                    "SELECT COUNT(*) FROM dbo.TblFixedAsset WHERE AssetID = {0} AND Status <> 0", r.AssetID).First();
                if (disposed > 0)
                    return "یکی از دارایی\u200Cهای این سند فروخته یا کنار گذاشته شده است.";
            }
            // Example: an asset depreciated from Jan 1 to Mar 31 for 50,000 goes back to
            // DepreciatedTo Jan 1, and AccumDep drops by 50,000.
            foreach (var r in records)
            {
                db.ExecuteCommand(
                    "UPDATE dbo.TblFixedAsset SET DepreciatedTo = {1}, AccumDep = AccumDep - {2} WHERE AssetID = {0}",
                    r.AssetID, r.FromDate, r.Amount);
                // The detail row is marked 3 instead of deleted, which removes it from every
                // Recycle = 1 query, including the check for newer rows.
                db.ExecuteCommand("UPDATE dbo.TblFixedAssetDep SET Recycle = 3 WHERE DepID = {0}", r.DepID);
            }
            // The ledger document is removed only after every asset row and detail row has been
            // reverted.
            clsStandardDoc.Delete(documentNumber);
            return null;
        }

        /// <summary>
        ///     فروش یا کنار گذاشتن یک دارایی: ابتدا استهلاک تا تاریخ وقوع ثبت می‌شود؛ سپس بهای تمام‌شده و کل استهلاک انباشته
        ///     بسته شده،
        ///     مبلغ فروش به حساب دریافت DR شده و تفاوت با مانده دفتری در حساب سود یا زیان ثبت می‌شود. amount = 0 به‌معنی کنار
        ///     گذاشتن.
        /// </summary>
        public static string Dispose(long assetId, DateTime date, decimal amount, long receiveAccount, int bankId,
            int cashId, out long documentNumber)
        {
            documentNumber = 0;
            EnsureSchema();
            var db = Db.Shared;
            var asset = Load(db, assetId).FirstOrDefault();
            if (asset == null)
                return "دارایی پیدا نشد.";
            if (!asset.IsActive())
                return "این دارایی قبلاً فروخته یا کنار گذاشته شده است.";
            // A disposal dated before the last depreciated date would leave depreciation past the
            // sale in the books, so those later documents must be undone first.
            if (date.Date < asset.DepreciatedTo.Date)
                return "تاریخ فروش از آخرین تاریخ استهلاک (" + clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(asset.DepreciatedTo))
                    + ") کمتر است؛ ابتدا استهلاک\u200Cهای بعد از آن را ابطال کنید.";
            // Rounded before validation, so the stored DisposeAmount and the ledger lines use the
            // same value.
            amount = clsStandardDoc.RoundMoney(amount);
            if (amount < 0)
                return "مبلغ فروش نمی\u200Cتواند منفی باشد.";
            if (amount > 0 && receiveAccount <= 0)
                return "صندوق، بانک یا شخص دریافت\u200Cکننده را انتخاب کنید.";

            // Depreciation still due up to the disposal date is posted as its own document, and
            // its number is discarded. The asset is then reloaded so that AccumDep and
            // DepreciatedTo reflect it.
            if (Compute(asset, date) > 0)
            {
                var depError = PostDepreciation(date, assetId, out _);
                if (depError != null)
                    return depError;
                asset = Load(db, assetId).First();
            }
            // Only decides which of the gain and loss accounts to create or look up; the line
            // amounts below use carrying.
            var diff = amount + asset.AccumDep - asset.Cost; // >0 سود، <0 زیان، 0 بدون سود و زیان
            long gain = 0, loss = 0;
            if (diff > 0)
                gain = clsStandardDoc.EnsureAccount("سود فروش دارایی ثابت", GainGroup, IncomeTop, "ساخته\u200Cشده برای دارایی\u200Cهای ثابت");
            else if (diff < 0)
                loss = clsStandardDoc.EnsureAccount("زیان فروش دارایی ثابت", LossGroup, ExpenseTop, "ساخته\u200Cشده برای دارایی\u200Cهای ثابت");

            var what = (amount > 0 ? "فروش " : "کنارگذاری ") + "دارایی ثابت " + asset.AssetName + " (کد " + asset.AssetCode + ")";
            var lines = new List<clsStandardDoc.Line>();
            // ۱) بستن کل استهلاک انباشته به بهای تمام‌شده (DR استهلاک انباشته / CR دارایی)
            var accum = clsStandardDoc.RoundMoney(asset.AccumDep);
            var cost = clsStandardDoc.RoundMoney(asset.Cost);
            if (accum > 0)
                lines.Add(new clsStandardDoc.Line
                {
                    Debit = asset.AccumAccount, Credit = asset.AssetAccount, Amount = accum,
                    Text = "بستن استهلاک انباشته " + what
                });
            // Example: cost 1,000,000 and accum 600,000 give carrying 400,000. A sale at 450,000
            // adds 400,000 against the asset and 50,000 to gain. A sale at 300,000 adds 300,000
            // against the asset and 100,000 to loss. In both cases the asset account receives
            // 1,000,000 in credits in total.
            var carrying = cost - accum; // مانده دفتری = بهای تمام‌شده − استهلاک انباشته
            if (amount > 0)
            {
                // ۲) دریافت مبلغ فروش (DR حسابِ دریافت) — به اندازه مبلغ دفتری در مقابل بستنِ دارایی و باقی در حسابِ سود فروش
                var toAsset = System.Math.Min(amount, carrying);
                lines.Add(new clsStandardDoc.Line
                {
                    Debit = receiveAccount, Credit = asset.AssetAccount, Amount = toAsset, Text = what,
                    DebitBankId = bankId, DebitCashId = cashId
                });
                if (amount > carrying)
                    lines.Add(new clsStandardDoc.Line
                    {
                        Debit = receiveAccount, Credit = gain, Amount = amount - carrying,
                        Text = "سود " + what, DebitBankId = bankId, DebitCashId = cashId
                    });
                else if (carrying > amount)
                    lines.Add(new clsStandardDoc.Line
                    {
                        Debit = loss, Credit = asset.AssetAccount, Amount = carrying - amount,
                        Text = "زیان " + what
                    });
            }
            else if (carrying > 0)
                // کنار گذاشتن دارایی: تمام مبلغ دفتری به زیان فروش می‌رود
                lines.Add(new clsStandardDoc.Line
                {
                    Debit = loss, Credit = asset.AssetAccount, Amount = carrying,
                    Text = "زیان " + what
                });
            // The asset is marked disposed only after the document posts, and DisposeDoc stores
            // its number.
            documentNumber = clsStandardDoc.Post(date, what, 0, lines);
            db.ExecuteCommand(
                "UPDATE dbo.TblFixedAsset SET Status = 1, DisposeDate = {1}, DisposeAmount = {2}, DisposeDoc = {3} WHERE AssetID = {0}",
                assetId, date.Date, amount, documentNumber);
            return null;
        }


        /// <summary>
        /// Receives rows mapped by column name from TblFixedAsset. GetBookValue is cost minus
        /// accumulated depreciation, so it still includes salvage.
        /// </summary>
        public sealed class Asset
        {
            public long AssetID { get; set; }
            public string AssetCode { get; set; }
            public string AssetName { get; set; }
            public string Category { get; set; }
            public DateTime AcquireDate { get; set; }
            public decimal Cost { get; set; }
            public decimal Salvage { get; set; }
            public int LifeMonths { get; set; }
            public byte Method { get; set; }
            public decimal Rate { get; set; }
            public long AssetAccount { get; set; }
            public long AccumAccount { get; set; }
            public long ExpenseAccount { get; set; }
            public DateTime DepreciatedTo { get; set; }
            public decimal AccumDep { get; set; }
            public byte Status { get; set; }
            public DateTime? DisposeDate { get; set; }
            public decimal DisposeAmount { get; set; }
            public long AcquireDoc { get; set; }
            public long DisposeDoc { get; set; }
            public string Description { get; set; }

            public decimal GetBookValue() => Cost - AccumDep;
            /// <summary>
            /// Dispose sets Status to 1. Every active-only check in this class relies on 0 meaning
            /// active.
            /// </summary>
            public bool IsActive() => Status == 0;
        }


        /// <summary>
        /// Input to Register. Purchase chooses between the payment path, which uses PayAccount,
        /// PayBankId, PayCashId and Vat, and the existing-asset path, which uses AccumDep and
        /// DepreciatedTo.
        /// </summary>
        public sealed class NewAsset
        {
            public string Code;
            public string Name;
            public string Category;
            public string Description;
            public DateTime Date;
            public decimal Cost;       // بهای تمام‌شده (خرید بدون مالیات / مانده اول دوره)
            public decimal Salvage;
            public decimal Vat;
            public decimal AccumDep;   // استهلاک انباشته قبل از تاریخ ثبت (فقط دارایی‌های موجود)
            public int LifeMonths;
            public byte Method;
            public decimal Rate;
            public bool Purchase;
            public long PayAccount;
            public int PayBankId;
            public int PayCashId;
            public DateTime DepreciatedTo;
        }

        /// <summary>
        /// Pairs an asset with the amount Compute returned for it. Preview and PostDepreciation
        /// keep only the rows with a positive amount.
        /// </summary>
        public sealed class DepreciationRow
        {
            public Asset Asset;
            public decimal Amount;
        }
        /// <summary>
        /// Detail row read back by UndoDepreciation. FromDate is the date the asset is reset to,
        /// and Amount is subtracted from AccumDep.
        /// </summary>
        private sealed class DepRecord
        {
            public long DepID { get; set; }
            public long AssetID { get; set; }
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public decimal Amount { get; set; }
        }
    }
}
