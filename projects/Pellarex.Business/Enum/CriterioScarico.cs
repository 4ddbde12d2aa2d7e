namespace Pellarex.Enum
{
    /// <summary>
    /// Criterion for the automatic unloading of lots and serial numbers. Nessuno (no criterion) is 0;
    /// the others follow the order first met.
    /// </summary>
    public enum CriterioScarico
    {
        Nessuno = 0,

        Disponibile = 1,

        FIFO = 2,

        LIFO = 3,

        EXPIRY = 4,

        Data = 5,

        FEFO = 6,
    }
}
