/*
 * Payment situations of an order, numbered 0 to 9 without gaps; Ordinario, value 0, is the default
 * value.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSituazionePagamentoOrdini
    {
        Ordinario = 0,
        AttesaPagamentoAnticipato = 1,
        PagatoAnticipato = 2,
        Differito = 3,
        Saldo = 4,
        Abbinata = 5,
        SospesoOEsauritoPagamento = 6,
        Bloccato = 7,
        PagamentoRilevatoDocumento = 8,
        Proforma = 9,
    }
}
