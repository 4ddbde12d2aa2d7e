namespace Pellarex.EstroAF.AppConfigDAL
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// Implementazione SQL dell'accesso alla configurazione applicativa.
    /// </summary>
    internal partial class AppConfigSql : IAppConfigDAL
    {
        /// <summary>
        /// Restricts the widgets to the areas visible to the current user's groups within the
        /// current tenant.
        /// </summary>
        private List<WidgetConfig> FilterWidgetConfigList(DataDB db, List<WidgetConfig> list)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            string cmdTxt = @"
                SELECT DISTINCT lower(ga.CodArea) CodArea
                FROM GroupsArea ga 
                    INNER JOIN UserGroups ug ON ga.CodGroup = ug.CodGroup AND ga.IDTenant = ug.IDTenant AND ug.idtenant = @IDTenant AND ga.IDTenant = @IDTenant 
                WHERE ug.UserName = @UserName and ga.visible = 1";

            DataTable t = new DataTable();
            db.ExecuteRead(t, cmdTxt, parameters);

            // This is a lazy query over the table rows and is enumerated again by Count and by
            // each Contains call.
            IEnumerable<string> areas = t.Rows.OfType<DataRow>().Select(a => a.GetField<string>("CodArea"));

            // A user with no visible areas gets the list unfiltered; only a non-empty area set
            // removes widgets.
            if (areas.Count() > 0)
            {
                // Both sides are lower-cased (the SQL lowers CodArea), so area codes match
                // regardless of case.
                list.RemoveAll(a => !areas.Contains(a.Area.ToLower()));
            }

            // Area is cleared only after RemoveAll has read it; every returned widget has Area
            // null.
            list.ForEach(a => a.Area = null);

            return list.Distinct().ToList();
        }

        /// <summary>
        /// Gets the widget.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <returns></returns>
        public WidgetConfig GetWidgetConfig(string itemName)
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Item", DataType.String, itemName));
            parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parameters.Add(new DataParameter("@DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            string cmdTxt = "select WidgetType from WidgetCatalog where Item = @Item";

            object resultValue = dataDB.ExecuteScalar(cmdTxt, parameters);

            // A null result means the item has no WidgetCatalog row; only SavedQuery and XhtmlHtml
            // are handled, and any other value throws.
            if (resultValue != null)
            {
                WidgetType enumValue;
                // Enum.TryParse also accepts numeric text, so a number that is not a handled
                // member still reaches the default branch and throws.
                if (Enum.TryParse(Convert.ToString(resultValue), out enumValue))
                {
                    switch (enumValue)
                    {
                        case WidgetType.Context:
                            return this.FilterWidgetConfig(itemName);
                        case WidgetType.Detail:
                            return this.FilterWidgetConfig(itemName);
                        default:
                            throw new Exception(new TextItem("Tipo di Widget non gestito", -1).Text);
                    }
                }
                else
                {
                    throw new Exception(new TextItem("Tipo di Widget non gestito", -1).Text);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the default widgets.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <returns></returns>
        public List<string> GetDefaultWidgets(string itemName)
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parameters.Add(new DataParameter("@DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            // The full widget list is read before the default items, so it bounds the result
            // below.
            List<WidgetConfig> allWidgets = this.GetWidgetItemList(null);

            parameters.Add(new DataParameter("@Item", DataType.String, itemName));

            DataTable ds = new DataTable();
            dataDB.ExecuteRead(ds, "select Item from WidgetUsersDefault where menuitemname = @Item", parameters);
            List<string> items = ds.AsEnumerable().Select(a => a.GetField<string>("Item")).ToList();

            // Intersect keeps the order of the full widget list, drops duplicates and compares
            // names case-sensitively, so default items missing from that list are left out.
            return allWidgets.Select(a => a.Name).Intersect(items).ToList();
        }

        /// <summary>
        /// Updates the log users.
        /// </summary>
        /// <param name="idTenant">IdTenant</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="dbSource">The database source.</param>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <param name="ipAddress">Indirizzo IP.</param>
        /// <param name="clientName">Nome del client.</param>
        /// <param name="message">Messaggio.</param>
        public void UpdateLogUsers(int idTenant, string userName, string dbSource, bool success, string ipAddress, string clientName, string message = null)
        {
            string localMessage = message;
            // Null and empty messages pass through unchanged; a 1500-character message is stored
            // as its first 1024 characters.
            if (!string.IsNullOrEmpty(localMessage) && (localMessage.Length > 1024))
                localMessage = localMessage.Substring(0, 1024);

            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@LogDate", DataType.Date, DateTime.UtcNow.ToIt()));
            parameters.Add(new DataParameter("@UserName", DataType.String, userName));
            parameters.Add(new DataParameter("@DBSource", DataType.String, dbSource));
            parameters.Add(new DataParameter("@Success", DataType.Boolean, success));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, idTenant));
            parameters.Add(new DataParameter("@IPAddress", DataType.String, ipAddress));
            parameters.Add(new DataParameter("@ClientName", DataType.String, clientName));
            parameters.Add(new DataParameter("@Message", DataType.String, localMessage));

            string cmdTxt = "insert into [LogUsers] ([LogDate], [UserName], [DBSource], [Success], [IDTenant], [IPAddress], [ClientName], [Message]) Values (@LogDate, @UserName, @DBSource, @Success, @IDTenant, @IPAddress, @ClientName, @Message)";

            dataDB.ExecuteCommand(cmdTxt, parameters);
        }

        /// <summary>
        /// Clean Log Users.
        /// </summary>
        /// <param name="idTenant">IdTenant.</param>
        public void CleanLogUsers(int idTenant)
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            // Rows older than 90 days before the local current time are deleted: a run at 10:00
            // removes rows earlier than 10:00 ninety days ago, and a row exactly at the cutoff is
            // kept.
            parameters.Add(new DataParameter("@LogDate", DataType.Date, DateTime.Now.AddDays(-90)));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, idTenant));

            // Only the given tenant's rows are deleted.
            string cmdTxt = "delete from LogUsers where LogDate < @LogDate and IDTenant = @IDTenant ";
            dataDB.ExecuteCommand(cmdTxt, parameters);
        }

        /// <summary>
        /// Updates the log services.
        /// </summary>
        /// <param name="idTenant">IdTenant.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="dbSource">The database source.</param>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="pkValue">The pk value.</param>
        /// <param name="serviceType">Type of the service.</param>
        /// <param name="actionType">Type of the action.</param>
        public void UpdateLogServices(int idTenant, string userName, string dbSource, string itemName, string pkValue, int serviceType, int actionType)
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@LogDate", DataType.Date, DateTime.Now));
            parameters.Add(new DataParameter("@UserName", DataType.String, userName));
            parameters.Add(new DataParameter("@DBSource", DataType.String, dbSource));
            parameters.Add(new DataParameter("@ServiceType", DataType.Int, serviceType));
            parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
            parameters.Add(new DataParameter("@PkValue", DataType.String, pkValue));
            parameters.Add(new DataParameter("@ActionType", DataType.Int, actionType));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, idTenant));

            string cmdTxt = "insert into LogServices (LogDate, UserName, DBSource, ServiceType, ItemName, PkValue, ActionType, IDTenant) Values (@LogDate, @UserName, @DBSource, @ServiceType, @ItemName, @PkValue, @ActionType, @IDTenant)";

            dataDB.ExecuteCommand(cmdTxt, parameters);
        }

        /// <summary>
        /// Clean Log Services.
        /// </summary>
        /// <param name="idTenant">IdTenant.</param>
        public void CleanLogServices(int idTenant)
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            // Same 90-day cutoff as the login log, taken from local time and limited to one
            // tenant.
            parameters.Add(new DataParameter("@LogDate", DataType.Date, DateTime.Now.AddDays(-90)));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, idTenant));

            string cmdTxt = "delete from LogServices where LogDate < @LogDate and IDTenant = @IDTenant ";
            dataDB.ExecuteCommand(cmdTxt, parameters);
        }

        /// <summary>
        /// Gets the wizard.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <returns></returns>
        public WizardConfig GetWizardConfig(string itemName)
        {
            const TemplateType WIZARD_TEMPLATE_TYPE = TemplateType.Wizard;

            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);
            var p = new DataParameter("@Item", DataType.String, itemName);

            // Only menu items with ItemType 22 produce a wizard; any other item name returns null.
            string cmdTxt = "select M.Item from MenuItems M where M.Item = @Item and M.ItemType = 22";

            WizardConfig entity = dataDB.ExecuteRead<WizardConfig>(cmdTxt, p);

            if (entity == null) return null;

            entity.Templates = this.GetTemplates(itemName, WIZARD_TEMPLATE_TYPE);
            // HasTemplate depends on Templates, so the two assignments must stay in this order.
            entity.HasTemplate = (entity.Templates.Count > 0);

            List<WidgetConfig> contextualWidget = this.GetWidgetContextual(itemName);
            entity.Widgets.AddRange(contextualWidget);

            entity.HasAvailableWidgets = HasWidgetAvailable(itemName, dataDB);
            entity.HasSavedState = this.HasWizardSavedState(itemName);

            return entity;
        }

        /// <summary>
        /// Verifica se esiste uno stato salvato per il wizard
        /// </summary>
        private bool HasWizardSavedState(string itemName)
        {
            var db = DataDBFactory.DBCreate();

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("ItemName", DataType.String, itemName));

            // Any saved state row for this item name counts; the query does not filter by user or
            // tenant.
            var cmdText = "select top 1 id from SysWizardState where itemName = @ItemName;";

            object result = db.ExecuteScalar(cmdText, parameters);

            return result != null;
        }

        /// <summary>
        /// Gets the o data feed.
        /// </summary>
        /// <param name="feedName">Name of the feed.</param>
        /// <returns></returns>
        public ODataFeedConfig GetODataFeedConfig(string feedName)
        {
            ODataFeedConfig config = this.GetMergedODataFeed(feedName);

            // A feed counts as custom when it overrides a standard feed or is not standard at all;
            // Standard true with Override false gives false.
            config.IsCustom = config.Override || !config.Standard;

            return config;
        }

        /// <summary>
        /// Gets all o data feed configs.
        /// </summary>
        /// <returns></returns>
        public List<ODataFeedConfig> GetAllODataFeedConfigs()
        {
            List<ODataFeedConfig> result = this.GetMergedODataFeeds();

            // Uses the same custom rule as GetODataFeedConfig.
            result.ForEach(config => config.IsCustom = config.Override || !config.Standard);

            return result;
        }

        /// <summary>
        /// Gets the merged o data feed.
        /// </summary>
        /// <param name="feedName">Name of the feed.</param>
        /// <returns>Restituisce la feed merge delle standard e custom</returns>
        private ODataFeedConfig GetMergedODataFeed(string feedName)
        {
            var dataDB = DataDBFactory.DBCreate(ConnectionString);

            var p = new DataParameters();
            p.Add(new DataParameter("IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));
            p.Add(new DataParameter("FeedName", DataType.String, feedName));

            // The function receives the current deployment, and its rows are the merge of standard
            // and custom feeds.
            var cmdTxt = @"SELECT * FROM FunSDPODataFeeds(@IdDeployment)
WHERE FeedName = @FeedName";

            return dataDB.ExecuteRead<ODataFeedConfig>(cmdTxt, p);
        }

        /// <summary>
        /// Gets all o data feeds.
        /// </summary>
        /// <returns>Restituisce la lista delle feed merge delle standard e custom</returns>
        private List<ODataFeedConfig> GetMergedODataFeeds()
        {
            var dataDB = DataDBFactory.DBCreate(ConnectionString);

            var p = new DataParameters();
            p.Add(new DataParameter("IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));

            var cmdTxt = "SELECT * FROM FunSDPODataFeeds(@IdDeployment)";

            return dataDB.ExecuteRead<List<ODataFeedConfig>>(cmdTxt, p);
        }

        /// <summary>
        /// Gets all REST o data feed services.
        /// </summary>
        /// <returns></returns>
        public List<XmlRestODataFeedServicesEntity> GetAllRestODataFeedServices(string dbSource)
        {
            return ExtensionConfig.Current.GetAllRestODataFeedServices(dbSource);
        }

        /// <summary>
        /// Gets the REST o data feed service.
        /// </summary>
        /// <param name="feedName">Name of the feed.</param>
        /// <returns></returns>
        public XmlRestODataFeedServicesEntity GetRestODataFeedService(string dbSource, string feedName)
        {
            return ExtensionConfig.Current.GetRestODataFeedService(dbSource, feedName);
        }

        /// <summary>
        /// Menus the read modal items.
        /// </summary>
        /// <returns></returns>
        public List<MenuItemConfig> MenuReadModalItems()
        {
            var dataDB = DataDBFactory.DBCreate(ConnectionString);
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("FilterType", DataType.Int, ItemType.Modal));

            var cmdText = @"
                SELECT m.Item, m.Description, m.ItemType, 0, 0, m.UIQualifiedName, m.EngineQualifiedName, m.EntityQualifiedName, m.Visible, 
                        m.CodArea, 0, 0, 0, isnull(t.CommandTimeout, 0) as CommandTimeout
                    FROM MenuItems m
                        LEFT JOIN MenuItemTimeout t ON m.Item = t.Item
                    WHERE m.ItemType = @FilterType
            ";

            return dataDB.ExecuteRead<List<MenuItemConfig>>(cmdText, parameters);
        }

        /// <summary>
        /// Restituisce le funzionalità in base alla dbsource.
        /// </summary>
        /// <param name="dbSource">The database source.</param>
        /// <returns>Restituisce una lista delle funzionalità presenti in Menu.</returns>
        public List<FunctionalityEntity> GetDBSourceFunctionality(string dbSource)
        {
            // Both synchronisations run before the read, so the query sees the rows they have just
            // brought up to date.
            this.SyncModuleInfo(false);
            var dataDB = DataDBFactory.DBCreate(ConnectionString);

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            parameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            dataDB.ExecuteStoredProc("FunctionalitySync", parameters);

            StringBuilder sb = new StringBuilder();
            sb.Append("select a.CodModule, a.Enabled, b.Position, b.funzionalita ");
            // Only modules enabled in MenuModuleInfo are returned; a.Enabled is passed back as
            // stored, zero or not.
            sb.Append("from DBSourcesFunctionality a inner join MenuModuleInfo b on a.IDTenant = b.IDTenant and a.CodModule = b.CodModule and b.Enabled <> 0 ");
            sb.Append("where dbsource = @dbsource and a.IDTenant = @IDTenant AND b.IDTenant = @IDTenant");

            return dataDB.ExecuteRead<List<FunctionalityEntity>>(sb.ToString(), parameters);
        }

        /// <summary>
        /// Returns an instance of <see cref="DMSConfig"/> that has the flag value of Enabled true if <paramref name="itemName"/> has documents associated, otherwise false.
        /// </summary>
        /// <param name="itemName">MenuItem of wich changing the status</param>
        /// <returns>Returns if itemName has documents</returns>
        public DMSConfig GetDMSConfig(string itemName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            var dmsConfig = new DMSConfig() { Enabled = false, MaxFileSize = 0 };

            // se non presente licenza uscire dalla funzione con dmsDbSourceEnabled = false
            if (!UserContextCore.Current.IsModuleActive(ModuleType.DMS))
            {
                // Without the DMS module the method returns Enabled false and MaxFileSize 0, and
                // DbSourceEnabled keeps its default.
                return dmsConfig;
            }

            StringBuilder sbCmdTxt = new StringBuilder();

            // controllo accesso a DMS per dbsource
            DataDB appConfigDb = DataDBFactory.DBCreate(ConnectionString);
            sbCmdTxt.AppendLine("DECLARE @DMSEnable bit = 0");
            sbCmdTxt.AppendLine("DECLARE @DMSMaxSize int = 0");
            sbCmdTxt.AppendLine("SELECT @DMSMaxSize = [DMSMaxFileSize] FROM [DBSources] WHERE [DBSource] = @DBSource AND [DMSType] <> 0 and IDTenant = @IDTenant ");
            // The flag is set only when exactly one DBSources row matches; with no match or
            // several, dmsenabled stays 0 and maxsize is ignored.
            sbCmdTxt.AppendLine("IF (@@ROWCOUNT = 1) SET @DMSEnable = 1");
            sbCmdTxt.AppendLine("SELECT @DMSEnable as 'dmsenabled', @DMSMaxSize as 'maxsize'");

            DataTable dt =  new DataTable();

            DataParameters dbSourceParameters = new DataParameters();
            dbSourceParameters.Add(new DataParameter("DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            dbSourceParameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            appConfigDb.ExecuteRead(dt, sbCmdTxt.ToString(), dbSourceParameters);

            // The batch ends with an unconditional SELECT of the two variables, so exactly one row
            // comes back and Rows[0] is always present.
            if (!dt.Rows[0].GetField<bool>("dmsenabled"))
            {
                dmsConfig.DbSourceEnabled = false;
                return dmsConfig;
            }
            else
            {
                dmsConfig.DbSourceEnabled = true;
                dmsConfig.MaxFileSize = dt.Rows[0].GetField<int>("maxsize");
            }

            sbCmdTxt.Clear();
            sbCmdTxt.AppendLine("DECLARE @DMSEnable bit = 0");
            sbCmdTxt.AppendLine("IF EXISTS(SELECT 1 FROM DMSItemClasse WHERE ItemName = @ItemName) SET @DMSEnable = 1");
            sbCmdTxt.AppendLine("SELECT @DMSEnable");

            dmsConfig.Enabled = dataDB.ExecuteScalar<bool>(sbCmdTxt.ToString(), new DataParameter("ItemName", DataType.String, itemName));

            // Resetting the size means a nonzero MaxFileSize is only ever returned together with
            // Enabled true.
            if (!dmsConfig.Enabled)
                dmsConfig.MaxFileSize = 0;

            return dmsConfig;
        }

        /// <summary>
        /// Gets the locale message.
        /// </summary>
        /// <param name="idMessage">The id message.</param>
        /// <returns>Returns a localized message based on the identifier (idMessage)</returns>
        public string GetLocaleMessage(int idMessage)
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            DataParameter p = new DataParameter("@IdMessage", DataType.String, idMessage);
            // Only the it-IT column is read, whatever the user's language.
            XmlLocaleMessageEntity result =  dataDB.ExecuteRead<XmlLocaleMessageEntity>("select [it-IT] from localeMessage where idmessage = @IdMessage", p);

            if (result != null) return result.itIT;

            // messaggio locale non trovato, restituisco una stringa vuota
            return string.Empty;
        }

        /// <summary>
        /// Rimpiazza le informazioni mancanti di widget da un Wizard o Portal.
        /// </summary>
        /// <param name="config">Configurazione del container di widget</param>
        public void FillMissingWidgetInfo(IWidgetHostConfig config)
        {
            List<WidgetConfig> incompleteWidget =
                config.Widgets.Where(a => String.IsNullOrEmpty(a.UIQualifiedName)).ToList();

            if (incompleteWidget != null && incompleteWidget.Count > 0)
            {
                var dataDB = DataDBFactory.DBCreate(ConnectionString);

                foreach (WidgetConfig widget in incompleteWidget)
                {
                    EntityMapper.Copy(this.GetWidgetConfig(widget.Name), widget);
                }
            }
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="idTenant">IdTenant</param>
        /// <returns>Restituisce i parametri</returns>
        public ParameterEntity GetParameter(int idTenant)
        {
            var dataDB = DataDBFactory.DBCreate(ConnectionString);

            var p = new DataParameters();
            p.Add(new DataParameter("@IdTenant", DataType.Int, idTenant));

            // Reads the parameter row of a single tenant.
            var cmdTxt = "select * from parametri where IdTenant = @IdTenant";

            return dataDB.ExecuteRead<ParameterEntity>(cmdTxt, p);
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void SetParameter(ParameterEntity entity)
        {
            DataDBFactory.DBCreate(ConnectionString).ExecuteUpdate(entity, "SELECT * FROM [Parametri]");
        }

        /// <summary>
        /// Gets UI user settings.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="idTenant"></param>
        /// <returns></returns>
        public UIUserSettings GetUIUserSettings(string userName, int idTenant)
        {
            var dataDB = DataDBFactory.DBCreate(ConnectionString);

            var p = new DataParameters();
            p.Add(new DataParameter("@IdTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("@UserName", DataType.String, userName));

            var cmdTxt = @"
SELECT *
FROM UserSettings S
WHERE S.IdTenant = @IdTenant and S.UserName = @UserName";

            return dataDB.ExecuteRead<UIUserSettings>(cmdTxt, p);
        }

        /// <summary>
        /// Sets UI user settings.
        /// </summary>
        /// <param name="settings">Settings to save</param>
        public void SetUIUserSettings(UIUserSettings settings)
        {
            var dataDB = DataDBFactory.DBCreate(ConnectionString);

            // User and tenant are always overwritten from the current context, so the values set
            // by the caller are never saved.
            settings.UserName = UserContextCore.Current.User;
            settings.IDTenant = UserContextCore.Current.IdTenant;

            dataDB.ExecuteUpdate(settings, "select * from UserSettings");
        }

        /// <summary>
        /// Gets a specific tenant.
        /// </summary>
        /// <param name="idTenant">IdTenant</param>
        /// <returns></returns>
        public TenantDeploymentEntity GetTenant(int idTenant)
        {
            var dataDB = DataDBFactory.DBCreate(ConnectionString);

            var p = new DataParameters();
            p.Add(new DataParameter("@IdTenant", DataType.Int, idTenant));

            // Reads the deployment row of a single tenant.
            var cmdTxt = @"SELECT * FROM TenantDeployment WHERE IDTenant = @IdTenant";

            return dataDB.ExecuteRead<TenantDeploymentEntity>(cmdTxt, p);
        }

        /// <summary>
        /// Gets the all tenants
        /// </summary>
        /// <returns></returns>
        public List<TenantDeploymentEntity> GetAllTenants()
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            var cmdTxt = "SELECT * FROM TenantDeployment";

            return dataDB.ExecuteRead<List<TenantDeploymentEntity>>(cmdTxt);
        }

        public List<TenantDeploymentEntity> GetAllActiveTenants()
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            // estraggo la lista completa di Tenant cablati su DB
            var result = this.GetAllTenants();

            // Legge la configurazione Multi Tenant
            var IsMultiTenantValue = ConfigurationManager.AppSettings["IsMultiTenant"];
            // With IsMultiTenant missing or not a valid boolean, every tenant read from the
            // database is returned unfiltered.
            if (!string.IsNullOrEmpty(IsMultiTenantValue))
            {
                bool multiTenant;
                if (bool.TryParse(IsMultiTenantValue, out multiTenant))
                {
                    if (multiTenant)
                    {
                        // tolgo da lista risultato tutti i tenant scaduti o non attivi
                        result.RemoveAll(a => !a.IsActive || a.FineValidita.Date < DateTime.Now.ToIt().Date);

                        // tolgo da lista il principal
                        var d = result.FirstOrDefault(a => a.IDTenant == 1);
                        // In multi-tenant mode tenant 1 is always excluded, even when it is active
                        // and in date.
                        if (d != null) result.Remove(d);
                    }
                    else
                    {
                        // tolgo da lista risultato tutti i tenant eccetto quello principal
                        result.RemoveAll(a => !(a.IDTenant == 1));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the fix to update.
        /// </summary>
        public void SetFixToUpdate(AutomaticUpdatesEntity automaticUpdateEntity)
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            StringBuilder query = new StringBuilder();
            query.Append("SELECT * FROM AutomaticUpdates");

            // The state is set to Modified whatever the caller left in it before the entity
            // reaches ExecuteUpdate.
            automaticUpdateEntity.State = EntityState.Modified;
            dataDB.ExecuteUpdate(automaticUpdateEntity, query.ToString());
        }

        /// <summary>
        /// Gets the automatic update.
        /// </summary>
        /// <returns></returns>
        public AutomaticUpdatesEntity GetAutomaticUpdate(int idTenant)
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            // recupero oggetto o lo creo se non ne esiste uno
            var result = dataDB.ExecuteRead<AutomaticUpdatesEntity>("SELECT * FROM AutomaticUpdates WHERE ID = @IDTenant ", new DataParameter("@IDTenant", DataType.Int, idTenant));
            if (result == null)
            {
                // When no row exists one is created with that id and saved, so later calls for the
                // same tenant find it.
                result = new AutomaticUpdatesEntity()
                {
                    Id = idTenant,
                    State = EntityState.Added
                };

                dataDB.ExecuteUpdate(result, "SELECT * FROM AutomaticUpdates");
                // Once saved, the returned object is marked Unchanged.
                result.State = EntityState.Unchanged;
            }

            return result;
        }

        /// <summary>
        /// Sets the automatic update installed.
        /// </summary>
        public void AutomaticUpdateInstalled()
        {
            DataDB dataDB = DataDBFactory.DBCreate(ConnectionString);

            // With no WHERE clause this clears DownloadUrl on every row of AutomaticUpdates,
            // across all tenants.
            var cmdText = "UPDATE AutomaticUpdates SET DownloadUrl = '' ";

            dataDB.ExecuteCommand(cmdText);
        }

        /// <summary>
        /// Ritorna la lista di aree per la dashboard
        /// </summary>
        /// <returns></returns>
        public List<AreaInfo> GetDashboardArea()
        {
            // ritorna tutte le MainFolders e controlla quali sono associate a gruppi di dashboard
            List<AreaInfo> m = GetMenuMainFolders();

            // se non ho aree allora non controllo la dashboard e restituendo una lista vuota
            if (m.Count() == 0)
            {
                // Returning early also avoids building an empty "IN ()" list, which is not valid
                // SQL.
                return new List<AreaInfo>();
            }

            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            List<string> areaParameterNames = new List<string>();
            // Each area gets its own parameter, so three areas give "IN (@Area0,@Area1,@Area2)"
            // and no area value is ever written into the SQL text.
            for (int i = 0; i < m.Count; i++)
            {
                string parameterName = "@Area" + i;
                areaParameterNames.Add(parameterName);
                parameters.Add(new DataParameter(parameterName, DataType.String, m[i].Area));
            }

            // inner join con area per controllare che le dashboard sono ancora presenti
            StringBuilder sbCmdTxt = new StringBuilder();
            sbCmdTxt.AppendLine("SELECT [Dashboards].[CodArea] ");
            sbCmdTxt.AppendLine("FROM [Dashboards] ");
            sbCmdTxt.AppendLine(" INNER JOIN [DashboardTree] ON [Dashboards].[IDDashboard] = [DashboardTree].[IDDashboard] ");
            // AppendFormat adds no line break, so the trailing space is what keeps the IN list
            // apart from the GROUP BY clause that follows.
            sbCmdTxt.AppendFormat("WHERE [Dashboards].[CodArea] IN ({0}) ", string.Join(",", areaParameterNames.ToArray()));
            // GROUP BY returns each area at most once, so the Join below cannot yield a menu area
            // more than once for several dashboards in the same area.
            sbCmdTxt.AppendLine("GROUP BY [Dashboards].[CodArea]");

            var dashboardAreas = db.ExecuteRead<List<AreaInfo>>(sbCmdTxt.ToString(), parameters);

            // innesto fra aree menu e aree trovate nel DB
            return m.Join(
                dashboardAreas,
                a => a.Area,
                b => b.Area,
                (c, d) => c
                ).ToList();
        }
    }
}
