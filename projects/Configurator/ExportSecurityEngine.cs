/*
 * Lets the user pick groups and users of the current tenant and export their security setup as an
 * XML string. The "Refresh" action fills two temporary tables, one of groups and one of users,
 * which the user marks through an IsSelected column. "Export" first passes CheckEntity, which
 * needs a file path and at least one selected row. GenerateXML then joins those tables back to the
 * real Groups and Users tables and builds a Root element holding a Groups subtree and then a Users
 * subtree. Because Export reads the temporary tables by name, Refresh must have run earlier in the
 * same session.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    public class ExportSecurityEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">Nome del controller</param>
        private ExportSecurityEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// Entità 
        /// </summary>
        public ExportSecurityEntity Entity => mEntity as ExportSecurityEntity;

        #region Overrides
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base result is stored in mEntity so that Entity and the later actions see the
            // same instance.
            mEntity = base.Read(param);
            return Entity;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            // Only Export gets these extra checks; Refresh and Cancel go through the base checks
            // alone.
            if (action == "Export")
            {
                if (string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                {
                    messageList.Add(new MessageItem("Impostare un percorso per il file di esportazione", -1, MessageType.Error));
                }
                // Export is allowed when either temporary table has a selected row; because of the
                // short-circuit, the users table is queried only when no group is selected.
                if(!CheckSelectedGroups() && !CheckSelectedUsers())
                {
                    messageList.Add(new MessageItem("Selezionare almeno un gruppo od un utente da esportare", -1, MessageType.Error));
                }
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            // Cancel never assigns this, so Cancel returns null.
            ResultEntity resEnt = null;
            switch (actionName)
            {
                case "Refresh":
                    resEnt = new ResultEntity();
                    // The groups table is added before the users table, so callers that read Data
                    // by position find groups first.
                    resEnt.Data.Add(ReadAllGroups());
                    resEnt.Data.Add(ReadAllUsers());
                    break;
                case "Cancel":
                    // Cancel drops only the groups temporary table and returns no result.
                    DropTempTable(Entity.Groups);
                    break;
                case "Export":
                    resEnt = new ResultEntity();
                    // The XML is returned as a string under the key "XmlContent" rather than
                    // written to disk here.
                    resEnt.Data.Add("XmlContent", GenerateXML());
                    break;
                default:
                    // Any action name other than the three above throws.
                    throw new NotImplementedException();
            }
            return resEnt;
        }
        #endregion

        #region Privates 

        private TempTable ReadAllGroups()
        {

            var sql = new StringBuilder();
            sql.Append("SELECT * ");
            // The INTO target is the TempTablePlaceHolder token, not a fixed table name; the
            // statement is handed to CreateTempTable with the row type.
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM Groups ");
            // Groups of other tenants and locked groups are left out of the selection list.
            sql.Append("WHERE IDTenant = @IDTenant AND Locked <> 1 ");

            var pars = new DataParameters();
            pars.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            // The temporary table is built from the query with rows typed as ExportGroupRow and
            // named "Groups"; its TableName is what CheckSelectedGroups and GenerateGroupsXML
            // later query.
            return CreateTempTable<ExportGroupRow>("Groups", sql.ToString(), pars);

        }

        private TempTable ReadAllUsers()
        {
            var sql = new StringBuilder();
            sql.Append("SELECT UserName, Description ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM Users ");
            // Only UserName and Description are copied, and the SuperUser account is never offered
            // for export.
            sql.Append("WHERE IDTenant = @IDTenant AND UserName <> 'SuperUser' ");

            var pars = new DataParameters();
            pars.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            return CreateTempTable<ExportUserRow>("Users", sql.ToString(), pars);

        }

        /// <summary>
        /// Reads every selected row just to test whether any exist; it returns true for one or more
        /// rows and false for zero. It queries the temporary table by name, so that table must
        /// already exist from Refresh.
        /// </summary>
        private bool CheckSelectedGroups()
        {
            var db = DataDBFactory.DBCreate();

            var sql = new StringBuilder();
            sql.Append("Select * ");
            sql.AppendFormat("From {0} ", Entity.Groups.TableName);
            sql.Append("Where IsSelected = 1 ");

            var dt = new DataTable();
            db.ExecuteRead(dt, sql.ToString());
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works the same way as CheckSelectedGroups, but on the users temporary table.
        /// </summary>
        private bool CheckSelectedUsers()
        {
            var db = DataDBFactory.DBCreate();

            var sql = new StringBuilder();
            sql.Append("Select * ");
            sql.AppendFormat("From {0} ", Entity.Users.TableName);
            sql.Append("Where IsSelected = 1 ");

            var dt = new DataTable();
            db.ExecuteRead(dt, sql.ToString());
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private string GenerateXML()
        {
            var doc = new XDocument();
            // The document is built with a single Root element, which the XPath "./Root" then
            // finds from the document node.
            doc.Add(new XElement("Root"));

            /* Generiamo il nodo Root nel documento*/
            var root = doc.XPathSelectElement("./Root");

            /* Istanza del DB*/
            var db = DataDBFactory.DBCreate();

            /* Parametri utilizzati dalle due macro operazioni di tirata su del DB*/
            var pars = new DataParameters();
            // This parameter set holds only @IDTenant and is shared by both generators; each one
            // builds its own per-row parameters for the detail queries.
            pars.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            // Groups are written before Users, so Groups comes first under Root; when nothing is
            // selected, Root stays empty.
            GenerateGroupsXML(root, db, pars);

            GenerateUserXML(root, db, pars);

            // XDocument.ToString returns the indented markup without an XML declaration.
            return doc.ToString();
        }

        /// <summary>
        /// Metodo per generare il nodo User del file XML,
        /// cerca i valori che sono stati selezionati dall'utente.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="db"></param>
        /// <param name="pars"></param>
        private void GenerateUserXML(XElement root, DataDB db, DataParameters pars)
        {

            #region QueryString
            /* Query di generazione nodo User di base */
            var sql = new StringBuilder();
            sql.Append("Select * ");
            // The join keeps only users ticked in the temporary table that also still exist in
            // Users for this tenant.
            sql.AppendFormat("From Users U inner join {0} T ", Entity.Users.TableName);
            sql.Append("on U.UserName = T.UserName ");
            sql.Append("Where T.IsSelected = 1 and U.IDTenant = @IDTenant ");

            /* 
             * Query accessoria per riempire il nodo di UserSecurity 
             * che è associato allo User.
             */
            var secSql = new StringBuilder();
            secSql.Append("Select * ");
            secSql.Append("From UserSecurity US ");
            // Runs once per exported user, bound through @UserName.
            secSql.Append("Where US.IDTenant = @IDTenant and US.UserName = @UserName ");

            /*
             * Query accessoria per riempire il nodo di UserGroups 
             * che è associato allo User.
             */
            var grupSql = new StringBuilder();
            grupSql.Append("Select * ");
            grupSql.Append("From UserGroups UG ");
            grupSql.Append("Where UG.IDTenant = @IDTenant and UG.UserName = @UserName ");
            #endregion

            var users = new DataTable();
            // When no selected user matches, no Users element is added at all.
            db.ExecuteRead(users, sql.ToString(), pars);
            if (users.Rows.Count != 0)
            {

                /* 
                 * Nodo Users, dentro il quale ci saranno tutti gli attributi degli Users
                 * Estratti attraverso la query precedente.
                 */
                var usersXml = root.AddNodeWithIndent(new XElement("Users"));

                foreach (DataRow row in users.Rows)
                {
                    /* 
                     * Per ogni utente viene creato il nodo User
                     * Con UserName si intende la PrimaryKey degli User
                     * 
                     */
                    var userDataColumn = usersXml.AddNodeWithIndent(new XElement("User"));
                    // SetAttributeValue stores each column value as text; a NULL column arrives as
                    // DBNull and becomes an empty attribute value.
                    userDataColumn.SetAttributeValue("UserName", row["UserName"]);
                    userDataColumn.SetAttributeValue("Description", row["Description"]);
                    userDataColumn.SetAttributeValue("Password", row["Password"]);
                    userDataColumn.SetAttributeValue("Mail", row["Mail"]);
                    userDataColumn.SetAttributeValue("DBUser", row["DBUser"]);
                    userDataColumn.SetAttributeValue("DBPassword", row["DBPassword"]);
                    userDataColumn.SetAttributeValue("GoogleId", row["GoogleId"]);
                    userDataColumn.SetAttributeValue("GooglePassword", row["GooglePassword"]);
                    userDataColumn.SetAttributeValue("ForceUpdate", row["ForceUpdate"]);


                    /* Pars che vengono associati alle due query di propietà*/
                    var subPars = new DataParameters();
                    subPars.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                    // The parameters are rebuilt for each row because @UserName changes from user
                    // to user.
                    subPars.Add(new DataParameter("@UserName", DataType.String, row["UserName"]));

                    /* Inizio query di estrazione sicurezza */
                    var subSecDt = new DataTable();
                    db.ExecuteRead(subSecDt, secSql.ToString(), subPars);
                    /* Se la query riesce ad estrarre almeno una riga nella tabella UserSecurity*/
                    if (subSecDt.Rows.Count > 0)
                    {
                        /* Viene creato il nodo UserSecurity*/
                        var userSecurityXML = userDataColumn.AddNodeWithIndent(new XElement("UserSecurity"));

                        // Only the first UserSecurity row is exported; any further rows for the
                        // same user are ignored.
                        var rowSecurity = subSecDt.Rows[0];

                        userSecurityXML.SetAttributeValue("ExportDeny", rowSecurity["ExportDeny"]);
                        userSecurityXML.SetAttributeValue("ReadOnly", rowSecurity["ReadOnly"]);
                        userSecurityXML.SetAttributeValue("PrintDeny", rowSecurity["PrintDeny"]);
                        userSecurityXML.SetAttributeValue("TemplateDeny", rowSecurity["TemplateDeny"]);
                        userSecurityXML.SetAttributeValue("CompanyTemplateAllow", rowSecurity["CompanyTemplateAllow"]);

                    }

                    var subGrupDt = new DataTable();
                    // Each membership row becomes a Group child holding only CodGroup, and
                    // UserGroups is omitted when the user belongs to no group.
                    db.ExecuteRead(subGrupDt, grupSql.ToString(), subPars);

                    if (subGrupDt.Rows.Count > 0)
                    {
                        /* Viene creato il nodo UserGroups*/
                        var grupXml = userDataColumn.AddNodeWithIndent(new XElement("UserGroups"));

                        foreach (DataRow grupRow in subGrupDt.Rows)
                        {
                            var grupElement = grupXml.AddNodeWithIndent(new XElement("Group"));
                            grupElement.SetAttributeValue("CodGroup", grupRow["CodGroup"]);
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Metodo per generare il nodo Groups del file XML,
        /// cerca i valori che sono stati selezionati dall'utente.
        /// </summary>
        /// <param name="root">Nodo di root</param>
        /// <param name="db">DB da utilizzare ai fini di estrazione</param>
        /// <param name="pars">Parametri da passare a DB</param>
        private void GenerateGroupsXML(XElement root, DataDB db, DataParameters pars)
        {

            #region QueryString
            /* Query di generazione nodo Group o Grupps di base */
            var sql = new StringBuilder();
            sql.Append("Select * ");
            // The join on CodGroup limits the export to groups ticked in the temporary table that
            // belong to this tenant.
            sql.AppendFormat("From Groups G inner join {0} T ", Entity.Groups.TableName);
            sql.Append("On G.CodGroup = T.CodGroup ");
            sql.Append("Where T.IsSelected = 1 AND G.IDTenant = @IDTenant ");

            /* 
             * Query accessoria per riempire il nodo di Areas 
             * che è associato ai Groups individuati dall query precedente.
             */
            var areaSql = new StringBuilder();
            areaSql.Append("Select * ");
            areaSql.Append("From GroupsArea GA ");
            areaSql.Append("Where GA.IDTenant = @IDTenant and GA.CodGroup = @CodGroup ");

            /*
             * Query accessoria per riempire il nodo di Menus 
             * che è associato ai Groups individuato dalla query precedente 
             */
            var menuSql = new StringBuilder();
            menuSql.Append("Select * ");
            menuSql.Append("From  GroupsAreaMenu GAM ");
            menuSql.Append("Where GAM.IDTenant  = @IDTenant and GAM.CodGroup = @CodGroup ");
            #endregion

            var groups = new DataTable();
            db.ExecuteRead(groups, sql.ToString(), pars);
            // When no selected group matches, no Groups element is written.
            if (groups.Rows.Count != 0)
            {

                /* 
                 * Nodo Groups, dentro il quale ci saranno tutti gli attributi degli Groups
                 * Estratti attraverso la query precedente.
                 */
                var groupsXml = root.AddNodeWithIndent(new XElement("Groups"));

                foreach (DataRow row in groups.Rows)
                {
                    /* 
                     * Per ogni gruppo vengono associati alla query
                     * Con CodGroup si intende il PrimaryKey degli Group
                     * 
                     */
                    var groupDataColumn = groupsXml.AddNodeWithIndent(new XElement("Group"));
                    groupDataColumn.SetAttributeValue("CodGroup", row["CodGroup"]);
                    groupDataColumn.SetAttributeValue("Description", row["Description"]);

                    /* Pars che vengono associati alle due query di propietà*/
                    var subPars = new DataParameters();
                    subPars.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                    // @CodGroup is bound per group, so the area and menu queries return only that
                    // group's rows.
                    subPars.Add(new DataParameter("@CodGroup", DataType.String, row["CodGroup"]));

                    /* Inizio query di estrazione area */
                    var subAreaDt = new DataTable();
                    db.ExecuteRead(subAreaDt, areaSql.ToString(), subPars);
                    /* Se la query riesce ad estrarre almeno una area nella tabella GroupsArea*/
                    if (subAreaDt.Rows.Count > 0)
                    {
                        /* Viene creato il nodo Areas*/
                        var areasXml = groupDataColumn.AddNodeWithIndent(new XElement("Areas"));

                        // Every GroupsArea row becomes an Area element; for example, a group with
                        // three area rows gets three Area children under one Areas element.
                        foreach (DataRow areaRow in subAreaDt.Rows)
                        {
                            var areaElement = areasXml.AddNodeWithIndent(new XElement("Area"));
                            areaElement.SetAttributeValue("CodArea", areaRow["CodArea"]);
                            areaElement.SetAttributeValue("Visible", areaRow["Visible"]);
                            areaElement.SetAttributeValue("ActionInsert", areaRow["ActionInsert"]);
                            areaElement.SetAttributeValue("ActionDelete", areaRow["ActionDelete"]);
                            areaElement.SetAttributeValue("ActionModify", areaRow["ActionModify"]);
                            areaElement.SetAttributeValue("ActionPrint", areaRow["ActionPrint"]);
                            areaElement.SetAttributeValue("ActionExecute", areaRow["ActionExecute"]);
                        }
                    }

                    /* Query di estrazione di MenuItems dentro GroupsAreaMenu*/
                    var subMenuDt = new DataTable();
                    // Menu rows are read for the whole group, not per area.
                    db.ExecuteRead(subMenuDt, menuSql.ToString(), subPars);

                    if (subMenuDt.Rows.Count > 0)
                    {
                        /* Viene creato il nodo Menus*/
                        var menuXml = groupDataColumn.AddNodeWithIndent(new XElement("Menus"));

                        foreach (DataRow menuRow in subMenuDt.Rows)
                        {
                            var menuElement = menuXml.AddNodeWithIndent(new XElement("MenuItem"));
                            // Each MenuItem carries its own CodArea, because menus sit in one flat
                            // list under Menus rather than nested inside their Area.
                            menuElement.SetAttributeValue("CodArea", menuRow["CodArea"]);
                            menuElement.SetAttributeValue("MenuItem", menuRow["MenuItem"]);
                            menuElement.SetAttributeValue("Visible", menuRow["Visible"]);
                            menuElement.SetAttributeValue("ActionInsert", menuRow["ActionInsert"]);
                            menuElement.SetAttributeValue("ActionDelete", menuRow["ActionDelete"]);
                            menuElement.SetAttributeValue("ActionModify", menuRow["ActionModify"]);
                            menuElement.SetAttributeValue("ActionPrint", menuRow["ActionPrint"]);
                            menuElement.SetAttributeValue("ActionExecute", menuRow["ActionExecute"]);
                        }
                    }

                }
            }
        }

        #endregion
    }
}
