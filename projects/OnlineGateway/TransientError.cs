/*
 * Pairs an occurrence count with the exception text, kept as a string.
 */
using System;
namespace OnlineGateway
{
    public class TransientError
    {
        public int Count { get; set; }
        public string Exception { get; set; }
    }
}
