/*
 * Computes payment-delay statistics for customer collections or supplier payments over a range of
 * document dates. Read and ReadFromTemplate set the defaults, and Action("Execute") does the work.
 * It copies the in-range openings into one temp table, adds reissued instalments and closures to
 * it, then fills a second temp table through a series of INSERT ... SELECT statements, each
 * writing one Stato with agreed and actual days weighted by amount. For collections it also adds
 * bills and folds reissued bills back onto their originals. The detail table and a
 * per-counterparty table with a per-month child are returned in ResultEntity.Data. The Entity is
 * the shared state: its period, analysis type, counterparty and the ListaTipologia and ListaConti
 * strings steer every SQL builder, and each statement is built in the order SqlInsert,
 * SqlSelectComune, state columns, SqlFrom, WHERE, SqlGroupBy.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace Pellarex.Contabilita
{
    /// <summary>
    /// All SQL here runs against temp tables created through the base class. TemporaneoScadenzeApe
    /// holds the openings plus the rows linked to them, RigheDettaglio holds one classified row per
    /// instalment or instalment part, and RigheRaggruppate holds the header and monthly aggregates
    /// built from RigheDettaglio.
    /// </summary>
    public class AnalisiRitardiIncassiPagamentiEngine : Pellarex.EstroAF.Engines.DataViewEngineBase
    {
        /// <summary>
        /// Being protected, the constructor can be called directly only from derived types; item is
        /// passed to the base unchanged.
        /// </summary>
        protected AnalisiRitardiIncassiPagamentiEngine(string item) : base(item) { }

        /// <summary>
        /// Every method reads and writes the analysis settings through this cast of the base
        /// entity. An mEntity of another type throws InvalidCastException on first use, while a
        /// null mEntity yields null.
        /// </summary>
        protected AnalisiRitardiIncassiPagamentiEntity Entity => (AnalisiRitardiIncassiPagamentiEntity)mEntity;

        /// <summary>
        /// Defaults to the previous fiscal year when one is defined; otherwise the period is left
        /// as read. The calculation date is the application date.
        /// </summary>
        protected override AbstractDataViewEntity Read(Pellarex.EstroAF.GenericParamEntity param)
        {

            // The base call runs first so that Entity is populated before the defaults below
            // overwrite it; its return value is discarded and the same Entity is returned at the
            // end.
            base.Read(param);

            // The fiscal-year record is looked up by the application date, not by any date already
            // on the entity.
            var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            if (esercizio.EsercizioPrecedenteDefinito)
            {
                // The code, start and end are set together, so after this block they describe the
                // same previous year. Without a previous year, all three keep whatever base.Read
                // left.
                Entity.CodEsercizio = esercizio.EsercizioPrecedente.CodiceEsercizio;
                Entity.DaDataDocumento = esercizio.EsercizioPrecedente.DataInizio;
                Entity.ADataDocumento = esercizio.EsercizioPrecedente.DataFine;
            }

            // DataCalcolo later becomes @DataRiferimento, the cut-off that splits overdue from
            // not-yet-due instalments and the assumed payment date for open overdue ones.
            Entity.DataCalcolo = UserContext.Current.DataApplicazione;
            // Defaulting to collections means CalcolaDati will also run the bill inserts and the
            // reissue correction unless the user switches to payments.
            Entity.TipoAnalisiRitardo = TipoAnalisiRitardo.RitardoIncassi;
            // Setting this to true turns on the sign filter in RecuperaScadenzeApertura, so by
            // default only openings whose sign matches their counterparty type are analysed.
            Entity.EscludiApertureNoteCredito = true;
            Entity.SetParametriAziendaContabili(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));

            // Every payment type is loaded with no filter. The user's selection from this list is
            // later turned into the comma-separated ListaTipologia string that the SQL splits with
            // FUNSPLIT.
            var rigeTipologie = DataDBFactory.DBCreate().ExecuteRead<List<RigaTipologiaPagamento>>($"SELECT IdTipologiaPagamento, Descrizione FROM STDTipologiePagamento");
            Entity.TipologiePagamentoElenco = new ObservableList<RigaTipologiaPagamento>(rigeTipologie);
            
            // Runs last, after the payment types, and also fills the default account selection
            // from the customer list.
            PopolaListaCliFor();
            return Entity;
        }

        /// <summary>
        /// Fills only whichever period bound the template left empty, and only when a previous
        /// fiscal year exists. CodEsercizio is replaced in that case even if the template had one.
        /// </summary>
        protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
        {
            // The base call loads the template first, so the null-date tests below see the
            // template's values.
            base.ReadFromTemplate(templateName);
            // When both bounds came from the template, nothing here changes, and the template's
            // CodEsercizio is kept as well.
            if (DBHelper.IsNullDate(Entity.DaDataDocumento) || DBHelper.IsNullDate(Entity.ADataDocumento))
            {
                var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
                if (esercizio.EsercizioPrecedenteDefinito)
                {
                    Entity.CodEsercizio = esercizio.EsercizioPrecedente.CodiceEsercizio;
                    // For example, a template with only DaDataDocumento set keeps that start and
                    // takes its end from the previous year's DataFine.
                    Entity.DaDataDocumento = DBHelper.IsNullDate(Entity.DaDataDocumento) ? esercizio.EsercizioPrecedente.DataInizio : Entity.DaDataDocumento;
                    Entity.ADataDocumento = DBHelper.IsNullDate(Entity.ADataDocumento) ? esercizio.EsercizioPrecedente.DataFine : Entity.ADataDocumento;
                }
            }
            return Entity;
        }
        /// <summary>
        /// Only "Execute" runs the analysis; any other action returns an empty result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            // A new, empty ResultEntity is created each time, so an unknown action returns no
            // tables rather than failing.
            var result = new ResultEntity();
            // The comparison is an ordinal, case-sensitive string match, so "execute" in lower
            // case does nothing.
            if (actionName == "Execute")
            {
                // The result is filled in place; RecuperaDatiAnalisi adds its tables to
                // result.Data.
                RecuperaDatiAnalisi(result);
            }

            return result;
        }

        /// <summary>
        /// ListaTipologia and ListaConti must be set before GetScadenze, because every query
        /// builder reads them. Detail rows are added to result.Data before the grouped table, and
        /// that order fixes their positions.
        /// </summary>
        private void RecuperaDatiAnalisi(ResultEntity result)
        {
            // This one DataDB object runs every statement that builds the detail table. The
            // grouped tables are built later through CreateTempTable1N.
            var db = DataDBFactory.DBCreate();
            // Only the period bounds go in this set. RecuperaScadenzeApertura uses both, and the
            // first insert in AggiungiChiusureERiaperture uses @DaDataFine; CalcolaDati builds its
            // own set for the classification statements.
            var parameters = new DataParameters
            {
                new DataParameter("@DaDataInizio", DataType.Date, Entity.DaDataDocumento),
                new DataParameter("@DaDataFine", DataType.Date, Entity.ADataDocumento)
            };
            // The selected payment types become one comma-separated string. A blank result means
            // no type filter, and every builder tests that blankness with IsNullOrWhiteSpace.
            Entity.ListaTipologia = UtilityContabilita.GeneraStringListaTipologiePagamento(Entity.TipologiePagamentoElenco);
            // The selected accounts become a comma-separated string in the same way. A blank
            // string disables the account join, the account filter and the @ListaConti parameter
            // together.
            Entity.ListaConti = UtilityContabilita.GeneraStringListaContiCliente(Entity.ContiClientiElenco);
            // tabellaDati is the filled RigheDettaglio table, one row per classified instalment or
            // instalment part.
            var tabellaDati = GetScadenze(db, parameters);

            // The detail table comes first in result.Data and the grouped table second.
            result.Data.Add(tabellaDati);
            // The grouped table is computed from the detail table just built, so it must follow
            // GetScadenze.
            result.Data.Add(RigheRagruppate(tabellaDati));
        }

        /// <summary>
        /// ImportiIncassati sums only rows in states 0, 3, 8, 9, 12 and 15. These are written by
        /// the fully-closed insert (0, 12), the closed part of partly closed instalments (3, 15)
        /// and the Incassato and Insoluto bill inserts (8, 9), unless CorreggiInsoluti later
        /// rewrites a row's Stato. Rows in every other state count only in ImportiScadenzario.
        /// </summary>
        private TempTable1N RigheRagruppate(TempTable tabellaDati)
        {
            //Testa
            var sqlTesta = new StringBuilder();
            // The detail query repeats the header formulas with extra grouping keys; any change to
            // a formula has to be made in both strings.
            var sqlRiga = new StringBuilder();

            // The rate is a yearly percentage applied over a 360-day year. For example, 3600 paid
            // 30 days after its agreed days at a rate of 5 gives 3600 × 30 / 360 = 300, then 300 ×
            // 5 / 100 = 15. Rows paid early have negative day differences and lower the sum.
            var parameters = new DataParameters
            {
                new DataParameter("@tassoPassivo", DataType.Decimal, Entity.PercentualeTassoPassivo),
                new DataParameter("@CostoRitardo", DataType.Decimal, Entity.CostoRitardo)
            };

            // Weighted averages per counterparty: sum of days times amount over sum of amounts.
            // For example, 1000 at 30 days and 3000 at 60 days give (30000 + 180000) / 4000 =
            // 52.5. The CASE returns 0 when the amounts add up to zero, so the division never runs
            // on a zero total.
            sqlTesta.AppendFormat(
            @"SELECT R.IdAnagrafica, RagioneSociale, GiorniConcordati = CASE SUM(ImportoApertura) WHEN 0 THEN 0 ELSE SUM(GiorniImportiConcordati)/SUM(ImportoApertura) END,
                                    GiorniEffettivi = CASE SUM(ImportoApertura) WHEN 0 THEN 0 ELSE SUM(GiorniImportieffettivi)/SUM(ImportoApertura) END,
                                    GiorniRitardo = CASE SUM(ImportoApertura) WHEN 0 THEN 0 ELSE SUM(GiorniEffettivi* ImportoApertura -GiorniOriginali * ImportoApertura)/SUM(ImportoAPertura) END, 
                                    SUM(R.Counter) AS NrScadenze, SUM (ImportoApertura) AS ImportiScadenzario, SUM(CASE WHEN Stato = 0 OR Stato = 3 OR Stato = 8 OR Stato = 9 OR Stato = 12 OR Stato = 15 THEN ImportoApertura ELSE 0 END) AS ImportiIncassati, 
                                    CostoRitardo = SUM((ImportoApertura * (GiorniEffettivi-GiorniOriginali)/360)*@tassopassivo/100)
                                    INTO {0} 
                                    FROM {1} R 
                                    LEFT JOIN STDAnagrafiche A on R.IdAnagrafica = A.IdAnagrafica
                                    GROUP BY R.IdAnagrafica, RagioneSociale ", base.TempTablePlaceHolder, tabellaDati.TableName);

            // SqlHaving returns an empty string when neither filter is on; the GROUP BY text ends
            // with a space, so the clauses join cleanly either way.
            sqlTesta.Append(SqlHaving());
            // Header rows are sorted by name. RagioneSociale comes from a LEFT JOIN, so
            // counterparties without a master record have a null name and sort first in SQL
            // Server's ascending order.
            sqlTesta.Append("ORDER BY RagioneSociale ");

            // Same formulas as the header, also grouped by year and month of DataDoc. Rows are
            // linked to their header through IdAnagrafica by RelationTabelle.
            sqlRiga.AppendFormat(@"SELECT R.IdAnagrafica, RagioneSociale, Anno = YEAR(DataDoc), Mese = MONTH(DataDoc),
                                    GiorniConcordati = CASE SUM(ImportoApertura) WHEN 0 THEN 0 ELSE SUM(GiorniImportiConcordati)/SUM(ImportoApertura) END,
                                    GiorniEffettivi = CASE SUM(ImportoApertura) WHEN 0 THEN 0 ELSE SUM(GIorniimportieffettivi)/SUM(ImportoApertura) END,
                                    GiorniRitardo = CASE SUM(ImportoApertura) WHEN 0 THEN 0 ELSE SUM(GiorniEffettivi* ImportoApertura - GiorniOriginali * ImportoApertura)/SUM(ImportoApertura) END, 
                                    SUM(R.Counter) as NrScadenze, SUM (ImportoApertura) AS ImportiScadenzario, SUM(CASE WHEN Stato = 0 OR STato = 3 OR Stato = 8 OR Stato = 9 OR STato = 12 OR Stato = 15 THEN ImportoApertura ELSE 0 END) as ImportiIncassati,
                                    CostoRitardo = SUM((ImportoApertura * (GiorniEffettivi-GiorniOriginali)/360)*@tassopassivo/100)                                
                                    INTO {0}                                    
                                    FROM {1} R
                                    LEFT JOIN STDAnagrafiche A on R.IdAnagrafica = A.IdAnagrafica
                                    GROUP BY  R.IdAnagrafica, RagioneSociale, YEAR(DataDoc), MONTH(DataDoc) 
                                    ORDER BY RagioneSociale, Anno, Mese  ", base.TempTablePlaceHolder, tabellaDati.TableName);
            // Header and detail use the same parameter set.
            var tabella1N = CreateTempTable1N<RigaRisultatiAnalisi, RigaRisultatiAnalisi>("RigheRaggruppate", sqlTesta.ToString(), parameters,
                sqlRiga.ToString(), parameters, RelationTabelle());
            // Totals are set on the header table only; the monthly detail carries none.
            tabella1N.Master.SetTotal("NrScadenze, ImportiScadenzario, ImportiIncassati, CostiRitardo");
            return tabella1N;
        }
        /// <summary>
        /// Both ends of the relation use IdAnagrafica as a decimal key, which is the only link
        /// between a header row and its monthly rows.
        /// </summary>
        private PropertyRelation RelationTabelle() => new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Decimal);

        /// <summary>
        /// The three steps must run in this order: the openings table has to exist before linked
        /// rows are added to it, and the classification self-joins it expecting both openings and
        /// closures inside.
        /// </summary>
        private TempTable GetScadenze(DataDB db, DataParameters parameters)
        {
            // The period filter applies here only; rows added in the next step can fall outside
            // the period.
            var tabellaScadenzeCerte = RecuperaScadenzeApertura(parameters);

            // After this call tabellaScadenzeCerte holds openings, reissues dated after the period
            // end and every closure linked to either.
            AggiungiChiusureERiaperture(tabellaScadenzeCerte, db, parameters);
            // CalcolaDati creates and fills the separate detail table; the openings table stays
            // unchanged from here on.
            return CalcolaDati(tabellaScadenzeCerte, db);
        }

        /// <summary>
        /// Writes bill instalments, collections only, in one StatoEffetto per call. Each state
        /// writes its own Stato and an Effetto from 0 to 4, while non-bill inserts write -1. Except
        /// for overdue Da_Emettere, every state sets actual days equal to agreed days and the
        /// closing amount equal to the opening, so before CorreggiInsoluti these rows show no
        /// delay.
        /// </summary>
        private void AggiungiEffetti(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati, DataParameters parameters, StatoEffetto statoEffetto, bool scadute = false)
        {
            var sql = new StringBuilder();
            SqlInsert(tabellaDati, sql);
            // Without the closing date in the grouping there is one row per opening instalment,
            // however many closures the LEFT JOIN brings in.
            SqlSelectComune(sql, false);
            switch (statoEffetto)
            {
                case StatoEffetto.Da_Emettere:
                    if (scadute)
                    {
                        // An overdue bill not yet issued is treated as settled on
                        // @DataRiferimento. For example, a document dated 1 January and due 31
                        // January, with a reference date of 2 March in a non-leap year, gets 30
                        // agreed days and 60 actual days.
                        sql.Append("6 as Stato, @DataRiferimento as DataPagInc, DateDiff(dd,Aperture.DataDoc, @DataRiferimento) as GiorniEffettivi,  ");
                        sql.Append("ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura, ISNULL(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb),0) as ImportoChiusura, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc, @DataRiferimento)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi, 0 AS Effetto ");
                    }
                    else
                    {
                        // A bill not yet issued and not yet due gets actual days equal to agreed
                        // days, so it adds weight to the averages but no delay.
                        sql.Append("7 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi,  ");
                        sql.Append(" ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura, ISNULL(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb),0) as ImportoChiusura, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi, 0 AS Effetto ");
                    }

                    break;
                case StatoEffetto.Incassato:
                    // Incassato rows are written as closed in full on the due date, with Effetto
                    // 1.
                    sql.Append("8 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi,  ");
                    sql.Append(" ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura, ISNULL((Aperture.ImportoDareVb - Aperture.ImportoAvereVB),0) as ImportoChiusura, ");
                    sql.Append(
                        "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                    sql.Append(
                        "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi, 1 AS Effetto ");
                    break;
                case StatoEffetto.Insoluto:
                    sql.Append("9 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi,  ");
                    sql.Append(" ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura, ISNULL((Aperture.ImportoDareVb - Aperture.ImportoAvereVB),0) as ImportoChiusura, ");
                    sql.Append(
                        "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                    sql.Append(
                        "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi, 2 AS Effetto ");
                    break;
                case StatoEffetto.Emesso:
                    sql.Append("10 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi,  ");
                    sql.Append(" ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura, ISNULL((Aperture.ImportoDareVb - Aperture.ImportoAvereVB),0) as ImportoChiusura, ");
                    sql.Append(
                        "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                    sql.Append(
                        "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi, 3 AS Effetto ");
                    break;
                case StatoEffetto.Richiamato:
                    sql.Append("11 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi,  ");
                    sql.Append(" ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura, ISNULL((Aperture.ImportoDareVb - Aperture.ImportoAvereVB),0) as ImportoChiusura, ");
                    sql.Append(
                        "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                    sql.Append(
                        "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi, 4 AS Effetto ");
                    break;
            }

            // SqlFrom supplies the self-join to closures and the optional account join that
            // FiltroPerConto depends on.
            SqlFrom(tabellaScadenzeCerte, sql);
            // Only openings of customer counterparties qualify, and the payment-type tests that
            // follow restrict the rows to bill types.
            sql.Append(
                "WHERE  Aperture.TipoRata = 0 AND Aperture.TipoAnagrafica = 1 ");
            // Bill rows only. With no chosen types, every type with Effetto = 1 is taken.
            // Otherwise only chosen types that are bills are taken.
            if (string.IsNullOrWhiteSpace(Entity.ListaTipologia))
            {
                sql.Append(
                    "AND Aperture.IdTipologiaPagamento in (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1) ");

            }
            else
            {
                sql.Append(
                    "AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore WHERE Effetto = 1) ");
            }
            // Zero means all counterparties. CalcolaDati always adds @IdAnagrafica, even with
            // value zero, so the parameter exists whether or not this clause is written.
            if (Entity.IdAnagrafica != 0)
            {
                sql.Append("AND Aperture.IdAnagrafica = @IdAnagrafica ");
            }
            // This switch must stay paired with the first one case by case: the Stato and Effetto
            // written above are correct only for rows that pass the matching StatoEffetto filter
            // here.
            switch (statoEffetto)
            {
                case StatoEffetto.Da_Emettere:
                    sql.Append("AND Aperture.StatoEffetto = 0 ");
                    if (scadute)
                    {
                        // The two Da_Emettere calls split on due date with < and >=, so a bill due
                        // exactly on the reference date counts as not yet overdue and each
                        // unissued bill is taken by exactly one call.
                        sql.Append("AND Aperture.DataScadenza < @DataRiferimento ");
                    }
                    else
                    {
                        sql.Append("AND Aperture.DataScadenza >= @DataRiferimento ");
                    }
                    break;
                case StatoEffetto.Incassato:
                    sql.Append("AND Aperture.StatoEffetto = 1 ");
                    break;
                case StatoEffetto.Insoluto:
                    sql.Append("AND Aperture.StatoEffetto = 2 ");
                    break;
                case StatoEffetto.Emesso:
                    sql.Append("AND Aperture.StatoEffetto = 3 ");
                    break;
                case StatoEffetto.Richiamato:
                    sql.Append("AND Aperture.StatoEffetto = 4 ");
                    break;
            }

            // The account filter is appended after the other conditions because it begins with
            // AND.
            FiltroPerConto(sql);

            // The false here must match the false passed to SqlSelectComune, or the ROW_NUMBER
            // ordering and the selected columns fall out of step with the grouping.
            SqlGroupBy(sql, false);

            // Each call runs as its own command against the shared detail table.
            db.ExecuteCommand(sql.ToString(),parameters);
        }

        private void FiltroPerConto(StringBuilder sb)
        {
            if (!string.IsNullOrWhiteSpace(Entity.ListaConti))
            {
                sb.Append("AND COGPrimeNoteRCont.CodConto  IN (SELECT CodConto FROM STDPianoDeiConti INNER JOIN FUNSPLIT (@ListaConti, ',') ON CodConto = Valore)  ");
            }
        }
        /// <summary>
        /// Both optional parameters are added only when their list is non-empty, since the SQL
        /// references them only in that case.
        /// </summary>
        private TempTable CalcolaDati(TempTable tabellaScadenzeCerte, DataDB db)
        {

            // @CodEsercizio is written into every detail row and filters all the update statements
            // in CorreggiInsoluti. @DataRiferimento is the calculation date, and @IdAnagrafica is
            // added even when it is zero.
            var parameters = new DataParameters
            {
                new DataParameter("@CodEsercizio", DataType.Decimal, Entity.CodEsercizio),
                new DataParameter("@DataRiferimento", DataType.Date, Entity.DataCalcolo),
                new DataParameter("@IdAnagrafica", DataType.Decimal, Entity.IdAnagrafica)
            };
            // Added only when non-empty, because the SQL names @ListaTipologiePagamento only in
            // the branches where the list is set.
            if (!string.IsNullOrWhiteSpace(Entity.ListaTipologia))
            {
                parameters.Add(new DataParameter("@ListaTipologiePagamento", DataType.String, Entity.ListaTipologia));
            }

            if (!string.IsNullOrWhiteSpace(Entity.ListaConti))
            {
                parameters.Add(new DataParameter("@ListaConti", DataType.String, Entity.ListaConti));
            }

            // The detail table is created empty, with its column types fixed before any insert
            // runs.
            var tabellaDati = CreaTabellaVuota(db);

            // All inserts write into the same table in this order.
            // AggiungiRateParzialmenteChiuseNoEffetto with RataStessoMese must run before its own
            // follow-up update, which sits inside that call.
            AggiungiRateTotalmenteChiuseNoEffetto(tabellaScadenzeCerte, db, tabellaDati, parameters);
            // Unclosed instalments already past due at the calculation date, valued as paid on
            // that date.
            AggiungiRateScaduteNoEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters);
            // Unclosed instalments not yet due, counted with no delay.
            AggiungiRateNonScaduteNoEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters);
            // One row per closing date for instalments that are only partly closed or closed on
            // more than one date; the follow-up update for reissued rows runs inside this call.
            AggiungiRateParzialmenteChiuseNoEffetto(tabellaScadenzeCerte, db, tabellaDati, TipoRataChiusuraParziale.ParteChiusa, parameters);
            // The still-open balance of partly closed instalments that are past due.
            AggiungiRateParzialmenteChiuseNoEffetto(tabellaScadenzeCerte, db, tabellaDati, TipoRataChiusuraParziale.ParteScaduta, parameters);
            // The still-open balance of partly closed instalments that are not yet due.
            AggiungiRateParzialmenteChiuseNoEffetto(tabellaScadenzeCerte, db, tabellaDati, TipoRataChiusuraParziale.ParteNonScaduta, parameters);
            
            // For payments no bill rows are written and CorreggiInsoluti does not run.
            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                AggiungiRateEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters);
            }

            // The caller receives the filled table; nothing here deletes the openings table.
            return tabellaDati;
        }
        private void AggiungiRateTotalmenteChiuseNoEffetto(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati, DataParameters parameters)
        {
            var sql = new StringBuilder();
            SqlInsert(tabellaDati, sql);
            // true puts the closing date into the ROW_NUMBER ordering and the GROUP BY, so an
            // instalment closed on two dates forms two groups.
            SqlSelectComune(sql, true);
            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                // Collections read the opening as debit minus credit and closures as credit minus
                // debit. The payments branch below swaps both, so amounts come out positive for
                // either direction.
                sql.Append("0 as Stato, Chiusure.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Chiusure.DataScadenza) as GiorniEffettivi,  ");
                sql.Append("ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura, ISNULL(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb),0) as ImportoChiusura, ");
                // For example, 1000 documented on 1 January, due 31 January and closed on 15
                // February gives 30 agreed days and 45 actual days, so GiorniImportiConcordati is
                // 30000 and GiorniImportiEffettivi 45000.
                sql.Append("((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza))*(Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                sql.Append("((DateDiff(dd,Aperture.DataDoc,Chiusure.DataScadenza))*(Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi ");
            }
            else
            {
                // Payments use Stato 12 for the same case, with the opening read as credit minus
                // debit.
                sql.Append("12 as Stato, Chiusure.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Chiusure.DataScadenza) as GiorniEffettivi, ");
                sql.Append("ISNULL(Aperture.ImportoAvereVb - Aperture.ImportoDareVB,0) as ImportoApertura,  ISNULL(SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb),0) as ImportoChiusura, ");
                sql.Append("((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB))) AS GiorniImportiConcordati, ");
                sql.Append("((DateDiff(dd,Aperture.DataDoc,Chiusure.DataScadenza)) * (Aperture.ImportoAvereVb - Aperture.ImportoDareVB)) AS GiorniImportiEffettivi ");
            }

            // The state fragments above end without a trailing comma, so Effetto is appended here
            // with its own leading comma. AggiungiEffetti writes Effetto inside its fragment
            // instead.
            sql.Append(", -1 as Effetto ");

            // The closure side comes from the same temp table, so closures are found only if
            // AggiungiChiusureERiaperture has added them.
            SqlFrom(tabellaScadenzeCerte, sql);
            // Requiring Chiusure.TipoRata = 1 drops the nulls of the LEFT JOIN, so openings with
            // no closure never reach this insert.
            sql.Append(
                "WHERE Aperture.TipoRata = 0 AND Chiusure.TipoRata = 1 ");


            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                // TipoAnagrafica 1 limits this branch to customer openings; payments use 2.
                sql.Append("AND Aperture.TipoAnagrafica = 1  ");
                // Non-bill collections. With no chosen types, bill types are excluded. Otherwise
                // only chosen types with Effetto = 0 are taken. Payments have no bill split and
                // only apply the chosen list.
                if (string.IsNullOrWhiteSpace(Entity.ListaTipologia))
                {
                    sql.Append(
                        "AND Aperture.IdTipologiaPagamento NOT IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1) ");

                }
                else
                {
                    sql.Append(
                        "AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore WHERE Effetto = 0) ");
                }

            }
            else
            {
                // Payments keep only supplier openings and apply the chosen types with no bill
                // split.
                sql.Append("AND Aperture.TipoAnagrafica = 2  ");
                if (!string.IsNullOrWhiteSpace(Entity.ListaTipologia))
                {
                    sql.Append("AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore) ");
                }
            }
            // The same counterparty filter is repeated in every insert; each statement is built
            // independently.
            if (Entity.IdAnagrafica != 0)
            {
                sql.Append("AND Aperture.IdAnagrafica = @IdAnagrafica ");
            }
            FiltroPerConto(sql);
            // true keeps the grouping in step with the SqlSelectComune call above.
            SqlGroupBy(sql, true);

            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                // Only groups whose closures alone equal the opening amount are kept as fully
                // closed. Groups split by closing date that do not reach the total fail this test
                // and are written by the RataStessoMese call instead, which uses <> 0.
                sql.Append(
                    "HAVING (Aperture.ImportodareVb - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb)) = 0 ");
            }
            else
            {
                // Payments apply the same full-closure test with debit and credit swapped on both
                // sides.
                sql.Append(
                    "HAVING (Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb)) = 0 ");
            }

            // The fully closed rows are the first ones written to the detail table.
            db.ExecuteCommand(sql.ToString(), parameters);
        }
        /// <summary>
        /// Covers openings with no closure at all that are past due at the calculation date; Stato
        /// 1 for collections and 13 for payments.
        /// </summary>
        private void AggiungiRateScaduteNoEffetti(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati, DataParameters parameters)
        {
            var sql = new StringBuilder();
            SqlInsert(tabellaDati, sql);
            SqlSelectComune(sql, false);

            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                // Still open and past due: the instalment is treated as paid on @DataRiferimento,
                // so its actual days keep growing with the calculation date.
                sql.Append("1 as Stato,  @DataRiferimento as DataPagInc, DateDiff(dd,Aperture.DataDoc, @DataRiferimento) as GiorniEffettivi, ");
                // ImportoChiusura is set to the whole opening amount, so the instalment is counted
                // as closed in full on @DataRiferimento. Its GiorniImportiEffettivi therefore
                // grows as the calculation date moves later.
                sql.Append(
                    "ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura,  ISNULL((Aperture.ImportoDareVb - Aperture.ImportoAvereVB),0) as ImportoChiusura, ");
                sql.Append(
                    "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza))*(Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                sql.Append(
                    "((DateDiff(dd,Aperture.DataDoc, @DataRiferimento))*(Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi ");
            }
            else
            {
                // Payments branch: the same valuation with the amounts read as credit minus debit.
                sql.Append("13 as Stato,  @DataRiferimento as DataPagInc, DateDiff(dd,Aperture.DataDoc, @DataRiferimento) as GiorniEffettivi, ");
                sql.Append("ISNULL(Aperture.ImportoAvereVb - Aperture.ImportoDareVB,0) as ImportoApertura,  ISNULL((Aperture.ImportoAvereVb - Aperture.ImportoDareVB),0) as ImportoChiusura, ");
                sql.Append(
                    "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB))) AS GiorniImportiConcordati, ");
                sql.Append(
                    "((DateDiff(dd,Aperture.DataDoc,@DataRiferimento)) * (Aperture.ImportoAvereVb - Aperture.ImportoDareVB)) AS GiorniImportiEffettivi  ");
            }

            // -1 marks non-bill rows. CorreggiInsoluti's first pass skips originals with that
            // value, and its second pass skips reissues with it.
            sql.Append(", -1 as Effetto ");

            // The LEFT JOIN is kept even though only instalments without closures pass the WHERE
            // below.
            SqlFrom(tabellaScadenzeCerte, sql);
            // A null Chiusure.IdScadenza from the LEFT JOIN means the instalment has no closure at
            // all.
            sql.Append(
                "WHERE Aperture.TipoRata = 0 AND  Chiusure.IdScadenza is Null AND Aperture.DataScadenza < @DataRiferimento ");

            // The same customer and payment-type split as in the fully-closed insert: non-bill
            // types unless a list is chosen.
            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                sql.Append("AND Aperture.TipoAnagrafica = 1  ");
                if (string.IsNullOrWhiteSpace(Entity.ListaTipologia))
                {
                    sql.Append(
                        "AND Aperture.IdTipologiaPagamento NOT IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1) ");

                }
                else
                {
                    sql.Append(
                        "AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore WHERE Effetto = 0) ");
                }
            }
            else
            {
                sql.Append(" AND Aperture.TipoAnagrafica = 2  ");
                if (!string.IsNullOrWhiteSpace(Entity.ListaTipologia))
                {
                    sql.Append("AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore) ");

                }
            }

            // Zero means no counterparty filter.
            if (Entity.IdAnagrafica != 0)
            {
                sql.Append("AND Aperture.IdAnagrafica = @IdAnagrafica ");
            }

            FiltroPerConto(sql);

            // false matches SqlSelectComune: with no closures joined, each group is a single
            // opening.
            SqlGroupBy(sql, false);

            db.ExecuteCommand(sql.ToString(), parameters);
        }
        /// <summary>
        /// Covers openings with no closure that are not yet due; Stato 2 for collections and 14 for
        /// payments. Actual days equal agreed days, so the delay contribution is zero.
        /// </summary>
        private void AggiungiRateNonScaduteNoEffetti(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati, DataParameters parameters)
        {
            var sql = new StringBuilder();
            SqlInsert(tabellaDati, sql);
            SqlSelectComune(sql, false);

            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                // Not yet due: actual days equal agreed days, so the instalment adds no delay.
                sql.Append("2 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi,  ");
                sql.Append(
                    "ISNULL(Aperture.ImportoDareVb - Aperture.ImportoAvereVB,0) as ImportoApertura, ISNULL((Aperture.ImportoDareVb - Aperture.ImportoAvereVB),0) as ImportoChiusura, ");
                sql.Append(
                    "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza))*(Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiConcordati, ");
                sql.Append(
                    "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza))*(Aperture.ImportoDareVb - Aperture.ImportoAvereVB)) AS GiorniImportiEffettivi ");
            }
            else
            {
                sql.Append("14 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi, ");
                sql.Append(
                    "ISNULL(Aperture.ImportoAvereVb - Aperture.ImportoDareVB,0) as ImportoApertura, ISNULL((Aperture.ImportoAvereVb - Aperture.ImportoDareVB),0) as ImportoChiusura, ");
                sql.Append(
                    "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB))) AS GiorniImportiConcordati, ");
                sql.Append(
                    "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (Aperture.ImportoAvereVb - Aperture.ImportoDareVB)) AS GiorniImportiEffettivi  ");
            }

            sql.Append(", -1 as Effetto ");

            SqlFrom(tabellaScadenzeCerte, sql);
            // The >= here complements the < in the overdue insert, so every unclosed opening lands
            // in exactly one of the two.
            sql.Append("WHERE Aperture.TipoRata = 0 AND  Chiusure.IdScadenza is Null AND "+
                                " Aperture.DataScadenza >= @DataRiferimento ");

            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                sql.Append("AND Aperture.TipoAnagrafica = 1  ");
                if (string.IsNullOrWhiteSpace(Entity.ListaTipologia))
                {
                    sql.Append(
                        "AND Aperture.IdTipologiaPagamento NOT IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1) ");

                }
                else
                {
                    sql.Append(
                        "AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore WHERE Effetto = 0) ");
                }
            }
            else
            {
                sql.Append(" AND Aperture.TipoAnagrafica = 2  ");
                if (!string.IsNullOrWhiteSpace(Entity.ListaTipologia))
                {
                    sql.Append("AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore) ");

                }
            }

            if (Entity.IdAnagrafica != 0)
            {
                sql.Append("AND Aperture.IdAnagrafica = @IdAnagrafica ");
            }
            FiltroPerConto(sql);
            SqlGroupBy(sql, false);

            db.ExecuteCommand(sql.ToString(), parameters);
        }
        /// <summary>
        /// This list must name every non-aggregated column selected by SqlSelectComune, and the
        /// same parteChiusura value must be passed to both; otherwise SQL Server rejects the GROUP
        /// BY.
        /// </summary>
        private void SqlGroupBy(StringBuilder sb, bool parteChiusura)
        {
            sb.Append(
                "GROUP BY Aperture.IdScadenza, Aperture.NrRata, Aperture.DataDoc, Aperture.DataScadenza, ");
            if (parteChiusura)
            {
                // Adding the closing date makes one group per distinct closing date. An instalment
                // settled on two dates then yields two groups, each holding only part of the
                // closures.
                sb.Append("Chiusure.DataScadenza, ");
            }
            // Every column selected without aggregation must appear here as well, including
            // Annotazioni and the bank column.
            sb.Append(
                "Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sb.Append(
                "Aperture.IdAnagrafica, Aperture.ImportodareVb, Aperture.ImportoAvereVB, Aperture.IdTipologiaPagamento, Aperture.LinkScadenzaOriginale, Aperture.LinkRataOriginale, Aperture.IdBancaDitta, Aperture.Annotazioni ");
        }
        /// <summary>
        /// Builds the FROM clause as a self-join of the openings table: an opening is matched to
        /// rows whose LinkApertura and RataApertura point at its IdScadenza and NrRata.
        /// </summary>
        private void SqlFrom(TempTable tabellaScadenzeCerte, StringBuilder sb)
        {
            sb.AppendFormat(
                "FROM {0} As Aperture ", tabellaScadenzeCerte.TableName);
            // A LEFT OUTER JOIN keeps openings without closures; each insert then decides through
            // its WHERE whether it needs matched or unmatched rows.
            sb.AppendFormat(
                "LEFT OUTER JOIN {0} as Chiusure ON Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura ", tabellaScadenzeCerte.TableName);
            // The counterparty master joined here follows the analysis type, but the shown filters
            // do not reference it.
            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                sb.Append("LEFT OUTER JOIN STDAnagraficaClienti ON Aperture.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            }
            else
            {
                sb.Append("LEFT OUTER JOIN STDAnagraficaFornitori ON Aperture.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
            }
            // FiltroPerConto references COGPrimeNoteRCont, which is joined only under this same
            // test. The two conditions must stay identical or the query refers to a table it never
            // joined.
            if (!string.IsNullOrWhiteSpace(Entity.ListaConti))
            {
                sb.Append("LEFT OUTER JOIN COGPrimeNoteRCont ON Aperture.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
            }
        }

        /// <summary>
        /// Column order must match SqlInsert position by position: these 19 values, followed by the
        /// eight the caller appends (Stato through Effetto). The fragment ends with a comma, so
        /// every caller must append those columns.
        /// </summary>
        private void SqlSelectComune(StringBuilder sb, bool parteChiusura)
        {
            // @CodEsercizio is the same constant for every row, so all rows of one run share a
            // single fiscal-year code.
            sb.Append(
                    "SELECT Aperture.IdScadenza, Aperture.NrRata, @CodEsercizio as CodEsercizio,  ");
            // ROW_NUMBER has no PARTITION, so NrRigaStato numbers rows within a single INSERT and
            // restarts at 1 for each statement. Its ORDER BY mirrors the GROUP BY columns.
            sb.Append(
                "ROW_NUMBER() OVER (ORDER BY Aperture.IdScadenza, Aperture.NrRata, Aperture.DataDoc, Aperture.DataScadenza, ");
            if (parteChiusura)
            {
                sb.Append("Chiusure.DataScadenza, ");
            }
            sb.Append(
                "Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, Aperture.IdAnagrafica, Aperture.ImportodareVb, Aperture.ImportoAvereVB, Aperture.IdTipologiaPagamento, Aperture.LinkScadenzaOriginale, Aperture.LinkRataOriginale, Aperture.IdBancaDitta, Aperture.Annotazioni) as NrRigaStato, ");
            // GiorniOriginali holds the agreed days from document to due date; for example, 1
            // January to 31 January gives 30.
            sb.Append(
                "DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniOriginali,  ");
            sb.Append(
                "Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, Aperture.IdAnagrafica, ");
            sb.Append(
                "Aperture.DataDoc, Aperture.DataScadenza, Aperture.IdTipologiaPagamento, ");
            // This fragment writes the closure identifiers as zero on every row.
            sb.Append(
                "0 as IdScadenzaChiusura, 0 as NrRataChiusura, Aperture.LinkScadenzaOriginale, Aperture.LinkRataOriginale,  ");
            // A null bank becomes 0. Counter is 1 on every row and is summed into NrScadenze by
            // the grouped queries.
            sb.Append(
                "IsNull(Aperture.IdBancaDitta, 0), 1 as Counter, Aperture.Annotazioni, ");
        }

        /// <summary>
        /// The target column list for every detail insert. Its order must match SqlSelectComune
        /// followed by the state columns that each caller appends.
        /// </summary>
        private void SqlInsert(TempTable tabellaDati, StringBuilder sb)
        {
            sb.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, CodEsercizio,  NrRigaStato, GiorniOriginali, TipoDocumento, IdDoc, TipoAnagrafica, ", tabellaDati.TableName);
            sb.Append(
                "IdAnagrafica, DataDoc, DataScadenza, IdTipologiaPagamento, IdScadenzaChiusura, NrRataChiusura, LinkScadenzaOriginale, LinkRataOriginale, IdBancaDitta, Counter, Annotazioni, Stato, DataPagInc, GiorniEffettivi, ImportoApertura, ImportoChiusura, GiorniImportiConcordati, GiorniImportiEffettivi, Effetto) ");

        }
        /// <summary>
        /// Builds the HAVING for the header only; the monthly detail has none. The first filter
        /// drops counterparties with a weighted delay of zero or less. The cost filter applies only
        /// when enabled with a threshold above zero, and it opens with HAVING or AND depending on
        /// whether the first filter was written.
        /// </summary>
        private string SqlHaving()
        {
            // Example: with only ApplicaFiltroCosto on and CostoRitardo 50, the result is HAVING
            // followed by the cost sum > @CostoRitardo. With both flags on, the delay test comes
            // first and the cost test is appended with AND.
            var sb = new StringBuilder();

            if (Entity.EscludiAnagraficaNoGGRitardo)
            {
                sb.Append("HAVING CASE SUM(ImportoApertura) WHEN 0 THEN 0 ELSE SUM(GiorniEffettivi* ImportoApertura -GiorniOriginali * ImportoApertura)/SUM(ImportoAPertura) END > 0 ");
            }

            // A threshold of zero or less switches the cost filter off even when
            // ApplicaFiltroCosto is set.
            if (Entity.ApplicaFiltroCosto && Entity.CostoRitardo > 0)
            {
                // sb.Length tells whether the delay filter was written, which picks the keyword.
                if (sb.Length == 0)
                    sb.Append("HAVING ");
                else
                    sb.Append("AND ");

                sb.Append("SUM((ImportoApertura * (GiorniEffettivi - GiorniOriginali) / 360) * @tassopassivo / 100) > @CostoRitardo ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Runs only for collections. All bill inserts must finish before CorreggiInsoluti, because
        /// it links rows written by different inserts.
        /// </summary>
        private void AggiungiRateEffetti(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati, DataParameters parameters)
        {
            // Overdue unissued bills come first, then unissued bills not yet due; each other
            // StatoEffetto value takes one call.
            AggiungiEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters, StatoEffetto.Da_Emettere, true);
            AggiungiEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters, StatoEffetto.Da_Emettere);
            AggiungiEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters, StatoEffetto.Incassato);
            AggiungiEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters, StatoEffetto.Insoluto);
            AggiungiEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters, StatoEffetto.Emesso);
            AggiungiEffetti(tabellaScadenzeCerte, db, tabellaDati, parameters, StatoEffetto.Richiamato);

            // Runs last, so every bill row and every non-bill row is already in the table when it
            // links reissues to their originals.
            CorreggiInsoluti(db, tabellaDati, parameters);
        }

        /// <summary>
        /// Runs five statements in a fixed order. Two passes copy delay data from reissued rows
        /// onto their originals, then three updates rewrite TipoAnagrafica. Each later statement
        /// reads values written by the earlier ones, so the order must not change.
        /// </summary>
        private void CorreggiInsoluti(DataDB db, TempTable tabellaDati, DataParameters parameters)
        {
            var sql = new StringBuilder();

            // Folds reissued instalments back onto the bill row they were reissued from. Rows with
            // a LinkScadenzaOriginale and a state in the list are summed per original. The
            // original's GiorniEffettivi becomes its agreed days plus the reissue's own delay: an
            // original agreed at 30, with a reissue agreed at 20 and settled at 45, ends at 30 +
            // 45 - 20 = 55. Only originals whose Effetto is not -1 qualify, so rows from the
            // non-bill inserts are never targets.
            sql.AppendFormat(
                @";WITH CorreggiInsoluti (GiorniEffettivi, DataPagInc, ImportoChiusura, Stato, IdScadenzaOriginale, NrRataOriginale) AS
                              (
                                SELECT Max(Normali.GiorniOriginali + Insoluti.GiorniEffettivi - Insoluti.GiorniOriginali) as GiorniEffettivi, MAX(Insoluti.DataPagInc) as DataPagInc, 
                                       Sum(Insoluti.ImportoChiusura) as ImportoChiusura, Max(Insoluti.Stato) as Stato, Insoluti.LinkScadenzaOriginale, Insoluti.LinkRataOriginale
                                FROM {0} AS Insoluti 
                                INNER JOIN  {0} AS Normali ON Insoluti.LinkScadenzaOriginale = Normali.IdScadenza AND Insoluti.LinkRataOriginale = Normali.NrRata
                                WHERE Insoluti.Stato IN (0, 3, 8, 9, 10 , 11, 12 ,15) And Normali.Effetto <> -1 and Normali.CodEsercizio  = @codEsercizio and Insoluti.CodEsercizio = @codEsercizio
                                GROUP BY Insoluti.LinkScadenzaOriginale, Insoluti.LinkRataOriginale)
                                UPDATE Dati 
                                SET Dati.GiorniEffettivi = CorreggiInsoluti.GiorniEffettivi, Dati.DataPagInc = CorreggiInsoluti.DataPagInc,
                                Dati.ImportoChiusura = CorreggiInsoluti.ImportoChiusura, Dati.Stato = CorreggiInsoluti.Stato ,
                                Dati.Effetto = 10 + Dati.Effetto, Dati.GiorniImportiEffettivi = CorreggiInsoluti.GiorniEffettivi * CorreggiInsoluti.ImportoChiusura
                                FROM CorreggiInsoluti
                                INNER JOIN  {0} AS Dati ON CorreggiInsoluti.IdScadenzaOriginale = Dati.IdScadenza AND CorreggiInsoluti.NrRataOriginale = Dati.NrRata
                             ", tabellaDati.TableName);
            // The first pass adds 10 to Effetto on each updated original, and the later Effetto >
            // 10 tests depend on that. An original with Effetto 0 becomes 10 and so does not
            // satisfy those tests.
            db.ExecuteCommand(sql.ToString(), parameters);

            // The same builder is cleared and reused for each statement.
            sql.Clear();

            // Second pass for reissues in every other state. It filters on the reissue's own
            // Effetto rather than the original's, and it leaves Effetto unchanged, so these
            // originals are not picked up by the Effetto > 10 statements. It runs after the first
            // pass, so an original matched by both ends up with the values written here.
            sql.AppendFormat(
                @";WITH CorreggiInsoluti (GiorniEffettivi, DataPagInc, ImportoChiusura, Stato, IdScadenzaOriginale, NrRataOriginale) AS
                              (
                                SELECT Max(Normali.GiorniOriginali + Insoluti.GiorniEffettivi - Insoluti.GiorniOriginali) as GiorniEffettivi, MAX(Insoluti.DataPagInc) as DataPagInc, 
                                       Sum(Insoluti.ImportoChiusura) as ImportoChiusura, Max(Insoluti.Stato) as Stato, Insoluti.LinkScadenzaOriginale, Insoluti.LinkRataOriginale
                                FROM {0} AS Insoluti 
                                INNER JOIN  {0} AS Normali ON Insoluti.LinkScadenzaOriginale = Normali.IdScadenza AND Insoluti.LinkRataOriginale = Normali.NrRata
                                WHERE Insoluti.Stato NOT IN (0, 3, 8, 9, 10 , 11, 12 ,15) And insoluti.Effetto <> -1 and Normali.CodEsercizio  = @codEsercizio and Insoluti.CodEsercizio = @codEsercizio
                                GROUP BY Insoluti.LinkScadenzaOriginale, Insoluti.LinkRataOriginale)
                                UPDATE Dati 
                                SET Dati.GiorniEffettivi = CorreggiInsoluti.GiorniEffettivi, Dati.DataPagInc = CorreggiInsoluti.DataPagInc,
                                Dati.ImportoChiusura = CorreggiInsoluti.ImportoChiusura, Dati.Stato = CorreggiInsoluti.Stato ,
                                Dati.Effetto = Dati.Effetto, Dati.GiorniImportiEffettivi = CorreggiInsoluti.GiorniEffettivi * CorreggiInsoluti.ImportoChiusura
                                FROM CorreggiInsoluti
                                INNER JOIN  {0} AS Dati ON CorreggiInsoluti.IdScadenzaOriginale = Dati.IdScadenza AND CorreggiInsoluti.NrRataOriginale = Dati.NrRata
                             ", tabellaDati.TableName);
            db.ExecuteCommand(sql.ToString(), parameters);

            sql.Clear();

            //Metto 9 nel TipoAnagrafica delle rate che corrispondono ad effetti rimessi o rinormalizzati
            //in maniera che non facciano parte delle percentuali.
            sql.AppendFormat(
                         "UPDATE  {0} SET TipoAnagrafica = 9 WHERE CodEsercizio = @CodEsercizio AND IsNull(LinkScadenzaOriginale,0) <> 0 AND IsNull(LinkRataOriginale,0) <> 0 ", tabellaDati.TableName);
            // Marks every linked row as 9 within the current fiscal year; the next two updates
            // then rewrite part of these marks.
            db.ExecuteCommand(sql.ToString(), parameters);
            sql.Clear();

            // The WHERE tests RataOriginaleEsitata.Effetto, so rows with no matching original drop
            // out and the LEFT JOIN acts as an inner join.
            sql.AppendFormat(
                    @"UPDATE RateDettagliate 
                              SET RateDettagliate.TipoAnagrafica = 1 FROM {0} RateDettagliate
                              LEFT JOIN {0} RataOriginaleEsitata ON RateDettagliate.LinkScadenzaOriginale = RataOriginaleEsitata.IdScadenza AND RateDettagliate.LinkRataOriginale = RataOriginaleEsitata.NrRata
                              WHERE ISNULL(RateDettagliate.LinkScadenzaOriginale, 0) <> 0 AND ISNULL(RateDettagliate.LinkRataOriginale,0) <> 0 AND RataOriginaleEsitata.Effetto > 10
                              AND RateDettagliate.CodEsercizio = @CodEsercizio ", tabellaDati.TableName);

            // Sets rows linked to an original whose Effetto is above 10 back to TipoAnagrafica 1,
            // undoing the previous update for those rows.
            db.ExecuteCommand(sql.ToString(), parameters);
            sql.Clear();

            sql.AppendFormat(
                    @"UPDATE RataOriginaleEsitata
                              SET RataOriginaleEsitata.TipoAnagrafica = 9 FROM {0} RateDettagliate
                              LEFT JOIN {0} RataOriginaleEsitata ON RateDettagliate.LinkScadenzaOriginale = RataOriginaleEsitata.IdScadenza AND RateDettagliate.LinkRataOriginale = RataOriginaleEsitata.NrRata
                              WHERE ISNULL(RateDettagliate.LinkScadenzaOriginale, 0) <> 0 AND ISNULL(RateDettagliate.LinkRataOriginale,0) <> 0 AND RataOriginaleEsitata.Effetto > 10
                              AND RataOriginaleEsitata.CodEsercizio = @CodEsercizio ", tabellaDati.TableName);

            // Marks as 9 the originals that the first pass updated. Because of the Effetto > 10
            // test, originals touched only by the second pass are not marked here.
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Writes one of three views of instalments that have at least one closure, chosen by
        /// tipoRataChiusura: each closed portion by closing date, or the open balance split by due
        /// date. For collections only, the closed-portion call also re-dates rows that carry a link
        /// to an original instalment.
        /// </summary>
        private void AggiungiRateParzialmenteChiuseNoEffetto(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati, TipoRataChiusuraParziale tipoRataChiusura, DataParameters parameter)
        {
            var sql = new StringBuilder();
            SqlInsert(tabellaDati, sql);
            // Only the closed-portion view groups by closing date; the two open-balance views
            // group per opening.
            SqlSelectComune(sql, tipoRataChiusura == TipoRataChiusuraParziale.ParteChiusa);
            switch (tipoRataChiusura)
            {
                case TipoRataChiusuraParziale.ParteChiusa:
                    if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
                    {
                        // Stato 3 for collections, 15 for payments; each row is dated by its own
                        // closing date.
                        sql.Append("3 as Stato, Chiusure.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Chiusure.DataScadenza) as GiorniEffettivi,  ");
                        // Amounts here are the closures themselves, not the opening. Each partial
                        // payment is weighted by its own sum and dated by its own closing date.
                        sql.Append("ISNULL(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb),0) as ImportoApertura, ISNULL(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb),0) as ImportoChiusura, ");
                        // For example, 600 closed on 15 February against a 1000 opening documented
                        // 1 January and due 31 January gives agreed weight 30 × 600 = 18000 and
                        // actual weight 45 × 600 = 27000.
                        sql.Append("((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza))*(SUM(Chiusure.ImportoAvereVB) - SUM(Chiusure.ImportodareVb))) AS GiorniImportiConcordati, ");
                        sql.Append(
                            "(( DateDiff(dd,Aperture.DataDoc,Chiusure.DataScadenza))*(SUM(Chiusure.ImportoAvereVB) - SUM(Chiusure.ImportodareVb))) AS GiorniImportiEffettivi ");

                    }
                    else
                    {
                        // Payments branch: the closures are read as debit minus credit.
                        sql.Append("15 as Stato, Chiusure.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Chiusure.DataScadenza) as GiorniEffettivi, ");
                        sql.Append("ISNULL(SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb),0) as ImportoApertura, ISNULL(SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb),0) as ImportoChiusura, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * (SUM(Chiusure.ImportoDareVB) - SUM(Chiusure.ImportoAvereVb))) AS GiorniImportiConcordati, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Chiusure.DataScadenza)) * (SUM(Chiusure.ImportoDareVB) - SUM(Chiusure.ImportoAvereVb))) AS GiorniImportiEffettivi  ");
                    }
                    break;
                case TipoRataChiusuraParziale.ParteScaduta:
                    if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
                    {
                        // Stato 4 for collections, 16 for payments; the open balance is treated as
                        // paid on @DataRiferimento.
                        sql.Append("4 as Stato, @DataRiferimento as DataPagInc, DateDiff(dd,Aperture.DataDoc, @DataRiferimento) as GiorniEffettivi,  ");
                        // Opening minus closures gives the part still open. That open part is what
                        // is weighted, with days up to @DataRiferimento when overdue or up to the
                        // due date when not yet due.
                        sql.Append("(ISNULL(Aperture.ImportoDareVB - Aperture.ImportoAvereVB,0) - ISNULL(SUM(Chiusure.ImportoAvereVB) - SUM(Chiusure.ImportodareVb),0)) as ImportoApertura, (ISNULL(Aperture.ImportoDareVB - Aperture.ImportoAvereVB,0) - ISNULL(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb),0)) as ImportoChiusura, ");
                        // For example, a 1000 opening with 600 closed leaves 400 open. With 30
                        // agreed days and a reference date 60 days after the document, the weights
                        // are 12000 and 24000.
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza))* ((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb)))) AS GiorniImportiConcordati, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc, @DataRiferimento))* ((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb)))) AS GiorniImportiEffettivi ");
                    }
                    else
                    {
                        // Payments branch of the overdue open balance.
                        sql.Append("16 as Stato, @DataRiferimento as DataPagInc, DateDiff(dd,Aperture.DataDoc, @DataRiferimento) as GiorniEffettivi, ");
                        sql.Append("(ISNULL(Aperture.ImportoAvereVb - Aperture.ImportoDareVB,0) - ISNULL(SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb),0)) as ImportoApertura, ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb))) as ImportoChiusura, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb)))) AS GiorniImportiConcordati, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,@DataRiferimento)) * ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb)))) AS GiorniImportiEffettivi  ");
                    }
                    break;
                case TipoRataChiusuraParziale.ParteNonScaduta:
                    if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
                    {
                        // Stato 5 for collections, 17 for payments; the open balance is counted
                        // with actual days equal to agreed days.
                        sql.Append("5 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi,  ");
                        sql.Append("(ISNULL(Aperture.ImportoDareVB - Aperture.ImportoAvereVB,0) - ISNULL(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb),0)) as ImportoApertura, (ISNULL(Aperture.ImportoDareVB - Aperture.ImportoAvereVB,0) - ISNULL(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb),0)) as ImportoChiusura, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza))* ((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb)))) AS GiorniImportiConcordati, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * ((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb)))) AS GiorniImportiEffettivi ");


                    }
                    else
                    {
                        // Payments branch of the not-yet-due open balance.
                        sql.Append("17 as Stato, Aperture.DataScadenza as DataPagInc, DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza) as GiorniEffettivi, ");
                        sql.Append("(ISNULL(Aperture.ImportoAvereVb - Aperture.ImportoDareVB,0) - ISNULL(SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb),0)) as ImportoApertura, (ISNULL(Aperture.ImportoAvereVb - Aperture.ImportoDareVB,0) - ISNULL(SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb),0)) as ImportoChiusura, ");
                        sql.Append(
                            "((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb)))) AS GiorniImportiConcordati, ");
                        sql.Append(
                            " ((DateDiff(dd,Aperture.DataDoc,Aperture.DataScadenza)) * ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb)))) AS GiorniImportiEffettivi  ");

                    }
                    break;
            }
            // Effetto -1 marks these rows as non-bill, as in the other non-bill inserts.
            sql.Append(", -1 as Effetto ");

            SqlFrom(tabellaScadenzeCerte, sql);
            // Requiring a closure row leaves out instalments never closed; the two NoEffetti
            // inserts write those.
            sql.Append("WHERE Aperture.TipoRata = 0 AND Chiusure.TipoRata = 1  ");

            // The closed-portion view takes no due-date filter, so closed parts are written
            // whether or not the instalment is past due.
            switch (tipoRataChiusura)
            {
                case TipoRataChiusuraParziale.ParteScaduta:
                    // Strict <, matching the overdue test used elsewhere.
                    sql.Append("AND Aperture.DataScadenza < @DataRiferimento ");
                    break;

                case TipoRataChiusuraParziale.ParteNonScaduta:
                        // >= is the complement, so each open balance lands in exactly one of the
                        // two views.
                        sql.Append("AND Aperture.DataScadenza >= @DataRiferimento ");
                    break;
            }

            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                sql.Append("AND Aperture.TipoAnagrafica = 1  ");
                if (string.IsNullOrWhiteSpace(Entity.ListaTipologia))
                {
                    sql.Append(
                        "AND Aperture.IdTipologiaPagamento NOT IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1) ");

                }
                else
                {
                    sql.Append(
                        "AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore WHERE Effetto = 0) ");
                }

            }
            else
            {
                sql.Append(" AND Aperture.TipoAnagrafica = 2  ");
                if (!string.IsNullOrWhiteSpace(Entity.ListaTipologia))
                {
                    sql.Append("AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento INNER JOIN FUNSPLIT (@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore) ");

                }
            }

            if (Entity.IdAnagrafica != 0)
            {
                sql.Append("AND Aperture.IdAnagrafica = @IdAnagrafica ");
            }

            FiltroPerConto(sql);
                
            // Same flag as SqlSelectComune above, so the grouping and the row numbering stay
            // aligned.
            SqlGroupBy(sql, tipoRataChiusura == TipoRataChiusuraParziale.ParteChiusa);

            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi)
            {
                // Keeps only instalments where opening minus closures is not zero. With the
                // closing date in the grouping (RataStessoMese) this is per date; without it, it
                // is the remaining balance.
                sql.Append(
                    "HAVING (Aperture.ImportodareVb - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb)) <> 0 ");
            }
            else
            {
                // Payments keep groups whose balance is non-zero with debit and credit swapped.
                sql.Append(
                    "HAVING (Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb)) <> 0 ");
            }

            // The HAVING test is per group, so a fully closed instalment whose closures all fall
            // on one date is left to the fully-closed insert.
            db.ExecuteCommand(sql.ToString(), parameter);

            // Only for collections after the same-month insert. For reissued rows, both agreed and
            // actual days are measured again from the document date of the original opening's
            // entry head, so the delay counts from the first document rather than from the
            // reissue. Rows without a link keep their values through the CASE. No parameters are
            // passed because the statement uses none.
            if (Entity.TipoAnalisiRitardo == TipoAnalisiRitardo.RitardoIncassi && tipoRataChiusura == TipoRataChiusuraParziale.ParteChiusa)
            {
                // The builder is cleared before the follow-up statement reuses it.
                sql.Clear();
                // The update touches every linked row already in the table, not only the
                // closed-portion rows: the earlier non-bill inserts are included, while the later
                // open-balance and bill inserts are not yet present. Rows whose link finds no
                // COGScadenze row drop out of the INNER JOIN unchanged. For example, a head dated
                // 1 January and a due date of 31 March give 89 agreed days.
                sql.AppendFormat(
                    @"UPDATE T 
                                  SET GiorniOriginali = CASE ISNULL(T.LinkScadenzaoriginale, 0) WHEN 0  THEN T.GiorniOriginali ELSE DateDiff(dd, TestaApertura.DataDocumento, T.DataScadenza)END,
                                      GiorniImportiConcordati = CASE ISNULL(T.LinkScadenzaoriginale, 0) WHEN 0  THEN T.GiorniImportiConcordati ELSE DateDiff(dd, TestaApertura.DataDocumento, T.DataScadenza) * T.ImportoApertura END,
                                      GiorniEffettivi = CASE ISNULL(T.LinkScadenzaoriginale, 0) WHEN 0  THEN T.GiorniEffettivi ELSE DateDiff(dd, TestaApertura.DataDocumento, T.DataPagInc) END,
                                      GiorniImportiEffettivi = CASE ISNULL(T.LinkScadenzaoriginale, 0) WHEN 0  THEN T.GiorniImportiEffettivi ELSE DateDiff(dd, TestaApertura.DataDocumento, T.DataPagInc) * T.ImportoChiusura END
                                  FROM {0} T
                                  INNER JOIN COGScadenze as LinkAP ON(T.LinkScadenzaOriginale = LinkAp.IdScadenza AND T.LinkRataOriginale = LinkAp.NrRata)
                                  INNER JOIN COGPrimeNoteTeste TestaApertura on(LinkAp.IdDoc = TestaApertura.IdPrimaNota)", tabellaDati.TableName);

                // Runs right after the closed-portion insert, inside the same call.
                db.ExecuteCommand(sql.ToString());
            }
        }

        /// <summary>
        /// WHERE 0 = 1 copies the COGScadenze column types into an empty table. The casts make the
        /// amount and weighted-days columns decimal(19,8); without them, a literal 0 would type
        /// them as int.
        /// </summary>
        private TempTable CreaTabellaVuota(DataDB db)
        {
            // Creates the detail table by selecting from COGScadenze with a false condition, so
            // the columns take their source types and no rows are copied.
            var sql = new StringBuilder();
            // Plain 0 literals make Stato, GiorniOriginali, GiorniEffettivi, Effetto and Counter
            // int columns, so any value later written to them is stored as an integer.
            sql.Append(
                @"SELECT IdScadenza,NrRata, 0 AS CodEsercizio, 0 AS Stato, 0 AS NrRigaStato, 0 AS GiorniOriginali, 0 AS GiorniEffettivi, 
                        cast(0 as decimal(19,8)) as ImportoApertura, cast(0 as decimal(19,8)) as ImportoChiusura, TipoDocumento, IdDoc, TipoAnagrafica, 
                        IdAnagrafica, DataDoc, DataScadenza, DataScadenza AS DataPagInc, IdTipologiaPagamento, IdScadenza AS IdScadenzaChiusura, 
                        NrRata AS NrRataChiusura, LinkScadenzaOriginale, LinkRataOriginale, 0 AS Effetto, 
                        cast(0 as decimal(19,8)) AS GiorniImportiConcordati, cast(0 as decimal(19,8)) AS GiorniImportiEffettivi, IdBancaDitta, 0 AS Counter, Annotazioni ");
            sql.AppendFormat(
                "INTO {0} ", this.TempTablePlaceHolder);
            sql.Append(
                "FROM COGScadenze ");
            sql.Append(
                "WHERE 0 = 1 ");
            // RigheDettaglio is the detail table that every later insert and update targets
            // through its TableName.
            return CreateTempTable<RigaDatiAnalisi>("RigheDettaglio", sql.ToString());
        }

        /// <summary>
        /// First statement: rows that name a selected opening as their original and are dated after
        /// the period end. Rows dated inside the period are not added here.
        /// </summary>
        private void AggiungiChiusureERiaperture(TempTable tabellaScadenzeCerte, DataDB db, DataParameters pars)
        {
            // Extends the openings table in place, so later self-joins see openings, reissues and
            // closures side by side.
            var sql = new StringBuilder();
            sql.AppendFormat(
                "INSERT INTO {0} (IdScadenza, NrRata, TIpoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ", tabellaScadenzeCerte.TableName);
            sql.Append(
                "ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, idBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale) " +
                "SELECT COGScadenze.IdScadenza, COGScadenze.NrRata, COGScadenze.TipoRata, COGScadenze.IdTipologiaPagamento, COGScadenze.TipoDocumento, COGScadenze.IdDoc, COGScadenze.DataDoc, COGScadenze.DataScadenza, COGScadenze.CodDivisa, " +
                "COGScadenze.ImportoDare, COGScadenze.ImportoAvere, COGScadenze.ImportoDareVB, COGScadenze.ImportoAvereVB, COGScadenze.TipoAnagrafica, COGScadenze.IdAnagrafica, COGScadenze.Partita, COGScadenze.Annotazioni, COGScadenze.LinkApertura, COGScadenze.RataApertura, " +
                "COGScadenze.IdBancaCliente, COGScadenze.IdBancaDitta, COGScadenze.StatoEffetto, COGScadenze.LinkScadenzaOriginale, COGScadenze.LinkRataOriginale  ");
            sql.Append(
                "FROM COGScadenze ");
            sql.AppendFormat(
                "INNER JOIN {0} ", tabellaScadenzeCerte.TableName);
            sql.AppendFormat(
                "ON COGScadenze.LinkScadenzaOriginale = {0}.IdScadenza AND COGScadenze.LinkRataOriginale = {0}.NrRata ", tabellaScadenzeCerte.TableName);
            // The date test uses strict >, so a reissue dated exactly on the period end is not
            // added here.
            sql.Append(
                "WHERE COGScadenze.DataDoc > @DaDataFine ");

            // Uses the period parameters because the statement names @DaDataFine.
            db.ExecuteCommand(sql.ToString(), pars);
            sql.Clear();

            // Runs after the reissues are added, so its join also reaches closures of those
            // reissues, not only closures of the original openings. No date filter is applied, so
            // closures of any date are included. No parameters are passed because the statement
            // uses none.
            sql.AppendFormat(
                "INSERT INTO {0} (IdScadenza, NrRata, TIpoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ", tabellaScadenzeCerte.TableName);
            sql.Append(
                "ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, idBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale) " +
                "SELECT COGScadenze.IdScadenza, COGScadenze.NrRata, COGScadenze.TipoRata, COGScadenze.IdTipologiaPagamento, COGScadenze.TipoDocumento, COGScadenze.IdDoc, COGScadenze.DataDoc, COGScadenze.DataScadenza, COGScadenze.CodDivisa, " +
                "COGScadenze.ImportoDare, COGScadenze.ImportoAvere, COGScadenze.ImportoDareVB, COGScadenze.ImportoAvereVB, COGScadenze.TipoAnagrafica, COGScadenze.IdAnagrafica, COGScadenze.Partita, COGScadenze.Annotazioni, COGScadenze.LinkApertura, COGScadenze.RataApertura, " +
                "COGScadenze.IdBancaCliente, COGScadenze.IdBancaDitta, COGScadenze.StatoEffetto, COGScadenze.LinkScadenzaOriginale, COGScadenze.LinkRataOriginale  ");
            sql.Append(
                "FROM COGScadenze ");
            sql.AppendFormat(
                "INNER JOIN {0} ", tabellaScadenzeCerte.TableName);
            // Closures are matched to any row in the table by LinkApertura and RataApertura, which
            // includes the reissues just inserted.
            sql.AppendFormat(
                "ON COGScadenze.LinkApertura = {0}.IdScadenza AND COGScadenze.RataApertura = {0}.NrRata ", tabellaScadenzeCerte.TableName);

            db.ExecuteCommand(sql.ToString());

        }

        /// <summary>
        /// Openings only (TipoRata 0) of document type 21, with the document date inside the
        /// period, both bounds inclusive.
        /// </summary>
        private TempTable RecuperaScadenzeApertura(DataParameters parameters)
        {
            // The resulting table is the base for everything else; RecuperaDatiAnalisi reaches it
            // only through GetScadenze.
            var sql = new StringBuilder();

            sql.AppendFormat(
                @"SELECT COGScadenze.IdScadenza, COGScadenze.NrRata, TipoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, 
                              ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, 
                              IdBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale  
                              INTO {0} 
                              FROM COGScadenze
                              WHERE TipoRata = 0 AND TipoDocumento = 21 AND DataDoc >= @DaDataInizio AND DataDoc <= @DaDataFine ", this.TempTablePlaceHolder);
            // Keeps customer openings with debit greater than credit and supplier openings with
            // credit greater than debit. Reversed-sign openings are left out, and equal amounts
            // are left out too.
            if (Entity.EscludiApertureNoteCredito)
            {
                // A zero-balance opening fails both strict comparisons and is left out too.
                sql.Append("AND ((TipoAnagrafica = 1 AND ImportoDareVB > ImportoAvereVB) OR (TipoAnagrafica = 2 AND ImportoDareVB < ImportoAvereVB)) ");
            }
            // The parameter set supplies @DaDataInizio and @DaDataFine; the temp table is created
            // and filled in one call.
            return CreateTempTable<RigaTemporaneoScadenze>("TemporaneoScadenzeApe", sql.ToString(), parameters);

        }

        /// <summary>
        /// Both lists come from the chart of accounts filtered by TipoCliFor: 1 for customers, 2
        /// for suppliers. The selectable list is initialised from the customer list.
        /// </summary>
        private void PopolaListaCliFor()
        {
            // Both lists share one row type, and Descrizione is built as the account code followed
            // by the description.
            Entity.ListaContiCliente = DataDBFactory.DBCreate().ExecuteRead<List<RigaContiCliente>>("SELECT CodConto, CodConto + ' - ' + Descrizione as Descrizione FROM STDPianoDeiConti Where TipoCliFor = 1");
            Entity.ListaContiFornitore = DataDBFactory.DBCreate().ExecuteRead<List<RigaContiCliente>>("SELECT CodConto, CodConto + ' - ' + Descrizione as Descrizione FROM STDPianoDeiConti Where TipoCliFor = 2");
            // The selectable accounts start as a copy of the customer list, even when the user
            // later picks payments.
            Entity.ContiClientiElenco = new ObservableList<RigaContiCliente>(Entity.ListaContiCliente);
        }
    }
}
