/*
 * Configures the descriptors of a card-editing screen and responds to its data and action events.
 * OnInit sets query names, hidden combo values and lazy filters on each descriptor. The filters
 * read the entity or the current grid row only when a lookup or modal runs. When the Item property
 * changes, OnDataChanged reloads master table, primary key, one-to-many slave rows and override
 * actions through AlbeTorConfigurator. OnAllowAction gates actions, and OnAction imports columns
 * for the selected slave table while skipping duplicates. Later handlers use mServerCommand, which
 * is created in OnInit, so OnInit must run before them.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Linq;

namespace Configurator
{
    public class SDPCardExtManager : CommonUIManager
    {
        public ModalControlDescriptor ChooseDBSourceDescriptor { get; protected set; }
        public ModalControlDescriptor ChooseGroupDescriptor { get; protected set; }
        public ModalControlDescriptor ControlChooseGroupDescriptor { get; protected set; }
        public CodeControlDescriptor ItemDescriptor { get; protected set; }
        public GridControlDescriptor SlaveTableColumnsMasterDescriptor { get; protected set; }
        public GridControlDescriptor AutoSlaveTableColumnsMasterDescriptor { get; protected set; }
        public GridControlDescriptor GridOverrideActions { get; protected set; }
        public ModalControlDescriptor ChooseViewDescriptor { get; protected set; }
        public ComboControlDescriptor ColumnFormatInfoDescriptor { get; protected set; }
        public CodeControlDescriptor SlaveTable11Descriptor { get; protected set; }
        public ControlDescriptor TemplateDBSource { get; protected set; }
        public GridControlDescriptor PanelControls { get; protected set; }
        public AutoCompleteControlDescriptor ExistingSlave_Field { get; protected set; }
        public AutoCompleteControlDescriptor FieldControlDescriptor_Righe { get; protected set; }
        public AutoCompleteControlDescriptor FieldControlDescriptor_Slave11 { get; protected set; }
        public AutoCompleteControlDescriptor NewSlave_Tables { get; protected set; }
        public AutoCompleteControlDescriptor NewSlave_ForeignKey { get; protected set; }
        public AutoCompleteControlDescriptor NewSlave_RowKey { get; protected set; }
        public ComboControlDescriptor PanelTypeControlDescriptor { get; protected set; }

        public new SDPCardExtEntity Entity
        {
            get { return (SDPCardExtEntity)mEntity; }
        }
        /// <summary>
        /// Created once in OnInit; its AlbeTor is passed to every AlbeTorConfigurator call in this
        /// class.
        /// </summary>
        CardCommand mServerCommand;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            ChooseDBSourceDescriptor.ItemName = "ChooseDBSource";
            // The lambda reads Entity.DBSources each time the modal opens, not when OnInit runs,
            // so the picker always receives the current value.
            ChooseDBSourceDescriptor.BeforeOpen = (arg) => { arg.ClientParam = Entity.DBSources; };

            ChooseGroupDescriptor.ItemName = "ChooseGroup";
            ChooseGroupDescriptor.BeforeOpen = (arg) => { arg.ClientParam = Entity.Groups; };

            // Uses the same "ChooseGroup" item as ChooseGroupDescriptor, but passes the Groups of
            // the selected override-action row instead of the entity's Groups.
            ControlChooseGroupDescriptor.ItemName = "ChooseGroup";
            // The direct cast expects the grid's current item to be an SDPOverrideActionRow.
            ControlChooseGroupDescriptor.BeforeOpen = (arg) => { arg.ClientParam = ((SDPOverrideActionRow)GridOverrideActions.CurrentItem).Groups; };

            ChooseViewDescriptor.ItemName = "ChooseView";

            // Descrittore CODE
            ItemDescriptor.ViewName = "ESCodeSDPMenu";
            // Only a newly added entity gets these filters, which limit ExtType to 0 or 5 and
            // ItemType to 2 or 8; in any other state the browser is unfiltered.
            ItemDescriptor.BrowserFilter = (arg) =>
            {
                if (Entity.State == EntityState.Added)
                {
                    arg.Filters.Add(new DataParameter("ExtTypePar", "ExtType", "", DataType.Int, Operator.In, new int[] { 0, 5 }));
                    arg.Filters.Add(new DataParameter("ItemTypePar", "ItemType", "", DataType.Int, Operator.In, new int[] { 2, 8 }));
                }

            };

            // Descrittore Combo
            ColumnFormatInfoDescriptor.HiddenValues.Add(System.Convert.ToInt32(ControlFormatInfo.Valuta));   // 4
            ColumnFormatInfoDescriptor.HiddenValues.Add(System.Convert.ToInt32(ControlFormatInfo.Percentuale));  // 5
            ColumnFormatInfoDescriptor.HiddenValues.Add(System.Convert.ToInt32(ControlFormatInfo.Scientific));   // 6

            // Panello11
            SlaveTable11Descriptor.ViewName = "SlaveTable11";
            // Restricts the lookup to rows whose ViewName equals Entity.Item, but only while the
            // entity is Added or Modified; in other states no filter is added.
            SlaveTable11Descriptor.BrowserFilter = (arg) =>
            {
                if (Entity.State == EntityState.Added || Entity.State == EntityState.Modified)
                {
                    arg.Filters.Add(new DataParameter("ViewName", "ViewName", "", DataType.String, Operator.Equal, Entity.Item));
                }
            };

            //Panello ODA
            GridOverrideActions.AllowDelete = false;
            GridOverrideActions.AllowAddNew = false;

            //Panello 3
            TemplateDBSource.IsReadOnly = true;

            NewSlave_Tables.QueryName = "Tables";

            NewSlave_ForeignKey.QueryName = "TablesField";
            // Narrows the column lookup to the master table; if MasterTable is empty or
            // whitespace, no filter is added and the lookup is unrestricted.
            NewSlave_ForeignKey.BrowserFilter = (arg) =>
            {
                if (!string.IsNullOrWhiteSpace(Entity.MasterTable))
                {
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, Entity.MasterTable));
                }
            };

            NewSlave_RowKey.QueryName = "TablesField";
            NewSlave_RowKey.BrowserFilter = (arg) =>
            {
                // Takes its table from the row selected in the
                // AutoSlaveTableColumnsMasterDescriptor grid; with no selection, or an item of
                // another type, no filter is added.
                if (AutoSlaveTableColumnsMasterDescriptor.CurrentItem is SDPSlaveTableRow tableColumnStats)
                {
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, tableColumnStats.Table));
                }
            };

            FieldControlDescriptor_Slave11.QueryName = "TablesField";
            FieldControlDescriptor_Slave11.BrowserFilter = (arg) =>
            {
                if (PanelControls.CurrentItem is SDPControlRow currentrow)
                {
                    // Falls back to the master table when the row has no table, e.g. Table
                    // "Orders" filters on "Orders", while a blank Table filters on
                    // Entity.MasterTable.
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, !string.IsNullOrWhiteSpace(currentrow.Table) ? currentrow.Table : Entity.MasterTable));
                }
            };

            FieldControlDescriptor_Righe.QueryName = "TablesField";
            FieldControlDescriptor_Righe.BrowserFilter = (arg) =>
            {
                if (AutoSlaveTableColumnsMasterDescriptor.CurrentItem is SDPSlaveTableRow tableColumnStats)
                {
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, tableColumnStats.Table));
                }
            };

            ExistingSlave_Field.QueryName = "TablesField";
            ExistingSlave_Field.BrowserFilter = (arg) =>
            {
                // Same as the other column lookups, but it follows the selection in
                // SlaveTableColumnsMasterDescriptor rather than the auto slave grid.
                if (SlaveTableColumnsMasterDescriptor.CurrentItem is SDPSlaveTableRow tableColumnStats)
                {
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, tableColumnStats.Table));
                }
            };

            PanelTypeControlDescriptor.HiddenValues.Add(0);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            CheckSDPOperation();
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // After any action, the item code stays editable only while the card's EntityState is
            // Modified; this checks EntityState, not the State used by the filters above.
            if (Entity.EntityState == CardEntityState.Modified)
                ItemDescriptor.IsReadOnly = false;
            else
                ItemDescriptor.IsReadOnly = true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "Item")
            {
                if (string.IsNullOrEmpty(Entity.Item))
                    return;   // non continuo se non ho un Item valorizzato

                Entity.Item = Entity.Item;
                // Master table, primary key and slaves for the chosen item all come from this
                // single call.
                CardMasterSlaves masterSlaves = AlbeTorConfigurator.GetCardMasterSlaves(mServerCommand.AlbeTor, Entity.Item);
                Entity.MasterTable = masterSlaves.Master;
                Entity.PrimaryKey = masterSlaves.MasterPrimaryKey;

                // The slave-column structure is replaced inside RunWithoutNotification; master
                // rows and column rows are related through their matching Table properties.
                RunWithoutNotification(() =>
                {
                    Entity.ExistingSlaveColumns = new ObservableList1N<SDPSlaveTableRow, SDPGridColumnRow>(new List<SDPSlaveTableRow>(), new List<SDPGridColumnRow>(),
                    new PropertyRelation("Table", "Table", DataType.String));
                });

                // Only one-to-many slaves become master rows, each carrying the slave's table,
                // primary key and foreign key; column rows start empty.
                foreach (SlaveInfo slave in masterSlaves.Slaves.Where(a => a.SlaveOneToMany))
                    Entity.ExistingSlaveColumns.Master.Add(new SDPSlaveTableRow() { Table = slave.Table, IDKey = slave.PrimaryKey, ForeignKey = slave.ForeignKey });


                // Reset to an empty list first, so an invalid result leaves no override actions
                // rather than those of the previous item.
                Entity.OverrideActions = new ObservableList<SDPOverrideActionRow>();
                var overrideActionsResult = AlbeTorConfigurator.GetOverrideActions(mServerCommand.AlbeTor, Entity.Item);

                if (overrideActionsResult.IsValid)
                    Entity.OverrideActions = overrideActionsResult.OverrideActions;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only edits in the "SlaveTableColumns.Slave" grid are handled here.
            if (e.DataSlave == "SlaveTableColumns.Slave")
            {
                var row = e.CurrentItem as SDPGridColumnRow;

                // A column row without a table inherits the table of the selected master row,
                // unless that master row is marked Deleted.
                if (string.IsNullOrEmpty(row.Table) && SlaveTableColumnsMasterDescriptor.CurrentItem != null)
                {
                    SDPSlaveTableRow tablefield = SlaveTableColumnsMasterDescriptor.CurrentItem as SDPSlaveTableRow;
                    if (tablefield.State != EntityState.Deleted)
                        row.Table = tablefield.Table;

                }
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Any non-null result from EstroHelper.CheckSDPOperation blocks every action, OpenMemo
            // included.
            if (Pellarex.EstroAF.Core.EstroHelper.CheckSDPOperation() != null)
                return false;

            switch (action)
            {
                case "OpenMemo":
                    return true;

                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    // Template actions are refused for every tenant except IdTenant 1; for that
                    // tenant they break out and fall to the base check.
                    if (UserContextCore.Current.IdTenant != 1)
                        return false;
                    break;

                default:
                    return base.OnAllowAction(action);
            }

            // Reached only by the template cases, after the tenant check passes.
            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "NCPColumnImport")
            {
                // The import needs both DBSources and a selected slave row with a non-empty Table;
                // if either is missing it silently does nothing.
                if (string.IsNullOrEmpty(Entity.DBSources))
                    return;

                SDPSlaveTableRow stRow = SlaveTableColumnsMasterDescriptor.CurrentItem as SDPSlaveTableRow;

                if (stRow == null || string.IsNullOrEmpty(stRow.Table))
                    return;

                var result = AlbeTorConfigurator.GetCustomColumnsResult(mServerCommand.AlbeTor, Entity.DBSources, stRow.Table);

                foreach (var acRow in result.Columns)
                {
                    // The duplicate check ignores case and searches UnfilteredSlave, so it sees
                    // rows of every table, not only those shown; e.g. existing "orders"/"ID" makes
                    // an imported "Orders"/"id" be skipped.
                    if (Entity.ExistingSlaveColumns.UnfilteredSlave.FirstOrDefault(a => a.Table.ToLower().Equals(stRow.Table.ToLower()) && a.FieldName.ToLower().Equals(acRow.FieldName.ToLower())) == null)
                    {
                        // The new row takes Table and ViewName from the import result, not from
                        // the selected master row.
                        Entity.ExistingSlaveColumns.Slave.Add(new SDPGridColumnRow()
                        {
                            FieldName = acRow.FieldName,
                            ColumnFormatInfo = acRow.ColumnFormatInfo,
                            Table = acRow.Table,
                            ViewName = acRow.ViewName
                        });
                    }
                }
            }
        }
    }
}
