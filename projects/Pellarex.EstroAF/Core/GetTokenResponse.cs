using System;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Risposta alla richiesta di un token REST: the bearer token and the moment it expires. It is
    /// sent as JSON to the client, which caches it until ExpireDate.
    /// </summary>
    public class GetTokenResponse
    {
        public string Token { get; set; }

        public DateTime ExpireDate { get; set; }
    }
}
