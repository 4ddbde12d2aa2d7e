/*
 * Reads an extension package, from a zip or an unpacked folder, into an ImportPackageDTO that
 * lists its contents as selectable roots and items. ReadZipContent unpacks into a new temp folder
 * and passes Config.xml and that folder to Load. Load makes roots from the top-level elements of
 * Config.xml and adds one root each for the RptUser, bin and Sql subfolders when they exist. Each
 * Add helper appends one SDKItemEntity per file or XML element to SDKItems, tagged with its root
 * name and the default selection. Missing folders only produce Info messages, while an exception
 * during a zip read becomes Error messages on the returned package.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.EstroAF.Core
{
    public static class PackagesHelper
    {
        /// <summary>
        /// Never throws: it returns the package built from the zip, or a package holding two Error
        /// messages when any step fails.
        /// </summary>
        public static ImportPackageDTO ReadZipContent(string zipLocalFullPath)
        {
            ImportPackageDTO package = null;
            try
            {
                // GetRandomFileName yields a new name on each call, so each read unpacks into its
                // own folder under the temp path.
                string baseLocation = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                SetupHelper.FolderCreate(baseLocation, FolderCreateEnum.CreateTree);
                ZipHelper.Unzip(zipLocalFullPath, baseLocation);

                // Load accepts a missing Config.xml; the package then simply has no XML roots or
                // items.
                string configFileName = Path.Combine(baseLocation, @"Config.xml");

                package = PackagesHelper.Load(configFileName, baseLocation, true);

                SetupHelper.FolderDelete(baseLocation);
            }
            catch (Exception ex)
            {
                // If Load threw, package is still null and a new empty one is made to carry the
                // messages. If only the folder delete threw, the loaded package keeps its contents
                // and gains the messages.
                if (package == null)
                {
                    package = new ImportPackageDTO();
                }
                package.Messages.Add(new MessageItem("Non è stato possibile leggere correttamente il contenuto del pacchetto selezionato", -1, MessageType.Error));
                package.Messages.Add(new MessageItem("Errore: " + ExceptionHelper.ToString(ex), -1, MessageType.Error));
            }

            return package;
        }

        /// <summary>
        /// Builds a new package from configXml and the extensionPath folder. The Config.xml roots
        /// come first, sorted by name, followed by the RptUser, ExtensionBin and Sql roots for
        /// whichever folders exist, in that order. defaultIsSelected sets the initial selection of
        /// every item. Messages about missing folders are collected in a local list and appended to
        /// package.Messages at the end.
        /// </summary>
        public static ImportPackageDTO Load(string configXml, string extensionPath, bool defaultIsSelected)
        {
            XDocument configDocument = null;

            ImportPackageDTO package = new ImportPackageDTO();
            MessageList messageList = new MessageList();

            List<SDKRootEntity> rootNodes = new List<SDKRootEntity>();

            // A missing Config.xml produces no message, unlike the missing subfolders below.
            if (File.Exists(configXml))
            {
                // A malformed file makes XDocument.Load throw, and the exception leaves this
                // method; ReadZipContent turns it into Error messages.
                configDocument = XDocument.Load(configXml);
                rootNodes.AddRange(ReadConfigXmlItems(package, configDocument, defaultIsSelected));
            }

            var rptUserLocation = Path.Combine(extensionPath, "RptUser");
            if (Directory.Exists(rptUserLocation))
            {
                // The root's ElementName matches the Root string that AddRptUserFiles gives each
                // of its items; the bin and Sql roots below pair the same way with ExtensionBin
                // and Sql.
                rootNodes.Add(new SDKRootEntity()
                {
                    ItemType = SDKItemType.RptUserItem,
                    ElementName = "RptUser",
                    Name = "RptUser"
                });
                AddRptUserFiles(package, rptUserLocation, defaultIsSelected);
            }
            else
            {
                // Info level only: a package without this folder is still loaded.
                messageList.Add(new MessageItem("Folder RptUser non presente", -1, MessageType.Info));
            }

            var extensionBin = Path.Combine(extensionPath, "bin");
            if (Directory.Exists(extensionBin))
            {
                rootNodes.Add(new SDKRootEntity()
                {
                    ItemType = SDKItemType.BinItem,
                    ElementName = "ExtensionBin",
                    Name = "Dll Estensioni"
                });
                AddExtensionBin(package, extensionBin, defaultIsSelected);
            }
            else
            {
                messageList.Add(new MessageItem("Folder 'Bin' delle estensioni non presente", -1, MessageType.Info));
            }
            var extensionSql = Path.Combine(extensionPath, "Sql");
            if (Directory.Exists(extensionSql))
            {
                rootNodes.Add(new SDKRootEntity()
                {
                    ItemType = SDKItemType.SqlItem,
                    ElementName = "Sql",
                    Name = "Script Sql"
                });
                AddScriptSql(package, extensionSql, defaultIsSelected);
            }
            else
            {
                messageList.Add(new MessageItem("Folder 'Sql' degli script non presente", -1, MessageType.Info));
            }

            package.SDKRoots = new ObservableList<SDKRootEntity>(rootNodes);
            package.Messages.AddRange(messageList);

            return package;
        }

        /// <summary>
        /// Adds one Sql item for each .sql file directly in the folder; subfolders are not
        /// searched. ElementName keeps the extension with its dot and Name drops it, so Create.sql
        /// gives Name Create and ElementName .sql.
        /// </summary>
        private static void AddScriptSql(ImportPackageDTO package, string extensionSql, bool defaultIsSelected)
        {
            var files = Directory.GetFiles(extensionSql, "*.sql", SearchOption.TopDirectoryOnly);
            foreach (string file in files)
            {
                package.SDKItems.Add(new SDKItemEntity()
                {
                    ElementName = Path.GetExtension(file),
                    Name = Path.GetFileNameWithoutExtension(file),
                    Root = "Sql",
                    ItemType = SDKItemType.SqlItem,
                    IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                    State = EntityState.Unchanged
                });
            }
        }

        /// <summary>
        /// Makes one XmlItem root for each child of the Root document element, and adds that
        /// child's own children as items whose Root is the child's local name. It returns the roots
        /// sorted by Name, while the items stay in document order. The document must have a Root
        /// element at the top.
        /// </summary>
        private static List<SDKRootEntity> ReadConfigXmlItems(ImportPackageDTO package, XDocument configDocument, bool defaultIsSelected)
        {
            SDKRootEntity rootNode = null;

            var rootTypes = new List<SDKRootEntity>();

            var root = configDocument.XPathSelectElement("/Root");
            var childs = root.Elements();
            foreach (XElement element in childs)
            {
                if (element.NodeType == System.Xml.XmlNodeType.Element)
                {
                    rootNode = new SDKRootEntity()
                    {
                        ItemType = SDKItemType.XmlItem,
                        ElementName = element.Name.LocalName,
                        Name = element.Name.LocalName
                    };
                    rootTypes.Add(rootNode);
                    // A section with no child elements still gets its root, just with no items.
                    if (element.HasElements)
                    {
                        AddXmlChildren(package, element.Name.LocalName, element.Elements(), defaultIsSelected);
                    }
                }
            }
            // OrderBy uses the default string comparer on Name, so a Feed section sorts after an
            // Area section whatever their order in the file.
            return rootTypes.OrderBy(a => a.Name).ToList();
        }

        /// <summary>
        /// Adds one BinItem for each file of any extension at the top level of bin. Files in
        /// subfolders are skipped, and a file without an extension gets an empty ElementName.
        /// </summary>
        private static void AddExtensionBin(ImportPackageDTO package, string extensionBin, bool defaultIsSelected)
        {
            var files = Directory.GetFiles(extensionBin, "*.*", SearchOption.TopDirectoryOnly);
            foreach (string file in files)
            {
                package.SDKItems.Add(new SDKItemEntity()
                {
                    ElementName = Path.GetExtension(file),
                    Name = Path.GetFileNameWithoutExtension(file),
                    Root = "ExtensionBin",
                    ItemType = SDKItemType.BinItem,
                    IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                    State = EntityState.Unchanged
                });
            }
        }

        /// <summary>
        /// Walks RptUser and all its subfolders, so each Name keeps the path relative to RptUser.
        /// </summary>
        private static void AddRptUserFiles(ImportPackageDTO package, string rptUserLocation, bool defaultIsSelected)
        {
            var files = Directory.GetFiles(rptUserLocation, "*.*", SearchOption.AllDirectories);

            // Name cuts the RptUser folder path plus its separator from the front, then removes
            // the extension text. With the folder C:\t\RptUser, the file
            // C:\t\RptUser\Sales\Month.rpt gives Name Sales\Month and ElementName .rpt, and a file
            // without an extension keeps its full relative path.
            foreach (string file in files)
            {
                package.SDKItems.Add(new SDKItemEntity()
                {
                    ElementName = Path.GetExtension(file),
                    Name = Path.GetExtension(file).Length == 0 ? file.Substring(rptUserLocation.Length + 1) : file.Substring(rptUserLocation.Length + 1).Replace(Path.GetExtension(file), ""),
                    Root = "RptUser",
                    ItemType = SDKItemType.RptUserItem,
                    IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                    State = EntityState.Unchanged
                });
            }
        }

        /// <summary>
        /// Turns each child element into an XmlItem whose Name comes from an attribute chosen by
        /// the element's lower-cased local name, so element names match case-insensitively. area
        /// reads CodArea, feed and odatafeedservice read FeedName, cardservice reads CardName,
        /// datalayer and datalayeroverride read DataLayerName, pageddataoverride reads
        /// RowQualifiedName, escode and escodeoverride read ViewName, ediservice reads EdiName, and
        /// the grouped kinds and webservice read Name.
        /// </summary>
        private static void AddXmlChildren(ImportPackageDTO package, string parentName, IEnumerable<XElement> elements, bool defaultIsSelected)
        {
            SDKItemEntity item = null;
            // Only direct children are listed; elements nested inside an item element do not
            // become items.
            foreach (XElement element in elements)
            {
                if (element.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (element.Name.LocalName.ToLower())
                    {
                        case "area":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "CodArea"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "feed":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "FeedName"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "cardservice":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "CardName"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        // These element kinds share one shape and all take their Name attribute.
                        case "notification":
                        case "entitydatainfo":
                        case "entitydatainfooverride":
                        case "dbsource":
                        case "notificationoverride":
                        case "addshortcut":
                        case "addpageddata":
                        case "addslicersql":
                        case "addslicerenum":
                        case "addsliceryear":
                        case "sqlcommand":
                        case "executable":
                        case "package":
                        case "entitydatainfosql":
                        case "dashboardpart":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "Name"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "datalayer":
                        case "datalayeroverride":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "DataLayerName"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "pageddataoverride":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "RowQualifiedName"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "escode":
                        case "escodeoverride":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "ViewName"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "odatafeedservice":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "FeedName"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "localemessage":
                            // The only branch that reads the attribute as an int; Name holds its
                            // decimal text.
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<int>(element, "IdMessage").ToString(),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "webservice":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "Name"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        case "ediservice":
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "EdiName"),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                        // Any other element name reads ItemName. Only this branch sets
                        // ParentFolderName, from an optional Parent attribute that defaults to
                        // null.
                        default:
                            item = new SDKItemEntity()
                            {
                                ElementName = element.Name.LocalName,
                                ItemType = SDKItemType.XmlItem,
                                Name = XDocumentHelper.GetAttributeValue<string>(element, "ItemName"),
                                ParentFolderName = XDocumentHelper.GetOptionalAttributeValue<string>(element, "Parent", null),
                                Root = parentName,
                                IsSelected = defaultIsSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected,
                                State = EntityState.Unchanged
                            };
                            break;
                    }
                    package.SDKItems.Add(item);
                }
            }
        }
    }
}
