using System;

namespace RestClientExecutables
{
    /// <summary>
    /// One named, typed parameter; RestRpcClient sends a list of these in the payload's Parameters
    /// property.
    /// </summary>
    public class WSRestParameter
    {
        public string Name
        {
            get;
            set;
        }
        public object Value
        {
            get;
            set;
        }
        public int Type
        {
            get;
            set;
        }
    }
}
