/*
 * Plain mutable data holder for a due date, two decimal amounts, a payment-type code with its
 * description, and a boolean flag.
 */
using System;

namespace Pellarex.Scadenziario
{
    internal class InfoRate
    {
        internal DateTime dataScadenza;
        internal decimal importo;
        internal decimal importoVB;
        internal Int16 tipoPagamento;
        internal string descrizioneTipoPagamento;
        internal bool effetto;
    }
}
