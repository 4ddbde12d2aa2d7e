namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the steps of the document-generating wizards.
    /// </summary>
    public static class STD3NStatesConst
    {
        public const string FILTRI = "Filtri";
        public const string SIMULAZIONE = "Simulazione";
        public const string LISTA_CONTROLLO = "ListaControllo";
        public const string ESITO = "Esito";
    }
}
