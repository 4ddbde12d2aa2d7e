/*
 * Codes job dashboard movement kinds as fixed ints, and NonImpostato = 0 is the value of an unset
 * field.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Values are sparse, from 2 up to 94 with many gaps, so never loop over a numeric range; check
    /// a cast value with Enum.IsDefined.
    /// </summary>
    public enum TipoMovimentazioneCruscottoCommessa
    {
        NonImpostato = 0,

        /// <summary>
        /// No member has the value 1, so casting 1 yields an unnamed value.
        /// </summary>
        OrdineDaCliente = 2,

        DDTEmesso = 3,

        FatturaEmessa = 4,

        NotaDiCreditoEmessa = 5,

        RicevutaFiscale = 6,

        DDTEmessoAFornitore = 7,

        /// <summary>
        /// Values 8 to 10 have no name; OrdineAFornitore picks up at 11.
        /// </summary>
        OrdineAFornitore = 11,

        DDTRicevuto = 12,

        FatturaRicevuta = 13,

        NotaDiCreditoRicevuta = 14,

        DDTRicevutoDaCliente = 15,

        OrdineLavorazione = 17,

        Preventivo = 20,

        PrimaNotaDefinitiva = 21,

        PrimaNotaProvvisoria = 22,

        MovimentoDiMagazzino = 31,

        /// <summary>
        /// In each of the five Provvisoria pairs, the provisional member is its counterpart plus
        /// 50. For example, FatturaEmessa 4 gives 54, and NotaDiCreditoRicevuta 14 gives 64.
        /// </summary>
        FatturaEmessaProvvisoria = 54,

        NotaDiCreditoEmessaProvvisoria = 55,

        RicevutaFiscaleProvvisoria = 56,

        FatturaRicevutaProvvisoria = 63,

        NotaDiCreditoRicevutaProvvisoria = 64,

        TimeSheet = 73,

        OrdineProduzione = 93,

        AvanzamentoFeedBack = 94,
        /// <summary>
        /// From AvanzamentoFeedBack = 94, the values run with no gaps up to EXTRACONTABILE = 100.
        /// </summary>
        NonMovimentabile = 95,
        VENDITE_DOCUMENTI_FISCALE = 96,
        VENDITE_DOCUMENTI_FISCALE_FORNITORE = 97,
        ACQUISTI_DOCUMENTI_FISCALE = 98,
        ACQUISTI_DOCUMENTI_FISCALE_CLIENTE = 99,
        EXTRACONTABILE = 100,
    }
}
