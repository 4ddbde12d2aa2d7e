/*
 * Loads and saves a user group's setup for the current tenant: its area and menu-item permissions,
 * the users who belong to it, and the dashboard parts enabled for it. Each Read overload checks
 * the security flag, refreshes the deployment's menu items through a stored procedure, then fills
 * the entity through ReadRows, ReadUsersMembership and ReadDashboard, with every query scoped to
 * UserContextCore.Current.IdTenant. PrepareUpdate prunes menu rows and stamps the group code, and
 * Update then deletes the group's stored rows and inserts the current ones. For a locked group,
 * Update rewrites only the membership. The configuration cache is cleared at the end of every
 * Update.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    /// <summary>
    /// Engine per DraggableGroupsEntity
    /// Accesso ai dati + catena di controlli del business
    /// </summary>
    public class GroupsEngine : CommonEngineBase
    {
        private GroupsEngine(string itemName)
            : base(itemName)
        {
        }
        /// <summary>
        /// Typed view of the mBusinessEntity field held by the base engine; the explicit cast
        /// throws if that field holds an entity of another type.
        /// </summary>
        public GroupsEntity Entity
        {
            get
            {
                return (GroupsEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// Base checks run first, and any non-null result from EstroHelper.CheckSecurityOperation
        /// is added to the same list as an error-type message that reuses only its text.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            MessageItem mi = EstroHelper.CheckSecurityOperation();
            if (mi != null)
            {
                messageList.Add(new MessageItem(mi.Text, -1, Pellarex.EstroAF.MessageType.Error));
            }
        }

        /// <summary>
        /// Builds a new, empty group: the empty group code passed to the three readers asks for the
        /// full lists of areas, menu items, tenant users and dashboard parts rather than the
        /// settings of an existing group.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            this.CheckSecurityFlag();
            // Menu items are refreshed before any rows are read, so ReadAreas and ReadMenuItems
            // see the deployment's current menu.
            UpdateMenuItems();
            base.Read();
            // The tenant always comes from the current user context, whatever the base read
            // loaded.
            Entity.IdTenant = UserContextCore.Current.IdTenant;
            ReadRows(string.Empty, false);
            ReadUsersMembership(string.Empty);
            ReadDashboard(string.Empty);
            return Entity;
        }

        /// <summary>
        /// Loads an existing group by key, then decides whether it may be deleted.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            this.CheckSecurityFlag();
            UpdateMenuItems();
            base.Read(pkValue, onlyBrowsing);
            Entity.IdTenant = UserContextCore.Current.IdTenant;
            // These readers use CodGroup and Locked, so they must run after base.Read has filled
            // them. Locked makes ReadAreas use an inner join, so a locked group shows only the
            // areas it has saved rows for.
            ReadRows(Entity.CodGroup, Entity.Locked);
            ReadUsersMembership(Entity.CodGroup);
            ReadDashboard(Entity.CodGroup);

            // Looks up user memberships in this group for the tenant, to set CanDelete.
            StringBuilder sqlListUsers = new StringBuilder();
            sqlListUsers.Append("SELECT * FROM UserGroups ");
            sqlListUsers.Append("WHERE CodGroup = @CodGroup and IDTenant = @IDTenant ");
            DataParameters paramListDataDB = new DataParameters();
            paramListDataDB.Add(new DataParameter("@CodGroup", DataType.String, this.Entity.CodGroup));
            paramListDataDB.Add(new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant));
            DataTable dt = new DataTable();
            DataDBFactory.DBCreate().ExecuteRead(dt, sqlListUsers.ToString(), paramListDataDB);
            // Any member blocks deletion; for example, two users in the group give two rows, so
            // CanDelete is false, and no rows give true.
            if (dt.Rows.Count > 0)
            {
                Entity.CanDelete = false;
            }
            else
            {
                Entity.CanDelete = true;
            }
            return Entity;
        }

        /// <summary>
        /// Starts a new group from a template: it is unlocked and deletable. Each list is read from
        /// the database only when the template left it null, so lists supplied by the template are
        /// kept.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.IdTenant = UserContextCore.Current.IdTenant;
            Entity.Locked = false;
            Entity.CanDelete = true;
            if (Entity.AreaRows == null)
            {
                ReadRows(string.Empty, false);
            }
            if (Entity.UserMemberships == null)
            {
                ReadUsersMembership(string.Empty);
            }
            if (Entity.DashboardGroupPartRow == null)
            {
                ReadDashboard(string.Empty);
            }
            return Entity;
        }

        /// <summary>
        /// Copies an existing group. The base result is stored in mBusinessEntity first because the
        /// Entity property reads that field. The copy is unlocked, deletable and starts with no
        /// users selected.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            mBusinessEntity = base.ReadFromEntity(entity);
            Entity.IdTenant = UserContextCore.Current.IdTenant;
            Entity.Locked = false;
            Entity.CanDelete = true;
            var selected = Entity.UserMemberships.Where(u => u.IsSelected != 0);
            foreach (var item in selected)
            {
                item.IsSelected = TempTableColumnIsSelected.Unselected;
            }
            return Entity;
        }

        /// <summary>
        /// Runs before Update. The ToList call copies the matching rows first, so removing them
        /// does not change UnfilteredSlave while it is being enumerated.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            //Rimuoviamo tutti Item del Menu che hanno tutte le abilitazioni settate a true perchè loro di default hanno tutte le proprietà a true
            Entity.AreaRows.UnfilteredSlave.Where(a => a.ActionDelete && a.ActionExecute && a.ActionInsert && a.ActionModify && a.ActionPrint && a.Visible).ToList().ForEach(a => Entity.AreaRows.UnfilteredSlave.Remove(a));
            // Every area row and every remaining menu row gets the group's code, so a group whose
            // code was only just entered saves its rows under that code.
            Entity.AreaRows.Master.ToList().ForEach(a => a.CodGroup = Entity.CodGroup);
            Entity.AreaRows.UnfilteredSlave.ForEach(a => a.CodGroup = Entity.CodGroup);
        }

        /// <summary>
        /// Writes the group according to its card state; the group row and its child rows are all
        /// written through the same db.
        /// </summary>
        protected override void Update(DataDB db)
        {
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    // Maps the card state onto the row State, so ExecuteUpdate inserts a new group
                    // or updates an existing one.
                    Entity.State = Entity.EntityState == CardEntityState.Added ? EntityState.Added : EntityState.Modified;
                    // A locked group keeps its stored areas, menus and dashboard parts; only its
                    // membership below is saved.
                    if (!Entity.Locked)
                    {
                        // The order matters: SetIDTenant marks every area and menu row as Added,
                        // DeleteOldData removes the group's stored rows, and the inserts that
                        // follow then replace those rows rather than add to them.
                        SetIDTenant();
                        DeleteOldData(db);
                        db.ExecuteUpdate(Entity, $"SELECT * FROM [GROUPS] WHERE [IdTenant] = {UserContextCore.Current.IdTenant}");
                        db.ExecuteUpdate(Entity.AreaRows.Master, $"SELECT * FROM [GroupsArea] WHERE [IdTenant] = {UserContextCore.Current.IdTenant}");
                        db.ExecuteUpdate(Entity.AreaRows.UnfilteredSlave, $"SELECT * FROM [GroupsAreaMenu] WHERE [IdTenant] = {UserContextCore.Current.IdTenant}");
                        // UpdateDashboard relies on DeleteOldData having already removed the
                        // group's non-predefined dashboard links.
                        UpdateDashboard(db);
                    }
                    UpdateUsersMembership(db);
                    break;
                case CardEntityState.Deleted:
                    DeleteData(db);
                    break;
                default:
                    break;
            }
            // Runs for every state, including the default branch that writes nothing.
            AppConfig.ClearConfigCache();
        }

        /// <summary>
        /// Rewrites the membership as a whole: it deletes every UserGroups row for the group and
        /// tenant, then inserts the users selected now. For example, with three users selected out
        /// of five, the old rows go and three new rows are added, each marked not predefined. When
        /// the entity is Deleted, only the delete runs.
        /// </summary>
        private void UpdateUsersMembership(DataDB db)
        {
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("CodGroup", DataType.String, Entity.CodGroup));
            dataParam.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            // The selected users are collected before the delete; the insert uses only this list.
            var usersMembership = Entity.UserMemberships.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();
            db.ExecuteCommand("delete from UserGroups where CodGroup = @CodGroup and IDTenant = @IDTenant ", dataParam);
            if (Entity.EntityState != CardEntityState.Deleted)
            {
                //Saving Membership
                usersMembership.ForEach(a =>
                {
                    a.State = EntityState.Added;
                    a.CodGroup = Entity.CodGroup;
                    a.IDTenant = Entity.IdTenant;
                    a.Predefined = false;
                });
                db.ExecuteUpdate(usersMembership, "select * from UserGroups");
            }
        }

        /// <summary>
        /// Inserts one DashboardTenantPartGroups row for each enabled part in the dashboard detail
        /// rows, tagged with the tenant and group and marked as Added.
        /// </summary>
        private void UpdateDashboard(DataDB db)
        {
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("CodGroup", DataType.String, Entity.CodGroup));
            dataParam.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            var rows = Entity.DashboardGroupPartRow.UnfilteredSlave.Where(a => a.IsEnabled).Select(x => new DashboardTenantPartGroups() { IDPart = x.IDDashboardParts, IDTenant = UserContextCore.Current.IdTenant, CodGroup = Entity.CodGroup, State = EntityState.Added }).ToList();
            db.ExecuteUpdate(rows, "select * from DashboardTenantPartGroups");
        }

        /// <summary>
        /// Marks every area and menu row as a new row for the current tenant, because DeleteOldData
        /// removes the stored copies before they are written again.
        /// </summary>
        private void SetIDTenant()
        {
            Entity.IdTenant = UserContextCore.Current.IdTenant;
            foreach (AreaRow row in Entity.AreaRows.Master)
            {
                row.IDTenant = UserContextCore.Current.IdTenant;
                row.State = EntityState.Added;
            }

            foreach (MenuItemRow row in Entity.AreaRows.UnfilteredSlave)
            {
                row.IDTenant = UserContextCore.Current.IdTenant;
                row.State = EntityState.Added;
            }
        }

        /// <summary>
        /// Deletes the group's menu rows, then its area rows, then its dashboard part links whose
        /// Predefined value is not true, so predefined links survive a save.
        /// </summary>
        private void DeleteOldData(DataDB db)
        {
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("@CodGroup", DataType.String, Entity.CodGroup));
            dataParam.Add(new DataParameter("@IdTenant", DataType.String, UserContextCore.Current.IdTenant));
            StringBuilder sql = new StringBuilder();
            sql.Append("DELETE FROM GroupsAreaMenu ");
            sql.Append("where CodGroup = @CodGroup ");
            sql.Append("AND IdTenant = @IdTenant ");
            db.ExecuteCommand(sql.ToString(), dataParam);

            sql.Clear();
            sql.Append("DELETE FROM GroupsArea ");
            sql.Append("where CodGroup = @CodGroup ");
            sql.Append("AND IdTenant = @IdTenant ");
            db.ExecuteCommand(sql.ToString(), dataParam);
            // This parameter is added only here because only the last statement uses it.
            dataParam.Add(new DataParameter("@Predefined", DataType.Boolean, true));
            db.ExecuteCommand("DELETE FROM DashboardTenantPartGroups WHERE IDTenant = @IdTenant AND CodGroup = @CodGroup AND Predefined <> @Predefined", dataParam);
        }

        /// <summary>
        /// Used for a Deleted group: removes its area rows, menu rows and Groups row, then its
        /// non-predefined dashboard links, all for the current tenant.
        /// </summary>
        private void DeleteData(DataDB db)
        {
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("@CodGroup", DataType.String, Entity.CodGroup));
            dataParam.Add(new DataParameter("@IdTenant", DataType.String, UserContextCore.Current.IdTenant));
            StringBuilder sql = new StringBuilder();
            sql.Append("DELETE FROM GroupsArea ");
            sql.Append("where CodGroup = @CodGroup ");
            sql.Append("AND IdTenant = @IdTenant ");
            db.ExecuteCommand(sql.ToString(), dataParam);
            sql.Clear();
            sql.Append("DELETE FROM GroupsAreaMenu ");
            sql.Append("where CodGroup = @CodGroup ");
            sql.Append("AND IdTenant = @IdTenant ");
            db.ExecuteCommand(sql.ToString(), dataParam);

            sql.Clear();
            sql.Append("DELETE FROM Groups ");
            sql.Append("where CodGroup = @CodGroup ");
            sql.Append("AND IdTenant = @IdTenant ");
            db.ExecuteCommand(sql.ToString(), dataParam);
            dataParam.Add(new DataParameter("@Predefined", DataType.Boolean, true));
            db.ExecuteCommand("DELETE FROM DashboardTenantPartGroups WHERE IDTenant = @IdTenant AND CodGroup = @CodGroup AND Predefined <> @Predefined", dataParam);
        }

        /// <summary>
        /// Returns one row for each user of the tenant. IsSelected is 1 when the left join finds
        /// that user in the given group and 0 when it does not. For example, with users A and B and
        /// only A in group G, A comes back with IsSelected 1 and CodGroup G, and B with IsSelected
        /// 0 and no CodGroup.
        /// </summary>
        private void ReadUsersMembership(string codGroup)
        {
            DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
            DataParameters paramListDataDB = new DataParameters();
            paramListDataDB.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            paramListDataDB.Add(new DataParameter("CodGroup", DataType.String, codGroup));
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("select IsSelected = case ISNULL(ug.CodGroup, '') when '' then 0 else 1 end, u.UserName, ug.CodGroup  ");
            sbQuery.Append("from users u left ");
            sbQuery.Append("join UserGroups ug ");
            sbQuery.Append("on u.IDTenant = ug.IDTenant and u.UserName = ug.UserName ");
            sbQuery.Append("and ug.CodGroup = @CodGroup ");
            sbQuery.Append("where u.IDTenant = @IDTenant ");
            ObservableList<UserMembership> rows = db.ExecuteRead<ObservableList<UserMembership>>(sbQuery.ToString(), paramListDataDB);
            Entity.UserMemberships = rows;
        }

        /// <summary>
        /// Builds the area-to-menu-item master/detail list. ObservableList1N pairs the two lists
        /// through the IdLink property.
        /// </summary>
        private void ReadRows(string codGroup, bool locked)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
            var rel = new PropertyRelation("IdLink", "IdLink", DataType.String);
            List<AreaRow> areas = ReadAreas(codGroup, dbConfig, locked);
            List<MenuItemRow> items = ReadMenuItems(codGroup, dbConfig);

            // Each area gets its list index as IdLink, and each menu item with the same CodArea
            // gets that index too. For example, areas Sales and Admin get 0 and 1, and every Admin
            // item gets 1. Items whose CodArea matches no area keep the IdLink they were read
            // with.
            for (var i = 0; i < areas.Count; i++)
            {
                areas[i].IdLink = i;
                List<MenuItemRow> toBind = items.Where(a => a.CodArea == areas[i].CodArea).ToList();
                foreach (MenuItemRow m in toBind)
                {
                    m.IdLink = i;
                }
            }
            Entity.AreaRows = new ObservableList1N<AreaRow, MenuItemRow>(areas, items, rel);
        }

        /// <summary>
        /// Pairs each dashboard with its parts through IDDashboard, giving the list that
        /// UpdateDashboard later scans for enabled parts.
        /// </summary>
        private void ReadDashboard(string codGroup)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
            var rel = new PropertyRelation("IDDashboard", "IDDashboard", DataType.String);
            List<DashboardRow> row = ReadDashboardRow(dbConfig);
            List<DashboardPartsRow> parts = ReadDashboardPartsRow(dbConfig, codGroup);
            Entity.DashboardGroupPartRow = new ObservableList1N<DashboardRow, DashboardPartsRow>(row, parts, rel);
        }

        /// <summary>
        /// Reads every dashboard, with no tenant filter, sorted by area and then description.
        /// </summary>
        private List<DashboardRow> ReadDashboardRow(DataDB dbConfig)
        {
            var sql = "SELECT IDDashboard,Description,CodArea FROM Dashboards ORDER BY CodArea, Description";
            return dbConfig.ExecuteRead<List<DashboardRow>>(sql);
        }

        /// <summary>
        /// Returns every part in the dashboard tree. IsEnabled is the count of this tenant's links
        /// between the group and the part, cast to bit, so 0 gives false and any positive count
        /// gives true. When the left join finds no link, DPG.CodGroup is null and the count is 0.
        /// </summary>
        private List<DashboardPartsRow> ReadDashboardPartsRow(DataDB dbConfig, string codGroup)
        {
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("@CodGroup", DataType.String, codGroup));
            dataParam.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            String sql =
                @"SELECT DT.*,DP.Description, DPG.IDTenant, DPG.CodGroup,
CAST((select Count(*) from [dbo].[DashboardTenantPartGroups] where codgroup = DPG.CodGroup and IDTenant = DPG.IDTenant and IDPart = DP.IDPart) as bit) as IsEnabled
FROM DashboardTree DT
INNER JOIN DashboardParts DP ON DT.IDPart = DP.IDPart
LEFT join DashboardTenantPartGroups DPG ON  DPG.IDPart = dt.IDPart AND DPG.IDTenant = @IDTenant AND DPG.CodGroup = @CodGroup
ORDER BY DP.Description";
            return dbConfig.ExecuteRead<List<DashboardPartsRow>>(sql, dataParam);
        }

        /// <summary>
        /// Lists the deployment's areas from xmlarea together with the root-level menu items of
        /// ItemType 1; the UNION drops identical rows. A locked group uses an inner join, so only
        /// areas with saved groupsarea rows are returned; otherwise a left join returns every area.
        /// When no setting is saved, each action flag falls back to 1 and Visible falls back to 0,
        /// so an unsaved area comes back hidden with all actions allowed.
        /// </summary>
        private List<AreaRow> ReadAreas(string codGroup, DataDB dbConfig, bool locked)
        {
            const string standardInnerJoin = "inner";
            const string standardLeftJoin = "left";
            var join = locked ? standardInnerJoin : standardLeftJoin;
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("@CodGroup", DataType.String, codGroup));
            dataParam.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            dataParam.Add(new DataParameter("@IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));
            String sql =
                $@"
                SELECT IDTenant = @IDTenant, CodGroup = @CodGroup, xa.codarea , 1 as FolderType, xa.item, xa.Description, 
	                Visible = case isnull(ga.Visible, 0) when 1 then 1 else isnull(ga.Visible, 0) end, 
	                ActionInsert = case isnull(ActionInsert, 1) when 1 then 1 else ActionInsert end, 
	                ActionDelete = case isnull(ActionDelete, 1) when 1 then 1 else ActionDelete end, 
	                ActionModify = case isnull(ActionModify, 1) when 1 then 1 else ActionModify end, 
	                ActionPrint = case isnull(ActionPrint, 1) when 1 then 1 else ActionPrint end, 
	                ActionExecute = case isnull(ActionExecute, 1) when 1 then 1 else ActionExecute end 
                FROM 
	                ( 
		                SELECT * FROM xmlarea where IdDeployment = @IdDeployment
		                UNION
		                SELECT @IdDeployment as [IdDeployment], mi.CodArea, mi.Description, mi.Item, 1 as Enabled, mt.SortIndex, 1 as IsStandard 
		                FROM MenuTrees mt 
			                inner join menuitems mi ON (mi.Item = mt.Item) 
		                WHERE parent = 'Root' AND mi.ItemType = 1
	                ) xa 
		                {join} JOIN groupsarea ga on xa.codarea = ga.codarea  and ga.CodGroup = @CodGroup and ga.IDTenant = @IDTenant 
                where IdDeployment = @IdDeployment 
                ORDER BY xa.SortIndex ";
            return dbConfig.ExecuteRead<List<AreaRow>>(sql, dataParam);
        }

        ///<summary> readMenuItems. </summary>
        private List<MenuItemRow> ReadMenuItems(string codGroup, DataDB dbConfig)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select * from FunAllGroupsAreaMenu(@IdDeployment, @IDTenant, @CodGroup) order by description asc ");
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("@CodGroup", DataType.String, codGroup));
            dataParam.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            dataParam.Add(new DataParameter("@IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));
            return dbConfig.ExecuteRead<List<MenuItemRow>>(sql.ToString(), dataParam);
        }

        /// <summary>
        /// Runs the UpdateMenuItems stored procedure for the current deployment on the default
        /// connection, while the readers above use the AppConfig connection string.
        /// </summary>
        private void UpdateMenuItems()
        {
            DataDB dbConfig = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@IdDeployment", DataType.String, UserContextCore.Current.IdDeployment));
            dbConfig.ExecuteStoredProc("UpdateMenuItems", par);
        }
    }
}
