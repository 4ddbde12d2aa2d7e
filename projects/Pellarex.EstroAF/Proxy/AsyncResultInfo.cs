/*
 * Holds one finished asynchronous call's result or exception together with the callback meant to
 * receive it; SourceMethod is the only property the constructor leaves unset.
 */
using System;

namespace Pellarex.EstroAF.Proxy
{
    internal class AsyncResultInfo
    {
        public AsyncResultInfo(object result, System.Exception exception, Delegate uiCallback)
        {
            Result = result;
            Callback = uiCallback;
            Exception = exception;
        }

        public Delegate Callback { get; set; }

        public string SourceMethod { get; set; }

        public object Result { get; set; }

        public System.Exception Exception { get; set; }
    }
}
