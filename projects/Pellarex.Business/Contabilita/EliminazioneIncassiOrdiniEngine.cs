/*
 * Walks a wizard through the states Filtri, Selezione, Simulazione and ListaControllo to delete
 * definitive prima nota entries linked to orders and to rework the provisional entry of each
 * order. Refresh fills the Incassi master/detail temp tables from a stored procedure, and the
 * user's selection on them feeds PreparaEliminazione, which builds DaEliminare.
 * EseguiCancellazione reads DaEliminare row by row. In check mode it only validates each row.
 * Otherwise, for rows whose two entries validate, it has Contabilizza delete, save and update the
 * order in one transaction per row. Temp tables live on Entity between steps, and each step drops
 * its old copy before rebuilding it.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Every step works on temp tables referenced by the entity (Incassi, DaEliminare, Eliminate,
    /// EsitoNegativo), so the old table must be dropped before the reference is replaced.
    /// </summary>
    public class EliminazioneIncassiOrdiniEngine : WizardEngineBase
    {
        protected EliminazioneIncassiOrdiniEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of mEntity; the as-cast gives null if the wizard holds another entity type,
        /// and the members below dereference it without checks.
        /// </summary>
        protected EliminazioneIncassiOrdiniEntity Entity
        {
            get { return mEntity as EliminazioneIncassiOrdiniEntity; }
        }

        /// <summary>
        /// Only the Selezione state is checked, and only on SaveState or Confirm; other moves are
        /// not blocked here.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (mEntity.CurrentState == "Selezione")
            {
                if (operation == WizardOperation.SaveState || operation == WizardOperation.Confirm)
                {
                    ControllaSelezionati(messageList);
                }
            }
        }

        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Jumping to the end runs all remaining steps at once with real posting (listaControllo
        /// false), skipping the check-only pass.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            switch (mEntity.CurrentState)
            {
                // From Filtri every row found is selected without user input; an empty search only
                // yields a warning, so the run continues with an empty DaEliminare and returns
                // empty outcome tables.
                case "Filtri":
                    Refresh(result);
                    if (!result.MessageList.HasErrors)
                    {
                        SelezionaIncassi();

                        PreparaEliminazione(result, true);
                        // Replacing the result drops the Incassi table and messages added by
                        // Refresh, so only the outcome tables from EseguiCancellazione reach the
                        // caller.
                        result = new ResultEntity();

                        EseguiCancellazione(result, false);
                    }
                    break;
                case "Selezione":
                    // aggiornaEntita true stores DaEliminare on the entity, which
                    // EseguiCancellazione reads on the next line.
                    PreparaEliminazione(result, true);
                    EseguiCancellazione(result, false);
                    break;
                case "Simulazione":
                    EseguiCancellazione(result, false);
                    break;
                case "ListaControllo":
                    EseguiCancellazione(result, false);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Forward steps: Filtri loads Incassi, Selezione builds DaEliminare, Simulazione runs the
        /// check-only pass (listaControllo true), and ListaControllo runs the real deletion.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    Refresh(result);
                    break;
                case "Selezione":
                    // With false the new DaEliminare is only added to result.Data;
                    // Entity.DaEliminare is not reassigned here.
                    PreparaEliminazione(result, false);
                    break;
                case "Simulazione":
                    EseguiCancellazione(result, true);
                    break;
                case "ListaControllo":
                    EseguiCancellazione(result, false);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Going back rebuilds nothing; the temp tables already on the entity stay as they are.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        #region Privates

        private void ControllaSelezionati(MessageList messages)
        {
            DataDB db = DataDBFactory.DBCreate();
            // Counts rows whose IsSelected differs from the Unselected value, so any other value
            // counts as selected.
            string sql = string.Format("SELECT COUNT(*) FROM {0} WHERE IsSelected <> {1}", Entity.Incassi.Master.TableName, (int)TempTableColumnIsSelected.Unselected);

            int result = (int)db.ExecuteScalar(sql, (DataParameters)null);
            // Zero selected rows gives a warning, not an error.
            if (result == 0)
            {
                messages.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Drops outcome tables from a previous run; the null checks cover the first run, when none
        /// exist yet.
        /// </summary>
        private void CancellaTabelleTemporaneeEsiti()
        {
            if (Entity.Eliminate != null)
            {
                DropTempTable(Entity.Eliminate);
            }

            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }
        }

        /// <summary>
        /// SELECT INTO with WHERE 0 = 1 copies the column layout of COGPrimeNoteTeste into a new
        /// table with no rows, and TempTablePlaceHolder stands where the table name goes. The same
        /// statement shapes both the positive table and the negative master, so AggiornaEsito can
        /// insert into either.
        /// </summary>
        private string GetSqlEsito()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT DataRegistrazione, CodCausale, Riferimento, CodDivisa, TotDocumentoVB, Commento, IdDoc, IdPrimaNota, DataDocumento ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM COGPrimeNoteTeste ");
            sql.Append("WHERE 0 = 1 ");

            return sql.ToString();
        }

        private TempTable CreaTabellaTemporanea_EsitoPositivo()
        {
            return CreateTempTable<RigaTemporaneoDefinitiveDaEliminare>("Eliminate", GetSqlEsito());
        }

        /// <summary>
        /// The master keeps the entry columns and the slave keeps one message per row, linked by
        /// IdPrimaNota, so one entry can carry several messages; CAST(0 AS INT) only gives
        /// TipoErrore an int column type.
        /// </summary>
        private TempTable1N CreaTabelleTemporanee_EsitoNegativo()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT IdPrimaNota,  REPLICATE(100, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM COGPrimeNoteTeste ");
            sql.Append("WHERE 0 = 1 ");

            return CreateTempTable1N<RigaTemporaneoDefinitiveDaEliminare, EliminazionePrimeNoteRigaEsitoNegativo>("EsitoNegativo", GetSqlEsito(), sql.ToString(), new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));
        }

        /// <summary>
        /// Reads every row of Entity.DaEliminare, including the order dates and number that
        /// ModificaDati copies onto the provisional entry.
        /// </summary>
        private List<RigaTemporaneoDefinitiveDaEliminare> GetRigheSimulazione()
        {
            string sql = string.Format("SELECT DataRegistrazione, RagioneSociale, CodCausale, Riferimento, CodDivisa, TotDocumentoVB, Commento, IdDoc, IdPrimaNota, DataDocumento, DataRegOrdine, DataDocOrdine, DataCompOrdine, NumeroDocumentoOrdine FROM {0} ", Entity.DaEliminare.TableName);

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaTemporaneoDefinitiveDaEliminare>>(sql);
        }


        /// <summary>
        /// Inserts one outcome row from the entity's fields into the positive table or the negative
        /// master, which share columns through GetSqlEsito; it opens its own connection from the
        /// factory.
        /// </summary>
        private void AggiornaEsito(string tabellaEsito, PrimaNotaEntity entity)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("INSERT INTO {0} ", tabellaEsito);
            sql.Append("(DataRegistrazione, CodCausale, Riferimento, CodDivisa, TotDocumentoVB, Commento, IdDoc, IdPrimaNota, DataDocumento) ");
            sql.Append("VALUES (@dataRegistrazione, @codCausale, @riferimento, @codDivisa, @totDocumentoVB, @Commento, @idDoc, @idPrimaNota, @dataDocumento)");

            DataParameters pp = new DataParameters();
            pp.Add(new DataParameter("@dataRegistrazione", DataType.Date, entity.DataRegistrazione));
            pp.Add(new DataParameter("@codCausale", DataType.String, entity.CausaleContabile));
            pp.Add(new DataParameter("@riferimento", DataType.String, entity.Riferimento));
            pp.Add(new DataParameter("@codDivisa", DataType.String, entity.Divisa));
            pp.Add(new DataParameter("@totDocumentoVB", DataType.Decimal, entity.TotaleDocumentoVB));
            pp.Add(new DataParameter("@commento", DataType.String, entity.Commento));
            pp.Add(new DataParameter("@idDoc", DataType.Int, entity.IdDocumento));
            pp.Add(new DataParameter("@idPrimaNota", DataType.Int, entity.IdPrimaNota));
            pp.Add(new DataParameter("@dataDocumento", DataType.Date, entity.DataDocumento));

            DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), pp);
        }

        /// <summary>
        /// Adds one message row to the negative slave, keyed by the entry's IdPrimaNota so it joins
        /// back to the master row written by AggiornaEsito.
        /// </summary>
        private void AggiornaEsitoNegativoSlave(string tabellaEsitoNegativoSlave, int idPrimaNota, string messaggio, MessageType tipoErrore)
        {
            StringBuilder sql = new StringBuilder();
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} (IdPrimaNota, Messaggio, TipoErrore) ", tabellaEsitoNegativoSlave);
            sql.Append("VALUES (@idPrimaNota, @messaggio, @TipoErrore) ");

            DataParameters pp = new DataParameters();
            pp.Add(new DataParameter("@messaggio", DataType.String, messaggio));
            pp.Add(new DataParameter("@idPrimaNota", DataType.String, idPrimaNota));
            pp.Add(new DataParameter("@TipoErrore", DataType.Int, tipoErrore));

            DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), pp);
        }


        /// <summary>
        /// With listaControllo true, entries are read, changed in memory and validated, and results
        /// go only to the outcome tables. Those tables are recreated empty on every call, so they
        /// reflect this run alone.
        /// </summary>
        private void EseguiCancellazione(ResultEntity result, bool listaControllo)
        {
            CancellaTabelleTemporaneeEsiti();

            TempTable esitoPositivo = CreaTabellaTemporanea_EsitoPositivo();
            TempTable1N esitoNegativo = CreaTabelleTemporanee_EsitoNegativo();

            List<RigaTemporaneoDefinitiveDaEliminare> righeSimulazione = GetRigheSimulazione();

            // With zero rows the loop is skipped, but the empty outcome tables are still refreshed
            // and returned.
            if (righeSimulazione.Count > 0)
            {
                foreach (RigaTemporaneoDefinitiveDaEliminare row in righeSimulazione)
                {
                    // Prima nota definitiva da cancellare
                    PrimaNotaEngine pnEngineCancellare = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                    // The definitive entry of the row is read through the engine for definitive
                    // entries, by the row's IdPrimaNota.
                    PrimaNotaEntity pnEntityCancellare = pnEngineCancellare.ExecuteRead<PrimaNotaEntity>(row.IdPrimaNota, false);

                    // In check mode warnings are always raised; in the real run they are switched
                    // off unless Entity.WarningBloccanti is set, so warnings can stop posting only
                    // when that flag is on.
                    if (listaControllo)
                        pnEntityCancellare.WarningOff = false;
                    else
                        pnEntityCancellare.WarningOff = !Entity.WarningBloccanti;

                    MessageList msg = new MessageList();

                    // Marking the entry Deleted before ExecuteCheckEntity makes the check validate
                    // a deletion, not the entry as stored.
                    pnEntityCancellare.EntityState = CardEntityState.Deleted;
                    msg = pnEngineCancellare.ExecuteCheckEntity();

                    // Prima nota provvisoria da ricreare
                    int idPrimaNota = GetIdPrimaNotaCollegataOrdine(row.IdDoc);

                    // The provisional entry is the COGPrimeNoteTeste row with the order's IdDoc,
                    // read through the engine for provisional entries.
                    PrimaNotaEngine pnEngineModificare = CreateEngine<PrimaNotaEngine>("PrimeNoteContabiliProvv");
                    PrimaNotaEntity pnEntityModificare = pnEngineModificare.ExecuteRead<PrimaNotaEntity>(idPrimaNota, false);

                    if (listaControllo)
                        pnEntityModificare.WarningOff = false;
                    else
                        pnEntityModificare.WarningOff = !Entity.WarningBloccanti;

                    // The changes are applied before the check, so validation sees the order dates
                    // and the new numbering.
                    ModificaDati(pnEntityModificare, row);
                    MessageList msgModifica = new MessageList();
                    msgModifica = pnEngineModificare.ExecuteCheckEntity();

                    // A row is positive only if both entries validate; if either fails, the
                    // messages of both go to the negative tables.
                    if (listaControllo)
                    {
                        if (pnEntityCancellare.IsValidated && pnEntityModificare.IsValidated)
                        {
                            AggiornaEsito(esitoPositivo.TableName, pnEntityCancellare);
                        }
                        else
                        {
                            AggiornaEsitoNegativo(esitoNegativo, pnEntityCancellare, msg, pnEntityModificare, msgModifica);
                        }
                    }
                    else
                    {
                        if (pnEntityCancellare.IsValidated && pnEntityModificare.IsValidated)
                        {
                            // Real posting is done one row at a time, each row in its own
                            // transaction.
                            Contabilizza(pnEngineCancellare, pnEntityCancellare, pnEngineModificare, pnEntityModificare, esitoPositivo);
                        }
                        else
                        {
                            AggiornaEsitoNegativo(esitoNegativo, pnEntityCancellare, msg, pnEntityModificare, msgModifica);
                        }
                    }
                }
            }

            RefreshEsito(result, esitoPositivo, esitoNegativo);
        }


        /// <summary>
        /// An entry gets a master row only when its check returned messages, so an entry that
        /// failed with no messages leaves no negative row. Example: mes has 2 items and mesModifica
        /// 0, giving one master row for the definitive entry and two slave rows with its
        /// IdPrimaNota.
        /// </summary>
        private void AggiornaEsitoNegativo(TempTable1N esitoNegativo, PrimaNotaEntity pnEntityCancellare, MessageList mes, PrimaNotaEntity pnEntityModificare, MessageList mesModifica)
        {
            if (mes.Count > 0)
            {
                AggiornaEsito(esitoNegativo.Master.TableName, pnEntityCancellare);

                for (int i = 0; i < mes.Count; i++)
                {
                    AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, pnEntityCancellare.IdPrimaNota, mes[i].Text, mes[i].Type);
                }
            }

            if (mesModifica.Count > 0)
            {
                AggiornaEsito(esitoNegativo.Master.TableName, pnEntityModificare);

                for (int i = 0; i < mesModifica.Count; i++)
                {
                    AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, pnEntityModificare.IdPrimaNota, mesModifica[i].Text, mesModifica[i].Type);
                }
            }
        }

        /// <summary>
        /// Deletion, save and order update run on one opened connection inside one transaction, so
        /// a failure in any of them rolls back all three for this row.
        /// </summary>
        private void Contabilizza(PrimaNotaEngine pnEngineCancellare, PrimaNotaEntity pnEntityCancellare, PrimaNotaEngine pnEngineModificare, PrimaNotaEntity pnEntityModificare, TempTable esitoPositivo)
        {
            DataDB db = DataDBFactory.DBCreate();

            try
            {
                db.Open();
                db.BeginTransaction();

                // cancello la prima nota definitiva
                pnEngineCancellare.ExecuteUpdate(db);

                // salvo la prima nota provvisoria modificata
                SalvaPrimaNota(pnEngineModificare, pnEntityModificare, db);

                // aggiorna dati tabella ATTDocTeste
                AggiornaDatiOrdine(db, pnEntityModificare.IdDocumentoCollegato);

                // AggiornaEsito writes through its own factory connection rather than through db.
                AggiornaEsito(esitoPositivo.TableName, pnEntityCancellare);
                db.CommitTransaction();
            }
            catch
            {
                // After rollback the exception is rethrown, so EseguiCancellazione stops at this
                // row while rows posted before it stay committed.
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                // Close runs on both success and failure.
                db.Close();
            }
        }

        /// <summary>
        /// Puts the linked order back to awaiting advance payment and clears its payment date, on
        /// the caller's transactional connection.
        /// </summary>
        private void AggiornaDatiOrdine(DataDB db, int idDocCollegato)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE ATTDocTeste ");
            sql.Append("SET SituazionePagOrdine = @InAttesa, DataPagOrdine = null ");
            sql.Append("WHERE IdDoc = @IdDocCollegato ");

            DataParameters pp = new DataParameters();
            pp.Add(new DataParameter("@InAttesa", DataType.Int, TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato));
            pp.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocCollegato));

            db.ExecuteCommand(sql.ToString(), pp);
        }

        /// <summary>
        /// Saves the entry on the transactional connection, then passes its NumeroDocumento to the
        /// numbering of definitive entries for the sales VAT register of its sezionale on its
        /// registration date, so both commit or roll back together.
        /// </summary>
        private void SalvaPrimaNota(PrimaNotaEngine pnEngine, PrimaNotaEntity pnEntity, DataDB db)
        {
            pnEngine.ExecuteUpdate(db);
            NumerazioneDocumentoDataLayer numDAL = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            numDAL.SetProssimoNumero(db, TipologiaDocumento.PrimaNotaDefinitiva, TipoFamigliaDocumento.TipoRegistroIVA, pnEntity.DataRegistrazione, TipoRegistro.Vendite, pnEntity.SezionaleIva, pnEntity.NumeroDocumento);
        }

        /// <summary>
        /// Turns the entry into a provisional one dated like the order. Registration, competence
        /// and document dates and the number come from the DaEliminare row, and each fiscal year is
        /// looked up again from its new date. Schedule notes and row Partita become "Da Assegnare".
        /// </summary>
        private void ModificaDati(PrimaNotaEntity pnEntityModificare, RigaTemporaneoDefinitiveDaEliminare row)
        {
            pnEntityModificare.EntityState = CardEntityState.Modified;
            pnEntityModificare.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Provvisoria;
            pnEntityModificare.DataRegistrazione = row.DataRegOrdine;
            pnEntityModificare.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, pnEntityModificare.DataRegistrazione));
            pnEntityModificare.DataCompetenzaContabile = row.DataCompOrdine;
            pnEntityModificare.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, pnEntityModificare.DataCompetenzaContabile));
            pnEntityModificare.DataDocumento = row.DataDocOrdine;
            pnEntityModificare.NumeroDocumento = row.NumeroDocumentoOrdine;
            foreach (Scadenziario.RigaScadenza scadenza in pnEntityModificare.ScadenzeApertura)
                scadenza.Annotazioni = "Da Assegnare";

            NumerazioneDocumentoDataLayer numDAL = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");

            // Numbering is fetched for the order's registration date and the entry's sezionale;
            // its UltimoNumero becomes Protocollo and its Riferimento replaces the entry's.
            NumerazioneDocumento num = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.PrimaNotaDefinitiva, row.DataRegOrdine, TipoFamigliaDocumento.TipoRegistroIVA, TipoRegistro.Vendite, pnEntityModificare.SezionaleIva, pnEntityModificare.NumeroDocumento, pnEntityModificare.Protocollo, false);
            pnEntityModificare.SetNumerazioneDocumento(num);
            pnEntityModificare.Protocollo = num.UltimoNumero;
            pnEntityModificare.Riferimento = num.Riferimento;
            foreach (PrimaNotaRigaContabileBase rigaContabile in pnEntityModificare.GetRigheContabili())
            {
                rigaContabile.Partita = "Da Assegnare";
            }

            // Analytic movements are touched only when the Analitica module is licensed and the
            // entry has them; the null checks come after the licence check.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && pnEntityModificare.GetMovimentiAnaliticiCDC() != null)
            {
                foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testamov1 in pnEntityModificare.GetMovimentiAnaliticiCDC().Master)
                {
                    testamov1.TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva;
                }
            }
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && pnEntityModificare.GetMovimentoAnaliticoCom() != null)
            {
                pnEntityModificare.GetMovimentoAnaliticoCom().Testa.TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva;
            }
        }


        /// <summary>
        /// Returns the IdPrimaNota of the COGPrimeNoteTeste row with the given IdDoc, through
        /// ExecuteScalar&lt;int&gt;.
        /// </summary>
        private int GetIdPrimaNotaCollegataOrdine(int idDoc)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select IdPrimaNota from COGPrimeNoteTeste where IdDoc = @idDoc");

            return DataDBFactory.DBCreate().ExecuteScalar<int>(sql.ToString(), new DataParameter("@idDoc", DataType.Int, idDoc));
        }


        /// <summary>
        /// Reloads both outcome tables, returns them to the caller and keeps them on the entity,
        /// where the next EseguiCancellazione drops them through CancellaTabelleTemporaneeEsiti.
        /// </summary>
        private void RefreshEsito(ResultEntity result, TempTable esitoPositivo, TempTable1N esitoNegativo)
        {

            Refresh(esitoPositivo);
            Refresh(esitoNegativo);

            result.Data.Add(esitoPositivo);
            result.Data.Add(esitoNegativo);

            Entity.EsitoNegativo = esitoNegativo;
            Entity.Eliminate = esitoPositivo;
        }

        /// <summary>
        /// Builds DaEliminare from the selected Incassi master rows joined with the detail on
        /// IdDoc; the order's dates and number come from the detail as the ...Ordine columns. With
        /// the inner join a master row without detail is left out, and one with several detail rows
        /// gives one row for each.
        /// </summary>
        private void PreparaEliminazione(ResultEntity result, bool aggiornaEntita)
        {
            if (Entity.DaEliminare != null)
            {
                DropTempTable(Entity.DaEliminare);
            }

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT M.DataRegistrazione, RagioneSociale, CodCausale, Riferimento, CodDivisa, TotDocumentoVB, Commento, M.IdDoc, IdPrimaNota, M.DataDocumento, S.DataRegistrazione as DataRegOrdine, ");
            sql.Append("S.DataDocumento as DataDocOrdine, S.DataCompetenza as DataCompOrdine, S.NumeroDocumento as NumeroDocumentoOrdine ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.AppendFormat("FROM {0} M ", Entity.Incassi.Master.TableName);
            sql.AppendFormat("INNER JOIN {0} S ON  M.IdDoc = S.IdDoc ", Entity.Incassi.Slave.TableName);
            sql.AppendFormat("WHERE M.IsSelected <> {0} ", (int)TempTableColumnIsSelected.Unselected);

            TempTable daEliminare = CreateTempTable<RigaTemporaneoDefinitiveDaEliminare>("DaEliminare", sql.ToString());
            List<RigaTemporaneoDefinitiveDaEliminare> test = db.ExecuteRead<List<RigaTemporaneoDefinitiveDaEliminare>>("SELECT * FROM " + daEliminare.TableName);

            // aggiornaEntita chooses where the table goes: onto the entity, as ToLastState needs
            // before EseguiCancellazione, or into result.Data.
            if (aggiornaEntita)
            {
                Entity.DaEliminare = daEliminare;
            }
            else
            {
                result.Data.Add(daEliminare);
            }
        }

        /// <summary>
        /// Rebuilds Incassi from the stored procedure COGEliminazioneProvvisorieOrdini, filtered by
        /// the date range and IdPrimaNota, with master and detail related by IdDoc.
        /// </summary>
        private void Refresh(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();

            if (Entity.Incassi != null)
            {
                DropTempTable(Entity.Incassi.Master);
                DropTempTable(Entity.Incassi.Slave);
            }

            DataParameters pp = new DataParameters();
            pp.Add(new DataParameter("@DataDal", DataType.Date, Entity.DataRegistrazioneDal));
            pp.Add(new DataParameter("@DataAl",DataType.Date, Entity.DataRegistrazioneAl));
            pp.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));

            TempTable1N righeEliminate = CreateTempTable1NSP<RigaTemporaneoDefinitiveDaEliminare, RigaTemporaneoOrdiniDaRiaprire>("Incassi", "COGEliminazioneProvvisorieOrdini", pp, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "DataRegistrazione","DataRegistrazione");
            result.Data.Add(righeEliminate);

            // Stored before the empty check, so later steps and CheckEntity use the new table even
            // when it has no rows.
            Entity.Incassi = righeEliminate;

            // No rows gives a warning, not an error; ToLastState checks only HasErrors, so it goes
            // on.
            if (righeEliminate.Master.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Sets IsSelected = 1 on every Incassi master row, with no filter; only ToLastState calls
        /// it, from Filtri.
        /// </summary>
        private void SelezionaIncassi()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("UPDATE {0} ", Entity.Incassi.Master.TableName);
            sql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.Incassi.Master.TableName);
            db.ExecuteCommand(sql.ToString());
        }


        #endregion
    }
}
