namespace Pellarex.Enum
{
    /// <summary>
    /// What a CBI bank causal means for a bill (collection, unpaid ...). None is 0; the others follow
    /// the order first met.
    /// </summary>
    public enum TipoCausaleCBIEffetto
    {
        None = 0,

        Incasso = 1,

        Insoluto = 2,

        IncassoSbf = 3,

        Effetto = 4,
    }
}
