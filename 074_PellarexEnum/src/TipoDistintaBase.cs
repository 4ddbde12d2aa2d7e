namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; DistintaBaseNeutra = 4 is the highest DistintaBase kind.
    /// </summary>
    public enum TipoDistintaBase
    {
        Nessuno = 0,

        DistintaBase = 1,

        DistintaBaseKit = 2,

        DistintaBaseBundle = 3,

        DistintaBaseNeutra = 4,
    }
}
