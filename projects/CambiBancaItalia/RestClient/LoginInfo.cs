/*
 * Connection settings passed to each REST client constructor: server, database source,
 * credentials, a timeout value (Program uses 60) and a numeric cloud id, all filled by Program
 * from command-line arguments.
 */
using System;

namespace RestClient
{
    public class LoginInfo
    {
        public String Server
        {
            get;
            set;
        }
        public String DBSource
        {
            get;
            set;
        }
        public String User
        {
            get;
            set;
        }
        public String Password
        {
            get;
            set;
        }
        public int Timeout
        {
            get;
            set;
        }
        public int IDCloud
        {
            get;
            set;
        }
    }
}
