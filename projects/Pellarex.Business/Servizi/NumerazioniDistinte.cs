namespace Pellarex.Servizi
{
    /// <summary>
    /// Column names of COGNumerazioniDistinte, the bank slip numberings, as the report filters name
    /// them (nameof).
    /// </summary>
    public static class NumerazioniDistinte
    {
        public const string TipoDocumento = "TipoDocumento";
    }
}
