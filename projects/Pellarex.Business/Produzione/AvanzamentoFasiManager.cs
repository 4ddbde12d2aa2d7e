/*
 * Drives the card for recording a production phase advance. It sets up the lookups, reacts to
 * field edits by loading data from the server-side command into the entity, and turns input
 * controls on or off. Choosing a causale clears the order, row and resource codes and reloads the
 * causale rules. Choosing an order loads the finished product and its warehouse data, unless the
 * order is closed, in which case the change is rolled back. Choosing a phase row loads the row and
 * sets the test report fields. AbilitaControlli is called after each of these steps so that which
 * fields can be edited always matches the current causale, order and row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Tabelle;
using Pellarex.Produzione;

namespace Pellarex.Produzione
{
    public class AvanzamentoFasiManager : UIManagerBase
    {
        /// <summary>
        /// Command created in OnInit; every server lookup in OnDataChanged, the detail modal's
        /// entity and the card's calls read its AlbeTor or GetEntity, so none of them may run
        /// before OnInit.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Oggetto Entity del manager
        /// </summary>
        public AvanzamentoFasiEntity Entity
        {
            // Casts the base entity on each access; the card must be bound to an
            // AvanzamentoFasiEntity or this throws.
            get { return (AvanzamentoFasiEntity)mEntity; }
        }

        // ************************** UI *******************************

        /// <summary>
        /// Descrittore del campo CausaleAvanzamento
        /// </summary>
        public CodeControlDescriptor CausaleAvanzamento { get; protected set; }

        /// <summary>
        /// Descrittore del campo DataReg
        /// </summary>
        public ControlDescriptor DataReg { get; protected set; }

        /// <summary>
        /// Descrittore del campo Ordine
        /// </summary>
        public CodeControlDescriptor Ordine { get; protected set; }

        /// <summary>
        /// Descrittore del campo Fase
        /// </summary>
        public CodeControlDescriptor Fase { get; protected set; }

        /// <summary>
        /// Descrittore del campo Centro
        /// </summary>
        public CodeControlDescriptor Centro { get; protected set; }

        /// <summary>
        /// Descrittore del campo Macchinario
        /// </summary>
        public CodeControlDescriptor Macchinario { get; protected set; }

        /// <summary>
        /// Descrittore del campo Personale
        /// </summary>
        public CodeControlDescriptor Personale { get; protected set; }

        /// <summary>
        /// Descrittore del campo QuantitaLavorata
        /// </summary>
        public ControlDescriptor QuantitaLavorata { get; protected set; }

        /// <summary>
        /// Descrittore del campo Tempo
        /// </summary>
        public TimeControlDescriptor TempoLavorazione { get; protected set; }

        /// <summary>
        /// Descrittore del campo Tempo
        /// </summary>
        public TimeControlDescriptor OreLavorazione { get; protected set; }

        /// <summary>
        /// Descrittore del campo ClasseRapportiCollaudo
        /// </summary>
        public CodeControlDescriptor ClasseRapportiCollaudo { get; protected set; }

        /// <summary>
        /// Descrittore del campo Operatore
        /// </summary>
        public CodeControlDescriptor Operatore { get; protected set; }

        /// <summary>
        /// Descrittore del campo Reparto
        /// </summary>
        public CodeControlDescriptor Reparto { get; protected set; }

        /// <summary>
        /// Descrittore del campo FaseRilavorazione
        /// </summary>
        public CodeControlDescriptor FaseRilavorazione { get; protected set; }


        /// <summary>
        /// Inizialiazzazione manager
        /// </summary>
        public override void OnInit()
        {
            // The server command is created first, because every lookup and modal below reads its
            // AlbeTor or entities from it.
            this.mServerCommand = CreateCommand<CardCommand>();

            // Each ViewName picks the lookup view behind the field; fields given a BrowserFilter
            // get extra conditions built from the current entity each time the browser opens.
            this.CausaleAvanzamento.ViewName = "CausaliAvanzamentoFasi";
            
            this.Centro.ViewName = "CentriLavoro";

            this.Macchinario.ViewName = "Macchinari";
            this.Macchinario.BrowserFilter = this.Macchinario_BrowserFilter;

            this.Personale.ViewName = "Operai";

            this.Operatore.ViewName = "Operai";
            this.Operatore.BrowserFilter = this.Operatore_BrowserFilter;

            this.ClasseRapportiCollaudo.ViewName = "CodClasseRapportiCollaudo";

            this.Reparto.ViewName = "RepartiAziendali";

            this.Ordine.ViewName = "OrdineProduzione";
            this.Ordine.BrowserStart = this.Ordine_BrowserStart;
            this.Ordine.BrowserFilter = this.Ordine_BrowserFilter;

            this.Fase.ViewName = "FasiLavorazione";
            this.Fase.BrowserFilter = this.Fase_BrowserFilter;

            this.FaseRilavorazione.ViewName = "AnagraficaFasi";
            this.FaseRilavorazione.BrowserFilter = this.FaseRilavorazione_BrowserFilter;

        }

        #region Events 

        /// <summary>
        /// After a load, both time fields start read-only; AbilitaControlli then reopens whichever
        /// one the current causale allows.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.TempoLavorazione.IsReadOnly = true;
            this.OreLavorazione.IsReadOnly = true;

            this.AbilitaControlli();
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // On Modify the keys of the record (order, causale, phase) are locked after the base
            // handling runs.
            if (action == "Modify")
            {
                this.Ordine.IsReadOnly = true;
                this.CausaleAvanzamento.IsReadOnly = true;
                this.Fase.IsReadOnly = true;
            }
            if (action == "Save")
            {
                // RapportoCollaudoGenerato and NumeroRapportoCollaudo are read from the entity
                // only after the base Save has run, so the message reports the outcome of that
                // save.
                if (Entity.RapportoCollaudoGenerato)
                {
                    MessageList messageList = new MessageList();
                    messageList.Add(new MessageItem("È stato generato il Rapporto di Collaudo numero " + Entity.NumeroRapportoCollaudo + ".",-1, MessageType.Info));
                    base.ClientCommand.ShowUserMessage(new TextItem("Qualità", -1), messageList);
                }
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // The custom action opens the head-row movement details modal; OnAllowAction below
            // decides when it is offered.
            if (action == "CMDettagliMovimentazioneTesta")
            {
                this.VisualizzaDettagliTesta();
            }
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "CMDettagliMovimentazioneTesta")
            {
                return this.AbilitaDettagliTesta();
            }
            return base.OnAllowAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // A non-blank causale resets the order link, row link, machine, worker and centre
                // before the new rules are applied, so no values chosen under the old causale
                // remain; a blank one clears the rules and locks most fields.
                case nameof(AvanzamentoFasiEntity.CodCausale):
                    //Prima svuoto tutti i parametri che possono essere influenzati dal cambio di causale
                    if (!string.IsNullOrWhiteSpace(this.Entity.CodCausale))
                    {
                        this.Entity.IdDocLink = 0;
                        this.Entity.IdRigaLink = 0;
                        this.Entity.CodMacchina = "";
                        this.Entity.CodOperaio = "";
                        this.Entity.CodCentro = "";

                        CausaleAvanzamento causaleAvanzamento = AlbeTorProduzione.GetCausaleAvanzamento(this.mServerCommand.AlbeTor, this.Entity.CodCausale);
                        this.Entity.SetCausaleAvanzamento(causaleAvanzamento);
                        this.AbilitaControlli();
                    }
                    else
                    {
                        this.Entity.SetCausaleAvanzamento(null);
                        this.DisabilitaControlli();
                    }
                    break;

                case nameof(AvanzamentoFasiEntity.IdDocLink):
                    // Order id 0 means no order: the product and resource codes are cleared and
                    // Fase is locked.
                    if (this.Entity.IdDocLink != 0)
                    {
                        StatoOrdineProduzioneResult statoOrdineProduzioneResult = AlbeTorProduzione.GetStatoOrdineProduzioneResult(this.mServerCommand.AlbeTor, this.Entity.IdDocLink);

                        // A closed order is refused: the user is warned and IdDocLink is set back
                        // to e.OldValue. The break also skips the Fase and AbilitaControlli
                        // updates below.
                        if (statoOrdineProduzioneResult.StatoOrdineProduzione == StatoChiusuraDocumento.Chiuso)
                        {
                            MessageList messaggiOrdineChiuso = new MessageList();
                            messaggiOrdineChiuso.Add(new MessageItem("L'Ordine di produzione selezionato è Chiuso", -1, nameof(AvanzamentoFasiEntity.IdDocLink)));
                            base.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messaggiOrdineChiuso);
                            this.Entity.IdDocLink = (int)e.OldValue;
                            break;
                        }
                        this.Entity.ProdottoFinito = statoOrdineProduzioneResult.ProdottoFinito;
                        this.Entity.CausaleMagazzino = statoOrdineProduzioneResult.Causale;
                        this.Entity.Deposito = statoOrdineProduzioneResult.Deposito;
                        this.Entity.Deposito_GestisceUbicazioni = statoOrdineProduzioneResult.GestisceUbicazioni;
                        this.Entity.Deposito_NumeroCoordinate = statoOrdineProduzioneResult.NumeroCoordinate;
                        this.Entity.DataPresuntaConsegna = statoOrdineProduzioneResult.DataPresuntaConsegna;
                        // Lot, serial and variant flags come from the finished product's master
                        // data and feed AbilitaDettagliTesta.
                        Pellarex.Common.ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, this.Entity.ProdottoFinito);
                        this.Entity.GestitoLotti = prodottiArticoli.GestitoLotti;
                        this.Entity.GestitoMatricole = prodottiArticoli.GestitoMatricole;
                        this.Entity.GestitoVarianti = prodottiArticoli.GestitoVarianti;
                    }
                    else
                    {
                        this.Entity.ProdottoFinito = "";
                        this.Entity.IdRigaLink = 0;
                        this.Entity.CodMacchina = "";
                        this.Entity.CodOperaio = "";
                        this.Entity.CodCentro = "";
                    }
                    this.Fase.IsReadOnly = (this.Entity.IdDocLink == 0);
                    this.AbilitaControlli();
                    break;

                case nameof(AvanzamentoFasiEntity.IdRigaLink):
                    if (this.Entity.IdRigaLink != 0)
                    {
                        // The row lookup needs the product, the order id and the row id together,
                        // so IdDocLink must already be set.
                        RigaFaseOrdineProduzioneResult rigaFaseOrdineProduzioneResult = AlbeTorProduzione.GetRigaFaseOrdineProduzioneResult(this.mServerCommand.AlbeTor, Entity.ProdottoFinito, Entity.IdDocLink, Entity.IdRigaLink);
                        this.Entity.SetIdRigaLink(rigaFaseOrdineProduzioneResult);

                        // The test report fields are handled only when the Qualita module is
                        // licensed. When no report is due they are locked and their values set to
                        // null, so stale values are not saved.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                        {
                            if (Entity.RapportoCollaudoDaGenerare)
                            {
                                this.ClasseRapportiCollaudo.IsReadOnly = false;
                                this.Operatore.IsReadOnly = false;
                                this.Reparto.IsReadOnly = false;
                            }
                            else
                            {
                                this.ClasseRapportiCollaudo.IsReadOnly = true;
                                this.Operatore.IsReadOnly = true;
                                this.Reparto.IsReadOnly = true;

                                Entity.ClasseRapportoCollaudo = null;
                                Entity.Operatore = null;
                                Entity.Reparto = null;
                            }
                        }
                    }
                    else
                    {
                        this.Entity.CodMacchina = "";
                        this.Entity.CodOperaio = "";
                        this.Entity.CodCentro = "";
                    }
                    this.AbilitaControlli();
                    break;

                case nameof(AvanzamentoFasiEntity.OraInizio):
                case nameof(AvanzamentoFasiEntity.OraFine):
                    // Both start and end time changes recompute the duration, so editing either
                    // one keeps TempoLavorazione consistent.
                    this.Entity.TempoLavorazione = this.CalcolaTempoLavorazione();
                    break;

                case nameof(AvanzamentoFasiEntity.CodCentro):
                    CentroLavoro centro = AlbeTorTabelle.GetCentroLavoro(this.mServerCommand.AlbeTor, this.Entity.CodCentro);
                    // An unknown or blank centre gives an invalid record, and the inspection level
                    // is set to empty.
                    if (centro.IsValid)
                    {
                        this.Entity.LivelloIspezione = centro.LivelloIspezione;
                    }
                    else
                    {
                        this.Entity.LivelloIspezione = string.Empty;
                    }
                    break;

                case nameof(AvanzamentoFasiEntity.CodFaseRilavorazione):
                    // Blank rework phase codes are ignored, so clearing the field leaves the
                    // previously applied rework phase data in the entity.
                    if (!string.IsNullOrWhiteSpace(this.Entity.CodFaseRilavorazione))
                    {
                        AnagraficaFasiInterne faseInterna = AlbeTorAnagrafica.GetAnagraficaFasiInterne(this.mServerCommand.AlbeTor, this.Entity.CodFaseRilavorazione);
                        this.Entity.SetFaseRilavorazione(faseInterna);
                    }
                    break;

            }
        }

        /// <summary>
        /// Treats OraInizio and OraFine as seconds from midnight, with 86400 as one day. Both zero
        /// gives 0. Start 22:00 (79200) and end 02:00 (7200) gives 86400 - 79200 + 7200 = 14400, or
        /// four hours. Equal non-zero times fall into the else branch and give a full 86400.
        /// </summary>
        protected virtual int CalcolaTempoLavorazione()
        {
            if (Entity.OraFine == 0 && Entity.OraInizio == 0)
            {
                return 0;
            }

            int durata;

            if (Entity.OraFine > Entity.OraInizio)
            {
                durata = Entity.OraFine - Entity.OraInizio;
            }
            else
            { //Caso in cui l'inizio e la fine sono su due giorni differenti (unico caso rimasto in cui ho Inizio > Fine)
                durata = 86400 - Entity.OraInizio + Entity.OraFine;
            }
            return durata;

        }

        #endregion

        #region Metodi Privati

        /// <summary>
        /// Details are offered only for a product handled by lot, serial, variant, or a warehouse
        /// with locations (more than zero coordinates). Without a rework phase a phase row must
        /// also be chosen, and the entity must generate details or need a test report. Example:
        /// lots on, IdRigaLink 0, no rework, gives false.
        /// </summary>
        private bool AbilitaDettagliTesta()
        {
            bool result = !string.IsNullOrWhiteSpace(Entity.ProdottoFinito) && (Entity.GestitoLotti || Entity.GestitoMatricole || Entity.GestitoVarianti
                || (Entity.Deposito_GestisceUbicazioni && Entity.Deposito_NumeroCoordinate != 0));

            if (string.IsNullOrWhiteSpace(Entity.CodFaseRilavorazione))
            {
                result = result && Entity.IdRigaLink != 0;
            }

            result = result && (Entity.GeneraDettagli || Entity.RapportoCollaudoDaGenerare);
            return result;
        }

        /// <summary>
        /// Builds the head row and its detail parameters, opens a modal chosen by GeneraDettagli,
        /// and writes the details entered back into the entity. Nothing happens when the entity
        /// returns no head row or the modal returns null.
        /// </summary>
        private void VisualizzaDettagliTesta()
        {
            RigaLegamiDocumentoOrdineProduzione rigaTesta = this.Entity.PreparaRigaLegameTesta();

            if (rigaTesta != null)
            {
                // Only the first detail (NrDettaglio 1) of the head row is checked, to carry its
                // fictitious-detail flag onto the row before the parameters are built.
                RigaDettaglioMovimentazioneBase dettaglioTesta = this.Entity.DettagliMovimentazioneTesta.Where(a => a.IdRiga == rigaTesta.IdRiga && a.NrDettaglio == 1).FirstOrDefault();
                if (dettaglioTesta != null)
                {
                    rigaTesta.DettaglioFittizio = dettaglioTesta.IsDettaglioFittizio;
                }
                // The second argument is true when a rework phase code is set, which is the same
                // condition AbilitaDettagliTesta uses to drop the phase-row requirement.
                ParametriDettagli parametriDettagliTesta = this.Entity.GeneraParametriDettagliTesta(rigaTesta, !string.IsNullOrEmpty(Entity.CodFaseRilavorazione));

                DettagliMovimentazioneModalEntity entityTesta = null;

                // GeneraDettagli picks both the entity view here and the matching modal below; the
                // two names must stay paired.
                if (Entity.GeneraDettagli)
                    entityTesta = this.mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", parametriDettagliTesta);
                else
                    entityTesta = this.mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazioneAvanzamentoFasi", parametriDettagliTesta);

                // When a fulfilment record exists for the head row, the first match supplies the
                // linked document id, row and type. These are added to the parameters after the
                // entity was created and are then set on it again.
                if (this.Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == rigaTesta.IdRiga).Count() > 0)
                {
                    parametriDettagliTesta.IdDocumentoCollegato = this.Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == rigaTesta.IdRiga).FirstOrDefault().IdDocumentoCollegato;
                    parametriDettagliTesta.IdRigaDocumentoCollegata = this.Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == rigaTesta.IdRiga).FirstOrDefault().IdRigaDocumentoCollegato;
                    parametriDettagliTesta.TipoDocumentoCollegato = this.Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == rigaTesta.IdRiga).FirstOrDefault().TipoDocumentoCollegato;
                }

                //Setto il ParametriDettagli nell'Entity e nel form/modale
                entityTesta.ParametriDettagli = parametriDettagliTesta;

                List<RigaDettaglioMovimentazioneBase> dettagliInseriti = null;

                // The quantity is captured before the modal, because updating the details can
                // change Entity.Qta.
                decimal qtaAvanzamento = Entity.Qta;

                // The last argument is true when the card's EntityState is None.
                if (Entity.GeneraDettagli)
                    dettagliInseriti = base.ClientCommand.ShowModal<List<RigaDettaglioMovimentazioneBase>>("DettagliMovimentazione", entityTesta, entityTesta.CodiciCategorieVarianti, null, (this.Entity.EntityState == CardEntityState.None));
                else
                    dettagliInseriti = base.ClientCommand.ShowModal<List<RigaDettaglioMovimentazioneBase>>("DettagliMovimentazioneAvanzamentoFasi", entityTesta, entityTesta.CodiciCategorieVarianti, null, (this.Entity.EntityState == CardEntityState.None));

                if (dettagliInseriti != null)
                {
                    bool aggiornaDettagli = false;
                    //Aggiorno i dettagli della riga in base a quelli inseriti nel Modale
                    base.RunWithoutNotification(() =>
                        {
                            aggiornaDettagli = this.Entity.AggiornaDettagliTesta(rigaTesta, dettagliInseriti, true);
                        });

                    if (aggiornaDettagli)
                    {
                        // When the entity lets the details change the row quantity, the new
                        // quantity is kept and the user is told. Otherwise the saved quantity is
                        // restored and the user is warned that the two differ.
                        if (this.Entity.ModificaQtaRigaQtaDettagli)
                        {
                            MessageList messageList = new MessageList();
                            messageList.Add(new MessageItem("La quantità da produrre è stata modificata in base alle quantità dei dettagli", -1, MessageType.Info));
                            base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
                        }
                        else
                        {
                            this.Entity.Qta = qtaAvanzamento;
                            MessageList messageList = new MessageList();
                            messageList.Add(new MessageItem("La quantità da produrre è diversa dalla quantità dei dettagli", -1, MessageType.Info));
                            base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Machines are limited to the chosen centre; with no centre all machines are listed.
        /// </summary>
        void Macchinario_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.CodCentro))
            {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, Entity.CodCentro));
            }
        }

        /// <summary>
        /// Lists only workers whose Disattivo flag is false.
        /// </summary>
        void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// A new record hides closed phases. Phases are always narrowed to the chosen order and to
        /// the phase type of the causale when these are set.
        /// </summary>
        void Fase_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.EntityState == CardEntityState.Added)
            {
                arg.Filters.Add(new DataParameter("Stato", "Stato", "PRDDocFasi", DataType.Int, Operator.NotEqual, StatoFaseProduzione.Chiusa));
            }

            if (Entity.IdDocLink != 0)
            {
                arg.Filters.Add(new DataParameter("Ordine", "Iddoc", "PRDDocFasi", DataType.Int, Operator.Equal, Entity.IdDocLink));
            }

            if (Entity.CausaleAvanzamento != null)
            {
                arg.Filters.Add(new DataParameter("TipoRiga", "TipoRiga", "PRDDocFasi", DataType.Int, Operator.Equal, Entity.CausaleAvanzamento.TipoFase));
            }
        }

        void FaseRilavorazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("RilavorazioneQualita", "RilavorazioneQualita", "PRDFasi", DataType.Boolean, Operator.Equal, true));
        }

        /// <summary>
        /// Opens the order browser on key 2, sorted by document number according to the comment.
        /// </summary>
        void Ordine_BrowserStart(BrowserStartArg arg)
        {
            arg.Key = 2; //Di default per Numero documento
        }

        /// <summary>
        /// Only new records filter orders by state and registration. Existing records can still
        /// show the order they were saved with.
        /// </summary>
        void Ordine_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.EntityState == CardEntityState.Added)
            {
                arg.Filters.Add(new DataParameter("StatoOrdine", "StatoOrdine", "PRDDocTeste", DataType.Int, Operator.NotEqual, StatoChiusuraDocumento.Chiuso));
                arg.Filters.Add(new DataParameter("Registrato", "Registrato", "PRDDocTeste", DataType.Int, Operator.Equal, true));
            }
        }

        /// <summary>
        /// Sets which controls can be edited from the causale, order and row. A Scarico causale
        /// locks centre, machine, worker and both time fields. Otherwise machine and worker depend
        /// on the causale's time and cost flags, and centre and machine also need a phase row. With
        /// no causale everything after the order is locked.
        /// </summary>
        private void AbilitaControlli()
        {
            this.CausaleAvanzamento.IsReadOnly = false;
            this.Ordine.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CodCausale);
            this.Fase.IsReadOnly = (Entity.IdDocLink == 0);

            if (Entity.CausaleAvanzamento != null)
            {
                if (Entity.CausaleAvanzamento.TipoFase == TipoFaseProduzione.Scarico)
                {
                    this.Centro.IsReadOnly = true;
                    this.Macchinario.IsReadOnly = true;
                    this.Personale.IsReadOnly = true;
                    this.TempoLavorazione.IsReadOnly = true;
                    this.OreLavorazione.IsReadOnly = true;
                    this.QuantitaLavorata.IsReadOnly = !Entity.CausaleAvanzamento.UtilizzaQtaLavorata;
                    this.TempoLavorazione.IsReadOnly = true;
                }
                else
                {
                    // Machine needs lavorazione times or costs and a chosen row: TempiLav true
                    // with IdRigaLink 0 still gives read-only.
                    if (Entity.CausaleAvanzamento.TempiLav || Entity.CausaleAvanzamento.CostiLav)
                        this.Macchinario.IsReadOnly = (Entity.IdRigaLink == 0);
                    else
                        this.Macchinario.IsReadOnly = true;

                    if (Entity.CausaleAvanzamento.TempiMan || Entity.CausaleAvanzamento.CostiMan)
                        this.Personale.IsReadOnly = false;
                    else
                        this.Personale.IsReadOnly = true;

                    this.Centro.IsReadOnly = (Entity.IdRigaLink == 0);
                    this.TempoLavorazione.IsReadOnly = false;
                    
                    // When times are tracked, the hour-range field and the duration field are
                    // exclusive: UtilizzaIntervalloOre true opens OreLavorazione and locks
                    // TempoLavorazione, false the reverse.
                    if (Entity.CausaleAvanzamento.TempiLav || Entity.CausaleAvanzamento.TempiMan)
                    {
                        this.OreLavorazione.IsReadOnly = !Entity.UtilizzaIntervalloOre;
                        this.TempoLavorazione.IsReadOnly = Entity.UtilizzaIntervalloOre;
                    }
                    else
                    {
                        this.OreLavorazione.IsReadOnly = true;
                        this.TempoLavorazione.IsReadOnly = true;
                    }
                    this.QuantitaLavorata.IsReadOnly = !Entity.CausaleAvanzamento.UtilizzaQtaLavorata;

                    // A quality rework causale replaces the order phase with a rework phase chosen
                    // from AnagraficaFasi and opens the centre even when no row is linked.
                    if (Entity.CausaleAvanzamento.RilavorazioneQualita)
                    {
                        this.Fase.IsReadOnly = true;
                        this.FaseRilavorazione.IsReadOnly = false;
                    }
                    else
                    {
                        this.Fase.IsReadOnly = (Entity.IdDocLink == 0);
                        this.FaseRilavorazione.IsReadOnly = true;
                    }
                    if (Entity.CausaleAvanzamento.RilavorazioneQualita)
                    {
                        this.Fase.IsReadOnly = true;
                        this.FaseRilavorazione.IsReadOnly = false;
                        this.Centro.IsReadOnly = false;
                    }
                    else
                    {
                        this.Fase.IsReadOnly = (Entity.IdDocLink == 0);
                        this.FaseRilavorazione.IsReadOnly = true;
                    }
                    
                }

                this.DataReg.IsReadOnly = false;

                // The test report fields follow RapportoCollaudoDaGenerare, as in the IdRigaLink
                // handler.
                if (Entity.RapportoCollaudoDaGenerare)
                {
                    this.ClasseRapportiCollaudo.IsReadOnly = false;
                    this.Operatore.IsReadOnly = false;
                    this.Reparto.IsReadOnly = false;
                }
                else
                {
                    this.ClasseRapportiCollaudo.IsReadOnly = true;
                    this.Operatore.IsReadOnly = true;
                    this.Reparto.IsReadOnly = true;
                }

            }
            else
            {
                this.Centro.IsReadOnly = true;
                this.Macchinario.IsReadOnly = true;
                this.Personale.IsReadOnly = true;
                this.TempoLavorazione.IsReadOnly = true;
                this.ClasseRapportiCollaudo.IsReadOnly = true;
                this.Operatore.IsReadOnly = true;
                this.Reparto.IsReadOnly = true;
                this.Fase.IsReadOnly = true;
                this.FaseRilavorazione.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Used when the causale is cleared; it locks the order, the resource and time fields, the
        /// quantity, the date and the test report fields.
        /// </summary>
        private void DisabilitaControlli()
        {
            this.Ordine.IsReadOnly = true;
            this.QuantitaLavorata.IsReadOnly = true;
            this.Centro.IsReadOnly = true;
            this.Macchinario.IsReadOnly = true;
            this.Personale.IsReadOnly = true;
            this.TempoLavorazione.IsReadOnly = true;
            this.DataReg.IsReadOnly = true;
            this.TempoLavorazione.IsReadOnly = true;
            this.OreLavorazione.IsReadOnly = true;
            this.ClasseRapportiCollaudo.IsReadOnly = true;
            this.Operatore.IsReadOnly = true;
            this.Reparto.IsReadOnly = true;
        }
        #endregion
    }
}
