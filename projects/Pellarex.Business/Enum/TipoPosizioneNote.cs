/*
 * Lists note positions numbered 0 to 21 with no gaps.
 */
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

        /// <summary>
        /// RigheInizio = 3 sits just above Nessuna = 2, so no numeric range separates real
        /// positions from Nessuna. Test for Nessuna by equality.
        /// </summary>
        RigheInizio = 3,
        All = 4,
        Documento = 5,
        Creazione = 6,
        NoteInRiga = 7,
        /// <summary>
        /// Inizio = 8 and RigheInizio = 3 are distinct values.
        /// </summary>
        Inizio = 8,
        UltimoDocumento = 9,
        DaAnalizzare = 10,
        UltimaRiga = 11,
        DaImpostazioneAnagrafica = 12,
        PrimaRiga = 13,
        AggiungeRigheRiferimentoNotaArticoloInizio = 14,
        Normale = 15,
        AggiungeRigheSoloPerArticoliStessoCodArtPadre = 16,
        AggiungeRigheRiferimentoDocPrec = 17,
        StampaNote = 18,
        StampaflaggNote = 19,
        Multipla = 20,
        Riga = 21,
    }
}
