namespace Pellarex.Analitica
{
    /// <summary>
    /// Names of the validity filter on the analytic chart of accounts (ANAPianoConti): the field
    /// FineValidita and the two parameter names, a date from the application date on and an empty
    /// date, that the managers join with OR.
    /// </summary>
    public static class PdcaNames
    {
        public const string FineValidita = "FineValidita";
        public const string DataFineValidita = "DataFineValidita";
        public const string FineValiditaNulla = "FineValiditaNulla";
    }
}
