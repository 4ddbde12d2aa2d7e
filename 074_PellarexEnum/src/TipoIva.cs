namespace Pellarex.Enum
{
    /// <summary>
    /// Imponibile is 0, so default(TipoIva) treats a value as Imponibile.
    /// </summary>
    public enum TipoIva
    {
        Imponibile = 0,

        NonImponibile = 1,

        Esente = 2,

        Esclusa = 3
    }
}
