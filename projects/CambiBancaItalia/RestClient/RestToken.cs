/*
 * Holds a token string together with the DateTime at which it expires.
 */
using System;

namespace RestClient
{
    public class RestToken
    {
        public DateTime ExpireDate { get; set; }
        public string Token { get; set; }
    }
}
