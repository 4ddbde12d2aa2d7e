/*
 * Shares one SetupManager across the process: SetSetupManager stores it in a static field, and
 * every instance's Manager property returns that same object, or null before it is set.
 */
namespace Pellarex.EstroAF
{
    public class ManagerLocator
    {
        private static SetupManager mManager;

        public ManagerLocator()
        {
        }

        public SetupManager Manager
        {
            get
            {
                return mManager;
            }
        }

        public static void SetSetupManager(SetupManager manager)
        {
            mManager = manager;
        }
    }
}
