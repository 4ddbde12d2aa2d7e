namespace Pellarex.Analitica
{
    /// <summary>
    /// Names of the registry lookup views the analytic screens open on their code fields.
    /// </summary>
    public static class AnagraficheViews
    {
        public const string Esercizi = "Esercizi";
    }
}
