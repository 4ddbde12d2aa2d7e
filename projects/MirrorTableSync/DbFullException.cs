/*
 * Exception with only a message, passed unchanged to the base Exception.
 */
using System;

namespace MirrorTableSync
{
    public class DbFullException : Exception
    {
        public DbFullException(string message) : base(message)
        {
        }
    }
}
