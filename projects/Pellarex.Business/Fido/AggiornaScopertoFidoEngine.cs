/*
 * Drives a multi-step wizard that recomputes the uncovered credit exposure of selected customers
 * through the states Filtri, Selezione, Simulazione, ListaControllo and Esito. Each step works on
 * database temp tables held on the entity. The filter step builds the customer list, the settings
 * step builds a simulation table through a stored procedure, and the simulation step builds the
 * positive and negative outcome tables. Before rebuilding a table, a step drops the old one and
 * clears the entity reference, so going forward again after going back replaces stale results.
 * Jumping to the last state chains the remaining steps from the current state and selects every
 * filtered customer on the way.
 */
#region Usings

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Fido;
using System;
using System.Linq;
using System.Text;

#endregion

namespace Pellarex.Fido
{
    public class AggiornaScopertoFidoEngine : WizardEngineBase
    {
        #region Constructors

        protected AggiornaScopertoFidoEngine(String itemName) : base(itemName) { }

        #endregion

        #region Public Properties

        /// <summary>
        /// Typed view of the shared mEntity; it yields null when the entity read by the base is not
        /// an AggiornaScopertoFidoEntity.
        /// </summary>
        protected AggiornaScopertoFidoEntity Entity
        {
            get
            {
                return mEntity as AggiornaScopertoFidoEntity;
            }
        }

        #endregion

        #region Private Methods

        protected override AbstractWizardEntity Read()
        {
            // The base entity is read first; then the company credit settings that EseguiRicalcoli
            // needs to compute the presumed delivery cutoff are copied onto it.
            mEntity = base.Read();

            ParametriAziendaFido paramAzfido = AlbeTorCommon.GetParametriAziendaFido(AlbeTor);

            Entity.ConsideraDataPresuntaConsegnaFido = paramAzfido.ConsideraDataPresuntaConsegnaFido;
            Entity.GiorniDataPresuntaConsegnaFido = paramAzfido.GiorniDataPresuntaConsegnaFido;


            return Entity;
        }

        protected override void CheckEntity(Pellarex.EstroAF.MessageList messageList, Pellarex.EstroAF.WizardOperation operation)
        {
            // Only moving forward from Selezione is validated; other states and operations pass
            // without checks.
            if (mEntity.CurrentState == "Selezione" && operation == WizardOperation.NextState)
            {
                ControllaAzioneSelezione(messageList);

            }
        }

        /// <summary>
        /// Esegue azioni per passaggio allo stato precedente
        /// </summary>
        /// <returns>ResultEntity</returns>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Esegue azioni per passaggio allo stato finale
        /// </summary>
        /// <returns>ResultEntity</returns>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                // From Filtri the whole chain runs: the customer list is rebuilt, every row is
                // marked selected, the simulation is built and the outcome tables are produced.
                case "Filtri":
                    EseguiAzioneFiltri(result);
                    SelezionaDocumenti();
                    EseguiAzioneImpostazioni(result);
                    EseguiAzioneSimulazione(result, false);
                    break;
                // Later states run only the steps still ahead of them.
                case "Selezione":
                    EseguiAzioneImpostazioni(result);
                    EseguiAzioneSimulazione(result, false);
                    break;
                // Simulazione and ListaControllo both go straight to building the outcome tables.
                case "Simulazione":
                    EseguiAzioneSimulazione(result, false);
                    break;
                case "ListaControllo":
                    EseguiAzioneSimulazione(result, false);
                    break;
                // Esito is the final state, so there is nothing left to run.
                case "Esito":
                    break;
            }
            return result;
        }

        /// <summary>
        /// Esegue azioni per passaggio allo stato successivo
        /// </summary>
        /// <returns>ResultEntity</returns>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                // Each forward step does the work of the state being left: Filtri builds the
                // customer list and Selezione builds the simulation.
                case "Filtri":
                    EseguiAzioneFiltri(result);
                    break;
                case "Selezione":
                    EseguiAzioneImpostazioni(result);
                    break;
                // Leaving Simulazione recomputes the simulation table for the check list, while
                // leaving ListaControllo builds the outcome tables.
                case "Simulazione":
                    EseguiAzioneSimulazione(result, true);
                    break;
                case "ListaControllo":
                    EseguiAzioneSimulazione(result, false);
                    break;
                case "Esito":
                    break;
            }
            return result;
        }

        /// <summary>
        /// Going back does no work; tables built by later steps stay on the entity until a forward
        /// step drops and rebuilds them.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        private void EseguiAzioneFiltri(ResultEntity result)
        {
            // The previous customer list is dropped so a new filter run does not leave the old
            // temp table behind.
            if (Entity.SelezioneClienti != null)
            {
                DropTempTable(Entity.SelezioneClienti as TempTable);
                Entity.SelezioneClienti = null;
            }

            DataParameters dp = mEntity.GetDataParameters("Filtri");

            // @Data is the application date, used below as the reference for customer validity.
            dp.Add(new DataParameter("@Data", DataType.Date, UserContext.Current.DataApplicazione));
            dp.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            dp.Add(new DataParameter("@Categoria", DataType.String, Entity.Categoria));

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT STDANAGRAFICHE.IdAnagrafica, RagioneSociale, STDFidoClienti.DataUltAgg, MaxFido, ");
            sb.AppendFormat("TotaleImportoScoperto INTO TBL_NAME ", TempTablePlaceHolder);
            sb.Append("FROM STDFidoClienti INNER JOIN STDAnagrafiche ");
            sb.Append("ON STDFidoClienti.idAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sb.Append("INNER JOIN STDAnagraficaClienti ON STDFidoClienti.idAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            // An @IdAnagrafica of 0, or an empty or null @Categoria, disables that filter; only
            // customers whose validity ends on or after @Data, or has no end, are kept.
            sb.Append("WHERE (@IdAnagrafica = 0 OR STDFidoClienti.IdAnagrafica = @IdAnagrafica) AND (LEN(ISNULL(@Categoria,''))= 0 OR STDAnagraficaClienti.CodCatCliente = @Categoria) ");
            sb.Append("AND (STDAnagraficaClienti.FineValidita >= @Data OR STDAnagraficaClienti.FineValidita IS NULL) ");
            sb.Append("ORDER BY RagioneSociale ");

            // The query result becomes the SelezioneClienti temp table of RigaFidoEntity rows,
            // returned in the result and kept on the entity for the later steps.
            TempTable tempTable =
                CreateTempTable<RigaFidoEntity>("SelezioneClienti", sb.ToString(), dp);

            result.Data.Add(tempTable);

            Entity.SelezioneClienti = tempTable;

            // With no matching customers an info message is added and the result data carries
            // Filtri as CurrentState.
            if (tempTable.IsEmpty)
            {
                result.MessageList.Add(new Pellarex.EstroAF.MessageItem("Non ci sono Clienti che corrispondono ai filtri di selezione impostati", -1, Pellarex.EstroAF.MessageType.Info));
                result.Data.Add("CurrentState", "Filtri");
            }
        }

        private void ControllaAzioneSelezione(MessageList messages)
        {
            // Counts the rows of the customer list with a non-zero IsSelected flag; a count of
            // zero adds an error to the list that CheckEntity received.
            if ((int)DataDBFactory.DBCreate().ExecuteScalar("SELECT COUNT(*) FROM " + Entity.SelezioneClienti.TableName + "  WHERE IsSelected <> 0", (DataParameters)null) == 0)
            {
                messages.Add(new Pellarex.EstroAF.MessageItem("Non ci sono Clienti selezionati. Occorre selezionare almeno una riga.", -1, Pellarex.EstroAF.MessageType.Error));
            }
        }

        private void EseguiAzioneImpostazioni(ResultEntity result)
        {
            // Rimuovo la tabella della simulazione presente se torno indietro e faccio dire la simulazione
            if (Entity.SimulazioneFido != null)
            {
                // The old simulation table is dropped so the rebuilt one replaces it.
                DropTempTable(Entity.SimulazioneFido);
                Entity.SimulazioneFido = null;
            }

            // Rebuilds SimulazioneFido in simulation mode, which runs the ATTAggiornaFido
            // procedure.
            result.Data.Add(EseguiRicalcoli("SimulazioneFido", true));
        }

        private void EseguiAzioneSimulazione(ResultEntity result, bool listaControllo)
        {
            // Both outcome tables are dropped first, whichever branch runs below.
            if (Entity.EsitoPositivo != null)
            {
                DropTempTable(Entity.EsitoPositivo);
                Entity.EsitoPositivo = null;
            }

            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo);
                Entity.EsitoNegativo = null;
            }

            // True recomputes only the simulation table for the check list; false builds
            // EsitoPositivo through the non-simulation procedure plus the negative-outcome tables.
            if (listaControllo)
            {
                result.Data.Add(EseguiRicalcoli("SimulazioneFido", true));
            }
            else
            {
                result.Data.Add(EseguiRicalcoli("EsitoPositivo", false));
                result.Data.Add(CreaTabelleEsitoNegativo());
            }
        }

        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder masterSelect = new StringBuilder();
            masterSelect.Clear();
            masterSelect.Append("SELECT IdAnagrafica, RagioneSociale ");
            // WHERE 0 = 1 returns no rows, so SELECT INTO only creates an empty table with the
            // selected columns.
            masterSelect.AppendFormat("INTO {0} FROM STDAnagrafiche WHERE 0 = 1 ", TempTablePlaceHolder);

            StringBuilder childSelect = new StringBuilder();
            childSelect.AppendFormat("SELECT IdAnagrafica , CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            childSelect.AppendFormat("INTO {0} FROM STDAnagrafiche WHERE 0 = 1 ", TempTablePlaceHolder);

            // Master and child tables are linked on IdAnagrafica, so each customer's error rows
            // belong to its master row.
            PropertyRelation tempTableMasterChild = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);

            return CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo",
                masterSelect.ToString(), null,
                childSelect.ToString(), null,
                tempTableMasterChild,
                false);
        }

        private TempTable EseguiRicalcoli(string nomeTempTable, bool simulazione)
        {
            DateTime dataConsegnaCaricoEffettiva = new DateTime();
            // Cutoff rule: when enabled it is the application date at midnight plus
            // GiorniDataPresuntaConsegnaFido days, so a value of 10 gives ten days after the
            // application date; otherwise a fixed far-future date is used.
            if (Entity.ConsideraDataPresuntaConsegnaFido)
            {
                TimeSpan offsetDays = new TimeSpan(Entity.GiorniDataPresuntaConsegnaFido, 0, 0, 0);
                dataConsegnaCaricoEffettiva = UserContext.Current.DataApplicazione.Date.Add(offsetDays);
            }
            else
            {
                dataConsegnaCaricoEffettiva = new DateTime(2099, 12, 31);
            }

            // Starts from the entity's parameters for the current state; @IdAnagrafica is fixed at
            // 0 and @TabellaClientiSelezionati passes the name of the customer list temp table.
            DataParameters dp = mEntity.GetDataParameters(Entity.CurrentState);
            dp.Add(new DataParameter("@IdAnagrafica", DataType.Int, 0));
            dp.Add(new DataParameter("@Utente", DataType.String, Entity.Utente));
            dp.Add(new DataParameter("@Categoria", DataType.String, Entity.Categoria));
            dp.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataConsegnaCaricoEffettiva));
            dp.Add(new DataParameter("@DataRiferimento", DataType.Date, UserContext.Current.DataApplicazione.Date));
            dp.Add(new DataParameter("@Simulazione", DataType.Boolean, simulazione));
            dp.Add(new DataParameter("@TabellaClientiSelezionati", DataType.String, Entity.SelezioneClienti.TableName));

            // The flag picks the procedure, ATTAggiornaFido for simulation and
            // ATTAggiornaFidoEsitoPositivo otherwise; both results are sorted by RagioneSociale
            // and stored under nomeTempTable.
            if (simulazione)
            {
                return CreateTempTableSP<RigaFidoEntity>(nomeTempTable,
                    "ATTAggiornaFido",
                    dp,
                    "RagioneSociale");
            }
            else
            {
                return CreateTempTableSP<RigaFidoEntity>(nomeTempTable,
                    "ATTAggiornaFidoEsitoPositivo",
                    dp,
                    "RagioneSociale");
            }
        }


        private void SelezionaDocumenti()
        {
            var db = DataDBFactory.DBCreate();

            var sb = new StringBuilder();
            // With no WHERE clause every row of the customer list is marked selected; this runs
            // when jumping to the last state from Filtri, where no manual selection takes place.
            sb.AppendFormat("UPDATE {0} ", Entity.SelezioneClienti.TableName);
            sb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.SelezioneClienti.TableName);

            db.ExecuteCommand(sb.ToString());
        }




        #endregion
    }
}
