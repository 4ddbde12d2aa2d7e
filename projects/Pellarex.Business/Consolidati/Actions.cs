namespace Pellarex.Consolidati
{
    /// <summary>
    /// Nomi delle azioni delle videate dei consolidati, come le ricevono i gestori e come le
    /// chiedono ai loro engine.
    /// </summary>
    public static class Actions
    {
        public const string Cancel = "Cancel";

        public const string Execute = "Execute";

        public const string Modify = "Modify";

        public const string Refresh = "Refresh";

        public const string Save = "Save";
    }
}
