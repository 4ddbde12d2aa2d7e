namespace Pellarex.Vendite
{
    /// <summary>
    /// Values of the issue-state filter of the delivered/received report
    /// (ConsegnatoRicevutoEntity.StatoEmissione, an int): 0 only documents not issued, 1 only
    /// issued ones, 2 both, which is the value the report starts with.
    /// </summary>
    public static class StatoEmissioneRicevutoDocumento
    {
        public const int NonEmesso = 0;
        public const int Emesso = 1;
        public const int Tutti = 2;
    }
}
