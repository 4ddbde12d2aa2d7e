// Stand-in for System.Web.OData.Routing.Conventions.EntitySetRoutingConvention (Microsoft.AspNet.OData 5.x,
// not served by NuGet): controller = entity set name, action = HTTP method name.
using System.Linq;
using System.Net.Http;
using System.Web.Http.Controllers;
using Microsoft.OData.Edm;

namespace System.Web.OData.Routing.Conventions
{
    public class EntitySetRoutingConvention : IODataRoutingConvention
    {
        public virtual string SelectController(ODataPath odataPath, HttpRequestMessage request)
        {
            return (odataPath?.NavigationSource as IEdmEntitySet)?.Name;
        }

        public virtual string SelectAction(ODataPath odataPath, HttpControllerContext controllerContext, ILookup<string, HttpActionDescriptor> actionMap)
        {
            if (!(odataPath?.NavigationSource is IEdmEntitySet))
            {
                return null;
            }
            string method = controllerContext.Request.Method.Method;
            // Only the bare method name is tried; the OData convention also tries names such as
            // GetProducts or PostProduct.
            string name = method.Substring(0, 1).ToUpperInvariant() + method.Substring(1).ToLowerInvariant();
            return actionMap.Contains(name) ? name : null;
        }
    }
}
