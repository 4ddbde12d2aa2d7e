namespace Pellarex.Enum
{
    /// <summary>
    /// Document state filter of the production orders in the needs analysis; NonSelezionato (0) applies
    /// none.
    /// </summary>
    public enum StatoDocumentoAnalisiFabbisogni
    {
        NonSelezionato = 0,
    }
}
