/*
 * Runs a multi-step wizard that, for the companies and period the user picks, posts
 * ScrittureBilanci entries for consolidated investments, using the causal set up for cancelling
 * investments. Read builds a temp table of the consolidation-perimeter companies this user may
 * see. In state "Filtri", moving forward loads the investment headers and rows into a
 * master/detail temp table, along with lists of investments already processed or consolidated
 * after the period. From "Selezione" the documents are built as a simulation, and from
 * "Simulazione" they are built and saved. Every step shares the temp tables held on Entity, so
 * CreaDocumenti needs SelezionePartecipazioni to have been filled first. Outcomes go into one temp
 * table of entries built and one master/detail table of failed investments with their messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
    public class EliminazionePartecipazioniEngine : WizardEngineBase
    {
        #region Costruttori
        protected EliminazionePartecipazioniEngine(string itemName) : base(itemName)
        {

        }
        /// <summary>
        /// The as cast gives null rather than throwing when mEntity is not an
        /// EliminazionePartecipazioniEntity.
        /// </summary>
        protected EliminazionePartecipazioniEntity Entity
        {
            get
            {
                return this.mEntity as EliminazionePartecipazioniEntity;
            }
        }

        #endregion
        #region AbstractEngine Metodi
        /// <summary>
        /// base.Read() runs before anything touches Entity. Entity then gets the company table, the
        /// consolidation parameters and the causal.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            StringBuilder createQuery = new StringBuilder();

            // The INTO target is TempTablePlaceHolder, and that text goes to CreateTempTable. A
            // company qualifies when at least one investment header has a real consolidation date,
            // where null and '19000101' both count as none. That date must fall inside the span of
            // open periods, checked against a validity end that defaults to '20501231'. Example:
            // open periods 2023-01-01..2023-12-31 and 2024-01-01..2024-06-30 give the span
            // 2023-01-01..2024-06-30, so a date of 2024-03-15 with no FineValidita qualifies. With
            // no open periods, MIN/MAX return NULL, the join fails, and the table is empty.
            createQuery.AppendFormat(
                @"SELECT DISTINCT PC.*
INTO {0}
FROM CNSPerimetroConsolidamento PC
INNER JOIN CNSPartecipazioniTeste PT
	ON PC.CodAzienda = PT.CodAzienda
INNER JOIN (SELECT DataInizio = MIN(DataInizio), DataFine = MAX(DataFine) 
            FROM CNSPeriodi
            WHERE CNSPeriodi.Chiuso = 0) AS periodi
	ON ISNULL(PT.DataConsolidamento,'19000101') <> '19000101' 
	AND PT.DataConsolidamento <= periodi.DataFine
	AND Isnull(PT.FineValidita,'20501231') >= periodi.DataInizio
WHERE DBO.FUNIsUtenteConsolidati(@UserName,1,PC.CodAzienda) = 1", TempTablePlaceHolder);
            // The current user fills @UserName, which the FUNIsUtenteConsolidati filter in the
            // query needs.
            DataParameter parameter = new DataParameter("UserName", DataType.String, UserContext.Current.User);
            TempTable tempTable = CreateTempTable<RigaPartecipata>("Aziende", createQuery.ToString(), parameter);

            Refresh(tempTable);
            Entity.Aziende = tempTable;
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(this.AlbeTor));
            Entity.SetCausale();

            return Entity;
        }
        /// <summary>
        /// Only forward moves (NextState or LastState) are checked, so going back never counts the
        /// selection. Each state needs at least one row with IsSelected = 1 in its own temp table.
        /// The first failure adds its message and stops the check.
        /// </summary>
        protected override void CheckEntity(Pellarex.EstroAF.MessageList messageList, WizardOperation operation)
        {
            StringBuilder stb = new StringBuilder();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    {
                        if ((operation == WizardOperation.NextState || operation == WizardOperation.LastState) &&
                            DataDBFactory.DBCreate().ExecuteScalar<int>(string.Format("Select count(*) from {0} where IsSelected = 1", Entity.Aziende.TableName),
                                (DataParameters)null) == 0)
                        {
                            messageList.Add(new MessageItem("Selezionare un' Azienda", -1));
                            return;
                        }

                        break;
                    }
                case "Selezione":
                    {
                        // In "Selezione" only the master rows (investment headers) are counted;
                        // selected detail rows alone do not satisfy the check.
                        if ((operation == WizardOperation.NextState || operation == WizardOperation.LastState) &&
                            DataDBFactory.DBCreate().ExecuteScalar<int>(string.Format("Select count(*) from {0} where IsSelected = 1", Entity.SelezionePartecipazioni.Master.TableName),
                                (DataParameters)null) == 0)
                        {
                            messageList.Add(new MessageItem("Selezionare almeno una Partecipazione", -1));
                            return;
                        }

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// Going to the first state does no database work and returns an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }
        /// <summary>
        /// From "Filtri" this runs the whole wizard in one call: load the data, select every
        /// investment, then save the documents for real. The early break keeps the "no investments"
        /// result when nothing was found. Otherwise the result is replaced before CreaDocumenti, so
        /// the earlier lists and selection table are dropped and only the outcome tables are
        /// returned.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    {
                        RecuperaPartecipazioni(result);
                        DaImpostazioniASelezione(result);
                        if (result.MessageList.HasErrors)
                        {
                            break;
                        }
                        SelezionaPartecipazioni();
                        result = new ResultEntity();
                        CreaDocumenti(result, false);
                        break;
                    }
                // From "Selezione" and "Simulazione" the last step saves the documents
                // (isSimulazione false). It does not rerun the simulation.
                case "Selezione":
                    {
                        CreaDocumenti(result, false);
                        break;
                    }
                case "Simulazione":
                    {
                        CreaDocumenti(result, false);
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Sets IsSelected = 1 on every master and detail row, with no filter. ToLastState uses it
        /// so the user's own choices in "Selezione" are bypassed.
        /// </summary>
        private void SelezionaPartecipazioni()
        {
            DataDB dataDB = DataDBFactory.DBCreate();


            StringBuilder stb = new StringBuilder();

            stb.AppendFormat(@"UPDATE {0} ", Entity.SelezionePartecipazioni.Master.TableName);
            stb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.SelezionePartecipazioni.Master.TableName);

            dataDB.ExecuteCommand(stb.ToString());

            stb.Clear();
            stb.AppendFormat(@"UPDATE {0} ", Entity.SelezionePartecipazioni.Slave.TableName);
            stb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.SelezionePartecipazioni.Slave.TableName);

            dataDB.ExecuteCommand(stb.ToString());
        }

        /// <summary>
        /// "Selezione" runs CreaDocumenti as a simulation, so nothing is written through
        /// ScrittureBilanciEngine. "Simulazione" then writes for real.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    {
                        RecuperaPartecipazioni(result);
                        // Any "no investments" error from DaImpostazioniASelezione stays in
                        // result.MessageList for the caller; this method does not stop on it.
                        DaImpostazioniASelezione(result);
                        break;
                    }
                case "Selezione":
                    {
                        CreaDocumenti(result, true);
                        break;
                    }
                case "Simulazione":
                    {
                        CreaDocumenti(result, false);
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Fills two notice lists in result.Data, each added only when it has rows. Both are
        /// limited to the companies selected in the Aziende table. "PartecipazioniGiaElaborate"
        /// holds headers consolidated within the chosen period whose company already has an entry
        /// with the cancellation causal from CNSParametri row 1. "PartecipazioniSuccessive" holds
        /// headers consolidated after the period ends.
        /// </summary>
        private void RecuperaPartecipazioni(ResultEntity result)
        {
            DataParameter param = new DataParameter("CodPeriodo", DataType.String, Entity.Periodo);
            StringBuilder stb = new StringBuilder();
            DataDB dataDB = (DataDB)DataDBFactory.DBCreate();
            stb.Clear();
            stb.AppendFormat(@"select pt.*, per.CodPeriodo, Periodo = per.Descrizione from CNSScrittureTeste scri
                                    join CNSParametri par on par.IdParametri = 1
                                    inner join CNSPeriodi per on per.CodPeriodo = @CodPeriodo
                                    inner join CNSPartecipazioniTeste pt on pt.CodAzienda = scri.CodAzienda and ISNULL(pt.DataConsolidamento,'19000101') <> '19000101'
                                                                                                   and pt.DataConsolidamento between per.DataInizio and per.DataFine
                                    inner join {0} temp on temp.CodAzienda = scri.CodAzienda and temp.isSelected = 1 
                                    where scri.CodCausale = par.CodCausaleCancPartecipazioni ", Entity.Aziende.TableName);

            List<TestaPartecipazione> partecipazioniGiaElaborate = new List<TestaPartecipazione>();
            // The list created above is replaced by the one ExecuteRead returns.
            partecipazioniGiaElaborate = dataDB.ExecuteRead<List<TestaPartecipazione>>(stb.ToString(), param);

            if (partecipazioniGiaElaborate.Count > 0)
                result.Data.Add("PartecipazioniGiaElaborate", partecipazioniGiaElaborate);

            stb.Clear();
            // Example: for a period ending 2024-12-31, a header consolidated on 2025-02-01
            // matches, because per.DataFine < pt.DataConsolidamento.
            stb.AppendFormat(@"select pt.*, per.CodPeriodo, Periodo = per.Descrizione 
                                    from  CNSPartecipazioniTeste pt
                                    join CNSPeriodi per on per.CodPeriodo = @CodPeriodo
                                    inner join {0} temp on temp.CodAzienda = pt.CodAzienda and temp.isSelected = 1
                                    where per.DataFine < pt.DataConsolidamento", Entity.Aziende.TableName);
            List<TestaPartecipazione> generateReport2 = new List<TestaPartecipazione>();
            generateReport2 = dataDB.ExecuteRead<List<TestaPartecipazione>>(stb.ToString(), param);

            if (generateReport2.Count > 0)
                result.Data.Add("PartecipazioniSuccessive", generateReport2);

        }
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Builds the master/detail selection table from the stored procedure
        /// CNSGetPartecipazioniDaEliminare. The procedure gets the company temp table's name and
        /// the period code as parameters. Headers and rows are linked through IdPartecipazione.
        /// </summary>
        private void DaImpostazioniASelezione(ResultEntity result)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("TabellaSelezioni", DataType.String, Entity.Aziende.TableName));
            parameters.Add(new DataParameter("CodPeriodo", DataType.String, Entity.Periodo));
            PropertyRelation relation = new PropertyRelation("IdPartecipazione", "IdPartecipazione", DataType.Int);

            TempTable1N tempTable = CreateTempTable1NSP<TestaPartecipazione, RigaPartecipazione>("SelezionePartecipazioni", "CNSGetPartecipazioniDaEliminare", parameters,
                relation, "CodAzienda,IdPartecipazione", "NrRiga");

            // When no headers come back, an error is added and Entity.SelezionePartecipazioni
            // keeps its previous value; the new table is never stored.
            if (tempTable.Master.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono Partecipazioni da Elaborare", -1));
                return;
            }

            Entity.SelezionePartecipazioni = tempTable;

            result.Data.Add(Entity.SelezionePartecipazioni);
        }

        /// <summary>
        /// Each WHERE 0 = 1 SELECT INTO copies a column layout without any rows. This gives empty
        /// outcome tables: entry headers plus two money totals set to 0, failed investment headers,
        /// and an IdPartecipazione/Messaggio message table. The old tables are dropped only after
        /// the new ones exist, so every run starts from empty outcomes. The filled tables are
        /// refreshed and added to result.Data.
        /// </summary>
        private void CreaDocumenti(ResultEntity result, bool isSimulazione)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder stbEsitoPositivo = new StringBuilder();

            stbEsitoPositivo.Append(@"select *, TotaleDareVB = Convert(money,0),TotaleAvereVB = Convert(money,0) ");
            stbEsitoPositivo.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            stbEsitoPositivo.Append("from CNSScrittureTeste where 0 = 1 ");

            StringBuilder stbEsitoNegativoMaster = new StringBuilder();

            stbEsitoNegativoMaster.Append(@"select * ");
            stbEsitoNegativoMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            stbEsitoNegativoMaster.Append("from CNSPartecipazioniTeste where 0 = 1 ");

            StringBuilder stbEsitoNegativoSlave = new StringBuilder();

            stbEsitoNegativoSlave.Append(@"SELECT IdPartecipazione = Convert(int,0), REPLICATE(100, '') AS Messaggio ");
            stbEsitoNegativoSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            stbEsitoNegativoSlave.Append("from StdParametriAzienda where 0 = 1 ");

            PropertyRelation relation = new PropertyRelation("IdPartecipazione", "IdPartecipazione", DataType.Int);

            TempTable tempTablePositivo = CreateTempTable<RigaEsitoGenerazioneScrittura>("EsitoPositivo", stbEsitoPositivo.ToString());
            TempTable1N tempTableNegativo = CreateTempTable1N<TestaPartecipazione, RigaEsitoEliminazionePartecipazioneSlave>("EsitoNegativo", stbEsitoNegativoMaster.ToString(),
                stbEsitoNegativoSlave.ToString(), relation);

            // Simulation and then saving both call this method, so the previous run's outcome
            // tables are dropped before the new ones replace them on Entity.
            if (Entity.EsitoPositivo != null)
                DropTempTable(Entity.EsitoPositivo);
            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            Entity.EsitoPositivo = tempTablePositivo;
            Entity.EsitoNegativo = tempTableNegativo;
            EliminaPartecipazioni(result, isSimulazione);

            Refresh(tempTablePositivo);
            result.Data.Add(tempTablePositivo);
            Refresh(tempTableNegativo);
            result.Data.Add(tempTableNegativo);
        }

        /// <summary>
        /// Reads the selected headers, plus only those detail rows whose header is selected. For
        /// each header it builds one ScrittureBilanci entity, balances it and checks it. It then
        /// records the investment as positive (saved unless simulating) or as negative with its
        /// messages.
        /// </summary>
        private void EliminaPartecipazioni(ResultEntity result, bool isSimulazione)
        {
            List<TestaPartecipazione> testePartecipazioni = new List<TestaPartecipazione>();
            List<RigaPartecipazione> righePartecipazioni = new List<RigaPartecipazione>();
            MessageList messageList = new MessageList();
            EstroAF.DataDB dataDB = (EstroAF.DataDB)EstroAF.DataDBFactory.DBCreate();
            // List.Find returns the first period whose CodicePeriodo equals Entity.Periodo.
            PeriodiBilanci periodoBilancio = AlbeTorConsolidati.GetPeriodiBilancio(this.AlbeTor).Find(p => { return p.CodicePeriodo == Entity.Periodo; });
            StringBuilder stb = new StringBuilder();

            stb.AppendFormat("Select * from {0} where isSelected = 1", Entity.SelezionePartecipazioni.Master.TableName);
            testePartecipazioni = dataDB.ExecuteRead<List<TestaPartecipazione>>(stb.ToString());

            stb.Clear();
            stb.AppendFormat(@"Select slv.* from {0} slv
                            inner join {1} mst on slv.IdPartecipazione = mst.IdPartecipazione 
                            where mst.IsSelected = 1",Entity.SelezionePartecipazioni.Slave.TableName, Entity.SelezionePartecipazioni.Master.TableName);
            righePartecipazioni = dataDB.ExecuteRead<List<RigaPartecipazione>>(stb.ToString());

            // One engine and one causal are prepared before the loop and reused for every
            // investment. Each iteration starts by asking the engine for a fresh entity through
            // ExecuteRead.
            ScrittureBilanciEngine engine = this.CreateEngine<ScrittureBilanciEngine>("ScrittureBilanci");
            CausaliScritture causaleScrittura = AlbeTorConsolidati.GetCausaleScrittura(this.AlbeTor, Entity.ParametriAziendaConsolidatiEDI.CausaleCancPartecipazioni);

            foreach (TestaPartecipazione testaPartecipazione in testePartecipazioni)
            {
                // Messages are reset for each investment, so one failure does not mark the next
                // one as failed.
                messageList = new MessageList();
                List<RigaPartecipazione> righePartecipazioneSelezionate = (from p in righePartecipazioni
                                                                           where p.IdPartecipazione == testaPartecipazione.IdPartecipazione
                                                                           orderby p.NrRiga
                                                                           select p).ToList();

                
                ScrittureBilanciEntity scrittureBilanciEntity = engine.ExecuteRead<ScrittureBilanciEntity>();
                scrittureBilanciEntity.Causale = causaleScrittura.CodCausale;
                scrittureBilanciEntity.SetCausaleScrittura(causaleScrittura);
                // With WarningBloccanti set, warnings are left on, and the condition below then
                // treats them as failures.
                scrittureBilanciEntity.WarningOff = !Entity.WarningBloccanti;

                scrittureBilanciEntity.Periodo = Entity.Periodo;
                scrittureBilanciEntity.Azienda = testaPartecipazione.Azienda;
                AlbeTorConsolidati.GetCambioConsolidati(this.AlbeTor, testaPartecipazione.Divisa, scrittureBilanciEntity.Periodo);
                AlbeTorConsolidati.GetPianoDeiContiAggregato(this.AlbeTor, testaPartecipazione.ContoPartecipazioni);
                foreach (RigaPartecipazione rigaPartecipazione in righePartecipazioneSelezionate)
                {
                    ScrittureBilanciRiga scrittureBilanciRiga = scrittureBilanciEntity.RigheScrittureBilanci.CreateRow();
                    scrittureBilanciEntity.RigheScrittureBilanci.Add(scrittureBilanciRiga);
                    scrittureBilanciRiga.Azienda = rigaPartecipazione.Azienda;
                    scrittureBilanciRiga.Causale = rigaPartecipazione.Causale;
                    // Picks the account from the consolidation date against the period. Example
                    // with a period 2024-01-01..2024-12-31: a date of 2024-05-10 keeps the row's
                    // Conto. A date of 2022-03-01 moves Economico rows to
                    // ContoUtilePerditaEsPrecedente and keeps other rows' Conto. A date of
                    // 2025-01-15 assigns no account and adds an error.
                    if (testaPartecipazione.DataConsolidamento >= periodoBilancio.DataInizio && testaPartecipazione.DataConsolidamento <= periodoBilancio.DataFine)
                    {
                        scrittureBilanciRiga.Conto = rigaPartecipazione.Conto;
                    }
                    else if (periodoBilancio.DataInizio > testaPartecipazione.DataConsolidamento)
                    {
                        if (rigaPartecipazione.NaturaConto == NaturaContoAggregato.Economico)
                        {
                            scrittureBilanciRiga.Conto = Entity.ParametriAziendaConsolidatiEDI.ContoUtilePerditaEsPrecedente;
                        }
                        else
                        {
                            scrittureBilanciRiga.Conto = rigaPartecipazione.Conto;
                        }
                    }
                    else if (periodoBilancio.DataFine < testaPartecipazione.DataConsolidamento)
                    {
                        messageList.Add(new MessageItem("Periodo in chiusura precedente alla data di consolidamento", -1));
                    }

                    // The aggregated chart entry for the chosen account goes to SetRigaConto,
                    // which sets the account-related fields of the row.
                    PianoDeiContiAggregato pianoDeiContiAggregato = AlbeTorConsolidati.GetPianoDeiContiAggregato(this.AlbeTor, scrittureBilanciRiga.Conto);
                    scrittureBilanciRiga.Conto = scrittureBilanciRiga.Conto;
                    scrittureBilanciEntity.SetRigaConto(scrittureBilanciRiga, pianoDeiContiAggregato);
                    // The VB amounts are copied unchanged. The other amounts are derived from them
                    // by CambioConsolidatiEDI.Controvalore, using the row's NaturaConto.
                    scrittureBilanciRiga.ImportoAvereVB = rigaPartecipazione.ImportoAvereVB;
                    scrittureBilanciRiga.ImportoDareVB = rigaPartecipazione.ImportoDareVB;
                    scrittureBilanciRiga.ImportoAvere = scrittureBilanciEntity.CambioConsolidatiEDI.Controvalore(rigaPartecipazione.ImportoAvereVB, rigaPartecipazione.NaturaConto);
                    scrittureBilanciRiga.ImportoDare = scrittureBilanciEntity.CambioConsolidatiEDI.Controvalore(rigaPartecipazione.ImportoDareVB, rigaPartecipazione.NaturaConto);
                }

                // After the totals, any non-zero imbalance, in either the converted or the VB
                // amounts, is posted to ContoSquadraturaConsolidamento. If that account is not
                // valid, an error is added instead.
                scrittureBilanciEntity.CalcolaTotali();

                if (scrittureBilanciEntity.Scostamento != 0 || scrittureBilanciEntity.ScostamentoVB != 0)
                {
                    PianoDeiContiAggregato contoSquadraturaGenerica = AlbeTorConsolidati.GetPianoDeiContiAggregato(this.AlbeTor, Entity.ParametriAziendaConsolidatiEDI.ContoSquadraturaConsolidamento);

                    if (contoSquadraturaGenerica.IsValid)
                    {
                        scrittureBilanciEntity.QuadraScostamento(contoSquadraturaGenerica,0);
                    }
                    else
                    {
                        messageList.Add(new MessageItem("Non è stato possibile recuperare il conto di Squadratura Consolidamento", -1));
                    }
                }
                // The engine's own checks on the entry are added to this investment's messages
                // before the decision below.
                messageList.Add(engine.ExecuteCheckEntity());
                // Errors, and warnings when WarningBloccanti is set, make the investment fail,
                // matching the messages AddNegativo lists.
                if (!messageList.HasErrors && !(Entity.WarningBloccanti && messageList.HasWarnings))
                {
                    // In a simulation nothing is saved, but the entry is still recorded as
                    // positive, so the user sees what would be posted.
                    if (!isSimulazione)
                        engine.ExecuteUpdate();
                    AddPositivo(scrittureBilanciEntity);
                }
                else
                    AddNegativo(messageList, testaPartecipazione);
            }
        }

        /// <summary>
        /// Copies the entry's fields onto an outcome row with EntityMapper, marks it Added, and
        /// saves it through ExecuteUpdate against a SELECT on the EsitoPositivo table, which
        /// inserts it there.
        /// </summary>
        private void AddPositivo(ScrittureBilanciEntity scrittureBilanciEntity)
        {
            RigaEsitoGenerazioneScrittura esitoGenerazioneScrittura = new RigaEsitoGenerazioneScrittura();
            EntityMapper.Copy(scrittureBilanciEntity, esitoGenerazioneScrittura);
            DataDB dataDB = (DataDB)DataDBFactory.DBCreate();
            StringBuilder stb = new StringBuilder();
            esitoGenerazioneScrittura.State = EntityState.Added;
            dataDB.ExecuteUpdate(esitoGenerazioneScrittura, "Select * from " + Entity.EsitoPositivo.TableName);
        }

        /// <summary>
        /// Writes one failed-investment header per IdPartecipazione. The IF NOT EXISTS guard skips
        /// a duplicate insert for an id already present. Each message that made the investment fail
        /// becomes a detail row: errors always, and warnings only when WarningBloccanti is set.
        /// </summary>
        private void AddNegativo(MessageList messageList, TestaPartecipazione testaPartecipazione)
        {
            DataParameters parameters = new DataParameters();

            DataDB dataDB = (DataDB)DataDBFactory.DBCreate();

            StringBuilder stb = new StringBuilder();

            parameters.Add(new DataParameter("IdPartecipazione", DataType.Int, testaPartecipazione.IdPartecipazione));
            parameters.Add(new DataParameter("CodAzienda", DataType.String, testaPartecipazione.Azienda));
            parameters.Add(new DataParameter("NomeSocieta", DataType.String, testaPartecipazione.NomeSocieta));
            parameters.Add(new DataParameter("DataAcquisizione", DataType.Date, testaPartecipazione.DataAcquisizione));
            parameters.Add(new DataParameter("DataConsolidamento", DataType.Date, testaPartecipazione.DataConsolidamento));

            stb.AppendFormat("IF NOT EXISTS (Select * from {0} where IdPartecipazione = @IdPartecipazione) ", Entity.EsitoNegativo.Master.TableName);
            stb.Append("BEGIN ");
            stb.AppendFormat("insert into {0} ", Entity.EsitoNegativo.Master.TableName);
            stb.Append("(IdPartecipazione, NomeSocieta,DataAcquisizione,DataConsolidamento, CodAzienda) ");
            stb.Append("Values ");
            stb.Append("(@IdPartecipazione, @NomeSocieta,@DataAcquisizione,@DataConsolidamento, @CodAzienda) ");
            stb.Append("END");
            dataDB.ExecuteCommand(stb.ToString(), parameters);
            foreach (MessageItem message in messageList)
            {
                if (message.Type == MessageType.Error || (Entity.WarningBloccanti && message.Type == MessageType.Warning))
                {
                    DataParameters parametersText = new DataParameters();
                    parametersText.Add(new DataParameter("IdPartecipazione", DataType.Int, testaPartecipazione.IdPartecipazione));
                    // The cast needs every qualifying message to be a TextItem; any other type
                    // throws InvalidCastException.
                    parametersText.Add(new DataParameter("Messaggio", DataType.String, ((TextItem)message).Text));
                    stb.Clear();
                    stb.AppendFormat("insert into {0} (IdPartecipazione, Messaggio) Values (@IdPartecipazione,@Messaggio)", Entity.EsitoNegativo.Slave.TableName);
                    dataDB.ExecuteCommand(stb.ToString(), parametersText);

                }
            }
        }
        #endregion
    }
}
