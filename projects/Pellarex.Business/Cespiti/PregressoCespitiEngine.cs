/*
 * Drives an import screen for prior-period fixed asset data: Refresh loads the rows into a
 * per-session temporary table, and Save turns the edited rows into asset-in-depreciation records.
 * Save has three steps. CheckEntity validates the temporary table through CheckRighe. The two
 * Prepara methods build one CespitiInAmmortamentoEngine per changed or deleted row and queue it in
 * mCespitiDaCreareEngine. SalvaPregressoCespiti then runs every queued engine inside a single
 * transaction, and only does so when preparation produced no messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Cespiti
{
    public class PregressoCespitiEngine: ActionViewEngineBase
    {
        protected PregressoCespitiEngine(string itemName) : base(itemName)
        {}

        /// <summary>
        /// Engines queued during Save and executed together by SalvaPregressoCespiti. The list is
        /// cleared at the start of each Save so engines from an earlier attempt are not run again.
        /// Save-side engines are added before deletion engines, so updates are applied in that
        /// order.
        /// </summary>
        private List<CespitiInAmmortamentoEngine> mCespitiDaCreareEngine = new List<CespitiInAmmortamentoEngine>();

        public PregressoCespitiEntity Entity { get { return (PregressoCespitiEntity)mEntity; } }

        /// <summary>
        /// After the base read, adds two flags: the full-depreciation amount from the company's
        /// asset parameters, and whether a depreciation run already exists in the data layer.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.ImportoAmmtoIntegrale = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor).ImportoAmmtoIntegrale;

            var dataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            Entity.EsisteAmmortamentoDefinitivo = dataLayer.EsisteAmmortamentoEffettuato();

            return Entity;
        }

        /// <summary>
        /// Unknown action names fall through the switch and return an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "Refresh":
                    // The previous temporary table is dropped before a new one is built, so
                    // repeated refreshes do not leave stale tables behind.
                    if (Entity.RigheCespiti != null)
                    {
                        DropTempTable(Entity.RigheCespiti);
                    }
                    var param = Entity.GetDataParameters(actionName);
                    // User and item name scope the rows in the shared staging table
                    // _RPTTMPPregressoCespiti, so concurrent users or screens do not see each
                    // other's data.
                    param.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
                    param.Add(new DataParameter("@ItemName", DataType.String, mItemName));
                    var db = DataDBFactory.DBCreate();
                    db.ExecuteStoredProc("CSPRecuperaDatiPregresso", param);
                    // Copies this session's staging rows into a new temporary table with SELECT
                    // INTO. That table later becomes Entity.RigheCespiti, which the Save methods
                    // query.
                    var tempTableRighe = CreateTempTable<RigaPregressoCespiti>("RigheCespiti",
                        $"Select * INTO {TempTablePlaceHolder} From _RPTTMPPregressoCespiti WHERE UserName = @UserName AND ItemName = @ItemName ", param);
                    // Removes the staging rows once they are copied, so the next refresh for the
                    // same user and item starts from an empty staging set.
                    db.ExecuteCommand("DELETE FROM _RPTTMPPregressoCespiti WHERE UserName = @UserName AND ItemName = @ItemName ", param);

                    result.Data.Add(tempTableRighe);
                    break;

                case "Save":
                    mCespitiDaCreareEngine.Clear();
                    // Both preparation steps run even when the first one reports errors, so the
                    // user sees all row messages at once. Nothing is written unless the combined
                    // message list is empty.
                    PreparaSalvataggioPregressoCespiti(result);
                    PreparaCancellazionePregressoCespiti(result);
                    if (!result.HasMessages)
                    {
                        SalvaPregressoCespiti(result);
                    }
                    break;
            }

            return result;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            if (action == "Save")
            {
                CheckRighe(messageList);
            }
        }

        /// <summary>
        /// Every queued engine writes through the same DataDB, so the whole import commits or rolls
        /// back as one unit. With an empty queue, the method only opens and commits an empty
        /// transaction.
        /// </summary>
        private void SalvaPregressoCespiti(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();

            try
            {
                db.Open();
                db.BeginTransaction();
                foreach (var engine in mCespitiDaCreareEngine)
                {
                    engine.ExecuteUpdate(db);

                }
                db.CommitTransaction();
            }
            catch (SqlException exp)
            {
                db.RollbackTransaction();
                // SQL Server error 2627 is a unique-key violation. It is reported to the user as a
                // duplicate code instead of being thrown, after the whole transaction has been
                // rolled back.
                if (exp.Number == 2627)
                {
                    result.MessageList.Add(new MessageItem("Codice già esistente", -1));
                }
                else
                {
                    throw new Exception("Operazione non riuscita", exp);
                }
            }
            catch (Exception ex)
            {
                // The transaction may not have started yet, for example if Open failed, so
                // rollback is attempted only when one is active.
                if (db.IsTranctionActive)
                {
                    db.RollbackTransaction();
                }
                throw ex;
            }
            finally
            {
                // Runs on every path, including the handled duplicate-key case, so the connection
                // is released.
                db.Close();
                db = null;
            }
        }

        /// <summary>
        /// Handles new or modified rows: it reads every row of the temporary table whose state is
        /// neither Deleted nor Unchanged. Each row becomes an engine that either creates a new
        /// asset or regenerates an existing one. The engine is queued if its check passes, and its
        /// check messages are copied into result otherwise.
        /// </summary>
        private void PreparaSalvataggioPregressoCespiti(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();

            var sqlString = new StringBuilder();
            sqlString.AppendFormat("SELECT * FROM {0} ", Entity.RigheCespiti.TableName);
            sqlString.Append("WHERE TempTableColumnState <> @deleted AND TempTableColumnState <> @unchanged ");

            var dataParam = new DataParameters();
            dataParam.Add(new DataParameter("@deleted", DataType.Int, TempTableColumnState.Deleted));
            dataParam.Add(new DataParameter("@unchanged", DataType.Int, TempTableColumnState.Unchanged));
            var righe = db.ExecuteRead<List<RigaPregressoCespiti>>(sqlString.ToString(), dataParam);

            var dataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            // Together these hold the code-numbering state for new assets. They track the registry
            // of the previous new row and the last five-digit sequence used for it.
            var vecchiaAnagrafica = string.Empty;
            var incremental = 0;
            foreach (var riga in righe)
            {
                var engine = CreateEngine<CespitiInAmmortamentoEngine>("CespitiInAmm");
                engine.LinkedEngineName = "Cespite in Ammortamento";
                CespitiInAmmortamentoEntity entity;
                // A row with no existing asset code is a new asset. The entity is created empty
                // and filled from the row by the data layer, which also supplies its initial
                // CodiceCespite.
                if (string.IsNullOrWhiteSpace(riga.CespiteInAmmortamento))
                {
                    entity = engine.ExecuteRead<CespitiInAmmortamentoEntity>();
                    dataLayer.FillCespiteInAmmortamento(entity, riga);
                    // When consecutive new rows share the same registry, the counter is
                    // incremented instead of reusing the generated code. Example: if the first
                    // row's code is X.00007, the next row with registry X gets X.00008, then
                    // X.00009. Only adjacent rows continue the sequence; a registry that reappears
                    // after a different one restarts from the code the fill produced.
                    if (vecchiaAnagrafica == entity.AnagraficaCespite)
                    {
                        incremental++;
                        entity.CodiceCespite = entity.AnagraficaCespite + "." + incremental.ToString().PadLeft(5, '0');
                    }
                    else
                    {
                        // Takes the last five characters of the generated code as the starting
                        // sequence number. The code must end in five digits; a code shorter than
                        // five characters makes Substring throw.
                        incremental = Convert.ToInt32(entity.CodiceCespite.Substring(entity.CodiceCespite.Length - 5, 5));
                        vecchiaAnagrafica = entity.AnagraficaCespite;
                    }
                }
                else
                {
                    // An existing asset is reloaded by its code and its descriptive,
                    // classification and useful-life fields are overwritten from the row.
                    // SetCategoriaCespite applies the settings of the row's category, looked up
                    // through AlbeTorCommon.
                    entity = engine.ExecuteReadRegenerate<CespitiInAmmortamentoEntity>(riga.CespiteInAmmortamento);
                    entity.AnagraficaCespite = riga.AnagraficaCespite;
                    entity.Descrizione = riga.Descrizione;
                    if (entity.Categoria != riga.Categoria)
                    {
                        entity.Categoria = riga.Categoria;
                    }
                    entity.SetCategoriaCespite(AlbeTorCommon.GetCategorieCespiti(AlbeTor, riga.Categoria));
                    entity.Classe = riga.ClasseCespite;
                    entity.Sottoclasse = riga.SottoClasseCespite;
                    entity.ManutenzioneOrdinaria = riga.ManutenzioneOrdinaria;
                    entity.AbilitaAmmortamentoCivilistico = riga.AmmCivilisticoDiversoDaFiscale;
                    entity.DataInizioVitaUtile = riga.DataInizioVitaUtile;
                    entity.DataFineVitaUtile = riga.DataFineVitaUtile;
                    entity.DurataVitaUtile = riga.DurataVitaUtile;
                    entity.PercentualeCivilistica = riga.PercentualeCivilistica;
                    entity.PercentualeFiscale = riga.PercentualeFiscale;
                    entity.PercentualeDeducibile = riga.PercentualeDeducibilita;
                }

                // Purchase data is copied for both new and existing assets.
                entity.DataAcquisto = riga.DataAcquisto;
                entity.CostoStoricoAcquisto = riga.CostoStorico;
                entity.QuantitaAcquisto = riga.Qta;
                entity.ContributoConcedente = riga.ContributoConcedente;
                entity.DurataConcessione = riga.DurataConcessione;

                // The result of the check decides whether the engine is queued. Errors are only
                // collected here; they stop the save through result.HasMessages in Action.
                var checkMessages = engine.ExecuteCheckEntity();
                if (entity.IsValidated)
                {
                    mCespitiDaCreareEngine.Add(engine);
                }
                else
                {
                    for (int i = 0; i < checkMessages.Count; i++)
                    {
                        result.MessageList.Add(checkMessages[i]);    
                    }
                }

                // Depreciation quotas are prepared for every row, including rows whose check
                // failed. The row's depreciation type chooses between the financial and the fiscal
                // routine, and civil quotas are always prepared afterwards. The entity is passed
                // by ref, so these calls can replace the instance the engine holds.
                if (riga.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
                {
                    dataLayer.PreparaSalvataggioQuoteFinanziarie(riga, ref entity);
                }
                else
                {
                    dataLayer.PreparaSalvataggioQuoteFiscali(riga, ref entity);
                }

                dataLayer.PreparaSalvataggioQuoteCivilistiche(riga, ref entity);
            }
        }

        /// <summary>
        /// Handles rows the user removed: each Deleted row reloads its asset by code and marks it
        /// Deleted. The engine goes through the same check as in the save step and joins the same
        /// queue, so deletions run in the same transaction after the updates.
        /// </summary>
        private void PreparaCancellazionePregressoCespiti(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();

            var sqlString = new StringBuilder();
            sqlString.AppendFormat("SELECT * FROM {0} ", Entity.RigheCespiti.TableName);
            sqlString.Append("WHERE TempTableColumnState = @deleted ");

            var dataParam = new DataParameters();
            dataParam.Add(new DataParameter("@deleted", DataType.Int, TempTableColumnState.Deleted));
            var righe = db.ExecuteRead<List<RigaPregressoCespiti>>(sqlString.ToString(), dataParam);

            var dataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            foreach (var riga in righe)
            {
                var engine = CreateEngine<CespitiInAmmortamentoEngine>("CespitiInAmm");
                engine.LinkedEngineName = "Cespite in Ammortamento";
                var entity = engine.ExecuteReadRegenerate<CespitiInAmmortamentoEntity>(riga.CespiteInAmmortamento);
                entity.EntityState = CardEntityState.Deleted;
                var checkMessages = engine.ExecuteCheckEntity();
                if (entity.IsValidated)
                {
                    mCespitiDaCreareEngine.Add(engine);
                }
                else
                {
                    for (int i = 0; i < checkMessages.Count; i++)
                    {
                        result.MessageList.Add(checkMessages[i]);
                    }
                }
            }
        }

        private void CheckRighe(MessageList messageList)
        {
            //Categoria vuota
            DataDB db = DataDBFactory.DBCreate();
            var righe = new System.Data.DataTable();

            var sqlString = new StringBuilder();
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@deleted", DataType.Int, TempTableColumnState.Deleted));
            // A NULL or empty category counts as missing.
            sqlString.AppendFormat("SELECT CodArt FROM {0} WHERE IsNull(Categoria, '') = ''", Entity.RigheCespiti.TableName);
            sqlString.Append("AND TempTableColumnState <> @deleted");
            db.ExecuteRead(righe, sqlString.ToString(), parameters);
            if (righe.Rows.Count != 0)
            {
                messageList.Add(new MessageItem("Occorre indicare la categoria su tutte le righe", -1, MessageType.Error));
            }

            //Quantità vuota
            righe = new System.Data.DataTable();
            sqlString.Clear();
            // The quantity must be strictly positive; zero is rejected.
            sqlString.AppendFormat("SELECT CodArt FROM {0} WHERE QtaAgg <= 0", Entity.RigheCespiti.TableName);
            sqlString.Append("AND TempTableColumnState <> @deleted");
            db.ExecuteRead(righe, sqlString.ToString(), parameters);
            if(righe.Rows.Count != 0)
            {
                messageList.Add(new MessageItem("Occorre indicare la quantità su tutte le righe", -1, MessageType.Error));
            }

            //Esercizi ammortizzati vuota
            righe = new System.Data.DataTable();
            sqlString.Clear();
            // At least one depreciated financial year must be given.
            sqlString.AppendFormat("SELECT CodArt FROM {0} WHERE NrEsercizi <= 0", Entity.RigheCespiti.TableName);
            sqlString.Append("AND TempTableColumnState <> @deleted");
            db.ExecuteRead(righe, sqlString.ToString(), parameters);
            if (righe.Rows.Count != 0)
            {
                messageList.Add(new MessageItem("Occorre indicare il numero esercizi ammortizzati su tutte le righe", -1, MessageType.Error));
            }

            //Data Acquisto vuota
            righe = new System.Data.DataTable();
            sqlString.Clear();
            sqlString.AppendFormat("SELECT CodArt FROM {0} WHERE IsNull(DataAcquisto, '') = ''", Entity.RigheCespiti.TableName);
            sqlString.Append("AND TempTableColumnState <> @deleted");
            db.ExecuteRead(righe, sqlString.ToString(), parameters);
            if (righe.Rows.Count != 0)
            {
                messageList.Add(new MessageItem("Occorre indicare la data di acquisto su tutte le righe", -1, MessageType.Error));
            }

            //precarico vuoto
            righe = new System.Data.DataTable();
            sqlString.Clear();
            // Applies only to rows with civil depreciation enabled and managed by useful life.
            // Such a row fails if its start date or end date is missing or its duration is zero.
            sqlString.AppendFormat("SELECT CodArt, CostoStoricoAgg FROM {0} WHERE AbilitaAmmCivilistico <> 0 " +
                "AND AmmCivileAVitaUtile <> 0 AND (IsNull(DataInizioVitaUtile,'') = '' " +
                "OR IsNull(DataFineVitaUtile, '') = '' OR DurataVitaUtile = 0)", Entity.RigheCespiti.TableName);
            sqlString.Append("AND TempTableColumnState <> @deleted");
            db.ExecuteRead(righe, sqlString.ToString(), parameters);
            if (righe.Rows.Count != 0)
            {
                foreach (DataRow riga in righe.Rows)
                {
                    messageList.Add(new MessageItem("Il cespite {0} con costo storico {1} è gestito a vita utile ma non sono compilati tutti i dati di vita utile"
                                , -1, MessageType.Error, riga.GetField<string>("CodArt"), riga.GetField<decimal>("CostoStoricoAgg").ToString()));
                }
            }

            //pririo esercizio e data acquisto vuota
            righe = new System.Data.DataTable();
            sqlString.Clear();
            // Applies to useful-life rows that have both dates set. The data layer's
            // CheckDatiVitaUtile compares the purchase date with the useful-life start date, and a
            // row whose pair fails gets the same useful-life message as the previous block.
            sqlString.AppendFormat("SELECT CodArt, CostoStoricoAgg, DataInizioVitaUtile, DataAcquisto, AmmCivileAVitaUtile FROM {0} WHERE AbilitaAmmCivilistico <> 0 " +
                "AND AmmCivileAVitaUtile <> 0 AND IsNull(DataInizioVitaUtile,'') <> '' And IsNull(DataAcquisto, '') <> ''", Entity.RigheCespiti.TableName);
            sqlString.Append("AND TempTableColumnState <> @deleted");
            db.ExecuteRead(righe, sqlString.ToString(), parameters);
            if (righe.Rows.Count != 0)
            {
                var datalayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
                foreach (DataRow riga in righe.Rows)
                {
                    var vitaUtile = riga.GetField<bool>("AmmCivileAVitaUtile");
                    if(vitaUtile)
                    {
                        var esercizioAcquisto = riga.GetField<DateTime>("DataAcquisto");
                        var esercizioVita = riga.GetField<DateTime>("DataInizioVitaUtile");
                        if (!datalayer.CheckDatiVitaUtile(esercizioAcquisto, esercizioVita))
                        {
                            messageList.Add(new MessageItem("Il cespite {0} con costo storico {1} è gestito a vita utile ma non sono compilati tutti i dati di vita utile"
                                , -1, MessageType.Error, riga.GetField<string>("CodArt"), riga.GetField<decimal>("CostoStoricoAgg").ToString()));
                        }
                    }
                }
            }

            //Costo storico non positivo
            righe = new System.Data.DataTable();
            sqlString.Clear();
            sqlString.AppendFormat("SELECT CodArt FROM {0} ", Entity.RigheCespiti.TableName);
            // Historical cost must be greater than zero; zero and negative values are both
            // rejected.
            sqlString.Append("WHERE CostoStoricoAgg <= 0 AND TempTableColumnState <> @deleted ");
            db.ExecuteRead(righe, sqlString.ToString(), parameters);
            if(righe.Rows.Count != 0)
            {
                messageList.Add(new MessageItem("Occorre indicare il valore di Costo Storico positivo su tutte le righe", -1, MessageType.Error));
            }
        }
    }
}
