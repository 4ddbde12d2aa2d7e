/*
 * Reads an AuthenticationResult from HTTP request headers and issues new tokens for a UserContext.
 */
using System.Net.Http.Headers;

namespace Pellarex.EstroAF.Core
{
    public interface IAuthenticationEngine
    {
        AuthenticationResult GetAuthenticationResult(HttpRequestHeaders headers);

        GetTokenResponse CreateNewToken(UserContext ctx);
    }
}
