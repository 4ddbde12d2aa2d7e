// Stand-in for System.Web.OData.Extensions.HttpRequestMessageExtensions (Microsoft.AspNet.OData 5.x,
// not served by NuGet): the OData properties are kept in the request's property bag.
using System.Net.Http;

namespace System.Web.OData.Extensions
{
    public static class HttpRequestMessageExtensions
    {
        const string PropertiesKey = "System.Web.OData.Properties";

        public static HttpRequestMessageProperties ODataProperties(this HttpRequestMessage request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if (!request.Properties.TryGetValue(PropertiesKey, out object value))
            {
                value = new HttpRequestMessageProperties();
                request.Properties[PropertiesKey] = value;
            }
            return (HttpRequestMessageProperties)value;
        }
    }
}
