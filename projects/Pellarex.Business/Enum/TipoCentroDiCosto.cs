namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of cost centre (ANACentriCosto.TipoCentroDiCosto). No number is implied by the code, so
    /// the members follow the order first met.
    /// </summary>
    public enum TipoCentroDiCosto
    {
        Ribaltamento = 0,

        Interno = 1,
    }
}
