namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0, so an unassigned TipoControparte field reads as Nessuno.
    /// </summary>
    public enum TipoControparte
    {
        Nessuno = 0,

        Cliente = 1,

        Fornitore = 2,

        CassaCorrispettivi = 3,
    }
}
