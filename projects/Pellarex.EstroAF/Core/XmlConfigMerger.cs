/*
 * Merges XML configuration documents rooted at a Root element into the primary document, which is
 * changed in place and returned. MergeConfig first folds the secondary document in. Then, for each
 * entry under Packages, it loads that package's config file for the current tenant and folds it in
 * the same way, provided the file exists, its major.minor matches the application's, and both the
 * entry and the file are enabled. IterateOnNodes handles the first level and MergeElements the
 * second, where GetXmlNodeKey names the attribute that identifies a child; an existing primary
 * entry with the same key is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.EstroAF.Core
{
    public static class XmlConfigMerger
    {
        public static XDocument MergeConfig(XDocument primaryConfig, XDocument secondaryConfig)
        {
            // The package list is read after the secondary merge, so packages declared only in the
            // secondary still count. ToList fixes the list before any package file is merged, so
            // packages declared inside package files are not followed.
            IEnumerable<XElement> packages = IterateOnNodes(primaryConfig, secondaryConfig)
                .XPathSelectElements("//Packages/*")
                .ToList();

            foreach (XElement packageElem in packages)
            {
                string packageName = packageElem.GetAttributeValue<string>("Name");
                // The path and the version both come from ExtensionPathHelper for the current
                // tenant. A missing file or a version mismatch skips the package without an error.
                string packagePath = ExtensionPathHelper.GetPackageFileConfigPath(UserContextCore.Current.IdTenant, packageName);

                if (System.IO.File.Exists(packagePath))
                {
                    string packageVersion = ExtensionPathHelper.GetPackageConfigVersion(UserContextCore.Current.IdTenant, packageName);
                    bool foundCorrectVersion = VerifyPackageConfigVersion(packageVersion);

                    if (foundCorrectVersion)

                    {
                        XDocument packageDoc = XDocument.Load(packagePath);

                        var elemRoot = packageDoc.XPathSelectElement("/Root");
                        // Enabled defaults to true on both the package file's Root and the
                        // Packages entry, so setting either to false skips the package.
                        bool packageEnabled = elemRoot.GetOptionalAttributeValue<bool>("Enabled", true);
                        bool enabled = packageElem.GetOptionalAttributeValue<bool>("Enabled", true);
                        if (packageEnabled && enabled)
                        {
                            // The return value is ignored, because the merge writes into
                            // primaryConfig directly.
                            IterateOnNodes(primaryConfig, packageDoc);
                        }
                    }
                }
            }
            return primaryConfig;
        }

        private static bool VerifyPackageConfigVersion(string packageVersion)
        {
            // Both sides are cut to major.minor plus the same ".000" suffix, so only the first two
            // parts decide. Example: application "3.2.005" and package "3.2.001" both give
            // "3.2.000" and match; package "3.1.009" does not. versione.txt is read again on every
            // call.
            string applicationRelease = VersionHelper.ReadApplicationRelease();
            string endRelease = VersionHelper.GetMajorAndMinor(applicationRelease) + ".000";
            string majorMinor = VersionHelper.GetMajorAndMinor(packageVersion);
            majorMinor = majorMinor + ".000";
            return endRelease == majorMinor;
        }
        

        /// <summary>
        /// Primary config is the master where the configuration should be merged. The key node is ItemName
        /// </summary>
        /// <param name="primaryConfig"></param>
        /// <param name="secondaryConfig"></param>
        /// <returns></returns>

        private static XElement IterateOnNodes(XDocument primaryConfig, XDocument secondaryConfig)
        {
            XElement rootPrimary = primaryConfig.XPathSelectElement(@"Root");
            IEnumerable<XElement> AllElementsPrimary = primaryConfig.XPathSelectElements("//*");

            IEnumerable<string> cnfNodesPrimary = primaryConfig.XPathSelectElements("//Root/child::*").Select(x => x.Name.LocalName);
            IEnumerable<string> cnfNodesSecondary = secondaryConfig.XPathSelectElements("//Root/child::*").Select(x => x.Name.LocalName);

            // Starts from the current first-level children. For each first-level name found only
            // in the secondary, an empty element is appended to Root so the loop below can fill
            // it. Except yields each name once, so a repeated secondary section adds a single
            // element.
            List<XElement> newNodesToAdd = rootPrimary.Elements().ToList();
            // aggiungo primo livello non presente nel config primario e lo aggiungo alla lista
            foreach (string secondaryNodeNotPrimaryNode in cnfNodesSecondary.Except(cnfNodesPrimary))
            {
                newNodesToAdd.Add(new XElement(secondaryNodeNotPrimaryNode));
                rootPrimary.Add(newNodesToAdd.Last());
            }


            //prelevo la lista dei nodi di primo livello che appartengono al config primario e li itero
            foreach (XElement primaryNode in newNodesToAdd)
            {
                string primaryNodeName = primaryNode.Name.LocalName;
                // The //name lookup finds the first element with that name at any depth in the
                // secondary, not only directly under Root.
                XElement secondaryNode = secondaryConfig.XPathSelectElement($"//{primaryNodeName}");
                if (secondaryNode != null)
                {
                    XDocumentHelper.SubstituteNode(primaryNode, MergeElements(primaryNode, secondaryNode), rootPrimary);
                }
            }

            return rootPrimary;
        }

        /// <summary>
        /// Merge on a second level of the xml
        /// </summary>
        /// <param name="primaryElement"></param>
        /// <param name="secondaryElement"></param>
        private static XElement MergeElements(XElement primaryElement, XElement secondaryElement)
        {
            // Each secondary child's key attribute, named by GetXmlNodeKey, is checked against
            // primary children with the same element name. On a match the primary entry stays
            // unchanged and the secondary one is dropped, with no merge of attributes. Example: a
            // secondary <Card ItemName="A"/> is skipped when the primary has Card ItemName="A",
            // and added when the primary only has ItemName="B".
            IEnumerable<XElement> primaryChildNodes = primaryElement.XPathSelectElements("./*");

            foreach (XElement secondary in secondaryElement.XPathSelectElements("./*"))
            {
                string nodeKey = GetXmlNodeKey(secondary.Name.LocalName);
                // A secondary child without a key (a name not listed in GetXmlNodeKey, or a missing
                // key attribute) matches no primary child and is added.
                string secondaryKey = nodeKey.Length == 0 ? null : (string)secondary.Attribute(nodeKey);
                XElement primary = secondaryKey == null ? null : primaryChildNodes
                    .Where(a => a.Name.LocalName == secondary.Name.LocalName)
                    .FirstOrDefault(a => (string)a.Attribute(nodeKey) == secondaryKey);
                if (primary == null)
                {
                    XDocumentHelper.AddNodeWithIndent(primaryElement, secondary);
                }
            }

            return primaryElement;
        }

        /// <summary>
        /// The key node for each xml section
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        private static string GetXmlNodeKey(string nodeName)
        {
            // Matching on the local name is case-sensitive. An unlisted name returns an empty
            // string, which makes MergeElements add every such child.
            switch (nodeName)
            {
                case "Card":
                case "CardMonoRow":
                case "ExternalExe":
                case "CardOverride":
                case "CardAuto":
                case "Dataview":
                case "Report":
                case "Wizard":
                case "Folder":
                case "ReportOverride":
                case "WizardOverride":
                case "PivotDataQuery":
                case "ExcelDataQuery":
                case "ReportAuto":
                case "ActionView":
                case "ActiveCard":
                case "CodeWindow":
                case "ActionViewOverride":
                case "ActiveCardOverride":
                case "DataviewOverride":
                case "Modal":
                case "ModalOverride":
                case "DataQuery":
                    return "ItemName";
                case "WebService":
                    return "Name";
                case "LocaleMessage":
                    return "IdMessage";
                case "DataLayer":
                case "DataLayerOverride":
                    return "DataLayerName";
                case "DBSource":
                    return "Name";
                case "Area":
                    return "CodArea";
                case "ESCode":
                case "ESCodeOverride":
                    return "ViewName";
                case "EntityDataInfo":
                case "EntityDataInfoSql":
                case "EntityDataInfoOverride":
                    return "Name";
                case "AddPagedData":
                    return "Name";
                case "PagedDataOverride":
                    return "RowQualifiedName";
                case "AddShortCut":
                    return "Name";
                case "Widget":
                    return "ItemName";
                case "Timeout":
                    return "ItemName";
                case "DashBoardPart":
                    return "Name";
                case "Feed":
                    return "FeedName";
                case "Notification":
                case "NotificationOverride":
                    return "Name";
                case "SqlCommand":
                    return "Name";
                case "Executable":
                    return "Name";
            }
            return string.Empty;
        }

    }
}
