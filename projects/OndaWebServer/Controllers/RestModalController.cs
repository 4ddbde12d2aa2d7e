/*
 * Exposes one modal item over HTTP. GET reads the modal, PUT reads it with the request body as
 * parameters, and POST executes it with that body. Each action runs only for a UserContext
 * principal whose context matches the route's tenant and data source, and answers 401 otherwise.
 * Each action then forwards to a fresh RestServiceProxy and wraps its string result as raw JSON.
 * Exceptions are logged through that proxy first and then mapped to 401 for login failures, 403
 * for security failures on GET and PUT, and 500 otherwise.
 */
using Pellarex.EstroAF;
using System;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Web.Http;
using Core = Pellarex.EstroAF.Core;

namespace OndaWebServer.Controllers
{
    /// <summary>
    /// Besides the Basic authentication set here, each action refuses with 401 any request whose
    /// principal is not a UserContext.
    /// </summary>
    [Pellarex.EstroAF.Core.Auth.RestAuthentication(AllowedAuthentication = RestAuthentication.BasicAuth)]
    public class RestModalController : ApiControllerBase
    {
        public IHttpActionResult Get(int idTenant, string dbSource, string item)
        {
            // Kept outside the try so it is still in scope for logging in the catch blocks; an
            // exception from its constructor propagates unhandled.
            RestServiceProxy proxy = new RestServiceProxy();

            try
            {
                if (RequestContext.Principal is UserContext user)
                {
                    // A user whose context does not cover the requested idTenant and dbSource
                    // receives 401.
                    if (!CheckCorrectContext(user, idTenant, dbSource))
                    {
                        return StatusCode(HttpStatusCode.Unauthorized);
                    }

                    // No parameters are sent on GET; the proxy's string becomes the response body
                    // unchanged.
                    return new RawJsonActionResult(
                        proxy.ModalRead(item, null, user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestModalController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestModalController), nameof(Get), access);
                // Only GET and PUT turn a security exception into 403; POST has no such clause.
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestModalController), nameof(Get), ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// input is serialized with ToString before the call; a missing body makes input null, and
        /// the resulting exception is logged and answered with 500.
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

                    // PUT repeats GET's ModalRead call, adding the body text as parameters.
                    return new RawJsonActionResult(
                        proxy.ModalRead(item, input.ToString(), user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestModalController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestModalController), nameof(Get), access);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestModalController), nameof(Get), ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// POST calls ModalExecute with the body text. A RestServiceSecurityException here reaches
        /// the general catch and returns 500.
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
                        proxy.ModalExecute(item, input.ToString(), user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                // The method is logged as the literal "POST".
                proxy.SaveServerError(nameof(RestModalController), "POST", login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestModalController), "POST", ex);
                return InternalServerError(ex);
            }
        }
    }
}
