/*
 * Checks book authorisation codes: a typed code is normalised and turned back into a 64-byte ECDSA
 * P-256 signature, which Verify checks with the fixed public key against a prefixed payload built
 * from the family and serial. ToCode is the inverse of FromCode, writing the 512 signature bits as
 * 103 base-32 characters. BookGuardState holds a family's registered serials and matches them
 * after normalising both sides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BellaVan.Classes
{
    /// <summary>
    /// Verifies authorisation codes for the book of serials. A code is an ECDSA
    /// P-256 signature over the request digits of a family and serial, written in
    /// a base-32 alphabet in dash-separated groups of five; only the public key
    /// is held in the program.
    /// </summary>
    internal static class clsBookAuth
    {
        private const string PublicX = "n6szFGchaZMu7t7ZtjBPXzJKqmtYhNVz72ePfAPr5RA=";
        private const string PublicY = "Y7a4aXjd81PmYAobw8XvG7Ineo2TSEhLvqI67MAuiX8=";
        internal static byte[] PublicXOverride;
        internal static byte[] PublicYOverride;
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        internal static void PublicKey(out byte[] x, out byte[] y)
        {
            x = Convert.FromBase64String(PublicX);
            y = Convert.FromBase64String(PublicY);
        }

        /// <summary>
        /// The prefix is part of what was signed, so changing it or the encoding makes every issued
        /// code fail.
        /// </summary>
        public static byte[] Payload(string requestDigits) =>
            Encoding.UTF8.GetBytes("bookauth|" + requestDigits);

        public static bool Verify(string familyId, string serial, string code)
        {
            if (string.IsNullOrWhiteSpace(familyId) || string.IsNullOrWhiteSpace(serial)) return false;
            byte[] sig = FromCode(code);
            // Blank ids and any code that does not decode to exactly 64 bytes, the r||s length for
            // P-256, fail before a key is built.
            if (sig == null || sig.Length != 64) return false;
            try
            {
                byte[] x = System.Convert.FromBase64String(PublicX);
                byte[] y = System.Convert.FromBase64String(PublicY);
                var param = new ECParameters { Curve = ECCurve.NamedCurves.nistP256, Q = new ECPoint { X = x, Y = y } };
                // The signature is checked over SHA-256 of the payload; a bad key or any other
                // exception counts as a failed check instead of being thrown.
                using (var ecdsa = ECDsa.Create(param))
                    return ecdsa.VerifyData(Payload(clsLicenseKey.BookRequestDigits(familyId, serial)),
                        sig, HashAlgorithmName.SHA256);
            }
            catch (Exception) { return false; }
        }

        public static string ToCode(byte[] signature)
        {
            var bits = new StringBuilder();
            foreach (byte b in signature) bits.Append(Convert.ToString(b, 2).PadLeft(8, '0'));
            while (bits.Length % 5 != 0) bits.Append('0');
            var code = new StringBuilder();
            for (int i = 0; i < bits.Length; i += 5)
            {
                // A dash goes before every fifth character after the first, so 103 characters come
                // out as 20 groups of five and a last group of three.
                if (i > 0 && (i / 5) % 5 == 0) code.Append('-');
                code.Append(Alphabet[Convert.ToInt32(bits.ToString(i, 5), 2)]);
            }
            return code.ToString();
        }

        private static byte[] FromCode(string code)
        {
            // Case, dashes and spaces are dropped, so any grouping is accepted; letters or digits
            // outside the alphabet fail the next check.
            string s = new string((code ?? "").ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());
            if (s.Length != 103 || s.Any(c => Alphabet.IndexOf(c) < 0)) return null;
            var bits = new StringBuilder();
            foreach (char c in s) bits.Append(Convert.ToString(Alphabet.IndexOf(c), 2).PadLeft(5, '0'));
            var bytes = new byte[64];
            // Only the first 512 of the 515 bits are read; the padding bits are ignored whatever
            // their value.
            for (int i = 0; i < 64; i++) bytes[i] = Convert.ToByte(bits.ToString(i * 8, 8), 2);
            return bytes;
        }
    }


    internal sealed class BookSerial
    {
        public int Id;
        public BookSerialKind Kind;
        public string KindText => Kind == BookSerialKind.Hardware ? "قفل سخت‌افزاری" : "سریال نرم‌افزاری";
        public string Serial = "";
        public string Note = "";
        public DateTime AddedAt;
        public string AddedBy = "";
    }

    internal sealed class BookGuardState
    {
        public BookGuardStatus Status;
        public string FamilyId = "";
        public List<BookSerial> Serials = new List<BookSerial>();
        public bool Contains(string serial)
        {
            string s = clsLicenseKey.NormalizeSerial(serial);
            // An input that normalises to empty never matches, even against a stored serial that
            // is also empty.
            return s.Length > 0 && Serials.Any(x =>
                string.Equals(clsLicenseKey.NormalizeSerial(x.Serial), s, StringComparison.Ordinal));
        }

        public bool Witness;
        public string Message = "";
    }

    internal sealed class BookGuardException : Exception
    {
        public BookGuardException(string message) : base(message) { }
    }
}
