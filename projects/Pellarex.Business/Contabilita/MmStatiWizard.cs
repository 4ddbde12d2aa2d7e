namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi degli stati dei wizard di contabilità.
    /// </summary>
    public static class MmStatiWizard
    {
        public const string Impostazioni = "Impostazioni";

        public const string Simulazione = "Simulazione";

        public const string Filtri = "Filtri";

        public const string ListaControllo = "ListaControllo";
    }
}
