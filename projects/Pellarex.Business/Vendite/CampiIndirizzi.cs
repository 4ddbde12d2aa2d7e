namespace Pellarex.Vendite
{
    /// <summary>
    /// Columns of the registry addresses.
    /// </summary>
    public static class CampiIndirizzi
    {
        public const string TIPO_INDIRIZZO = "TipoIndirizzo";
    }
}
