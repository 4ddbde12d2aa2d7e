/*
 * Drives the lifecycle of a CRM activity card, from filling defaults for a new activity or
 * adjusting one loaded from storage, another entity or a template, through validation and
 * preparation, to follow-up writes after saving. Each read path looks up the operator linked to
 * the current user and stores its schedule id in ScheduleIDUtenteLogin, together with an
 * AttivitaPerAltri flag. CheckUpdate and Update later compare these with the activity's own
 * ScheduleID to refuse inserts, changes or deletions. While editing, start and end times live as
 * seconds since midnight in StartHour and EndHour, and PrepareUpdate merges them back into
 * StartDate and EndDate. The subject is saved prefixed with the anagrafica's RagioneSociale plus "
 * - ", which PrepareUpdate adds and Read(pkValue, onlyBrowsing) strips. Reminders are converted
 * between the ReminderAttivita enum and an XML string of Reminders/Reminder elements.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.CRM
{
	public class AttivitaEngine : CardEngineBase
	{
		protected AttivitaEngine(string item)
			: base(item)
		{
		}

		/// <summary>
		/// Casts the base engine's mBusinessEntity on each access, so it throws
		/// InvalidCastException if the base holds an entity that is not an AttivitaEntity.
		/// </summary>
		protected AttivitaEntity Entity => (AttivitaEntity)mBusinessEntity;

		/// <summary>
		/// Builds a new, unsaved activity: base defaults first, then id, times, CRM parameters,
		/// default state, operator and label.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			base.Read();

			// A fresh Guid string, so each new card gets its own Id.
			Entity.Id = Guid.NewGuid().ToString();
			Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
			Entity.StartDate = UserContext.Current.DataApplicazione.Date;
			// Takes the date from the application date but the hour from the machine clock, as
			// seconds since midnight; at 14:20 this is 14*3600 + 20*60 = 51600.
			Entity.StartHour = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
			Entity.EndDate = UserContext.Current.DataApplicazione.Date;
			// Adds 30 minutes through the minute term, and the arithmetic carries over the hour:
			// at 14:45, 14*3600 + 75*60 = 54900, which is 15:15.
			Entity.EndHour = DateTime.Now.Hour * 3600 + (DateTime.Now.Minute + 30) * 60;

            ParametriCRM parametri = AlbeTorCommon.GetParametriCRM(AlbeTor);
			// CRM parameters are applied to the entity before any of its flags are tested further
			// down.
			Entity.ImpostaParametriCRM(parametri);

            ParametriAziendaVendite p = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            Entity.AbilitaGestioneDateValidita = p.AbilitaGestioneDateValidita;

            // The default state from the parameters decides whether the new activity starts closed
            // or open, through that state's ChiudiAttivita flag.
            Entity.IdStatoAttivita = (int)parametri.IdStatoAttivitaDefault;
			if (AlbeTorCRM.GetStatoAttivita(AlbeTor, Entity.IdStatoAttivita).ChiudiAttivita)
			{
				Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
			}
			else
			{
				Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
			}

			Entity.BusyStatus = MostraCome.Occupato;

			// Operator linked to the logged-in user; a blank Operatore leaves the activity with
			// ScheduleID 0, meaning no owning operator.
			OperatoreCalendario op = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, true);
			Entity.Operatore = op.Operatore;
			if (!string.IsNullOrWhiteSpace(Entity.Operatore))
			{
				Entity.ScheduleID = op.ScheduleID;
				// The operator's calendar id is copied only when the all-day setting follows the
				// operator calendar.
				if (Entity.GiornataInteraDaCalendarioOperatore)
				{
					Entity.IdCalendarioOperatore = op.IdCalendario;
				}
			}
			else
			{
				Entity.ScheduleID = 0;
			}

			// Lo usiamo come base per i controlli sui diritti di modifica/cancellazione in caso di filtri mirati all'operatore collegato all'utente di CRM
			Entity.ScheduleIDUtenteLogin = op.ScheduleID;
			// Default is that the user may act on other operators' activities; it is narrowed only
			// when GestioneFiltriAttivita is on.
			Entity.AttivitaPerAltri = true;

			// Imposta le Etichette in base all'operatore,
			// altrimenti imposta il default in base ai parametri
			if (Entity.ScheduleID > 0)
			{
				// With filters on, the operator's own AttivitaPerAltri setting decides whether
				// activities of other operators can be changed or deleted.
				if (Entity.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = op.AttivitaPerAltri;
				}

				// The operator's label wins only when ImpostaEtichetteDaOperatore is set and the
				// operator has a non-blank label; otherwise the default label from the parameters
				// is used. In both cases LabelID and AttivitaCalendario are read from the resolved
				// label.
				if (Entity.ImpostaEtichetteDaOperatore && !string.IsNullOrWhiteSpace(op.Etichetta))
				{
					Entity.Etichetta = op.Etichetta;
					EtichettaAttivita et = AlbeTorCRM.GetEtichettaAttivita(AlbeTor, Entity.Etichetta);
					Entity.LabelID = et.LabelID;
					Entity.AttivitaCalendario = et.EtichettaCalendario;
				}
				else
				{
					EtichettaAttivita et = AlbeTorCRM.GetEtichettaAttivita(AlbeTor, parametri.Etichetta);
					Entity.Etichetta = parametri.Etichetta;
					Entity.LabelID = et.LabelID;
					Entity.AttivitaCalendario = et.EtichettaCalendario;
				}
			}
			else
			{
				// Without an operator, active filters forbid acting on activities of others.
				if (Entity.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = false;
				}

				EtichettaAttivita et = AlbeTorCRM.GetEtichettaAttivita(AlbeTor, parametri.Etichetta);
				Entity.Etichetta = parametri.Etichetta;
				Entity.LabelID = et.LabelID;
				Entity.AttivitaCalendario = et.EtichettaCalendario;
			}

			return Entity;
		}

		/// <summary>
		/// Loads a stored activity and rebuilds the editing-only fields that are not saved as such.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			// Seconds are dropped: a start at 09:30:45 gives 9*3600 + 30*60 = 34200.
			Entity.StartHour = Entity.StartDate.Hour * 3600 + Entity.StartDate.Minute * 60;
			Entity.EndHour = Entity.EndDate.Hour * 3600 + Entity.EndDate.Minute * 60;
			
			// Turns the stored reminder XML back into the enum shown on the card.
			Entity.ReminderAttivita = LeggiPromemoria(Entity.ReminderInfo);
			
			Entity.ImpostaParametriCRM(AlbeTorCommon.GetParametriCRM(AlbeTor));
			
			ParametriAziendaVendite p = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            Entity.AbilitaGestioneDateValidita = p.AbilitaGestioneDateValidita;

            // Undoes the prefix added by PrepareUpdate, so the user edits only the bare subject.
            if (Entity.IdAnagrafica != 0 && !string.IsNullOrWhiteSpace(Entity.Subject))
			{
				IAnagrafica ana = null;
				if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
				{
					ana = Common.AlbeTorCommon.GetAnagraficaLeads(AlbeTor, Entity.IdAnagrafica);
				}
				else
				{
					ana = Common.AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
				}
				// The prefix is stripped only when the subject really starts with RagioneSociale
				// followed by " - "; other subjects are left as stored.
				if (ana.IsValid && !string.IsNullOrWhiteSpace(ana.RagioneSociale) && !string.IsNullOrWhiteSpace(Entity.Subject) 
					&& Entity.Subject.StartsWith(ana.RagioneSociale + " - ") && Entity.Subject.Length >= ana.RagioneSociale.Length + 3)
				{
					// Example: RagioneSociale "Rossi Srl" and Subject "Rossi Srl - Call" give
					// IndexOf 0, then 0 + 9 + 3 = 12, so Subject becomes "Call".
					Entity.Subject = Entity.Subject.Substring(Entity.Subject.IndexOf(ana.RagioneSociale) + ana.RagioneSociale.Length + 3);
				}
			}
			// PrepareUpdate saves Nessuno when no anagrafica is linked; the card shows it as
			// Tutti.
			if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno)
			{
				Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
			}

			// The operator here is the logged-in user's, not the activity's, so ScheduleID (the
			// stored owner) and ScheduleIDUtenteLogin can differ, which the delete and modify
			// checks rely on.
			OperatoreCalendario op = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, true);

			// Lo usiamo come base per i controlli sui diritti di modifica/cancellazione in caso di filtri mirati all'operatore collegato all'utente di CRM
			Entity.ScheduleIDUtenteLogin = op.ScheduleID;
			Entity.AttivitaPerAltri = true;

			// Unlike Read(), this branch tests the login operator's schedule id, because
			// ScheduleID now holds the stored owner.
			if (Entity.ScheduleIDUtenteLogin > 0)
			{
				if (Entity.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = op.AttivitaPerAltri;
				}
			}
			else
			{
				if (Entity.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = false;
				}
			}
			if (Entity.GiornataInteraDaCalendarioOperatore)
			{
				// Looks up the activity's own operator by name; unlike the login lookup, a null
				// result is tolerated and leaves IdCalendarioOperatore unchanged.
				OperatoreCalendario opAtt = AlbeTorCRM.GetOperatore(AlbeTor, Entity.Operatore, false, true);
				if (opAtt != null)
				{
					Entity.IdCalendarioOperatore = opAtt.IdCalendario;
				}
			}

			return Entity;
		}

		/// <summary>
		/// Builds a new activity copied from another entity, resetting state, closing status,
		/// rights flags and recurrence; Operatore, ScheduleID and Id are not reassigned here.
		/// </summary>
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);

			ParametriCRM parametri = AlbeTorCommon.GetParametriCRM(AlbeTor);

			// The copy always starts from the default state, whatever state the source had.
			Entity.IdStatoAttivita = (int)parametri.IdStatoAttivitaDefault;

			OperatoreCalendario op = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, true);

			// Lo usiamo come base per i controlli sui diritti di modifica/cancellazione in caso di filtri mirati all'operatore collegato all'utente di CRM
			Entity.ScheduleIDUtenteLogin = op.ScheduleID;

			StatoAttivita stAtt = AlbeTorCRM.GetStatoAttivita(AlbeTor, Entity.IdStatoAttivita);

			Entity.AttivitaPerAltri = true;
			if (Entity.ScheduleIDUtenteLogin > 0)
			{
				if (Entity.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = op.AttivitaPerAltri;
				}
			}
			else
			{
				if (Entity.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = false;
				}
			}

			if (stAtt.ChiudiAttivita)
			{
				Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
			}
			else
			{
				Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
			}

			if (Entity.GiornataInteraDaCalendarioOperatore)
			{
				OperatoreCalendario opAtt = AlbeTorCRM.GetOperatore(AlbeTor, Entity.Operatore, false, true);
				if (opAtt != null)
				{
					Entity.IdCalendarioOperatore = opAtt.IdCalendario;
				}
			}

			// Type is set to 0 and RecurrenceInfo emptied, so the copy carries no recurrence from
			// its source.
			Entity.Type = 0; 
			Entity.RecurrenceInfo = string.Empty;

			return Entity;
		}

		/// <summary>
		/// Builds a new activity from a named template, then makes the current user's operator the
		/// owner and gives it a new Id.
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			ParametriCRM parametri = AlbeTorCommon.GetParametriCRM(AlbeTor);

			Entity.IdStatoAttivita = (int)parametri.IdStatoAttivitaDefault;

			OperatoreCalendario op = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, true);

			// Unlike ReadFromEntity, the owner is replaced by the logged-in user's operator, with
			// ScheduleID 0 when that operator name is blank.
			Entity.Operatore = op.Operatore;
			if (!string.IsNullOrWhiteSpace(Entity.Operatore))
			{
				Entity.ScheduleID = op.ScheduleID;
			}
			else
			{
				Entity.ScheduleID = 0;
			}

			// Lo usiamo come base per i controlli sui diritti di modifica/cancellazione in caso di filtri mirati all'operatore collegato all'utente di CRM
			Entity.ScheduleIDUtenteLogin = op.ScheduleID;

			Entity.AttivitaPerAltri = true;
			if (Entity.ScheduleIDUtenteLogin > 0)
			{
				if (Entity.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = op.AttivitaPerAltri;
				}
			}
			else
			{
				if (Entity.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = false;
				}
			}

			if (AlbeTorCRM.GetStatoAttivita(AlbeTor, Entity.IdStatoAttivita).ChiudiAttivita)
			{
				Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
			}
			else
			{
				Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
			}

			if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno)
			{
				Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
			}
			Entity.Id = Guid.NewGuid().ToString();

			if (Entity.GiornataInteraDaCalendarioOperatore)
			{
				OperatoreCalendario opAtt = AlbeTorCRM.GetOperatore(AlbeTor, Entity.Operatore, false, true);
				if (opAtt != null)
				{
					Entity.IdCalendarioOperatore = opAtt.IdCalendario;
				}
			}

			// A CodiceUnivoco already present is kept; otherwise it is derived from the anagrafica
			// type and id, for example a Cliente with IdAnagrafica 125 gives "C125". Tutti and
			// Nessuno leave it blank.
			if (Entity.IdAnagrafica != 0 && string.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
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

			return Entity;
		}

		protected override void UpdateDataBag(DataBag dataBag)
		{
			base.UpdateDataBag(dataBag);

			// Adds Subject to the data bag under the key "Subject", on top of the base values.
			dataBag.Add("Subject", Entity.Subject);
		}

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Only Added and Deleted are checked here; Modified is refused later in Update by
			// exceptions based on the same rules.
			switch (Entity.EntityState)
			{
				case CardEntityState.Added:
					// With filters on, a new activity must have an owning operator (ScheduleID
					// above 0).
					if (Entity.ScheduleID <= 0 && Entity.GestioneFiltriAttivita)
					{
						messageList.Add(new MessageItem("Utente non abilitato all'inserimento dell'attività", -1, MessageType.Error));
					}
					break;

				case CardEntityState.Deleted:
					if (Entity.GestioneFiltriAttivita)
					{
						if (Entity.ScheduleIDUtenteLogin == 0)
						{
							// The operator name for the {0} placeholder is looked up from the
							// activity's ScheduleID.
							messageList.Add(new MessageItem("Utente non abilitato alla modifica/cancellazione dell'attività dell'operatore {0}", -1, MessageType.Error, AlbeTorCRM.GetOperatore(AlbeTor, Entity.ScheduleID, true).Operatore));
						}
						// Deleting another operator's activity is refused when AttivitaPerAltri is
						// false.
						if (Entity.ScheduleID != Entity.ScheduleIDUtenteLogin)
						{
							if (!Entity.AttivitaPerAltri)
							{
								messageList.Add(new MessageItem("Utente non abilitato alla modifica/cancellazione dell'attività dell'operatore {0}", -1, MessageType.Error, AlbeTorCRM.GetOperatore(AlbeTor, Entity.ScheduleID, true).Operatore));
							}
						}
					}
					break;
			}
		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();

			// Combines each date's day part with the edited seconds-since-midnight value, so the
			// saved dates carry the chosen times.
			Entity.StartDate = Common.UtilityGestionale.AssegnaOrario(Entity.StartDate.Date, Entity.StartHour);
			Entity.EndDate = Common.UtilityGestionale.AssegnaOrario(Entity.EndDate.Date, Entity.EndHour);

			// Runs after StartDate is final, because the alert time is computed from it.
			Entity.ReminderInfo = ImpostaPromemoria(Entity.ReminderAttivita, Entity.StartDate);

			if (string.IsNullOrWhiteSpace(Entity.Location))
			{
				// A blank or whitespace-only Location is saved as a single space.
				Entity.Location = " ";
			}

			// The timeline text is built only for new activities linked to an opportunity, and
			// Update writes it afterwards.
			if (Entity.EntityState == CardEntityState.Added && Entity.IdOpportunita > 0)
			{
				Entity.TimeLineDescriptionOpportunita = ComponiTimeLineEventOpportunita();
			}

			// Without an anagrafica the type is saved as Nessuno, except for NotaSpese, which
			// takes the lookup path even with IdAnagrafica 0.
			if (Entity.IdAnagrafica == 0 && Entity.TipoDocumento != TipologiaDocumento.NotaSpese)
			{
				Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Nessuno;
			}
			else
			{
				IAnagrafica ana = null;
				if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
				{
					ana = Common.AlbeTorCommon.GetAnagraficaLeads(AlbeTor, Entity.IdAnagrafica);
				}
				else
				{
					ana = Common.AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
				}

				if (ana.IsValid)
				{
					// The check uses RagioneSociale without " - ", so a subject already starting
					// with the name is not prefixed twice; "Call" becomes "Rossi Srl - Call".
					if (!string.IsNullOrWhiteSpace(Entity.Subject) && !Entity.Subject.StartsWith(ana.RagioneSociale))
					{
						Entity.Subject = ana.RagioneSociale + " - " + Entity.Subject;
					}
				}
			}
		}

		protected override void Update(DataDB db)
		{
			// Base saving runs first; the rights check, ticket and opportunity writes below all
			// follow it on the same db.
			base.Update(db);

			switch (Entity.EntityState)
			{
				case CardEntityState.Added:
				case CardEntityState.Modified:
				case CardEntityState.Deleted:
					// Rights are rechecked for Modified and Deleted, and a CRMException stops
					// every remaining step below.
					if (Entity.EntityState != CardEntityState.Added)
					{
						if (Entity.GestioneFiltriAttivita)
						{
							// The message, including the GetOperatore call for the owner's name,
							// is built before knowing whether it is needed.
							TextItem textItem = new TextItem("Utente non abilitato alla modifica/cancellazione dell'attività dell'operatore {0}", -1, AlbeTorCRM.GetOperatore(AlbeTor, Entity.ScheduleID, true).Operatore);
							if (Entity.ScheduleIDUtenteLogin == 0)
							{
								throw new CRMException(textItem.ToString());
							}
							if (Entity.ScheduleID != Entity.ScheduleIDUtenteLogin)
							{
								if (!Entity.AttivitaPerAltri)
								{
									throw new CRMException(textItem.ToString());
								}
							}
						}
						// Only activities linked to a ticket update the link row in
						// CRMTicketAttivita.
						if (Entity.IdTicket != 0)
						{
							AggiornaStatoAttivitaCRM(db);
						}
					}
					if (Entity.EntityState == CardEntityState.Added && Entity.IdOpportunita > 0)
					{
						if (!string.IsNullOrWhiteSpace(Entity.TimeLineDescriptionOpportunita))
						{
							// The event is recorded under ExternalUserName when set, otherwise
							// under the logged-in user.
							AppendTimelineEvent("Opportunita", Entity.IdOpportunita, Entity.ExternalUserName ?? UserContext.Current.User, Entity.TimeLineDescriptionOpportunita, db);
						}
						// Only states flagged GestioneOpportunita move the linked opportunity.
						if (Entity.IdStatoAttivita > 0)
						{
							StatoAttivita stAtt = AlbeTorCRM.GetStatoAttivita(AlbeTor, Entity.IdStatoAttivita);
							if (stAtt.GestioneOpportunita)
							{
								AggiornaOpportunita(db, stAtt);
							}
						}
					}
					break;
			}
		}

		#region Helper Methods

		/// <summary>
		/// Si occupa di comporre una stringa nel formato html da inserire come descrizione dell'evento in timeline nelle opportunità.
		/// </summary>
		protected virtual string ComponiTimeLineEventOpportunita()
		{
			// Every user-supplied value is HTML-encoded before insertion, while the tags
			// themselves are literal.
			StringBuilder sb = new StringBuilder();

			sb.Append("<b>Inserimento Attività</b><br/>");
			if (Entity.LabelID > 0)
			{
				// Label details are fetched only when LabelID is positive.
				EtichettaAttivita et = AlbeTorCRM.GetEtichettaAttivita(AlbeTor, Entity.LabelID);
				sb.AppendFormat("<b>Etichetta:</b>  {0} - {1} <br/>", WebUtility.HtmlEncode(Entity.Etichetta), WebUtility.HtmlEncode(et.Descrizione));
			}
			sb.AppendFormat("<b>Oggetto:</b>  {0} <br/>", WebUtility.HtmlEncode(Entity.Subject));
			if (!string.IsNullOrWhiteSpace(Entity.Description))
			{
				sb.Append("<b>Note:</b><br/>");
				// Any of the three line endings splits the notes; empty lines are kept, so
				// "a\r\n\r\nb" yields "a<br/><br/>b<br/>".
				string[] righeNote = Entity.Description.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
				foreach (string rigaNote in righeNote)
				{
					sb.AppendFormat("{0}<br/>", WebUtility.HtmlEncode(rigaNote));
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Si occupa di aggiornare lo stato dell'attività legata ad un ticket.
		/// </summary>
		protected virtual void AggiornaStatoAttivitaCRM(DataDB db)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("UPDATE CRMTicketAttivita SET StatoAttivitaCRM = @StatoAttivitaCRM ");
			sb.Append("WHERE IdTicket = @IdTicket AND IdAttivita = @IdAttivitaTicket ");

			DataParameters pars = new DataParameters();
			// A deleted activity marks the link Deleted; any other save marks it Chiusa.
			pars.Add(new DataParameter("@StatoAttivitaCRM", DataType.Int, (Entity.EntityState == CardEntityState.Deleted) ? StatoAttivitaCRMCollegata.Deleted : StatoAttivitaCRMCollegata.Chiusa));
			pars.Add(new DataParameter("@IdTicket", DataType.Int, Entity.IdTicket));
			pars.Add(new DataParameter("@IdAttivitaTicket", DataType.Int, Entity.IdAttivitaTicket));

			db.ExecuteCommand(sb.ToString(), pars);
		}

		/// <summary>
		/// Si occupa di aggiornare lo stato dell'opportunità collegata all'attività.
		/// </summary>
		protected virtual void AggiornaOpportunita(DataDB db, StatoAttivita statoAttivita)
		{
			// The statement is built in pieces, and its parameters are collected alongside it.
			StringBuilder sb = new StringBuilder();
			DataParameters pars = new DataParameters();

			pars.Add(new DataParameter("@IdOpportunita", DataType.Int, Entity.IdOpportunita));
			pars.Add(new DataParameter("@IdPipeline", DataType.Int, statoAttivita.IdPipeline));
			pars.Add(new DataParameter("@IdStatoOpportunita", DataType.Int, statoAttivita.IdStatoOpportunita));
			pars.Add(new DataParameter("@UltimaModifica", DataType.Date, UserContext.Current.DataApplicazione.Date));
			pars.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));

			sb.Append("UPDATE CRMOpportunita SET IdPipeline = @IdPipeline, IdStatoOpportunita = @IdStatoOpportunita ");
			StatoOpportunita statoOpportunita = AlbeTorCRM.GetStatoOpportunita(AlbeTor, (int)statoAttivita.IdStatoOpportunita);
			// A closing opportunity state sets DataChiusura to the application date and, when
			// AggiornaRicavoEffettivo is set, copies the Ricavo column into RicavoEffettivo;
			// otherwise DataChiusura gets DBHelper.NullDateValue.
			if (statoOpportunita.ChiudiOpportunita)
			{
				pars.Add(new DataParameter("@DataChiusura", DataType.Date, UserContext.Current.DataApplicazione.Date));
				if (statoOpportunita.AggiornaRicavoEffettivo)
				{
					// Starts with a comma because it is appended straight after the SET list.
					sb.Append(", RicavoEffettivo = Ricavo ");
				}
			}
			else
			{
				pars.Add(new DataParameter("@DataChiusura", DataType.Date, DBHelper.NullDateValue));
			}
			sb.Append(", DataChiusura = @DataChiusura, UltimaModifica = @UltimaModifica, Utente = @Utente ");
			sb.Append("WHERE IdOpportunita = @IdOpportunita ");

			db.ExecuteCommand(sb.ToString(), pars);
		}

		/// <summary>
		/// Prepara l'informazione del promemoria in base al tipo di promemoria e alla data di inizio dell'attività
		/// </summary>
		/// <param name="reminder">Promemoria assegnato all'attività</param>
		/// <param name="dataInizio">Data inizio dell'attività</param>
		/// <returns>Messaggio di promemoria in da conservare nel campo ReminderInfo</returns>
		private string ImpostaPromemoria(ReminderAttivita reminder, DateTime dataInizio)
		{
			// No reminder is saved as an empty string.
			if (reminder != ReminderAttivita.Nessuno)
			{
				XDocument xmlReminder = new XDocument(
					new XElement("Reminders")
				);

				string timeBeforeStart = string.Empty;
				// Di default il promemoria è alla data di inizio
				DateTime allertTime = dataInizio;
				// Multiplier for the offset: -1 places the alert before the start, 1 after it.
				int durata = -1; // Per indicare la direzione del calcolo (avanti o indietro)

				// Example with Minuti15: a start tomorrow at 10:00 gives an alert at 09:45, but a
				// start at 10:00 when it is already 10:05 gives an alert at 10:15.
				if (dataInizio.AddMinutes(-1) <= DateTime.Now)
				{
					durata = 1; // Se l'attività inizia entro un minuto (o è già iniziata), il promemoria viene calcolato in avanti
				}

				switch (reminder)
				{
					case ReminderAttivita.AllInizio:
						// AllInizio leaves the alert at the start time itself.
						timeBeforeStart = "00:00:00";
						break;
					case ReminderAttivita.Minuti01:
						timeBeforeStart = "00:01:00";
						allertTime = dataInizio.AddMinutes(durata);
						break;
					case ReminderAttivita.Minuti05:
						timeBeforeStart = "00:05:00";
						allertTime = dataInizio.AddMinutes(5 * durata);
						break;
					case ReminderAttivita.Minuti10:
						timeBeforeStart = "00:10:00";
						allertTime = dataInizio.AddMinutes(10 * durata);
						break;
					case ReminderAttivita.Minuti15:
						timeBeforeStart = "00:15:00";
						allertTime = dataInizio.AddMinutes(15 * durata);
						break;
					case ReminderAttivita.Minuti30:
						timeBeforeStart = "00:30:00";
						allertTime = dataInizio.AddMinutes(30 * durata);
						break;
					case ReminderAttivita.Ore01:
						timeBeforeStart = "01:00:00";
						allertTime = dataInizio.AddHours(durata);
						break;
					case ReminderAttivita.Ore02:
						timeBeforeStart = "02:00:00";
						allertTime = dataInizio.AddHours(2 * durata);
						break;
					case ReminderAttivita.Ore04:
						timeBeforeStart = "04:00:00";
						allertTime = dataInizio.AddHours(4 * durata);
						break;
					case ReminderAttivita.Ore08:
						timeBeforeStart = "08:00:00";
						allertTime = dataInizio.AddHours(8 * durata);
						break;
					case ReminderAttivita.Ore12:
						timeBeforeStart = "12:00:00";
						allertTime = dataInizio.AddHours(12 * durata);
						break;
					case ReminderAttivita.Giorni01:
						// Day values use the "d.hh:mm:ss" form, which LeggiPromemoria expects back
						// exactly.
						timeBeforeStart = "1.00:00:00";
						allertTime = dataInizio.AddDays(durata);
						break;
					case ReminderAttivita.Giorni02:
						timeBeforeStart = "2.00:00:00";
						allertTime = dataInizio.AddDays(2 * durata);
						break;
					case ReminderAttivita.Giorni03:
						timeBeforeStart = "3.00:00:00";
						allertTime = dataInizio.AddDays(3 * durata);
						break;
					case ReminderAttivita.Giorni04:
						timeBeforeStart = "4.00:00:00";
						allertTime = dataInizio.AddDays(4 * durata);
						break;
					case ReminderAttivita.Settimane01:
						timeBeforeStart = "7.00:00:00";
						allertTime = dataInizio.AddDays(7 * durata);
						break;
					case ReminderAttivita.Settimane02:
						timeBeforeStart = "14.00:00:00";
						allertTime = dataInizio.AddDays(14 * durata);
						break;
				}
				// In the AlertTime format, "/" is replaced by the current culture's date
				// separator. TimeBeforeStart is written as the second attribute, which
				// LeggiPromemoria reads back as the last attribute.
				xmlReminder.Element("Reminders").Add(
					new XElement("Reminder",
						new XAttribute("AlertTime", allertTime.ToString("MM/dd/yyyy HH:mm:ss")),
						new XAttribute("TimeBeforeStart", timeBeforeStart)
					)
				);

				return xmlReminder.ToString();
			}
			else
			{
				return string.Empty;
			}
			
		}

		/// <summary>
		/// Legge lo xml del promemoria (in base al formato predisposto da DevEx) e ne estrae l'informazione per la prepopolazione dell'attività
		/// </summary>
		/// <param name="reminder">stringa xml contenente il promemoria</param>
		private ReminderAttivita LeggiPromemoria(string reminder)
		{
			// Letto il promemoria per estrarne il tipo, lo trasformo nel formato prefissato nell'entità
			ReminderAttivita promemoria = ReminderAttivita.Nessuno;
			if (!string.IsNullOrWhiteSpace(reminder))
			{
				// Invalid XML makes Parse throw, and a document without a Reminder element makes
				// FirstOrDefault return null, so the next line throws.
				XDocument xmlReminder = XDocument.Parse(reminder);
				// Reads the last attribute of the first Reminder, which in XML written by
				// ImpostaPromemoria is TimeBeforeStart.
				string reminderInfo = xmlReminder.Descendants("Reminder").FirstOrDefault().LastAttribute.Value.ToString();
				// Only the exact strings written by ImpostaPromemoria are recognised; any other
				// value leaves Nessuno.
				switch (reminderInfo)
				{
					case "00:00:00":
						promemoria = ReminderAttivita.AllInizio;
						break;
					case "00:01:00":
						promemoria = ReminderAttivita.Minuti01;
						break;
					case "00:05:00":
						promemoria = ReminderAttivita.Minuti05;
						break;
					case "00:10:00":
						promemoria = ReminderAttivita.Minuti10;
						break;
					case "00:15:00":
						promemoria = ReminderAttivita.Minuti15;
						break;
					case "00:30:00":
						promemoria = ReminderAttivita.Minuti30;
						break;
					case "01:00:00":
						promemoria = ReminderAttivita.Ore01;
						break;
					case "02:00:00":
						promemoria = ReminderAttivita.Ore02;
						break;
					case "04:00:00":
						promemoria = ReminderAttivita.Ore04;
						break;
					case "08:00:00":
						promemoria = ReminderAttivita.Ore08;
						break;
					case "12:00:00":
						promemoria = ReminderAttivita.Ore12;
						break;
					case "1.00:00:00":
						promemoria = ReminderAttivita.Giorni01;
						break;
					case "2.00:00:00":
						promemoria = ReminderAttivita.Giorni02;
						break;
					case "3.00:00:00":
						promemoria = ReminderAttivita.Giorni03;
						break;
					case "4.00:00:00":
						promemoria = ReminderAttivita.Giorni04;
						break;
					case "7.00:00:00":
						promemoria = ReminderAttivita.Settimane01;
						break;
					case "14.00:00:00":
						promemoria = ReminderAttivita.Settimane02;
						break;
				}
			}
			// Empty or whitespace input returns Nessuno without parsing.
			return promemoria;

		}

		#endregion
	}
}
