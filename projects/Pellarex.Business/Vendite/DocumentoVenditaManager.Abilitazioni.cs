/*
 * Partial class of the sales document manager that decides which fields of the document and its
 * rows are read-only or hidden, and reacts to edits of the property code, row units, conversion
 * factors, price lists, packaging and descriptions. Most methods override base-manager hooks and
 * call the base version first, then narrow it for sales documents. The read-only decisions share
 * one rule set: `DocumentoADestino` locks fields. Otherwise, automatic closing of maturities keeps
 * fields open, and split-payment or withholding documents are locked when
 * `UtilityScadenze.ChiusureCollegate` reports linked closings. Row handlers finish by recomputing
 * the agent's commission and then the totals, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Magazzino;
using Pellarex.Listini;
using Pellarex.Analitica;
using Pellarex.DistintaBase;
using Pellarex.Scadenziario;
using System.Data;
using Pellarex.Trasporti;
using Pellarex.Fido;
using Pellarex.Intrastat;
using System.Data.SqlClient;
using System.Security.Policy;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Rappresenta il gestore per il documento di vendita
    /// </summary>
    public partial class DocumentoVenditaManager : DocumentoOperativoManager
    {

        #region Methods

        /// <summary>
        /// Abilita le opzioni che influenzano Intrastat in base al fatto che l'ente sia pubblico
        /// </summary>
        private void AbilitaIntrastat()
        {
            // The three Intrastat option names are always handled together: made read-only for a
            // public entity, released otherwise.
            if (this.Entity.Impostazioni.IsEntePubblico)
            {//Se abilitato quello che si legge sui templates è corretto
                this.OpzioniIntrastat.ReadonlyValues.Add("Intrastat");
                this.OpzioniIntrastat.ReadonlyValues.Add("NoIntraBis");
                this.OpzioniIntrastat.ReadonlyValues.Add("NoIntraQuater");
            }
            else
            { //Quello che si legge sui templates è sbagliato, perchè Intrastat si applica ora alle PA
                // These calls undo the additions above, so a document that stops being a public
                // entity has the three options editable again.
                this.OpzioniIntrastat.ReadonlyValues.Remove("Intrastat");
                this.OpzioniIntrastat.ReadonlyValues.Remove("NoIntraBis");
                this.OpzioniIntrastat.ReadonlyValues.Remove("NoIntraQuater");
            }
        }

        /// <summary>
        /// Impostazione dell'abilitazione della gestione destini
        /// </summary>
        protected virtual void AbilitazioneGestioneDestini()
        {
            // Internal transfer documents keep whatever read-only state the shipping address
            // already had. For every other type the field is locked exactly when destination
            // management is enabled in the settings.
            if (this.Entity.TipoDocumento != Enum.TipologiaDocumento.DocTrasferimentoInterno)
                this.IdAnagraficaSpedizione.IsReadOnly = this.Entity.Impostazioni.AbilitaGestioneDestini;
        }

        /// <summary>
        /// Ai fini fiscali da documento di origine non si deve poter modificare il sezionale Iva, e la banca di appoggio
        /// </summary>
        protected virtual void AbilitaControlliFatturazioneDestini()
        {
            // Both conditions must hold: a customer document that is not an internal transfer. For
            // supplier documents or internal transfers none of the fields below is touched, and
            // the payment condition is not re-evaluated here.
            if (this.Entity.TipoDocumento != Enum.TipologiaDocumento.DocTrasferimentoInterno && Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
            { //Solo per documenti di vendita
                // These ten document types lock the VAT register also once a number has been
                // assigned, so the assigned number stays tied to its register.
                if (
                    (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaDDT || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NonFiscale) ||
                    (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaDiAcconto || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NonFiscaleDiAcconto) ||
                    (this.Entity.TipoDocumento == Enum.TipologiaDocumento.Immediata || this.Entity.TipoDocumento == Enum.TipologiaDocumento.ImmediataDiAcconto) ||
                    (this.Entity.TipoDocumento == Enum.TipologiaDocumento.Pos || this.Entity.TipoDocumento == Enum.TipologiaDocumento.Point) ||
                    (this.Entity.TipoDocumento == Enum.TipologiaDocumento.RiparazioneInGaranzia || this.Entity.TipoDocumento == Enum.TipologiaDocumento.RiparazioneFuoriGaranzia))
                {
                    // For example, an immediate invoice already numbered but not at destination
                    // ends up read-only. The same document type before numbering stays editable.
                    this.SezionaleIva.IsReadOnly = this.Entity.NumerazioneGiaAssegnata || this.Entity.DocumentoADestino ? true : false;
                }
                else
                {
                    // Types outside the list lock the register only when the document is at
                    // destination.
                    this.SezionaleIva.IsReadOnly = this.Entity.DocumentoADestino ? true : false;
                }

                // Inside this block the type is never an internal transfer and the party is always
                // a customer. So the invoice address and the bank lock follow `DocumentoADestino`
                // alone here.
                this.idIndirizzoFattura.IsReadOnly = this.Entity.TipoDocumento == Enum.TipologiaDocumento.DocTrasferimentoInterno || this.Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore || this.Entity.DocumentoADestino ? true : false;
                this.IdBanca.IsReadOnly = this.Entity.TipoDocumento == Enum.TipologiaDocumento.DocTrasferimentoInterno || this.Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore || this.Entity.DocumentoADestino ? true : false;
                // The company bank is locked on the same destination rule as the customer bank.
                this.IdBancaDitta.IsReadOnly = this.Entity.DocumentoADestino ? true : false;
                // The payment condition lock depends on `DocumentoADestino` too, so it is
                // re-evaluated after the flags above.
                ImpostaAbilitazioneCondizionePagamento();
            }
        }

        /// <summary>
        /// Controlla se le righe sono state importate da fornitore
        /// </summary>
        /// <returns></returns>
        protected override bool ControlloRigheImportate()
        {
            // With no sale rows the method returns true. It returns false only when rows exist and
            // at least one fulfilment detail links to a document type other than MRP.
            if (Entity.GetRigheDocumento<RigaDocumentoVendita>().Count() > 0)
            {
                //ordinecliente sostituito con dettaglioevasione
                //codiceordinefornitore sostituisco con richieste di acquisto e riordino
                if (Entity.DettaglioEvasione.Where(a=> a.TipoDocumentoCollegato != TipologiaDocumento.MRP).Count() > 0)
                    return false;

                // Rows whose fulfilment details are all MRP links are treated the same as having
                // no linked details.
                return true;
            }
            // Reached on an empty document.
            return true;
        }

        /// <summary>
        /// Gestisce il cambio del codice proprietà
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged_CodProprieta(DataChangedEventArgs e)
        {
            // The base handler runs first, so the checks below see the entity as updated by it.
            base.OnDataChanged_CodProprieta(e);
            // A blank property code skips every step below, including the transport date and time.
            if (!String.IsNullOrWhiteSpace(this.Entity.CodiceProprieta))
            {
                //Impostazione della condizione di pagamento
                ImpostaAbilitazioneCondizionePagamento();
                //Assegnazione del sezionale IVA
                if (!String.IsNullOrWhiteSpace(this.Entity.SezionaleIva))
                {
                    // The register is looked up by register type, the year of the registration
                    // date (cast to short) and the code already on the entity, then applied back
                    // to the entity.
                    SezionaliIVA sezIVA = AlbeTorCommon.GetSezionaleIva(mServerCommand.AlbeTor, this.Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, this.Entity.SezionaleIva);
                    this.Entity.SetSezionaleIva(sezIVA);
                    // Runs after `SetSezionaleIva` so that it works on the register just set.
                    SettaIvaMargineGlobale();
                }
                // When the accounting reason is of customer type, the payment condition is emptied
                // and the customer/supplier account is locked.
                if (this.Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                {
                    this.Entity.CondizionePagamento = "";
                    this.ContoClienteFornitore.IsReadOnly = true;
                }
                else
                {
                    // Otherwise the account is editable only when the accounting module is
                    // licensed.
                    if(!LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                        this.ContoClienteFornitore.IsReadOnly = true;
                    else
                        this.ContoClienteFornitore.IsReadOnly = false;
                }

                // Called last, after the register and payment settings above have been applied.
                CompilaDataOraTrasporto();
            }
        }

        /// <summary>
        /// DataSlaveChanged per riga documento
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="list"></param>
        protected override void OnDataSlaveChanged_RigheDocumento_UnMis(Operativi.RigaDocumentoOperativo riga, MessageList list)
        {
            // After the base unit handling, the agent commission is recovered for the row before
            // totals are recomputed. Recomputing first would leave totals based on the old
            // commission.
            base.OnDataSlaveChanged_RigheDocumento_UnMis(riga, list);
            RecuperaProvvigioneAgente((RigaDocumentoVendita)riga);
            // `CalcolaTotali(false)` is called on the base, with the same argument used by the
            // other row handlers in this class.
            base.CalcolaTotali(false);
        }

        /// <summary>
        /// DataSlaveChanged per riga documento
        /// </summary>
        /// <param name="riga"></param>
        protected override void OnDataSlaveChanged_RigheDocumento_FattoreConversione(Operativi.RigaDocumentoOperativo riga)
        {
            // Same sequence as the unit-of-measure handler: base logic, commission, then totals.
            base.OnDataSlaveChanged_RigheDocumento_FattoreConversione(riga);
            RecuperaProvvigioneAgente((RigaDocumentoVendita)riga);
            base.CalcolaTotali(false);
        }

        /// <summary>
        /// DataSlaveChanged per riga documento
        /// </summary>
        /// <param name="riga"></param>
        protected override Listini.Listino OnDataSlaveChanged_Listino(Operativi.RigaDocumentoOperativo riga)
        {
            // This empty price list is what is returned for documents saved through the REST
            // source, so callers always get a non-null object.
            Listini.Listino listino = new Listini.Listino();

            // When `RestSource` equals `REST_SALVA_DOCUMENTO`, no price-list lookup, commission or
            // totals recomputation happens, and prices sent by the caller are left as they are.
            if (Entity.RestSource != "REST_SALVA_DOCUMENTO")
            {
                //Estraggo dal listino solo se non viene da una chiamata rest da api esterne
                listino = base.OnDataSlaveChanged_Listino(riga);
                // The price type is copied to the row only from a valid list. Commission and
                // totals are still recomputed when the list is not valid.
                if (listino.IsValid)
                    ((RigaDocumentoVendita)riga).TipoPrezzoListino = listino.TipoPrezzo;
                RecuperaProvvigioneAgente((RigaDocumentoVendita)riga);
                base.CalcolaTotali(false);
            }

            return listino;
        }

        /// <summary>
        /// OnDataSalveChanged per imballaggio
        /// </summary>
        /// <param name="riga"></param>
        protected override void OnDataSlaveChanged_Imballaggio(Operativi.RigaDocumentoOperativo riga)
        {
            // The base packaging handling always runs. CONAI handling is added only for rows
            // marked subject to CONAI.
            base.OnDataSlaveChanged_Imballaggio(riga);
            RigaDocumentoVendita documentoRiga = riga as RigaDocumentoVendita;
            if (documentoRiga.SoggettoConai)
                this.OnDataSalveChanged_Conai(documentoRiga);
        }


        /// <summary>
        /// DataSlaveChanged per codArticolo
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataSlaveChanged_Descrizione(DataSlaveChangedEventArgs e)
        {
            // `CurrentItem` is taken as the row being edited.
            RigaDocumentoOperativo riga = (RigaDocumentoOperativo)e.CurrentItem;
            // Accounts and VAT are asked to be determined only when the row already has an
            // accounting account or a VAT code. A row with both blank passes false.
            bool determinaContiIVA = (!String.IsNullOrWhiteSpace(riga.ContoContabile) || !String.IsNullOrWhiteSpace(riga.Iva)) ? true : false;
            // The sales-specific result is computed from the row and the whole document, then
            // applied to the row through the entity.
            RigaDocumentoOperativoResult result = AlbeTorVendite.GetRigaDocumentoVenditaResult(mServerCommand.AlbeTor, riga, Entity, determinaContiIVA);
            this.Entity.SetRigaDocumento((RigaDocumentoBase)riga, result);
        }

        /// <summary>
        /// Filtro del browser per codice articolo
        /// </summary>
        /// <param name="arg"></param>
        protected override void RigheDocumento_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            // The base filter is applied first. The conditions below only add to it, and only for
            // the six listed document types.
            base.RigheDocumento_Articolo_BrowserFilter(arg);
            var riga = this.RigheDocumento.CurrentItem;
            if(Entity.TipoDocumento == TipologiaDocumento.DDTEmesso ||
                    Entity.TipoDocumento == TipologiaDocumento.FatturaDDT ||
                    Entity.TipoDocumento == TipologiaDocumento.FatturaDiAcconto ||
                    Entity.TipoDocumento == TipologiaDocumento.NonFiscale ||
                    Entity.TipoDocumento == TipologiaDocumento.NonFiscaleDiAcconto ||
                    Entity.TipoDocumento == TipologiaDocumento.DocumentoPrepagato
                    )
            {
                // Recurring prepaid documents restrict articles to prepaid services in the
                // document currency.
                if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatiRicorrenti)
                {
                    // When a forced WHERE pattern exists, it is wrapped in parentheses and the
                    // names of the two parameters added below are appended with AND. The appended
                    // names must match the first argument of those parameters.
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern = '(' + arg.Filters.ForceWherePattern + ')' + " AND TipoServizioPrepagato AND CodDivisa";
                    }
                    arg.Filters.Add(new Pellarex.EstroAF.DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoServizioPrepagato.Prepagato));
                    arg.Filters.Add(new Pellarex.EstroAF.DataParameter("CodDivisa", "CodDivisa", "MAGAnagraficaArticoli", DataType.String, Operator.Equal, this.Entity.Divisa));
                }
                else if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Ordinario
                    || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConsultivoRicorrenti)
                {
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        // Here two parameters are added with different first arguments that both
                        // compare the `TipoServizioPrepagato` value, so one column is tested
                        // against two excluded values.
                        arg.Filters.ForceWherePattern = '(' + arg.Filters.ForceWherePattern + ')' + " AND TipoServizioPrepagato AND TipoServizioDetratto " ;
                    }
                    arg.Filters.Add(new Pellarex.EstroAF.DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, TipoServizioPrepagato.Prepagato));
                    arg.Filters.Add(new Pellarex.EstroAF.DataParameter("TipoServizioDetratto", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, TipoServizioPrepagato.Detratto));
                }
                else
                {
                    // Every other prepaid kind excludes only deducted services.
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern = '(' + arg.Filters.ForceWherePattern + ')' + " AND TipoServizioDetratto ";
                    }
                    arg.Filters.Add(new Pellarex.EstroAF.DataParameter("TipoServizioDetratto", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, TipoServizioPrepagato.Detratto));
                }
            }
        }

        /// <summary>
        /// Impostazione della condizione di pagamento
        /// </summary>
        protected override void ImpostaAbilitazioneCondizionePagamento()
        {
            // A document at destination always has the payment condition locked, whatever the
            // maturity settings.
            if (this.Entity.DocumentoADestino)
            {
                this.CodPagamento.IsReadOnly = true;
            }
            else
            {
                // The condition stays editable when maturities close automatically, are not
                // manual, and the document is not a purchase-register document with a
                // customer-type accounting reason.
                if (this.Entity.Impostazioni.ChiusuraAutomaticaScadenze && !this.Entity.ScadenzeManuali
                    && !((this.Entity.TipoRegistro == TipoRegistro.Acquisti) && (this.Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)))
                {
                    this.CodPagamento.IsReadOnly = false;
                }
                else
                {
                    // For split payment the lock applies when closings are linked on the tax total
                    // (`TotaleImposta`/`TotaleImpostaVB`), when it is a purchase register with a
                    // customer reason, or when maturities are manual.
                    if(this.Entity.OldIsSplitPayment)
                    {
                        this.CodPagamento.IsReadOnly = (UtilityScadenze.ChiusureCollegate(this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura, this.Entity.TotaleImposta, this.Entity.TotaleImpostaVB)) ||
                            (((this.Entity.TipoRegistro == TipoRegistro.Acquisti) && (this.Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)) || this.Entity.ScadenzeManuali);
                    }
                    else
                    {
                        // With active withholding tax, linked closings are checked against the
                        // withholding amount. Without it the base rule decides.
                        if (this.Entity.CodaDocumento.SoggettoARitenutaAccontoAttiva)
                            this.CodPagamento.IsReadOnly = UtilityScadenze.ChiusureCollegate(this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura, this.Entity.CodaDocumento.Ritenuta, this.Entity.CodaDocumento.RitenutaVB);
                        else
                            base.ImpostaAbilitazioneCondizionePagamento();
                    }                  
                }
            }
        }

        /// <summary>
        /// Impostazione dell'abilitazione dei campi del vettore
        /// </summary>
        protected override void AbilitaCampiVettore()
        {
            // Without the transport licence the method does nothing, not even the base logic.
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.Trasporti))
            {
                base.AbilitaCampiVettore();
                // After the base logic, carrier fields are editable only when a carrier category
                // is set (id greater than zero).
                if (this.Entity.IdCategoriaVettore > 0)
                    this.CampiVettore.IsReadOnly = false;
                else
                    this.CampiVettore.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Impostazione dei campi del vettore
        /// </summary>
        protected override void ImpostaCampiVettore()
        {
            // Like the enabling method, this runs only with the transport licence.
            if (EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
            {
                base.ImpostaCampiVettore();
                // With no carrier category (id zero or negative), the delivery date is reset to
                // the database null date and the delivery time and type are emptied. This way no
                // carrier data remains once the category is removed.
                if (this.Entity.IdCategoriaVettore <= 0)
                {
                    this.Entity.CodaDocumento.DataConsegnaVettore = EstroAF.DBHelper.NullDateValue;
                    this.Entity.CodaDocumento.OraConsegnaVettore = string.Empty;
                    this.Entity.CodaDocumento.TipologiaConsegna = string.Empty;
                }
            }
        }

        /// <summary>
        /// Impostazione dell'abilitazione del controparte
        /// </summary>
        protected override void ImpostaAbilitazioneControparte()
        {
            // A settled document, whether its print is suspended or done, always has the
            // counterparty locked, and the checks below are skipped.
            if (this.Entity.StatoChiusura == StatoChiusuraDocumento.SaldatoStampaSospesa || this.Entity.StatoChiusura == StatoChiusuraDocumento.SaldatoUltimaStampaEffettuata)
                this.IdAnagrafica.IsReadOnly = true;
            else
                this.IdAnagrafica.IsReadOnly = false;

            // The following checks apply the same maturity rules as the payment condition, but to
            // the counterparty field.
            if (this.IdAnagrafica.IsReadOnly == false)
            {
                if (this.Entity.Impostazioni.ChiusuraAutomaticaScadenze && !this.Entity.ScadenzeManuali
                    && !((this.Entity.TipoRegistro == TipoRegistro.Acquisti) && (this.Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)))
                {
                    // Automatic closing without manual maturities, outside the purchase/customer
                    // case, keeps the counterparty editable.
                    this.IdAnagrafica.IsReadOnly = false;
                }
                else
                {                    
                    if (this.Entity.OldIsSplitPayment)
                    {
                        // For split payment the counterparty is locked on linked closings of the
                        // tax total, on the purchase/customer case, or on manual maturities.
                        this.IdAnagrafica.IsReadOnly = (UtilityScadenze.ChiusureCollegate(this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura, this.Entity.TotaleImposta, this.Entity.TotaleImpostaVB)) ||
                           (((this.Entity.TipoRegistro == TipoRegistro.Acquisti) && (this.Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)) || this.Entity.ScadenzeManuali);
                    }
                    else
                    {
                        // With withholding tax the lock follows linked closings of the withholding
                        // amount; otherwise the base rule applies.
                        if (this.Entity.CodaDocumento.SoggettoARitenutaAccontoAttiva)
                            this.IdAnagrafica.IsReadOnly = UtilityScadenze.ChiusureCollegate(this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura, this.Entity.CodaDocumento.Ritenuta, this.Entity.CodaDocumento.RitenutaVB);
                        else
                            base.ImpostaAbilitazioneControparte();
                    }                    
                }
            }
        }

        /// <summary>
        /// Gestisce le regole dei blocchi per il documento
        /// </summary>
        protected override bool ControlloRateChiuse()
        {
            // Only split-payment documents use this rule; all others defer to the base check.
            if (this.Entity.OldIsSplitPayment)
            {
                // Closed instalments are reported only when maturities are generated, a linked
                // maturity id is set (nonzero), and maturities were not modified. Closings must
                // also be linked on the tax total.
                if (this.Entity.GeneraScadenze && this.Entity.IdScadenzaCollegata != 0 && !this.Entity.ScadenzeModificate)
                {
                    if (UtilityScadenze.ChiusureCollegate(this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura, this.Entity.TotaleImposta, this.Entity.TotaleImpostaVB))
                        return true;
                }

                // Any failed condition in the split-payment branch yields false.
                return false;
            }
            else
                return base.ControlloRateChiuse();
        }

        /// <summary>
        /// Recomputes which row-type values are hidden in the row grid from the prepaid kind of the
        /// document and the licensed modules. The list is cleared first, so each call replaces the
        /// previous result.
        /// </summary>
        protected void ImpostaTipoRiga()
        {
            this.RigheDocumento_TipoRiga.HiddenValues.Clear();
            if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatiRicorrenti)
            {
                // Values 0 through 8 are hidden except the two prepaid detail types. Only those
                // two stay selectable on recurring prepaid documents.
                for (int i = 0; i < 9; i++)
                {
                    if (i != ((int)Enum.RigaDocumentoPrepagati.DettaglioServizioInPrepagato) && i != ((int)Enum.RigaDocumentoPrepagati.DettaglioCorrispettiviSuPrepagato))
                        this.RigheDocumento_TipoRiga.HiddenValues.Add(i);
                }
            }
            else if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConsultivoRicorrenti
                || this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PuntoVenditaRicorrenti)
            {
                for (int i = 0; i < 9; i++)
                {
                    // Same as above, but value 1 is also kept visible.
                    if (i != ((int)Enum.RigaDocumentoPrepagati.DettaglioServizioInPrepagato) && i != ((int)Enum.RigaDocumentoPrepagati.DettaglioCorrispettiviSuPrepagato) && i != 1)
                        this.RigheDocumento_TipoRiga.HiddenValues.Add(i);
                }
                // The consultancy-usage detail is shown again when either the services or the
                // consultancy-invoicing module is licensed.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi) || LicenseHelper.IsEnabled(ModuliGestionali.GestioneConsultivoFatturazioneEvreTec))
                    this.RigheDocumento_TipoRiga.HiddenValues.Remove((int)Enum.RigaDocumentoPrepagati.DettaglioUtilizzoConsulenza);
            }
            else
            {
                // For the other prepaid kinds only values 7, 5 and 9 are hidden. The
                // consultancy-usage detail is also hidden when neither of the two modules is
                // licensed.
                this.RigheDocumento_TipoRiga.HiddenValues.Clear();
                this.RigheDocumento_TipoRiga.HiddenValues.Add(7);
                this.RigheDocumento_TipoRiga.HiddenValues.Add(5);
                this.RigheDocumento_TipoRiga.HiddenValues.Add(9);
                if (!LicenseHelper.IsEnabled(ModuliGestionali.Servizi) && !LicenseHelper.IsEnabled(ModuliGestionali.GestioneConsultivoFatturazioneEvreTec))
                    this.RigheDocumento_TipoRiga.HiddenValues.Add((int)Enum.RigaDocumentoPrepagati.DettaglioUtilizzoConsulenza);
            }
        }

        /// <summary>
        /// Builds the modal entity named `InserimentoMultiploProdottiVendite` from the server
        /// command, fills it, and shows the modal of the same name. The returned sales row results
        /// are converted to the base result type.
        /// </summary>
        protected override List<RigaDocumentoOperativoResult> ShowInserimentoMultiploProdotti(RigaDocumentoOperativo riga, InserimentoMultiploProdottiParamEntity paramEntity)
        {
            InserimentoMultiploProdottiEntity modalEntity = ((ServerCommandBase)mServerCommand).GetEntity<InserimentoMultiploProdottiEntity>("InserimentoMultiploProdottiVendite", paramEntity);

            // The entity must be filled before `ShowModal`, since the modal receives it as its
            // data.
            this.CompilaEntityInserimentoMultiploProdotti(modalEntity, riga);

            var result = base.ClientCommand.ShowModal<List<RigaDocumentoVenditaResult>>("InserimentoMultiploProdottiVendite", modalEntity);

            // A null modal result is passed on as null rather than an empty list.
            if (result != null)
            {
                return result.Cast<RigaDocumentoOperativoResult>().ToList();
            }
            else
                return null;
        }

        /// <summary>
        /// Virtual so a derived manager can add more data to the modal entity. This version sets
        /// only the row result parameters generated from the current row.
        /// </summary>
        protected virtual void CompilaEntityInserimentoMultiploProdotti(InserimentoMultiploProdottiEntity modalEntity, RigaDocumentoOperativo riga)
        {
            modalEntity.ParametriResultRigaDocumento = this.GeneraParametriRigaDocumentoResult(riga);
        }

        #endregion
    }
}
