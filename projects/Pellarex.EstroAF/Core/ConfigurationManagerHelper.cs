/*
 * Provides one shared ConfigurationManagerHelper through Current, creating it on the first read
 * and returning that instance afterwards.
 */
namespace Pellarex.EstroAF.Core
{
    public class ConfigurationManagerHelper
    {
        private static ConfigurationManagerHelper mCurrent;
        public static ConfigurationManagerHelper Current {
            get {
                if (mCurrent == null)
                {
                    mCurrent = new ConfigurationManagerHelper();
                }
                return mCurrent;
            }
        }
    }
}
