/*
 * Runs a server-side user login and builds the user's context. Create drives every step in a fixed
 * order: it creates the context, refreshes tenant files, verifies credentials and opens a session,
 * fills context data, queues background cleanups, checks release and license, loads extensions,
 * sets rights, runs an overridable init hook, checks for updates and logs hardware data. Most
 * steps share state through the context's named data, so later steps read keys that earlier ones
 * wrote, such as IdTenant, User, DatabaseInfo, MustUpdateDB, IdAttivazione and Client. Any failed
 * check throws a login, password or version exception, which aborts the login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Data.SqlClient;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Provider;
using Google.Authenticator;


namespace Pellarex.EstroAF
{
    /// <summary>
    /// Classe responsabile dell'inizializzazione del contesto utente lato server.
    /// </summary>
    public class ContextProviderServer : AbstractContextProvider
    {
        /// <summary>
        /// VerifyLicense passes this functionality number to LicenseHelper.IsEnabled for both
        /// service-connector logins and prime sessions, so changing it changes both rules.
        /// </summary>
        private const int PrimeSessionAllowedFunctionality = 97;

        /// <summary>
        /// Restituisce l'istanza del EdiAlbeTor.
        /// </summary>
        protected MinoTroFactory AlbeTor => mAlbeTor;

        /// <summary>
        /// Runs the whole login and returns the filled context. Each step can throw to abort, and
        /// several steps read context data written by the ones before them, so reordering the calls
        /// below can break later steps.
        /// </summary>
        public sealed override UserContext Create(DataParameters loginParameters)
        {
            // At this point the new context carries only IdTenant and has been made the thread
            // principal, so lookups by tenant work before the user is verified.
            IUserContext uc = CreateUserContext(loginParameters);

            #region Aggiornamento info tenant

            // Convert.ToInt32 reads back the boxed int that CreateUserContext stored.
            int idTenant = Convert.ToInt32(uc.GetData("IdTenant"));
            // Tenant 1 skips the per-tenant folder and license-file refresh. Any other tenant has
            // them built or updated before credentials are checked, and an unknown tenant aborts
            // here with TenantExpired.
            if (idTenant != 1)
            {
                UpdateCloudTenantInfo(uc);
            }
            #endregion
            #region verifica se i dati di sicurezza sono corretti (Username inesistente, password errata o scaduta)
            // Returns the verified user or throws. As a side effect it may open a session and
            // store IsServiceConnector, PrimeSession and X-VisionSource, which VerifyLicense reads
            // later.
            UserEntity user = VerifyUserSecurity(loginParameters, uc);            
            #endregion
            // This must come before VerifyLicense, because CheckSysRelease reads userContext.User
            // when it flags a database update.
            uc.SetData(this, "User", user.UserName);
            #region Riempie informazioni contesto
            // Sets DatabaseInfo, which VerifyLicense, LoadExtensions and the demo-database check
            // below all dereference, so this call must stay ahead of them.
            FillUserContextInfo(uc, loginParameters, user);
            FillUserSettings(uc, user);
            #endregion
            #region Pulizia records e notifiche
            // Both cleanups are queued on the thread pool and return at once; the login neither
            // waits for them nor sees their errors.
            CleanNotification(idTenant);
            CleanSCHRecordStatus();
            #endregion

            #region gestione licenza
            // Besides throwing on license or release problems, this can leave MustUpdateDB in the
            // context instead of failing, and that key later skips OnInitApplicationData.
            VerifyLicense(uc);
            LoadExtensions(uc);
            #endregion

            #region SpostaSecurity
            // Rights are set after the license check, because SetUserRights makes the rights
            // read-only when the license has expired.
            SetUserRights(uc, user);
            #endregion
            var lockPars = new DataParameters();
            lockPars.Add(new DataParameter("UserName", DataType.String, user.UserName));
            // Deletes every record lock held under this user name, so locks left by an earlier
            // session of the same user are released at login.
            DataDBFactory.DBCreate().ExecuteCommand("delete from SysRecordLocks where username = @UserName", lockPars);

            // The rest of the method relies on the created context being a UserContext instance.
            UserContext userContext = uc as UserContext;
            #region OnInitApplicationData
            // When CheckSysRelease has marked the database for an automatic update, the
            // application-data hook is skipped.
            if (!userContext.ExistData("MustUpdateDB"))
            {
                OnInitApplicationData(userContext);
            }
            #endregion

            #region Pulisce le tabelle temporanee della procedura OnInitApplicationData
            // The drop is queued only after the hook has returned, so it runs in the background
            // after whatever the hook created.
            CleanOnInitApplicationDataTempTables();
            #endregion
            AppConfig.UpdateUser(user);
            // Parameters are read for the tenant stored at the start; they supply the update
            // checks' timeouts, flags and server.
            ParameterEntity parametri = AppConfig.GetParameter(Convert.ToInt32(userContext.GetData("IdTenant")));
            #region DownloadFix
            // Can block the login for up to the configured update timeout, but only when the last
            // recorded check is at least 23 hours old.
            CheckAutomaticUpdates(parametri);
            #endregion

            #region AppDBDemo
            // Both sides are lower-cased, so the demo database name matches regardless of case.
            if (userContext.DatabaseInfo.DatabaseName.ToLower() == "ZalnoLio".ToLower())
                CheckAppDBDemoUpdates(parametri);
            #endregion

            #region Verifica AgentLink
            VerifyAgentIsAlive();
            #endregion

            // Stores the current extension list, serialized, under the PagedTypeExtensionsStore
            // key for later readers of the context.
            UserContext.Current.SetData("PagedTypeExtensionsStore", SerializeHelper.DataContractSerialize(PagedTypeExtensionsStore.Current.Extensions));
            // A cached per-tenant timestamp limits this cleanup to at most once a day per tenant.
            CleanOldLogData(Convert.ToInt32(userContext.GetData("IdTenant")));

            // LogHW swallows every exception, both in its own body and in its queued work, so
            // hardware logging cannot abort a login.
            LogHW(userContext);

            return userContext;
        }

        /// <summary>
        /// Loads area, menu and general security for the user by name. The license entry is read
        /// again here: with an expired license, even full rights are stored with ReadOnly set to
        /// true.
        /// </summary>
        private void SetUserRights(IUserContext userContext, UserEntity userEntity)
        {
            userContext.SetAreaSecurityList(this, AppConfig.GetUserAreaSecurity(userEntity.UserName));
            userContext.SetMenuSecurityList(this, AppConfig.GetUserMenuSecurity(userEntity.UserName));

            var licenseEntry = License.LicenseReader.GetLicenseEntry();
            var rights = AppConfig.GetUserSecurity(userEntity.UserName);
            if (licenseEntry.Expired)
                rights.ReadOnly = true;
            userContext.SetRights(this, rights);
        }

        #region helpers

        /// <summary>
        /// Queues the drop of temporary tables under the "OnInitApplicationData" name on the thread
        /// pool, so the login does not wait for it.
        /// </summary>
        private void CleanOnInitApplicationDataTempTables()
        {
            Core.ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                TempTableEngine.Drop("OnInitApplicationData");
            });
        }

        /// <summary>
        /// Builds a data layer under the same "OnInitApplicationData" key string that the
        /// temporary-table cleanup passes to TempTableEngine.Drop; it is meant for
        /// OnInitApplicationData overrides.
        /// </summary>
        protected T CreateDataLayer<T>(string dalName) where T : DataLayerBase
        {
            return DataLayerFactory.CreateDataLayer<T>("OnInitApplicationData", dalName);
        }

        /// <summary>
        /// Queues removal of the tenant's notifications on the thread pool; the caller continues
        /// immediately, and a failure surfaces only on the worker thread.
        /// </summary>
        private void CleanNotification(int idTenant)
        {
            Core.ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    AppConfig.CleanNotifications(idTenant);
                }
                catch (Exception)
                {
                    throw;
                }
            });

        }

        /// <summary>
        /// Queues cleanup of application notification status and SQL command status, passing each
        /// the current UTC time converted with ToIt.
        /// </summary>
        private void CleanSCHRecordStatus()
        {
            Core.ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    AppConfig.CleanApplicationNotificationStatus(DateTime.UtcNow.ToIt());
                    AppConfig.CleanSqlCommandStatus(DateTime.UtcNow.ToIt());
                }
                catch (Exception)
                {
                    throw;
                }
            });
        }

        /// <summary>
        /// Fetches a binary file from the update server's UpdateManager endpoint for one day and
        /// reports through callbacks rather than a return value. The date parts are formatted
        /// without padding, so month 3 appears as month=3, not 03.
        /// </summary>
        private void GetUpdateManagerAsync(Core.ParameterEntity parametri, int updateTimeout, DateTime exeDate, Action<BinaryFileEntity> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                string xUrl = string.Format("https://{0}/api/UpdateManager?year={1}&month={2}&day={3}",
                parametri.AutomaticUpdatesServer,
                exeDate.Year,
                exeDate.Month,
                exeDate.Day);

                var httpClient = new System.Net.Http.HttpClient();
                // The timeout is in seconds; a request that runs past it faults the task, and the
                // continuation then reports the fault.
                httpClient.Timeout = TimeSpan.FromSeconds(updateTimeout);
                // Reading Result on a faulted task throws. That error lands in exceptionCallback,
                // along with REST errors raised by ThrowRestExceptionIfAny, so the success
                // callback runs only for a clean response.
                httpClient.GetAsync(xUrl).ContinueWith(resp =>
                {
                    try
                    {
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        callback(HttpClientHelper.Get<BinaryFileEntity>(resp.Result));
                    }
                    catch (Exception ex)
                    {
                        exceptionCallback(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches failures raised before the request starts, so errors from both paths
                // reach the caller through the same callback.
                exceptionCallback(ex);
            }
        }

        /// <summary>
        /// Throttles log cleanup with a per-type cache entry holding the time of the last run.
        /// </summary>
        private void CleanOldLogData(int idTenant)
        {
            var cacheHelper = DBHelper.NullDateValue;
            // The key is built per tenant, for example tenant 7 gives "7_CleanOldLogData", so each
            // tenant is throttled separately.
            var keyDate = idTenant + "_CleanOldLogData";
            if (Core.CacheManager.ContainsKey(GetType(), keyDate))
            {
                cacheHelper = Core.CacheManager.Get<DateTime>(GetType(), keyDate);
            }
            // Runs only when more than one day has passed since the cached time. For example, a
            // run 30 hours ago gives 1.25 days and queues the cleanup, while one 20 hours ago is
            // skipped. With no cache entry, the comparison starts from DBHelper.NullDateValue.
            if ((DateTime.Now - cacheHelper).TotalDays > 1)
            {
                // The timestamp is stored before the work is queued, so logins within the next day
                // skip the cleanup even while it is still running or if it fails.
                Core.CacheManager.Add(GetType(), keyDate, DateTime.Now);
                Core.ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    try
                    {
                        AppConfig.CleanLogUsers(idTenant);
                        AppConfig.CleanLogServices(idTenant);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                });
            }
        }

        private void VerifyAgentIsAlive()
        {
            AppConfig.VerifyAgentIsAlive();
        }

        /// <summary>
        /// Prepares the tenant's extension folder and license file from the tenant record, then
        /// resynchronizes module info. An unknown tenant throws TenantExpired before any file is
        /// touched.
        /// </summary>
        private void UpdateCloudTenantInfo(IUserContext userContext)
        {
            int idTenant = userContext.IdTenant;
            var tenant = AppConfig.GetTenant(userContext.IdTenant);
            if (tenant == null)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.TenantExpired);
            }

            var extpath = ExtensionPathHelper.GetPath(idTenant);
            // No folder path yet means the folder is built now: it is created, filled with a copy
            // of tenant 1's folder minus "CloudTenant", and given a license file holding the
            // tenant's license text.
            if (extpath == null)
            {
                extpath = ExtensionPathHelper.ComposeExtensionTenantPath(idTenant);
                var sec = new System.Security.AccessControl.DirectorySecurity(ConfigurationManager.AppSettings["ExtensionPath"], System.Security.AccessControl.AccessControlSections.Owner);
                System.IO.Directory.CreateDirectory(extpath);
                var tenant1Dir = ExtensionPathHelper.ComposeExtensionTenantPath(1);
                var esclusioni = new List<string>();
                esclusioni.Add("CloudTenant");
                SetupHelper.FolderCopy(tenant1Dir, extpath, esclusioni);
                System.IO.File.WriteAllText(ExtensionPathHelper.GetTenantLicense(idTenant), tenant.License);
            }
            else
            {
                var tenantLicenseFileName = ExtensionPathHelper.GetTenantLicense(idTenant);

                var fileInfo = new System.IO.FileInfo(tenantLicenseFileName);
                // The license file is rewritten when its last write time is not later than the
                // tenant's LastLicenseWriteUTC. A missing file reports a very early default time
                // in FileInfo, so it compares as older and gets written.
                if (DateTime.Compare(fileInfo.LastWriteTimeUtc, tenant.LastLicenseWriteUTC) <= 0)
                {
                    if (System.IO.File.Exists(tenantLicenseFileName))
                        System.IO.File.Delete(tenantLicenseFileName);

                    System.IO.File.WriteAllText(tenantLicenseFileName, tenant.License);
                }
            }

            CoreEngine enEngine = new CoreEngine();
            // Runs after the license file is current, so the module sync for this tenant sees the
            // fresh file.
            enEngine.ForceSyncModuleInfo(idTenant);
        }

        /// <summary>
        /// Checks whether a newer demo database backup exists, comparing against the write time of
        /// the local archive, and raises a notification when one does.
        /// </summary>
        private void CheckAppDBDemoUpdates(Core.ParameterEntity parameter)
        {
            var backupFiles = System.IO.Path.Combine(ConfigurationManager.AppSettings["BackupNetworkPath"], "AppDBDemo.zip");
            // An AutomaticUpdateTimeout of 0 means 300 seconds, both for the remote call and for
            // the wait below.
            var updateTimeout = parameter.AutomaticUpdateTimeout == 0 ? 300 : parameter.AutomaticUpdateTimeout;
            // Without the archive on the configured backup path, no check is made.
            if (System.IO.File.Exists(backupFiles))
            {
                var lastModify = System.IO.File.GetLastWriteTimeUtc(backupFiles);

                // A manual-reset event lets this thread wait for the asynchronous result; each
                // callback sets it once it has finished its own work.
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                Exception checkAppDbDemoException = null;
                var engine = new AutomaticUpdatesEngine();
                engine.CheckAppDbDemoUpdatesAsync(parameter, updateTimeout, lastModify, (updated) =>
                {
                    if (updated)
                    {
                        AppConfig.InsertNotification(NotificationType.Warning, NotificationCategory.System, new TextItem("E' disponibile un nuovo aggiornamento per la ditta Dimostrativa."), GetAppDbDemoDetail());
                    }

                    // The event is set after the notification insert, so the waiting thread
                    // resumes only when that insert is done.
                    ewh.Set();
                }, (ex) =>
                {
                    checkAppDbDemoException = ex;
                    // A failure is stored through SetFixToUpdate with a null fix and the exception
                    // text, then recorded as a server error after the wait.
                    AppConfig.SetFixToUpdate(null, ExceptionHelper.ToString(ex), parameter.IdTenant);
                    ewh.Set();
                });

                // The wait is bounded. If it times out, the login goes on, and an exception
                // reported after that point is not saved by the check below.
                ewh.WaitOne(TimeSpan.FromSeconds(updateTimeout));

                if (checkAppDbDemoException != null)
                {
                    AppConfig.SaveServerError("CoreEngine", "CheckAppDBDemoUpdates", checkAppDbDemoException);
                }
            }
        }

        /// <summary>
        /// Checks the update server for a new fix at most about once per 23 hours per tenant,
        /// stores the result and raises notifications. The login waits up to the update timeout for
        /// the answer.
        /// </summary>
        private void CheckAutomaticUpdates(Core.ParameterEntity parameter)
        {
            int updateTimeout = parameter.AutomaticUpdateTimeout == 0 ? 300 : parameter.AutomaticUpdateTimeout;
            // AppTimeout is stored in every case, even when the remote check is skipped.
            UserContext.Current.SetData("AppTimeout", parameter.OperationTimeout);
            var lastLoginFix = AppConfig.GetAutomaticUpdate(parameter.IdTenant);
            // The default of 25 hours makes a tenant with no previous record run the check. For
            // example, a last check 10 hours ago gives 10 and is skipped, while 23.5 hours runs
            // the check.
            var lastCheck = 25d;
            if (lastLoginFix != null)
            {
                lastCheck = (DateTime.Now - lastLoginFix.LastCheck).TotalHours;
            }
            if (lastCheck >= 23)
            {
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                Exception getFixException = null;

                var engine = new AutomaticUpdatesEngine();
                engine.GetFixInfoEntityAsync(parameter, updateTimeout, (fixInfoEntity) =>
                {
                    if (fixInfoEntity != null)
                    {
                        // Only NotUpgradable and Fix are handled; any other result leaves the
                        // stored fix as it was, although the event is still set.
                        switch (engine.CheckFixInfoEntityVersion(fixInfoEntity))
                        {
                            case VersionEnum.NotUpgradable:
                                // A not-upgradable result acts only when it has no version but
                                // carries a license error; the entity is then stored and a license
                                // warning raised.
                                if (string.IsNullOrWhiteSpace(fixInfoEntity.Version) && !string.IsNullOrWhiteSpace(fixInfoEntity.LicenseError))
                                {
                                    AppConfig.SetFixToUpdate(fixInfoEntity, string.Empty, parameter.IdTenant);
                                    AppConfig.InsertNotification(NotificationType.Warning, NotificationCategory.System, new TextItem("Errore di licenza"), new TextItem("La licenza NON è valida, contattare il dealer od PellaRex per informazioni"));
                                }
                                break;
                            case VersionEnum.Fix:
                                // With automatic update turned off, the download URL is cleared
                                // before saving, so the stored fix has no address, but the
                                // notification is still raised.
                                if (!parameter.AutomaticUpdate)
                                {
                                    fixInfoEntity.Url = string.Empty;
                                }
                                AppConfig.SetFixToUpdate(fixInfoEntity, string.Empty, parameter.IdTenant);
                                // The message uses a {0} placeholder filled with the fix version;
                                // the -1 argument is passed through to TextItem as it stands.
                                AppConfig.InsertNotification(NotificationType.Warning, NotificationCategory.System, new TextItem("E' disponibile un nuovo aggiornamento: {0}", -1, fixInfoEntity.Version), GetAutomaticUpdatesDetail(fixInfoEntity.Description));
                                break;
                        }
                    }
                    else
                    {
                        // An empty answer clears the stored fix, with empty error text.
                        AppConfig.SetFixToUpdate(null, string.Empty, parameter.IdTenant);
                    }

                    ewh.Set();

                }, (ex) =>
                {
                    getFixException = ex;
                    AppConfig.SetFixToUpdate(null, ExceptionHelper.ToString(ex), parameter.IdTenant);
                    ewh.Set();
                });

                // Same bounded wait as the demo check: after the timeout the login continues
                // regardless of the callbacks.
                ewh.WaitOne(TimeSpan.FromSeconds(updateTimeout));

                if (getFixException != null)
                {
                    AppConfig.SaveServerError("CoreEngine", "CheckAutomaticUpdates", getFixException);
                }
            }
        }

        /// <summary>
        /// Builds the notification detail from a fixed instruction sentence followed by the release
        /// notes, with a newline appended after the notes.
        /// </summary>
        private TextItem GetAutomaticUpdatesDetail(string releaseNotes)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Per procedere all'installazione è necessario lanciare il programma Update Manager. ");
            sb.AppendLine(releaseNotes);
            return new TextItem(sb.ToString());
        }

        private TextItem GetAppDbDemoDetail()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Per procedere all'aggiornamento della ditta Demo è necessario lanciare il Configuratore. ");
            sb.Append("Nella maschera delle Aziende è necessario andare in modifica della azienza ZalnoLio e tramite il bottone sulla toolbar, ");
            sb.Append("è necessario andare a scegliere la funzionalità di Download e ripristino.");
            return new TextItem(sb.ToString());
        }

        /// <summary>
        /// When no UI settings are stored, a new object in the Added state is used, so a later save
        /// inserts it instead of updating.
        /// </summary>
        private void FillUserSettings(IUserContext userContext, UserEntity userEntity)
        {
            var settings = AppConfig.GetUIUserSettings(userEntity.UserName, userEntity.IdTenant);
            if (settings == null)
            {
                settings = new UIUserSettings() { State = EntityState.Added };
            }
            userContext.SetUserSettings(settings);
        }

        private IUserContext CreateUserContext(DataParameters loginParameters)
        {
            // The unboxing cast needs the parameter's value to be exactly an int; any other type
            // throws InvalidCastException.
            int idTenant = (int)loginParameters["IdTenant"].Value;
            string xUser = loginParameters["UserName"].Value.ToString().ToString();
            IUserContext xUserContext = CreateNewInstance();
            // The thread principal is set to the new context, which makes it the identity of the
            // current thread for the rest of the login.
            System.Threading.Thread.CurrentPrincipal = xUserContext as System.Security.Principal.IPrincipal;
            xUserContext.SetData(this, "IdTenant", idTenant);
            return xUserContext;
        }

        /// <summary>
        /// Runs the extension watcher for the database's deployment and stores IdDeployment in the
        /// current context.
        /// </summary>
        private static void LoadExtensions(IUserContext userContext)
        {
            int idDeployment = GetIdDeployment(userContext);
            UserContext.Current.SetData("IdDeployment", idDeployment);
            MessageList messages = ExtensionWatcher.Current.Run(idDeployment);
            if (messages.Count > 0)
            {
                // A message whose Property is "ReleaseError" aborts the login with
                // ExtensionReleaseException; the other messages are kept as CatalogErrors and the
                // login goes on.
                if (messages.FirstOrDefault(a => a.Property == "ReleaseError") != null)
                {
                    throw new ExtensionReleaseException();
                }
                userContext.SetData("CatalogErrors", messages);
            }
        }

        /// <summary>
        /// Looks up the deployment by the context's database source and the current tenant.
        /// </summary>
        private static int GetIdDeployment(IUserContext userContext)
        {
            return XmlDeploymentDAL.GetInfo(userContext.DatabaseInfo.DBSource, UserContextCore.Current.IdTenant).IdDeployment;
        }

        /// <summary>
        /// Runs the release and license checks in sequence, stores the license and the adjusted
        /// module string in the context, and then applies the connector and prime-session rules.
        /// </summary>
        private void VerifyLicense(IUserContext userContext)
        {
            LicenseEntry license = License.LicenseReader.GetLicenseEntry();

            // CheckSysRelease runs first; it either throws or sets MustUpdateDB and returns, and
            // the license limit checks follow.
            CheckSysRelease(userContext);
            CheckNumberOfDB(license);
            CheckSQLVersion(license);
            CheckTryAndBuyValidity(license);
            CheckDemoLimits(license);
            CheckAdministrativeBlock(license);

            // The license is attached to the context before CheckLicenseVersion runs, so it is
            // present even if that check throws.
            userContext.License = license;

            VersionHelper.CheckLicenseVersion(license);

            string ModuleInfo = License.LicenseReader.GetModuleInfo();
            // The license's module string is adjusted per database source before it is stored.
            ModuleInfo = VerifyFunctionality(ModuleInfo);
            userContext.SetData(this, "ModuleInfo", ModuleInfo);
            userContext.SetData(this, "IdAttivazione", license.IdAttivazione);

            // A service-connector login needs the functionality above to be enabled; otherwise the
            // login fails with ConnectorModuleMissing.
            if (userContext.ExistData("IsServiceConnector") && (bool)userContext.GetData("IsServiceConnector") && !LicenseHelper.IsEnabled(PrimeSessionAllowedFunctionality))
            {
                throw LoginException.Create(LoginExceptionTypeEnum.ConnectorModuleMissing);
            }

            if (userContext.ExistData("PrimeSession"))
            {
                bool primeSession = (bool)userContext.GetData("PrimeSession");
                // A missing header becomes an empty string, which is not in the list below, so the
                // prime-session rule applies to it.
                string source = ReadHeaderParameter(userContext, "X-VisionSource") ?? string.Empty;
                // Requests from the listed sources skip the prime-session license rule entirely.
                if (!(source == "TELEMATICO" || source == "VISION_IMG_PROXY" || source == "ONLINEGATEWAY" || source == "TOOL_DI_CONVERSIONE" || source == "VISION_JOB"))
                {
                    if (primeSession && !LicenseHelper.IsEnabled(PrimeSessionAllowedFunctionality))
                    {
                        throw LoginException.Create(LoginExceptionTypeEnum.ConnectorModuleMissing);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored value or null when the key is absent; the cast throws if the stored
        /// value is not a string.
        /// </summary>
        private string ReadHeaderParameter(IUserContext ctx, string parName)
        {
            if (ctx.ExistData(parName))
                return (string)ctx.GetData(parName);

            return null;
        }

        private void CheckAdministrativeBlock(LicenseEntry entry)
        {
            if (entry.IsBlocked)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.AdministrativeBlock);
            }
        }

        /// <summary>
        /// Copies login parameters and user data into the context and loads database info. Each
        /// failure becomes a LoginException of its own type.
        /// </summary>
        private void FillUserContextInfo(IUserContext userContext, DataParameters loginParameters, UserEntity userEntity)
        {
            int idTenant = (int)loginParameters["IdTenant"].Value;
            string dbSource = loginParameters["DBSource"].Value.ToString();
            string client = loginParameters["ClientName"].Value.ToString();
            var applicationDate = DateTime.Now.Date;
            // An ApplicationDate given at login replaces today's date as DataApp.
            if (loginParameters["ApplicationDate"] != null)
            {
                applicationDate = (DateTime)loginParameters["ApplicationDate"].Value;
            }

            userContext.SetData(this, "DataApp", applicationDate);
            userContext.SetData(this, "EMail", string.IsNullOrWhiteSpace(userEntity.Mail) ? string.Empty : userEntity.Mail);
            userContext.SetData(this, "Client", client);
            userContext.SetData(this, "DBSource", dbSource);
            // Server is set to the host name resolved from "LocalHost" through DNS.
            userContext.SetData(this, "Server", Dns.GetHostEntry("LocalHost").HostName);


            try
            {
                userContext.DatabaseInfo = AppConfig.GetDBSource(dbSource, idTenant);
                if (userContext.DatabaseInfo == null)
                {
                    // A null result is turned into an exception so that it reaches the same catch
                    // and reports DBSource.
                    throw new ArgumentNullException();
                }
            }
            catch (Exception)
            {
                // Any failure from the lookup, including a null result, becomes a DBSource login
                // error.
                throw LoginException.Create(LoginExceptionTypeEnum.DBSource);
            }

            if (userContext.DatabaseInfo.Updating)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.DBUpdating);
            }

            // Two-factor settings are loaded only when the configured release database version is
            // "4.1.000" or later.
            if (VersionHelper.Compare(VersionHelper.ReadAppConfigReleaseDatabase(), "4.1.000") >= 0)
            {
                TFAConfig tfa = AppConfig.LoginRequiresTFA(idTenant, userEntity.UserName, client);
                userContext.SetData("TFAEnabled", tfa.TFAEnabled);
                userContext.SetData(this, "MachineRequiresTFA", tfa.MachineRequiresTFA);
            }
            var groups = AppConfig.GetUserGroups(userEntity.UserName);
            // Group codes are joined with semicolons; for example, groups ADM and USR give
            // "ADM;USR".
            userContext.SetData(this, "GroupList", string.Join(";", groups.Select(a => a.CodGroup).ToArray()));

            var properties = AppConfig.GetUserProperty(userEntity.UserName, dbSource);
            foreach (var prop in properties)
            {
                // Each user property is stored under its own name, so a property whose name
                // matches an existing key replaces that key's value.
                userContext.SetData(prop.Property, prop.Value);
            }

            userContext.SetData(this, "GiorniInLinea", userContext.DatabaseInfo.OnlineDayInterval);
            // This tests the digit count: 123456 has six characters and sets IsPrivateCloud, while
            // 99999 does not. The flag is never set to false here.
            if (idTenant.ToString().Length > 5)
            {
                userContext.SetData(this, "IsPrivateCloud", true);
            }

            // A missing parameter or a non-string value yields null, so CloudUserName is set only
            // for a non-blank string.
            var xCloudUserName = loginParameters.FindByName("X-CloudUserName")?.Value as string;
            if (!string.IsNullOrWhiteSpace(xCloudUserName))
            {
                userContext.SetData(this, "CloudUserName", xCloudUserName);
            }

        }

        /// <summary>
        /// Validates, in order: the tenant is active, the user exists, the password matches, the
        /// password change is not forced, the password rules hold, and database access is allowed.
        /// It then applies the connector, prime-session and access flags and opens a session unless
        /// this is a prime session.
        /// </summary>
        private UserEntity VerifyUserSecurity(DataParameters loginParameters, IUserContext context)
        {
            int idTenant = (int)loginParameters["IdTenant"].Value;
            string userName = loginParameters["UserName"].Value.ToString().ToString();
            string password = loginParameters["Password"].Value.ToString().ToString();
            string dbSource = loginParameters["DBSource"].Value.ToString().ToString();
            // The presence of NewPassword switches to change-password mode, which also lifts the
            // forced-change block below.
            bool newPasswordMode = loginParameters.Contains("NewPassword");

            // Tenant 1 skips the tenant-active check.
            if (idTenant != 1 && !AppConfig.CheckIdTenantIsActive(idTenant))
            {
                throw LoginException.Create(LoginExceptionTypeEnum.TenantExpired);
            }

            UserEntity user = AppConfig.GetUser(userName, idTenant);

            if (user == null)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.Auth);
            }

            // The stored value is compared with Base64Helper.Encrypt of the typed password, using
            // case-sensitive string equality.
            if (!(user.CryptedPassword.Equals(Base64Helper.Encrypt(password))))
            {
                throw LoginException.Create(LoginExceptionTypeEnum.Auth);
            }

            if (user.ForceUpdate && !newPasswordMode)
            {
                throw new PasswordExpiredException() { ExceptionType = PasswordExpiredExceptionType.ChangePasswordForced };
            }

            // UserAccessDate is set to the current time here, before the password-age check
            // further down.
            user.State = EntityState.Unchanged;
            user.UserAccessDate = DateTime.Now;

            if (newPasswordMode)
            {
                // In change-password mode the new password replaces the stored one on the entity,
                // and the change date, forced-update flag and LastModified are updated.
                user.CryptedPassword = Base64Helper.Encrypt(Convert.ToString(loginParameters.FindByName("NewPassword").Value));
                user.PasswordChangeDate = user.UserAccessDate;
                user.ForceUpdate = false;
                user.LastModified = DateTime.UtcNow.ToIt();
                Core.CacheManager.Clear();
            }

            // When the tenant's LeggeSicurezza parameter is on, stricter rules apply: the password
            // must not be empty, must be strong and must not be old.
            if (AppConfig.GetParameter(idTenant).LeggeSicurezza)
            {
                if (String.IsNullOrEmpty(user.CryptedPassword))
                {
                    throw new EmptyPasswordException();
                }

                if (!newPasswordMode)
                {
                    // When the password is not being changed, the current password itself must
                    // pass the strength check for this user name.
                    if (StrongPasswordHelper.Validate(userName, password) != PasswordStatus.Valid)
                    {
                        throw new PasswordExpiredException() { ExceptionType = PasswordExpiredExceptionType.StrongPasswordNotValid };
                    }
                }

                // Because UserAccessDate was just set to now, its part of this condition is false
                // here, so the password change date decides. For example, a change seven months
                // ago fails; in change-password mode that date was also just reset.
                if (DateTime.Now.AddMonths(-6) > user.PasswordChangeDate || DateTime.Now.AddMonths(-6) > user.UserAccessDate)
                {
                    // The exact name "SuperUser" is exempt from the age rule; this comparison is
                    // case-sensitive.
                    if (user.UserName != "SuperUser")
                    {
                        throw new PasswordExpiredException() { ExceptionType = PasswordExpiredExceptionType.OldPasswordOrNotAccessRecently };
                    }
                }

                if (newPasswordMode)
                {
                    // The new password is validated together with the user name and the old
                    // password.
                    if (StrongPasswordHelper.Validate(userName, password, Convert.ToString(loginParameters.FindByName("NewPassword").Value)) != PasswordStatus.Valid)
                    {
                        throw new PasswordExpiredException() { ExceptionType = PasswordExpiredExceptionType.StrongNewPasswordNotValid };
                    }
                }
            }

            // Users other than superuser, compared case-insensitively, must have the requested
            // database source in their allowed list; the match also ignores case.
            if (user.UserName.ToLower() != "superuser" && AppConfig.GetUserDbSources(user.UserName).FirstOrDefault(a => a.DBSource.ToLower() == dbSource.ToLower()) == null)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.LogToDbSourceNotAllowed);
            }

            bool isServiceConnector = false;
            if (loginParameters.Contains("IsServiceConnector"))
            {
                // Only a parameter of Boolean type counts; any other type leaves
                // isServiceConnector false.
                if (loginParameters["IsServiceConnector"].Type == DataType.Boolean)
                {
                    isServiceConnector = (bool)loginParameters["IsServiceConnector"].Value;
                }

                if (isServiceConnector)
                {
                    context.SetData("IsServiceConnector", true);
                }
            }
            string client = (string)loginParameters["ClientName"].Value;
            string processName = (string)loginParameters["ProcessName"].Value;
            // These casts require ClientName and ProcessName to be strings and ProcessId to be an
            // int, otherwise they throw.
            int processId = (int)loginParameters["ProcessId"].Value;
            bool primeSession = false;
            // PrimeSession must be present and true; a present but false value behaves like an
            // absent one.
            if (loginParameters.Contains("PrimeSession") && (bool)loginParameters["PrimeSession"].Value)
            {
                primeSession = true;
            }

            // Users with DisableApplicationAccess can still log in as a service connector or with
            // a prime session.
            if (user.DisableApplicationAccess && !isServiceConnector && !primeSession)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.ApplicationAccessDenied);
            }

            bool changeCredential = loginParameters.FindByName("ChangeCredential") != null;
            if (changeCredential)
            {
                // A ChangeCredential parameter, whatever its value, clears the session for this
                // tenant, client and process before a new one is created.
                ClearSession(idTenant, client, processId);
            }

            if (!primeSession)
            {
                // A prime session opens no session record; for any other login, a refused session
                // fails as Auth.
                if (!CreateSession(idTenant, userName, dbSource, client, processId, processName))
                {
                    throw LoginException.Create(LoginExceptionTypeEnum.Auth);
                }
            }

            if (primeSession)
            {
                context.SetData("PrimeSession", true);
            }

            if (loginParameters.Contains("X-VisionSource"))
            {
                // The source header is copied into the context, where VerifyLicense reads it for
                // the prime-session rule.
                context.SetData("X-VisionSource", loginParameters["X-VisionSource"].Value);
            }

            return user;
        }

        /// <summary>
        /// Delegates to a new CoreEngine and returns its result for this tenant, workstation and
        /// process.
        /// </summary>
        public bool ClearSession(int idTenant, string workstation, int processId)
        {
            CoreEngine CoreEngine = new CoreEngine();
            return CoreEngine.ClearSession(idTenant, workstation, processId);
        }

        /// <summary>
        /// Delegates to a new CoreEngine; Create treats a false result as an authentication
        /// failure.
        /// </summary>
        private bool CreateSession(int idTenant, string userName, string dbSource, string client, int processId, string processName)
        {
            CoreEngine CoreEngine = new CoreEngine();
            return CoreEngine.CreateSession(idTenant, userName, dbSource, client, processId, processName);
        }

        /// <summary>
        /// Compares the application release with the release in the configuration database and with
        /// the one in the user database's SysRelease table. It throws on a mismatch, unless auto
        /// update or the disable flags allow the login.
        /// </summary>
        private void CheckSysRelease(IUserContext userContext)
        {
            string appVersion = VersionHelper.ReadApplicationRelease();

            bool disableDBVersion = false;
            // A missing or unparsable setting leaves disableDBVersion false, which keeps the
            // database version check active.
            bool.TryParse(ConfigurationManager.AppSettings["DisableCheckDBVersion"], out disableDBVersion);

            var configDBSysRelease = VersionHelper.ReadAppConfigReleaseDatabase();

            // If the configuration database release compares as Release against the application
            // version, the login stops with AppConfigReleaseException.
            if (VersionHelper.CheckVersions(configDBSysRelease, appVersion) == VersionEnum.Release)
            {
                var configSysReleaseException = new AppConfigReleaseException();
                configSysReleaseException.Data.Add("SysRelease", configDBSysRelease);
                configSysReleaseException.Data.Add("AppVersion", appVersion);
                configSysReleaseException.Data.Add("SysReleaseDB", "AppConfig");
                throw configSysReleaseException;
            }

            // Reads one release value from SysRelease in the current user database.
            string dbsysrelease = DataDBFactory.DBCreate().ExecuteScalar<string>("select top 1 ReleaseDataBase from SysRelease");

            var rv = VersionHelper.CheckVersions(appVersion, dbsysrelease);
            // A Fix difference throws DBSourceFixException unless DisableCheckDBVersion is true.
            if (rv == VersionEnum.Fix)
            {
                if (!disableDBVersion)
                {
                    DBSourceFixException dbFixException = new DBSourceFixException();
                    dbFixException.Data.Add("SysRelease", dbsysrelease);
                    dbFixException.Data.Add("AppVersion", appVersion);
                    if (UserContext.Current != null && UserContext.Current.DatabaseInfo != null)
                    {
                        dbFixException.Data.Add("SysReleaseDB", UserContext.Current.DatabaseInfo.DBSource);
                    }
                    throw dbFixException;
                }
            }
            else if (rv == VersionEnum.Release)
            {
                var allowUpdate = ConfigurationManager.AppSettings["EnableDBAutoUpdate"];
                // With EnableDBAutoUpdate set to "true" in any letter case, the mismatch is not an
                // error: MustUpdateDB is stored and the rest of the checks return.
                if (!String.IsNullOrEmpty(allowUpdate) && allowUpdate.ToLower() == "true")
                {
                    // This relies on the User value that Create stored before VerifyLicense; the
                    // user's encrypted password becomes the MustUpdateDB value.
                    var userEntity = AppConfig.GetUser(userContext.User, userContext.IdTenant);
                    userContext.SetData("MustUpdateDB", userEntity.CryptedPassword);
                    return;
                }

                // The release exception is skipped only when the database release is a beta and
                // DisableCheckDBVersion is true.
                if (!(VersionHelper.IsBeta(dbsysrelease) && disableDBVersion))
                {
                    DBSourceReleaseException dbReleaseException = new DBSourceReleaseException();
                    dbReleaseException.Data.Add("SysRelease", dbsysrelease);
                    dbReleaseException.Data.Add("AppVersion", appVersion);
                    if (UserContext.Current != null && UserContext.Current.DatabaseInfo != null)
                    {
                        dbReleaseException.Data.Add("SysReleaseDB", UserContext.Current.DatabaseInfo.DBSource);
                    }
                    throw dbReleaseException;
                }
            }
        }

        /// <summary>
        /// Overrides single characters of the module string with the database source's settings;
        /// Position is 1-based.
        /// </summary>
        private string VerifyFunctionality(string moduleInfo)
        {
            List<FunctionalityEntity> DBSourceMods = AppConfig.GetDBSourceFunctionality(UserContext.Current.DatabaseInfo.DBSource);
            char[] calcModInfo = moduleInfo.ToCharArray();
            foreach (var item in DBSourceMods)
            {
                if (!item.Enabled)
                {
                    // A disabled entry forces '0' and an enabled functionality forces '1', while
                    // other entries keep the license character. For example, "1001" with position
                    // 2 enabled as a functionality gives "1101". A position past the end throws
                    // IndexOutOfRangeException.
                    calcModInfo[item.Position - 1] = '0';
                }
                else if (item.IsFunctionality)
                {
                    calcModInfo[item.Position - 1] = '1';
                }
            }
            return new string(calcModInfo);
        }

        private void CheckTryAndBuyValidity(LicenseEntry license)
        {
            if (license.IsTryAndBuy)
            {
                // The warning is set when the license ends within 30 days; for example, an end
                // date 20 days away stores it in dd-MM-yyyy form.
                if (DateTime.Now.AddDays(30) > license.End)
                {
                    UserContext.Current.SetData("TryAndBuyWarning", license.End.ToString("dd-MM-yyyy"));
                }
            }
        }

        private void CheckSQLVersion(LicenseEntry license)
        {
            DataDB db = DataDBFactory.DBCreate();
            // For an Express-edition, non-demo license on tenant 1, the server's @@version text
            // must contain "Express Edition".
            if (license.Edition == EditionEnum.Express && !license.IsDemo && UserContextCore.Current.IdTenant == 1 && db.ExecuteScalar<string>("select @@version").IndexOf("Express Edition") == -1)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.SQLVersion);
            }
            // Every login must also pass the minimum-version check of DatabaseHelper.
            if (!DatabaseHelper.IsMinimumVersion(db))
            {
                throw LoginException.Create(LoginExceptionTypeEnum.SQLVersionLessThen2016);
            }
        }

        private void CheckNumberOfDB(LicenseEntry license)
        {
            DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            // Counts the tenant's database sources in the configuration database, leaving out the
            // demo database name.
            string query = string.Format("select count(*) from DBSources where DBSource <> '{0}' AND IDTenant = {1}", "ZalnoLio", UserContextCore.Current.IdTenant);
            int numberOfDB = db.ExecuteScalar<int>(query);
            // For example, a license for 3 databases allows 3 but fails with 4.
            if (license.NumberOfDB < numberOfDB)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.NumberDbExcedeed);
            }
        }

        private void CheckDemoLimits(LicenseEntry license)
        {
            if (license.IsDemo)
            {
                DataDB db = DataDBFactory.DBCreate();
                int numberOf = 0;
                string query = "select count(*) from {0}";
                // The larger of the two master-data table counts must not exceed 500; for example,
                // 450 and 520 give 520, and the login fails.
                numberOf = Math.Max(numberOf, Math.Max(db.ExecuteScalar<int>(string.Format(query, "STDAnagrafiche")), db.ExecuteScalar<int>(string.Format(query, "MAGAnagraficaArticoli"))));
                if (numberOf > 500)
                {
                    throw LoginException.Create(LoginExceptionTypeEnum.DemoLimit);
                }
                numberOf = 0;
                DataParameter startDate = new DataParameter("startDate", DataType.Date, license.Start);
                query = "select count(*) from {0} where DataRegistrazione > @startDate";
                // Records dated after the license start are counted in each of four tables, and
                // the largest count must not exceed 300.
                numberOf = Math.Max(numberOf, db.ExecuteScalar<int>(string.Format(query, "COGPrimeNoteTeste"), startDate));
                numberOf = Math.Max(numberOf, db.ExecuteScalar<int>(string.Format(query, "ATTDocTeste"), startDate));
                numberOf = Math.Max(numberOf, db.ExecuteScalar<int>(string.Format(query, "PASDocTeste"), startDate));
                // The movements table uses a different date column name, so the query is rebuilt
                // for it.
                query = "select count(*) from {0} where DataReg > @startDate";
                numberOf = Math.Max(numberOf, db.ExecuteScalar<int>(string.Format(query, "MAGMovTeste"), startDate));
                if (numberOf > 300)
                {
                    throw LoginException.Create(LoginExceptionTypeEnum.DemoLimit);
                }
            }
        }
        #endregion

        #region LogHW
        /// <summary>
        /// Sets SendHWData when the client has no recent record, then in the background removes old
        /// rows and adds server and database-source records that are missing. It returns at once
        /// when AllowSendError is off.
        /// </summary>
        private void LogHW(IUserContext context)
        {
            try
            {
                if (!AppConfig.GetParameter(context.IdTenant).AllowSendError)
                {
                    return;
                }
                int idAttivazione = (int)context.GetData("IdAttivazione");
                int idTenant = context.IdTenant;
                string dbSource = context.DatabaseInfo.DBSource;

                DataDB dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
                var now = DateTime.UtcNow.ToIt();

                var pars = new DataParameters();
                pars.Add(new DataParameter("IdAttivazione", DataType.Int, idAttivazione));
                // The cut-off is one month before the current converted date; it is used both for
                // the lookup and for the deletes below.
                pars.Add(new DataParameter("Date", DataType.Date, now.Date.AddMonths(-1)));
                pars.Add(new DataParameter("PcName", DataType.String, context.GetData("Client")));

                var hwEntity = dbConfig.ExecuteRead<LogHWEntity>(@"
    SELECT TOP 1 * 
    FROM [LogHW] 
    WHERE [PcName] = @PcName AND [IsServer] = 0 AND [IdAttivazione] = @IdAttivazione AND [LastUpdateDate] >= @Date", pars);

                // No client record updated within the month means the client is asked to send its
                // hardware data.
                if (hwEntity == null)
                {
                    context.SetData("SendHWData", true);
                }

                // The queued work reuses and changes pars after this method returns; the outer
                // code does not read pars again.
                Core.ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    try
                    {
                        string appRelease = VersionHelper.ReadAppConfigReleaseDatabase(dbConfig);

                        // Cancello la vecchia lista
                        dbConfig.ExecuteCommand("DELETE FROM [LogHW] WHERE [LastUpdateDate] < @Date AND [IdAttivazione] = @IdAttivazione", pars);

                        // Non inserisco le informazioni dell'utente ma del server
                        pars["PcName"].Value = Dns.GetHostEntry("LocalHost").HostName;

                        // Inserisco le info del server se non gia presenti
                        CoreEngine eng = new CoreEngine();
                        // A server record for this activation is inserted only when none exists
                        // yet; PcName in pars now holds the server host name.
                        if (!dbConfig.ExecuteScalar<int?>("SELECT TOP 1 [IdLogHW] FROM [LogHW] WHERE [PcName] = @PcName AND [IsServer] = 1 AND [IdAttivazione] = @IdAttivazione", pars).HasValue)
                        {
                            LogHWEntity hwEntityServer = LogHWEntity.CreateNew();
                            // Ids come from CoreEngine counters named after each table, read
                            // against the configuration database.
                            hwEntityServer.IdLogHW = eng.GetNextCounter("LogHW", dbConfig);
                            hwEntityServer.IdAttivazione = idAttivazione;
                            hwEntityServer.Release = appRelease;
                            dbConfig.ExecuteUpdate(hwEntityServer, "SELECT * FROM [LogHW]");
                        }


                        // Salvo le informazioni del database
                        pars.Add(new DataParameter("DBSource", DataType.String, dbSource));

                        // Cancello la vecchia lista
                        dbConfig.ExecuteCommand("DELETE FROM [LogHWDBSources] WHERE [LastUpdateDate] < @Date AND [IdAttivazione] = @IdAttivazione", pars);

                        // Leggo il record se ce l'ho
                        var logDBSource = dbConfig.ExecuteRead<LogHWDBSourceEntity>(@"SELECT * FROM [LogHWDBSources] WHERE [IdAttivazione] = @IdAttivazione AND [DBSource] = @DBSource", pars);

                        // Se non c'è, lo riempio
                        if (logDBSource == null)
                        {
                            // The SQL version is read from the user database itself, opened
                            // through its database source definition.
                            DataDB userDB = DataDBFactory.DBCreate(AppConfig.GetDBSource(dbSource, idTenant));
                            logDBSource = new LogHWDBSourceEntity()
                            {
                                IdLogHWDBSource = eng.GetNextCounter("LogHWDBSources", dbConfig),
                                IdAttivazione = idAttivazione,
                                DBSource = dbSource,
                                SqlVersion = userDB.ExecuteScalar<string>("SELECT @@VERSION"),
                                Release = appRelease,
                                LastUpdateDate = now,
                                Checked = false,
                                State = EntityState.Added
                            };

                            // The new row is saved only when no row existed for this activation
                            // and database source.
                            dbConfig.ExecuteUpdate(logDBSource, "SELECT * FROM [LogHWDBSources]");
                        }
                    }
                    catch (Exception) { }
                });
            }
            catch (Exception) { }
        }

        #endregion

        #region OnInitApplicationData
        /// <summary>
        /// Hook for subclasses, called once per login after rights are set; Create skips it when
        /// MustUpdateDB is present.
        /// </summary>
        protected virtual void OnInitApplicationData(UserContext userContext) { }
        #endregion

        #region CreateEngines

        /// <summary>
        /// Crea un engine.
        /// </summary>
        /// <typeparam name="T">Tipo di engine da istanziare</typeparam>
        /// <param name="itemName">Nome dell'elemento collegato</param>
        /// <returns>Engine istanziato</returns>
        protected T CreateEngine<T>(string itemName) where T : Engines.CommonBusinessBase
        {
            //Istanzio l'engine.
            var engine = Engines.Factory.EngineFactory.CreateEngine<T>(itemName);

            // Card engines created here are flagged CreatedByNoCardEngine; other engine types are
            // returned unchanged.
            var engineAsCard = engine as Pellarex.EstroAF.Engines.CardEngineBase;

            //Se è di tipo Card lo marco come se fosse stato creato da un engine Nocard (core standard).
            if (engineAsCard != null)
                engineAsCard.CreatedByNoCardEngine = true;

            //Restituisco l'engine istanziato.
            return engine;
        }

        #endregion

        #region Attributes
        /// <summary>
        /// Istanza dell'AlbeTor
        /// </summary>
        private MinoTroFactory mAlbeTor = new MinoTroFactory();
        #endregion
    }    
}
