namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuna is -1, so default(TipoPrimaNota) is Definitiva, not Nessuna.
    /// </summary>
    public enum TipoPrimaNota
    {
        Nessuna = -1,

        Definitiva = 0,

        Provvisoria = 1,

        /// <summary>
        /// Operazione con origine chiamata de parte di apportalibri per segnalare variazioni su una causale contabile di parimenti origine, cioè usata da modulo Gestionale per la chiamata
        /// </summary>
        Rettifica = 2,
        FatturaGenerica = 3,
        Tutte = 4,
        ContabilitàPro = 5,
        AcquistiVendite = 6,
        Beni = 7,
        Incompleta = 8,
        ProvvisorioPerContabilizzazione = 9,
        Attivo = 10,
        Default = 11,
        ContoCorrente = 12,
        Sospeso = 13,
        Contabile = 14,
        RateiRisconti = 15,
        PrimaNota = 16,
        ToNulls = 17,
        SoloDefinitive = 18,
        PrimaNotaStandard = 19,
        PrimeNoteEliminate = 20,
        PrimeNoteAperte = 21,
        Contabilità = 22,
        Extra = 23,
        Ctab = 24,
        AperturaContabile = 25,
        ChiusuraContabile = 26,
    }
}
