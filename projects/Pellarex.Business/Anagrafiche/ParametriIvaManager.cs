/*
 * Drives the yearly VAT parameters card. On load it decides which controls are editable, and a
 * change of year reloads that year's VAT settlement and plafond data from the server and then
 * reruns the pro-rata, prior-year credit and plafond calculations. Changes to the quarterly flag,
 * the pro-rata percentage or the margin regime may ask the user to confirm, and the previous value
 * is restored when the user declines. The manual recalculation actions are enabled only in the
 * Added or None entity states, and each one shows its result in a message. Both the year change
 * and the pro-rata lookup depend on mServerCommand, which OnInit creates.
 */
namespace Pellarex.Anagrafiche
{
	using Pellarex.Common;
	using Pellarex.Contabilita;

	public class ParametriIvaManager : Pellarex.EstroAF.UIManagerBase
	{


		#region cstrs
		public ParametriIvaManager()
		{
		}
		#endregion
		#region View elements

		/// <summary>
		/// Casts the base mEntity, so this manager only works when bound to a ParametriIvaEntity.
		/// </summary>
		public ParametriIvaEntity Entity => (ParametriIvaEntity)this.mEntity;

		public Pellarex.EstroAF.ControlDescriptor IvaTrimestrale { get; protected set; }

		public Pellarex.EstroAF.ControlDescriptor NoAttivitaSeparate { get; protected set; }
		public Pellarex.EstroAF.ControlDescriptor Anno { get; protected set; }
		public Pellarex.EstroAF.ControlDescriptor IvaAlMargine { get; protected set; }
		#endregion

		#region View events

		/// <summary>
		/// Created in OnInit. Every lookup by year goes through its AlbeTor.
		/// </summary>
		protected Pellarex.EstroAF.CardCommand mServerCommand;

		/// <summary>
		/// This must run before any data change, because the year handler and CalcolaPercProrata
		/// both read mServerCommand.AlbeTor.
		/// </summary>
		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.CardCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// The quarterly flag starts out editable on every load, and OnAfterAction locks it
			// again on "Modify" when the period is definitive.
			this.IvaTrimestrale.IsReadOnly = false;

			if (this.Entity.GestioneAttivitaSeparate)
			{
				// With separate activities the year can be edited only on a new record. An
				// existing record keeps its year, and NoAttivitaSeparate is locked in both cases.
				this.Anno.IsReadOnly = !(this.Entity.EntityState == EstroAF.CardEntityState.Added);
				this.NoAttivitaSeparate.IsReadOnly = true;
			}

			// Runs last so the margin field reflects the regime and definitive period of the data
			// just loaded.
			this.CheckAbilitazioneIvaAlMargineGlobale();
		}

		protected override void OnDataChanged(Pellarex.EstroAF.DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case "Anno":
					if (this.Entity.Anno >= 1754 /*Anno di istituzione del calendario Gregoriano*/)
					{
						// The settlement and plafond data for the new year are loaded first, and
						// then the three recalculations run. The credit and plafond calculations
						// always show a dialog, and pro-rata shows one only when it fails, so a
						// valid year change opens two or three messages.
						this.Entity.SetLiquidazioneIvaEDI(AlbeTorContabilita.GetLiquidazioneIva(this.mServerCommand.AlbeTor, this.Entity.Anno));
						this.Entity.SetParametriIvaEDI(AlbeTorCommon.GetParametriIvaPlafond(this.mServerCommand.AlbeTor, this.Entity.Anno));
						this.CalcolaPercProrata();
						this.RicalcolaCreditoIva();
						this.RicalcolaPlafond();
					}
					else
						this.Entity.Anno = (short)e.OldValue;
					break;
				case nameof(ParametriIvaEntity.IVATrimestrale):
					// Confirmation is asked only for an existing record whose year has a valid
					// settlement. Answering Yes marks the settlements for deletion, and No clears
					// that mark and restores the old flag.
					if ((this.Entity.EntityState != EstroAF.CardEntityState.Added) && (this.Entity.LiquidazioneIvaEDI.IsValid))
					{

						//se cambia l'impostazione chiedo conferma per la cancellazione delle liquidazioni
						if (this.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Verranno cancellate tutte le liquidazioni provvisorie per l'anno selezionato, se esistenti. Si desidera continuare?", -1), EstroAF.UserMessageButton.YesNo) == EstroAF.UserMessageResult.Yes)
							this.Entity.EseguiCancellazioneLiquidazioni = true;
						else
					  {
							this.Entity.EseguiCancellazioneLiquidazioni = false;
							this.Entity.IVATrimestrale = (bool)e.OldValue;
						}
					}
					break;
				case nameof(ParametriIvaEntity.PercentualeProrata):

					// This uses the same definitive-settlement test as OnBeforeAction for the
					// CalcolaPercProrata action, so typing a value and running the action ask the
					// same question.
					if (this.Entity.LiquidazioneIvaEDI.IsValid && this.Entity.LiquidazioneIvaEDI.PeriodoDefinitivo)
					{
						//se esistono liquidazioni definitive chiedo conferma
						if (this.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Esistono delle liquidazioni definitive per l'anno selezionato. Si desidera continuare?", -1), EstroAF.UserMessageButton.YesNo) == EstroAF.UserMessageResult.No)
							this.Entity.PercentualeProrata = (decimal)e.OldValue;
					}
					break;
				case nameof(ParametriIvaEntity.PlafondDisponibile):
					this.Entity.RicalcolaPlafondResiduo();
					break;
				// The confirmation runs first because it may revert the regime, and the enablement
				// check then sees the final value.
				case nameof(ParametriIvaEntity.RegimeIvaMargine):
					this.MessaggioCambioRegimeGlobale(e);
					this.CheckAbilitazioneIvaAlMargineGlobale();
					break;
			}
		}


		private void MessaggioCambioRegimeGlobale(Pellarex.EstroAF.DataChangedEventArgs e)
		{
			// The prompt appears only when moving away from Globale. Moving into Globale, or
			// between two other regimes, goes through silently, and any answer other than Yes
			// restores the old regime.
			if (this.Entity.OldRegimeIvaMargine == Pellarex.Enum.RegimeIvaMargine.Globale &&
					this.Entity.RegimeIvaMargine != Pellarex.Enum.RegimeIvaMargine.Globale)
			{
				if (this.ClientCommand.ShowUserMessage(new EstroAF.TextItem($"Attenzione: togliendo il regime da Globale verrà tolto il regime globale anche dai sezionali IVA dell'anno {this.Entity.Anno}. Si vuole continuare?", -1),
																							 EstroAF.UserMessageButton.YesNo) != EstroAF.UserMessageResult.Yes)
				{
					this.Entity.RegimeIvaMargine = (Pellarex.Enum.RegimeIvaMargine)e.OldValue;
				}
			}
		}

		/// <summary>
		/// IvaAlMargine is editable only when the IvaMargine module is licensed, the regime is
		/// Globale, there are no separate activities and the period is not definitive. In every
		/// other case it is locked and CreditoMargineBeniUsati is set to 0. For example, a Globale
		/// regime with a definitive period still gets locked and zeroed.
		/// </summary>
		private void CheckAbilitazioneIvaAlMargineGlobale()
		{
			if (EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.IvaMargine) && this.Entity.RegimeIvaMargine == Pellarex.Enum.RegimeIvaMargine.Globale && // Modulo F e regime iva margine "Globale"
				this.Entity.GestioneAttivitaSeparate == false)
			{
				if (this.Entity.LiquidazioneIvaEDI.PeriodoDefinitivo == true)
				{
					this.IvaAlMargine.IsReadOnly = true;
					this.Entity.CreditoMargineBeniUsati = 0;
				}
				else
					this.IvaAlMargine.IsReadOnly = false;

			}
			else
			{
				this.IvaAlMargine.IsReadOnly = true;
				this.Entity.CreditoMargineBeniUsati = 0;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "CalcolaPlafond":
				case "CalcolaPercProrata":
					// Plafond and pro-rata are also refused when separate activities are managed,
					// margin credit requires the Globale regime, and Print is always disabled.
					return !this.Entity.GestioneAttivitaSeparate && (this.Entity.EntityState == EstroAF.CardEntityState.Added || this.Entity.EntityState == EstroAF.CardEntityState.None);
				case "CalcolaCreditoIva":
					return this.Entity.EntityState == EstroAF.CardEntityState.Added || this.Entity.EntityState == EstroAF.CardEntityState.None;
				case "CalcolaCreditoIvaMargine":
					return (this.Entity.EntityState == EstroAF.CardEntityState.Added || this.Entity.EntityState == EstroAF.CardEntityState.None) &&
						this.Entity.RegimeIvaMargine == Pellarex.Enum.RegimeIvaMargine.Globale;
				case "Print":
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Each action maps to its private recalculation, and unknown actions fall through and do
		/// nothing.
		/// </summary>
		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "CalcolaPlafond":
					this.RicalcolaPlafond();
					break;
				case "CalcolaCreditoIva":
					this.RicalcolaCreditoIva();
					break;
				case "CalcolaPercProrata":
					this.CalcolaPercProrata();
					break;
				case "CalcolaCreditoIvaMargine":
					this.RicalcolaCreditoIvaMargine();
					break;
			}

		}

		protected override void OnAfterAction(string action)
		{
			if (action == "Modify")
			{
				// After Modify, a definitive period keeps the quarterly flag locked, and the base
				// handler runs only after this is set.
				if (this.Entity.LiquidazioneIvaEDI.PeriodoDefinitivo)
					this.IvaTrimestrale.IsReadOnly = true;
				else
					this.IvaTrimestrale.IsReadOnly = false;
			}
			base.OnAfterAction(action);
		}

		protected override EstroAF.MessageList OnBeforeAction(string action)
		{
			// The base may return null, so an empty list is created instead. Declining the
			// confirmation adds a warning item, while accepting returns the list unchanged.
			Pellarex.EstroAF.MessageList retVal = base.OnBeforeAction(action) ?? new Pellarex.EstroAF.MessageList();

			if (action == "CalcolaPercProrata")
			{
				if (this.Entity.LiquidazioneIvaEDI.IsValid && this.Entity.LiquidazioneIvaEDI.PeriodoDefinitivo)
				{
					//se esistono liquidazioni definitive chiedo conferma
					if (this.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Esistono delle liquidazioni definitive per l'anno selezionato. Si desidera continuare?", -1), EstroAF.UserMessageButton.YesNo) == EstroAF.UserMessageResult.No)
						retVal.Add(new EstroAF.MessageItem("Operazione interrotta dall'utente", -1, EstroAF.MessageType.Warning));

				}
			}
			return retVal;
		}
		#endregion
		#region privatemethods

		/// <summary>
		/// Ricalcolo del plafond
		/// </summary>
		private void RicalcolaPlafond()
		{
			// CalcolaPlafond fills MessaggiPlafond. An empty list means success and the amount is
			// shown in the base currency, otherwise those messages are shown as they are.
			this.Entity.CalcolaPlafond();

			if (this.Entity.MessaggiPlafond.IsEmpty)    // OK calcolo del plafond		
			{
				var msg = new Pellarex.EstroAF.MessageList();
				var valutaBase = CurrentUserContext.ValutaBase(EstroAF.UserContext.Current);
				msg.Add(new Pellarex.EstroAF.MessageItem("Il plafond calcolato è di {0}", -1, EstroAF.MessageType.Info, this.Entity.PlafondDisponibile.ToString(valutaBase)));

				this.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Ricalcolo Plafond", -1), msg);
			}
			else // KO calcolo del plafond
			{
				this.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Attenzione!", -1), this.Entity.MessaggiPlafond);
			}
		}



		/// <summary>
		/// Ricalcolo del credito iva dell'anno precedente
		/// </summary>
		private void RicalcolaCreditoIva()
		{
			// The resulting credit is always shown, including zero.
			this.Entity.CalcolaCreditoAnnoPrecedente();

			var msg = new Pellarex.EstroAF.MessageList();
			var valutaBase = CurrentUserContext.ValutaBase(EstroAF.UserContext.Current);
			msg.Add(new Pellarex.EstroAF.MessageItem("Il credito dell'anno precedente è di {0}", -1, EstroAF.MessageType.Info, this.Entity.CreditoAnnoPrecedente.ToString(valutaBase)));

			this.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Ricalcolo Credito Iva Anno Precedente", -1), msg);

		}

		private void CalcolaPercProrata()
		{
			// Reads the annual settlement of the previous year, so year N looks up N-1. The
			// percentage is copied only when that settlement is valid and definitive, otherwise it
			// stays unchanged and a message names year N-1.
			LiquidazioneIva liquidazioneAnnAnno = AlbeTorContabilita.GetLiquidazioneIva(this.mServerCommand.AlbeTor, (short)(this.Entity.Anno - 1), Pellarex.Enum.TipoLiquidazioneIva.Annuale, (short)14);
			if (liquidazioneAnnAnno.IsValid && liquidazioneAnnAnno.ValoriDefinitivi)
				this.Entity.PercentualeProrata = liquidazioneAnnAnno.PercentualeProrata;
			else
			{
				var msg = new Pellarex.EstroAF.MessageList();
				msg.Add(new Pellarex.EstroAF.MessageItem("Non è stato possibile calcolare la percentuale Pro-Rata provvisoria in quanto non esiste una liquidazione annuale definitiva per l'anno {0}", -1, EstroAF.MessageType.Info, (this.Entity.Anno - 1).ToString()));
				this.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Attenzione!", -1), msg);
			}			
		}

		private void RicalcolaCreditoIvaMargine()
		{
			// Shows the recalculated CreditoMargineBeniUsati formatted in the user's base
			// currency.
			this.Entity.CalcolaCreditoMargineAnnoPrecedente();

			var msg = new Pellarex.EstroAF.MessageList();
			var valutaBase = CurrentUserContext.ValutaBase(EstroAF.UserContext.Current);
			msg.Add(new Pellarex.EstroAF.MessageItem("Il credito di margine dell'anno precedente è di {0}", -1, EstroAF.MessageType.Info, this.Entity.CreditoMargineBeniUsati.ToString(valutaBase)));

			this.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Ricalcolo Credito Iva Margine Anno Precedente", -1), msg);
		}

		#endregion
	}
}
