namespace Pellarex.Acquisti
{
    /// <summary>
    /// Date a report's date interval is read on. DataRegistrazione, the registration date, is the
    /// one the purchase reports and the multi-criteria search default to.
    /// </summary>
    public enum DateParameterTipoIntervallo
    {
        DataRegistrazione = 0,
    }
}
