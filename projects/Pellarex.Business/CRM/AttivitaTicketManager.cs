/*
 * Drives a modal form that creates or edits an activity tied to a ticket. OnInit binds each lookup
 * control to its view and attaches browser filters; the filters read the entity's current group or
 * product type, so the operator lists narrow to whichever group is chosen at the moment the
 * browser opens. OnDataChanged reacts to each edited property. Picking an operator pulls that
 * operator's group from the server, and picking a group clears the operator. A precompilation
 * template fills state, type, code, assignment and texts. Date and time edits keep the end from
 * falling before the start. Whether the calendar is editable depends on the activity code and on
 * IsModifica. On Ok the end date is set and the entity becomes the modal result.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.CRM;

namespace Pellarex.CRM;

public class AttivitaTicketManager : UIManagerBase
{
    /// <summary>
    /// Created in OnInit; its AlbeTor is used for every server lookup in OnDataChanged.
    /// </summary>
    protected ModalCommand mServerCommand;

    public AttivitaTicketManager()
        : base()
    {
    }


    #region Properties

    public AttivitaTicketEntity Entity
    {
        get { return (AttivitaTicketEntity)this.mEntity; }
    }

    public CodeControlDescriptor Operatore { get; protected set; }

    public CodeControlDescriptor Gruppo { get; protected set; }

    public CodeControlDescriptor OperatoreAssegnazione { get; protected set; }

    public CodeControlDescriptor GruppoAssegnazione { get; protected set; }

    public CodeControlDescriptor StatoTicket { get; protected set; }

    public CodeControlDescriptor TipologiaTicket { get; protected set; }

    public CodeControlDescriptor CodiceAttivitaTicket { get; protected set; }

    public CodeControlDescriptor Precompilazione { get; protected set; }

    public ControlDescriptor Calendario { get; protected set; }

    public ControlDescriptor OraAttivita { get; protected set; }

    #endregion

    public override void OnInit()
    {
        this.mServerCommand = this.CreateCommand<ModalCommand>();

        this.Operatore.ViewName = ViewNames.OperatoriCalendario;
        // The filter is evaluated when the browser opens, so it uses GruppoCRM as it stands at
        // that moment.
        this.Operatore.BrowserFilter = Operatore_BrowserFilter;
        
        this.Gruppo.ViewName = ViewNames.GruppiCRM;
        
        this.OperatoreAssegnazione.ViewName = ViewNames.OperatoriCalendario;
        this.OperatoreAssegnazione.BrowserFilter = OperatoreAssegnazione_BrowserFilter;

        this.GruppoAssegnazione.ViewName = ViewNames.GruppiCRM;
        
        this.StatoTicket.ViewName = ViewNames.StatiTicket;
        
        this.TipologiaTicket.ViewName = ViewNames.TipologieTicket;
        this.TipologiaTicket.BrowserFilter = this.TipologiaTicket_BrowserFilter;

        this.CodiceAttivitaTicket.ViewName = ViewNames.CodiciAttivitaTicket;
                
        this.Precompilazione.ViewName = ViewNames.PrecompilazioneAttivitaTicket;
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();

        // Operator and group can only be edited when AbilitazioneGruppoOperatore is set.
        this.Operatore.IsReadOnly = !this.Entity.AbilitazioneGruppoOperatore;
        this.Gruppo.IsReadOnly = !this.Entity.AbilitazioneGruppoOperatore;
        // The calendar stays locked in edit mode even when the activity is a calendar activity.
        this.Calendario.IsReadOnly = !this.Entity.AttivitaCalendario || this.Entity.IsModifica;

        // The time fields are locked when the activity lasts all day.
        ImpostaAbilitazioneOraAttivita();
    }

    private void TipologiaTicket_BrowserFilter(BrowserFilterArg arg)
    {
        if (!string.IsNullOrWhiteSpace(this.Entity.TipologiaProdotto))
        {
            // The pattern combines the three parameters added below by name with OR. For product
            // type "X", ticket types with code "X", a null code or an empty code are all listed.
            // The names must match the DataParameter names.
            arg.Filters.ForceWherePattern = "(TipologiaProdotto OR TipologiaProdottoNulla OR TipologiaProdottoVuota) ";
            arg.Filters.Add(new DataParameter("TipologiaProdotto", "CodTipologiaProdotto", "CRMTipologiaTicket", DataType.String, Operator.Equal, this.Entity.TipologiaProdotto));
            arg.Filters.Add(new DataParameter("TipologiaProdottoNulla", "CodTipologiaProdotto", "CRMTipologiaTicket", DataType.String, Operator.Equal, null));
            arg.Filters.Add(new DataParameter("TipologiaProdottoVuota", "CodTipologiaProdotto", "CRMTipologiaTicket", DataType.String, Operator.Equal, ""));
        }
    }

    private void OperatoreAssegnazione_BrowserFilter(BrowserFilterArg arg)
    {
        // With no assignment group chosen, no filter is added and every calendar operator is
        // offered.
        if (!string.IsNullOrWhiteSpace(this.Entity.GruppoCRMAssegnazione))
        {
            arg.Filters.Add(new DataParameter("GruppoCrm", "GruppoCrm", "PRDOperai", DataType.String, Operator.Equal, this.Entity.GruppoCRMAssegnazione));
        }
    }

    private void Operatore_BrowserFilter(BrowserFilterArg arg)
    {
        if (!string.IsNullOrWhiteSpace(this.Entity.GruppoCRM))
        {
            arg.Filters.Add(new DataParameter("GruppoCrm", "GruppoCrm", "PRDOperai", DataType.String, Operator.Equal, this.Entity.GruppoCRM));
        }
    }

    protected override bool OnAllowAction(string action)
    {
        // No rule of its own; every action follows the base.
        return base.OnAllowAction(action);
    }

    protected override void OnAction(string action)
    {
        base.OnAction(action);

        switch (action)
        {
            case ActionCmdNames.Ok:
                // The end date is worked out before the entity is handed back as the result.
                this.Entity.ImpostaDataFineAttivita();
                (Entity as AbstractModalEntity).Result = this.Entity;
                break;
        }
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
        base.OnDataChanged(e);

        switch (e.Property)
        {
            case "Precompilazione":
                if (!string.IsNullOrWhiteSpace(this.Entity.Precompilazione))
                {
                    // The template is read from the server by its code. An invalid template leaves
                    // every field untouched.
                    PrecompilazioneAttivitaTicket precompilazione = AlbeTorCRM.GetPrecompilazioneAttivitaTicket(this.mServerCommand.AlbeTor, this.Entity.Precompilazione);
                    if (precompilazione.IsValid)
                    {
                        this.Entity.IdStatoTicket = precompilazione.IdStatoTicket;
                        this.Entity.DescrizioneStatoTicket = precompilazione.DescrizioneStatoTicket;

                        this.Entity.TipologiaTicket = precompilazione.TipologiaTicket;
                        this.Entity.DescrizioneTipologiaTicket = precompilazione.DescrizioneTipologiaTicket;

                        this.Entity.CodiceAttivitaTicket = precompilazione.CodiceAttivitaTicket;
                        if (!string.IsNullOrWhiteSpace(this.Entity.CodiceAttivitaTicket))
                        {
                            // Same calendar and location rule as the CodiceAttivitaTicket case
                            // below, applied to the code the template brings.
                            CodiceAttivitaTicket codice = AlbeTorCRM.GetCodiceAttivitaTicket(this.mServerCommand.AlbeTor, this.Entity.CodiceAttivitaTicket);
                            if (codice.IsValid)
                            {
                                this.Calendario.IsReadOnly = (!codice.GeneraAttivitaCalendario || this.Entity.IsModifica);
                                // The customer address is only a default; a location already typed
                                // in is kept.
                                if (string.IsNullOrWhiteSpace(Entity.Location))
                                    Entity.Location = this.Entity.IndirizzoCliente;
                            }
                            else
                                this.Calendario.IsReadOnly = true;
                        }
                        else
                            this.Calendario.IsReadOnly = true;

                        this.Entity.DescrizioneCodiceAttivitaTicket = precompilazione.DescrizioneCodiceAttivitaTicket;

                        //verifico se l'assegnazione attivita deve ricadere sull'utnte che conferma il ticket
                        if (precompilazione.AssegnaAttivitaAMeStesso == true)
                        {
                            // The current user's operator record supplies both the assignment
                            // group and the operator. If that record is invalid, the assignment
                            // fields keep their earlier values.
                            OperatoreCalendario opCalendario = AlbeTorCRM.GetOperatore(this.mServerCommand.AlbeTor, UserContext.Current.User, true, false);
                            if (opCalendario.IsValid)
                            {
                                this.Entity.GruppoCRMAssegnazione = opCalendario.GruppoCRM;
                                if (!string.IsNullOrWhiteSpace(this.Entity.GruppoCRMAssegnazione))
                                {
                                    GruppoCRM gruppo = AlbeTorCRM.GetGruppoCRM(this.mServerCommand.AlbeTor, this.Entity.GruppoCRMAssegnazione);
                                    // When the group lookup fails, the group code is set but its
                                    // description keeps its old text.
                                    if (gruppo.IsValid)
                                    {
                                        this.Entity.DescrizioneGruppoCRMAssegnazione = gruppo.Descrizione;
                                    }
                                }

                                this.Entity.OperatoreAssegnazione = opCalendario.Operatore;
                                this.Entity.DescrizioneOperatoreAssegnazione = opCalendario.Descrizione;                                    
                            }
                        }
                        else
                        {
                            // Without self-assignment, group and operator come straight from the
                            // template, including empty values.
                            this.Entity.GruppoCRMAssegnazione = precompilazione.GruppoCRMAssegnazione;
                            this.Entity.DescrizioneGruppoCRMAssegnazione = precompilazione.DescrizioneGruppoCRMAssegnazione;

                            this.Entity.OperatoreAssegnazione = precompilazione.OperatoreAssegnazione;
                            this.Entity.DescrizioneOperatoreAssegnazione = precompilazione.DescrizioneOperatoreAssegnazione;
                        }

                        //riporto la logica già presente nel ticket (TKT)
                        this.Entity.TestoAttivitaInRispostaTicket = precompilazione.TestoAttivitaInRispostaTicket;
                        this.Entity.TestoDomandaTicketInAttivita = precompilazione.TestoDomandaTicketInAttivita;

                        // When the flag is set, the ticket text is kept and the template note is
                        // appended. For example, ticket text "A" and note "B" give "A\n
                        // -----------\nB". Otherwise the note alone replaces the description.
                        if (this.Entity.TestoDomandaTicketInAttivita == true)
                        {
                            this.Entity.DescrizioneAttivita = this.Entity.DescrizioneTicket;
                            if (!string.IsNullOrWhiteSpace(precompilazione.Note))
                                this.Entity.DescrizioneAttivita += "\n -----------\n" + precompilazione.Note;
                        }
                        else
                            this.Entity.DescrizioneAttivita = precompilazione.Note;

                        // The template answer is appended after any answer already present; with
                        // no existing answer it simply becomes the answer.
                        if (!string.IsNullOrWhiteSpace(precompilazione.NoteRisposta))
                        {
                            //vado in appendice la risposta inserita sul Ticket prima
                            if (!string.IsNullOrWhiteSpace(this.Entity.DescrizioneRisposta))
                                this.Entity.DescrizioneRisposta += "\n -----------\n" + precompilazione.NoteRisposta;
                            else                                    
                                this.Entity.DescrizioneRisposta = precompilazione.NoteRisposta;
                        }
                    }
                }

                break;

            case "Operatore":
                if (!string.IsNullOrWhiteSpace(this.Entity.Operatore))
                {
                    // The description comes from the control's last browser result rather than
                    // from a server lookup.
                    this.Entity.DescrizioneOperatore = this.Operatore.LastBrowserResult.Description;

                    // The operator's own group overwrites GruppoCRM, so the pair stays consistent.
                    // When that group is empty, the old group description is left as it was.
                    OperatoreCalendario op = AlbeTorCRM.GetOperatore(this.mServerCommand.AlbeTor, this.Entity.Operatore, false, false);
                    this.Entity.GruppoCRM = op.GruppoCRM;
                    if (!string.IsNullOrWhiteSpace(this.Entity.GruppoCRM))
                    {
                        GruppoCRM gruppo = AlbeTorCRM.GetGruppoCRM(this.mServerCommand.AlbeTor, this.Entity.GruppoCRM);
                        if (gruppo.IsValid)
                        {
                            this.Entity.DescrizioneGruppoCRM = gruppo.Descrizione;
                        }
                    }
                }
                else
                    this.Entity.DescrizioneOperatore = string.Empty;
                break;

            case "GruppoCRM":
                if (!string.IsNullOrWhiteSpace(this.Entity.GruppoCRM))
                {
                    this.Entity.DescrizioneGruppoCRM = this.Gruppo.LastBrowserResult.Description;
                }
                else
                    this.Entity.DescrizioneGruppoCRM = string.Empty;

                // Changing the group always clears the operator, even when the group is cleared,
                // because the operator filter depends on the group.
                this.Entity.Operatore = string.Empty;
                this.Entity.DescrizioneOperatore = string.Empty;

                break;

            case "OperatoreAssegnazione":
                if (!string.IsNullOrWhiteSpace(this.Entity.OperatoreAssegnazione))
                {
                    this.Entity.DescrizioneOperatoreAssegnazione = this.OperatoreAssegnazione.LastBrowserResult.Description;

                    OperatoreCalendario op = AlbeTorCRM.GetOperatore(this.mServerCommand.AlbeTor, this.Entity.OperatoreAssegnazione, false, false);
                    this.Entity.GruppoCRMAssegnazione = op.GruppoCRM;
                    if (!string.IsNullOrWhiteSpace(this.Entity.GruppoCRMAssegnazione))
                    {
                        GruppoCRM gruppo = AlbeTorCRM.GetGruppoCRM(this.mServerCommand.AlbeTor, this.Entity.GruppoCRMAssegnazione);
                        if (gruppo.IsValid)
                        {
                            this.Entity.DescrizioneGruppoCRMAssegnazione = gruppo.Descrizione;
                        }
                    }
                }
                else
                    this.Entity.DescrizioneOperatoreAssegnazione = string.Empty;
                break;

            case "GruppoCRMAssegnazione":
                if (!string.IsNullOrWhiteSpace(this.Entity.GruppoCRMAssegnazione))
                {
                    this.Entity.DescrizioneGruppoCRMAssegnazione = this.GruppoAssegnazione.LastBrowserResult.Description;
                }
                else
                    this.Entity.DescrizioneGruppoCRMAssegnazione = string.Empty;

                this.Entity.OperatoreAssegnazione = string.Empty;
                this.Entity.DescrizioneOperatoreAssegnazione = string.Empty;

                break;

            case "IdStatoTicket":
                // A state id of 0 means no state, so the description is cleared.
                if (this.Entity.IdStatoTicket != 0)
                {
                    this.Entity.DescrizioneStatoTicket = this.StatoTicket.LastBrowserResult.Description;
                }
                else
                    this.Entity.DescrizioneStatoTicket = string.Empty;
                break;

            case "TipologiaTicket":
                if (!string.IsNullOrWhiteSpace(this.Entity.TipologiaTicket))
                {
                    this.Entity.DescrizioneTipologiaTicket = this.TipologiaTicket.LastBrowserResult.Description;
                }
                else
                    this.Entity.DescrizioneTipologiaTicket = string.Empty;
                break;

            case "CodiceAttivitaTicket":
                if (!string.IsNullOrWhiteSpace(this.Entity.CodiceAttivitaTicket))
                {
                    this.Entity.DescrizioneCodiceAttivitaTicket = this.CodiceAttivitaTicket.LastBrowserResult.Description;

                    CodiceAttivitaTicket codice = AlbeTorCRM.GetCodiceAttivitaTicket(this.mServerCommand.AlbeTor, this.Entity.CodiceAttivitaTicket);
                    if (codice.IsValid)
                    {
                        // Calendar editing needs a code that generates calendar activities, and
                        // the form must not be in edit mode. An unknown or empty code locks the
                        // calendar.
                        this.Calendario.IsReadOnly = (!codice.GeneraAttivitaCalendario || this.Entity.IsModifica);
                        if (string.IsNullOrWhiteSpace(Entity.Location))
                            Entity.Location = this.Entity.IndirizzoCliente;
                    }
                    else
                        this.Calendario.IsReadOnly = true;
                }
                else
                {
                    this.Entity.DescrizioneCodiceAttivitaTicket = string.Empty;
                    this.Calendario.IsReadOnly = true;
                }
                break;

            case "DataInizio":
                // Only the date parts are compared. For example, a start on the 10th and an end on
                // the 8th move the end to the 10th and copy the start time.
                if (this.Entity.DataInizio.Date > this.Entity.DataFine.Date)
                {
                    this.Entity.DataFine = this.Entity.DataInizio.Date;
                    this.Entity.OraFine = this.Entity.OraInizio;
                }
                break;

            case "DataFine":
                // Same correction as for DataInizio, triggered from the end side, so the end is
                // never left before the start.
                if (this.Entity.DataFine.Date < this.Entity.DataInizio.Date)
                {
                    this.Entity.DataFine = this.Entity.DataInizio.Date;
                    this.Entity.OraFine = this.Entity.OraInizio;
                }
                break;

            case "OraInizio":
                // Times are only compared when both dates fall on the same day; on different days
                // any times are accepted.
                if (this.Entity.DataInizio.Date == this.Entity.DataFine.Date)
                {
                    if (this.Entity.OraInizio > this.Entity.OraFine)
                    {
                        this.Entity.OraFine = this.Entity.OraInizio;
                    }
                }
                break;

            case "OraFine":
                if (this.Entity.DataInizio.Date == this.Entity.DataFine.Date)
                {
                    if (this.Entity.OraFine < this.Entity.OraInizio)
                    {
                        this.Entity.OraFine = this.Entity.OraInizio;
                    }
                }
                break;

            case "AllDayEvent":
                ImpostaAbilitazioneOraAttivita();

                if (this.Entity.AllDayEvent)
                {
                    // All-day activities carry zero for both times.
                    this.Entity.OraInizio = 0;
                    this.Entity.OraFine = 0;
                }
                else
                {
                    // Times are seconds since midnight. At 14:20 the start is 14*3600+20*60 =
                    // 51600 and the end is 14*3600+50*60 = 53400. At 14:45 the end is
                    // 14*3600+75*60 = 54900, which is 15:15, because the extra minutes carry into
                    // the hour through plain arithmetic.
                    this.Entity.OraInizio = DateTime.Now.Hour * 60 * 60 + DateTime.Now.Minute * 60;
                    this.Entity.OraFine = DateTime.Now.Hour * 60 * 60 + (DateTime.Now.Minute + 30) * 60;
                }

                break;
        }
    }

    /// <summary>
    /// Called from OnDataLoaded and from the AllDayEvent change, so the lock follows the flag both
    /// on load and on edit.
    /// </summary>
    private void ImpostaAbilitazioneOraAttivita()
    {
        if (this.Entity.AllDayEvent)
            this.OraAttivita.IsReadOnly = true;
        else
            this.OraAttivita.IsReadOnly = false;
    }
}
