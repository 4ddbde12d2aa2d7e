namespace Pellarex.Servizi
{
    /// <summary>
    /// Column names of CSPNumerazioniMov, the fixed-asset movement numberings, as the report
    /// filters name them (nameof).
    /// </summary>
    public static class DBCSPNumerazioniMov
    {
        public const string CodEsercizio = "CodEsercizio";
        public const string CodClasse = "CodClasse";
    }
}
