namespace Pellarex.Enum
{
    /// <summary>
    /// Expiry state of a lot or serial, passed as it is to MAGRPTLottiMatricoleInScadenza; no code
    /// names a value.
    /// </summary>
    public enum StatoScadenzaDettaglio
    {
    }
}
