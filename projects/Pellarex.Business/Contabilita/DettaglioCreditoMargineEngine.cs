/*
 * Computes the margin VAT credit for one settlement period. Read takes the period and year, then
 * loads that year's VAT parameters to learn whether settlement is quarterly. From these it derives
 * the period's date range and the previous period and passes them as parameters to the data layer.
 * The data layer returns the previous credit and the period's margin sales, purchases and exports,
 * and the credit is derived from those four totals.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class DettaglioCreditoMargineEngine : ModalEngineBase
    {
        // Definizione Periodi di Liquidazione
        public const short GENNAIO = 1;
        /// <summary>
        /// Quarterly periods are numbered by their last month, so the first quarter is 3 and
        /// CalcolaPeriodoPrecedente steps back by 3.
        /// </summary>
        public const short PRIMO_TRIMESTRE = 3;     

        protected DettaglioCreditoMargineEngine(string itemName) : base(itemName) { }

        protected DettaglioCreditoMargineEntity Entity { get { return mEntity as DettaglioCreditoMargineEntity; } }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Without a parameter, period and year stay as base.Read left them, and they are still
            // used below.
            if (param != null)
            {
                DettaglioLiquidazioneParamEntity paramEntity = param as DettaglioLiquidazioneParamEntity;

                Entity.Periodo = paramEntity.Periodo;
                Entity.Anno = paramEntity.Anno;
            }

            // recupero dati per calcolo liquidazione
            ParametriIva parametri = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.Anno);            
           
            LiquidazioneIvaDataLayer liquidazioneIvaDataLayer = CreateDataLayer<LiquidazioneIvaDataLayer>("LiquidazioneIvaDataLayer");

            DateTime dataInizio;
            DateTime dataFine;
            short annoPrec, periodoPrec;

            // Calcolo intervallo date selezionato
            liquidazioneIvaDataLayer.InizializzaDateAnalisi(out dataInizio, out dataFine, TipoLiquidazioneIva.Periodica, Entity.Anno, Entity.Periodo, parametri.IvaTrimestrale);
            // Must run after Entity.Periodo and Entity.Anno are set, since it reads them.
            CalcolaPeriodoPrecedente(out annoPrec, out periodoPrec, parametri.IvaTrimestrale);
            #region PARAMETRI
            // The same parameter set feeds all four totals; the previous credit also receives the
            // period separately.
            DataParameters parametersNetti = new DataParameters();
            parametersNetti.Add(new DataParameter("@dataInizio", DataType.Date, dataInizio));
            parametersNetti.Add(new DataParameter("@dataFine", DataType.Date, dataFine));            
            parametersNetti.Add(new DataParameter("@anno", DataType.Int, Entity.Anno));
            parametersNetti.Add(new DataParameter("@annoPrec", DataType.Int, annoPrec));
            parametersNetti.Add(new DataParameter("@periodoPrec", DataType.Int, periodoPrec));
            #endregion                       

            // ****************************************************************************************************************************
            //
            //                                     CALCOLO CREDITO IVA AL MARGINE
            //
            // *************************************************************************************************************************           

            Entity.CreditoPrecedente = liquidazioneIvaDataLayer.GetCreditoMarginePrecedente(parametersNetti, Entity.Periodo);            

            // Sales, purchases and exports are period totals read with the date range and year
            // above.
            Entity.FattureEmessePeriodo = liquidazioneIvaDataLayer.GetTotaleVenditeMargineGlobale(parametersNetti);

            Entity.FattureRicevutePeriodo = liquidazioneIvaDataLayer.GetTotaleAcquistiMargineGlobale(parametersNetti);

            Entity.EsportazioniPeriodo = liquidazioneIvaDataLayer.GetTotaleEsportazioniMargineGlobale(parametersNetti);
            
            // Only a negative result is a credit, shown with its sign inverted; a positive one leaves no credit,
            // as in the settlement. For example, 1,000 sold − (800 bought − 100 exported) − 500
            // previous credit = −200, shown as 200.
            Entity.CreditoMargine = Math.Max(0, -(Entity.FattureEmessePeriodo - (Entity.FattureRicevutePeriodo - Entity.EsportazioniPeriodo) - Entity.CreditoPrecedente));

            return mEntity;
        }

        /// <summary>
        /// Examples: monthly May (5) gives 4 in the same year, and quarterly 9 gives 6. January, or
        /// period 3 with quarterly settlement, gives 12 in the year before.
        /// </summary>
        private void CalcolaPeriodoPrecedente(out short annoPrecedente, out short periodoPrecedente, bool ivaTrimestrale)
        {
            annoPrecedente = Entity.Anno;
            // Periodi mensili e caso GENNAIO e PRIMO TRIMESTRE 
            if ((Entity.Periodo == GENNAIO) || (ivaTrimestrale == true && Entity.Periodo == PRIMO_TRIMESTRE))
            {
                periodoPrecedente = 12;
                annoPrecedente = (short)(Entity.Anno - 1);
            }
            else
            {
                periodoPrecedente = (short)((ivaTrimestrale) ? Entity.Periodo - 3 : Entity.Periodo - 1);
            }
        }
    }
}
