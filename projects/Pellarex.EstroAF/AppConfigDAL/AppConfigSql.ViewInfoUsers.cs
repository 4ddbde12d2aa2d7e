/*
 * Reads application configuration and user security data from SQL databases for IAppConfigDAL:
 * export schema defaults, report schedules, templates, view metadata, menu-linked reports,
 * widgets, users, groups, user properties and area permissions. Most methods create a DataDB
 * through DataDBFactory, either with ConnectionString or with the factory's parameterless
 * overload. ConnectionString joins the AppConfig entry of the .config file with an optional
 * command timeout taken from the current UserContext. Many queries are scoped to the user and
 * tenant held in UserContext and UserContextCore, so those contexts must be set before calling.
 * Report lookups run in two stages: GetViewReports loads candidates from the menu tree, then
 * FilterReportItemForUser keeps those whose area the user can see.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Pellarex.EstroAF.AppConfigDAL
{
    internal partial class AppConfigSql : IAppConfigDAL
    {
        #region Constants
        /// <summary>
        /// Key looked up in the connectionStrings section of the application configuration;
        /// ConnectionString throws if no entry with this name exists.
        /// </summary>
        private const string APPCONFIG = "AppConfig"; 
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AppConfigSql"/> class.
        /// </summary>
        internal AppConfigSql()
        {

        } 
        #endregion

        #region Methods

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        protected static string ConnectionString
        {
            // Rebuilt on every access, so a change to AppTimeout in the current UserContext
            // applies to the next DataDB created through this property.
            get
            {
                if (ConfigurationManager.ConnectionStrings[APPCONFIG] is object)
                {
                    // The timeout suffix is appended directly: with AppTimeout set to 120 the
                    // result is the configured string followed by ";commandtimeout=120", and with
                    // no AppTimeout the configured string comes back unchanged.
                    return ConfigurationManager.ConnectionStrings[APPCONFIG].ConnectionString + ReadAppTimeout();
                }
                else
                {
                    // Reached when the configuration has no AppConfig entry; every method that
                    // builds its DataDB from ConnectionString fails here before any query runs.
                    throw new Exception("Definire stringa di connessione su .config");
                }

            }
        }

        /// <summary>
        /// Returns the app timeout in seconds (if configured).
        /// </summary>
        private static string ReadAppTimeout()
        {
            // Both checks are needed: without a current UserContext, or without the AppTimeout key
            // in it, no timeout suffix is added.
            if (UserContext.Current is object && UserContext.Current.ExistData("AppTimeout"))
            {
                // Convert.ToString turns the stored object into text as it is; the value is not
                // checked to be a number.
                return ";commandtimeout=" + Convert.ToString(UserContext.Current.GetData("AppTimeout"));
            }
            // An empty suffix leaves the configured connection string as it is.
            return string.Empty;
        }

        /// <summary>
        /// gets export schema defaults
        /// </summary>
        /// <param name="itemName">Item to export</param>
        public SchemaDefaultInfos GetExportSchemaDefaultInfos(string itemName)
        {

            // MinimalProperties is read through ConnectionString, while AllSchemaOnDb below is
            // read through a second DataDB from the factory's parameterless overload, so the two
            // reads use differently created connections.
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            SchemaDefaultInfos retVal = new SchemaDefaultInfos();
            retVal.IgnoreProperties = new List<RestCardPropertyExcludedEntity>();
            // The first six entries pair Chars, FirstChar and Length with each of the slave names
            // AutoSlaves11 and AutoSlaves1N; the entries after them use "*" as slave name. Every
            // entry carries the requested itemName.
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "Chars", ItemName = itemName, SlaveName = "AutoSlaves11" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "Chars", ItemName = itemName, SlaveName = "AutoSlaves1N" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "FirstChar", ItemName = itemName, SlaveName = "AutoSlaves11" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "FirstChar", ItemName = itemName, SlaveName = "AutoSlaves1N" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "Length", ItemName = itemName, SlaveName = "AutoSlaves11" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "Length", ItemName = itemName, SlaveName = "AutoSlaves1N" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "Fields", ItemName = itemName, SlaveName = "*" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "FromTemplate", ItemName = itemName, SlaveName = "*" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "ExtensionsStorage", ItemName = itemName, SlaveName = "*" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "Fields", ItemName = itemName, SlaveName = "*" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "PrimaryFieldName", ItemName = itemName, SlaveName = "*" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "IsValidated", ItemName = itemName, SlaveName = "*" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "EntityState", ItemName = itemName, SlaveName = "*" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "DisableStateChange", ItemName = itemName, SlaveName = "*" });
            retVal.IgnoreProperties.Add(new RestCardPropertyExcludedEntity() { PropertyName = "State", ItemName = itemName, SlaveName = "*" });

            // Reads the per-item default property rows; a null result is replaced below so callers
            // can iterate MinimalProperties without a null check.
            retVal.MinimalProperties = db.ExecuteRead<List<RestCardMinimalPropertyEntity>>("select * from RestCardPropertyDefault where ItemName = @ItemName", new DataParameter("@ItemName", DataType.String, itemName));
            if (retVal.MinimalProperties is null)
            {
                retVal.MinimalProperties = new List<RestCardMinimalPropertyEntity>();
            }


            DataDB core = DataDBFactory.DBCreate();
            // Grouping by SchemaName yields each schema name once, even when SysExportSchema holds
            // several rows for it.
            string selectAllSchemaOnDb = "select SchemaName from SysExportSchema where itemname = @ItemName group by SchemaName";
            retVal.AllSchemaOnDb = core.ExecuteRead<List<SchemaDescription>>(selectAllSchemaOnDb, new DataParameter("@ItemName", DataType.String, itemName));



            return retVal;

        }

        /// <summary>
        /// Matches on both item and schema name without grouping, so the list has one entry per
        /// matching SysExportSchema row; three rows for the same schema give three identical
        /// entries.
        /// </summary>
        public List<SchemaDescription> GetXmlExportSchema(string itemName, string schemaName)
        {
            DataDB db = DataDBFactory.DBCreate();
            string selectAllSchemaOnDb = "select SchemaName from SysExportSchema where itemname = @ItemName and SchemaName = @SchemaName";
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
            parameters.Add(new DataParameter("@SchemaName", DataType.String, schemaName));
            return db.ExecuteRead<List<SchemaDescription>>(selectAllSchemaOnDb, parameters);
        }

        #region Schedulation
        public List<ReportScheduleEntity> GetAllReportSchedules()
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                // No WHERE clause: every row of SysReportSchedules, for all items, is returned,
                // and an empty parameter collection is passed because the query has no
                // placeholders.
                string select = "select * from SysReportSchedules ";

                // Inserisco i parametri
                DataParameters parameters = new DataParameters();
                return db.ExecuteRead<List<ReportScheduleEntity>>(select, parameters);

            }
            catch (Exception ex)
            {                
                throw ex;
            }
        }


        /// <summary>
        /// Same read as GetAllReportSchedules, limited to one item; on failure the exception is
        /// tagged with the item name and TemplateType.Report before it is rethrown.
        /// </summary>
        public List<ReportScheduleEntity> GetReportSchedules(string itemName)
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                string select = "select * from SysReportSchedules where ItemName = @Item ";

                // Inserisco i parametri
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@Item", DataType.String, itemName));

                // Eseguo la query
                return db.ExecuteRead<List<ReportScheduleEntity>>(select, parameters);

            }
            catch (Exception ex)
            {
                ex.AddInfo("itemName", itemName);
                ex.AddInfo("type", TemplateType.Report);
                // A bare throw keeps the original stack trace together with the info added above.
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Return the list of DBM templates defined for a card.
        /// </summary>
        /// <param name="itemName">Card name</param>
        /// <returns>The list of DBM templates defined for this card.</returns>
        public List<TemplateEntity> GetTemplates(string itemName, TemplateType type)
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                // Inserisco i parametri
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@Item", DataType.String, itemName));
                parameters.Add(new DataParameter("@Type", DataType.Int, (int)type));
                // UserContext.Current is dereferenced without a check, so a missing context fails
                // inside the try and is rethrown from the catch after the item and type are
                // attached.
                parameters.Add(new DataParameter("@User", DataType.String, UserContext.Current.User));


                // The user condition returns the current user's own templates plus shared ones
                // whose [User] is empty or NULL; NULL needs its own test because it never matches
                // IN. Templates belonging to other users are left out.
                return db.ExecuteRead<List<TemplateEntity>>("select TemplateName, Category, [User], TemplateType, ItemName, TemplateDefault from SysTemplates where TemplateType = @Type and ItemName = @Item and ([User] in (@User, '') or [User] is null) ", parameters);
            }
            catch (Exception ex)
            {
                ex.AddInfo("itemName", itemName);
                ex.AddInfo("type", type);                
                throw;
            }
        }
        
        /// <summary>
        /// Gets the view information.
        /// </summary>
        /// <param name="item">The item.</param>
        private System.Data.DataTable GetViewInfo(string item)
        {
            // A null item is rejected before any DataDB is created; an empty string is still sent
            // to the query.
            if (item is null)
            {
                throw new ArgumentNullException();
            }


            // database instance
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataTable table = new DataTable();

            // A single parameter bound to ViewInfo.Item; the method returns the raw DataTable with
            // every ViewInfo column, leaving the mapping to the caller.
            DataParameter parameter = new DataParameter("@Item", DataType.String, item);

            // recupero lo schema
            db.ExecuteRead(table, "select V.* from ViewInfo V where V.Item = @Item", parameter);

            return table;
        }

        /// <summary>
        /// Gets the view slaves.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        private System.Data.DataTable GetViewSlaves(string item)
        {
            if (item is null)
            {
                throw new ArgumentNullException();
            }

            // database instance
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataTable table = new DataTable();
            // The same item value is matched here against ViewSlaves.ViewName, so it serves as
            // view name for slaves and as Item in ViewInfo.
            DataParameter parameter = new DataParameter("@viewName", DataType.String, item);
            db.ExecuteRead(table, "select * from ViewSlaves where ViewName = @viewName", parameter);

            return table;
        }


        /// <summary>
        /// Gets the view reports.
        /// </summary>
        /// <param name="code">The code.</param>
        private List<Report> GetViewReports(string code)
        {
            if (code is null)
            {
                throw new ArgumentNullException();
            }

            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataTable table = new DataTable();
            // The CTE walks MenuTrees down from the children of 'Root', one level per recursion,
            // so Menu_Subtree holds every node reachable from Root. Both halves pick reports
            // linked to @Item in MenuItemReport whose report item is itself in that tree (r.parent
            // IS NOT NULL) and whose modules pass the DBSource and tenant tests. INTERSECT keeps
            // rows found by both, so the second half also requires the module enabled for the
            // tenant and an item of type 1 or 20 or with a non-empty UIQualifiedName.
            string query = @"
;WITH Menu_Subtree(parent, item, lvl, sortindex)
  AS
  ( 
    -- Anchor Member (AM)
    SELECT MenuTrees.Parent, MenuTrees.Item, 0, MenuTrees.SortIndex
    FROM MenuTrees 
    WHERE parent = 'Root' 

    UNION all
    
    -- Recursive Member (RM)
    SELECT MenuTrees.parent, MenuTrees.item, es.lvl+1, MenuTrees.SortIndex
    FROM MenuTrees 
      JOIN Menu_Subtree AS es
        ON MenuTrees.parent = es.item
  )
  
  
  SELECT	MenuItemReport.ReportItem as Item,
            MenuItemReport.IsDefault,
            rm.Description,
            lower(MenuItems.CodArea) as Area
  FROM Menu_Subtree 
      INNER JOIN MenuItems On Menu_Subtree.Item = MenuItems.Item
      INNER JOIN MenuItemModule ON MenuItemModule.Item = MenuItems.Item	
      inner join MenuItemReport on Menu_Subtree.Item = MenuItemReport.Item
      INNER JOIN MenuItemModule mr On mr.item = MenuItemReport.ReportItem   
      LEFT JOIN DBSourcesFunctionality ON MenuItemModule.CodModule = DBSourcesFunctionality.CodModule and DBSourcesFunctionality.Enabled = 1 
      LEFT JOIN DBSourcesFunctionality mfr ON mr.CodModule = mfr.CodModule and mfr.Enabled = 1 
      left join Menu_Subtree r on MenuItemReport.ReportItem = r.item
      left join MenuItems rm on MenuItemReport.ReportItem = rm.Item
      left join MenuUsers on (Menu_Subtree.Item = MenuUsers.Item and MenuUsers.UserName = @UserName)
  where Menu_Subtree.item = @Item AND r.parent IS NOT NULL
      AND (DBSourcesFunctionality.DBSource = @DBSource Or isnull(@DBSource, '---') = '---') and DBSourcesFunctionality.IDTenant = @IDTenant
      AND (mfr.DBSource = @DBSource Or isnull(@DBSource, '---') = '---') and mfr.IDTenant =  @IDTenant
  
  INTERSECT

  SELECT	MenuItemReport.ReportItem as Item,
            MenuItemReport.IsDefault,
            rm.Description,
            lower(MenuItems.CodArea) as Area
  FROM Menu_Subtree 
      INNER JOIN MenuItems On Menu_Subtree.Item = MenuItems.Item
      INNER JOIN MenuItemModule On Menu_Subtree.item = MenuItemModule.Item 
      INNER JOIN MenuModuleInfo On MenuItemModule.CodModule = MenuModuleInfo.CodModule AND MenuModuleInfo.IDTenant = @IDTenant
      inner join MenuItemReport on Menu_Subtree.Item = MenuItemReport.Item
      INNER JOIN MenuItemModule mr On mr.item = MenuItemReport.ReportItem   
      LEFT JOIN DBSourcesFunctionality ON MenuItemModule.CodModule = DBSourcesFunctionality.CodModule and DBSourcesFunctionality.Enabled = 1 
      LEFT JOIN DBSourcesFunctionality mfr ON mr.CodModule = mfr.CodModule and mfr.Enabled = 1 
      left join Menu_Subtree r on MenuItemReport.ReportItem = r.item
      left join MenuItems rm on MenuItemReport.ReportItem = rm.Item
      left join MenuUsers on (Menu_Subtree.Item = MenuUsers.Item and MenuUsers.UserName = @UserName) 
  WHERE (MenuModuleInfo.Enabled = 1)  
      AND (	MenuItems.ItemType IN (1,20)
      OR   (MenuItems.ItemType NOT IN (1,20)
      AND   LEN(ISNULL(MenuItems.UIQualifiedName,'')) <> 0)) 
      AND Menu_Subtree.item = @Item AND r.parent IS NOT NULL
      AND (DBSourcesFunctionality.DBSource = @DBSource Or isnull(@DBSource, '---') = '---') and DBSourcesFunctionality.IDTenant = @IDTenant
      AND (mfr.DBSource = @DBSource Or isnull(@DBSource, '---') = '---') and mfr.IDTenant = @IDTenant
";

            // A null DBSource turns the DBSource tests into no-ops through isnull(@DBSource,
            // '---') = '---', so every source passes; IDTenant is still tested on both
            // DBSourcesFunctionality joins, so reports without enabled functionality rows for the
            // tenant drop out despite the LEFT JOINs.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Item", DataType.String, code));
            parameters.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));
            // DBSource is read from DatabaseInfo without a check, so DatabaseInfo must be set on
            // the current UserContext.
            parameters.Add(new DataParameter("DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            parameters.Add(new DataParameter("IDTenant", DataType.String, UserContextCore.Current.IdTenant));
            // recupero lo schema
            db.ExecuteRead(table, query, parameters);

            // gets report
            return this.FilterReportItemForUser(db, table);
        }

        /// <summary>
        /// Filter report for user; the user need to have one a same codArea
        /// for report and card.
        /// </summary>
        private List<Report> FilterReportItemForUser(DataDB db, DataTable table)
        {
            // validate/filter by user
            DataParameters parameters = new DataParameters();
            // Both values come from the current contexts, so the area filter is applied for the
            // signed-in user and tenant.
            parameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            // Query to retrieve the areas associated with the user
            string selectUser = @"
                SELECT DISTINCT lower(ga.CodArea) CodArea
                FROM GroupsArea ga 
                    INNER JOIN UserGroups ug ON ga.CodGroup = ug.CodGroup AND ga.IDTenant = ug.IDTenant AND ug.idtenant = @IDTenant AND ga.IDTenant = @IDTenant 
                WHERE ug.UserName = @UserName AND ga.visible = 1";

            // Areas come from every visible GroupsArea row of any group the user belongs to in the
            // tenant; DISTINCT and lower() give each area once in lower case, matching the
            // lower(CodArea) Area column of the report query.
            DataTable tableArea = new DataTable();
            // Retrieving user-specific areas
            db.ExecuteRead(tableArea, selectUser, parameters);
            // Flattens the area rows into a list of lower-case strings that the row filter below
            // is built from.
            var listArea = tableArea.Rows.OfType<DataRow>().Select(a => DataTableHelper.GetField<string>(a, "CodArea").ToLower()).ToList();

            // Filter (area in)
            if (listArea.Count > 0)
            {
                // Builds a DataView filter expression with each area in single quotes and any
                // embedded quote doubled; with areas adm and x'y the filter becomes Area in
                // ('adm','x''y').
                table.DefaultView.RowFilter = "Area in (" + (string.Join(",", listArea.Select(a => "'" + a.Replace("'", "''") + "'").ToArray())) + ")";
            }
            else
            {
                // With no visible area the user sees no report: "1 = 0" is false for every row, so
                // the result is an empty list.
                table.DefaultView.RowFilter = "1 = 0";
            }

            // Reads the filtered DefaultView, whose RowFilter stays set on the passed table
            // afterwards; each remaining row becomes a Report from Item, IsDefault and
            // Description, and the list is sorted by Description.
            return table.DefaultView.OfType<System.Data.DataRowView>()
               .Select(a => new Report(DataTableHelper.GetField<string>(a, "Item"),
                                      DataTableHelper.GetField<bool>(a, "IsDefault"),
                                      DataTableHelper.GetField<string>(a, "Description"))).OrderBy(a => a.Description).ToList();
        }

        /// <summary>
        /// gets item type
        /// </summary>
        private int GetMenuItemOption(string item)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@ItemName", DataType.String, item));

            // Unless ExecuteScalar returns a boxed int, the cast throws, so the item must exist in
            // MenuItems with an integer ItemType.
            return (int)db.ExecuteScalar("select ItemType As Type from MenuItems where Item = @ItemName", parameters);

        }
        /// <summary>
        /// Creates a DataDB, loads the item's Context widgets and then fills their PropertyLinks,
        /// the same two steps that GetWidgetGallery runs.
        /// </summary>
        private List<WidgetConfig> GetWidgetContextual(string itemName)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            List<WidgetConfig> widgetConfigList = ReadContextWidgetList(itemName, db);
            AddWidgetPropertyPaths(itemName, db, widgetConfigList);
            return widgetConfigList;
        }

        private List<WidgetConfig> ReadContextWidgetList(string itemName, DataDB db)
        {
            // Only widgets whose WidgetType is Context are kept from GetWidgetItemList.
            return GetWidgetItemList(itemName).Where(a => a.WidgetType == WidgetType.Context).ToList();
        }
        private void AddWidgetPropertyPaths(string itemName, DataDB db, List<WidgetConfig> widgetConfigList)
        {
            DataParameters parameters = new DataParameters();
            // One parameter collection serves every widget: @Name starts as an empty placeholder
            // and is overwritten with each widget's name before its query, while @ItemName stays
            // fixed.
            parameters.Add(new DataParameter("@Name", DataType.String, string.Empty));
            parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
            // get context widget
            var contextWidget = widgetConfigList.Where(a => a.WidgetType == WidgetType.Context);
            // Filters on Context again, so any other widget type in the passed list keeps its
            // PropertyLinks unchanged.
            foreach (var item in contextWidget)
            {
                parameters["Name"].Value = item.Name;
                // One query per widget, run in turn; the join takes the property rows whose Id
                // belongs to the WidgetMenuItems row for this widget and this menu item.
                item.PropertyLinks = db.ExecuteRead<List<PropertyLinkDefinition>>("SELECT p.* FROM WidgetMenuItems w INNER JOIN WidgetMenuItemsProperty p ON w.Id = p.Id AND w.Item = @Name AND w.MenuItemName = @ItemName", parameters);
            }
        }

        /// <summary>
        /// gets widgets
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public List<WidgetConfig> GetWidgetGallery(string itemName)
        {
            // Returns the item's Context widgets with their property links, built the same way as
            // in GetWidgetContextual.
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            List<WidgetConfig> widgetConfigList = ReadContextWidgetList(itemName, db);
            AddWidgetPropertyPaths(itemName, db, widgetConfigList);

            return widgetConfigList;
        }

        /// <summary>
        /// Checks if an a widget is available
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        private bool HasWidgetAvailable(string itemName, DataDB db = null)
        {
            // Lets a caller pass an existing DataDB; when none is given, one is created from
            // ConnectionString.
            if (db is null)
            {
                db = DataDBFactory.DBCreate(ConnectionString);
            }
            // True as soon as at least one Context widget exists for the item.
            return ReadContextWidgetList(itemName, db).Count > 0;
        }
        #region Users management

        /// <summary>
        /// Return an User list
        /// </summary>
        /// <returns>An User list</returns>
        public List<UserEntity> GetUsers()
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            // The tenant comes from UserContextCore rather than a parameter, and every Users
            // column is mapped to UserEntity.
            return db.ExecuteRead<List<UserEntity>>("select * from Users where IDTenant = @IDTenant", new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant));
        }

        /// <summary>
        /// Return an User
        /// </summary>
        /// <returns>An User</returns>
        public UserEntity GetUser(string user, int idTenant)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters parameters = new DataParameters
            {
                new DataParameter("@IDTenant", DataType.Int, idTenant),
                new DataParameter("@user", DataType.String, user)
            };
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from Users where UserName = @user ");
            sb.Append("and IDTenant = @IDTenant");
            // A single entity is read; when no row matches, the null check below skips the e-mail
            // lookup and null is returned.
            UserEntity userEntity = db.ExecuteRead<UserEntity>(sb.ToString(), parameters);

            // SQL Server error 208 means an invalid object name; together with the message test
            // this swallows only a failure naming UserEmails, leaving UserEmailForDbSources null,
            // while any other failure propagates.
            try
            {
                if (userEntity != null)
                    userEntity.UserEmailForDbSources = GetUserEmailForDbSources(user, idTenant);
            }
            catch (SqlException ex) when (ex.Number == 208 && ex.Message.ToLower().Contains("useremails"))
            {
                // ignora e lascia UserEmailForDbSources a null
            }
            return userEntity;
        }

        /// <summary>
        /// Return an User Password
        /// </summary>
        /// <returns>An User</returns>
        public string GetUserPassword(string user, int idTenant)
        {
            if (user is null)
            {
                throw new ArgumentNullException();
            }

            // database instance
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters
            {
                new DataParameter("@IDTenant", DataType.Int, idTenant),
                new DataParameter("@user", DataType.String, user)
            };
            StringBuilder sb = new StringBuilder();
            sb.Append("select password from Users where UserName = @user ");
            sb.Append("and IDTenant = @IDTenant");
            db.ExecuteRead(table, sb.ToString(), parameters);

            // Only exactly one row yields a password; no row, or several rows for the same name
            // and tenant, returns null, so callers must treat null as not found.
            if (table.Rows.Count == 1)
            {
                return DataTableHelper.GetField<string>(table.Rows[0], "Password");
            }

            return null;
        }

        /// <summary>
        /// Get the groups of the user
        /// </summary>
        /// <param name="user">The User Name</param>
        /// <returns>A User Groups</returns>
        public List<GroupEntity> GetUserGroups(string user)
        {
            if (user is null)
            {
                throw new ArgumentNullException();
            }
            else
            {
                DataDB db = DataDBFactory.DBCreate(ConnectionString);
                DataParameters parameters = new DataParameters
                {
                    new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant),
                    new DataParameter("@user", DataType.String, user)
                };
                // Returns only CodGroup for each membership; the user name is passed in while the
                // tenant comes from UserContextCore.
                return db.ExecuteRead<List<GroupEntity>>("select CodGroup from userGroups where UserName = @user and IDTenant = @IDTenant", parameters);
            }
        }

        /// <summary>
        /// Get the groups
        /// </summary>
        /// <returns>An User Groups</returns>
        public List<GroupEntity> GetGroups()
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters parameters = new DataParameters
            {
                new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant)
            };
            // Lists the groups of the current tenant with code, description and Locked flag.
            return db.ExecuteRead<List<GroupEntity>>("select CodGroup, Description, Locked from Groups where IDTenant = @IDTenant", parameters);
        }

        /// <summary>
        /// Get the user property
        /// </summary>
        /// <param name="user">The User Name</param>
        /// <returns>The user property</returns>
        public List<UserPropertyEntity> GetUserProperty(string user, string dbSource)
        {
            if (user is null)
            {
                throw new ArgumentNullException();
            }
            else
            {
                DataDB db = DataDBFactory.DBCreate(Pellarex.EstroAF.AppConfigDAL.AppConfigSql.ConnectionString);
                DataParameters parameters = new DataParameters
                {
                    new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant),
                    new DataParameter("@UserName", DataType.String, user),
                    new DataParameter("@DBSource", DataType.String, dbSource)
            };
                // Returns properties stored for the requested DBSource plus those stored with an
                // empty DBSource, so a property present in both comes back twice and the caller
                // decides which one wins.
                return db.ExecuteRead<List<UserPropertyEntity>>("select Property, Value from UserProperties where UserName = @UserName And (DBSource = @DBSource Or DBSource = '') and IDTenant = @IdTenant", parameters);
            }
        }
        public List<AreaSecurity> GetUserAreaSecurity(string user)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters parameters = new DataParameters
            {
                new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant),
                new DataParameter("@UserName", DataType.String, user),
            };
            StringBuilder sb = new StringBuilder();
            sb.Append("select Area = ga.CodArea, ");
            // Each flag is turned from NULL to 0, converted to int and maximized over all the
            // user's groups for the area, so one granting group is enough: ActionInsert 0 in one
            // group and 1 in another gives 1. Only rows with Visible = 1 take part, so visible is
            // always 1 in the result.
            sb.Append("visible = max(CONVERT(int, ISNULL(ga.Visible, 0))), ");
            sb.Append("ActionInsert = max(CONVERT(int, ISNULL(ga.ActionInsert, 0))), ");
            sb.Append("ActionDelete = max(CONVERT(int, ISNULL(ga.ActionDelete, 0))), ");
            sb.Append("ActionModify = max(CONVERT(int, ISNULL(ga.ActionModify, 0))), ");
            sb.Append("ActionPrint = max(CONVERT(int, ISNULL(ga.ActionPrint, 0))), ");
            sb.Append("ActionExecute = max(CONVERT(int, ISNULL(ga.ActionExecute, 0))) ");
            sb.Append("from Users U inner ");
            // Both joins also match on IDTenant, so memberships and area rights from other tenants
            // are not mixed in.
            sb.Append("join UserGroups UG on U.UserName = UG.UserName and U.IDTenant = UG.IDTenant ");
            sb.Append("inner ");
            sb.Append("join GroupsArea GA on UG.CodGroup = GA.CodGroup and UG.IDTenant = GA.IDTenant ");
            sb.Append("where U.IDTenant = @IDTenant and U.UserName = @UserName and GA.Visible = 1 ");
            // Grouping by CodArea gives one AreaSecurity row per area.
            sb.Append("group by ga.CodArea ");

            return db.ExecuteRead<List<AreaSecurity>>(sb.ToString(), parameters);
        }

        #endregion

        #endregion
    }
}
