/*
 * Prepares, sends and tracks sales and sales-return invoices for the Moadian tax endpoint set in
 * the settings, and stores every send attempt in its own SQL tables, which are created on first
 * use. Load reads program invoices in a date range, joins them with the stored send records and
 * works out each row's State, and from it the next Subject to send. Send builds a JSON invoice for
 * each row through Prepare and Build, inserts a Prepared record, derives the tax id from the new
 * row identity, posts the rows in batches and then asks for their results. Inquire,
 * ResolveByCarpoosheh, RefreshCarpoosheh and SendPayment then act on the stored records. Settings
 * are kept as text options under a "Moadian." prefix, and the entry points that read or write the
 * send tables call EnsureSchema first.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using BellaVan.Core;
using ObvaVo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Moadian
{
    /// <summary>
    /// Static and stateless apart from the per-process schema cache below, so every caller shares
    /// the same settings read from options and the same set of ensured connections.
    /// </summary>
    public static class clsMoadian
    {
        /// <summary>
        /// Load and Chain filter on exactly these two invoice types; invoices of any other type
        /// never appear in the panel and are never sent.
        /// </summary>
        public const byte SaleType = 2;     // TblInvoice.InvoiceType — فروش
        public const byte ReturnType = 4;   // برگشت از فروش

        /// <summary>
        /// Text and Set put this prefix before every option name, so the setting "MemoryId" is
        /// stored as the option "Moadian.MemoryId".
        /// </summary>
        private const string Prefix = "Moadian.";

        /// <summary>طرحواره ذخیره‌سازی ارسال‌ها — ایجاد در نخستین دسترسی</summary>
        public const string SchemaSql = @"
IF OBJECT_ID(N'dbo.TblMoadianInvoice', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblMoadianInvoice (
        MoadianID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblMoadianInvoice PRIMARY KEY,
        InvoiceID BIGINT NOT NULL,
        InvoiceType TINYINT NOT NULL,
        DocumentNumber BIGINT NOT NULL,
        StoreID INT NOT NULL,
        InvoiceDate DATETIME NOT NULL,
        Subject TINYINT NOT NULL,
        Status TINYINT NOT NULL,
        MemoryId NVARCHAR(10) NOT NULL,
        TaxID NVARCHAR(22) NOT NULL CONSTRAINT DF_TblMoadianInvoice_TaxID DEFAULT (N''),
        RefTaxID NVARCHAR(22) NULL,
        RefDocumentNumber BIGINT NULL,
        Uid NVARCHAR(40) NOT NULL,
        ReferenceNumber NVARCHAR(64) NULL,
        InvoiceTime BIGINT NOT NULL,
        TotalBill BIGINT NOT NULL,
        TotalVat BIGINT NOT NULL,
        ContentHash NVARCHAR(64) NOT NULL,
        Payload NVARCHAR(MAX) NOT NULL,
        Errors NVARCHAR(MAX) NULL,
        Warnings NVARCHAR(MAX) NULL,
        UserID INT NULL,
        CreatedAt DATETIME NOT NULL CONSTRAINT DF_TblMoadianInvoice_CreatedAt DEFAULT (GETDATE()),
        SentAt DATETIME NULL,
        CheckedAt DATETIME NULL);
    CREATE INDEX IX_TblMoadianInvoice_Document ON dbo.TblMoadianInvoice (InvoiceType, DocumentNumber, StoreID);
    CREATE INDEX IX_TblMoadianInvoice_Date ON dbo.TblMoadianInvoice (InvoiceDate);
    CREATE INDEX IX_TblMoadianInvoice_Ref ON dbo.TblMoadianInvoice (RefDocumentNumber);
    CREATE INDEX IX_TblMoadianInvoice_TaxID ON dbo.TblMoadianInvoice (TaxID);
END;
IF COL_LENGTH(N'dbo.TblMoadianInvoice', N'InvoiceStatus') IS NULL
    ALTER TABLE dbo.TblMoadianInvoice ADD InvoiceStatus NVARCHAR(30) NULL, Article6 NVARCHAR(20) NULL, CarpoosheAt DATETIME NULL;
IF OBJECT_ID(N'dbo.TblMoadianPayment', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblMoadianPayment (
        PaymentID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblMoadianPayment PRIMARY KEY,
        MoadianID BIGINT NOT NULL,
        TaxID NVARCHAR(22) NOT NULL,
        Amount BIGINT NOT NULL,
        PaidAt DATETIME NOT NULL,
        Method NVARCHAR(12) NOT NULL,
        TerminalNumber NVARCHAR(40) NULL,
        ReferenceNumber NVARCHAR(60) NULL,
        Status TINYINT NOT NULL,
        Errors NVARCHAR(MAX) NULL,
        UserID INT NULL,
        CreatedAt DATETIME NOT NULL CONSTRAINT DF_TblMoadianPayment_CreatedAt DEFAULT (GETDATE()));
    CREATE INDEX IX_TblMoadianPayment_Invoice ON dbo.TblMoadianPayment (MoadianID);
END;
IF OBJECT_ID(N'dbo.TblMoadianProduct', N'U') IS NULL
    CREATE TABLE dbo.TblMoadianProduct (
        ProductID BIGINT NOT NULL CONSTRAINT PK_TblMoadianProduct PRIMARY KEY,
        StuffID NVARCHAR(13) NOT NULL,
        UnitCode NVARCHAR(10) NOT NULL);";

        /// <summary>
        /// Used only by RefreshCarpoosheh. The other queries spell out the same list inline.
        /// ExecuteQuery maps each column onto the SendRecord property with the same name, so a new
        /// column must be added to SendRecord and to every list.
        /// </summary>
        private const string RecordColumns = "MoadianID, InvoiceID, InvoiceType, DocumentNumber, StoreID, InvoiceDate, " +
            "Subject, Status, MemoryId, TaxID, RefTaxID, RefDocumentNumber, Uid, ReferenceNumber, InvoiceTime, TotalBill, " +
            "TotalVat, ContentHash, Payload, Errors, Warnings, CreatedAt, SentAt, CheckedAt, InvoiceStatus, Article6, CarpoosheAt";

        /// <summary>
        /// Send cuts the selected rows into chunks of this size, and each chunk becomes one
        /// SendInvoices request.
        /// </summary>
        private const int SendBatchSize = 100;     // سقف ارسال صورتحساب در یک درخواست
        /// <summary>
        /// Inquire queries by uid only the records whose Stamp is at most this many days old. Older
        /// records go to the tax-id status query in ResolveByCarpoosheh.
        /// </summary>
        private const int InquiryWindowDays = 6;   // مهلت استعلام بر اساس شناسه یکتا
        /// <summary>
        /// The records of one uid inquiry. Their window starts two hours before the earliest send
        /// in the chunk.
        /// </summary>
        private const int InquiryChunk = 20;       // سقف استعلام بر اساس شماره پیگیری در هر درخواست

        /// <summary>
        /// Stored in TblMoadianPayment.Status. SendPayment counts only rows with PaymentAccepted
        /// against the invoice total, so rejected and unknown payments do not use up the remaining
        /// amount.
        /// </summary>
        public const byte PaymentAccepted = 1;
        public const byte PaymentRejected = 2;
        public const byte PaymentUnknown = 3;

        /// <summary>
        /// Builds settings from options, and every missing or unreadable option falls back to a
        /// default through Text. Text trims what it returns. Keys and the PFX come through Secret,
        /// so one that cannot be decoded reads as an empty string instead of throwing.
        /// </summary>
        public static MoadianSettings LoadSettings()
        {
            var s = new MoadianSettings();
            // Upper-cased on read as well as on save, so a hand-edited lower-case option still
            // gives the same six-character memory id that is used for the tax id.
            s.MemoryId = Text("MemoryId", "").ToUpperInvariant();
            s.EconomicCode = Text("EconomicCode", "");
            // With no economic code of its own, the digits of clsOption.StoreCodes are used, so an
            // empty Moadian option can still pass the seller length check in Build.
            if (s.EconomicCode.Length == 0)
                s.EconomicCode = clsSayad.Digits(clsOption.StoreCodes ?? "");
            s.BranchCode = Text("BranchCode", "");
            s.BaseUrl = Text("BaseUrl", "https://tp.tax.gov.ir/requestsmanager/api/v2");
            // Text falls back only when the option is missing. A stored but empty option comes
            // back as "" and would leave no URL, so the default is put back here.
            if (s.BaseUrl.Length == 0) s.BaseUrl = "https://tp.tax.gov.ir/requestsmanager/api/v2";
            byte ks;
            // Only a value that parses to exactly 2 selects the PFX source. "1", "3", "" and text
            // that does not parse all give 1, the PEM key and certificate pair.
            s.KeySource = byte.TryParse(Text("KeySource", "1"), out ks) && ks == 2 ? (byte)2 : (byte)1;
            s.PrivateKeyPem = Secret("PrivateKey");
            s.CertificatePem = Text("Certificate", "");
            s.PfxBase64 = Secret("Pfx");
            s.PfxPassword = Secret("PfxPassword");
            s.DefaultStuffId = Text("DefaultStuffId", "");
            s.DefaultUnitCode = Text("DefaultUnitCode", "");
            s.AmountsInToman = Text("AmountsInToman", "0") == "1";
            // "2" gives settlement type 2 and any other stored value gives 1. Build uses it only
            // for type-1 invoices.
            s.Settlement = Text("Settlement", "1") == "2" ? (byte)2 : (byte)1;
            byte kind;
            // byte.TryParse rejects negative values, and values above 2 fall back to 0, which lets
            // Build choose the invoice kind from the buyer data. For example, a stored "5" becomes
            // 0.
            s.InvoiceKind = byte.TryParse(Text("InvoiceKind", "0"), out kind) && kind <= 2 ? kind : (byte)0;
            return s;
        }

        /// <summary>
        /// Only the main user may save. Every value is normalized before it is stored: the memory
        /// id is trimmed and upper-cased, the codes are reduced by clsSayad.Digits, and the secrets
        /// go through SetSecret. The audit entry records only the memory id and the economic code,
        /// never the key material.
        /// </summary>
        public static void SaveSettings(MoadianSettings s)
        {
            if (!clsAccess.IsMain)
                throw new AccessDeniedException("تنظیمات سامانه مودیان را فقط کاربر اصلی می‌تواند ثبت یا ویرایش کند.");
            Set("MemoryId", (s.MemoryId ?? "").Trim().ToUpperInvariant());
            Set("EconomicCode", clsSayad.Digits(s.EconomicCode));
            Set("BranchCode", (s.BranchCode ?? "").Trim());
            Set("BaseUrl", (s.BaseUrl ?? "").Trim());
            Set("KeySource", s.KeySource.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SetSecret("PrivateKey", s.PrivateKeyPem);
            Set("Certificate", (s.CertificatePem ?? "").Trim());
            SetSecret("Pfx", s.PfxBase64);
            SetSecret("PfxPassword", s.PfxPassword);
            Set("DefaultStuffId", clsSayad.Digits(s.DefaultStuffId));
            Set("DefaultUnitCode", clsSayad.Digits(s.DefaultUnitCode));
            Set("AmountsInToman", s.AmountsInToman ? "1" : "0");
            Set("Settlement", s.Settlement.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Set("InvoiceKind", s.InvoiceKind.ToString(System.Globalization.CultureInfo.InvariantCulture));
            clsAuditLog.Write("ویرایش تنظیمات سامانه مودیان", "سامانه مودیان", s.MemoryId,
                "شناسه حافظه " + s.MemoryId + "، شماره اقتصادی " + s.EconomicCode);
        }

        /// <summary>
        /// Any exception from the option store, and a null value, both give the fallback. Anything
        /// else is trimmed, so a value made only of spaces reads as "".
        /// </summary>
        private static string Text(string name, string fallback)
        {
            try { var v = clsOption.TextOptionGet(Prefix + name); return v == null ? fallback : v.Trim(); }
            catch (Exception) { return fallback; }
        }

        private static void Set(string name, string value)
        {
            clsOption.TextOptionSet(Prefix + name, value ?? "");
        }

        /// <summary>
        /// The counterpart of SetSecret. An empty stored value returns "" without calling the
        /// decoder. Otherwise the value goes through clsPrinter.ReturnPrinterName and trailing NUL
        /// characters are cut off. Any exception while decoding also gives "", so LoadCredentials
        /// later reports the key as missing.
        /// </summary>
        private static string Secret(string name)
        {
            var raw = Text(name, "");
            if (raw.Length == 0) return "";
            try { return clsPrinter.ReturnPrinterName(raw).TrimEnd('\0'); }
            catch (Exception) { return ""; }
        }

        /// <summary>
        /// A null or empty value is stored as an empty string, not passed through
        /// clsPrinter.SavePrinterName, so Secret reads it back as "" without calling the decoder.
        /// </summary>
        private static void SetSecret(string name, string value)
        {
            Set(name, string.IsNullOrEmpty(value) ? "" : clsPrinter.SavePrinterName(value));
        }

        /// <summary>
        /// Returns the signing key and certificate from one of the two sources that KeySource
        /// selects. Every failure is raised as CryptographicException with a readable message. For
        /// PFX, the key must be the certificate's RSA private key. For PEM, both parts must be
        /// present and KeyMatches must confirm they belong together.
        /// </summary>
        public static void LoadCredentials(MoadianSettings s, out System.Security.Cryptography.RSA key,
            out System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            key = null;
            certificate = null;
            if (s.KeySource == 2)
            {
                if (s.PfxBase64.Length == 0)
                    throw new System.Security.Cryptography.CryptographicException("فایل PFX انتخاب نشده است.");
                try
                {
                    certificate = MoadianCrypto.ReadPfx(Convert.FromBase64String(s.PfxBase64), s.PfxPassword);
                }
                catch (System.Security.Cryptography.CryptographicException ex)
                {
                    // The library message is appended to the new exception, so a wrong password
                    // and a corrupt file can still be told apart in the message the user sees.
                    throw new System.Security.Cryptography.CryptographicException("فایل PFX باز نشد (رمز را بررسی کنید): " + ex.Message);
                }
                // GetRSAPrivateKey gives null when the certificate carries no RSA private key, for
                // example an ECDSA key or a PFX without a private key. That case is turned into
                // its own error.
                key = certificate.GetRSAPrivateKey();
                if (key == null) throw new System.Security.Cryptography.CryptographicException("کلید خصوصی فایل PFX از نوع RSA نیست.");
                return;
            }
            // Both PEM parts are checked before any parsing, so the user learns which part is
            // missing instead of getting a parse error.
            if (s.PrivateKeyPem.Length == 0) throw new System.Security.Cryptography.CryptographicException("کلید خصوصی ثبت نشده است.");
            if (s.CertificatePem.Length == 0) throw new System.Security.Cryptography.CryptographicException("گواهی امضای الکترونیکی ثبت نشده است.");
            key = MoadianCrypto.ReadPrivateKey(s.PrivateKeyPem);
            certificate = MoadianCrypto.ReadCertificate(s.CertificatePem);
            if (!MoadianCrypto.KeyMatches(key, certificate))
                throw new System.Security.Cryptography.CryptographicException("کلید خصوصی با گواهی جفت نیست (کلید عمومی گواهی با این کلید ساخته نشده است).");
        }

        /// <summary>
        /// The one place where MoadianApi is built. It needs a memory id of exactly six characters,
        /// loadable credentials and a certificate that has not expired. The certificate travels to
        /// the API as base64 DER from RawData. Every caller disposes the API with using.
        /// </summary>
        public static MoadianApi CreateApi(MoadianSettings s)
        {
            if (s.MemoryId.Length != 6)
                throw new InvalidOperationException("شناسه یکتای حافظه مالیاتی (۶ نویسه) در تنظیمات سامانه مودیان ثبت نشده است.");
            System.Security.Cryptography.RSA key;
            System.Security.Cryptography.X509Certificates.X509Certificate2 cert;
            LoadCredentials(s, out key, out cert);
            // پیش از ارسال جلوگیری از پاسخ بی‌معنی سامانه
            if (cert.NotAfter < DateTime.Now)
                throw new System.Security.Cryptography.CryptographicException("گواهی امضای الکترونیکی در " + cert.NotAfter.ToShortDateString() + " منقضی شده است.");
            return new MoadianApi(s.BaseUrl, s.MemoryId, key, Convert.ToBase64String(cert.RawData));
        }

        /// <summary>
        /// Connection strings for which SchemaSql has already run in this process. It is read and
        /// written only under ensureLock.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();
        private static readonly object ensureLock = new object();

        /// <summary>
        /// One row of the product code grid built by Products and passed back to SaveProductCodes.
        /// StuffID and UnitCode are "" when the product has no TblMoadianProduct row.
        /// </summary>
        public sealed class ProductCode
        {
            public long ProductID { get; set; }
            public long ProductCod { get; set; }
            public string ProductName { get; set; }
            public string UnitName { get; set; }
            public string StuffID { get; set; }
            public string UnitCode { get; set; }
        }

        /// <summary>
        /// The row shape ExecuteQuery maps TblMoadianProduct into. Codes keys it by ProductID,
        /// which is the table's primary key, so ToDictionary cannot meet a duplicate.
        /// </summary>
        private sealed class CodeRow
        {
            public long ProductID { get; set; }
            public string StuffID { get; set; }
            public string UnitCode { get; set; }
        }

        /// <summary>یک ارسال یا تلاش ناموفق در تاریخچه</summary>
        public sealed class SendRecord
        {
            /// <summary>
            /// Identity assigned by the insert. Insert builds the tax id from it, so every attempt
            /// gets its own tax id.
            /// </summary>
            public long MoadianID { get; set; }
            public long InvoiceID { get; set; }
            public byte InvoiceType { get; set; }
            public long DocumentNumber { get; set; }
            public int StoreID { get; set; }
            public DateTime InvoiceDate { get; set; }
            public byte Subject { get; set; }
            /// <summary>
            /// Holds a Status enum value. Rows stay Prepared when the request never left because of
            /// an offline failure.
            /// </summary>
            public byte Status { get; set; }
            public string MemoryId { get; set; }
            /// <summary>
            /// Empty from the INSERT until Insert's UPDATE writes the tax id derived from
            /// MoadianID.
            /// </summary>
            public string TaxID { get; set; }
            public string RefTaxID { get; set; }
            /// <summary>
            /// Set only for Return and Cancel records, and for a return it holds the sale's
            /// document number. Chain finds a sale's returns through this column.
            /// </summary>
            public long? RefDocumentNumber { get; set; }
            /// <summary>
            /// A new Guid for each attempt. ApplySendResponse and Inquire match server answers to
            /// records by this value, case-insensitively.
            /// </summary>
            public string Uid { get; set; }
            public string ReferenceNumber { get; set; }
            public long InvoiceTime { get; set; }
            public long TotalBill { get; set; }
            public long TotalVat { get; set; }
            /// <summary>
            /// Output of Hash. Evaluate and PrepareCore compare it to decide whether an edited
            /// invoice actually changed what was sent.
            /// </summary>
            public string ContentHash { get; set; }
            /// <summary>
            /// The exact JSON sent, with taxid filled in. CancelOf and NotCorrectable parse it
            /// again later.
            /// </summary>
            public string Payload { get; set; }
            public string Errors { get; set; }
            public string Warnings { get; set; }
            public DateTime CreatedAt { get; set; }
            public DateTime? SentAt { get; set; }
            public DateTime? CheckedAt { get; set; }
            /// <summary>
            /// The last status string from the tax-id status query. Together with Article6 it is
            /// shown through CarpoosheText.
            /// </summary>
            public string InvoiceStatus { get; set; }
            public string Article6 { get; set; }
            public DateTime? CarpoosheAt { get; set; }
            /// <summary>
            /// Pending and Unknown records are the ones still waiting for a result. Evaluate shows
            /// any document that has one as Pending, and InquirePending picks them up.
            /// </summary>
            public bool IsInFlight() { return Status == (byte)clsMoadian.Status.Pending || Status == (byte)clsMoadian.Status.Unknown; }
        }

        /// <summary>یک سطر پنل: فاکتور و وضعیت آن در مودیان</summary>
        public sealed class PanelRow
        {
            /// <summary>
            /// The current program invoice. For a Deleted row it is the InvoiceID of the last
            /// accepted record instead.
            /// </summary>
            public long InvoiceID;
            public byte InvoiceType;
            public long DocumentNumber;
            public int StoreID;
            public DateTime InvoiceDate;
            public string Buyer;
            public string BuyerCode;
            public decimal Total;
            /// <summary>
            /// True only for rows that Load builds from send history whose document key no longer
            /// matches a live invoice.
            /// </summary>
            public bool Deleted;
            public long ChangeFromInvoiceID;
            /// <summary>
            /// Set by Evaluate to the newest record that is not Prepared, meaning one that actually
            /// reached the send step.
            /// </summary>
            public SendRecord Last;
            /// <summary>
            /// The newest record with Status Success, which may be an earlier version of the
            /// invoice. It is null if nothing was ever accepted.
            /// </summary>
            public SendRecord LastSuccess;
            public State State;
            /// <summary>
            /// Taken from the newest history record that carries a reference. Send uses it as the
            /// reference sale for returns unless refSales supplies one.
            /// </summary>
            public long? RefDocumentNumber;

            /// <summary>
            /// Type, number and store joined with colons, for example type 2, document 150 and
            /// store 1 give "2:150:1". Send looks up refSales with this key, and Load groups
            /// history with it.
            /// </summary>
            public string Key { get { return DocKey(InvoiceType, DocumentNumber, StoreID); } }
            public bool IsReturn { get { return InvoiceType == ReturnType; } }

            /// <summary>نوع ارسال بعدی بر اساس آخرین ارسال مؤثر صورتحساب</summary>
            public Subject? NextSubject
            {
                get
                {
                    // Maps the state that Evaluate worked out to the record to send next. Returns
                    // are always sent with Subject Return, even when a sale in the same state
                    // would get a Correction.
                    switch (State)
                    {
                        case State.NotSent:
                            // Nothing was ever sent, so the first send is the original, or a
                            // return for a sales-return invoice.
                            return IsReturn ? Subject.Return : Subject.Original;
                        case State.Cancelled:
                            // فاکتور ابطال‌شده در مودیان، بعداً دوباره در برنامه ویرایش شده
                            if (Deleted) return null;
                            // A cancelled document is sent again only if it still exists and its
                            // current InvoiceID differs from the one last accepted. If the invoice
                            // has not changed since the cancel, there is nothing new to send.
                            if (LastSuccess == null || LastSuccess.InvoiceID == InvoiceID) return null;
                            return IsReturn ? Subject.Return : Subject.Original;
                        case State.Changed:
                            // The accepted version differs from the current invoice, so a sale
                            // gets a correction that refers to the last accepted record.
                            return IsReturn ? Subject.Return : Subject.Correction;
                        case State.Rejected:
                            // رد شده و صورتحساب تأییدشده‌ای نمانده: صورتحساب تازه اصلی
                            if (LastSuccess == null || LastSuccess.Subject == (byte)Subject.Cancel)
                                return IsReturn ? Subject.Return : Subject.Original;
                            // An accepted version still exists that is not a cancel, so the
                            // rejected change is tried again as a correction of it.
                            return IsReturn ? Subject.Return : Subject.Correction;
                        case State.Deleted:
                            // The document was removed from the program while an accepted record
                            // exists, so it has to be cancelled.
                            return Subject.Cancel;
                        default:
                            // Pending and Accepted need no send, so null. Send reports these rows
                            // without preparing them.
                            return null;
                    }
                }
            }

            /// <summary>
            /// Ordered by MoadianID, oldest first, as Load builds it. Evaluate's LastOrDefault
            /// calls depend on that order.
            /// </summary>
            public List<SendRecord> History = new List<SendRecord>();
        }

        /// <summary>
        /// The result of Send for one selected row. Ok stays false for rows that were skipped,
        /// failed to prepare or were rejected.
        /// </summary>
        public sealed class Outcome
        {
            public PanelRow Row;
            public bool Ok;
            public string Message;
        }

        /// <summary>
        /// Derived in memory by Evaluate from the send history. It is never stored.
        /// </summary>
        public enum State
        {
            NotSent = 0,
            Pending = 1,
            Accepted = 2,
            Changed = 3,
            Rejected = 4,
            Deleted = 5,
            Cancelled = 6
        }

        /// <summary>
        /// Stored in TblMoadianInvoice.Status. InquirePending's SQL filter "Status IN (1, 4)"
        /// relies on Pending being 1 and Unknown being 4, and RefreshCarpoosheh's "Status = 2"
        /// relies on Success being 2.
        /// </summary>
        public enum Status : byte
        {
            Prepared = 0,
            Pending = 1,
            Success = 2,
            Failed = 3,
            Unknown = 4
        }

        /// <summary>
        /// Written as the header "ins" value of the payload, and kept in TblMoadianInvoice.Subject.
        /// </summary>
        public enum Subject : byte
        {
            Original = 1,
            Correction = 2,
            Cancel = 3,
            Return = 4
        }

        /// <summary>
        /// Runs SchemaSql at most once per connection string in each process. Holding the lock
        /// around both the check and the execution stops two threads from running it at the same
        /// time. If the script throws, the string is not recorded, so the next call tries again.
        /// The script checks for each object before creating it, so running it twice does no harm.
        /// clsGeoTax.EnsureReady runs on every call, and its failures are only logged.
        /// </summary>
        public static void EnsureSchema()
        {
            var connection = clsPublic.strConnectionString ?? "";
            lock (ensureLock)
            {
                if (ensured.Contains(connection)) return;
                BellaVan.Core.Db.Read(db => db.ExecuteCommand(SchemaSql));
                ensured.Add(connection);
            }
            try { clsGeoTax.EnsureReady(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "سامانه مودیان: شناسه کشور و شهر"); }
        }

        /// <summary>
        /// Loads every product code mapping at once. Build, Products and Evaluate then look codes
        /// up in memory instead of querying once per line.
        /// </summary>
        private static Dictionary<long, CodeRow> Codes(BellaVanRepositorydbmlDataContext db)
        {
            return db.ExecuteQuery<CodeRow>("SELECT ProductID, StuffID, UnitCode FROM dbo.TblMoadianProduct").ToDictionary(c => c.ProductID);
        }

        /// <summary>
        /// Lists non-group products whose Recycle is 1, ordered by product code. Each carries its
        /// Moadian codes, or "" when it has none. The product query is materialized first, and the
        /// join with the code dictionary happens in memory.
        /// </summary>
        public static List<ProductCode> Products()
        {
            EnsureSchema();
            return BellaVan.Core.Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                var codes = Codes(db);
                byte exist = 1;
                return db.TblProducts.Where(p => !p.IsGroup && p.Recycle == exist)
                    .OrderBy(p => p.ProductCod)
                    .Select(p => new { p.ProductID, p.ProductCod, p.ProductName, Unit = p.TblUnit == null ? "" : p.TblUnit.UnitName })
                    .ToList()
                    .Select(p =>
                    {
                        CodeRow c;
                        codes.TryGetValue(p.ProductID, out c);
                        return new ProductCode
                        {
                            ProductID = p.ProductID, ProductCod = p.ProductCod, ProductName = p.ProductName,
                            UnitName = p.Unit ?? "",
                            StuffID = c != null ? c.StuffID : "",
                            UnitCode = c != null ? c.UnitCode : ""
                        };
                    }).ToList();
            });
        }

        /// <summary>ثبت شناسه کالا/خدمت و کد واحد سامانه مودیان برای کالاها</summary>
        public static void SaveProductCodes(IEnumerable<ProductCode> rows)
        {
            EnsureSchema();
            var sql = new StringBuilder();
            var args = new List<object>();
            foreach (var r in rows)
            {
                var stuff = clsSayad.Digits(r.StuffID).Trim();
                var unit = clsSayad.Digits(r.UnitCode).Trim();
                sql.Append("DELETE FROM dbo.TblMoadianProduct WHERE ProductID = ").Append(r.ProductID).Append(";\n");
                if (stuff.Length > 0 || unit.Length > 0)
                {
                    sql.Append("INSERT INTO dbo.TblMoadianProduct (ProductID, StuffID, UnitCode) VALUES (")
                        .Append(r.ProductID).Append(", {").Append(args.Count).Append("}, {").Append(args.Count + 1).Append("});\n");
                    args.Add(stuff);
                    args.Add(unit);
                }
                // Each insert adds two parameters. Flushing after 1800 keeps a single command
                // below SQL Server's limit of 2100 parameters per request.
                if (args.Count > 1800) Flush(sql, args);
            }
            Flush(sql, args);
        }

        /// <summary>
        /// Wraps the pending statements in one transaction with XACT_ABORT ON, so a failing
        /// statement rolls back the whole batch. Clearing the builder and the arguments afterwards
        /// restarts the placeholder numbering at {0} for the next batch. An empty builder means
        /// nothing to send.
        /// </summary>
        private static void Flush(StringBuilder sql, List<object> args)
        {
            if (sql.Length == 0) return;
            var text = "SET XACT_ABORT ON; BEGIN TRAN;\n" + sql + "COMMIT;";
            var values = args.ToArray();
            BellaVan.Core.Db.Read(db => db.ExecuteCommand(text, values));
            sql.Clear();
            args.Clear();
        }

        /// <summary>۱۳ رقمی بودن شناسه کالا/خدمت</summary>
        
        public static string ValidateStuffId(string stuffId)
        {
            var v = clsSayad.Digits(stuffId);
            if (v.Length == 0) return null;
            return v.Length != 13 || !v.All(char.IsDigit) ? "شناسه کالا/خدمت باید ۱۳ رقم باشد." : null;
        }

        /// <summary>متن فارسی وضعیت صورتحساب در کارپوشه</summary>
        public static string CarpoosheText(string invoiceStatus, string article6)
        {
            string text;
            switch ((invoiceStatus ?? "").ToUpperInvariant())
            {
                case "": return "";
                case "APPROVED": text = "تأیید خریدار"; break;
                case "REJECTED": text = "رد خریدار"; break;
                case "SYSTEMIC_APPROVED": text = "تأیید سیستمی"; break;
                case "IMPOSSIBLE_REACTION": text = "عدم امکان واکنش"; break;
                case "AWAITING_REACTION": text = "در انتظار واکنش خریدار"; break;
                case "NO_NEED_REACTION": text = "نیاز به واکنش ندارد"; break;
                case "CANCELED": text = "باطل شده"; break;
                case "NOT_FOUND": text = "در کارپوشه یافت نشد"; break;
                case "ACCESS_DENIED": text = "دسترسی به آن نیست"; break;
                default: text = invoiceStatus; break;
            }
            return !string.Equals(article6, "EXCEEDED", StringComparison.OrdinalIgnoreCase)
                ? text
                : text + " — عبور از حد ماده ۶";
        }

        /// <summary>
        /// A value outside the enum, including 0, shows the text for Original.
        /// </summary>
        public static string SubjectText(byte subject)
        {
            switch ((Subject)subject)
            {
                case Subject.Correction: return "اصلاحی";
                case Subject.Cancel: return "ابطالی";
                case Subject.Return: return "برگشت از فروش";
                default: return "اصلی";
            }
        }

        /// <summary>
        /// Prepared and any value outside the enum show the text for "not sent".
        /// </summary>
        public static string StatusText(byte status)
        {
            switch ((Status)status)
            {
                case Status.Pending: return "در انتظار نتیجه";
                case Status.Success: return "تأیید شد";
                case Status.Failed: return "رد شد";
                case Status.Unknown: return "نامعلوم (استعلام کنید)";
                default: return "ارسال نشد";
            }
        }

        /// <summary>
        /// NotSent and any value outside the enum fall to the default text.
        /// </summary>
        public static string StateText(State state)
        {
            switch (state)
            {
                case State.Pending: return "در انتظار نتیجه";
                case State.Accepted: return "تأیید شده";
                case State.Changed: return "ویرایش شده؛ اصلاحی لازم";
                case State.Rejected: return "رد شده";
                case State.Deleted: return "حذف شده؛ ابطال لازم";
                case State.Cancelled: return "ابطال شده";
                default: return "ارسال نشده";
            }
        }

        /// <summary>
        /// The grouping key for send history and PanelRow.Key. It is also the format refSales keys
        /// must use in Send.
        /// </summary>
        private static string DocKey(byte type, long number, int store)
        {
            return type + ":" + number + ":" + store;
        }

        /// <summary>
        /// Builds the panel in four steps. It reads the live invoices in the range and the send
        /// records found either by date or by document number. It adds back live invoices whose
        /// records fall outside the range. It adds Deleted rows for accepted history with no live
        /// invoice. Then Evaluate works out each row's state. Everything happens inside one Db.Read
        /// call, and the result is ordered by date, then type, then number.
        /// </summary>
        public static List<PanelRow> Load(DateTime from, DateTime to)
        {
            EnsureSchema();
            var settings = LoadSettings();
            return BellaVan.Core.Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                byte exist = 1;
                // The end is exclusive, the day after "to", so an invoice at any time on the last
                // day is included.
                var toEnd = to.Date.AddDays(1);
                // فقط فاکتور فروش و برگشت، بدون پیش‌فاکتور
                var invoices = db.TblInvoices.Where(i =>
                    (i.InvoiceType == SaleType || i.InvoiceType == ReturnType) &&
                    i.Recycle == exist && !i.IsPreInvoice &&
                    i.InvoiceDate >= from.Date && i.InvoiceDate < toEnd).ToList();

                // The first source of records: those whose stored InvoiceDate falls in the range.
                var records = db.ExecuteQuery<SendRecord>(
                    "SELECT MoadianID, InvoiceID, InvoiceType, DocumentNumber, StoreID, InvoiceDate, Subject, Status, MemoryId, TaxID, " +
                    "RefTaxID, RefDocumentNumber, Uid, ReferenceNumber, InvoiceTime, TotalBill, TotalVat, ContentHash, Payload, " +
                    "Errors, Warnings, CreatedAt, SentAt, CheckedAt, InvoiceStatus, Article6, CarpoosheAt " +
                    "FROM dbo.TblMoadianInvoice WHERE InvoiceDate >= {0} AND InvoiceDate < {1}", from.Date, toEnd).ToList();

                // The second source: records found by the document numbers of the live invoices.
                // This catches records whose stored date lies outside the range, for example when
                // the program invoice date was changed after sending. The query runs once for each
                // chunk of numbers passed to Db.ByIds.
                var keys = invoices.Select(i => i.DocumentNumber).Distinct().ToList();
                records.AddRange(BellaVan.Core.Db.ByIds(keys, chunk => db.ExecuteQuery<SendRecord>(
                    "SELECT MoadianID, InvoiceID, InvoiceType, DocumentNumber, StoreID, InvoiceDate, Subject, Status, MemoryId, TaxID, " +
                    "RefTaxID, RefDocumentNumber, Uid, ReferenceNumber, InvoiceTime, TotalBill, TotalVat, ContentHash, Payload, " +
                    "Errors, Warnings, CreatedAt, SentAt, CheckedAt, InvoiceStatus, Article6, CarpoosheAt " +
                    "FROM dbo.TblMoadianInvoice WHERE DocumentNumber IN (" + string.Join(",", chunk) + ")").ToList()));
                // The two queries can return the same record twice. Grouping by MoadianID and
                // keeping the first removes the duplicates. Each document's list is then sorted by
                // MoadianID, so Last means newest.
                var byDoc = records.GroupBy(r => r.MoadianID).Select(g => g.First()).GroupBy(r => DocKey(r.InvoiceType, r.DocumentNumber, r.StoreID))
                    .ToDictionary(g => g.Key, g => g.OrderBy(r => r.MoadianID).ToList());

                var liveKeys = new HashSet<string>(invoices.Select(i => DocKey(i.InvoiceType, i.DocumentNumber, i.StoreID)));
                // The newest record of every group that has no live invoice in the range.
                var orphans = byDoc.Where(kv => !liveKeys.Contains(kv.Key)).Select(kv => kv.Value.Last()).ToList();
                if (orphans.Count > 0)
                    foreach (var live in BellaVan.Core.Db.ByIds(orphans.Select(r => r.DocumentNumber).Distinct().ToList(), chunk => db.TblInvoices
                        .Where(i => chunk.Contains(i.DocumentNumber) && (i.InvoiceType == SaleType || i.InvoiceType == ReturnType) && i.Recycle == exist && !i.IsPreInvoice).ToList()))
                        if (byDoc.ContainsKey(DocKey(live.InvoiceType, live.DocumentNumber, live.StoreID)) && liveKeys.Add(DocKey(live.InvoiceType, live.DocumentNumber, live.StoreID)))
                            invoices.Add(live);

                // One dictionary of customers for all invoices. BuyerOf gets null when an
                // invoice's customer is missing.
                var customers = BellaVan.Core.Db.ByIds(invoices.Select(i => i.CustomerID), chunk => db.TblCustomers
                    .Where(c => chunk.Contains(c.CustomerID)).ToList()).ToDictionary(c => c.CustomerID);

                var rows = new List<PanelRow>();
                foreach (var inv in invoices)
                {
                    TblCustomer customer;
                    customers.TryGetValue(inv.CustomerID, out customer);
                    var buyer = BuyerOf(inv, customer);
                    var row = new PanelRow
                    {
                        InvoiceID = inv.InvoiceID, InvoiceType = inv.InvoiceType, DocumentNumber = inv.DocumentNumber,
                        StoreID = inv.StoreID, InvoiceDate = inv.InvoiceDate, Buyer = buyer.Name,
                        BuyerCode = buyer.EconomicCode.Length > 0 ? buyer.EconomicCode : buyer.NationalId,
                        Total = inv.TotalAmount, ChangeFromInvoiceID = inv.ChangeFromInvoiceID
                    };
                    List<SendRecord> history;
                    if (byDoc.TryGetValue(row.Key, out history)) row.History = history;
                    rows.Add(row);
                }

                // Groups that still have no live invoice become Deleted rows, but only if
                // something was accepted. A document that was never accepted has nothing to cancel
                // and is dropped.
                foreach (var kv in byDoc.Where(kv => !liveKeys.Contains(kv.Key)))
                {
                    var last = kv.Value.LastOrDefault(r => r.Status == (byte)Status.Success);
                    if (last == null) continue;
                    // Looked up by InvoiceID without the Recycle filter, so name and total still
                    // show while that invoice row exists. Otherwise they are empty and 0.
                    var live = db.TblInvoices.FirstOrDefault(i => i.InvoiceID == last.InvoiceID);
                    rows.Add(new PanelRow
                    {
                        InvoiceID = last.InvoiceID, InvoiceType = last.InvoiceType, DocumentNumber = last.DocumentNumber,
                        StoreID = last.StoreID, InvoiceDate = last.InvoiceDate,
                        Buyer = live != null ? (live.CustomerName ?? "").Trim() : "", BuyerCode = "",
                        Total = live != null ? live.TotalAmount : 0, Deleted = true, History = kv.Value
                    });
                }

                // The code dictionary is loaded once here, because Evaluate may rebuild the
                // payload of every changed row.
                var codes = Codes(db);
                foreach (var r in rows) Evaluate(db, settings, codes, r);
                return rows.OrderBy(r => r.InvoiceDate).ThenBy(r => r.InvoiceType).ThenBy(r => r.DocumentNumber).ToList();
            });
        }

        /// <summary>
        /// Works out the row's State from its history in a fixed order of checks, each one
        /// returning. The order matters: pending beats failure, failure beats success, and a cancel
        /// beats an edit. A later check only runs once the earlier ones have ruled their cases out.
        /// </summary>
        private static void Evaluate(BellaVanRepositorydbmlDataContext db, MoadianSettings settings,
            Dictionary<long, CodeRow> codes, PanelRow row)
        {
            // Prepared records never left the machine, for example after an offline failure, so
            // they neither count as sent nor block a new send.
            var sent = row.History.Where(r => r.Status != (byte)Status.Prepared).ToList();
            row.Last = sent.LastOrDefault();
            row.LastSuccess = sent.LastOrDefault(r => r.Status == (byte)Status.Success);
            var withRef = row.History.LastOrDefault(r => r.RefDocumentNumber != null);
            row.RefDocumentNumber = withRef == null ? null : withRef.RefDocumentNumber;
            // Nothing was sent. A deleted document then has nothing to cancel and shows as
            // Cancelled.
            if (row.Last == null) { row.State = row.Deleted ? State.Cancelled : State.NotSent; return; }
            // Any record still waiting for its result makes the whole document Pending, even if
            // newer records finished, so no new version goes out before it is settled.
            if (sent.Any(r => r.IsInFlight())) { row.State = State.Pending; return; }
            // The newest send was rejected. For a deleted document the cancel is still needed, so
            // the row shows Deleted and not Rejected.
            if (row.Last.Status == (byte)Status.Failed) { row.State = row.Deleted ? State.Deleted : State.Rejected; return; }
            // Here Last is neither Failed nor in flight, so it is a Success and LastSuccess cannot
            // be null. A cancel as the newest accepted record ends the chain.
            if (row.LastSuccess.Subject == (byte)Subject.Cancel) { row.State = State.Cancelled; return; }
            if (row.Deleted) { row.State = State.Deleted; return; }
            // The accepted version is the current invoice row. A different InvoiceID under the
            // same document key means the program invoice was replaced after it was sent.
            if (row.LastSuccess.InvoiceID == row.InvoiceID) { row.State = State.Accepted; return; }
            row.State = State.Changed;
            // جلوگیری از ارسال اصلاحی بی‌فایده: اگر داده‌ها دیگر با آنچه فرستاده شده یکی است
            if (!row.IsReturn)
            {
                try
                {
                    // The current invoice is rebuilt as an Original and its hash compared with the
                    // accepted one. Hash leaves out subject, times and tax ids, so unchanged data
                    // gives the same hash and the row returns to Accepted. A rebuild that fails is
                    // only logged and leaves the row as Changed.
                    var rebuilt = Build(db, settings, codes, row.InvoiceID, Subject.Original, null);
                    if (rebuilt.Errors.Count == 0 && rebuilt.ContentHash == row.LastSuccess.ContentHash)
                        row.State = State.Accepted;
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "سامانه مودیان: مقایسه نسخه ویرایش‌شده"); }
            }
        }

        /// <summary>
        /// The buyer fields Build puts in the header. Type becomes "tob". The messages in Build
        /// treat 1 as a natural person and 2 as a legal entity.
        /// </summary>
        private sealed class Buyer
        {
            public string Name = "";
            public string NationalId = "";
            public string EconomicCode = "";
            public string PostalCode = "";
            public int Type = 1;
        }

        /// <summary>
        /// Keeps only what clsSayad.Digits returns, trimmed, and treats "0" as empty. A field
        /// holding 0 as a placeholder then counts as missing, not as a one-digit code.
        /// </summary>
        private static string Clean(string value)
        {
            var v = clsSayad.Digits(value ?? "").Trim();
            return v == "0" ? "" : v;
        }

        /// <summary>
        /// Takes each field from the invoice first and falls back to the customer record when that
        /// is empty. Type is 2 when the customer's CustomerType is at least 1 or the national id
        /// has 11 digits, and 1 otherwise. For example, a buyer without a customer record and with
        /// a 10-digit id is type 1.
        /// </summary>
        private static Buyer BuyerOf(TblInvoice inv, TblCustomer customer)
        {
            var b = new Buyer();
            b.Name = (!string.IsNullOrWhiteSpace(inv.CustomerName) ? inv.CustomerName : customer != null ? customer.CustomerName : "").Trim();
            b.NationalId = Clean(inv.NationalCod);
            if (b.NationalId.Length == 0 && customer != null) b.NationalId = Clean(customer.CustomerNationalCod);
            b.EconomicCode = Clean(inv.CustomerCodes);
            if (b.EconomicCode.Length == 0 && customer != null) b.EconomicCode = Clean(customer.Codes);
            b.PostalCode = Clean(inv.PostalCod);
            if (b.PostalCode.Length == 0 && customer != null) b.PostalCode = Clean(customer.CustomerPostalCod);
            b.Type = customer != null && customer.CustomerType >= 1 ? 2 : b.NationalId.Length == 11 ? 2 : 1;
            return b;
        }

        /// <summary>
        /// A line with amounts already converted to rial by the factor. VatRate is a percent, such
        /// as 10 for ten percent.
        /// </summary>
        private sealed class Line
        {
            public long ProductID;
            public string Name;
            public decimal Quantity;
            public decimal Fee;
            public decimal Discount;
            public decimal VatRate;
        }

        /// <summary>
        /// Reads the detail rows in InvoiceDetailsID order and multiplies unit price and discount
        /// by the factor, 10 when amounts are in toman, rounding half away from zero. The VAT rate
        /// is the sum of the two tax percents. The invoice-level discount is then spread over the
        /// lines in proportion to their net amount.
        /// </summary>
        private static List<Line> LinesOf(BellaVanRepositorydbmlDataContext db, TblInvoice inv, decimal factor)
        {
            var lines = db.TblInvoiceDetails.Where(d => d.InvoiceID == inv.InvoiceID).OrderBy(d => d.InvoiceDetailsID)
                .Select(d => new { d.ProductID, Name = d.TblProduct.ProductName, d.RowDescription, d.Quantity, d.UnitPrice, d.DiscountAmount, d.TaxPercent, d.TaxCityPercent })
                .ToList()
                .Select(d => new Line
                {
                    ProductID = d.ProductID, Name = (d.Name ?? "").Trim(),
                    Quantity = d.Quantity,
                    Fee = Math.Round(d.UnitPrice * factor, 0, MidpointRounding.AwayFromZero),
                    Discount = Math.Round(d.DiscountAmount * factor, 0, MidpointRounding.AwayFromZero),
                    VatRate = d.TaxPercent + d.TaxCityPercent
                }).ToList();
            // تخفیف کل فاکتور به نسبت مبلغ ردیف‌ها میان آن‌ها پخش می‌شود
            var headerDiscount = Math.Round(inv.DiscountAmount * factor, 0, MidpointRounding.AwayFromZero);
            // For example, a header discount of 100 over lines with net 300 and 100: the first
            // gets round(100*300/400) = 75, and the last takes the remaining 25.
            if (headerDiscount > 0 && lines.Count > 0)
            {
                var totalBase = lines.Sum(l => Gross(l) - l.Discount);
                decimal left = headerDiscount;
                for (var i = 0; i < lines.Count; i++)
                {
                    // The last line takes whatever is left, so the shares add up exactly to the
                    // header discount despite rounding. When the total net is zero or negative,
                    // each line in turn is offered the whole remainder.
                    decimal share = i == lines.Count - 1 ? left : (totalBase <= 0 ? left :
                        Math.Round(headerDiscount * (Gross(lines[i]) - lines[i].Discount) / totalBase, 0, MidpointRounding.AwayFromZero));
                    // A share never exceeds the line's own net amount, so no line's discount goes
                    // past its gross.
                    share = Math.Min(share, Math.Max(0, Gross(lines[i]) - lines[i].Discount));
                    lines[i].Discount += share;
                    left -= share;
                }
                // A remainder left after the caps goes to the last line, even past its gross.
                // Build later caps each line's discount at its gross.
                if (left > 0) lines[lines.Count - 1].Discount += left;
            }
            return lines;
        }

        /// <summary>
        /// Fractions of a rial are truncated, not rounded. For example, quantity 2.5 at fee 1001
        /// gives 2502.
        /// </summary>
        private static decimal Gross(Line l) { return Math.Truncate(l.Quantity * l.Fee); }

        /// <summary>
        /// Uses noon of the invoice date unless the system timestamp falls on the same day, in
        /// which case that exact moment is used. A moment in the future is clamped to now.
        /// </summary>
        private static long InvoiceTimeOf(TblInvoice inv)
        {
            var moment = inv.InvoiceDate.Date.AddHours(12);
            if (inv.InvoiceSystemDateTime != null && inv.InvoiceSystemDateTime.Value.Date == inv.InvoiceDate.Date)
                moment = inv.InvoiceSystemDateTime.Value;
            // سامانه برای فاکتور آینده پاسخ خطا می‌دهد
            if (moment > DateTime.Now) moment = DateTime.Now;
            return UnixMilliseconds(moment);
        }

        /// <summary>
        /// Treats the value as local time, converts it to UTC and counts milliseconds since the
        /// Unix epoch. For example, local midnight at UTC+3:30 is 20:30 UTC of the previous day.
        /// </summary>
        private static long UnixMilliseconds(DateTime local)
        {
            return (long)(DateTime.SpecifyKind(local, DateTimeKind.Local).ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>
        /// Rounds to 8 decimals and writes whole values as long, so 2.00000000 becomes 2 and not
        /// 2.0. This keeps the JSON text, and so the hash, stable for the same amount.
        /// </summary>
        private static JValue Number(decimal value)
        {
            var v = Math.Round(value, 8);
            return v == Math.Truncate(v) ? new JValue((long)v) : new JValue(v);
        }

        /// <summary>
        /// Invoice stays null when Build stops early. Any entry in Errors keeps the row from being
        /// sent. Warnings are stored with the record but do not block it.
        /// </summary>
        public sealed class BuildResult
        {
            public JObject Invoice;
            public long TotalBill, TotalVat, InvoiceTime;
            public string ContentHash, RefTaxID;
            public long? RefDocumentNumber;
            public DateTime InvoiceDate;
            public List<string> Errors = new List<string>();
            public List<string> Warnings = new List<string>();
        }

        /// <summary>
        /// Builds the unsigned payload for one program invoice. For a Return, buyer and lines come
        /// from the referenced sale, minus everything already returned. Otherwise they come from
        /// the invoice itself. The header is then validated and filled, the per-line and total
        /// amounts computed, and the content hashed. Most problems are collected in Errors rather
        /// than thrown, so the caller can show them all at once.
        /// </summary>
        private static BuildResult Build(BellaVanRepositorydbmlDataContext db, MoadianSettings s, Dictionary<long, CodeRow> codes,
            long invoiceId, Subject subject, long? refSaleNumber)
        {
            var b = new BuildResult();
            var inv = db.TblInvoices.FirstOrDefault(i => i.InvoiceID == invoiceId);
            if (inv == null) { b.Errors.Add("فاکتور در برنامه پیدا نشد."); return b; }
            b.InvoiceDate = inv.InvoiceDate;
            // Amounts stored in toman are multiplied by 10 to give rial. LinesOf, the total check
            // and the totals all use this factor.
            decimal amountFactor = s.AmountsInToman ? 10 : 1;
            var customer = db.TblCustomers.FirstOrDefault(c => c.CustomerID == inv.CustomerID);

            // خریدار و ردیف‌ها: برای برگشت از فروش هر دو از فروش مرجع می‌آیند
            TblInvoice basis = inv;
            List<Line> lines;
            SendRecord refRecord = null;
            if (subject == Subject.Return)
            {
                // A return needs the document number of its sale. It comes from refSales, or from
                // an earlier record of this return.
                if (refSaleNumber == null) { b.Errors.Add("شماره فاکتور فروش مرجع این برگشت مشخص نیست."); return b; }
                byte exist = 1;
                // The reference sale must be a live sale in the same store as the return.
                basis = db.TblInvoices.FirstOrDefault(i =>
                    i.InvoiceType == SaleType && i.DocumentNumber == refSaleNumber.Value && i.StoreID == inv.StoreID && i.Recycle == exist);
                if (basis == null) { b.Errors.Add("فاکتور فروش شماره " + refSaleNumber.Value + " (مرجع برگشت) در برنامه پیدا نشد."); return b; }
                // The sale's records plus the records of every return that references it. Their
                // order decides which record counts as newest.
                var chain = Chain(db, basis.DocumentNumber, basis.StoreID);
                // refRecord is the newest accepted record of any kind, possibly an earlier return.
                // refSale is the newest accepted record of the sale itself.
                refRecord = chain.LastOrDefault(r => r.Status == (byte)Status.Success);
                var refSale = chain.LastOrDefault(r => r.Status == (byte)Status.Success && r.InvoiceType == SaleType);
                if (refRecord == null || refSale == null) { b.Errors.Add("فاکتور فروش " + refSaleNumber.Value + " هنوز در سامانه مودیان تأیید نشده است؛ اول آن را بفرستید."); return b; }
                // A cancelled sale cannot take a return.
                if (refRecord.Subject == (byte)Subject.Cancel) { b.Errors.Add("فاکتور فروش " + refSaleNumber.Value + " در سامانه مودیان ابطال شده است."); return b; }
                // The sale was edited after its accepted version, so the lines used here come from
                // the current sale and may differ from what the tax system holds. This is only a
                // warning.
                if (refSale.InvoiceID != basis.InvoiceID) b.Warnings.Add("فاکتور فروش " + refSaleNumber.Value + " پس از ارسال ویرایش شده است؛ بهتر است اول اصلاحی آن را بفرستید.");
                lines = LinesOf(db, basis, amountFactor);
                // برگشت‌های پیشینِ همین فروش (آخرین نسخه هرکدام) و خود این برگشت از مقدار فروش کم می‌شوند
                var backs = chain.Where(r => r.InvoiceType == ReturnType && r.Status == (byte)Status.Success &&
                    (r.DocumentNumber != inv.DocumentNumber || r.StoreID != inv.StoreID))
                    .GroupBy(r => r.DocumentNumber).Select(g => g.Last().InvoiceID).ToList();
                backs.Add(inv.InvoiceID);
                foreach (var rid in backs)
                {
                    var r = db.TblInvoices.FirstOrDefault(i => i.InvoiceID == rid);
                    if (r == null) continue;
                    foreach (var d in LinesOf(db, r, amountFactor))
                    {
                        var left = d.Quantity;
                        foreach (var line in lines.Where(x => x.ProductID == d.ProductID))
                        {
                            if (left <= 0) break;
                            var take = Math.Min(left, line.Quantity);
                            // The discount shrinks in proportion to the quantity left. For
                            // example, quantity 4 with discount 400, returning 1, gives
                            // round(400*3/4) = 300.
                            if (line.Quantity > 0) line.Discount = Math.Round(line.Discount * (line.Quantity - take) / line.Quantity, 0, MidpointRounding.AwayFromZero);
                            line.Quantity -= take;
                            left -= take;
                        }
                        // Any quantity still left after every matching sale line is used up means
                        // more was returned than was sold.
                        if (left > 0) b.Errors.Add("مقدار برگشتی «" + d.Name + "» بیشتر از مقدار فاکتور فروش " + refSaleNumber.Value + " است.");
                    }
                }
                // Lines fully returned are dropped. If none are left, the message suggests
                // cancelling the sale instead.
                lines = lines.Where(l => l.Quantity > 0).ToList();
                if (lines.Count == 0) b.Errors.Add("همه اقلام فاکتور فروش " + refSaleNumber.Value + " برگشت خورده است؛ به‌جای برگشت، صورتحساب فروش را در سامانه ابطال کنید.");
                b.RefDocumentNumber = refSaleNumber;
                b.RefTaxID = refRecord.TaxID;
                // The return keeps the reference record's invoice time here. Prepare later raises
                // it to about the send time.
                b.InvoiceTime = refRecord.InvoiceTime;
                // The buyer is the sale's customer, not the return's.
                customer = db.TblCustomers.FirstOrDefault(c => c.CustomerID == basis.CustomerID);
            }
            else
            {
                lines = LinesOf(db, inv, amountFactor);
                b.InvoiceTime = InvoiceTimeOf(inv);
            }
            var buyer = BuyerOf(basis, customer);
            if (s.MemoryId.Length != 6) b.Errors.Add("شناسه یکتای حافظه مالیاتی در تنظیمات ثبت نشده است.");
            var seller = clsSayad.Digits(s.EconomicCode);
            // Seller codes of 10, 11 or 14 digits pass this check.
            if (seller.Length != 11 && seller.Length != 14 && seller.Length != 10) b.Errors.Add("شماره اقتصادی فروشنده در تنظیمات سامانه مودیان درست نیست (۱۱ یا ۱۴ رقم).");
            // Added only when nothing else failed, so an empty line list from an earlier failure
            // does not produce a second message.
            if (lines.Count == 0 && b.Errors.Count == 0) b.Errors.Add("فاکتور ردیف کالا ندارد.");

            // A buyer counts as identifiable with an economic code, or as type 1 with both a
            // 10-digit national id and a 10-digit postal code.
            var businessBuyer = buyer.EconomicCode.Length > 0 || (buyer.Type == 1 && buyer.NationalId.Length == 10 && buyer.PostalCode.Length == 10);
            // InvoiceKind 1 or 2 forces that kind. 0 picks 1 for an identifiable buyer and 2
            // otherwise.
            var kind = s.InvoiceKind == 1 ? 1 :
                       s.InvoiceKind == 2 ? 2 :
                       (businessBuyer ? 1 : 2);
            // Only a forced kind 1 can reach this error. In the automatic mode an unidentified
            // buyer already gets kind 2.
            if (kind == 1 && !businessBuyer)
                b.Errors.Add(buyer.Type == 1
                    ? "صورتحساب نوع اول برای خریدار حقیقی «شماره اقتصادی» یا «کد ملی + کد پستی ۱۰ رقمی» می‌خواهد؛ هر دو برای «" + buyer.Name + "» کامل ثبت نشده است."
                    : "صورتحساب نوع اول برای خریدار حقوقی شماره اقتصادی می‌خواهد؛ شماره اقتصادی «" + buyer.Name + "» ثبت نشده است.");

            if (buyer.EconomicCode.Length > 0 && buyer.EconomicCode.Length != 11 && buyer.EconomicCode.Length != 14)
                b.Warnings.Add("شماره اقتصادی خریدار باید ۱۱ یا ۱۴ رقم باشد؛ سامانه هشدار می‌دهد.");

            var body = new JArray();
            long sumGross = 0, sumDiscount = 0, sumBase = 0, sumVat = 0, sumBill = 0;
            var missingStuff = new List<string>();
            var missingUnit = new List<string>();
            // Each line uses its product's codes and falls back to the defaults in the settings.
            // Names with a missing or malformed code are collected so that a single error can list
            // them all.
            foreach (var l in lines)
            {
                CodeRow c;
                codes.TryGetValue(l.ProductID, out c);
                var stuff = c != null && c.StuffID.Length > 0 ? c.StuffID : clsSayad.Digits(s.DefaultStuffId);
                var unit = c != null && c.UnitCode.Length > 0 ? c.UnitCode : clsSayad.Digits(s.DefaultUnitCode);
                if (stuff.Length != 13) missingStuff.Add(l.Name);
                if (unit.Length == 0) missingUnit.Add(l.Name);
                // For example, quantity 3, fee 10000, discount 2000 and rate 10 give gross 30000,
                // taxable 28000, VAT 2800 and a line bill of 30800.
                var gross = (long)Gross(l);
                var discount = (long)Math.Min(l.Discount, gross);
                var taxable = gross - discount;
                // VAT is truncated to whole rial.
                var vat = (long)Math.Truncate(taxable * l.VatRate / 100);
                var bill = taxable + vat;
                if (l.Fee < 0 || l.Quantity < 0) b.Errors.Add("مبلغ یا مقدار منفی در ردیف «" + l.Name + "».");
                body.Add(new JObject(
                    new JProperty("sstid", stuff),
                    new JProperty("sstt", l.Name.Length > 400 ? l.Name.Substring(0, 400) : l.Name),
                    new JProperty("am", Number(l.Quantity)),
                    new JProperty("mu", unit),
                    new JProperty("fee", Number(l.Fee)),
                    new JProperty("prdis", gross),
                    new JProperty("dis", discount),
                    new JProperty("adis", taxable),
                    new JProperty("vra", Number(l.VatRate)),
                    new JProperty("vam", vat),
                    new JProperty("tsstam", bill)));
                sumGross += gross;
                sumDiscount += discount;
                sumBase += taxable;
                sumVat += vat;
                sumBill += bill;
            }
            if (missingStuff.Count > 0) b.Errors.Add("شناسه کالا/خدمت (۱۳ رقم) برای این کالاها ثبت نشده: " + string.Join("، ", missingStuff.Distinct()));
            if (missingUnit.Count > 0) b.Errors.Add("کد واحد اندازه‌گیری سامانه برای این کالاها ثبت نشده: " + string.Join("، ", missingUnit.Distinct()));

            // taxid stays empty until Insert derives it. Prepare sets the two time fields again.
            // irtaxid starts as null, and PrepareCore then sets it or removes it.
            var header = new JObject(
                new JProperty("taxid", ""),
                new JProperty("indatim", b.InvoiceTime),
                new JProperty("indati2m", b.InvoiceTime),
                new JProperty("inty", kind),
                new JProperty("inno", inv.DocumentNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                new JProperty("irtaxid", null),
                new JProperty("inp", 1),
                new JProperty("ins", (int)subject),
                new JProperty("tins", seller));
            // Buyer identity goes into the header only for type-1 invoices.
            if (kind == 1)
            {
                header.Add("tob", buyer.Type);
                if (buyer.NationalId.Length > 0) header.Add("bid", buyer.NationalId);
                if (buyer.EconomicCode.Length > 0) header.Add("tinb", buyer.EconomicCode);
                // A postal code of any length other than 10 is left out, with a warning.
                if (buyer.PostalCode.Length == 10) header.Add("bpc", buyer.PostalCode);
                else if (buyer.PostalCode.Length > 0) b.Warnings.Add("کد پستی خریدار ۱۰ رقم نیست و فرستاده نمی‌شود.");
                // Check-digit problems in the national id are only warnings and do not stop the
                // send.
                if (buyer.Type == 1 && buyer.NationalId.Length == 10 && !clsSayad.IsValidNationalCode(buyer.NationalId))
                    b.Warnings.Add("کد ملی خریدار (" + buyer.NationalId + ") رقم کنترل درستی ندارد.");
                if (buyer.Type == 2 && buyer.NationalId.Length == 11 && !clsSayad.IsValidNationalId(buyer.NationalId))
                    b.Warnings.Add("شناسه ملی خریدار (" + buyer.NationalId + ") رقم کنترل درستی ندارد.");
            }
            if (!string.IsNullOrWhiteSpace(s.BranchCode)) header.Add("sbc", s.BranchCode.Trim());
            header.Add("tprdis", sumGross);
            header.Add("tdis", sumDiscount);
            header.Add("tadis", sumBase);
            header.Add("tvam", sumVat);
            // todam is always 0.
            header.Add("todam", 0);
            header.Add("tbill", sumBill);
            // The settlement type from the settings applies only to type-1 invoices, and type 2 is
            // always 1. With type 2, "insp" carries the full bill, and otherwise "cap" does.
            var settlement = kind == 1 ? (int)s.Settlement : 1;
            header.Add("setm", settlement);
            if (settlement == 2) header.Add("insp", sumBill);
            else header.Add("cap", sumBill);

            var invoice = new JObject(
                new JProperty("header", header),
                new JProperty("body", body),
                new JProperty("payments", new JArray()));

            b.Invoice = invoice;
            b.TotalBill = sumBill;
            b.TotalVat = sumVat;
            // The hash is taken before Prepare adds "insr" and before Insert fills taxid. Hash
            // also strips both fields, so neither changes it.
            b.ContentHash = Hash(invoice, inv.InvoiceDate);
            if (subject != Subject.Return)
            {
                // The program's total minus the transfer charge, in rial. The tolerance is the
                // larger of 10 and 2 per line. For example, with 8 lines, a difference of 16
                // passes and 17 warns.
                var invoiceTotal = Math.Round(inv.TotalAmount * amountFactor, 0, MidpointRounding.AwayFromZero) -
                    Math.Round(inv.Transfer * amountFactor, 0, MidpointRounding.AwayFromZero);
                if (Math.Abs(invoiceTotal - sumBill) > Math.Max(10, lines.Count * 2))
                    b.Warnings.Add("جمع صورتحساب مودیان (" + sumBill.ToString("#,0") + " ریال) با جمع فاکتور برنامه (" + invoiceTotal.ToString("#,0") + " ریال) برابر نیست؛ مالیات و تخفیف ردیف‌ها را بررسی کنید.");
            }
            if (inv.Transfer > 0) b.Warnings.Add("هزینه حمل فاکتور در صورتحساب مودیان نمی‌آید؛ اگر مشمول است آن را ردیف خدمت فاکتور کنید.");
            if (lines.Any(l => l.VatRate == 0)) b.Warnings.Add("بعضی ردیف‌ها مالیات بر ارزش افزوده ندارند؛ اگر کالا معاف نیست درصد مالیات را بررسی کنید.");
            return b;
        }

        /// <summary>
        /// Fingerprints the invoice data while ignoring the fields that differ between versions of
        /// the same data: taxid, both times, insr, irtaxid and ins. The date is added in yyyyMMdd
        /// form, so changing only the invoice date still changes the hash. The result is the
        /// SHA-256 of the compact JSON as 64 upper-case hex characters, matching the size of the
        /// ContentHash column. Properties are serialized in insertion order, so building the
        /// payload in another order changes the hash.
        /// </summary>
        private static string Hash(JObject invoice, DateTime date)
        {
            // همه داده‌های فاکتور بجز شناسه‌هایی که در ایجاد نسخه جدید تغییر می‌کنند
            var c = (JObject)invoice.DeepClone();
            var header = (JObject)c["header"];
            foreach (var p in new[] { "taxid", "indatim", "indati2m", "insr", "irtaxid", "ins" }) header.Remove(p);
            header.Add("_date", date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(c.ToString(Formatting.None)))).Replace("-", "");
        }

        /// <summary>
        /// A sale's records and the returns that point to it, for one store, oldest first. Build
        /// and PrepareCore take "newest accepted" from the end of this list.
        /// </summary>
        private static List<SendRecord> Chain(BellaVanRepositorydbmlDataContext db, long saleNumber, int storeId)
        {
            return db.ExecuteQuery<SendRecord>(
                "SELECT MoadianID, InvoiceID, InvoiceType, DocumentNumber, StoreID, InvoiceDate, Subject, Status, MemoryId, TaxID, " +
                "RefTaxID, RefDocumentNumber, Uid, ReferenceNumber, InvoiceTime, TotalBill, TotalVat, ContentHash, Payload, " +
                "Errors, Warnings, CreatedAt, SentAt, CheckedAt, InvoiceStatus, Article6, CarpoosheAt " +
                "FROM dbo.TblMoadianInvoice WHERE StoreID = {2} AND ((InvoiceType = {0} AND DocumentNumber = {1}) OR (InvoiceType = {3} AND RefDocumentNumber = {1})) ORDER BY MoadianID",
                SaleType, saleNumber, storeId, ReturnType).ToList();
        }

        /// <summary>
        /// Builds what Send would send next for the row, without inserting or sending anything. A
        /// row with no next subject previews as an Original or a Return.
        /// </summary>
        public static BuildResult Preview(PanelRow row, long? refSaleNumber)
        {
            EnsureSchema();
            var s = LoadSettings();
            return BellaVan.Core.Db.Read(db => Prepare(db, s, Codes(db), row,
                row.NextSubject ?? (row.IsReturn ? Subject.Return : Subject.Original), refSaleNumber));
        }

        /// <summary>
        /// Sets the time fields of the prepared payload. For anything other than an Original, the
        /// invoice time is raised to at least 30 seconds before now. indati2m is always at least
        /// that. insr is set to 1. For example, a correction of last month's sale goes out with
        /// indatim near the moment it is sent.
        /// </summary>
        private static BuildResult Prepare(BellaVanRepositorydbmlDataContext db, MoadianSettings s, Dictionary<long, CodeRow> codes,
            PanelRow row, Subject subject, long? refSaleNumber)
        {
            var b = PrepareCore(db, s, codes, row, subject, refSaleNumber);
            if (b.Invoice != null)
            {
                var tooEarly = UnixMilliseconds(DateTime.Now) - 30000;
                if (subject != Subject.Original) b.InvoiceTime = Math.Max(b.InvoiceTime, tooEarly);
                var header = (JObject)b.Invoice["header"];
                header["indatim"] = b.InvoiceTime;
                header["indati2m"] = Math.Max(b.InvoiceTime, tooEarly);
                header["insr"] = 1;
            }
            return b;
        }

        /// <summary>
        /// Chooses how to build the payload. A Cancel copies the last accepted payload. Everything
        /// else is built fresh. A Correction also gets the newest accepted record of the document's
        /// chain as its reference, takes over its invoice time and must pass NotCorrectable. After
        /// that, irtaxid is set when there is a reference and removed when there is not.
        /// </summary>
        private static BuildResult PrepareCore(BellaVanRepositorydbmlDataContext db, MoadianSettings s, Dictionary<long, CodeRow> codes,
            PanelRow row, Subject subject, long? refSaleNumber)
        {
            if (subject == Subject.Cancel) return CancelOf(row);
            var b = Build(db, s, codes, row.InvoiceID, subject, refSaleNumber);
            if (subject == Subject.Correction && b.Invoice != null)
            {
                var reference = Chain(db, row.DocumentNumber, row.StoreID).LastOrDefault(r => r.Status == (byte)Status.Success);
                if (reference == null)
                    b.Errors.Add("صورتحساب تأییدشده‌ای برای اصلاح پیدا نشد.");
                else
                {
                    b.RefTaxID = reference.TaxID;
                    // Compared by whole days since the epoch, through MoadianCrypto.DaysPastEpoch.
                    // Only a change of day triggers the warning.
                    if (DaysOf(b.InvoiceTime) != DaysOf(reference.InvoiceTime))
                        b.Warnings.Add("تاریخ فاکتور پس از ارسال تغییر کرده است؛ تاریخ صدور صورتحساب اصلاحی زمان ارسال آن است نه تاریخ تازه فاکتور.");
                    b.InvoiceTime = reference.InvoiceTime;
                    // An equal hash means the correction repeats the accepted data. This is a
                    // warning only.
                    if (reference.ContentHash == b.ContentHash)
                        b.Warnings.Add("داده‌هایی که به سامانه رفته تغییری نکرده است.");
                    var frozen = NotCorrectable(reference, b.Invoice);
                    if (frozen != null) b.Errors.Add(frozen);
                }
            }
            if (b.Invoice != null)
            {
                var header = (JObject)b.Invoice["header"];
                if (b.RefTaxID != null) header["irtaxid"] = b.RefTaxID;
                else header.Remove("irtaxid");
            }
            return b;
        }

        /// <summary>اگر تغییرهای فاکتور با صورتحساب اصلاحی فرستادنی نباشند، متن خطا؛ وگرنه null</summary>
        private static string NotCorrectable(SendRecord reference, JObject invoice)
        {
            JObject sent;
            try { sent = JObject.Parse(reference.Payload); } catch (JsonException) { return null; }
            var hSent = sent["header"];
            var hNow = invoice["header"];
            if (hSent == null || hNow == null) return null;
            // داده‌های خریدار و نوع صورتحساب در اصلاحی عوض نمی‌شوند
            foreach (var key in new[] { "inty", "inp", "tob", "bid", "tinb", "bpc", "bbc" })
            {
                if (key == "tinb" && MoadianApi.Str(hNow[key]) == null && MoadianApi.Str(hSent[key]) == MoadianApi.Str(hSent["bid"]))
                    continue;
                if (MoadianApi.Str(hSent[key]) != MoadianApi.Str(hNow[key]))
                    return "اطلاعات خریدار یا نوع صورتحساب (" + key + ") بعد از ارسال عوض شده است. برای این تغییر اصلاحی ممکن نیست؛ ابتدا صورتحساب را در سامانه ابطال کنید (راست‌کلیک ← ابطال) تا نسخه تازه به‌عنوان صورتحساب اصلی فرستاده شود.";
            }
            var sentLines = new Dictionary<string, HashSet<string>>();
            // Groups the VAT rates sent for each product code. The same code can appear on several
            // sent lines with different rates.
            foreach (var line in sent["body"] ?? new JArray())
            {
                var code = MoadianApi.Str(line["sstid"]) ?? "";
                HashSet<string> rates;
                if (!sentLines.TryGetValue(code, out rates)) sentLines[code] = rates = new HashSet<string>();
                rates.Add(MoadianApi.Str(line["vra"]) ?? "0");
            }
            foreach (var line in invoice["body"] ?? new JArray())
            {
                var code = MoadianApi.Str(line["sstid"]) ?? "";
                HashSet<string> rates;
                if (!sentLines.TryGetValue(code, out rates))
                    return "کالای تازه (شناسه " + code + ") به فاکتور افزوده شده؛ در اصلاحی شناسه کالای جدید نمی‌شود افزود. برای این تغییر اصلاحی ممکن نیست؛ ابتدا صورتحساب را در سامانه ابطال کنید (راست‌کلیک ← ابطال) تا نسخه تازه به‌عنوان صورتحساب اصلی فرستاده شود.";
                if (!rates.Contains(MoadianApi.Str(line["vra"]) ?? "0"))
                    return "نرخ مالیات بر ارزش افزوده کالای " + code + " بعد از ارسال عوض شده است. برای این تغییر اصلاحی ممکن نیست؛ ابتدا صورتحساب را در سامانه ابطال کنید (راست‌کلیک ← ابطال) تا نسخه تازه به‌عنوان صورتحساب اصلی فرستاده شود.";
            }
            return null;
        }

        private static long DaysOf(long ms) { return MoadianCrypto.DaysPastEpoch(ms); }

        /// <summary>صورتحساب ابطالی از روی آخرین صورتحساب تأییدشده</summary>
        private static BuildResult CancelOf(PanelRow row)
        {
            var b = new BuildResult();
            var last = row.LastSuccess;
            if (last == null || last.Subject == (byte)Subject.Cancel)
            {
                b.Errors.Add("صورتحساب تأییدشده‌ای برای ابطال نیست.");
                return b;
            }
            var invoice = JObject.Parse(last.Payload);
            var header = (JObject)invoice["header"];
            header["taxid"] = "";
            header["ins"] = (int)Subject.Cancel;
            header["irtaxid"] = last.TaxID;
            b.Invoice = invoice;
            b.RefTaxID = last.TaxID;
            b.RefDocumentNumber = last.RefDocumentNumber;
            b.InvoiceTime = last.InvoiceTime;
            b.TotalBill = last.TotalBill;
            b.TotalVat = last.TotalVat;
            b.ContentHash = last.ContentHash;
            b.InvoiceDate = last.InvoiceDate;
            return b;
        }

        /// <summary>
        /// Every payment attempt stored for one send record, in insert order, whatever its status.
        /// </summary>
        public static List<PaymentRecord> Payments(long moadianId)
        {
            EnsureSchema();
            return BellaVan.Core.Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                return db.ExecuteQuery<PaymentRecord>("SELECT PaymentID, MoadianID, TaxID, Amount, PaidAt, Method, TerminalNumber, ReferenceNumber, Status, Errors, CreatedAt " +
                    "FROM dbo.TblMoadianPayment WHERE MoadianID = {0} ORDER BY PaymentID", moadianId).ToList();
            });
        }

        /// <summary>
        /// 10 when amounts are kept in toman, otherwise 1. It is the same factor Build and
        /// SendPayment use.
        /// </summary>
        public static decimal RialFactor() { return LoadSettings().AmountsInToman ? 10 : 1; }

        /// <summary>
        /// Registers a payment against an accepted, uncancelled record that has a tax id. The
        /// amount is converted to rial and must be above zero. Together with the payments already
        /// accepted, it must not exceed the invoice bill. For example, bill 1,000,000, accepted
        /// 700,000 and a new 400,000 is refused. Every outcome except offline is stored and
        /// audited. The returned string is the message for the user, and ok is true only when the
        /// payment was accepted.
        /// </summary>
        public static string SendPayment(SendRecord invoice, decimal amount, DateTime paidAt, string method, string terminal, string reference, out bool ok)
        {
            byte status;
            ok = false;
            EnsureSchema();
            if (invoice == null || invoice.Status != (byte)Status.Success || string.IsNullOrEmpty(invoice.TaxID))
                return "فقط برای صورتحساب تأییدشده می‌شود پرداخت ثبت کرد.";
            if (invoice.Subject == (byte)Subject.Cancel) return "این صورتحساب ابطال شده است.";
            // The method must be one of PaymentMethods, compared case-insensitively.
            if (Array.IndexOf(PaymentMethods, (method ?? "").ToUpperInvariant()) < 0) return "روش پرداخت درست نیست.";
            var s = LoadSettings();
            long factor = s.AmountsInToman ? 10 : 1;
            var rial = (long)Math.Round(amount * factor, 0, MidpointRounding.AwayFromZero);
            if (rial <= 0) return "مبلغ پرداخت باید بیشتر از صفر باشد.";
            var paid = Payments(invoice.MoadianID).Where(p => p.Status == PaymentAccepted).Sum(p => p.Amount);
            if (paid + rial > invoice.TotalBill)
                return clsDigits.Convert("جمع پرداخت‌ها (" + (paid + rial).ToString("#,0") + " ریال) از مبلغ صورتحساب (" + invoice.TotalBill.ToString("#,0") + " ریال) بیشتر می‌شود.");
            var m = method.ToUpperInvariant();
            MoadianResponse r;
            using (var api = CreateApi(s)) r = api.PostPayment(invoice.TaxID, rial, UnixMilliseconds(paidAt), m, terminal, reference);
            string errors = null;
            // Offline means the request never went out, so nothing is stored and the message is
            // returned as it is.
            if (r.Failure == ApiFailure.Offline) return r.Message;
            if (r.Ok)
            {
                // A successful response can be an array or a single object. Only the first element
                // of an array is read.
                var obj = r.Json != null && r.Json.Type == JTokenType.Array ? ((JArray)r.Json).FirstOrDefault() : r.Json;
                if ((obj == null ? "" : (MoadianApi.Str(obj["requestStatus"]) ?? "").ToUpperInvariant()) == "SUCCESS")
                    status = PaymentAccepted;
                else
                {
                    status = PaymentRejected;
                    // The error text comes from the object's error list, then from
                    // MoadianApi.ErrorText, then from a fixed message.
                    errors = Join(Messages(obj == null ? null : obj["error"]));
                    if (string.IsNullOrEmpty(errors)) errors = MoadianApi.ErrorText(obj);
                    if (string.IsNullOrEmpty(errors)) errors = "سامانه پرداخت را نپذیرفت.";
                }
            }
            else { status = r.Failure == ApiFailure.Unknown ? PaymentUnknown : PaymentRejected; errors = r.Message; }
            BellaVan.Core.Db.Read(db => db.ExecuteCommand(
                "INSERT INTO dbo.TblMoadianPayment (MoadianID, TaxID, Amount, PaidAt, Method, TerminalNumber, ReferenceNumber, Status, Errors, UserID) " +
                "VALUES ({0}, {1}, {2}, {3}, {4}, NULLIF({5}, N''), NULLIF({6}, N''), {7}, NULLIF({8}, N''), {9})",
                invoice.MoadianID, invoice.TaxID, rial, paidAt, m, (terminal ?? "").Trim(), (reference ?? "").Trim(), (int)status, errors ?? "", (int)clsPublic.shortUserID));
            clsAuditLog.Write("ثبت پرداخت در سامانه مودیان", "سامانه مودیان", invoice.TaxID,
                "فاکتور " + invoice.DocumentNumber + " — " + rial.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture) + " ریال، " + PaymentMethodText(m) + " — " + PaymentStatusText(status) + (errors != null ? " — " + errors : ""));
            ok = status == PaymentAccepted;
            return ok ? "پرداخت در سامانه مودیان ثبت شد."
                : status == PaymentUnknown ? "جواب سامانه نرسید؛ شاید ثبت شده باشد. پیش از تکرار، وضعیت را در کارپوشه ببینید. " + errors
                : errors;
        }

        /// <summary>
        /// Joins messages with " | " so they fit on one line.
        /// </summary>
        private static string Join(List<string> parts)
        {
            return string.Join(" | ", parts);
        }

        /// <summary>ارسال صورتحساب: اصلی، اصلاحی، ابطالی و برگشت از فروش</summary>
        public static List<Outcome> Send(List<PanelRow> rows, IDictionary<string, long> refSales, Subject? subjectOverride, Action<string> progress)
        {
            // Sends the rows in chunks of SendBatchSize. Each row is prepared, checked for a ready
            // reference and inserted as Prepared before the chunk is posted. subjectOverride, when
            // given, replaces every row's NextSubject. refSales, keyed by PanelRow.Key, replaces
            // the stored reference sale number. After all chunks, records still waiting are
            // inquired once, after a short pause.
            EnsureSchema();
            var s = LoadSettings();
            var outcomes = new List<Outcome>();
            var inFlight = new List<SendRecord>();
            using (var api = CreateApi(s))
            {
                int done = 0;
                string offline = null;
                for (var offset = 0; offset < rows.Count; offset += SendBatchSize)
                {
                    var chunk = rows.Skip(offset).Take(SendBatchSize).ToList();
                    // After an offline failure or a 401, the remaining chunks are not prepared at
                    // all. Each of their rows gets the saved message.
                    if (offline != null)
                    {
                        foreach (var row in chunk) outcomes.Add(new Outcome { Row = row, Message = "فرستاده نشد: " + offline });
                        continue;
                    }
                    var records = new List<SendRecord>();
                    var pending = new List<Outcome>();
                    foreach (var row in chunk)
                    {
                        done++;
                        var o = new Outcome { Row = row };
                        outcomes.Add(o);
                        var subject = subjectOverride ?? row.NextSubject;
                        // A row with nothing to send gets an explanation and no record is created.
                        if (subject == null) { o.Message = row.State == State.Pending ? "در انتظار نتیجه ارسال قبلی است؛ استعلام کنید." : "ارسال لازم نیست (" + StateText(row.State) + ")."; continue; }
                        if (progress != null) progress("آماده‌سازی " + done + " از " + rows.Count + " (فاکتور " + row.DocumentNumber + ")...");
                        long p;
                        var refNumber = refSales != null && refSales.TryGetValue(row.Key, out p) ? p : row.RefDocumentNumber;
                        // Each row is prepared in its own Db.Read, with the code dictionary loaded
                        // again for it.
                        var prepared = BellaVan.Core.Db.Read(db => Prepare(db, s, Codes(db), row, subject.Value, refNumber));
                        if (prepared.Errors.Count > 0) { o.Message = string.Join(Environment.NewLine, prepared.Errors); continue; }
                        // A correction or return whose reference is itself a correction or return
                        // may be refused by ReferenceNotReady, depending on its status at the tax
                        // system.
                        var notReady = ReferenceNotReady(api, subject.Value, prepared.RefTaxID);
                        if (notReady != null) { o.Message = notReady; continue; }
                        // The record is stored as Prepared before the request goes out. If the
                        // send never happens, it stays Prepared, and Evaluate ignores it.
                        records.Add(Insert(row, subject.Value, prepared, s.MemoryId));
                        pending.Add(o);
                    }
                    if (records.Count == 0) continue;
                    if (progress != null) progress("ارسال " + records.Count.ToString("#,0") + " صورتحساب...");
                    // One request for the whole chunk. Each record travels with its uid and its
                    // signed-to-be payload.
                    var response = api.SendInvoices(records.Select(x => new MoadianPacket { Uid = x.Uid, InvoiceJson = x.Payload }).ToList());
                    for (var i = 0; i < records.Count; i++)
                    {
                        var rec = records[i];
                        var o = pending[i];
                        // For a chunk of one record, the first answer is used even if its uid does
                        // not match.
                        ApplySendResponse(rec, response, records.Count == 1);
                        o.Ok = rec.Status == (byte)Status.Pending;
                        o.Message = o.Ok ? "پذیرفته شد؛ شماره پیگیری " + rec.ReferenceNumber : rec.Errors;
                        if (rec.IsInFlight()) inFlight.Add(rec);
                        clsAuditLog.Write("ارسال به سامانه مودیان", "سامانه مودیان", rec.TaxID,
                            SubjectText(rec.Subject) + " فاکتور " + o.Row.DocumentNumber + " — " + StatusText(rec.Status) + (rec.Errors != null ? " — " + rec.Errors : ""));
                    }
                    // A 401 is handled like offline, since every later chunk would be refused the
                    // same way.
                    if (response.Failure == ApiFailure.Offline || (response.Failure == ApiFailure.Rejected && response.HttpStatus == 401)) offline = response.Message;
                }
                // نتیجه صورتحساب‌های فرستاده‌شده همان‌جا استعلام می‌شود
                if (inFlight.Count > 0)
                {
                    if (progress != null) progress("استعلام نتیجه...");
                    // Waits three seconds so the tax system has time to process before the results
                    // are asked for. Problems from this inquiry are collected in a discarded list,
                    // and outcomes only reflect the new statuses.
                    Thread.Sleep(3000);
                    Inquire(api, inFlight, new List<string>());
                    foreach (var o in outcomes)
                    {
                        // Outcomes are matched to records by InvoiceID, or by document number and
                        // type.
                        var rec = inFlight.FirstOrDefault(x => x.InvoiceID == o.Row.InvoiceID || (x.DocumentNumber == o.Row.DocumentNumber && x.InvoiceType == o.Row.InvoiceType));
                        if (rec != null) { o.Ok = rec.Status == (byte)Status.Success || rec.Status == (byte)Status.Pending; o.Message = StatusText(rec.Status) + (rec.Errors != null ? " — " + rec.Errors : rec.ReferenceNumber != null ? " — پیگیری " + rec.ReferenceNumber : ""); }
                    }
                }
            }
            return outcomes;
        }

        /// <summary>
        /// Returns an error text, or null to allow the send. Only a Correction or Return with a
        /// reference tax id is checked, and only when the local record of that tax id is itself a
        /// correction or return. With no such row, the byte query gives 0, which allows the send. A
        /// failed or unexpected answer also allows it. Only AWAITING_REACTION, REJECTED or CANCELED
        /// block it.
        /// </summary>
        private static string ReferenceNotReady(MoadianApi api, Subject subject, string refTaxId)
        {
            if ((subject != Subject.Correction && subject != Subject.Return) || string.IsNullOrEmpty(refTaxId)) return null;
            var localSubject = BellaVan.Core.Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                return db.ExecuteQuery<byte>("SELECT TOP 1 Subject FROM dbo.TblMoadianInvoice WHERE TaxID = {0}", refTaxId).FirstOrDefault();
            });
            // وضعیت کارپوشه فقط وقتی پرسیده می‌شود که مرجع خودش اصلاحی یا برگشتی باشد
            if (localSubject != (byte)Subject.Correction && localSubject != (byte)Subject.Return) return null;
            var r = api.InquiryInvoiceStatus(new[] { refTaxId });
            if (!r.Ok || r.Json == null || r.Json.Type != JTokenType.Array) return null;
            var item = ((JArray)r.Json).FirstOrDefault();
            var status = item == null ? null : (MoadianApi.Str(item["invoiceStatus"]) ?? "").ToUpperInvariant();
            if (status == "AWAITING_REACTION" || status == "REJECTED" || status == "CANCELED")
                return "صورتحساب مرجع (" + refTaxId + ") " + CarpoosheText(status, null) + " است؛ روی مرجع اصلاحی یا برگشتی فقط وقتی می‌شود صورتحساب تازه زد که تأیید خریدار، تأیید سیستمی یا بدون نیاز به واکنش باشد. با F7 وضعیت را به‌روز کنید و بعداً دوباره بفرستید.";
            return null;
        }

        /// <summary>
        /// Stores the record in two steps, because the tax id depends on the row identity. It first
        /// inserts a row with an empty tax id and payload and reads MoadianID through OUTPUT. It
        /// then derives the tax id from the memory id, the invoice time and that identity, writes
        /// it into a copy of the payload and updates the row. RefTaxID and Warnings use a
        /// placeholder or a literal NULL. RefDocumentNumber is written as a number literal.
        /// </summary>
        private static SendRecord Insert(PanelRow row, Subject subject, BuildResult b, string memoryId)
        {
            var record = new SendRecord
            {
                InvoiceID = row.InvoiceID, InvoiceType = row.InvoiceType, DocumentNumber = row.DocumentNumber,
                StoreID = row.StoreID, InvoiceDate = row.InvoiceDate.Date, Subject = (byte)subject,
                Status = (byte)Status.Prepared, MemoryId = memoryId, RefTaxID = b.RefTaxID,
                RefDocumentNumber = (subject == Subject.Return || subject == Subject.Cancel) ? b.RefDocumentNumber : null,
                Uid = Guid.NewGuid().ToString(),
                InvoiceTime = b.InvoiceTime, TotalBill = b.TotalBill, TotalVat = b.TotalVat, ContentHash = b.ContentHash ?? "",
                Warnings = b.Warnings.Count > 0 ? string.Join(Environment.NewLine, b.Warnings) : null
            };
            // درج بدون شماره مالیاتی؛ پس از گرفتن شناسه ردیف، شماره مالیاتی ساخته و ذخیره می‌شود
            record.MoadianID = BellaVan.Core.Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                return db.ExecuteQuery<long>(
                    "INSERT INTO dbo.TblMoadianInvoice (InvoiceID, InvoiceType, DocumentNumber, StoreID, InvoiceDate, Subject, Status, MemoryId, TaxID, RefTaxID, RefDocumentNumber, Uid, InvoiceTime, TotalBill, TotalVat, ContentHash, Payload, Warnings, UserID) " +
                    "OUTPUT INSERTED.MoadianID VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, N'', " +
                    (record.RefTaxID != null ? "{8}" : "NULL") + ", " +
                    (record.RefDocumentNumber != null ? record.RefDocumentNumber.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "NULL") +
                    ", {9}, {10}, {11}, {12}, {13}, N'', " + (record.Warnings != null ? "{14}" : "NULL") + ", {15})",
                    record.InvoiceID, (int)record.InvoiceType, record.DocumentNumber, record.StoreID, record.InvoiceDate, (int)record.Subject, (int)record.Status,
                    record.MemoryId, record.RefTaxID ?? "", record.Uid, record.InvoiceTime, record.TotalBill, record.TotalVat, record.ContentHash,
                    record.Warnings ?? "", (int)clsPublic.shortUserID).Single();
            });
            // Each attempt gets its own MoadianID, and therefore its own tax id, even when it
            // resends the same invoice.
            record.TaxID = MoadianCrypto.TaxId(memoryId, record.InvoiceTime, record.MoadianID);
            // A deep copy, so the BuildResult's own payload keeps its empty taxid.
            var payload = (JObject)((JToken)b.Invoice).DeepClone();
            payload["header"]["taxid"] = record.TaxID;
            record.Payload = payload.ToString(Formatting.None);
            BellaVan.Core.Db.Read(db => db.ExecuteCommand("UPDATE dbo.TblMoadianInvoice SET TaxID = {0}, Payload = {1} WHERE MoadianID = {2}",
                record.TaxID, record.Payload, record.MoadianID));
            // Set locally instead of reading the database default, so it can be close to the
            // stored value without being equal to it.
            record.CreatedAt = DateTime.Now;
            return record;
        }

        /// <summary>
        /// Maps the send response onto one record and stores it. On a successful call, the record's
        /// answer is found by uid. A reference number without error details makes it Pending, and
        /// anything else makes it Failed. With several records and no answer for this one, it
        /// becomes Unknown. If the call itself failed, Unknown stays Unknown, Offline goes back to
        /// Prepared, and any other failure becomes Failed.
        /// </summary>
        private static void ApplySendResponse(SendRecord record, MoadianResponse r, bool single)
        {
            record.SentAt = DateTime.Now;
            var okJson = r.Ok;

            if (okJson)
            {
                var result = r.Json != null ? r.Json.SelectToken("result") : null;
                var answers = result != null && result.Type == JTokenType.Array ? (JArray)result : null;
                JToken mine = null;
                if (answers != null)
                {
                    mine = answers.FirstOrDefault(x => string.Equals(MoadianApi.Str(x["uid"]), record.Uid, StringComparison.OrdinalIgnoreCase));
                    if (mine == null && single) mine = answers.FirstOrDefault();
                }
                // پاسخی برای این صورتحساب در بسته نیامد؛ با استعلام روشن می‌شود
                if (mine == null && !single) { record.Status = (byte)Status.Unknown; record.Errors = "جواب سامانه برای این صورتحساب شماره پیگیری نداشت؛ با استعلام وضعیت را بگیرید."; Update(record); return; }
                var reference = mine != null ? MoadianApi.Str(mine["referenceNumber"]) : null;
                var detail = mine != null ? MoadianApi.Join(MoadianApi.Str(mine["errorCode"]), MoadianApi.Str(mine["errorDetail"])) : "";
                var message = MoadianApi.ErrorText(r.Json);
                if (!string.IsNullOrEmpty(reference) && string.IsNullOrEmpty(detail))
                {
                    record.Status = (byte)Status.Pending;
                    record.ReferenceNumber = reference;
                    record.Errors = null;
                }
                else
                {
                    record.Status = (byte)Status.Failed;
                    // The first non-empty text is used, from the record's own error, then the
                    // response's error, then a fixed message.
                    record.Errors = !string.IsNullOrEmpty(detail) ? detail : !string.IsNullOrEmpty(message) ? message : "سامانه شماره پیگیری نداد.";
                }
            }
            else
            {
                record.Status = r.Failure == ApiFailure.Unknown ? (byte)Status.Unknown
                    : r.Failure == ApiFailure.Offline ? (byte)Status.Prepared : (byte)Status.Failed;
                record.Errors = r.Message;
            }
            Update(record);
        }

        /// <summary>
        /// Builds the SET list from the record. ReferenceNumber, Warnings, SentAt and CheckedAt are
        /// written only when not null, so existing values are kept. Errors is always written, and
        /// null clears it. The final "MemoryId = MemoryId" assignment ends the list, so the
        /// trailing comma of the optional parts stays valid. The unused arguments are filled with
        /// harmless values, so the placeholder numbers stay fixed.
        /// </summary>
        private static void Update(SendRecord r)
        {
            BellaVan.Core.Db.Read(db => db.ExecuteCommand(
                "UPDATE dbo.TblMoadianInvoice SET Status = {0}, " + (r.ReferenceNumber != null ? "ReferenceNumber = {1}, " : "") +
                (r.Errors != null ? "Errors = {2}, " : "Errors = NULL, ") + (r.Warnings != null ? "Warnings = {3}, " : "") +
                (r.SentAt != null ? "SentAt = {4}, " : "") + (r.CheckedAt != null ? "CheckedAt = {5}, " : "") +
                "MemoryId = MemoryId WHERE MoadianID = {6}",
                (int)r.Status, r.ReferenceNumber ?? "", r.Errors ?? "", r.Warnings ?? "",
                r.SentAt ?? DateTime.Now, r.CheckedAt ?? DateTime.Now, r.MoadianID));
        }

        /// <summary>
        /// Checked is the number of records examined. Changed counts the records whose status, or
        /// carpoosheh status, changed. Problems gathers per-chunk failures that did not stop the
        /// run.
        /// </summary>
        public sealed class InquiryResult
        {
            public int Checked, Changed;
            public List<string> Problems = new List<string>();
        }

        /// <summary>استعلام نتیجه صورتحساب‌های در انتظار یا نامعلوم</summary>
        public static InquiryResult InquirePending(IEnumerable<PanelRow> only, Action<string> progress)
        {
            EnsureSchema();
            var records = only != null
                ? only.SelectMany(r => r.History).Where(r => r.IsInFlight()).ToList()
                : BellaVan.Core.Db.Read(db => db.ExecuteQuery<SendRecord>(
                    "SELECT MoadianID, InvoiceID, InvoiceType, DocumentNumber, StoreID, InvoiceDate, Subject, Status, MemoryId, TaxID, RefTaxID, " +
                    "RefDocumentNumber, Uid, ReferenceNumber, InvoiceTime, TotalBill, TotalVat, ContentHash, Payload, Errors, Warnings, " +
                    "CreatedAt, SentAt, CheckedAt, InvoiceStatus, Article6, CarpoosheAt FROM dbo.TblMoadianInvoice WHERE Status IN (1, 4)").ToList());
            var result = new InquiryResult { Checked = records.Count };
            if (records.Count == 0) return result;
            if (progress != null) progress("استعلام " + records.Count + " صورتحساب...");
            using (var api = CreateApi(LoadSettings()))
                result.Changed = Inquire(api, records, result.Problems);
            return result;
        }

        /// <summary>
        /// The moment used for the inquiry window: the send time, or the creation time for records
        /// never marked sent.
        /// </summary>
        private static DateTime Stamp(SendRecord r) { return r.SentAt ?? r.CreatedAt; }

        /// <summary>
        /// Splits the records by age. Those within InquiryWindowDays are asked for by uid in
        /// chunks, oldest first. Those older, and any the uid inquiry reports as TIMEOUT, go to the
        /// tax-id status query. For example, a record sent 7 days ago skips the uid step. Offline
        /// throws. Other failures add a problem and the loop continues. Returns the number of
        /// status changes.
        /// </summary>
        private static int Inquire(MoadianApi api, List<SendRecord> records, List<string> problems)
        {
            var changed = 0;
            var now = DateTime.Now;
            // استعلام با شناسه یکتا فقط برای ارسال‌های تازه؛ قدیمی‌ترها از کارپوشه پرسیده می‌شوند
            var recent = records.Where(x => (now - Stamp(x)).TotalDays <= InquiryWindowDays).OrderBy(Stamp).ToList();
            var stale = records.Where(x => (now - Stamp(x)).TotalDays > InquiryWindowDays).ToList();
            var unresolved = new List<SendRecord>();
            for (var offset = 0; offset < recent.Count; offset += InquiryChunk)
            {
                var chunk = recent.Skip(offset).Take(InquiryChunk).ToList();
                // Because the records are sorted, chunk[0] is the earliest. The window runs from
                // two hours before it to one hour after now.
                var r = api.InquiryByUid(chunk.Select(x => x.Uid), Stamp(chunk[0]).AddHours(-2), now.AddHours(1));
                if (!r.Ok)
                {
                    if (r.Failure == ApiFailure.Offline) throw new InvalidOperationException(r.Message);
                    problems.Add("استعلام " + chunk.Count + " صورتحساب انجام نشد: " + r.Message);
                    continue;
                }
                var data = r.Json;
                // The answer may be an array, or an object wrapping one under "result" or "data".
                if (data != null && data.Type == JTokenType.Object) data = data["result"] ?? data["data"];
                if (data == null || data.Type != JTokenType.Array)
                {
                    problems.Add("جواب استعلام ساختار آرایه نداشت: " + (r.Raw ?? "").Substring(0, Math.Min(120, (r.Raw ?? "").Length)));
                    continue;
                }
                foreach (var item in (JArray)data)
                {
                    var uid = MoadianApi.Str(item["uid"]);
                    var reference = MoadianApi.Str(item["referenceNumber"]);
                    // Matched by uid first, then by reference number, within the current chunk
                    // only.
                    var rec = chunk.FirstOrDefault(x => string.Equals(x.Uid, uid, StringComparison.OrdinalIgnoreCase)) ??
                        chunk.FirstOrDefault(x => reference != null && x.ReferenceNumber == reference);
                    if (rec != null && ApplyInquiry(api, rec, item, unresolved)) changed++;
                }
            }
            // قدیمی‌ها و آن‌هایی که استعلامشان به مهلت خورد از کارپوشه پرسیده می‌شوند
            unresolved.AddRange(stale);
            if (unresolved.Count > 0) changed += ResolveByCarpoosheh(api, unresolved, problems);
            return changed;
        }

        /// <summary>
        /// Queries records by tax id in chunks of 50 and skips those without one. A returned
        /// invoiceStatus means the document exists there, so the record becomes Success and its
        /// status fields are saved. An error of NOT_FOUND makes it Failed. Any other answer leaves
        /// the record untouched. Only status changes are counted and audited.
        /// </summary>
        private static int ResolveByCarpoosheh(MoadianApi api, List<SendRecord> records, List<string> problems)
        {
            var changed = 0;
            foreach (var chunk in Chunks(records.Where(x => !string.IsNullOrEmpty(x.TaxID)).ToList(), 50))
            {
                var r = api.InquiryInvoiceStatus(chunk.Select(x => x.TaxID));
                if (!r.Ok)
                {
                    if (r.Failure == ApiFailure.Offline) throw new InvalidOperationException(r.Message);
                    problems.Add("وضعیت " + chunk.Count + " صورتحساب در کارپوشه پرسیده نشد: " + r.Message);
                    continue;
                }
                var data = r.Json;
                if (data == null || data.Type != JTokenType.Array) continue;
                foreach (var item in (JArray)data)
                {
                    var taxId = (MoadianApi.Str(item["taxId"]) ?? "").Trim();
                    var rec = chunk.FirstOrDefault(x => string.Equals(x.TaxID, taxId, StringComparison.OrdinalIgnoreCase));
                    if (rec == null) continue;
                    var previous = rec.Status;
                    var error = MoadianApi.Str(item["error"]);
                    var carpoosheh = MoadianApi.Str(item["invoiceStatus"]);
                    if (!string.IsNullOrEmpty(carpoosheh))
                    {
                        // در کارپوشه هست، پس سازمان آن را پذیرفته است
                        rec.Status = (byte)Status.Success; rec.Errors = null;
                        rec.InvoiceStatus = carpoosheh;
                        rec.Article6 = MoadianApi.Str(item["article6Status"]);
                        rec.CarpoosheAt = DateTime.Now;
                    }
                    else if (string.Equals(error, "NOT_FOUND", StringComparison.OrdinalIgnoreCase))
                    {
                        rec.Status = (byte)Status.Failed;
                        rec.Errors = "این صورتحساب در کارپوشه مودیان ثبت نشده است (رد شده یا هیچ‌گاه نرسیده)؛ دوباره بفرستید.";
                    }
                    else continue;
                    rec.CheckedAt = DateTime.Now;
                    Update(rec);
                    SaveCarpoosheh(rec);
                    if (previous != rec.Status)
                    {
                        changed++;
                        clsAuditLog.Write("نتیجه سامانه مودیان", "سامانه مودیان", rec.TaxID, SubjectText(rec.Subject) + " فاکتور " + rec.DocumentNumber + " — " + StatusText(rec.Status) + " (از کارپوشه)");
                    }
                }
            }
            return changed;
        }

        private static IEnumerable<List<T>> Chunks<T>(List<T> list, int size)
        {
            // For example, 120 items in chunks of 50 give lists of 50, 50 and 20.
            for (var i = 0; i < list.Count; i += size) yield return list.GetRange(i, Math.Min(size, list.Count - i));
        }

        /// <summary>
        /// Empty status strings are stored as NULL.
        /// </summary>
        private static void SaveCarpoosheh(SendRecord r)
        {
            BellaVan.Core.Db.Read(db => db.ExecuteCommand(
                "UPDATE dbo.TblMoadianInvoice SET InvoiceStatus = NULLIF({0}, N''), Article6 = NULLIF({1}, N''), CarpoosheAt = {2} WHERE MoadianID = {3}",
                r.InvoiceStatus ?? "", r.Article6 ?? "", r.CarpoosheAt ?? DateTime.Now, r.MoadianID));
        }

        /// <summary>
        /// Reads the claims segment of a three-part signed token and compares its taxId with the
        /// record's tax id. A token that does not have three parts, a missing claim, or any parsing
        /// exception all return true, so no mismatch warning is added.
        /// </summary>
        private static bool SignMatches(string sign, SendRecord rec)
        {
            try
            {
                var parts = sign.Split('.');
                if (parts.Length != 3) return true;
                var claims = JObject.Parse(Encoding.UTF8.GetString(MoadianCrypto.FromBase64Url(parts[1])));
                var id = MoadianApi.Str(claims["taxId"]);
                return string.IsNullOrEmpty(id) || string.Equals(id, rec.TaxID, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception) { return true; }
        }

        /// <summary>به‌روزرسانی وضعیت کارپوشه صورتحساب‌های تأییدشده</summary>
        public static InquiryResult RefreshCarpoosheh(IEnumerable<PanelRow> only, Action<string> progress)
        {
            // Refreshes the status fields of accepted records: the given rows' LastSuccess with a
            // tax id, or otherwise the newest 500 stored Success records created in the last 90
            // days. When the answer has an error, its upper-cased text replaces invoiceStatus.
            // Record Status is never changed here. Offline throws, and other failures become
            // problems.
            EnsureSchema();
            var records = only != null
                ? only.Select(r => r.LastSuccess).Where(r => r != null && !string.IsNullOrEmpty(r.TaxID)).ToList()
                : BellaVan.Core.Db.Read(db => db.ExecuteQuery<SendRecord>(
                    "SELECT TOP 500 " + RecordColumns + " FROM dbo.TblMoadianInvoice WHERE Status = 2 AND CreatedAt >= {0} ORDER BY MoadianID DESC",
                    DateTime.Now.AddDays(-90)).ToList());
            var result = new InquiryResult { Checked = records.Count };
            if (records.Count == 0) return result;
            if (progress != null) progress("پرسیدن وضعیت " + records.Count + " صورتحساب در کارپوشه...");
            using (var api = CreateApi(LoadSettings()))
            {
                foreach (var chunk in Chunks(records, 50))
                {
                    var r = api.InquiryInvoiceStatus(chunk.Select(x => x.TaxID));
                    if (!r.Ok)
                    {
                        if (r.Failure == ApiFailure.Offline) throw new InvalidOperationException(r.Message);
                        result.Problems.Add(r.Message);
                        continue;
                    }
                    var data = r.Json;
                    if (data == null || data.Type != JTokenType.Array) continue;
                    foreach (var item in (JArray)data)
                    {
                        var taxId = (MoadianApi.Str(item["taxId"]) ?? "").Trim();
                        var rec = chunk.FirstOrDefault(x => string.Equals(x.TaxID, taxId, StringComparison.OrdinalIgnoreCase));
                        if (rec == null) continue;
                        var error = MoadianApi.Str(item["error"]);
                        var status = !string.IsNullOrEmpty(error) ? error.ToUpperInvariant() : MoadianApi.Str(item["invoiceStatus"]);
                        var article6 = MoadianApi.Str(item["article6Status"]);
                        // Counted before the values are overwritten. A null and an empty string
                        // count as different.
                        if (rec.InvoiceStatus != status || rec.Article6 != article6) result.Changed++;
                        rec.InvoiceStatus = status;
                        rec.Article6 = article6;
                        rec.CarpoosheAt = DateTime.Now;
                        SaveCarpoosheh(rec);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps one uid-inquiry item onto the record. SUCCESS marks it Success and checks the
        /// signature. FAILED marks it Failed. TIMEOUT only queues the record for the tax-id query.
        /// NOT_FOUND fails only an Unknown record that was sent more than 10 minutes ago. Any other
        /// non-empty status moves Unknown to Pending. Returns true when the status changed.
        /// </summary>
        private static bool ApplyInquiry(MoadianApi api, SendRecord rec, JToken item, List<SendRecord> timedOut)
        {
            var previous = rec.Status;
            var status = (MoadianApi.Str(item["status"]) ?? "").ToUpperInvariant();
            var reference = MoadianApi.Str(item["referenceNumber"]);
            var data = item["data"];
            var errors = Messages(data != null && data.Type == JTokenType.Object ? data["error"] : null);
            var warnings = Messages(data != null && data.Type == JTokenType.Object ? data["warning"] : null);
            if (status == "SUCCESS")
            {
                rec.Status = (byte)Status.Success;
                var sign = MoadianApi.Str(item["sign"]);
                // A false result adds a warning, and a true result also compares the signed tax
                // id. Any other result adds no warning.
                var verified = api.VerifyResponseSign(sign);
                if (verified == false)
                    warnings.Add("امضای پاسخ سازمان با کلید عمومی سازمان تأیید نشد.");
                else if (verified == true && !SignMatches(sign, rec))
                    warnings.Add("شماره مالیاتی داخل پاسخ امضاشده با این صورتحساب یکی نیست.");
            }
            else if (status == "FAILED") rec.Status = (byte)Status.Failed;
            else if (status == "TIMEOUT") timedOut.Add(rec);
            else if (status == "NOT_FOUND")
            {
                if (rec.Status == (byte)Status.Unknown && (DateTime.Now - (rec.SentAt ?? rec.CreatedAt)).TotalMinutes > 10)
                    { rec.Status = (byte)Status.Failed; errors.Add("درخواست به سامانه مودیان نرسیده بود؛ دوباره بفرستید."); }
            }
            else if (status.Length > 0 && rec.Status == (byte)Status.Unknown) rec.Status = (byte)Status.Pending;
            if (!string.IsNullOrEmpty(reference)) rec.ReferenceNumber = reference;
            // New errors replace the stored text. Success without errors clears it, and other
            // statuses keep the earlier text.
            if (errors.Count > 0) rec.Errors = string.Join(Environment.NewLine, errors);
            else if (rec.Status == (byte)Status.Success) rec.Errors = null;
            if (warnings.Count > 0) rec.Warnings = string.Join(Environment.NewLine, warnings);
            rec.CheckedAt = DateTime.Now;
            Update(rec);
            if (previous != rec.Status)
                clsAuditLog.Write("نتیجه سامانه مودیان", "سامانه مودیان", rec.TaxID, SubjectText(rec.Subject) + " فاکتور " + rec.DocumentNumber + " — " + StatusText(rec.Status) + (rec.Errors != null ? " — " + rec.Errors : ""));
            return previous != rec.Status;
        }

        /// <summary>
        /// Flattens an error or warning array. Objects give code plus message, or code plus detail,
        /// and other items use their text. Anything that is not an array gives an empty list.
        /// </summary>
        private static List<string> Messages(JToken list)
        {
            var result = new List<string>();
            if (list == null || list.Type != JTokenType.Array) return result;
            foreach (var e in (JArray)list)
                result.Add(e.Type == JTokenType.Object
                    ? MoadianApi.Join(MoadianApi.Str(e["code"]), MoadianApi.Str(e["message"]) ?? MoadianApi.Str(e["detail"]))
                    : e.ToString());
            return result;
        }

        /// <summary>
        /// SendPayment accepts only these values, compared case-insensitively, and stores them
        /// upper-cased.
        /// </summary>
        public static readonly string[] PaymentMethods = { "CASH", "POS", "CARD", "TRANSFER", "INTERNET", "CHEQUE", "BARTER", "OTHER" };
        
        /// <summary>
        /// An unknown method is shown as it was given, and null shows as "".
        /// </summary>
        public static string PaymentMethodText(string method)
        {
            switch ((method ?? "").ToUpperInvariant())
            {
                case "CASH": return "وجه نقد";
                case "POS": return "دستگاه پوز";
                case "CARD": return "کارت به کارت";
                case "TRANSFER": return "انتقال به حساب";
                case "INTERNET": return "درگاه پرداخت اینترنتی";
                case "CHEQUE": return "چک";
                case "BARTER": return "تهاتر";
                case "OTHER": return "دیگر";
                default: return method ?? "";
            }
        }

        
        /// <summary>
        /// Maps TblMoadianPayment by column name. UserID is not selected.
        /// </summary>
        public sealed class PaymentRecord
        {
            public long PaymentID { get; set; }
            public long MoadianID { get; set; }
            public string TaxID { get; set; }
            public long Amount { get; set; }
            public DateTime PaidAt { get; set; }
            public string Method { get; set; }
            public string TerminalNumber { get; set; }
            public string ReferenceNumber { get; set; }
            public byte Status { get; set; }
            public string Errors { get; set; }
            public DateTime CreatedAt { get; set; }
        }

        
        /// <summary>
        /// PaymentUnknown and any other value show the unknown text.
        /// </summary>
        public static string PaymentStatusText(byte status)
        {
            switch (status)
            {
                case PaymentAccepted: return "ثبت شد";
                case PaymentRejected: return "رد شد";
                default: return "نامعلوم";
            }
        }

        /// <summary>
        /// Calls fiscal information and then server information, and returns the first failure
        /// message with ok false. On success, it adds the taxpayer name when the lookup gives one,
        /// and says whether the memory's economic code matches the digits in the settings.
        /// Configuration errors from CreateApi are thrown, not returned.
        /// </summary>
        public static string TestConnection(MoadianSettings s, out bool ok)
        {
            ok = false;
            using (var api = CreateApi(s))
            {
                var info = api.FiscalInformation();
                if (!info.Ok) return info.Message;
                var server = api.ServerInformation();
                if (!server.Ok) return server.Message;
                ok = true;
                var sb = new System.Text.StringBuilder("اتصال برقرار است.");
                if (info.Json != null && info.Json.Type == JTokenType.Object)
                {
                    var o = (JObject)info.Json;
                    var code = MoadianApi.Str(o["economicCode"]);
                    var status = MoadianApi.Str(o["fiscalStatus"]);
                    if (!string.IsNullOrEmpty(code))
                    {
                        var tp = api.Taxpayer(code);
                        var name = tp.Ok && tp.Json != null ? MoadianApi.Str(tp.Json["nameTrade"]) : null;
                        if (!string.IsNullOrEmpty(name)) sb.Append("\nنام مودی: " + name);
                        sb.Append("\nشماره اقتصادی حافظه: " + code);
                        if (clsSayad.Digits(s.EconomicCode) != code) sb.Append(" (با شماره اقتصادی تنظیمات یکی نیست)");
                    }
                    if (!string.IsNullOrEmpty(status)) sb.Append("\nوضعیت حافظه: " + status);
                }
                return sb.ToString();
            }
        }
    }
}
