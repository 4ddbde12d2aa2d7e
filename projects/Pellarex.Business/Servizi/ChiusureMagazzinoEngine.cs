/*
 * Closes a warehouse fiscal year as a wizard. The first state resets the year to close and loads
 * the valuation method from the company closing/opening parameters. The last state runs the
 * closing. It first creates the two result temp tables on the first run, or empties them on later
 * runs. It then stops with a message if older LIFO layers exist while blocking warnings are on, or
 * if any article has negative stock in fiscal deposits. Otherwise it runs a stored procedure in a
 * transaction. The check exits and the procedure path both end by refreshing the positive and
 * negative result tables and adding them to the result data.
 */
using System;

namespace Pellarex.Servizi
{
    public class ChiusureMagazzinoEngine : Pellarex.EstroAF.Engines.WizardEngineBase
    {
        /// <summary>
        /// The constructor is protected, so only derived engines can create an instance; they can
        /// also override GetSPName.
        /// </summary>
        protected ChiusureMagazzinoEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// mEntity is held by the base class; the explicit cast throws if it holds an entity of
        /// another type.
        /// </summary>
        protected ChiusureMagazzinoEntity Entity => (ChiusureMagazzinoEntity)mEntity;

        /// <summary>
        /// No validation is done for any operation, so no messages are added here.
        /// </summary>
        protected override void CheckEntity(Pellarex.EstroAF.MessageList messageList, Pellarex.EstroAF.WizardOperation operation)
        {
        }

        protected override Pellarex.EstroAF.ResultEntity ToFirstState()
        {
            var result = new Pellarex.EstroAF.ResultEntity();
            // Zero is the starting value for the year to close; the client is expected to set the
            // real year before the last state.
            Entity.EsercizioChiusura = 0;
            var parametri = Pellarex.Common.AlbeTorCommon.GetParametriAziendaChiusuraApertura(AlbeTor);
            Entity.TipoValorizzazione = parametri.TipoValorizzazione;
            // Blocking warnings start on, so the LIFO-layer check stops the closing unless the
            // client turns them off.
            Entity.WarningBloccanti = true;
            result.Data.Add("EsercizioChiusura", Entity.EsercizioChiusura);
            // The valuation type is added to the data as a short, not as the enum value.
            result.Data.Add("TipoValorizzazione", (short)Entity.TipoValorizzazione);
            result.Data.Add("WarningBloccanti", Entity.WarningBloccanti);
            return result;
        }

        /// <summary>
        /// Intermediate steps do no work and return an empty result.
        /// </summary>
        protected override Pellarex.EstroAF.ResultEntity ToNextState()
        {
            return new Pellarex.EstroAF.ResultEntity();
        }

        protected override Pellarex.EstroAF.ResultEntity ToPreviousState()
        {
            return new Pellarex.EstroAF.ResultEntity();
        }

        /// <summary>
        /// All of the closing work happens in this step.
        /// </summary>
        protected override Pellarex.EstroAF.ResultEntity ToLastState()
        {
            var result = new Pellarex.EstroAF.ResultEntity();
            EseguiChiusuraMagazzino(result);
            return result;
        }

        /// <summary>
        /// After the base read, the valuation type and warning flag are overwritten with the
        /// company defaults, so values loaded by the base are not kept.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractWizardEntity Read()
        {
            base.Read();
            var parametri = Pellarex.Common.AlbeTorCommon.GetParametriAziendaChiusuraApertura(AlbeTor);
            Entity.TipoValorizzazione = parametri.TipoValorizzazione;
            Entity.WarningBloccanti = true;
            ClearEDICache("Esercizi");
            return Entity;
        }

        /// <summary>
        /// This is called once per closing, inside the transaction, to name the stored procedure;
        /// derived engines can return a different one.
        /// </summary>
        protected virtual string GetSPName()
        {
            return "MAGAggiornaEsercizio";
        }

        /// <summary>
        /// The result tables are prepared first, then the two checks run in order, LIFO layers and
        /// then negative stock, and only then the procedure. The first check that fails writes its
        /// message to the negative tables and returns before the procedure is called.
        /// </summary>
        private void EseguiChiusuraMagazzino(Pellarex.EstroAF.ResultEntity result)
        {
            // A null EsitoNegativo marks the first run, so both tables are created together; on
            // later runs the existing tables are only emptied, and Esito itself is not checked.
            if (Entity.EsitoNegativo is null)
            {
                Entity.Esito = CreaTabelleEsitoPositivo();
                Entity.EsitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito();
            }

            var messageList = new Pellarex.EstroAF.MessageList();
            // The LIFO query runs only when WarningBloccanti is true; if the flag is off, existing
            // layers do not stop the closing.
            if (Entity.WarningBloccanti && ScaglioniLifoPresenti())
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Attenzione, sono presenti scaglioni Lifo di anni precedenti.\nEffettuando la chiusura di magazzino con i seguenti criteri gli scaglioni verranno cancellati.", -1, Pellarex.EstroAF.MessageType.Warning));
                RiempiTabelleEsitoNegativo(messageList);
                Refresh(Entity.Esito);
                Refresh(Entity.EsitoNegativo);
                result.Data.Add(Entity.Esito);
                result.Data.Add(Entity.EsitoNegativo);
                return;
            }

            // Negative stock always blocks, whatever WarningBloccanti says, and the message is
            // stored as an Error rather than a Warning.
            if (CheckGiacenzeNegativePresenti())
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Alcuni articoli hanno una giacenza negativa.", -1, Pellarex.EstroAF.MessageType.Error));
                RiempiTabelleEsitoNegativo(messageList);
                Refresh(Entity.Esito);
                Refresh(Entity.EsitoNegativo);
                result.Data.Add(Entity.Esito);
                result.Data.Add(Entity.EsitoNegativo);
                return;
            }

            var parametriM = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            var parListPS = new Pellarex.EstroAF.DataParameters();
            // Parameter names here carry no @ prefix, unlike the inserts below.
            parListPS.Add(new Pellarex.EstroAF.DataParameter("Esercizio", Pellarex.EstroAF.DataType.Int, Entity.EsercizioChiusura));
            parListPS.Add(new Pellarex.EstroAF.DataParameter("TipoValorizzazione", Pellarex.EstroAF.DataType.Int, Entity.TipoValorizzazione));
            parListPS.Add(new Pellarex.EstroAF.DataParameter("ChiusuraMagazzino", Pellarex.EstroAF.DataType.Boolean, true));
            // Whether costs of the previous year are preserved comes from the warehouse
            // parameters, not from the closing/opening parameters.
            parListPS.Add(new Pellarex.EstroAF.DataParameter("PreservaCosti", Pellarex.EstroAF.DataType.Boolean, parametriM.PreservaCostiEsPrecedente));
            var db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            try
            {
                db.Open();
                // The procedure runs inside a transaction, which is committed only if
                // ExecuteStoredProc returns without throwing.
                db.BeginTransaction();
                db.ExecuteStoredProc(GetSPName(), parListPS);
                db.CommitTransaction();
                if (messageList.IsEmpty)
                {
                    RiempiTabellaEsitoPositivo();
                }
                else
                {
                    RiempiTabelleEsitoNegativo(messageList);
                }
            }
            catch (Exception exc)
            {
                // If the rollback itself fails, a new exception carrying only the original message
                // is thrown, and the negative tables are not filled.
                try
                {
                    db.RollbackTransaction();
                }
                catch
                {
                    throw new Exception(exc.Message);
                }

                // After a successful rollback, the error text is written to the negative tables
                // and the original exception is rethrown.
                RiempiTabelleEsitoNegativo(exc);
                throw;
            }
            finally
            {
                // This still runs when an exception propagates, so the connection is closed and
                // both tables are refreshed and added to the result data on failure too.
                db.Close();
                Refresh(Entity.Esito);
                Refresh(Entity.EsitoNegativo);
                result.Data.Add(Entity.Esito);
                result.Data.Add(Entity.EsitoNegativo);
            }
        }

        /// <summary>
        /// The stock check runs only for LIFO valuation, or for variable-category valuation when at
        /// least one row in MAGCategorieValorizzazione has TipoValorizzazione 4. In every other
        /// case it returns false without reading stock.
        /// </summary>
        private bool CheckGiacenzeNegativePresenti()
        {
            var dbSdk = Pellarex.EstroAF.DataDBFactory.DBCreate();
            var dataTable = new System.Data.DataTable();
            var check = false;
            if (Entity.TipoValorizzazione == Pellarex.Enum.TipoValorizzazioneMagazzino.ValoreCategorieVariabili)
            {
                dbSdk.ExecuteRead(dataTable, "SELECT TOP 1 * FROM MAGCategorieValorizzazione WHERE TipoValorizzazione = 4");
                check = dataTable.Rows.Count > 0;
            }

            if (check || Entity.TipoValorizzazione == Pellarex.Enum.TipoValorizzazioneMagazzino.Lifo)
            {
                // idx gives the first two arguments of the stock query below, its first code bound
                // and its second code bound.
                var idx = Pellarex.Common.UtilityGestionale.CodiciDaA("", "", 50, true);
                var dlArt = CreateDataLayer<Pellarex.Magazzino.ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                var esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.EsercizioChiusura);
                // Stock details are grouped into a temp table as of DataFine, the end date of the
                // year being closed.
                Pellarex.EstroAF.TempTable tempGiacenze = dlArt.GetIndiciMagazzinoDettagliRaggruppati(idx[0], idx[1], "", esercizio.DataFine, false, false, Pellarex.EstroAF.DBHelper.NullDateValue, "", "", "", "", "", "", "", "", "", "", false);
                // Quantities are summed per article and per deposit fiscal flag, and only fiscal
                // groups are kept. For example, -3 and +1 in two fiscal deposits sum to -2, so the
                // article is found, while a non-fiscal deposit does not offset it. TOP 1 is used
                // because only existence matters.
                var szQueryGiac = $@"SELECT TOP 1 CodArt, SUM(IMDR.QtaDisponibile) As QtaDisponibile
                                FROM {tempGiacenze.TableName} IMDR
                                INNER JOIN MAGDepositi D ON IMDR.CodDep = D.CodDep
                                GROUP BY IMDR.CodArt, D.Fiscale
                                HAVING SUM(IMDR.QtaDisponibile) < 0 AND D.Fiscale = 1 ";
                dbSdk.ExecuteRead(dataTable, szQueryGiac);
                return dataTable.Rows.Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Two conditions are tested in sequence. If the chosen valuation is not LIFO, any row in
        /// MAGValoriLifo counts. If the company default is LIFO and variable categories were
        /// chosen, the joined query runs and its answer replaces the first one.
        /// </summary>
        private bool ScaglioniLifoPresenti()
        {
            var dbSdk = Pellarex.EstroAF.DataDBFactory.DBCreate();
            var dataTable = new System.Data.DataTable();
            var sb = new System.Text.StringBuilder();
            var result = false;
            var parList = new Pellarex.EstroAF.DataParameters();
            if (Entity.TipoValorizzazione != Pellarex.Enum.TipoValorizzazioneMagazzino.Lifo)
            {
                sb.Clear();
                sb.Append("SELECT TOP 1 * FROM MAGValoriLifo");
                dbSdk.ExecuteRead(dataTable, sb.ToString());
                result = dataTable.Rows.Count != 0;
            }

            if (Pellarex.Common.AlbeTorCommon.GetParametriAziendaChiusuraApertura(AlbeTor).TipoValorizzazione == Pellarex.Enum.TipoValorizzazioneMagazzino.Lifo && Entity.TipoValorizzazione == Pellarex.Enum.TipoValorizzazioneMagazzino.ValoreCategorieVariabili)
            {
                sb.Clear();
                sb.Append("SELECT TOP 1 * FROM MAGValoriLifo ");
                sb.Append("INNER JOIN MAGAnagraficaArticoli ON MAGValoriLifo.CodArt = MAGAnagraficaArticoli.CodArt ");
                sb.Append("INNER JOIN MAGCategorieValorizzazione ON MAGAnagraficaArticoli.CodCategoriaVal = MAGCategorieValorizzazione.CodCategoria ");
                // Only LIFO rows of articles whose valuation category is not LIFO count. With
                // variable categories, an article still in a LIFO category does not block the
                // closing.
                sb.Append("WHERE MAGCategorieValorizzazione.TipoValorizzazione <> @Lifo");
                parList.Add(new Pellarex.EstroAF.DataParameter("@Lifo", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoValorizzazioneMagazzino.Lifo));
                dbSdk.ExecuteRead(dataTable, sb.ToString(), parList);
                result = dataTable.Rows.Count != 0;
            }

            return result;
        }

        /// <summary>
        /// SELECT ... INTO with WHERE 0 = 1 copies only the column shape, giving an empty table
        /// with a smallint Esercizio and a varchar(50) Descrizione.
        /// </summary>
        private Pellarex.EstroAF.TempTable CreaTabelleEsitoPositivo()
        {
            var sbTempTable = new System.Text.StringBuilder();
            sbTempTable.Clear();
            sbTempTable.Append("SELECT CAST(0 As Smallint) AS Esercizio, CAST('' AS  Varchar(50)) AS Descrizione ");
            sbTempTable.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            return CreateTempTable<RigaEsitoAggiornamentoChiusureMagazzino>("Esito", sbTempTable.ToString(), null, true);
        }

        /// <summary>
        /// The master table holds one row per failed attempt, and the slave table holds its
        /// messages. The two are linked on Esercizio, so every detail row must carry the same year
        /// as its master.
        /// </summary>
        private Pellarex.EstroAF.TempTable1N CreaTabelleEsitoNegativo()
        {
            var sbMasterTempTable = new System.Text.StringBuilder();
            sbMasterTempTable.Clear();
            sbMasterTempTable.Append("SELECT CAST(0 As Smallint) AS Esercizio, CAST('' AS  Varchar(50)) AS Descrizione ");
            sbMasterTempTable.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            var sbSlaveTempTable = new System.Text.StringBuilder();
            sbSlaveTempTable.AppendFormat("SELECT CAST(0 As Smallint) AS Esercizio, CAST(0 As Int) AS IdErrore, CAST(0 As Smallint) AS TipoErrore, CAST('' As Varchar(255)) AS Messaggio ");
            sbSlaveTempTable.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            var propRelationships = new Pellarex.EstroAF.PropertyRelation("Esercizio", "Esercizio", Pellarex.EstroAF.DataType.Int);
            return CreateTempTable1N<RigaEsitoAggiornamentoChiusureMagazzino, RigaErroreEsitoNegativoAggiornamentoChiusureMagazzino>("EsitoNegativo", sbMasterTempTable.ToString(), null, sbSlaveTempTable.ToString(), null, propRelationships, false);
        }

        /// <summary>
        /// Rows are deleted but the tables are kept, so the same table names remain valid for the
        /// entity across runs. A table with a blank name is skipped.
        /// </summary>
        private void SvuotaTabelleEsito()
        {
            var dbSdk = Pellarex.EstroAF.DataDBFactory.DBCreate();
            var sbDeleteCommand = new System.Text.StringBuilder();
            if (Entity.Esito is object && !string.IsNullOrWhiteSpace(Entity.Esito.TableName))
            {
                sbDeleteCommand.Clear();
                sbDeleteCommand.AppendFormat($"DELETE FROM {Entity.Esito.TableName} ");
                dbSdk.ExecuteCommand(sbDeleteCommand.ToString());
            }

            if (Entity.EsitoNegativo is object)
            {
                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Master.TableName))
                {
                    sbDeleteCommand.Clear();
                    sbDeleteCommand.AppendFormat($"DELETE FROM {Entity.EsitoNegativo.Master.TableName} ");
                    dbSdk.ExecuteCommand(sbDeleteCommand.ToString());
                }

                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Slave.TableName))
                {
                    sbDeleteCommand.Clear();
                    sbDeleteCommand.AppendFormat($"DELETE FROM {Entity.EsitoNegativo.Slave.TableName} ");
                    dbSdk.ExecuteCommand(sbDeleteCommand.ToString());
                }
            }
        }

        /// <summary>
        /// A single row is written, holding the closing year and a fixed success description.
        /// </summary>
        private void RiempiTabellaEsitoPositivo()
        {
            var sbInsertCommand = new System.Text.StringBuilder();
            var parList = new Pellarex.EstroAF.DataParameters();
            var dbSdk = Pellarex.EstroAF.DataDBFactory.DBCreate();
            parList.Add(new Pellarex.EstroAF.DataParameter("Esercizio", Pellarex.EstroAF.DataType.Int, Entity.EsercizioChiusura));
            parList.Add(new Pellarex.EstroAF.DataParameter("Descrizione", Pellarex.EstroAF.DataType.String, "Chiusura Esercizio Riuscita"));
            sbInsertCommand.Clear();
            sbInsertCommand.AppendFormat($"INSERT INTO {Entity.Esito.TableName} ");
            sbInsertCommand.Append("(Esercizio, Descrizione) ");
            sbInsertCommand.Append("VALUES (@Esercizio, @Descrizione) ");
            dbSdk.ExecuteCommand(sbInsertCommand.ToString(), parList);
        }

        /// <summary>
        /// One master row is written, then one slave row per message, numbered from 1. For example,
        /// a warning followed by an error gives IdErrore 1 and 2, each with its own TipoErrore.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(Pellarex.EstroAF.MessageList messageList)
        {
            var sbInsertCommandMaster = new System.Text.StringBuilder();
            var sbInsertCommandMasterValue = new System.Text.StringBuilder();
            var sbInsertCommand = new System.Text.StringBuilder();
            var sbInsertCommandSlave = new System.Text.StringBuilder();
            var dbSdk = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sbInsertCommandMaster.Append("Esercizio, Descrizione ");
            sbInsertCommandMasterValue.Append("@Esercizio, @Descrizione ");
            sbInsertCommand.AppendFormat($"INSERT INTO {Entity.EsitoNegativo.Master.TableName} ({sbInsertCommandMaster}) VALUES ({sbInsertCommandMasterValue})");
            var parList = new Pellarex.EstroAF.DataParameters();
            parList.Add(new Pellarex.EstroAF.DataParameter("@Esercizio", Pellarex.EstroAF.DataType.Int, Entity.EsercizioChiusura));
            parList.Add(new Pellarex.EstroAF.DataParameter("@Descrizione", Pellarex.EstroAF.DataType.String, "Errore nell'aggiornamento"));
            dbSdk.ExecuteCommand(sbInsertCommand.ToString(), parList);
            sbInsertCommandSlave.AppendFormat($"INSERT INTO {Entity.EsitoNegativo.Slave.TableName} (Esercizio, IdErrore, Messaggio, TipoErrore) VALUES (@Esercizio, @IdErrore, @Messaggio, @TipoErrore)");
            var msgIndex = 1;
            foreach (Pellarex.EstroAF.MessageItem message in messageList)
            {
                parList = new Pellarex.EstroAF.DataParameters();
                parList.Add(new Pellarex.EstroAF.DataParameter("@Esercizio", Pellarex.EstroAF.DataType.Int, Entity.EsercizioChiusura));
                parList.Add(new Pellarex.EstroAF.DataParameter("@IdErrore", Pellarex.EstroAF.DataType.Int, msgIndex++));
                parList.Add(new Pellarex.EstroAF.DataParameter("@Messaggio", Pellarex.EstroAF.DataType.String, message.Text));
                // The message type is stored as its Int16 value.
                parList.Add(new Pellarex.EstroAF.DataParameter("@TipoErrore", Pellarex.EstroAF.DataType.Int, Convert.ToInt16(message.Type)));
                dbSdk.ExecuteCommand(sbInsertCommandSlave.ToString(), parList);
            }
        }

        /// <summary>
        /// This version stores the exception's message as a single Error row with IdErrore 1 under
        /// a new master row.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(Exception ex)
        {
            var sbInsertCommandMaster = new System.Text.StringBuilder();
            var sbInsertCommandMasterValue = new System.Text.StringBuilder();
            var sbInsertCommand = new System.Text.StringBuilder();
            var sbInsertCommandSlave = new System.Text.StringBuilder();
            var dbSdk = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sbInsertCommandMaster.Append("Esercizio, Descrizione ");
            sbInsertCommandMasterValue.Append("@Esercizio, @Descrizione ");
            sbInsertCommand.AppendFormat($"INSERT INTO {Entity.EsitoNegativo.Master.TableName} ({sbInsertCommandMaster}) VALUES ({sbInsertCommandMasterValue})");
            var parList = new Pellarex.EstroAF.DataParameters();
            parList.Add(new Pellarex.EstroAF.DataParameter("@Esercizio", Pellarex.EstroAF.DataType.Int, Entity.EsercizioChiusura));
            parList.Add(new Pellarex.EstroAF.DataParameter("@Descrizione", Pellarex.EstroAF.DataType.String, "Errore nell'aggiornamento"));
            dbSdk.ExecuteCommand(sbInsertCommand.ToString(), parList);
            sbInsertCommandSlave.AppendFormat($"INSERT INTO {Entity.EsitoNegativo.Slave.TableName} (Esercizio, IdErrore, Messaggio, TipoErrore) VALUES (@Esercizio, @IdErrore, @Messaggio, @TipoErrore)");
            parList = new Pellarex.EstroAF.DataParameters();
            parList.Add(new Pellarex.EstroAF.DataParameter("@Esercizio", Pellarex.EstroAF.DataType.Int, Entity.EsercizioChiusura));
            parList.Add(new Pellarex.EstroAF.DataParameter("@IdErrore", Pellarex.EstroAF.DataType.Int, 1));
            parList.Add(new Pellarex.EstroAF.DataParameter("@Messaggio", Pellarex.EstroAF.DataType.String, ex.Message));
            parList.Add(new Pellarex.EstroAF.DataParameter("@TipoErrore", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.MessageType.Error));
            dbSdk.ExecuteCommand(sbInsertCommandSlave.ToString(), parList);
        }
    }
}
