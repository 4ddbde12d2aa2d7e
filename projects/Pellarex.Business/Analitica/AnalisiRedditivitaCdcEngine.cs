/*
 * Builds and runs, on the Refresh action, one SQL batch that sets actual analytic cost-centre
 * movements against budget amounts by year, month, account level, cost centre and sub-centre, and
 * returns the rows under DatiPivot. Read seeds the month range and the user's default pivot layout
 * on the entity. LeggiDatiPivot asks LeggiDatiConsuntivo for two SQL texts, an optional statement
 * filling #SaldiDocIncerti and the actuals select, then appends a budget select by UNION ALL and
 * wraps both in a query that adds descriptions, totals and deltas. GeneraSQLScomposizioneConto
 * supplies the account-level columns and LeggiAnnoBudget the @AnnoBudget value. Entity filters
 * decide both which SQL clauses are written and which parameters are added, so the two must change
 * together.
 */
using System;
using System.Data;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine di popolazione di <see cref="AnalisiRedditivitaCdcEntity"/>.
    /// </summary>
    public class AnalisiRedditivitaCdcEngine : DataViewEngineBase
    {
        #region Costructor

        /// <summary>
        /// Inizializza una nuova istanza di <see cref="AnalisiRedditivitaCdcEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome dell'item per il quale l'engine deve operare.</param>
        protected AnalisiRedditivitaCdcEngine(string itemName)
            : base(itemName)
            { }

        #endregion

        #region Protected Property

        /// <summary>
        /// L'<see cref="AnalisiRedditivitaCdcEntity"/> di riferimento per le operazioni sulla base dati.
        /// </summary>
        protected AnalisiRedditivitaCdcEntity Entity
        {
            // Casts the base mEntity, so it throws InvalidCastException if the base holds an
            // entity of another type.
            get { return (AnalisiRedditivitaCdcEntity)mEntity; }
        }

        #endregion

        #region Method

        /// <summary>
        /// Legge i dati di <see cref="AnalisiRedditivitaCdcEntity"/> dalla base di dati.
        /// </summary>
        /// <param name="param">Chiave di lettura.<see cref="GenericParamEntity"/>.</param>
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            // The base read runs first so the defaults set below overwrite whatever it loaded.
            base.Read(param);
            // The default period runs from January up to the month of the application date, so
            // both ends are set and the MONTH range filters in the queries are written.
            Entity.MeseDa = RicorrenzaAnnualeMese.Gennaio;
            Entity.MeseA = (RicorrenzaAnnualeMese)UserContext.Current.DataApplicazione.Month;
            // Sets ChartProvideDataByColumns to true, so the chart takes its data by columns.
            Entity.ChartProvideDataByColumns = true;

            // Loads the layout after the entity is populated, because it writes into
            // Entity.LayoutPivot.
            GetLayoutPivot();

            return Entity;
        }
        private void GetLayoutPivot()
        {
            // Looks up the saved default layout for the key "AnalisiRedditivitaCdc" and the
            // current user.
            PivotDataQueryDefinition layoutPredefinito = AlbeTorCommon.GetLayoutPivotPredefinito(base.AlbeTor, "AnalisiRedditivitaCdc", UserContext.Current.User);
            // When no valid layout exists, LayoutPivot keeps the value it had after the base read.
            if (layoutPredefinito.IsValid)
                this.Entity.LayoutPivot = layoutPredefinito.LayoutXML;
        }

        /// <summary>
        /// Chiamato per effettuare il controllo di consistenza di <see cref="AnalisiRedditivitaCdcEntity"/>.
        /// </summary>
        /// <param name="messageList">Messaggi in cui inserire gli eventuali messaggi di errore.</param>
        protected override void CheckEntity(MessageList messageList)
        {
            // Adds no checks of its own; only the base consistency rules apply.
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Per eseguire azioni specifiche legate ad <see cref="AnalisiRedditivitaCdcEntity"/>.
        /// </summary>
        /// <param name="actionName">Nome dell'azione da eseguire.</param>
        protected override ResultEntity Action(string actionName)
        {
            // Any action name other than "Refresh" falls through and returns null.
            ResultEntity result = null;

            //Refresh analisi
            if (actionName == "Refresh")
            {
                // Each refresh rebuilds the whole query from the current entity filters and reruns
                // it.
                result = LeggiDatiPivot();
            }

            // Null here means the action name was not recognised.
            return result;
        }

        /// <summary>
        /// Returns a SELECT-list fragment with five columns, Mastro, Gruppo1, Gruppo2, Gruppo3 and
        /// SottoConto, built by counting the dots in the account code. It ends with a trailing
        /// comma, so the caller must write another column after it. daBudget true reads
        /// R.CodContoAnalitico and false reads R.CodConto.
        /// </summary>
        private string GeneraSQLScomposizioneConto(bool daBudget)
        {
            // Five levels: one Mastro column plus four further columns, with dot counts from 0 to
            // 4 handled.
            int   scompLivelli = 5;
            string sqlComposizioneConto;
            string campoCodConto = "CodConto";

            if (daBudget)
                campoCodConto = "CodContoAnalitico";

            // Mastro: a code with no dots is itself the Mastro.
            sqlComposizioneConto = "Mastro = CASE " + System.Environment.NewLine +
            "            WHEN LEN(R." + campoCodConto + ") - LEN(REPLACE(R." + campoCodConto + ", '.', '')) = 0 THEN" + System.Environment.NewLine +
            "                 R." + campoCodConto + " ";

            // For codes with p dots, Mastro comes from [dbo].[EstraiCodiceConto] called with p + 1
            // and 1. Codes with 5 or more dots match no WHEN and give NULL.
            for (int p = 1; p < scompLivelli; p++)
			{
                sqlComposizioneConto = sqlComposizioneConto + string.Format(System.Environment.NewLine +
                "                WHEN LEN(R.{0}) - LEN(REPLACE(R.{1}, '.', '')) = {2} THEN" + System.Environment.NewLine +
                "                     [dbo].[EstraiCodiceConto](R.{3}, {4}, {5}) ", campoCodConto, campoCodConto, p, campoCodConto, p + 1, 1);
            }
            // Closes the Mastro CASE with no ELSE, so unmatched dot counts yield NULL.
            sqlComposizioneConto = sqlComposizioneConto + " END, " + System.Environment.NewLine;
            
            // Builds one CASE per level 1 to 4. Level 1 to 3 become Gruppo1 to Gruppo3 and level 4
            // becomes SottoConto.
            for (int loopCampi = 1; loopCampi < scompLivelli; loopCampi++)
            {
                string nomeCampo = "Gruppo";

                if (loopCampi == scompLivelli - 1)
                    nomeCampo = "SottoConto";

                // The last level gets no numeric suffix, so the column is named SottoConto and not
                // SottoConto4.
                string numeroCampo = loopCampi == scompLivelli - 1 ? String.Empty : loopCampi.ToString();

                // When the code has exactly loopCampi dots, the whole code is this level's value.
                // For example, a code with 2 dots gives Gruppo2 = the full code.
                sqlComposizioneConto = sqlComposizioneConto + "" +
                            string.Format("{0}{1} = CASE " + System.Environment.NewLine +
                "                WHEN LEN(R.{2}) - LEN(REPLACE(R.{3}, '.', '')) = {4} THEN" + System.Environment.NewLine +
                "                     R.{5} ", nomeCampo, numeroCampo, campoCodConto, campoCodConto, loopCampi, campoCodConto);

                // Codes deeper than this level take the value of [dbo].[EstraiCodiceConto] called
                // with j + 1 and loopCampi + 1. Shallower codes match no WHEN and get NULL. So a
                // 2-dot code gives Gruppo1 from EstraiCodiceConto(code, 3, 2), and NULL for
                // Gruppo3 and SottoConto.
                for (int j = loopCampi + 1; j < scompLivelli; j++)
                {
                    sqlComposizioneConto = sqlComposizioneConto + "" +
                      string.Format(System.Environment.NewLine +
                @"                    WHEN LEN(R.{0}) - LEN(REPLACE(R.{1}, '.', '')) = {2} THEN" + System.Environment.NewLine +
                @"                         [dbo].[EstraiCodiceConto](R.{3}, {4}, {5}) ", campoCodConto, campoCodConto, j, campoCodConto, j + 1, loopCampi + 1);
                }

                // Each level's CASE ends with a comma, including the last one.
                sqlComposizioneConto = sqlComposizioneConto + " END, " + System.Environment.NewLine;

            }
            // The fragment is spliced into both the actuals selects and the budget select, so all
            // branches return the same column order.
            return sqlComposizioneConto;
        }

        /// <summary>
        /// Assembles a single batch: the optional SELECT INTO #SaldiDocIncerti, then an outer
        /// aggregate over (actuals UNION ALL budget). The batch runs once and returns one table.
        /// Actuals rows carry zero budget columns and budget rows carry zero actual columns, so the
        /// SUMs put both side by side for each group.
        /// </summary>
        private ResultEntity LeggiDatiPivot()
        {
            DataDB           dataDb = DataDBFactory.DBCreate();
            DataParameters   dataParam = new DataParameters();
            ResultEntity     result = new ResultEntity();
            StringBuilder    strSqlQuery = new StringBuilder();
            // Both strings are filled by LeggiDatiConsuntivo. sqlDocIncerti stays empty unless
            // ConsideraDocumentiIncerti is set.
            string sqlDocIncerti = String.Empty, sqlDocCerti = String.Empty;

            // Must run before the temp-table text is used, because it also builds the actuals text
            // that joins #SaldiDocIncerti.
            LeggiDatiConsuntivo(ref sqlDocIncerti, ref sqlDocCerti);

            // The temp-table statement goes first in the batch, because the actuals select reads
            // #SaldiDocIncerti when documenti incerti are considered.
            if (Entity.ConsideraDocumentiIncerti)
                strSqlQuery.Append(sqlDocIncerti);

            //Query Base
            strSqlQuery.Append("SELECT Anno, Mese, P.CodConto, ");
            // Each level label is the code plus the description found by the matching PDC join
            // below. A NULL level or a missing description makes the label NULL.
            strSqlQuery.Append("(Mastro + ' - ' + PDC1.Descrizione) As Mastro, ");
            strSqlQuery.Append("(Gruppo1 + ' - ' + PDC2.Descrizione) As Gruppo1, ");
            strSqlQuery.Append("(Gruppo2 + ' - ' + PDC3.Descrizione) As Gruppo2, ");
            strSqlQuery.Append("(Gruppo3 + ' - ' + PDC4.Descrizione) As Gruppo3, ");
            strSqlQuery.Append("(SottoConto + ' - ' + PDC5.Descrizione) As SottoConto, ");
            // The sums group the union's rows. For example, actual CostoVB 300 and a budget row
            // with CostoVBPrev 250 in the same group give Costo 300, CostoBudget 250 and
            // DeltaCosto 50.
            strSqlQuery.Append("P.CodCdc, CodSottoCentro, SUM(CostoVB) as Costo, SUM(RicavoVB) As Ricavo, SUM(CostoVBPrev) as CostoBudget, ");
            strSqlQuery.Append("SUM(RicavoVBPrev) as RicavoBudget, ");
            strSqlQuery.Append("(SUM(CostoVB) - SUM(CostoVBPrev)) as DeltaCosto, (SUM(RicavoVB) - SUM(RicavoVBPrev)) as DeltaRicavo ");
            // The derived table opened here holds the actuals select, then UNION ALL, then the
            // budget select, and is closed as P below.
            strSqlQuery.Append(" FROM ( ");

            // sqlDocCerti is a complete grouped SELECT with 14 columns. The budget select appended
            // after it must keep the same column order.
            strSqlQuery.Append(sqlDocCerti);

            // Read before the parameters are added, because @AnnoBudget is used by the actuals
            // text and by the monthly budget range.
            int annoBudget = LeggiAnnoBudget();

            // Passaggio parametri
            dataParam.Add(new DataParameter("@AnnoBudget", DataType.Int, annoBudget));
            // @CodCdc is always bound, even when empty, because the sub-centre subquery in the
            // actuals text tests ISNULL(@CodCdc, '').
            dataParam.Add(new DataParameter("@CodCdc", DataType.String, Entity.CodCdc));

            // The remaining parameters are added only under the same conditions that write their
            // clauses in LeggiDatiConsuntivo.
            if (!String.IsNullOrWhiteSpace(Entity.CodSottoCentro))
                dataParam.Add(new DataParameter("@CodSottocentro", DataType.String, Entity.CodSottoCentro));

            // Passes the enum as the month number compared with MONTH(R.DataCompetenza).
            if (Entity.MeseDa != RicorrenzaAnnualeMese.Nessuno)
                dataParam.Add(new DataParameter("@MeseDa", DataType.Int, Entity.MeseDa));

            if (Entity.MeseA != RicorrenzaAnnualeMese.Nessuno)
                dataParam.Add(new DataParameter("@MeseA", DataType.Int, Entity.MeseA));

            //Union All per leggere i dati da budget
            strSqlQuery.Append(" UNION ALL ");
            // The budget branch: one row per ANABudgetCdcRighe row, with its year and month taken
            // from DataInizioPeriodo.
            strSqlQuery.Append("SELECT YEAR(DataInizioPeriodo) AS Anno, CASE MONTH(DataInizioPeriodo) ");
            strSqlQuery.Append(" WHEN 1 THEN '01 - Gennaio' WHEN 2 THEN '02 - Febbraio' WHEN 3 THEN '03 - Marzo' WHEN 4 THEN '04 - Aprile' WHEN 5 THEN '05 - Maggio' WHEN 6 THEN '06 - Giugno' ");
            strSqlQuery.Append(" WHEN 7 THEN '07- Luglio' WHEN 8 THEN '08 - Agosto' WHEN 9 THEN '09 - Settembre' WHEN 10 THEN '10 - Ottobre' WHEN 11 THEN '11 - Novembre' WHEN 12 THEN '12 - Dicembre' ");
            strSqlQuery.Append("END AS Mese, ");
            // The description comes from STDPianoDeiConti, or from ANAPianoConti when the first
            // has none, or is empty.
            strSqlQuery.Append("ISNULL(R.CodConto,'') + ' - ' + ISNULL(P.Descrizione, ISNULL(A.Descrizione, '')) AS CodConto,");
            // false makes the levels split ANABudgetCdcRighe.CodConto.
            strSqlQuery.Append(GeneraSQLScomposizioneConto(false));
            strSqlQuery.Append("ISNULL(R.CodCdc,'')  + ' - ' + ISNULL(C.Descrizione,'') AS CodCdc, ");
            // A blank sub-centre is shown as 'N.D.', the same label the actuals branch uses, so
            // both group together.
            strSqlQuery.Append(" CASE ISNULL(R.CodSottocentro,'') WHEN '' THEN 'N.D.' ELSE ISNULL(R.CodSottocentro, '') + ' - ' + ISNULL(S.Descrizione,'') END AS CodSottocentro, ");
            // Budget rows contribute no actual amounts.
            strSqlQuery.Append("0 as CostoVB, 0 as RicavoVB, ");
            // A budget amount counts as cost when the STDPianoDeiConti SezioneBilancio is 0. When
            // that value is missing, it counts as cost when the ANAPianoConti TipoContoAnalitico
            // is 2. Otherwise it counts as 0.
            strSqlQuery.Append("CostoVBPrev = CASE ISNULL(P.SezioneBilancio, '') WHEN 0 THEN ImportoBudget WHEN '' THEN CASE A.TipoContoAnalitico WHEN 2 THEN ImportoBudget ELSE 0 END ELSE 0 END,  ");
            // The revenue case mirrors the cost case: SezioneBilancio 1, or TipoContoAnalitico 1
            // when SezioneBilancio is missing.
            strSqlQuery.Append("RicavoVBPrev = CASE ISNULL(P.SezioneBilancio, '') WHEN 1 THEN ImportoBudget WHEN '' THEN CASE A.TipoContoAnalitico WHEN 1 THEN ImportoBudget ELSE 0 END\tELSE 0 END  ");
            strSqlQuery.AppendFormat("FROM {0} R ", "ANABudgetCdcRighe");
            // LEFT JOINs keep budget rows whose account, centre or sub-centre has no master
            // record, with empty descriptions.
            strSqlQuery.AppendFormat("LEFT JOIN {0} P ON P.CodConto = R.CodConto ", "STDPianoDeiConti");
            strSqlQuery.AppendFormat("LEFT JOIN {0} A ON A.CodConto = R.CodConto ", "ANAPianoConti");
            strSqlQuery.AppendFormat("LEFT JOIN {0} C ON C.CodCdc = R.CodCdc ", "ANACentriCosto");
            strSqlQuery.AppendFormat("LEFT JOIN {0} S ON S.CodSottoCdc = R.CodSottoCentro ", "ANASottoCentriCosto");
            // A non-blank CodBudget opens the WHERE clause. The AND clauses that follow extend it.
            if (!String.IsNullOrWhiteSpace(Entity.CodBudget))
            {
                strSqlQuery.Append("WHERE R.CodBudget = @CodBudget ");
                dataParam.Add(new DataParameter("@CodBudget", DataType.String, Entity.CodBudget));
            }

            // Budget-side filters use their own parameter names and repeat the same entity values.
            if (!String.IsNullOrWhiteSpace(Entity.CodCdc))
            {
                strSqlQuery.Append("AND R.CodCdc = @CodCdcBudget ");
                dataParam.Add(new DataParameter("@CodCdcBudget", DataType.String, Entity.CodCdc));
            }

            if (!String.IsNullOrWhiteSpace(Entity.CodSottoCentro))
            {
                strSqlQuery.Append("AND R.CodSottocentro = @CodSottocentroBudget ");
                dataParam.Add(new DataParameter("@CodSottocentroBudget", DataType.String, Entity.CodSottoCentro));
            }

            //Filtro per popolare dati da budget se periodicità Mensile
            if (Entity.PeriodicitaBudget == PeriodicitaBudgetCdc.Mensile)
            {
                // For monthly budgets, the period is bounded by the first day of MeseDa and the
                // first day of MeseA in the budget year. For example, Febbraio to Aprile keeps the
                // rows starting in months 2, 3 and 4.
                DateTime dataDa = RecuperoData(annoBudget, Entity.MeseDa);
                DateTime dataA = RecuperoData(annoBudget, Entity.MeseA);
                dataParam.Add(new DataParameter("@CodDataBudgetDa", DataType.Date, dataDa));
                dataParam.Add(new DataParameter("@CodDataBudgetA", DataType.Date, dataA));

                strSqlQuery.Append("AND R.DataInizioPeriodo >= @CodDataBudgetDa ");
                strSqlQuery.Append("AND R.DataInizioPeriodo <= @CodDataBudgetA ");
            }
            // Closes the union as P, so the outer query can join each level code to its
            // description.
            strSqlQuery.Append(" ) AS P ");
            // Five self-joins to STDPianoDeiConti, one for each level column, supply the
            // descriptions used in the labels above.
            strSqlQuery.Append("LEFT JOIN STDPianoDeiConti PDC1 ON P.Mastro = PDC1.CodConto ");
            strSqlQuery.Append("LEFT JOIN STDPianoDeiConti PDC2 ON P.Gruppo1 = PDC2.CodConto ");
            strSqlQuery.Append("LEFT JOIN STDPianoDeiConti PDC3 ON P.Gruppo2 = PDC3.CodConto ");
            strSqlQuery.Append("LEFT JOIN STDPianoDeiConti PDC4 ON P.Gruppo3 = PDC4.CodConto ");
            strSqlQuery.Append("LEFT JOIN STDPianoDeiConti PDC5 ON P.SottoConto = PDC5.CodConto ");

            // The descriptions are in the GROUP BY because they appear in the labelled columns.
            strSqlQuery.Append("GROUP BY Anno, Mese, P.Codconto, Mastro, Gruppo1, Gruppo2, Gruppo3, SottoConto, P.CodCdc, CodSottoCentro, PDC1.Descrizione, PDC2.Descrizione, PDC3.Descrizione, PDC4.Descrizione, PDC5.Descrizione ");
            // Rows come back ordered by the account label.
            strSqlQuery.Append("ORDER BY P.Codconto ");

            DataTable pivotTable = new DataTable();
            // Runs the whole batch, temp-table statement included, with the collected parameters.
            dataDb.ExecuteRead(pivotTable, strSqlQuery.ToString(), dataParam);

            // An empty result returns a message instead of a table, so callers must check for
            // DatiPivot before using it.
            if (pivotTable.Rows.Count > 0)
                result.Data.Add("DatiPivot", pivotTable);
            else
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati"));

            return result;
        }


        /// <summary>
        /// Maps a month enum to the first day of that month in the given year. Nessuno, or any
        /// value not listed, returns DBHelper.NullDateValue.
        /// </summary>
        private DateTime RecuperoData(int annoBudget, RicorrenzaAnnualeMese mese)
        {
            DateTime RicorrenzaDateIntervallo = DBHelper.NullDateValue;
            switch (mese)
            {
                case RicorrenzaAnnualeMese.Gennaio:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(1, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Febbraio:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(2, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Marzo:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(3, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Aprile:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(4, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Maggio:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(5, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Giugno:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(6, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Luglio:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(7, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Agosto:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(8, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Settembre:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(9, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Ottobre:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(10, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Novembre:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(11, annoBudget);
                    break;
                case RicorrenzaAnnualeMese.Dicembre:
                    RicorrenzaDateIntervallo = DateUtility.PrimoGiornoMese(12, annoBudget);
                    break;
            }
            return RicorrenzaDateIntervallo;
        }

        /// <summary>
        /// Reads CodEsercizio from the ANABudgetCdcTesta header of the selected budget and uses it
        /// as the analysis year.
        /// </summary>
        private int LeggiAnnoBudget()
        {
            DataDB      dataDb = DataDBFactory.DBCreate();
            DataParameters dataParam = new DataParameters();
         
            int annoBudget = 0;
            StringBuilder strSqlQuery = new StringBuilder();
           
            strSqlQuery.Clear();
            strSqlQuery.Append("SELECT CodEsercizio ");
            strSqlQuery.Append("FROM ANABudgetCdcTesta ");
            strSqlQuery.Append("WHERE CodBudget = @CodBudget ");
            // A null CodBudget is bound as an empty string instead of null.
            dataParam.Add(new DataParameter("@CodBudget", DataType.String, Entity.CodBudget ?? String.Empty));

            //Eeguo lettura Tabella
            DataTable dtPeriodo = new DataTable();
            dataDb.ExecuteRead(dtPeriodo, strSqlQuery.ToString(), dataParam);
            // With no matching header the method returns 0, and the YEAR(...) = @AnnoBudget
            // filters then match no movements.
            if (dtPeriodo.Rows.Count > 0)
            {
                foreach (DataRow row in dtPeriodo.Rows)
                {
                    // If several rows match, the last one read wins. The column is read as Int16.
                    annoBudget = row.GetField<Int16>("CodEsercizio");
                }
            }
            return annoBudget;
        }

        /// <summary>
        /// Fills two SQL texts through ref parameters. The first, filled only when documenti
        /// incerti are considered, is a SELECT INTO that stores into #SaldiDocIncerti the
        /// still-open value of each movement row linked to sales (ATT) and purchase (PAS) document
        /// rows. The second is the grouped actuals select with 14 columns, which reads that temp
        /// table when it exists. Parameters referenced here are added by LeggiDatiPivot.
        /// </summary>
        private void LeggiDatiConsuntivo(ref string sqlQueryDocIncerti, ref string sqlQuery)
        {
            //Considero i documenti incerti
            if (Entity.ConsideraDocumentiIncerti)
            {
                // Open value per row. TipoRipartizione 1 fills RicavoVB and 0 fills CostoVB, and
                // the other column is NULL. A closed row gives 0, a row with nothing evaded gives
                // the full amount, and a partly evaded row gives the proportional remainder. For
                // example, 1000 with QtaDettaglio 10 and Qta 4 leaves 1000 - 100 * 4 = 600.
                sqlQueryDocIncerti = @"
                
                SELECT IdMovCdc, IdRiga, CostoVB, RicavoVB INTO #SaldiDocIncerti
                FROM 
                (

                SELECT T.IdMovCdc, R.IdRiga,  de.QtaDettaglio, de.Qta,
				RicavoVB = CASE WHEN cm.TipoRipartizione = 1 THEN
                                CASE
                                        --Riga Chiusa
                                        WHEN de.Chiusa = 1 or dr.Chiusa = 1 THEN
                                            0
                                        -- Riga Aperta
                                        WHEN(IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0)) = IsNull(de.QtaDettaglio, 0) THEN
                                            RicavoVB
                                        --Riga Parzialmente chiusa
                                        WHEN(IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0)) > 0 THEN
                                            RicavoVB - ((RicavoVB / de.QtaDettaglio) * de.Qta)

                                    END
                        END,

                CostoVB = CASE WHEN cm.TipoRipartizione = 0 THEN
                                CASE
                                        --Riga Chiusa
                                        WHEN de.Chiusa = 1 or dr.Chiusa = 1 THEN
                                            0
                                        -- Riga Aperta
                                        WHEN(IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0)) = IsNull(de.QtaDettaglio, 0) THEN
                                            CostoVB
                                        --Riga Parzialmente chiusa
                                        WHEN(IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0)) > 0 THEN
                                            CostoVB - ((CostoVB / de.QtaDettaglio) * de.Qta)

                                    END
                        END

                FROM ANAMovCdcTesta T
                INNER JOIN ANAMovCDCRighe R ON R.IdMovCdc = T.IdMovCdc ";

                // Without a start month, the movement matches budget rows regardless of month.
                // With one, the budget row's month must equal the competence month. A blank
                // movement sub-centre matches any budget sub-centre.
                if (Entity.MeseDa == RicorrenzaAnnualeMese.Nessuno)
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"
                    INNER JOIN ANABudgetCdcRighe BR ON BR.CodCdc = R.CodCdc AND
                                                (IsNull(BR.CodSottoCentro, '') = IsNull(R.CodSottoCdc, '') OR IsNull(R.CodSottoCdc, '') = '') AND
                                                BR.CodConto = R.CodContoAnalitico ";
                }
                else
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"
                        INNER JOIN ANABudgetCdcRighe BR ON BR.CodCdc = R.CodCdc AND 
                                                    (IsNull(BR.CodSottoCentro, '') = IsNull(R.CodSottoCdc, '') OR IsNull(R.CodSottoCdc, '') = '') AND 
                                                    BR.CodConto = R.CodContoAnalitico AND MONTH(BR.DataInizioPeriodo) = MONTH(R.DataCompetenza) ";
                }

                // Links the movement to the sales document, using only the first movement detail
                // (NrDettaglio = 1) and its evasion detail, and takes TipoRipartizione from the
                // document's causale.
                sqlQueryDocIncerti = sqlQueryDocIncerti + @"
                INNER JOIN ATTDocTeste dt ON T.IdDoc = dt.IdDoc AND t.TipoDocumento = dt.TipoDocumento
                INNER JOIN ATTDocRighe dr ON dt.IdDoc = dr.IdDoc
                INNER JOIN ATTDocDettaglioMovimentazione dm ON dr.IdDoc = dm.IdDoc AND dr.IdRiga = dm.IdRiga AND dm.NrDettaglio = 1
                INNER JOIN ATTDocDettaglioEvasione de ON dm.IdDoc = de.IdDoc AND dm.IdRiga = de.IdRiga AND dm.NrDettaglio = de.NrDettaglio AND dm.NrDettaglioMov = de.NrDettaglioMov
                INNER JOIN ANACausaliMovimenti cm ON dt.CodCausaleAnaCom = cm.CodCausale

                WHERE T.IdMovCdc <> 0 AND T.TipoDocumento <> 20 AND dt.ANADettaglio = 1 AND R.LinkIdRiga = dr.IdRiga AND" + System.Environment.NewLine +
                "                      " + this.FiltroTipoDocumentiIncertiCicloAttivo() + @"  AND BR.CodBudget = @CodBudget AND YEAR(R.DataCompetenza) = @AnnoBudget ";

                // The year filter is appended once more when no start month is set.
                if (Entity.MeseDa == RicorrenzaAnnualeMese.Nessuno)
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND YEAR(R.DataCompetenza) = @AnnoBudget ";
                }

                // These optional filters use the parameter names that LeggiDatiPivot adds under
                // the same conditions.
                if (!string.IsNullOrWhiteSpace(Entity.CodCdc))
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND R.CodCdc = @CodCdc ";
                }

                if (!string.IsNullOrWhiteSpace(Entity.CodSottoCentro))
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND R.CodSottoCdc = @CodSottocentro ";
                }

                if (Entity.MeseDa != RicorrenzaAnnualeMese.Nessuno)
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND MONTH(R.DataCompetenza) >= @MeseDa ";
                }

                if (Entity.MeseA != RicorrenzaAnnualeMese.Nessuno)
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND MONTH(R.DataCompetenza) <= @MeseA ";
                }

                // The second half repeats the same calculation for purchase documents, using the
                // PAS tables.
                sqlQueryDocIncerti = sqlQueryDocIncerti + @"
                UNION ALL

                SELECT T.IdMovCdc, R.IdRiga,  de.QtaDettaglio, de.Qta,
				        RicavoVB = CASE WHEN cm.TipoRipartizione = 1 THEN
                                        CASE
                                                --Riga Chiusa
                                                WHEN de.Chiusa = 1 or dr.Chiusa = 1 THEN
                                                    0
                                                -- Riga Aperta
                                                WHEN(IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0)) = IsNull(de.QtaDettaglio, 0) THEN
                                                    RicavoVB
                                                --Riga Parzialmente chiusa
                                                WHEN(IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0)) > 0 THEN
                                                    RicavoVB - ((RicavoVB / de.QtaDettaglio) * de.Qta)

                                            END
                                END,

                        CostoVB = CASE WHEN cm.TipoRipartizione = 0 THEN
                                        CASE
                                                --Riga Chiusa
                                                WHEN de.Chiusa = 1 or dr.Chiusa = 1 THEN
                                                    0
                                                -- Riga Aperta
                                                WHEN(IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0)) = IsNull(de.QtaDettaglio, 0) THEN
                                                    CostoVB
                                                --Riga Parzialmente chiusa
                                                WHEN(IsNull(de.QtaDettaglio, 0) - IsNull(de.Qta, 0)) > 0 THEN
                                                    CostoVB - ((CostoVB / de.QtaDettaglio) * de.Qta)

                                            END
                                END

                FROM ANAMovCdcTesta T
                INNER JOIN ANAMovCDCRighe R ON R.IdMovCdc = T.IdMovCdc ";

                if (Entity.MeseDa == RicorrenzaAnnualeMese.Nessuno)
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"
                    INNER JOIN ANABudgetCdcRighe BR ON BR.CodCdc = R.CodCdc AND 
                                                (IsNull(BR.CodSottoCentro, '') = IsNull(R.CodSottoCdc, '') OR IsNull(R.CodSottoCdc, '') = '') AND 
                                                BR.CodConto = R.CodContoAnalitico ";
                }
                else
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"
                    INNER JOIN ANABudgetCdcRighe BR ON BR.CodCdc = R.CodCdc AND 
                                                (IsNull(BR.CodSottoCentro, '') = IsNull(R.CodSottoCdc, '') OR IsNull(R.CodSottoCdc, '') = '') AND 
                                                BR.CodConto = R.CodContoAnalitico AND MONTH(BR.DataInizioPeriodo) = MONTH(R.DataCompetenza) ";
                }

                // The document types come from FiltroTipoDocumentiIncertiCicloPassivo and are
                // spliced straight into the WHERE text.
                sqlQueryDocIncerti = sqlQueryDocIncerti + @"
                INNER JOIN PASDocTeste dt ON T.IdDoc = dt.IdDoc AND t.TipoDocumento = dt.TipoDocumento
                INNER JOIN PASDocRighe dr ON dt.IdDoc = dr.IdDoc
                INNER JOIN PASDocDettaglioMovimentazione dm ON dr.IdDoc = dm.IdDoc AND dr.IdRiga = dm.IdRiga AND dm.NrDettaglio = 1
                INNER JOIN PASDocDettaglioEvasione de ON dm.IdDoc = de.IdDoc AND dm.IdRiga = de.IdRiga AND dm.NrDettaglio = de.NrDettaglio AND dm.NrDettaglioMov = de.NrDettaglioMov
                INNER JOIN ANACausaliMovimenti cm ON dt.CodCausaleAnaCom = cm.CodCausale

                WHERE T.IdMovCdc <> 0 AND T.TipoDocumento <> 20 AND dt.ANADettaglio = 1 AND R.LinkIdRiga = dr.IdRiga AND" + System.Environment.NewLine +
                        "                        " + this.FiltroTipoDocumentiIncertiCicloPassivo() + " AND BR.CodBudget = @CodBudget AND YEAR(R.DataCompetenza) = @AnnoBudget ";

                if (Entity.MeseDa == RicorrenzaAnnualeMese.Nessuno)
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND YEAR(R.DataCompetenza) = @AnnoBudget ";
                }

                if (!string.IsNullOrWhiteSpace(Entity.CodCdc))
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND R.CodCdc = @CodCdc ";
                }

                if (!string.IsNullOrWhiteSpace(Entity.CodSottoCentro))
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND R.CodSottoCdc = @CodSottocentro ";
                }

                if (Entity.MeseDa != RicorrenzaAnnualeMese.Nessuno)
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND MONTH(R.DataCompetenza) >= @MeseDa ";
                }

                if (Entity.MeseA != RicorrenzaAnnualeMese.Nessuno)
                {
                    sqlQueryDocIncerti = sqlQueryDocIncerti + @"AND MONTH(R.DataCompetenza) <= @MeseA ";
                }

                // Closes the union of the sales and purchase parts under the alias DocIncerti,
                // which feeds the SELECT INTO.
                sqlQueryDocIncerti = sqlQueryDocIncerti + ") As DocIncerti " + System.Environment.NewLine;

            }

            // The outer part sums the inner rows by year, month, account, levels, centre and
            // sub-centre, and adds zero budget columns so the union in LeggiDatiPivot lines up.
            // The inner select reads movement rows of document types 0 or 21.
            sqlQuery = @"
                SELECT Anno, Mese, CodConto, Mastro, Gruppo1, Gruppo2, Gruppo3, SottoConto, CodCdc, CodSottoCentro, SUM(CostoVB) As CostoVB, 
                        SUM(RicavoVB) As RicavoVB, 0 as CostoVBPrev, 0 as RicavoVBPrev
                        FROM 
                                (
                                SELECT  T.IdMovCdc, YEAR(DataCompetenza) AS Anno,
                                        CASE MONTH(DataCompetenza)
                                            WHEN 1 THEN '01 - Gennaio'
                                            WHEN 2 THEN '02 - Febbraio'
                                            WHEN 3 THEN '03 - Marzo'
                                            WHEN 4 THEN '04 - Aprile'
                                            WHEN 5 THEN '05 - Maggio'
                                            WHEN 6 THEN '06 - Giugno'
                                            WHEN 7 THEN '07- Luglio'
                                            WHEN 8 THEN '08 - Agosto'
                                            WHEN 9 THEN '09 - Settembre'
                                            WHEN 10 THEN '10 - Ottobre'
                                            WHEN 11 THEN '11 - Novembre'
                                            WHEN 12 THEN '12 - Dicembre'
                                        END AS Mese,
                                        ISNULL(R.CodContoAnalitico, '') + ' - ' + ISNULL(P.Descrizione, '') AS CodConto,

                                        " + GeneraSQLScomposizioneConto(true) + @"

                                        ISNULL(R.CodCdc, '')  + ' - ' + ISNULL(C.Descrizione, '') AS CodCdc,
                                        CASE ISNULL(R.CodSottoCdc,'') 
                                            WHEN '' THEN 'N.D.'
                                            ELSE R.CodSottoCdc + ' - ' + ISNULL(S.Descrizione, '') END AS CodSottoCentro,
	                                    R.CostoVB,
	                                    R.RicavoVB
                                    FROM ANAMovCdcRighe R
                                    INNER JOIN ANAMovCdcTesta T ON R.IdMovCdc = T.IdMovCdc
                                    LEFT JOIN STDPianoDeiConti P ON R.CodContoAnalitico = P.CodConto
                                    LEFT JOIN ANACentriCosto C ON C.CodCdc = R.CodCdc
                                    LEFT JOIN ANASottoCentriCosto S ON S.CodSottoCdc = R.CodSottoCdc
                                    INNER JOIN ANABudgetCdcRighe BR ON BR.CodCdc = R.CodCdc AND BR.CodConto = R.CodContoAnalitico 
                                                AND ((IsNull(R.CodSottoCdc, '') = '' AND IsNull(BR.CodSottoCentro, '') = (SELECT TOP 1 ANABudgetCdcRighe.CodSottoCentro FROM ANABudgetCdcRighe WHERE CodBudget = @CodBudget and (ISNULL(@CodCdc, '') = '' OR ISNULL(@CodCdc, '') <> '' AND CodCdc = @CodCdc))) OR(IsNull(R.CodSottoCdc, '') <> '' and IsNull(BR.CodSottoCentro, '') = IsNull(R.CodSottoCdc, '') )) ";

            // For monthly budgets, the joined budget row must also start in the movement's
            // competence month.
            if (Entity.PeriodicitaBudget == PeriodicitaBudgetCdc.Mensile)
            {
                sqlQuery = sqlQuery + "AND Month(BR.DataInizioPeriodo) = MONTH(R.DataCompetenza) ";
            }

            // Only types 21 and 0 pass; the <> 20 test does not change that.
            sqlQuery = sqlQuery + "WHERE T.TipoDocumento <> 20 AND (T.TipoDocumento = 21 OR T.TipoDocumento = 0) ";
            sqlQuery = sqlQuery + "AND YEAR(R.DataCompetenza) = @AnnoBudget AND BR.CodBudget = @CodBudget ";

            // These filters are written only when set, matching the parameters LeggiDatiPivot adds
            // under the same tests.
            if (!string.IsNullOrWhiteSpace(Entity.CodCdc))
            {
                sqlQuery = sqlQuery + "AND R.CodCdc = @CodCdc ";
            }

            if (!string.IsNullOrWhiteSpace(Entity.CodSottoCentro))
            {
                sqlQuery = sqlQuery + "AND R.CodSottoCdc = @CodSottocentro ";
            }

            if (Entity.MeseDa != RicorrenzaAnnualeMese.Nessuno)
            {
                sqlQuery = sqlQuery + "AND MONTH(R.DataCompetenza) >= @MeseDa ";
            }

            if (Entity.MeseA != RicorrenzaAnnualeMese.Nessuno)
            {
                sqlQuery = sqlQuery + "AND MONTH(R.DataCompetenza) <= @MeseA ";
            }

            //Aggiungo i documenti incerti
            if (Entity.ConsideraDocumentiIncerti)
            {
                // With documenti incerti considered, adds movement rows whose amounts come from
                // #SaldiDocIncerti instead of the row itself. The inner join to the temp table
                // keeps only the rows that the earlier statement selected and filtered.
                sqlQuery = sqlQuery + System.Environment.NewLine + @" 
                                UNION ALL 
                                SELECT  T.IdMovCdc, YEAR(DataCompetenza) AS Anno,
                                        CASE MONTH(DataCompetenza)
                                            WHEN 1 THEN '01 - Gennaio'
                                            WHEN 2 THEN '02 - Febbraio'
                                            WHEN 3 THEN '03 - Marzo'
                                            WHEN 4 THEN '04 - Aprile'
                                            WHEN 5 THEN '05 - Maggio'
                                            WHEN 6 THEN '06 - Giugno'
                                            WHEN 7 THEN '07- Luglio'
                                            WHEN 8 THEN '08 - Agosto'
                                            WHEN 9 THEN '09 - Settembre'
                                            WHEN 10 THEN '10 - Ottobre'
                                            WHEN 11 THEN '11 - Novembre'
                                            WHEN 12 THEN '12 - Dicembre'
                                        END AS Mese,
                                        ISNULL(R.CodContoAnalitico, '') + ' - ' + ISNULL(P.Descrizione, '') AS CodConto,

                                        " + GeneraSQLScomposizioneConto(true) + @"

                                        ISNULL(R.CodCdc, '')  + ' - ' + ISNULL(C.Descrizione, '') AS CodCdc,
                                        CASE ISNULL(R.CodSottoCdc, '') 
                                            WHEN '' THEN 'N.D.'
                                            ELSE R.CodSottoCdc + ' - ' + ISNULL(S.Descrizione, '') END AS CodSottoCentro,
	                                    Doc.CostoVB,
	                                    Doc.RicavoVB ";

                    // The budget join here has no TOP 1 sub-centre rule. A blank movement
                    // sub-centre matches any budget sub-centre.
                    sqlQuery = sqlQuery + @" FROM ANAMovCdcRighe R
                                        INNER JOIN ANAMovCdcTesta T ON R.IdMovCdc = T.IdMovCdc
                                        LEFT JOIN STDPianoDeiConti P ON R.CodContoAnalitico = P.CodConto 
                                        INNER JOIN ANABudgetCdcRighe BR ON BR.CodCdc = R.CodCdc AND (IsNull(BR.CodSottoCentro, '') = IsNull(R.CodSottoCdc, '') OR IsNull(R.CodSottoCdc, '') = '') AND 
                                                                           BR.CodConto = R.CodContoAnalitico ";
                    if (Entity.PeriodicitaBudget == PeriodicitaBudgetCdc.Mensile)
                    {
                        sqlQuery = sqlQuery + " AND Month(BR.DataInizioPeriodo) = MONTH(R.DataCompetenza) ";
                    }

                    // The temp table is keyed on IdMovCdc and IdRiga, the same pair used to join
                    // it here.
                    sqlQuery = sqlQuery + "INNER JOIN #SaldiDocIncerti doc ON R.IdMovCdc = doc.IdMovCdc AND R.IdRiga = doc.IdRiga " + @"
                                        LEFT JOIN ANACentriCosto C ON C.CodCdc = R.CodCdc 
                                        LEFT JOIN ANASottoCentriCosto S ON S.CodSottoCdc = R.CodSottoCdc ";

                    // The centre, sub-centre and month filters are not repeated here; they were
                    // applied when #SaldiDocIncerti was filled.
                    sqlQuery = sqlQuery + "WHERE YEAR(R.DataCompetenza) = @AnnoBudget AND BR.CodBudget = @CodBudget ";
            }
                
            // Closes the inner union as Saldo and groups it. The grouping drops IdMovCdc, so
            // amounts from different movements are summed together.
            sqlQuery = sqlQuery + @" ) As Saldo 
                                   GROUP BY 
	                               Anno, Mese, CodConto, Mastro, Gruppo1, Gruppo2, Gruppo3, SottoConto, CodCdc, CodSottoCentro ";
        }

        /// <summary>
        /// Returns the WHERE fragment that selects sales document types for documenti incerti. It
        /// is inserted after AND, so an override must return a complete boolean expression on
        /// T.TipoDocumento.
        /// </summary>
        protected virtual string FiltroTipoDocumentiIncertiCicloAttivo()
        {
            return "T.TipoDocumento in (2, 3)";
        }

        /// <summary>
        /// Returns the purchase-side counterpart, used in the PAS half of the documenti incerti
        /// query, with the same rules for overrides.
        /// </summary>
        protected virtual string FiltroTipoDocumentiIncertiCicloPassivo()
        {
            return "T.TipoDocumento in (11, 12)";
        }

        #endregion
    }
}
