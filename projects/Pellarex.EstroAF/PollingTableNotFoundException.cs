/*
 * Declares an exception type that forwards its three standard constructors to Exception unchanged.
 * It holds no extra data and overrides nothing.
 */
using System;

namespace Pellarex.EstroAF
{
    public class PollingTableNotFoundException : Exception
    {
        public PollingTableNotFoundException()
            : base()
        {

        }

        public PollingTableNotFoundException(string message)
            : base(message)
        {

        }

        public PollingTableNotFoundException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
