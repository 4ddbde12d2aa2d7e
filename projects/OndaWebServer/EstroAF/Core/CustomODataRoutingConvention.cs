/*
 * Both methods answer only for paths whose navigation source is an entity set; every other path
 * gets null from SelectController and from SelectAction.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.OData.Routing;
using System.Web.OData.Routing.Conventions;
using Microsoft.OData.Edm;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Every feed (entity set) is served by CustomODataController, whose Get reads the feed named in
    /// the path.
    /// </summary>
    public class CustomODataRoutingConvention : IODataRoutingConvention
    {
        private const string CONTROLLER = "CustomOData";

        public string SelectController(ODataPath odataPath, HttpRequestMessage request)
        {
            return odataPath.NavigationSource is IEdmEntitySet ? CONTROLLER : null;
        }

        public string SelectAction(ODataPath odataPath, HttpControllerContext controllerContext, ILookup<string, HttpActionDescriptor> actionMap)
        {
            // All three conditions must hold: an entity-set path, an HTTP GET, and a Get action on
            // the chosen controller. A POST to a feed gets null here even though SelectController
            // picked CustomOData.
            if (odataPath.NavigationSource is IEdmEntitySet && controllerContext.Request.Method == HttpMethod.Get && actionMap.Contains("Get"))
            {
                return "Get";
            }
            return null;
        }
    }
}
