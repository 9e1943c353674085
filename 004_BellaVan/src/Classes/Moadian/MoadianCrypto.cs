/*
 * Holds the cryptography behind the tax system's requests, with no external crypto library beyond
 * .NET's RSA, AES and X509 types. Keys and certificates arrive as PEM, bare Base64 or PFX; Pem
 * strips the armour and the nested Der reader walks the ASN.1 to build RSAParameters, while the
 * Der writers rebuild PKCS#1 and SubjectPublicKeyInfo for newly generated keys. SignJws and
 * VerifyJws produce and check compact RS256 tokens. EncryptJwe wraps a fresh AES key for the
 * server and encrypts with the hand-written Gcm class. TaxId and Verhoeff build the invoice
 * identifier; every method is static and shares only the read-only tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Moadian
{
    /// <summary>
    /// Cryptography of the tax system: RSA keys and certificates in PEM, DER or PFX, the signed
    /// request (JWS, RS256, certificate in x5c and the signing time in sigT), the encrypted
    /// invoice (JWE, RSA-OAEP-256 with A256GCM), the tax id with its Verhoeff check digit, and a
    /// new key pair with its certificate request.
    /// </summary>
    public static class MoadianCrypto
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // ------------------------------------------------------------------ Base64url

        public static string ToBase64Url(byte[] data)
        {
            // Base64url drops the padding and swaps the two URL-unsafe symbols; bytes FB FF give
            // "+/8=", which becomes "-_8".
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        public static byte[] FromBase64Url(string text)
        {
            string s = (text ?? "").Replace('-', '+').Replace('_', '/');
            // Restores the padding that ToBase64Url removed: a remainder of 2 needs "==" and 3
            // needs "=", so "-_8" (length 3) becomes "+/8=". A remainder of 1 is left alone and
            // Convert rejects it.
            switch (s.Length % 4) { case 2: s += "=="; break; case 3: s += "="; break; }
            return Convert.FromBase64String(s);
        }

        // ------------------------------------------------------------------ Tax id

        /// <summary>Whole days from 1970-01-01 UTC to a time given in Unix milliseconds.</summary>
        public static long DaysPastEpoch(long unixMilliseconds)
        {
            // Floor rather than truncation keeps times before the epoch on the earlier day: -1 ms
            // gives day -1, and 172,800,000 ms gives day 2.
            return (long)Math.Floor(unixMilliseconds / 86400000.0);
        }

        /// <summary>
        /// The 22-character tax id: memory id, days since the epoch (5 hex digits), the serial
        /// (10 hex digits) and a Verhoeff check digit over their decimal form.
        /// </summary>
        public static string TaxId(string memoryId, long invoiceTimeMs, long serial)
        {
            string id = (memoryId ?? "").Trim().ToUpperInvariant();
            long days = DaysPastEpoch(invoiceTimeMs);
            // The visible part is the upper-cased memory id, the day count as at least 5 hex
            // digits and the serial as at least 10 hex digits. With a 6-character memory id, these
            // plus the check digit make 22 characters.
            string initial = id + days.ToString("X").PadLeft(5, '0') + serial.ToString("X").PadLeft(10, '0');
            var numeric = new StringBuilder();
            // The check digit is computed over a decimal rendering in which letters become their
            // character codes. For example, "A1B2C3" becomes "651662673".
            foreach (char c in id)
                numeric.Append(char.IsDigit(c) ? c.ToString() : ((int)c).ToString());
            // The day count and serial go into the check string in decimal, padded to 6 and 12
            // digits. Day 19000 (hex 04A38 in the id) adds "019000", and serial 255 (hex
            // 00000000FF) adds "000000000255".
            numeric.Append(days.ToString().PadLeft(6, '0'));
            numeric.Append(serial.ToString().PadLeft(12, '0'));
            return (initial + Verhoeff(numeric.ToString())).ToUpperInvariant();
        }

        private static readonly int[,] VerD =
        {
            { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, { 1, 2, 3, 4, 0, 6, 7, 8, 9, 5 }, { 2, 3, 4, 0, 1, 7, 8, 9, 5, 6 },
            { 3, 4, 0, 1, 2, 8, 9, 5, 6, 7 }, { 4, 0, 1, 2, 3, 9, 5, 6, 7, 8 }, { 5, 9, 8, 7, 6, 0, 4, 3, 2, 1 },
            { 6, 5, 9, 8, 7, 1, 0, 4, 3, 2 }, { 7, 6, 5, 9, 8, 2, 1, 0, 4, 3 }, { 8, 7, 6, 5, 9, 3, 2, 1, 0, 4 },
            { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 }
        };
        private static readonly int[,] VerP =
        {
            { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, { 1, 5, 7, 6, 2, 8, 3, 0, 9, 4 }, { 5, 8, 0, 3, 7, 9, 6, 1, 4, 2 },
            { 8, 9, 1, 6, 0, 4, 3, 5, 2, 7 }, { 9, 4, 5, 3, 1, 2, 6, 8, 7, 0 }, { 4, 2, 8, 6, 5, 7, 3, 9, 0, 1 },
            { 2, 7, 9, 3, 8, 0, 6, 4, 1, 5 }, { 7, 0, 4, 6, 9, 1, 3, 2, 5, 8 }
        };
        private static readonly int[] VerInv = { 0, 4, 3, 2, 1, 5, 6, 7, 8, 9 };

        /// <summary>The Verhoeff check digit of a string of decimal digits.</summary>
        public static int Verhoeff(string digits)
        {
            // Verhoeff walks the digits from the rightmost, permuting each digit by its position
            // (i + 1) mod 8 through VerP and folding it into c through VerD. The inverse of the
            // final c is the check digit. Tracing "236" gives c = 3, 1, 2 and the result 3; an
            // empty string returns 0. Any character outside '0' to '9' indexes outside the tables.
            int c = 0;
            for (int i = 0; i < digits.Length; i++)
                c = VerD[c, VerP[(i + 1) % 8, digits[digits.Length - 1 - i] - '0']];
            return VerInv[c];
        }

        // ------------------------------------------------------------------ Keys and certificates

        private static byte[] Pem(string text, out string label)
        {
            // The label is the text between "-----BEGIN " (11 characters) and the next "-----",
            // and the body runs up to "-----END". Text with no BEGIN marker is treated as bare
            // Base64, and all whitespace is removed before decoding.
            label = null;
            string t = (text ?? "").Trim();
            int begin = t.IndexOf("-----BEGIN ", StringComparison.Ordinal);
            if (begin >= 0)
            {
                int labelEnd = t.IndexOf("-----", begin + 11, StringComparison.Ordinal);
                label = t.Substring(begin + 11, labelEnd - begin - 11);
                int end = t.IndexOf("-----END", labelEnd, StringComparison.Ordinal);
                t = t.Substring(labelEnd + 5, end - labelEnd - 5);
            }
            return Convert.FromBase64String(new string(t.Where(ch => !char.IsWhiteSpace(ch)).ToArray()));
        }

        /// <summary>An RSA private key in PEM (PKCS#1 "RSA PRIVATE KEY" or PKCS#8 "PRIVATE KEY").</summary>
        public static RSA ReadPrivateKey(string pem)
        {
            string label;
            byte[] der = Pem(pem, out label);
            // A PKCS#1 key is a sequence of version, modulus, public exponent, private exponent,
            // two primes, two exponents and the coefficient. That is why index 0 is skipped and
            // nine children are required.
            var top = Der.Read(der, 0).Children();
            // PKCS#8 wraps the PKCS#1 key: version, algorithm, OCTET STRING.
            if (top.Count >= 3 && top[1].Tag == 0x30 && top[2].Tag == 0x04)
                top = Der.Read(top[2].Value, 0).Children();
            if (top.Count < 9) throw new CryptographicException("ساختار کلید خصوصی RSA شناخته نشد.");
            var p = new RSAParameters
            {
                Modulus = top[1].Unsigned(), Exponent = top[2].Unsigned(), D = top[3].Unsigned(),
                P = top[4].Unsigned(), Q = top[5].Unsigned(), DP = top[6].Unsigned(), DQ = top[7].Unsigned(), InverseQ = top[8].Unsigned()
            };
            // RSAParameters needs D as long as the modulus and the CRT values at half that length,
            // but Unsigned strips leading zeros. With a 2048-bit key, size is 256 and half is 128,
            // so a 127-byte prime gets one zero byte in front.
            int size = p.Modulus.Length, half = (size + 1) / 2;
            p.D = Pad(p.D, size); p.P = Pad(p.P, half); p.Q = Pad(p.Q, half);
            p.DP = Pad(p.DP, half); p.DQ = Pad(p.DQ, half); p.InverseQ = Pad(p.InverseQ, half);
            RSA rsa = NewRsa();
            rsa.ImportParameters(p);
            return rsa;
        }

        /// <summary>An RSA public key: PEM or bare Base64 of SubjectPublicKeyInfo or of PKCS#1.</summary>
        public static RSA ReadPublicKey(string text)
        {
            string label;
            byte[] der = Pem(text, out label);
            var top = Der.Read(der, 0).Children();
            // A SubjectPublicKeyInfo is an algorithm sequence followed by a BIT STRING. The first
            // byte of the BIT STRING counts unused bits and is skipped to reach the inner PKCS#1
            // modulus and exponent. Any other shape is read directly as modulus then exponent.
            if (top.Count == 2 && top[0].Tag == 0x30 && top[1].Tag == 0x03)
            {
                byte[] bits = top[1].Value;
                top = Der.Read(bits.Skip(1).ToArray(), 0).Children();
            }
            RSA rsa = NewRsa();
            rsa.ImportParameters(new RSAParameters { Modulus = top[0].Unsigned(), Exponent = top[1].Unsigned() });
            return rsa;
        }

        public static X509Certificate2 ReadCertificate(string text)
        {
            string label;
            return new X509Certificate2(Pem(text, out label));
        }

        public static X509Certificate2 ReadPfx(byte[] pfx, string password)
        {
            // Exportable lets the private key be read back out of the certificate. EphemeralKeySet
            // keeps the loaded key in memory instead of the machine's key store. A null password
            // is passed as "".
            return new X509Certificate2(pfx, password ?? "", X509KeyStorageFlags.Exportable | X509KeyStorageFlags.EphemeralKeySet);
        }

        /// <summary>Whether the certificate's public key is the public half of this private key.</summary>
        public static bool KeyMatches(RSA key, X509Certificate2 certificate)
        {
            if (key == null || certificate == null) return false;
            RSA pub = certificate.GetRSAPublicKey();
            if (pub == null) return false;
            // Only the public halves are exported and compared, so a match means the certificate's
            // modulus and exponent equal the key's.
            var a = key.ExportParameters(false);
            var b = pub.ExportParameters(false);
            return a.Modulus.SequenceEqual(b.Modulus) && a.Exponent.SequenceEqual(b.Exponent);
        }

        /// <summary>A new 2048-bit key pair and the certificate request for the given subject.</summary>
        public sealed class GeneratedKeys
        {
            /// <summary>
            /// Each property holds PEM text with "\n" line endings, as written by ToPem.
            /// </summary>
            public string PrivateKeyPem { get; set; }
            public string PublicKeyPem { get; set; }
            public string CsrPem { get; set; }
        }

        public static GeneratedKeys GenerateKeys(string subject)
        {
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                // The subject is parsed as an X.500 distinguished-name string. The request is
                // signed by this same key with SHA-256 and PKCS#1 padding.
                var request = new CertificateRequest(new X500DistinguishedName(subject), rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var p = rsa.ExportParameters(true);
                // Rebuilds a PKCS#1 RSAPrivateKey with version 0. Der.Integer turns the single
                // zero byte into the encoding 02 01 00.
                byte[] pkcs1 = Der.Sequence(Der.Integer(new byte[] { 0 }), Der.Integer(p.Modulus), Der.Integer(p.Exponent), Der.Integer(p.D),
                    Der.Integer(p.P), Der.Integer(p.Q), Der.Integer(p.DP), Der.Integer(p.DQ), Der.Integer(p.InverseQ));
                // The public key is wrapped as SubjectPublicKeyInfo: an algorithm identifier made
                // of the given OID bytes and a DER NULL, then a BIT STRING holding the PKCS#1
                // public key.
                byte[] spki = Der.Sequence(Der.Sequence(Der.Oid(new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01 }), new byte[] { 0x05, 0x00 }),
                    Der.BitString(Der.Sequence(Der.Integer(p.Modulus), Der.Integer(p.Exponent))));
                // The key object is disposed when the using block ends, so the returned PEM
                // strings are the only record of the private key.
                return new GeneratedKeys
                {
                    PrivateKeyPem = ToPem("RSA PRIVATE KEY", pkcs1),
                    PublicKeyPem = ToPem("PUBLIC KEY", spki),
                    CsrPem = ToPem("CERTIFICATE REQUEST", request.CreateSigningRequest())
                };
            }
        }

        private static string ToPem(string label, byte[] der)
        {
            string b64 = Convert.ToBase64String(der);
            var sb = new StringBuilder("-----BEGIN " + label + "-----\n");
            // Base64 is cut into lines of at most 64 characters, each ending in "\n"; a
            // 100-character body gives lines of 64 and 36.
            for (int i = 0; i < b64.Length; i += 64) sb.Append(b64.Substring(i, Math.Min(64, b64.Length - i))).Append('\n');
            return sb.Append("-----END " + label + "-----\n").ToString();
        }

        /// <summary>CNG where the platform has it, for RSA-OAEP with SHA-256; else the CSP.</summary>
        private static RSA NewRsa()
        {
            // Any exception from constructing RSACng is caught and RSA.Create is used in its
            // place.
            try { return new RSACng(); }
            catch (Exception) { return RSA.Create(); }
        }

        private static byte[] Pad(byte[] value, int length)
        {
            // Zeros are added on the left, which keeps a big-endian number's value. An array
            // already long enough is returned as is, never shortened.
            if (value.Length >= length) return value;
            var r = new byte[length];
            Buffer.BlockCopy(value, 0, r, length - value.Length, value.Length);
            return r;
        }

        // ------------------------------------------------------------------ JWS

        /// <summary>Compact JWS (RS256) of the payload, with the signer's certificate and the signing time.</summary>
        public static string SignJws(RSA key, string certificateBase64, string payload, DateTime utcNow)
        {
            // The header carries the certificate in x5c and the signing time in whole UTC seconds
            // with a trailing Z. The crit entry names sigT as a header a verifier has to
            // understand.
            var header = new JObject
            {
                { "alg", "RS256" },
                { "x5c", new JArray(certificateBase64 ?? "") },
                { "sigT", utcNow.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") },
                { "typ", "jose" },
                { "crit", new JArray("sigT") },
                { "cty", "text/plain" }
            };
            // The signing input is the Base64url of the compact header JSON and of the payload,
            // joined by a dot. Its ASCII bytes are what SignData hashes.
            string input = ToBase64Url(Encoding.UTF8.GetBytes(header.ToString(Formatting.None))) + "." + ToBase64Url(Encoding.UTF8.GetBytes(payload ?? ""));
            byte[] signature = key.SignData(Encoding.ASCII.GetBytes(input), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return input + "." + ToBase64Url(signature);
        }

        /// <summary>Whether a compact JWS (RS256) was signed with this public key.</summary>
        public static bool VerifyJws(RSA key, string jws)
        {
            try
            {
                // Only the signature over the first two parts is checked; the header's alg, x5c
                // and sigT are not read. Any malformed token or decoding error yields false.
                var parts = (jws ?? "").Split('.');
                if (parts.Length != 3) return false;
                return key.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), FromBase64Url(parts[2]),
                    HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
            catch (Exception) { return false; }
        }

        // ------------------------------------------------------------------ JWE

        /// <summary>Compact JWE of the payload for the server's key: RSA-OAEP-256 key wrap, A256GCM content.</summary>
        public static string EncryptJwe(RSA serverKey, string keyId, string payload)
        {
            var header = new JObject { { "alg", "RSA-OAEP-256" }, { "enc", "A256GCM" }, { "kid", keyId ?? "" } };
            string protectedHeader = ToBase64Url(Encoding.UTF8.GetBytes(header.ToString(Formatting.None)));
            // Each call draws a new 32-byte content key and 12-byte IV. The content key reaches
            // the server only inside the OAEP SHA-256 wrap.
            byte[] cek = new byte[32], iv = new byte[12];
            using (var rng = RandomNumberGenerator.Create()) { rng.GetBytes(cek); rng.GetBytes(iv); }
            byte[] wrapped = serverKey.Encrypt(cek, RSAEncryptionPadding.OaepSHA256);
            byte[] tag;
            // The additional authenticated data is the ASCII of the encoded protected header, so
            // altering the header breaks the tag.
            byte[] cipher = Gcm.Encrypt(cek, iv, Encoding.UTF8.GetBytes(payload ?? ""), Encoding.ASCII.GetBytes(protectedHeader), out tag);
            // The five dot-separated parts are header, wrapped key, IV, ciphertext and tag, in
            // that order.
            return protectedHeader + "." + ToBase64Url(wrapped) + "." + ToBase64Url(iv) + "." + ToBase64Url(cipher) + "." + ToBase64Url(tag);
        }

        /// <summary>AES-GCM (NIST SP 800-38D) with a 96-bit IV and a 128-bit tag.</summary>
        internal static class Gcm
        {
            public static byte[] Encrypt(byte[] key, byte[] iv, byte[] plain, byte[] aad, out byte[] tag)
            {
                using (var aes = Aes.Create())
                {
                    // ECB with no padding on single 16-byte blocks gives the raw AES block
                    // function, from which GCM's counter mode and hash key are built.
                    aes.Mode = CipherMode.ECB;
                    aes.Padding = PaddingMode.None;
                    aes.Key = key;
                    using (var ecb = aes.CreateEncryptor())
                    {
                        // The hash key H is AES of the all-zero block. With a 96-bit IV, J0 is the
                        // IV followed by 00 00 00 01.
                        byte[] h = Block(ecb, new byte[16]);
                        byte[] j0 = new byte[16];
                        Buffer.BlockCopy(iv, 0, j0, 0, 12);
                        j0[15] = 1;
                        byte[] cipher = new byte[plain.Length];
                        byte[] counter = (byte[])j0.Clone();
                        for (int i = 0; i < plain.Length; i += 16)
                        {
                            // The counter is incremented before its first use, so data starts at
                            // counter value 2. J0 itself is kept to encrypt the tag. A final
                            // partial block uses only as many keystream bytes as remain.
                            Increment(counter);
                            byte[] stream = Block(ecb, counter);
                            for (int k = 0; k < 16 && i + k < plain.Length; k++) cipher[i + k] = (byte)(plain[i + k] ^ stream[k]);
                        }
                        byte[] s = Ghash(h, aad, cipher);
                        byte[] e = Block(ecb, j0);
                        tag = new byte[16];
                        // The tag is the GHASH of the AAD and ciphertext XORed with AES(J0).
                        for (int k = 0; k < 16; k++) tag[k] = (byte)(s[k] ^ e[k]);
                        return cipher;
                    }
                }
            }

            private static byte[] Block(ICryptoTransform ecb, byte[] input)
            {
                var output = new byte[16];
                ecb.TransformBlock(input, 0, 16, output, 0);
                return output;
            }

            private static void Increment(byte[] counter)
            {
                // Only the last four bytes count, big-endian, and they wrap within 32 bits: ...00
                // 00 00 FF becomes ...00 00 01 00, and FF FF FF FF becomes 00 00 00 00.
                for (int i = 15; i >= 12; i--) if (++counter[i] != 0) break;
            }

            private static byte[] Ghash(byte[] h, byte[] aad, byte[] cipher)
            {
                byte[] y = new byte[16];
                Action<byte[]> absorb = data =>
                {
                    for (int i = 0; i < data.Length; i += 16)
                    {
                        // XORing only the bytes present treats a short final block as zero-padded,
                        // as GHASH requires.
                        for (int k = 0; k < 16 && i + k < data.Length; k++) y[k] ^= data[i + k];
                        y = Multiply(y, h);
                    }
                };
                absorb(aad);
                absorb(cipher);
                byte[] lengths = new byte[16];
                // The closing block holds the AAD and ciphertext lengths in bits as two 64-bit
                // big-endian numbers. A 10-byte AAD gives 80, stored as 0x50 in byte 7.
                ulong aadBits = (ulong)aad.Length * 8, cipherBits = (ulong)cipher.Length * 8;
                for (int k = 0; k < 8; k++)
                {
                    lengths[7 - k] = (byte)(aadBits >> (8 * k));
                    lengths[15 - k] = (byte)(cipherBits >> (8 * k));
                }
                for (int k = 0; k < 16; k++) y[k] ^= lengths[k];
                return Multiply(y, h);
            }

            /// <summary>Multiplication in GF(2^128) as GCM defines it (bit 0 is the leftmost).</summary>
            private static byte[] Multiply(byte[] x, byte[] y)
            {
                byte[] z = new byte[16];
                byte[] v = (byte[])y.Clone();
                for (int i = 0; i < 128; i++)
                {
                    // Bit i of x is read from the most significant bit of each byte. On each set
                    // bit, the current V is added into Z.
                    if ((x[i / 8] & (0x80 >> (i % 8))) != 0)
                        for (int k = 0; k < 16; k++) z[k] ^= v[k];
                    // V is shifted right one bit across all 16 bytes. If a bit fell off the end,
                    // the result is reduced by XORing the GCM constant R into the first byte.
                    bool lsb = (v[15] & 1) != 0;
                    for (int k = 15; k > 0; k--) v[k] = (byte)((v[k] >> 1) | (v[k - 1] << 7));
                    v[0] >>= 1;
                    if (lsb) v[0] ^= 0xE1;
                }
                return z;
            }
        }

        // ------------------------------------------------------------------ DER

        /// <summary>Just enough DER to read and write RSA keys.</summary>
        internal sealed class Der
        {
            /// <summary>
            /// Tag is the single identifier byte, and Value is a copy of the content bytes without
            /// tag or length.
            /// </summary>
            public byte Tag;
            public byte[] Value;

            public static Der Read(byte[] data, int offset)
            {
                int end;
                return Read(data, offset, out end);
            }

            private static Der Read(byte[] data, int offset, out int end)
            {
                byte tag = data[offset++];
                int length = data[offset++];
                if ((length & 0x80) != 0)
                {
                    // Long-form lengths give the byte count in the low seven bits, followed by
                    // that many big-endian length bytes. For example, 82 01 0A means a length of
                    // 266.
                    int n = length & 0x7F;
                    length = 0;
                    for (int i = 0; i < n; i++) length = (length << 8) | data[offset++];
                }
                var value = new byte[length];
                Buffer.BlockCopy(data, offset, value, 0, length);
                // The end offset points just past the content. Children uses it to step to the
                // next sibling.
                end = offset + length;
                return new Der { Tag = tag, Value = value };
            }

            public List<Der> Children()
            {
                var list = new List<Der>();
                int offset = 0;
                // The content is parsed as back-to-back elements, which is how SEQUENCE members
                // are laid out.
                while (offset < Value.Length)
                {
                    int end;
                    list.Add(Read(Value, offset, out end));
                    offset = end;
                }
                return list;
            }

            /// <summary>An INTEGER's magnitude without the sign byte.</summary>
            public byte[] Unsigned()
            {
                int skip = 0;
                while (skip < Value.Length - 1 && Value[skip] == 0) skip++;
                return Value.Skip(skip).ToArray();
            }

            private static byte[] Encode(byte tag, byte[] value)
            {
                var ms = new MemoryStream();
                ms.WriteByte(tag);
                if (value.Length < 0x80) ms.WriteByte((byte)value.Length);
                else
                {
                    // For lengths of 128 bytes or more, the length's bytes from BitConverter are
                    // reversed and their leading zeros dropped. On a little-endian machine, 256
                    // becomes 01 00 and is written as 82 01 00.
                    var len = Enumerable.Reverse(BitConverter.GetBytes(value.Length)).SkipWhile(b => b == 0).ToArray();
                    ms.WriteByte((byte)(0x80 | len.Length));
                    ms.Write(len, 0, len.Length);
                }
                ms.Write(value, 0, value.Length);
                return ms.ToArray();
            }

            public static byte[] Integer(byte[] magnitude)
            {
                byte[] v = magnitude.SkipWhile(b => b == 0).ToArray();
                if (v.Length == 0) v = new byte[] { 0 };
                // A magnitude whose top bit is set gets a 00 prefix so it reads as positive: 0x80
                // is encoded as 02 02 00 80.
                if ((v[0] & 0x80) != 0) v = new byte[] { 0 }.Concat(v).ToArray();
                return Encode(0x02, v);
            }

            public static byte[] Sequence(params byte[][] parts) { return Encode(0x30, parts.SelectMany(p => p).ToArray()); }
            public static byte[] Oid(byte[] encoded) { return Encode(0x06, encoded); }
            /// <summary>
            /// The leading zero byte states that no bits of the last content byte are unused.
            /// </summary>
            public static byte[] BitString(byte[] content) { return Encode(0x03, new byte[] { 0 }.Concat(content).ToArray()); }
        }
    }
}
