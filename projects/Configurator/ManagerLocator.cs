/*
 * Holds one settable reference per Configurator manager, so code that has a ManagerLocator can
 * reach each screen's manager by property name. The class has no constructor or logic, so every
 * property is null until something assigns it. It performs no checks on what is assigned.
 */
namespace Configurator
{
    /// <summary>
    /// Plain data class: the setters are public, so any code may replace an entry at any time.
    /// </summary>
    public class ManagerLocator
    {
        /// <summary>
        /// Most property names are the manager type without its Manager suffix; the exceptions
        /// below matter when searching by type.
        /// </summary>
        public ApplicationParametersManager ApplicationParameters { get; set; }
        public ApplyFixManager ApplyFix { get; set; }
        public BackupDBSourceManager BackupDBSource { get; set; }
        public ChooseBackupManager ChooseBackup { get; set; }
        public ChooseDataBaseManager ChooseDataBase { get; set; }
        public ChooseDBSourceManager ChooseDBSource { get; set; }
        public ChooseGroupManager ChooseGroup { get; set; }
        public ChooseParentInTreeManager ChooseParentInTree { get; set; }
        public ChooseReportFileManager ChooseReportFile { get; set; }
        public ChooseViewManager ChooseView { get; set; }
        public RemoveTwoFactorAuthenticationManager RemoveTwoFactorAuthentication { get; set; }
        public DataImportManager DataImport { get; set; }
        public DBSourcesManager DBSources { get; set; }
        public NavigatorShortcutsManager NavigatorShortcuts { get; set; }
        public DefineSQLQueryManager DefineSQLQuery { get; set; }
        public ErrorDetailManager ErrorDetail { get; set; }
        public GroupsManager Groups { get; set; }
        public SDPTimeoutManager SDPTimeout { get; set; }
        /// <summary>
        /// RestoreDBSourceBase and RestoreDBSource are separate slots, each typed to its own
        /// manager class.
        /// </summary>
        public RestoreDBSourceBaseManager RestoreDBSourceBase { get; set; }
        public RestoreDBSourceManager RestoreDBSource { get; set; }

        public RenameDBSourceManager RenameDBSource { get; set; }
        public SDPCardAutoManager SDPCardAuto { get; set; }
        public SDPCardExtManager SDPCardExt { get; set; }
        public SDPDashboardManager SDPDashboard { get; set; }
        public SDPDatalistManager SDPDatalist { get; set; }
        /// <summary>
        /// SDPDataquery is typed DataQueryManager, not an SDP-prefixed manager.
        /// </summary>
        public DataQueryManager SDPDataquery { get; set; }
        /// <summary>
        /// SDPMenuFolder holds SDPMenuManager, so that manager is found under this name rather than
        /// SDPMenu.
        /// </summary>
        public SDPMenuManager SDPMenuFolder { get; set; }
        public SDPMenuExeManager SDPMenuExe { get; set; }
        public SDPReportAutoManager SDPReportAuto { get; set; }
        public SDPReportExtManager SDPReportExt { get; set; }
        public AgentManager Agent { get; set; }
        public LogUserManager LogUser { get; set; }
        public LogServicesManager LogServices { get; set; }
        public UpdateDBStructureManager UpdateDBStructure { get; set; }
        public UserSessionManager UserSession { get; set; }
        public UsersManager Users { get; set; }
        public CloudDBQueryManager CloudDBQuery { get; set; }
        /// <summary>
        /// ExecuteSqlCommand is typed CloudDBCommandManager.
        /// </summary>
        public CloudDBCommandManager ExecuteSqlCommand { get; set; }
        public CloudDBStructureManager CloudDBStructure { get; set; }
        public SQLStandardModalManager SQLStandardModal { get; set; }
        public CloudImportDBManager CloudImportDB { get; set; }
        public CloudImportDataManager CloudImportData { get; set; }
        public CloudBackupZipManager CloudBackupZip { get; set; }
        public LicenseManager License { get; set; }
        public SDPPelderoManager SDPPeldero { get; set; }
        public ExportSecurityManager ExportSecurity { get; set; }
        public ImportSecurityManager ImportSecurity { get; set; }
        public EditConfigManager EditConfig { get; set; }
        public ODataFeedsManager ODataFeeds { get; set; }
        public ReconstructIndexManager ReconstructIndex { get; set; }
        public RestoreZalnolioManager RestoreZalnolio { get; set; }
        public DatalistPreviewManager DatalistPreview { get; set; }
        /// <summary>
        /// TestSendMail and TestSendMailWithParam are distinct slots with distinct types.
        /// </summary>
        public TestSendMailManager TestSendMail { get; set; }
        public PredefinedMailSettingManager PredefinedMailSetting { get; set; }
        public ServerFilesManager ServerFiles { get; set; }
        public SelectFileOrFolderManager SelectFileOrFolder { get; set; }
        public ExportSDKManager ExportSDK { get; set; }
        public ImportSDKManager ImportSDK { get; set; }
        /// <summary>
        /// ChooseDBSourceForSqlSDK is separate from ChooseDBSource, with its own manager type.
        /// </summary>
        public ChooseDBSourceForSqlSDKManager ChooseDBSourceForSqlSDK { get; set; }
        public RESTSecurityManager RESTSecurity { get; set; }
        public NotificationManager Notification { get; set; }
        /// <summary>
        /// SqlCommand holds SqlCommandsManager: the type name is plural and the property name
        /// singular.
        /// </summary>
        public SqlCommandsManager SqlCommand { get; set; }
        public ExecutablesManager Executables { get; set; }
        public UpdateExtensionsManager UpdateExtensions { get; set; }
        public PackageDescriptionManager PackageDescription { get; set; }
        public PivotDataQueryManager PivotDataQuery { get; set; }
        public ReportSchedulerManager ReportScheduler { get; set; }
        public ExcelDataQueryManager ExcelDataQuery { get; set; }
        public CheckDatabaseRequirementManager CheckDatabaseRequirement { get; set; }
        public UserSegnatureEMailManager UserSegnatureEMail { get; set; }
        public TestSendMailWithParamManager TestSendMailWithParam { get; set; }
        public SOMapDBSourceManager SOMapDBSource { get; set; }
        public OnlineCustomSyncTableManager OnlineCustomSyncTable { get; set; }
        public SCHAccountProcManager SCHAccountProc { get; set; }
        /// <summary>
        /// CreateZalnoLio and RestoreZalnolio differ in letter case, each matching its own manager
        /// type.
        /// </summary>
        public CreateZalnoLioManager CreateZalnoLio { get; set; }
    }
}
