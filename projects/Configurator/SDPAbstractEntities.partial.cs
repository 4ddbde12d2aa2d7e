/*
 * Holds the editable settings of a card panel: item, title, data sources, groups, master table and
 * key, panel type, the panel's control rows and a master/detail list of slave tables with their
 * grid columns. Every scalar setter raises a changing notification, stores the value and raises a
 * changed notification, and does nothing when the value is equal, so writing the same value
 * produces no events. The two list properties compare by reference instead, so editing a list's
 * contents never goes through these setters. OnIsValid checks only the rows of the two lists that
 * are neither Deleted nor Unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	[DataContract]
	public class SDPCardEntityBase : AbstractCardEntity
	{
		ItemType mItemType;
		string mTemplateDbSource;
		string mItem;

		string mPanelTitle;

		bool mEnabled;
		string mGroups;

		string mDBSources;
		string mMasterTable;
		string mPrimaryKey;

		PanelType mPanelType;

		/// <summary>
		/// Fills every collection and default through the property setters, so each assignment here
		/// also raises change notifications. TemplateDbSource, MasterTable and PrimaryKey are left
		/// null.
		/// </summary>
		public SDPCardEntityBase()
		{
			PanelTitle = string.Empty;
			PanelControls = new ObservableList<SDPControlRow>();
			// Starts with empty master and detail lists, joined through a string property named
			// Table on both the slave-table rows and the grid-column rows.
			NewSlaveColumns = new ObservableList1N<SDPSlaveTableRow, SDPGridColumnRow>(new List<SDPSlaveTableRow>(), new List<SDPGridColumnRow>(), new PropertyRelation("Table", "Table", DataType.String));

			Item = string.Empty;
			Enabled = true;
			DBSources = "Tutte";
			Groups = "Tutti";
			ItemType = ItemType.Card;
			PanelType = PanelType.Modal;
		}

		/// <summary>
		/// Adds error messages only and never throws. A control missing both FieldName and Title
		/// yields two separate messages for the same row.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// Rows marked Deleted or Unchanged are skipped, so an untouched row that was saved
			// without a FieldName raises no error here.
			foreach (var control in PanelControls.Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted && a.State != Pellarex.EstroAF.EntityState.Unchanged))
			{
				if (string.IsNullOrEmpty(control.FieldName))
				{
					// The key uses the row's position in PanelControls: the third control gets
					// "Controls.2".
					messageList.Add(new MessageItem("Inserire una proprietà associata al controllo.", -1, "Controls." + PanelControls.IndexOf(control), MessageType.Error));
				}

				if (string.IsNullOrEmpty(control.Title))
				{
					messageList.Add(new MessageItem("Inserire una descrizione per il controllo.", -1, "Controls." + PanelControls.IndexOf(control), MessageType.Error));
				}
			}

			// Errors from different slave tables all share the key "NewSlaveColumns.Master", so
			// they cannot be told apart by key. One row can add up to three messages.
			foreach (var table in NewSlaveColumns.Master.Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted && a.State != Pellarex.EstroAF.EntityState.Unchanged))
			{
				if (string.IsNullOrEmpty(table.Table))
				{
					messageList.Add(new MessageItem("Inserire la tabella contenente i dati di riga", -1, "NewSlaveColumns.Master", MessageType.Error));
				}
				if (string.IsNullOrEmpty(table.ForeignKey))
				{
					messageList.Add(new MessageItem("Inserire la proprietà di collegamento con i dati di testa ! ", -1, "NewSlaveColumns.Master", MessageType.Error));
				}
				if (string.IsNullOrEmpty(table.IDKey))
				{
					messageList.Add(new MessageItem("Inserire l'identificatore per i dati di riga", -1, "NewSlaveColumns.Master", MessageType.Error));
				}
			}
		}

		[DataMember]
		public ItemType ItemType
		{
			get { return mItemType; }
			set
			{
				if (mItemType != value)
				{
					RaiseNotifyPropertyChanging("ItemType");
					mItemType = value;
					RaiseNotifyPropertyChanged("ItemType");
				}
			}
		}

		[DataMember]
		public string TemplateDbSource
		{
			get { return mTemplateDbSource; }
			set
			{
				if (mTemplateDbSource != value)
				{
					RaiseNotifyPropertyChanging("TemplateDbSource");
					mTemplateDbSource = value;
					RaiseNotifyPropertyChanged("TemplateDbSource");
				}
			}
		}

		[DataMember]
		public string Item
		{
			get { return mItem; }
			set
			{
				if (mItem != value)
				{
					RaiseNotifyPropertyChanging("Item");
					mItem = value;
					RaiseNotifyPropertyChanged("Item");
				}
			}
		}

		[DataMember]
		public string PanelTitle
		{
			get { return mPanelTitle; }
			set
			{
				if (mPanelTitle != value)
				{
					RaiseNotifyPropertyChanging("PanelTitle");
					mPanelTitle = value;
					RaiseNotifyPropertyChanged("PanelTitle");
				}
			}
		}

		[DataMember]
		public bool Enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled != value)
				{
					RaiseNotifyPropertyChanging("Enabled");
					mEnabled = value;
					RaiseNotifyPropertyChanged("Enabled");
				}
			}
		}

		[DataMember]
		public string Groups
		{
			get { return mGroups; }
			set
			{
				if (mGroups != value)
				{
					RaiseNotifyPropertyChanging("Groups");
					mGroups = value;
					RaiseNotifyPropertyChanged("Groups");
				}
			}
		}

		[DataMember]
		public string DBSources
		{
			get { return mDBSources; }
			set
			{
				if (mDBSources != value)
				{
					RaiseNotifyPropertyChanging("DBSources");
					mDBSources = value;
					RaiseNotifyPropertyChanged("DBSources");
				}
			}
		}

		[DataMember]
		[Required]
		public string MasterTable
		{
			get { return mMasterTable; }
			set
			{
				if (mMasterTable != value)
				{
					RaiseNotifyPropertyChanging("MasterTable");
					mMasterTable = value;
					RaiseNotifyPropertyChanged("MasterTable");
				}
			}
		}

		[DataMember]
		[Required]
		public string PrimaryKey
		{
			get { return mPrimaryKey; }
			set
			{
				if (mPrimaryKey != value)
				{
					RaiseNotifyPropertyChanging("PrimaryKey");
					mPrimaryKey = value;
					RaiseNotifyPropertyChanged("PrimaryKey");
				}
			}
		}

		[DataMember]
		public PanelType PanelType
		{
			get { return mPanelType; }
			set
			{
				if (mPanelType != value)
				{
					RaiseNotifyPropertyChanging("PanelType");
					mPanelType = value;
					RaiseNotifyPropertyChanged("PanelType");
				}
			}
		}

		ObservableList<SDPControlRow> mPanelControls;
		[DataMember]
		public ObservableList<SDPControlRow> PanelControls
		{
			get
			{
				return mPanelControls;
			}
			set
			{
				// A different list instance counts as a change even if it holds the same rows.
				if (!ReferenceEquals(mPanelControls, value))
				{
					RaiseNotifyPropertyChanging("PanelControls");
					mPanelControls = value;
					RaiseNotifyPropertyChanged("PanelControls");
				}
			}
		}

		ObservableList1N<SDPSlaveTableRow, SDPGridColumnRow> mNewSlaveColumns;
		[DataMember]
		public ObservableList1N<SDPSlaveTableRow, SDPGridColumnRow> NewSlaveColumns
		{
			get { return mNewSlaveColumns; }
			set
			{
				if (!ReferenceEquals(mNewSlaveColumns, value))
				{
					RaiseNotifyPropertyChanging("NewSlaveColumns");
					mNewSlaveColumns = value;
					RaiseNotifyPropertyChanged("NewSlaveColumns");
				}
			}
		}
	}
}
