/*
 * Reply posted to og-end after a message is handled. Exception holds the error message when
 * handling failed.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace OnlineGateway
{
    public class SendMessageReturn
    {
        public string IDMessage { get; set; }
        public int IDLog { get; set; }
        public string Json { get; set; }
        public string Exception { get; set; }
        public double OnPremiseExecutionMS { get; set; }
    }
}
