/*
 * Pages through and drops temporary tables for an authenticated user. POST takes the table name,
 * row type and page from the JSON body and the tenant and data source from route data, and returns
 * the proxy's page as raw JSON. DELETE drops the table named in the route and returns 200 with no
 * body. Both actions refuse a non-UserContext principal or a context mismatch with 401, and log
 * failures through the proxy before answering.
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
    public class RestTempTableController : ApiControllerBase
    {
        /// <summary>
        /// The temptable route makes item optional, so POST binds only the body and reads tenant
        /// and data source from route data instead of parameters.
        /// </summary>
        public IHttpActionResult Post([FromBody] TempTableInfo tempTableInfo)
        {
            RestServiceProxy proxy = new RestServiceProxy();

            try
            {
                if (RequestContext.Principal is UserContext user)
                {
                    // Web API route value keys match without regard to case, so these lookups also
                    // find the route's lowercase {dbsource} segment.
                    var routeValues = RequestContext.RouteData.Values;
                    routeValues.TryGetValue("idTenant", out object tenantValue);
                    routeValues.TryGetValue("dbSource", out object dbSourceValue);

                    // A missing or non-numeric tenant makes TryParse fail and returns 401 before
                    // the context check runs; Convert.ToString turns a missing dbsource into an
                    // empty string.
                    if (!int.TryParse(Convert.ToString(tenantValue), out int idTenant)
                        || !CheckCorrectContext(user, idTenant, Convert.ToString(dbSourceValue)))
                    {
                        return StatusCode(HttpStatusCode.Unauthorized);
                    }

                    // A missing body leaves tempTableInfo null, so these property reads throw and
                    // the request ends as a logged 500.
                    return new RawJsonActionResult(proxy.TempTableGetPage(
                        tempTableInfo.Page,
                        tempTableInfo.TableName,
                        tempTableInfo.RowType,
                        user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestTempTableController), "POST", login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestTempTableController), "POST", ex);
                return InternalServerError(ex);
            }
        }

        public IHttpActionResult Delete(int idTenant, string dbSource, string item)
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

                    // The drop returns nothing to inspect; reaching Ok means the proxy did not
                    // throw.
                    proxy.TempTableDrop(item, user);
                    return Ok();
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestTempTableController), "DELETE", login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestTempTableController), "DELETE", ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Body shape for POST. Newtonsoft only sets properties present in the JSON, so a body
        /// without Page keeps the default of 1 and asks for the first page.
        /// </summary>
        public class TempTableInfo
        {
            public string TableName { get; set; }
            public string RowType { get; set; }
            public int Page { get; set; } = 1;
        }
    }
}
