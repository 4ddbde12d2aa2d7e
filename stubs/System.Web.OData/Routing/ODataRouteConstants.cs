// Stand-in for System.Web.OData.Routing.ODataRouteConstants (Microsoft.AspNet.OData 5.x, not served by NuGet).
namespace System.Web.OData.Routing
{
    public static class ODataRouteConstants
    {
        public const string ODataPath = "odataPath";
        public const string ODataPathTemplate = "{*" + ODataPath + "}";
        public const string ConstraintName = "ODataConstraint";
        public const string Controller = "controller";
        public const string Action = "action";
    }
}
