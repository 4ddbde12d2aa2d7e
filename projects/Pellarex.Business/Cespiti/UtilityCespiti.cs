/*
 * Provides stateless arithmetic on decimals and dates: a difference clipped at zero, a percentage
 * of cost, a rate check against a residual value, and three overloads counting days in a year. It
 * also computes current fiscal and civil cost and fiscal and financial residual values. Each
 * method works only on its arguments and on the Cambio, Esercizio and DatiStoriciCespite objects
 * passed in. CalcolaValoreResiduoFiscale builds on CalcolaCostoStoricoCorrenteFiscale, and
 * CalcolaValoreResiduoFinanziario builds on CalcolaValoreFondoFinanziario. The divisions by cost
 * return 0 instead of throwing when that cost is zero.
 */
using System;

using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public static class UtilityCespiti
    {
        /// <summary>
        /// Returns how far the civil amount exceeds the fiscal one and is never negative. Fiscal
        /// 800 with civil 1000 gives 200; fiscal 1200 with civil 1000 gives 0.
        /// </summary>
        public static decimal CalcolaQuotaPersa(decimal ammortamentoFiscale, decimal ammortamentoCivilistico)
        {
            if (ammortamentoFiscale < ammortamentoCivilistico)
            {
                return ammortamentoCivilistico - ammortamentoFiscale;
            }
            return 0;
        }

        public static decimal CalcolaPercentuale(decimal quotaCalcolata, decimal costoStoricoCorrente)
        {
            if (costoStoricoCorrente != 0)
            {
                // Rounds the percentage of cost to two decimals, with halves away from zero. Quota
                // 1 on cost 800 is 0.125, which becomes 0.13 rather than the banker's-rounding
                // 0.12.
                return Math.Round((quotaCalcolata * 100) / costoStoricoCorrente, 2, MidpointRounding.AwayFromZero);
            }

            return 0;
        }

        /// <summary>
        /// Controlla che l'ammortamento applicabile con l'aliquota non superi il valore residuo del cespite
        /// </summary>
        /// <param name="percentuale"></param>
        /// <param name="costoStorico"></param>
        /// <param name="valoreResiduo"></param>
        /// <param name="cambioCorrente"></param>
        /// <returns></returns>
        public static bool PercentualeOk(decimal percentuale, decimal costoStorico, decimal valoreResiduo, Common.Cambio cambioCorrente)
        {
            // Reads cambioCorrente.ValutaBase, so a null Cambio throws. The comparison is strict,
            // so an amount equal to the residual value returns false.
            decimal quotaCalcolata = cambioCorrente.ValutaBase.CalcolaPercentuale(costoStorico, percentuale);

            return (quotaCalcolata < valoreResiduo);
        }

        /// <summary>
        /// Calcola il  numero di giorni di vita utile nell' esercizio passato
        /// </summary>
        /// <param name="esercizioAnalisi"></param>
        /// <param name="dataInizioVitaUtile"></param>
        /// <param name="dataFineVitaUtile"></param>
        /// <param name="esercizioAnalisiEDI"></param>
        /// <returns></returns>
        public static short CalcolaGiorniVitaUtile(short esercizioAnalisi, DateTime dataInizioVitaUtile, DateTime dataFineVitaUtile, Common.Esercizio esercizioAnalisiEDI)
        {
            // The span is clipped to the Esercizio's DataInizio or DataFine only when the useful
            // life starts or ends in another calendar year than esercizioAnalisi; otherwise the
            // life dates are used directly.
            DateTime dataInizioEsercizio;
            DateTime dataFineEsercizio;

            //estremi calcolo
            if (dataInizioVitaUtile.Year < esercizioAnalisi)
            {
                dataInizioEsercizio = esercizioAnalisiEDI.DataInizio;
            }
            else
            {
                dataInizioEsercizio = dataInizioVitaUtile;
            }
            if (dataFineVitaUtile.Year > esercizioAnalisi)
            {
                dataFineEsercizio = esercizioAnalisiEDI.DataFine;
            }
            else
            {
                // The count includes the end day. A span from 1 March to 31 December of the same
                // year is 305 days of difference plus 1, giving 306.
                dataFineEsercizio = dataFineVitaUtile;
            }

            //calcolo
            return (Int16)(dataFineEsercizio.Subtract(dataInizioEsercizio).Days + 1);
        }

        /// <summary>
        /// Calcola il  numero di giorni di vita utile nell' esercizio passato
        /// </summary>
        /// <param name="esercizioAnalisi"></param>
        /// <param name="dataInizioVitaUtile"></param>
        /// <param name="durataVitaUtile"></param>
        /// <param name="giorniAmmortizzati"></param>
        /// <param name="esercizioAnalisiEDI"></param>
        /// <returns></returns>
        public static short CalcolaGiorniVitaUtile(short esercizioAnalisi, DateTime dataInizioVitaUtile, short durataVitaUtile, short giorniAmmortizzati, Common.Esercizio esercizioAnalisiEDI)
        {
            // giorniResidui is durataVitaUtile minus giorniAmmortizzati. When the life began in an
            // earlier calendar year, the start is taken from the Esercizio if IsValid, else from
            // DateUtility.PrimoGiornoMese(1, esercizioAnalisi).
            DateTime dataInizioEsercizio;

            //estremi calcolo
            short giorniResidui = (Int16)(durataVitaUtile - giorniAmmortizzati);
            if (dataInizioVitaUtile.Year < esercizioAnalisi)
            {
                if (esercizioAnalisiEDI.IsValid)
                {
                    dataInizioEsercizio = esercizioAnalisiEDI.DataInizio;
                }
                else
                {
                    dataInizioEsercizio = DateUtility.PrimoGiornoMese(1, esercizioAnalisi);
                }
            }
            else
            {
                dataInizioEsercizio = dataInizioVitaUtile;
            }

            // If the remaining days run past the analysis year, the count is capped: from the
            // start to year end when the start lies in that year, otherwise the whole year. If
            // they fit, giorniResidui is returned. For example, 1000 and 900 leave 100, which from
            // an early-year start stays in the year and returns 100.
            if (dataInizioEsercizio.AddDays(giorniResidui).Year > esercizioAnalisi)
            {
                if (dataInizioEsercizio.Year == esercizioAnalisi)
                {
                    if (esercizioAnalisiEDI.IsValid)
                    {
                        return (Int16)(esercizioAnalisiEDI.DataFine.Subtract(dataInizioEsercizio).Days + 1);
                    }
                    else
                    {
                        return (Int16)(DateUtility.UltimoGiornoMese(12, esercizioAnalisi).Subtract(dataInizioEsercizio).Days + 1);
                    }
                }
                else
                {
                    // Reached when the start date is not in calendar year esercizioAnalisi, for
                    // example when an Esercizio begins in the previous calendar year; the full
                    // year's day count is returned.
                    if (esercizioAnalisiEDI.IsValid)
                    {
                        return esercizioAnalisiEDI.NumeroGiorniEsercizio();
                    }
                    else
                    {
                        return (Int16)(DateUtility.UltimoGiornoMese(12, esercizioAnalisi).Subtract(DateUtility.PrimoGiornoMese(1, esercizioAnalisi)).Days + 1);
                    }
                }
            }

            return giorniResidui;
        }

        public static short CalcolaGiorniVitaUtile(decimal quotaCalcolata, decimal costoStoricoCorrente, short durataVitaUtile)
        {
            if (costoStoricoCorrente != 0)
            {
                // Converts a quota back to days in proportion to cost and rounds to a whole day,
                // halves away from zero. Quota 250 on cost 1000 over 1826 days gives 456.5,
                // returned as 457.
                return (short)Math.Round((quotaCalcolata * durataVitaUtile) / costoStoricoCorrente, MidpointRounding.AwayFromZero);
            }

            return 0;
        }

        /// <summary>
        /// Calcola il costo storico fiscale corrente del cespite
        /// </summary>
        /// <param name="costoStoricoDaDatiStorici"></param>
        /// <param name="costoStorico"></param>
        public static decimal CalcolaCostoStoricoCorrenteFiscale(decimal costoStorico,decimal costoStoricoNonAmmortizzabile, decimal costoStoricoDaDatiStorici, decimal costoStoricoNonAmmDaDatiStorici)
        {
            // Adds the stored and current costs and subtracts both non-depreciable parts: 10000 +
            // 2000 - 1000 - 500 gives 10500.
            return costoStoricoDaDatiStorici + costoStorico - costoStoricoNonAmmDaDatiStorici - costoStoricoNonAmmortizzabile;
        }

        /// <summary>
        /// Calcola il costo storico civilistico corrente del cespite
        /// </summary>
        /// <param name="costoStoricoDaDatiStorici"></param>
        /// <param name="costoStorico"></param>
        public static decimal CalcolaCostoStoricoCorrenteCivilistico(decimal costoStorico, decimal costoStoricoDaDatiStorici)
        {
            // Unlike the fiscal version, no non-depreciable amount is subtracted.
            return costoStoricoDaDatiStorici + costoStorico;
        }

        /// <summary>
        /// Calcola il valore residuo fiscale
        /// </summary>
        /// <param name="fondoDismesso"></param>
        /// <param name="variazioneFondo"></param>
        /// <param name="costoStorico"></param>
        /// <param name="datiStorici"></param>
        /// <returns></returns>
        public static decimal CalcolaValoreResiduoFiscale(decimal costoStorico, decimal costoStoricoNonAmmortizzabile, decimal fondoDismesso, decimal variazioneFondo, DatiStoriciCespite datiStorici)
        {
            decimal costoStoricoCorrenteFiscale = CalcolaCostoStoricoCorrenteFiscale(costoStorico,costoStoricoNonAmmortizzabile,datiStorici.CostoStorico,datiStorici.CostoStoricoNonAmmortizzabile);
            // Builds the fund from stored data as ordinary depreciation plus fund change minus
            // disposed fund; with 3000, 200 and 100 this is 3100.
            decimal valoreFondoCorrente = datiStorici.AmmortamentoOrdinario + datiStorici.VariazioneFondo - datiStorici.FondoDismesso;
            // Continuing the example, a current fiscal cost of 10500 with fondoDismesso 500 and
            // variazioneFondo 0 gives 10500 - (3100 - 500 + 0) = 7900. A null datiStorici throws.
            return costoStoricoCorrenteFiscale - (valoreFondoCorrente - fondoDismesso + variazioneFondo);
        }

        /// <summary>
        /// Calcola il valore residuo finanziario
        /// </summary>
        /// <param name="costoStoricoCorrente"></param>
        /// <param name="contributoConcedente"></param>
        /// <param name="fondoDismesso"></param>
        /// <param name="variazioneFondo"></param>
        /// <param name="datiStorici"></param>
        /// <returns></returns>
        public static decimal CalcolaValoreResiduoFinanziario(decimal costoStoricoCorrente, decimal contributoConcedente, decimal fondoDismesso, decimal variazioneFondo, DatiStoriciCespite datiStorici)
        {
            decimal valoreFondoFinanziario = CalcolaValoreFondoFinanziario(datiStorici);

            // Same shape as the fiscal residual, but the cost arrives already computed,
            // contributoConcedente is subtracted, and the fund comes from financial depreciation.
            return costoStoricoCorrente - contributoConcedente - (valoreFondoFinanziario - fondoDismesso + variazioneFondo);
        }

        public static decimal CalcolaValoreFondoFinanziario(DatiStoriciCespite datiStorici)
        {
            // Differs from the fund built in CalcolaValoreResiduoFiscale only in using
            // AmmortamentoFinanziario instead of AmmortamentoOrdinario.
            return datiStorici.AmmortamentoFinanziario + datiStorici.VariazioneFondo - datiStorici.FondoDismesso;
        }
    }
}
