/*
 * Kinds of answer a question can take, from a measure to a yes, no or not-applicable reply;
 * Nessuno, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoRisposta
    {
        Nessuno = 0,
        Misura = 1,
        Punti = 2,
        Attributo = 3,
        Check = 4,
        Info = 5,
        Difetto = 6,
        Lista = 7,
        MultiploTesto = 8,
        Sottoinsieme = 9,
        Documentazione = 10,
        Risposta = 11,
        RispostaSi_No_NA = 12
    }
}
