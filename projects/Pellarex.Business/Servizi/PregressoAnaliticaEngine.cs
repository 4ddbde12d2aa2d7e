/*
 * Back-fills analytic account codes, analytic causal codes and allocation types on existing
 * document rows and stock-movement rows for one financial year, then records the outcome in temp
 * tables. Read stores the current year's code in the entity. Only ToLastState does any work: it
 * calls Esito, which creates the outcome temp tables on the first run or empties them on later
 * runs, and then calls AggiornaPregresso. AggiornaPregresso runs every UPDATE in one transaction.
 * After a commit it writes a success row; after a rollback it writes a failure row plus a detail
 * row holding the exception message.
 */
using System;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Servizi
{
    public class PregressoAnaliticaEngine : WizardEngineBase
    {

        protected PregressoAnaliticaEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// Typed view of the shared wizard entity. The as cast yields null if mEntity holds another
        /// type, and every member below dereferences it.
        /// </summary>
        protected PregressoAnaliticaEntity Entity { get { return this.mEntity as PregressoAnaliticaEntity; } }
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            AlbeTorCommon.GetParametriAziendaChiusuraApertura(base.AlbeTor);
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(base.AlbeTor);
            // Only the year code is kept here; AggiornaPregresso later reloads the year by this
            // code to get its start and end dates.
            Entity.Esercizio = esercizio.CodiceEsercizio;
            return Entity;
        }
        /// <summary>
        /// No validation: any entity state is accepted when moving between steps.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation) { }
        /// <summary>
        /// The first, next and previous steps return empty results; the update itself happens only
        /// on ToLastState.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }
        protected override ResultEntity ToNextState()
        {
            return new ResultEntity();
        }
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();
            Esito(result);
            return result;
        }
        private void Esito(ResultEntity result)
        {
            // A null EsitoNegativo marks the first run on this entity, so both temp tables are
            // created together. On later runs the existing tables are emptied, so the result shows
            // only the latest run's outcome. Only EsitoNegativo is tested, which relies on Esito
            // having been created alongside it.
            if (Entity.EsitoNegativo == null)
            {
                Entity.Esito = CreaTabelleEsitoPositivo();
                Entity.EsitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito();
            }
            AggiornaPregresso(result);
        }
        private TempTable CreaTabelleEsitoPositivo()
        {
            StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.Clear();
            // SELECT INTO with WHERE 0 = 1 copies no rows, so it only creates an empty table with
            // these column names and types.
            sqlCommand.Append("SELECT CAST(0 As Smallint) AS Esercizio, CAST('' AS  Varchar(50)) AS Descrizione ");
            sqlCommand.AppendFormat("INTO {0} WHERE 0 = 1 ", base.TempTablePlaceHolder);
            return CreateTempTable<RigaEsitoPregressoAnalitica>("Esito", sqlCommand.ToString(), null, true);
        }
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder masterSql = new StringBuilder();
            masterSql.Clear();
            masterSql.Append("SELECT CAST(0 As Smallint) AS Esercizio, CAST('' AS  Varchar(50)) AS Descrizione ");
            masterSql.AppendFormat("INTO {0} WHERE 0 = 1 ", base.TempTablePlaceHolder);
            StringBuilder slaveSql = new StringBuilder();
            // The detail table holds one row per error, tied back to its master row through
            // Esercizio.
            slaveSql.AppendFormat("SELECT CAST(0 As Smallint) AS Esercizio, CAST(0 As Int) AS IdErrore, CAST(0 As Smallint) AS TipoErrore, CAST('' As Varchar(255)) AS Messaggio ");
            slaveSql.AppendFormat("INTO {0} WHERE 0 = 1 ", base.TempTablePlaceHolder);
            // Master and detail are linked by their Esercizio columns, compared as integers, so a
            // year's error rows belong to that year's master row.
            PropertyRelation relations = new PropertyRelation("Esercizio", "Esercizio", DataType.Int);
            return CreateTempTable1N<RigaEsitoPregressoAnalitica, RigaErroreEsitoNegativoPregressoAnalitica>("EsitoNegativo", masterSql.ToString(), null, slaveSql.ToString(), null, relations, false);
        }
        private void SvuotaTabelleEsito()
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlCommand = new StringBuilder();

            // Tables whose name is null or blank are skipped, so only named tables are emptied.
            if (Entity.Esito != null && !string.IsNullOrWhiteSpace(Entity.Esito.TableName))
            {
                sqlCommand.Clear();
                sqlCommand.AppendFormat("DELETE FROM {0} ", Entity.Esito.TableName);
                dataDb.ExecuteCommand(sqlCommand.ToString());
            }
            if (Entity.EsitoNegativo != null)
            {
                // Master and detail are checked separately, so the detail table is still emptied
                // when the master has no name.
                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Master.TableName))
                {
                    sqlCommand.Clear();
                    sqlCommand.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Master.TableName);
                    dataDb.ExecuteCommand(sqlCommand.ToString());
                }
                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Slave.TableName))
                {
                    sqlCommand.Clear();
                    sqlCommand.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Slave.TableName);
                    dataDb.ExecuteCommand(sqlCommand.ToString());
                }
            }
        }
        /// <summary>
        /// Writes a single success row for the updated year. It is called only after
        /// CommitTransaction, so this row appears only when every UPDATE was committed.
        /// </summary>
        private void RiempiTabellaEsitoPositivo()
        {
            StringBuilder sql = new StringBuilder();
            DataParameters sqlParameters = new DataParameters();
            DataDB dataDb = DataDBFactory.DBCreate();
            sqlParameters.Add(new DataParameter("Esercizio", DataType.Int, Entity.Esercizio));
            sqlParameters.Add(new DataParameter("Descrizione", DataType.String, "Aggiornamento Pregersso Analitica"));
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", Entity.Esito.TableName);
            sql.Append("(Esercizio, Descrizione) ");
            sql.Append("VALUES (@Esercizio, @Descrizione) ");
            dataDb.ExecuteCommand(sql.ToString(), sqlParameters);
        }
        /// <summary>
        /// Records a failure as one master row for the year plus one detail row holding the
        /// exception message, with IdErrore fixed at 1. It runs after the rollback on its own
        /// DataDB instance, so the rollback does not undo these inserts.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(Exception ex)
        {
            StringBuilder sqlColumnsList = new StringBuilder();
            StringBuilder sqlValueList = new StringBuilder();
            StringBuilder sqlInsert = new StringBuilder();
            StringBuilder sqlInsertSlave = new StringBuilder();
            DataDB dataDb = DataDBFactory.DBCreate();
            
            sqlColumnsList.Append("Esercizio, Descrizione ");
            sqlValueList.Append("@Esercizio, @Descrizione ");
            sqlInsert.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", Entity.EsitoNegativo.Master.TableName, sqlColumnsList, sqlValueList);

            DataParameters sqlParameters = new DataParameters();
            sqlParameters.Add(new DataParameter("@Esercizio", DataType.Int, Entity.Esercizio));
            sqlParameters.Add(new DataParameter("@Descrizione", DataType.String, "Errore nell'aggiornamento"));
            dataDb.ExecuteCommand(sqlInsert.ToString(), sqlParameters);

            sqlInsertSlave.AppendFormat("INSERT INTO {0} (Esercizio, IdErrore, Messaggio, TipoErrore) VALUES (@Esercizio, @IdErrore, @Messaggio, @TipoErrore)", Entity.EsitoNegativo.Slave.TableName);

            sqlParameters = new DataParameters();
            sqlParameters.Add(new DataParameter("@Esercizio", DataType.Int, Entity.Esercizio));
            sqlParameters.Add(new DataParameter("@IdErrore", DataType.Int, 1));
            sqlParameters.Add(new DataParameter("@Messaggio", DataType.String, ex.Message));
            // MessageType.Error is converted to a short to match the Smallint TipoErrore column.
            sqlParameters.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(MessageType.Error)));
            dataDb.ExecuteCommand(sqlInsertSlave.ToString(), sqlParameters);
        }
        private void AggiornaPregresso(ResultEntity result)
        {
            // The year is reloaded by code to get its date range. Every statement below touches
            // only rows whose registration date lies within that range, and BETWEEN includes both
            // ends, so a document dated exactly on DataFine is updated.
            Esercizio esercizioDaAggiornare = AlbeTorCommon.GetEsercizio(base.AlbeTor, Entity.Esercizio);

            DataParameters sqlParameters = new DataParameters();
            sqlParameters.Add(new DataParameter("Esercizio", DataType.Int, Entity.Esercizio));
            sqlParameters.Add(new DataParameter("DataInizioEsercizio", DataType.Date, esercizioDaAggiornare.DataInizio));
            sqlParameters.Add(new DataParameter("DataFineEsercizio", DataType.Date, esercizioDaAggiornare.DataFine));
           
            DataDB dataDb = DataDBFactory.DBCreate();
            try
            {
                // All UPDATEs run inside this single transaction, so either the whole back-fill
                // commits or none of it remains.
                dataDb.Open();
                dataDb.BeginTransaction();

                // Copies the commessa analytic account from the linked analytic movement row onto
                // each ATTDocRighe row. A row must match both the header's movement link and its
                // own IdRiga, and rows with TipoRiga 3 are left unchanged.
                string sqlCmd = $@"UPDATE R SET CodContoAnaliticoCOM = ANA.CodContoAnalitico
                        FROM ATTDocRighe R 
                        INNER JOIN ATTDocTeste T ON T.IdDoc = R.IdDoc
                        INNER JOIN ANAMovCommessaRighe ANA ON T.LinkMovimentoANACommesse = ANA.IdMovCommessa AND R.IdRiga = ANA.LinkIdRiga
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND R.TipoRiga <> 3";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // The same copy for PASDocRighe, with the same matching and TipoRiga rules.
                sqlCmd = $@"UPDATE R set CodContoAnaliticoCOM = ANA.CodContoAnalitico
                        FROM PASDocRighe R
                        INNER JOIN PASDocTeste T ON T.IdDoc = R.IdDoc
                        INNER JOIN ANAMovCommessaRighe ANA ON T.LinkMovimentoANACommesse = ANA.IdMovCommessa AND R.IdRiga = ANA.LinkIdRiga
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND R.TipoRiga <> 3";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // Stock movement rows are reached through ATTDocTeste, matching IdMovMag to IdDoc.
                // No TipoRiga filter applies to MAGMovRighe.
                sqlCmd = $@"UPDATE R set CodContoAnaliticoCOM = ANA.CodContoAnalitico
                        FROM MAGMovRighe R
                        INNER JOIN ATTDocTeste T ON T.IdDoc = R.IdMovMag
                        INNER JOIN ANAMovCommessaRighe ANA ON T.LinkMovimentoANACommesse = ANA.IdMovCommessa AND R.IdRiga = ANA.LinkIdRiga
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // The same copy through PASDocTeste, so a stock movement tied to either document
                // header gets the commessa account.
                sqlCmd = $@"UPDATE R set CodContoAnaliticoCOM = ANA.CodContoAnalitico
                        FROM MAGMovRighe R
                        INNER JOIN PASDocTeste T ON T.IdDoc = R.IdMovMag
                        INNER JOIN ANAMovCommessaRighe ANA ON T.LinkMovimentoANACommesse = ANA.IdMovCommessa AND R.IdRiga = ANA.LinkIdRiga
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // The second pass sets CodContoAnaliticoCDC from ANAMovCdcRighe, matched through
                // LinkMovimentoANACdc and IdRiga.
                sqlCmd = $@"UPDATE R set CodContoAnaliticoCDC = ANA.CodContoAnalitico
                        FROM ATTDocRighe R
                        INNER JOIN ATTDocTeste T ON T.IdDoc = R.IdDoc
                        INNER JOIN ANAMovCdcRighe ANA ON T.LinkMovimentoANACdc = ANA.IdMovCdc AND R.IdRiga = ANA.LinkIdRiga
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND R.TipoRiga <> 3";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                sqlCmd = $@"UPDATE R set CodContoAnaliticoCDC = ANA.CodContoAnalitico
                        FROM PASDocRighe R
                        INNER JOIN PASDocTeste T ON T.IdDoc = R.IdDoc
                        INNER JOIN ANAMovCdcRighe ANA ON T.LinkMovimentoANACdc = ANA.IdMovCdc AND R.IdRiga = ANA.LinkIdRiga
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND R.TipoRiga <> 3";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                sqlCmd = $@"UPDATE R set CodContoAnaliticoCDC = ANA.CodContoAnalitico
                        FROM PASDocRighe R
                        INNER JOIN PASDocTeste T ON T.IdDoc = R.IdDoc
                        INNER JOIN ANAMovCdcRighe ANA ON T.LinkMovimentoANACdc = ANA.IdMovCdc AND R.IdRiga = ANA.LinkIdRiga
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND R.TipoRiga <> 3";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // Fills the row causal code from the header only where the code is null or empty,
                // so existing codes are kept and a rerun leaves them alone. Although A is a LEFT
                // JOIN, the A.MovimentoManuale = 0 test in WHERE excludes rows with no linked
                // commessa movement as well as rows linked to a manual one.
                sqlCmd = $@"UPDATE R SET CodCausaleAnalitica = T.CodCausaleAnaCom
                        FROM ATTDocRighe R
                        INNER JOIN ATTDocTeste T ON T.IdDoc = R.IdDoc
                        LEFT JOIN ANAMovCommessaTeste A ON A.idmovcommessa = T.LinkMovimentoANACommesse
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND R.TipoRiga <> 3 
                        AND ISNULL(R.CodCausaleAnalitica, '') = '' AND  A.MovimentoManuale = 0 ";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                sqlCmd = $@"UPDATE R SET CodCausaleAnalitica = T.CodCausaleAnaCom
                        FROM PASDocRighe R
                        INNER JOIN PASDocTeste T ON T.IdDoc = R.IdDoc
                        LEFT JOIN ANAMovCommessaTeste A ON A.idmovcommessa = T.LinkMovimentoANACommesse
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND R.TipoRiga <> 3 
                        AND ISNULL(R.CodCausaleAnalitica, '') = '' AND  A.MovimentoManuale = 0 ";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // Stock movements take the code from their own MAGMovTeste header and are filtered
                // on DataReg.
                sqlCmd = $@"UPDATE R SET CodCausaleAnalitica = T.CodCausaleAnaCom
                        FROM MAGMovRighe R
                        INNER JOIN MAGMovTeste T ON T.IdMovMag = R.IdMovMag
                        LEFT JOIN ANAMovCommessaTeste A ON A.idmovcommessa = T.LinkMovimentoANACommesse
                        WHERE T.DataReg BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND ISNULL(R.CodCausaleAnalitica, '') = ''
                        AND A.MovimentoManuale = 0";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // Analytic movement rows take their header's CodCausale, again only when the code
                // is blank and only for movements that are not manual.
                sqlCmd = $@"UPDATE R SET CodCausaleAnalitica = T.CodCausale
                        FROM ANAMovCommessaRighe R
                        INNER JOIN ANAMovCommessaTeste T ON T.IdMovCommessa = R.IdMovCommessa
                        WHERE T.DataReg BETWEEN @DataInizioEsercizio AND @DataFineEsercizio 
                        AND ISNULL(R.CodCausaleAnalitica, '') = '' AND T.MovimentoManuale = 0 ";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // CDC movement rows get the header causal code when it is blank, with no
                // manual-movement filter.
                sqlCmd = $@"UPDATE R SET CodCausaleAnalitica = T.CodCausale
                        FROM ANAMovCdcRighe R
                        INNER JOIN ANAMovCdcTesta T  ON T.IdMovCdc = R.IdMovCdc
                        WHERE T.DataReg BETWEEN @DataInizioEsercizio AND @DataFineEsercizio AND ISNULL(R.CodCausaleAnalitica, '') = '' ";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                // Sets the header allocation type from the matching causal's TipoRipartizione,
                // storing -1 when no causal matches or the value is null. Unlike the row updates,
                // this overwrites every header in the date range.
                sqlCmd = $@"UPDATE T SET TipoRipartoCausaleAnalitica = isnull(a.TipoRipartizione, -1)
                        FROM ATTDocTeste T
                        LEFT JOIN ANACausaliMovimenti A ON T.CodCausaleAnaCom = A.CodCausale
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                sqlCmd = $@"UPDATE T SET TipoRipartoCausaleAnalitica = isnull(a.TipoRipartizione, -1)
                        FROM PASDocTeste T
                        LEFT JOIN ANACausaliMovimenti A ON T.CodCausaleAnaCom = A.CodCausale
                        WHERE T.DataRegistrazione BETWEEN @DataInizioEsercizio AND @DataFineEsercizio";
                dataDb.ExecuteCommand(sqlCmd, sqlParameters);

                dataDb.CommitTransaction();
                // The success row is written only after the commit has succeeded.
                RiempiTabellaEsitoPositivo();
            }
            catch (Exception ex)
            {
                try
                {
                    // Rollback is tried first. If the rollback throws, a new exception carrying
                    // the original message is raised instead, and no failure rows are written.
                    dataDb.RollbackTransaction();
                }
                catch
                {
                    throw new Exception($"{ex.Message}");
                }
                // Failure rows are written after the rollback, then the original exception is
                // rethrown so the caller still sees the error.
                RiempiTabelleEsitoNegativo(ex);
                throw;
            }
            finally
            {
                // Runs on both success and failure: the connection closes, and both outcome tables
                // are refreshed and added to the result, Esito first and EsitoNegativo second.
                dataDb.Close();
                Refresh(Entity.Esito);
                Refresh(Entity.EsitoNegativo);
                result.Data.Add(Entity.Esito);
                result.Data.Add(Entity.EsitoNegativo);
            }
        }
    }
}
