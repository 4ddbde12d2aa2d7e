// Stand-in for System.Web.OData.Extensions.HttpRequestMessageProperties (Microsoft.AspNet.OData 5.x,
// not served by NuGet): what the route constraint found for a request.
using System.Collections.Generic;
using System.Web.OData.Routing;
using System.Web.OData.Routing.Conventions;
using Microsoft.OData.Edm;

namespace System.Web.OData.Extensions
{
    public class HttpRequestMessageProperties
    {
        public IEdmModel Model { get; set; }
        public IODataPathHandler PathHandler { get; set; }
        public ODataPath Path { get; set; }
        public string RouteName { get; set; }
        public IEnumerable<IODataRoutingConvention> RoutingConventions { get; set; }
    }
}
