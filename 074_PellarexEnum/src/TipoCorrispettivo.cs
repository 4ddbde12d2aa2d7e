namespace Pellarex.Enum
{
    /// <summary>
    /// AScorporo is 0 and the default; NoCorrispettivo is 2, not zero.
    /// </summary>
    public enum TipoCorrispettivo
    {
        AScorporo = 0,

        Ventilato = 1,

        NoCorrispettivo = 2,
    }
}
