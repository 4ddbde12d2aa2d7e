namespace Pellarex.Enum
{
    /// <summary>
    /// Side of the VAT posting of a causale: Normale puts the tax in Avere (sales), Storno in Dare
    /// (purchases, sales credit notes); NonAggiornaIva leaves the VAT registers alone.
    /// </summary>
    public enum OperazioneContabile
    {
        Nessuna = 0,

        Normale = 1,

        Storno = 2,

        NonAggiornaIva = 3,

        Tutti = 4,
    }
}
