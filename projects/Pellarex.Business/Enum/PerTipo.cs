namespace Pellarex.Enum
{
    /// <summary>
    /// Grouping of the commission summary (by due date, customer, agent or article). No number is
    /// implied by the code, so the members follow the order first met.
    /// </summary>
    public enum PerTipo
    {
        Scadenze = 0,

        Cliente = 1,

        Agente = 2,

        Articolo = 3,
    }
}
