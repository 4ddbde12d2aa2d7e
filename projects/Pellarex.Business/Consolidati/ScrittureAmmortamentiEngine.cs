/*
 * Runs a wizard that turns the depreciation quotas of a consolidation period into depreciation
 * rows and journal entries. In the "Filtri" step, stored procedures fill temp tables with
 * accounts, per-asset quotas, entry heads and entry rows, and the account/quota pair becomes a
 * master-detail selection. In the "Selezione" step, the checks require at least one selected
 * account. From there the engine either simulates or posts the entries. For each selected asset it
 * works in its own transaction, and it writes each asset's outcome into a positive or a negative
 * result table that is rebuilt on every run.
 */
using Pellarex.Consolidati;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Wizard engine for depreciation entries; the state strings "Filtri", "Selezione" and
    /// "Simulazione" drive which work each transition does.
    /// </summary>
    public class ScrittureAmmortamentiEngine: WizardEngineBase
    {
        #region Constructors
        /// <summary>
        /// The constructor is protected, so instances come from a derived class or a factory;
        /// itemName is passed to the base wizard unchanged.
        /// </summary>
        protected ScrittureAmmortamentiEngine(string itemName) : base(itemName)
        { }
        #endregion

        #region Fields And Properties

        /// <summary>
        /// Typed view of the base entity; the as-cast yields null if mEntity holds another entity
        /// type, and every method below assumes it does not.
        /// </summary>
        protected ScrittureAmmortamentiEntity Entity
        {
            get
            {
                return mEntity as ScrittureAmmortamentiEntity;
            }
        }

        #endregion

        #region Private Methods and Operators
        /// <summary>
        /// Lets the base read the entity first, then loads the consolidation company parameters
        /// into it and sets its causale, so later steps see them.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor));
            Entity.SetCausale();

            return Entity;
        }

        /// <summary>
        /// Validation only applies in "Selezione" when the user updates or jumps to the last state.
        /// Two queries count rows in the selection master temp table. Zero selected rows adds an
        /// error. When warnings are blocking, any selected account whose Squadratura is non-zero
        /// also adds a message.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            if (Entity.CurrentState == "Selezione")
            {
                if (operation == WizardOperation.Update || operation == WizardOperation.LastState)
                {

                    if (dataDB.ExecuteScalar<int>(@"Select count(*) from " + Entity.SelezioneContiAmmortamento.Master.TableName + " where IsSelected > 0", (DataParameters)null) == 0)
                        messageList.Add(new MessageItem("Selezionare almeno un Conto", -1));
                    if (Entity.WarningBloccanti)
                    {
                        if (dataDB.ExecuteScalar<int>(@"Select count(*) from " + Entity.SelezioneContiAmmortamento.Master.TableName + " where IsSelected > 0 and Squadratura <> 0", (DataParameters)null) > 0)
                            messageList.Add(new MessageItem("Sono stati selezionati dei Conti non quadrati", -1));
                    }
                }
            }

        }

        /// <summary>
        /// Going back to the first state does no work and returns an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }
        /// <summary>
        /// Jumping to the end runs the remaining steps in one go. From "Filtri" it builds the
        /// selection, marks every account and quota as selected and posts for real. From
        /// "Selezione" or "Simulazione" it posts for real straight away, without a simulation pass.
        /// </summary>
        protected override ResultEntity ToLastState()
        {

            ResultEntity result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case ("Filtri"):
                    {
                        DaImpostazioniASelezione(result);
                        // If building the selection reported an error (for example no depreciation
                        // to process), the result with that message is returned and nothing is
                        // selected or posted.
                        if (result.MessageList.HasErrors)
                            break;
                        SelezionaContiAmmortamento();
                        // The result is replaced here, so the selection tables added by
                        // DaImpostazioniASelezione are not returned; only the posting outcome
                        // tables are.
                        result = new ResultEntity();
                        CreaDocumenti(result, false);
                        break;
                    }
                case ("Selezione"):
                    {
                        CreaDocumenti(result, false);
                        break;
                    }
                case ("Simulazione"):
                    {
                        CreaDocumenti(result, false);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Moving forward from "Filtri" builds the selection. From "Selezione" it runs a simulation
        /// (isSimulazione true), which checks everything but rolls back. From "Simulazione" it
        /// repeats the generation and commits.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case ("Filtri"):
                    {
                        DaImpostazioniASelezione(result);
                        break;
                    }
                case ("Selezione"):
                    {
                        CreaDocumenti(result, true);
                        break;
                    }
                case ("Simulazione"):
                    {
                        CreaDocumenti(result, false);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Going back does no work; the temp tables built so far stay on the entity.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Marks every row of both the master (accounts) and slave (quotas) selection tables as
        /// selected, with no WHERE clause. This is used only by the direct jump to the last state,
        /// where the user never sees the selection grid.
        /// </summary>
        private void SelezionaContiAmmortamento()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder stringBuilder = new StringBuilder();

            // Imposto tutti i Conti come Selezionati:
            stringBuilder.AppendFormat(@"UPDATE {0} ",
                Entity.SelezioneContiAmmortamento.Master.TableName);
            stringBuilder.AppendFormat(@"SET {0}.IsSelected = 1 ",
                Entity.SelezioneContiAmmortamento.Master.TableName);
            dataDB.ExecuteCommand(stringBuilder.ToString());

            stringBuilder = new StringBuilder();
            // Imposto tutti i Conti come Selezionati:
            stringBuilder.AppendFormat(@"UPDATE {0} ",
                Entity.SelezioneContiAmmortamento.Slave.TableName);
            stringBuilder.AppendFormat(@"SET {0}.IsSelected = 1 ",
                Entity.SelezioneContiAmmortamento.Slave.TableName);
            dataDB.ExecuteCommand(stringBuilder.ToString());
        }

        /// <summary>
        /// Builds the selection step from the chosen period. One call runs the four stored
        /// procedures into four temp tables, indexed 0 to 3: accounts, per-asset quotas, entry
        /// heads and entry rows. Each table is keyed by the matching name in the second array.
        /// </summary>
        private void DaImpostazioniASelezione(ResultEntity result)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("CodPeriodo", DataType.String, Entity.Periodo));
            // Links each account in the master (CodConto) to its quotas in the detail
            // (CodContoImmobilizzi); the same pair is used in the joins of
            // GeneraScrittureAmmortamenti.
            PropertyRelation propertyRelation = new PropertyRelation("CodConto", "CodContoImmobilizzi", DataType.String);

            string[] spNames = new string[]
            {
                "DeterminazioneQuoteConti",
                "DeterminazioneQuoteCespiti",
                "DeterminazioneQuoteScrittureTeste",
                "DeterminazioneQuoteScrittureRighe"
            };
            var tempTables = CreateTempTableSP<ContiImmobilizzi, RigaQuotaAmmortamento, TestaScritturaAmmortamento, RigaScritturaAmmortamento>(spNames, "CNSDeterminazioneQuote", dataParameters,
                new string[] {"CodConto", "IdCespite","IdCespite","IdRiga" });

            // An empty account table means there is nothing to depreciate, so a message is added
            // and no selection tables are created or stored on the entity.
            if(tempTables[0].IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono Ammortamenti da Elaborare", -1));
                return;
            }
           

            // The master and detail are copied into fresh temp tables with SELECT ... INTO;
            // TempTablePlaceHolder stands for the target name that CreateTempTable1N substitutes.
            StringBuilder sb = new StringBuilder();
            // Creo la temp del Master
            sb.AppendFormat(@"SELECT [CodConto]
      ,[DescrizioneConto]
      ,[TotaleImmobilizzi]
      ,[TotaleCespiti]
      ,[Squadratura]
        into {0}
  FROM {1} ", TempTablePlaceHolder, tempTables[0].TableName);
            StringBuilder sbDettaglio = new StringBuilder();
            // Creo la temp del Dettaglio
            sbDettaglio.AppendFormat(@"SELECT [CodContoImmobilizzi],
       [IdCespite]
      ,[IdRiga]
      ,[NrRiga]
      ,[CodPeriodo]
      ,[CostoStorico]
      ,[QuotaPassivitaFiscaliDifferite]
      ,[Fondo]
      ,[FondoFiscaleDifferito]
      ,[AliquotaAmmortamento]
      ,[QuotaAnnuale]
      ,[QuotaPeriodo]
      ,[QuotaFiscaleDifferita]
      ,[DaGenerare]
      ,[Cespite]
        into {0}
  FROM {1} ", TempTablePlaceHolder, tempTables[1].TableName);
            // Builds the 1:N pair that the selection grid and all later joins use; it starts
            // without IsSelected values set here, so selection comes from the user or
            // SelezionaContiAmmortamento.
            TempTable1N tempTable1N = CreateTempTable1N<ContiImmobilizzi, RigaQuotaAmmortamento>("SelezioneContiAmmortamento", sb.ToString(), sbDettaglio.ToString(), propertyRelation);

            Entity.SelezioneContiAmmortamento = tempTable1N;
            Entity.DeterminazioneQuoteScrittureTeste = tempTables[2];
            Entity.DeterminazioneQuoteScrittureRighe = tempTables[3];

            // Each table is refreshed before being added to the result, so the returned data
            // reflects the newly filled temp tables.
            Refresh(Entity.SelezioneContiAmmortamento);
            Refresh(Entity.DeterminazioneQuoteScrittureTeste);
            Refresh(Entity.DeterminazioneQuoteScrittureRighe);
            result.Data.Add(Entity.SelezioneContiAmmortamento);
            result.Data.Add(Entity.DeterminazioneQuoteScrittureTeste);
            result.Data.Add(Entity.DeterminazioneQuoteScrittureRighe);

        }
        /// <summary>
        /// Prepares empty outcome tables and then runs the generation. Each SELECT ... INTO with
        /// "where 0 = 1" copies the column layout of the source table with no rows. Extra columns
        /// are added: money totals for the positive table, a Periodo on the negative master, and an
        /// IdCespite and Messaggio pair for the negative detail.
        /// </summary>
        private void CreaDocumenti(ResultEntity result, bool isSimulazione)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Append(@"select *, TotaleDareVB = Convert(money,0),TotaleAvereVB = Convert(money,0) ");
            sb.AppendFormat(@"INTO {0} ", TempTablePlaceHolder);
            sb.Append(@"from CNSScrittureTeste where 0 = 1 ");

            StringBuilder sbMasterNegativo = new StringBuilder();
            sbMasterNegativo.Append(@"select *, Periodo = REPLICATE(40, '')  ");
            sbMasterNegativo.AppendFormat(@"INTO {0} ", TempTablePlaceHolder);
            sbMasterNegativo.Append(@"from CNSAmmortamentiTeste where 0 = 1 ");

            StringBuilder sbMessaggiNegativo = new StringBuilder();
            sbMessaggiNegativo.Append(@"SELECT IdCespite = Convert(int,0), REPLICATE(100, '') AS Messaggio ");
            sbMessaggiNegativo.AppendFormat(@"INTO {0} ", TempTablePlaceHolder);
            sbMessaggiNegativo.Append(@"from StdParametriAzienda where 0 = 1 ");

            // Negative outcomes are a master per asset with its messages as detail rows, joined on
            // IdCespite.
            PropertyRelation propertyRelation = new PropertyRelation("IdCespite", "IdCespite", DataType.Int);

            var tempTable = CreateTempTable<RigaEsitoGenerazioneScrittura>("EsitoPositivo", sb.ToString());
            var tempTable1N = CreateTempTable1N<RigaQuotaAmmortamento, RigaEsitoNegativoGenerazioneAmmortamenti>("EsitoNegativo", sbMasterNegativo.ToString(), sbMessaggiNegativo.ToString(), propertyRelation);

            // Tables from an earlier run (e.g. a simulation followed by the real posting) are
            // dropped before the new ones replace them, so outcomes never accumulate across runs.
            if(Entity.EsitoPositivo != null)
                DropTempTable(Entity.EsitoPositivo);
            if(Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            Entity.EsitoPositivo = tempTable;
            Entity.EsitoNegativo = tempTable1N;

            // Generation writes into the outcome tables through AddPositivo and AddNegativo, so
            // they must be assigned to the entity before this call.
            GeneraScrittureAmmortamenti(result, isSimulazione);

            Refresh(tempTable);
            result.Data.Add(tempTable);
            Refresh(tempTable1N);
            result.Data.Add(tempTable1N);

        }

        /// <summary>
        /// Posts or simulates the selected quotas asset by asset. Each quota row gets its own
        /// connection and transaction. An optional depreciation row is added to the asset, then
        /// each entry head for that asset becomes a balance entry built from its non-zero rows. In
        /// simulation, checks and outcome rows are produced but the transaction is rolled back.
        /// </summary>
        private void GeneraScrittureAmmortamenti(ResultEntity result, bool isSimulazione)
        {
            PerimetroConsolidamento perimetroConsolidamentoAggregata = AlbeTorConsolidati.GetPerimetroConsolidamentoAggregata(AlbeTor);

            List<RigaQuotaAmmortamento> righeQuote = new List<RigaQuotaAmmortamento>();
            List<TestaScritturaAmmortamento> teste = new List<TestaScritturaAmmortamento>();
            List<RigaScritturaAmmortamento> righe = new List<RigaScritturaAmmortamento>();
            MessageList messageList = new MessageList();
            bool isSquadrato = false;
            var dataDB = DataDBFactory.DBCreate();

            var periodoBilancio = AlbeTorConsolidati.GetPeriodiBilancio(this.AlbeTor).Find(p => p.CodicePeriodo == Entity.Periodo);




            StringBuilder sb = new StringBuilder();
            // Only detail rows with isSelected = 1 are taken; the master join restricts them to
            // accounts present in the selection.
            sb.AppendFormat(@"Select slv.* from {0} mst
                            inner join {1} slv on slv.CodContoImmobilizzi = mst.CodConto
                            where slv.isSelected = 1 ", Entity.SelezioneContiAmmortamento.Master.TableName, Entity.SelezioneContiAmmortamento.Slave.TableName);
            righeQuote = dataDB.ExecuteRead<List<RigaQuotaAmmortamento>>(sb.ToString());
            sb.Clear();
            sb.AppendFormat(@"Select teste.* from {0} mst
                            inner join {1} slv on slv.CodContoImmobilizzi = mst.CodConto
                            inner join {2} teste on teste.IdCespite = slv.IdCespite
                            where slv.isSelected = 1", Entity.SelezioneContiAmmortamento.Master.TableName, Entity.SelezioneContiAmmortamento.Slave.TableName, Entity.DeterminazioneQuoteScrittureTeste.TableName);
            teste = dataDB.ExecuteRead<List<TestaScritturaAmmortamento>>(sb.ToString());
            sb.Clear();
            // Entry rows are matched to quotas through IdScrittura = IdCespite, the same key the
            // inner loop uses to attach rows to their head.
            sb.AppendFormat(@"Select righe.* from {0} mst
                            inner join {1} slv on slv.CodContoImmobilizzi = mst.CodConto
                            inner join {2} righe on righe.IdScrittura = slv.IdCespite
                            where slv.isSelected = 1", Entity.SelezioneContiAmmortamento.Master.TableName, Entity.SelezioneContiAmmortamento.Slave.TableName, Entity.DeterminazioneQuoteScrittureRighe.TableName);
            righe = dataDB.ExecuteRead<List<RigaScritturaAmmortamento>>(sb.ToString());

            // Both sub-engines are created once and reused for every asset; each ExecuteRead below
            // reloads their current entity.
            ScrittureBilanciEngine scrittureBilanciEngine = CreateEngine<ScrittureBilanciEngine>("ScrittureBilanci");
            AmmortamentiEngine ammortamentiEngine = CreateEngine<AmmortamentiEngine>("Ammortamenti");

            foreach (var rigaquota in righeQuote)
            {
                try
                {
                    // The connection and transaction are opened per asset and closed in finally,
                    // so a failure on one asset does not undo the others.
                    if (!dataDB.IsConnectionOpened)
                        dataDB.Open();
                    if (!dataDB.IsTranctionActive)
                        dataDB.BeginTransaction();

                    // Only quotas flagged GeneraQuota add a depreciation row; otherwise the loop
                    // goes straight to the journal entries for that asset.
                    if (rigaquota.GeneraQuota)
                    {
                        // The asset is loaded by IdCespite, a new depreciation row is appended,
                        // and every amount and the rate are copied from the quota row.
                        var ammortamentiEntity = ammortamentiEngine.ExecuteRead<AmmortamentiEntity>(rigaquota.IdCespite);
                        var rigaAmmortamenti = ammortamentiEntity.RigheAmmortamenti.CreateRow();
                        ammortamentiEntity.RigheAmmortamenti.Add(rigaAmmortamenti);


                        rigaAmmortamenti.IdCespite = ammortamentiEntity.IdCespite;
                        rigaAmmortamenti.Periodo = rigaquota.Periodo;
                        rigaAmmortamenti.CostoStorico = rigaquota.CostoStorico;
                        rigaAmmortamenti.QuotaPassivitaFiscaliDifferite = rigaquota.QuotaPassivitaFiscaliDifferite;
                        rigaAmmortamenti.Fondo = rigaquota.Fondo;
                        rigaAmmortamenti.FondoFiscaleDifferito = rigaquota.FondoFiscaleDifferito;
                        rigaAmmortamenti.AliquotaAmmortamento = rigaquota.AliquotaAmmortamento;
                        rigaAmmortamenti.QuotaAnnuale = rigaquota.QuotaAnnuale;
                        rigaAmmortamenti.QuotaPeriodo = rigaquota.QuotaPeriodo;
                        rigaAmmortamenti.QuotaFiscaleDifferita = rigaquota.QuotaFiscaleDifferita;

                        messageList = ammortamentiEngine.ExecuteCheckEntity();

                        // Any message at all, warning or error, rejects the depreciation row: the
                        // asset goes to the negative outcome, the transaction is rolled back, and
                        // its journal entries are skipped.
                        if (messageList.IsEmpty)
                        {
                            if (!isSimulazione)
                                ammortamentiEngine.ExecuteUpdate(dataDB);
                        }
                        else
                        {
                            AddNegativo(messageList, rigaquota);
                            dataDB.RollbackTransaction();
                            continue;
                        }
                    }
                    // Each entry head whose IdCespite matches the quota row becomes a new balance
                    // entry with the causale, period, company and comment of the head.
                    foreach (var testaScritturaAmmortamento in teste.Where(p => p.IdCespite == rigaquota.IdCespite))
                    {
                        CausaliScritture causale = AlbeTorConsolidati.GetCausaleScrittura(this.AlbeTor, testaScritturaAmmortamento.Causale);

                        var scrittureBilanciEntity = scrittureBilanciEngine.ExecuteRead<ScrittureBilanciEntity>();

                        scrittureBilanciEntity.Causale = causale.CodCausale;
                        scrittureBilanciEntity.SetCausaleScrittura(causale);

                        scrittureBilanciEntity.Periodo = testaScritturaAmmortamento.Periodo;
                        scrittureBilanciEntity.Azienda = testaScritturaAmmortamento.Azienda;
                        scrittureBilanciEntity.Commento = testaScritturaAmmortamento.Commento;

                        foreach (var riga in righe.Where(p => p.IdScrittura == testaScritturaAmmortamento.IdCespite).OrderBy(p => p.NrRiga))
                        {
                            // Rows with both Dare and Avere equal to zero are not copied; skipping
                            // one leaves a gap in NrRiga, which the flag below closes by
                            // renumbering. Example: rows 1, 2 and 3 with row 2 all zero give rows
                            // 1 and 3, and Rinumera is then called.
                            if (riga.ImportoDareVB != 0 || riga.ImportoAvereVB != 0)
                            {
                                var rigaScritturaBilanci = scrittureBilanciEntity.RigheScrittureBilanci.CreateRow();
                                scrittureBilanciEntity.RigheScrittureBilanci.Add(rigaScritturaBilanci);
                                rigaScritturaBilanci.NumeroRiga = riga.NrRiga;
                                rigaScritturaBilanci.Azienda = riga.Azienda;
                                rigaScritturaBilanci.Causale = riga.Causale;
                                PianoDeiContiAggregato pianoDeiContiAggregato = AlbeTorConsolidati.GetPianoDeiContiAggregato(this.AlbeTor, riga.Conto);
                                rigaScritturaBilanci.Conto = riga.Conto;
                                // The account is looked up in the aggregate chart of accounts and
                                // applied to the row before the amounts. The VB amounts are also
                                // copied into the plain amount fields unchanged.
                                scrittureBilanciEntity.SetRigaConto(rigaScritturaBilanci, pianoDeiContiAggregato);
                                rigaScritturaBilanci.ImportoAvereVB = riga.ImportoAvereVB;
                                rigaScritturaBilanci.ImportoDareVB = riga.ImportoDareVB;
                                rigaScritturaBilanci.ImportoAvere = riga.ImportoAvereVB;
                                rigaScritturaBilanci.ImportoDare = riga.ImportoDareVB;
                            }
                            else
                            {
                                isSquadrato = true;
                            }
                        }
                        if (isSquadrato)
                        {
                            scrittureBilanciEntity.Rinumera();
                        }
                        // Totals are computed after all rows are added and renumbered, so the
                        // check below sees the final entry.
                        scrittureBilanciEntity.CalcolaTotali();

                        // The entry is accepted when there are no errors and, if warnings are
                        // blocking, also no warnings; WarningOff tells the check engine to
                        // suppress warnings when they are not blocking.
                        scrittureBilanciEntity.WarningOff = !Entity.WarningBloccanti;
                        messageList = scrittureBilanciEngine.ExecuteCheckEntity();
                        if (!messageList.HasErrors && !(Entity.WarningBloccanti && messageList.HasWarnings))
                        {
                            if (!isSimulazione)
                                scrittureBilanciEngine.ExecuteUpdate(dataDB);

                            // The positive outcome row is recorded in simulation too, so the user
                            // sees what would be posted.
                            this.AddPositivo(scrittureBilanciEntity);

                            // The first accepted head ends the asset transaction: it commits when
                            // posting and rolls back in simulation.
                            if (dataDB.IsTranctionActive)
                            {
                                if (!isSimulazione)
                                    dataDB.CommitTransaction();
                                else
                                    dataDB.RollbackTransaction();
                            }



                        }
                        else
                        {
                            // A rejected entry sends the asset to the negative outcome with the
                            // check messages and rolls back everything done for that asset in this
                            // transaction.
                            AddNegativo(messageList, rigaquota);
                            dataDB.RollbackTransaction();
                        }


                    }
                    // Settles the depreciation row of an asset that has no journal heads.
                    if (dataDB.IsTranctionActive)
                    {
                        // Commits when posting, or rolls back in simulation, whatever is still
                        // pending for this asset.
                        if (!isSimulazione)
                            dataDB.CommitTransaction();
                        else
                            dataDB.RollbackTransaction();
                    }

                }
                catch (Exception e)
                {
                    // Any exception rolls back the asset's open transaction. The exception text is
                    // added to messageList, which may still hold messages from an earlier check,
                    // and all of them are passed to the negative outcome.
                    if (dataDB.IsTranctionActive)
                        dataDB.RollbackTransaction();
                    messageList.Add(new MessageItem(e.Message, -1));
                    AddNegativo(messageList, rigaquota);
                    continue;
                }
                finally
                {
                    if (dataDB.IsConnectionOpened)
                        dataDB.Close();
                }
            }
        }

        /// <summary>
        /// Records a failed asset. The master row is inserted only if that IdCespite is not already
        /// there, so repeated failures of one asset share one master. Its Periodo column receives
        /// the quota's DescrizionePeriodo.
        /// </summary>
        private void AddNegativo(MessageList messageList, RigaQuotaAmmortamento RigaQuotaAmmortamento)
        {
            DataParameters dataParameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();

            dataParameters.Add(new DataParameter("IdCespite", DataType.Int, RigaQuotaAmmortamento.IdCespite));
            dataParameters.Add(new DataParameter("Cespite", DataType.String, RigaQuotaAmmortamento.Cespite));
            dataParameters.Add(new DataParameter("Periodo", DataType.String, RigaQuotaAmmortamento.DescrizionePeriodo));

            sb.AppendFormat(@"IF NOT EXISTS (Select * from {0} where IdCespite = @IdCespite) ", Entity.EsitoNegativo.Master.TableName);
            sb.Append(@"BEGIN ");
            sb.AppendFormat(@"insert into {0} ", Entity.EsitoNegativo.Master.TableName);
            sb.Append(@"(IdCespite, Cespite,Periodo) ");
            sb.Append(@"Values ");
            sb.Append(@"(@IdCespite, @Cespite,@Periodo) ");
            sb.Append(@"END");
            dataDB.ExecuteCommand(sb.ToString(), dataParameters);

            // Only errors, and warnings when they are blocking, become detail rows. Example: one
            // error plus two warnings with WarningBloccanti false gives one message row.
            foreach (var item in messageList)
            {
                if (item.Type == MessageType.Error || (Entity.WarningBloccanti && item.Type == MessageType.Warning))
                {
                    DataParameters parametriMessaggio = new DataParameters();
                    parametriMessaggio.Add(new DataParameter("IdCespite", DataType.Int, RigaQuotaAmmortamento.IdCespite));
                    parametriMessaggio.Add(new DataParameter("Messaggio", DataType.String, item.Text));
                    sb.Clear();
                    sb.AppendFormat(@"insert into {0} (IdCespite, Messaggio) Values (@IdCespite,@Messaggio)", Entity.EsitoNegativo.Slave.TableName);
                    dataDB.ExecuteCommand(sb.ToString(), parametriMessaggio);
                }
            }
        }

        /// <summary>
        /// Records a posted or simulated entry. The balance entity's fields are mapped onto an
        /// outcome row marked as Added. The update then inserts it into the positive outcome table
        /// named by the SELECT statement.
        /// </summary>
        private void AddPositivo(ScrittureBilanciEntity scrittureBilanciEntity)
        {
            RigaEsitoGenerazioneScrittura rigaEsitoGenerazioneScrittura = new RigaEsitoGenerazioneScrittura();
            EntityMapper.Copy(scrittureBilanciEntity, rigaEsitoGenerazioneScrittura);
            DataDB dataDB = DataDBFactory.DBCreate();
            rigaEsitoGenerazioneScrittura.State = EntityState.Added;
            dataDB.ExecuteUpdate(rigaEsitoGenerazioneScrittura, "Select * from " + Entity.EsitoPositivo.TableName);
        }
        #endregion
    }
}
