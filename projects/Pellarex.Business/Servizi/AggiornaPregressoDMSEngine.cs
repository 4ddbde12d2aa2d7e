/*
 * Rebuilds the full-text search text of DMS documents whose DataOperazione falls in the entity's
 * date range, as the final step of a wizard. ToLastState runs the whole job: it selects the
 * documents, joins each one's metadata values from tags flagged IncludiFullText with its free
 * tags, and inserts or updates one DMSDocInfoFullText row per document. The outcome goes into temp
 * tables: a single-row success table, or a master/detail error table with one header row and one
 * child row per message. The tables are created on the first run and emptied on later ones, and
 * then both are added to the result. Read and ToFirstState both reset the range to the start date
 * derived from the application date and an empty end date.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
    public class AggiornaPregressoDMSEngine : WizardEngineBase
    {
        /// <summary>
        /// Protected, so only a derived engine can create it; the item name goes straight to
        /// WizardEngineBase.
        /// </summary>
        protected AggiornaPregressoDMSEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Casts the base mEntity on every access, so the engine only works when the base was given
        /// an AggiornaPregressoDMSEntity.
        /// </summary>
        protected AggiornaPregressoDMSEntity Entity => (AggiornaPregressoDMSEntity)mEntity;

        /// <summary>
        /// Performs no validation, so any date range, including an empty or reversed one, reaches
        /// the query.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
        }

        protected override ResultEntity ToFirstState()
        {
            var _result = new ResultEntity();

            // The start date is PrimoGiornoMese applied to the application date moved back two
            // years.
            Entity.DataInizio = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.AddYears(-2));
            // DataFine becomes DBHelper.NullDateValue; the query in GetIdDocDaAggiornare drops the
            // upper bound when the parameter compares equal to ''.
            Entity.DataFine = DBHelper.NullDateValue;

            return _result;
        }

        /// <summary>
        /// Intermediate steps do no work and return an empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            var _result = new ResultEntity();

            return _result;
        }

        protected override ResultEntity ToPreviousState()
        {
            var _result = new ResultEntity();

            return _result;
        }

        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            // All database work happens only when the wizard reaches its last state.
            UpdateFullTextData(result);

            return result;
        }

        protected override AbstractWizardEntity Read()
        {
            // base.Read runs first, then the date defaults overwrite whatever range it loaded.
            base.Read();

            Entity.DataInizio = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.AddYears(-2));
            Entity.DataFine = DBHelper.NullDateValue;

            return Entity;
        }

        private void UpdateFullTextData(ResultEntity result)
        {
            // A null EsitoNegativo marks the first run, so both tables are created together; on
            // later runs their rows are deleted so results from an earlier run do not mix with the
            // new ones.
            if (Entity.EsitoNegativo == null)
            {
                Entity.Esito = CreaTabelleEsitoPositivo();
                Entity.EsitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito();
            }

            // Any exception while reading or saving becomes a single negative message, and finally
            // still returns both tables, Esito first and EsitoNegativo second.
            try
            {
                DataDB db = DataDBFactory.DBCreate();
                List<DMSDocInfo> idDocInfos = GetIdDocDaAggiornare(db);

                // No matching documents counts as a failure, and the message suggests widening the
                // period.
                if (idDocInfos.Count > 0)
                {
                    List<DMSDocFullTextSearchItem> listaFullText = new List<DMSDocFullTextSearchItem>();

                    // All texts are built in memory first; nothing is written until every document
                    // has been read.
                    GetListaMetadati(db, idDocInfos, listaFullText);

                    SalvaMetadatiAggiornati(db, listaFullText);

                    // The success row is written only after every document has been saved without
                    // an exception.
                    RiempiTabellaEsitoPositivo();
                }
                else
                {
                    MessageList messageList = new MessageList();
                    messageList.Add(new MessageItem("Non sono stati trovati dati da aggiornare. Si consiglia di ampliare il periodo di analisi", -1, MessageType.Error));
                    RiempiTabelleEsitoNegativo(messageList);
                }
            }
            catch (Exception ex)
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem(ex.Message, -1, MessageType.Error));
                RiempiTabelleEsitoNegativo(messageList);
            }
            finally
            {
                Refresh(Entity.Esito);
                Refresh(Entity.EsitoNegativo);

                result.Data.Add(Entity.Esito);
                result.Data.Add(Entity.EsitoNegativo);
            }
        }

        private List<DMSDocInfo> GetIdDocDaAggiornare(DataDB db)
        {
            List<DMSDocInfo> docList = new List<DMSDocInfo>();

            StringBuilder strSQL = new StringBuilder();
            DataParameters dbParameters = new DataParameters();

            dbParameters.Add(new DataParameter("@DataInizio", DataType.Date, Entity.DataInizio));
            dbParameters.Add(new DataParameter("@DataFine", DataType.Date, Entity.DataFine));

            strSQL.Append("SELECT IdDoc, RicercaLibera FROM DMSDocInfo ");
            // Each bound applies only when its parameter is not ''; both bounds are inclusive on
            // DataOperazione.
            strSQL.Append("WHERE (ISNULL(@DataInizio, '') = '' OR (ISNULL(@DataInizio, '') <> '' AND DataOperazione >= @DataInizio)) ");
            strSQL.Append("AND (ISNULL(@DataFine, '') = '' OR(ISNULL(@DataFine, '') <> '' AND DataOperazione <= @DataFine)) ");

            return db.ExecuteRead<List<DMSDocInfo>>(strSQL.ToString(), dbParameters);
        }

        /// <summary>
        /// Upserts one row per item: a count query decides between INSERT and UPDATE for that
        /// IdDoc.
        /// </summary>
        private static void SalvaMetadatiAggiornati(DataDB db, List<DMSDocFullTextSearchItem> listaFullText)
        {
            foreach (DMSDocFullTextSearchItem fullText in listaFullText)
            {
                StringBuilder queryString = new StringBuilder();

                queryString.Append("SELECT COUNT(*) FROM DMSDocInfoFullText WHERE IDDoc = @IdDoc");

                DataParameters dbParameters = new DataParameters();

                dbParameters.Add(new DataParameter("@IdDoc", DataType.Int, fullText.IdDoc));
                // The same parameter set serves both the count and the write; the count query does
                // not reference @FullTextSearch.
                dbParameters.Add(new DataParameter("@FullTextSearch", DataType.String, fullText.Valore));

                int nrRecord = (int)db.ExecuteScalar<int>(queryString.ToString(), dbParameters);

                // The builder is emptied and reused, so it holds only the write statement when it
                // is executed.
                queryString.Clear();

                ComponiSQLSalvataggio(queryString, nrRecord);

                db.ExecuteCommand(queryString.ToString(), dbParameters);
            }
        }

        private static void ComponiSQLSalvataggio(StringBuilder sqlInsertOrUpdate, int nrRecord)
        {
            // Zero rows means INSERT; any other count, more than one included, means UPDATE, which
            // rewrites every row with that IDDoc.
            if (nrRecord == 0)
            {
                sqlInsertOrUpdate.Append("INSERT INTO DMSDocInfoFullText (IDDoc, FullTextSearch) ");
                sqlInsertOrUpdate.Append("VALUES(@IdDoc, @FullTextSearch) ");
            }
            else
            {
                sqlInsertOrUpdate.Append("UPDATE DMSDocInfoFullText ");
                sqlInsertOrUpdate.Append("SET FullTextSearch = @FullTextSearch ");
                sqlInsertOrUpdate.Append("WHERE IDDoc = @IdDoc ");
            }
        }

        private void GetListaMetadati( DataDB db, List<DMSDocInfo> testeDocumenti, List<DMSDocFullTextSearchItem> listaFullText)
        {
            // Runs one metadata query per document, so the query count grows with the number of
            // documents.
            foreach (var doc in testeDocumenti)
            {
                var sqlMetadata = GetSQLMetadati();

                var listaMetadatiSalvati = new List<DMSDocInfoMetadata>();

                listaMetadatiSalvati.AddRange(db.ExecuteRead<List<DMSDocInfoMetadata>>(sqlMetadata.ToString(), new DataParameter("IdDoc", DataType.Int, doc.IDDoc)));

                StringBuilder strSQLListaMetadati = FillListaMetadati(doc, listaMetadatiSalvati);

                if (!string.IsNullOrEmpty(strSQLListaMetadati.ToString()))
                {
                    // Trim removes the leading separator space that FillListaMetadati puts before
                    // the first value.
                    listaFullText.Add(new DMSDocFullTextSearchItem(doc.IDDoc, strSQLListaMetadati.ToString().Trim()));
                }
            }
        }

        /// <summary>
        /// Puts a space before each value and then the free tags; for values "A" and "B" with
        /// FreeTags "x" it returns " A B x", which the caller trims to "A B x". A null FreeTags
        /// adds only " ".
        /// </summary>
        private StringBuilder FillListaMetadati(DMSDocInfo doc, List<DMSDocInfoMetadata> listaFiltrata)
        {
            var result = new StringBuilder();

            foreach (DMSDocInfoMetadata metadato in listaFiltrata)
            {
                result.Append(" " + metadato.Value);
            }

            result.Append(" " + doc.FreeTags);

            return result;
        }

        private StringBuilder GetSQLMetadati()
        {
            StringBuilder strSQL = new StringBuilder();

            strSQL.Append("SELECT IdDoc, Valore FROM DMSDocInfoMetadati M ");
            strSQL.Append("INNER JOIN DMSTag T ON T.IDTag = M.IDMetadato ");
            // Only metadata whose tag has IncludiFullText = 1 is included; the join matches the
            // metadata id to the tag id.
            strSQL.Append("WHERE M.IdDoc = @IdDoc AND T.IncludiFullText = 1 ");

            return strSQL;
        }

        private TempTable CreaTabelleEsitoPositivo()
        {
            StringBuilder strSQL = new StringBuilder();

            strSQL.Clear();
            // SELECT INTO with WHERE 0 = 1 creates the empty table with this column layout:
            // smallint IdMessaggio and Messaggio up to 50 characters.
            strSQL.Append("SELECT CAST(0 As Smallint) AS IdMessaggio, CAST('' AS  Varchar(50)) AS Messaggio ");
            strSQL.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            return CreateTempTable<RigaEsitoAggiornamentoMetadati>("Esito", strSQL.ToString(), null, true);
        }

        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder strSQL = new StringBuilder();
            StringBuilder strSQLChild = new StringBuilder();

            strSQL.Clear();
            strSQL.Append("SELECT CAST(0 As Smallint) AS IdMessaggio, CAST('' AS  Varchar(50)) AS Messaggio ");
            strSQL.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            // The child table adds an error number and a type, and allows messages up to 255
            // characters, so exception texts longer than the master's 50 characters fit here.
            strSQLChild.AppendFormat("SELECT CAST(0 As Smallint) AS IdMessaggio, CAST(0 As Int) AS IdErrore, CAST(0 As Smallint) AS TipoErrore, CAST('' As Varchar(255)) AS Messaggio ");            
            strSQLChild.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            // Links child rows to their master row through IdMessaggio.
            PropertyRelation propertyRelation = new PropertyRelation("IdMessaggio", "IdMessaggio", DataType.Int);

            return CreateTempTable1N<RigaEsitoAggiornamentoMetadati, RigaEsitoNegativoAggiornamentoMetadati>("EsitoNegativo", strSQL.ToString(), null, strSQLChild.ToString(), null, propertyRelation, false);
        }

        /// <summary>
        /// Deletes rows but keeps the tables, so the same table names are reused between runs; a
        /// table with a blank name is skipped.
        /// </summary>
        private void SvuotaTabelleEsito()
        {
            var db = DataDBFactory.DBCreate();
            var strSQL = new StringBuilder();

            if (Entity.Esito != null)
            {
                if (!string.IsNullOrWhiteSpace(Entity.Esito.TableName))
                {
                    strSQL.Clear();
                    strSQL.AppendFormat("DELETE FROM {0} ", Entity.Esito.TableName);
                    db.ExecuteCommand(strSQL.ToString());
                }
            }

            if (Entity.EsitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Master.TableName))
                {
                    strSQL.Clear();
                    strSQL.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Master.TableName);
                    db.ExecuteCommand(strSQL.ToString());
                }
                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Slave.TableName))
                {
                    strSQL.Clear();
                    strSQL.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Slave.TableName);
                    db.ExecuteCommand(strSQL.ToString());
                }
            }
        }

        private void RiempiTabellaEsitoPositivo()
        {
            StringBuilder strSQL = new StringBuilder();
            DataParameters dbParameters = new DataParameters();
            var db = DataDBFactory.DBCreate();

            // The success table always gets one fixed row, IdMessaggio 1.
            dbParameters.Add(new DataParameter("IdMessaggio", DataType.Int, 1));
            dbParameters.Add(new DataParameter("@Messaggio", DataType.String, "Aggiornamento Metadati Riuscito"));

            strSQL.Clear();
            strSQL.AppendFormat("INSERT INTO {0} ", Entity.Esito.TableName);
            strSQL.Append("(IdMessaggio, Messaggio) ");
            strSQL.Append("VALUES (@IdMessaggio, @Messaggio) ");

            db.ExecuteCommand(strSQL.ToString(), dbParameters);
        }

        private void RiempiTabelleEsitoNegativo(MessageList messageList)
        {
            StringBuilder strFields = new StringBuilder();
            StringBuilder strValues = new StringBuilder();
            StringBuilder strSQLMaster = new StringBuilder();
            StringBuilder strSQLChild = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            strFields.Append("IdMessaggio, Messaggio ");
            strValues.Append("@IdMessaggio, @Messaggio ");

            // The master gets one fixed header row with IdMessaggio 1, whatever the number of
            // messages.
            strSQLMaster.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", Entity.EsitoNegativo.Master.TableName, strFields, strValues);

            DataParameters resultMasterDBParameters = new DataParameters();

            resultMasterDBParameters.Add(new DataParameter("@IdMessaggio", DataType.Int, 1));
            resultMasterDBParameters.Add(new DataParameter("@Messaggio", DataType.String, "Errore nell'aggiornamento dei metadati"));

            db.ExecuteCommand(strSQLMaster.ToString(), resultMasterDBParameters);


            strSQLChild.AppendFormat("INSERT INTO {0} (IdMessaggio, IdErrore, Messaggio, TipoErrore) VALUES (@IdMessaggio, @IdErrore, @Messaggio, @TipoErrore)", Entity.EsitoNegativo.Slave.TableName);

            // Error numbers start at 1 in list order; two messages give IdErrore 1 and 2, both
            // with IdMessaggio 1 so they attach to the single header row.
            int i = 1;
            foreach (var item in messageList)
            {
                // A fresh parameter set is built for each message so no value carries over from
                // the previous row.
                resultMasterDBParameters = new DataParameters();

                resultMasterDBParameters.Add(new DataParameter("@IdMessaggio", DataType.Int, 1));
                resultMasterDBParameters.Add(new DataParameter("@IdErrore", DataType.Int, i++));
                resultMasterDBParameters.Add(new DataParameter("@Messaggio", DataType.String, item.Text));
                // The message type is converted to Int16 to match the smallint TipoErrore column.
                resultMasterDBParameters.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(item.Type)));

                db.ExecuteCommand(strSQLChild.ToString(), resultMasterDBParameters);
            }
        }
    }
}
