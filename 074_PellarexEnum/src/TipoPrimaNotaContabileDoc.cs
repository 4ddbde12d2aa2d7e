namespace Pellarex.Enum
{
    /// <summary>
    /// Tutte is 2, not 0; default(TipoPrimaNotaContabileDoc) is Contabile.
    /// </summary>
    public enum TipoPrimaNotaContabileDoc
    {
        Contabile = 0,

        Documento = 1,

        Tutte = 2,
    }
}
