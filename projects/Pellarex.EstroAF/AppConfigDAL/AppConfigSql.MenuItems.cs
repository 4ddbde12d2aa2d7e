/*
 * Reads and writes the menu configuration and the per-user data around it in SQL tables, as the
 * menu part of the AppConfigSql class. Each public method opens its own DataDB from
 * ConnectionString, binds named parameters (often the current tenant, deployment and user), and
 * maps rows to config objects through ExecuteRead, ExecuteStoredProc or ExecuteUpdate.
 * SyncModuleInfo keeps MenuModuleInfo.Enabled in line with the licensed modules, at most once an
 * hour per tenant unless forced. GetMenuMainFolders and GetShortcuts call it first. The Get*Config
 * methods load one menu item of a given ItemType, return null when no row matches, then add
 * templates, widgets and reports through shared helpers.
 */
namespace Pellarex.EstroAF.AppConfigDAL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Xml;

    using Pellarex.EstroAF.Core;

    #region Main
    internal partial class AppConfigSql : IAppConfigDAL
    {
        /// <summary>
        /// Cuts menuItems in place down to the subtree under parentFolder and shifts TreeLevel so
        /// that subtree starts at 0. Names are matched case-insensitively while walking down one
        /// level at a time. Example: parentFolder "Sales" with A (level 1, parent Sales, folder), B
        /// (level 2, parent A) and C (level 1, parent Other) keeps A and B and drops C. A then
        /// moves to level 0 and B to level 1.
        /// </summary>
        private void FilterSubTree(List<MenuItemConfig> menuItems, string parentFolder)
        {
            var keep = new List<MenuItemConfig>();
            // Level 1 items are kept only when their parent is parentFolder. A null Parent is
            // compared as an empty string.
            var parentNames = new List<string>() { parentFolder.ToLower() };
            var level = 1;
            var newList = menuItems.Where(a => a.TreeLevel == level && parentNames.Contains((a.Parent ?? "").ToLower()));

            while (newList.Count() > 0)
            {
                foreach (MenuItemConfig item in newList)
                {
                    keep.Add(item);
                }

                parentNames.Clear();
                // Every kept folder so far becomes a candidate parent. The TreeLevel filter still
                // limits each pass to items exactly one level deeper.
                parentNames.AddRange(keep.Where(a => a.Type == ItemType.Folder).Select(a => a.Name.ToLower()));

                level++;
                // Where is lazy, so Count() and the foreach re-run the query. The query reads
                // level and parentNames as they are at that moment, which is why both are updated
                // before this line.
                newList  = menuItems.Where(a => a.TreeLevel == level && parentNames.Contains((a.Parent ?? "").ToLower()));
            }

            // Items are removed by Name rather than by reference. Any item sharing a name with a
            // kept item also survives.
            menuItems.RemoveAll(a => (keep.FirstOrDefault(b => a.Name == b.Name)) == null);

            if (menuItems.Count > 0)
            {
                // The offset is the smallest TreeLevel among direct children of parentFolder; this
                // comparison is case-sensitive. Math.Max clamps the shifted levels at 0.
                var firstParentFolderLevel = menuItems.Where(a => a.Parent == parentFolder).Min(a => a.TreeLevel);
                menuItems.ForEach(a => a.TreeLevel = (Convert.ToInt16(Math.Max(0, a.TreeLevel - firstParentFolderLevel))));
            }
        }

        /// <summary>
        /// Looks up the area code in menuitems first. If that gives null or whitespace, it looks in
        /// XmlMenuItem for a row whose parent is itemName in the current deployment.
        /// </summary>
        public string GetMenuItemArea(string itemName)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);
            string area = sql.ExecuteScalar<string>("select CodArea from menuitems where item = @Item", new DataParameter("@Item", DataType.String, itemName));

            if (String.IsNullOrWhiteSpace(area))
            {
                var args = new DataParameters();
                args.Add(new DataParameter("@IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));
                args.Add(new DataParameter("@Parent", DataType.String, itemName));
                area = sql.ExecuteScalar<string>("select CodArea from XmlMenuItem where parent = @Parent and IdDeployment = @IdDeployment", args);                
            }

            return area;
        }
    #endregion
# region GetShortcuts
        /// <summary>
        /// Always returns an empty list. The only work done is the throttled module sync.
        /// </summary>
        public List<NavigatorNewItemShortcut> GetShortcuts()
        {
            DataDBFactory.DBCreate(ConnectionString);
            SyncModuleInfo();
            return new List<NavigatorNewItemShortcut>();
        }

        #region GetMenuItem
        /// <summary>
        /// Always throws, whatever the arguments.
        /// </summary>
        public MenuItemConfig GetMenuItem(string itemName, string user)
        {
            throw new Exception("GetMenuItem non consentita");
        }
        #endregion

        #region GetAllMenuItemTimeout
        public List<MenuItemTimeout> GetAllMenuItemTimeout()
        {
            string sqlCommand = @"SELECT [Item], [CommandTimeout] FROM [MenuItemTimeout]";
            return DataDBFactory.DBCreate(ConnectionString).ExecuteRead<List<MenuItemTimeout>>(sqlCommand);
        }
        #endregion

        #region SyncModuleInfo
        /// <summary>
        /// Refreshes which menu modules are enabled for the current tenant from the license.
        /// Parametri.CheckDate throttles it to once an hour, and forceUpdate skips that check. Each
        /// phase runs in its own transaction. A failure is logged with SaveServerError and rolled
        /// back, never rethrown, so callers carry on with the old state.
        /// </summary>
        public void SyncModuleInfo(bool forceUpdate = false)
        {
            DataParameter tenant = new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant);
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            DateTime now = DateTime.Now;
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("Now", DataType.Date, now));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            bool updated = false;

            // Aggiornamento parametri (viene mantenuta la data di selezione licenza per valutare se effettuare un check
            // sulla scadenza del product key. L'handler del product key salva l'ultima data di selezione in parametri)
            try
            {
                sql.Open();
                sql.BeginTransaction();

                // Example: CheckDate 10:00 and now 10:59 gives no update. At 11:01 CheckDate is
                // set to now and the module refresh below runs.
                DateTime checkdate = sql.ExecuteScalar<DateTime>("SELECT CheckDate FROM Parametri WHERE IdParametri = 1 and IDTenant = @IDTenant", tenant);
                if (forceUpdate || now > checkdate.AddHours(1))
                {
                    // The flag is set before the UPDATE runs. If that statement throws, the block
                    // is rolled back but the module refresh still runs.
                    updated = true;
                    sql.ExecuteCommand("UPDATE Parametri SET CheckDate = @Now WHERE IdParametri = 1 and IDTenant = @IDTenant", parameters);
                }

                sql.CommitTransaction();
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError("AppConfigSql", "SyncModuleInfo/CheckDate", ex);
                if (sql.IsTranctionActive)
                    sql.RollbackTransaction();
            }
            finally
            {
                // Closing in finally means the second phase can reopen the same DataDB instance.
                if (sql.IsConnectionOpened)
                    sql.Close();
            }

            // Se necessario effettuo aggiornamento dello stato dei moduli / funzionalità
            if (updated)
            {
                // Recupero tutti i moduli e funzionalità ATTIVATI
                string filtro = string.Empty;
                var moduleParameters = new DataParameters();
                moduleParameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                // Only Module children that carry a Codice attribute count as licensed.
                XmlNode doc = License.LicenseReader.ReadModules();

                if (doc != null)
                {
                    var modules = new List<string>();

                    foreach (XmlNode node in doc.SelectNodes("Module"))
                    {
                        if (node.NodeType == XmlNodeType.Element && node.Attributes["Codice"] != null)
                        {
                            modules.Add(node.Attributes["Codice"].Value);
                        }
                    }

                    if (modules.Count > 0)
                    {
                        // One parameter per licensed code, so codes are never spliced into the
                        // SQL. Example: codes AA and BB give @Module0 and @Module1, and the filter
                        // reads "CodModule not in (@Module0,@Module1)".
                        string[] list = modules.Select((a, i) => "@Module" + i).ToArray();
                        for (int i = 0; i < modules.Count; i++)
                            moduleParameters.Add(new DataParameter(list[i], DataType.String, modules[i]));
                        // A plain module row (funzionalita = 0) is checked by CodModule. A feature
                        // row (funzionalita <> 0) is checked by CodModuleLink.
                        filtro = string.Format(@"AND ((CodModule not in ({0}) and funzionalita = 0) OR (CodModuleLink not in ({0}) and funzionalita <> 0))", string.Join(",", list));
                    }
                }

                // Aggiornamento moduli
                try
                {
                    sql.Open();
                    sql.BeginTransaction();

                    // Every tenant row is enabled first, then the unlicensed ones are switched
                    // off. If the license gave no module codes, filtro stays empty and the second
                    // statement disables every row of the tenant.
                    sql.ExecuteCommand("UPDATE MenuModuleInfo SET [Enabled] = 1 WHERE IDTenant = @IDTenant", tenant);
                    sql.ExecuteCommand("UPDATE MenuModuleInfo SET [Enabled] = 0 FROM MenuModuleInfo WHERE IDTenant = @IDTenant " + filtro, moduleParameters);
                    sql.CommitTransaction();
                }
                catch (Exception ex)
                {
                    AppConfig.SaveServerError("AppConfigSql", "SyncModuleInfo/UpdateMenuModuleInfo ", ex);
                    if (sql.IsTranctionActive)
                        sql.RollbackTransaction();
                }
                finally
                {
                    if (sql.IsConnectionOpened)
                        sql.Close();
                }
            }
        }
        #endregion
#endregion
        #region GetMenuMainFolders
        /// <summary>
        /// Returns the top-level folders under Root (ItemType 1) for the current deployment, sorted
        /// by SortIndex, with Enabled and Visible worked out for the current user and database
        /// source. Module state is synced first so MenuModuleInfo is current.
        /// </summary>
        public List<AreaInfo> GetMenuMainFolders()
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);
            SyncModuleInfo();

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parameters.Add(new DataParameter("@DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            parameters.Add(new DataParameter("@IDDeployment", DataType.Int, UserContextCore.Current.IdDeployment));


            // #AREATREE holds the root folders. #TMPAREA holds each area's visibility across the
            // user's groups, where one visible group is enough. Enabled is the bitwise AND of
            // module enabled, DB-source functionality enabled and "user has a group row for the
            // area", taking the max over the folder's modules, 0 if none. Visible defaults to 1
            // when the user's groups say nothing about the area.
            return sql.ExecuteRead<List<AreaInfo>>(@"
            SELECT @IDDeployment as [IdDeployment], mi.CodArea, mi.Description, mi.Item, 1 as Enabled, mt.SortIndex, 1 as IsStandard into #AREATREE
            FROM MenuTrees mt 
                inner join menuitems mi ON (mi.Item = mt.Item) 
            WHERE parent = 'Root' AND mi.ItemType = 1 

            SELECT ga.codarea, visible = max(CONVERT(int, ISNULL( ga.Visible, 0))) INTO #TMPAREA 
            FROM UserGroups ug 
                left JOIN groupsarea ga on ga.CodGroup = ug.CodGroup and ug.UserName = @UserName and ug.IDTenant = @IDTenant and ga.IDTenant = @IDTenant
                where ug.IDTenant = @IDTenant and ga.IDTenant = @IDTenant and isnull(ga.codarea, '') <> ''
            group by CodArea

            SELECT MT.Item, mt.Description, mt.CodArea, MT.SortIndex, 
                                isnull(max(MenuModuleInfo.[Enabled] & 
                                isnull(DBSourcesFunctionality.[Enabled], 0) & 
                                case when #TMPAREA.CodArea is null then 0 else 1 end), 0) as [Enabled],
                            Visible = isnull(#TMPAREA.Visible, 1)
                    FROM #AREATREE MT
                        left JOIN MenuItemModule On MT.Item = MenuItemModule.Item AND MT.IdDeployment = @IDDeployment
                        LEFT JOIN MenuModuleInfo On MenuItemModule.CodModule = MenuModuleInfo.CodModule AND MenuModuleInfo.IDTenant = @IDTenant
                        LEFT JOIN DBSourcesFunctionality On MenuItemModule.CodModule = DBSourcesFunctionality.CodModule 
                            and DBSourcesFunctionality.[Enabled] = 1 
                            and DBSourcesFunctionality.DBSource = @DBSource 
                            and DBSourcesFunctionality.IDTenant = @IDTenant
                        LEFT JOIN #TMPAREA On mt.CodArea = #TMPAREA.CodArea
                    WHERE isnull(DBSourcesFunctionality.IDTenant, @IDTenant) = @IDTenant and mt.IdDeployment = @IDDeployment
                    group by MT.item, mt.Description, mt.codarea, MT.SortIndex, #TMPAREA.Visible
                    order by SortIndex

            drop table #TMPAREA
            drop table #AREATREE
            ", parameters);
        }

        #endregion

        #region MenuItems operations            
        /// <summary>
        /// Same per-area visibility query used for #TMPAREA in GetMenuMainFolders, but for any
        /// tenant and user. Areas with an empty code are left out.
        /// </summary>
        public List<AreaVisibility> GetAreaVisibility(int idTenant, string userName)
        {
            var sql = @"
SELECT ga.codarea, visible = max(CONVERT(int, ISNULL( ga.Visible, 0))) 
FROM UserGroups ug 
    left JOIN groupsarea ga on ga.CodGroup = ug.CodGroup and ug.UserName = @UserName and ug.IDTenant = @IDTenant and ga.IDTenant = @IDTenant
    where ug.IDTenant = @IDTenant and ga.IDTenant = @IDTenant and isnull(ga.codarea, '') <> ''
group by CodArea";

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, userName));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, idTenant));


            return DataDBFactory.DBCreate(ConnectionString).ExecuteRead<List<AreaVisibility>>(sql, parameters);
        }

        public List<MenuOptionInfo> GetMenuOptions()
        {
            string sqlCommand = @"select ItemType, Description from MenuOptions";
            return DataDBFactory.DBCreate(ConnectionString).ExecuteRead<List<MenuOptionInfo>>(sqlCommand);
        }

        #region Pin To Builder
        /// <summary>
        /// Pins an item to the current user's menu. The existence check keeps a sequential second
        /// call from adding a duplicate MenuUsers row.
        /// </summary>
        public void AddToMyMenu(MenuItemConfig menuItem)
        {
            var dt = new DataTable();
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Item", DataType.String, menuItem.Name));
            parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            sql.ExecuteRead(dt, "select UserName, Item from MenuUsers where Item = @Item and UserName = @UserName and IDTenant = @IDTenant", parameters);

            if (dt.Rows.Count==0)
            {
                // Non presente. Pin
                sql.ExecuteCommand("insert into MenuUsers (IDTenant, UserName, Item) values (@IDTenant, @UserName, @Item)", parameters);
            }
        }

        /// <summary>
        /// Unpins the item for the current user and tenant. Deleting an item that is not pinned
        /// just affects no rows.
        /// </summary>
        public void RemoveFromMyMenu(MenuItemConfig menuItem)
        {
            var dt = new DataTable();
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Item", DataType.String, menuItem.Name));
            parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            sql.ExecuteCommand("delete from MenuUsers where Item = @Item and UserName = @UserName and IDTenant = @IDTenant", parameters);
        }

        /// <summary>
        /// Returns the names of the current user's pinned items, filtered by user name only. The
        /// result is empty, never null, when nothing is pinned.
        /// </summary>
        public List<string> ReadMyMenuItems()
        {
            var dt = new DataTable();
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));

            sql.ExecuteRead(dt, "SELECT Item FROM MenuUsers where UserName = @UserName", parameters);

            if (dt.Rows.Count > 0)
                return dt.AsEnumerable().Select(a => a.GetField<string>("Item")).ToList();
            else
                return new List<string>();
        }
        #endregion

        #endregion
#region UserPostit operations
        public List<UserPostit> GetUserPostit(string user)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, user));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            return sql.ExecuteStoredProc<List<UserPostit>>("GetUserPostits", parameters);
        }

        /// <summary>
        /// The "where 0=1" query matches no rows, so it passes ExecuteUpdate only the column layout
        /// of UserPostit along with the object to save.
        /// </summary>
        public void UpdateUserPostit(UserPostit userPostit)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);
            sql.ExecuteUpdate(userPostit, "select * from UserPostit where 0=1");
        }
        #endregion

        #region UserReminder operations
        /// <summary>
        /// allReminder and the current time, as produced by DateTime.UtcNow.ToIt(), are passed to
        /// the GetUserReminders stored procedure, which decides what is returned.
        /// </summary>
        public List<UserReminder> GetUserReminder(string user, bool allReminder = false)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, user));
            parameters.Add(new DataParameter("@AllReminder", DataType.Boolean, allReminder));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            parameters.Add(new DataParameter("@DateNowCompare", DataType.Date, DateTime.UtcNow.ToIt()));

            return sql.ExecuteStoredProc<List<UserReminder>>("GetUserReminders", parameters);
        }

        public void UpdateUserReminder(UserReminder userReminder)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);
            sql.ExecuteUpdate(userReminder, "select * from UserReminders where 0=1");
        }

        /// <summary>
        /// Deletes the receiver's reminders due at or before local now in the current tenant. It
        /// then returns the reminders GetUserReminders gives with allReminder set to true.
        /// </summary>
        public List<UserReminder> DeleteExpiredUserReminder(string user)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Receiver", DataType.String, user));
            parameters.Add(new DataParameter("@Now", DataType.Date, DateTime.Now));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            var sql = DataDBFactory.DBCreate(ConnectionString);
            sql.ExecuteCommand("DELETE FROM UserReminders WHERE Receiver = @Receiver AND ReminderAt <= @Now and IDTenant = @IDTenant", parameters);

            return GetUserReminder(user, true);
        }

        #endregion

        #region UserFeed operations
        public List<UserFeed> GetUserFeed(string user)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, user));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            return sql.ExecuteStoredProc<List<UserFeed>>("GetUserFeeds", parameters);
        }

        public void UserUpdateFeed(UserFeed userFeed)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);
            // Same no-rows schema query pattern as UpdateUserPostit, here on UserFeeds.
            sql.ExecuteUpdate(userFeed, "select * from UserFeeds where 0=1");
        }
        #endregion

        #region User operations
        /// <summary>
        /// Detached users are rejected before any database work.
        /// </summary>
        public void UpdateUser(UserEntity user)
        {
            if (user.State == EntityState.Detached)
                throw new Exception("stato non valido");

            DataDB sql = DataDBFactory.DBCreate(ConnectionString);
            sql.ExecuteUpdate(user, "select * from Users");
        }

        public List<DatabaseInfo> GetUserDbSources(string user)
        {
            string strSQL = "select * from UserDbSources WHERE UserName = @UserName and IdTenant = @IDTenant";

            DataDB sql = DataDBFactory.DBCreate(ConnectionString);
            
           
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, user));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            return sql.ExecuteRead<List<DatabaseInfo>>(strSQL, parameters);
        }
        #endregion

        #region EngineSql operations

        /// <summary>
        /// Reads a single EngineSql row by QueryName. No tenant filter is applied.
        /// </summary>
        public Engines.EngineSqlConfig GetEngineSqlConfig(string queryName)
        {
            string strSQL = "select * from EngineSql where QueryName = @query";

           DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@query", DataType.String, queryName));

            return sql.ExecuteRead<Engines.EngineSqlConfig>(strSQL, parameters);
        }
        #endregion

        #region GetActionViewConfig
        /// <summary>
        /// Loads an action view (ItemType 3). When found, it adds its ActionView templates,
        /// HasTemplate, contextual widgets, and whether more widgets are available. Returns null
        /// when the item is missing or has another type.
        /// </summary>
        public ActionViewConfig GetActionViewConfig(string itemName)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            var parameter = new DataParameter("@Item", DataType.String, itemName);

            var actionView = sql.ExecuteRead<ActionViewConfig>(@"select M.Item from MenuItems M where M.Item = @Item and M.ItemType = 3", parameter);

            if (actionView != null)
            {
                // Recupero stili del documento 
                actionView.Templates = GetTemplates(itemName, TemplateType.ActionView);
                actionView.HasTemplate = (actionView.Templates != null && actionView.Templates.Count > 0);

                actionView.HasAvailableWidgets = HasWidgetAvailable(itemName, sql);
                var widgets = GetWidgetContextual(itemName);
                actionView.Widgets.AddRange(widgets);
            }

            return actionView;
        }
        /// <summary>
        /// Loads an active card (ItemType 9), which needs a ViewInfo row. Templates, widgets, DMS
        /// config and the view's reports are then attached. The primary-key flags come from the
        /// schema of the card's table.
        /// </summary>
        public ActiveCardConfig GetActiveCardConfig(string itemName)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);
            // Reports are read before the item is checked, so they are fetched even when null is
            // returned.
            List<Report> viewReports = GetViewReports(itemName);
            var parameter = new DataParameter("@Item", DataType.String, itemName);

            var editData = sql.ExecuteRead<ActiveCardConfig>(@"select MenuItems.Item, ViewInfo.* from MenuItems inner join ViewInfo ON (MenuItems.Item = ViewInfo.Item) LEFT JOIN MenuItemTimeout MT ON MenuItems.Item = MT.Item where MenuItems.Item = @Item and MenuItems.ItemType = 9", parameter);
            if (editData == null)
                return null;

            editData.Templates = GetTemplates(itemName, TemplateType.ActiveCard);

            var widgets = GetWidgetContextual(itemName);
            editData.Widgets.AddRange(widgets);
            editData.HasAvailableWidgets = HasWidgetAvailable(itemName, sql);

            var viewSchema = new DataTable();

            // The schema is read through DBCreate() without ConnectionString, not through the menu
            // configuration connection.
            sql = DataDBFactory.DBCreate();
            sql.FillSchema(viewSchema, string.Format("SELECT * FROM {0} WHERE 0=1", editData.TableName));
            // Any primary key whose column type is not string counts as numeric. A short column
            // also sets IsPrimaryKeySmallInt, so a smallint key sets both flags.
            editData.IsPrimaryKeyNumeric = viewSchema.Columns[editData.PrimaryKey].DataType != typeof(string);
            editData.IsPrimaryKeySmallInt = viewSchema.Columns[editData.PrimaryKey].DataType == typeof(short);
            editData.DMSConfig = GetDMSConfig(itemName);
            editData.Reports.AddRange(viewReports);
            return editData;
        }

        #endregion

        #region GetDataViewConfig
        /// <summary>
        /// Loads a data view (ItemType 5) with its DataView templates, reports and widgets. Returns
        /// null when the item is missing or has another type.
        /// </summary>
        public DataViewConfig GetDataViewConfig(string itemName)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            List<Report> viewReports = GetViewReports(itemName);

            var parameter = new DataParameter("@Item", DataType.String, itemName);

            var viewData = sql.ExecuteRead<DataViewConfig>(@"select M.Item from MenuItems M where M.Item = @Item and M.ItemType = 5", parameter);

            if (viewData == null)
                return null;

            viewData.Templates = GetTemplates(itemName, TemplateType.DataView);
            viewData.HasTemplate = (viewData.Templates != null && viewData.Templates.Count > 0);

            viewData.Reports.AddRange(viewReports);

            var widgets = GetWidgetContextual(itemName);
            viewData.Widgets.AddRange(widgets);
            viewData.HasAvailableWidgets = HasWidgetAvailable(itemName, sql);
            return viewData;
        }
        #endregion

        #region GetExcelDataQueryConfig
        /// <summary>
        /// Loads an Excel data query (ItemType 10). Only the item name is filled here.
        /// </summary>
        public ExcelDataQueryConfig GetExcelDataQueryConfig(string itemName)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            var parameter = new DataParameter("@Item", DataType.String, itemName);

            var editData = sql.ExecuteRead<ExcelDataQueryConfig>(@"select M.Item from MenuItems M where M.Item = @Item and M.ItemType = 10", parameter);

            if (editData == null)
                return null;

            return editData;
        }
        #endregion

        #region GetModalConfig
        /// <summary>
        /// Loads a modal (ItemType 20). HasTemplate comes from HasTemplate rather than from the
        /// template count.
        /// </summary>
        public ModalConfig GetModalConfig(string itemName)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            var parameter = new DataParameter("@Item", DataType.String, itemName);

            var modal = sql.ExecuteRead<ModalConfig>(@"select M.Item from MenuItems M where M.Item = @Item and M.ItemType = 20", parameter);

            if (modal == null)
                return null;

            modal.HasTemplate = HasTemplate(itemName, ItemType.Modal);
            modal.Templates = GetTemplates(itemName, TemplateType.Modal);
            return modal;
        }
        #endregion

        #region GetReportConfig

        /// <summary>
        /// Loads a report (ItemType 6) with its SQL, template and column settings. ViewerType
        /// defaults to 1 when the tenant has no DEReportDefault row.
        /// </summary>
        public ReportConfig GetReportConfig(string itemName)
        {
            DataDB sql = DataDBFactory.DBCreate(ConnectionString);

            var args = new DataParameters();
            args.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            args.Add(new DataParameter("@UserName", DataType.String, UserContextCore.Current.User));
            args.Add(new DataParameter("@Item", DataType.String, itemName));
            var report = sql.ExecuteRead<ReportConfig>(@"
                select 
                    M.Item, C.SqlAuto, C.TemplateAuto, C.ColumnDefinitionsAuto,
                    coalesce(D.ViewerType, 1) ViewerType
                from MenuItems M
                left join DEReportDefault D on D.Item = M.Item and D.IDTenant = @IDTenant
                left join DEReportConfig C on C.Item = M.Item
                where M.Item = @Item and M.ItemType = 6", args);

            if (report == null)
                return null;

            report.ReportSources = new ReportSources();
            report.HasTemplate = HasTemplate(itemName, ItemType.Report);

            var table = new DataTable();
            // The query only needs the item, so only that parameter is passed. Position orders the
            // files, and Description breaks ties.
            sql.ExecuteRead(table, "select Name, Description, FileName, RelativePath from ReportFiles where Item = @Item order by Position, Description", args.FindByName("Item"));

            if (table.Rows.Count > 0)
            {
                // Each ReportFiles row becomes its own ReportSource holding one file, which is
                // also that source's selected file. Files read here are marked as not custom.
                foreach (DataRow row in table.Rows)
                {
                    var reportFile = new ReportFile();
                    reportFile.Name = row.GetField<string>("FileName");
                    reportFile.Description = row.GetField<string>("Description");
                    reportFile.IsCustom = false;
                    var reportSource = new ReportSource();
                    reportSource.Name = row.GetField<string>("Name");
                    reportSource.RelativePath = row.GetField<string>("RelativePath");
                    reportSource.Files = new ReportFiles();
                    reportSource.Files.Add(reportFile);
                    reportSource.Files.SelectedItem = reportFile;
                    report.ReportSources.Add(reportSource);
                }

                // The first source by Position is selected by default.
                report.ReportSources.SelectedItem = report.ReportSources[0];
            }
            else
                throw new Exception(new TextItem("Nessun file è associato al report {0} all'interno della tabella ReportFiles !", -1, itemName).Text);

            report.Templates = GetTemplates(itemName, TemplateType.Report);
            return report;
        }

        #endregion
        
        #region GetCodeWindowConfig

        /// <summary>
        /// Touches no database. The returned config only carries the item name.
        /// </summary>
        public CodeWindowConfig GetCodeWindowConfig(string itemName)
        {
            var config = new CodeWindowConfig()
            {
                ItemName = itemName
            };

            return config;
        }
        #endregion


    }
}
