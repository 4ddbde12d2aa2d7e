using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Ordinario = 0 is the default payment situation for an order.
    /// </summary>
    public enum TipoSituazionePagamentoOrdini
    {
        Ordinario = 0,
        AttesaPagamentoAnticipato = 1,
        PagatoAnticipato = 2
    }
}
