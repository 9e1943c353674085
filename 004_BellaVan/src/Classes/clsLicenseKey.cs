using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BellaVan.Classes
{
    /// <summary>
    /// Soft-lock keys bound to a hardware serial and a machine code.
    ///
    /// Encoding (license key):
    ///   18 digits: UUU DDDDD MMMMMMMMMM
    ///     UUU       = allowed concurrent users, 001-999
    ///     DDDDD     = expiry as days since 2020-01-01
    ///     MMM…(10)  = HMAC-SHA256(secret, serial|machine|users|days) first
    ///                 10 digits
    ///   20 digits: UUU DDDDD LL MMMMMMMMMM
    ///     LL        = feature bits, 01-99
    ///     MMM…(10)  = HMAC-SHA256(secret, serial|machine|users|days|f&lt;LL&gt;)
    ///
    /// The validator accepts Persian/Arabic-Indic digits from a clipboard;
    /// they are mapped back before checking.
    ///
    /// Per-module keys:
    ///   20 digits: FF UUU DDDDD MMMMMMMMMM
    ///     FF        = module id
    ///     UUU       = users, 001-999 (this module's concurrent seats)
    ///     DDDDD     = expiry as days since 2020-01-01
    ///     MMM…(10)  = HMAC-SHA256(secret, serial|machine|m&lt;id&gt;|users|days)
    ///                 first 10 digits
    ///     Grouped in blocks of five digits.
    ///
    /// Lock renewal codes:
    ///   12 digits: HMAC-SHA256(secret, lockrenew|lockSerial|days|anchorEnd)
    ///   first 12 digits, grouped XXXX-XXXX-XXXX.
    /// </summary>
    internal static class clsLicenseKey
    {
        // Secret is shared between the validator (client exe) and the signer tool.
        // It is NOT a security boundary against someone who decompiles the exe —
        // it deters casual sharing by people with the right serial.
        private const string Secret = "SOFTLOCK_SECRET_PLACEHOLDER";

        /// <summary>Upper bound for the UUU field.</summary>
        public const int MaxUsers = 999;

        /// <summary>Upper bound for the LL (feature bits) field.</summary>
        private const int MaxFeatures = 99;

        /// <summary>Serial → 15 digits. Same serial = same digits,
        /// so the displayed machine code is stable across sessions.</summary>
        public static string MachineDigits(string hardwareSerial)
        {
            // The prefix keeps these digits apart from other SHA-256 digests of the same serial.
            // Trim means surrounding whitespace never changes the code.
            using (var sha = SHA256.Create())
            {
                // The first 8 hash bytes are read as a UInt64 and reduced mod 10^15. "D15"
                // left-pads, so the result is always 15 digits, e.g. 42 becomes "000000000000042".
                ulong v = BitConverter.ToUInt64(
                    sha.ComputeHash(Encoding.UTF8.GetBytes("IHesabMachine::" + hardwareSerial.Trim())), 0)
                    % 1000000000000000UL;
                return v.ToString("D15");
            }
        }

        /// <summary>15 digits → grouped display XXXXX-XXXXX-XXXXX.</summary>
        public static string MachineCode(string machineDigits)
        {
            // Expects at least 15 characters; shorter input throws. Example: "012345678901234"
            // becomes "01234-56789-01234".
            return machineDigits.Substring(0, 5) + "-"
                + machineDigits.Substring(5, 5) + "-"
                + machineDigits.Substring(10, 5);
        }

        /// <summary>Clipboard form → 15 canonical digits (grouping, spaces, Persian digits).
        /// Returns null if it is not a machine code.</summary>
        public static string ParseMachineCode(string input)
        {
            // Dashes, spaces and other non-digits are dropped, so the grouped form and its
            // Persian-digit form give the same 15 digits.
            var digits = DigitsOnly(input);
            return digits.Length == 15 ? digits : null;
        }

        /// <summary>Builds a key. users: 1-999, endUtc: last valid day (UTC).
        /// Throws ArgumentOutOfRange outside MaxUsers / the DDDDD window / MaxFeatures.</summary>
        public static string CreateKey(string serial, string machineDigits, int users, DateTime endUtc,
            LicenseFeatures features = LicenseFeatures.None)
        {
            if (users < 1 || users > MaxUsers) throw new ArgumentOutOfRangeException("users");
            // Time of day is dropped, so any instant on the last valid day gives the same key. One
            // day after the epoch gives days = 1, and the 5-digit field allows 0-99999.
            int days = (int)(endUtc.Date - Epoch).TotalDays;
            if (days < 0 || days > 99999) throw new ArgumentOutOfRangeException("endUtc");
            int f = (int)features;
            // LL is two digits, so combined flags above 99 cannot be encoded.
            if (f < 0 || f > MaxFeatures) throw new ArgumentOutOfRangeException("features");
            // No defined feature → pure 18-digit format: keys signed before the
            // feature flags existed stay valid, and reads as "no extras".
            if (f == 0)
            {
                // Example: users 5 and days 1000 give "005" + "01000" + 10 MAC digits, shown as
                // three groups of six.
                string raw18 = users.ToString("D3") + days.ToString("D5") + Mac(serial, machineDigits, users, days, 0);
                return raw18.Substring(0, 6) + "-" + raw18.Substring(6, 6) + "-" + raw18.Substring(12, 6);
            }
            // Same fields plus "D2" flags. The 20 digits are shown as four groups of five, so the
            // grouping alone tells the two formats apart.
            string raw = users.ToString("D3") + days.ToString("D5") + f.ToString("D2")
                + Mac(serial, machineDigits, users, days, f);
            return raw.Substring(0, 5) + "-" + raw.Substring(5, 5) + "-" + raw.Substring(10, 5) + "-" + raw.Substring(15, 5);
        }

        /// <summary>
        /// For callers that ignore features. A 20-digit key is still checked with its flags inside
        /// the MAC.
        /// </summary>
        public static bool TryValidate(string serial, string machineDigits, string key,
            out int users, out DateTime endUtc)
        {
            LicenseFeatures dummy;
            return TryValidate(serial, machineDigits, key, out users, out endUtc, out dummy);
        }

        public static bool TryValidate(string serial, string machineDigits, string key,
            out int users, out DateTime endUtc, out LicenseFeatures features)
        {
            users = 0; endUtc = default(DateTime); features = LicenseFeatures.None;
            // All comparisons are normalized to ASCII digits — the key is usually
            // typed/pasted on a Persian keyboard layout.
            var digits = DigitsOnly(key);
            // Any other length is rejected before parsing, so the Substring calls below always
            // have room.
            if ((digits.Length != 18 && digits.Length != 20) || string.IsNullOrWhiteSpace(serial)) return false;

            int u = int.Parse(digits.Substring(0, 3));
            int d = int.Parse(digits.Substring(3, 5));
            // 18-digit keys predate the feature flags: no LL field, mac is
            // computed without one. 20-digit keys carry flags 01-99.
            int f = digits.Length == 20 ? int.Parse(digits.Substring(8, 2)) : 0;

            // Zero-user keys are meaningless and a 20-digit key must carry at
            // least one flag.
            if (u < 1 || (digits.Length == 20 && f == 0)) return false;

            // The MAC is always the last 10 digits, in both formats.
            string presented = digits.Substring(digits.Length - 10);
            // Users, days and flags are re-signed from the presented values, so changing any field
            // breaks the match.
            if (!FixedEquals(presented, Mac(serial, machineDigits, u, d, f))) return false;

            users = u;
            // Expiry is only decoded here; comparing it with the current date is left to the
            // caller. AddDays(d) inverts the day count made by CreateKey.
            endUtc = Epoch.AddDays(d);
            features = (LicenseFeatures)f;
            return true;
        }

        // ---------------- per-module keys ----------------

        /// <summary>20-digit module key: FF UUU DDDDD MMMMMMMMMM.</summary>
        public static string CreateModuleKey(string serial, string machineDigits,
            LicenseModule module, int users, DateTime endUtc)
        {
            if (users < 1 || users > MaxUsers) throw new ArgumentOutOfRangeException("users");
            int days = (int)(endUtc.Date - Epoch).TotalDays;
            if (days < 0 || days > 99999) throw new ArgumentOutOfRangeException("endUtc");
            int fid = (int)module;
            // The module id must fit the two-digit FF field and cannot be 0. TryValidateModule
            // also requires a defined LicenseModule.
            if (fid < 1 || fid > 99) throw new ArgumentOutOfRangeException("module");
            // The module id leads here, while users lead in the license key. Example: module 2, 10
            // users and 1000 days give "02" + "010" + "01000" + MAC.
            string raw = fid.ToString("D2") + users.ToString("D3") + days.ToString("D5")
                + ModuleMac(serial, machineDigits, fid, users, days);
            return raw.Substring(0, 5) + "-" + raw.Substring(5, 5) + "-"
                + raw.Substring(10, 5) + "-" + raw.Substring(15, 5);
        }

        public static bool TryValidateModule(string serial, string machineDigits, string key,
            out LicenseModule module, out int users, out DateTime endUtc)
        {
            module = 0; users = 0; endUtc = default(DateTime);
            var digits = DigitsOnly(key);
            if (digits.Length != 20 || string.IsNullOrWhiteSpace(serial)) return false;

            int fid = int.Parse(digits.Substring(0, 2));
            int u = int.Parse(digits.Substring(2, 3));
            int d = int.Parse(digits.Substring(5, 5));
            // An undefined module id or zero users fails before any MAC work.
            if (!Enum.IsDefined(typeof(LicenseModule), fid) || u < 1) return false;

            string presented = digits.Substring(10);
            if (!FixedEquals(presented, ModuleMac(serial, machineDigits, fid, u, d))) return false;

            module = (LicenseModule)fid;
            users = u;
            endUtc = Epoch.AddDays(d);
            return true;
        }

        private static string ModuleMac(string serial, string machineDigits, int module, int users, int days)
        {
            // The "m" marker after the machine digits keeps a module MAC message distinct from a
            // license-key message over the same numbers.
            string msg = serial.Trim() + "|" + machineDigits + "|m" + module + "|" + users + "|" + days;
            using (var h = new HMACSHA256(Encoding.UTF8.GetBytes(Secret)))
            {
                ulong v = BitConverter.ToUInt64(h.ComputeHash(Encoding.UTF8.GetBytes(msg)), 0) % 10000000000UL;
                return v.ToString("D10");
            }
        }

        // ---------------- lock renewal codes ----------------
        //
        // A renewal code is bound to the lock serial, the granted days and the
        // anchor end, not to the machine code.

        /// <summary>Mints the code for a lock serial + slab length (1-3660 days).</summary>
        public static string CreateLockRenewalCode(string lockSerial, int days, string anchorEnd)
        {
            if (days < 1 || days > 3660) throw new ArgumentOutOfRangeException("days");
            // The "lockrenew" prefix keeps these digests apart from the "lockg" ones. anchorEnd is
            // trimmed the same way in VerifyLockRenewalCode, so surrounding spaces never change
            // the code.
            string raw = HmacDigits("lockrenew|" + (lockSerial ?? "").Trim() + "|"
                + days + "|" + (anchorEnd ?? "").Trim(), 12);
            return raw.Substring(0, 4) + "-" + raw.Substring(4, 4) + "-" + raw.Substring(8, 4);
        }

        public static bool VerifyLockRenewalCode(string lockSerial, int days, string anchorEnd, string code)
        {
            if (days < 1 || days > 3660 || string.IsNullOrWhiteSpace(lockSerial)) return false;
            var digits = DigitsOnly(code);
            if (digits.Length != 12) return false;
            string expect = HmacDigits("lockrenew|" + lockSerial.Trim() + "|"
                + days + "|" + (anchorEnd ?? "").Trim(), 12);
            // Both strings are 12 ASCII digits at this point.
            return FixedEquals(digits, expect);
        }

        /// <summary>10-digit keyed digest over a lock serial and a day range.</summary>
        public static string LockGuaranteeMac(string lockSerial, string startDay, string endDay)
        {
            return HmacDigits("lockg|" + (lockSerial ?? "").Trim() + "|"
                + (startDay ?? "").Trim() + "|" + (endDay ?? "").Trim(), 10);
        }

        // ---------------- book requests and seals ----------------
        //
        // The seal key below is not the license secret; it lives in the
        // client, so a seal only guards against casual edits.

        private static byte[] bookSealKey;

        private static byte[] BookSealKey()
        {
            if (bookSealKey == null)
            {
                byte[] a = new byte[32];
                byte[] b = new byte[32];
                var k = new byte[32];
                for (int i = 0; i < 32; i++) k[i] = (byte)(a[i] ^ b[(i * 7 + 3) % 32] ^ (byte)(i * 31 + 17));
                using (var sha = SHA256.Create())
                    bookSealKey = sha.ComputeHash(k.Concat(Encoding.UTF8.GetBytes("Book" + "Seal" + '2')).ToArray());
            }
            return bookSealKey;
        }

        /// <summary>Family id + hardware serial → 9-digit request.
        /// Deterministic, so a re-open shows the same request.</summary>
        public static string BookRequestDigits(string familyId, string serial)
        {
            using (var sha = SHA256.Create())
            {
                // Reduced mod 10^9 and padded with "D9", so the request is always 9 digits.
                ulong v = BitConverter.ToUInt64(
                    sha.ComputeHash(Encoding.UTF8.GetBytes("IHesabBookReq::" + (familyId ?? "").Trim().ToUpperInvariant()
                        + "|" + NormalizeSerial(serial))), 0) % 1000000000UL;
                return v.ToString("D9");
            }
        }

        /// <summary>Canonical request form: XXX-XXX-XXX.</summary>
        public static string FormatBookRequest(string digits)
        {
            return digits.Substring(0, 3) + "-" + digits.Substring(3, 3) + "-" + digits.Substring(6, 3);
        }

        /// <summary>Clipboard form may be 9 digits (any digit set) or
        /// 9 digits with dashes; accepts only exactly 9.</summary>
        public static bool TryParseBookRequest(string request, out string digits)
        {
            var d = DigitsOnly(request);
            digits = d.Length == 9 ? d : null;
            return digits != null;
        }

        /// <summary>Book list seal: hex (X2) of HMAC-SHA256(key,
        /// "booklist|{FAMILY}|{canonicalList}").</summary>
        public static string BookSeal(string familyId, string canonicalList)
        {
            using (var h = new HMACSHA256(BookSealKey()))
            {
                var hash = h.ComputeHash(Encoding.UTF8.GetBytes(
                    "booklist|" + (familyId ?? "").Trim().ToUpperInvariant() + "|" + canonicalList));
                var sb = new StringBuilder();
                // Uppercase hex, 64 characters long. A stored seal must be compared in the same
                // case.
                foreach (var x in hash) sb.Append(x.ToString("X2"));
                return sb.ToString();
            }
        }

        /// <summary>Token for book-list writes: the first 16 bytes of
        /// HMAC-SHA256(seal key, "bookwrite|v1").</summary>
        public static byte[] BookWriteToken()
        {
            using (var h = new HMACSHA256(BookSealKey()))
            {
                // The message is fixed, so every call returns the same 16 bytes.
                var hash = h.ComputeHash(Encoding.UTF8.GetBytes("bookwrite|v1"));
                var t = new byte[16];
                Array.Copy(hash, t, 16);
                return t;
            }
        }

        /// <summary>Normalizes a hardware serial for request/check digests:
        /// Persian/Arabic digits folded, spaces stripped, uppercased.</summary>
        public static string NormalizeSerial(string serial)
        {
            // Digits are folded before spaces are stripped, so a serial typed with Persian digits
            // normalizes to the same string as its ASCII form.
            return NormalizeDigits(serial ?? "").Trim().Replace(" ", "").ToUpperInvariant();
        }

        /// <summary>HMACSHA256(secret,data) → first `length` digits of the first UInt64.</summary>
        private static string HmacDigits(string data, int length)
        {
            using (var h = new HMACSHA256(Encoding.UTF8.GetBytes(Secret)))
            {
                // BitConverter reads the first 8 bytes in machine byte order, which is
                // little-endian on Windows x86/x64.
                ulong v = BitConverter.ToUInt64(h.ComputeHash(Encoding.UTF8.GetBytes(data)), 0);
                ulong pow = 1;
                // Callers pass 10 or 12. pow fits a ulong up to length 19.
                for (int i = 0; i < length; i++) pow *= 10;
                v %= pow;
                return v.ToString("D" + length);
            }
        }

        private static string Mac(string serial, string machineDigits, int users, int days, int features)
        {
            // Keys without features sign without a features field, so 18-digit
            // keys stay valid.
            string msg = serial.Trim() + "|" + machineDigits + "|" + users + "|" + days
                + (features == 0 ? "" : "|f" + features);
            using (var h = new HMACSHA256(Encoding.UTF8.GetBytes(Secret)))
            {
                // Reduced mod 10^10 and padded with "D10", so the result always fills the 10-digit
                // MAC field.
                ulong v = BitConverter.ToUInt64(h.ComputeHash(Encoding.UTF8.GetBytes(msg)), 0) % 10000000000UL;
                return v.ToString("D10");
            }
        }

        /// <summary>Constant-time-ish compare so the digits can't be probed byte by byte.</summary>
        private static bool FixedEquals(string a, string b)
        {
            // The length is not secret; in every caller both sides are fixed-width digit strings.
            if (a.Length != b.Length) return false;
            int diff = 0;
            // OR-ing every XOR difference visits all characters, so loop time does not depend on
            // where the first mismatch is.
            for (int i = 0; i < a.Length; i++) diff |= a[i] ^ b[i];
            return diff == 0;
        }

        // ---------------- digit normalization ----------------

        /// <summary>Maps Persian (0x06F0) and Arabic-Indic (0x0660) digits to ASCII.</summary>
        public static string NormalizeDigits(string input)
        {
            var c = (input ?? string.Empty).ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                char ch = c[i];
                // Only U+06F0-06F9 and U+0660-0669 are mapped. Every other character passes
                // through unchanged.
                if (ch >= '\u06F0' && ch <= '\u06F9') c[i] = (char)('0' + (ch - '\u06F0'));
                else if (ch >= '\u0660' && ch <= '\u0669') c[i] = (char)('0' + (ch - '\u0660'));
            }
            return new string(c);
        }

        private static string DigitsOnly(string input)
        {
            // Normalization runs first, so mapped digits reach the char.IsDigit filter as ASCII.
            return new string(NormalizeDigits(input).Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Shared by every DDDDD field. Changing it shifts the expiry of every key already issued.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
