/*
 * Computes the figures of a VAT settlement from accounting entries: pro-rata percentages, VAT
 * totals by register and date range, suspended and margin-scheme VAT, advance bases and credit
 * carried from the previous period. Most methods build a parameterised SQL string in a
 * StringBuilder, run it on an engine from DataDBFactory.DBCreate() and return one scalar.
 * GetIvaPeriodoStampa instead fills a temporary table with one SELECT ... INTO and then INSERTs
 * built by the other query methods. InizializzaDateAnalisi turns a settlement type, year and
 * period into the start and end dates that the range-based methods take. An empty activity code
 * leaves activities unfiltered, while a non-empty one joins COGNumerazioniIva and keeps that
 * CodAttivita; GetIvaMargineGlobalePeriodo deletes and rewrites COGIvaMargineGlobale rows for a
 * year and period.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Settlement queries sit on DataLayerBase, which supplies the AlbeTor, TempTablePlaceHolder
    /// and CreateTempTable used below. The constructor is protected, so instances come from derived
    /// classes, which can also replace the virtual members ComponiSqlIvaPeriodo,
    /// GetSqlInSospensione and GetDDTEmessiNonFatturati.
    /// </summary>
    public class LiquidazioneIvaDataLayer : DataLayerBase
    {
        /// <summary>
        /// Period numbers compared with the periodo argument: InizializzaCreditoPrecedente treats
        /// GENNAIO, and PRIMO_TRIMESTRE when quarterly, as the first period of a year.
        /// </summary>
        public const short GENNAIO = 1;
        public const short DICEMBRE = 12;
        public const short TERZO_TRIMESTRE = 9;
        public const short PRIMO_TRIMESTRE = 3;
        
        /// <summary>
        /// Base currency, loaded by GetImportoAcconto right before it rounds the base and computes
        /// the advance; it is read only there.
        /// </summary>
        private Valuta mValutaBase;

        /// <summary>
        /// itemName is passed unchanged to DataLayerBase.
        /// </summary>
        protected LiquidazioneIvaDataLayer (string itemName)
            : base(itemName)
        {

        }

        /// <summary>
        /// Same as the three-argument form with an empty activity code, so company-wide parameters
        /// or operations are used.
        /// </summary>
        public decimal GetPercProRata(TipoLiquidazioneIva tipoLiquidazione, short anno)
        {
            return GetPercProRata(tipoLiquidazione,anno,string.Empty);
        }

        /// <summary>
        /// Periodic settlements take the provisional percentage stored in the year's parameters,
        /// and annual ones compute the definitive percentage from the year's operations. Any other
        /// TipoLiquidazioneIva, Acconto included, matches no case and gets 0.
        /// </summary>
        public decimal GetPercProRata(TipoLiquidazioneIva tipoLiquidazione, short anno,string codAttivita)
        {
            decimal percProrata = 0;
            switch (tipoLiquidazione)
            {
                case TipoLiquidazioneIva.Periodica:
                    percProrata = GetPercProRataProvvisoria(anno, codAttivita);
                    break;
                case TipoLiquidazioneIva.Annuale:
                    percProrata = GetPercProRataDefinitiva(anno, codAttivita);
                    break;
            }

            return percProrata;

        }

        /// <summary>
        /// An empty or null code reads the company-wide ParametriIva for the year, and any other
        /// code reads ParametriIvaAttivita for that activity. In both cases a parameter set whose
        /// IsValid is false yields 0 rather than an error.
        /// </summary>
        public decimal GetPercProRataProvvisoria(short anno, string codAttivita)
        {
            if (string.IsNullOrEmpty(codAttivita))
            {
                ParametriIva parIva = AlbeTorCommon.GetParametriIva(AlbeTor, anno);
                if (!parIva.IsValid) return 0;
                return parIva.PercProrata;
            }
            else
            {
                ParametriIvaAttivita parIva = AlbeTorCommon.GetParametriIvaAttivita(AlbeTor, anno, codAttivita);
                if (!parIva.IsValid) return 0;
                return parIva.PercProrata;
            }
        }

        /// <summary>
        /// Three yearly sums (taxable plus non-taxable, exempt counted in pro-rata, exempt not
        /// counted) give the share of pro-rata exempt operations as a whole percentage. Example:
        /// 800, 200 and 0 give 800 / 1000 * 100 = 80, then 100 - 80 = 20.
        /// </summary>
        private decimal GetPercProRataDefinitiva(short anno, string codAttivita)
        {
            decimal opImpNonImp = 0;
            decimal opEsenteProRata = 0;
            decimal opEsenteNonProRata = 0;
            decimal percProRata = 0;
            
            opImpNonImp = GetOpImpNonImp(anno, codAttivita);
            opEsenteProRata = GetOpEsenti(TipologiaProrata.EsenteProRata, anno, codAttivita);
            opEsenteNonProRata = GetOpEsenti(TipologiaProrata.EsenteNonProRata, anno, codAttivita);

            // With every sum zero the division below would throw, so the method returns 0. Sums
            // that cancel out through negative signs also land here.
            if (opImpNonImp + opEsenteProRata + opEsenteNonProRata == 0)
                return percProRata;

            // Non-pro-rata exempt operations sit in both numerator and denominator, so they dilute
            // the exempt share: 800, 200 and 1000 give 1800 / 2000 * 100 = 90 and a result of 10.
            percProRata = ((opImpNonImp + opEsenteNonProRata) / (opImpNonImp + opEsenteProRata + opEsenteNonProRata)) * 100;
            percProRata = 100 - percProRata;

            // Convert.ToInt32 rounds a decimal to the nearest integer, with ties going to the even
            // one, so 12.5 becomes 12, 13.5 becomes 14 and 20.4 becomes 20.
            return (decimal)Convert.ToInt32(percProRata);
            
        }

        /// <summary>
        /// Sums the taxable amounts of VAT codes flagged VolumeAffari whose TipoIva is taxable or
        /// non-taxable. It covers the sales and Corrispettivi registers over the whole year of anno
        /// by DataIva and skips provisional entries. Each row is multiplied by the causal's
        /// SegnoIva, so entries with SegnoIva -1 subtract, and the outer ISNULL turns no matching
        /// rows into 0.
        /// </summary>
        private decimal GetOpImpNonImp(short anno, string codAttivita)
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@dataInizio", DataType.Date, Common.DateUtility.PrimoGiornoMese(1, anno)));
            pars.Add(new DataParameter("@dataFine", DataType.Date, DateUtility.UltimoGiornoMese(12, anno)));
            pars.Add(new DataParameter("@IVAVendite", DataType.Int, TipoRegistro.Vendite));
            pars.Add(new DataParameter("@IVACorrispettivi", DataType.Int, TipoRegistro.Corrispettivi));
            pars.Add(new DataParameter("@Imponibile", DataType.Int, TipoIva.Imponibile));
            pars.Add(new DataParameter("@NonImponibile", DataType.Int, TipoIva.NonImponibile));
            // @codAttivita is added even when the SQL does not reference it; it is only read once
            // the activity filter is appended.
            pars.Add(new DataParameter("@codAttivita", DataType.String, codAttivita));

            StringBuilder select = new StringBuilder();

            select.Append("SELECT ISNULL(SUM(ISNULL(COGPrimeNoteRIva.ImponibileVB,0) * COGCausaliContabili.SegnoIva),0) AS Importo ");

            select.Append("FROM COGPrimeNoteTeste ");
            select.Append("INNER JOIN COGPrimeNoteRIva ON COGPrimeNoteRIva.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
            select.Append("INNER JOIN STDIva ON COGPrimeNoteRIva.CodIva = STDIva.CodIva ");
            select.Append("INNER JOIN COGCausaliContabili ON COGCausaliContabili.CodCausale = COGPrimeNoteTeste.CodCausale ");
            // For one activity, entries join COGNumerazioniIva by register type, sezionale and the
            // year of DataCompetenza. Because this is an INNER JOIN, entries with no numbering for
            // that year drop out, and the WHERE then keeps only numbering rows of the requested
            // CodAttivita.
            if (!string.IsNullOrEmpty(codAttivita))
            {
                select.Append("INNER JOIN COGNumerazioniIva ON COGPrimeNoteTeste.TipoRegIva = COGNumerazioniIva.TiporegIva ");
                select.Append("AND COGPrimeNoteTeste.SezionaleIva = COGNumerazioniIva.SezionaleIva ");
                select.Append("AND COGNumerazioniIva.Anno = YEAR(COGPrimeNoteTeste.DataCompetenza) ");
            }

            select.Append("WHERE COGPrimeNoteTeste.TipoRegIva IN (@IVAVendite,@IVACorrispettivi) AND COGPrimeNoteTeste.Provvisoria = 0 ");
            select.Append("AND COGPrimeNoteTeste.DataIva BETWEEN @dataInizio AND @dataFine ");
            select.Append("AND STDIva.VolumeAffari = 1 AND STDIva.TipoIva IN (@Imponibile,@NonImponibile) ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                select.Append("AND COGNumerazioniIVA.CodAttivita = @codAttivita");
            }

            // A fresh engine from DataDBFactory runs the single scalar query.
            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), pars);



        }

        /// <summary>
        /// Same query shape as GetOpImpNonImp, but it keeps only VAT codes with TipoIva Esente
        /// whose ProRata column equals tipologiaProrata. GetPercProRataDefinitiva calls it once for
        /// EsenteProRata and once for EsenteNonProRata.
        /// </summary>
        private decimal GetOpEsenti(TipologiaProrata tipologiaProrata, short anno, string codAttivita)
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@dataInizio", DataType.Date, Common.DateUtility.PrimoGiornoMese(1, anno)));
            pars.Add(new DataParameter("@dataFine", DataType.Date, DateUtility.UltimoGiornoMese(12, anno)));
            pars.Add(new DataParameter("@IVAVendite", DataType.Int, TipoRegistro.Vendite));
            pars.Add(new DataParameter("@IVACorrispettivi", DataType.Int, TipoRegistro.Corrispettivi));
            pars.Add(new DataParameter("@Esente", DataType.Int, TipoIva.Esente));
            pars.Add(new DataParameter("@tipologiaProrata", DataType.Int, tipologiaProrata));
            pars.Add(new DataParameter("@codAttivita", DataType.String, codAttivita));

            StringBuilder select = new StringBuilder();

            select.Append("SELECT ISNULL(SUM(ISNULL(COGPrimeNoteRIva.ImponibileVB,0) * COGCausaliContabili.SegnoIva),0) AS Importo ");

            select.Append("FROM COGPrimeNoteTeste ");
            select.Append("INNER JOIN COGPrimeNoteRIva ON COGPrimeNoteRIva.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
            select.Append("INNER JOIN STDIva ON COGPrimeNoteRIva.CodIva = STDIva.CodIva ");
            select.Append("INNER JOIN COGCausaliContabili ON COGCausaliContabili.CodCausale = COGPrimeNoteTeste.CodCausale ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                select.Append("INNER JOIN COGNumerazioniIva ON COGPrimeNoteTeste.TipoRegIva = COGNumerazioniIva.TiporegIva ");
                select.Append("AND COGPrimeNoteTeste.SezionaleIva = COGNumerazioniIva.SezionaleIva ");
                select.Append("AND COGNumerazioniIva.Anno = YEAR(COGPrimeNoteTeste.DataCompetenza) ");
            }

            select.Append("WHERE COGPrimeNoteTeste.TipoRegIva IN (@IVAVendite,@IVACorrispettivi) AND COGPrimeNoteTeste.Provvisoria = 0 ");
            select.Append("AND COGPrimeNoteTeste.DataIva BETWEEN @dataInizio AND @dataFine ");
            // Unlike the taxable query, no VolumeAffari condition applies to the exempt codes.
            select.Append("AND STDIva.TipoIva = @Esente AND ProRata = @tipologiaProrata ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                select.Append("AND COGNumerazioniIVA.CodAttivita = @codAttivita");
            }

            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), pars);
        
        }

        /// <summary>
        /// The out dates depend on tipoLiquidazione. Annuale covers the whole year, Acconto ends on
        /// day 20 of month 12, and every other type is a monthly or quarterly period in which
        /// periodo is the month that closes it. Both out parameters are set in every branch, as C#
        /// requires before a normal return.
        /// </summary>
        public void InizializzaDateAnalisi(out DateTime dataInizioAnalisi, out DateTime dataFineAnalisi, TipoLiquidazioneIva tipoLiquidazione, short anno, short periodo, bool ivaTrimestrale)
        {
            try
            {
                switch (tipoLiquidazione)
                {
                    case TipoLiquidazioneIva.Annuale:
                        dataInizioAnalisi = Common.DateUtility.PrimoGiornoMese(1, anno);
                        dataFineAnalisi = Common.DateUtility.UltimoGiornoMese(12, anno);
                        break;
                    case TipoLiquidazioneIva.Acconto:
                        // Quarterly payers start on the first day of month 10 and monthly ones on
                        // the first day of month 12, both ending on day 20 of month 12 of anno.
                        dataInizioAnalisi = ivaTrimestrale ? Common.DateUtility.PrimoGiornoMese(10, anno) : Common.DateUtility.PrimoGiornoMese(12, anno);

                        dataFineAnalisi = new DateTime(anno, 12, 20);
                        break;
                    default:

                        // For a quarterly settlement, periodo is the last month of the quarter, so
                        // the start moves back two months: periodo 6 gives month 4 to month 6,
                        // while a monthly periodo 6 gives month 6 only. Values 1 and 2 keep the
                        // start at periodo even when quarterly, so the month number passed never
                        // drops to zero or below.
                        if (periodo > 2)
                        {
                            dataInizioAnalisi = ivaTrimestrale ? Common.DateUtility.PrimoGiornoMese(periodo - 2, anno) : Common.DateUtility.PrimoGiornoMese(periodo, anno);
                        }
                        else { dataInizioAnalisi = Common.DateUtility.PrimoGiornoMese(periodo, anno); }
                        // In both cases the end is the last day of month periodo.
                        dataFineAnalisi = Common.DateUtility.UltimoGiornoMese(periodo, anno);
                        break;
                }
            }
            catch (Exception sopEx)
            {
                // The catch attaches the inputs as Base64-encoded UTF-8 text under the DebugData
                // key of the exception's Data. It then rethrows with a bare throw, so the original
                // stack trace is kept.
                StringBuilder strBuild = new StringBuilder();
                strBuild.AppendLine("Eccezione: " + sopEx.Data?.ToString());
                strBuild.AppendLine("tipoLiquidazione: " + tipoLiquidazione.ToString());
                strBuild.AppendLine("anno: " + anno.ToString());
                strBuild.AppendLine("periodo: " + periodo.ToString());
                strBuild.AppendLine("anno: " + anno.ToString());
                sopEx.Data.Add("DebugData", Convert.ToBase64String(Encoding.UTF8.GetBytes(strBuild.ToString())));

                throw;
            }
        }

        public decimal GetIvaVentilazione(DateTime dataInizioAnalisi, DateTime dataFineAnalisi, TipoLiquidazioneIva tipoLiquidazioneIva, short periodoDaLiq, short anno, string codAttivita)
        {
            Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor);
            // mese is the closing month of the year-to-date bounds: periodoDaLiq for periodic
            // settlements and 12 otherwise, so period 5 yields month 1 to month 5 in
            // @PrimoGiornoMese and @UltimoGiornoMese. @Mese, by contrast, receives periodoDaLiq
            // for every type.
            short mese = tipoLiquidazioneIva == TipoLiquidazioneIva.Periodica ? periodoDaLiq : (short)12;


            DataParameters parsQueryVentilazione = new DataParameters();
            parsQueryVentilazione.Add(new DataParameter("@Anno", DataType.Int, anno));
            parsQueryVentilazione.Add(new DataParameter("@Mese", DataType.Int, periodoDaLiq));
            parsQueryVentilazione.Add(new DataParameter("@Datainizio", DataType.Date, dataInizioAnalisi));
            parsQueryVentilazione.Add(new DataParameter("@DataFine", DataType.Date, dataFineAnalisi));
            parsQueryVentilazione.Add(new DataParameter("@PrimoGiornoMese", DataType.Date, Common.DateUtility.PrimoGiornoMese(1, anno)));
            parsQueryVentilazione.Add(new DataParameter("@UltimoGiornoMese", DataType.Date, Common.DateUtility.UltimoGiornoMese(mese, anno)));
            parsQueryVentilazione.Add(new DataParameter("@TipoArrotondamento", DataType.Int, TipoArrotondamento.Riga));
            // The precision passed is the number of decimals of the base currency taken from the
            // exchange settings.
            parsQueryVentilazione.Add(new DataParameter("@TipoPrecisione", DataType.Int, cambio.ValutaBase.FormatInfoValuta.DecimalNumber));
            parsQueryVentilazione.Add(new DataParameter("@CodAttivita", DataType.String, codAttivita));

            
            DataDB dataEngine = DataDBFactory.DBCreate();

            dataEngine.ExecuteStoredProc("COGCalcolaVentilazione", parsQueryVentilazione);

            StringBuilder selectVentila = new StringBuilder();

            selectVentila.Append("SELECT ISNULL(SUM(IVACorrispettivi),0) AS TotaleIVACorrispettivi ");
            selectVentila.Append("FROM COGIvaVentilata ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                // With an activity, ventilated rows join their numbering by sezionale, year and
                // register type, and the WHERE then keeps the one requested CodAttivita.
                selectVentila.Append("INNER JOIN COGNumerazioniIVA ON COGIvaVentilata.SezionaleIva = COGNumerazioniIVA.SezionaleIva AND COGIvaVentilata.Anno = COGNumerazioniIVA.Anno ");
                selectVentila.Append("AND COGIvaVentilata.TipoRegIva = COGNumerazioniIVA.TipoRegIva ");
            }

            selectVentila.Append("WHERE COGIvaVentilata.Anno = @Anno AND Mese = @Mese ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                selectVentila.Append(" AND CogNumerazioniIva.CodAttivita = @CodAttivita");
            }

            // The same parameter list serves both calls; this SELECT reads only @Anno, @Mese and
            // @CodAttivita from it.
            return dataEngine.ExecuteScalar<decimal>(selectVentila.ToString(), parsQueryVentilazione);
        }

        /// <summary>
        /// Same as the full form with DettaglioLiquidazione.Nessuno, so no registration-date split
        /// is applied.
        /// </summary>
        public decimal GetIvaPeriodo(DateTime dataInizioAnalisi, DateTime dataFineAnalisi, TipoRegistro tipoRegistro, bool isSplitPayment, string codAttivita)
        {
            return GetIvaPeriodo(dataInizioAnalisi, dataFineAnalisi, tipoRegistro, isSplitPayment, codAttivita, DettaglioLiquidazione.Nessuno);
        }

        /// <summary>
        /// Returns a register's VAT for the period as a scalar sum built by ComponiSqlIvaPeriodo
        /// without print columns. This is deductible VAT for purchases and VAT for the other
        /// registers, signed by SegnoIva.
        /// </summary>
        public decimal GetIvaPeriodo(DateTime dataInizioAnalisi, DateTime dataFineAnalisi, TipoRegistro tipoRegistro, bool isSplitPayment, string codAttivita,DettaglioLiquidazione dettaglioLiquidazione)
        {
            ParametriAziendaContabili parAzienda = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            // A split-payment purchase total exists only for a company flagged
            // AziendaSplitPayment; otherwise 0 is returned without a query. ComponiSqlIvaPeriodo
            // adds no purchase date filter for that combination.
            if (tipoRegistro == TipoRegistro.Acquisti && isSplitPayment && !parAzienda.AziendaSplitPayment)
            {
                return 0m;
            }

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@tipoRegistro", DataType.Int, tipoRegistro));
            pars.Add(new DataParameter("@dataInizio", DataType.Date, dataInizioAnalisi));
            pars.Add(new DataParameter("@dataFine", DataType.Date, dataFineAnalisi));
            pars.Add(new DataParameter("@isSplitPayment", DataType.Boolean, isSplitPayment));
            pars.Add(new DataParameter("@codAttivita", DataType.String, codAttivita));

            // @dataInizioSP is supplied only for split payment, the one case in which the builder
            // can reference it.
            if (isSplitPayment) pars.Add(new DataParameter("@dataInizioSP", DataType.Date, parAzienda.DataInizioSplitPayment));

            string select = this.ComponiSqlIvaPeriodo(tipoRegistro, isSplitPayment, dettaglioLiquidazione, parAzienda, false).ToString();
            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), pars);
                     
        }

        /// <summary>
        /// Builds the print detail for one register in a temporary table of
        /// RigaVerificaLiquidazione rows. The register's own entries come first, then suspended
        /// payments with TipoDettaglio 4 and, for sales with the IvaMargine module, margin-scheme
        /// sales and credit notes with TipoDettaglio 5. dettaglioLiquidazione picks which of these
        /// groups contribute rows.
        /// </summary>
        public TempTable GetIvaPeriodoStampa(DateTime dataInizioAnalisi, DateTime dataFineAnalisi, TipoRegistro tipoRegistro, bool isSplitPayment, string codAttivita, DettaglioLiquidazione dettaglioLiquidazione = DettaglioLiquidazione.Nessuno)
        {
            ParametriAziendaContabili parAzienda = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);


            DataParameters pars = new DataParameters();

            pars.Add(new DataParameter("@tipoRegistro", DataType.Int, tipoRegistro));
            pars.Add(new DataParameter("@dataInizio", DataType.Date, dataInizioAnalisi));
            pars.Add(new DataParameter("@dataFine", DataType.Date, dataFineAnalisi));
            pars.Add(new DataParameter("@isSplitPayment", DataType.Boolean, isSplitPayment));
            pars.Add(new DataParameter("@codAttivita", DataType.String, codAttivita));
            if (isSplitPayment) pars.Add(new DataParameter("@dataInizioSP", DataType.Date, parAzienda.DataInizioSplitPayment));

            StringBuilder sqlRighe = new StringBuilder();
            // Global-margin registers take their rows from COGRegistrazioniMargineGlobale. Every
            // other register uses ComponiSqlIvaPeriodo in print mode, which returns a new builder
            // that replaces sqlRighe.
            switch (tipoRegistro)
            {
                case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                    ComponiSqlRegMargineGlobaleAcquisti(sqlRighe); break;
                case TipoRegistro.RegIvaAlMargineGlobaleVen:
                    ComponiSqlRegMargineGlobaleVendite(sqlRighe); break;
                default:
                    sqlRighe = ComponiSqlIvaPeriodo(tipoRegistro, isSplitPayment, dettaglioLiquidazione, parAzienda, true);
                    break;
            }

            // The SELECT ... INTO text carries TempTablePlaceHolder, and the resulting TempTable's
            // TableName is the target of every later INSERT. With InSospensione or
            // RegistroAlMargine, ComponiSqlIvaPeriodo ends in AND 1=0, so this step only gives the
            // table its columns and the INSERTs below add all the rows.
            TempTable temp = base.CreateTempTable<RigaVerificaLiquidazione>("RigheVerificaLiquidazione", sqlRighe.ToString(), pars);

            // Suspended payments are added for the full detail and for the InSospensione detail on
            // its own.
            if (dettaglioLiquidazione == DettaglioLiquidazione.Nessuno || dettaglioLiquidazione == DettaglioLiquidazione.InSospensione)
            {
                // The builder is cleared first, or the INSERT would be appended to the earlier
                // SELECT text. The INSERT has no column list, so the appended SELECT must list its
                // columns in the temp table's order.
                sqlRighe.Clear();
                sqlRighe.AppendFormat("INSERT INTO {0} ", temp.TableName);
                sqlRighe.Append(this.GetSqlInSospensione(tipoRegistro, true));
                DataDBFactory.DBCreate().ExecuteCommand(sqlRighe.ToString(), pars);

            }


            // Margin-scheme rows belong only to the sales register, and only when the IvaMargine
            // module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && tipoRegistro == TipoRegistro.Vendite)
            {
                if (dettaglioLiquidazione == DettaglioLiquidazione.Nessuno || dettaglioLiquidazione == DettaglioLiquidazione.RegistroAlMargine)
                {
                    sqlRighe.Clear();
                    sqlRighe.AppendFormat("INSERT INTO {0} ", temp.TableName);
                    // Sales and credit notes are two separate INSERTs, and the credit-note query
                    // multiplies its amounts by -1, so those rows carry negative values.
                    sqlRighe.Append(this.GetSqlIvaAlMargineVendite(dataInizioAnalisi, dataFineAnalisi));
                    DataDBFactory.DBCreate().ExecuteCommand(sqlRighe.ToString(), pars);

                    sqlRighe.Clear();
                    sqlRighe.AppendFormat("INSERT INTO {0} ", temp.TableName);
                    sqlRighe.Append(this.GetSqlIvaAlMargineNoteCredito(dataInizioAnalisi, dataFineAnalisi));
                    DataDBFactory.DBCreate().ExecuteCommand(sqlRighe.ToString(), pars);
                }
            }

            return temp;

        }

        /// <summary>
        /// Lists rows of global-margin registrations with an empty CodIvaScorporo and TipoDocumento
        /// 21 registered in the range, with amounts signed by SegnoIva. TipoDettaglio compares the
        /// header's DataRegistrazione with the range (1 before, 2 inside, 3 after). The range
        /// filter uses the margin registration's own date, so all three values can occur.
        /// </summary>
        private void ComponiSqlRegMargineGlobaleAcquisti(StringBuilder query)
        {
            query.Append("SELECT T.IdAnagrafica, T.IdPrimaNota, T.TipoRegIva, TipoDettaglio = CASE WHEN T.DataRegistrazione < @dataInizio THEN 1 ELSE CASE WHEN T.DataRegistrazione > @dataFine THEN 3 ELSE 2 END END, ");
            query.Append("T.DataIva, T.DataRegistrazione, I.ImponibileVB * C.SegnoIva AS Imponibile, ISNULL(I.ImpostaVB, 0) * C.SegnoIva AS Imposta, I.IndetraibileVB * C.SegnoIva AS Indetraibile, ");
            query.Append("(ISNULL(I.ImpostaVB, 0) - I.IndetraibileVB) * C.SegnoIva AS Detraibile, I.TotaleVB * C.SegnoIva AS Totale, T.NumeroDocumento, T.DataDocumento, ");
            query.Append("T.Riferimento, T.SezionaleIva ");
            query.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            query.Append("FROM COGRegistrazioniMargineGlobale R ");
            query.Append("INNER JOIN COGPrimeNoteTeste T on t.IdPrimaNota = R.IdDoc ");
            query.Append("INNER JOIN COGCausaliContabili C on T.CodCausale = C.CodCausale ");
            query.Append("INNER JOIN COGPrimeNoteRIva I on I.IdPrimaNota = T.IdPrimaNota ");
            query.Append("WHERE ISNULL(CodIvaScorporo, '') = '' ");
            query.Append("AND R.TipoDocumento = 21 ");
            query.Append("AND R.DataRegistrazione ");
            query.Append("BETWEEN @dataInizio AND @dataFine ");
            // GROUP BY names every selected source column, so joined rows that are identical in
            // all of them come out once.
            query.Append("GROUP BY T.IdAnagrafica, T.IdPrimaNota, T.TipoRegIva, T.NumeroDocumento, T.DataDocumento, T.Riferimento, T.SezionaleIva, ");
            query.Append("t.DataRegistrazione, t.DataIva, i.ImponibileVB, c.SegnoIVA, i.ImpostaVB, i.IndetraibileVB, i.TotaleVB");
        }

        /// <summary>
        /// Mirror of the purchase builder that keeps registrations with a non-empty CodIvaScorporo.
        /// The columns, TipoDettaglio and grouping are the same, so both fit the same temporary
        /// table.
        /// </summary>
        private void ComponiSqlRegMargineGlobaleVendite(StringBuilder query)
        {
            query.Append("SELECT T.IdAnagrafica, T.IdPrimaNota, T.TipoRegIva, TipoDettaglio = CASE WHEN T.DataRegistrazione < @dataInizio THEN 1 ELSE CASE WHEN T.DataRegistrazione > @dataFine THEN 3 ELSE 2 END END, ");
            query.Append("T.DataIva, T.DataRegistrazione, I.ImponibileVB* C.SegnoIva AS Imponibile, ISNULL(I.ImpostaVB, 0) * C.SegnoIva AS Imposta, I.IndetraibileVB* C.SegnoIva AS Indetraibile, ");
            query.Append("(ISNULL(I.ImpostaVB, 0) - I.IndetraibileVB) * C.SegnoIva AS Detraibile, I.TotaleVB * C.SegnoIva AS Totale, T.NumeroDocumento, T.DataDocumento, ");
            query.Append("T.Riferimento, T.SezionaleIva ");
            query.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            query.Append("FROM COGRegistrazioniMargineGlobale R ");
            query.Append("INNER JOIN COGPrimeNoteTeste T on t.IdPrimaNota = R.IdDoc ");
            query.Append("INNER JOIN COGCausaliContabili C on T.CodCausale = C.CodCausale ");
            query.Append("INNER JOIN COGPrimeNoteRIva I on I.IdPrimaNota = T.IdPrimaNota ");
            query.Append("WHERE ISNULL(CodIvaScorporo, '') <> '' ");
            query.Append("AND R.TipoDocumento = 21 ");

            query.Append("AND R.DataRegistrazione ");
            query.Append("BETWEEN @dataInizio AND @dataFine ");
            query.Append("GROUP BY T.IdAnagrafica, T.IdPrimaNota, T.TipoRegIva, T.NumeroDocumento, T.DataDocumento, T.Riferimento, T.SezionaleIva, ");
            query.Append("t.DataRegistrazione, t.DataIva, i.ImponibileVB, c.SegnoIVA, i.ImpostaVB, i.IndetraibileVB, i.TotaleVB");
        }

        /// <summary>
        /// Builds a register's query for a period. Without daStampa it is one scalar sum; with
        /// daStampa it is a SELECT ... INTO the temp-table placeholder with one signed row per VAT
        /// line and a TipoDettaglio of 1, 2 or 3 by registration date. The joins and filters depend
        /// on the register type, split payment and dettaglioLiquidazione.
        /// </summary>
        protected virtual StringBuilder ComponiSqlIvaPeriodo(TipoRegistro tipoRegistro, bool isSplitPayment, DettaglioLiquidazione dettaglioLiquidazione, ParametriAziendaContabili parametriAzienda, bool daStampa)
        {
            StringBuilder selectIva = new StringBuilder();

            if (!daStampa)
            {
                // Purchases count deductible VAT only: a line with ImpostaVB 220, IndetraibileVB
                // 20 and SegnoIva -1 adds (220 - 20) * -1 = -200.
                if (tipoRegistro == TipoRegistro.Acquisti)
                {
                    selectIva.Append("SELECT ISNULL(SUM((ISNULL(COGPrimeNoteRIva.ImpostaVB,0) - ISNULL(COGPrimeNoteRIva.IndetraibileVB,0)) * COGCausaliContabili.SegnoIva),0) AS TotIva ");
                }
                else
                {
                    // The other registers sum the whole VAT, signed by the causal.
                    selectIva.Append("SELECT ISNULL(SUM(ISNULL(COGPrimeNoteRIva.ImpostaVB,0) * COGCausaliContabili.SegnoIva),0) AS TotIva ");
                }
            }
            else
            {

                selectIva.Append("SELECT COGPrimeNoteTeste.IdAnagrafica, COGPrimeNoteTeste.IdPrimaNota, COGPrimeNoteTeste.TipoRegIva, \r\n                TipoDettaglio = CASE WHEN COGPrimeNoteTeste.DataRegistrazione < @dataInizio THEN 1 ELSE\r\n                                    CASE WHEN COGPrimeNoteTeste.DataRegistrazione > @dataFine THEN 3 ELSE 2 END END, \r\n                    COGPrimeNoteTeste.DataIva, COGPrimeNoteTeste.DataRegistrazione, \r\n                    COGPrimeNoteRIva.ImponibileVB * COGCausaliContabili.SegnoIva AS Imponibile, ISNULL(COGPrimeNoteRIva.ImpostaVB, 0) * COGCausaliContabili.SegnoIva AS Imposta,\r\n                    COGPrimeNoteRIva.IndetraibileVB* COGCausaliContabili.SegnoIva AS Indetraibile, \r\n                    (ISNULL(COGPrimeNoteRIva.ImpostaVB, 0) - COGPrimeNoteRIva.IndetraibileVB) * COGCausaliContabili.SegnoIva AS Detraibile,\r\n                     COGPrimeNoteRIva.TotaleVB * COGCausaliContabili.SegnoIva AS Totale,\r\n                    COGPrimeNoteTeste.NumeroDocumento, COGPrimeNoteTeste.DataDocumento,\r\n                    COGPrimeNoteTeste.Riferimento, COGPrimeNoteTeste.SezionaleIva ");
                selectIva.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            }

            selectIva.Append("FROM COGPrimeNoteTeste ");
            selectIva.Append("INNER JOIN COGPrimeNoteRIva ON COGPrimeNoteRIva.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
            selectIva.Append("INNER JOIN COGCausaliContabili ON COGCausaliContabili.CodCausale = COGPrimeNoteTeste.CodCausale ");
            // Sales and Corrispettivi entries need their numbering row, matched by the year of
            // DataCompetenza for split payment and by the year of DataIva otherwise. Because this
            // is an INNER JOIN, entries without numbering are left out.
            if (tipoRegistro == TipoRegistro.Vendite || tipoRegistro == TipoRegistro.Corrispettivi )
            {
                selectIva.Append("INNER JOIN COGNumerazioniIva ON COGPrimeNoteTeste.TipoRegIva = COGNumerazioniIva.TiporegIva ");
                selectIva.Append("AND COGPrimeNoteTeste.SezionaleIva = COGNumerazioniIva.SezionaleIva ");
                if (isSplitPayment)
                {
                    selectIva.Append("AND COGNumerazioniIva.Anno = YEAR(COGPrimeNoteTeste.DataCompetenza) ");
                }
                else
                {
                    selectIva.Append("AND COGNumerazioniIva.Anno = YEAR(COGPrimeNoteTeste.DataIva) ");
                }
            }

            // Purchases join numbering with a LEFT JOIN, so entries without a numbering row stay
            // in unless the activity filter asks for a CodAttivita.
            if (tipoRegistro == TipoRegistro.Acquisti)
            {
                selectIva.Append(" LEFT JOIN COGNumerazioniIva ON COGPrimeNoteTeste.SezionaleIva = COGNumerazioniIva.SezionaleIva ");
                selectIva.Append("AND COGNumerazioniIva.TiporegIva = COGPrimeNoteTeste.TipoRegIva ");
                selectIva.Append("AND COGNumerazioniIva.Anno = YEAR(COGPrimeNoteTeste.DataIva) ");

                // Suppliers are joined only for split payment. The later NoSoggettoSplitPayment =
                // 0 condition is false for NULL, so purchases without a supplier row are excluded
                // in that case.
                if (isSplitPayment) selectIva.Append("LEFT JOIN STDAnagraficaFornitori ON COGPrimeNoteTeste.IdAnagrafica = STDAnagraficaFornitori.Idanagrafica ");

            }

            selectIva.Append("WHERE COGPrimeNoteTeste.TipoRegIva = @tipoRegistro AND COGPrimeNoteTeste.Provvisoria = 0 ");
            if (tipoRegistro == TipoRegistro.Vendite || tipoRegistro == TipoRegistro.Corrispettivi )
            {
                // The numbering's SplitPayment flag must equal the requested one, so split-payment
                // sales and ordinary sales are totalled by separate calls.
                selectIva.Append("AND COGNumerazioniIva.SplitPayment = @isSplitPayment ");
                if (isSplitPayment)
                {
                    // Entries InSospensione count by DataCompetenza, and the others by DataIva.
                    selectIva.Append("AND ((COGPrimeNoteTeste.InSospensione = 1 AND COGPrimeNoteTeste.DataCompetenza BETWEEN @dataInizio AND @dataFine) OR (COGPrimeNoteTeste.InSospensione  = 0 AND COGPrimeNoteTeste.DataIva BETWEEN @dataInizio AND @dataFine)) ");

                }
                else
                {
                    selectIva.Append("AND COGPrimeNoteTeste.DataIva BETWEEN @dataInizio AND @dataFine ");
                  
                }
                // With the IvaMargine module, global-margin registers are left out here;
                // GetIvaMargineGlobalePeriodo works out their VAT from
                // COGRegistrazioniMargineGlobale.
                if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine))
                {
                    selectIva.Append("AND COGNumerazioniIva.RegIVaMargineGlobale = 0 ");
                }

                if(tipoRegistro == TipoRegistro.Corrispettivi)
                {
                    // Corrispettivi registers whose TipoVentilazione is 1 are not summed by this
                    // query.
                    selectIva.Append("AND COGNumerazioniIva.TipoVentilazione <> 1 ");
                }


            }
            else if (tipoRegistro == TipoRegistro.Acquisti)
            {
                // Split-payment purchases get filters only when the company is flagged
                // AziendaSplitPayment. Intra entries are excluded, documents must date from
                // DataInizioSplitPayment when that date is set, and suppliers must be subject to
                // split payment. The suspended/DataIva date rule is the same as for sales.
                if (isSplitPayment)
                {
                    if (parametriAzienda.AziendaSplitPayment)
                    {
                        selectIva.Append("AND COGPrimeNoteTeste.Intra = 0 ");

                        if (!DBHelper.IsNullDate(parametriAzienda.DataInizioSplitPayment))
                        {
                            selectIva.Append("AND COGPrimeNoteTeste.DataDocumento >= @dataInizioSP ");
                        }

                        selectIva.Append("AND STDAnagraficaFornitori.NoSoggettoSplitPayment = 0 ");

                        selectIva.Append("AND ((COGPrimeNoteTeste.InSospensione = 1 AND COGPrimeNoteTeste.DataCompetenza BETWEEN @dataInizio AND @dataFine) OR (COGPrimeNoteTeste.InSospensione  = 0 AND COGPrimeNoteTeste.DataIva BETWEEN @dataInizio AND @dataFine))");

                    }
                }
                else
                {
                    // Ordinary purchases are dated by DataIva only.
                    selectIva.Append("AND COGPrimeNoteTeste.DataIva BETWEEN @dataInizio AND @dataFine");
                   
                }
            }

            // The detail splits the period's entries by DataRegistrazione: Prima before the range,
            // Durante inside, Dopo after. InSospensione and RegistroAlMargine append AND 1=0, so
            // this query yields no rows (a zero sum or an empty table) and their rows come from
            // other queries. Nessuno adds nothing.
            switch (dettaglioLiquidazione)
            {
                case DettaglioLiquidazione.Prima:
                    selectIva.Append(" AND COGPrimeNoteTeste.DataRegistrazione < @dataInizio");
                    break;
                case DettaglioLiquidazione.Durante:
                    selectIva.Append(" AND COGPrimeNoteTeste.DataRegistrazione BETWEEN @dataInizio AND @dataFine");
                    break;
                case DettaglioLiquidazione.Dopo:
                    selectIva.Append(" AND COGPrimeNoteTeste.DataRegistrazione > @dataFine");
                    break;
                case DettaglioLiquidazione.InSospensione:
                case DettaglioLiquidazione.RegistroAlMargine:
                    selectIva.Append(" AND 1=0");
                    break;
                default:
                    break;
            }

            // An empty or NULL @CodAttivita passes every row. Otherwise the numbering's
            // CodAttivita must match, which also drops rows whose LEFT JOIN found no numbering.
            selectIva.Append(" AND (ISNULL(@CodAttivita, '') ='' OR (ISNULL(@CodAttivita,'') <>'' AND COGNumerazioniIva.CodAttivita = @CodAttivita)) ");

            return selectIva;
        }

        /// <summary>
        /// Global-margin VAT for a period: sales, minus purchases net of exported goods' cost,
        /// minus the credit carried in. Example: sales 10000, purchases 6000, exports 1000 and
        /// credit 500 give 10000 - (6000 - 1000) - 500 = 4500. A positive margin is split over VAT
        /// codes, written to COGIvaMargineGlobale, and the VAT due is returned; otherwise the
        /// margin goes to creditoMargine and 0 is returned.
        /// </summary>
        public decimal GetIvaMargineGlobalePeriodo(ref decimal creditoMargine,DateTime dataInizioAnalisi, DateTime dataFineAnalisi, short anno, short periodo, short annoPrecedente, short periodoPrecedente)
        {
            StringBuilder select = new StringBuilder();
           
            // One parameter list serves all four total queries and each reads only the names it
            // uses. GetCreditoMarginePrecedente picks @anno, or @annoPrec and @periodoPrec,
            // according to periodo.
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@dataInizio", DataType.Date, dataInizioAnalisi));
            pars.Add(new DataParameter("@dataFine", DataType.Date, dataFineAnalisi));
            pars.Add(new DataParameter("@anno", DataType.Int, anno));
            pars.Add(new DataParameter("@annoPrec", DataType.Int, annoPrecedente));
            pars.Add(new DataParameter("@periodoPrec", DataType.Int, periodoPrecedente));
            
            decimal creditoPrecendete = 0;
            decimal totAcquisti = 0;              
            decimal totVendite = 0;                     
            decimal totEsportazioni = 0;           
            
            totVendite = GetTotaleVenditeMargineGlobale(pars);          
            totAcquisti = GetTotaleAcquistiMargineGlobale(pars);          
            totEsportazioni = GetTotaleEsportazioniMargineGlobale(pars);          
            creditoPrecendete = GetCreditoMarginePrecedente(pars,periodo);

            // Zero counts as no margin, so differenza = 0 takes the else branch.
            decimal differenza = totVendite - (totAcquisti - totEsportazioni) - creditoPrecendete;
            if (differenza > 0)
            {
                
                select.Clear();
                // Sales totals per CodIvaScorporo, with the code's PercIva from STDIva, over the
                // same registrations that GetTotaleVenditeMargineGlobale sums.
                select.Append(@"SELECT RMG.CODIVASCORPORO, I.PercIva, SUM(RMG.ImportoTotale * SegnoIVA) AS Importo 
                                FROM COGRegistrazioniMargineGlobale RMG
                                INNER JOIN COGPrimeNoteTeste T on T.IdPrimaNota = RMG.IdDoc
                                INNER JOIN COGCausaliContabili C on T.CodCausale = C.CodCausale 
                                LEFT JOIN STDIva I on I.CodIva = RMG.CODIVASCORPORO
                                WHERE ISNULL(CodIvaScorporo, '') <> '' 
                                    AND RMG.TipoDocumento = 21
                                    AND RMG.DataRegistrazione BETWEEN @dataInizio AND @dataFine 
                                GROUP BY RMG.CodIvaScorporo, i.PercIva");
                List<DettaglioProporzioneMargine> elenco = DataDBFactory.DBCreate().ExecuteRead<List<DettaglioProporzioneMargine>>(select.ToString(), pars);
                // The stored rows for this anno and periodo are deleted before the new ones are
                // written, so running the same period again replaces its rows instead of adding to
                // them. The delete also runs when the margin is zero or less.
                this.CancellaIvaMargineGlobale(anno, periodo);

                

                // The last item in ascending Importo order is found by counting, because that item
                // takes the remainder of 100.
                int countRecord = elenco.Count();
                int n = 0;

                decimal totalePercentuale = 0;
                // Example with totVendite 10000 and differenza 4500: codes of 3000 and 7000 get
                // 30.00 and then 100 - 30 = 70, giving margins of 1350 and 3150. At PercIva 22 the
                // bases are 1350 * 100 / 122 = 1106.56 and 2581.97, and the VAT is 243.44 and
                // 568.03.
                foreach (DettaglioProporzioneMargine item in elenco.OrderBy(a => a.Importo))
                {
                    if (n == countRecord - 1)
                    {
                        // Giving the last code 100 minus the rounded shares already assigned makes
                        // the percentages total exactly 100, even though each share is rounded to
                        // two decimals.
                        item.PercentualeSulTotale = 100 - totalePercentuale;
                    }
                    else
                    {
                        // Each share is taken on totVendite, the sum over all codes, and rounded
                        // half away from zero to two decimals.
                        item.PercentualeSulTotale = Math.Round(100 * item.Importo / totVendite, 2, MidpointRounding.AwayFromZero);
                        totalePercentuale = totalePercentuale + item.PercentualeSulTotale;
                    }
                    item.MargineProporzionato = Math.Round((item.PercentualeSulTotale * differenza / 100), 2, MidpointRounding.AwayFromZero);
                    // The proportioned margin is treated as VAT-inclusive: dividing by 100 +
                    // PercIva extracts the taxable base, and the VAT is then computed on that
                    // base, each step rounded to cents.
                    item.BaseImponibile = Math.Round((item.MargineProporzionato * 100 / (100 + item.PercIva)), 2, MidpointRounding.AwayFromZero);
                    item.IvaDebito = Math.Round((item.BaseImponibile * item.PercIva / 100), 2, MidpointRounding.AwayFromZero);

                    // Each row is inserted as soon as its amounts are computed, with one INSERT
                    // per VAT code.
                    this.ScriviIvaMargineGlobale(item, totAcquisti, anno, periodo);
                    n = n + 1;
                }

                // The result is the sum of per-code rounded VAT, which can differ by cents from
                // VAT computed on the whole margin. In this branch creditoMargine keeps the value
                // the caller passed in.
                return elenco.Sum(a => a.IvaDebito); 
            }
            else
            {
                // A margin of zero or less becomes the credit handed back by reference; for
                // example, sales of 5000 against net purchases of 5800 give -800.
                creditoMargine = differenza;
                this.CancellaIvaMargineGlobale(anno, periodo);
                return 0;
            }


        }

        public decimal GetTotaleVenditeMargineGlobale(DataParameters pars)

        {          
            StringBuilder select = new StringBuilder();
            select.Append(@"SELECT sum(ImportoTotale * c.SegnoIVA) AS IMPORTO 
							FROM COGRegistrazioniMargineGlobale R
							INNER JOIN COGPrimeNoteTeste T on t.IdPrimaNota = R.IdDoc
                            INNER JOIN COGCausaliContabili C on T.CodCausale = C.CodCausale
                         WHERE ISNULL(CodIvaScorporo, '') <> '' AND r.TipoDocumento = 21
                            AND R.DataRegistrazione BETWEEN @dataInizio AND @dataFine");

            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), pars);

        }

        /// <summary>
        /// Signed CostoAcquistoBeneEsportato of prime note headers flagged EscludiRegIvaMargine, by
        /// DataRegistrazione in the range; GetIvaMargineGlobalePeriodo subtracts it from the
        /// purchases.
        /// </summary>
        public decimal GetTotaleEsportazioniMargineGlobale(DataParameters pars)
        {
            StringBuilder select = new StringBuilder();
            select.Append(@"SELECT sum(CostoAcquistoBeneEsportato* c.SegnoIVA)
                            FROM COGPrimeNoteTeste T
                            INNER JOIN COGCausaliContabili C on T.CodCausale = C.CodCausale
                            WHERE DataRegistrazione BETWEEN @dataInizio AND @dataFine
                                AND EscludiRegIvaMargine = 1");

            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), pars);
        }

        /// <summary>
        /// Signed total of global-margin registrations with an empty CodIvaScorporo, filtered
        /// otherwise like the sales total.
        /// </summary>
        public decimal GetTotaleAcquistiMargineGlobale(DataParameters pars)
        {
            StringBuilder select = new StringBuilder();
            select.Clear();
            select.Append(@"SELECT sum(ImportoTotale * c.SegnoIVA) AS IMPORTO 
							FROM COGRegistrazioniMargineGlobale R
							INNER JOIN COGPrimeNoteTeste T on t.IdPrimaNota = R.IdDoc
                            INNER JOIN COGCausaliContabili C on T.CodCausale = C.CodCausale
                            WHERE ISNULL(CodIvaScorporo, '') = '' AND R.TipoDocumento = 21
                                AND R.DataRegistrazione BETWEEN @dataInizio AND @dataFine");
            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), pars);
        }

        public decimal GetCreditoMarginePrecedente(DataParameters pars, short periodo)
        {
            DataTable dtAppoggio = new DataTable();
            StringBuilder select = new StringBuilder();
            if(periodo == 1)
            {            
                select.Append(@"SELECT CreditoMargineBeniUsati AS CreditoMargine FROM COGParametriIva
                             WHERE Anno = @anno");
            }
            else
            {
                select.Append(@"SELECT CreditoMargine FROM COGIvaLiquidazioni
                            WHERE Anno = @annoPrec AND Periodo = @periodoPrec");
            }
            DataDBFactory.DBCreate().ExecuteRead(dtAppoggio, select.ToString(), pars);

            if(dtAppoggio != null && dtAppoggio.Rows.Count != 0)
            {
                return DataTableHelper.GetField<decimal>(dtAppoggio.Rows[0], "CreditoMargine");
            }

            return 0;
        }

        /// <summary>
        /// Removes every COGIvaMargineGlobale row of that year and period, whatever its
        /// CodIvaScorporo.
        /// </summary>
        private void CancellaIvaMargineGlobale(short anno, short periodo)
        {
            StringBuilder query = new StringBuilder();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@anno", DataType.Int, anno));
            pars.Add(new DataParameter("@periodo", DataType.Int, periodo));

            query.Append("DELETE FROM COGIvaMargineGlobale WHERE Anno = @anno AND Periodo = @periodo");
            DataDBFactory.DBCreate().ExecuteCommand(query.ToString(), pars);

        }

        /// <summary>
        /// Stores one VAT code's share: CoeffRiparto gets the percentage, TotVendite the taxable
        /// base and IvaVendite the VAT. TotAcquisti repeats the period's whole purchase total on
        /// every row.
        /// </summary>
        private void ScriviIvaMargineGlobale(DettaglioProporzioneMargine dettaglio, decimal totaleAcquisti, short anno, short periodo)
        {
            StringBuilder query = new StringBuilder();
            DataParameters dataPars = new DataParameters();
            dataPars.Add(new DataParameter("@anno", DataType.Int, anno));
            dataPars.Add(new DataParameter("@periodo", DataType.Int, periodo));
            dataPars.Add(new DataParameter("@codIva", DataType.String, dettaglio.CodIva));
            dataPars.Add(new DataParameter("@totAcquisti", DataType.Decimal, totaleAcquisti));
            dataPars.Add(new DataParameter("@CoeffRiparto", DataType.Decimal, dettaglio.PercentualeSulTotale));
            dataPars.Add(new DataParameter("@totVendite", DataType.Decimal, dettaglio.BaseImponibile));
            dataPars.Add(new DataParameter("@ivaVendite", DataType.Decimal, dettaglio.IvaDebito));
           

            query.Clear();
            query.Append(@"INSERT INTO COGIvaMargineGlobale (Anno,Periodo,CodIvaScorporo,TotAcquisti,CoeffRiparto,TotVendite,IvaVendite)
                            VALUES (@anno, @periodo, @codIva, @totAcquisti, @coeffRiparto, @totVendite, @ivaVendite)");


            DataDBFactory.DBCreate().ExecuteCommand(query.ToString(), dataPars);


        }



        /// <summary>
        /// Returns the VAT of suspended documents paid in the range for one register; for
        /// purchases, the non-deductible part of those payments is taken off. Example: 1000 of
        /// suspended VAT, 100 from payments linking other entries and 20 from self-linked ones give
        /// 1000 - 120 = 880. A zero total skips the two non-deductible queries.
        /// </summary>
        public decimal GetIvaInSospensione(DateTime dataInizioAnalisi, DateTime dataFineAnalisi, TipoRegistro tipoRegistro, string codAttivita)
        {
            decimal ivaInSospensione = 0;
            decimal ivaIndetraibile = 0;

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@tipoRegistro", DataType.Int, tipoRegistro));
            pars.Add(new DataParameter("@dataInizio", DataType.Date, dataInizioAnalisi));
            pars.Add(new DataParameter("@dataFine", DataType.Date, dataFineAnalisi));
            pars.Add(new DataParameter("@codAttivita", DataType.String, codAttivita));


            // GetSqlInSospensione without print columns yields one signed sum.
            ivaInSospensione = DataDBFactory.DBCreate().ExecuteScalar<decimal>(this.GetSqlInSospensione(tipoRegistro, false).ToString(), pars);

            if (ivaInSospensione != 0 && tipoRegistro == TipoRegistro.Acquisti)
            {
                ivaIndetraibile = this.GetIvaIndetraibile(dataInizioAnalisi, dataFineAnalisi, codAttivita) + this.GetIvaIndetraibileCruscotto(dataInizioAnalisi, dataFineAnalisi, codAttivita);
            }

            return ivaInSospensione - ivaIndetraibile;


        }

        /// <summary>
        /// Finds payment references in COGPrimeNoteRiferimenti dated in the range whose linked
        /// entry (TestaLink) belongs to the register. References whose own causal has SegnoIva -1
        /// and TipoRegIva 1 or 2 are excluded. Amounts come from the reference and take the sign of
        /// the linked entry's causal.
        /// </summary>
        protected virtual StringBuilder GetSqlInSospensione(TipoRegistro tipoRegistro, bool daStampa)
        {
            StringBuilder sqlInSospeso = new StringBuilder();


            if (!daStampa)
            {
                sqlInSospeso.Append("SELECT ISNULL(SUM(C1.SegnoIva * (ISNULL(ImpostaVB,0))),0) AS TotImposta ");
            }
            else
            {
                // Print rows have TipoDettaglio 4, and the linked entry's non-deductible total is
                // spread by the taxable part paid over its TotImponibileVB. Example: a payment of
                // 610 with VAT 110 on an entry with TotImponibileVB 1000 and IndetraibileVB 40
                // gives a taxable part of 500, non-deductible 40 * 500 / 1000 = 20 and deductible
                // 110 - 20 = 90.
                sqlInSospeso.Append("SELECT TestaLink.IdAnagrafica, TestaLink.IdPrimaNota, TestaLink.TipoRegIva, TipoDettaglio = 4, COGPrimeNoteRiferimenti.DataIva, TestaLink.DataRegistrazione, \r\n                             Imponibile = CASE WHEN COGPrimeNoteRiferimenti.ImportoPagatoVB = 0 THEN 0 \r\n\t\t\t                ELSE  ((COGPrimeNoteRiferimenti.ImportoPagatoVB - ISNULL(COGPrimeNoteRiferimenti.ImpostaVB, 0))* C1.SegnoIva) END, \r\n                            ISNULL(COGPrimeNoteRiferimenti.ImpostaVB, 0) * C1.SegnoIva AS Imposta,                           \r\n                            ((SELECT SUM(COGPrimeNoteRIva.IndetraibileVB)  FROM  COGPrimeNoteRIva WHERE COGPrimeNoteRIva.IdPrimaNota = TestaLink.IdPrimaNota)  * C1.SegnoIva) * (COGPrimeNoteRiferimenti.ImportoPagatoVB - ISNULL(COGPrimeNoteRiferimenti.ImpostaVB, 0))/testalink.TotImponibileVB AS Indetraibile,                           \t\t\t\t\t\t\t\t\t\t\t\t\t\t\r\n                            ((ISNULL(COGPrimeNoteRiferimenti.ImpostaVB, 0) * C1.SegnoIva)\r\n\t\t\t\t\t\t\t - (((SELECT SUM(COGPrimeNoteRIva.IndetraibileVB)  FROM  COGPrimeNoteRIva WHERE COGPrimeNoteRIva.IdPrimaNota = TestaLink.IdPrimaNota)   * C1.SegnoIva) * (COGPrimeNoteRiferimenti.ImportoPagatoVB - ISNULL(COGPrimeNoteRiferimenti.ImpostaVB, 0))/testalink.TotImponibileVB)) AS Detraibile,\r\n                            COGPrimeNoteRiferimenti.ImportoPagatoVB  * C1.SegnoIva  AS Totale,\r\n                            TestaLink.NumeroDocumento, TestaLink.DataDocumento,\r\n                            TestaLink.Riferimento, TestaLink.SezionaleIva, 0, 0 ");

            }

            sqlInSospeso.Append("");
            sqlInSospeso.Append("FROM COGPrimeNoteRiferimenti ");
            sqlInSospeso.Append("INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteTeste.IdPrimaNota = COGPrimeNoteRiferimenti.IdPrimaNota ");
            sqlInSospeso.Append("INNER JOIN COGCausaliContabili ON COGCausaliContabili.CodCausale = COGPrimeNoteTeste.CodCausale ");
            sqlInSospeso.Append("INNER JOIN COGPrimeNoteTeste As TestaLink ON TestaLink.IdPrimaNota = COGPrimeNoteRiferimenti.IdLinkPrimaNota ");
            sqlInSospeso.Append("INNER JOIN COGCausaliContabili as C1 ON C1.CodCausale = TestaLink.CodCausale ");
            // Numbering is looked up by the linked entry's register, sezionale and year of
            // DataRegistrazione. It is a LEFT JOIN, so unmatched references remain until a
            // condition on COGNumerazioniIva rejects NULLs.
            sqlInSospeso.Append("LEFT JOIN COGNumerazioniIva ON TestaLink.TipoRegIva = COGNumerazioniIva.TiporegIva AND TestaLink.SezionaleIva = COGNumerazioniIva.SezionaleIva ");
            sqlInSospeso.Append("AND COGNumerazioniIva.Anno = YEAR(TestaLink.DataRegistrazione) ");

            sqlInSospeso.Append("WHERE (COGPrimeNoteRiferimenti.DataIva BETWEEN @dataInizio AND @dataFine ");
            if (tipoRegistro == TipoRegistro.Vendite)
            {
                // For sales, only references to non-split-payment numbering count, and this
                // condition also drops references with no numbering row.
                sqlInSospeso.Append("AND COGNumerazioniIva.SplitPayment = 0 ");
            }

            sqlInSospeso.Append("AND TestaLink.TipoRegIva = @tipoRegistro) AND NOT (COGCausaliContabili.SegnoIva = -1 ");
            sqlInSospeso.Append("AND (COGCausaliContabili.TipoRegIva = 1 OR COGCausaliContabili.TipoRegIva = 2))");
            // Same activity filter as the period query: an empty code passes all rows.
            sqlInSospeso.Append("AND (ISNULL(@CodAttivita, '') ='' OR (ISNULL(@CodAttivita,'') <>'' AND COGNumerazioniIva.CodAttivita = @CodAttivita))");



            return sqlInSospeso;
        }

        /// <summary>
        /// Margin-scheme VAT due in the range: VAT of COGRegistroIvaAlMargine rows with
        /// TipoOperazione 3 minus rows with TipoOperazione 4, by DataRegistrazione (e.g. 500 - 120
        /// = 380). Without the IvaMargine module it returns 0 without a query.
        /// </summary>
        public decimal GetIvaAlMargineDebito(DateTime dataInizioAnalisi, DateTime dataFineAnalisi)
        {
            if (!LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine))
            {
                return 0;
            }

            DataParameters parList = new DataParameters();
            parList.Add(new DataParameter("@dataInizioAnalisi", DataType.Date, dataInizioAnalisi));
            parList.Add(new DataParameter("@dataFineAnalisi", DataType.Date, dataFineAnalisi));

            StringBuilder select = new StringBuilder();
            select.Clear();
            select.Append("SELECT SUM(ISNULL(ImpostaVB,0)) IvaVendite FROM COGRegistroIvaAlMargine WHERE(TipoOperazione = 3 AND DataRegistrazione BETWEEN @dataInizioAnalisi AND @dataFineAnalisi)");    
            decimal ivaVendite = DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), parList);

            select.Clear();
            select.Append("SELECT SUM(ISNULL(ImpostaVB,0)) IvaNoteCredito FROM COGRegistroIvaAlMargine WHERE (TipoOperazione = 4 AND DataRegistrazione BETWEEN @dataInizioAnalisi AND @dataFineAnalisi)");          
            decimal ivaNoteCredito = DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), parList);

            return ivaVendite - ivaNoteCredito;


        }

        public StringBuilder GetSqlIvaAlMargineNoteCredito(DateTime dataInizioAnalisi, DateTime dataFineAnalisi)
        {
            StringBuilder query = new StringBuilder();
            query.Clear();
            query.Append(@"select T.IdAnagrafica,T.IdDoc as IdPrimaNota,2 as TipoRegIva, 5 as TipoDettaglio,T.DataIva, T.DataRegistrazione, 
                        IM.ImponibileVB * -1, IM.ImpostaVB * -1, 
                        0 as indetraibile, IM.ImpostaVB * -1 as Detraibile, (IM.ImponibileVB + IM.ImpostaVB) * -1 as Totale, T.NumeroDocumento, T.DataDocumento, 
                        T.Riferimento, T.SezionaleIva, 0, 0 
                        from COGRegistroIvaAlMargine IM
                        Inner join ATTDocTeste T ON IM.IdDoc = T.IdDoc
                        WHere IM.TipoOperazione = 4 AND T.DataRegistrazione BETWEEN @dataInizio AND @dataFine");
            return query;
        }

        /// <summary>
        /// Sales counterpart of the credit-note query, with TipoOperazione 3 and positive amounts.
        /// The column layout is the same, and the range again comes from the caller's parameters.
        /// </summary>
        public StringBuilder GetSqlIvaAlMargineVendite(DateTime dataInizioAnalisi, DateTime dataFineAnalisi)
        {
            StringBuilder query = new StringBuilder();        
            query.Clear();
            query.Append(@"select T.IdAnagrafica,T.IdDoc as IdPrimaNota,2 as TipoRegIva, 5 as TipoDettaglio,T.DataIva, T.DataRegistrazione, 
                    IM.ImponibileVB, IM.ImpostaVB, 
                    0 as indetraibile, IM.ImpostaVB as Detraibile, (IM.ImponibileVB + IM.ImpostaVB) as Totale, T.NumeroDocumento, T.DataDocumento, 
                    T.Riferimento, T.SezionaleIva, 0, 0 
                    from COGRegistroIvaAlMargine IM
                    Inner join ATTDocTeste T ON IM.IdDoc = T.IdDoc 
                    WHere IM.TipoOperazione = 3 AND T.DataRegistrazione BETWEEN @dataInizio AND @dataFine");


            return query;
        }

        /// <summary>
        /// Non-deductible VAT of purchase references that link an entry to itself. Each line's
        /// IndetraibileVB is scaled by the reference VAT over the linked entry's TotImpostaVB,
        /// rounded to 6 decimals. Example: IndetraibileVB 50, reference VAT 110 and TotImpostaVB
        /// 220 give 50.000000, then 50 * 50 / 100 = 25. Unlike GetIvaIndetraibile, no SegnoIva is
        /// applied.
        /// </summary>
        private decimal GetIvaIndetraibileCruscotto(DateTime dataInizioAnalisi, DateTime dataFineAnalisi, string codAttivita)
        {

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@dataInizio", DataType.Date, dataInizioAnalisi));
            pars.Add(new DataParameter("@dataFine", DataType.Date, dataFineAnalisi));
            pars.Add(new DataParameter("@tipoRegistro", DataType.Int, TipoRegistro.Acquisti));
            pars.Add(new DataParameter("@CodAttivita", DataType.String, codAttivita));


            StringBuilder sqlIndetraibile = new StringBuilder();

            sqlIndetraibile.Append("SELECT ISNULL(SUM(Round(COGPrimeNoteRIva.IndetraibileVB * Round(COGPrimeNoteRiferimenti.ImpostaVB * 100 /TestaLink.TotImpostaVB, 6) / 100, 6)),0) AS IndetraibileChiuso ");

            sqlIndetraibile.Append("FROM COGPrimeNoteRiferimenti ");
            sqlIndetraibile.Append("INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteTeste.IdPrimaNota = COGPrimeNoteRiferimenti.IdPrimaNota ");
            sqlIndetraibile.Append("INNER JOIN COGCausaliContabili ON COGCausaliContabili.CodCausale = COGPrimeNoteTeste.CodCausale ");


            sqlIndetraibile.Append("INNER JOIN COGPrimeNoteTeste As TestaLink ON TestaLink.IdPrimaNota = COGPrimeNoteRiferimenti.IdLinkPrimaNota ");
            sqlIndetraibile.Append("INNER JOIN COGCausaliContabili as C1 ON C1.CodCausale = TestaLink.CodCausale ");
            sqlIndetraibile.Append("INNER JOIN COGPrimeNoteRIva ON (COGPrimeNoteRIva.IdPrimaNota = TestaLink.IdPrimaNota) ");

            // With an activity, numbering is joined on the paying entry's register, sezionale and
            // year of DataRegistrazione, and the WHERE then requires its CodAttivita.
            if (!string.IsNullOrEmpty(codAttivita))
            {
                sqlIndetraibile.Append(" LEFT JOIN COGNumerazioniIva ON COGNumerazioniIva.TiporegIva = COGPrimeNoteTeste.TipoRegIva AND COGNumerazioniIva.SezionaleIva = COGPrimeNoteTeste.SezionaleIva ");
                sqlIndetraibile.Append(" AND COGNumerazioniIva.Anno = YEAR(COGPrimeNoteTeste.DataRegistrazione) ");
            }

            sqlIndetraibile.Append("WHERE ((COGPrimeNoteRiferimenti.DataIva BETWEEN @dataInizio AND @dataFine ");
            sqlIndetraibile.Append("AND TestaLink.TipoRegIva = @tipoRegistro) AND COGPrimeNoteRIva.IndetraibileVB <> 0) ");
            // Only self-linked references count here; GetIvaIndetraibile takes the others, so the
            // two sums do not overlap.
            sqlIndetraibile.Append("AND COGPrimeNoteRiferimenti.IdPrimaNota = COGPrimeNoteRiferimenti.IdLinkPrimaNota ");

            if (!string.IsNullOrEmpty(codAttivita))
            {
                sqlIndetraibile.Append("AND (ISNULL(@CodAttivita, '')='' OR (ISNULL(@CodAttivita,'')<>'' AND COGNumerazioniIva.CodAttivita = @CodAttivita)) ");
            }

            sqlIndetraibile.Append("AND NOT ((COGCausaliContabili.SegnoIva = -1) AND (COGCausaliContabili.TipoRegIva = 1 OR COGCausaliContabili.TipoRegIva = 2)) ");

            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(sqlIndetraibile.ToString(), pars);

        }

        /// <summary>
        /// Non-deductible VAT of purchase references between different entries. Each line's
        /// IndetraibileVB is scaled by ImportoPagatoVB over the linked entry's TotDocumentoVB and
        /// signed by its causal. Example: IndetraibileVB 40, payment 610 and TotDocumentoVB 1220
        /// give 50.000000, then 40 * 50 / 100 = 20.
        /// </summary>
        private decimal GetIvaIndetraibile(DateTime dataInizioAnalisi, DateTime dataFineAnalisi, string codAttivita)
        {

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@tipoRegistro", DataType.Int, TipoRegistro.Acquisti));
            pars.Add(new DataParameter("@dataInizio", DataType.Date, dataInizioAnalisi));
            pars.Add(new DataParameter("@dataFine", DataType.Date, dataFineAnalisi));
            pars.Add(new DataParameter("@CodAttivita", DataType.String, codAttivita));


            StringBuilder sqlIndetraibile = new StringBuilder();

            sqlIndetraibile.Append("SELECT ISNULL(SUM(C1.SegnoIva * Round(COGPrimeNoteRIva.IndetraibileVB * Round(COGPrimeNoteRiferimenti.ImportoPagatoVB * 100 /TestaLink.TotDocumentoVB, 6) / 100, 6)),0) AS IndetraibileChiuso ");

            sqlIndetraibile.Append("FROM COGPrimeNoteRiferimenti ");
            sqlIndetraibile.Append("INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteTeste.IdPrimaNota = COGPrimeNoteRiferimenti.IdPrimaNota ");
            sqlIndetraibile.Append("INNER JOIN COGCausaliContabili ON COGCausaliContabili.CodCausale = COGPrimeNoteTeste.CodCausale ");


            sqlIndetraibile.Append("INNER JOIN COGPrimeNoteTeste As TestaLink ON TestaLink.IdPrimaNota = COGPrimeNoteRiferimenti.IdLinkPrimaNota ");
            sqlIndetraibile.Append("INNER JOIN COGCausaliContabili as C1 ON C1.CodCausale = TestaLink.CodCausale ");
            sqlIndetraibile.Append("INNER JOIN COGPrimeNoteRIva ON (COGPrimeNoteRIva.IdPrimaNota = TestaLink.IdPrimaNota) ");

            if (!string.IsNullOrEmpty(codAttivita))
            {
                sqlIndetraibile.Append(" LEFT JOIN COGNumerazioniIva ON COGNumerazioniIva.TiporegIva = COGPrimeNoteTeste.TipoRegIva AND COGNumerazioniIva.SezionaleIva = COGPrimeNoteTeste.SezionaleIva ");
                sqlIndetraibile.Append(" AND COGNumerazioniIva.Anno = YEAR(COGPrimeNoteTeste.DataRegistrazione) ");
            }

            sqlIndetraibile.Append("WHERE ((COGPrimeNoteRiferimenti.DataIva BETWEEN @dataInizio AND @dataFine ");
            sqlIndetraibile.Append("AND TestaLink.TipoRegIva = @tipoRegistro) AND COGPrimeNoteRIva.IndetraibileVB <> 0) ");
            sqlIndetraibile.Append("AND COGPrimeNoteRiferimenti.IdPrimaNota <> COGPrimeNoteRiferimenti.IdLinkPrimaNota ");
            // References with no VAT are skipped.
            sqlIndetraibile.Append("AND COGPrimeNoteRiferimenti.ImpostaVB <> 0 ");

            if (!string.IsNullOrEmpty(codAttivita))
            {
                sqlIndetraibile.Append("AND (ISNULL(@CodAttivita, '')='' OR (ISNULL(@CodAttivita,'')<>'' AND COGNumerazioniIva.CodAttivita = @CodAttivita)) ");
            }

            sqlIndetraibile.Append("AND NOT ((COGCausaliContabili.SegnoIva = -1) AND (COGCausaliContabili.TipoRegIva = 1 OR COGCausaliContabili.TipoRegIva = 2)) ");

            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(sqlIndetraibile.ToString(), pars);

        }

        

        /// <summary>
        /// Sums TotImpostaVB of ATTDocTeste documents with TipoDocumento 3, SegueFattura 1 and
        /// StatoChiusura 0. It covers documents registered from the start of anno to day 20 of
        /// month 12, the same end day as the Acconto range.
        /// </summary>
        public virtual decimal GetDDTEmessiNonFatturati(short anno, string codAttivita)
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@dataInizio", DataType.Date, Common.DateUtility.PrimoGiornoMese(1, anno)));
            pars.Add(new DataParameter("@dataFine", DataType.Date, new DateTime(anno, 12, 20)));
            pars.Add(new DataParameter("@CodAttivita", DataType.String, codAttivita));

            StringBuilder select = new StringBuilder();
            select.Append("SELECT ISNULL(SUM(ATTDocTeste.TotImpostaVB),0) as TotImpostaVB ");
            select.Append("FROM ATTDocTeste ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                // With an activity, documents join numbering of TipoRegIva 2 by sezionale and the
                // year of DataCompetenza.
                select.Append("INNER JOIN COGNumerazioniIva ON COGNumerazioniIva.TiporegIva = 2");
                select.Append("AND ATTDocTeste.SezionaleIva = COGNumerazioniIva.SezionaleIva ");
                select.Append("AND COGNumerazioniIva.Anno = YEAR(ATTDocTeste.DataCompetenza) ");
            }
            select.Append("WHERE ATTDocTeste.TipoDocumento = 3 AND ATTDocTeste.SegueFattura = 1 AND ATTDocTeste.StatoChiusura = 0 ");
            select.Append("AND ATTDocTeste.DataRegistrazione BETWEEN @dataInizio AND @dataFine ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                select.Append("AND CodAttivita = @codAttivita ");
            }

            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(select.ToString(), pars);
        }

        /// <summary>
        /// Builds the base for the VAT advance from the previous year's settlements, choosing the
        /// query by whether this year and last year are quarterly. The result is 0 when last year's
        /// parameters are invalid or the base is not positive. Otherwise CalcolaImposta of the base
        /// currency is applied to the base with 88.
        /// </summary>
        public decimal GetImportoAcconto(bool trimestrale, short anno, string codAttivita)
        {
            decimal baseAcconto = 0;

            short annoPrecedente = (short)(anno - 1);

            bool trimestraleAnnoPrecendete = false;

            ParametriIva parIva = AlbeTorCommon.GetParametriIva(AlbeTor, annoPrecedente);

            if (parIva.IsValid)
            {
                trimestraleAnnoPrecendete = parIva.IvaTrimestrale;
            }
            else { return 0; }


            StringBuilder select = new StringBuilder();

            // Same periodicity: periods 12 and 13 are summed, with period 13 counted only when
            // positive; e.g. 1000 and -200 give 1000, while 1000 and 300 give 1300.
            if (trimestrale == trimestraleAnnoPrecendete)
            {
                select.Append("SELECT ISNULL(SUM(CASE periodo WHEN 13 THEN CASE WHEN (Liquidazione > 0) THEN Liquidazione ELSE 0 END ELSE Liquidazione END),0) AS BaseAcconto ");
                if (string.IsNullOrEmpty(codAttivita))
                {
                    select.Append("FROM COGIvaLiquidazioni ");
                }
                else
                {
                    select.Append("FROM COGIvaLiquidazioniAttivita ");
                }
                select.Append("WHERE (Periodo = 12 OR Periodo = 13) AND Anno = @Anno ");
                if (!string.IsNullOrEmpty(codAttivita))
                {
                    select.Append(" AND CodAttivita = @CodAttivita ");
                }
            }
            else if (!trimestrale && trimestraleAnnoPrecendete)
            {
                // Monthly now after a quarterly year: the single period 14 liquidation is read,
                // and it is divided by three further down.
                select.Append("SELECT ISNULL(Liquidazione,0) AS BaseAcconto ");
                if (string.IsNullOrEmpty(codAttivita))
                {
                    select.Append("FROM COGIvaLiquidazioni ");
                }
                else
                {
                    select.Append("FROM COGIvaLiquidazioniAttivita ");
                }
                select.Append("WHERE Periodo = 14 AND Anno = @Anno ");
                if (!string.IsNullOrEmpty(codAttivita))
                {
                    select.Append(" AND CodAttivita = @CodAttivita ");
                }
            }
            else
            {
                // Quarterly now after a monthly year: periods 10, 11 and 12 are added, e.g. 300 +
                // 400 + 500 = 1200.
                select.Append("SELECT ISNULL(SUM(Liquidazione),0) AS BaseAcconto ");
                if (string.IsNullOrEmpty(codAttivita))
                {
                    select.Append("FROM COGIvaLiquidazioni ");
                }
                else
                {
                    select.Append("FROM COGIvaLiquidazioniAttivita ");
                }
                select.Append("WHERE (Periodo = 10 OR Periodo = 11 OR Periodo = 12) AND Anno = @Anno ");
                if (!string.IsNullOrEmpty(codAttivita))
                {
                    select.Append(" AND CodAttivita = @CodAttivita ");
                }
            }

            DataParameters pars = new DataParameters();
            // @Anno is the previous year in every branch.
            pars.Add(new DataParameter("@Anno", DataType.Int, annoPrecedente));
            pars.Add(new DataParameter("@CodAttivita", DataType.String, codAttivita));

            // The nullable read plus ?? turns NULL, and the missing row possible for the period 14
            // query, into 0.
            baseAcconto = DataDBFactory.DBCreate().ExecuteScalar<decimal?>(select.ToString(), pars) ?? 0m;

            if (baseAcconto <= 0) return 0;

            mValutaBase = AlbeTorCommon.GetValuta(AlbeTor);
            if (!trimestrale && trimestraleAnnoPrecendete)
            {
                // A quarterly figure becomes a monthly one by dividing by three and rounding in
                // the base currency, e.g. 1200 becomes 400.
                baseAcconto = mValutaBase.Arrotonda(baseAcconto / 3);
            }

            return mValutaBase.CalcolaImposta(baseAcconto, 88m);

        }

        /// <summary>
        /// Same as InizializzaCreditoPrecedente with the year credit discarded.
        /// </summary>
        public void InizializzaCreditoPeriodoPrecedente(ref decimal creditoPeriodoPrecedente, short periodo, bool trimestrale, bool isValidPrecedente, decimal ivaLiqArrPrecedente, decimal importoRimborsoPrecedente, decimal importoCompensatoPrecedente, bool versatoPrecedente)
        {
            decimal crPrec = 0; ;
            this.InizializzaCreditoPrecedente(ref creditoPeriodoPrecedente, ref crPrec, periodo, trimestrale, isValidPrecedente, ivaLiqArrPrecedente, importoRimborsoPrecedente, importoCompensatoPrecedente, versatoPrecedente);
        }

        /// <summary>
        /// The previous result is liquidated VAT + refund + offset, counted only when
        /// isValidPrecedente. If negative, its absolute value goes to creditoAnnoPrecedente, and
        /// creditoPeriodoPrecedente keeps the negative value except in month 1 or the first
        /// quarter, where it becomes 0. If zero or positive, the year credit is 0 and the period
        /// value is kept unless versatoPrecedente was set.
        /// </summary>
        public void InizializzaCreditoPrecedente(ref decimal creditoPeriodoPrecedente, ref decimal creditoAnnoPrecedente, short periodo, bool trimestrale, bool isValidPrecedente, decimal ivaLiqArrPrecedente, decimal importoRimborsoPrecedente, decimal importoCompensatoPrecedente, bool versatoPrecedente)
        {

            decimal impostaPrecedente = 0m;
            decimal importoCrPrec = 0m;
            bool versatoPer88Prec = false;
            if (isValidPrecedente)
            {
                // Example: -500 + 100 + 50 = -350 gives a year credit of 350 and a period value of
                // -350, or 0 in month 1.
                impostaPrecedente = ivaLiqArrPrecedente + importoRimborsoPrecedente + importoCompensatoPrecedente;
                versatoPer88Prec = versatoPrecedente;
            }

            if (impostaPrecedente < 0)
            {
                importoCrPrec = -impostaPrecedente;
                // In the first period of a year the negative amount is dropped from the period
                // value and remains only in the year credit.
                if (periodo == GENNAIO || (trimestrale && periodo == PRIMO_TRIMESTRE))
                {
                    impostaPrecedente = 0;
                }
            }
            else
            {
                importoCrPrec = 0;
                // An amount already paid in the previous period is not carried forward.
                if (versatoPer88Prec)
                {
                    impostaPrecedente = 0;
                }
            }

            creditoPeriodoPrecedente = impostaPrecedente;
            creditoAnnoPrecedente = importoCrPrec;

        }
    }
}
