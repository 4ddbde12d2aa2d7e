namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of party of the due-dates dashboard. Vuoto (no party, accounts only) is 0; customers and
    /// suppliers take the numbers of TipoAnagrafica (1 and 2); Tutti follows.
    /// </summary>
    public enum TipoAnagraficaCruscotto
    {
        Vuoto = 0,

        Clienti = 1,

        Fornitori = 2,

        Tutti = 3,
    }
}
