/*
 * Runs the production material-picking wizard. OnInit wires the grid, browser and outcome
 * handlers. OnDataLoaded and OnDataChanged keep the option checkboxes consistent and set
 * DaRicalcolare whenever a filter changes. Leaving the Filtri phase with changed data asks before
 * dropping the previous calculation. Per-row detail edits are cached by document and row in
 * mDettagliModificati: the detail window fills it through OnDetailGetEntity and then
 * OnDetailClose, and file import fills it in a loop. Both paths share the mDettagliModificatiKey
 * and mRigaDocumentoMorphingResult fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Magazzino;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Wizard manager for picking materials against production orders, built on the category wizard
    /// base so it inherits the article-category filters.
    /// </summary>
    public class PrelievoMaterialiManager : CategorieArticoliWizardManager
    {
        /// <summary>
        /// Server command created in OnInit and used for every server call here: AlbeTor lookups,
        /// GetEntity, ExecuteAction and Refresh. It is null until OnInit has run.
        /// </summary>
        protected WizardCommand mServerCommand;

        /// <summary>
        /// Checked before a row's edited details are stored in the cache, and reset to null when
        /// the user agrees to recalculate.
        /// </summary>
        private DettagliModificati mKey;
        /// <summary>
        /// Details result of the row being worked on. It comes from the cache or the server when a
        /// detail window opens or an imported row is processed, receives the edited lists, and is
        /// then stored in the cache.
        /// </summary>
        private DettagliRigaAvanzamentoOrdineProduzioneResult mRigaDocumentoMorphingResult;
        /// <summary>
        /// Document and row identifiers of the row being worked on. It is set when the detail
        /// window opens and read again in OnDetailClose as the cache key, so the two handlers must
        /// run in that order for the same row.
        /// </summary>
        private DettagliModificati mDettagliModificatiKey;
        /// <summary>
        /// Parameters built from the current row and its details result, passed to the server to
        /// build the detail window entity.
        /// </summary>
        private ParametriDettagli mParametriDettagli;

        #region go

        /// <summary>
        /// OnInit configures these descriptors right after base.OnInit returns, so they must be
        /// non-null by that point.
        /// </summary>
        public OperationResultControlDescriptor Esito { get; protected set; }
        public CodeControlDescriptor Articoli { get; protected set; }
        public CodeControlDescriptor CodiceFase { get; protected set; }
        public GridControlDescriptor RigheSelezione { get; protected set; }
        public ControlDescriptor ConsideraArticoliDisponibili { get; protected set; }
        public ControlDescriptor ForzaQtaPrelievoUgualeQtaRichiesta { get; protected set; }
        public ControlDescriptor ConsideraMateriePrimeDisponibiliWIP { get; protected set; }
        public ControlDescriptor ConsideraArticoliNoMagazzino { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        public ControlDescriptor ConsideraImpegnatoPressoProduzione { get; protected set; }

        #endregion

        /// <summary>
        /// Typed view of the base entity; the cast throws if mEntity holds any other type.
        /// </summary>
        public new PrelievoMaterialiEntity Entity
        {
            get
            {
                return (PrelievoMaterialiEntity)this.mEntity;
            }
        }

        /// <summary>
        /// Cache of edited detail lists per order row. Lookups match IdDoc and IdRiga field by
        /// field, not by key identity. The whole cache is replaced with an empty one when the user
        /// confirms a recalculation.
        /// </summary>
        private Dictionary<DettagliModificati, DettagliRigaAvanzamentoOrdineProduzioneResult> mDettagliModificati = new Dictionary<DettagliModificati, DettagliRigaAvanzamentoOrdineProduzioneResult>();

        public PrelievoMaterialiManager() : base() { }

        public override void OnInit()
        {
            base.OnInit();

            // Must come before any handler below runs, since they all reach the server through
            // this command.
            this.mServerCommand = CreateCommand<WizardCommand>();

            // The selection grid only lets the user edit existing rows; it lists the rows the
            // calculation produced.
            RigheSelezione.AllowAddNew = false;
            RigheSelezione.AllowDelete = false;
            Articoli.ViewName = "AnagraficaArticoli";
            CodiceFase.ViewName = "AnagraficaFasi";

            // Default detail form. OnDetailGetEntity switches it each time, depending on
            // ConsideraMateriePrimeDisponibiliWIP.
            RigheSelezione.DetailItemName = "DettagliMovimentazioneDepADep";
            RigheSelezione.BeforeDataEdit = RigheSelezione_BeforeDataEdit;
            RigheSelezione.OnDetailGetEntity = RigheSelezione_OnDetailGetEntity;
            RigheSelezione.OnDetailClose = RigheSelezione_OnDetailClose;

            // Selecting a row in the positive outcome list opens its warehouse movement.
            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;

            Commessa.ViewName = "Commesse";
            Commessa.BrowserFilter = Commessa_BrowserFilter;

            Sottocommessa.ViewName = "SottoCommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        /// <summary>
        /// Reapplies the chain of dependent options after loading, in a fixed order.
        /// ConsideraArticoliDisponibili locks and clears ForzaQta and NoMagazzino. ForzaQta locks
        /// and clears the WIP option. The WIP option unlocks ConsideraImpegnatoPressoProduzione.
        /// Each step reads a flag the previous step may have just cleared: for example,
        /// ConsideraArticoliDisponibili true forces ForzaQta to false, which then leaves the WIP
        /// option editable.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // abilitazione control sottocommessa
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            // A recalculation is forced when there is no previous result table, meaning
            // OrdiniProduzione is null or has a blank TableName.
            if (this.Entity.OrdiniProduzione != null)
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.OrdiniProduzione.TableName))
                {
                    this.Entity.DaRicalcolare = this.Entity.DaRicalcolare;
                }
                else
                {
                    this.Entity.DaRicalcolare = true;
                }
            }
            else
            {
                this.Entity.DaRicalcolare = true;
            }

            if (this.Entity.ConsideraArticoliDisponibili)
            {
                ForzaQtaPrelievoUgualeQtaRichiesta.IsReadOnly = true;
                Entity.ForzaQtaPrelievoUgualeQtaRichiesta = false;
                ConsideraArticoliNoMagazzino.IsReadOnly = true;
                Entity.ConsideraArticoliNoMagazzino = false;
            }
            else
            {
                ForzaQtaPrelievoUgualeQtaRichiesta.IsReadOnly = false;
                ConsideraArticoliNoMagazzino.IsReadOnly = false;
            }

            if (this.Entity.ForzaQtaPrelievoUgualeQtaRichiesta)
            {
                ConsideraMateriePrimeDisponibiliWIP.IsReadOnly = true;
                Entity.ConsideraMateriePrimeDisponibiliWIP = false;
            }
            else
            {
                ConsideraMateriePrimeDisponibiliWIP.IsReadOnly = false;
            }

            if (this.Entity.ConsideraMateriePrimeDisponibiliWIP)
            {
                ConsideraImpegnatoPressoProduzione.IsReadOnly = false;
            }
            else
            {
                ConsideraImpegnatoPressoProduzione.IsReadOnly = true;
                this.Entity.ConsideraImpegnatoPressoProduzione = false;
            }

            // The NoMagazzino column must follow the option's final value after the chain above.
            ImpostaVisibilitaColonne();

            CheckMagazzinoDaAggiornare();
        }

        protected override bool OnAllowAction(string action)
        {
            return base.OnAllowAction(action);
        }

        /// <summary>
        /// Context menu actions on the selection grid; riga is the current grid row, which the
        /// document and dashboard actions read.
        /// </summary>
        protected override void OnAction(string action)
        {
            RigaDocumentoSelezioniPrelievoMateriali riga = this.RigheSelezione.CurrentItem as RigaDocumentoSelezioniPrelievoMateriali;
            switch (action)
            {
                case "CMVisualizzaDocumento":
                    this.ClientCommand.ShowCard("OrdineProduzione", riga.IdDocumento);
                    break;
                case "CMCruscottoArticoli":
                    // The article dashboard is computed for the row's article and deposit as of
                    // the wizard's registration date.
                    CruscottoArticoliParamEntity param = new CruscottoArticoliParamEntity();
                    param.Articolo = riga.Articolo;
                    param.Deposito = riga.Deposito;
                    param.DataCalcolo = this.Entity.DataRegistrazione;
                    CruscottoArticoliEntity modal = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
                    ClientCommand.ShowDataView("MonitorArticoli", modal);
                    break;
                case "CMStampaListaPrelievo":
                    StampaListaPrelievo();
                    break;
                case "CMImportaArticoli":
                    ImportaRigheDaFile();
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // Runs only after moving forward into the Esito phase, and tells the user that
            // production deposit availability was assigned to the orders.
            if (action == "NextPhase" && this.Entity.CurrentState == "Esito")
            {
                if (this.Entity.AggiornamentoQtaPrelievoEffettuato)
                {
                    MessageList messaggi = new MessageList();
                    messaggi.Add(new MessageItem("Le disponibilità presenti sul deposito di Produzione sono state attribuite agli ordini di produzione selezionati.", MessageType.Info));
                    this.ClientCommand.ShowUserMessage(new TextItem("Prelievo Materiali"), messaggi);
                }
            }
        }

        /// <summary>
        /// Guards the move from Filtri to the next phase. An Error item in the returned list is how
        /// this method reports the user's refusal.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList praMessageList = new MessageList();

            if (action == "NextPhase" && this.Entity.CurrentState == "Filtri")
            {
                // The question is only asked when filters were changed and a previous result table
                // already exists; a first run goes ahead without asking.
                if (this.HasDataChanged && this.Entity.OrdiniProduzione != null && !string.IsNullOrWhiteSpace(this.Entity.OrdiniProduzione.TableName))
                {
                    UserMessageResult result = this.ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?"), UserMessageButton.YesNo);
                    if (result == UserMessageResult.No)
                    {
                        praMessageList.Add(new MessageItem("Operazione interrotta dall'utente", MessageType.Error));
                    }
                    else
                    {
                        // Confirming the recalculation drops every cached detail edit so that none
                        // is applied to rows that will be rebuilt.
                        this.Entity.DaRicalcolare = true;
                        mDettagliModificati = new Dictionary<DettagliModificati, DettagliRigaAvanzamentoOrdineProduzioneResult>();
                        mKey = null;
                    }
                }
                // Runs whatever the user answered, so the NoMagazzino column matches the current
                // option.
                ImpostaVisibilitaColonne();
            }

            return praMessageList;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // Any change to these filter fields invalidates the computed rows by setting
            // DaRicalcolare.
            switch (e.Property)
            {
                case "NumeroDocumentoDa":
                case "NumeroDocumentoA":
                case "DataRegistrazioneDa":
                case "CategoriaStatistica":
                case "DataRegistrazioneA":
                case "Deposito":
                case "Famiglia":
                case "Commessa":
                case "DepositoWIP":
                case "Descrizione":
                case "ArticoloDa":
                case "ArticoloA":
                case "CategoriaMerceologica":
                case "CategoriaProvvigioni":
                case "CategoriaValorizzazione":
                case "Reparto":
                case "Modello":
                case "Classe":
                case "Natura":
                case "Marca":
                case "SottoCommessa":
                case "CausaleAnaliticaCommessa":
                    this.Entity.DaRicalcolare = true;
                    // Picking an analytic causale stores its cost/revenue type and clears the
                    // order and sub-order if the order's type does not match it. An order matches
                    // when it is Entrambi, when it is Costi and the causale is Costo, or when it
                    // is Ricavi and the causale is Ricavo. For example, an order of type Costi
                    // with a Ricavo causale makes both halves of the test true, so both fields are
                    // emptied.
                    if (e.Property == "CausaleAnaliticaCommessa" && !string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                    {
                        CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.mServerCommand.AlbeTor, Entity.CausaleAnaliticaCommessa);
                        // If the causale is not valid, TipoRipartoCausaleAnalitica keeps its
                        // previous value and the check below uses that value.
                        if (causale.IsValid)
                        {
                            Entity.TipoRipartoCausaleAnalitica = causale.TipoRipartizione;
                        }
                        if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi)
                        {
                            if ((Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Costi || Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo) && (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Ricavi || Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo))
                            {
                                Entity.Commessa = string.Empty;
                                Entity.SottoCommessa = string.Empty;
                            }
                        }
                    }

                    // A new order unlocks the sub-order field, fills in the order's default
                    // sub-order or clears it, and adopts the order's cost/revenue type.
                    if (e.Property == "Commessa")
                    {
                        this.Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
                        if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                        {
                            Analitica.Commessa commessa = AlbeTorAnalitica.GetCommessa(this.mServerCommand.AlbeTor, Entity.Commessa);
                            if (commessa.IsValid)
                            {
                                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                                {
                                    Entity.SottoCommessa = commessa.SottoCommessaDefault;
                                }
                                else
                                {
                                    Entity.SottoCommessa = string.Empty;
                                }
                                Entity.TipoRipartoCommessa = commessa.TipoRiparto;
                                // The order is only checked against the causale once a causale
                                // type is set (not Nessuno); the pairing rule is the same as
                                // above.
                                if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno && Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi)
                                {
                                    if ((Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Costi || Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo) && (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Ricavi || Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo))
                                    {
                                        Entity.Commessa = string.Empty;
                                        Entity.SottoCommessa = string.Empty;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Clearing the order also clears the sub-order, which is then
                            // read-only.
                            Entity.SottoCommessa = string.Empty;
                        }
                    }

                    break;
                // Same option chain as OnDataLoaded, started from the top because the first option
                // changed.
                case "ConsideraArticoliDisponibili":
                    this.Entity.DaRicalcolare = true;
                    if (this.Entity.ConsideraArticoliDisponibili)
                    {
                        ForzaQtaPrelievoUgualeQtaRichiesta.IsReadOnly = true;
                        Entity.ForzaQtaPrelievoUgualeQtaRichiesta = false;
                        ConsideraArticoliNoMagazzino.IsReadOnly = true;
                        Entity.ConsideraArticoliNoMagazzino = false;
                    }
                    else
                    {
                        ForzaQtaPrelievoUgualeQtaRichiesta.IsReadOnly = false;
                        ConsideraArticoliNoMagazzino.IsReadOnly = false;
                    }

                    if (this.Entity.ForzaQtaPrelievoUgualeQtaRichiesta)
                    {
                        ConsideraMateriePrimeDisponibiliWIP.IsReadOnly = true;
                        Entity.ConsideraMateriePrimeDisponibiliWIP = false;
                    }
                    else
                    {
                        ConsideraMateriePrimeDisponibiliWIP.IsReadOnly = false;
                    }

                    if (this.Entity.ConsideraMateriePrimeDisponibiliWIP)
                    {
                        ConsideraImpegnatoPressoProduzione.IsReadOnly = false;
                    }
                    else
                    {
                        ConsideraImpegnatoPressoProduzione.IsReadOnly = true;
                        this.Entity.ConsideraImpegnatoPressoProduzione = false;
                    }

                    break;
                // Starts the chain at ForzaQta; the options above it are unaffected.
                case "ForzaQtaPrelievoUgualeQtaRichiesta":
                    this.Entity.DaRicalcolare = true;
                    if (this.Entity.ForzaQtaPrelievoUgualeQtaRichiesta)
                    {
                        ConsideraMateriePrimeDisponibiliWIP.IsReadOnly = true;
                        Entity.ConsideraMateriePrimeDisponibiliWIP = false;
                    }
                    else
                    {
                        ConsideraMateriePrimeDisponibiliWIP.IsReadOnly = false;
                    }

                    if (this.Entity.ConsideraMateriePrimeDisponibiliWIP)
                    {
                        ConsideraImpegnatoPressoProduzione.IsReadOnly = false;
                    }
                    else
                    {
                        ConsideraImpegnatoPressoProduzione.IsReadOnly = true;
                        this.Entity.ConsideraImpegnatoPressoProduzione = false;
                    }

                    break;
                // Last link of the chain: ConsideraImpegnatoPressoProduzione is only meaningful,
                // and only editable, while the WIP option is on.
                case "ConsideraMateriePrimeDisponibiliWIP":
                    this.Entity.DaRicalcolare = true;
                    if (this.Entity.ConsideraMateriePrimeDisponibiliWIP)
                    {
                        ConsideraImpegnatoPressoProduzione.IsReadOnly = false;
                    }
                    else
                    {
                        ConsideraImpegnatoPressoProduzione.IsReadOnly = true;
                        this.Entity.ConsideraImpegnatoPressoProduzione = false;
                    }

                    break;
                // The registration date does not force a recalculation. It updates the fiscal year
                // on the entity and repeats the warehouse-update warning.
                case "DataRegistrazione":
                    Esercizio esercizio = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.DataRegistrazione);
                    this.Entity.SetEsercizio(esercizio);
                    CheckMagazzinoDaAggiornare();
                    break;
            }
        }

        /// <summary>
        /// Entering a positive deposit or WIP quantity on a row selects it automatically. Setting
        /// the quantity back to zero leaves the selection unchanged.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.Property)
            {
                case "QuantitaEvadibile":
                case "QuantitaEvadibileWIP":
                    RigaDocumentoSelezioniPrelievoMateriali riga = e.CurrentItem as RigaDocumentoSelezioniPrelievoMateriali;
                    if (riga.QuantitaEvadibile > 0 || riga.QuantitaEvadibileWIP > 0)
                        riga.IsSelected = TempTableColumnIsSelected.Selected;
                    break;
            }
        }

        /// <summary>
        /// CloseWindow is set to false to keep the outcome window open. A movement card opens only
        /// when the row has a nonzero movement id.
        /// </summary>
        private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            arg.CloseWindow = false;
            RigaEsitoPositivo riga = arg.CurrentItem as RigaEsitoPositivo;
            if (arg.CurrentItem != null && riga.IdMovMag != 0)
            {
                this.ClientCommand.ShowCard("MovimentiMagazzino", riga.IdMovMag);
            }
        }

        #region Evento sui browser

        /// <summary>
        /// When the causale has a type, the order browser lists only orders of the matching type
        /// (Costo maps to Costi, otherwise Ricavi) or of type Entrambi. ForceWherePattern joins the
        /// two named parameters with OR. With no causale type, no filter is added.
        /// </summary>
        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo?TipoRipartoCdcCom.Costi: TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }

        /// <summary>
        /// Sub-orders are restricted to those of the chosen order; with no order, the browser is
        /// left unfiltered.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, this.Entity.Commessa));
            }
        }
        #endregion

        #region Events RigheSelezione
        /// <summary>
        /// On rows for articles not kept in stock, every edit is cancelled except changing
        /// IsSelected while the row is Selected. The user can deselect such a row but cannot change
        /// its quantities. For example, ticking IsSelected on an unselected NoMagazzino row is
        /// refused.
        /// </summary>
        private void RigheSelezione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaDocumentoSelezioniPrelievoMateriali riga = arg.CurrentItem as RigaDocumentoSelezioniPrelievoMateriali;
            if (riga.NoMagazzino)
            {
                if (!(riga.IsSelected == TempTableColumnIsSelected.Selected && arg.Property == "IsSelected"))
                {
                    arg.CancelMessage = new TextItem("Campo non editabile: articolo non gestito a magazzino");
                }
            }
        }

        /// <summary>
        /// Prepares the detail window for the current row. The row must manage details, locations
        /// or variants. The row's cached edits are used if present, otherwise they are fetched from
        /// the server. If the result is not valid, no InputEntity is set.
        /// </summary>
        private void RigheSelezione_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaDocumentoSelezioniPrelievoMateriali riga = arg.CurrentItem as RigaDocumentoSelezioniPrelievoMateriali;
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);
            if (arg.CancelMessage == null)
            {
                // Stored in a field so that OnDetailClose can file the edited result under the
                // same document and row.
                mDettagliModificatiKey = new DettagliModificati(riga.IdDocumento, riga.IdRiga);

                mRigaDocumentoMorphingResult = null;

                var key = mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);

                if (key != null)
                {
                    mRigaDocumentoMorphingResult = mDettagliModificati[key];
                }
                else
                {
                    mRigaDocumentoMorphingResult = AlbeTorProduzione.GetRigheDettagliRigaAvanzamentoOrdineProduzioneResult(mServerCommand.AlbeTor, riga.IdDocumento, riga.IdRiga, TipoAvanzamento.Ordine, null);
                }

                if (mRigaDocumentoMorphingResult.IsValid)
                {
                    mParametriDettagli = Entity.GeneraParametriDettagli(riga, mRigaDocumentoMorphingResult);

                    DettagliMovimentazioneModalEntity mod = null;

                    // Without the WIP option, the plain deposit-to-deposit detail form is used;
                    // with it, the substitution form is used and also receives the WIP details
                    // table.
                    if (!Entity.ConsideraMateriePrimeDisponibiliWIP)
                    {
                        RigheSelezione.DetailItemName = "DettagliMovimentazioneDepADep";
                        mod = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazioneDepADep", mParametriDettagli);
                    }
                    else
                    {
                        RigheSelezione.DetailItemName = "DettagliMovimentazioneSostituzione";
                        mod = mServerCommand.GetEntity<DettagliMovimentazioneSostituzioneModalEntity>("DettagliMovimentazioneSostituzione", mParametriDettagli);

                        (mod as DettagliMovimentazioneSostituzioneModalEntity).TabellaTemporaneaDettagliMovimentazioneSostituzione = Entity.TabellaDettagliMovimentazioneWIP;
                    }

                    // Both forms work on the entity's shared temporary details table, so edits
                    // made there stay visible to the wizard.
                    mod.TabellaTemporaneaDettagliMovimentazione = Entity.TabellaDettagliMovimentazione;
                    arg.InputEntity = mod;
                    arg.ClientParam = mod.CodiciCategorieVarianti;
                }
            }
        }

        /// <summary>
        /// Applies what the detail window returned to the current row and caches it. With the WIP
        /// option the window returns a whole RigaDocumentoMorphingResult; otherwise it returns only
        /// the list of details, wrapped here. It relies on mRigaDocumentoMorphingResult and
        /// mDettagliModificatiKey set when the window opened.
        /// </summary>
        private void RigheSelezione_OnDetailClose(object result)
        {
            RigaDocumentoMorphingResult resultDettagli = null;

            RigaDocumentoSelezioniPrelievoMateriali riga = this.RigheSelezione.CurrentItem as RigaDocumentoSelezioniPrelievoMateriali;

            if (Entity.ConsideraMateriePrimeDisponibiliWIP)
            {
                resultDettagli = result as RigaDocumentoMorphingResult;
            }
            else
            {
                resultDettagli = new RigaDocumentoMorphingResult();
                resultDettagli.DettagliMovimentazione = result as List<RigaDettaglioMovimentazioneBase>;
            }

            if (resultDettagli != null)
            {
                // Nothing is applied when both lists came back empty.
                if (resultDettagli.DettagliMovimentazione != null && resultDettagli.DettagliMovimentazione.Count > 0 || resultDettagli.DettagliMovimentazioneSostituzione.Count > 0)
                {
                    if (mKey != null && mDettagliModificati.ContainsKey(mKey))
                    {
                        mDettagliModificati.Remove(mKey);
                    }

                    // Previous quantities are kept so the code can tell whether the details
                    // changed them and can restore the WIP quantity if the check below fails.
                    decimal vecchiaQuantitaRigaDeposito = riga.QuantitaEvadibile;
                    decimal vecchiaQuantitaRigaWIP = 0;

                    if (Entity.ConsideraMateriePrimeDisponibiliWIP)
                    {
                        vecchiaQuantitaRigaWIP = riga.QuantitaEvadibileWIP;
                        mRigaDocumentoMorphingResult.DettagliMovimentazioneSostituzione = resultDettagli.DettagliMovimentazioneSostituzione;
                        // The WIP quantity becomes the total of the substitution details, e.g.
                        // details of 2 and 3 give 5.
                        riga.QuantitaEvadibileWIP = resultDettagli.DettagliMovimentazioneSostituzione.Sum(a => a.QtaDettaglio);
                    }

                    mRigaDocumentoMorphingResult.DettagliMovimentazione = resultDettagli.DettagliMovimentazione;

                    mDettagliModificati.Add(mDettagliModificatiKey, mRigaDocumentoMorphingResult);
                    // A row whose details were edited is always marked as selected.
                    riga.IsSelected = TempTableColumnIsSelected.Selected;

                    MessageList messageList = new MessageList();

                    if (Entity.ModificaQtaRigaQtaDettagli)
                    {
                        // The pick quantity is recomputed from the details with NrDettaglio equal
                        // to 1 only. For example, details (1, qty 3), (1, qty 2) and (2, qty 5)
                        // give 5.
                        riga.QuantitaEvadibile = resultDettagli.DettagliMovimentazione.Where(a => a.NrDettaglio == 1).Sum(a => a.QtaDettaglio);

                        if (vecchiaQuantitaRigaDeposito != riga.QuantitaEvadibile)
                        {
                            messageList.Add(new MessageItem("La Quantità Prelievo è stata modificata in base alle quantità dei dettagli", MessageType.Info));
                        }

                        if (Entity.ConsideraMateriePrimeDisponibiliWIP && vecchiaQuantitaRigaWIP != riga.QuantitaEvadibileWIP)
                        {
                            messageList.Add(new MessageItem("La Quantità Utilizzata sul deposito Terzista è stata modificata in base alle quantità dei dettagli", MessageType.Info));
                        }
                    }

                    // Adds an info message for each substitution that left the replaced detail
                    // unchanged.
                    CheckSostituzione(resultDettagli.DettagliMovimentazione, messageList);
                    // The WIP quantity may not exceed the requested quantity. With 10 requested
                    // and 12 in WIP details, the old WIP quantity is restored and the row is
                    // flagged as not verified. The cached details keep the new lists.
                    if (riga.QuantitaRichiesta < riga.QuantitaEvadibileWIP)
                    {
                        riga.QuantitaEvadibileWIP = vecchiaQuantitaRigaWIP;
                        messageList.Add(new MessageItem("La quantità utilizzata dal deposito di produzione per la materia prima {0} relativa all'ordine {1} non può essere maggiore della quantità richiesta ", MessageType.Error, new string[] { riga.Articolo, riga.NumeroDocumento }));
                        riga.RigaVerificata = false;
                    }
                    else
                        riga.RigaVerificata = true;

                    if (messageList.Count > 0)
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows only an informational warning; loading and editing go on normally.
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            if (this.Entity.MagazzinoDaAggiornare)
            {
                MessageList mess = new MessageList();
                mess.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", MessageType.Info));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), mess);
            }
        }

        /// <summary>
        /// The NoMagazzino column is shown only while articles not kept in stock are included.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonne()
        {
            if (this.Entity.ConsideraArticoliNoMagazzino)
            {
                RigheSelezione.HiddenColumns.Remove("NoMagazzino");
            }
            else
            {
                RigheSelezione.HiddenColumns.Add("NoMagazzino");
            }
        }

        /// <summary>
        /// Returns a message that blocks opening the details when the row's article manages neither
        /// details or locations nor variants. Returns null, which allows opening, when the row is
        /// null or either kind of management applies.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoSelezioniPrelievoMateriali riga)
        {
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
            {
                return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
            }
            return null;
        }

        /// <summary>
        /// For each detail that replaces another (DettaglioSostituzione nonzero), adds a message if
        /// the replaced detail is still in state Unchanged. One message is added per replacing
        /// detail, so two details replacing the same number give two messages.
        /// </summary>
        private void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
        {
            foreach (var riga in dettagliInseriti.Where(a => a.DettaglioSostituzione != 0))
            {
                if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Unchanged).Count() > 0)
                {
                    messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", MessageType.Info, new string[] { riga.DettaglioSostituzione.ToString() }));
                }
            }
        }

        private void StampaListaPrelievo()
        {
            // The entity is refreshed on the server first, so the report reads the current rows.
            mServerCommand.ExecuteAction("Refresh", Entity);

            ListaPrelievoReportEntity modal = null;
            modal = mServerCommand.GetEntity<ListaPrelievoReportEntity>("RptListaPrelievo");
            modal.MostraTotali = false;
            // The report covers only selected rows and shows no totals; the NoMagazzino option is
            // passed both on the entity and as a report parameter.
            modal.SoloSelezione = true;
            modal.ConsideraArticoliNoMagazzino = Entity.ConsideraArticoliNoMagazzino;
            modal.RigheDocumenti = this.Entity.OrdiniProduzione;

            ListaPrelievoParametri parametri = new ListaPrelievoParametri();
            parametri.ConsideraArticoliNoMagazzino = this.Entity.ConsideraArticoliNoMagazzino;
            this.ClientCommand.ShowReport("RptListaPrelievo", modal, parametri);
        }

        /// <summary>
        /// Imports rows from a file through a modal pre-filled with the current deposit, date and
        /// tables. A null result means the modal returned nothing, and the wizard is left
        /// unchanged. Otherwise the returned tables replace the entity's own, they are refreshed
        /// from the server, and the imported details are cached per row.
        /// </summary>
        private void ImportaRigheDaFile()
        {
            SelezioneSchemaImportazioneFilePrelievoMaterialiEntity modal = (SelezioneSchemaImportazioneFilePrelievoMaterialiEntity)mServerCommand.GetEntity<SelezioneSchemaImportazioneFilePrelievoMaterialiEntity>("SelezioneSchemaImportazioneFilePrelievoMateriali");

            modal.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.PrelievoMateriali;
            modal.Deposito = this.Entity.Deposito;
            modal.DataCalcolo = this.Entity.DataRegistrazione;
            modal.OrdiniProduzione = this.Entity.OrdiniProduzione;
            modal.TabellaDettagliMovimentazione = this.Entity.TabellaDettagliMovimentazione;
            modal.TabellaDettagliMovimentazioneWIP = this.Entity.TabellaDettagliMovimentazioneWIP;

            var result = ClientCommand.ShowModal<SelezioneSchemaImportazionePrelievoMaterialiOutput>("SelezioneSchemaImportazioneFilePrelievoMateriali", modal);

            if (result != null)
            {
                this.Entity.OrdiniProduzione = result.OrdiniProduzione;
                this.Entity.TabellaDettagliMovimentazione = result.TabellaDettagliMovimentazione;
                this.Entity.TabellaDettagliMovimentazioneWIP = result.TabellaDettagliMovimentazioneWIP;

                // Articles that could not be imported are reported when the result holds errors or
                // infos.
                if (result.ArticoliNonImportati.HasErrors || result.ArticoliNonImportati.HasInfos)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), result.ArticoliNonImportati);
                }
                mServerCommand.Refresh(this.Entity.OrdiniProduzione);
                mServerCommand.Refresh(this.Entity.TabellaDettagliMovimentazione);
                mServerCommand.Refresh(this.Entity.TabellaDettagliMovimentazioneWIP);

                GestioneDettagliModificatiDaImportazioneRigheDaFile(result.RigheSelezionate, result.RigheDettagliMovimentazione);
            }
        }

        /// <summary>
        /// Does for each imported row what opening and closing the detail window do, without any
        /// UI. It takes the row's details from the cache or the server and keeps the imported
        /// details with the same document and row. Rows with no imported details are not cached.
        /// Because it reuses the shared fields, they refer to the last processed row afterwards.
        /// </summary>
        private void GestioneDettagliModificatiDaImportazioneRigheDaFile(List<RigaDocumentoSelezioniPrelievoMateriali> righeSelezionate, List<RigaDettaglioMovimentazioneBase> righeDettagliMovimentazione)
        {
            foreach (var rigaSelezione in righeSelezionate)
            {
                mDettagliModificatiKey = new DettagliModificati(rigaSelezione.IdDocumento, rigaSelezione.IdRiga);

                mRigaDocumentoMorphingResult = null;

                var key = mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);

                if (key != null)
                {
                    mRigaDocumentoMorphingResult = mDettagliModificati[key];
                }
                else
                {
                    mRigaDocumentoMorphingResult = AlbeTorProduzione.GetRigheDettagliRigaAvanzamentoOrdineProduzioneResult(mServerCommand.AlbeTor, rigaSelezione.IdDocumento, rigaSelezione.IdRiga, TipoAvanzamento.Ordine, null);
                }

                RigaDocumentoMorphingResult resultDettagli = null;
                resultDettagli = new RigaDocumentoMorphingResult();

                // Imported details are matched to the row by document id and row id.
                resultDettagli.DettagliMovimentazione = righeDettagliMovimentazione.Where(a => a.IdDocumento == rigaSelezione.IdDocumento && a.IdRiga == rigaSelezione.IdRiga).ToList();

                if (resultDettagli != null)
                {
                    if (resultDettagli.DettagliMovimentazione != null && resultDettagli.DettagliMovimentazione.Count > 0 || resultDettagli.DettagliMovimentazioneSostituzione.Count > 0)
                    {
                        if (mKey != null && mDettagliModificati.ContainsKey(mKey))
                        {
                            mDettagliModificati.Remove(mKey);
                        }

                        // Substitution details replace the cached ones, and the row's WIP quantity
                        // is updated, only when the WIP option is on and the list has entries.
                        if (Entity.ConsideraMateriePrimeDisponibiliWIP && resultDettagli.DettagliMovimentazioneSostituzione.Count > 0)
                        {
                            mRigaDocumentoMorphingResult.DettagliMovimentazioneSostituzione = resultDettagli.DettagliMovimentazioneSostituzione;
                            rigaSelezione.QuantitaEvadibileWIP = resultDettagli.DettagliMovimentazioneSostituzione.Sum(a => a.QtaDettaglio);
                        }

                        mRigaDocumentoMorphingResult.DettagliMovimentazione = resultDettagli.DettagliMovimentazione;

                        mDettagliModificati.Add(mDettagliModificatiKey, mRigaDocumentoMorphingResult);
                    }
                }
            }
        }

    }
}
