/*
 * Saves a prima nota card on top of the base card engine. Checks and preparation run after the
 * base steps. Update then totals, numbers and assigns the partita, saves, and stamps links from
 * the linked document's header, row and warehouse tables to analytic cost-centre and job movements
 * before writing prima nota. The two GenerateLinkedEntity methods add linked movement engines to
 * the caller's list and keep the prepared entities in fields; the link updates read those fields
 * and do nothing while they are null. Movements queued for deletion are unlinked from rows and
 * spese references, or become engines in Deleted state.
 */
using System;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    public partial class PrimaNotaEngine : CardEngineBase
    {
        #region virtual rimossi

        /// <summary>
        /// Base checks always run; the prima nota specific checks run only for cards being added,
        /// imported from web or repaired, so deleted and other states get the base checks alone.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            //Se disabilito il controllo in fase di update ->esegue solo al salvataggio
            var timerTemplateData = Logger.StartTime(null, mItemName);
            // This timer wraps only the base call, so framework time can be told apart from the
            // outer timer that spans the whole method.
            var timerFramework = Logger.StartTime("framework", mItemName);
            base.CheckUpdate(messageList);
            Logger.StopTime(timerFramework);
            if (Entity.EntityState == CardEntityState.Added ||
                Entity.EntityState == CardEntityState.ImportedFromWeb ||
                Entity.EntityState == CardEntityState.Repaired)
                CheckUpdatePrimaNota(messageList);
            Logger.StopTime(timerTemplateData);
        }

        /// <summary>
        /// The base deletion runs before the prima nota specific cleanup, both on the same db;
        /// primaryKeyValue is passed only to the base.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, Object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            DeletePreviousDataPrimaNota(db);
        }

        /// <summary>
        /// Base preparation runs before the prima nota specific preparation, with the same outer
        /// and framework timing split as CheckUpdate.
        /// </summary>
        protected override void PrepareUpdate()
        {
            //Se disabilito il controllo in fase di update ->esegue solo al salvataggio
            var timerTemplateData = Logger.StartTime(null, mItemName);
            var timerFramework = Logger.StartTime("framework", mItemName);
            base.PrepareUpdate();
            Logger.StopTime(timerFramework);
            PrepareUpdatePrimaNota();
            Logger.StopTime(timerTemplateData);
        }

        /// <summary>
        /// New, imported and repaired cards are totalled, numbered, saved by the base, then linked
        /// to analytic movements and written to prima nota. Deleted cards are removed and their
        /// distinta is refreshed. Any other state only goes through the base. Budget adjustments
        /// follow the switch for every state.
        /// </summary>
        protected override void Update(DataDB db)
        {
            var timerTemplateData = Logger.StartTime(null, mItemName);
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.ImportedFromWeb:
                case CardEntityState.Repaired:
                    // Totals are recalculated first. Then, if the card still needs a number,
                    // SetProssimoNumero draws the next one from db and the card takes it, all
                    // before the base save.
                    Entity.CalcolaTotali();

                    //Documento da numerare
                    if (Entity.NumerazioneDaAssegnare)
                    {
                        //Assegnazione numerazione
                        Entity.AssegnaInformazioniNumerazione(SetProssimoNumero(db), false);
                    }

                    // The partita is kept before it may be cleared. Rows marked "Da Assegnare"
                    // receive this value, and UpdatePrimaNota gets it too. Example: Partita "P1"
                    // on a PerDocCollegato card leaves the header empty while those rows become
                    // "P1".
                    string partitaTemp = Entity.Partita;
                    // Only PerDocCollegato cards lose the header partita; other types keep it
                    // unchanged.
                    if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.PerDocCollegato)
                        Entity.Partita = string.Empty;

                    //Setto la partita anche su quei movimenti che hanno la partita a "Da Assegnare"
                    foreach (PrimaNotaRigaContabileBase item in Entity.GetRigheContabili().Where(a => a.Partita == "Da Assegnare"))
                    {
                        // Only rows whose partita is exactly the text "Da Assegnare" change; rows
                        // with any other partita, including an empty one, stay as they are.
                        item.Partita = partitaTemp;
                    }

                    // Valorizzo i campi clienteLink e depositoLink
                    UpdateLinkedId();
                    
                    var timerFramework = Logger.StartTime("framework", mItemName);
                    // The base save comes after totals, numbering, partita and linked ids are set
                    // on the entity, and before the analytic link updates and prima nota writes,
                    // all on the same db.
                    base.Update(db);
                    Logger.StopTime(timerFramework);

                    // Both branches refresh the spese references. They differ in whether the
                    // linked document's header gets the detailed cost-centre link or its rows get
                    // per-row cost-centre links.
                    if (Entity.DettagliCdc)
                    {
                        // Aggiorno LinkMovimentoANACdcDett
                        AggiornaLinkMovimentoANACdcDettagliDocCollegato(db);
                        // Aggiorno LinkMovimentiANACdcSpeseDocCollegato
                        AggiornaLinkMovimentiANACdcSpeseDocCollegato(db);
                    }
                    else
                    {
                        //Aggiorno LinkMovimentiANACdc
                        AggiornaLinkMovimentiANACdcDocCollegato(db);
                        // Aggiorno LinkMovimentiANACdcSpeseDocCollegato
                        AggiornaLinkMovimentiANACdcSpeseDocCollegato(db);
                    }

                    // Aggiorno LinkMovimentiANACommesseDocCollegato - solo il campo collegamento
                    AggiornaLinkMovimentoANAComDocCollegato(db);
                    // Aggiorno LinkMovimentiANACommesseMagCollegato
                    AggiornaLinkMovimentoANAComMagCollegato(db);

                    // Scritture in PN
                    UpdatePrimaNota(db, partitaTemp);

                    // Se documento di Effetto da distinta, aggiorno la distinta
                    if (Entity.OldTipoDocumento == TipologiaDocumento.DistintaEffetti &&
                        Entity.TipoDocumento == TipologiaDocumento.Effetti &&
                        Entity.ScadenzeChiusura.Count() > 0)
                    {
                        // Only an effect that was previously a distinta effetti document and has
                        // at least one closing schedule refreshes a distinta, and only the first
                        // schedule's. Example: schedules from distinte 7, 7 and 9 refresh 7 alone.
                        AggiornaDatiDistinta(db, Entity.ScadenzeChiusura.FirstOrDefault().IdDistinta, true);
                    }

                    //Aggiorna tabella parcella
                    if (Entity.GetDatiParcelle() != null)
                        if (Entity.TipoDocumentoCollegato == TipologiaDocumento.Fattura &&
                            Entity.IdDocumentoCollegato != 0)
                        {
                            // The parcella id is written onto the PASDocTeste header of the linked
                            // document, only when the card has parcella data and is linked to a
                            // nonzero Fattura.
                            var param = new DataParameters();
                            param.Add(new DataParameter("IdParcella", DataType.Int, Entity.GetDatiParcelle().IdParcella));
                            param.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumentoCollegato));
                            param.Add(new DataParameter("TipoDOcumento", DataType.Int, Entity.TipoDocumentoCollegato));
                            db.ExecuteCommand("UPDATE PASDocTeste " +
                                              "SET IdParcella = @idParcella " +
                                              "WHERE IdDoc = @IdDocumento AND TipoDocumento = @TipoDocumento ", param);
                        }
                    break;
                case CardEntityState.Deleted:
                    // On deletion the base removes the card first.
                    base.Update(db);

                    // Stays 0 when there are no closing schedules; otherwise it takes the first
                    // schedule's distinta.
                    Int32 idDistinta = 0;
                    if (Entity.ScadenzeChiusura.Count() > 0)
                    {
                        idDistinta = Entity.ScadenzeChiusura.FirstOrDefault().IdDistinta;
                    }
                    // Called even with idDistinta 0; false marks the deletion path, where the save
                    // path above passes true.
                    AggiornaDatiDistinta(db, idDistinta, false);
                    break;
                default:
                    // Other states get no numbering, links or prima nota writes.
                    base.Update(db);
                    break;
            }

            // Runs for every state, deleted included, when the budget module is licensed and the
            // card does not disable it. Old adjustment movements of this card are deleted first;
            // new ones are generated only when some rettifica is positive. Example: rettifiche 0
            // and -5 lead to deletion only.
            if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico) && !Entity.DisabilitaControlloBDGEconomico)
            {
                // The default adjustment type from these parameters is used only when generating.
                ParametriBDGEconomico parametri = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);
                BudgetEconomicoDataLayer budgetEconomicoDAL = CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");
                budgetEconomicoDAL.DeleteMovimentiRettifica(Entity, db);
                if (Entity.RettificheBDGEconomico.Any(p => p.Rettifica > 0))
                    budgetEconomicoDAL.GeneraRettificheBDGEconomico(Entity.RettificheBDGEconomico, Entity, parametri.TipoRettificaDefault, db);
            }
            Logger.StopTime(timerTemplateData);
        }

        #endregion

        #region Private

        /// <summary>
        /// Writes the linked job movement id onto the warehouse header matching both the linked
        /// document id and its type. Nothing is written if analitica is off, the linked type is
        /// Documento, the linked id is 0, or GenerateLinkedEntity_Commesse prepared no movement.
        /// </summary>
        private void AggiornaLinkMovimentoANAComMagCollegato(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && Entity.TipoDocumentoCollegato != TipologiaDocumento.Documento
                && Entity.IdDocumentoCollegato != 0 &&
                mMovimentoAnaliticoComCollegatoEntity != null)
            {
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("@idDoc", DataType.Int, Entity.IdDocumentoCollegato));
                parameters.Add(new DataParameter("@TipoDocumentoCollegato", DataType.Int, Entity.TipoDocumentoCollegato));
                // The value written is the prepared linked entity's IdDocumento, not an id from
                // the card itself.
                parameters.Add(new DataParameter("@idMovCommessa", DataType.Int, mMovimentoAnaliticoComCollegatoEntity.IdDocumento));

                StringBuilder sb = new StringBuilder();
                sb.Append("UPDATE MAGMovTeste ");
                sb.Append("SET LinkMovimentoANACommesse = @idMovCommessa WHERE IdDoc = @idDoc and TipoDocumento = @TipoDocumentoCollegato ");

                db.ExecuteCommand(sb.ToString(), parameters);
            }
        }

        /// <summary>
        /// Links rows of the linked document to cost-centre movements. ATTDocRighe is used for
        /// DDTEmesso and the NotaCredito variants, and PASDocRighe for DDTRicevuto, NotaDiCredito
        /// and the invoice types. Any other type returns without writing.
        /// </summary>
        private void AggiornaLinkMovimentiANACdcDocCollegato(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                DataParameters parameters = new DataParameters();
                StringBuilder sb = new StringBuilder();
                string update = null;
                switch (Entity.TipoDocumentoCollegato)
                {
                    case TipologiaDocumento.DDTEmesso:
                    case TipologiaDocumento.NotaCreditoSconto:
                    case TipologiaDocumento.NotaCreditoSpese:
                    case TipologiaDocumento.NotaCreditoRitenuta:
                    case TipologiaDocumento.NotaCreditoDaUtilizzare:
                    case TipologiaDocumento.NotaCreditoNonUtilizzata:
                    case TipologiaDocumento.NotaCreditoStraordinaria:
                    case TipologiaDocumento.NotaCreditoValoreEconomico:
                    case TipologiaDocumento.NotaCreditoEsposizioneFinanziaria:
                        update = "UPDATE ATTDocRighe ";
                        break;
                    case TipologiaDocumento.DDTRicevuto:
                    case TipologiaDocumento.NotaDiCredito:
                    case TipologiaDocumento.FatturaDiAcconto:
                    case TipologiaDocumento.FatturaRicevuta:
                    case TipologiaDocumento.FatturaAccompagnatoria:
                    case TipologiaDocumento.FatturaRegolare:
                    case TipologiaDocumento.FatturaStraordinaria:
                        update = "UPDATE PASDocRighe ";
                        break;
                    default:
                        return;
                }

                // As a linked engine, each prepared movement with row ids gets its own UPDATE
                // pointing just those rows at it. Movements without row ids are skipped, and
                // nothing runs while the collection is null.
                if (base.LinkedEngine)
                {
                    if (mMovimentiAnaliticiCdcCollegatiEntity != null)
                    {
                        foreach (MovimentiCentriDiCostoCollegatiEntity mov in mMovimentiAnaliticiCdcCollegatiEntity.Where(m => m.IdRigheDoc != null))
                        {
                            parameters = new DataParameters();
                            parameters.Add(new DataParameter("@idDoc", DataType.Int, Entity.IdDocumentoCollegato));
                            parameters.Add(new DataParameter("@idMovCdc", DataType.Int, mov.IdDocumento));

                            // The builder is reused across iterations; without clearing, each
                            // statement would carry the text of the previous ones.
                            sb.Clear();

                            sb.Append(update);
                            sb.Append("SET LinkMovimentoANACdc = @idMovCdc ");
                            // Row ids are joined into the IN list as text. Example: rows 3 and 8
                            // with movement 50 give "IdRiga IN (3, 8)" and @idMovCdc = 50.
                            sb.AppendFormat("WHERE IdDoc = @idDoc AND IdRiga IN ({0}) ", string.Join(", ", mov.IdRigheDoc));

                            db.ExecuteCommand(sb.ToString(), parameters);
                        }
                    }
                }
                else
                {
                    // Outside a linked engine, one statement resets to 0 every row link pointing
                    // at a movement queued for deletion; with an empty queue nothing runs.
                    // Example: a queue of 12 and 15 clears rows linked to either.
                    if (Entity.MovimentiAnaliticiCDCDaCancellare.Count() > 0)
                    {
                        parameters.Add(new DataParameter("@idDoc", DataType.Int, Entity.IdDocumentoCollegato));

                        sb.Append(update);
                        sb.Append("SET LinkMovimentoANACdc = 0 ");
                        sb.AppendFormat("WHERE IdDoc = @idDoc AND LinkMovimentoANACdc IN ({0}) ", string.Join(", ", Entity.MovimentiAnaliticiCDCDaCancellare));
                        db.ExecuteCommand(sb.ToString(), parameters);
                    }
                }
            }
        }

        /// <summary>
        /// Marks with -1 each spese cost-centre reference that points at a queued movement. It then
        /// writes the references for this card's own document id and type.
        /// </summary>
        private void AggiornaLinkMovimentiANACdcSpeseDocCollegato(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                foreach (int idMov in Entity.MovimentiAnaliticiCDCDaCancellare)
                {
                    // The fields are checked in this order and the first match wins, so each
                    // queued id clears at most one field. Example: id 40 equal to both the Acc and
                    // Bolli links sets only Acc to -1.
                    if (idMov == Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseAccCdc)
                        Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseAccCdc = -1;
                    else if (idMov == Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseBolliCdc)
                        Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseBolliCdc = -1;
                    else if (idMov == Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseImballoCdc)
                        Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseImballoCdc = -1;
                    else if (idMov == Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseIncassoCdc)
                        Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseIncassoCdc = -1;
                    else if (idMov == Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseSpedCdc)
                        Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseSpedCdc = -1;
                    else if (idMov == Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseVarieCdc)
                        Entity.RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseVarieCdc = -1;
                }
                // Runs whenever analitica is licensed, even with an empty queue, so references are
                // written on every save of a new, imported or repaired card.
                MovimentiAnaliticiCDCDAL.UpdateRiferimentiSpese(Entity.IdDocumento, Entity.TipoDocumento, mMovimentiAnaliticiCdcCollegatiEntity, Entity.RiferimentoLinkMovSpeseCdcEntity, db);
            }
        }

        /// <summary>
        /// Writes the linked job movement id onto the linked document's header: ATTDocTeste for
        /// DDTEmesso and the NotaCredito variants, PASDocTeste for every other type. Unlike the row
        /// update, unlisted types are not skipped, and the match is on IdDoc alone.
        /// </summary>
        private void AggiornaLinkMovimentoANAComDocCollegato(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && Entity.TipoDocumentoCollegato != TipologiaDocumento.Documento
                && Entity.IdDocumentoCollegato != 0 &&
                mMovimentoAnaliticoComCollegatoEntity != null)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@idDoc", DataType.Int, Entity.IdDocumentoCollegato));
                parameters.Add(new DataParameter("@idMovCommessa", DataType.Int, mMovimentoAnaliticoComCollegatoEntity.IdDocumento));

                var sb = new StringBuilder();

                switch (Entity.TipoDocumentoCollegato)
                {
                    case TipologiaDocumento.DDTEmesso:
                    case TipologiaDocumento.NotaCreditoSconto:
                    case TipologiaDocumento.NotaCreditoSpese:
                    case TipologiaDocumento.NotaCreditoRitenuta:
                    case TipologiaDocumento.NotaCreditoDaUtilizzare:
                    case TipologiaDocumento.NotaCreditoNonUtilizzata:
                    case TipologiaDocumento.NotaCreditoStraordinaria:
                    case TipologiaDocumento.NotaCreditoValoreEconomico:
                    case TipologiaDocumento.NotaCreditoEsposizioneFinanziaria:
                        sb.Append("UPDATE ATTDocTeste ");
                        break;
                    default:
                        sb.Append("UPDATE PASDocTeste ");
                        break;
                }

                sb.Append("SET LinkMovimentoANACommesse = @idMovCommessa WHERE IdDoc = @idDoc");

                db.ExecuteCommand(sb.ToString(), parameters);
            }
        }

        /// <summary>
        /// Same header update as the job version, but it stores the detailed cost-centre movement
        /// id in LinkMovimentoANACdc. It needs the entity kept by
        /// GenerateLinkedEntity_CentriDiCostoDettagliati, or nothing is written.
        /// </summary>
        private void AggiornaLinkMovimentoANACdcDettagliDocCollegato(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && Entity.TipoDocumentoCollegato != TipologiaDocumento.Documento
                && Entity.IdDocumentoCollegato != 0 &&
                mMovimentoAnaliticoCdcDettagliCollegatoEntity != null)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@idDoc", DataType.Int, Entity.IdDocumentoCollegato));
                parameters.Add(new DataParameter("@idMovCdc", DataType.Int, mMovimentoAnaliticoCdcDettagliCollegatoEntity.IdDocumento));

                var sb = new StringBuilder();

                switch (Entity.TipoDocumentoCollegato)
                {
                    case TipologiaDocumento.DDTEmesso:
                    case TipologiaDocumento.NotaCreditoSconto:
                    case TipologiaDocumento.NotaCreditoSpese:
                    case TipologiaDocumento.NotaCreditoRitenuta:
                    case TipologiaDocumento.NotaCreditoDaUtilizzare:
                    case TipologiaDocumento.NotaCreditoNonUtilizzata:
                    case TipologiaDocumento.NotaCreditoStraordinaria:
                    case TipologiaDocumento.NotaCreditoValoreEconomico:
                    case TipologiaDocumento.NotaCreditoEsposizioneFinanziaria:
                        sb.Append("UPDATE ATTDocTeste ");
                        break;
                    default:
                        sb.Append("UPDATE PASDocTeste ");
                        break;
                }

                sb.Append("SET LinkMovimentoANACdc = @idMovCdc WHERE IdDoc = @idDoc");

                db.ExecuteCommand(sb.ToString(), parameters);
            }
        }

        /// <summary>
        /// With analitica licensed and a card not being deleted, a job movement with at least one
        /// non-deleted row is read, filled from the card and kept in
        /// mMovimentoAnaliticoComCollegatoEntity for the link updates. Its engine is added to list.
        /// If generation is off or every row is deleted, the movement's id is queued for deletion
        /// instead.
        /// </summary>
        private void GenerateLinkedEntity_Commesse(List<CardEngineBase> list)
        {
            var timerTemplateData = Logger.StartTime(null, mItemName);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)
                && Entity.EntityState != CardEntityState.Deleted)
            {
                if (Entity.GetMovimentoAnaliticoCom() != null)
                {
                    if (Entity.GeneraMovimentoCommessa)
                    {
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.State != EntityState.Deleted) > 0)
                        {
                            //Creo la collegata di Movimento Commesse
                            MovimentiCommesseCollegatiEngine engineCollegato = CreateEngine<MovimentiCommesseCollegatiEngine>("MovCommesseCollegati");
                            engineCollegato.LinkedEngineName = "Movimento Analitico per Commessa collegato al Documento Corrente";

                            MovimentoCommessaCollegatoEntity entityCollegata = null;
                            // An id above 0 rereads the existing movement with
                            // ExecuteReadRegenerate; 0 or less reads a new one with ExecuteRead.
                            if (Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa > 0)
                            {
                                entityCollegata = engineCollegato.ExecuteReadRegenerate<MovimentoCommessaCollegatoEntity>(Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa);
                            }
                            else
                            {
                                entityCollegata = engineCollegato.ExecuteRead<MovimentoCommessaCollegatoEntity>();
                            }
                            //Prepare entityCollegata in base a Entity
                            MovimentiAnaliticiComDAL.Prepare_PrimaNota(Entity, entityCollegata);

                            mMovimentoAnaliticoComCollegatoEntity = entityCollegata;
                            list.Add(engineCollegato);
                        }
                        else
                        {
                            // Example: generation is on but both rows are in Deleted state, so the
                            // count is 0 and the movement id, say 21, is queued for deletion.
                            Entity.IdMovCommessaDaCancellare = Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa;
                        }
                    }
                    else
                    {
                        Entity.IdMovCommessaDaCancellare = Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa;
                    }
                }

                //Sto cancellando il movimento di analitica quindi devo cancellarlo anche sulla collegata
                if (Entity.IdMovCommessaDaCancellare > 0)
                {
                    // A queued id above 0 gets its own engine whose movement is read and set to
                    // Deleted, so its removal goes through the same list. The check runs even
                    // after an engine was added above, so an id queued earlier on the card is
                    // still deleted. An id of 0 adds nothing.
                    MovimentiCommesseCollegatiEngine engineCollegato = CreateEngine<MovimentiCommesseCollegatiEngine>("MovCommesseCollegati");
                    MovimentoCommessaCollegatoEntity entityCollegata = engineCollegato.ExecuteReadRegenerate<MovimentoCommessaCollegatoEntity>(Entity.IdMovCommessaDaCancellare);
                    entityCollegata.EntityState = CardEntityState.Deleted;
                    list.Add(engineCollegato);
                }
            }
            Logger.StopTime(timerTemplateData);
        }

        /// <summary>
        /// Same pattern as GenerateLinkedEntity_Commesse, for detailed cost-centre movements keyed
        /// on IdMovCDC. The prepared entity is kept in
        /// mMovimentoAnaliticoCdcDettagliCollegatoEntity for the header link update. Unlike the job
        /// version, this method is not timed.
        /// </summary>
        private void GenerateLinkedEntity_CentriDiCostoDettagliati(List<CardEngineBase> list)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)
                && Entity.EntityState != CardEntityState.Deleted)
            {
                if (Entity.GetMovimentoAnaliticoCdc() != null)
                {
                    if (Entity.GeneraMovimentoCentroDiCosto)
                    {
                        if (Entity.GetMovimentoAnaliticoCdc().Righe.Count(r => r.State != EntityState.Deleted) > 0)
                        {
                            //Creo la collegata di Movimento Centri di Costo
                            MovimentiCentriDiCostoCollegatiEngine engineCollegato = CreateEngine<MovimentiCentriDiCostoCollegatiEngine>("MovCdcCollegatiDettagli");
                            engineCollegato.LinkedEngineName = "Movimento Analitico per Centro di Costo a dettagli collegato al Documento Corrente";

                            MovimentiCentriDiCostoCollegatiEntity entityCollegata = null;
                            // An id above 0 rereads the existing movement; otherwise a new one is
                            // read.
                            if (Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC > 0)
                            {
                                entityCollegata = engineCollegato.ExecuteReadRegenerate<MovimentiCentriDiCostoCollegatiEntity>(Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC);
                            }
                            else
                            {
                                entityCollegata = engineCollegato.ExecuteRead<MovimentiCentriDiCostoCollegatiEntity>();
                            }
                            //Prepare entityCollegata in base a Entity
                            MovimentoAnaliticoCdcDettagliDAL.Prepare_PrimaNota(Entity, entityCollegata);

                            mMovimentoAnaliticoCdcDettagliCollegatoEntity = entityCollegata;
                            list.Add(engineCollegato);
                        }
                        else
                        {
                            Entity.IdMovCdcDettagliDaCancellare = Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC;
                        }
                    }
                    else
                    {
                        Entity.IdMovCdcDettagliDaCancellare = Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC;
                    }

                }

                //Sto cancellando il movimento di analitica quindi devo cancellarlo anche sulla collegata
                if (Entity.IdMovCdcDettagliDaCancellare > 0)
                {
                    // The queued id may come from above or from earlier on the card; its movement
                    // is read and set to Deleted in its own engine.
                    MovimentiCentriDiCostoCollegatiEngine engineCollegato = CreateEngine<MovimentiCentriDiCostoCollegatiEngine>("MovCdcCollegatiDettagli");
                    MovimentiCentriDiCostoCollegatiEntity entityCollegata = engineCollegato.ExecuteReadRegenerate<MovimentiCentriDiCostoCollegatiEntity>(Entity.IdMovCdcDettagliDaCancellare);
                    entityCollegata.EntityState = CardEntityState.Deleted;
                    list.Add(engineCollegato);
                }
            }
        }

        #endregion

    }
}
