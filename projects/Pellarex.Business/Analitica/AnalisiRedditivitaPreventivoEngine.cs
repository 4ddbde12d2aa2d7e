/*
 * Builds a pivot-ready dataset that sets consuntivo commessa movements beside preventivo
 * movements, plus three chart datasets grouped by TipoMovimento. Read fills the filter entity with
 * defaults: dates from January 1 of the application year to the application date, definitive
 * documents only, the NCP column list and any saved pivot layout. Action sends the "Refresh"
 * action to LeggiDatiPivot, which finds the NCP columns, collects the SQL parameters, joins the
 * consuntivo and preventivo SELECTs with UNION ALL into a temporary table, and then runs the pivot
 * and chart queries against that table. The filter builders and GetParametri test the same Entity
 * fields in the same way, so each @parameter named in the SQL has a matching DataParameter.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Interfaces;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine for the preventivo/consuntivo profitability view. Its only state is the entity
    /// exposed by Entity, and each refresh rebuilds every query from that entity's current filter
    /// values.
    /// </summary>
    public class AnalisiRedditivitaPreventivoEngine : DataViewEngineBase
    {
        protected AnalisiRedditivitaPreventivoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base mEntity. The cast throws InvalidCastException if mEntity holds
        /// any other entity type, so every member below works only while mEntity is an
        /// AnalisiRedditivitaPreventivoEntity.
        /// </summary>
        protected AnalisiRedditivitaPreventivoEntity Entity { get { return (AnalisiRedditivitaPreventivoEntity)mEntity; } }

        /// <summary>
        /// Runs the base read first so the entity exists before defaults are written on it. It then
        /// overwrites the filters on every read: for an application date D, both the consuntivo
        /// range (DataDa/DataA) and the preventivo range (DataDaPrev/DataAPrev) run from January 1
        /// of D's year to D.
        /// </summary>
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            this.Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            this.Entity.DataDaPrev = DateHelper.FirstDayOfYear(UserContext.Current.DataApplicazione);
            this.Entity.DataDa = DateHelper.FirstDayOfYear(UserContext.Current.DataApplicazione);
            this.Entity.DataAPrev = UserContext.Current.DataApplicazione;
            this.Entity.DataA = UserContext.Current.DataApplicazione;
            // By default only definitive movements are included. ConsideraDocumentiProvvisori and
            // ConsideraDocumentiIncerti are not touched here, and LeggiDatiConsuntivo adds one
            // view for each of the three flags that is set.
            this.Entity.ConsideraDocumentiDefinitivi = true;
            Entity.ChartProvideDataByColumns = true;
            // Stores the NCP list on the entity. LeggiDatiPivot reads the list from the database
            // again and does not use this copy.
            this.Entity.CampiNCP = LeggiCampiNCP();
            GetLayoutPivot();

            return Entity;
        }

        /// <summary>
        /// Looks up the predefined pivot layout for the key "AnalisiRedditivitaPreventivo" and the
        /// current user. When the returned definition is not valid, LayoutPivot keeps whatever
        /// value it already had.
        /// </summary>
        private void GetLayoutPivot()
        {
            PivotDataQueryDefinition mPivotPredefined = AlbeTorCommon.GetLayoutPivotPredefinito(AlbeTor, "AnalisiRedditivitaPreventivo", UserContext.Current.User);

            if (mPivotPredefined.IsValid)
            {
                Entity.LayoutPivot = mPivotPredefined.LayoutXML;
            }
        }

        /// <summary>
        /// Adds no checks of its own, so validation is whatever the base class performs.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Handles only "Refresh", matched exactly and case-sensitively. Any other action name
        /// returns null, not an empty ResultEntity, so callers must expect a null result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;

            if (actionName == "Refresh")
            {
                result = LeggiDatiPivot();
            }

            return result;
        }

        /// <summary>
        /// Queries the catalog views sys.tables and sys.columns for columns named NCP-something on
        /// ANAMovCommessaTeste and ANAMovCommessaRighe. Each match becomes a select item prefixed
        /// with the alias those tables carry in the queries below: T for teste, R for righe. For
        /// example, a righe column NCPx yields "R.NCPx AS [Righe-NCPx]".
        /// </summary>
        private string LeggiCampiNCP()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder ncpColumnNameSql = new StringBuilder();

            ncpColumnNameSql.Append("SELECT NomeCampo = CASE WHEN T.NAME = 'ANAMovCommessaTeste' THEN 'T' ");
            ncpColumnNameSql.Append("WHEN T.NAME = 'ANAMovCommessaRighe' THEN 'R'  ELSE '' END + '.' + C.name + ' AS ' + ");
            ncpColumnNameSql.Append("CASE WHEN T.NAME = 'ANAMovCommessaTeste' THEN '[Testa-' WHEN T.NAME = 'ANAMovCommessaRighe' ");
            ncpColumnNameSql.Append("THEN '[Righe-'  ELSE '' END + C.Name + ']' ");
            ncpColumnNameSql.Append("FROM sys.tables T ");
            ncpColumnNameSql.Append("INNER JOIN sys.columns C ON T.object_id = C.object_id ");
            ncpColumnNameSql.Append("INNER JOIN sys.types TT ON C.user_type_id = TT.user_type_id ");
            ncpColumnNameSql.Append(" WHERE ");
            // Because the WHERE keeps only these two tables, every item gets a '[Testa-' or
            // '[Righe-' alias. AggiungiCampiNCP relies on this when it searches each item for '['.
            ncpColumnNameSql.Append("(T.NAME = 'ANAMovCommessaTeste' OR T.NAME = 'ANAMovCommessaRighe') ");
            ncpColumnNameSql.Append("AND C.NAME LIKE 'NCP%' ");

            DataTable ncpTable = new DataTable();
            dataDB.ExecuteRead(ncpTable, ncpColumnNameSql.ToString());

            StringBuilder ncpSqlBuilder = new StringBuilder();

            // Each item is followed by ", ", so two columns give "T.NCPa AS [Testa-NCPa], R.NCPb
            // AS [Righe-NCPb], ". Callers can append the next select item directly after it. With
            // no NCP columns the result is the empty string, which every caller treats as no extra
            // columns.
            if (ncpTable.Rows.Count > 0)
            {
                foreach (DataRow ncpRow in ncpTable.Rows)
                {
                    ncpSqlBuilder.Append(DataTableHelper.GetField<string>(ncpRow, "NomeCampo"));
                    ncpSqlBuilder.Append(", ");
                }
            }

            return ncpSqlBuilder.ToString();
        }

        /// <summary>
        /// Runs the whole refresh. One batch creates the temp table from the consuntivo and
        /// preventivo halves, then the pivot rows and three chart datasets are read from that
        /// table. Data is filled only when the pivot query returns rows; otherwise Data stays empty
        /// and an informational message is returned.
        /// </summary>
        private ResultEntity LeggiDatiPivot()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameters param = new DataParameters();
            ResultEntity resultEntity = new ResultEntity();

            string sqlQueryConsuntivo = string.Empty;
            string sqlQueryPreventivo = string.Empty;

            // Read again from the database on every refresh rather than taken from
            // Entity.CampiNCP. The same string then drives all five places where NCP columns are
            // emitted.
            string campiNCP = LeggiCampiNCP();

            // Parameters for both halves go into one list because both halves run in the same
            // batch. @CodCommessa and @CodSottocommessa are shared by the consuntivo and
            // preventivo filter sets.
            GetParametri(param);

            // Both builders must emit their columns in the same order. UNION ALL pairs columns by
            // position, and the column names of the combined result come from the first select,
            // the consuntivo one.
            LeggiDatiConsuntivo(campiNCP, ref sqlQueryConsuntivo);
            LeggiDatiPreventivo(campiNCP, ref sqlQueryPreventivo);

            // The leading semicolon ends any statement before it, which SQL Server requires before
            // a WITH clause.
            sqlQuery.Append(";WITH AnalisiConsPrev as (");
            sqlQuery.Append(sqlQueryConsuntivo);
            sqlQuery.Append("UNION ALL ");
            sqlQuery.Append(sqlQueryPreventivo);
            sqlQuery.Append(") ");
            // Each row comes from only one half, so either its actual columns or its Prev columns
            // are zero. Each delta is therefore an actual value or a negated estimate, and summing
            // per group gives actual minus estimate. Example: a consuntivo row with CostoVB 100
            // and a preventivo row with CostoVBPrev 80 give DeltaCosto 100 and -80, which sum to
            // 20.
            sqlQuery.AppendFormat("SELECT *, DeltaCosto = (CostoVB - CostoVBPrev), DeltaRicavo = (RicavoVB - RicavoVBPrev), Delta = (Margine - MarginePrev)  INTO {0} from AnalisiConsPrev ORDER BY Anno DESC ", TempTablePlaceHolder);

            // The parameter list goes with this batch, the only statement in the method that
            // references @parameters. Later queries reach the table only through
            // tabellaTemporanea.TableName.
            TempTable tabellaTemporanea = CreateTempTable<RigaAnalisiRedditivitaPreventivo>("AnalisiRedditivitaPreventivo", sqlQuery.ToString(), param);

            StringBuilder mainQuery = new StringBuilder();

            // The pivot columns are listed explicitly. Quantita, DeltaCosto and DeltaRicavo stay
            // in the temp table but are not returned, while Delta (the margin difference) is
            // returned.
            mainQuery.Append("SELECT IdMovCommessa, Anno, Mese, Datareg, DataCompetenza, CodConto, TipoRipartizione, TipoMovimento, TipoDocumento, NumDoc, CodCommessa, CodSottocommessa, CodOperaio, CodArt, \r\n" +
                                   "\t                                   CodRuolo, CodMacchina, CodLavInterna, CodLavEsterna, CodMerc, CodLineaProdotto, CodUnitaBusiness, CodAnagLavorazioni, CodCentroLavoro, CodCausale, Servizio, CodCatServizi,\r\n                            RagSocCliente, RagSocFornitore, RagSocTerzista, NumeroPreventivo, CostoVB, RicavoVB, Margine, CostoVBPrev, RicavoVBPrev, MarginePrev, Delta ");

            // The NCP aliases are added as ", [Testa-x], [Righe-y], ". Removing the last two
            // characters strips the trailing ", " left by AggiungiCampiNCP, so the column list
            // ends cleanly before FROM.
            if (campiNCP.Length > 0)
            {
                mainQuery.Append(", ");
                AggiungiCampiNCP(mainQuery, campiNCP, TipoParseStringa.SoloAlias);
                mainQuery.Remove(mainQuery.Length - 2, 2);
            }

            mainQuery.AppendFormat(" FROM {0}", tabellaTemporanea.TableName);
            // Each Mese label starts with a two-digit month number, so a descending text sort
            // lists each year's months from December back to January.
            mainQuery.Append( " ORDER BY Anno DESC, Mese DESC ");

            DataTable pivotDataTable = new DataTable();
            dataDB.ExecuteRead(pivotDataTable, mainQuery.ToString());

            #region Query per dati grafico x TipoMovimento costo

            // Each chart dataset is three grouped SELECTs joined by UNION ALL, giving up to three
            // rows per TipoMovimento tagged by Serie: the estimate, the actual and their
            // difference. These queries run even when the pivot turns out empty, though their
            // results are then not returned.
            StringBuilder gridQueryGraficoCosto = new StringBuilder();

            gridQueryGraficoCosto.Append("SELECT TipoMovimento, Serie ='Costo Prev', SUM(CostoVBPrev) AS Valore ");
            gridQueryGraficoCosto.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);

                gridQueryGraficoCosto.Append("GROUP BY TipoMovimento ");
            gridQueryGraficoCosto.Append("UNION ALL ");

            gridQueryGraficoCosto.Append("SELECT TipoMovimento, Serie ='Costo', SUM(CostoVB) AS Valore ");
            gridQueryGraficoCosto.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);
                gridQueryGraficoCosto.Append("GROUP BY TipoMovimento ");

            gridQueryGraficoCosto.Append("UNION ALL ");

            gridQueryGraficoCosto.Append("SELECT TipoMovimento, Serie ='Delta', SUM(DeltaCosto) AS Valore ");
            gridQueryGraficoCosto.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);
                gridQueryGraficoCosto.Append("GROUP BY TipoMovimento ");


            // All three chart datasets use the same list item type, whose rows carry the
            // TipoMovimento, Serie and Valore columns selected above.
            List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> datiGraficoTipoMovimentazioneCosto = dataDB.ExecuteRead<List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione>>(gridQueryGraficoCosto.ToString());
            #endregion

            #region Query per dati grafico x TipoMovimento ricavo
            // Uses the same three-series pattern for revenue, with the DeltaRicavo column computed
            // when the temp table was filled.
            StringBuilder gridQueryGraficoRicavo = new StringBuilder();

            gridQueryGraficoRicavo.Append("SELECT TipoMovimento, Serie ='Ricavo Prev', SUM(RicavoVBPrev) AS Valore ");
            gridQueryGraficoRicavo.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);
                gridQueryGraficoRicavo.Append("GROUP BY TipoMovimento ");

            gridQueryGraficoRicavo.Append("UNION ALL ");

            gridQueryGraficoRicavo.Append("SELECT TipoMovimento, Serie ='Ricavo', SUM(RicavoVB) AS Valore ");
            gridQueryGraficoRicavo.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);
                gridQueryGraficoRicavo.Append("GROUP BY TipoMovimento ");

            gridQueryGraficoRicavo.Append("UNION ALL ");

            gridQueryGraficoRicavo.Append("SELECT TipoMovimento, Serie ='Delta', SUM(DeltaRicavo) AS Valore ");
            gridQueryGraficoRicavo.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);
                gridQueryGraficoRicavo.Append("GROUP BY TipoMovimento ");

                List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> datiGraficoTipoMovimentazioneRicavo = dataDB.ExecuteRead<List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione>>(gridQueryGraficoRicavo.ToString());
            #endregion

            #region Query per dati grafico x TipoMovimento margine

            // In the margin chart the 'Delta' series sums the Delta column, Margine minus
            // MarginePrev. Per TipoMovimento it is the actual margin less the estimated margin.
            StringBuilder gridQueryGraficoMargine = new StringBuilder();

            gridQueryGraficoMargine.Append("SELECT TipoMovimento, Serie ='Margine Prev', SUM(MarginePrev) AS Valore ");
            gridQueryGraficoMargine.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);
                gridQueryGraficoMargine.Append("GROUP BY TipoMovimento ");
            gridQueryGraficoMargine.Append("UNION ALL ");

            gridQueryGraficoMargine.Append("SELECT TipoMovimento, Serie ='Margine', SUM(Margine) AS Valore ");
            gridQueryGraficoMargine.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);
                gridQueryGraficoMargine.Append("GROUP BY TipoMovimento ");

            gridQueryGraficoMargine.Append("UNION ALL ");

            gridQueryGraficoMargine.Append("SELECT TipoMovimento, Serie ='Delta', SUM(Delta) AS Valore ");
            gridQueryGraficoMargine.AppendFormat("FROM {0} ", tabellaTemporanea.TableName);
                gridQueryGraficoMargine.Append("GROUP BY TipoMovimento ");


                List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> datiGraficoTipoMovimentazioneMargine = dataDB.ExecuteRead<List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione>>(gridQueryGraficoMargine.ToString());
            #endregion

            // On an empty result the message is added as Info with code -1. CampiNCP is returned
            // as the raw comma-separated list, trailing separator included.
            if (pivotDataTable.Rows.Count > 0)
            {
                resultEntity.Data.Add("DatiPivot", pivotDataTable);
                resultEntity.Data.Add("CampiNCP", campiNCP);
                resultEntity.Data.Add("GraficoDeltaCostoTipoMovimentazione", datiGraficoTipoMovimentazioneCosto);
                resultEntity.Data.Add("GraficoDeltaRicavoTipoMovimentazione", datiGraficoTipoMovimentazioneRicavo);
                resultEntity.Data.Add("GraficoDeltaMargineTipoMovimentazione", datiGraficoTipoMovimentazioneMargine);
            }
            else
            {
                resultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati", -1, MessageType.Info));
            }

            return resultEntity;
        }

        private void LeggiDatiPreventivo(string campiNCP, ref string sql)
        {
            StringBuilder sqlQueryPreventivo = new StringBuilder();

            // Descriptive columns follow one pattern: a null or empty code gives '', otherwise
            // 'code - description' from the joined lookup. For CodArt and Servizio, TipoArticolo =
            // 1 sends the article to Servizio and any other type to CodArt, so at most one of the
            // two is filled.
            sqlQueryPreventivo.Append("SELECT T.IdMovCommessa, YEAR(DataReg) AS Anno, \r\n" +
                                        "CASE MONTH(DataReg) \r\n" +
                                            "WHEN 1 THEN '01 - Gennaio' \r\n" +
                                            "WHEN 2 THEN '02 - Febbraio' \r\n" +
                                            "WHEN 3 THEN '03 - Marzo' \r\n" +
                                            "WHEN 4 THEN '04 - Aprile' \r\n" +
                                            "WHEN 5 THEN '05 - Maggio' \r\n" +
                                            "WHEN 6 THEN '06 - Giugno' \r\n" +
                                            "WHEN 7 THEN '07- Luglio' \r\n" +
                                            "WHEN 8 THEN '08 - Agosto' \r\n" +
                                            "WHEN 9 THEN '09 - Settembre' \r\n" +
                                            "WHEN 10 THEN '10 - Ottobre' \r\n" +
                                            "WHEN 11 THEN '11 - Novembre' \r\n" +
                                            "WHEN 12 THEN '12 - Dicembre' \r\n" +
                                        "END AS Mese, \r\n" +
                                        "T.DataReg, R.DataCompetenza,\r\n" +
                                        "CASE WHEN ISNULL(R.CodContoAnalitico, '') = '' THEN '' ELSE ISNULL(R.CodContoAnalitico, '') + ' - ' + PA.Descrizione END AS CodConto,\r\n" +
                                        "CASE T.TipoRipartizione \r\n" +
                                            "WHEN 0 THEN '0 - Costo' \r\n" +
                                            "WHEN 1 THEN '1 - Ricavo' \r\n" +
                                        "END AS TipoRipartizione, \r\n" +
                                       "CASE T.TipoMovimento\r\n" +
			                                "WHEN 0 THEN '0 - Non Definito'\r\n" +
			                                "WHEN 1 THEN '1 - Materiale'\r\n" +
			                                "WHEN 2 THEN '2 - Manodopera Interna'\r\n" +
			                                "WHEN 3 THEN '3 - Lav. Macchina Interna'\r\n" +
			                                "WHEN 4 THEN '4 - Lav. Terzista Esterna'\r\n" +
			                                "WHEN 5 THEN '5 - Generico'\r\n" +
			                                "WHEN 6 THEN '6 - Servizi'\r\n" +
			                                "WHEN 7 THEN '7 - Materiale Acquistato per commessa'\r\n" +
			                                "WHEN 8 THEN '8 - Materiale Rilevato su commessa'\r\n" +
                                            "WHEN 9 THEN '9 - Manodopera Esterna'\r\n" +
		                                "END AS TipoMovimento,  \r\n" +
                                        "CASE T.TipoDocumento WHEN 0 THEN 'Mov.Extracontabilli' ELSE TD.Descrizione END as TipoDocumento, '' AS NumDoc,\r\n" +
                                        "CASE ISNULL(R.CodCommessa, '') WHEN '' THEN '' ELSE ISNULL(R.CodCommessa, '') + ' - ' + COM.Descrizione END AS CodCommessa,\r\n" +
                                        "CASE ISNULL(R.CodSottocommessa, '') WHEN '' THEN '' ELSE ISNULL(R.CodSottocommessa, '') + ' - ' + SC.Descrizione END AS CodSottocommessa,\t\t\t\t\t\t\t\r\n" +
                                        "0 as CostoVB, 0 as RicavoVB, CostoVB as CostoVBPrev, RicavoVB as RicavoVBPrev, \r\n" +
                                        "CASE WHEN ISNULL(R.CodOperaio, '') = '' THEN '' ELSE ISNULL(R.CodOperaio, '') +' - ' + OP.Descrizione END AS CodOperaio, \r\n" +
                                        "ISNULL(P.NumeroPreventivo,'') AS NumeroPreventivo, \r\n" +
                                        "CASE WHEN ISNULL(R.CodArt, '') = '' THEN ''  \r\n" +
                                             "WHEN ISNULL(R.CodArt, '') <> '' AND ART.TipoArticolo <> 1 THEN ISNULL(R.CodArt, '') + ' - ' + ART.Descrizione \r\n" +
                                             "ELSE '' END AS CodArt,\r\n" +
                                        "CASE WHEN ISNULL(R.CodArt, '') = '' THEN ''  \r\n" +
                                             "WHEN ISNULL(R.CodArt, '') <> '' AND ART.TipoArticolo = 1 THEN ISNULL(R.CodArt, '') + ' - ' + ART.Descrizione \r\n" +
                                             "ELSE '' END AS Servizio,\r\n" +
                                        "CASE WHEN P.IdAnagrafica = 0 THEN ''  \r\n" +
                                             "WHEN P.IdAnagrafica <>  0  AND P.TipoAnagrafica = 1 THEN ANA.RagioneSociale  ELSE '' END AS RagSocCliente,\r\n" +
                                        "CASE WHEN P.IdAnagrafica = 0 THEN ''  \r\n" +
                                             "WHEN P.IdAnagrafica <>  0  AND P.TipoAnagrafica = 2 AND ISNULL(ANAF.Terzista,0) = 0 THEN ANA.RagioneSociale  ELSE '' END AS RagSocFornitore,\r\n" +
                                        "CASE WHEN P.IdAnagrafica = 0 THEN ''  \r\n" +
                                             "WHEN P.IdAnagrafica <>  0  AND P.TipoAnagrafica = 2 AND ISNULL(ANAF.Terzista,0) = 1 THEN ANA.RagioneSociale  ELSE '' END AS RagSocTerzista, \r\n" +
                                        "CASE WHEN ISNULL(R.CodRuolo, '') = '' THEN '' ELSE ISNULL(R.CodRuolo, '') +' - ' + RU.Descrizione END AS CodRuolo, \r\n" +
                                        "CASE WHEN ISNULL(R.CodMacchina, '') = '' THEN '' ELSE ISNULL(R.CodMacchina, '') +' - ' + MA.Descrizione END AS CodMacchina, \r\n" +
                                        "CASE WHEN ISNULL(R.CodLavInterna, '') = '' THEN '' ELSE ISNULL(R.CodLavInterna, '') +' - ' + LAVI.Descrizione END AS CodLavInterna, \r\n" +
                                        "CASE WHEN ISNULL(R.CodLavEsterna, '') = '' THEN '' ELSE ISNULL(R.CodLavEsterna, '') +' - ' + LAVE.Descrizione END AS CodLavEsterna, \r\n" +
                                        "R.Qta AS Quantita, \r\n" +
                                        "CASE WHEN ISNULL(R.CodMerc, '') = '' THEN '' ELSE ISNULL(R.CodMerc, '') +' - ' + MERC.Descrizione END AS CodMerc, \r\n" +
                                        "CASE WHEN ISNULL(ART.CodCatServizi, '') = '' THEN '' ELSE ISNULL(ART.CodCatServizi, '') + ' - ' + CATSERV.Descrizione END AS CodCatServizi,\r\n" +
                                        "CASE WHEN ISNULL(R.CodLineaProdotto, '') = '' THEN '' ELSE ISNULL(R.CodLineaProdotto, '') +' - ' + LP.Descrizione END AS CodLineaProdotto, \r\n" +
                                        "CASE WHEN ISNULL(R.CodUnitaBusiness, '') = '' THEN '' ELSE ISNULL(R.CodUnitaBusiness, '') +' - ' + UB.Descrizione END AS CodUnitaBusiness, \r\n" +
                                        "CASE WHEN ISNULL(R.CodAnagLavorazioni, '') = '' THEN '' ELSE ISNULL(R.CodAnagLavorazioni, '') +' - ' + ALAV.Descrizione END AS CodAnagLavorazioni, \r\n" +
                                        "CASE WHEN ISNULL(R.CodCentroLavoro, '') = '' THEN '' ELSE ISNULL(R.CodCentroLavoro, '') +' - ' + CL.Descrizione END AS CodCentroLavoro, \r\n" +
                                        "CASE WHEN ISNULL(T.CodCausale, '') = '' THEN '' ELSE ISNULL(T.CodCausale, '') +' - ' + CAU.Descrizione END AS CodCausale, ");

            // The NCP items are written here as full "T.x AS [Testa-x]" expressions. They resolve
            // against the T and R aliases of this FROM clause, and the list's trailing ", " makes
            // Margine the next select item.
            AggiungiCampiNCP(sqlQueryPreventivo, campiNCP, TipoParseStringa.AliasECampo);

            // Margine is zero on estimate rows, so margin totals over the temp table count only
            // actual movements. MarginePrev carries the estimate's revenue minus cost.
            sqlQueryPreventivo.Append("0 as Margine, R.RicavoVB - R.CostoVB AS MarginePrev ");


            // ANAPreventiviCommessa is joined only for headers with TipoDocumento = 20; for other
            // headers P is null and NumeroPreventivo falls back to ''. The WHERE always ends in a
            // complete condition, so AggiungiFiltriPreventivo can append clauses that start with
            // AND.
            sqlQueryPreventivo.AppendFormat("FROM ANAMovCommessaRighe R\r\n" +
                                              "INNER JOIN ANAMovCommessaTeste T on R.IdMovCommessa = T.IdMovCommessa \r\n" +
                                              "LEFT JOIN ANAPreventiviCommessa P on T.Iddoc = P.IdPreventivo and T.Tipodocumento = 20 \r\n" +
                                              "LEFT JOIN PRDOperai OP ON R.CodOperaio = OP.CodOperaio \r\n" +
                                              "LEFT JOIN MAGAnagraficaArticoli ART ON R.CodArt = ART.CodArt \r\n" +
                                              "LEFT JOIN ANARuoliAttivita RU ON R.CodRuolo = RU.CodRuolo \r\n" +
                                              "LEFT JOIN PRDMacchinari MA ON R.CodMacchina = MA.CodMacchina \r\n" +
                                              "LEFT JOIN MAGAnagraficaArticoli LAVI ON R.CodLavInterna = LAVI.CodArt \r\n" +
                                              "LEFT JOIN MAGAnagraficaArticoli LAVE ON R.CodLavEsterna = LAVE.CodArt \r\n" +
                                              "LEFT JOIN MAGCategorieMerceologiche MERC ON R.CodMerc = MERC.CodCatMerc \r\n" +
                                              "LEFT JOIN MAGCategorieServizi CATSERV ON ART.CodCatServizi = CATSERV.CodCatServizi\r\n" +
                                              "LEFT JOIN ANALineeProdotto LP ON R.CodLineaProdotto = LP.CodLineaProdotto \r\n" +
                                              "LEFT JOIN ANAUnitaBusiness UB ON R.CodUnitaBusiness = UB.CodUnitaBusiness \r\n" +
                                              "LEFT JOIN MAGAnagraficaArticoli ALAV ON R.CodAnagLavorazioni = ALAV.CodArt \r\n" +
                                              "LEFT JOIN PRDCentriLavoro CL ON R.CodCentroLavoro = CL.CodCentro \r\n" +
                                              "LEFT JOIN ANACausaliMovimenti CAU ON T.CodCausale = CAU.CodCausale \r\n" +
                                              "LEFT JOIN  STDTipologieDocumento TD ON T.Tipodocumento = TD.TipoDocumento\r\n" +
                                              "LEFT JOIN ANACommesse COM ON R.CodCommessa = COM.COdCommessa\r\n" +
                                              "LEFT JOIN ANASottoCommesse SC ON R.CodSottocommessa = SC.CodSottocommessa\r\n" +
                                              "LEFT JOIN ANAPianoConti PA ON R.CodContoAnalitico = PA.CodConto \r\n" +
                                              "LEFT JOIN STDAnagrafiche ANA ON P.IdAnagrafica = ANA.IdAnagrafica\r\n" +
                                              "LEFT JOIN STDAnagraficaFornitori ANAF ON ANA.IdAnagrafica = ANAF.IdAnagrafica\r\n" +
                                              "WHERE T.IdMovCommessa <> 0 AND T.TipoDocumento = @TipoDocumentoPreventivo ");

            AggiungiFiltriPreventivo(sqlQueryPreventivo);

            sql = sqlQueryPreventivo.ToString();
        }

        /// <summary>
        /// Appends one AND clause for each estimate filter that is set, where a zero id or a blank
        /// code means no filter. The tests must stay identical to the PARAMETRI PREVENTIVO block
        /// and the commessa tests in GetParametri, or the SQL would name a parameter that was never
        /// added.
        /// </summary>
        private void AggiungiFiltriPreventivo(StringBuilder sqlQueryPreventivo)
        {
            if (Entity.IdAnagrafica != 0)
            {
                sqlQueryPreventivo.Append("AND P.IdAnagrafica = @IdAnagrafica ");
            }

            // IdPreventivo filters on the header's IdDoc, the same column used to join
            // ANAPreventiviCommessa.
            if (Entity.IdPreventivo != 0)
            {
                sqlQueryPreventivo.Append("AND T.IdDoc = @IdPreventivoPrev ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                sqlQueryPreventivo.Append("AND R.CodCommessa = @CodCommessa ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.CodSottocommessa))
            {
                sqlQueryPreventivo.Append("AND R.CodSottocommessa = @CodSottocommessa ");
            }

            // The estimate period uses its own DataDaPrev/DataAPrev bounds, independent of the
            // consuntivo DataDa/DataA. Both ends are inclusive.
            if (!DBHelper.IsNullDate(Entity.DataDaPrev))
            {
                sqlQueryPreventivo.Append("AND DataReg >= @DataDaPrev ");
            }

            if (!DBHelper.IsNullDate(Entity.DataAPrev))
            {
                sqlQueryPreventivo.Append("AND DataReg <= @DataAPrev ");
            }
        }

        /// <summary>
        /// Builds the actual half. There is one sub-select for each enabled document-state view,
        /// joined with UNION ALL inside a derived table named Saldo. The result is grouped on every
        /// descriptive column so costs, revenues, quantities and margins are summed. Rows that
        /// share all descriptive values merge into one, even when they come from different views.
        /// </summary>
        private void LeggiDatiConsuntivo(string campiNCP, ref string sql)
        {
            StringBuilder sqlQueryDocDefinitivi = new StringBuilder();
            StringBuilder sqlQueryDocProvvisori = new StringBuilder();
            StringBuilder sqlQueryDocIncerti = new StringBuilder();
            StringBuilder sqlQuery = new StringBuilder();

            // Each flag adds its view's sub-select to its own builder. A builder that stays empty
            // is left out when the parts are joined below.
            if (Entity.ConsideraDocumentiDefinitivi)
            {
                GetDocumenti(sqlQueryDocDefinitivi, "ANAViewComMovimentiDefinitivi", campiNCP);
            }

            if (Entity.ConsideraDocumentiProvvisori)
            {
                GetDocumenti(sqlQueryDocProvvisori, "ANAViewComMovimentiProvvisori", campiNCP);
            }

            if (Entity.ConsideraDocumentiIncerti)
            {
                GetDocumenti(sqlQueryDocIncerti, "ANAViewComMovimentiIncerti", campiNCP);
            }

            // The Prev columns are zero and NumeroPreventivo is empty so this select lines up with
            // the estimate half. The column order here also sets the column names of the combined
            // result.
            sqlQuery.Append("SELECT IdMovCommessa, Anno, Mese, DataReg, DataCompetenza, CodConto, TipoRipartizione, TipoMovimento, TipoDocumento, NumDoc, CodCommessa, CodSottocommessa, SUM(CostoVB) As CostoVB, SUM(RicavoVB) As RicavoVB, \r\n" +
                        "0 as CostoVBPrev, 0 as RicavoVBPrev, CodOperaio, '' AS NumeroPreventivo, CodArt, Servizio, RagSocCliente, RagSocFornitore, RagSocTerzista, CodRuolo, CodMacchina, CodLavInterna, CodLavEsterna, SUM(Quantita) As Quantita, \r\n" +
                        "\t                    CodMerc,  CodCatServizi, CodLineaProdotto, CodUnitaBusiness, CodAnagLavorazioni, CodCentroLavoro, CodCausale, ");

            AggiungiCampiNCP(sqlQuery, campiNCP, TipoParseStringa.SoloAlias);

            sqlQuery.Append(" SUM(Margine) As Margine, 0 as MarginePrev FROM (");

            // UNION ALL is inserted only between non-empty parts. Example: with definitivi and
            // incerti enabled but not provvisori, the text becomes 'definitivi UNION ALL incerti';
            // with only provvisori enabled it is that part alone.
            if (sqlQueryDocDefinitivi.Length > 0)
            {
                sqlQuery.Append(sqlQueryDocDefinitivi.ToString());
            }

            if (sqlQueryDocProvvisori.Length > 0)
            {
                if (!string.IsNullOrWhiteSpace(sqlQueryDocDefinitivi.ToString()))
                {
                    sqlQuery.Append(" UNION ALL ");
                }

                sqlQuery.Append(sqlQueryDocProvvisori.ToString());
            }

            if (sqlQueryDocIncerti.Length > 0)
            {
                if (!string.IsNullOrWhiteSpace(sqlQueryDocDefinitivi.ToString()) || !string.IsNullOrWhiteSpace(sqlQueryDocProvvisori.ToString()))
                {
                    sqlQuery.Append(" UNION ALL ");
                }

                sqlQuery.Append(sqlQueryDocIncerti.ToString());
            }

            // The GROUP BY must list every non-aggregated column of the outer select, NCP aliases
            // included. Saldo exposes those aliases as plain column names because the inner
            // selects named them with AS [..].
            sqlQuery.Append(") AS Saldo GROUP BY IdMovCommessa, Anno, Mese, Datareg, DataCompetenza, CodConto, TipoRipartizione, TipoMovimento, TipoDocumento, NumDoc, CodCommessa, CodSottocommessa, CodOperaio, CodArt, \r\n" +
                                   "\t                                   CodRuolo, CodMacchina, CodLavInterna, CodLavEsterna, CodMerc, CodLineaProdotto, CodUnitaBusiness, CodAnagLavorazioni, CodCentroLavoro, CodCausale, Servizio, CodCatServizi,\r\n                            RagSocCliente, RagSocFornitore, RagSocTerzista ");

            // Uses the same separator handling as LeggiDatiPivot: ", " is put in front and the
            // trailing ", " left by AggiungiCampiNCP is removed.
            if (campiNCP.Length > 0)
            {
                sqlQuery.Append(", ");
                AggiungiCampiNCP(sqlQuery, campiNCP, TipoParseStringa.SoloAlias);
                sqlQuery.Remove(sqlQuery.Length - 2, 2);
            }

            sql = sqlQuery.ToString();
        }

        /// <summary>
        /// Adds only the parameters whose filters are active, using the same emptiness tests as
        /// AggiungiFiltri and AggiungiFiltriPreventivo. Parameters for both halves share one list.
        /// </summary>
        private void GetParametri(DataParameters pars)
        {
            #region PARAMETRI CONSUNTIVO 
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                pars.Add(new DataParameter("@CodCommessa", DataType.String, Entity.Commessa));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CodSottocommessa))
            {
                pars.Add(new DataParameter("@CodSottocommessa", DataType.String, Entity.CodSottocommessa));
            }

            if (!DBHelper.IsNullDate(Entity.DataDa))
            {
                pars.Add(new DataParameter("@DataDa", DataType.Date, Entity.DataDa));
            }

            if (!DBHelper.IsNullDate(Entity.DataA))
            {
                pars.Add(new DataParameter("@DataA", DataType.Date, Entity.DataA));
            }
            #endregion

            #region PARAMETRI PREVENTIVO

            // Always added, because the estimate WHERE references @TipoDocumentoPreventivo
            // whatever filters are set.
            pars.Add(new DataParameter("@TipoDocumentoPreventivo", DataType.Int, TipologiaDocumento.Preventivo));

            if (Entity.IdAnagrafica != 0)
            {
                pars.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            }

            if (Entity.IdPreventivo != 0)
            {
                pars.Add(new DataParameter("@IdPreventivoPrev", DataType.Int, Entity.IdPreventivo));
            }

            if (!DBHelper.IsNullDate(Entity.DataDaPrev))
            {
                pars.Add(new DataParameter("@DataDaPrev", DataType.Date, Entity.DataDaPrev));
            }

            if (!DBHelper.IsNullDate(Entity.DataAPrev))
            {
                pars.Add(new DataParameter("@DataAPrev", DataType.Date, Entity.DataAPrev));
            }
            #endregion
        }

        /// <summary>
        /// Appends one sub-select over the view named by nomeVista, aliased MOV, which must expose
        /// every MOV column used here. All values come from MOV. R and T appear in this query only
        /// through the NCP expressions, and the LEFT JOINs on ANAMOVCommessaRighe and
        /// ANAMOVCommessaTeste make them available.
        /// </summary>
        private void GetDocumenti(StringBuilder sql, string nomeVista, string campiNCP)
        {

            // TipoRipartizione and TipoMovimento pass through as stored codes. The counterpart
            // name goes to RagSocCliente for TipoAnagrafica 1, and for TipoAnagrafica 2 to
            // RagSocFornitore or RagSocTerzista according to ANAF.Terzista, with null counted as
            // 0. An IdAnagrafica of 0 leaves all three empty. CodCausale comes from
            // MOV.CodCausaleAnalitica.
            sql.Append("SELECT  MOV.IdMovCommessa, YEAR(MOV.DataReg) AS Anno,\r\n" +
                                        "CASE MONTH(MOV.DataReg)\r\n" +
                                            "WHEN 1 THEN '01 - Gennaio'\r\n" +
                                            "WHEN 2 THEN '02 - Febbraio'\r\n" +
                                            "WHEN 3 THEN '03 - Marzo'\r\n" +
                                            "WHEN 4 THEN '04 - Aprile'\r\n" +
                                            "WHEN 5 THEN '05 - Maggio'\r\n" +
                                            "WHEN 6 THEN '06 - Giugno'\r\n" +
                                            "WHEN 7 THEN '07- Luglio'\r\n" +
                                            "WHEN 8 THEN '08 - Agosto'\r\n" +
                                            "WHEN 9 THEN '09 - Settembre'\r\n" +
                                            "WHEN 10 THEN '10 - Ottobre'\r\n" +
                                            "WHEN 11 THEN '11 - Novembre'\r\n" +
                                            "WHEN 12 THEN '12 - Dicembre'\r\n" +
                                        "END AS Mese,\r\n" +
                                        "MOV.DataReg, MOV.DataCompetenza,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodContoAnalitico, '') = '' THEN '' ELSE ISNULL(MOV.CodContoAnalitico, '') + ' - ' + PA.Descrizione END AS CodConto,\r\n" +
                                        "MOV.TipoRipartizione, MOV.TipoMovimento, \r\n" +
                                        "CASE MOV.TipoDocumento WHEN 0 THEN 'Mov.Extracontabilli' ELSE TD.Descrizione END as TipoDocumento, NumDoc,\r\n" +
                                        "CASE ISNULL(MOV.CodCommessa, '') WHEN '' THEN '' ELSE ISNULL(MOV.CodCommessa, '') + ' - ' + COM.Descrizione END AS CodCommessa,\r\n" +
                                        "CASE ISNULL(MOV.CodSottocommessa, '') WHEN '' THEN '' ELSE ISNULL(MOV.CodSottocommessa, '') + ' - ' + SC.Descrizione END AS CodSottocommessa,\t\t\t\t\t\t\t\r\n" +
	                                    "MOV.CostoVB,\r\n" +
	                                    "MOV.RicavoVB,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodOperaio, '') = '' THEN '' ELSE ISNULL(MOV.CodOperaio, '') + ' - ' + OP.Descrizione END AS CodOperaio,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodArt, '') = '' THEN ''  \r\n" +
                                             "WHEN ISNULL(MOV.CodArt, '') <> '' AND ART.TipoArticolo <> 1 THEN ISNULL(MOV.CodArt, '') + ' - ' + ART.Descrizione \r\n" +
                                             "ELSE '' END AS CodArt,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodArt, '') = '' THEN ''  \r\n" +
                                             "WHEN ISNULL(MOV.CodArt, '') <> '' AND ART.TipoArticolo = 1 THEN ISNULL(MOV.CodArt, '') + ' - ' + ART.Descrizione \r\n" +
                                             "ELSE '' END AS Servizio,\r\n" +
                                        "CASE WHEN MOV.IdAnagrafica = 0 THEN ''  \r\n" +
                                             "WHEN MOV.IdAnagrafica <>  0  AND MOV.TipoAnagrafica = 1 THEN ANA.RagioneSociale  ELSE '' END AS RagSocCliente,\r\n" +
                                        "CASE WHEN MOV.IdAnagrafica = 0 THEN ''  \r\n" +
                                             "WHEN MOV.IdAnagrafica <>  0  AND MOV.TipoAnagrafica = 2 AND ISNULL(ANAF.Terzista,0) = 0 THEN ANA.RagioneSociale  ELSE '' END AS RagSocFornitore,\r\n" +
                                        "CASE WHEN MOV.IdAnagrafica = 0 THEN ''  \r\n" +
                                             "WHEN MOV.IdAnagrafica <>  0  AND MOV.TipoAnagrafica = 2 AND ISNULL(ANAF.Terzista,0) = 1 THEN ANA.RagioneSociale  ELSE '' END AS RagSocTerzista,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodRuolo, '') = '' THEN '' ELSE ISNULL(MOV.CodRuolo, '') + ' - ' + RU.Descrizione END AS CodRuolo,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodMacchina, '') = '' THEN '' ELSE ISNULL(MOV.CodMacchina, '') + ' - ' + MA.Descrizione END AS CodMacchina,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodLavInterna, '') = '' THEN '' ELSE ISNULL(MOV.CodLavInterna, '') + ' - ' + LAVI.Descrizione END AS CodLavInterna,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodLavEsterna, '') = '' THEN '' ELSE ISNULL(MOV.CodLavEsterna, '') + ' - '  + LAVE.Descrizione END AS CodLavEsterna,\r\n" +
                                        "MOV.Qta AS Quantita,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodMerc, '') = '' THEN '' ELSE ISNULL(MOV.CodMerc, '') + ' - ' + MERC.Descrizione END AS CodMerc,\r\n" +
                                        "CASE WHEN ISNULL(ART.CodCatServizi, '') = '' THEN '' ELSE ISNULL(ART.CodCatServizi, '') + ' - ' + CATSERV.Descrizione END AS CodCatServizi,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodLineaProdotto, '') = '' THEN '' ELSE ISNULL(MOV.CodLineaProdotto, '') + ' - ' + LP.Descrizione END AS CodLineaProdotto,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodUnitaBusiness, '') = '' THEN '' ELSE ISNULL(MOV.CodUnitaBusiness, '') + ' - ' + UB.Descrizione END AS CodUnitaBusiness,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodAnagLavorazioni, '') = '' THEN '' ELSE ISNULL(MOV.CodAnagLavorazioni, '') + ' - ' + ALAV.Descrizione END AS CodAnagLavorazioni,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodCentroLavoro, '') = '' THEN '' ELSE ISNULL(MOV.CodCentroLavoro, '') + ' - ' + CL.Descrizione END AS CodCentroLavoro,\r\n" +
                                        "CASE WHEN ISNULL(MOV.CodCausaleAnalitica, '') = '' THEN '' ELSE ISNULL(MOV.CodCausaleAnalitica, '') + ' - ' + CAU.Descrizione END AS CodCausale,\r\n" +
						                "" +
						                "");

            // The NCP items go in as full expressions. The list's trailing ", " separates them
            // from the Margine item that follows.
            AggiungiCampiNCP(sql, campiNCP, TipoParseStringa.AliasECampo);

            // Margine is computed per movement as revenue minus cost, so RicavoVB 150 and CostoVB
            // 100 give 50; LeggiDatiConsuntivo then sums it per group. The fixed WHERE condition
            // lets AggiungiFiltri start each clause with AND.
            sql.AppendFormat(" MOV.RicavoVB - MOV.CostoVB AS Margine \r\n" +
                            "FROM {0} MOV\r\n" +
                            "LEFT JOIN ANAMOVCommessaRighe R ON R.IdMovCommessa = MOV.IdMovCommessa AND R.IdRiga = MOV.IDRiga\r\n" +
                            "LEFT JOIN ANAMOVCommessaTeste T ON T.IdMovCommessa = MOV.IdMovCommessa\r\n" +
                            "LEFT JOIN PRDOperai OP ON MOV.CodOperaio = OP.CodOperaio \r\n" +
                            "LEFT JOIN MAGAnagraficaArticoli ART ON MOV.CodArt = ART.CodArt\r\n" +
                            "LEFT JOIN ANARuoliAttivita RU ON MOV.CodRuolo = RU.CodRuolo\r\n" +
                            "LEFT JOIN PRDMacchinari MA ON MOV.CodMacchina = MA.CodMacchina\r\n" +
                            "LEFT JOIN MAGAnagraficaArticoli LAVI ON MOV.CodLavInterna = LAVI.CodArt\r\n" +
                            "LEFT JOIN MAGAnagraficaArticoli LAVE ON MOV.CodLavEsterna = LAVE.CodArt\r\n" +
                            "LEFT JOIN MAGCategorieMerceologiche MERC ON MOV.CodMerc = MERC.CodCatMerc\r\n" +
                            "LEFT JOIN MAGCategorieServizi CATSERV ON ART.CodCatServizi = CATSERV.CodCatServizi\r\n" +
                            "LEFT JOIN ANALineeProdotto LP ON MOV.CodLineaProdotto = LP.CodLineaProdotto\r\n" +
                            "LEFT JOIN ANAUnitaBusiness UB ON MOV.CodUnitaBusiness = UB.CodUnitaBusiness\r\n" +
                            "LEFT JOIN MAGAnagraficaArticoli ALAV ON MOV.CodAnagLavorazioni = ALAV.CodArt \r\n" +
                            "LEFT JOIN PRDCentriLavoro CL ON MOV.CodCentroLavoro = CL.CodCentro \r\n" +
                            "LEFT JOIN ANACausaliMovimenti CAU ON MOV.CodCausaleAnalitica = CAU.CodCausale \r\n" +
                            "LEFT JOIN STDTipologieDocumento TD ON MOV.Tipodocumento = TD.TipoDocumento\r\n" +
                            "LEFT JOIN ANACommesse COM ON MOV.CodCommessa = COM.COdCommessa\r\n" +
                            "LEFT JOIN ANASottoCommesse SC ON MOV.CodSottocommessa = SC.CodSottocommessa\r\n" +
                            "LEFT JOIN ANAPianoConti PA ON MOV.CodContoAnalitico = PA.CodConto\r\n" +
                            "LEFT JOIN STDAnagrafiche ANA ON MOV.IdAnagrafica = ANA.IdAnagrafica\r\n" +
                            "LEFT JOIN STDAnagraficaFornitori ANAF ON ANA.IdAnagrafica = ANAF.IdAnagrafica\r\n" +
                            "WHERE MOV.IdMovCommessa <> 0 ", nomeVista);

            AggiungiFiltri(sql, "MOV");
        }

        private void AggiungiFiltri(StringBuilder sql, string nomeTabella)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                sql.AppendFormat("AND {0}.CodCommessa = @CodCommessa ", nomeTabella);
            }

            if (!string.IsNullOrWhiteSpace(Entity.CodSottocommessa))
            {
                sql.AppendFormat("AND {0}.CodSottocommessa = @CodSottocommessa ", nomeTabella);
            }

            if (!DBHelper.IsNullDate(Entity.DataDa))
            {
                sql.AppendFormat("AND {0}.DataReg >= @DataDa ", nomeTabella);
            }

            if (!DBHelper.IsNullDate(Entity.DataA))
            {
                sql.AppendFormat("AND {0}.DataReg <= @DataA ", nomeTabella);
            }
        }

        /// <summary>
        /// Rewrites the NCP list in one of three shapes: SoloAlias keeps only each item's bracketed
        /// alias, SoloCampo only the expression before AS, and AliasECampo the list as given. A
        /// null or blank list adds nothing, so callers that add their own separators check
        /// campiNCP.Length first.
        /// </summary>
        private void AggiungiCampiNCP(StringBuilder sqlQuery, string campiNCP, TipoParseStringa tipoParseStringa)
        {
            if (!string.IsNullOrWhiteSpace(campiNCP))
            {
                int index = 0;
                switch (tipoParseStringa)
                {

                    case TipoParseStringa.SoloAlias:

                        index = 0;
                        // Splitting on ',' leaves a blank last piece from the trailing separator,
                        // which the whitespace check skips. Example: ' R.NCPb AS [Righe-NCPb]'
                        // becomes '[Righe-NCPb]', appended as ' [Righe-NCPb], '. Every item from
                        // LeggiCampiNCP contains '[', so IndexOf finds a position.
                        foreach (string campo in campiNCP.Split(','))
                        {
                            if (!string.IsNullOrWhiteSpace(campo))
                            {
                                index = campo.IndexOf("[");
                                sqlQuery.Append(" ");
                                sqlQuery.Append(campo.Substring(index, campo.Length - index));
                                sqlQuery.Append(", ");
                            }
                        }
                        break;
                    case TipoParseStringa.SoloCampo:

                        index = 0;

                        // Here each expression comes after a ", " rather than before one. 'T.NCPa
                        // AS [Testa-NCPa]' gives ', T.NCPa ', keeping the space before AS.
                        foreach (string campo in campiNCP.Split(','))
                        {
                            if (!string.IsNullOrWhiteSpace(campo))
                            {
                                index = campo.IndexOf("AS");
                                sqlQuery.Append(", ");
                                sqlQuery.Append(campo.Substring(0, index));
                            }
                        }
                        break;
                    case TipoParseStringa.AliasECampo:

                        // Writes the list unchanged after a space, trailing ", " included, so the
                        // caller's next select item can follow directly.
                        sqlQuery.Append(" ");
                        sqlQuery.Append(campiNCP);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Version of the consuntivo filters for a query that uses the R and T aliases. The clauses
        /// are added to the referenced string and the same text is also returned. Commessa filters
        /// apply to R, and date bounds to T.DataReg.
        /// </summary>
        private string AggiungiFiltri(ref string sqlQueryDocIncerti)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                sqlQueryDocIncerti += "AND R.CodCommessa = @CodCommessa ";
            }

            if (!string.IsNullOrWhiteSpace(Entity.CodSottocommessa))
            {
                sqlQueryDocIncerti += "AND R.CodSottocommessa = @CodSottocommessa ";
            }

            if (!DBHelper.IsNullDate(Entity.DataDa))
            {
                sqlQueryDocIncerti += "AND T.DataReg >= @DataDa ";
            }

            if (!DBHelper.IsNullDate(Entity.DataA))
            {
                sqlQueryDocIncerti += "AND T.DataReg <= @DataA ";
            }

            return sqlQueryDocIncerti;
        }

        /// <summary>
        /// Returns a SQL fragment that starts with UNION ALL, so it can only follow a SELECT with
        /// the same columns: IdMovCommessa, IDRiga, CostoVB, RicavoVB and Qta. It reaches PASDoc
        /// documents from commessa rows through MAGMovTeste when TipoDocumento = 31. When the
        /// remaining quantity sums to non-zero, the value is cut to the unevaded share: CostoVB
        /// 100, QtaDettaglio 10 and Qta 4 give 100 - 100/10*4 = 60. Cost is kept only when the
        /// causale's TipoRipartizione is 0, revenue only when it is 1.
        /// </summary>
        private string SQLParzialeDDTNonEvasiPassivo (){
            return  "\r\n                UNION ALL\r\n\t            SELECT T.IdMovCommessa, R.IDRiga, \r\n\t\t                CostoVB = ROUND(CASE \r\n\t\t\t\t\t\t\t            WHEN cm.TipoRipartizione = 0 THEN\t\t   \r\n\t\t\t\t\t\t\t\t            CASE \r\n\t\t\t\t\t\t\t\t\t            WHEN SUM((IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0))) <> 0 THEN\r\n\t\t\t\t\t\t\t\t\t\t            SUM(R.CostoVB) - (SUM(R.CostoVB) / SUM(IsNull(de.QtaDettaglio, 0)) * IsNull(de.Qta, 0))\r\n\t\t\t\t\t\t\t\t            ELSE\r\n\t\t\t\t\t\t\t\t\t            SUM(R.CostoVB)\r\n\t\t\t\t\t\t\t\t            END\r\n\t\t\t\t\t\t\t            ELSE \r\n\t\t\t\t\t\t\t\t            0\r\n\t\t\t\t\t\t\t            END, 2),\t\t\t  \t   \r\n\r\n\t\t                RicavoVB = ROUND(CASE \r\n\t\t\t\t\t\t\t            WHEN cm.TipoRipartizione = 1 THEN\t\t   \r\n\t\t\t\t\t\t\t\t            CASE \r\n\t\t\t\t\t\t\t\t\t            WHEN SUM((IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0))) <> 0 THEN\r\n\t\t\t\t\t\t\t\t\t\t            SUM(R.RicavoVB) - (SUM(R.RicavoVB) / SUM(IsNull(de.QtaDettaglio, 0)) * IsNull(de.Qta, 0))\r\n\t\t\t\t\t\t\t\t            ELSE\r\n\t\t\t\t\t\t\t\t\t            SUM(R.RicavoVB)\r\n\t\t\t\t\t\t\t\t            END\r\n\t\t\t\t\t\t\t            ELSE \r\n\t\t\t\t\t\t\t\t            0\r\n\t\t\t\t\t\t\t            END, 2),\r\n\t\t\t\r\n\t\t\t            Qta = SUM((IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0))) \r\n                FROM ANAMovCommessaRighe R\r\n\t            INNER JOIN ANAMovCommessaTeste T ON R.IdMovCommessa = T.IdMovCommessa\t\t\r\n\t\t        LEFT JOIN MAGMovTeste mt ON T.IdDoc = mt.IdMovMag AND T.TipoDocumento = 31\t\r\n\t            LEFT JOIN PASDocTeste dt ON mt.IdDoc = dt.IdDoc \t\r\n\t            LEFT JOIN PASDocRighe dr ON dt.IdDoc = dr.IdDoc AND R.LinkIdRiga = dr.IdRiga\r\n\t            LEFT JOIN PASDocDettaglioMovimentazione dm ON dr.IdDoc = dm.IdDoc AND dr.IdRiga = dm.IdRiga AND dm.NrDettaglio = 1\r\n\t            LEFT JOIN PASDocDettaglioEvasione de ON dm.IdDoc = de.IdDoc AND dm.IdRiga = de.IdRiga AND dm.NrDettaglio = de.NrDettaglio AND dm.NrDettaglioMov = de.NrDettaglioMov\r\n\t            LEFT JOIN ANACausaliMovimenti cm ON dt.CodCausaleAnaCom = cm.CodCausale\r\n\r\n                WHERE T.IdMovCommessa <> 0 AND T.TipoDocumento <> 20 \r\n\t\t\t\t        AND dt.StatoChiusura <> 2 AND dr.TipoRiga <> 3 \r\n                        and dt.TipoDocumento = 12 AND dt.Registrato = 1  \r\n                        AND ISNULL(de.Chiusa,0) = 0 ";
        }
    }
}
