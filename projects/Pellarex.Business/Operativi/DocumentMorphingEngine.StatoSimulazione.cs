/*
 * Persists and restores the state of a document transformation wizard, and builds the simulation
 * tables it works on. Simulation headers, article rows and link rows are written into temp tables
 * with INSERT statements. Each article row is copied from the selection table and completed with
 * amounts computed by CreaRigaDocumentoSimulazione, then the pending link rows are stamped with
 * that row's number. EseguiSaveState removes any earlier state for the id, then calls
 * SalvaTestaStato, SalvaSelezioni, SalvaSimulazione and SalvaListaControlloNegativo in one
 * transaction. LeggiTestaStato, LeggiSimulazione and LeggiListaControllo read that data back into
 * an entity.
 */
using System;

using System.Data;

using System.Linq;



using Pellarex.EstroAF;



using System.Text;

using Pellarex.EstroAF.Factories;


using Pellarex.Common;

using Pellarex.Enum;



namespace Pellarex.Operativi

{

    public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine

    {

        /// <summary>
        /// Builds the result with Esito, then saves the state only when the entity already has a
        /// transformation id above zero. Whatever value the message argument arrives with is
        /// replaced by the save outcome, and a non-null outcome is appended to mResult.MessageList,
        /// so a failed save shows up as an extra error beside the Esito result instead of an
        /// exception.
        /// </summary>
        protected virtual void EseguiStateEsito(MessageItem message)

        {

            mResult = Esito(Entity);



            if (Entity.IdTrasformazioneDocumenti > 0)

            {

                message = EseguiSaveState(Entity, Entity.IdTrasformazioneDocumenti);



                if (message != null)

                    mResult.MessageList.Add(message);

            }

        }



        /// <summary>
        /// Looks up the origin property in the family of the origin document type and the
        /// destination property in the family of the destination type. Returns an error only when
        /// both lookups are valid and they differ in TipoValoreUnitario or CalcoliSuImponibile. If
        /// either lookup is invalid, the method returns null, the same as for a congruent pair. In
        /// the message, {0} is the destination name and {1} the origin name.
        /// </summary>
        private MessageItem CheckCongruenzaProprietà(string proprietaOrigine, string proprietaDestinazione)

        {

            var ProprietaOrigine = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine), proprietaOrigine);

            var ProprietaDestinazione = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione), proprietaDestinazione);



            if (ProprietaOrigine.IsValid && ProprietaDestinazione.IsValid)

            {

                if (ProprietaOrigine.TipoValoreUnitario != ProprietaDestinazione.TipoValoreUnitario ||

                    ProprietaOrigine.CalcoliSuImponibile != ProprietaDestinazione.CalcoliSuImponibile)

                {

                    return new MessageItem(@"La Proprietà di Destinazione {0} non è congruente con la proprietà di origine {1} ",

                        -1, "ProprietaDestinazione", MessageType.Error, new string[] { proprietaDestinazione, proprietaOrigine });

                }

            }



            return null;

        }



        /// <summary>
        /// Adds one row to the link temp table tying a source document row to a simulation relation
        /// and to an output row number. Rows added with idRigaElaborazione 0 stay pending until
        /// AggiornaLinkEvasioneDocumenti claims them for the next article row.
        /// </summary>
        private void InserisciLink(DataDB db, TempTable tempTable, int idDocRelationInfo, int idDocumento, int idRiga, int idRigaElaborazione)

        {

            StringBuilder commandSqL = new StringBuilder();

            commandSqL.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, IdDoc, IdRiga, IdRigaElaborazione) ", tempTable.TableName);

            commandSqL.Append("VALUES (@idDocRelationInfo, @idDoc, @idRiga, @IdRigaElaborazione) ");



            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));

            parameters.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));

            parameters.Add(new DataParameter("@idRiga", DataType.Int, idRiga));

            parameters.Add(new DataParameter("@idRigaElaborazione", DataType.Int, idRigaElaborazione));



            db.ExecuteCommand(commandSqL.ToString(), parameters);

        }





        /// <summary>
        /// Inserts one simulation header keyed by idDocRelationInfo, the same key that the article
        /// rows carry in IdDocRelationInfo and that joins headers to rows when the simulation is
        /// read back. The idAnagrafica argument is stored in the IdAnagraficaInput column.
        /// </summary>
        private void InserisciTestaSimulazione(DataDB db, TempTable tabellaMaster, int idDocRelationInfo, int idAnagrafica, string ragioneSocialeFornitore)

        {

            // Creo la String Query di INSERIMENTO

            var commandSQL = new StringBuilder();

            var dataParameters = new DataParameters();



            commandSQL.AppendFormat(@"INSERT INTO {0} (IdDocRelationInfo, RagioneSocialeFornitore, IdAnagraficaInput) ",

                tabellaMaster.TableName);

            commandSQL.Append(@"VALUES (@IdDocRelationInfo, @RagioneSocialeFornitore, @IdAnagrafica )");

            dataParameters.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));

            dataParameters.Add(new DataParameter("@RagioneSocialeFornitore", DataType.String, ragioneSocialeFornitore));

            dataParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));



            db.ExecuteCommand(commandSQL.ToString(), dataParameters);

        }



        /// <summary>
        /// Writes one simulation article row with a single INSERT ... SELECT from the selection
        /// table. Identity values go in as literals: the new IdRiga and NrRiga both take nrRiga,
        /// IdDocRelationInfo takes idRottura, and IdRigaLinkDoc takes the source IdRiga. Amounts
        /// always come from the row built by CreaRigaDocumentoSimulazione. When the source's
        /// ForzaChiusuraRiga is written it lands in ChiudiRigaLinkDoc. After the insert, the
        /// pending link rows are stamped with nrRiga.
        /// </summary>
        private void InserisciRigaArticolo<R>(DataDB db, TempTable tabellaSlave, int idRottura, int nrRiga,

            decimal qtaEvadibile, decimal importoScontoTotale, DataRow dr, Cambio camboDocumento,

            Impostazioni impostazioni, bool quadraImpostaInValuta, TempTable tmpLinkEvasione, decimal pesoNetto,

            decimal pesoLordo, decimal numeroColli, decimal cubaggio, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)

            where R : RigaDocumentoOperativo, new()

        {

            // The computed row supplies Imponibile, Imposta and Totale in every case, and unit,
            // price and discounts only in the cases chosen further down.
            var Riga = CreaRigaDocumentoSimulazione<R>(dr,

                camboDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);



            var dataParameters = new DataParameters();



            var mesColsValueTable = new StringBuilder();



            // The column list and the SELECT list below are built in parallel and must stay
            // aligned one for one. Every conditional block here has a matching block in the SELECT
            // with the same condition, both for the OrdineConto and for the commessa columns.
            mesColsValueTable.AppendFormat(@"INSERT INTO {0} (IdRigaElaborazione, IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, CodArt, Descrizione, Deposito, CodCausale, ",

                tabellaSlave.TableName);

            // Order-to-account destinations take two extra columns. The SELECT fills them from
            // DepositoTerzista and CodCausale2.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineConto)

            {

                mesColsValueTable.Append("Deposito2, CodCausale2, ");

            }

            mesColsValueTable.Append("CodUnMis, Qta, ValoreUnitario, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, Imponibile, Imposta, Totale, NrColli, PesoNetto, PesoLordo, Cubaggio, DataPresuntaConsegna, IdRigaLinkDoc, RigaAccorpata, ImportoSconto, IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, ChiudiRigaLinkDoc ");

            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.BuonoDiPesatura

                || Entity.TipoDocumentoOrigine == TipologiaDocumento.Preventivo && Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineConto)

            {

                mesColsValueTable.Append(", CodCommessa, CodSottocommessa, QtaNonFatturata ) ");

            }

            else

            {

                mesColsValueTable.Append(", QtaNonFatturata) ");

            }





            // IdDoc, nrRiga and idRottura are integers formatted straight into the text. Every
            // other value either comes from the selection table or is a parameter.
            mesColsValueTable.Append("SELECT IdRigaElaborazione, " + DataTableHelper.GetField<int>(dr, "IdDoc").ToString() + ", " + nrRiga.ToString() + ", " + nrRiga.ToString() + ", "

                + idRottura.ToString() + " , ");

            // For a supplier order turned into a weighing slip, TipoRiga 4 is written as 1. All
            // other values are copied unchanged.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.BuonoDiPesatura)

            {

                mesColsValueTable.Append(" CASE TipoRiga WHEN 4 THEN 1 ELSE TipoRiga END, ");

            }

            else

            {

                mesColsValueTable.Append(" TipoRiga, ");

            }



            mesColsValueTable.Append(" CodArt, Descrizione, Deposito, CodCausale1,  ");

            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineConto)

            {

                mesColsValueTable.Append("DepositoTerzista, CodCausale2, ");

            }



            // In these cases unit of measure, quantity, price and discounts come from the row
            // computed by CreaRigaDocumentoSimulazione. Otherwise they are copied from the
            // selection table, and only the quantity is overridden. The block adding the parameters
            // below must use the same condition.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.BuonoDiPesatura

                || Entity.TipoDocumentoOrigine == TipologiaDocumento.UscitaTerzistaProvvisoria)

            {

                mesColsValueTable.Append("@CodUnMis, @QtaEvadibile, @ValoreUnitario, @PercSconto1, @PercSconto2, @PercSconto3, @PercSconto4," +

                    "@ScontoAValore,");

            }

            else

            {

                mesColsValueTable.Append("CodUnMis, @QtaEvadibile," +

                     "ValoreUnitario, PercSconto1, PercSconto2, PercSconto3, PercSconto4, " +

                     " ScontoAValore,");

            }



            // The source IdRiga is appended as a literal into the IdRigaLinkDoc position, right
            // after DataPresuntaConsegna.
            mesColsValueTable.Append("@Imponibile, @Imposta, @Totale, @NrColli, @PesoNetto, @PesoLordo, @Cubaggio, DataPresuntaConsegna, " +

                 DataTableHelper.GetField<int>(dr, "IdRiga").ToString());

            mesColsValueTable.Append(" , @RigaAccorpata, @ImportoScontoTotale ");

            mesColsValueTable.Append(" , IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, ForzaChiusuraRiga ");

            // Same condition as the column list above. If only one of the two changed, the column
            // and value counts would no longer match.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.BuonoDiPesatura

                || Entity.TipoDocumentoOrigine == TipologiaDocumento.Preventivo && Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineConto)

            {

                mesColsValueTable.Append(", CodCommessa, CodSottocommessa ");

            }



            mesColsValueTable.Append(", @QtaNonFatturata ");



            mesColsValueTable.Append("FROM " + Entity.TabellaSelezioni + " ");



            // For provisional subcontractor exits, only rows flagged IsSelected that belong to the
            // row's supplier are copied. Otherwise every selection row with the same IdDoc and
            // IdRiga is copied, selected or not, and each match yields one inserted row.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.UscitaTerzistaProvvisoria)

            {

                dataParameters.Add(new DataParameter("@IdAnagraficaFornitore", DataType.Int, DataTableHelper.GetField<int>(dr, "IdAnagraficaFornitore")));

                mesColsValueTable.AppendFormat("WHERE IdDoc = @IdDoc AND IdRIga = @IdRiga AND {0}.IsSelected <> 0 AND {0}.IdAnagraficaFornitore = @IdAnagraficaFornitore ",

                Entity.TabellaSelezioni);

            }

            else

            {

                mesColsValueTable.AppendFormat("WHERE IdDoc = @IdDoc AND IdRIga = @IdRiga ");

            }

            dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(dr, "IdDoc")));

            dataParameters.Add(new DataParameter("@IdRiga", DataType.Int, DataTableHelper.GetField<int>(dr, "IdRiga")));

            dataParameters.Add(new DataParameter("@QtaNonFatturata", DataType.Decimal, qtaNonFatturata));



            // Same condition as the SELECT branch that references these parameters. Otherwise the
            // quantity comes from qtaEvadibile and the other values stay as read from the
            // selection table.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.BuonoDiPesatura

                || Entity.TipoDocumentoOrigine == TipologiaDocumento.UscitaTerzistaProvvisoria)

            {

                dataParameters.Add(new DataParameter("@CodUnMis", DataType.String, Riga.UnitaMisura));

                dataParameters.Add(new DataParameter("@QtaEvadibile", DataType.Decimal, Riga.Quantita));

                dataParameters.Add(new DataParameter("@ValoreUnitario", DataType.Decimal, Riga.ValoreUnitario));

                dataParameters.Add(new DataParameter("@PercSconto1", DataType.Decimal, Riga.Sconto1));

                dataParameters.Add(new DataParameter("@PercSconto2", DataType.Decimal, Riga.Sconto2));

                dataParameters.Add(new DataParameter("@PercSconto3", DataType.Decimal, Riga.Sconto3));

                dataParameters.Add(new DataParameter("@PercSconto4", DataType.Decimal, Riga.Sconto4));

                dataParameters.Add(new DataParameter("@ScontoAValore", DataType.Decimal, Riga.ScontoAValore));

            }

            else

            {

                dataParameters.Add(new DataParameter("@QtaEvadibile", DataType.Decimal, qtaEvadibile));

            }



            dataParameters.Add(new DataParameter("@NrColli", DataType.Int, numeroColli));

            dataParameters.Add(new DataParameter("@PesoNetto", DataType.Decimal, pesoNetto));

            dataParameters.Add(new DataParameter("@PesoLordo", DataType.Decimal, pesoLordo));

            dataParameters.Add(new DataParameter("@Cubaggio", DataType.Decimal, cubaggio));

            // The row counts as merged when the source RotturaArticolo exceeds 1: a value of 3
            // gives true, while 1 or 0 gives false.
            dataParameters.Add(new DataParameter("@RigaAccorpata", DataType.Boolean, DataTableHelper.GetField<int>(dr, "RotturaArticolo") > 1));

            // The discount amount follows the same split as the prices: the computed row's
            // ImportoSconto when the prices were computed, otherwise the importoScontoTotale
            // argument.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.BuonoDiPesatura

                || Entity.TipoDocumentoOrigine == TipologiaDocumento.UscitaTerzistaProvvisoria)

            {

                dataParameters.Add(new DataParameter("@ImportoScontoTotale", DataType.Decimal, Riga.ImportoSconto));

            }

            else

            {

                dataParameters.Add(new DataParameter("@ImportoScontoTotale", DataType.Decimal, importoScontoTotale));

            }

            dataParameters.Add(new DataParameter("@Imponibile", DataType.Decimal, Riga.Imponibile));

            dataParameters.Add(new DataParameter("@Imposta", DataType.Decimal, Riga.Imposta));

            dataParameters.Add(new DataParameter("@Totale", DataType.Decimal, Riga.Totale));



            db.ExecuteCommand(mesColsValueTable.ToString(), dataParameters);



            // Must run after the row insert, so that the link rows written for this article get
            // its row number.
            AggiornaLinkEvasioneDocumenti(db, tmpLinkEvasione, nrRiga);

        }



        /// <summary>
        /// Claims every link row still at idRigaElaborazione 0 for the given row number. Rows
        /// stamped by earlier calls are left as they are. So the caller must insert an article's
        /// links with 0 before writing the next article, or they will be attributed to whichever
        /// row is written next.
        /// </summary>
        private void AggiornaLinkEvasioneDocumenti(DataDB db, TempTable tmpLinkEvasione, int idRigaElaborazione)

        {

            var dataParameters = new DataParameters();

            var mesColsValueTable = new StringBuilder();



            mesColsValueTable.AppendFormat("UPDATE {0} SET idRigaElaborazione = @idRigaElaborazione ", tmpLinkEvasione.TableName);

            mesColsValueTable.Append("WHERE idRigaElaborazione = 0 ");

            dataParameters.Add(new DataParameter("@idRigaElaborazione", DataType.Int, idRigaElaborazione));

            db.ExecuteCommand(mesColsValueTable.ToString(), dataParameters);

        }



        #region LEGGI DATI



        /// <summary>
        /// Copies the stored negative check list for the transformation into two temp tables,
        /// headers and error rows. They are linked one to many on IdDocRelationInfo, and the result
        /// is assigned to the entity. The same parameter set serves both queries.
        /// </summary>
        private void LeggiListaControllo(DocumentMorphingEntity documentMorphingEntity, int idTrasformazione)

        {

            var db = DataDBFactory.DBCreate();

            var commandSql = new StringBuilder();

            var dataParameters = new DataParameters();



            dataParameters.Add(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));



            var queryMaster = new StringBuilder();

            var querySlave = new StringBuilder();



            queryMaster.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiListaControlloNegativoTeste ",

                TempTablePlaceHolder);

            queryMaster.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");



            querySlave.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiListaControlloNegativoRighe ",

                TempTablePlaceHolder);

            querySlave.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");



            PropertyRelation pR = new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int);



            TempTable1N listaControlloNegativo = CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("ListaControlloNegativo",

                queryMaster.ToString(),dataParameters, querySlave.ToString(),dataParameters, pR);



            documentMorphingEntity.ListaControlloNegativo = listaControlloNegativo;

        }



        /// <summary>
        /// Rebuilds the simulation from the persisted tables. SM and SS choose the header and row
        /// types. Rows are read ordered by IdDocRelationInfo and then IdRiga, and headers link to
        /// rows on IdDocRelationInfo. The link rows are loaded into a separate temp table.
        /// </summary>
        private void LeggiSimulazione<SM, SS>(DocumentMorphingEntity documentMorphingEntity, int idTrasformazione)

            where SM : TestaSimulazioneDocumento, new()

            where SS : RigaSimulazioneDocumento, new()

        {

            var db = DataDBFactory.DBCreate();

            var sqlTeste = new StringBuilder();

            var sqlRighe = new StringBuilder();

            var sqlLink = new StringBuilder();



            var dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));



            sqlTeste.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiSimulazioneTeste ", TempTablePlaceHolder);

            sqlTeste.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");



            sqlRighe.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiSimulazioneRighe ", TempTablePlaceHolder);

            sqlRighe.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ORDER BY IdDocRelationInfo,IdRiga");



            PropertyRelation pR = new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int);



            // Tabella di simulazione

            TempTable1N simulazione = CreateTempTable1N<SM, SS>("SimulazioneOrdini", sqlTeste.ToString(), dataParameters, sqlRighe.ToString(), dataParameters, pR);





            // IdDocumento is renamed IdDoc so that the loaded link table has the same column names
            // InserisciLink writes.
            sqlLink.AppendFormat("SELECT IdTrasformazioneDocumenti, IdDocRelationInfo, IdDocumento AS IdDoc, IdRiga, IdRigaElaborazione INTO {0} FROM SSTTrasformazioneDocumentiLinkDocumenti ", TempTablePlaceHolder);

            sqlLink.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");



            // Simulazione Chiusura Documenti

            TempTable linkEvasioneDocumenti = CreateTempTable<LinkChiusuraDocumentiStato>("LinkChiusuraDocumenti", sqlLink.ToString(), dataParameters);



            documentMorphingEntity.Simulazione = simulazione;

            documentMorphingEntity.TabelleLinkEvasioneDocumenti = linkEvasioneDocumenti;

        }



        /// <summary>
        /// Returns null when no row exists for the id. Otherwise it deserializes the Entita text
        /// written by SalvaTestaStato, then sets IdTrasformazioneDocumenti from the argument
        /// instead of relying on the value held in the serialized text.
        /// </summary>
        private DocumentMorphingEntity LeggiTestaStato(int idTrasformazione)

        {

            DocumentMorphingEntity entity = null;



            var db = DataDBFactory.DBCreate();

            var sb = new StringBuilder();

            var parameter = new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione);



            // Prelevo la serializzazione del documento

            sb.Append("SELECT Entita FROM SSTTrasformazioneDocumenti WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");



            DataTable dataTable = new DataTable();

            db.ExecuteRead(dataTable, sb.ToString(), parameter);

            if (dataTable.Rows.Count > 0)

            {

                entity = (DocumentMorphingEntity)(SerializeHelper.DataContractDeserialize((string)dataTable.Rows[0]["Entita"]));

                entity.IdTrasformazioneDocumenti = idTrasformazione;

            }



            return entity;

        }



        #endregion



        #region UTILITY



        /// <summary>
        /// Copies the Selezione column into IsSelected on every row of the table, since there is no
        /// WHERE clause. It runs on its own DataDB, outside any caller's transaction.
        /// </summary>
        private void PropagaSelezioni(string tableName)

        {

            var db = DataDBFactory.DBCreate();

            var commandSQL = new StringBuilder();

            commandSQL.AppendFormat("UPDATE {0} SET IsSelected = Selezione ", tableName);

            db.ExecuteCommand(commandSQL.ToString());

        }



        /// <summary>
        /// Runs the whole save in one transaction. The earlier state for the id is removed first,
        /// so the rows written next replace the previous ones. If selection rows exist, it writes
        /// the header and then each section present on the entity, assigns the id and commits. If
        /// none exist, it removes the state, commits, and deletes the matching wizard state entry.
        /// On any exception it rolls back and returns the message as an error, and the connection
        /// is closed in every case.
        /// </summary>
        private MessageItem EseguiSaveState(AbstractWizardEntity entity, int idState)

        {

            var db = DataDBFactory.DBCreate();

            MessageItem message = null;

            // This local hides the Entity property only inside this method. SalvaTestaStato and
            // SalvaListaControlloNegativo read the engine's own Entity property, not the argument
            // passed here.
            var Entity = (DocumentMorphingEntity)entity;

            int NewIdState = 0;



            try

            {

                db.Open();

                db.BeginTransaction();



                // Cancellazione stato in corso

                if (Entity.IdTrasformazioneDocumenti != 0)

                {

                    CancellaStato(db, Entity.IdTrasformazioneDocumenti);

                }



                NewIdState = idState;



                if (CheckEsistenzaRigheSelezione(db))

                {

                    SalvaTestaStato(db, NewIdState);



                    if (!string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))

                    {

                        SalvaSelezioni(db, NewIdState, entity);

                    }



                    if (Entity.Simulazione != null)

                    {

                        SalvaSimulazione(db, NewIdState, entity);

                    }



                    if (Entity.ListaControlloNegativo != null)

                    {

                        SalvaListaControlloNegativo(db, NewIdState);

                    }





                    Entity.IdTrasformazioneDocumenti = NewIdState;

                    db.CommitTransaction();

                }

                else

                {

                    // Distruggo lo stato in corso perchè non ho elaborazioni da persistire

                    CancellaStato(db, Entity.IdTrasformazioneDocumenti);

                    db.CommitTransaction();



                    // First throws if no saved state has this id. The state is marked Deleted
                    // before being handed to ExecuteDeleteState.
                    WizardState state = GetSavedStates().Where(a => a.Id == Entity.IdTrasformazioneDocumenti).First();

                    state.State = EntityState.Deleted;

                    ExecuteDeleteState(state);

                }

            }

            catch (Exception ex)

            {

                db.RollbackTransaction();

                message = new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() });

            }

            finally

            {

                db.Close();

            }



            return message;

        }



        /// <summary>
        /// Clears the in-transformation flag on the document rows and removes the stored state, all
        /// in one transaction. Any failure is rolled back and returned as an error message instead
        /// of being thrown.
        /// </summary>
        private MessageItem EseguiDeleteState(int idState)

        {

            var db = DataDBFactory.DBCreate();

            MessageItem message = null;



            try

            {

                db.Open();

                db.BeginTransaction();



                AggiornaStatoTrasformazioneRigheDocumenti(db, idState, false);

                CancellaStato(db, idState);



                db.CommitTransaction();

            }

            catch (Exception ex)

            {

                db.RollbackTransaction();

                message = new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() });

            }

            finally

            {

                db.Close();

            }



            return message;

        }



        /// <summary>
        /// Calls a stored procedure that sets the InTrasformazione flag to stato for the document
        /// rows tied to the transformation. Every call in this class passes false.
        /// </summary>
        private void AggiornaStatoTrasformazioneRigheDocumenti(DataDB db, int idTrasformazione, bool stato)

        {

            new StringBuilder();

            DataParameters dataParameters = new DataParameters();



            dataParameters.Add(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));

            dataParameters.Add(new DataParameter("@InTrasformazione", DataType.Boolean, stato));



            db.ExecuteStoredProc("SSTAggiornaStatoTrasformazioneRigheDocumenti", dataParameters);

        }



        /// <summary>
        /// Releases the document rows by clearing their flag before the state itself is deleted.
        /// Both steps run on the caller's connection and transaction.
        /// </summary>
        private void CancellaStato(DataDB db, int idTrasformazione)

        {

            new StringBuilder();

            DataParameter dbParameter = new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione);



            AggiornaStatoTrasformazioneRigheDocumenti(db, idTrasformazione, false);



            db.ExecuteStoredProc("SSTCancellaStatoTrasformazioneDocumenti", dbParameter);

        }



        /// <summary>
        /// Stores the header of the state: description, fattura flag, the application date taken
        /// from the current user context, and the whole entity serialized as a data contract.
        /// LeggiTestaStato later deserializes that text.
        /// </summary>
        private void SalvaTestaStato(DataDB db, int idTrasformazione)

        {

            var mesColsValueTable = new StringBuilder();

            var dataParameters = new DataParameters();



            dataParameters.Add(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));

            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, Entity.DescrizioneStato));

            dataParameters.Add(new DataParameter("@Entita", DataType.String, SerializeHelper.DataContractSerialize(Entity, false)));

            dataParameters.Add(new DataParameter("@IsFatturazione", DataType.Boolean, Entity.IsFatturazione));

            dataParameters.Add(new DataParameter("@Data", DataType.Date, UserContext.Current.DataApplicazione));



            mesColsValueTable.Append("INSERT INTO SSTTrasformazioneDocumenti ");

            mesColsValueTable.Append("(IdTrasformazioneDocumenti, Descrizione, Entita, IsFatturazione, Data) ");

            mesColsValueTable.Append("VALUES (@IdTrasformazioneDocumenti, @Descrizione, @Entita, @IsFatturazione, @Data)");



            db.ExecuteCommand(mesColsValueTable.ToString(), dataParameters);

        }

        /// <summary>
        /// Copies the temp header and error tables of the negative check list into the permanent
        /// tables, stamping each row with the transformation id. The builder is cleared and the
        /// parameter set reused for the second statement.
        /// </summary>
        private void SalvaListaControlloNegativo(DataDB db, int idTrasformazione)

        {

            var mesColsValueTable = new StringBuilder();

            var dataParameters = new DataParameters();



            dataParameters.Add(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));



            mesColsValueTable.Append("INSERT INTO SSTTrasformazioneDocumentiListaControlloNegativoTeste (IdTrasformazioneDocumenti, IdDocRelationInfo, RagioneSociale, TipoDocumento) ");

            mesColsValueTable.Append(" SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, IdDocRelationInfo, RagioneSociale, TipoDocumento ");

            mesColsValueTable.AppendFormat(" FROM {0} ", Entity.ListaControlloNegativo.Master.TableName);

            db.ExecuteCommand(mesColsValueTable.ToString(), dataParameters);



            mesColsValueTable.Clear();



            mesColsValueTable.Append("INSERT INTO SSTTrasformazioneDocumentiListaControlloNegativoRighe (IdTrasformazioneDocumenti, IdDocRelationInfo, Errore, TipoErrore, IdColumn) ");

            mesColsValueTable.Append(" SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, IdDocRelationInfo, Errore, TipoErrore, IdColumn ");

            mesColsValueTable.AppendFormat(" FROM {0} ", Entity.ListaControlloNegativo.Slave.TableName);



            db.ExecuteCommand(mesColsValueTable.ToString(), dataParameters);

        }

        /// <summary>
        /// Returns one more than the highest stored transformation id. An empty table gives 0 + 1 =
        /// 1, and a highest id of 7 gives 8.
        /// </summary>
        private int CalcoloProssimoNumero()

        {

            var db = DataDBFactory.DBCreate();

            var sb = new StringBuilder();



            sb.Append("SELECT isnull(Max(IdTrasformazioneDocumenti),0) as MaxId FROM SSTTrasformazioneDocumenti ");



            DataTable dataTable = new DataTable();

            db.ExecuteRead(dataTable, sb.ToString());



            if (dataTable.Rows.Count > 0)

            {

                return (Int32)dataTable.Rows[0]["MaxId"] + 1;

            }

            else

            {

                return 1;

            }

        }



        /// <summary>
        /// Picks the numbering code from the row according to document type. Supplier orders and
        /// provisional subcontractor exits use CodClasse, supplier quotation requests use
        /// CodBollettario, and every other type returns an empty string.
        /// </summary>
        private string AssegnaClasseNumerazione(TipologiaDocumento tipoDocumento, DataRow dr)

        {

            string value = string.Empty;



            switch (tipoDocumento)

            {

                case TipologiaDocumento.OrdineAFornitore:

                case TipologiaDocumento.UscitaTerzistaProvvisoria:

                    value = DataTableHelper.GetField<string>(dr, "CodClasse");

                    break;

                case TipologiaDocumento.RichiestaDiOffertaFornitore:

                    value = DataTableHelper.GetField<string>(dr, "CodBollettario");

                    break;

            }



            return value;

        }



        #endregion

    }



}
