namespace Pellarex.Distinte
{
    /// <summary>
    /// Enumerazione degli stati di un effetto possibili
    /// </summary>
    public enum ListaStatoEffetti
    {
        /// <summary>
        /// Tutti is -1 so that it stays apart from the stored states 0 to 4.
        /// </summary>
        Tutti = -1,
        DaEmettere = 0,
        Emessi = 1,
        Incassati = 2,
        Insoluti = 3,
        Richiamati = 4
    }
}
