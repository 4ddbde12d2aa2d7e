/*
 * Invokes a named remote service by wrapping the service name, its parameter list and the
 * inherited timeout into a RestRpcEntity. That entity is POSTed as JSON to the single fixed
 * "apirpc" path.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RestClientExecutables
{
    public class RestRpcClient : AbstractRestClient
    {
        public RestRpcClient(LoginInfo loginInfo)
            : base(loginInfo)
        { }

        /// <summary>
        /// Builds the same payload and URL as Call.
        /// </summary>
        public async Task<TResult> CallAsync<TResult>(string serviceName, List<WSRestParameter> parameters)
        {
            var updatePipeline = new RestRpcEntity {
                Parameters = parameters,
                ServiceName = serviceName,
                Timeout = mTimeout
            };
            var url = GetUrl();
            return PostEntity<TResult>(updatePipeline, url);
        }

        public TResult Call<TResult>(string serviceName, List<WSRestParameter> parameters)
        {
            var updatePipeline = new RestRpcEntity
            {
                Parameters = parameters,
                ServiceName = serviceName,
                Timeout = mTimeout
            };
            var url = GetUrl();
            return PostEntity<TResult>(updatePipeline, url);
        }

        #region private Methods
        private string GetUrl()
        {
            // string.Format with no arguments returns the text unchanged, so every call goes to
            // "apirpc".
            return string.Format("apirpc");
        }
        #endregion
    }

    /// <summary>
    /// The JSON request body for RPC calls. Json.NET serializes its property names ServiceName,
    /// Parameters and Timeout as they stand.
    /// </summary>
    class RestRpcEntity
    {
        public string ServiceName
        {
            get;
            set;
        }
        public List<WSRestParameter> Parameters
        {
            get;
            set;
        }
        public Int32 Timeout
        {
            get;
            set;
        }
    }
}
