/*
 * Controls a recurrence dialog for calendar activities. After loading, and again whenever a
 * recurrence-type property changes, it shows only the accordion section for the chosen recurrence.
 * It also toggles which detail fields are read-only, so only the fields that fit the selected
 * option can be edited. Ok and Delete send the entity to the server under the same action name and
 * store the reply in Result; Cancel does nothing here.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	public class RicorrenzeAttivitaCalendarioManager : UIManagerBase
	{
		#region Properties
		public RicorrenzeAttivitaCalendarioEntity Entity => (RicorrenzeAttivitaCalendarioEntity)mEntity;

		public AccordionControlDescriptor TipoRicorrenze { get; protected set; }

		public ControlDescriptor NumeroGiorni { get; protected set; }

		public ControlDescriptor GiornoMensile { get; protected set; }

		public ControlDescriptor GiornoSettimanaMensile { get; protected set; }

		public ControlDescriptor GiornoAnnuale { get; protected set; }

		public ControlDescriptor GiornoSettimanaAnnuale { get; protected set; }

		public ControlDescriptor DopoFine { get; protected set; }

		public ControlDescriptor GiornoFine { get; protected set; }

		protected ModalCommand mServerCommand;
		#endregion

		#region Costruttori
		public RicorrenzeAttivitaCalendarioManager() : base()
		{
		}
		#endregion

		#region Eventi

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// All five setters run on load so the form matches the stored values before any edit.
			// Later, each one reruns only when its own property changes.
			this.ImpostaVisibilitaAccordion();
			this.ImpostaAbilitazioneTipoRicorrenzaGiornaliera();
			this.ImpostaAbilitazioneTipoRicorrenzaMensile();
			this.ImpostaAbilitazioneTipoRicorrenzaAnnuale();
			this.ImpostaAbilitazioneTipoFineRicorrenza();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			var prop = e.Property;

			// Any property not listed here leaves visibility and read-only state unchanged.
			switch (prop)
			{
				case "TipoRicorrenza":
					this.ImpostaVisibilitaAccordion();
					break;

				case "TipoRicorrenzaGiornaliera":
					this.ImpostaAbilitazioneTipoRicorrenzaGiornaliera();
					break;

				case "TipoRicorrenzaMensile":
					this.ImpostaAbilitazioneTipoRicorrenzaMensile();
					break;

				case "TipoRicorrenzaAnnuale":
					this.ImpostaAbilitazioneTipoRicorrenzaAnnuale();
					break;

				case "TipoFineRicorrenza":
					this.ImpostaAbilitazioneTipoFineRicorrenza();
					break;
			}
		}

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList messages = null;

			if (action == "Generate")
			{
				return messages;
			}
			return null;
		}

		protected override void OnAction(string action)
		{
			// The action name sent to the server is the same as the UI action, and the value that
			// comes back becomes Result.
			switch (action)
			{
				case "Ok":
					Entity.Result = mServerCommand.ExecuteAction("Ok", Entity);
					break;

				case "Delete":
					Entity.Result = mServerCommand.ExecuteAction("Delete", Entity);
					break;

				case "Cancel":
					break;
			}
		}
		#endregion

		#region Metodi
		private void ImpostaAbilitazioneTipoFineRicorrenza()
		{
			// For NumeroRicorrenze or Giorno exactly one of GiornoFine and DopoFine is editable;
			// for Nessuna neither is. Any unlisted value leaves both as they were.
			switch (Entity.TipoFineRicorrenza)
			{
				case TipoFineRicorrenza.Nessuna:
					this.GiornoFine.IsReadOnly = true;
					this.DopoFine.IsReadOnly = true;
					break;
				case TipoFineRicorrenza.NumeroRicorrenze:
					this.GiornoFine.IsReadOnly = true;
					this.DopoFine.IsReadOnly = false;
					break;
				case TipoFineRicorrenza.Giorno:
					this.GiornoFine.IsReadOnly = false;
					this.DopoFine.IsReadOnly = true;
					break;
				default:
					break;
			}
		}

		private void ImpostaAbilitazioneTipoRicorrenzaAnnuale()
		{
			// The annual choice is compared with TipoRicorrenzaMensile.Giorno. Giorno makes the
			// day field editable and locks the weekday field; any other value does the reverse.
			if (this.Entity.TipoRicorrenzaAnnuale == TipoRicorrenzaMensile.Giorno)
			{
				this.GiornoAnnuale.IsReadOnly = false;
				this.GiornoSettimanaAnnuale.IsReadOnly = true;
			}
			else
			{
				this.GiornoAnnuale.IsReadOnly = true;
				this.GiornoSettimanaAnnuale.IsReadOnly = false;
			}
		}

		private void ImpostaAbilitazioneTipoRicorrenzaMensile()
		{
			// This is the same toggle as the annual one: the two monthly fields are never editable
			// at the same time.
			if (this.Entity.TipoRicorrenzaMensile == TipoRicorrenzaMensile.Giorno)
			{
				this.GiornoMensile.IsReadOnly = false;
				this.GiornoSettimanaMensile.IsReadOnly = true;
			}
			else
			{
				this.GiornoMensile.IsReadOnly = true;
				this.GiornoSettimanaMensile.IsReadOnly = false;
			}
		}

		private void ImpostaAbilitazioneTipoRicorrenzaGiornaliera()
		{
			// NumeroGiorni is editable only for ogni_giorno; every other daily option locks it.
			if (this.Entity.TipoRicorrenzaGiornaliera == TipoRicorrenzaGiornaliera.ogni_giorno)
			{
				this.NumeroGiorni.IsReadOnly = false;
			}
			else
			{
				this.NumeroGiorni.IsReadOnly = true;
			}
		}

		private void ImpostaVisibilitaAccordion()
		{
			// Clearing first stops hidden names from an earlier type from piling up. For example,
			// switching from Giornaliera to Mensile leaves only Giornaliera, Settimanale and
			// Annuale hidden.
			this.TipoRicorrenze.HiddenContainers.Clear();

			switch (this.Entity.TipoRicorrenza)
			{
				case TipoRicorrenza.Giornaliera:
					this.TipoRicorrenze.HiddenContainers.Add("Settimanale");
					this.TipoRicorrenze.HiddenContainers.Add("Mensile");
					this.TipoRicorrenze.HiddenContainers.Add("Annuale");
					break;

				case TipoRicorrenza.Settimanale:
					this.TipoRicorrenze.HiddenContainers.Add("Giornaliera");
					this.TipoRicorrenze.HiddenContainers.Add("Mensile");
					this.TipoRicorrenze.HiddenContainers.Add("Annuale");
					break;

				case TipoRicorrenza.Mensile:
					this.TipoRicorrenze.HiddenContainers.Add("Giornaliera");
					this.TipoRicorrenze.HiddenContainers.Add("Settimanale");
					this.TipoRicorrenze.HiddenContainers.Add("Annuale");
					break;

				case TipoRicorrenza.Annuale:
					this.TipoRicorrenze.HiddenContainers.Add("Giornaliera");
					this.TipoRicorrenze.HiddenContainers.Add("Settimanale");
					this.TipoRicorrenze.HiddenContainers.Add("Mensile");
					break;

				// An unlisted TipoRicorrenza leaves the list empty, so every section stays
				// visible.
				default:
					break;
			}
		}

		#endregion
	}

}
