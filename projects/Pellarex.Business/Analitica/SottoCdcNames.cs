namespace Pellarex.Analitica
{
    /// <summary>
    /// Nomi delle colonne dei sottocentri di costo (tabella ANAMatriceCentriCosto).
    /// </summary>
    public static class SottoCdcNames
    {
        public const string CodCdc = "CodCdc";
    }
}
