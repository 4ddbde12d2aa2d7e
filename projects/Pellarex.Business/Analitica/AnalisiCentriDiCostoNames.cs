namespace Pellarex.Analitica
{
    /// <summary>
    /// Nomi delle proprietà di AnalisiCentriDiCostoEntity, come le danno le sue notifiche di modifica.
    /// </summary>
    public static class AnalisiCentriDiCostoNames
    {
        public const string CentroDiCosto = "CentroDiCosto";
        public const string ConsideraChiusureParziali = "ConsideraChiusureParziali";
        public const string Provvisori = "Provvisori";
    }
}
