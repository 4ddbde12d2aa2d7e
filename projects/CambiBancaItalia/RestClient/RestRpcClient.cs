/*
 * RPC client that wraps a service name, its parameters and the inherited timeout in one
 * RestRpcEntity, then posts it to the fixed apirpc path whatever service is called.
 */
using System.Collections.Generic;

namespace RestClient
{
    public class RestRpcClient : AbstractRestClient
    {
        public RestRpcClient(LoginInfo loginInfo) : base(loginInfo) { }

        public TResult Call<TResult>(string serviceName,List<WSRestParameter> parameters)
        {
            // The timeout travels in the request body, so the server sees the same value on every
            // call from this client.
            RestRpcEntity entity = new RestRpcEntity() { Parameters = parameters, ServiceName = serviceName, Timeout = mTimeout };

            string url = GetUrl();

            return PostEntity<TResult>(entity, url);
        }

        private string GetUrl()
        {
            return "apirpc";
        }
    }

    class RestRpcEntity
    {
        public string ServiceName { get; set; }
        public List<WSRestParameter> Parameters { get; set; }
        public int Timeout { get; set; }
    }
}
