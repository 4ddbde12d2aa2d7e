namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuna is -1, so default(TipoRata) is Apertura, not Nessuna.
    /// </summary>
    public enum TipoRata
    {
        Nessuna = -1,

        /// <summary>
        /// Finalizzata a rate di apertura
        /// </summary>
        Apertura = 0,

        /// <summary>
        /// Finalizzata a rate di chisura
        /// </summary>
        Chiusura = 1
    }
}
