/*
 * Works out a default purchase value for a product using one of four costing methods. It also
 * builds the Italian warning messages shown when a stock check fails for an article, for one
 * detail of it (lot, serial, location, variants) or for a serial number's ±1 bound. Each message
 * builder switches on TipoControlloDisponibilita, which selects available, presumed-available or
 * saleable wording. Each builder returns a MessageItem of type Warning with -1 as its second
 * argument, or null for any other enum value. The methods share no state; only
 * GeneraMessaggioDettaglio reads class data, through AlbeTor, and no call order is required
 * between them.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Data.SqlClient;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
    public partial class ArticoloMagazzinoDataLayer : DataLayerBase
    {
        #region Private       

        /// <summary>
        /// Returns a per-unit value for the product, chosen by tipoValoreAcquisto. Only the
        /// CostoAcquisto branch uses the unit conversion. The other branches pass the product, and
        /// for average and last cost also magazzinoDefault and dataDocumento, straight to their
        /// lookup helpers.
        /// </summary>
        private decimal DefaultValoreAcquisto(TipoValoreAcquisto tipoValoreAcquisto, DateTime dataDocumento, TipoRigaDocumento tipoRigaDocumento, string prodotto, string unitaMisuraBase, string unitaMisuraVendita, string unitaMisuraAcquisto, decimal fattoreConversioneVendita, string magazzinoDefault)
        {
            // A blank or whitespace product code returns 0 before any conversion or cost lookup
            // runs, so none of the helpers below is called for it.
            if (string.IsNullOrWhiteSpace(prodotto)) return 0;

            if (fattoreConversioneVendita == 0) fattoreConversioneVendita = 1;

            // Calcolo del fattore di conversione tra la UM di acquisto e quella di magazzino
            decimal fattoreConversioneAcquistoMagazzino = 1;
            // The factor starts at 1, and FattConvUnMis is queried only when the purchase unit
            // differs from the base unit, so same-unit products skip that lookup.
            if (unitaMisuraBase != unitaMisuraAcquisto)
            {
                fattoreConversioneAcquistoMagazzino = FattConvUnMis(prodotto, unitaMisuraAcquisto);
            }

            switch (tipoValoreAcquisto)
            {
                case TipoValoreAcquisto.CostoAcquisto:
                    // When the units differ, the purchase cost is divided by the conversion
                    // factor. For example, a CostoAcquisto of 12 with a factor of 6 returns 2.
                    // When the units match, the raw cost is returned undivided.
                    if (unitaMisuraAcquisto != unitaMisuraBase)
                        return CostoAcquisto(prodotto) / fattoreConversioneAcquistoMagazzino;
                    else
                        return CostoAcquisto(prodotto);
                // Standard, average and last cost are returned exactly as their helpers give them,
                // with no unit conversion applied; the last two are evaluated for magazzinoDefault
                // as of dataDocumento.
                case TipoValoreAcquisto.CostoStandard:
                    return CostoStandard(prodotto);
                case TipoValoreAcquisto.CostoMedio:
                    return CostoMedio(prodotto, magazzinoDefault, dataDocumento);
                case TipoValoreAcquisto.UltimoCosto:
                    return UltimoCosto(prodotto, magazzinoDefault, dataDocumento);
                // An unrecognised costing type yields 0, the same result as a blank product, so a
                // zero return does not tell the caller which case occurred.
                default:
                    return 0;
            }
        }



        /// <summary>
        /// Builds an article-level warning naming the article ({0}) and the deposit ({1}). A
        /// numeroRiga greater than 0 adds "alla riga {2}"; 0 or a negative number leaves the row
        /// out. For example, Vendibile with numeroRiga 3 yields the saleable text ending in "alla
        /// riga 3".
        /// </summary>
        private MessageItem GeneraMessaggio(TipoControlloDisponibilita tipoControlloDisponibilita, int numeroRiga, string articolo, string articoloNonDisponibileInDeposito)
        {
            switch (tipoControlloDisponibilita)
            {
                case TipoControlloDisponibilita.Disponibile:
                    if (numeroRiga > 0)
                        return new MessageItem("Attenzione, la disponibilità dell'articolo {0} è insufficiente nel deposito {1} alla riga {2}", -1, MessageType.Warning, articolo, articoloNonDisponibileInDeposito, numeroRiga.ToString());
                    else
                        return new MessageItem("Attenzione, la disponibilità dell'articolo {0} è insufficiente nel deposito {1}", -1, MessageType.Warning, articolo, articoloNonDisponibileInDeposito);
                case TipoControlloDisponibilita.PresuntoDisponibile:
                    if (numeroRiga > 0)
                        return new MessageItem("Attenzione, la presunta disponibilità dell'articolo {0} è insufficiente nel deposito {1} alla riga {2}", -1, MessageType.Warning, articolo, articoloNonDisponibileInDeposito, numeroRiga.ToString());
                    else
                        return new MessageItem("Attenzione, presunta disponibilità dell'articolo {0} è insufficiente nel deposito {1}", -1, MessageType.Warning, articolo, articoloNonDisponibileInDeposito);
                case TipoControlloDisponibilita.Vendibile:
                    if (numeroRiga > 0)
                        return new MessageItem("Attenzione, il vendibile dell'articolo {0} è insufficiente nel deposito {1} alla riga {2}", -1, MessageType.Warning, articolo, articoloNonDisponibileInDeposito, numeroRiga.ToString());
                    else
                        return new MessageItem("Attenzione, il vendibile dell'articolo {0} è insufficiente nel deposito {1}", -1, MessageType.Warning, articolo, articoloNonDisponibileInDeposito);
                // Any other TipoControlloDisponibilita gives null instead of a message, so callers
                // must handle a null result.
                default:
                    return null;
            }
        }






        /// <summary>
        /// Builds a readable description of the detail row (lot, serial, location coordinates,
        /// variants) and uses it to choose between an article-level message and a detail-level
        /// message. The product lookup below can suppress the Disponibile message entirely.
        /// </summary>
        private MessageItem GeneraMessaggioDettaglio(TipoControlloDisponibilita tipoControlloDisponibilita, RigaDocumentoDettagliata rigaDettaglio)
        {
            StringBuilder dettaglio = new StringBuilder();

            // The lot is named only when the row is lot-managed and has a non-zero lot id; the
            // same rule applies to the serial below.
            if (rigaDettaglio.GestitoLotti && rigaDettaglio.IdLotto != 0)
                dettaglio.AppendFormat("lotto {0} ", rigaDettaglio.Lotto);

            if (rigaDettaglio.GestitoMatricole && rigaDettaglio.IdMatricola != 0)
                dettaglio.AppendFormat("matricola {0} ", rigaDettaglio.Matricola);

            // "ubicato in " is appended whenever the row manages locations, even if every
            // coordinate turns out blank. Up to four coordinates are considered, limited by
            // NumeroCoordinate, and a blank coordinate is left out entirely. X has no leading
            // comma, while Y, Z and W are prefixed with ", ". For example, NumeroCoordinate 2 with
            // X "A" and Y "3" gives "ubicato in X A , Y 3 ".
            if (rigaDettaglio.GestisceUbicazioni)
            {
                dettaglio.Append("ubicato in ");
                if (rigaDettaglio.NumeroCoordinate >= 1)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataX)) dettaglio.AppendFormat("X {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataX) ? "n/d" : rigaDettaglio.CoordinataX);
                if (rigaDettaglio.NumeroCoordinate >= 2)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataY)) dettaglio.AppendFormat(", Y {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataY) ? "n/d" : rigaDettaglio.CoordinataY);
                if (rigaDettaglio.NumeroCoordinate >= 3)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataZ)) dettaglio.AppendFormat(", Z {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataZ) ? "n/d": rigaDettaglio.CoordinataZ);
                if (rigaDettaglio.NumeroCoordinate >= 4)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataW)) dettaglio.AppendFormat(", W {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataW) ? "n/d" : rigaDettaglio.CoordinataW);
            }

            // Variants follow the same pattern as the coordinates: "variante " is always written,
            // then up to five values limited by NumeroVarianti. Blank values are skipped and every
            // value after the first is prefixed with ", ".
            if (rigaDettaglio.GestitoVarianti)
            {
                dettaglio.Append("variante ");
                if (rigaDettaglio.NumeroVarianti >= 1)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.Variante1)) dettaglio.AppendFormat("{0} ", string.IsNullOrWhiteSpace(rigaDettaglio.Variante1) ? "n/d" : rigaDettaglio.Variante1);
                if (rigaDettaglio.NumeroVarianti >= 2)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.Variante2)) dettaglio.AppendFormat(", {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.Variante2) ? "n/d" : rigaDettaglio.Variante2);
                if (rigaDettaglio.NumeroVarianti >= 3)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.Variante3)) dettaglio.AppendFormat(", {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.Variante3) ? "n/d" : rigaDettaglio.Variante3);
                if (rigaDettaglio.NumeroVarianti >= 4)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.Variante4)) dettaglio.AppendFormat(", {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.Variante4) ? "n/d" : rigaDettaglio.Variante4);
                if (rigaDettaglio.NumeroVarianti >= 5)
                    if (!string.IsNullOrWhiteSpace(rigaDettaglio.Variante5)) dettaglio.AppendFormat(", {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.Variante5) ? "n/d" : rigaDettaglio.Variante5);
            }

            // The product record is looked up by the row's article code through AlbeTor; only the
            // Disponibile branch reads it.
            ProdottiArticoli prodotto = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaDettaglio.Articolo);

            switch (tipoControlloDisponibilita)
            {
                case TipoControlloDisponibilita.Disponibile:
                    // Products flagged NoMagazzino produce no Disponibile message and return null.
                    // The presumed and saleable checks below do not consult this flag, so they
                    // still report for such products.
                    if (!prodotto.NoMagazzino)
                    {
                        // The article-level text is used only when the lot id and serial id are
                        // both 0 and the row manages neither locations nor variants. The test
                        // looks at the ids, not the GestitoLotti and GestitoMatricole flags. So a
                        // row with a non-zero IdLotto but GestitoLotti false takes the detail text
                        // even though its description may be empty.
                        if (rigaDettaglio.IdLotto == 0 && rigaDettaglio.IdMatricola == 0 && !rigaDettaglio.GestisceUbicazioni  && !rigaDettaglio.GestitoVarianti)
                            return new MessageItem("Attenzione, la disponibilità dell'articolo {0} è insufficiente nel deposito {1}", -1, MessageType.Warning, rigaDettaglio.Articolo, rigaDettaglio.Deposito1);
                        else
                            return new MessageItem("Attenzione, la disponibilità del dettaglio {0} dell'articolo {1} è insufficiente nel deposito {2}", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDettaglio.Deposito1);
                    }
                    else return null;

                // Same article-versus-detail choice as above, with no NoMagazzino check.
                case TipoControlloDisponibilita.PresuntoDisponibile:
                    if (rigaDettaglio.IdLotto == 0 && rigaDettaglio.IdMatricola == 0 && !rigaDettaglio.GestisceUbicazioni && !rigaDettaglio.GestitoVarianti)
                        return new MessageItem("Attenzione, la presunta disponibilità dell'articolo {0} è insufficiente nel deposito {1}", -1, MessageType.Warning, rigaDettaglio.Articolo, rigaDettaglio.Deposito1);
                    else
                        return new MessageItem("Attenzione, la presunta disponibilità del dettaglio {0} dell'articolo {1} è insufficiente nel deposito {2}", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDettaglio.Deposito1);

                // Same choice again, using the saleable wording.
                case TipoControlloDisponibilita.Vendibile:
                    if (rigaDettaglio.IdLotto == 0 && rigaDettaglio.IdMatricola == 0 && !rigaDettaglio.GestisceUbicazioni && !rigaDettaglio.GestitoVarianti)
                        return new MessageItem("Attenzione, il vendibile dell'articolo {0} è insufficiente nel deposito {1}", -1, MessageType.Warning, rigaDettaglio.Articolo, rigaDettaglio.Deposito1);
                    else
                        return new MessageItem("Attenzione, il vendibile del dettaglio {0} dell'articolo {1} è insufficiente nel deposito {2}", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDettaglio.Deposito1);
                // Other enum values return null, matching the other builders.
                default:
                    return null;
            }
        }



        /// <summary>
        /// A serial number's quantity must stay between -1 and 1. Segno.Negativo reports the lower
        /// bound; any other sign reports the upper bound. These messages use MessageType.Warning
        /// instead of Warning. The row number is added only when it is greater than 0.
        /// </summary>
        private MessageItem GeneraMessaggioDettaglioMatricola(TipoControlloDisponibilita tipoControlloDisponibilita, int numeroDettaglioMovimentazione, int numeroRiga, string articolo, Segno TipoQuantita)
        {
            // Each check type has four variants, from the combination of row number present or
            // absent and sign negative or not. Placeholders are the detail number ({0}), the
            // article ({1}) and, when present, the row ({2}). For example, Disponibile with
            // numeroRiga 0 and Segno.Negativo reports that detail's availability cannot drop below
            // -1, with no row mentioned.
            switch (tipoControlloDisponibilita)
            {
                case TipoControlloDisponibilita.Disponibile:
                    // Only a positive row number is included; 0 or a negative number selects the
                    // shorter text.
                    if (numeroRiga > 0)
                    {
                        if (TipoQuantita == Segno.Negativo)
                            return new MessageItem("Attenzione, la disponibilità del dettaglio {0} dell'articolo {1} alla riga {2} non può diventare minore di -1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo, numeroRiga.ToString());
                        else
                            return new MessageItem("Attenzione, la disponibilità del dettaglio {0} dell'articolo {1} alla riga {2} non può diventare maggiore di 1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo, numeroRiga.ToString());
                    }
                    else
                    {
                        if (TipoQuantita == Segno.Negativo)
                            return new MessageItem("Attenzione, la disponibilità del dettaglio {0} dell'articolo {1} non può diventare minore di -1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo);
                        else
                            return new MessageItem("Attenzione, la disponibilità del dettaglio {0} dell'articolo {1} non può diventare maggiore di 1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo);
                    }
                case TipoControlloDisponibilita.PresuntoDisponibile:
                    if (numeroRiga > 0)
                    {
                        if (TipoQuantita == Segno.Negativo)
                            return new MessageItem("Attenzione, la presunta disponibilità del dettaglio {0} dell'articolo {1} alla riga {2} non può diventare minore di -1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo, numeroRiga.ToString());
                        else
                            return new MessageItem("Attenzione, la presunta disponibilità del dettaglio {0} dell'articolo {1} alla riga {2} non può diventare maggiore di 1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo, numeroRiga.ToString());
                    }
                    else
                    {
                        if (TipoQuantita == Segno.Negativo)
                            return new MessageItem("Attenzione, la presunta disponibilità del dettaglio {0} dell'articolo {1} non può diventare minore di -1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo);
                        else
                            return new MessageItem("Attenzione, la presunta disponibilità del dettaglio {0} dell'articolo {1} non può diventare maggiore di 1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo);
                    }
                case TipoControlloDisponibilita.Vendibile:
                    if (numeroRiga > 0)
                    {
                        if (TipoQuantita == Segno.Negativo)
                            return new MessageItem("Attenzione, il vendibile del dettaglio {0} dell'articolo {1} alla riga {2} non può diventare minore di -1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo, numeroRiga.ToString());
                        else
                            return new MessageItem("Attenzione, il vendibile del dettaglio {0} dell'articolo {1} alla riga {2} non può diventare maggiore di 1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo, numeroRiga.ToString());
                    }
                    else
                    {
                        if (TipoQuantita == Segno.Negativo)
                            return new MessageItem("Attenzione, il vendibile del dettaglio {0} dell'articolo {1} non può diventare minore di -1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo);
                        else
                            return new MessageItem("Attenzione, il vendibile del dettaglio {0} dell'articolo {1} non può diventare maggiore di 1", -1, MessageType.Warning, numeroDettaglioMovimentazione.ToString(), articolo);
                    }
                // Other enum values return null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// An overload that describes the serial from the detail row itself instead of a detail
        /// number and row. Its deposit placeholder comes from rigaDispobnibile.Deposito, while the
        /// location text uses rigaDettaglio.Deposito1, so the two deposits named in one message can
        /// differ. Every message has two lines joined with Environment.NewLine.
        /// </summary>
        private MessageItem GeneraMessaggioDettaglioMatricola(TipoControlloDisponibilita tipoControlloDisponibilita, RigaDocumentoDettagliata rigaDettaglio, RigaDisponibileDettaglio rigaDispobnibile, Segno TipoQuantita)
        {
            StringBuilder dettaglio = new StringBuilder();

            // The description always starts with the serial code, even when the row does not
            // manage locations.
            dettaglio.Append(rigaDettaglio.Matricola);

            if (rigaDettaglio.GestisceUbicazioni)
            {
                dettaglio.Append(" ubicata in ");
                // Unlike GeneraMessaggioDettaglio, a blank coordinate is printed as "n/d" rather
                // than dropped, so every position up to NumeroCoordinate appears. For example,
                // NumeroCoordinate 2 with X blank and Y "4" gives " ubicata in X n/d , Y 4 ".
                if (rigaDettaglio.NumeroCoordinate >= 1)
                    dettaglio.AppendFormat("X {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataX) ? "n/d" : rigaDettaglio.CoordinataX);
                if (rigaDettaglio.NumeroCoordinate >= 2)
                    dettaglio.AppendFormat(", Y {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataY) ? "n/d" : rigaDettaglio.CoordinataY);
                if (rigaDettaglio.NumeroCoordinate >= 3)
                    dettaglio.AppendFormat(", Z {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataZ) ? "n/d" : rigaDettaglio.CoordinataZ);
                if (rigaDettaglio.NumeroCoordinate >= 4)
                    dettaglio.AppendFormat(", W {0} ", string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataW) ? "n/d" : rigaDettaglio.CoordinataW);

                // The location's deposit is appended only inside the location block, so a serial
                // without location management is described by its code alone.
                dettaglio.AppendFormat(" del deposito {0} ", rigaDettaglio.Deposito1);
            }

            // In every check type, the first line states the ±1 bound and the second names the
            // deposit the serial was already unloaded from or loaded onto.
            switch (tipoControlloDisponibilita)
            {
                case TipoControlloDisponibilita.Disponibile:
                    // Segno.Negativo means the row would unload a serial that is already out. Any
                    // other sign means it would load one that is already in.
                    if (TipoQuantita == Segno.Negativo)
                        return new MessageItem("Attenzione, la disponibilità della matricola {0} dell'articolo {1} non può diventare minore di -1." + Environment.NewLine + "Matricola già scaricata dal deposito {2}.", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDispobnibile.Deposito);
                    else
                        return new MessageItem("Attenzione, la disponibilità della matricola {0} dell'articolo {1} non può diventare maggiore di 1." + Environment.NewLine + "Matricola già caricata sul deposito {2}.", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDispobnibile.Deposito);
                // Same negative/other split as Disponibile, using the presumed-availability
                // wording.
                case TipoControlloDisponibilita.PresuntoDisponibile:
                    if (TipoQuantita == Segno.Negativo)
                        return new MessageItem("Attenzione, la presunta disponibilità della matricola {0} dell'articolo {1} non può diventare minore di -1." + Environment.NewLine + "Matricola già scaricata dal deposito {2}.", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDispobnibile.Deposito);
                    else
                        return new MessageItem("Attenzione, la presunta disponibilità della matricola {0} dell'articolo {1} non può diventare maggiore di 1." + Environment.NewLine + "Matricola già caricata sul deposito {2}.", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDispobnibile.Deposito);
                // Same split again, using the saleable wording.
                case TipoControlloDisponibilita.Vendibile:
                    if (TipoQuantita == Segno.Negativo)
                        return new MessageItem("Attenzione, il vendibile della matricola {0} dell'articolo {1} non può diventare minore di -1." + Environment.NewLine + "Matricola già scaricata dal deposito {2}.", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDispobnibile.Deposito);
                    else
                        return new MessageItem("Attenzione, il vendibile della matricola {0} dell'articolo {1} non può diventare maggiore di 1." + Environment.NewLine + "Matricola già caricata sul deposito {2}", -1, MessageType.Warning, dettaglio.ToString(), rigaDettaglio.Articolo, rigaDispobnibile.Deposito);
                // Other enum values return null.
                default:
                    return null;
            }
        }

        #endregion
    }
}
