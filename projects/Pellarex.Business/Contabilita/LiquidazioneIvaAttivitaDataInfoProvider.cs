/*
 * Builds the VAT settlement rows for each business activity in a given year and period, either
 * keeping stored rows or recalculating them. CreateEDIArray reads the request parameters into
 * fields, loads the activities configured for the year and the stored rows from
 * COGViewLiquidazioneIvaAttivita, and picks a path for each activity based on the calculation
 * mode. On recalculation, CalcolaLiquidazioneAttivita fills sales, purchase, pro rata and
 * settlement amounts through LiquidazioneIvaDataLayer. For advance settlements,
 * CalcolaLiquidazioneAcconto then overlays advance figures. The calculation methods depend on the
 * fields set at the start of CreateEDIArray, so they cannot run before it. CreateEDI is separate
 * and only reads one stored row.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Contabilita
{
    public class LiquidazioneIvaAttivitaDataInfoProvider : EntityDataInfoProviderBase
    {
        private const short GENNAIO = 1;
        private const short DICEMBRE = 12;
        private const short TERZO_TRIMESTRE = 9;

        private short mAnno;
        private short mPeriodo;
        private Pellarex.Common.LiquidazioneIva mLiqPrecedente;
        /// <summary>
        /// Collects the rows that CreateEDIArray returns. That method appends to it and never
        /// clears it.
        /// </summary>
        private List<LiquidazioneIvaAttivita> mLiquidazioneAttivita = new List<LiquidazioneIvaAttivita>();
        private Pellarex.Enum.TipoLiquidazioneIva mTipoLiquidazione;
        private Pellarex.Enum.TipoCalcoloLiquidazione mTipoCalcolo;
        private Pellarex.Common.Valuta mValutaBase;
        /// <summary>
        /// Created in CreateEDIArray. Every calculation method reads its amounts through this data
        /// layer.
        /// </summary>
        private LiquidazioneIvaDataLayer mLiquidazioneIvaDAL;

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(LiquidazioneIvaAttivita);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Reads one stored activity row straight from COGIvaLiquidazioniAttivita, with no
        /// calculation. this.Parameters must supply anno, periodo and codAttivita.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.Append("SELECT * FROM COGIvaLiquidazioniAttivita WHERE Anno = @anno AND Periodo = @periodo AND CodAttivita = @codAttivita");

            return DataDBFactory.DBCreate().ExecuteRead<LiquidazioneIvaAttivita>(sqlCommand.ToString(), this.Parameters);
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            // Must run first, because mAnno, mPeriodo, mTipoLiquidazione and mTipoCalcolo drive
            // every query and branch below.
            this.LeggiValoriDaParameters();
            this.mValutaBase = AlbeTorCommon.GetValuta(this.AlbeTor);
            ParametriIva parametriIva = AlbeTorCommon.GetParametriIva(base.AlbeTor, mAnno);
            this.mLiquidazioneIvaDAL = this.CreateDataLayer<LiquidazioneIvaDataLayer>("LiquidazioneIvaDataLayer");
            // Stays false, meaning non-quarterly handling, when the year's VAT parameters are not
            // valid.
            bool ivaTrimestrale = false;
            if (parametriIva.IsValid)
            {
                ivaTrimestrale = parametriIva.IvaTrimestrale;
            }
            List<LiquidazioneIvaAttivita> elenco = this.GetAttivita();
            // When no activity is configured for the year, the result is empty, even if stored
            // rows exist.
            if (elenco.Count == 0)
            {                
                return new List<LiquidazioneIvaAttivita>().ToArray();               
            }
            List<LiquidazioneIvaAttivita> eDIRateAttuali;
            List<LiquidazioneIvaAttivita> eDIRatePrecedenti;
            LiquidazioneIvaAttivita liquidazioneAttuale = new LiquidazioneIvaAttivita();
            LiquidazioneIvaAttivita liquidazionePrecedente = new LiquidazioneIvaAttivita();
            // Stored rows for the requested year and period. Each activity is matched to its row
            // by CodAttivita through FirstOrDefault, so only the first match counts.
            eDIRateAttuali = CreaEDILiquidazioni(this.mAnno, this.mPeriodo);
            eDIRatePrecedenti = CreaEDILiquidazioni(this.mAnno, this.mPeriodo);

            foreach (LiquidazioneIvaAttivita rigaAttivita in elenco)
            {
                liquidazioneAttuale = (from a in eDIRateAttuali
                                   where a.CodAttivita == rigaAttivita.CodAttivita
                                   select a).FirstOrDefault();

                liquidazionePrecedente = (from a in eDIRatePrecedenti
                                      where a.CodAttivita == rigaAttivita.CodAttivita
                                      select a).FirstOrDefault();

                // The && binds tighter than ||. Under Automatico, recalculation happens only if
                // the period has no stored row for this activity. Under SoloAutomatici it always
                // happens.
                if (liquidazioneAttuale == null && mTipoCalcolo == Pellarex.Enum.TipoCalcoloLiquidazione.Automatico ||
                        mTipoCalcolo == Pellarex.Enum.TipoCalcoloLiquidazione.SoloAutomatici)
                {
                    // Recalculation starts from new, empty objects for both the current and the
                    // previous row, so the stored values found above are not reused.
                    liquidazioneAttuale = new LiquidazioneIvaAttivita();
                    liquidazionePrecedente = new LiquidazioneIvaAttivita();
                    if (this.mPeriodo == DICEMBRE)
                    {
                        // December rows are linked to period 13, the same period
                        // CalcolaLiquidazioneAttivita reads the advance from.
                        liquidazioneAttuale.LinkAcconto = 13;
                    }
                    liquidazioneAttuale.Anno = mAnno;
                    liquidazioneAttuale.Periodo = mPeriodo;
                    liquidazioneAttuale.CodAttivita = rigaAttivita.CodAttivita;
                    liquidazioneAttuale.Descrizione = rigaAttivita.Descrizione;

                    // Order matters: CalcolaLiquidazioneAcconto reads IVAAcquisti, IVAProRata,
                    // IVAVendite, IVAVentilazione and IVACorrispettivi, which this call fills in.
                    this.CalcolaLiquidazioneAttivita(rigaAttivita.CodAttivita, ivaTrimestrale, liquidazioneAttuale, liquidazionePrecedente);
                    if (this.mTipoLiquidazione == Pellarex.Enum.TipoLiquidazioneIva.Acconto)
                    {
                        this.CalcolaLiquidazioneAcconto(liquidazioneAttuale, ivaTrimestrale, liquidazionePrecedente, rigaAttivita.CodAttivita);
                    }
                }
                // Null only when an activity has no stored row and the mode did not trigger
                // recalculation. Such activities are left out of the result.
                if (liquidazioneAttuale != null)
                    this.mLiquidazioneAttivita.Add(liquidazioneAttuale);
            }
            return this.mLiquidazioneAttivita.ToArray();
        }

        /// <summary>
        /// Overlays advance-payment figures on a row already filled by CalcolaLiquidazioneAttivita.
        /// It replaces that row's Liquidazione and the rounded settlement.
        /// </summary>
        private void CalcolaLiquidazioneAcconto(LiquidazioneIvaAttivita liquidazioneAttivita, bool ivaTrimestrale, LiquidazioneIvaAttivita liquidazionePrecedente, string codAttivita)
        {
            decimal riportoPeriodoPrecedente = 0;
            decimal importoAcconto = 0;
            decimal tributo = 0;

            liquidazioneAttivita.DDTEmessiNonFatturati = this.mLiquidazioneIvaDAL.GetDDTEmessiNonFatturati(this.mAnno, codAttivita);

            // The data layer sets the carry-over from the previous row's validity, rounded
            // settlement, refund, offset and paid amounts.
            this.mLiquidazioneIvaDAL.InizializzaCreditoPeriodoPrecedente(ref riportoPeriodoPrecedente, this.mPeriodo, ivaTrimestrale, liquidazionePrecedente.IsValid, liquidazionePrecedente.IVALiquidazioneArrotondata, liquidazionePrecedente.ImportoRimborso, liquidazionePrecedente.ImportoCompensato, liquidazionePrecedente.Versato);

            liquidazioneAttivita.RiportoPeriodoPrecedente = riportoPeriodoPrecedente;
            liquidazioneAttivita.RiportoPeriodoPrecedenteAnalitico = riportoPeriodoPrecedente;
            // The display fields hold the carry-over with its sign reversed.
            liquidazioneAttivita.RiportoPeriodoPrecedenteVisualizzato = -riportoPeriodoPrecedente;
            liquidazioneAttivita.RiportoPeriodoPrecedenteVisualizzatoAnalitico = -riportoPeriodoPrecedente;

            importoAcconto = this.mLiquidazioneIvaDAL.GetImportoAcconto(ivaTrimestrale, this.mAnno, codAttivita);

            liquidazioneAttivita.Acconto = importoAcconto;
            // Replaces the period's Liquidazione with the carry-over plus the advance amount
            // returned by the data layer.
            liquidazioneAttivita.Liquidazione = riportoPeriodoPrecedente + importoAcconto;
            // Example: carry-over -100, purchases 500, pro rata 50, sales 800, ventilation 0,
            // delivery notes 20 and receipts 30 give -100 - 450 + 800 + 0 + 20 + 30 = 300.
            // AccontoAnalitico is then 300, and any result of 0 or less is stored as 0.
            Decimal liquidazioneAnalitico = (riportoPeriodoPrecedente - (liquidazioneAttivita.IVAAcquisti - liquidazioneAttivita.IVAProRata))
                + liquidazioneAttivita.IVAVendite
                + liquidazioneAttivita.IVAVentilazione
                + liquidazioneAttivita.DDTEmessiNonFatturati + liquidazioneAttivita.IVACorrispettivi;

            liquidazioneAttivita.AccontoAnalitico = liquidazioneAnalitico <= 0 ? 0 : liquidazioneAnalitico;
            liquidazioneAttivita.LiquidazioneAnalitico = liquidazioneAnalitico;
            // tributo is never changed from 0, so both fields end up zero.
            liquidazioneAttivita.ImportoTributo = tributo;
            liquidazioneAttivita.IVALiquidazioneArrotondata = tributo;
            // Debt is the rounded sum of sales, receipts and ventilation VAT. Credit is the
            // rounded purchase VAT net of pro rata.
            liquidazioneAttivita.ImpostaDebitoAccontoAnalitico = this.mValutaBase.Arrotonda(liquidazioneAttivita.IVAVendite + liquidazioneAttivita.IVACorrispettivi + liquidazioneAttivita.IVAVentilazione);
            liquidazioneAttivita.ImpostaCreditoAccontoAnalitico = this.mValutaBase.Arrotonda(liquidazioneAttivita.IVAAcquisti - liquidazioneAttivita.IVAProRata);
        }

        /// <summary>
        /// Lists activity codes and descriptions for mAnno by joining the activity header table to
        /// its rows. CreateEDIArray processes each returned row once.
        /// </summary>
        private List<LiquidazioneIvaAttivita> GetAttivita()
        {
            StringBuilder sqlCommand = new StringBuilder();

            sqlCommand.Clear();
            sqlCommand.Append("SELECT COGParametriIvaAttivitaTeste.CodAttivita, COGParametriIvaAttivitaTeste.Descrizione FROM COGParametriIvaAttivitaTeste ");
            sqlCommand.Append("INNER JOIN COGParametriIvaAttivitaRighe ON COGParametriIvaAttivitaTeste.CodAttivita = COGParametriIvaAttivitaRighe.CodAttivita ");
            sqlCommand.Append("WHERE Anno = @anno");

            return DataDBFactory.DBCreate().ExecuteRead<List<LiquidazioneIvaAttivita>>(sqlCommand.ToString(), new DataParameter("@anno", Pellarex.EstroAF.DataType.Int, this.mAnno));
        }

        private void LeggiValoriDaParameters()
        {
            // These are unboxing casts. anno and periodo must be boxed as short, and the two enum
            // values as their enum or its underlying type, or an InvalidCastException is thrown.
            this.mAnno = (short)this.Parameters["anno"].Value;
            this.mPeriodo = (short)this.Parameters["periodo"].Value;
            this.mTipoLiquidazione = (Pellarex.Enum.TipoLiquidazioneIva)this.Parameters["tipoLiquidazione"].Value;
            this.mTipoCalcolo = (Pellarex.Enum.TipoCalcoloLiquidazione)this.Parameters["effettuaCalcoli"].Value;
        }

        /// <summary>
        /// Fills one activity's row for the analysis range. The annual type gets a pro rata
        /// adjustment, and other types add the previous carry-over plus, in December, deduct the
        /// advance.
        /// </summary>
        private void CalcolaLiquidazioneAttivita(string codAttivita, bool ivaTrimestrale, LiquidazioneIvaAttivita liquidazione, LiquidazioneIvaAttivita liquidazionePrecedente)
        {
            DateTime dataInizio;
            DateTime dataFine;
            decimal imponibileVendite = 0;
            decimal imponibileAcquisti = 0;
            decimal ivaVendite = 0;
            decimal ivaCorrispettivi = 0;
            decimal ivaVentilazione = 0;
            decimal ivaAcquistiNetta = 0;
            decimal ivaVenditeArrotondata = 0;
            decimal ivaAcquistiArrotondata = 0;
            decimal ivaLiquidazioneNetta = 0;
            decimal liquidazioneArrotonadata = 0;
            decimal acconto = 0;
            decimal riportoPeriodoPrecedente = 0;
            decimal percentualeProRata;
            decimal proRata;

            // The data layer derives the start and end dates from settlement type, year, period
            // and the quarterly flag. Every amount below is read within that range.
            this.mLiquidazioneIvaDAL.InizializzaDateAnalisi(out dataInizio, out dataFine, this.mTipoLiquidazione, this.mAnno, this.mPeriodo, ivaTrimestrale);

            ivaVentilazione = this.mLiquidazioneIvaDAL.GetIvaVentilazione(dataInizio, dataFine, this.mTipoLiquidazione, this.mPeriodo, this.mAnno, codAttivita);
            ivaCorrispettivi = this.mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Pellarex.Enum.TipoRegistro.Corrispettivi, false, codAttivita);
            // Sales VAT includes VAT in suspension for the same range. Purchase VAT below is built
            // the same way.
            ivaVendite = this.mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Pellarex.Enum.TipoRegistro.Vendite, false, codAttivita) +
                this.mLiquidazioneIvaDAL.GetIvaInSospensione(dataInizio, dataFine, Pellarex.Enum.TipoRegistro.Vendite, codAttivita);
            ivaVenditeArrotondata = this.mValutaBase.Arrotonda(ivaVendite + ivaCorrispettivi + ivaVentilazione);
            imponibileVendite = this.mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Pellarex.Enum.TipoRegistro.Vendite, true, codAttivita);
            ivaAcquistiNetta = this.mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Pellarex.Enum.TipoRegistro.Acquisti, false, codAttivita) +
                this.mLiquidazioneIvaDAL.GetIvaInSospensione(dataInizio, dataFine, Pellarex.Enum.TipoRegistro.Acquisti, codAttivita);
            imponibileAcquisti = this.mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Pellarex.Enum.TipoRegistro.Acquisti, true, codAttivita);
            ivaAcquistiArrotondata = this.mValutaBase.Arrotonda(ivaAcquistiNetta);
            percentualeProRata = this.mLiquidazioneIvaDAL.GetPercProRata(this.mTipoLiquidazione, this.mAnno, codAttivita);

            // Example: purchase VAT 1000 at 20 percent gives a pro rata of 200 (rounded by the
            // base currency), so 800 of purchase VAT is deducted.
            proRata = this.mValutaBase.Arrotonda(ivaAcquistiNetta * percentualeProRata / 100);
            ivaLiquidazioneNetta = ivaVendite + ivaCorrispettivi + ivaVentilazione - (ivaAcquistiNetta - proRata);
            // The rounded settlement uses sales and purchase totals rounded separately, so it can
            // differ slightly from the unrounded net.
            liquidazioneArrotonadata = ivaVenditeArrotondata - (ivaAcquistiArrotondata - proRata);

            if (this.mTipoLiquidazione == Pellarex.Enum.TipoLiquidazioneIva.Annuale)
            {
                // Annual branch: the provisional pro rata is the sum stored on definitive
                // settlements of the year. Example: pro rata 200 and provisional 180 give an
                // adjustment of 20. No carry-over or advance is applied here, so Acconto stays 0.
                liquidazione.IVAProrataProv = this.CalcolaProRataProvvisorioAttivita(this.mAnno, codAttivita);
                liquidazione.ConguaglioProrata = proRata - liquidazione.IVAProrataProv;
                liquidazione.PercentualeProrata = this.mLiquidazioneIvaDAL.GetPercProRata(this.mTipoLiquidazione, this.mAnno, codAttivita);
            }
            else
            {
                // Non-annual branch: the carry-over from the previous row is added to both the net
                // and the rounded settlement.
                this.mLiquidazioneIvaDAL.InizializzaCreditoPeriodoPrecedente(ref riportoPeriodoPrecedente, this.mPeriodo, ivaTrimestrale, liquidazionePrecedente.IsValid, liquidazionePrecedente.IVALiquidazioneArrotondata, liquidazionePrecedente.ImportoRimborso, liquidazionePrecedente.ImportoCompensato, liquidazionePrecedente.Versato);
                liquidazione.Liquidazione = ivaLiquidazioneNetta + riportoPeriodoPrecedente;
                liquidazioneArrotonadata = liquidazioneArrotonadata + riportoPeriodoPrecedente;
                //se siamo nell'input dell'anno reale, per vedere anche eventuali acconti dell'anno successivo all'anno in input
                if (this.mPeriodo == DICEMBRE)
                {
                    // The advance comes from the view row for period 13 of the same year. A
                    // missing row or a negative amount leaves it at 0. Example: advance 150 on a
                    // net of 1000 leaves 850.
                    LiquidazioneIvaAttivita attivitaIva = (from a in CreaEDILiquidazioni(mAnno, 13)
                                                           where a.CodAttivita == codAttivita
                                                           select a).FirstOrDefault();
                    if (attivitaIva != null)
                        acconto = attivitaIva.Acconto;
                    if (acconto < 0)
                    {
                        acconto = 0;
                    }

                    ivaLiquidazioneNetta = ivaLiquidazioneNetta - acconto;
                    liquidazioneArrotonadata = liquidazioneArrotonadata - acconto;
                }
            }
            // These assignments run for every settlement type and set the final values.
            // IVAAcquisti keeps unrounded purchase VAT before pro rata, and IVAAcquistiArrotondata
            // keeps the rounded figure with pro rata already deducted.
            liquidazione.IVAVentilazione = ivaVentilazione;
            liquidazione.IVACorrispettivi = ivaCorrispettivi;
            liquidazione.IVAVendite = ivaVendite;
            liquidazione.IVAVenditeArrotondata = ivaVenditeArrotondata;
            liquidazione.IVAAcquisti = ivaAcquistiNetta;
            liquidazione.IVAAcquistiArrotondata = ivaAcquistiArrotondata - proRata;
            liquidazione.PercentualeProrata = percentualeProRata;
            liquidazione.IVAProRata = proRata;
            liquidazione.Liquidazione = ivaLiquidazioneNetta;
            liquidazione.Acconto = acconto;
            liquidazione.IVALiquidazioneArrotondata = liquidazioneArrotonadata;
        }

        /// <summary>
        /// Returns every row from COGViewLiquidazioneIvaAttivita for the given year and period,
        /// across all activities. Period 13 is used for the annual advance row.
        /// </summary>
        private List<LiquidazioneIvaAttivita> CreaEDILiquidazioni(short anno, short periodo)
        {
            DataParameters parameters = new DataParameters
            {
                new DataParameter("@anno", DataType.Int, anno),
                new DataParameter("@periodo", DataType.Int, periodo)
            };

            StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.Append("SELECT * ");
            sqlCommand.Append("FROM COGViewLiquidazioneIvaAttivita ");
            sqlCommand.Append("WHERE Anno = @anno AND Periodo = @periodo ");

            return DataDBFactory.DBCreate().ExecuteRead<List<LiquidazioneIvaAttivita>>(sqlCommand.ToString(), parameters);
        }

        /// <summary>
        /// Sums IVAProrata over the activity's stored rows for the year up to period 12. Only rows
        /// whose settlement is marked ValoriDefinitivi count. The year comes from mAnno.
        /// </summary>
        private decimal CalcolaProRataProvvisorioAttivita(short anno, string codAttivita)
        {
            string sqlCommand = string.Empty;
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable dataProvvisorio = new DataTable();

            parameters.Add(new DataParameter("@Anno", DataType.Int, this.mAnno));
            parameters.Add(new DataParameter("@codAttivita", DataType.String, codAttivita));
            parameters.Add(new DataParameter("@Periodo", DataType.Int, DICEMBRE));

            sqlCommand = @"SELECT SUM(ISNULL(COGIvaLiquidazioniAttivita.IVAProrata,0)) As Totale  
                    FROM COGIvaLiquidazioniAttivita 
                    Inner join COGIvaLiquidazioni On COGIvaLiquidazioniAttivita.IdLiquidazione = COGIvaLiquidazioni.IdLiquidazione 
                    WHERE COGIvaLiquidazioniAttivita.Anno = @Anno AND CodAttivita = @codAttivita And COGIvaLiquidazioniAttivita.Periodo <= @Periodo 
                        AND ValoriDefinitivi = 1";

            dataDB.ExecuteRead(dataProvvisorio, sqlCommand.ToString(), parameters);
           
            // With no row returned, the method gives 0 instead of reading Totale.
            if (dataProvvisorio.Rows.Count > 0)
            {
                return dataProvvisorio.Rows[0].GetField<decimal>("Totale");
            }

            return 0;
        }
    }
}
