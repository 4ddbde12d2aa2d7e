namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; TrePerDue and Prezzo are 1 and 2.
    /// </summary>
    public enum TipoPromozione
    {
        Nessuno = 0,

        TrePerDue = 1,

        Prezzo = 2,
    }
}
