/*
 * Builds the data for a modal window that picks open bill-of-exchange instalments and adds them to
 * a distinta, working on server-side temporary tables. Read prepares an empty two-level table of
 * existing distinta rows (grouped master rows linked to detail slave rows through the Ordinamento
 * key). Action then serves three requests that share those tables through Entity. Refresh fills a
 * second table, Righe, with candidate instalments. ChiusuraAutomatica pre-selects Righe rows up to
 * an amount. Ok merges the selected Righe rows into the master and slave tables and rebuilds their
 * Ordinamento keys.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Modal engine whose state lives in mEntity, read through Entity, and in the temp tables whose
    /// names that entity holds; the Ok step expects Read and a Refresh to have run first so that
    /// RigheDistintaEsistenti and Righe exist.
    /// </summary>
    public class ImportaScadenzeEffettiEngine : ModalEngineBase
    {
        /// <summary>
        /// Protected, so instances come only from derived types or from the framework; itemName is
        /// handed unchanged to ModalEngineBase.
        /// </summary>
        protected ImportaScadenzeEffettiEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of mEntity; the as cast yields null if the base Read produced a different
        /// entity type, and every method below then fails on the first member access.
        /// </summary>
        protected ImportaScadenzeEffettiEntity Entity => mEntity as ImportaScadenzeEffettiEntity;

        /// <summary>
        /// Builds the master/detail tables only when the entity does not already carry them, so
        /// tables handed over by the caller keep their rows and their temp table names.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // A non-null RigheDistintaEsistenti means the tables already exist and are reused as
            // they are.
            if (Entity.RigheDistintaEsistenti == null)
            {
                var dataParameters = new DataParameters();
                // Both branches build the same pair of tables and differ only in the IdDistinta
                // value passed; because both SELECTs end in WHERE 0 = 1, the tables start empty
                // either way.
                if (Entity.IdDistinta != 0)
                {
                    dataParameters.Add(new DataParameter("IdDistinta", DataType.Int, Entity.IdDistinta));
                    // The PropertyRelation on Ordinamento is what ties each slave row to its
                    // master row, so the Ordinamento text must be computed the same way on both
                    // levels (see SistemaCampoOrdinamentoMaster and SistemaCampoOrdinamentoSlave).
                    Entity.RigheDistintaEsistenti = CreateTempTable1N<RigaScadenzaEffettiRaggruppata, RigaScadenzaEffettiDettagliata>("RigheScadenzeMS",
                                                                                                                                                                                                GetSqlReadLetturaRaggruppate(), dataParameters,
                                                                                                                                                                                                GetSqlReadLetturaDettaglio(), dataParameters,
                                                                                                                                                                                                new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));
                }
                else
                {
                    dataParameters.Add(new DataParameter("IdDistinta", DataType.Int, -1)); // Effettuo la lettura simulata
                    Entity.RigheDistintaEsistenti = CreateTempTable1N<RigaScadenzaEffettiRaggruppata, RigaScadenzaEffettiDettagliata>("RigheScadenzeMS",
                                                                                                                                                                                                GetSqlReadLetturaRaggruppate(), dataParameters,
                                                                                                                                                                                                GetSqlReadLetturaDettaglio(), dataParameters,
                                                                                                                                                                                                new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));
                }
            }

            // The limit is reloaded from the company parameters on every Read;
            // EseguiChiusuraAutomatica uses it to cap how many instalments a distinta may hold.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.MaxNrScadenzeDistinta = parametriAzienda.MaxNrScadenzeDistinta;

            return Entity;
        }

        /// <summary>
        /// Returns a SELECT INTO that only defines the schema of the grouped (master) table; WHERE
        /// 0 = 1 matches no row, so the result is an empty table with these columns and types.
        /// </summary>
        private string GetSqlReadLetturaRaggruppate()
        {
            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT COGScadenze.IdAnagrafica, COGScadenze.DataScadenza, dbo.STDAnagrafiche.RagioneSociale, CogScadenze.StatoEffetto,   ");
            sqlQuery.Append("COGScadenze.IdBancaCliente, STDBancheClienti.Descrizione as DescrizioneBancaCliente, STDBancheClienti.Abi, STDBancheClienti.Cab, ");
            // SaldoVB is cast to decimal(19,8) so the column gets that type even though no row is
            // read; the sums added later by AggiornaSaldoRigheEsistenti and
            // AggiungiRigheNuoveMaster land in it.
            sqlQuery.Append("CAST(0 AS decimal(19,8)) AS SaldoVB, ");
            sqlQuery.Append("COGScadenze.IdDistinta,  COGPrimeNoteRCont.CodConto, ");
            // Ordinamento joins IdAnagrafica, DataScadenza, StatoEffetto, IdBancaCliente,
            // IdDistinta and CodConto with '|'; for instance 15, a date d, 0, 3, 7 and C1 give
            // 15|d|0|3|7|C1. Under SQL Server's default null concatenation, one NULL part makes
            // the whole key NULL.
            sqlQuery.Append("cast(COGScadenze.IdAnagrafica as varchar(10)) + '|' + cast(COGScadenze.DataScadenza  as varchar(10)) + '|' + ");
            sqlQuery.Append("cast(COGScadenze.StatoEffetto as varchar(10)) + '|' + cast(COGScadenze.IdBancaCliente as varchar(10)) + '|' + ");
            sqlQuery.Append("cast(COGScadenze.IdDistinta as varchar(10)) + '|' +  COGPrimeNoteRCont.CodConto AS Ordinamento, ");
            sqlQuery.Append("STDAnagraficaClienti.Infragruppo as SoggettoInfragruppo ");
            // The table name is left as TempTablePlaceHolder for the temp table helper to fill in.
            sqlQuery.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlQuery.Append("FROM COGScadenze ");
            sqlQuery.Append("INNER JOIN STDAnagrafiche ON COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sqlQuery.Append("INNER JOIN COGPrimeNoteRCont On COGScadenze.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
            sqlQuery.Append("LEFT JOIN STDAnagraficaClienti ON COGScadenze.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            sqlQuery.Append("LEFT JOIN STDBancheClienti ON (COGScadenze.IdAnagrafica = STDBancheClienti.IdAnagrafica AND COGScadenze.IdBancaCliente = STDBancheClienti.IdBanca) ");
            sqlQuery.Append("WHERE 0 = 1 ");
            return sqlQuery.ToString();
        }

        /// <summary>
        /// Returns the schema-only SELECT INTO for the detail (slave) table, one row per
        /// instalment; like the master query it matches nothing and only fixes the column set.
        /// </summary>
        private string GetSqlReadLetturaDettaglio()
        {
            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT Ape.DataScadenza, Ape.Partita, Ape.IdScadenza, Ape.NrRata, ");
            sqlQuery.Append("CAST(0 AS decimal(19,8)) As SaldoVB, ");
            sqlQuery.Append("Ape.NumeroDocumento, Ape.DataDoc, ");
            sqlQuery.Append("Ape.IdTipologiaPagamento, dbo.STDTipologiePagamento.Descrizione AS Pagamento, Ape.Annotazioni, STDBancheDitta.Descrizione AS BancaDitta, ");
            sqlQuery.Append("Ape.IdBancaCliente, STDBancheClienti.Descrizione as BancaCliente, STDBancheClienti.Abi, STDBancheClienti.Cab, Ape.IdAnagrafica, ape.IdDistinta, COGPrimeNoteRCont.CodConto, ");
            sqlQuery.Append("Ape.IdDoc, PN.TipoRegIva, ");
            // Same key layout as the master Ordinamento, so a detail row and its group share the
            // same text; StatoEffetto takes part only in the key, not as a column of this table.
            sqlQuery.Append("cast(Ape.IdAnagrafica as varchar(10)) + '|' + cast(Ape.DataScadenza as varchar(10)) + '|' + ");
            sqlQuery.Append("cast(Ape.StatoEffetto as varchar(10)) + '|' + cast(Ape.IdBancaCliente as varchar(10)) + '|' + ");
            sqlQuery.Append("cast(Ape.IdDistinta as varchar(10)) + '|' + COGPrimeNoteRCont.CodConto AS Ordinamento ");
            sqlQuery.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlQuery.Append("FROM COGScadenze AS Ape ");
            sqlQuery.Append("INNER JOIN COGPrimeNoteRCont On Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
            sqlQuery.Append("LEFT OUTER JOIN STDTipologiePagamento ON Ape.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
            sqlQuery.Append("LEFT OUTER JOIN STDBancheDitta ON Ape.IdBancaDitta = STDBancheDitta.IdBanca ");
            sqlQuery.Append("LEFT OUTER JOIN STDBancheClienti ON (Ape.IdAnagrafica = STDBancheClienti.IdAnagrafica AND Ape.IdBancaCliente = STDBancheClienti.IdBanca) ");
            sqlQuery.Append("LEFT OUTER JOIN COGPrimeNoteTeste AS PN ON Ape.IdDoc = PN.IdPrimaNota ");
            sqlQuery.Append("WHERE 0=1");
            return sqlQuery.ToString();
        }

        /// <summary>
        /// Copies the selection filters, the current distinta id, its totals and the existing temp
        /// tables from the parameter entity; NrScadenzeSelezioneDistinta starts from the same
        /// NrScadenzeDistinta value, so the running count begins at the number already in the
        /// distinta.
        /// </summary>
        private void FillEntityFromParam(GenericParamEntity param)
        {
            // If param is not an ImportaScadenzeEffettiParamEntity, paramEC is null and the next
            // line throws NullReferenceException.
            var paramEC = param as ImportaScadenzeEffettiParamEntity;

            Entity.DallaDataScadenza = paramEC.DallaDataScadenza;
            Entity.AllaDataScadenza = paramEC.AllaDataScadenza;
            Entity.Divisa = paramEC.Divisa;
            Entity.IdDistinta = paramEC.IdDistinta;
            Entity.NrScadenzeDistinta = paramEC.NrScadenzeDistinta;
            Entity.NrScadenzeSelezioneDistinta = paramEC.NrScadenzeDistinta;
            Entity.RigheDistintaEsistenti = paramEC.RigheDistintaEsistenti;
            Entity.TipologiaPagamento = paramEC.TipologiaPagamento;
            Entity.TotaleDistinta = paramEC.TotaleDistinta;
            Entity.TotaleSelezioneDistinta = paramEC.TotaleSelezioneDistinta;
            Entity.GestisciPrimeNoteInfragruppo = paramEC.GestisciPrimeNoteInfragruppo;
            Entity.Accorpata = paramEC.DistintaAccorpata;
            Entity.TipoIncasso = paramEC.TipoIncasso;
        }

        /// <summary>
        /// Dispatches the three modal commands by exact, case-sensitive name; any other name is
        /// passed to the base class and a new empty ResultEntity is returned in place of whatever
        /// the base produced.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "Refresh":
                    return RefreshGriglia(actionName);
                case "ChiusuraAutomatica":
                    // The cast is on the typed Entity itself, so the automatic closing works on
                    // the same tables the grid shows.
                    return EseguiChiusuraAutomatica((ImportaScadenzeEffettiEntity)Entity);
                case "Ok":
                    return CreaResultConfermaImportazione();
                default:
                    base.Action(actionName);
                    return new ResultEntity();
            }
        }

        /// <summary>
        /// Rebuilds the candidate grid from scratch on each refresh: drops the previous Righe
        /// table, fills a new one with open instalments that match the filters, adds back detail
        /// rows removed from the distinta, then counts the result to decide whether to warn.
        /// </summary>
        private ResultEntity RefreshGriglia(string actionName)
        {
            // Dropping first keeps one Righe table per session; on the first refresh Righe is
            // still null and nothing is dropped.
            if (Entity.Righe != null)
                DropTempTable(Entity.Righe);

            // The grid query reads @daData, @aData, @idTipologia, @idAnagrafica, @idBancaDitta,
            // @partita, @abi, @cab, @TipoIncasso and @Divisa, so the parameters built here must
            // carry those names.
            var dataParameters = Entity.GetDataParameters(actionName);
            Entity.Righe = CreateTempTable<RigaScadenzaEffettiDettagliata>("Righe",
                                                                              GetSqlRefreshGriglia(Entity.RigheDistintaEsistenti.Slave.TableName, Entity.IdDistinta)
                                                                              , dataParameters);

            // Must run after the grid is created: the grid query leaves out every instalment
            // present in the slave table, deleted ones included, so rows removed from the distinta
            // would otherwise never reappear.
            AggiungiRigheDettaglioCancellate(Entity.Righe.TableName, Entity.RigheDistintaEsistenti.Slave.TableName);

            Refresh(Entity.Righe);

            var resultAction = new ResultEntity();
            resultAction.Data.Add(Entity.Righe);

            var dataBase = DataDBFactory.DBCreate();
            var numRighe = dataBase.ExecuteScalar("Select count(*) from " + Entity.Righe.TableName);

            // ExecuteScalar can return DBNull, which is checked before Convert.ToInt32; both that
            // and a count of 0 produce the same warning, while the empty grid is still returned.
            if (numRighe == DBNull.Value || Convert.ToInt32(numRighe) == 0)
            {
                resultAction.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
            }

            return resultAction;
        }

        /// <summary>
        /// Handles select-all and deselect-all on the grid: selecting reports the sum of SaldoVB
        /// and the row count of the whole table, not just the visible page; deselecting reports 0
        /// and 0.
        /// </summary>
        protected override ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N)
        {
            decimal totaleSelezione = 0;
            int nrScadenzeSelezionate = 0;
            if (selected)
            {
                var dataBase = DataDBFactory.DBCreate();
                var query = new StringBuilder();
                // Every row of the table counts here whatever its current IsSelected value,
                // because select-all is about to mark all of them.
                query.AppendFormat("SELECT SUM(SaldoVB) from {0}", pagedData1N.TableName);
                totaleSelezione = dataBase.ExecuteScalar<decimal>(query.ToString());

                query.Clear();
                query.AppendFormat("SELECT Count(*) from {0}", pagedData1N.TableName);
                nrScadenzeSelezionate = dataBase.ExecuteScalar<int>(query.ToString());
            }
            else
            {
                // totaleSelezione is already 0 from its declaration, so deselecting returns both
                // figures as zero.
                nrScadenzeSelezionate = 0;
            }

            var result = new ResultEntity();
            result.Data.Add("TotaleSelezione", totaleSelezione);
            result.Data.Add("NrScadenzeSelezionate", nrScadenzeSelezionate);
            return result;
        }

        /// <summary>
        /// Confirms the import: checks that at least one grid row is selected, updates the
        /// selection totals, then merges the selected rows into the existing distinta tables and
        /// returns them with the new counters. The step order matters (see the merge calls below).
        /// </summary>
        private ResultEntity CreaResultConfermaImportazione()
        {
            var db = DataDBFactory.DBCreate();
            var resultThisAction = new ResultEntity();
            // On failure the result carries the message and no table is touched.
            if (!ControlliOk(resultThisAction))
                return resultThisAction;

            // Any state other than Unselected counts as selected. ISNULL gives 0 when no row qualifies.
            var totaleSelezione = db.ExecuteScalar<decimal>(string.Format(@"SELECT ISNULL(SUM(SaldoVB),0) FROM {0} WHERE {0}.IsSelected <> {1}"
                                                                                                          , Entity.Righe.TableName, (short)TempTableColumnIsSelected.Unselected)
                                                                                                          , (DataParameters)null);
            Entity.TotaleSelezione = totaleSelezione;
            // Example: a distinta already totalling 1000 with 250 selected now gives
            // TotaleSelezioneDistinta 1250.
            Entity.TotaleSelezioneDistinta = Entity.TotaleDistinta + Entity.TotaleSelezione;
            var nrScadenzeSelezionate = db.ExecuteScalar<int>(string.Format(@"SELECT COUNT(*) FROM {0}  WHERE {0}.IsSelected <> {1}"
                                                                                                              , Entity.Righe.TableName, (short)TempTableColumnIsSelected.Unselected)
                                                                                                              , (DataParameters)null);
            // NrScadenzeSelezionate is the count already in the distinta plus the newly selected
            // rows; e.g. 8 existing and 3 selected give 11.
            Entity.NrScadenzeSelezionate = Entity.NrScadenzeDistinta + nrScadenzeSelezionate;

            // Existing master groups are updated before new ones are inserted; the update adds the
            // selected sums to every matching master row, so running it after the insert would
            // count the new groups' amounts twice.
            AggiornaSaldoRigheEsistenti();
            // Inserts the master groups that had no match; must follow the update above and
            // precede the slave insert so that each new detail row has a group to belong to.
            AggiungiRigheNuoveMaster(db);
            AggiungiRigheNuoveSlave(db);
            // The inserts write an empty Ordinamento, so both keys are rebuilt afterwards; the
            // master/slave relation on Ordinamento only works once both levels have been
            // recomputed.
            SistemaCampoOrdinamentoMaster(db);
            SistemaCampoOrdinamentoSlave(db);
            Refresh(Entity.RigheDistintaEsistenti);
            resultThisAction.Data.Add(Entity.RigheDistintaEsistenti);
            resultThisAction.Data.Add("TotaleSelezioneDistinta", Entity.TotaleSelezioneDistinta);
            resultThisAction.Data.Add("NrScadenzeSelezionate", Entity.NrScadenzeSelezionate);
            // NrScadenzeRaggruppate is the number of master groups after the merge.
            resultThisAction.Data.Add("NrScadenzeRaggruppate", CountEffetti(db));          
            // With an accorpata distinta one effect is issued per group, so the group count is
            // used; otherwise each selected instalment counts as one effect.
            resultThisAction.Data.Add("NumeroEffetti", Entity.Accorpata ? CountEffetti(db) : Entity.NrScadenzeSelezionate);
            return resultThisAction;
        }

        /// <summary>
        /// Counts the rows of the master table, that is the number of groups in the distinta after
        /// the merge.
        /// </summary>
        private int CountEffetti(DataDB db)
        {
            var query = new StringBuilder();
            query.Clear();
            query.AppendFormat("SELECT COUNT(*)");
            query.AppendFormat("FROM {0}", Entity.RigheDistintaEsistenti.Master.TableName);
            return db.ExecuteScalar<int>(query.ToString());
        }

        /// <summary>
        /// Rebuilds Ordinamento on every slave row with the same layout as the master key, so the
        /// two levels match again after new rows came in with an empty key.
        /// </summary>
        private void SistemaCampoOrdinamentoSlave(DataDB db)
        {
            var query = new StringBuilder();
            query.Clear();
            query.Append(";WITH Ordinamento(IdColumn, Ordinamento) ");
            query.Append("AS (SELECT R.IdColumn, Ordinamento = ");
            query.Append("cast(R.IdAnagrafica as varchar(10)) + '|' + cast(R.DataScadenza as varchar(10)) + '|' + ");
            // The slave table has no StatoEffetto column, so the state is read from COGScadenze by
            // IdScadenza and NrRata; with no matching instalment S.StatoEffetto is NULL and the
            // key becomes NULL.
            query.Append("cast(S.StatoEffetto as varchar(10)) + '|' + cast(R.IdBancaCliente as varchar(10)) + '|' + ");
            query.Append("cast(R.IdDistinta as varchar(10)) + '|' + R.CodConto ");
            query.AppendFormat("FROM  {0} AS R ", Entity.RigheDistintaEsistenti.Slave.TableName);
            query.Append("LEFT OUTER JOIN STDAnagrafiche ON R.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            query.Append("LEFT OUTER JOIN STDBancheClienti ON (R.IdAnagrafica = STDBancheClienti.IdAnagrafica AND R.IdBancaCliente = STDBancheClienti.IdBanca) ");
            query.Append("LEFT OUTER JOIN COGScadenze S ON R.IdScadenza = S.IdScadenza AND R.NrRata = S.NrRata) ");
            query.AppendFormat("UPDATE {0} ", Entity.RigheDistintaEsistenti.Slave.TableName);
            query.Append("SET Ordinamento = O.Ordinamento ");
            query.AppendFormat("FROM {0} R ", Entity.RigheDistintaEsistenti.Slave.TableName);
            // The CTE computes the key per IdColumn and the UPDATE joins on that column, so each
            // row gets only its own value.
            query.Append("INNER JOIN Ordinamento O ON R.IdColumn = O.IdColumn");
            db.ExecuteCommand(query.ToString());
        }

        /// <summary>
        /// Rebuilds Ordinamento on every master row from its own columns, with the same part order
        /// as the detail key.
        /// </summary>
        private void SistemaCampoOrdinamentoMaster(DataDB db)
        {
            var query = new StringBuilder();
            query.Clear();
            query.Append(";WITH Ordinamento(IdColumn, Ordinamento) ");
            query.Append("AS (SELECT T.IdColumn, Ordinamento = ");
            query.Append("cast(T.IdAnagrafica as varchar(10)) + '|' + cast(T.DataScadenza as varchar(10)) + '|' + ");
            query.Append("cast(T.StatoEffetto as varchar(10)) + '|' + cast(T.IdBancaCliente as varchar(10)) + '|' + ");
            query.Append("cast(T.IdDistinta as varchar(10)) + '|' + T.CodConto ");
            query.AppendFormat("FROM  {0} AS T ", Entity.RigheDistintaEsistenti.Master.TableName);
            query.Append("LEFT OUTER JOIN STDAnagrafiche ON T.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // The joins to STDAnagrafiche and STDBancheClienti are left outer and no column of
            // theirs is used in the key, so they do not drop any master row from the update.
            query.Append("LEFT OUTER JOIN STDBancheClienti ON (T.IdAnagrafica = STDBancheClienti.IdAnagrafica AND T.IdBancaCliente = STDBancheClienti.IdBanca)) ");
            query.AppendFormat("UPDATE {0} ", Entity.RigheDistintaEsistenti.Master.TableName);
            query.Append("SET Ordinamento = O.Ordinamento ");
            query.AppendFormat("FROM {0} T ", Entity.RigheDistintaEsistenti.Master.TableName);
            query.Append("INNER JOIN Ordinamento O ON T.IdColumn = O.IdColumn");
            db.ExecuteCommand(query.ToString());
        }

        /// <summary>
        /// Copies each grid row whose IsSelected equals Selected into the slave table, one row per
        /// instalment, with an empty Ordinamento that SistemaCampoOrdinamentoSlave fills later.
        /// </summary>
        private void AggiungiRigheNuoveSlave(DataDB db)
        {
            var query = new StringBuilder();

            query.Clear();
            query.AppendFormat("INSERT INTO {0} (DataScadenza, IdAnagrafica, Abi, Cab, Partita, ", Entity.RigheDistintaEsistenti.Slave.TableName);
            query.Append("IdScadenza, NrRata, SaldoVB, NumeroDocumento, DataDoc, IdTipologiaPagamento, Pagamento, Annotazioni, BancaDitta, BancaCliente,  ");
            query.Append("IdBancaCliente, Ordinamento, IdDistinta, CodConto, IdDoc, TipoRegIva) ");
            query.Append("SELECT R.DataScadenza, R.IdAnagrafica, R.Abi, R.Cab, R.Partita, R.IdScadenza, R.NrRata, R.SaldoVB, R.NumeroDocumento, R.DataDoc,  R.IdTipologiaPagamento, ");
            // A missing customer bank becomes 0, the same value the master insert and the balance
            // update use, so detail and group keys agree.
            query.Append("R.Pagamento, R.Annotazioni, R.BancaDitta, R.BancaCliente, IsNull(R.IdBancaCliente,0) as IdBancaCliente, ");
            query.Append("CAST('' AS varchar(100)) AS Ordinamento, R.IdDistinta, R.CodConto, R.IdDoc, R.TipoRegIva ");
            query.AppendFormat("FROM {0} R ", Entity.Righe.TableName);
            // The left join to the master table adds no filter because the WHERE clause tests only
            // R.IsSelected; the detail rows are copied whether or not a group matched.
            query.AppendFormat("LEFT JOIN {0} T ON (R.IdAnagrafica = T.IdAnagrafica ", Entity.RigheDistintaEsistenti.Master.TableName);
            query.Append("AND T.DataScadenza = R.DataScadenza ");
            query.Append("AND T.RagioneSociale = R.RagioneSociale ");
            query.Append("AND T.StatoEffetto = R.StatoEffetto ");
            query.Append("AND T.IdBancaCliente = R.IdBancaCliente ");
            query.Append("AND IsNull(T.DescrizioneBancaCliente,'') = IsNull(R.BancaCliente,'') ");
            query.Append("AND IsNull(T.Abi,'') = IsNull(R.Abi,'') ");
            query.Append("AND IsNull(T.Cab,'') = IsNull(R.Cab,'') ");
            query.Append("AND T.IdDistinta = R.IdDistinta ");
            query.Append("AND T.CodConto = R.CodConto) ");
            query.AppendFormat("WHERE R.IsSelected = {0}", (short)TempTableColumnIsSelected.Selected);
            db.ExecuteCommand(query.ToString());
        }

        /// <summary>
        /// Inserts one master row per distinct group of selected grid rows that has no existing
        /// master row; SaldoVB is the sum of the group's selected balances.
        /// </summary>
        private void AggiungiRigheNuoveMaster(DataDB db)
        {
            var query = new StringBuilder();
            query.Clear();
            query.AppendFormat("INSERT INTO {0} (DataScadenza, IdAnagrafica, RagioneSociale, ", Entity.RigheDistintaEsistenti.Master.TableName);
            query.Append("StatoEffetto, IdBancaCliente, DescrizioneBancaCliente, Abi, Cab, SaldoVB, Ordinamento, IdDistinta, CodConto, SoggettoInfragruppo) ");
            query.Append("SELECT T.DataScadenza, T.IdAnagrafica, T.RagioneSociale, T.StatoEffetto, ");
            query.Append("IsNull(T.IdBancaCliente,0), T.BancaCliente, T.Abi, T.Cab, SUM(T.SaldoVB) as SaldoVB, ");
            query.Append("CAST('' as varchar(100)) AS Ordinamento, T.IdDistinta, T.CodConto, T.SoggettoInfragruppo ");
            query.AppendFormat("FROM {0} T ", Entity.Righe.TableName);
            // Grouping fields are customer, due date, business name, effect state, account code,
            // customer bank id, bank description, ABI, CAB and distinta; the ISNULL on both sides
            // lets a NULL bank description or code match another NULL.
            query.AppendFormat("LEFT JOIN {0} M ON (T.IdAnagrafica = M.IdAnagrafica ", Entity.RigheDistintaEsistenti.Master.TableName);
            query.Append("AND M.DataScadenza = T.DataScadenza ");
            query.Append("AND M.RagioneSociale = T.RagioneSociale ");
            query.Append("AND M.StatoEffetto = T.StatoEffetto ");
            query.Append("AND M.CodConto = T.CodConto ");
            query.Append("AND M.IdBancaCliente = IsNull(T.IdBancaCliente,0) ");
            query.Append("AND IsNull(M.DescrizioneBancaCliente,'') = IsNull(T.BancaCliente,'') ");
            query.Append("AND IsNull(M.Abi,'') = IsNull(T.Abi,'') ");
            query.Append("AND IsNull(M.Cab,'') = IsNull(T.Cab,'') ");
            query.Append("AND M.IdDistinta = T.IdDistinta) ");
            // IsNull(M.IdAnagrafica,0)=0 keeps only grid rows for which the left join found no
            // master row, so existing groups, already updated by AggiornaSaldoRigheEsistenti, are
            // not inserted again.
            query.AppendFormat("WHERE T.IsSelected <> {0} AND IsNull(M.IdAnagrafica,0)=0 ", (short)TempTableColumnIsSelected.Unselected);
            // Example: selected rows of 100 and 50 for the same customer, date, bank and account
            // code, with no master match, become one new master row with SaldoVB 150.
            query.Append("GROUP BY T.DataScadenza, T.IdAnagrafica, T.RagioneSociale, T.StatoEffetto, T.BancaCliente, ");
            query.Append("T.IdBancaCliente, T.Abi, T.Cab, T.Ordinamento, T.IdDistinta, T.CodConto, T.SoggettoInfragruppo ");
            db.ExecuteCommand(query.ToString());
        }

        /// <summary>
        /// Adds to each existing master row the sum of the selected grid rows that share its
        /// grouping fields; rows with no selected match keep their balance.
        /// </summary>
        private void AggiornaSaldoRigheEsistenti()
        {
            var query = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            query.Clear();
            query.AppendFormat("UPDATE {0} " , Entity.RigheDistintaEsistenti.Master.TableName);
            // Example: a master row at 300 matching selected grid rows of 100 and 50 becomes 450.
            query.AppendFormat("SET {0}.SaldoVB = {0}.SaldoVB + ", Entity.RigheDistintaEsistenti.Master.TableName);
            // ISNULL turns the subquery's NULL (no matching row) into 0, so the addition never
            // nulls an existing balance.
            query.Append("IsNull((SELECT SUM(SaldoVB) ");
            query.AppendFormat("FROM {0} ", Entity.Righe.TableName);
            query.AppendFormat("WHERE {0}.IdAnagrafica = {1}.IdAnagrafica ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND {0}.DataScadenza = {1}.DataScadenza ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND {0}.RagioneSociale = {1}.RagioneSociale ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND {0}.StatoEffetto = {1}.StatoEffetto ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND {0}.CodConto = {1}.CodConto ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            // The grid's bank id is read through IsNull(...,0), just as the inserts store it, so
            // groups with no customer bank still match.
            query.AppendFormat("AND {0}.IdBancaCliente = IsNull({1}.IdBancaCliente,0) ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND IsNull({0}.DescrizioneBancaCliente,'') = IsNull({1}.BancaCliente,'') ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND IsNull({0}.Abi,'') = IsNull({1}.Abi,'') ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND IsNull({0}.Cab,'') = IsNull({1}.Cab,'') ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND {0}.IdDistinta = {1}.IdDistinta ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.Righe.TableName);
            query.AppendFormat("AND {0}.IsSelected <> {1}),0) ", Entity.Righe.TableName, (short)TempTableColumnIsSelected.Unselected);
            db.ExecuteCommand(query.ToString());
        }

        /// <summary>
        /// Returns true only when no message was added; the one check is that the grid exists and
        /// has at least one row not marked Unselected.
        /// </summary>
        private bool ControlliOk(ResultEntity resultImportazione)
        {
            if (Entity.Righe == null || NoRigheSelezionate(Entity.Righe.TableName))
            {
                resultImportazione.MessageList.Add(new MessageItem("Non sono state selezionate righe per l'importazione", -1));
            }

            return resultImportazione.MessageList.IsEmpty;
        }

        /// <summary>
        /// Picks grid rows automatically so their balances add up to at most TotaleDaChiudere
        /// without the distinta going past MaxNrScadenzeDistinta instalments; the choice is written
        /// back to the grid table and returned with the amount reached and the row count.
        /// </summary>
        private ResultEntity EseguiChiusuraAutomatica(ImportaScadenzeEffettiEntity importaScadenzeEntity)
        {
            DataDB dataBase = DataDBFactory.DBCreate();
            var dataTable = new DataTable();
            var query = new StringBuilder();
            DataParameters dataParameters = new DataParameters();

            var resultAction = new ResultEntity();

            decimal totaleActual = 0;
            decimal totaleDaChiudere = importaScadenzeEntity.TotaleDaChiudere;
            decimal totaleRightImport = 0;
            int nrScadenzeImportate = 0;

            // Every row is first reset to Unselected, so a new run replaces any earlier manual or
            // automatic choice.
            query.AppendFormat("UPDATE {0} SET IsSelected = @StatoRiga", importaScadenzeEntity.Righe.TableName);
            dataBase.ExecuteScalar(query.ToString(), new DataParameter("@StatoRiga", DataType.Int, (short)TempTableColumnIsSelected.Unselected));

            query.Clear();
            query.AppendFormat("SELECT * FROM {0} T ", importaScadenzeEntity.Righe.TableName);
            // Rows are scanned by due date, then Partita, NrRata and business name, so earlier
            // instalments are preferred.
            query.Append("ORDER BY DataScadenza,Partita,NrRata, RagioneSociale");

            dataBase.ExecuteRead(dataTable, query.ToString(), dataParameters);

            // When the grid is empty nothing is written back and the result carries no data.
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // With a target of 0 or less no row is selected, but the table is still
                    // written back with every row cleared.
                    if (totaleDaChiudere > 0)
                    {
                        // Limit check against the instalments already in the distinta; e.g.
                        // MaxNrScadenzeDistinta 10 and NrScadenzeDistinta 8 allow at most 2 new
                        // rows, and a limit of 0 allows none.
                        if (nrScadenzeImportate + Entity.NrScadenzeDistinta < Entity.MaxNrScadenzeDistinta)
                        {
                            totaleActual += row.GetField<decimal>("SaldoVB");
                            // A row that would push the total past the target is added and then
                            // taken back, and the scan goes on, so later smaller rows can still
                            // fit. Example: target 100 and rows of 60, 50 and 30 select 60 and 30,
                            // giving ImportoChiuso 90 and RigheSelezionate 2. A total exactly
                            // equal to the target is accepted.
                            if (totaleActual > totaleDaChiudere)
                            {
                                totaleActual -= row.GetField<decimal>("SaldoVB");
                            }
                            else
                            {
                                row["IsSelected"] = (int)TempTableColumnIsSelected.Selected;
                                totaleRightImport += row.GetField<decimal>("SaldoVB");
                                nrScadenzeImportate++;
                                // The running count of the distinta is raised on the entity for
                                // each chosen row, apart from the local count returned to the
                                // caller.
                                Entity.NrScadenzeSelezioneDistinta++;
                            }
                        }
                    }
                }

                // Writes the changed IsSelected values back to the temp table through the same
                // SELECT *, then refreshes the paged grid.
                dataBase.ExecuteUpdate(dataTable, "SELECT * FROM " + importaScadenzeEntity.Righe.TableName);
                Refresh(importaScadenzeEntity.Righe);
                resultAction.Data.Add(importaScadenzeEntity.Righe);
                resultAction.Data.Add("ImportoChiuso", totaleRightImport);
                resultAction.Data.Add("RigheSelezionate", nrScadenzeImportate);
            }

            return resultAction;
        }

        /// <summary>
        /// Returns the SELECT INTO that fills the grid with open instalments: each row's SaldoVB is
        /// the opening debit minus credit plus the linked closing rows, filtered by the optional
        /// parameters, the fixed codes and the installed modules, and stamped with the current
        /// distinta id.
        /// </summary>
        private string GetSqlRefreshGriglia(string tabellaScadenzeImportate, int idDistintaCorrente)
        {
            var query = new StringBuilder();

            query.Clear();
            query.Append("SELECT COGScadenzeAperture.DataScadenza, STDAnagrafiche.RagioneSociale, COGScadenzeAperture.Partita, COGScadenzeAperture.NrRata, ");
            // SaldoVB = (opening dare + summed closing dare) - (opening avere + summed closing
            // avere); e.g. an opening of 500 dare with no closing rows gives 500.
            query.Append("((ISNULL(COGScadenzeAperture.ImportoDareVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoDareVB), 0)) - ");
            query.Append("(ISNULL(COGScadenzeAperture.ImportoAvereVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoAvereVB), 0))) AS SaldoVB, ");
            // The current distinta id goes in as a literal, so every candidate row already carries
            // the distinta it would join.
            query.AppendFormat("COGScadenzeAperture.Annotazioni, COGScadenzeAperture.IdScadenza, COGScadenzeAperture.IdTipologiaPagamento, {0} as IdDistinta, ", idDistintaCorrente);
            query.Append("COGScadenzeAperture.NumeroDocumento, COGScadenzeAperture.DataDoc, COGScadenzeAperture.IdAnagrafica,STDBancheClienti.IdBanca As IdBancaCliente, ");
            query.Append("STDBancheDitta.Descrizione as BancaDitta, STDBancheClienti.Descrizione as BancaCliente, STDBancheClienti.Abi, STDBancheClienti.Cab, ");
            query.Append("STDBancheDitta.IdBanca As IdBancaDitta, STDTipologiePagamento.Descrizione as Pagamento, CogScadenzeAperture.StatoEffetto, ");
            query.Append("COGScadenzeAperture.IdDoc, T.TipoRegIva, ");
            query.Append("Cast('' as varchar(100)) as Ordinamento, ");
            // With ModuloTemplateContabile the account code comes from COGPrimeNoteRCont,
            // otherwise it is an empty string; the matching join, filter and GROUP BY entries
            // below are added under the same license test and must stay in step with this one.
            if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloTemplateContabile))
                query.Append("COGPrimeNoteRCont.CodConto, ");
            else
                query.Append("'' as CodConto, ");
            // The infragroup flag is read from the supplier or customer record depending on
            // TipoAnagrafica only when both the license and the entity option are on; otherwise it
            // is 0 for every row.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo)
                 && Entity.GestisciPrimeNoteInfragruppo)
                query.Append("CASE COGScadenzeAperture.TipoAnagrafica WHEN 2 THEN StdAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as SoggettoInfragruppo ");
            else
                query.Append("0 as SoggettoInfragruppo ");
            query.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            query.Append("FROM COGScadenze AS COGScadenzeAperture ");
            if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloTemplateContabile))
                query.Append("INNER JOIN COGPrimeNoteRCont On COGScadenzeAperture.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
            query.Append("INNER JOIN COGPrimeNoteTeste T ON COGScadenzeAperture.IdDoc = T.IdPrimaNota ");
            query.Append("INNER JOIN COGCausaliContabili CC ON T.CodCausale = CC.CodCausale ");
            // Closing rows are joined through LinkApertura and RataApertura and restricted to
            // fixed TipoRata, TipoAnagrafica and TipoDocumento codes; only those rows feed the
            // balance sums and the HAVING test.
            query.Append("LEFT OUTER JOIN COGScadenze AS COGScadenzeChiusure ON (COGScadenzeChiusure.TipoRata = 1 AND COGScadenzeChiusure.TipoAnagrafica = 1 ");
            query.Append("AND COGScadenzeAperture.IdScadenza = COGScadenzeChiusure.LinkApertura AND COGScadenzeAperture.NrRata  = COGScadenzeChiusure.RataApertura ");
            query.Append("AND (COGScadenzeChiusure.TipoDocumento = 21 OR COGScadenzeChiusure.TipoDocumento = 23 OR COGScadenzeChiusure.TipoDocumento = 24)) ");
            query.Append("LEFT OUTER JOIN STDAnagrafiche ON (COGScadenzeAperture.IdAnagrafica = STDAnagrafiche.IdAnagrafica) ");
            query.Append("LEFT OUTER JOIN STDAnagraficaClienti ON (STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica) ");
            query.Append("LEFT OUTER JOIN STDAnagraficaFornitori ON (STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica) ");
            query.Append("LEFT OUTER JOIN STDBancheClienti ON (COGScadenzeAperture.IdAnagrafica = STDBancheClienti.IdAnagrafica ");
            query.Append("AND COGScadenzeAperture.IdBancaCliente = STDBancheClienti.IdBanca) ");
            query.Append("LEFT OUTER JOIN STDBancheDitta ON (COGScadenzeAperture.IdBancaDitta = STDBancheDitta.IdBanca) ");
            query.Append("LEFT OUTER JOIN STDTipologiePagamento ON (COGScadenzeAperture.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento) ");
            // Left join to the instalments already in the distinta's detail table, used below to
            // leave them out of the grid.
            query.AppendFormat("LEFT OUTER JOIN {0} ON (COGScadenzeAperture.IdScadenza = {0}.IdScadenza AND COGScadenzeAperture.NrRata = {0}.NrRata) ", tabellaScadenzeImportate);
            query.Append("WHERE COGScadenzeAperture.IDDistinta = 0 AND COGScadenzeAperture.TipoAnagrafica = 1 AND COGScadenzeAperture.Pareggiata = 0 ");
            query.Append("AND COGScadenzeAperture.TipoRata = 0 AND COGScadenzeAperture.TipoDocumento = 21 ");
            // Each optional filter is off when its parameter is 0, NULL or empty; a NULL @daData
            // is read as 0 by ISNULL and disables the lower date bound, and @aData works the same
            // way for the upper bound.
            query.Append(" AND COGScadenzeAperture.StatoEffetto = 0 AND ((ISNULL(@daData,0) = 0 ) OR ((ISNULL(@daData,0) != 0 ) AND COGScadenzeAperture.DataScadenza >= @daData)) ");
            query.Append("AND ((ISNULL(@aData,0) = 0 ) OR ((ISNULL(@aData,0) != 0 ) AND  COGScadenzeAperture.DataScadenza <= @aData)) ");
            query.Append("AND (@idTipologia = 0 OR (@idTipologia <> 0 AND COGScadenzeAperture.IdTipologiaPagamento = @idTipologia)) ");
            query.Append("AND (@idAnagrafica = 0 OR (@idAnagrafica <> 0 AND COGScadenzeAperture.IdAnagrafica = @idAnagrafica)) ");
            query.Append("AND (@idBancaDitta = 0 OR (@idBancaDitta <> 0 AND COGScadenzeAperture.IdBancaDitta = @idBancaDitta AND STDBancheDitta.IdBanca = @idBancaDitta)) ");
            // Partita, ABI and CAB are compared with LIKE, so the values passed can carry SQL
            // wildcards.
            query.Append("AND (LEN(IsNull(@partita,'')) = 0  OR (LEN(IsNull(@partita,'')) <> 0 AND COGScadenzeAperture.Partita Like @partita)) ");
            query.Append("AND (LEN(IsNull(@abi,'')) = 0  OR (LEN(IsNull(@abi,'')) <> 0 AND STDBancheClienti.Abi Like @abi)) ");
            query.Append("AND (LEN(IsNull(@cab,'')) = 0  OR (LEN(IsNull(@cab,'')) <> 0 AND STDBancheClienti.Cab Like @cab)) ");
            // A non-zero @TipoIncasso keeps customers with that collection type and also customers
            // whose type is 0.
            query.Append("AND (@TipoIncasso = 0 OR (@TipoIncasso <> 0 AND (STDAnagraficaClienti.TipoIncasso = @TipoIncasso OR STDAnagraficaClienti.TipoIncasso = 0))) ");
            // The currency filter has no empty case, so @Divisa must always be supplied.
            query.Append("AND COGScadenzeAperture.CodDivisa = @Divisa ");
            // Any instalment already in the distinta's detail table is left out, whatever its row
            // state.
            query.AppendFormat("AND IsNull({0}.IdScadenza,0) = 0 ", tabellaScadenzeImportate);
            query.Append("AND CC.SegnoIVA <> -1 ");
            query.Append("AND T.IdDistintaAnticipi = 0 ");
            if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloTemplateContabile))
            {
                // Rows whose account is a bank portfolio account with GeneraScadenze set are left
                // out.
                query.Append("AND COGPrimeNoteRCont.CodConto NOT IN ");
                query.Append("(SELECT  CodContoPortafoglio FROM STDBancheDitta B LEFT JOIN STDPianoDeiConti P on B.CodContoPortafoglio = P.CodConto WHERE P.GeneraScadenze <> 0) ");
            }
            // The GROUP BY lists every non-aggregated column of the SELECT; the license-dependent
            // columns are appended under the same conditions as in the SELECT, and changing one
            // place without the other makes the statement invalid.
            query.Append("GROUP BY COGScadenzeAperture.DataScadenza, STDAnagrafiche.RagioneSociale, COGScadenzeAperture.Partita, COGScadenzeAperture.NrRata, ");
            query.Append("COGScadenzeAperture.ImportoDareVB,COGScadenzeAperture.ImportoAvereVB, COGScadenzeAperture.Annotazioni, COGScadenzeAperture.IdScadenza, ");
            query.Append("COGScadenzeAperture.IdTipologiaPagamento, COGScadenzeAperture.IdDistinta, COGScadenzeAperture.NumeroDocumento, COGScadenzeAperture.DataDoc, ");
            query.Append("COGScadenzeAperture.IdAnagrafica, STDBancheClienti.IdBanca,STDBancheDitta.Descrizione, STDBancheClienti.Descrizione, STDBancheClienti.Abi, ");
            query.Append("STDBancheClienti.Cab, STDBancheDitta.IdBanca, STDTipologiePagamento.Descrizione, CogScadenzeAperture.StatoEffetto, COGScadenzeAperture.IdBancaCliente, ");
            query.Append("COGScadenzeAperture.IdDoc, T.TipoRegIva ");
            if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloTemplateContabile))
                query.Append(", COGPrimeNoteRCont.CodConto ");
            if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && Entity.GestisciPrimeNoteInfragruppo)
                query.Append(", COGScadenzeAperture.TipoAnagrafica, STDAnagraficaClienti.Infragruppo, STDAnagraficaFornitori.Infragruppo ");
            // Keeps only instalments with no closing amounts at all and an opening whose dare
            // exceeds avere, so fully or partly closed items and zero or negative balances never
            // reach the grid.
            query.Append("HAVING IsNull(Sum(CogScadenzeChiusure.ImportoDareVB), 0) + IsNull(Sum(CogScadenzeChiusure.ImportoAvereVB), 0) = 0 ");
            query.Append("AND(ISNULL(COGScadenzeAperture.ImportoDareVB, 0) - (ISNULL(COGScadenzeAperture.ImportoAvereVB, 0)) > 0) ");
            // The ORDER BY sorts the SELECT by due date, business name and customer id.
            query.Append("ORDER BY COGScadenzeAperture.DataScadenza, STDAnagrafiche.RagioneSociale, COGScadenzeAperture.IdAnagrafica");
            return query.ToString();
        }

        /// <summary>
        /// Copies back into the grid the detail rows marked Deleted in the distinta's slave table,
        /// taking most values from that row and the business name and payment description from the
        /// current master data.
        /// </summary>
        private void AggiungiRigheDettaglioCancellate(string tabellaScadenzeDaImportare, string tabellaScadenzeImportate)
        {
            var queryAggiuntaRecord = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            queryAggiuntaRecord.Clear();
            queryAggiuntaRecord.AppendFormat("INSERT INTO {0} (DataScadenza, RagioneSociale, Partita, NrRata, SaldoVB, ", tabellaScadenzeDaImportare);
            queryAggiuntaRecord.Append("Annotazioni, IdScadenza, IdTipologiaPagamento, IdDistinta, NumeroDocumento, DataDoc, IdAnagrafica, IdBancaCliente, ");
            queryAggiuntaRecord.Append("BancaDitta, BancaCliente, Abi, Cab,  IdBancaDitta, Pagamento, StatoEffetto, Ordinamento, CodConto, IdDoc, TipoRegIva) ");
            // DISTINCT keeps two identical deleted rows for the same instalment from becoming two
            // grid rows.
            queryAggiuntaRecord.AppendFormat("SELECT DISTINCT I.DataScadenza, STDAnagrafiche.RagioneSociale, I.Partita, I.NrRata, I.SaldoVB, I.Annotazioni, I.IdScadenza, COGScadenze.IdTipologiaPagamento, I.IdDistinta, I.NumeroDocumento, I.DataDoc, COGScadenze.IdAnagrafica, I.IdBancaCliente, ");
            queryAggiuntaRecord.Append("I.BancaDitta, I.BancaCliente, I.Abi, I.Cab,  IdBancaDitta, STDTipologiePagamento.Descrizione as Pagamento, StatoEffetto, I.Ordinamento, I.CodConto, ");
            queryAggiuntaRecord.Append("I.IdDoc, I.TipoRegIva ");
            queryAggiuntaRecord.AppendFormat("FROM {0} I ", tabellaScadenzeImportate);
            // Left joins keep a deleted row even when its instalment or its lookups no longer
            // exist; the looked-up columns are then NULL.
            queryAggiuntaRecord.Append("LEFT OUTER JOIN  COGScadenze ON I.IdScadenza = COGScadenze.IdScadenza AND I.NrRata = COGScadenze.NrRata ");
            queryAggiuntaRecord.Append("LEFT OUTER JOIN STDAnagrafiche ON COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            queryAggiuntaRecord.Append("LEFT OUTER JOIN STDBancheDitta ON (COGScadenze.IdBancaDitta = STDBancheDitta.IdBanca) ");
            queryAggiuntaRecord.Append("LEFT OUTER JOIN STDTipologiePagamento ON COGScadenze.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
            queryAggiuntaRecord.AppendFormat("WHERE TempTableColumnState = {0}", (short)TempTableColumnState.Deleted);
            // A deleted row is skipped when the same IdScadenza and NrRata is still present in
            // another row not marked Deleted, so an instalment removed and added again is not
            // offered twice.
            queryAggiuntaRecord.AppendFormat("AND NOT EXISTS (SELECT IdScadenza FROM {0} E WHERE E.IdScadenza = I.Idscadenza AND E.NrRata = I.NrRata AND E.TempTableColumnState <> {1}) ", tabellaScadenzeImportate, (short)TempTableColumnState.Deleted);
            db.ExecuteCommand(queryAggiuntaRecord.ToString());
        }

        /// <summary>
        /// Returns true when the table has no row whose IsSelected differs from Unselected,
        /// including an empty table.
        /// </summary>
        private bool NoRigheSelezionate(string tmpTableName)
        {
            var query = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            // Every row not marked Unselected is read only to count it; any other IsSelected state
            // counts as a selection here, as in CreaResultConfermaImportazione.
            query.AppendFormat(@"SELECT IsSelected FROM {0} WHERE IsSelected <> {1}", tmpTableName, (short)TempTableColumnIsSelected.Unselected);
            var table = new DataTable();
            db.ExecuteRead(table, query.ToString());
            return table.Rows.Count <= 0;
        }
    }
}
