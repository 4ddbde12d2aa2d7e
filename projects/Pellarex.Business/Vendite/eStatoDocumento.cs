namespace Pellarex.Vendite
{
    /// <summary>
    /// Document-state filter of the customer order reports (StatoDocumento, kept as an int):
    /// StampeOrdiniClientiEngine keeps the closed documents for 0, the open ones for 1 and all
    /// of them for 2.
    /// </summary>
    public enum eStatoDocumento
    {
        Chiusi = 0,
        Aperti = 1,
        Tutti = 2
    }
}
