/*
 * Runs the user-group card with three grids: area permissions, menu-item permissions and dashboard
 * parts. The constructor hooks cell-edit guards on the two permission grids, and OnInit forbids
 * adding rows. OnDataLoaded sets which grids are read-only from Entity.Locked and whether security
 * is enabled. OnBeforeAction refuses Insert when security is off and raises mDisableSave, which
 * OnAllowAction then uses to refuse Save. OnAction carries out the bulk visibility and enable
 * toggles, which OnAllowAction permits only while the target grid is editable.
 */
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class GroupsManager: CommonUIManager
    {
        private CardCommand mServerCommand;
        /// <summary>
        /// Set when OnBeforeAction refuses an Insert; while it is true, OnAllowAction refuses Save.
        /// It is cleared only in OnDataLoaded, with security off, for an entity that is not Added.
        /// </summary>
        private bool mDisableSave;
        public GridControlDescriptor AreasPermissions { get; protected set; }
        public GridControlDescriptor MenuItemsPermissions { get; protected set; }
        public GridControlDescriptor DashboardParts { get; protected set; }

        public GroupsEntity Entity => (GroupsEntity)mEntity;

        public GroupsManager()
        {
            // Plain assignment, so each grid keeps just this one BeforeDataEdit handler.
            AreasPermissions.BeforeDataEdit = this.AreasPermissions_BeforeDataEdit;
            MenuItemsPermissions.BeforeDataEdit = this.MenuItemsPermissions_BeforeDataEdit;
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            // DashboardParts allows neither adding nor deleting rows; the permission grids only
            // forbid adding.
            DashboardParts.AllowAddNew = false;
            DashboardParts.AllowDelete = false;
            AreasPermissions.AllowAddNew = false;
            MenuItemsPermissions.AllowAddNew = false;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            
            DashboardParts.IsReadOnly = Entity.Locked;
            // Both permission grids start editable on every load; the checks below can only lock
            // them again, and Locked is applied last so it wins whatever the security setting.
            AreasPermissions.IsReadOnly = false;
            MenuItemsPermissions.IsReadOnly = false;

            if (!Pellarex.EstroAF.Core.UserContextCore.Current.SecurityEnabled)
            {
                // A new (Added) entity keeps a pending save block; any other loaded entity clears
                // it.
                if (Entity.EntityState != CardEntityState.Added) mDisableSave = false;
                AreasPermissions.IsReadOnly = true;
                MenuItemsPermissions.IsReadOnly = true;
                CheckSecurityOperation();
            }
            if (Entity.Locked)
            {
                AreasPermissions.IsReadOnly = true;
                MenuItemsPermissions.IsReadOnly = true;
            }
        }

        protected override void OnAfterAction(string action)
        {
            // For Modify the only effect is the warning on a Locked group; base.OnAfterAction runs
            // only for other actions.
            if (action == "Modify")
            {
                if (Entity.Locked)
                {
                    MessageList messages = new MessageList();
                    messages.Add(new MessageItem("Per un gruppo predefinito di prodotto è possibile modificare solo gli utenti associati.", -1, MessageType.Warning));
                    this.ClientCommand.ShowUserMessage(new TextItem("Gruppo di prodotto"), messages);
                }
            }
            else
            {
            base.OnAfterAction(action);
        }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // With security off, Insert shows the message from EstroHelper.CheckSecurityOperation,
            // locks both permission grids, sets mDisableSave and returns that list instead of the
            // base result.
            if (action == "Insert" && !Pellarex.EstroAF.Core.UserContextCore.Current.SecurityEnabled)
            {
                MessageItem message = EstroHelper.CheckSecurityOperation();
                MessageList list = new MessageList();
                list.Add(message);
                this.ClientCommand.ShowUserMessage(new TextItem("Operazione non consentita"), list);
                AreasPermissions.IsReadOnly = true;
                MenuItemsPermissions.IsReadOnly = true;
                mDisableSave = true;
                return list;
            }
            return base.OnBeforeAction(action);
        }


        protected override void OnAction(string action)
        {
            // The base action runs first; the cases below then change rows of the loaded Entity.
            base.OnAction(action);
            switch (action)
            {
                case "GCVisibleAll":
                    // Uses the CodArea of the selected menu-item row: with a row in area X
                    // selected, every AreaRows slave row with CodArea X becomes visible. With no
                    // MenuItemRow selected, nothing changes.
                    if (MenuItemsPermissions.CurrentItem is MenuItemRow)
                    {
                        string currentArea = ((MenuItemRow)MenuItemsPermissions.CurrentItem).CodArea;
                        // ToList is needed because ForEach is a List<T> method, not a LINQ one.
                        Entity.AreaRows.Slave.Where(a => a.CodArea == currentArea).ToList().ForEach(a => a.Visible = true);
                    }
                    break;
                case "GCInvisibleAll":
                    if (MenuItemsPermissions.CurrentItem is MenuItemRow)
                    {
                        string currentArea = ((MenuItemRow)MenuItemsPermissions.CurrentItem).CodArea;
                        Entity.AreaRows.Slave.Where(a => a.CodArea == currentArea).ToList().ForEach(a => a.Visible = false);
                    }
                    break;
                case "PartiEnabledALL":
                    DashboardGroupPartRowEnabledDisabledParts(true);
                    break;
                case "PartiDisabledALL":
                    DashboardGroupPartRowEnabledDisabledParts(false);
                    break;
                default: break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Aggiungi":
                case "Rimuovi":
                    // Adding and removing need security enabled and the card in Modified or Added
                    // state.
                    return Pellarex.EstroAF.Core.UserContextCore.Current.SecurityEnabled && (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added);
                case "Insert":
                    return Pellarex.EstroAF.Core.UserContextCore.Current.SecurityEnabled;
                case "Delete":
                    // Delete also needs Entity.CanDelete; Save is refused while mDisableSave is
                    // set.
                    return Pellarex.EstroAF.Core.UserContextCore.Current.SecurityEnabled && Entity.CanDelete;
                case "Save":
                    if (mDisableSave) return false;
                    else return base.OnAllowAction(action);
                case "OpenMemo":
                    return true;
                case "SelectTemplate":
                case "DeleteTemplate":
                case "SaveTemplate":
                    if (Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant != 1) return false;
                    else return base.OnAllowAction(action);
                case "GCInvisibleAll":
                case "GCVisibleAll":
                    // Each bulk toggle is allowed only while the grid it acts on is editable and
                    // the card has a state other than None.
                    return !MenuItemsPermissions.IsReadOnly && Entity.EntityState != CardEntityState.None;
                case "PartiEnabledALL":
                case "PartiDisabledALL":
                    return !DashboardParts.IsReadOnly && Entity.EntityState != CardEntityState.None;
                default:
                    return base.OnAllowAction(action);
            }
        }
        /// <summary>
        /// Area code and item type are fixed per row; an edit of either gets the "Campo non
        /// editabile" cancel message.
        /// </summary>
        protected void AreasPermissions_BeforeDataEdit(BeforeDataEditArg arg)
        {
            switch (arg.Property)
            {
                case "CodArea":
                case "ItemType":
                    arg.CancelMessage = new TextItem("Campo non editabile");
                    break;
            }
        }

        protected void MenuItemsPermissions_BeforeDataEdit(BeforeDataEditArg arg)
        {
            switch (arg.Property)
            {
                case "Description":
                case "ItemType":
                    arg.CancelMessage = new TextItem("Campo non editabile");
                    break;
                // The five action columns depend on the row's item type; a null result from
                // ImpostaColonneNonEditabili leaves the edit alone.
                case "ActionPrint":
                case "ActionInsert":
                case "ActionDelete":
                case "ActionModify":
                case "ActionExecute":
                    TextItem message = ImpostaColonneNonEditabili(arg.CurrentItem as MenuItemRow, arg.Property);
                    if (message != null)
                        arg.CancelMessage = message;
                    break;
                default: break;
                    
            }
        }

        /// <summary>
        /// Returns the cancel message when the column does not apply to the row's item type, and
        /// null when it does. A null row blocks every column. Item types not listed allow all five
        /// columns. For example, Card allows Insert, Modify, Delete and Print but not Execute,
        /// while Report allows only Print.
        /// </summary>
        private TextItem ImpostaColonneNonEditabili(MenuItemRow currentRow, string property)
        {
            TextItem message = new TextItem("Campo non editabile");
            if (currentRow == null)
                return message;
            switch (currentRow.ItemType)
            {
                case ItemType.Card:
                case ItemType.GridEdit:
                case ItemType.LaserForm:
                case ItemType.RelationalGridRelational:
                    if (property != "ActionInsert" && property != "ActionModify" && property != "ActionDelete" && property != "ActionPrint")
                        return message;
                    break;
                // These grid and insert-edit types, like both dashboard types further down, accept
                // only the Execute column.
                case ItemType.HierarchicalGrid:
                case ItemType.InsertEditInfo:
                case ItemType.InsertEditInfoAutomatic:
                case ItemType.MasterDetail:
                case ItemType.MasterDetails12:
                    if (property != "ActionExecute")
                        return message;
                    break;
                case ItemType.Report:
                case ItemType.ReportDatalist:
                    if (property != "ActionPrint")
                        return message;
                    break;
                case ItemType.Dashboard:
                    if (property != "ActionExecute")
                        return message;
                    break;
                case ItemType.DashboardInsert:
                    if (property != "ActionExecute")
                        return message;
                    break;
            }
            return null;
        }
        /// <summary>
        /// Sets IsEnabled on every dashboard part row to the given state; PartiEnabledALL passes
        /// true and PartiDisabledALL passes false.
        /// </summary>
        private void DashboardGroupPartRowEnabledDisabledParts(bool state)
        {
            Entity.DashboardGroupPartRow.Slave.ToList().ForEach(a => a.IsEnabled = state);
        }
    }
}
