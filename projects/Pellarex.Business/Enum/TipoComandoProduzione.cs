namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of production command (PRDComandiProduzioneTeste.TipoComando). The SQL reads 1 to 4 as the
    /// phase and pause commands: ComandoInizioFase = 1, ComandoFineFase = 2, ComandoInizioPausa = 3,
    /// ComandoFinePausa = 4; Undef (not set) is 0. The other members follow the order first met.
    /// </summary>
    public enum TipoComandoProduzione
    {
        Undef = 0,

        ComandoInizioFase = 1,

        ComandoFineFase = 2,

        ComandoInizioPausa = 3,

        ComandoFinePausa = 4,

        GenericoInterno = 5,

        OperationCompletion = 6,

        GenericLabor = 7,

        ExpenseClosing = 8,

        HourClosing = 9,

        GestionePacking = 10,

        ComandoAvanzamentoSemilavorato = 11,

        ComandoAvanzamentoFasi = 12,

        ComandoAvanzamentoFasiEVersamentoProdFinito = 13,

        ComandoVersamentoProdottoFinito = 14,

        IniMov = 15,

        FinMov = 16,
    }
}
