namespace Pellarex.Enum
{
    /// <summary>
    /// What the production costs are booked on in analytics (roles, workers, machines, phases,
    /// centres). No number is implied by the code, so the members follow the order first met.
    /// </summary>
    public enum TipoConsuntivazioneProduzione
    {
        Ruoli = 0,

        Operai = 1,

        Macchinari = 2,

        Fasi = 3,

        Centri = 4,
    }
}
