using System;

namespace Pellarex.Common
{
    /// <summary>
    /// Helpers of the withholding-tax (percipienti) fee calculations.
    /// </summary>
    public static class UtilityPercipienti
    {
        /// <summary>
        /// Gross fee subject to a withholding (IRPEF) or contribution (Enasarco): each amount of the
        /// fee is paired with its "subject" flag, and only the flagged amounts are summed (taxable,
        /// advanced expenses, non-taxable, recharge, fund, stamp duty).
        /// </summary>
        public static decimal CalcolaCompensoLordoSoggetto(bool imponibileSoggetto, decimal imponibile,
            bool speseSoggette, decimal speseAnticipate, bool nonImponibileSoggetto, decimal nonImponibile,
            bool rivalsaSoggetta, decimal rivalsa, bool cassaSoggetta, decimal cassa,
            bool bolliSoggetti, decimal bolli)
        {
            decimal compensoLordo = 0;
            if (imponibileSoggetto)
                compensoLordo += imponibile;
            if (speseSoggette)
                compensoLordo += speseAnticipate;
            if (nonImponibileSoggetto)
                compensoLordo += nonImponibile;
            if (rivalsaSoggetta)
                compensoLordo += rivalsa;
            if (cassaSoggetta)
                compensoLordo += cassa;
            if (bolliSoggetti)
                compensoLordo += bolli;
            return compensoLordo;
        }
    }
}
