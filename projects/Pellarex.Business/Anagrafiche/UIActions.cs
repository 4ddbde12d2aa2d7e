namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Names of the card, wizard and context-menu actions the registry managers handle in
    /// OnAllowAction and OnAction, as the frame passes them (the other managers write them as text).
    /// </summary>
    public static class UIActions
    {
        public static class Command
        {
            public const string Ok = "Ok";
            public const string Cancel = "Cancel";
            public const string Save = "Save";
            public const string Insert = "Insert";
            public const string Modify = "Modify";
            public const string Delete = "Delete";
            public const string Duplicate = "Duplicate";
            public const string Refresh = "Refresh";
            public const string NextPhase = "NextPhase";
            public const string LastPhase = "LastPhase";
            public const string ApriAnticipay = "ApriAnticipay";
            public const string CMApriAnagrafica = "CMApriAnagrafica";
        }
    }
}
