/*
 * Exposes wizard items with two actions. GET reads a wizard through the proxy, and POST executes
 * it with the request body as text. Both return the proxy's string as raw JSON. Each action first
 * requires a UserContext principal whose context matches the route's tenant and data source, and
 * answers 401 otherwise. Exceptions are logged through the proxy, then mapped to 401 for login
 * errors, to 403 for security errors on GET only, and to 500 for everything else.
 */
using Pellarex.EstroAF;
using System;
using System.Net;
using System.Security.Principal;
using System.Web.Http;
using Core = Pellarex.EstroAF.Core;

namespace OndaWebServer.Controllers
{
    [Pellarex.EstroAF.Core.Auth.RestAuthentication(AllowedAuthentication = RestAuthentication.BasicAuth)]
    public class RestWizardController : ApiControllerBase
    {
        public IHttpActionResult Get(int idTenant, string dbSource, string item)
        {
            // Declared before the try so the catch blocks can log through it.
            RestServiceProxy proxy = new RestServiceProxy();

            try
            {
                if (RequestContext.Principal is UserContext user)
                {
                    // A context that does not match idTenant and dbSource gets 401, the same
                    // answer as a missing user.
                    if (!CheckCorrectContext(user, idTenant, dbSource))
                    {
                        return StatusCode(HttpStatusCode.Unauthorized);
                    }

                    // GET sends null as the parameters and returns the proxy's string untouched.
                    return new RawJsonActionResult(
                        proxy.WizardRead(item, null, user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestWizardController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestWizardController), nameof(Get), access);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestWizardController), nameof(Get), ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// POST passes the body through ToString, so a missing body throws and becomes a logged
        /// 500. A RestServiceSecurityException here also becomes 500, because no 403 clause exists.
        /// </summary>
        public IHttpActionResult Post(int idTenant, string dbSource, string item, [FromBody] object input)
        {
            RestServiceProxy proxy = new RestServiceProxy();

            try
            {
                if (RequestContext.Principal is UserContext user)
                {
                    if (!CheckCorrectContext(user, idTenant, dbSource))
                    {
                        return StatusCode(HttpStatusCode.Unauthorized);
                    }

                    return new RawJsonActionResult(
                        proxy.WizardExecute(item, input.ToString(), user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestWizardController), "POST", login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestWizardController), "POST", ex);
                return InternalServerError(ex);
            }
        }
    }
}
