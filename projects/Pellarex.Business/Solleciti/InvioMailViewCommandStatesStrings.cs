namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi di comandi, colonne, stati e sezioni delle videate dei solleciti.
    /// </summary>
    public static class InvioMailViewCommandStatesStrings
    {
        public const string Esito = "Esito";

        public const string ListaControllo = "ListaControllo";
    }
}
