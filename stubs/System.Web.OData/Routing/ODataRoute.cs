// Stand-in for System.Web.OData.Routing.ODataRoute (Microsoft.AspNet.OData 5.x, not served by NuGet):
// "prefix/{*odataPath}", matched through its ODataPathRouteConstraint.
using System.Web.Http.Routing;

namespace System.Web.OData.Routing
{
    /// <summary>
    /// Link generation is plain HttpRoute's here; the OData route overrides GetVirtualPath.
    /// </summary>
    public class ODataRoute : HttpRoute
    {
        public ODataRoute(string routePrefix, ODataPathRouteConstraint pathConstraint)
            : base(String.IsNullOrEmpty(routePrefix) ? ODataRouteConstants.ODataPathTemplate : routePrefix + "/" + ODataRouteConstants.ODataPathTemplate,
                   new HttpRouteValueDictionary(),
                   new HttpRouteValueDictionary { { ODataRouteConstants.ConstraintName, pathConstraint } })
        {
            RoutePrefix = routePrefix;
            PathRouteConstraint = pathConstraint;
        }

        public string RoutePrefix { get; private set; }
        public ODataPathRouteConstraint PathRouteConstraint { get; private set; }
    }
}
