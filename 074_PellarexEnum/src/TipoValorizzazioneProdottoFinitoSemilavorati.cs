using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Values 1 to 4 match TipoValorizzazioneMateriePrime but not TipoValoreAcquisto or
    /// TipoValorizzazioneMagazzino, so convert by name. Value 7 is not defined. From 5 upward, each
    /// CostiGenerici variant is one above its base, e.g. TotaleComponentiFasi 8 and
    /// TotaleComponentiFasiCostiGenerici 9.
    /// </summary>
    public enum TipoValorizzazioneProdottoFinitoSemilavorati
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
    }
}
