// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): an action result written as JSON (here through Newtonsoft.Json).
namespace System.Web.Mvc
{
    public class JsonResult : ActionResult
    {
        public object Data { get; set; }

        public override void ExecuteResult(ControllerContext context)
        {
            var response = context.HttpContext.Response;
            response.ContentType = "application/json";
            if (Data != null)
            {
                response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(Data));
            }
        }
    }
}
