namespace Pellarex.Distinte
{
    /// <summary>
    /// Enumerazione del filtro possibile sui movimenti 'allo stato' in gestione effetto
    /// </summary>
    public enum StatoEffettiEmessi
    {
        /// <summary>
        /// Tutti is the default (0) value, which means no filter on outcome.
        /// </summary>
        Tutti,
        SenzaEsito,
        Pagati,
        Insoluti
    }
}
