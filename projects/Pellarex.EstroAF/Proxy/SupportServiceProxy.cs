/*
 * Client-side calls to the remote "SupportService". Each public async method packs its arguments
 * into a JsonVisionRPC, whose Pars and Types arrays must match position by position, and hands it
 * to the base MakeRPCAsync; that call delivers the deserialized reply to the callback. Login and
 * startup-info calls wrap a private Core method, so the shared SessionServiceAgent.Current
 * singleton is updated before the caller's callback runs. Login values travel AES-encrypted in a
 * DataParameters bag. RouteApplication works out a private node name from an HTTP lookup or a
 * local routing.xml cache and hands it to the same agent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Net.Http;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;

using Pellarex.EstroAF.Agents;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Proxy
{
	//Classe che permette di interagire col servizio di Supporto da parte dei client
	public class SupportServiceProxy:ServiceProxyBase
	{
		/// <summary>
		/// Key for every login and configurator parameter. HW_LOG_KEY encrypts the hardware log
		/// payload, and PRIVATE_NODE_SERVICE_KEY encrypts the timestamp header sent to the node
		/// lookup service.
		/// </summary>
		private const string mKEY = "<login-parameters-key>";
		private const string HW_LOG_KEY = "<hw-log-key>";
		private const string PRIVATE_NODE_SERVICE_KEY = "<private-node-service-key>";

		/// <summary>
		/// The token and exception callback are passed straight to ServiceProxyBase; this class
		/// keeps no copy of them.
		/// </summary>
		public SupportServiceProxy(CancellationToken token, Action<Exception> exceptionCallback):base(token, exceptionCallback)
		{
		}
		/// <summary>
		/// Reads the current process on every access. Login parameters and QuitSession use it,
		/// while UpdateSessionAsync takes its process id from the caller instead.
		/// </summary>
		protected int ProcessId
		{
			get
			{
				Process p = Process.GetCurrentProcess();
				return p.Id;
			}
		}
		/// <summary>
		/// Current process name; sent encrypted among the login parameters.
		/// </summary>
		protected string ProcessName
		{
			get
			{
				Process p = Process.GetCurrentProcess();
				return p.ProcessName;
			}
		}
		/// <summary>
		/// Gives the session agent a delegate that forwards to UpdateSessionAsync, so the agent
		/// reports session state to the server through this proxy.
		/// </summary>
		public void InitSessionAgent(Action<Exception> defaultExceptionCallback, Action<PowerModes> powerModeChangedCallback, Action<Exception> sessionException, bool webEnviroment=false)
		{
			SessionServiceAgent.Current.InitSessionAgent
				(defaultExceptionCallback, powerModeChangedCallback, sessionException,
				(processId,sessionState,callback) => UpdateSessionAsync(processId, sessionState, callback), webEnviroment);
		}
		/// <summary>
		/// Same wiring as the simpler overload, plus mode, server, timeout and a mode-change
		/// callback. No web-environment flag is passed here.
		/// </summary>
		public void InitSessionAgent(string mode,string server,int timeOut,Action<string> modeChangedCallback, Action<Exception> defaultExceptionCallback, Action<PowerModes> powerModeChangedCallback, Action<Exception> sessionException)
		{
			SessionServiceAgent.Current.InitSessionAgent(mode, server, timeOut,modeChangedCallback,defaultExceptionCallback, powerModeChangedCallback, sessionException, (processId, sessionState, callback) => UpdateSessionAsync(processId, sessionState, callback));
		}
		/// <summary>
		/// Same as the previous overload, then applies the IP-resolution flag to the already
		/// initialized singleton.
		/// </summary>
		public void InitSessionAgent(string mode, string server, int timeOut, Action<string> modeChangedCallback, Action<Exception> defaultExceptionCallback, Action<PowerModes> powerModeChangedCallback, Action<Exception> sessionException,bool resolveServerIpAddress)
		{
			SessionServiceAgent.Current.InitSessionAgent(mode, server, timeOut, modeChangedCallback, defaultExceptionCallback, powerModeChangedCallback, sessionException, (processId, sessionState, callback) => UpdateSessionAsync(processId, sessionState, callback));
			// Assigned after InitSessionAgent, so the value is set on the agent as it stands once
			// initialization is done.
			SessionServiceAgent.Current.ResolveServerIpAddress = resolveServerIpAddress;
		}
		/// <summary>
		/// Builds the Login payload. Each text value is AES-encrypted with mKEY and sent as
		/// DataType.String, even numbers such as the tenant id and process id. Password is included
		/// whenever it is non-null, so an empty password is still sent, while NewPassword is added
		/// only when non-empty.
		/// </summary>
		private DataParameters CreateLoginParameters(int idTenant, string user, string password, string newPassword, string dbSource, DateTime dataApp, bool isServiceConnector)
		{
			DataParameters parameters = new DataParameters();

			string sValue = CryptHelper.EncryptStringAES(idTenant.ToString(), mKEY);
			parameters.Add(new DataParameter("IdTenant", DataType.String, sValue));

			sValue = CryptHelper.EncryptStringAES(user, mKEY);
			parameters.Add(new DataParameter("UserName", DataType.String, sValue));

			if (password != null)
			{
				sValue = CryptHelper.EncryptStringAES(password, mKEY);
				parameters.Add(new DataParameter("Password", DataType.String, sValue));
			}

			if (!String.IsNullOrEmpty(newPassword))
			{
				sValue = CryptHelper.EncryptStringAES(newPassword, mKEY);
				parameters.Add(new DataParameter("NewPassword", DataType.String, sValue));
			}

			parameters.Add(new DataParameter("DBSource", DataType.String, CryptHelper.EncryptStringAES(dbSource, mKEY)));
			// The date is formatted day/month/year with two-digit day and month before encryption.
			// The '/' in a custom .NET format becomes the current culture's date separator.
			parameters.Add(new DataParameter("ApplicationDate", DataType.String, CryptHelper.EncryptStringAES(dataApp.ToString("dd/MM/yyyy"), mKEY)));

			// A context that already exists means the user is logged in, so the server is told
			// this login changes credentials.
			if (UserContext.Current != null)
				parameters.Add(new DataParameter("ChangeCredential", DataType.Boolean, true));

			// Resolves the local machine's host name through DNS. The bag is newly built and holds
			// no ClientName yet, so the entry is added here.
			string clientName = Dns.GetHostEntry("LocalHost").HostName;
			if (parameters.FindByName("ClientName") == null)
				parameters.Add(new DataParameter("ClientName", DataType.String, CryptHelper.EncryptStringAES(clientName, mKEY)));
			parameters.Add(new DataParameter("ProcessId", DataType.String, CryptHelper.EncryptStringAES(ProcessId.ToString(), mKEY)));
			parameters.Add(new DataParameter("ProcessName", DataType.String, CryptHelper.EncryptStringAES(ProcessName, mKEY)));
            // The flag is sent only when true; when false the parameter is left out rather than
            // sent as false.
            if (isServiceConnector)
            {
                parameters.Add(new DataParameter("IsServiceConnector", DataType.Boolean, true));
            }

            return parameters;
		}
		/// <summary>
		/// Plain login: same as the full overload with isServiceConnector false.
		/// </summary>
		public void LoginAsync(int idTenant, string user, string password, string newPassword, string dbSource, DateTime dataApp, Action<UserContext> callback)
		{
		    this.LoginAsync(idTenant, user, password,newPassword,dbSource,dataApp,false, callback);
			
		}
        /// <summary>
        /// Runs the RPC login, then, only on a non-null context, starts the local session and
        /// clears the DMS temp locations. The caller's callback runs in both cases, receiving null
        /// on failure.
        /// </summary>
        public void LoginAsync(int idTenant, string user, string password, string newPassword, string dbSource, DateTime dataApp,
            bool isServiceConnector, Action<UserContext> callback)
        {
            LoginAsyncCore(idTenant, user, password, newPassword, dbSource, dataApp,isServiceConnector, (context) =>
            {
                if (context != null)
                {
                    // After a successful password change the new password is the valid one, so the
                    // session agent is given that instead of the old one.
                    if (!string.IsNullOrEmpty(newPassword))
                        password = newPassword;
                    SessionServiceAgent.Current.StartSession(context, password);
                    TempFileHelper.EraseDMSLocations();
                }
                callback(context);
            });

        }
        /// <summary>
        /// Serializes the entity to JSON, encrypts it with HW_LOG_KEY, then compresses the
        /// ciphertext. The server must reverse these steps in the opposite order. The reply is
        /// ignored through an empty callback, and nothing is sent when UseRPC is off.
        /// </summary>
        private void SendLogHW(LogHWEntity entity)
        {
            if (JsonVisionRPCConfig.Current.UseRPC)
            {
                string m = JsonHelper.Serialize(entity);
                string jsondata = CryptHelper.EncryptStringAES(m, HW_LOG_KEY);
                jsondata = StringHelper.Zip(jsondata);

                var rpc = new JsonVisionRPC()
                {
                    Service = "SupportService",
                    Context = UserContextCore.SerializeForJsonVisionRPC(),
                    Method = "SendLogHW",
                    ItemName = null,
                    Pars = new object[] { jsondata },
                    Types = new Type[]
                    {
                        typeof(string)
                    },
                };
                // Effettua una chiamatata ed un deserialize del risultato
                
                MakeRPCAsync<UserContext>(rpc, (context) =>
                {
                });
            }
        }
		/// <summary>
		/// Sends the encrypted parameters as "Login". When the returned context carries a
		/// "SendHWData" entry, it queues a background hardware-log upload and calls the callback
		/// without waiting for it.
		/// </summary>
		private void LoginAsyncCore(int idTenant,string user, string password, string newPassword, string dbSource, DateTime dataApp,
            bool isServiceConnector, Action<UserContext> callback)
		{
            DataParameters parameters = CreateLoginParameters(idTenant, user, password,newPassword, dbSource, dataApp, isServiceConnector);
			// Effettua una chiamatata ed un deserialize del risultato

			JsonVisionRPC rpc = new JsonVisionRPC()
			{
				Service = "SupportService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "Login",
				ItemName = null,
				Pars = new object[] { parameters },
				Types = new Type[]
					{
						typeof(DataParameters)
					},
			};
			// Effettua una chiamatata ed un deserialize del risultato
			MakeRPCAsync<UserContext>(rpc, (context) => 
			{
                if (context != null && context.ExistData("SendHWData"))
                {
                    //chiamata asincrona non attendo la risposta
                    ThreadPoolHelper.QueueUserWorkItem((x) =>
                    {
                        try
                        {
                            // The context arrives as the work item's state object. IdAttivazione
                            // is unboxed straight to int, so any other stored type throws, and the
                            // catch below absorbs that along with send errors.
                            IUserContext tContext = x as IUserContext;
                            if (tContext != null)
                            {
                                LogHWEntity t = LogHWEntity.CreateNew();
                                t.IdAttivazione = (int)tContext.GetData("IdAttivazione");
                                // Marks the log entry as coming from a client rather than a
                                // server.
                                t.IsServer = false;
                                SendLogHW(t);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }, CancellationToken.None, context);
                }
                callback(context);	
			});		
 		}
		/// <summary>
		/// Reduced login payload for the configurator. DBSource is fixed to "AppConfig" and the
		/// application date is today's local date. There is no new password, process data,
		/// ChangeCredential or service-connector flag.
		/// </summary>
		private DataParameters CreateConfiguratorLoginParameters(int idTenant, string userName, string password)
		{
			DataParameters parameters = new DataParameters();

			string sValue = CryptHelper.EncryptStringAES(idTenant.ToString(), mKEY);
			parameters.Add(new DataParameter("IdTenant", DataType.String, sValue));

			sValue = CryptHelper.EncryptStringAES(userName, mKEY);
			parameters.Add(new DataParameter("UserName", DataType.String, sValue));

			if (password != null)
			{
				sValue = CryptHelper.EncryptStringAES(password, mKEY);
				parameters.Add(new DataParameter("Password", DataType.String, sValue));
			}

			parameters.Add(new DataParameter("DBSource", DataType.String, CryptHelper.EncryptStringAES("AppConfig", mKEY)));
			parameters.Add(new DataParameter("ApplicationDate", DataType.String, CryptHelper.EncryptStringAES(DateTime.Now.ToString("dd/MM/yyyy"), mKEY)));
			string clientName = Dns.GetHostEntry("LocalHost").HostName;
			if (parameters.FindByName("ClientName") == null)
				parameters.Add(new DataParameter("ClientName", DataType.String, CryptHelper.EncryptStringAES(clientName, mKEY)));

			return parameters;
		}
		/// <summary>
		/// On a non-null context, starts the session with the super-user password; the callback
		/// always receives the raw result.
		/// </summary>
		public void LoginConfiguratorAsync(int idTenant, string userName,string superUserPassword, Action<UserContext> callback)
		{
			LoginConfiguratorAsyncCore(idTenant, userName, superUserPassword, (context) =>
			{
				if (context != null)
					SessionServiceAgent.Current.StartSession(context, superUserPassword);
				callback(context);
			});
		}
		/// <summary>
		/// Sends "LoginConfigurator" and passes the reply through unchanged, with no hardware-log
		/// step as in LoginAsyncCore.
		/// </summary>
		private void LoginConfiguratorAsyncCore(int idTenant, string userName, string superUserPassword, Action<UserContext> callback)
		{
			DataParameters parameters = CreateConfiguratorLoginParameters(idTenant, userName, superUserPassword);
			// Effettua una chiamatata ed un deserialize del risultato

			JsonVisionRPC rpc = new JsonVisionRPC()
			{
				Service = "SupportService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "LoginConfigurator",
				ItemName = null,
				Pars = new object[] { parameters },
				Types = new Type[]
					{
						typeof(DataParameters)
					},
			};
			// Effettua una chiamatata ed un deserialize del risultato
			MakeRPCAsync<UserContext>(rpc, callback);
		}

		/// <summary>
		/// Fetches the setup file entry list as a string for the given client type. When UseRPC is
		/// false nothing is sent and the callback never runs.
		/// </summary>
		public void GetSetupFileEntries4Async(ClientTypeEnum clientType, Action<string> callback)
		{
			if (JsonVisionRPCConfig.Current.UseRPC)
			{

				var rpc = new JsonVisionRPC()
				{
					Service = "SupportService",
					Context = UserContextCore.SerializeForJsonVisionRPC(),
					Method = "GetSetupFileEntries4",
					ItemName = null,
					Pars = new object[] { clientType },
					Types = new Type[]
					{
						typeof(ClientTypeEnum)
					},
				};
				// Effettua una chiamatata ed un deserialize del risultato
				MakeRPCAsync<string>(rpc, callback);
			}
		}

		/// <summary>
		/// Requests one part of a file entry; entry and part are forwarded as-is. Like the other
		/// UseRPC-gated calls, the callback never fires when RPC is disabled.
		/// </summary>
		public void GetBinaryFileEntity4Async(FileEntry entry, int part, Action<string> callback)
		{
			if (JsonVisionRPCConfig.Current.UseRPC)
			{

				var rpc = new JsonVisionRPC()
				{
					Service = "SupportService",
					Context = UserContextCore.SerializeForJsonVisionRPC(),
					Method = "GetBinaryFileEntity4",
					ItemName = null,
					Pars = new object[] { entry, part },
					Types = new Type[]
					{
						typeof(FileEntry), typeof(int)
					},
				};
				// Effettua una chiamatata ed un deserialize del risultato
				MakeRPCAsync<string>(rpc, callback);
			}
		}
        /// <summary>
        /// Same method name as the overload above, with idCloud added in front. The two are told
        /// apart only by the Types array, and this overload is not gated by UseRPC.
        /// </summary>
        public void GetBinaryFileEntity4Async(int idCloud, FileEntry entry, int part, Action<string> callback)
		{
			var rpc = new JsonVisionRPC()
			{
				Service = "SupportService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "GetBinaryFileEntity4",
				ItemName = null,
				Pars = new object[] { idCloud, entry, part },
				Types = new Type[]
				{
					typeof(int), typeof(FileEntry), typeof(int)
				},
			};
			// Effettua una chiamatata ed un deserialize del risultato
			MakeRPCAsync<string>(rpc, callback);
		}

		/// <summary>
		/// Configures the session timeout from the reply before the caller sees it. The result is
		/// not checked for null before InitSessionTimeout.
		/// </summary>
		public void GetStartupInfoAsync(bool isMultiTenant, ClientTypeEnum clientType, Action<StartupInfo> callback)
		{
			GetStartupInfoAsyncCore(isMultiTenant, clientType, (startUpInfo) =>
			{
				SessionServiceAgent.Current.InitSessionTimeout(startUpInfo);
				callback(startUpInfo);
			});
		}

		/// <summary>
		/// Not gated by UseRPC, unlike the SetupClientInfo variant below.
		/// </summary>
		private void GetStartupInfoAsyncCore(bool isMultiTenant, ClientTypeEnum clientType, Action<StartupInfo> callback)
		{


			var rpc = new JsonVisionRPC()
			{
				Service = "SupportService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "GetStartupInfo",
				ItemName = null,
				Pars = new object[] { isMultiTenant, clientType },
				Types = new Type[]
					{
						typeof(bool), typeof(ClientTypeEnum)
					},
			};
			// Effettua una chiamatata ed un deserialize del risultato
			MakeRPCAsync<StartupInfo>(rpc, callback );

		}
		/// <summary>
		/// Same post-processing as the other GetStartupInfoAsync, but the client is described by a
		/// SetupClientInfo object.
		/// </summary>
		public void GetStartupInfoAsync(SetupClientInfo clientInfo, Action<StartupInfo> callback)
		{
			GetStartupInfoAsyncCore(clientInfo,  (startUpInfo) =>
			{
				SessionServiceAgent.Current.InitSessionTimeout(startUpInfo);
				callback(startUpInfo);
			});
		}

		/// <summary>
		/// Sends only when UseRPC is on; otherwise neither InitSessionTimeout nor the caller's
		/// callback runs.
		/// </summary>
		private void GetStartupInfoAsyncCore(SetupClientInfo clientInfo, Action<StartupInfo> callback )
		{
			if (JsonVisionRPCConfig.Current.UseRPC)
			{
				var rpc = new JsonVisionRPC()
				{
					Service = "SupportService",
					Context = UserContextCore.SerializeForJsonVisionRPC(),
					Method = "GetStartupInfo",
					ItemName = null,
					Pars = new object[] { clientInfo },
					Types = new Type[]
						{
							typeof(SetupClientInfo)
						},
				};
				// Effettua una chiamatata ed un deserialize del risultato
				MakeRPCAsync<StartupInfo>(rpc, callback);
			}
		}
		/// <summary>
		/// Configurator counterpart of GetStartupInfoAsync: sets the session timeout from the
		/// reply, then calls back.
		/// </summary>
		public void GetConfiguratorStartupInfoAsync(ClientTypeEnum clientType, Action<StartupInfo> callback)
		{
			GetConfiguratorStartupInfoAsyncCore(clientType, (startupInfo) =>
			{
				SessionServiceAgent.Current.InitSessionTimeout(startupInfo);
				callback(startupInfo);
			});
		}

		/// <summary>
		/// Not gated by UseRPC, like the ClientTypeEnum startup call.
		/// </summary>
		private void GetConfiguratorStartupInfoAsyncCore(ClientTypeEnum clientType, Action<StartupInfo> callback)
		{


			var rpc = new JsonVisionRPC()
			{
				Service = "SupportService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "GetConfiguratorStartupInfo",
				ItemName = null,
				Pars = new object[] { clientType },
				Types = new Type[]
					{
						typeof(ClientTypeEnum)
					},
			};
			// Effettua una chiamatata ed un deserialize del risultato
			MakeRPCAsync<StartupInfo>(rpc, callback);


		}
		/// <summary>
		/// SetupClientInfo variant; it depends on the UseRPC check in its Core method.
		/// </summary>
		public void GetConfiguratorStartupInfoAsync(SetupClientInfo clientInfo, Action<StartupInfo> callback)
		{
			GetConfiguratorStartupInfoAsyncCore(clientInfo, (startupInfo) =>
			{
				SessionServiceAgent.Current.InitSessionTimeout(startupInfo);
				callback(startupInfo);
			});
		}

		/// <summary>
		/// When UseRPC is false the request is skipped and the callback never runs.
		/// </summary>
		private void GetConfiguratorStartupInfoAsyncCore(SetupClientInfo clientInfo, Action<StartupInfo> callback)
		{
			if (JsonVisionRPCConfig.Current.UseRPC)
			{

				var rpc = new JsonVisionRPC()
				{
					Service = "SupportService",
					Context = UserContextCore.SerializeForJsonVisionRPC(),
					Method = "GetConfiguratorStartupInfo",
					ItemName = null,
					Pars = new object[] { clientInfo },
					Types = new Type[]
						{
							typeof(SetupClientInfo)
						},
				};
				// Effettua una chiamatata ed un deserialize del risultato
				MakeRPCAsync<StartupInfo>(rpc, callback);
			}
		}
		/// <summary>
		/// Stops the local session before contacting the server, so the agent is stopped even if
		/// the RPC later fails. Tenant, user, DB source and client are read from the current
		/// contexts, so a logged-in UserContext is required.
		/// </summary>
		public void QuitSessionAsync(Action<bool> callback)
		{
			SessionServiceAgent.Current.StopSession();

			JsonVisionRPC rpc = new JsonVisionRPC()
			{
				Service = "SupportService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "QuitSession",
				ItemName = null,
				Pars = new object[] { UserContextCore.Current.IdTenant, UserContext.Current.User, UserContext.Current.DatabaseInfo.DBSource, UserContext.Current.Client, ProcessId },
				Types = new Type[]
					{
						typeof(int), typeof(string), typeof(string), typeof(string), typeof(int)
					},
			};
			// Effettua una chiamatata ed un deserialize del risultato
			MakeRPCAsync<bool>(rpc, callback);
		}

		/// <summary>
		/// Sends session state plus any locally logged client errors. Before sending, it records in
		/// the shared mIgnoreExceptionInfo the callback and a fresh ResultEntity. Each call
		/// overwrites that record, so a failure routed to OnErrorOnIgnoreException answers the most
		/// recent caller. Exceptions while building the request are caught here.
		/// </summary>
		public void UpdateSessionAsync(int processId, UserSessionState sessionState, Action<ResultEntity> callback)
		{
            try
            {
                List<ClientErrorEntity> clientErrorLog = new List<ClientErrorEntity>();
                // Under a host process whose domain name ends in ".vshost.exe", the error log is
                // not read and an empty list is sent.
                if (!AppDomain.CurrentDomain.FriendlyName.ToLower().EndsWith(".vshost.exe"))
                    clientErrorLog = ClientErrorLog.Current.ReadClientErrors();

                this.mIgnoreExceptionInfo = new IgnoreExceptionInfo()
                {
                    ExceptionCallback = OnErrorOnIgnoreException,
                    UserCallback = callback,
                    UserCallbackArgs = new object[] { new ResultEntity() }
                };
                JsonVisionRPC rpc = new JsonVisionRPC()
                {
                    Service = "SupportService",
                    Context = UserContextCore.SerializeForJsonVisionRPC(),
                    Method = "UpdateSession",
                    ItemName = null,
                    Pars = new object[] { UserContextCore.Current.IdTenant, UserContext.Current.User, UserContext.Current.DatabaseInfo.DBSource, UserContext.Current.Client, processId, sessionState, clientErrorLog },
                    Types = new Type[]
                    {
                        typeof(int), typeof(string), typeof(string), typeof(string), typeof(int), typeof(UserSessionState),typeof(List<ClientErrorEntity>)
                    },
                };
                // Effettua una chiamatata ed un deserialize del risultato
                MakeRPCAsync<ResultEntity>(rpc, callback);
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// Calls the stored user callback with its stored arguments, in practice callback(new
        /// ResultEntity()). Nothing happens if no info or callback has been recorded.
        /// </summary>
        private void OnErrorOnIgnoreException(Exception ex)
        {
            mIgnoreExceptionInfo?.UserCallback?.DynamicInvoke(this.mIgnoreExceptionInfo.UserCallbackArgs);
        }
        /// <summary>
        /// Uploads raw license bytes for one deployment, tenant and database; the server's
        /// ResultEntity goes straight to the callback.
        /// </summary>
        public void UploadNewLicenseAsync(byte[] licenseData, int idDeployment, int idTenant, string dbSource, Action<ResultEntity> callback)
        {
            var rpc = new JsonVisionRPC()
            {
                Service = "SupportService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UploadNewLicense",
                ItemName = null,
                Pars = new object[] { licenseData, idDeployment, idTenant, dbSource },
                Types = new Type[]
                    {
                        typeof(byte[]), typeof(int), typeof(int), typeof(string)
                    },
            };
            // Effettua una chiamatata ed un deserialize del risultato
            MakeRPCAsync<ResultEntity>(rpc, callback);

        }
        /// <summary>
        /// Returns whatever password the session agent holds; the login paths hand it one through
        /// StartSession.
        /// </summary>
        public String GetUserPassword()
		{
			return SessionServiceAgent.Current.GetUserPassword();
		}

		/// <summary>
		/// Lists the tenant's VBS script folder; the lambda forwards the list to the callback
		/// unchanged.
		/// </summary>
		public void ListTenantVBSScriptFolderAsync(int IdTenant, Action<List<FileEntry>> callback)
		{
			JsonVisionRPC rpc = new JsonVisionRPC()
			{
				Service = "SupportService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ListTenantVBSScriptFolder",
				ItemName = null,
				Pars = new object[] { IdTenant},
				Types = new Type[] { typeof(int) },
			};
			// Effettua una chiamatata ed un deserialize del risultato
			MakeRPCAsync<List<FileEntry>>(rpc, (result) => callback(result));
		}

		/// <summary>
		/// Requests one part of a tenant file as a BinaryFileEntity, sending tenant id, entry and
		/// part in that order.
		/// </summary>
		public void GetTenantBinaryFileEntityAsync(int idTenant, FileEntry fileEntry, int part, Action<BinaryFileEntity> callback)
		{
			var rpc = new JsonVisionRPC()
			{
				Service = "SupportService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "GetTenantBinaryFileEntity",
				ItemName = null,
				Pars = new object[]
				{
					idTenant,
					fileEntry,
					part
				},
				Types = new Type[]
				{
					typeof(int),
					typeof(FileEntry),
					typeof(int)
				},
			};
			// Effettua una chiamatata ed un deserialize del risultato
			MakeRPCAsync<BinaryFileEntity>(rpc, callback);
		}

		/// <summary>
		/// Chooses the private node for a cloud id and sets it on the session agent. It returns
		/// early for id 1, for ids of five characters or fewer (12345 returns, 123456 continues),
		/// and when EstroAFAgent.exe sits in the application folder.
		/// </summary>
		public void RouteApplication( int idCloud)
		{
			if (idCloud == 1)
				return;
			// Character length includes a minus sign, so -12345 (six characters) does not return
			// here.
			if (idCloud.ToString().Length <= 5)
				return;
			if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EstroAFAgent.exe")))
				return;

            // A configured Server that lacks the private node host aborts with an exception; a
            // missing setting passes this check.
            string spcLogon = ConfigurationManager.AppSettings["Server"];
            if ( spcLogon!=null && !spcLogon.Contains("privatecloudnode.example"))
                throw new Exception("Installazione client Private Cloud non valida");

            // Any failure of the HTTP lookup leaves the name null, which sends control to the
            // routing-file fallback below.
            string sPrivateNodeName = null;
			try
			{

				sPrivateNodeName = GetPrivateNodeName(idCloud);
			}

			catch
			{
				sPrivateNodeName = null;
			}
			string settingsFolder = EstroHelper.GetSettingsPath();

			bool canWriteRoutingFile = true;
			string routingFile = Path.Combine(settingsFolder, "routing.xml");
			// Creates an empty <Routing/> file only when the settings path does not contain
			// "elauncher", compared case-insensitively. Otherwise the file stays absent and no
			// write is attempted.
			if (!File.Exists(routingFile))
			{
				if (!settingsFolder.ToLower().Contains("elauncher"))
				{
					XDocument doc1 = XDocument.Parse("<Routing />");
					doc1.Save(routingFile);
				}
				else
					canWriteRoutingFile = false;
			}
			// With a fresh name and a writable file, the entry is inserted or updated: an Island
			// keyed by idcloud gets the url and a round-trip ("O") timestamp. Errors while
			// updating are swallowed and the name from the lookup is still used.
			if (!String.IsNullOrEmpty(sPrivateNodeName) && canWriteRoutingFile)
			{
				try
				{
					//Aggiorno il file di routing
					XDocument doc = XDocument.Load(routingFile);
					var routingList = doc.XPathSelectElement(String.Format("//Island[@idcloud='{0}']", idCloud));
					if (routingList == null)
					{
						routingList = new XElement("Island", new XAttribute("idcloud", idCloud), new XAttribute("url", ""), new XAttribute("date", ""));
						doc.Element("Routing").Add(routingList);
					}
					routingList.Attribute("url").Value = sPrivateNodeName;
					routingList.Attribute("date").Value = DateTime.UtcNow.ToIt().ToString("O");
					doc.Save(routingFile);
				}
				catch
				{
				}
			}
			else
			{
				//Il nodo non è stato inizializzato correttamente allora devo recuperarlo dal routing file
				if (File.Exists(routingFile))
				{
					// Fallback: reads the cached url for this id. The null-conditionals yield null
					// when no matching Island or url attribute exists. When the lookup succeeded
					// but writing was disallowed, the file does not exist, so the looked-up name
					// is kept.
					XDocument xDoc = XDocument.Load(routingFile);
					sPrivateNodeName = xDoc.XPathSelectElement(String.Format("//Island[@idcloud='{0}']", idCloud))?.Attribute("url")?.Value;
				}
			}

			// Neither the lookup nor the cache produced a node, so routing cannot continue.
			if (String.IsNullOrEmpty(sPrivateNodeName))
				throw new Exception("Non è possibile determinare il nodo privato da utilizzare");

			SessionServiceAgent.Current.SetPrivateNodeName(sPrivateNodeName);
		}

        /// <summary>
        /// Synchronous lookup through HttpClient with a three-minute timeout; .Result blocks the
        /// calling thread. The X-VISION-KEY header carries the current UTC time as yyyyMMddHHmmss,
        /// encrypted. Error responses throw through ThrowRestExceptionIfAny, and the returned node
        /// name is decoded by Base64Helper.Decrypt.
        /// </summary>
        private static string GetPrivateNodeName( int idCloud)
		{
			using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(3) })
			{
				client.DefaultRequestHeaders.Add("X-VISION-KEY", CryptHelper.EncryptStringAES(DateTime.UtcNow.ToString("yyyyMMddHHmmss"), PRIVATE_NODE_SERVICE_KEY));
				string address = $"https://privatecloudnode.example/api/Nodes/{idCloud}";
				var result = client.GetAsync(address).Result;
				HttpClientHelper.ThrowRestExceptionIfAny(result);
				var t = JsonHelper.Deserialize<TenantNodeDetails>(HttpClientHelper.GetResponseContent(result));
				return Base64Helper.Decrypt(t.CryptedNodeName);
			}
		}

		/// <summary>
		/// The public name differs from the RPC method it calls, "GetSetupClientFileEntries4". It
		/// is gated by UseRPC like the other file-entry calls.
		/// </summary>
		public void GetClientFileEntries4Async(SetupClientInfo clientInfo, Action<string> callback)
		{
			if (JsonVisionRPCConfig.Current.UseRPC)
			{

				var rpc = new JsonVisionRPC()
				{
					Service = "SupportService",
					Context = UserContextCore.SerializeForJsonVisionRPC(),
					Method = "GetSetupClientFileEntries4",
					ItemName = null,
					Pars = new object[] { clientInfo },
					Types = new Type[]
					{
						typeof(SetupClientInfo)
					},
				};
				// Effettua una chiamatata ed un deserialize del risultato
				MakeRPCAsync<string>(rpc, callback);
			}
		}

		/// <summary>
		/// Response shape for the node lookup; only CryptedNodeName is read.
		/// </summary>
		private class TenantNodeDetails
		{
			public string CryptedNodeName { get; set; }
		}
    }
}
