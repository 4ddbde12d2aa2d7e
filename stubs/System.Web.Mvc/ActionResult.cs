// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): the result of an MVC action.
namespace System.Web.Mvc
{
    public abstract class ActionResult
    {
        public abstract void ExecuteResult(ControllerContext context);
    }
}
