namespace Pellarex.Agenti
{
    /// <summary>
    /// Names of the wizard and modal actions the agents' managers handle.
    /// </summary>
    public static class ActionNames
    {
        public const string FirstPhase = "FirstPhase";
        public const string PreviousPhase = "PreviousPhase";
        public const string NextPhase = "NextPhase";
        public const string LastPhase = "LastPhase";
        public const string Ok = "Ok";
    }
}
