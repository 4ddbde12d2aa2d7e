namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager
    {
        /// <summary>
        /// Nomi delle schede aperte dal movimento con ShowCard e delle viste dei suoi browser. Ogni costante vale il proprio nome.
        /// </summary>
        public static class CustomViews
        {
            public const string CasseCorrispettivi = "CasseCorrispettivi";
            public const string GestioneDistintaBase = "GestioneDistintaBase";
            public const string GestioneDistintaBaseBundle = "GestioneDistintaBaseBundle";
            public const string GestioneDistintaBaseKit = "GestioneDistintaBaseKit";
            public const string GestioneDistintaBaseNeutra = "GestioneDistintaBaseNeutra";
        }
    }
}
