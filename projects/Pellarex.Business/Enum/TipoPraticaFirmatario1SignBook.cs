namespace Pellarex.Enum
{
    /// <summary>
    /// Possibili tipologie di firma pratica SignBook per il firmatario 1
    /// </summary>
    public enum TipoPraticaFirmatario1SignBook
    {
        /// <summary>
        /// Nessuna is 0 here, so FEA is 1, unlike 0 in TipoPraticaSignBook.
        /// </summary>
        Nessuna = 0,
        FEA = 1,
        FD = 2,
        FES = 3,
        Firma = 4,
        Solo_Appone = 5,
        Conferma = 6,
        FirmaUltimoLivello_FirmaTaratura = 7,
        Default = 8,
    }
}
