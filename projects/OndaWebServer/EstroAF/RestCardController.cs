/*
 * Reads, saves and deletes cards for bearer-token callers. Every action takes the UserContext from
 * the request principal, checks it against the route's tenant and database, calls one proxy method
 * and returns its JSON unchanged. Post and Put share UpdateCore and differ only in the added flag
 * passed to CardUpdate.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Core.Auth;
using System;
using System.Net;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    [RestAuthentication(AllowedAuthentication = RestAuthentication.Bearer)]

    public class RestCardController : ApiControllerBase
    {
        /// <summary>
        /// Get maps login failures to 401, security failures to 403 and other exceptions to 500,
        /// logging each one through the proxy.
        /// </summary>
        public IHttpActionResult Get(int idTenant, string dbSource, string item, string pk = "")
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx != null)
                {
                    if (!CheckCorrectContext(ctx, idTenant, dbSource))
                        return StatusCode(HttpStatusCode.Unauthorized);
                    // pk defaults to an empty string when the query omits it, and it goes to
                    // CardRead unchanged.
                    string json = proxy.CardRead(item, pk, ctx);
                    return new RawJsonActionResult(json);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
                proxy.SaveServerError("RestCardController", "Get", loginex);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RestServiceSecurityException securitEx)
            {
                proxy.SaveServerError("RestCardController", "Get", securitEx);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError("RestCardController", "Get", ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Post marks the body as a new record by passing added = true.
        /// </summary>
        public IHttpActionResult Post(int idTenant, string dbSource, string item, [FromBody] object input)
        {
            return UpdateCore(idTenant, dbSource, item, input, true);
        }

        /// <summary>
        /// Put differs from Post only by passing added = false.
        /// </summary>
        public IHttpActionResult Put(int idTenant, string dbSource, string item, [FromBody] object input, string pk = "")
        {
            return UpdateCore(idTenant, dbSource, item, input, false);
        }

        /// <summary>
        /// Delete has no separate security branch. Login failures give 401, and every other
        /// exception, security ones included, is logged and answered with 500.
        /// </summary>
        public IHttpActionResult Delete(int idTenant, string dbSource, string item, string pk)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx != null)
                {
                    if (!CheckCorrectContext(ctx, idTenant, dbSource))
                        return StatusCode(HttpStatusCode.Unauthorized);
                    string json = proxy.CardDelete(item, pk, ctx);
                    return new RawJsonActionResult(json);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
                proxy.SaveServerError("RestCardController", "UpdateCore", loginex);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError("RestCardController", "UpdateCore", ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Shared body of Post and Put. It creates its own proxy and returns 401 when the principal
        /// is not a UserContext or the route's tenant or database do not match. Otherwise it hands
        /// the body text and the added flag to CardUpdate, and its exception handling matches
        /// Delete.
        /// </summary>
        private IHttpActionResult UpdateCore(int idTenant, string dbSource, string item, object input, bool added)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx != null)
                {
                    if (!CheckCorrectContext(ctx, idTenant, dbSource))
                        return StatusCode(HttpStatusCode.Unauthorized);
                    // The body is sent as its string form. A missing body throws here and ends as
                    // 500.
                    string json = proxy.CardUpdate(item, input.ToString(), added, ctx);
                    return new RawJsonActionResult(json);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
                proxy.SaveServerError("RestCardController", "UpdateCore", loginex);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError("RestCardController", "UpdateCore", ex);
                return InternalServerError(ex);
            }
        }
    }
}
