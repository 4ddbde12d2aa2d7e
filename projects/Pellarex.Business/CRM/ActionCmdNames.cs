namespace Pellarex.CRM
{
    /// <summary>
    /// Names of the actions the CRM screens handle: the buttons and context-menu commands they
    /// receive, and the actions they ask of their engines (ConfermaAttivitaCalendarioEngine runs
    /// "Conferma").
    /// </summary>
    public static class ActionCmdNames
    {
        public const string Ok = "Ok";
        public const string Refresh = "Refresh";
        public const string Conferma = "Conferma";
        public const string CMCancellaAttivita = "CMCancellaAttivita";
        public const string CMVisualizzaAttivita = "CMVisualizzaAttivita";
    }
}
