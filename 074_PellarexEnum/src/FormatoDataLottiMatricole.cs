namespace Pellarex.Enum
{
    /// <summary>
    /// Formato della data nel codice di lotti e matricole (gg giorno, mm mese, aa/aaaa anno,
    /// SSS settimana), decodificato in NumerazioneLottiMatricoleDataLayer.
    /// </summary>
    public enum FormatoDataLottiMatricole
    {
        gg_mm_aa = 0,
        gg_mm_aaaa = 1,
        mm_gg_aa = 2,
        mm_gg_aaaa = 3,
        mm_aa = 4,
        mm_aaaa = 5,
        aa_mm = 6,
        aaaa_mm = 7,
        SSS_aa = 8,
        SSS_aaaa = 9,
        aaaa_SSS = 10,
        aa_SSS = 11,
        ggmmaa = 12,
        ggmmaaaa = 13,
        mmggaa = 14,
        mmggaaaa = 15,
        mmaa = 16,
        mmaaaa = 17,
        aamm = 18,
        aaaamm = 19,
        aaaa = 20,
        aa = 21,
        SSSaa = 22,
        SSSaaaa = 23,
        aaaaSSS = 24,
        aaSSS = 25
    }
}
