/*
 * Decodes an HTTP Basic Authorization header into a user and a password, and never issues tokens.
 */
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    public class BasicAuthenticationEngine : IAuthenticationEngine
    {
        public GetTokenResponse CreateNewToken(UserContext ctx)
        {
            throw new NotSupportedException();
        }

        public AuthenticationResult GetAuthenticationResult(HttpRequestHeaders headers)
        {
            try
            {
                // A missing header, a payload with no colon or an invalid Base64 payload all give
                // Unauthorized with no user set.
                if (headers.Authorization == null)
                    return new AuthenticationResult { Type = RestAuthentication.BasicAuth, StatusCode = HttpStatusCode.Unauthorized };
                var auth64 = Convert.FromBase64String(headers.Authorization.Parameter);
                // Encoding.UTF8 is read-only, so it is cloned before ExceptionFallback is set;
                // invalid UTF-8 bytes then throw instead of becoming replacement characters.
                var enc = (Encoding)Encoding.UTF8.Clone();
                enc.DecoderFallback = DecoderFallback.ExceptionFallback;
                var auth = enc.GetString(auth64);
                // Splits at the first colon only, so "u:pa:ss" gives user "u" and password
                // "pa:ss".
                var index = auth.IndexOf(':');
                if (index < 0)
                    return new AuthenticationResult { Type = RestAuthentication.BasicAuth, StatusCode = HttpStatusCode.Unauthorized };
                var user = auth.Substring(0, index);
                var password = auth.Substring(index + 1);
				return new AuthenticationResult
				{
					User = user,
					Password = password,
					Type = RestAuthentication.BasicAuth,
					StatusCode = HttpStatusCode.OK
				};
            }
            catch (FormatException)
            {
                return new AuthenticationResult { Type = RestAuthentication.BasicAuth, StatusCode = HttpStatusCode.Unauthorized };
            }

        }
    }
}
