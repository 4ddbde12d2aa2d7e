/*
 * Issues a bearer token for a tenant and a login user that arrive as two route values, in either
 * order. A caller that is already a UserContext gets its current token back if the engine for its
 * scheme accepts the headers. A claims principal with User and Password claims is logged in for
 * the requested login user, along with the request's X- headers, and receives a new Bearer token
 * pack. Other principals get 401, and any exception becomes a 500 response.
 */
using System;
using System.Web.Http;
using System.Web.ModelBinding;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Core.Auth;
using System.Security.Claims;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Net;

namespace Pellarex.EstroAF
{
    [RestAuthentication(AllowedAuthentication = RestAuthentication.None)]
    public class RestTokenController : ApiController
    {
        [HttpGet()]
        public IHttpActionResult Get(string id, string id1)
        {
            try
            {
                string loginUser = id1;
                int idTenant = -1;

                //id e id1 possono essere invertiti
                if (int.TryParse(id, out idTenant))
                    loginUser = id1;
                else
                {
                    idTenant = int.Parse(id1);
                    loginUser = id;
                }

                // This check covers both orders, because in the swapped case loginUser was taken
                // from id.
                if(string.IsNullOrEmpty(loginUser))
                {
                    return BadRequest();
                }

                RestServiceProxy proxy = new RestServiceProxy();
                // The engine is chosen from the caller's Authorization scheme. It is replaced by
                // the Bearer engine below when a new token has to be issued.
                IAuthenticationEngine authenticationEngine = proxy.CreateAuthenticationEngine(this.Request.Headers.Authorization.Scheme);

                // An existing valid token is echoed back as it is.
                if((this.RequestContext.Principal as UserContext) != null)
                {
                   var authenticationResult = authenticationEngine.GetAuthenticationResult(this.Request.Headers);
                    if(authenticationResult != null)
                    {
                        return Ok(this.Request.Headers.Authorization.Parameter);
                    }
                    else
                    {
                        return Unauthorized();
                    }
                }

                // estro token
                if (!(this.RequestContext.Principal is ClaimsPrincipal principal))
                    return Unauthorized();

                var identity = (ClaimsIdentity)principal.Identity;
                var user = identity.Claims.FirstOrDefault(a => a.Type == "User");
                var pwd = identity.Claims.FirstOrDefault(a => a.Type == "Password");
                // Both credential claims are required before a login is attempted.
                if (user == null || pwd == null)
                    return Unauthorized();

                var X_headers = GetRequestCustomHeaders();

                //utente realizer
                RestServiceProxy restService = new RestServiceProxy();
                // Logs in with the claimed user name and the Base64Helper-encrypted password,
                // passing the requested login user and the collected X- headers along.
                UserContext userContext = restService.Login(idTenant, user.Value, Base64Helper.Encrypt(pwd.Value), loginUser, X_headers);

                //rigenero un nuovo token con le informazioni del nuovo utente
                authenticationEngine = proxy.CreateAuthenticationEngine("Bearer");
                // The token pack is built from the context returned by this login.
                var tokenPack = authenticationEngine.CreateNewToken(userContext);
                return Ok(tokenPack);
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }



        /// <summary>
        /// Gathers headers whose names start with "X-", matching case, into a dictionary. Multiple
        /// values are joined with "| ". Returns null when the request has no headers.
        /// </summary>
        private Dictionary<string,string> GetRequestCustomHeaders()
        {
            if (this.Request.Headers != null && this.Request.Headers.Count() > 0)
            {
                Dictionary<string, string> X_headers = new Dictionary<string, string>();
                foreach (var hdr in this.Request.Headers.Where(a => a.Key.StartsWith("X-")))
                {
                    //header a più valori non vengono gestiti
                    var values = hdr.Value.ToArray();
                    if (values.Length == 1)
                    {
                        X_headers.Add(hdr.Key, values[0]);
                    }else
                    {
                        X_headers.Add(hdr.Key, String.Join("| ", values));
                    }
                }
                return X_headers;
            }
            return null;
        }
    }
}
