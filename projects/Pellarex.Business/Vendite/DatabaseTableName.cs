namespace Pellarex.Vendite
{
    /// <summary>
    /// Database tables the sales managers name in their lookup filters and numbering lookups.
    /// </summary>
    public static class DatabaseTableName
    {
        public const string STDBollettari = "STDBollettari";
        public const string STDClassiOrdini = "STDClassiOrdini";
        public const string COGNumerazioniIva = "COGNumerazioniIva";
        public const string COGNumerazioniExtra = "COGNumerazioniExtra";
        public const string MAGContributiConai = "MAGContributiConai";
        public const string ANAMatriceCommesse = "ANAMatriceCommesse";
    }
}
