/*
 * Drives the activity card form. OnInit wires lookup views and browser filters. OnDataLoaded
 * prefills the entity from opening parameters and sets which controls are read-only. OnDataChanged
 * keeps dependent fields in step: registry code, type and opportunity; operator, label and
 * schedule; all-day hours; and end date and time. Start and end hours are seconds after midnight.
 * The appointment duration in mSecondiDurataAppuntamento is captured after card actions and end
 * edits, and reused to shift the end whenever the start moves.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;

namespace Pellarex.CRM
{
  public class AttivitaManager : UIManagerBase
  {
    /// <summary>
    /// Server command whose AlbeTor is passed to every lookup of calendars, opportunities, labels,
    /// agents, operators, states and registries.
    /// </summary>
    protected CardCommand mServerCommand;
    /// <summary>
    /// True when the card was opened with ClientParam. It then locks the registry and agent
    /// controls and makes opportunity changes check against the preset registry.
    /// </summary>
    private bool mDaAnagrafica;
    /// <summary>
    /// Duration from start to end in seconds. It stays 0 until ImpostaDurataAppuntamento first
    /// runs, so until then a start change puts the end equal to the start.
    /// </summary>
    private double mSecondiDurataAppuntamento;

    public AttivitaManager()
    {
    }

    public AttivitaEntity Entity => this.mEntity as AttivitaEntity;

    public CodeControlDescriptor IdAnagrafica { get; protected set; }

    public CodeControlDescriptor Opportunita { get; protected set; }

    public CodeControlDescriptor StatoAttivita { get; protected set; }

    public CodeControlDescriptor Operatore { get; protected set; }

    public CodeControlDescriptor Etichetta { get; protected set; }

    public ControlDescriptor OraAttivita { get; protected set; }

    public ControlDescriptor Reminder { get; protected set; }

    public ControlDescriptor BusyStatus { get; protected set; }

    public ControlDescriptor StatoChiusura { get; protected set; }

    public CodeControlDescriptor IdAgente { get; protected set; }

    public ComboControlDescriptor TipologiaAnagrafica { get; protected set; }

    public override void OnInit()
    {
      // Must run before any lookup below, since the change handlers read mServerCommand.AlbeTor.
      this.mServerCommand = this.CreateCommand<CardCommand>();
      this.Opportunita.ViewName = "Opportunita";
      this.StatoAttivita.ViewName = "StatiAttivita";
      this.Etichetta.ViewName = "Etichette";
      this.Operatore.ViewName = "OperatoriCalendario";
      this.Operatore.BrowserFilter = new Action<BrowserFilterArg>(this.Operatore_BrowserFilter);
      this.Opportunita.BrowserFilter = new Action<BrowserFilterArg>(this.Opportunita_BrowserFilter);
      this.IdAnagrafica.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartAnagrafiche);
      this.IdAnagrafica.BrowserFilter = new Action<BrowserFilterArg>(this.IdAnagrafica_BrowserFilter);
      this.IdAnagrafica.ViewName = "ClientiFornitoriLead";
      this.StatoChiusura.IsReadOnly = true;
      this.IdAgente.ViewName = "AnagraficaAgenti";
      this.IdAgente.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartAnagrafiche);
      this.IdAgente.BrowserFilter = new Action<BrowserFilterArg>(this.IdAgente_BrowserFilter);
      // Removes the value 0 from the registry-type combo's choices, while the entity can still
      // hold it.
      this.TipologiaAnagrafica.HiddenValues.Add(0);
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // A non-null ClientParam means the card was opened from another context with preset values.
      // Otherwise the entity keeps what was loaded.
      if (this.ClientParam != null)
      {
        ParametriAperturaAttivita clientParam = this.ClientParam as ParametriAperturaAttivita;
        this.Entity.IdAnagrafica = clientParam.IdAnagrafica;
        this.Entity.TipoAnagrafica = clientParam.TipoAnagrafica;
        // Builds the same code that the CodiceUnivoco handler parses back: a type letter plus the
        // id, e.g. Cliente 42 gives "C42". Any other type, or an id of 0, leaves the code
        // untouched.
        if (this.Entity.IdAnagrafica != 0)
        {
          switch (this.Entity.TipoAnagrafica)
          {
            case TipoAnagraficaClienteFornitoreLeads.Cliente:
              this.Entity.CodiceUnivoco = "C" + this.Entity.IdAnagrafica.ToString();
              break;
            case TipoAnagraficaClienteFornitoreLeads.Fornitore:
              this.Entity.CodiceUnivoco = "F" + this.Entity.IdAnagrafica.ToString();
              break;
            case TipoAnagraficaClienteFornitoreLeads.Lead:
              this.Entity.CodiceUnivoco = "L" + this.Entity.IdAnagrafica.ToString();
              break;
          }
        }
        this.Entity.IdDocumento = clientParam.IdDocumento;
        this.Entity.TipoDocumento = clientParam.TipoDocumento;
        this.Entity.Subject = clientParam.Subject;
        this.Entity.Location = clientParam.Location;
        this.Entity.IdAgente = clientParam.IdAgente;
        this.Entity.IdOpportunita = clientParam.IdOpportunita;
        // The passed label is used only for an activity linked to a document, when labels are not
        // taken from the operator, and when the label is not blank.
        if (this.Entity.IdDocumento != 0 && !this.Entity.ImpostaEtichetteDaOperatore && !string.IsNullOrWhiteSpace(clientParam.Etichetta))
        {
          this.Entity.Etichetta = clientParam.Etichetta;
          this.Entity.LabelID = clientParam.LabelID;
        }
        this.mDaAnagrafica = true;
        // Cleared so that a later data load treats the card as opened normally and does not
        // reapply the presets.
        this.ClientParam = null;
      }
      else
        this.mDaAnagrafica = false;
      // Order matters, because ImpostaAbilitazioneAgente runs after ImpostaAbilitazioneAnagrafica
      // and can lock IdAgente again. Its rule therefore decides the agent control's final state.
      this.ImpostaAbilitazioneAnagrafica();
      this.ImpostaAbilitazioneOpportunita();
      this.ImpostaAbilitazioneOpportunita();
      this.ImpostaAbilitazioneOraAttivita();
      this.ImpostaAbilitazioneOperatore();
      this.ImpostaAbilitazioneAttivitaCalendario();
      this.ImpostaAbilitazioneAgente();
    }

    protected override bool OnAllowAction(string action)
    {
      switch (action)
      {
        case "Insert":
        case "Duplicate":
          // With activity filtering on, a user whose login has no schedule (0) can only create or
          // duplicate if allowed to work for others.
          if (this.Entity.GestioneFiltriAttivita && this.Entity.ScheduleIDUtenteLogin == 0 && !this.Entity.AttivitaPerAltri)
            return false;
          break;
        case "Modify":
        case "Delete":
          // With filtering on, only the owner of the activity's schedule can edit or delete it,
          // unless the user may work for others.
          if (this.Entity.GestioneFiltriAttivita && this.Entity.ScheduleIDUtenteLogin != this.Entity.ScheduleID && !this.Entity.AttivitaPerAltri)
            return false;
          break;
        default:
          // Any other action defers to the base. Insert, Duplicate, Modify and Delete return true
          // here once they pass their check, without asking the base.
          return base.OnAllowAction(action);
      }
      return true;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);
      switch (e.Property)
      {
        case "AllDayEvent":
          this.ImpostaAbilitazioneOraAttivita();
          if (this.Entity.AllDayEvent)
          {
            Calendario calendario;
            // With a valid operator, a calendar and the option to take whole days from it, the
            // hours come from that calendar. Otherwise both hours are 0, which the StartHour and
            // EndHour handlers also treat as all-day.
            if (this.Entity.ScheduleID > 0 && this.Entity.IdCalendarioOperatore > 0 && this.Entity.GiornataInteraDaCalendarioOperatore)
            {
              calendario = AlbeTorCRM.GetCalendario(this.mServerCommand.AlbeTor, this.Entity.IdCalendarioOperatore);
              if ((object) calendario != null)
              {
                this.Entity.StartHour = calendario.OraInizio;
                this.Entity.EndHour = calendario.OraFine;
              }
              else
              {
                this.Entity.StartHour = 0;
                this.Entity.EndHour = 0;
              }
            }
            else
            {
              this.Entity.StartHour = 0;
              this.Entity.EndHour = 0;
            }
          }
          else
          {
            // Unticking all-day starts the activity now, truncated to the minute: 14:37:50 gives
            // 52620. The end then follows the stored duration.
            this.Entity.StartHour = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
            this.ImpostaOraFineAttivita();
            break;
          }
          break;
        case "AttivitaCalendario":
          this.ImpostaAbilitazioneAttivitaCalendario();
          // Reminder and busy status only apply to calendar activities, so they are reset when the
          // flag is cleared.
          if (!this.Entity.AttivitaCalendario)
          {
            this.Entity.ReminderAttivita = ReminderAttivita.Nessuno;
            this.Entity.BusyStatus = MostraCome.NonImpostato;
            break;
          }
          break;
        case "CodiceUnivoco":
          if (!string.IsNullOrWhiteSpace(this.Entity.CodiceUnivoco))
          {
            int parsedId;
            // The first character selects the type and the rest must be an integer. "L17" gives
            // Lead with id 17. If parsing fails, as with a lone letter, the id and type keep their
            // previous values. An unknown letter with a number sets the id but keeps the type.
            if (int.TryParse(this.Entity.CodiceUnivoco.Substring(1), out parsedId))
            {
              this.Entity.IdAnagrafica = parsedId;
              switch (this.Entity.CodiceUnivoco.Substring(0, 1))
              {
                case "C":
                  this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;
                  break;
                case "F":
                  this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Fornitore;
                  break;
                case "L":
                  this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Lead;
                  break;
              }
            }
            // A registry was resolved, so its address fills Location and the opportunity is
            // cleared because it may belong to another registry.
            if (this.Entity.IdAnagrafica != 0)
            {
              this.LeggiDefaultAnagrafica();
              this.Entity.IdOpportunita = 0;
            }
            else
            {
              this.Entity.IdAgente = 0;
              this.Entity.Location = string.Empty;
            }
          }
          else
          {
            // A blank code unlinks everything tied to the registry.
            this.Entity.IdAnagrafica = 0;
            this.Entity.IdOpportunita = 0;
            this.Entity.Location = string.Empty;
            this.Entity.IdAgente = 0;
            this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Nessuno;
          }
          this.ImpostaAbilitazioneOpportunita();
          this.ImpostaAbilitazioneAgente();
          break;
        case "IdOpportunita":
          if (this.Entity.IdOpportunita != 0)
          {
            Opportunita opportunita = AlbeTorCRM.GetOpportunita(this.mServerCommand.AlbeTor, this.Entity.IdOpportunita);
            // When opened from a registry, that registry is fixed, so an opportunity of another
            // registry is refused. A warning is shown and the previous id from e.OldValue is
            // restored.
            if (this.mDaAnagrafica)
            {
              if (this.Entity.TipoAnagrafica != opportunita.TipoAnagrafica || this.Entity.IdAnagrafica != opportunita.IdAnagrafica)
              {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("L'Opportunità selezionata è relativa ad un'altro Lead/Cliente/Fornitore"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                this.Entity.IdOpportunita = (int) e.OldValue;
                break;
              }
              break;
            }
            // Otherwise the opportunity decides the registry. The type letter is set first, then
            // the id is appended, e.g. a Fornitore with id 8 gives "F8".
            this.Entity.TipoAnagrafica = opportunita.TipoAnagrafica;
            this.Entity.IdAnagrafica = opportunita.IdAnagrafica;
            switch (this.Entity.TipoAnagrafica)
            {
              case TipoAnagraficaClienteFornitoreLeads.Cliente:
                this.Entity.CodiceUnivoco = "C";
                break;
              case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                this.Entity.CodiceUnivoco = "F";
                break;
              case TipoAnagraficaClienteFornitoreLeads.Lead:
                this.Entity.CodiceUnivoco = "L";
                break;
            }
            this.ImpostaAbilitazioneAgente();
            AttivitaEntity entity = this.Entity;
            string codiceUnivoco = entity.CodiceUnivoco;
            int idAnagrafica = this.Entity.IdAnagrafica;
            string str = idAnagrafica.ToString();
            entity.CodiceUnivoco = codiceUnivoco + str;
            break;
          }
          break;
        case "Etichetta":
          if (!string.IsNullOrWhiteSpace(this.Entity.Etichetta))
          {
            EtichettaAttivita etichettaAttivita = AlbeTorCRM.GetEtichettaAttivita(this.mServerCommand.AlbeTor, this.Entity.Etichetta);
            // The label decides the label id and whether the activity is a calendar one. A blank
            // label clears both.
            this.Entity.LabelID = etichettaAttivita.LabelID;
            this.Entity.AttivitaCalendario = etichettaAttivita.EtichettaCalendario;
            break;
          }
          this.Entity.LabelID = 0;
          this.Entity.AttivitaCalendario = false;
          break;
        case "IdAgente":
          // An agent sets the schedule and operator only when working for others is allowed, and
          // only if the agent record is valid and has a positive ScheduleID.
          if (this.Entity.IdAgente > 0 && this.Entity.AttivitaPerAltri)
          {
            AnagraficaAgente agente = AlbeTorCommon.GetAnagraficaAgente(this.mServerCommand.AlbeTor, this.Entity.IdAgente);
            if (agente.IsValid && agente.ScheduleID > 0)
            {
              this.Entity.ScheduleID = agente.ScheduleID;
              this.Entity.Operatore = agente.Operatore;
              break;
            }
            break;
          }
          break;
        case "IdStatoAttivita":
          if (this.Entity.IdStatoAttivita != 0)
          {
            // The chosen state closes the activity when its ChiudiAttivita flag is set. No state
            // (0) counts as open.
            this.Entity.StatoChiusura = !AlbeTorCRM.GetStatoAttivita(this.mServerCommand.AlbeTor, this.Entity.IdStatoAttivita).ChiudiAttivita ? StatoChiusuraAttivitaOpportunita.Aperta : StatoChiusuraAttivitaOpportunita.Chiusa;
            break;
          }
          this.Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
          break;
        case "Operatore":
          if (!string.IsNullOrWhiteSpace(this.Entity.Operatore))
          {
            // Selecting an operator always sets the schedule, and sets the calendar when whole
            // days come from the operator calendar.
            OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.mServerCommand.AlbeTor, this.Entity.Operatore, false, true);
            this.Entity.ScheduleID = operatore.ScheduleID;
            if (this.Entity.GiornataInteraDaCalendarioOperatore)
              this.Entity.IdCalendarioOperatore = operatore.IdCalendario;
            // The operator's default label is skipped in three cases: the record is not new and
            // defaults apply only to new ones, operator labels are disabled, or the operator has
            // no label. Otherwise the label, its id and the calendar flag are set together.
            if (this.Entity.EntityState != CardEntityState.Added && this.Entity.ImpostaEtichettaDefaultSoloNuovo || !this.Entity.ImpostaEtichetteDaOperatore || string.IsNullOrWhiteSpace(operatore.Etichetta))
              break;
            this.Entity.Etichetta = operatore.Etichetta;
            EtichettaAttivita etichettaAttivita = AlbeTorCRM.GetEtichettaAttivita(this.mServerCommand.AlbeTor, this.Entity.Etichetta);
            this.Entity.LabelID = etichettaAttivita.LabelID;
            this.Entity.AttivitaCalendario = etichettaAttivita.EtichettaCalendario;
            break;
          }
          // A blank operator leaves the activity with no schedule or calendar.
          this.Entity.ScheduleID = 0;
          this.Entity.IdCalendarioOperatore = 0;
          break;
        case "StartDate":
          // A start after the end date pulls the end date forward. The duration is not recomputed
          // here.
          if (this.Entity.StartDate.Date > this.Entity.EndDate.Date)
          {
            this.Entity.EndDate = this.Entity.StartDate.Date;
            break;
          }
          break;
        case "EndDate":
          if (this.Entity.EndDate.Date < this.Entity.StartDate.Date)
            this.Entity.EndDate = this.Entity.StartDate.Date;
          // The end was edited directly, so its new distance from the start becomes the stored
          // duration.
          this.ImpostaDurataAppuntamento();
          break;
        case "StartHour":
          // The end moves with the start to keep the stored duration. Both hours at 0 then switch
          // to an all-day event.
          this.ImpostaOraFineAttivita();
          if (this.Entity.StartHour == 0 && this.Entity.EndHour == 0)
            this.Entity.AllDayEvent = true;
          this.ImpostaAbilitazioneOraAttivita();
          break;
        case "EndHour":
          // On a single day the end cannot come before the start, so it is raised to the start
          // hour before the duration is captured.
          if (this.Entity.StartDate.Date == this.Entity.EndDate.Date && this.Entity.EndHour < this.Entity.StartHour)
            this.Entity.EndHour = this.Entity.StartHour;
          if (this.Entity.StartHour == 0 && this.Entity.EndHour == 0)
            this.Entity.AllDayEvent = true;
          this.ImpostaAbilitazioneOraAttivita();
          this.ImpostaDurataAppuntamento();
          break;
        case "TipoAnagrafica":
          // Changing the type makes any linked registry, opportunity or agent meaningless, so all
          // are cleared.
          this.Entity.CodiceUnivoco = "";
          this.Entity.IdAnagrafica = 0;
          this.Entity.IdOpportunita = 0;
          this.Entity.IdAgente = 0;
          this.ImpostaAbilitazioneAgente();
          this.ImpostaAbilitazioneOpportunita();
          break;
      }
    }

    protected override void OnAfterAction(string action)
    {
      base.OnAfterAction(action);
      // After these actions the loaded or entered times define the duration that later start edits
      // will preserve.
      if (!(action == "Insert") && !(action == "Modify") && (!(action == "Duplicate") && !(action == "SelectTemplate")))
        return;
      this.ImpostaDurataAppuntamento();
    }

    private void Opportunita_BrowserFilter(BrowserFilterArg arg)
    {
      // Without a registry, every opportunity is offered. With one, the list is narrowed to that
      // registry's id and type.
      if (this.Entity.IdAnagrafica == 0)
        return;
      arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, this.Entity.IdAnagrafica));
      arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, this.Entity.TipoAnagrafica));
    }

    /// <summary>
    /// Offers only workers flagged as calendar operators.
    /// </summary>
    private void Operatore_BrowserFilter(BrowserFilterArg arg) => arg.Filters.Add(new DataParameter("OperatoreCalendario", "OperatoreCalendario", "PRDOperai", DataType.Boolean, Operator.Equal, true));

    private void IdAgente_BrowserFilter(BrowserFilterArg arg)
    {
      if (!this.Entity.AbilitaGestioneDateValidita)
        return;
      // The pattern ORs the two parameters by name: the agent's validity ends on or after the
      // application date, or has no end.
      arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
      arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
      arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
    }

    private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
    {
      // Once the entity has a state, registries are offered only if their validity end is on or
      // after the activity start date, or is null. The type filter is ANDed in when a type is set.
      if (this.Entity.EntityState != CardEntityState.None)
      {
        if (this.Entity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.Nessuno)
          arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla) AND TipoAnagrafica";
        else
          arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDViewClientiLeadFornitori", DataType.Date, Operator.GreatEqual, this.Entity.StartDate));
        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDViewClientiLeadFornitori", DataType.Date, Operator.Equal, null));
      }
      // In the state None no pattern is set, and only the type filter is added when a type is
      // chosen.
      if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno)
        return;
      arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDViewClientiLeadFornitori", DataType.Int, Operator.Equal, this.Entity.TipoAnagrafica));
    }

    private void ImpostaOraFineAttivita()
    {
      // The start instant is built from the date and StartHour, then moved by the duration. Only
      // hour and minute of the result are kept. Start 09:00 (32400) with 5400 s gives 10:30,
      // EndHour 37800, on the same date.
      DateTime dateTime = UtilityGestionale.AssegnaOrario(UtilityGestionale.AssegnaOrario(this.Entity.StartDate.Date, this.Entity.StartHour), (int) this.mSecondiDurataAppuntamento);
      this.Entity.EndDate = dateTime.Date;
      this.Entity.EndHour = dateTime.Hour * 3600 + dateTime.Minute * 60;
    }

    private void ImpostaDurataAppuntamento()
    {
      // Gives a negative duration if the end precedes the start. The date and hour handlers above
      // clamp most such cases.
      DateTime inizio = UtilityGestionale.AssegnaOrario(this.Entity.StartDate.Date, this.Entity.StartHour);
      DateTime fine = UtilityGestionale.AssegnaOrario(this.Entity.EndDate.Date, this.Entity.EndHour);
      this.mSecondiDurataAppuntamento = fine.Subtract(inizio).TotalSeconds;
    }

    private void LeggiDefaultAnagrafica()
    {
      // Location becomes address plus city. Leads and clients use their own lookups, and any other
      // type uses the general registry.
      if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
      {
        AnagraficaLeads anagraficaLeads = AlbeTorCommon.GetAnagraficaLeads(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
        this.Entity.Location = anagraficaLeads.Indirizzo + " " + anagraficaLeads.Citta;
      }
      else if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente)
      {
        AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
        this.Entity.Location = anagraficaCliente.Indirizzo + " " + anagraficaCliente.Citta;
      }
      else
      {
        Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
        this.Entity.Location = anagrafica.Indirizzo + " " + anagrafica.Citta;
      }
    }

    private void ImpostaAbilitazioneAttivitaCalendario()
    {
      if (this.Entity.AttivitaCalendario)
      {
        this.Reminder.IsReadOnly = false;
        this.BusyStatus.IsReadOnly = false;
      }
      else
      {
        this.Reminder.IsReadOnly = true;
        this.BusyStatus.IsReadOnly = true;
      }
    }

    private void ImpostaAbilitazioneOperatore()
    {
      if (this.Entity.AttivitaPerAltri)
        this.Operatore.IsReadOnly = false;
      else
        this.Operatore.IsReadOnly = true;
    }

    private void ImpostaAbilitazioneOraAttivita()
    {
      if (this.Entity.AllDayEvent)
        this.OraAttivita.IsReadOnly = true;
      else
        this.OraAttivita.IsReadOnly = false;
    }

    private void ImpostaAbilitazioneAnagrafica()
    {
      // The registry is fixed when preset by the opener or tied to a document or ticket, so
      // registry, type and agent are locked together.
      if (this.mDaAnagrafica || this.Entity.IdDocumento != 0 || this.Entity.IdTicket != 0)
      {
        this.IdAnagrafica.IsReadOnly = true;
        this.TipologiaAnagrafica.IsReadOnly = true;
        this.IdAgente.IsReadOnly = true;
      }
      else
      {
        this.IdAnagrafica.IsReadOnly = false;
        this.TipologiaAnagrafica.IsReadOnly = false;
        this.IdAgente.IsReadOnly = false;
      }
    }

    private void ImpostaAbilitazioneOpportunita()
    {
      if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Fornitore)
        this.Opportunita.IsReadOnly = true;
      else
        this.Opportunita.IsReadOnly = false;
    }

    private void ImpostaAbilitazioneAgente()
    {
      // The agent is also locked for suppliers and when no registry type is set, beyond the locks
      // applied by ImpostaAbilitazioneAnagrafica.
      if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Fornitore || this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno || this.mDaAnagrafica || this.Entity.IdDocumento != 0 || this.Entity.IdTicket != 0)
        this.IdAgente.IsReadOnly = true;
      else
        this.IdAgente.IsReadOnly = false;
    }
  }
}
