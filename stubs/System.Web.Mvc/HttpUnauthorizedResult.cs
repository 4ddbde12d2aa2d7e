// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): the 401 answer.
namespace System.Web.Mvc
{
    public class HttpUnauthorizedResult : ActionResult
    {
        public override void ExecuteResult(ControllerContext context)
        {
            context.HttpContext.Response.StatusCode = 401;
        }
    }
}
