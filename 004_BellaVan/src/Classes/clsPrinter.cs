using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BellaVan.Classes
{
    /// <summary>
    /// Reversible encoding of the values the program keeps in rows, files and the registry:
    /// users' passwords ("id@asnRepname@asnReppassword@asnRep"), service tokens, connection
    /// parts and the book serial. SavePrinterName turns plain text into Base64 and
    /// ReturnPrinterName gives the same text back; the cipher pads with zero characters, which
    /// callers trim with TrimEnd('\0').
    /// </summary>
    public static class clsPrinter
    {
        // AES-256 key and IV derived once from the program's own fixed phrase.
        private static readonly byte[] Key;
        private static readonly byte[] IV;

        static clsPrinter()
        {
            using (SHA256 sha = SHA256.Create())
            {
                Key = sha.ComputeHash(Encoding.UTF8.GetBytes("BellaVan.clsPrinter.Key"));
                byte[] iv = sha.ComputeHash(Encoding.UTF8.GetBytes("BellaVan.clsPrinter.IV"));
                IV = new byte[16];
                Array.Copy(iv, IV, 16);
            }
        }

        private static SymmetricAlgorithm Cipher()
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.Zeros;
            aes.Key = Key;
            aes.IV = IV;
            return aes;
        }

        /// <summary>Encodes plain text; null or empty gives an empty string.</summary>
        public static string SavePrinterName(string plain)
        {
            if (string.IsNullOrEmpty(plain)) return string.Empty;
            byte[] data = Encoding.UTF8.GetBytes(plain);
            using (SymmetricAlgorithm aes = Cipher())
            using (ICryptoTransform enc = aes.CreateEncryptor())
                return Convert.ToBase64String(enc.TransformFinalBlock(data, 0, data.Length));
        }

        /// <summary>
        /// Decodes what SavePrinterName stored. Null, empty or text that is not an encoded value
        /// gives an empty string. The zero padding of the last block is dropped.
        /// </summary>
        public static string ReturnPrinterName(string encoded)
        {
            if (string.IsNullOrEmpty(encoded)) return string.Empty;
            byte[] data;
            try { data = Convert.FromBase64String(encoded.Trim()); }
            catch (FormatException) { return string.Empty; }
            if (data.Length == 0 || data.Length % 16 != 0) return string.Empty;
            using (SymmetricAlgorithm aes = Cipher())
            using (ICryptoTransform dec = aes.CreateDecryptor())
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length)).TrimEnd('\0');
        }
    }

    /// <summary>
    /// The licence properties of the running book: lock serial (PrinterIndexMain) and key
    /// (PrinterIndex1), buyer name, user count, service start date and the guarantee end the
    /// server reported. Filled from the hardware lock or the activated soft lock.
    /// </summary>
    public static class clsPrinterProperty
    {
        public static string PrinterIndexMain { get; set; }
        public static string PrinterIndex1 { get; set; }
        public static string PrinterName { get; set; }
        public static string PrinterPackType { get; set; }
        public static string PrinterDateOfService { get; set; }
        public static DateTime? PrinterDateOfLastService { get; set; }
    }

    /// <summary>Checks a typed password against the encoded TblUser.Password.</summary>
    public static class clsUserPassword
    {
        private const string Separator = "@asnRep";

        private static string[] Parts(TblUser user)
        {
            if (user == null || string.IsNullOrEmpty(user.Password)) return new string[0];
            string plain = clsPrinter.ReturnPrinterName(user.Password).TrimEnd('\0');
            return plain.Split(new[] { Separator }, StringSplitOptions.None);
        }

        /// <summary>True when the stored password part equals the typed one.</summary>
        public static bool Matches(TblUser user, string typed)
        {
            string[] parts = Parts(user);
            return parts.Length >= 3 && parts[2] == (typed ?? "");
        }

        /// <summary>As Matches, and the stored row also names this user's own ID.</summary>
        public static bool MatchesUserOwn(TblUser user, string typed)
        {
            string[] parts = Parts(user);
            return parts.Length >= 3 && parts[0] == user.UserID.ToString() && parts[2] == (typed ?? "");
        }
    }
}
