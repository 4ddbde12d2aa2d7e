namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0, so an unset signer position matches neither signer.
    /// </summary>
    public enum TipoFirmatarioSignBook
    {
        /// <summary>
        /// Soggetto non specificato
        /// </summary>
        Nessuno = 0,
        /// <summary>
        /// Primo firmatario
        /// </summary>
        Primo = 1,
        /// <summary>
        /// Secondo firmatario
        /// </summary>
        Secondo = 2,
        UtenteAnagrafica = 3
    }
}
