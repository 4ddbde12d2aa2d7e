/*
 * Drives a read-only dashboard of connector synchronization errors. OnInit creates a data-view
 * server command, hides two synchronization types from the combo and locks the error grid against
 * edits, additions and deletions. Each action is forwarded to the server command under the same
 * name, together with the current entity. Before deleting a single message, the ids of the
 * selected row are copied into the entity, and OnAllowAction enables that deletion only for a
 * selected row whose two ids are both non-zero.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
	public class CruscottoConnettoreFluidaManager: UIManagerBase
	{
		protected DataViewCommand mServerCommand;

		public CruscottoConnettoreFluidaManager() : base()
		{
		}


		public CruscottoConnettoreFluidaEntity Entity { get { return (CruscottoConnettoreFluidaEntity)mEntity; } }

		public ComboControlDescriptor TipoSincronizzazione  { get; protected set; }

		public GridControlDescriptor ConnettoreFluidaErrori  { get; protected set; }

		#region Implementazione UICommandBase

		public override void OnInit()
		{
			base.OnInit ();
			this.mServerCommand = this.CreateCommand <DataViewCommand>();

			// Set up di eventuali parametri
			this.TipoSincronizzazione.HiddenValues.Add((int)Pellarex.Enum.TipoSincronizzazioneConnettoreFluidaReport.Altro);
			this.TipoSincronizzazione.HiddenValues.Add((int)Pellarex.Enum.TipoSincronizzazioneConnettoreFluidaReport.Blocco);

			this.ConnettoreFluidaErrori.IsReadOnly = true;
			this.ConnettoreFluidaErrori.AllowAddNew = false;
			this.ConnettoreFluidaErrori.AllowDelete = false;
			// Edits are also intercepted per cell; the handler below refuses every attempt with a
			// fixed message.
			this.ConnettoreFluidaErrori.BeforeDataEdit = ConnettoreFluidaErrori_BeforeDataEdit;
		}

		protected override bool OnAllowAction(string action)
		{
			base.OnAllowAction(action);

			RigaCruscottoConnettoreFluida lCurrentRow = this.ConnettoreFluidaErrori.CurrentItem as RigaCruscottoConnettoreFluida;

			if (action == "CMCancellaMessaggio")
			{
				// Both ids must be set: a selected row with IdRiga 0, for example, leaves the
				// action disabled.
				return lCurrentRow != null && lCurrentRow.IdSincronizzazione != 0 && lCurrentRow.IdRiga != 0;
			}

			return base.OnAllowAction(action);
		}

		protected override void OnAction(string action)
		{
			RigaCruscottoConnettoreFluida lCurrentRow = this.ConnettoreFluidaErrori.CurrentItem as RigaCruscottoConnettoreFluida;

			switch (action)
			{
				case "Refresh":
				{
					this.mServerCommand.ExecuteAction("Refresh", this.Entity);
					break;
				}
				case "CMCancellaMessaggio":
				{
					// OnAllowAction returns true for this action only when there is a current row,
					// so the ids sent identify the selected row.
					this.Entity.IdSincronizzazioneCorrente = lCurrentRow.IdSincronizzazione;
					this.Entity.IdRigaCorrente = lCurrentRow.IdRiga;

					this.mServerCommand.ExecuteAction("CMCancellaMessaggio", this.Entity);
					break;
				}
				case "CMCancellaMessaggiGiornalieri":
				{
					// The bulk deletions send the entity unchanged and take no row ids; which
					// messages they remove is decided on the server from the entity.
					this.mServerCommand.ExecuteAction("CMCancellaMessaggiGiornalieri", this.Entity);
					break;
				}
				case "CMCancellaMessaggiDaFiltri":
				{
					this.mServerCommand.ExecuteAction("CMCancellaMessaggiDaFiltri", this.Entity);
					break;
				}
				case "CMCancellaMessaggiTutti":
				{
					this.mServerCommand.ExecuteAction("CMCancellaMessaggiTutti", this.Entity);
					break;
				}
			}

		}

		#endregion

		#region Utility

		protected virtual void ConnettoreFluidaErrori_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaCruscottoConnettoreFluida lRigaCruscotto = args.CurrentItem as RigaCruscottoConnettoreFluida;
			// CancelMessage is set on every call, whatever the current row, so no cell edit is
			// ever accepted.
			args.CancelMessage = new TextItem("Campo non editabile.", -1);
		}


		#endregion

	}

}
