using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Tools.WorkWithFiles
{
    /// <summary>
    /// Symmetric string encryption: AES-GCM with a key made from the SHA-256 of the key string,
    /// a random nonce per call. Output is Base64 of nonce + tag + ciphertext. A wrong key throws.
    /// </summary>
    public static class AES
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        public static string Encrypt(string text, string key)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] data = new byte[NonceSize + TagSize + plain.Length];
            Span<byte> nonce = data.AsSpan(0, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using (var aes = new AesGcm(GetKey(key), TagSize))
            {
                aes.Encrypt(nonce, plain, data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize));
            }
            return Convert.ToBase64String(data);
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            byte[] plain = new byte[data.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(GetKey(key), TagSize))
            {
                aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }

        private static byte[] GetKey(string key)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(key));
        }
    }
}
