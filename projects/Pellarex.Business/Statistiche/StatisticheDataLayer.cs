/*
 * Builds and runs one SQL statement that sets invoiced amounts and quantities beside a budget,
 * grouped by up to two classification levels and then by year and month. LeggiDatiStatistiche
 * writes an inner query that joins document rows (sales or purchase tables, chosen by
 * tipoFamiglia) with budget rows through UNION ALL. An outer query sums each group and derives
 * margins and margin percentages from those sums. CostruisciQuerySelectFatturato supplies the
 * level values for the document branch, and CostruisciQuerySelectUnion names them in the outer
 * select. Both builders and the caller's JOIN, GROUP BY and ORDER BY branches must agree on the
 * same level choices, because the A1 and A2 aliases exist only for the three id-based levels.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Data;
using System.Text;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Data layer for the budget-against-actual statistics. The constructor is protected, so
    /// instances come only from derived classes, which pass itemName on to DataLayerBase.
    /// </summary>
    public class StatisticheDataLayer : DataLayerBase
    {
        protected StatisticheDataLayer(string itemName) : base(itemName)
        {

        }

        #region METODI PUBBLICI

        /// <summary>
        /// Esegue le query per ottenere le statistiche di fatturato.
        /// </summary>
        /// <param name="tipoFamiglia">Tipo di documento (vendita o acquisto).</param>
        /// <param name="includiFattureNumerata">Include le fatture Numerate nelle statistiche.</param>
        /// <param name="idCampoPrimoLivello">Classificazione Primo Livello.</param>
        /// <param name="idCampoSecondoLivello">Classificazione Secondo Livello.</param>
        /// <param name="idBudget">Budget cui si riferiscono i dati.</param>
        /// <param name="anno">Anno dei documenti</param>
        /// <param name="meseDa">Mese iniziale per il calcolo statistiche.</param>
        /// <param name="meseA">Mese finale per il calcolo statistiche.</param>
        /// <returns></returns>
        public virtual DataTable LeggiDatiStatistiche(
            TipoFamigliaDocumento tipoFamiglia,
            bool includiFattureNumerata,
            TipoValoreCriterioBudget idCampoPrimoLivello,
            TipoValoreCriterioBudget idCampoSecondoLivello,
            int idBudget,
            int anno,
            RicorrenzaAnnualeMese meseDa,
            RicorrenzaAnnualeMese meseA)
        {
            // The statement is run on this connection once, at the end, after the whole text and
            // all parameters are ready.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder selectStatement = new StringBuilder();
            DataParameters paramList = new DataParameters();
            DataTable dt = new DataTable();

            selectStatement.Clear();

            // The outer select opens with the level columns, each ending in a comma so the month
            // columns can follow. Example: CodArea as first level and CodArt as second give "Area
            // = ValorePrimoLivello, CodArt = ValoreSecondoLivello, ".
            selectStatement.AppendFormat("SELECT {0} ", this.CostruisciQuerySelectUnion(idCampoPrimoLivello, idCampoSecondoLivello));
            // Turns IdMese into a label that starts with the two-digit month number. The CASE has
            // no ELSE, so an IdMese outside 1–12 gives a NULL label.
            selectStatement.Append("Anno, Mese = CASE IdMese WHEN 1 THEN '01 - Gennaio' WHEN 2 THEN '02 - Febbraio' WHEN 3 THEN '03 - Marzo' WHEN 4 THEN '04 - Aprile' WHEN 5 THEN '05 - Maggio' WHEN 6 THEN '06 - Giugno'  WHEN 7 THEN '07- Luglio' WHEN 8 THEN '08 - Agosto' WHEN 9 THEN '09 - Settembre' WHEN 10 THEN '10 - Ottobre' WHEN 11 THEN '11 - Novembre' WHEN 12 THEN '12 - Dicembre' END, ");
            // Each inner row carries zeros in the columns of the other branch. Summing a group
            // therefore puts the budget total and the actual total side by side in the same output
            // row.
            selectStatement.Append("ValoreBudget = SUM(ValoreBudget), ImportoNettoRiga = SUM(ImportoNettoRiga), ");
            selectStatement.Append("MaggiorazioniScontiRipartiti = SUM(MaggiorazioniScontiRipartiti), ");
            selectStatement.Append("SpeseRipartite = SUM(SpeseRipartite), FatturatoLordo = SUM(FatturatoLordo), ");
            selectStatement.Append("Omaggi = SUM(Omaggi), ");
            selectStatement.Append("QtaBudget = SUM(QtaBudget), ");
            selectStatement.Append("Qta = SUM(Qta), ");
            selectStatement.Append("QtaOmaggi = SUM(QtaOmaggi), ");
            // The direction of every margin depends on the document family. For CicloAttivo it is
            // actual minus budget, and for any other family it is budget minus actual.
            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                // The gross margin uses FatturatoLordo, which also holds the spread expenses.
                // Example: budget 200, net 250 and expenses 10 give a gross of 260, so
                // MargineNetto is 50 and MargineLordo is 60.
                selectStatement.Append("MargineNetto = SUM(ImportoNettoRiga) - SUM(ValoreBudget), MargineLordo = SUM(FatturatoLordo) - SUM(ValoreBudget), ");
                // Percentages are fractions of the budget. They are 0 when the budget total is
                // zero or null, and -1 when the budget is set but the actual total is zero or null.
                // Otherwise they are (actual − budget) / budget. Example: budget 200 and net 250
                // give a margin of 50 and a percentage of 0.25.
                selectStatement.Append("MargineNettoPerc = CASE WHEN ISNULL(SUM(ValoreBudget), 0) = 0 THEN CAST(0 AS decimal(19, 8)) WHEN ISNULL(SUM(ImportoNettoRiga), 0) = 0 THEN CAST(-1 AS decimal(19, 8)) ELSE ((SUM(ImportoNettoRiga) - SUM(ValoreBudget)) * 1) / SUM(ValoreBudget) END, ");
                // Uses the same three cases as the net percentage. With the numbers above, (260 −
                // 200) / 200 = 0.3.
                selectStatement.Append("MargineLordoPerc = CASE WHEN ISNULL(SUM(ValoreBudget), 0) = 0 THEN CAST(0 AS decimal(19, 8)) WHEN ISNULL(SUM(FatturatoLordo), 0) = 0 THEN CAST(-1 AS decimal(19, 8)) ELSE ((SUM(FatturatoLordo) - SUM(ValoreBudget)) * 1) / SUM(ValoreBudget) END, ");
                // Qta leaves out quantities on rows of type 4, which are counted in QtaOmaggi
                // instead. Those quantities therefore never count toward the quantity margin.
                selectStatement.Append("MargineQta = SUM(Qta) - SUM(QtaBudget), ");
                // Example: QtaBudget 100 and Qta 80 give MargineQta −20 and MargineQtaPerc −0.2.
                // This item has no trailing comma because FROM comes next.
                selectStatement.Append("MargineQtaPerc = CASE WHEN ISNULL(SUM(QtaBudget), 0) = 0 THEN CAST(0 AS decimal(19, 8)) WHEN ISNULL(SUM(Qta), 0) = 0 THEN CAST(-1 AS decimal(19, 8)) ELSE ((SUM(Qta) - SUM(QtaBudget)) * 1) / SUM(QtaBudget) END ");
            }
            else
            {
                // For purchases the sign is turned round to budget minus actual, so spending less
                // than budgeted gives a positive margin. Example: budget 200 and net 150 give 50
                // and 0.25. A zero budget gives 0, and a set budget with zero actual gives 1.
                selectStatement.Append("MargineNetto = SUM(ValoreBudget) - SUM(ImportoNettoRiga), MargineLordo = SUM(ValoreBudget) - SUM(FatturatoLordo), ");
                selectStatement.Append("MargineNettoPerc = CASE WHEN ISNULL(SUM(ValoreBudget), 0) = 0 THEN CAST(0 AS decimal(19, 8)) WHEN ISNULL(SUM(ImportoNettoRiga), 0) = 0 THEN CAST(1 AS decimal(19, 8)) ELSE ((SUM(ValoreBudget) - SUM(ImportoNettoRiga)) * 1) / SUM(ValoreBudget) END, ");
                // Example: budget 200 and gross 230 give MargineLordo −30 and MargineLordoPerc
                // −0.15.
                selectStatement.Append("MargineLordoPerc = CASE WHEN ISNULL(SUM(ValoreBudget), 0) = 0 THEN CAST(0 AS decimal(19, 8)) WHEN ISNULL(SUM(FatturatoLordo), 0) = 0 THEN CAST(1 AS decimal(19, 8)) ELSE ((SUM(ValoreBudget) - SUM(FatturatoLordo)) * 1) / SUM(ValoreBudget) END, ");
                selectStatement.Append("MargineQta = SUM(QtaBudget) - SUM(Qta), ");
                // Example: QtaBudget 100 and Qta 120 give −20 and −0.2. A quantity budget with a
                // zero actual quantity gives 1.
                selectStatement.Append("MargineQtaPerc = CASE WHEN ISNULL(SUM(QtaBudget), 0) = 0 THEN CAST(0 AS decimal(19, 8)) WHEN ISNULL(SUM(Qta), 0) = 0 THEN CAST(1 AS decimal(19, 8)) ELSE ((SUM(QtaBudget) - SUM(Qta)) * 1) / SUM(QtaBudget) END ");
            }

            // Both branches of the derived table must produce the same columns in the same order:
            // Anno, IdMese, the two level values, then the ten amount and quantity columns. The
            // budget branch fills them by position.
            selectStatement.Append("FROM ( ");
            // The document's registration date sets the year and month, so each document counts in
            // the month it was registered.
            selectStatement.Append("SELECT Anno = YEAR(T.DataRegistrazione), IdMese = MONTH(T.DataRegistrazione), ");
            // Adds ValorePrimoLivello and ValoreSecondoLivello as the third and fourth columns.
            // They line up with BR.ValorePrimoLivello and BR.ValoreSecondoLivello in the budget
            // branch.
            selectStatement.Append(this.CostruisciQuerySelectFatturato(idCampoPrimoLivello, idCampoSecondoLivello));
            // Document rows add zero to the budget sums. The budget branch does the mirror image
            // for the actual columns.
            selectStatement.Append("ValoreBudget = CAST(0 AS decimal(19, 8)), ");
            // Rows of type 4 add 0 here, because they go to Omaggi instead. On documents of type 5
            // or 14 the sign is reversed, so those documents lower the totals. Example: a net of
            // 100 on a type-5 document adds −100.
            selectStatement.Append("ImportoNettoRiga = CASE WHEN R.TipoRiga <> 4 THEN CASE WHEN (T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN -1 * R.ImportoNettoRigaVB ELSE R.ImportoNettoRigaVB END ELSE 0 END, ");
            // The sign reversal applies to every row type here, including type 4.
            selectStatement.Append("MaggiorazioniScontiRipartiti = CASE WHEN T.TipoDocumento = 5 OR T.TipoDocumento = 14 THEN - 1 * R.MaggiorazioniScontiRipartitiVB ELSE R.MaggiorazioniScontiRipartitiVB END, ");
            selectStatement.Append("SpeseRipartite = CASE WHEN T.TipoDocumento = 5 OR T.TipoDocumento = 14 THEN - 1 * R.SpeseRipartiteVB ELSE R.SpeseRipartiteVB END, ");
            // Gross is net plus spread expenses for every row type. Example: a type-4 row with net
            // 30 and expenses 2 adds 0 to ImportoNettoRiga, 30 to Omaggi and 32 to FatturatoLordo.
            selectStatement.Append("FatturatoLordo = CASE WHEN T.TipoDocumento = 5 OR T.TipoDocumento = 14 THEN - 1 * (R.ImportoNettoRigaVB + R.SpeseRipartiteVB) ELSE R.ImportoNettoRigaVB + R.SpeseRipartiteVB END, ");
            selectStatement.Append("Omaggi = CASE WHEN R.TipoRiga = 4 THEN CASE WHEN(T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN - 1 * R.ImportoNettoRigaVB ELSE R.ImportoNettoRigaVB END ELSE 0 END, ");
            selectStatement.Append("QtaBudget = CAST(0 AS decimal(19, 8)), ");
            // Quantities are split between Qta and QtaOmaggi by the same row-type rule as the
            // amounts, with the same sign reversal.
            selectStatement.Append("Qta = CASE WHEN R.TipoRiga <> 4 THEN CASE WHEN(T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN - 1 * R.Qta ELSE R.Qta END ELSE 0 END, ");
            selectStatement.Append("QtaOmaggi = CASE WHEN R.TipoRiga = 4 THEN CASE WHEN(T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN - 1 * R.Qta ELSE R.Qta END ELSE 0 END ");
            // tipoFamiglia selects the ATT tables for CicloAttivo and the PAS tables for any other
            // value. The same choice is repeated for the head, property, footer and counterparty
            // joins below.
            selectStatement.AppendFormat("FROM {0} R ", tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            selectStatement.AppendFormat("INNER JOIN {0} T on R.IDDoc = T.IDDoc ", tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            selectStatement.AppendFormat("INNER JOIN {0} P on T.CodProprieta = P.CodProprieta ", tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTProprieta" : "PASProprieta");
            selectStatement.AppendFormat("INNER JOIN {0} C on T.IDDoc = C.IDDoc ", tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocCoda" : "PASDocCoda");
            // The level builder reads STDAnagrafiche by its table name for the customer and
            // supplier id levels, so this join keeps no alias.
            selectStatement.Append("INNER JOIN STDAnagrafiche on T.IDAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // AC is either the customer or the supplier registry. The level builder reads
            // AC.CodCatCliente or AC.CodCatFornitore from it, so a category level works only with
            // the family whose table has that column. Because these are inner joins, documents
            // without a matching registry row are dropped.
            selectStatement.AppendFormat("INNER JOIN {0} AC on STDAnagrafiche.IDAnagrafica = AC.IdAnagrafica ", tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "STDAnagraficaClienti" : "STDAnagraficaFornitori");
            // A LEFT JOIN keeps rows with no article code or an unknown code. Their article-based
            // levels fall back to 'Altro'.
            selectStatement.Append("LEFT JOIN MAGAnagraficaArticoli on R.CodArt = MAGAnagraficaArticoli.CodArt ");
            // Only documents whose property code is flagged for statistics are counted.
            selectStatement.Append("WHERE P.ConsideraInStatistiche = 1 ");
            // The month bounds are inclusive. The budget branch filters only on @IdBudget and the
            // months, and takes its year from BT.Anno. Budget and actual rows therefore share a
            // group only when the budget's year equals @Anno.
            selectStatement.Append("AND YEAR(DataRegistrazione) = @Anno ");
            selectStatement.Append("AND MONTH(DataRegistrazione) >= @MeseDa ");
            selectStatement.Append("AND MONTH(DataRegistrazione) <= @MeseA ");
            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                // Sales take document types 4, 5 and 6, and these must include the types that are
                // sign-reversed above.
                selectStatement.Append("AND T.TipoDocumento IN (4,5,6) ");
            }
            else
            {
                // Purchases take document types 13 and 14, and rows of type 5 are also left out.
                selectStatement.Append("AND T.TipoDocumento IN (13,14) AND R.TipoRiga <> 5 ");
            }
            // Sales always require Emesso = 1. When includiFattureNumerata is false, both families
            // also require Registrato = 1. Purchases with includiFattureNumerata true get no extra
            // filter.
            if (includiFattureNumerata)
            {
                if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    selectStatement.Append("AND T.Emesso = 1 ");
                }
            }
            else
            {
                if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    selectStatement.Append("AND T.Emesso = 1 ");
                }
                selectStatement.Append("AND T.Registrato = 1 ");
            }
            // UNION ALL keeps identical rows, so each one is still summed separately.
            selectStatement.Append("UNION ALL ");
            // These columns are matched by position, so the unnamed budget values land in
            // ValoreBudget and QtaBudget. A null budget value becomes 0 and does not turn a sum
            // into NULL.
            selectStatement.Append("Select BT.Anno, BR.IdMese, BR.ValorePrimoLivello, BR.ValoreSecondoLivello, ISNULL(BR.ValoreBudget, CAST(0 AS decimal(19, 8))), ");
            selectStatement.Append("ImportoNettoRiga = CAST(0 AS decimal(19, 8)), MaggiorazioniScontiRipartiti = CAST(0 AS decimal(19, 8)), ");
            selectStatement.Append("SpeseRipartite = CAST(0 AS decimal(19, 8)), FatturatoLordo = CAST(0 AS decimal(19, 8)), Omaggi = CAST(0 AS decimal(19, 8)), ");
            selectStatement.Append("ISNULL(BR.QtaBudget, CAST(0 AS decimal(19, 8))), Qta = CAST(0 AS decimal(19, 8)), QtaOmaggi = CAST(0 AS decimal(19, 8)) ");
            selectStatement.Append("FROM STDBudgetTeste BT ");
            selectStatement.Append("INNER JOIN STDBudgetRighe BR ON BT.IdBudget = BR.IdBudget ");
            // Because this is an inner join, a budget head with no matching criterion returns no
            // budget rows.
            selectStatement.Append("INNER JOIN STDCriteriBudget CB ON BT.IdCriterio = CB.IdCriterio ");
            selectStatement.Append("WHERE BT.IdBudget = @IdBudget AND BR.IdMese >= @MeseDa AND BR.IdMese <= @MeseA ");
            // The outer joins and the GROUP BY refer to the derived table by this alias.
            selectStatement.Append(") AS AnalisiDinamicaBudget ");

            // Only the customer, supplier and agent levels join the registry, to get
            // RagioneSociale for A1. The level value is text, so 'Altro' is replaced by 0 before
            // the cast to INT.
            if (idCampoPrimoLivello == TipoValoreCriterioBudget.IdCliente || idCampoPrimoLivello == TipoValoreCriterioBudget.IdFornitore || idCampoPrimoLivello == TipoValoreCriterioBudget.IdAgente)
            {
                selectStatement.Append("LEFT JOIN STDAnagrafiche A1 ");
                selectStatement.Append("ON CAST(CASE WHEN AnalisiDinamicaBudget.ValorePrimoLivello <> 'Altro' THEN AnalisiDinamicaBudget.ValorePrimoLivello ELSE 0 END AS INT) = A1.IdAnagrafica ");
            }
            // Second-level counterpart, joined as A2. CostruisciQuerySelectUnion refers to
            // A2.RagioneSociale for exactly these three values, so the two conditions must stay in
            // step.
            if (idCampoSecondoLivello == TipoValoreCriterioBudget.IdCliente || idCampoSecondoLivello == TipoValoreCriterioBudget.IdFornitore || idCampoSecondoLivello == TipoValoreCriterioBudget.IdAgente)
            {
                selectStatement.Append("LEFT JOIN STDAnagrafiche A2 ");
                selectStatement.Append("ON CAST(CASE WHEN AnalisiDinamicaBudget.ValoreSecondoLivello <> 'Altro' THEN AnalisiDinamicaBudget.ValoreSecondoLivello ELSE 0 END AS INT) = A2.IdAnagrafica ");
            }

            // The GROUP BY must list every non-aggregated outer column: both level values,
            // RagioneSociale from A1 and A2 when they are joined, Anno, and IdMese, from which the
            // month label is derived.
            selectStatement.Append("GROUP BY ValorePrimoLivello, ");
            if (idCampoPrimoLivello == TipoValoreCriterioBudget.IdCliente || idCampoPrimoLivello == TipoValoreCriterioBudget.IdFornitore || idCampoPrimoLivello == TipoValoreCriterioBudget.IdAgente)
            {
                selectStatement.Append("A1.RagioneSociale, ");
            }
            selectStatement.Append("ValoreSecondoLivello, ");
            if (idCampoSecondoLivello == TipoValoreCriterioBudget.IdCliente || idCampoSecondoLivello == TipoValoreCriterioBudget.IdFornitore || idCampoSecondoLivello == TipoValoreCriterioBudget.IdAgente)
            {
                selectStatement.Append("A2.RagioneSociale, ");
            }
            selectStatement.Append("Anno, IdMese ");
            // When a registry join is present, the company name sorts ahead of the raw id.
            // Id-based levels are therefore listed by name, then by year and month.
            selectStatement.Append("ORDER BY ");
            if (idCampoPrimoLivello == TipoValoreCriterioBudget.IdCliente || idCampoPrimoLivello == TipoValoreCriterioBudget.IdFornitore || idCampoPrimoLivello == TipoValoreCriterioBudget.IdAgente)
            {
                selectStatement.Append("A1.RagioneSociale, ");
            }
            selectStatement.Append("ValorePrimoLivello, ");
            if (idCampoSecondoLivello == TipoValoreCriterioBudget.IdCliente || idCampoSecondoLivello == TipoValoreCriterioBudget.IdFornitore || idCampoSecondoLivello == TipoValoreCriterioBudget.IdAgente)
            {
                selectStatement.Append("A2.RagioneSociale, ");
            }
            selectStatement.Append("ValoreSecondoLivello, Anno, IdMese ");

            // @IdBudget is used only in the budget branch and @Anno only in the document branch.
            // The month bounds are used in both, with the enum values passed as integers.
            paramList.Add(new DataParameter("@IdBudget", DataType.Int, idBudget));
            paramList.Add(new DataParameter("@Anno", DataType.Int, anno));
            paramList.Add(new DataParameter("@MeseDa", DataType.Int, meseDa));
            paramList.Add(new DataParameter("@MeseA", DataType.Int, meseA));

            // ExecuteRead fills dt with the result. When no rows match, the caller gets an empty
            // table.
            db.ExecuteRead(dt, selectStatement.ToString(), paramList);
            return dt;
        }

        #endregion

        #region METODI PRIVATI

        /// <summary>
        /// Cotruisce la select per le classificazioni di statistica. Utilizzato dalla UNION di fatturato e budget.
        /// </summary>
        /// <param name="idCampoPrimoLivello">Classificazione primo livello.</param>
        /// <param name="idCampoSecondoLivello">Classificazione secondo livello.</param>
        /// <returns></returns>
        private string CostruisciQuerySelectUnion(
            TipoValoreCriterioBudget idCampoPrimoLivello,
            TipoValoreCriterioBudget idCampoSecondoLivello)
        {
            // Writes the outer-select names for the two levels. Each case renames the level column
            // for display. The three id cases also add RagioneSociale, built from A1 for the first
            // level and A2 for the second. Example: IdCliente with value 42 gives "<name> (Id.
            // 42)". Any value not listed keeps the plain column name.
            StringBuilder selectStatement = new StringBuilder();

            switch (idCampoPrimoLivello)
            {
                case TipoValoreCriterioBudget.CodArea:
                    selectStatement.Append("Area = ValorePrimoLivello, ");
                    break;
                // Customer and supplier categories both appear under the name Categoria.
                case TipoValoreCriterioBudget.CodCatCliente:
                    selectStatement.Append("Categoria = ValorePrimoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodCatFornitore:
                    selectStatement.Append("Categoria = ValorePrimoLivello, ");
                    break;
                // A1 exists only because the caller adds its LEFT JOIN for exactly IdCliente,
                // IdFornitore and IdAgente.
                case TipoValoreCriterioBudget.IdCliente:
                    selectStatement.Append("IdAnagrafica = ValorePrimoLivello, ");
                    selectStatement.Append("RagioneSociale = A1.RagioneSociale + ' (Id. ' + CAST(ValorePrimoLivello AS VARCHAR(10)) + ')', ");
                    break;
                case TipoValoreCriterioBudget.IdFornitore:
                    selectStatement.Append("IdAnagrafica = ValorePrimoLivello, ");
                    selectStatement.Append("RagioneSociale = A1.RagioneSociale + ' (Id. ' + CAST(ValorePrimoLivello AS VARCHAR(10)) + ')', ");
                    break;
                case TipoValoreCriterioBudget.IdAgente:
                    selectStatement.Append("IdAnagrafica = ValorePrimoLivello, ");
                    selectStatement.Append("RagioneSociale = A1.RagioneSociale + ' (Id. ' + CAST(ValorePrimoLivello AS VARCHAR(10)) + ')', ");
                    break;
                case TipoValoreCriterioBudget.CodCatMerc:
                    selectStatement.Append("CodMerc = ValorePrimoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodCatStat:
                    selectStatement.Append("CodStat = ValorePrimoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodFamiglia:
                    selectStatement.Append("CodFamiglia = ValorePrimoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodClasse:
                    selectStatement.Append("CodClasse = ValorePrimoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodArt:
                    selectStatement.Append("CodArt = ValorePrimoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodMarca:
                    selectStatement.Append("CodMarca = ValorePrimoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodModello:
                    selectStatement.Append("CodModello = ValorePrimoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodNatura:
                    selectStatement.Append("CodNatura = ValorePrimoLivello, ");
                    break;
                default:
                    selectStatement.Append("ValorePrimoLivello, ");
                    break;
            }

            // Mirrors the first-level switch, using the second-level column and A2.
            switch (idCampoSecondoLivello)
            {
                case TipoValoreCriterioBudget.CodArea:
                    selectStatement.Append("Area = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodCatCliente:
                    selectStatement.Append("Categoria = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodCatFornitore:
                    selectStatement.Append("Categoria = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.IdCliente:
                    selectStatement.Append("IdAnagrafica = ValoreSecondoLivello, ");
                    selectStatement.Append("RagioneSociale = A2.RagioneSociale + ' (Id. ' + CAST(ValoreSecondoLivello AS VARCHAR(10)) + ')', ");
                    break;
                case TipoValoreCriterioBudget.IdFornitore:
                    selectStatement.Append("IdAnagrafica = ValoreSecondoLivello, ");
                    selectStatement.Append("RagioneSociale = A2.RagioneSociale + ' (Id. ' + CAST(ValoreSecondoLivello AS VARCHAR(10)) + ')', ");
                    break;
                case TipoValoreCriterioBudget.IdAgente:
                    selectStatement.Append("IdAnagrafica = ValoreSecondoLivello, ");
                    selectStatement.Append("RagioneSociale = A2.RagioneSociale + ' (Id. ' + CAST(ValoreSecondoLivello AS VARCHAR(10)) + ')', ");
                    break;
                case TipoValoreCriterioBudget.CodCatMerc:
                    selectStatement.Append("CodMerc = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodCatStat:
                    selectStatement.Append("CodStat = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodFamiglia:
                    selectStatement.Append("CodFamiglia = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodClasse:
                    selectStatement.Append("CodClasse = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodArt:
                    selectStatement.Append("CodArt = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodMarca:
                    selectStatement.Append("CodMarca = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodModello:
                    selectStatement.Append("CodModello = ValoreSecondoLivello, ");
                    break;
                case TipoValoreCriterioBudget.CodNatura:
                    selectStatement.Append("CodNatura = ValoreSecondoLivello, ");
                    break;
                default:
                    selectStatement.Append("ValoreSecondoLivello, ");
                    break;
            }

            return selectStatement.ToString();
        }

        /// <summary>
        /// Costruisce la select per le classificazioni di statistica. Utilizzato dalla UNION del fatturato.
        /// </summary>
        /// <param name="idCampoPrimoLivello">Classificazione primo livello.</param>
        /// <param name="idCampoSecondoLivello">Classificazione secondo livello.</param>
        /// <returns></returns>
        private string CostruisciQuerySelectFatturato(
            TipoValoreCriterioBudget idCampoPrimoLivello,
            TipoValoreCriterioBudget idCampoSecondoLivello)
        {
            // Writes the two level expressions for the document branch of the union. Empty or null
            // codes become 'Altro', so unclassified rows group together. Ids are cast to
            // VARCHAR(15) so they share one column with text codes and with the budget rows'
            // values. The area and agent come from the document head, categories from AC, the
            // customer or supplier id from STDAnagrafiche, and the remaining levels from the
            // article registry.
            StringBuilder selectStatement = new StringBuilder();

            switch (idCampoPrimoLivello)
            {
                case TipoValoreCriterioBudget.CodArea:
                    // ISNULL(…, '') <> '' catches both NULL and empty codes in a single test.
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(T.CodArea, '') <> '' THEN ISNULL(T.CodArea, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodCatCliente:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(AC.CodCatCliente, '') <> '' THEN ISNULL(AC.CodCatCliente, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodCatFornitore:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(AC.CodCatFornitore, '') <> '' THEN ISNULL(AC.CodCatFornitore, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.IdCliente:
                    // IdCliente and IdFornitore read the same column, the document's counterparty.
                    // A null or zero id becomes 'Altro'.
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(STDAnagrafiche.IdAnagrafica, 0) <> 0 THEN CAST(STDAnagrafiche.IdAnagrafica AS VARCHAR(15)) ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.IdFornitore:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(STDAnagrafiche.IdAnagrafica, 0) <> 0 THEN CAST(STDAnagrafiche.IdAnagrafica AS VARCHAR(15)) ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.IdAgente:
                    // The agent comes from the document head, so the whole document counts for one
                    // agent.
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(T.IdAgente, 0) <> 0 THEN CAST(T.IdAgente AS VARCHAR(15)) ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodCatMerc:
                    // When the LEFT JOIN finds no article, every article field is NULL and falls
                    // into 'Altro'.
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodMerc, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodMerc, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodCatStat:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodStat, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodStat, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodFamiglia:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodFamiglia, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodFamiglia, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodClasse:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodClasse, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodClasse, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodArt:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodArt, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodArt, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodMarca:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodMarca, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodMarca, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodModello:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodModello, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodModello, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodNatura:
                    selectStatement.Append("ValorePrimoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodNatura, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodNatura, '') ELSE 'Altro' END, ");
                    break;
                default:
                    // Without a first level, every document row gets '', so the level does not
                    // split the groups.
                    selectStatement.Append("ValorePrimoLivello = '', ");
                    break;
            }

            // Uses the same mapping as the first level, written to ValoreSecondoLivello.
            switch (idCampoSecondoLivello)
            {
                case TipoValoreCriterioBudget.CodArea:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(T.CodArea, '') <> '' THEN ISNULL(T.CodArea, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodCatCliente:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(AC.CodCatCliente, '') <> '' THEN ISNULL(AC.CodCatCliente, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodCatFornitore:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(AC.CodCatFornitore, '') <> '' THEN ISNULL(AC.CodCatFornitore, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.IdCliente:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(STDAnagrafiche.IdAnagrafica, 0) <> 0 THEN CAST(STDAnagrafiche.IdAnagrafica AS VARCHAR(15)) ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.IdFornitore:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(STDAnagrafiche.IdAnagrafica, 0) <> 0 THEN CAST(STDAnagrafiche.IdAnagrafica AS VARCHAR(15)) ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.IdAgente:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(T.IdAgente, 0) <> 0 THEN CAST(T.IdAgente AS VARCHAR(15)) ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodCatMerc:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodMerc, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodMerc, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodCatStat:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodStat, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodStat, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodFamiglia:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodFamiglia, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodFamiglia, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodClasse:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodClasse, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodClasse, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodArt:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodArt, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodArt, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodMarca:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodMarca, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodMarca, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodModello:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodModello, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodModello, '') ELSE 'Altro' END, ");
                    break;
                case TipoValoreCriterioBudget.CodNatura:
                    selectStatement.Append("ValoreSecondoLivello = CASE WHEN ISNULL(MAGAnagraficaArticoli.CodNatura, '') <> '' THEN ISNULL(MAGAnagraficaArticoli.CodNatura, '') ELSE 'Altro' END, ");
                    break;
                default:
                    // Without a second level, every document row gets '', so the level does not
                    // split the groups.
                    selectStatement.Append("ValoreSecondoLivello = '', ");
                    break;
            }

            return selectStatement.ToString();
        }

        #endregion
    }
}
