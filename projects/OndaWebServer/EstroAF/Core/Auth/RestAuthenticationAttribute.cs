/*
 * Turns an already parsed authentication result into the request principal. AllowedAuthentication,
 * when set, overrides the type found in the request, and any failure yields a null principal
 * instead of an exception.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Pellarex.EstroAF.Core.Auth
{
     public  class RestAuthenticationAttribute : EstroAuthenticationAttribute
    {
         public Pellarex.EstroAF.RestAuthentication AllowedAuthentication
         {
             get;
             set;
         }

         protected override Task<IPrincipal> AuthenticateAsync(AuthenticationResult result, CancellationToken cancellationToken)
        {

            try
            {  
                Pellarex.EstroAF.RestAuthentication auType;
                
                auType = result.Type;

                // None means no override. With AllowedAuthentication set to Bearer, a result of
                // type BasicAuth still takes the Bearer branch.
                if (this.AllowedAuthentication != Pellarex.EstroAF.RestAuthentication.None)
                {
                    auType = this.AllowedAuthentication;
                }

                switch (auType)
                {
                    case Pellarex.EstroAF.RestAuthentication.BasicAuth:

                        // An empty user throws and, through the catch, yields null. A null
                        // password does the same, because the Claim constructor rejects a null
                        // value.
                        if (string.IsNullOrEmpty(result.User))
                        {
                            throw new ArgumentException("Credenziali non valide");
                        }
                        ClaimsIdentity identity = new ClaimsIdentity("Basic");
                        identity.AddClaim(new Claim("User", result.User));
                        identity.AddClaim(new Claim("Password", result.Password));
                        return Task.FromResult<IPrincipal>(new ClaimsPrincipal(identity));

                    case Pellarex.EstroAF.RestAuthentication.Bearer:
                       
                        // The Bearer branch passes result.Context through unchanged as the
                        // principal.
                        return Task.FromResult<IPrincipal>(result.Context);

                    case Pellarex.EstroAF.RestAuthentication.Custom:

                        throw new NotImplementedException("Custom authentication");

                    default:

                        throw new NotSupportedException("Authentication type not supported");
                }
            }
            catch (Exception)
            {

                return Task.FromResult<IPrincipal>(null);
            }
        }

    }
}
