namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the wizard and card actions the sales managers handle in OnBeforeAction,
    /// OnAction and OnAfterAction.
    /// </summary>
    public static class ActionCommands
    {
        public const string FirstPhase = "FirstPhase";
        public const string NextPhase = "NextPhase";
        public const string LastPhase = "LastPhase";
        public const string OpenState = "OpenState";
        public const string SaveState = "SaveState";
        public const string Clean = "Clean";
    }
}
