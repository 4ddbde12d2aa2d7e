// Stand-in for System.Web.OData.Routing.DefaultODataPathHandler (Microsoft.AspNet.OData 5.x, not served
// by NuGet): parses the path with Microsoft.OData.Core's ODataUriParser; an invalid path throws ODataException.
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace System.Web.OData.Routing
{
    public class DefaultODataPathHandler : IODataPathHandler
    {
        public virtual ODataPath Parse(IEdmModel model, string serviceRoot, string odataPath)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            if (!serviceRoot.EndsWith("/", StringComparison.Ordinal))
            {
                serviceRoot += "/";
            }
            var serviceRootUri = new Uri(serviceRoot);
            var parser = new ODataUriParser(model, serviceRootUri, new Uri(serviceRootUri, odataPath ?? String.Empty));
            return new ODataPath(parser.ParsePath());
        }
    }
}
