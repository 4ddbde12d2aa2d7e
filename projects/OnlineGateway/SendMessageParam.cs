/*
 * Request pushed by the hub's "SendMessage" call, read after unzipping and JSON deserialization.
 * IDMessage and IDLog are copied onto the reply.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace OnlineGateway
{
    public class SendMessageParam
    {
        public string IDMessage { get; set; }

        public string DBSource { get; set; }

        public string ItemName { get; set; }

        public string Action { get; set; }

        public string Json { get; set; }

        public int IDLog { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string CloudUserName { get; set; }

    }
}
