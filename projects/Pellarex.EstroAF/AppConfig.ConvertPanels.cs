/*
 * Upgrades an XML configuration document in place, one format step per method, each taking the
 * document, its file path and a flag for split configurations. The early steps add missing
 * top-level container elements under Root, strip attributes, and drop or add child elements of
 * menu items. With splitting on, the 24-to-25 step also loads SDPConfig.xml from the config file's
 * folder, passes it several sections and the menu items flagged SDP, and saves it. The 26-to-30
 * step branches on the file name: for an SDK config it rewrites each AddPanel's child controls
 * into one XAML string stored as CDATA inside the panel; otherwise it renames AddPanel to
 * AddPanelSDP.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;
using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public static partial class AppConfig
    {
        #region ConversionFrom23To24
        /// <summary>
        /// Each new container is added only when absent, so running this step on an already
        /// converted document adds no duplicates; configFilePath and splitXml are not read here.
        /// </summary>
        private static void ConvertFrom23To24(XDocument config, string configFilePath, bool splitXml = false)
        {
            var currentRoot = config.XPathSelectElement("./Root");

            // The path is resolved from the document node, so this finds a RestServices that is a
            // direct child of the Root document element.
            if (config.XPathSelectElement("./Root/RestServices") == null)
                XDocumentHelper.AddNodeWithIndent(currentRoot, new XElement(XName.Get("RestServices")));

            // Each OData child loses its Enabled attribute; the ToList calls take snapshots so
            // removing attributes does not change the sequence being walked.
            config.XPathSelectElements("./Root/OData/*").ToList().ForEach(x => x.Attributes().ToList().Where(a => a.Name == "Enabled").Remove());
            config.XPathSelectElements("./Root/OData/*").ToList().ForEach(x => x.Attributes().ToList().Where(a => a.Name == "DBSources").Remove());

            // Only direct children of MenuItems named Card are visited; cards nested deeper or
            // elements with other names keep their column attributes.
            foreach (var newcard in config.XPathSelectElements("./Root/MenuItems/*").ToList().Where(a => a.Name == "Card").ToList())
            {
                newcard.XPathSelectElements("./Lists/AddList/Columns/*").ToList().ForEach(x => x.Attributes().ToList().Where(a => a.Name == "FilterbarTablePrefix" || a.Name == "ControlDescriptor").Remove());
            }

            // This pass repeats the AddList cleanup and adds the same cleanup for OverrideList
            // columns.
            foreach (var oldcard in config.XPathSelectElements("./Root/MenuItems/*").ToList().Where(a => a.Name == "Card").ToList())
            {
                oldcard.XPathSelectElements("./Lists/AddList/Columns/*").ToList().ForEach(x => x.Attributes().ToList().Where(a => a.Name == "FilterbarTablePrefix" || a.Name == "ControlDescriptor").Remove());
                oldcard.XPathSelectElements("./Lists/OverrideList/Columns/*").ToList().ForEach(x => x.Attributes().ToList().Where(a => a.Name == "FilterbarTablePrefix" || a.Name == "ControlDescriptor").Remove());
            }

            //Notifications node
            if (config.XPathSelectElement("/Root/Notifications") == null)
                XDocumentHelper.AddNodeWithIndent(currentRoot, new XElement(XName.Get("Notifications")));

            //SqlCommands node
            if (config.XPathSelectElement("/Root/SqlCommands") == null)
                XDocumentHelper.AddNodeWithIndent(currentRoot, new XElement(XName.Get("SqlCommands")));

            //Executables node
            if (config.XPathSelectElement("/Root/Executables") == null)
                XDocumentHelper.AddNodeWithIndent(currentRoot, new XElement(XName.Get("Executables")));
        }
        #endregion

        #region ConversionFrom24To25
        /// <summary>
        /// Like the previous step, it adds containers only when missing; the SDP split below runs
        /// only when a non-blank path is given and splitXml is true.
        /// </summary>
        private static void ConvertFrom24To25(XDocument config, string configFilePath, bool splitXml = false)
        {
            var currentRoot = config.XPathSelectElement("./Root");

            // Packages node
            if (config.XPathSelectElement("/Root/Packages") == null)
                XDocumentHelper.AddNodeWithIndent(currentRoot, new XElement(XName.Get("Packages")));

            // DataQueries node
            var queryMenuItems = config.XPathSelectElements("/Root/MenuItems/DataQuery");
            // Every DataQuery menu item ends up with a QueryFilters child and without its
            // Query/Columns element.
            foreach (var queryMenuItem in queryMenuItems)
            {
                // Element checks only direct children with that exact name and no namespace, so a
                // QueryFilters nested deeper is not seen and a second one is added.
                if (queryMenuItem.Element("QueryFilters") == null)
                    queryMenuItem.Add(new XElement(XName.Get("QueryFilters")));

                // XPathSelectElement returns only the first match, so if a query held two Columns
                // elements only one is removed per run.
                var queryColumns = queryMenuItem.XPathSelectElement("./Query/Columns");
                if (queryColumns != null)
                    queryColumns.Remove();
            }

            // SlicerItems node
            var slicerItems = config.XPathSelectElement("/Root/SlicerItems");
            // Only the first SlicerItems under Root is removed.
            if (slicerItems != null)
                slicerItems.Remove();

            // SDP Config
            if (!string.IsNullOrWhiteSpace(configFilePath) && splitXml)
            {
                var rootEstro = config.XPathSelectElement("/Root");
                // SDPConfig.xml is expected in the same folder as the config file, e.g.
                // C:\cfg\Config.xml gives C:\cfg\SDPConfig.xml; XDocument.Load throws if that file
                // does not exist.
                var filePath = Path.Combine(Path.GetDirectoryName(configFilePath), "SDPConfig.xml");
                var sdpConfigDoc = System.Xml.Linq.XDocument.Load(filePath);
                var sdpRoot = sdpConfigDoc.XPathSelectElement("/Root");

                // The // paths here and below pick the first element with that name anywhere in
                // each document.
                var restServicesNode = config.XPathSelectElement("//RestServices");
                // Each section uses the same pair of calls: SubstituteNode first gets the SDP
                // file's node, the config's node and the SDP root, then the config's node, a new
                // empty element of the same name and the config root.
                XDocumentHelper.SubstituteNode(sdpConfigDoc.XPathSelectElement("//RestServices"), restServicesNode, sdpRoot);
                XDocumentHelper.SubstituteNode(restServicesNode, new XElement(XName.Get("RestServices")), rootEstro);

                var navigatorShortcutNode = config.XPathSelectElement("//NavigatorShortcuts");
                XDocumentHelper.SubstituteNode(sdpConfigDoc.XPathSelectElement("//NavigatorShortcuts"), navigatorShortcutNode, sdpRoot);
                XDocumentHelper.SubstituteNode(navigatorShortcutNode, new XElement(XName.Get("NavigatorShortcuts")), rootEstro);

                var itemsTimeoutNode = config.XPathSelectElement("//ItemsTimeout");
                XDocumentHelper.SubstituteNode(sdpConfigDoc.XPathSelectElement("//ItemsTimeout"), itemsTimeoutNode, sdpRoot);
                XDocumentHelper.SubstituteNode(itemsTimeoutNode, new XElement(XName.Get("ItemsTimeout")), rootEstro);

                var odataNode = config.XPathSelectElement("//OData");
                XDocumentHelper.SubstituteNode(sdpConfigDoc.XPathSelectElement("//OData"), odataNode, sdpRoot);
                XDocumentHelper.SubstituteNode(odataNode, new XElement(XName.Get("OData")), rootEstro);

                var notificationsNode = config.XPathSelectElement("//Notifications");
                XDocumentHelper.SubstituteNode(sdpConfigDoc.XPathSelectElement("//Notifications"), notificationsNode, sdpRoot);
                XDocumentHelper.SubstituteNode(notificationsNode, new XElement(XName.Get("Notifications")), rootEstro);

                var sqlCommands = config.XPathSelectElement("//SqlCommands");
                XDocumentHelper.SubstituteNode(sdpConfigDoc.XPathSelectElement("//SqlCommands"), sqlCommands, sdpRoot);
                XDocumentHelper.SubstituteNode(sqlCommands, new XElement(XName.Get("SqlCommands")), rootEstro);

                var executables = config.XPathSelectElement("//Executables");
                XDocumentHelper.SubstituteNode(sdpConfigDoc.XPathSelectElement("//Executables"), executables, sdpRoot);
                XDocumentHelper.SubstituteNode(executables, new XElement(XName.Get("Executables")), rootEstro);

                var esCodes = config.XPathSelectElements("//ESCodes/*");
                var esCodeSdpNode = sdpConfigDoc.XPathSelectElement("//ESCodes");
                // The XPath test compares strings exactly, so SDP="true" matches but SDP="True" or
                // SDP="1" does not.
                var sdpItems = config.XPathSelectElements("//MenuItems/*[@SDP='true']");
                var sdpContainerNode = sdpConfigDoc.XPathSelectElement("//MenuItems");
                // ToList snapshots the matches so removing items inside the loop cannot disturb
                // the walk.
                foreach (var sdp in sdpItems.ToList())
                {
                    XDocumentHelper.AddNodeWithIndent(sdpContainerNode, sdp);
                    sdp.Remove();

                    // Both sides are lowered, so CardAuto, cardauto and CARDAUTO all match.
                    if (sdp.Name.LocalName.ToLower() == "CardAuto".ToLower())
                    {
                        var itemName = XDocumentHelper.GetAttributeValue<string>(sdp, "ItemName");
                        // The ESCode whose ViewName equals the card's ItemName follows the card
                        // into the SDP file; only the first match is taken, and a card without a
                        // match is moved alone.
                        var correspondingEsCode = esCodes.FirstOrDefault(a => XDocumentHelper.GetAttributeValue<string>(a, "ViewName") == itemName);
                        if (correspondingEsCode != null)
                        {
                            XDocumentHelper.AddNodeWithIndent(esCodeSdpNode, correspondingEsCode);
                            correspondingEsCode.Remove();
                        }
                    }
                }

                // Only the SDP document is written here; the edited config stays in memory for the
                // caller.
                sdpConfigDoc.Save(filePath);
            }
        }
        #endregion

        #region ConversionFrom25To26
        private static void ConvertFrom25To26(XDocument config, string configFilePath, bool splitXml = false)
        {
        }
        #endregion

        #region ConversionFrom26To30
        /// <summary>
        /// The test is case-insensitive and matches anywhere in the path, e.g. C:\cfg\sdkconfig.XML
        /// takes the first branch and C:\cfg\Config.xml the second.
        /// </summary>
        private static void ConvertFrom26To30(XDocument config, string configFilePath, bool splitXml = false)
        {
            if (configFilePath.ToLower().Contains("SDKConfig.xml".ToLower()))
            {
                // 1) panel: Transform input data definition data in xaml
                foreach (var panel in config.XPathSelectElements("//AddPanel"))
                {
                    // Panels already of type Xaml are left as they are by this call.
                    ConvertFrom26To30AddPanel(panel);
                }

                // 2) sdp panel: Transform input data definition data in xaml       
                foreach (var panel in config.XPathSelectElements("//AddPanelSDP"))
                {
                    ConvertAddPanelSDP(panel);
                }

                // 3) AddList and OverrideList
                foreach (var grid in config.XPathSelectElements("//AddGrid").ToList())
                {
                    // ToList snapshots the grids so changes made to them during the loop do not
                    // affect which grids are visited.
                    ConvertFrom26To30AddGrid(grid);
                }

                // 4) Columns in list views: remove whole group of tags 
                foreach (var listView in config.XPathSelectElements("//Columns"))
                {
                    // RemoveAll drops both the child nodes and the attributes, leaving each
                    // Columns element empty but still in place.
                    listView.RemoveAll();
                }

                // 4bis) Transform Advanced Columns: remove the attribute FilterbarTablePrefix
                foreach (var element in config.XPathSelectElements("//AdvancedColumns/*[@FilterbarTablePrefix]"))
                {
                    // Only direct children of AdvancedColumns that carry the attribute are
                    // matched.
                    element.Attributes("FilterbarTablePrefix").Remove();
                }

                // 5) Edit items with problems
                UpdateItemWithProblem(config);

                // 6) 'Root' attribute 'Enabled' can't be readable from new Core
                var enabledAttribute = config.XPathSelectElement("Root[@Enabled]");
                // The query is relative to the document node, so it matches the root element only
                // when it is named Root and has an Enabled attribute.
                if (enabledAttribute != null)
                    enabledAttribute.Attributes("Enabled").Remove();

                // Both branches end with the same two calls, UpdateItemWithProblem before the
                // Enabled cleanup and CleanXml last.
                CleanXml(config);
            }
            else
            {
                // In non-SDK files the panels are only renamed; their controls are not turned into
                // XAML.
                foreach (var panel in config.XPathSelectElements("//AddPanel"))
                {
                    // 1) panel becomes panelSDP
                    panel.Name = XName.Get("AddPanelSDP");
                }

                // 2) sdp panel: remove whole group of Columns tags
                foreach (var panel in config.XPathSelectElements("//Columns"))
                {
                    // As in the SDK branch, every Columns element anywhere is emptied of children
                    // and attributes.
                    panel.RemoveAll();
                }

                // 3) Edit items with problems
                UpdateItemWithProblem(config);

                // 4) 'Root' attribute 'Enabled' can't be readable from new Core
                var enabledAttribute = config.XPathSelectElement("Root[@Enabled]");
                // Same Root Enabled removal as in the SDK branch.
                if (enabledAttribute != null)
                    enabledAttribute.Attributes("Enabled").Remove();

                // Same final call as the SDK branch.
                CleanXml(config);
            }
        }

        /// <summary>
        /// Converts one AddPanel: each child control is cloned, given default attributes and moved
        /// into a container built for the panel type; the container is serialized into the panel as
        /// CDATA and the panel's Type is set to Xaml.
        /// </summary>
        private static void ConvertFrom26To30AddPanel(XElement panel)
        {
            // The panel must have a Type attribute whose value names a PanelType member; a missing
            // attribute or an unknown name makes this throw.
            var attrType = panel.Attribute("Type").Value;
            var panelType = (PanelType)Enum.Parse(typeof(PanelType), attrType);

            // Xaml panels are skipped, so a panel converted once is not converted again.
            if (panelType != PanelType.Xaml)
            {
                var xmlnsDefault = XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml/presentation");

                var baseContainerForControlsInXAML = ConvertFrom26To30BasePanel(panelType, xmlnsDefault);

                // Old children are collected and removed only after the loop, so the tree is not
                // changed while its children are being read.
                var panelOldChildrenToBeRemoved = new List<XElement>();
                foreach (var control in panel.XPathSelectElements("child::*"))
                {
                    panelOldChildrenToBeRemoved.Add(control);

                    // 1) clone the node:
                    var controlXaml = XElement.Parse(control.ToString());

                    // Only the control element itself is moved into the presentation namespace;
                    // any child elements of the control keep the namespace they had.
                    if (controlXaml.Name.NamespaceName == string.Empty)
                        controlXaml.Name = xmlnsDefault + controlXaml.Name.LocalName;

                    // 2.1) control attribute Width: every control has a default value that can change with old configurations 
                    var controlWidth = controlXaml.Attribute("Width") != null ? XDocumentHelper.GetAttributeValue<int>(controlXaml, "Width") : 200;
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "Width", controlWidth, false);

                    // Runs before the other attribute changes and removes DataValue once it has
                    // been turned into Slave and Property.
                    ConvertDataValueToProperty(controlXaml);

                    // 2.2) control attribute Margin: every control has a default value that can change with old configurations 
                    var controlMargin = controlXaml.Attribute("Margin") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "Margin") : "8,8,0,0";
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "Margin", controlMargin, false);

                    // 2.3) control attribute IsRequired: every control has a default value that can change with old configurations 
                    var controlIsRequired = controlXaml.Attribute("IsRequired") != null ? XDocumentHelper.GetAttributeValue<bool>(controlXaml, "IsRequired") : false;
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "IsRequired", controlIsRequired, true);

                    // 2.4) control attribute ControlDescriptor changed to ControlDescriptorName
                    var controlDescriptorName = controlXaml.Attribute("ControlDescriptor") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "ControlDescriptor") : string.Empty;
                    if (!string.IsNullOrEmpty(controlDescriptorName))
                    {
                        // ControlDescriptorName=""ReadOnly""
                        XDocumentHelper.SafeSetAttrValue(controlXaml, "ControlDescriptorName", controlDescriptorName.Replace("{Binding ", "").Replace("}", ""), true);
                        if (controlXaml.Attribute("ControlDescriptor") != null)
                            controlXaml.Attribute("ControlDescriptor").Remove();
                    }

                    // 2.5) control attribute Functionality: every control that can have functionality, must have this attribute
                    var controlFunctionality = controlXaml.Attribute("Functionality") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "Functionality") : string.Empty;
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "Functionality", controlFunctionality, true);

                    // 2.6) control attribute HorizontalAlignment: missing attribute inside PanelXAML creates wrong view
                    var controlHorzAlignment = controlXaml.Attribute("HorizontalAlignment") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "HorizontalAlignment") : "Left";
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "HorizontalAlignment", controlHorzAlignment, true);

                    // 2.7) control attribute VerticalAlignment: missing attribute inside PanelXAML creates wrong view
                    var controlVertAlignment = controlXaml.Attribute("VerticalAlignment") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "VerticalAlignment") : "Top";
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "VerticalAlignment", controlVertAlignment, true);

                    // 3) some single controls have deprecated attributes
                    // 3.0) Table attribute
                    if (controlXaml.Attribute("Table") != null)
                        controlXaml.Attribute("Table").Remove();

                    // The switch reads the original control's name; the clone has the same local
                    // name because only its namespace may have changed.
                    switch (control.Name.LocalName)
                    {
                        case "ESText":
                            // ESText attribute 'Rows' changes: this attribute manages the control size, so when '1' we don't need its
                            var controlRows = controlXaml.Attribute("Rows") != null ? XDocumentHelper.GetAttributeValue<int>(controlXaml, "Rows") : 0;
                            // Rows is rewritten only when above 1; a value of 1 or less, or a
                            // missing attribute, is left as it was cloned.
                            if (controlRows > 1)
                                XDocumentHelper.SafeSetAttrValue(controlXaml, "Rows", controlRows, false);

                            if (controlXaml.Attribute("FormatInfoName") != null)
                                controlXaml.Attribute("FormatInfoName").Remove();

                            var textType = controlXaml.Attribute("TextType") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "TextType") : string.Empty;
                            XDocumentHelper.SafeSetAttrValue(controlXaml, "TextType", textType, true);
                            break;

                        // A missing ViewName is written as an empty value so the attribute is
                        // always present after conversion.
                        case "ESCode":
                            // ESCode attribute 'ViewName' it's the field SdkCode: if it's empty we lose information
                            var viewName = controlXaml.Attribute("ViewName") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "ViewName") : string.Empty;
                            XDocumentHelper.SafeSetAttrValue(controlXaml, "ViewName", viewName, true);
                            break;

                        case "ESComboBox":
                            // ESComboBox attribute 'EnumName' to be maintained: every tipology should have a unique name even if we record a description to be shown in controls
                            var enumName = controlXaml.Attribute("EnumName") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "EnumName") : string.Empty;
                            XDocumentHelper.SafeSetAttrValue(controlXaml, "EnumName", enumName, true);
                            break;

                        // As with ViewName and EnumName, TimeInputFormat is kept when present and
                        // added empty when missing.
                        case "ESTime":
                            var ti = controlXaml.Attribute("TimeInputFormat") != null ? XDocumentHelper.GetAttributeValue<string>(controlXaml, "TimeInputFormat") : string.Empty;
                            XDocumentHelper.SafeSetAttrValue(controlXaml, "TimeInputFormat", ti, true);
                            break;

                        // Other controls get only the common attributes set above.
                        default:
                            break;
                    }

                    // 4 add control correctly transformed in the new tag
                    baseContainerForControlsInXAML.Add(controlXaml);
                }

                // 5 delete all controls stored as child of tag AddPanel
                foreach (var childControl in panelOldChildrenToBeRemoved)
                {
                    // Old controls leave the panel only after all clones are in the container, so
                    // the panel ends up with the CDATA text added below and no control elements.
                    childControl.Remove();
                }

                // 6 add correctly transformed xaml string in the new tag
                panel.Add(new XCData(baseContainerForControlsInXAML.ToString()));

                // 7 tag type is now XAML
                XDocumentHelper.SafeSetAttrValue(panel, "Type", PanelType.Xaml, false);
            }
        }

        /// <summary>
        /// converts the DataValue binding of a control into Slave and Property attributes
        /// </summary>
        private static void ConvertDataValueToProperty(XElement controlXaml)
        {
            // The control must carry DataValue: the split and the removal at the end both rely on
            // it being present.
            var dv = XDocumentHelper.GetAttributeValue<string>(controlXaml, "DataValue");
            // Splitting on dots classifies the binding, e.g. {Binding Entity.ShortDescription}
            // gives 2 parts and {Binding Entity.AutoSlave11[DPRQT_ANARTI].ShortDescription} gives
            // 3.
            var ss = dv.Split('.');

            // For root items: {Binding Entity.Extensions[DPRQE_MODELLO]}; {Binding Entity.ShortDescription}
            // EG: <ESComboBox EnumName="MATERIALE_AZIENDA" DataValue="{Binding Entity.Extensions[DPRQE_MATERIALE_AZIENDA]}" />
            if (ss.Length == 2)
            {
                // For an extension binding the first pair of replaces leaves the key, e.g.
                // {Binding Entity.Extensions[DPRQE_MODELLO]} becomes DPRQE_MODELLO; for a plain
                // one the second pair turns {Binding Entity.ShortDescription} into
                // ShortDescription.
                dv = dv.Replace("{Binding Entity.Extensions[", "").Replace("]}", "");
                dv = dv.Replace("{Binding Entity.", "").Replace("}", "");
                XDocumentHelper.SafeSetAttrValue(controlXaml, "Property", dv, false);
            }
            // For AutoSlaves items: {Binding Entity.AutoSlave11[DPRQT_ANARTI].ShortDescription}; {Binding Entity.AutoSlave11[DPRQT_ANARTI].Extensions[DPRQT_COD_MARCA]}

            // EG: <ESComboBox EnumName="COD_STATO_ARTICOLO" DataValue="{Binding Entity.AutoSlave11[DPRQT_ANARTI].Extensions[DPRQT_COD_STATO_ARTICOLO]}" Margin="10,15,8,0" HorizontalAlignment="Right" />
            else if (ss.Length == 3)
            {
                // cover: Slave="XXX".Property="YYY"
                var entityOrSlave = ss[1];
                // The last segment loses any Extensions wrapper and closing brace, e.g.
                // Extensions[DPRQT_COD_MARCA]} becomes DPRQT_COD_MARCA and ShortDescription} stays
                // ShortDescription.
                var property = ss[2].Replace("Extensions[", "").Replace("]", "").Replace("}", "");
                // cover: Slave="XXX"
                if (entityOrSlave.StartsWith("AutoSlave11["))
                {

                    // AutoSlave11[DPRQT_ANARTI] becomes DPRQT_ANARTI, which is written as Slave.
                    entityOrSlave = entityOrSlave.Replace("AutoSlave11[", "").Replace("]", "");
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "Slave", entityOrSlave, false);
                    // cover: Property="YYY"
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "Property", property, false);
                }
                else
                {
                    // Any other middle segment is used as the Slave value unchanged, e.g. {Binding
                    // Entity.Customer.Name} gives Slave Customer and Property Name.
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "Slave", entityOrSlave, false);
                    XDocumentHelper.SafeSetAttrValue(controlXaml, "Property", property, false);
                }
            }
            // DataValue is removed whatever the segment count, so a binding of 1 or 4 or more
            // parts leaves the control with neither DataValue nor Slave and Property.
            controlXaml.Attribute("DataValue").Remove();
        }
        #endregion
    }
}
