namespace Pellarex.EstroAF
{
    /// <summary>
    /// Priorita' con cui il ricevente tratta un comando di risultato (ClientCommand.Priority).
    /// </summary>
    public enum CommandPriority
    {
        Medium
    }
}
