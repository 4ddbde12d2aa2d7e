/*
 * Gives the rest of the program two kinds of helpers: license gates for optional modules, and
 * per-user folders for saved output and settings. Each Check...Operation method asks
 * UserContextCore.Current whether a feature is enabled. It returns null when the feature is
 * enabled and a shared informational MessageItem when it is not, so callers only need a null test
 * before going on. The messages are built on first read and then kept in static fields for the
 * life of the process. The folder methods build paths under the user's Personal and local
 * application data folders, creating each folder on demand so callers can write into the returned
 * path directly.
 */
using System;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    public static class EstroHelper
    {
        #region "Backend"

        #region "Messages"

        /// <summary>
        /// Backing fields for the lazily built messages below; each stays null until its property
        /// is first read, then holds the single instance every later caller receives.
        /// </summary>
        private static MessageItem mSCHNotEnabledMessage;

        private static MessageItem mDATAQUERYNotEnabledMessage;

        private static MessageItem mODATANotEnabledMessage;

        private static MessageItem mSDPNotEnabledMessage;

        private static MessageItem mSecurityNotEnabledMessage;

        /// <summary>
        /// Builds the message once with code -1 and type Info, then returns that same object on
        /// every read, so all callers share one instance.
        /// </summary>
        public static MessageItem SCHNotEnabledMessage
        {
            get
            {
                if (mSCHNotEnabledMessage == null)
                {
                    mSCHNotEnabledMessage = new MessageItem("Per utilizzare questa funzionalità è necessario acquistare il modulo Schedulatore di Processi", -1, MessageType.Info);
                }

                return mSCHNotEnabledMessage;
            }
        }

        public static MessageItem DataQueryNotEnabledMessage
        {
            get
            {
                if (mDATAQUERYNotEnabledMessage == null)
                {
                    mDATAQUERYNotEnabledMessage = new MessageItem("Per utilizzare questa funzionalità è necessario acquistare il modulo Analisi Dati", -1, MessageType.Info);
                }

                return mDATAQUERYNotEnabledMessage;
            }
        }

        public static MessageItem ODATANotEnabledMessage
        {
            get
            {
                if (mODATANotEnabledMessage == null)
                {
                    mODATANotEnabledMessage = new MessageItem("Per utilizzare questa funzionalità è necessario acquistare il modulo Connettore a Servizi", -1, MessageType.Info);
                }

                return mODATANotEnabledMessage;
            }
        }

        /// <summary>
        /// Returns null when module 89 is active and the cached message otherwise; SCH and OData
        /// test module numbers through IsModuleActive, while data query, SDP and security read
        /// dedicated flags on the user context.
        /// </summary>
        public static MessageItem CheckSCHOperation()
        {
            if (!(UserContextCore.Current.IsModuleActive(89)))
            {
                return EstroHelper.SCHNotEnabledMessage;
            }

            return null;
        }

        public static MessageItem CheckDataQueryOperation()
        {
            if (!(UserContextCore.Current.DATAQUERYEnabled))
            {
                return EstroHelper.DataQueryNotEnabledMessage;
            }
            return null;
        }

        public static MessageItem CheckOdataOperation()
        {
            if (!(UserContextCore.Current.IsModuleActive(97)))
            {
                return EstroHelper.ODATANotEnabledMessage;
            }

            return null;
        }

        public static MessageItem SDPNotEnabledMessage
        {
            get
            {
                if (mSDPNotEnabledMessage == null)
                {
                    mSDPNotEnabledMessage = new MessageItem("Per utilizzare questa funzionalità è necessario acquistare il modulo Strumenti Di Personalizzazione", -1, MessageType.Info);
                }

                return mSDPNotEnabledMessage;
            }
        }

        public static MessageItem CheckSDPOperation()
        {
            if (!(UserContextCore.Current.SDPEnabled))
            {
                return EstroHelper.SDPNotEnabledMessage;
            }

            return null;
        }

        public static MessageItem SecurityNotEnabledMessage
        {
            get
            {
                if (mSecurityNotEnabledMessage == null)
                {
                    mSecurityNotEnabledMessage = new MessageItem("Per utilizzare tutte le funzionalità è necessario acquistare il modulo Sicurezza e privacy", -1, MessageType.Info);
                }

                return mSecurityNotEnabledMessage;
            }
        }

        public static MessageItem CheckSecurityOperation()
        {
            if (!(UserContextCore.Current.SecurityEnabled))
            {
                return EstroHelper.SecurityNotEnabledMessage;
            }

            return null;
        }

        #endregion

        #region "Repository"
        /// <summary>
        /// Repository root for the product: the license's product string becomes a folder name
        /// under the user's Personal folder. The folder is created when absent, so later writes do
        /// not fail on a missing directory.
        /// </summary>
        public static String GetRepositoryPath()
        {
            string folderName = ((IUserContext)UserContext.Current).License.Product;

            folderName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), folderName);

            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            return folderName;
        }

        /// <summary>
        /// Report subfolder of the repository root; calling GetRepositoryPath first makes sure the
        /// root exists before the child is checked and created.
        /// </summary>
        public static String GetRepositoryReportPath()
        {
            String folderName;
            folderName = GetRepositoryPath();

            folderName = Path.Combine(folderName, "Report");
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            return folderName;
        }

        /// <summary>
        /// Same pattern as the report folder but for the Excel subfolder, so both share the product
        /// root.
        /// </summary>
        public static String GetRepositoryExcelPath()
        {
            string folderName = GetRepositoryPath();

            folderName = Path.Combine(folderName, "Excel");
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            return folderName;
        }

        /// <summary>
        /// Per-program settings folder under local application data, keyed by the running
        /// executable name without its extension, e.g. "App.exe" → LocalAppData\Pellarex\App. It is
        /// created if missing.
        /// </summary>
        public static string GetSettingsPath()
        {
            string strSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            strSettingsPath = Path.Combine(strSettingsPath, "Pellarex", Path.GetFileNameWithoutExtension(System.AppDomain.CurrentDomain.FriendlyName));

            if (!Directory.Exists(strSettingsPath))
            {
                Directory.CreateDirectory(strSettingsPath);
            }

            return strSettingsPath;
        }
        #endregion
        #endregion
    }
}
