namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the context-menu actions of the sales managers.
    /// </summary>
    public static class ContextMenuActions
    {
        public const string CMVisualizzaAnagrafica = "CMVisualizzaAnagrafica";
        public const string CMVisualizzaContratto = "CMVisualizzaContratto";
    }
}
