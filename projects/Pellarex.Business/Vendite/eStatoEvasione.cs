namespace Pellarex.Vendite
{
    /// <summary>
    /// Row-state filter of the customer order reports (StatoRigaOrdine, kept as an int): all
    /// rows, rows still wholly to be fulfilled, partly fulfilled rows, rows to be fulfilled.
    /// The supplier order reports read the same numbers.
    /// </summary>
    public enum eStatoEvasione
    {
        Tutti = 0,
        DaEvadere = 1,
        Parziali = 2,
        Evase = 3
    }
}
