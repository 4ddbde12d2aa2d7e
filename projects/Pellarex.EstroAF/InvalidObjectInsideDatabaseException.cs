/*
 * Declares an exception type that only forwards its three standard constructors to Exception. It
 * carries no extra fields and does nothing beyond what the base class does.
 */
using System;

namespace Pellarex.EstroAF
{
    public class InvalidObjectInsideDatabaseException : Exception
    {
        public InvalidObjectInsideDatabaseException()
            : base()
        {

        }

        public InvalidObjectInsideDatabaseException(string message)
            : base(message)
        {

        }

        public InvalidObjectInsideDatabaseException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
