// Stand-in for System.Web.OData.Routing.ODataPathRouteConstraint (Microsoft.AspNet.OData 5.x, not served
// by NuGet): parses the OData path of a request and picks the controller through the routing conventions.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http.Routing;
using System.Web.OData.Extensions;
using System.Web.OData.Routing.Conventions;
using Microsoft.OData;
using Microsoft.OData.Edm;

namespace System.Web.OData.Routing
{
    public class ODataPathRouteConstraint : IHttpRouteConstraint
    {
        public ODataPathRouteConstraint(IODataPathHandler pathHandler, IEdmModel model, string routeName, IEnumerable<IODataRoutingConvention> routingConventions)
        {
            PathHandler = pathHandler ?? throw new ArgumentNullException("pathHandler");
            EdmModel = model ?? throw new ArgumentNullException("model");
            RouteName = routeName ?? throw new ArgumentNullException("routeName");
            RoutingConventions = routingConventions ?? throw new ArgumentNullException("routingConventions");
        }

        public IODataPathHandler PathHandler { get; private set; }
        public IEdmModel EdmModel { get; private set; }
        public string RouteName { get; private set; }
        public IEnumerable<IODataRoutingConvention> RoutingConventions { get; private set; }

        public virtual bool Match(HttpRequestMessage request, IHttpRoute route, string parameterName, IDictionary<string, object> values, HttpRouteDirection routeDirection)
        {
            if (routeDirection != HttpRouteDirection.UriResolution)
            {
                return true;
            }
            if (!values.TryGetValue(ODataRouteConstants.ODataPath, out object oDataPathValue))
            {
                return false;
            }

            string serviceRoot = request.RequestUri.GetLeftPart(UriPartial.Path);
            string oDataPathString = oDataPathValue as string ?? String.Empty;
            if (oDataPathString.Length > 0 && serviceRoot.EndsWith(oDataPathString, StringComparison.Ordinal))
            {
                serviceRoot = serviceRoot.Substring(0, serviceRoot.Length - oDataPathString.Length);
            }

            ODataPath path;
            try
            {
                path = PathHandler.Parse(EdmModel, serviceRoot, oDataPathString + request.RequestUri.Query);
            }
            catch (ODataException)
            {
                return false;
            }

            var properties = request.ODataProperties();
            properties.Model = EdmModel;
            properties.PathHandler = PathHandler;
            properties.Path = path;
            properties.RouteName = RouteName;
            properties.RoutingConventions = RoutingConventions;

            if (!values.ContainsKey(ODataRouteConstants.Controller))
            {
                string controller = SelectControllerName(path, request);
                if (controller != null)
                {
                    values[ODataRouteConstants.Controller] = controller;
                }
            }
            return true;
        }

        /// <summary>
        /// The first convention that names a controller wins.
        /// </summary>
        protected virtual string SelectControllerName(ODataPath path, HttpRequestMessage request)
        {
            return RoutingConventions.Select(c => c.SelectController(path, request)).FirstOrDefault(c => c != null);
        }
    }
}
