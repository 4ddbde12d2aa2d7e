namespace Pellarex.Magazzino
{
    /// <summary>
    /// Nomi delle azioni delle viste di magazzino, come arrivano a CheckEntity e OnAction.
    /// </summary>
    public static class ActionName
    {
        public const string Refresh = "Refresh";

        public const string Save = "Save";
    }
}
