/*
 * Processing kinds; ContiPatrimoniali, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaElaborazioneBilanciaValutaria
    {
        ContiPatrimoniali = 0,
        Scadenze = 1,
        Errori = 2,
        Aggiornamento = 3,
        Previsionale = 4,
    }
}
