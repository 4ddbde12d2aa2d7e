namespace Pellarex.Enum
{
    /// <summary>
    /// Layout of a reclassified balance sheet.
    /// </summary>
    public enum TipoBilancioRiclassificato
    {
        Scalare = 0,

        Contrapposto = 1,

        DiDestinazione = 2,

        Interno = 3,

        Financial = 4,

        Reclassified = 5,

        NodoPrincipale = 6,
    }
}
