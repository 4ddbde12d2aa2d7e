/*
 * Builds or extends a financial year's economic budget from contract allocations, through a wizard
 * with the states Filtri, Selezione and Simulazione. Leaving Filtri loads the matching contracts
 * into a temp table. The rows flagged IsSelected then go from AlimentaBudget into a
 * BudgetEconomicoEngine, which either only validates (from Selezione) or also saves (from
 * Simulazione, or on finish). Each run of AlimentaBudget rebuilds two outcome tables, returned to
 * the caller: a flat one for the saved budget, and a master/slave one for rejected contracts with
 * their messages. Entity keeps every temp table between steps, so DaFiltriASelezione must run
 * before AlimentaBudget.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.Contabilita
{
    public class StanziamentoBDGEconomicoDaContrattiEngine : WizardEngineBase
    {
        protected StanziamentoBDGEconomicoDaContrattiEngine(String itemName) : base(itemName) { }

        protected  StanziamentoBDGEconomicoDaContrattiEntity Entity
        {
            get { return this.mEntity as StanziamentoBDGEconomicoDaContrattiEntity; }
            set { this.mEntity = value; }
        }

        /// <summary>
        /// After the base read, the filters default to LeadCliente and PianificatoStanziamento and
        /// the budget parameters load from AlbeTor. ReadFromTemplate reloads only those parameters
        /// and leaves the template's filter values in place.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            // impostazioni variabili di filtro

            Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.LeadCliente;
            Entity.TipoBudget = TipoBudgetEconomico.PianificatoStanziamento;
            Entity.SetParametriBudgetEconomico(AlbeTorCommon.GetParametriBDGEconomico(this.AlbeTor));
            return this.Entity;
        }
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.SetParametriBudgetEconomico(AlbeTorCommon.GetParametriBDGEconomico(this.AlbeTor));
            return this.Entity;
        }

        /// <summary>
        /// Only moving forward or to the last state is checked, and the existing-budget query runs
        /// on each such move. A message is added only while on Filtri with IntegraSeGiaEsistente
        /// off and at least one budget head for Entity.Esercizio. With IntegraSeGiaEsistente on,
        /// AlimentaBudget later loads and extends that budget instead.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            
            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
            {
                DataDB dataDb = DataDBFactory.DBCreate();                
                StringBuilder query = new StringBuilder();
                DataTable dt = new DataTable();
                query.Append("select IdBudget from BDGBudgetEconomicoTeste where CodEsercizio = @Esercizio");
                dataDb.ExecuteRead(dt,query.ToString(), new DataParameter("Esercizio",DataType.Int,Entity.Esercizio));
                if ((Entity.CurrentState == "Filtri") && (!Entity.IntegraSeGiaEsistente) && dt.Rows.Count>0)
                {
                    messageList.Add(new MessageItem("Esiste già un budget per l'esercizio {0}",-1,Entity.Esercizio.ToString()));
                }

            }                      
        } 
       
        /// <summary>
        /// Going to the first state, like going back, does no work and returns an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            ResultEntity result = new ResultEntity();
            return result;
        }

        /// <summary>
        /// Finishing from Selezione or Simulazione saves the budget at once (listaControllo false).
        /// From any other state, Filtri included, nothing runs and the result is empty.
        /// </summary>
        protected override ResultEntity ToLastState()
         {
             ResultEntity result = new ResultEntity();
             String currentState = this.Entity.CurrentState;
               switch (currentState)
               {
                 case "Selezione":
                 case "Simulazione":
                     AlimentaBudget(result,false);
                    break;
              }
                     return result;
          }

        /// <summary>
        /// In a forward step, Filtri loads contracts, Selezione only validates and shows the
        /// outcome, and Simulazione validates and saves. A user going from Filtri to Selezione to
        /// Simulazione and then forward calls AlimentaBudget twice, and only the second call writes
        /// the budget.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
           ResultEntity result = new ResultEntity();
           switch (Entity.CurrentState)
           {
               case "Filtri":
                   DaFiltriASelezione(result);
                   break;
               case "Selezione":
                   AlimentaBudget(result,true);
                   break;
               case "Simulazione":
                   AlimentaBudget(result,false);
                   break;
           }
           return result;
        }

        #region ToPrevioust
        protected override ResultEntity ToPreviousState()
        {
            ResultEntity result = new ResultEntity();
            
            return result;
        }
        #endregion

        #region DaFiltri a Selezione
        /// <summary>
        /// The previous selection table is dropped before the stored procedure runs with the Filtri
        /// parameters. The new table, sorted by NumeroDocumento, is stored and returned only when
        /// it has rows.
        /// </summary>
        private void DaFiltriASelezione(ResultEntity result)
        {
            if (Entity.SelezioneContratti != null)
            {
                DropTempTable(Entity.SelezioneContratti);
            }            
            DataParameters dataParameters = Entity.GetDataParameters("Filtri");

            TempTable selezioneContratti = CreateTempTableSP<RigaSelezioneGestioneStanziamento>("SelezioneContratti", "BDGContrattiStanziamentoEsercizio", dataParameters, "NumeroDocumento");
            if (selezioneContratti.Records > 0)
            {
                result.Data.Add(selezioneContratti);
                Entity.SelezioneContratti = selezioneContratti;
            }
            else
            {
                // With no contracts a warning is returned, with CurrentState set to Filtri in the
                // result data, and Entity.SelezioneContratti is not replaced.
                result.MessageList.Add(new MessageItem("Nessun contratto trovato", -1, MessageType.Warning));
                result.Data.Add("CurrentState", "Filtri");

            }

        }
        #endregion

        #region AlimentaBudget

        /// <summary>
        /// When listaControllo is true the method only checks: warnings are never switched off and
        /// nothing is saved, even when validation passes. The outcome tables are reset first, so
        /// results of an earlier run never mix with this one.
        /// </summary>
        private void AlimentaBudget(ResultEntity result,Boolean listaControllo)
        {
           
            CreaTabelleEsito();

            StringBuilder query = new StringBuilder();
            DataDB dataDb = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            BudgetEconomicoDataLayer budgetEconomicoDL = CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");

            // The join with the chart of accounts brings EscludiDaBudgetEconomico for each
            // selected row's ContoContabile. A selected row whose account has no match in
            // STDPianoDeiConti is dropped by the inner join.
            query.AppendFormat("Select t.*,pdc.EscludiDaBudgetEconomico  from {0} t\r\n                                INNER JOIN STDPianoDeiConti pdc on t.ContoContabile = pdc.CodConto\r\n                                where t.IsSelected = 1", Entity.SelezioneContratti.TableName);
            List<RigaSelezioneGestioneStanziamento> righeSelezioneContrattoStanziamento = dataDb.ExecuteRead<List<RigaSelezioneGestioneStanziamento>>(query.ToString());
            // With nothing selected, a message is returned and the method stops before any budget
            // is read; the emptied outcome tables are not added to the result.
            if (righeSelezioneContrattoStanziamento.Count == 0)
            {
                result.MessageList.Add(new MessageItem("Nessuno Contratto Selezionato", -1));
                return;
            }
            query.Clear();

            query.Append("select IdBudget from BDGBudgetEconomicoTeste where CodEsercizio = @Esercizio");
            dataDb.ExecuteRead(dt, query.ToString(), new DataParameter("Esercizio", DataType.Int, Entity.Esercizio));
            query.Clear();
            // Rows on excluded accounts go straight to the negative outcome with a fixed message
            // and are left out of the budget rows below. When no row is excluded, this writes no
            // rows.
            var esclusi = righeSelezioneContrattoStanziamento.Where(p => p.EscludiDaBudgetEconomico).ToList();

            SetEsitoNegativo(esclusi,"Conto Contabile escluso dal budget");

            BudgetEconomicoEngine budgetEconomicoEngine = CreateEngine<BudgetEconomicoEngine>("BudgetEconomico");
            BudgetEconomicoEntity budgetEconomicoEntity = null;
            //verifico che non ci sia già il Budget per l'esercizio selezionato

            if (dt.Rows.Count > 0)
            {
                // An existing budget for the year, taken from the first row found, is loaded and
                // marked Modified, so the save updates it rather than adding one.
                budgetEconomicoEntity = budgetEconomicoEngine.ExecuteRead<BudgetEconomicoEntity>(dt.Rows[0].GetField<int>("IdBudget"), false);
                budgetEconomicoEntity.EntityState = CardEntityState.Modified;
            }

            else
            {
                // With no budget for the year, a fresh entity takes its description, type and year
                // from the wizard.
                budgetEconomicoEntity = (BudgetEconomicoEntity)budgetEconomicoEngine.ExecuteRead();
                budgetEconomicoEntity.Descrizione = Entity.Descrizione;
                budgetEconomicoEntity.TipoBudget = Entity.TipoBudget;
                budgetEconomicoEntity.Esercizio = Entity.Esercizio;
            }
            budgetEconomicoDL.SetRigheBudgetEconomicoFromStanziamento(budgetEconomicoEntity, righeSelezioneContrattoStanziamento.Where(p => !p.EscludiDaBudgetEconomico).ToList());
            // In check mode WarningOff is always false. When saving it is the opposite of
            // WarningBloccanti, so with WarningBloccanti false, warnings are switched off for the
            // save.
            if (listaControllo)
            {
                budgetEconomicoEntity.WarningOff = false;
            }
            else
            {
                budgetEconomicoEntity.WarningOff = !Entity.WarningBloccanti;
            }
            MessageList messageItems = budgetEconomicoEngine.ExecuteCheckEntity();

            // Success is read from IsValidated, not from the returned list. A failed check files
            // every returned message under a single error master row. A passed check saves and
            // records the budget only outside check mode, so in check mode a valid budget leaves
            // the positive table empty.
            if (!budgetEconomicoEntity.IsValidated)
            {
                SetEsitoNegativo(messageItems);                
            }
            else if (!listaControllo)
            {
                budgetEconomicoEngine.ExecuteUpdate();
                SetEsitoPositivo(budgetEconomicoEntity);
            }
            // Both tables are returned on every path that reaches here, even when one of them is
            // empty.
            result.Data.Add(Entity.EsitoPositivo);
            result.Data.Add(Entity.EsitoNegativo);
        }

        /// <summary>
        /// Drops the outcome tables of an earlier run, then creates new empty ones. Each SELECT ...
        /// INTO with WHERE 0=1 copies only the column types given by its expressions, never rows.
        /// The negative pair is linked master to slave by IdContrattoStanziamento, and the new
        /// tables then replace the entity's references.
        /// </summary>
        private void CreaTabelleEsito()
        {
            if (Entity.EsitoPositivo != null)
                DropTempTable(Entity.EsitoPositivo);
            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            StringBuilder sqlSelezioneEsitoPositivo = new StringBuilder();
            sqlSelezioneEsitoPositivo.Append("select IdBudget = Convert(int,0), Descrizione = REPLICATE(50, ''), TipoBudget = Convert(smallint,0) ");
            sqlSelezioneEsitoPositivo.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSelezioneEsitoPositivo.Append("where 0=1");
            StringBuilder sqlSelezioneEsitoNegativoMaster = new StringBuilder();
            sqlSelezioneEsitoNegativoMaster.Append("select IdContrattoStanziamento = Convert(int,0),RagioneSociale =REPLICATE(80, ''),ContoContabile = REPLICATE(20, ''),TipoAnagrafica =  Convert(smallint,0),NumeroDocumento =  REPLICATE(16, '')  ");
            sqlSelezioneEsitoNegativoMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSelezioneEsitoNegativoMaster.Append("where 0=1");
            StringBuilder sqlSelezioneEsitoNegativoSlave = new StringBuilder();
            sqlSelezioneEsitoNegativoSlave.Append("SELECT IdContrattoStanziamento = Convert(int,0), REPLICATE(100, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");
            sqlSelezioneEsitoNegativoSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSelezioneEsitoNegativoSlave.Append("where 0=1");
            PropertyRelation masterSlaveRelation = new PropertyRelation("IdContrattoStanziamento", "IdContrattoStanziamento", DataType.Int);
            
            TempTable esitoPositivo = CreateTempTable<RigaEsitoPositivoBDGEconomico>("EsitoPositivo", sqlSelezioneEsitoPositivo.ToString());
            TempTable1N esitoNegativo = CreateTempTable1N<RigaEsitoNegativoBDGEconomicoMaster, RigaEsitoNegativoBDGEconomicoSlave>("EsitoNegativo", sqlSelezioneEsitoNegativoMaster.ToString(), sqlSelezioneEsitoNegativoSlave.ToString(), masterSlaveRelation);
            if (Entity.EsitoPositivo != null)
                DropTempTable(Entity.EsitoPositivo);
            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            Entity.EsitoPositivo = esitoPositivo;
            Entity.EsitoNegativo = esitoNegativo;

        }

        /// <summary>
        /// Writes one Added row with the budget's IdBudget, Descrizione and TipoBudget into the
        /// positive table, through an update over its full SELECT, then reloads the table. It reads
        /// IdBudget after the budget engine's save, so it must be called after ExecuteUpdate.
        /// </summary>
        private void SetEsitoPositivo(BudgetEconomicoEntity budgetEconomicoEntity)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            RigaEsitoPositivoBDGEconomico rigaEsitoPositivoBDGEconomico = new RigaEsitoPositivoBDGEconomico() {State = EntityState.Added };            
            rigaEsitoPositivoBDGEconomico.IdBudget = budgetEconomicoEntity.IdBudget;
            rigaEsitoPositivoBDGEconomico.Descrizione = budgetEconomicoEntity.Descrizione;
            rigaEsitoPositivoBDGEconomico.TipoBudget = budgetEconomicoEntity.TipoBudget;
            query.AppendFormat("Select * from {0}", Entity.EsitoPositivo.TableName);
            dataDb.ExecuteUpdate(rigaEsitoPositivoBDGEconomico, query.ToString());
            Refresh(Entity.EsitoPositivo);
        }

        /// <summary>
        /// Writes one master and one slave row per contract, both keyed by IdGestioneStanziamento
        /// stored as IdContrattoStanziamento, so each message shows under its own contract. Every
        /// row gets the same messaggio.
        /// </summary>
        private void SetEsitoNegativo(List<RigaSelezioneGestioneStanziamento> righeSelezioneContrattoStanziamento, String messaggio)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            List<RigaEsitoNegativoBDGEconomicoMaster> righeEsitoNegativoMaster = new List<RigaEsitoNegativoBDGEconomicoMaster>();
            List<RigaEsitoNegativoBDGEconomicoSlave> righeEsitoNegativoSlave = new List<RigaEsitoNegativoBDGEconomicoSlave>();
            foreach (RigaSelezioneGestioneStanziamento rigaSelezioneContrattoStanziamento in righeSelezioneContrattoStanziamento)
            {
                RigaEsitoNegativoBDGEconomicoMaster rigaEsitoNegativoBDGEconomicoMaster = new RigaEsitoNegativoBDGEconomicoMaster() { State = EntityState.Added };
                SetRigaEsitoNegativoBDGEconomicoMaster(rigaSelezioneContrattoStanziamento, rigaEsitoNegativoBDGEconomicoMaster);
                righeEsitoNegativoMaster.Add(rigaEsitoNegativoBDGEconomicoMaster);
                RigaEsitoNegativoBDGEconomicoSlave rigaEsitoNegativoBDGEconomicoSlave = new RigaEsitoNegativoBDGEconomicoSlave() { State = EntityState.Added };
                SetRigaEsitoNegativoBDGEconomicoSlave(rigaSelezioneContrattoStanziamento, rigaEsitoNegativoBDGEconomicoSlave,messaggio);
                righeEsitoNegativoSlave.Add(rigaEsitoNegativoBDGEconomicoSlave);
            }
            AddEsitoNegativo(righeEsitoNegativoMaster, righeEsitoNegativoSlave, dataDb);
           

        }

        /// <summary>
        /// Validation messages carry no contract, so one master row with IdContrattoStanziamento -1
        /// and a generic label is created. Every message's text and type is filed under that same
        /// key. An empty list still yields the master row.
        /// </summary>
        private void SetEsitoNegativo(MessageList messageItems)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            List<RigaEsitoNegativoBDGEconomicoMaster> righeEsitoNegativoMaster = new List<RigaEsitoNegativoBDGEconomicoMaster>();
            List<RigaEsitoNegativoBDGEconomicoSlave> righeEsitoNegativoSlave = new List<RigaEsitoNegativoBDGEconomicoSlave>();

            RigaEsitoNegativoBDGEconomicoMaster rigaEsitoNegativoBDGEconomicoMaster = new RigaEsitoNegativoBDGEconomicoMaster() { State = EntityState.Added };
            rigaEsitoNegativoBDGEconomicoMaster.IdContrattoStanziamento = -1;
            rigaEsitoNegativoBDGEconomicoMaster.RagioneSociale = "Si sono verificati degli errori";
            righeEsitoNegativoMaster.Add(rigaEsitoNegativoBDGEconomicoMaster);
            foreach (MessageItem messageItem in messageItems)
            {
                RigaEsitoNegativoBDGEconomicoSlave rigaEsitoNegativoBDGEconomicoSlave = new RigaEsitoNegativoBDGEconomicoSlave() { State = EntityState.Added };
                rigaEsitoNegativoBDGEconomicoSlave.IdContrattoStanziamento = -1;
                rigaEsitoNegativoBDGEconomicoSlave.Messaggio = messageItem.Text;
                rigaEsitoNegativoBDGEconomicoSlave.TipoErrore = messageItem.Type;
                righeEsitoNegativoSlave.Add(rigaEsitoNegativoBDGEconomicoSlave);
            }
            AddEsitoNegativo(righeEsitoNegativoMaster, righeEsitoNegativoSlave, dataDb);
        }

        /// <summary>
        /// Masters are written before slaves, and the master/slave table is reloaded afterwards.
        /// Rows are added to those already present, so excluded contracts and validation errors
        /// from the same run sit side by side.
        /// </summary>
        private void AddEsitoNegativo(List<RigaEsitoNegativoBDGEconomicoMaster> righeEsitoNegativoMaster, List<RigaEsitoNegativoBDGEconomicoSlave> righeEsitoNegativoSlave, DataDB db)
        {
            StringBuilder query = new StringBuilder();
            query.AppendFormat("Select * from {0}", Entity.EsitoNegativo.Master.TableName);
            db.ExecuteUpdate(righeEsitoNegativoMaster, query.ToString());
            query.Clear();
            query.AppendFormat("Select * from {0}", Entity.EsitoNegativo.Slave.TableName);
            db.ExecuteUpdate(righeEsitoNegativoSlave, query.ToString());
            Refresh(Entity.EsitoNegativo);

        }

        /// <summary>
        /// Copies the contract's key and display fields; IdGestioneStanziamento becomes
        /// IdContrattoStanziamento, the key that links the slave messages to this row.
        /// </summary>
        private void SetRigaEsitoNegativoBDGEconomicoMaster(RigaSelezioneGestioneStanziamento rigaSelezioneContrattoStanziamento, RigaEsitoNegativoBDGEconomicoMaster rigaEsitoNegativoBDGEconomicoMaster)
        {
            rigaEsitoNegativoBDGEconomicoMaster.IdContrattoStanziamento = rigaSelezioneContrattoStanziamento.IdGestioneStanziamento;
            rigaEsitoNegativoBDGEconomicoMaster.ContoContabile = rigaSelezioneContrattoStanziamento.ContoContabile;
            rigaEsitoNegativoBDGEconomicoMaster.TipoAnagrafica = rigaSelezioneContrattoStanziamento.TipoAnagrafica;
            rigaEsitoNegativoBDGEconomicoMaster.NumeroDocumento = rigaSelezioneContrattoStanziamento.NumeroDocumento;
            rigaEsitoNegativoBDGEconomicoMaster.RagioneSociale = rigaSelezioneContrattoStanziamento.RagioneSociale;                                              

        }

        private void SetRigaEsitoNegativoBDGEconomicoSlave(RigaSelezioneGestioneStanziamento rigaSelezioneContrattoStanziamento,
            RigaEsitoNegativoBDGEconomicoSlave rigaEsitoNegativoBDGEconomicoSlave,
            string messaggio)
        {
            //raccolta messaggi di errore
            rigaEsitoNegativoBDGEconomicoSlave.IdContrattoStanziamento = rigaSelezioneContrattoStanziamento.IdGestioneStanziamento;            
            rigaEsitoNegativoBDGEconomicoSlave.Messaggio = messaggio;

        }
        #endregion       
    }

}
