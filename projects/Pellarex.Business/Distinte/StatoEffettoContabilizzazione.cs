namespace Pellarex.Distinte
{
    /// <summary>
    /// Stato di contabilizzazione
    /// </summary>
    public enum StatoEffettoContabilizzazione
    {
        /// <summary>
        /// Tutti is 0, so an unset value means all states.
        /// </summary>
        Tutti = 0,
        Emesso = 1,
        Incassato = 2,
        Presentato = 3,
        Pagato = 4
    }
}
