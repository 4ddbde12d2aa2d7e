/*
 * Extends the SDK export entity with the settings an import needs: data sources to update, a
 * test-package switch, the list of packages, and the names of packages to uninstall, enable or
 * disable. GetImportPackageDTO gathers these, with the inherited lists and server zip name, into a
 * new ImportPackageDTO.
 */
namespace Configurator {
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Pellarex.EstroAF.Core;
    









    
    
    [
    DataContract()]
    public class ImportSDKEntity : ExportSDKEntity {
        
        private ObservableList<DBSourceForSqlSDKEntity> mDBSourcedToUpdate;
        private bool mEnableTestPackage;
        private ObservableList<ImportSDKPackagesRowEntity> mPackages;
        
        /// <summary>
        /// Empty, but the base constructor still runs first, so SDKItems, SDKRoots and Children
        /// start as empty lists while DBSourcedToUpdate and Packages stay null.
        /// </summary>
        public ImportSDKEntity() {
        }

        /// <summary>
        /// Builds a new DTO on every call, with a fresh MessageList and the tenant id read from
        /// UserContextCore.Current at call time; Packages, ZipLocalFullPath and FilePart are not
        /// passed on.
        /// </summary>
        public ImportPackageDTO GetImportPackageDTO()
        {
            return new ImportPackageDTO()
            {
                Children = this.Children,
                DBSourcedToUpdate = this.DBSourcedToUpdate,
                EnableTestPackage = this.EnableTestPackage,
                IDTenant = UserContextCore.Current.IdTenant,
                Messages = new MessageList(),
                SDKItems = this.SDKItems,
                SDKRoots = this.SDKRoots,
                ZipFileOnServer = this.ZipFileOnServer,
                UnistallPackageName = this.UninstallPackageName,
                EnablePackageName = this.EnablePackageName,
                DisablePackageName = this.DisablePackageName
            };
        }

        /// <summary>
        /// The three package-name properties are auto-properties, so setting them raises no
        /// notifications.
        /// </summary>
        [DataMember()]
        public string UninstallPackageName
        {
            get;
            set;
        }

        [DataMember()]
        public string EnablePackageName
        {
            get;
            set;
        }

        [DataMember()]
        public string DisablePackageName
        {
            get;
            set;
        }

        [DataMember()]
        public ObservableList<DBSourceForSqlSDKEntity> DBSourcedToUpdate {
		    get {
			    return this.mDBSourcedToUpdate;
		    }
		    set {
			    if ((this.mDBSourcedToUpdate != value)) {
				    this.RaiseNotifyPropertyChanging("DBSourcedToUpdate");
				    this.mDBSourcedToUpdate = value;
				    this.RaiseNotifyPropertyChanged("DBSourcedToUpdate");
			    }
		    }
	    }
        
        [DataMember()]
        public bool EnableTestPackage {
		    get {
			    return this.mEnableTestPackage;
		    }
		    set {
			    if ((this.mEnableTestPackage != value)) {
				    this.RaiseNotifyPropertyChanging("EnableTestPackage");
				    this.mEnableTestPackage = value;
				    this.RaiseNotifyPropertyChanged("EnableTestPackage");
			    }
		    }
	    }
        
        [DataMember()]
        public ObservableList<ImportSDKPackagesRowEntity> Packages {
		    get {
			    return this.mPackages;
		    }
		    set {
			    if ((this.mPackages != value)) {
				    this.RaiseNotifyPropertyChanging("Packages");
				    this.mPackages = value;
				    this.RaiseNotifyPropertyChanged("Packages");
			    }
		    }
        }
    }
}
