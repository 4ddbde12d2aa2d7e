using System.Web.OData.Routing;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// OData route whose model is chosen per request by CustomODataPathRouteConstraint.
    /// </summary>
    public class CustomODataRoute : ODataRoute
    {
        public CustomODataRoute(string routePrefix, CustomODataPathRouteConstraint pathConstraint)
            : base(routePrefix, pathConstraint)
        {
        }
    }
}
