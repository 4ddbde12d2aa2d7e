using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// No member is 0, so an unset value matches no case. Customer entries run 1 to 13, and
    /// supplier entries run 14 to 21, then jump to 25.
    /// </summary>
    public enum TipoScadenzaAnalisiFinanziaria
    {
        /*INIZIO ENUM ANALISI FINANZIARIE CLIENTI*/
        SaldiIniziali = 1,
        EntrateDaScadenzeDefinitive = 2,
        EntrateDaEffettiDaEmettere= 3,
        EntrateDaEffettiEmessi = 4,
        EntrateDaProvvisorie = 5,
        PrevisionaliOrdiniCliente = 6,
        PrevisionaliDDtEmessi = 7,
        FENonRegistrate = 8,
        NENonRegisrtate = 9,
        RICFNonRegistrate = 10,
        EntrateExtraContabili= 11,
        EntrateScadenzeContiPatrimoniali = 12,
        DistinteAnticipi = 13,
        /*FINE ENUM ANALISI FINANZIARIE CLIENTI*/

        /*INIZIO ENUM ANALISI FINANZIARIE FORNITORI*/
        UsciteDaScadenzeDefinitive = 14,
        UsciteDaProvvisorie = 15,
        PrevisionaliOrdiniFornitore = 16,
        PrevisionaliDDTRicevuti = 17,
        FRNonRegistrate = 18,
        NRNonRegistrate = 19,
        UsciteExtraContabili = 20,
        UsciteScadenzeContiPatrimoniali = 21,
        /// <summary>
        /// A range test of 14 to 21 for supplier entries misses this value.
        /// </summary>
        ImportoAnticipatoDistinte = 25
        /*FINE ENUM ANALISI FINANZIARIE FORNITORI*/

    }
}
