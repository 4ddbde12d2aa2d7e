/*
 * Kinds of record a ribaltamento works on; NonDefinito, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaRibaltamento
    {
        NonDefinito = 0,
        MovimentoCDC = 1,
        MovimentoCom = 2,
        PrimaNota = 3,
        MovimentoMag = 4,
        Conti = 5,
        ContoAnalitico = 6,
        GeneraleSaldi = 7,
    }
}
