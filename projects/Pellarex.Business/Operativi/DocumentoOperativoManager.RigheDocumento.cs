/*
 * Supplies the row-level event handlers for an operational document: an edit guard that decides,
 * per row and per property, whether a grid cell may be edited, plus delete guards, post-delete
 * cleanup, and the set-up of the price and discount lookups opened from a row. Each handler reads
 * the current row from its argument and the document from Entity. A handler refuses an action by
 * setting CancelMessage on the argument rather than throwing. After a row is removed, linked rows,
 * movement details and analytic lines are cleaned up before totals are recomputed. A helper also
 * writes the rows out as semicolon-separated text for a stock summary recalculation.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Operativi
{
    #region class DocumentoOperativoManager
    public partial class DocumentoOperativoManager : UIManagerBase
    {

        #region RigheDocumento_BeforeDataEdit
        /// <summary>
        /// Decides whether args.Property of the current row may be edited; setting
        /// args.CancelMessage refuses the edit. Rules run in sequence: some return at once, while
        /// others only set the message and let checking continue, so a later matching rule can
        /// replace it. A current item that is not a RigaDocumentoOperativo passes with no check at
        /// all.
        /// </summary>
        protected virtual void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args) 
         {
            RigaDocumentoOperativo oRiga = args.CurrentItem as RigaDocumentoOperativo;
            if (oRiga != null)
            {
                // Sottocommessa depends on Commessa, so it stays locked while Commessa is null or
                // empty.
                if (string.IsNullOrEmpty(oRiga.Commessa) && args.Property == "Sottocommessa")
                {
                    args.CancelMessage = new TextItem("Campo non editabile, impostare prima la commessa");
                }
                // The first stock causal and deposit apply only to rows managed in stock.
                if (!oRiga.IsRigaDiMagazzino)
                {
                    if (args.Property == "Causale1" || args.Property == "Deposito1")
                    {
                        args.CancelMessage = new TextItem("Campo non editabile perché l'articolo non è gestito a magazzino");
                    }
                }
                if (args.Property == "IdRevisioneSemilavorato")
                {
                    // This reduces to: not a bill of materials, or a bill of materials whose type
                    // is other than Lavorazione. IsDistintaBase true with TipoDistinta Lavorazione
                    // is the only combination that leaves the field editable.
                    if (!oRiga.IsDistintaBase || (oRiga.IsDistintaBase && oRiga.TipoDistinta != TipoDistintaBase.Lavorazione))
                    {
                        args.CancelMessage = new TextItem("Campo non editabile perché la riga non è un semilavorato con distinta base");
                    }
                }
                // A row being transformed by another process is locked for every property except
                // Iva and ContoContabile, and the return skips all remaining rules.
                if (oRiga.InTrasformazione)
                {
                    //blocchiamo la preselezione della riga solo se ci sono campi editabili

                    if (args.Property != "Iva" && args.Property != "ContoContabile")
                    {
                        args.CancelMessage = new TextItem("Impossibile modificare, la riga {0} è in fase di trasformazione (Picking, Fatturazione Differita, etc.)", -1, new string[] { oRiga.NumeroRiga.ToString() });
                        return;
                    }
                }
                else
                {
                    //prima vediamo se la riga è stata importata in altri documenti.
                    //Se è stata importata non possiamo modificare assolutamente nulla
                    //dell'origine dati della riga. Le modifiche vanno effettuate sul
                    //documento in cui è stata importata

                    //la prima regola va in errore solamente nel caso in cui venga modificata
                    //una riga che è stata chiusa da un altro documento, però deve permetterci di chiudere/riaprire la riga
                    if (args.Property == "RigaChiusaManuale")
                    {
                        // RigaChiusa without RigaChiusaManuale means the closure came from another
                        // document, so it cannot be reopened here; a manual closure can still be
                        // toggled.
                        if (oRiga.RigaChiusa && !oRiga.RigaChiusaManuale)
                        {
                            args.CancelMessage = new TextItem("Impossibile modificare, la riga {0} è stata chiusa da un altro documento", -1, new string[] { oRiga.NumeroRiga.ToString() });
                            return;
                        }

                        // Even a manually closed row cannot be closed or reopened while the whole
                        // document is provisional.
                        if (Entity.Provvisoria)
                        {
                            args.CancelMessage = new TextItem("Campo non editabile in un documento provvisorio.");
                            return;
                        }
                    }

                    // These properties drive quantities and stock movements, so they freeze once
                    // any movement detail of this row is flagged Importato.
                    if (args.Property == "Articolo"
                        || args.Property == "UnitaMisura"
                        || args.Property == "FattoreConversione"
                        || args.Property == "Quantita"
                        || args.Property == "QuantitaBase"
                        || args.Property == "Causale1"
                        || args.Property == "Deposito1"
                        || args.Property == "Causale2"
                        || args.Property == "Deposito2"
                        )
                    {
                        // Only details whose IdRiga matches the current row count, and a single
                        // imported one is enough to refuse.
                        IEnumerable<RigaDettaglioMovimentazioneBase> oDettagli = Entity.DettagliMovimentazione.Where(a => a.IdRiga == oRiga.IdRiga && a.Importato);

                        if (oDettagli != null && oDettagli.Count() > 0)
                        {
                            args.CancelMessage = new TextItem("Impossibile modificare, la riga {0} è stata importata in un altro documento", -1, new string[] { oRiga.NumeroRiga.ToString() });
                            return;
                        }
                    }

                    // The row type is read once and drives the discount-goods rule, the empty-type
                    // rule and the final switch.
                    TipoRigaDocumento eTipoRiga = oRiga.TipoRiga;

                    // Shared message reused by the many rules below that need no specific
                    // explanation.
                    TextItem oMessaggioGenerico = new TextItem("Campo non editabile");

                    //Righe sconto merce: non possiamo modificare nulla in quanto sono legate alla riga sconto merce sempre
                    if( eTipoRiga == TipoRigaDocumento.Omaggio || (eTipoRiga == TipoRigaDocumento.Articolo && oRiga.Sconto1 == 100 && Entity.Impostazioni.PromozioniScontoMerce) )
                    {
                        // A free-goods row (Omaggio, or an Articolo row at 100 first discount when
                        // discount-goods promotions are on) is locked while RigaCollegata is not
                        // zero; only the two delivery dates stay editable. With Sconto1 = 100 but
                        // PromozioniScontoMerce false, the row is treated as an ordinary article
                        // row.
                        if (oRiga.RigaCollegata != 0)
                        {
                            if (args.Property != "DataPresConsegnaConfermata" && args.Property != "DataPresConsegnaRichiesta")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }
                        }
                    }

                    // A row with no type yet accepts only the fields that give it one: TipoRiga,
                    // Articolo or TipoRigaParcella. Everything else waits until one of them is
                    // set.
                    if (args.Property != "TipoRiga" && args.Property != "Articolo" && args.Property != "TipoRigaParcella" &&
                        eTipoRiga == TipoRigaDocumento.Nessuno)
                    {
                        args.CancelMessage = new TextItem("Impostare il Tipo Riga o il Prodotto");
                        return;
                    }
            
                    //Unità di misura -> per importate da ordini o da documenti in altre u.m. esterne con piIVA 
                    if(args.Property == "UnitaMisura" && oRiga.RigaImportata)
                    {
                        // Imported rows keep the unit of measure of their source.
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    //Imponibile e sue variazioni
                    if (args.Property == "Imponibile")
                    {
                        // Imponibile, Imposta, Totale and their VB counterparts are derived
                        // values, so each is refused with the generic message.
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "Imposta")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "Totale")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "ImponibileVB")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "ImpostaVB")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "TotaleVB")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    // Registration date, customer order quantity, row number, remaining and evaded
                    // quantities and the closed flag are likewise never edited from the row.
                    if (args.Property == "DataRegistrazione")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "QuantitaOrdineCliente")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "NumeroRiga")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "QuantitaDaEvadere")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "QuantitaEvasa")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if (args.Property == "RigaChiusa")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    // Once a type is set, it can be changed only while the row has neither a
                    // description nor an article code (whitespace counts as empty). A row still of
                    // type Nessuno can always change it.
                    if (args.Property == "TipoRiga" && eTipoRiga != TipoRigaDocumento.Nessuno)
                    {
                        if( !string.IsNullOrWhiteSpace(oRiga.Descrizione) ||
                            !string.IsNullOrWhiteSpace(oRiga.Articolo) )
                        {
                            args.CancelMessage = oMessaggioGenerico;
                            return;
                        }
                    }

                    // Closing the linked source row applies only to rows imported from another
                    // document.
                    if (args.Property == "ChiudiRigaCollegata" &&
                       !oRiga.RigaImportata)
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    if( args.Property == "NrGiorniRateiRisconti" ||
                        args.Property == "DataInizioRateiRisconti" ||
                        args.Property == "DataFineRateiRisconti")
                    {
                        // The accrual and deferral period fields need the row to generate them.
                        if(!oRiga.GeneraRateiRisconti )
                        {
                            args.CancelMessage = oMessaggioGenerico;
                            return;
                        }
                    }

                    if( args.Property == "ContoAnaliticoCDC" ||
                        args.Property == "CentroDiCosto" ||
                        args.Property == "SottocentroDiCosto")
                    {
                        // This message is set without return, so the later rules still run and may
                        // replace it.
                        if(!oRiga.GeneraMovimentoAnaliticoCDC)
                        {
                            args.CancelMessage = new TextItem("Impossibile modificare i dati analitici: le informazioni sulla riga non generano analitica per CDC");
                        }
                    }

                    if( args.Property == "ContoAnaliticoCOM")
                    {
                        // Commessa analytics need both the row flag and the document-level
                        // GeneraMovimentoCommessa; either one false blocks the account.
                        if(!oRiga.GeneraMovimentoAnaliticoCom || !Entity.GeneraMovimentoCommessa )
                        {
                            args.CancelMessage = new TextItem("Impossibile modificare i dati analitici: le informazioni sulla riga non generano analitica per Commessa");
                        }
                    }

                    // The flag itself is never editable from the row once evaluation gets here.
                    if( args.Property == "GeneraRateiRisconti")
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    // Non-invoiced quantity is editable only where the row enables its management.
                    if( args.Property == "QuantitaNonFatturata" && !oRiga.AbilitaGestioneQuantitaNonFatturata)
                    {
                        args.CancelMessage = oMessaggioGenerico;
                        return;
                    }

                    // Type-specific rules; row types not listed get none. Conto lavoro rows for
                    // customers and suppliers break with no extra check.
                    switch (eTipoRiga)
                    {
                        case TipoRigaDocumento.ClienteContoLavoro:
                        case TipoRigaDocumento.FornitoreContoLavoro:
                            break;
                        case TipoRigaDocumento.Articolo:
                        case TipoRigaDocumento.RicaricoDazio:
                        case TipoRigaDocumento.Omaggio:
                            //factor non editabile
                            if (args.Property == "FattoreConversione" ||
                                args.Property == "QuantitaBase")
                            {
                                // Conversion factor and base quantity are editable only when the
                                // row unit differs from the base unit and the factor is variable.
                                // If both units are equal, the first message is set; if the units
                                // differ and the factor is fixed, the second is set. Both set the
                                // message and break instead of returning.
                                if(oRiga.UnitaMisura == oRiga.UnitaMisuraBase )
                                {
                                    args.CancelMessage = new TextItem("Campo non editabile: articolo in unità di misura base");
                                }
                                else if(!oRiga.FattoreConversioneVariabile)
                                {
                                    args.CancelMessage = new TextItem("Campo non editabile: fattore di conversione non variabile per l'articolo");
                                }
                            }
                                
                            if( args.Property == "UnitaMisuraBase" || 
                                args.Property == "UnitaMisura"
                                )
                            {
                                // Serial-number managed articles keep their units fixed.
                                if( oRiga.GestitoMatricole)
                                {
                                    args.CancelMessage = new TextItem("Campo non editabile: articolo gestito a matricole");
                                }
                            } 
                            break;
                        case TipoRigaDocumento.Descrittiva:

                            // Descriptive rows carry no stock data, so lot, both causals and
                            // deposits, packages, weights, volume and base quantity are all
                            // refused.
                            if (args.Property == "Lotto")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "Causale1")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "Deposito1")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "Causale2")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "Deposito2")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "NumeroColli")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "PesoNetto")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "PesoLordo")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "Cubaggio")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            if (args.Property == "QuantitaBase")
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            // The factor stays editable only when it is variable.
                            if (args.Property == "FattoreConversione" && !oRiga.FattoreConversioneVariabile)
                            {
                                args.CancelMessage = oMessaggioGenerico;
                                return;
                            }

                            // non editabile per raee
                            if (oRiga.IsContributoRAEE)
                            {
                                // On RAEE contribution rows the discounts, the discount amount and
                                // the quantity are locked; any other property falls through to the
                                // break.
                                switch (args.Property)
                                {
                                    case "Sconto1":
                                    case "Sconto2":
                                    case "Sconto3":
                                    case "Sconto4":
                                    case "ImportoSconto":
                                    case "Quantita":

                                        args.CancelMessage = oMessaggioGenerico;
                                        return;
                                    default:
                                        break;
                                }
                            }

                            break;
                        case TipoRigaDocumento.Nota:
                            // Note rows allow only a whitelist: description, type, print flag,
                            // manual close, the two delivery dates and any property whose name
                            // starts with "NCP". The return ends evaluation for notes whether or
                            // not a message was set.
                            if (args.Property != "Descrizione" && 
                                args.Property != "TipoRiga" &&
                                args.Property != "NonStampa" &&
                                args.Property != "RigaChiusaManuale" &&
                                        //Rielaborazione non editabile delle date!
                                args.Property != "DataPresConsegnaConfermata" &&
                                args.Property != "DataPresConsegnaRichiesta" &&
                               !args.Property.StartsWith("NCP"))
                            {
                                args.CancelMessage = new TextItem("Campo non editabile perché la riga è una nota");
                            }
                            return;
                    }
                }

            }

        }
        #endregion

        #region Ricalcolo Riepilogo Magazzino
        /// <summary>
        /// Writes one record per document row as type;article;description;quantity, where type is
        /// the enum's numeric value. The description is written only when the article is blank, so
        /// an article row with code A1 and quantity 5 ends in ";A1;;5".
        /// </summary>
        protected virtual string ComponiFileRigheRicalcolo()
        {
            var output = new StringBuilder();

            foreach (var riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // AppendFormat formats the quantity with the current culture.
                output.AppendFormat("{0};{1};{2};{3}",
                    Convert.ToInt16(riga.TipoRiga),
                    riga.Articolo,
                    string.IsNullOrWhiteSpace(riga.Articolo) ? riga.Descrizione : string.Empty,
                    riga.Quantita);

                // Every record, including the last one, ends with the platform newline; with no
                // rows the result is an empty string.
                output.AppendLine();
            }

            return output.ToString();
        }
        #endregion

        #region Cancellazioni

        #region RigheDocumento_BeforeDelete
        /// <summary>
        /// Refuses deletion of a row in transformation, then asks the server whether a row of
        /// another document links to this one. IsValid true is taken to mean such a link exists,
        /// and the link's row number, document description and number fill the message.
        /// </summary>
        protected virtual void RigheDocumento_BeforeDelete( BeforeDeleteArg arg)
        {
            RigaDocumentoOperativo oRiga = arg.CurrentItem as RigaDocumentoOperativo;

            if( oRiga.InTrasformazione )
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è in fase di trasformazione (Picking, Fatturazione Differita, etc.)", -1, new string[] { oRiga.NumeroRiga.ToString() });
                return;
            }

            // The check is keyed by family, document type, document id and row id.
            CancellaRigaDocumentoCheck oESistenzaLink = AlbeTorOperativo.GetCancellaRigaDocumentoCheck(mServerCommand.AlbeTor, Entity.TipoFamiglia, Entity.TipoDocumento, Entity.IdDocumento, oRiga.IdRiga);
            if(oESistenzaLink.IsValid)
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è collegata alla riga numero {1} del  {2} numero {3}", -1, new string[] { oRiga.NumeroRiga.ToString(), oESistenzaLink.NumeroRigaLink.ToString(), oESistenzaLink.DescrizioneDocumentoLink, oESistenzaLink.NumeroDocumentoLink });
                return;
            }

         
        }
        #endregion

        #region RigheDocumento_AfterDelete
        /// <summary>
        /// Runs after the row is gone: it removes rows linked to it, its movement details and the
        /// related analytic lines. Warnings from the analytic steps go into one MessageList, which
        /// is shown once and only if it holds infos.
        /// </summary>
        protected virtual void RigheDocumento_AfterDelete(AfterDeleteArg arg)
        {
            if (arg.CurrentItem != null)
            {
                RigaDocumentoOperativo oRiga = arg.CurrentItem as RigaDocumentoOperativo;
               
                // Rows linked to the deleted IdRiga are removed first, then the row's movement
                // details.
                Entity.EliminaRigheCollegate(oRiga.IdRiga, TipoRigaDocumento.Nessuno);
                Entity.CancellaDettagliMovimentazione(oRiga);

                MessageList oMessaggi = new MessageList();

                // The CDC analytic lines linked to the row are updated, then the helpers below
                // delete the matching Commessa and CDC detail lines. All of them report into the
                // same list.
                Entity.AggiornaMovimentiAnaliticiCdcCollegati(oRiga, oMessaggi);

                RigheDocumento_AfterDelete_Commesse(oRiga, oMessaggi);

                RigheDocumento_AfterDelete_CDCDettagli(oRiga, oMessaggi);


                if (oMessaggi.HasInfos)
                {
                    // A single dialog shows every message collected from the three analytic steps.
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione"), oMessaggi);
                }

            }

            // When the property code is read-only, no row remains and no number has been assigned
            // yet, the property code becomes editable again.
            if (CodProprieta.IsReadOnly && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0 && !Entity.NumerazioneGiaAssegnata)
            {
                CodProprieta.IsReadOnly = false;
            }


            // Totals are recalculated in every case, including when CurrentItem was null.
            CalcolaTotali(false);
        }

        /// <summary>
        /// Deletes CDC detail lines only when the Analitica module is licensed, the row generates
        /// CDC analytics and the current movement has at least one line whose LinkIdRiga equals the
        /// row id.
        /// </summary>
        private void RigheDocumento_AfterDelete_CDCDettagli(RigaDocumentoOperativo rigaDocumentoOperativo, MessageList messageList)
        {
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Analitica) && rigaDocumentoOperativo.GeneraMovimentoAnaliticoCDC)
            {
                if (Entity.GetMovimentoAnaliticoCdc() != null && Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga).Count() > 0)//Attenzione: deve leggere il Movimento non salvato
                {
                    Entity.DeleteRigheMovimentoAnaliticoCdcDettagli(rigaDocumentoOperativo, messageList);
                }
            }
        }

        /// <summary>
        /// Same guard for the Commessa analytic movement, deleting its lines for the row through
        /// DeleteRigheMovimentoAnaliticoCom.
        /// </summary>
        private void RigheDocumento_AfterDelete_Commesse(RigaDocumentoOperativo rigaDocumentoOperativo, MessageList messageList)
        {
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Analitica) && rigaDocumentoOperativo.GeneraMovimentoAnaliticoCom)
            {
                if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga).Count() > 0)//Attenzione: deve leggere il Movimento non salvato
                {
                    Entity.DeleteRigheMovimentoAnaliticoCom(rigaDocumentoOperativo, messageList);
                }
            }
        }
        #endregion

        #region RigheDocumento sconti e valore unitario
        /// <summary>
        /// Prepares the unit-price lookup: it needs an article, fills the price parameters from the
        /// row and the document, calls the server method and hands the result to the lookup as its
        /// input entity.
        /// </summary>
        protected virtual void RigheDocumento_ValoreUnitario_BeforeOpen(BeforeOpenArg arg) 
        {
            string methodName = "";

            RigaDocumentoOperativo oRigaDoc = arg.CurrentItem as RigaDocumentoOperativo;

            if (string.IsNullOrWhiteSpace(oRigaDoc.Articolo))
            {
                arg.CancelMessage = new TextItem("Inserire prima l'articolo");
                return;
            }

            PrezziScontiArticoloParamEntity oParam = new PrezziScontiArticoloParamEntity();
            
            //alla prima chiamata non ci serve il dettaglio
            oParam.DettaglioSconti = false;
            // The current value and price list let the lookup start from what the row already
            // holds.
            oParam.ValoreCorrente = oRigaDoc.ValoreUnitario;
            oParam.IdListino = oRigaDoc.IdListino;

            // With DataListinoDaDataConsegna on, the price-list date is the first non-null one
            // among row confirmed delivery, row requested delivery, document confirmed delivery,
            // document requested delivery and document date. If the row confirmed date is null and
            // the row requested date is set, the requested date is used.
            if( Entity.ProprietaEDI.DataListinoDaDataConsegna )
            {
                DateTime oDataConsegna = oRigaDoc.DataPresConsegnaConfermata;
                if (oDataConsegna.IsNullDate())
                    oDataConsegna = oRigaDoc.DataPresConsegnaRichiesta;

                if (oDataConsegna.IsNullDate())
                    oDataConsegna = Entity.DataPresConsConfermata;

                if (oDataConsegna.IsNullDate())
                    oDataConsegna = Entity.DataPresConsRichiesta;

                if (oDataConsegna.IsNullDate())
                    oDataConsegna = Entity.DataDocumento;

                oParam.DataListino = oDataConsegna;
            }
            else
            {
                // Otherwise an issued delivery note (DDTEmesso) always uses the registration date,
                // and other documents use the document date, falling back to the registration date
                // when it is null.
                DateTime oDataListino = !Entity.DataDocumento.IsNullDate() ? Entity.DataDocumento : Entity.DataRegistrazione;

                oParam.DataListino = Entity.TipoDocumento == TipologiaDocumento.DDTEmesso ? Entity.DataRegistrazione : oDataListino;
            }


            oParam.Prodotto = oRigaDoc.Articolo;
            oParam.UnitaMisura = oRigaDoc.UnitaMisura;
            oParam.Proprieta = Entity.CodiceProprieta;
            oParam.Divisa = Entity.Divisa;
            oParam.TipoAnagrafica = Entity.TipologiaAnagrafica;
            oParam.IdAnagrafica = Entity.IdAnagrafica;
            oParam.Categoria = Entity.Impostazioni.Categoria;
            oParam.TipoFamiglia = Entity.TipoFamiglia;//Anagrafiche->f o c
            oParam.Quantita = oRigaDoc.Quantita;
            oParam.CausaleMagazzino = oRigaDoc.Causale1;
            oParam.TipoRiga = oRigaDoc.TipoRiga;
            oParam.FattoreConversione = oRigaDoc.FattoreConversione;
            oParam.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
            // The VAT rate is read from the document's VAT breakdown for the row's Iva code and
            // travels with ValoreUnitarioIvato and the document exchange rate.
            oParam.Aliquota = Entity.CastellettoIvaEDI.LeggiAliquota(oRigaDoc.Iva);
            oParam.CambioDocumento = Entity.CambioDocumentoEDI;

            // Conto lavoro rows query processing prices; every other row type queries article
            // prices.
            if (oRigaDoc.TipoRiga == TipoRigaDocumento.ContoLavoro)
            {
                methodName = "PrezziLavorazione";
            }
            else
            {
                methodName = "PrezziArticolo";
            }

            // The lookup item is given the same name as the server method called next.
            RigheDocumento_ValoreUnitario.ItemName = methodName;

            // The chosen method name and the filled parameter entity go to the server through
            // mServerCommand.
            PrezziScontiArticoloEntity oEntity = mServerCommand.GetEntity<PrezziScontiArticoloEntity>(methodName, oParam);


            arg.InputEntity = oEntity;
        }

        /// <summary>
        /// Prepares the discount lookup for the clicked discount column. It builds the same
        /// parameters as the price lookup, but with DettaglioSconti true, and picks the method from
        /// both the row type and whether the column is ScontoAValore.
        /// </summary>
        protected virtual void RigheDocumento_Sconti_BeforeOpen(BeforeOpenArg arg) 
        {
            string methodName = "";

            RigaDocumentoOperativo oRigaDoc = arg.CurrentItem as RigaDocumentoOperativo;

            PrezziScontiArticoloParamEntity oParam = new PrezziScontiArticoloParamEntity();

            // Sconto1 to Sconto4 set the current value and a discount index from 1 to 4.
            // ScontoAValore sets only the current value and leaves NumeroSconto at its default,
            // and any other property sets neither.
            switch (arg.Property)
            {
                case "Sconto1":
                    oParam.ScontoCorrente = oRigaDoc.Sconto1;
                    oParam.NumeroSconto = 1;
                    break;
                case "Sconto2":
                    oParam.ScontoCorrente = oRigaDoc.Sconto2;
                    oParam.NumeroSconto = 2;
                    break;
                case "Sconto3":
                    oParam.ScontoCorrente = oRigaDoc.Sconto3;
                    oParam.NumeroSconto = 3;
                    break;
                case "Sconto4":
                    oParam.ScontoCorrente = oRigaDoc.Sconto4;
                    oParam.NumeroSconto = 4;
                    break;
                case "ScontoAValore":
                    oParam.ScontoCorrente = oRigaDoc.ScontoAValore;
                    break;
                default:
                    break;
            }
           
            oParam.IdListino = oRigaDoc.IdListino;

            // Same price-list date resolution as in the unit-price lookup.
            if (Entity.ProprietaEDI.DataListinoDaDataConsegna)
            {
                DateTime oDataConsegna = oRigaDoc.DataPresConsegnaConfermata;
                if (oDataConsegna.IsNullDate())
                    oDataConsegna = oRigaDoc.DataPresConsegnaRichiesta;

                if (oDataConsegna.IsNullDate())
                    oDataConsegna = Entity.DataPresConsConfermata;

                if (oDataConsegna.IsNullDate())
                    oDataConsegna = Entity.DataPresConsRichiesta;

                if (oDataConsegna.IsNullDate())
                    oDataConsegna = Entity.DataDocumento;

                oParam.DataListino = oDataConsegna;
            }
            else
            {
                DateTime oDataListino = !Entity.DataDocumento.IsNullDate() ? Entity.DataDocumento : Entity.DataRegistrazione;

                oParam.DataListino = Entity.TipoDocumento == TipologiaDocumento.DDTEmesso ? Entity.DataRegistrazione : oDataListino;
            }

            oParam.Prodotto = oRigaDoc.Articolo;
            oParam.UnitaMisura = oRigaDoc.UnitaMisura;
            oParam.Proprieta = Entity.CodiceProprieta;
            oParam.Divisa = Entity.Divisa;
            oParam.TipoAnagrafica = Entity.TipologiaAnagrafica;
            oParam.IdAnagrafica = Entity.IdAnagrafica;
            oParam.Categoria = Entity.Impostazioni.Categoria;
            oParam.TipoFamiglia = Entity.TipoFamiglia;//Anagrafiche->f o c
            oParam.Quantita = oRigaDoc.Quantita;
            oParam.CausaleMagazzino = oRigaDoc.Causale1;
            oParam.TipoRiga = oRigaDoc.TipoRiga;
            oParam.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
            oParam.Aliquota = Entity.CastellettoIvaEDI.LeggiAliquota(oRigaDoc.Iva);
            oParam.CambioDocumento = Entity.CambioDocumentoEDI;

            oParam.DettaglioSconti = true;

            // Percentage discounts call ScontiLavorazione or ScontiArticolo, and the value
            // discount calls ScontoAValoreLavorazione or ScontoAValoreArticolo; in each pair the
            // first is used for ContoLavoro rows.
            if (arg.Property != "ScontoAValore")
            {
                if (oRigaDoc.TipoRiga == TipoRigaDocumento.ContoLavoro)
                {
                    methodName = "ScontiLavorazione";
                }
                else
                {
                    methodName = "ScontiArticolo";
                }
            }
            else
            {
                if (oRigaDoc.TipoRiga == TipoRigaDocumento.ContoLavoro)
                {
                    methodName = "ScontoAValoreLavorazione";
                }
                else
                {
                    methodName = "ScontoAValoreArticolo";
                }
            }
            RigheDocumento_Sconti.ItemName = methodName;

            PrezziScontiArticoloEntity oEntity = mServerCommand.GetEntity<PrezziScontiArticoloEntity>(methodName, oParam);


            // The server result becomes the lookup's input entity, as in the price lookup.
            arg.InputEntity = oEntity;
        }
        #endregion
        #endregion
    }

    #endregion

}
