/*
 * Name, value and integer type code for one RestRpcClient call parameter.
 */
using System;

namespace RestClient
{
    public class WSRestParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public int Type { get; set; }
    }
}
