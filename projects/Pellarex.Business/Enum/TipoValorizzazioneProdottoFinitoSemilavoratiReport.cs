using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Carries the same numbers 0 to 13 as TipoValorizzazioneProdottoFinitoSemilavorati, so a cast
    /// between the two keeps the meaning; value 7 stays undefined here too.
    /// </summary>
    public enum TipoValorizzazioneProdottoFinitoSemilavoratiReport
    {
        Nessuno = 0,

        /// <summary>
        /// Valorizzazione a costo standard
        /// </summary>
        CostoStandard = 1,

        /// <summary>
        /// Valorizzazione a costo medio
        /// </summary>
        CostoMedio = 2,

        /// <summary>
        /// Valorizzazione a costo acquisto
        /// </summary>
        CostoAcquisto = 3,

        /// <summary>
        /// Valorizzazione all'ultimo costo
        /// </summary>
        UltimoCosto = 4,

        /// <summary>
        /// Valorizzazione del totale componenti dell prodotto finito o semilavorato
        /// </summary>
        TotaleComponenti = 5,

        /// <summary>
        /// Valorizzazione del totale componenti dell prodotto finito o semilavorato
        /// con aggiunta dei costi generici della distinta base
        /// </summary>
        TotaleComponentiCostiGenerici = 6,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// </summary>
        TotaleComponentiFasi = 8,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// con aggiunta dei costi generici della distinta base
        /// </summary>
        TotaleComponentiFasiCostiGenerici = 9,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// </summary>
        TotaleComponentiFasiInterne = 10,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// con aggiunta dei costi generici della distinta base
        /// </summary>
        TotaleComponentiFasiInterneCostiGenerici = 11,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// </summary>
        TotaleComponentiFasiEsterne = 12,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// con aggiunta dei costi generici della distinta base
        /// </summary>
        TotaleComponentiFasiEsterneCostiGenerici = 13,

        /// <summary>
        /// Value 14 exists only in the report lists and is shared with the raw-material and service
        /// report lists.
        /// </summary>
        ImpostazioniDistintaBase = 14,
        UtilizzaValoreProdottoFinito = 15,
        Tutti = 16,
        StatoAvanzamentoLavori = 17,
        CostoStandardLegameBase = 18,
        DistintaDiBasediGarlalin = 19,
        CostoStandardDistintaBase = 20,
        IUP = 21,
        Standard = 22,
        CostoStandardDistintaBaseManodopera = 23,
        NoValorizzazione = 24,
        Vendita = 25,
        Costo = 26,
        CostoRilevatoDistintaBase = 27,
        CostoRilevato = 28,
        CostoRilevatoDistintaBaseManodopera = 29
    }
}
