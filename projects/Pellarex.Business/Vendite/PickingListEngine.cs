/*
 * Drives the picking-list wizard that turns selected customer-order rows into transport documents
 * (DDT) or sales invoices. Read prepares the entity with company settings and the fiscal year.
 * EseguiRefresh builds the selection and movement-detail temp tables. Simulazione previews the
 * output documents, and Esito generates them for the chosen destination type. SalvaSelezioni and
 * LeggiSelezioni store and reload the movement details of a transformation under its id, and
 * EseguiOpenState reopens a saved transformation. The pickingListEntity field and the inherited
 * mResult are shared by all steps, and most entry points reassign them at the start.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Agenti;

namespace Pellarex.Vendite
{
    public partial class PickingListEngine : DocumentMorphingEngine
    {
        /// <summary>
        /// Typed copy of the wizard entity. Read, Simulazione, Esito, SalvaSelezioni,
        /// LeggiSelezioni and EseguiRefresh set it from their input. EseguiOpenState only reads it,
        /// so one of those calls must run first or it will find null or an old entity.
        /// </summary>
        private PickingListEntity pickingListEntity;

        private List<RigaDettaglioAgenti> mDettaglioAgenti;

        protected PickingListEngine(string itemName)
            : base(itemName) { }

        /// <summary>
        /// Typed view of the base entity. The as cast gives null instead of throwing when the base
        /// entity is not a PickingListEntity. It may be a different object from pickingListEntity,
        /// which is set from method arguments.
        /// </summary>
        protected PickingListEntity Entity
        {
            get { return base.Entity as PickingListEntity; }
        }

        /// <summary>
        /// Lets the base class load the entity, then adds values that depend on the company and the
        /// date. If the base returns another entity type, the cast gives null and the next
        /// assignment throws.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            pickingListEntity = base.Read() as PickingListEntity;

            // The company-level switch for validity-date handling is copied onto the entity on
            // every read, so a flag value saved with the entity is overwritten.
            pickingListEntity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(
                AlbeTor).AbilitaGestioneDateValidita;

            // Set to true on every read, whatever value was loaded.
            pickingListEntity.RiassegnaLinkNote = true;

            // The fiscal year is looked up from DataRegistrazione, so this must follow base.Read,
            // which fills in the date.
            var esercizio = AlbeTorCommon.GetEsercizio(
                AlbeTor, pickingListEntity.DataRegistrazione);

            pickingListEntity.SetEsercizio(esercizio);

            return pickingListEntity;
        }

        /// <summary>
        /// Runs the base simulation, then builds the preview of the output documents. DDTEmesso
        /// uses DDT rows. Every other destination, including FatturaEmessaProvvisoria, is simulated
        /// with FatturaEmessa rows, unlike Esito, which has a separate provisional-invoice case.
        /// </summary>
        protected override ResultEntity Simulazione(AbstractWizardEntity entity)
        {
            mResult = base.Simulazione(entity);

            pickingListEntity = entity as PickingListEntity;

            if (pickingListEntity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
            {
                EseguiSimulazione<TestaSimulazioneDocumentoPicking,
                                   RigaSimulazioneDocumentoPicking, ImpostazioniVendite,
                                   RigaDocumentoDDTEmesso>(mResult,
                Entity.CriteriTrasformazioneInfoList);
            }
            else
            {
                EseguiSimulazione<TestaSimulazioneDocumentoPicking,
                                   RigaSimulazioneDocumentoPicking, ImpostazioniVendite,
                                   RigaDocumentoFatturaEmessa>(mResult,
                Entity.CriteriTrasformazioneInfoList);
            }

            // Reads back the header/row table pair that EseguiSimulazione stores in the result
            // under the key "Simulazione". Master holds the simulated document headers and Slave
            // their rows.
            TempTable1N simulazione = mResult.Data.Get<TempTable1N>("Simulazione");

            // Must run after the simulation, because it queries the header table that was just
            // filled.
            ImpostaPrimoIdAnagrafica(simulazione.Master.TableName);

            // This overload also receives mResult. EseguiOpenState calls the three-argument form
            // without a result.
            ImpostaDatiTrasporto(simulazione.Master.TableName,
                                 simulazione.Slave.TableName,
                                 mResult,
                                 pickingListEntity);

            return mResult;
        }

        /// <summary>
        /// After the base class steps back, checks the state it landed on. Only when that state is
        /// "Simulazione" is the selection table refreshed and returned, so the caller can show it
        /// again.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            mResult = base.ToPreviousState();

            if (Entity.CurrentState == "Simulazione")
            {
                Refresh(Entity.DocumentMorphingDocumenti);

                mResult.Data.Add(Entity.DocumentMorphingDocumenti);
            }

            return mResult;
        }

        /// <summary>
        /// Picks a default party for the simulation view. The query takes the IdAnagrafica of the
        /// header row whose RagioneSociale sorts first. For example, rows (Beta, 7) and (Alfa, 3)
        /// give 3. The table name is written into the SQL text, not passed as a parameter.
        /// </summary>
        private void ImpostaPrimoIdAnagrafica(
            string tableName)
        {
            // Opens its own DataDB from the factory instead of using a connection passed in by the
            // caller.
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("SELECT TOP 1 IdAnagrafica FROM {0} ORDER BY RagioneSociale",
                            tableName);

            DataTable tableAnagrafiche = new DataTable();

            db.ExecuteRead(tableAnagrafiche, sb.ToString());

            // When the table is empty, IdAnagraficaSimulazione keeps its previous value, and that
            // value is still added to the result below.
            if (tableAnagrafiche.Rows.Count > 0)
            {
                Entity.IdAnagraficaSimulazione = DataTableHelper.GetField<int>(
                    tableAnagrafiche.Rows[0], "IdAnagrafica");
            }

            mResult.Data.Add("IdAnagraficaSimulazione",
                             Entity.IdAnagraficaSimulazione);
        }

        /// <summary>
        /// Generates the real documents from the customer orders, choosing the document and row
        /// types by destination. Each case passes CodaDocumentoVendita and DocumentoVenditaEngine.
        /// Any other destination value matches no case, so no documents are generated and the base
        /// result is returned unchanged.
        /// </summary>
        protected override ResultEntity Esito(AbstractWizardEntity entity)
        {
            mResult = base.Esito(entity);

            pickingListEntity = entity as PickingListEntity;

            switch (pickingListEntity.TipoDocumentoDestinazione)
            {
                // Transport document with DDT rows.
                case TipologiaDocumento.DDTEmesso:
                    GeneraDocumenti<OrdineDaClienteEntity, DDTEmessoEntity,
                        RigaDocumentoDDTEmesso, CodaDocumentoVendita,
                        DocumentoVenditaEngine>(
                        pickingListEntity, mResult,
                        Entity.CriteriTrasformazioneInfoList);
                    break;
                // Final sales invoice.
                case TipologiaDocumento.FatturaEmessa:
                    GeneraDocumenti<OrdineDaClienteEntity, FatturaEmessaEntity,
                        RigaDocumentoFatturaEmessa, CodaDocumentoVendita,
                        DocumentoVenditaEngine>(
                        pickingListEntity, mResult,
                        Entity.CriteriTrasformazioneInfoList);
                    break;
                // Provisional invoice, which has its own entity and row type here.
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                    GeneraDocumenti<OrdineDaClienteEntity, FatturaEmessaProvvisoriaEntity,
                        RigaDocumentoFatturaEmessaProvvisoria, CodaDocumentoVendita,
                        DocumentoVenditaEngine>(
                        pickingListEntity, mResult,
                        Entity.CriteriTrasformazioneInfoList);
                    break;
            }

            return mResult;
        }

        /// <summary>
        /// Reopens a saved transformation by its id. The generic base reload works on
        /// pickingListEntity, not on the documentMorphingEntity argument, and that same field is
        /// returned.
        /// </summary>
        protected override DocumentMorphingEntity EseguiOpenState(
            DocumentMorphingEntity documentMorphingEntity,
            int idTrasformazioneDocumenti)
        {
            EseguiOpenState<RigaDocumentoOrigine,
                           TestaSimulazioneDocumentoPicking,
                           RigaSimulazioneDocumentoPicking>(
                pickingListEntity,
                idTrasformazioneDocumenti);

            // Transport data is recalculated only when the reload restored a simulation. Without
            // one there are no header or row tables to update.
            if (pickingListEntity.Simulazione != null)
            {
                ImpostaDatiTrasporto(pickingListEntity.Simulazione.Master.TableName,
                    pickingListEntity.Simulazione.Slave.TableName,
                    pickingListEntity);
            }

            return pickingListEntity;
        }

        /// <summary>
        /// Saves the movement details of the picking list under the transformation id, then lets
        /// the base class save the rest of the selection on the same connection. It is the
        /// counterpart of LeggiSelezioni.
        /// </summary>
        protected override void SalvaSelezioni(
            DataDB db,
            int idTrasformazione,
            AbstractWizardEntity entity)
        {
            pickingListEntity = entity as PickingListEntity;

            StringBuilder sb = new StringBuilder();

            // Only the transformation id is passed as a parameter. The source temp-table name is
            // written into the SQL text.
            DataParameter dataParameter = new DataParameter(
                "@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione);

            // INSERT … SELECT copies every row of the entity's movement-detail temp table. Columns
            // are matched by position, so a new column must be added to both lists at the same
            // position.
            sb.Append("INSERT INTO SSTTrasformazioneDocumentiDettaglioMovimentazione ");
            sb.Append("(IdTrasformazioneDocumenti, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, ");
            sb.Append("QtaDettaglio, QtaDettaglioBase, FattoreConversione, IdMatricola, IdLotto, ");
            sb.Append("IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, Attributo, ");
            sb.Append("CodCommessa, CodSottoCommessa, NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
            sb.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            sb.Append("RigaSostituita, Importato, Precompilato, ");

            sb.Append("DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, ");
            sb.Append("DettaglioFittizioDaImportazione, TipoDocumentoCollegato, ");
            sb.Append("IdRigaDocumentoCollegata, IdDocumentoCollegato, ");

            sb.Append("DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, ");
            sb.Append("DataScadenza, Riferimento, StatoQualita) ");
            sb.Append("SELECT ");
            // Every copied row is tagged with the same transformation id, which is how
            // LeggiSelezioni finds it again.
            sb.Append("IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, ");
            sb.Append("IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, ");
            sb.Append("QtaDettaglio, QtaDettaglioBase, FattoreConversione, IdMatricola, IdLotto, ");
            sb.Append("IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, Attributo, ");
            sb.Append("CodCommessa, CodSottoCommessa, NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
            sb.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            sb.Append("RigaSostituita, Importato, Precompilato, ");

            sb.Append("DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, ");
            sb.Append("DettaglioFittizioDaImportazione, TipoDocumentoCollegato, ");
            sb.Append("IdRigaDocumentoCollegata, IdDocumentoCollegato, ");

            sb.Append("DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, ");
            sb.Append("DataScadenza, Riferimento, StatoQualita ");
            sb.AppendFormat("FROM {0} ",
                pickingListEntity.TabellaDettagliMovimentazione.TableName);

            db.ExecuteCommand(sb.ToString(), dataParameter);

            base.SalvaSelezioni(db, idTrasformazione, entity);
        }

        /// <summary>
        /// Reloads a saved transformation. The base call runs first to produce selezioni. Then the
        /// movement details stored by SalvaSelezioni under the same id are copied into a new temp
        /// table.
        /// </summary>
        protected override void LeggiSelezioni<T>(
            out TempTable selezioni,
            DocumentMorphingEntity documentMorphingEntity,
            int idTrasformazione)
        {
            base.LeggiSelezioni<T>(out selezioni, documentMorphingEntity, idTrasformazione);

            pickingListEntity = documentMorphingEntity as PickingListEntity;

            StringBuilder sb = new StringBuilder();

            DataParameters parameters = new DataParameters(
                new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));

            // SELECT * INTO creates the temp table with the columns of the persistent table.
            // TempTablePlaceHolder stands in for the table name until CreateTempTable runs.
            sb.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiDettaglioMovimentazione ", TempTablePlaceHolder);

            sb.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");

            // The reloaded table uses the TabellaDettagliMovimentazioneStato type, whereas
            // EseguiRefresh builds a TabellaDettagliMovimentazione.
            TempTable tabellaDettagliMovimentazione = CreateTempTable<TabellaDettagliMovimentazioneStato>(
                "TabellaDettagliMovimentazione", sb.ToString(), parameters);

            pickingListEntity.TabellaDettagliMovimentazione = tabellaDettagliMovimentazione;

            // The entity's current selection now points to the reloaded table, and
            // TabellaSelezioni holds that table's name.
            pickingListEntity.DocumentMorphingDocumenti = selezioni;

            pickingListEntity.TabellaSelezioni = selezioni.TableName;
        }

        /// <summary>
        /// Rebuilds the picking-list selection from the given article and detail rows and returns
        /// the tables the caller needs. When the entity already has a selection and DaRicalcolare
        /// is false, that table is reused and filled again. Otherwise the fresh TempSelezioni table
        /// is used.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ResultEntity EseguiRefresh(List<RigheArticoli> righeArticoli,
            List<RigheDettagli> righeDettagli, AbstractWizardEntity entity)
        {
            pickingListEntity = entity as PickingListEntity;

            // Example: DocumentMorphingDocumenti is not null and DaRicalcolare is false, so the
            // flag becomes false and the existing table is reused. If DocumentMorphingDocumenti is
            // null, the flag stays true.
            bool documentiDaRicalcolare = true;

            if (pickingListEntity.DocumentMorphingDocumenti != null &&
                !pickingListEntity.DaRicalcolare)
            {
                documentiDaRicalcolare = false;

                // Only the reuse case starts a new ResultEntity. When recalculating, the results
                // below are added to the current mResult.
                mResult = new ResultEntity();
            }

            // Returns an array of temp tables indexed by TempTableIndex, and the flag is passed
            // through to it. All later steps address tables through this index.
            TempTable[] selezioni = CreaTempTable(documentiDaRicalcolare);

            // The article rows must be inserted first, because each compile step below reads
            // TempRigheArticoli.
            InsersciRigheArticoli(righeArticoli, selezioni[(int)TempTableIndex.TempRigheArticoli]);

            CompilaTempMAGArticoli(selezioni[(int)TempTableIndex.TempArticoliCompleta],
                selezioni[(int)TempTableIndex.TempRigheArticoli]);

            CompilaTempAnagrafiche(selezioni[(int)TempTableIndex.TempAnagraficheCompleta],
                selezioni[(int)TempTableIndex.TempRigheArticoli]);

            CompilaTempATTDocRighe(selezioni[(int)TempTableIndex.TempATTDocRighe],
                selezioni[(int)TempTableIndex.TempRigheArticoli]);

            // A saved transformation (non-zero id) that is not marked for recalculation is rebuilt
            // from its stored state. Otherwise the selection is compiled from scratch.
            if (!Entity.DaRicalcolare && Entity.IdTrasformazioneDocumenti != 0)
            {
                CompilaTempDocumentMorphingFromState(
                    selezioni[(int)TempTableIndex.TempArticoliCompleta],
                    selezioni[(int)TempTableIndex.TempAnagraficheCompleta],
                    selezioni[(int)TempTableIndex.TempRigheArticoli],
                    documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni] :
                        pickingListEntity.DocumentMorphingDocumenti);
            }
            else
            {
                CompilaTempDocumentMorphing(
                    selezioni[(int)TempTableIndex.TempArticoliCompleta],
                    selezioni[(int)TempTableIndex.TempAnagraficheCompleta],
                    selezioni[(int)TempTableIndex.TempRigheArticoli],
                    documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni] :
                        pickingListEntity.DocumentMorphingDocumenti);
            }

            // Notes, agent rows, manual analytic data and the final refresh all act on the same
            // target table, in this order, before it is returned.
            EseguiImportaNoteCollegate(documentiDaRicalcolare ?
                                       selezioni[(int)TempTableIndex.TempSelezioni] :
                                       pickingListEntity.DocumentMorphingDocumenti);

            AggiornaRigheAgenti(documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni] : pickingListEntity.DocumentMorphingDocumenti);

            AggiornaAnaliticaManuale(documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni] : pickingListEntity.DocumentMorphingDocumenti);

            Refresh(documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni] :
                    pickingListEntity.DocumentMorphingDocumenti);

            // The result carries the evadible-details table name, the selection table itself, and
            // its name under "TabellaSelezioni".
            mResult.Data.Add("TabellaDettagliEvadibili",
                             documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempDettagliEvadibili].TableName :
                             pickingListEntity.TabellaDettagliEvadibili);

            mResult.Data.Add(documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni] : pickingListEntity.DocumentMorphingDocumenti);

            mResult.Data.Add("TabellaSelezioni",
                             documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni].TableName :
                             pickingListEntity.DocumentMorphingDocumenti.TableName);

            // A movement-detail table is created when none exists yet or when recalculating. In
            // every other case the existing table is kept.
            if (pickingListEntity.TabellaDettagliMovimentazione == null ||
               pickingListEntity.DaRicalcolare)
            {
                StringBuilder sb = new StringBuilder();

                // Every column of ATTDocDettaglioMovimentazione is taken, plus the extra columns
                // listed next. These match the extra columns that SalvaSelezioni copies, from
                // DettaglioSostituzione to StatoQualita.
                sb.Append("SELECT *, ");
                sb.Append("CAST(0 As int) As DettaglioSostituzione, ");
                sb.Append("CAST('' As varchar(50)) As Lotto, ");
                sb.Append("CAST('' As varchar(50)) As Matricola, ");
                sb.Append("CAST('' As varchar(50)) As CodMatricolaEsterna, ");
                sb.Append("CAST(0 As Int) As Anno, ");
                sb.Append("CAST(0 As Bit) As DettaglioFittizioDaImportazione, ");
                sb.Append("CAST(0 As int) As TipoDocumentoCollegato, ");
                sb.Append("CAST(0 As Int) As IdRigaDocumentoCollegata, ");
                sb.Append("CAST(0 As Int) As IdDocumentoCollegato, ");
                sb.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, ");
                sb.Append("CAST(0 As Int) As IdAnagrafica, ");
                sb.Append("CAST(NULL As DATETIME) As DataProduzione, ");
                sb.Append("CAST(NULL As DATETIME) As DataCarico, ");
                sb.Append("CAST(NULL As DATETIME) As DataScadenza, ");
                sb.Append("CAST('' As varchar(100)) As Riferimento, ");
                sb.Append("CAST(0 As smallint) As StatoQualita ");

                // The attribute columns are added only when the company enables detail attributes.
                // The leading comma is needed because the StatoQualita line ends without one.
                if (AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneAttributiDettagli)
                {
                    sb.Append(",");
                    sb.Append("CAST('' AS varchar(max)) As AttText1, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText2, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText3, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText4, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText5, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText6, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText7, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText8, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText9, ");
                    sb.Append("CAST('' AS varchar(max)) As AttText10, ");

                    sb.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                    sb.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                    sb.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                    sb.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                    sb.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");

                    sb.Append("CAST(NULL AS datetime) As AttDate1, ");
                    sb.Append("CAST(NULL AS datetime) As AttDate2, ");
                    sb.Append("CAST(NULL AS datetime) As AttDate3, ");
                    sb.Append("CAST(NULL AS datetime) As AttDate4, ");
                    sb.Append("CAST(NULL AS datetime) As AttDate5, ");

                    sb.Append("CAST(0 AS bit) As AttBool1, ");
                    sb.Append("CAST(0 AS bit) As AttBool2, ");
                    sb.Append("CAST(0 AS bit) As AttBool3, ");
                    sb.Append("CAST(0 AS bit) As AttBool4, ");
                    sb.Append("CAST(0 AS bit) As AttBool5, ");
                    sb.Append("CAST(0 AS bit) As AttBool6, ");
                    sb.Append("CAST(0 AS bit) As AttBool7, ");
                    sb.Append("CAST(0 AS bit) As AttBool8, ");
                    sb.Append("CAST(0 AS bit) As AttBool9, ");
                    sb.Append("CAST(0 AS bit) As AttBool10");
                }

                // WHERE 1=0 copies the column structure only, so the new table starts with zero
                // rows.
                sb.AppendFormat(" INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ",
                    TempTablePlaceHolder);

                TempTable tabellaDettagliMovimentazione = CreateTempTable<TabellaDettagliMovimentazione>(
                    "TabellaDettagliMovimentazione", sb.ToString());

                // The table is filled only when detail rows were supplied. With null or an empty
                // list it stays empty, but it is still returned and stored.
                if (righeDettagli != null && righeDettagli.Count > 0)
                {
                    CompilaTempDettagliMovimentazione(righeDettagli,
                                                      selezioni[(int)TempTableIndex.TempRigheArticoli],
                                                      tabellaDettagliMovimentazione);
                }

                mResult.Data.Add(tabellaDettagliMovimentazione);

                pickingListEntity.TabellaDettagliMovimentazione = tabellaDettagliMovimentazione;
            }
            else if (righeDettagli != null && righeDettagli.Count > 0)
            {
                CompilaTempDettagliMovimentazione(righeDettagli,
                                                  selezioni[(int)TempTableIndex.TempRigheArticoli],
                                                  pickingListEntity.TabellaDettagliMovimentazione);

                mResult.Data.Add(pickingListEntity.TabellaDettagliMovimentazione);

                pickingListEntity.TabellaDettagliMovimentazione = pickingListEntity.TabellaDettagliMovimentazione;
            }

            // Records which selection table is current, so later calls and SalvaSelezioni use the
            // same table.
            pickingListEntity.DocumentMorphingDocumenti = documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni] :
                    pickingListEntity.DocumentMorphingDocumenti;

            pickingListEntity.TabellaSelezioni = documentiDaRicalcolare ? selezioni[(int)TempTableIndex.TempSelezioni].TableName :
                    pickingListEntity.DocumentMorphingDocumenti.TableName;

            // An empty recalculated selection means the filters matched no document. An error
            // message is added, along with the phase from RitornaFase under "CurrentState", so the
            // caller knows which state to move to.
            if (documentiDaRicalcolare && selezioni[(int)TempTableIndex.TempSelezioni].IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));

                mResult.Data.Add("CurrentState", RitornaFase());
            }

            return mResult;
        }

        /// <summary>
        /// Returns a fixed list of column names separated by commas, ending with IdColumn. The line
        /// breaks and indentation inside the verbatim string are only whitespace between names.
        /// Because the method is virtual, a derived engine can return another list, which must keep
        /// a comma between names and none after the last one.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual string ElencoCampiInsertIntoTempDocumentMorphingFromState()
        {
            return @"IdTrasformazioneDocumenti, IdDoc, TipoRiga, IdRiga, NrRiga, CodArt, Deposito, CodUnMis, 
                             RagioneSociale, QtaRichiesta, QtaDisponibile, QtaDisponibileResiduo, QtaEvadibile, QtaNonEvadibile, Descrizione, CodCausale1, ValoreUnitario, 
                             PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, Imponibile, Imposta, Totale, NrColli, PesoNetto, PesoLordo, Cubaggio, ImportoScontoRiga, 
                             IdListino, IdListinoAcquisto, IdAnagraficaFornitore, LinkCodArtPadre, 
                             DataPresuntaConsegna, TipoDocumento, 
                             CodProprieta, TipoAnagrafica, IdAnagrafica, DataDocumento, DataRegistrazione, DataCompetenza, DataIva, NumeroDocumento, SezionaleIva, NostroRif, VostroRif, IdBanca, 
                             IdBancaDitta, IdScadenza, CodPagamento, CodArea, CodBollettario, CodDivisa, Fixing, TotMerce, TotOmaggi, TotImponibile, TotNonImp, TotImposta, TotDocumento, 
                             Acconto, Abbuono, Contrassegno, TotDaPagare, TotMerceVB, TotOmaggiVB, TotImponibileVB, TotNonImpVB, TotImpostaVB, TotDocumentoVB, AccontoVB, AbbuonoVB, ContrassegnoVB, TotDaPagareVB, 
                             Intra, CodCausaleIntra, InSospensione, Emesso, Registrato, Magazzino, Stampato, SegueFattura, DataEvasione, StatoChiusura, Partita, CalcoliSuImponibile, ValoreUnitarioIvato, Commento, 
                             ScadenzeInFattura, CodClasse, AccontoInCassa, CodDep, CodCausale, IdAgente, ImportoProvvigione, ImportoProvvigioneVB, ImportoScontoAgenti, 
                             ImportoScontoAgentiVB, ProvvigioneFatturata, Utente, UltimaModifica, IdMemoNote, ScadenzeModificate, ScadenzeManuali, Riferimento, QuadraImpostaInValuta, 
                             CodTipologiaFat, TotImportoConai, TotImportoConaiVB, Priorita, CodClasseOfferta, 
                             DataEvasioneRichiesta, StatoOrdine,  TotImpOmaggi, TotImpOmaggiVB, 
                             TotImpSpeseCoda, TotImpSpeseCodaVb, RicValRigheImp, Inviato, DocInEsenzione, NoIntraBis, EsenzioneSpeseCoda, 
                             UtenteInserimento, DataInserimento, NoIntraQuater, FiscalitaBL, CodiceCIG, CodiceCUP, 
                             CodIva, percEsenzConai, ImportoContributoConaiTONEURO, 
                             PercSconto, ImportoSconto, ImportoScontoVB, PercMagg, ImportoMagg, ImpMaggVB, AddebitaBolli, AddebitaSpeseIncasso, SpeseBolli, SpeseIncasso, SpeseSped, SpeseImballo, 
                             SpeseAcc, SpeseVarie, SpeseBolliVB, SpeseIncassoVB, SpeseSpedVB, SpeseImballoVB, SpeseAccVB, SpeseVarieVB,
                             Aspetto, CausaleTrasporto, CodPorto, idIndirizzoFattura, IdIndirizzoMerce, IdVettore1, IdVettore2, IdVettore3, TotNumColli, 
                             TotPesoNetto, TotPesoLordo, TotCubaggio, DataTrasporto, OraTrasporto, CodTrasporto, CodIva1, Aliquota1, Imponibile1, Imposta1, Totale1, ImponibileVB1, ImpostaVB1, TotaleVB1, CodIva2, Aliquota2, Imponibile2, Imposta2, Totale2, ImponibileVB2, 
                             ImpostaVB2, TotaleVB2, CodIva3, Aliquota3, Imponibile3, Imposta3, Totale3, ImponibileVB3, ImpostaVB3, TotaleVB3, CodIva4, Aliquota4, Imponibile4, Imposta4, Totale4, ImponibileVB4, ImpostaVB4, TotaleVB4, CodIva5, Aliquota5, Imponibile5, Imposta5, 
                             Totale5, ImponibileVB5, ImpostaVB5, TotaleVB5, ImballaggioAutomatico, CastellettoManuale, RagSocSped, IndirizzoSped, CittaSped, CapSped, ProvSped, NazioneSped, AbilitaSchedaDiTrasporto, 
                             DatiVettore, TipoCommittente, IdCommittente, DatiCommittente, TipoCaricatore, 
                             IdCaricatore, DatiCaricatore, TipoProprietarioMerce, IdProprietarioMerce, DatiProprietarioMerce, 
                             Dichiarazioni, TipologiaMerce, QuantitaMerce, PesoMerce, LuogoCarico, LuogoScarico, Osservazioni, Istruzioni, 
                             IdVettoreSchedaTrasporto, 
                             Ordinamento, IdRigaElaborazione, RigheAgenti, IdInterno, DataManualeCalcoloScadenze, 
                             NonConsiderareAncheSeSopraLaSoglia, DataInizioRateiRisconti, DataFineRateiRisconti, NrGiorniRateiRisconti, IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale,
                             CodCausaleAnaCom, ANADettaglio, RiferimentoTipoDocumento, RiferimentoNumeroDocumento, RiferimentoDataDocumento, RiferimentoCommessaConvenzione, 
                             RiferimentoTipoDocumento2, RiferimentoNumeroDocumento2, RiferimentoDataDocumento2, RiferimentoCommessaConvenzione2, RiferimentoTipoDocumento3, RiferimentoNumeroDocumento3, 
                             RiferimentoDataDocumento3, RiferimentoCommessaConvenzione3, RiferimentoTipoDocumento4, RiferimentoNumeroDocumento4, RiferimentoDataDocumento4, RiferimentoCommessaConvenzione4,
                             CodiceDestinatario, IdDichiarazione, SoggettoARitenutaAccontoAttiva, PercentualeRitenutaAccontoAttiva, RitenutaAccontoManuale, 
                             SoggettoARitenutaAccontoAttivaRighe, ForzaChiusuraRiga, 
                             GestitoDettagliOrUbicazioni, GestitoVarianti, NrVarianti, DettagliManuali, CodConto, 
                             CodCommessa, CodSottocommessa, TipoOrdine, NrProgressivoRiga, 
                             CodCDC, CodSottoCDC, IdAnagraficaRiferimento, IdAnagraficaSpedizione, NumeroOrdineCliente, 
                             DataNumeroOrdineCliente, Qta, ServizioPrepagato, SoggettoSuperBonus, IdColumn";
        }
    }
}
