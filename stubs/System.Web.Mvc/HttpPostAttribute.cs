// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): restricts an action to POST requests.
namespace System.Web.Mvc
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class HttpPostAttribute : Attribute
    {
    }
}
