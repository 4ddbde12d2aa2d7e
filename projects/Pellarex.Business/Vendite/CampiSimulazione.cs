namespace Pellarex.Vendite
{
    /// <summary>
    /// Packaging columns of the simulated document rows.
    /// </summary>
    public static class CampiSimulazione
    {
        public const string NUMERO_COLLI = "NumeroColli";
        public const string PESO_NETTO = "PesoNetto";
        public const string PESO_LORDO = "PesoLordo";
        public const string CUBAGGIO = "Cubaggio";
    }
}
