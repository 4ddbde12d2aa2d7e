namespace Pellarex.EstroAF.Engines
{
    using System.IO;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// Questa classe fornisce metodi di IO per l'accesso ai files di layout delle funzioni custom (EXT)
    /// </summary>
    public static class ServerSettings
    {
        /// <summary>
        /// Indicare il server files directory base dove sono ubicati
        /// tutti i server files delle estensioni 
        /// </summary>
        public static string ServerFilesPath => ConfigurationManager.AppSettings["ServerFilesPath"];

        /// <summary>
        /// Restituisce il path per gli RPT comuni a tutte le installazioni; è sotto ServerFilesPath
        /// </summary>
        public static string RptPath => System.IO.Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Rpt");

        /// <summary>
        /// path per gli RPT comuni relativi all'utente
        /// </summary>
        public static string RptUserPath
        {
            get
            {
                // Resolved on every read from the current user context, so each tenant gets its
                // own folder, e.g. the tenant base path plus "RptUser".
                return System.IO.Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "RptUser");
            }
        }

        /// <summary>
        /// Restituisce il path di layout di base per il tenant corrente
        /// </summary>
        public static string ExtensionsPath => ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant);

        /// <summary>
        /// Reads the ServerFilesPath setting on every access. The backslash in the relative part
        /// makes these Windows-style paths.
        /// </summary>
        public static string XmlLogPath => System.IO.Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], @"Log\Xml");

        public static string MailLayoutPath => System.IO.Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], @"Mail\Layout");

        public static string XmlSchemaPath => System.IO.Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], @"Xml");

        /// <summary>
        /// Tenant-specific because it builds on RptUserPath, unlike the shared folders above.
        /// </summary>
        public static string LogoPath => System.IO.Path.Combine(RptUserPath, "Logo");

    }
}
