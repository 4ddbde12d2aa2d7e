/*
 * Runs the edit card for an Excel data query and keeps its controls consistent with the entity.
 * OnInit wires the modal, code, grid and file descriptors to callbacks that read the current
 * entity when they fire. OnAllowAction gates the toolbar actions. OnDataChanged fills defaults and
 * corrects the timeout. OnDataSlaveChanged reacts to edits in the Filters and Templates grids: it
 * switches the view-name modal between read-only and editable, numbers new filters, and loads
 * template file data. The view-name modal's read-only flag and the template file selector's
 * read-only flag are each set from two places: slave-change handling and the grids' current-row
 * handlers.
 */
using System;
using Pellarex.EstroAF;
using System.Linq;
using System.IO;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	public class ExcelDataQueryManager : CommonUIManager
	{
		private CardCommand mServerCommand;
		public TextControlDescriptor ItemDescriptor { get; protected set; }
		public TextControlDescriptor DescDescriptor { get; protected set; }
		public ModalControlDescriptor ChooseDBSourceDescriptor { get; protected set; }
		public ModalControlDescriptor ParentDescriptor { get; protected set; }
		public CodeControlDescriptor CardItemNameDescriptor { get; protected set; }
		public GridControlDescriptor GridFilterDescriptor { get; protected set; }
		public ModalControlDescriptor ModalFilterViewNameDescriptor { get; protected set; }
		public GridControlDescriptor TemplateDescriptor { get; protected set; }
		public SelectFileControlDescriptor TemplateFileControlDescriptor { get; protected set; }
		#region type-specific code

		public ExcelDataQueryManager()
			: base()
		{
		}

        /// <summary>
        /// Typed view of the base class's mEntity; the cast throws InvalidCastException if the card
        /// holds another entity type.
        /// </summary>
        public ExcelDataQueryEntity Entity
        {
            get { return (ExcelDataQueryEntity)mEntity; }
        }

		#endregion

		// Alla creazione del manager
		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();
			
			ChooseDBSourceDescriptor.ItemName = "ChooseDBSource";
			// An entity created by its parent opens the data source modal with an empty parameter;
			// any other state passes the entity's current DBSources value.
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
			// Hands the current parent to the tree modal. ModalValidation is switched on for this
			// modal.
			ParentDescriptor.BeforeOpen = (BeforeOpenArg arg) =>
			{
				arg.ClientParam = Entity.Parent;
			};
			CardItemNameDescriptor.ViewName = "ESCodeSDPMenuNoItemType";
			// The lookup adds the ItemType filter only while the entity is in the Added state;
			// otherwise the view is browsed unfiltered.
			CardItemNameDescriptor.BrowserFilter = (BrowserFilterArg arg) =>
			{
				if (Entity.State == EntityState.Added || Entity.State == EntityState.Added)
				{
					arg.Filters.Add(new DataParameter("ItemTypePar", "ItemType", "", DataType.Int, Operator.In, new int[] { 2, 8, 24 }));
				}
			};

			GridFilterDescriptor.BeforeDataEdit = GridFilterDescriptor_BeforeDataEdit;
			GridFilterDescriptor.CurrentPositionChanged = GridFilterDescriptor_CurrentPositionChanged;

			ModalFilterViewNameDescriptor.ItemName = "ChooseView"; //deve avere la categoria impostata o il modal viene visualizzato vuoto

			TemplateDescriptor.CurrentPositionChanged = TemplateDescriptor_CurrentPositionChanged;
			TemplateFileControlDescriptor.Filter = "Template Excel|*.xls;*.xlsx";

			// Starts read-only. The filter handlers below make it editable only for ESCode
			// filters, or when no filter row is current.
			ModalFilterViewNameDescriptor.IsReadOnly = true;
		}

		protected override bool OnAllowAction(string action)
		{
			// Any non-null result from the data query check refuses every action, before the
			// per-action rules below are reached.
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
				case "SaveTemplate":
				case "DeleteTemplate":
					// Template actions are refused for every tenant except id 1; that tenant still
					// goes through the base rules.
					if (UserContextCore.Current.IdTenant != 1)
					{
						return false;
					}
					return base.OnAllowAction(action);
				default:
					return base.OnAllowAction(action);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "Item":
					// Defaults are applied only while File is empty, so only the first Item entry
					// sets them. For example, Item "Sales" gives File "Xml\Sales.xml", ItemType
					// ExcelDataQuery and DBSources "Tutte".
					if (String.IsNullOrEmpty(Entity.File))
					{
						Entity.File = string.Format("Xml\\{0}.xml", Entity.Item);
						Entity.ItemType = ItemType.ExcelDataQuery;
						Entity.DBSources = "Tutte";
					}
					break;
				case "CommandTimeout":
					// Only negative values are rejected; the user sees a message bound to the
					// CommandTimeout field and the value is reset to 0, which itself passes this
					// check.
					if (Entity.CommandTimeout < 0)
					{
						MessageList messages = new MessageList();
						messages.Add(new MessageItem("Il timeout deve essere maggiore di zero", -1, "CommandTimeout"));
						ClientCommand.ShowUserMessage(new TextItem("Valore non valido"), messages);
						Entity.CommandTimeout = 0;
					}
					break;
				default:
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			switch (e.DataSlave)
			{
				case "Filters":
					ExcelDataQueryFilter filterEntity = e.CurrentItem as ExcelDataQueryFilter;
					if (filterEntity != null)
					{
						switch (e.Property)
						{
							case "FilterType":
								if (filterEntity.FilterType == ExcelDataQueryFilterType.ESCode)
								{
									ModalFilterViewNameDescriptor.IsReadOnly = false;
								}
								else
								{
									ModalFilterViewNameDescriptor.IsReadOnly = true;
								}
								break;
							case "FieldName":
								// Numbers a filter only the first time it gets a field name: its
								// Position is still 0, the old name was empty and the new one is
								// not. With existing positions 1, 2 and this row at 0, Max gives 2
								// and the row becomes 3.
								if (filterEntity.Position == 0 && string.IsNullOrEmpty(Convert.ToString(e.OldValue)) && !string.IsNullOrEmpty(filterEntity.FieldName))
								{
									filterEntity.Position = Entity.Filters.Max(a => a.Position) + 1;
								}
								break;
							default:
								break;
						}
					}
					break;
				case "Templates":
					ExcelDataQueryTemplateEntity templateEntity = e.CurrentItem as ExcelDataQueryTemplateEntity;
					if (templateEntity != null && e.Property == "LocalTemplatePath")
					{
						// Clears the previous file's name, date and content first, so a path that
						// does not exist or cannot be read leaves none of them behind.
						templateEntity.TemplateDate = DBHelper.NullDateValue;
						templateEntity.TemplateName = null;
						templateEntity.BinaryFile = null;
						if (File.Exists(templateEntity.LocalTemplatePath))
						{
							try
							{
								// molte delle proprietà del templateEntity sono impostate nel salvataggio della query dati
								TemplateFileControlDescriptor.IsReadOnly = true;
								templateEntity.TemplateName = Path.GetFileNameWithoutExtension(templateEntity.LocalTemplatePath);
								// Uses the file's last write time in UTC, passed through ToIt.
								templateEntity.TemplateDate = File.GetLastWriteTimeUtc(templateEntity.LocalTemplatePath).ToIt();
								templateEntity.BinaryFile = new BinaryResultEntity(templateEntity.LocalTemplatePath);
							}
							catch (IOException ex)
							{
								ClientCommand.ShowUserMessage(new TextItem("Operazione fallita"), new MessageList(new MessageItem[] {
									new MessageItem("Non è stato possibile leggere il file selezionato", -1, MessageType.Error),
									new MessageItem("{0}", -1, MessageType.Error, ex.Message) }));

								templateEntity.LocalTemplatePath = string.Empty;
							}
						}
					}
					break;
				default:
					break;
			}
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// The item name can be typed only on a newly added card; loaded cards keep it
			// read-only.
			ItemDescriptor.IsReadOnly = true;
			if (Entity.EntityState == CardEntityState.Added)
			{
				ItemDescriptor.IsReadOnly = false;
			}

			CheckDATAQUERYOperation();
			// Non-SDP entries only get this warning here; OnAllowAction separately refuses Modify
			// and Delete for them.
			if (!Entity.SDP)
			{
				MessageList messages = new MessageList()
				{
					new MessageItem("Questa analisi dati Excel è stata definita incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning)
				};
				ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita"), messages);
			}
		}

		private void GridFilterDescriptor_BeforeDataEdit(BeforeDataEditArg arg)
		{
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			// After a Duplicate action the user is always warned that templates are not carried
			// over.
			if (action == "Duplicate")
			{
				MessageList messages = new MessageList();
				messages.Add(new MessageItem("Attenzione i template non possono essere duplicati", -1));
				ClientCommand.ShowUserMessage(new TextItem("Impossibile duplicare i Templete"), messages);
			}
		}

		private void GridFilterDescriptor_CurrentPositionChanged(CurrentPositionArg arg)
		{
			ExcelDataQueryFilter filterEntity = arg.CurrentItem as ExcelDataQueryFilter;
			// A current filter of any type other than ESCode locks the view-name modal; ESCode
			// filters, or no current row, leave it editable.
			if (filterEntity != null && filterEntity.FilterType != ExcelDataQueryFilterType.ESCode)
			{
				ModalFilterViewNameDescriptor.IsReadOnly = true;
			}
			else
			{
				ModalFilterViewNameDescriptor.IsReadOnly = false;
			}
		}

		private void TemplateDescriptor_CurrentPositionChanged(CurrentPositionArg arg)
		{
			ExcelDataQueryTemplateEntity templateEntity = arg.CurrentItem as ExcelDataQueryTemplateEntity;
			if (templateEntity != null)
			{
				// A template row that already has a local path locks the selector, and an empty
				// path unlocks it; with no current row the flag is left as it was.
				TemplateFileControlDescriptor.IsReadOnly = !string.IsNullOrEmpty(templateEntity.LocalTemplatePath);
			}
		}

	}
}
