/*
 * Encrypts and decrypts strings with AES in CBC mode, using a key derived from a shared secret.
 * EncryptStringAES draws a fresh salt and has CreateAes derive the key from it. It then writes the
 * salt, the IV and the cipher text in that order and Base64-encodes the result. DecryptStringAES
 * reads the salt back first, rebuilds the same key through CreateAes, then takes the IV and
 * decrypts the rest. Both sides must use the same secret, SaltSize and Iterations.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Cifratura AES di testi con una chiave condivisa. The key is derived from the shared secret
    /// with PBKDF2 (Rfc2898DeriveBytes) and a random salt; salt and IV travel in front of the
    /// cipher text, and the whole is Base64-encoded. The same secret decrypts it.
    /// </summary>
    public static class CryptHelper
    {
        /// <summary>
        /// Salt length in bytes; it is also the offset at which the IV starts in the decoded
        /// payload.
        /// </summary>
        private const int SaltSize = 16;

        /// <summary>
        /// 32 bytes gives a 256-bit AES key.
        /// </summary>
        private const int KeySize = 32;

        /// <summary>
        /// PBKDF2 iteration count; a different value derives a different key, so texts encrypted
        /// earlier could no longer be decrypted.
        /// </summary>
        private const int Iterations = 10000;

        public static string EncryptStringAES(this string plainText, string sharedSecret)
        {
            if (plainText == null)
            {
                throw new ArgumentNullException("plainText");
            }

            // An empty plain text is accepted, but an empty secret is rejected just like a null
            // one.
            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException("sharedSecret");
            }

            // A new random salt on each call means the same text and secret give a different key
            // and a different output every time.
            byte[] salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            using (var aes = CreateAes(sharedSecret, salt))
            {
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(salt, 0, salt.Length);
                    // The payload layout is 16 bytes of salt, then a 16-byte IV (one 128-bit AES
                    // block), then the cipher text; DecryptStringAES reads it in the same order.
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(data, 0, data.Length);
                        // This writes the PKCS7-padded last block before the buffer is read. For
                        // example, 5 UTF-8 bytes pad to one 16-byte block, so the payload is
                        // 16+16+16 = 48 bytes.
                        crypto.FlushFinalBlock();
                        return Convert.ToBase64String(output.ToArray());
                    }
                }
            }
        }

        public static string DecryptStringAES(this string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                throw new ArgumentNullException("cipherText");
            }

            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException("sharedSecret");
            }

            byte[] data = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);

            using (var aes = CreateAes(sharedSecret, salt))
            {
                // BlockSize is given in bits, so 128 / 8 gives 16 bytes of IV.
                byte[] iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(data, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                int offset = SaltSize + iv.Length;
                using (var input = new MemoryStream(data, offset, data.Length - offset))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Returns a new Aes that the caller must dispose; only the key is set here, and the caller
        /// supplies the IV.
        /// </summary>
        private static Aes CreateAes(string sharedSecret, byte[] salt)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var derive = new Rfc2898DeriveBytes(sharedSecret, salt, Iterations))
            {
                aes.Key = derive.GetBytes(KeySize);
            }

            return aes;
        }
    }
}
