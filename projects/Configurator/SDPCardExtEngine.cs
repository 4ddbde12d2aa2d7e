/*
 * Loads, validates and writes the SDP card override for one menu item. Reading fills an
 * SDPCardExtEntity from the deployed card configuration: the master table, the grid columns of
 * one-to-many slave tables, override actions and override controls. CheckUpdate compares the
 * edited entity with the database schema. Update rebuilds the item's CardOverride node in the SDP
 * configuration XML and saves the whole document. All of these work on the entity's PanelControls,
 * ExistingSlaveColumns, NewSlaveColumns and OverrideActions, and they keep or skip rows by
 * EntityState. The values "Tutte" and "Tutti" mean all sources and all groups, and become an empty
 * value or a missing attribute when written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Data;
using System.Xml.Serialization;
using System.Xml.XPath;


namespace Configurator
{
    /// <summary>
    /// Card engine for SDP extension cards; the item name given to the constructor goes straight to
    /// the base engine.
    /// </summary>
    public class SDPCardExtEngine : SDPCardEngineBase
    {
        protected SDPCardExtEngine(string itemName) : base(itemName) { }

        #region Base
        /// <summary>
        /// Typed view of the base entity; the cast throws InvalidCastException if the engine holds
        /// an entity of another type.
        /// </summary>
        public SDPCardExtEntity Entity
        {
            get { return (SDPCardExtEntity)mBusinessEntity; }
        }
        #endregion

        #region AbstractCardEngine
        /// <summary>
        /// Builds a blank entity for a new card; no configuration is read, only the template
        /// database sources.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            SDPCardExtEntity returnItem = new SDPCardExtEntity();
            returnItem.Init("SDPCardExt", "Item");
            returnItem.PanelType = PanelType.Normal;
            ReadTemplateDbSource(returnItem);
            // Two separate states are set: the entity is Unchanged, while the card state Added
            // sends Update into its branch that writes a new CardOverride node.
            returnItem.State = EntityState.Unchanged;
            returnItem.EntityState = CardEntityState.Added;

            return returnItem;
        }

        protected override AbstractCardEntity Read(Object pkValue, bool onlyBrowsing)
        {
            // The key must be the item name as a string; any other type throws
            // InvalidCastException here.
            String currentItem = (String)pkValue;


            SDPCardExtEntity returnItem = new SDPCardExtEntity();
            returnItem.Init("SDPCardExt", "Item");

            returnItem.Item = currentItem;

            // ReadConfiguration loads the whole layout and ends by reading the template database
            // sources, so there is no separate call for them on this path.
            ReadConfiguration(returnItem);
            returnItem.State = EntityState.Unchanged;
            return returnItem;
        }


        protected override void ReadConfiguration(SDPCardEntityBase entity)
        {
            // Base configuration is read first; the master/slave layout below is looked up by the
            // entity's Item.
            base.ReadConfiguration(entity);
            SDPCardExtEntity sDPCardExt = entity as SDPCardExtEntity;
            CardMasterSlaves cardMasterSlaves = AlbeTorConfigurator.GetCardMasterSlaves(this.AlbeTor, sDPCardExt.Item);
            entity.MasterTable = cardMasterSlaves.Master;
            entity.PrimaryKey = cardMasterSlaves.MasterPrimaryKey;
            List<XmlEntityExtensionsEntity> extensionFields = XmlDeploymentDAL.GetEntityExtensions(sDPCardExt.Item);
            List<XmlViewSlavesEntity> slavesViewGrids = XmlDeploymentDAL.GetViewSlavesOverrideGrids(entity.Item);

            // Only one-to-many slaves are listed as grid tables here; one-to-one tables are used
            // through panel controls that carry a Table (see CheckUpdate).
            foreach (SlaveInfo item in cardMasterSlaves.Slaves.Where(a => a.SlaveOneToMany))
            {
                sDPCardExt.ExistingSlaveColumns.Master.Add(new SDPSlaveTableRow { Table = item.Table, IDKey = item.PrimaryKey, ForeignKey = item.ForeignKey });
                // Table names are compared without regard to case, so an extension on "ordrow" is
                // matched to a slave named "OrdRow".
                foreach (XmlEntityExtensionsEntity slaveField in extensionFields.Where(a => a.TableName.ToLower() == item.Table.ToLower()))
                {
                    SDPGridColumnRow newSlave = new SDPGridColumnRow();
                    newSlave.ColumnFormatInfo = ControlFormatInfo.Standard;
                    newSlave.FieldName = slaveField.Name;
                    newSlave.Table = slaveField.TableName;
                    // The first grid override for the same table is used; without one the column
                    // keeps Standard format and no view name.
                    XmlViewSlavesEntity viewSlave = slavesViewGrids.FirstOrDefault(a => a.TableName.ToLower() == item.Table.ToLower());
                    if (viewSlave != null)
                    {
                        // Unlike the table match, the property name must match exactly, case
                        // included.
                        var advancedColumnNode = viewSlave.AdvancedColumnDefinitionsEntity.FirstOrDefault(a => a.Property == slaveField.Name);
                        if (advancedColumnNode != null)
                        {
                            if (!String.IsNullOrWhiteSpace(advancedColumnNode.FormatInfoName))
                                newSlave.ColumnFormatInfo = (ControlFormatInfo)Enum.Parse(typeof(ControlFormatInfo), advancedColumnNode.FormatInfoName=="Intero" ? "Standard" : advancedColumnNode.FormatInfoName);

                            if (!String.IsNullOrWhiteSpace(advancedColumnNode.ViewName))
                                newSlave.ViewName = advancedColumnNode.ViewName;
                        }
                    }

                    // Loaded columns are marked Unchanged, so validation and PrepareUpdate treat
                    // them as existing rather than added.
                    newSlave.State = EntityState.Unchanged;
                    sDPCardExt.ExistingSlaveColumns.UnfilteredSlave.Add(newSlave);
                }
            }

            EntityPropertiesEDI overrideDAL = AlbeTorConfigurator.GetOverrideActions(this.AlbeTor, sDPCardExt.Item);
            // When the override data is not valid, OverrideActions keeps whatever it held before
            // this call.
            if (overrideDAL.IsValid)
            {
                sDPCardExt.OverrideActions = overrideDAL.OverrideActions;
            }
            List<XmlUIExtensionsControlsEntity> overrideControls = XmlDeploymentDAL.GetOverrideControls(sDPCardExt.Item);
            foreach (XmlUIExtensionsControlsEntity control in overrideControls)
            {
                // Controls are matched to actions by exact CompletePath; a control with no
                // matching action row is ignored.
                SDPOverrideActionRow rowTemp = sDPCardExt.OverrideActions.FirstOrDefault(a => a.CompletePath == control.FieldName);
                if (rowTemp != null)
                {
                    rowTemp.OverrideAction = control.OverrideAction;
                    rowTemp.Groups = TranslateGroups(control.Groups);
                    // An empty group list is stored as "Tutti" (all groups), which Update then
                    // leaves out of the written Control node.
                    if (string.IsNullOrEmpty(rowTemp.Groups))
                    {
                        rowTemp.Groups = "Tutti";
                    }
                }
            }

            // Template database sources are read last, after all configuration data is in place.
            ReadTemplateDbSource(entity);
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // ToList takes a snapshot first, because removing items while enumerating the same
            // collection would throw. Slave tables that were added or deleted leave Master, so
            // Update only writes tables that were loaded and kept.
            Entity.ExistingSlaveColumns.Master.Where(a => a.State == EntityState.Added || a.State == EntityState.Deleted).ToList().ForEach(a => Entity.ExistingSlaveColumns.Master.Remove(a));
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            // When the SDP operation precondition fails, only that error is reported and nothing
            // else is checked.
            MessageItem errMessage = EstroHelper.CheckSDPOperation();
            if (errMessage != null)
            {
                messageList.Add(new MessageItem(errMessage.Text, -1, MessageType.Error));
                return;
            }

            // Schema comes from the template database for the entity's selected sources; the
            // master columns are read once for the whole panel loop.
            var dataDB = GetTemplateDataDB(Entity.DBSources);
            CardMasterSlaves cardMasterSlaves = AlbeTorConfigurator.GetCardMasterSlaves(this.AlbeTor, Entity.Item);

            List<DataColumn> cols = dataDB.GetSchemaColumns(cardMasterSlaves.Master);
            foreach (SDPControlRow cRow in Entity.PanelControls)
            {
                // The missing-title error is added once for each panel control, so it appears only
                // when at least one control exists.
                if (string.IsNullOrEmpty(Entity.PanelTitle))
                {
                    messageList.Add(new MessageItem("Esistono dei controlli assegnati alla sezione con dati di testa, inserire un valore per il Titolo.", -1, "Description", MessageType.Error, new string[] { cRow.FieldName, cardMasterSlaves.Master }));
                }
                // An empty table and the master table name both mean the control is bound to the
                // master.
                if (string.IsNullOrEmpty(cRow.Table) || (cRow.Table == cardMasterSlaves.Master))
                {
                    if (cols.FirstOrDefault(a => a.ColumnName.ToLower() == cRow.FieldName.ToLower()) == null)
                    {
                        messageList.Add(new MessageItem("La proprietà inserita \"{0}\" non esiste all'interno della tabella \"{1}\" con i dati di testa ", -1, "Controls." + Entity.PanelControls.IndexOf(cRow), MessageType.Error, new string[] { cRow.FieldName, cardMasterSlaves.Master }));
                        continue;
                    }
                }
                else
                {
                    // A table that is not a one-to-one slave ends the whole check at once, unlike
                    // the missing-field cases, which only skip to the next control.
                    if (cardMasterSlaves.Slaves.FirstOrDefault(a => (a.SlaveOneToMany == false) && (a.Table == cRow.Table)) == null)
                    {
                        messageList.Add(new MessageItem("La tabella inserita \"{0}\" non è in relazione 1 ad 1 con la tabella contenente i dati di testa \"{1}\" ", -1, "Controls." + Entity.PanelControls.IndexOf(cRow), MessageType.Error, new string[] { cRow.Table, cardMasterSlaves.Master }));
                        return;
                    }

                    if (dataDB.GetSchemaColumns(cRow.Table).FirstOrDefault(a => a.ColumnName.ToLower() == cRow.FieldName.ToLower()) == null)
                    {
                        messageList.Add(new MessageItem("La proprietà inserita \"{0}\" non esiste all'interno della tabella \"{1}\" in relazione 1 ad 1 con i dati di testa (vedi tabella \"{2}\")", -1, "Controls." + Entity.PanelControls.IndexOf(cRow), MessageType.Error, new string[] { cRow.FieldName, cRow.Table, cardMasterSlaves.Master }));
                        continue;
                    }
                }
            }
            // Slave tables in the Added or Deleted state are not checked, matching the rows that
            // PrepareUpdate removes.
            foreach (SDPSlaveTableRow stRow in Entity.ExistingSlaveColumns.Master)
            {
                if (stRow.State != EntityState.Deleted && stRow.State != EntityState.Added)
                {
                    // The table name is compared exactly here; after reporting an unknown table,
                    // its columns are still checked below.
                    if (cardMasterSlaves.Slaves.FirstOrDefault(a => a.Table.Equals(stRow.Table)) == null)
                        {
                        messageList.Add(new MessageItem("La tabella \"{0}\" non è tra i dati di riga esistenti per la maschera \"{1}\"  ", -1, "SlaveTableColumns.Master", MessageType.Error, new string[] { stRow.Table, Entity.Item }));
                    }

                    cols = dataDB.GetSchemaColumns(stRow.Table);
                    // Only grid columns belonging to this slave table are checked; Added and
                    // Deleted columns are skipped.
                    foreach (SDPGridColumnRow acRow in Entity.ExistingSlaveColumns.UnfilteredSlave.Where(a => a.Table.Equals(stRow.Table)))
                    {
                        if (acRow.State != EntityState.Deleted && acRow.State != EntityState.Added)
                        {
                            if (cols.FirstOrDefault(a => a.ColumnName.ToLower() == acRow.FieldName.ToLower()) == null)
                            {
                                messageList.Add(new MessageItem("Il campo \"{0}\" inserito non esiste all'interno della tabella \"{1}\" con i dati di riga ", -1, "SlaveTableColumns.Slave", MessageType.Error, new string[] { acRow.FieldName, stRow.Table }));
                            }
                        }
                    }
                }
            }

            foreach (SDPSlaveTableRow stRow in Entity.NewSlaveColumns.Master)
            {
                System.Data.DataTable newSlaveTable = new System.Data.DataTable();
                // The name is looked up in the SQL Server sys.tables catalog; a null table becomes
                // empty and single quotes are doubled, so a'b is searched as 'a''b'.
                String query = string.Format(
                    "select name as TABLE_NAME " +
                    "from sys.tables" +
                    " where name = '{0}' ", (stRow.Table ?? string.Empty).Replace("'", "''"));
                dataDB.ExecuteRead(newSlaveTable, query);

                if (newSlaveTable.Rows.Count == 0)
                {
                    // The company shown is the first comma-separated entry of DBSources, trimmed:
                    // "A, B" gives "A". A missing table stops all further checks.
                    messageList.Add(new MessageItem("La tabella contenente i nuovi dati di riga \"{0}\" non esiste all'interno della azienda \"{1}\"  ", -1, "NewSlaveColumns.Master", MessageType.Error, new string[] { stRow.Table, Entity.DBSources.Split(',')[0].Trim() }));
                    return;
                }
                cols = dataDB.GetSchemaColumns(stRow.Table);
                DataColumn dc = cols.FirstOrDefault(a => (a.ColumnName.ToLower() == stRow.ForeignKey.ToLower()));
                if (dc == null)
                {
                    messageList.Add(new MessageItem("La proprietà FK di collegamento \"{0}\" con i dati di testa non esiste all'interno della tabella \"{1}\" con i dati di riga ", -1, "NewSlaveColumns.Slave", MessageType.Error, new string[] { stRow.ForeignKey, stRow.Table }));
                }
                dc = cols.FirstOrDefault(a => a.ColumnName.ToLower() == stRow.IDKey.ToLower());
                if (dc == null)
                {
                    messageList.Add(new MessageItem("L'identificatore ID per i dati di riga \"{0}\" non esiste all'interno della tabella \"{1}\" con i dati di riga ", -1, "NewSlaveColumns.Slave", MessageType.Error, new string[] { stRow.IDKey, stRow.Table }));
                }
                else
                {
                    // The ID column must map to the Int database type; any other column type is
                    // reported as an error.
                    if (DBHelper.GetDbColumnType(dc.DataType) != Pellarex.EstroAF.DataType.Int)
                        messageList.Add(new MessageItem("L'identificatore ID per i dati di riga \"{0}\" deve essere un campo di tipo numerico ", -1, "NewSlaveColumns.Slave", MessageType.Error, new string[] { stRow.IDKey }));
                }

                // HasErrors counts every error added so far, including panel and existing-slave
                // errors, so any earlier problem skips the column checks for new slaves.
                if (messageList.HasErrors)
                    return;

                // Only columns of this new slave table are checked, and only when they are neither
                // Added nor Deleted.
                foreach (SDPGridColumnRow acRow in Entity.NewSlaveColumns.UnfilteredSlave.Where(a => a.Table.Equals(stRow.Table)))
                {
                    if (acRow.State != EntityState.Deleted && acRow.State != EntityState.Added)
                    {
                        dc = cols.FirstOrDefault(a => (a.ColumnName.ToLower() == acRow.FieldName.ToLower()));
                        if (dc == null)
                        {
                            messageList.Add(new MessageItem("Il campo \"{0}\" inserito non esiste all'interno della tabella \"{1}\" con i nuovi dati di riga ", -1, "AutoSlaveTableColumns.Slave", MessageType.Error, new string[] { acRow.FieldName, stRow.Table }));
                        }
                    }
                }
            }

            // Grouping is by exact field name across all tables, so the same name on the master
            // and on a one-to-one table counts as a duplicate. The field name itself is used as
            // the message key.
            var duplicatedInPanelGrouped = Entity.PanelControls.GroupBy(x => x.FieldName).Select(g => new { Value = g.Key, Count = g.Count() });
            foreach (var pComb in duplicatedInPanelGrouped)
            {
                if (pComb.Count>1)
                {
                    messageList.Add(new MessageItem("Il campo \"{0}\" è stato inserito più volte", -1, pComb.Value.ToString(), MessageType.Error, new string[] { pComb.Value.ToString() }));
                }
            }
        }

        
        protected override void Update(DataDB db)
        {         
            // The whole SDP configuration document is loaded here and saved at the end, whatever
            // the card state.
            XDocument x = GetSDPConfigXML();
            XElement menuCollection = SafeGetRootChild("MenuItems", x);


            // Finds the first CardOverride under any MenuItems with this item name; for a new card
            // it is null.
            XElement itemNode = x.XPathSelectElements("//MenuItems/CardOverride").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
            CheckSDPNode(itemNode);
           
            String dbSource = String.Empty;
            // "Tutte" (all sources) and "Tutti" (all groups) are passed to the optional-attribute
            // helper as empty strings.
            if (Entity.DBSources != "Tutte")
                dbSource = Entity.DBSources;
            String checkGroup = String.Empty;
            if (Entity.Groups != "Tutti")
                checkGroup = Entity.Groups;

            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    XElement oldListExtensions = null;
                    // Any ListExtensions child is taken from the old node before it is replaced,
                    // so it can be put back at the end.
                    if (itemNode != null)
                        oldListExtensions = itemNode.XPathSelectElement("ListExtensions");

                    XElement newElement = new XElement("CardOverride",
                        new XAttribute("ItemName", this.Entity.Item),
                        new XAttribute("SDP", true),
                        XDocumentHelper.CreatOptionalAttribute("DBSources", dbSource),
                        XDocumentHelper.CreatOptionalAttribute("Groups", checkGroup),
                        XDocumentHelper.CreatOptionalAttribute("Enabled", Entity.Enabled, true));

                    // The old node, which may be null, is replaced by the new element within the
                    // MenuItems collection; all further children go under the returned node.
                    XElement newItemNode = XDocumentHelper.SubstituteNode(itemNode, newElement, menuCollection);


                    XElement newEntityExtensions = XDocumentHelper.AddNodeWithIndent(newItemNode, new XElement("EntityExtensions"));

                    XElement newExtend = null;
                    // Controls with no table belong to the master; their Extend node is created
                    // only if at least one such control exists.
                    if (this.Entity.PanelControls.Count(a => String.IsNullOrWhiteSpace(a.Table)) > 0)
                    {
                        newExtend = XDocumentHelper.AddNodeWithIndent(newEntityExtensions, new XElement("Extend",
                            new XAttribute("Table", Entity.MasterTable)));

                        foreach (var slave00Field in Entity.PanelControls.Where(a => String.IsNullOrWhiteSpace(a.Table)))
                        {
                            XElement newAddProperty = XDocumentHelper.AddNodeWithIndent(newExtend, new XElement("AddProperty",
                            new XAttribute("Field", slave00Field.FieldName),
                            new XAttribute("DataType", this.FindDataType(this.Entity.MasterTable, slave00Field.FieldName))));
                        }
                    }



                    var iPanelSlaves = Entity.PanelControls.Where(a => !String.IsNullOrWhiteSpace(a.Table));
                    // One Extend node is written per distinct table: controls on T1, T2, T1 give
                    // two Extend nodes, the T1 node having two AddProperty children.
                    foreach (var slave11Table in iPanelSlaves.GroupBy(a => a.Table))
                    {
                        newExtend = XDocumentHelper.AddNodeWithIndent(newEntityExtensions, new XElement("Extend",
                            new XAttribute("Table", slave11Table.Key)));

                        foreach (var slave11Field in iPanelSlaves.Where(a => a.Table == slave11Table.Key))
                        {
                            XElement newAddProperty = XDocumentHelper.AddNodeWithIndent(newExtend, new XElement("AddProperty",
                            new XAttribute("Field", slave11Field.FieldName),
                            new XAttribute("DataType", this.FindDataType(slave11Field.Table, slave11Field.FieldName))));
                        }
                    }

                    XElement newUIEsxtension = XDocumentHelper.AddNodeWithIndent(newItemNode, new XElement("UIExtensions"));

                    // The panel and all its controls are written only when a title is set;
                    // CheckUpdate reports a missing title whenever controls exist.
                    if (!string.IsNullOrWhiteSpace(Entity.PanelTitle))
                    {
                        XElement newNormalPanel = XDocumentHelper.AddNodeWithIndent(newUIEsxtension,
                            new XElement("AddPanelSDP",
                            new XAttribute("Description", Entity.PanelTitle),
                                new XAttribute("Type", Entity.PanelType.ToString())
                                ));

                        foreach (var control in Entity.PanelControls)
                        {
                            String dataBindingValue = String.Empty;
                            if (!String.IsNullOrWhiteSpace(control.Table))
                                dataBindingValue = XmlDeploymentDAL.GetSlaveName(this.Entity.Item, control.Table, false);

                            String fieldName = CreateBindingExpression(control.FieldName, dataBindingValue, true);

                            // The control type found here becomes the XML element name of the
                            // control.
                            String controlType = FindControlType(control.Table, control.FieldName, control.ViewName);


                            XElement newControl = XDocumentHelper.AddNodeWithIndent(newNormalPanel,
                            new XElement(controlType,
                                new XAttribute("Description", control.Title),
                                new XAttribute("DataValue", fieldName),
                            XDocumentHelper.CreatOptionalAttribute("Width", control.Width, 0),
                            XDocumentHelper.CreatOptionalAttribute("ViewName", control.ViewName),
                            XDocumentHelper.CreatOptionalAttribute("Table", control.Table),
                            XDocumentHelper.CreatOptionalAttribute("IsRequired", control.ControlState == ControlAttribute.Required ? "true" : "false"),
                            XDocumentHelper.CreatOptionalAttribute("FormatInfoName",GetFormatInfoName(control.ControlFormatInfo))

                            ));
                            // A Rows attribute is added only for ESText controls whose format is
                            // not Standard and for which GetRows returns a non-zero value.
                            if (control.ControlFormatInfo != ControlFormatInfo.Standard)
                            {
                                var rows = GetRows(newControl, controlType, control.ControlFormatInfo);
                                if (rows != 0)
                                {
                                    if (controlType == "ESText")
                                    {
                                        newControl.Add(new XAttribute("Rows", rows.ToString()));
                                    }
                                }
                            }

                        }
                    }

                    // After PrepareUpdate, this holds only slave tables that were neither added
                    // nor deleted.
                    foreach (SDPSlaveTableRow newSlaveColumnRow in this.Entity.ExistingSlaveColumns.Master)
                    {
                        // Deleted columns are left out; a table with no remaining columns gets
                        // neither an Extend node nor an OverrideGrid.
                        var slaveGridColumns = Entity.ExistingSlaveColumns.UnfilteredSlave.Where(a => a.Table == newSlaveColumnRow.Table && a.State != EntityState.Deleted);
                        if (slaveGridColumns.Count() > 0)
                        {
                            newExtend = XDocumentHelper.AddNodeWithIndent(newEntityExtensions, new XElement("Extend",
                                new XAttribute("Table", newSlaveColumnRow.Table)));

                            foreach (SDPGridColumnRow slaveField in slaveGridColumns)
                            {
                                XElement newAddProperty = XDocumentHelper.AddNodeWithIndent(newExtend, new XElement("AddProperty",
                                new XAttribute("Field", slaveField.FieldName),
                                new XAttribute("DataType", this.FindDataType(slaveField.Table, slaveField.FieldName))));
                            }
                            String datasourceBind = XmlDeploymentDAL.GetSlaveName(this.Entity.Item, newSlaveColumnRow.Table, true);


                            XElement overrideGrid = XDocumentHelper.AddNodeWithIndent(newUIEsxtension, new XElement("OverrideGrid",
                                new XAttribute("ItemsSource", this.CreateBindingExpression(datasourceBind, string.Empty, false))));

                            var columnAdditionaInfos = new List<ColumnAdditionalInfo>();
                            foreach (var slaveField in slaveGridColumns)
                            {
                                columnAdditionaInfos.Add(new ColumnAdditionalInfo()
                                {
                                    FiledName = slaveField.FieldName,
                                    FormatInfoname = slaveField.ColumnFormatInfo != ControlFormatInfo.Standard ? slaveField.ColumnFormatInfo.ToString() : "",
                                    ViewName = slaveField.ViewName
                                });
                            }
                            System.Data.DataTable schemaTable = new System.Data.DataTable();
                            
                            // TOP 0 returns no rows, only the table's columns, which give the
                            // schema for the advanced column definitions.
                            this.GetTemplateDataDB().ExecuteRead(schemaTable, $"SELECT TOP 0 * FROM {newSlaveColumnRow.Table}");
                            XDocumentHelper.AddAdvancedColumnsNode(overrideGrid, schemaTable, columnAdditionaInfos);
                        }
                    }
                    // New slave tables are written by AddNewSlave into the same entity-extension
                    // and UI-extension nodes, after the existing slave grids.
                    AddNewSlave(newEntityExtensions, newUIEsxtension);

                    XElement newOverrideControlsNode = XDocumentHelper.AddNodeWithIndent(newUIEsxtension, new XElement("OverrideControls"));

                    // Only actions other than Standard produce a Control node; the Groups
                    // attribute is left out when it is "Tutti".
                    foreach (var actionTOAdd in this.Entity.OverrideActions.Where(a => a.OverrideAction != ControlOverrideAction.Standard))
                    {
                        XElement newControl = XDocumentHelper.AddNodeWithIndent(newOverrideControlsNode, new XElement("Control"));
                        newControl.Add(new XAttribute("Property", actionTOAdd.CompletePath));
                        newControl.Add(new XAttribute("Action", actionTOAdd.OverrideAction.ToString()));
                        if (actionTOAdd.Groups!="Tutti")
                            newControl.Add(new XAttribute("Groups", actionTOAdd.Groups));
                    }




                    // The saved ListExtensions is attached to the newly built element, so list
                    // customisations survive the rebuild.
                    if (oldListExtensions != null)
                        XDocumentHelper.AddNodeWithIndent(newElement, oldListExtensions);
                    break;
               
              

                // The card's node is removed, and the document is still saved below.
                case CardEntityState.None:
                    // E' stato fatto l'undo
                    itemNode.Remove();
                    break;

                default:
                    break;
            }           
            // Saves the document for every card state, including states that change nothing.
            this.SaveSDPConfig(x);
        }
        #endregion
    }
}
