namespace Pellarex.Enum
{
    /// <summary>
    /// Stock state filter of the document lists.
    /// </summary>
    public enum StatoMagazzinoDocumento
    {
        DaNonScaricare = 0,
    }
}
