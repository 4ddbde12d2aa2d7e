namespace Pellarex.Enum
{
    /// <summary>
    /// Emission state filter of the document lists.
    /// </summary>
    public enum StatoEmissioneDocumento
    {
        FatturaNonEmessa = 0,
    }
}
