/*
 * Security failure exception for REST services, offering the three usual constructors, which pass
 * the message and inner exception to Exception.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class RestServiceSecurityException : Exception
    {
        public RestServiceSecurityException()
        {

        }

        public RestServiceSecurityException(string message) : base(message)
        {

        }

        public RestServiceSecurityException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
