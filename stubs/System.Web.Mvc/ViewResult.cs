// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): the view an action names, with its model and view data. The Razor view engine that
// renders it is not part of this stand-in.
namespace System.Web.Mvc
{
    public class ViewResult : ActionResult
    {
        public string ViewName { get; set; }
        public ViewDataDictionary ViewData { get; set; } = new ViewDataDictionary();
        public object Model => ViewData.Model;

        public override void ExecuteResult(ControllerContext context)
        {
            throw new InvalidOperationException("Nessun motore di visualizzazione per la vista " + ViewName);
        }
    }
}
