namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of activity exchanged with Fluida. NessunoDei (none) is 0; the others follow the order
    /// first met.
    /// </summary>
    public enum TipoAttivitaFluida
    {
        NessunoDei = 0,

        Fluida = 1,

        VersatoreSospensione = 2,

        Qualunque = 3,

        IntermediaEsterna = 4,

        LavorazioniInterne = 5,
    }
}
