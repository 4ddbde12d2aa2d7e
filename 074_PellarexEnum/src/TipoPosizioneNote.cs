namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuna is 2, not 0; default(TipoPosizioneNote) is RigheFine.
    /// </summary>
    public enum TipoPosizioneNote
    {
        RigheFine = 0,

        InFondo = 1,

        Nessuna = 2,

        RigheInizio = 3,
        All = 4,
        FondoPagina = 5,
        Documento = 6,
        Creazione = 7,
        NoteInRiga = 8,
        Inizio = 9,
        InTesta = 10,
        Predefinita = 11,
        UltimoDocumento = 12,
        DaAnalizzare = 13,
        UltimaRiga = 14,
        DaImpostazioneAnagrafica = 15,
        PrimaRiga = 16,
        AggiungeRigheRiferimentoNotaArticoloInizio = 17,
        Normale = 18,
        AggiungeRigheSoloPerArticoliStessoCodArtPadre = 19,
        AggiungeRigheRiferimentoDocPrec = 20,
        StampaNote = 21,
        StampaflaggNote = 22,
        Multipla = 23,
        Riga = 24,
        Sotto = 25,
        Sopra = 26,
    }
}
