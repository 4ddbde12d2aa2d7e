/*
 * Builds a downloadable SDK customization package for the current tenant. Read loads the tenant's
 * SDK catalog into the entity and stamps the application release. CheckEntity validates name,
 * description and selection before "GenerateCustomizationZip" runs. That action lays out a random
 * temp folder, writes Package.xml and Config.xml, copies the selected report, binary and SQL
 * files, and zips the folder. "GetFile" then streams that zip back one part at a time and deletes
 * its folder after the last part is served.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    public class ExportSDKEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Protected, so the engine is created only through a derived type or the base framework;
        /// itemName is just forwarded to the base.
        /// </summary>
        protected ExportSDKEngine(string itemName) : base(itemName)
        {
        }

        private ExportSDKEntity Entity
        {
            // Casts the base entity, so it assumes the base created an ExportSDKEntity; any other
            // type throws InvalidCastException on first access.
            get { return (ExportSDKEntity)mEntity; }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // The catalog comes from the tenant's SDK catalog file, resolved against the tenant's
            // extension path, and fills the entity's SDKItems list that later actions select from.
            var catalog = PackagesHelper.Load(ExtensionPathHelper.GetSDKCatalogFile(UserContextCore.Current.IdTenant), ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), false);
            Entity.Load(catalog);
            // Version is written later as the Version attribute of the package's Config.xml root.
            Entity.Version = VersionHelper.ReadApplicationRelease();

            return Entity;
        }

        /// <summary>
        /// Restituisco l'elenco degli elementi xml contenuti nel file di configurazione
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<XElement> ReadConfigXmlElements()
        {
            var configFile = XDocument.Load(ExtensionPathHelper.GetSDKCatalogFile(UserContextCore.Current.IdTenant));
            // Returns the document's Root element; callers walk its children to find each item's
            // section.
            return configFile.XPathSelectElements("/Root");
        }


        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            // Validation only applies to the zip action; every failing check adds its own error,
            // so the user sees all problems at once.
            if (action == "GenerateCustomizationZip")
            {
                if (string.IsNullOrWhiteSpace(Entity.PackageName))
                {
                    messageList.Add(new MessageItem("Specificare un nome logico per il pacchetto che si sta esportando", -1, MessageType.Error));
                }

                if (string.IsNullOrWhiteSpace(Entity.PackageDescription))
                {
                    messageList.Add(new MessageItem("Indicare una descrizione", -1, MessageType.Error));
                }

                // An item counts as chosen only when IsSelected is exactly Selected.
                var filesSelected = Entity.SDKItems.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();
                if (filesSelected.Count == 0)
                {
                    messageList.Add(new MessageItem("Nessun elemento selezionato", -1, MessageType.Error));
                }
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "GenerateCustomizationZip":
                    {
                        var tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                        CreateStructure(tempFolder);

                        DefineConfigFile(tempFolder);

                        // Must run before the selection is materialised below, because it can
                        // switch parent Folder records to Selected and those have to be exported
                        // too.
                        AddParentFolder();

                        // ToList runs the filter now, while GroupBy stays deferred and is re-run
                        // by each FirstOrDefault; a type with no selected items yields null, which
                        // each Add method accepts.
                        var fileListGroupByType = Entity.SDKItems.
                            Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList().
                            GroupBy(a => a.ItemType);

                        AddXmlItems(tempFolder, fileListGroupByType.FirstOrDefault(a => a.Key == SDKItemType.XmlItem));
                        AddRptUserItems(tempFolder, fileListGroupByType.FirstOrDefault(a => a.Key == SDKItemType.RptUserItem));
                        AddExtensionBin(tempFolder, fileListGroupByType.FirstOrDefault(a => a.Key == SDKItemType.BinItem));
                        AddSqlScript(tempFolder, fileListGroupByType.FirstOrDefault(a => a.Key == SDKItemType.SqlItem));

                        // The returned full path is sent to the client, which passes it back as
                        // ZipFileOnServer for "GetFile".
                        var zipFileName = GenerateZipFile(tempFolder);

                        result.Data.Add("ZipFileOnServer", zipFileName);

                        return result;
                    }
                case "GetFile":
                    {
                        string zipFileOnServer = Entity.ZipFileOnServer;
                        // Only paths whose folder sits directly under the system temp folder pass,
                        // which matches what GenerateZipFile returns.
                        if (!IsExportZipPath(zipFileOnServer))
                            throw new ArgumentException("Percorso del file non valido");
                        zipFileOnServer = Path.GetFullPath(zipFileOnServer);
                        BinaryFileEntity file = BinaryFileEntity.GetFilePart(zipFileOnServer, Entity.FilePart.Part);
                        result.Data.Add("FileContent", SerializeHelper.DataContractSerialize(file));
                        // When the requested part equals TotalParts the whole zip has been served,
                        // so its temp folder, zip included, is removed.
                        if (file.TotalParts == Entity.FilePart.Part)
                            SetupHelper.FolderDelete(Path.GetDirectoryName(zipFileOnServer));
                        return result;
                    }
                default:
                    return base.Action(actionName);
            }
        }

        /// <summary>
        /// Aggiungo le folder che devono essere importate nel pacchetto
        /// (Devono essere aggiunte quelle che non sono state selezionate nella action di export)
        /// </summary>
        private void AddParentFolder()
        {
            // Looks at selected XML items that are not folders themselves and collects each
            // distinct parent folder name.
            foreach (var parentFolder in Entity.SDKItems.Where(a => a.ItemType == SDKItemType.XmlItem && !string.IsNullOrEmpty(a.ParentFolderName) && a.ElementName != "Folder" && a.IsSelected == TempTableColumnIsSelected.Selected).Select(a => a.ParentFolderName).Distinct())
            {
                // The parent is the Folder-type XML record with that Name; a missing record is
                // skipped.
                var record = Entity.SDKItems.FirstOrDefault(a => a.Name == parentFolder && a.ItemType == SDKItemType.XmlItem && a.ElementName == "Folder");
                if (record != null && record.IsSelected == TempTableColumnIsSelected.Unselected)
                    record.IsSelected = TempTableColumnIsSelected.Selected;
            }
        }

        /// <summary>
        /// Verifico che il percorso indichi un file generato nella cartella temporanea dell'export
        /// </summary>
        private static bool IsExportZipPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            // Example: a temp path of /tmp/ plus folder a1b2 and file c3d4 gives folder /tmp/a1b2
            // and root /tmp, which equals the trimmed temp root and passes; deeper or shallower
            // paths fail.
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            var root = string.IsNullOrEmpty(folder) ? null : Path.GetDirectoryName(folder);
            if (root == null)
                return false;
            var separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            var tempRoot = Path.GetFullPath(Path.GetTempPath()).TrimEnd(separators);
            // Trailing separators are trimmed on both sides and the comparison ignores case, so
            // "/tmp/" and "/tmp" compare equal.
            return string.Equals(root.TrimEnd(separators), tempRoot, StringComparison.OrdinalIgnoreCase);
        }

        private string GenerateZipFile(string tempFolder)
        {
            // The zip gets a random name inside the same folder it archives, so IsExportZipPath
            // accepts it and deleting the folder also removes the zip.
            var zipFileName = Path.Combine(tempFolder, Path.GetRandomFileName());
            ZipHelper.Zip(tempFolder, zipFileName, true);

            return zipFileName;
        }

        private void AddXmlItems(string tempFolder, IGrouping<SDKItemType, SDKItemEntity> itemList)
        {
            var fileList = ReadConfigXmlElements();
            var configFile = new XElement("Root", new XAttribute("Version", Entity.Version));

            if (itemList != null)
            {
                // Groups the selected items by Root, the name of the catalog section that holds
                // them.
                var elementGroupedByType = itemList.GroupBy(a => a.Root);
                foreach (var itemGroupedByType in elementGroupedByType)
                {
                    // Section names are matched case-insensitively against the direct children of
                    // the catalog's Root.
                    var configElement = fileList.Elements().FirstOrDefault(a => a.Name.LocalName.ToLower() == itemGroupedByType.Key.ToLower());
                    if (configElement != null)
                    {
                        // Only the section's name is copied; its attributes are not carried into
                        // the package.
                        var elementNode = new XElement(configElement.Name.LocalName);

                        foreach (var item in itemGroupedByType.ToList())
                        {
                            // The entity builds the XPath for each item, evaluated relative to the
                            // section element; every match is added.
                            var xpathQuery = Entity.GetXPathQuery(item);

                            var selectedItem = configElement.XPathSelectElements(xpathQuery);
                            foreach (var element in selectedItem)
                            {
                                // LINQ to XML clones an element that already has a parent, so the
                                // loaded catalog document itself is left unchanged.
                                elementNode.Add(element);
                            }
                        }

                        configFile.Add(elementNode);
                    }
                }
            }

            // Config.xml is always written, even with no XML items, holding just the versioned
            // Root.
            configFile.Save(Path.Combine(tempFolder, "Config.xml"));
        }

        private void AddRptUserItems(string tempFolder, IGrouping<SDKItemType, SDKItemEntity> fileList)
        {
            if (fileList == null)
            {
                return;
            }

            var rptPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "RptUser");
            foreach (var item in fileList)
            {
                // The file name is Name and ElementName concatenated with no separator.
                var reportName = item.Name + item.ElementName;
                var filePath = Path.Combine(rptPath, reportName);
                // Files missing on disk are skipped silently rather than failing the export.
                if (File.Exists(filePath))
                {
                    var zipPath = Path.Combine(tempFolder, "RPTUSER", reportName);
                    SetupHelper.FolderCreate(Path.GetDirectoryName(zipPath), FolderCreateEnum.SkipIfExists);
                    // File.Copy is called without overwrite, so each target name must be unique
                    // within the package.
                    File.Copy(filePath, zipPath);
                }
            }
        }

        private void AddSqlScript(string tempFolder, IGrouping<SDKItemType, SDKItemEntity> fileList)
        {
            if (fileList == null)
            {
                return;
            }

            // Same pattern as the report copy, reading from the tenant's Sql folder.
            var sqlPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "Sql");
            foreach (var item in fileList)
            {
                var reportName = item.Name + item.ElementName;
                var filePath = Path.Combine(sqlPath, reportName);
                if (File.Exists(filePath))
                {
                    File.Copy(filePath, Path.Combine(tempFolder, "Sql", reportName));
                }
            }
        }

        private void AddExtensionBin(string tempFolder, IGrouping<SDKItemType, SDKItemEntity> fileList)
        {
            if (fileList == null)
            {
                return;
            }

            // Same pattern again, reading from the tenant's bin folder into the package's BIN
            // folder.
            var binPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "bin");
            foreach (var item in fileList)
            {
                var reportName = item.Name + item.ElementName;
                var filePath = Path.Combine(binPath, reportName);
                if (File.Exists(filePath))
                {
                    File.Copy(filePath, Path.Combine(tempFolder, "BIN", reportName));
                }
            }
        }


        private void DefineConfigFile(string tempFolder)
        {
            var config = new XDocument();
            config.Add(
                new XElement("Config",
                    new XElement("Name", Entity.PackageName),
                    new XElement("Description", Entity.PackageDescription),
                    new XElement("Created", DateTime.UtcNow.ToString("o"))
                )
            );

            config.Save(Path.Combine(tempFolder, "Package.xml"));
        }

        private void CreateStructure(string tempFolder)
        {
            // CreateDirectory creates any missing parents and does nothing for folders that
            // already exist.
            Directory.CreateDirectory(tempFolder);
            Directory.CreateDirectory(Path.Combine(tempFolder, "XML"));
            Directory.CreateDirectory(Path.Combine(tempFolder, "RPTUSER"));
            Directory.CreateDirectory(Path.Combine(tempFolder, "BIN"));
            Directory.CreateDirectory(Path.Combine(tempFolder, "SQL"));
        }
    }
}
