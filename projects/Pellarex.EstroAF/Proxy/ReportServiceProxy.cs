/*
 * Acts as the client-side proxy for the remote report service. Each public method packs its
 * arguments into a JsonVisionRPC, which names the service, the remote method and the item, and
 * carries the serialized user context plus index-aligned Pars and Types arrays. It then passes
 * that request to the base MakeRPCAsync, which sends it from a pool thread and later posts the
 * decoded result to the callback. Calls whose remote method returns nothing still give a result
 * type (object or string), so the base can decode the reply before running the parameterless
 * callback. GetConfigAsync alone reads and fills CacheManager, keyed by this proxy type and the
 * item name.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.ServiceModel;
using System.Threading;
using Pellarex.EstroAF.Agents;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ServiceContracts;

namespace Pellarex.EstroAF.Proxy
{
    public class ReportServiceProxy : ServiceProxyBase, ITemplateProxy
    {
        /// <summary>
        /// The token governs whether results and errors are still posted back to the caller. A null
        /// handler sends failures to the session's default exception callback instead.
        /// </summary>
        public ReportServiceProxy(CancellationToken token, Action<Exception> exceptionHandler)
            : base(token, exceptionHandler)
        {
        }

        /// <summary>
        /// Pars and Types must stay index-aligned: the base replaces each Pars entry whose Types
        /// entry is a class or interface with its data-contract serialized text. Here itemName and
        /// entity are therefore sent as serialized text.
        /// </summary>
        public void ExecuteReportAsync(string itemName, AbstractReportEntity entity, ReportOuputType outputType, Action<BinaryResultEntity> callback)
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteReport",
                ItemName = itemName,
                Pars = new object[] { itemName, entity, outputType },
                Types = new Type[] { typeof(string), typeof(AbstractReportEntity), typeof(ReportOuputType) }
            };

            MakeRPCAsync<BinaryResultEntity>(
                jsonVisionRPC,
                result =>
                {
                    // This runs on the context that was current when the call started, not on the
                    // pool thread that did the HTTP work.
                    callback(result);
                });
        }

        public void GetConfigAsync(string itemName, Action<ReportConfig> callback)
        {
            // The key is this proxy's runtime type plus the item name, so configs for different
            // items never share an entry.
            if (CacheManager.ContainsKey(GetType(), itemName))
            {
                // On a cache hit the callback runs synchronously on the caller's thread, before
                // GetConfigAsync returns, unlike the RPC path. Exceptions from it go through
                // NotifyException rather than the HTTP error chain.
                SafeInvokeForCachedData(
                    () =>
                    {
                        callback(CacheManager.Get<ReportConfig>(GetType(), itemName));
                    });
                return;
            }

            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<ReportConfig>(
                jsonVisionRPC,
                result =>
                {
                    // The config is cached before the callback runs, so a callback that asks for
                    // the same item again is served from the cache. A failed call never reaches
                    // this lambda, so no error result gets cached.
                    CacheManager.Add(GetType(), itemName, result);
                    callback(result);
                });
        }

        public void GetReportSchedulesAsync(string itemName, Action<List<ReportScheduleEntity>> callback)
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetReportSchedules",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<List<ReportScheduleEntity>>(
                jsonVisionRPC,
                result =>
                {
                    callback(result);
                });
        }

        /// <summary>
        /// The param entity is a class, so the base sends it as serialized text. The reply is cast
        /// to AbstractReportEntity on the pool thread before this callback sees it.
        /// </summary>
        public void ReadAsync(string itemName, GenericParamEntity param, Action<AbstractReportEntity> callback)
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName, param },
                Types = new Type[] { typeof(string), typeof(GenericParamEntity) }
            };

            MakeRPCAsync<AbstractReportEntity>(
                jsonVisionRPC,
                result =>
                {
                    callback(result);
                });
        }

        /// <summary>
        /// Only the two names travel to the server; T decides only what the decoded reply is cast
        /// to. A T that does not match the payload fails the cast on the pool thread and goes to
        /// the exception handler, not to the callback.
        /// </summary>
        public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<T>(
                jsonVisionRPC,
                result =>
                {
                    callback(result);
                });
        }

        public void UpdateScheduleAsync(string itemName, ReportScheduleEntity schedule, Action callback)
        {
            // Unlike the other calls, Pars carries only the schedule. The item name still travels
            // in ItemName, which the base also uses to pick the request timeout.
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateSchedule",
                ItemName = itemName,
                Pars = new object[] { schedule },
                Types = new Type[] { typeof(ReportScheduleEntity) }
            };

            // With object as the result type the reply is still decoded, but its value is
            // discarded and the parameterless callback runs.
            MakeRPCAsync<object>(
                jsonVisionRPC,
                result =>
                {
                    callback();
                });
        }

        public void DeleteScheduleAsync(string itemName, string scheduleName, Action callback)
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteSchedule",
                ItemName = itemName,
                Pars = new object[] { itemName, scheduleName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<object>(
                jsonVisionRPC,
                result =>
                {
                    callback();
                });
        }

        public void UpdateTemplateAsync<T>(string itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
        {
            // isCompanyTemplate is the only entry whose type is neither class nor interface. It
            // goes into the JSON as a raw bool, while the four strings and the entity are each
            // replaced by serialized text.
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName, category, user, isCompanyTemplate, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(AbstractReportEntity) }
            };

            MakeRPCAsync<object>(
                jsonVisionRPC,
                result =>
                {
                    callback();
                });
        }

        public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<object>(
                jsonVisionRPC,
                result =>
                {
                    callback();
                });
        }

        public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MakeDefaultTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            // Here TResult is inferred as string from the lambda's parameter, so the reply is cast
            // to string before the callback runs and the string is ignored.
            MakeRPCAsync(
                jsonVisionRPC,
                (string x) =>
                {
                    callback();
                });
        }

        /// <summary>
        /// The server's verdict comes back as a ResultEntity handed straight to the callback;
        /// nothing is decided on the client.
        /// </summary>
        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ValidateTemplateName",
                ItemName = itemName,
                Pars = new object[] { itemName, name, isUserTemplate },
                Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
            };

            MakeRPCAsync<ResultEntity>(
                jsonVisionRPC,
                result =>
                {
                    callback(result);
                });
        }

        public void UploadConservationFileAsync(string itemName, string filePath, AbstractReportEntity entity, Action<ResultEntity> callback)
        {
            JsonVisionRPC jsonVisionRPC = new JsonVisionRPC()
            {
                Service = "ReportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UploadConservationFile",
                ItemName = itemName,
                Pars = new object[] { itemName, filePath, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(AbstractReportEntity) }
            };

            // The caller's callback is passed through unchanged, so it receives the decoded
            // ResultEntity with no wrapping lambda in between.
            MakeRPCAsync(jsonVisionRPC, callback);
        }
    }
}
