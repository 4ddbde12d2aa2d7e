/*
 * Sync scopes for the Tilby connector, numbered 0 to 9 without gaps; Nessuno, value 0, is the
 * default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSincronizzazioneConnettoreTilby
    {
        Nessuno = 0,
        AliquoteIva = 1,
        AnagraficheArticoli = 2,
        AnagraficheClienti = 3,
        CategorieMerceologiche = 4,
        CondizioniPagamento = 5,
        Listini = 6,
        Reparti = 7,
        Scontrini = 8,
        OrdiniAggiornatiClessidra = 9
    }
}
