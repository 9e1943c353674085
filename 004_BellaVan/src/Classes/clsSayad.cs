/*
 * Stores and validates records of Sayad checks, kept apart from the program's own check tables: a
 * head row per 16-digit Sayad ID, dated registrations against it, and the list of holders for each
 * registration. Every read or write of these tables first calls EnsureSchema, which creates the
 * three tables once per connection string. Input codes are normalized by Digits before they are
 * validated, compared or stored, so Persian and Arabic-Indic digits match their ASCII forms.
 * SaveCheck must produce the head row id before SaveRegistration can attach registrations and
 * holders to it.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Text;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// صیاد — سوابق گیرنده چک
    /// </summary>
    public static class clsSayad
    {
        /// <summary>
        /// Values are stored as a byte in Holder.PersonType and the TINYINT column, and they select
        /// which validation rule ValidateHolder applies to the code.
        /// </summary>
        public enum PersonType : byte
        {
            Natural = 1,
            Legal = 2,
            Foreign = 3
        }

        /// <summary>
        /// Written once into TblSayadCheck.Direction when SaveCheck inserts a row; later updates by
        /// SaveCheck never change it.
        /// </summary>
        public enum Direction : byte
        {
            Received = 1,
            Issued = 2
        }

        /// <summary>
        /// Stored as a byte in Registration.Kind; KindText shows Other and any unknown value with
        /// the same default label.
        /// </summary>
        public enum Kind : byte
        {
            Received = 1,
            Issued = 2,
            Transferred = 3,
            Other = 4
        }

        /// <summary>
        /// Holds the columns selected from TblSayadCheck; UserID and CreatedAt are not read back.
        /// </summary>
        public class SayadCheck
        {
            public long SayadCheckID { get; set; }
            public string SayadID { get; set; }
            public long? CheckID { get; set; }
            public long CheckNumber { get; set; }
            public long? Amount { get; set; }
            public DateTime? CheckDate { get; set; }
            public int? BankId { get; set; }
            /// <summary>
            /// Holds a Direction enum value as a raw byte.
            /// </summary>
            public byte Direction { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Holds one TblSayadRegistration row; Holders is filled in memory by LoadRegistrations and
        /// is not read from this table.
        /// </summary>
        public class Registration
        {
            public long RegistrationID { get; set; }
            public long SayadCheckID { get; set; }
            public long? CheckID { get; set; }
            public byte Kind { get; set; }
            public DateTime RegisterDate { get; set; }
            public long? DocumentNumber { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Starts as an empty list, so a registration loaded with no holder rows still has a
            /// non-null Holders.
            /// </summary>
            public List<Holder> Holders = new List<Holder>();
        }

        /// <summary>
        /// One row of TblSayadHolder; RegistrationID and RowIndex are set when a row is read back,
        /// and SaveRegistration ignores them when writing.
        /// </summary>
        public class Holder
        {
            public long RegistrationID { get; set; }
            public int RowIndex { get; set; }
            public byte PersonType { get; set; }
            public string NationalCode { get; set; }
            public string Name { get; set; }
            public long? CustomerID { get; set; }

            /// <summary>
            /// Copies only the person fields and leaves RegistrationID and RowIndex at 0, so the
            /// copy can go into a new holder list without carrying the old row's position.
            /// </summary>
            public Holder Copy()
            {
                return new Holder
                {
                    PersonType = PersonType,
                    NationalCode = NationalCode,
                    Name = Name,
                    CustomerID = CustomerID
                };
            }
        }

        /// <summary>ساخت جدول‌ها برای هر رشته اتصال فقط یک بار انجام می‌شود</summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();
        /// <summary>
        /// Guards the ensured set and also serializes the schema script, so two threads cannot both
        /// run it for the same connection.
        /// </summary>
        private static readonly object ensureLock = new object();

        /// <summary>
        /// The key is added only after the script succeeds, so if ExecuteCommand throws, the next
        /// call tries again; a null connection string shares the key "" with an empty one.
        /// </summary>
        public static void EnsureSchema()
        {
            var key = clsPublic.strConnectionString ?? "";
            lock (ensureLock)
            {
                if (ensured.Contains(key))
                    return;
                Db.Read(db =>
                {
                    return db.ExecuteCommand(SchemaSql);
                });
                ensured.Add(key);
            }
        }

        /// <summary>
        /// Every block is guarded by OBJECT_ID, so running the script again creates only the
        /// missing tables and never changes existing ones. The unique index on SayadID allows at
        /// most one head row per Sayad ID. The foreign keys force holders to be deleted before
        /// their registration, and registrations before their head row.
        /// </summary>
        public const string SchemaSql = @"
IF OBJECT_ID(N'dbo.TblSayadCheck', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblSayadCheck (
        SayadCheckID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblSayadCheck PRIMARY KEY,
        SayadID NVARCHAR(16) NOT NULL,
        CheckID BIGINT NULL,
        CheckNumber BIGINT NOT NULL,
        Amount BIGINT NULL,
        CheckDate DATETIME NULL,
        BankId INT NULL,
        Direction TINYINT NOT NULL,
        Description NVARCHAR(400) NULL,
        UserID INT NULL,
        CreatedAt DATETIME NOT NULL CONSTRAINT DF_TblSayadCheck_CreatedAt DEFAULT (GETDATE()));
    CREATE UNIQUE INDEX UX_TblSayadCheck_SayadID ON dbo.TblSayadCheck (SayadID);
    CREATE INDEX IX_TblSayadCheck_CheckID ON dbo.TblSayadCheck (CheckID);
    CREATE INDEX IX_TblSayadCheck_CheckNumber ON dbo.TblSayadCheck (CheckNumber);
END;
IF OBJECT_ID(N'dbo.TblSayadRegistration', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblSayadRegistration (
        RegistrationID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblSayadRegistration PRIMARY KEY,
        SayadCheckID BIGINT NOT NULL CONSTRAINT FK_TblSayadRegistration_TblSayadCheck REFERENCES dbo.TblSayadCheck (SayadCheckID),
        CheckID BIGINT NULL,
        Kind TINYINT NOT NULL,
        RegisterDate DATETIME NOT NULL,
        DocumentNumber BIGINT NULL,
        Description NVARCHAR(400) NULL,
        UserID INT NULL,
        CreatedAt DATETIME NOT NULL CONSTRAINT DF_TblSayadRegistration_CreatedAt DEFAULT (GETDATE()));
    CREATE INDEX IX_TblSayadRegistration_SayadCheckID ON dbo.TblSayadRegistration (SayadCheckID);
END;
IF OBJECT_ID(N'dbo.TblSayadHolder', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblSayadHolder (
        HolderID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblSayadHolder PRIMARY KEY,
        RegistrationID BIGINT NOT NULL CONSTRAINT FK_TblSayadHolder_TblSayadRegistration REFERENCES dbo.TblSayadRegistration (RegistrationID),
        RowIndex INT NOT NULL,
        PersonType TINYINT NOT NULL,
        NationalCode NVARCHAR(14) NOT NULL,
        Name NVARCHAR(150) NOT NULL,
        CustomerID BIGINT NULL);
    CREATE INDEX IX_TblSayadHolder_RegistrationID ON dbo.TblSayadHolder (RegistrationID);
    CREATE INDEX IX_TblSayadHolder_NationalCode ON dbo.TblSayadHolder (NationalCode);
END;";

        // ------------------------------------------------------------------
        // اعتبارسنجی
        // ------------------------------------------------------------------
        public static string Digits(string text)
        {
            // Null or empty input gives "" rather than null, so callers can check Length without a
            // null test.
            if (string.IsNullOrEmpty(text))
                return "";
            var sb = new StringBuilder(text.Length);
            foreach (var ch in text)
            {
                // Maps Persian (U+06F0–U+06F9) and Arabic-Indic (U+0660–U+0669) digits to ASCII,
                // and drops space, hyphen, slash and zero-width non-joiner; any other character is
                // kept. For example, "۱۲۳-۴۵" becomes "12345", while "12a" stays "12a", which is
                // why callers also test char.IsDigit.
                if (ch >= '\u06F0' && ch <= '\u06F9')
                    sb.Append((char)('0' + (ch - '\u06F0')));
                else if (ch >= '\u0660' && ch <= '\u0669')
                    sb.Append((char)('0' + (ch - '\u0660')));
                else if (ch >= '0' && ch <= '9')
                    sb.Append(ch);
                else if (ch != ' ' && ch != '-' && ch != '/' && ch != '\u200C')
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns an error message, or null when the normalized ID is exactly 16 digits;
        /// separators such as spaces and hyphens are allowed in the input.
        /// </summary>
        public static string ValidateSayadId(string sayadId)
        {
            var digits = Digits(sayadId);
            if (digits.Length != 16 || !digits.All(char.IsDigit))
                return "شناسه صیادی باید ۱۶ رقم باشد.";
            return null;
        }

        /// <summary>کد ملی ۱۰ رقمی با رقم کنترل</summary>
        public static bool IsValidNationalCode(string code)
        {
            // Codes made of one repeated digit are rejected even when their checksum would pass.
            var digits = Digits(code);
            if (digits.Length != 10 || !digits.All(char.IsDigit) || digits.Distinct().Count() == 1)
                return false;
            // The first nine digits are weighted 10 down to 2 and the sum is taken mod 11. A
            // remainder below 2 must equal the tenth digit; otherwise the tenth digit must be 11
            // minus the remainder. Example: for 123456789 the sum is 210 and 210 mod 11 = 1, so
            // only 1234567891 is accepted.
            var sum = 0;
            for (var i = 0; i < 9; i++)
                sum += (digits[i] - '0') * (10 - i);
            var mod = sum % 11;
            var last = digits[9] - '0';
            return mod < 2 ? last == mod : last == 11 - mod;
        }

        /// <summary>شناسه ملی ۱۱ رقمی با رقم کنترل</summary>
        public static bool IsValidNationalId(string code)
        {
            var digits = Digits(code);
            if (digits.Length != 11 || !digits.All(char.IsDigit) || digits.Distinct().Count() == 1)
                return false;
            // Each of the first ten digits is first increased by the tenth digit plus 2, then
            // multiplied by its weight; the sum is taken mod 11, a remainder of 10 counts as 0,
            // and the result must equal the eleventh digit.
            int[] weights = { 29, 27, 23, 19, 17, 29, 27, 23, 19, 17 };
            var coefficient = digits[9] - '0' + 2;
            var sum = 0;
            for (var i = 0; i < 10; i++)
                sum += (digits[i] - '0' + coefficient) * weights[i];
            var mod = sum % 11;
            if (mod == 10)
                mod = 0;
            return mod == digits[10] - '0';
        }

        /// <summary>
        /// Any value other than Legal or Foreign, including 0, gets the natural-person label.
        /// </summary>
        public static string PersonTypeText(byte type)
        {
            switch ((PersonType)type)
            {
                case PersonType.Legal:
                    return "حقوقی";
                case PersonType.Foreign:
                    return "اتباع خارجی";
                default:
                    return "حقیقی";
            }
        }

        /// <summary>
        /// Gives the label for the code field that matches the person type; unknown values fall
        /// back to the national-code label, as in PersonTypeText.
        /// </summary>
        public static string CodeCaption(byte type)
        {
            switch ((PersonType)type)
            {
                case PersonType.Legal:
                    return "شناسه ملی";
                case PersonType.Foreign:
                    return "کد فراگیر";
                default:
                    return "کد ملی";
            }
        }

        public static string KindText(byte kind)
        {
            switch ((Kind)kind)
            {
                case Kind.Received:
                    return "ثبت دریافت چک";
                case Kind.Issued:
                    return "صدور چک و ثبت گیرنده";
                case Kind.Transferred:
                    return "انتقال چک به گیرنده جدید";
                default:
                    return "ثبت گیرنده";
            }
        }

        /// <summary>
        /// Returns the first problem as a message, or null when the holder is acceptable. Unlike
        /// PersonTypeText, an unknown or zero PersonType is an error here rather than treated as
        /// natural.
        /// </summary>
        public static string ValidateHolder(Holder h)
        {
            if (h == null)
                return "گیرنده مشخص نیست.";
            if (string.IsNullOrWhiteSpace(h.Name))
                return "نام گیرنده را وارد کنید.";
            var code = Digits(h.NationalCode);
            switch ((PersonType)h.PersonType)
            {
                case PersonType.Natural:
                    return IsValidNationalCode(code) ? null : $"کد ملی «{h.Name.Trim()}» درست نیست (۱۰ رقم با رقم کنترل).";
                case PersonType.Legal:
                    return IsValidNationalId(code) ? null : $"شناسه ملی «{h.Name.Trim()}» درست نیست (۱۱ رقم با رقم کنترل).";
                case PersonType.Foreign:
                    // Foreign codes have no checksum; only 6 to 14 ASCII digits are required, and
                    // the upper bound matches the NVARCHAR(14) column.
                    return (code.Length >= 6 && code.Length <= 14 && code.All(char.IsDigit))
                        ? null
                        : $"کد فراگیر «{h.Name.Trim()}» درست نیست.";
                default:
                    return $"نوع شخص «{h.Name.Trim()}» را مشخص کنید.";
            }
        }

        /// <summary>
        /// Null or empty lists fail at once. The first holder that fails its own validation decides
        /// the message, and only after every holder passes are codes checked for duplicates.
        /// </summary>
        public static string ValidateHolders(IList<Holder> holders)
        {
            if (holders == null || holders.Count == 0)
                return "حداقل یک گیرنده وارد کنید.";
            foreach (var h in holders)
            {
                var err = ValidateHolder(h);
                if (err != null)
                    return err;
            }
            // Codes are grouped after normalization, so "۱۲۳۴۵۶" and "123456" count as the same
            // person; only the first duplicated code is reported.
            var dup = holders.GroupBy(h => Digits(h.NationalCode)).FirstOrDefault(g => g.Count() > 1);
            return dup == null ? null : $"کد/شناسه ملی {dup.Key} دو بار وارد شده است.";
        }

        /// <summary>اشخاص ثبت‌شده در سامانه: تبدیل مشتری به گیرنده صیادی</summary>
        public static Holder FromCustomer(TblCustomer customer)
        {
            // CustomerType 0 becomes Natural and every other value Legal, so a customer never maps
            // to Foreign. The code is normalized but not validated here.
            if (customer == null)
                return null;
            return new Holder
            {
                PersonType = customer.CustomerType == 0 ? (byte)PersonType.Natural : (byte)PersonType.Legal,
                NationalCode = Digits(customer.CustomerNationalCod),
                Name = (customer.CustomerName ?? "").Trim(),
                CustomerID = customer.CustomerID
            };
        }

        /// <summary>
        /// شخص با همین کدملی/شناسه: اول اشخاص ثبت‌شده، بعد سوابق صیاد (گیرنده‌های قبلی) — null اگر نبود.
        /// </summary>
        public static Holder FindPersonByCode(string nationalCode)
        {
            // Fewer than six digits, or any non-digit left after normalization, returns null
            // without querying.
            var code = Digits(nationalCode);
            if (code.Length < 6 || !code.All(char.IsDigit))
                return null;
            // همان کد با ارقام فارسی — مشتری‌های قدیمی با ارقام فارسی هم پیدا شوند
            var persian = new string(code.Select(ch => (char)('\u06F0' + (ch - '0'))).ToArray());
            // Customer codes may be stored with Persian digits or without leading zeros, so up to
            // four forms are tried. Example: "0012345678" also tries its Persian form, "12345678"
            // and the Persian form of that.
            var trimmed = code.TrimStart('0');
            var candidates = new List<string> { code, persian };
            if (trimmed.Length > 0 && trimmed != code)
            {
                candidates.Add(trimmed);
                candidates.Add(new string(trimmed.Select(ch => (char)('\u06F0' + (ch - '0'))).ToArray()));
            }
            // Only non-recycled customers are searched, with the lowest CustomerID winning; a
            // match with a blank name is skipped, and the Sayad history is used instead.
            var fromCustomer = Db.Read(db => db.TblCustomers
                .Where(c => c.Recycle == false && candidates.Contains(c.CustomerNationalCod))
                .OrderBy(c => c.CustomerID)
                .FirstOrDefault());
            if (fromCustomer != null && !string.IsNullOrWhiteSpace(fromCustomer.CustomerName))
            {
                var holder = FromCustomer(fromCustomer);
                holder.NationalCode = code; // کد با ارقام لاتین برگردانده شود
                return holder;
            }
            // The schema is ensured only here because the customer lookup above does not touch the
            // Sayad tables.
            EnsureSchema();
            // SaveRegistration stores codes in ASCII form, so an exact match on code is enough;
            // the newest holder row wins, and its RegistrationID and RowIndex come back with it.
            return Db.Read(db => db.ExecuteQuery<Holder>(
                    "SELECT TOP 1 RegistrationID, RowIndex, PersonType, NationalCode, Name, CustomerID FROM dbo.TblSayadHolder WHERE NationalCode = {0} ORDER BY HolderID DESC", code)
                .FirstOrDefault());
        }

        // ------------------------------------------------------------------
        // بازخوانی
        // ------------------------------------------------------------------
        public static SayadCheck FindBySayadId(string sayadId)
        {
            // The ID is normalized but not length-checked; the unique index means at most one row
            // can match.
            EnsureSchema();
            var id = Digits(sayadId);
            return Db.Read(db => db.ExecuteQuery<SayadCheck>(
                "SELECT SayadCheckID, SayadID, CheckID, CheckNumber, Amount, CheckDate, BankId, Direction, Description FROM dbo.TblSayadCheck WHERE SayadID = {0}", id).FirstOrDefault());
        }

        /// <summary>سابقه صیادی متصل به یک چک سیستمی — null اگر نبود.</summary>
        public static SayadCheck FindByCheckId(long rootCheckId)
        {
            EnsureSchema();
            // CheckID has only a non-unique index, so TOP 1 limits the result to one row.
            return Db.Read(db => db.ExecuteQuery<SayadCheck>(
                "SELECT TOP 1 SayadCheckID, SayadID, CheckID, CheckNumber, Amount, CheckDate, BankId, Direction, Description FROM dbo.TblSayadCheck WHERE CheckID = {0}", rootCheckId).FirstOrDefault());
        }

        /// <summary>
        /// شماره‌های صیادی برای نمایش در فهرست چک‌ها.
        /// </summary>
        public static Dictionary<long, string> SayadIdsForChecks(IEnumerable<long> rootCheckIds)
        {
            // Non-positive ids are dropped and duplicates removed, so each check is queried once;
            // checks with no Sayad row are simply absent from the result.
            var ids = rootCheckIds.Where(i => i > 0).Distinct().ToList();
            var result = new Dictionary<long, string>();
            if (ids.Count == 0)
                return result;

            EnsureSchema();
            // Runs one query per check through FindByCheckId; each of those calls EnsureSchema
            // again, which costs only a set lookup once the schema is known.
            foreach (var id in ids)
            {
                var row = FindByCheckId(id);
                if (row != null)
                    result[id] = row.SayadID;
            }

            return result;
        }

        /// <summary>
        /// Several Sayad rows can share a check number, so all of them are returned, oldest first
        /// by SayadCheckID.
        /// </summary>
        public static List<SayadCheck> FindByCheckNumber(long checkNumber)
        {
            EnsureSchema();
            return Db.Read(db => db.ExecuteQuery<SayadCheck>(
                "SELECT SayadCheckID, SayadID, CheckID, CheckNumber, Amount, CheckDate, BankId, Direction, Description FROM dbo.TblSayadCheck WHERE CheckNumber = {0} ORDER BY SayadCheckID", checkNumber).ToList());
        }

        public static List<Registration> LoadRegistrations(long sayadCheckId)
        {
            EnsureSchema();
            // Both queries run inside one Db.Read call. Holders are fetched for the whole check in
            // a single join and then grouped in memory by RegistrationID, keeping their RowIndex
            // order.
            return Db.Read(db =>
            {
                var regs = db.ExecuteQuery<Registration>(
                    "SELECT RegistrationID, SayadCheckID, CheckID, Kind, RegisterDate, DocumentNumber, Description FROM dbo.TblSayadRegistration WHERE SayadCheckID = {0} ORDER BY RegisterDate, RegistrationID", sayadCheckId).ToList();
                var holders = db.ExecuteQuery<Holder>(
                    "SELECT h.RegistrationID, h.RowIndex, h.PersonType, h.NationalCode, h.Name, h.CustomerID FROM dbo.TblSayadHolder h JOIN dbo.TblSayadRegistration r ON r.RegistrationID = h.RegistrationID WHERE r.SayadCheckID = {0} ORDER BY h.RegistrationID, h.RowIndex", sayadCheckId).ToList();
                foreach (var reg in regs)
                    reg.Holders = holders.Where(h => h.RegistrationID == reg.RegistrationID).ToList();
                return regs;
            });
        }

        /// <summary>گیرندگان یک سند/سطر صیادی (آخرین ثبت آن سند) — null اگر سابقه‌ای نباشد</summary>
        public static List<Holder> HoldersOfDocument(string sayadId, long documentNumber)
        {
            // Returns null both when the Sayad ID has no head row and when no registration carries
            // this document number.
            var head = FindBySayadId(sayadId);
            if (head == null)
                return null;
            // Registrations are ordered by RegisterDate and then RegistrationID, so LastOrDefault
            // picks the latest one for the document. Rows with a null DocumentNumber never match.
            var last = LoadRegistrations(head.SayadCheckID).LastOrDefault(x => x.DocumentNumber == documentNumber);
            return last == null ? null : last.Holders;
        }

        // ------------------------------------------------------------------
        // ثبت
        // ------------------------------------------------------------------
        /// <summary>
        /// سر سند صیادی را می‌سازد یا به‌روز می‌کند. rootCheckId شماره چک سیستمی (CheckID جدول چک‌ها) است؛
        /// اگر همین شناسه صیادی به چک جدیدی بسته شود، اتصال چک قبلی برداشته می‌شود.
        /// </summary>
        public static long SaveCheck(string sayadId, long? rootCheckId, long checkNumber, long? amount, DateTime? checkDate, int? bankId, Direction direction, string description)
        {
            // The ID is validated before the schema is touched; the check number is added to the
            // message so a failing row in a batch can be identified.
            var idError = ValidateSayadId(sayadId);
            if (idError != null)
                throw new InvalidOperationException($"{idError} (چک شماره {checkNumber})");
            EnsureSchema();
            var id = Digits(sayadId);
            // Uses the shared data context instance rather than Db.Read, so all reads and writes
            // below go through the same context.
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            var byId = db.ExecuteQuery<SayadCheck>(
                "SELECT SayadCheckID, SayadID, CheckID, CheckNumber, Amount, CheckDate, BankId, Direction, Description FROM dbo.TblSayadCheck WHERE SayadID = {0}", id).FirstOrDefault();
            // A null or non-positive rootCheckId skips this lookup, and rootForDb is then null as
            // well.
            var byRoot = rootCheckId.HasValue && rootCheckId.Value > 0
                ? db.ExecuteQuery<SayadCheck>(
                    "SELECT TOP 1 SayadCheckID, SayadID, CheckID, CheckNumber, Amount, CheckDate, BankId, Direction, Description FROM dbo.TblSayadCheck WHERE CheckID = {0}", rootCheckId.Value).FirstOrDefault()
                : null;
            // شناسه برای چک دیگری ثبت شده که هنوز وجود دارد
            if (byId != null
                && byId.CheckNumber != checkNumber
                && byId.CheckID.HasValue
                && CheckExists(db, byId.CheckID.Value))
            {
                throw new InvalidOperationException(
                    $"شناسه صیادی {id} قبلاً برای چک دیگری (شماره {byId.CheckNumber}) ثبت شده است.");
            }
            var rootForDb = rootCheckId.HasValue && rootCheckId.Value > 0 ? rootCheckId : (long?)null;
            // No row has the new ID, but the check already has a row, so the ID changed and that
            // row is rewritten in place. Nulls overwrite Amount, CheckDate and BankId here, while
            // Description and Direction are kept.
            if (byId == null && byRoot != null)
            {
                // شماره صیادی تغییر کرده؛ سطر همان چک به‌روز شود
                CustomForms.CustomFormDb.Exec(db,
                    "UPDATE dbo.TblSayadCheck SET SayadID = {0}, CheckNumber = {1}, Amount = {2}, CheckDate = {3}, BankId = {4} WHERE SayadCheckID = {5}",
                    id, checkNumber, amount, checkDate, bankId, byRoot.SayadCheckID);
                return byRoot.SayadCheckID;
            }
            // The row for this ID is reused. The conflict check above has already passed, either
            // because the check number is the same or because the linked check is no longer live.
            if (byId != null)
            {
                // انتقال روی چک نو: همان شماره صیادی روی چک قبلی نمانَد
                if (byRoot != null && byRoot.SayadCheckID != byId.SayadCheckID)
                {
                    // Moving the ID to a new check first detaches the other row that pointed at
                    // the same root check, so CheckID does not lead to two Sayad rows.
                    db.ExecuteCommand("UPDATE dbo.TblSayadCheck SET CheckID = NULL WHERE SayadCheckID = {0}", byRoot.SayadCheckID);
                }
                // COALESCE keeps the stored value whenever an argument is null, so passing null
                // never clears CheckID, Amount, CheckDate, BankId or Description. CheckNumber is
                // always overwritten, and Direction is never changed.
                CustomForms.CustomFormDb.Exec(db,
                    "UPDATE dbo.TblSayadCheck SET CheckID = COALESCE({0}, CheckID), CheckNumber = {1}, Amount = COALESCE({2}, Amount), CheckDate = COALESCE({3}, CheckDate), BankId = COALESCE({4}, BankId), Description = COALESCE({5}, Description) WHERE SayadCheckID = {6}",
                    rootForDb, checkNumber, amount, checkDate, bankId, string.IsNullOrWhiteSpace(description) ? null : description.Trim(), byId.SayadCheckID);
                return byId.SayadCheckID;
            }
            // Inserts the row and returns the new identity from SCOPE_IDENTITY in the same batch;
            // Direction is written only on this path.
            return CustomForms.CustomFormDb.Query<long>(db,
                "INSERT INTO dbo.TblSayadCheck (SayadID, CheckID, CheckNumber, Amount, CheckDate, BankId, Direction, Description, UserID) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}); SELECT CAST(SCOPE_IDENTITY() AS BIGINT);",
                id, rootForDb, checkNumber, amount, checkDate, bankId, (byte)direction, string.IsNullOrWhiteSpace(description) ? null : description.Trim(), (int)clsPublic.shortUserID).Single();
        }

        /// <summary>آیا رکورد چک هنوز در جدول TblCheck وجود دارد؟</summary>
        private static bool CheckExists(BellaVanRepositorydbmlDataContext db, long checkId)
        {
            // True only when the check row exists and its account's Recycle value equals 1; the
            // check is reached through TblAccountDetail to TblAccount.
            byte live = 1;
            return db.TblChecks.Any(c => c.CheckID == checkId
                && c.TblAccountDetail.TblAccount.Recycle == live);
        }

        public static long SaveRegistration(long sayadCheckId, long? movementCheckId, Kind kind, DateTime registerDate, long? documentNumber, string description, IList<Holder> holders)
        {
            // All holders are validated before any delete, so invalid input leaves the existing
            // rows unchanged.
            var holderError = ValidateHolders(holders);
            if (holderError != null)
                throw new InvalidOperationException(holderError);
            EnsureSchema();
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Only a positive document number replaces earlier registrations of the same document
            // on this check; null or 0 always adds a new registration. Holders are deleted first
            // because of their foreign key to the registration.
            if (documentNumber.HasValue && documentNumber.Value > 0)
            {
                // ثبت مجدد همان سند (به‌روزرسانی) — سطر قبلی جایگزین می‌شود
                db.ExecuteCommand(
                    "DELETE h FROM dbo.TblSayadHolder h JOIN dbo.TblSayadRegistration r ON r.RegistrationID = h.RegistrationID WHERE r.SayadCheckID = {0} AND r.DocumentNumber = {1}",
                    sayadCheckId, documentNumber.Value);
                db.ExecuteCommand(
                    "DELETE FROM dbo.TblSayadRegistration WHERE SayadCheckID = {0} AND DocumentNumber = {1}",
                    sayadCheckId, documentNumber.Value);
            }
            var registrationId = CustomForms.CustomFormDb.Query<long>(db,
                "INSERT INTO dbo.TblSayadRegistration (SayadCheckID, CheckID, Kind, RegisterDate, DocumentNumber, Description, UserID) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}); SELECT CAST(SCOPE_IDENTITY() AS BIGINT);",
                sayadCheckId, movementCheckId, (byte)kind, registerDate, documentNumber, string.IsNullOrWhiteSpace(description) ? null : description.Trim(), (int)clsPublic.shortUserID).Single();
            // RowIndex is numbered from 1 in list order, ignoring any RowIndex on the passed
            // holders; codes are normalized and names trimmed before they are stored.
            var row = 1;
            foreach (var h in holders)
            {
                CustomForms.CustomFormDb.Exec(db,
                    "INSERT INTO dbo.TblSayadHolder (RegistrationID, RowIndex, PersonType, NationalCode, Name, CustomerID) VALUES ({0}, {1}, {2}, {3}, {4}, {5})",
                    registrationId, row++, h.PersonType, Digits(h.NationalCode), h.Name.Trim(), h.CustomerID);
            }
            return registrationId;
        }
    }
}
