namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; ResoCliente = 4 ends a contiguous range.
    /// </summary>
    public enum TipoRapportoCollaudo
    {
        Nessuno = 0,

        Ingresso = 1,

        Produzione = 2,

        Versamento = 3,

        ResoCliente = 4,
        Accettazione = 5,
        DichiarazioneEsterna = 6,
        Collaudo = 7,
        RipetizioneCollaudo = 8,
        RitornoEsterna = 9,
        AvanzamentoInterno = 10,
        Controllo = 11
    }
}
