/*
 * Extends the export package with what an import needs: data sources to update, package names, a
 * deployment id, and the folder and package names used while unpacking. It also holds the
 * connection info read from configuration. The inherited lists are already created through the
 * base constructor.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    public class ImportPackageDTO : ExportPackageDTO
    {
        /// <summary>
        /// Starts empty rather than null, so it can be enumerated even when nothing was added.
        /// </summary>
        public ObservableList<DBSourceForSqlSDKEntity> DBSourcedToUpdate = new ObservableList<DBSourceForSqlSDKEntity>();
        public List<string> Packages = new List<string>();
        public int IDDeployment { get; set; }
        public bool EnableTestPackage { get; set; }
        public string OriginalPackageFolder { get; set; }
        public string BackupFolderIfPackageExists { get; set; }
        public string UnistallPackageName { get; set; }
        public string EnablePackageName { get; set; }
        public string DisablePackageName { get; set; }
        public string UnzippedPackageName { get; set; }
        public string UnzippedTempFolder { get; set; }
        public bool IsAddingNew { get; set; }
        public DatabaseInfo AppConfigStringConnection { get; set; }
        public ImportPackageDTO()
        : base()
        {
        }
    }
}
