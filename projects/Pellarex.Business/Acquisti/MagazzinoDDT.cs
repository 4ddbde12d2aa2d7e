namespace Pellarex.Acquisti
{
    /// <summary>
    /// Values of the warehouse-state filter of the received DDT reports (StatoMagazzino, an
    /// int): 0 only DDTs not yet registered in the warehouse, 1 only registered ones, 2 both,
    /// the value the reports start with. The issued DDT report reads the same numbers.
    /// </summary>
    public static class MagazzinoDDT
    {
        public const int NonRegistrato = 0;
        public const int Registrato = 1;
        public const int Entrambi = 2;
    }
}
