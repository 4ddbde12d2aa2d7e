/*
 * Carries a message key with named parameter values; both are freely settable.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF
{
    public class WebBrowserMessage
    {
        public string Key { get; set; }
        public Dictionary<string, object> Params { get; set; }
    }
}
