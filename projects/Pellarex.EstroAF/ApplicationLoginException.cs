/*
 * Declares an exception type with the three usual Exception constructors. Each one only passes its
 * arguments to the base class, so the type adds no data or behaviour.
 */
using System;

namespace Pellarex.EstroAF
{
    public class ApplicationLoginException : Exception
    {
        public ApplicationLoginException()
            : base()
        {

        }

        public ApplicationLoginException(string message)
            : base(message)
        {

        }

        public ApplicationLoginException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
