/*
 * Drives a CRM activity dashboard screen. OnInit binds lookup views, browser filters and the list
 * selection handler to the control descriptors, and OnDataLoaded fills the entity from the opening
 * parameters before setting the chart, opportunity and operator controls. The party code
 * CodiceUnivoco and the pair TipoAnagrafica/IdAnagrafica are kept in step both ways: opening
 * parameters build the code, and a typed code is split back into type and id in OnDataChanged.
 * Browser filters read the entity when the browser opens, so they follow whatever the user has
 * set.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.CRM
{
	/// <summary>
	/// Manager dei cruscotti di attivit
	/// </summary>
	public class CruscottoCRMAttivitaManager : UIManagerBase
	{
		#region Campi protetti

		/// <summary>
		/// Comando server.
		/// </summary>
		protected DataViewCommand mServerCommand;

		#endregion

		#region Costruttori

		public CruscottoCRMAttivitaManager()
		{
		}

		#endregion

		#region Metodi pubblici

		/// <summary>
		/// Entit del manager
		/// </summary>
		public new CruscottoCRMAttivitaEntity Entity
		{
			get { return (CruscottoCRMAttivitaEntity)mEntity; }
		}

		#endregion

		#region Controlli UI

		/// <summary>
		/// Anagrafica
		/// </summary>
		public CodeControlDescriptor IdAnagrafica
		{
			get;
			protected set;
		}

		/// <summary>
		/// Stato attivit
		/// </summary>
		public CodeControlDescriptor StatoAttivita
		{
			get;
			protected set;
		}

		/// <summary>
		/// Operatore
		/// </summary>
		public CodeControlDescriptor Operatore
		{
			get;
			protected set;
		}

		/// <summary>
		/// Etichetta
		/// </summary>
		public CodeControlDescriptor Etichetta
		{
			get;
			protected set;
		}

		/// <summary>
		/// Dettaglio attivit
		/// </summary>
		public ListViewControlDescriptor DettaglioAttivita
		{
			get;
			protected set;
		}

		/// <summary>
		/// Tipo di grafico
		/// </summary>
		public ComboControlDescriptor TipoGrafico
		{
			get;
			protected set;
		}

		/// <summary>
		/// Note attivit
		/// </summary>
		public ControlDescriptor NoteAttivita
		{
			get;
			protected set;
		}

		/// <summary>
		/// Opportunit
		/// </summary>
		public CodeControlDescriptor Opportunita
		{
			get;
			protected set;
		}

		/// <summary>
		/// Tipologia anagrafica
		/// </summary>
		public ComboControlDescriptor TipologiaAnagrafica
		{
			get;
			protected set;
		}

		#endregion

		#region Metodi protetti

		/// <summary>
		/// Inizializzazione
		/// </summary>
		public override void OnInit()
		{
			// The command must exist before OnDataChanged or OnAction run, because label and
			// operator lookups and Refresh all go through it.
			mServerCommand = CreateCommand<DataViewCommand>();

			StatoAttivita.ViewName = "StatiAttivita";
			Etichetta.ViewName = "Etichette";
			Operatore.ViewName = "OperatoriCalendario";

			NoteAttivita.IsReadOnly = true;

			DettaglioAttivita.AllowFilterBar = true;
			// Each selection change copies the selected row's Description into the read-only notes
			// field.
			DettaglioAttivita.CurrentPositionChanged = DettaglioAttivita_CurrentPositionChanged;

			Operatore.BrowserFilter = Operatore_BrowserFilter;

			StatoAttivita.BrowserFilter = StatoAttivita_BrowserFilter;

			IdAnagrafica.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;
			IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
			IdAnagrafica.ViewName = "ClientiFornitoriLead";

			Opportunita.ViewName = "Opportunita";
			Opportunita.BrowserFilter = Opportunita_BrowserFilter;

			TipologiaAnagrafica.HiddenValues.Add(0);
		}

		/// <summary>
		/// Azioni al termine del caricamento dei dati
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			if (ClientParam != null)
			{
				// Direct cast: a ClientParam of any other type throws InvalidCastException here.
				ParametriAperturaCruscottoAttivitaOpportunita entity = (ParametriAperturaCruscottoAttivitaOpportunita)ClientParam;
				Entity.TipoAnagrafica = (TipoAnagraficaClienteFornitoreLeads)entity.TipoAnagrafica;
				Entity.IdAnagrafica = entity.IdAnagrafica;
				// The code is built only for a non-zero id, as the type letter plus the id; for
				// example Cliente with id 42 gives "C42". Types outside the three cases leave
				// CodiceUnivoco unchanged.
				if (Entity.IdAnagrafica != 0)
				{
					switch (Entity.TipoAnagrafica)
					{
						case TipoAnagraficaClienteFornitoreLeads.Cliente:
							Entity.CodiceUnivoco = "C" + Entity.IdAnagrafica.ToString();
							break;

						case TipoAnagraficaClienteFornitoreLeads.Fornitore:
							Entity.CodiceUnivoco = "F" + Entity.IdAnagrafica.ToString();
							break;
						case TipoAnagraficaClienteFornitoreLeads.Lead:
							Entity.CodiceUnivoco = "L" + Entity.IdAnagrafica.ToString();
							break;
					}
				}
				Entity.DataInizio = entity.DataInizio;
				Entity.DataFine = entity.DataFine;
			}
			// These run whether or not opening parameters were passed, so the controls also match
			// an entity loaded without them.
			ImpostaLeadsClientiFornitori();
			ImpostaTipoGrafico();
			ImpostaAbilitazioneOperatore();
		}

		private void StatoAttivita_BrowserFilter(BrowserFilterArg arg)
		{
			// Only Aperte and Chiuse restrict the states, by the ChiudiAttivita flag (false and
			// true respectively); any other value adds no filter and all states are listed.
			switch (Entity.TipoStatoAttivita)
			{
				case TipoStatoAttivita.Aperte:
					arg.Filters.Add(new DataParameter("ChiudiAttivita", "ChiudiAttivita", "CRMStatoAttivita", DataType.Boolean, Operator.Equal, false));
					break;
				case TipoStatoAttivita.Chiuse:
					arg.Filters.Add(new DataParameter("ChiudiAttivita", "ChiudiAttivita", "CRMStatoAttivita", DataType.Boolean, Operator.Equal, true));
					break;
			}
		}

		private void Operatore_BrowserFilter(BrowserFilterArg arg)
		{
			// Only workers flagged as calendar operators are offered.
			arg.Filters.Add(new DataParameter("OperatoreCalendario", "OperatoreCalendario", "PRDOperai", DataType.Boolean, Operator.Equal, true));
		}

		private void DettaglioAttivita_CurrentPositionChanged(CurrentPositionArg arg)
		{
			RigaAttivitaCruscotto riga = arg.CurrentItem as RigaAttivitaCruscotto;
			if (riga != null)
			{
				Entity.NoteAttivita = riga.Description;
			}
			else
			{
				Entity.NoteAttivita = string.Empty;
			}
		}

		private void Opportunita_BrowserFilter(BrowserFilterArg arg)
		{
			// Opportunities are narrowed to the chosen party when one is set, and to its type only
			// for Cliente or Lead; for Fornitore the field is read-only anyway.
			if (Entity.IdAnagrafica != 0)
			{
				arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
			}
			if ((Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente) || (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead))
			{
				arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, Entity.TipoAnagrafica));
			}
		}

		private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
		{
			// Generica adds no type filter, so the party browser lists every type in the view.
			if (Entity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.Generica)
			{
				arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDViewClientiLeadFornitori", DataType.Int, Operator.Equal, Entity.TipoAnagrafica));
			}
		}

		/// <summary>
		/// Eventi da eseguire quando cambia un campo dell'entit
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "TipoAnagrafica":
					// Changing the type clears the chosen party and its code, so a party of the
					// previous type cannot stay selected.
					Entity.IdAnagrafica = 0;
					Entity.CodiceUnivoco = "";
					ImpostaLeadsClientiFornitori();
					break;

				case "Etichetta":
					if (!string.IsNullOrWhiteSpace(Entity.Etichetta))
					{
						// The label code is resolved to its LabelID through AlbeTorCRM on the
						// server command; a blank label resets LabelID to 0.
						EtichettaAttivita etichettaAttivita = AlbeTorCRM.GetEtichettaAttivita(mServerCommand.AlbeTor, Entity.Etichetta);
						Entity.LabelID = etichettaAttivita.LabelID;
					}
					else
					{
						Entity.LabelID = 0;
					}
					break;

				case "Operatore":
					if (!string.IsNullOrWhiteSpace(Entity.Operatore))
					{
						// Same pattern for the operator: its code maps to ScheduleID, and a blank
						// code resets it to 0.
						OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(mServerCommand.AlbeTor, Entity.Operatore, false, true);
						Entity.ScheduleID = operatore.ScheduleID;
					}
					else
					{
						Entity.ScheduleID = 0;
					}
					break;

				case "CodiceUnivoco":
					if (!string.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
					{
						// The first character is the type letter and the rest the id: "F17" gives
						// IdAnagrafica 17 and Fornitore. If the rest does not parse as an integer,
						// for example "Cxy", neither field changes; an unrecognised letter sets
						// the id but keeps the previous type.
						if (int.TryParse(Entity.CodiceUnivoco.Substring(1), out var idAnagrafica))
						{
							Entity.IdAnagrafica = idAnagrafica;

							switch (Entity.CodiceUnivoco.Substring(0, 1))
							{
								case "C":
									Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;
									break;
								case "F":
									Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Fornitore;
									break;
								case "L":
									Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Lead;
									break;
							}
						}
					}
					else
					{
						// Clearing the code clears both the party and the opportunity, but leaves
						// the type as it was.
						Entity.IdAnagrafica = 0;
						Entity.IdOpportunita = 0;
					}
					// Runs after the type may have changed, so the opportunity field's lock
					// follows the new type.
					ImpostaLeadsClientiFornitori();
					break;
			}
		}

		/// <summary>
		/// Validazione della action
		/// </summary>
		/// <param name="action">Action</param>
		/// <returns>Errori di validazione</returns>
		protected override MessageList OnBeforeAction(string action)
		{
			MessageList messages = new MessageList();
			switch (action)
			{
				default:
					break;
			}
			return messages;
		}

		/// <summary>
		/// Azioni da eseguire dopo la Action.
		/// </summary>
		/// <param name="action">Action.</param>
		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Refresh":
					// The whole entity, with its filter fields, is passed to the server for the
					// refresh.
					mServerCommand.ExecuteAction("Refresh", Entity);
					break;
				case "CMVisualizzaAttivita":
					VisualizzaAttivita();
					break;
				default:
					break;
			}
		}

		#endregion

		#region Metodi privati

		private void ImpostaTipoGrafico()
		{
			TipoGrafico.HiddenValues.Add(2);
			TipoGrafico.HiddenValues.Add(3);
			TipoGrafico.HiddenValues.Add(7);
			TipoGrafico.HiddenValues.Add(18);
		}

		private void ImpostaLeadsClientiFornitori()
		{
			// A Fornitore party cannot carry an opportunity: the field is locked and its id
			// cleared. Every other type unlocks it without touching the id.
			if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Fornitore)
			{
				Opportunita.IsReadOnly = true;
				Entity.IdOpportunita = 0;
			}
			else
			{
				Opportunita.IsReadOnly = false;
			}
		}

		private void VisualizzaAttivita()
		{
			// Does nothing when no current item exists or it is not an activity row; otherwise
			// opens the activity card by its id.
			RigaAttivitaCruscotto riga = DettaglioAttivita.CurrentItem as RigaAttivitaCruscotto;
			if (riga != null)
			{
				ClientCommand.ShowCard("GestioneEventi", riga.IdAttivita);
			}
		}

		private void ImpostaAbilitazioneOperatore()
		{
			// Only an explicit true makes the operator editable; any other value locks it.
			if (Entity.AttivitaPerAltri == true)
			{
				Operatore.IsReadOnly = false;
			}
			else
			{
				Operatore.IsReadOnly = true;
			}
		}

		#endregion
	}
}
