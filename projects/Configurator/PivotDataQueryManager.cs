/*
 * Runs the edit card for a pivot data query. It wires the data source, parent and view-name
 * modals, and adds a DatalistPreview action that runs the entity's SQL through the server command
 * and shows the returned rows in a modal. Filter rows may use a view name only when their type is
 * MultipleSelection. Three paths enforce this: the modal's read-only flag when the type changes,
 * the same flag when the current row changes, and a cancel message in BeforeDataEdit.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Linq;

namespace Configurator
{
	public class PivotDataQueryManager : CommonUIManager
	{
		private CardCommand mServerCommand;
		public TextControlDescriptor ItemDescriptor { get; protected set; }
		public ModalControlDescriptor ChooseDBSourceDescriptor { get; protected set; }
		public ModalControlDescriptor ParentDescriptor { get; protected set; }
		public GridControlDescriptor FilterDescriptor { get; protected set; }
		public ModalControlDescriptor FilterViewNameDescriptor { get; protected set; }

        public PivotDataQueryEntity Entity
        {
            get { return (PivotDataQueryEntity)mEntity; }
        }

		#region type-specific code
		public PivotDataQueryManager()
			: base()
		{
		}
		#endregion

		// Alla creazione del manager
		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();

			ChooseDBSourceDescriptor.ItemName = "ChooseDBSource";
			// An entity created by its parent passes an empty string to the data source modal; any
			// other entity passes its DBSources.
			ChooseDBSourceDescriptor.BeforeOpen = (BeforeOpenArg arg) =>
			{
				if (Entity.State != EntityState.CreatedByParent)
				{
					arg.ClientParam = Entity.DBSources;
				}
				else
				{
					arg.ClientParam = string.Empty;
				}
			};

			ParentDescriptor.ItemName = "ChooseParentInTree"; //deve avere la categoria impostata o il modal viene visualizzato vuoto
			ParentDescriptor.ModalValidation = true;
			ParentDescriptor.BeforeOpen = (BeforeOpenArg arg) =>
			{
				arg.ClientParam = Entity.Parent;
			};

			FilterDescriptor.BeforeDataEdit = FilterDescriptor_BeforeDataEdit;
			FilterDescriptor.CurrentPositionChanged = FilterDescriptor_CurrentPositionChanged;

			FilterViewNameDescriptor.ItemName = "ChooseView"; //deve avere la categoria impostata o il modal viene visualizzato vuoto
		}

		protected override void OnAction(string action)
		{
			// Sends the SQL as the "Sql" parameter to the server's "DatalistPreview" entity and
			// opens the modal of the same name with the result. Blank or whitespace SQL does
			// nothing, and every other action goes to the base.
			if (action == "DatalistPreview")
			{
				if(!string.IsNullOrWhiteSpace(Entity.Sql))
				{
					GenericParamEntity gpe = new GenericParamEntity();
					gpe.Parameters.Add(new DataParameter("Sql", DataType.String, Entity.Sql));
					DatalistPreviewEntity entity = mServerCommand.GetEntity<DatalistPreviewEntity>("DatalistPreview", gpe);
					ClientCommand.ShowModal("DatalistPreview", entity);
				}
			}
			else
			{
				base.OnAction(action);
			}
		}

		protected override bool OnAllowAction(string action)
		{
			// A non-null data query check result blocks every action, including the preview.
			if (EstroHelper.CheckDataQueryOperation() != null)
			{
				return false;
			}

			switch (action)
			{
				case "Modify":
				case "Delete":
					return Entity.SDP;
				case "OpenMemo":
					return true;
				case "SelectTemplate":
				case "DeleteTemplate":
				case "SaveTemplate":
					// Only tenant id 1 may use template actions, and even then the base rules
					// still apply.
					if (UserContextCore.Current.IdTenant != 1)
					{
						return false;
					}
					return base.OnAllowAction(action);
				case "DatalistPreview":
					// Matches the guard in OnAction, so the preview button is enabled only when
					// there is SQL to run.
					if(!string.IsNullOrWhiteSpace(Entity.Sql))
					{
						return true;
					}
					return false;
				default:
					return base.OnAllowAction(action);
			}
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			ItemDescriptor.IsReadOnly = true;
			// Item is editable only while the card is newly added.
			if (Entity.EntityState == CardEntityState.Added)
			{
				ItemDescriptor.IsReadOnly = false;
			}

			CheckDATAQUERYOperation();
			// Non-SDP pivot queries show a warning; OnAllowAction also refuses Modify and Delete
			// for them.
			if (!Entity.SDP)
			{
				MessageList messages = new MessageList()
				{
					new MessageItem("Questa analisi dati pivot è stata definita incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning)
				};
				ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita"), messages);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				default:
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			if (e.DataSlave == "Filters")
			{
				DataQueryFilter filterEntity = e.CurrentItem as DataQueryFilter;
				if (filterEntity != null)
				{
					switch (e.Property)
					{
						case "FilterType":
							// The view-name modal is editable only for MultipleSelection filters.
							FilterViewNameDescriptor.IsReadOnly = !(filterEntity.FilterType == DataQueryFilterType.MultipleSelection);
							break;
						case "FieldName":
							// Assigns the next position only when a row with Position 0 receives
							// its first field name. For example, with positions 1, 4 and 0, the
							// row gets 5.
							if (filterEntity.Position == 0 && string.IsNullOrEmpty(Convert.ToString(e.OldValue)) && !string.IsNullOrEmpty(filterEntity.FieldName))
							{
								filterEntity.Position = Entity.Filters.Max(a => a.Position) + 1;
							}
							break;
						default:
							break;
					}
				}
			}
		}
		
		private void FilterDescriptor_BeforeDataEdit(BeforeDataEditArg arg)
		{
			DataQueryFilter filterEntity = arg.CurrentItem as DataQueryFilter;
			if (filterEntity != null)
			{
				switch (arg.Property)
				{
					case "ViewName":
						// Editing ViewName on a non-MultipleSelection row is cancelled, and the
						// grid is given the reason text.
						if (filterEntity.FilterType != DataQueryFilterType.MultipleSelection)
						{
							arg.CancelMessage = new TextItem("Disponibile solo per il tipo 'Selezione multipla'");
						}
						break;
					default:
						break;
				}
			}
		}

		private void FilterDescriptor_CurrentPositionChanged(CurrentPositionArg arg)
		{
			DataQueryFilter filterEntity = arg.CurrentItem as DataQueryFilter;
			// The current row's type decides the modal's lock; with no current row it is left
			// editable.
			if (filterEntity != null && filterEntity.FilterType != DataQueryFilterType.MultipleSelection)
			{
				FilterViewNameDescriptor.IsReadOnly = true;
			}
			else
			{
				FilterViewNameDescriptor.IsReadOnly = false;
			}
		}

	}
}
