/*
 * Client login failure exception offering the three usual constructors, which pass the message and
 * inner exception to Exception.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class RectClientLoginException : Exception
    {
        public RectClientLoginException()
        {

        }

        public RectClientLoginException(string message) : base(message)
        {

        }

        public RectClientLoginException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
