/*
 * Drives the configuration screen for an automatic SDP card, a master table with slave tables,
 * through the descriptors of its form controls. OnInit runs first and wires the descriptors: modal
 * item names, hidden combo values, and browse filters that limit column lists to the master table
 * or to the current slave row's table. Each load, action and data change then refreshes which
 * controls are editable through AbilitaCampi. OnAllowAction decides which actions are enabled from
 * a global SDP check, the entity's SDP flag and the tenant. OnDataSlaveChanged fills dependent
 * values when slave-grid cells change.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Data;

namespace Configurator
{
    /// <summary>
    /// Gestione della card SDP automatica
    /// </summary>
    public class SDPCardAutoManager : CommonUIManager
    {
        private CardCommand mServerCommand;

        #region [ properties ]

        /// <summary>
        /// Impostazione descrittore per servizio per recupero parent in albero
        /// </summary>
        public ModalControlDescriptor ParentDescriptor { get; protected set; }

        /// <summary>
        /// Impostazione descrittore per servizio per recupero datasource
        /// </summary>
        public ModalControlDescriptor ChooseDBSourceDescriptor { get; protected set; }

        /// <summary>
        /// Impostazione descrittore per servizio per recupero tabelle
        /// </summary>
        public ModalControlDescriptor ChooseViewDescriptor { get; protected set; }

        /// <summary>
        /// Impostazione descrittore per il formato della colonna
        /// </summary>
        public ComboControlDescriptor ColumnFormatInfoDescriptor { get; protected set; }

        /// <summary>
        /// Impostazione descrittore per chiave primaria
        /// </summary>
        public AutoCompleteControlDescriptor PrimaryKeyDescriptor { get; protected set; }

        /// <summary>
        /// Impostazione descrittore per Query View
        /// </summary>
        public ControlDescriptor ItemControlDescriptor { get; protected set; }

        /// <summary>
        /// Impostazione descrittore riga Master tabelle
        /// </summary>
        public GridControlDescriptor RigheMaster { get; protected set; }

        /// <summary>
        /// Impostazione descrittore tabelle Slave
        /// </summary>
        public GridControlDescriptor NewSlavesMaster { get; protected set; }

        /// <summary>
        /// Impostazione descrittore riga Slave tabelle
        /// </summary>
        public GridControlDescriptor NewSlavesSlave { get; protected set; }

        /// <summary>
        /// Impostazione descrittore tabelle Slave
        /// </summary>
        public AutoCompleteControlDescriptor Tables { get; protected set; }

        /// <summary>
        /// Impostazione descrittore FieldsMaster tabelle Slave
        /// </summary>
        public AutoCompleteControlDescriptor FieldControlDescriptor_Righe { get; protected set; }

        /// <summary>
        /// Impostazione descrittore FieldsSlave tabelle Slave
        /// </summary>
        public AutoCompleteControlDescriptor FieldControlDescriptor { get; protected set; }

        /// <summary>
        /// Impostazione descrittore tabelle Slave
        /// </summary>
        public AutoCompleteControlDescriptor NewSlave_Tables { get; protected set; }

        /// <summary>
        /// Impostazione descrittore FieldsSlave tabelle Slave
        /// </summary>
        public AutoCompleteControlDescriptor NewSlave_ForeignKey { get; protected set; }

        /// <summary>
        /// Impostazione descrittore FieldsSlave primaryKey tabelle Slave
        /// </summary>
        public AutoCompleteControlDescriptor NewSlave_RowKey { get; protected set; }

        /// <summary>
        /// Impostazione descrittore FieldsSlave ForeignKey field tabelle Slave
        /// </summary>
        public AutoCompleteControlDescriptor NewSlave_RowNumber { get; protected set; }

        /// <summary>
        /// Combo descriptor for the panel type; its hidden values are set at the end of OnInit.
        /// </summary>
        public ComboControlDescriptor PanelTypeControlDescriptor { get; protected set; }

        #endregion

        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; the cast throws InvalidCastException
        /// if mEntity holds any other type.
        /// </summary>
        public new SDPCardAutoEntity Entity
        {
            get
            {
                return (SDPCardAutoEntity)this.mEntity;
            }
        }


        /// <summary>
        /// Costruttore
        /// </summary>
        public SDPCardAutoManager()
            : base()
        {

        }


        /// <summary>
        /// Inizializzazione
        /// </summary>
        public override void OnInit()
        {
            // OnInit dereferences every descriptor property below without null checks, so each
            // must already be assigned when it runs.
            this.mServerCommand = this.CreateCommand<CardCommand>();


            #region [ ChooseDBSourceDescriptor ]
            this.ChooseDBSourceDescriptor.ItemName = "ChooseDBSource";
            // BeforeOpen runs each time the modal opens, so it passes the entity's DBSources as
            // they are at that moment, not at init time.
            this.ChooseDBSourceDescriptor.BeforeOpen = arg =>
            {
                arg.ClientParam = this.Entity.DBSources;
            };
            #endregion

            #region [ ParentDescriptor ]
            this.ParentDescriptor.ItemName = "ChooseParentInTree";
            // Unlike the other modals, the parent chooser also turns on ModalValidation.
            this.ParentDescriptor.ModalValidation = true;
            this.ParentDescriptor.BeforeOpen = arg =>
            {
                arg.ClientParam = this.Entity.Parent;
            };
            #endregion

            #region [ ChooseViewDescriptor ]
            this.ChooseViewDescriptor.ItemName = "ChooseView";
            #endregion

            #region [ ColumnFormatInfoDescriptor ]
            // HiddenValues takes ints, so each ControlFormatInfo member is converted; the three
            // listed formats are removed from the column-format combo.
            this.ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.Column));
            this.ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.ApplicationCard));
            this.ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.Tabella));
            #endregion


            #region [ FieldControlDescriptorRighe ]
            this.FieldControlDescriptor_Righe.QueryName = "TablesField";

            // Browse filters run when the lookup is opened, so the table comes from whichever
            // slave row is current then. With no current slave row, no filter is added.
            this.FieldControlDescriptor_Righe.BrowserFilter = arg =>
            {
                // Vedi [RAD16146] Correzione maschere di selezione tabelle (filtri campi in base alla tabella)
                SDPSlaveTableRow slave = this.NewSlavesMaster.CurrentItem as SDPSlaveTableRow;
                if (slave != null)
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name",  "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, slave.Table));
            };
            #endregion

            #region [ FieldControlDescriptorF ]
            this.FieldControlDescriptor.QueryName = "TablesField";

            // The master-table column lookups add the table-name filter only when MasterTable has
            // non-blank text; with a blank MasterTable no filter is added.
            this.FieldControlDescriptor.BrowserFilter = arg =>
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.MasterTable))
                {
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, this.Entity.MasterTable));
                }

            };
            #endregion


            #region [ Tables ]
            this.Tables.QueryName = "Tables";

            #endregion

            #region [ PrimaryKeyDescriptor ]
            this.PrimaryKeyDescriptor.QueryName = "TablesField";

            this.PrimaryKeyDescriptor.BrowserFilter = arg =>
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.MasterTable))
                {
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, this.Entity.MasterTable));
                }

            };
            #endregion


            #region [ NewSlave_Tables ]
            this.NewSlave_Tables.QueryName = "Tables";

            #endregion

            #region [ ProprieteSlaveDescriptor ]
            // Makes Table the first cell to fill on a slave row: while Table is empty, editing any
            // other property is cancelled with a message. For example, editing ForeignKey on a new
            // row is refused, but editing Table is allowed.
            this.NewSlavesMaster.BeforeDataEdit += arg =>
            {
                if (arg.Property != "Table" && string.IsNullOrEmpty((this.NewSlavesMaster.CurrentItem as SDPSlaveTableRow).Table))
                {
                    arg.CancelMessage = new TextItem("E' necessario definire la tabella", -1);

                }
            };
            #endregion


            #region [ ForeignKey ]
            this.NewSlave_ForeignKey.QueryName = "TablesField";

            // The foreign key is picked from the master table's columns, not from the slave table;
            // OnDataSlaveChanged also seeds it from the entity's PrimaryKey.
            this.NewSlave_ForeignKey.BrowserFilter = arg =>
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.MasterTable))
                {
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, this.Entity.MasterTable));
                }

            };
            #endregion

            #region [ RowKey ]
            this.NewSlave_RowKey.QueryName = "TablesField";

            this.NewSlave_RowKey.BrowserFilter = arg =>
            {
                // Vedi [RAD16146] Correzione maschere di selezione tabelle (filtri campi in base alla tabella)
                SDPSlaveTableRow slave = this.NewSlavesMaster.CurrentItem as SDPSlaveTableRow;
                if (slave != null)
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, slave.Table));
            };
            #endregion

            #region [ RowNumber ]
            this.NewSlave_RowNumber.QueryName = "TablesField";

            this.NewSlave_RowNumber.BrowserFilter = arg =>
            {
                // Vedi [RAD16146] Correzione maschere di selezione tabelle (filtri campi in base alla tabella)
                SDPSlaveTableRow slave = this.NewSlavesMaster.CurrentItem as SDPSlaveTableRow;
                if (slave != null)
                {
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, slave.Table));
                    // Besides the table filter, the In operator limits row-number candidates to
                    // columns whose Data_Type is smallint or int.
                    arg.Filters.Add(new DataParameter("@Type", "Data_Type", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.In, new string[] { "smallint", "int" }));
                }
            };
            #endregion

            // The hand-written Xaml panel is hidden, so a panel type chosen here can never be Xaml.
            this.PanelTypeControlDescriptor.HiddenValues.Add((int)PanelType.Xaml);
        }


        /// <summary>
        /// Autorizzazione eseguire l'azione
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            // A non-null result from the static SDP check disables every action, before the action
            // name is even looked at.
            if (Pellarex.EstroAF.Core.EstroHelper.CheckSDPOperation() != null)
            {
                return false;
            }

            switch (action)
            {
                case "Modify":
                case "Delete":
                    // Modify and Delete follow only the entity's SDP flag and skip the base rule;
                    // the load message for non-SDP cards explains the refusal.
                    return this.Entity.SDP;

                case "OpenMemo":
                    return true;

                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":

                    // Template actions are refused for any tenant other than 1; for tenant 1 the
                    // break falls through to the base rule at the end.
                    if (Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant != 1)
                    {
                        return false;
                    }
                    break;

                default:
                    return base.OnAllowAction(action);
            }

            return base.OnAllowAction(action);
        }

        /// <summary>
        /// Dati caricati
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The instance CheckSDPOperation runs after base loading and before the editability
            // flags are recomputed.
            this.CheckSDPOperation();

            // AbilitaCampi below sets AllowAddNew from the same MasterTable test, so this block
            // and that call always agree.
            if (!string.IsNullOrWhiteSpace(this.Entity.MasterTable))
            {
                this.RigheMaster.AllowAddNew = true;
            }
            else
            {
                this.RigheMaster.AllowAddNew = false;
            }

            this.AbilitaCampi();


            #region [ Messaggio informativo ]

            // This advisory is shown on every data load, whatever the entity's state or SDP flag.
            MessageList messaggio = new MessageList()
            {
                new MessageItem("Dalla versione 4.0 si consiglia di implementare le maschere di inserimento automatiche con la nuova funzionalità 'Inserimento dati' di VBScript.", -1, Pellarex.EstroAF.MessageType.Info),
            };
            this.ClientCommand.ShowUserMessage(new TextItem("Consiglio", -1), messaggio);
            #endregion


            #region [ Messaggio informativo ]
            // Cards whose SDP flag is false get a second message, because OnAllowAction will
            // refuse Modify and Delete for them.
            if (!this.Entity.SDP)
            {
                MessageList messaggioNonSDP = new MessageList()
                {
                    new MessageItem("Questa card è stata definita incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, Pellarex.EstroAF.MessageType.Info),
                };
                this.ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita", -1), messaggioNonSDP);
            }
            #endregion
        }

        /// <summary>
        /// Eseguita dopo un'azione
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // An action can change the entity's state, for example from Added to saved, so the
            // editability flags are recomputed after each action.
            this.AbilitaCampi();
        }


        /// <summary>
        /// Dato modificato.
        /// </summary>
        protected override void OnDataChanged(Pellarex.EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Item":
                    if (string.IsNullOrEmpty(this.Entity.Item))
                    {
                        break;
                    }
                    else
                    {
                        this.Entity.Item = this.Entity.Item;
                    }
                    break;

                case "MasterTable":
                    // Changing MasterTable can lock the slave grids and clear PanelControls, so
                    // AbilitaCampi runs again at once.
                    this.AbilitaCampi();
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Dato modificato.
        /// </summary>
        protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Only changes in the master grid of NewSlaveColumns are handled here; the key is
            // built as the slave name plus ".Master".
            if (e.DataSlave == "NewSlaveColumns" + ".Master")
            {
                SDPSlaveTableRow row = e.CurrentItem as SDPSlaveTableRow;
                switch (e.Property)
                {
                    case "Title":
                    case "Table":
                        // Changing either Title or Table resets the row's ForeignKey to the
                        // entity's current PrimaryKey, overwriting any value chosen before.
                        row.ForeignKey = this.Entity.PrimaryKey;
                        break;

                    default:
                        break;
                }
            }

            // In the PanelControls grid, choosing a FieldName resets that row's Width to 150,
            // replacing any width set earlier.
            if (e.DataSlave == "PanelControls")
            {
                SDPControlRow row = e.CurrentItem as SDPControlRow;
                switch (e.Property)
                {
                    case "FieldName":
                        {
                            row.Width = 150;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        protected override Pellarex.EstroAF.MessageList OnBeforeAction(string action)
        {
            return base.OnBeforeAction(action);
        }


        /// <summary>
        /// AbilitaCampi.
        /// </summary>
        private void AbilitaCampi()
        {
            // Item can be edited only while the entity is new (Added); once saved or loaded it is
            // read-only.
            if (this.Entity.State == EntityState.Added)
            {
                this.ItemControlDescriptor.IsReadOnly = false;
            }
            else
            {
                this.ItemControlDescriptor.IsReadOnly = true;
            }

            // MasterTable with non-blank text unlocks adding master rows and editing slave rows.
            // When it is blank, every PanelControls row is dropped and both grids are locked, so
            // clearing MasterTable discards the panel's controls.
            if (!string.IsNullOrWhiteSpace(this.Entity.MasterTable))
            {
                this.RigheMaster.AllowAddNew = true;
                this.NewSlavesMaster.IsReadOnly = false;
            }
            else
            {
                if (this.Entity.PanelControls.Count > 0)
                {
                    this.Entity.PanelControls.Clear();
                }
                this.RigheMaster.AllowAddNew = false;
                this.NewSlavesMaster.IsReadOnly = true;
            }

            // The primary-key lookup filters on MasterTable, so it stays read-only until a master
            // table is set.
            if (!string.IsNullOrWhiteSpace(this.Entity.MasterTable))
            {
                this.PrimaryKeyDescriptor.IsReadOnly = false;
            }
            else
            {
                this.PrimaryKeyDescriptor.IsReadOnly = true;
            }
        }
    }
}
