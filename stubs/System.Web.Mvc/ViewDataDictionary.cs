// Stand-in for System.Web.Mvc (ASP.NET MVC 5, not served by NuGet here): the values an action hands to its view.
using System.Collections.Generic;

namespace System.Web.Mvc
{
    public class ViewDataDictionary : Dictionary<string, object>
    {
        public ViewDataDictionary() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public object Model { get; set; }
    }
}
