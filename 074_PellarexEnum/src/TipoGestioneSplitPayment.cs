namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuna is 0; AllIncasso and EmissioneFattura are 1 and 2.
    /// </summary>
    public enum TipoGestioneSplitPayment
    {
        Nessuna = 0,

        AllIncasso = 1,

        EmissioneFattura = 2
    }
}
