/*
 * Forwards queued messages to a server through OnlineGatewayControllerProxy and wraps each outcome
 * in a SendMessageReturn. Each public method takes a message, a relative URL and an HTTP verb, and
 * sends the message's Json, or a file, through CallVisionController. On success it returns the
 * body with the message and log ids and the elapsed milliseconds. Each method catches any
 * exception and hands it to CreateExceptionMessageReturn, which builds a return with empty Json
 * and the exception text.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using OnlineGateway.Entity;
using System.Collections.Generic;

namespace OnlineGateway
{
    public class VisionApiClient
    {
        private readonly OnlineGatewayControllerProxy mOnlineGatewayControllerProxy;

        public VisionApiClient(VisionServerParameters visionParameters, Dictionary<string, RestToken> TokenDictionary)
        {
            mOnlineGatewayControllerProxy = new OnlineGatewayControllerProxy(visionParameters, TokenDictionary);
        }

        public async Task<SendMessageReturn> Report(SendMessageParam smp, string url, string verb)
        {
            // The start time is taken before the call, so OnPremiseExecutionMS covers both the
            // request and the reading of the body.
            DateTime start = DateTime.Now;
            try
            {
                // smp.Json is read inside the try, so a null smp lands in the catch, and
                // CreateExceptionMessageReturn copes with that case.
                var response = await CallVisionController(url, verb, smp.Json);
                // Report alone returns the body as Base64 of its bytes, while the other methods
                // return the content read as a string.
                var content = HttpClientHelper.GetBinaryContent(response);
                var contentB64 = Convert.ToBase64String(content);

                return new SendMessageReturn
                {
                    Json = contentB64,
                    IDMessage = smp.IDMessage,
                    IDLog = smp.IDLog,
                    OnPremiseExecutionMS = (DateTime.Now - start).TotalMilliseconds
                };
            }
            catch (Exception ex)
            {
                // The elapsed time is measured again here, so a failure reports the time until the
                // exception was caught.
                return CreateExceptionMessageReturn(smp, ex, (DateTime.Now - start).TotalMilliseconds);
            }
        }
        public async Task<SendMessageReturn> Edi(SendMessageParam smp, string url, string verb)
        {
            DateTime start = DateTime.Now;

            try
            {
                var response = await CallVisionController(url, verb, smp.Json);
                var content = await response.Content.ReadAsStringAsync();
                return new SendMessageReturn
                {
                    Json = content,
                    IDMessage = smp.IDMessage,
                    IDLog = smp.IDLog,
                    OnPremiseExecutionMS = (DateTime.Now - start).TotalMilliseconds
                };
            }
            catch (Exception ex)
            {
                return CreateExceptionMessageReturn(smp, ex, (DateTime.Now - start).TotalMilliseconds);
            }
        }

		#region Card

        public async Task<SendMessageReturn> Card(SendMessageParam smp, string url, string verb)
        {
            DateTime start = DateTime.Now;

            try
            {
                var response = await CallVisionController(url, verb, smp.Json);
                var content = await response.Content.ReadAsStringAsync();
                return new SendMessageReturn
                {
                    Json = content,
                    IDMessage = smp.IDMessage,
                    IDLog = smp.IDLog,
                    OnPremiseExecutionMS = (DateTime.Now - start).TotalMilliseconds
                };
            }
            catch (Exception ex)
            {
                return CreateExceptionMessageReturn(smp, ex, (DateTime.Now - start).TotalMilliseconds);
            }
        }

		#endregion

		#region DMS

		public async Task<SendMessageReturn> Dms(SendMessageParam smp, string url, string verb, FileEntity file)
        {
            DateTime start = DateTime.Now;

            try
            {
                HttpResponseMessage response;

                // The file overload only handles POST; with any other verb it returns null.
                if (file != null)
                {
                    response = await CallVisionController(url, verb, file);
                }
                else
                {
                    response = await CallVisionController(url, verb, smp.Json);
                }

                var content = await response.Content.ReadAsStringAsync();

                return new SendMessageReturn
                {
                    Json = content,
                    IDMessage = smp.IDMessage,
                    IDLog = smp.IDLog,
                    OnPremiseExecutionMS = (DateTime.Now - start).TotalMilliseconds
                };
            }
            catch (Exception ex)
            {
                return CreateExceptionMessageReturn(smp, ex, (DateTime.Now - start).TotalMilliseconds);
            }
        }

        #endregion

        #region RPC

        public async Task<SendMessageReturn> Rpc(SendMessageParam smp, string url, string verb)
        {
            DateTime start = DateTime.Now;
            try
            {
                var response = await CallVisionController(url, verb, smp.Json);
                var content = await response.Content.ReadAsStringAsync();
                return new SendMessageReturn
                {
                    Json = content,
                    IDMessage = smp.IDMessage,
                    IDLog = smp.IDLog,
                    OnPremiseExecutionMS = (DateTime.Now - start).TotalMilliseconds
                };
            }
            catch (Exception ex)
            {
                return CreateExceptionMessageReturn(smp, ex, (DateTime.Now - start).TotalMilliseconds);
            }
        }

        #endregion


        #region * Utilities *

        private async Task<HttpResponseMessage> CallVisionController(string url, string verb, string json)
        {
            HttpResponseMessage response = null;

            // Verbs are matched case-sensitively against these four upper-case names. Any other
            // value leaves response null, so in Edi, Card, Dms and Rpc the content read that
            // follows throws and the catch reports it.
            switch (verb)
            {
                // GET and DELETE ignore json; only POST and PUT send it.
                case "GET":
                    response = await mOnlineGatewayControllerProxy.Get(url);
                    break;
                case "POST":
                    response = await mOnlineGatewayControllerProxy.Post(url, json);
                    break;
                case "PUT":
                    response = await mOnlineGatewayControllerProxy.Put(url, json);
                    break;
                case "DELETE":
                    response = await mOnlineGatewayControllerProxy.Delete(url);
                    break;
            }

            return response;
        }

        private async Task<HttpResponseMessage> CallVisionController(string url, string verb, FileEntity file)
        {
            HttpResponseMessage response = null;

            if (verb == "POST")
            {
                response = await mOnlineGatewayControllerProxy.Post(url, file);
            }

            return response;
        }

        /// <summary>
        /// Attaches the message id, database source, item name and action to the exception, or a
        /// "null" marker when smp is null. It then builds a return with the text from
        /// ExceptionHelper.ToString, empty Json, and ids that fall back to their defaults when smp
        /// is null.
        /// </summary>
        private SendMessageReturn CreateExceptionMessageReturn(SendMessageParam smp, Exception ex, double onPremiseExecutionMS)
        {
            if (smp != null)
            {
                ex.AddInfo("IDMessage", smp.IDMessage);
                ex.AddInfo("DBSource", smp.DBSource);
                ex.AddInfo("ItemName", smp.ItemName);
                ex.AddInfo("Action", smp.Action);
            } else
            {
                ex.AddInfo("smp", "null");
            }

            return new SendMessageReturn()
            {
                Exception = Pellarex.EstroAF.ExceptionHelper.ToString(ex),
                IDMessage = smp != null ? smp.IDMessage : default,
                IDLog = smp != null ? smp.IDLog : default,
                Json = string.Empty,
                OnPremiseExecutionMS = onPremiseExecutionMS
            };
        }

        #endregion
    }
}
