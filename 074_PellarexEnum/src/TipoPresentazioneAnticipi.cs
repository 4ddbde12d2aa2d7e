namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; Incasso and CessioneCredito are 1 and 2.
    /// </summary>
    public enum TipoPresentazioneAnticipi
    {
        Nessuno = 0,

        Incasso = 1,

        CessioneCredito = 2
    }
}
