/*
 * Exposes one action-view item over HTTP. GET reads the item, PUT reads it with the request body
 * as parameters, and POST executes it with that body. Each action checks that the request
 * principal is a UserContext and that it matches the route's tenant and data source. It then calls
 * a new RestServiceProxy and returns the proxy's string as raw JSON. Exceptions are logged through
 * the same proxy and mapped to 401 for login failures, 403 for security failures on GET and PUT,
 * and 500 for anything else.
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
    /// Each action still tests the principal itself, so a request whose principal is not a
    /// UserContext gets 401 and never reaches the proxy.
    /// </summary>
    [Pellarex.EstroAF.Core.Auth.RestAuthentication(AllowedAuthentication = RestAuthentication.BasicAuth)]
    public class RestActionViewController : ApiControllerBase
    {
        public IHttpActionResult Get(int idTenant, string dbSource, string item)
        {
            // The proxy is created before the try so every catch block can log through it; an
            // exception from this constructor happens outside the try and escapes unhandled.
            RestServiceProxy proxy = new RestServiceProxy();

            try
            {
                if (RequestContext.Principal is UserContext user)
                {
                    // A valid user whose context does not match the route's idTenant and dbSource
                    // is refused with 401, not 403.
                    if (!CheckCorrectContext(user, idTenant, dbSource))
                    {
                        return StatusCode(HttpStatusCode.Unauthorized);
                    }

                    // Null as the second argument is the call without parameters; whatever string
                    // the proxy returns is sent unchanged as the JSON body.
                    return new RawJsonActionResult(
                        proxy.ActionViewRead(item, null, user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                // The specific catches must stay above catch (Exception), because C# rejects a
                // later clause whose type an earlier clause already covers.
                proxy.SaveServerError(nameof(RestActionViewController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestActionViewController), nameof(Get), access);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestActionViewController), nameof(Get), ex);
                // Logging happens before the 500 is built, so the error is recorded even though
                // the client only sees the status and exception.
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// The body binds as object and is turned into text with ToString; a missing body leaves
        /// input null, so input.ToString() throws and the request ends as a logged 500.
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

                    // PUT differs from GET only in passing the body text as the second argument of
                    // the same read call.
                    return new RawJsonActionResult(
                        proxy.ActionViewRead(item, input.ToString(), user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestActionViewController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestActionViewController), nameof(Get), access);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestActionViewController), nameof(Get), ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// POST calls ActionViewExecute instead of the read. It has no RestServiceSecurityException
        /// clause, so such an exception reaches the general catch and returns 500 rather than 403.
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
                        proxy.ActionViewExecute(item, input.ToString(), user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                // Errors from POST are logged under the literal "POST" rather than a method name.
                proxy.SaveServerError(nameof(RestActionViewController), "POST", login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestActionViewController), "POST", ex);
                return InternalServerError(ex);
            }
        }
    }
}
