/*
 * Manages the acconto IVA card: it keeps the entity's amounts consistent as fields are edited,
 * switches which of the two method descriptors (storico or analitico) can be edited, and shows or
 * hides the analytic columns of the activity grid. Edits arrive through OnDataChanged and
 * OnDataSlaveChanged, which write values back into the entity and call its recalculation methods.
 * The mDatiMetodoAnaliticoPresenti flag is shared between OnDataChanged and OnAfterAction. It lets
 * the analytic recalculation from the base manager run once per editing session, until Cancel
 * clears it. Before Save, the computed storico values are copied into the entity.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// Manager dell'entity {AccontoIvaEntity}.
	/// </summary>
	public class AccontoIvaManager : LiquidazioneIvaBaseManager
	{
		#region Constructors

		public AccontoIvaManager()
		{ }

		#endregion Constructors

		#region Public properties
		/// <summary>
		/// Descrittore controllo per acconto del periodo di competenza con metodo storico.
		/// </summary>
		public ControlDescriptor AccontoMetodoStorico
		{
			get;
			protected set;
		}

		/// <summary>
		/// Descrittore controllo per acconto del periodo di competenza con metodo analitico.
		/// </summary>
		public ControlDescriptor AccontoMetodoAnalitico
		{
			get;
			protected set;
		}

		/// <summary>
		///	GridControlDescriptor per l'elenco delle liquidazioni delle attività separate.
		/// </summary>
		public GridControlDescriptor RigheLiquidazioneAttivita
		{
			get;
			protected set;
		}
		#endregion Public properties

		#region Public "Entity" property

		/// <summary>
		/// Ottiene l'entity corrente come <see cref="AccontoIvaEntity"/>.
		/// </summary>
		public AccontoIvaEntity Entity
		{
			get
			{
				// A direct cast: if mEntity holds another type, it throws an InvalidCastException,
				// and a null mEntity comes back as null.
				return (AccontoIvaEntity)mEntity;
			}
		}
		#endregion Public "Entity" property

		#region Event handling
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			
			switch(e.Property)
			{
				case "RiportoPeriodoPrecedenteVisualizzatoAnalitico":

					// The displayed value is stored with the opposite sign, then the amounts are
					// recomputed; for example, entering 150 sets RiportoPeriodoPrecedenteAnalitico
					// to -150.
					Entity.RiportoPeriodoPrecedenteAnalitico = -Entity.RiportoPeriodoPrecedenteVisualizzatoAnalitico;
					Entity.RicalcolaImportiIva();

					break;

				case "RiportoPeriodoPrecedenteVisualizzato":

					Entity.RiportoPeriodoPrecedente = -Entity.RiportoPeriodoPrecedenteVisualizzato;
					Entity.RicalcolaImportiIva();
					
					break;

				case nameof(AccontoIvaEntity.Acconto):

					Entity.RicalcolaImportiIva();

					break;

				case nameof(AccontoIvaEntity.DDTEmessiNonFatturati):

					// On Yes, the entity is flagged as manually modified and recomputed. On No,
					// the previous value is put back from e.OldValue, which must box a decimal for
					// the cast to succeed.
					if (ClientCommand.ShowUserMessage(new TextItem("Attenzione! Modificando l'importo dei DDT Emessi Non Fatturati non si\navrà la possibilità di stampare il dettaglio dei documenti che\ncompongono tale importo. Si desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
					{
						Entity.DDTEmessiModificati = true;
						Entity.RicalcolaImportiIva();
					}
					else
					{
						Entity.DDTEmessiNonFatturati = (decimal)e.OldValue;
					}

					break;

				case nameof(AccontoIvaEntity.AccontoMetodoAnalitico):

					GestisciControlDescriptor();

					// A full analytic recalculation runs only for a card that is not newly added,
					// when the flag changes from false to true, and only if it has not already run
					// in this session. In every other case, with separate activities enabled, only
					// the activity rows are refreshed from the analytic calculation and the
					// messages are checked.
					if (Entity.EntityState != CardEntityState.Added && !((bool)e.OldValue) && !mDatiMetodoAnaliticoPresenti)
					{
						RicalcolaLiquidazione(TipoCalcoloLiquidazione.Analitica);

						mDatiMetodoAnaliticoPresenti = true;
					}
					else
					{
						if (Entity.GestioneAttivitaSeparate)
						{
							Entity.SetLiquidazioneIvaAttivita(GetLiquidazioneIvaAttivita(TipoCalcoloLiquidazione.Analitica));
							CheckMessaggiLiquidazione();
						}
					}

					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			
			// The as-cast yields null when the changed row is not a RigaLiquidazioneAttivita, and
			// that null is passed on to RicalcolaImporti.
			var righaLiquidazione = e.CurrentItem as RigaLiquidazioneAttivita;
			
			switch(e.Property)
			{
				// Matches a grid column whose name equals the entity's Acconto property name.
				case nameof(AccontoIvaEntity.Acconto):

					Entity.RicalcolaImporti(righaLiquidazione);
					break;
			}
		}
		#endregion Event handling

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			GestisciColonneGriglia();
		}
		protected override MessageList OnBeforeAction(string action)
		{
			var ml = base.OnBeforeAction(action);
			switch(action)
			{
				case "Save":

					// visto che escludo dal salvataggio della griglia le colonne in cui b calcolo l'Acconto metodo storico,
					// valorizzo l'entità con i valori calcolati prima di salvare.
					Entity.UpdateCampiAccontoSalvataggio();

					break;
			}
			return ml;
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			switch(action)
			{
				case "Insert":

					// After Insert, the two descriptors are set to be mutually exclusive directly,
					// without the ValoriDefinitivi check that GestisciControlDescriptor applies.
					AccontoMetodoStorico.IsReadOnly = Entity.AccontoMetodoAnalitico;
					AccontoMetodoAnalitico.IsReadOnly = !Entity.AccontoMetodoAnalitico;
					CheckAccontoMetodoAnalitico();

					break;

				case "Modify":

					if(!Entity.ValoriDefinitivi)
					{
						base.ClientCommand.ShowUserMessage(new TextItem("Esiste una liquidazione non definitiva, i dati visualizzati potrebbero non essere aggiornati. Eseguire il ricalcolo.", -1));
					}
					CheckAccontoMetodoAnalitico();
					break;

				case "Cancel":

					// Clearing the flag makes the next switch to the analytic method trigger a
					// fresh recalculation.
					mDatiMetodoAnaliticoPresenti = false;
					break;
			}
		}

		protected override void GestisciControlDescriptor()
		{
			base.GestisciControlDescriptor();
			// A stored card with definitive values locks both descriptors. Otherwise exactly one
			// is editable: with AccontoMetodoAnalitico true, storico is read-only and analitico is
			// editable.
			if(Entity.ValoriDefinitivi && Entity.EntityState != CardEntityState.Added)
			{
				AccontoMetodoStorico.IsReadOnly = true;
				AccontoMetodoAnalitico.IsReadOnly = true;
			}
			else
			{
				AccontoMetodoStorico.IsReadOnly = Entity.AccontoMetodoAnalitico;
				AccontoMetodoAnalitico.IsReadOnly = !Entity.AccontoMetodoAnalitico;
			}
			GestisciColonneGriglia();
		}
		/// <summary>
		/// Permette di gestire le colonne della griglia a seconda di determinati valori dell'entity.
		/// </summary>
		protected void GestisciColonneGriglia()
		{
			// The three analytic columns are visible only while the analytic method is active.
			// This runs after load and from GestisciControlDescriptor, so the grid follows the
			// flag.
			if (Entity.AccontoMetodoAnalitico)
			{
				RigheLiquidazioneAttivita.HiddenColumns.Remove("ImpostaCreditoAccontoAnalitico");
				RigheLiquidazioneAttivita.HiddenColumns.Remove("ImpostaDebitoAccontoAnalitico");
				RigheLiquidazioneAttivita.HiddenColumns.Remove("DDTEmessiNonFatturati");
			}
			else
			{
				RigheLiquidazioneAttivita.HiddenColumns.Add("ImpostaCreditoAccontoAnalitico");
				RigheLiquidazioneAttivita.HiddenColumns.Add("ImpostaDebitoAccontoAnalitico");
				RigheLiquidazioneAttivita.HiddenColumns.Add("DDTEmessiNonFatturati");
			}
		}
		protected override void OnDataChangedAnno()
		{
			base.OnDataChangedAnno();
			// No data recalculation is done while Anno is 0.
			if (Entity.Anno != 0)
			{
				RicalcolaLiquidazione(TipoCalcoloLiquidazione.Dati);
			}
		}
		protected override void RicalcolaLiquidazione(TipoCalcoloLiquidazione tipoCalcolo)
		{
			base.RicalcolaLiquidazione(tipoCalcolo);

			// Every recalculation clears the manual-edit flag, so DDTEmessiNonFatturati counts as
			// a computed amount again.
			Entity.DDTEmessiModificati = false;
		}

		/// <summary>
		/// Apre la maschera dei versamenti.
		/// </summary>
		protected override ImpostazioniLiquidazione ApriMascheraVersamenti()
		{
			// Passes Periodo as both the start and the end period, together with the rounded
			// liquidation VAT and the interest of this entity.
			return new ImpostazioniLiquidazione(Entity.Anno, Entity.Periodo, Entity.Periodo, false, Entity.IVALiquidazioneArrotondata, Entity.Interessi);
		}

		/// <summary>
		/// Se l'acconto a metodo analitico non è attivo, azzera i valori analitici.
		/// </summary>
		private void CheckAccontoMetodoAnalitico()
		{
			// Called after Insert and Modify. When the analytic method is off, the analytic
			// amounts become zero and the displayed saldo becomes |0| = 0.
			if (!Entity.AccontoMetodoAnalitico)
			{
				Entity.DDTEmessiModificati = false;
				Entity.DDTEmessiNonFatturati = decimal.Zero;
				Entity.SaldoAnalitico = decimal.Zero;
				Entity.SaldoVisualizzatoAnalitico = Math.Abs(Entity.SaldoAnalitico);
			}
		}

		/// <summary>
		/// Set once the analytic recalculation has run in OnDataChanged, and cleared on Cancel.
		/// </summary>
		bool mDatiMetodoAnaliticoPresenti;
	}
}
