/*
 * Two overridable defaults give the unit value of an analytic cost or revenue line by looking up
 * product price and discount data through AlbeTorCommon.GetPrezziScontiProdotto for a given date,
 * product, quantity, unit and exchange rate. The valuation criterion goes to the product price
 * type or to the processing price type, depending on the article kind. A lookup that is not valid
 * gives zero. The revenue value is then passed through ApplicaImposta with the line id.
 */
using System;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Analitica
{
    public partial class PreventivazioneManagerBase : Pellarex.EstroAF.UIManagerBase
    {
        /// <summary>
        /// Cost default: the supplier id goes to the lookup. For a Lavorazione with criterion 2,
        /// the product price type gets 0 and the processing price type gets 2. For an Articolo or
        /// ParteRicambio it is the other way round. Any other article kind gets 0 for both.
        /// </summary>
        protected virtual decimal GetDefaultValoreUnitarioCosto(string categoriaMerceologica
            , DateTime dataRegistrazione, string codiceProdotto, decimal quantita, string unitaMisura, decimal fattoreConversione, Cambio cambio, short criterioValorizzazione
            , int idAnagraficaFornitore
            , TipoArticolo tipoArticolo
            , decimal idRiga)
        {
            //Recupero il valore unitario dal prezzo sconto prodotto tenendo conto delle specifiche impostazioni.
            PrezziScontiProdottoRigaDocumento psp = AlbeTorCommon.GetPrezziScontiProdotto(mServerCommand.AlbeTor, categoriaMerceologica, dataRegistrazione, codiceProdotto, quantita, unitaMisura, fattoreConversione
                , TipologiaDocumento.Nessuno, tipoArticolo, (TipoPrezzoProdotto)(tipoArticolo == TipoArticolo.Articolo || tipoArticolo == TipoArticolo.ParteRicambio ? criterioValorizzazione : 0), (TipoPrezzoLavorazione)(tipoArticolo == TipoArticolo.Lavorazione || tipoArticolo == TipoArticolo.Recupero ? criterioValorizzazione : 0)
                , idAnagraficaFornitore, cambio);
            // An invalid lookup gives 0, not an exception, so callers always receive a number.
            return psp.IsValid ? psp.ValoreUnitario : 0;
        }

        /// <summary>
        /// Revenue default: the same lookup as the cost one, made as TipoAnagrafica.Cliente with
        /// the customer id and a false flag.
        /// </summary>
        protected virtual decimal GetDefaultValoreUnitarioRicavo(string categoriaMerceologica
            , DateTime dataRegistrazione, string codiceProdotto, decimal quantita, string unitaMisura, decimal fattoreConversione, Cambio cambio, short criterioValorizzazione
            , int idAnagrafica
            , TipoArticolo tipoArticolo
            , decimal idRiga)
        {
            //Recupero il valore unitario dal prezzo sconto prodotto tenendo conto delle specifiche impostazioni.
            PrezziScontiProdottoRigaDocumento psp = AlbeTorCommon.GetPrezziScontiProdotto(mServerCommand.AlbeTor, categoriaMerceologica, dataRegistrazione, codiceProdotto, quantita, unitaMisura, fattoreConversione
                , TipologiaDocumento.Nessuno, tipoArticolo, (TipoPrezzoProdotto)(tipoArticolo == TipoArticolo.Articolo || tipoArticolo == TipoArticolo.ParteRicambio ? criterioValorizzazione : 0), (TipoPrezzoLavorazione)(tipoArticolo == TipoArticolo.Lavorazione || tipoArticolo == TipoArticolo.Recupero ? criterioValorizzazione : 0)
                , TipoAnagrafica.Cliente, idAnagrafica, false, cambio);
            // Zero is used when the lookup is not valid, and it still goes through ApplicaImposta
            // below.
            decimal prezzo = psp.IsValid ? psp.ValoreUnitario : 0;
            // The price is finished by ApplicaImposta for this article kind and line id, so the
            // result depends on that override too.
            return ApplicaImposta(prezzo, tipoArticolo, idRiga);
        }

        protected const decimal DIVISORE = 3600;
    }
}
