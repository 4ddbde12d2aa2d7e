/*
 * Name, value and integer type code for one RestObreRa read parameter.
 */
using System;

namespace RestClient
{
    public class RestParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public int Type { get; set; }
    }
}
