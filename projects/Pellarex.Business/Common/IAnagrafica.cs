/*
 * Declares the property contract for a registry record. It covers an id, a currency, company
 * names, contacts, the address, TipoNazione and tax codes. It also has six short-typed members
 * (Cliente, Fornitore, Agente, Leads, Vettore, CassaCorrispettivi) and a settable IsValid flag. It
 * has only accessors, so how IsValid gets its value is left to implementations.
 */
using Pellarex.Enum;

namespace Pellarex.Common
{
    public interface IAnagrafica
    {
        int IdAnagrafica { get; set; }
        string Divisa { get; set; }
        string RagioneSociale { get; set; }
        string RagioneSociale2 { get; set; }
        string Nazione { get; set; }
        string Telefono { get; set; }
        string Telefono2 { get; set; }
        string Portatile { get; set; }
        string Fax { get; set; }
        string E_mail { get; set; }
        string Internet { get; set; }
        string Lingua { get; set; }
        short Cliente { get; set; }
        short Fornitore { get; set; }
        short Agente { get; set; }
        short Leads { get; set; }
        short Vettore { get; set; }
        short CassaCorrispettivi { get; set; }
        string Localita { get; set; }
        string Cap { get; set; }
        TipoNazione TipoNazione { get; set; }
        string PartitaIva { get; set; }
        string CodiceFiscale { get; set; }
        string Citta { get; set; }
        string Indirizzo { get; set; }
        string Provincia { get; set; }
        bool IsValid { get; set; }
    }
}
