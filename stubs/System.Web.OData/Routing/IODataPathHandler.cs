// Stand-in for System.Web.OData.Routing.IODataPathHandler (Microsoft.AspNet.OData 5.x, not served by NuGet).
using Microsoft.OData.Edm;

namespace System.Web.OData.Routing
{
    public interface IODataPathHandler
    {
        ODataPath Parse(IEdmModel model, string serviceRoot, string odataPath);
    }
}
