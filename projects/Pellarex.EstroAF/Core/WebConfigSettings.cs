/*
 * Holds the app settings as a string dictionary plus the AppConfig database info. Its constants
 * name the appSettings keys for DLL search paths, server files, extensions and the multi-tenant
 * flag.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class WebConfigSettings
    {
        #region costante chiavi in appsettings
        public const string ESTRO_DLL_PATH = "SearchEstroDllPath";
        public const string APP_DLL_PATH = "SearchAppDllPath";
        public const string SERVERFILES_PATH = "ServerFilesPath";
        public const string EXTENSIONS_PATH = "ExtensionPath";
        public const string IS_MULTITENANT = "IsMultiTenant";
        #endregion

        public Dictionary<string, string> AppSettings { get; set; }
        public DatabaseInfo AppConfigDB { get; set; }

    }
}
