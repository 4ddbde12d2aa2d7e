/*
 * Describes a request for a browser component, with the URL, method, headers, body and cookies
 * fixed at construction, plus a settable cookie type.
 */
using System.Collections.Generic;
using System.IO;

namespace Pellarex.EstroAF
{
    public class WebBrowserRequest
    {
        /// <summary>
        /// A blank URL becomes empty and a blank method becomes GET; null headers and cookies
        /// become empty collections, while Body may stay null.
        /// </summary>
        public WebBrowserRequest(string url, string method = null, Dictionary<string, string> headers = null, Stream body = null, List<WebBrowserCookie> cookies = null)
        {
            this.Url = string.IsNullOrWhiteSpace(url) ? string.Empty : url;
            this.Method = string.IsNullOrWhiteSpace(method) ? "GET" : method;
            this.Headers = headers ?? new Dictionary<string, string>();
            this.Body = body;
            this.Cookies = cookies ?? new List<WebBrowserCookie>();
        }

        public string Url { get; }
        public string Method { get; }
        public Dictionary<string, string> Headers {get;}
        public Stream Body { get; }
        public List<WebBrowserCookie> Cookies { get; }
    }

    public class WebBrowserCookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// New cookies default to HttpOnly.
        /// </summary>
        public bool IsHttpOnly { get; set; } = true;
    }
}
