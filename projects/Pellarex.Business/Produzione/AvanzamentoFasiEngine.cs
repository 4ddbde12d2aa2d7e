/*
 * Drives the read and save cycle of a phase progress record (PRDDocAvanzamentoFasi), which reports
 * quantity, time and cost against one phase row of a production order. Reads load the causale, the
 * work centre, data from the order header, company parameters and the saved detail rows into
 * Entity. On save, PrepareUpdate aligns the movement and evasion details and CheckUpdate
 * validates. GenerateLinkedEntity then reloads the order, applies this record's delta to the phase
 * row and queues the order, analytic and inspection engines, and Update stores costs, linked ids
 * and details. On deletion the saved contribution is subtracted from PRDDocFasi, and
 * mOrdineProduzioneEntity and mDtFasedaStornare carry state between these steps.
 */
namespace Pellarex.Produzione
{
    using System;
    using Pellarex.Analitica;
    using Pellarex.Anagrafiche;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.Qualita;
    using Pellarex.Tabelle;
    using System.Text;
    using Pellarex.Enum;

    /// <summary>
    /// The Entity property casts the base mBusinessEntity, so every override here assumes the
    /// engine was built for an AvanzamentoFasiEntity. Any other entity type makes the cast throw
    /// InvalidCastException. Members marked protected virtual can be overridden by derived engines.
    /// </summary>
    public class AvanzamentoFasiEngine : CardEngineBase
    {
        /// <summary>
        /// Commessa analytic movements for labour, internal processing and external processing.
        /// GenerateLinkedEntity_Commesse assigns them and Update copies their IdDocumento into
        /// IdMovCom*, so a later save passes a positive id to GetAnaEngine and regenerates the same
        /// movement instead of reading a blank one.
        /// </summary>
        protected MovimentoCommessaScollegatoEntity mMovimentoCommessaManodopera;
        protected MovimentoCommessaScollegatoEntity mMovimentoCommessaLavInterna;
        protected MovimentoCommessaScollegatoEntity mMovimentoCommessaLavEsterna;
        /// <summary>
        /// Cost centre counterparts of the commessa fields above, assigned by
        /// GenerateLinkedEntity_CentriDiCosto and copied into IdMovCdc* by Update. They stay null
        /// when the license, causale or work centre conditions skip a movement, and Update then
        /// leaves the stored id as it was.
        /// </summary>
        protected MovimentiCentriDiCostoScollegatiEntity mMovimentoCentriDiCostoManodopera;
        protected MovimentiCentriDiCostoScollegatiEntity mMovimentoCentriDiCostoLavInterna;
        protected MovimentiCentriDiCostoScollegatiEntity mMovimentoCentriDiCostoLavEsterna;
        /// <summary>
        /// Production order linked by IdDocLink. Within this class it is assigned only in
        /// GenerateLinkedEntity. CalcolaConsuntivoAvanzamento, the analytic helpers,
        /// AggiungiDettagliOP and the lot and serial code paths all read it, so they need
        /// GenerateLinkedEntity to have run on this instance first.
        /// </summary>
        protected OrdineProduzioneEntity mOrdineProduzioneEntity;

        protected AvanzamentoFasiEntity Entity
        {
            get
            {
                return (AvanzamentoFasiEntity)mBusinessEntity;
            }
        }
        
        /// <summary>
        /// Saved copy of this record's row, refilled by LeggiAvanzamentodaStornare. It is empty for
        /// a record not yet stored. GenerateLinkedEntity then adds the new values without
        /// subtracting anything, and Storna does nothing. Only Rows[0] is ever read.
        /// </summary>
        protected DataTable mDtFasedaStornare = new DataTable();

        /// <summary>
        /// Can only be invoked from derived classes; item is handed unchanged to CardEngineBase.
        /// </summary>
        protected AvanzamentoFasiEngine(string item)
            : base(item)
        {
        }

        #region Override CardEngine Metodi

        /// <summary>
        /// Builds a blank record. After the base read it is dated with the application date, the
        /// production parameters are copied, and the inspection report class, operator and
        /// department come from the company quality parameters. Causale, work centre and order data
        /// are not loaded on this path.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity.SetNuovoDocumento(UserContext.Current.DataApplicazione);

            // valore predefinito zero per mostrare l'hh mm nell'entità.
            Entity.TempoLavorazione = 0;

            LeggiParametri();

            // leggo i parametri aziendale della qualita
            Pellarex.Common.ParametriAziendaQualita parametriQualita = Pellarex.Common.AlbeTorCommon.GetParametriAziendaQualita(AlbeTor);
            // The report class set here is the one CheckUpdate requires and
            // GenerateLinkedEntity_RapportoCollaudo passes as CodClasse. Operator and department
            // become the defaults of the report row.
            Entity.ClasseRapportoCollaudo = parametriQualita.ClasseRapportoCollaudo;

            Entity.Operatore = parametriQualita.OperatoreDefaultQualita;
            Entity.Reparto = parametriQualita.RepartoDefaultQualita;

            return Entity;
        }

        /// <summary>
        /// Opens a stored record by key. The four lookups run before ImpostaDocumentoInModifica
        /// because that method reads CausaleAvanzamento (through LeggeGeneraDettagli) and
        /// ProdottoFinito, and LeggiInfoOrdineProduzione may replace ProdottoFinito with the order
        /// header's article.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            LeggiCausale();
            LeggiCentroLavoro();
            LeggiInfoOrdineProduzione();
            LeggiParametri();

            ImpostaDocumentoInModifica();

            // QUANTO CALCOLO IL TOTALE NEGLI AVANZARMENTI FASI QUANTO LAVORATO è ZERO
            Entity.QtaOld = Entity.Qta;
            // QtaOld keeps the stored quantity so that CheckUpdate measures only the change. With
            // Qta 10 loaded and edited to 15, the overwork test adds 5 to QtaLavorata. State is
            // reset after the loads above have assigned their fields.
            Entity.State = EntityState.Unchanged;

            return Entity;
        }

        /// <summary>
        /// Creates a new record from a saved template. The template result becomes mBusinessEntity
        /// and is dated as new. Both detail lists are replaced with empty ones, so details stored
        /// in the template are not carried over. The same four lookups as the key read follow, but
        /// saved details are not loaded.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            mBusinessEntity = base.ReadFromTemplate(templateName);

            Entity.SetNuovoDocumento(UserContext.Current.DataApplicazione);
            Entity.DettagliMovimentazioneTesta = new List<RigaDettaglioMovimentazioneBase>();

            Entity.DettaglioEvasioneTesta = new List<Pellarex.Common.RigaDettaglioEvasioneCommon>();

            LeggiCausale();
            LeggiCentroLavoro();
            LeggiInfoOrdineProduzione();
            LeggiParametri();

            return mBusinessEntity;
        }

        /// <summary>
        /// Creates a new record from another entity's values. The registration date moves to the
        /// application date and both detail lists are emptied, so only header data is copied before
        /// the usual lookups run.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            Entity.DataReg = UserContext.Current.DataApplicazione;
            Entity.DettagliMovimentazioneTesta = new List<RigaDettaglioMovimentazioneBase>();

            Entity.DettaglioEvasioneTesta = new List<Pellarex.Common.RigaDettaglioEvasioneCommon>();

            LeggiCausale();
            LeggiCentroLavoro();
            LeggiInfoOrdineProduzione();
            LeggiParametri();

            return Entity;
        }

        /// <summary>
        /// Reloads the header row from PRDDocAvanzamentoFasi, selected by the IdFeedback already
        /// held by Entity. It then repeats the steps of the key read: the lookups, the detail
        /// reload, the QtaOld snapshot and the state reset.
        /// </summary>
        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters prm = new DataParameters();
            prm.Add(new DataParameter("@IdFeedback", DataType.Int, Entity.IdFeedback));
            db.ExecuteRead(Entity, "SELECT * FROM PRDDocAvanzamentoFasi WHERE IdFeedback = @IdFeedback", prm);
            LeggiCausale();
            LeggiCentroLavoro();
            LeggiInfoOrdineProduzione();
            LeggiParametri();

            ImpostaDocumentoInModifica();

            // QUANTO CALCOLO IL TOTALE NEGLI AVANZARMENTI FASI QUANTO LAVORATO è ZERO
            Entity.QtaOld = Entity.Qta;
            Entity.State = EntityState.Unchanged;

            return Entity;
        }

        /// <summary>
        /// Aligns the detail lists before writing. When there are no movement details, one is added
        /// from the header link row. For an article without lots, serials or variants this always
        /// happens. For a tracked article it happens only when lots or serials load automatically
        /// or details are not mandatory; otherwise the list stays empty. Existing details go
        /// through AggiornaStatoDettagli instead. Each live detail then gets matching evasion rows,
        /// and with the quality module the inspection flag and the sample module are resolved.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // The link row is passed to AggiungiDettagliTesta in both branches that add a detail.
            RigaLegamiDocumentoOrdineProduzione rigaLegameTesta = Entity.PreparaRigaLegameTesta();

            if (Entity.DettagliMovimentazioneTesta.Count() == 0)
            {
                if ((Entity.GestitoLotti || Entity.GestitoMatricole || Entity.GestitoVarianti))
                {
                    if (Entity.LottiCaricoAutomatico || Entity.MatricoleCaricoAutomatico || !Entity.DettagliMovimentazioneObbligatori)
                    {
                        Entity.AggiungiDettagliTesta(rigaLegameTesta);
                    }
                }
                else
                {
                    // aggiungo il dettaglio principale
                    Entity.AggiungiDettagliTesta(rigaLegameTesta);
                }
            }
            else
            {
                AggiornaStatoDettagli(Entity.DettagliMovimentazioneTesta);
            }

            // Evasion rows are matched to a movement detail by IdRiga, NrDettaglio and
            // NrDettaglioMovimentazione. Deleted movement details are skipped, so their evasion
            // rows are neither created nor realigned here.
            foreach (RigaDettaglioMovimentazioneBase dettMov in Entity.DettagliMovimentazioneTesta.Where(a => a.State != EntityState.Deleted))
            {
                IEnumerable<RigaDettaglioEvasioneCommon> dettEvasTesta =
                Entity.DettaglioEvasioneTesta.Where(a => (a.IdDocumento == 0 || // per problema update con stored dove IdFeedBack = 0 viene inserita una nuova PK
                                                           a.IdDocumento == Entity.IdFeedback) &&
                                                           a.IdRiga == dettMov.IdRiga &&
                                                           a.NrDettaglio == dettMov.NrDettaglio &&
                                                           a.NrDettaglioMovimentazione == dettMov.NrDettaglioMovimentazione);

                // No match means the movement detail has no evasion row yet, so
                // SetDettaglioEvasione builds its rows and they are appended to the list.
                if (dettEvasTesta.Count() == 0)
                {
                    Entity.DettaglioEvasioneTesta.AddRange(Entity.SetDettaglioEvasione(dettMov));
                }
                else
                {
                    foreach (var item in dettEvasTesta)
                    {
                        // Matched rows are marked Modified and stamped with the current
                        // IdFeedback, which also takes over rows still carrying IdDocumento 0.
                        item.State = EntityState.Modified;
                        item.IdDocumento = Entity.IdFeedback;

                        // Allineo la quantità Evasione solo se tutti i dettagli di evasione hanno associato lo stesso dettaglio di movimentazione
                        if (dettEvasTesta.Count() == 1)
                        {
                            item.QtaDettaglio = dettMov.QtaDettaglio;
                            item.QtaDettaglioBase = dettMov.QtaDettaglioBase;

                            // A row whose evaded quantity is now below the new detail quantity is
                            // reopened. For example, with QtaDettaglio raised from 5 to 8 and
                            // QtaEvasa 5, Chiusa becomes false. Rows are never closed here.
                            if (item.QtaEvasa < item.QtaDettaglio)
                            {
                                item.Chiusa = false;
                            }
                        }
                    }
                }
            }

            // Inspection settings are resolved only when the Qualita module is licensed and
            // warnings are not switched off. Otherwise RapportoCollaudoDaGenerare and
            // IdModuloCampione keep their loaded values, which CheckUpdate, Update and
            // GenerateLinkedEntity_RapportoCollaudo then use.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                if (!Entity.WarningOff)
                {
                    QualitaDataLayer dataLayerQualita = CreateDataLayer<QualitaDataLayer>("QualitaDataLayer");

                    // A quality rework causale passes CodFaseRilavorazione to
                    // GeneraRapportoCollaudo, while every other causale, or a missing one, passes
                    // the linked phase row IdRigaLink.
                    if ((Entity.CausaleAvanzamento != null) && (Entity.CausaleAvanzamento.RilavorazioneQualita))
                    {
                        Entity.RapportoCollaudoDaGenerare = dataLayerQualita.GeneraRapportoCollaudo(Entity.ProdottoFinito, Entity.IdDocLink, Entity.CodFaseRilavorazione);
                    }
                    else
                    {
                        Entity.RapportoCollaudoDaGenerare = dataLayerQualita.GeneraRapportoCollaudo(Entity.ProdottoFinito, Entity.IdDocLink, Entity.IdRigaLink);
                    }

                    // IdModuloCampione is overwritten only when the product has a collaudo cycle
                    // row. With none it keeps its previous value, and a value of 0 makes
                    // CheckUpdate warn and stops the report from being generated.
                    var cicliCollaudo = dataLayerQualita.GetRigaCicliCollaudoEDI(Entity.ProdottoFinito);
                    if (cicliCollaudo != null)
                    {
                        Entity.IdModuloCampione = cicliCollaudo.IdModuloCampione;
                    }
                }
            }
        }

        /// <summary>
        /// Adds validation messages. It warns when the causale type differs from the phase type and
        /// raises an error when the reported quantity would overwork the phase and overwork is not
        /// allowed. It also warns for each missing input that will stop the inspection report from
        /// being generated.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            CheckTipoLavorazioni(messageList);

            // The overwork test counts only the change from the stored quantity. With
            // QtaDaLavorare 100, QtaLavorata 90 (10 of it from this record) and a new Qta of 25,
            // the sum is 25 - 10 + 90 = 105 > 100. That is an error unless SovraLavorazione is
            // enabled. Rework causali and causali that do not use the worked quantity skip the
            // test.
            if ((Entity.CausaleAvanzamento != null) &&
                Entity.CausaleAvanzamento.UtilizzaQtaLavorata &&
                !Entity.CausaleAvanzamento.RilavorazioneQualita &&
                (Entity.Qta - Entity.QtaOld + Entity.QtaLavorata > Entity.QtaDaLavorare) &&
                !AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor).SovraLavorazione)
            {
                messageList.Add(new MessageItem("Attenzione, non è possibile sovra lavorare la fase, la quantità lavorata è superiore alla quantità da lavorare.\nSi consiglia di inserire il flag Consenti Sovra Lavorazione sui Parametri Produzione se si vuole sovra lavorare le quantità.", -1, MessageType.Error));
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && !Entity.WarningOff)
            {
                // Each warning matches one of the conditions that Update and
                // GenerateLinkedEntity_RapportoCollaudo test before generating the report: a
                // sample module id, a report class and an inspection level.
                if (Entity.RapportoCollaudoDaGenerare)
                {
                    if (Entity.IdModuloCampione == 0)
                    {
                        messageList.Add(new MessageItem("Attenzione il Rapporto di Collaudo non verrà generato. Nella riga di Classe Collaudo di Controllo Produzione non è stato indicato il Modulo Campione.", -1, MessageType.Warning));
                    }

                    if (string.IsNullOrEmpty(Entity.ClasseRapportoCollaudo))
                    {
                        messageList.Add(new MessageItem("Attenzione il Rapporto di Collaudo non verrà generato. Impostare la Classe Rapporto di Collaudo.", -1, MessageType.Warning));
                    }

                    if (string.IsNullOrEmpty(Entity.LivelloIspezione))
                    {
                        messageList.Add(new MessageItem("Attenzione il Rapporto di Collaudo non verrà generato. Il Livello di Ispezione non è indicato né nel Centro di Lavoro, né nel Reparto di Produzione e né nei Parametri Qualità.", -1, MessageType.Warning));
                    }
                }
            }
        }

        /// <summary>
        /// Reads TipoRiga of the linked PRDDocFasi row and compares it with the causale's TipoFase;
        /// a mismatch only adds a warning. The short value is cast straight to TipoFaseProduzione,
        /// so stored values are read with the enum's numbering. Without a causale no message is
        /// added.
        /// </summary>
        private void CheckTipoLavorazioni(MessageList messageList)
        {
            StringBuilder strb = new StringBuilder();
            DataParameters param = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            strb = new StringBuilder();
            strb.Append("SELECT TipoRiga ");
            strb.Append("FROM PRDDocFasi ");
            strb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRigaFase ");
            param = new DataParameters();
            param.Add(new DataParameter("Iddoc", DataType.Int, Entity.IdDocLink));
            param.Add(new DataParameter("IdRigaFase", DataType.Int, Entity.IdRigaLink));

            TipoFaseProduzione tipoFase = (TipoFaseProduzione)db.ExecuteScalar<short>(strb.ToString(), param);

            if ((Entity.CausaleAvanzamento != null) && (tipoFase != Entity.CausaleAvanzamento.TipoFase))
            {
                messageList.Add(new MessageItem("Il tipo di Causale non corrisponde al tipo di Lavorazione.",-1,MessageType.Warning));
            }
        }

        /// <summary>
        /// Saves the record. For the Added, Modified and Reopen states it first computes CostoLav
        /// and CostoMan and copies the ids of the analytic movements prepared in
        /// GenerateLinkedEntity. Then the base writes the header, the two detail tables follow, and
        /// PRDAggiornaStatoOrdine runs for the linked order.
        /// </summary>
        protected override void Update(DataDB db)
        {
            // Non eseguo in cancellazione perchè si esce dall'update in caso di cancellazione e non si sono eseguite le update
            if ((Entity.EntityState == CardEntityState.Added) ||
                (Entity.EntityState == CardEntityState.Modified) ||
                (Entity.EntityState == CardEntityState.Reopen))
            {
                // CalcolaConsuntivoAvanzamento reads mOrdineProduzioneEntity for non-rework
                // causali, and only GenerateLinkedEntity assigns that field, so it has to have run
                // on this instance already.
                CalcolaConsuntivoAvanzamento();

                // Only movements actually prepared are copied. A null field leaves the stored
                // IdMovCdc* unchanged, so an id from an earlier save remains.
                if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
                {
                    if (mMovimentoCentriDiCostoManodopera != null)
                        Entity.IdMovCdcManodopera = mMovimentoCentriDiCostoManodopera.IdDocumento;
                    if (mMovimentoCentriDiCostoLavInterna != null)
                        Entity.IdMovCdcLavInterna = mMovimentoCentriDiCostoLavInterna.IdDocumento;
                    if (mMovimentoCentriDiCostoLavEsterna != null)
                        Entity.IdMovCdcLavEsterna = mMovimentoCentriDiCostoLavEsterna.IdDocumento;
                }

                // The commessa ids are guarded by the same CentriDiCosto license check that
                // GenerateLinkedEntity_Commesse uses when it prepares them.
                if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
                {
                    if (mMovimentoCommessaManodopera != null)
                        Entity.IdMovComManodopera = mMovimentoCommessaManodopera.IdDocumento;
                    if (mMovimentoCommessaLavInterna != null)
                        Entity.IdMovComLavInterna = mMovimentoCommessaLavInterna.IdDocumento;
                    if (mMovimentoCommessaLavEsterna != null)
                        Entity.IdMovComLavEsterna = mMovimentoCommessaLavEsterna.IdDocumento;
                }
            }

            // The header is written first, then the movement and evasion details; each detail list
            // goes through ExecuteUpdate with the row states set during PrepareUpdate and
            // UpdateDettaglioEvasione.
            base.Update(db);
            UpdateDettaglioMovimentazione(db);
            UpdateDettaglioEvasione(db);

            // aggiorno lo stato dell'ordine di produzione.
            DataParameters prm = new DataParameters();
            prm.Add(new DataParameter("@idDoc", DataType.Int, Entity.IdDocLink));
            prm.Add(new DataParameter("@forzaInCorso", DataType.Boolean, false));
            prm.Add(new DataParameter("@forzaChiusura", DataType.Boolean, false));

            // Unlike the costing block above, this refresh runs for every entity state, including
            // deletion.
            db.ExecuteStoredProc("PRDAggiornaStatoOrdine", prm);

            // The flag is set under the same four conditions GenerateLinkedEntity_RapportoCollaudo
            // uses, and UpdateDataBag hands it back to the caller. It is never set back to false
            // here.
            if (Entity.RapportoCollaudoDaGenerare && Entity.IdModuloCampione != 0 && !string.IsNullOrEmpty(Entity.ClasseRapportoCollaudo) && !string.IsNullOrEmpty(Entity.LivelloIspezione))
            {
                Entity.RapportoCollaudoGenerato = true;
            }
        }

        /// <summary>
        /// After the save, looks up the number of the inspection report linked to this record
        /// (AvanzamentoFeedBack type, IdDocLink equal to IdFeedback). It stores the number on the
        /// entity and passes it, together with the generated flag, back through the data bag.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder strb = new StringBuilder();
            strb.Clear();
            strb.Append("SELECT NumeroRapporto FROM QLTRapportoCollaudoTesta ");
            strb.Append("WHERE TipoDocumentoLink = @TipoDocumentoLink AND IdDocLink = @IdDocLink ");
            DataParameters prm = new DataParameters();
            prm.Add(new DataParameter("TipoDocumentoLink", DataType.Int, (int)TipologiaDocumento.AvanzamentoFeedBack));
            prm.Add(new DataParameter("IdDocLink", DataType.Int, Entity.IdFeedback));

            Entity.NumeroRapportoCollaudo = db.ExecuteScalar<string>(strb.ToString(), prm);
            dataBag.Add("NumeroRapportoCollaudo", Entity.NumeroRapportoCollaudo);
            dataBag.Add("RapportoCollaudoGenerato", Entity.RapportoCollaudoGenerato);
        }

        /// <summary>
        /// Runs on every save. On deletion the saved phase contribution is reversed first, then the
        /// linked cost centre and commessa movements and the inspection report are removed. This
        /// record's movement detail rows are deleted whatever the state, not only on deletion.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            if (Entity.EntityState == CardEntityState.Deleted)
            {
                // Prima dell'eliminazione effettiva e quindi prima che venga riavvalorato il QtyNetta, storno il documento
                Storna(db);
                DeletePreviousData_CentriDiCosto(db);
                DeletePreviousData_Commesse(db);
                DeletePreviousData_RapportoCollaudo(db);
            }
            CancellaDettagli(db);
        }

        /// <summary>
        /// Builds the engines saved together with this record. Unless the record is being deleted,
        /// it regenerates the linked order and adjusts the phase row by the difference between the
        /// new and the stored values. It then appends new movement details to the order and
        /// recalculates the order's totals. Analytic and inspection engines are added by the
        /// helpers. On deletion none of the helpers adds anything, so the method returns null
        /// instead of an empty list.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            List<CardEngineBase> list = new List<CardEngineBase>();

            RigaFaseOrdineProduzione rigaFase = null;

            if ( Entity.EntityState != CardEntityState.Deleted)
            {
                DataDB db = DataDBFactory.DBCreate();

                // leggo l'entità OP legato
                var OrdineProduzioneEngine = CreateEngine<OrdineProduzioneEngine>("OrdineProduzione");
                OrdineProduzioneEngine.LinkedEngineName = "Ordine di Produzione collegato alla fase avanzata";
                // The regenerated order is kept in mOrdineProduzioneEntity for Update and the
                // helpers. Its engine joins the list only at the end of this block, after every
                // change to the entity.
                mOrdineProduzioneEntity = OrdineProduzioneEngine.ExecuteReadRegenerate<OrdineProduzioneEntity>(Entity.IdDocLink);

                // controllo che la data inizio produzione sia null date
                if (DBHelper.IsNullDate(mOrdineProduzioneEntity.DataInizioProduzione))
                {
                    // An order still carrying the null date takes this record's DataReg as its
                    // production start; a start date already set is kept.
                    mOrdineProduzioneEntity.DataInizioProduzione = Entity.DataReg;
                }

                // individuo la riga della fase legata
                rigaFase = mOrdineProduzioneEntity.GetRigheFasi<RigaFaseOrdineProduzione>().Where(a => a.IdDocumento == Entity.IdDocLink && a.IdRiga == Entity.IdRigaLink).FirstOrDefault();

                // Aggiorno la riga di avanzamento fase
                if (rigaFase != null)
                {
                    // Reads the stored version of this record, so each counter below first
                    // subtracts what the previous save added and then adds the current value. For
                    // example, stored Qta 10, new Qta 15 and QuantitaLavorata 40 give 40 - 10 + 15
                    // = 45. For a new record the table is empty and the values are simply added.
                    LeggiAvanzamentodaStornare(db, Entity.IdFeedback);

                    // Rates are resolved as in CalcolaConsuntivoAvanzamento but without its rework
                    // branch: the phase master is always looked up by the phase row's CodiceFase.
                    decimal costoOrario = 0;
                    decimal costoOrarioManodopera = 0;
                    decimal tempoLavorazione = 0;
                    bool costoOrarioMacchinarioSuOre = false;

                    // Only setup and internal phases get machine and operator rates. For any other
                    // type both rates stay 0 and costoOrarioMacchinarioSuOre stays false.
                    if ((Entity.CausaleAvanzamento.TipoFase == TipoFaseProduzione.Attrezzaggio) || (Entity.CausaleAvanzamento.TipoFase == TipoFaseProduzione.Interna))
                    {
                        Pellarex.Tabelle.Macchinario rigaMacchinario = null;
                        if (!string.IsNullOrEmpty(Entity.CodMacchina))
                        {
                            rigaMacchinario = AlbeTorTabelle.GetMacchinario(AlbeTor, Entity.CodMacchina);
                        }
                        Personale personale = null;
                        if (!string.IsNullOrEmpty(Entity.CodOperaio))
                        {
                            personale = AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.CodOperaio);
                        }
                        // An operator code that does not resolve to a valid personnel record
                        // leaves the labour rate at 0, and so does a missing machine for the
                        // machine rate.
                        if ((personale != null) && personale.IsValid)
                        {
                            costoOrarioManodopera = personale.CostoManodopera;
                        }

                        AnagraficaFasiInterne rigaFaseInterna = AlbeTorAnagrafica.GetAnagraficaFasiInterne(AlbeTor, rigaFase.CodiceFase);

                        // The phase master's CostiOrari flag (internal phases) or
                        // CostiOrariAttrezzaggio flag (setup phases) decides whether rates are
                        // scaled by time or applied once per report. The machine supplies
                        // CostoLavorazione or CostoAttrezzaggio to match.
                        if (Entity.CausaleAvanzamento.TipoFase == TipoFaseProduzione.Interna)
                        {
                            costoOrarioMacchinarioSuOre = rigaFaseInterna.CostiOrari;
                            if ((rigaMacchinario != null) && rigaMacchinario.IsValid)
                            {
                                costoOrario = rigaMacchinario.CostoLavorazione;
                            }
                        }
                        else
                        {
                            costoOrarioMacchinarioSuOre = rigaFaseInterna.CostiOrariAttrezzaggio;
                            if ((rigaMacchinario != null) && rigaMacchinario.IsValid)
                            {
                                costoOrario = rigaMacchinario.CostoAttrezzaggio;
                            }
                        }
                    }

                    // Phase types other than the three cases below leave the phase row as loaded.
                    switch (Entity.CausaleAvanzamento.TipoFase)
                    {
                        case TipoFaseProduzione.Esterna:
                            // For external phases using worked quantity, the state follows the
                            // running total. With QuantitaDaLavorare 50, a total of 45 gives
                            // Avviata and a total of 50 or more gives Chiusa. Without worked
                            // quantity any report marks the phase Avviata. The rework flag is not
                            // tested on this path.
                            if (Entity.CausaleAvanzamento.UtilizzaQtaLavorata)
                            {
                                if (mDtFasedaStornare.Rows.Count > 0)
                                {
                                    rigaFase.QuantitaLavorata -= mDtFasedaStornare.Rows[0].GetField<decimal>("Qta");
                                }
                                rigaFase.QuantitaLavorata += Entity.Qta;
                                if (rigaFase.QuantitaLavorata < rigaFase.QuantitaDaLavorare)
                                {
                                    rigaFase.StatoFase = StatoFaseProduzione.Avviata;
                                }
                                else
                                {
                                    rigaFase.StatoFase = StatoFaseProduzione.Chiusa;
                                }
                            }
                            else
                            {
                                rigaFase.StatoFase = StatoFaseProduzione.Avviata;
                            }
                            break;
                        case TipoFaseProduzione.Interna:
                        case TipoFaseProduzione.Attrezzaggio:
                            // Internal and setup phases move the worked quantity only for
                            // non-rework causali, with the same rule as external phases: below
                            // target gives Avviata, at or above target gives Chiusa.
                            if (Entity.CausaleAvanzamento.UtilizzaQtaLavorata && !Entity.CausaleAvanzamento.RilavorazioneQualita)
                            {
                                if (mDtFasedaStornare.Rows.Count > 0)
                                {
                                    rigaFase.QuantitaLavorata -= mDtFasedaStornare.Rows[0].GetField<decimal>("Qta");
                                }
                                rigaFase.QuantitaLavorata += Entity.Qta;
                                if (rigaFase.QuantitaLavorata < rigaFase.QuantitaDaLavorare)
                                {
                                    rigaFase.StatoFase = StatoFaseProduzione.Avviata;
                                }
                                else
                                {
                                    rigaFase.StatoFase = StatoFaseProduzione.Chiusa;
                                }
                            }
                            // Times are handled as whole numbers: the stored TempoLavorazione is
                            // subtracted and the current one added, both cast to int.
                            if (Entity.CausaleAvanzamento.TempiLav)
                            {
                                if (mDtFasedaStornare.Rows.Count > 0)
                                {
                                    tempoLavorazione = mDtFasedaStornare.Rows[0].GetField<int>("TempoLavorazione");
                                    rigaFase.TempoLavorazioneConsuntivo -= (int)tempoLavorazione;
                                }

                                tempoLavorazione = Entity.TempoLavorazione;
                                rigaFase.TempoLavorazioneConsuntivo += (int)tempoLavorazione;
                            }

                            // The CostoLav stored with the previous save is subtracted, and the
                            // amount added is recomputed from the current rates. With an hourly
                            // machine rate of 40 and TempoLavorazione 1800, 40 × (1800 / 3600) =
                            // 20 is added; without hourly costing the flat 40 is added.
                            if (Entity.CausaleAvanzamento.CostiLav)
                            {
                                if (mDtFasedaStornare.Rows.Count > 0)
                                {
                                    rigaFase.CostoLavorazioneConsuntivo -= mDtFasedaStornare.Rows[0].GetField<decimal>("CostoLav");
                                }
                                tempoLavorazione = Entity.TempoLavorazione;

                                if (costoOrarioMacchinarioSuOre)
                                {
                                    rigaFase.CostoLavorazioneConsuntivo += costoOrario * (tempoLavorazione / 3600);
                                }
                                else
                                {
                                    rigaFase.CostoLavorazioneConsuntivo += costoOrario;
                                }
                            }

                            // Labour time reuses the same TempoLavorazione column as processing
                            // time. A causale with both TempiLav and TempiMan therefore adds the
                            // same value to both consuntivi, and Storna subtracts it from both.
                            if (Entity.CausaleAvanzamento.TempiMan)
                            {
                                if (mDtFasedaStornare.Rows.Count > 0)
                                {
                                    tempoLavorazione = mDtFasedaStornare.Rows[0].GetField<int>("TempoLavorazione");
                                    rigaFase.TempoManodoperaConsuntivo -= (int)tempoLavorazione;
                                }

                                tempoLavorazione = Entity.TempoLavorazione;
                                rigaFase.TempoManodoperaConsuntivo += (int)tempoLavorazione;
                            }
                            // Labour cost is scaled by the same costoOrarioMacchinarioSuOre flag
                            // as machine cost. A labour rate of 30 with TempoLavorazione 5400 adds
                            // 30 × 1.5 = 45 when the flag is set, and 30 otherwise.
                            if (Entity.CausaleAvanzamento.CostiMan)
                            {
                                if (mDtFasedaStornare.Rows.Count > 0)
                                {
                                    rigaFase.CostoManodoperaConsuntivo -= mDtFasedaStornare.Rows[0].GetField<decimal>("CostoMan");
                                }
                                tempoLavorazione = Entity.TempoLavorazione;

                                if (costoOrarioMacchinarioSuOre)
                                {
                                    rigaFase.CostoManodoperaConsuntivo += costoOrarioManodopera * (tempoLavorazione / 3600);
                                }
                                else
                                {
                                    rigaFase.CostoManodoperaConsuntivo += costoOrarioManodopera;
                                }
                            }

                            // When no counter is positive the state is left as loaded, so a report
                            // with zero time and cost neither starts nor resets the phase.
                            if ((!Entity.CausaleAvanzamento.UtilizzaQtaLavorata) && (!Entity.CausaleAvanzamento.RilavorazioneQualita))
                            {
                                // imposto lo stato a avviata solo se veramente ho inserito qualcosa in avanzamento, se no occupo solo righe in tabella
                                if ((Entity.CausaleAvanzamento.TempiLav && rigaFase.TempoLavorazioneConsuntivo > 0) ||
                                    (Entity.CausaleAvanzamento.CostiLav && rigaFase.CostoLavorazioneConsuntivo > 0) ||
                                    (Entity.CausaleAvanzamento.TempiMan && rigaFase.TempoManodoperaConsuntivo > 0) ||
                                    (Entity.CausaleAvanzamento.CostiMan && rigaFase.CostoManodoperaConsuntivo > 0))
                                {
                                    rigaFase.StatoFase = StatoFaseProduzione.Avviata;
                                }
                            }

                            // ChiudiFase overrides every state set above and closes the phase
                            // whatever the quantities are.
                            if (Entity.CausaleAvanzamento.ChiudiFase)
                            {
                                rigaFase.StatoFase = StatoFaseProduzione.Chiusa;
                            }
                            break;
                    }
                }

                // Runs whether or not the phase row was found. It acts only for new records whose
                // phase generates details.
                AggiungiDettagliOP(db);

                // Totals are recalculated only after both the phase row and the movement details
                // have been changed.
                mOrdineProduzioneEntity.CalcolaTotali(null);
                list.Add(OrdineProduzioneEngine); 
            }

            // The helpers also run on deletion, where rigaFase is null; each of them returns
            // before reading it in that state.
            GenerateLinkedEntity_CentriDiCosto(list, rigaFase);
            GenerateLinkedEntity_Commesse(list, rigaFase);
            GenerateLinkedEntity_RapportoCollaudo(list, rigaFase);

            return list.Count > 0 ? list : null;
        }

        /// <summary>
        /// For a new record whose phase generates details, copies this record's movement details
        /// into the order. The order's placeholder details (IsDettaglioFittizio) are removed
        /// together with their evasion rows. Lot and serial master rows are written for the
        /// record's details, and the copies are appended to the order or merged into matching order
        /// details. New placeholders are then added for what remains. Nothing happens when the
        /// order has no placeholder detail.
        /// </summary>
        protected virtual void AggiungiDettagliOP(DataDB db)
        {
            if (Entity.EntityState == CardEntityState.Added && Entity.GeneraDettagli)
            {
                mOrdineProduzioneEntity.EntityState = CardEntityState.Modified;
                RigaDettaglioMovimentazioneBase dettaglioFittizio = mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Where(a => a.IsDettaglioFittizio == true).FirstOrDefault();
                RigaDettaglioEvasioneCommon rigaDettaglioEvasione = null;
                if (dettaglioFittizio != null)
                {
                    int nrDettaglioMov = 0;

                    #region Eliminazione dettagli fittizi precedenti
                    // With lots, only the first placeholder and its first evasion row are removed,
                    // and rigaDettaglioEvasione keeps that row as the model for the remainder
                    // placeholder. Without lots every placeholder is removed, and
                    // rigaDettaglioEvasione is left holding the evasion row found for the last
                    // one.
                    if (Entity.GestitoLotti)
                    {
                        rigaDettaglioEvasione = mOrdineProduzioneEntity.DettaglioEvasioneTesta.Where(a => a.NrDettaglioMovimentazione == dettaglioFittizio.NrDettaglioMovimentazione).FirstOrDefault();

                        // elimino dettagli fittizi precedenti
                        if (rigaDettaglioEvasione != null)
                        {
                            mOrdineProduzioneEntity.DettaglioEvasioneTesta.Remove(rigaDettaglioEvasione);
                        }

                        mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Remove(dettaglioFittizio);
                    }
                    else
                    {
                        // ToList takes a snapshot because the loop removes items from the same
                        // list it is filtering.
                        IEnumerable<RigaDettaglioMovimentazioneBase> dettagliFittizi = (mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Where(a => a.IsDettaglioFittizio == true)).ToList();

                        foreach (RigaDettaglioMovimentazioneBase rigaFittizia in dettagliFittizi)
                        {
                            rigaDettaglioEvasione = mOrdineProduzioneEntity.DettaglioEvasioneTesta.Where(a => a.NrDettaglioMovimentazione == rigaFittizia.NrDettaglioMovimentazione).FirstOrDefault();

                            // elimino dettagli fittizi precedenti
                            if (rigaDettaglioEvasione != null)
                            {
                                mOrdineProduzioneEntity.DettaglioEvasioneTesta.Remove(rigaDettaglioEvasione);
                            }

                            mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Remove(rigaFittizia);
                        }
                    }
                    #endregion

                    // Writes or rewrites the lot and serial master rows for the record's own
                    // details before they are cloned, so the clones carry the resolved IdLotto and
                    // IdMatricola used by the merge below.
                    AggiungiAnagraficheDettaglio(db, Entity.DettagliMovimentazioneTesta, Entity.ProdottoFinito,
                                                 Entity.GestitoLotti, Entity.LottiCaricoAutomatico, Entity.ClasseNumerazioneLotti,
                                                 Entity.GestitoMatricole, Entity.MatricoleCaricoAutomatico, Entity.ClasseNumerazioneMatricole);

                    #region Aggiunta dettagli in OP

                    // Copies are numbered after the highest NrDettaglioMovimentazione left in the
                    // order. With 3 as the highest and two record details, the copies get 4 and 5.
                    // An order with no details left starts from 0.
                    if (mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Count > 0)
                    {
                        nrDettaglioMov = mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Max(a => a.NrDettaglioMovimentazione);
                    }

                    List<RigaDettaglioMovimentazioneBase> rigaDettaglioList = new List<RigaDettaglioMovimentazioneBase>();
                    int progressivoNrDettaglioMov = 1;
                    foreach (RigaDettaglioMovimentazioneBase dettagliAvanzamento in Entity.DettagliMovimentazioneTesta)
                    {
                        // The clone, not the record's own detail, receives the order's IdDocumento
                        // and the new number.
                        RigaDettaglioMovimentazioneBase copiaRigaDettaglio = (RigaDettaglioMovimentazioneBase)dettagliAvanzamento.Clone();

                        copiaRigaDettaglio.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                        copiaRigaDettaglio.NrDettaglioMovimentazione = nrDettaglioMov + progressivoNrDettaglioMov;
                        progressivoNrDettaglioMov++;
                        rigaDettaglioList.Add(copiaRigaDettaglio);
                    }

                    // A copy whose lot, serial, four coordinates, five variants, commessa,
                    // sottocommessa and attribute all match an existing order detail adds its
                    // quantities to that detail and is dropped, and its number goes unused.
                    // Otherwise it is appended as a new order detail.
                    foreach (RigaDettaglioMovimentazioneBase dettaglioOP in rigaDettaglioList)
                    {
                        RigaDettaglioMovimentazioneBase rigaDettaglioCondivisa =  mOrdineProduzioneEntity.DettagliMovimentazioneTesta
                                                    .Where(a =>
                                                            a.IdLotto == dettaglioOP.IdLotto &&
                                                            a.IdMatricola == dettaglioOP.IdMatricola &&
                                                            a.IdCoordinataX == dettaglioOP.IdCoordinataX &&
                                                            a.IdCoordinataY == dettaglioOP.IdCoordinataY &&
                                                            a.IdCoordinataZ == dettaglioOP.IdCoordinataZ &&
                                                            a.IdCoordinataW == dettaglioOP.IdCoordinataW &&
                                                            a.IdVariante1 == dettaglioOP.IdVariante1 &&
                                                            a.IdVariante2 == dettaglioOP.IdVariante2 &&
                                                            a.IdVariante3 == dettaglioOP.IdVariante3 &&
                                                            a.IdVariante4 == dettaglioOP.IdVariante4 &&
                                                            a.IdVariante5 == dettaglioOP.IdVariante5 &&
                                                            a.Commessa == dettaglioOP.Commessa &&
                                                            a.SottoCommessa == dettaglioOP.SottoCommessa &&
                                                            a.Attributo == dettaglioOP.Attributo).FirstOrDefault();
                        if (rigaDettaglioCondivisa != null)
                        {
                            rigaDettaglioCondivisa.QtaDettaglio += dettaglioOP.QtaDettaglio;
                            rigaDettaglioCondivisa.QtaDettaglioBase += dettaglioOP.QtaDettaglioBase;
                        }
                        else
                        {
                            mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(dettaglioOP);
                        }
                    } 
                    #endregion

                    #region Aggiunta dettagli fittizi
                    // Placeholders are numbered after the highest number present once the copies
                    // and merges are done.
                    nrDettaglioMov = mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Max(a => a.NrDettaglioMovimentazione);

                    // With lots, what the removed placeholder had left becomes one new
                    // placeholder. An old placeholder of 10 with Qta 4 leaves a new one of 6,
                    // numbered after the highest. A placeholder of 4 or less is not replaced.
                    if (Entity.GestitoLotti)
                    {
                        if (dettaglioFittizio.QtaDettaglio > Entity.Qta)
                        {
                            mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(AggiungiDettaglioMovimentazioneFittizio(mOrdineProduzioneEntity, dettaglioFittizio, nrDettaglioMov + 1, (dettaglioFittizio.QtaDettaglio - Entity.Qta)));
                            mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(AggiungiDettaglioEvasioneFittizio(mOrdineProduzioneEntity, rigaDettaglioEvasione, (dettaglioFittizio.QtaDettaglio - Entity.Qta), (nrDettaglioMov + 1)));
                        }
                    }
                    else
                    {
                        // Without lots, one-unit placeholders are added until the highest detail
                        // number reaches QuantitaDaProdurre. With QuantitaDaProdurre 5 and a
                        // highest number of 3, the loop runs twice and adds placeholders 4 and 5,
                        // each of quantity 1, each with its evasion row.
                        if (nrDettaglioMov < mOrdineProduzioneEntity.QuantitaDaProdurre)
                        {
                            int progr = nrDettaglioMov + 1;
                            for (decimal qtaProgr = 0; qtaProgr < (mOrdineProduzioneEntity.QuantitaDaProdurre - nrDettaglioMov); qtaProgr++)
                            {
                                mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(AggiungiDettaglioMovimentazioneFittizio(mOrdineProduzioneEntity, dettaglioFittizio, progr, 1));
                                mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(AggiungiDettaglioEvasioneFittizio(mOrdineProduzioneEntity, rigaDettaglioEvasione, 1, progr));
                                progr++;
                            }
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Queues a new inspection report engine for a new record, or for a modified one that has
        /// no linked report yet. It needs the Qualita module, RapportoCollaudoDaGenerare, a sample
        /// module id, a report class and an inspection level. The report row is filled from this
        /// record's product, quantity, operator, department and dates. Sampling rules are applied
        /// to its movement details through CompilaDettagli before RapportoCollaudoPrepare fills the
        /// report entity.
        /// </summary>
        protected virtual void GenerateLinkedEntity_RapportoCollaudo(List<CardEngineBase> list, RigaFaseOrdineProduzione rigaFase)
        {
            if (Entity.EntityState == CardEntityState.Added || (Entity.EntityState == CardEntityState.Modified && !IsRapportoCollaudoPresente()))
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                {
                    if (Entity.RapportoCollaudoDaGenerare && Entity.IdModuloCampione != 0 && !string.IsNullOrEmpty(Entity.ClasseRapportoCollaudo) && !string.IsNullOrEmpty(Entity.LivelloIspezione))
                    {
                        RapportoCollaudoGenerazione generazione = new RapportoCollaudoGenerazione();
                        generazione.DataRegistrazione = Entity.DataReg;
                        generazione.CodClasse = Entity.ClasseRapportoCollaudo;

                        RigaSelezioneGenerazioneRapportiCollaudo riga = new RigaSelezioneGenerazioneRapportiCollaudo();
                        riga.Operatore = Entity.Operatore;
                        riga.Reparto = Entity.Reparto;
                        riga.Articolo = Entity.ProdottoFinito;
                        // The product lookup supplies the base unit here and the lot and serial
                        // flags set on the report entity below.
                        ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.ProdottoFinito);
                        riga.UnitaMisura = prodotto.UnitaMisuraBase;
                        riga.Quantita = Entity.Qta;
                        riga.TipoOrigine = Entity.TipoDocumento;
                        riga.IdMovMag = Entity.IdFeedback;
                        // IdRiga is fixed at 1, the same value IsRapportoCollaudoPresente and
                        // DeletePreviousData_RapportoCollaudo use as IdRigaLink.
                        riga.IdRiga = 1;
                        riga.TipoDocumentoCollegato = TipologiaDocumento.OrdineProduzione;
                        riga.DataPresConsRichiesta = Entity.DataPresuntaConsegna;
                        riga.LivelloIspezione = Entity.LivelloIspezione;
                        riga.DataDocumento = Entity.DataReg;
                        riga.IdModuloCampionatura = Entity.IdModuloCampione;
                        riga.GestitoLotti = Entity.GestitoLotti;
                        riga.GestitoMatricole = Entity.GestitoMatricole;

                        generazione.Riga = riga;
                        generazione.DettagliMovimentazione.AddRange(Entity.DettagliMovimentazioneTesta);

                        CompilaDettagli(generazione, Entity.LivelloIspezione);

                        RapportoCollaudoEngine RCEngine = this.CreateEngine<RapportoCollaudoEngine>("RapportoCollaudo");
                        RCEngine.LinkedEngineName = "Movimento di Magazzino";
                        // A blank report entity is read; its lot and serial flags then come from
                        // the product master rather than from this record.
                        RapportoCollaudoEntity rcEntity = RCEngine.ExecuteRead<RapportoCollaudoEntity>();
                        rcEntity.GestitoLotti = prodotto.GestitoLotti;
                        rcEntity.GestitoMatricole = prodotto.GestitoMatricole;

                        CreateDataLayer<RapportoCollaudoPrepare>("RapportoCollaudoPrepare").FillRapportoCollaudoEntity(rcEntity, generazione);
                        list.Add(RCEngine);
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether a report is already linked to this record by looking for a head row with
        /// the AvanzamentoFeedBack type, IdDocLink equal to IdFeedback and IdRigaLink 1. Any row
        /// counts.
        /// </summary>
        private bool IsRapportoCollaudoPresente()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            string sqlSelectRapportoCollaudoLegato = string.Format(@"SELECT * FROM QLTRapportoCollaudoTesta
                                WHERE TipoDocumentoLink = {0} AND IdDocLink = {1} AND IdRigaLink = 1 ", (int)TipologiaDocumento.AvanzamentoFeedBack, Entity.IdFeedback);

            db.ExecuteRead(dt, sqlSelectRapportoCollaudoLegato);

            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Applies the inspection level's sampling type, percentage and number of samples to the
        /// report's movement details, passing this record's Qta for both quantity arguments. With
        /// no details nothing is done.
        /// </summary>
        protected virtual void CompilaDettagli(RapportoCollaudoGenerazione rapportoCollaudoGenerazione, string livelloIspezione)
        {
            if (rapportoCollaudoGenerazione.DettagliMovimentazione.Count > 0)
            {
                var livelloIspezioneEntity = Qualita.AlbeTorGestioneQualita.GetLivelloIspezione(AlbeTor, livelloIspezione);
                CreateDataLayer<QualitaDataLayer>("QualitaDataLayer").ApplicaRegoleLivelloIntervento(rapportoCollaudoGenerazione.DettagliMovimentazione, Entity.Qta, Entity.Qta, livelloIspezione, livelloIspezioneEntity.TipoCampionamento, livelloIspezioneEntity.PercCampionamento, livelloIspezioneEntity.NumeroCampioni);
            }
        }

        /// <summary>
        /// Builds an evasion row for an order placeholder, always at IdRiga, NrDettaglio and
        /// NrDettaglioEvasione 1, and copies the linked-document references from
        /// rigaDettaglioEvasione. That argument is dereferenced, so it must not be null.
        /// </summary>
        private RigaDettaglioEvasioneCommon AggiungiDettaglioEvasioneFittizio(OrdineProduzioneEntity mOrdineProduzioneEntity, RigaDettaglioEvasioneCommon rigaDettaglioEvasione, decimal qtaDettaglio, int nrDettaglioMov)
        {
            RigaDettaglioEvasioneCommon rigaDettaglio = new RigaDettaglioEvasioneCommon
                                                        {
                                                            IdDocumento = mOrdineProduzioneEntity.IdDocumento,
                                                            IdRiga = 1,
                                                            NrDettaglio = 1,
                                                            NrDettaglioMovimentazione = nrDettaglioMov,
                                                            NrDettaglioEvasione = 1,
                                                            TipoDocumentoCollegato = rigaDettaglioEvasione.TipoDocumentoCollegato,
                                                            IdDocumentoCollegato = rigaDettaglioEvasione.IdDocumentoCollegato,
                                                            IdRigaDocumentoCollegato = rigaDettaglioEvasione.IdRigaDocumentoCollegato,
                                                            NrDettaglioDocumentoCollegato = rigaDettaglioEvasione.NrDettaglioDocumentoCollegato,
                                                            NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato,
                                                            QtaDettaglio = qtaDettaglio,
                                                            QtaDettaglioBase = qtaDettaglio
                                                        };
            return rigaDettaglio;
        }

        /// <summary>
        /// Builds a placeholder movement detail for the order's finished product at IdRiga and
        /// NrDettaglio 1, with positive sign and conversion factor 1, so its detail, base and net
        /// quantities all equal qtaDettaglio. The linked-document references and every text,
        /// number, date and boolean attribute come from the removed placeholder, and the row is
        /// marked Modified.
        /// </summary>
        protected virtual RigaDettaglioMovimentazioneBase AggiungiDettaglioMovimentazioneFittizio(OrdineProduzioneEntity mOrdineProduzioneEntity, RigaDettaglioMovimentazioneBase dettaglioFittizio, int nrDettaglioMov, decimal qtaDettaglio)
        {
            RigaDettaglioMovimentazioneBase rigaDettaglio = new RigaDettaglioMovimentazioneBase
                                                            {
                                                                IdDocumento = mOrdineProduzioneEntity.IdDocumento,
                                                                IdRiga = 1,
                                                                NrDettaglio = 1,
                                                                NrDettaglioMovimentazione = nrDettaglioMov,
                                                                Articolo = mOrdineProduzioneEntity.ProdottoFinito,
                                                                FlagQtaDisponibile = Segno.Positivo,
                                                                FattoreConversione = 1,
                                                                QtaDettaglio = qtaDettaglio,
                                                                QtaDettaglioBase = qtaDettaglio
                                                            };
            rigaDettaglio.QtaNetta = rigaDettaglio.QtaDettaglio;
            rigaDettaglio.RigaSostituita = false;
            rigaDettaglio.DettaglioSostituzione = 0;

            rigaDettaglio.DettaglioFittizioDaImportazione = false;
            rigaDettaglio.Precompilato = false;

            rigaDettaglio.IdDocumentoCollegato = dettaglioFittizio.IdDocumentoCollegato;
            rigaDettaglio.IdRigaDocumentoCollegata = dettaglioFittizio.IdRigaDocumentoCollegata;
            rigaDettaglio.TipoDocumentoCollegato = dettaglioFittizio.TipoDocumentoCollegato;

            rigaDettaglio.AttributoText1 = dettaglioFittizio.AttributoText1;
            rigaDettaglio.AttributoText2 = dettaglioFittizio.AttributoText2;
            rigaDettaglio.AttributoText3 = dettaglioFittizio.AttributoText3;
            rigaDettaglio.AttributoText4 = dettaglioFittizio.AttributoText4;
            rigaDettaglio.AttributoText5 = dettaglioFittizio.AttributoText5;
            rigaDettaglio.AttributoText6 = dettaglioFittizio.AttributoText6;
            rigaDettaglio.AttributoText7 = dettaglioFittizio.AttributoText7;
            rigaDettaglio.AttributoText8 = dettaglioFittizio.AttributoText8;
            rigaDettaglio.AttributoText9 = dettaglioFittizio.AttributoText9;
            rigaDettaglio.AttributoText10 = dettaglioFittizio.AttributoText10;

            rigaDettaglio.AttributoNum1 = dettaglioFittizio.AttributoNum1;
            rigaDettaglio.AttributoNum2 = dettaglioFittizio.AttributoNum2;
            rigaDettaglio.AttributoNum3 = dettaglioFittizio.AttributoNum3;
            rigaDettaglio.AttributoNum4 = dettaglioFittizio.AttributoNum4;
            rigaDettaglio.AttributoNum5 = dettaglioFittizio.AttributoNum5;

            rigaDettaglio.AttributoDate1 = dettaglioFittizio.AttributoDate1;
            rigaDettaglio.AttributoDate2 = dettaglioFittizio.AttributoDate2;
            rigaDettaglio.AttributoDate3 = dettaglioFittizio.AttributoDate3;
            rigaDettaglio.AttributoDate4 = dettaglioFittizio.AttributoDate4;
            rigaDettaglio.AttributoDate5 = dettaglioFittizio.AttributoDate5;

            rigaDettaglio.AttributoBool1 = dettaglioFittizio.AttributoBool1;
            rigaDettaglio.AttributoBool2 = dettaglioFittizio.AttributoBool2;
            rigaDettaglio.AttributoBool3 = dettaglioFittizio.AttributoBool3;
            rigaDettaglio.AttributoBool4 = dettaglioFittizio.AttributoBool4;
            rigaDettaglio.AttributoBool5 = dettaglioFittizio.AttributoBool5;
            rigaDettaglio.AttributoBool6 = dettaglioFittizio.AttributoBool6;
            rigaDettaglio.AttributoBool7 = dettaglioFittizio.AttributoBool7;
            rigaDettaglio.AttributoBool8 = dettaglioFittizio.AttributoBool8;
            rigaDettaglio.AttributoBool9 = dettaglioFittizio.AttributoBool9;
            rigaDettaglio.AttributoBool10 = dettaglioFittizio.AttributoBool10;

            rigaDettaglio.State = EntityState.Modified;

            return rigaDettaglio;
        }

        /// <summary>
        /// Creates an analytic movement engine for itemName and returns it with its entity. When
        /// idAnaMov is positive the existing movement is regenerated; otherwise a blank one is
        /// read. LinkedEngineName is set to the extra-accounting analytic label followed by
        /// linkedEngineName.
        /// </summary>
        private Tuple<TAnaMovEngine, TAnaMovEntity> GetAnaEngine<TAnaMovEngine, TAnaMovEntity>(int idAnaMov, string itemName, string linkedEngineName)
            where TAnaMovEngine : MovimentiAnaliticiEngine
            where TAnaMovEntity : MovimentoAnaliticoEntity
        {
            TAnaMovEngine engine = CreateEngine<TAnaMovEngine>(itemName);
            (engine as CardEngineBase).LinkedEngineName = string.Format("Movimento Analitico Extracontabile per {0}", linkedEngineName);

            TAnaMovEntity entity = null;
            if (idAnaMov > 0)
            {
                entity = (engine as CardEngineBase).ExecuteReadRegenerate<TAnaMovEntity>(idAnaMov);
            }
            else
            {
                entity = (engine as CardEngineBase).ExecuteRead<TAnaMovEntity>();
            }

            return new Tuple<TAnaMovEngine, TAnaMovEntity>(engine, entity);
        }

        /// <summary>
        /// Prepares cost centre movements when CentriDiCosto is licensed and the order's analytic
        /// causale is filled and generates cost centre movements. External phases get one external
        /// processing movement. Internal and setup phases need a work centre that has a cost
        /// centre. Labour and machine movements are then handled separately, and each one exists
        /// when its operator or machine code is filled or a movement id is already stored.
        /// </summary>
        private void GenerateLinkedEntity_CentriDiCosto(List<CardEngineBase> list, RigaFaseOrdineProduzione rigaFase)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {
                string itemName = "MovCdc";
                string linkedEngineName = "Centri di Costo";
                MovimentiAnaliticiCDCDataLayer dataLayerCDC = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");

                if (Entity.EntityState != CardEntityState.Deleted)
                {
                    Tuple<MovimentiCentriDiCostoScollegatiEngine, MovimentiCentriDiCostoScollegatiEntity> engineWithEntity = null;
                    var causaleMovAnalCommessa = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mOrdineProduzioneEntity.CausaleAnaliticaCommessa);
                    if (causaleMovAnalCommessa.GeneraMovimentoCentroDiCosto && !string.IsNullOrWhiteSpace(mOrdineProduzioneEntity.CausaleAnaliticaCommessa))
                    {
                        switch (rigaFase.TipoRiga)
                        {
                            case TipoFaseProduzione.Esterna:
                                engineWithEntity = GetAnaEngine<MovimentiCentriDiCostoScollegatiEngine, MovimentiCentriDiCostoScollegatiEntity>(Entity.IdMovCdcLavEsterna, itemName, linkedEngineName);

                                dataLayerCDC.Prepare_Produzione(Entity, engineWithEntity.Item2, rigaFase, TipoMovimentoAnalitico.LavorazioneEsterna, null);
                                mMovimentoCentriDiCostoLavEsterna = engineWithEntity.Item2;
                                list.Add(engineWithEntity.Item1);
                                break;
                            case TipoFaseProduzione.Interna:
                            case TipoFaseProduzione.Attrezzaggio:
                                if (!string.IsNullOrWhiteSpace(Entity.CodCentro))
                                {
                                    Pellarex.Tabelle.CentroLavoro centroLavoro = AlbeTorTabelle.GetCentroLavoro(AlbeTor, Entity.CodCentro);
                                    if (!string.IsNullOrWhiteSpace(centroLavoro.CentroDiCosto))
                                    {
                                        // When the operator has been cleared but
                                        // IdMovCdcManodopera is still stored, the existing
                                        // movement is regenerated, marked Deleted and still added
                                        // to the list, so the deletion is carried out by the save.
                                        if (!string.IsNullOrWhiteSpace(Entity.CodOperaio) || Entity.IdMovCdcManodopera > 0)
                                        {
                                            engineWithEntity = GetAnaEngine<MovimentiCentriDiCostoScollegatiEngine, MovimentiCentriDiCostoScollegatiEntity>(Entity.IdMovCdcManodopera, itemName, linkedEngineName);
                                            if (!string.IsNullOrWhiteSpace(Entity.CodOperaio))
                                            {
                                                // Labour is typed ManodoperaEsterna for external
                                                // personnel and Manodopera otherwise. The work
                                                // centre is passed for internal and setup movements,
                                                // while external processing passes null.
                                                TipoMovimentoAnalitico tipoManodopera = IsOperaioEsterno(Entity.CodOperaio) ? TipoMovimentoAnalitico.ManodoperaEsterna : TipoMovimentoAnalitico.Manodopera;
                                                dataLayerCDC.Prepare_Produzione(Entity, engineWithEntity.Item2, rigaFase, tipoManodopera, centroLavoro);
                                            }
                                            else if (Entity.IdMovCdcManodopera > 0)
                                            {
                                                engineWithEntity.Item2.EntityState = CardEntityState.Deleted;
                                            }
                                            mMovimentoCentriDiCostoManodopera = engineWithEntity.Item2;
                                            list.Add(engineWithEntity.Item1);
                                        }
                                        // The machine follows the same pattern: a filled
                                        // CodMacchina prepares an internal processing movement,
                                        // and a cleared code with a stored id deletes the old
                                        // movement.
                                        if (!string.IsNullOrWhiteSpace(Entity.CodMacchina) || Entity.IdMovCdcLavInterna > 0)
                                        {
                                            engineWithEntity = GetAnaEngine<MovimentiCentriDiCostoScollegatiEngine, MovimentiCentriDiCostoScollegatiEntity>(Entity.IdMovCdcLavInterna, itemName, linkedEngineName);

                                            if (!string.IsNullOrWhiteSpace(Entity.CodMacchina))
                                            {
                                                dataLayerCDC.Prepare_Produzione(Entity, engineWithEntity.Item2, rigaFase, TipoMovimentoAnalitico.LavorazioneInterna, centroLavoro);
                                            }
                                            else if (Entity.IdMovCdcLavInterna > 0)
                                            {
                                                engineWithEntity.Item2.EntityState = CardEntityState.Deleted;
                                            }
                                            mMovimentoCentriDiCostoLavInterna = engineWithEntity.Item2;
                                            list.Add(engineWithEntity.Item1);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when Entity.CodOperaio resolves to a valid personnel record of
        /// external type; a record that is not valid gives false.
        /// </summary>
        private bool IsOperaioEsterno(string codOperaio)
        {
            Personale personale = AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.CodOperaio);
            if (personale.IsValid)
            {
                if (personale.TipoPersonale == TipoPersonale.Esterno)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Prepares commessa movements under the CentriDiCosto license. The order's analytic
        /// causale must generate commessa movements, the order must have GeneraAnaliticaComPrelVers
        /// set, and both its causale and its commessa must be filled. Unlike the cost centre path,
        /// internal and setup phases need no work centre. Labour and machine movements follow the
        /// same fill-or-delete rule on CodOperaio, CodMacchina and the stored ids.
        /// </summary>
        protected virtual void GenerateLinkedEntity_Commesse(List<CardEngineBase> list, RigaFaseOrdineProduzione rigaFase)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {
                string itemName = "MovCommesse";
                string linkedEngineName = "Commesse";
                MovimentiAnaliticiComDataLayer dataLayerComm = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");

                if (Entity.EntityState != CardEntityState.Deleted)
                {
                    Tuple<MovimentiCommesseScollegatiEngine, MovimentoCommessaScollegatoEntity> engineWithEntity = null;
                    var causaleMovAnalCommessa = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mOrdineProduzioneEntity.CausaleAnaliticaCommessa);
                    if (causaleMovAnalCommessa.GeneraMovimentoCommessa && mOrdineProduzioneEntity.GeneraAnaliticaComPrelVers && !string.IsNullOrWhiteSpace(mOrdineProduzioneEntity.CausaleAnaliticaCommessa) && !string.IsNullOrWhiteSpace(mOrdineProduzioneEntity.Commessa))
                    {
                        switch (rigaFase.TipoRiga)
                        {
                            case TipoFaseProduzione.Esterna:
                                engineWithEntity = GetAnaEngine<MovimentiCommesseScollegatiEngine, MovimentoCommessaScollegatoEntity>(Entity.IdMovComLavEsterna, itemName, linkedEngineName);

                                dataLayerComm.Prepare_Produzione(Entity, engineWithEntity.Item2, rigaFase, mOrdineProduzioneEntity, TipoMovimentoAnalitico.LavorazioneEsterna);
                                mMovimentoCommessaLavEsterna = engineWithEntity.Item2;
                                list.Add(engineWithEntity.Item1);
                                break;
                            case TipoFaseProduzione.Interna:
                            case TipoFaseProduzione.Attrezzaggio:
                                if (!string.IsNullOrWhiteSpace(Entity.CodOperaio) || Entity.IdMovComManodopera > 0)
                                {
                                    engineWithEntity = GetAnaEngine<MovimentiCommesseScollegatiEngine, MovimentoCommessaScollegatoEntity>(Entity.IdMovComManodopera, itemName, linkedEngineName);
                                    // The labour type is worked out before the blank check, so
                                    // IsOperaioEsterno also runs for a cleared operator whose old
                                    // movement is about to be deleted.
                                    TipoMovimentoAnalitico tipoManodopera = IsOperaioEsterno(Entity.CodOperaio) ? TipoMovimentoAnalitico.ManodoperaEsterna : TipoMovimentoAnalitico.Manodopera;
                                    if (!string.IsNullOrWhiteSpace(Entity.CodOperaio))
                                    {
                                        dataLayerComm.Prepare_Produzione(Entity, engineWithEntity.Item2, rigaFase, mOrdineProduzioneEntity, tipoManodopera);
                                    }
                                    else if ( Entity.IdMovComManodopera > 0 )
                                    {
                                        engineWithEntity.Item2.EntityState = CardEntityState.Deleted;
                                    }
                                    mMovimentoCommessaManodopera = engineWithEntity.Item2;
                                    list.Add(engineWithEntity.Item1);
                                }

                                if (!string.IsNullOrWhiteSpace(Entity.CodMacchina) || Entity.IdMovComLavInterna > 0)
                                {
                                    engineWithEntity = GetAnaEngine<MovimentiCommesseScollegatiEngine, MovimentoCommessaScollegatoEntity>(Entity.IdMovComLavInterna, itemName, linkedEngineName);

                                    if (!string.IsNullOrWhiteSpace(Entity.CodMacchina))
                                    {
                                        dataLayerComm.Prepare_Produzione(Entity, engineWithEntity.Item2, rigaFase, mOrdineProduzioneEntity, TipoMovimentoAnalitico.LavorazioneInterna);
                                    }
                                    else if ( Entity.IdMovComLavInterna > 0)
                                    {
                                        engineWithEntity.Item2.EntityState = CardEntityState.Deleted;
                                    }
                                    mMovimentoCommessaLavInterna = engineWithEntity.Item2;
                                    list.Add(engineWithEntity.Item1);
                                }
                                break;
                        }
                    }
                }
            }
        }

        #endregion

        #region ALL
        /// <summary>
        /// Attaches the causale read for CodCausale; the later steps read it as
        /// Entity.CausaleAvanzamento.
        /// </summary>
        private void LeggiCausale()
        {
            // CAUSALE AVANZAMENTO
            CausaleAvanzamento causaleAvanzamento = AlbeTorProduzione.GetCausaleAvanzamento(AlbeTor, Entity.CodCausale);
            Entity.SetCausaleAvanzamento(causaleAvanzamento);
        }

        /// <summary>
        /// Takes the inspection level from the work centre, or an empty string when the centre is
        /// not valid. An empty level makes CheckUpdate warn and stops the report from being
        /// generated.
        /// </summary>
        private void LeggiCentroLavoro()
        {
            Pellarex.Tabelle.CentroLavoro centroLavoro = AlbeTorTabelle.GetCentroLavoro(AlbeTor, Entity.CodCentro);
            if (centroLavoro.IsValid)
            {
                Entity.LivelloIspezione = centroLavoro.LivelloIspezione;
            }
            else
            {
                Entity.LivelloIspezione = string.Empty;
            }
        }

        /// <summary>
        /// Loads the phase quantities for the linked order row. When IdDocLink is set, it then
        /// replaces the product, warehouse causale, deposit and expected delivery date with the
        /// order header's values. The product and deposit flags are read afterwards, so they
        /// describe the order's product and deposit.
        /// </summary>
        private void LeggiInfoOrdineProduzione()
        {
            RigaFaseOrdineProduzioneResult info = AlbeTorProduzione.GetRigaFaseOrdineProduzioneResult(AlbeTor, Entity.ProdottoFinito, Entity.IdDocLink, Entity.IdRigaLink);
            Entity.QtaDaLavorare = info.QtaDaLavorare;
            Entity.QtaLavorata = info.QtaLavorata;

            if (Entity.IdDocLink != 0)
            {
                DataDB db = DataDBFactory.DBCreate();
                string sqlOP = "SELECT CodArt, CodCausaleCaricoPF, CodDepCaricoPF, DataPresConsegna FROM PRDDocTeste WHERE IdDoc = @IdDocLink";
                DataParameters paramOP = new DataParameters();
                paramOP.Add(new DataParameter("IdDocLink", DataType.Int, Entity.IdDocLink));
                // ExecuteRead maps the four selected columns onto an OrdineProduzioneEntity; a
                // null result keeps the record's own values.
                OrdineProduzioneEntity opEntity = db.ExecuteRead<OrdineProduzioneEntity>(sqlOP, paramOP) as OrdineProduzioneEntity;
                if (opEntity != null)
                {
                    Entity.ProdottoFinito = opEntity.ProdottoFinito;
                    Entity.CausaleMagazzino = opEntity.CausaleMagazzino;
                    Entity.Deposito = opEntity.Deposito;
                    Entity.DataPresuntaConsegna = opEntity.DataPresuntaConsegna;
                }
            }

            // These product flags drive detail handling. Lots, serials and variants decide
            // PrepareUpdate's automatic detail and AggiornaStatoDettagli's quantity alignment, and
            // the numbering classes feed AggiungiAnagraficheDettaglio.
            ProdottiArticoli rigaProdotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.ProdottoFinito);
            Entity.GestitoLotti = rigaProdotto.GestitoLotti;
            Entity.LottiAutomatici = rigaProdotto.LottiAutomatici;
            Entity.GeneraCodiceLottoPreSalvataggio = rigaProdotto.GeneraCodiceLottoPreSalvataggio;
            Entity.ClasseNumerazioneLotti = rigaProdotto.ClasseNumerazioneLotti;
            Entity.GestitoMatricole = rigaProdotto.GestitoMatricole;
            Entity.MatricoleAutomatiche = rigaProdotto.MatricoleAutomatiche;
            Entity.GeneraCodiceMatricolaPreSalvataggio = rigaProdotto.GeneraCodiceMatricolaPreSalvataggio;
            Entity.ClasseNumerazioneMatricole = rigaProdotto.ClasseNumerazioneMatricole;
            Entity.GestitoVarianti = rigaProdotto.GestitoVarianti;
            Entity.NumeroVarianti = rigaProdotto.NumeroVarianti;

            // se il deposito gestisce le ubicazioni
            Deposito rigaDeposito = AlbeTorCommon.GetDeposito(AlbeTor, Entity.Deposito);
            // A deposit with locations stops the bulk quantity alignment in AggiornaStatoDettagli.
            Entity.Deposito_GestisceUbicazioni = rigaDeposito.GestisceUbicazioni;
            Entity.Deposito_NumeroCoordinate = rigaDeposito.NumeroCoordinate;
            Entity.Deposito_UbicazioniFacoltative = rigaDeposito.UbicazioniFacoltative;
        }

        /// <summary>
        /// Computes Entity.CostoLav and CostoMan for causali that are not external. Rates come from
        /// the machine (processing or setup cost) and from the operator's labour cost. If the phase
        /// master marks costs as hourly, both rates are scaled by TempoLavorazione / 3600;
        /// otherwise they are applied flat. Rework causali read the phase master by
        /// CodFaseRilavorazione. External causali leave both costs untouched.
        /// </summary>
        private void CalcolaConsuntivoAvanzamento()
        {
            RigaFaseOrdineProduzione rigaFase = null;

            // The phase row is looked up only for non-rework causali, the only ones that need its
            // CodiceFase below.
            if ((Entity.CausaleAvanzamento != null) && (!Entity.CausaleAvanzamento.RilavorazioneQualita))
            {
                rigaFase = mOrdineProduzioneEntity.GetRigheFasi<RigaFaseOrdineProduzione>().Where(a => a.IdDocumento == Entity.IdDocLink && a.IdRiga == Entity.IdRigaLink).FirstOrDefault();
            }

            if ((Entity.CausaleAvanzamento != null) && (Entity.CausaleAvanzamento.TipoFase != TipoFaseProduzione.Esterna))
            {
                decimal costoOrario = 0;
                decimal costoOrarioManodopera = 0;
                bool costoOrarioMacchinarioSuOre = false;
                decimal tempoLavorazione = 0;

                if ((Entity.CausaleAvanzamento.TipoFase == TipoFaseProduzione.Attrezzaggio) || (Entity.CausaleAvanzamento.TipoFase == TipoFaseProduzione.Interna))
                {
                    Pellarex.Tabelle.Macchinario rigaMacchinario = null;
                    if (!string.IsNullOrEmpty(Entity.CodMacchina))
                    {
                        rigaMacchinario = AlbeTorTabelle.GetMacchinario(AlbeTor, Entity.CodMacchina);
                    }
                    Personale personale = null;
                    if (!string.IsNullOrEmpty(Entity.CodOperaio))
                    {
                        personale = AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.CodOperaio);
                    }
                    if ((personale != null) && personale.IsValid)
                    {
                        costoOrarioManodopera = personale.CostoManodopera;
                    }

                    AnagraficaFasiInterne rigaFaseInterna = null;

                    if (Entity.CausaleAvanzamento.RilavorazioneQualita)
                    {
                        rigaFaseInterna = AlbeTorAnagrafica.GetAnagraficaFasiInterne(AlbeTor, Entity.CodFaseRilavorazione);
                    }
                    else
                    {
                        rigaFaseInterna = AlbeTorAnagrafica.GetAnagraficaFasiInterne(AlbeTor, rigaFase.CodiceFase);
                    }
                    if (Entity.CausaleAvanzamento.TipoFase == TipoFaseProduzione.Interna)
                    {
                        costoOrarioMacchinarioSuOre = rigaFaseInterna.CostiOrari;
                        if ((rigaMacchinario != null) && rigaMacchinario.IsValid)
                        {
                            costoOrario = rigaMacchinario.CostoLavorazione;
                        }
                    }
                    else
                    {
                        costoOrarioMacchinarioSuOre = rigaFaseInterna.CostiOrariAttrezzaggio;
                        if ((rigaMacchinario != null) && rigaMacchinario.IsValid)
                        {
                            costoOrario = rigaMacchinario.CostoAttrezzaggio;
                        }
                    }
                }

                // Worked example: machine rate 30, labour rate 24 and TempoLavorazione 5400 with
                // hourly costing give CostoLav 30 × 1.5 = 45 and CostoMan 24 × 1.5 = 36; without
                // hourly costing they are 30 and 24. A causale type other than setup or internal
                // arrives here with both rates at 0, so both costs become 0.
                tempoLavorazione = Entity.TempoLavorazione;
                if (costoOrarioMacchinarioSuOre)
                {
                    Entity.CostoLav = (costoOrario * (tempoLavorazione / 3600));
                    Entity.CostoMan = (costoOrarioManodopera * (tempoLavorazione / 3600));
                }
                else
                {
                    Entity.CostoLav = (costoOrario);
                    Entity.CostoMan = (costoOrarioManodopera);
                }
            }
        }

        /// <summary>
        /// Replaces mDtFasedaStornare with the row currently stored for idfeedback, or with an
        /// empty table for an unsaved record. GenerateLinkedEntity and Storna check the row count
        /// before reading Rows[0].
        /// </summary>
        private void LeggiAvanzamentodaStornare(DataDB db, int idfeedback)
        {
            mDtFasedaStornare = new DataTable();
            StringBuilder strb = new StringBuilder();

            strb.Clear();
            strb.Append("SELECT * FROM PRDDocAvanzamentoFasi ");
            strb.Append("WHERE IdFeedBack = @IdFeedBack  ");
            db.ExecuteRead(mDtFasedaStornare, strb.ToString(), new DataParameter("@IdFeedback", DataType.Int, idfeedback));
        }

        /// <summary>
        /// Reverses this record's stored contribution on PRDDocFasi. For each counter enabled on
        /// the causale it runs a separate UPDATE that subtracts the stored quantity, time or cost,
        /// and then recomputes Stato for the phase row. Nothing happens when no saved row exists.
        /// </summary>
        private void Storna(DataDB db)
        {
            DataParameters prm = new DataParameters();
            StringBuilder strb = new StringBuilder();
            int idDocFase = 0;
            int idRigaFase = 0;
            decimal tempo = 0;
            decimal costoLav = 0;
            decimal costoMan = 0;
            decimal qtaLavorata = 0;

            // Recupero l'avanzamento da stornare
            prm = new DataParameters();

            // The phase to reverse comes from the stored row's IdDocLink and IdRigaLink rather
            // than from the entity.
            LeggiAvanzamentodaStornare(db, Entity.IdFeedback);
            if (mDtFasedaStornare.Rows.Count > 0)
            {
                //Recupero i parametri per la query 
                idDocFase = mDtFasedaStornare.Rows[0].GetField<int>("IdDocLink");
                idRigaFase = mDtFasedaStornare.Rows[0].GetField<int>("IdRigaLink");
                tempo = mDtFasedaStornare.Rows[0].GetField<int>("TempoLavorazione");
                costoLav = mDtFasedaStornare.Rows[0].GetField<decimal>("CostoLav");
                costoMan = mDtFasedaStornare.Rows[0].GetField<decimal>("CostoMan");
                qtaLavorata = mDtFasedaStornare.Rows[0].GetField<decimal>("Qta");

                prm.Add(new DataParameter("@IdDoc", DataType.Int, idDocFase));
                prm.Add(new DataParameter("@IdRiga", DataType.Int, idRigaFase));
                prm.Add(new DataParameter("@Tempo", DataType.Decimal, tempo));
                prm.Add(new DataParameter("@CostoLav", DataType.Decimal, costoLav));
                prm.Add(new DataParameter("@CostoMan", DataType.Decimal, costoMan));
                prm.Add(new DataParameter("@Qta", DataType.Decimal, qtaLavorata));

                // eseguo lo storno
                if (Entity.CausaleAvanzamento != null)
                {
                    // The counters to reverse are chosen by the causale on the entity, and every
                    // statement shares one parameter set. Without a causale only the Stato
                    // recalculation runs.
                    if (Entity.CausaleAvanzamento.UtilizzaQtaLavorata)
                    {
                        strb.Clear();
                        strb.Append("UPDATE PRDDocFasi  ");
                        strb.Append("SET QtaLavorata = QtaLavorata - @Qta ");
                        strb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
                        db.ExecuteCommand(strb.ToString(), prm);
                    }

                    // TempoLavCons and TempoManCons are both reduced by the same stored
                    // TempoLavorazione, matching GenerateLinkedEntity, which adds that one value
                    // to both.
                    if (Entity.CausaleAvanzamento.TempiLav)
                    {
                        strb.Clear();
                        strb.Append("UPDATE PRDDocFasi ");
                        strb.Append("SET TempoLavCons = TempoLavCons - @Tempo ");
                        strb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
                        db.ExecuteCommand(strb.ToString(), prm);
                    }

                    if (Entity.CausaleAvanzamento.CostiLav)
                    {
                        strb.Clear();
                        strb.Append("UPDATE PRDDocFasi ");
                        strb.Append("SET CostoLavCons = CostoLavCons - @CostoLav ");
                        strb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
                        db.ExecuteCommand(strb.ToString(), prm);
                    }

                    if (Entity.CausaleAvanzamento.TempiMan)
                    {
                        strb.Clear();
                        strb.Append("UPDATE PRDDocFasi ");
                        strb.Append("SET TempoManCons = TempoManCons - @Tempo ");
                        strb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
                        db.ExecuteCommand(strb.ToString(), prm);
                    }

                    if (Entity.CausaleAvanzamento.CostiMan)
                    {
                        strb.Clear();
                        strb.Append("UPDATE PRDDocFasi ");
                        strb.Append("SET CostoManCons = CostoManCons - @CostoMan ");
                        strb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
                        db.ExecuteCommand(strb.ToString(), prm);
                    }
                }

                // Stato is recomputed whatever the causale: 3 when QtaLavorata reaches
                // QtadaLavorare, otherwise 1 when the quantity and all four time and cost counters
                // are zero, otherwise 2. CASE takes the first match, so a phase with QtadaLavorare
                // 0 and nothing worked gets 3.
                strb.Clear();
                strb.Append("UPDATE PRDDocFasi ");
                strb.Append("SET Stato = CASE WHEN QtaLavorata >= QtadaLavorare THEN 3 ");
                strb.Append("                 WHEN QtaLavorata = 0 AND TempoLavCons = 0 AND CostoLavCons = 0 AND TempoManCons = 0 AND CostoManCons = 0 THEN 1 ELSE 2 END ");
                strb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
                db.ExecuteCommand(strb.ToString(), prm);
            }
        }

        /// <summary>
        /// Deletes every movement detail row stored under this record's IdFeedback.
        /// </summary>
        private void CancellaDettagli(DataDB db)
        {
            DataParameters prm = new DataParameters();
            StringBuilder strb = new StringBuilder();

            prm.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdFeedback));

            strb.Clear();
            strb.AppendFormat("DELETE PRDDocAvanzamentoFasiDettaglioMovimentazione ");
            strb.AppendFormat("WHERE IdDoc = @IdDoc");

            db.ExecuteCommand(strb.ToString(), prm);
        }

        /// <summary>
        /// Removes the cost centre movements linked to this record's id and document type when the
        /// license is on.
        /// </summary>
        private void DeletePreviousData_CentriDiCosto(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {
                if (Entity.EntityState == CardEntityState.Deleted)
                {
                    MovimentiAnaliticiCDCDataLayer dataLayerAnaliticaCDC = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
                    dataLayerAnaliticaCDC.DeleteMovimentiAnaliticiCollegati(db, Entity.IdFeedback, Entity.TipoDocumento);
                }
            }
        }

        /// <summary>
        /// Removes the linked commessa movement under the same CentriDiCosto license used when it
        /// was created.
        /// </summary>
        private void DeletePreviousData_Commesse(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {
                if (Entity.EntityState == CardEntityState.Deleted)
                {
                    MovimentiAnaliticiComDataLayer analiticaDL = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                    analiticaDL.DeleteMovimentoAnaliticoCollegato(db, Entity.IdFeedback, Entity.TipoDocumento);
                }
            }
        }

        /// <summary>
        /// Deletes the inspection report head linked to this record with IdRigaLink 1, the row
        /// IsRapportoCollaudoPresente finds.
        /// </summary>
        private void DeletePreviousData_RapportoCollaudo(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                string sqlDeleteRapportoCollaudoLegato = string.Format(@"DELETE QLTRapportoCollaudoTesta
                                WHERE TipoDocumentoLink = {0} AND IdDocLink = {1} AND IdRigaLink = 1 ", (int)TipologiaDocumento.AvanzamentoFeedBack, Entity.IdFeedback);
                
                db.ExecuteCommand(sqlDeleteRapportoCollaudoLegato);
            }
        }

        /// <summary>
        /// Copies the production parameters the entity needs for detail handling and quantity
        /// checks. DettagliMovimentazioneObbligatori is the one PrepareUpdate tests before it adds
        /// an automatic detail.
        /// </summary>
        private void LeggiParametri()
        {
            ParametriAziendaProduzione datiParametri = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            Entity.UtilizzaIntervalloOre = datiParametri.UtilizzaIntervalloOre;
            Entity.DettagliMovimentazioneObbligatori = datiParametri.DettagliMovimentazioneObbligatoriTestaOP;
            Entity.CaricaDettagliAutomatici = datiParametri.CaricaDettagliAutomaticiTestaOP;
            Entity.ModificaQtaRigaQtaDettagli = datiParametri.ModificaQtaRigaQtaDettagli;
            Entity.DeltaQtaLavorata = datiParametri.DeltaQtaLavorata;
        }

        /// <summary>
        /// Builds a reference text from the plural description of this record's document type, then
        /// the order number and the order's document date, or its registration date when the
        /// document date is the null date. The parameterless overload below builds the same text
        /// from mOrdineProduzioneEntity.
        /// </summary>
        private string GeneraRiferimentoDettaglio(OrdineProduzioneEntity mOrdineProduzioneEntity)
        {
            StringBuilder strb = new StringBuilder();

            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
            strb.Append(UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, /*pluralizza*/ true));
            strb.AppendFormat(" N.ro {0} del {1}", mOrdineProduzioneEntity.NumeroDocumento, DBHelper.IsNullDate(mOrdineProduzioneEntity.DataDocumento) ? mOrdineProduzioneEntity.DataRegistrazione.ToString(formatInfo) : mOrdineProduzioneEntity.DataDocumento.ToString(formatInfo));

            return strb.ToString();
        }

        /// <summary>
        /// Realigns stored movement details before saving. Every detail is marked Modified and
        /// re-pointed at IdFeedback. When the article tracks no lots, serials or variants and the
        /// deposit has no locations, each detail's quantity follows Qta and its base quantity is
        /// Qta × FattoreConversione, so Qta 12 with factor 0.5 gives 6. Otherwise quantities stay
        /// as entered.
        /// </summary>
        private void AggiornaStatoDettagli(List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazione)
        {
            if (!Entity.GestitoLotti && !Entity.GestitoMatricole && !Entity.GestitoVarianti && !Entity.Deposito_GestisceUbicazioni)
            {
                rowsDettagliMovimentazione.ForEach(a =>
                {
                    a.State = EntityState.Modified;
                    a.IdDocumento = Entity.IdFeedback;
                    a.QtaDettaglio = Entity.Qta;
                    a.QtaDettaglioBase = Entity.Qta * a.FattoreConversione;
                }
                );
            }
            else
            {
                rowsDettagliMovimentazione.ForEach(a =>
                {
                    a.State = EntityState.Modified;
                    a.IdDocumento = Entity.IdFeedback;
                }); 
            }

            if (!Entity.GestitoLotti && !Entity.GestitoMatricole && !Entity.GestitoVarianti && Entity.Deposito_GestisceUbicazioni &&  rowsDettagliMovimentazione.Count() == 1)
            {
                // Se ho un dettaglio gestisco una singola ubicazione perciò aggiorno solo il dettaglio che non ha gli IdCoordinate

                rowsDettagliMovimentazione.Where(a => a.IdCoordinataX == 0 && a.IdCoordinataY == 0 && a.IdCoordinataZ == 0 && a.IdCoordinataW == 0).ToList().
                                        ForEach(a =>
                                        {
                                            // Same alignment as the first branch, for example Qta
                                            // 10 with FattoreConversione 2 gives QtaDettaglioBase
                                            // 20; a detail with any coordinate id set keeps its
                                            // quantity.
                                            a.QtaDettaglio = Entity.Qta;
                                            a.QtaDettaglioBase = Entity.Qta * a.FattoreConversione;
                                        });
            }
        }

        /// <summary>
        /// Fills lot or serial master data and attributes into details that have neither yet. The
        /// ids of those details are joined into a comma list, and one query reads the master table
        /// LEFT JOINed to its attribute table for all of them. Each match is copied onto its
        /// detail, except the IdDettaglio alias. Lots win when both flags are set; with neither, no
        /// ids are collected and nothing is read.
        /// </summary>
        private void LeggiDatiAnagraficiDettagli(List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazione, bool gestitoLotti, bool gestitoMatricole)
        {
            if (righeDettaglioMovimentazione != null && righeDettaglioMovimentazione.Count() > 0)
            {
                IEnumerable<RigaDettaglioMovimentazioneBase> righeDettaglioAvanzamento = righeDettaglioMovimentazione.Where(a => a.DatiAnagraficiPresenti == false && a.AttributiPresenti == false);

                StringBuilder strb = new StringBuilder();
                DataDB db = DataDBFactory.DBCreate();

                string nomeTabellaAnagrafica = "";
                string nomeTabellaAttributi = "";
                string fieldId = "";


                if (gestitoLotti)
                {
                    nomeTabellaAnagrafica = "MAGAnagraficaLotti";
                    nomeTabellaAttributi = "MAGAttributiLotto";
                    fieldId = "IdLotto";
                }
                else if (gestitoMatricole)
                {
                    nomeTabellaAnagrafica = "MAGAnagraficaMatricole";
                    nomeTabellaAttributi = "MAGAttributiMatricola";
                    fieldId = "IdMatricola";
                }

                string joinIds = "";
                foreach (var item in righeDettaglioAvanzamento)
                {
                    if (gestitoLotti)
                    {
                        joinIds = joinIds + item.IdLotto.ToString() + ",";
                    }
                    else if (gestitoMatricole)
                    {
                        joinIds = joinIds + item.IdMatricola.ToString() + ",";
                    }
                }

                if (!string.IsNullOrWhiteSpace(joinIds))
                {
                    // Drops the trailing comma: ids 5 and 8 build '5,8,', which becomes '5,8' for
                    // the IN list.
                    joinIds = joinIds.Substring(0, joinIds.Length - 1);

                    strb.AppendFormat(@"SELECT A.{0} As IdDettaglio, A.*,
                                              AttText1, AttText2, AttText3, AttText4, AttText5, AttText6, AttText7, AttText8, AttText9, AttText10,
                                              AttNum1, AttNum2, AttNum3, AttNum4, AttNum5, 
			                                  AttDate1, AttDate2, AttDate3, AttDate4, AttDate5,
			                                  AttBool1, AttBool2, AttBool3, AttBool4, AttBool5, AttBool6, AttBool7, AttBool8, AttBool9, AttBool10
                                FROM {1} A
                                LEFT JOIN {2} ATTR
	                                ON A.{0} = ATTR.{0}
                                WHERE A.{0} IN ({3})", fieldId, nomeTabellaAnagrafica, nomeTabellaAttributi, joinIds);

                    List<AttributiDettagliMovimentazione> attributiList = new List<AttributiDettagliMovimentazione>();

                    attributiList = db.ExecuteRead<List<AttributiDettagliMovimentazione>>(strb.ToString());

                    foreach (RigaDettaglioMovimentazioneBase item in righeDettaglioAvanzamento)
                    {
                        int idDettaglio = 0;
                        if (gestitoLotti)
                        {
                            idDettaglio = item.IdLotto;
                        }
                        else if (gestitoMatricole)
                        {
                            idDettaglio = item.IdMatricola;
                        }

                        // Rows are matched by IdDettaglio, the alias of the lot or serial key in
                        // the query. A detail without a match keeps its fields.
                        AttributiDettagliMovimentazione attr = attributiList.Where(a => a.IdDettaglio == idDettaglio).FirstOrDefault();

                        if (attr != null)
                        {
                            EntityMapper.Copy(attr, item, new List<string> { "IdDettaglio" });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for a stored lot (or a serial when lots are not tracked) with this article and
        /// code, also filtered by Anno when numbering is per year. On a hit the query runs again as
        /// a scalar and its first column, the id, is returned through idEsistente. Otherwise
        /// idEsistente stays 0 and the result is false.
        /// </summary>
        protected bool IsDettaglioPresente(string articolo, RigaDettaglioMovimentazioneBase rigaDettaglio, bool GestitoLotti, bool GestitoMatricole, bool numerazionePerAnno, ref int idEsistente)
        {
            idEsistente = 0;

            StringBuilder strb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@Articolo", DataType.String, articolo));
            param.Add(new DataParameter("@Lotto", DataType.String, rigaDettaglio.Lotto));
            param.Add(new DataParameter("@Matricola", DataType.String, rigaDettaglio.Matricola));
            param.Add(new DataParameter("@Anno", DataType.Int, rigaDettaglio.Anno));

            if (GestitoLotti)
            {
                strb.Append("SELECT IdLotto FROM MAGAnagraficaLotti ");
                strb.Append("WHERE CodArt = @Articolo AND CodLotto = @Lotto ");
            }
            else if( GestitoMatricole)
            {
                strb.Append("SELECT IdMatricola FROM MAGAnagraficaMatricole ");
                strb.Append("WHERE CodArt = @Articolo AND CodMatricola = @Matricola ");
            }

            if (numerazionePerAnno)
            {
                strb.Append("AND Anno = @Anno");
            }

            db.ExecuteRead(dt, strb.ToString(), param);

            if (dt.Rows.Count > 0)
            {
                idEsistente = db.ExecuteScalar<int>(strb.ToString(), param);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reference text for lot and serial master rows created from the order.
        /// AggiungiAnagraficheDettaglio uses it for positive-sign details that have no stored
        /// reference.
        /// </summary>
        protected virtual string GeneraRiferimentoDettaglio()
        {
            StringBuilder strb = new StringBuilder();

            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            strb.Append(UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, /*pluralizza*/ true));
            strb.AppendFormat(" N.ro {0} del {1}", mOrdineProduzioneEntity.NumeroDocumento,
                DBHelper.IsNullDate(mOrdineProduzioneEntity.DataDocumento) ? mOrdineProduzioneEntity.DataRegistrazione.ToString(formatInfo) : mOrdineProduzioneEntity.DataDocumento.ToString(formatInfo));

            return strb.ToString();
        }


        /// <summary>
        /// Called by GetParametersCampiNCPAnagraficaLottiMatricole for each lot or serial written,
        /// so the catalog is queried once per detail.
        /// </summary>
        private Dictionary<string, DataType> GetListaCampiNCPAnagraficaLottiMatricole(bool lotti)
        {
            StringBuilder strb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            string nomeTabella = lotti ? "MAGAnagraficaLotti" : "MAGAnagraficaMatricole";
            DataTable dt = new DataTable();

            Dictionary<string, DataType> nomiCampi = new Dictionary<string, DataType>();

            // Lists the extra NCP columns of the lot or serial table from the SQL Server catalog.
            // Each type code is mapped to a DataType as listed, and any other code gets
            // DataType.None.
            strb.AppendFormat(@"SELECT c.name AS ColName, c.system_type_id As ColType
                              FROM sys.columns c
                                 JOIN sys.tables t ON c.object_id = t.object_id
                              WHERE t.name = '{0}' AND c.name LIKE 'NCP%'", nomeTabella);
            db.ExecuteRead(dt, strb.ToString());

            foreach (DataRow row in dt.Rows)
            {
                DataType type = DataType.None;
                switch (row.GetField<byte>("ColType"))
                {
                    case 35:
                    case 99:
                    case 167:
                    case 231:
                        type = DataType.String;
                        break;
                    case 61:
                        type = DataType.Date;
                        break;
                    case 104:
                        type = DataType.Boolean;
                        break;
                    case 52:
                    case 56:
                        type = DataType.Int;
                        break;
                    case 62:
                        type = DataType.Decimal;
                        break;
                    case 60:
                    case 106:
                        type = DataType.Decimal;
                        break;
                    case 173:
                        type = DataType.Binary;
                        break;
                }
                // The column name later becomes the parameter name (without @) and the column in
                // the INSERT, and the mapped type becomes the parameter's type.
                nomiCampi.Add(row.GetField<string>("ColName"), type);
            }

            return nomiCampi;
        }

        private DataParameters GetParametersCampiNCPAnagraficaLottiMatricole(bool lotti, int idDettaglio)
        {
            StringBuilder strb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            string nomeTabella = lotti ? "MAGAnagraficaLotti" : "MAGAnagraficaMatricole";
            string nomeChiave = lotti ? "IdLotto" : "IdMatricola";
            string queryCampi = "";
            DataParameters prmTemp = new DataParameters();
            prmTemp.Add(new DataParameter("@Pk", DataType.Int, idDettaglio));
            DataTable dt = new DataTable();
            DataParameters prmCompare = new DataParameters();
            Dictionary<string, DataType> nomiCampi = GetListaCampiNCPAnagraficaLottiMatricole(lotti);

            if (nomiCampi.Count > 0)
            {
                strb.Append("SELECT ");

                foreach (KeyValuePair<string, DataType> nomeCampo in nomiCampi)
                {
                    strb.Append(nomeCampo.Key);
                    strb.Append(", ");
                }

                // Substring removes the last ', ' left by the loop before FROM is appended.
                queryCampi = strb.ToString().Substring(0, strb.ToString().Length - 2) + " FROM " + nomeTabella + " WHERE " + nomeChiave + " = @Pk";


                db.ExecuteRead(dt, queryCampi, prmTemp);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataColumn col in dt.Columns)
                    {
                        object val = dt.Rows[0].GetField<object>(col.ColumnName);
                        // A null in a date column is replaced by DBHelper.NullDateValue; nulls of
                        // other types are passed on as null.
                        if (val == null)
                        {
                            var det = nomiCampi.FirstOrDefault(a => a.Key == col.ColumnName);
                            // FirstOrDefault on a dictionary returns a default pair with a null
                            // Key when nothing matches, hence the Key test.
                            if (det.Key != null && det.Value == DataType.Date)
                            {
                                val = DBHelper.NullDateValue;
                            }
                        }
                        prmCompare.Add(new DataParameter(col.ColumnName, nomiCampi[col.ColumnName], val));
                    }
                }
            }
            return prmCompare;
        }

        /// <summary>
        /// Inserts the detail's ten text, five numeric, five date and ten boolean attributes into
        /// the lot or serial attribute table, keyed by the tracked id. It does nothing when
        /// attribute management is off, when the detail has neither id, or when AttributiPresenti
        /// is false. Both ids are always passed, but the statement uses only the one chosen by
        /// gestitoLotti.
        /// </summary>
        private void InserisciAttributi(DataDB db, RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione, bool gestitoLotti)
        {
            if(!AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneAttributiDettagli)
            {
                return;
            }
            
            if ((rigaDettaglioMovimentazione.IdLotto > 0 || rigaDettaglioMovimentazione.IdMatricola > 0) && rigaDettaglioMovimentazione.AttributiPresenti)
            {
                StringBuilder strb = new StringBuilder();

                DataParameters prm = new DataParameters();

                prm.Add(new DataParameter("IdLotto", DataType.Int, rigaDettaglioMovimentazione.IdLotto));
                prm.Add(new DataParameter("IdMatricola", DataType.Int, rigaDettaglioMovimentazione.IdMatricola));
                prm.Add(new DataParameter("AttributoText1", DataType.String, rigaDettaglioMovimentazione.AttributoText1));
                prm.Add(new DataParameter("AttributoText2", DataType.String, rigaDettaglioMovimentazione.AttributoText2));
                prm.Add(new DataParameter("AttributoText3", DataType.String, rigaDettaglioMovimentazione.AttributoText3));
                prm.Add(new DataParameter("AttributoText4", DataType.String, rigaDettaglioMovimentazione.AttributoText4));
                prm.Add(new DataParameter("AttributoText5", DataType.String, rigaDettaglioMovimentazione.AttributoText5));
                prm.Add(new DataParameter("AttributoText6", DataType.String, rigaDettaglioMovimentazione.AttributoText6));
                prm.Add(new DataParameter("AttributoText7", DataType.String, rigaDettaglioMovimentazione.AttributoText7));
                prm.Add(new DataParameter("AttributoText8", DataType.String, rigaDettaglioMovimentazione.AttributoText8));
                prm.Add(new DataParameter("AttributoText9", DataType.String, rigaDettaglioMovimentazione.AttributoText9));
                prm.Add(new DataParameter("AttributoText10", DataType.String, rigaDettaglioMovimentazione.AttributoText10));
                prm.Add(new DataParameter("AttributoNum1", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum1));
                prm.Add(new DataParameter("AttributoNum2", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum2));
                prm.Add(new DataParameter("AttributoNum3", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum3));
                prm.Add(new DataParameter("AttributoNum4", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum4));
                prm.Add(new DataParameter("AttributoNum5", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum5));
                prm.Add(new DataParameter("AttributoDate1", DataType.Date, rigaDettaglioMovimentazione.AttributoDate1));
                prm.Add(new DataParameter("AttributoDate2", DataType.Date, rigaDettaglioMovimentazione.AttributoDate2));
                prm.Add(new DataParameter("AttributoDate3", DataType.Date, rigaDettaglioMovimentazione.AttributoDate3));
                prm.Add(new DataParameter("AttributoDate4", DataType.Date, rigaDettaglioMovimentazione.AttributoDate4));
                prm.Add(new DataParameter("AttributoDate5", DataType.Date, rigaDettaglioMovimentazione.AttributoDate5));
                prm.Add(new DataParameter("AttributoBool1", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool1));
                prm.Add(new DataParameter("AttributoBool2", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool2));
                prm.Add(new DataParameter("AttributoBool3", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool3));
                prm.Add(new DataParameter("AttributoBool4", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool4));
                prm.Add(new DataParameter("AttributoBool5", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool5));
                prm.Add(new DataParameter("AttributoBool6", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool6));
                prm.Add(new DataParameter("AttributoBool7", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool7));
                prm.Add(new DataParameter("AttributoBool8", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool8));
                prm.Add(new DataParameter("AttributoBool9", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool9));
                prm.Add(new DataParameter("AttributoBool10", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool10));

                strb.Clear();
                string campoId = gestitoLotti ? "IdLotto" : "IdMatricola";
                string nomeTabella = gestitoLotti ? "MAGAttributiLotto" : "MAGAttributiMatricola";

                strb.AppendFormat
                    (@"INSERT INTO {0} ({1}, AttText1, AttText2, AttText3, AttText4, AttText5, AttText6, AttText7, AttText8, AttText9, AttText10,
                                                                         AttNum1, AttNum2, AttNum3, AttNum4, AttNum5,
                                                                         AttDate1, AttDate2, AttDate3, AttDate4, AttDate5,
                                                                         AttBool1, AttBool2, AttBool3, AttBool4, AttBool5, AttBool6, AttBool7, AttBool8, AttBool9, AttBool10) ",
                                                                         nomeTabella, campoId);
                strb.AppendFormat(@"VALUES (@{0}, @AttributoText1, @AttributoText2, @AttributoText3, @AttributoText4, @AttributoText5, @AttributoText6, @AttributoText7, @AttributoText8, @AttributoText9, @AttributoText10,
                                                   @AttributoNum1, @AttributoNum2, @AttributoNum3, @AttributoNum4, @AttributoNum5,
                                                   @AttributoDate1, @AttributoDate2, @AttributoDate3, @AttributoDate4, @AttributoDate5,
                                                   @AttributoBool1, @AttributoBool2, @AttributoBool3, @AttributoBool4, @AttributoBool5, @AttributoBool6, @AttributoBool7, @AttributoBool8, @AttributoBool9, @AttributoBool10)", campoId);

                db.ExecuteCommand(strb.ToString(), prm);
            }
        }

        /// <summary>
        /// Creates or rewrites the master row of each lot and serial named by the details, then
        /// stores their attributes. Master data is first filled from the database. A missing id is
        /// resolved to an existing row or to a new counter value, and a '&lt;Da Assegnare&gt;' code
        /// is replaced by a generated one. The row is then deleted and inserted again with its
        /// audit fields and NCP values preserved. Details are changed in place, so the caller sees
        /// the resolved ids and codes.
        /// </summary>
        protected void AggiungiAnagraficheDettaglio(DataDB db, List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazione, string articolo, bool GestitoLotti, bool LottiCaricoAutomatico, string ClasseNumerazioneLotti, bool GestitoMatricole, bool MatricoleCaricoAutomatico, string ClasseNumerazioneMatricole)
        {
            DataTable dt = new DataTable();
            StringBuilder strb;
            DataParameters prm;

            string utenteInserimento = "";
            DateTime dataInserimento = DateTime.MinValue;
            string riferimento = "";

            LeggiDatiAnagraficiDettagli(righeDettaglioMovimentazione, GestitoLotti, GestitoMatricole);

            foreach (RigaDettaglioMovimentazioneBase rigaDettaglio in righeDettaglioMovimentazione)
            {
                DateTime dataCaricoApp;
                int idFornitore = rigaDettaglio.IdFornitoreLottoMatricola;
                string descrizioneApp = rigaDettaglio.DescrizioneLottoMatricola;

                #region Lotto
                if (GestitoLotti && !string.IsNullOrWhiteSpace(rigaDettaglio.Lotto))
                {
                    #region Data Carico
                    // An automatic lot with no carico date takes one according to the lot
                    // numbering class: the application date, the order's document date (or its
                    // registration date when that is null), or the null date for any other
                    // setting. A date already on the detail is kept.
                    if (LottiCaricoAutomatico && DBHelper.IsNullDate(rigaDettaglio.DataCarico))
                    {
                        switch (AlbeTorCommon.GetParametriLottiMatricole<ParametriLotti>(AlbeTor, TipoDettaglio.Lotti, ClasseNumerazioneLotti).DataCaricoProposta)
                        {
                            case DataCaricoProposta.DataApplicazione:
                                dataCaricoApp = UserContext.Current.DataApplicazione;
                                break;
                            case DataCaricoProposta.DataDocumento:
                                dataCaricoApp = !DBHelper.IsNullDate(mOrdineProduzioneEntity.DataDocumento) ? mOrdineProduzioneEntity.DataDocumento : mOrdineProduzioneEntity.DataRegistrazione;
                                break;
                            default:
                                dataCaricoApp = DBHelper.NullDateValue;
                                break;
                        }
                    }
                    else
                    {
                        dataCaricoApp = rigaDettaglio.DataCarico;
                    }

                    #endregion

                    #region verifico se esiste il dettaglio

                    int idEsistente = 0;
                    // A lot without an id reuses the id of a stored lot with the same article and
                    // code (and the same year when numbering is per year). Only when none exists
                    // is a new id taken from the MAGAnagraficaLotti counter.
                    if (rigaDettaglio.IdLotto == 0)
                    {
                        bool numerazionePerAnno = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer").NumerazionePerAnno(articolo, TipoDettaglio.Lotti);

                        if (IsDettaglioPresente(articolo, rigaDettaglio, GestitoLotti, GestitoMatricole, numerazionePerAnno, ref idEsistente))
                        {
                            rigaDettaglio.IdLotto = idEsistente;
                        }
                        else
                        {
                            rigaDettaglio.IdLotto = GetNextCounter("MAGAnagraficaLotti");
                        }
                    }
                    // The placeholder is replaced with the next code from the lot numbering for
                    // the article, dated by the order's registration date, and Precompilato marks
                    // the code as generated.
                    if (rigaDettaglio.Lotto == "<Da Assegnare>")
                    {
                        NumerazioneLottiMatricoleDataLayer dataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                       
                        rigaDettaglio.Lotto = dataLayer.GetCodice<ParametriLotti>(true, articolo, mOrdineProduzioneEntity.DataRegistrazione);
                        rigaDettaglio.Precompilato = true;
                    }
                    // A lot with no description is described by its own code.
                    if (string.IsNullOrEmpty(descrizioneApp))
                    {
                        descrizioneApp = rigaDettaglio.Lotto;
                    }

                    prm = new DataParameters();
                    prm.Add(new DataParameter("IdLotto", DataType.Int, rigaDettaglio.IdLotto));

                    strb = new StringBuilder();
                    strb.Append("SELECT UtenteInserimento, DataInserimento, Riferimento FROM MAGAnagraficaLotti WHERE IdLotto = @IdLotto");
                    db.ExecuteRead(dt, strb.ToString(), prm);

                    // An existing row keeps its original user, insertion date and reference
                    // through the rewrite below. A new row gets the current user and the
                    // application date.
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        utenteInserimento = row.GetField<string>("UtenteInserimento");
                        dataInserimento = row.GetField<DateTime>("DataInserimento");
                        riferimento = row.GetField<string>("Riferimento");
                    }
                    else
                    {
                        utenteInserimento = UserContext.Current.User;
                        dataInserimento = UserContext.Current.DataApplicazione;
                    }

                    // Only positive-sign details without a stored reference get the order
                    // reference text.
                    if (rigaDettaglio.FlagQtaDisponibile == Segno.Positivo && string.IsNullOrWhiteSpace(riferimento))
                    {
                        riferimento = GeneraRiferimentoDettaglio();
                    }

                    prm.Add(new DataParameter("Articolo", DataType.String, articolo));
                    prm.Add(new DataParameter("Lotto", DataType.String, rigaDettaglio.Lotto));
                    prm.Add(new DataParameter("Descrizione", DataType.String, descrizioneApp));
                    prm.Add(new DataParameter("IdAnagrafica", DataType.Int, idFornitore));
                    prm.Add(new DataParameter("Riferimento", DataType.String, riferimento));
                    prm.Add(new DataParameter("UtenteInserimento", DataType.String, utenteInserimento));
                    prm.Add(new DataParameter("DataInserimento", DataType.Date, dataInserimento));
                    prm.Add(new DataParameter("DataCarico", DataType.Date, dataCaricoApp));
                    prm.Add(new DataParameter("DataScadenza", DataType.Date, rigaDettaglio.DataScadenza));
                    prm.Add(new DataParameter("DataProduzione", DataType.Date, rigaDettaglio.DataProduzione));

                    // An Anno of 0 or 1 is replaced by the year of the carico date, or by the year
                    // of the insertion date when the carico date is the null date; any other Anno
                    // is kept.
                    if (rigaDettaglio.Anno == 0 || rigaDettaglio.Anno == 1)
                    {
                        prm.Add(new DataParameter("Anno", DataType.Int, !DBHelper.IsNullDate(dataCaricoApp) ? dataCaricoApp.Year : dataInserimento.Year));
                    }
                    else
                    {
                        prm.Add(new DataParameter("Anno", DataType.Int, rigaDettaglio.Anno));
                    }

                    // NCP values are read before the DELETE below removes the row and are inserted
                    // again with it, so the custom columns keep their values through the rewrite.
                    DataParameters prmCompare = GetParametersCampiNCPAnagraficaLottiMatricole(true, rigaDettaglio.IdLotto);

                    foreach (DataParameter paramCompare in prmCompare)
                    {
                        prm.Add(paramCompare);
                    }

                    strb = new StringBuilder();
                    strb.Append("DELETE FROM MAGAnagraficaLotti WHERE IdLotto = @IdLotto");
                    db.ExecuteCommand(strb.ToString(), prm);

                    strb.Clear();
                    strb.Append(@"INSERT INTO MAGAnagraficaLotti (IdLotto, CodArt, CodLotto, Descrizione, Riferimento, DataCarico, IdAnagrafica, IdMemoNote, UtenteInserimento, DataInserimento, DataScadenza, DataProduzione, Anno, ");

                    StringBuilder sb = new StringBuilder();
                    foreach (DataParameter paramCompare in prmCompare)
                    {
                        sb.Append(paramCompare.Name);
                        sb.Append(", ");
                    }

                    // Without NCP parameters the column list ends in 'Anno, ', so the last two
                    // characters are cut to leave 'Anno'. The VALUES list below is trimmed the
                    // same way.
                    if (sb.Length > 0)
                    {
                        strb.Append(sb.ToString().Substring(0, sb.ToString().Length - 2));
                    }
                    else
                    {
                        strb = new StringBuilder(strb.ToString().Substring(0, strb.ToString().Length - 2));
                    }

                    strb.Append(") ");
                    // VALUES fixes IdMemoNote at 0 and keeps the column order above, with the NCP
                    // values last.
                    strb.Append(@"VALUES (@IdLotto, @Articolo, @Lotto, @Descrizione, @Riferimento, @DataCarico, @IdAnagrafica, 0, @UtenteInserimento ,@DataInserimento, @DataScadenza, @DataProduzione, @Anno, ");

                    sb = new StringBuilder();
                    foreach (DataParameter paramCompare in prmCompare)
                    {
                        sb.Append("@" + paramCompare.Name);
                        sb.Append(", ");
                    }

                    if (sb.Length > 0)
                    {
                        strb.Append(sb.ToString().Substring(0, sb.ToString().Length - 2));
                    }
                    else
                    {
                        strb = new StringBuilder(strb.ToString().Substring(0, strb.ToString().Length - 2));
                    }

                    strb.Append(") ");

                    db.ExecuteCommand(strb.ToString(), prm);

                    #endregion
                }
                #endregion

                #region Matricola
                if (GestitoMatricole && !string.IsNullOrWhiteSpace(rigaDettaglio.Matricola))
                {
                    #region Data Carico
                    // Serials take their carico date from the serial numbering class, with the
                    // same three options as lots.
                    if (MatricoleCaricoAutomatico && DBHelper.IsNullDate(rigaDettaglio.DataCarico))
                    {
                        switch (AlbeTorCommon.GetParametriLottiMatricole<ParametriMatricole>(AlbeTor, TipoDettaglio.Matricole, ClasseNumerazioneMatricole).DataCaricoProposta)
                        {
                            case DataCaricoProposta.DataApplicazione:
                                dataCaricoApp = UserContext.Current.DataApplicazione;
                                break;
                            case DataCaricoProposta.DataDocumento:
                                dataCaricoApp = DBHelper.IsNullDate(mOrdineProduzioneEntity.DataDocumento) ? mOrdineProduzioneEntity.DataRegistrazione : mOrdineProduzioneEntity.DataDocumento;
                                break;
                            default:
                                dataCaricoApp = DBHelper.NullDateValue;
                                break;
                        }
                    }
                    else
                    {
                        dataCaricoApp = rigaDettaglio.DataCarico;
                    }

                    #endregion

                    #region verifico se esiste il dettaglio

                    int idEsistente = 0;
                    // A serial without an id is resolved as a lot is, using the
                    // MAGAnagraficaMatricole counter when no stored serial matches.
                    if (rigaDettaglio.IdMatricola == 0)
                    {
                        bool numerazionePerAnno = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer").NumerazionePerAnno(articolo, TipoDettaglio.Matricole);

                        if (IsDettaglioPresente(articolo, rigaDettaglio, GestitoLotti, GestitoMatricole, numerazionePerAnno, ref idEsistente))
                        {
                            rigaDettaglio.IdMatricola = idEsistente;
                        }
                        else
                        {
                            rigaDettaglio.IdMatricola = GetNextCounter("MAGAnagraficaMatricole");
                        }

                    }

                    // The serial placeholder is replaced from the serial numbering, dated by the
                    // order's registration date as lots are.
                    if (rigaDettaglio.Matricola == "<Da Assegnare>")
                    {
                        NumerazioneLottiMatricoleDataLayer dataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                        rigaDettaglio.Matricola = dataLayer.GetCodice<ParametriMatricole>(true, articolo, mOrdineProduzioneEntity.DataRegistrazione);
                        rigaDettaglio.Precompilato = true;
                    }

                    if (string.IsNullOrEmpty(descrizioneApp))
                    {
                        descrizioneApp = rigaDettaglio.Matricola;
                    }

                    prm = new DataParameters();

                    prm.Add(new DataParameter("IdMatricola", DataType.Int, rigaDettaglio.IdMatricola));

                    strb = new StringBuilder();
                    strb.Append("SELECT UtenteInserimento, DataInserimento, Riferimento  FROM MAGAnagraficaMatricole WHERE IdMatricola = @IdMatricola");
                    db.ExecuteRead(dt, strb.ToString(), prm);

                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        utenteInserimento = row.GetField<string>("UtenteInserimento");
                        dataInserimento = row.GetField<DateTime>("DataInserimento");
                        riferimento = row.GetField<string>("Riferimento");
                    }
                    else
                    {
                        utenteInserimento = UserContext.Current.User;
                        dataInserimento = UserContext.Current.DataApplicazione;
                    }

                    if (rigaDettaglio.FlagQtaDisponibile == Segno.Positivo && string.IsNullOrWhiteSpace(riferimento))
                    {
                        riferimento = GeneraRiferimentoDettaglio();
                    }

                    prm.Add(new DataParameter("Articolo", DataType.String, articolo));
                    prm.Add(new DataParameter("Matricola", DataType.String, rigaDettaglio.Matricola));
                    prm.Add(new DataParameter("MatricolaEsterna", DataType.String, rigaDettaglio.MatricolaEsterna));
                    prm.Add(new DataParameter("Descrizione", DataType.String, descrizioneApp));
                    prm.Add(new DataParameter("IdAnagrafica", DataType.String, idFornitore));
                    prm.Add(new DataParameter("Riferimento", DataType.String, riferimento));
                    prm.Add(new DataParameter("UtenteInserimento", DataType.String, utenteInserimento));
                    prm.Add(new DataParameter("DataInserimento", DataType.Date, dataInserimento));
                    prm.Add(new DataParameter("DataCarico", DataType.Date, dataCaricoApp));
                    prm.Add(new DataParameter("DataScadenza", DataType.Date, rigaDettaglio.DataScadenza));
                    prm.Add(new DataParameter("DataProduzione", DataType.Date, rigaDettaglio.DataProduzione));
                    // Serials always take Anno from the carico date's year, whatever Anno the
                    // detail holds; with the null date that is the null date's year.
                    prm.Add(new DataParameter("Anno", DataType.Int, dataCaricoApp.Year));

                    // The same NCP preservation as for lots, keyed by IdMatricola.
                    DataParameters prmCompare = GetParametersCampiNCPAnagraficaLottiMatricole(false, rigaDettaglio.IdMatricola);

                    foreach (DataParameter paramCompare in prmCompare)
                    {
                        prm.Add(paramCompare);
                    }

                    strb = new StringBuilder();
                    strb.Append("DELETE FROM MAGAnagraficaMatricole WHERE IdMatricola = @IdMatricola");
                    db.ExecuteCommand(strb.ToString(), prm);

                    strb.Clear();
                    strb.Append(@"INSERT INTO MAGAnagraficaMatricole (IdMatricola, CodArt, CodMatricola, CodMatricolaEsterna, Descrizione, Riferimento, DataCarico, IdAnagrafica, IdMemoNote, UtenteInserimento, DataInserimento, DataScadenza, DataProduzione, Anno, ");

                    StringBuilder sb;
                    sb = new StringBuilder();
                    foreach (DataParameter paramCompare in prmCompare)
                    {
                        sb.Append(paramCompare.Name);
                        sb.Append(", ");
                    }

                    if (sb.Length > 0)
                    {
                        strb.Append(sb.ToString().Substring(0, sb.ToString().Length - 2));
                    }
                    else
                    {
                        strb = new StringBuilder(strb.ToString().Substring(0, strb.ToString().Length - 2));
                    }

                    strb.Append(") ");
                    strb.Append(@"VALUES (@IdMatricola, @Articolo, @Matricola, @MatricolaEsterna, @Descrizione, @Riferimento, @DataCarico, @IdAnagrafica, 0, @UtenteInserimento ,@DataInserimento, @DataScadenza, @DataProduzione, @Anno, ");

                    sb = new StringBuilder();
                    foreach (DataParameter paramCompare in prmCompare)
                    {
                        sb.Append("@" + paramCompare.Name);
                        sb.Append(", ");
                    }

                    if (sb.Length > 0)
                    {
                        strb.Append(sb.ToString().Substring(0, sb.ToString().Length - 2));
                    }
                    else
                    {
                        strb = new StringBuilder(strb.ToString().Substring(0, strb.ToString().Length - 2));
                    }


                    strb.Append(") ");

                    db.ExecuteCommand(strb.ToString(), prm);
                    #endregion
                }
                #endregion

                // Attributes are written for every detail after its master rows, whether or not
                // either branch ran; InserisciAttributi applies its own conditions.
                InserisciAttributi(db, rigaDettaglio, GestitoLotti);
            }
        }

        /// <summary>
        /// Writes the movement detail list through ExecuteUpdate against
        /// PRDDocAvanzamentoFasiDettaglioMovimentazione, using the row states set in PrepareUpdate.
        /// </summary>
        private void UpdateDettaglioMovimentazione(DataDB db)
        {
            string nomeTab = "SELECT * FROM PRDDocAvanzamentoFasiDettaglioMovimentazione";

            db.ExecuteUpdate(Entity.DettagliMovimentazioneTesta, nomeTab);
        }

        /// <summary>
        /// For Added or Modified records every evasion row that is not Deleted is marked Modified
        /// before ExecuteUpdate writes the list. Deleted rows keep their state, and other entity
        /// states leave every row state as it is.
        /// </summary>
        private void UpdateDettaglioEvasione(DataDB db)
        {
            if (Entity.EntityState == CardEntityState.Added ||
                Entity.EntityState == CardEntityState.Modified)
            {
                foreach (RigaDettaglioEvasioneCommon riga in Entity.DettaglioEvasioneTesta.Where(a => a.State != EntityState.Deleted))
                {
                    riga.State = EntityState.Modified;
                }
            }

            string nomeTab = "SELECT * FROM PRDDocAvanzamentoFasiDettaglioEvasione";

            db.ExecuteUpdate(Entity.DettaglioEvasioneTesta, nomeTab);
        }
        #endregion

        #region LEGGI
        /// <summary>
        /// Loads the stored movement details together with their display data: the order's article,
        /// the lot and serial codes, the coordinate and variant descriptions and the causale's
        /// FlagQtaDisponibile. The thirty attribute columns are added when attribute management is
        /// on. Evasion rows are loaded next, then GeneraDettagli and the inspection flag are set.
        /// </summary>
        private void ImpostaDocumentoInModifica()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder strb = new StringBuilder();
            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@IdFeedback", DataType.Int, Entity.IdFeedback));

            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            strb.Clear();
            strb.Append("SELECT DM.*, T.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
            strb.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            strb.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            strb.Append("C.FlagQtaDisponibile ");
            // Questa condizione aggiunge alla query le colonne dei dati della tabella attributi
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                strb.Append(",");
                // Each attribute comes from the lot table when IdLotto is positive, otherwise from
                // the serial table when IdMatricola is positive, otherwise it is NULL.
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                strb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }
            strb.Append("FROM PRDDocAvanzamentoFasiDettaglioMovimentazione DM ");
            // The inner joins keep only details whose record, order header and order detail row
            // (same IdRiga and NrDettaglio) all exist; a detail with no matching order detail is
            // not loaded.
            strb.Append("INNER JOIN PRDDocAvanzamentoFasi AF ON DM.IdDoc = AF.IdFeedback ");
            strb.Append("INNER JOIN PRDDocTeste T ON AF.IdDocLink = T.IdDoc ");
            strb.Append("INNER JOIN PRDDocTesteDettaglio DT ON T.IdDoc = DT.IdDoc AND DM.IdRiga = DT.IdRiga AND DM.NrDettaglio = DT.NrDettaglio ");

            strb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            strb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            strb.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            strb.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            strb.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            strb.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");

            strb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            strb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            strb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            strb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            strb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");

            // The causale is the order detail's, found through its Codcausale; a missing causale
            // leaves FlagQtaDisponibile NULL.
            strb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DT.Codcausale = C.Codcausale ");

            // Questa condizione aggiunge alla query le join con le due tabelle attributi che sono collegate una all'anagrafica lotti e una all'anagrafica matricola
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                strb.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                strb.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }
            strb.Append("WHERE DM.IdDoc = @IdFeedback");

            List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazione = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(strb.ToString(), param);

            Entity.SetDettaglioMovimentazioneTesta(righeDettaglioMovimentazione);

            List<Pellarex.Common.RigaDettaglioEvasioneCommon> righeDettaglioEvasione = db.ExecuteRead<List<Pellarex.Common.RigaDettaglioEvasioneCommon>>("SELECT * FROM PRDDocAvanzamentoFasiDettaglioEvasione WHERE Iddoc = @IdFeedback", param);

            Entity.SetDettaglioEvasioneTesta(righeDettaglioEvasione);

            // LeggeGeneraDettagli reads CausaleAvanzamento, so LeggiCausale has to run before this
            // method.
            Entity.GeneraDettagli = LeggeGeneraDettagli();
            QualitaDataLayer dataLayerQualita = CreateDataLayer<QualitaDataLayer>("QualitaDataLayer");
            // Unlike PrepareUpdate, this always passes IdRigaLink, whatever the rework flag.
            Entity.RapportoCollaudoDaGenerare = dataLayerQualita.GeneraRapportoCollaudo(Entity.ProdottoFinito, Entity.IdDocLink, Entity.IdRigaLink);
        }

        /// <summary>
        /// Returns the GeneraDettagli flag of the phase master (PRDFasi) for the linked phase row,
        /// joined through CodFase. With no causale, or with a rework causale, it returns true
        /// without reading.
        /// </summary>
        private bool LeggeGeneraDettagli()
        {
            if ((Entity.CausaleAvanzamento != null) && (!Entity.CausaleAvanzamento.RilavorazioneQualita))
            {
                DataDB db = DataDBFactory.DBCreate();
                string sql = string.Format(@"SELECT GeneraDettagli FROM PRDDocFasi a INNER JOIN PRDFasi b ON a.CodFase = b.CodFase 
                                WHERE a.IdDoc = {0} AND a.IdRiga = {1} ", Entity.IdDocLink, Entity.IdRigaLink);
                return db.ExecuteScalar<bool>(sql);
            }
            return true;
        }

        #endregion
    }
}
