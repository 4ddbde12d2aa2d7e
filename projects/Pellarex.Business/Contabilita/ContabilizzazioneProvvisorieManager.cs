/*
 * Drives a wizard screen that lists provisional journal entries waiting to be posted, then shows a
 * control list and a final outcome with positive and negative results. OnInit wires the handlers:
 * it sets up the lookup filter for each row's sezionale, the edit hook that subclasses fill in,
 * and the row-selection handlers that open the entry's card. Entity rows open a provisional card
 * while they are still pending or rejected, and a definitive card once posting has produced them.
 * Wizard navigation is gated on Entity.CurrentState. After each action, the negative-result panel
 * is shown only if it has something to show.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Intrastat;
using Pellarex.Magazzino;
using Pellarex.Servizi;
using Pellarex.Tabelle;

namespace Pellarex.Contabilita
{
	public class ContabilizzazioneProvvisorieManager : UIManagerBase
	{
		/// <summary>
		/// Created once in OnInit and kept protected so derived managers share the same command
		/// instance.
		/// </summary>
		protected WizardCommand mServerCommand;

		/// <summary>
		/// Uses an `as` cast, so it yields null rather than throwing when mEntity is of another
		/// type; derived managers hide it with `new` to expose their own entity type.
		/// </summary>
		public ContabilizzazioneProvvisorieEntity Entity
		{
			get { return mEntity as ContabilizzazioneProvvisorieEntity; }
		}

		public ContabilizzazioneProvvisorieManager()
		{
		}

		public ListViewControlDescriptor GridPNProvvisorie { get; protected set; }

		public GridControlDescriptor GridPNDaContabilizzare { get; protected set; }

		public CodeControlDescriptor GridPNDaContabilizzare_SezionaleIva { get; protected set; }

		public OperationResultControlDescriptor EsitoContabilizzazione { get; protected set; }

		public OperationResultControlDescriptor ListaControllo { get; protected set; }

		public override void OnInit()
		{
			mServerCommand = CreateCommand<WizardCommand>();

			// The pending grid, the control list's negative side and the outcome's negative side
			// all open the provisional card; only the outcome's positive side, wired next, opens
			// the definitive one.
			this.GridPNProvvisorie.UserSelect = this.GridPNProvvisorie_UserSelect;
			this.ListaControllo.NegativeControlDescriptor.UserSelect = GridPNProvvisorie_UserSelect;
			this.EsitoContabilizzazione.NegativeControlDescriptor.UserSelect = GridPNProvvisorie_UserSelect;
			this.EsitoContabilizzazione.PositiveControlDescriptor.UserSelect = GridPNContabilizzate_UserSelect;

			#region BrowserFilter

			this.GridPNDaContabilizzare_SezionaleIva.BrowserFilter = this.GridPNDaContabilizzare_SezionaleIva_BrowserFilter;

			#endregion

			#region BeforeDataEdit

			this.GridPNDaContabilizzare.BeforeDataEdit = this.GridPNDaContabilizzare_BeforeDataEdit;

			#endregion

			// The pending grid shows existing entries only; rows can be edited but not added.
			GridPNDaContabilizzare.AllowAddNew = false;

		}

		/// <summary>
		/// Empty hook; derived managers override it and cancel an edit of a given column by setting
		/// arg.CancelMessage.
		/// </summary>
		protected virtual void GridPNDaContabilizzare_BeforeDataEdit(BeforeDataEditArg arg)
		{
		}

		/// <summary>
		/// Every action is allowed except PreviousPhase once the outcome step is reached, and
		/// LastPhase while the control list is shown.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			bool retVal = true;
			switch (action)
			{
				case "PreviousPhase":
					retVal = Entity.CurrentState != "EsitoContabilizzazione";
					break;
				case "LastPhase":
					retVal = Entity.CurrentState != "ListaControllo";
					break;
			}
			return retVal;
		}

		protected override void OnAfterAction(string action)
		{
			if (Entity.CurrentState == "EsitoContabilizzazione")
			{
				// The negative panel is shown only when EsitoNegativo exists and its Master, read
				// as paged data, has at least one row.
				this.EsitoContabilizzazione.ShowNegativeResult = Entity.EsitoNegativo != null && !((AbstractPagedData)Entity.EsitoNegativo.Master).IsEmpty;
			}
		}

		#region Eventi

		/// <summary>
		/// Rows without an IVA register filter sezionali by fiscal year code, taking the row's
		/// Esercizio first and otherwise the entity's EsercizioApplicazione; if both are 0 no
		/// filter is added. Rows with a register filter by Anno instead, so a row registered in
		/// year N lists the sezionali with Anno = N.
		/// </summary>
		void GridPNDaContabilizzare_SezionaleIva_BrowserFilter(BrowserFilterArg arg)
		{
			RigaTemporaneoProvvisorieDaContabilizzare currSlave1N = this.GridPNDaContabilizzare.CurrentItem as RigaTemporaneoProvvisorieDaContabilizzare;

			if (currSlave1N.TipoRegIva == TipoRegistro.Nessuno)
			{
				if (currSlave1N.Esercizio != 0)
				{
					arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, currSlave1N.Esercizio));
				}
				else if (Entity.EsercizioApplicazione != 0)
				{
					arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.EsercizioApplicazione));
				}
			}
			else
			{
				arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, currSlave1N.DataRegistrazione.Year));
			}
		}
		void GridPNProvvisorie_UserSelect(UserSelectArg arg)
		{
			// Keeps the list window open while the card is shown.
			arg.CloseWindow = false;

			var slave1N = arg.CurrentItem as RigaTemporaneoProvvisorieDaContabilizzare;
			if (slave1N == null)
				return;

			// The card name comes from the provisional document type combined with the row's IVA
			// register type, and the card opens on the row's IdPrimaNota.
			base.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.TemporaneaProvvisoria, slave1N.TipoRegIva), slave1N.IdPrimaNota);
		}

		void GridPNContabilizzate_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;

			var slave1N = arg.CurrentItem as RigaTemporaneoProvvisorieDaContabilizzare;
			if (slave1N == null)
				return;

			// Same lookup as the provisional handler, but uses the definitive document type,
			// because positive outcome rows are already posted.
			base.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.TemporaneaDefinitiva, slave1N.TipoRegIva), slave1N.IdPrimaNota);
		}

		#endregion
	}
}
