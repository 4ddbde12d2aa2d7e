using System;
using System.Text;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Codifica Base64 dei testi (UTF-8), used to keep passwords and labels out of plain sight in
    /// settings and parameters. It is an encoding, not encryption: Decrypt(Encrypt(x)) == x. A null
    /// text stays null.
    /// </summary>
    public static class Base64Helper
    {
        public static string Encrypt(string text)
        {
            if (text == null)
            {
                return null;
            }

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// With a key the text is really encrypted: AES under the shared key (CryptHelper), the
        /// result Base64 as well. The private node service reads its X-VISION-KEY header this way.
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            if (text == null)
            {
                return null;
            }

            return Core.CryptHelper.EncryptStringAES(text, key);
        }

        public static string Decrypt(string base64Text)
        {
            if (base64Text == null)
            {
                return null;
            }

            return Encoding.UTF8.GetString(Convert.FromBase64String(base64Text));
        }
    }
}
