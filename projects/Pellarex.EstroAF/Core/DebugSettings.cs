/*
 * Exposes the IgnoreDebugAlert AppSettings flag, reread from configuration on every access.
 */
using System.Configuration;

namespace Pellarex.EstroAF.Core
{
    public static class DebugSettings
    {
        public static bool IgnoreDebugAlert
        {
            get
            {
                string sIgnoreDebugAlert = ConfigurationManager.AppSettings["IgnoreDebugAlert"];
                if (string.IsNullOrEmpty(sIgnoreDebugAlert))
                {
                    return false;
                }

                bool bIgnoreDebugAlert = false;
                // A missing or empty setting gives false; "true" in any letter case gives true,
                // while text TryParse rejects, such as "yes" or "1", leaves the false it starts
                // with.
                bool.TryParse(sIgnoreDebugAlert, out bIgnoreDebugAlert);
                return bIgnoreDebugAlert;
            }
        }
    }
}
