namespace Pellarex.Acquisti
{
    /// <summary>
    /// Emission state of a purchase request (RdA) the layout prints, sent as an int.
    /// </summary>
    public static class StatoEmissioneRDAInfo
    {
        public enum Stato
        {
            Confermata = 0
        }
    }
}
