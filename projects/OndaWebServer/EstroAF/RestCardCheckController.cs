/*
 * Answers whether an action is allowed on a card, for bearer-token callers. Get checks the
 * caller's UserContext against the route's tenant and database, passes item, key and entity state
 * to CardCheckAllowAction, and returns the JSON as it is. Exceptions are logged and mapped to 401,
 * 403 or 500.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Core.Auth;
using System;
using System.Net;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    [RestAuthentication(AllowedAuthentication = RestAuthentication.Bearer)]

    public class RestCardCheckController : ApiControllerBase
    {
        public IHttpActionResult Get(int idTenant, string dbSource, string item, int entityState, string pk = "")
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx != null)
                {
                    if (!CheckCorrectContext(ctx, idTenant, dbSource))
                        return StatusCode(HttpStatusCode.Unauthorized);
                    // pk defaults to an empty string when the query omits it, and it is passed on
                    // unchanged together with entityState.
                    string json = proxy.CardCheckAllowAction(item, pk, entityState, ctx);
                    return new RawJsonActionResult(json);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
                proxy.SaveServerError("RestCardCheckController", "Get", loginex);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RestServiceSecurityException securitEx)
            {
                proxy.SaveServerError("RestCardCheckController", "Get", securitEx);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError("RestCardCheckController", "Get", ex);
                return InternalServerError(ex);
            }
        }
    }
}
