/*
 * Imports and exports item data as XML or Excel files for bearer-token callers, on attribute
 * routes that carry the item name, a timeout and, for exports, a key. Imports read a multipart
 * upload and pass its first part to ImportXml or ImportExcel, returning the proxy's JSON. Exports
 * go through ExportCore, which receives the proxy call as a delegate and sends the returned bytes
 * back as a zip-named download. Every action needs a UserContext principal and maps login failures
 * to 401, security failures to 403 and other exceptions to 500.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Core.Auth;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    [RestAuthentication(AllowedAuthentication = RestAuthentication.Bearer)]
    public class RestImportExportController : ApiControllerBase
    {

        /// <summary>
        /// POST apiimpexp/xml/{itemName}/{timeout}: the timeout is passed to ImportXml unchanged.
        /// </summary>
        [Route("apiimpexp/xml/{itemName}/{timeout}")]
        [HttpPost]
        public async Task<IHttpActionResult> PostXml(string itemName, int timeout)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                var user = RequestContext.Principal;
                var ctx = user as UserContext;
                if (ctx != null)
                {
                    // Parts are buffered in memory, so the whole upload is held before the file is
                    // read.
                    var provider = new MultipartMemoryStreamProvider();
                    Exception lastException = null;
                    string json = null;
                    // The continuation's results reach this method only through json and
                    // lastException, which are read after the await.
                    await Request.Content.ReadAsMultipartAsync(provider).ContinueWith((a) =>
                    {
                        try
                        {
                            // The thread principal is set to the caller's context so the import
                            // code sees the request's user.
                            Thread.CurrentPrincipal = ctx;
                            string filename = null;
                            string xml = null;
                            // This rethrows any failure of the multipart read, so it lands in the
                            // catch below and in lastException instead of being skipped.
                            a.GetAwaiter().GetResult();
                            // Only the first part is imported. With no parts, json stays null and
                            // is passed to RawJsonActionResult as it is.
                            var filePart = provider.Contents.FirstOrDefault();
                            if (filePart != null)
                            {
                                // The file name is the part's filename, or else its field name,
                                // with surrounding double quotes trimmed.
                                filename = filePart.Headers.ContentDisposition.FileName ?? filePart.Headers.ContentDisposition.Name;
                                filename = filename.Trim(new char[] { '"' });
                                // The XML is read as text here, while the Excel import reads raw
                                // bytes.
                                xml = filePart.ReadAsStringAsync().Result;
                                json = proxy.ImportXml(itemName, timeout, filename, xml, ctx);
                            }
                        }
                        catch (Exception ex)
                        {
                            lastException = ex;
                        }
                        return;
                    });
                    // A captured failure is rethrown wrapped, with the original as inner
                    // exception, and only the general catch matches it. So even a login or
                    // security failure inside the continuation ends as 500, not 401 or 403.
                    if (lastException != null)
                        throw new Exception("Errore ContinueWith", lastException);

                    return new RawJsonActionResult(json);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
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

        /// <summary>
        /// POST apiimpexp/excel/{itemName}/{timeout} follows the same flow as PostXml, but the part
        /// is read as bytes for ImportExcel.
        /// </summary>
        [Route("apiimpexp/excel/{itemName}/{timeout}")]
        [HttpPost]
        public async Task<IHttpActionResult> PostExcel(string itemName, int timeout)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                var user = RequestContext.Principal;
                var ctx = user as UserContext;
                if (ctx != null)
                {
                    var provider = new MultipartMemoryStreamProvider();
                    Exception lastException = null;
                    string json = null;
                    await Request.Content.ReadAsMultipartAsync(provider).ContinueWith((a) =>
                    {
                        try
                        {
                            Thread.CurrentPrincipal = ctx;
                            string filename = null;
                            byte[] bytes_file = new byte[0];
                            a.GetAwaiter().GetResult();
                            var filePart = provider.Contents.FirstOrDefault();
                            if (filePart != null)
                            {
                                filename = filePart.Headers.ContentDisposition.FileName ?? filePart.Headers.ContentDisposition.Name;
                                filename = filename.Trim(new char[] { '"' });
                                bytes_file = filePart.ReadAsByteArrayAsync().Result;
                                json = proxy.ImportExcel(itemName, timeout, filename, bytes_file, ctx);
                            }
                        }
                        catch (Exception ex)
                        {
                            lastException = ex;
                        }
                        return;
                    });
                    if (lastException != null)
                        throw new Exception("Errore ContinueWith", lastException);

                    return new RawJsonActionResult(json);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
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

        /// <summary>
        /// GET apiimpexp/xml/{itemName}/{pkvalue}/{timeout}: the lambda captures pkvalue and
        /// timeout, and ExportCore supplies the proxy and the context.
        /// </summary>
        [Route("apiimpexp/xml/{itemName}/{pkvalue}/{timeout}")]
        [HttpGet]
        public IHttpActionResult GetXml(string itemName, string pkvalue, int timeout)
        {
            return ExportCore(itemName, (proxy, ctx) => proxy.ExportXml(itemName, pkvalue, timeout, ctx));
        }

        [Route("apiimpexp/excel/{itemName}/{pkvalue}/{timeout}")]
        [HttpGet]
        public IHttpActionResult GetExcel(string itemName, string pkvalue, int timeout)
        {
            // Same as GetXml but calls ExportExcel; both downloads get the same .zip name.
            return ExportCore(itemName, (proxy, ctx) => proxy.ExportExcel(itemName, pkvalue, timeout, ctx));
        }

        /// <summary>
        /// Runs an export given as a delegate. It creates the proxy, takes the UserContext from the
        /// principal, calls the delegate and wraps the returned bytes in a 200 response.
        /// </summary>
        private IHttpActionResult ExportCore(string itemName, Func<RestServiceProxy, UserContext, byte[]> exportFunction)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx != null)
                {
                    // A null result would make ByteArrayContent throw and end as 500.
                    byte[] fileBytes = exportFunction(proxy, ctx);

                    HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(fileBytes) };
                    // The download is named after the item with .zip appended, for XML and Excel
                    // alike: item Orders gives Orders.zip.
                    result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = itemName + ".zip" };
                    result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                    return ResponseMessage(result);
                }
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            catch (RectClientLoginException loginex)
            {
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
