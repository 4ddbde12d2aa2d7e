/*
 * Exposes a card totals calculation over REST for bearer-token callers. Post checks the caller's
 * UserContext against the route's tenant and database, sends the item name and the body text to
 * CardCalcolaTotali, and returns its JSON unchanged. Login failures become 401, security failures
 * 403 and anything else 500, each logged through the same proxy first. Put and Delete always
 * answer 403.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Core.Auth;
using System;
using System.Net;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    [RestAuthentication(AllowedAuthentication = RestAuthentication.Bearer)]
    public class RestCardCalculateController : ApiControllerBase
    {
        /// <summary>
        /// Effettua il calcolo inipendentemente da quale sia il valore dell'entityState
        /// </summary>
        public IHttpActionResult Post(int idTenant, string dbSource, string item, [FromBody] object entity)
        {
            // The proxy is created before the try so every catch branch can log through it.
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                // A principal that is not a UserContext leaves ctx null and ends in the 401 below.
                if (ctx != null)
                {
                    if (!CheckCorrectContext(ctx, idTenant, dbSource))
                        return StatusCode(HttpStatusCode.Unauthorized);

                    // The body is forwarded as its string form. A missing body makes ToString
                    // throw, and the last catch turns that into 500.
                    string json = proxy.CardCalcolaTotali(item, entity.ToString(), ctx);
                    return new RawJsonActionResult(json);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
                proxy.SaveServerError("CalcolaTotaliController", "Get", loginex);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RestServiceSecurityException securitEx)
            {
                proxy.SaveServerError("CalcolaTotaliController", "Get", securitEx);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError("CalcolaTotaliController", "Get", ex);
                return InternalServerError(ex);
            }
        }

        public IHttpActionResult Put(int idTenant, string dbSource, string item, [FromBody] object input)
        {
            return StatusCode(HttpStatusCode.Forbidden);
        }

        public IHttpActionResult Delete(int idTenant, string dbSource, string item, [FromBody] object input)
        {
            return StatusCode(HttpStatusCode.Forbidden);
        }
    }
}
