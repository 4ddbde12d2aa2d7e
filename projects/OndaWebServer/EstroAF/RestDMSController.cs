/*
 * Document management endpoints for bearer-token callers: listing a card's attachments,
 * downloading one attachment, reading metadata, searching by metadata and uploading a file to a
 * card. Each action creates a proxy, returns 401 when the principal is not a UserContext or the
 * route's tenant or database do not match, and then makes one proxy call. Failures are not split
 * by type: the request values are attached to the exception with AddInfo, the exception is logged,
 * and the answer is 500.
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
    public class RestDMSController : ApiControllerBase
    {
        public IHttpActionResult Get(int idTenant, string dbSource, string itemName, string pk)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                // Unauthorized() answers 401, just like the StatusCode call used for a context
                // mismatch.
                if (ctx == null)
                    return Unauthorized();
                if (!CheckCorrectContext(ctx, idTenant, dbSource))
                    return StatusCode(HttpStatusCode.Unauthorized);

                string json = proxy.DMSReadAttachmentList(itemName, pk, ctx);
                return new RawJsonActionResult(json);
            }
            catch (Exception ex)
            {
                // The route values are attached before logging so the stored error shows which
                // tenant, database, item and key were requested.
                ex.AddInfo("idTenant", idTenant);
                ex.AddInfo("dbSource", dbSource);
                ex.AddInfo("itemName", itemName);
                ex.AddInfo("pk", pk);
                proxy.SaveServerError("RestDMSController", "Get", ex);
                return InternalServerError(ex);
            }
        }

        public IHttpActionResult GetAttachment(int idTenant, string dbSource, int idAttachment)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx == null)
                    return Unauthorized();
                if (!CheckCorrectContext(ctx, idTenant, dbSource))
                    return StatusCode(HttpStatusCode.Unauthorized);

                // The proxy's bytes are sent as they are. A null array would make ByteArrayContent
                // throw and end as 500.
                byte[] fileBytes = proxy.DMSGetAttachment(idAttachment, ctx);
                HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(fileBytes) };
                // The download name is always the fixed "file", whatever the attachment is called,
                // and the content type is a generic binary one.
                result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = "file" };
                result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                return ResponseMessage(result);
            }
            catch (Exception ex)
            {
                ex.AddInfo("idTenant", idTenant);
                ex.AddInfo("dbSource", dbSource);
                ex.AddInfo("idAttachment", idAttachment);
                proxy.SaveServerError("RestDMSController", "GetAttachment", ex);
                return InternalServerError(ex);
            }
        }

        public IHttpActionResult GetMetadata(int idTenant, string dbSource)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx == null)
                    return Unauthorized();
                if (!CheckCorrectContext(ctx, idTenant, dbSource))
                    return StatusCode(HttpStatusCode.Unauthorized);

                string json = proxy.DMSGetMetadata(ctx);
                return new RawJsonActionResult(json);
            }
            catch (Exception ex)
            {
                ex.AddInfo("idTenant", idTenant);
                ex.AddInfo("dbSource", dbSource);
                proxy.SaveServerError("RestDMSController", "GetMetadata", ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Post runs a search: the body's string form is passed to DMSSearchByMetadata, and the
        /// JSON result is returned as it is.
        /// </summary>
        [HttpPost]
        public IHttpActionResult Post(int idTenant, string dbSource, [FromBody] object searchParameters)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx == null)
                    return Unauthorized();
                if (!CheckCorrectContext(ctx, idTenant, dbSource))
                    return StatusCode(HttpStatusCode.Unauthorized);

                string json = proxy.DMSSearchByMetadata(searchParameters.ToString(), ctx);
                return new RawJsonActionResult(json);
            }
            catch (Exception ex)
            {
                ex.AddInfo("idTenant", idTenant);
                ex.AddInfo("dbSource", dbSource);
                proxy.SaveServerError("RestDMSController", "GetMetadata", ex);
                return InternalServerError(ex);
            }
        }



        /// <summary>
        /// Upload takes the file from a multipart body. The primary flag, attachment type and email
        /// flag are forwarded to DMSSaveCardAttachment unchanged.
        /// </summary>
        public async Task<IHttpActionResult> PostAttachment(int idTenant, string dbSource, string itemName, string pk, bool IsPrimary = false, int feAttachmentType = 0, bool attachToEmailByDefault = false)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            try
            {
                UserContext ctx = RequestContext.Principal as UserContext;
                if (ctx == null)
                    return Unauthorized();
                if (!CheckCorrectContext(ctx, idTenant, dbSource))
                    return StatusCode(HttpStatusCode.Unauthorized);

                // Only multipart bodies are accepted; anything else raises HttpResponseException.
                if (!Request.Content.IsMimeMultipartContent())
                    throw new HttpResponseException(HttpStatusCode.UnsupportedMediaType);
                // lastException and resultAsString are written by the continuation below and read
                // after the await. They are the only way its outcome reaches this method.
                Exception lastException = null;
                var provider = new MultipartMemoryStreamProvider();
                string resultAsString = null;
                await Request.Content.ReadAsMultipartAsync(provider).ContinueWith(a =>
                {
                    try
                    {
                        // The continuation sets the thread principal to the caller's context, so
                        // the code it calls sees the same user as the request.
                        Thread.CurrentPrincipal = ctx;
                        string filename = null;
                        byte[] bytes_file = new byte[0];
                        // Only the first part of the multipart body is used. With no parts nothing
                        // is saved and resultAsString stays null.
                        HttpContent filePart = provider.Contents.FirstOrDefault();
                        if (filePart != null)
                        {
                            // The name comes from the part's filename, or else from its form field
                            // name, with surrounding double quotes removed: a quoted "scan.pdf"
                            // arrives with its quotes and leaves as scan.pdf.
                            filename = filePart.Headers.ContentDisposition.FileName ?? filePart.Headers.ContentDisposition.Name;
                            filename = filename.Trim(new char[] { '"' });
                            bytes_file = filePart.ReadAsByteArrayAsync().Result;
                            resultAsString = proxy.DMSSaveCardAttachment(itemName, pk, filename, bytes_file, IsPrimary, feAttachmentType, attachToEmailByDefault, ctx);

                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is stored here and rethrown after the await, wrapped with
                        // the original as inner exception, so it reaches the outer catch and
                        // becomes 500.
                        lastException = ex;
                    }
                    return;
                });
                if (lastException != null)
                    throw new Exception("Errore ContinueWith", lastException);

                ResultEntity result = new ResultEntity();
                // An empty result, such as when the body had no part, is reported as a
                // ResultEntity with one error message of code -1. That entity is serialized and
                // returned through RawJsonActionResult like a normal result, not through the
                // catch.
                if (string.IsNullOrEmpty(resultAsString))
                {
                    result.MessageList.Add(new MessageItem("Nessun file da allegare al documento", -1, MessageType.Error));
                    return new RawJsonActionResult(JsonHelper.Serialize(result));
                }
                return new RawJsonActionResult(resultAsString);
            }
            catch (Exception ex)
            {
                ex.AddInfo("idTenant", idTenant);
                ex.AddInfo("dbSource", dbSource);
                proxy.SaveServerError("RestDMSController", "PostAttachment", ex);
                return InternalServerError(ex);
            }
        }
    }
}
