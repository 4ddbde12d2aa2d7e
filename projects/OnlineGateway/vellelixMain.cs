/*
 * Main form that links a SignalR hub to a local application server and hosts a sync engine. Load
 * reads the service URLs and activation id from the controls, or from OnlineGatewayState in quiet
 * mode, where it hides to the tray and may connect at once, and then builds the SyncThreadEngine.
 * StartConnection fetches the gateway config once and opens a SignalRConnector whose messages
 * reach OnMessage, which maps each action to a REST call and blocks on its result. A failed start
 * or a closed connection arms a 30-second timer that calls StartConnection again. UI updates from
 * callbacks go through the AsyncOperation posts.
 */
using Pellarex.EstroAF;
using OnlineGateway.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OnlineGateway
{
    public partial class vellelixMain : System.Windows.Forms.Form
    {
        public vellelixMain()
        {
            InitializeComponent();

            this.Load += VellelixMain_Load;
            // Created in the constructor, on the UI thread, so UIFeedback, UIException and the
            // connection callbacks can post UI work back to it from whatever thread they run on.
            mOperation = AsyncOperationManager.CreateOperation(null);
        }

        private async void VellelixMain_Load(object sender, EventArgs e)
        {
            // Mono raises Load again when hiding the form recreates its handle: the work runs once.
            this.Load -= VellelixMain_Load;
            // Picks the first listed URL in each combo, so the Text values read below are those
            // defaults unless quiet mode replaces them.
            cboUrl.SelectedIndex = 0;
            cboServerVisionUrl.SelectedIndex = 0;

            btnStop.Enabled = false;

            string urlOnlineService = cboUrl.Text.Trim();
            string urlApplication = cboServerVisionUrl.Text.Trim();

            // Non-numeric text makes Convert.ToInt32 throw FormatException, which ends Load before
            // the sync engine is built.
            int idAttivazione = Convert.ToInt32(txtIdAttiviazione.Text.Trim());


            // Quiet mode sends the window to the tray icon and takes both URLs and the activation
            // id from OnlineGatewayState instead of the controls.
            if(OnlineGatewayState.Current.QuietMode == true)
            {
                this.Hide();
                ShowInTaskbar = false;
                notifyIcon.Visible = true;
                notifyIcon.Text = "OnlineGateway";
                urlOnlineService = OnlineGatewayState.Current.UrlServiziOnline;
                urlApplication = OnlineGatewayState.Current.UrlVision;
                idAttivazione = OnlineGatewayState.Current.IdAttivazione;

                if(OnlineGatewayState.Current.UseSignalR == true)
                {
                    // StartConnection catches its own exceptions, so a failed connection here
                    // still lets the sync engine below be built; until then mSyncEngine is null.
                    await this.StartConnection();
                }
            }

            // The three delegates are how the engine reports state changes, log lines and
            // exceptions back to this form.
            mSyncEngine = new SyncThreadEngine(new SyncThreadEngineStartParameters()
            {
                IdAttivazione = idAttivazione,
                IsQuietMode = OnlineGatewayState.Current.QuietMode,
                UrlOnlineService = urlOnlineService,
                UrlApplication = urlApplication,
                StateChanged = SyncStateChanged,
                SyncLogDelegate = SyncLogDelegate,
                SyncExceptionDelegate = SyncExceptionDelegate,
            });
        }

        /// <summary>
        /// One token cache shared by every VisionApiClient that OnMessage creates, kept for the
        /// form's lifetime.
        /// </summary>
        private Dictionary<string, Pellarex.EstroAF.RestToken> mTokenDictionary = new Dictionary<string, Pellarex.EstroAF.RestToken>();
        /// <summary>
        /// Set by StartConnection and read by OnMessage for every request.
        /// </summary>
        private string mVisionServerUrl;
        private string mServiziOnlineUrl;

        private System.ComponentModel.AsyncOperation mOperation;
        private SyncThreadEngine mSyncEngine = null;
        /// <summary>
        /// Counts shown sync log messages since the last trim in SyncLogDelegate.
        /// </summary>
        private int mSyncLogRows = 0;

        private object mSyncLogLock = new object();

        /// <summary>
        /// Fetched by the first StartConnection that reaches it and reused on every reconnect;
        /// OnMessage reads its IDCloud and IDTenant.
        /// </summary>
        private OnlineGatewayConfig mOnlineGatewayConfig;
        private SignalRConnector mHub;                                              // Handle the SignalR connection 

        private async void btnStart_Click(object sender, EventArgs e)
        {
            await StartConnection();
        }

        private async void btnStop_Click(object sender, EventArgs e)
        {
            await CloseConnection();
        }

        /// <summary>
        /// Starta la connessione con il servizio di SignalR
        /// </summary>
        /// <returns></returns>
        private async Task StartConnection()
        {
            try
            {
                // Stops the retry timer so no tick starts a second attempt while this one runs;
                // only the catch block turns it back on.
                timerReconnect.Enabled = false;
                txtLog.Text = string.Empty;
                TextBoxLog log = new TextBoxLog(txtLog);

                string url = cboUrl.Text.ToString() + "/estroSignalR";
                mServiziOnlineUrl = cboUrl.Text.ToString();
                int idAttivazione = Convert.ToInt32(txtIdAttiviazione.Text.Trim());

                mVisionServerUrl = cboServerVisionUrl.Text.ToString();

                if(OnlineGatewayState.Current.QuietMode == true)
                {
                    idAttivazione = OnlineGatewayState.Current.IdAttivazione;

                    mServiziOnlineUrl = OnlineGatewayState.Current.UrlServiziOnline;
                    if(mServiziOnlineUrl.EndsWith("/") == true)
                    {
                        mServiziOnlineUrl = mServiziOnlineUrl.Substring(0, mServiziOnlineUrl.Length - 1);
                    }

                    mVisionServerUrl = OnlineGatewayState.Current.UrlVision;
                    // The Vision URL is made to end with "/" because the paths OnMessage builds,
                    // such as "apicard/...", have no leading slash.
                    if(mVisionServerUrl.EndsWith("/") == false)
                    {
                        mVisionServerUrl += "/";
                    }

                    url = mServiziOnlineUrl + "/estroSignalR";
                }

                // Because the config is cached once set, a URL or activation id changed after the
                // first successful fetch does not reload it.
                if (mOnlineGatewayConfig == null)
                {
                    mOnlineGatewayConfig = await Configurazione(mServiziOnlineUrl, idAttivazione);
                }

                // When inactive the method returns with the retry timer still off, so no automatic
                // retry follows.
                if (mOnlineGatewayConfig.IsActive == false)
                {
                    log.Write("I ServiziOnLine non sono attivi");
                    return;
                }

       

                btnStart.Enabled = false;
                btnStop.Enabled = true;

                // Written before Connect is awaited, so it appears even if Connect then throws.
                log.Write("connected");

                // Each start builds a new connector and overwrites mHub; OnMessage and OnClose are
                // wired before Connect.
                mHub = new SignalRConnector(log);
                mHub.OnMessage = OnMessage;
                mHub.OnClose = OnClose;
                await mHub.Connect(url, idAttivazione);
            }
            catch (Exception ex)
            {
                // Posted so the message boxes and the 30000 ms retry timer are touched on the UI
                // thread; the timer's tick calls StartConnection again.
                mOperation.Post(x =>
                {
                    UIException(ex);
                    UIFeedback("Reconnecting in 30 sec");
                    timerReconnect.Enabled = true;
                }, null);

                btnStart.Enabled = true;
                btnStop.Enabled = false;
            }
        }

        /// <summary>
        /// Needs mHub from an earlier StartConnection that got past the config check.
        /// </summary>
        private async Task CloseConnection()
        {
            await mHub.CloseConnection();
            btnStart.Enabled = true;
            btnStop.Enabled = false;
        }

        /// <summary>
        /// Builds fresh clients per message, picks the REST path and verb from par.Action and waits
        /// on .Result, so the caller is held until the HTTP call ends; any unknown action throws
        /// NotSupportedException.
        /// </summary>
        private SendMessageReturn OnMessage(SendMessageParam par)
        {
            VisionApiClient client = new VisionApiClient(new VisionServerParameters(mVisionServerUrl, par, mOnlineGatewayConfig), mTokenDictionary);
            ServiziOnlineApiClient sclient = new ServiziOnlineApiClient(mServiziOnlineUrl);

            switch (par.Action)
            {
                case "CARDINSERT":
                    {
                        // With IDCloud 7, DBSource "DB1" and ItemName "ITEM" this gives
                        // "apicard/7/DB1/ITEM".
                        string vurl = $"apicard/{mOnlineGatewayConfig.IDCloud}/{par.DBSource}/{par.ItemName}";
                        return client.Card(par, vurl, verb : "POST").Result;
                    }

                case "CARDUPDATE":
                    {
                        string vurl = $"apicard/{mOnlineGatewayConfig.IDCloud}/{par.DBSource}/{par.ItemName}";
                        return client.Card(par, vurl ,verb: "PUT").Result;
                    }

                case "CARDCHECKALLOWACTION":
                    {
                        CardParameter cardPar = Pellarex.EstroAF.JsonHelper.Deserialize<CardParameter>(par.Json);
                        // EntityState and Pk come from par.Json; the state is sent as its integer
                        // value.
                        string vurl = $"apicardcheck/{mOnlineGatewayConfig.IDCloud}/{par.DBSource}/{par.ItemName}/{(int)cardPar.EntityState}/{cardPar.Pk}";
                        return client.Card(par, vurl,verb: "GET").Result;
                    }

                case "CARDCALCULATE":
                    {
                        string vurl = $"calculate/{mOnlineGatewayConfig.IDCloud}/{par.DBSource}/{par.ItemName}";
                        return client.Card(par, vurl,verb: "POST").Result;
                    }

                case "CARDDELETE":
                    {
                        CardParameter cardPar = Pellarex.EstroAF.JsonHelper.Deserialize<CardParameter>(par.Json);
                        string vurl = $"apicard/{mOnlineGatewayConfig.IDCloud}/{par.DBSource}/{par.ItemName}/{cardPar.Pk}";
                        return client.Card(par, vurl,verb: "DELETE").Result;
                    }

                case "DMSSAVECARDATTACHMENT":
                    {
                        DmsParameter dmsPar = Pellarex.EstroAF.JsonHelper.Deserialize<DmsParameter>(par.Json);

                        // Interpolation writes IsPrimary as "True" or "False" and FeAttachmentType
                        // by its enum name.
                        string vurl = $"apidms/{mOnlineGatewayConfig.IDCloud}/{par.DBSource}/{par.ItemName}/{dmsPar.Pk}/{dmsPar.IsPrimary}/{dmsPar.FeAttachmentType}";

                        // Dato l'id dell'upload fatto dall'utente (non dal vision server) devo risalire nello storage del servizionline per fare
                        FileEntity file = sclient.DownloadFile(mOnlineGatewayConfig.IDTenant, par.DBSource, dmsPar.UploadedFileId);

                        // The file fetched from ServiziOnline storage by tenant, DB source and
                        // upload id travels with this POST.
                        return client.Dms(par, vurl,verb: "POST",file).Result;
                    }

                case "REPORTEXECUTE":
                    {
                        string vurl = $"apireport/{mOnlineGatewayConfig.IDCloud}/{par.DBSource}/{par.ItemName}";
                        return client.Report(par, vurl, verb: "POST").Result;
                    }

                case "RPCEXECUTE":
                    {

                        // The RPC path carries no cloud id, DB source or item segments; everything
                        // else is in par.
                        string vurl = $"apirpc";
                        return client.Rpc(par, vurl, verb: "POST").Result;
                    }

                case "EDIREAD":
                    {

                        string vurl = $"apiedi/{mOnlineGatewayConfig.IDCloud}/{par.DBSource}/{par.ItemName}";
                        return client.Edi(par, vurl, verb: "POST").Result;
                    }
                // Runs a forced sync on the existing engine and replies with an empty
                // ResultEntity; mSyncEngine must already exist from Load or btnSyncForceStart.
                case "FORCESYNCENGINE":
                    {
                        DateTime start = DateTime.UtcNow.ToIt();

                        mSyncEngine.ForcedSync();

                        return new SendMessageReturn
                        {
                            Json = Pellarex.EstroAF.JsonHelper.Serialize(new Pellarex.EstroAF.ResultEntity()),
                            IDMessage = par.IDMessage,
                            IDLog = par.IDLog,
                            OnPremiseExecutionMS = (DateTime.Now - start).TotalMilliseconds,
                        };
                    }
                default:
                    throw new NotSupportedException("Method " + par.Action);
            }
        }

        /// <summary>
        /// The timer is enabled through mOperation so it starts on the UI thread; its tick retries
        /// StartConnection.
        /// </summary>
        private void OnClose()
        {
            UIFeedback("Reconnecting - 30 sec");
            mOperation.Post(x =>
            {
                timerReconnect.Enabled = true;
            }, null);

        }

        /// <summary>
        /// Una classe interna per deserializzare il messaggio di sync
        /// </summary>
        internal class CardParameter
        {
            public Pellarex.EstroAF.CardEntityState EntityState { get; set; }
            public string Pk { get; set; }
        }

        internal class DmsParameter
        {
            public string Pk { get; set; }
            public string UploadedFileId { get; set; }
            public bool IsPrimary { get; set; }
            public Pellarex.EstroAF.Core.FeAttachmentType FeAttachmentType { get; set; }
        }

        public async Task<OnlineGatewayConfig> Configurazione(string url, int  idAttivazione)
        {
            var client = new HttpClient();
            // 5 minuti
            client.Timeout = TimeSpan.FromSeconds(300);

            HttpResponseMessage response = await client.GetAsync($"{url}/onlinegateway/config/{idAttivazione}");
            Pellarex.EstroAF.Core.HttpClientHelper.ThrowRestExceptionIfAny(response);
            return Pellarex.EstroAF.Core.HttpClientHelper.Get<OnlineGatewayConfig>(response);
        }

        private void vellelixMain_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void MenuExit_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Brings the window back after quiet mode hid it.
        /// </summary>
        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        }

        private void btnSyncStart_Click(object sender, EventArgs e)
        {
            mSyncEngine.Start();
        }

        private void btnSyncStop_Click(object sender, EventArgs e)
        {
            mSyncEngine.Stop();
        }

        /// <summary>
        /// Replaces any running engine with one built from the controls, not from quiet-mode state,
        /// then forces a run; the service URL is the selected list item rather than typed text.
        /// </summary>
        private async void btnSyncForceStart_Click(object sender, EventArgs e)
        {
            if (mSyncEngine != null)
            {
                mSyncEngine.Kill();
            }

            string urlOnlineService = cboUrl.SelectedItem.ToString();
            string urlApplication = cboServerVisionUrl.Text.Trim();

            string idAttiviazione = txtIdAttiviazione.Text.Trim();

            mSyncEngine = new SyncThreadEngine(new SyncThreadEngineStartParameters()
            {
                IdAttivazione = Convert.ToInt32(idAttiviazione),
                IsQuietMode = OnlineGatewayState.Current.QuietMode,
                UrlOnlineService = urlOnlineService,
                UrlApplication = urlApplication,
                StateChanged = SyncStateChanged,
                SyncLogDelegate = SyncLogDelegate,
                SyncExceptionDelegate = SyncExceptionDelegate,
            });

            await mSyncEngine.ForceExecution();
        }

        /// <summary>
        /// Kills the sync engine when the form closes.
        /// </summary>
        private void vellelixMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            mSyncEngine.Kill();
        }

        #region SyncEngine Response
        /// <summary>
        /// Appends the full exception text from ExceptionHelper to the sync log box.
        /// </summary>
        private void SyncExceptionDelegate(Exception ex)
        {
            txtSyncLog.AppendText(Pellarex.EstroAF.ExceptionHelper.ToString(ex) + System.Environment.NewLine);
        }

        /// <summary>
        /// Verbose messages are shown only while the checkbox is ticked. The counter compares
        /// before incrementing, so the 101st shown message first cuts the 100 lines already present
        /// to their last 20, then is appended.
        /// </summary>
        private void SyncLogDelegate(string message, bool verbose)
        {
            if (cbxSyncLogVerbose.Checked || !verbose)
            {
                lock (mSyncLogLock)
                {
                    if (mSyncLogRows++ >= 100)
                    {
                        mSyncLogRows = 0;
                        string[] lines = txtSyncLog.Text.Split(new[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        txtSyncLog.Text = string.Join(System.Environment.NewLine, lines.Skip(80)) + System.Environment.NewLine;
                    }

                    txtSyncLog.AppendText(System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + message + System.Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Maps the engine's state string to the label text and button states; isOnAutostart holds
        /// only when a command-line argument equals "/Q " exactly, and with isDebug false
        /// btnSyncStop is disabled in every state. Unlisted states leave the controls unchanged.
        /// </summary>
        private void SyncStateChanged()
        {
            string[] args = System.Environment.GetCommandLineArgs().Skip(1).ToArray();
            bool isDebug = false;
            bool isOnAutostart = args.Contains("/Q ");

            switch (mSyncEngine.State)
            {
                case "STARTING":
                    {
                        btnSyncStop.Enabled = isDebug && isOnAutostart == false;
                        btnSyncForceStart.Enabled = false;
                        lblStato.Text = "Avvio";
                        break;
                    }
                case "WORKING":
                    {
                        btnSyncStop.Enabled = isDebug && isOnAutostart == false;
                        btnSyncForceStart.Enabled = isOnAutostart == false;
                        lblStato.Text = "In esecuzione";
                        break;
                    }
                case "WAITING":
                    {
                        btnSyncStop.Enabled = isDebug && isOnAutostart == false;
                        btnSyncForceStart.Enabled = isOnAutostart == false;
                        lblStato.Text = "In attesa";
                        break;
                    }
                case "STOPPED":
                    {
                        btnSyncStop.Enabled = false;
                        btnSyncForceStart.Enabled = isOnAutostart == false;
                        lblStato.Text = "Fermo";
                        break;
                    }
            }
        }
        #endregion

        /// <summary>
        /// Appends a timestamped line to txtLog through mOperation, so it can be called from any
        /// thread.
        /// </summary>
        private void UIFeedback(string message)
        {
            mOperation.Post(x => { txtLog.AppendText(DateTime.Now.ToString() + " - " + message + System.Environment.NewLine); }, null);
        }

        /// <summary>
        /// Writes the exception to txtExc and repeats its text in txtLog.
        /// </summary>
        private void UIException(Exception ex)
        {
            mOperation.Post(x => { txtExc.AppendText(DateTime.Now.ToString() + " - " + Pellarex.EstroAF.ExceptionHelper.ToString(ex) + System.Environment.NewLine); }, null);
            UIFeedback(Pellarex.EstroAF.ExceptionHelper.ToString(ex));
        }

        /// <summary>
        /// StartConnection turns the timer off when it begins and turns it back on only on failure,
        /// so a successful reconnect stops the ticks.
        /// </summary>
        private async void timerReconnect_Tick(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(System.DateTime.Now.ToString() + " timer");
                await StartConnection();
            }
            catch
            {
                // Non fare nulla fra 30sec riprovo
            }
        }
    }
}
