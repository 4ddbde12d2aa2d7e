/*
 * Values 1 to 8 match TipoSincronizzazioneConnettoreTilby by name and number, but here 0 is Tutti
 * and 9 is EntryPrimaNota rather than OrdiniAggiornatiClessidra.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSincronizzazioneConnettoreTilbyReport
    {
        Tutti = 0,
        AliquoteIva = 1,
        AnagraficheArticoli = 2,
        AnagraficheClienti = 3,
        CategorieMerceologiche = 4,
        CondizioniPagamento = 5,
        Listini = 6,
        Reparti = 7,
        Scontrini = 8,
        EntryPrimaNota = 9,
        UnioneContanti = 10,
    }
}
