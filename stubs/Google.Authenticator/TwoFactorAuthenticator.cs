// Stand-in for Google.Authenticator (GoogleAuthenticator package): TwoFactorAuthenticator,
// time-based one-time passwords (RFC 6238, 30-second steps, 6 digits) and the setup code for
// authenticator apps. Only the members the project calls. The QR image is drawn by QRCoder.
using System;
using System.Security.Cryptography;
using System.Text;
using QRCoder;

namespace Google.Authenticator
{
    public class TwoFactorAuthenticator
    {
        private const int StepSeconds = 30;
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly HashType mHashType;

        public TwoFactorAuthenticator(HashType hashType)
        {
            mHashType = hashType;
        }

        /// <summary>
        /// Builds the otpauth URI for the account and returns it as a QR PNG data URL, with the
        /// Base32 secret for manual entry.
        /// </summary>
        public SetupCode GenerateSetupCode(string issuer, string accountTitleNoSpaces, string accountSecretKey, bool secretIsBase32, int qrPixelsPerModule)
        {
            if (string.IsNullOrWhiteSpace(accountTitleNoSpaces))
                throw new ArgumentNullException(nameof(accountTitleNoSpaces));

            byte[] key = GetKey(accountSecretKey, secretIsBase32);
            string secret = Base32Encode(key);
            string account = Uri.EscapeDataString(accountTitleNoSpaces.Replace(" ", ""));
            string uri = string.IsNullOrWhiteSpace(issuer)
                ? $"otpauth://totp/{account}?secret={secret}"
                : $"otpauth://totp/{Uri.EscapeDataString(issuer)}:{account}?secret={secret}&issuer={Uri.EscapeDataString(issuer)}";

            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(uri, QRCodeGenerator.ECCLevel.Q))
            {
                byte[] png = new PngByteQRCode(data).GetGraphic(qrPixelsPerModule);
                return new SetupCode(secret, "data:image/png;base64," + Convert.ToBase64String(png));
            }
        }

        /// <summary>
        /// True when the PIN matches the one of any time step within timeTolerance of now.
        /// </summary>
        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient, TimeSpan timeTolerance, bool secretIsBase32)
        {
            if (string.IsNullOrWhiteSpace(twoFactorCodeFromClient))
                return false;

            string pin = twoFactorCodeFromClient.Trim().Replace(" ", "");
            byte[] key = GetKey(accountSecretKey, secretIsBase32);
            long counter = (long)(DateTime.UtcNow - Epoch).TotalSeconds / StepSeconds;
            long range = (long)timeTolerance.TotalSeconds / StepSeconds;

            for (long i = -range; i <= range; i++)
            {
                if (GeneratePin(key, counter + i) == pin)
                    return true;
            }
            return false;
        }

        private string GeneratePin(byte[] key, long counter)
        {
            byte[] counterBytes = BitConverter.GetBytes(counter);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(counterBytes);

            byte[] hash;
            using (HMAC hmac = CreateHmac(key))
            {
                hash = hmac.ComputeHash(counterBytes);
            }

            int offset = hash[hash.Length - 1] & 0x0F;
            int binary = ((hash[offset] & 0x7F) << 24)
                         | (hash[offset + 1] << 16)
                         | (hash[offset + 2] << 8)
                         | hash[offset + 3];
            return (binary % 1000000).ToString("D6");
        }

        private HMAC CreateHmac(byte[] key)
        {
            // Only HMAC-SHA1 can be built here, because this stub's HashType declares no other
            // member; the Google.Authenticator library's HashType also offers SHA256 and SHA512.
            switch (mHashType)
            {
                case HashType.SHA1:
                    return new HMACSHA1(key);
                default:
                    throw new NotSupportedException(mHashType.ToString());
            }
        }

        private static byte[] GetKey(string secret, bool secretIsBase32)
        {
            if (secret == null)
                throw new ArgumentNullException(nameof(secret));
            return secretIsBase32 ? Base32Decode(secret) : Encoding.UTF8.GetBytes(secret);
        }

        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        private static string Base32Encode(byte[] data)
        {
            StringBuilder result = new StringBuilder((data.Length * 8 + 4) / 5);
            int buffer = 0;
            int bits = 0;
            foreach (byte b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    result.Append(Base32Alphabet[(buffer >> (bits - 5)) & 0x1F]);
                    bits -= 5;
                }
            }
            if (bits > 0)
                result.Append(Base32Alphabet[(buffer << (5 - bits)) & 0x1F]);
            return result.ToString();
        }

        private static byte[] Base32Decode(string text)
        {
            string s = text.Trim().TrimEnd('=').Replace(" ", "").ToUpperInvariant();
            byte[] result = new byte[s.Length * 5 / 8];
            int buffer = 0;
            int bits = 0;
            int index = 0;
            foreach (char c in s)
            {
                int value = Base32Alphabet.IndexOf(c);
                if (value < 0)
                    throw new FormatException("Carattere Base32 non valido: " + c);
                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    result[index++] = (byte)(buffer >> (bits - 8));
                    bits -= 8;
                }
            }
            return result;
        }
    }
}
