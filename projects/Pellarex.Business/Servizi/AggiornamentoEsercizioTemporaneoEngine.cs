/*
 * Runs the wizard that updates the current temporary fiscal year's warehouse data and records how
 * the update went. Read loads the current year's flags and the company's valuation settings into
 * the entity. The only state step that does any work is ToLastState. It builds or empties two
 * outcome temp tables, then calls the MAGAggiornaEsercizio stored procedure inside a transaction.
 * On success it writes a single row to the positive table. On failure it writes a master row and
 * an error detail row to the negative tables, then rethrows.
 */
using System;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Wizard engine whose work is all done in the final step; the earlier steps return empty
    /// results.
    /// </summary>
    public class AggiornamentoEsercizioTemporaneoEngine : WizardEngineBase
    {
        #region COSTRUTTORE
        protected AggiornamentoEsercizioTemporaneoEngine(string itemName)
            :
            base(itemName)
        {
        }
        #endregion

        #region PROPRIETA
        /// <summary>
        /// Typed view of the base entity; the as cast yields null if mEntity holds a different
        /// entity type.
        /// </summary>
        protected AggiornamentoEsercizioTemporaneoEntity Entity
        {
            get { return (mEntity as AggiornamentoEsercizioTemporaneoEntity); }
        }
        #endregion

        #region ABSTRACTENGINE
        /// <summary>
        /// Fills the entity from the current fiscal year and its previous year, plus the company's
        /// closing/opening parameters. These values are used later as parameters of the stored
        /// procedure.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();

            ParametriAziendaChiusuraApertura par = AlbeTorCommon.GetParametriAziendaChiusuraApertura(AlbeTor);
            Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(AlbeTor);

            Entity.Esercizio = esercizioCorrente.CodiceEsercizio;
            Entity.EsercizioTemporaneo = esercizioCorrente.EsercizioTemporaneo;
            Entity.EsercizioChiuso = esercizioCorrente.EsercizioChiuso;
            Entity.MagazzinoChiuso = esercizioCorrente.MagazzinoChiuso;
            // Reads EsercizioPrecedente without a null check, so the current year must have a
            // previous year loaded.
            Entity.EsercizioPrecedenteChiuso = esercizioCorrente.EsercizioPrecedente.EsercizioChiuso;
            Entity.MagazzinoPrecedenteChiuso = esercizioCorrente.EsercizioPrecedente.MagazzinoChiuso;
            Entity.TipoValorizzazione = par.TipoValorizzazione;
            Entity.PreservaCostiEsercizioPrecedente = par.PreservaCostiEsPrecedente;

            // Svuoto la cache delle entità esercizi.
            ClearEDICache("Esercizi");

            return Entity;
        }

        /// <summary>
        /// Performs no validation, so every operation is accepted as far as this engine is
        /// concerned.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
        }

        protected override ResultEntity ToFirstState()
        {
            ResultEntity result = new ResultEntity();

            return result;
        }

        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            return result;
        }

        protected override ResultEntity ToPreviousState()
        {
            ResultEntity result = new ResultEntity();

            return result;
        }

        /// <summary>
        /// The last step is where the update actually runs; the returned result carries both
        /// outcome tables.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            Esito(result);

            return result;
        }
        #endregion

        #region METODI PRIVATI
        /// <summary>
        /// The first run creates the tables; later runs in the same wizard reuse them after
        /// emptying them. The test is made on EsitoNegativo alone, so both tables are expected to
        /// exist together.
        /// </summary>
        private void Esito(ResultEntity result)
        {
            if (Entity.EsitoNegativo == null)
            {
                Entity.Esito = CreaTabelleEsitoPositivo();
                Entity.EsitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito();
            }

            AggiornaMagazzino(result);
        }

        private TempTable CreaTabelleEsitoPositivo()
        {
            StringBuilder sb = new StringBuilder();

            sb.Clear();
            // SELECT INTO with WHERE 0 = 1 copies no rows, so the table is created empty with a
            // smallint Esercizio and a varchar(50) Descrizione.
            sb.Append("SELECT CAST(0 As Smallint) AS Esercizio, CAST('' AS  Varchar(50)) AS Descrizione ");
            // The placeholder stands where the table name goes, so that CreateTempTable can supply
            // the real temp table name.
            sb.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            return CreateTempTable<RigaEsitoAggiornamentoEsercizioTemporaneo>("Esito", sb.ToString(), null, true);
        }

        /// <summary>
        /// Builds a one-to-many pair. The master has the same shape as the positive table, and the
        /// slave holds the error lines: Esercizio, IdErrore, TipoErrore and Messaggio.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.Append("SELECT CAST(0 As Smallint) AS Esercizio, CAST('' AS  Varchar(50)) AS Descrizione ");
            sb.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            StringBuilder sb1 = new StringBuilder();
            sb1.AppendFormat("SELECT CAST(0 As Smallint) AS Esercizio, CAST(0 As Int) AS IdErrore, CAST(0 As Smallint) AS TipoErrore, CAST('' As Varchar(255)) AS Messaggio ");
            sb1.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            // Master and slave rows are joined on their Esercizio columns.
            PropertyRelation pr = new PropertyRelation("Esercizio", "Esercizio", DataType.Int);
            return CreateTempTable1N<RigaEsitoAggiornamentoEsercizioTemporaneo, RigaErroreEsitoNegativoAggiornamentoEsercizioTemporaneo>("EsitoNegativo", sb.ToString(), null, sb1.ToString(), null, pr, false);
        }

        /// <summary>
        /// Deletes rows only, keeping the tables and their names. A table with a blank name is
        /// skipped.
        /// </summary>
        private void SvuotaTabelleEsito()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder commandText = new StringBuilder();

            if (Entity.Esito != null)
            {
                if (!string.IsNullOrWhiteSpace(Entity.Esito.TableName))
                {
                    commandText.Clear();
                    commandText.AppendFormat("DELETE FROM {0} ", Entity.Esito.TableName);
                    db.ExecuteCommand(commandText.ToString());
                }
            }

            if (Entity.EsitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Master.TableName))
                {
                    commandText.Clear();
                    commandText.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Master.TableName);
                    db.ExecuteCommand(commandText.ToString());
                }

                if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Slave.TableName))
                {
                    commandText.Clear();
                    commandText.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Slave.TableName);
                    db.ExecuteCommand(commandText.ToString());
                }
            }

            return;

        }

        /// <summary>
        /// Adds the single success row for the current year. It is called only after the stored
        /// procedure's transaction has committed.
        /// </summary>
        private void RiempiTabellaEsitoPositivo()
        {
            
            StringBuilder commandText = new StringBuilder();
            DataParameters pars = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            // Parametri insert tabella esito positivo
            pars.Add(new DataParameter("Esercizio", DataType.Int, Entity.Esercizio));
            pars.Add(new DataParameter("Descrizione", DataType.String, "Aggiornamento Esercizio Riuscito"));

            commandText.Clear();
            commandText.AppendFormat("INSERT INTO {0} ", Entity.Esito.TableName);
            commandText.Append("(Esercizio, Descrizione) ");
            commandText.Append("VALUES (@Esercizio, @Descrizione) ");
            db.ExecuteCommand(commandText.ToString(), pars);
        }

        /// <summary>
        /// Records a failure as one master row plus one slave row, both keyed by the current year.
        /// The slave row carries the exception message.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(Exception ex)
        {
            StringBuilder commandTextCampiMaster = new StringBuilder();
            StringBuilder commandTextPlaceHolderMaster = new StringBuilder();
            StringBuilder commandTextMaster = new StringBuilder();

            StringBuilder commandTextSlave = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            // MASTER

            commandTextCampiMaster.Append("Esercizio, Descrizione ");
            commandTextPlaceHolderMaster.Append("@Esercizio, @Descrizione ");
            commandTextMaster.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", Entity.EsitoNegativo.Master.TableName, commandTextCampiMaster, commandTextPlaceHolderMaster);

            DataParameters parsMaster = new DataParameters();

            // Parametri insert tabella Master
            parsMaster.Add(new DataParameter("@Esercizio", DataType.Int, Entity.Esercizio));
            parsMaster.Add(new DataParameter("@Descrizione", DataType.String, "Errore nell'aggiornamento"));

            db.ExecuteCommand(commandTextMaster.ToString(), parsMaster);


            // SLAVE
            commandTextSlave.AppendFormat("INSERT INTO {0} (Esercizio, IdErrore, Messaggio, TipoErrore) " +
               "VALUES (@Esercizio, @IdErrore, @Messaggio, @TipoErrore)", Entity.EsitoNegativo.Slave.TableName);


            // Parametri insert tabella Slave
            DataParameters parsSlave = new DataParameters();
            parsSlave.Add(new DataParameter("@Esercizio", DataType.Int, Entity.Esercizio));
            // The error id is fixed at 1 because only one error line is written per failure.
            parsSlave.Add(new DataParameter("@IdErrore", DataType.Int, 1));
            parsSlave.Add(new DataParameter("@Messaggio", DataType.String, ex.Message));
            // Stores the numeric value of MessageType.Error, converted to a 16-bit integer to fit
            // the smallint TipoErrore column.
            parsSlave.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(MessageType.Error)));

            db.ExecuteCommand(commandTextSlave.ToString(), parsSlave);
        }

        /// <summary>
        /// Runs the warehouse update for the entity's year, passing the valuation type and the flag
        /// for preserving previous-year costs. ChiusuraMagazzino is always passed as false.
        /// </summary>
        private void AggiornaMagazzino(ResultEntity result)
        {
            DataParameters parsAggiornaMagazzino = new DataParameters();

            parsAggiornaMagazzino.Add(new DataParameter("Esercizio", DataType.Int, Entity.Esercizio));
            parsAggiornaMagazzino.Add(new DataParameter("TipoValorizzazione", DataType.Int, (int)Entity.TipoValorizzazione));
            parsAggiornaMagazzino.Add(new DataParameter("ChiusuraMagazzino", DataType.Boolean, false));
            parsAggiornaMagazzino.Add(new DataParameter("PreservaCosti", DataType.Boolean, Entity.PreservaCostiEsercizioPrecedente));

            DataDB db = DataDBFactory.DBCreate();

            try
            {
                db.Open();
                // The stored procedure runs inside this transaction, so a failure can be rolled
                // back before the error is recorded.
                db.BeginTransaction();

                db.ExecuteStoredProc("MAGAggiornaEsercizio", parsAggiornaMagazzino);

                db.CommitTransaction();

                // Uses its own DataDB instance, so this insert is not part of the committed
                // transaction.
                RiempiTabellaEsitoPositivo();
            }
            catch (Exception ex)
            {
                try
                {
                    db.RollbackTransaction();
                }
                catch
                {
                    // If the rollback also fails, a new exception with the original message is
                    // thrown. In that case no negative rows are written, and the original stack
                    // trace is lost.
                    throw new Exception(ex.Message);
                }

                RiempiTabelleEsitoNegativo(ex);

                // After the error is recorded the original exception still reaches the caller; the
                // finally block runs first.
                throw;
            }
            finally
            {
                db.Close();

                // Refreshes both tables and adds them to the result on success and on failure
                // alike. One of them is then filled and the other left empty, which tells the
                // outcome.
                Refresh(Entity.Esito);

                Refresh(Entity.EsitoNegativo);

                result.Data.Add(Entity.Esito);
                result.Data.Add(Entity.EsitoNegativo);
            }
        }

        #endregion
    }
}
