namespace Pellarex.Acquisti
{
    /// <summary>
    /// Values of the row-state filter of the supplier order reports (StatoRigaOrdine, an int).
    /// Tutti, 0, applies no row filter (StampeOrdiniFornitoriSituazioneOrdiniEngine).
    /// </summary>
    public static class StatoRigaOrdineStampeOrdini
    {
        public const int Tutti = 0;
    }
}
