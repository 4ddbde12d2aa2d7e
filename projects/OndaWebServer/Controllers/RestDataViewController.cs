/*
 * Exposes one data-view item over HTTP with the same three-action pattern as the other REST
 * controllers. GET reads the view, PUT reads it with the request body as parameters, and POST
 * executes it with that body. Every action first requires a UserContext principal whose context
 * matches the route's tenant and data source, and answers 401 otherwise. The proxy's result string
 * is returned as raw JSON. Failures are logged through the proxy and mapped to 401 for login
 * errors, 403 for security errors on GET and PUT, and 500 for the rest.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Web.Http;
using Pellarex.EstroAF;
using Core = Pellarex.EstroAF.Core;

namespace OndaWebServer.Controllers
{
    /// <summary>
    /// The attribute sets Basic authentication for the whole controller; the per-action principal
    /// test below still turns away any principal that is not a UserContext.
    /// </summary>
    [Pellarex.EstroAF.Core.Auth.RestAuthentication(AllowedAuthentication = RestAuthentication.BasicAuth)]
    public class RestDataViewController : ApiControllerBase
    {
        public IHttpActionResult Get(int idTenant, string dbSource, string item)
        {
            // Declared outside the try so the catch blocks can call SaveServerError on it; a
            // failure while constructing it is not caught here.
            RestServiceProxy proxy = new RestServiceProxy();

            try
            {
                if (RequestContext.Principal is UserContext user)
                {
                    // A context mismatch answers 401 just like a missing user, so callers cannot
                    // tell the two cases apart by status.
                    if (!CheckCorrectContext(user, idTenant, dbSource))
                    {
                        return StatusCode(HttpStatusCode.Unauthorized);
                    }

                    // GET passes null for the parameters and wraps the returned string without
                    // parsing it.
                    return new RawJsonActionResult(
                        proxy.DataViewRead(item, null, user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                // The login exception clause comes first, so a login failure is logged and
                // answered with 401 before the broader clauses are considered.
                proxy.SaveServerError(nameof(RestDataViewController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestDataViewController), nameof(Get), access);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestDataViewController), nameof(Get), ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// The body arrives as object and is converted with ToString before the read; with no body,
        /// input is null, and the call throws and ends as a logged 500.
        /// </summary>
        public IHttpActionResult Put(int idTenant, string dbSource, string item, [FromBody] object input)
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

                    // PUT uses the same DataViewRead call as GET, with the body text supplied as
                    // its parameters.
                    return new RawJsonActionResult(
                        proxy.DataViewRead(item, input.ToString(), user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestDataViewController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestDataViewController), nameof(Get), access);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestDataViewController), nameof(Get), ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// POST runs DataViewExecute with the body text. It has no security exception clause, so a
        /// RestServiceSecurityException falls through to the general catch and yields 500.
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
                        proxy.DataViewExecute(item, input.ToString(), user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                // POST failures are tagged with the literal "POST" when logged.
                proxy.SaveServerError(nameof(RestDataViewController), "POST", login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestDataViewController), "POST", ex);
                return InternalServerError(ex);
            }
        }
    }
}
