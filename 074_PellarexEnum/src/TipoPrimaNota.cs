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
        Tutti = 4,
        ContabilitàPro = 5,
        Entrambe = 6,
        AcquistiVendite = 7,
        Beni = 8,
        Incompleta = 9,
        ProvvisorioPerContabilizzazione = 10,
        Attivo = 11,
        Default = 12,
        ContoCorrente = 13,
        Sospeso = 14,
        Contabile = 15,
        TuttiIDocumenti = 16,
        RateiRisconti = 17,
        PrimaNota = 18,
        ToNulls = 19,
        DefinitivaPerDefinitiva = 20,
        ProvvisoriaPerDefinitiva = 21,
        SoloDefinitive = 22,
        PrimeNote = 23,
        PrimaNotaQualsiasi = 24,
        PrimaNotaStandard = 25,
        PrimeNoteEliminate = 26,
        PrimeNoteAperte = 27,
        Contabilità = 28,
        Extra = 29,
        Ctab = 30,
    }
}
