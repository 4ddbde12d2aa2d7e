/*
 * Adapts the purchase-document card to subcontractor work orders by overriding the base manager's
 * hooks for lookup filters, row edit and delete checks, change events, actions and
 * document-operation settings. Loading and each header, tail (CodaDocumento) or row change
 * recompute the read-only state of the finished-product shipping fields, the analytic generation
 * type and the rows grid, so those helpers must be rerun after any change they depend on. State is
 * shared through the typed Entity, the control descriptors exposed as properties and the current
 * row in RigheDocumento.CurrentItem. Actions are gated by OnAllowAction and run by OnAction, which
 * open the importer, recalculate finished-product cost through a server call, start the material
 * picking wizard or open the transformation modal.
 */
using Pellarex.Analitica;
using Pellarex.DistintaBase;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Terzisti;
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Terzisti
{
    /// <summary>
    /// Card manager for subcontract work orders; most overrides call the base implementation first
    /// and then narrow or extend its result, while the row delete and edit checks return before the
    /// base when a row came from the picking list.
    /// </summary>
    public class OrdineDiLavorazioneManager : DocumentoAcquistoManager
    {     
        /// <summary>
        /// These three overrides give the base manager the view used for document properties, the
        /// report item used for printing and the registry view used for the counterpart, which here
        /// is the subcontractor registry.
        /// </summary>
        protected override string GetViewNameProprietaDocumento
        {
            get { return "ProprietaOrdiniDiLavorazione"; }
        }

        protected override string GetItemNameStampa
        {
            get { return "RptStampaOrdineLavorazione"; }
        }

        protected override string GetViewNameAnagrafica
        {
            get
            {
                return "AnagraficaTerzisti";
            }
        }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public OrdineDiLavorazioneManager()
            : base()
        {
           
        }

        #endregion 

        #region Properties

        /// <summary>
        /// Typed view of the base mEntity that every method here relies on; the explicit cast
        /// throws InvalidCastException if the base ever holds a different entity type.
        /// </summary>
        public OrdineDiLavorazioneEntity Entity
        {
            get { return (OrdineDiLavorazioneEntity)mEntity; }
        }

        /// <summary>
        /// These descriptors have protected setters and are never assigned here; the methods below
        /// only toggle IsReadOnly or HiddenValues on the ones they use.
        /// </summary>
        public ComboControlDescriptor RigheDocumento_TipoValorizzazioneCosto { get; protected set; }

        /// <summary>
        /// IdIndirizzoCaricoProdottoFinito and TerzistaCaricoProdottoFinito exclude each other:
        /// once a subcontractor for the finished-product load is set, the address id is locked, and
        /// once an address id is set, the subcontractor is locked.
        /// </summary>
        public CodeControlDescriptor IdIndirizzoCaricoProdottoFinito { get; protected set; }

        public CodeControlDescriptor TerzistaCaricoProdottoFinito { get; protected set; }

        public CodeControlDescriptor IndirizzoTerzistaCaricoProdottoFinito { get; protected set; }

        public ControlDescriptor StatoFatturazione { get; protected set; }

        public CodeControlDescriptor CausaleAnalitica { get; protected set; }

        public ControlDescriptor TipoGenerazioneMovimento { get; protected set; }


        #endregion

        #region Methods

        #region Event Method

        /// <summary>
        /// Restricts the analytic causal lookup to records whose TipoRipartizione equals Varianti.
        /// </summary>
        private void CausaleAnalitica_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", null, DataType.Int, Operator.Equal, TipoRipartoAnalitico.Varianti));
        }




        /// <summary>
        /// Shows only order classes of the registration year; a registration date in year Y yields
        /// the filter Anno = Y, so changing the date to another year changes the classes offered.
        /// </summary>
        private void CodClasse_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
        }

        /// <summary>
        /// Removes the document's own subcontractor from the list, so the finished product can only
        /// be loaded to a different subcontractor.
        /// </summary>
        private void TerzistaCaricoProdottoFinito_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("IdAnagrafica", "STDAnagrafiche.IdAnagrafica", null, DataType.Int, Operator.NotEqual, Entity.IdAnagrafica));
        }


        /// <summary>
        /// Both parameters are added, so only shipping-type addresses of the subcontractor chosen
        /// for the finished-product load are listed; with no subcontractor chosen the filter asks
        /// for IdAnagrafica equal to zero.
        /// </summary>
        private void IndirizzoCaricoProdottoFinito_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.CodaDocumento.TerzistaCaricoProdottoFinito));
            filter.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.SpedizioneMerce));
        }

        /// <summary>
        /// Runs the base delete handling first, then re-evaluates the locks that depend on which
        /// rows remain.
        /// </summary>
        protected override void RigheDocumento_AfterDelete(AfterDeleteArg arg)
        {
            base.RigheDocumento_AfterDelete(arg);

            // The load subcontractor is locked while an address id is set or any finished-product
            // row exists; deleting the last finished-product row with no address set unlocks it.
            // The same expression is repeated in the tail, row-type and article change handlers
            // and in AbilitaSpedizioneCaricoProdottiFiniti.
            TerzistaCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 || Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(r => r.TipoRiga == TipoRigaDocumento.ProdottoFinito).Count() > 0; 
            AbilitaTipoGenerazioneAnalitica();
        }



        /// <summary>
        /// sblocca tipo generazione analitica quando le righe sono vuote
        /// </summary>
        private void AbilitaTipoGenerazioneAnalitica()
        {
            //se le righe sono piene non riesce a modificare mai
            TipoGenerazioneMovimento.IsReadOnly = !Entity.GeneraAnaliticaComTerz || Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Count() != 0;
        }

        /// <summary>
        /// Narrows the article lookup for Articolo and ProdottoFinito rows to items whose type
        /// differs from Articolo and whose production type is PF_Raggruppamento. The current item
        /// must be a RigaDocumentoAcquisto, because its TipoRiga is read without a null check.
        /// </summary>
        protected override void RigheDocumento_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            base.RigheDocumento_Articolo_BrowserFilter(arg);

            TipoRigaDocumento tipoRigaNew = (RigheDocumento.CurrentItem as RigaDocumentoAcquisto).TipoRiga;
            if (tipoRigaNew == TipoRigaDocumento.Articolo || tipoRigaNew == TipoRigaDocumento.ProdottoFinito)
            {
                // When a forced WHERE pattern already exists, the new parameter name is appended
                // with AND so it joins the existing pattern; when the pattern is empty or blank it
                // is left unchanged.
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern += "AND TipoArticolo ";
                arg.Filters.Add(new DataParameter("TipoArticolo", "TipoArticolo", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, TipoArticolo.Articolo));

                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern += "AND TipoArticoloProduzione ";
                arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.PF_Raggruppamento));
            }
        }


        /// <summary>
        /// Rows generated by the picking list cannot be deleted: the cancel message names the row
        /// number and the method returns before the base checks run.
        /// </summary>
        protected override void RigheDocumento_BeforeDelete(BeforeDeleteArg arg)
        {
            var currenRow = arg.CurrentItem as RigaDocumentoOrdineDiLavorazione;

            if (currenRow.RigaAutomaticaPicking)
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è stata generata automaticamente dal Picking List Terzista", -1, new string[] { currenRow.NumeroRiga.ToString() });
                return;
            }

            base.RigheDocumento_BeforeDelete(arg);
        }

        /// <summary>
        /// Same guard as for deletion: any edit of a picking-generated row is cancelled before the
        /// base edit rules are evaluated.
        /// </summary>
        protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
        {
            var currenRow = args.CurrentItem as RigaDocumentoOrdineDiLavorazione;

            if (currenRow.RigaAutomaticaPicking)
            {
                args.CancelMessage = new TextItem("Impossibile modificare, la riga {0} è stata generata automaticamente dal Picking List Terzista", -1, new string[] { currenRow.NumeroRiga.ToString() });
                return;
            }

            base.RigheDocumento_BeforeDataEdit(args);

            #region Spedizione Carichi Prodotti Finiti

            // None of these blocks returns, so several may assign CancelMessage for the same edit
            // and the last assignment wins; most use the same text, except the valuation type
            // message.
            if (args.Property == "Causale1" || args.Property == "Causale2" || args.Property == "Deposito1" || args.Property == "Deposito2")
            {
                //causale e deposito non editabili se: 
                //riga scarico componenti evasa (DaFatturare=true)
                //riga fase lavoro 
                if (currenRow.TipoRiga == TipoRigaDocumento.Lavorazione ||
                    (currenRow.TipoRiga == TipoRigaDocumento.MateriaPrima && currenRow.DaFatturare))
                {
                    args.CancelMessage = new TextItem("Campo non editabile");
                }

            }
            // For finished-product rows only the first causal and first deposit remain editable;
            // for example, editing Deposito2 on a ProdottoFinito row is cancelled while Deposito1
            // is allowed.
            if (args.Property == "Causale2" || args.Property == "Deposito2")
            {
                if (currenRow.TipoRiga == TipoRigaDocumento.ProdottoFinito)
                {
                    args.CancelMessage = new TextItem("Campo non editabile");
                }
            }

            #endregion

            // The cost valuation type can be set only on row types other than Articolo,
            // Lavorazione and Nota, such as MateriaPrima or ProdottoFinito rows.
            if (args.Property == "TipoValorizzazioneCosto")
            {
                if (currenRow.TipoRiga == TipoRigaDocumento.Articolo || currenRow.TipoRiga == TipoRigaDocumento.Lavorazione || currenRow.TipoRiga == TipoRigaDocumento.Nota)
                {
                    args.CancelMessage = new TextItem("Impossibile inserire un tipo di valorizzazione");
                }
            }

            // The to-be-invoiced flag is locked on finished-product rows; on raw-material rows its
            // change is handled in OnDataSlaveChanged.
            if (args.Property == "DaFatturare")
            {
                if (currenRow.TipoRiga == TipoRigaDocumento.ProdottoFinito )
                {
                    args.CancelMessage = new TextItem("Campo non editabile");
                }
            }


            // Selects the causal lookup view before Causale1 is browsed: raw-material rows get the
            // deposit-to-deposit causals and every other row type gets the non deposit-to-deposit
            // ones. This runs even when an earlier block has already set a cancel message.
            if (args.Property == "Causale1")
            {
                if(currenRow.TipoRiga == TipoRigaDocumento.MateriaPrima)
                    this.RigheDocumento_CausaleMagazzino.ViewName = "CausaliMagMovimentiDepToDep";
                else
                    this.RigheDocumento_CausaleMagazzino.ViewName = "CausaliMagMovimentiNODepToDep";
            }
        }

        /// <summary>
        /// Chooses the quantity-sign filter of the row causal lookup from the current row:
        /// ProdottoFinito rows ask for Positivo, every other row type asks for Negativo.
        /// </summary>
        protected override void RigheDocumento_CausaleMagazzino_BrowserFilter(BrowserFilterArg arg)
        {
            base.RigheDocumento_CausaleMagazzino_BrowserFilter(arg);

            RigaDocumentoAcquisto riga = this.RigheDocumento.CurrentItem as RigaDocumentoAcquisto;
           
            // With no current row the filters are left as the base set them, including any
            // FlagQtaDisponibile parameter from an earlier call.
            if (riga != null)
            {
                //rimuovo il filtro altrimenti si accumulano filtri ad ogni cambio riga (ottenendo alla fine righe vuote)
                if (arg.Filters.Contains("FlagQtaDisponibile"))
                    arg.Filters.Remove("FlagQtaDisponibile");

                if (riga.TipoRiga == TipoRigaDocumento.ProdottoFinito)
                    arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
                else
                    arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));

            }
        }

        /// <summary>
        /// The header causal lookup always asks for a positive quantity flag, whatever rows the
        /// document holds.
        /// </summary>
        protected override void CodCausale_BrowserFilter(BrowserFilterArg arg)
        {
            base.CodCausale_BrowserFilter(arg);
            //rimuovo il filtro altrimenti si accumulano filtri ad ogni cambio riga (ottenendo alla fine righe vuote)
            if (arg.Filters.Contains("FlagQtaDisponibile"))
                arg.Filters.Remove("FlagQtaDisponibile");

            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
        }


        /// <summary>
        /// Base loading runs first; then column visibility, the class lock, the shipping locks, the
        /// analytic type lock and the rows lock are applied in that order, because each reads
        /// values the base has just loaded.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaVisibilitaColonneMagazzinoSulleRighe();

            // Once a number has been assigned, the order class can no longer change, since
            // OnDataChanged_CodClasse uses the class to renumber.
            CodClasse.IsReadOnly = Entity.NumerazioneGiaAssegnata;

            AbilitaSpedizioneCaricoProdottiFiniti();
            AbilitaTipoGenerazioneAnalitica();
            AbilitaRigheDocumento();
        }

        /// <summary>
        /// For the purchase-request importer, the base messages are kept (a null result becomes an
        /// empty list) and a warning bound to IdAnagrafica is added when no subcontractor is set;
        /// other actions return the base result unchanged.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "ImportatoreRichiesteDiAcquisto")
            {
                MessageList Result = base.OnBeforeAction(action);
                if (Result == null) Result = new MessageList();

                if (Entity.IdAnagrafica == 0)
                    Result.Add(new MessageItem("Impostare il terzista", -1, "IdAnagrafica", MessageType.Warning));

                return Result;
            }
            return base.OnBeforeAction(action);
        }



        /// <summary>
        /// Dispatches header changes after the base has processed them; properties not listed here
        /// get only the base handling.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "IdAnagrafica":
                    AbilitaSpedizioneCaricoProdottiFiniti();
                    break;

                case "ClasseOrdine":
                    OnDataChanged_CodClasse();
                    break;

                case "GeneraAnaliticaComTerz":
                    OnDataChanged_GeneraAnaliticaComTerz();
                    break;

                // This warning is shown on every change that leaves the type at SenzaMovimento,
                // because AbilitaRigheDocumento then locks the rows whenever analytic generation
                // is enabled.
                case "TipoGenerazioneMovimentoAna":
                    {
                        //durante il caricamento a volte hanno valore amministraticvo e righe diventano mmut.
                        //sollevo questo avviso per dire di impostare il tipo, altrimenti le righe rimangono disabilitate
                        if (Entity.TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.SenzaMovimento)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione! Occorre indicare un Tipo Generazione Movimento Analitico per abilitare le righe del documento"));
                        }
                        AbilitaRigheDocumento();
                    }
                    break;
            }
        }

        /// <summary>
        /// The current row can be null; the DaFatturare and IdRevisioneSemilavorato branches read
        /// it without checking, so they rely on the change coming from a selected row.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            RigaDocumentoOrdineDiLavorazione currentRow = RigheDocumento.CurrentItem as RigaDocumentoOrdineDiLavorazione;

            switch (e.DataSlave)
            {
                case "RigheDocumento":
                    {
                        // The lock on the analytic generation type depends on the row count, so it
                        // is recomputed on every row property change.
                        AbilitaTipoGenerazioneAnalitica();

                        switch (e.Property)
                        {
                            // When a raw-material row with details, locations or variants changes
                            // DaFatturare, the user must confirm. Answering No restores the old
                            // boxed bool and returns, skipping the entity update, the analytic
                            // update and the totals.
                            case "DaFatturare":
                                {
                                    //ckeck ubicazioni o dettagli prima di cambiare 
                                    if (currentRow.TipoRiga == TipoRigaDocumento.MateriaPrima && (currentRow.GestitoDettagliOrUbicazioni || currentRow.GestitoVarianti))
                                    {
                                        if (ClientCommand.ShowUserMessage(new TextItem("Modificando l'opzione Da Fatturare verranno cancellati i dettagli di movimentazione precedentemente impostati. Vuoi continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                                        {
                                            currentRow.DaFatturare = (bool)e.OldValue;
                                            return;
                                        }
                                    }

                                    // Order matters: the entity first applies the new flag to the
                                    // raw-material row, then the analytic info is derived from
                                    // that state, and only then are the totals recalculated.
                                    Entity.SetMateriaPrimaDaFatturare(currentRow);

                                    //analitica
                                    ImpostaInfoAnaliticaComRiga(currentRow);

                                    CalcolaTotali(false);

                                }
                                break;

                            // The cost valuation type follows the selected semi-finished revision;
                            // if the lookup returns an invalid result, the row keeps its current
                            // valuation type.
                            case "IdRevisioneSemilavorato":
                                {
                                    //aggiorno campo TipoValorizzazioneCosto in base al semilavorato
                                    var SemiLavoratoSelezionato = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, currentRow.Articolo, currentRow.IdRevisioneSemilavorato);
                                    if (SemiLavoratoSelezionato.IsValid)
                                        currentRow.TipoValorizzazioneCosto = SemiLavoratoSelezionato.TipoValorizzazioneProdottoFinito;
                                }
                                break;
                        }
                    }
                    break;

                case "CodaDocumento":
                    {
                        switch (e.Property)
                        {
                            // Setting an address id locks the load subcontractor. The
                            // subcontractor's own address stays editable only when no address id
                            // is set and a subcontractor is chosen; for example, id 0 with
                            // subcontractor 7 leaves it editable.
                            case "IdIndirizzoCaricoProdottoFinito":
                                {
                                    TerzistaCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 || Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(r => r.TipoRiga == TipoRigaDocumento.ProdottoFinito).Count() > 0;
                                    IndirizzoTerzistaCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 || Entity.CodaDocumento.TerzistaCaricoProdottoFinito == 0;
                                }
                                break;

                            // A non-zero subcontractor locks the address id. The subcontractor
                            // address is cleared only when a previous subcontractor existed, so
                            // the first choice made from 0 keeps any address already entered.
                            // OldValue must be a boxed int for the cast to succeed.
                            case "TerzistaCaricoProdottoFinito":
                                {
                                    IdIndirizzoCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.TerzistaCaricoProdottoFinito != 0;
                                    IndirizzoTerzistaCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 || Entity.CodaDocumento.TerzistaCaricoProdottoFinito == 0;

                                    //se il terzista cambia resetto il campo indirizzo
                                    if (((int)e.OldValue != 0))
                                        Entity.CodaDocumento.IndirizzoTerzistaCaricoProdottoFinito = 0;

                                }
                                break;
                        }
                    }
                    break;

            }
        }


        /// <summary>
        /// creazione riga base
        /// </summary>
        /// <returns></returns>
        protected override RigaDocumentoAcquisto CreateRiga()
        {
            // Every row created through the base is a RigaDocumentoOrdineDiLavorazione, which the
            // as-casts in this class rely on.
            return new RigaDocumentoOrdineDiLavorazione();
        }

        /// <summary>
        /// gestione cambio TipoRiga (evento implementato nella classe base)
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="oldTipoRiga"></param>
        protected override void OnDataSlaveChanged_TipoRiga(RigaDocumentoOperativo riga, TipoRigaDocumento oldTipoRiga)
        {
            // A row can become or stop being a finished product here, so both the valuation
            // options and the load subcontractor lock are refreshed after the base handling.
            base.OnDataSlaveChanged_TipoRiga(riga, oldTipoRiga);

            //modifica la visualizzazione del tipo valorizzazione in base al tipo riga
            VisualizzaTipoValorizzazione(riga);
               
            TerzistaCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 || Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(r => r.TipoRiga == TipoRigaDocumento.ProdottoFinito).Count() > 0;
        }

        /// <summary>
        /// gestione cambio Articolo (evento implementato nella classe base)
        /// </summary>
        /// <param name="riga"></param>
        protected override void OnDataSlaveChanged_Articolo(RigaDocumentoOperativo riga)
        {
            // A new article can change the row's production type, which
            // VisualizzaTipoValorizzazione checks, so the options and the subcontractor lock are
            // refreshed.
            base.OnDataSlaveChanged_Articolo(riga);

            //modifica la visualizzazione del tipo valorizzazione in base al tipo riga
            VisualizzaTipoValorizzazione(riga);
            TerzistaCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 || Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(r => r.TipoRiga == TipoRigaDocumento.ProdottoFinito).Count() > 0;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // The finished-product shortcut is enabled only while the card is being edited,
                // that is when EntityState is not None.
                case "SKTipoRigaProdottoFinito":
                    {
                        if (Entity.EntityState != CardEntityState.None)
                            return true;
                        return false; //disabilita shortkey
                    }

                // Recalculation requires an edit in progress, a current finished-product row and a
                // non-blank article code; any missing condition disables it.
                case "CMRicalcolaValoreProdottoFinito":
                    {
                        RigaDocumentoOrdineDiLavorazione Riga = this.RigheDocumento.CurrentItem as RigaDocumentoOrdineDiLavorazione;

                        if (Riga != null && Entity.EntityState != CardEntityState.None && Riga.TipoRiga == TipoRigaDocumento.ProdottoFinito)
                        {
                            return !string.IsNullOrWhiteSpace(Riga.Articolo);
                        }

                        return false;
                    }

                // Material picking works the other way round: it is allowed only when the card is
                // not being edited and the order is past the Pianificato state.
                case "PrelievoMateriale":
                    {
                        if (Entity.EntityState != CardEntityState.None)
                            return false;
                        //se sono in lavorazione o stampato è possibile eseguire il prelievo materiali
                        return Entity.StatoChiusura != StatoChiusuraDocumento.Pianificato;
                    }
                // Every condition must hold for the transformation: no pending edit, state Emesso,
                // number assigned, Terzisti licence, at least one raw-material row not to be
                // invoiced, and none of those rows with a sent quantity. For example, two such
                // rows where one has QuantitaInviata 3 disable the action.
                case "TrasformazioneOrdineDiLavorazione":
                    {
                        //solo in caso di lavorazione con numero documento assegnato e senza righe da evadere e con righe da fatturare evase
                        if (Entity.EntityState != CardEntityState.None || Entity.StatoChiusura != StatoChiusuraDocumento.Emesso || !Entity.NumerazioneGiaAssegnata || Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(a => a.TipoRiga == TipoRigaDocumento.MateriaPrima && !a.DaFatturare).Count() == 0 || (Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(a => a.TipoRiga == TipoRigaDocumento.MateriaPrima && !a.DaFatturare && a.QuantitaInviata > 0).Count() > 0) || !LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))//licenza trasformazione
                            return false;
                        return true;
                    }
            }

            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // The base action runs first for every action, including the ones handled below.
            base.OnAction(action);

            switch (action)
            {
                // Opens the importer for purchase-request documents; the subcontractor check for
                // this action is done in OnBeforeAction.
                case "ImportatoreRichiesteDiAcquisto":
                    {
                        this.ApriImportatore("ImportatoreRichiesteDiAcquisto", TipologiaDocumento.RichiestaDiAcquisto, false);
                    }
                    break;

                // Only Articolo rows are switched to ProdottoFinito; a row of any other type, or
                // no current row, is left unchanged.
                case "SKTipoRigaProdottoFinito":
                    {
                        RigaDocumentoOrdineDiLavorazione Riga = this.RigheDocumento.CurrentItem as RigaDocumentoOrdineDiLavorazione;

                        if (Riga != null && Riga.TipoRiga == TipoRigaDocumento.Articolo)
                            Riga.TipoRiga = TipoRigaDocumento.ProdottoFinito;
                    }
                    break;

                case "CMRicalcolaValoreProdottoFinito":
                    {
                        RicalcolaValoreProdottoFinito();
                    }
                    break;

                case "PrelievoMateriale":
                    {
                        PrelievoMateriale();
                    }
                    break;

                // Loads the transformation entity from the server with the document's property
                // code, links it to this document by id and shows the modal. A summary is shown
                // only when the result carries info messages.
                case "TrasformazioneOrdineDiLavorazione":
                    {
                        //trasfromazione documento
                        GenericParamEntity Param = new GenericParamEntity();
                        Param.Parameters.Add(new DataParameter("ProprietaDocumento", DataType.String, Entity.CodiceProprieta));


                        TrasformazioneDocumentiEntity EntityTrasformazione = mServerCommand.GetEntity<TrasformazioneDocumentiEntity>("TrasformazioneOrdineDiLavorazione", Param);
                        EntityTrasformazione.IdDocumentoOrigine = this.Entity.IdDocumento;

                        ResultEntity Result = ClientCommand.ShowModal<ResultEntity>("TrasformazioneOrdineDiLavorazione", EntityTrasformazione);
                        if (Result != null && Result.MessageList.HasInfos)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), Result.MessageList);
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Numbering and registration are forced on, and numbering is turned off again for an
        /// already issued document so it keeps its number. Printing, warehouse registration and
        /// warehouse value updates are always off, whatever the base set.
        /// </summary>
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity entityDatiOpen = base.ImpostaOperazioniDocumentiParamEntity();
            entityDatiOpen.NumeraDocumento = true;
            entityDatiOpen.RegistraDocumento = true;

            if (Entity.Emesso)
            {
                entityDatiOpen.NumeraDocumento = false;
            }

            entityDatiOpen.StampaDocumento = false;

            entityDatiOpen.RegistraMagazzino = false;
            entityDatiOpen.AggiornaValoriMagazzino = false;

            return entityDatiOpen;
        }


        /// <summary>
        /// Lavorazione rows browse processing phases; raw-material rows, finished-product rows,
        /// every other type and the case with no row browse the article registry.
        /// </summary>
        protected override void ImpostaViewNameProdotto(RigaDocumentoOperativo riga)
        {
            if (riga == null)
            {
                RigheDocumento_Articolo.ViewName = "AnagraficaArticoli";
                return;
            }
            switch (riga.TipoRiga)
            {
                case TipoRigaDocumento.MateriaPrima:
                case TipoRigaDocumento.ProdottoFinito:
                    RigheDocumento_Articolo.ViewName = "AnagraficaArticoli";
                    break;

                case TipoRigaDocumento.Lavorazione:
                    RigheDocumento_Articolo.ViewName = "AnagraficaFasi";
                    break;

                default:
                    RigheDocumento_Articolo.ViewName = "AnagraficaArticoli";
                    break;
            }
        }

        /// <summary>
        /// Shows the bill-of-materials explosion with the subcontractor view, passing whether the
        /// card is outside editing (EntityState None).
        /// </summary>
        protected override EsplosioneDistintaBaseResultAcquisto EsplosioneDistintaBaseShow()
        {
            return ClientCommand.ShowModal<EsplosioneDistintaBaseResultAcquisto>("EsplosioneDistintaBaseTerzisti", mEsplosioneDistintaBase, Entity.EntityState == CardEntityState.None);
        }

        /// <summary>
        /// Analytic job movements are offered only when the base allows them and the order has
        /// subcontract analytic generation enabled.
        /// </summary>
        protected override bool OnAllowAction_MovimentoAnaliticoCom()
        {
            return base.OnAllowAction_MovimentoAnaliticoCom() && Entity.GeneraAnaliticaComTerz;
        }

        /// <summary>
        /// After the base copies the explosion fields, the result's valuation type is copied to the
        /// row when it has an article. The row must be a RigaDocumentoOrdineDiLavorazione, because
        /// the cast result is used without a null check.
        /// </summary>
        protected override void ImpostaCampiDistintaBase(EsplosioneDistintaBaseResult result, RigaDocumentoOperativo riga)
        {
            base.ImpostaCampiDistintaBase(result, riga);

            RigaDocumentoOrdineDiLavorazione rigaOrdine = riga as RigaDocumentoOrdineDiLavorazione;

            if (!string.IsNullOrWhiteSpace(riga.Articolo))
            {
                //tipo valorizzazione
                rigaOrdine.TipoValorizzazioneCosto = result.TipoValorizzazioneProdottoFinito;
            }
        }

        /// <summary>
        /// Moving to another row refreshes the valuation options, because they depend on the
        /// selected row's type and production type.
        /// </summary>
        protected override void RigheDocumento_CurrentPositionChanged(CurrentPositionArg arg)
        {
            base.RigheDocumento_CurrentPositionChanged(arg);

            RigaDocumentoOperativo row = arg.CurrentItem as RigaDocumentoOperativo;
            VisualizzaTipoValorizzazione(row);
            
        }

        #endregion //Event Method

        #region Utility Method

        /// <summary>
        /// gestisce abilitiazione se genera analitica
        /// </summary>
        private void AbilitaRigheDocumento()
        {
            // The whole rows grid is read-only only when analytic generation is on and the type is
            // still SenzaMovimento; with generation off the rows stay editable whatever the type.
            RigheDocumento.IsReadOnly = (Entity.GeneraAnaliticaComTerz && Entity.TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.SenzaMovimento);
        }

        /// <summary>
        /// METODO UNICO A CUI CHIEDERE UN VALORE PER ANALITICA
        /// imposta info analitica in base alla riga
        /// </summary>
        /// <param name="riga"></param>
        /// <returns></returns>
        private void ImpostaInfoAnaliticaComRiga(RigaDocumentoOrdineDiLavorazione riga)
        {
            // Analytic info is set only with the Analitica licence and type SenzaCausale. When the
            // row names a causal, it is read from the server; otherwise a newly constructed
            // causale supplies GeneraMovimentoCommessa.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && Entity.TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.SenzaCausale)
            {
                CausaleMovimentoAnalitico causale = new CausaleMovimentoAnalitico();
                if (!string.IsNullOrWhiteSpace(riga.CausaleAnalitica))
                    causale = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, riga.CausaleAnalitica);

                // After ImpostaAnaliticaCOM the row's movement flag survives only if the row is to
                // be invoiced; for example, a true flag on a row with DaFatturare false ends up
                // false.
                Entity.ImpostaAnaliticaCOM(riga, Common.AlbeTorCommon.GetPianoDeiConti(mServerCommand.AlbeTor, riga.ContoContabile), causale.GeneraMovimentoCommessa);
                // Attivare Flags generatore movimenti
                riga.GeneraMovimentoAnaliticoCom = riga.GeneraMovimentoAnaliticoCom && riga.DaFatturare;
            }

        }



        /// <summary>
        /// The number is recalculated from the new class only for a document still in the Added
        /// state; documents already saved keep their number.
        /// </summary>
        private void OnDataChanged_CodClasse()
        {
            //cambio numero doc
            if (Entity.EntityState == CardEntityState.Added)
            {
                Entity.NumeroDocumento = GetNumeroDocumento();
            }
        }

        /// <summary>
        /// The type lock is recomputed first, since it depends on the new flag.
        /// </summary>
        private void OnDataChanged_GeneraAnaliticaComTerz()
        {
            AbilitaTipoGenerazioneAnalitica();

            // Enabling the flag takes the default type from the company subcontract parameters
            // when they are valid and warns if the result is still SenzaMovimento. Disabling it
            // resets the type to SenzaMovimento, which leaves the rows editable.
            if (Entity.GeneraAnaliticaComTerz)
            {
                //eseguo valorizzazione
                ParametriAziendaTerzisti parAzTerzisti = Common.AlbeTorCommon.GetParametriAziendaTerzisti(mServerCommand.AlbeTor);

                if (parAzTerzisti.IsValid)
                    Entity.TipoGenerazioneMovimentoAna = parAzTerzisti.TipoGenerazioneMovAnalitica;


                if (Entity.TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.SenzaMovimento)
                {
                    //avviso altrimenti le righe restano disabilitate
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione! Occorre indicare un Tipo Generazione Movimento Analitico per abilitare le righe del documento"));
                }
            }
            else
            {
                Entity.TipoGenerazioneMovimentoAna = TipoGenerazioneMovimentoAna.SenzaMovimento;
            }

            // Runs last so the rows lock reflects both the final flag and the final type.
            AbilitaRigheDocumento();
        }

        /// <summary>
        /// nasconde campi di RMEU inutili in TermistiRMU
        /// </summary>
        protected override void ImpostaVisibilitaColonneMagazzinoSulleRighe()
        {
            //campo non presente
            OperazioniDocumento.HiddenValues.Add("Magazzino");
            // Hides the options this document does not use, removes the Costo, UtilizzoCapacita
            // and RegistrazioneTempi row types, makes ProdottoFinito and Lavorazione selectable
            // again even if the base hid them, and shows both causal columns and the second
            // deposit column.
            OpzioniContabili.HiddenValues.Add("SegueFattura");
            OpzioniContabili.HiddenValues.Add("Accompagnatoria");
           
            // The protocol is always read-only on this document.
            Protocollo.IsReadOnly = true;

            //nascondo elementi riga
            RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Costo);
            RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.UtilizzoCapacita);
            RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.RegistrazioneTempi);

            RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.ProdottoFinito);
            RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.Lavorazione);

            RigheDocumento.HiddenColumns.Remove("Causale1");
            RigheDocumento.HiddenColumns.Remove("Causale2");
            RigheDocumento.HiddenColumns.Remove("Deposito2");
        }




        /// <summary>
        /// gestisce la visibilità del combo TipoValorizzazioneCosto per TermistiManager
        /// </summary>
        private void VisualizzaTipoValorizzazione(RigaDocumentoOperativo riga)
        {
            // Cleared first so options hidden for a previous row do not carry over. Only material
            // rows with a PF_Standard production type lose the weighted, progressive and
            // allocation valuations; with no current row nothing is hidden.
            RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Clear();
            if (riga != null && riga.TipoRiga == TipoRigaDocumento.MateriaPrima && riga.TipoArticoloProduzione == TipoArticoloProduzione.PF_Standard)
            {
                // Ten valuation types are hidden in this case; every other option of the combo
                // stays visible.
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoPonderatoLottiAttuale);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.ValoreDistintaBaseProgressivo);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoPonderatoValore);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoPonderatoValorePredefinito);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoPonderatoQuantita);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoPonderatoQuantitaPredefinito);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PercentualePonderata);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PercentualePonderataProgressivo);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.RipartoDaOrdineLavorazioneMerce);
                RigheDocumento_TipoValorizzazioneCosto.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.RipartoDaDocumentoMerce);
            }

        }

        /// <summary>
        /// ricalcolo valore unitario prodotto finito
        /// </summary>
        private void RicalcolaValoreProdottoFinito()
        {
            // Uses the current finished-product row (OnAllowAction enables the action only for
            // such a row) together with every row whose RigaCollegata points to it. For example, a
            // row with IdRiga 10 and its components with RigaCollegata 10 are all sent to the
            // server.
            RigaDocumentoOrdineDiLavorazione rigaCorrente = RigheDocumento.CurrentItem as RigaDocumentoOrdineDiLavorazione;

            var righeDaCostificare = Entity.RigheDocumento.Where(a => a.IdRiga == rigaCorrente.IdRiga || a.RigaCollegata == rigaCorrente.IdRiga).ToList();
            // The server computes costs from the registration date and the validity-date and
            // scrap-percentage options of the EDI purchase properties; the entity then applies the
            // result to its rows.
            RicalcoloProdottoFinitoResult resultCosti = AlbeTorTerzisti.GetRicalcoloProdottoFinito(mServerCommand.AlbeTor, Entity.DataRegistrazione, Entity.ProprietaAcquistoEDI.ConsideraDateValidita, Entity.ProprietaAcquistoEDI.ConsideraPerentualeScarto, righeDaCostificare);
            Entity.RicalcolaProdottoFinito(resultCosti);
        }


        /// <summary>
        /// Prelievo Materiali
        /// </summary>
        private void PrelievoMateriale()
        {
            // Each range in the wizard has equal start and end values, taken from this order's
            // number, document date and registration date, and the subcontractor is preset to the
            // order's one.
            PrelievoMaterialiTerzistaEntity entity = mServerCommand.GetEntity<PrelievoMaterialiTerzistaEntity>("PrelievoMaterialiTerzista");

            entity.IdAnagrafica = Entity.IdAnagrafica;
            entity.NumeroDocumentoDa = Entity.NumeroDocumento;
            entity.NumeroDocumentoA = Entity.NumeroDocumento;
            entity.DataDocumentoDa = Entity.DataDocumento;
            entity.DataDocumentoA = Entity.DataDocumento;
            entity.DataRegistrazioneDa = Entity.DataRegistrazione;
            entity.DataRegistrazioneA = Entity.DataRegistrazione;

            ClientCommand.ShowWizard("PrelievoMaterialiTerzista", entity);
        }


        /// <summary>
        /// abilita la spedizione carichi dell'ordine di lavorazione
        /// 
        /// </summary>
        protected void AbilitaSpedizioneCaricoProdottiFiniti()
        {
            //se il terzista e selezionato 
            IdIndirizzoCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.TerzistaCaricoProdottoFinito != 0;

            // For example, with load subcontractor 5 and address id 0: the address id is locked,
            // the subcontractor is locked only if a finished-product row exists, and the
            // subcontractor's address stays editable.
            TerzistaCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 || Entity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(r => r.TipoRiga == TipoRigaDocumento.ProdottoFinito).Count() > 0;
            IndirizzoTerzistaCaricoProdottoFinito.IsReadOnly = Entity.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 || Entity.CodaDocumento.TerzistaCaricoProdottoFinito == 0;
        }
      

        #endregion //Utility Method

        #endregion
    }
}
