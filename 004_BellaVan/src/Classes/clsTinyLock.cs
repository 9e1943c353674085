using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TINYLib;

namespace BellaVan.Classes
{
    // Access to the Tiny hardware lock: recognises our lock by the salted hash of
    // its SpecialID and reads the lock's data partition.
    internal static class clsTinyLock
    {
        // SHA-256 hex of the salted SpecialID of OUR real lock.
        private const string OurSpecialIdHash =
            "E0381837C69F76476702EC8C69B6418546BF2004336F2F63FA2858E0852A6097";
        private const string SpecialIdSalt = "NorveRex.TinyLock|";

        public const string ForeignLockMessage =
            "این قفل مربوط به نرم افزار حسابداری و انبارداری آی حساب نمی‌باشد.";

        // The read keys are stored masked and unmasked at run time.
        private const string ProgramNameNorveRex = "آیحساب";
        private const string MaskedReadKeyNew = "687E3A8AE27E32DF8FE472F29836960F4F6D0ECBBA3F80E2CD089BA1CD89B00F";   // HID key

        // Read key of older lock boards, still accepted.
        private const string MaskedReadKeyOld = "1C0B3DFE927438ABFBE37D879E37900D4D6E0CCABF4EF695B87998D3B98CB7";   // HID key (alternate boards)

        public static string OcxFileName =>
            Environment.Is64BitProcess ? "TinyX64.ocx" : "Tiny.ocx";

        /// <summary>True when the dongle's SpecialID is the salted hash of OUR real lock.</summary>
        public static bool IsOurLock(TinyPlusCtrlClass lockControl)
        {
            try
            {
                var raw = lockControl.GetTPlusData(EnumTPlusData.eSpecialID);
                string id = raw == null ? string.Empty : raw.ToString().TrimEnd('\0', ' ');
                return MatchesOurSpecialId(id);
            }
            catch (Exception) { return false; }
        }

        internal static bool MatchesOurSpecialId(string id)
        {
            if (string.IsNullOrEmpty(id)) return false;
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(SpecialIdSalt + id));
                var hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash) hex.Append(b.ToString("X2", System.Globalization.CultureInfo.InvariantCulture));
                return string.Equals(hex.ToString(), OurSpecialIdHash, StringComparison.OrdinalIgnoreCase);
            }
        }


        /// <summary>
        /// Whether the partition name stored on the lock matches this application.
        /// Partitions with fewer than five or more than eight fields, and an empty
        /// name, are accepted.
        /// </summary>
        public static bool BelongsToNorveRex(string[] partition)
        {
            if (partition == null || partition.Length < 5 || partition.Length >= 9) return true;
            string name = NormalizeName(partition[4]);
            if (name.Length == 0) return true;
            return name.Contains(ProgramNameNorveRex) || name.Contains("norverex");
        }

        /// <summary>
        /// Whitespace and zero-width marks vanish and the ی/ي and ک/ك variants
        /// collapse; lower-casing keeps a Latin partition name comparable at all.
        /// </summary>
        private static string NormalizeName(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            var normalized = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == '\u200C' || c == '\u200D' || char.IsWhiteSpace(c) || c == '\0') continue;
                if (c == 'ي' || c == 'ى') normalized.Append('ی');
                else if (c == 'ك') normalized.Append('ک');
                else normalized.Append(char.ToLowerInvariant(c));
            }
            return normalized.ToString();
        }

        /// <summary>
        /// Creates the HID lock object; when it cannot be created and the driver
        /// file is missing beside the program, reports that file.
        /// </summary>
        public static TinyClass CreateHid()
        {
            try
            {
                return new TinyClass();
            }
            catch (Exception ex)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, OcxFileName);
                if (!File.Exists(path))
                    throw new FileNotFoundException(
                        "فایل درایور قفل سخت‌افزاری (" + OcxFileName + ") کنار برنامه پیدا نشد.", path, ex);
                throw;
            }
        }

        /// <summary>Reads a hardware key over the dongle HID protocol.</summary>
        public static Reading ReadHid(TinyClass hid, string readHash) =>
            ReadHid(hid, new[] { readHash });

        private static string UnmaskKey(string hex)
        {
            byte[] mask;
            using (var s = SHA256.Create())
                mask = s.ComputeHash(Encoding.UTF8.GetBytes("NorveRex.HidKey|v1"));
            var chars = new char[hex.Length / 2];
            for (int i = 0; i < chars.Length; i++)
                chars[i] = (char)(Convert.ToByte(hex.Substring(i * 2, 2), 16)
                                  ^ mask[i % mask.Length]);
            return new string(chars);
        }

        public static string[] HidReadKeys() => new[]
        {
            UnmaskKey(MaskedReadKeyNew),
            UnmaskKey(MaskedReadKeyOld)
        };

        /// <summary>
        /// Reads a hardware key over the dongle HID protocol, trying each accepted
        /// read key in turn and disconnecting after every failed try.
        /// </summary>
        public static Reading ReadHid(TinyClass hid, string[] readKeys)
        {
            var r = new Reading { Model = "TinyHID" };
            bool found = false;
            foreach (string key in readKeys)
            {
                hid.FirstTinyHID(key);
                if (hid.TinyErrCode == 0) { found = true; break; }
                try { hid.DisconnectFromTinyHID(); }
                catch (Exception) { }
            }
            if (!found) return r;
            if (string.IsNullOrEmpty(hid.GetSerialNumberHID())) return r;
            r.Found = true;
            string rawSpecialId = hid.GetSpecialIDHID();
            string specialId = rawSpecialId == null ? string.Empty : rawSpecialId.TrimEnd('\0', ' ');
            r.Ours = MatchesOurSpecialId(specialId);
            r.ChallengeOk = r.Ours;
            string data = hid.GetDataPartitionHID(0, 1000);
            r.Data = (data == null ? string.Empty : data.TrimEnd('\0')).Split(';');
            return r;
        }


        /// <summary>
        /// Instantiates the control; when it cannot be created and the OCX file is
        /// missing beside the program, reports the file that is needed.
        /// </summary>
        public static TinyPlusCtrlClass Create()
        {
            try
            {
                return new TinyPlusCtrlClass();
            }
            catch (Exception ex)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, OcxFileName);
                if (!File.Exists(path))
                    throw new FileNotFoundException(
                        "فایل درایور قفل سخت‌افزاری (" + OcxFileName + ") کنار برنامه پیدا نشد.", path, ex);
                throw;
            }
        }

        public sealed class Reading
        {
            public bool Found;
            public bool Ours;
            public bool ChallengeOk;
            public string Model = "";
            public string[] Data = new string[0];
        }

    }
}
