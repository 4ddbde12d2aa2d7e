/*
 * Fixed-asset categories, numbered 0 to 13 without gaps; Nessuno, value 0, is the default, and
 * Tutti at 5 sits among the categories.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaCespite
    {
        Nessuno = 0,
        Materiale = 1,
        Immateriale = 2,
        ManutenzioneStraordinaria = 3,
        AltriBeni_NC = 4,
        Tutti = 5,
        Normale = 6,
        NormaleVeicoliTerreni = 7,
        CESPITE = 8,
        RIPARTIZIONE = 9,
        ConMatricola = 10,
        Immobilizzazioni = 11,
        BeneNellInventario = 12,
        RisparmioPluriennale = 13,
    }
}
