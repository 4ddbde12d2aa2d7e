namespace Pellarex.EstroAF
{
    /// <summary>
    /// Singleton class to hold the manager that was used to start up an update.
    /// </summary>
    public class ManagerLocator
    {
        /// <summary>
        /// Static, so one manager is shared across the whole process; it stays null until
        /// SetUpdateManager runs.
        /// </summary>
        private static UpdateManager mManager;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ManagerLocator()
        {
        }

        /// <summary>
        /// Singleton instance of the UpdateManager.
        /// </summary>
        public static UpdateManager Manager
        {
            get { return mManager; }
        }

        /// <summary>
        /// Set UpdateManager singleton
        /// </summary>
        /// <param name="manager">UpdateManager object</param>
        public static void SetUpdateManager(UpdateManager manager)
        {
            // No guard here: each call replaces the previous manager, and null is accepted.
            mManager = manager;
        }
    }
}
