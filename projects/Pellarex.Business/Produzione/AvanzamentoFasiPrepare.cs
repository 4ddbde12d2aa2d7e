/*
 * Fills a phase-progress entity from the values sent by the user interface. It picks the progress
 * reason, using the company default for external phases when none is given, and loads that reason.
 * It then links the entity to the production order and its phase row and copies the fields the
 * user can always change. When no working time is passed, the time can be worked out from the
 * start and end times, but only if the company production settings enable it. The public fill
 * method only hands off to a virtual method, so subclasses can change how the entity is filled.
 */
using System;

using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Classe base per la preparazione
    /// </summary>
    public class AvanzamentoFasiPrepare : DataLayerBase
    {
        /// <summary>
        /// Unico costruttore
        /// </summary>
        /// <param name="itemName">Nome dell'item</param>
        protected AvanzamentoFasiPrepare(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Metodo per popolare le entity in base ai parametri passati
        /// </summary>
        /// <param name="avanzamentoFasiEntity">Entity da popolare con i valori provenienti dal database</param>
        /// <param name="avanzamentoFasiParamEntity">Parametri provenienti dalla user interface</param>
        public void FillOrdineProduzioneEntity(AvanzamentoFasiEntity avanzamentoFasiEntity, AvanzamentoFasiParamEntity avanzamentoFasiParamEntity)
        {
            PrepareAvanzamentoLavorazione(avanzamentoFasiEntity, avanzamentoFasiParamEntity);
        }

        protected virtual void PrepareAvanzamentoLavorazione(AvanzamentoFasiEntity avanzamentoFasiEntity, AvanzamentoFasiParamEntity avanzamentoFasiParamEntity)
        {
            // The company production settings are read once here and used twice: for the default
            // reason and for the UtilizzaIntervalloOre flag further down.
            ParametriAziendaProduzione parametriAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            switch (avanzamentoFasiParamEntity.TipoLavorazione)
            {
                // Only external phases get a default reason. For any other phase type the passed
                // code is kept as it is, even when it is blank.
                case TipoFaseProduzione.Esterna:
                    if (String.IsNullOrWhiteSpace(avanzamentoFasiParamEntity.CodCausaleAvanzamento))
                    {
                        avanzamentoFasiParamEntity.CodCausaleAvanzamento = parametriAziendaProduzione.CausaleAvanzamentoLavorazioneEsterna;
                    }
                    break;
            }
            // The lookup has to come after the default is applied, so that it uses the final
            // reason code.
            CausaleAvanzamento CausaleAvanzamentoEntity = AlbeTorProduzione.GetCausaleAvanzamento(AlbeTor, avanzamentoFasiParamEntity.CodCausaleAvanzamento);

            avanzamentoFasiEntity.DataReg = avanzamentoFasiParamEntity.DataRegistrazione;
            avanzamentoFasiEntity.CodCausale = avanzamentoFasiParamEntity.CodCausaleAvanzamento;
            avanzamentoFasiEntity.SetCausaleAvanzamento(CausaleAvanzamentoEntity);

            avanzamentoFasiEntity.IdDocLink = avanzamentoFasiParamEntity.IdDocOrdineProduzione;
            avanzamentoFasiEntity.IdRigaLink = avanzamentoFasiParamEntity.IdRigaLavorazioneOrdineProduzione;

            // This relies on the link IDs set just above and on the entity's ProdottoFinito, so
            // the link assignments must stay before this call.
            RigaFaseOrdineProduzioneResult rigaFaseOrdineProduzione = AlbeTorProduzione.GetRigaFaseOrdineProduzioneResult(AlbeTor, avanzamentoFasiEntity.ProdottoFinito, avanzamentoFasiEntity.IdDocLink, avanzamentoFasiEntity.IdRigaLink);
            avanzamentoFasiEntity.SetIdRigaLink(rigaFaseOrdineProduzione);

            // Valori sempre modificabili dall'utente
            avanzamentoFasiEntity.CodCentro = avanzamentoFasiParamEntity.CodCentroLavoro;      // Se non viene passato alcun valore, va immesso senza problemi
            avanzamentoFasiEntity.CodMacchina = avanzamentoFasiParamEntity.CodMacchina;
            avanzamentoFasiEntity.CodOperaio = avanzamentoFasiParamEntity.CodOperaio;
            avanzamentoFasiEntity.Qta = avanzamentoFasiParamEntity.QuantitaLavorata;
            avanzamentoFasiEntity.OraInizio = avanzamentoFasiParamEntity.OraInizio;
            avanzamentoFasiEntity.OraFine = avanzamentoFasiParamEntity.OraFine;
            // A nonzero time from the user always wins. A zero time is worked out only when the
            // company setting allows it; otherwise TempoLavorazione keeps the value it already
            // had.
            if (avanzamentoFasiParamEntity.TempoLavorazione != 0)
            {
                avanzamentoFasiEntity.TempoLavorazione = avanzamentoFasiParamEntity.TempoLavorazione;
            }
            else
            {
                if (parametriAziendaProduzione.UtilizzaIntervalloOre)
                {
                    avanzamentoFasiEntity.TempoLavorazione = CalcolaTempoLavorazione(avanzamentoFasiParamEntity);
                }
            }
            avanzamentoFasiEntity.IdDocDDTRicevutoLink = avanzamentoFasiParamEntity.IdDocDDTRicevutoLink;
            avanzamentoFasiEntity.IdDocOrdineLavorazioneLink = avanzamentoFasiParamEntity.IdDocOrdineLavorazioneLink;
            avanzamentoFasiEntity.IdRigaOrdineLavorazioneLink = avanzamentoFasiParamEntity.IdRigaOrdineLavorazioneLink;
        }

        /// <summary>
        /// Metodo per calcolare il tempo, in secondi, trascorso fra due orari
        /// </summary>
        /// <param name="avanzamentoFasiParamEntity">Entity con l'orario di inizio</param>
        /// <returns>Il tempo in secondi fra i due orari</returns>
        protected virtual int CalcolaTempoLavorazione(AvanzamentoFasiParamEntity avanzamentoFasiParamEntity)
        {
            // When both times are zero there is no interval to measure, so the result is zero.
            if ((avanzamentoFasiParamEntity.OraFine == 0) && (avanzamentoFasiParamEntity.OraInizio == 0))
            {
                return 0;
            }

            int tempoLavorazione;
            // For example, a start of 28800 and an end of 61200 give 32400.
            if (avanzamentoFasiParamEntity.OraFine > avanzamentoFasiParamEntity.OraInizio)
            {
                tempoLavorazione = avanzamentoFasiParamEntity.OraFine - avanzamentoFasiParamEntity.OraInizio;
            }
            else // L'ordine è arrivato fino alla mezza notte e dalla mezza notte fino all'ora di chiusura
            {
                // Equal nonzero times also land here and count as a whole SECONDS_IN_DAY. For
                // example, a start of 79200 and an end of 7200 give SECONDS_IN_DAY minus 72000.
                tempoLavorazione = CommonConstantValues.SECONDS_IN_DAY - avanzamentoFasiParamEntity.OraInizio + avanzamentoFasiParamEntity.OraFine;
            }
            return tempoLavorazione;
        }
    }
}
