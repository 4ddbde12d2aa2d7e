/*
 * Legal form of an agent; Agente is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaAgente
    {
        Agente = 0,
        SocietaDiPersone = 1,
        SocietaDiCapitali = 2,
        AgenzieConsorzi = 3
    }
}
