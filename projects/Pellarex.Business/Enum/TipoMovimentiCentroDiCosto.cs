namespace Pellarex.Enum
{
    /// <summary>
    /// Cost-centre movement kinds, final or forecast, that the reallocation plan report offers as
    /// origin and destination (values in the order the code first names them: no stored number found).
    /// </summary>
    public enum TipoMovimentiCentroDiCosto
    {
        Consuntivo = 0,
        Previsionale = 1,
    }
}
