namespace Pellarex.Enum
{
    /// <summary>
    /// Categories of personal data of a processing record (column CategorieDati of the registry of
    /// processing activities). The code names no member: the value comes from the stored column.
    /// </summary>
    public enum TipoCategorieDati
    {
    }
}
