namespace Pellarex.Analitica
{
    /// <summary>
    /// Nomi delle colonne delle sottocommesse (tabella ANAMatriceCommesse).
    /// </summary>
    public static class SottoCommessaNames
    {
        public const string CodCommessa = "CodCommessa";
    }
}
