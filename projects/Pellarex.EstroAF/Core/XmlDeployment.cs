/*
 * Carries deployment content as one typed list per kind of configuration item, plus an Info object
 * and the Packages list. Every property starts as a new object or an empty list, so a freshly
 * built instance can be filled with Add and enumerated without null checks. A setter can still
 * replace any of them, null included. The class holds no logic; it is a container that its users
 * fill and read.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class XmlDeployment
    {
        /// <summary>
        /// Created with the instance, so its members can be set directly without assigning Info
        /// first.
        /// </summary>
        public XmlDeploymentInfo Info { get; set; } = new XmlDeploymentInfo();

        public List<XmlMenuItemTimeoutEntity> Timeouts { get; set; } = new List<XmlMenuItemTimeoutEntity>();

        public List<XmlAreaEntity> Areas { get; set; } = new List<XmlAreaEntity>();

        public List<XmlMenuItemEntity> MenuItems { get; set; } = new List<XmlMenuItemEntity>();

        public List<XmlRibbonCommandEntity> Ribbons { get; set; } = new List<XmlRibbonCommandEntity>();

        public List<XmlViewInfoEntity> ViewInfos { get; set; } = new List<XmlViewInfoEntity>();

        public List<XmlViewSlavesEntity> ViewSlaves { get; set; } = new List<XmlViewSlavesEntity>();

        public List<XmlUIExtensionsEntity> UIExtensions { get; set; } = new List<XmlUIExtensionsEntity>();

        public List<XmlUIExtensionsControlsEntity> UIExtensionControls { get; set; } = new List<XmlUIExtensionsControlsEntity>();

        public List<XmlEntityExtensionsEntity> EntityExtensions { get; set; } = new List<XmlEntityExtensionsEntity>();

        public List<XmlDataListInfoEntity> DataListInfos { get; set; } = new List<XmlDataListInfoEntity>();

        public List<XmlDataListStandardPositionEntity> DataListStandardPositions { get; set; } = new List<XmlDataListStandardPositionEntity>();

        public List<XmlReportFilesEntity> ReportFiles { get; set; } = new List<XmlReportFilesEntity>();

        public List<XmlReportDefaultEntity> ReportDefault { get; set; } = new List<XmlReportDefaultEntity>();

        /// <summary>
        /// Uses the same element type as DataListInfos, but ESCode entries are kept in their own
        /// list.
        /// </summary>
        public List<XmlDataListInfoEntity> ESCodeDataListInfo { get; set; } = new List<XmlDataListInfoEntity>();

        /// <summary>
        /// Holds field browser key entities for the ESCode side, next to ESCodeDataListInfo.
        /// </summary>
        public List<XmlFieldBrowserKeysEntity> ESCodeFieldBrowsers { get; set; } = new List<XmlFieldBrowserKeysEntity>();

        public List<XmlDataqueryEntity> Dataqueries { get; set; } = new List<XmlDataqueryEntity>();

        public List<XmlDataQueryFilterEntity> DataqueryFilters { get; set; } = new List<XmlDataQueryFilterEntity>();

        public List<XmlPivotDataqueryEntity> PivotDataqueries { get; set; } = new List<XmlPivotDataqueryEntity>();

        /// <summary>
        /// Shares XmlDataQueryFilterEntity with DataqueryFilters; pivot filters stay apart from the
        /// ordinary dataquery filters.
        /// </summary>
        public List<XmlDataQueryFilterEntity> PivotDataqueryFilters { get; set; } = new List<XmlDataQueryFilterEntity>();

        public List<XmlExcelDataQueryEntity> ExcelDataQuery { get; set; } = new List<XmlExcelDataQueryEntity>();

        public List<XmlExcelDataQueryFilterEntity> ExcelDataQueryFilters { get; set; } = new List<XmlExcelDataQueryFilterEntity>();

        public List<XmlEntityDataInfoEntity> EntityDataInfos { get; set; } = new List<XmlEntityDataInfoEntity>();

        /// <summary>
        /// Same element type as EntityExtensions, held in a separate list under the EDI prefix.
        /// </summary>
        public List<XmlEntityExtensionsEntity> EDIEntityExtensions { get; set; } = new List<XmlEntityExtensionsEntity>();

        public List<XmlEngineSqlEntity> EngineSql { get; set; } = new List<XmlEngineSqlEntity>();

        /// <summary>
        /// Uses its own entity type rather than the one in EngineSql, so override rows are not
        /// mixed with the base rows.
        /// </summary>
        public List<XmlEngineSqlOverrideEntity> EngineSqlOverride { get; set; } = new List<XmlEngineSqlOverrideEntity>();

        public List<XmlWidgetMenuItemsEntity> WidgetMenuItems { get; set; } = new List<XmlWidgetMenuItemsEntity>();

        /// <summary>
        /// Holds XmlWidgetMenuItemLinksEntity entries, kept separate from WidgetMenuItems; the
        /// property is named WidgetLiks.
        /// </summary>
        public List<XmlWidgetMenuItemLinksEntity> WidgetLiks { get; set; } = new List<XmlWidgetMenuItemLinksEntity>();

        public List<XmlNavigatorShortcutsEntity> NavigatorShortcuts { get; set; } = new List<XmlNavigatorShortcutsEntity>();

        public List<XmlDashboardPartsEntity> DashboardParts { get; set; } = new List<XmlDashboardPartsEntity>();

        public List<XmlODataFeedEntity> ODataFeeds { get; set; } = new List<XmlODataFeedEntity>();

        public List<XmlODataFeedUserEntity> ODataFeedUsers { get; set; } = new List<XmlODataFeedUserEntity>();

        public List<XmlDataLayerEntity> DataLayers { get; set; } = new List<XmlDataLayerEntity>();

        public List<XmlWSConfigEntity> WSConfigs { get; set; } = new List<XmlWSConfigEntity>();

        public List<XmlLocaleMessageEntity> LocaleMessages { get; set; } = new List<XmlLocaleMessageEntity>();

        /// <summary>
        /// This list and the three after it each hold one kind of Rest service entry (card, report,
        /// EDI, OData feed), each with its own entity type.
        /// </summary>
        public List<XmlRestCardServicesEntity> RestCardServices { get; set; } = new List<XmlRestCardServicesEntity>();

        public List<XmlRestReportServicesEntity> RestReportServices { get; set; } = new List<XmlRestReportServicesEntity>();

        public List<XmlRestEDIServicesEntity> RestEdiServices { get; set; } = new List<XmlRestEDIServicesEntity>();

        public List<XmlRestODataFeedServicesEntity> RestOdataServices { get; set; } = new List<XmlRestODataFeedServicesEntity>();

        public List<XmlApplicationNotificationEntity> Notifications { get; set; } = new List<XmlApplicationNotificationEntity>();

        public List<XmlSqlCommandsEntity> SqlCommands { get; set; } = new List<XmlSqlCommandsEntity>();

        public List<XmlExecutablesEntity> Executables { get; set; } = new List<XmlExecutablesEntity>();


        public List<XmlDealerFunctionalitiesEntity> DealerFunctionalities { get; set; } = new List<XmlDealerFunctionalitiesEntity>();


        // gestione package per la lettura degli xml di configurazione dentro ogni package
        public List<XmlPackageEntity> Packages { get; set; } = new List<XmlPackageEntity>();
    }
}
