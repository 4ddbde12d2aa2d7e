// Stand-in for System.Web.OData.EnableQueryAttribute (Microsoft.AspNet.OData 5.x, not served by NuGet):
// applies the paging options $skip and $top of the request to the IQueryable an action returns.
using System.Linq;
using System.Net.Http;
using System.Web.Http.Filters;

namespace System.Web.OData
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class EnableQueryAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            var content = actionExecutedContext.Response?.Content as ObjectContent;
            if (content == null || !(content.Value is IQueryable queryable))
            {
                return;
            }

            // Only $skip and $top are applied here; $filter, $orderby and the other options are
            // ignored, and a value that does not parse is passed over instead of answered with
            // 400.
            var query = actionExecutedContext.Request.GetQueryNameValuePairs().ToDictionary(a => a.Key, a => a.Value, StringComparer.OrdinalIgnoreCase);
            if (query.TryGetValue("$skip", out var skip) && int.TryParse(skip, out int skipCount))
            {
                queryable = Apply(queryable, nameof(Queryable.Skip), skipCount);
            }
            if (query.TryGetValue("$top", out var top) && int.TryParse(top, out int topCount))
            {
                queryable = Apply(queryable, nameof(Queryable.Take), topCount);
            }
            content.Value = queryable;
        }

        static IQueryable Apply(IQueryable queryable, string method, int count)
        {
            var call = typeof(Queryable).GetMethods().First(m => m.Name == method && m.GetParameters().Length == 2 && m.GetParameters()[1].ParameterType == typeof(int))
                .MakeGenericMethod(queryable.ElementType);
            return (IQueryable)call.Invoke(null, new object[] { queryable, count });
        }
    }
}
