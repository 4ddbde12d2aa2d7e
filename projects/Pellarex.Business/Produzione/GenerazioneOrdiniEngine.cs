/*
 * Drives a wizard that turns selected rows of a bill hierarchy, taken from production orders or
 * MPS documents, into new production orders. Read loads company defaults, and ToNextState moves
 * through the Impostazioni, Selezione and ListaControllo states. In Impostazioni, EseguiRefresh
 * fills master and slave temp tables linked by RelationInfo and placed in a tree by OrdNode, and
 * Action keeps selection flags and quantities consistent down that tree while the user edits the
 * grid. Esito then walks the selected master rows, gathers their movement and evasion details,
 * builds one OrdineProduzioneEntity per row through OrdineProduzioneEngine, and writes each
 * outcome into positive or negative result temp tables. The shared mResult must be created by the
 * caller before EseguiRefresh or CheckPresenzaRighe write into it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    public class GenerazioneOrdiniEngine : CategorieArticoliWizardEngine
    {
        #region Fields

        /// <summary>
        /// Result being built by the current state transition. ToNextState and ToLastState create
        /// it, and EseguiRefresh and CheckPresenzaRighe add messages and data to it instead of
        /// creating their own.
        /// </summary>
        private ResultEntity mResult;
        /// <summary>
        /// Query parameters for the selection, rebuilt by each EseguiRefresh call from the entity's
        /// state parameters plus the date and code ranges it adds.
        /// </summary>
        private DataParameters mParameters;

        #endregion

        #region Entity properties

        /// <summary>
        /// Typed view of the base mEntity; the `as` cast yields null when mEntity holds another
        /// entity type.
        /// </summary>
        protected GenerazioneOrdiniEntity Entity
        {
            get { return mEntity as GenerazioneOrdiniEntity; }
        }

        #endregion

        #region Constructors

        protected GenerazioneOrdiniEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region WizardEngine implementation

        /// <summary>
        /// Lets the base class build the entity and then prepares it. The base result must be
        /// stored in mEntity first, because Entity reads from that field.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mEntity = base.Read();
            // Action reads NumeroDistinta, OrdNode, the old and new quantity and IsSelected from
            // these two holders, so they must exist before any grid change event reaches the
            // engine.
            Entity.RigaMasterModificata = new ProprietaRigaModificataGenerazioneOrdini();
            Entity.RigaSlaveModificata = new ProprietaRigaModificataGenerazioneOrdini();
            // Copies company production parameters into the entity; see ImpostaDeafault.
            ImpostaDeafault();
            return mEntity;
        }

        /// <summary>
        /// Performs the forward step for the current state. Impostazioni builds or checks the
        /// selection, Selezione runs Esito as a check list without saving, and ListaControllo runs
        /// Esito again and saves. Any other state returns an empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            mResult = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Impostazioni":
                    {
                        // DaRicalcolare makes the selection temp tables be rebuilt from the
                        // filters. Otherwise the tables from an earlier pass are kept and only
                        // checked for rows.
                        if (Entity.DaRicalcolare)
                        {
                            mResult = EseguiRefresh(Entity.CurrentState, Entity);
                            // Sends the cleared flag back with the result, so the next pass skips
                            // the rebuild unless the filters mark it again.
                            mResult.Data.Add("DaRicalcolare", false);
                        }
                        else
                        {
                            // CheckPresenzaRighe writes its warning and the return to Impostazioni
                            // into mResult, which is the same object created above.
                            CheckPresenzaRighe(mResult, Entity.Selezione.Master.TableName);
                        }
                        break;
                    }
                case "Selezione":
                    {
                        // With ListaControllo on, Esito validates every order and fills the result
                        // tables but skips the database transaction, so nothing is saved in this
                        // step.
                        Entity.ListaControllo = true;
                        mResult = Esito();
                        break;
                    }
                case "ListaControllo":
                    {
                        // Turning the flag off before Esito is what makes this pass save the
                        // orders that validate.
                        Entity.ListaControllo = false;
                        mResult = Esito();

                        break;
                    }
            }

            return mResult;
        }

        /// <summary>
        /// Only the forward steps out of Selezione are checked, so the user cannot reach generation
        /// with no selected master row; every other state and operation adds no messages.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (Entity.CurrentState == "Selezione")
            {
                if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                {
                    CheckRigheSelezionate(Entity, messageList);
                }
            }
        }

        /// <summary>
        /// Going back to the start recomputes nothing; an empty result is returned.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Esegue la transizione degli stati verso il precedente nella wizzard.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Esegue la transizione degli stati verso l'ultimo nella wizzard.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            // Skips the check list: with ListaControllo off, Esito saves every order that
            // validates.
            mResult = new ResultEntity();
            Entity.ListaControllo = false;
            mResult = Esito();
            return mResult;
        }

        /// <summary>
        /// Handles grid edit events by rewriting IsSelected and quantities in the selection temp
        /// tables, then reloading Entity.Selezione and returning it so the grid shows the cascaded
        /// values. An action name not listed here returns an empty result and changes nothing.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var db = DataDBFactory.DBCreate();
            var dataParameters = new DataParameters();
            var sql = new StringBuilder();
            var result = new ResultEntity();

            switch (actionName)
            {
                case "OnDataSlaveChanged_Master_QuantitaDaProdurre":
                    #region Aggiorna riga e subordinate quando si modifica quantità

                    dataParameters.Add(new DataParameter("@NumeroDistinta", DataType.Int, Entity.RigaMasterModificata.NumeroDistinta));
                    dataParameters.Add(new DataParameter("@RelationInfo", DataType.String, Entity.RigaMasterModificata.RelationInfo));
                    dataParameters.Add(new DataParameter("@OrdNode", DataType.String, Entity.RigaMasterModificata.OrdNode));
                    dataParameters.Add(new DataParameter("@OldQta", DataType.Decimal, Entity.RigaMasterModificata.OldQta));
                    // A quantity of zero scales the rows beneath to a quantity of 1, so they keep
                    // per-unit amounts that a later quantity scales back; the manager sends an old
                    // quantity of 0 as 1.
                    dataParameters.Add(new DataParameter("@NewQta", DataType.Decimal, Entity.RigaMasterModificata.NewQta != 0 ? Entity.RigaMasterModificata.NewQta : 1));
                    // Clearing the quantity also deselects the row and the rows beneath it; any
                    // nonzero quantity selects them.
                    dataParameters.Add(new DataParameter("@IsSelected", DataType.Boolean, Entity.RigaMasterModificata.NewQta != 0));

                    sql.Clear();
                    // Only the edited master row itself gets the new IsSelected value. Its own
                    // quantity is not rescaled here.
                    sql.Append("UPDATE SelezioneMaster ");
                    sql.Append("SET IsSelected = @IsSelected ");
                    sql.AppendFormat("FROM {0} SelezioneMaster ", Entity.Selezione.Master.TableName);
                    sql.Append("WHERE CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid) = CAST(@OrdNode as hierarchyid) ");
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    // IsDescendantOf is true for the node itself, so the `<>` test is needed to
                    // keep the edited row out of the scaling. Example: OldQta 10 and NewQta 25
                    // turn a child base quantity of 4 into 4 * 25 / 10 = 10.
                    sql.Clear();
                    sql.Append("UPDATE SelezioneMaster ");
                    sql.Append("SET IsSelected = @IsSelected, QuantitaDaProdurreBase = CAST((QuantitaDaProdurreBase * @NewQta/@OldQta) AS DECIMAL(19,8)) ");
                    sql.AppendFormat("FROM {0} SelezioneMaster ", Entity.Selezione.Master.TableName);
                    sql.Append("WHERE CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid).IsDescendantOf(CAST(@OrdNode as hierarchyid)) = 1 ");
                    sql.Append(" AND CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid) <> CAST(@OrdNode as hierarchyid)");
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    // Slave rows under the node, and those at the node itself, get both base and
                    // current quantities scaled by the same ratio and take the new selection flag.
                    sql.Clear();
                    sql.Append("UPDATE SelezioneSlave ");
                    sql.Append("SET IsSelected = @IsSelected, QuantitaDaProdurreBase = CAST((QuantitaDaProdurreBase * @NewQta/@OldQta) AS DECIMAL(19,8)), ");
                    sql.Append("QuantitaDaProdurre = CAST((QuantitaDaProdurre * @NewQta/@OldQta) AS DECIMAL(19,8)) ");
                    sql.AppendFormat("FROM {0} SelezioneSlave ", Entity.Selezione.Slave.TableName);
                    sql.Append("WHERE CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid).IsDescendantOf(CAST(@OrdNode as hierarchyid)) = 1 ");
                    db.ExecuteCommand(sql.ToString(), dataParameters);


                    // Reloads the in-memory selection from the temp tables, so the returned data
                    // reflects the SQL updates above.
                    Refresh(Entity.Selezione, true);

                    result.Data.Add(Entity.Selezione);

                    #endregion
                    break;
                // A master row's flag is copied to every level above 0 of the same bill and to all
                // slave rows of that bill; the level-0 rows of the bill are not touched by the
                // first update.
                case "OnDataSlaveChanged_Master_IsSelected":
                    #region Aggiorna tutte le subordinate quando si seleziona/deseleziona una riga in Master_Slave

                    dataParameters.Add(new DataParameter("@NumeroDistinta", DataType.Int, Entity.RigaMasterModificata.NumeroDistinta));
                    dataParameters.Add(new DataParameter("@IsSelected", DataType.Boolean, Entity.RigaMasterModificata.IsSelected == TempTableColumnIsSelected.Selected));

                    sql.Clear();
                    sql.Append("UPDATE SelezioneMaster ");
                    sql.Append("SET IsSelected = @IsSelected ");
                    sql.AppendFormat("FROM {0} SelezioneMaster ", Entity.Selezione.Master.TableName);
                    sql.Append("WHERE NrDistinta = @NumeroDistinta AND Livello > 0 ");
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    sql.Clear();
                    sql.Append("UPDATE SelezioneSlave ");
                    sql.Append("SET IsSelected = @IsSelected ");
                    sql.AppendFormat("FROM {0} SelezioneSlave ", Entity.Selezione.Slave.TableName);
                    sql.Append("WHERE NrDistinta = @NumeroDistinta ");
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    Refresh(Entity.Selezione, true);

                    result.Data.Add(Entity.Selezione);

                    #endregion
                    break;
                // Header check box: both updates run with no WHERE clause, so every row of both
                // tables takes the same flag.
                case "OnDataSlaveChanged_Master_AllSelected":
                    #region Aggiorna tutte le righe quando si seleziona/deseleziona mediante Header

                    dataParameters.Add(new DataParameter("@IsSelected", DataType.Boolean, Entity.RigaMasterModificata.IsSelected == TempTableColumnIsSelected.Selected));

                    sql.Clear();
                    sql.Append("UPDATE SelezioneMaster ");
                    sql.Append("SET IsSelected = @IsSelected ");
                    sql.AppendFormat("FROM {0} SelezioneMaster ", Entity.Selezione.Master.TableName);
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    sql.Clear();
                    sql.Append("UPDATE SelezioneSlave ");
                    sql.Append("SET IsSelected = @IsSelected ");
                    sql.AppendFormat("FROM {0} SelezioneSlave ", Entity.Selezione.Slave.TableName);
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    Refresh(Entity.Selezione, true);

                    result.Data.Add(Entity.Selezione);

                    #endregion
                    break;
                // A slave quantity edit rescales the master rows at or below the slave's OrdNode,
                // including a master row at the same node, and the slave rows strictly below it.
                // Example: OldQta 2 and NewQta 3 turn a descendant base quantity of 8 into 12.
                case "OnDataSlaveChanged_Slave_QuantitaDaProdurreBase":
                    #region Aggiorna righe superiori e pari in caso di variazione della quantità da produrre

                    dataParameters.Add(new DataParameter("@NumeroDistinta", DataType.Int, Entity.RigaSlaveModificata.NumeroDistinta));
                    dataParameters.Add(new DataParameter("@OrdNode", DataType.String, Entity.RigaSlaveModificata.OrdNode));
                    dataParameters.Add(new DataParameter("@OldQta", DataType.Decimal, Entity.RigaSlaveModificata.OldQta));
                    dataParameters.Add(new DataParameter("@NewQta", DataType.Decimal, Entity.RigaSlaveModificata.NewQta));

                    sql.Clear();
                    sql.Append("UPDATE SelezioneMaster ");
                    sql.Append("SET QuantitaDaProdurreBase = CAST((QuantitaDaProdurreBase * @NewQta/@OldQta) AS DECIMAL(19,8)) ");
                    sql.AppendFormat("FROM {0} SelezioneMaster ", Entity.Selezione.Master.TableName);
                    sql.Append("WHERE CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid).IsDescendantOf(CAST(@OrdNode as hierarchyid)) = 1 ");
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    sql.Clear();
                    sql.Append("UPDATE SelezioneSlave ");
                    sql.Append("SET QuantitaDaProdurreBase = CAST((QuantitaDaProdurreBase * @NewQta/@OldQta) AS DECIMAL(19,8)), ");
                    sql.Append("QuantitaDaProdurre = CAST((QuantitaDaProdurre * @NewQta/@OldQta) AS DECIMAL(19,8)) ");
                    sql.AppendFormat("FROM {0} SelezioneSlave ", Entity.Selezione.Slave.TableName);
                    sql.Append("WHERE CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid).IsDescendantOf(CAST(@OrdNode as hierarchyid)) = 1 ");
                    // The edited slave row itself is excluded here, so its quantity is not scaled
                    // again.
                    sql.Append(" AND CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid) <> CAST(@OrdNode as hierarchyid)");
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    Refresh(Entity.Selezione, true);

                    result.Data.Add(Entity.Selezione);
                    #endregion
                    break;
                // Selecting a slave row sets the flag on master rows at or below its node, but on
                // slave rows below it only where Livello is greater than 1.
                case "OnDataSlaveChanged_Slave_IsSelected":
                    #region Aggiorna righe superiori e pari in caso di selezione/deselezione

                    dataParameters.Add(new DataParameter("@NumeroDistinta", DataType.Int, Entity.RigaSlaveModificata.NumeroDistinta));
                    dataParameters.Add(new DataParameter("@OrdNode", DataType.String, Entity.RigaSlaveModificata.OrdNode));
                    dataParameters.Add(new DataParameter("@IsSelected", DataType.Boolean, Entity.RigaSlaveModificata.IsSelected == TempTableColumnIsSelected.Selected));

                    sql.Clear();
                    sql.Append("UPDATE SelezioneMaster ");
                    sql.Append("SET IsSelected = @IsSelected ");
                    sql.AppendFormat("FROM {0} SelezioneMaster ", Entity.Selezione.Master.TableName);
                    sql.Append("WHERE CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid).IsDescendantOf(CAST(@OrdNode as hierarchyid)) = 1 ");
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    sql.Clear();
                    sql.Append("UPDATE SelezioneSlave ");
                    sql.Append("SET IsSelected = @IsSelected ");
                    sql.AppendFormat("FROM {0} SelezioneSlave ", Entity.Selezione.Slave.TableName);
                    sql.Append("WHERE CAST(CAST(OrdNode AS VARCHAR(255)) as hierarchyid).IsDescendantOf(CAST(@OrdNode as hierarchyid)) = 1 AND Livello > 1");
                    db.ExecuteCommand(sql.ToString(), dataParameters);

                    Refresh(Entity.Selezione, true);

                    result.Data.Add(Entity.Selezione);
                    #endregion
                    break;
            }

            return result;
        }

        #endregion

        #region Protected method

        /// <summary>
        /// Builds the selection from the filters. It loads the state's parameters, adds the
        /// calculation date and the four code ranges, creates the master/slave selection temp
        /// table, and creates two empty detail tables for movement rows. Results go into mResult
        /// and onto the entity. The caller must have created mResult first, since this method adds
        /// to it and returns it.
        /// </summary>
        protected virtual ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            mParameters = entity.GetDataParameters(currentState);
            // @DataCalcolo is the application date of the current user context, not the current
            // system date.
            mParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, UserContext.Current.DataApplicazione));

            var utilityGestionaleDataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // CodBetween returns the from/to pair for the code range read from the given table and
            // column. A pair is added only when the list is not empty, so with an empty list the
            // query runs without that range parameter. The same pattern repeats for each range
            // below.
            var dal = utilityGestionaleDataLayer.CodBetween(Entity.ArticoloDa_IC, Entity.ArticoloA_IC, Entity.GetStringLenFromAttribute("ArticoloDa_IC"), true, "MAGAnagraficaArticoli", "CodArt");
            if (dal.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_IC", DataType.String, dal[0]));
                mParameters.Add(new DataParameter("@ArticoloA_IC", DataType.String, dal[1]));
            }

            var attDocTeste = utilityGestionaleDataLayer.CodBetween(Entity.NumeroDocumentoDa_IC, Entity.NumeroDocumentoA_IC, Entity.GetStringLenFromAttribute("NumeroDocumentoDa_IC"), true, "ATTDocTeste", "NumeroDocumento");
            if (attDocTeste.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa_IC", DataType.String, attDocTeste[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA_IC", DataType.String, attDocTeste[1]));
            }

            var magAnagraficaArticoli = utilityGestionaleDataLayer.CodBetween(Entity.ArticoloDa_MPS, Entity.ArticoloA_MPS, Entity.GetStringLenFromAttribute("ArticoloDa_MPS"), true, "MAGAnagraficaArticoli", "CodArt");
            if (magAnagraficaArticoli.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_MPS", DataType.String, magAnagraficaArticoli[0]));
                mParameters.Add(new DataParameter("@ArticoloA_MPS", DataType.String, magAnagraficaArticoli[1]));
            }

            var prdMPSTeste = utilityGestionaleDataLayer.CodBetween(Entity.NumeroDocumentoDa_MPS, Entity.NumeroDocumentoA_MPS, Entity.GetStringLenFromAttribute("NumeroDocumentoDa_MPS"), true, "PRDMPSTeste", "NumeroMPS");
            if (prdMPSTeste.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa_MPS", DataType.String, prdMPSTeste[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA_MPS", DataType.String, prdMPSTeste[1]));
            }

            var joinIn = new PropertyRelation("RelationInfo", "RelationInfo", DataType.String);
            // Master and slave rows are joined on RelationInfo. The result is stored on the entity
            // so that Action, Esito and the Compila methods can reach the temp table names.
            var selezione = CreateTempTable1NSP<RigaDocumentoSelezioniMaster, RigaDocumentoSelezioniSlave>("Selezione", "PRDGenerazioneOrdini", mParameters, joinIn, "NrDistinta, Livello", "Sequenza");
            mResult.Data.Add(selezione);
            Entity.Selezione = selezione;

            var sql = new StringBuilder();
            // SELECT INTO with WHERE 1=0 copies the ATTDocDettaglioMovimentazione columns plus the
            // extra ones listed and no rows. The TipoDocumento column is what
            // CompilaDettaglioMovimentazioneMaster joins on.
            sql.AppendFormat(@"SELECT *, Cast(0 AS INT) AS TipoDocumento, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
            var tabellaDettagliMovimentazioneMaster = CreateTempTable<Pellarex.Common.RigaDettaglioMovimentazioneTempTable>("TabellaDettagliMovimentazioneMaster", sql.ToString());
            mResult.Data.Add(tabellaDettagliMovimentazioneMaster);

            sql.Clear();
            // The slave table also gets RelationInfo and Sequenza, which
            // CompilaDettaglioMovimentazioneSlave uses to match each detail to its slave row.
            sql.AppendFormat(@"SELECT *, Cast(0 AS INT) AS TipoDocumento, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, CAST('' AS VARCHAR(255)) AS RelationInfo, CAST(0 AS INT) AS Sequenza INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
            var tabellaDettagliMovimentazioneSlave = CreateTempTable<Pellarex.Common.RigaDettaglioMovimentazioneTempTable>("TabellaDettagliMovimentazioneSlave", sql.ToString());
            mResult.Data.Add(tabellaDettagliMovimentazioneSlave);

            Entity.TabellaDettagliMovimentazioneMaster = tabellaDettagliMovimentazioneMaster;
            Entity.TabellaDettagliMovimentazioneSlave = tabellaDettagliMovimentazioneSlave;

            // With no matching master rows the wizard is sent back to Impostazioni with a warning
            // instead of moving forward.
            if (selezione.Master.IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", "Impostazioni");
            }

            return mResult;
        }

        /// <summary>
        /// Generates, or in check-list mode only validates, one production order per selected
        /// master row. The rows come from the selection temp table, and a row is skipped when
        /// CheckGenerazioneOrdiniNecessaria is false. Each order is saved in its own transaction,
        /// so one failure goes to the negative table and does not undo orders already saved. Both
        /// result tables are refreshed and returned.
        /// </summary>
        protected virtual ResultEntity Esito()
        {
            var db = DataDBFactory.DBCreate();
            var result = new ResultEntity();
            var sql = new StringBuilder();
            OrdineProduzioneEngine engine;
            OrdineProduzioneEntity entity;
            var messageList = new MessageList();
            var esitoPositivo = Entity.EsitoPositivo;
            var esitoNegativo = Entity.EsitoNegativo;

            // The result tables are created on the first run and emptied on later runs, so the
            // check-list pass and the saving pass reuse the same tables. Only the negative table
            // is tested to choose which.
            if (esitoNegativo == null)
            {
                esitoPositivo = CreaTabelleEsitoPositivo();
                esitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito(esitoPositivo, esitoNegativo);
            }


            sql.Clear();
            // Every selected master row gets the wizard's registration date as DataRegistrazione
            // before it is passed to the order builder.
            sql.AppendFormat("SELECT *, DataRegistrazione = @DataRegistrazione FROM {0} WHERE IsSelected <> 0", Entity.Selezione.Master.TableName);
            var listRigheMaster = db.ExecuteRead<List<RigaDocumentoSelezioniMaster>>(sql.ToString(), new DataParameter("DataRegistrazione", DataType.Date, Entity.DataRegistrazione));
            foreach (var rigaMaster in listRigheMaster)
            {
                var dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("RelationInfo", DataType.String, rigaMaster.RelationInfo));

                sql.Clear();
                // Only the selected slave rows that belong to this master row by RelationInfo
                // become the components of its order.
                sql.AppendFormat("SELECT * FROM {0} WHERE RelationInfo = @RelationInfo And IsSelected <> 0", Entity.Selezione.Slave.TableName);
                
                var righeSelezioniSlave = db.ExecuteRead<List<RigaDocumentoSelezioniSlave>>(sql.ToString(), dataParameters);

                var dettagliMovimentazioneMaster = new List<RigaDettaglioMovimentazioneBase>();
                var dettagliMovimentazioneSlave = new List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini>();
                var dettagliEvasioneTesta = new List<RigaDettaglioEvasioneCommon>();
                var dettagliEvasione = new List<RigaDettaglioEvasioneCommon>();

                // Same license check as in ImpostaDeafault, where CausaleAnaliticaImpostazioni is
                // loaded; without the module the row keeps the value read from the table.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    rigaMaster.CausaleAnalitica = Entity.CausaleAnaliticaImpostazioni;
                }

                // A row that refers to no source document gets no movement or evasion details, and
                // its four lists stay empty.
                if (rigaMaster.TipoDocumento != TipologiaDocumento.Nessuno)
                {
                    CompilaDettaglioMovimentazioneMaster(rigaMaster.TipoDocumento, rigaMaster.IdDocumento, dettagliMovimentazioneMaster);

                    CompilaDettaglioMovimentazioneSlave(rigaMaster.RelationInfo, dettagliMovimentazioneSlave);

                    CompilaDettaglioEvasioneMaster(rigaMaster.TipoDocumento, rigaMaster.IdDocumento, dettagliEvasioneTesta, dettagliEvasione);
                }


                // Skips rows whose document has no selected row with a positive base quantity; the
                // test is done per document, not per row.
                if (CheckGenerazioneOrdiniNecessaria(rigaMaster))
                {
                    engine = CreateEngine<OrdineProduzioneEngine>("OrdineProduzione");
                    engine.LinkedEngineName = "Ordine Produzione generato da Generazione Ordini";
                    entity = engine.ExecuteRead<OrdineProduzioneEntity>();
                    // Marking the entity Added makes the engine's later update insert a new order
                    // rather than change an existing one.
                    entity.State = EntityState.Added;

                    var documentiLink = new OrdineProduzioneDocumentiLink();

                    if (rigaMaster.Livello > 0)
                    {
                        // Sub-orders link to the level-0 row of their own bill, not to their
                        // direct parent. listRigheMaster holds only selected rows, so when the
                        // level-0 row is not selected the row links to itself.
                        var datiParent = listRigheMaster.Where(a => a.NumeroDistinta == rigaMaster.NumeroDistinta && a.Livello == 0).FirstOrDefault() ?? rigaMaster;

                        documentiLink.IdDocumentoLink = datiParent.IdDocumento;
                        documentiLink.IdRigaLink = datiParent.IdRiga;
                    }
                    else
                    {
                        documentiLink.IdDocumentoLink = rigaMaster.IdDocumento;
                        documentiLink.IdRigaLink = rigaMaster.IdRiga;
                    }

                    // The link type comes from the bill's selected level-0 row when there is one,
                    // otherwise from the row itself, which matches how the link ids are chosen
                    // above.
                    documentiLink.TipoDocumentoLink = (listRigheMaster.Where(a => a.NumeroDistinta == rigaMaster.NumeroDistinta && a.Livello == 0).FirstOrDefault() ?? rigaMaster).TipoDocumento;

                    entity.DocumentiLink.Add(documentiLink);

                    CreateDataLayer<OrdineProduzionePrepare>("OrdineProduzionePrepare").FillOrdineProduzioneEntity(entity, rigaMaster, righeSelezioniSlave, dettagliMovimentazioneMaster, dettagliEvasioneTesta, dettagliMovimentazioneSlave, Entity.PrelievoWIP, Entity.ValorizzaConsuntivoMP, Entity.ValorizzaConsuntivoFasi, Entity.NumeraDocumento, Entity.RegistraDocumento);

                    // In check-list mode WarningOff is always false. When saving, it is the
                    // inverse of WarningBloccanti.
                    if (Entity.ListaControllo)
                    {
                        entity.WarningOff = false;
                    }
                    else
                    {
                        entity.WarningOff = !Entity.WarningBloccanti;
                    }

                    // The returned messages are kept so that a failed validation or save can list
                    // them in the negative table.
                    messageList = engine.ExecuteCheckEntity();
                    if (entity.IsValidated)
                    {
                        if (!Entity.ListaControllo)
                        {
                            // The order insert, the parent link update and the positive result row
                            // share one transaction opened on db. An exception rolls back whatever
                            // was started.
                            try
                            {
                                db.Open();
                                db.BeginTransaction();
                                engine.ExecuteUpdate(db);

                                // Stored on the in-memory row. Parent and child are objects from
                                // the same listRigheMaster, so a child handled later in the loop
                                // sees the order id of a parent saved earlier.
                                rigaMaster.IdDocOrdineGenerato = entity.IdDocumento;

                                if (rigaMaster.Livello > 0)
                                {
                                    // The parent is the selected row of the same bill one level up
                                    // whose article matches this row's Padre. If that row is not
                                    // selected or not found, no link is written.
                                    var parent = listRigheMaster.Where(a => a.NumeroDistinta == rigaMaster.NumeroDistinta && a.Livello == rigaMaster.Livello - 1 && a.Articolo == rigaMaster.Padre).FirstOrDefault();
                                    if (parent != null)
                                    {
                                        AggiornaLinkOrdiniGenerati(parent, rigaMaster);
                                    }
                                }

                                RiempiTabellaEsitoPositivo(esitoPositivo, entity);

                                db.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                // The rollback is attempted only when the transaction is still
                                // active. Any exception, including one from the parent link update
                                // or from filling the positive table, sends the row to the
                                // negative table.
                                if (db.IsTranctionActive)
                                {
                                    db.RollbackTransaction();
                                }
                                var messageItem = new MessageItem("{0}", -1, MessageType.Warning, ex.Message);
                                messageList.Add(messageItem);
                                RiempiTabelleEsitoNegativo(esitoNegativo, rigaMaster, messageList);
                            }
                            finally
                            {
                                db.Close();
                            }
                        }else{
                            // In check-list mode a validated order is reported as positive
                            // although it was not saved, so its IdDocumento is whatever the
                            // unsaved entity holds.
                            RiempiTabellaEsitoPositivo(esitoPositivo, entity);
                        }
                    }
                    else
                    {
                        // Validation failed, so nothing was written, and the engine's messages
                        // become the error rows for this master row.
                        RiempiTabelleEsitoNegativo(esitoNegativo, rigaMaster, messageList);
                    }
                }

            }

            // Both result tables are reloaded after the loop, so the returned data holds every row
            // written during it.
            Refresh(esitoPositivo);
            Refresh(esitoNegativo);

            result.Data.Add(esitoPositivo);
            result.Data.Add(esitoNegativo);

            return result;
        }
        
        /// <summary>
        /// Adds a warning when the selection master table has no row with IsSelected set.
        /// CheckEntity calls it before leaving Selezione.
        /// </summary>
        protected void CheckRigheSelezionate(AbstractWizardEntity entity, MessageList messageList)
        {
            var sql = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var dataTable = new DataTable();
            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.Selezione.Master.TableName);

            // Reads every selected row only to count them.
            var listRigheMasterSelezionate = db.ExecuteRead<List<RigaDocumentoSelezioniMaster>>(sql.ToString());
            if (listRigheMasterSelezionate.Count == 0)
            {
                messageList.Add(new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning));
                return;
            }
        }


        /// <summary>
        /// Reads at most one row of the given table. When there is none, the warning and the return
        /// to Impostazioni go into mResult; ToNextState passes that same object as result.
        /// </summary>
        protected void CheckPresenzaRighe(ResultEntity result, String tableName)
        {
            var sql = new StringBuilder();
            sql.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);
            var db = DataDBFactory.DBCreate();
            var dataTable = new DataTable();
            db.ExecuteRead(dataTable, sql.ToString());
            if (dataTable.Rows.Count == 0)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", "Impostazioni");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the single-table positive result with one row per generated order. The columns
        /// match the INSERT in RiempiTabellaEsitoPositivo.
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            var sql = new StringBuilder();

            #region Creazione TempTable esito positivo testa

            sql.Clear();
            // The CASTs fix the column types for SELECT INTO, and WHERE 0 = 1 makes the new table
            // start empty.
            sql.Append("SELECT CAST(0 As Integer) AS IdDoc, CAST('' AS  Varchar(15)) AS NumeroDocumento, CAST('' AS DateTime) As DataPresuntaConsegna, CAST('' As Varchar(50)) As CodArt, CAST('' As Varchar(1024)) As Descrizione,  CAST(0 As Decimal(19,8)) As QtaDaProdurre ");
            sql.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            return CreateTempTable<RigaEsitoPositivoGenerazioneOrdini>("EsitoPositivo", sql.ToString(), null, true);

            #endregion

        }

        /// <summary>
        /// Creates the negative result as a header table, one row per failed master row, and a
        /// detail table with one row per message. The two tables are linked by RelationInfoErrori.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            var sql = new StringBuilder();

            #region Creazione TempTable esito negativo testa

            sql.Clear();
            // The column names here must match the INSERT in RiempiTabelleEsitoNegativo.
            sql.Append("SELECT CAST('' As Varchar(255)) AS RelationInfoErrori, CAST('' As Varchar(50)) As CodArt, CAST(0 As Decimal(19,8)) As QtaDaProdurre, REPLICATE(30, '') AS Descrizione ");
            sql.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            #endregion

            #region Creazione TempTable esito negativo slave
            var sqlSlave = new StringBuilder();
            sqlSlave.AppendFormat(@"SELECT CAST('' As Varchar(255)) AS RelationInfoErrori, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            sqlSlave.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            #endregion

            PropertyRelation joinIn = new PropertyRelation("RelationInfoErrori", "RelationInfoErrori", DataType.String);
            return CreateTempTable1N<TestaEsitoNegativoGenerazioneOrdini, RigaEsitoNegativoGenerazioneOrdini>("EsitoNegativo", sql.ToString(), null, sqlSlave.ToString(), null, joinIn, false);
        }

        /// <summary>
        /// Adds one positive result row for a generated order. The description comes from the
        /// article of the finished product.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(TempTable esitoPositivo, OrdineProduzioneEntity ordineProduzioneEntity)
        {
            var sql = new StringBuilder();
            var dataParameters = new DataParameters();
            var db = DataDBFactory.DBCreate();
            ProdottiArticoli prodottiArticolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, ordineProduzioneEntity.ProdottoFinito);

            dataParameters.Add(new DataParameter("IdDoc", DataType.Int, ordineProduzioneEntity.IdDocumento));
            dataParameters.Add(new DataParameter("NumeroDocumento", DataType.String, ordineProduzioneEntity.NumeroDocumento));
            dataParameters.Add(new DataParameter("DataPresuntaConsegna", DataType.Date, ordineProduzioneEntity.DataPresuntaConsegna));
            dataParameters.Add(new DataParameter("CodArt", DataType.String, ordineProduzioneEntity.ProdottoFinito));
            dataParameters.Add(new DataParameter("Descrizione", DataType.String, prodottiArticolo.Descrizione));
            dataParameters.Add(new DataParameter("QtaDaProdurre", DataType.Decimal, ordineProduzioneEntity.QuantitaDaProdurre));

            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", esitoPositivo.TableName);
            sql.Append("(IdDoc, NumeroDocumento, DataPresuntaConsegna, CodArt, Descrizione, QtaDaProdurre) ");
            // CONVERT with style 103 applies the day/month/year format when the value arrives as
            // text.
            sql.Append("VALUES (@IdDoc, @NumeroDocumento, CONVERT(DATETIME , @DataPresuntaConsegna, 103), @CodArt, @Descrizione, @QtaDaProdurre)");

            db.ExecuteCommand(sql.ToString(), dataParameters);
        }

        /// <summary>
        /// Writes one header row for the failed master row and one detail row per message, numbered
        /// from 1 with IdErrore.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(TempTable1N esitoNegativo, RigaDocumentoSelezioniMaster rigaProdottoFinito, MessageList messageList)
        {
            var sql = new StringBuilder();
            var colonne = new StringBuilder();
            var valori = new StringBuilder();
            var sqlRighe = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            // The key joins bill number, level and sequence with dashes, so bill 12, level 1,
            // sequence 3 gives "12-1-3", used for the header row and all its messages.
            var relationInfo = rigaProdottoFinito.NumeroDistinta + "-" + rigaProdottoFinito.Livello + "-" + rigaProdottoFinito.Sequenza;

            colonne.Append("RelationInfoErrori, CodArt, QtaDaProdurre, Descrizione");
            valori.Append("@RelationInfoErrori, @CodArt, @QtaDaProdurre, @Descrizione ");
            sql.AppendFormat(@"INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, colonne, valori);

            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@RelationInfoErrori", DataType.String, relationInfo));
            dataParameters.Add(new DataParameter("@CodArt", DataType.String, rigaProdottoFinito.Articolo));
            dataParameters.Add(new DataParameter("QtaDaProdurre", DataType.Decimal, rigaProdottoFinito.QuantitaDaProdurre));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, "Errore nella generazione."));

            db.ExecuteCommand(sql.ToString(), dataParameters);


            sqlRighe.AppendFormat("INSERT INTO {0} (RelationInfoErrori, IdErrore, Errore, TipoErrore) VALUES (@RelationInfoErrori, @IdErrore, @Errore, @TipoErrore)", esitoNegativo.Slave.TableName);

            var counter = 0;
            foreach (MessageItem messageItem in messageList)
            {
                dataParameters = new DataParameters();

                dataParameters.Add(new DataParameter("@RelationInfoErrori", DataType.String, relationInfo));
                // The pre-increment numbers the messages 1, 2, 3 within this master row; an empty
                // message list gives a header row with no details.
                dataParameters.Add(new DataParameter("@IdErrore", DataType.Int, ++counter));
                dataParameters.Add(new DataParameter("@Errore", DataType.String, messageItem.Text));
                dataParameters.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(messageItem.Type)));

                db.ExecuteCommand(sqlRighe.ToString(), dataParameters);
            }
        }

        /// <summary>
        /// Deletes the rows but keeps the tables, so the same names stay valid for the next Esito.
        /// A table without a name is skipped.
        /// </summary>
        private void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            var db = DataDBFactory.DBCreate();
            var sql = new StringBuilder();

            if (esitoPositivo != null && !String.IsNullOrWhiteSpace(esitoPositivo.TableName))
            {
                sql.Clear();
                sql.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);
                db.ExecuteCommand(sql.ToString());
            }

            if (esitoNegativo != null)
            {
                if (!String.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    sql.Clear();
                    sql.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);
                    db.ExecuteCommand(sql.ToString());
                }
                if (!String.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    sql.Clear();
                    sql.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);
                    db.ExecuteCommand(sql.ToString());
                }
            }
        }

        /// <summary>
        /// Returns true when the selection holds at least one selected master row of the same
        /// source document with a base quantity above zero. Example: a row with quantity 0 still
        /// passes if another selected row of its document has quantity 5.
        /// </summary>
        private bool CheckGenerazioneOrdiniNecessaria(RigaDocumentoSelezioniMaster rigaDocumentoSelezioniMaster)
        {
            var sql = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var danRicalcolareQuantitaDaProdurreDatatable = new DataTable();

            sql.AppendFormat("SELECT " +
                                "QuantitaDaProdurreBase " +
                            "FROM {0} Selezione " +
                            "WHERE Selezione.IsSelected <> 0 " +
                            "AND IdDoc = @IdDoc " +
                            "AND QuantitaDaProdurreBase > 0 ", Entity.Selezione.Master.TableName);

            db.ExecuteRead(danRicalcolareQuantitaDaProdurreDatatable, sql.ToString(), new DataParameter("IdDoc", DataType.Int, rigaDocumentoSelezioniMaster.IdDocumento));

            return danRicalcolareQuantitaDaProdurreDatatable.Rows.Count > 0;
        }


        /// <summary>
        /// Adds to the list the movement details of the level-0 selected row of a source document,
        /// with the quantity still to be evaded. Details taken from the external temp table replace
        /// those read from the database. Types other than production order and MPS return at once
        /// and leave the list unchanged.
        /// </summary>
        protected virtual void CompilaDettaglioMovimentazioneMaster(TipologiaDocumento tipoDocumento, Int32 idDoc, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneMaster)
        {
            var sql = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var testaTableName = "";
            var righeTableName = "";
            var dettagliRighe = "";
            var dettagliMovimentazione = "";
            var dettagliEvasione = "";
            var joinColumn = "IdDoc";
            var qtaDettaglioCalcoloQuantitaRighe = "";
            var qtaDettagliBaseCalcoloQuantitaRighe = "";
            // Each source type has its own table family, join column and formula for what is still
            // open. MPS joins on IdMPS, while production orders join on IdDoc and subtract
            // QtaProdotta.
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineProduzione:
                    {
                        testaTableName = "ATTDocTeste";
                        righeTableName = "ATTDocRighe";
                        dettagliRighe = "ATTDocDettaglioRighe";
                        dettagliMovimentazione = "ATTDocDettaglioMovimentazione";
                        dettagliEvasione = "ATTDocDettaglioEvasione";
                        // Residual quantity: a detail of 50 with 20 already produced is offered as
                        // 30.
                        qtaDettaglioCalcoloQuantitaRighe = " DM.QtaDettaglio - DE.QtaProdotta ";
                        qtaDettagliBaseCalcoloQuantitaRighe = " (DM.QtaDettaglioBase - DE.QtaProdottaBase) ";
                        break;
                    }
                case TipologiaDocumento.Mps:
                    {
                        testaTableName = "PRDMPSTeste";
                        righeTableName = "PRDMPSRighe";
                        dettagliRighe = "PRDMPSDettaglioRighe";
                        dettagliMovimentazione = "PRDMPSDettaglioMovimentazione";
                        dettagliEvasione = "PRDMPSDettaglioEvasione";
                        joinColumn = "IdMPS";
                        qtaDettaglioCalcoloQuantitaRighe = " (DM.QtaDettaglio - DE.Qta) ";
                        qtaDettagliBaseCalcoloQuantitaRighe = " (DM.QtaDettaglioBase - DE.QtaBase) ";
                        break;
                    }
                default:
                    {
                        return;
                    }
            }

            sql.Clear();
            sql.Append("SELECT TipoDocumento = @TipoDocumento, DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            sql.Append("QtaDettaglio = " + qtaDettaglioCalcoloQuantitaRighe + ", QtaDettaglioBase = " + qtaDettagliBaseCalcoloQuantitaRighe + ", DM.FattoreConversione, ");
            sql.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            sql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
            sql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            sql.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola As Matricola, ");
            sql.Append("DescrizioneDettaglio = Isnull(AL.Descrizione, AM.Descrizione), IdAnagrafica = Isnull(AL.IdAnagrafica, AM.IdAnagrafica), ");
            sql.Append("DataProduzione = Isnull(AL.DataProduzione, AM.DataProduzione), DataCarico = Isnull(AL.DataCarico, AM.DataCarico), ");
            sql.Append("DataScadenza = Isnull(AL.DataScadenza, AM.DataScadenza), Riferimento = Isnull(AL.Riferimento, AM.Riferimento), StatoQualita = Isnull(AL.StatoQualita, AM.StatoQualita), ");
            sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            sql.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sql.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
            sql.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
            sql.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
            sql.AppendFormat("FROM {0} T INNER JOIN {1} R ON T.{2} = R.{2} ", testaTableName, righeTableName, joinColumn);
            sql.AppendFormat("INNER JOIN {0} DR ON R.{1} = DR.{1} AND R.IdRiga = DR.IdRiga ", dettagliRighe, joinColumn);
            sql.AppendFormat("INNER JOIN {0} DM ON DR.{1} = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND  DR.NrDettaglio = DM.NrDettaglio ", dettagliMovimentazione, joinColumn);
            sql.AppendFormat("INNER JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", dettagliEvasione);
            // The selection master table limits the details to rows chosen in the wizard. The
            // document type is formatted into the SQL as its number.
            sql.AppendFormat("INNER JOIN {0} AS Simulazione ON Simulazione.TipoDocumento = {1} AND R.{2} = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.Selezione.Master.TableName, (Int16)tipoDocumento, joinColumn);

            if (!String.IsNullOrWhiteSpace(Entity.TabellaDettagliMovimentazioneMaster.TableName))
            {
                // This LEFT JOIN exists only to find rows that also appear in the external detail
                // table, so that the first part of the query can drop them.
                sql.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON TempDettagliMovimentazione.TipoDocumento = {1} AND R.{2} = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", Entity.TabellaDettagliMovimentazioneMaster.TableName, (Int16)tipoDocumento, joinColumn);
            }

            sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            // Only the first detail (NrDettaglio = 1) of selected level-0 rows with a positive
            // quantity is read, and only where some base quantity is still open.
            sql.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.Livello = 0  AND DM.IdDoc = @IdDoc AND DR.NrDettaglio = 1 AND Simulazione.QuantitaDaProdurreBase > 0 AND (" + qtaDettagliBaseCalcoloQuantitaRighe + ") > 0");
            if (!String.IsNullOrWhiteSpace(Entity.TabellaDettagliMovimentazioneMaster.TableName))
            {
                #region Aggiunge dettagli esterni prelevati da file temporaneo

                // Rows present in the external table are excluded here and then added back by the
                // UNION ALL from that table, so each row comes from one source only.
                sql.Append("AND TempDettagliMovimentazione.IdDoc is null ");
                sql.Append("UNION ALL ");
                // External rows keep their full QtaDettaglio with nothing subtracted, and they
                // fall back to the lot and serial codes stored in the temp table when the master
                // tables have none.
                sql.Append("SELECT TipoDocumento = @TipoDocumento, DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
                sql.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                sql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                sql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                sql.Append("R.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, ");
                sql.Append("DescrizioneDettaglio = Isnull(AL.Descrizione, AM.Descrizione), IdAnagrafica = Isnull(AL.IdAnagrafica, AM.IdAnagrafica), ");
                sql.Append("DataProduzione = Isnull(AL.DataProduzione, AM.DataProduzione), DataCarico = Isnull(AL.DataCarico, AM.DataCarico), ");
                sql.Append("DataScadenza = Isnull(AL.DataScadenza, AM.DataScadenza), Riferimento = Isnull(AL.Riferimento, AM.Riferimento), StatoQualita = Isnull(AL.StatoQualita, AM.StatoQualita), ");
                sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                sql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                sql.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                sql.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
                sql.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                sql.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");
                sql.AppendFormat("FROM {0} T INNER JOIN {1} R ON T.{2} = R.{2} ", testaTableName, righeTableName, joinColumn);
                sql.AppendFormat("INNER JOIN {0} DR ON R.{1} = DR.{1} AND R.IdRiga = DR.IdRiga ", dettagliRighe, joinColumn);
                sql.AppendFormat("INNER JOIN {0} DM ON DR.{1} = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND  DR.NrDettaglio = DM.NrDettaglio ", Entity.TabellaDettagliMovimentazioneMaster.TableName, joinColumn);
                // A LEFT JOIN here, so external details without an evasion record are still
                // returned.
                sql.AppendFormat("LEFT JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", dettagliEvasione);
                sql.AppendFormat("INNER JOIN {0} AS Simulazione ON Simulazione.TipoDocumento = {1} AND R.{2} = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.Selezione.Master.TableName, (Int16)tipoDocumento, joinColumn);
                sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
                sql.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.Livello = 0 AND DM.IdDoc = @IdDoc AND DR.NrDettaglio = 1 AND Simulazione.QuantitaDaProdurreBase > 0 ");

                #endregion
            }

            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
            dataParameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            dettagliMovimentazioneMaster.AddRange(db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString(), dataParameters));
        }

        /// <summary>
        /// Adds the external movement details of the selected slave rows with a positive quantity
        /// for one RelationInfo. When the slave detail temp table has no name, the list is left
        /// unchanged.
        /// </summary>
        protected virtual void CompilaDettaglioMovimentazioneSlave(String relationInfo, List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini> dettagliMovimentazioneSlave)
        {
            var sql = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("RelationInfo", DataType.String, relationInfo));

            if (!String.IsNullOrWhiteSpace(Entity.TabellaDettagliMovimentazioneSlave.TableName))
            {
                sql.Clear();
                sql.Append("SELECT DM.RelationInfo, DM.Sequenza, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
                sql.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                sql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                sql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                sql.Append("SlaveSimulazione.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, ");
                sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                sql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                // NrDettaglio 2 gives -1. NrDettaglio 1 gives 1 when it has a linked movement and
                // -1 when not. Any other NrDettaglio gives NULL, since the CASE has no ELSE.
                sql.Append("FlagQtaDisponibile = CASE WHEN DM.NrDettaglio = 2 THEN -1 WHEN  DM.NrDettaglio = 1 THEN CASE WHEN DM.NrDettaglioMovLink <> 0 THEN 1 ELSE -1 END END, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                sql.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
                sql.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                sql.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");
                sql.AppendFormat("FROM {0} SlaveSimulazione ", Entity.Selezione.Slave.TableName);
                sql.AppendFormat("INNER JOIN {0} DM ON SlaveSimulazione.RelationInfo = DM.RelationInfo AND SlaveSimulazione.Sequenza = DM.Sequenza ", Entity.TabellaDettagliMovimentazioneSlave.TableName);
                sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                sql.Append("WHERE SlaveSimulazione.IsSelected <> 0 AND SlaveSimulazione.QuantitaDaProdurreBase > 0 AND SlaveSimulazione.RelationInfo = @RelationInfo ");

                dettagliMovimentazioneSlave.AddRange(db.ExecuteRead<List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini>>(sql.ToString(), dataParameters));
            }
        }

        /// <summary>
        /// Adds to dettagliEvasioneTesta the evasion rows of the selected level-0 rows with a
        /// positive quantity for the document, each with the article code from the selection. The
        /// table depends on the document type.
        /// </summary>
        protected virtual void CompilaDettaglioEvasioneMaster(TipologiaDocumento tipoDocumento, Int32 idDoc, List<RigaDettaglioEvasioneCommon> dettagliEvasioneTesta, List<RigaDettaglioEvasioneCommon> dettagliEvasione)
        {
            var sql = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var testaTableName = "";
            var joinColumn = "IdDoc";

            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineProduzione:
                    {
                        testaTableName = "ATTDocDettaglioEvasione";
                        break;
                    }
                case TipologiaDocumento.Mps:
                    {
                        testaTableName = "PRDMPSDettaglioEvasione";
                        joinColumn = "IdMPS";
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            sql.Clear();
            sql.Append("SELECT DE.*, Simulazione.CodArt ");
            sql.AppendFormat("FROM {0} DE ", testaTableName);
            sql.AppendFormat("INNER JOIN {0} AS Simulazione ON Simulazione.TipoDocumento = {1} AND DE.IdDoc = Simulazione.IdDoc AND DE.IdRiga = Simulazione.IdRiga ", Entity.Selezione.Master.TableName, (Int16)tipoDocumento, joinColumn);
            sql.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.Livello = 0 AND DE.IdDoc = @IdDoc AND Simulazione.QuantitaDaProdurreBase > 0 ");

            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            dettagliEvasioneTesta.AddRange(db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(sql.ToString(), dataParameters));
        }

        /// <summary>
        /// Copies the company production, bill and general parameters onto the entity: causals,
        /// deposits, WIP and costing flags. Esito and OrdineProduzionePrepare read these values
        /// when building each order.
        /// </summary>
        private void ImpostaDeafault()
        {
            ParametriAziendaProduzione parametriAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);

            Entity.AbilitaGestioneDateValidita = parametriAziendaProduzione.AbilitaGestioneDateValidita;
            Entity.DettagliMovimentazioneObbligatoriTestaOP = parametriAziendaProduzione.DettagliMovimentazioneObbligatoriTestaOP;
            Entity.CaricaDettagliAutomaticiTestaOP = parametriAziendaProduzione.CaricaDettagliAutomaticiTestaOP;

            var parametriAziendaDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            Entity.GestioneRevisioni = parametriAziendaDistintaBase.GestioneRevisioni;

            // Each causal lookup copies the causal code together with its available-quantity flag
            // and its deposit-to-deposit flag.
            var causaliMagazzino = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parametriAziendaProduzione.CausaleCaricoMPWIP);
            Entity.CausaleCaricoMPWIP = causaliMagazzino.Causale;
            Entity.CausaleCaricoMPWIP_FlagQtaDisponibile = causaliMagazzino.FlagQtaDisponibile;
            Entity.CausaleCaricoMPWIP_MovimentoDaDepositoADeposito = causaliMagazzino.MovimentoDaDepositoADeposito;

            var deposito = AlbeTorCommon.GetDeposito(AlbeTor, parametriAziendaProduzione.DepositoWIP);

            // A deposit is copied only when the lookup returns a valid one; otherwise the entity
            // keeps the value it already had.
            if (deposito.IsValid)
            {
                Entity.DepositoWIP = deposito.CodiceDeposito;
                Entity.DepositoWIP_GestisceUbicazioni = deposito.GestisceUbicazioni;
                Entity.DepositoWIP_NumeroCoordinate = deposito.NumeroCoordinate;
            }


            var causaliMagazzinoScaricoWIP = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parametriAziendaProduzione.CausaleScaricoMPWIP);
            Entity.CausaleScaricoPrelievoWIP = causaliMagazzinoScaricoWIP.Causale;
            Entity.CausaleScaricoPrelievoWIP_FlagQtaDisponibile = causaliMagazzinoScaricoWIP.FlagQtaDisponibile;
            Entity.CausaleScaricoPrelievoWIP_MovimentoDaDepositoADeposito = causaliMagazzinoScaricoWIP.MovimentoDaDepositoADeposito;

            var depositoCaricoPF = AlbeTorCommon.GetDeposito(AlbeTor, parametriAziendaProduzione.DepositoCaricoPF);

            if (depositoCaricoPF.IsValid)
            {
                Entity.DepositoCaricoPF = depositoCaricoPF.CodiceDeposito;
                Entity.DepositoCaricoPF_GestisceUbicazioni = depositoCaricoPF.GestisceUbicazioni;
                Entity.DepositoCaricoPF_NumeroCoordinate = depositoCaricoPF.NumeroCoordinate;
            }

            var causaliMagazzinoScaricoMP = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parametriAziendaProduzione.CausaleScaricoMP);
            Entity.CausaleScaricoVersamento = causaliMagazzinoScaricoMP.Causale;
            Entity.CausaleScaricoVersamento_FlagQtaDisponibile = causaliMagazzinoScaricoMP.FlagQtaDisponibile;
            Entity.CausaleScaricoVersamento_MovimentoDaDepositoADeposito = causaliMagazzinoScaricoMP.MovimentoDaDepositoADeposito;

            Entity.PrelievoWIP = parametriAziendaProduzione.GestisciPrelievoWIP;

            Entity.ValorizzaConsuntivoMP = parametriAziendaProduzione.ValorizzaConsuntivoMP;
            Entity.ValorizzaConsuntivoFasi = parametriAziendaProduzione.ValorizzaConsuntivoFasi;

            // The analytic causal is loaded only with the Analitica module enabled, and Esito
            // applies it to each row under the same check.
            if(LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                Entity.CausaleAnaliticaImpostazioni = parametriAziendaProduzione.CausaleAnaliticaGenerazioneOrdini;
            }

            Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(AlbeTor).ModificaQtaRigaQtaDettagli;
        }


        /// <summary>
        /// Writes the child's generated order id into the matching row of the parent's generated
        /// order. The row is found by the parent order id and the child's Sequenza. Example: parent
        /// order 500 and child sequence 3 saved as order 501 set IdDocFiglio = 501 on row (500, 3).
        /// </summary>
        protected virtual void AggiornaLinkOrdiniGenerati(RigaDocumentoSelezioniMaster padre, RigaDocumentoSelezioniMaster figlio)
        {
            var sql = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var dataParametersUpdOrdineProduzione = new DataParameters();

            dataParametersUpdOrdineProduzione.Add(new DataParameter("IdDocFiglio", DataType.Int, figlio.IdDocOrdineGenerato));
            dataParametersUpdOrdineProduzione.Add(new DataParameter("IdDoc", DataType.Int, padre.IdDocOrdineGenerato));
            dataParametersUpdOrdineProduzione.Add(new DataParameter("Sequenza", DataType.Int, figlio.Sequenza));

            sql.Clear();
            sql.Append("UPDATE R ");
            sql.Append("SET IdDocFiglio = @IdDocFiglio ");
            sql.Append("FROM PRDDocRighe R ");
            sql.Append("WHERE IdDoc = @IdDoc AND Sequenza = @Sequenza");
            db.ExecuteCommand(sql.ToString(), dataParametersUpdOrdineProduzione);            
        }

        #endregion        
    }
}
