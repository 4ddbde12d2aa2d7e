/*
 * Edits the list of tables synchronised for an online data source. AddTable checks the typed name
 * locally and then on the server with CheckTableInsert before appending an unlocked row and
 * clearing the input. RemoveTable drops the selected row unless it is locked. Ok returns a copy of
 * the rows with ForceUpdateStructure true, and Cancel returns a result with ForceUpdateStructure
 * false.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Online;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator
{
	public class OnlineCustomSyncTableManager : UIManagerBase
	{
		#region Fields
		private ModalCommand mServerCommand;
		private TextItem mLabelUpdateStructure;
		#endregion

		#region Properties
		
		public ListViewControlDescriptor RigheDescriptor { get; protected set; }

		public OnlineCustomSyncTableEntity Entity
		{
			get
			{
				// Reads the entity through base.Entity rather than the mEntity field.
				return (OnlineCustomSyncTableEntity)base.Entity;
			}
		}

		public TextItem LabelUpdateStructure
		{
			get
			{
				return mLabelUpdateStructure;
			}
			set
			{
				// The comparison is by reference, so a new TextItem with the same text still
				// raises the notification.
				if (mLabelUpdateStructure != value)
				{
					mLabelUpdateStructure = value;
					RaiseNotifyPropertyChanged("LabelUpdateStructure");
				}
			}
		}
		#endregion

		#region Overrides

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ModalCommand>();
		}

        protected override void OnDataLoaded()
        {
			base.OnDataLoaded();

			// Set after every load to warn that Ok leads to a database structure update.
			LabelUpdateStructure = new TextItem("Premendo OK verrà eseguito un aggiornamento di struttura del DataBase");
        }

        protected override MessageList OnBeforeAction(string action)
		{
			// The base may return null, so a new list is used in that case.
			MessageList mess = base.OnBeforeAction(action) ?? new MessageList();

			switch (action)
			{
				case "AddTable":
					if (string.IsNullOrEmpty(Entity.TableNameAdd))
					{
						mess.Add(new MessageItem("Inserire in nome della tabella"));
						return mess;
					}
					else if (Entity.Righe.Any(x => x.Tablename.ToLower() == Entity.TableNameAdd.ToLower()))
					{
						mess.Add(new MessageItem("La tabella è già stata inserita nell'elenco"));
					}
					break;

				case "RemoveTable":
					var tabella = (RigheDescriptor.CurrentItem as ImportTableEntity);
					// No selection adds no message here, and OnAction then does nothing.
					if (tabella != null && tabella.Locked)
						mess.Add(new MessageItem("Attenzione questa tabella non può essere rimossa"));
					break;
			}			
			
			return mess;
		}

        protected override void OnAction(string action)
        {
			base.OnAction(action);

			// A result is built for every action, but only Ok and Cancel store it in Result.
			OnlineCustomSyncTableResultEntity res = new OnlineCustomSyncTableResultEntity();

			switch (action)
            {
				case "AddTable":					

					var ret =  mServerCommand.ExecuteAction("CheckTableInsert", Entity);
					// The first server message is shown and the table is not added. The name stays
					// in the input box.
					if (ret.HasMessages)
                    {
						ClientCommand.ShowUserMessage(new TextItem(ret.MessageList[0].Text));
						return;
                    }

					var row = new ImportTableEntity
					{
						IDOnline =		Entity.IDOnline,
						DBSource =		Entity.OnlineDBSource, 
						Tablename =		Entity.TableNameAdd.Trim(),
						Locked =		false
					};

					Entity.Righe.Add(row);

					Entity.TableNameAdd = string.Empty;
					break;

				case "RemoveTable":
					var currentTable = RigheDescriptor.CurrentItem as ImportTableEntity;
					// The locked check is repeated, so a locked row is kept even if OnAction runs
					// despite the earlier message.
					if (currentTable != null && !currentTable.Locked)					
						Entity.Righe.Remove(currentTable);
					break;

				case "Ok":
					// ToList takes a snapshot, so later edits to Righe do not change the result.
					res.RigheTabelle = Entity.Righe.ToList();
					res.ForceUpdateStructure = true;
					Entity.Result = res;
					break;

				case "Cancel":					
					// RigheTabelle is not set, so Cancel carries no table list.
					res.ForceUpdateStructure = false;
					Entity.Result = res;
					break;
			}
		}
		#endregion
	}
}
