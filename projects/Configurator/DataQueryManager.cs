/*
 * Drives the editing screen for a data query card. OnInit wires the modal, code, grid and
 * file-picker descriptors to callbacks that read the current Entity, and the override hooks then
 * gate, run and react to actions and edits. The preview action sends the entity's Sql and
 * SqlDetail to the server through the command created in OnInit and shows the reply in a modal, so
 * OnInit must run before any action. Edits to the Filters grid keep the shared operator combo, the
 * view picker's read-only state and each filter's operator and position in step with its filter
 * type. Edits to the Templates grid load a chosen local file into the template, and Duplicate uses
 * a flag set in OnBeforeAction and read in OnAfterAction to warn that templates are not copied.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.IO;
using System.Linq;

namespace Configurator
{
    public class DataQueryManager : CommonUIManager
    {
        #region Fields

        /// <summary>
        /// Server command created in OnInit and used only by the DatalistPreview action; it is null
        /// until OnInit has run.
        /// </summary>
        private CardCommand mServerCommand;

        #endregion


        #region Properties

        public TextControlDescriptor ItemDescriptor { get; protected set; }
        public TextControlDescriptor DescDescriptor { get; protected set; }
        public ModalControlDescriptor ChooseDBSourceDescriptor { get; protected set; }

        public ModalControlDescriptor ParentDescriptor { get; protected set; }
        public TextControlDescriptor PrimaryKeyDescriptor { get; protected set; }


        public CodeControlDescriptor CardItemNameDescriptor { get; protected set; }
        public TextControlDescriptor CardPKDescriptor { get; protected set; }
        public GridControlDescriptor FilterDescriptor { get; protected set; }
        /// <summary>
        /// Modal picker for a filter's view name; the filter grid handlers make it read-only unless
        /// the current filter is SingleSelection or ESCode.
        /// </summary>
        public ModalControlDescriptor FilterViewNameDescriptor { get; protected set; }

        public GridControlDescriptor TemplateDescriptor { get; protected set; }
        /// <summary>
        /// File picker for template files; it is locked once the current template has a local path
        /// or a file has just been loaded into it.
        /// </summary>
        public SelectFileControlDescriptor TemplateFileControlDescriptor { get; protected set; }
        /// <summary>
        /// Single combo shared by all filter rows; GetOperatorDataQuery rebuilds its hidden values
        /// whenever the current row or its filter type changes.
        /// </summary>
        public ComboControlDescriptor OperatorDataQueryDescriptor { get; protected set; }

        /// <summary>
        /// Set in OnBeforeAction and read in OnAfterAction for Duplicate; true only when the entity
        /// had at least one template before duplication.
        /// </summary>
        private bool mTempleateExist { get; set; }

        /// <summary>
        /// Typed view of the base mEntity; the cast throws if the base entity is not a
        /// DataQueryEntity.
        /// </summary>
        public new DataQueryEntity Entity
        {
            get { return (DataQueryEntity)mEntity; }
        }

        #endregion

        #region Common
        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            this.ChooseDBSourceDescriptor.ItemName = "ChooseDBSource";
            // A stored entity passes its current DBSources to the chooser; a new card opens it
            // with an empty string instead.
            this.ChooseDBSourceDescriptor.BeforeOpen = (arg) =>
            {
                if (Entity.State != EntityState.Added)
                {
                    arg.ClientParam = Entity.DBSources;
                }
                else
                {
                    arg.ClientParam = String.Empty;
                }
            };

            this.ParentDescriptor.ItemName = "ChooseParentInTree";
            this.ParentDescriptor.ModalValidation = true;

            // Hands the current Parent value to the tree modal each time it opens.
            this.ParentDescriptor.BeforeOpen = (arg) =>
            {
                arg.ClientParam = Entity.Parent;
            };


            this.CardItemNameDescriptor.ViewName = "ESCodeSDPMenuNoItemType";
            // The ItemType filter (PopupDataset, VerticalListing, DataList) is added only for
            // Modified or Unchanged entities; an Added entity browses without it.
            this.CardItemNameDescriptor.BrowserFilter = (arg) =>
            {
                if (Entity.State == EntityState.Modified || Entity.State == EntityState.Unchanged)
                {
                    arg.Filters.Add(new DataParameter("ItemTypePar", "ItemType", "", DataType.Int, Operator.In,
                                                        new int[] { (int)ItemType.PopupDataset, (int)ItemType.VerticalListing, (int)ItemType.DataList}));
                }
            };

            // The filter grid handlers keep the view picker and operator combo consistent with the
            // row being edited.
            this.FilterDescriptor.BeforeDataEdit = FilterDescriptor_BeforeDataEdit;
            this.FilterDescriptor.CurrentPositionChanged = FilterDescriptor_CurrentPositionChanged;
            this.FilterViewNameDescriptor.ItemName = "ChooseView";
            this.FilterViewNameDescriptor.BeforeOpen = FilterViewNameDescriptor_BeforeOpen;

            this.TemplateDescriptor.CurrentPositionChanged = TemplateDescriptor_CurrentPositionChanged;
            // Restricts the template picker to .xls and .xlsx files.
            this.TemplateFileControlDescriptor.Filter = "Template Excel|*.xls;*.xlsx";
        }

        protected override void OnAction(string action)
        {
            if (action == "DatalistPreview")
            {
                // With blank Sql the preview action does nothing and, unlike every other action,
                // is not passed on to the base; OnAllowAction also disables it in that case.
                if (!string.IsNullOrWhiteSpace(Entity.Sql))
                {
                    GenericParamEntity request = new GenericParamEntity();
                    request.Parameters.Add(new DataParameter("Sql", DataType.String, Entity.Sql));
                    request.Parameters.Add(new DataParameter("SqlDetail", DataType.String, Entity.SqlDetail));

                    // Round trip to the server under the DatalistPreview name; the response is
                    // passed as it is to the modal of the same name.
                    var response = mServerCommand.GetEntity<DatalistPreviewEntity>("DatalistPreview", request);

                    ClientCommand.ShowModal("DatalistPreview", response);
                    return;
                }
            }
            else
            {
                base.OnAction(action);
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // A non-null result from the data query operation check denies every action, before
            // the action name is even looked at.
            if (EstroHelper.CheckDataQueryOperation() != null)
            {
                return false;
            }

            switch (action)
            {
                case "Modify":
                case "Delete":
                    // Modify and Delete are allowed only when the entity's SDP flag is true.
                    return Entity.SDP;

                case "OpenMemo":
                    return true;

                case "SelectTemplate":
                case "DeleteTemplate":
                case "SaveTemplate":
                    // Template actions are refused for any tenant other than 1; for tenant 1 the
                    // base class decides.
                    if (UserContextCore.Current.IdTenant != 1)
                    {
                        return false;
                    }
                    return base.OnAllowAction(action);

                case "DatalistPreview":
                    // Mirrors the guard in OnAction, so the preview is offered only when there is
                    // Sql to send.
                    if (!string.IsNullOrWhiteSpace(Entity.Sql))
                        return true;
                    return false;

                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();


            // Item is read-only by default and editable only while the card is new, so an existing
            // query keeps its name.
            this.ItemDescriptor.IsReadOnly = true;

            if (Entity.EntityState == CardEntityState.Added)
            {
                this.ItemDescriptor.IsReadOnly = false;
            }

            CheckDATAQUERYOperation();

            // The warning is shown on every load of an entity whose SDP flag is false; Modify and
            // Delete stay disabled for it through OnAllowAction.
            if (!Entity.SDP)
            {
                MessageList info = new MessageList();
                info.Add(new MessageItem("Questa analisi dati è stata definita incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita"), info);
            }


        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Item":
                    // Defaults are filled only while File is empty, so normally on the first Item
                    // entry; for Item "Orders" File becomes Xml\Orders.xml. Later Item changes
                    // leave File, ItemType and DBSources as they are.
                    if (String.IsNullOrEmpty(Entity.File))
                    {
                        Entity.File = String.Format("Xml\\{0}.xml", Entity.Item);
                        Entity.ItemType = ItemType.DataQuery;
                        Entity.DBSources = "Tutte";
                    }
                    break;

                case "CommandTimeout":
                    // Only negative values are rejected; 0 is accepted and is also the value a
                    // rejected entry is reset to.
                    if (Entity.CommandTimeout < 0)
                    {
                        var messageList = new MessageList();
                        messageList.Add(new MessageItem("Il timeout deve essere maggiore di zero", -1, "CommandTimeout"));
                        ClientCommand.ShowUserMessage(new TextItem("Valore non valido"), messageList);
                        Entity.CommandTimeout = 0;
                    }

                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.DataSlave)
            {
                case "Filters":
                    DataQueryFilter filter = e.CurrentItem as DataQueryFilter;
                    // A null current item or a row of another type ends the handling for this
                    // grid.
                    if (filter == null) break;
                    switch (e.Property)
                    {
                        case "FilterType":
                            // The view picker is usable only for SingleSelection and ESCode; for
                            // any other type ViewName is cleared below so no stale view stays on
                            // the filter.
                            FilterViewNameDescriptor.IsReadOnly = ((filter.FilterType != DataQueryFilterType.SingleSelection) && (filter.FilterType != DataQueryFilterType.ESCode));
                            // Rebuilds the shared operator combo at once so the new type's hidden
                            // operators apply to this row.
                            this.GetOperatorDataQuery(filter);
                            if ((filter.FilterType != DataQueryFilterType.SingleSelection) && (filter.FilterType != DataQueryFilterType.ESCode))
                            {
                                filter.ViewName = null;
                            }
                            // SingleSelection is forced to Equal, which is not among the values
                            // GetOperatorDataQuery hides for that type.
                            if (filter.FilterType == DataQueryFilterType.SingleSelection)
                            {
                                filter.OperatorDataQuery = OperatorDataQuery.Equal;
                            }
                            else if ((object)filter != e.OldValue)
                            {
                                filter.OperatorDataQuery = OperatorDataQuery.NotSet;
                            }
                            break;
                        case "FieldName":
                            // A filter gets a position only while it is still at 0 and its
                            // FieldName goes from empty to filled; it then takes the highest
                            // position in Filters plus one, so positions 1, 2 and 0 give 3.
                            if ((filter.Position == 0) && String.IsNullOrEmpty(Convert.ToString(e.OldValue)) && !String.IsNullOrEmpty(filter.FieldName))
                            {
                                filter.Position = Entity.Filters.Max(a => a.Position) + 1;
                            }
                            break;
                    }
                    break;
                case "Templates":
                    DataQueryTemplateEntity template = e.CurrentItem as DataQueryTemplateEntity;
                    if (template != null)
                    {
                        // Only a change of LocalTemplatePath reloads the template; date, name and
                        // binary are cleared first so a missing file leaves nothing from the
                        // previous one.
                        if (e.Property == nameof(DataQueryTemplateEntity.LocalTemplatePath))
                        {
                            // Assegno valori di default.
                            template.TemplateDate = DBHelper.NullDateValue;
                            template.TemplateName = null;
                            template.BinaryFile = null;

                            // When the path does not exist the template stays cleared and no
                            // message is shown.
                            if (File.Exists(template.LocalTemplatePath))
                            {
                                try
                                {
                                    // The picker is locked before reading, matching
                                    // TemplateDescriptor_CurrentPositionChanged, which locks it
                                    // for any row that has a path.
                                    TemplateFileControlDescriptor.IsReadOnly = true;
                                    // For a path ending in Budget.xlsx the template name becomes
                                    // Budget.
                                    template.TemplateName = Path.GetFileNameWithoutExtension(template.LocalTemplatePath);
                                    template.TemplateDate = File.GetLastWriteTimeUtc(template.LocalTemplatePath).ToIt();
                                    template.BinaryFile = new BinaryResultEntity(template.LocalTemplatePath);
                                }
                                catch (IOException ex)
                                {
                                    // Only IOException is caught here; the error text is shown
                                    // with the exception message and the path is cleared, while
                                    // other exception types propagate to the caller.
                                    MessageList info = new MessageList(new MessageItem[] {
                                        new MessageItem("Non è stato possibile leggere il file selezionato", -1, MessageType.Error),
                                        new MessageItem("{0}", -1, MessageType.Error, ex.Message) });
                                    ClientCommand.ShowUserMessage(new TextItem("Operazione fallita"), info);
                                    template.LocalTemplatePath = string.Empty;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancels editing of ViewName for filter types other than SingleSelection and ESCode by
        /// setting a cancel message, the same check used when the view modal opens.
        /// </summary>
        private void FilterDescriptor_BeforeDataEdit(BeforeDataEditArg arg)
        {
            DataQueryFilter filter = arg.CurrentItem as DataQueryFilter;
            if (filter != null && arg.Property == "ViewName" && (filter.FilterType != DataQueryFilterType.SingleSelection) && (filter.FilterType != DataQueryFilterType.ESCode))
            {
                arg.CancelMessage = new TextItem("Disponibile solo per il tipo 'Selezione multipla' o 'ESCode'");
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            var messageList = base.OnBeforeAction(action);
            // Reset on every action so a value left by an earlier Duplicate cannot trigger the
            // warning later.
            mTempleateExist = false;
            if (action == "Duplicate")
            {
                // A null Templates collection counts as having no templates.
                if (Entity.Templates != null)
                    mTempleateExist = Entity.Templates.Any();
            }
            return messageList;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "Duplicate")
            {
                // Warns only when templates existed before duplication, as recorded by
                // OnBeforeAction.
                if (mTempleateExist)
                {
                    var messageList = new MessageList
                    {
                        new MessageItem("Attenzione i template non possono essere duplicati, dovranno essere caricati nuovamente"),
                    };

                    ClientCommand.ShowUserMessage(new TextItem("Importante"), messageList);
                }
            }
        }

        /// <summary>
        /// Metodo che notifica lo spostamento della posizione corrente nella griglia dei filtri.
        /// </summary>
        /// <param name="arg">Argomenti dell'evento.</param>
        private void FilterDescriptor_CurrentPositionChanged(CurrentPositionArg arg)
        {
            DataQueryFilter filter = arg.CurrentItem as DataQueryFilter;
            if (filter != null)
            {
                // Refreshes the hidden operators on every row change, because one combo serves all
                // filter rows.
                this.GetOperatorDataQuery(filter);
                FilterViewNameDescriptor.IsReadOnly = (filter.FilterType != DataQueryFilterType.SingleSelection) && (filter.FilterType != DataQueryFilterType.ESCode) ? true : false;
                // Unlike the FilterType change handler, moving to a row does not reset other types
                // to NotSet or clear their ViewName.
                if (filter.FilterType == DataQueryFilterType.SingleSelection) filter.OperatorDataQuery = OperatorDataQuery.Equal;
            }
        }

        private void GetOperatorDataQuery(DataQueryFilter dataQueryFilter)
        {
            // Cleared first so operators hidden for the previous row's type do not carry over to
            // this one.
            this.OperatorDataQueryDescriptor.HiddenValues.Clear();
            // Types without a case fall to default and leave every operator visible; for Date, for
            // example, Like, In, NotEqual, Equal and NotIn are hidden.
            switch (dataQueryFilter.FilterType)
            {
                case DataQueryFilterType.Datalist:
                case DataQueryFilterType.Dropbox:
                case DataQueryFilterType.MultipleSelection:
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Like));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.LessEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Equal));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.GreatEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotIn));
                    break;
                case DataQueryFilterType.Date:
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Like));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.In));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Equal));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotIn));
                    break;
                case DataQueryFilterType.ESCode:
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Less));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Greater));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.In));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.LessEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Equal));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotIn));
                    break;
                case DataQueryFilterType.Text:
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Less));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Greater));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.In));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.LessEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Equal));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.GreatEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotIn));
                    break;
                case DataQueryFilterType.SingleSelection:
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotSet));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Like));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Less));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.Greater));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.In));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.LessEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.GreatEqual));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotIn));
                    this.OperatorDataQueryDescriptor.HiddenValues.Add(Convert.ToInt32(OperatorDataQuery.NotSet));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Evento innescato prima che si apra il modale per scegliere il function code
        /// o la vista.
        /// </summary>
        /// <param name="arg">Argomenti dell'evento.</param>
        private void FilterViewNameDescriptor_BeforeOpen(BeforeOpenArg arg)
        {
            DataQueryFilter filter = arg.CurrentItem as DataQueryFilter;
            // Same type check as FilterDescriptor_BeforeDataEdit, so both typing and opening the
            // modal are blocked for other filter types.
            if (filter != null && arg.Property == "ViewName" && (filter.FilterType != DataQueryFilterType.SingleSelection) &&
                (filter.FilterType != DataQueryFilterType.ESCode))
            {
                arg.CancelMessage = new TextItem("Disponibile solo per il tipo 'Selezione multipla' o 'ESCode'");
            }
        }

        /// <summary>
        /// Metodo che notifica lo spostamento della posizione corrente nella griglia dei Templates.
        /// </summary>
        /// <param name="arg">Argomenti dell'evento.</param>
        private void TemplateDescriptor_CurrentPositionChanged(CurrentPositionArg arg)
        {
            DataQueryTemplateEntity template = arg.CurrentItem as DataQueryTemplateEntity;
            if (template != null)
            {
                // A row with a local path locks the picker; an empty or null path leaves it
                // editable so a file can be chosen.
                TemplateFileControlDescriptor.IsReadOnly = String.IsNullOrEmpty(template.LocalTemplatePath) ? false : true;
            }
        }
        #endregion
    }
}
