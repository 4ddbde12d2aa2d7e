namespace Pellarex.Servizi
{
    /// <summary>
    /// Names of the actions the bulk product update screen handles, as the frame and its context
    /// menu pass them and as the engine (ModificheMassiveProdottiEngine) reads them.
    /// </summary>
    public static class Globals
    {
        public const string ActionSave = "Save";
        public const string ActionRefresh = "Refresh";
        public const string ActionCancel = "Cancel";
        public const string ActionClean = "Clean";
        public const string CMReplicaValore = "CMReplicaValore";
    }
}
