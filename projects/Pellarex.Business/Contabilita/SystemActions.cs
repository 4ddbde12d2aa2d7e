namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi delle azioni di sistema delle videate (conferma, annulla, aggiorna).
    /// </summary>
    public static class SystemActions
    {
        public const string Ok = "Ok";

        public const string Cancel = "Cancel";

        public const string Refresh = "Refresh";

        public const string Confirm = "Confirm";
    }
}
