using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Crea e legge i token Bearer (JWT firmati HS256) rilasciati dal server REST. Il token porta
    /// il tenant e il DBSource della sessione; la validità vera e propria resta quella della
    /// tabella WebReleasedToken, dove il token è registrato con la sua scadenza.
    /// </summary>
    public static class JwtHelper
    {
        /// <summary>
        /// Crea il token per il tenant e il DBSource indicati, con la data di scadenza fornita.
        /// Ogni chiamata dà un token diverso (jti casuale), anche per la stessa sessione.
        /// </summary>
        public static string CreateToken(int idTenant, string dbSource, DateTime expirationDate)
        {
            var header = new Dictionary<string, string>
            {
                { "alg", "HS256" },
                { "typ", "JWT" }
            };
            var claims = new Dictionary<string, string>
            {
                { "IDTenant", idTenant.ToString(CultureInfo.InvariantCulture) },
                { "DBSource", dbSource },
                { "ExpireDate", expirationDate.ToString("o", CultureInfo.InvariantCulture) },
                { "jti", Guid.NewGuid().ToString("N") }
            };

            string unsigned = Base64UrlEncode(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(header))) + "." +
                              Base64UrlEncode(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(claims)));
            return unsigned + "." + Base64UrlEncode(Sign(unsigned));
        }

        /// <summary>
        /// Verifica la firma del token e ne restituisce i claim (IDTenant, DBSource, ExpireDate,
        /// jti). Un token malformato o con firma errata solleva un'eccezione.
        /// </summary>
        public static Dictionary<string, string> DecryptToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                throw new ArgumentNullException(nameof(token));

            string[] parts = token.Split('.');
            if (parts.Length != 3)
                throw new FormatException("Token non valido");

            byte[] expected = Sign(parts[0] + "." + parts[1]);
            byte[] actual = Base64UrlDecode(parts[2]);
            if (!FixedTimeEquals(expected, actual))
                throw new System.Security.SecurityException("Firma del token non valida");

            string payload = Encoding.UTF8.GetString(Base64UrlDecode(parts[1]));
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(payload);
        }

        /// <summary>
        /// La chiave è l'impostazione JwtSecretKey; se manca, è derivata dalla connection string
        /// di AppConfig, che solo il server conosce e che resta la stessa tra un riavvio e l'altro,
        /// così i token registrati restano leggibili.
        /// </summary>
        private static byte[] GetKey()
        {
            string secret = ConfigurationManager.AppSettings["JwtSecretKey"];
            if (string.IsNullOrEmpty(secret))
                secret = ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString;

            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
            }
        }

        private static byte[] Sign(string data)
        {
            using (HMACSHA256 hmac = new HMACSHA256(GetKey()))
            {
                return hmac.ComputeHash(Encoding.ASCII.GetBytes(data));
            }
        }

        private static bool FixedTimeEquals(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;
            int diff = 0;
            for (int i = 0; i < a.Length; i++)
                diff |= a[i] ^ b[i];
            return diff == 0;
        }

        private static string Base64UrlEncode(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] Base64UrlDecode(string text)
        {
            string s = text.Replace('-', '+').Replace('_', '/');
            switch (s.Length % 4)
            {
                case 2: s += "=="; break;
                case 3: s += "="; break;
            }
            return Convert.FromBase64String(s);
        }
    }
}
