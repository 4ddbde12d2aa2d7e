/*
 * Data shapes for a JSON call that names a service, method and item, with its arguments and their
 * types, plus a serializable description of an exception.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class JsonVisionRPCException
    {
        public string Message { get; set; }

        public string StackTrace { get; set; }

        public string OriginalType { get; set; }

        public Dictionary<string, string> Data { get; set; }
    }
    public class JsonVisionRPC
    {
        public string Service { get; set; }
        public string Method { get; set; }

        public string ItemName { get; set; }

        public object[] Pars { get; set; }

        public Type[] Types { get; set; }

        public string Context { get; set; }
    }
}
