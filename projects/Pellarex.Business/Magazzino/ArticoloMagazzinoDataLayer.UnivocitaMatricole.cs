/*
 * Checks that a serial-numbered stock movement keeps each serial number unique, from the
 * per-serial availability rows passed in. An outgoing detail row is flagged when its serial has
 * nothing available in the row's first warehouse or shows a negative quantity. An incoming row is
 * flagged when its serial already has a positive quantity. Flagged cases add messages to the
 * caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    public partial class ArticoloMagazzinoDataLayer : DataLayerBase
    {
        /// <summary>
        /// Returns true when any uniqueness problem was found and flagged. The control type picks
        /// which quantity is tested: QtaDisponibile, QtaPresuntoDisponibile or QtaVendibile.
        /// </summary>
        private Boolean CheckUnivocitaMatricole ( TipoControlloDisponibilita tipoControlloDisponibilita, MessageList messageList,
                RigaDocumentoDettagliata rigaDettaglio, List<RigaDisponibileDettaglio> righeDisponibileMatricola ) {
            Boolean result = false;
            // The outgoing branch covers negative quantities, unless automatic unloading is on and
            // no serial is set yet. Unloading one unit has QuantitaDettaglioBase -1.
            if ( ( !rigaDettaglio.MatricoleScaricoAutomatico || (rigaDettaglio.MatricoleScaricoAutomatico && rigaDettaglio.IdMatricola != 0) ) && rigaDettaglio.QuantitaDettaglioBase < 0 ) {
                // Sums only the rows whose Deposito matches Deposito1. An empty list sums to 0 and
                // so passes this test.
                if ( ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaDisponibile ) <= 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Disponibile ) ||
                        ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaPresuntoDisponibile ) <= 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.PresuntoDisponibile ) ||
                        ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaVendibile ) <= 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Vendibile ) ) {
                    // A sum of exactly 0 or an empty list means the serial is missing from the
                    // warehouse. Example: two rows with 1 and -1 sum to 0, so this message is
                    // raised, and the search below also finds the -1 row. A negative sum such as
                    // -2 skips this block.
                    if ( righeDisponibileMatricola.Count() == 0 || ( ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaDisponibile ) == 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Disponibile ) ||
                            ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaPresuntoDisponibile ) == 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.PresuntoDisponibile ) ||
                            ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaVendibile ) == 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Vendibile ) ) ) {
                        // GeneraMessaggioDettaglio may return null, yet result is still set to
                        // true.
                        MessageItem message = this.GeneraMessaggioDettaglio ( tipoControlloDisponibilita, rigaDettaglio );
                        if ( message != null ) {
                            messageList.Add ( message );
                        }
                        result = true;
                    }
                    // Searches all rows, not only Deposito1, for the first one negative in the
                    // selected quantity.
                    RigaDisponibileDettaglio rigaDisponibileDettaglio = righeDisponibileMatricola.Where ( r => ( r.QtaDisponibile < 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Disponibile ) ||
                            ( r.QtaPresuntoDisponibile < 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.PresuntoDisponibile ) ||
                            ( r.QtaVendibile < 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Vendibile ) ).FirstOrDefault ();
                    if ( rigaDisponibileDettaglio != null ) {
                        messageList.Add ( this.GeneraMessaggioDettaglioMatricola ( tipoControlloDisponibilita, rigaDettaglio, rigaDisponibileDettaglio, Segno.Nessuno ) );
                        result = true;
                    }
                }
            } else if ( ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaDisponibile ) >= 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Disponibile ) ||
                    ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaPresuntoDisponibile ) >= 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.PresuntoDisponibile ) ||
                    ( righeDisponibileMatricola.Where ( r => r.Deposito == rigaDettaglio.Deposito1 ).Sum ( r => r.QtaVendibile ) >= 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Vendibile ) ) {
                // Also reached by outgoing rows with automatic unloading and IdMatricola 0, but
                // the positive-quantity check below excludes them. Automatic loading without a
                // serial is skipped.
                if ( !rigaDettaglio.MatricoleCaricoAutomatico || ( rigaDettaglio.MatricoleCaricoAutomatico && rigaDettaglio.IdMatricola != 0 ) ) {
                    if ( rigaDettaglio.QuantitaDettaglioBase > 0 ) {
                        // On a load, any row with a positive quantity means the serial is already
                        // in stock. This is reported with Segno.Positivo.
                        RigaDisponibileDettaglio rigaDisponibileDettaglio = righeDisponibileMatricola.Where ( r => ( r.QtaDisponibile > 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Disponibile ) ||
                                ( r.QtaPresuntoDisponibile > 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.PresuntoDisponibile ) ||
                                ( r.QtaVendibile > 0 && tipoControlloDisponibilita == TipoControlloDisponibilita.Vendibile ) ).FirstOrDefault ();
                        if ( rigaDisponibileDettaglio != null ) {
                            messageList.Add ( this.GeneraMessaggioDettaglioMatricola ( tipoControlloDisponibilita, rigaDettaglio, rigaDisponibileDettaglio, Segno.Positivo ) );
                            result = true;
                        }
                    }
                }
            }
            // Stays false when no branch added a uniqueness message.
            return result;
        }
    }
}
