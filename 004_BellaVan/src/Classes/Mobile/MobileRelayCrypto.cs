using System;
using System.Security.Cryptography;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// The shared secret of a paired phone and the channel built from it. The secret goes to the
    /// phone once, inside the pairing code (Base64url); both sides then derive the same keys, so
    /// what passes through the relay server is sealed (AES-CBC, then HMAC-SHA256 over IV and
    /// cipher text).
    /// </summary>
    internal static class MobileRelayCrypto
    {
        private const int SecretBytes = 32;

        public static byte[] NewSecret()
        {
            byte[] secret = new byte[SecretBytes];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(secret);
            return secret;
        }

        public static string ToBase64Url(byte[] data)
        {
            return Convert.ToBase64String(data ?? new byte[0]).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        public static byte[] FromBase64Url(string text)
        {
            string s = (text ?? "").Replace('-', '+').Replace('_', '/');
            switch (s.Length % 4) { case 2: s += "=="; break; case 3: s += "="; break; }
            return Convert.FromBase64String(s);
        }

        public static Channel Open(byte[] secret)
        {
            if (secret == null || secret.Length == 0) throw new ArgumentException("secret");
            return new Channel(secret);
        }

        internal sealed class Channel
        {
            private readonly byte[] encKey, macKey;

            internal Channel(byte[] secret)
            {
                using (var h = new HMACSHA256(secret))
                {
                    encKey = h.ComputeHash(System.Text.Encoding.ASCII.GetBytes("relay-enc"));
                    macKey = h.ComputeHash(System.Text.Encoding.ASCII.GetBytes("relay-mac"));
                }
            }

            /// <summary>IV (16) + cipher text + tag (32).</summary>
            public byte[] Seal(byte[] plain)
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = encKey;
                    aes.GenerateIV();
                    byte[] cipher;
                    using (var enc = aes.CreateEncryptor()) cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] body = new byte[16 + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, body, 0, 16);
                    Buffer.BlockCopy(cipher, 0, body, 16, cipher.Length);
                    byte[] tag;
                    using (var h = new HMACSHA256(macKey)) tag = h.ComputeHash(body);
                    byte[] sealed_ = new byte[body.Length + tag.Length];
                    Buffer.BlockCopy(body, 0, sealed_, 0, body.Length);
                    Buffer.BlockCopy(tag, 0, sealed_, body.Length, tag.Length);
                    return sealed_;
                }
            }

            /// <summary>The plain bytes, or null when the data was not sealed with this secret.</summary>
            public byte[] Unseal(byte[] sealed_)
            {
                if (sealed_ == null || sealed_.Length < 16 + 16 + 32) return null;
                int bodyLength = sealed_.Length - 32;
                byte[] tag;
                using (var h = new HMACSHA256(macKey)) tag = h.ComputeHash(sealed_, 0, bodyLength);
                int diff = 0;
                for (int i = 0; i < 32; i++) diff |= tag[i] ^ sealed_[bodyLength + i];
                if (diff != 0) return null;
                using (var aes = Aes.Create())
                {
                    aes.Key = encKey;
                    byte[] iv = new byte[16];
                    Buffer.BlockCopy(sealed_, 0, iv, 0, 16);
                    aes.IV = iv;
                    using (var dec = aes.CreateDecryptor()) return dec.TransformFinalBlock(sealed_, 16, bodyLength - 16);
                }
            }
        }
    }
}
