/*
 * Sources a product discount can come from, numbered 0 to 8 without gaps; Nessuno, value 0, is the
 * default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoScontoProdotto
    {
        Nessuno = 0,//=> NON UTILIZZATO
        ScontoListino = 1,
        ScontoAnagrafica = 2,
        ScontoProdotto = 3,
        ScontoUltimaOperazione = 4,
        MatriceSconti = 5,
        ScontoPromozione = 6 ,
        Manuale = 7,
        ScontoComplessivo = 8
    }
}
