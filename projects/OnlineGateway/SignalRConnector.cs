/*
 * Keeps a SignalR hub connection open and runs requests pushed by the server on this machine.
 * Connect builds the connection with automatic reconnect and registers the SendMessage and
 * OnConnected handlers. Each message is unzipped, deserialized and passed to OnMessage on a
 * thread-pool thread. The result or error is then posted back over plain HTTP, not through the
 * hub. The owner sets OnMessage and OnClose, and logging goes to the IHubClientLog only when one
 * was given.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace OnlineGateway
{
    public class SignalRConnector
    {
        #region Private
        private IHubClientLog mLog;
        private HubConnection mHubConnection;
        private String mUrl;

        public SignalRConnector(IHubClientLog log)
        {
            this.mLog = log;
        }

        public async Task Connect(string url,int idAttivazione)
        {
            await ConnectCore(url,idAttivazione);
        }

        public async Task CloseConnection()
        {
            try
            {
                await mHubConnection.StopAsync();
            }
            finally
            {
                await mHubConnection.DisposeAsync();
            }
        }
        #endregion

        #region Async
        private async Task ConnectCore(string url, int idAttivazione)
        {
            // When Connect is called again, the old connection's handlers are detached before the
            // field is replaced, so its events stop reaching this instance.
            if (mHubConnection != null)
            {
                mHubConnection.Closed -= Connection_Closed;
                mHubConnection.Reconnected -= Connection_Reconnected;
                mHubConnection.Reconnecting -= Connection_Reconnecting;
            }

            string pcName = Dns.GetHostName();


            FileEntry fe = GetOnlineGatewayFile();
            // The entry assembly's last write time, in UTC ticks, tells the server which build is
            // running. The value is 0 when the file cannot be located.
            long fileVersion = fe != null ? fe.LastWriteTimeUtc.Ticks : 0;




            // The query string carries the activation id, the host name and that timestamp.
            mHubConnection = new HubConnectionBuilder()
                .WithUrl(url + "?IdAttivazione="+ idAttivazione+ "&pcName=" + pcName + "&OnlineGatewayDate=" + fileVersion )
                .WithAutomaticReconnect()
                .Build();
            mHubConnection.Closed += Connection_Closed;
            mHubConnection.Reconnected += Connection_Reconnected;
            mHubConnection.Reconnecting += Connection_Reconnecting;

            // The url is stored so that SendEndExecute can derive the HTTP endpoint from it.
            this.mUrl = url;



            mHubConnection.On<string>("SendMessage", (paramZip) => OnMessageCore(paramZip));
            mHubConnection.On<string>("OnConnected", (message) => OnConnected(message));
 

            
            await mHubConnection.StartAsync();

        }

        private void OnConnected(string message)
        {
            ThreadPool.QueueUserWorkItem((X) =>
            {
                WriteLog(message);
            });
        }

        private void OnMessageCore(string paramZip)
        {
            // The work is queued so the hub callback returns at once, which means several messages
            // can be processed at the same time.
            ThreadPool.QueueUserWorkItem(async (x) =>
            {
                string idMessage = "";
                SendMessageParam par = null;
                try
                {
                    par = JsonHelper.Deserialize<SendMessageParam>(StringHelper.Unzip(paramZip));
                    idMessage = par.IDMessage;

                    WriteLog("SendMessage received: " + idMessage);
                    // If OnMessage is unset, this call throws and the catch sends the exception
                    // message back.
                    SendMessageReturn ret = this.OnMessage(par);

                    ret.IDMessage = idMessage;
                    ret.IDLog = par.IDLog;

                    await SendEndExecute(ret);

                }
                catch (Exception ex)
                {
                    // When unzipping or deserializing fails, par is still null. An empty param is
                    // then used, so the reply carries a null IDMessage and IDLog 0.
                    if (par == null)
                        par = new SendMessageParam();
                    await SendEndExecute(new SendMessageReturn()
                    { IDMessage = par.IDMessage, Exception = ex.Message, IDLog = par.IDLog
                    }); 
                }
            });
        }



        
        private async Task SendEndExecute(SendMessageReturn messageReturn)
        {
            try
            { 
                HttpClient httpc = new HttpClient();

                HttpContent postData = HttpClientHelper.CreateJsonContent(messageReturn);

                // For example, a hub url ending in /estroSignalR has that suffix removed, and the
                // reply goes to the remaining root plus /onlinegateway/og-end.
                string url = this.mUrl.Replace("/estroSignalR", "");

                var response = await httpc.PostAsync(url + "/onlinegateway/og-end", postData);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    WriteLog("SendMessage completed: " + messageReturn.IDMessage);
                }
                else
                {
                    WriteLog("SendMessage completed error: " + messageReturn.IDMessage);
                }
            }
            catch (Exception x)
            {
                // Send failures are only logged. The reply is not retried.
                WriteLog("SendEndExecute failed id: " + messageReturn.IDMessage);
                WriteLog(x.Message);
            }
        }

        #endregion

        #region Events
        private async Task Connection_Reconnected(string str)
        {
            WriteLog("Reconnected");
        }

        private async Task Connection_Closed(Exception obj)
        {
            WriteLog("Disconnected...");
            WriteLog(ExceptionHelper.ToString(obj));
            // Closed fires only after the connection ends for good, including after automatic
            // reconnect gives up, so OnClose is not raised during reconnect attempts.
            this.OnClose();
        }

        private async Task Connection_Reconnecting(Exception ex)
        {
            if (ex != null)
            {
                WriteLog(ExceptionHelper.ToString(ex));
            }
            WriteLog("Reconnecting...");
        }
        #endregion

        #region Privati
        private void WriteLog(string message)
        {
            if (mLog != null) mLog.Write(message);
        }

        public Func<SendMessageParam, SendMessageReturn> OnMessage { get; set; }

        public Action OnClose { get; set; }
        #endregion

        #region Helper
        private FileEntry GetOnlineGatewayFile()
        {
            try
            {
                // CodeBase is a file URI. AbsolutePath keeps percent-escapes, and only %20 is
                // turned back into a space.
                string file = new Uri(Assembly.GetEntryAssembly().GetName().CodeBase).AbsolutePath.Replace("%20", " ");
                string path = Path.GetDirectoryName(file);

                return new FileEntry(file, path);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

    }
}
