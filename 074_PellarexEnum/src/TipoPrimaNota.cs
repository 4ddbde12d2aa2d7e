namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuna is -1, so default(TipoPrimaNota) is Definitiva, not Nessuna.
    /// </summary>
    public enum TipoPrimaNota
    {
        Nessuna = -1,

        Definitiva = 0,

        Provvisoria = 1,

        /// <summary>
        /// Operazione con origine chiamata de parte di apportalibri per segnalare variazioni su una causale contabile di parimenti origine, cioè usata da modulo Gestionale per la chiamata
        /// </summary>
        Rettifica = 2,
    }
}
