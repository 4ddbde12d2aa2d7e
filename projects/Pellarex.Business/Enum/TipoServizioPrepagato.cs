/*
 * Prepaid service handling modes, numbered 0 to 9 without gaps; Nessuno, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoServizioPrepagato
    {
        Nessuno = 0,
        Prepagato = 1,
        Detratto = 2,
        RinnovoAutomatico = 3,
        ServiziAPiè = 4,
        Saldo = 5,
        Abbonamento = 6,
        DEFINITO = 7,
        ProgressiviValore = 8,
        ArticoloDelKit = 9
    }
}
