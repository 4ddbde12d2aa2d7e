/*
 * Drives the edit form for a CRM calendar activity: it configures the lookup fields and their
 * browse filters, keeps the activity's dates, hours, contact, opportunity, operator and label
 * consistent as the user edits, and saves the result through a server command. OnInit creates
 * mServerCommand and wires the descriptors; OnDataLoaded sets which fields are editable and
 * records the current appointment length. Each property change then arrives in OnDataSlaveChanged,
 * which fills dependent values and calls the shared ImpostaAbilitazione helpers again. The stored
 * duration in mSecondiDurataAppuntamento links StartHour edits to the end time, and OnAction
 * handles Ok, Cancel and Ricorrenze.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;


namespace Pellarex.CRM
{
    public class AttivitaCalendarioManager : UIManagerBase
    {
        /// <summary>
        /// Server-side command created in OnInit; every lookup through AlbeTor and the
        /// "SalvaAttivita" save go through it, so it must exist before any data event or action
        /// runs.
        /// </summary>
        protected ModalCommand mServerCommand;
        /// <summary>
        /// When true, the contact is locked: IdAnagrafica, TipologiaAnagrafica and IdAgente become
        /// read-only, and a chosen opportunity must belong to the activity's current contact.
        /// </summary>
        private bool mDaAnagrafica;
        /// <summary>
        /// Appointment length in seconds, from start date-time to end date-time; it is refreshed on
        /// load and after end edits and reused to move the end whenever the start hour changes.
        /// </summary>
        private double mSecondiDurataAppuntamento;
        /// <summary>
        /// Hides the base Entity with a typed view of the same mEntity object; the cast throws if
        /// another entity type is bound.
        /// </summary>
        public new AttivitaCalendarioEntity Entity => (AttivitaCalendarioEntity)mEntity;
        public AttivitaCalendarioManager()
        {

        }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor Opportunita { get; protected set; }
        public CodeControlDescriptor StatoAttivita { get; protected set; }
        public CodeControlDescriptor Operatore { get; protected set; }
        public CodeControlDescriptor Etichetta { get; protected set; }
        public ControlDescriptor OraAttivita { get; protected set; }
        public ControlDescriptor Reminder { get; protected set; }
        public ControlDescriptor BusyStatus { get; protected set; }

        public ControlDescriptor AttivitaCalendario { get; protected set; }

        public ControlDescriptor StatoChiusura { get; protected set; }
        public CodeControlDescriptor IdAgente { get; protected set; }

        public ComboControlDescriptor TipologiaAnagrafica { get; protected set; }
        /// <summary>
        /// Configures the lookup descriptors once: view names, browse start and the filter
        /// callbacks that narrow each lookup by the current entity values at browse time.
        /// </summary>
        public override void OnInit()
        {
            // Created first because every later lookup and the save action depend on it.
            mServerCommand = CreateCommand<ModalCommand>();
            Opportunita.ViewName = "Opportunita";
            StatoAttivita.ViewName = "StatiAttivita";
            Etichetta.ViewName = "Etichette";
            Operatore.ViewName = "OperatoriCalendario";
            Operatore.BrowserFilter = Operatore_BrowserFilter;
            Opportunita.BrowserFilter = Opportunita_BrowserFilter;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
            IdAnagrafica.ViewName = "ClientiFornitoriLead";
            AttivitaCalendario.IsReadOnly = true;
            StatoChiusura.IsReadOnly = true;
            // Keeps the 0 entry of the contact type combo out of the visible choices.
            TipologiaAnagrafica.HiddenValues.Add(0);
            IdAgente.ViewName = "AnagraficaAgenti";
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgente.BrowserFilter = IdAgente_BrowserFilter;

        }
        /// <summary>
        /// Recomputes every editable flag from the loaded entity and captures the loaded duration
        /// last, once start and end are in place.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaAbilitazioneAnagrafica();
            ImpostaAbilitazioneOpportunita();
            ImpostaAbilitazioneOraAttivita();
            ImpostaAbilitazioneOperatore();
            ImpostaAbilitazioneAttivitaCalendario();
            // Runs after ImpostaAbilitazioneAnagrafica and may override its IdAgente setting: a
            // Fornitore with no document or ticket is made editable there and then read-only here.
            ImpostaAbilitazioneAgente();
            ImpostaDurataAppuntamento();
        }
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Generate")
            {
                return null;
            }
            return null;
        }
        /// <summary>
        /// Ok and Ricorrenze are allowed only when AbilitaRicorrenze is set on the entity; every
        /// other action is decided by the base class.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if ((action == "Ricorrenze") || (action == "Ok"))
            {
                return Entity.AbilitaRicorrenze;
            }

            return base.OnAllowAction(action);
        }
        /// <summary>
        /// Reacts to a single changed property, named by DataChangedEventArgs.Property, and updates
        /// the dependent fields and the read-only state of the form.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch ((e as DataChangedEventArgs).Property)
            {
                case "AllDayEvent":
                    ImpostaAbilitazioneOraAttivita();
                    // Turning all-day on sets hours from the operator's calendar when it applies,
                    // otherwise to 0 and 0; turning it off starts at the current time and keeps
                    // the stored duration.
                    if (Entity.AttivitaCardEntity.AllDayEvent)
                    {
                        // The calendar hours are used only when a schedule and an operator
                        // calendar are both set and the option to take all-day hours from the
                        // operator calendar is on.
                        if ((Entity.ScheduleID > 0) && (Entity.AttivitaCardEntity.IdCalendarioOperatore > 0) && Entity.AttivitaCardEntity.GiornataInteraDaCalendarioOperatore)
                        {
                            Calendario valCalendario = AlbeTorCRM.GetCalendario(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.IdCalendarioOperatore);
                            if (valCalendario != null)
                            {
                                Entity.AttivitaCardEntity.StartHour = valCalendario.OraInizio;
                                Entity.AttivitaCardEntity.EndHour = valCalendario.OraFine;
                            }
                            else
                            {
                                Entity.AttivitaCardEntity.StartHour = 0;
                                Entity.AttivitaCardEntity.EndHour = 0;
                            }
                        }
                        else
                        {
                            Entity.AttivitaCardEntity.StartHour = 0;
                            Entity.AttivitaCardEntity.EndHour = 0;
                        }
                    }
                    else
                    {
                        // Hours are seconds since midnight with seconds dropped; at 14:35 this
                        // gives 14*3600 + 35*60 = 52500.
                        Entity.AttivitaCardEntity.StartHour = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
                        ImpostaOraFineAttivita();
                    }
                    break;
                case "AttivitaCalendario":
                    ImpostaAbilitazioneAttivitaCalendario();
                    // Clearing the calendar flag also resets the reminder to none and the busy
                    // status to free, the same fields it turns read-only.
                    if (!Entity.AttivitaCardEntity.AttivitaCalendario)
                    {
                        Entity.AttivitaCardEntity.ReminderAttivita = ReminderAttivita.Nessuno;
                        Entity.AttivitaCardEntity.BusyStatus = MostraCome.Libero;
                    }
                    break;
                case "CodiceUnivoco":
                    if (!string.IsNullOrWhiteSpace(Entity.AttivitaCardEntity.CodiceUnivoco))
                    {
                        // CodiceUnivoco is a type letter followed by the numeric id: "C123" gives
                        // IdAnagrafica 123 and type Cliente. If the part after the first character
                        // is not an integer, IdAnagrafica and TipoAnagrafica keep their previous
                        // values.
                        if (int.TryParse(Entity.AttivitaCardEntity.CodiceUnivoco.Substring(1), out int valIdAnagrafica))
                        {
                            Entity.AttivitaCardEntity.IdAnagrafica = valIdAnagrafica;
                            switch (Entity.AttivitaCardEntity.CodiceUnivoco.Substring(0, 1))
                            {
                                case "C":
                                    Entity.AttivitaCardEntity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;
                                    break;
                                case "F":
                                    Entity.AttivitaCardEntity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Fornitore;
                                    break;
                                case "L":
                                    Entity.AttivitaCardEntity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Lead;
                                    break;
                            }
                        }
                        // Location is filled from the contact's address and city when an id is
                        // set, otherwise cleared; any opportunity is dropped because it may belong
                        // to the previous contact.
                        if (Entity.AttivitaCardEntity.IdAnagrafica != 0)
                            LeggiDefaultAnagrafica();
                        else
                            Entity.AttivitaCardEntity.Location = string.Empty;
                        Entity.AttivitaCardEntity.IdOpportunita = 0;

                    }
                    else
                    {
                        Entity.AttivitaCardEntity.Location = string.Empty;
                    }
                    ImpostaAbilitazioneAgente();
                    ImpostaAbilitazioneOpportunita();
                    break;
                case "IdOpportunita":
                    if (Entity.AttivitaCardEntity.IdOpportunita != 0)
                    {
                        Opportunita valEntity = AlbeTorCRM.GetOpportunita(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.IdOpportunita);
                        // With a locked contact, an opportunity of a different contact is refused
                        // with a message and the previous IdOpportunita is restored from OldValue.
                        if (mDaAnagrafica)
                        {
                            if ((Entity.AttivitaCardEntity.TipoAnagrafica != valEntity.TipoAnagrafica) || (Entity.AttivitaCardEntity.IdAnagrafica != valEntity.IdAnagrafica))
                            {
                                MessageList valMessageList = new();
                                valMessageList.Add(new MessageItem("L'Opportunità selezionata è relativa ad un'altro Lead/Cliente/Fornitore", -1));
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), valMessageList);
                                Entity.AttivitaCardEntity.IdOpportunita = (int)(e as DataChangedEventArgs).OldValue;
                            }
                        }
                        else
                        {
                            // Otherwise the contact follows the opportunity, and CodiceUnivoco is
                            // rebuilt as type letter plus id, so a Lead with id 57 becomes "L57".
                            Entity.AttivitaCardEntity.TipoAnagrafica = valEntity.TipoAnagrafica;
                            Entity.AttivitaCardEntity.IdAnagrafica = valEntity.IdAnagrafica;
                            switch (Entity.AttivitaCardEntity.TipoAnagrafica)
                            {
                                case TipoAnagraficaClienteFornitoreLeads.Cliente:
                                    Entity.AttivitaCardEntity.CodiceUnivoco = "C";
                                    break;
                                case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                                    Entity.AttivitaCardEntity.CodiceUnivoco = "F";
                                    break;
                                case TipoAnagraficaClienteFornitoreLeads.Lead:
                                    Entity.AttivitaCardEntity.CodiceUnivoco = "L";
                                    break;
                            }
                            Entity.AttivitaCardEntity.CodiceUnivoco += Entity.AttivitaCardEntity.IdAnagrafica.ToString();
                        }
                    }
                    break;
                case "StartHour":
                    // Keeps the stored duration: with 5400 seconds stored, moving the start to
                    // 16:00 moves the end to 17:30 on the same day.
                    ImpostaOraFineAttivita();
                    // A 0 to 0 range is treated as an all-day event.
                    if ((Entity.AttivitaCardEntity.StartHour == 0) && (Entity.AttivitaCardEntity.EndHour == 0))
                        Entity.AttivitaCardEntity.AllDayEvent = true;
                    ImpostaAbilitazioneOraAttivita();

                    break;
                case "EndHour":

                    // On a single-day activity the end may not precede the start: start 36000 with
                    // end 32400 sets the end to 36000.
                    if ((Entity.AttivitaCardEntity.StartDate.Date == Entity.AttivitaCardEntity.EndDate.Date) && (Entity.AttivitaCardEntity.EndHour < Entity.AttivitaCardEntity.StartHour))
                    {
                        Entity.AttivitaCardEntity.EndHour = Entity.AttivitaCardEntity.StartHour;
                    }
                    if ((Entity.AttivitaCardEntity.StartHour == 0) && (Entity.AttivitaCardEntity.EndHour == 0))
                        Entity.AttivitaCardEntity.AllDayEvent = true;

                    ImpostaAbilitazioneOraAttivita();
                    // The duration is recomputed after the clamp so later start changes keep the
                    // corrected length.
                    ImpostaDurataAppuntamento();
                    break;
                case "IdStatoAttivita":
                    // The closing state follows the chosen activity state: Chiusa when that state
                    // closes activities, InCorso otherwise or when no state is chosen.
                    if (Entity.AttivitaCardEntity.IdStatoAttivita != 0)
                    {
                        if (AlbeTorCRM.GetStatoAttivita(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.IdStatoAttivita).ChiudiAttivita)
                        {
                            Entity.AttivitaCardEntity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
                        }
                        else
                        {
                            Entity.AttivitaCardEntity.StatoChiusura = StatoChiusuraAttivitaOpportunita.InCorso;
                        }
                    }
                    else
                    {
                        Entity.AttivitaCardEntity.StatoChiusura = StatoChiusuraAttivitaOpportunita.InCorso;
                    }

                    break;
                case "StartDate":
                    // A start date after the end date pulls the end date forward to the start's
                    // date; the stored duration is not recomputed here.
                    if (Entity.AttivitaCardEntity.StartDate.Date > Entity.AttivitaCardEntity.EndDate.Date)
                    {
                        Entity.AttivitaCardEntity.EndDate = Entity.AttivitaCardEntity.StartDate.Date;
                    }

                    break;
                case "EndDate":
                    // The end date cannot move before the start date; the duration is then
                    // recomputed from the possibly corrected dates.
                    if (Entity.AttivitaCardEntity.EndDate.Date < Entity.AttivitaCardEntity.StartDate.Date)
                    {
                        Entity.AttivitaCardEntity.EndDate = Entity.AttivitaCardEntity.StartDate.Date;
                    }
                    ImpostaDurataAppuntamento();
                    break;
                case "Operatore":
                    if (!string.IsNullOrWhiteSpace(Entity.AttivitaCardEntity.Operatore))
                    {
                        // Copies the operator's schedule, and its calendar only when all-day hours
                        // come from the operator calendar; an empty operator clears both ids.
                        OperatoreCalendario valOperatore = AlbeTorCRM.GetOperatore(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.Operatore, false, true);
                        Entity.AttivitaCardEntity.ScheduleID = valOperatore.ScheduleID;
                        if (Entity.AttivitaCardEntity.GiornataInteraDaCalendarioOperatore)
                        {
                            Entity.AttivitaCardEntity.IdCalendarioOperatore = valOperatore.IdCalendario;
                        }
                        // The operator's default label replaces the current one only when labels
                        // come from the operator, and either the record is new or the default is
                        // not limited to new records. LabelID is looked up from that label.
                        if (((Entity.AttivitaCardEntity.EntityState == CardEntityState.Added) || (!Entity.AttivitaCardEntity.ImpostaEtichettaDefaultSoloNuovo)) && (Entity.AttivitaCardEntity.ImpostaEtichetteDaOperatore))
                        {
                            Entity.AttivitaCardEntity.Etichetta = valOperatore.Etichetta;
                            EtichettaAttivita valEtichetta = AlbeTorCRM.GetEtichettaAttivita(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.Etichetta);
                            Entity.AttivitaCardEntity.LabelID = valEtichetta.LabelID;
                        }

                    }
                    else
                    {
                        Entity.AttivitaCardEntity.ScheduleID = 0;
                        Entity.AttivitaCardEntity.IdCalendarioOperatore = 0;
                    }
                    break;
                case "Etichetta":
                    // LabelID always mirrors the chosen label code, and is 0 when the label is
                    // blank.
                    if (!string.IsNullOrWhiteSpace(Entity.AttivitaCardEntity.Etichetta))
                    {
                        EtichettaAttivita valEtichetta = AlbeTorCRM.GetEtichettaAttivita(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.Etichetta);
                        Entity.AttivitaCardEntity.LabelID = valEtichetta.LabelID;
                    }
                    else
                    {
                        Entity.AttivitaCardEntity.LabelID = 0;
                    }
                    break;
                case "IdAgente":
                    // For an activity on behalf of others, a valid agent with a schedule assigns
                    // its schedule and operator to the activity; other agents leave both
                    // unchanged.
                    if ((Entity.AttivitaCardEntity.IdAgente > 0) && Entity.AttivitaCardEntity.AttivitaPerAltri)
                    {
                        AnagraficaAgente valAnagrafica = AlbeTorCommon.GetAnagraficaAgente(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.IdAgente);
                        if (valAnagrafica.IsValid)
                        {
                            if (valAnagrafica.ScheduleID > 0)
                            {
                                Entity.AttivitaCardEntity.ScheduleID = valAnagrafica.ScheduleID;
                                Entity.AttivitaCardEntity.Operatore = valAnagrafica.Operatore;
                            }
                        }
                    }
                    break;
                case "TipoAnagrafica":
                    // Changing the contact type clears the contact code and every value that
                    // depends on the contact, then refreshes agent and opportunity editability.
                    Entity.AttivitaCardEntity.CodiceUnivoco = "";
                    Entity.AttivitaCardEntity.IdAnagrafica = 0;
                    Entity.AttivitaCardEntity.IdOpportunita = 0;
                    Entity.AttivitaCardEntity.IdAgente = 0;
                    ImpostaAbilitazioneAgente();
                    ImpostaAbilitazioneOpportunita();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Runs the base handling first, then Ok saves through the server and stores its result,
        /// Cancel clears the result, and Ricorrenze edits the recurrence rule.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Ok":
                    Entity.Result = mServerCommand.ExecuteAction("SalvaAttivita", Entity);
                    break;
                case "Cancel":
                    if (Entity!=null)
                        Entity.Result = null;
                    break;
                case "Ricorrenze":
                    // The recurrence dialog receives the current rule and the start date-time
                    // built from StartDate and StartHour.
                    RicorrenzeParamEntity valParam = new(Entity.AttivitaCardEntity.RecurrenceInfo, UtilityGestionale.AssegnaOrario(Entity.AttivitaCardEntity.StartDate.Date, Entity.AttivitaCardEntity.StartHour));
                    ResultEntity valRes = ClientCommand.ShowModal<ResultEntity>("RicorrenzeAttivitaCalendario", null, null, valParam);
                    // A null result leaves the recurrence unchanged; a returned rule sets Type to
                    // 1 when non-blank and 0 when blank.
                    if (valRes != null)
                    {
                        Entity.AttivitaCardEntity.RecurrenceInfo = valRes.Data["RecurrenceInfo"].ToString();
                        if (!string.IsNullOrWhiteSpace(Entity.AttivitaCardEntity.RecurrenceInfo))
                            Entity.AttivitaCardEntity.Type = 1;
                        else
                            Entity.AttivitaCardEntity.Type = 0;
                    }

                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Opportunities are limited to the current contact's id and type only when a contact is
        /// set; with IdAnagrafica 0 all opportunities are offered.
        /// </summary>
        private void Opportunita_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AttivitaCardEntity.IdAnagrafica != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, Entity.AttivitaCardEntity.IdAnagrafica));
                arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, Entity.AttivitaCardEntity.TipoAnagrafica));

            }
        }
        /// <summary>
        /// Only records flagged as calendar operators in PRDOperai are offered.
        /// </summary>
        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("OperatoreCalendario", "OperatoreCalendario", "PRDOperai", DataType.Boolean, Operator.Equal, true));
        }
        /// <summary>
        /// With validity dates enabled, agents are offered only if their end of validity is on or
        /// after the application date or is empty; the names in ForceWherePattern refer to the two
        /// parameters' first arguments, joined with OR.
        /// </summary>
        private void IdAgente_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
            }
        }
        /// <summary>
        /// With validity dates enabled, contacts must still be valid on the activity's start date
        /// or have no end of validity. The TipoAnagrafica name is added to the pattern only in the
        /// case where that parameter is also added, so pattern and parameters stay matched.
        /// </summary>
        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                if (Entity.AttivitaCardEntity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.Nessuno)
                {
                    arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla) AND TipoAnagrafica";
                }
                else
                    {
                    arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                }

                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDViewClientiLeadFornitori", DataType.Date, Operator.GreatEqual, Entity.AttivitaCardEntity.StartDate));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDViewClientiLeadFornitori", DataType.Date, Operator.Equal, null));
            }

            // This type filter applies whether or not validity dates are enabled, as long as a
            // type is chosen.
            if (Entity.AttivitaCardEntity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDViewClientiLeadFornitori", DataType.Int, Operator.Equal, Entity.AttivitaCardEntity.TipoAnagrafica));
            }

        }
        #region Internal implementation        
        /// <summary>
        /// Passes the start date-time and the stored duration, truncated to whole seconds, to
        /// AssegnaOrario, then splits the returned value into EndDate and EndHour; a returned 17:30
        /// gives EndHour 17*3600 + 30*60 = 63000.
        /// </summary>
        private void ImpostaOraFineAttivita()
        {
            DateTime valData = UtilityGestionale.AssegnaOrario(UtilityGestionale.AssegnaOrario(Entity.AttivitaCardEntity.StartDate.Date, Entity.AttivitaCardEntity.StartHour), (int)mSecondiDurataAppuntamento);
            Entity.AttivitaCardEntity.EndDate = valData.Date;
            Entity.AttivitaCardEntity.EndHour = valData.Hour * 3600 + valData.Minute * 60;
        }
        /// <summary>
        /// Duration in seconds from start to end date-time: 09:00 to 10:30 on the same day gives
        /// 37800 - 32400 = 5400.
        /// </summary>
        private void ImpostaDurataAppuntamento()
        {
            DateTime valDataInizio = UtilityGestionale.AssegnaOrario(Entity.AttivitaCardEntity.StartDate.Date, Entity.AttivitaCardEntity.StartHour);
            DateTime valDataFine = UtilityGestionale.AssegnaOrario(Entity.AttivitaCardEntity.EndDate.Date, Entity.AttivitaCardEntity.EndHour);
            mSecondiDurataAppuntamento = valDataFine.Subtract(valDataInizio).TotalSeconds;
        }
        /// <summary>
        /// Location is address and city separated by a space, such as "Via Roma 1 Milano"; leads
        /// and customers use their own lookups, and every other type uses the general contact
        /// record.
        /// </summary>
        private void LeggiDefaultAnagrafica()
        {
            if (Entity.AttivitaCardEntity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
            {
                AnagraficaLeads valAnaLead;
                valAnaLead = AlbeTorCommon.GetAnagraficaLeads(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.IdAnagrafica);
                Entity.AttivitaCardEntity.Location = valAnaLead.Indirizzo + " " + valAnaLead.Citta;
            }
            else if (Entity.AttivitaCardEntity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente)
            {
                AnagraficaCliente valAnaCli;
                valAnaCli = AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.IdAnagrafica);
                Entity.AttivitaCardEntity.Location = valAnaCli.Indirizzo + " " + valAnaCli.Citta;

            }
            else
            {
                Anagrafica valAnaFor;
                valAnaFor = AlbeTorCommon.GetAnagrafica(mServerCommand.AlbeTor, Entity.AttivitaCardEntity.IdAnagrafica);
                Entity.AttivitaCardEntity.Location = valAnaFor.Indirizzo + " " + valAnaFor.Citta;
            }
        }
        /// <summary>
        /// Reminder and busy status can be edited only for activities shown on the calendar.
        /// </summary>
        private void ImpostaAbilitazioneAttivitaCalendario()
        {
            if (Entity.AttivitaCardEntity.AttivitaCalendario)
            {
                Reminder.IsReadOnly = false;
                BusyStatus.IsReadOnly = false;
            }
            else
            {
                Reminder.IsReadOnly = true;
                BusyStatus.IsReadOnly = true;
            }

        }
        /// <summary>
        /// The operator can be chosen only for activities on behalf of others; otherwise the field
        /// is read-only.
        /// </summary>
        private void ImpostaAbilitazioneOperatore()
        {
            if (Entity.AttivitaCardEntity.AttivitaPerAltri)
                Operatore.IsReadOnly = false;
            else
                Operatore.IsReadOnly = true;

        }
        /// <summary>
        /// Hours are read-only for all-day events, whose hours are set by the all-day handling.
        /// </summary>
        private void ImpostaAbilitazioneOraAttivita()
        {
            if (Entity.AttivitaCardEntity.AllDayEvent)
            {
                OraAttivita.IsReadOnly = true;
            }
            else
            {
                OraAttivita.IsReadOnly = false;
            }
        }
        /// <summary>
        /// The contact, its type and the agent are locked when the contact is fixed or the activity
        /// is linked to a document or a ticket.
        /// </summary>
        private void ImpostaAbilitazioneAnagrafica()
        {
            if (mDaAnagrafica || Entity.AttivitaCardEntity.IdDocumento != 0 || Entity.AttivitaCardEntity.IdTicket != 0)
            {
                IdAnagrafica.IsReadOnly = true;
                TipologiaAnagrafica.IsReadOnly = true;
                IdAgente.IsReadOnly = true;
            }
            else
            {
                IdAnagrafica.IsReadOnly = false;
                TipologiaAnagrafica.IsReadOnly = false;
                IdAgente.IsReadOnly = false;
            }
        }
        /// <summary>
        /// Suppliers have no opportunities, so the field is read-only for type Fornitore.
        /// </summary>
        private void ImpostaAbilitazioneOpportunita()
        {
            if (Entity.AttivitaCardEntity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Fornitore)
                Opportunita.IsReadOnly = true;
            else
                Opportunita.IsReadOnly = false;
        }
        /// <summary>
        /// No agent applies to suppliers or to a missing contact type; for other types the agent
        /// follows the same lock as the contact.
        /// </summary>
        private void ImpostaAbilitazioneAgente()
        {
            if ((Entity.AttivitaCardEntity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Fornitore) || (Entity.AttivitaCardEntity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno))
                IdAgente.IsReadOnly = true;
            else
            {
                if (mDaAnagrafica || Entity.AttivitaCardEntity.IdDocumento != 0 || Entity.AttivitaCardEntity.IdTicket != 0)
                {
                    IdAgente.IsReadOnly = true;
                }
                else
                {
                    IdAgente.IsReadOnly = false;
                }
            }
        }
        #endregion
    }
}
