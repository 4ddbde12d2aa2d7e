namespace MirrorTableSync
{
    /// <summary>
    /// Manages the state of mirror table synchronization configuration
    /// Singleton pattern to maintain global state across the application
    /// </summary>
    public class MirrorTableSyncState
    {
        #region Static Members

        /// <summary>
        /// Created on first read and then shared by every caller.
        /// </summary>
        private static MirrorTableSyncState mCurrent;

        #endregion

        #region Properties

        /// <summary>
        /// Database connection string for the primary database
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// File system path for server files
        /// </summary>
        public string ServerFilePath { get; set; }

        /// <summary>
        /// URL endpoint of the remote service
        /// </summary>
        public string UrlVision { get; set; }

        /// <summary>
        /// Tenant ID to synchronize
        /// </summary>
        public int IdTenant { get; set; }

        /// <summary>
        /// Debug mode flag
        /// </summary>
        public bool DebugMode { get; set; }

        /// <summary>
        /// Singleton instance - creates new instance if none exists
        /// </summary>
        public static MirrorTableSyncState Current
        {
            // The first read creates an instance with default values: IdTenant 0, DebugMode false
            // and null strings. Command-line parsing fills it before the engine reads it.
            get
            {
                if (mCurrent == null)
                {
                    mCurrent = new MirrorTableSyncState();
                }

                return mCurrent;
            }
        }

        #endregion
    }
}
