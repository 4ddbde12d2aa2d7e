/*
 * Reads EDI data for bearer-token callers. Post checks the caller's UserContext against the
 * route's tenant and database, passes the entity name and the JSON body to EDIRead, and returns
 * its JSON unchanged. The body is bound as a Newtonsoft JContainer.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Core.Auth;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    [RestAuthentication(AllowedAuthentication = RestAuthentication.Bearer)]
    public class RestEdiController : ApiControllerBase
    {

        public IHttpActionResult Post(int idTenant, string dbSource, string entityName, JContainer param)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx != null)
                {
                    if (!CheckCorrectContext(ctx, idTenant, dbSource))
                        return StatusCode(HttpStatusCode.Unauthorized);
                    // param is forwarded as the parsed object, not as text as the card controllers
                    // do.
                    string json = proxy.EDIRead(entityName, param, ctx);
                    return new RawJsonActionResult(json);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
                // Login failures give 401, security failures 403 and any other exception 500, each
                // logged first.
                proxy.SaveServerError("RestEdiController", "POST", loginex);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RestServiceSecurityException securitEx)
            {
                proxy.SaveServerError("RestEdiController", "POST", securitEx);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError("RestEdiController", "POST", ex);
                return InternalServerError(ex);
            }
        }
    }
}
