/*
 * Codes SignBook practice kinds from 0 to 29 with no gaps.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// FEA is 0 and the default; paired kinds start at FEA_FA = 2.
    /// </summary>
    public enum TipoPraticaSignBook
    {
        FEA = 0,
        /// <summary>
        /// FD is 1 here but 2 in TipoPraticaFirmatario1SignBook and TipoPraticaFirmatario2SignBook,
        /// and FEA is 0 here but 1 there, so convert between them by name.
        /// </summary>
        FD = 1,
        /// <summary>
        /// Each paired kind is a value of its own, not an OR of the single kinds; for example, FEA
        /// | FD gives 1, not FEA_FA = 2.
        /// </summary>
        FEA_FA = 2,
        FEA_FD = 3,
        FES = 4,
        FES_FA = 5,
        FES_FD = 6,
        FD_FD = 7,
        FD_FA = 8,
        FES_FES = 9,
        FES_FEA = 10,
        FEA_FEA = 11,
        FEA_FES = 12,
        FD_FES = 13,
        FD_FEA = 14,
        CompleteUnidirezionale = 15,
        DoppiaFirma = 16,
        DoppiaFirma2 = 17,
        DoppiaFirma3 = 18,
        DoppiaSoloAppone = 19,
        DoppiaSoloConferma = 20,
        DoppiaSoloConferma2 = 21,
        DoppiaSoloConferma3 = 22,
        DoppiaSoloVisione = 23,
        DoppioAppone = 24,
        DoppioAppone2 = 25,
        DoppioAppone3 = 26,
        DoppioFirmatarioSenzaAppone = 27,
        SoloAppone = 28,
        SoloConferma = 29,
    }
}
