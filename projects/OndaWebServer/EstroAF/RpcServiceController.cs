/*
 * Runs a method of a service class in the CoreServices assembly, as named in a zipped JSON RPC
 * request, and returns the result zipped. The request is unzipped and deserialized, its timing is
 * traced through RPCLog, and its serialized context becomes the thread principal; that context's
 * database info comes from a per-user cache or is fetched once and cached. The arguments are
 * converted to the declared parameter types, the method is found by name and parameter types and
 * invoked by reflection, and the result is data-contract serialized and zipped. Exceptions,
 * unwrapped from TargetInvocationException, are answered with a 500 JsonVisionRPCException that
 * carries the message, type, stack text and the collected Data entries.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Results;
using Pellarex.EstroAF.Core;
using System.Linq;

namespace Pellarex.EstroAF
{
    public class RPCServiceController : ApiController
    {
        public IHttpActionResult Post([FromBody] object input)
        {
            string info = "";
            // Stays empty if the request fails before tracing starts, and in that case
            // TraceException receives the empty id.
            String logId = "";
            try
            {
                var jsonFromRequest = input.ToString();
                //DESERIALIZE JSON
                var jsonVisionRPC = JsonHelper.Deserialize<JsonVisionRPC>(StringHelper.Unzip(jsonFromRequest));

                // The logged size is measured on the still compressed request text.
                logId = RPCLog.TraceStart(jsonVisionRPC.Method, jsonVisionRPC.Service, RPCLog.GetKB(jsonFromRequest));

                // GetUserContext sets the principal itself before it reads UserContext.Current.
                // For SupportService it returns null, which leaves no principal.
                Thread.CurrentPrincipal = GetUserContext(jsonVisionRPC);
                info = "method " + jsonVisionRPC.Method + " service " + jsonVisionRPC.Service;
                //CREATE INSTANCE
                var instance = TypeHelper.Create("Pellarex.EstroAF.Services." + jsonVisionRPC.Service + ", CoreServices");

                //INVOKE METHOD
                var method = instance.GetType().GetMethod(jsonVisionRPC.Method, jsonVisionRPC.Types);

                for (int i = 0; i < jsonVisionRPC.Types.Count(); i++)
                {
                    // Classes and interfaces, string among them, arrive as data-contract text and
                    // are deserialized from it, with a null argument passed on as null text. Value
                    // types are converted with ConvertHelper.
                    if (jsonVisionRPC.Types[i].IsClass || jsonVisionRPC.Types[i].IsInterface)
                    {
                        jsonVisionRPC.Pars[i] = SerializeHelper.DataContractDeserialize(jsonVisionRPC.Pars[i] != null ? jsonVisionRPC.Pars[i].ToString() : null);
                    }
                    else
                    {
                        jsonVisionRPC.Pars[i] = ConvertHelper.ToType(jsonVisionRPC.Pars[i], jsonVisionRPC.Types[i]);
                    }
                }

                object res = method.Invoke(instance, jsonVisionRPC.Pars);
                Thread.CurrentPrincipal = null;

                // A null result still produces a response body: an empty string, zipped, logged as
                // 0 KB.
                if (res != null)
                {
                    string serializedRes = StringHelper.Zip(SerializeHelper.DataContractSerialize(res, false));
                    RPCLog.TraceEnd(logId, RPCLog.GetKB(serializedRes));
                    return new RawJsonActionResult(serializedRes);
                }
                else
                {
                    RPCLog.TraceEnd(logId, 0);
                    return new RawJsonActionResult(StringHelper.Zip(""));
                }
                
            }
            catch (Exception ex)
            {
                // Records which method and service failed. NotifyException copies this entry onto
                // inner exceptions when it unwraps them.
                ex.Data.Add("methodInfoName", info);
                RPCLog.TraceException(logId);
                return NotifyException(ex);
            }
        }

        /// <summary>
        /// Recurses through TargetInvocationException layers, copying each layer's Data down one
        /// level, so the exception reported is the innermost non-wrapper one with every Data entry
        /// gathered along the way.
        /// </summary>
        private NegotiatedContentResult<JsonVisionRPCException> NotifyException(Exception exception)
        {
            // TargetInvocationException? usiamo value sul parametro
            if (exception is System.Reflection.TargetInvocationException && exception.InnerException != null)
            {
                if (exception.Data.Count > 0)
                    foreach (System.Collections.DictionaryEntry p in exception.Data)
                        exception.InnerException.Data.Add(p.Key, p.Value);
                return NotifyException(exception.InnerException);
            }

            Dictionary<string, string> exceptionData = SafeExtractData(exception);
            var jsonVisionRPCException = new JsonVisionRPCException
            {
                Message = exception.Message,
                OriginalType = exception.GetType().FullName,
                StackTrace = ExceptionHelper.ToString(exception),
                Data = exceptionData
            };
            return Content(HttpStatusCode.InternalServerError, jsonVisionRPCException);
        }

        /// <summary>
        /// Flattens the Data entries of the exception and of all its inner exceptions into strings,
        /// outer level first, and clears each Data after reading it. If the same key appears at two
        /// levels, Add throws, and the whole result is replaced by a single ExtractDataError entry.
        /// </summary>
        private Dictionary<string, string> SafeExtractData(Exception exception)
        {
            try
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                if (exception != null)
                {
                    if (exception.Data != null && exception.Data.Count > 0)
                    {
                        foreach (System.Collections.DictionaryEntry a in exception.Data)
                            result.Add(Convert.ToString(a.Key), Convert.ToString(a.Value));

                        exception.Data.Clear();
                    }
                    foreach (var item in SafeExtractData(exception.InnerException))
                        result.Add(Convert.ToString(item.Key), Convert.ToString(item.Value));
                }
                return result;
            }
            catch (Exception f)
            {
                return new Dictionary<string, string> { { "ExtractDataError", ExceptionHelper.ToString(f) } };
            }
        }

        private UserContext GetUserContext(JsonVisionRPC jsonVisionRPC)
        {
            //SupportService.CheckServerAccessibility usa le stesse credenziali del CoreService.Login per connettersi
            //ma può essere usata anche prima che CoreService.Login sia stata chiamata, quindi UserContext troppo giovane per contenere dati!
            if (jsonVisionRPC.Service != "SupportService")
            {
                UserContext userContext = UserContextCore.DeserializeForJsonVisionRPC(jsonVisionRPC.Context);
                // A missing or unreadable context makes the whole call fail with "non auth".
                if (userContext == null)
                    throw new Exception("non auth");

                Thread.CurrentPrincipal = userContext;

                // The cache key joins tenant, "@", user and database source. For example, tenant
                // 3, user admin and source Main give "3@adminMain".
                string key = ((IUserContext)userContext).IdTenant + "@" + userContext.User + userContext.DatabaseInfo.DBSource;

                if (CacheManager.ContainsKey(GetType(), key))
                {
                    DatabaseInfo cachedDatabaseInfo = CacheManager.Get<DatabaseInfo>(GetType(), key);
                    // Each request gets its own clone, so changes made to its DatabaseInfo never
                    // reach the cached copy.
                    userContext.DatabaseInfo = ((ICloneable)cachedDatabaseInfo).Clone() as DatabaseInfo;
                }
                else
                {
                    // When the context's GeneratePrivateCloud data is true, the deserialized
                    // database info is kept as it is, and nothing is fetched or cached.
                    if (Convert.ToBoolean(UserContext.Current.GetData("GeneratePrivateCloud")))
                    {
                        return userContext;
                    }
                    RestServiceProxy restService = new RestServiceProxy();
                    // Replaces the deserialized info with the server's record for that source and
                    // tenant, and caches it so later requests with the same key skip the lookup.
                    userContext.DatabaseInfo = restService.GetDBSource(userContext.DatabaseInfo.DBSource, ((IUserContext)userContext).IdTenant);
                    CacheManager.Add(GetType(), key, userContext.DatabaseInfo);
                }

                return userContext;
            }

            // SupportService non estende ApiControllerBase, quindi nessun userContext a disposizione
            return null;
        }
    }

}
