// Stand-in for System.Web.OData.Routing.ODataPath (Microsoft.AspNet.OData 5.x, not served by NuGet):
// the parsed path of an OData request, over the segments of Microsoft.OData.Core's parser.
using System.Collections.Generic;
using System.Linq;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace System.Web.OData.Routing
{
    public class ODataPath
    {
        public ODataPath(IEnumerable<ODataPathSegment> segments)
        {
            Segments = segments.ToList().AsReadOnly();
        }

        public IList<ODataPathSegment> Segments { get; private set; }

        /// <summary>
        /// The entity set (or singleton) the path ends on, null for the service document.
        /// </summary>
        public IEdmNavigationSource NavigationSource
        {
            get
            {
                IEdmNavigationSource source = null;
                foreach (var segment in Segments)
                {
                    if (segment is EntitySetSegment entitySet) source = entitySet.EntitySet;
                    else if (segment is SingletonSegment singleton) source = singleton.Singleton;
                    else if (segment is KeySegment key) source = key.NavigationSource;
                    else if (segment is NavigationPropertySegment navigation) source = navigation.NavigationSource;
                }
                return source;
            }
        }

        public override string ToString()
        {
            return String.Join("/", Segments.Select(s => s.Identifier));
        }
    }
}
