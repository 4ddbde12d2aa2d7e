/*
 * Declares an exception type whose three constructors only pass their arguments to Exception. It
 * adds no fields and no behaviour of its own.
 */
using System;

namespace Pellarex.EstroAF
{
    public class OnlineServiceParameterException : Exception
    {
        public OnlineServiceParameterException()
            : base()
        {

        }

        public OnlineServiceParameterException(string message)
            : base(message)
        {

        }

        public OnlineServiceParameterException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
