/*
 * Builds the data for an asset-depreciation simulation report. Read seeds the filter entity with
 * defaults. GetLocations registers a deferred fill for the report table _RPTTMPSimulAmmortamento,
 * and its callback drives everything else. CreaTabellaTemporaneo copies fiscal, civil and
 * financial quota rows into three temp tables, zeroes the chosen exercise's quotas, drops assets
 * by quantity, by depreciation state, optionally by unit cost, and by acquisition type, then
 * projects future years for the selected calculation type only. RiempiTemporaneo reshapes that
 * table into report columns, and CorreggiTabellaReport turns per-row amounts into running
 * per-asset totals before the rows are copied into the report table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines; 
using System.Data;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Report engine whose private steps take their options (TipoCalcolo, TipologiaAmmortamento,
    /// NrAnni, LimiteCostoStorico, Esercizio and the code filters) from the
    /// SimulazioneAmmortamentoReportEntity held in mEntity, not from method arguments; the temp
    /// tables are passed between steps by name.
    /// </summary>
    public class SimulazioneAmmortamentoReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Protected, so code outside the class hierarchy cannot construct it directly; itemName
        /// goes straight to the base constructor.
        /// </summary>
        protected SimulazioneAmmortamentoReportEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity. The as cast gives null when mEntity holds any other type, so each
        /// member that dereferences Entity assumes a SimulazioneAmmortamentoReportEntity is stored
        /// there.
        /// </summary>
        protected SimulazioneAmmortamentoReportEntity Entity
        {
            get 
            { 
                return mEntity as SimulazioneAmmortamentoReportEntity; 
            }
        }

        /// <summary>
        /// Loads the entity through the base engine and then overwrites it with the simulation
        /// defaults: fiscal quotas, end-of-useful-life projection, exclusion of fully depreciated
        /// assets and a 20-year horizon. The exercise and ImportoAmmtoIntegrale come from company
        /// data only when each lookup is valid.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            
            Entity.TipoCalcolo = Enum.TipoQuoteCespiti.Fiscali;
            Entity.TipologiaAmmortamento = Enum.TipoAmmortamento.FineVitaUtile;
            Entity.EscludiCespitiTotAmmortizzati = true;
            // NrAnni bounds the projection loops. With 20, the fiscal and financial loops cover at
            // most 21 years (offsets 0 to 20) and the civil loop at most 20, because their exit
            // tests differ (> against >=).
            Entity.NrAnni = (short)20;

            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);

            // When no valid exercise is found, Entity.Esercizio keeps the value it had after
            // base.Read. That value later sets the cut-off for Simulato in CorreggiTabellaReport
            // and picks the exercise whose day count caps civil quotas.
            if (esercizio.IsValid)
            {
                Entity.Esercizio = esercizio.CodiceEsercizio;
            }

            ParametriAziendaCespiti parametriAziendaCespiti = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor);

            if (parametriAziendaCespiti.IsValid)
            {
                Entity.ImportoAmmtoIntegrale = parametriAziendaCespiti.ImportoAmmtoIntegrale;
            }

            return Entity;
        }

        /// <summary>
        /// Appends one caption line per non-blank filter to the base header. Blank or
        /// whitespace-only codes add nothing, the same test GetSqlQuoteDaConsolidato uses to decide
        /// which filter conditions enter the SQL.
        /// </summary>
        protected override List<EstroAF.TextItem> GetHeaderSelection()
        {
            List<EstroAF.TextItem> elements = base.GetHeaderSelection();
            
            if (!String.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                elements.Add(new EstroAF.TextItem("Dal Cespite: " + Entity.DalCodice, -1));
            }

            if (!String.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                elements.Add(new EstroAF.TextItem("Al Cespite: " + Entity.AlCodice, -1));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Categoria))
            {
                elements.Add(new EstroAF.TextItem("Categoria: " + Entity.Categoria, -1));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Classe))
            {
                elements.Add(new EstroAF.TextItem("Classe : " + Entity.Classe, -1));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Sottoclasse))
            {
                elements.Add(new EstroAF.TextItem("Sottoclasse : " + Entity.Sottoclasse, -1));
            }

            return elements;
        }

        /// <summary>
        /// Adds the report-table location on top of the base locations. Here the lambda is only
        /// stored; the whole simulation runs when FillReportTable is invoked, using the parameters
        /// captured at this point.
        /// </summary>
        protected override List<EstroAF.Engines.Location> GetLocations(EstroAF.DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);

            //Crea un Location con il nome del report per caricare i dati in tabella temporanea
            locations.Add(new Location() { ReportTable = "_RPTTMPSimulAmmortamento", FillReportTable = () =>
            {
                // Runs the full pipeline and gets back the temp table already converted to running
                // totals; the SELECT below copies all of its rows.
                TempTable tblTemporaneo = CreaTabellaTemporaneo(parameters);

                StringBuilder sqlInsert = new StringBuilder();

                // INSERT ... SELECT matches columns by position, so the two column lists must stay
                // in the same order. @UserName and @ItemName tag the rows, and since only
                // parameters is passed to ExecuteCommand, it must carry both values.
                sqlInsert.Append("INSERT INTO _RPTTMPSimulAmmortamento (CodCespite,Esercizio,AmmOrdinario,AmmAnticipato,AmmFinanziario,QuotaPersa,PercAmmOrdinario,PercAmmAnticipato,ProgressivoFondo,ProgressivoResiduo,Simulato,AmmApplicato,QuotaPersaPost2003,NrGGEsercizio,CostoStorico,CSNonAmmortizzabile,QuotaAffrancamento,VariazioneFondo,UserName,ItemName) ");
                sqlInsert.Append("SELECT CodCespite,Esercizio,AmmOrdinario,AmmAnticipato,AmmFinanziario,QuotaPersa,PercAmmOrdinario,PercAmmAnticipato,ProgressivoFondo,ProgressivoResiduo,Simulato,AmmApplicato,QuotaPersaPost2003,NrGGEsercizio,CostoStorico,CSNonAmmortizzabile,QuotaAffrancamento,VariazioneFondo, @UserName, @ItemName ");
                sqlInsert.AppendFormat("FROM  {0} ", tblTemporaneo.TableName);

                DataDBFactory.DBCreate().ExecuteCommand(sqlInsert.ToString(),parameters);
            }});

            return locations;
        }

        /// <summary>
        /// Runs the simulation steps in a fixed order over three temp tables and returns the table
        /// the report is filled from. Every deletion that tests the fiscal table runs before
        /// EliminaCespitiFinanziariDaTabellaFiscali removes financial acquisitions from it. Run
        /// later, those assets would no longer match the fiscal subqueries and would stay in the
        /// financial table.
        /// </summary>
        private TempTable CreaTabellaTemporaneo(DataParameters parameters)
        {
            // Each temp table receives the rows of one quota kind up to @Esercizio for the
            // filtered assets; the generic argument names the row class used for that table.
            TempTable tblQuoteFiscali = CreateTempTable<RigaQuoteFiscali>("QuoteFiscali", GetSqlQuoteDaConsolidato(Enum.TipoQuoteCespiti.Fiscali), parameters);
            TempTable tblQuoteCivilistiche = CreateTempTable<RigaQuoteCivilistiche>("QuoteCivilistiche", GetSqlQuoteDaConsolidato(Enum.TipoQuoteCespiti.Civilistiche), parameters);
            TempTable tblQuoteFinanziarie = CreateTempTable<RigaQuoteFinanziarie>("QuoteFinanziarie", GetSqlQuoteDaConsolidato(Enum.TipoQuoteCespiti.Finanziarie), parameters);

            // Zeroing the quotas of @Esercizio turns the current-year rows into placeholders. The
            // projection writes its first simulated year into those rows and marks them Modified.
            AzzeraQuoteEsercizio(tblQuoteFiscali.TableName, Enum.TipoQuoteCespiti.Fiscali, parameters);
            AzzeraQuoteEsercizio(tblQuoteCivilistiche.TableName, Enum.TipoQuoteCespiti.Civilistiche, parameters);
            AzzeraQuoteEsercizio(tblQuoteFinanziarie.TableName, Enum.TipoQuoteCespiti.Finanziarie, parameters);

            // Runs before the optional filters so that EliminaCespitiNonInferioriLimite, which
            // divides by the summed Qta, only sees assets whose quantity total is not zero.
            EliminaCespitiQtaZero(tblQuoteFiscali.TableName, tblQuoteCivilistiche.TableName, tblQuoteFinanziarie.TableName);

            // Read sets this flag to true, so fully depreciated assets are dropped unless the
            // caller clears it.
            if (Entity.EscludiCespitiTotAmmortizzati)
            {
                EliminaCespitiTotalmenteAmmortizzati(tblQuoteFiscali.TableName, tblQuoteCivilistiche.TableName, tblQuoteFinanziarie.TableName, parameters);
            }
            // Keeps only assets whose fiscal unit cost is below LimiteCostoStorico, the same
            // threshold the CostoStorico projection compares against.
            if(Entity.CespitiInferiori)
            {
                EliminaCespitiNonInferioriLimite(tblQuoteFiscali.TableName, tblQuoteCivilistiche.TableName, tblQuoteFinanziarie.TableName);
            }

            // Rows whose TipoAcquisizione equals Finanziario leave the fiscal table, and rows with
            // any other non-null value leave the financial table. The civil table is not filtered
            // by acquisition type.
            EliminaCespitiFinanziariDaTabellaFiscali(tblQuoteFiscali.TableName);
            EliminaCespitiFiscaliDaTabellaFinanziari(tblQuoteFinanziarie.TableName);

            // Only the table of the selected calculation type gets projected rows; the other two
            // keep their zeroed current year. A TipoCalcolo outside the three cases projects
            // nothing.
            switch (Entity.TipoCalcolo)
            {
                case Enum.TipoQuoteCespiti.Fiscali:
                    // The cast unboxes the parameter value, so the value stored under "Esercizio"
                    // must be a boxed short.
                    AggiungiDatiSimulazione(tblQuoteFiscali.TableName, Enum.TipoQuoteCespiti.Fiscali, (short)parameters.FindByName("Esercizio").Value);
                    break;
                case Enum.TipoQuoteCespiti.Civilistiche:
                    AggiungiDatiSimulazione(tblQuoteCivilistiche.TableName, Enum.TipoQuoteCespiti.Civilistiche, (short)parameters.FindByName("Esercizio").Value);
                    break;
                case Enum.TipoQuoteCespiti.Finanziarie:
                    AggiungiDatiSimulazione(tblQuoteFinanziarie.TableName, Enum.TipoQuoteCespiti.Finanziarie, (short)parameters.FindByName("Esercizio").Value);
                    break;
            }

            TempTable tblSimulazioni;
            // RiempiTemporaneo reads the table for Entity.TipoCalcolo, and in the civil case it
            // also reads cost from the fiscal table. CorreggiTabellaReport must follow it, because
            // it rewrites ProgressivoFondo and ProgressivoResiduo from the per-row values
            // RiempiTemporaneo inserts.
            tblSimulazioni = RiempiTemporaneo(Entity.TipoCalcolo, tblQuoteFiscali.TableName, tblQuoteCivilistiche.TableName, tblQuoteFinanziarie.TableName, parameters);
            CorreggiTabellaReport(tblSimulazioni);

            return tblSimulazioni;
        }

        /// <summary>
        /// Leaves only financial acquisitions in the financial table. The SQL &lt;&gt; test is
        /// unknown for a NULL TipoAcquisizione, so such rows are kept here, and the = test in
        /// EliminaCespitiFinanziariDaTabellaFiscali keeps them as well.
        /// </summary>
        private void EliminaCespitiFiscaliDaTabellaFinanziari(string nomeTabella)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sqlQuery = new StringBuilder();

            DataParameters parameters = new DataParameters();
            // The enum travels as an integer parameter, so the column is compared with the numeric
            // value of TipoAmmortamentoFiscaleFinanziario.Finanziario.
            parameters.Add(new DataParameter("@AmmortamentoFinanziario", DataType.Int, Enum.TipoAmmortamentoFiscaleFinanziario.Finanziario));

            sqlQuery.AppendFormat("DELETE FROM {0} ", nomeTabella);
            sqlQuery.Append("WHERE TipoAcquisizione <> @AmmortamentoFinanziario ");

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);
            
        }

        /// <summary>
        /// Mirror of EliminaCespitiFiscaliDaTabellaFinanziari on the fiscal table: it deletes only
        /// the rows whose TipoAcquisizione equals the financial value.
        /// </summary>
        private void EliminaCespitiFinanziariDaTabellaFiscali(string nomeTabella)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sqlQuery = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@AmmortamentoFinanziario", DataType.Int, Enum.TipoAmmortamentoFiscaleFinanziario.Finanziario));

            sqlQuery.AppendFormat("DELETE FROM {0} ", nomeTabella);
            sqlQuery.Append("WHERE TipoAcquisizione = @AmmortamentoFinanziario ");

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);

        }

        /// <summary>
        /// Converts per-row amounts into running totals per asset, marks rows from Entity.Esercizio
        /// onward as simulated, and writes the list back. The ORDER BY on CodCespite, Esercizio
        /// lets a single pass reset the totals each time the asset code changes.
        /// </summary>
        private void CorreggiTabellaReport(TempTable tblTemporaneo)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            List<RigaSimulazioneAmmortamento> listaSimulazioni = dataDB.ExecuteRead<List<RigaSimulazioneAmmortamento>>("SELECT * FROM " + tblTemporaneo.TableName + " ORDER BY CodCespite, Esercizio ");

            // An empty table is left untouched; otherwise the first row's asset starts the first
            // group.
            if (listaSimulazioni.Count > 0)
            {
                string codCespite = listaSimulazioni[0].Cespite;
                decimal totale = 0;
                decimal totAmmInCorso = 0;

                foreach (RigaSimulazioneAmmortamento riga in listaSimulazioni)
                {
                    // A new asset code restarts both totals at zero, so amounts never carry from
                    // one asset to the next.
                    if (riga.Cespite != codCespite)
                    {
                        totale = 0;
                        totAmmInCorso = 0;
                        codCespite = riga.Cespite;
                    }

                    // Years from Entity.Esercizio onward count as simulated, including the current
                    // one, whose quotas were zeroed and re-projected. Earlier years keep the 0
                    // that RiempiTemporaneo inserted.
                    if (riga.Esercizio >= Entity.Esercizio)
                    {
                        riga.Simulato = true;
                    }

                    // On entry, ProgressivoFondo holds minus the row's FondoDismesso, so disposals
                    // lower the running fund while quotas and fund changes raise it.
                    totale += (riga.ProgressivoFondo + riga.AmmortamentoOrdinario + riga.AmmortamentoFinanziario + riga.VariazioneFondo);

                    // Each row's own residual base is added and the same increments added to
                    // totale are subtracted. After any row, ProgressivoResiduo plus
                    // ProgressivoFondo therefore equals the sum of the original ProgressivoResiduo
                    // values so far. Example: a first row with base 1000 and AmmOrdinario 100
                    // gives fund 100 and residual 900; a second row with base 0 and AmmOrdinario
                    // 100 gives fund 200 and residual 800.
                    totAmmInCorso += (riga.ProgressivoResiduo - riga.ProgressivoFondo - riga.AmmortamentoOrdinario - riga.AmmortamentoFinanziario - riga.VariazioneFondo);

                    riga.ProgressivoFondo = totale;
                    riga.ProgressivoResiduo = totAmmInCorso;

                }

                // The whole list, Simulato flags included, goes back through ExecuteUpdate against
                // the same temp table.
                dataDB.ExecuteUpdate(listaSimulazioni, "SELECT * FROM " + tblTemporaneo.TableName);
            }
        }

        /// <summary>
        /// Loads the rows of one quota kind, projects each distinct asset in them through the
        /// matching Calcola* method, and saves the result. All assets share one list, which the
        /// Calcola* methods edit in place or extend, and that list is handed to a single
        /// ExecuteUpdate at the end.
        /// </summary>
        private void AggiungiDatiSimulazione(string nomeTabella, Enum.TipoQuoteCespiti tipoQuote, short esercizio)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtCespiti = new DataTable();

            // Only the list that matches tipoQuote is filled and saved; the other two stay empty.
            List<RigaQuoteFiscali> righeFiscali = new List<RigaQuoteFiscali>();
            List<RigaQuoteCivilistiche> righeCivilistiche = new List<RigaQuoteCivilistiche>();
            List<RigaQuoteFinanziarie> righeFinanziarie = new List<RigaQuoteFinanziarie>();

            switch (tipoQuote)
            {
                case Enum.TipoQuoteCespiti.Civilistiche:
                    righeCivilistiche = dataDB.ExecuteRead<List<RigaQuoteCivilistiche>>("SELECT * FROM " + nomeTabella);
                    break;
                case Enum.TipoQuoteCespiti.Fiscali:
                    righeFiscali = dataDB.ExecuteRead<List<RigaQuoteFiscali>>("SELECT * FROM " + nomeTabella);
                    break;
                case Enum.TipoQuoteCespiti.Finanziarie:
                    righeFinanziarie = dataDB.ExecuteRead<List<RigaQuoteFinanziarie>>("SELECT * FROM " + nomeTabella);
                    break;
            }

            // Asset codes come from the same temp table, so assets removed by the earlier
            // deletions are not projected.
            dataDB.ExecuteRead(dtCespiti, "SELECT DISTINCT CodCespite FROM " + nomeTabella);

            if (dtCespiti.Rows.Count > 0)
            {
                foreach (DataRow riga in dtCespiti.Rows)
                {
                    // The asset's master data feeds RecuperaParametriQuote inside the projection;
                    // there is one lookup per distinct asset.
                    CespitiInAmmortamento cespite = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, DataTableHelper.GetField<string>(riga, "CodCespite"));
                    switch (tipoQuote)
                    {
                        case Enum.TipoQuoteCespiti.Fiscali:
                            CalcolaSimulazioneQuoteFiscali(esercizio, righeFiscali,cespite);
                            break;
                        case Enum.TipoQuoteCespiti.Civilistiche:
                            CalcolaSimulazioneQuoteCivilistiche(esercizio, righeCivilistiche,cespite);
                            break;
                        case Enum.TipoQuoteCespiti.Finanziarie:
                            CalcolaSimulazioneQuoteFinanziarie(esercizio, righeFinanziarie,cespite);
                            break;
                    }

                }
            }

            // Row states set by the projections (Modified for the starting-year placeholder, Added
            // for new years) go with the list to ExecuteUpdate.
            switch (tipoQuote)
            {
                case Enum.TipoQuoteCespiti.Civilistiche:
                    dataDB.ExecuteUpdate(righeCivilistiche, "SELECT * FROM " + nomeTabella);
                    break;
                case Enum.TipoQuoteCespiti.Fiscali:
                    dataDB.ExecuteUpdate(righeFiscali, "SELECT * FROM " + nomeTabella);
                    break;
                case Enum.TipoQuoteCespiti.Finanziarie:
                    dataDB.ExecuteUpdate(righeFinanziarie, "SELECT * FROM " + nomeTabella);
                    break;
            }
        }

        /// <summary>
        /// Projects the financial quota of one asset from the starting exercise. It first computes
        /// the actual quota row of that year to get the residual value and the displayed historical
        /// cost, then follows TipologiaAmmortamento. FineVitaUtile simulates year after year until
        /// the residual is used up or the NrAnni horizon is passed; CostoStorico decides in one
        /// step whether the whole residual is depreciated.
        /// </summary>
        private void CalcolaSimulazioneQuoteFinanziarie(short esercizio, List<RigaQuoteFinanziarie> righeFinanziarie, CespitiInAmmortamento cespite)
        {
            CespitiDataLayer DataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            decimal valoreResiduo = 0;
            decimal costoStorico = 0;
            

            short esercizioCorrente = esercizio;
            // parametri is a single object reused across iterations; only its Esercizio moves
            // forward at the end of each pass.
            var parametri = RecuperaParametriQuote(cespite, esercizioCorrente);
            var quoteFinanziarie = DataLayer.CalcolaQuoteAmmortamentoFinanzarioEsercizio<RigaQuoteFinanziarie>(parametri, true);
            valoreResiduo = quoteFinanziarie.ValoreResiduoFinanziario;
            costoStorico = quoteFinanziarie.CostoStoricoVisualizzato;

            switch (Entity.TipologiaAmmortamento)
            {
                case Enum.TipoAmmortamento.FineVitaUtile:
                    // A residual of zero or less produces no rows. If a simulated quota is zero
                    // the residual never shrinks, and only the NrAnni test ends the loop.
                    while (valoreResiduo > 0)
                    {
                        // The offset is tested before simulating, so offsets 0 to NrAnni run. With
                        // NrAnni 20 and starting exercise E, years E to E+20 are projected.
                        if (esercizioCorrente - esercizio > Entity.NrAnni)
                            break;

                        // Each call gets the fixed cost and the running residual, so a year's
                        // quota depends on what the earlier projected years already took.
                        quoteFinanziarie = DataLayer.SimulaQuoteAmmortamentoFinanziarioEsercizio<RigaQuoteFinanziarie>(parametri, costoStorico, valoreResiduo);

                        // Only the starting year can already exist, as the placeholder zeroed by
                        // AzzeraQuoteEsercizio. That row receives the simulated quota and is
                        // marked Modified; later years are new rows marked Added.
                        if (quoteFinanziarie.Esercizio == esercizio)
                        {
                            var rigaEsistente = righeFinanziarie.FirstOrDefault(f => f.Cespite == quoteFinanziarie.Cespite && f.Esercizio == quoteFinanziarie.Esercizio);
                            if (rigaEsistente != null)
                            {
                                rigaEsistente.State = EntityState.Modified;
                                rigaEsistente.QuotaAmmortamentoFinanziario = quoteFinanziarie.QuotaAmmortamentoFinanziario;
                                rigaEsistente.AmmortamentoSospeso = quoteFinanziarie.AmmortamentoSospeso;
                            }
                            else
                                quoteFinanziarie.State = EntityState.Added;
                        }
                        else
                            quoteFinanziarie.State = EntityState.Added;

                        righeFinanziarie.Add(quoteFinanziarie);

                        esercizioCorrente++;
                        // The next simulation receives the residual reduced by this year's quota;
                        // costoStorico stays fixed for the whole projection.
                        valoreResiduo -= quoteFinanziarie.QuotaAmmortamentoFinanziario;
                        parametri.Esercizio = esercizioCorrente;
                    }
                    break;
                case Enum.TipoAmmortamento.CostoStorico:
                    //se il costo storico unitario è inferiore all'importo inserito allora la quota residua viene ammortizzata interamente
                    int tmpQtaCorrente = CalcolaQuantitaCorrente(quoteFinanziarie.Cespite, esercizio);
                    // Unit cost is costoStorico divided by the current quantity. Example: cost 900
                    // over 3 units is 300, so with a limit of 500 the whole residual becomes this
                    // year's quota and Residuo is 0; otherwise the quota is 0 and the residual
                    // carries over. A zero quantity skips the division and takes the else branch.
                    if (tmpQtaCorrente != 0 && costoStorico / tmpQtaCorrente < Entity.LimiteCostoStorico)
                    {
                        quoteFinanziarie.QuotaAmmortamentoFinanziario = valoreResiduo;
                        quoteFinanziarie.Residuo = 0;
                    }
                    else
                    {
                        quoteFinanziarie.QuotaAmmortamentoFinanziario = 0;
                        quoteFinanziarie.Residuo = valoreResiduo;
                    }

                    // The one-step result replaces the quota of an existing row for the same asset
                    // and year, or is marked Added when no such row exists.
                    var rigaEsist = righeFinanziarie.FirstOrDefault(f => f.Cespite == quoteFinanziarie.Cespite && f.Esercizio == quoteFinanziarie.Esercizio);
                    if (rigaEsist != null)
                    {
                        rigaEsist.State = EntityState.Modified;
                        rigaEsist.QuotaAmmortamentoFinanziario = quoteFinanziarie.QuotaAmmortamentoFinanziario;
                    }
                    else
                    {
                        quoteFinanziarie.State = EntityState.Added;
                    }

                    righeFinanziarie.Add(quoteFinanziarie);

                    break;
            }
        }
        /// <summary>
        /// Fiscal counterpart of CalcolaSimulazioneQuoteFinanziarie, with the same loop and horizon
        /// test. It works on QuotaAmmortamentoOrdinario and also carries the fiscal percentage and
        /// AmmortamentoSospeso into the existing starting-year row.
        /// </summary>
        private void CalcolaSimulazioneQuoteFiscali(short esercizio, List<RigaQuoteFiscali> righeFiscali, CespitiInAmmortamento cespite)
        {

            CespitiDataLayer DataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            decimal valoreResiduo = 0;
            decimal costoStorico = 0;
            

            short esercizioCorrente = esercizio;
            var parametri = RecuperaParametriQuote(cespite, esercizioCorrente);
            // Residual and cost come from ValoreResiduoFiscale and CostoStoricoVisualizzato of the
            // computed starting-year row, and the projection then runs on those two values.
            var quoteFiscali = DataLayer.CalcolaQuoteAmmortamentoFiscaleEsercizio<RigaQuoteFiscali>(parametri, true);
            valoreResiduo = quoteFiscali.ValoreResiduoFiscale;
            costoStorico = quoteFiscali.CostoStoricoVisualizzato;

            switch (Entity.TipologiaAmmortamento)
            {
                case Enum.TipoAmmortamento.FineVitaUtile:
                    while (valoreResiduo > 0)
                    {
                        if (esercizioCorrente - esercizio > Entity.NrAnni)
                            break;

                        quoteFiscali = DataLayer.SimulaQuoteAmmortamentoFiscaleEsercizio<RigaQuoteFiscali>(parametri, costoStorico, valoreResiduo);

                        if (quoteFiscali.Esercizio == esercizio)
                        {
                            var rigaEsistente = righeFiscali.FirstOrDefault(f => f.Cespite == quoteFiscali.Cespite && f.Esercizio == quoteFiscali.Esercizio);
                            if (rigaEsistente != null)
                            {
                                rigaEsistente.State = EntityState.Modified;
                                rigaEsistente.QuotaAmmortamentoOrdinario = quoteFiscali.QuotaAmmortamentoOrdinario;
                                rigaEsistente.PercentualeFiscale = quoteFiscali.PercentualeFiscale;
                                rigaEsistente.AmmortamentoSospeso = quoteFiscali.AmmortamentoSospeso;
                            }
                            else
                                quoteFiscali.State = EntityState.Added;
                        }
                        else
                            quoteFiscali.State = EntityState.Added;

                        righeFiscali.Add(quoteFiscali);

                        esercizioCorrente++;
                        valoreResiduo -= quoteFiscali.QuotaAmmortamentoOrdinario;
                        parametri.Esercizio = esercizioCorrente;
                    }
                    break;
                case Enum.TipoAmmortamento.CostoStorico:
                    //se il costo storico unitario è inferiore all'importo inserito allora la quota residua viene ammortizzata interamente
                    int tmpQtaCorrente = CalcolaQuantitaCorrente(quoteFiscali.Cespite, esercizio);
                    if (tmpQtaCorrente != 0 && costoStorico / tmpQtaCorrente < Entity.LimiteCostoStorico)
                    {
                        quoteFiscali.QuotaAmmortamentoOrdinario = valoreResiduo;
                        // When the full residual is taken, the percentage is recomputed from the
                        // new quota and the cost; in the other branch, quota and percentage are
                        // both 0.
                        quoteFiscali.PercentualeFiscale = UtilityCespiti.CalcolaPercentuale(quoteFiscali.QuotaAmmortamentoOrdinario, costoStorico);
                        quoteFiscali.Residuo = 0;
                    }
                    else
                    {
                        quoteFiscali.QuotaAmmortamentoOrdinario = 0;
                        quoteFiscali.PercentualeFiscale = 0;
                        quoteFiscali.Residuo = valoreResiduo;
                    }

                    var righeEsistente = righeFiscali.FirstOrDefault(f => f.Cespite == quoteFiscali.Cespite && f.Esercizio == quoteFiscali.Esercizio);
                    if (righeEsistente != null)
                    {
                        righeEsistente.State = EntityState.Modified;
                        righeEsistente.QuotaAmmortamentoOrdinario = quoteFiscali.QuotaAmmortamentoOrdinario;
                        righeEsistente.PercentualeFiscale = quoteFiscali.PercentualeFiscale;
                    }
                    else
                        quoteFiscali.State = EntityState.Added;

                    righeFiscali.Add(quoteFiscali);

                    break;
            }
        }

        /// <summary>
        /// Civil projection of one asset. It differs from the fiscal and financial ones in three
        /// ways: it tracks the days already depreciated, its horizon test is &gt;= so at most
        /// NrAnni years are projected, and for assets without civil depreciation enabled it
        /// simulates a fiscal quota and copies it into a civil row.
        /// </summary>
        private void CalcolaSimulazioneQuoteCivilistiche(short esercizio, List<RigaQuoteCivilistiche> righeCivilistiche, CespitiInAmmortamento cespite)
        {
            CespitiDataLayer DataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            decimal valoreResiduo = 0;
            decimal costoStorico = 0;
            short giorniAmmortizzati = 0;

            short esercizioCorrente = esercizio;
            var parametri = RecuperaParametriQuote(cespite, esercizioCorrente);
            var quoteCivilistiche = DataLayer.CalcolaQuoteAmmortamentoCivilisticoEsercizio<RigaQuoteCivilistiche>(parametri, true);
            valoreResiduo = quoteCivilistiche.ValoreResiduoCivilistico;
            costoStorico = quoteCivilistiche.CostoStoricoCivilistico;
            // Days depreciated up to the starting exercise. The count is fed to each civil
            // simulation and grows by each projected year's NrGGEsercizio.
            giorniAmmortizzati = DataLayer.CalcolaGiorniAmmortizzati(quoteCivilistiche.Cespite, quoteCivilistiche.Esercizio);

            switch (Entity.TipologiaAmmortamento)
            {
                case Enum.TipoAmmortamento.FineVitaUtile:
                    while (valoreResiduo > 0)
                    {
                        // With NrAnni 20 and starting exercise E this allows years E to E+19, one
                        // fewer than the fiscal and financial loops.
                        if (esercizioCorrente - esercizio >= Entity.NrAnni)
                            break;

                        // Tests the asset's own flag, not the AbilitaAmmtoCivilistico in
                        // parametri, which RecuperaParametriQuote also ties to TipoCalcolo being
                        // Civilistiche.
                        if (cespite.AbilitaAmmortamentoCivilistico)
                            quoteCivilistiche = DataLayer.SimulaQuoteAmmortamentoCivilisticoEsercizio<RigaQuoteCivilistiche>(parametri, costoStorico, valoreResiduo, giorniAmmortizzati);
                        else
                        {
                            // The fiscal result is mapped field by field into a new civil row.
                            // NrGGEsercizio 0 leaves giorniAmmortizzati unchanged, and the
                            // end-of-life date becomes DBHelper.NullDateValue.
                            var quoteSimulataFiscali = DataLayer.SimulaQuoteAmmortamentoFiscaleEsercizio<RigaQuoteFiscali>(parametri, costoStorico, valoreResiduo);
                            quoteCivilistiche = new RigaQuoteCivilistiche();

                            quoteCivilistiche.Esercizio = quoteSimulataFiscali.Esercizio;
                            quoteCivilistiche.Cespite = quoteSimulataFiscali.Cespite;
                            quoteCivilistiche.QuotaAmmortamentoCivilistica = quoteSimulataFiscali.QuotaAmmortamentoOrdinario;
                            quoteCivilistiche.PercentualeCivilistica = quoteSimulataFiscali.PercentualeFiscale;
                            quoteCivilistiche.NrGGEsercizio = 0;
                            quoteCivilistiche.DataFineVitaUtileCorrente = DBHelper.NullDateValue;

                        }

                        // Same rule as the other projections: the starting year updates the zeroed
                        // placeholder, including days and end-of-life date, and is marked
                        // Modified, while later years are Added.
                        if (quoteCivilistiche.Esercizio == esercizio)
                        {
                            var rigaEsistente = righeCivilistiche.FirstOrDefault(f => f.Cespite == quoteCivilistiche.Cespite && f.Esercizio == quoteCivilistiche.Esercizio);
                            if (rigaEsistente != null)
                            {
                                rigaEsistente.State = EntityState.Modified;
                                rigaEsistente.QuotaAmmortamentoCivilistica = quoteCivilistiche.QuotaAmmortamentoCivilistica;
                                rigaEsistente.PercentualeCivilistica = quoteCivilistiche.PercentualeCivilistica;
                                rigaEsistente.NrGGEsercizio = quoteCivilistiche.NrGGEsercizio;
                                rigaEsistente.DataFineVitaUtileCorrente = quoteCivilistiche.DataFineVitaUtileCorrente;
                            }
                            else
                                quoteCivilistiche.State = EntityState.Added;

                        }
                        else
                            quoteCivilistiche.State = EntityState.Added;

                        righeCivilistiche.Add(quoteCivilistiche);

                        esercizioCorrente++;
                        valoreResiduo -= quoteCivilistiche.QuotaAmmortamentoCivilistica;
                        giorniAmmortizzati += quoteCivilistiche.NrGGEsercizio;
                        parametri.Esercizio = esercizioCorrente;
                    }
                    break;
                case Enum.TipoAmmortamento.CostoStorico:
                    //se il costo storico unitario è inferiore all'importo inserito allora la quota residua viene ammortizzata interamente
                    int tmpQtaCorrente = CalcolaQuantitaCorrente(quoteCivilistiche.Cespite, esercizio);
                    // Same unit-cost test as the fiscal and financial CostoStorico branches,
                    // applied to the civil cost.
                    if (tmpQtaCorrente != 0 && costoStorico / tmpQtaCorrente < Entity.LimiteCostoStorico)
                    {
                        quoteCivilistiche.QuotaAmmortamentoCivilistica = valoreResiduo;

                        // For civil-enabled assets managed by useful life, the full residual is
                        // turned into a day count. Other assets only get the percentage computed
                        // from quota and cost.
                        if (cespite.AbilitaAmmortamentoCivilistico)
						{
                            if (cespite.CategoriaEDI.GestitoAVitaUtile)
							{
                                // The day count is derived from quota, cost and DurataVitaUtile
                                // and may exceed one exercise, hence the cap below.
                                quoteCivilistiche.NrGGEsercizio = UtilityCespiti.CalcolaGiorniVitaUtile(quoteCivilistiche.QuotaAmmortamentoCivilistica, costoStorico, cespite.DurataVitaUtile);

                                Esercizio esercizioReport = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Esercizio);

                                // The cap uses the days of the report exercise (Entity.Esercizio,
                                // not the esercizio argument). When capped, the quota becomes cost
                                // divided by DurataVitaUtile times the capped days, rounded in the
                                // base currency: cost 7300, DurataVitaUtile 730 and a 365-day
                                // exercise give 3650. DurataVitaUtile must be non-zero here,
                                // because decimal division by zero throws.
                                if (quoteCivilistiche.NrGGEsercizio > esercizioReport.NumeroGiorniEsercizio())
                                {
                                    quoteCivilistiche.NrGGEsercizio = esercizioReport.NumeroGiorniEsercizio();
                                    Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor);
                                    quoteCivilistiche.QuotaAmmortamentoCivilistica = cambio.ValutaBase.Arrotonda((costoStorico / cespite.DurataVitaUtile) * quoteCivilistiche.NrGGEsercizio);
                                }

                                // The end-of-life date is derived from fresh parameters for the
                                // starting exercise and the possibly capped day count.
                                quoteCivilistiche.DataFineVitaUtileCorrente = DataLayer.CalcolaDataFineVitaUtile(RecuperaParametriQuote(cespite, esercizio), quoteCivilistiche.NrGGEsercizio);
							}

                            quoteCivilistiche.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale(quoteCivilistiche.QuotaAmmortamentoCivilistica, costoStorico);
                        }
                        else
                        {
                            quoteCivilistiche.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale(quoteCivilistiche.QuotaAmmortamentoCivilistica, costoStorico);
                        }
                        
                    }
                    else
                    {
                        // At or above the limit nothing is depreciated: quota, days and percentage
                        // are 0, and the end-of-life date is computed for zero days.
                        quoteCivilistiche.QuotaAmmortamentoCivilistica = 0;
                        quoteCivilistiche.NrGGEsercizio = 0;
                        quoteCivilistiche.DataFineVitaUtileCorrente = DataLayer.CalcolaDataFineVitaUtile(RecuperaParametriQuote(cespite, esercizio), quoteCivilistiche.NrGGEsercizio);
                        quoteCivilistiche.PercentualeCivilistica = 0;
                    }

                    var righeEsistente = righeCivilistiche.FirstOrDefault(f => f.Cespite == quoteCivilistiche.Cespite && f.Esercizio == quoteCivilistiche.Esercizio);
                    if (righeEsistente != null)
                    {
                        righeEsistente.State = EntityState.Modified;
                        righeEsistente.QuotaAmmortamentoCivilistica = quoteCivilistiche.QuotaAmmortamentoCivilistica;
                        righeEsistente.PercentualeCivilistica = quoteCivilistiche.PercentualeCivilistica;
                        righeEsistente.NrGGEsercizio = quoteCivilistiche.NrGGEsercizio;
                        righeEsistente.DataFineVitaUtileCorrente = quoteCivilistiche.DataFineVitaUtileCorrente;
                    }
                    else
                        quoteCivilistiche.State = EntityState.Added;


                    righeCivilistiche.Add(quoteCivilistiche);

                    break;
            }
        }

        /// <summary>
        /// Returns the asset's quantity summed over all quota rows up to the exercise. It reads the
        /// permanent CSPCespitiQuote table, so the deletions on the temp tables do not change the
        /// result.
        /// </summary>
        private int CalcolaQuantitaCorrente(string cespite, short esercizio)
        {
            StringBuilder sqlQuery = new StringBuilder();

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtQtaCorrente = new DataTable();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            // An aggregate without GROUP BY yields one row even when nothing matches, and the
            // outer IsNull turns that empty SUM into 0, so the Rows.Count test below acts only as
            // a guard.
            sqlQuery.Append("SELECT IsNull(SUM(IsNull(Qta,0)),0) as QtaCorrente ");
            sqlQuery.Append("FROM CSPCespitiQuote ");
            sqlQuery.Append("WHERE Esercizio <= @Esercizio AND CodCespite = @CodCespite ");

            dataDB.ExecuteRead(dtQtaCorrente, sqlQuery.ToString(), parameters);

            if (dtQtaCorrente.Rows.Count == 0)
                return 0;

            else
                return DataTableHelper.GetField<int>(dtQtaCorrente.Rows[0], "QtaCorrente");
        }

        private ParametriQuoteAmmortamento RecuperaParametriQuote(CespitiInAmmortamento cespiti, short esercizio)
        {
            // Builds the parameters for the data-layer quota calculations from the asset's master
            // data. The enable flags follow Entity.TipoCalcolo, so only the selected kind is
            // switched on, and the civil flag also needs the asset's own flag. The quota lists are
            // null, AmmortamentoDefinitivo is false and DaDeterminazioneQuote is true.
            return new ParametriQuoteAmmortamento 
            {
                CodCespite = cespiti.CodCespite,
                Esercizio = esercizio,
                TipoCespite = cespiti.CategoriaEDI.TipoCespite,
                GestitoAVitaUtile = cespiti.CategoriaEDI.GestitoAVitaUtile,
                DataAcquisto = cespiti.DataAcquisto,
                DateInizioVitaUtile = cespiti.DataInizioVitaUtile,
                DateFineVitaUtile = cespiti.DataFineVitaUtile,
                DurataVitaUtile = cespiti.DurataVitaUtile,
                AbilitaAmmtoCivilistico = (cespiti.AbilitaAmmortamentoCivilistico && Entity.TipoCalcolo == Enum.TipoQuoteCespiti.Civilistiche),
                PercentualeFiscale = cespiti.PercFiscale,
                PercentualeCivilistica = cespiti.PercCivilistica,
                quoteFiscali = null,
                quoteCivilistiche = null,
                quoteFinanziarie = null,
                AmmortamentoDefinitivo = false,
                PercentualePrimoEsercizioFiscale = cespiti.CategoriaEDI.PercentualePrimoEsercizio,
                PercentualePrimoEsercizioCivilistico = cespiti.CategoriaEDI.PercentualePrimoEsercizioCivilistica,
                DaDeterminazioneQuote = true,
                AbilitaFiscale = Entity.TipoCalcolo == Enum.TipoQuoteCespiti.Fiscali,
                AbilitaFinanziario = Entity.TipoCalcolo == Enum.TipoQuoteCespiti.Finanziarie,
                TipoAmmortamento = cespiti.TipoAmmortamento
            };
        }

        /// <summary>
        /// Creates an empty copy of the report table and fills it from the temp table of the
        /// selected kind, mapping that kind's columns onto the common report layout.
        /// </summary>
        private TempTable RiempiTemporaneo(Enum.TipoQuoteCespiti tipoQuote, string nomeTabellaFiscali, string nomeTabellaCivilistici, string nomeTabellaFinanziari, DataParameters parameters)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sqlQuery = new StringBuilder();

            string campi = string.Empty;

            // SELECT INTO with WHERE 0 = 1 copies the column definitions of
            // _RPTTMPSimulAmmortamento without any rows, so the columns match those GetLocations
            // later reads from this table.
            TempTable tmpTable = CreateTempTable<SimulazioneAmmortamento>("SimulazioneAmmto", "SELECT * INTO " + TempTablePlaceHolder + " FROM _RPTTMPSimulAmmortamento WHERE 0 = 1");

            // Common target columns; the switch adds the one column that only that kind fills. The
            // SELECT built below must list its expressions in exactly this order, because INSERT
            // ... SELECT matches by position.
            campi = "CodCespite, Esercizio, AmmOrdinario, PercAmmOrdinario, ProgressivoFondo, ";
            campi += "ProgressivoResiduo, Simulato, AmmApplicato, QuotaPersaPost2003, CostoStorico, VariazioneFondo ";

            switch (tipoQuote)
            {
                case Enum.TipoQuoteCespiti.Civilistiche:
                    campi += " ,NrGGEsercizio";
                    break;
                case Enum.TipoQuoteCespiti.Fiscali:
                    campi += " ,CSNonAmmortizzabile ";
                    break;
                case Enum.TipoQuoteCespiti.Finanziarie:
                    campi += ", AmmFinanziario ";
                    break;
            }

            sqlQuery.AppendFormat("INSERT INTO {0} ({1}) ", tmpTable.TableName, campi);
            sqlQuery.Append("SELECT CodCespite, Esercizio, ");

            switch (tipoQuote)
            {
                case Enum.TipoQuoteCespiti.Civilistiche:
                    // The civil temp table has no CostoStorico column, so the cost used for both
                    // ProgressivoResiduo and CostoStorico is looked up in the fiscal temp table
                    // for the same asset and year. When the fiscal table has no such row, ISNULL
                    // gives 0.
                    sqlQuery.Append("ISNULL(QuotaAmmortamentoBil,0) as AmmOrdinario, ISNULL(PercAmmtoBil,0) as PercAmmOrdinario, -1 * IsNull(FondoDismessoBil,0) as ProgressivoFondo, ");
                    sqlQuery.AppendFormat("ISNULL((SELECT ISNULL(CostoStorico,0) FROM {0} as QuotePrec WHERE QuotePrec.Esercizio = C.Esercizio AND QuotePrec.CodCespite = C.CodCespite),0) as ProgressivoResiduo, ", nomeTabellaFiscali);
                    sqlQuery.Append("0 as Simulato, '' as AmmApplicato, cast (0 as MONEY) as QuotaPersaPost2003, ");
                    sqlQuery.AppendFormat("ISNULL((SELECT ISNULL(CostoStorico,0) FROM {0} as QuotePrec WHERE QuotePrec.Esercizio = C.Esercizio AND QuotePrec.CodCespite = C.CodCespite),0)  as CostoStorico, ", nomeTabellaFiscali);
                    sqlQuery.Append("ISNULL(VariazioneFondoBil,0) as VariazioneFondo, ISNULL(NrGGEsercizio, 0) as NrGGEsercizio ");
                    break;
                case Enum.TipoQuoteCespiti.Fiscali:
                    // ProgressivoFondo starts as minus the row's disposed fund and
                    // ProgressivoResiduo as the row's depreciable cost (cost minus the
                    // non-depreciable part); CorreggiTabellaReport later turns both into running
                    // totals.
                    sqlQuery.Append("ISNULL(QuotaAmmortamento,0) as AmmOrdinario, ISNULL(PercAmmtoEs,0) as PercAmmOrdinario, -1 * IsNull(FondoDismesso,0) as ProgressivoFondo, ");
                    sqlQuery.Append("IsNull(CostoStorico,0) - IsNull(CSNonAmmortizzabile,0) as ProgressivoResiduo, 0 as Simulato, '' as AmmApplicato, ");
                    sqlQuery.Append("ISNULL(F.QuotaPersaPost2003, 0) as QuotaPersaPost2003, IsNull(CostoStorico,0) as CostoStorico, VariazioneFondo, IsNull(CSNonAmmortizzabile,0) as CSNonAmmortizzabile ");
                    break;
                case Enum.TipoQuoteCespiti.Finanziarie:
                    // Financial rows put the quota in AmmFinanziario and leave AmmOrdinario at 0;
                    // the whole cost is the residual base.
                    sqlQuery.Append("cast (0 as MONEY) as AmmOrdinario, cast (0 as MONEY) as PercAmmOrdinario, -1 * IsNull(FondoDismesso,0) as ProgressivoFondo, ");
                    sqlQuery.Append("IsNull(CostoStorico,0) as ProgressivoResiduo, 0 as Simulato, '' as AmmApplicato, ");
                    sqlQuery.Append("cast (0 as MONEY) as QuotaPersaPost2003, IsNull(CostoStorico,0) as CostoStorico, VariazioneFondo, ");
                    sqlQuery.Append("ISNULL(QuotaAmmortamentoFin,0) as AmmFinanziario ");
                    break;
            }

            // The alias matters: the civil subqueries correlate on C, and the fiscal branch
            // qualifies F.QuotaPersaPost2003.
            switch (tipoQuote)
            {
                case Enum.TipoQuoteCespiti.Civilistiche:
                    sqlQuery.AppendFormat("FROM {0} C ", nomeTabellaCivilistici);
                    break;
                case Enum.TipoQuoteCespiti.Fiscali:
                    sqlQuery.AppendFormat("FROM {0} F ", nomeTabellaFiscali);
                    break;
                case Enum.TipoQuoteCespiti.Finanziarie:
                    sqlQuery.AppendFormat("FROM {0} F ", nomeTabellaFinanziari);
                    break;
            }

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);

            return tmpTable;
        }

        /// <summary>
        /// Drops from all three tables every asset whose fiscal unit cost (total CostoStorico over
        /// total Qta) is at or above LimiteCostoStorico. Example: rows costing 600 and 400 with one
        /// unit each give 500, so a limit of 500 removes the asset and 501 keeps it.
        /// EliminaCespitiQtaZero has already removed assets with zero total quantity, so the
        /// division meets no zero.
        /// </summary>
        private void EliminaCespitiNonInferioriLimite(string nomeTabellaFiscali, string nomeTabellaCivilistici, string nomeTabellaFinanziari)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sqlQuery = new StringBuilder();
            StringBuilder sqlSubQuery = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Limite", DataType.Decimal, Entity.LimiteCostoStorico));

            sqlSubQuery.Append("(SELECT CodCespite ");
            sqlSubQuery.AppendFormat("FROM {0} ", nomeTabellaFiscali);
            sqlSubQuery.Append("GROUP BY CodCespite ");
            sqlSubQuery.Append("HAVING ISNULL(SUM(ISNULL(CostoStorico,0)),0) / ISNULL(SUM(ISNULL(Qta,0)),0) >= @Limite) ");


            // The fiscal rows go last: the subquery reads the fiscal table.
            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaCivilistici);
            sqlQuery.AppendFormat("WHERE CodCespite IN {0} ", sqlSubQuery.ToString());

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);

            sqlQuery.Clear();

            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaFinanziari);
            sqlQuery.AppendFormat("WHERE CodCespite IN {0} ", sqlSubQuery.ToString());

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);

            sqlQuery.Clear();
            
            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaFiscali);
            sqlQuery.AppendFormat("WHERE CodCespite IN {0} ", sqlSubQuery.ToString());

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);
        }

        private void EliminaCespitiTotalmenteAmmortizzati(string nomeTabellaFiscali, string nomeTabellaCivilistici, string nomeTabellaFinanziari, DataParameters parameters)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sqlQuery = new StringBuilder();
            StringBuilder sqlSubQuery = new StringBuilder();

            sqlSubQuery.Append("(SELECT CodCespite ");
            sqlSubQuery.AppendFormat("FROM {0} ", nomeTabellaFiscali);
            sqlSubQuery.Append("GROUP BY CodCespite ");
            // Each term is a correlated subquery tied to the outer row through the table name, so
            // the test is made once per CodCespite group.
            sqlSubQuery.AppendFormat("HAVING (((SELECT IsNull(SUM(IsNull(quoteCorr.CostoStorico,0)),0) FROM {0} as quoteCorr WHERE ((quoteCorr.Esercizio <= @Esercizio ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("AND quoteCorr.CodCespite = {0}.CodCespite)))  ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("- (SELECT IsNull(SUM(IsNull(quoteCorr.CSNonAmmortizzabile,0)),0) FROM {0} as quoteCorr ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("WHERE ((quoteCorr.Esercizio <= @Esercizio AND quoteCorr.CodCespite = {0}.CodCespite)))) ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("- ((SELECT IsNull(SUM(IsNull(quotePrec.QuotaAmmortamento,0) + IsNull(quotePrec.VariazioneFondo,0)),0) FROM {0} as quotePrec ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("WHERE ((quotePrec.Esercizio < @Esercizio AND quotePrec.CodCespite = {0}.CodCespite))) ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("- (SELECT IsNull(SUM(IsNull(quoteCorr.FondoDismesso,0)),0) FROM {0} as quoteCorr ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("WHERE ((quoteCorr.Esercizio <= @Esercizio AND quoteCorr.CodCespite = {0}.CodCespite))) ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("+ ISNULL((SELECT IsNull(quoteEs.VariazioneFondo, 0) FROM {0} as quoteEs ", nomeTabellaFiscali);
            sqlSubQuery.AppendFormat("WHERE ((quoteEs.Esercizio = @Esercizio AND quoteEs.CodCespite = {0}.CodCespite))),0)) = 0 )) ", nomeTabellaFiscali);

            // The fiscal rows go after the financial ones: the subquery reads the fiscal table.
            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaFinanziari);
            sqlQuery.AppendFormat("WHERE CodCespite IN {0} ", sqlSubQuery.ToString());

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);

            sqlQuery.Clear();

            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaFiscali);
            sqlQuery.AppendFormat("WHERE CodCespite IN {0} ", sqlSubQuery.ToString());

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);

            sqlQuery.Clear();

            // The civil check takes quotas, changes and disposals from its own table and cost from
            // the permanent CSPCespitiQuote, because the civil temp table has no CostoStorico; it
            // has no non-depreciable term. It never reads the fiscal temp table, so the two
            // deletions before it do not affect it.
            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaCivilistici);
            sqlQuery.Append("WHERE CodCespite IN ");
            sqlQuery.Append("(SELECT CodCespite ");
            sqlQuery.AppendFormat("FROM {0} ", nomeTabellaCivilistici);
            sqlQuery.Append("GROUP BY CodCespite ");
            sqlQuery.Append("HAVING ((SELECT IsNull(SUM(IsNull(quoteCorr.CostoStorico,0)),0) FROM CSPCespitiQuote as quoteCorr WHERE ((quoteCorr.Esercizio <= @Esercizio ");
            sqlQuery.AppendFormat("AND quoteCorr.CodCespite = {0}.CodCespite)))  ", nomeTabellaCivilistici);
            sqlQuery.AppendFormat("- ((SELECT IsNull(SUM(IsNull(quotePrec.QuotaAmmortamentoBil,0) + IsNull(quotePrec.VariazioneFondoBil,0)),0) FROM {0} as quotePrec ", nomeTabellaCivilistici);
            sqlQuery.AppendFormat("WHERE ((quotePrec.Esercizio < @Esercizio AND quotePrec.CodCespite = {0}.CodCespite))) ", nomeTabellaCivilistici);
            sqlQuery.AppendFormat("- (SELECT IsNull(SUM(IsNull(quoteCorr.FondoDismessoBil,0)),0) FROM {0} as quoteCorr ", nomeTabellaCivilistici);
            sqlQuery.AppendFormat("WHERE ((quoteCorr.Esercizio <= @Esercizio AND quoteCorr.CodCespite = {0}.CodCespite))) ", nomeTabellaCivilistici);
            sqlQuery.AppendFormat("+ ISNULL((SELECT IsNull(quoteEs.VariazioneFondoBil, 0) FROM {0} as quoteEs ", nomeTabellaCivilistici);
            sqlQuery.AppendFormat("WHERE ((quoteEs.Esercizio = @Esercizio AND quoteEs.CodCespite = {0}.CodCespite))),0)) = 0 )) ", nomeTabellaCivilistici);

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);
        }
        
        /// <summary>
        /// Drops from all three tables every asset whose Qta summed over the fiscal table is zero,
        /// including one whose Qta values are all NULL. The civil table has no Qta column, so its
        /// assets are picked through the fiscal table.
        /// </summary>
        private void EliminaCespitiQtaZero(string nomeTabellaFiscali, string nomeTabellaCivilistici, string nomeTabellaFinanziari)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sqlQuery = new StringBuilder();
            StringBuilder sqlSubQuery = new StringBuilder();

            sqlSubQuery.Append("(SELECT CodCespite ");
            sqlSubQuery.AppendFormat("FROM {0} ", nomeTabellaFiscali);
            sqlSubQuery.Append("GROUP BY CodCespite ");
            sqlSubQuery.Append("HAVING ISNULL(SUM(ISNULL(Qta,0)),0) = 0) ");

            // The fiscal rows go last: the subquery reads the fiscal table.
            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaCivilistici);
            sqlQuery.AppendFormat("WHERE CodCespite IN {0} ", sqlSubQuery.ToString());

            dataDB.ExecuteCommand(sqlQuery.ToString());

            sqlQuery.Clear();

            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaFinanziari);
            sqlQuery.AppendFormat("WHERE CodCespite IN {0} ", sqlSubQuery.ToString());

            dataDB.ExecuteCommand(sqlQuery.ToString());

            sqlQuery.Clear();

            sqlQuery.AppendFormat("DELETE {0} ", nomeTabellaFiscali);
            sqlQuery.AppendFormat("WHERE CodCespite IN {0} ", sqlSubQuery.ToString());

            dataDB.ExecuteCommand(sqlQuery.ToString());
        }

        private void AzzeraQuoteEsercizio(string nomeTabella,Enum.TipoQuoteCespiti tipoQuote,DataParameters parameters)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sqlQuery = new StringBuilder();

            switch (tipoQuote)
            {
                case Enum.TipoQuoteCespiti.Civilistiche:
                    sqlQuery.AppendFormat("UPDATE {0} SET QuotaAmmortamentoBil = 0, PercAmmtoBil = 0, NrGGEsercizio = 0 ", nomeTabella);
                    break;
                case Enum.TipoQuoteCespiti.Fiscali:
                    sqlQuery.AppendFormat("UPDATE {0} SET QuotaAmmortamento = 0, PercAmmtoEs = 0, AmmortamentoSospeso = 0 ", nomeTabella);
                    break;
                case Enum.TipoQuoteCespiti.Finanziarie:
                    sqlQuery.AppendFormat("UPDATE {0} SET QuotaAmmortamentoFin = 0, AmmortamentoSospeso = 0 ", nomeTabella);
                    break;
            }
            sqlQuery.AppendFormat("WHERE Esercizio = @Esercizio ");

            dataDB.ExecuteCommand(sqlQuery.ToString(), parameters);
        }

        /// <summary>
        /// Builds the SELECT INTO that copies one kind of quota rows, joined with the asset master,
        /// into a temp table. Columns cast to 0 are not read from the source; they only create
        /// those columns with zero values. TipoAcquisizione is kept for the acquisition-type split.
        /// </summary>
        private string GetSqlQuoteDaConsolidato(Enum.TipoQuoteCespiti tipoQuote)
        {
            StringBuilder sqlSelect = new StringBuilder();

            switch (tipoQuote)
            {
                case Enum.TipoQuoteCespiti.Civilistiche:
                    // The civil select has no Qta or CostoStorico, which is why quantity and cost
                    // tests elsewhere go through the fiscal temp table or CSPCespitiQuote.
                    sqlSelect.Append("SELECT C.CodCespite, Descrizione, Esercizio, Cast(0 as Integer) as QtaCorrente, QuotaAmmortamentoBil, PercAmmtoBil, ");
                    sqlSelect.Append("DurataAmmtoBil, FondoDismessoBil, PlusvalenzaBil, MinusvalenzaBil, InsussistenzaBil, NrGGEsercizio, DataFineVitaUtileCorrente, ");
                    sqlSelect.Append("VariazioneFondoBil, TipoAmmortamento, Cast(0 as Money) as ValoreResiduoCivilistico, Cast(0 as Money) as CostoStoricoCivilistico, ");
                    sqlSelect.Append("Cast(0 as Money) as FondoBilPrec, Cast(0 as Money) as ResiduoBilAttuale, Cast(0 as Money) as QuotaPersaPost2003, 0 as DatiRicalcolati, TipoAcquisizione ");
                    break;
                case Enum.TipoQuoteCespiti.Fiscali:
                    sqlSelect.Append("SELECT C.CodCespite, Descrizione, Esercizio, Qta, Cast(0 as Integer) as QtaCorrente, QuotaAmmortamento,  PercAmmtoEs, ");
                    sqlSelect.Append("Rivalutazioni, Svalutazioni, ManutenzioneStraordinaria, AmmodernamentoTrasformazione, FondoDismesso, ValoreDismesso, ");
                    sqlSelect.Append("Plusvalenza, Minusvalenza, Insussistenza, RicavoVendita, VariazioneFondo, TipoAmmortamento, Cast(0 as Money) as ValoreResiduoFiscale, ");
                    sqlSelect.Append("Cast(0 as Money) as FondoPrec, CostoStorico, AmmortamentoSospeso, QuotaPersaPost2003, CSNonAmmortizzabile, ");
                    sqlSelect.Append("Cast(0 as Money) as CostoStoricoVisualizzato, Cast(0 as Money) as ResiduoAttuale, 0 as DatiRicalcolati, TipoAcquisizione ");
                    break;
                case Enum.TipoQuoteCespiti.Finanziarie:
                    sqlSelect.Append("SELECT C.CodCespite, Descrizione, Esercizio, Qta, Cast(0 as Integer) as QtaCorrente, QuotaAmmortamentoFin,  ContributoConcedente, DurataConcessione, ");
                    sqlSelect.Append("Rivalutazioni, Svalutazioni, ManutenzioneStraordinaria, AmmodernamentoTrasformazione, FondoDismesso, ValoreDismesso, ");
                    sqlSelect.Append("Plusvalenza, Minusvalenza, Insussistenza, RicavoVendita, VariazioneFondo, TipoAmmortamento, Cast(0 as Money) as ValoreResiduoFinanziario, ");
                    sqlSelect.Append("Cast(0 as Money) as FondoPrec, CostoStorico, AmmortamentoSospeso, ");
                    sqlSelect.Append("Cast(0 as Money) as CostoStoricoVisualizzato, Cast(0 as Money) as ResiduoAttuale, 0 as DatiRicalcolati, TipoAcquisizione ");
                    break;


            }
            sqlSelect.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            // Civil rows come from CSPCespitiQuoteBil, while fiscal and financial rows both come
            // from CSPCespitiQuote, so those two temp tables start from the same source rows
            // before the acquisition-type split.
            if (tipoQuote == Enum.TipoQuoteCespiti.Civilistiche)
            {
                sqlSelect.Append("FROM CSPCespitiQuoteBil AS C ");
            }
            else
            {
                sqlSelect.Append("FROM CSPCespitiQuote AS C ");
            }

            sqlSelect.Append("INNER JOIN CSPCespitiInAmmortamento ON C.CodCespite = CSPCespitiInAmmortamento.CodCespite ");
            // Only exercises up to @Esercizio are copied; later years reach the temp tables only
            // as rows added by the projection.
            sqlSelect.Append("WHERE Esercizio <= @Esercizio ");
            

            // Each filter is added only when set and refers to a named parameter (@DalCodice,
            // @AlCodice, @Categoria, @Classe, @Sottoclasse) that the parameters given to
            // CreateTempTable must then supply. The code range includes both ends.
            if (!String.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                sqlSelect.Append("AND C.CodCespite >= @DalCodice ");
            }

            if (!String.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                sqlSelect.Append("AND C.CodCespite <= @AlCodice ");
            }

            if (!String.IsNullOrWhiteSpace(Entity.Categoria))
            {
                sqlSelect.Append("AND CSPCespitiInAmmortamento.CodCategoria = @Categoria ");
            }

            if (!String.IsNullOrWhiteSpace(Entity.Classe))
            {
                sqlSelect.Append("AND CSPCespitiInAmmortamento.CodClasseCespite = @Classe ");
            }

            if(!String.IsNullOrWhiteSpace(Entity.Sottoclasse))
            {
                sqlSelect.Append("AND CSPCespitiInAmmortamento.CodSottoClasseCespite = @Sottoclasse ");
            }

            // SoloCivilistico narrows only the civil table, to assets with civil depreciation
            // enabled; the fiscal and financial tables keep every filtered asset.
            if (tipoQuote == Enum.TipoQuoteCespiti.Civilistiche)
			{
                if (Entity.SoloCivilistico)
                {
                    sqlSelect.Append("AND AbilitaAmmCivilistico <> 0 ");
                }
            }

            return sqlSelect.ToString();
        }
    }
}
