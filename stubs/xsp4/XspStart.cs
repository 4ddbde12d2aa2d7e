// Stand-in for the start of xsp4.exe (Mono.WebServer.XSP.Server.Main, Mono.WebServer.XSPWebSource and
// XSPWorker's request start), Debian's ASP.NET host under Mono. In Debian 12, xsp4 4.2 names TLS types
// (PrivateKeySelectionCallback, SecurityProtocolType, SslServerStream) that Mono 6.8's Mono.Security no
// longer holds, so those pieces don't load and the xsp4 command stops at once with a TypeLoadException.
// Everything else is xsp4's own: the listener loop and the application hosts (Mono.WebServer2's
// ApplicationServer), the connection I/O and keep-alive (XSPWorker), the request broker, the application
// host and the worker request (XSPWorkerRequest) that runs ASP.NET, loaded from xsp4.exe. This start does
// what xsp4 --address --port --applications --nonstop does, plain HTTP only.
//
//   mono XspStart.exe address port applications        e.g. 127.0.0.1 8080 /appserver:.,/AppServer:.
//
// It runs until it is killed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Mono.WebServer;

namespace Mono.WebServer.XSP
{
    public class XspStart
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: XspStart.exe address port applications");
                return 1;
            }

            var source = new PlainXspWebSource(IPAddress.Parse(args[0]), int.Parse(args[1]));
            var server = new ApplicationServer(source, Directory.GetCurrentDirectory());
            server.AddApplicationsFromCommandLine(args[2]);
            if (!server.Start(true, 500))
            {
                return 2;
            }

            Console.WriteLine("Listening on address: {0}", args[0]);
            Console.WriteLine("Listening on port: {0}", server.Port);
            Console.WriteLine("Root directory: {0}", Directory.GetCurrentDirectory());
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>
    /// XSPWebSource without TLS: a listening socket on the address, xsp4's own worker for each
    /// connection, xsp4's application host and request broker.
    /// </summary>
    public class PlainXspWebSource : WebSource
    {
        readonly IPEndPoint mBindAddress;

        public PlainXspWebSource(IPAddress address, int port)
        {
            mBindAddress = new IPEndPoint(address, port);
        }

        public override Socket CreateSocket()
        {
            var socket = new Socket(mBindAddress.AddressFamily, SocketType.Stream, ProtocolType.IP);
            socket.Bind(mBindAddress);
            return socket;
        }

        public override Worker CreateWorker(Socket client, ApplicationServer server)
        {
            return new PlainXspWorker(client, server);
        }

        public override Type GetApplicationHostType()
        {
            return typeof(XSPApplicationHost);
        }

        public override IRequestBroker CreateRequestBroker()
        {
            return new XSPRequestBroker();
        }
    }

    /// <summary>
    /// The connection worker. xsp4's XSPWorker does the reading, writing, closing (keep-alive
    /// included) and the handling of a bad request; only its request start, RunInternal, names the TLS stream type and can't be
    /// compiled, so Run reads the request line and headers and hands the request to the
    /// application host as RunInternal does for a plain connection.
    /// </summary>
    public class PlainXspWorker : Worker
    {
        static readonly Type mWorkerType = typeof(XSPApplicationHost).Assembly.GetType("Mono.WebServer.XSP.XSPWorker", true);

        readonly Worker mInner;
        readonly LingeringNetworkStream mStream;
        readonly Socket mSocket;
        readonly ApplicationServer mServer;
        readonly IPEndPoint mLocalEP;
        readonly IPEndPoint mRemoteEP;

        /// <summary>
        /// XSPWorker's constructor names the TLS types too, so the worker is made without it and
        /// given what that constructor sets for a plain connection.
        /// </summary>
        public PlainXspWorker(Socket client, ApplicationServer server)
        {
            mSocket = client;
            mServer = server;
            mStream = new LingeringNetworkStream(client, false);
            mLocalEP = (IPEndPoint)client.LocalEndPoint;
            mRemoteEP = (IPEndPoint)client.RemoteEndPoint;
            mInner = (Worker)FormatterServices.GetUninitializedObject(mWorkerType);
            Set("netStream", mStream);
            Set("stream", mStream);
            Set("sock", client);
            Set("server", server);
            Set("localEP", mLocalEP);
            Set("remoteEP", mRemoteEP);
            Set("requestId", -1);
        }

        public override void Run(object state)
        {
            try
            {
                var initial = new InitialWorkerRequest(mStream);
                Set("initial", initial);
                initial.ReadRequestData();
                RequestData rdata = initial.RequestData;

                VPathToHost vapp = mServer.GetApplicationForPath(null, mLocalEP.Port, rdata.Path, true);
                var host = vapp == null ? null : vapp.AppHost as XSPApplicationHost;
                if (host == null)
                {
                    byte[] notFound = HttpErrors.NotFound(rdata.Path);
                    Write(notFound, 0, notFound.Length);
                    Close();
                    return;
                }

                var broker = (XSPRequestBroker)vapp.RequestBroker;
                int requestId = broker.RegisterRequest(mInner);
                Set("broker", broker);
                Set("requestId", requestId);

                string redirect;
                vapp.Redirect(rdata.Path, out redirect);
                host.ProcessRequest(requestId, mLocalEP, mRemoteEP, rdata.Verb, rdata.Path, rdata.QueryString,
                    rdata.Protocol, rdata.InputBuffer, redirect, mSocket.Handle, null);
            }
            catch (Exception e)
            {
                mWorkerType.GetMethod("HandleInitialException", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mInner, new object[] { e });
            }
        }

        public override void SetReuseCount(int reuses)
        {
            mInner.SetReuseCount(reuses);
        }

        public override int GetRemainingReuses()
        {
            return mInner.GetRemainingReuses();
        }

        public override int Read(byte[] buffer, int position, int size)
        {
            return mInner.Read(buffer, position, size);
        }

        public override void Write(byte[] buffer, int position, int size)
        {
            mInner.Write(buffer, position, size);
        }

        public override void Close()
        {
            mInner.Close();
        }

        public override void Flush()
        {
            mInner.Flush();
        }

        public override bool IsConnected()
        {
            return mInner.IsConnected();
        }

        void Set(string field, object value)
        {
            mWorkerType.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mInner, value);
        }
    }
}
