namespace Pellarex.Produzione
{
    /// <summary>
    /// Names of the states of the finished-product receipt wizard (VersamentoProdottiFinitiEntity),
    /// as its entity lists them in step order, and of its settings group.
    /// </summary>
    public static class VersamentoProdottiFinitiStates
    {
        public const string Filtri = "Filtri";

        /// <summary>
        /// The settings; the entity lists no state of this name.
        /// </summary>
        public const string Impostazioni = "Impostazioni";

        public const string Selezione = "Selezione";

        public const string ListaControllo = "ListaControllo";

        public const string Esito = "Esito";
    }
}
