/*
 * Lists the packages of the current deployment and runs package operations on them. Read loads the
 * TestPackage setting and builds the package list, taking each package's description and version
 * from its Package.xml under the tenant's extension folder. Enable, disable and install hand off
 * to InstallPackageEngine and then rebuild the list. Uninstall removes the named row from the list
 * already held. Each of these four returns the list in the result. SendFile stores an uploaded zip
 * part by part in a random folder under the system temp directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;

namespace Configurator
{
    public class ImportSDKEngine : Pellarex.EstroAF.Engines.ActionViewEngineBase
    {
        protected ImportSDKEngine(string itemName)
            : base(itemName)
        {

        }

        private ImportSDKEntity Entity
        {
            get { return (ImportSDKEntity)mEntity; }
        }

        string PackageFolder
        {
            get { return Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "Packages"); }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            bool testPackage = false;
            // TryParse leaves testPackage false when the setting is missing or is not a boolean.
            bool.TryParse(ConfigurationManager.AppSettings["TestPackage"], out testPackage);
            Entity.EnableTestPackage = testPackage;

            ReadPackages();

            return Entity;
        }

        void ReadPackages()
        {
            // The list is replaced rather than added to, so each call reflects only the packages
            // the deployment returns now.
            Entity.Packages = new ObservableList<ImportSDKPackagesRowEntity>();

            foreach (XmlPackageEntity xml in XmlDeploymentDAL.GetPackages(UserContextCore.Current.IdDeployment))
            {
                ImportSDKPackagesRowEntity package = new ImportSDKPackagesRowEntity();
                package.Name = xml.Name;
                package.Enabled = xml.Enabled;
                FillInfo(UserContextCore.Current.IdTenant, xml.Name, package);
                Entity.Packages.Add(package);
            }
        }

        void FillInfo(int idTenant, string name, ImportSDKPackagesRowEntity package)
        {
            // Package.xml is looked up under the tenant's extension path, in Packages/<name>/.
            string filePath = Path.Combine(PackageFolder, name, "Package.xml");

            // A missing Package.xml leaves Description and Version unset and marks the row
            // NotProperlyInstalled.
            if (File.Exists(filePath))
            {
                XDocument doc = XDocument.Load(filePath);
                // The XPath selects the Description child of the root Config element. When it is
                // absent, Description is left unset, but Version is still read.
                XElement el = doc.XPathSelectElement("./Config/Description");
                if (el != null)
                {
                    package.Description = el.Value;
                }

                package.Version = ExtensionPathHelper.GetPackageConfigVersion(idTenant, name);
            }
            else
            {
                package.NotProperlyInstalled = true;
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity res = new ResultEntity();

            switch (actionName)
            {
                case "CMEnablePackage":
                    // The result from InstallPackageEngine replaces the empty result created
                    // above, and the list is reloaded so it shows the new state.
                    res = new InstallPackageEngine().EnablePackage(Entity.GetImportPackageDTO());
                    ReadPackages();
                    res.Data.Add("Packages", Entity.Packages);
                    return res;
                case "CMDisablePackage":
                    res = new InstallPackageEngine().DisablePackage(Entity.GetImportPackageDTO());
                    ReadPackages();
                    res.Data.Add("Packages", Entity.Packages);
                    return res;
                case "CMUninstallPackage":
                    res = new InstallPackageEngine().UninstallPackage(Entity.GetImportPackageDTO());
                    // Uninstall does not reload the list. It drops the row whose name equals
                    // UninstallPackageName and leaves the list unchanged if no row matches.
                    ImportSDKPackagesRowEntity package = Entity.Packages.FirstOrDefault(a => a.Name == Entity.UninstallPackageName);
                    if (package != null)
                    {
                        Entity.Packages.Remove(package);
                    }
                    res.Data.Add("Packages", Entity.Packages);
                    return res;
                case "UpdateCustomizationFromZip":
                    res = new InstallPackageEngine().InstallPackage(Entity.GetImportPackageDTO());
                    ReadPackages();
                    res.Data.Add("Packages", Entity.Packages);
                    return res;
                case "SendFile":
                    string zipLocalFullPath = null;
                    // Part 1 creates a random folder in temp and returns the full zip path as
                    // ZipFileOnServer. Later parts must send that path back, and it has to resolve
                    // inside temp.
                    if (Entity.FilePart.Part == 1)
                    {
                        zipLocalFullPath = (Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
                        SetupHelper.FolderCreate(zipLocalFullPath, FolderCreateEnum.SkipIfExists | FolderCreateEnum.SkipIfExists);
                        zipLocalFullPath = (Path.Combine(zipLocalFullPath, Path.GetFileName(Entity.ZipLocalFullPath)));
                        res.Data.Add("ZipFileOnServer", zipLocalFullPath);
                    }
                    else
                    {
                        zipLocalFullPath = GetPathInTempFolder(Entity.ZipFileOnServer);
                    }
                    Entity.FilePart.SaveToDisk(zipLocalFullPath);
                    return res;
            }

            // Actions not handled here are passed to the base engine.
            return base.Action(actionName);
        }

        /// <summary>
        /// Returns the resolved path only when it lies strictly below the temp root, so
        /// C:\Temp\..\x.zip, which resolves to C:\x.zip, throws.
        /// </summary>
        private static string GetPathInTempFolder(string path)
        {
            string tempRoot = Path.GetFullPath(Path.GetTempPath());
            if (!tempRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                tempRoot += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase) || fullPath.Length <= tempRoot.Length)
                throw new ArgumentException("Invalid path.");
            return fullPath;
        }
    }
}
