/*
 * Wraps calls to a remote online service for sync tables, data-source records, sync logs,
 * activation echo and Power BI scripts. Each public method builds a fresh client with a 300-second
 * timeout and forms its URL by joining the configured base address with a route. It then sends one
 * request and returns at once without awaiting it. When the response arrives, a continuation
 * checks it for a REST error, then either passes the deserialised body or nothing to the success
 * callback, or passes any exception to the error callback. Exceptions thrown while the request is
 * being set up go to the same error callback, on the caller's thread.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;

namespace Pellarex.EstroAF.Online
{
    /// <summary>
    /// Online services consumer
    /// </summary>
    public static class OnlineConfig
    {
        /// <summary>
        /// Seconds, applied to each client in CreateHttpClient; when it runs out the pending task
        /// is cancelled and the continuation reports the failure through exceptionCallback.
        /// </summary>
        private const int WEB_TIMEOUT = 300;

        /// <summary>
        /// Build service calling URL
        /// </summary>
        /// <param name="serviceUrl">Online service URL</param>
        /// <returns>Complete URL to access an Online Service</returns>
        private static string GetUrl(string serviceUrl)
        {
            // Joins with a single slash, e.g. base B and route api/DBSources/5 give
            // B/api/DBSources/5.
            return GetOnlineUrl() + "/" + serviceUrl;
        }

        /// <summary>
        /// Posts a sync log entry; only the five listed fields travel in the JSON body, while
        /// IDOnline is sent in the query string.
        /// </summary>
        public static void SaveLog(OnlineSyncLogEntity logEntity, Action callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();


                var body = HttpClientHelper.CreateJsonContent(new
                {
                    logEntity.IDAttivazione,
                    logEntity.LogContent,
                    logEntity.LocalDBSource,
                    logEntity.HasError,
                    logEntity.LogBytes
                });

                var url = $"{GetUrl($"Config/SaveLog/?idOnline={logEntity.IDOnline}")}";
                // The returned task is not awaited, so the method returns before the server
                // answers; both callbacks run later from the continuation.
                client.PostAsync(url, body).ContinueWith((resp) =>
                {
                    try
                    {
                        // Reading Result on a faulted or timed-out task throws an
                        // AggregateException, which lands in the catch below just as a REST error
                        // does.
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        callback();
                    }
                    catch (Exception ex)
                    {
                        // An exception thrown by callback itself also ends up here, so
                        // exceptionCallback can follow a success callback that ran part way.
                        exceptionCallback(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                // Covers failures before the request is sent, such as a null logEntity when its
                // properties are read for the body.
                exceptionCallback(ex);
            }

        }
        /// <summary>
        /// Fetches the table list for one online id and data source; dbSource is escaped so spaces
        /// or slashes stay inside one path segment, and a null dbSource throws here and reaches the
        /// outer catch.
        /// </summary>
        public static void GetSyncTablesAsync(int idOnline, string dbSource, Action<List<SyncTableEntity>> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();
                var url = GetUrl($"api/SyncTables/{idOnline}/{Uri.EscapeDataString(dbSource)}");

                client.GetAsync(url).ContinueWith(
                    (resp) =>
                    {
                        try
                        {
                            HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                            // Deserialisation runs only after the error check passes; a failure
                            // while deserialising is reported through exceptionCallback too.
                            callback(HttpClientHelper.Get<List<SyncTableEntity>>(resp.Result));
                        }
                        catch (Exception ex)
                        {
                            exceptionCallback(ex);
                        }
                    });

            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }

        }

        private static string GetOnlineUrl()
        {
            var result = ConfigurationManager.AppSettings["OnlineUrl"];

            // A missing key and an empty value both fall back to the built-in default address
            // below.
            if (string.IsNullOrEmpty(result))
            {
                result = "https://online.example";
            }

            return result;
        }

        private static HttpClient CreateHttpClient()
        {
            // A new client per call, so a header added by one method is carried only by that
            // method's request.
            return new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(WEB_TIMEOUT)
            };
        }

        /// <summary>
        /// Lists all data sources for an online id; the overload below fetches a single one by
        /// name.
        /// </summary>
        public static void GetDBSourceAsync(int idOnline, Action<List<OnlineDBSourceEntity>> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();
                var url = GetUrl($"api/DBSources/{idOnline}");

                client.GetAsync(url).ContinueWith(
                    (resp) =>
                     {
                         try
                         {
                             HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                             callback(HttpClientHelper.Get<List<OnlineDBSourceEntity>>(resp.Result));
                         }
                         catch (Exception ex)
                         {
                             exceptionCallback(ex);
                         }
                     });

            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }

        }

        public static void GetDBSourceAsync(int idOnline, string dbSource, Action<OnlineDBSourceEntity> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();
                var url = GetUrl($"api/DBSources/{idOnline}/{Uri.EscapeDataString(dbSource)}");

                client.GetAsync(url).ContinueWith(
                    (resp) =>
                    {
                        try
                        {
                            HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                            callback(HttpClientHelper.Get<OnlineDBSourceEntity>(resp.Result));
                        }
                        catch (Exception ex)
                        {
                            exceptionCallback(ex);
                        }
                    });

            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }

        /// <summary>
        /// Sends the local activation id and tenant id as query values and hands the returned
        /// parameters to callback.
        /// </summary>
        public static void EchoAsync(int idAttivazioneLocale, int idTenant, Action<ParametersEntity> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();
                var url = GetUrl($"api/Echo/?idAttivazioneLocale={idAttivazioneLocale}&idTenant={idTenant}");

                client.GetAsync(url).ContinueWith(
                    (resp) =>
                    {
                        try
                        {
                            HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                            callback(HttpClientHelper.Get<ParametersEntity>(resp.Result));
                        }
                        catch (Exception ex)
                        {
                            exceptionCallback(ex);
                        }
                    });

            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }

        public static void SetLastSyncDate(OnlineDBSourceEntity onlineDbSource, DateTime syncDate, Action callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // The entity is updated before the request is sent, so it keeps the new UTC date
                // even when the server call fails; a DateTime of Kind Unspecified is treated as
                // local time here.
                onlineDbSource.LastSyncUtcDate = syncDate.ToUniversalTime();

                // Creating request
                var client = CreateHttpClient();
                // The O format gives a round-trip ISO 8601 string ending in Z for a UTC value,
                // written with the invariant culture so the result does not depend on the
                // machine's locale.
                var url = GetUrl($"Config/SetSyncDate?IdOnline={onlineDbSource.IDOnline}&dbSource={Uri.EscapeDataString(onlineDbSource.DBSource)}&date={onlineDbSource.LastSyncUtcDate.ToUniversalTime().ToString("O", System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat)}");

                client.GetAsync(url).ContinueWith((resp) =>
                {
                    try
                    {
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        callback();
                    }
                    catch (Exception ex)
                    {
                        exceptionCallback(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }

        public static void PostDBSourceAsync(OnlineDBSourceEntity onlineDbSource, Action callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();

                var url = GetUrl("api/DBSources?");
                // Serialised by the same helper SaveLog uses for its anonymous body, so the whole
                // entity is sent.
                var body = HttpClientHelper.CreateJsonContent(onlineDbSource);

                client.PostAsync(url, body).ContinueWith((resp) =>
                {
                    try
                    {
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        callback();
                    }
                    catch (Exception ex)
                    {
                        exceptionCallback(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }

        public static void DeleteDBSourceAsync(OnlineDBSourceEntity onlineDbSource, Action callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();

                // The query string is appended after GetUrl, so the route and its parameters are
                // built separately; the parameter name here is the lower-case dbsource.
                var url = $"{GetUrl("api/DBSources")}?idOnline={onlineDbSource.IDOnline}&dbsource={Uri.EscapeDataString(onlineDbSource.DBSource)}";

                client.DeleteAsync(url).ContinueWith((resp) =>
                {
                    try
                    {
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        callback();
                    }
                    catch (Exception ex)
                    {
                        exceptionCallback(ex);
                    }

                });
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }


        /// <summary>
        /// Asks for Power BI scripts for a data source relative to localVersion, which goes into
        /// the path as given while onlineDbSource is escaped.
        /// </summary>
        public static void GetPowerBIScripts(int idOnline, string onlineDbSource, string localVersion, Action<PowerBIScript> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();
                // The service key header is set on this call's own client, so only this request
                // carries it.
                client.DefaultRequestHeaders.Add("X-ONLINESERVICE-PBIX", "<PBIX-SERVICE-KEY>");

                var url = $"{GetUrl("api/dbscriptpbi")}/{idOnline}/{Uri.EscapeDataString(onlineDbSource)}/{localVersion}";

                client.GetAsync(url).ContinueWith(
                    (resp) =>
                    {
                        try
                        {
                            HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                            callback(HttpClientHelper.Get<PowerBIScript>(resp.Result));
                        }
                        catch (Exception ex)
                        {
                            exceptionCallback(ex);
                        }
                    });

            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }

        public static void PutPowerBIScripts(int idOnline, string onlineDbSource, int version, Action callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Creating request
                var client = CreateHttpClient();
                client.DefaultRequestHeaders.Add("X-ONLINESERVICE-PBIX", "<PBIX-SERVICE-KEY>");
                var url = $"{GetUrl("api/dbscriptpbi")}/{idOnline}/{Uri.EscapeDataString(onlineDbSource)}/{version}";

                // Sends a PUT with no body; the version in the path is the only data besides the
                // ids.
                client.PutAsync(url, null).ContinueWith((resp) =>
                {
                    try
                    {
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        callback();
                    }
                    catch (Exception ex)
                    {
                        exceptionCallback(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }

    }

}
