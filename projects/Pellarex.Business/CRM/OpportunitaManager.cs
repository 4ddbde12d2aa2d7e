/*
 * Drives the editing card for a sales opportunity, with a header naming a customer or lead, a
 * pipeline state, a currency and a document property, and a grid of priced lines. OnInit wires
 * lookups, modals and grid hooks to the server command that every later lookup uses. OnDataLoaded
 * sets read-only flags, formats and lookup views from the loaded record. Header edits come through
 * OnDataChanged and line edits through OnDataSlaveChanged, which fill derived values and then
 * recompute the row totals, any linked gift row and the document totals, in that order. Actions
 * such as turning the opportunity into an offer are gated by OnAllowAction and OnBeforeAction and
 * run in OnAction.
 */
using Pellarex.Vendite;
using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;
using Pellarex.Magazzino;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.CRM
{
    /// <summary>
    /// Card manager for OpportunitaEntity; the base class calls its OnInit, OnDataLoaded,
    /// OnDataChanged, OnDataSlaveChanged, OnAllowAction, OnBeforeAction and OnAction overrides, and
    /// the grid and lookup delegates set in OnInit.
    /// </summary>
    public class OpportunitaManager : UIManagerBase
    {
        /// <summary>
        /// Server-side command made in OnInit. Its AlbeTor is passed to every AlbeTorCommon and
        /// AlbeTorCRM lookup here, and its GetEntity fetches the inputs for the price, discount and
        /// item monitor views, so none of these can run before OnInit.
        /// </summary>
        protected CardCommand mServerCommand;

        public OpportunitaManager() { }

        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; the "as" cast yields null if the
        /// loaded entity is not an OpportunitaEntity, and every handler below dereferences it
        /// directly.
        /// </summary>
        public new OpportunitaEntity Entity
        {
            get => this.mEntity as OpportunitaEntity;
        }

        #region Control

        /// <summary>
        /// Customer or lead lookup; its browser list is narrowed by IdAnagrafica_BrowserFilter, and
        /// its value feeds the CodiceUnivoco handling in OnDataChanged.
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Opportunity state lookup; its ViewName switches between the plain state list and the
        /// per-pipeline state rows whenever IdPipeline is loaded or changed.
        /// </summary>
        public CodeControlDescriptor StatoOpportunita { get; protected set; }

        /// <summary>
        /// Closing status; made read-only in OnInit, so it is only set by code when the state
        /// changes or after the offer conversion.
        /// </summary>
        public ControlDescriptor StatoChiusura { get; protected set; }

        /// <summary>
        /// Closing date and actual revenue below are editable only while the opportunity is not
        /// open, as set by AbilitaDataChiusura.
        /// </summary>
        public ControlDescriptor DataChiusura { get; protected set; }

        public ControlDescriptor RicavoEffettivo { get; protected set; }

        /// <summary>
        /// Document property lookup; it stays editable only while the grid has no rows, because
        /// each line's price and discount lookups pass Entity.CodiceProprieta.
        /// </summary>
        public CodeControlDescriptor CodProprieta { get; protected set; }

        #endregion

        #region Dettagli Control

        /// <summary>
        /// Line grid; its hooks are BeforeDataEdit (what may be edited), AfterDelete (linked rows
        /// and totals) and CurrentPositionChanged (which product list the article lookup shows).
        /// </summary>
        public GridControlDescriptor RigheOpportunita { get; protected set; }

        /// <summary>
        /// Row type combo; ImpostaTipoRiga decides which row types are hidden from it on each load.
        /// </summary>
        public GraphicComboControlDescriptor RigheOpportunita_TipoRiga { get; protected set; }

        /// <summary>
        /// Article lookup for the current row; ImpostaViewNameProdotto swaps its ViewName to match
        /// the row type.
        /// </summary>
        public CodeControlDescriptor RigheOpportunita_Articolo { get; protected set; }

        /// <summary>
        /// Modal for the unit price and, below, the modal for the discounts; both build their input
        /// in a BeforeOpen handler, which also picks the ItemName for the row type.
        /// </summary>
        public ModalControlDescriptor RigheOpportunita_ValoreUnitario { get; protected set; }

        public ModalControlDescriptor RigheOpportunita_Sconti { get; protected set; }

        #endregion

        #region Tab

        /// <summary>
        /// Pipeline lookup; changing it clears the opportunity state so that a state from another
        /// pipeline is not kept.
        /// </summary>
        public CodeControlDescriptor IdPipeline { get; protected set; }

        public CodeControlDescriptor IdAgente { get; protected set; }

        public CodeControlDescriptor Operatore { get; protected set; }

        /// <summary>
        /// Opportunity category lookup, then the customer type combo, from which OnInit hides the
        /// bank and supplier choices.
        /// </summary>
        public CodeControlDescriptor TipologiaOpportunita { get; protected set; }

        public ComboControlDescriptor TipologiaAnagrafica { get; protected set; }
        #endregion






        /// <summary>
        /// Configures each control once: views, browser filters and modal hooks. Both modals have
        /// ModalValidation turned off, and their ItemName set here is only a default that the
        /// BeforeOpen handlers overwrite before each opening.
        /// </summary>
        public override void OnInit()
        {
            // Must be created first: the data handlers and lookups below all use its AlbeTor.
            this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.CardCommand>();

            // Starting view for the state lookup; OnDataLoaded replaces it with the per-pipeline
            // view when the record has a pipeline.
            StatoOpportunita.ViewName = "StatiOpportunita";
            StatoOpportunita.BrowserFilter = StatoOpportunita_BrowserFilter;

            this.IdAnagrafica.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
            this.IdAnagrafica.BrowserFilter = this.IdAnagrafica_BrowserFilter;
            IdAnagrafica.ViewName = "ClientiFornitoriLead";

            // Closing status is never typed by the user; it follows the chosen state in
            // OnDataChanged or the result of the conversion.
            StatoChiusura.IsReadOnly = true;

            CodProprieta.ViewName = "ProprietaOfferteDiVendita";
            CodProprieta.BrowserFilter = this.CodProprieta_BrowserFilter;

            RigheOpportunita.BeforeDataEdit = this.RigheOpportunita_BeforeDataEdit;
            RigheOpportunita.AfterDelete = this.RigheOpportunita_AfterDelete;

            this.RigheOpportunita_ValoreUnitario.BeforeOpen = this.RigheOpportunita_ValoreUnitario_BeforeOpen;
            this.RigheOpportunita_ValoreUnitario.ModalValidation = false;
            this.RigheOpportunita_ValoreUnitario.ItemName = "PrezziArticolo";

            this.RigheOpportunita_Sconti.BeforeOpen = this.RigheOpportunita_Sconti_BeforeOpen;
            this.RigheOpportunita_Sconti.ModalValidation = false;
            this.RigheOpportunita_Sconti.ItemName = "ScontiArticolo";

            this.RigheOpportunita_Articolo.ViewName = "AnagraficaArticoliServizi";
            this.RigheOpportunita_Articolo.BrowserFilter = this.RigheOpportunita_Articolo_BrowserFilter;

            // Each move to another grid row sets the article lookup view from that row's type, so
            // the lookup always matches the row being edited.
            this.RigheOpportunita.CurrentPositionChanged = this.RigheOpportunita_CurrentPositionChanged;

            this.IdPipeline.ViewName = "Pipeline";

            // Banks and suppliers are hidden from the customer type combo;
            // IdAnagrafica_BrowserFilter also leaves suppliers out when the type is the combined
            // customers/suppliers value.
            this.TipologiaAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.Banca);
            this.TipologiaAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.Fornitore);

            this.IdAgente.ViewName = "AnagraficaAgenti";
            this.IdAgente.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
            this.IdAgente.BrowserFilter = this.IdAgente_BrowserFilter;
            this.Operatore.ViewName = "OperatoriCalendario";
            this.Operatore.BrowserFilter = this.Operatore_BrowserFilter;

            this.TipologiaOpportunita.ViewName = "TipologieOpportunita";
        }

        /// <summary>
        /// Runs after each load and sets the view state derived from the record. The format for
        /// ValoreUnitario is first reset to the user's default and then, through ImpostaCambio,
        /// overridden by the document currency when one is set, so these two steps must stay in
        /// this order.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // With a pipeline, states are chosen from the rows of that pipeline, and
            // StatoOpportunita_BrowserFilter filters them by IdPipeline; without one, the general
            // state list is used.
            if(this.Entity.IdPipeline != 0)
            {
                this.StatoOpportunita.ViewName = "StatiOpportunitaRighe";
            }
            else
            {
                this.StatoOpportunita.ViewName = "StatiOpportunita";
            }

            this.FormatInfoList["ValoreUnitario"] = UserContext.Current.FormatInfoList["ValoreUnitario"];

            this.AbilitaDataChiusura();
            this.ImpostaTipoRiga();
            ImpostaCambio();

            // Locks the property as soon as the record has rows, and unlocks it only when it has
            // none; OnDataSlaveChanged and the AfterDelete hook keep this rule while rows are
            // edited.
            if (this.Entity.RigheOpportunita.Count == 0)
            {
                this.CodProprieta.IsReadOnly = false;
            }
            else
            {
                this.CodProprieta.IsReadOnly = true;
            }

            // Discount columns and operator editability depend on per-record settings
            // (NumeroSconti, AttivitaPerAltri), so they are worked out again on every load.
            this.ImpostaVisibilitaColonneDocumento();

            this.ImpostaAbilitazioneOperatore();
        }

        /// <summary>
        /// Reacts to one changed header property at a time, after the base handling, by filling the
        /// values that depend on it.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "CodiceUnivoco":
                    this.OnDataChanged_CodiceUnivoco();
                    break;
                // Keeps the end date no earlier than the start. Example: start moved to the 20th
                // while the end is the 15th, so the end becomes the 20th at midnight; moving the
                // start to the 10th leaves an end of the 15th alone.
                case "DataInizio":
                    if(this.Entity.DataInizio.Date > this.Entity.DataFine.Date)
                    {
                        this.Entity.DataFine = this.Entity.DataInizio.Date;
                    }
                    break;
                // An end date set before the start is not rejected but reset to the start date, so
                // the period is never negative.
                case "DataFine":
                    if (this.Entity.DataFine.Date < this.Entity.DataInizio.Date)
                    {
                        this.Entity.DataFine = this.Entity.DataInizio.Date;
                    }
                    break;
                // A non-zero state is read from the server and copies its closing probability. A
                // state that closes the opportunity marks it closed today with the state's success
                // flag, and copies the expected revenue into the actual revenue when the state
                // asks for it; any other state, or state 0, reopens it with a null closing date
                // and no success.
                case "IdStatoOpportunita":
                    if(this.Entity.IdStatoOpportunita != 0)
                    {
                        StatoOpportunita stato = AlbeTorCRM.GetStatoOpportunita(this.mServerCommand.AlbeTor, this.Entity.IdStatoOpportunita);
                        this.Entity.ProbabilitaChiusura = stato.ProbabilitaChiusura;

                        if (stato.ChiudiOpportunita)
                        {
                            this.Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
                            this.Entity.DataChiusura = UserContext.Current.DataApplicazione.Date;
                            this.Entity.ChiusaConSuccesso = stato.ChiusaConSuccesso;

                            if (stato.AggiornaRicavoEffettivo)
                            {
                                this.Entity.RicavoEffettivo = this.Entity.Ricavo;
                            }
                        }
                        else
                        {
                            this.Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
                            this.Entity.DataChiusura = DBHelper.NullDateValue;
                            this.Entity.ChiusaConSuccesso = false;
                        }
                    }
                    else
                    {
                        this.Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
                        this.Entity.DataChiusura = DBHelper.NullDateValue;
                        this.Entity.ChiusaConSuccesso = false;
                    }

                    // Run after both branches so the closing date and actual revenue fields lock
                    // or unlock with the new closing status.
                    this.AbilitaDataChiusura();
                    break;
                // A blank currency falls back to the base currency. The base currency takes the
                // default rate from GetCambio with no arguments; any other currency takes its rate
                // as of the opportunity start date. SetCambio stores it, and ImpostaCambio then
                // reformats the amounts.
                case "Divisa":
                    Cambio cambio;
                    if (string.IsNullOrWhiteSpace(this.Entity.Divisa))
                    {
                        this.Entity.Divisa = this.Entity.ValutaBase.Divisa;
                    }

                    if (this.Entity.Divisa == this.Entity.ValutaBase.Divisa)
                    {
                        cambio = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor);
                    }
                    else
                    {
                        cambio = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor, this.Entity.Divisa, this.Entity.DataInizio);
                    }

                    this.Entity.SetCambio(cambio);
                    ImpostaCambio();
                    break;
                // The property of the active cycle decides whether unit prices are entered with
                // VAT included; a blank property leaves ValoreUnitarioIvato as it was.
                case "CodiceProprieta":
                    if (!string.IsNullOrWhiteSpace(Entity.CodiceProprieta))
                    {
                        ProprietaDocumentoOperativo proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, TipoFamigliaDocumento.CicloAttivo, this.Entity.CodiceProprieta);
                        Entity.ValoreUnitarioIvato = (proprieta.TipoValoreUnitario == TipoValoreUnitario.Ivato);
                    }
                    break;
                // Swaps the state view as OnDataLoaded does and clears the state, so that a state
                // not belonging to the new pipeline is not kept.
                case "IdPipeline":
                    if (this.Entity.IdPipeline != 0)
                    {
                        this.StatoOpportunita.ViewName = "StatiOpportunitaRighe";
                    }
                    else
                    {
                        this.StatoOpportunita.ViewName = "StatiOpportunita";
                    }
                    this.Entity.IdStatoOpportunita = 0;
                    break;
                // The operator's calendar ScheduleID follows the operator; clearing the operator
                // sets it to 0.
                case "Operatore":
                    if (!string.IsNullOrWhiteSpace(this.Entity.Operatore))
                    {
                        OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.mServerCommand.AlbeTor, this.Entity.Operatore, false, true);
                        this.Entity.ScheduleID = operatore.ScheduleID;
                    }
                    else
                    {
                        this.Entity.ScheduleID = 0;
                    }
                    break;
                // Only when the opportunity is for others (AttivitaPerAltri) does a positive agent
                // take over the schedule and operator, and only if the agent record is valid and
                // has a ScheduleID above 0; otherwise both stay unchanged.
                case "IdAgente":
                    if (this.Entity.IdAgente > 0 && this.Entity.AttivitaPerAltri == true)
                    {
                        AnagraficaAgente agente = AlbeTorCommon.GetAnagraficaAgente(this.mServerCommand.AlbeTor, this.Entity.IdAgente);
                        if (agente.IsValid && agente.ScheduleID > 0)
                        {
                            Entity.ScheduleID = agente.ScheduleID;
                            Entity.Operatore = agente.Operatore;
                        }
                    }
                    break;
                // Changing the customer type clears the chosen customer, its code and its agent,
                // so a record of the old type is not kept under the new type.
                case "TipoAnagrafica":
                    Entity.IdAnagrafica = 0;
                    Entity.CodiceUnivoco = "";
                    Entity.IdAgente = 0;
                    break;
            }
        }


        /// <summary>
        /// Turns the code typed in the customer lookup into a customer or lead and copies its
        /// defaults. The first character picks the type and the rest is the numeric id: "C123"
        /// gives customer 123, "L45" gives lead 45. With another first letter the id is taken but
        /// the type stays as it was; if the rest is not numeric both stay as they were and the
        /// lookup uses the current values.
        /// </summary>
        private void OnDataChanged_CodiceUnivoco()
        {
            
            if (!string.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
            {
                IAnagrafica anagrafica = null;
                if (int.TryParse(Entity.CodiceUnivoco.Substring(1), out int n))
                {
                    this.Entity.IdAnagrafica = n;
                    switch (this.Entity.CodiceUnivoco.Substring(0, 1))
                    {
                        case "C":
                            this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;
                            break;
                        case "L":
                            this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Lead;
                            break;
                    }
                }

                // Only a lead type reads the leads register; every other type is read as a
                // customer, and GestisciBloccoCliente below casts it the same way.
                if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
                {
                    anagrafica = AlbeTorCommon.GetAnagraficaLeads(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
                }
                else
                {
                    anagrafica = AlbeTorCommon.GetAnagraficaCliente(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
                }

                // For a valid record, its own currency, when set, replaces the document currency,
                // and a new exchange rate is read only when that currency differs from the
                // document's current one, with the same base-currency rule as the Divisa case.
                if (anagrafica.IsValid)
                {
                    if (!string.IsNullOrWhiteSpace(anagrafica.Divisa))
                    {
                        this.Entity.Divisa = anagrafica.Divisa;
                        if (this.Entity.Divisa != this.Entity.ValutaDocumento.Divisa)
                        {
                            Cambio cambio;
                            if (Entity.Divisa == Entity.ValutaBase.Divisa)
                            {
                                cambio = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor);
                            }
                            else
                            {
                                cambio = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor, this.Entity.Divisa, this.Entity.DataInizio);
                            }

                            this.Entity.SetCambio(cambio);
                            ImpostaCambio();
                        }
                    }

                    // Agent and category come from the lead or customer record; the category is
                    // later passed to the discount lookup in RigheOpportunita_Sconti_BeforeOpen.
                    if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
                    {
                        this.Entity.IdAgente = ((AnagraficaLeads)anagrafica).IdAgente;
                        this.Entity.Categoria = ((AnagraficaLeads)anagrafica).Categoria;
                    }
                    else
                    {
                        this.Entity.IdAgente = ((AnagraficaCliente)anagrafica).IdAgente;
                        this.Entity.Categoria = ((AnagraficaCliente)anagrafica).Categoria;
                    }

                    // When the opportunity is for others, the agent's calendar and operator are
                    // copied, with the same validity and ScheduleID checks as the IdAgente case.
                    if (Entity.AttivitaPerAltri)
                    {
                        AnagraficaAgente agente = AlbeTorCommon.GetAnagraficaAgente(this.mServerCommand.AlbeTor, Entity.IdAgente);
                        if(agente.IsValid && agente.ScheduleID > 0)
                        {
                            Entity.ScheduleID = agente.ScheduleID;
                            Entity.Operatore = agente.Operatore;
                        }
                    }
                }
                else
                {
                    this.Entity.IdAgente = 0;
                }

                // Called for valid and invalid records alike, after the defaults are copied; it
                // returns at once for leads.
                this.GestisciBloccoCliente(anagrafica);
            }
            else
            {
                // A blank code resets the customer, the opportunity id and the agent, and puts the
                // type back to the combined customers/suppliers value.
                this.Entity.IdAnagrafica = 0;
                this.Entity.IdOpportunita = 0;
                this.Entity.IdAgente = 0;
                this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.ClientiFornitori;
            }            
        }
        /// <summary>
        /// Shows a note when the customer has a block or a last-reminder block. The flag passed as
        /// bloccante is true only for a new record, so a blocking type yields an Error message only
        /// there and a Warning on an existing one; the text is then shown as an Info message on the
        /// IdAnagrafica field.
        /// </summary>
        private void GestisciBloccoCliente(IAnagrafica anagrafica)
        {
            MessageItem messaggio = null;
            bool cliente = true;

            if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead) return;

            if (((AnagraficaCliente)anagrafica).NumeroBlocco != 0 || ((AnagraficaCliente)anagrafica).TipoUltimoSollecito != 0)
            {
                cliente = this.Entity.EntityState == CardEntityState.Added;

                messaggio = this.CheckClienteBloccato(anagrafica.IdAnagrafica, anagrafica.RagioneSociale, ((AnagraficaCliente)anagrafica).NumeroBlocco, ((AnagraficaCliente)anagrafica).TipoUltimoSollecito, cliente);

                MessageList messageList = new MessageList();
                if (messaggio != null)
                {
                    messageList.Add(new MessageItem(messaggio.ToString(), -1, "IdAnagrafica", MessageType.Info));

                    this.ClientCommand.ShowUserMessage(new TextItem("Info", -1), messageList);
                }
            }
        }


        /// <summary>
        /// Checks run before the conversion into an offer; returning a list with an error stops the
        /// action. Other actions go straight to the base check.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();

            if (action == "TrasformaOpportunita")
            {
                // A closed opportunity cannot be converted, whatever its dates.
                if(Entity.StatoChiusura == StatoChiusuraAttivitaOpportunita.Chiusa)
                {
                    messageList.Add(new MessageItem("L'opportunità è chiusa. Non è possibile eseguire la trasformazione in offerta.", -1, MessageType.Error));
                    return messageList;
                }

                // The application date must fall within the opportunity period. Example: period
                // from the 1st to the 15th and application date the 20th, so DataFine is earlier
                // and the conversion is refused as expired.
                if(Entity.DataInizio > UserContext.Current.DataApplicazione || Entity.DataFine < UserContext.Current.DataApplicazione)
                {
                    messageList.Add(new MessageItem("L'opportunità è scaduta. Non è possibile eseguire la trasformazione in offerta.", -1, MessageType.Error));
                    return messageList;
                }
                return base.OnBeforeAction(action);
            }

            return base.OnBeforeAction(action);
        }

        /// <summary>
        /// Handles a change to one grid row property; e.CurrentItem is the row that changed.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheOpportunita")
            {
                RigaOpportunita riga = e.CurrentItem as RigaOpportunita;

                // Once any row exists the property is locked, as in OnDataLoaded.
                if (this.CodProprieta.IsReadOnly == false && Entity.RigheOpportunita.Count > 0)
                {
                    this.CodProprieta.IsReadOnly = true;
                }

                switch (e.Property)
                {
                    case "TipoRiga":
                        // A null old value maps to Nessuno, which OnDataSlaveChanged_TipoRiga
                        // treats as a first choice and so does not clear the row.
                        TipoRigaDocumento oldTipoRiga = e.OldValue != null ? (TipoRigaDocumento)e.OldValue : TipoRigaDocumento.Nessuno;
                        this.OnDataSlaveChanged_TipoRiga(riga, oldTipoRiga);                        
                        break;
                    case "Articolo":
                        this.OnDataSlaveChanged_Articolo(riga);
                        break;
                    // The quantity is only processed when the change carries an old value.
                    case "Quantita":
                        if(e.OldValue != null) 
                        {
                            this.OnDataSlaveChanged_Qta(riga, (decimal)e.OldValue);
                        }
                        break;
                    // Each of the four discounts is range-checked; if rejected, the previous value
                    // from e.OldValue is put back, otherwise the totals are recomputed inside
                    // ControlloValoreSconto.
                    case "Sconto1":
                        if (!this.ControlloValoreSconto(riga, riga.Sconto1))
                        {
                            riga.Sconto1 = (decimal)e.OldValue;
                        }
                        break;
                    case "Sconto2":
                        if (!this.ControlloValoreSconto(riga, riga.Sconto2))
                        {
                            riga.Sconto2 = (decimal)e.OldValue;
                        }
                        break;
                    case "Sconto3":
                        if (!this.ControlloValoreSconto(riga, riga.Sconto3))
                        {
                            riga.Sconto3 = (decimal)e.OldValue;
                        }
                        break;
                    case "Sconto4":
                        if (!this.ControlloValoreSconto(riga, riga.Sconto4))
                        {
                            riga.Sconto4 = (decimal)e.OldValue;
                        }
                        break;
                    // Price or amount discount changes recompute this row, any linked gift row and
                    // the document totals.
                    case "ScontoAValore":
                    case "ValoreUnitario":
                        this.OnDataSlaveChanged_PrezziSconti(riga);
                        break;
                }
            }
        }
        /// <summary>
        /// Decides whether an action is enabled for the current state and row; unknown actions
        /// defer to the base class.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaOpportunita currentRiga = this.RigheOpportunita.CurrentItem as RigaOpportunita;
            switch (action)
            {
                case "TrasformaOpportunita":
                    // Conversion needs a record that is saved and not being edited (EntityState
                    // None), at least one row and a property.
                    if (Entity.EntityState != CardEntityState.None || Entity.RigheOpportunita.Count == 0 || string.IsNullOrWhiteSpace(Entity.CodiceProprieta)) return false;
                    return true;
                case "VisualizzaAttivita":
                    return LicenseHelper.IsEnabled(ModuliGestionali.CRM) && Entity.GestioneAttivitaOpportunita;
                case "InserisciAttivita":
                    if (LicenseHelper.IsEnabled(ModuliGestionali.CRM) && this.Entity.GestioneAttivitaOpportunita)
                    {
                        // Adding an activity needs the CRM licence and activity handling on the
                        // opportunity, a record that is modified or at rest but not newly added,
                        // and then depends on GestioneAttivitaOperatore.
                        if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.None) return Entity.GestioneAttivitaOperatore;
                    }
                    return false;
                case "CMArticoliEquivalenti":
                    // Equivalent articles are offered only while editing, on an article, gift or
                    // article-processing row that already has an article.
                    if (Entity.EntityState == CardEntityState.None) return false;
                    return currentRiga != null && (((currentRiga.TipoRiga == TipoRigaDocumento.ArticoloLibero ||
                                                    currentRiga.TipoRiga == TipoRigaDocumento.Omaggio ||
                                                    currentRiga.TipoRiga ==
                                                    TipoRigaDocumento.ArticoloLavorazione)) &&
                                                    !string.IsNullOrWhiteSpace(currentRiga.Articolo));
                case "CMCruscottoArticoli":
                    if (this.Entity.RigheOpportunita.Count() == 0 || currentRiga == null) return false;
                    if (currentRiga.TipoRiga == TipoRigaDocumento.ArticoloLibero ||
                        currentRiga.TipoRiga == TipoRigaDocumento.Omaggio ||
                        currentRiga.TipoRiga ==
                        TipoRigaDocumento.ArticoloLavorazione)
                    {
                        return true;
                    }
                    return false;
                // Customer-product and article price list views also accept service and processing
                // rows, but always need an article on the current row.
                case "CMClientiProdotto":
                case "CMArticoliListini":
                    if (this.Entity.RigheOpportunita.Count() == 0 || currentRiga == null) return false;
                    if (currentRiga.TipoRiga == TipoRigaDocumento.ArticoloLibero ||
                        currentRiga.TipoRiga == TipoRigaDocumento.Omaggio || 
                        currentRiga.TipoRiga == TipoRigaDocumento.Servizio ||
                        currentRiga.TipoRiga == TipoRigaDocumento.Lavorazione ||
                        currentRiga.TipoRiga == TipoRigaDocumento.ArticoloLavorazione)
                    {
                        if (!string.IsNullOrWhiteSpace(currentRiga.Articolo))
                        {
                            return true;
                        }
                    }
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }
        /// <summary>
        /// Runs an action after the base class. The current row's type is captured first so that
        /// the row type shortcuts can compare it with the new type.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            RigaOpportunita currentRiga = this.RigheOpportunita.CurrentItem as RigaOpportunita;
            TipoRigaDocumento oldTipoRiga = currentRiga != null ? currentRiga.TipoRiga : TipoRigaDocumento.Nessuno;

            switch (action)
            {
                // The row type shortcuts set the current row's type and then go through the same
                // clearing and default steps as a type chosen in the combo; with no current row
                // they do nothing.
                case "SKTipoRigaArticolo":
                case "SKTipoRigaServizio":
                case "SKTipoRigaNota":
                case "SKTipoRigaOmaggio":
                case "SKTipoRigaLavorazione":
                    if (currentRiga == null)
                    {
                        break;
                    }
                    switch (action)
                    {
                        case "SKTipoRigaNota":
                            currentRiga.TipoRiga = TipoRigaDocumento.Nota;
                            break;
                        case "SKTipoRigaArticolo":
                            currentRiga.TipoRiga = TipoRigaDocumento.ArticoloLibero;
                            break;
                        case "SKTipoRigaOmaggio":
                            currentRiga.TipoRiga = TipoRigaDocumento.Omaggio;
                            break;
                        case "SKTipoRigaServizio":
                            currentRiga.TipoRiga = TipoRigaDocumento.Servizio;
                            break;
                        case "SKTipoRigaLavorazione":
                            currentRiga.TipoRiga = TipoRigaDocumento.Lavorazione;
                            break;
                    }
                    this.OnDataSlaveChanged_TipoRiga(currentRiga, oldTipoRiga);

                    break;
                // Sends the pipeline, state, closing status, id and property to the conversion
                // modal. Values come back only when the result has info messages and data: the new
                // pipeline, state and closing status, plus, for a closed result, today's closing
                // date, the success flag and the actual revenue.
                case "TrasformaOpportunita":
                    TrasformaOpportunitaParamEntity input = new TrasformaOpportunitaParamEntity();
                    
                    input.IdPipeline = this.Entity.IdPipeline;
                    input.IdStatoOpportunita = this.Entity.IdStatoOpportunita;
                    input.StatoChiusura = this.Entity.StatoChiusura;
                    input.IdOpportunita = this.Entity.IdOpportunita;
                    input.CodiceProprieta = this.Entity.CodiceProprieta;

                    ResultEntity result = this.ClientCommand.ShowModal<ResultEntity>("TrasformaOpportunita", null, null, input);

                    if (result != null)
                    {
                        if (result.MessageList.HasInfos)
                        {
                            if (result.HasData)
                            {
                                this.Entity.IdPipeline = result.Data.Get<int>("IdPipeline");
                                this.Entity.IdStatoOpportunita = result.Data.Get<short>("IdStatoOpportunita");
                                this.Entity.StatoChiusura = result.Data.Get<StatoChiusuraAttivitaOpportunita>("StatoChiusura");
                                if (this.Entity.StatoChiusura == StatoChiusuraAttivitaOpportunita.Chiusa)
                                {
                                    this.Entity.DataChiusura = UserContext.Current.DataApplicazione.Date;
                                    this.Entity.ChiusaConSuccesso = result.Data.Get<bool>("ChiusaConSuccesso");                                    
                                    this.Entity.RicavoEffettivo = result.Data.Get<decimal>("RicavoEffettivo");
                                }
                                else
                                {
                                    this.Entity.DataChiusura = DBHelper.NullDateValue;
                                    this.Entity.ChiusaConSuccesso = result.Data.Get<bool>("ChiusaConSuccesso");
                                }
                            }

                            this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
                        }
                    }
                    break;
                case "VisualizzaAttivita":
                    this.VisualizzaAttivita();
                    break;
                case "InserisciAttivita":
                    this.InserisciAttivita();
                    break;
                // These item actions read currentRiga without a null check; OnAllowAction enables
                // them only when a current row exists.
                case "CMCruscottoArticoli":
                    CruscottoArticoliParamEntity inputParam = new CruscottoArticoliParamEntity();
                    inputParam.Articolo = currentRiga.Articolo;
                    inputParam.DataCalcolo = UserContext.Current.DataApplicazione.Date;
                    // Item monitor data is fetched for the article as of the application date and
                    // shown in a data view.
                    CruscottoArticoliEntity entity = this.mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", inputParam);
                    ClientCommand.ShowDataView("MonitorArticoli", entity);
                    break;
                case "CMClientiProdotto":
                    this.ClientCommand.ShowActiveCard("ProdottiClienti", currentRiga.Articolo);
                    break;
                case "CMArticoliListini":
                    this.ClientCommand.ShowActiveCard("ArticoloListini", currentRiga.Articolo);
                    break;
                case "CMArticoliEquivalenti":
                    ArticoliEquivalentiParamEntity inputParamEquiv = new ArticoliEquivalentiParamEntity();
                    inputParamEquiv.Articolo = currentRiga.Articolo;
                    inputParamEquiv.UnitaMisuraBase = currentRiga.UnitaMisura;
                    inputParamEquiv.DataCalcoloDisponibile = UserContext.Current.DataApplicazione.Date;

                    // A non-null article code from the equivalents modal replaces the row's
                    // article and is handled like an article typed by the user.
                    string output = this.ClientCommand.ShowModal<string>("ArticoliEquivalenti", null, null, inputParamEquiv);

                    if (output != null)
                    {
                        currentRiga.Articolo = output;
                        this.OnDataSlaveChanged_Articolo(currentRiga);                        
                    }
                    break;
            }
        }

        /// <summary>
        /// Refreshes a row after its article changes. Price and quantity are zeroed first so
        /// nothing from the previous article remains, then the server supplies the row data built
        /// from GeneraRigaOpportunitaParamEntity. The row totals are recomputed before the document
        /// totals, which add up the rows.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Articolo(RigaOpportunita riga)
        {
            this.CodProprieta.IsReadOnly = this.Entity.RigheOpportunita.Count > 0;

            riga.ValoreUnitario = decimal.Zero;
            riga.Quantita = decimal.Zero;

            RigaOpportunitaResult result = AlbeTorCRM.GetRigaOpportunitaResult(this.mServerCommand.AlbeTor, this.Entity.GeneraRigaOpportunitaParamEntity(riga));
            this.Entity.SetRigaOpportunita(riga, result);
            this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.NoScontoSuOmaggio, this.Entity.ValoreUnitarioIvato, this.Entity.TipoScontoListino, this.Entity.ScontoAValoreUnitario);
            this.Entity.CalcolaTotali();
            this.ImpostaViewNameProdotto(riga);
        }
        /// <summary>
        /// Applies a new row type. Article and gift rows get an empty description; a real change
        /// from an earlier non-Nessuno type clears the row through SvuotaRigaDocumento. Example: a
        /// service row switched to a note is cleared. In every case the quantity and base quantity
        /// become 1, and the article lookup view is updated.
        /// </summary>
        private void OnDataSlaveChanged_TipoRiga(RigaOpportunita riga, TipoRigaDocumento oldTipoRiga)
        {
            if (riga.TipoRiga == TipoRigaDocumento.ArticoloLibero || riga.TipoRiga == TipoRigaDocumento.Omaggio)
            {
                riga.Descrizione = string.Empty;
            }
            if (riga.TipoRiga != oldTipoRiga && oldTipoRiga != TipoRigaDocumento.Nessuno)
            {
                SvuotaRigaDocumento(riga);
            }
            riga.Quantita = 1;
            riga.QuantitaBase = 1;

            this.ImpostaViewNameProdotto(riga);
        }

        /// <summary>
        /// Opens the linked activities for this customer and opportunity; the last argument is true
        /// only while the record is being edited and activities per operator are enabled.
        /// </summary>
        private void VisualizzaAttivita()
        {
            AttivitaCollegateParamEntity input = new AttivitaCollegateParamEntity(this.Entity.TipoAnagrafica, this.Entity.IdAnagrafica,
                                                                                  TipologiaDocumento.Nessuno, this.Entity.IdOpportunita, this.Entity.EntityState != CardEntityState.None && this.Entity.GestioneAttivitaOperatore);
            this.ClientCommand.ShowModal("AttivitaCollegate", null, null, input);
        }

        /// <summary>
        /// Opens the event card prefilled from the opportunity: subject "Opportunità " plus the
        /// description, location from the customer's address, and the label id looked up from the
        /// opportunity label.
        /// </summary>
        private void InserisciAttivita()
        {
            ParametriAperturaAttivita pagamento = new ParametriAperturaAttivita();
            pagamento.IdAnagrafica = this.Entity.IdAnagrafica;
            pagamento.TipoAnagrafica = this.Entity.TipoAnagrafica;
            pagamento.TipoDocumento = TipologiaDocumento.Nessuno;
            pagamento.IdDocumento = this.Entity.IdOpportunita;
            pagamento.Subject = "Opportunità " + this.Entity.Descrizione;
            pagamento.Location = this.LeggiIndirizzoAnagrafica();
            pagamento.Etichetta = this.Entity.EtichettaOpportunita;
            pagamento.LabelID = AlbeTorCRM.GetEtichettaAttivita(this.mServerCommand.AlbeTor, pagamento.Etichetta).LabelID;
            pagamento.IdAgente = this.Entity.IdAgente;
            pagamento.IdOpportunita = this.Entity.IdOpportunita;



            this.ClientCommand.ShowCard("GestioneEventi", null, pagamento);
        }

        /// <summary>
        /// Returns address and city joined by one space; leads come from the leads register and
        /// every other type from the general register.
        /// </summary>
        private string LeggiIndirizzoAnagrafica()
        {
            if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
            {
                AnagraficaLeads anagrafica = AlbeTorCommon.GetAnagraficaLeads(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
                return anagrafica.Indirizzo + " " + anagrafica.Citta;
            }
            else
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
                return anagrafica.Indirizzo + " " + anagrafica.Citta;
            }
        }

        /// <summary>
        /// Accepts discounts from 0 to 100 inclusive, so 100 is allowed and 100.5 is not. A
        /// rejected value shows a message and returns false, leaving the restore to the caller; an
        /// accepted one recomputes the totals before returning true.
        /// </summary>
        private bool ControlloValoreSconto(RigaOpportunita riga, decimal sconto)
        {
            if (sconto < 0 || sconto > 100)
            {
                this.ClientCommand.ShowUserMessage(new MessageItem(@"Il valore dello sconto deve essere compreso tra 0% e 100%. Verrà ripristinato il valore precedente.", -1, MessageType.Info));
                return false;
            }

            this.OnDataSlaveChanged_PrezziSconti(riga);
            return true;
        }

        /// <summary>
        /// Runs on each row move; a null current item selects the combined product view.
        /// </summary>
        protected void RigheOpportunita_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaOpportunita riga = arg.CurrentItem as RigaOpportunita;
            this.ImpostaViewNameProdotto(riga);
        }

        /// <summary>
        /// Prepares the unit price modal. With no article the opening is cancelled with a message.
        /// Otherwise the current price, price list, start date, property, currency, customer,
        /// quantity and row type go to the server, whose entity becomes the modal input.
        /// </summary>
        private void RigheOpportunita_ValoreUnitario_BeforeOpen(BeforeOpenArg arg)
        {
            string itemName = "";

            RigaOpportunita currentRiga = arg.CurrentItem as RigaOpportunita;

            if (string.IsNullOrWhiteSpace(currentRiga.Articolo))
            {
                arg.CancelMessage = new TextItem("Inserire prima l'articolo");
                return;
            }

            PrezziScontiArticoloParamEntity param = new PrezziScontiArticoloParamEntity();

            param.DettaglioSconti = false;
            param.ValoreCorrente = currentRiga.ValoreUnitario;
            param.IdListino = currentRiga.IdListino;
            param.DataListino = this.Entity.DataInizio;
            param.Prodotto = currentRiga.Articolo;
            param.UnitaMisura = currentRiga.UnitaMisura;
            param.Proprieta = this.Entity.CodiceProprieta;
            param.Divisa = this.Entity.Divisa;
            param.TipoAnagrafica = ConvertiTipoAnagrafica();
            param.IdAnagrafica = Entity.IdAnagrafica;
            param.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
            param.Quantita = currentRiga.Quantita;
            param.TipoRiga = currentRiga.TipoRiga;
            param.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
            param.CambioDocumento = Entity.CambioDocumentoEDI;

            // Processing rows use the processing price view; every other type uses the article
            // price view. ItemName is set before GetEntity so the modal and the fetched entity use
            // the same item.
            if (currentRiga.TipoRiga == TipoRigaDocumento.Lavorazione)
            {
                itemName = "PrezziLavorazione";
            }
            else
            {
                itemName = "PrezziArticolo";
            }

            this.RigheOpportunita_ValoreUnitario.ItemName = itemName;
            PrezziScontiArticoloEntity arguments = this.mServerCommand.GetEntity<PrezziScontiArticoloEntity>(itemName, param);
            arg.InputEntity = arguments;
        }

        /// <summary>
        /// Prepares the discount modal for the property being opened. Sconto1 to Sconto4 send their
        /// current value and their number from 1 to 4; ScontoAValore sends only its value and
        /// leaves NumeroSconto unset. Unlike the price modal, there is no check for a missing
        /// article.
        /// </summary>
        private void RigheOpportunita_Sconti_BeforeOpen(BeforeOpenArg arg)
        {
            string itemName = "";
            RigaOpportunita currentRiga = arg.CurrentItem as RigaOpportunita;
            PrezziScontiArticoloParamEntity param = new PrezziScontiArticoloParamEntity();

            switch (arg.Property)
            {
                case "Sconto1":
                    param.ScontoCorrente = currentRiga.Sconto1;
                    param.NumeroSconto = 1;
                    break;
                case "Sconto2":
                    param.ScontoCorrente = currentRiga.Sconto2;
                    param.NumeroSconto = 2;
                    break;
                case "Sconto3":
                    param.ScontoCorrente = currentRiga.Sconto3;
                    param.NumeroSconto = 3;
                    break;
                case "Sconto4":
                    param.ScontoCorrente = currentRiga.Sconto4;
                    param.NumeroSconto = 4;
                    break;
                case "ScontoAValore":
                    param.ScontoCorrente = currentRiga.ScontoAValore;
                    break;
            }

            param.IdListino = currentRiga.IdListino;
            param.DataListino = this.Entity.DataInizio;
            param.Prodotto = currentRiga.Articolo;
            param.UnitaMisura = currentRiga.UnitaMisura;
            param.Proprieta = this.Entity.CodiceProprieta;
            param.Divisa = this.Entity.Divisa;
            param.TipoAnagrafica = ConvertiTipoAnagrafica();
            param.IdAnagrafica = Entity.IdAnagrafica;
            param.Categoria = Entity.Categoria;
            param.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
            param.Quantita = currentRiga.Quantita;
            param.TipoRiga = currentRiga.TipoRiga;
            param.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
            param.CambioDocumento = Entity.CambioDocumentoEDI;
            param.DettaglioSconti = true;

            // Four items are possible: percentage or amount discount, each in a processing and an
            // article version, chosen by the property and the row type.
            if (arg.Property != "ScontoAValore")
            {
                if (currentRiga.TipoRiga == TipoRigaDocumento.Lavorazione)
                {
                    itemName = "ScontiLavorazione";
                }
                else
                {
                    itemName = "ScontiArticolo";
                }
            }
            else if (currentRiga.TipoRiga == TipoRigaDocumento.Lavorazione)
            {
                itemName = "ScontoAValoreLavorazione";
            }
            else
            {
                itemName = "ScontoAValoreArticolo";
            }

            this.RigheOpportunita_Sconti.ItemName = itemName;
            PrezziScontiArticoloEntity arguments = this.mServerCommand.GetEntity<PrezziScontiArticoloEntity>(itemName, param);
            arg.InputEntity = arguments;
        }

        /// <summary>
        /// Maps the opportunity's customer type onto the general type for price lookups; the
        /// combined customers/suppliers value and any other value give Nessuno.
        /// </summary>
        private TipoAnagrafica ConvertiTipoAnagrafica()
        {
            TipoAnagrafica tipoAnagrafica = TipoAnagrafica.Nessuno;

            switch (this.Entity.TipoAnagrafica)
            {
                case TipoAnagraficaClienteFornitoreLeads.Cliente:
                    tipoAnagrafica = TipoAnagrafica.Cliente;
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    tipoAnagrafica = TipoAnagrafica.Fornitore;
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Lead:
                    tipoAnagrafica = TipoAnagrafica.Lead;
                    break;
            }
            return tipoAnagrafica;
        }

        /// <summary>
        /// Recomputes a row after its quantity changes, for article, gift, service and processing
        /// rows only. A conversion factor of 0 is first turned into 1, so the base quantity is
        /// never zeroed by it. Example: quantity 3 with factor 12 gives base quantity 36, rounded
        /// by ArrotondaQuantita.
        /// </summary>
        private void OnDataSlaveChanged_Qta(RigaOpportunita riga, decimal oldValue)
        {
            if (riga.TipoRiga == TipoRigaDocumento.ArticoloLibero ||
                    riga.TipoRiga == TipoRigaDocumento.Omaggio ||
                    riga.TipoRiga == TipoRigaDocumento.Servizio ||
                    riga.TipoRiga == TipoRigaDocumento.Lavorazione)
            {
                if (riga.FattoreConversione == 0)
                {
                    riga.FattoreConversione = 1;
                }
                riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);

                // Rows with a price list read prices again for the new quantity, but apply them
                // only when quantity scales are in use; the row totals are recomputed either way.
                if (riga.IdListino != 0)
                {
                    PrezziScontiProdottoRigaDocumento codicePrezzoSconto = AlbeTorCommon.GetPrezziScontiProdotto(this.mServerCommand.AlbeTor, this.Entity.DataInizio, this.Entity.CodiceProprieta, riga.Articolo, riga.Quantita, riga.UnitaMisura, this.Entity.Divisa, this.ConvertiTipoAnagrafica(), this.Entity.IdAnagrafica, TipoFamigliaDocumento.CicloAttivo, riga.FattoreConversione, this.Entity.ValoreUnitarioIvato);

                    if (codicePrezzoSconto.UsaScalaQuantita || codicePrezzoSconto.UsaScalaQuantitaAcquisto)
                    {
                        this.Entity.SetPrezziArticolo(riga, codicePrezzoSconto);
                    }


                    this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.NoScontoSuOmaggio, this.Entity.ValoreUnitarioIvato, this.Entity.TipoScontoListino, this.Entity.ScontoAValoreUnitario);
                }
                else
                {
                    this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.NoScontoSuOmaggio, this.Entity.ValoreUnitarioIvato, this.Entity.TipoScontoListino, this.Entity.ScontoAValoreUnitario);
                }

                // Handles a promotion on an article row. An existing linked gift row is updated
                // from the promotion; if there is none and the quantity reaches QuantitaTotale, a
                // gift row is created at NumeroRiga + 1. Example: QuantitaTotale 10, quantity 10
                // or more, so a gift row is added. Gift edits run inside RunWithoutNotification.
                if (riga.TipoRiga == TipoRigaDocumento.ArticoloLibero && riga.IdPromozione != 0 && riga.QuantitaTotale != 0 && riga.QuantitaPagata != 0)
                {
                    RigaOpportunita rigaOmaggioFiglia = this.Entity.RigheOpportunita.FirstOrDefault(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga == TipoRigaDocumento.Omaggio);
                    if (rigaOmaggioFiglia != null)
                    {
                        this.RunWithoutNotification(() =>
                        {
                            this.Entity.ImpostaValoriRighePromozione(riga, rigaOmaggioFiglia);
                            // The gift row's totals are skipped once the promotion update has
                            // marked it Deleted.
                            if (rigaOmaggioFiglia.State != EntityState.Deleted)
                            {
                                this.Entity.CalcolaTotaliRiga(rigaOmaggioFiglia, this.Entity.CambioDocumentoEDI, this.Entity.NoScontoSuOmaggio, this.Entity.ValoreUnitarioIvato, this.Entity.TipoScontoListino, this.Entity.ScontoAValoreUnitario);
                            }
                        });
                    }
                    else if (riga.Quantita >= riga.QuantitaTotale)
                    {
                        rigaOmaggioFiglia = (RigaOpportunita)this.Entity.RigheOpportunita.Cast<RigaOpportunita>().CreateRow();
                        this.Entity.RigheOpportunita.Cast<RigaOpportunita>().Add(rigaOmaggioFiglia, riga.NumeroRiga + 1);

                        this.RunWithoutNotification(() =>
                        {
                            this.Entity.InserisciRigaOmaggio(riga, rigaOmaggioFiglia);
                            Entity.CalcolaTotaliRiga(rigaOmaggioFiglia, Entity.CambioDocumentoEDI, Entity.NoScontoSuOmaggio, Entity.ValoreUnitarioIvato, Entity.TipoScontoListino, this.Entity.ScontoAValoreUnitario);
                        });
                    }

                    // The parent row is recomputed again after the gift step, and the document
                    // totals last, so they include both rows.
                    this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.NoScontoSuOmaggio, this.Entity.ValoreUnitarioIvato, this.Entity.TipoScontoListino, this.Entity.ScontoAValoreUnitario);
                }
                this.Entity.CalcolaTotali();
            }
        }

        /// <summary>
        /// Recomputes a row after a price or discount change. A linked gift row takes the parent's
        /// unit price and is recomputed without notifications; the document totals come last.
        /// </summary>
        private void OnDataSlaveChanged_PrezziSconti(RigaOpportunita riga)
        {
            this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.NoScontoSuOmaggio, this.Entity.ValoreUnitarioIvato, this.Entity.TipoScontoListino, this.Entity.ScontoAValoreUnitario);

            //se ho omaggio associato allora lo aggiorno
            RigaOpportunita rigaOmaggioFiglia = this.Entity.RigheOpportunita.FirstOrDefault(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga == TipoRigaDocumento.Omaggio);
            if (rigaOmaggioFiglia != null)
            {
                this.RunWithoutNotification(() =>
                {
                    rigaOmaggioFiglia.ValoreUnitario = riga.ValoreUnitario;
                    Entity.CalcolaTotaliRiga(rigaOmaggioFiglia, Entity.CambioDocumentoEDI, Entity.NoScontoSuOmaggio, Entity.ValoreUnitarioIvato, Entity.TipoScontoListino, Entity.ScontoAValoreUnitario);
                });
            }
            this.Entity.CalcolaTotali();
        }

        /// <summary>
        /// Hides all four discount columns, then shows the first NumeroSconti. Example: 2 shows
        /// Sconto1 and Sconto2 and hides Sconto3 and Sconto4; 0 hides all four.
        /// </summary>
        private void ImpostaVisibilitaColonneDocumento()
        {
            for(int i =  1; i <= 4; i ++)
            {
                this.RigheOpportunita.HiddenColumns.Add("Sconto" + i.ToString());
            }

            for (int i = 1; i <= this.Entity.NumeroSconti; i++)
            {
                this.RigheOpportunita.HiddenColumns.Remove("Sconto" + i.ToString());
            }
        }

        /// <summary>
        /// With a currency set, amount, unit value and discount formats follow the document
        /// currency; with none, the formats already in place are kept.
        /// </summary>
        private void ImpostaCambio()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.Divisa))
            {
                this.FormatInfoList["Valuta"] = this.Entity.ValutaDocumento.FormatInfoValuta;
                this.FormatInfoList["ValoreUnitario"] = this.Entity.ValutaDocumento.FormatInfoValoreUnitario;
                this.FormatInfoList["ImportoSconto"] = this.Entity.ValutaDocumento.FormatInfoValuta;
            }
        }

        /// <summary>
        /// Rebuilds the hidden row types from empty on each load. Three types are always hidden;
        /// processing rows are hidden unless the Commesse or the DistintaBase module is licensed.
        /// </summary>
        private void ImpostaTipoRiga()
        {
            this.RigheOpportunita_TipoRiga.HiddenValues.Clear();

            this.RigheOpportunita_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.ArticoloLavorazione);
            this.RigheOpportunita_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Lotto);
            this.RigheOpportunita_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.FasiStandard);

            if (!LicenseHelper.IsEnabled(ModuliGestionali.Commesse) && !LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
            {
                this.RigheOpportunita_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Lavorazione);
            }
        }

        /// <summary>
        /// Chooses the article lookup view from the row type: services, articles for article and
        /// gift rows, fixed assets for lots, phases for processing; everything else, and no row,
        /// use the combined view.
        /// </summary>
        private void ImpostaViewNameProdotto(RigaOpportunita riga)
        {
            if (riga == null)
            {
                this.RigheOpportunita_Articolo.ViewName = "AnagraficaArticoliServiziLav";
                return;
            }

            switch (riga.TipoRiga)
            {
                case TipoRigaDocumento.Servizio:
                    this.RigheOpportunita_Articolo.ViewName = "AnagraficaServizi";
                    break;
                case TipoRigaDocumento.Omaggio:
                case TipoRigaDocumento.ArticoloLibero:
                    this.RigheOpportunita_Articolo.ViewName = "AnagraficaArticoli";
                    break;
                case TipoRigaDocumento.Lotto:
                    this.RigheOpportunita_Articolo.ViewName = "AnagraficaCespiti";
                    break;
                case TipoRigaDocumento.Lavorazione:
                    this.RigheOpportunita_Articolo.ViewName = "AnagraficaFasi";
                    break;
                default:
                    this.RigheOpportunita_Articolo.ViewName = "AnagraficaArticoliServiziLav";
                    break;
            }
        }

        /// <summary>
        /// Resets a row by copying between a newly constructed RigaOpportunita and the row with
        /// EntityMapper.Copy; the five excluded properties keep the row's owner, id, number, type
        /// and state.
        /// </summary>
        private void SvuotaRigaDocumento(RigaOpportunita riga)
        {
            RigaOpportunita rigaResettata = new RigaOpportunita();

            System.Collections.Generic.List<string> excludeList = new System.Collections.Generic.List<string>();
            excludeList.Add("IdOpportunita");
            excludeList.Add("IdRiga");
            excludeList.Add("NumeroRiga");
            excludeList.Add("TipoRiga");
            excludeList.Add("State");
            EntityMapper.Copy(rigaResettata, riga, excludeList);
        }

        /// <summary>
        /// While the opportunity is open, closing date and actual revenue are read-only; any other
        /// closing status unlocks them.
        /// </summary>
        private void AbilitaDataChiusura() 
        {
            if (Entity.StatoChiusura == StatoChiusuraAttivitaOpportunita.Aperta)
            {
                this.DataChiusura.IsReadOnly = true;
                this.RicavoEffettivo.IsReadOnly = true;
            }
            else
            {
                this.DataChiusura.IsReadOnly = false;
                this.RicavoEffettivo.IsReadOnly = false;
            }
        }

        /// <summary>
        /// The operator can be chosen only for an opportunity made for others; otherwise it stays
        /// read-only and follows the agent or customer.
        /// </summary>
        private void ImpostaAbilitazioneOperatore()
        {
            if(Entity.AttivitaPerAltri)
            {
                this.Operatore.IsReadOnly = false;
            }
            else
            {
                this.Operatore.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Builds the block message for a customer. Id 0 returns null. A generic block and a
        /// reminder block are checked in turn, each only if its type is valid; when both apply, the
        /// reminder message replaces the generic one. The type is Error only when the block type is
        /// blocking and bloccante is true, otherwise Warning.
        /// </summary>
        private MessageItem CheckClienteBloccato(int idAnagrafica, string ragioneSociale, short numeroBlocco, short ultimoSollecito, bool bloccante)
        {
            MessageItem result = null;

            if (idAnagrafica == 0) return result;
            if (numeroBlocco != 0)
            {
                TipoBlocco tipoBlocco = AlbeTorCommon.GetTipoBlocco(this.mServerCommand.AlbeTor, TipoAnagrafica.Cliente, numeroBlocco);
                if (tipoBlocco.IsValid)
                {
                    MessageType messageType = (tipoBlocco.Bloccante && bloccante) ? MessageType.Error : MessageType.Warning;
                    result = new MessageItem("Il Cliente {0} è bloccato per {1} (blocco generico)", -1, messageType, ragioneSociale, tipoBlocco.Descrizione);
                }
            }

            if (ultimoSollecito != 0)
            {
                TipologiaSollecito attributoSollecito = AlbeTorCommon.GetTipoBloccoSollecito(this.mServerCommand.AlbeTor, ultimoSollecito);

                if (attributoSollecito.IsValid && attributoSollecito.TipoBlocco.IsValid)
                {
                    MessageType messageType = (attributoSollecito.TipoBlocco.Bloccante && bloccante) ? MessageType.Error : MessageType.Warning;
                    result = new MessageItem("Il Cliente {0} è bloccato per {1} (blocco da sollecito)", -1, messageType, ragioneSociale, attributoSollecito.TipoBlocco.Descrizione);
                }
            }
            return result;
        }

        /// <summary>
        /// Cancels a grid edit by setting a message. No row edit is allowed before a customer or
        /// lead, a property and a currency exist. A row without a type accepts only its type or
        /// article. Totals, tax and row number are never editable, and each row type then blocks
        /// its own fields.
        /// </summary>
        private void RigheOpportunita_BeforeDataEdit(BeforeDataEditArg args)
        {
            if (Entity.IdAnagrafica == 0 || string.IsNullOrWhiteSpace(Entity.CodiceProprieta) || string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                args.CancelMessage = new TextItem("Non è possibile inserire righe prima di aver inserito il cliente/lead, la proprietà dell'offerta o la divisa");
                return;
            }
            TipoRigaDocumento riga = (args.CurrentItem as RigaOpportunita).TipoRiga;
            TextItem errore = new TextItem("Campo non editabile");

            if (args.Property != "TipoRiga" && args.Property != "Articolo" && riga == TipoRigaDocumento.Nessuno)
            {
                args.CancelMessage = new TextItem("Impostare il Tipo Riga o il Prodotto");
                return;
            }

            if (args.Property == "Imponibile")
            {
                args.CancelMessage = errore;
                return;
            }
            if (args.Property == "Imposta")
            {
                args.CancelMessage = errore;
                return;
            }
            if (args.Property == "Totale")
            {
                args.CancelMessage = errore;
                return;
            }
            if (args.Property == "ImponibileVB")
            {
                args.CancelMessage = errore;
                return;
            }
            if (args.Property == "ImpostaVB")
            {
                args.CancelMessage = errore;
                return;
            }
            if (args.Property == "TotaleVB")
            {
                args.CancelMessage = errore;
                return;
            }
            if (args.Property == "NumeroRiga")
            {
                args.CancelMessage = errore;
                return;
            }
            // Article rows get conversion factor and base quantity from the article, so they are
            // blocked; service rows also block lot, stock reason, warehouse, packaging and weight
            // fields.
            switch (riga)
            {
                case TipoRigaDocumento.ArticoloLibero:
                    if (args.Property == "FattoreConversione")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "QuantitaBase")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    break;
                case TipoRigaDocumento.Servizio:
                    if (args.Property == "Lotto")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "Causale1")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "Deposito1")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "Causale2")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "Deposito2")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "NumeroColli")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "PesoNetto")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "PesoLordo")
                    {
                        args.CancelMessage = errore;
                        return;
                    }
                    if (args.Property == "Cubaggio")
                    {
                        args.CancelMessage = errore;
                        return;
                    }  
                    if (args.Property == "QuantitaBase")
                    {
                        args.CancelMessage = errore;
                        return;
                    }                  
                    break;
                // A note row accepts only its text, print and close flags, the two delivery dates,
                // its type and any property starting with "NCP".
                case TipoRigaDocumento.Nota:
                    if (args.Property != "Descrizione" && args.Property != "TipoRiga" && args.Property != "NonStampa" && args.Property != "RigaChiusaManuale" && args.Property != "DataPresConsegnaConfermata" && args.Property != "DataPresConsegnaRichiesta" && !args.Property.StartsWith("NCP"))
                    {
                        args.CancelMessage = new TextItem("Campo non editabile perché la riga è una nota");
                    }
                    break;
            }
        }
        /// <summary>
        /// After a delete, the rows linked to the removed row go with it, the property unlocks when
        /// the grid is empty, and the document totals are recomputed without the deleted rows.
        /// </summary>
        private void RigheOpportunita_AfterDelete(AfterDeleteArg arg)
        {
            if (arg.CurrentItem != null)
            {
                RigaOpportunita currentRiga = arg.CurrentItem as RigaOpportunita;

                Entity.EliminaRigheCollegate(currentRiga.IdRiga, TipoRigaDocumento.Nessuno);
            }

            if(this.CodProprieta.IsReadOnly && this.Entity.RigheOpportunita.Count == 0)
            {
                this.CodProprieta.IsReadOnly = false;
            }

            this.Entity.CalcolaTotali();
        }

        /// <summary>
        /// The property list shows only properties whose detail movements are not mandatory.
        /// </summary>
        private void CodProprieta_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("DettagliObbligatori", "DettagliMovimentazioneObbligatori", "ATTProprieta", DataType.Boolean, Pellarex.EstroAF.Operator.Equal, false));
        }

        /// <summary>
        /// With a pipeline, states are limited to that pipeline's rows; without one, no filter is
        /// added.
        /// </summary>
        public void StatoOpportunita_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.IdPipeline != 0)
            {
                arg.Filters.Add(new DataParameter("Pipeline", "IdPipeline", "CRMPipelineRighe", DataType.Int, Pellarex.EstroAF.Operator.Equal, this.Entity.IdPipeline));
            }
        }
        private void RigheOpportunita_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            _ = this.RigheOpportunita.CurrentItem;

            // For browser keys 3 and 4 the list is limited to the opportunity's customer or lead.
            // Without one, it filters on TipoAnagrafica.Nessuno.
            if (arg.CurrentKey == 3 || arg.CurrentKey == 4)
            {
                if (this.Entity.IdAnagrafica != 0)
                {
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Pellarex.EstroAF.Operator.Equal, this.Entity.IdAnagrafica));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Pellarex.EstroAF.Operator.Equal, TipoAnagrafica.Nessuno));
                }
            }
            else if(this.Entity.AbilitaGestioneDateValidita)
            {
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += "AND (DataFineValidita OR FineValiditaNulla) ";
                }
                else
                {
                    arg.Filters.ForceWherePattern += "(DataFineValidita OR FineValiditaNulla) ";
                }
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Pellarex.EstroAF.Operator.Greater, Entity.DataInizio));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Pellarex.EstroAF.Operator.Equal, null));
            }
        }

        /// <summary>
        /// With date validity on, the agent list keeps agents whose validity ends after the start
        /// date or never ends; this replaces any earlier where pattern.
        /// </summary>
        private void IdAgente_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Pellarex.EstroAF.Operator.Greater, Entity.DataInizio));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Pellarex.EstroAF.Operator.Equal, null));

            }
        }

        /// <summary>
        /// Only workers marked as calendar operators are listed.
        /// </summary>
        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("OperatoreCalendario", "OperatoreCalendario", "PRDOperai", DataType.Boolean, Pellarex.EstroAF.Operator.Equal, true));
        }

        /// <summary>
        /// Filters the customer list only while the record is being edited. Date validity works as
        /// for agents, and the pattern ANDs it with the type parameter. A chosen type limits the
        /// list to that type; the combined customers/suppliers value lists every type except
        /// suppliers.
        /// </summary>
        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.EntityState != CardEntityState.None)
            {
                if (this.Entity.AbilitaGestioneDateValidita)
                {
                    arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla) AND TipoAnagrafica";
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDViewClientiLeadFornitori", DataType.Date, Pellarex.EstroAF.Operator.Greater, this.Entity.DataInizio));
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDViewClientiLeadFornitori", DataType.Date, Pellarex.EstroAF.Operator.Equal, null));
                }

                if (this.Entity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.ClientiFornitori)
                {
                    arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDViewClientiLeadFornitori", DataType.Int, Pellarex.EstroAF.Operator.Equal, this.Entity.TipoAnagrafica));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDViewClientiLeadFornitori", DataType.Int, Pellarex.EstroAF.Operator.NotEqual, TipoAnagraficaClienteFornitoreLeads.Fornitore));
                }
            }
        }
    }
}
