namespace Pellarex.Enum
{
    /// <summary>
    /// Schema of a reclassified balance sheet.
    /// </summary>
    public enum TipoBilancioRiclassificatoSchema
    {
        Nuovo = 0,

        Entrate = 1,
    }
}
