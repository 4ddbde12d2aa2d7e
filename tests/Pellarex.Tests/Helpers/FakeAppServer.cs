/*
 * Answers HTTP requests on a loopback port picked at construction. A background thread takes one
 * request at a time and copies its method, path, Authorization header and UTF-8 body into a
 * Request. It enqueues the Request, asks the handler for a status and body, and writes the body
 * back as JSON. The queue therefore holds requests in arrival order. Dispose closes the listener,
 * which makes the pending GetContext throw and ends the thread.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Pellarex.Tests.Helpers
{
    /// <summary>An HttpListener on 127.0.0.1 that plays the application server: it records each request and answers through a handler.</summary>
    public sealed class FakeAppServer : IDisposable
    {
        public sealed class Request
        {
            public string Method;
            public string Path;
            public string Authorization;
            public string Body;
        }

        private readonly HttpListener mListener = new HttpListener();
        /// <summary>
        /// Returns the status code and body text; a null body is sent empty.
        /// </summary>
        private readonly Func<Request, Tuple<int, string>> mHandler;
        private readonly Thread mThread;

        /// <summary>
        /// A concurrent queue, because the serving thread writes to it while the test thread reads
        /// it.
        /// </summary>
        public ConcurrentQueue<Request> Requests { get; } = new ConcurrentQueue<Request>();
        public int Port { get; }
        public string Address => "127.0.0.1:" + Port;

        public FakeAppServer(Func<Request, Tuple<int, string>> handler)
        {
            mHandler = handler;
            Port = FreePort();
            mListener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            mListener.Start();
            // A background thread, so it does not keep the test process alive.
            mThread = new Thread(Serve) { IsBackground = true };
            mThread.Start();
        }

        /// <summary>
        /// Binding to port 0 lets the operating system choose a free loopback port. The probe is
        /// stopped so the caller can bind that port itself.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                // GetContext blocks until a request arrives. After Dispose it throws and the loop
                // returns.
                try { context = mListener.GetContext(); }
                catch (Exception) { return; }
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.AbsolutePath,
                    Authorization = context.Request.Headers["Authorization"],
                    Body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()
                };
                // Recorded before the answer is sent, so a client that has its answer finds its
                // request already in the queue.
                Requests.Enqueue(request);
                Tuple<int, string> answer = mHandler(request);
                byte[] bytes = Encoding.UTF8.GetBytes(answer.Item2 ?? "");
                context.Response.StatusCode = answer.Item1;
                context.Response.ContentType = "application/json";
                // The length is set before the body is written, and Close completes the response.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
