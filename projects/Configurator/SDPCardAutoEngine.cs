/*
 * Reads, validates and writes the XML definition of an automatic SDP card built on one master
 * table and optional slave tables. Read creates a blank entity or loads a stored one, and
 * PrepareUpdate tidies its rows. CheckUpdate compares the entity with the live schema through the
 * template database and adds only warnings. Update then rebuilds or removes the card's CardAuto
 * node under MenuItems and its ESCode node in the SDP config document. All methods work on the
 * single entity exposed by Entity, which casts the base class's mBusinessEntity.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
namespace Configurator
{
    public class SDPCardAutoEngine : SDPCardEngineBase
    {
        protected SDPCardAutoEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Hard cast of the base entity, so it throws if the base holds an entity of another type;
        /// every method below reads and writes this one instance.
        /// </summary>
        public SDPCardAutoEntity Entity
        {
            get
            {
                return (SDPCardAutoEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// A blank card starts with an empty Item, the dense SDP panel and the template's DB
        /// source. State Added makes CheckUpdate run the duplicate menu check, and EntityState None
        /// is handled by Update exactly like Added, so a fresh CardAuto node is written.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            var entity = new SDPCardAutoEntity();
            entity.Init("SDPCardAuto", "Item");
            entity.Item = string.Empty;
            entity.PanelType = PanelType.SDPCardDense;
            entity.SDP = true;
            ReadTemplateDbSource(entity);
            entity.State = EntityState.Added;
            entity.EntityState = CardEntityState.None;
            return entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The key must be a string item name; any other boxed type makes this cast throw.
            string itemName = (string)pkValue;
            var entity = new SDPCardAutoEntity();
            entity.Init("SDPCardAuto", "Item");
            entity.Item = itemName;
            ReadConfiguration(entity);
            // Unchanged rather than Added, so CheckUpdate skips CheckExistingMenuItem for cards
            // that already exist in the configuration.
            entity.State = EntityState.Unchanged;
            return entity;
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            // The template entity is flagged as SDP so Update writes SDP="true" on the generated
            // node.
            var entity = base.ReadFromTemplate(templateName) as SDPCardAutoEntity;
            entity.SDP = true;
            return entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // ToList takes a snapshot before removing, so deleted or detached rows are dropped
            // without changing the collection being enumerated.
            Entity.PanelControls.Where(a => a.State == EntityState.Deleted || a.State == EntityState.Detached).ToList().ForEach(a => Entity.PanelControls.Remove(a));
            Entity.NewSlaveColumns.Master.Where(a => a.State == EntityState.Deleted || a.State == EntityState.Detached).ToList().ForEach(a => Entity.NewSlaveColumns.Master.Remove(a));
            // Controls with a blank Table are bound to the master table, so AddMaster later passes
            // a real table to FindControlType; for example Table "" with MasterTable "Orders"
            // becomes "Orders".
            Entity.PanelControls.ToList().ForEach(a => a.Table = string.IsNullOrWhiteSpace(a.Table) ? Entity.MasterTable : a.Table);
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            // A pending SDP operation blocks the whole check: a single warning is added and no
            // schema query runs.
            var mi = Pellarex.EstroAF.Core.EstroHelper.CheckSDPOperation();
            if (mi != null) {
                messageList.Add(new MessageItem(mi.Text, -1, MessageType.Warning));
                return;
            }

            DataTable dt = new DataTable();
            // Every query below goes to the database chosen from Entity.DBSources, with names
            // escaped by SqlLiteral before being formatted into the SQL.
            DataDB db = GetTemplateDataDB(Entity.DBSources);
            db.ExecuteRead(dt, string.Format("select distinct name from sys.tables where name = '{0}'", SqlLiteral(Entity.MasterTable)));
            if (dt.Rows.Count == 0)
                messageList.Add(new MessageItem("La tabella \"{0}\" non esiste, inserire un valore corretto  !", -1, "MasterTable", MessageType.Warning, Entity.MasterTable));
            dt.Clear();
            // Matches only a column that belongs to a primary-key constraint of the master table,
            // so an ordinary or unique column given as PrimaryKey is reported.
            db.ExecuteRead(dt, string.Format("select COLUMN_NAME from INFORMATION_SCHEMA.KEY_COLUMN_USAGE where OBJECTPROPERTY(OBJECT_ID(CONSTRAINT_NAME), 'IsPrimaryKey') = 1 and TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", SqlLiteral(Entity.MasterTable), SqlLiteral(Entity.PrimaryKey)));
            if (dt.Rows.Count == 0)
                messageList.Add(new MessageItem("La chiave primaria inserita \"{0}\" non è valida per la tabella \"{1}\", inserire un nuovo valore !", -1, "PrimaryKey", MessageType.Warning, Entity.PrimaryKey, Entity.MasterTable));

            // The master column list is fetched once and reused for the DESCRIZIONE check and
            // every panel control; all name comparisons lower-case both sides.
            var columns = db.GetSchemaColumns(Entity.MasterTable);
            if (columns.Where(a => a.ColumnName.ToLower() == "descrizione").FirstOrDefault() == null)
                messageList.Add(new MessageItem("Nella tabella " + Entity.MasterTable + " non contiene nessuna colonna DESCRIZIONE. Questa è obbligatoria per il corretto funzionamento della personalizzazione", -1, MessageType.Warning));
            foreach (var cRow in Entity.PanelControls) {
                if (columns.FirstOrDefault(a => a.ColumnName.ToLower() == cRow.FieldName.ToLower()) == null) {
                    // The "Controls.<index>" key points the warning at the row's position in
                    // PanelControls.
                    messageList.Add(new MessageItem("La proprietà inserita \"{0}\" non esiste all'interno della tabella \"{1}\" con i dati di testa ", -1, "Controls." + Entity.PanelControls.IndexOf(cRow), MessageType.Warning, cRow.FieldName, Entity.MasterTable));
                }
            }

            if (Entity.State == EntityState.Added) {
                CheckExistingMenuItem(Entity.Item, messageList);
            }

            // Each slave table is checked in turn; a missing table adds a warning and returns, so
            // slave tables after it are not checked at all.
            foreach (var stRow in Entity.NewSlaveColumns.Master) {
                dt.Clear();
                string sql = string.Format("select name as TABLE_NAME from sys.tables where name = '{0}' ", SqlLiteral(stRow.Table));
                db.ExecuteRead(dt, sql);
                if (dt.Rows.Count == 0) {
                    // The company named in the message is the first comma-separated entry of
                    // DBSources.
                    messageList.Add(new MessageItem("La tabella contenente i nuovi dati di riga \"{0}\" non esiste all'interno della azienda \"{1}\"  ", -1, "NewSlaveColumns.Master", MessageType.Warning, stRow.Table, Entity.DBSources.Split(',')[0].Trim()));
                    return;
                }
                // From here columns holds the slave table's schema, replacing the master list for
                // the rest of this iteration and the ones after it.
                columns = db.GetSchemaColumns(stRow.Table);

                var col = columns.FirstOrDefault(a => a.ColumnName.ToLower() == stRow.ForeignKey.ToLower());
                if (col == null)
                    messageList.Add(new MessageItem("La proprietà FK di collegamento \"{0}\" con i dati di testa non esiste all'interno della tabella \"{1}\" con i dati di riga ", -1, "AutoSlaveTableColumns.Slave", MessageType.Warning, stRow.ForeignKey, stRow.Table));

                // The ID key must exist and map to DataType.Decimal through DBHelper; a missing
                // column and a non-numeric one give different warnings.
                col = columns.FirstOrDefault(a => a.ColumnName.ToLower() == stRow.IDKey.ToLower());
                if (col == null)
                    messageList.Add(new MessageItem("L'identificatore ID per i dati di riga \"{0}\" non esiste all'interno della tabella \"{1}\" con i dati di riga ", -1, "AutoSlaveTableColumns.Slave", MessageType.Warning, stRow.IDKey, stRow.Table));
                else if (DBHelper.GetDbColumnType(col.DataType) != DataType.Decimal)
                    messageList.Add(new MessageItem("L'identificatore ID per i dati di riga \"{0}\" deve essere un campo di tipo numerico ", -1, "NewSlaveColumns.Slave", MessageType.Warning, stRow.IDKey));
                // The sort column is optional; when given it must map to a CLR int or short, that
                // is SQL int or smallint.
                if (!string.IsNullOrEmpty(stRow.RowNumber)) {
                    col = columns.FirstOrDefault(a => a.ColumnName.ToLower() == stRow.RowNumber.ToLower());
                    if (col == null)
                        messageList.Add(new MessageItem("La colonna \"{0}\" definita in 'Ordina per' per la tabella \"{1}\" non è esiste", -1, "AutoSlaveTableColumns.Slave", MessageType.Warning, stRow.RowNumber, stRow.Table));
                    else if (col.DataType != typeof(int) && col.DataType != typeof(short))
                        messageList.Add(new MessageItem("Indicare una colonna di tipo int o smallint in 'Ordina per' per la tabella \"{0}\" ", -1, "AutoSlaveTableColumns.Slave", MessageType.Warning, stRow.Table));
                }

                // If messageList already holds errors, the field checks for this slave table and
                // all later ones are skipped.
                if (messageList.HasErrors)
                    return;
                // Only unfiltered slave columns whose Table equals this slave table
                // (case-sensitive Equals) are matched against its schema.
                foreach (var acRow in Entity.NewSlaveColumns.UnfilteredSlave.Where(a => a.Table.Equals(stRow.Table))) {
                    col = columns.FirstOrDefault(a => a.ColumnName.ToLower() == acRow.FieldName.ToLower());
                    if (col == null)
                        messageList.Add(new MessageItem("Il campo \"{0}\" inserito non esiste all'interno della tabella \"{1}\" con i nuovi dati di riga ", -1, "NewSlaveColumns.Slave", MessageType.Warning, acRow.FieldName, stRow.Table));
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a name can sit inside a quoted SQL literal, e.g. O'Brien
        /// becomes O''Brien; null is returned unchanged.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        protected override void Update(DataDB db)
        {
            // The card node is found by ItemName equal to Entity.Item and is null when the card is
            // new.
            XDocument xDoc = GetSDPConfigXML();
            XElement eMenuItems = SafeGetRootChild("MenuItems", xDoc);
            XElement eCardAuto = xDoc.XPathSelectElements("//MenuItems/CardAuto").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
            CheckSDPNode(eCardAuto);
            switch (Entity.EntityState) {
                case CardEntityState.Added:
                case CardEntityState.None:
                    string DBSources = string.Empty;
                    // The value "Tutte" is replaced by an empty string, so no specific source list
                    // is passed to the DBSources attribute.
                    if (Entity.DBSources != "Tutte")
                        DBSources = Entity.DBSources;
                    // The found node, null for a new item, is handed to SubstituteNode with a
                    // freshly built CardAuto element and eMenuItems, so its children are rebuilt
                    // from Entity and not merged with the old ones.
                    eCardAuto = XDocumentHelper.SubstituteNode(eCardAuto, new XElement("CardAuto",
                        new XAttribute("ItemName", Entity.Item),
                        new XAttribute("SDP", true),
                        new XAttribute("Parent", Entity.Parent),
                        new XAttribute("IsCounter", Entity.IsCounter),
                        XDocumentHelper.CreatOptionalAttribute("Description", Entity.Description),
                        XDocumentHelper.CreatOptionalAttribute("DBSources", DBSources),
                        XDocumentHelper.CreatOptionalAttribute("Enabled", Entity.Enabled, true)),
                       eMenuItems);
                    // Tables and UIExtensions are created empty and then filled by AddMaster and
                    // AddNewSlave; AddDataListAndESCode afterwards adds Lists here and the
                    // separate ESCode node.
                    XElement eTables = XDocumentHelper.AddNodeWithIndent(eCardAuto, new XElement("Tables"));
                    XElement eUIExtensions = XDocumentHelper.AddNodeWithIndent(eCardAuto, new XElement("UIExtensions"));
                    AddMaster(eCardAuto, eTables, eUIExtensions);
                    AddNewSlave(eTables, eUIExtensions);
                    AddDataListAndESCode(eCardAuto, xDoc);
                    break;

                case CardEntityState.Deleted:
                    eCardAuto.Remove();
                    // The null-conditional lets deletion go ahead when the card has no ESCode
                    // node.
                    xDoc.XPathSelectElements("//ESCodes/ESCode").FirstOrDefault(e => (string)e.Attribute("ViewName") == Entity.Item)?.Remove();
                    break;
            }
            // The document is saved for every EntityState; states other than those handled above
            // save it unchanged.
            SaveSDPConfig(xDoc);
        }

        /// <summary>
        /// MasterTable and PrimaryKey come from the stored view info, the remaining fields from the
        /// menu item; the DB source is then read again from the template.
        /// </summary>
        protected override void ReadConfiguration(SDPCardEntityBase entity)
        {
            base.ReadConfiguration(entity);
            var menu = XmlDeploymentDAL.GetMenuItem(entity.Item);
            var info = XmlDeploymentDAL.GetViewInfo(entity.Item);
            entity.MasterTable = info.TableName;
            entity.PrimaryKey = info.PrimaryKeyName;
            (entity as SDPCardAutoEntity).Description = menu.Description;
            (entity as SDPCardAutoEntity).Parent = menu.Parent;
            (entity as SDPCardAutoEntity).IsCounter = info.IsCounter;
            (entity as SDPCardAutoEntity).SDP = menu.SDP;
            ReadTemplateDbSource(entity);
        }

        protected void AddMaster(XElement eCardAuto, XElement eTables, XElement eUIExtensions)
        {
            // The Master table is defined as SELECT * over the master table, keyed by PrimaryKey.
            XDocumentHelper.AddNodeWithIndent(eTables, new XElement("Master",
                new XAttribute("Sql", string.Format("SELECT * FROM {0} ", Entity.MasterTable)),
                new XAttribute("PrimaryKey", Entity.PrimaryKey)));
            var panel = XDocumentHelper.AddNodeWithIndent(eUIExtensions, new XElement("AddPanelSDP",
                new XAttribute("Description", Entity.PanelTitle),
                new XAttribute("Type", Entity.PanelType.ToString())));

            foreach (var cRow in Entity.PanelControls) {
                // The XML element name of each control is the type FindControlType picks for its
                // table, field and view.
                var controlType = FindControlType(cRow.Table, cRow.FieldName, cRow.ViewName);
                var cXE = XDocumentHelper.AddNodeWithIndent(panel, new XElement(controlType,
                           new XAttribute("Description", cRow.Title),
                           new XAttribute("DataValue", CreateBindingExpression(cRow.FieldName, string.Empty, true)),
                           XDocumentHelper.CreatOptionalAttribute("Width", cRow.Width, 0),
                           XDocumentHelper.CreatOptionalAttribute("ViewName", cRow.ViewName),
                           XDocumentHelper.CreatOptionalAttribute("IsRequired", GetRequired(cRow.ControlState), false),
                           XDocumentHelper.CreatOptionalAttribute("FormatInfoName", GetFormatInfoName(cRow.ControlFormatInfo))));
                // A Rows attribute is added only when a format info is set, GetRows returns
                // non-zero and the control is an ESText.
                if (cRow.ControlFormatInfo != 0) {
                    int rows = GetRows(cXE, controlType , cRow.ControlFormatInfo);
                    if (rows != 0 && controlType == "ESText") {
                        cXE.Add(new XAttribute("Rows", rows.ToString()));
                    }
                }
            }
        }

        protected void AddDataListAndESCode(XElement eCardAuto, XDocument xDoc)
        {
            DataTable dtCounter = new DataTable();
            DataDB db = GetTemplateDataDB(GetTemplateDBSource());
            // TOP 0 returns no rows, only the column schema used to build the list query.
            db.ExecuteRead(dtCounter, string.Format("SELECT TOP 0 * FROM {0}", Entity.MasterTable));
            // At most the first five columns are used; for columns Id, Codice, Descrizione, A, B,
            // C the list is "Id, Codice, Descrizione, A, B".
            int maxColumn = Math.Min(5, dtCounter.Columns.Count);
            string listString = string.Empty;
            for (int i = 0; i < maxColumn; i++)
                listString += string.Format("{0}, ", dtCounter.Columns[i].ColumnName);
            // Drops the trailing ", " left by the loop.
            listString = listString.Remove(listString.LastIndexOf(", "));
            // The primary key is put first when the lower-cased list does not contain its
            // lower-cased name, so every list row can be linked to its card.
            if (!listString.ToLower().Contains(Entity.PrimaryKey.ToLower()))
                listString = string.Format("{0}, {1}", Entity.PrimaryKey, listString);
            string dataListSql = string.Format("select {0} from {1}", listString, Entity.MasterTable);

            // The same SQL feeds both the card's own list and the ESCode list, so the two stay
            // aligned.
            AddNewDataList(eCardAuto, dataListSql, dtCounter, maxColumn);
            AddNewESCode(xDoc, dataListSql, dtCounter, maxColumn);
        }

        protected void AddNewDataList(XElement eCardAuto, string dataListSql, DataTable sqlSample, int maxColumn)
        {
            XElement eLists = XDocumentHelper.AddNodeWithIndent(eCardAuto, new XElement("Lists"));
            var dataLists = XmlDeploymentDAL.GetDataList(Entity.Item);
            // A list already registered under the item name is looked up so its SqlDetail can be
            // kept.
            var findedList = dataLists.FirstOrDefault(a => a.ListName == this.Entity.Item);
            // With no matching list, the new list is written first and every list returned by
            // GetDataList is copied after it; otherwise only the new list is written, taking
            // SqlDetail from the match.
            if (findedList == null) {
                XDocumentHelper.AddNodeWithIndent(eLists, new XElement("AddList",
                    new XAttribute("Description", Entity.Description),
                    new XAttribute("CardLinkValue", Entity.PrimaryKey),
                    new XAttribute("Sql", dataListSql)));
                foreach (var dl in dataLists) {
                    XDocumentHelper.AddNodeWithIndent(eLists, new XElement("AddList",
                        new XAttribute("Description", dl.Description),
                        new XAttribute("CardLinkValue", dl.PrimaryKeyColumn),
                        new XAttribute("Sql", dl.Sql),
                        XDocumentHelper.CreatOptionalAttribute("SqlDetail", dl.SqlDetail)));
                }
            }else
                XDocumentHelper.AddNodeWithIndent(eLists, new XElement("AddList",
                    new XAttribute("Description", Entity.Description),
                    new XAttribute("CardLinkValue", Entity.PrimaryKey),
                    new XAttribute("Sql", dataListSql),
                    XDocumentHelper.CreatOptionalAttribute("SqlDetail", findedList.SqlDetail)));
        }

        protected void AddNewESCode(XDocument xDoc, string dataListSql, DataTable sqlSample, int maxColumn)
        {
            string viewName = Entity.Item;
            XElement eESCodes = SafeGetRootChild("ESCodes", xDoc);
            // Any ESCode whose ViewName equals the item is replaced by a fresh one under the
            // ESCodes root.
            XElement escode = XDocumentHelper.SubstituteNode(
                xDoc.XPathSelectElements("//ESCodes/ESCode").FirstOrDefault(e => (string)e.Attribute("ViewName") == viewName),
                new XElement("ESCode", new XAttribute("ViewName", viewName)), eESCodes);
            XElement eLists = XDocumentHelper.AddNodeWithIndent(escode, new XElement("Lists"));
            // The list name "Esc_" plus the item name is shared by every search entry below
            // through ListName.
            XDocumentHelper.AddNodeWithIndent(eLists, new XElement("AddList",
                 new XAttribute("Name", "Esc_" + Entity.Item),
                 new XAttribute("Description", Entity.Description),
                 new XAttribute("CardLinkValue", Entity.PrimaryKey),
                 new XAttribute("CardItemName", Entity.Item),
                 new XAttribute("Sql", dataListSql)));

            XElement eAddSearch = XDocumentHelper.AddNodeWithIndent(escode, new XElement("AddSearch"));
            eAddSearch.Add(new XAttribute("Number", 1));
            eAddSearch.Add(new XAttribute("Description", Entity.PrimaryKey));
            eAddSearch.Add(new XAttribute("Table", Entity.MasterTable));
            eAddSearch.Add(new XAttribute("Field", Entity.PrimaryKey));
            // Search 1 works on the primary key and is typed Int for counter keys, String
            // otherwise.
            eAddSearch.Add(new XAttribute("DataType", Entity.IsCounter ? "Int" : "String"));
            eAddSearch.Add(new XAttribute("ListName", "Esc_" + Entity.Item));

            // A second search on Descrizione is added only when the sampled columns include it;
            // the ConfigControl then labels with search 2, while without it search 1 serves as
            // key, edit and label.
            if (sqlSample.Columns.Contains("Descrizione")) {
                XElement eAddSearch2 = XDocumentHelper.AddNodeWithIndent(escode, new XElement("AddSearch"));
                eAddSearch2.Add(new XAttribute("Number", 2));
                eAddSearch2.Add(new XAttribute("Description", "Descrizione"));
                eAddSearch2.Add(new XAttribute("Table", Entity.MasterTable));
                eAddSearch2.Add(new XAttribute("Field", "Descrizione"));
                eAddSearch2.Add(new XAttribute("DataType", "String"));
                eAddSearch2.Add(new XAttribute("ListName", "Esc_" + Entity.Item));

                XElement eConfigControl = XDocumentHelper.AddNodeWithIndent(escode, new XElement("ConfigControl"));
                eConfigControl.Add(new XAttribute("KeySearchNumber", 1));
                eConfigControl.Add(new XAttribute("EditSearchNumber", 1));
                eConfigControl.Add(new XAttribute("LabelSearchNumber", 2));
            } else {
                XElement eConfigControl = XDocumentHelper.AddNodeWithIndent(escode, new XElement("ConfigControl"));
                eConfigControl.Add(new XAttribute("KeySearchNumber", 1));
                eConfigControl.Add(new XAttribute("EditSearchNumber", 1));
                eConfigControl.Add(new XAttribute("LabelSearchNumber", 1));
            }
        }
    }
}
