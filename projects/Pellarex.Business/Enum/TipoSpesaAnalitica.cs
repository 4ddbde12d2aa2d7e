/*
 * Analytic charge codes, all negative from -1 to -6; no member is 0, so
 * default(TipoSpesaAnalitica) has no name.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSpesaAnalitica
    {
        SpeseBolli = -1,
        SpeseIncasso = -2,
        SpeseSpedizione = -3,
        SpeseImballo = -4,
        SpeseAccessorie = -5,
        SpeseVarie = -6
    }
}
