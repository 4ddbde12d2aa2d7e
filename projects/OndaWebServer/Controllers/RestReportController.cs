/*
 * Serves report items. GET and PUT return the proxy's report read result as raw JSON, while POST
 * runs the report and returns the generated file as a download. POST adds the requested output
 * type to a JSON object body and decodes the proxy's Base64 result into bytes. It then picks the
 * download file extension and content type from that same output type. All three actions share the
 * user, tenant and data-source checks and the log-then-status error handling of the other REST
 * controllers.
 */
using Pellarex.EstroAF;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Web.Http;
using Core = Pellarex.EstroAF.Core;

namespace OndaWebServer.Controllers
{
    /// <summary>
    /// Basic authentication applies to all three actions; each still returns 401 itself when the
    /// principal is not a UserContext.
    /// </summary>
    [Pellarex.EstroAF.Core.Auth.RestAuthentication(AllowedAuthentication = RestAuthentication.BasicAuth)]
    public class RestReportController : ApiControllerBase
    {
        public IHttpActionResult Get(int idTenant, string dbSource, string item)
        {
            // Created outside the try so its SaveServerError can be called from every catch.
            RestServiceProxy proxy = new RestServiceProxy();

            try
            {
                if (RequestContext.Principal is UserContext user)
                {
                    if (!CheckCorrectContext(user, idTenant, dbSource))
                    {
                        return StatusCode(HttpStatusCode.Unauthorized);
                    }

                    // GET passes null as the parameters, and the read result is returned unchanged
                    // as JSON text.
                    return new RawJsonActionResult(
                        proxy.ReportRead(item, null, user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestReportController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestReportController), nameof(Get), access);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestReportController), nameof(Get), ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Unlike the other controllers, the body binds as string and is passed to ReportRead with
        /// no ToString call, so a missing body reaches the proxy as null instead of throwing here.
        /// </summary>
        public IHttpActionResult Put(int idTenant, string dbSource, string item, [FromBody] string input)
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
                        proxy.ReportRead(item, input, user));
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                proxy.SaveServerError(nameof(RestReportController), nameof(Get), login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Core.RestServiceSecurityException access)
            {
                proxy.SaveServerError(nameof(RestReportController), nameof(Get), access);
                return StatusCode(HttpStatusCode.Forbidden);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestReportController), nameof(Get), ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// outputType is filled from the optional last segment of the apireport route; when that
        /// segment is absent, the default "PdfFormat" applies.
        /// </summary>
        public IHttpActionResult Post(int idTenant, string dbSource, string item, [FromBody] object input, string outputType = "PdfFormat")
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

                    // Only a JObject body gets the ReportOutputType property, and any other body,
                    // such as a JSON array, is passed on without it. JObject.Add throws if the
                    // body already has a ReportOutputType property, which ends as a logged 500.
                    if (input is JObject json)
                    {
                        json.Add("ReportOutputType", outputType);
                        input = json;
                    }

                    // ReportExecute returns the file as Base64 text; text that is not valid Base64
                    // makes FromBase64String throw FormatException, which becomes a 500. A null
                    // body throws earlier at input.ToString().
                    byte[] pdfArray = Convert.FromBase64String(
                        proxy.ReportExecute(item, input.ToString(), user));

                    HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK)
                    {
                        Content = new ByteArrayContent(pdfArray)
                    };

                    // The file name starts as the item name and the media type as generic binary,
                    // and the switch only overrides them. For item "Invoice" and outputType
                    // "MsExcel" the download is "Invoice.xlsx" with type application/vnd.ms-excel.
                    // An unlisted output type keeps "Invoice" with no extension and
                    // application/octet-stream.
                    var exportFileName = item;
                    var exportMediaType = "application/octet-stream";

                    switch (outputType)
                    {
                        case "PdfFormat":
                            exportFileName += ".pdf";
                            exportMediaType = "application/pdf";
                            break;
                        // NativeReport changes only the extension, so it keeps the generic binary
                        // media type.
                        case "NativeReport":
                            exportFileName += ".rpt";
                            break;
                        case "MsExcel":
                            exportFileName += ".xlsx";
                            exportMediaType = "application/vnd.ms-excel";
                            break;
                        case "MsWord":
                            exportFileName += ".doc";
                            exportMediaType = "application/msword";
                            break;
                        case "Xml":
                            exportFileName += ".xml";
                            exportMediaType = "application/xml";
                            break;
                    }

                    // The attachment disposition tells clients to save the body as a file named
                    // exportFileName rather than display it.
                    result.Content.Headers.ContentDisposition =
                        new ContentDispositionHeaderValue("attachment")
                        { FileName = exportFileName };

                    result.Content.Headers.ContentType =
                        new MediaTypeHeaderValue(exportMediaType);

                    // ResponseMessage sends this message as built, so no formatter touches the
                    // binary content.
                    return ResponseMessage(result);
                }
                else
                {
                    return StatusCode(HttpStatusCode.Unauthorized);
                }
            }
            catch (Core.RectClientLoginException login)
            {
                // Login failures on POST still map to 401; any other exception, including a
                // security exception, becomes 500.
                proxy.SaveServerError(nameof(RestReportController), "POST", login);
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                proxy.SaveServerError(nameof(RestReportController), "POST", ex);
                return InternalServerError(ex);
            }
        }
    }
}
