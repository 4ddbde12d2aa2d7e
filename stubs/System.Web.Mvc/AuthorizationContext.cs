// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): what an authorization filter sees; a filter that sets Result stops the action.
namespace System.Web.Mvc
{
    public class AuthorizationContext : ControllerContext
    {
        public AuthorizationContext()
        {
        }

        public AuthorizationContext(HttpContextBase httpContext) : base(httpContext)
        {
        }

        public ActionResult Result { get; set; }
    }
}
