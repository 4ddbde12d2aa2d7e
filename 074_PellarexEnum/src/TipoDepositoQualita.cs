namespace Pellarex.Enum
{
    /// <summary>
    /// Operativo is 0, so an unset TipoDepositoQualita reads as Operativo.
    /// </summary>
    public enum TipoDepositoQualita
    {
        Operativo = 0,

        Transito = 1,

        Qualita = 2,
    }
}
