/*
 * Imports open scadenze into a distinta through a modal screen. A stored procedure fills a temp
 * table of candidate rows (RigheNuove), and the user or an automatic routine selects them and sets
 * their amounts. On confirmation the selected rows are merged into a master/slave pair of temp
 * tables (RigheDistintaEsistenti) that hold the distinta's grouped and detailed rows. Read builds
 * that pair once from two SQL queries linked on Ordinamento, and Action routes Refresh,
 * ChiusuraAutomatica and Ok. The table names stored in Entity are spliced into almost every query,
 * so ChiusuraAutomatica relies on Refresh having created RigheNuove first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.CRM;
using Pellarex.Distinte;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Distinte {
    /// <summary>
    /// Has only a protected constructor, so it can only be built through a derived class, which
    /// passes the item name up to ModalEngineBase.
    /// </summary>
    public class ImportaScadenzeIncassiPagamentiEngine
    :  ModalEngineBase
    {
        protected ImportaScadenzeIncassiPagamentiEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// Casts the shared base field to the concrete entity. It yields null until Read has
        /// assigned mEntity, or if mEntity holds another type, and every method below dereferences
        /// it without a check.
        /// </summary>
        protected ImportaScadenzeIncassiPagamentiEntity Entity => mEntity as ImportaScadenzeIncassiPagamentiEntity;

        /// <summary>
        /// Virtual so that a derived engine can point CreaResultRefresh at another stored
        /// procedure. The procedure must accept the parameters that CreaResultRefresh adds.
        /// </summary>
        protected virtual string GetSPNameRefresh() => "COGScadenzeDaImportareDistinta";

        /// <summary>
        /// Loads the entity through the base class, then fills in the company limit on scadenze per
        /// distinta. It sets the exchange rate and the existing-rows tables only when they are
        /// still null, so a repeated Read keeps values already on the entity.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param) {
            mEntity = base.Read(param);
            ParametriAzienda parametriAziendaData = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // Read back by CreaResultChiusuraAutomatica as the ceiling on rows a distinta may
            // hold.
            Entity.MaxNrScadenzeDistinta = parametriAziendaData.MaxNrScadenzeDistinta;

            // A missing rate would make CreaResultRefresh and AggiornaResultTotaliDistinta fail
            // when they read Cambio.Fixing, so a default is taken here.
            if (Entity.Cambio == null) {
                Entity.Cambio = AlbeTorCommon.GetCambio(AlbeTor);
            }

            // The master/slave pair is created once per entity. Rows merged in later by
            // confirmation live in these same tables and are not reloaded from the database here.
            if (Entity.RigheDistintaEsistenti == null)
            {
                // A single parameter set is shared by both queries, and both filter on
                // @IdDistinta. The value -1 is what they receive here.
                DataParameters parColonne = new DataParameters();
                parColonne.Add(new DataParameter("IdDistinta", DataType.Int, -1));
                // Both queries emit a string Ordinamento built from the same key fields, and the
                // PropertyRelation joins master and slave on it. GetSqlReadLetturaDettaglio reads
                // Entity.TipoDistinta, so that value must already be set when Read runs.
                Entity.RigheDistintaEsistenti = CreateTempTable1N<RigaScadenzaEffettiRaggruppata, RigaScadenzaEffettiDettagliata>("RigheScadenzeMS",
                                                                                                                   GetSqlReadLetturaRaggruppate(),
                                                                                                                   parColonne,
                                                                                                                   GetSqlReadLetturaDettaglio(),
                                                                                                                   parColonne,
                                                                                                                   new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));
            }

            return Entity;
        }

        /// <summary>
        /// Returns the running totals shown when the user toggles select-all on the new-rows grid.
        /// When selected is false it skips the database and reports zero for both figures.
        /// </summary>
        protected override ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N)
        {
            decimal impChiusura = default(decimal);
            int nrRighe = 0;
            if (selected)
            {
                // No IsSelected filter is applied, because after a select-all every row in the
                // paged table counts. Three rows with ImportoChiusura 100, 50 and 25 report 175
                // and 3.
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sbSelect = new StringBuilder();
                sbSelect.AppendFormat("SELECT SUM(ImportoChiusura) from {0}", pagedData1N.TableName);
                impChiusura = db.ExecuteScalar<decimal>(sbSelect.ToString(), (DataParameters)null);
                sbSelect.Clear();
                sbSelect.AppendFormat("SELECT Count(*) from {0}", pagedData1N.TableName);
                nrRighe = db.ExecuteScalar<int>(sbSelect.ToString(), (DataParameters)null);
            }
            ResultEntity resultE = new ResultEntity();
            resultE.Data.Add("TotaleSelezione", impChiusura);
            resultE.Data.Add("NrScadenzeSelezionate", nrRighe);
            return resultE;
        }

        /// <summary>
        /// Unknown action names fall through to the base engine, so actions not listed here keep
        /// their default handling.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "Refresh":
                    return CreaResultRefresh();
                case "ChiusuraAutomatica":
                    return CreaResultChiusuraAutomatica();
                case "Ok":
                    return CreaResultConfermaImportazione();       
            }
            return base.Action(actionName);
        }

        /// <summary>
        /// Validates the selection, then merges the selected new rows into the existing
        /// master/slave tables. The order of steps matters. VB values are recomputed first so that
        /// later SQL sums read them. Existing master rows are incremented before new master rows
        /// are inserted, so the inserted groups are not counted twice. Ordinamento is renumbered
        /// last, after both tables hold their final rows. If validation fails, the result carrying
        /// the messages is returned and the temp tables are left unchanged.
        /// </summary>
        private ResultEntity CreaResultConfermaImportazione() {
            AggiornaDistintaResult resultImportazione = new AggiornaDistintaResult();
            if (!ControlliOk(resultImportazione)) {
                return resultImportazione;
            }
            DataDB db = DataDBFactory.DBCreate();
            // Writes recalculated VB amounts into RigheNuove, which the following statements
            // aggregate.
            AggiornaValoriVBRigheNuove(db);
            // These calls update only master rows that already exist for a key. Groups with no
            // master row yet are added by AggiungiRigheNuoveMaster further down.
            AggiornaDareAvereRigheEsistenti();
            // Each field name is spliced straight into the SQL, so it must be a column present in
            // both RigheNuove and the master table.
            AggiornaRigheEsistenti("Arrotondamento");
            AggiornaRigheEsistenti("ArrotondamentoVB");
            AggiornaRigheEsistenti("ImportoChiusura");
            AggiornaRigheEsistenti("ImportoIncassatoPagato");
            AggiornaRigheEsistenti("SaldoNetto");
            AggiungiRigheNuoveMaster(db);
            AggiungiRigheNuoveSlave(db);
            // Renumbering both tables with the same ordering key keeps a master row and its slave
            // rows on the same Ordinamento value, and the 1:N relation depends on that match.
            SistemaCampoOrdinamentoMaster(db);
            SistemaCampoOrdinamentoSlave(db);
            // Reloads the pair so that the entity sees the rows that were inserted and updated
            // with SQL.
            Refresh(Entity.RigheDistintaEsistenti);
            // Replaces the result object with one read from the totals query. The earlier instance
            // carried no messages at this point, because validation passed.
            resultImportazione = AggiornaResultTotaliDistinta();
            // When the distinta is in the base currency there is no exchange difference to report,
            // so the computed value is overwritten with zero.
            if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current)) {
                resultImportazione.DifferenzaCambioValutaBase = 0;
            }
            resultImportazione.RigheScadenzeDistinta = Entity.RigheDistintaEsistenti;
            resultImportazione.ScadenzeSelezionate = Entity.NrScadenzeSelezionate;
            return resultImportazione;
        }

        /// <summary>
        /// Replaces every slave row's Ordinamento with a dense rank over IdAnagrafica, CodConto,
        /// CodDivisa, StatoAutorizzScad and TipoScadenzaContabilizzata. Rows sharing all five get
        /// the same number and the next distinct key gets the next number. For example, two rows of
        /// one key get 1 and a row of a second key gets 2.
        /// </summary>
        private void SistemaCampoOrdinamentoSlave(DataDB db) {
            StringBuilder sbUpdate = new StringBuilder(""); 
            sbUpdate.Clear();
            sbUpdate.Append(";WITH Ordinamento(IdColumn, Ordinamento) ");
            sbUpdate.Append("AS (SELECT R.IdColumn, Ordinamento = "
                             + "Cast(DENSE_RANK() OVER (ORDER BY R.IdAnagrafica, R.CodConto, R.CodDivisa, R.StatoAutorizzScad, R.TipoScadenzaContabilizzata) as int) ");
            sbUpdate.AppendFormat("FROM  {0} AS R )", Entity.RigheDistintaEsistenti.Slave.TableName);
            sbUpdate.AppendFormat("UPDATE {0} ", Entity.RigheDistintaEsistenti.Slave.TableName);
            sbUpdate.Append("SET Ordinamento = O.Ordinamento ");
            sbUpdate.AppendFormat("FROM {0} R ", Entity.RigheDistintaEsistenti.Slave.TableName);
            sbUpdate.Append("INNER JOIN Ordinamento O ON R.IdColumn = O.IdColumn");
            db.ExecuteCommand(sbUpdate.ToString());
        }

        /// <summary>
        /// Applies the same dense-rank renumbering to the master table with the same five-column
        /// key. That way a master row and its slave rows end up with equal Ordinamento values.
        /// </summary>
        private void SistemaCampoOrdinamentoMaster(DataDB db) {
            StringBuilder sbUpdate = new StringBuilder("");
            sbUpdate.Clear();
            sbUpdate.Append(";WITH Ordinamento(IdColumn, Ordinamento) ");
            sbUpdate.Append("AS (SELECT T.IdColumn, Ordinamento = "
                                + "Cast(DENSE_RANK() OVER (ORDER BY T.IdAnagrafica, T.CodConto, T.CodDivisa, T.StatoAutorizzScad, T.TipoScadenzaContabilizzata) as int) ");
            sbUpdate.AppendFormat("FROM  {0} AS T )", Entity.RigheDistintaEsistenti.Master.TableName);
            sbUpdate.AppendFormat("UPDATE {0} ", Entity.RigheDistintaEsistenti.Master.TableName);
            sbUpdate.Append("SET Ordinamento = O.Ordinamento ");
            sbUpdate.AppendFormat("FROM {0} T ", Entity.RigheDistintaEsistenti.Master.TableName);
            sbUpdate.Append("INNER JOIN Ordinamento O ON T.IdColumn = O.IdColumn");
            db.ExecuteCommand(sbUpdate.ToString());
        }


        /// <summary>
        /// Copies every selected new row into the slave table. Dare and Avere are rebuilt so that
        /// the closing amount sits on the side opposite the open balance. The other columns are
        /// copied by position in the listed order.
        /// </summary>
        private void AggiungiRigheNuoveSlave(DataDB db) {
            StringBuilder sbInsert = new StringBuilder("");
            sbInsert.Clear();
            sbInsert.AppendFormat("insert INTO {0} (IdAnagrafica, TipoAnagrafica, RagioneSociale, ", Entity.RigheDistintaEsistenti.Slave.TableName);
            sbInsert.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, ImportoDareVBApertura, ImportoAvereVBApertura, Arrotondamento, ArrotondamentoVB, ");
            sbInsert.Append("DataScadenza, Partita, NrRata, ImportoChiusura, ImportoIncassatoPagato, NumeroDocumento, DataDoc, IdTipologiaPagamento, Pagamento, ");
            sbInsert.Append("Annotazioni, IdBancaCliente, IdScadenza, Descrizione, BancaDitta, TipoDocumento, DifferenzaCambioRiga, ImportoDareApertura, ");
            sbInsert.Append("ImportoAvereApertura, ImportoIrpef, ImportoIrpefVB, ImportoInail, ImportoInailVB, ImportoInps, ImportoInpsVB, ImportoEnasarco, ");
            sbInsert.Append("ImportoEnasarcoVB, EnasarcoAz, EnasarcoAzVB, EnasarcoPerc, EnasarcoPercVB, SaldoNetto, SaldoNettoVB, CodConto, TipoDocOriginale, CodDivisa, TipoScadenzaContabilizzata, StatoAutorizzScad,   ");
            sbInsert.Append("ImportoInailAzienda, ImportoInailAziendaVB, ImportoInailPercVB, ImportoInpsAzienda, ImportoInpsAziendaVB, ImportoInpsPercVB) ");
            sbInsert.Append("SELECT IdAnagrafica, TipoAnagrafica, RagioneSociale, ");
            // Example: a row with ImportoDare 0, ImportoAvere 100 and ImportoChiusura 100 is
            // inserted with ImportoDare 100 and ImportoAvere 0. When Dare equals Avere, both sides
            // are inserted as 0.
            sbInsert.Append("ImportoDare = CASE WHEN ImportoAvere > ImportoDare THEN ABS(ImportoChiusura) ELSE 0 END, ");
            sbInsert.Append("ImportoAvere = CASE WHEN ImportoDare > ImportoAvere THEN ABS(ImportoChiusura) ELSE 0 END, ");
            sbInsert.Append("ImportoDareVB = CASE WHEN ImportoAvereVB > ImportoDareVB THEN ABS(ImportoChiusuraVB) ELSE 0 END, ");
            sbInsert.Append("ImportoAvereVB = CASE WHEN ImportoDareVB > ImportoAvereVB THEN ABS(ImportoChiusuraVB) ELSE 0 END, ");
            sbInsert.Append("ImportoAvereVBApertura, ImportoDareVBApertura, Arrotondamento, ArrotondamentoVB, DataScadenza, Partita, NrRata, ImportoChiusura, ");
            sbInsert.Append("ImportoIncassatoPagato, NumeroDocumento, DataDoc, IdTipologiaPagamento, Pagamento, Annotazioni, IdBancaCliente, IdScadenza, Descrizione, ");
            sbInsert.Append("BancaDitta, TipoDocumento, DifferenzaCambioRiga, ImportoDareApertura, ImportoAvereApertura, ImportoIrpef, ImportoIrpefVB, ImportoInail, " );
            sbInsert.Append("ImportoInailVB, ImportoInps, ImportoInpsVB, ImportoEnasarco, ImportoEnasarcoVB, EnasarcoAz, EnasarcoAzVB, EnasarcoPerc, EnasarcoPercVB, ");
            sbInsert.Append("SaldoNetto, SaldoNettoVB, CodConto, TipoDocOriginale, CodDivisa, TipoScadenzaContabilizzata, StatoAutorizzScad, ");
            sbInsert.Append("ImportoInailAzienda, ImportoInailAziendaVB, ImportoInailPercVB, ImportoInpsAzienda, ImportoInpsAziendaVB, ImportoInpsPercVB ");
            sbInsert.AppendFormat("FROM {0} ", Entity.RigheNuove.TableName);
            // Filters on equality with Selected, whereas the master-side statements filter on
            // anything other than Unselected.
            sbInsert.AppendFormat("WHERE IsSelected = {0} ", (short)TempTableColumnIsSelected.Selected);
            db.ExecuteCommand(sbInsert.ToString());

        }

        /// <summary>
        /// Reads the selected new rows as objects, lets the entity recompute their VB amounts, and
        /// writes the list back to RigheNuove. When currency is set per row, each row uses the rate
        /// for its own Divisa at DataFixing. Otherwise the entity's own rate logic is used.
        /// </summary>
        private void AggiornaValoriVBRigheNuove(DataDB db) {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@IsSelectedUnSelected", DataType.Int,
                                       TempTableColumnIsSelected.Selected));
            StringBuilder sbRead = new StringBuilder();
            sbRead.AppendFormat("SELECT * FROM {0} ", Entity.RigheNuove.TableName);
            sbRead.Append("WHERE IsSelected = @IsSelectedUnSelected ");
            List<RigaScadenzaDistinteDettagliata> righeSelezionate = db.ExecuteRead<List<RigaScadenzaDistinteDettagliata>>(sbRead.ToString(), pars);
            foreach (RigaScadenzaDistinteDettagliata riga in righeSelezionate) {
                if (Entity.DivisaSuRighe) {
                    Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, riga.Divisa, Entity.DataFixing);
                    Entity.RicalcolaValoriVB(riga, cambio);
                } else {
                    Entity.RicalcolaValoriVB(riga);
                }
            }
            // Persists the changed objects through the same table's SELECT, so the SQL steps in
            // the confirmation see the new VB values.
            db.ExecuteUpdate(righeSelezionate, "SELECT * FROM " + Entity.RigheNuove.TableName);
        }
        
        /// <summary>
        /// Inserts one master row for each key group of selected new rows that has no master row
        /// yet. A group is IdAnagrafica, CodConto, CodDivisa and TipoScadenzaContabilizzata.
        /// Amounts are summed per group after the Dare/Avere side flip also used for slave rows.
        /// </summary>
        private void AggiungiRigheNuoveMaster(DataDB db)
        {
            StringBuilder sbInsert= new StringBuilder("");
            sbInsert.Clear();
            sbInsert.Append(";WITH RigheNuove (TipoAnagrafica, IdAnagrafica, RagioneSociale, ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, Arrotondamento, ArrotondamentoVB, ImportoChiusura, ImportoIncassatoPagato, ");
            sbInsert.Append("SaldoNetto, CodConto, SoggettoInfragruppo, CodDivisa, StatoAutorizzScad, TipoScadenzaContabilizzata) AS ");
            sbInsert.Append("(SELECT Nuove.TipoAnagrafica, Nuove.IdAnagrafica, Nuove.RagioneSociale, ");
            sbInsert.Append("ImportoDare =  CASE WHEN (Nuove.ImportoAvere) > (Nuove.ImportoDare) THEN ABS((Nuove.ImportoChiusura)) ELSE 0 END, ");
            sbInsert.Append("ImportoAvere = CASE WHEN (Nuove.ImportoDare) > (Nuove.ImportoAvere) THEN ABS((Nuove.ImportoChiusura)) ELSE 0 END, ");
            sbInsert.Append("ImportoDareVB = CASE WHEN (Nuove.ImportoAvereVB) > (Nuove.ImportoDareVB) THEN ABS((Nuove.ImportoChiusuraVB)) ELSE 0 END, ");
            sbInsert.Append("ImportoAvereVB = CASE WHEN (Nuove.ImportoDareVB) > (Nuove.ImportoAvereVB) THEN ABS((Nuove.ImportoChiusuraVB)) ELSE 0 END, ");
            sbInsert.Append("Nuove.Arrotondamento as Arrotondamento, Nuove.ArrotondamentoVB as ArrotondamentoVB, ");
            sbInsert.Append("Nuove.ImportoChiusura as ImportoChiusura, Nuove.ImportoIncassatoPagato as ImportoIncassatoPagato, Nuove.SaldoNetto as SaldoNetto, Nuove.CodConto, Nuove.SoggettoInfragruppo, Nuove.CodDivisa, Nuove.StatoAutorizzScad, Nuove.TipoScadenzaContabilizzata ");
            sbInsert.AppendFormat("FROM {0} Nuove ", Entity.RigheNuove.TableName);
            // The LEFT JOIN plus the IsNull(Master.IdAnagrafica,0)=0 test keeps only new rows
            // whose group is absent from the master table. Rows whose group already exists were
            // summed into it by the Aggiorna steps that run earlier.
            sbInsert.AppendFormat("LEFT JOIN {0} Master ON Nuove.IdAnagrafica = Master.IdAnagrafica AND Nuove.CodConto = Master.CodConto AND Nuove.CodDivisa = master.codDivisa ", Entity.RigheDistintaEsistenti.Master.TableName);
            sbInsert.Append("AND master.TipoScadenzaContabilizzata = Nuove.TipoScadenzaContabilizzata ");
            sbInsert.AppendFormat("WHERE Nuove.IsSelected <> {0}  ", (short)TempTableColumnIsSelected.Unselected);
            sbInsert.Append("AND IsNull(Master.IdAnagrafica,0)=0) ");
            sbInsert.AppendFormat("INSERT INTO {0} (TipoAnagrafica, IdAnagrafica, RagioneSociale, ", Entity.RigheDistintaEsistenti.Master.TableName);
            sbInsert.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, Arrotondamento, ArrotondamentoVB, ImportoChiusura, ImportoIncassatoPagato, SaldoNetto, CodConto, SoggettoInfragruppo, CodDivisa, StatoAutorizzScad, TipoScadenzaContabilizzata) ");
            sbInsert.Append("SELECT TipoAnagrafica, IdAnagrafica, RagioneSociale, SUM(ImportoDare) as ImportoDare, SUM(ImportoAvere) as ImportoAvere, SUM(ImportoDareVB) as ImportoDareVB, SUM(ImportoAvereVB) as ImportoAvereVB, ");
            sbInsert.Append("SUM(Arrotondamento) as Arrotondamento, ");
            sbInsert.Append("SUM(ArrotondamentoVB) as ArrotondamentoVB, Sum(ImportoChiusura) as ImportoChiusura, ");
            sbInsert.Append("Sum(ImportoIncassatoPagato) as ImportoIncassatoPagato, ");
            sbInsert.Append("Sum(SaldoNetto) as SaldoNetto, CodConto, RigheNuove.SoggettoInfragruppo, CodDivisa, StatoAutorizzScad, TipoScadenzaContabilizzata ");
            sbInsert.Append("FROM RigheNuove ");
            // The GROUP BY also includes RagioneSociale, SoggettoInfragruppo and
            // StatoAutorizzScad. New rows that differ in StatoAutorizzScad therefore become
            // separate master rows.
            sbInsert.Append("GROUP BY TipoAnagrafica, IdAnagrafica, RagioneSociale, CodConto, RigheNuove.SoggettoInfragruppo, CodDivisa, StatoAutorizzScad, TipoScadenzaContabilizzata");
            db.ExecuteCommand(sbInsert.ToString());
        }

        /// <summary>
        /// Rebuilds the candidate table from the stored procedure with the entity's refresh
        /// filters. It adds the rate fixing, the slave table's name as RigheImportate and the
        /// authorization flag. Any previous RigheNuove table is dropped first, so earlier
        /// selections and edits on it are lost.
        /// </summary>
        private ResultEntity CreaResultRefresh()
        {
            DataDB db = DataDBFactory.DBCreate();
            ResultEntity resE = new ResultEntity();
            DataParameters parameters = Entity.GetDataParameters("Refresh");
            parameters.Add(new DataParameter("@Fixing", DataType.Double, Entity.Cambio.Fixing));
            parameters.Add(new DataParameter("RigheImportate", DataType.String, Entity.RigheDistintaEsistenti.Slave.TableName));
            ParametriAutorizzazioni(parameters);
            if (Entity.RigheNuove != null)
            {
                DropTempTable(Entity.RigheNuove);
            }

            // The last argument lists the columns CodDivisa, DataScadenza, Partita and DataDoc for
            // the new temp table.
            Entity.RigheNuove = CreateTempTableSP<RigaScadenzaDistinteDettagliata>("Righe", GetSPNameRefresh(), parameters, "CodDivisa, DataScadenza, Partita, DataDoc");
            resE.Data.Add(Entity.RigheNuove);
            // An empty result still returns the new table, with an informational message added. A
            // DBNull count is treated the same way as zero.
            object count = db.ExecuteScalar("Select count(*) from " + Entity.RigheNuove.TableName, (DataParameters)null);
            if ((count == DBNull.Value) || (Convert.ToInt32(count) == 0))
            {
                resE.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Info));
            }
            return resE;
        }

        /// <summary>
        /// Adds the SoloAutorizzate parameter expected by the refresh procedure. Without the
        /// authorization module it is false. With the module and a Scuna distinta it takes the
        /// value of AncheAltreAnagrafiche. With the module and any other type it takes the entity's
        /// SoloAutorizzate.
        /// </summary>
        private void ParametriAutorizzazioni(DataParameters par) {
            if(LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni)) {
                if(Entity.TipoDistinta == TipologiaDocumento.Scuna) {
                    if(Entity.AncheAltreAnagrafiche) {
                        par.Add(new DataParameter("SoloAutorizzate", DataType.Boolean, true));
                    } else {
                        par.Add(new DataParameter("SoloAutorizzate", DataType.Boolean, false));
                    }
                } else {
                    par.Add(new DataParameter("SoloAutorizzate", DataType.Boolean, Entity.SoloAutorizzate));
                }
            }
            else {
                par.Add(new DataParameter("SoloAutorizzate", DataType.Boolean, false));
            }
        }

        /// <summary>
        /// Picks rows greedily in due order until TotaleDaChiudere is used up or the distinta's row
        /// limit is reached. The last row taken is cut down to the remaining amount. It first
        /// clears every selection, recomputes amounts for the chosen rows and writes them back,
        /// then returns the refreshed table, the count picked and the selected closing total.
        /// </summary>
        private ResultEntity CreaResultChiusuraAutomatica()
        {
            DataDB db = DataDBFactory.DBCreate();
            int righeSelezionate = 0;
            decimal impChiusAllScad = 0;
            decimal impAllScad = 0;
            decimal differenza = Entity.TotaleDaChiudere;
            StringBuilder sbUpdate = new StringBuilder();
            sbUpdate.AppendFormat("UPDATE {0} SET IsSelected = @StatoRiga", Entity.RigheNuove.TableName);
            // Resets the whole table to Unselected, so manual selections made before the automatic
            // close are discarded.
            db.ExecuteScalar(sbUpdate.ToString(), new DataParameter("@StatoRiga", DataType.Int, (short)TempTableColumnIsSelected.Unselected));
            sbUpdate.Clear();
            sbUpdate.AppendFormat("SELECT * FROM {0} ", Entity.RigheNuove.TableName);
            // Only rows with a positive ImportoChiusura are candidates. The ORDER BY makes the
            // earliest-due rows within each currency get closed first.
            sbUpdate.Append("WHERE (ImportoChiusura > 0) ");
            sbUpdate.Append("ORDER BY CodDivisa,DataScadenza,Partita,NrRata");
            List<RigaScadenzaDistinteDettagliata> listaRigheSelez = db.ExecuteRead<List<RigaScadenzaDistinteDettagliata>>(sbUpdate.ToString());
            if(listaRigheSelez.Count > 0) {
                foreach (RigaScadenzaDistinteDettagliata riga in listaRigheSelez)
                {
                    // Example limit: with MaxNrScadenzeDistinta 10 and NrScadenzeDistinta 8, the
                    // loop stops after 2 rows. With TotaleDaChiudere zero or negative, no row is
                    // taken.
                    if (differenza <= 0 || righeSelezionate + Entity.NrScadenzeDistinta >= Entity.MaxNrScadenzeDistinta) {
                        break;
                    }
                    impChiusAllScad = riga.ImportoChiusura;
                    impAllScad = riga.ImportoChiusura;
                    riga.IsSelected = TempTableColumnIsSelected.Selected;
                    righeSelezionate++;
                    Entity.NrScadenzeSelezioneDistinta++;
                    // Trace with a total of 250 and rows of 100, 100 and 80. The first two rows
                    // are taken whole, leaving 50. The third is cut to 50 and differenza becomes
                    // 50 - 80 = -30, which stops the loop on the next row.
                    if (impAllScad < differenza)
                    {
                        differenza = differenza - impAllScad;
                    }
                    else if (riga.TipoDocumentoOriginale != TipologiaDocumento.AccontoScadenza) {
                        riga.ImportoChiusura = differenza;
                        riga.ImportoIncassatoPagato = differenza;
                        differenza = differenza - impAllScad;
                    } else {
                        riga.IsSelected = TempTableColumnIsSelected.Unselected;
                    }

                    // The sign convention follows the distinta type. For a row closed in full, the
                    // rounding is the gap between the collected/paid amount and the closing
                    // amount. For a row just cut, both amounts are equal, so it is 0.
                    if (Entity.TipoDistinta == TipologiaDocumento.Scuna) {
                        riga.Arrotondamento = riga.ImportoIncassatoPagato - riga.ImportoChiusura;
                    } else {
                        riga.Arrotondamento = riga.ImportoChiusura - riga.ImportoIncassatoPagato;
                    }

                    // In the base currency the VB amounts equal the document amounts and there is
                    // no exchange difference. Otherwise the per-row or the entity-wide rate
                    // converts them.
                    if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current)) {
                        
                        riga.ImportoIncassatoPagatoVB = riga.ImportoIncassatoPagato;
                        riga.ImportoChiusuraVB = riga.ImportoChiusura;
                        riga.ArrotondamentoVB = riga.Arrotondamento;
                        riga.ImportoDareVB = riga.ImportoDare;
                        riga.ImportoAvereVB = riga.ImportoAvere;
                        riga.DifferenzaCambioRiga = 0;
                    }
                    else if (Entity.DivisaSuRighe) {
                        Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, riga.Divisa, Entity.DataFixing);
                        riga.ImportoIncassatoPagatoVB = cambio.ControvaloreVB(riga.ImportoIncassatoPagato);
                        riga.ImportoChiusuraVB = cambio.ControvaloreVB(riga.ImportoChiusura);
                        riga.ArrotondamentoVB = cambio.ControvaloreVB(riga.Arrotondamento);
                        riga.ImportoDareVB = cambio.ControvaloreVB(riga.ImportoDare);
                        riga.ImportoAvereVB = cambio.ControvaloreVB(riga.ImportoAvere);
                        riga.DifferenzaCambioRiga = Entity.RicalcolaDifferenzaCambio(riga.ImportoChiusura,riga.ImportoDareVBApertura,riga.ImportoDareApertura, riga.ImportoAvereVBApertura, riga.ImportoAvereApertura,cambio);
                    }
                    else {
                        riga.ImportoIncassatoPagatoVB = Entity.Cambio.ControvaloreVB(riga.ImportoIncassatoPagato);
                        riga.ImportoChiusuraVB = Entity.Cambio.ControvaloreVB(riga.ImportoChiusura);
                        riga.ArrotondamentoVB = Entity.Cambio.ControvaloreVB(riga.Arrotondamento);
                        riga.ImportoDareVB = Entity.Cambio.ControvaloreVB(riga.ImportoDare);
                        riga.ImportoAvereVB = Entity.Cambio.ControvaloreVB(riga.ImportoAvere);
                        riga.DifferenzaCambioRiga = Entity.RicalcolaDifferenzaCambio(riga.ImportoChiusura, riga.ImportoDareVBApertura, riga.ImportoDareApertura, riga.ImportoAvereVBApertura, riga.ImportoAvereApertura);
                    }

                    // For a parcella the entity splits the withholdings using both the new closing
                    // amount and the row's original one. For other rows the net balance simply
                    // equals the collected/paid amount.
                    if(riga.IsParcella())
                    {
                        Entity.RicalcolaValoriPercipienti(riga, riga.ImportoChiusura, impChiusAllScad);
                    }
                    else {
                        riga.SaldoNetto = riga.ImportoIncassatoPagato;
                        riga.SaldoNettoVB = riga.ImportoIncassatoPagatoVB;
                    }
                }
                            
                sbUpdate.Clear();
                sbUpdate.AppendFormat("SELECT * FROM {0} T ", Entity.RigheNuove.TableName);
                // Writes back the whole list, including rows past the stopping point. Those rows
                // keep the Unselected state set at the start.
                db.ExecuteUpdate(listaRigheSelez, sbUpdate.ToString());
            }
            Refresh(Entity.RigheNuove);
            ResultEntity resE = new ResultEntity();
            resE.Data.Add(Entity.RigheNuove);
            resE.Data.Add("RigheSelezionate", righeSelezionate);
            sbUpdate.Clear();
            // Uses the literal 1 for the selected state when summing the closing total returned to
            // the screen.
            sbUpdate.AppendFormat("SELECT SUM(ImportoChiusura) FROM {0} T WHERE IsSelected = 1", Entity.RigheNuove.TableName);
            resE.Data.Add("ImportoChiusura", db.ExecuteScalar<decimal>(sbUpdate.ToString(), (DataParameters)null)); 
            return resE;
        }

        /// <summary>
        /// True when no row in RigheNuove has a state other than Unselected, meaning nothing is
        /// marked for import.
        /// </summary>
        private bool NoRigheSelezionate() {
            StringBuilder sbSelect = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            sbSelect.AppendFormat("SELECT IsSelected FROM {0} WHERE IsSelected <> {1}", Entity.RigheNuove.TableName, (short)TempTableColumnIsSelected.Unselected);
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sbSelect.ToString());
            return dt.Rows.Count <= 0;
        }

        /// <summary>
        /// Adds the closing amounts of selected new rows to existing master rows, in two passes
        /// split by which side the row's open balance sits on. New rows with Avere above Dare are
        /// added to the master's Dare. Rows with Dare above Avere are added to its Avere. Rows with
        /// equal sides are skipped.
        /// </summary>
        private void AggiornaDareAvereRigheEsistenti()
        {
            StringBuilder sbUpdate = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            sbUpdate.Clear();
            sbUpdate.AppendFormat("UPDATE Esistente SET ", Entity.RigheDistintaEsistenti.Master.TableName);
            // Example: two matching new rows with ImportoChiusura 100 and 40, both with Avere
            // above Dare, raise the master's ImportoDare by 140. The VB side is raised by the sum
            // of their ImportoChiusuraVB.
            sbUpdate.Append("Esistente.ImportoDare = Esistente.ImportoDare + ABS(Nuova.ImportoChiusura), ");
            sbUpdate.Append("Esistente.ImportoDareVB = Esistente.ImportoDareVB + ABS(Nuova.ImportoChiusuraVB) ");
            sbUpdate.Append("FROM (SELECT SUM(ISNULL(ImportoDare,0)) as ImportoDare, SUM(ISNULL(ImportoAvere,0)) as ImportoAvere, "); 
            sbUpdate.Append("SUM(ISNULL(ImportoDareVB,0)) as ImportoDareVB, SUM(ISNULL(ImportoAvereVB,0)) as ImportoAvereVB, ");
            sbUpdate.Append("SUM(ISNULL(ImportoChiusuraVB,0)) as ImportoChiusuraVB, SUM(ISNULL(ImportoChiusura,0)) as ImportoChiusura, IdAnagrafica, CodConto, ");
            sbUpdate.Append("CodDivisa, TipoScadenzaContabilizzata ");
            sbUpdate.AppendFormat("FROM {0} ", Entity.RigheNuove.TableName);
            sbUpdate.AppendFormat("WHERE IsSelected <> {0} AND (ISNULL(ImportoAvere,0) > ISNULL(ImportoDare,0)) ", (short)TempTableColumnIsSelected.Unselected, (short)TempTableColumnIsSelected.Selected);
            sbUpdate.Append("GROUP BY IdAnagrafica, TipoScadenzaContabilizzata, CodConto, CodDivisa) Nuova ");
            // The key is IdAnagrafica, CodConto, CodDivisa and TipoScadenzaContabilizzata. Groups
            // without a master row produce no update, and AggiungiRigheNuoveMaster inserts them
            // later.
            sbUpdate.AppendFormat("LEFT OUTER JOIN {0} Esistente ON  Esistente.IdAnagrafica = Nuova.IdAnagrafica AND Esistente.CodConto = Nuova.CodConto AND Esistente.CodDivisa = Nuova.CodDivisa AND Esistente.TipoScadenzaContabilizzata = Nuova.TipoScadenzaContabilizzata ", Entity.RigheDistintaEsistenti.Master.TableName);
            db.ExecuteCommand(sbUpdate.ToString());
            sbUpdate.Clear();
            sbUpdate.AppendFormat("UPDATE Esistente SET ", Entity.RigheDistintaEsistenti.Master.TableName);
            sbUpdate.Append("Esistente.ImportoAvere = Esistente.ImportoAvere + ABS(Nuova.ImportoChiusura), ");
            sbUpdate.Append("Esistente.ImportoAvereVB = Esistente.ImportoAvereVB + ABS(Nuova.ImportoChiusuraVB) ");
            sbUpdate.Append("FROM (SELECT SUM(ISNULL(ImportoDare,0)) as ImportoDare, SUM(ISNULL(ImportoAvere,0)) as ImportoAvere, ");
            sbUpdate.Append("SUM(ISNULL(ImportoDareVB,0)) as ImportoDareVB, SUM(ISNULL(ImportoAvereVB,0)) as ImportoAvereVB, ");
            sbUpdate.Append("SUM(ISNULL(ImportoChiusuraVB,0)) as ImportoChiusuraVB, SUM(ISNULL(ImportoChiusura,0)) as ImportoChiusura, IdAnagrafica, CodConto, ");
            sbUpdate.Append("CodDivisa, TipoScadenzaContabilizzata ");
            sbUpdate.AppendFormat("FROM {0} ", Entity.RigheNuove.TableName);
            sbUpdate.AppendFormat("WHERE IsSelected <> {0} AND ISNULL(ImportoDare,0) > (ISNULL(ImportoAvere,0)) ", (short)TempTableColumnIsSelected.Unselected, (short)TempTableColumnIsSelected.Selected);
            sbUpdate.Append("GROUP BY IdAnagrafica, CodConto, CodDivisa, TipoScadenzaContabilizzata) Nuova ");
            sbUpdate.AppendFormat("LEFT OUTER JOIN {0} Esistente ON  Esistente.IdAnagrafica = Nuova.IdAnagrafica AND Esistente.CodConto = Nuova.CodConto AND Esistente.CodDivisa = Nuova.CodDivisa AND Esistente.TipoScadenzaContabilizzata = Nuova.TipoScadenzaContabilizzata ", Entity.RigheDistintaEsistenti.Master.TableName);
            db.ExecuteCommand(sbUpdate.ToString());
        }

        /// <summary>
        /// Adds to each master row the sum of one column over the selected new rows sharing its
        /// key. The key is IdAnagrafica, CodConto, CodDivisa and TipoScadenzaContabilizzata. IsNull
        /// turns a missing sum into 0, so master rows without matches keep their value. Example: a
        /// master Arrotondamento of 2 with matching new rows of 1 and 0.5 becomes 3.5.
        /// </summary>
        private void AggiornaRigheEsistenti(string nomeCampo)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            sb.Clear();
            sb.AppendFormat("UPDATE {0} ", Entity.RigheDistintaEsistenti.Master.TableName);
            sb.AppendFormat("SET {0}.{1} = {0}.{1} + ", Entity.RigheDistintaEsistenti.Master.TableName, nomeCampo);
            sb.AppendFormat("IsNull((SELECT SUM({0}) ", nomeCampo);
            sb.AppendFormat("FROM {0} ", Entity.RigheNuove.TableName);
            sb.AppendFormat("WHERE {0}.IdAnagrafica = {1}.IdAnagrafica ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.RigheNuove.TableName);
            sb.AppendFormat("AND {0}.CodConto = {1}.CodConto ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.RigheNuove.TableName);
            sb.AppendFormat("AND {0}.CodDivisa = {1}.CodDivisa ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.RigheNuove.TableName);
            sb.AppendFormat("AND {0}.TipoScadenzaContabilizzata = {1}.TipoScadenzaContabilizzata ", Entity.RigheDistintaEsistenti.Master.TableName, Entity.RigheNuove.TableName);
            sb.AppendFormat("AND {0}.IsSelected <> {1}),0) ", Entity.RigheNuove.TableName, (short)TempTableColumnIsSelected.Unselected);

            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Builds the distinta totals from the non-deleted slave rows with one of four query
        /// variants, chosen by per-row currency and whether the type is Scuna. Some VB subtotals
        /// come from the selected rows in RigheNuove rather than from the slave table. The query
        /// results are read into an AggiornaDistintaResult.
        /// </summary>
        private AggiornaDistintaResult AggiornaResultTotaliDistinta() {
            StringBuilder sbSelect = new StringBuilder();
            sbSelect.Clear();
            if (Entity.DivisaSuRighe)
            {
                // With per-row currency, the VB figures are plain sums of stored VB columns, so no
                // conversion function is applied.
                if (Entity.TipoDistinta == TipologiaDocumento.Scuna)
                {
                    sbSelect.Append("SELECT SUM(ImportoIncassatoPagato) as Totale, SUM(ImportoChiusura) as Rate, ");
                    sbSelect.AppendFormat("(select Sum(ImportoIncassatoPagatoVB) from {0} WHERE IsSelected = {1}) as TotaleVB,", Entity.RigheNuove.TableName, (short)TempTableColumnIsSelected.Selected);
                    sbSelect.AppendFormat("(select Sum(ImportoChiusuraVB) from {0} WHERE IsSelected = {1}) as RateVB,", Entity.RigheNuove.TableName, (short)TempTableColumnIsSelected.Selected);
                    sbSelect.Append("Sum(DifferenzaCambioRiga) as DifferenzaCambioVB, ");
                    // ArrotondamentoVB is returned negated in the first three variants, but not in
                    // the last one.
                    sbSelect.Append("(Sum(ArrotondamentoVB)*-1) as ArrotondamentoVB ");
                    sbSelect.AppendFormat("From {0} ", Entity.RigheDistintaEsistenti.Slave.TableName);
                    sbSelect.Append("WHERE TempTableColumnState <> @cancellato");
                }
                else {
                    sbSelect.Append("SELECT SUM(SaldoNetto) as Totale, SUM(ImportoChiusura) as Rate, ");
                    sbSelect.AppendFormat("SUM(SaldoNettoVB) as TotaleVB,", Entity.RigheNuove.TableName, (short)TempTableColumnIsSelected.Selected);
                    sbSelect.AppendFormat("(select Sum(ImportoChiusuraVB) from {0} WHERE IsSelected = {1}) as RateVB,", Entity.RigheNuove.TableName, (short)TempTableColumnIsSelected.Selected);
                    sbSelect.Append("Sum(DifferenzaCambioRiga) as DifferenzaCambioVB, ");
                    sbSelect.Append("(Sum(ArrotondamentoVB)*-1) as ArrotondamentoVB ");
                    sbSelect.AppendFormat("From {0} ", Entity.RigheDistintaEsistenti.Slave.TableName);
                    sbSelect.Append("WHERE TempTableColumnState <> @cancellato");
                }
            }
            else
            {
                // Without per-row currency, VB totals are converted in SQL with
                // dbo.STDCalcolaControvaloreVB, using the entity's rate parameters bound below.
                if (Entity.TipoDistinta == TipologiaDocumento.Scuna)
                {
                    sbSelect.Append("SELECT SUM(ImportoIncassatoPagato) as Totale, ");
                    sbSelect.AppendFormat("dbo.STDCalcolaControvaloreVB((select Sum(ImportoIncassatoPagato) from {0} WHERE IsSelected = {1}), @fixing, @inverso, @tipoArrotondamento,@numeroDecimali) as TotaleVB, ", Entity.RigheNuove.TableName, (short)TempTableColumnIsSelected.Selected);
                    sbSelect.Append("SUM(ImportoChiusura) as Rate, ");
                    sbSelect.AppendFormat("dbo.STDCalcolaControvaloreVB((select Sum(ImportoChiusura) from {0} WHERE IsSelected = {1}), @fixing, @inverso, @tipoArrotondamento,@numeroDecimali) as RateVB, ", Entity.RigheNuove.TableName, (short)TempTableColumnIsSelected.Selected);
                    sbSelect.Append("Sum(DifferenzaCambioRiga) as DifferenzaCambioVB, ");
                    sbSelect.Append("(Sum(ArrotondamentoVB)*-1) as ArrotondamentoVB ");
                    sbSelect.AppendFormat("From {0} ", Entity.RigheDistintaEsistenti.Slave.TableName);
                    sbSelect.Append("WHERE TempTableColumnState <> @cancellato");
                }
                else
                {
                    // Rows with non-negative and negative SaldoNetto are combined with opposite
                    // signs for the withholdings before summing. Example for a non-negative row:
                    // ImportoChiusura 1000 with ImportoIrpef 200 and the other withholdings 0
                    // gives a Rate of 800. A negative row with the same figures would give 1200.
                    sbSelect.Append(";WITH TblTotali(Totale, TotaleVB, Rate, RateVB, DifferenzaCambioVB, ArrotondamentoVB) AS (");
                    sbSelect.Append("SELECT  SaldoNetto as Totale, SaldoNettoVB as TotaleVB, ");
                    sbSelect.Append("ImportoChiusura + t.ImportoInpsAzienda");
                    sbSelect.Append("+ t.ImportoInailAzienda - t.ImportoIrpef - t.EnasarcoPerc - t.ImportoInps- t.ImportoInail as Rate, "); 
                    sbSelect.Append("dbo.STDCalcolaControvaloreVB((ImportoChiusura + t.ImportoInpsAzienda ");
                    sbSelect.Append("+ t.ImportoInailAzienda - t.ImportoIrpef - t.EnasarcoPerc - t.ImportoInps- t.ImportoInail),@fixing, @inverso, @tipoArrotondamento,@numeroDecimali)");
                    sbSelect.Append("as RateVB, ");
                    sbSelect.Append("DifferenzaCambioRiga as DifferenzaCambioVB, ArrotondamentoVB as ArrotondamentoVB ");
                    sbSelect.AppendFormat("From {0} t ", Entity.RigheDistintaEsistenti.Slave.TableName);
                    sbSelect.Append("WHERE SaldoNetto > = 0 and TempTableColumnState <> @cancellato ");
                    sbSelect.Append("UNION ALL ");
                    sbSelect.Append("SELECT  SaldoNetto as Totale, SaldoNettoVB as TotaleVB,");
                    sbSelect.Append("ImportoChiusura - t.ImportoInpsAzienda ");
                    sbSelect.Append("- t.ImportoInailAzienda + t.ImportoIrpef + t.EnasarcoPerc + t.ImportoInps  + t.ImportoInail as Rate, "); 
                    sbSelect.Append("dbo.STDCalcolaControvaloreVB((ImportoChiusura - t.ImportoInpsAzienda ");
                    sbSelect.Append("- t.ImportoInailAzienda + t.ImportoIrpef + t.EnasarcoPerc + t.ImportoInps  + t.ImportoInail), @fixing, @inverso, @tipoArrotondamento,@numeroDecimali) ");
                    sbSelect.Append("as RateVB, ");
                    sbSelect.Append("DifferenzaCambioRiga as DifferenzaCambioVB, ArrotondamentoVB as ArrotondamentoVB ");
                    sbSelect.AppendFormat("From {0} t ", Entity.RigheDistintaEsistenti.Slave.TableName);
                    sbSelect.Append("WHERE SaldoNetto <  0 and TempTableColumnState <> @cancellato ) ");
                    sbSelect.Append("Select SUM(Totale) as Totale, SUM(totaleVB) as TotaleVB, SUM(Rate) as Rate, SUM(RateVB) as RateVB, ");
                    sbSelect.Append("SUM(DifferenzaCambioVB) as DifferenzaCambioVB, SUM(ArrotondamentoVB) as ArrotondamentoVB ");
                    sbSelect.Append("From TblTotali");
                }
            }

            // These bind the placeholders used by the conversion function. Every variant also uses
            // @cancellato to exclude slave rows marked Deleted.
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@fixing", DataType.Double, Entity.Cambio.Fixing));

            pars.Add(new DataParameter("@inverso",
                DataType.Boolean,
                Entity.Cambio.CambioInverso));
            pars.Add(new DataParameter("@tipoArrotondamento",
                DataType.Int,
                TipoArrotondamento.Euro));
            pars.Add(new DataParameter("@numeroDecimali",
                DataType.Int,
                Entity.Cambio.ValutaDocumento.FormatInfoValuta.DecimalNumber));

            pars.Add(new DataParameter("@cancellato", DataType.Int, TempTableColumnState.Deleted));
            return DataDBFactory.DBCreate().ExecuteRead<AggiornaDistintaResult>(sbSelect.ToString(), pars);
        }

        /// <summary>
        /// Adds a "no rows selected" message when RigheNuove is missing or has no selected row.
        /// Otherwise it warns about each subject whose closings do not fit the distinta type. It
        /// returns true only when no message was added, and derived engines may override it.
        /// </summary>
        protected virtual bool ControlliOk(AggiornaDistintaResult resultImportazione)
        {
            if (Entity.RigheNuove == null || NoRigheSelezionate())
            {
                resultImportazione.MessageList.Add(new MessageItem("Non sono state selezionate righe per l'importazione", -1));
            }
            else
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sbSelect = new StringBuilder();
                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("@Selezionato", DataType.Int, TempTableColumnIsSelected.Selected));
                pars.Add(new DataParameter("@Cancellato", DataType.Int, TempTableColumnState.Deleted));
                sbSelect.Clear();
                // For TipoAnagrafica 2 (ControlliFor) and 1 (ControlliCli), it sums
                // ImportoChiusura minus ArrotondamentoVB per subject, currency and account. The
                // rows summed are the selected new rows plus the non-deleted slave rows. The two
                // sets are full-joined on IdAnagrafica so that a subject present in only one set
                // still appears.
                sbSelect.Append(";WITH ControlliFor (RagioneSociale, IdAnagrafica, ImportoVB,  CodDivisa, CodConto )  AS ( ");
                sbSelect.AppendFormat("SELECT C.RagioneSociale, C.IdAnagrafica, SUM(ImportoVB - ArrotondamentoVB) AS ImportoVB, C.CodDivisa, C.CodConto "); 
                sbSelect.Append("FROM (SELECT RagioneSociale, IdAnagrafica, ImportoChiusura AS ImportoVB, ArrotondamentoVB, CodDivisa, CodConto ");
                sbSelect.AppendFormat("FROM {0} T ", Entity.RigheNuove.TableName);
                sbSelect.Append("WHERE ISSelected = 1 AND TipoAnagrafica = 2 ");
                sbSelect.Append("UNION ALL ");
                sbSelect.Append("SELECT RagioneSociale,IdAnagrafica, ImportoChiusura as ImportoVB, ArrotondamentoVB, CodDivisa, CodConto ");
                sbSelect.AppendFormat("FROM {0} A ", Entity.RigheDistintaEsistenti.Slave.TableName);
                sbSelect.Append("WHERE TempTableColumnState <> @Cancellato AND TipoAnagrafica = 2) AS C ");
                sbSelect.Append("GROUP BY C.RagioneSociale, C.IdAnagrafica, C.CodDivisa, C.CodConto ), ");
                sbSelect.Append("ControlliCli (RagioneSociale, IdAnagrafica, ImportoVB,  CodDivisa, CodConto) AS ( ");
                sbSelect.Append("SELECT C.RagioneSociale, C.IdAnagrafica, SUM(ImportoVB - ArrotondamentoVB) AS ImportoVB, C.CodDivisa, C.CodConto ");
                sbSelect.Append("FROM (SELECT T.RagioneSociale, T.IdAnagrafica, ImportoChiusura AS ImportoVB, T.ArrotondamentoVB, T.CodDivisa, T.CodConto ");
                sbSelect.AppendFormat("FROM {0} T ", Entity.RigheNuove.TableName);
                sbSelect.Append("WHERE ISSelected = 1 AND TipoAnagrafica = 1 ");
                sbSelect.Append("UNION ALL ");
                sbSelect.Append("SELECT RagioneSociale,IdAnagrafica, ImportoChiusura as ImportoVB, ArrotondamentoVB, CodDivisa, CodConto ");
                sbSelect.AppendFormat("FROM {0} A ", Entity.RigheDistintaEsistenti.Slave.TableName);
                sbSelect.Append("WHERE TempTableColumnState <> @Cancellato AND TipoAnagrafica = 1) AS C ");
                sbSelect.Append("GROUP BY C.RagioneSociale, C.IdAnagrafica, C.CodDivisa, C. CodConto) ");
                sbSelect.Append("SELECT ISNULL(F.RagioneSociale, C.RagioneSociale) AS RagioneSociale, (ISNULL(F.ImportoVB,0) + (ISNULL(C.ImportoVB,0))) AS TotaleVB, ISNULL(F.CodDivisa, C.CodDivisa) AS CodDivisa, ISNULL(F.CodConto, C.CodConto) AS CodConto ");
                sbSelect.Append("FROM ControlliFor F ");
                sbSelect.Append("FULL JOIN ControlliCli AS C ON F.Idanagrafica = C.IdAnagrafica ");
              
                // For Scuna, a subject is flagged when its TipoAnagrafica 1 total is zero while
                // the 2 total is not, or when the 1 total is below the absolute 2 total. The other
                // branch mirrors the test. Example for Scuna: totals of 100 and -150 are flagged
                // because 100 < 150.
                if (Entity.TipoDistinta == TipologiaDocumento.Scuna)
                {
                    sbSelect.Append("WHERE ((ISNULL(C.ImportoVB,0) = 0 AND ISNULL(F.ImportoVB,0) <> 0) OR ((ISNULL(C.ImportoVB,0) <> 0) AND (ISNULL(C.ImportoVB,0) < ABS(ISNULL(F.ImportoVB,0))))) ");
                }
                else
                {
                    sbSelect.Append("WHERE ((ISNULL(F.ImportoVB,0) = 0 AND ISNULL(C.ImportoVB,0) <> 0) OR ((ISNULL(F.ImportoVB,0) <> 0) AND (ISNULL(F.ImportoVB,0) < ABS(ISNULL(C.ImportoVB,0))))) ");
                }
                List<RigaScadenzaDistinteDettagliata> righeErroreFilter = db.ExecuteRead<List<RigaScadenzaDistinteDettagliata>>(sbSelect.ToString(), pars);
                if (righeErroreFilter.Count > 0)
                {
                    // One warning is added per offending row, with the subject's RagioneSociale
                    // filled into the message.
                    foreach (RigaScadenzaDistinteDettagliata item in righeErroreFilter)
                    {
                        resultImportazione.MessageList.Add(new MessageItem("Impossibile chiudere alcune rate del soggetto {0} perchè non congruenti col tipo di distinta, occorre deselezionarle", -1, MessageType.Warning, item.RagioneSociale));
                    }
                }
            }
            return resultImportazione.MessageList.IsEmpty;
        }

        /// <summary>
        /// Returns the master query. It groups a distinta's closing scadenze by subject, account,
        /// currency, document type and authorization state, and sums their amounts. The INTO target
        /// is TempTablePlaceHolder, so running the query creates and fills a table.
        /// </summary>
        private String GetSqlReadLetturaRaggruppate() {    
            StringBuilder sbSelect = new StringBuilder();
            // The CodConto comes from the opening scadenza Ape, found through LinkApertura and
            // RataApertura, and only where Ape.TipoDocumento is 21 or 22. The ImportoChiusura sign
            // depends on COGDistinte.TipoDocumento. When it is 23 the query takes Avere minus
            // Dare, otherwise Dare minus Avere. SaldoNetto for TipoAnagrafica 2 is read from
            // COGDistinteCalcoloSaldoNetto, and for other types it equals the closing amount.
            // Ordinamento joins the key fields with '|' to match the detail query.
            sbSelect.AppendFormat(
            @"SELECT COGScadenze.TipoAnagrafica, dbo.STDAnagrafiche.RagioneSociale, COGPrimeNoteRCont.CodConto, SUM(dbo.COGScadenze.ImportoDare) AS ImportoDare, 
                           SUM(dbo.COGScadenze.ImportoAvere) AS ImportoAvere, SUM(dbo.COGScadenze.Arrotondamento) AS Arrotondamento, SUM(dbo.COGScadenze.ImportoDareVB) AS ImportoDareVB,
                           SUM(dbo.COGScadenze.ImportoAvereVB) AS ImportoAvereVB, SUM(dbo.COGScadenze.ArrotondamentoVB) AS ArrotondamentoVB,
                           ImportoChiusura = CASE WHEN (COGDistinte.TipoDocumento = 23)
				                              THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare) 
				                              ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere) END,
                           SaldoNetto = CASE COGScadenze.TipoAnagrafica WHEN 2 
                                            THEN
                                                IsNull(COGDistinteCalcoloSaldoNetto.SaldoNetto,0) 


                                            ELSE
                                              CASE WHEN (COGDistinte.TipoDocumento = 23)
				                                         THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare) 
				                                         ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere) END END,
                           SaldoNettoVB = CASE COGScadenze.TipoAnagrafica WHEN 2 
                                            THEN
                                                IsNull(COGDistinteCalcoloSaldoNetto.SaldoNettoVB,0) 
                                            ELSE
                                              CASE WHEN (COGDistinte.TipoDocumento = 23)
				                                         THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare) 
				                                         ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere) END END,
                           ImportoIncassatoPagato = CASE WHEN (COGDistinte.TipoDocumento = 23)
				                                         THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare + COGScadenze.Arrotondamento) 
				                                         ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere  - COGScadenze.Arrotondamento) END,
                           dbo.COGScadenze.IdDistinta, dbo.COGScadenze.IdAnagrafica,  CogScadenze.TipoDocumento as TipoScadenzaContabilizzata, COGScadenze.CodDivisa,
                           CASE CogScadenze.TipoAnagrafica WHEN 2 THEN StdAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as SoggettoInfragruppo,
                           cast(COGScadenze.IdAnagrafica as varchar(10)) + '|' + cast(COGScadenze.IdDistinta  as varchar(10)) + '|' + COGPrimeNoteRCont.CodConto + '|' + cast(COGScadenze.TipoDocumento as varchar(10)) + '|' + COGScadenze.CodDivisa + '|' + cast(Ape.StatoAutorizzScad as varchar(1)) AS Ordinamento, Ape.StatoAutorizzScad
                           INTO {0} 
                           FROM COGScadenze
                           LEFT JOIN COGDistinte ON COGScadenze.IdDistinta = COGDistinte.IdDistinta 
                           INNER JOIN STDAnagrafiche ON COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica
                           LEFT JOIN COGScadenze Ape ON COGScadenze.LinkApertura = Ape.IdScadenza AND COGScadenze.RataApertura = Ape.NrRata
                           LEFT JOIN COGPrimeNoteRCont ON Ape.IdDoc = COGPrimeNoteRCont.IdPrimaNota AND Ape.TipoDocumento IN (21, 22) AND Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza
                           LEFT JOIN STDAnagraficaClienti ON CogScadenze.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica
                           LEFT JOIN STDAnagraficaFornitori ON CogScadenze.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica
                           LEFT JOIN COGDistinteCalcoloSaldoNetto ON COGScadenze.IdAnagrafica = COGDistinteCalcoloSaldoNetto.IdAnagrafica 
                                AND  COGScadenze.IdDistinta = COGDistinteCalcoloSaldoNetto.IdDistinta AND COGPrimeNoteRCont.CodConto =COGDistinteCalcoloSaldoNetto.CodConto 
                                AND COGPrimeNoteRCont.CodDivisa =COGDistinteCalcoloSaldoNetto.CodDivisa AND COGScadenze.TipoDocumento = COGDistinteCalcoloSaldoNetto.tipoDocumento
                           WHERE COGScadenze.IdDistinta = @IdDistinta
                           GROUP BY dbo.COGScadenze.IdAnagrafica, dbo.STDAnagrafiche.RagioneSociale, dbo.COGScadenze.IdDistinta, COGPrimeNoteRCont.CodConto, CogScadenze.TipoDocumento, COGScadenze.CodDivisa,
                           CogScadenze.TipoAnagrafica, STDAnagraficaFornitori.Infragruppo, STDAnagraficaClienti.Infragruppo, SaldoNetto, SaldoNettoVB, Ape.StatoAutorizzScad, COGDistinte.TipoDocumento
                           ORDER BY RagioneSociale, IdAnagrafica, TipoScadenzaContabilizzata, CodDivisa, CodConto", TempTablePlaceHolder);
                                
            return sbSelect.ToString();
        }

        /// <summary>
        /// Returns the detail query, one row per closing scadenza (Chiu) of the distinta, joined to
        /// its opening scadenza (Ape). The ImportoChiusura sign follows Entity.TipoDistinta rather
        /// than the distinta's TipoDocumento used by the master query.
        /// </summary>
        private String GetSqlReadLetturaDettaglio() {

            StringBuilder sbSelect = new StringBuilder();
                sbSelect.Append("SELECT Ape.TipoRata, Ape.IdScadenza, Ape.DataScadenza, Ape.Partita, Ape.NrRata, Ape.TipoAnagrafica, Ape.IdAnagrafica, Ape.TipoDocumento, ");
                sbSelect.Append("STDanagrafiche.RagioneSociale, Ape.CodDivisa, Chiu.ImportoDare, Chiu.ImportoAvere, ");
                sbSelect.Append("Ape.ImportoDareVB as ImportoDareVBApertura,  Ape.ImportoAvereVB as ImportoAvereVBApertura, Chiu.ImportoDareVB, Chiu.ImportoAvereVB, ");
                sbSelect.Append("Chiu.Arrotondamento, Chiu.ArrotondamentoVB, Chiu.IdTipologiaPagamento, ");
                sbSelect.Append("STDTipologiePagamento.Descrizione as Pagamento, Ape.Annotazioni, Ape.StatoEffetto, Chiu.IdBancaCliente, ");
                sbSelect.Append("Descrizione = CASE Ape.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Descrizione ELSE STDBancheFornitori.Descrizione END, ");
                sbSelect.Append("Abi = CASE Ape.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Abi ELSE STDBancheFornitori.Abi END, ");
                sbSelect.Append("Cab = CASE Ape.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Cab ELSE STDBancheFornitori.Cab END, ");
                sbSelect.Append("CircuitoBancario = CASE Ape.TipoAnagrafica WHEN 1 THEN STDBancheClienti.CircuitoBancario ELSE STDBancheFornitori.CircuitoBancario END, ");
                sbSelect.Append("Ape.IdBancaditta, STDBancheDitta.Descrizione as BancaDitta, Ape.NumeroDocumento, Ape.DataDoc, Chiu.IdDistinta, Ape.ImportoDare as ImportoDareApertura,  Ape.ImportoAvere as ImportoAvereApertura,");
                if (Entity.TipoDistinta == TipologiaDocumento.Scuna)
                {
                    sbSelect.Append("(Chiu.ImportoAvere - Chiu.ImportoDare) as ImportoChiusura, ");
                    sbSelect.Append("(Chiu.ImportoAvere - Chiu.ImportoDare + Chiu.Arrotondamento) as ImportoIncassatoPagato, ");
                }
                else
                {
                    sbSelect.Append("(Chiu.ImportoDare - Chiu.ImportoAvere) as ImportoChiusura, ");
                    sbSelect.Append("(Chiu.ImportoDare - Chiu.ImportoAvere - Chiu.Arrotondamento) as ImportoIncassatoPagato, ");
                }
                // The net balance removes Irpef, EnasarcoPerc and the rounded INPS and INAIL
                // percentage contributions. The contributions are prorated by the closed share
                // when both VB amounts are non-zero. Example: ContributoPercVB 50, Ape
                // ImportoInpsVB 200 and Chiu ImportoInpsVB 100 give 50 * (100/200) = 25
                // subtracted.
                sbSelect.Append("SaldoNetto = CASE WHEN Chiu.ImportoDare - Chiu.ImportoAvere >= 0 THEN  Chiu.ImportoDare - Chiu.ImportoAvere - IsNull(Chiu.ImportoIrpef,0) ");
                sbSelect.Append("- IsNull(Chiu.EnasarcoPerc,0) - dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPercVB,0) END, Chiu.CodDivisa) ");
                sbSelect.Append("- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPercVB,0) END, Chiu.CodDivisa) ");
                sbSelect.Append("ELSE Chiu.ImportoAvere - Chiu.ImportoDare - IsNull(Chiu.ImportoIrpef,0) - IsNull(Chiu.EnasarcoPerc,0)  ");
                sbSelect.Append(" - dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPercVB,0) END, Chiu.CodDivisa) ");
                sbSelect.Append("- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPercVB,0) END, Chiu.CodDivisa) END, ");
                sbSelect.Append("SaldoNettoVB = CASE WHEN Chiu.ImportoDareVB - Chiu.ImportoAvereVB >= 0 THEN  Chiu.ImportoDareVB - Chiu.ImportoAvereVB - IsNull(Chiu.ImportoIrpefVB,0) ");
                sbSelect.Append("- IsNull(Chiu.EnasarcoPercVB,0) - dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPercVB,0) END, Chiu.CodDivisa) ");
                sbSelect.Append("- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPercVB,0) END, Chiu.CodDivisa) ");
                sbSelect.Append("ELSE Chiu.ImportoAvereVB - Chiu.ImportoDareVB - IsNull(Chiu.ImportoIrpefVB,0) - IsNull(Chiu.EnasarcoPercVB,0)  ");
                sbSelect.Append(" - dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPercVB,0) END, Chiu.CodDivisa) ");
                sbSelect.Append("- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPercVB,0) END, Chiu.CodDivisa) END, ");
                // Perc is the closed share of the opening balance as a percentage, guarded against
                // a zero opening balance. Example: an opening balance of 400 and a closing of 100
                // give 25.
                sbSelect.Append("(CASE WHEN ABS(Ape.ImportoDare - Ape.ImportoAvere) = 0 THEN 0 ");
                sbSelect.Append("ELSE (ABS((Chiu.ImportoDare - Chiu.ImportoAvere))*100 / ABS(Ape.ImportoDare - Ape.ImportoAvere))END) as Perc, ");
                // The exchange difference compares the closing VB amount with the closing amount
                // valued at the opening rate. Zero amounts on the opening side give 0. Example:
                // opening Dare 100 and DareVB 90, closing Avere 100 and AvereVB 92, give 92 - 100
                // * 0.9 = 2.
                sbSelect.Append("(CASE WHEN Ape.ImportoDareVB > Ape.ImportoAvereVB ");
                sbSelect.Append("THEN  (CASE WHEN Ape.ImportoDare = 0 THEN 0  ");
                sbSelect.Append("ELSE (Chiu.ImportoAvereVB - (Chiu.ImportoAvere * (Ape.ImportoDareVB/Ape.ImportoDare))) END) ");
                sbSelect.Append("ELSE (CASE WHEN Ape.ImportoAvere = 0 THEN 0 ");
                sbSelect.Append("ELSE (Chiu.ImportoDare * (Ape.ImportoAvereVB /Ape.ImportoAvere)) - Chiu.ImportoDareVB END) END) as DifferenzaCambioRiga, Chiu.ImportoIrpef, ");
                sbSelect.Append("Chiu.ImportoInps, Chiu.ImportoInail, Chiu.ImportoEnasarco, Chiu.EnasarcoAz, Chiu.EnasarcoPerc, Chiu.ImportoIrpefVB, Chiu.ImportoInpsVB, ");
                sbSelect.Append("Chiu.ImportoInailVB, Chiu.ImportoEnasarcoVB, Chiu.EnasarcoAzVB, Chiu.EnasarcoPercVB, COGPrimeNoteRCont.CodConto, TipoDocOriginale = COGPrimeNoteTeste.TipoDocumento, ");
                sbSelect.Append("Chiu.TipoDocumento as TipoScadenzaContabilizzata, ");
                // Built from the same fields and separators as the master query's Ordinamento, so
                // the 1:N relation set up in Read pairs each detail row with its group.
                sbSelect.Append("cast(Chiu.IdAnagrafica as varchar(10)) + '|' + cast(Chiu.IdDistinta  as varchar(10)) + '|' + COGPrimeNoteRCont.CodConto + '|' + cast(Chiu.TipoDocumento as varchar(10)) + '|' + Chiu.CodDivisa + '|' + cast(Ape.StatoAutorizzScad as varchar(1)) AS Ordinamento, Ape.StatoAutorizzScad ");
                // The company INAIL and INPS shares use the same proration by closed VB share as
                // the SaldoNetto terms. Both the document and the VB columns receive the same
                // rounded value.
                sbSelect.Append(", ImportoInailAzienda = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailAzVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailAzVB,0) END, Chiu.CodDivisa), ");
                sbSelect.Append(" ImportoInailAziendaVB = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailAzVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailAzVB,0) END, Chiu.CodDivisa), ");
                sbSelect.Append(" ImportoInailPercVB = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPercVB,0) END, Chiu.CodDivisa), ");
                sbSelect.Append(" ImportoInpsAzienda = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoAzVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoAzVB,0) END, Chiu.CodDivisa), ");
                sbSelect.Append(" ImportoInpsAziendaVB = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoAzVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoAzVB,0) END, Chiu.CodDivisa), ");
                sbSelect.Append(" ImportoInpsPercVB = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPercVB,0) END, Chiu.CodDivisa) ");
                sbSelect.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                sbSelect.Append("FROM COGScadenze as Chiu ");
                sbSelect.Append("INNER JOIN STDAnagrafiche ON Chiu.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
                sbSelect.Append("LEFT JOIN COGScadenze as Ape ON Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata ");
                sbSelect.Append("LEFT JOIN COGPrimeNoteRCont ON Ape.IdDoc = COGPrimeNoteRCont.IdPrimaNota AND Ape.TipoDocumento IN (21, 22) AND Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
                sbSelect.Append("LEFT JOIN STDTipologiePagamento ON Ape.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
                sbSelect.Append("LEFT JOIN STDBancheDitta ON Ape.IdBancaDitta = STDBancheDitta.IdBanca ");
                sbSelect.Append("LEFT OUTER JOIN COGPrimeNoteTeste ON COGPrimeNoteRCont.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
                // Parcella data is joined by the opening document and type. When it is missing,
                // IsNull turns the contribution terms into 0.
                sbSelect.Append("LEFT OUTER JOIN PRCDatiParcelle P ON Ape.IdDoc = P.IdPrimaNota AND Ape.TipoDocumento = P.TipoDocumento ");
                sbSelect.Append("LEFT JOIN STDBancheClienti ON (Ape.IdAnagrafica = dbo.STDBancheClienti.IdAnagrafica AND Chiu.IdBancaCliente = dbo.STDBancheClienti.IdBanca) ");
                sbSelect.Append("LEFT JOIN STDBancheFornitori ON (Ape.IdAnagrafica = dbo.STDBancheFornitori.IdAnagrafica AND Chiu.IdBancaCliente = dbo.STDBancheFornitori.IdBanca) ");
                sbSelect.Append("WHERE Chiu.IdDistinta = @IdDistinta ");
                sbSelect.Append("ORDER BY DataScadenza, Partita, NrRata");
                return sbSelect.ToString();  
        }

    }

}
