namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of a column of a notes-to-accounts table.
    /// </summary>
    public enum TipoColonnaNotaIntegrativa
    {
        Valori = 0,

        Saldo = 1,

        Residuo = 2,
    }
}
