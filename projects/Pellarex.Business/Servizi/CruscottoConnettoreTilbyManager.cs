/*
 * Manages a second connector's synchronization-error dashboard. Initialization creates a data-view
 * server command, hides two report types from the synchronization combo and makes the error grid
 * read-only, with no additions or deletions. Refresh, single deletion, daily deletion and total
 * deletion each go to the server command under the same action name along with the entity. Only
 * single deletion depends on the grid, using the current row's ids.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
	public class CruscottoConnettoreTilbyManager: UIManagerBase
	{
		protected DataViewCommand mServerCommand;

		public CruscottoConnettoreTilbyManager() : base()
		{
		}


		public CruscottoConnettoreTilbyEntity Entity { get { return (CruscottoConnettoreTilbyEntity)mEntity; } }

		public ComboControlDescriptor TipoSincronizzazione  { get; protected set; }

		public GridControlDescriptor ConnettoreTilbyErrori  { get; protected set; }

		#region Implementazione UICommandBase

		public override void OnInit()
		{
			base.OnInit ();
			this.mServerCommand = this.CreateCommand <DataViewCommand>();

			// Set up di eventuali parametri
			this.TipoSincronizzazione.HiddenValues.Add((int)Pellarex.Enum.TipoSincronizzazioneConnettoreTilbyReport.EntryPrimaNota);
			this.TipoSincronizzazione.HiddenValues.Add((int)Pellarex.Enum.TipoSincronizzazioneConnettoreTilbyReport.UnioneContanti);

			this.ConnettoreTilbyErrori.IsReadOnly = true;
			this.ConnettoreTilbyErrori.AllowAddNew = false;
			this.ConnettoreTilbyErrori.AllowDelete = false;
			// Besides IsReadOnly, each edit attempt is routed to a handler that always cancels it.
			this.ConnettoreTilbyErrori.BeforeDataEdit = ConnettoreTilbyErrori_BeforeDataEdit;
		}

		protected override bool OnAllowAction(string action)
		{
			base.OnAllowAction(action);

			RigaCruscottoConnettoreTilby lCurrentRow = this.ConnettoreTilbyErrori.CurrentItem as RigaCruscottoConnettoreTilby;

			if (action == "CMCancellaMessaggio")
			{
				// A zero synchronization id or row id counts as no valid selection, so the action
				// stays disabled.
				return lCurrentRow != null && lCurrentRow.IdSincronizzazione != 0 && lCurrentRow.IdRiga != 0;
			}

			return base.OnAllowAction(action);
		}

		protected override void OnAction(string action)
		{
			RigaCruscottoConnettoreTilby lCurrentRow = this.ConnettoreTilbyErrori.CurrentItem as RigaCruscottoConnettoreTilby;

			switch (action)
			{
				case "Refresh":
				{
					this.mServerCommand.ExecuteAction("Refresh", this.Entity);
					break;
				}
				case "CMCancellaMessaggio":
				{
					// The selected row's ids are stored on the entity, because the server action
					// receives only the entity and not the row.
					this.Entity.IdSincronizzazioneCorrente = lCurrentRow.IdSincronizzazione;
					this.Entity.IdRigaCorrente = lCurrentRow.IdRiga;

					this.mServerCommand.ExecuteAction("CMCancellaMessaggio", this.Entity);
					break;
				}
				case "CMCancellaMessaggiGiornalieri":
				{
					this.mServerCommand.ExecuteAction("CMCancellaMessaggiGiornalieri", this.Entity);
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

		protected virtual void ConnettoreTilbyErrori_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaCruscottoConnettoreTilby lRigaCruscotto = args.CurrentItem as RigaCruscottoConnettoreTilby;
			// The fixed cancel message is applied to every row, so the grid never accepts an edit.
			args.CancelMessage = new TextItem("Campo non editabile.", -1);
		}


		#endregion

	}

}
