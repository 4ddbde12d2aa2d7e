using System;

namespace RestClientExecutables
{
    /// <summary>
    /// Pairs a token string with the DateTime at which it expires.
    /// </summary>
    public class RestToken
    {
        public DateTime ExpireDate
        {
            get;
            set;
        }

        public string Token
        {
            get;
            set;
        }
    }
}
