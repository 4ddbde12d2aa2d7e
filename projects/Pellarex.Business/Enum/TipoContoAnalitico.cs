namespace Pellarex.Enum
{
    /// <summary>
    /// How the analytic chart of accounts is kept (not kept, inside the accounting chart, specific,
    /// synchronised), and the account levels of the allocation plans.
    /// </summary>
    public enum TipoContoAnalitico
    {
        NonGestito = 0,

        Unificato = 1,

        SpecificoPerAnalitica = 2,

        Sincronizza_trasparente = 3,

        Auto = 4,

        Mastro = 5,

        Conto = 6,

        SottoConto = 7,
    }
}
