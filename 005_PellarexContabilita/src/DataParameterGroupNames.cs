namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi dei gruppi di DataParameter usati dalle entity di stampa: "LocationParameters" per i
    /// parametri passati al report, "Formulas" per le formule del report.
    /// </summary>
    public static class DataParameterGroupNames
    {
        public const string LocationParameters = "LocationParameters";

        public const string Formulas = "Formulas";
    }
}
