/*
 * Reads and writes security and configuration data for the current tenant through DataDB
 * connections built from ConnectionString, and most public methods create their own. GetMenuTree
 * loads and caches the menu tree per deployment, tenant and source, then works on a copy. It
 * narrows that copy by folder and, for a named user, hides items through FilterItemsForUser, which
 * relies on GetUserMenuSecurity, and sets IsMyMenu through MarkUserMyMenuItems. Two-factor state
 * lives in Users and UserAuthenticatedMachines: SetupTFA stores a key before EnableTFA sets the
 * flag, and DisableTFA clears both and forgets the user's trusted machines. Database source
 * records take their command timeout from the tenant's Parametri row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AppConfigDAL
{
    partial class AppConfigSql : IAppConfigDAL
    {
        #region IAppConfigDAL Members

        /// <summary>
        /// Returns the menu items on which the user's groups still leave at least one permission
        /// flag at 0, minus the rows whose flags only repeat the restriction already set at area
        /// level for that user.
        /// </summary>
        public List<MenuSecurity> GetUserMenuSecurity(string user)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            // The deployment and tenant come from UserContextCore.Current, not from the arguments,
            // so the result depends on the ambient context as well as on user.
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@IdDeployment", DataType.String, UserContextCore.Current.IdDeployment));
            dp.Add(new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant));

            // When the user belongs to no group, the method returns an empty list without building
            // or running any query.
            List<GroupEntity> users = AppConfig.GetUserGroups(user);
            if (users.Count == 0)
                return new List<MenuSecurity>();

            StringBuilder sSQL = new StringBuilder();
            sSQL.Append("select * from ");
            sSQL.Append("( ");

            sSQL.Append("select menuitem, ");
            sSQL.Append("CodArea, ");
            // The max over int-converted flags makes a permission granted by any one group win.
            // For example, group A with Visible 0 and group B with Visible 1 give max(0, 1) = 1,
            // so the item counts as visible.
            sSQL.Append("max(CONVERT(int, Visible, 0)) as Visible, ");
            sSQL.Append("max(CONVERT(int, ActionInsert, 0)) as ActionInsert, ");
            sSQL.Append("max(CONVERT(int, ActionDelete, 0)) as ActionDelete, ");
            sSQL.Append("max(CONVERT(int, ActionModify, 0)) as ActionModify, ");
            sSQL.Append("max(CONVERT(int, ActionPrint, 0)) as ActionPrint, ");
            sSQL.Append("max(CONVERT(int, ActionExecute, 0)) as ActionExecute ");
            sSQL.Append("from( ");

            // One parenthesised subquery is emitted per group, joined by "union all", so every
            // group's rows reach the outer group by.
            for (int i = 0; i < users.Count; i++)
            {
                if (i != 0)
                {
                    sSQL.Append("union all ");
                }

                // Each group gets its own numbered parameter, so two groups give @CodGroup0 and
                // @CodGroup1, matching the names written into the SQL by the AppendFormat calls
                // below.
                dp.Add(new DataParameter("@CodGroup" + i, DataType.String, users[i].CodGroup));
                
                // Per group, each iif takes the group's GroupsArea flag when it is 0 and otherwise
                // the item's own flag, so an area-level denial overrides whatever the item allows.
                sSQL.Append("(select c.CodArea, c.MenuItem, c.[Description],  " +
                            "iif(ga.visible= 0, ga.visible, c.visible) as visible,  " +
                            "iif(ga.ActionInsert = 0, ga.ActionInsert, c.ActionInsert) as ActionInsert, " +
                            "iif(ga.ActionDelete= 0, ga.ActionDelete, c.ActionDelete) as ActionDelete, " +
                            "iif(ga.ActionModify= 0, ga.ActionModify, c.ActionModify) as ActionModify, " +
                            "iif(ga.ActionPrint= 0, ga.ActionPrint, c.ActionPrint) as ActionPrint, " +
                            "iif(ga.actionExecute = 0, ga.actionExecute , c.actionExecute ) as actionExecute  from");
                
                sSQL.Append("( ");
                sSQL.Append("( ");
                sSQL.AppendFormat("select * from FunAllGroupsAreaMenu(@IdDeployment, @IDTenant, @CodGroup{0}) ", i);
                sSQL.Append(") C ");
                // The join restricts the function's rows to areas the current group has a
                // GroupsArea row for, in the same tenant.
                sSQL.AppendFormat("inner join GroupsArea ga on ga.CodArea = C.CodArea and ga.IDTenant = @IDTenant and ga.CodGroup = @CodGroup{0} ", i);
                sSQL.Append(") ");
                sSQL.Append(") ");

            }

            sSQL.Append(") a ");
            sSQL.Append("group by a.MenuItem, a.CodArea ");
            sSQL.Append(") b ");
            // Only rows where some aggregated flag is still 0 are kept, because fully permitted
            // items need no security entry.
            sSQL.Append("where b.Visible = 0 or b.ActionInsert = 0 or b.ActionDelete = 0 or b.ActionModify = 0 or b.ActionPrint = 0 or b.ActionExecute = 0 ");

            List<MenuSecurity> result = db.ExecuteRead<List<MenuSecurity>>(sSQL.ToString(), dp);
            
            // The same parameter set is reused for the second query, so @UserName is added after
            // the first read and the earlier parameters stay in place.
            dp.Add(new DataParameter("@UserName", DataType.String, user));
            sSQL.Clear();
            
            // Aggregates the GroupsArea flags of all the user's groups per area with the same max
            // rule, giving the area-level permissions the user effectively has.
            sSQL.Append("select GA.CodArea As Area, ");
            sSQL.Append("max(CONVERT(int, Visible, 0)) as Visible,  ");
            sSQL.Append("max(CONVERT(int, ActionInsert, 0)) as ActionInsert,  ");
            sSQL.Append("max(CONVERT(int, ActionDelete, 0)) as ActionDelete,  ");
            sSQL.Append("max(CONVERT(int, ActionModify, 0)) as ActionModify,  ");
            sSQL.Append("max(CONVERT(int, ActionPrint, 0)) as ActionPrint,  ");
            sSQL.Append("max(CONVERT(int, ActionExecute, 0)) as ActionExecute ");
            sSQL.Append("from UserGroups UG ");
            sSQL.Append("inner ");
            sSQL.Append("join GroupsArea GA on UG.CodGroup = GA.CodGroup and UG.IDTenant = GA.IDTenant and UG.IDTenant = @IDTenant and GA.IDTenant = @IDTenant ");
            sSQL.Append("where UG.UserName = @UserName ");
            sSQL.Append("group by GA.CodArea ");

            List<AreaSecurity> securitynew = db.ExecuteRead<List<AreaSecurity>>(sSQL.ToString(), dp);
            foreach (var area in securitynew)
            {
                // Drops every menu row whose six flags equal the area-level flags of its own area,
                // so that only items with a restriction different from their area's survive. For
                // example, an item with all flags 0 in an area whose aggregated flags are also all
                // 0 is removed.
                result.RemoveAll(a => area.Visible == a.Visible &&
                    area.ActionDelete == a.ActionDelete &&
                    area.ActionExecute == a.ActionExecute &&
                    area.ActionInsert == a.ActionInsert &&
                    area.ActionModify == a.ActionModify &&
                    area.ActionPrint == a.ActionPrint &&
                    area.Area == a.CodArea);
            }

            return result;
        }

        /// <summary>
        /// Reads the UserSecurity row for the user in the current context's tenant and maps it to
        /// Rights through ExecuteRead.
        /// </summary>
        public Rights GetUserSecurity(string user)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataTable dt = new DataTable();

            DataParameters dpUserSecurity = new DataParameters();
            dpUserSecurity.Add(new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant));
            dpUserSecurity.Add(new DataParameter("@user", DataType.String, user));

            return db.ExecuteRead<Rights>("select * from UserSecurity where UserName = @user and IDTenant = @IDTenant", dpUserSecurity);
        }

        public string GetCloudUserPassword(string userName, string googleID)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataParameters dpUserSecurity = new DataParameters();
            dpUserSecurity.Add(new DataParameter("@UserName", DataType.String, userName));
            dpUserSecurity.Add(new DataParameter("@GoogleID", DataType.String, googleID));
            dpUserSecurity.Add(new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant));

            // The stored value is matched on user name, GoogleID and tenant together, so a wrong
            // GoogleID yields no value.
            string userPassword = db.ExecuteScalar<string>("SELECT GooglePassword FROM Users WHERE UserName = @UserName AND GoogleID = @GoogleID and IDTenant = @IDTenant", dpUserSecurity);

            // A null or empty stored value returns null rather than reaching Base64Helper.Decrypt.
            if (string.IsNullOrEmpty(userPassword))
                return null;

            return Base64Helper.Decrypt(userPassword);
        }

        /// <summary>
        /// Returns the TFASecret column as stored. SetupTFA writes that column with the output of
        /// Base64Helper.Encrypt.
        /// </summary>
        public string GetUserTFAKey(int idTenant, string user)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataTable dt = new DataTable();

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            dp.Add(new DataParameter("UserName", DataType.String, user));


            db.ExecuteRead(dt, "SELECT [TFASecret] FROM [Users] WHERE [IdTenant] = @IdTenant AND Username = @Username", dp);

            // Reads only the first row. When no user matches, the table is empty and indexing
            // Rows[0] throws.
            return DataTableHelper.GetField<string>(dt.Rows[0], "TFASecret");
        }

        public TFAConfig LoginRequiresTFA(int idTenant, string user, string clientName)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            dp.Add(new DataParameter("UserName", DataType.String, user));
            dp.Add(new DataParameter("MachineName", DataType.String, clientName));
            // 60 * 8 = 480, compared against DATEDIFF in minutes. A machine therefore stays
            // trusted for eight hours after its last ValidationDate.
            dp.Add(new DataParameter("TimeDiff", DataType.Int, 60 * 8));

            // The LEFT JOIN keeps the user row even when the machine is unknown, and a NULL
            // MachineName then counts as needing TFA.
            return db.ExecuteRead<TFAConfig>(@"
SELECT U.UserName, U.TFAEnabled, CASE
    WHEN (
        U.TFAEnabled = 1
        AND
        (
            UM.MachineName IS NULL
            OR
            DATEDIFF(MINUTE, UM.ValidationDate, CURRENT_TIMESTAMP) > @TimeDiff 
        )
    )
    THEN 1
    ELSE 0
    END
    AS MachineRequiresTFA

FROM Users U
LEFT JOIN UserAuthenticatedMachines UM
ON U.IDTenant = UM.IdTenant AND U.UserName = UM.UserName AND UM.MachineName = @MachineName
WHERE U.UserName = @UserName AND U.IDTenant = @IdTenant
", dp);
        }

        /// <summary>
        /// Records the current context's client machine as validated now for the current user and
        /// tenant, which resets the window that LoginRequiresTFA checks.
        /// </summary>
        public void RegisterAuthenticatedMachine()
        {
            using (DataDB db = DataDBFactory.DBCreate(ConnectionString))
            {
                DataParameters dp = new DataParameters();
                dp.Add(new DataParameter("IdTenant", DataType.Int, UserContextCore.Current.IdTenant));
                dp.Add(new DataParameter("UserName", DataType.String, UserContextCore.Current.User));
                dp.Add(new DataParameter("MachineName", DataType.String, UserContextCore.Current.Client));

                db.Open();
                // Opening explicitly and running inside a transaction keeps the update and the
                // possible insert together. If ExecuteCommand throws, CommitTransaction is skipped
                // and the using block disposes db.
                db.BeginTransaction();

                // Tries an update first and inserts only when @@ROWCOUNT reports that no row
                // matched, so each machine keeps a single row per user and tenant.
                db.ExecuteCommand(@"
UPDATE UserAuthenticatedMachines
SET ValidationDate = GETDATE()
WHERE [IdTenant] = @IdTenant AND [UserName] = @UserName AND [MachineName] = @MachineName;

IF @@ROWCOUNT = 0
BEGIN
    INSERT INTO UserAuthenticatedMachines (IdTenant, UserName, MachineName, ValidationDate)
    VALUES (@IdTenant, @UserName, @MachineName, GETDATE())
END", dp);
                db.CommitTransaction();
            }
        }

        private List<UserEmailForDbSources> GetUserEmailForDbSources(string user, int idTenant)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("userName", DataType.String, user));
            dp.Add(new DataParameter("IDTenant", DataType.Int, idTenant));

            string sSQL = "SELECT * FROM UserEmails WHERE IDTenant=@IDTenant AND userName=@userName";
            return db.ExecuteRead<List<UserEmailForDbSources>>(sSQL, dp);
        }

        /// <summary>
        /// The key is the first 15 hex characters of a new GUID in "N" format, which has 32
        /// characters, passed through Base64Helper.Encrypt. The encrypted value is both stored and
        /// returned.
        /// </summary>
        public string SetupTFA()
        {
            string nuovaKey = Base64Helper.Encrypt(Guid.NewGuid().ToString("N").Substring(0, 15));
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("IdTenant", DataType.Int, UserContextCore.Current.IdTenant));
            dp.Add(new DataParameter("UserName", DataType.String, UserContextCore.Current.User));
            dp.Add(new DataParameter("EncryptedKey", DataType.String, nuovaKey));

            // Refusing while TFA is enabled keeps an active key from being replaced. Until
            // EnableTFA runs, each call to SetupTFA overwrites TFASecret with a fresh key.
            bool isTFAEnabled = db.ExecuteScalar<bool>(@"
SELECT [TFAEnabled]
FROM [Users]
WHERE [IDTenant] = @IdTenant AND [UserName] = @UserName", dp);

            if(isTFAEnabled)
                throw new Exception("Non è possibile abilitare l'autenticazione a due fattori di un utente che la ha già abilitata, per evitare di sovrascrivere la chiave esistente che è in utilizzo.");

            db.ExecuteCommand(@"
UPDATE [Users] 
SET [TFASecret] = @EncryptedKey
WHERE [IDTenant] = @IdTenant AND [UserName] = @UserName", dp);

            return nuovaKey;
        }

        /// <summary>
        /// Sets TFAEnabled for the current user and throws if it is already set, using the same
        /// check as SetupTFA, which is meant to be called first.
        /// </summary>
        public void EnableTFA()
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("IdTenant", DataType.Int, UserContextCore.Current.IdTenant));
            dp.Add(new DataParameter("UserName", DataType.String, UserContextCore.Current.User));

            bool isTFAEnabled = db.ExecuteScalar<bool>(@"
SELECT [TFAEnabled]
FROM [Users]
WHERE [IDTenant] = @IdTenant AND [UserName] = @UserName", dp);

            if (isTFAEnabled)
                throw new Exception("Non è possibile abilitare l'autenticazione a due fattori di un utente che la ha già abilitata, per evitare di sovrascrivere la chiave esistente che è in utilizzo.");

            db.ExecuteCommand(@"
UPDATE [Users] 
SET [TFAEnabled] = 1
WHERE [IDTenant] = @IdTenant AND [UserName] = @UserName", dp);
        }

        /// <summary>
        /// Clears the secret and the flag, and deletes every trusted machine of the user in one
        /// batch. As a result, if TFA is enabled again later, no machine skips the second factor.
        /// </summary>
        public void DisableTFA(int idTenant, string user)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            dp.Add(new DataParameter("UserName", DataType.String, user));

            db.ExecuteCommand(@"
UPDATE [Users]
SET [TFASecret] = NULL, [TFAEnabled] = 0
WHERE [IDTenant] = @IdTenant AND [UserName] = @UserName

DELETE FROM UserAuthenticatedMachines
WHERE IdTenant = @IdTenant AND UserName = @UserName
", dp);
        }

        /// <summary>
        /// Loads every DBSources row of the tenant. When at least one exists, the tenant's
        /// operation timeout is read once and written into each record's CommandTimeOut.
        /// </summary>
        public List<DatabaseInfo> GetDBSources(int idTenant)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            List<DatabaseInfo> dbSource = dbConfig.ExecuteRead<List<DatabaseInfo>>("select * from DBSources where IDTenant = @IDTenant", new DataParameter("@IDTenant", DataType.String, idTenant));
            if (dbSource.Count > 0)
            {
                int operationTimeout = ReadOperationTimeoutFromFarameters(dbConfig, idTenant);
                dbSource.ForEach(a =>  a.CommandTimeOut = operationTimeout);
            }

            return dbSource;
        }

        /// <summary>
        /// A null source name throws before any connection is created. A source that does not exist
        /// returns null, and then no timeout lookup happens.
        /// </summary>
        public DatabaseInfo GetDBSource(string dbSource, int idTenant)
        {
            if (dbSource == null)
                throw new ArgumentNullException();
            
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            DataParameters dpdbSource = new DataParameters();
            dpdbSource.Add(new DataParameter("@dbSource", DataType.String, dbSource));
            dpdbSource.Add(new DataParameter("@IDTenant", DataType.String, idTenant));
            DatabaseInfo result = dbConfig.ExecuteRead<DatabaseInfo>("select * from DBSources where DBSource = @dbSource and IDTenant = @IDTenant", dpdbSource);
            if (result != null)
            {
                result.CommandTimeOut = ReadOperationTimeoutFromFarameters(dbConfig, idTenant);
            }

            return result;
        }

        /// <summary>
        /// The timeout comes from the Parametri row with idparametri = 1 of the given tenant, read
        /// as a scalar int.
        /// </summary>
        private int ReadOperationTimeoutFromFarameters(DataDB dbConfig, int idTenant)
        {
            string sSQL = "select OperationTimeout from Parametri where idparametri = 1 AND IdTenant = @IdTenant";

            return dbConfig.ExecuteScalar<int>(sSQL.ToString(), new DataParameter("@IDTenant", DataType.String, idTenant));
        } 
        #endregion
        

        /// <summary>
        /// Returns all MenuModuleInfo rows of the current context's tenant as an untyped DataTable.
        /// </summary>
        public DataTable GetModuleInfo()
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            DataTable result = new DataTable();
            dbConfig.ExecuteRead(result, "select * from MenuModuleInfo WHERE IDTenant = @IDTenant", new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            return result;

        }

        /// <summary>
        /// Hides and disables menu items in place in two passes. It never sets Visible or IsEnabled
        /// back to true, so a later pass cannot undo an earlier one.
        /// </summary>
        private void FilterItemsForUser(DataDB db, List<MenuItemConfig> menuItems, int idTenant, string user)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@UserName", DataType.String, user));
            dp.Add(new DataParameter("@IDTenant", DataType.Int, idTenant));

            // Collects the areas where at least one of the user's groups has Visible = 1, which
            // are the only areas whose items stay shown.
            string sql = @"
                SELECT DISTINCT ga.CodArea
                FROM GroupsArea ga 
                    INNER JOIN UserGroups ug ON ga.CodGroup = ug.CodGroup AND ga.IDTenant = ug.IDTenant 
                WHERE ug.UserName = @UserName
                AND ug.IDTenant = @IDTenant
                AND ga.Visible = 1";

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sql, dp);

            ILookup<string, string> areas = dt.Rows
               .OfType<DataRow>()
               .Select(a => DataTableHelper.GetField<string>(a, "CodArea"))
               .ToLookup(x => x, StringComparer.OrdinalIgnoreCase);
            void FilterItem(MenuItemConfig config)
            {
                config.Visible = false;
                config.IsEnabled = false;
            }

            // First pass: any item whose Area is not in the visible set is hidden.
            foreach (MenuItemConfig configToFilter in menuItems
                .Where(m => !areas.Contains(m.Area)))
            {
                FilterItem(configToFilter);
            }

            // Second pass: items that GetUserMenuSecurity reports as not visible are hidden. They
            // are matched by exact Name, and only the first item with that name is hidden.
            foreach (MenuSecurity item in GetUserMenuSecurity(user)
                .Where(a => !a.Visible))
            {
                MenuItemConfig config = menuItems.FirstOrDefault(a => a.Name == item.MenuItem);
                if (config != null)
                {
                    FilterItem(config);
                }
            }
        }

        private void MarkUserMyMenuItems(DataDB db, List<MenuItemConfig> menuItems, int idTenant, string user)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@UserName", DataType.String, user));
            dp.Add(new DataParameter("@IDTenant", DataType.Int, idTenant));

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, "SELECT [Item] FROM [MenuUsers] WHERE [IDTenant] = @IDTenant AND [UserName] = @UserName", dp);

            // Item names from MenuUsers go into a case-insensitive lookup. Every menu item whose
            // Name appears there gets IsMyMenu set to true.
            ILookup<string, string> userMyMenu = dt.Rows
               .OfType<DataRow>()
               .Select(a => DataTableHelper.GetField<string>(a, "Item"))
               .ToLookup(x => x, StringComparer.OrdinalIgnoreCase);

            if (userMyMenu.Count > 0)
            {
                menuItems.Where(a => userMyMenu.Contains(a.Name)).ToList().ForEach(a => a.IsMyMenu = true);
            }
        }

        /// <summary>
        /// Builds the menu tree for the current deployment and tenant, optionally limited to one DB
        /// source, and returns a private copy that is then filtered by onlyFolder, parentFolder and
        /// user.
        /// </summary>
        public List<MenuItemConfig> GetMenuTree(string parentFolder, string user, bool allCustomItems, string dbsource, bool onlyFolder = false)
        {
            List<MenuItemConfig> menuItems = new List<MenuItemConfig>();

            // One cache entry per deployment, tenant and source. Folder, subtree and per-user filtering all happen
            // after the copy, never on the cached list.
            string cacheEntityKey = "GetMenuTrees21_" + UserContextCore.Current.IdDeployment.ToString()
                + "_" + UserContextCore.Current.IdTenant.ToString()
                + "_" + (dbsource != null ? "S" + dbsource : "N");
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            // On a cache miss, SyncModuleInfo(false) runs before the tree query, and the fresh
            // list is stored under the key built above.
            if (!CacheManager.ContainsKey(GetType(), cacheEntityKey))
            {
                this.SyncModuleInfo(false);

                DataParameters dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@DBSource", DataType.String, dbsource));
                dataParameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

                // The recursive CTE walks MenuTrees down from the 'Root' parent, giving TreeLevel
                // 0 to the direct children of Root and one level more per step. INTERSECT keeps
                // only the rows that also pass the module filter: an enabled module, a
                // DBSourcesFunctionality row with Enabled = 1 for the source (any source when
                // @DBSource is null), and either a folder (ItemType 1) or an item of a type other
                // than 1 and 20 with a non-empty UIQualifiedName. INTERSECT also removes duplicate
                // rows.
                string sSQL = @"
                WITH Menu_Subtree(parent, item, lvl, sortindex, commandtimeout)
                AS
                ( 
                    -- Anchor Member (AM)
                    SELECT MenuTrees.Parent, MenuTrees.Item, 0, MenuTrees.SortIndex, 0 as CommandTimeout
                    FROM MenuTrees 
                    WHERE parent = 'Root'

                    UNION all
    
                    -- Recursive Member (RM)
                    SELECT MenuTrees.parent, MenuTrees.item, es.lvl+1, MenuTrees.SortIndex, 0 as CommandTimeout
                    FROM MenuTrees 
                        JOIN Menu_Subtree AS es
                        ON MenuTrees.parent = es.item
                )

                SELECT	
                    Menu_Subtree.parent,
                    Menu_Subtree.item,
                    MenuItems.Description,
                    MenuItems.ItemType, 
                    IsFolder = CASE MenuItems.ItemType WHEN 1 THEN 1 ELSE 0 END,
                    Menu_Subtree.lvl as TreeLevel,
                    MenuItems.UIQualifiedName,
                    MenuItems.EngineQualifiedName, MenuItems.EntityQualifiedName, 
                    MenuItems.Visible, 
                    MenuItems.CodArea,
                    Menu_Subtree.sortindex, 
                    isnull(ViewInfo.Attribute, 0) as Attribute,
                    isnull(MenuItemTimeout.CommandTimeout, 0) as CommandTimeout 
                from Menu_Subtree
                    INNER JOIN MenuItems On Menu_Subtree.Item = MenuItems.Item --and MenuItems.ItemType <> 23 -- 23 Widget
                    LEFT JOIN ViewInfo On MenuItems.Item = ViewInfo.Item
                    left join MenuItemTimeout on (Menu_Subtree.item = MenuItemTimeout.Item)
                INTERSECT
                SELECT 
                    Menu_Subtree.parent, Menu_Subtree.item, MenuItems.Description, MenuItems.ItemType, 
                    IsFolder = CASE MenuItems.ItemType WHEN 1 THEN 1 ELSE 0 END,
                    Menu_Subtree.lvl as TreeLevel,
                    MenuItems.UIQualifiedName,
                    MenuItems.EngineQualifiedName, MenuItems.EntityQualifiedName, 
                    MenuItems.Visible,
                    MenuItems.CodArea,
                    Menu_Subtree.sortindex,                    
                    isnull(ViewInfo.Attribute, 0) as Attribute,
                    isnull(MenuItemTimeout.CommandTimeout, 0) as CommandTimeout
                FROM Menu_Subtree 
                    INNER JOIN MenuItems On Menu_Subtree.Item = MenuItems.Item --and MenuItems.ItemType <> 23 -- 23 Widget
                    INNER JOIN MenuItemModule On Menu_Subtree.item = MenuItemModule.Item 
                    INNER JOIN MenuModuleInfo On MenuItemModule.CodModule = MenuModuleInfo.CodModule AND MenuModuleInfo.IDTenant = @IDTenant 
                    LEFT JOIN DBSourcesFunctionality On MenuItemModule.CodModule = DBSourcesFunctionality.CodModule and DBSourcesFunctionality.IDTenant = @IDTenant
                    Left JOIN ViewInfo On MenuItems.Item = ViewInfo.Item
                    left join MenuItemTimeout on (Menu_Subtree.item = MenuItemTimeout.Item)
                WHERE 
                        (MenuModuleInfo.Enabled = 1)   and DBSourcesFunctionality.Enabled =1
                    AND (
                         MenuItems.ItemType = 1 
                            OR   
                        (MenuItems.ItemType NOT IN (1,20) AND LEN(ISNULL(MenuItems.UIQualifiedName,'')) <> 0)
                    )                     
                    AND (DBSourcesFunctionality.DBSource = @DBSource Or @DBSource is  null) and DBSourcesFunctionality.IDTenant = @IDTenant";


                menuItems = db.ExecuteRead<List<MenuItemConfig>>(sSQL, dataParameters);
                CacheManager.Add(GetType(), cacheEntityKey, menuItems);
            }
            else
            {
                menuItems = CacheManager.Get<List<MenuItemConfig>>(GetType(), cacheEntityKey);
            }

            // A DataContract serialize and deserialize round trip makes a deep copy. Without it,
            // RemoveAll, FilterItem and IsMyMenu would change the list held in CacheManager and
            // affect later callers.
            menuItems = (List<MenuItemConfig>)SerializeHelper.DataContractDeserialize(SerializeHelper.DataContractSerialize(menuItems, false));
            if (onlyFolder)
            {
                // With onlyFolder, every entry whose Type is not Folder is removed.
                menuItems.RemoveAll(a => a.Type != ItemType.Folder);
            }

            // An empty parentFolder, or "root" in any letter case, keeps the whole tree. Any other
            // value restricts the list through FilterSubTree.
            if (!string.IsNullOrEmpty(parentFolder) && parentFolder.ToLower() != "root")
            {
                FilterSubTree(menuItems, parentFolder);
            }

            // Per-user filtering and IsMyMenu marking run only when a user name is given. Both use
            // the tenant from UserContextCore.Current and the db created above.
            if (!string.IsNullOrEmpty(user))
            {
                FilterItemsForUser(db, menuItems, UserContextCore.Current.IdTenant, user);
                MarkUserMyMenuItems(db, menuItems, UserContextCore.Current.IdTenant, user);
            }

            return menuItems;
        }


    }
}
