/*
 * Drives a multi-phase wizard that loads customer-order rows of finished products, each with its
 * material rows, and lets the user adjust quantities and movement details before moving on to the
 * control-list and outcome phases. OnInit wires the browse views, the filters and the grid
 * callbacks. OnDataChanged and OnDataSlaveChanged react to filter and row edits, mostly by setting
 * Entity.DaRicalcolare so that the next phase reloads. When the wizard leaves the Filtri phase,
 * OnBeforeAction decides whether earlier work is discarded and clears the two detail caches if it
 * is. In each grid, the detail popup's OnDetailGetEntity handler must run before its OnDetailClose
 * handler, which saves the edited details into a cache keyed by document and row and may rewrite
 * the row quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.ProduzioneAvanzata;
using Pellarex.DistintaBase;
using Pellarex.Common;
using Pellarex.Magazzino;
using Pellarex.Vendite;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Wizard manager that reads and writes data only through Entity, the typed view of the base
    /// mEntity, and sends server-side work through mServerCommand. The categories base class
    /// supplies the shared category filters handled in OnDataChanged.
    /// </summary>
    public class VersamentoLavoratoManager : CategorieArticoliWizardManager
    {
        // Virtual Fields - Prodotto Finito
        public ControlDescriptor ImpegniCliente { get; protected set; }
        public CodeControlDescriptor ArticoloDa_IC { get; protected set; }
        public CodeControlDescriptor ArticoloA_IC { get; protected set; }
        public ControlDescriptor ConsideraRevisioni_IC { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito_IC { get; protected set; }
        public CodeControlDescriptor Deposito_IC { get; protected set; }
        public CodeControlDescriptor ClasseOrdine_IC { get; protected set; }
        public CodeControlDescriptor Cliente_IC { get; protected set; }
        public CodeControlDescriptor CategoriaCliente_IC { get; protected set; }

        // Grid Controls
        public GridControlDescriptor RigheProdottiFiniti { get; protected set; }
        /// <summary>
        /// Descriptors named RigheProdottiFiniti_* and RigheMateriali_* stand for columns of the
        /// two grids, so their IsReadOnly flags apply to every row of that grid.
        /// </summary>
        public ControlDescriptor RigheProdottiFiniti_TipoValorizzazionePF { get; protected set; }
        public GridControlDescriptor RigheMateriali { get; protected set; }
        public ControlDescriptor RigheMateriali_TipoRiga { get; protected set; }
        public CodeControlDescriptor RigheMateriali_CodiceElemento { get; protected set; }
        public CodeControlDescriptor RigheMateriali_IdRevisioneSemilavorato { get; protected set; }
        public CodeControlDescriptor RigheMateriali_Deposito { get; protected set; }
        public CodeControlDescriptor RigheMateriali_UnitaMisura { get; protected set; }
        public ControlDescriptor RigheMateriali_FattoreConversione { get; protected set; }
        public ControlDescriptor RigheMateriali_QuantitaDaScaricareBase { get; protected set; }
        public ComboControlDescriptor RigheMateriali_TipoValorizzazione { get; protected set; }

        // Virtual Fields - Lista di controllo
        public OperationResultControlDescriptor ListaControllo { get; protected set; }

        // Virtual Fields - Esito
        public OperationResultControlDescriptor Esito { get; protected set; }

        /// <summary>
        /// Cost-analysis fields: the causale fixes the cost or revenue type, which constrains the
        /// accepted Commessa and drives the filter of its browser.
        /// </summary>
        public CodeControlDescriptor CausaleAnaliticaCommessa { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }

        /// <summary>
        /// Hard cast, so mEntity must be a VersamentoLavoratoEntity by the time any handler reads
        /// it; the handlers also assume it is not null.
        /// </summary>
        public VersamentoLavoratoEntity Entity
        {
            get { return (VersamentoLavoratoEntity)mEntity; }
        }

        /// <summary>
        /// Created in OnInit before any handler can run; every server lookup, ExecuteAction and
        /// Refresh in this class goes through it.
        /// </summary>
        protected WizardCommand mServerCommand;

        /// <summary>
        /// Cache of finished-product movement details already edited in this session, keyed by
        /// document id and row id. OnBeforeAction replaces it with an empty dictionary whenever a
        /// reload is accepted, which drops all edits.
        /// </summary>
        protected Dictionary<DettagliModificati, DettagliVersamentoLavoratoResult> mDettagliModificatiProdottiFiniti = new Dictionary<DettagliModificati, DettagliVersamentoLavoratoResult>();

        /// <summary>
        /// The four fields below carry state from RigheProdottiFiniti_OnDetailGetEntity to
        /// RigheProdottiFiniti_OnDetailClose. mKey is the cached key found at open time, or null
        /// when the row had no cached entry.
        /// </summary>
        DettagliModificati mKey;
        /// <summary>
        /// Details of the row being edited, taken either from the cache or from the server;
        /// OnDetailClose overwrites its DettagliMovimentazione and stores it back.
        /// </summary>
        DettagliVersamentoLavoratoResult mDettagliRigaProdottiFinitiResult;
        /// <summary>
        /// Newly built key for the row being edited; it is the key used by Add when the popup
        /// closes.
        /// </summary>
        DettagliModificati mDettagliModificatiKey;
        ParametriDettagli mParametriDettagli;

        //Materiali
        protected Dictionary<DettagliModificati, DettagliVersamentoLavoratoResult> mDettagliModificatiMateriali = new Dictionary<DettagliModificati, DettagliVersamentoLavoratoResult>();

        /// <summary>
        /// Same open-to-close hand-off as the finished-product fields, for the materials grid and
        /// mDettagliModificatiMateriali.
        /// </summary>
        DettagliModificati mKeyMateriali;
        DettagliVersamentoLavoratoResult mDettagliRigaMaterialiResult;
        DettagliModificati mDettagliModificatiKeyMateriali;
        /// <summary>
        /// Kept after open because RigheMateriali_OnDetailClose reads
        /// Causale1_MovimentoDaDepositoADeposito from it to choose how to sum quantities.
        /// </summary>
        ParametriDettagli mParametriDettagliMateriali;

        public VersamentoLavoratoManager() : base()
        {
        }

        /// <summary>
        /// Sets up descriptors once per manager; base.OnInit runs first, since the descriptor
        /// properties are used right after it.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Must precede any handler that uses mServerCommand.AlbeTor or GetEntity.
            mServerCommand = CreateCommand<WizardCommand>();

            // Both ends of the article range share the same view and filter, so they offer the
            // same set of articles.
            ArticoloDa_IC.ViewName = "AnagraficaArticoli";
            ArticoloDa_IC.BrowserFilter = Articoli_BrowserFilter;
            ArticoloA_IC.ViewName = "AnagraficaArticoli";
            ArticoloA_IC.BrowserFilter = Articoli_BrowserFilter;

            IdRevisioneProdottoFinito_IC.ViewName = "RevisioneDistintaBase";
            Deposito_IC.ViewName = "Depositi";
            ClasseOrdine_IC.ViewName = "CodClasseOrdiniAttivi";
            Cliente_IC.ViewName = "AnagraficaClienti";
            CategoriaCliente_IC.ViewName = "CategorieClienti";

            // Rows come only from the server load: users can edit them but cannot add or delete
            // them.
            RigheProdottiFiniti.AllowAddNew = false;
            RigheProdottiFiniti.AllowDelete = false;
            RigheProdottiFiniti.CurrentPositionChanged = RigheProdottiFiniti_CurrentPositionChanged;
            // Both grids open the same DettagliMovimentazione popup; the materials grid may switch
            // it to the deposit-to-deposit variant per row in its OnDetailGetEntity handler.
            RigheProdottiFiniti.DetailItemName = "DettagliMovimentazione";
            RigheProdottiFiniti.OnDetailGetEntity = RigheProdottiFiniti_OnDetailGetEntity;
            RigheProdottiFiniti.OnDetailClose = RigheProdottiFiniti_OnDetailClose;

            RigheMateriali.AllowAddNew = false;
            RigheMateriali.AllowDelete = false;
            RigheMateriali.BeforeDataEdit = RigheMateriali_BeforeDataEdit;

            RigheMateriali_CodiceElemento.ViewName = "AnagraficaArticoli";
            RigheMateriali_CodiceElemento.BrowserFilter = RigheMateriali_CodiceElemento_BrowserFilter;
            RigheMateriali.DetailItemName = "DettagliMovimentazione";
            RigheMateriali.OnDetailGetEntity = RigheMateriali_OnDetailGetEntity;
            RigheMateriali.OnDetailClose = RigheMateriali_OnDetailClose;
            RigheMateriali_IdRevisioneSemilavorato.ViewName = "RevisioneDistintaBase";
            RigheMateriali_IdRevisioneSemilavorato.BrowserFilter = RigheMateriali_IdRevisioneSemilavorato_BrowserFilter;
            RigheMateriali_Deposito.ViewName = "Depositi";
            RigheMateriali_UnitaMisura.ViewName = "UnitaMisura";

            // Selecting a positive outcome row opens the related stock movement card.
            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;

            CausaleAnaliticaCommessa.ViewName = "CausaliAnaMovCommesse";
            Commessa.ViewName = "Commesse";
            Commessa.BrowserFilter = Commessa_BrowserFilter;
            Sottocommessa.ViewName = "SottoCommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        /// <summary>
        /// Runs after each data load, restoring control states that depend on loaded values.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Re-applies the read-only state of the commitment filters from the loaded
            // ImpegniCliente flag.
            AbilitaControlli_IC();

            // Assigned here rather than in OnInit; the filter reads Entity.ArticoloDa_IC each time
            // the browser opens.
            IdRevisioneProdottoFinito_IC.BrowserFilter = IdRevisioneProdottoFinito_IC_BrowserFilter;

            // A subcontract can only be chosen once a contract is set.
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            // With no loaded order rows, a reload is always required; otherwise the flag stays
            // true once set.
            if (Entity.OrdiniCliente != null)
                Entity.DaRicalcolare = Entity.DaRicalcolare || Entity.OrdiniCliente.Master.TableName == "" && Entity.OrdiniCliente.Master.TableName == "";
            else
                Entity.DaRicalcolare = true;
        }

        /// <summary>
        /// Phase names compared with Entity.CurrentState; they must match the wizard's state names
        /// exactly, or the phase-specific branches in OnBeforeAction and OnAfterAction never run.
        /// </summary>
        private struct NomeFase 
        {
            public const string Filtri = "Filtri";
            public const string Selezione = "Selezione";
            public const string Simulazione = "Simulazione";
            public const string ListaControllo = "ListaControllo";
            public const string Esito = "Esito";
        }

        /// <summary>
        /// Post-action hook; only NextPhase is handled, and what it does depends on the phase just
        /// entered.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "NextPhase")
            {
                switch (Entity.CurrentState)
                {
                    // Entering the control list without any negative results gives the user an
                    // explicit info message, since the list would otherwise just look empty.
                    case NomeFase.ListaControllo:
                        ListaControllo.ShowPositiveResult = false;
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            MessageList message = new MessageList();
                            message.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Errori", -1), message);
                        }
                        break;
                    // Dropping OrdiniCliente on reaching the outcome phase means a later
                    // OnDataLoaded or SaveState sees null and forces DaRicalcolare to true.
                    case NomeFase.Esito:
                        ListaControllo.ShowPositiveResult = false;
                        Entity.OrdiniCliente = null;
                        break;
                }
            }          
        }

        /// <summary>
        /// Pre-action hook: the returned MessageList carries an Error item when the user declines a
        /// prompt.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            MessageList messageList = new MessageList();

            switch (action)
            {
                case "NextPhase":
                    // The reload decision applies only when leaving Filtri with a registration
                    // date set; all other transitions pass through untouched.
                    if (Entity.CurrentState == NomeFase.Filtri && !DBHelper.IsNullDate(Entity.DataRegistrazione))
                    {
                        // Rows already loaded: the user is asked before they are discarded.
                        if (Entity.OrdiniCliente != null && (!Entity.OrdiniCliente.Master.IsEmpty || !Entity.OrdiniCliente.Slave.IsEmpty))
                        {
                            // Prompts only when something changed and a recalculation is pending;
                            // otherwise the loaded rows and edited details are kept.
                            if (base.HasDataChanged && Entity.DaRicalcolare)
                            {
                                if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                                {
                                    messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                                    // This break leaves the whole switch, so the filter prompt and
                                    // the cache reset are skipped and the error is returned.
                                    break;
                                }

                                if (!CheckFiltri())
                                {
                                    if (ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                                    {
                                        messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                                        break;
                                    }
                                }

                                // Both caches are replaced only after both prompts are accepted,
                                // so a refusal keeps the earlier detail edits.
                                Entity.DaRicalcolare = true;
                                mDettagliModificatiProdottiFiniti = new Dictionary<DettagliModificati, DettagliVersamentoLavoratoResult>();
                                mDettagliModificatiMateriali = new Dictionary<DettagliModificati, DettagliVersamentoLavoratoResult>();
                            }
                        }
                        else
                        {
                            // Nothing loaded yet: the caches are reset before the filter prompt,
                            // so they are already empty even if the user then refuses.
                            Entity.DaRicalcolare = true;
                            mDettagliModificatiProdottiFiniti = new Dictionary<DettagliModificati, DettagliVersamentoLavoratoResult>();
                            mDettagliModificatiMateriali = new Dictionary<DettagliModificati, DettagliVersamentoLavoratoResult>();
                            if (!CheckFiltri())
                                if (ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                                    messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                        }
                    }
                    break;
                // Before the state is saved, DaRicalcolare gets the same rule as in OnDataLoaded.
                case "SaveState":
                    if (Entity.OrdiniCliente != null)
                        Entity.DaRicalcolare = Entity.DaRicalcolare || Entity.OrdiniCliente.Master.TableName == "" && Entity.OrdiniCliente.Master.TableName == "";
                    else
                        Entity.DaRicalcolare = true;
                    break;
            }

            return messageList;
        }

        /// <summary>
        /// Reacts to header-field edits; e.Property is the changed property name, matched with
        /// nameof or literal strings.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case nameof(ImpegniCliente):
                    // Enabling commitments preloads the registration range with the whole month of
                    // the application date (day 15 of a month gives the 1st through that month's
                    // last day); disabling it clears both ends to the null date.
                    if (Entity.ImpegniCliente)
                    {
                        AbilitaControlli_IC();
                        Entity.DataRegistrazioneDa_IC = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
                        Entity.DataRegistrazioneA_IC = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);
                    }
                    else
                    {
                        Entity.DataRegistrazioneDa_IC = DBHelper.NullDateValue;
                        Entity.DataRegistrazioneA_IC = DBHelper.NullDateValue;
                    }
                    Entity.DaRicalcolare = true;
                    break;
                // With revisions considered, choosing the start article unlocks the revision field
                // and fills it with the article's revision from the bill of materials, or with 0
                // when the lookup is not valid.
                case nameof(ArticoloDa_IC):
                    if (Entity.ConsideraRevisioni_IC && !string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC))
                    {
                        IdRevisioneProdottoFinito_IC.IsReadOnly = false;
                        DistintaBaseInfo result = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ArticoloDa_IC);
                        if (result.IsValid) Entity.IdRevisioneProdottoFinito_IC = result.IdRevisione;
                        else Entity.IdRevisioneProdottoFinito_IC = 0;
                    }
                    else
                    {
                        IdRevisioneProdottoFinito_IC.IsReadOnly = true;
                    }
                    Entity.DaRicalcolare = true;
                    break;
                // Toggling revisions changes which range fields are usable, so it goes through
                // GestisciAbilitazioneRevisione_IC.
                case nameof(ConsideraRevisioni_IC):
                    GestisciAbilitazioneRevisione_IC();
                    Entity.DaRicalcolare = true;
                    break;
                // Every filter listed below affects which rows the server loads, so changing any
                // of them only marks the data for recalculation.
                case "Descrizione_IC":
                case "DataRegistrazioneA_IC":
                case "CategoriaMerceologica":
                case "DataRegistrazioneDa_IC":
                case "DataDocumentoDa_IC":
                case "DataDocumentoA_IC":
                case "StatoDocumento_IC":
                case "DataPresuntaConsegnaDa_IC":
                case "DataPresuntaConsegnaA_IC":
                case "NumeroDocumentoDa_IC":
                case "CategoriaProvvigioni":
                case "NumeroDocumentoA_IC":
                case nameof(CategoriaCliente_IC):
                case "CategoriaStatistica":
                case nameof(ClasseOrdine_IC):
                case "IdAnagrafica_IC":
                case nameof(Deposito_IC):
                case "Priorita_IC":
                case nameof(ArticoloA_IC):
                case nameof(IdRevisioneProdottoFinito_IC):
                case "Famiglia":
                case "Classe":
                case "Natura":
                case "Marca":
                case "Modello":
                case "Reparto":
                case "CategoriaValorizzazione":
                    Entity.DaRicalcolare = true;
                    break;

                // Changing the causale refreshes its split type and may invalidate the current
                // contract.
                case nameof(CausaleAnaliticaCommessa):
                    if (!string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                    {
                        // When the lookup is not valid, TipoRipartoCausaleAnalitica keeps its
                        // previous value, and the compatibility check below uses that value.
                        var causaleResult = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CausaleAnaliticaCommessa);
                        if (causaleResult.IsValid)
                            Entity.TipoRipartoCausaleAnalitica = causaleResult.TipoRipartizione;

                        // Example: a contract of type Costi with a causale of type Ricavo fails
                        // the match, so contract and subcontract are cleared; a contract of type
                        // Entrambi is always kept.
                        if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi) //Se la commessa prevede riparto (indiff. non prevede comunque riparto)
                            if (! //Controllo sul risultato positivo dell'AND:
                                (Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo 
                                    || Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo                        
                             ))    
                            {
                                // Con commessa e sottocommessa compatibili procede, altrimenti rende nulli commessa e sottocommessa
                                Entity.Commessa = string.Empty;
                                Entity.SottoCommessa = string.Empty;
                            }
                    }
                    break;

                // Choosing a contract unlocks the subcontract and proposes the contract's default
                // subcontract.
                case nameof(Commessa):
                    Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

                    if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        var commessaResult = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                        if (commessaResult.IsValid)
                        {
                            // A blank default becomes string.Empty, so a stale subcontract from
                            // the previous contract is never kept.
                            Entity.SottoCommessa = !string.IsNullOrWhiteSpace(commessaResult.SottoCommessaDefault) ? commessaResult.SottoCommessaDefault : string.Empty;
                            Entity.TipoRipartoCommessa = commessaResult.TipoRiparto;
                            // Same compatibility rule as for the causale, but skipped when the
                            // causale has no split type (Nessuno), so without a causale any
                            // contract is accepted.
                            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno //Se non c'è causale o non prevede riparto analitico non prosegue col controllo della commessa
                                && Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi //Se la commessa prevede riparto (indiff. non prevede comunque riparto)
                                && !( //Controllo sul risultato positivo dell'AND:
                                    Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo 
                                    || Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo 
                             ))
                            {
                                // Con causale e sottocommessa compatibili procede, altrimenti rende nulli commessa e sottocommessa
                                Entity.Commessa = string.Empty;
                                Entity.SottoCommessa = string.Empty;
                            }
                        }
                    }
                    else
                        Entity.SottoCommessa = string.Empty;

                    break;
            }
        }

        /// <summary>
        /// Handles edits inside the grids: e.DataSlave tells which grid raised the change and
        /// e.Property which column.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.DataSlave)
            {
                case "OrdiniClienteMaster":
                    // Direct cast: the master grid is assumed to hold only finished-product rows.
                    RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottoFinito = (RigaProdottoFinitoSelezioniVersamentoLavorato)e.CurrentItem;
                    switch (e.Property)
                    {
                        case nameof(rigaProdottoFinito.QuantitaDaVersare):
                            // Zero or negative quantities are refused by restoring e.OldValue; the
                            // message tells the user to deselect the row instead.
                            if (rigaProdottoFinito.QuantitaDaVersare <= 0)
                            {
                                rigaProdottoFinito.QuantitaDaVersare = (decimal)e.OldValue;
                                MessageList message = new MessageList();
                                message.Add(new MessageItem("Il valore non è consentito. Deselezionare la riga", -1));
                                ClientCommand.ShowUserMessage(new TextItem("Valore non valido", -1), message);
                            }
                            else
                            {
                                // A positive change is sent to the server, which rescales the
                                // dependent material rows.
                                OnDataSlaveChanged_Master_QuantitaDaVersare(rigaProdottoFinito, (decimal)e.OldValue);
                            }
                            break;
                    }
                    break;
                case "OrdiniClienteSlave":
                    RigaMaterialeSelezioniVersamentoLavorato rigaMateriale = (RigaMaterialeSelezioniVersamentoLavorato)e.CurrentItem;
                    // masterRow is read here and not used in the branches below.
                    RigaProdottoFinitoSelezioniVersamentoLavorato masterRow = RigheProdottiFiniti.CurrentItem as RigaProdottoFinitoSelezioniVersamentoLavorato;
                    switch (e.Property)
                    {
                        case nameof(rigaMateriale.QuantitaDaScaricare):
                            OnDataSlaveChanged_Slave_QuantitaDaScaricare(e);
                            break;
                        // Editing the base quantity recomputes the factor from the two quantities:
                        // base 12 over quantity 3 gives 4 before ArrotondaFattoreConversione
                        // rounds it.
                        case nameof(rigaMateriale.QuantitaDaScaricareBase):
                            if (rigaMateriale.QuantitaDaScaricare != 0)
                            {
                                rigaMateriale.FattoreConversione = ProdottiBase.ArrotondaFattoreConversione((rigaMateriale.QuantitaDaScaricareBase / rigaMateriale.QuantitaDaScaricare));
                            }
                            else
                            {
                                // With no quantity to divide by, the factor falls back to 1 and
                                // the quantity is set equal to the base quantity.
                                rigaMateriale.FattoreConversione = 1;
                                rigaMateriale.QuantitaDaScaricare = rigaMateriale.QuantitaDaScaricareBase;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// The detail command is enabled only on a current finished-product row whose article is
        /// managed by details, locations or variants; other actions follow the base rules.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottoFinito = RigheProdottiFiniti.CurrentItem as RigaProdottoFinitoSelezioniVersamentoLavorato;
            RigaMaterialeSelezioniVersamentoLavorato rigaMateriale = RigheMateriali.CurrentItem as RigaMaterialeSelezioniVersamentoLavorato;

            if (action == "CMDettagliMovimentazioneProdottoFinito")
                return rigaProdottoFinito != null && (rigaProdottoFinito.GestitoDettagliOrUbicazioni || rigaProdottoFinito.GestitoVarianti);
            return base.OnAllowAction(action);
        }

        /// <summary>
        /// Handles context-menu commands on the current rows of both grids; each branch reads its
        /// own row.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottoFinito = RigheProdottiFiniti.CurrentItem as RigaProdottoFinitoSelezioniVersamentoLavorato;
            RigaMaterialeSelezioniVersamentoLavorato rigaMateriale = RigheMateriali.CurrentItem as RigaMaterialeSelezioniVersamentoLavorato;

            switch (action)
            {
                case "CMVisualizzaTesteDocumento":
                    ClientCommand.ShowCard("OrdiniCliente", rigaProdottoFinito.IdDocumento);
                    break;
                // Both stock-monitor commands build the same parameters (article, deposit, and the
                // registration date as calculation date) from the finished-product or the material
                // row.
                case "CMCruscottoArticoliProdottoFinito":
                    CruscottoArticoliParamEntity ParamsPf = new CruscottoArticoliParamEntity();
                    ParamsPf.Articolo = rigaProdottoFinito.Articolo;
                    ParamsPf.Deposito = rigaProdottoFinito.Deposito;
                    ParamsPf.DataCalcolo = Entity.DataRegistrazione;
                    CruscottoArticoliEntity entityPF = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", ParamsPf);
                    ClientCommand.ShowDataView("MonitorArticoli", entityPF);
                    break;
                case "CMCruscottoArticoliMateriale":
                    CruscottoArticoliParamEntity ParamsRM = new CruscottoArticoliParamEntity();
                    ParamsRM.Articolo = rigaMateriale.Articolo;
                    ParamsRM.Deposito = rigaMateriale.Deposito;
                    ParamsRM.DataCalcolo = Entity.DataRegistrazione;
                    CruscottoArticoliEntity entityRM = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", ParamsRM);
                    ClientCommand.ShowDataView("MonitorArticoli", entityRM);
                    break;
            }
        }

        /// <summary>
        /// Moving between finished-product rows re-applies the material column layout.
        /// </summary>
        private void RigheProdottiFiniti_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottoFinito = arg.CurrentItem as RigaProdottoFinitoSelezioniVersamentoLavorato;

            ImpostaVisibilitaColonneSlave(rigaProdottoFinito);
        }

        /// <summary>
        /// Prepares the detail popup for a finished-product row; leaving arg.CancelMessage set
        /// stops the popup from opening.
        /// </summary>
        private void RigheProdottiFiniti_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottoFinito = arg.CurrentItem as RigaProdottoFinitoSelezioniVersamentoLavorato;

            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(rigaProdottoFinito);

            if (arg.CancelMessage == null)
            {
                // Stored for RigheProdottiFiniti_OnDetailClose, which adds the result under this
                // key.
                mDettagliModificatiKey = new DettagliModificati(rigaProdottoFinito.IdDocumento, rigaProdottoFinito.IdRiga);
                mDettagliRigaProdottiFinitiResult = null;

                // The search compares IdDoc and IdRiga, so a row whose details were edited earlier
                // reopens with those edits instead of the server copy.
                mKey = mDettagliModificatiProdottiFiniti.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);

                if (mKey != null)
                {
                    mDettagliRigaProdottiFinitiResult = mDettagliModificatiProdottiFiniti[mKey];
                }
                else
                {
                    mDettagliRigaProdottiFinitiResult = AlbeTorProduzione.GetRigheDettagliRigaProdottiFinitiVersamentoLavoratoResult(mServerCommand.AlbeTor, rigaProdottoFinito.TipoDocumento, rigaProdottoFinito.IdDocumento, rigaProdottoFinito.IdRiga, null);
                }

                // When the result is not valid, arg.InputEntity is left unset.
                if (mDettagliRigaProdottiFinitiResult.IsValid)
                {
                    mParametriDettagli = Entity.GeneraParametriDettagliProdottiFiniti(rigaProdottoFinito, mDettagliRigaProdottiFinitiResult);

                    DettagliMovimentazioneModalEntity entity = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", mParametriDettagli);

                    // The popup entity is given the entity's header detail table for
                    // finished-product rows.
                    entity.TabellaTemporaneaDettagliMovimentazione = Entity.DettagliMovimentazioneTeste;
                    arg.InputEntity = entity;
                    arg.ClientParam = entity.CodiciCategorieVarianti;
                }
            }
        }

        /// <summary>
        /// Takes the details returned by the popup and relies on the fields set by
        /// RigheProdottiFiniti_OnDetailGetEntity for the same row.
        /// </summary>
        private void RigheProdottiFiniti_OnDetailClose(object result)
        {
            RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottiFiniti = RigheProdottiFiniti.CurrentItem as RigaProdottoFinitoSelezioniVersamentoLavorato;
            List<RigaDettaglioMovimentazioneBase> dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;

            // A null or empty result changes nothing, so closing the popup without details keeps
            // both the cache and the row.
            if (dettagliInseriti != null && dettagliInseriti.Count() > 0)
            {
                // Removing the key found at open time before adding the new key leaves one cache
                // entry per document/row pair.
                if (mKey != null)
                {
                    if (mDettagliModificatiProdottiFiniti.ContainsKey(mKey))
                    {
                        mDettagliModificatiProdottiFiniti.Remove(mKey);
                    }
                }

                // Totals of the returned details, compared below with the row's current
                // quantities.
                decimal sumDettagliModificatiTesta = dettagliInseriti.Sum(a => a.QtaDettaglio);
                decimal sumDettagliModificatiTestaQtaNonFatturata = dettagliInseriti.Sum(a => a.QtaNonFatturata);

                decimal beforeQuantitaDaVersare = rigaProdottiFiniti.QuantitaDaVersare;
                decimal beforeQuantitaNonFatturata = rigaProdottiFiniti.QuantitaNonFatturata;

                mDettagliRigaProdottiFinitiResult.DettagliMovimentazione = dettagliInseriti;
                mDettagliModificatiProdottiFiniti.Add(mDettagliModificatiKey, mDettagliRigaProdottiFinitiResult);

                // Editing details always selects the row, even when the quantities already match.
                rigaProdottiFiniti.IsSelected = TempTableColumnIsSelected.Selected;
                // Example: a row with 10 to deliver whose details total 8; with
                // ModificaQtaRigaQtaDettagli set the row becomes 8, and otherwise it keeps 10.
                if (beforeQuantitaDaVersare != sumDettagliModificatiTesta || beforeQuantitaNonFatturata != sumDettagliModificatiTestaQtaNonFatturata)
                {
                    if (Entity.ModificaQtaRigaQtaDettagli)
                    {
                        // The quantities are set inside RunWithoutNotification, and the quantity
                        // handling is then called once explicitly with the quantity from before
                        // the edit.
                        RunWithoutNotification(delegate
                        {
                            rigaProdottiFiniti.QuantitaDaVersare = sumDettagliModificatiTesta;
                            rigaProdottiFiniti.QuantitaNonFatturata = sumDettagliModificatiTestaQtaNonFatturata;
                        });

                        MessageList message = new MessageList();
                        message.Add(new MessageItem("La Quantità da Versare è stata modificata in base alle quantità dei dettagli", -1, MessageType.Info));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                        // With the old value 10 and the new value 8, the server receives a ratio
                        // of 0.8 for rescaling.
                        OnDataSlaveChanged_Master_QuantitaDaVersare(rigaProdottiFiniti, beforeQuantitaDaVersare);
                    }
                }

                MessageList messageList = new MessageList();
                CheckSostituzione(dettagliInseriti, messageList);
                if (messageList.Count > 0)
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
            }
        }

        /// <summary>
        /// Adds one info message for each replacement detail whose replaced detail number also
        /// appears in the list in the Added state.
        /// </summary>
        private void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
        {
            // A DettaglioSostituzione of 0 means the detail replaces nothing.
            List<RigaDettaglioMovimentazioneBase> dettagliSostitutiInseriti = dettagliInseriti.Where(a => a.DettaglioSostituzione != 0).ToList();
            foreach (RigaDettaglioMovimentazioneBase riga in dettagliSostitutiInseriti)
            {
                if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Added).Count() > 0)
                {
                    messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1, MessageType.Info, riga.DettaglioSostituzione.ToString()));
                }
            }
        }
        
        /// <summary>
        /// Materials version of the detail open; the cache lookup and hand-off fields work as in
        /// the finished-product handler.
        /// </summary>
        private void RigheMateriali_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaMaterialeSelezioniVersamentoLavorato rigaMateriale = arg.CurrentItem as RigaMaterialeSelezioniVersamentoLavorato;

            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(rigaMateriale);

            if (arg.CancelMessage == null)
            {
                mDettagliModificatiKeyMateriali = new DettagliModificati(rigaMateriale.IdDocumento, rigaMateriale.IdRiga);
                mDettagliRigaMaterialiResult = null;

                mKeyMateriali = mDettagliModificatiMateriali.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKeyMateriali.IdDoc && a.IdRiga == mDettagliModificatiKeyMateriali.IdRiga);

                if (mKeyMateriali != null)
                {
                    mDettagliRigaMaterialiResult = mDettagliModificatiMateriali[mKeyMateriali];
                }
                else
                {
                    mDettagliRigaMaterialiResult = AlbeTorProduzione.GetRigheDettagliRigaMaterialiVersamentoLavoratoResult(mServerCommand.AlbeTor, rigaMateriale.TipoDocumento, rigaMateriale.IdDocumento, rigaMateriale.IdRiga, null);
                }

                if (mDettagliRigaMaterialiResult.IsValid)
                {
                    mParametriDettagliMateriali = Entity.GeneraParametriDettagliMateriali(rigaMateriale, mDettagliRigaMaterialiResult);

                    // Deposit-to-deposit causali use their own popup layout; DetailItemName is set
                    // again on each open, so the choice follows the row being opened.
                    if (mParametriDettagliMateriali.Causale1_MovimentoDaDepositoADeposito)
                    {
                        RigheMateriali.DetailItemName = "DettagliMovimentazioneDepADep";
                    }
                    else
                    {
                        RigheMateriali.DetailItemName = "DettagliMovimentazione";
                    }

                    DettagliMovimentazioneModalEntity entity = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", mParametriDettagliMateriali);

                    // Material rows use the entity's row-level detail table, not the header table.
                    entity.TabellaTemporaneaDettagliMovimentazione = Entity.DettagliMovimentazioneRighe;
                    arg.InputEntity = entity;
                    arg.ClientParam = entity.CodiciCategorieVarianti;
                }
            }
        }

        /// <summary>
        /// Saves the edited material details and, depending on the settings, aligns the row
        /// quantities with them.
        /// </summary>
        private void RigheMateriali_OnDetailClose(object result)
        {
            RigaMaterialeSelezioniVersamentoLavorato rigaMateriale = RigheMateriali.CurrentItem as RigaMaterialeSelezioniVersamentoLavorato;
            List<RigaDettaglioMovimentazioneBase> dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;

            if (dettagliInseriti != null && dettagliInseriti.Count() > 0)
            {
                if (mKeyMateriali != null)
                {
                    if (mDettagliModificatiMateriali.ContainsKey(mKeyMateriali))
                    {
                        mDettagliModificatiMateriali.Remove(mKeyMateriali);
                    }
                }

                decimal sumDettagliModificatiTesta;
                decimal sumDettagliModificatiTestaBase;

                // For deposit-to-deposit moves, only the details flagged Segno.Negativo are
                // summed: two 5-unit details, one Negativo and one not, give 5 rather than 10.
                if (mParametriDettagliMateriali.Causale1_MovimentoDaDepositoADeposito)
                {
                    sumDettagliModificatiTesta = dettagliInseriti.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaDettaglio);
                    sumDettagliModificatiTestaBase = dettagliInseriti.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaDettaglioBase);
                }
                else
                {
                    sumDettagliModificatiTesta = dettagliInseriti.Sum(a => a.QtaDettaglio);
                    sumDettagliModificatiTestaBase = dettagliInseriti.Sum(a => a.QtaDettaglioBase);
                }

                // Only QuantitaDaScaricare is compared; when the option is on, the base quantity
                // is overwritten together with it.
                if (rigaMateriale.QuantitaDaScaricare != sumDettagliModificatiTesta)
                {
                    if (Entity.ModificaQtaRigaQtaDettagli)
                    {
                        // These sets are not wrapped in RunWithoutNotification.
                        rigaMateriale.QuantitaDaScaricare = sumDettagliModificatiTesta;
                        rigaMateriale.QuantitaDaScaricareBase = sumDettagliModificatiTestaBase;

                        MessageList message = new MessageList();
                        message.Add(new MessageItem("La Quantità Prelievo è stata modificata in base alle quantità dei dettagli", -1, MessageType.Info));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                    }
                }

                mDettagliRigaMaterialiResult.DettagliMovimentazione = dettagliInseriti;

                mDettagliModificatiMateriali.Add(mDettagliModificatiKeyMateriali, mDettagliRigaMaterialiResult);

                rigaMateriale.IsSelected = TempTableColumnIsSelected.Selected;

                MessageList messageList = new MessageList();
                CheckSostituzione(dettagliInseriti, messageList);
                if (messageList.Count > 0)
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
            }
        }
        /// <summary>
        /// Browser filter shared by both start and end article: it always restricts to production
        /// type Semilavorato.
        /// </summary>
        private void Articoli_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The where pattern ORs the two validity filters and ANDs the result with the
                // production type, so articles with a future end date or no end date pass.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.Semilavorato));
        }
        private void RigheMateriali_CodiceElemento_BrowserFilter(BrowserFilterArg arg)
        {
            var masterrows = RigheProdottiFiniti.CurrentItem as RigaProdottoFinitoSelezioniVersamentoLavorato;
            var slaverows = RigheMateriali.CurrentItem as RigaMaterialeSelezioniVersamentoLavorato;
        }

        private void RigheMateriali_IdRevisioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
        {

            var slaverows = RigheMateriali.CurrentItem as RigaMaterialeSelezioniVersamentoLavorato;
        }

        /// <summary>
        /// Blocks edits per column of a material row; leaving arg.CancelMessage null allows the
        /// edit.
        /// </summary>
        private void RigheMateriali_BeforeDataEdit(BeforeDataEditArg arg)
        {
            TextItem message = new TextItem("Campo non editabile", -1);

            RigaMaterialeSelezioniVersamentoLavorato rigaMateriale = arg.CurrentItem as RigaMaterialeSelezioniVersamentoLavorato;
            switch (arg.Property)
            {
                case nameof(RigaMaterialeSelezioniVersamentoLavorato.IsSelected):
                    // A row with nothing to unload cannot be selected.
                    if (rigaMateriale.QuantitaDaScaricare == 0)
                        arg.CancelMessage = message;
                    break;
                case "TipoFiglio":
                case nameof(RigaMaterialeSelezioniVersamentoLavorato.UnitaMisura):
                case nameof(RigaMaterialeSelezioniVersamentoLavorato.Articolo):
                case nameof(RigaMaterialeSelezioniVersamentoLavorato.Deposito):
                case nameof(RigaMaterialeSelezioniVersamentoLavorato.IdRevisioneSemilavorato):
                 case nameof(RigaMaterialeSelezioniVersamentoLavorato.TipoValorizzazioneCostoMateriali): 
                    // Rows marked Precompilata keep their article, type, unit, deposit, revision
                    // and costing type.
                    if (rigaMateriale.Precompilata)
                        arg.CancelMessage = message;
                    break;
                // These columns are always read-only.
                case "Sequenza":
                case nameof(RigaMaterialeSelezioniVersamentoLavorato.IdDistintaBase):
                case nameof(RigaMaterialeSelezioniVersamentoLavorato.QuantitaDisponibile):
                case "IdRevisioneSL":
                case nameof(RigaMaterialeSelezioniVersamentoLavorato.QuantitaRichiesta):
                    arg.CancelMessage = message;
                    break;


            }
        }

        /// <summary>
        /// With a causale whose split type is not Nessuno, the browser offers contracts of the
        /// matching type plus those of type Entrambi; Costo maps to Costi, and any other split type
        /// maps to Ricavi.
        /// </summary>
        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }

        /// <summary>
        /// Limits the subcontracts to those of the chosen contract; with a blank contract the list
        /// is unfiltered.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
        }

        /// <summary>
        /// Keeps the outcome window open and opens the selected movement card.
        /// </summary>
        void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            arg.CloseWindow = false;
            Pellarex.Magazzino.RigaEsitoPositivo rigaEsitoPositivo = arg.CurrentItem as Pellarex.Magazzino.RigaEsitoPositivo;
            if (arg.CurrentItem != null)
                ClientCommand.ShowCard("MovimentiMagazzino", rigaEsitoPositivo.IdMovMag);
        }
        #region Virtual Fields - Prodotto Finito Methods

        /// <summary>
        /// With revisions considered, the range collapses to the start article: the end article is
        /// cleared and locked and the revision is unlocked. Without them, the revision is locked
        /// and reset to 0.
        /// </summary>
        private void GestisciAbilitazioneRevisione_IC()
        {
            if (Entity.ConsideraRevisioni_IC)
            {
                ArticoloA_IC.IsReadOnly = true;
                Entity.ArticoloA_IC = string.Empty;
                IdRevisioneProdottoFinito_IC.IsReadOnly = false;
            }
            else
            {
                ArticoloA_IC.IsReadOnly = false;
                IdRevisioneProdottoFinito_IC.IsReadOnly = true;
                Entity.IdRevisioneProdottoFinito_IC = 0;
            }
        }
        #endregion
        /// <summary>
        /// Returns the popup cancel message for an article managed by neither details/locations nor
        /// variants; a null row gets no message, so the caller proceeds.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaProdottoFinitoSelezioniVersamentoLavorato riga)
        {
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
            {
                return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);
            }
            return null;
        }

        /// <summary>
        /// Material-row overload with the same rule.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaMaterialeSelezioniVersamentoLavorato riga)
        {
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
            {              
                return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);
            }
            return null;
        }

        /// <summary>
        /// True when at least one load filter is set: a non-null date, a nonzero id, state or
        /// priority, or a non-blank text field. The revision fields are not checked, so a revision
        /// alone counts as no filter.
        /// </summary>
        private bool CheckFiltri()
        {
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa_IC) || !DBHelper.IsNullDate(Entity.DataRegistrazioneA_IC) || !DBHelper.IsNullDate(Entity.DataDocumentoDa_IC) ||
                !DBHelper.IsNullDate(Entity.DataDocumentoA_IC) || !DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa_IC) || !DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA_IC)
                || Entity.IdAnagrafica_IC != 0 || Entity.StatoDocumento_IC != 0 || !string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_IC) || !string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_IC)
                || Entity.Priorita_IC != 0 || !string.IsNullOrWhiteSpace(Entity.ClasseOrdine_IC) || !string.IsNullOrWhiteSpace(Entity.CategoriaCliente_IC) 
                || !string.IsNullOrWhiteSpace(Entity.Deposito_IC) || !string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC) || !string.IsNullOrWhiteSpace(Entity.ArticoloA_IC) 
                || !string.IsNullOrWhiteSpace(Entity.Descrizione_IC) || !string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica) || !string.IsNullOrWhiteSpace(Entity.CategoriaStatistica) 
                || !string.IsNullOrWhiteSpace(Entity.Famiglia) || !string.IsNullOrWhiteSpace(Entity.Classe)|| !string.IsNullOrWhiteSpace(Entity.Natura)
                || !string.IsNullOrWhiteSpace(Entity.Marca) || !string.IsNullOrWhiteSpace(Entity.Modello) 
                || !string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni) || !string.IsNullOrWhiteSpace(Entity.Reparto) || !string.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// HiddenColumns is cleared first, so each call rebuilds the layout from scratch; with a
        /// fixed conversion factor, the factor and base-quantity columns are hidden and locked.
        /// </summary>
        private void ImpostaVisibilitaColonneSlave(RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottoFinito)
        {
            RigheMateriali.HiddenColumns.Clear();

            if (!Entity.AbilitaFattoreConversioneVariabile)
            {
                RigheMateriali.HiddenColumns.Add(nameof(RigaMaterialeSelezioniVersamentoLavorato.FattoreConversione));
                RigheMateriali_QuantitaDaScaricareBase.IsReadOnly = true;
                RigheMateriali.HiddenColumns.Add(nameof(RigaMaterialeSelezioniVersamentoLavorato.QuantitaDaScaricareBase));
                RigheMateriali_FattoreConversione.IsReadOnly = true;
            }
            else
            {
                RigheMateriali_QuantitaDaScaricareBase.IsReadOnly = false;
                RigheMateriali_FattoreConversione.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Selects the row when its quantity is nonzero and deselects it otherwise, then has the
        /// server rescale its materials and refreshes the loaded rows.
        /// </summary>
        private void OnDataSlaveChanged_Master_QuantitaDaVersare(RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottoFinito, decimal oldValue)
        {
            if (rigaProdottoFinito.QuantitaDaVersare != 0)
            {
                rigaProdottoFinito.IsSelected = TempTableColumnIsSelected.Selected;
            }
            else
            {
                rigaProdottoFinito.IsSelected = TempTableColumnIsSelected.Unselected;
            }

            Entity.RigaMasterModificata.IdInterno = rigaProdottoFinito.IdInterno;
            Entity.RigaMasterModificata.IdDocumento = rigaProdottoFinito.IdDocumento;
            // Example: old 10 and new 15 give a ratio of 1.5; an old value of 0 divides by 1, so
            // the ratio equals the new quantity.
            Entity.RigaMasterModificata.RapportoNewQtaOldQta = rigaProdottoFinito.QuantitaDaVersare / ((oldValue != 0) ? oldValue : 1);
            Entity.RigaMasterModificata.QtaNonFatturata = rigaProdottoFinito.QuantitaNonFatturata ;

            // The server action reads RigaMasterModificata, so these fields must be set before the
            // call.
            mServerCommand.ExecuteAction("OnDataSlaveChanged_Master_QuantitaDaVersare", Entity);

            // Reloads OrdiniCliente so the grids show the values changed on the server.
            mServerCommand.Refresh(Entity.OrdiniCliente);
        }

        /// <summary>
        /// Checks a new unload quantity and derives the base quantity; rows without an article are
        /// left unchanged.
        /// </summary>
        private void OnDataSlaveChanged_Slave_QuantitaDaScaricare(DataSlaveChangedEventArgs e)
        {
            RigaMaterialeSelezioniVersamentoLavorato rigaMateriale = (RigaMaterialeSelezioniVersamentoLavorato)e.CurrentItem;
            //se inserito articolo
            if (!string.IsNullOrWhiteSpace(rigaMateriale.Articolo))
            {
                // x % 1 is the fractional part: 2.5 gives 0.5, so the quantity is rejected for
                // serial-number articles and restored from e.OldValue.
                if ((rigaMateriale.GestitoMatricole && rigaMateriale.QuantitaDaScaricare % 1 != 0))
                {
                    MessageList message = new MessageList();
                    message.Add(new MessageItem("L'articolo è gestito a matricole, pertanto sono ammesse solo quantità intere", -1, "Quantita", MessageType.Error));
                    ClientCommand.ShowUserMessage(new TextItem("Articolo gestito a matricole: ", -1), message);
                    rigaMateriale.QuantitaDaScaricare = (decimal)e.OldValue;
                }

                // Runs after any revert: quantity 3 with factor 2.5 gives a base quantity of 7.5,
                // before ArrotondaQuantita rounds it.
                rigaMateriale.QuantitaDaScaricareBase = ProdottiBase.ArrotondaQuantita(rigaMateriale.QuantitaDaScaricare * rigaMateriale.FattoreConversione);
            }
        }

        /// <summary>
        /// Changing a material's deposit drops its movement details and applies the new deposit; a
        /// blank deposit changes nothing.
        /// </summary>
        private void OnDataSlaveChanged_Slave_Deposito(RigaMaterialeSelezioniVersamentoLavorato rigaMateriale)
        {
            if (!string.IsNullOrWhiteSpace(rigaMateriale.Deposito))
            {
                MessageList message = new MessageList();

                // Details are deleted for every row; the user is told only when the article is
                // managed by details, locations or variants.
                Entity.CancellaDettagliMovimentazione(rigaMateriale);
                if (rigaMateriale.GestitoDettagliOrUbicazioni || rigaMateriale.GestitoVarianti)
                {
                    message.Add(new MessageItem("I precedenti dettagli di movimentazione sono stati eliminati", -1, MessageType.Info));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                }

                Deposito deposito = AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, rigaMateriale.Deposito);
                Entity.SetDepositoScaricoMateriali(rigaMateriale, deposito);
            }
        }

        /// <summary>
        /// Every commitment filter follows ImpegniCliente; ConsideraRevisioni_IC also needs
        /// GestioneRevisioni, and the revision field also needs ConsideraRevisioni_IC.
        /// </summary>
        private void AbilitaControlli_IC()
        {
            ImpegniCliente.IsReadOnly = !Entity.ImpegniCliente;
            ArticoloDa_IC.IsReadOnly = !Entity.ImpegniCliente;
            ArticoloA_IC.IsReadOnly = !Entity.ImpegniCliente;
            ConsideraRevisioni_IC.IsReadOnly = !Entity.ImpegniCliente || !Entity.GestioneRevisioni;
            IdRevisioneProdottoFinito_IC.IsReadOnly = !Entity.ImpegniCliente || !Entity.ConsideraRevisioni_IC;
            Deposito_IC.IsReadOnly = !Entity.ImpegniCliente;
            ClasseOrdine_IC.IsReadOnly = !Entity.ImpegniCliente;
            Cliente_IC.IsReadOnly = !Entity.ImpegniCliente;
            CategoriaCliente_IC.IsReadOnly = !Entity.ImpegniCliente;
        }

        /// <summary>
        /// Restricts revisions to bills of materials of type DistintaBase whose code is the start
        /// article; with no start article the list is unfiltered.
        /// </summary>
        private void IdRevisioneProdottoFinito_IC_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC))
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa_IC));
                arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }

        /// <summary>
        /// Resets the order, article, revision and date filters to empty, zero or the null date;
        /// the category fields checked by CheckFiltri are not reset here.
        /// </summary>
        private void PulisciFiltri_IC()
        {
            Entity.NumeroDocumentoDa_IC = string.Empty;
            Entity.NumeroDocumentoA_IC = string.Empty;
            Entity.ClasseOrdine_IC = string.Empty;
            Entity.StatoDocumento_IC = 0;
            Entity.Priorita_IC = (short)0;
            Entity.IdAnagrafica_IC = 0;
            Entity.CategoriaCliente_IC = string.Empty;
            Entity.ArticoloDa_IC = string.Empty;
            Entity.ArticoloA_IC = string.Empty;
            Entity.ConsideraRevisioni_IC = false;
            Entity.IdRevisioneProdottoFinito_IC = 0;
            Entity.Descrizione_IC = string.Empty;
            Entity.DataRegistrazioneDa_IC = DBHelper.NullDateValue;
            Entity.DataRegistrazioneA_IC = DBHelper.NullDateValue;
            Entity.DataDocumentoDa_IC = DBHelper.NullDateValue;
            Entity.DataDocumentoA_IC = DBHelper.NullDateValue;
            Entity.DataPresuntaConsegnaDa_IC = DBHelper.NullDateValue;
            Entity.DataPresuntaConsegnaA_IC = DBHelper.NullDateValue;
            Entity.Deposito_IC = string.Empty;
        }
    }
}
