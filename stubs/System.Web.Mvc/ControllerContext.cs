// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): the request an MVC controller serves.
namespace System.Web.Mvc
{
    public class ControllerContext
    {
        public ControllerContext()
        {
        }

        public ControllerContext(HttpContextBase httpContext)
        {
            HttpContext = httpContext;
        }

        public virtual HttpContextBase HttpContext { get; set; }
    }
}
