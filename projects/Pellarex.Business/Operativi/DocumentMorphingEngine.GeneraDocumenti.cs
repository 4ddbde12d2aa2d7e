/*
 * Turns source documents into destination documents in two phases that share state on Entity.
 * EseguiSimulazione fills, criterion by criterion, a temporary master/slave pair linked by
 * IdDocRelationInfo: one master row per future document and its line rows in the slave. It also
 * fills a link table of the source documents. GeneraDocumenti reads that pair back, compiles one
 * destination document per IdDocRelationInfo from clones of a source entity and a destination
 * model, and hands it to ElaboraDocumento, which in this class only runs the entity checks.
 * SalvaDocumento saves one document in a transaction, records it as created and deletes its group
 * from the simulation, so the simulation must exist before either of the later phases runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

using Pellarex.Enum;
using Pellarex.Acquisti;
using Pellarex.Entity;
using Pellarex.Servizi;

namespace Pellarex.Operativi
{
    public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
    {
        /// <summary>
        /// Builds the empty temporary pair for the simulation: the master layout comes from
        /// CreaStrutturaMaster, and the slave is a SELECT ... INTO whose WHERE 0 = 1 copies only
        /// the column structure. The two tables are related on IdDocRelationInfo of type Int.
        /// </summary>
        protected virtual TempTable1N CreaTempTable1NSimulazione<TM, TS>(List<CriterioTrasformazioneInfo> criteriTrasformazione)
            where TM : TestaSimulazioneDocumento, new()
            where TS : RigaSimulazioneDocumento, new()
        {
            StringBuilder sqlMaster = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();

            // Recupero dei campi per la Master
            sqlMaster = CreaStrutturaMaster(criteriTrasformazione);

            // Recupero dei campi per la Slave
            sqlSlave.Clear();
            // Columns written as CAST(0 As Int) take no value from the source tables; the cast
            // only fixes their SQL type in the new empty table so that rows inserted later fit it.
            sqlSlave.Append("SELECT CAST(0 As Int) As IdRigaElaborazione, R.IdDoc, R.IdRiga, NrRiga, CAST(0 As Int) As IdDocRelationInfo, TipoRiga, R.CodArt, R.Descrizione, CodDep As Deposito, CodCausale ");

            // Packing lists get a second deposit and causale column, created from the same source
            // columns as the first pair.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.PackingList)
                sqlSlave.Append(", CodDep As Deposito2, CodCausale AS  CodCausale2 ");



            // Each fragment here starts with a comma because the previous fragment ends without
            // one; keep that pattern when adding columns, or the SELECT list breaks.
            sqlSlave.Append(",CodUnMis, Qta, ValoreUnitario,");

            // This fragment ends with a trailing comma and the next one starts without one, the
            // reverse of the surrounding fragments.
            sqlSlave.Append("R.PercSconto1, R.PercSconto2, R.PercSconto3, R.PercSconto4, R.ScontoAValore, Imponibile, Imposta, Totale, R.NrColli, R.PesoNetto, R.PesoLordo, R.Cubaggio, DataPresConsegnaRichiesta As DataPresuntaConsegna, CAST(0 As Int) AS IdRigaLinkDoc, R.ChiudiRigaLinkDoc, ");
            sqlSlave.Append("CAST(0 As Bit) As RigaAccorpata, CAST(0 as Decimal) as ImportoSconto, ");
            sqlSlave.Append("NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti ");

            // Integer placeholder columns for manual cost-centre and project analytic movements,
            // typed as INT so they can hold ids later.
            sqlSlave.Append(", CAST(0 AS INT) AS IdMovCdcManuale, CAST(0 AS INT) AS IdMovComManuale, CAST(0 AS INT) AS IdMovCdcDettagliManuale ");

            // Project and sub-project columns exist only for three cases: supplier order to
            // customer order, any customer work-order origin, and supplier work order to packing
            // list. For example, a supplier work order turned into a customer order gets no
            // project columns.
            if ((Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineDaCliente) ||
                (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDiLavoroAClienti || (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDiLavoroAFornitori && Entity.TipoDocumentoDestinazione == TipologiaDocumento.PackingList)))
            {
                sqlSlave.Append(", CodCommessa, CodSottocommessa ");
            }

            // QtaNonFatturata is the last column before the INTO clause, so new columns must be
            // appended above this line.
            sqlSlave.Append(", R.QtaNonFatturata ");        

            // The INTO target is the placeholder text, not a real table name; {R} and {D} below
            // are separate tokens that are replaced in this method.
            sqlSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSlave.Append("FROM {R} R ");
            // The detail table joins only detail number 1 of each line, and it is a LEFT JOIN, so
            // lines without details still appear in the structure.
            sqlSlave.Append("LEFT JOIN {D} D ON R.IdDoc = D.IdDoc AND R.IdRiga = D.IdRiga AND D.NrDettaglio = 1 ");
            sqlSlave.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");

            // No row can satisfy this condition, so the statement creates the table and copies
            // nothing.
            sqlSlave.Append("WHERE 0 = 1 ");

           
            // Origins of the active-cycle or service family read the ATT line and detail tables;
            // every other family reads the PAS ones. The same rule is applied again when acconto
            // totals are summed in CompilaTestaDestinazione.
            sqlSlave.Replace("{R}", (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.Servizio) ? "ATTDocRighe" : "PASDocRighe");
            sqlSlave.Replace("{D}", (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.Servizio) ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");

            // Neither query has parameters, so one empty parameter set serves both master and
            // slave.
            DataParameters dPar = new DataParameters();

            return CreateTempTable1N<TM, TS>("Simulazione", sqlMaster.ToString(), dPar, sqlSlave.ToString(), dPar, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int), true);
        }

        /// <summary>
        /// Fills the simulation: for each criterion it inserts the master rows, reads the lines
        /// that match the same filter and inserts them into the slave and the link table. The
        /// filled tables are then put on the result and on Entity, where GeneraDocumenti and
        /// CompilaTestaDestinazione read them.
        /// </summary>
        protected void EseguiSimulazione<TM, TS, I, R>(ResultEntity resultEntity, List<CriterioTrasformazioneInfo> criteriTrasformazione)
           where TM : TestaSimulazioneDocumento, new()
           where TS : RigaSimulazioneDocumento, new()
           where I : Impostazioni, new()
           where R : RigaDocumentoOperativo, new()            
        {
            // The result is kept in the field so that the messages and data added further down end
            // up on the caller's ResultEntity.
            mResult = resultEntity;

            DataDBFactory.DBCreate();
            StringBuilder sqlB = new StringBuilder();
            // ------------------------------------
            // Creazione testo SQL per la Master
            // ------------------------------------

            TempTable1N dbTable1N;
            TempTable tableT;
            DataTable dt = new DataTable();
            // Creo il template del 1 a N
            dbTable1N = CreaTempTable1NSimulazione<TM, TS>(criteriTrasformazione);

            // Link table between groups and source documents; CompilaTestaDestinazione reads it
            // through Entity.TabelleLinkEvasioneDocumenti to sum the acconto, abbuono and
            // contrassegno values.
            TempTable dbTableT = CreaTemporaneoEvasioneDocumenti();

            // Line rows are written into the slave of the template built above.
            tableT = dbTable1N.Slave;

            // Both counters are passed by ref and are not reset inside the loop, so each criterion
            // continues from the values the previous criterion left rather than restarting.
            int i = 1;
            int idDocRelationInfo = 0;

            // ------------------------------------
            // Costruisco la master
            // ------------------------------------
            foreach (CriterioTrasformazioneInfo criterioTrasformazione in criteriTrasformazione)
            {
                // Cleared for each criterion; LeggiCriteriTraformazione fills all three by ref
                // from the criterion's filter.
                string where = string.Empty;
                string join = string.Empty;
                string sel = string.Empty;

                LeggiCriteriTraformazione(criterioTrasformazione.Criterio, ref sel, ref where, ref join);
                // Master rows are inserted before the lines are read, and both steps use the same
                // where and join, so lines and headers come from the same selection.
                InserisciRigheMaster(sel, where, join, dbTable1N.Master.TableName, criterioTrasformazione.TipoDocumentoDestinazione, ref idDocRelationInfo);

                dt = LeggiRigheDaInserire(where, join, criterioTrasformazione.TipoDocumentoDestinazione);

               
                InserisciRigheSlave<I, R>(tableT, dt, dbTableT, ref i, criterioTrasformazione.TipoDocumentoDestinazione);
            }

            // Both temporary tables are refreshed once after every criterion has been processed,
            // before the emptiness check below reads the master.
            Refresh(dbTable1N);
            Refresh(dbTableT);

            // With no master row, an error is reported and the state goes back to "Selezione"; the
            // empty tables are still added to the result and stored on Entity below.
            if (dbTable1N.Master.IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non sono presenti righe da elaborare.", -1, MessageType.Error));
                mResult.Data.Add("CurrentState", "Selezione");
            }

            mResult.Data.Add(dbTable1N);
            mResult.Data.Add(dbTableT);
            mResult.Data.Add("ListaFormatInfo", Entity.ListaFormatInfo);
            // Stored on Entity so that the generation phase and CompilaTestaDestinazione find the
            // same tables.
            Entity.Simulazione = dbTable1N;
            Entity.TabelleLinkEvasioneDocumenti = dbTableT;
        }

        /// <summary>
        /// In control-list mode only the negative control list is returned; otherwise both the
        /// positive and the negative outcome are returned. Each table is refreshed before it is
        /// added, and a null table is skipped.
        /// </summary>
        protected void GeneraEsito(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity)
        {
            if (Entity.ListaControllo)
            {
                if (documentMorphingEntity.ListaControlloNegativo != null)
                {
                    Refresh(documentMorphingEntity.ListaControlloNegativo);
                    resultEntity.Data.Add(documentMorphingEntity.ListaControlloNegativo);
                }
            }
            else
            {
                if (documentMorphingEntity.EsitoPositivo != null)
                {
                    Refresh(documentMorphingEntity.EsitoPositivo);
                    resultEntity.Data.Add(documentMorphingEntity.EsitoPositivo);
                }

                if (documentMorphingEntity.EsitoNegativo != null)
                {
                    Refresh(documentMorphingEntity.EsitoNegativo);
                    resultEntity.Data.Add(documentMorphingEntity.EsitoNegativo);
                }

            }
        }

        /// <summary>
        /// Generates the destination documents of the simulation, one per IdDocRelationInfo,
        /// criterion by criterion: header, footer and lines are compiled from the source
        /// documents, then ElaboraDocumento checks and saves each one. At the end the outcome is
        /// returned and the consolidated rows leave the selections.
        /// </summary>
        /// <typeparam name="O">entity of the source documents</typeparam>
        /// <typeparam name="T">entity of the destination documents</typeparam>
        /// <typeparam name="R">line of the destination documents</typeparam>
        /// <typeparam name="C">footer of the documents</typeparam>
        /// <typeparam name="E">engine of the destination documents</typeparam>
        protected void GeneraDocumenti<O, T, R, C, E>(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<CriterioTrasformazioneInfo> criteriTrasformazione)
            where O : DocumentoOperativoEntity, new()
            where T : DocumentoOperativoEntity, new()
            where R : RigaDocumentoOperativo, new()
            where C : CodaDocumentoOperativo, new()
            where E : DocumentoOperativoEngine
        {
            DocumentoOperativoEngine engineDocDestinazione = null; //engine documento destinazione
            DocumentoOperativoEntity testaDestinazioneEntity = null; //entity documento destinazione
            DocumentoOperativoEntity testaDestinazioneModello = null; //entity documento destinazione di partenza
            DocumentoOperativoEntity testaSorgenteEntityCloned = null; //entity documento sorgente clonata
            DocumentoOperativoEntity testaSorgenteEntity = null; //entity documento sorgente

            // Collects the processing-row ids of saved documents across all criteria;
            // ElaboraDocumento receives it for each document, and CancellaRefresh uses it at the
            // end.
            List<int> righeConsolidate = new List<int>(); //righe elaborate dei documenti salvati

            // With the project analytics licence, the maps and data layers used for analytic
            // movements are recreated on every call, so nothing from an earlier generation is
            // carried into this one.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                mIdDocToMovCdc = new Dictionary<int, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>>();
                mMovimentiAnaliticiCDCDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
                mIdDocToMovCom = new Dictionary<int, MovimentoAnaliticoCom>();
                mMovimentiAnaliticiComDataLayer = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                mRigheSpeseCommessa = new Dictionary<int, List<RigaMovimentoAnaliticoComCollegatoEntity>>();
                mIdDocToMovCdcDettagli = new Dictionary<int, MovimentoAnaliticoCdc>();
                mMovimentiAnaliticiCdcDettagliDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
                mRigheSpeseCdcDettagli = new Dictionary<int, List<RigaMovimentoAnaliticoCdcCollegatoEntity>>();
            }

            // Each criterion reads only the simulation groups of its own destination type, through
            // its own database object and table.
            foreach (CriterioTrasformazioneInfo crit in criteriTrasformazione)
            {
                DataDB dtb = DataDBFactory.DBCreate();
                DataTable dt = new DataTable();
                StringBuilder sb = new StringBuilder();
                // The master row gives IdDocRelationInfo, ClasseNumerazione, IdAnagraficaInput,
                // DataDocumentoInput and the counterpart name, which CreaStrutturaMaster calls
                // RagioneSociale or, for some origins, RagioneSocialeFornitore.
                sb.AppendFormat("SELECT {0}.IdDoc, {1}.* ", documentMorphingEntity.Simulazione.Slave.TableName, documentMorphingEntity.Simulazione.Master.TableName);
                sb.AppendFormat("FROM {0} ", documentMorphingEntity.Simulazione.Slave.TableName);
                sb.AppendFormat("INNER JOIN {0} ON {1}.IdDocRelationInfo = {0}.IdDocRelationInfo ", documentMorphingEntity.Simulazione.Master.TableName, documentMorphingEntity.Simulazione.Slave.TableName);
                // The join gives one row per slave line, with the master columns repeated on each;
                // the filter keeps the groups whose master row has this criterion's destination
                // type.
                sb.AppendFormat("WHERE {0}.TipoDocumento = @TipoDocumento ", documentMorphingEntity.Simulazione.Master.TableName);
                sb.AppendFormat("ORDER BY {0}.IdDocRelationInfo ", documentMorphingEntity.Simulazione.Master.TableName);

                dtb.ExecuteRead(dt, sb.ToString(), new DataParameter("@TipoDocumento", DataType.Int, (int)crit.TipoDocumentoDestinazione));

                // A criterion with no rows creates no engines and produces no documents.
                if (dt.Rows.Count > 0)
                {
                    // Both engines are created from the item name of the document type: the
                    // destination engine from the criterion and the source engine from the
                    // morphing entity's origin.
                    engineDocDestinazione = CreateEngine<E>(Pellarex.Common.ItemName.GetItemName(crit.TipoDocumentoDestinazione));
                    var engineSorgente = CreateEngine<DocumentoOperativoEngine>(Pellarex.Common.ItemName.GetItemName(documentMorphingEntity.TipoDocumentoOrigine));

                    int iddocCurr = 0;     //iddoc di raggruppamento attuale
                    // The counterpart column is chosen once per criterion from the columns the
                    // master structure actually has.
                    string colonnaRagioneSociale = dt.Columns.Contains("RagioneSociale") ? "RagioneSociale" : "RagioneSocialeFornitore";

                    // The source entity is read once; CompilaTestaDestinazione fills each clone
                    // from the source document of its group.
                    testaSorgenteEntity = engineSorgente.ExecuteRead<O>();

                    // devo istanziare il documento destinazione
                    testaDestinazioneModello = GeneraEntitaDestinazione<T>(crit.TipoDocumentoDestinazione, engineDocDestinazione);

                    foreach (DataRow r in dt.Rows)
                    {
                        // Rows are ordered by group, so the rows of one group are contiguous. For
                        // example, group ids 1, 1, 2 produce two documents, built from the first
                        // row of group 1 and the row of group 2.
                        int idDocRelationInfo = DataTableHelper.GetField<int>(r, "IdDocRelationInfo");

                        // A new destination document starts only when IdDocRelationInfo changes,
                        // which the ORDER BY above guarantees; later rows of the same group are
                        // skipped.
                        if (iddocCurr != idDocRelationInfo)
                        {
                            // Each group gets a fresh clone of the source and of the destination
                            // model, so values set for one document do not carry into the next.
                            testaSorgenteEntityCloned = (testaSorgenteEntity.Clone() as O);
                            testaDestinazioneEntity = ClonaEntitaDestinazione<T>(crit.TipoDocumentoDestinazione, testaDestinazioneModello);

                            // The engine is bound to this document's entity before compiling, and
                            // ElaboraDocumento's ExecuteCheckEntity then checks that same entity.
                            engineDocDestinazione.SetBusinessEntity(testaDestinazioneEntity);
                            CompilaTestaDestinazione(testaDestinazioneEntity, testaSorgenteEntityCloned, documentMorphingEntity, r, crit);
                            // The footer is filled from the footer of the cloned source, so
                            // changes made to it while compiling do not reach the shared source
                            // entity.
                            CompilaCodaDestinazione(testaDestinazioneEntity, testaSorgenteEntityCloned.CodaDocumento, r);

                            // The returned ids are kept per document and passed to
                            // ElaboraDocumento together with the list for the whole run.
                            List<int> righeConsolidateDocumento = CompilaRigheDestinazione<R>(documentMorphingEntity, testaDestinazioneEntity, testaSorgenteEntityCloned, idDocRelationInfo, crit);

                            // Transport service rows are carried over only under the licence, and
                            // never for purchase request or packing list origins.
                            if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti)
                                && documentMorphingEntity.TipoDocumentoOrigine != TipologiaDocumento.RichiestaDiAcquisto
                                && documentMorphingEntity.TipoDocumentoOrigine != TipologiaDocumento.PackingList)
                            {
                                CompilaRigheServiziTrasporto(documentMorphingEntity, testaDestinazioneEntity, testaSorgenteEntityCloned, idDocRelationInfo);
                            }

                            // Updated before ElaboraDocumento is called, so the next rows of this
                            // group are skipped even if processing this document throws.
                            iddocCurr = idDocRelationInfo;
                            MessageList validationResult;
                            // The counterpart name is taken from the first row of the group; it
                            // labels the document in the list of created documents.
                            string ragSoc = DataTableHelper.GetField<string>(r, colonnaRagioneSociale);

                            // validationResult is not read here; in this class ElaboraDocumento
                            // only checks, and any saving is done by an override.
                            ElaboraDocumento(engineDocDestinazione, testaDestinazioneEntity, idDocRelationInfo, righeConsolidate, ragSoc, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out validationResult, testaSorgenteEntityCloned.TipologiaAnagrafica, crit);
                        }
                    }
                }
            }

            // The outcome is built before CancellaRefresh removes the rows of the saved documents
            // from the selections.
            GeneraEsito(documentMorphingEntity, resultEntity);
            CancellaRefresh(documentMorphingEntity, resultEntity, righeConsolidate);
            // mElencoIdDocGenerati is created only by SalvaDocumento, and only for criteria that
            // ask for printing, so it may still be null at this point.
            resultEntity.Data.Add("ElencoIdDocGenerati", SerializeHelper.DataContractSerialize(mElencoIdDocGenerati, false));
            resultEntity.Data.Add(documentMorphingEntity.Simulazione);
        }

        /// <summary>
        /// Reads a new destination entity through the destination engine; GeneraDocumenti calls it
        /// once per criterion and clones the result for each document.
        /// </summary>
        protected virtual DocumentoOperativoEntity GeneraEntitaDestinazione<T>(TipologiaDocumento tipoDocumentoDestinazione, DocumentoOperativoEngine documentoOperativoEngine) where T : DocumentoOperativoEntity, new()
        {
            return (DocumentoOperativoEntity)documentoOperativoEngine.ExecuteRead<T>();
        }

        /// <summary>
        /// Gives each new destination document its own copy of the model read by
        /// GeneraEntitaDestinazione. If the clone is not a T, the "as" cast yields null.
        /// </summary>
        protected virtual DocumentoOperativoEntity ClonaEntitaDestinazione<T>(TipologiaDocumento tipoDocumentoDestinazione, DocumentoOperativoEntity entityDestinazioneMaster) where T : DocumentoOperativoEntity, new()
        {
            return entityDestinazioneMaster.Clone() as T;
        }

        /// <summary>
        /// Builds the destination lines of one document from the simulation rows of
        /// idDocRelationInfo and returns the processing-row ids it consolidated. Each engine reads
        /// its own simulation layout, so every engine supplies it.
        /// </summary>
        protected abstract List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity, DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo, CriterioTrasformazioneInfo criterioTrasformazione) where R : RigaDocumentoOperativo, new();

        /// <summary>
        /// Removes the consolidated rows from the engine's selection tables once the documents are
        /// generated, and returns the refreshed tables. The tables differ per engine, so every
        /// engine supplies it.
        /// </summary>
        protected abstract void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate);

        /// <summary>
        /// Removes from a newly created document the links to the documents it came from. Does
        /// nothing here: engines whose documents must not keep those links override it.
        /// </summary>
        protected virtual void CancellaLinkDocumenti(DocumentoOperativoEntity entityDestinazione)
        {
        }

        /// <summary>
        /// Saves one compiled document. Lead conversion, the document update, the transformation
        /// state and the work-order hook share one transaction. After the commit, the document is
        /// recorded as created, queued for printing if asked, and its group is deleted from the
        /// simulation.
        /// </summary>
        protected virtual void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, 
            int idRottura, string ragioneSociale,
            DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate, List<int> righeConsolidateDocumento,
            ResultEntity resultEntity, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
            where TM : ITempTableItem, new()
            where TS : ITempTableItem, new()
        {
            // Viene salvato il documento
            DataDB dbT = DataDBFactory.DBCreate();

            try
            {
                // ------------------
                // Apro transazione
                // ------------------
                dbT.Open();
                // Everything up to CommitTransaction is all or nothing: a failure in any step
                // rolls back the lead conversion and the document as well.
                dbT.BeginTransaction();

                // The previous counterpart id is kept so that, after the commit, attachments can
                // be copied from the lead to the customer it became.
                int oldIdAnagrafica = entityDestinazione.IdAnagrafica;

                // Called with false here, inside the transaction; ElaboraDocumento calls it with
                // true on a separate database object and a throwaway result, keeping only its
                // errors.
                entityDestinazione.IdAnagrafica = ConvertiLeadsInCliente(dbT, resultEntity, entityDestinazione.IdAnagrafica, tipoAnagraficaSorgente, false, entityDestinazione.Impostazioni.AbilitaGestioneDateValidita, entityDestinazione.DataRegistrazione);

                // Salvataggio documento
                documentoOperativoEngine.ExecuteUpdate(dbT);

                // The transformation state is updated only when the run has a positive
                // transformation id.
                if (documentMorphingEntity.IdTrasformazioneDocumenti > 0)
                {
                    AggiornaStatoTrasformazioneRigheDocumenti(dbT, documentMorphingEntity.IdTrasformazioneDocumenti, false);
                }

                // Runs inside the transaction, so anything an override writes here is committed or
                // rolled back together with the document.
                AggiornaOrdineLavorazione(dbT, documentMorphingEntity, idRottura);

                dbT.CommitTransaction();

                // Runs only after a successful commit, so attachments are never copied for a
                // document that was rolled back.
                CopiaAllegatiLeads(oldIdAnagrafica, entityDestinazione.IdAnagrafica);
            }
            catch (Exception ex)
            {
                // After the rollback the exception is thrown again, so a failed document is
                // neither recorded as created nor removed from the simulation.
                dbT.RollbackTransaction();
                throw ex;
            }
            finally
            {
                dbT.Close();
            }

            // Aggiorno prospetto documenti creati
            CreaTempTableDocCreati(documentMorphingEntity);
            // idRottura is the document's IdDocRelationInfo group, and it is recorded together
            // with the counterpart name and the destination type.
            AddDocumentoCreato(idRottura, ragioneSociale, entityDestinazione, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);

            // Aggiorna vettore documenti per la stampa
            if (criterioTrasformazione.StampaDocumento)
            {
                // The list is created on first use and never cleared here, so documents from every
                // criterion that prints are added to one list.
                if (mElencoIdDocGenerati == null)
                {
                    mElencoIdDocGenerati = new List<ElencoDocumentiDaStampare>();
                }

                mElencoIdDocGenerati.Add(new ElencoDocumentiDaStampare(entityDestinazione.IdDocumento, criterioTrasformazione.TipoDocumentoDestinazione));
            }

            // Pulizia righe in eccesso della simulazione
            DataParameter dPar = new DataParameter("IdDocRelationInfo", DataType.Int, idRottura);
            string sql = string.Format(@"DELETE {0} WHERE IdDocRelationInfo = @IdDocRelationInfo", documentMorphingEntity.Simulazione.Master.TableName);
            dbT.ExecuteCommand(sql, dPar);

            sql = string.Format(@"DELETE {0} WHERE IdDocRelationInfo = @IdDocRelationInfo", documentMorphingEntity.Simulazione.Slave.TableName);
            dbT.ExecuteCommand(sql, dPar);

            Refresh(documentMorphingEntity.Simulazione);
        }

        /// <summary>
        /// Hook called after a committed save with the previous counterpart and the converted
        /// customer; it does nothing here.
        /// </summary>
        protected virtual void CopiaAllegatiLeads(int idAnagraficaLead, int idAnagraficaCliente)
        {

        }

        /// <summary>
        /// Clears the Partita value and sets the document id to 0 on every movement and evasion
        /// detail, so none of them keeps a document id; a null list is skipped.
        /// </summary>
        protected virtual void AzzeraIdDocumento(DocumentoOperativoEntity entityDestinazione)
        {
            entityDestinazione.Partita = string.Empty;

            if (entityDestinazione.DettagliMovimentazione != null)
                entityDestinazione.DettagliMovimentazione.ForEach(a => { a.IdDocumento = 0; });

            if(entityDestinazione.DettaglioEvasione != null)
                entityDestinazione.DettaglioEvasione.ForEach(a => { a.IdDocumento = 0; });
        }

        /// <summary>
        /// Hook called inside the save transaction, with the document's group id; it does nothing
        /// here.
        /// </summary>
        protected virtual void AggiornaOrdineLavorazione(DataDB db, AbstractWizardEntity entity, int idDocRelationInfo)
        {
        }

        /// <summary>
        /// Checks one compiled document and returns the messages through messageList; in this class
        /// it does not save anything.
        /// </summary>
        protected virtual void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione,
                  int idRottura,  List<int> righeConsolidate,  string ragioneSociale,  List<int> righeConsolidateDocumento,
                  DocumentMorphingEntity documentMorphingEntity,  ResultEntity resultEntity, out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            // Controllo documento con ragioneria
            if (documentMorphingEntity.ListaControllo)
            {
                // Totals are recalculated only in control-list mode, before the check runs.
                entityDestinazione.CalcolaTotali(false);
            }

            // In control-list mode warnings are always reported. Otherwise they are suppressed
            // unless WarningBloccanti is set: for example, WarningBloccanti false gives WarningOff
            // true.
            if (documentMorphingEntity.ListaControllo)
            {
                entityDestinazione.WarningOff = false;
            }
            else
            {
                entityDestinazione.WarningOff = !documentMorphingEntity.WarningBloccanti;
            }

            // The check runs on the entity bound to the engine by SetBusinessEntity in
            // GeneraDocumenti.
            messageList = documentoOperativoEngine.ExecuteCheckEntity();

            DataDB dbL = DataDBFactory.DBCreate();
            ResultEntity resultEntityTemp = new ResultEntity();
            // A check-only lead conversion (true) reports into a throwaway result; only its error
            // messages are added to messageList, and its warnings are dropped.
            ConvertiLeadsInCliente(dbL, resultEntityTemp, entityDestinazione.IdAnagrafica, tipoAnagraficaSorgente, true, entityDestinazione.Impostazioni.AbilitaGestioneDateValidita, entityDestinazione.DataRegistrazione);

            if (resultEntityTemp.MessageList.HasErrors)
            {
                messageList.AddRange(resultEntityTemp.MessageList.Where(a => a.Type == MessageType.Error));
            }

           
        }

        /// <summary>
        /// Copies the header data of the source document onto the destination: counterpart,
        /// payment, currency, banks, tax flags, declarations, extensions and analytics. It also
        /// sums acconto, abbuono and contrassegno over the group's source documents.
        /// </summary>
        protected virtual void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione,
            DocumentoOperativoEntity testaSorgenteEntity, DocumentMorphingEntity documentMorphingEntity,
            DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
        {
            // Copio il cliente fornitore della testa del documento di origine
            entityDestinazione.IdAnagrafica = testaSorgenteEntity.IdAnagrafica;
            // IdAnagrafica is set first because the counterpart is looked up from the destination
            // entity itself.
            entityDestinazione.SetControparte(AlbeTorOperativo.GetControparteResult(base.AlbeTor, Entity.IncludiClienteFidoBloccato, entityDestinazione, testaSorgenteEntity.TipologiaAnagrafica, true, true), true);

            entityDestinazione.CondizionePagamento = testaSorgenteEntity.CondizionePagamento;
            CondizionePagamento pagamento = AlbeTorCommon.GetCondizionePagamento(base.AlbeTor, testaSorgenteEntity.CondizionePagamento);
            // Payment defaults come from the source's payment condition read through AlbeTor, not
            // from the destination's own settings.
            entityDestinazione.Impostazioni.SetDefaultPagamento(entityDestinazione, pagamento);

            entityDestinazione.Divisa = testaSorgenteEntity.Divisa;

            // The exchange rate is read at the document date when the settings ask for it and that
            // date is set, otherwise at the registration date. For example, with the setting on
            // and a null document date, the registration date is used.
            Cambio cambio = AlbeTorCommon.GetCambio(base.AlbeTor, entityDestinazione.Divisa,
               entityDestinazione.Impostazioni.DataCambioDaDataDocumento && !DBHelper.IsNullDate(entityDestinazione.DataDocumento) ? entityDestinazione.DataDocumento : entityDestinazione.DataRegistrazione);

            entityDestinazione.SetCambio(cambio, false);

            entityDestinazione.Area = testaSorgenteEntity.Area;
            entityDestinazione.BancaDitta = testaSorgenteEntity.BancaDitta;
            entityDestinazione.BancaCliFor = testaSorgenteEntity.BancaCliFor;
            entityDestinazione.ScadenzeManuali = testaSorgenteEntity.ScadenzeManuali;
            entityDestinazione.ScadenzeModificate = testaSorgenteEntity.ScadenzeModificate;
            entityDestinazione.DataManualeCalcoloScadenze = testaSorgenteEntity.DataManualeCalcoloScadenze;
            entityDestinazione.IvaEsigibilitaDifferita = testaSorgenteEntity.IvaEsigibilitaDifferita;
            entityDestinazione.ImpostaIvaEsigibilitaDifferita();

            // Importi di acconto, abbuono, contrassegno
            if (Entity.TabelleLinkEvasioneDocumenti != null)
            {
                StringBuilder sql = new StringBuilder();
                DataTable dt = new DataTable();
                DataDB db = DataDBFactory.DBCreate();

                sql.Append("SELECT TotaleAcconto = SUM(TMP.Acconto), TotaleAbbuono = SUM(TMP.Abbuono), TotaleContrassegno = SUM(TMP.Contrassegno) ");
                sql.Append("FROM (");
                sql.Append("SELECT Acconto = MAX(C.Acconto), Abbuono = MAX(C.Abbuono), Contrassegno = MAX(C.Contrassegno) ");
                sql.AppendFormat("FROM {0} L ", Entity.TabelleLinkEvasioneDocumenti.TableName);
                sql.AppendFormat("INNER JOIN {0} C ON L.IdDoc = C.IdDoc ", (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.Servizio) ? "ATTDocTeste" : "PASDocTeste");
                sql.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
                sql.Append("GROUP BY L.IdDoc) TMP");

                DataParameters dPar = new DataParameters();
                dPar.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")));

                db.ExecuteRead(dt, sql.ToString(), dPar);

                if (dt.Rows.Count > 0)
                {
                    entityDestinazione.Acconto = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleAcconto");
                    entityDestinazione.Abbuono = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleAbbuono");
                    entityDestinazione.Contrassegno = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleContrassegno");
                }
            }

            entityDestinazione.Intrastat = testaSorgenteEntity.Intrastat;
            entityDestinazione.CausaleIntrastat = testaSorgenteEntity.CausaleIntrastat;
            entityDestinazione.FiscalitaAgevolata = testaSorgenteEntity.FiscalitaAgevolata;
            entityDestinazione.NoIntraBis = testaSorgenteEntity.NoIntraBis;
            entityDestinazione.NoIntraQuater = testaSorgenteEntity.NoIntraQuater;
            entityDestinazione.EsenzioneSpeseCoda = testaSorgenteEntity.EsenzioneSpeseCoda;
            entityDestinazione.Partita = testaSorgenteEntity.Partita;            
            entityDestinazione.AccontoInCassa = testaSorgenteEntity.AccontoInCassa;
            entityDestinazione.CodiceCIG = testaSorgenteEntity.CodiceCIG;
            entityDestinazione.CodiceCUP = testaSorgenteEntity.CodiceCUP;
            entityDestinazione.ContoClienteFornitore = testaSorgenteEntity.ContoClienteFornitore;
            entityDestinazione.EscludiDaElenco = testaSorgenteEntity.EscludiDaElenco;
                       
            entityDestinazione.IdScadenza = -1;

            // Impostazioni documento //
            ImpostaOpzioniDocumento(entityDestinazione, documentMorphingEntity, criterioTraformazione);

            // Dichiarazioni
            if (testaSorgenteEntity.IdDichiarazione > 0)
            {
                if (entityDestinazione.IdDichiarazione != testaSorgenteEntity.IdDichiarazione)
                {
                    DichiarazioneIntento dichiarazione = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, testaSorgenteEntity.IdDichiarazione, entityDestinazione.DataDocumento);
                    if (dichiarazione.IsValid && (DBHelper.IsNullDate(dichiarazione.DataAnnullamento) || dichiarazione.DataAnnullamento > entityDestinazione.DataDocumento) && (DBHelper.IsNullDate(dichiarazione.DataFineValidita) || dichiarazione.DataFineValidita > entityDestinazione.DataDocumento))
                    {
                        entityDestinazione.IdDichiarazione = testaSorgenteEntity.IdDichiarazione;
                    }
                }
            }
            else
            {
                entityDestinazione.IdDichiarazione = testaSorgenteEntity.IdDichiarazione;
            }

            // The second declaration follows exactly the same rule as the first.
            if (testaSorgenteEntity.IdDichiarazione2 > 0)
            {
                if (entityDestinazione.IdDichiarazione2 != testaSorgenteEntity.IdDichiarazione2)
                {
                    DichiarazioneIntento dichiarazione = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, testaSorgenteEntity.IdDichiarazione2, entityDestinazione.DataDocumento);
                    if (dichiarazione.IsValid && (DBHelper.IsNullDate(dichiarazione.DataAnnullamento) || dichiarazione.DataAnnullamento > entityDestinazione.DataDocumento) && (DBHelper.IsNullDate(dichiarazione.DataFineValidita) || dichiarazione.DataFineValidita > entityDestinazione.DataDocumento))
                    {
                        entityDestinazione.IdDichiarazione2 = testaSorgenteEntity.IdDichiarazione2;
                    }
                }
            }
            else
            {
                entityDestinazione.IdDichiarazione2 = testaSorgenteEntity.IdDichiarazione2;
            }

            entityDestinazione.GeneraAutofattura = testaSorgenteEntity.GeneraAutofattura;

            // Extension values are copied by name, only when both entities have extensions and the
            // destination defines a field of that name; other destination fields keep their
            // values.
            if (entityDestinazione.Extensions != null && testaSorgenteEntity.Extensions != null)
            {
                foreach (FieldColumnInfo definition in testaSorgenteEntity.Extensions.Definitions)
                {
                    if (entityDestinazione.Extensions.Contains(definition.Name))
                    {
                        entityDestinazione.Extensions[definition.Name] = testaSorgenteEntity.Extensions[definition.Name];
                    }
                }
            }

            entityDestinazione.FromMorphing = true;

            CompilaEvasioneDocumenti(documentMorphingEntity, rigaSimulazione);
            CompilaDettaglioMovimentazione(entityDestinazione, documentMorphingEntity, rigaSimulazione);
            CompilaDettaglioEvasione(entityDestinazione, documentMorphingEntity, rigaSimulazione);

            // Dati Analitica
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                entityDestinazione.CodCausaleCommessa = testaSorgenteEntity.CodCausaleCommessa;
                Pellarex.Analitica.CausaleMovimentoAnalitico causaleAnalitica = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, entityDestinazione.CodCausaleCommessa);
                entityDestinazione.SetCausaleAnalitica(causaleAnalitica, true);

                entityDestinazione.CentroDiCosto = testaSorgenteEntity.CentroDiCosto;
                entityDestinazione.SottocentroDiCosto = testaSorgenteEntity.SottocentroDiCosto;
                entityDestinazione.DettagliCdc = testaSorgenteEntity.DettagliCdc;
                entityDestinazione.Commessa = testaSorgenteEntity.Commessa;
                entityDestinazione.Sottocommessa = testaSorgenteEntity.Sottocommessa;
            }
        }

        /// <summary>
        /// Takes numbering and registration from the criterion; engines that need other options
        /// override it.
        /// </summary>
        protected virtual void ImpostaOpzioniDocumento(DocumentoOperativoEntity entityDestinazione,
            DocumentMorphingEntity documentMorphingEntity, CriterioTrasformazioneInfo criterioTraformazione)
        {
            entityDestinazione.OpzioniDocumento.NumeraDocumento = criterioTraformazione.NumeraDocumento;
            entityDestinazione.OpzioniDocumento.RegistraDocumento = criterioTraformazione.RegistraDocumento;
        }
    }
}
