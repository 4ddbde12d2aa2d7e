/*
 * Carries the outcome of a REST authentication: the credentials, tenant, authentication type, user
 * context and HTTP status code. A new instance starts with tenant -1 and type None until something
 * fills them in.
 */
using System.Net;

namespace Pellarex.EstroAF.Core
{
    public class AuthenticationResult
    {
        public AuthenticationResult()
        {
            IDTenant = -1;
            Type = RestAuthentication.None;
        }

        public string User { get; set; }

        public string Password { get; set; }

        public int IDTenant { get; set; }

        public RestAuthentication Type { get; set; }

        public UserContext Context { get; set; }

        public HttpStatusCode StatusCode { get; set; }
    }
}
