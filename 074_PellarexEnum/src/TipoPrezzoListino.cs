namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; RicaricoLordo and RicaricoNetto are 2 and 3.
    /// </summary>
    public enum TipoPrezzoListino
    {
        Nessuno = 0,

        PrezzoDefinito = 1,

        RicaricoLordo = 2,

        RicaricoNetto = 3,
    }
}
