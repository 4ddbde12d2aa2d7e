/*
 * Holds fixed folder and file names as compile-time constants; the folder entries are relative
 * names, not full paths.
 */
namespace Pellarex.EstroAF {
    public class UpdatePaths {
        //CARTELLE
        public const string ARCHIVE_FOLDER = "Archivio";
        public const string BACKUP_FOLDER = "Backup";
        /// <summary>
        /// Verbatim literal holding a nested relative path with Windows backslashes, three levels
        /// deep starting at the Backup folder.
        /// </summary>
        public const string BACKUP_APPSERVER_BIN_FOLDER = @"Backup\AppServer\Bin";
        public const string SQL_FOLDER = "Sql";
        public const string EXTENSIONS = "Extensions";
        public const string INETPUB = "inetpub";

        //FILES
        public const string VERSION_FILE = "versione.txt";
        public const string CONFIG_UPDATE_SQL_ZIPPEDSCRIPT = "FixConfig.zip";
        public const string DBSOURCE_UPDATE_SQL_ZIPPEDSCRIPT = "FixDb.zip";

        public const string UPDATEMANAGER_ASSEMBLY = "UpdateManager.exe";
        public const string UPDATEMANAGER_ASSEMBLY_CONFIG = "UpdateManager.exe.config";

    }
}
