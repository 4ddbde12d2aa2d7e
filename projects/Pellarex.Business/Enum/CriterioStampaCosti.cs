namespace Pellarex.Enum
{
    /// <summary>
    /// How the costs of a quote row are valued: Nessuno (0), or by price.
    /// </summary>
    public enum CriterioStampaCosti
    {
        Nessuno = 0,

        Prezzo = 1,
    }
}
