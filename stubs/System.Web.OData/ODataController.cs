// Stand-in for System.Web.OData.ODataController (Microsoft.AspNet.OData 5.x, not served by NuGet):
// the base of the controllers that answer the OData routes.
using System.Web.Http;

namespace System.Web.OData
{
    public abstract class ODataController : ApiController
    {
    }
}
