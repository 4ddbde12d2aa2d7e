using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using MirrorTableSync.Engine;
using MirrorTableSync.Entity;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MirrorTableSync
{
    /// <summary>
    /// Main program class for mirror table synchronization service
    /// Handles application startup, argument parsing, and sync engine initialization
    /// </summary>
    class Program
    {
        #region Classe loacle

        /// <summary>
        /// File watcher that triggers a forced synchronization
        /// </summary>
        static MirrorTableFileWatcher mWatcher = null;
        
        /// <summary>
        /// Synchronization lock for thread-safe console output
        /// </summary>
        static object mSyncLogLock = new object();
        
        /// <summary>
        /// Main synchronization engine instance
        /// </summary>
        static SyncThreadEngine mSyncEngine = null;

        #endregion

        /// <summary>
        /// Application entry point
        /// Starts the async main execution method
        /// </summary>
        /// <param name="args">Command line arguments passed to the application</param>
        static void Main(string[] args)
        {
            // Blocking here keeps the process alive for as long as the sync loop runs.
            MainCore().Wait();
        }


        /// <summary>
        /// Core application logic that handles initialization and error handling
        /// </summary>
        /// <returns>Task representing the async operation</returns>
        static async Task MainCore()
        {
            //Analizzo gli start Parameters ricevuti in ingresso
            ParseExternalArgs(Environment.GetCommandLineArgs().Skip(1).ToArray());

            //Costruzione della classe di stato
            var parameter = new MirrorTableParameterEntity()
            {
                UrlVision = MirrorTableSyncState.Current.UrlVision,
                IdTenant = MirrorTableSyncState.Current.IdTenant,
                SyncLogDelegate = SyncLogDelegate
            };

            // A failure in the first fetch, the watcher setup or the loop start ends the process
            // after logging. There is no retry here.
            try
            {
                //Inizializzo l'engine di sincronizzazione e connessione
                mSyncEngine = new SyncThreadEngine(parameter);
                // The first fetch is needed before the loop starts, because the watcher needs
                // ServerFilePath.
                var paramFromPremise = await mSyncEngine.GetParamFromPremise();
                parameter.ConnectionString = paramFromPremise.AppConfigCnn;
                parameter.ServerFilePath = paramFromPremise.ServerFilesPath;

                //Impostiamo il FileWatcher
                SetFileWatcher(parameter);

                //Partenza
                await mSyncEngine.StartSync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + ex.Message);

                // A separate log engine writes to the local app data folder, because the remote
                // paths may never have been read.
                var logEngine = new MirrorTableLogEngine(new MirrorTableParameterEntity()
                {
                    SyncStart = DateTime.UtcNow.ToIt(),
                    ServerFilePath = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "MirrorTable")
                });

                logEngine.SendLog(ExceptionHelper.ToString(ex), false, LogLevel.Error);
                logEngine.SafeStoreLogOnDisk("MirrorTableErrore", "Log", -1);
            }

        }

        /// <summary>
        /// Thread-safe delegate for synchronizing log output to console
        /// </summary>
        /// <param name="message">Log message to display</param>
        /// <param name="verbose">True if this is a verbose (debug) message</param>
        private static void SyncLogDelegate(string message, bool verbose)
        {
            // Verbose messages are dropped and only non-verbose ones reach the console.
            if (!verbose)
            {
                // The lock keeps lines from the sync loop and from watcher events from
                // interleaving.
                lock (mSyncLogLock)
                    Console.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + message);
            }
        }

        /// <summary>
        /// Parses external command line arguments
        /// Expected format: [0] = unknown, [1] = tenant ID, [2] = service URL
        /// </summary>
        /// <param name="startParams">Array of command line arguments</param>
        private static void ParseExternalArgs(string[] startParams)
        {
            // The program name is already skipped, so [0] is ignored. A missing or blank [1] or
            // [2] leaves the default IdTenant 0 or a null UrlVision.
            if (startParams.Count() > 0)
            {
                // Non-numeric text makes Convert.ToInt32 throw before the try block, so the error
                // is never logged.
                if (startParams.Length > 1 && !String.IsNullOrWhiteSpace(startParams[1]))
                    MirrorTableSyncState.Current.IdTenant = Convert.ToInt32(startParams[1]);

                if (startParams.Length > 2 && !String.IsNullOrWhiteSpace(startParams[2]))
                    MirrorTableSyncState.Current.UrlVision = startParams[2];
            }
        }

        /// <summary>
        /// Sets up the file system watcher that forces a synchronization
        /// </summary>
        /// <param name="parameter">Configuration parameters including file path</param>
        private static void SetFileWatcher(MirrorTableParameterEntity parameter)
        {
            // The watcher stays on the path from the first fetch, even if later fetches change
            // ServerFilePath.
            mWatcher = new MirrorTableFileWatcher(mSyncEngine, parameter.ServerFilePath);
            mWatcher.CreateFileWatcher();
        }
    }
}
