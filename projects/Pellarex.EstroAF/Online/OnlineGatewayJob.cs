/*
 * Keeps one OnlineGateway child process running per tenant that has online sync enabled and an
 * active remote deployment, and refreshes that program's files from the online services. Run picks
 * single-tenant or multi-tenant mode from the IsMultiTenant app setting. It gets each tenant's
 * deployment from the online services using the license's activation and cloud IDs, then runs the
 * update check before launching any gateway. Updates happen only inside fixed daily windows and at
 * most once per window, tracked by the last-write time of a marker file. A new version is
 * downloaded to a temp folder, the installed files are renamed to .old, running gateways are
 * killed, and the new files are copied in. Each started process is recorded with its PID and host
 * in the OnlineServiceGateways table, and launches check that table so a live gateway is not
 * started twice.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.License;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Pellarex.EstroAF.Online
{
    public class OnlineGatewayJob : IJob, IDisposable
    {
        /// <summary>
        /// Three one-hour windows with inclusive bounds, used by CheckItsTimeToUpdate: 13:00–14:00,
        /// 20:00–21:00, and 16:00–17:00 for the MidNight pair.
        /// </summary>
        private readonly TimeSpan StartDay = new TimeSpan(13, 0, 0);
        private readonly TimeSpan StopDay = new TimeSpan(14, 0, 0);
        private readonly TimeSpan StartNight = new TimeSpan(20, 0, 0);
        private readonly TimeSpan StopNight = new TimeSpan(21, 0, 0);
        private readonly TimeSpan StartMidNight = new TimeSpan(16, 0, 0);
        private readonly TimeSpan StopMidNight = new TimeSpan(17, 0, 0);

        /// <summary>
        /// The callback receives the collected messages on success and also after an exception
        /// reaches the outer catch; a null callback is allowed.
        /// </summary>
        public void Run(string xmlCommand, Action<MessageList> callback)
        {
            MessageList messages = new MessageList();
            try
            {
                bool isMultiTenant = false;
                // A missing or unparseable IsMultiTenant setting leaves single-tenant mode,
                // because TryParse writes false when it fails.
                if (ConfigurationManager.AppSettings["IsMultiTenant"] != null)
                {
                    bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out isMultiTenant);
                }
                if (isMultiTenant)
                {
                    // Tenants whose lookup failed are left out of the list but their exceptions
                    // come back in Error, so the remaining tenants are still launched below.
                    GetMultiTenantIdOnlineResult idTenants = GetMultiTenantIdOnlineAsync();
                    if (idTenants != null)
                    {
                        // The update runs before any launch: if it kills gateways, the launches
                        // below find their recorded PIDs dead and start them again from the new
                        // files.
                        SafeVerifyOnlineGatewayUpdate(isMultiTenant);
                        // avvio del gateway per ogni cloud individuato con idAttivazione diverso: ha effetto solo in caso di Multitenant
                        foreach (TenantDeploymentInfo multiTenantIdentifier in idTenants.MultiTenantIdentifierList)
                        {
                            // Each tenant gets a vision URL chosen by its ID: a five-digit ID such
                            // as 12345 selects the remote address, and any other length selects
                            // the localhost one.
                            LaunchOnlineGateway(multiTenantIdentifier, GetOndaVisionUrl(multiTenantIdentifier.IDTenant), GetSOLUrl());
                        }
                        // Per-tenant errors are reported after the launches, as one generic
                        // message plus the aggregated exception saved to the server error log.
                        if (idTenants.Error != null)
                        {
                            messages.Add(new MessageItem("Errore imprevisto", -1, MessageType.Error));
                            AppConfig.SaveServerError(nameof(OnlineGatewayJob), nameof(Run), idTenants.Error);
                        }
                    }
                }
                else
                {
                    // lettura licenza effettiva attiva
                    LicenseEntry licenseEntry = LicenseReader.GetLicenseEntry();
                    // se in Opzioni -> Servizi Online è selezionato e il TenantDeployment contiene "IsActive=true"
                    TenantDeploymentInfo tenantDeployment = GetTenantDeployment(licenseEntry.IdAttivazione, licenseEntry.IDCloud, messages);
                    // GetTenantDeployment returns null when online sync is disabled in the
                    // tenant's parameters, which skips both the update and the launch.
                    if (tenantDeployment != null && tenantDeployment.CloudTenantDeployment.IsActive)
                    {
                        SafeVerifyOnlineGatewayUpdate(isMultiTenant);
                        
                        // avvio del gateway
                        LaunchOnlineGateway(tenantDeployment, GetOndaVisionUrl(1), GetSOLUrl());
                    }
                }
                callback?.Invoke(messages);
            }
            catch (Exception ex)
            {
                // errore imprevisto
                messages.Add(new MessageItem("Errore imprevisto", -1, MessageType.Error));
                AppConfig.SaveServerError(nameof(OnlineGatewayJob), nameof(Run), ex);

                callback?.Invoke(messages);
            }
        }

        /*
            Verifica se è necessaria l'aggiornamento del file OnlineGateway.exe
            Nel caso in cui non sia possibile ottere l'IdAttivazione vengono utilizzati dei valori di default: 
                -1: errore nella lettura della licenza
                -1000: imprevisto
         */
        private void SafeVerifyOnlineGatewayUpdate(bool isMultitenant)
        {
            int idAttivazione = -1000;
            try
            {
                // In multi-tenant mode no single license applies, so this yields -1; the value
                // only tags the update check and the error log.
                idAttivazione = SafeGetIdAttivazione(isMultitenant);

                bool toUpdate;
                DateTime nextUpdateStart = ReadFileInfoNextUpdate();
                // Outside the three daily windows, or before the stored mark, nothing happens and
                // the marker file is left unchanged.
                if (CheckItsTimeToUpdate(nextUpdateStart))
                {
                    FileEntry onlineGatewayExe = GetOnlineGatewayFile();
                    // se non si riesce ad accedere al file OnlineGateway.exe oche non esiste, si scarica comunque in file
                    if (onlineGatewayExe != null)
                    {
                        // The server decides from the installed exe's timestamp whether an update
                        // is needed.
                        toUpdate = CheckOnlineGatewayUpdate(onlineGatewayExe, idAttivazione);
                    }
                    else
                    {
                        // A missing exe, or an empty SearchEstroDllPath, forces an update using a
                        // synthetic FileEntry with an early timestamp.
                        toUpdate = true;
                        onlineGatewayExe = new FileEntry { Name = "OnlineGateway.exe", LastWriteTimeUtc = new DateTime(1900, 01, 01) };
                    }

                    if (toUpdate)
                    {
                        // Downloads are staged under the user's LocalApplicationData, outside the
                        // install folder.
                        string tempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OnlineGateway");

                        List<OGFileToUpdate> lstFileToUpdate = GetOnlineGatewayFileList(onlineGatewayExe);
                        // The order matters. Every file is downloaded before any installed file is
                        // touched, so a failed download throws out and leaves the installed
                        // gateway intact. The rename then frees each target name so the
                        // non-overwriting copy after the kill can succeed.
                        DownloadOnlineGatewayFiles(lstFileToUpdate, tempFolder);
                        DeleteAndRenameOnlineGatewayFile(lstFileToUpdate, tempFolder);
                        KillAllOnlineGatewayProcess();
                        UpdateFileOnlineGateway(lstFileToUpdate, tempFolder);
                    }

                    // This line runs only when the whole check succeeds; after an exception the
                    // mark is not moved, and a later run in the same window tries again.
                    SaveFileInfoNextUpdate();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported to the online services and swallowed, so Run still goes on
                // to launch gateways.
                SafePostLog(idAttivazione, ex);
            }
        }

        /// <summary>
        /// In base file che mi dice se è passato l'intervallo per controllare aggionramenti
        /// </summary>
        /// <returns></returns>
        private DateTime ReadFileInfoNextUpdate()
        {
            DateTime res;
            string nextUpdateFolder = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "OnlineGateway");
            string nextUpdateFilePath = Path.Combine(nextUpdateFolder, "OnlineGatewayNextUpdate.txt");
            // The marker file's last-write time is the mark itself, and its content is never read;
            // without the file, the current time is returned as the mark.
            var v = SetupHelper.GetFileEntries(nextUpdateFolder).FirstOrDefault(x => x.Name == "OnlineGatewayNextUpdate.txt");

            if (v != null)
            {
                res = v.LastWriteTimeUtc.ToIt();
            }
            else
            {
                res = DateTime.Now;
            }

            return res;
        }

        /// <summary>
        /// Salvataggio file che mi dice se è passato l'intervallo per controllare aggionramenti
        /// </summary>
        /// <returns></returns>
        private void SaveFileInfoNextUpdate()
        {
            string nextUpdateFilePath = Path.Combine(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "OnlineGateway"), "OnlineGatewayNextUpdate.txt");

            if (!File.Exists(nextUpdateFilePath))
            {
                // The file is created empty only so that its timestamp can be set.
                File.WriteAllText(nextUpdateFilePath, string.Empty);
            }

            // The mark is set two hours past now, which is longer than any one-hour window. For
            // example, a run at 13:10 sets the mark to 15:10, so later runs in 13:00–14:00 fail
            // and the 16:00 window is the next that passes.
            File.SetLastWriteTimeUtc(nextUpdateFilePath, DateTime.Now.AddHours(2));
        }

        /// <summary>
        /// Sends the exception text and activation ID to the online services; any failure here,
        /// including the HTTP call itself, is swallowed so logging cannot break the update path.
        /// </summary>
        private void SafePostLog(int idAttivazione, Exception ex)
        {
            try
            {
                HttpClient client = CreateHttpClient();
                string url = GetSOLUrl() + "onlinegateway/og-logupdateerror";

                HttpContent content = HttpClientHelper.CreateJsonContent(new { IDAuth = "00000000-0000-0000-0000-000000000000", Exception = ExceptionHelper.ToString(ex), IdAttivazione = idAttivazione });
                var res = client.PostAsync(url, content).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(res);
            }
            catch (Exception)
            {
            }
        }

        // Nel caso in cui non sia possibile ottere l'IdAttivazione vengono utilizzati dei valori di default: 
        // -1: errore nella lettura della licenza
        private int SafeGetIdAttivazione(bool isMultitenant)
        {
            int idAttivazione = -1;
            try
            {
                // Multi-tenant mode has no single license, so it keeps -1; a null license entry
                // also leaves -1, and an exception returns -1000.
                if (!isMultitenant)
                {
                    LicenseEntry licenseEntry = LicenseReader.GetLicenseEntry();
                    if (licenseEntry != null)
                    {
                        idAttivazione = licenseEntry.IdAttivazione;
                    }
                }

                return idAttivazione;
            }
            catch (Exception)
            {
                return -1000;
            }
        }

        /// <summary>
        /// Returns true when the time from ToIt lies in any of the three windows, bounds included,
        /// and is not earlier than nextUpdateStart. For example, 16:30 with a mark of 15:10 passes,
        /// while 15:30 fails whatever the mark.
        /// </summary>
        private bool CheckItsTimeToUpdate(DateTime nextUpdateStart)
        {
            bool res = false;
            DateTime actualDateTimeUtc = DateTime.Now.ToIt();
            if (actualDateTimeUtc.TimeOfDay >= StartDay && actualDateTimeUtc.TimeOfDay <= StopDay && actualDateTimeUtc >= nextUpdateStart)
            {
                res = true;
            }
            // ore 16:00-17:00
            if (actualDateTimeUtc.TimeOfDay >= StartMidNight && actualDateTimeUtc.TimeOfDay <= StopMidNight && actualDateTimeUtc >= nextUpdateStart)
            {
                res = true;
            }
            // ore 20:00-21:00
            if (actualDateTimeUtc.TimeOfDay >= StartNight && actualDateTimeUtc.TimeOfDay <= StopNight && actualDateTimeUtc >= nextUpdateStart)
            {
                res = true;
            }
            return res;
        }
        

        /// <summary>
        /// Error is null when every tenant succeeded; otherwise it aggregates the per-tenant
        /// failures, while the list still carries the tenants that succeeded.
        /// </summary>
        private class GetMultiTenantIdOnlineResult
        {
            public List<TenantDeploymentInfo> MultiTenantIdentifierList { get; set; }
            public AggregateException Error { get; set; }
        }
        /// <summary>
        /// Accede alla licenza da eseguire in modalità Multitenant quindi per ogni Tenant
        /// </summary>
        /// <returns></returns>
        private GetMultiTenantIdOnlineResult GetMultiTenantIdOnlineAsync()
        {
            List<Exception> error = new List<Exception>();

            try
            {
                List<TenantDeploymentInfo> listOfTenants = new List<TenantDeploymentInfo>();
                // Each tenant is handled in its own try, so a bad license or a failing remote call
                // drops only that tenant.
                foreach (var myTenant in AppConfig.GetAllActiveTenants())
                {
                    try
                    {
                        // se in Opzioni -> Servizi Online non è selezionato eseguo il ciclo successivo
                        if (!AppConfig.GetParameter(myTenant.IDTenant).EnableOnlineSync) continue;
                        // The tenant's license is read from its stored text through a stream, not
                        // through the parameterless GetLicenseEntry used in single-tenant mode.
                        using (Stream stream = GenerateStreamFromString(myTenant.License))
                        {
                            // lettura licenza effettiva attiva
                            LicenseEntry licenseEntry = LicenseReader.GetLicenseEntry(stream);
                            try
                            {
                                MessageList messages = new MessageList();
                                // se il TenantDeployment contiene "IsActive=true"
                                TenantDeploymentInfo tenantDeployment = GetTenantDeployment(licenseEntry.IdAttivazione, licenseEntry.IDCloud, messages);
                                // Only active deployments are kept, and the stored entry takes its
                                // tenant ID from the license's IDCloud rather than from
                                // myTenant.IDTenant.
                                if (tenantDeployment.CloudTenantDeployment.IsActive)
                                {
                                    // aggiungo alla lista dei tenant
                                    listOfTenants.Add(new TenantDeploymentInfo { IDAttivazione = licenseEntry.IdAttivazione, IDTenant = licenseEntry.IDCloud, CloudTenantDeployment = tenantDeployment.CloudTenantDeployment });
                                }
                            }
                            catch (Exception exception)
                            {
                                // accodo l'eccezione
                                error.Add(exception);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Only failures caught here carry the tenant ID; errors from the
                        // deployment lookup are queued by the inner catch without it.
                        exception.AddInfo("IdTenant", myTenant.IDTenant);
                        // accodo l'eccezione
                        error.Add(exception);
                    }
                }
                // aggrego le eccezioni
                AggregateException errorToLog = null;
                if (error.Count > 0)
                {
                    errorToLog = new AggregateException(error);
                }

                //in errorToLog riporto le eccezioni
                return new GetMultiTenantIdOnlineResult { MultiTenantIdentifierList = listOfTenants, Error = errorToLog };
            }
            catch (Exception ex)
            {
                // If enumerating the tenants fails, an empty list is returned, so Run launches
                // nothing and only reports the error.
                return new GetMultiTenantIdOnlineResult { MultiTenantIdentifierList = new List<TenantDeploymentInfo>(), Error = new AggregateException(new[] { ex }) };
            }
        }

        /// <summary>
        /// Creazione stream a partire da una stringa
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static Stream GenerateStreamFromString(string s)
        {
            // The writer is flushed but not disposed, because disposing it would also close the
            // MemoryStream. Rewinding to position 0 lets the reader start at the first character.
            // The caller owns the stream and disposes it.
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }


        /// <summary>
        /// Returns null when online sync is disabled for idCloud; otherwise any failure of the
        /// remote read reaches the caller.
        /// </summary>
        private TenantDeploymentInfo GetTenantDeployment(int idAttivazione, int idCloud, MessageList messages)
        {
            // se in Opzioni -> Servizi Online non è selezionato eseguo il ciclo successivo
            if (!AppConfig.GetParameter(idCloud).EnableOnlineSync) return null;

            // lettura informazioni su cloud da remoto
            SOTenantDeployment cloudTenantDeployment = GetSOTenantDeployment(idAttivazione, idCloud);

            return new TenantDeploymentInfo { CloudTenantDeployment = cloudTenantDeployment, IDAttivazione = idAttivazione, IDTenant = idCloud };
        }

        /// <summary>
        /// Lettura di oggetto SO da servizi online remoto
        /// </summary>
        /// <param name="idAttivazione"></param>
        /// <param name="idTenant"></param>
        /// <returns></returns>
        private SOTenantDeployment GetSOTenantDeployment(int idAttivazione, int idTenant)
        {
            try
            {
                HttpClient client = CreateHttpClient();

                // With base URL B, activation 42 and tenant 7, the request goes to B followed by
                // so/params/42/7.
                string url = $"{GetSOLUrl()}so/params/{idAttivazione}/{idTenant}";
                // .Result blocks the calling thread until the response arrives or the 900-second
                // client timeout expires.
                var response = client.GetAsync(url).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(response);

                return HttpClientHelper.Get<SOTenantDeployment>(response);
            }
            catch (RestException ex)
            {
                // Only a RestException gets the IDs attached and is logged here before being
                // rethrown; other exceptions pass up unlogged.
                ex.AddInfo("idAttivazione", idAttivazione);
                ex.AddInfo("idTenant", idTenant);
                AppConfig.SaveServerError(nameof(OnlineGatewayJob), "GetSOParameters", ex);
                throw;
            }
        }

        private HttpClient CreateHttpClient()
        {
            string url = GetSOLUrl();

            // BaseAddress needs a trailing slash so that relative paths resolve beneath it instead
            // of replacing its last segment.
            if (!url.EndsWith("/"))
                url += "/";

            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(url),
                Timeout = TimeSpan.FromSeconds(900),
            };
            // The auth header is built fresh for each client: the current UTC time in round-trip
            // format, AES-encrypted through CryptHelper, turned into UTF-8 bytes, then
            // base64-encoded.
            string dateTimeString = DateTime.UtcNow.ToString("O");
            dateTimeString = CryptHelper.EncryptStringAES(dateTimeString, "{PASSPHRASE-PLACEHOLDER}");
            string encodedAuthorizationHeader = Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(dateTimeString));
            client.DefaultRequestHeaders.Add("X-AUTH-SO", encodedAuthorizationHeader);
            // No-cache and no-store stop caches from answering these calls with stored responses.
            client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue { NoCache = true, NoStore = true };

            return client;
        }

        /// <summary>
        /// Indirizzo di accesso ai servizi SOL
        /// </summary>
        /// <returns></returns>
        private string GetSOLUrl()
        {
            // lettura url da file per SOL
            string url = ServiziOnlineHelper.GetOnlineUrlFromFile();
            // lettura url da costante
            if (string.IsNullOrEmpty(url))
                url = "https://onlineservices.example/";
            return url;
        }

        private string GetOndaVisionUrl(int idTenant)
        {
            string url;
            // The choice depends only on the digit count: 12345 selects the remote address, while
            // 1 or 123456 selects the localhost one.
            if (idTenant.ToString().Length == 5)
            {
                url = "https://vision.example/";
            }
            else
            {
                url = $"http://localhost/AppServer/";
            }
            return url;
        }

        /// <summary>
        /// Avvio del processo OnlineGateway per il tenant se non è già in esecuzione
        /// </summary>
        /// <param name="tenantDeployment"></param>
        /// <param name="visionUrl"></param>
        /// <param name="solUrl"></param>
        private void LaunchOnlineGateway(TenantDeploymentInfo tenantDeployment, string visionUrl, string solUrl)
        {
            // Path.Combine throws on a null first argument, so a missing SearchEstroDllPath
            // setting makes this throw.
            string exePath = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "OnlineGateway", "OnlineGateway.exe");
            // Arguments are space-separated and unquoted, for example /Q 15 followed by the SOL
            // URL and then the vision URL.
            string arguments = $"/Q {tenantDeployment.CloudTenantDeployment.IDOnline} {solUrl} {visionUrl}";

            DataDB dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            // accedo ai processi per controllare il pid
            // il metodo ritorna false se l'OnlineGateway del tenant non è in esecuzione
            if (!IsRunning(dbConfig, tenantDeployment.IDAttivazione, tenantDeployment.IDTenant, tenantDeployment.CloudTenantDeployment.IDOnline))
            {
                // Only stdin is redirected; the child opens no window and its output is not
                // captured.
                Process process = System.Diagnostics.Process.Start(new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    FileName = exePath,
                    UseShellExecute = false,
                    RedirectStandardError = false,
                    RedirectStandardOutput = false,
                    RedirectStandardInput = true,
                    Arguments = arguments
                });
                // Passo il percorso del file di configurazione
                process.StandardInput.Write(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                // Closing stdin after the write ends the input, so the child can read the
                // configuration file path through to the end.
                process.StandardInput.Flush();
                process.StandardInput.Close();

                // The PID is recorded right after the start so that a later IsRunning can find
                // this process.
                ProcessStarted(dbConfig, tenantDeployment.IDAttivazione, tenantDeployment.IDTenant, tenantDeployment.CloudTenantDeployment.IDOnline, process.Id);
            }
        }

        /// <summary>
        /// Scrittura "attivazione sl"/tenant/online/pid
        /// </summary>
        /// <param name="idAttivazione"></param>
        /// <param name="idTenant"></param>
        /// <param name="idOnline"></param>
        /// <param name="pid"></param>
        private void ProcessStarted(DataDB dbConfig, int idAttivazione, int idTenant, int idOnline, int pid)
        {
            // IDGateway comes from the shared counter procedure, and Server holds the host name so
            // that rows from different machines stay separate in IsRunning.
            OnlineServiceGatewayItem item = new OnlineServiceGatewayItem
            {
                IDGateway = GetNextCounter(dbConfig, "OnlineServiceGateways"),
                IDAttivazione = idAttivazione,
                IDTenant = idTenant,
                IDOnline = idOnline,
                PID = pid,
                Server = Dns.GetHostName(),
                StartDate = DateTime.UtcNow.ToIt(),
                State = EntityState.Added,
            };

            // Because State is Added, ExecuteUpdate receives this item as a new row to write.
            dbConfig.ExecuteUpdate(item, "SELECT * FROM [OnlineServiceGateways]");
        }

        private bool IsRunning(DataDB dbConfig, int idAttivazione, int idTenant, int idOnline)
        {
            DataParameters dataParameters = new DataParameters
            {
                new DataParameter("IDAttivazione", DataType.Int, idAttivazione),
                new DataParameter("IDTenant", DataType.Int, idTenant),
                new DataParameter("IDOnline", DataType.Int, idOnline),
                new DataParameter("Server", DataType.String, Dns.GetHostName()),
            };
            // Rows are limited to this host, so gateways recorded by other servers are neither
            // checked nor removed.
            var result = dbConfig.ExecuteRead<List<OnlineServiceGatewayItem>>(@"
                SELECT * FROM [OnlineServiceGateways] 
                WHERE [IDAttivazione] = @IdAttivazione AND [IDTenant] = @IdTenant 
                AND [IDOnline] = @IDOnline AND [Server] = @Server",
                dataParameters);

            bool res = false;
            foreach (var workingSet in result)
            {
                // Stops counting at the first row whose PID is a live onlinegateway process. Every
                // other row, whether stale or a later live one, is marked Deleted and written
                // back, so at most one row per key remains.
                if(res == false && ProcessHelper.IsRunning("onlinegateway",workingSet.PID))
                {
                    res = true;
                }
                else
                {
                    workingSet.State = EntityState.Deleted;
                    dbConfig.ExecuteUpdate(workingSet, "SELECT * FROM [OnlineServiceGateways]");
                }
            }

            return res;
        }


        protected int GetNextCounter(DataDB dbConfig, string tableName)
        {
            dbConfig.Open();

            int counterProgressive = 0;

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@TableName", DataType.String, tableName));
            pars.Add(new DataParameter("@RetValue", DataType.Int, counterProgressive, StoredProcedureDirection.Output));

            dbConfig.ExecuteStoredProc("SYSGetNextCounter", pars);

            counterProgressive = (int)pars[1].Value;

            dbConfig.Close();

            return counterProgressive;
        }

        #region Aggiornamento OnlineGateway
        /// <summary>
        /// Returns null when SearchEstroDllPath is empty or OnlineGateway.exe is not among the
        /// entries, and SafeVerifyOnlineGatewayUpdate treats null as a forced update.
        /// </summary>
        private FileEntry GetOnlineGatewayFile()
        {
            string exeFolder = ConfigurationManager.AppSettings["SearchEstroDllPath"];
            if (!string.IsNullOrEmpty(exeFolder))
            {
                List<string> extensions = new List<string>();
                // Files named Microsoft.* or System.*, plus Newtonsoft.Json.dll, are passed to
                // SetupHelper as files to ignore.
                List<string> filesToIgnore = Directory.GetFiles(Path.Combine(exeFolder, "OnlineGateway"))
                    .Where(x => Path.GetFileName(x).StartsWith("Microsoft.") || Path.GetFileName(x).StartsWith("System."))
                    .Select(Path.GetFileName)
                    .ToList();

                filesToIgnore.Add("Newtonsoft.Json.dll");
                return SetupHelper.GetFileEntries(Path.Combine(exeFolder, "OnlineGateway"), extensions, filesToIgnore).FirstOrDefault(x => x.Name == "OnlineGateway.exe");
            }

            return null;
        }

        private bool CheckOnlineGatewayUpdate(FileEntry onlineGatewayExe, int idAttivazione)
        {
            HttpClient client = CreateHttpClient();
            string url = $"{GetSOLUrl()}onlinegateway/update-og-checkupdate";

            // The exe's timestamp is sent both as a DateTime and as raw ticks, and the server's
            // boolean reply decides whether to update.
            HttpContent content = HttpClientHelper.CreateJsonContent(new { IDAuth = "00000000-0000-0000-0000-000000000000", LastWriteTimeUtc = onlineGatewayExe.LastWriteTimeUtc, Ticks = onlineGatewayExe.LastWriteTimeUtc.Ticks, IdAttivazione = idAttivazione });
            var res = client.PostAsync(url, content).Result;
            HttpClientHelper.ThrowRestExceptionIfAny(res);

            return HttpClientHelper.Get<bool>(res);
        }

        private void DeleteAndRenameOnlineGatewayFile(List<OGFileToUpdate> lstFileToUpdate, string tempFolder)
        {
            string exeFolder = ConfigurationManager.AppSettings["SearchEstroDllPath"];
            if (!string.IsNullOrEmpty(exeFolder))
            {
                foreach (var item in lstFileToUpdate)
                {

                    // The .old name drops the original extension, so OnlineGateway.exe becomes
                    // OnlineGateway.old in the same folder.
                    string fileNameOldExtension = Path.Combine(exeFolder, "OnlineGateway", Path.GetFileNameWithoutExtension(item.FileName) + ".old");
                    // Cancello *.old in caso esistano
                    if (File.Exists(fileNameOldExtension))
                    {
                        // An earlier backup is deleted first because File.Move fails when the
                        // destination already exists.
                        File.Delete(fileNameOldExtension);
                    }
                    string onlineGatewayExe = Path.Combine(exeFolder, "OnlineGateway", Path.GetFileName(item.FileName));
                    // Rinomino il file corrente come *.old
                    if (File.Exists(onlineGatewayExe))
                    {
                        File.Move(onlineGatewayExe, fileNameOldExtension);
                    }
                }
            }
        }

        private bool KillAllOnlineGatewayProcess()
        {
            string exeFile = "OnlineGateway.exe";
            bool killExecuteted = false;

            // GetProcessesByName takes the name without .exe; every match except the current
            // process is killed, whichever tenant it serves.
            Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeFile));
            if (processes != null)
            {
                foreach (Process process in processes)
                {
                    if (process.Id != Process.GetCurrentProcess().Id)
                    {
                        process.Kill();
                        killExecuteted = true;
                    }
                }
            }
            return killExecuteted;
        }

        private List<OGFileToUpdate> GetOnlineGatewayFileList(FileEntry onlineGatewayExe)
        {
            HttpClient client = CreateHttpClient();
            string url = $"{GetSOLUrl()}onlinegateway/update-og-getfilelisttoupdate";

            // The server returns the full list of files to install, each with the timestamp to set
            // on it.
            HttpContent content = HttpClientHelper.CreateJsonContent(new { IDAuth = "00000000-0000-0000-0000-000000000000" });
            var res = client.PostAsync(url, content).Result;
            HttpClientHelper.ThrowRestExceptionIfAny(res);

            return HttpClientHelper.Get<List<OGFileToUpdate>>(res);
        }

        private void DownloadOnlineGatewayFiles(List<OGFileToUpdate> lstFileToUpdate, string tempFolder)
        {
            foreach (OGFileToUpdate item in lstFileToUpdate)
            {
                // Each file is held whole in memory, and a null body throws, which aborts the
                // update before any installed file is renamed.
                var res = DownloadOnlineGatewayFileCore(item.FileName);
                if (res == null)
                {
                    throw new InvalidOperationException("Contenuto non disponibile per il file " + item.FileName);
                }

                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }

                // Only the file name is kept, so any folder part in the server's FileName is
                // dropped and all files land directly in tempFolder.
                string filePath = Path.Combine(tempFolder, Path.GetFileName(item.FileName));

                // A leftover file from an earlier attempt is deleted before the new content is
                // written.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                if (res != null)
                {
                    FileStream SourceStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    SourceStream.Write(res, 0, res.GetLength(0));
                    SourceStream.Close();
                }
            }
        }

        private byte[] DownloadOnlineGatewayFileCore(string fileName)
        {
            HttpClient client = CreateHttpClient();
            string url = $"{GetSOLUrl()}onlinegateway/og-downloadfile";

            HttpContent content = HttpClientHelper.CreateJsonContent(new { IDAuth = "00000000-0000-0000-0000-000000000000", FileName = fileName });
            var res = client.PostAsync(url, content).Result;
            HttpClientHelper.ThrowRestExceptionIfAny(res);

            return HttpClientHelper.GetBinaryContent(res);
        }

        private void UpdateFileOnlineGateway(List<OGFileToUpdate> lstFileToUpdate, string tempFolder)
        {
            // Copio il nuovo *.exe nella cartella di OnlineGateway
            foreach (OGFileToUpdate item in lstFileToUpdate)
            {
                string exeFolder = ConfigurationManager.AppSettings["SearchEstroDllPath"];
                if (!string.IsNullOrEmpty(exeFolder))
                {
                    string onlineGatewayExe = Path.Combine(exeFolder, "OnlineGateway", Path.GetFileName(item.FileName));
                    // File.Copy does not overwrite here, so it depends on
                    // DeleteAndRenameOnlineGatewayFile having moved each target to .old first.
                    File.Copy(Path.Combine(tempFolder, Path.GetFileName(item.FileName)), onlineGatewayExe);
                    // Setting the server's timestamp makes the next CheckOnlineGatewayUpdate send
                    // the time of the installed version.
                    File.SetLastWriteTimeUtc(onlineGatewayExe, item.LastWriteTimeUtc);
                }
            }
        }

        #endregion

        /// <summary>
        /// No state is kept between runs, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One entry of the server's update list: the file to download and the last-write time to set
    /// on it after installing.
    /// </summary>
    internal class OGFileToUpdate
    {
        [Column("FileName")]
        public string FileName { get; set; }

        [Column("LastWriteTimeUtc")]
        public DateTime LastWriteTimeUtc { get; set; }
    }
}
