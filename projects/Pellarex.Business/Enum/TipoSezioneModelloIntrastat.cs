/*
 * Sections and lists of the Intrastat form, numbered 0 to 12 without gaps; IntraBis, value 0, is
 * the default for a field that was never set.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSezioneModelloIntrastat
    {
        IntraBis = 0,
        IntraTer = 1,
        IntraQuater = 2,
        IntraQuinquies = 3,
        IntraSexsies = 4,
        ListaAcquisti = 5,
        ListaCCv_Acquisti = 6,
        ListaCCv_Vendite = 7,
        ListaCallOffStock = 8,
        ListaVendite = 9,
        MerciInviate = 10,
        ServiziVendita = 11,
        Dispatch = 12,
    }
}
