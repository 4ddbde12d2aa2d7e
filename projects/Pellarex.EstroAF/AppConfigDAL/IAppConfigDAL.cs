/*
 * Declares the contract for reading and writing application configuration and per-user, per-tenant
 * state. It covers name-keyed lookups that each return a typed config object, and menu, user and
 * security reads keyed by user. It also groups set, get, clean and delete members for status rows,
 * logs, notifications, jobs, dashboards, export schemas and tenants. The interface holds no state
 * itself, so any caching or required call order belongs to an implementation. ClearCache is the
 * only member that exposes such behaviour by name. Many members take an explicit idTenant or
 * dbSource, so the caller must supply that scope.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System.Data;

namespace Pellarex.EstroAF.AppConfigDAL
{
    public interface IAppConfigDAL
    {
        /// <summary>
        /// Each Get...Config(string itemName) member maps one item name to one config object of the
        /// matching kind; what an unknown name yields is left to the implementation.
        /// </summary>
        CardConfig GetCardConfig(string itemName);
        CardEngineConfig GetCardEngineConfig(string itemName);
        /// <summary>
        /// fromCode is optional and defaults to false, so callers that pass only itemName get the
        /// default path.
        /// </summary>
        DataListConfig GetDataListConfig(string itemName, bool fromCode = false);
        ReportConfig GetReportConfig(string itemName);
        ActionViewConfig GetActionViewConfig(string itemName);
        DataViewConfig GetDataViewConfig(string itemName);
        ModalConfig GetModalConfig(string itemName);
        ActiveCardConfig GetActiveCardConfig(string itemName);
        WizardConfig GetWizardConfig(string itemName);
        /// <summary>
        /// Keyed by a query name rather than an item name, as is GetAutoCompleteConfig.
        /// </summary>
        EngineSqlConfig GetEngineSqlConfig(string queryName);
        CodeConfig GetCodeConfig(string name);
        /// <summary>
        /// Returns every code config in one list, where GetCodeConfig returns one by name.
        /// </summary>
        List<CodeConfig> GetAllCodeConfig();
        EDIConfig GetEDIConfig(string entityName);
        AutoCompleteConfig GetAutoCompleteConfig(string queryName);
        /// <summary>
        /// Returns void and takes the key object itself, so any result can only come back through
        /// the passed SearchKeyInfo.
        /// </summary>
        void FillSearchKey(SearchKeyInfo key);
        List<AvailableCodeView> GetAvailableCodeView();
        /// <summary>
        /// Takes the interface type, so any host config implementing IWidgetHostConfig can be
        /// passed; like FillSearchKey it returns nothing.
        /// </summary>
        void FillMissingWidgetInfo(IWidgetHostConfig config);
        XmlImportExportConfig GetXmlImportExportConfig(string itemName);
        DMSConfig GetDMSConfig(string itemName);
        CodeWindowConfig GetCodeWindowConfig(string itemName);
        HierarchyConfig GetHierarchyConfig(string itemName);
        List<RestUserPropertyOrder> GetRestCardPropertyOrder(string itemName);
        List<RestCardPropertyExcluded> GetRestCardPropertyExcluded(string itemName);

        /// <summary>
        /// Only onlyFolder has a default (false); the other four arguments must always be given.
        /// </summary>
        List<MenuItemConfig> GetMenuTree(
            string parentFolder,
            string user,
            bool allCustomItems,
            string dbsource,
            bool onlyFolder = false);
        MenuItemConfig GetMenuItem(string item, string user);
        List<AreaInfo> GetMenuMainFolders();
        /// <summary>
        /// Scoped by both tenant id and item name, whereas the menu reads above take a user but no
        /// tenant.
        /// </summary>
        List<AreaVisibility> GetAreaVisibility(int idTenant, string itemName);
        List<MenuOptionInfo> GetMenuOptions();
        /// <summary>
        /// Add and Remove take a whole MenuItemConfig, while ReadMyMenuItems returns only strings,
        /// so a caller that needs configs must look them up again.
        /// </summary>
        void AddToMyMenu(MenuItemConfig menuItem);

        void RemoveFromMyMenu(MenuItemConfig menuItem);
        List<string> ReadMyMenuItems();

        string GetMenuItemArea(string itemName);

        List<MenuItemConfig> MenuReadModalItems();
        List<TemplateEntity> GetTemplates(string itemName, TemplateType type);
        bool HasTemplate(string itemName, ItemType itemType);
        List<NavigatorNewItemShortcut> GetShortcuts();
        List<MenuItemTimeout> GetAllMenuItemTimeout();
        /// <summary>
        /// Takes no arguments, so it cannot target one item: whatever it clears, it clears as a
        /// whole.
        /// </summary>
        void ClearCache();
        WSConfig GetWSConfig(string serviceName);
        List<UserPostit> GetUserPostit(string user);
        void UpdateUserPostit(UserPostit userPostit);
        /// <summary>
        /// allReminder has no default and must be passed on every call.
        /// </summary>
        List<UserReminder> GetUserReminder(string user, bool allReminder);
        void UpdateUserReminder(UserReminder userReminder);
        /// <summary>
        /// Unlike the void update members around it, this returns a list of UserReminder.
        /// </summary>
        List<UserReminder> DeleteExpiredUserReminder(string user);
        List<UserFeed> GetUserFeed(string user);
        void UserUpdateFeed(UserFeed userFeed);
        List<DatabaseInfo> GetDBSources(int idTenant);
        DatabaseInfo GetDBSource(string dbSource, int idTenant);
        List<UserEntity> GetUsers();
        string GetUserPassword(string user, int idTenant);
        List<GroupEntity> GetUserGroups(string user);
        List<GroupEntity> GetGroups();
        List<AreaSecurity> GetUserAreaSecurity(string user);
        List<MenuSecurity> GetUserMenuSecurity(string user);
        Rights GetUserSecurity(string user);
        string GetCloudUserPassword(string user, string cloudUser);
        List<UserPropertyEntity> GetUserProperty(string user, string dbSource);
        void UpdateUser(UserEntity user);
        List<DatabaseInfo> GetUserDbSources(string user);
        UserEntity GetUser(string user, int idTenant);
        string GetUserTFAKey(int idTenant, string user);
        /// <summary>
        /// Int32 is the same type as the int used for idTenant elsewhere; returns a TFAConfig
        /// rather than a plain bool.
        /// </summary>
        TFAConfig LoginRequiresTFA(Int32 idTenant, string user, string clientName);
        /// <summary>
        /// These three members take no user or tenant, unlike DisableTFA and GetUserTFAKey, so the
        /// signature does not say whose account they act on.
        /// </summary>
        void RegisterAuthenticatedMachine();
        string SetupTFA();
        void EnableTFA();
        void DisableTFA(int idTenant, string user);
        /// <summary>
        /// Returns an untyped DataTable, unlike the typed lists used almost everywhere else, so
        /// callers read columns by name or index.
        /// </summary>
        DataTable GetModuleInfo();
        List<FunctionalityEntity> GetDBSourceFunctionality(string dbSource);
        /// <summary>
        /// forceUpdate defaults to false.
        /// </summary>
        void SyncModuleInfo(bool forceUpdate = false);
        WidgetConfig GetWidgetConfig(string itemName);
        List<WidgetConfig> GetWidgetGallery(string itemName);
        List<string> GetDefaultWidgets(string itemName);
        /// <summary>
        /// message is optional and defaults to null; the six arguments before it are required.
        /// </summary>
        void UpdateLogUsers(int idTenant, string userName, string dbSource, bool success, string ipAddress, string clientName, string message = null);
        /// <summary>
        /// Each Clean... member for logs takes only a tenant id, so it cannot target a single user
        /// or database source.
        /// </summary>
        void CleanLogUsers(int idTenant);
        /// <summary>
        /// serviceType and actionType are passed as plain ints, not enums.
        /// </summary>
        void UpdateLogServices(int idTenant, string userName, string dbSource, string itemName,  string pkValue,int serviceType, int actionType);
        void CleanLogServices(int idTenant);
        string GetLocaleMessage(int idMessage);
        DataLayerConfig GetDataLayerConfig(string dalName);
        ParameterEntity GetParameter(int idTenant);
        void SetParameter(ParameterEntity entity);
        TenantDeploymentEntity GetTenant(int idTenant);
        List<TenantDeploymentEntity> GetAllTenants();
        List<TenantDeploymentEntity> GetAllActiveTenants();
        void SetFixToUpdate(AutomaticUpdatesEntity automaticUpdateEntity);
        AutomaticUpdatesEntity GetAutomaticUpdate(int idTenant);
        /// <summary>
        /// Takes no tenant id, unlike SetFixToUpdate and GetAutomaticUpdate.
        /// </summary>
        void AutomaticUpdateInstalled();
        UIUserSettings GetUIUserSettings(string userName, int idTenant);
        void SetUIUserSettings(UIUserSettings settings);
        List<AreaInfo> GetDashboardArea();
        List<DashboardConfig> GetDashboardConfig(string codArea);
        DashboardPartConfig GetDashboardPartConfig(string idPart);
        List<DashboardPartConfig> GetAllDashboardParts();
        List<DashboardConfig> GetUserDashboardConfig();
        /// <summary>
        /// Save and Rename return a ResultEntity, while DeleteUserDashboard reports only a bool.
        /// </summary>
        ResultEntity SaveUserDashboardConfig(DashboardConfig config);
        bool DeleteUserDashboard(int idDashboard);
        ResultEntity RenameDashboard(DashboardConfig config);
        List<JobEntity> ReadJobs();
        /// <summary>
        /// UpdateJobs takes a batch and UpdateJob a single entity.
        /// </summary>
        void UpdateJobs(List<JobEntity> jobList);
        void UpdateJob(JobEntity job);
        /// <summary>
        /// The delay is given in milliseconds.
        /// </summary>
        void UpdateWatchDog(int timerDelayMilliSec);
        void VerifyAgentIsAlive();
        Boolean IsEmailServiceActive();
        Boolean IsAgentActive();
        /// <summary>
        /// Returns an int, while InsertNotificationUser takes the entity plus the receiver names.
        /// </summary>
        int InsertNotification(NotificationEntity entity);
        List<NotificationUserEntity> GetUserNotifications();
        void CleanNotification(int idTenant);
        /// <summary>
        /// Both dismiss members return a list rather than void, so the caller gets notifications
        /// back in the same call.
        /// </summary>
        List<NotificationUserEntity> DismissNotification(NotificationUserEntity notification);
        List<NotificationUserEntity> DismissAllNotification();
        void InsertNotificationUser(NotificationEntity entity, List<string> notificationReceivers);
        /// <summary>
        /// canRaiseException is optional and defaults to true.
        /// </summary>
        void SetUpdatingFlag(int idTenant, string dbSource, bool updating, bool canRaiseException = true);
        void SaveServerError(string service, string operationName, Exception ex);
        void SaveClientError(List<ClientErrorEntity> clientErrors);
        ODataFeedConfig GetODataFeedConfig(string feedName);
        List<ODataFeedConfig> GetAllODataFeedConfigs();
        List<XmlRestODataFeedServicesEntity> GetAllRestODataFeedServices(string dbSource);
        XmlRestODataFeedServicesEntity GetRestODataFeedService(string dbSource, string feedName);
        List<ApplicationNotificationStatus> GetApplicationNotificationStatus(int idTenant);
        void SetApplicationNotificationStatus(ApplicationNotificationStatus appNotificationStatus);
        void SetApplicationNotificationLastDate(int idTenant, string name, DateTime now);
        /// <summary>
        /// The Clean... status members take only a cutoff date and no tenant id.
        /// </summary>
        void CleanApplicationNotificationStatus(DateTime date);
        List<ApplicationNotificationConfig> GetNotifications();
        void DeleteApplicationNotificationStatus(int idTenant, string name);
        /// <summary>
        /// SQL command status uses the same set-date, clean, get, delete and set pattern as the
        /// application notification members above and the executable members below.
        /// </summary>
        void SetApplicationSqlCommandLastDate(int idTenant, string commandName, DateTime now);
        void CleanSqlCommandStatus(DateTime date);
        SqlCommandStatusConfig GetSqlCommandStatus(int idTenant, string commandName);
        /// <summary>
        /// onlyActiveOnes defaults to false.
        /// </summary>
        List<SqlCommandConfig> GetSqlCommands(bool onlyActiveOnes = false);
        void DeleteSqlCommandStatus(int idTenant, string commandName);
        void SetSqlCommandStatus(SqlCommandStatusConfig sqlCommandStatus);
        void SetExecutableLastDate(int idTenant, string executableName, DateTime now);
        void CleanExecutablesStatus(DateTime date);
        List<ExecutableConfig> GetExecutables();
        ExecutableStatus GetExecutableStatus(int idTenant, string executableName);
        void DeleteExecutableStatus(int idTenant, string executableName);
        void SetExecutableStatus(ExecutableStatus exeStatus);
        List<XmlDealerFunctionalitiesEntity> GetDealerFunctionalities();
        List<ReportScheduleEntity> GetAllReportSchedules();
        List<ReportScheduleEntity> GetReportSchedules(string reportItemName);
        SchemaDefaultInfos GetExportSchemaDefaultInfos(string itemName);
        /// <summary>
        /// checkSchemaName has no default, and the outcome comes back as a ResultEntity.
        /// </summary>
        ResultEntity SaveExportSchema(string itemName, string schemaName, List<ExportProperty> schema,
            bool checkSchemaName);
        List<ExportProperty> ReadExportSchema(string itemName, string schemaName);
        List<string> ReadExportSchemaNames(string itemName);
        XMLDALConfig GetXMLDALConfig(string itemName);
        void DeleteExportSchema(string itemName, string schemaName);
        List<MenuItemConfig> ConfiguratorReadMenuTree(string user, bool allNodes);
        /// <summary>
        /// Create and update both take the license as a raw byte array together with the tenant id.
        /// </summary>
        void CreateNewTenant(byte[] licenseData, int idTenant);
        void UpdateTenant(byte[] licenseData, int idTenant);
        void DeleteTenant(int idTenant);
        /// <summary>
        /// isConfig is required and selects which set of pending migrations is requested.
        /// </summary>
        List<DBMigrationEntity> GetPendingDBMigrations(bool isConfig);
    }
}
