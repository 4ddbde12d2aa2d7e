namespace Pellarex.Enum
{
    /// <summary>
    /// How a transport cost row is computed; NonDefinito (0) is not set.
    /// </summary>
    public enum TipoCalcoloCostiTrasporto
    {
        NonDefinito = 0,

        CostoFisso = 1,

        CostoMinimoAutomatico = 2,
    }
}
