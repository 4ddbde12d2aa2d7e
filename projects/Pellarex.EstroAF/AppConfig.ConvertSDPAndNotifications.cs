/*
 * Part of the static AppConfig class, this code migrates legacy XML configuration and then offers
 * data-access wrappers. ConvertFrom26To30AddGrid and ConvertAddPanelSDP rebuild old panel elements
 * as WPF XAML: they take a root from ConvertFrom26To30BasePanel and store the serialized XAML as
 * CDATA inside an AddPanel element. Smaller helpers drop obsolete attributes or elements,
 * UpdateItemWithProblem fills empty required attributes with placeholders, and CleanXml prunes
 * empty attributes and empty elements. The remaining members pass calls to the objects returned by
 * CreateAppConfigDAL or CreatePivotDataQuerySettingDAL. The OData feed getters also filter feeds
 * through ExtensionConfig for the current database source and user.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public static partial class AppConfig
    {
        #region ConvertAndUpdate()

        /// <summary>
        /// Replaces a legacy grid panel with a new AddPanel sibling whose CDATA holds a XAML Grid
        /// containing one ESGrid. Columns and AdvancedColumns are merged into a single
        /// ESGrid.Columns. The old panel is removed at the end, so it must have a parent.
        /// </summary>
        private static void ConvertFrom26To30AddGrid(XElement panel)
        {
            // Elements placed in the default WPF presentation namespace serialize as plain XAML
            // elements, without a prefix.
            XNamespace wpfNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

            // Creo il pannello di base
            XElement xeBasePanel = ConvertFrom26To30BasePanel(PanelType.Grid, wpfNamespace);

            #region Creo oggetto e metto gli attributi

            // Copies every attribute of the old panel except Functionality, which goes on the
            // AddPanel wrapper instead of the grid.
            XElement newGridDefaultComponent = new XElement(wpfNamespace + "ESGrid", panel.Attributes().Where(x => x.Name.LocalName != "Functionality"));
            if (newGridDefaultComponent.Name.NamespaceName == string.Empty)
                newGridDefaultComponent.Name = wpfNamespace + newGridDefaultComponent.Name.LocalName;

            // Aggiungo un margine di default
            newGridDefaultComponent.Add(new XAttribute("Margin", "8,8,8,8"));

            // Aggiorno PropertySource
            string propertySource = panel.GetAttributeValue<string>("ItemsSource");
            // Strips the binding syntax from ItemsSource, for example "{Binding Entity.Rows}"
            // becomes "Rows". Every "}" is removed, not just the last one.
            propertySource = propertySource.Replace("{Binding Entity.", "").Replace("}", "");
            // A second pass unwraps the indexer form, for example "AutoSlave1N[Rows]" becomes
            // "Rows". All "]" characters are removed too.
            propertySource = propertySource.Replace("AutoSlave1N[", "").Replace("]", "");
            // PropertySource takes over the role of ItemsSource, so the ItemsSource copied by the
            // constructor is deleted just below.
            newGridDefaultComponent.SafeSetAttrValue("PropertySource", propertySource);

            // Rimuovo ItemsSource
            if (newGridDefaultComponent.Attribute("ItemsSource") != null)
                newGridDefaultComponent.Attribute("ItemsSource").Remove();

            #endregion

            #region Trasformo colonne

            // One container collects the entries from both Columns and AdvancedColumns, in that
            // order.
            XElement xeBaseColumns = new XElement(wpfNamespace + "ESGrid.Columns");
            if (xeBaseColumns.Name.NamespaceName == string.Empty)
                xeBaseColumns.Name = wpfNamespace + xeBaseColumns.Name.LocalName;

            // Vecchio "Columns"
            XElement columns = panel.XPathSelectElement(".//Columns");
            // XPathSelectElement returns only the first descendant named Columns in the empty
            // namespace. When there is none, this block is skipped.
            if (columns != null)
            {
                foreach (XElement oldColumn in columns.XPathSelectElements("child::*"))
                {
                    // Re-parsing the string gives a detached copy, so edits never touch the old
                    // tree.
                    XElement newColumn = XElement.Parse(oldColumn.ToString());

                    if (newColumn.Name.NamespaceName == string.Empty)
                        newColumn.Name = wpfNamespace + newColumn.Name.LocalName;

                    // The ControlDescriptor attribute is renamed to ControlDescriptorName, keeping
                    // its value unchanged.
                    string controlDescriptor = newColumn.GetOptionalAttributeValue<string>("ControlDescriptor", string.Empty);
                    if (!string.IsNullOrEmpty(controlDescriptor))
                    {
                        newColumn.SafeSetAttrValue("ControlDescriptorName", controlDescriptor);
                        newColumn.Attribute("ControlDescriptor").Remove();
                    }

                    // Description falls back first to Property, then to "Nuova colonna". A column
                    // that has only Property="Code" ends up with Description="Code".
                    string description = newColumn.GetOptionalAttributeValue<string>("Description", string.Empty);
                    if (string.IsNullOrEmpty(description))
                        description = newColumn.GetOptionalAttributeValue<string>("Property", string.Empty);
                    if (string.IsNullOrEmpty(description))
                        description = "Nuova colonna";

                    newColumn.SafeSetAttrValue("Description", description, false);

                    // CharNumber defaults to the description length, for example "Code" gives 4
                    // and "Nuova colonna" gives 13.
                    int charNumber = newColumn.GetOptionalAttributeValue<int>("CharNumber", description.Length);
                    newColumn.SafeSetAttrValue("CharNumber", charNumber, false);

                    xeBaseColumns.Add(newColumn);
                }

                // The container is added here only when an old Columns element exists. With
                // neither Columns nor AdvancedColumns, the grid gets no columns element at all.
                newGridDefaultComponent.Add(xeBaseColumns);
            }

            // Vecchio "AdvancedColumns"
            XElement advancedColumns = panel.XPathSelectElement(".//AdvancedColumns");
            if (advancedColumns != null)
            {
                // AdvancedColumns children get exactly the same normalisation as plain columns and
                // are appended after them.
                foreach (XElement oldColumn in advancedColumns.XPathSelectElements("child::*"))
                {
                    XElement newColumn = XElement.Parse(oldColumn.ToString());

                    if (newColumn.Name.NamespaceName == string.Empty)
                        newColumn.Name = wpfNamespace + newColumn.Name.LocalName;

                    string controlDescriptor = newColumn.GetOptionalAttributeValue("ControlDescriptor", string.Empty);
                    if (!string.IsNullOrEmpty(controlDescriptor))
                    {
                        newColumn.SafeSetAttrValue("ControlDescriptorName", controlDescriptor);
                        newColumn.Attribute("ControlDescriptor").Remove();
                    }

                    string description = newColumn.GetOptionalAttributeValue("Description", string.Empty);
                    if (string.IsNullOrEmpty(description))
                        description = newColumn.GetOptionalAttributeValue("Property", string.Empty);
                    if (string.IsNullOrEmpty(description))
                        description = "Nuova colonna";

                    newColumn.SafeSetAttrValue("Description", description, false);

                    int charNumber = newColumn.GetOptionalAttributeValue("CharNumber", description.Length);
                    newColumn.SafeSetAttrValue("CharNumber", charNumber, false);

                    xeBaseColumns.Add(newColumn);
                }

                // Adding an element that already has a parent would add a copy, so the container
                // is added only if the Columns branch has not already attached it.
                if (xeBaseColumns.Parent == null)
                    newGridDefaultComponent.Add(xeBaseColumns);
            }

            #endregion

            #region Aggiungo grid alla radice bianca

            // The ESGrid becomes the only child of the Grid root returned by
            // ConvertFrom26To30BasePanel.
            xeBasePanel.Add(newGridDefaultComponent);

            #endregion

            #region Creo oggetti di spostamento
            // The wrapper stores the whole XAML root as CDATA text rather than as child elements.
            XElement xToPanel = new XElement("AddPanel");
            xToPanel.Add(new XCData(xeBasePanel.ToString()));
            xToPanel.SafeSetAttrValue("Description", panel.GetAttributeValue<string>("Description"), false);
            xToPanel.SafeSetAttrValue("Type", PanelType.Action, false);
            // Functionality becomes an empty string when the old panel has none.
            string panelFunctionality = panel.Attribute("Functionality") != null ? panel.GetAttributeValue<string>("Functionality") : string.Empty;
            xToPanel.SafeSetAttrValue("Functionality", panelFunctionality);
            // The AddPanel is appended at the end of the parent's children, not at the old panel's
            // position. The parent must be read before panel.Remove(), which detaches the panel.
            panel.Parent.Add(xToPanel);
            panel.Remove();
            #endregion
        }

        /// <summary>
        /// This step leaves the document unchanged.
        /// </summary>
        private static void ConvertFrom30To40(XDocument config, string configFilePath, bool splitXml = false)
        {
        }

        /// <summary>
        /// In SDKConfig.xml only (file path matched case-insensitively), reports under MenuItems
        /// that lack a ViewerType get ViewerType 1. In every file, all NavigatorShortcuts elements
        /// are then removed.
        /// </summary>
        private static void ConvertFrom40To41(XDocument config, string configFilePath, bool splitXml = false)
        {
            if (configFilePath.ToLower().Contains("SDKConfig.xml".ToLower()))
            {
                foreach (XElement report in config.XPathSelectElements("//MenuItems//Report[not(@ViewerType)]"))
                {
                    report.SafeSetAttrValue("ViewerType", 1, false);
                }
            }

            // ToList fixes the set of matches before removal starts, so deleting nodes does not
            // disturb the enumeration.
            foreach (XElement navigatorShortcuts in config.XPathSelectElements("//NavigatorShortcuts").ToList())
            {
                navigatorShortcuts.Remove();
            }

        }

        /// <summary>
        /// Converts a panel in place. Its child controls are copied into a XAML root chosen from
        /// the Type attribute and given default attributes. The original children are removed, the
        /// XAML is appended as CDATA, Type becomes Action and the element is renamed AddPanel. A
        /// missing Type attribute throws a NullReferenceException, and an unknown name makes
        /// Enum.Parse throw.
        /// </summary>
        private static void ConvertAddPanelSDP(XElement panel)
        {
            XNamespace wpfNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

            // Creo il pannello di base
            XElement xeBasePanel = ConvertFrom26To30BasePanel((PanelType)Enum.Parse(typeof(PanelType), panel.Attribute("Type").Value), wpfNamespace);

            // Old children are collected here and removed only after the loop, so the live XPath
            // enumeration is never changed while it runs.
            List<XElement> xeRemovePanelItems = new List<XElement>();
            foreach (var xeOldItem in panel.XPathSelectElements("child::*"))
            {
                xeRemovePanelItems.Add(xeOldItem);
                XElement xeNewItem = XElement.Parse(xeOldItem.ToString());
                if (xeNewItem.Name.NamespaceName == string.Empty)
                    xeNewItem.Name = wpfNamespace + xeNewItem.Name.LocalName;

                #region Gestione attributi
                // Missing attributes get defaults: Width 200, Margin "8,8,0,0", IsRequired false,
                // empty Functionality, and Left/Top alignment. Values that are already present are
                // kept.
                int width = xeNewItem.GetOptionalAttributeValue("Width", 200);
                xeNewItem.SafeSetAttrValue("Width", width, false);

                ConvertDataValueToProperty(xeNewItem);

                string margin = xeNewItem.GetOptionalAttributeValue("Margin", "8,8,0,0");
                xeNewItem.SafeSetAttrValue("Margin", margin, false);

                bool isRequired = xeNewItem.GetOptionalAttributeValue("IsRequired", false);
                xeNewItem.SafeSetAttrValue("IsRequired", isRequired);

                string controlDescriptor = xeNewItem.GetOptionalAttributeValue("ControlDescriptor", string.Empty);
                if (!string.IsNullOrEmpty(controlDescriptor))
                {
                    // Binding syntax is stripped here, so ControlDescriptor="{Binding Customer}"
                    // becomes ControlDescriptorName="Customer".
                    xeNewItem.SafeSetAttrValue("ControlDescriptorName", controlDescriptor.Replace("{Binding ", "").Replace("}", ""));
                    xeNewItem.Attribute("ControlDescriptor")?.Remove();
                }

                string functionality = xeNewItem.GetOptionalAttributeValue("Functionality", string.Empty);
                xeNewItem.SafeSetAttrValue("Functionality", functionality);

                string horizontalAlign = xeNewItem.GetOptionalAttributeValue("HorizontalAlignment", "Left");
                xeNewItem.SafeSetAttrValue("HorizontalAlignment", horizontalAlign);

                string verticalAlign = xeNewItem.GetOptionalAttributeValue("VerticalAlignment", "Top");
                xeNewItem.SafeSetAttrValue("VerticalAlignment", verticalAlign);

                // The Table attribute is not carried into the new layout.
                xeNewItem.Attribute("Table")?.Remove();
                #endregion

                #region Gestione controlli
                // Type-specific attributes are chosen by the control's local name. Controls not
                // listed get only the common attributes above.
                switch (xeOldItem.Name.LocalName)
                {
                    case "ESText":
                        // Rows is written only when it is greater than 1. A missing Rows is not
                        // added, and an existing value such as "1" stays as copied.
                        int rows = xeNewItem.GetOptionalAttributeValue("Rows", 0);
                        if (rows > 1)
                            xeNewItem.SafeSetAttrValue("Rows", rows, false);
                        xeNewItem.Attribute("FormatInfoName")?.Remove();
                        string textType = xeNewItem.GetOptionalAttributeValue("TextType", string.Empty);
                        xeNewItem.SafeSetAttrValue("TextType", textType);
                        break;
                    case "ESCode":
                        string viewName = xeNewItem.GetOptionalAttributeValue("ViewName", string.Empty);
                        xeNewItem.SafeSetAttrValue("ViewName", viewName);
                        break;
                    case "ESComboBox":
                        string enumName = xeNewItem.GetOptionalAttributeValue("EnumName", string.Empty);
                        xeNewItem.SafeSetAttrValue("EnumName", enumName);
                        break;
                    case "ESTime":
                        string timeInputFormat = xeNewItem.GetOptionalAttributeValue("TimeInputFormat", string.Empty);
                        xeNewItem.SafeSetAttrValue("TimeInputFormat", timeInputFormat);
                        break;
                    default:
                        break;
                }
                #endregion

                //Aggiungo il default component nel nuovo layout
                xeBasePanel.Add(xeNewItem);
            }

            // Rimuovo gli oggetti vecchi
            foreach (var item in xeRemovePanelItems)
            {
                item.Remove();
            }

            // The CDATA is appended after the old children are gone, so the element's content is
            // just the XAML text.
            panel.Add(new XCData(xeBasePanel.ToString()));
            panel.SafeSetAttrValue("Type", PanelType.Action, false);
            panel.Name = "AddPanel";
        }

        /// <summary>
        /// Only the SDP attribute is dropped; the element stays.
        /// </summary>
        private static void ConvertSPDItem(XElement SDPItem)
        {
            SDPItem.Attribute("SDP")?.Remove();
        }

        private static void ConvertFilterbarTablePrefixItem(XElement filterbarTablePrefixItem)
        {
            // Only the FilterbarTablePrefix attribute is removed.
            filterbarTablePrefixItem.Attribute("FilterbarTablePrefix")?.Remove();
        }

        private static void ConvertColumns(XElement columns)
        {
            // Removes the whole Columns element together with its children.
            columns.Remove();
        }

        private static void ConvertGroups(XElement groups)
        {
            // Tolerates a null argument, unlike the other removal helpers.
            groups?.Remove();
        }

        private static void ConvertVisibleModals(XElement modal)
        {
            // SetAttributeValue either creates Visible or overwrites it, so the modal always ends
            // up with Visible="false".
            modal.SetAttributeValue("Visible", false);
        }
        private static void ConvertNavigatorShortcuts(XElement navigatorShortcut)
        {
            // Removes the shortcut element together with its children.
            navigatorShortcut.Remove();
        }

        /// <summary>
        /// Fills required attributes that are present but empty with placeholders. Descriptions get
        /// "Descrizione", RowKey and Table get "ERROR", and qualified names get "ERROR.ERROR,
        /// ERROR", shaped like an assembly-qualified type name. Missing attributes are left alone.
        /// CleanXml deletes empty attributes, so these fixes only take effect on a document that
        /// CleanXml has not yet cleaned.
        /// </summary>
        private static void UpdateItemWithProblem(XDocument config)
        {
            // Fix "Descrizione" empty in SDP
            var elementsListSDP = config.XPathSelectElements("//SubstitutePanelWPF[@Description=\"\"]");
            foreach (XElement element in elementsListSDP)
            {
                element.Attribute("Description").Value = "Descrizione";
            }

            // Fix RowKey Empty in Slave1N
            var elementsListSr = config.XPathSelectElements("//Slave1N[@RowKey=\"\"]");
            foreach (XElement element in elementsListSr)
            {
                element.Attribute("RowKey").Value = "ERROR";
            }

            // Fix RowKey Empty in AddSlave1N
            var elementsListAr = config.XPathSelectElements("//AddSlave1N[@RowKey=\"\"]");
            foreach (XElement element in elementsListAr)
            {
                element.Attribute("RowKey").Value = "ERROR";
            }

            // Fix EntityQualifiedName Empty in Widget
            var widgetsWithEmptyEntity = config.XPathSelectElements("//Widget[@EntityQualifiedName=\"\"]");
            foreach (XElement element in widgetsWithEmptyEntity)
            {
                element.Attribute("EntityQualifiedName").Value = "ERROR.ERROR, ERROR";
            }

            // Fix EngineQualifiedName Empty in Widget
            var widgetsWithEmptyEngine = config.XPathSelectElements("//Widget[@EngineQualifiedName=\"\"]");
            foreach (XElement element in widgetsWithEmptyEngine)
            {
                element.Attribute("EngineQualifiedName").Value = "ERROR.ERROR, ERROR";
            }

            // Fix Description Empty in AddLink
            var addLinksWithEmptyDescription = config.XPathSelectElements("//AddLink[@Description=\"\"]");
            foreach (XElement element in addLinksWithEmptyDescription)
            {
                element.Attribute("Description").Value = "Descrizione";
            }

            // Fix Description Empty in AddPanel
            var addPanelsWithEmptyDescription = config.XPathSelectElements("//AddPanel[@Description=\"\"]");
            foreach (XElement element in addPanelsWithEmptyDescription)
            {
                element.Attribute("Description").Value = "Descrizione";
            }

            // Fix Table Empty in AddSearch
            var addSearchesWithEmptyTable = config.XPathSelectElements("//AddSearch[@Table=\"\"]");
            foreach (XElement element in addSearchesWithEmptyTable)
            {
                element.Attribute("Table").Value = "ERROR";
            }

            // Fix UIQualifiedName Empty in Dataview
            var dataviewsWithEmptyUI = config.XPathSelectElements("//Dataview[@UIQualifiedName=\"\"]");
            foreach (XElement element in dataviewsWithEmptyUI)
            {
                element.Attribute("UIQualifiedName").Value = "ERROR.ERROR, ERROR";
            }

            // Fix EntityQualifiedName Empty in Dataview
            var dataviewsWithEmptyEntity = config.XPathSelectElements("//Dataview[@EntityQualifiedName=\"\"]");
            foreach (XElement element in dataviewsWithEmptyEntity)
            {
                element.Attribute("EntityQualifiedName").Value = "ERROR.ERROR, ERROR";
            }

            // Fix EngineQualifiedName Empty in Dataview
            var dataviewsWithEmptyEngine = config.XPathSelectElements("//Dataview[@EngineQualifiedName=\"\"]");
            foreach (XElement element in dataviewsWithEmptyEngine)
            {
                element.Attribute("EngineQualifiedName").Value = "ERROR.ERROR, ERROR";
            }
        }

        /// <summary>
        /// Builds the empty XAML root for a converted panel. Stack maps to StackPanel, Wrap to
        /// WrapPanel and Grid to Grid; any other type, including Action, falls back to StackPanel.
        /// </summary>
        private static XElement ConvertFrom26To30BasePanel(PanelType _panelType, XNamespace _xNamespace)
        {
            string panelName = string.Empty;
            switch (_panelType)
            {
                case PanelType.Stack:
                    panelName = "StackPanel";
                    break;
                case PanelType.Wrap:
                    panelName = "WrapPanel";
                    break;
                case PanelType.Grid:
                    panelName = "Grid";
                    break;
                default:
                    panelName = "StackPanel";
                    break;
            }

            XElement _basePanel = new XElement(_xNamespace + panelName);
            // Declaring the x and mc namespaces on the root lets the serialized string stand alone
            // as XAML, including the x:Name attribute added below.
            XNamespace sapNamespaceX = "http://schemas.microsoft.com/winfx/2006/xaml";
            XNamespace sapNamespaceMc = "http://schemas.openxmlformats.org/markup-compatibility/2006";
            XAttribute _ns = new XAttribute(XNamespace.Xmlns + "x", sapNamespaceX);
            _basePanel.Add(_ns);
            _ns = new XAttribute(XNamespace.Xmlns + "mc", sapNamespaceMc);
            _basePanel.Add(_ns);
            _ns = new XAttribute(sapNamespaceX + "Name", "rootElement");
            _basePanel.Add(_ns);
            _ns = new XAttribute("Background", "{DynamicResource Application.Background}");
            _basePanel.Add(_ns);
            // The Controls0 prefix maps to the WPF control assembly through a clr-namespace URI.
            _ns = new XAttribute(XNamespace.Xmlns + "Controls0", "clr-namespace:Pellarex.EstroAF.WPF;assembly=WpfEstro");
            _basePanel.Add(_ns);

            // Both alignments are set to Stretch so the root fills its host.
            _basePanel.SafeSetAttrValue("HorizontalAlignment", "Stretch", false);
            _basePanel.SafeSetAttrValue("VerticalAlignment", "Stretch", false);
            return _basePanel;
        }

        /// <summary>
        /// Funzione che elimina tutti i tag vuoti
        /// </summary>
        private static void CleanXml(XDocument _config)
        {
            // Runs two cleanup phases; Separator elements are skipped in both. Phase one strips
            // empty-valued attributes, and phase two then removes elements that have no child
            // elements and no attributes.
            IEnumerable<XElement> rootItems = null;
            // Eliminazione attributi empty
            do
            {
                rootItems = _config.XPathSelectElements("//*[@* = '' and not(self::Separator)]");
                foreach (XElement item in rootItems)
                {
                    // ToList copies the matching attributes before deleting them, so removal does
                    // not disturb the attribute enumeration.
                    item.Attributes().Where(x => x.Value == string.Empty).ToList().ForEach(a => a.Remove());
                }
            }
            while (rootItems.Count() > 0);

            // Eliminazione tag completamente empty
            do
            {
                // Text content is not counted, so an element that holds only text and has no
                // attributes is removed too. The loop repeats so that a parent emptied by losing
                // its last child is caught on a later pass, for example <Groups><Group/></Groups>
                // disappears in two passes.
                rootItems = _config.XPathSelectElements("//*[count(child::*) = 0 and (not(@*)) and not(self::Separator)]");
                rootItems.ToList().ForEach(a => a.Remove());
            }
            while (rootItems.Count() > 0);
        }
        #endregion

        #region Notifications

        public static void SyncModuleInfo(bool forceUpdate = false)
        {
            CreateAppConfigDAL().SyncModuleInfo(forceUpdate);
        }
        public static void SaveServerError(string service, string operationName, Exception ex)
        {
            CreateAppConfigDAL().SaveServerError(service, operationName, ex);
        }

        /// <summary>
        /// Sets Enabled on the feed it returns. It returns null unless the feed is listed for the
        /// current database source and the current user may use it.
        /// </summary>
        public static ODataFeedConfig GetODataFeedConfig(string feedName)
        {
            var feed = CreateAppConfigDAL().GetODataFeedConfig(feedName);
            var isEnabled = EnabledOnDBSource(feed) && EnabledOnUser(feed);

            feed.Enabled = isEnabled;
            return isEnabled ? feed : null;
        }

        public static List<ODataFeedConfig> GetAllODataFeedConfig()
        {
            // Disabled feeds are left out instead of being flagged, so every returned feed has
            // Enabled set to true.
            var enabledFeeds = CreateAppConfigDAL().GetAllODataFeedConfigs().Where(feed => EnabledOnDBSource(feed) && EnabledOnUser(feed)).ToList();

            enabledFeeds.ForEach(feed => { feed.Enabled = true; });
            return enabledFeeds;
        }

        private static bool EnabledOnDBSource(ODataFeedConfig feed)
        {
            // A feed counts as enabled when ExtensionConfig lists an OData feed service with the
            // same name for the current user's DBSource. The == comparison is case-sensitive.
            return
                ExtensionConfig.Current.GetAllRestODataFeedServices(UserContext.Current.DatabaseInfo.DBSource)
                    .Exists(enabledFeed => enabledFeed.Name == feed.FeedName);
        }

        private static bool EnabledOnUser(ODataFeedConfig feed)
        {
            // With no users configured, the feed is open to everyone. Otherwise the current user
            // must appear in the list, matched case-sensitively.
            var enabledUsers = ExtensionConfig.Current.GetODataFeedUsers(feed.FeedName);

            if (enabledUsers.Any())
            {
                return enabledUsers.Exists(enabledUser => enabledUser.UserName == UserContext.Current.User);
            }

            return true;
        }

        public static bool IsRestCardServiceEnable(string dbSource, string cardName)
        {
            // A service counts as enabled whenever ExtensionConfig returns an entry for that
            // database source and name.
            return ExtensionConfig.Current.GetRestCardService(dbSource, cardName) != null;
        }
        public static bool IsRestReportServiceEnable(string dbSource, string reportName)
        {
            return ExtensionConfig.Current.GetRestReportService(dbSource, reportName) != null;
        }
        public static bool IsRestEDIServiceEnable(string dbSource, string ediName)
        {
            return ExtensionConfig.Current.GetRestEDIService(dbSource, ediName) != null;
        }

        public static List<XmlRestODataFeedServicesEntity> GetAllODataFeedServices(string dbSource)
        {
            // Reads through the DAL, not through ExtensionConfig, which is what EnabledOnDBSource
            // uses.
            return CreateAppConfigDAL().GetAllRestODataFeedServices(dbSource);
        }

        public static XmlRestODataFeedServicesEntity GetODataFeedService(string dbSource, string feedName)
        {
            return CreateAppConfigDAL().GetRestODataFeedService(dbSource, feedName);
        }

        /// <summary>
        /// Notification status records are identified in these calls by a tenant id together with a
        /// notification name.
        /// </summary>
        public static List<ApplicationNotificationStatus> GetApplicationNotificationStatus(int idTenant)
        {
            return CreateAppConfigDAL().GetApplicationNotificationStatus(idTenant);
        }

        public static void SetApplicationNotificationStatus(ApplicationNotificationStatus appNotificationStatus)
        {
            CreateAppConfigDAL().SetApplicationNotificationStatus(appNotificationStatus);
        }

        public static void SetApplicationNotificationLastDate(int idTenant, string name, DateTime now)
        {
            CreateAppConfigDAL().SetApplicationNotificationLastDate(idTenant, name, now);
        }

        public static void CleanApplicationNotificationStatus(DateTime date)
        {
            CreateAppConfigDAL().CleanApplicationNotificationStatus(date);
        }

        public static List<ApplicationNotificationConfig> GetNotifications()
        {
            return CreateAppConfigDAL().GetNotifications();
        }

        public static void DeleteApplicationNotificationStatus(int idTenant, string name)
        {
            CreateAppConfigDAL().DeleteApplicationNotificationStatus(idTenant, name);
        }

        public static void SetSqlCommandLastDate(int idTenant, string commandName, DateTime now)
        {
            // Forwards to the DAL method named SetApplicationSqlCommandLastDate.
            CreateAppConfigDAL().SetApplicationSqlCommandLastDate(idTenant, commandName, now);
        }

        public static void CleanSqlCommandStatus(DateTime date)
        {
            CreateAppConfigDAL().CleanSqlCommandStatus(date);
        }

        public static SqlCommandStatusConfig GetSqlCommandStatus(int idTenant, string commandName)
        {
            return CreateAppConfigDAL().GetSqlCommandStatus(idTenant, commandName);
        }

        public static List<SqlCommandConfig> GetSqlCommands(bool onlyActiveOnes = false)
        {
            return CreateAppConfigDAL().GetSqlCommands(onlyActiveOnes);
        }

        public static void DeleteSqlCommandStatus(int idTenant, string commandName)
        {
            CreateAppConfigDAL().DeleteSqlCommandStatus(idTenant, commandName);
        }
        public static void SetSqlCommandStatus(SqlCommandStatusConfig sqlCommandStatus)
        {
            CreateAppConfigDAL().SetSqlCommandStatus(sqlCommandStatus);
        }
        public static void SetExecutableLastDate(int idTenant, string commandName, DateTime now)
        {
            CreateAppConfigDAL().SetExecutableLastDate(idTenant, commandName, now);
        }
        public static void CleanExecutablesStatus(DateTime date)
        {
            CreateAppConfigDAL().CleanExecutablesStatus(date);
        }

        public static List<ExecutableConfig> GetExecutables()
        {
            return CreateAppConfigDAL().GetExecutables();
        }

        public static ExecutableStatus GetExecutableStatus(int idTenant, string executableName)
        {
            return CreateAppConfigDAL().GetExecutableStatus(idTenant, executableName);
        }

        public static void DeleteExecutableStatus(int idTenant, string executableName)
        {
            CreateAppConfigDAL().DeleteExecutableStatus(idTenant, executableName);
        }
        public static void SetExecutableStatus(ExecutableStatus exeStatus)
        {
            CreateAppConfigDAL().SetExecutableStatus(exeStatus);
        }


        #endregion Notifications

        public static List<DealerFunctionality> GetDealerfunctionalities()
        {
            // Each DAL entity is cast to DealerFunctionality, and its name and Enabled flag are
            // copied into a new object. An empty source gives an empty list.
            List<XmlDealerFunctionalitiesEntity> dealerfunctionalities = CreateAppConfigDAL().GetDealerFunctionalities();

            List<DealerFunctionality> functionalities = new List<DealerFunctionality>();
            foreach (XmlDealerFunctionalitiesEntity dealerfunctionality in dealerfunctionalities)
            {
                functionalities.Add(new DealerFunctionality()
                {
                    FunctionalityName = ((DealerFunctionality)dealerfunctionality).FunctionalityName,
                    Enabled = ((DealerFunctionality)dealerfunctionality).Enabled
                });
            }

            return functionalities;
        }

        public static bool SavePivotSettings(string settingXml, string itemName, string layoutName, bool isDefault)
        {
            // All pivot layout calls are scoped to the current user from UserContextCore, so each
            // user reads and writes only their own layouts.
            return CreatePivotDataQuerySettingDAL().SavePivotSettings(settingXml, itemName, Core.UserContextCore.Current.User, layoutName, isDefault);
        }

        public static List<PivotDataQuerySetting> GetAllPivotSettings(string itemName)
        {
            return CreatePivotDataQuerySettingDAL().GetAllPivotSetting(itemName, Core.UserContextCore.Current.User);
        }

        public static bool DeletePivotSetting(string itemName, string layoutName)
        {
            return CreatePivotDataQuerySettingDAL().DeletePivotSetting(itemName, Core.UserContextCore.Current.User, layoutName);
        }

        public static bool MakePivotSettingDefault(string itemName, string layoutName)
        {
            return CreatePivotDataQuerySettingDAL().MakePivotSettingDefault(itemName, Core.UserContextCore.Current.User, layoutName);
        }

        /// <summary>
        /// Builds an upper-cased key from the item name, tenant id and DBSource, plus the user when
        /// one is given. For example item "Orders", tenant 3, source "main" and user "admin" give
        /// "ORDERS#3#MAIN#ADMIN". A null or empty user leaves the last part off.
        /// </summary>
        private static string GetCacheKey(string itemName, string user = null)
        {
            var result = (itemName + "#" + UserContextCore.Current.IdTenant.ToString() + "#" + UserContextCore.Current.DatabaseInfo.DBSource).ToUpper();
            if (!string.IsNullOrEmpty(user))
            {
                result += "#" + user.ToUpper();
            }

            return result;
        }
    }
}
