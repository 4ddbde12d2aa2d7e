/*
 * When the entity asks for a download, restores the demo database from a fresh copy of
 * AppDBDemo.zip fetched from the automatic-updates server; otherwise it restores the local zip as
 * the base class does. Before downloading, any existing zip in the backup network path is renamed
 * to a copy with a date suffix. The download then runs part by part on a thread-pool worker, which
 * reports back through one of two callbacks. On success it either keeps the new file or moves the
 * saved copy back, then runs the base restore and deletes the copy. On error it puts the copy
 * back, writes a failure row to the log table and rethrows. When the server parameters allow it,
 * each outcome is also posted to the server's log endpoint.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using System.Collections.Specialized;
using System.IO;
using Pellarex.Engines;
using System.Net.Http;

namespace Configurator
{
    public class DownloadAndRestoreZalnolioEngine : RestoreZalnolioEngine
    {
        private DownloadAndRestoreZalnolioEngine(string itemName) : base(itemName) { }

        protected override void RestoreDatabase(TempTable table, StringLog log)
        {
            if(Entity.DownloadZalnolio)
            {
                string appDBDemoFilePath = Path.Combine(ConfigurationManager.AppSettings["BackupNetworkPath"], "AppDBDemo.zip");
                // The suffix is the UTC day, month and year with no zero padding, so day 5 gives
                // "_5-" rather than "_05-".
                string oldAppDBDemoFilePath = appDBDemoFilePath + "_" + DateTime.UtcNow.Day + "-" + DateTime.UtcNow.Month + "-" + DateTime.UtcNow.Year;

                // An old copy with today's suffix is deleted first so the following File.Move has
                // no existing destination to collide with.
                if (File.Exists(oldAppDBDemoFilePath))
                {
                    File.Delete(oldAppDBDemoFilePath);
                }
                if(File.Exists(appDBDemoFilePath))
                {
                    File.Move(appDBDemoFilePath, oldAppDBDemoFilePath);
                }

                ParameterEntity param = AppConfig.GetParameter(Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant);
                // The download is queued on the thread pool, so in this branch RestoreDatabase
                // returns before the restore runs; both callbacks run later on the worker thread.
                DownloadAppDbDemoAsync(appDBDemoFilePath, param, fileDownloaded =>
                {
                    // The value is false when the last request answered 404 Not Found, which is
                    // how the server signals that it has no backup to offer.
                    if(!fileDownloaded)
                    {
                        log.Info("Nessun nuovo backup è disponibile per il download, verrà ripristinato il backup salvato in locale");
                        if(File.Exists(oldAppDBDemoFilePath))
                        {
                            // The base restore always reads AppDBDemo.zip, so the saved copy must
                            // be moved back to that name before it runs.
                            File.Move(oldAppDBDemoFilePath, appDBDemoFilePath);
                        }
                    }

                    // The base restore catches its own exceptions and writes its own log row, so
                    // the copy is deleted below even when the restore fails.
                    base.RestoreDatabase(table, log); //ripristino backup

                    if (File.Exists(oldAppDBDemoFilePath))
                    {
                        File.Delete(oldAppDBDemoFilePath);
                    }
                }, ex =>
                {
                    // Any partly written new zip is replaced by the saved copy, so the previous
                    // backup stays available for the next attempt.
                    if (File.Exists(oldAppDBDemoFilePath))
                    {
                        if (File.Exists(appDBDemoFilePath))
                        {
                            File.Delete(appDBDemoFilePath);
                        }
                        File.Move(oldAppDBDemoFilePath, appDBDemoFilePath);
                    }
                    log.Info("Ripristino del database: " + Entity.DBSource + " fallito");
                    log.Error(ExceptionHelper.ToString(ex));
                    // This failure row is what CheckStatus reads back to report the error.
                    LogTableWrite(table.TableName, log.GetAll(), false);
                    throw ex;
                });
            }
            else
            {
                base.RestoreDatabase(table, log);
            }
        }

        private void DownloadAppDbDemoAsync(string fileName, ParameterEntity parameter, Action<bool> callback, Action<Exception> exceptionCallback)
        {
            string url = GetAppDBDemoURL(parameter);
            string mUrlWitoutPart = null;

            // The whole download runs on a thread-pool worker; this method returns at once and
            // reports only through the callbacks.
            ThreadPoolHelper.QueueUserWorkItem((x) =>
            {
                try
                {
                    // Each GetAsync continuation signals this manual-reset event, and the loop
                    // waits on it, so only one part is requested at a time; the event is reset
                    // after each wait.
                    System.Threading.EventWaitHandle ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                    Exception lastException = null;
                    bool finish = false;
                    int partNumber = 1;
                    bool fileExist = false;

                    while (!finish)
                    {
                        // The base URL is kept on the first pass so each later pass appends a
                        // single part parameter; pass 2 yields the base URL plus "&part=2".
                        if (partNumber == 1)
                        {
                            mUrlWitoutPart = url;
                        }
                        else
                        {
                            url = mUrlWitoutPart;
                        }

                        url += "&part=" + partNumber;

                        HttpClient client = new HttpClient();
                        // AutomaticUpdateTimeout is in seconds, and 0 falls back to 300 seconds.
                        client.Timeout = TimeSpan.FromSeconds(parameter.AutomaticUpdateTimeout == 0 ? 300 : parameter.AutomaticUpdateTimeout);
                        Task<HttpResponseMessage> messageTask = client.GetAsync(url);

                        messageTask.ContinueWith(t =>
                        {
                            try
                            {
                                // A 404 ends the loop with nothing saved for that part and marks
                                // the result as not downloaded.
                                if (t.Result.StatusCode == System.Net.HttpStatusCode.NotFound)
                                {
                                    fileExist = false;
                                    finish = true;
                                    ewh.Set();
                                    return;
                                }
                                else
                                {
                                    fileExist = true;
                                }
                                // Other error statuses surface here as exceptions, are stored in
                                // lastException and end the loop.
                                HttpClientHelper.ThrowRestExceptionIfAny(t.Result);

                                BinaryFileEntity mFileDati = HttpClientHelper.Get<BinaryFileEntity>(t.Result);
                                mFileDati.SaveToDisk(fileName);

                                // The loop stops once the server reports the last part, for
                                // example Part 3 of TotalParts 3.
                                finish = mFileDati.Part >= mFileDati.TotalParts;
                                partNumber++;
                                ewh.Set();
                            }
                            catch (Exception ex)
                            {
                                // The exception is stored rather than thrown so the waiting loop
                                // can report it on its own thread.
                                lastException = ex;
                                ewh.Set();
                            }
                        });
                        ewh.WaitOne();
                        ewh.Reset();

                        // On error only the exception callback runs, after the failure is logged
                        // to the server.
                        if (lastException != null)
                        {
                            SendDownloadLog(parameter, lastException);

                            exceptionCallback(lastException);
                            return;
                        }
                    }

                    SendDownloadLog(parameter);

                    callback(fileExist);
                }
                catch (Exception ex)
                {
                    SendDownloadLog(parameter, ex);
                    exceptionCallback(ex);
                }
            });
        }

        private string GetAppDBDemoURL(ParameterEntity parametri)
        {
            NameValueCollection mParametri = System.Web.HttpUtility.ParseQueryString(string.Empty);
            mParametri.Add("version", GetCurrentAppVersion());
            mParametri.Add("withCheck", "1");

            return string.Format("https://{0}/api/AppDBDemo?{1}", parametri.AutomaticUpdatesServer, mParametri.ToString());
        }

        private string GetCurrentAppVersion()
        {
            // Only the first two release components are kept and ".000" is appended, so "4.2.15"
            // becomes "4.2.000" before GetMajorMinorBuild. The release needs at least two
            // dot-separated parts.
            string[] appVersions = VersionHelper.ReadApplicationRelease().Split('.');
            return VersionHelper.GetMajorMinorBuild(appVersions[0] + "." + appVersions[1] + ".000");
        }

        private void SendDownloadLog(ParameterEntity parametri, Exception exception = null)
        {
            // Nothing is sent unless AllowSendError is set; the post is queued on the thread pool
            // and every exception is swallowed, so logging never affects the download outcome.
            if(!parametri.AllowSendError) { return; }

            ThreadPoolHelper.QueueUserWorkItem(async () =>
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        client.BaseAddress = new Uri("https://" + parametri.AutomaticUpdatesServer + "/");

                        IUserContext userContext = UserContextCore.Current;
                        string exceptionMessage = exception != null ? ExceptionHelper.ToString(exception) : string.Empty;

                        var contentDto = new
                        {
                            userContext.IdTenant,
                            IdAttivazione = userContext.GetData("IdAttivazione"),
                            HostName = System.Net.Dns.GetHostName(),
                            Release = GetCurrentAppVersion(),
                            ExceptionMessage = exceptionMessage,
                        };

                        string unzipJsonContent = JsonHelper.Serialize(contentDto);
                        // The JSON payload is AES-encrypted and then compressed before it is
                        // posted.
                        string jsonContent = StringHelper.Zip(CryptHelper.EncryptStringAES(unzipJsonContent, "AES_KEY_PLACEHOLDER"));
                        await client.PostAsync($"api/AppDBDemo/Log", HttpClientHelper.CreateJsonContent(jsonContent));
                    }
                }
                catch (Exception) { }
            });
        }
    }
}
