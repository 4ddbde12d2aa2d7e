/*
 * Breaks down the VAT of one settlement period for one register. Read takes the period, year,
 * settlement type and register from the parameter entity and uses the year's VAT parameters to
 * turn them into a date range. It runs the same period query three times, with the Durante, Prima
 * and Dopo selectors, and then reads the suspended VAT. For the purchases register only, it also
 * reads the margin VAT. Totale is the sum of those five amounts.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class DettaglioLiquidazioneEngine : ModalEngineBase
    {
        protected DettaglioLiquidazioneEngine(string itemName) : base(itemName) { }

        protected DettaglioLiquidazioneEntity Entity { get { return mEntity as DettaglioLiquidazioneEntity; } }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // With a null parameter, the four selectors keep their base.Read values and the
            // queries below still run on them.
            if (param != null)
            {
                DettaglioLiquidazioneParamEntity paramEntity = param as DettaglioLiquidazioneParamEntity;

                Entity.Periodo = paramEntity.Periodo;
                Entity.Anno = paramEntity.Anno;
                Entity.TipoLiquidazioneIva = paramEntity.TipoLiquidazioneIva;
                Entity.TipoRegistro = paramEntity.TipoRegistro;
            }

            // recupero dati per calcolo liquidazione
            ParametriIva parametri = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.Anno);            
           
            // The data layer computes the date range and each amount; this engine only picks the
            // inputs and adds up the results.
            LiquidazioneIvaDataLayer liquidazioneIvaDataLayer = CreateDataLayer<LiquidazioneIvaDataLayer>("LiquidazioneIvaDataLayer");

            // Filled by InizializzaDateAnalisi from the settlement type and the quarterly flag.
            // Every later query uses this same range and register, with an empty string as the
            // last filter.
            DateTime dataInizio;
            DateTime dataFine;
            // Calcolo intervallo date selezionato
            liquidazioneIvaDataLayer.InizializzaDateAnalisi(out dataInizio, out dataFine, Entity.TipoLiquidazioneIva, Entity.Anno, Entity.Periodo, parametri.IvaTrimestrale);

            // ****************************************************************************************************************************
            //
            //                                     CALCOLO IVA DURANTE PERIODO
            //
            // *************************************************************************************************************************
            
            Entity.Durante = liquidazioneIvaDataLayer.GetIvaPeriodo(dataInizio, dataFine, Entity.TipoRegistro, false, String.Empty, DettaglioLiquidazione.Durante);


            // ****************************************************************************************************************************
            //
            //                                     CALCOLO IVA PERIODO PRECEDENTE
            //
            // *************************************************************************************************************************
            
            Entity.Prima = liquidazioneIvaDataLayer.GetIvaPeriodo(dataInizio, dataFine, Entity.TipoRegistro, false, String.Empty, DettaglioLiquidazione.Prima);

            
            // ****************************************************************************************************************************
            //
            //                                     CALCOLO IVA PERIODO SUCCESSIVO
            //
            // *************************************************************************************************************************
            
            Entity.Dopo = liquidazioneIvaDataLayer.GetIvaPeriodo(dataInizio, dataFine, Entity.TipoRegistro, false, String.Empty, DettaglioLiquidazione.Dopo);


            // ****************************************************************************************************************************
            //
            //                                     CALCOLO IVA IN SOSPENSIONE
            //
            // *************************************************************************************************************************
            
            Entity.InSospensione = liquidazioneIvaDataLayer.GetIvaInSospensione(dataInizio, dataFine, Entity.TipoRegistro, String.Empty);

            // ****************************************************************************************************************************
            //
            //                                     CALCOLO IVA AL MARGINE
            //
            // *************************************************************************************************************************

            if (Entity.TipoRegistro == TipoRegistro.Acquisti)
            {
                // The margin amount is read through GetIvaAlMargineDebito on the date range alone,
                // without the register filter.
                Entity.AlMargine = liquidazioneIvaDataLayer.GetIvaAlMargineDebito(dataInizio, dataFine);
            }
            else
            {
                // For every other register it is zero, so it adds nothing to Totale.
                Entity.AlMargine = 0;
            }

            // ****************************************************************************************************************************
            //
            //                                     IMPOSTA DA VERSARE
            //
            // *************************************************************************************************************************
            
            Entity.Totale = Entity.Durante + Entity.Prima + Entity.Dopo + Entity.InSospensione + Entity.AlMargine;

            // Example: Durante 500, Prima 100, Dopo -50 and InSospensione 20 on a sales register
            // give Totale 500 + 100 - 50 + 20 + 0 = 570.
            return mEntity;
        }

        /// <summary>
        /// No action name is handled; each call returns a new, empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();

            return resultEntity;
        }
    }
}
