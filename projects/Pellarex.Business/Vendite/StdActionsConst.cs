namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the wizard actions and of the context-menu action that opens the source document.
    /// </summary>
    public static class StdActionsConst
    {
        public const string CM_VISUALIZZA_TESTE_DOCUMENTO = "CMVisualizzaTesteDocumento";
        public const string NEXT_PHASE = "NextPhase";
        public const string LAST_PHASE = "LastPhase";
        public const string OPEN_STATE = "OpenState";
        public const string SAVE_STATE = "SaveState";
    }
}
