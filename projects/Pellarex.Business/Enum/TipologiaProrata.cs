/*
 * Pro-rata treatment kinds; Esente is 0 and so the default, while None is 6.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaProrata
    {
        Esente = 0,
        OperazionePartecipa = 1,
        OperazioneArt11 = 2,
        OperazioneNonPartecipa = 3,
        EsenteNonProRata = 4,
        EsenteProRata = 5,
        None = 6,
    }
}
