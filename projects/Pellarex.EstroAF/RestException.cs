/*
 * An exception that keeps an HTTP status code and builds its message from that code, for example
 * "REST StatusCode: NotFound".
 */
using System;
using System.Net;

namespace Pellarex.EstroAF
{
    public class RestException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public RestException(HttpStatusCode statusCode) : base($"REST StatusCode: {statusCode}")
        {
            this.StatusCode = statusCode;
        }
    }
}
