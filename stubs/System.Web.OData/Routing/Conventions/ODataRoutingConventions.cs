// Stand-in for System.Web.OData.Routing.Conventions.ODataRoutingConventions (Microsoft.AspNet.OData 5.x,
// not served by NuGet).
using System.Collections.Generic;

namespace System.Web.OData.Routing.Conventions
{
    public static class ODataRoutingConventions
    {
        /// <summary>
        /// The standard conventions: an entity set is served by the controller named after it.
        /// </summary>
        public static IList<IODataRoutingConvention> CreateDefault()
        {
            return new List<IODataRoutingConvention> { new EntitySetRoutingConvention() };
        }
    }
}
