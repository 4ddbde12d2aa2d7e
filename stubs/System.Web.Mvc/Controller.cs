// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): the base of the MVC controllers: views, view data and JSON results for the current request.
namespace System.Web.Mvc
{
    public abstract class Controller : IDisposable
    {
        public ControllerContext ControllerContext { get; set; }

        /// <summary>
        /// Falls back to a wrapper of HttpContext.Current when no controller context is set, where
        /// MVC gives null.
        /// </summary>
        public HttpContextBase HttpContext => ControllerContext?.HttpContext ?? (System.Web.HttpContext.Current == null ? null : new HttpContextWrapper(System.Web.HttpContext.Current));

        public HttpRequestBase Request => HttpContext?.Request;

        public ViewDataDictionary ViewData { get; set; } = new ViewDataDictionary();

        protected internal ViewResult View()
        {
            return View(null, null);
        }

        protected internal ViewResult View(object model)
        {
            return View(null, model);
        }

        protected internal virtual ViewResult View(string viewName, object model)
        {
            if (model != null)
            {
                ViewData.Model = model;
            }
            return new ViewResult { ViewName = viewName, ViewData = ViewData };
        }

        protected internal JsonResult Json(object data)
        {
            // MVC's default here refuses GET requests; this stub does not.
            return new JsonResult { Data = data };
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
