/*
 * Exception that names the failing service: the constructor stores the name in Data, and Message
 * puts it first, so service Orders with message timeout reads "Orders, timeout".
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class WSServiceException : Exception
    {
        public WSServiceException(string serviceName, string message)
            : base(message)
        {
            Data.Add("ServiceName", serviceName);
        }


        public override string Message
        {
            get
            {
                return string.Format("{0}, {1}", Data["ServiceName"], base.Message);//InvariantCultureCodeSnippet
            }
        }
    }
}
