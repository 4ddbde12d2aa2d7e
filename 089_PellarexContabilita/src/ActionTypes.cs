namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi delle azioni dei gestori di contabilità.
    /// </summary>
    public static class ActionTypes
    {
        public const string Save = "Save";

        public const string Insert = "Insert";

        public const string Modify = "Modify";

        public const string CMApriPrimaNota = "CMApriPrimaNota";

        public const string CMApriDocumento = "CMApriDocumento";

        public const string Duplicate = "Duplicate";
    }
}
