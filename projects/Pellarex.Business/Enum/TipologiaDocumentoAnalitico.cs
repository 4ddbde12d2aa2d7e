/*
 * Analytic document filter; Tutti is -1, so the zero default is Scollegati, and the document codes
 * skip numbers and are not listed in ascending order.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaDocumentoAnalitico
    {
        /// <summary>
        /// At -1, Tutti lies outside the document codes, which are all 2 or above.
        /// </summary>
        Tutti = -1,

        /// <summary>
        /// Valore 0 non più utilizzabile
        /// </summary>
        Scollegati = 0,

        // Codici corrispondenti a tipologie documento
        OrdineDaCliente = 2,
        DDTEmesso = 3,
        FatturaEmessa = 4,
        NotaDiCreditoEmessa = 5,
        RicevutaFiscale = 6,
        DDTEmessoAFornitore = 7,
        OrdineAFornitore = 11,
        DDTRicevuto = 12,
        FatturaRicevuta = 13,
        NotaDiCreditoRicevuta = 14,
        DDTRicevutoDaCliente = 15,
        OrdineLavorazione = 17,
        PrimaNotaDefinitiva = 21,
        PrimaNotaProvvisoria = 22,
        PrimaNotaRettifica = 26,
        FatturaEmessaProvvisoria = 54,
        NotaDiCreditoEmessaProvvisoria = 55,
        RicevutaFiscaleProvvisoria = 56,
        FatturaRicevutaProvvisoria = 63,
        NotaDiCreditoRicevutaProvvisoria = 64,
        /// <summary>
        /// MovimentoDiMagazzino is 31 even though it is listed after 64; each value comes from its
        /// explicit number, not from its place in the list.
        /// </summary>
        MovimentoDiMagazzino = 31,
        AvanzamentoProduzione = 94,
        MovimentiAnalitici = 95,
    }
}
