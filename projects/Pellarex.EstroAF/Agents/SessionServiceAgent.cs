/*
 * Keeps one process-wide session agent that holds the logged-in user's credentials, the server
 * address and the timeouts used for remote calls, and keeps the server session alive.
 * InitSessionAgent supplies the host's callbacks. StartSession stores the user and starts a
 * 180-second polling timer. Each tick asks SessionUpdateCallback to refresh the session and
 * restarts the timer only when the refresh succeeds. Power and session-end system events stop or
 * resume polling, while GetRPCServer and the IRestSettingProvider settings turn the configured
 * mode and server into the base address for calls, resolving the host to an IP address once and
 * caching it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Proxy;
using Microsoft.Win32;

namespace Pellarex.EstroAF.Agents
{
    /// <summary>
    /// Obtained only through Current, since the constructor is private.
    /// </summary>
    internal class SessionServiceAgent : IRestSettingProvider
    {
        /// <summary>
        /// Created lazily by Current and guarded by mSyncObject.
        /// </summary>
        static SessionServiceAgent mGlobalServiceAgent = null;

        private static readonly object mSyncObject = new object();

        private System.Timers.Timer mPollingUserSession;
        /// <summary>
        /// Seconds between session refreshes; the constructor multiplies it by 1000 because
        /// Timer.Interval is in milliseconds.
        /// </summary>
        private const int ApplicationPollingInterval = 180;

        /// <summary>
        /// The operation timeout starts at 60 seconds and is only ever raised. InitSessionAgent and
        /// InitSessionTimeout then set the connection timeout equal to it, replacing any
        /// ConnectionTimeout read from configuration.
        /// </summary>
        private TimeSpan mDefaultConnectionTimeout;
        private TimeSpan mDefaultOperationTimeout;

        /// <summary>
        /// Per-item command timeouts read by GetTimeOut; null until SetMenuItemTimouts is called.
        /// </summary>
        private List<MenuItemTimeout> mMenuItemTimeoutList;

        /// <summary>
        /// Holds "user@tenant" while a session is active. StopSession sets it to an empty string,
        /// which makes IsUserLogged false and turns polling ticks into no-ops.
        /// </summary>
        private string mUserName = null;
        private string mPassword = null;

        private Action<String> mModeChangedCallback;

        /// <summary>
        /// When true, SubscribeSystemEvents attaches no power or session-end handlers.
        /// </summary>
        private bool mWebEnviroment = false;

        /// <summary>
        /// Last time ReduceMemoryFootprint trimmed the working set.
        /// </summary>
        private DateTime mLastCheckWorkingSet = DateTime.Now;

        private double mDefaultChannelMultiplicationFactor { get; set; }
        public Action<Exception> DefaultExceptionCallback { get; set; }
        public Action<PowerModes> PowerModeChangedCallback { get; set; }
        public Action<Exception> SessionExceptionCallback { get; set; }
        public Action<int, UserSessionState, Action<ResultEntity>> SessionUpdateCallback { get; set; }

        public bool IsUserLogged
        {
            get
            {
                return !String.IsNullOrEmpty(mUserName);
            }
        }
        public bool ResolveServerIpAddress { get; set; } = true;

        public string Mode
        {
            get
            {
                return mMode;
            }
        }

        int mProcessId = -1;

        private RestSetting mRestSettings;

        string mServer = String.Empty;
        /// <summary>
        /// Cached "host[:port]" from GetRPCServerIPAddress; an empty value means it is resolved
        /// again on next use.
        /// </summary>
        string mServerIPAddress = String.Empty;
        /// <summary>
        /// Transport mode: "STcp" and "WGZipHttps" are the values GetRPCServer treats specially,
        /// and any other value gives a plain http address.
        /// </summary>
        string mMode = String.Empty;

        private SessionServiceAgent()
        {
            // The callback is added to the process-wide ServicePointManager, so it applies to
            // every HTTPS request in the AppDomain. Certificates without errors are accepted. A
            // certificate whose only error is a name mismatch is accepted only when the request
            // targets the cached resolved server address.
            ServicePointManager.ServerCertificateValidationCallback +=
                  (a, b, c, e) => { return e == SslPolicyErrors.None || (e == SslPolicyErrors.RemoteCertificateNameMismatch && IsResolvedServerRequest(a)); };

            mDefaultConnectionTimeout = TimeSpan.FromSeconds(60d);

            // ConnectionTimeout is in seconds and must be an integer, because int.Parse throws
            // otherwise; when the key is absent, 60 seconds is kept.
            String connectionTimeout = ConfigurationManager.AppSettings["ConnectionTimeout"];
            if (!String.IsNullOrEmpty(connectionTimeout))
            {
                mDefaultConnectionTimeout = TimeSpan.FromSeconds(int.Parse(connectionTimeout));
            }

            mDefaultOperationTimeout = TimeSpan.FromSeconds(60d);

            // System.Timers.Timer raises Elapsed on a thread-pool thread; the timer is created
            // stopped and is started only by StartSession or by a successful refresh.
            mPollingUserSession = new System.Timers.Timer();
            mPollingUserSession.Interval = ApplicationPollingInterval * 1000;
            mPollingUserSession.Elapsed += mPollingUserSession_Elapsed;

            // The current process id is passed to SessionUpdateCallback with every update.
            mProcessId = Process.GetCurrentProcess().Id;

            // Server and Mode from configuration are defaults that the first InitSessionAgent
            // overload replaces.
            mServer = ConfigurationManager.AppSettings["Server"];
            mMode = ConfigurationManager.AppSettings["Mode"];

            ServicePointManager.Expect100Continue = false;

            ResolveServerIpAddress = true;

            // ResolveServerAddress is case-insensitive: "true" or "1" enables resolution, any
            // other non-empty value disables it, and a missing key leaves it enabled.
            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["ResolveServerAddress"]))
            {
                string resolveServerAddressString = ConfigurationManager.AppSettings["ResolveServerAddress"].ToLower();
                ResolveServerIpAddress = resolveServerAddressString == "true" || resolveServerAddressString == "1";
            }
        }

        private bool IsResolvedServerRequest(object sender)
        {
            // Returns true only when the request's host equals the host part of the cached
            // resolved address. Uri drops the port, so a cached "localhost:8080" matches a request
            // to localhost on any port.
            HttpWebRequest request = sender as HttpWebRequest;
            string resolvedAddress = mServerIPAddress;
            Uri resolvedUri;
            if (request == null || !ResolveServerIpAddress || String.IsNullOrEmpty(resolvedAddress)
                || !Uri.TryCreate("https://" + resolvedAddress, UriKind.Absolute, out resolvedUri))
            {
                return false;
            }

            return String.Equals(request.RequestUri.Host, resolvedUri.Host, StringComparison.OrdinalIgnoreCase);
        }

        private void SubscribeSystemEvents()
        {
            if (!mWebEnviroment)
            {
                Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
                Microsoft.Win32.SystemEvents.SessionEnded += SystemEvents_SessionEnded;
            }
        }

        /// <summary>
        /// Double-checked lock creates a single instance on first access; later reads skip the
        /// lock.
        /// </summary>
        public static SessionServiceAgent Current
        {
            get
            {
                if (mGlobalServiceAgent == null)
                {
                    lock (mSyncObject)
                    {
                        if (mGlobalServiceAgent == null)
                        {
                            mGlobalServiceAgent = new SessionServiceAgent();
                        }
                    }

                }
                return mGlobalServiceAgent;
            }
        }

        /// <summary>
        /// Assegnare solo a SessionServiceAgentFactory da invocare all'interno dell'AppDomain isolato
        /// </summary>
        internal void InitSessionAgent(String mode,
            String server,
            int timeOut,
            Action<String> modeChangedCallback,
            Action<Exception> defaultExceptionCallback,
            Action<PowerModes> powerModeChangedCallback,
            Action<Exception> sessionExceptionCallback,
            Action<int, UserSessionState, Action<ResultEntity>> sessionUpdateCallback
            )
        {
            // Stores the host's callbacks and replaces the mode and server read from
            // configuration.
            UIContext.Current.Init(defaultExceptionCallback);

            this.DefaultExceptionCallback = defaultExceptionCallback;
            this.PowerModeChangedCallback = powerModeChangedCallback;
            this.SessionExceptionCallback = sessionExceptionCallback;
            this.SessionUpdateCallback = sessionUpdateCallback;

            mMode = mode;
            mServer = server;

            // timeOut is in seconds. Example: 120 is above the 60-second default, so both timeouts
            // become 120 s; 30 is not, so the operation timeout stays 60 s and the connection
            // timeout is set to 60 s too.
            TimeSpan ts = TimeSpan.FromSeconds(timeOut);
            if (ts.TotalMilliseconds > mDefaultOperationTimeout.TotalMilliseconds)
            {
                mDefaultConnectionTimeout = ts;
                mDefaultOperationTimeout = ts;
            }
            else
            {
                mDefaultConnectionTimeout = mDefaultOperationTimeout;
            }

            this.mModeChangedCallback = modeChangedCallback;

            // Subscribes power and session-end events; this overload leaves the web flag at its
            // previous value.
            SubscribeSystemEvents();
        }

        /// <summary>
        /// Variant that keeps the mode and server read from configuration and records whether the
        /// host is a web environment, which suppresses system event subscriptions.
        /// </summary>
        internal void InitSessionAgent(
                                Action<Exception> defaultExceptionCallback,
                                Action<PowerModes> powerModeChangedCallback,
                                Action<Exception> sessionExceptionCallback,
                                Action<int, UserSessionState, Action<ResultEntity>> sessionUpdateCallback,
                                bool webEnviroment = false
                            )
        {
            UIContext.Current.Init(defaultExceptionCallback);

            this.DefaultExceptionCallback = defaultExceptionCallback;
            this.PowerModeChangedCallback = powerModeChangedCallback;
            this.SessionExceptionCallback = sessionExceptionCallback;
            this.SessionUpdateCallback = sessionUpdateCallback;

            mWebEnviroment = webEnviroment;

            SubscribeSystemEvents();
        }

        internal System.ComponentModel.AsyncOperation UIAsyncOperation
        {
            get
            {
                return Pellarex.EstroAF.Core.UIContext.Current.AsyncOperation;
            }
        }

        /// <summary>
        /// Forwards to the host through SessionUpdateCallback with this process id.
        /// InitSessionAgent must have set the callback before polling or a resume runs, otherwise
        /// Invoke throws NullReferenceException.
        /// </summary>
        private void UpdateSessionAsync(UserSessionState userSessionState, Action<ResultEntity> callback)
        {
            SessionUpdateCallback.Invoke(mProcessId, userSessionState, callback);
        }

        /// <summary>
        /// Stops polling at system logoff or shutdown; the timer is not restarted here.
        /// </summary>
        private void SystemEvents_SessionEnded(object sender, SessionEndedEventArgs e)
        {
            mPollingUserSession.Stop();
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case PowerModes.Resume:
                    //Durante un test simulato non ci possono essere riattivazioni sessioni non testate
                    //ovviamente in questo modo non si forza il re-Login, comportamento da verificare ed omogenizzare
                    //useremo la struttura userContext per forzare il test da farsi.
                    if (UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") != null)
                    {
                        return;
                    }

                    // Runs on a pool thread so the 60-second Sleep below does not block the system
                    // event thread.
                    ThreadPoolHelper.QueueUserWorkItem((o) =>
                    {
                        try
                        {
                            //Per problemi di connessioni intermittenti sarebbe opportuno dare del tempo al sistema per ristabilirla stabilmente, in questo modo si evitano falsi positivi che fanno fornire l'errore di sessione scaduta, simuliamo qa questo scopo il UpdateSessionAsync
                            //sotto il controllo utente in modo da avere un timestamp non molto lontano al riavvio allo stato valido. 
                            //o comunque che sia inferiore ai 180 del time out
                            Thread.Sleep(60000);

                            // Polling was stopped at Suspend and is restarted only by a refresh
                            // without errors. Errors are reported as SessionExpiredException
                            // carrying the server messages.
                            UpdateSessionAsync(UserSessionState.Valid, (result) =>
                            {
                                //Ancora una volta era in errore.
                                if (!result.MessageList.HasErrors)
                                {
                                    mPollingUserSession.Start();
                                }
                                else
                                {
                                    SessionExceptionCallback.Invoke(new SessionExpiredException() { MessageList = result.MessageList });
                                }
                            });

                            PowerModeChangedCallback.Invoke(e.Mode);
                        }
                        catch (Exception ex)
                        {
                            // Errors from the wait, the refresh request or the host notification
                            // go to SessionExceptionCallback instead of escaping the pool thread.
                            SessionExceptionCallback.Invoke(ex);
                        }
                    }, null);


                    break;
                case PowerModes.Suspend:
                    try
                    {
                        // Polling stays stopped while suspended; only the Resume path or a new
                        // StartSession starts it again.
                        mPollingUserSession.Stop();
                        PowerModeChangedCallback.Invoke(e.Mode);
                    }
                    catch (Exception ex)
                    {
                        SessionExceptionCallback.Invoke(ex);
                    }
                    break;
                case PowerModes.StatusChange:
                    break;
                default:
                    break;
            }
        }


        void mPollingUserSession_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping first makes each tick one-shot, so no second refresh starts while this one
            // is pending; the success branch of the callback starts the timer again.
            mPollingUserSession.Stop();

            if (!String.IsNullOrEmpty(mUserName))
            {
                // Ensures the pool thread's principal is the UserContext before the refresh is
                // sent.
                if (!(Thread.CurrentPrincipal is UserContext))
                {
                    Thread.CurrentPrincipal = UserContext.Current;
                }

                UpdateSessionAsync(UserSessionState.Valid, (result) =>
                {
                    // A null result counts as expired, with an empty MessageList, and an error
                    // result passes its messages on. In both cases polling stays stopped.
                    if (result != null)
                    {
                        if (result.MessageList.HasErrors)
                        {
                            SessionExceptionCallback.Invoke(new SessionExpiredException() { MessageList = result.MessageList });
                        }
                        else
                        {
                            mPollingUserSession.Start();
                        }
                    }
                    else
                    {
                        SessionExceptionCallback.Invoke(new SessionExpiredException() { MessageList = new MessageList() });
                    }
                }
               );

                // Runs on every tick that has a logged-in user, while the refresh may still be
                // pending.
                ReduceMemoryFootprint();
            }
        }

        /// <summary>
        /// Trims the working set through MemoryHelper when enough time has passed since
        /// mLastCheckWorkingSet, then resets that timestamp.
        /// </summary>
        private void ReduceMemoryFootprint()
        {
            TimeSpan ts = DateTime.Now.Subtract(mLastCheckWorkingSet);

            if (ts.Minutes > 5)
            {
                mLastCheckWorkingSet = DateTime.Now;
                MemoryHelper.ReduceWorkingSet();
            }
        }

        internal void StartSession(UserContext context, string password)
        {
            // Clearing the cached settings makes the next Settings read rebuild them with the new
            // user and password.
            mRestSettings = null;

            UserContextCore.UpdateContext(context);

            // Read after UpdateContext, so the tenant is the new context's; user u1 in tenant 7 is
            // stored as "u1@7".
            this.mUserName = context.User + "@" + UserContextCore.Current.IdTenant;
            this.mPassword = password;

            if (String.IsNullOrEmpty(mUserName))
            {
                throw new Exception("UserName non può essere nullo!");
            }

            object isConfigurator = context.GetData("IsConfigurator");

            // Configurator sessions get credentials but no polling and no reporting preload.
            if (isConfigurator != null && (bool)isConfigurator)
            {
                return;
            }

            // An extensions store passed in the context as a serialized string is loaded into
            // PagedTypeExtensionsStore and then removed from the context.
            if (context.ExistData("PagedTypeExtensionsStore"))
            {
                PagedTypeExtensionsStore.Current.Set((List<PagedTypeExtension>)SerializeHelper.DataContractDeserialize((string)context.GetData("PagedTypeExtensionsStore")));
                context.RemoveData("PagedTypeExtensionsStore");
            }


            // Polling starts only after the user and password are in place, since ticks do nothing
            // without a user name.
            mPollingUserSession.Start();

            // Fire-and-forget: it runs on a pool thread and never reports failures.
            SafePreloadDevExpressReporting();
        }

        internal void StopSession()
        {
            // Stopping the timer and clearing the user name both keep later ticks from refreshing
            // the ended session.
            mPollingUserSession.Stop();
            this.mUserName = "";
            this.mPassword = "";
            this.mRestSettings = null;
        }


        internal void InitSessionTimeout(StartupInfo startUpInfo)
        {
            // OperationTimeout is in seconds and is scaled by ChannelMultiplicationFactor. With a
            // 60 s timeout, 30 with factor 2 gives 60 s, which does not exceed it and is ignored;
            // 45 with factor 2 gives 90 s and replaces it.
            TimeSpan ts = TimeSpan.FromMilliseconds(1000 * Convert.ToDouble(startUpInfo.OperationTimeout) * startUpInfo.ChannelMultiplicationFactor);
            if (ts.TotalMilliseconds > mDefaultOperationTimeout.TotalMilliseconds)
            {
                mDefaultOperationTimeout = ts;
            }

            // After this call the connection timeout always equals the operation timeout.
            mDefaultConnectionTimeout = mDefaultOperationTimeout;

            mDefaultChannelMultiplicationFactor = startUpInfo.ChannelMultiplicationFactor;

        }

        /// <summary>
        /// Built lazily from the current user and tenant contexts and cached until StartSession or
        /// StopSession clears it. A later server change through SetPrivateNodeName does not alter
        /// an already built ServerAddress.
        /// </summary>
        RestSetting IRestSettingProvider.Settings
        {
            get
            {
                if (this.mRestSettings == null)
                {
                    this.mRestSettings = new RestSetting
                    {
                        IdTenant = UserContextCore.Current.IdTenant,
                        DBSource = UserContext.Current.DatabaseInfo.DBSource,
                        User = UserContext.Current.User,
                        ServerAddress = GetHttpAppServerUrl(),
                        Password = mPassword,
                    };
                }

                return this.mRestSettings;
            }
        }

        string GetHttpAppServerUrl()
        {
            // GetRPCServer runs first in every mode, so outside STcp it may trigger the one-time
            // DNS resolution.
            string httpServerPath = GetRPCServer() + "/AppServer/";
            // In STcp mode the path is always the fixed local address, whatever server is
            // configured.
            if (mMode == "STcp")
            {
                httpServerPath = "http://localhost:51459/AppServer/";
            }

            return httpServerPath;
        }
        public TimeSpan GetTimeOut(string itemName)
        {
            if (mMenuItemTimeoutList == null)
            {
                return mDefaultOperationTimeout;
            }

            if (String.IsNullOrEmpty(itemName))
            {
                return mDefaultOperationTimeout;
            }

            // Item names are matched case-insensitively through ToLower and the first match wins;
            // a CommandTimeout of zero or less falls back to the default operation timeout.
            MenuItemTimeout elf = mMenuItemTimeoutList.FirstOrDefault(a => a.Item.ToLower() == itemName.ToLower());

            if (elf != null && elf.CommandTimeout > 0)
            {
                return TimeSpan.FromSeconds(elf.CommandTimeout);
            }

            return mDefaultOperationTimeout;
        }

        public string GetRPCServer()
        {
            if (mMode == "STcp")
            {
                // STcp accepts only a server of the form "localhost:port"; any other or empty
                // value falls back to the fixed local port 51459.
                if (String.IsNullOrEmpty(mServer) || !mServer.ToLower().StartsWith("localhost:"))
                {
                    return "http://localhost:51459";
                }

                return "http://" + mServer;
            }

            if (mMode == "WGZipHttps")
            {
                if (ResolveServerIpAddress)
                {
                    return "https://" + GetRPCServerIPAddress();
                }
                else
                {
                    return "https://" + mServer;
                }
            }

            if (ResolveServerIpAddress)
            {
                return "http://" + GetRPCServerIPAddress();
            }
            else
            {
                return "http://" + mServer;
            }
        }

        /// <summary>
        /// Resolves once and caches the result. "host:port" is split on ':' and the host is looked
        /// up through DNS. The first IPv4 address is preferred over other families, and the port is
        /// appended again. If no address comes back, the configured server is used unchanged.
        /// </summary>
        private string GetRPCServerIPAddress()
        {
            if (String.IsNullOrEmpty(mServerIPAddress))
            {
                string[] servAndPort = mServer.Split(':');
                String port = null;

                string ipOrHost = servAndPort[0];

                if (servAndPort.Length > 1)
                {
                    port = servAndPort[1];
                }

                List<IPAddress> ipList = Dns.GetHostAddresses(ipOrHost).ToList();
                if (ipList.Count > 0)
                {
                    IPAddress ipAddress = ipList.FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
                    if (ipAddress != null)
                    {
                        this.mServerIPAddress = String.IsNullOrEmpty(port) ? ipAddress.ToString() : ipAddress.ToString() + ":" + port;
                    }
                    else
                    {
                        this.mServerIPAddress = String.IsNullOrEmpty(port) ? ipList[0].ToString() : ipList[0].ToString() + ":" + port;
                    }
                }
                else
                {
                    this.mServerIPAddress = mServer;
                }

                mServerIPAddress = mServerIPAddress.Replace("127.0.0.1", "localhost");
            }

            return mServerIPAddress;
        }

        public void SetMenuItemTimouts(List<MenuItemTimeout> menuItemTimeouts)
        {
            mMenuItemTimeoutList = menuItemTimeouts;
        }

        public List<MenuItemTimeout> GetMenuItemTimouts()
        {
            return mMenuItemTimeoutList;
        }

        internal string GetUserPassword()
        {
            return mPassword;
        }

        /// <summary>
        /// Switches to an explicitly named node by discarding the cached IP and turning resolution
        /// off. GetRPCServer then uses the name as given, and name-mismatch certificates are no
        /// longer accepted.
        /// </summary>
        internal void SetPrivateNodeName(string nodeName)
        {
            this.mServer = nodeName;
            mServerIPAddress = String.Empty;
            ResolveServerIpAddress = false;
        }

        private void SafePreloadDevExpressReporting()
        {
            // The async lambda is passed as an Action, so it runs as async void. The surrounding
            // try keeps any exception, including one from ThrowRestExceptionIfAny on a failed
            // response, inside the empty catch.
            ThreadPoolHelper.QueueUserWorkItem(new Action(async () =>
            {
                try
                {
                    Uri uri = new Uri(GetHttpAppServerUrl());

                    CookieContainer cookieContainer = new CookieContainer();
                    
                    using (HttpClientHandler handler = new HttpClientHandler()
                    {
                        CookieContainer = cookieContainer
                    })
                    using (HttpClient httpClient = new HttpClient(handler)
                    {
                        BaseAddress = uri,
                        Timeout = TimeSpan.FromMinutes(1.0)
                    })
                    {
                        // The user context travels as the .CryptedUserContext cookie, encrypted by
                        // Base64Helper and set on the handler's container before the request is
                        // sent.
                        string cryptedContext = Base64Helper.Encrypt(UserContextCore.SerializeForWCF());
                        cookieContainer.Add(uri, new Cookie(".CryptedUserContext", cryptedContext));
                      
                        // Send HTTP POST to Reports/Preload to warm up server side reporting
                        HttpContent jsonContent = HttpClientHelper.CreateJsonContent(new { }, null);
                        var compilationPreloadResult = await httpClient.PostAsync("Reports/Preload", jsonContent);
                        HttpClientHelper.ThrowRestExceptionIfAny(compilationPreloadResult);
                    }
                }
                catch
                {

                }
            }));
        }
    }
}
