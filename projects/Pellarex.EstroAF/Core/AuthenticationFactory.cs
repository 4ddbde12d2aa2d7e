/*
 * Maps a scheme name to an engine: only the exact, case-sensitive "Bearer" gets
 * BearerAuthenticationEngine, while "Basic", null or any other value gets
 * BasicAuthenticationEngine.
 */
namespace Pellarex.EstroAF.Core
{
    public class AuthenticationFactory
    {
        public static IAuthenticationEngine Create(string scheme)
        {
            switch (scheme)
            {
                case "Bearer":
                    return new BearerAuthenticationEngine();
                case "Basic":
                default:
                    return new BasicAuthenticationEngine();
            }
        }
    }
}
