using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno = 0 is the default; Prepagato 1 and Detratto 2 are distinct.
    /// </summary>
    public enum TipoServizioPrepagato
    {
        Nessuno = 0,
        Prepagato = 1,
        Detratto = 2,
        UtilizzoDaParteDelCliente = 3,
        Emissione = 4,
        RinnovoAutomatico = 5,
        PrepagatoInEntrata = 6,
        ServiziAPiè = 7,
        Saldo = 8,
        Abbonamento = 9,
        DEFINITO = 10,
        ProgressiviValore = 11,
        ArticoloDelKit = 12
    }
}
