/*
 * Builds a profitability analysis of job (commessa) movements for a pivot grid and a chart. Read
 * fills default filters, the list of NCP columns and the user's default pivot layout. The
 * "Refresh" action runs LeggiDatiPivotNew, which builds one SELECT per chosen document view with
 * GetDocumenti and joins them with UNION ALL. It groups the combined rows into a temporary table,
 * then reads both the detail rows and the chart series from that table. One NCP column string from
 * LeggiCampiNCP feeds every query, and AggiungiCampiNCP reshapes it for each place it is used.
 * GetParametri and AggiungiFiltri must test the same conditions, so that every parameter the SQL
 * names is declared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine for a data view whose state lives in an AnalisiRedditivitaCommessaEntity, reached
    /// through the Entity property.
    /// </summary>
    public class AnalisiRedditivitaCommessaEngine : Pellarex.EstroAF.Engines.DataViewEngineBase
    {
        protected AnalisiRedditivitaCommessaEngine(string itemName) : base(itemName)
        { }

        protected AnalisiRedditivitaCommessaEntity Entity
        {
            // Casts the base-class entity field, so mEntity must hold an
            // AnalisiRedditivitaCommessaEntity or every Entity access throws InvalidCastException.
            get { return (AnalisiRedditivitaCommessaEntity)mEntity; }
        }

        /// <summary>
        /// Loads the entity through the base class, then overwrites its filters with defaults
        /// before the first refresh.
        /// </summary>
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // The period starts on 1 January of the application date's year. An application date
            // in May gives a range from 1 January to the end of May.
            Entity.DataDa = new DateTime(UserContext.Current.DataApplicazione.Year, 1, 1);
            // The end date comes from DateUtility.UltimoGiornoMese, using the application month
            // and year.
            Entity.DataA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            Entity.ChartProvideDataByColumns = true;
            // Only definitive documents are included by default. The provisional and uncertain
            // flags keep whatever base.Read left in them.
            Entity.ConsideraDocumentiDefinitivi = true;

            // The NCP string is stored on the entity here. LeggiDatiPivotNew reads the columns
            // again instead of reusing this copy.
            Entity.CampiNCP = LeggiCampiNCP();

            // Must run after base.Read, because it writes into the entity that call loads.
            GetLayoutPivot();
            return Entity;
        }

        private void GetLayoutPivot()
        {
            // Looks up the default layout saved under the "AnalisiRedditivitaCommessa" key for the
            // current user.
            var defaultPivot = AlbeTorCommon.GetLayoutPivotPredefinito(base.AlbeTor, "AnalisiRedditivitaCommessa", UserContext.Current.User);
            // When no valid default exists, the entity keeps the layout it already had.
            if (defaultPivot.IsValid)
            {
                Entity.LayoutPivot = defaultPivot.LayoutXML;
            }
        }

        protected override void CheckEntity(MessageList messageList)
        {
            // Adds no checks of its own beyond the base class.
            base.CheckEntity(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;

            // "Refresh" is the only action handled. Any other action name returns null.
            if (actionName == "Refresh")
                result = LeggiDatiPivotNew();

            return result;
        }

        /// <summary>
        /// Leggiamo i campi NCP della movimentazione di commessa, sia della testa che della riga
        /// </summary>
        private string LeggiCampiNCP()
        {
            // Reads the database catalog (sys.tables, sys.columns), not the data tables, to find
            // every column whose name starts with NCP in the job movement header and row tables.
            DataDB dbTest = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            // Each row becomes a select item with the table alias and a bracketed label. A header
            // column NCP1 yields "T.NCP1 AS [Testa-NCP1]", and a row column NCP2 yields "R.NCP2 AS
            // [Righe-NCP2]".
            query.Append("SELECT NomeCampo = CASE WHEN T.NAME = 'ANAMovCommessaTeste' THEN 'T' ");
            query.Append("WHEN T.NAME = 'ANAMovCommessaRighe' THEN 'R'  ELSE '' END + '.' + C.name + ' AS ' + ");
            query.Append("CASE WHEN T.NAME = 'ANAMovCommessaTeste' THEN '[Testa-' WHEN T.NAME = 'ANAMovCommessaRighe' ");
            query.Append("THEN '[Righe-'  ELSE '' END + C.Name + ']' ");
            query.Append("FROM sys.tables T ");
            query.Append("INNER JOIN sys.columns C ON T.object_id = C.object_id ");
            // The join to sys.types adds no output columns or filters.
            query.Append("INNER JOIN sys.types TT ON C.user_type_id = TT.user_type_id ");
            query.Append(" WHERE ");
            query.Append("(T.NAME = 'ANAMovCommessaTeste' OR T.NAME = 'ANAMovCommessaRighe') ");
            query.Append("AND C.NAME LIKE 'NCP%' ");
            DataTable dtCampiNCP = new DataTable();
            dbTest.ExecuteRead(dtCampiNCP, query.ToString());
            StringBuilder ncp = new StringBuilder();
            if (dtCampiNCP.Rows.Count > 0)
            {
                foreach (DataRow dr in dtCampiNCP.Rows)
                {
                    // Each item is preceded by ", ", so the result starts with a comma, for
                    // example ", T.NCP1 AS [Testa-NCP1], R.NCP2 AS [Righe-NCP2]". With no NCP
                    // columns the result is an empty string.
                    ncp.Append(", ");
                    ncp.Append(dr.GetField<string>("NomeCampo"));
                }
            }
            return ncp.ToString();
        }

        #region Dati analisi redditività - New

        /// <summary>
        /// Builds and runs the whole refresh: a grouped temporary table, then a detail read and a
        /// chart read over it, all packed into one ResultEntity.
        /// </summary>
        private ResultEntity LeggiDatiPivotNew()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder queryTabella = new StringBuilder();
            StringBuilder queryDefinitive = new StringBuilder();
            StringBuilder queryProvvisori = new StringBuilder();
            StringBuilder queryIncerte = new StringBuilder();
            DataParameters pars = new DataParameters();
            ResultEntity result = new ResultEntity();

            // Read again on every refresh, so NCP columns added to the tables since Read are
            // picked up.
            string campiNCPAggiuntivi = LeggiCampiNCP();
            // Each flag decides whether its view contributes a SELECT. A builder stays empty when
            // its flag is off, and the empty builders are skipped below.
            if (Entity.ConsideraDocumentiDefinitivi)
                GetDocumenti(queryDefinitive, "ANAViewComMovimentiDefinitivi", campiNCPAggiuntivi);
            if (Entity.ConsideraDocumentiProvvisori)
                GetDocumenti(queryProvvisori, "ANAViewComMovimentiProvvisori", campiNCPAggiuntivi);
            if (Entity.ConsideraDocumentiIncerti)
                GetDocumenti(queryIncerte, "ANAViewComMovimentiIncerti", campiNCPAggiuntivi);
            // Fills pars under the same conditions that AggiungiFiltri uses to add WHERE clauses
            // to each view query, so every @ name in the SQL has a value.
            GetParametri(pars);
            // The outer SELECT re-aggregates the union. Rows with identical descriptive columns
            // are merged, and CostoVB, RicavoVB, Quantita and Margine are summed.
            queryTabella.Append("SELECT IdMovCommessa, Anno, Mese, DataReg, DataCompetenza, CodConto, TipoRipartizione, TipoMovimento, TipoDocumento, NumDoc, CodCommessa, CodSottocommessa, SUM(CostoVB) As CostoVB, SUM(RicavoVB) As RicavoVB, \r\n                              CodOperaio, CodArt, CodRuolo, CodMacchina, CodLavInterna, CodLavEsterna, SUM(Quantita) As Quantita, CodMerc, CodLineaProdotto, CodUnitaBusiness, CodAnagLavorazioni,\r\n                               CodCentroLavoro, CodCausale, Servizio, CodCatServizi, RagSocCliente, RagSocFornitore, RagSocTerzista, ");
            // SoloAlias leaves a trailing ", " after the last NCP label, which separates it from
            // the SUM(Margine) that follows.
            AggiungiCampiNCP(queryTabella, campiNCPAggiuntivi, TipoParseStringa.SoloAlias);
            // SELECT ... INTO the placeholder makes this statement create and fill the temporary
            // table instead of returning rows.
            queryTabella.AppendFormat(" SUM(Margine) As Margine INTO {0} ", base.TempTablePlaceHolder);
            queryTabella.Append("FROM (");
            if (queryDefinitive.Length > 0)
                queryTabella.Append(queryDefinitive.ToString());

            if (queryProvvisori.Length > 0)
            {
                // A UNION ALL goes in only when an earlier part was written. For example, with
                // only provisional and uncertain views chosen, the text reads "FROM (provisional
                // UNION ALL uncertain) AS Saldo".
                if (!String.IsNullOrWhiteSpace(queryDefinitive.ToString()))
                    queryTabella.Append(" UNION ALL ");
                queryTabella.Append(queryProvvisori.ToString());
            }

            if (queryIncerte.Length > 0)
            {
                if (!String.IsNullOrWhiteSpace(queryDefinitive.ToString()) || !String.IsNullOrWhiteSpace(queryProvvisori.ToString()))
                    queryTabella.Append(" UNION ALL ");
                queryTabella.Append(queryIncerte.ToString());
            }
            queryTabella.Append(") AS Saldo ");
            // The GROUP BY must list every non-aggregated column of the outer SELECT, including
            // the NCP labels added below. Otherwise SQL Server rejects the statement.
            queryTabella.Append("GROUP BY IdMovCommessa, Anno, Mese, Datareg, DataCompetenza, CodConto, TipoRipartizione, TipoMovimento, TipoDocumento, NumDoc, CodCommessa, CodSottocommessa, CodOperaio, CodArt, \r\n\t                                   CodRuolo, CodMacchina, CodLavInterna, CodLavEsterna, CodMerc, CodLineaProdotto, CodUnitaBusiness, CodAnagLavorazioni, CodCentroLavoro, CodCausale, Servizio, CodCatServizi,\r\n                            RagSocCliente, RagSocFornitore, RagSocTerzista ");
            // The NCP labels are bracketed aliases from the inner SELECTs, and they are valid here
            // because the outer query reads from the derived table Saldo.
            if (campiNCPAggiuntivi.Length > 0)
            {
                queryTabella.Append(", ");
                AggiungiCampiNCP(queryTabella, campiNCPAggiuntivi, TipoParseStringa.SoloAlias);
                //taglio ultimi due caratteri
                queryTabella.Remove(queryTabella.Length - 2, 2);
            }
            // Mese holds text such as "05 - Maggio", so sorting it as text follows the month order
            // because of the two-digit prefix.
            queryTabella.Append(" ORDER BY Anno DESC, Mese DESC ");
            // The temp table is filled by SELECT INTO through TempTablePlaceHolder, and both
            // queryDettaglio and queryGrafico read from it.
            TempTable table = CreateTempTable<RigaAnalisiRedditivitaCommessa>("AnalisiRedditivitaCommessa", queryTabella.ToString(), pars);
            StringBuilder queryDettaglio = new StringBuilder();
            // Reads the grouped rows back with the same columns as the temporary table, except
            // Quantita, which is not selected here.
            queryDettaglio.Append("SELECT IdMovCommessa, Anno, Mese, Datareg, DataCompetenza, CodConto, TipoRipartizione, TipoMovimento, TipoDocumento, NumDoc, CodCommessa, CodSottocommessa, CodOperaio, CodArt, \r\n\t                                   CodRuolo, CodMacchina, CodLavInterna, CodLavEsterna, CodMerc, CodLineaProdotto, CodUnitaBusiness, CodAnagLavorazioni, CodCentroLavoro, CodCausale, Servizio, CodCatServizi,\r\n                            RagSocCliente, RagSocFornitore, RagSocTerzista, CostoVB, RicavoVB, Margine ");
            if (campiNCPAggiuntivi.Length > 0)
            {
                queryDettaglio.Append(", ");
                AggiungiCampiNCP(queryDettaglio, campiNCPAggiuntivi, TipoParseStringa.SoloAlias);
                //taglio ultimi due caratteri
                queryDettaglio.Remove(queryDettaglio.Length - 2, 2);
            }
            queryDettaglio.AppendFormat(" FROM {0}", table.TableName);
            queryDettaglio.Append(" ORDER BY Anno DESC, Mese DESC ");
            // dt receives the rows that go to the pivot grid.
            db.ExecuteRead(dt, queryDettaglio.ToString());

            StringBuilder queryGrafico = new StringBuilder();
            // Produces three series per TipoMovimento, one for cost, one for revenue and one for
            // margin. A movement type with total cost 100 and revenue 150 yields Costo 100, Ricavo
            // 150 and Margine 50, since each row's Margine is RicavoVB minus CostoVB.
            queryGrafico.Append("SELECT TipoMovimento, Serie ='Costo', SUM(CostoVB) AS Valore ");
            queryGrafico.AppendFormat("FROM {0} ", table.TableName);
            queryGrafico.Append("GROUP BY TipoMovimento ");
            queryGrafico.Append("UNION ALL ");
            queryGrafico.Append("SELECT TipoMovimento, Serie ='Ricavo', SUM(RicavoVB) AS Valore ");
            queryGrafico.AppendFormat("FROM {0} ", table.TableName);
            queryGrafico.Append("GROUP BY TipoMovimento ");
            queryGrafico.Append("UNION ALL ");
            queryGrafico.Append("SELECT TipoMovimento, Serie ='Margine', SUM(Margine) AS Valore ");
            queryGrafico.AppendFormat("FROM {0} ", table.TableName);
            queryGrafico.Append("GROUP BY TipoMovimento ");
            // Maps the chart rows straight into typed objects. The column names TipoMovimento,
            // Serie and Valore must match what that type expects.
            List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> lisTipoMovimentazione = db.ExecuteRead<List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione>>(queryGrafico.ToString());

            // DatiPivot is always returned, even when empty. The NCP list and chart data are added
            // only when rows exist.
            if (dt.Rows.Count > 0)
            {
                result.Data.Add("DatiPivot", dt);
                result.Data.Add("CampiNCP", campiNCPAggiuntivi);
                result.Data.Add("GraficoCommessaTipoMovimentazione", (IList)lisTipoMovimentazione);
            }
            else
            {
                result.Data.Add("DatiPivot", dt);
                // When nothing matches, the info message tells the user that no data was found for
                // the chosen filters.
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati", -1, MessageType.Info));
            }

            return result;
        }

        /// <summary>
        /// Parameters are added only for filters that are set, matching the clauses AggiungiFiltri
        /// writes. If one method's condition changes, the other must change with it.
        /// </summary>
        private void GetParametri(DataParameters pars)
        {
            if (!String.IsNullOrWhiteSpace(Entity.Commessa))
                pars.Add(new DataParameter("@CodCommessa", DataType.String, Entity.Commessa));
            if (!String.IsNullOrWhiteSpace(Entity.CodSottocommessa))
                pars.Add(new DataParameter("@CodSottocommessa", DataType.String, Entity.CodSottocommessa));
            if (!DBHelper.IsNullDate(Entity.DataDa))
                pars.Add(new DataParameter("@DataDa", DataType.Date, Entity.DataDa));
            if (!DBHelper.IsNullDate(Entity.DataA))
                pars.Add(new DataParameter("@DataA", DataType.Date, Entity.DataA));
        }

        /// <summary>
        /// Appends one complete SELECT over the given view, which the caller names as one of three
        /// movement views. Its columns must stay in the same order as the other views' SELECTs for
        /// UNION ALL to line up.
        /// </summary>
        private void GetDocumenti(StringBuilder sql, string nomeVista, string campiNCP)
        {
            // Most code columns become "code - description" labels, or an empty string when the
            // code is missing. An article splits into CodArt or Servizio depending on whether
            // ART.TipoArticolo is 1. The party becomes a customer name when TipoAnagrafica is 1,
            // and a supplier or subcontractor name when it is 2, chosen by the Terzista flag.
            sql.Append("SELECT  MOV.IdMovCommessa, YEAR(MOV.DataReg) AS Anno,\r\n                                        CASE MONTH(MOV.DataReg)\r\n                                            WHEN 1 THEN '01 - Gennaio'\r\n                                            WHEN 2 THEN '02 - Febbraio'\r\n                                            WHEN 3 THEN '03 - Marzo'\r\n                                            WHEN 4 THEN '04 - Aprile'\r\n                                            WHEN 5 THEN '05 - Maggio'\r\n                                            WHEN 6 THEN '06 - Giugno'\r\n                                            WHEN 7 THEN '07- Luglio'\r\n                                            WHEN 8 THEN '08 - Agosto'\r\n                                            WHEN 9 THEN '09 - Settembre'\r\n                                            WHEN 10 THEN '10 - Ottobre'\r\n                                            WHEN 11 THEN '11 - Novembre'\r\n                                            WHEN 12 THEN '12 - Dicembre'\r\n                                        END AS Mese,\r\n                                        MOV.DataReg, MOV.DataCompetenza,\r\n                                        CASE WHEN ISNULL(MOV.CodContoAnalitico, '') = '' THEN '' ELSE ISNULL(MOV.CodContoAnalitico, '') + ' - ' + PA.Descrizione END AS CodConto,\r\n                                        MOV.TipoRipartizione, MOV.TipoMovimento, \r\n                                        CASE MOV.TipoDocumento WHEN 0 THEN 'Mov.Extracontabilli' ELSE TD.Descrizione END as TipoDocumento, NumDoc,\r\n                                        CASE ISNULL(MOV.CodCommessa, '') WHEN '' THEN '' ELSE ISNULL(MOV.CodCommessa, '') + ' - ' + COM.Descrizione END AS CodCommessa,\r\n                                        CASE ISNULL(MOV.CodSottocommessa, '') WHEN '' THEN '' ELSE ISNULL(MOV.CodSottocommessa, '') + ' - ' + SC.Descrizione END AS CodSottocommessa,\t\t\t\t\t\t\t\r\n\t                                    MOV.CostoVB,\r\n\t                                    MOV.RicavoVB,\r\n                                        CASE WHEN ISNULL(MOV.CodOperaio, '') = '' THEN '' ELSE ISNULL(MOV.CodOperaio, '') + ' - ' + OP.Descrizione END AS CodOperaio,\r\n                                        CASE WHEN ISNULL(MOV.CodArt, '') = '' THEN ''  \r\n                                             WHEN ISNULL(MOV.CodArt, '') <> '' AND ART.TipoArticolo <> 1 THEN ISNULL(MOV.CodArt, '') + ' - ' + ART.Descrizione \r\n                                             ELSE '' END AS CodArt,\r\n                                        CASE WHEN ISNULL(MOV.CodArt, '') = '' THEN ''  \r\n                                             WHEN ISNULL(MOV.CodArt, '') <> '' AND ART.TipoArticolo = 1 THEN ISNULL(MOV.CodArt, '') + ' - ' + ART.Descrizione \r\n                                             ELSE '' END AS Servizio,\r\n                                        CASE WHEN MOV.IdAnagrafica = 0 THEN ''  \r\n                                             WHEN MOV.IdAnagrafica <>  0  AND MOV.TipoAnagrafica = 1 THEN ANA.RagioneSociale  ELSE '' END AS RagSocCliente,\r\n                                        CASE WHEN MOV.IdAnagrafica = 0 THEN ''  \r\n                                             WHEN MOV.IdAnagrafica <>  0  AND MOV.TipoAnagrafica = 2 AND ISNULL(ANAF.Terzista,0) = 0 THEN ANA.RagioneSociale  ELSE '' END AS RagSocFornitore,\r\n                                        CASE WHEN MOV.IdAnagrafica = 0 THEN ''  \r\n                                             WHEN MOV.IdAnagrafica <>  0  AND MOV.TipoAnagrafica = 2 AND ISNULL(ANAF.Terzista,0) = 1 THEN ANA.RagioneSociale  ELSE '' END AS RagSocTerzista,\r\n                                        CASE WHEN ISNULL(MOV.CodRuolo, '') = '' THEN '' ELSE ISNULL(MOV.CodRuolo, '') + ' - ' + RU.Descrizione END AS CodRuolo,\r\n                                        CASE WHEN ISNULL(MOV.CodMacchina, '') = '' THEN '' ELSE ISNULL(MOV.CodMacchina, '') + ' - ' + MA.Descrizione END AS CodMacchina,\r\n                                        CASE WHEN ISNULL(MOV.CodLavInterna, '') = '' THEN '' ELSE ISNULL(MOV.CodLavInterna, '') + ' - ' + LAVI.Descrizione END AS CodLavInterna,\r\n                                        CASE WHEN ISNULL(MOV.CodLavEsterna, '') = '' THEN '' ELSE ISNULL(MOV.CodLavEsterna, '') + ' - '  + LAVE.Descrizione END AS CodLavEsterna,\r\n                                        MOV.Qta AS Quantita,\r\n                                        CASE WHEN ISNULL(MOV.CodMerc, '') = '' THEN '' ELSE ISNULL(MOV.CodMerc, '') + ' - ' + MERC.Descrizione END AS CodMerc,\r\n                                        CASE WHEN ISNULL(ART.CodCatServizi, '') = '' THEN '' ELSE ISNULL(ART.CodCatServizi, '') + ' - ' + CATSERV.Descrizione END AS CodCatServizi,\r\n                                        CASE WHEN ISNULL(MOV.CodLineaProdotto, '') = '' THEN '' ELSE ISNULL(MOV.CodLineaProdotto, '') + ' - ' + LP.Descrizione END AS CodLineaProdotto,\r\n                                        CASE WHEN ISNULL(MOV.CodUnitaBusiness, '') = '' THEN '' ELSE ISNULL(MOV.CodUnitaBusiness, '') + ' - ' + UB.Descrizione END AS CodUnitaBusiness,\r\n                                        CASE WHEN ISNULL(MOV.CodAnagLavorazioni, '') = '' THEN '' ELSE ISNULL(MOV.CodAnagLavorazioni, '') + ' - ' + ALAV.Descrizione END AS CodAnagLavorazioni,\r\n                                        CASE WHEN ISNULL(MOV.CodCentroLavoro, '') = '' THEN '' ELSE ISNULL(MOV.CodCentroLavoro, '') + ' - ' + CL.Descrizione END AS CodCentroLavoro,\r\n                                        CASE WHEN ISNULL(MOV.CodCausaleAnalitica, '') = '' THEN '' ELSE ISNULL(MOV.CodCausaleAnalitica, '') + ' - ' + CAU.Descrizione END AS CodCausale,\r\n\t\t\t\t\t\t\t            MOV.RicavoVB - MOV.CostoVB AS Margine ");
            // AliasECampo appends the full "T.x AS [Testa-x]" items. Their leading comma follows
            // the Margine column directly.
            AggiungiCampiNCP(sql, campiNCP, TipoParseStringa.AliasECampo);
            // The joins to R and T supply the T. and R. prefixes used by the NCP items. The WHERE
            // clause ends with a condition so that AggiungiFiltri can append plain "AND" clauses.
            sql.AppendFormat("\r\n                            FROM {0} MOV\r\n                            LEFT JOIN ANAMOVCommessaRighe R ON R.IdMovCommessa = MOV.IdMovCommessa AND R.IdRiga = MOV.IDRiga\r\n                            LEFT JOIN ANAMOVCommessaTeste T ON T.IdMovCommessa = MOV.IdMovCommessa\r\n                            LEFT JOIN PRDOperai OP ON MOV.CodOperaio = OP.CodOperaio \r\n                            LEFT JOIN MAGAnagraficaArticoli ART ON MOV.CodArt = ART.CodArt\r\n                            LEFT JOIN ANARuoliAttivita RU ON MOV.CodRuolo = RU.CodRuolo\r\n                            LEFT JOIN PRDMacchinari MA ON MOV.CodMacchina = MA.CodMacchina\r\n                            LEFT JOIN MAGAnagraficaArticoli LAVI ON MOV.CodLavInterna = LAVI.CodArt\r\n                            LEFT JOIN MAGAnagraficaArticoli LAVE ON MOV.CodLavEsterna = LAVE.CodArt\r\n                            LEFT JOIN MAGCategorieMerceologiche MERC ON MOV.CodMerc = MERC.CodCatMerc\r\n                            LEFT JOIN MAGCategorieServizi CATSERV ON ART.CodCatServizi = CATSERV.CodCatServizi\r\n                            LEFT JOIN ANALineeProdotto LP ON MOV.CodLineaProdotto = LP.CodLineaProdotto\r\n                            LEFT JOIN ANAUnitaBusiness UB ON MOV.CodUnitaBusiness = UB.CodUnitaBusiness\r\n                            LEFT JOIN MAGAnagraficaArticoli ALAV ON MOV.CodAnagLavorazioni = ALAV.CodArt \r\n                            LEFT JOIN PRDCentriLavoro CL ON MOV.CodCentroLavoro = CL.CodCentro \r\n                            LEFT JOIN ANACausaliMovimenti CAU ON MOV.CodCausaleAnalitica = CAU.CodCausale \r\n                            LEFT JOIN STDTipologieDocumento TD ON MOV.Tipodocumento = TD.TipoDocumento\r\n                            LEFT JOIN ANACommesse COM ON MOV.CodCommessa = COM.COdCommessa\r\n                            LEFT JOIN ANASottoCommesse SC ON MOV.CodSottocommessa = SC.CodSottocommessa\r\n                            LEFT JOIN ANAPianoConti PA ON MOV.CodContoAnalitico = PA.CodConto\r\n                            LEFT JOIN STDAnagrafiche ANA ON MOV.IdAnagrafica = ANA.IdAnagrafica\r\n                            LEFT JOIN STDAnagraficaFornitori ANAF ON ANA.IdAnagrafica = ANAF.IdAnagrafica\r\n                            WHERE MOV.IdMovCommessa <> 0 ", nomeVista);
            // The filters are applied inside each view query, before the outer grouping.
            AggiungiFiltri(sql, "MOV");
        }

        /// <summary>
        /// Rewrites the comma-led NCP string from LeggiCampiNCP into one of three forms: bracketed
        /// aliases only, source columns only, or the items unchanged. Nothing is appended when the
        /// string is empty or blank.
        /// </summary>
        private void AggiungiCampiNCP(StringBuilder sqlQuery, string campiNCP, TipoParseStringa tipoParseStringa)
        {
            if (!string.IsNullOrWhiteSpace(campiNCP))
            {
                int indiceSplit = 0;
                switch (tipoParseStringa)
                {
                    // Keeps only the bracketed alias of each item and writes it as " [Testa-NCP1],
                    // ". The trailing ", " is what the outer SELECT needs before SUM(Margine). The
                    // GROUP BY and queryDettaglio callers strip it with Remove(Length - 2, 2). Splitting
                    // on ',' relies on column names without commas.
                    case TipoParseStringa.SoloAlias:
                        indiceSplit = 0;
                        foreach (string campo in campiNCP.Split(','))
                        {
                            if (!string.IsNullOrWhiteSpace(campo))
                            {
                                indiceSplit = campo.IndexOf("[");
                                sqlQuery.Append(" ");
                                sqlQuery.Append((campo.Substring(indiceSplit, campo.Length - indiceSplit)));
                                sqlQuery.Append(", ");
                            }
                        }
                        break;
                    // Keeps the text before "AS" in each item, each preceded by ", ". For example,
                    // " T.NCP1 AS [Testa-NCP1]" becomes ", T.NCP1 ".
                    case TipoParseStringa.SoloCampo:
                        indiceSplit = 0;
                        foreach (string campo in campiNCP.Split(','))
                        {
                            if (!string.IsNullOrWhiteSpace(campo))
                            {
                                indiceSplit = campo.IndexOf("AS");
                                sqlQuery.Append(", ");
                                sqlQuery.Append(campo.Substring(0, indiceSplit));
                            }
                        }
                        break;
                    case TipoParseStringa.AliasECampo:
                        // Leaves the items as they are. The string's own leading comma joins it to
                        // the column before it.
                        sqlQuery.Append(" ");
                        sqlQuery.Append(campiNCP);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds an AND clause on the given alias for each filter that is set. The date range
        /// applies to DataCompetenza, while Anno and Mese in the output come from DataReg.
        /// </summary>
        private void AggiungiFiltri(StringBuilder sql, string nomeTabella)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                sql.AppendFormat("AND {0}.CodCommessa = @CodCommessa ", nomeTabella);

            if (!string.IsNullOrWhiteSpace(Entity.CodSottocommessa))
                sql.AppendFormat("AND {0}.CodSottocommessa = @CodSottocommessa ", nomeTabella);

            if (!DBHelper.IsNullDate(Entity.DataDa))
                sql.AppendFormat("AND {0}.DataCompetenza >= @DataDa ", nomeTabella);

            // Both date bounds are inclusive, so rows on DataDa and on DataA are included.
            if (!DBHelper.IsNullDate(Entity.DataA))
                sql.AppendFormat("AND {0}.DataCompetenza <= @DataA ", nomeTabella);

        }

        #endregion
    }
}
