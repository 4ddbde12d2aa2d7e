namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of a production-order progress movement (order progress, material withdrawal, finished-
    /// product deposit, ...).
    /// </summary>
    public enum TipoAvanzamento
    {
        Ordine = 0,

        Prelievo = 1,

        Versamento = 2,

        Evasione = 3,

        Completamento = 4,

        Chiuso = 5,

        ControlloAvanzamentoTerzista = 6,

        NuovoScarico = 7,

        Totale = 8,
    }
}
