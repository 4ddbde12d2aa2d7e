/*
 * Applies a year's ISTAT percentage to contract fee rows and to the open customer orders linked to
 * them. The Refresh action fills a temporary table with the contracts that qualify for the year in
 * Entity.Anno. The Save action reads back the rows flagged IsSelected in that same table. It then
 * revalues, checks and saves each contract, and after that each linked order. Save reads
 * Entity.TabellaDatiContratti, which Refresh creates, so Refresh must run first. Each contract and
 * each order is saved in its own transaction, so one failure does not undo documents already
 * committed.
 */
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Classe Engine per AggiornaValoriIstatEngine
    /// </summary>
    public class AggiornaValoriIstatEngine : ActionViewEngineBase
    {
        #region Costruttori
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">nome item</param>
        protected AggiornaValoriIstatEngine(string itemName) : base(itemName)
        {
        }
        #endregion

        #region Proprietà
        /// <summary>
        /// AggiornaValoriIstatEntity Entity
        /// </summary>
        protected new AggiornaValoriIstatEntity Entity => (AggiornaValoriIstatEntity)mEntity;
        #endregion

        #region Metodi
        /// <summary>
        /// Lettura entita
        /// </summary>
        /// <param name="param">Parametri utilizzati per la read</param>
        /// <returns></returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // base.Read runs first, and the two defaults below are set after it, so they replace
            // any value it left in these properties.
            base.Read(param);
            Entity.WarningBloccanti = true;
            // The year defaults to the application date's year, narrowed to short to match Anno.
            // The date arithmetic later builds dates from it.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            return Entity;
        }

        /// <summary>
        /// Check entita
        /// </summary>
        /// <param name="messageList">Lista messaggi ritornata</param>
        /// <param name="action">Nome dell'azione</param>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            if (action == "Refresh")
            {
                // A year of 0 is rejected here because new DateTime(0, 1, 1) in the Refresh and
                // Save paths would throw; DateTime only accepts years 1 to 9999.
                if (Entity.Anno == 0)
                {
                    messageList.Add(new MessageItem("Anno non valido", -1, nameof(AggiornaValoriIstatEntity.Anno), MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Metodo di elaborazione dell'Action
        /// </summary>
        /// <param name="actionName">Nome dell'azione (Bottone)</param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // The parameters come from the entity and are passed only to Refresh.
            // LeggiDatiContratti then adds the date bounds to this same collection.
            var parameters = mEntity.GetDataParameters(actionName);
            // An action name other than these two returns an empty ResultEntity with no data and
            // no messages.
            switch (actionName)
            {
                case "Refresh":
                    result.Data.Add(LeggiDatiContratti(parameters));
                    break;

                case "Save":
                    result.MessageList.AddRange(SalvataggioContrattiOrdini());
                    break;
            }
            return result;
        }

        protected MessageList SalvataggioContrattiOrdini()
        {
            // One DB object serves the whole run. It is opened and closed around each save, but
            // the reads before and between saves use it without an explicit Open.
            var db = DataDBFactory.DBCreate();
            MessageList message = new MessageList();
            // The bounds cover the whole calendar year. For Anno 2000 they run from 1 Jan 2000 to
            // 31 Dec 2000, and the same bounds filter both contract rows and order rows.
            DateTime minDate = new DateTime(Entity.Anno, 1, 1);
            DateTime maxDate = new DateTime(Entity.Anno, 12, 31);
            // Without valid ISTAT data for the year, the method stops before any contract is read
            // or changed.
            var parametriIstat = AlbeTorVendite.GetDatiIstat(AlbeTor, Entity.Anno);
            if(!parametriIstat.IsValid)
            {
                message.Add(new MessageItem("Non sono stati impostati i dati Istat per l'anno inserito", -1, MessageType.Error));
                return message;
            }

            var commandText = new StringBuilder();
            // The table name comes from the temp table built by Refresh. Only rows the user marked
            // with IsSelected = 1 are revalued.
            commandText.AppendFormat("SELECT * from {0} WHERE IsSelected = 1", Entity.TabellaDatiContratti.TableName);
            var results = db.ExecuteRead<List<TestaDatiContratti>>(commandText.ToString());
            if (results.Count == 0)
            {
                message.Add(new MessageItem("Non è stato selezionato alcun contratto", -1, MessageType.Error));
                return message;
            }
            foreach(var testa in results)
            {
                // A fresh Contratti engine is created for each contract. Its later
                // ExecuteCheckEntity and ExecuteUpdate calls act on the contract it has just read.
                var engine = CreateEngine<ContrattiEngine>("Contratti");
                var contratto = engine.ExecuteRead<ContrattiEntity>(testa.IdDoc);
                AliquotaIva aliquota = null;
                // rivalutato records that at least one row changed. salvato records that the
                // contract was committed, and it gates the order update further down.
                bool rivalutato = false;
                bool salvato = false;
                foreach(var riga in contratto.RigheContrattiCanoni)
                {
                    if (!riga.Disattivo)
                    {
                        //controllo se data iniziale è valorizzata o se la data inizio validità cade nell'anno scelto
                        if (DBHelper.IsNullDate(riga.DataInizioValidita) || (riga.DataInizioValidita >= minDate && riga.DataInizioValidita <= maxDate))
                        {
                            // Only the magnitude of the change is rounded. For example, 100 at
                            // +2.5 becomes 100 + Arrotonda(2.5) = 102.5, and 100 at -1.5 becomes
                            // 100 - Arrotonda(1.5) = 98.5. With a percentage of 0 the else branch
                            // subtracts 0.
                            if (parametriIstat.PercIstat > 0)
                            {
                                riga.ValoreUnitario += contratto.ValutaDocumento.Arrotonda(riga.ValoreUnitario * parametriIstat.PercIstat / 100);
                            }
                            else
                            {
                                riga.ValoreUnitario -= contratto.ValutaDocumento.Arrotonda(riga.ValoreUnitario * Math.Abs(parametriIstat.PercIstat) / 100);
                            }

                            // Each row's VAT rate is looked up so that CalcolaTotaliRiga can
                            // recompute the row totals from the new unit value.
                            aliquota = AlbeTorCommon.GetAliquotaIva(AlbeTor, riga.Iva);
                            contratto.CalcolaTotaliRiga(riga, contratto.CambioDocumentoEDI, contratto.NoScontoSuOmaggio, contratto.ValoreUnitarioIvato, contratto.TipoScontoListino, contratto.ScontoAValoreUnitario, aliquota);
                            // AnnoRivalutazione is stamped with the year. Refresh's
                            // AnnoRivalutazione < @Anno condition then excludes this contract from
                            // later refreshes for the same year.
                            contratto.AnnoRivalutazione = Entity.Anno;
                            rivalutato = true;
                        }
                    }
                }

                    contratto.WarningOff = false;
                    // The check runs for every selected contract, even one with no revalued rows,
                    // and all of its messages go into the returned list.
                    var check = engine.ExecuteCheckEntity();
                    message.AddRange(check);
                    // A contract is written only if something changed, the entity is validated and
                    // the check reported no errors. If not, its orders are skipped too.
                    if (rivalutato && contratto.IsValidated && !check.HasErrors)
                    {
                        try
                        {
                            // Any exception rolls back this contract's transaction and is
                            // rethrown, which ends the whole loop. Contracts committed in earlier
                            // iterations stay saved.
                            db.Open();
                            db.BeginTransaction();

                            engine.ExecuteUpdate(db);

                            db.CommitTransaction();
                            salvato = true;
                        }
                        catch (Exception e)
                        {
                            db.RollbackTransaction();
                            throw e;
                        }
                        finally
                        {
                            db.Close();
                        }
                    }

                //recupero gli ordini collegati
                var sqlOrd = new StringBuilder();
                // These parameters restrict the order query to this contract, to non-note rows and
                // to accrual start dates inside the chosen year.
                var param = new DataParameters();
                param.Add(new DataParameter("@DataInizio", DataType.Date, minDate));
                param.Add(new DataParameter("@DataFine", DataType.Date, maxDate));
                param.Add(new DataParameter("@IdDoc", DataType.Int, testa.IdDoc));
                param.Add(new DataParameter("@RigaNota", DataType.Int, TipoRigaDocumento.Nota));
                // The query selects orders tied to the contract that have a row in the year whose
                // first movement detail has an evasion record with Qta = 0 and Chiusa = 0.
                // DISTINCT makes each order appear once, however many rows match.
                sqlOrd.Append("SELECT DISTINCT T.Iddoc FROM ATTDocTeste T ");
                sqlOrd.Append("LEFT JOIN ATTDocRighe R ON R.IdDoc = T.Iddoc ");
                sqlOrd.Append("LEFT JOIN ATTDocDettaglioMovimentazione dm ON R.IdDoc = dm.IdDoc AND R.IdRiga = dm.IdRiga AND dm.NrDettaglio = 1 ");
                sqlOrd.Append("LEFT JOIN ATTDocDettaglioEvasione de ON dm.IdDoc = de.IdDoc AND dm.IdRiga = de.IdRiga AND dm.NrDettaglio = de.NrDettaglio AND dm.NrDettaglioMov = de.NrDettaglioMov ");
                sqlOrd.Append("WHERE T.IdDocContratto = @IdDoc AND R.TipoRiga <> @RigaNota ");
                sqlOrd.Append("AND R.DataInizioRateiRisconti >= @DataInizio AND R.DataInizioRateiRisconti <= @DataFine ");
                sqlOrd.Append("AND DE.Qta = 0 AND DE.Chiusa = 0");
                var resOrdini = db.ExecuteRead<List<IdDocOrdini>>(sqlOrd.ToString(), param);
                // The query runs for every contract, but its results are used only when the
                // contract was saved in this run.
                if (salvato && resOrdini.Count > 0)
                {
                    foreach(var record in resOrdini)
                    {
                        //modifico l'ordine
                        var engineOrdineCliente = CreateEngine<DocumentoVenditaEngine>("OrdiniCliente");
                        OrdineDaClienteEntity ordCli = engineOrdineCliente.ExecuteRead<OrdineDaClienteEntity>(record.IdDoc);
                        // Every non-note row with nothing delivered is revalued. The accrual date
                        // used to select the order is not checked again here.
                        foreach(var riga in ordCli.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.TipoRiga != TipoRigaDocumento.Nota && a.QuantitaEvasa == 0))
                        {
                            if (parametriIstat.PercIstat > 0)
                            {
                                riga.ValoreUnitario += ordCli.ValutaDocumento.Arrotonda(riga.ValoreUnitario * parametriIstat.PercIstat / 100);
                            }
                            else
                            {
                                riga.ValoreUnitario -= ordCli.ValutaDocumento.Arrotonda(riga.ValoreUnitario * Math.Abs(parametriIstat.PercIstat) / 100);
                            }
                            // Unlike the contract case, the order's row totals are recomputed with
                            // no explicit VAT rate.
                            ordCli.CalcolaTotaliRiga(riga);
                        }

                        ordCli.WarningOff = false;
                        var checkOrdine = engineOrdineCliente.ExecuteCheckEntity();
                        message.AddRange(checkOrdine);
                        // Each order is saved in its own transaction, with the same rollback and
                        // rethrow behaviour as the contract save.
                        if (ordCli.IsValidated && !checkOrdine.HasErrors)
                        {
                            try
                            {
                                db.Open();
                                db.BeginTransaction();

                                engineOrdineCliente.ExecuteUpdate(db);

                                db.CommitTransaction();
                            }
                            catch (Exception e)
                            {
                                db.RollbackTransaction();
                                throw e;
                            }
                            finally
                            {
                                db.Close();
                            }
                        }
                    }
                }
            }

            // The closing info message is added in every case that gets this far, even when check
            // errors stopped some documents from being saved.
            message.Add(new MessageItem("Aggiornamento valori Istat eseguito.", -1, MessageType.Info));
            return message;
        }

        /// <summary>
        /// Builds the temp table of candidate contracts for the screen. Its result is returned as
        /// data by the Refresh action, and Save reads it back later.
        /// </summary>
        protected TempTable LeggiDatiContratti(DataParameters parameters)
        {
            StringBuilder commandText = new StringBuilder();
            if (Entity.TabellaDatiContratti != null)
            {
                // The previous table is dropped before a new one is made, so that repeated
                // refreshes do not leave old tables behind.
                DropTempTable(Entity.TabellaDatiContratti);
            }
            DateTime minDate = new DateTime(Entity.Anno, 1, 1);
            DateTime maxDate = new DateTime(Entity.Anno, 12, 31);
            parameters.Add(new DataParameter("@DataInizio", DataType.Date, minDate));
            parameters.Add(new DataParameter("@DataFine", DataType.Date, maxDate));


            // A contract can have several qualifying fee rows, which would give duplicate rows
            // after the join. DISTINCT keeps one row per contract.
            commandText.Append("SELECT DISTINCT A.RagioneSociale, C.DataDecorrenza, C.NumeroContratto, C.Descrizione, Classecontratto = C.CodClasse, TipologiaContratto = C.CodTipologiaContratto, C.Iddoc");
            
            commandText.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            commandText.Append("FROM CRMContratti C ");
            commandText.Append("INNER JOIN CRMContrattiCanoni CC ");
            commandText.Append("ON CC.IdDoc = C.IdDoc ");
            commandText.Append("INNER JOIN STDAnagrafiche A ");
            commandText.Append("ON A.IdAnagrafica = C.IdAnagrafica ");
            commandText.Append("WHERE C.Disattivo = 0 ");
            // The contract must still be in force at year end. It has no cancellation date, or one
            // after 31 December, and no expiry date, or one on or after 31 December.
            commandText.Append("AND (isnull(C.DataDisdetta,'') = '' OR C.DataDisdetta > @DataFine) ");
            commandText.Append("AND (isnull(C.DataScadenza,'') = '' OR C.DataScadenza >= @DataFine) ");
            commandText.Append("AND CC.Disattivo = 0 ");
            // At least one active fee row must have an empty validity start or one inside the
            // year. This is the same rule Save applies row by row.
            commandText.Append("AND (isnull(CC.DataInizioValidita,'') = '' OR (CC.DataInizioValidita >= @DataInizio AND CC.DataInizioValidita <= @DataFine)) ");

            // The optional filters add only the SQL condition here. @TipologiaContratto,
            // @ClasseContratto and @Anno have to come from the parameters received from Action,
            // because this method adds only @DataInizio and @DataFine.
            if(!string.IsNullOrWhiteSpace(Entity.TipologiaContratto))
            {
                commandText.Append("AND C.CodTipologiaContratto = @TipologiaContratto ");
            }
            if(!string.IsNullOrWhiteSpace(Entity.ClasseContratto))
            {
                commandText.Append("AND C.CodClasse = @ClasseContratto ");
            }

            // Contracts already revalued for this year or a later one are left out.
            commandText.Append("AND C.AnnoRivalutazione < @Anno ");
            
            // The SELECT INTO placeholder is resolved by CreateTempTable, and the resulting table
            // is exposed under the name TabellaDatiContratti.
            return CreateTempTable<TestaDatiContratti>("TabellaDatiContratti", commandText.ToString(), parameters);
        }
        #endregion
    }

    /// <summary>
    /// Classe per la memorizzazione degli idDoc 
    /// </summary>
    public class IdDocOrdini : AbstractBindableEntity
    {
        /// <summary>
        /// IdDoc
        /// </summary>
        [Column(Name = "IdDoc")]
        public int IdDoc { get; set; }
    }
}
