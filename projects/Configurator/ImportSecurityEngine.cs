using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System.Web;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data;

namespace Configurator
{
    public class ImportSecurityEngine : ActionViewEngineBase
    {
        private ImportSecurityEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// The as cast yields null when mEntity is not an ImportSecurityEntity, so callers depend
        /// on the base Read having built the right entity type.
        /// </summary>
        public ImportSecurityEntity Entity
        {
            get { return mEntity as ImportSecurityEntity; }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // mEntity must be assigned first, because the Entity getter reads it and would return
            // null on the next line otherwise.
            base.mEntity = base.Read(param);
            // A new Errors temp table is built on every Read; its TableName is later used by
            // ClearErrorsTempTable and GetSQLInsertError.
            Entity.Errors = CreateErrorsTempTable();
            return Entity;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            // Base checks run first, then the Import-only check adds a warning when PercorsoFile
            // is null, empty or whitespace.
            base.CheckEntity(messageList, action);
            if (action == "Import")
            {
                if (string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                    messageList.Add(new MessageItem("Specificare un file dal quale importare i gruppi", -1, MessageType.Warning));
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity output = null;
            // Import is the only action; any other name throws NotImplementedException.
            if (actionName == "Import")
            {
                output = new ResultEntity();
                ImportSecurity(output);
            }
            else
                throw new NotImplementedException();
            return output;
        }

        private void ImportSecurity(ResultEntity result)
        {
            // Rows left by an earlier import are deleted first, so the returned table holds only
            // this run's messages.
            ClearErrorsTempTable();
            // XDocument.Parse throws on malformed or empty XML, before any group or user is
            // touched.
            XDocument xDoc = XDocument.Parse(Entity.XmlContent);
            List<XElement> groups = xDoc.XPathSelectElements("./Root/Groups/*").ToList();
            List<XElement> users = xDoc.XPathSelectElements("./Root/Users/*").ToList();
            bool importOk = true;
            if (groups != null)
                importOk = ImportGroups(groups);
            // Users are imported even when a group produced a message; either one makes ImportOk
            // false.
            if (users != null)
                importOk &= ImportUsers(users);
            // The table is refreshed after all inserts so the Errors object returned in Data holds
            // the rows just written.
            Refresh(Entity.Errors);           
            result.Data.Add(Entity.Errors);
            result.Data.Add("ImportOk", importOk);
        }

        private bool ImportUsers(List<XElement> users)
        {
            // A single UsersEngine is reused for every user; each pass replaces its business
            // entity with SetBusinessEntity.
            UsersEngine engine = CreateEngine<UsersEngine>("Users");
            bool output = true;
            foreach (XElement xUser in users)
            {
                string userName = XDocumentHelper.GetAttributeValue<string>(xUser, "UserName");
                string description = XDocumentHelper.GetAttributeValue<string>(xUser, "Description");

                UsersEntity entity = GetUserEntity(engine, userName);
                entity.Description = description;

                // Without a UserSecurity element, the five flags keep whatever GetUserEntity
                // loaded.
                XElement xUserSecurity = xUser.XPathSelectElement("./UserSecurity");
                if (xUserSecurity != null)
                {
                    entity.UserSecurity.CompanyTemplateAllow = XDocumentHelper.GetAttributeValue<bool>(xUserSecurity, "CompanyTemplateAllow");
                    entity.UserSecurity.ExportDeny = XDocumentHelper.GetAttributeValue<bool>(xUserSecurity, "ExportDeny");
                    entity.UserSecurity.PrintDeny = XDocumentHelper.GetAttributeValue<bool>(xUserSecurity, "PrintDeny");
                    entity.UserSecurity.TemplateDeny = XDocumentHelper.GetAttributeValue<bool>(xUserSecurity, "TemplateDeny");
                    entity.UserSecurity.ReadOnly = XDocumentHelper.GetAttributeValue<bool>(xUserSecurity, "ReadOnly");
                }

                XElement xUserGroups = xUser.XPathSelectElement("./UserGroups");
                if (xUserGroups != null)
                {
                    ImportUserGroups(userName, xUserGroups, entity);
                }

                // WarningOff is set on every imported user before the check runs.
                entity.WarningOff = true;
                engine.SetBusinessEntity(entity);

                MessageList msgList = new MessageList();
                // The check does not stop the save: ExecuteUpdate below still runs when the check
                // returned messages, and both sets of messages are recorded.
                engine.ExecuteCheckEntity(msgList);
                string errPrefix = "Username";
                foreach (MessageItem msg in msgList)
                {
                    // Each message becomes a row with NodoDescr "Username-" followed by the user
                    // name, for example "Username-guest".
                    InsertMessage(userName, msg, errPrefix);
                }
                if (msgList.Count > 0)
                    output = false;


                ResultEntity result = engine.ExecuteUpdate();
                foreach (MessageItem msg in result.MessageList)
                {
                    InsertMessage(userName, msg, errPrefix);
                }
                if (result.MessageList.Count > 0)
                    output = false;
            }
            return output;
        }

        private bool ImportGroups(List<XElement> groups)
        {
            // As with users, one GroupsEngine serves every group in the file.
            GroupsEngine engine = CreateEngine<GroupsEngine>("Groups");
            bool output = true;
            foreach (XElement xGroup in groups)
            {
                string codGroup = XDocumentHelper.GetAttributeValue<string>(xGroup, "CodGroup");
                string description = XDocumentHelper.GetAttributeValue<string>(xGroup, "Description");

                GroupsEntity entity = GetGroupEntity(engine, codGroup);
                entity.Description = description;

                XElement xAreas = xGroup.XPathSelectElement("./Areas");

                // Areas and menu items are applied to the entity before the check and save, so
                // unknown entries are reported but the remaining changes are still saved.
                bool importAreaOk = ImportAreas(codGroup, xAreas, entity);

                XElement xMenuItems = xGroup.XPathSelectElement("./Menus");

                bool importMenuOk = ImportMenuItems(codGroup, xMenuItems, entity);

                engine.SetBusinessEntity(entity);

                MessageList msgList = new MessageList();
                engine.ExecuteCheckEntity(msgList);
                string errPrefix = "Group";
                foreach (MessageItem msg in msgList)
                {
                    InsertMessage(codGroup, msg, errPrefix);
                }
                if (msgList.Count > 0)
                    output = false;


                ResultEntity result = engine.ExecuteUpdate();
                foreach (MessageItem msg in result.MessageList)
                {
                    InsertMessage(codGroup, msg, errPrefix);
                }
                if (result.MessageList.Count > 0)
                    output = false;

                // A missing area or menu item makes the result false even when the check and
                // update produced no messages.
                if (!importAreaOk || !importMenuOk)
                    output = false;
            }
            return output;
        }

        private void ClearErrorsTempTable()
        {
            StringBuilder sb = new StringBuilder();
            // Deletes every row of the temp table named by Entity.Errors, then reloads it so the
            // in-memory table matches.
            sb.AppendFormat("DELETE FROM {0}", Entity.Errors.TableName);
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sb.ToString());
            Refresh(Entity.Errors);
        }

        /// <summary>
        /// Returns true when there is no Areas element. Otherwise each child is matched by CodArea
        /// against entity.AreaRows.Master; an unknown code adds a warning and returns false, but
        /// the loop continues with the remaining areas.
        /// </summary>
        private bool ImportAreas(string codGroup, XElement xAreas, GroupsEntity entity)
        {
            bool output = true;
            if (xAreas == null)
                return output;
            string errPrefix = "Group";
            List<XElement> mAreas = xAreas.XPathSelectElements("./*").ToList();
            foreach (XElement xArea in mAreas)
            {
                string codArea = XDocumentHelper.GetAttributeValue<string>(xArea, "CodArea");
                // When several rows share a CodArea, only the first one is updated.
                AreaRow area = entity.AreaRows.Master.Where(a => a.CodArea == codArea).FirstOrDefault();
                if (area == null)
                {
                    output = false;
                    InsertMessage(codGroup, new MessageItem("Area non esistente all'interno del database di configurazione, file xml non coerente con la configurazione esistente", -1, MessageType.Warning), errPrefix);
                }
                else
                {
                    area.CodGroup = codGroup;
                    area.ActionDelete = XDocumentHelper.GetAttributeValue<bool>(xArea, "ActionDelete");
                    area.ActionExecute = XDocumentHelper.GetAttributeValue<bool>(xArea, "ActionExecute");
                    area.ActionInsert = XDocumentHelper.GetAttributeValue<bool>(xArea, "ActionInsert");
                    area.ActionModify = XDocumentHelper.GetAttributeValue<bool>(xArea, "ActionModify");
                    area.ActionPrint = XDocumentHelper.GetAttributeValue<bool>(xArea, "ActionPrint");
                    area.Visible = XDocumentHelper.GetAttributeValue<bool>(xArea, "Visible");
                }
            }
            return output;
        }

        /// <summary>
        /// Adds a group row for each code not already linked to the user. Existing links that the
        /// XML does not name are kept, and a code listed twice reuses the same row.
        /// </summary>
        private void ImportUserGroups(string userName, XElement xGroups, UsersEntity entity)
        {
            List<XElement> mGroups = xGroups.XPathSelectElements("./*").ToList();
            foreach (XElement xGroup in mGroups)
            {
                string codGroup = XDocumentHelper.GetAttributeValue<string>(xGroup, "CodGroup");
                RowGroup rowGroup = entity.RowGroups.Where(a => a.CodGroup == codGroup).FirstOrDefault();
                if (rowGroup == null)
                {
                    rowGroup = entity.RowGroups.CreateRow();
                    entity.RowGroups.Add(rowGroup);
                }
                rowGroup.UserName = userName;
                rowGroup.CodGroup = codGroup;
            }
        }

        /// <summary>
        /// Returns true when there is no Menus element. Items are matched by the MenuItem attribute
        /// alone in AreaRows.UnfilteredSlave; the XML's CodArea is then written onto the matched
        /// row instead of being used in the lookup.
        /// </summary>
        private bool ImportMenuItems(string codGroup, XElement xMenuItems, GroupsEntity entity)
        {
            bool output = true;
            if (xMenuItems == null)
                return output;
            string errPrefix = "Group";
            List<XElement> mMenuItems = xMenuItems.XPathSelectElements("./*").ToList();
            foreach (XElement xMenuItem in mMenuItems)
            {
                string menuItem = XDocumentHelper.GetAttributeValue<string>(xMenuItem, "MenuItem");
                string codArea = XDocumentHelper.GetAttributeValue<string>(xMenuItem, "CodArea");
                MenuItemRow item = entity.AreaRows.UnfilteredSlave.Where(a => a.MenuItem == menuItem).FirstOrDefault();
                if (item == null)
                {
                    output = false;
                    // The missing item's name goes into the warning text, so several failures for
                    // one group can be told apart in the Errors table.
                    InsertMessage(codGroup, new MessageItem(string.Format("Voce di Menu <{0}> non esistente all'interno del database di configurazione, file xml non coerente con la configurazione esistente", menuItem), -1, MessageType.Warning), errPrefix);
                }
                else
                {
                    item.CodArea = codArea;
                    item.MenuItem = menuItem;
                    item.CodGroup = codGroup;
                    item.ActionDelete = XDocumentHelper.GetAttributeValue<bool>(xMenuItem, "ActionDelete");
                    item.ActionExecute = XDocumentHelper.GetAttributeValue<bool>(xMenuItem, "ActionExecute");
                    item.ActionInsert = XDocumentHelper.GetAttributeValue<bool>(xMenuItem, "ActionInsert");
                    item.ActionModify = XDocumentHelper.GetAttributeValue<bool>(xMenuItem, "ActionModify");
                    item.ActionPrint = XDocumentHelper.GetAttributeValue<bool>(xMenuItem, "ActionPrint");
                    item.Visible = XDocumentHelper.GetAttributeValue<bool>(xMenuItem, "Visible");

                }
            }
            return output;
        }

        /// <summary>
        /// Builds the group entity that the import will fill. When OverrideGroupsIfExists is not
        /// true, it always starts from a blank entity.
        /// </summary>
        private GroupsEntity GetGroupEntity(GroupsEngine engine, string codGroup)
        {
            GroupsEntity entity = null;
            // Only in override mode is the tenant's Groups table queried. A match loads that
            // group's stored data as the starting point, no match gives a blank one, and both are
            // marked Added.
            if (Entity.OverrideGroupsIfExists == true)
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sb = new StringBuilder();
                sb.Append("Select * ");
                sb.Append("from Groups ");
                sb.Append("Where IDTenant = @IDTenant and CodGroup = @CodGroup ");

                DataParameters param = new DataParameters();
                param.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                param.Add(new DataParameter("@CodGroup", DataType.String, codGroup));

                DataTable dt = new DataTable();
                db.ExecuteRead(dt, sb.ToString(), param);
                if (dt.Rows.Count > 0)
                {
                    entity = engine.ExecuteRead<GroupsEntity>(codGroup);
                    entity.EntityState = CardEntityState.Added;
                }
                else
                {
                    entity = engine.ExecuteRead<GroupsEntity>();
                    entity.EntityState = CardEntityState.Added;
                }
            }
            else
                entity = engine.ExecuteRead<GroupsEntity>();
            // CodGroup is set last so it holds the XML code in every branch.
            entity.CodGroup = codGroup;
            return entity;
        }

        /// <summary>
        /// Same pattern as GetGroupEntity, keyed on UserName in the tenant's Users table and
        /// controlled by OverrideUsersIfExists.
        /// </summary>
        private UsersEntity GetUserEntity(UsersEngine engine, string userName)
        {
            UsersEntity entity = null;
            if (Entity.OverrideUsersIfExists == true)
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sb = new StringBuilder();
                sb.Append("Select * ");
                sb.Append("from Users ");
                sb.Append("Where IDTenant = @IDTenant and UserName = @UserName ");

                DataParameters param = new DataParameters();
                param.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                param.Add(new DataParameter("@UserName", DataType.String, userName));

                DataTable dt = new DataTable();
                db.ExecuteRead(dt, sb.ToString(), param);
                if (dt.Rows.Count > 0)
                {
                    entity = engine.ExecuteRead<UsersEntity>(userName);
                    entity.EntityState = CardEntityState.Added;
                }
                else
                {
                    entity = engine.ExecuteRead<UsersEntity>();
                    entity.EntityState = CardEntityState.Added;
                }
            }
            else
                entity = engine.ExecuteRead<UsersEntity>();
            entity.UserName = userName;
            return entity;
        }

        /// <summary>
        /// WHERE 1 = 0 copies only the column shape, giving an empty table. NodoDescr holds
        /// "prefix-name", for example "Group-ADMIN" (11 chars), in a VARCHAR(MAX) column.
        /// </summary>
        protected virtual TempTable CreateErrorsTempTable()
        {
            StringBuilder sb = new StringBuilder();
            // Besides NodoDescr, each row holds an INT ErrorType, copied from MessageItem.Type,
            // and a Text Description holding the message text.
            sb.Append("SELECT CAST('' As VARCHAR(MAX)) As NodoDescr, CAST(0 As INT) As ErrorType, CAST('' As Text) As Description ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.AppendFormat("WHERE 1 = 0 ");

            // The table is registered under the name "Errors", with rows typed as
            // ImportGroupErrorRow.
            return CreateTempTable<ImportGroupErrorRow>("Errors", sb.ToString());
        }
        
        /// <summary>
        /// Writes one row per message, using a new DataDB for each call. The values are passed as
        /// parameters, and the table name is taken from Entity.Errors.
        /// </summary>
        private void InsertMessage(string nodoDescr, MessageItem message, string errPrefix)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@NodoDescr", DataType.String, string.Format("{0}-{1}", errPrefix, nodoDescr)));
            param.Add(new DataParameter("@ErrorType", DataType.Int, message.Type));
            param.Add(new DataParameter("@Description", DataType.String, message.Text));
            db.ExecuteCommand(GetSQLInsertError(), param);
        }

        private string GetSQLInsertError()
        {
            StringBuilder sb = new StringBuilder();
            // The SQL is rebuilt on every call from the current Entity.Errors.TableName.
            sb.AppendFormat("INSERT INTO {0} ", Entity.Errors.TableName);
            sb.AppendFormat("(NodoDescr, ErrorType, Description) ");
            sb.AppendFormat("VALUES (@NodoDescr, @ErrorType, @Description)");
            return sb.ToString();
        }
    }

}
