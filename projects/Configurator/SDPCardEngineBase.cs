/*
 * Shared card-engine logic for SDP items: it loads an item's existing configuration from
 * deployment XML into the entity, normalizes the entity before saving, and writes automatic
 * one-to-many slaves and their grids into the extension XML. ReadConfiguration fills PanelControls
 * and NewSlaveColumns. PrepareUpdate drops deleted rows and defaults empty tables to the master
 * table. AddNewSlave turns NewSlaveColumns into Tables and UIExtensions nodes, reading each
 * slave's column structure from the template database. Row counts and ControlFormatInfo values
 * convert in both directions through GetRows and GetControlFormatInfo.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace Configurator
{
    public class SDPCardEngineBase : SDPCommonEngineBase
    {
        protected SDPCardEngineBase(string mItemName)
            : base(mItemName)
        {
        }

        public SDPCardEntityBase Entity
        {
            get { return (SDPCardEntityBase)mBusinessEntity; }
        }

        protected void ReadTemplateDbSource(SDPCardEntityBase entity)
        {
            var commonParameter = AppConfig.GetParameter(UserContextCore.Current.IdTenant);
            // Copies the tenant-wide template source onto the entity.
            entity.TemplateDbSource = commonParameter.TemplateDbSource;
        }

        protected override void PrepareUpdate()
        {
            // Base preparation runs first, then the panel and slave collections are cleaned.
            base.PrepareUpdate();

            //Pulisco i colleciton di transazione
            Entity.PanelControls.Where(a => a.State == EntityState.Deleted || a.State == EntityState.Deleted).ToList().ForEach(a=> Entity.PanelControls.Remove(a));
            // ToList materializes the matches before removal, so each collection is not changed
            // while it is being enumerated.
            Entity.NewSlaveColumns.Master.Where(a => a.State == EntityState.Deleted || a.State == EntityState.Deleted).ToList().ForEach(a=> Entity.NewSlaveColumns.Master.Remove(a));


            Entity.PanelControls.ToList().ForEach(a =>
            {
                // A control with no table is bound to the master table, so every saved control
                // names a table.
                a.Table = string.IsNullOrWhiteSpace(a.Table) ? Entity.MasterTable : a.Table;
            });

            //Elimino il valore del Panel se svuotato, ma possiede delle Righe
            if (string.IsNullOrWhiteSpace(Entity.PanelTitle))
            {
                // An emptied title with controls present gets a generated name from the item plus
                // PNL, e.g. item Orders gives OrdersPNL; with no controls the title becomes an
                // empty string.
                if (Entity.PanelControls.Count > 0)
                {
                    Entity.PanelTitle = Entity.Item + "PNL";
                }
                else
                {
                    Entity.PanelTitle = string.Empty;
                }
            }
        }

        protected void AddNewSlave(XElement eTables, XElement eUIExtensions)
        {
            foreach (var slave in Entity.NewSlaveColumns.Master)
            {
                // For each slave the template schema is read, then a Slave1N node is added when
                // the running engine is exactly SDPCardAutoEngine and AddSlave1N otherwise, always
                // with IsAuto set. An AddGrid for that slave follows.
                var slaveStructure = new DataTable();
                // SELECT TOP 0 returns only the column structure, which AddAdvancedColumnsNode
                // uses for the grid columns; a new template connection is created for each slave.
                GetTemplateDataDB().ExecuteRead(slaveStructure, string.Format("SELECT TOP 0 * FROM {0}", QuoteTableName(slave.Table)));

                //aggiunta tabella
                XDocumentHelper.AddNodeWithIndent(eTables,
                        new XElement(GetType() == typeof(SDPCardAutoEngine) ? "Slave1N" : "AddSlave1N",
                            new XAttribute("Sql", string.Format("select * from " + slave.Table)),
                            new XAttribute("ForeignKey", slave.ForeignKey),
                            new XAttribute("RowKey", slave.IDKey),
                            new XAttribute("Property", slave.Table),
                            new XAttribute("RowNumber",
                                           string.IsNullOrWhiteSpace(slave.RowNumber) ? string.Empty : slave.RowNumber),
                            new XAttribute("IsAuto", true)
                                        ));

                //Aggiunta griglia
                XElement newGrid = XDocumentHelper.AddNodeWithIndent(eUIExtensions,
                        new XElement("AddGrid",
                            new XAttribute("Description", slave.Title),
                            new XAttribute("ItemsSource", CreateBindingExpression(slave.Table, string.Empty, false))
                            ));

                // Column details are matched by table name; a slave with no details gets a grid
                // with no advanced columns.
                var slaveColumn = Entity.NewSlaveColumns.UnfilteredSlave.Where(a => a.Table == slave.Table);
                if (slaveColumn.Count() > 0)
                {
                    List<ColumnAdditionalInfo> columnsAdditionalInfo = new List<ColumnAdditionalInfo>();
                    foreach (var detail in slaveColumn)
                    {
                        // A zero format is passed as an empty name, any other value as its
                        // ToString text.
                        columnsAdditionalInfo.Add(new ColumnAdditionalInfo { FiledName = detail.FieldName, FormatInfoname = detail.ColumnFormatInfo != 0 ? detail.ColumnFormatInfo.ToString() : "", ViewName = detail.ViewName });
                    }
                    XDocumentHelper.AddAdvancedColumnsNode(newGrid, slaveStructure, columnsAdditionalInfo);

                }
            }
        }

        private static string QuoteTableName(string table)
        {
            // Each dot-separated part is trimmed, stripped of leading [ and trailing ], has inner
            // ] doubled and is bracketed again, e.g. dbo.Righe gives [dbo].[Righe]; a null table
            // yields [].
            return string.Join(".", (table ?? string.Empty).Split('.')
                .Select(p => "[" + p.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]"));
        }

        protected virtual void ReadConfiguration(SDPCardEntityBase entity)
        {
            // Nothing is loaded when the item has no menu entry.
            var menuItem = XmlDeploymentDAL.GetMenuItem(entity.Item);
            if (menuItem != null)
            {
                entity.Enabled = menuItem.Enabled;

                entity.DBSources = menuItem.DBSourceList;
                entity.Groups = TranslateGroups(menuItem);

                // Empty source and group lists become Tutte and Tutti; GetTemplateDataDB(string)
                // treats Tutte like an empty list.
                if (string.IsNullOrWhiteSpace(entity.DBSources)) { entity.DBSources = "Tutte"; }
                if (string.IsNullOrWhiteSpace(entity.Groups)) { entity.Groups = "Tutti"; }

                // Only the item's first panel is loaded.
                var panel = XmlDeploymentDAL.GetPanels(entity.Item).FirstOrDefault();
                if (panel != null)
                {
                    entity.PanelTitle = panel.Description;
                    entity.PanelType = panel.PanelType;

                    foreach (XmlUIExtensionsControlsEntity ctrl in XmlDeploymentDAL.GetPanelElements(entity.Item, panel.PanelName))
                    {
                        SDPControlRow slaveControlRow = new SDPControlRow();
                        slaveControlRow.FieldName = ctrl.FieldName;
                        slaveControlRow.Table = ctrl.TableName;
                        slaveControlRow.Title = ctrl.Description;
                        slaveControlRow.ViewName = ctrl.ViewName;
                        slaveControlRow.Width = ctrl.Width;
                        // Rows 0 means the format comes from the stored format name; otherwise the
                        // row count picks a multi-line text format, e.g. 5 gives Testo5Righe, and
                        // unsupported counts give Standard.
                        if (ctrl.Rows == 0)
                        {
                            slaveControlRow.ControlFormatInfo = GetControlFormatInfo(ctrl.FormatInfoName);
                        }
                        else
                        {
                            slaveControlRow.ControlFormatInfo = GetControlFormatInfo(ctrl.Rows);
                        }
                        slaveControlRow.ControlState = TranslateIsRequired(ctrl.IsRequired);

                        slaveControlRow.State = EntityState.Added;
                        entity.PanelControls.Add(slaveControlRow);
                    }
                }

                // Only slaves that are one-to-many and flagged IsAuto, the kind AddNewSlave
                // writes, are loaded back.
                foreach (var slave in XmlDeploymentDAL.GetViewSlaves(entity.Item).Where(a => a.OneToMany && a.IsAuto))
                {
                    entity.NewSlaveColumns.Master.Add(new SDPSlaveTableRow { Table = slave.TableName, IDKey = slave.RowKey, RowNumber = slave.RowNumber, ForeignKey = slave.ForeignKey, Title = slave.Description });

                    foreach (var detail in slave.AdvancedColumnDefinitionsEntity)
                    {
                        // Column details go into UnfilteredSlave tagged with the slave's table
                        // name, the key AddNewSlave filters on.
                        entity.NewSlaveColumns.UnfilteredSlave.Add(new SDPGridColumnRow { ColumnFormatInfo = GetControlFormatInfo(detail.FormatInfoName), FieldName = detail.Property, Table = slave.TableName, ViewName = detail.ViewName });
                    }

                }
            }
        }

        protected int GetRows(XElement controlNode, string controlType, ControlFormatInfo controlFormatInfo)
        {
            // FormatInfoName is added with the enum name only when the node lacks it; an existing
            // value is left unchanged.
            if (controlNode.Attribute("FormatInfoName") == null)
            {
                controlNode.Add(new XAttribute("FormatInfoName", controlFormatInfo.ToString()));
            }
            int Rows = 0;
            // Only the three multi-line text formats map to a row count (3, 5, 8); every other
            // format returns 0, mirroring GetControlFormatInfo(int).
            switch (controlFormatInfo)
            {
                case ControlFormatInfo.Testo3Righe:
                    Rows = 3;
                    break;
                case ControlFormatInfo.Testo5Righe:
                    Rows = 5;
                    break;
                case ControlFormatInfo.Testo8Righe:
                    Rows = 8;
                    break;
            }
            return Rows;
        }

        protected ControlFormatInfo GetControlFormatInfo(int rows)
        {
            // Any count other than 3, 5 or 8, including 0, yields Standard.
            ControlFormatInfo nControlFormatInfo = ControlFormatInfo.Standard;
            switch (rows)
            {
                case 3:
                    nControlFormatInfo = ControlFormatInfo.Testo3Righe;
                    break;
                case 5:
                    nControlFormatInfo = ControlFormatInfo.Testo5Righe;
                    break;
                case 8:
                    nControlFormatInfo = ControlFormatInfo.Testo8Righe;
                    break;
            }
            return nControlFormatInfo;
        }
    }
}
