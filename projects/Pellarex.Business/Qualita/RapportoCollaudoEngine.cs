/*
 * Loads, checks and saves an acceptance-test report and its rows through the CardEngineBase hooks.
 * On read it adds to the entity the lot and serial flags from the item, the simplified-module
 * flags, the ids of linked stock movements and the declaration counts for each row. On save,
 * PrepareUpdate sets up mQualitaDAL and CheckUpdate enforces minimum sample counts.
 * GenerateLinkedEntity queues stock-movement engines for deletion or creation and keeps their
 * entities in mMovimentoMagazzinoEntityList. Update then numbers the report and those movements,
 * saves the declaration state, recomputes the report state and writes the quality state of the
 * lots or serial numbers. DeletePreviousData clears declaration state and linked defect reports
 * and restores lot or serial states when a report is deleted.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Card engine per i rapporti di collaudo
    /// </summary>
    public class RapportoCollaudoEngine : CardEngineBase
    {
        #region Properties
        /// <summary>
        /// Datalayer della gestione qualità
        /// </summary>
        private QualitaDataLayer mQualitaDAL;

        /// <summary>
        /// Lista di entità movimenti magazzino
        /// </summary>
        private List<MovimentiMagazzinoEntity> mMovimentoMagazzinoEntityList;

        /// <summary>
        /// Accesso diretto all'entità corrente
        /// </summary>
        protected RapportoCollaudoEntity Entity { get { return (RapportoCollaudoEntity)mBusinessEntity; } }
        #endregion


        #region Constructors
        /// <summary>
        /// Crea una nuova istanza di RapportoCollaudoEngine
        /// </summary>
        /// <param name="item">name of the <see cref="RapportoCollaudoEngine"/></param>
        protected RapportoCollaudoEngine(string item) : base(item) { }
        #endregion


        #region Read
        /// <summary>
        /// Read record
        /// </summary>
        /// <returns>entity</returns>
        protected override AbstractCardEntity Read()
        {
            // Adds nothing to the base read, so this overload skips all the enrichment that
            // Read(pkValue, onlyBrowsing) performs.
            return base.Read();
        }

         /// <summary>
        /// Legge le informazioni complementari dell'entità letta
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The base read fills mBusinessEntity, which the Entity property casts. Every step
            // below works on that loaded report, and the base return value is dropped in favour of
            // Entity.
            base.Read(pkValue, onlyBrowsing);

            // The lot and serial flags come from the item master, not from the report. They decide
            // which sample rule CheckUpdate applies and which master table
            // AggiornaStatoQualitaLottiMatricole updates. If the item is not valid, the flags keep
            // whatever the base read left.
            ProdottiArticoli pDaMagaz = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.Articolo);
            if (pDaMagaz.IsValid)
            {
                Entity.GestitoLotti = pDaMagaz.GestitoLotti;
                Entity.GestitoMatricole = pDaMagaz.GestitoMatricole;
            }

            // Both modules are looked up even when an id is unset. A lookup that is not valid
            // leaves the rows' simplified flags as they were.
            Modulo moduloFornitore    = AlbeTorGestioneQualita.GetModulo(AlbeTor, Entity.IdModuloFornitura);
            Modulo moduloCampione     = AlbeTorGestioneQualita.GetModulo(AlbeTor, Entity.IdModuloCampione);

            if (moduloFornitore.IsValid)
            {
                // Every row gets the same value, because the supply module is chosen on the report
                // header and not per row.
                Entity.RigheRapporto.ToList().ForEach(a => a.DichFornituraSemplificata = moduloFornitore.Semplificato);
            }

            if (moduloCampione.IsValid)
            {
                Entity.RigheRapporto.ToList().ForEach(a => a.DichCampionaturaSemplificata = moduloCampione.Semplificato);
            }

            // Appends to the list rather than replacing it, adding the ids of stock movements
            // whose document is this report. CancellaMovimentiMagazzinoCollegati later walks this
            // list to delete those movements.
            Entity.IdMovMagScaricoDepQualitaList.AddRange(GetIdMovMagList());

            // Recomputed on each read, so the row's completion flag follows
            // Entity.IsRigaCompilata. AggiornaStatoRapporto applies the same rule to rows read
            // back from the database.
            Entity.RigheRapporto.ToList().ForEach(a => a.RigaCompilata = Entity.IsRigaCompilata(a));

            // Must come after the rows and module ids are loaded, because it derives the
            // declaration counts and completion percentages for each row from them.
            LeggiNrRigheDichiarazioni();

            return Entity;
        }
        #endregion


        #region PrepareUpdate
        /// <summary>
        /// Prepara la testa e le righe prima di eseguire le seguenti operazioni:
        /// 1- Aggiornamento testina
        /// 2- Aggiornamento righe
        /// 3- Aggiornamento degli stati qualità
        /// </summary>
        protected override void PrepareUpdate()
        {
            // InitQualitaDAL is called here so that mQualitaDAL holds the current report id and
            // row ids. Update needs them when it saves the declaration state, and
            // DeletePreviousData needs them when it clears that state for a modified report.
            base.PrepareUpdate();

            InitQualitaDAL();

            // Only rows whose defect-report id is 0 are looked up, so rows that already carry an
            // id keep it. When a defect report exists for this report and row, its id is copied
            // onto the row and saved with it.
            foreach (RigaRapportoCollaudo rigaRapp in Entity.RigheRapporto.Where(a => a.IdSegnalazioneDifetto == 0))
            {
                SegnalazioneDifettiNonConformita segnalazioneDifetti = AlbeTorGestioneQualita.GetSegnalazioneDifettiNonConformita(AlbeTor, rigaRapp.IdRapporto, rigaRapp.IdRiga);

                if (segnalazioneDifetti.IsValid)
                {
                    rigaRapp.IdSegnalazioneDifetto = segnalazioneDifetti.IdSegnalazioneDifetto;
                }
            }
        }
        #endregion


        #region Check Methods
        /// <summary>
        /// Effettua i controlli di validità dei dati da salvare 
        /// prima di eseguire le seguenti operazioni:
        /// 1- Generazione entità collegate
        /// 2- Prelettura dati
        /// 3- Aggiornamento righe
        /// </summary>
        /// <param name="messageList"></param>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // The inspection level chosen on the report supplies the sampling type and the
            // percentage or fixed count used below.
            LivelloIspezione livIsp = AlbeTorGestioneQualita.GetLivelloIspezione(AlbeTor, Entity.LivelloIspezione);

            int quantitaApplicazioneRegole;
            // A sampling type other than the two handled cases adds no message, so the report
            // passes this check.
            switch (livIsp.TipoCampionamento)
            {
                case TipoCampionamento.Legge105:
                    quantitaApplicazioneRegole = 0;
                    // True unless the item is managed by lot only. Items with neither flag, and
                    // serial-managed items, are checked once against the report total. Lot-only
                    // items go to the per-row check in the else branch.
                    if ((!Entity.GestitoMatricole && !Entity.GestitoLotti) || Entity.GestitoMatricole)
                    {
                        // The minimum is a percentage of the quantity (rule Lotti) or of the base
                        // quantity, and Math.Ceiling rounds a fractional result up. For example, a
                        // quantity of 300 with PercCampionamento 5 requires 15 samples.
                        if (!Entity.GestitoMatricole && !Entity.GestitoLotti)
                        {
                            if (livIsp.TipoQuantitaApplicazioneRegole == TipoQuantitaApplicazioneRegole.Lotti)
                            {
                                quantitaApplicazioneRegole = Convert.ToInt32(Math.Ceiling(Entity.Quantita / 100 * livIsp.PercCampionamento));
                            }
                            else
                            {
                                quantitaApplicazioneRegole = Convert.ToInt32(Math.Ceiling(Entity.QuantitaBase / 100 * livIsp.PercCampionamento));
                            }
                        }

                        if (Entity.GestitoMatricole)
                        {
                            if (livIsp.TipoQuantitaApplicazioneRegole == TipoQuantitaApplicazioneRegole.Lotti)
                            {
                                quantitaApplicazioneRegole = Convert.ToInt32(Math.Ceiling(Entity.Quantita / 100 * livIsp.PercCampionamento));
                            }
                            else
                            {
                                quantitaApplicazioneRegole = Convert.ToInt32(Math.Ceiling(Entity.QuantitaBase / 100 * livIsp.PercCampionamento));
                            }
                        }

                        // Samples are summed over all rows and compared with one report-wide
                        // minimum, so a row with many samples can make up for rows with none. A
                        // shortfall adds a single error with no row number.
                        if(Entity.RigheRapporto.Sum(a => a.NrTotaleCampioni) < quantitaApplicazioneRegole)
                        {
                            messageList.Add(new MessageItem("Il Numero di Campioni totali è insufficiente.", -1, MessageType.Error));
                        }
                    }
                    else
                    {
                        // For lot-only items each row is checked against its own detail quantity.
                        // The report passes only when every row meets its minimum, and each short
                        // row adds its own message carrying its NrRiga.
                        foreach (RigaRapportoCollaudo rigaRapporti in Entity.RigheRapporto)
                        {
                            if (livIsp.TipoQuantitaApplicazioneRegole == TipoQuantitaApplicazioneRegole.Lotti)
                            {
                                // The same round-up rule applies to the row's detail quantity. For
                                // example, 200 with 5 percent requires 10 samples on that row.
                                quantitaApplicazioneRegole = Convert.ToInt32(Math.Ceiling(rigaRapporti.QtaDettaglio / 100 * livIsp.PercCampionamento));
                            }
                            else
                            {
                                quantitaApplicazioneRegole = Convert.ToInt32(Math.Ceiling(rigaRapporti.QtaDettaglioBase / 100 * livIsp.PercCampionamento));
                            }

                            if (rigaRapporti.NrTotaleCampioni < quantitaApplicazioneRegole)
                            {
                                messageList.Add(new MessageItem("Il Numero di Campioni alla riga {0} è insufficiente.", -1, MessageType.Error, rigaRapporti.NrRiga.ToString()));
                            }
                        }
                    }
                break;

                case TipoCampionamento.PercentualeDifettiRilevati:
                    // Here the minimum does not depend on quantity. Serial-managed items need at
                    // least one sample per row, and other items need the level's fixed
                    // NumeroCampioni. With NumeroCampioni 3, a row holding 2 samples gets an
                    // error.
                    foreach (RigaRapportoCollaudo rigaRapporti in Entity.RigheRapporto)
                    {
                        if(Entity.GestitoMatricole)
                        {
                            quantitaApplicazioneRegole = 1;
                        }
                        else
                        {
                            quantitaApplicazioneRegole = livIsp.NumeroCampioni;
                        }

                        if (rigaRapporti.NrTotaleCampioni < quantitaApplicazioneRegole)
                        {
                            messageList.Add(new MessageItem("Il Numero di Campioni alla riga {0} è insufficiente.", -1, MessageType.Error, rigaRapporti.NrRiga.ToString()));
                        }
                    }
                break;
            }
        }
        #endregion


        #region Generate Linked Entity
        /// <summary>
        /// Genera ulteriori entità da collegare al rapporto corrente
        /// </summary>
        /// <returns></returns>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            // Each engine returned here is paired with an entity added to
            // mMovimentoMagazzinoEntityList, which UpdateNumerazione later numbers.
            List<CardEngineBase> list = new List<CardEngineBase>();

            // Reset on every call, so the list holds only the movements built for this save.
            mMovimentoMagazzinoEntityList = new List<MovimentiMagazzinoEntity>();

            var movimentoMagazzinoEntity = new MovimentiMagazzinoEntity();

            // Without the warehouse module licence no movement is deleted or created, and an empty
            // list is returned.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                // Deleting a report also deletes its linked movements, except for external
                // declarations (DichiarazioneEsterna), whose movements are left as they are.
                if (Entity.EntityState == CardEntityState.Deleted && Entity.TipoCollaudo != TipoRapportoCollaudo.DichiarazioneEsterna)
                {
                    CancellaMovimentiMagazzinoCollegati(list, movimentoMagazzinoEntity);
                }
                else
                {
                    // A modified report first drops its previous movements and resets
                    // DettaglioScaricato on every row, so movements are rebuilt from scratch
                    // rather than adjusted. An added report goes through neither step.
                    if (Entity.EntityState == CardEntityState.Modified)
                    {
                        CancellaMovimentiMagazzinoCollegati(list, movimentoMagazzinoEntity);
                    }

                    if (Entity.EntityState == CardEntityState.Modified && Entity.Esito != Esito.Nessuno)
                    {
                        // After the reset above sets DettaglioScaricato to false on every row,
                        // this holds whenever the report has at least one row. With no rows, All
                        // returns true and nothing is generated. External declarations, and
                        // reports with GeneraMagazzino off, never generate movements here.
                        if (!Entity.RigheRapporto.All(a => a.DettaglioScaricato) && Entity.TipoCollaudo != TipoRapportoCollaudo.DichiarazioneEsterna && Entity.GeneraMagazzino)
                        {
                            // A positive outcome puts the whole report into a single Accetta
                            // movement. Otherwise up to three movements are built, one for each
                            // action type carried by at least one row not yet unloaded.
                            if (Entity.Esito == Esito.Positivo)
                            {
                                PreparaMovimentoMagazzino(list, TipoAzioneQualita.Accetta);
                            }
                            else
                            {
                                if (Entity.RigheRapporto.Any(a => !a.DettaglioScaricato && a.TipoAzione == TipoAzioneQualita.Accetta))
                                {
                                    PreparaMovimentoMagazzino(list, TipoAzioneQualita.Accetta);
                                }

                                if (Entity.RigheRapporto.Any(a => !a.DettaglioScaricato && a.TipoAzione == TipoAzioneQualita.Sospendi))
                                {
                                    PreparaMovimentoMagazzino(list, TipoAzioneQualita.Sospendi);
                                }

                                if (Entity.RigheRapporto.Any(a => !a.DettaglioScaricato && a.TipoAzione == TipoAzioneQualita.Rifiuta))
                                {
                                    PreparaMovimentoMagazzino(list, TipoAzioneQualita.Rifiuta);
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Cancella i movimenti di magazzino collegati
        /// </summary>
        protected virtual void CancellaMovimentiMagazzinoCollegati(List<CardEngineBase> list, MovimentiMagazzinoEntity movimentoMagazzinoEntity)
        {
            // Ids of zero or below are skipped, and each positive id gets its own engine, so three
            // linked movements add three engines to the list.
            foreach (int idMovMagScaricoDepQualita in Entity.IdMovMagScaricoDepQualitaList)
            {
                if (idMovMagScaricoDepQualita > 0)
                {
                    MovimentiMagazzinoEngine engine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
                    engine.LinkedEngineName = "Movimento di Magazzino collegato al rapporto di collaudo corrente";

                    // The movement is read again through its own engine and marked Deleted.
                    // Nothing is removed here: the deletion is carried by the engine returned in
                    // the list.
                    movimentoMagazzinoEntity = engine.ExecuteReadRegenerate<MovimentiMagazzinoEntity>(idMovMagScaricoDepQualita);
                    movimentoMagazzinoEntity.EntityState = CardEntityState.Deleted;

                    mMovimentoMagazzinoEntityList.Add(movimentoMagazzinoEntity);

                    list.Add(engine);
                }
            }
            
            // After the deletion every row counts as not unloaded, which makes it eligible again
            // for the generation checks in GenerateLinkedEntity.
            Entity.RigheRapporto.ToList().ForEach(a => a.DettaglioScaricato = false);
        }

        /// <summary>
        /// Prepara il movimento di magazzino collegato al rapporto corrente
        /// </summary>
        protected virtual void PreparaMovimentoMagazzino(List<CardEngineBase> list, TipoAzioneQualita tipoAzioneQualita)
        {
            MovimentiMagazzinoEntity entity;
            MovimentiMagazzinoEngine engine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
            engine.LinkedEngineName = "Movimento di Magazzino collegato al rapporto di collaudo corrente";
            // The parameterless ExecuteRead yields the movement entity to fill. The prepare data
            // layer then fills it from this report and the given action type.
            entity = engine.ExecuteRead<MovimentiMagazzinoEntity>();

            var movDataLayer = CreateDataLayer<MovimentoMagazzinoPrepare>("MovimentoMagazzinoPrepare");
            movDataLayer.FillMovimentoMagazzinoEntity(Entity, entity, tipoAzioneQualita);

            // Kept in mMovimentoMagazzinoEntityList so that UpdateNumerazione can give the new
            // movement a registration number.
            mMovimentoMagazzinoEntityList.Add(entity);
            list.Add(engine);
        }
        #endregion


        #region Delete
        /// <summary>
        /// Cancella i dati precedenti degli eventuali dati da chiavi primarie  
        /// </summary>
        /// <param name="db"></param>
        /// <param name="primaryKeyValue"></param>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            // Only a delete creates mQualitaDAL here. For a modified report it comes from the
            // InitQualitaDAL call in PrepareUpdate.
            if(Entity.EntityState == CardEntityState.Deleted)
            {
                InitQualitaDAL();
            }

            if(Entity.EntityState == CardEntityState.Deleted || Entity.EntityState == CardEntityState.Modified)
            {
                // Declaration state is cleared for both deletes and edits. For an edit, Update
                // writes it again through SalvaStatoDichiarazione.
                mQualitaDAL.CancellaStatoDichiarazione(db, Entity.EntityState);
            }

            if (Entity.EntityState == CardEntityState.Deleted)
            {
                string query = "DELETE QLTSegnalazioneDifettiNonConformita WHERE IdRapportoLink = @IdRapportoLink ";
                // Removes the defect reports linked to this report through IdRapportoLink, using
                // the same db that was passed in.
                db.ExecuteCommand(query, new DataParameter("IdRapportoLink", DataType.Int, Entity.IdRapporto));

                // Gives each lot or serial of the deleted report the quality state found on its
                // most recent other report.
                AggiornaStatoQualitaLottiMatricole(db);
            }
        }
        #endregion


        #region Update
        /// <summary>
        /// Esegue l'aggiornamento
        /// </summary>
        protected override void Update(DataDB db)
        {
            // Numbering runs first, so the report number and the movement registration numbers are
            // already set on the entities when base.Update runs.
            UpdateNumerazione(db);

            base.Update(db);

            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                // Uses mQualitaDAL as prepared by InitQualitaDAL with the current rows and
                // declarations.
                mQualitaDAL.SalvaStatoDichiarazione(db);
            }
            
            // Recomputes StatoRapporto from the saved rows. The check below reads the state it
            // leaves.
            AggiornaStatoRapporto(db);

            // Once a report that generates movements is closed, every row is marked unloaded and
            // flagged Modified. This is what makes ExecuteUpdate write the rows back to the table
            // named in the select.
            if (Entity.StatoRapporto == StatoRapporto.Chiuso && Entity.GeneraMagazzino)
            {
                foreach (RigaRapportoCollaudo riga in Entity.RigheRapporto)
                {
                    riga.DettaglioScaricato = true;
                    riga.State = EntityState.Modified;
                }

                db.ExecuteUpdate(Entity.RigheRapporto, "SELECT * FROM QLTRapportoCollaudoRighe");

                Entity.MsgInfo = "Movimento di scarico dal deposito di qualità effettuato con successo";
            }

            // Runs last, after the report state and rows have been written.
            AggiornaStatoQualitaLottiMatricole(db);
        }

        /// <summary>
        /// Aggiorna lo stato qualità dei lotti e delle matricole
        /// </summary>
        /// <param name="db"></param>
        protected virtual void AggiornaStatoQualitaLottiMatricole(DataDB db)
        {
            DataTable dataTable = new DataTable();
            string query = string.Empty;
            short tipoAzione = 0;

            // Builds one set of parameters per row. StatoQualita is added only just before the
            // command runs, once the switch has chosen its value.
            foreach (RigaRapportoCollaudo riga in Entity.RigheRapporto)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IdRapporto", DataType.Int, Entity.IdRapporto));
                parameters.Add(new DataParameter("IdLotto", DataType.Int, riga.IdLotto));
                parameters.Add(new DataParameter("IdMatricola", DataType.Int, riga.IdMatricola));

                // Added and Modified set the lot or serial to InAccettazione. Deleted takes the
                // action of the latest row of another report for the same lot or serial, or 0 when
                // there is none. Any other state writes the row's own TipoAzione.
                switch (Entity.EntityState)
                {
                    case CardEntityState.Added:
                    case CardEntityState.Modified:
                        tipoAzione = (short)TipoAzioneQualita.InAccettazione;

                        if (Entity.GestitoLotti)
                        {
                            query = "UPDATE MAGAnagraficaLotti SET StatoQualita = @StatoQualita WHERE IdLotto = @IdLotto";
                        }

                        // When both flags are set, the serial-number update is assigned last and
                        // is the one that runs.
                        if (Entity.GestitoMatricole)
                        {
                            query = "UPDATE MAGAnagraficaMatricole SET StatoQualita = @StatoQualita WHERE IdMatricola = @IdMatricola";
                        }
                        break;

                    case CardEntityState.Deleted:
                        tipoAzione = 0;

                        // Looks only at other reports (IdRapporto <> current). Sorting by date,
                        // then report id, then row number, all descending, picks the latest row;
                        // of two reports on the same date, the one with the higher id wins.
                        query  = "SELECT TOP 1 R.TipoAzione ";
                        query += "FROM QLTRapportoCollaudoTesta T ";
                        query += "INNER JOIN QLTRapportoCollaudoRighe R ";
                        query += "ON T.IdRapporto = R.IdRapporto ";
                        query += "WHERE T.IdRapporto <> @IdRapporto ";

                        if(Entity.GestitoLotti)
                        {
                            query += " AND R.IdLotto = @IdLotto ";
                        }
                        
                        if(Entity.GestitoMatricole)
                        {
                             query += " AND R.IdMatricola = @IdMatricola ";
                        }
                        
                        query += "ORDER BY T.DataRapporto DESC, T.IdRapporto DESC, R.NrRiga DESC";

                        dataTable = new DataTable();
                        db.ExecuteRead(dataTable, query, parameters);

                        // With no earlier report the state falls back to the 0 set above.
                        if (dataTable.Rows.Count > 0)
                        {
                            tipoAzione = dataTable.Rows[0].GetField<short>("TipoAzione");
                        }

                        if (Entity.GestitoLotti)
                        {
                            query = "UPDATE MAGAnagraficaLotti SET StatoQualita = @StatoQualita WHERE IdLotto = @IdLotto";
                        }

                        if (Entity.GestitoMatricole)
                        {
                            query = "UPDATE MAGAnagraficaMatricole SET StatoQualita = @StatoQualita WHERE IdMatricola = @IdMatricola";
                        }

                        break;

                    default:
                        tipoAzione = (short)riga.TipoAzione;

                        if (Entity.GestitoLotti)
                        {
                            query = "UPDATE MAGAnagraficaLotti SET StatoQualita = @StatoQualita WHERE IdLotto = @IdLotto";
                        }

                        if (Entity.GestitoMatricole)
                        {
                            query = "UPDATE MAGAnagraficaMatricole SET StatoQualita = @StatoQualita WHERE IdMatricola = @IdMatricola";
                        }
                        break;
                }

                // Only a non-empty query is executed, with the state value chosen in the switch.
                if(query != "")
                {
                    parameters.Add(new DataParameter("StatoQualita", DataType.Int, tipoAzione));
                    db.ExecuteCommand(query, parameters);
                }
            }
        }
        #endregion


        #region Post Update
        /// <summary>
        /// Aggiorna la data bag dopo l'esecuzione dell'update
        /// </summary>
        /// <param name="dataBag"></param>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            // Sends the recomputed state, outcome, linked movement ids, info message and report
            // number back to the caller after the save.
            base.UpdateDataBag(dataBag);

            dataBag.Add("StatoRapporto", (short)Entity.StatoRapporto);
            dataBag.Add("Esito", (short)Entity.Esito);
            dataBag.Add("IdMovMagScaricoDepQualitaList", Entity.IdMovMagScaricoDepQualitaList);
            dataBag.Add("MsgInfo", Entity.MsgInfo);
            dataBag.Add("NumeroRapporto", Entity.NumeroRapporto);

            // Both declaration row lists are emptied before they are added, so the bag carries
            // them with no rows.
            Entity.RigheDichiarazioneFornitura.Clear();
            Entity.RigheDichiarazioneCampione.Clear();

            dataBag.Add("RigheDichiarazioneFornitura", Entity.RigheDichiarazioneFornitura);
            dataBag.Add("RigheDichiarazioneCampione", Entity.RigheDichiarazioneCampione);
        }
        #endregion


        #region Numerazione
        /// <summary>
        /// Aggiorna la numerazione dei documenti collegati
        /// </summary>
        /// <param name="db"></param>
        private void UpdateNumerazione(DataDB db)
        {
            // A new number is drawn only for an added report. An edited report keeps its
            // NumeroRapporto.
            if (Entity.EntityState == CardEntityState.Added)
            {
                NumerazioneDocumento numRapp = SetProssimoNumero(db);
                // The report stores the full formatted number (NumeroCompleto), while linked
                // movements below store only UltimoNumero.
                Entity.NumeroRapporto = numRapp.NumeroCompleto;
            }

            if (Entity.GeneraMagazzino)
            {
                // Each entity collected by GenerateLinkedEntity draws the next number of its own
                // document series. An empty list draws nothing.
                foreach (MovimentiMagazzinoEntity movimentoMagazzinoEntity in mMovimentoMagazzinoEntityList)
                {
                    NumerazioneDocumento numMovMagCollegato = SetProssimoNumero(db, movimentoMagazzinoEntity);
                    movimentoMagazzinoEntity.NumeroRegistrazione = numMovMagCollegato.UltimoNumero;
                }
            }
        }

        /// <summary>
        /// Attribuisce il prossimo numero e restituisce l'entità aggiornata
        /// </summary>
        /// <returns></returns>
        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            // Report numbering has its own data layer, which takes the report entity. The overload
            // below serves any DocumentoEntityBase, such as the linked movements.
            var numerazioneDL = CreateDataLayer<NumerazioneRapportoCollaudoDataLayer>("NumerazioneRapportoCollaudoDataLayer");
            return numerazioneDL.SetProssimoNumero(db, Entity);
        }

        /// <summary>
        /// Attribuisce il prossimo numero e restituisce l'entità aggiornata
        /// </summary>
        /// <returns></returns>
        private NumerazioneDocumento SetProssimoNumero(DataDB db, DocumentoEntityBase documentoCollegato)
        {
            NumerazioneDocumentoDataLayer numeradL = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            return numeradL.SetProssimoNumero(db, documentoCollegato);
        }
        #endregion


        #region Dichiarazioni
        /// <summary>
        /// Creates a new QualitaDataLayer and loads it with this report as the Test caller,
        /// together with its row ids, module ids and declaration collections. It must run once the
        /// rows and modules are final, because the later save or clear of the declaration state
        /// uses these values.
        /// </summary>
        private void InitQualitaDAL()
        {
            mQualitaDAL = CreateDataLayer<QualitaDataLayer>("QualitaDataLayer");

            mQualitaDAL.TipoChiamante = TipoChiamanteDichiarazione.Test;
            mQualitaDAL.IdChiamante = Entity.IdRapporto;
            mQualitaDAL.IdRigaChiamanteList = Entity.RigheRapporto.Select(a => a.IdRiga).ToList();
            // The supply module id is appended to a list, while the sample module is set as a
            // single id.
            mQualitaDAL.IdModuloFornituraList.Add(Entity.IdModuloFornitura);
            mQualitaDAL.IdModuloCampione = Entity.IdModuloCampione;
            mQualitaDAL.TesteDichiarazione = Entity.TesteDichiarazione;
            mQualitaDAL.RigheDichiarazioneFornitura = Entity.RigheDichiarazioneFornitura;
            mQualitaDAL.RigheDichiarazioneCampione = Entity.RigheDichiarazioneCampione;
        }
        #endregion


        #region Stato
        /// <summary>
        /// Aggiorna lo stato del rapporto
        /// </summary>
        /// <param name="db"></param>
        protected virtual void AggiornaStatoRapporto(DataDB db)
        {
            string query = "";
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdRapporto", DataType.Int, Entity.IdRapporto));

            //Forzo la lettura dal db delle dichiarazioni di questo rapporto per essere sicuro di poter confrontare da subito il numero di righe compilate con
            //il numero totale di righe delle dichiarazioni. Se non lo facessi questo confronto non potrebbe giustamente avvenire perchè a causa della cover 
            //bidirezionale le dichiarazioni salvate ERRONEAMENTE potrebbero essere considerate valide da subito.
            //Ho effettuato questa modifica al fine di far fronte alla situazione in cui un utente scollega un rapporto effettuando delle modifiche che scollegano
            //le dichiarazioni e poi lo richiama e cerca di ricollegarlo senza uscire dalla scheda
            if (Entity.TesteDichiarazione.Count() == 0)
            {
                query = "SELECT * FROM QLTDichiarazioneTesta WHERE IdChiamante = @IdRapporto AND TipoChiamante = 1";
                Entity.TesteDichiarazione = db.ExecuteRead<List<TestaDichiarazione>>(query, parameters);
            }

            // With no declarations and no forced closure, the stored state is left unchanged, and
            // only the overall outcome is recomputed at the end.
            if (Entity.TesteDichiarazione.Count() > 0 || Entity.ForzaChiusura)
            {
                // Only rows with at least one sample take part, and they are read back from the
                // database rather than taken from memory.
                query = "SELECT * FROM QLTRapportoCollaudoRighe WHERE IdRapporto = @IdRapporto AND NrTotaleCampioni > 0";
                var righeCollaudo = db.ExecuteRead<List<RigaRapportoCollaudo>>(query, parameters);

                // All returns true on an empty set, so a report with no sampled rows is treated as
                // fully compiled. For example, three sampled rows with two compiled give
                // InCompilazione, and none compiled gives DaCompilare.
                query = "UPDATE QLTRapportoCollaudoTesta SET StatoRapporto = @StatoRapporto WHERE IdRapporto = @IdRapporto";

                //Se devo forzare la chiusura del rapporto eseguo la cosa e basta.
                if (Entity.ForzaChiusura)
                {
                    Entity.StatoRapporto = StatoRapporto.Chiuso;
                    parameters.Add(new DataParameter("StatoRapporto", DataType.Int, (short)StatoRapporto.Chiuso));
                }
                //Se il rapporto contiene solo righe compilate
                else if (righeCollaudo.All(a => Entity.IsRigaCompilata(a)))
                {
                    //Se non è un rapportino
                    if (Entity.TipoCollaudo != TipoRapportoCollaudo.DichiarazioneEsterna)
                    {
                        //Genera il carico di magazzino quando il rapporto sarà chiuso
                        if (Entity.GeneraMagazzino)
                        {
                            Entity.StatoRapporto = StatoRapporto.Chiuso;
                            parameters.Add(new DataParameter("StatoRapporto", DataType.Int, (short)StatoRapporto.Chiuso));
                        }
                        else
                        {
                            Entity.StatoRapporto = StatoRapporto.DaStampare;
                            parameters.Add(new DataParameter("StatoRapporto", DataType.Int, (short)StatoRapporto.DaStampare));
                        }
                    }
                    //Se è un rapportino chiudo il rapporto subito
                    else
                    {
                        Entity.StatoRapporto = StatoRapporto.Chiuso;
                        parameters.Add(new DataParameter("StatoRapporto", DataType.Int, (short)StatoRapporto.Chiuso));
                    }
                }
                else 
                {
                    //Se alla fine c'è anche solo una riga compilata, il rapporto è in compilazione altrimenti è da compilare
                    if (righeCollaudo.Any(a => Entity.IsRigaCompilata(a)))
                    {
                        Entity.StatoRapporto = StatoRapporto.InCompilazione;
                        parameters.Add(new DataParameter("StatoRapporto", DataType.Int, (short)StatoRapporto.InCompilazione));
                    }
                    else
                    {
                        Entity.StatoRapporto = StatoRapporto.DaCompilare;
                        parameters.Add(new DataParameter("StatoRapporto", DataType.Int, (short)StatoRapporto.DaCompilare));
                    }
                }

                // One UPDATE writes whichever state was chosen, and the same value has already
                // been set on Entity.
                db.ExecuteCommand(query, parameters);
            }

            // Runs whether or not the state was changed above.
            Entity.AggiornaEsitoTotale();
        }
        #endregion


        #region GetIdMovMag
        /// <summary>
        /// Torna la lista degli id di eventuali movimenti di magazzino in qualità collegati al rapporto
        /// </summary>
        /// <returns></returns>
        private List<int> GetIdMovMagList()
        {
            var IdMovMagList = new List<int>();
            var dt = new DataTable();
            var sb = new StringBuilder();
            // Opens its own DataDB from the factory instead of receiving one from a caller.
            var db = DataDBFactory.DBCreate();

            var parameters = new DataParameters();
            // These parameter names carry the @ prefix, unlike the other queries in this engine.
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdRapporto));
            parameters.Add(new DataParameter("@TipoDoc", DataType.Int, TipologiaDocumento.MovimentoDiMagazzino));

            sb.Append("SELECT IdMovMag ");
            sb.Append("FROM MAGMovTeste ");
            sb.Append("WHERE IdDoc = @IdDoc AND ");
            sb.Append("TipoDocumento = @TipoDoc ");

            db.ExecuteRead(dt, sb.ToString(), parameters);

            foreach (DataRow row in dt.Rows)
            {
                // The direct cast needs IdMovMag to come back as a non-null int. Each row adds one
                // id, so an empty result gives an empty list.
                IdMovMagList.Add((int)row["IdMovMag"]);
            }

            return IdMovMagList;
        }
        #endregion


        #region Legge le informazioni sul modulo dich.
        /// <summary>
        /// Legge le informazioni sui moduli delle dichiarazioni dove il campo NrTotaleRigheDichFornitura o NrTotaleRigheDichCampionatura (dipende dallo stato del db)
        /// risulteranno diverse dal numero di righe vere e proprie degli eventuali moduli collegati ai rapporti.
        /// In questamodo saranno effettuati degli update nel momento in cui si poasserà nella form di un rapporto che contiene almeno una dichiarazione la quale non
        /// ha impostato sui campi IdRaporto, IdRiga, NrTotaleRigheDichFornitura e NrTotaleRigheDichCampionatura il rispettivo valore
        /// </summary>
        private void LeggiNrRigheDichiarazioni()
        {
            // For each row the counts come from the in-memory declaration rows when any exist for
            // that row, and from the database otherwise.
            foreach (RigaRapportoCollaudo riga in Entity.RigheRapporto)
            {
                //Ho un id modulo fornitura, pertanto potrei avere un modulo fornitura semplificato
                if (Entity.IdModuloFornitura > 0)
                {
                    // The existence check matches only on the row id, while the counts below also
                    // filter on the module. A row that has declaration rows of another module only
                    // therefore counts as present and gets totals of zero.
                    if(!Entity.RigheDichiarazioneFornitura.Where(a => a.IdRigaChiamante == riga.IdRiga).Any())
                    {
                        LeggiNrRigheDichiarazioniFornitura(riga);
                    }
                    else
                    {
                        riga.NrTotaleRigheDichFornitura = Entity.RigheDichiarazioneFornitura.Where(a => a.IdRigaChiamante == riga.IdRiga && a.IdModulo == Entity.IdModuloFornitura).Count();
                        riga.NrTotaleRigheDichFornituraCompilate = Entity.RigheDichiarazioneFornitura.Where(a => a.IdRigaChiamante == riga.IdRiga && a.IdModulo == Entity.IdModuloFornitura && a.RigaCompilata).Count();
                    }
                }

                //Ho un id modulo campionatura, pertanto potrei avere un modulo campionatura semplificato
                if (Entity.IdModuloCampione > 0)
                {
                    if(!Entity.RigheDichiarazioneCampione.Where(a => a.IdRigaChiamante == riga.IdRiga).Any())
                    {
                        LeggiNrRigheDichiarazioniCampionatura(riga);
                    }
                    else
                    {
                        riga.NrTotaleRigheDichCampionatura = Entity.RigheDichiarazioneCampione.Where(a => a.IdRigaChiamante == riga.IdRiga && a.IdModulo == Entity.IdModuloCampione).Count();
                        riga.NrTotaleRigheDichCampionaturaCompilate = Entity.RigheDichiarazioneCampione.Where(a => a.IdRigaChiamante == riga.IdRiga && a.IdModulo == Entity.IdModuloCampione && a.RigaCompilata).Count();
                    }
                }

                //Calcolo la percentuale di avanzamento compilazione dichiarazioni
                riga.CalcolaPercAvanzamentoDichiarazioni(Entity.IdModuloFornitura > 0, Entity.IdModuloCampione > 0);
            }
        }

        /// <summary>
        /// Legge le info sul NrTotaleRigheDichFornitura
        /// </summary>
        /// <param name="riga"></param>
        private void LeggiNrRigheDichiarazioniFornitura(RigaRapportoCollaudo riga)
        {
            int idDichiarazione = 0;
            // Each call opens a new DataDB from the factory, so this runs once for every row that
            // needs it.
            DataDB db = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoChiamante", DataType.Int, TipoChiamanteDichiarazione.Test));
            parameters.Add(new DataParameter("IdChiamante", DataType.Int, Entity.IdRapporto));
            parameters.Add(new DataParameter("IdRigaChiamante", DataType.Int, riga.IdRiga));
            parameters.Add(new DataParameter("IdModulo", DataType.Int, Entity.IdModuloFornitura));

            // Only the first matching declaration header is used. Its rows are then counted for
            // this module, both in total and those flagged RigaCompilata.
            string query = "SELECT TOP 1 IdDichiarazione FROM QLTDichiarazioneTesta WHERE TipoChiamante = @TipoChiamante AND IdChiamante = @IdChiamante AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
            db.ExecuteRead(dataTable, query, parameters);

            if (dataTable.Rows.Count > 0)
            {
                idDichiarazione = dataTable.Rows[0].GetField<int>("IdDichiarazione");

                parameters = new DataParameters();
                parameters.Add(new DataParameter("IdDichiarazione", DataType.Int, idDichiarazione));
                parameters.Add(new DataParameter("IdRigaChiamante", DataType.Int, riga.IdRiga));

                query = "SELECT * FROM QLTDichiarazioneRighe WHERE IdDichiarazione = @IdDichiarazione AND IdRigaChiamante = @IdRigaChiamante";
                var righeDichiarazione = db.ExecuteRead<List<RigaDichiarazione>>(query, parameters);

                riga.NrTotaleRigheDichFornitura = righeDichiarazione.Where(a => a.IdModulo == Entity.IdModuloFornitura).Count();
                riga.NrTotaleRigheDichFornituraCompilate = righeDichiarazione.Where(a => a.IdModulo == Entity.IdModuloFornitura && a.RigaCompilata).Count();
            }

            //Fornitura non salvata - Per velocizzare non passo da una join fra entità modulo e righe modulo
            if (riga.NrTotaleRigheDichFornitura == 0)
            {
                // When no saved rows are found, a non-simplified module's own row count becomes
                // the expected total, and the compiled count stays as it was. A simplified module
                // leaves the total at 0.
                Modulo modulo = AlbeTorGestioneQualita.GetModulo(AlbeTor, Entity.IdModuloFornitura, Entity.LivelloIspezione);

                if (!modulo.Semplificato)
                {
                    riga.NrTotaleRigheDichFornitura = modulo.Righe.Count();
                }
            }
        }

        /// <summary>
        /// Legge le info sul NrTotaleRigheDichCampionatura
        /// </summary>
        /// <param name="riga"></param>
        private void LeggiNrRigheDichiarazioniCampionatura(RigaRapportoCollaudo riga)
        {
            int idDichiarazione = 0;
            DataDB db = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoChiamante", DataType.Int, TipoChiamanteDichiarazione.Test));
            parameters.Add(new DataParameter("IdChiamante", DataType.Int, Entity.IdRapporto));
            parameters.Add(new DataParameter("IdRigaChiamante", DataType.Int, riga.IdRiga));
            parameters.Add(new DataParameter("IdModulo", DataType.Int, Entity.IdModuloCampione));

            // Same lookup as for supply, but keyed on the sample module.
            string query = "SELECT TOP 1 IdDichiarazione FROM QLTDichiarazioneTesta WHERE TipoChiamante = @TipoChiamante AND IdChiamante = @IdChiamante AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
            db.ExecuteRead(dataTable, query, parameters);

            if (dataTable.Rows.Count > 0)
            {
                idDichiarazione = dataTable.Rows[0].GetField<int>("IdDichiarazione");

                parameters = new DataParameters();
                parameters.Add(new DataParameter("IdDichiarazione", DataType.Int, idDichiarazione));
                parameters.Add(new DataParameter("IdRigaChiamante", DataType.Int, riga.IdRiga));

                query = "SELECT * FROM QLTDichiarazioneRighe WHERE IdDichiarazione = @IdDichiarazione AND IdRigaChiamante = @IdRigaChiamante";
                var righeDichiarazione = db.ExecuteRead<List<RigaDichiarazione>>(query, parameters);

                riga.NrTotaleRigheDichCampionatura = righeDichiarazione.Where(a => a.IdModulo == Entity.IdModuloCampione).Count();
                riga.NrTotaleRigheDichCampionaturaCompilate = righeDichiarazione.Where(a => a.IdModulo == Entity.IdModuloCampione && a.RigaCompilata).Count();
            }

            //Campionatura non salvata - Per velocizzare non passo da una join fra entità modulo e righe modulo
            if (riga.NrTotaleRigheDichCampionatura == 0)
            {
                // The fallback here is the same as for supply, except that the total scales with
                // the row's samples.
                Modulo modulo = AlbeTorGestioneQualita.GetModulo(AlbeTor, Entity.IdModuloCampione, Entity.LivelloIspezione);

                if (!modulo.Semplificato)
                {
                    // For example, a module with 4 rows and a report row with 5 samples expects 20
                    // declaration rows.
                    riga.NrTotaleRigheDichCampionatura = (modulo.Righe.Count() * riga.NrTotaleCampioni);
                }
            }
        }
        #endregion
    }
}
