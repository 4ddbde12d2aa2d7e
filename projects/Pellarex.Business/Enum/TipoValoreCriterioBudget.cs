/*
 * Budget criterion fields; Nessuno is 0, and no member has the value 1 or 3, so casting either
 * number gives a value with no name.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoValoreCriterioBudget
    {
        Nessuno = 0,
        CodArea = 2,
        CodCatCliente = 4,
        CodCatFornitore = 5,
        IdCliente = 6,
        IdFornitore = 7,
        IdAgente = 8,
        CodCatMerc = 9,
        CodCatStat = 10,
        CodFamiglia = 11,
        CodClasse = 12,
        CodArt = 13,
        CodMarca = 14,
        CodModello = 15,
        CodNatura = 16
    }
}
