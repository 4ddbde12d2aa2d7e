/*
 * Fee timing kinds; Posticipato is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaCanone
    {
        Posticipato = 0,
        Anticipato = 1,
        Vencuto = 2
    }
}
