/*
 * Drives the ticket card. It numbers new tickets, fills defaults from the CRM and company
 * parameters and from the logged-in operator, and works out whether the user may insert, edit or
 * delete detail rows and assign them to others. Times are kept on the entity as seconds since
 * midnight beside the date fields, and are merged back into the dates when a save is prepared.
 * With activity management on, saving turns detail rows whose activity code asks for it into
 * calendar activities through linked AttivitaEngine instances, and the ids those activities get
 * are written back onto the rows. After the save, the last row's activity code can trigger a
 * templated mail, and its messages are returned in the data bag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.CRM
{
  /// <summary>
  /// Classe che gestiste le Richieste
  /// </summary>
  public class TicketEngine : CardEngineBase
  {
    /// <summary>
    /// Maps a detail row's IdAttivita to the activity built for it in GenerateLinkedEntity, so that
    /// Update can set IdAttivitaCollegata. The shown code only ever adds to this map.
    /// </summary>
    private Dictionary<int, AttivitaEntity> mdictAttivitaTicket = new Dictionary<int, AttivitaEntity>();

    #region constructor

    /// <summary>
    /// Costruttore interno
    /// </summary>
    /// <param name="item">id della configurazione</param>
    protected TicketEngine(string item) : base(item)
    {
    }

    #endregion

    #region properties

    /// <summary>
    /// Restituisce la entita 
    /// </summary>
    protected TicketEntity Entity
    {
      get { return (TicketEntity)mBusinessEntity; }
    }

    #endregion

    #region element read

    protected override AbstractCardEntity Read()
    {
      base.Read();

      // The number is taken when the blank card is built, from the highest IdTicket stored at that
      // moment, not when the ticket is saved. New tickets start in state 1.
      Entity.IdTicket = AssegnaIdTicket();
      Entity.IdStatoTicket = 1;

      ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);

      // When the CRM parameters are not valid, these fields keep whatever base.Read left in them.
      if (parametriCRM.IsValid)
      {
        Entity.GestisciAttivitaTicket = parametriCRM.GestisciAttivitaTicket;
        Entity.GestioneFiltriAttivitaTicket = parametriCRM.GestioneFiltriTicket;
        Entity.TipologiaProdotto = parametriCRM.TipologiaProdottoDefault;
        Entity.Famiglia = parametriCRM.FamigliaDefault;
        Entity.ClasseArticolo = parametriCRM.ClasseArticoloDefault;
      }

      // The login operator is looked up once here; its validity decides both the prefilled
      // operator and the rights set below.
      OperatoreCalendario opCalendario = AlbeTorCRM.GetOperatore(this.AlbeTor, UserContext.Current.User, true, false);

      // The nested if has no braces. The operator and CRM group are prefilled from the login
      // operator only when activity management is off and that operator is valid.
      if (!Entity.GestisciAttivitaTicket)
        if (opCalendario.IsValid)
        {
          Entity.Operatore = opCalendario.Operatore;
          Entity.GruppoCRM = opCalendario.GruppoCRM;
        }

      // The operator already fetched is passed in, so the method does not look it up a second
      // time.
      ImpostaAbilitazioneOperatore(true, opCalendario);

      // The date comes from the application date, but the time comes from the system clock, in
      // seconds since midnight with seconds dropped: 14:35 gives 14*3600 + 35*60 = 52500.
      Entity.DataInserimentoTicket = UserContext.Current.DataApplicazione.Date;
      Entity.OraInserimentoTicket = (DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60);
      Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;

      return this.Entity;
    }
    
    protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
    {
      base.Read(pkValue, onlyBrowsing);

      // Rebuilds the seconds-since-midnight fields from the stored date-times, the reverse of
      // PrepareUpdate. A start at 09:30 gives 34200.
      Entity.StartHour = (Entity.StartDate.Hour * 3600) + (Entity.StartDate.Minute * 60);
      Entity.EndHour = (Entity.EndDate.Hour * 3600) + (Entity.EndDate.Minute * 60);
      Entity.OraInserimentoTicket = (Entity.DataInserimentoTicket.Hour * 3600) + (Entity.DataInserimentoTicket.Minute * 60);

      ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);

      if (parametriCRM.IsValid)
      {
        Entity.GestioneFiltriAttivitaTicket = parametriCRM.GestioneFiltriTicket;
      }

      // On an existing ticket, rights depend on whether its operator is the login operator.
      // Passing null makes the method look that operator up itself.
      ImpostaAbilitazioneOperatore(false, null);

      if (Entity.GestisciAttivitaTicket)
      {
        // The last row is the one whose NrRiga equals the row count. This matches only when rows
        // are numbered from 1 with no gaps: with three rows, it is NrRiga 3. If no row matches,
        // none is flagged.
        RigaAttivitaTicket rigaTicket = Entity.RigheAttivitaTicket.Where(a => a.NrRiga == Entity.RigheAttivitaTicket.Count).FirstOrDefault();
        if (rigaTicket != null)
          rigaTicket.IsUltimaAttivita = true;
      }

      // Every read path sets this flag from the company parameters.
      Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;

      return Entity;
    }

    protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
    {
      base.ReadFromEntity(entity);

      // A copy becomes a new ticket. It gets a new number and no detail rows, and its response,
      // group, operator, state, type and imported flag are reset, so none of the source's handling
      // carries over.
      Entity.IdTicket = AssegnaIdTicket();
      Entity.RigheAttivitaTicket.Clear();
      Entity.Risposta = string.Empty;
      Entity.GruppoCRM = string.Empty;
      Entity.Operatore = string.Empty;
      Entity.IdStatoTicket = 1;
      Entity.TipologiaTicket = string.Empty;
      Entity.ImportatoInIntervento = false;

      ImpostaAbilitazioneOperatore(true, null);

      // Without activity management, the ticket's own start and end are used. The copy starts at
      // today's application date and the current time, and has a null end date with hour 0.
      if (!Entity.GestisciAttivitaTicket)
      {
        Entity.StartDate = UserContext.Current.DataApplicazione.Date;
        Entity.StartHour = (DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60);
        Entity.EndDate = DBHelper.NullDateValue;
        Entity.EndHour = 0;
      }

      Entity.DataInserimentoTicket = UserContext.Current.DataApplicazione.Date;
      Entity.OraInserimentoTicket = (DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60);

      Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;

      return Entity;
    }

    protected override AbstractCardEntity ReadFromTemplate(string templateName)
    {
      base.ReadFromTemplate(templateName);

      // Unlike a copy, a template keeps its response, operator, group and dates. Only the number,
      // rows, state, type and imported flag are reset.
      Entity.IdTicket = AssegnaIdTicket();
      Entity.RigheAttivitaTicket.Clear();
      Entity.IdStatoTicket = 1;
      Entity.TipologiaTicket = string.Empty;
      Entity.ImportatoInIntervento = false;

      ImpostaAbilitazioneOperatore(true, null);

      Entity.DataInserimentoTicket = UserContext.Current.DataApplicazione.Date;
      Entity.OraInserimentoTicket = (DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60);

      Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;

      return Entity;
    }

    #endregion

    #region Update

    /// <summary>
    /// Metodo chiamato per controllare la correttezza dei dati durante l'aggiornamento
    /// </summary>
    /// <param name="messageList">Lista dei messaggi </param>
    protected override void CheckUpdate(MessageList messageList)
    {
      base.CheckUpdate(messageList);
    }

    protected override void PrepareUpdate()
    {
      base.PrepareUpdate();

      // This runs after base.PrepareUpdate. Each date is cut to .Date before
      // UtilityGestionale.AssegnaOrario gets the matching seconds field, so the time held in the
      // date is not reused.
      Entity.StartDate = UtilityGestionale.AssegnaOrario(Entity.StartDate.Date, Entity.StartHour);
      Entity.EndDate = UtilityGestionale.AssegnaOrario(Entity.EndDate.Date, Entity.EndHour);
      Entity.DataInserimentoTicket = UtilityGestionale.AssegnaOrario(Entity.DataInserimentoTicket.Date, Entity.OraInserimentoTicket);

      // Detail rows are merged the same way, so the activities built from them in
      // GenerateLinkedEntity see DataInizio and DataFine together with their OraInizio and
      // OraFine.
      foreach (RigaAttivitaTicket rigaAttivitaTicket in Entity.RigheAttivitaTicket)
      {
        rigaAttivitaTicket.DataInizio = UtilityGestionale.AssegnaOrario(rigaAttivitaTicket.DataInizio.Date, rigaAttivitaTicket.OraInizio);
        rigaAttivitaTicket.DataFine = UtilityGestionale.AssegnaOrario(rigaAttivitaTicket.DataFine.Date, rigaAttivitaTicket.OraFine);
      }
    }

    /// <summary>
    /// Metodo che genera le entità da salvare a seconda dello stato delle righe di dettaglio
    /// </summary>
    protected override List<CardEngineBase> GenerateLinkedEntity()
    {

      List<CardEngineBase> listResult = new List<CardEngineBase>();

      // New activities are built only for tickets with activity management that are not being
      // deleted. Otherwise the else branch only gathers the activities already linked to rows.
      if (Entity.GestisciAttivitaTicket && Entity.EntityState != CardEntityState.Deleted)
      {
        // Gestione Nuovi inserimenti
        List<RigaAttivitaTicket> listNuoveRighe = Entity.RigheAttivitaTicket.Where(a => a.State == EntityState.Added).ToList();
        if (listNuoveRighe != null && listNuoveRighe.Count > 0)
        {
          ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);

          foreach (RigaAttivitaTicket rigaAttivitaTicket in listNuoveRighe)
          {
            // Rows whose code is not valid, or whose code does not generate calendar activities,
            // are saved without an activity.
            CodiceAttivitaTicket codiceAttivita = AlbeTorCRM.GetCodiceAttivitaTicket(this.AlbeTor, rigaAttivitaTicket.CodiceAttivitaTicket);

            // genera attivita
            if (codiceAttivita.IsValid && codiceAttivita.GeneraAttivitaCalendario)
            {
              AttivitaEngine attivitaEngine = CreateEngine<AttivitaEngine>("GestioneEventi");
              // A blank activity from the event engine is filled from the ticket and the row. Its
              // engine goes into the returned list, so it is saved together with the ticket.
              AttivitaEntity attivita = attivitaEngine.ExecuteRead<AttivitaEntity>();

              attivita.IdAnagrafica = Entity.IdAnagrafica; // id cliente
              attivita.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;
              attivita.IdTicket = Entity.IdTicket;
              attivita.IdAttivitaTicket = rigaAttivitaTicket.IdAttivita;
              attivita.Subject = rigaAttivitaTicket.Subject;
              attivita.Location = rigaAttivitaTicket.Location;

              // The operator is looked up from the row's assignee, not from the ticket's operator.
              // Its ScheduleID puts the activity on that operator's calendar.
              OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.AlbeTor, rigaAttivitaTicket.OperatoreAssegnazione, false, true);
              attivita.ScheduleID = operatore.ScheduleID;

              // The label comes from the operator only when the CRM parameters ask for it and the
              // operator has one. Otherwise the activity keeps the label from its blank read.
              if (parametriCRM.ImpostaEtichetteDaOperatore && !string.IsNullOrWhiteSpace(operatore.Etichetta))
              {
                EtichettaAttivita etichetta = AlbeTorCRM.GetEtichettaAttivita(this.AlbeTor, operatore.Etichetta);
                attivita.LabelID = etichetta.LabelID;
              }

              attivita.StartDate = rigaAttivitaTicket.DataInizio;
              attivita.StartHour = rigaAttivitaTicket.OraInizio;
              attivita.EndDate = rigaAttivitaTicket.DataFine;
              attivita.EndHour = rigaAttivitaTicket.OraFine;
              attivita.AllDayEvent = rigaAttivitaTicket.AllDayEvent;
              attivita.BusyStatus = rigaAttivitaTicket.BusyStatus;
              attivita.ReminderAttivita = rigaAttivitaTicket.ReminderAttivita;
              attivita.Description = rigaAttivitaTicket.Descrizione;

              listResult.Add(attivitaEngine);
              // Dictionary.Add throws if the row's IdAttivita is already a key, so each new row
              // needs a distinct IdAttivita for as long as this engine is used.
              mdictAttivitaTicket.Add(rigaAttivitaTicket.IdAttivita, attivita);

              // DaSalvare marks a row whose activity is built but not yet linked. Update switches
              // it to Salvato once the activity's id is copied onto the row.
              rigaAttivitaTicket.StatoAttivitaCRM = StatoAttivitaCRMCollegata.DaSalvare;
            }
          }
        }

        // gestione aggiornamenti
        List<RigaAttivitaTicket> listRigheModificate = Entity.RigheAttivitaTicket.Where(a => a.State == EntityState.Modified && a.IdAttivitaCollegata != 0).ToList();
        if (listRigheModificate != null && listRigheModificate.Count > 0)
        {
          foreach (RigaAttivitaTicket rigaAttivitaTicket in listRigheModificate)
          {
            // Only edited rows already linked to an activity are revisited. Only the dates, hours
            // and description are pushed to that activity; subject, location, operator and label
            // stay as first generated.
            CodiceAttivitaTicket codiceAttivita = AlbeTorCRM.GetCodiceAttivitaTicket(this.AlbeTor, rigaAttivitaTicket.CodiceAttivitaTicket);

            if (codiceAttivita.IsValid && codiceAttivita.GeneraAttivitaCalendario)
            {
              AttivitaEngine attivitaEngine = CreateEngine<AttivitaEngine>("GestioneEventi");
              // The activity is read by the id stored on the row, so the engine added to the list
              // works on the existing record.
              AttivitaEntity attivita = attivitaEngine.ExecuteRead<AttivitaEntity>(rigaAttivitaTicket.IdAttivitaCollegata);

              attivita.StartDate = rigaAttivitaTicket.DataInizio;
              attivita.StartHour = rigaAttivitaTicket.OraInizio;
              attivita.EndDate = rigaAttivitaTicket.DataFine;
              attivita.EndHour = rigaAttivitaTicket.OraFine;
              attivita.Description = rigaAttivitaTicket.Descrizione;

              listResult.Add(attivitaEngine);
              rigaAttivitaTicket.StatoAttivitaCRM = StatoAttivitaCRMCollegata.Salvato;
            }
          }
        }
      }
      else
      {
        // Each linked activity is only read and added to the list; no field is changed here. Rows
        // with IdAttivitaCollegata 0 are skipped.
        foreach (RigaAttivitaTicket rigaAtt in Entity.RigheAttivitaTicket)
        {
          if (rigaAtt.IdAttivitaCollegata != 0)
          {
            AttivitaEngine attivitaEngine = CreateEngine<AttivitaEngine>("GestioneEventi");
            attivitaEngine.ExecuteRead<AttivitaEntity>(rigaAtt.IdAttivitaCollegata);
            listResult.Add(attivitaEngine);
          }
        }
      }

      return listResult;
    }

    /// <summary>
    /// Must run before base.Update, so the rows are written with the id of the appointment
    /// generated for them, on a new ticket and on a saved one alike. Rows not in the map keep
    /// their IdAttivitaCollegata.
    /// </summary>
    protected override void Update(DataDB db)
    {
      // On delete nothing is copied back, since GenerateLinkedEntity builds no new activity for a
      // deleted ticket.
      if (this.Entity.EntityState != CardEntityState.Deleted)
      {
        foreach (RigaAttivitaTicket rigaAttivitaTicket in this.Entity.RigheAttivitaTicket)
        {
          if (mdictAttivitaTicket.ContainsKey(rigaAttivitaTicket.IdAttivita))
          {
            // The row takes the IdAttivita that the generated activity holds at this point, and
            // the row is marked as saved.
            rigaAttivitaTicket.IdAttivitaCollegata = mdictAttivitaTicket[rigaAttivitaTicket.IdAttivita].IdAttivita;
            rigaAttivitaTicket.StatoAttivitaCRM = StatoAttivitaCRMCollegata.Salvato;
          }
        }
      }

      base.Update(db);
    }

    protected override void UpdateDataBag(DataBag dataBag)
    {
      base.UpdateDataBag(dataBag);

      // The mail step runs while the save data is gathered. Its messages reach the caller under
      // the MessaggioInvioMail key, and the list is empty when no mail is due.
      dataBag.Add("MessaggioInvioMail", InviaMailTicket().ToList());
    }

    protected override IFillMailProvider GetFillMailProvider()
    {
      CommonMailProvider mailProvider = new CommonMailProvider();

      FillInternalMailProvider(mailProvider);

      return mailProvider;
    }

    /// <summary>
    /// Virtual, so a derived engine can fill in more. Here the mail targets the ticket's customer
    /// record, and {IdTicket} in the template is replaced with the ticket number.
    /// </summary>
    protected virtual void FillInternalMailProvider(CommonMailProvider mailProvider)
    {
      mailProvider.IdAnagrafica = Entity.IdAnagrafica;
      mailProvider.TipologiaAnagrafica = TipoAnagrafica.Cliente;
      mailProvider.AlbeTor = this.AlbeTor;

      mailProvider.SubstituteList.Add("{IdTicket}", Entity.IdTicket.ToString());
    }

    /// <summary>
    /// Invia la mail selezionata
    /// </summary>
    /// <returns>MessageList</returns>
    private MessageList InviaMailTicket()
    {
      // An empty list is returned for a ticket without activity management, one already marked
      // Inviato, or one being deleted.
      if (Entity.GestisciAttivitaTicket && !Entity.Inviato && Entity.EntityState != CardEntityState.Deleted)
      {
        // Only the last detail row, found the same way as in Read, decides whether a mail goes
        // out; with no such row, nothing is sent.
        RigaAttivitaTicket rigaUltimaAttivita = Entity.RigheAttivitaTicket.Where(a => a.NrRiga == Entity.RigheAttivitaTicket.Count).FirstOrDefault();
        if (rigaUltimaAttivita == null)
        {
          return new MessageList();
        }

        string codiceAttivita = rigaUltimaAttivita.CodiceAttivitaTicket;
        CodiceAttivitaTicket codiceAttivitaTicket = AlbeTorCRM.GetCodiceAttivitaTicket(this.AlbeTor, codiceAttivita);

        if (codiceAttivitaTicket.InviaMail)
        {
          // The mail is built from the template named by the activity code.
          EMailEntity mail = ExecuteGetMail(codiceAttivitaTicket.IdTemplate);

          // invio della mail
          ResultEntity result = SendEMail(mail);

          // The sent flag is stored only when sending reports no error, so a failed send can be
          // tried again on a later save.
          if (!result.MessageList.HasErrors)
          {
            UpdateFlagInviato();
          }

          return result.MessageList;
        }
        else
        {
          return new MessageList();
        }
      }
      else
      {
        return new MessageList();
      }
    }

    /// <summary>
    /// Writes Inviato straight to CRMTicket for this IdTicket through a DataDB of its own, not the
    /// db passed to Update. It leaves the entity's Inviato property unchanged.
    /// </summary>
    private void UpdateFlagInviato()
    {
      StringBuilder sbQuery = new StringBuilder();
      DataParameters dataPars = new DataParameters();

      DataDB db = DataDBFactory.DBCreate();

      dataPars.Add(new DataParameter("@Inviato", DataType.Boolean, true));
      dataPars.Add(new DataParameter("@IdTicket", DataType.Int, Entity.IdTicket));

      sbQuery.Append("UPDATE CRMTicket SET Inviato = @Inviato ");
      sbQuery.Append("WHERE IdTicket = @IdTicket ");

      db.ExecuteCommand(sbQuery.ToString(), dataPars);
    }
    #endregion

    #region Gestione filtri Attivita Ticket

    /// <summary>
    /// Imposta l'abilitazione dell'operatore per effettuare operazioni
    /// sul dettaglio dei ticket
    /// </summary>
    /// <param name="isNuovoInserimento"></param>
    /// <param name="operatoreLogin"></param>
    public void ImpostaAbilitazioneOperatore(bool isNuovoInserimento, OperatoreCalendario operatoreLogin)
    {
      // verifica in caso di inserimento se l'operatore
      // è 'abilitato' ad effettuare inserimenti
      if (operatoreLogin == null)
        operatoreLogin = AlbeTorCRM.GetOperatore(this.AlbeTor, UserContext.Current.User, true, false);

      // With filters on, an invalid login operator gets no right to change rows. On a new ticket,
      // AbilitazioneGruppoOperatore is then left as it was.
      if (isNuovoInserimento)
      {
        if (Entity.GestioneFiltriAttivitaTicket)
        {
          if (operatoreLogin.IsValid)
          {
            Entity.AbilitazioneInserimentoModificaCancellazione = true;

            // Whether rows may be assigned to other operators follows the operator's
            // AttivitaTicketPerAltri flag.
            if (operatoreLogin.AttivitaTicketPerAltri)
            {
              Entity.AbilitazioneGruppoOperatore = true;
            }
            else
            {
              Entity.AbilitazioneGruppoOperatore = false;
            }

          }
          else
          {
            Entity.AbilitazioneInserimentoModificaCancellazione = false;
          }
        }
        else
        {
          // With filters off, every user gets both rights, on new and existing tickets alike.
          Entity.AbilitazioneInserimentoModificaCancellazione = true;
          Entity.AbilitazioneGruppoOperatore = true;
        }
      }
      else // se non è un inserimento verifica se appartiene all'operatore di login
      {
        if (Entity.GestioneFiltriAttivitaTicket)
        {
          if (operatoreLogin.IsValid)
          {
            // Ownership is a plain string comparison between the ticket's operator and the login
            // operator's code.
            if (Entity.Operatore == operatoreLogin.Operatore)
            {
              Entity.AbilitazioneInserimentoModificaCancellazione = true;

              if (operatoreLogin.AttivitaTicketPerAltri)
              {
                Entity.AbilitazioneGruppoOperatore = true;
              }
              else
              {
                Entity.AbilitazioneGruppoOperatore = false;
              }
            }
            else
            {
              // On another operator's ticket, both rights follow AttivitaTicketPerAltri: an
              // operator allowed to work for others may edit and assign, and any other is locked
              // out.
              if (operatoreLogin.AttivitaTicketPerAltri)
              {
                Entity.AbilitazioneInserimentoModificaCancellazione = true;
                Entity.AbilitazioneGruppoOperatore = true;
              }
              else
              {
                Entity.AbilitazioneInserimentoModificaCancellazione = false;
                Entity.AbilitazioneGruppoOperatore = false;
              }
            }
          }
          else
          {
            // An existing ticket viewed by an invalid login operator is fully locked when filters
            // are on.
            Entity.AbilitazioneInserimentoModificaCancellazione = false;
            Entity.AbilitazioneGruppoOperatore = false;
          }
        }
        else
        {
          Entity.AbilitazioneInserimentoModificaCancellazione = true;
          Entity.AbilitazioneGruppoOperatore = true;
        }
      }
    }

    #endregion

    #region Assegnazione Codice Univoco Ticket

    /// <summary>
    /// Assegna il codice univoco al documento
    /// </summary>
    /// <returns>int</returns>
    private int AssegnaIdTicket()
    {
      DataDB db = DataDBFactory.DBCreate();
      // Returns the highest stored IdTicket, or 0 when the table is empty.
      string query = @"IF EXISTS(SELECT 1 FROM CRMTicket)
                                         BEGIN
	                                        SELECT TOP (1) IdTicket FROM CRMTicket ORDER BY IdTicket DESC
                                         END
                                         ELSE
                                         BEGIN
	                                        SELECT 0
                                         END";

      // With a highest id of 41 the next ticket gets 42; the first ticket gets 1.
      return db.ExecuteScalar<int>(query, (DataParameters)null) + 1;
    }
    #endregion
  }
}
