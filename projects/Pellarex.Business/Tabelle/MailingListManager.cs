/*
 * Manages a mailing list whose rows reference records of the kind chosen in TipoAnagrafica.
 * ApplyTipoAnagrafica points the IdAnagrafica lookup at the view for that kind, or locks the grid
 * when the kind is Tutti. TipoAnagrafica is locked whenever rows exist. That lock is recomputed on
 * load, on changes to the row grid and after deletes, so the kind cannot change under existing
 * rows. The Delete action depends only on the entity's CanDelete.
 */
using System;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	public class MailingListManager : UIManagerBase
	{
		protected CardCommand mServerCommand;

		public GridControlDescriptor RigheMailingList { get; protected set; }
		public CodeControlDescriptor IdAnagrafica { get; protected set; }
		public ComboControlDescriptor TipoAnagrafica { get; protected set; }

		public MailingListEntity Entity
		{
			get { return mEntity as MailingListEntity; }
		}

		public MailingListManager() : base()
		{
		}

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();

			// Initial view, replaced by ApplyTipoAnagrafica once data loads or the kind changes.
			IdAnagrafica.ViewName = "AnagraficaClienti";
			RigheMailingList.AfterDelete += RigheMailingList_AfterDelete;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Applies the kind before the row-count check, so the lookup view matches the loaded
			// record.
			ApplyTipoAnagrafica();
			if (Entity.RigheMailingList.Count > 0)
			{
				TipoAnagrafica.IsReadOnly = true;
			}
			else
			{
				TipoAnagrafica.IsReadOnly = false;
			}
		}

		private void RigheMailingList_AfterDelete(AfterDeleteArg arg)
		{
			// Only the deletion of the last row unlocks both the kind and the grid. While rows
			// remain, nothing changes here.
			if (Entity.RigheMailingList.Count == 0)
			{
				TipoAnagrafica.IsReadOnly = false;
				RigheMailingList.IsReadOnly = false;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			// Delete is decided by CanDelete alone, without consulting the base. Every other
			// action defers to the base.
			if (action == "Delete")
			{
				if (Entity.CanDelete)
				{
					return true;
				}
				return false;
			}
			return base.OnAllowAction(action);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			if (e.Property == "TipoAnagrafica")
			{
				ApplyTipoAnagrafica();
			}
		}

		private void ApplyTipoAnagrafica()
		{
				// Example: Fornitore makes the grid editable and the lookup uses
				// AnagraficaFornitori. Tutti locks the grid and keeps the previous ViewName. A
				// value not listed leaves both unchanged.
				switch (Entity.TipoAnagrafica)
				{
					case Pellarex.Enum.TipoAnagrafica.Tutti:
						{
							RigheMailingList.IsReadOnly = true;
							break;
						}
					case Pellarex.Enum.TipoAnagrafica.Cliente:
						{
							RigheMailingList.IsReadOnly = false;
							IdAnagrafica.ViewName = "AnagraficaClienti";
							break;
						}
					case Pellarex.Enum.TipoAnagrafica.Fornitore:
						{
							RigheMailingList.IsReadOnly = false;
							IdAnagrafica.ViewName = "AnagraficaFornitori";
							break;
						}
					case Pellarex.Enum.TipoAnagrafica.Lead:
						{
							RigheMailingList.IsReadOnly = false;
							IdAnagrafica.ViewName = "AnagraficaLeads";
							break;
						}
					case Pellarex.Enum.TipoAnagrafica.Agente:
						{
							RigheMailingList.IsReadOnly = false;
							IdAnagrafica.ViewName = "AnagraficaAgenti";
							break;
						}
					case Pellarex.Enum.TipoAnagrafica.Vettore:
						{
							RigheMailingList.IsReadOnly = false;
							IdAnagrafica.ViewName = "AnagraficaVettori";
							break;
						}
				}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			// Reacts only to changes in the RigheMailingList grid, applying the same row-count
			// rule as OnDataLoaded.
			if (e.DataSlave == "RigheMailingList")
			{
				if (Entity.RigheMailingList.Count > 0)
				{
					TipoAnagrafica.IsReadOnly = true;
				}
				else
				{
					TipoAnagrafica.IsReadOnly = false;
				}
			}
		}
	}
}
