/*
 * Reads bank-slip images through a lazily built OCR engine, then matches the slip's parties
 * against stored people and the business's own bank accounts. Matching builds normalized keys with
 * SideKeys and checks a learning table (TblBankSlipKey) first. LearnKeys fills that table and
 * ForgetKeys prunes it. After the table come numbers stored on file, then names. All SQL here goes
 * through Run, which creates the learning table once per connection string and runs outside any
 * ambient transaction. FindDuplicate looks for earlier documents by tracking code, or else by
 * person, day and amount. ApiRead chains reading, matching and the duplicate check into one JSON
 * reply for mobile callers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using BellaVan.Core;
using BellaVan.ReceiptOcr;

namespace BellaVan.Classes.BankSlip
{
    /// <summary>
    /// «خواندن هوشمند» — فیش بانکی را می‌خواند و فرم را پر می‌کند.
    /// </summary>
    internal static class clsBankSlip
    {
        /// <summary>
        /// Serializes Warm, so concurrent callers see and start at most one loading task at a time.
        /// </summary>
        private static readonly object gate = new object();
        /// <summary>
        /// Shared engine-loading task: null until the first successful Warm call, and replaced by
        /// Warm after it faults.
        /// </summary>
        private static Task<ReceiptOcrEngine> loading;

        /// <summary>
        /// Values stored in the Kind column of TblBankSlipKey. The same key text can point to a
        /// different target per kind. MatchPerson passes 1 and MatchOwnBank passes 2 as literals,
        /// which equal KindPerson and KindBank.
        /// </summary>
        public const byte KindPerson = 1;
        public const byte KindBank = 2;
        public const byte KindSender = 3;

        /// <summary>فایل نمونه‌های حرف‌ها، کنار برنامه.</summary>
        public static string BankFile =>
            Path.Combine(Application.StartupPath, "Ocr", "glyphs.bank");

        /// <summary>پوشه‌ی یادگیری — در پوشه‌ی کاربر.</summary>
        public static string LearnFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "iHesab", "ReceiptOcr");

        /// <summary>اگر موتور آماده نباشد، دلیلش را برای پیام خطا می‌گوید.</summary>
        public static string NotReadyReason()
        {
            // Only the glyph bank file is checked. Warm, Read and ApiRead treat any non-null
            // return as "not ready" and use the text as the error message.
            if (!File.Exists(BankFile))
                return "فایل نمونه‌های فیش‌خوان (Ocr\\glyphs.bank) کنار برنامه نیست؛ برنامه را دوباره نصب کنید.";
            return null;
        }

        /// <summary>موتور را یک بار در پس‌زمینه می‌سازد.</summary>
        public static Task<ReceiptOcrEngine> Warm()
        {
            lock (gate)
            {
                // A faulted task is dropped so the next call retries the load. A running or
                // completed task is reused as is.
                if (loading == null || loading.IsFaulted)
                {
                    // Returns null instead of a task when the bank file is missing, so every
                    // caller must null-check before using the result.
                    if (NotReadyReason() != null) return null;
                    // The exe and data paths are resolved on the calling thread and captured by
                    // the lambda, before the background task starts.
                    var exe = clsOcr.FindExe();
                    var data = clsOcr.FindData();
                    // The engine is built on the thread pool. The stream is disposed as soon as
                    // the constructor returns, so the constructor has to finish reading the
                    // stream.
                    loading = Task.Run(() =>
                    {
                        using (var stream = File.OpenRead(BankFile))
                            return new ReceiptOcrEngine(stream, exe, data, LearnFolder);
                    });
                }
                // Every caller gets the same task instance while it is running or after it
                // succeeds.
                return loading;
            }
        }

        /// <summary>
        /// Blocks on engine.Result until loading ends. A failed load surfaces from Result as an
        /// AggregateException; a missing bank file becomes an InvalidOperationException carrying
        /// the reason text.
        /// </summary>
        public static ReceiptResult Read(string imagePath)
        {
            var engine = Warm();
            if (engine == null)
                throw new InvalidOperationException(NotReadyReason());
            return engine.Result.Read(imagePath);
        }

        /// <summary>اصلاح کاربر را به موتور یاد می‌دهد؛ فقط وقتی موتور آماده است.</summary>
        public static void LearnCorrection(ReceiptResult result, string fieldKey, string correctValue)
        {
            try
            {
                var engine = Warm();
                // Teaches only when loading has already completed without fault, so this never
                // blocks. Corrections made while the engine is loading, or after a failed load,
                // are dropped. Any exception is logged, not thrown.
                if (engine != null && engine.IsCompleted && !engine.IsFaulted)
                    engine.Result.Learn(result, fieldKey, correctValue);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "یادگیری فیش‌خوان");
            }
        }

        // ---------------------------------------------------------------
        //  تنظیم‌های خودِ فیش‌خوان — کنار یادگیری
        // ---------------------------------------------------------------

        private static string SettingsFile =>
            Path.Combine(LearnFolder, "settings.txt");

        /// <summary>
        /// True when the settings file holds a line that reads exactly "toman=1" after trimming.
        /// ApiRead then divides slip amounts, which are in rial, by 10.
        /// </summary>
        public static bool AppInToman
        {
            get
            {
                try
                {
                    // A missing file or any read error yields false, meaning rial.
                    return File.Exists(SettingsFile)
                        && File.ReadAllLines(SettingsFile).Any(l => l.Trim() == "toman=1");
                }
                catch (Exception) { return false; }
            }
            set
            {
                try
                {
                    // The setter creates the folder and then overwrites the whole file with a
                    // single line, so any other lines in it are lost. Write failures are ignored,
                    // so the value may silently not persist.
                    Directory.CreateDirectory(LearnFolder);
                    File.WriteAllText(SettingsFile, "toman=" + (value ? "1" : "0"),
                        Encoding.UTF8);
                }
                catch (Exception) { }
            }
        }

        // ---------------------------------------------------------------
        //  کلید تطبیق
        // ---------------------------------------------------------------

        public static string Digits(string s)
        {
            // Null gives "". After RoFold.Fold, only ASCII '0'–'9' survive; for example "12-34 5"
            // gives "12345".
            var sb = new StringBuilder();
            foreach (char c in RoFold.Fold(s ?? ""))
                if (c >= '0' && c <= '9') sb.Append(c);
            return sb.ToString();
        }

        /// <summary>
        /// Titles removed from the start of a name before keying. They are compared after
        /// clsSearchWords.Fold, the same fold applied to the name itself.
        /// </summary>
        private static readonly string[] NamePrefixes =
            { "اقای", "آقای", "خانم", "سرکارخانم", "جناب" };

        /// <summary>نام = فقط حرف‌ها، نرمال‌شده؛ عنوان‌های آغاز نام (آقای …) کنار می‌روند.</summary>
        public static string NameKey(string s)
        {
            var k = clsSearchWords.Fold(RoFold.Fold(s ?? "")).Trim();
            // Each title is tried once, in array order, and must be followed by a space. A title
            // written directly against the name, with no space, is not removed.
            foreach (var prefix in NamePrefixes)
                if (k.StartsWith(clsSearchWords.Fold(prefix) + " "))
                    k = k.Substring(prefix.Length).Trim();
            var sb = new StringBuilder();
            // Only letters are kept, so spaces, digits and punctuation vanish. Two spellings that
            // differ only in spacing give the same key.
            foreach (char c in k)
                if (char.IsLetter(c)) sb.Append(c);
            return sb.ToString();
        }

        /// <summary>کلیدهای یک سمتِ فیش: کارت، شبا، حساب و در صورت خواست نام.</summary>
        public static List<string> SideKeys(ReceiptResult r, string side, bool withName)
        {
            var keys = new List<string>();
            // A card key needs exactly 16 characters after removing spaces only. A number written
            // with dashes therefore has a different length and produces no card key.
            string card = (r.Get(side + "Card") ?? "").Replace(" ", "");
            if (card.Length == 16) keys.Add("card:" + card);
            string sheba = Digits(r.Get(side + "Sheba"));
            // A sheba key needs exactly 24 digits after Digits strips everything else.
            if (sheba.Length == 24) keys.Add("sheba:" + sheba);
            string account = (r.Get(side + "Account") ?? "").Replace(" ", "");
            // An account key needs at least 6 digits and no '/'. It keeps all non-space
            // characters, such as dashes, rather than only the digits.
            if (Digits(account).Length >= 6 && !account.Contains("/"))
                keys.Add("acct:" + account);
            if (withName)
            {
                string name = NameKey(r.Get(side + "Name"));
                // Names that reduce to fewer than 4 letters produce no key.
                if (name.Length >= 4) keys.Add("name:" + name);
            }
            // Keys come out in the order card, sheba, account, name. MatchOwnBank tries them in
            // that order, and MatchPerson keeps that order for the number keys.
            return keys;
        }

        /// <summary>شماره‌ی فیش با شماره‌ی ذخیره‌شده: برابر، یا یکی پایانِ شبای دیگری.</summary>
        public static bool SameNumber(string slipDigits, string savedDigits)
        {
            // Both sides need at least 6 digits; identical digit strings always match.
            if (slipDigits.Length < 6 || savedDigits.Length < 6) return false;
            if (slipDigits == savedDigits) return true;
            // Suffix rule: a 24-digit sheba matches a shorter number of at least 8 digits that it
            // ends with. A sheba ending "0012345678" matches a saved "0012345678", but a 7-digit
            // saved "2345678" never matches this way.
            if (slipDigits.Length == 24 && savedDigits.Length >= 8
                && slipDigits.EndsWith(savedDigits))
                return true;
            // Same suffix rule with the roles swapped: the saved number is the 24-digit sheba.
            if (savedDigits.Length == 24 && slipDigits.Length >= 8
                && savedDigits.EndsWith(slipDigits))
                return true;
            return false;
        }

        /// <summary>شماره‌ی ستاره‌دار فیش با شماره‌ی کامل: آغاز و پایانِ پیدا باید بخوانند.</summary>
        public static bool MaskedMatch(string masked, string full)
        {
            // Spaces and dashes are removed so the length comparison below uses the same form as
            // the unbroken full number.
            masked = (masked ?? "").Replace(" ", "").Replace("-", "");
            // Without a '*' this is not a masked number, and a full number under 8 characters is
            // rejected.
            if (!masked.Contains("*") || full.Length < 8) return false;
            int a = masked.IndexOf('*');
            int b = masked.LastIndexOf('*');
            // head is the digits before the first star and tail the digits after the last.
            // Everything between them is treated as hidden.
            string head = Digits(masked.Substring(0, a));
            string tail = Digits(masked.Substring(b + 1));
            // Needs at least 6 visible digits and exactly the full number's length. For example,
            // "123456******7890" (16 characters) matches a 16-digit number starting 123456 and
            // ending 7890.
            if (head.Length + tail.Length < 6 || masked.Length != full.Length)
                return false;
            return full.StartsWith(head) && full.EndsWith(tail);
        }

        // ---------------------------------------------------------------
        //  جدول یادگیری
        // ---------------------------------------------------------------

        /// <summary>بیرون از تراکنشِ جاری اجرا می‌شود و جدول را در صورت نبود می‌سازد.</summary>
        private static void Run(Action<SqlConnection> work)
        {
            // Suppress keeps these commands out of any ambient transaction, so learning reads and
            // writes neither join nor roll back with the caller's transaction.
            using (new System.Transactions.TransactionScope(
                System.Transactions.TransactionScopeOption.Suppress))
            using (var connection = new SqlConnection(clsPublic.strConnectionString))
            {
                connection.Open();
                // Under the lock, the CREATE check runs once per process for each connection
                // string; a null connection string is recorded as "".
                lock (ensured)
                    if (!ensured.Contains(clsPublic.strConnectionString ?? ""))
                    {
                        // The primary key (Kind, KeyText) makes each key text point to a single
                        // target per kind.
                        using (var ensure = new SqlCommand(
                            "IF OBJECT_ID(N'dbo.TblBankSlipKey', N'U') IS NULL " +
                            "CREATE TABLE dbo.TblBankSlipKey (Kind TINYINT NOT NULL, " +
                            "KeyText NVARCHAR(120) NOT NULL, TargetID BIGINT NOT NULL, " +
                            "Hits INT NOT NULL, LastUsed DATETIME NOT NULL, " +
                            "CONSTRAINT PK_TblBankSlipKey PRIMARY KEY (Kind, KeyText))",
                            connection))
                            ensure.ExecuteNonQuery();
                        ensured.Add(clsPublic.strConnectionString ?? "");
                    }
                // work gets the already-open connection, which is disposed when work returns or
                // throws.
                work(connection);
            }
        }

        /// <summary>
        /// Connection strings whose learning table has already been checked in this process;
        /// guarded by locking on the set itself.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();

        /// <summary>متن خوانای یک کلید برای نمایش.</summary>
        public static string DescribeKey(string key)
        {
            // Text without a colon is returned unchanged, and null becomes "".
            int colon = (key ?? "").IndexOf(':');
            if (colon < 0) return key ?? "";
            string type = key.Substring(0, colon), rest = key.Substring(colon + 1);
            // tail is the last four characters, or the whole rest when it is shorter.
            string tail = rest.Length > 4 ? rest.Substring(rest.Length - 4) : rest;
            switch (type)
            {
                case "card":
                    // The first four characters are shown only when the number has at least 10.
                    // For "card:1234567812345678" this shows "1234…5678" after the card label.
                    return "کارت " + (rest.Length >= 10 ? rest.Substring(0, 4) + "…" : "") + tail;
                case "sheba":
                    return "شبا …" + tail;
                case "acct":
                    return "حساب …" + tail;
                case "name":
                    // Name keys display a fixed label rather than the stored letters.
                    return "نام روی فیش";
                default:
                    return key;
            }
        }

        /// <summary>از حافظه می‌پرسد.</summary>
        public static Dictionary<string, KeyHit> LoadKeys(byte kind, IEnumerable<string> keys)
        {
            var found = new Dictionary<string, KeyHit>();
            // Empty keys are dropped and duplicates collapsed. An empty list returns an empty
            // dictionary without opening a connection.
            var list = keys.Where(k => !string.IsNullOrEmpty(k)).Distinct().ToList();
            if (list.Count == 0) return found;
            try
            {
                Run(c =>
                {
                    using (var cmd = new SqlCommand())
                    {
                        cmd.Connection = c;
                        var names = new List<string>();
                        // One parameter per key (@k0, @k1, …) keeps the IN list parameterized for
                        // any number of keys.
                        for (int i = 0; i < list.Count; i++)
                        {
                            names.Add("@k" + i);
                            cmd.Parameters.Add("@k" + i, SqlDbType.NVarChar, 120).Value = Cut(list[i]);
                        }
                        cmd.Parameters.Add("@kind", SqlDbType.TinyInt).Value = kind;
                        cmd.CommandText = "SELECT KeyText, TargetID, Hits FROM dbo.TblBankSlipKey " +
                            "WHERE Kind = @kind AND KeyText IN (" + string.Join(",", names) + ")";
                        // Results are keyed by the stored KeyText, which is the Cut form, and
                        // carry the target id and hit count.
                        using (var rd = cmd.ExecuteReader())
                            while (rd.Read())
                                found[rd.GetString(0)] =
                                    new KeyHit { Target = rd.GetInt64(1), Hits = rd.GetInt32(2) };
                    }
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن یادگیری فیش‌خوان"); }
            // After a failure (logged, not thrown) the caller gets whatever rows were read before
            // it, possibly none.
            return found;
        }

        /// <summary>کلیدها را به هدف می‌بندد؛ همان هدف دوباره شمارش را بالا می‌برد.</summary>
        public static void LearnKeys(byte kind, IEnumerable<string> keys, long targetId)
        {
            // A target of zero or less is ignored, so no key is ever bound to an unresolved
            // target.
            if (targetId <= 0) return;
            var list = keys.Where(k => !string.IsNullOrEmpty(k)).Distinct().ToList();
            if (list.Count == 0) return;
            try
            {
                Run(c =>
                {
                    // Upsert per key: update first, insert if no row changed. Relearning the same
                    // target raises Hits; a new target resets it. Target 5 with Hits 3 relearned
                    // as 5 gives Hits 4, while relearned as 7 gives target 7 with Hits 1.
                    foreach (var key in list)
                        using (var cmd = new SqlCommand(
                            "UPDATE dbo.TblBankSlipKey SET TargetID = @t, " +
                            "Hits = CASE WHEN TargetID = @t THEN Hits + 1 ELSE 1 END, " +
                            "LastUsed = GETDATE() WHERE Kind = @kind AND KeyText = @k; " +
                            "IF @@ROWCOUNT = 0 INSERT INTO dbo.TblBankSlipKey (Kind, KeyText, TargetID, Hits, LastUsed) " +
                            "VALUES (@kind, @k, @t, 1, GETDATE())", c))
                        {
                            cmd.Parameters.Add("@kind", SqlDbType.TinyInt).Value = kind;
                            cmd.Parameters.Add("@k", SqlDbType.NVarChar, 120).Value = Cut(key);
                            cmd.Parameters.Add("@t", SqlDbType.BigInt).Value = targetId;
                            cmd.ExecuteNonQuery();
                        }
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ذخیره‌ی یادگیری فیش‌خوان"); }
        }

        /// <summary>کلیدهای داده‌شده را از حافظه پاک می‌کند.</summary>
        public static int ForgetKeys(byte kind, IEnumerable<string> keys)
        {
            // Sums the rows actually deleted. If a command fails midway, keys deleted before the
            // failure stay deleted and their count is still returned.
            int removed = 0;
            var list = keys.Where(k => !string.IsNullOrEmpty(k)).Distinct().ToList();
            if (list.Count == 0) return 0;
            try
            {
                Run(c =>
                {
                    foreach (var key in list)
                        using (var cmd = new SqlCommand(
                            "DELETE FROM dbo.TblBankSlipKey WHERE Kind = @kind AND KeyText = @k", c))
                        {
                            cmd.Parameters.Add("@kind", SqlDbType.TinyInt).Value = kind;
                            cmd.Parameters.Add("@k", SqlDbType.NVarChar, 120).Value = Cut(key);
                            removed += cmd.ExecuteNonQuery();
                        }
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "پاک کردن حافظه‌ی فیش‌خوان"); }
            return removed;
        }

        /// <summary>ستون 120 کاراکتر است.</summary>
        private static string Cut(string s)
        {
            // The key column is NVARCHAR(120), so longer text is truncated to fit. Callers pass
            // non-empty keys only.
            return s.Length <= 120 ? s : s.Substring(0, 120);
        }

        /// <summary>کلیدهای طرفِ پرداخت، بی کلیدهای طرف دیگر و بی شماره‌های حساب‌های خودمان.</summary>
        public static List<string> PayerKeys(ReceiptResult r, bool receipt, IEnumerable<OwnBank> ours)
        {
            // For a receipt the payer is the slip's source side and the counterparty its
            // destination; for a payment the two are swapped.
            string payer = receipt ? "source" : "dest", counterparty = receipt ? "dest" : "source";
            var ownNumbers = new List<string>();
            // Our own numbers are the Jari values of our banks that have at least 6 digits; a null
            // list contributes none.
            foreach (var b in ours ?? new List<OwnBank>())
                if (Digits(b.Jari).Length >= 6) ownNumbers.Add(Digits(b.Jari));
            // Counterparty keys are built without names, so a name key is never dropped by the
            // check below.
            var theirs = new HashSet<string>(SideKeys(r, counterparty, withName: false));
            var keys = new List<string>();
            foreach (var key in SideKeys(r, payer, withName: true))
            {
                // A key that appears on both sides of the slip identifies neither party, so it is
                // skipped.
                if (theirs.Contains(key)) continue;
                string digits = Digits(key.Substring(key.IndexOf(':') + 1));
                // Name keys are always kept. A number key is dropped when SameNumber ties it to
                // any of our own accounts, so our own account is never learned as the payer's.
                if (key.StartsWith("name:") || !ownNumbers.Any(m => SameNumber(digits, m)))
                    keys.Add(key);
            }
            return keys;
        }

        /// <summary>طرفِ پرداخت برای نمایش: «نام   •   کارت/شبا/حساب».</summary>
        public static string PayerText(ReceiptResult r, bool receipt)
        {
            // Uses the same payer side as PayerKeys: source for a receipt, destination for a
            // payment.
            string side = receipt ? "source" : "dest";
            var parts = new List<string>();
            if (r.Get(side + "Name").Length > 0) parts.Add(r.Get(side + "Name"));
            // The first non-empty value among card, sheba and account, in that order.
            string number = FirstOf(r, side + "Card", side + "Sheba", side + "Account");
            if (number.Length > 0) parts.Add(number);
            return string.Join("   •   ", parts);
        }

        // ---------------------------------------------------------------
        //  فیش‌های قبلی
        // ---------------------------------------------------------------

        /// <summary>سندهای قبلی با همان کد پیگیری؛ وگرنه سندهای همان شخص، همان روز و همان مبلغ.</summary>
        public static SlipDuplicate FindDuplicate(IEnumerable<string> codes, decimal amount,
            bool receipt, long personId, DateTime? date)
        {
            var result = new SlipDuplicate();
            try
            {
                // Codes are normalized by clsPayTracking.Normalize; results shorter than 4
                // characters are skipped and duplicate codes collapsed.
                foreach (var code in codes.Select(c => clsPayTracking.Normalize(c))
                                          .Where(c => c.Length >= 4).Distinct())
                    foreach (var d in clsPayTracking.FindPrevious(code, amount, 0))
                        if (!result.Docs.Any(x => x.AccountID == d.AccountID))
                        {
                            result.Docs.Add(d);
                            result.Exact = true;
                            if (result.Code.Length == 0) result.Code = code;
                        }
                // The fallback search runs only when no tracking code matched and the person, the
                // date and a positive amount are all known.
                if (result.Exact || personId <= 0 || date == null || amount <= 0) return result;
                byte exist = 1;
                // Account type 8 is a receipt document and 9 a payment, matching the labels used
                // in DescribeDoc.
                byte type = (byte)(receipt ? 8 : 9);
                // Half-open window covering the whole slip day: from midnight up to the next
                // midnight.
                DateTime from = date.Value.Date, to = from.AddDays(1);
                // The fallback replaces Docs and leaves Exact false, so callers can tell a
                // same-code hit from a same-person, same-day, same-amount hit.
                result.Docs = Db.Read(db => db.ExecuteQuery<clsPayTracking.Previous>(
                    "SELECT ta.AccountID, ta.CustomerID, ta.DocumentNumber, ta.AccountType, ta.AccountDate,\n" +
                    "       COALESCE(c.CustomerName, N'') AS CustomerName, N'' AS TargetName, d.PayReceiptID, d.Creditor AS Amount, N'' AS TrackingCode\n" +
                    "FROM dbo.TblAccount ta\n" +
                    "JOIN dbo.TblAccountDetails d ON d.AccountID = ta.AccountID\n" +
                    "LEFT JOIN dbo.TblCustomer c ON c.CustomerID = ta.CustomerID\n" +
                    "WHERE ta.Recycle = {0} AND ta.CustomerID = {1} AND ta.AccountType = {2} AND ta.AccountDate >= {3} AND ta.AccountDate < {4}\n" +
                    "  AND d.PayReceiptID = 1 AND d.Creditor = {5} AND d.Debit = 0\n" +
                    "ORDER BY ta.DocumentNumber", exist, personId, type, from, to, amount).ToList());
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی فیش تکراری"); }
            // Errors are logged, and whatever was collected before the error is returned.
            return result;
        }

        /// <summary>«سند دریافت شماره … | تاریخ … | نام | مبلغ …»</summary>
        public static string DescribeDoc(clsPayTracking.Previous p)
        {
            // Type 8 and 9 get their own labels; any other account type gets the general
            // accounting label.
            string kind = p.AccountType == 8 ? "دریافت"
                        : p.AccountType == 9 ? "پرداخت" : "حسابداری";
            // The amount is formatted with invariant thousands separators and no decimals; 1250000
            // becomes "1,250,000".
            return "سند " + kind + " شماره " + p.DocumentNumber
                + " ‏|‏ تاریخ " + Jalali(p.AccountDate)
                + " ‏|‏ " + (p.CustomerName ?? "").Trim()
                + " ‏|‏ مبلغ " + p.Amount.ToString("#,0", CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------
        //  پیدا کردن شخص و حسابِ بانکیِ خود
        // ---------------------------------------------------------------

        /// <summary>فهرست اشخاص فعال برای انتخاب.</summary>
        public static List<PersonOption> Persons()
        {
            // Returns only rows with Recycle 0, CustomerTypeCode 1 and Active null or 1, sorted by
            // name. On error the list may be partial or empty.
            var list = new List<PersonOption>();
            try
            {
                Run(c =>
                {
                    using (var cmd = new SqlCommand(
                        "SELECT CustomerID, ISNULL(CustomerName, N''), CAST(ISNULL(CustomerCod, 0) AS NVARCHAR(30)), ISNULL(CustomerMob, N'') " +
                        "FROM dbo.TblCustomer WHERE Recycle = 0 AND CustomerTypeCode = 1 AND ISNULL(Active, 1) = 1 ORDER BY CustomerName", c))
                    using (var rd = cmd.ExecuteReader())
                        while (rd.Read())
                            list.Add(new PersonOption
                            {
                                Id = rd.GetInt64(0),
                                Name = rd.GetString(1).Trim(),
                                Code = rd.GetString(2),
                                Mobile = rd.GetString(3).Trim()
                            });
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "لیست اشخاص برای فیش‌خوان"); }
            return list;
        }

        /// <summary>شخصِ طرف فیش: از حافظه، سپس از شماره‌ی ثبت‌شده، سپس از نامِ یکتا.</summary>
        public static SlipMatch MatchPerson(ReceiptResult r, bool receipt)
        {
            // For a receipt the person is on the source side, the one who paid; for a payment they
            // are on the destination side.
            string side = receipt ? "source" : "dest";
            try
            {
                // ۱) حافظه — کلیدهای شماره پیش از نام
                var wanted = SideKeys(r, side, withName: true);
                var found = LoadKeys(kind: 1, keys: wanted);
                // OrderBy is stable, so number keys keep their card, sheba, account order and name
                // keys are tried last.
                foreach (var key in wanted.OrderBy(k => k.StartsWith("name:") ? 1 : 0))
                    if (found.TryGetValue(key, out KeyHit hit))
                    {
                        // A learned target is used only if PersonName still returns a non-empty
                        // name; otherwise the next key is tried.
                        var name = PersonName(hit.Target);
                        if (name.Length > 0)
                            return new SlipMatch { Id = hit.Target, Name = name,
                                Source = "learned", Hits = hit.Hits,
                                Via = DescribeKey(key) };
                    }

                // ۲) شماره‌ای که در پرونده‌ی یک شخص ثبت است
                var people = LoadPersons();
                // Raw field texts are kept rather than digits, because MaskedMatch needs the
                // stars.
                var numbers = new List<string>();
                foreach (string suffix in new[] { "Card", "Sheba", "Account" })
                {
                    string v = r.Get(side + suffix);
                    if (v.Length > 0) numbers.Add(v);
                }
                // A person matches when their stored AccountNumber has at least 6 digits and any
                // slip number equals it, is suffix-related by SameNumber, or masked-matches it.
                var byNumber = people
                    .Where(p => Digits(p.Account) is string saved && saved.Length >= 6
                        && numbers.Any(n => SameNumber(Digits(n), saved)
                            || MaskedMatch(n, saved)))
                    .ToList();
                // Exactly one distinct person is required. Two people sharing a matching number
                // give no number match, and the code falls through to the name step.
                if (byNumber.Select(p => p.Id).Distinct().Count() == 1)
                    return new SlipMatch { Id = byNumber[0].Id, Name = byNumber[0].Name,
                        Source = "number", Via = "شماره ثبت‌شده در پرونده‌ی شخص" };

                // ۳) نام، فقط وقتی یکتا است
                string nameKey = NameKey(r.Get(side + "Name"));
                // The name step also requires the slip name key to have at least 4 letters, and
                // succeeds only when exactly one stored name has the same key.
                if (nameKey.Length >= 4)
                {
                    var byName = people.Where(p => NameKey(p.Name) == nameKey).ToList();
                    if (byName.Count == 1)
                        return new SlipMatch { Id = byName[0].Id, Name = byName[0].Name,
                            Source = "name", Via = "نام روی فیش" };
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیدا کردن شخص فیش"); }
            // Null when no step decides. It is also null on any error, including errors from
            // LoadPersons, which has no catch of its own.
            return null;
        }

        /// <summary>
        /// Minimal customer row used only for number and name matching.
        /// </summary>
        private sealed class PersonRow
        {
            public long Id;
            public string Name = "";
            public string Account = "";
        }

        /// <summary>
        /// Same filter as Persons but unsorted and including AccountNumber. Exceptions propagate to
        /// the caller.
        /// </summary>
        private static List<PersonRow> LoadPersons()
        {
            var rows = new List<PersonRow>();
            Run(c =>
            {
                using (var cmd = new SqlCommand(
                    "SELECT CustomerID, ISNULL(CustomerName, N''), ISNULL(AccountNumber, N'') " +
                    "FROM dbo.TblCustomer WHERE Recycle = 0 AND CustomerTypeCode = 1 AND ISNULL(Active, 1) = 1", c))
                using (var rd = cmd.ExecuteReader())
                    while (rd.Read())
                        rows.Add(new PersonRow
                        {
                            Id = rd.GetInt64(0),
                            Name = rd.GetString(1),
                            Account = rd.GetString(2)
                        });
            });
            return rows;
        }

        /// <summary>بانک‌های خودمان (نوع رسمی) که به یک حساب بسته شده‌اند.</summary>
        public static List<OwnBank> OwnBanks()
        {
            // Only rows with Recycle 0, a Type of 0 or null, and positive BankId and CustomerID
            // are returned, ordered by BankId.
            var banks = new List<OwnBank>();
            try
            {
                Run(c =>
                {
                    using (var cmd = new SqlCommand(
                        "SELECT BankId, CustomerID, ISNULL(BankName, N''), ISNULL(Jari, N'') " +
                        "FROM dbo.TblBank WHERE Recycle = 0 AND ISNULL(Type, 0) = 0 " +
                        "AND BankId > 0 AND CustomerID > 0 ORDER BY BankId", c))
                    using (var rd = cmd.ExecuteReader())
                        while (rd.Read())
                            banks.Add(new OwnBank
                            {
                                BankId = rd.GetInt32(0),
                                CustomerId = rd.GetInt64(1),
                                Name = rd.GetString(2),
                                Jari = rd.GetString(3)
                            });
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "لیست بانک‌ها برای فیش‌خوان"); }
            return banks;
        }

        /// <summary>
        /// Has no Recycle or Active filter. A missing row or an error yields "", which MatchPerson
        /// treats as "target gone".
        /// </summary>
        public static string PersonName(long id)
        {
            string name = "";
            try
            {
                Run(c =>
                {
                    using (var cmd = new SqlCommand(
                        "SELECT CustomerName FROM dbo.TblCustomer WHERE CustomerID = @id", c))
                    {
                        cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                        // ExecuteScalar returns null when no row exists; Convert.ToString turns
                        // both null and DBNull into "".
                        name = Convert.ToString(cmd.ExecuteScalar()) ?? "";
                    }
                });
            }
            catch (Exception) { }
            return name;
        }

        /// <summary>بانکِ خودمان در فیش: از حافظه، از شماره، از نام بانک، یا تنها بانک.</summary>
        public static SlipMatch MatchOwnBank(ReceiptResult r, bool receipt, List<OwnBank> banks)
        {
            // Our bank is the receiving side for a receipt (destination) and the paying side for a
            // payment (source), the opposite of the person's side.
            string side = receipt ? "dest" : "source";
            // With no banks, returns null without touching the database.
            if (banks == null || banks.Count == 0) return null;
            try
            {
                var keys = SideKeys(r, side, withName: false);

                var found = LoadKeys(kind: 2, keys: keys);
                foreach (var key in keys)
                    if (found.TryGetValue(key, out KeyHit hit))
                    {
                        // The learned bank id must still be in the list passed in; otherwise the
                        // next key is tried.
                        var b = banks.FirstOrDefault(x => x.BankId == hit.Target);
                        if (b != null)
                            return new SlipMatch { Id = b.BankId, Name = b.Title,
                                Source = "learned", Hits = hit.Hits, Via = DescribeKey(key) };
                    }

                var numbers = new List<string>();
                foreach (string suffix in new[] { "Card", "Sheba", "Account" })
                {
                    string v = r.Get(side + suffix);
                    if (v.Length > 0) numbers.Add(v);
                }
                // Same number tests as the person step, against each bank's Jari of at least 6
                // digits; exactly one bank must match.
                var matches = banks.Where(b =>
                    Digits(b.Jari) is string saved && saved.Length >= 6
                    && numbers.Any(n => SameNumber(Digits(n), saved)
                        || MaskedMatch(n, saved))).ToList();
                if (matches.Count == 1)
                    return new SlipMatch { Id = matches[0].BankId, Name = matches[0].Title,
                        Source = "number" };

                // شماره‌ی کامل فیش با هیچ بانکِ شماره‌دار نخواند؛ فقط بانک‌های بی‌شماره می‌مانند
                bool slipHasFull = numbers.Any(n => !n.Contains("*") && Digits(n).Length >= 8);
                var free = banks.Where(b => !slipHasFull || Digits(b.Jari).Length < 6).ToList();

                string bankText = r.Get(side + "Bank");
                if (bankText.Length > 1)
                {
                    // Containment is tested either way, e.g. slip key "abcbranch" contains stored
                    // key "abc". If the slip text keys to "", every candidate matches and the step
                    // succeeds only when one candidate remains.
                    string key = NameKey(bankText);
                    var byName = free.Where(b => NameKey(b.Name).Contains(key)
                        || (NameKey(b.Name).Length > 1 && key.Contains(NameKey(b.Name)))).ToList();
                    if (byName.Count == 1)
                        return new SlipMatch { Id = byName[0].BankId, Name = byName[0].Title,
                            Source = "bankName" };
                }
                // The single-bank fallback needs exactly one bank overall, and that bank must have
                // survived the filter above.
                if (banks.Count == 1 && free.Count == 1)
                    return new SlipMatch { Id = banks[0].BankId, Name = banks[0].Title,
                        Source = "single" };
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیدا کردن حساب بانکی فیش"); }
            return null;
        }

        // ---------------------------------------------------------------
        //  API برای موبایل: image (base64) + receipt → خوانش، تطبیق و فیش تکراری
        // ---------------------------------------------------------------

        public static JObject ApiRead(JObject data, short userId)
        {
            // Checks run in order: user state, permission to create either a receipt or a payment,
            // engine readiness, then the input itself.
            string problem = BellaVan.Classes.Mobile.clsMobileCommands.UserProblem(userId);
            if (problem != null) throw new UnauthorizedAccessException(problem);
            var access = clsAccess.For(userId);
            if (!access.Can("doc.receipt.new") && !access.Can("doc.pay.new"))
                throw new UnauthorizedAccessException("اجازه‌ی ثبت دریافت یا پرداخت را ندارید.");
            string reason = NotReadyReason();
            if (reason != null) throw new ArgumentException(reason);
            // A null data leaves image null and throws just below, so data is non-null from here
            // on.
            string image = data == null ? null : (string)data["image"];
            if (string.IsNullOrWhiteSpace(image))
                throw new ArgumentException("تصویر فیش (image به base64) را بفرستید.");
            // For a data URL, only the text after the first comma is decoded.
            int comma = image.IndexOf(',');
            if (image.StartsWith("data:", StringComparison.OrdinalIgnoreCase) && comma > 0)
                image = image.Substring(comma + 1);
            byte[] bytes;
            try { bytes = Convert.FromBase64String(image.Trim()); }
            catch (FormatException) { throw new ArgumentException("image باید base64 باشد."); }
            // The limit applies to the decoded bytes: 6 × 1024 × 1024 = 6,291,456.
            if (bytes.Length > 6 * 1024 * 1024)
                throw new ArgumentException("تصویر بزرگ‌تر از ۶ مگابایت است.");
            // Defaults to a receipt when the field is missing or JSON null. Otherwise the token is
            // cast to bool, which throws for non-boolean values.
            bool receipt = data["receipt"] == null || data["receipt"].Type == JTokenType.Null
                          || (bool)data["receipt"];

            // A GUID-based name keeps concurrent calls apart. The file is deleted in finally even
            // when reading or matching fails.
            string path = Path.Combine(Path.GetTempPath(),
                "ihesab_slipapi_" + Guid.NewGuid().ToString("N") + ".img");
            try
            {
                File.WriteAllBytes(path, bytes);
                ReceiptResult result;
                // Any ArgumentException from reading is reported as an unsupported image format.
                try { result = Read(path); }
                catch (ArgumentException) { throw new ArgumentException("تصویر خوانده نشد (فقط JPEG، PNG، BMP یا TIFF)."); }

                var json = result.ToJson();
                // The "lines" entry is removed before the result goes into the reply.
                json.Remove("lines");
                var person = MatchPerson(result, receipt);
                var bank = MatchOwnBank(result, receipt, OwnBanks());
                json["match"] = new JObject
                {
                    { "personId", person != null ? (JToken)person.Id : null },
                    { "personName", person != null ? person.Name : "" },
                    { "personSource", person != null ? person.Source : "" },
                    { "bankId", bank != null ? (JToken)bank.Id : null },
                    { "bankTitle", bank != null ? bank.Name : "" },
                    { "bankSource", bank != null ? bank.Source : "" }
                };

                // مبلغ فیش ریالی است؛ اگر برنامه تومانی باشد تبدیل می‌شود
                decimal rialValue = (decimal)(result.AmountRial ?? 0);
                // In toman mode the rial amount is divided by 10 and rounded with decimal's
                // default to-even rule: 125,005 becomes 12,500 and 125,015 becomes 12,502. A
                // missing amount becomes 0, which skips FindDuplicate's fallback.
                decimal amount = AppInToman
                    ? Math.Round(rialValue / 10, 0) : rialValue;
                // Both tracking and reference codes are searched. An unmatched person (id 0) or an
                // unusable date also skips the same-day fallback.
                var duplicate = FindDuplicate(
                    new[] { result.Get("tracking"), result.Get("reference") },
                    amount, receipt,
                    person != null ? person.Id : 0,
                    SlipDate(result.Get("date")));
                json["duplicate"] = new JObject
                {
                    { "found", duplicate.Docs.Count > 0 },
                    { "exact", duplicate.Exact },
                    { "documents", new JArray(duplicate.Docs.Select(d => new JObject
                        {
                            { "accountId", d.AccountID },
                            { "documentNumber", d.DocumentNumber },
                            { "date", Jalali(d.AccountDate) },
                            { "customer", (d.CustomerName ?? "").Trim() },
                            { "amount", d.Amount }
                        })) }
                };
                // The reply holds the read fields plus the "match" and "duplicate" objects.
                return json;
            }
            finally { try { File.Delete(path); } catch (Exception) { } }
        }

        /// <summary>شرح ردیف: نوع فیش، «بابت …» و شماره‌ی طرفِ پرداخت.</summary>
        public static string RowDescription(ReceiptResult r, bool receipt)
        {
            var parts = new List<string>();
            if (r.KindTitle.Length > 0) parts.Add(r.KindTitle);
            string description = r.Get("description");
            // A description is added only when it is longer than one character.
            if (description.Length > 1) parts.Add("بابت " + description);
            string side = receipt ? "source" : "dest";
            string number = FirstOf(r, side + "Card", side + "Sheba", side + "Account");
            // The prefix depends on direction: receipt rows name the payer's number as "from" and
            // payment rows as "to".
            if (number.Length > 0) parts.Add((receipt ? "از " : "به ") + number);
            return string.Join(" - ", parts);
        }

        /// <summary>
        /// Returns the first non-empty value in argument order, or "" when all are empty.
        /// </summary>
        private static string FirstOf(ReceiptResult r, params string[] keys)
        {
            foreach (string key in keys)
            {
                string v = r.Get(key);
                if (v.Length > 0) return v;
            }
            return "";
        }

        /// <summary>تاریخ فیش، فقط وقتی منطقی است (نه آینده، نه پیش از ۲۰۰۰).</summary>
        public static DateTime? SlipDate(string jalali)
        {
            // Accepted only when the Jalali text converts, the date is no later than tomorrow, and
            // the year is 2001 or later. A date converting to year 2000 returns null.
            if (ReceiptResult.TryGregorian(jalali, out DateTime d)
                && d <= DateTime.Today.AddDays(1) && d.Year > 2000)
                return d;
            return null;
        }

        public static string Jalali(DateTime d)
        {
            // Formats a date as a Persian-calendar date: four-digit year, two-digit month and
            // two-digit day, separated by '/'.
            var pc = new PersianCalendar();
            return pc.GetYear(d).ToString("0000") + "/"
                 + pc.GetMonth(d).ToString("00") + "/"
                 + pc.GetDayOfMonth(d).ToString("00");
        }
    }
}
