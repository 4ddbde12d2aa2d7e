namespace Pellarex.Enum
{
    /// <summary>
    /// Encoding of a bank file; any value other than UTF8 writes code page 1252.
    /// </summary>
    public enum TipoCodifica
    {
        UTF8 = 0,
    }
}
