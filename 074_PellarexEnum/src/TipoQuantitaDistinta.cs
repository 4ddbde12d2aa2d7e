namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; Unitaria and Percentuale are 1 and 2.
    /// </summary>
    public enum TipoQuantitaDistinta
    {
        Nessuno = 0,

        Unitaria = 1,

        Percentuale = 2,
    }
}
