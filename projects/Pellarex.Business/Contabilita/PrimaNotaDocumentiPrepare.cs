/*
 * Turns a sales or purchase document into a prima nota entry. It fills the header, VAT rows, one
 * counterpart row per account, expense rows, settlement (giroconto) rows, instalment closures,
 * analytic movements and accruals. FillPrimaNotaEntity is the only public method: it stores the
 * document and the entry in fields, picks the four Dare/Avere sections from the document type,
 * then calls the private builders in a fixed order. Most rows pass through the
 * AggiungiRigaContabile overloads, which all end in one full overload that fills the row, links
 * instalments and analytic movements, and loads account data through a per-instance cache. The
 * builders share state only through the instance fields, so the header is prepared before any row
 * is added, and balancing steps run after the rows they correct.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Common;
using Pellarex.Acquisti;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Text;
using Pellarex.Scadenziario;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Stateful builder: FillPrimaNotaEntity leaves the source document, the target entry and the
    /// chosen sections in fields that every private method reads, so calls on the same instance
    /// must not overlap. The constructor is protected, so instances come from derived types.
    /// </summary>
    public class PrimaNotaDocumentiPrepare : DataLayerBase
    {
        #region Private fields
        /// <summary>
        /// Sections for four kinds of rows: the customer/supplier row (mSegnoCliFor), the
        /// counterpart and expense rows (mSegnoRighe), and the two sides of the settlement rows,
        /// which are the reverse of the first two. FillPrimaNotaEntity sets all four before any row
        /// is built, so these initializers are only defaults. For a received invoice the supplier
        /// row is Avere and the cost rows Dare; for an ordinary sales invoice it is the opposite.
        /// </summary>
        private TipoSezioneContabile mSegnoRighe = TipoSezioneContabile.Avere, mSegnoCliFor, mSegnoGirocontiCliFor = TipoSezioneContabile.Avere, mSegnoGirocontiRighe;
        /// <summary>
        /// Source document in its common type; every builder reads amounts, settings and lines from
        /// it.
        /// </summary>
        private DocumentoOperativoEntity mDocumentoOperativoEntity;
        /// <summary>
        /// Sales view of the source document, set only when the family is CicloAttivo. The as-cast
        /// gives null if the object is not a DocumentoVenditaEntity, and the sales-only paths read
        /// it without a null check, so a CicloAttivo document must be of that type.
        /// </summary>
        private DocumentoVenditaEntity mDocumentoVenditaEntity;
        /// <summary>
        /// Purchase view, set for every family other than CicloAttivo. The last steps of
        /// FillPrimaNotaEntity test it against null before copying the asset causal and the PA
        /// state.
        /// </summary>
        private DocumentoAcquistoEntity mDocumentoAcquistoEntity;
        /// <summary>
        /// Target entry in its base type; rows, totals, instalments and analytic movements are
        /// written here whatever kind of entry it is.
        /// </summary>
        private PrimaNotaEntity mPrimaNotaEntity;
        private PrimaNotaContabileEntity mPrimaNotaContabileEntity;
        /// <summary>
        /// Document-kind view of the entry, set when TipoPrimaNotaContDoc is Documento. It carries
        /// the VAT rows, controparte, VAT register data and dates that only that kind of entry has.
        /// </summary>
        private PrimaNotaDocumentoEntity mPrimaNotaDocumentoEntity;
        /// <summary>
        /// Chart-of-accounts records by account code, filled by LeggiInfoAnagrafiche the first time
        /// a code is seen, so each code is read once per instance. Entries are never removed, so
        /// later rows of the same instance keep reusing the first record read for an account.
        /// </summary>
        private Dictionary<string, PianoDeiConti> mContoToPianoDeiConti = new Dictionary<string, PianoDeiConti>();
        #endregion

        #region Private Methods

        /// <summary>
        /// Set by PreparaTestaPrimaNota when a definitive document is posted onto an entry that was
        /// still provisional. SetMovimentiAnaliticiCDC then reconciles the CDC movements already
        /// stored for the entry even when the document is not in Modified state.
        /// </summary>
        private bool mDocDefPNProv = false;

        #endregion
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        protected PrimaNotaDocumentiPrepare(string itemName)
            : base(itemName)
        {
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Fills primaNotaEntity in place from documentoSorgenteEntity. The steps are: header,
        /// optional parcel data, then either VAT rows plus the entry's section rows (Documento
        /// kind) or a single customer/supplier row (Contabile kind). Instalments and optional
        /// module data follow. Prepaid customer orders stop early. Every other document then gets
        /// analytic movements, counterpart and expense rows, settlement rows, automatic closures,
        /// the infragroup check, instalment links, accruals and a final rounding correction. Each
        /// step reads what earlier ones set.
        /// </summary>
        public void FillPrimaNotaEntity(DocumentoOperativoEntity documentoSorgenteEntity, PrimaNotaEntity primaNotaEntity)
        {

            mDocumentoOperativoEntity = documentoSorgenteEntity;
            // The typed view is chosen by family rather than by runtime type: CicloAttivo sets the
            // sales view, every other family the purchase view.
            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                mDocumentoVenditaEntity = mDocumentoOperativoEntity as DocumentoVenditaEntity;

            }
            else
            {
                mDocumentoAcquistoEntity = mDocumentoOperativoEntity as DocumentoAcquistoEntity;

            }

            mPrimaNotaEntity = primaNotaEntity;
            // The entry's own kind flag decides which typed view is set; later steps test the same
            // flag before they touch mPrimaNotaDocumentoEntity.
            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
            {
                mPrimaNotaDocumentoEntity = primaNotaEntity as PrimaNotaDocumentoEntity;
            }
            else
            {
                mPrimaNotaContabileEntity = primaNotaEntity as PrimaNotaContabileEntity;
            }

            // Credit notes issued, received invoices, deferred credit notes and deferred purchase
            // invoices put the customer/supplier on Avere and the lines on Dare; every other type
            // does the reverse. The settlement sections are always the opposite of these. For
            // FatturaRicevuta that gives: supplier Avere, cost rows Dare, settlement supplier
            // Dare, settlement cash Avere, so a payment row clears the supplier balance.
            if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa ||
                                mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
                                mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.NotaCreditoDifferita ||
                                mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaAcquistoDifferita
                            )
            {
                mSegnoCliFor = TipoSezioneContabile.Avere;
                mSegnoRighe = TipoSezioneContabile.Dare;
                mSegnoGirocontiCliFor = TipoSezioneContabile.Dare;
                mSegnoGirocontiRighe = TipoSezioneContabile.Avere;
            }
            else
            {
                mSegnoCliFor = TipoSezioneContabile.Dare;
                mSegnoRighe = TipoSezioneContabile.Avere;
                mSegnoGirocontiCliFor = TipoSezioneContabile.Avere;
                mSegnoGirocontiRighe = TipoSezioneContabile.Dare;
            }

            // The header goes first because it sets the dates, fiscal years, sezionale,
            // DettagliCdc, provisional/definitive state and mDocDefPNProv, all of which later
            // steps read.
            PreparaTestaPrimaNota();

            // Parcel data must be on the entry before any row is built. AggiungiRigheContropartita
            // checks GetDatiParcelle to derive anagrafica types, and the full
            // AggiungiRigaContabile overload copies the parcel id onto the header row of Contabile
            // entries.
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) &&
               mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                mPrimaNotaEntity.SetDatiParcelle(mDocumentoAcquistoEntity.GetDatiParcelle());
            }

            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
            {
                // VAT rows are built from the document's castelletto and totals are recalculated
                // before GestisciRigheSezioneContabile is called. That call receives the
                // split-payment flag of the IVA sezionale for the entry's register type and
                // registration year.
                AggiungiRigheIva();
                mPrimaNotaEntity.CalcolaTotali();

                SezionaliIVA sezionaleIVA = AlbeTorCommon.GetSezionaleIva(AlbeTor, mPrimaNotaEntity.TipoRegistroIva, (short)mPrimaNotaEntity.DataRegistrazione.Year, mPrimaNotaEntity.SezionaleIva);

                mPrimaNotaDocumentoEntity.GestisciRigheSezioneContabile(false, mPrimaNotaDocumentoEntity.IsPrimaNotaSplitPayment(sezionaleIVA), false);

                // Only a FatturaPagatoAnticipato copies the withholding percentage, amounts,
                // taxable base and flags from the sales document tail onto the entry.
                if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaPagatoAnticipato)
                {
                    mPrimaNotaDocumentoEntity.PercentualeRitenutaAccontoAttiva = mDocumentoVenditaEntity.CodaDocumento.PercentualeRitenutaAccontoAttiva;
                    mPrimaNotaDocumentoEntity.Ritenuta = mDocumentoVenditaEntity.CodaDocumento.Ritenuta;
                    mPrimaNotaDocumentoEntity.RitenutaVB = mDocumentoVenditaEntity.CodaDocumento.RitenutaVB;
                    mPrimaNotaDocumentoEntity.ImponibileIrpef = mDocumentoVenditaEntity.CodaDocumento.ImponibileIrpef;
                    mPrimaNotaDocumentoEntity.SoggettoARitenutaAccontoAttiva = mDocumentoVenditaEntity.CodaDocumento.SoggettoARitenutaAccontoAttiva;
                    mPrimaNotaDocumentoEntity.RitenutaAccontoManuale = mDocumentoVenditaEntity.CodaDocumento.RitenutaAccontoManuale;
                }

                //Inserimento righe
                foreach (PrimaNotaRigaContabileBase rigaContabile in ((PrimaNotaEntity)mPrimaNotaDocumentoEntity).GetRigheContabili<PrimaNotaRigaDocumento>())
                {
                    // Rows of type PrimaNotaRigaDocumento now on the entry get their account and
                    // anagrafica data. The valuation date is the accounting competence date, or
                    // the document date when that is the null date. Unlike rows added through
                    // AggiungiRigaContabile, the analytic flags here come from the entry as a
                    // whole, not from the document lines on the same account.
                    LeggiInfoAnagrafiche(rigaContabile, (mPrimaNotaEntity.DataCompetenzaContabile == DBHelper.NullDateValue) ? mPrimaNotaEntity.DataDocumento : mPrimaNotaEntity.DataCompetenzaContabile,
                        mPrimaNotaEntity.GeneraMovimentoCommessa, mPrimaNotaEntity.GeneraMovimentoCentroDiCosto);
                }
            }
            else
            {
                // Se è stato emesso un ordine di tipo prepagato non devo inserire la riga cliente, dovrò farlo quando verrà creata la fattura
                if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente && ((DocumentoVenditaEntity)mDocumentoOperativoEntity).SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.PagatoAnticipato)
                {
                    // A prepaid customer order posts only the payment received: customer Dare and
                    // prepaid-payment account Avere, both for the document total, so the pair
                    // balances. The customer row uses the destination anagrafica's account only
                    // when that module is on, the order is for a destination and the anagrafica
                    // read back is valid.
                    var cli = mDocumentoOperativoEntity.ContoClienteFornitore;
                    if (LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini) && ((DocumentoVenditaEntity)mDocumentoOperativoEntity).IsAnagraficaDestino)
                    {
                        AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, ((DocumentoVenditaEntity)mDocumentoOperativoEntity).CodaDocumento.IdAnagraficaRiferimento);
                        if (anagraficaCliente.IsValid)
                        {
                            cli = anagraficaCliente.Conto;
                        }
                    }

                    AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Cliente, cli, string.Empty,
                        TipoSezioneContabile.Dare, mDocumentoOperativoEntity.TotaleDocumento, mDocumentoOperativoEntity.TotaleDocumentoVB);

                    AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, ((Vendite.ImpostazioniVendite)mDocumentoOperativoEntity.Impostazioni).ContoPagamentoAnticipato,
                   string.Empty, TipoSezioneContabile.Avere, mDocumentoOperativoEntity.TotaleDocumento, mDocumentoOperativoEntity.TotaleDocumentoVB);
                }
                else
                {
                    // In a Contabile entry the whole document becomes one header row on the
                    // customer/supplier account for the document total, on mSegnoCliFor; the
                    // counterpart rows added later balance it.
                    AggiungiRigaContabile(TipoRigaPrimaNota.TestaDocumentoContabile, mDocumentoOperativoEntity.TipologiaControparte,
                        mDocumentoOperativoEntity.ContoClienteFornitore, mSegnoCliFor, mDocumentoOperativoEntity.TotaleDocumento, mDocumentoOperativoEntity.TotaleDocumentoVB);
                }
            }

            // Instalments are copied before the settlement and closure steps because those look up
            // ScadenzeApertura by the document's IdScadenza.
            if (mDocumentoOperativoEntity.GeneraScadenze)
            {
                mPrimaNotaEntity.SetScadenze(new Pellarex.Scadenziario.Scadenze
                {
                    Aperture = mDocumentoOperativoEntity.ScadenzeApertura,
                    Chiusure = mDocumentoOperativoEntity.ScadenzeChiusura
                });

            }

            // Intrastat data goes only on Documento entries, and only with the module enabled and
            // the document set to generate it.
            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento && LicenseHelper.IsEnabled(ModuliGestionali.Intrastat) && mDocumentoOperativoEntity.GeneraIntrastat)
                mPrimaNotaDocumentoEntity.SetIntrastat(mDocumentoOperativoEntity.TestaIntrastat);

            if (LicenseHelper.IsEnabled(ModuliGestionali.FiscalitaAgevolata) && mDocumentoOperativoEntity.FiscalitaAgevolata)
                mPrimaNotaEntity.SetFiscalitaAgevolata(mDocumentoOperativoEntity.DatiFiscalitaAgevolata);

            // Commission instalments are copied only for sales documents that list at least one
            // agent.
            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && LicenseHelper.IsEnabled(ModuliGestionali.Provvigioni) && ((DocumentoOperativoEntity)mDocumentoVenditaEntity).DettaglioAgentiEDI.Count != 0)
                mPrimaNotaEntity.SetScadenzeProvvigioni(mDocumentoVenditaEntity.ScadenzaProvvigioniEDI);


            // Prepaid customer orders stop here. They get only settlement rows, totals and
            // instalment links, with no analytic movements, counterpart, expense or closure rows
            // and no rounding correction.
            if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente && ((DocumentoVenditaEntity)mDocumentoOperativoEntity).SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.PagatoAnticipato)
            {
                AggiungiRigheGiroconti();
                mPrimaNotaEntity.CalcolaTotali();
                mPrimaNotaEntity.CollegaScadenzeARighe();

                return; //esco prima
            }

            // DettagliCdc, copied in PreparaTestaPrimaNota, chooses between one detailed CDC
            // movement and a set of CDC movement headers. Both, and the commesse movement, must be
            // on the entry before counterpart and expense rows are added, because those rows write
            // their new ids into the movements.
            if (mPrimaNotaEntity.DettagliCdc)
            {
                SetMovimentoAnaliticoCdcDettagli();
            }
            else
            {
                SetMovimentiAnaliticiCDC();
            }

            SetMovimentoAnaliticoCom();

            // When a non-deductible account is configured, purchase non-deductible VAT is kept out
            // of the counterpart rows; when it is empty, each row absorbs its own share.
            AggiungiRigheContropartita(mPrimaNotaEntity.Impostazioni.CodContoIndetraibile);
            AggiungiRigheSpese();

            bool derivaDaOrdineCliente = false;
            int idOrdineCollegato = 0;

            if (mDocumentoOperativoEntity.TipoDocumento != TipologiaDocumento.FatturaPagatoAnticipato)
            {
                AggiungiRigheGiroconti();
            }
            else
            {
                // For a prepaid-payment invoice only the evasion detail with the highest linked
                // document id is checked. If that detail traces back to a prepaid customer order,
                // settlement rows are skipped and the prepaid closure below runs instead.
                // Otherwise settlement rows are added as usual. With no evasion detail at all,
                // neither runs.
                RigaDettaglioEvasioneCommon dettaglioEvasione = mDocumentoOperativoEntity.DettaglioEvasione.OrderByDescending(a => a.IdDocumentoCollegato).FirstOrDefault();
                derivaDaOrdineCliente = dettaglioEvasione != null && DerivaDaOrdineClienteAnticipato(dettaglioEvasione.IdDocumentoCollegato, dettaglioEvasione.TipoDocumentoCollegato, out idOrdineCollegato);
                if (dettaglioEvasione != null && mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaPagatoAnticipato && !derivaDaOrdineCliente)
                {
                    AggiungiRigheGiroconti();
                }
            }
            // The Enasarco rows for percipienti come after the counterpart and settlement rows and
            // before totals are recalculated.
            AggiungiRigaGirocontoPercipienti();

            // Totals are recalculated here so the automatic closure sees every row added so far.
            mPrimaNotaEntity.CalcolaTotali();

            // Automatic closure posts an immediate payment that closes the document's numbered
            // instalments against a cash-type account.
            if (mDocumentoOperativoEntity.Impostazioni.ChiusuraAutomaticaScadenze)
            {
                AggiungiRigheChiusuraAutomatica();
            }

            // The prepaid closure uses the order id found by the evasion check above and runs only
            // when that check succeeded.
            if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaPagatoAnticipato)
            {
                if (derivaDaOrdineCliente)
                {
                    AggiungiRigheChiusuraAutomaticaPerPagamentoAnticipato(idOrdineCollegato);
                }
            }

            // Instalment links and accruals come after all rows exist, since both work on the
            // complete row list.
            mPrimaNotaEntity.VerificaPresenzaRigheInfragruppo();
            mPrimaNotaEntity.CollegaScadenzeARighe();
            AggiungiRigheRateiRisconti(mPrimaNotaEntity.IdPrimaNota);

            // Any remaining Dare/Avere difference in VB amounts goes onto the last row of one
            // type: Contropartita for Documento entries, or RigaDocumentoContabile for Contabile
            // entries, whose rows all have that type.
            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile)
                ControllaScostamento(TipoRigaPrimaNota.RigaDocumentoContabile);
            else
                ControllaScostamento(TipoRigaPrimaNota.Contropartita);
            // The asset causal and the PA state come only from purchase documents; for sales
            // documents the purchase view is null and both steps are skipped.
            if (mDocumentoAcquistoEntity != null && mDocumentoAcquistoEntity.CausaleDatiCespiti != null)
            {
                mPrimaNotaDocumentoEntity.CausaleDatiCespiti = mDocumentoAcquistoEntity.CausaleDatiCespiti;
            }

            if (mDocumentoAcquistoEntity != null && mPrimaNotaDocumentoEntity != null)
            {
                mPrimaNotaDocumentoEntity.StatoDocPA = mDocumentoAcquistoEntity.StatoDocumentoPA;
            }
        }



        #endregion

        #region Private Methods
        /// <summary>
        /// Sums Dare minus Avere in VB over all rows. If the sum is not zero, the last row of the
        /// given type that does not generate instalments absorbs the difference on whichever side
        /// it carries. Example: a difference of +0.01 turns a Dare row of 100.00 into 99.99, or an
        /// Avere row of 50.00 into 50.01; a difference of −0.02 turns them into 100.02 or 49.98.
        /// Only VB amounts change. If no row qualifies, the difference stays.
        /// </summary>
        private void ControllaScostamento(TipoRigaPrimaNota tipoRiga)
        {
            var ris = mPrimaNotaEntity.GetRigheContabili().Sum(a => a.ImportoDareVB - a.ImportoAvereVB);
            if (ris != decimal.Zero)
            {
                var residuo = mPrimaNotaEntity.GetRigheContabili().Sum(a => a.ImportoDareVB - a.ImportoAvereVB);
                // Leaving out rows that generate instalments keeps the correction off amounts that
                // instalment rows were computed from.
                var ultimaNota = mPrimaNotaEntity.GetRigheContabili().Where(a => a.TipoRiga == tipoRiga && a.GeneraScadenze == false).LastOrDefault();
                if (ultimaNota != null)
                {
                    if (residuo > decimal.Zero)
                    {
                        if (ultimaNota.ImportoDareVB != decimal.Zero)
                            ultimaNota.ImportoDareVB -= residuo;
                        else
                            ultimaNota.ImportoAvereVB += residuo;
                    }
                    else
                    {
                        if (ultimaNota.ImportoDareVB != decimal.Zero)
                            ultimaNota.ImportoDareVB += Math.Abs(residuo);
                        else
                            ultimaNota.ImportoAvereVB -= Math.Abs(residuo);
                    }
                }
            }
        }

        /// <summary>
        /// Posts the collection of a prepaid-payment invoice that stems from a prepaid customer
        /// order. First comes a customer row for the sales total on the settlement section, then a
        /// closure for each normal instalment of the document. A prepaid-payment account row on the
        /// opposite section then carries the sum of the closed Dare amounts. If that account
        /// generates instalments, its instalment from the order is closed for the same sum.
        /// </summary>
        private void AggiungiRigheChiusuraAutomaticaPerPagamentoAnticipato(int idOrdineCollegato)
        {
            int idRigaDocumentoContabile = 0;
            decimal importoSommatoria = 0, importoSommatoriaVB = 0;

            StringBuilder commento = new StringBuilder();
            // The INC text item is prefixed only when the entry has a number, a date or a causale.
            // The spaces, causale, number, " del " text and date are appended in every case, with
            // the date formatted from the current user's context.
            if (string.IsNullOrWhiteSpace(mPrimaNotaEntity.NumeroDocumento) &&
                    DBHelper.IsNullDate(mPrimaNotaEntity.DataDocumento) &&
                    string.IsNullOrWhiteSpace(mPrimaNotaEntity.CausaleContabile))
            {
                commento.Append("");
            }
            else
            {
                commento.Append(new TextItem("INC"));
            }

            commento.Append(" ");
            commento.Append(mPrimaNotaEntity.CausaleContabile);
            commento.Append(" ");
            commento.Append(mPrimaNotaEntity.NumeroDocumento);
            commento.Append(new TextItem(" del "));
            commento.Append(mPrimaNotaEntity.DataDocumento.ToString(CurrentUserContext.Data(UserContext.Current)));
            importoSommatoria = 0;
            importoSommatoriaVB = 0;
            // The customer row is added as an opening (TipoRata.Apertura, id −1). Its returned
            // IdRiga becomes the row reference of every closure built in the loop.
            idRigaDocumentoContabile = this.AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile,
                mDocumentoOperativoEntity.TipologiaControparte, mDocumentoOperativoEntity.ContoClienteFornitore, commento.ToString(), this.mSegnoGirocontiCliFor,
                mDocumentoVenditaEntity.TotaleDocumento, mDocumentoVenditaEntity.TotaleDocumentoVB, TipoRata.Apertura, -1);

            // Only normal instalments of this document's scadenza are closed, each for its Dare
            // amount. Instalments of 600 and 400 give closures of 600 and 400 and a
            // prepaid-account row of 1000.
            foreach (RigaScadenza rigaScadenza in this.mPrimaNotaEntity.ScadenzeApertura.Where(a => a.TipoRata == TipoRata.Normale &&
                                                    a.IdScadenza == mDocumentoOperativoEntity.IdScadenza))
            {
                decimal importoChiusura = 0;
                decimal importoChiusuraVB = 0;
                importoChiusura = rigaScadenza.ImportoDare;
                importoChiusuraVB = rigaScadenza.ImportoDareVB;

                importoSommatoria += importoChiusura;
                importoSommatoriaVB += importoChiusuraVB;

                ChiudiScadenza(this.mPrimaNotaEntity.ScadenzeChiusura, rigaScadenza, importoChiusura, importoChiusuraVB,
                    this.mPrimaNotaEntity.TipoDocumento, 0, idRigaDocumentoContabile, this.mPrimaNotaEntity.DataDocumento,
                    this.mPrimaNotaEntity.Divisa, this.mPrimaNotaEntity.CambioEDI, string.Empty);
            }

            string conto = ((Pellarex.Vendite.ImpostazioniVendite)mDocumentoOperativoEntity.Impostazioni).ContoPagamentoAnticipato;
            idRigaDocumentoContabile = AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile,
                TipoAnagraficaOperativa.Nessuna, conto, mSegnoGirocontiRighe, importoSommatoria, importoSommatoriaVB);

            // The chart-of-accounts flag decides whether the prepaid account's own instalment
            // needs closing; that instalment is read through the order id.
            bool generaScadenze = AlbeTorCommon.GetPianoDeiConti(AlbeTor, conto).GeneraScadenze;
            if (generaScadenze)
            {
                RigaScadenza rigaScadenza = ChiusuraScadenzaContoAnticipi(idOrdineCollegato);
                ChiudiScadenza(mPrimaNotaEntity.ScadenzeChiusura, rigaScadenza, importoSommatoria, importoSommatoriaVB,
                    mPrimaNotaEntity.TipoDocumento, 0, idRigaDocumentoContabile, mPrimaNotaEntity.DataDocumento, mPrimaNotaEntity.Divisa, mPrimaNotaEntity.CambioEDI, string.Empty);
            }


        }

        /// <summary>
        /// Reads the instalment on the prepaid-payment account for a customer order. It goes from
        /// the order's head to its scadenza, then to the scadenza rows of the same document whose
        /// TipoAnagrafica, IdAnagrafica and TipoRata are all zero. The order id is passed as a
        /// query parameter.
        /// </summary>
        private RigaScadenza ChiusuraScadenzaContoAnticipi(int idOrdineCollegato)
        {
            DataDB dataDBOrdineCliente = DataDBFactory.DBCreate();
            var query = new StringBuilder();

            query.Append(
                    @"SELECT SPN.*
                        From ATTDocTeste T
                        inner join COGScadenze S ON T.IdScadenza = S.IdScadenza
                        inner Join COGScadenze SPN On S.IdDoc = SPN.IdDoc
                        where T.IdDoc = @idDocumentoCollegato AND SPN.TipoAnagrafica = 0 AND SPN.IdAnagrafica = 0 AND SPN.TipoRata = 0");
            var parameter = new DataParameter("@idDocumentoCollegato", DataType.Int, idOrdineCollegato);

            return dataDBOrdineCliente.ExecuteRead<RigaScadenza>(query.ToString(), parameter);
        }

        /// <summary>
        /// Tells whether a document reached through evasion links comes from a customer order
        /// marked as paid in advance. The order's id is returned through idOrdineCollegato, or 0
        /// when none is found. An order is checked directly; any other document type is traced back
        /// through its evasion links.
        /// </summary>
        private bool DerivaDaOrdineClienteAnticipato(int idDocumentoCollegato, TipologiaDocumento tipoDocumentoCollegato, out int idOrdineCollegato)
        {
            string query = string.Empty;
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDocEffettivo", DataType.Int, idDocumentoCollegato));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, 0));
            parameters.Add(new DataParameter("@TipoDocumentoEffettivo", DataType.Int, tipoDocumentoCollegato));
            parameters.Add(new DataParameter("@PagatoAnticipato", DataType.Int, TipoSituazionePagamentoOrdini.PagatoAnticipato));

            // Both queries expose the document id as IdDocumento, so the read at the end works for
            // either branch. @IdRiga is always 0 here, so the recursive CTE follows links from
            // every row of the starting document. Rows whose TipoDocumento or TipoRiga equal the
            // listed constants are not followed.
            if (tipoDocumentoCollegato == TipologiaDocumento.OrdineDaCliente)
            {
                query =
                    @"SELECT IdDoc as IdDocumento 
                        FROM ATTDocTeste 
                        WHERE IdDoc = @IdDocEffettivo AND TipoDocumento = @TipoDocumentoEffettivo AND SituazionePagOrdine = @PagatoAnticipato ";
            }
            else
            {
                //Questa query si sposta a ritroso sul documento che genera la fattura anticipata che deve
                //essere necessariamente un ordine cliente se il documento è stato gestito correttamente, 
                //non posso derivarla dai DDT quindi ho bisogno di arrivare all'ordine cliente
                query =
                    @";WITH PrimoDocumento (TipoDocumento,IdDocumento, IdRiga) AS 
                            ( 
                            SELECT DISTINCT TipoDocumentoLink, IdDocumentoLink, IdRigaLink 
                            FROM ATTDocTeste t
                            INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                            INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IDRIGA = RA.IDRIGA
                            WHERE T.TipoDocumento = @TipoDocumentoEffettivo AND T.IdDoc = @IdDocEffettivo AND (@IdRiga = 0 OR R.IdRiga = @IdRiga) AND IdDocumentoLink <> 0 
                                AND T.TipoDocumento <> 31 AND R.TipoRiga <> 3 
                            UNION ALL  
                            SELECT TipoDocumentoLink, IdDocumentoLink, IdRigaLink 
                            FROM ATTDocTeste t
                            INNER JOIN ATTDocRighe r ON T.IdDoc = R.IdDoc
                            INNER JOIN ATTDocDettaglioEvasione ra ON R.IdDoc = ra.IdDoc AND R.IDRIGA = RA.IDRIGA
                            INNER JOIN PrimoDocumento P ON T.TipoDocumento = P.TipoDocumento AND T.IdDoc = P.IdDocumento AND (R.IdRiga = P.IdRiga or p.IdRiga = 0) 
                                AND IdDocumentoLink <> 0 AND T.TipoDocumento <> 31 AND R.TipoRiga <> 3
                            ) 
                            SELECT P.* ,T.SituazionePagOrdine 
                            FROM PrimoDocumento P 
                            LEFT JOIN ATTDocTeste T ON P.IdDocumento = P.IdDocumento 
                            WHERE T.IdDoc = P.IdDocumento AND T.SituazionePagOrdine = @PagatoAnticipato ";

            }

            DataDBFactory.DBCreate().ExecuteRead(dt, query, parameters);
            // Any returned row means a prepaid order was found; its id is taken from the first
            // row.
            if (dt.Rows.Count > 0)
            {
                idOrdineCollegato = dt.Rows[0].GetField<int>("IdDocumento");
                return true;
            }
            else
            {
                idOrdineCollegato = 0;
                return false;
            }
        }

        /// <summary>
        /// Builds the header-based CDC analytic movements from the document's line and expense
        /// movements, renumbering their relation ids into one sequence, and hands them to the
        /// entry. When the document is being modified, or a definitive document replaces a
        /// provisional entry, the movements already stored for this prima nota are reconciled.
        /// Automatic ones no longer produced are queued for deletion and manual ones are carried
        /// over.
        /// </summary>
        private void SetMovimentiAnaliticiCDC()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mac = null;
                List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
                List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();

                int idRelation = 1;
                // Il relation deve essere identico tra il movimento analitico dell'attrezzatura e quella delle spese.
                AddMovimentiAnalitici(teste, righe, mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC(), ref idRelation);
                // The counter passed by reference keeps expense relations after line relations:
                // two line headers take 1 and 2, and the first expense header takes 3.
                AddMovimentiAnalitici(teste, righe, mDocumentoOperativoEntity.GetMovimentiAnaliticiCDCSpese(), ref idRelation);

                // The 1:N list pairs each header with its rows through equal IdRelation values,
                // which is why headers and rows were renumbered together.
                mac = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(teste, righe, new PropertyRelation("IdRelation", "IdRelation", DataType.Int));


                // && binds tighter than ||, so this is true for a modified document or whenever
                // mDocDefPNProv is set; mac is never null at this point because it was just built.
                if (mDocumentoOperativoEntity.EntityState == CardEntityState.Modified && mac != null || mDocDefPNProv)
                {
                    if (mPrimaNotaEntity.IdPrimaNota != 0)
                    {
                        if (mDocDefPNProv)
                            mPrimaNotaEntity.RiferimentoLinkMovSpeseCdcEntity = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer").Read_RiferimentiLinkMovSpeseCdc(mPrimaNotaEntity.IdPrimaNota);

                        // Ids of the headers now produced from the document. Stored headers whose
                        // id is missing from this list are the candidates for deletion or
                        // carry-over.
                        List<int> idMovimentiAnaliticiCDCDaDoc = mac.Master.Select(t => t.IdMovCDC).ToList();
                        ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> macPN = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer").Read_PrimaNota(mPrimaNotaEntity.IdPrimaNota);
                        if (macPN != null)
                        {
                            List<TestaMovimentoAnaliticoCdcCollegatoEntity> testeDaCancellare = macPN.Master.Where(t => !idMovimentiAnaliticiCDCDaDoc.Contains(t.IdMovCDC)).ToList();
                            // A zero id means at least one new header has never been stored. In
                            // that case every stored header missing from the list is queued for
                            // deletion, manual ones included. Otherwise only automatic ones are
                            // deleted, and manual ones are attached again.
                            if (!idMovimentiAnaliticiCDCDaDoc.Contains(0))
                            {
                                mPrimaNotaEntity.MovimentiAnaliticiCDCDaCancellare.AddRange(testeDaCancellare.Where(t => !t.MovimentoManuale).Select(t => t.IdMovCDC).Distinct());
                                // Carried-over manual headers continue the relation numbering
                                // after the highest in use. If 1 to 3 are taken, the first carried
                                // header and all its rows get 4.
                                idRelation = mac.Master.Count == 0 ? 1 : mac.Master.Max(t => t.IdRelation) + 1;
                                foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in testeDaCancellare.Where(t => t.MovimentoManuale))
                                {
                                    testa.IdRelation = idRelation;
                                    mac.Master.Add(testa);
                                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in macPN.UnfilteredSlave.Where(r => r.IdMovCDC == testa.IdMovCDC))
                                    {
                                        riga.IdRelation = idRelation;
                                        mac.UnfilteredSlave.Add(riga);
                                    }
                                    idRelation++;
                                }
                            }
                            else
                            {
                                //mi porto avanti le testate da Cancellare
                                mPrimaNotaEntity.MovimentiAnaliticiCDCDaCancellare.AddRange(testeDaCancellare.Select(t => t.IdMovCDC).Distinct());
                            }
                        }
                    }
                }

                mPrimaNotaEntity.SetMovimentiAnaliticiCDC(mac);
            }
        }

        /// <summary>
        /// Appends copies of each header and its non-deleted rows to teste and righe. Each header
        /// gets a fresh IdRelation from the shared counter and its rows the same value. Example:
        /// with the counter at 5, a header with relation 2 and two live rows yields two row copies
        /// and a header copy all at 5, and the counter moves to 6. Only copies are renumbered, so
        /// the document's own objects keep their ids. Null input adds nothing and leaves the
        /// counter unchanged.
        /// </summary>
        private void AddMovimentiAnalitici(List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste, List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiAnalitici, ref int idRelation)
        {
            if (movimentiAnalitici != null)
            {
                foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in movimentiAnalitici.Master)
                {
                    // Rows are matched to their header by the original IdRelation, before either
                    // is renumbered.
                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in movimentiAnalitici.UnfilteredSlave.Where(r => r.State != EntityState.Deleted && r.IdRelation == testa.IdRelation))
                    {
                        RigaMovimentoAnaliticoCdcCollegatoEntity rigaCopy = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                        EntityMapper.Copy(riga, rigaCopy);
                        rigaCopy.IdRelation = idRelation;
                        righe.Add(rigaCopy);
                    }

                    TestaMovimentoAnaliticoCdcCollegatoEntity testaCopy = new TestaMovimentoAnaliticoCdcCollegatoEntity();
                    EntityMapper.Copy(testa, testaCopy);
                    testaCopy.IdRigheDoc = testa.IdRigheDoc;
                    testaCopy.IdRelation = idRelation++;
                    teste.Add(testaCopy);
                }
            }
        }

        /// <summary>
        /// In detail mode, takes the document's detailed CDC movement. The stored movement is read
        /// back when the document is being modified, has none in memory and still links to a stored
        /// one not flagged for deletion, so that it stays attached. All header-based CDC movements
        /// stored for this prima nota are then queued for deletion, so none remain next to the
        /// detailed one.
        /// </summary>
        private void SetMovimentoAnaliticoCdcDettagli()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                MovimentoAnaliticoCdc mac = mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc();
                if (mDocumentoOperativoEntity.EntityState == CardEntityState.Modified && mac == null && mDocumentoOperativoEntity.LinkMovimentoANACdcDettagli != 0 && mDocumentoOperativoEntity.IdMovCdcDettagliDaCancellare != mDocumentoOperativoEntity.LinkMovimentoANACdcDettagli)
                {
                    //recupero il movimento del documento in modifica per agganciarlo alla moficica del documento di true
                    mac = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer").Read_Documento(mDocumentoOperativoEntity.LinkMovimentoANACdcDettagli, mDocumentoOperativoEntity.TipoFamiglia);
                }
                mPrimaNotaEntity.SetMovimentoAnaliticoCdcDettagli(mac);
                ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> macPN = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer").Read_PrimaNota(mPrimaNotaEntity.IdPrimaNota);
                if (macPN != null)
                {
                    mPrimaNotaEntity.MovimentiAnaliticiCDCDaCancellare.AddRange(macPN.Master.Select(t => t.IdMovCDC).Distinct());
                }
            }
        }

        /// <summary>
        /// Applies the same recovery rule as the detailed CDC movement, this time to the commesse
        /// movement; nothing is queued for deletion here.
        /// </summary>
        private void SetMovimentoAnaliticoCom()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                MovimentoAnaliticoCom mac = mDocumentoOperativoEntity.GetMovimentoAnaliticoCom();
                if (mDocumentoOperativoEntity.EntityState == CardEntityState.Modified && mac == null && mDocumentoOperativoEntity.LinkMovimentoANACommesse != 0 && mDocumentoOperativoEntity.IdMovCommessaDaCancellare != mDocumentoOperativoEntity.LinkMovimentoANACommesse)
                {
                    //recupero il movimento del documento in modifica per agganciarlo alla moficica del documento di true
                    mac = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer").Read_Documento(mDocumentoOperativoEntity.LinkMovimentoANACommesse, mDocumentoOperativoEntity.TipoFamiglia);

                }
                mPrimaNotaEntity.SetMovimentoAnaliticoCom(mac);
            }
        }

        /// <summary>
        /// Posts three rows for a percipiente supplier whose parcel has a non-zero Enasarco total
        /// and Enasarco on the invoice. The total contribution goes on Avere; the company and
        /// percipiente shares go on Dare. The spesa flag makes these rows take their analytic
        /// settings from the document's expense rules rather than from lines on the same account.
        /// </summary>
        private void AggiungiRigaGirocontoPercipienti()
        {
            // "Giroconto Enasarco
            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo &&
                        mDocumentoAcquistoEntity.Impostazioni.IsPercipiente && mDocumentoAcquistoEntity.GetDatiParcelle() != null && mDocumentoAcquistoEntity.ImpostazioniPercipienti.EnasarcoFattura &&
                        mDocumentoAcquistoEntity.GetDatiParcelle().ContributoEnasarcoTotale != decimal.Zero)
            {
                AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna,
                                   mDocumentoAcquistoEntity.ImpostazioniPercipienti.ContoEnasarcoTotale, TipoSezioneContabile.Avere, mDocumentoAcquistoEntity.GetDatiParcelle().ContributoEnasarcoTotale,
                                   mDocumentoAcquistoEntity.GetDatiParcelle().ContributoEnasarcoTotaleVB, true);
                AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna,
                                    mDocumentoAcquistoEntity.ImpostazioniPercipienti.ContoEnasarcoAzienda, TipoSezioneContabile.Dare, mDocumentoAcquistoEntity.GetDatiParcelle().EnasarcoAzienda,
                                    mDocumentoAcquistoEntity.GetDatiParcelle().EnasarcoAziendaVB, true);
                AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna,
                                    mDocumentoAcquistoEntity.ImpostazioniPercipienti.ContoEnasarcoPercipiente, TipoSezioneContabile.Dare, mDocumentoAcquistoEntity.GetDatiParcelle().EnasarcoPercipienti,
                                    mDocumentoAcquistoEntity.GetDatiParcelle().EnasarcoPercipientiVB, true);

            }
        }

        private void AggiungiRigheRateiRisconti(int idPrimaNota)
        {
            // Accruals and deferrals are generated only for definitive entries with the module
            // enabled. The input is every accounting row plus the document lines flagged to
            // generate them.
            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti) && mPrimaNotaEntity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
            {
                DefinizioneRateiRiscontiDataLayer definizioneRateiRiscontiDataLayer = CreateDataLayer<DefinizioneRateiRiscontiDataLayer>("DefinizioneRateiRiscontiDataLayer");
                IEnumerable<RigaDocumentoOperativo> righe = mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOperativo>();

                mPrimaNotaEntity.SetRateiRisconti(definizioneRateiRiscontiDataLayer.GeneraRigheRateiRisconti(idPrimaNota, mPrimaNotaEntity.GetRigheContabili().ToList(), righe.Where(d => d.GeneraRateiRisconti == true)));
            }
        }

        /// <summary>
        /// Posts an immediate payment of the document. It adds a customer/supplier row for the
        /// amount still to be paid, a closure for every normal instalment numbered other than 0,
        /// withholding and Enasarco rows for percipienti, and one cash-type row for the net sum.
        /// Example for a received invoice with 1000 to pay, IRPEF 200 and Enasarco 50: supplier
        /// Dare 1000, erario Avere 200, Enasarco Avere 50, cash Avere 750.
        /// </summary>
        private void AggiungiRigheChiusuraAutomatica()
        {
            int idRigaDocumentoContabile = 0;
            decimal importoSommatoria = 0, importoSommatoriaVB = 0;
            string contoCassaEffettivo = String.Empty;

            StringBuilder commento = new StringBuilder();

            // For sales, when the receipt parameters close invoices on the register, a document
            // without a cash point uses the settings' automatic closure account; otherwise it uses
            // the account of the cash point's anagrafica. Every other case uses the automatic
            // closure account. An empty result falls back to ContoCassa.
            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo &&
                    AlbeTorCommon.GetParametriScontrini(AlbeTor).CassaRegChiusuraFatture)
            {
                if (((DocumentoVenditaEntity)mDocumentoOperativoEntity).IdCassaCorrispettivo == 0)
                {
                    //se non c'è conto della cassa specifica per le fatture vado sul conto di tutto il documento
                    //Se c'è il conto lo vado a prendere dai punti cassa
                    contoCassaEffettivo = mDocumentoOperativoEntity.Impostazioni.ContoChiusuraAutomaticaScadenze;
                }
                else
                {
                    contoCassaEffettivo = GetContoChiusuraDaCassa(((DocumentoVenditaEntity)mDocumentoOperativoEntity).IdCassaCorrispettivo);
                }
            }

            else
            {
                contoCassaEffettivo = mDocumentoOperativoEntity.Impostazioni.ContoChiusuraAutomaticaScadenze;
            }

            if (string.IsNullOrWhiteSpace(contoCassaEffettivo))
            {
                contoCassaEffettivo = mDocumentoOperativoEntity.Impostazioni.ContoCassa;
            }

            // The same four document types that put the customer/supplier on Avere get the PAG
            // text and all others INC. The text is left out only when number, date and causale are
            // all missing.
            if (string.IsNullOrWhiteSpace(mPrimaNotaEntity.NumeroDocumento) &&
                DBHelper.IsNullDate(mPrimaNotaEntity.DataDocumento) &&
                string.IsNullOrWhiteSpace(mPrimaNotaEntity.CausaleContabile))
            {
                commento.Append("");
            }
            else if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa ||
                    mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
                    mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.NotaCreditoDifferita ||
                    mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaAcquistoDifferita)
            {
                commento.Append(new TextItem("PAG"));
            }
            else
            {
                commento.Append(new TextItem("INC"));
            }

            commento.Append(" ");
            commento.Append(mPrimaNotaEntity.CausaleContabile);
            commento.Append(" ");
            commento.Append(mPrimaNotaEntity.NumeroDocumento);
            commento.Append(new TextItem(" del "));
            commento.Append(mPrimaNotaEntity.DataDocumento.ToString(CurrentUserContext.Data(UserContext.Current)));
            importoSommatoria = 0;
            importoSommatoriaVB = 0;
            idRigaDocumentoContabile = this.AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile,
                mDocumentoOperativoEntity.TipologiaControparte, mDocumentoOperativoEntity.ContoClienteFornitore, commento.ToString(), this.mSegnoGirocontiCliFor,
                (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo) ? mDocumentoVenditaEntity.TotaleDaPagare : mDocumentoAcquistoEntity.TotaleDaPagare,
                (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo) ? mDocumentoVenditaEntity.TotaleDaPagareVB : mDocumentoAcquistoEntity.TotaleDaPagareVB, TipoRata.Apertura, -1);

            // Instalment 0 is left out here; AggiungiRigheGiroconti closes that one for advances,
            // discounts and gifts.
            foreach (RigaScadenza rigaScadenza in this.mPrimaNotaEntity.ScadenzeApertura.Where(a => a.TipoRata == TipoRata.Normale && a.IdScadenza == mDocumentoOperativoEntity.IdScadenza && a.NumeroRata != 0))
            {
                decimal importoChiusura = 0;
                decimal importoChiusuraVB = 0;
                // Each instalment is closed on the side that carries it: Dare when either Dare
                // amount is non-zero, otherwise Avere.
                if (rigaScadenza.ImportoDare != decimal.Zero || rigaScadenza.ImportoDareVB != decimal.Zero)
                {
                    importoChiusura = rigaScadenza.ImportoDare;
                    importoChiusuraVB = rigaScadenza.ImportoDareVB;
                }
                else
                {
                    importoChiusura = rigaScadenza.ImportoAvere;
                    importoChiusuraVB = rigaScadenza.ImportoAvereVB;
                }
                // The closure uses the full instalment, but the cash row only gets what is left
                // after IRPEF and percipiente Enasarco: 1000 − 200 − 50 = 750.
                importoSommatoria += importoChiusura - rigaScadenza.ImportoIrpefNetto - rigaScadenza.EnasarcoPercipienti;
                importoSommatoriaVB += importoChiusuraVB - rigaScadenza.ImportoIrpefNettoVB - rigaScadenza.EnasarcoPercipientiVB;


                ChiudiScadenza(this.mPrimaNotaEntity.ScadenzeChiusura, rigaScadenza, importoChiusura, importoChiusuraVB,
                    this.mPrimaNotaEntity.TipoDocumento, 0, idRigaDocumentoContabile, this.mPrimaNotaEntity.DataDocumento,
                    this.mPrimaNotaEntity.Divisa, this.mPrimaNotaEntity.CambioEDI, string.Empty);
            }

            //Aggiungo le ritenute per la contabilizzazione della riga di girocontro
            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo &&
                  mDocumentoAcquistoEntity.Impostazioni.IsPercipiente && mDocumentoAcquistoEntity.GetDatiParcelle() != null)
            {
                // For percipienti, the withholding and the percipiente Enasarco share are posted
                // on Avere to their own accounts, each only when its VB amount is non-zero, so
                // together with the reduced cash row they make up the full closed amount.
                if (mDocumentoAcquistoEntity.GetDatiParcelle().RitenutaVB != 0)
                {
                    AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna,
                                        mDocumentoAcquistoEntity.ImpostazioniPercipienti.ContoErario, TipoSezioneContabile.Avere,
                                            mDocumentoAcquistoEntity.GetDatiParcelle().Ritenuta, mDocumentoAcquistoEntity.GetDatiParcelle().RitenutaVB);
                }

                if (mDocumentoAcquistoEntity.GetDatiParcelle().EnasarcoPercipientiVB != 0)
                {
                    AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna,
                                        mDocumentoAcquistoEntity.ImpostazioniPercipienti.ContoEnasarcoPercipiente, TipoSezioneContabile.Avere,
                                            mDocumentoAcquistoEntity.GetDatiParcelle().EnasarcoPercipienti, mDocumentoAcquistoEntity.GetDatiParcelle().EnasarcoPercipientiVB);
                }
            }

            // The cash-type row sits on the settlement-lines section, opposite to the
            // customer/supplier row, and carries the net sum collected from the instalments.
            idRigaDocumentoContabile = AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna,
                contoCassaEffettivo, mSegnoGirocontiRighe, importoSommatoria, importoSommatoriaVB);

        }

        //Metodo che estrae il conto dall'anagrafica per il quale ho scelto il punto cassa
        private string GetContoChiusuraDaCassa(int idCassaCorrispettivo)
        {
            string query = @"SELECT CodConto FROM STDAnagraficaClienti WHERE IdAnagrafica = @IdAnagrafica";
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idCassaCorrispettivo));
            DataTable dt = new DataTable();
            DataDB dataDB = DataDBFactory.DBCreate();
            dataDB.ExecuteRead(dt, query, parameters);

            // Returns the CodConto of the first matching anagrafica row, or an empty string when
            // there is none. An empty or null result makes AggiungiRigheChiusuraAutomatica fall
            // back to ContoCassa.
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0].GetField<string>("CodConto");
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Copies the document header onto the entry: company parameters, properties and causale,
        /// dates and fiscal years, VAT dates and register, sezionale, numbering,
        /// provisional/definitive state, controparte, exchange data, flags, analytic settings and
        /// matching extension fields. Later steps of FillPrimaNotaEntity depend on these values, so
        /// this runs before any row is built.
        /// </summary>
        private void PreparaTestaPrimaNota()
        {
            mPrimaNotaEntity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            //Trasferimento proprietà EDI sul testaPrimaNota
            mPrimaNotaEntity.Proprieta = mDocumentoOperativoEntity.ProprietaEDI.ProprietaPN;
            // The properties code is stored before SetProprieta receives the full record for it;
            // the causale follows the same pattern with its code and its object.
            mPrimaNotaEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, mPrimaNotaEntity.Proprieta), true);
            mPrimaNotaEntity.CausaleContabile = mDocumentoOperativoEntity.ProprietaEDI.CausaleContabile;
            mPrimaNotaEntity.SetCausale(mDocumentoOperativoEntity.ProprietaEDI.CausaleContabileEDI, true);

            if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente && ((DocumentoVenditaEntity)mDocumentoOperativoEntity).SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.PagatoAnticipato)
            {
                // For a prepaid order, the entry takes the payment date as its registration and
                // document date, and the fiscal year follows the new registration date.
                mPrimaNotaEntity.DataRegistrazione = ((DocumentoVenditaEntity)mDocumentoOperativoEntity).DataPagamentoOrdine;
                mPrimaNotaEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, mPrimaNotaEntity.DataRegistrazione));
                mPrimaNotaEntity.DataDocumento = ((DocumentoVenditaEntity)mDocumentoOperativoEntity).DataPagamentoOrdine;
            }
            else
            {
                // The registration date and its fiscal year change only when the date differs, so
                // an unchanged date leaves the fiscal year already on the entry.
                if (mDocumentoOperativoEntity.DataRegistrazione != mPrimaNotaEntity.DataRegistrazione)
                {
                    mPrimaNotaEntity.DataRegistrazione = mDocumentoOperativoEntity.DataRegistrazione;
                    mPrimaNotaEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, mPrimaNotaEntity.DataRegistrazione));
                }
                mPrimaNotaEntity.DataDocumento = mDocumentoOperativoEntity.DataDocumento;
                // The competence date is taken only when the document has one and it differs; a
                // null competence on the document leaves the entry's value untouched.
                if (!DBHelper.IsNullDate(mDocumentoOperativoEntity.DataCompetenza) && mDocumentoOperativoEntity.DataCompetenza != mPrimaNotaEntity.DataCompetenzaContabile)
                {
                    mPrimaNotaEntity.DataCompetenzaContabile = mDocumentoOperativoEntity.DataCompetenza;
                    mPrimaNotaEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, mPrimaNotaEntity.DataCompetenzaContabile));
                }
            }

            mPrimaNotaEntity.DataManualeCalcoloScadenze = mDocumentoOperativoEntity.DataManualeCalcoloScadenze;

            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
            {
                // The VAT competence date is the document's VAT date, or the null date value when
                // it has none.
                if (!DBHelper.IsNullDate(mDocumentoOperativoEntity.DataIva))
                {
                    mPrimaNotaDocumentoEntity.DataCompetenzaIva = mDocumentoOperativoEntity.DataIva;
                }
                else
                {
                    mPrimaNotaDocumentoEntity.DataCompetenzaIva = DBHelper.NullDateValue;
                }
                // Entries on a Corrispettivi register get the ventilated register, except
                // provisional ones. Entries on any other register take their suspension flag from
                // the document's deferred-VAT setting.
                if (mDocumentoOperativoEntity.ProprietaEDI.CausaleContabileEDI.TipoRegistro == TipoRegistro.Corrispettivi)
                {
                    if (((PrimaNotaEntity)mPrimaNotaDocumentoEntity).TipoPrimaNotaProvvDefinitiva != TipoPrimaNota.Provvisoria)
                        mPrimaNotaDocumentoEntity.SetRegistroVentilato(AlbeTorCommon.GetSezionaleIva(AlbeTor, mDocumentoOperativoEntity.ProprietaEDI.CausaleContabileEDI.TipoRegistro, (short)mDocumentoOperativoEntity.DataRegistrazione.Year, mDocumentoOperativoEntity.SezionaleIva));
                }
                else
                {
                    mPrimaNotaDocumentoEntity.InSospensione = mDocumentoOperativoEntity.IvaEsigibilitaDifferita;
                }

                // Plafond date for purchases: the VAT date when set, otherwise the document or
                // registration date depending on CompetenzaIvaDaDataDocumento. Sales get the null
                // date.
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    if (DBHelper.IsNullDate(mDocumentoOperativoEntity.DataIva))
                    {
                        if (mPrimaNotaEntity.Impostazioni.CompetenzaIvaDaDataDocumento)
                        {
                            mPrimaNotaDocumentoEntity.DataPlafond = mDocumentoOperativoEntity.DataDocumento;
                        }
                        else
                        {
                            mPrimaNotaDocumentoEntity.DataPlafond = mDocumentoOperativoEntity.DataRegistrazione;
                        }
                    }
                    else
                    {
                        mPrimaNotaDocumentoEntity.DataPlafond = mDocumentoOperativoEntity.DataIva;
                    }
                }
                else
                {
                    mPrimaNotaDocumentoEntity.DataPlafond = DBHelper.NullDateValue;
                }
            }

            mPrimaNotaEntity.TipoDocumentoCollegato = mDocumentoOperativoEntity.TipoDocumento;
            mPrimaNotaEntity.IdDocumentoCollegato = mDocumentoOperativoEntity.IdDocumento;
            // Customer orders use the provisional sezionale from the sales properties; every other
            // document uses its own sezionale.
            if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                mPrimaNotaEntity.SezionaleIva = mDocumentoVenditaEntity.ProprietaVenditaEDI.SezionaleContabileProvvisorie;
            }
            else
            {
                mPrimaNotaEntity.SezionaleIva = mDocumentoOperativoEntity.SezionaleIva;
            }

            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
            {
                //N.B. Non usare il sezionale calcolato automaticamente su DocumentoOperativoEntity.GetSezionaleIva() ma
                //calcolarlo sul sezionale specificato in mPrimaNotaEntity.SezionaleIva e mDocumentoOperativoEntity.ProprietaEDI.
                //Non usando questo sistema si alterano tutti i documenti precedenti con rottura delle statistiche ecc.
                var sezionaleProvvigioni = AlbeTorCommon.GetSezionaleIva(AlbeTor,
                mDocumentoOperativoEntity.ProprietaEDI.CausaleContabileEDI.TipoRegistro,
                    (short)mDocumentoOperativoEntity.DataRegistrazione.Year,
                    mDocumentoOperativoEntity.SezionaleIva);
                mPrimaNotaDocumentoEntity.GestisciSezionaleIva(sezionaleProvvigioni);
            }

            mPrimaNotaEntity.NumeroDocumento = mDocumentoOperativoEntity.NumeroDocumento;
            mPrimaNotaEntity.Protocollo = mDocumentoOperativoEntity.NumerazioneDocumentoEDI.UltimoNumero;
            mPrimaNotaEntity.Riferimento = mDocumentoOperativoEntity.NumerazioneDocumentoEDI.Riferimento;
            mPrimaNotaEntity.Partita = mDocumentoOperativoEntity.Partita;
            mPrimaNotaEntity.SetNumerazioneDocumento(mDocumentoOperativoEntity.NumerazioneDocumentoEDI);
            // Orders keep whatever provisional/definitive state the entry already has. For other
            // documents mDocDefPNProv must be computed before the state is overwritten, because it
            // compares the document's state with the entry's previous one.
            if (mDocumentoOperativoEntity.TipoDocumento != TipologiaDocumento.OrdineDaCliente)
            {
                if (!mDocumentoOperativoEntity.Provvisoria && mPrimaNotaEntity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria)
                    mDocDefPNProv = true;

                if (mDocumentoOperativoEntity.Provvisoria)
                {
                    mPrimaNotaEntity.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Provvisoria;
                }
                else
                {
                    mPrimaNotaEntity.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Definitiva;
                }
            }
            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
            {
                mPrimaNotaDocumentoEntity.TipoControparte = mDocumentoOperativoEntity.TipologiaControparte;
                mPrimaNotaDocumentoEntity.IdAnagrafica = mDocumentoOperativoEntity.IdAnagrafica;
                // The controparte is resolved from its type, anagrafica, causale, document date
                // and the document's customer/supplier account.
                ContropartePrimaNotaResult cp = AlbeTorContabilita.GetContropartePrimaNotaResult(AlbeTor, mPrimaNotaDocumentoEntity.TipoControparte,
                mPrimaNotaDocumentoEntity.IdAnagrafica, mPrimaNotaEntity.CausaleContabile, mPrimaNotaEntity.DataDocumento, mDocumentoOperativoEntity.ContoClienteFornitore);
                mPrimaNotaDocumentoEntity.SetControparte(cp, false);
                mPrimaNotaDocumentoEntity.IdDichiarazione = mDocumentoOperativoEntity.IdDichiarazione;
                mPrimaNotaDocumentoEntity.IdDichiarazione2 = mDocumentoOperativoEntity.IdDichiarazione2;
                mPrimaNotaDocumentoEntity.TotaleDichiarazioneIntento = mDocumentoOperativoEntity.TotaleDichiarazioneIntento;
                // VAT rates are loaded only when the entry has none; AggiungiRigheIva looks rates
                // up in this list.
                if (mPrimaNotaDocumentoEntity.AliquoteIvaEDI == null || mPrimaNotaDocumentoEntity.AliquoteIvaEDI.Count() == 0)
                {
                    mPrimaNotaDocumentoEntity.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(AlbeTor));
                }
                // MonteAcquisti is true for purchases where at least one castelletto row takes
                // part in the purchase total, and false for everything else.
                mPrimaNotaDocumentoEntity.MonteAcquisti =
                    mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo &&
                    mDocumentoOperativoEntity.CastellettoIvaEDI.Castelletto.Count(a => a.PartecipaAlMonteAcquisti == true) >= 1;

            }
            mPrimaNotaEntity.CondizionePagamento = mDocumentoOperativoEntity.CondizionePagamento;
            mPrimaNotaEntity.SetCambio(mDocumentoOperativoEntity.CambioDocumentoEDI);
            mPrimaNotaEntity.Divisa = mDocumentoOperativoEntity.Divisa;
            mPrimaNotaEntity.Fixing = mDocumentoOperativoEntity.Fixing;
            // A blank document comment is replaced by the description of the entry's causale.
            if (string.IsNullOrWhiteSpace(mDocumentoOperativoEntity.Commento))
            {
                mPrimaNotaEntity.Commento = mPrimaNotaEntity.CausaleEDI.Descrizione;
            }
            else
            {
                mPrimaNotaEntity.Commento = mDocumentoOperativoEntity.Commento;
            }
            mPrimaNotaEntity.ScadenzeManuali = mDocumentoOperativoEntity.ScadenzeManuali;
            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
            {
                mPrimaNotaDocumentoEntity.QuadraImpostaInValuta = mDocumentoOperativoEntity.QuadraImpostaInValuta;
                mPrimaNotaDocumentoEntity.Intracomunitario = mDocumentoOperativoEntity.Intrastat;
                mPrimaNotaDocumentoEntity.NoIntraBis = mDocumentoOperativoEntity.NoIntraBis;
                mPrimaNotaDocumentoEntity.NoIntraQuater = mDocumentoOperativoEntity.NoIntraQuater;
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    mPrimaNotaDocumentoEntity.ReverseCharge = mDocumentoAcquistoEntity.ReverseCharge;
                }
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    mPrimaNotaDocumentoEntity.IsEntePubblico = mDocumentoVenditaEntity.Impostazioni.IsEntePubblico;
                    mPrimaNotaDocumentoEntity.IsSoggettoSplitPayment = mDocumentoVenditaEntity.Impostazioni.IsClienteSplitPayment;
                    mPrimaNotaDocumentoEntity.OldIsSplitPayment = mDocumentoVenditaEntity.OldIsSplitPayment;
                    mPrimaNotaDocumentoEntity.IsSezionaleIvaSplitPayment = mDocumentoVenditaEntity.Impostazioni.IsSezionaleIvaSplitPayment;
                }
                else if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    mPrimaNotaDocumentoEntity.OldIsSplitPayment = mDocumentoAcquistoEntity.OldIsSplitPayment;
                    mPrimaNotaDocumentoEntity.IsSoggettoSplitPayment = mDocumentoAcquistoEntity.Impostazioni.IsSoggettoSplitPayment;
                    // SetValoriOriginari runs only for purchase documents, after their
                    // split-payment flags are set.
                    mPrimaNotaDocumentoEntity.SetValoriOriginari();
                }
                mPrimaNotaDocumentoEntity.GeneraAutofattura = mDocumentoOperativoEntity.GeneraAutofattura;

                // The linked PA document type is filled only when a causale code is found and the
                // type is still empty, so an existing value is kept.
                string cc = mPrimaNotaDocumentoEntity.GetCausaleContabileTipoDocumentoCollegato();
                if (!string.IsNullOrEmpty(cc) && string.IsNullOrEmpty(mPrimaNotaDocumentoEntity.TipoDocPACollegato))
                {
                    mPrimaNotaDocumentoEntity.TipoDocPACollegato = AlbeTorCommon.GetCausaliContabili(AlbeTor, cc).TipoDocumentoIntegrazione;
                }
                mPrimaNotaDocumentoEntity.FiscalitaAgevolata = mDocumentoOperativoEntity.FiscalitaAgevolata;
                mPrimaNotaDocumentoEntity.CodiceCIG = mDocumentoOperativoEntity.CodiceCIG;
                mPrimaNotaDocumentoEntity.CodiceCUP = mDocumentoOperativoEntity.CodiceCUP;                
                mPrimaNotaDocumentoEntity.EscludiDaElenco = mDocumentoOperativoEntity.EscludiDaElenco;

                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    mPrimaNotaDocumentoEntity.TipoDocumentoPA = ((DocumentoVenditaEntity)mDocumentoOperativoEntity).CodaPA.TipoDocumentoPA;
                }
                else if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    mPrimaNotaDocumentoEntity.TipoDocumentoPA = ((DocumentoAcquistoEntity)mDocumentoOperativoEntity).TipoDocumentoPA;
                }
            }
            // Analytic settings copied here are read later: DettagliCdc picks the CDC mode in
            // FillPrimaNotaEntity, and the generation flags feed each row's analytic info.
            mPrimaNotaEntity.IdMovCommessaDaCancellare = mDocumentoOperativoEntity.IdMovCommessaDaCancellare;
            mPrimaNotaEntity.IdMovCdcDettagliDaCancellare = mDocumentoOperativoEntity.IdMovCdcDettagliDaCancellare;
            mPrimaNotaEntity.CentroDiCosto = mDocumentoOperativoEntity.CentroDiCosto;
            mPrimaNotaEntity.SottocentroDiCosto = mDocumentoOperativoEntity.SottocentroDiCosto;
            mPrimaNotaEntity.DettagliCdc = mDocumentoOperativoEntity.DettagliCdc;
            mPrimaNotaEntity.CodCausaleCommessa = mDocumentoOperativoEntity.CodCausaleCommessa;
            mPrimaNotaEntity.Commessa = mDocumentoOperativoEntity.Commessa;
            mPrimaNotaEntity.Sottocommessa = mDocumentoOperativoEntity.Sottocommessa;
            mPrimaNotaEntity.GeneraMovimentoCentroDiCosto = mDocumentoOperativoEntity.GeneraMovimentoCentroDiCosto;
            mPrimaNotaEntity.GeneraMovimentoCommessa = mDocumentoOperativoEntity.GeneraMovimentoCommessa;

            //a questo punto viene innescato tutto il funzionamento dei campi extensions
            // viene assegnato il valore dal documento alla prima notaprima nota.
            if (mPrimaNotaEntity.Extensions != null && mDocumentoOperativoEntity.Extensions != null)
            {
                foreach (var campoExtension in mDocumentoOperativoEntity.Extensions.Definitions)
                {
                    if (mPrimaNotaEntity.Extensions.Contains(campoExtension.Name))
                    {
                        // The definition is searched by name ignoring case, and the value is
                        // copied only when both column types are equal, so a same-named field of
                        // another type is skipped.
                        FieldColumnInfo campoExtTrovato = (from a in mPrimaNotaEntity.Extensions.Definitions where a.Name.ToLower() == campoExtension.Name.ToLower() select a).FirstOrDefault();

                        if (campoExtTrovato != null && campoExtTrovato.ColumnType == campoExtension.ColumnType)
                        {
                            mPrimaNotaEntity.Extensions[campoExtTrovato.Name] = mDocumentoOperativoEntity.Extensions[campoExtension.Name];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts settlement rows for amounts not paid through instalments: cash advance, sales
        /// withholding, discount and gifts. Each gets a row on the settlement-lines section. Their
        /// sum goes as one row on the controparte, on the opposite section, and unless the
        /// controparte is a bank that row closes instalment 0. Example: a sales invoice with a 100
        /// cash advance and a 5 discount gives cash Dare 100, discounts Dare 5, customer Avere 105.
        /// </summary>
        private void AggiungiRigheGiroconti()
        {
            //Conterrà il totale degli importi da girocontare
            decimal importoTotale = mDocumentoOperativoEntity.Abbuono + mDocumentoOperativoEntity.TotaleOmaggi;
            #region Giroconto cassa

            // An advance counts only when it is marked as paid in cash and is positive. For sales,
            // the automatic closure account overrides ContoCassa when it is set.
            if (mDocumentoOperativoEntity.AccontoInCassa && mDocumentoOperativoEntity.Acconto > decimal.Zero)
            {
                importoTotale += mDocumentoOperativoEntity.Acconto;
                string contoGiroconto = String.Empty;
                contoGiroconto = mDocumentoOperativoEntity.Impostazioni.ContoCassa;
                //Se il documento è di tipo vendita e è prevista una chiusura automatica su dei conti diversi da quello di cassa allora devo utilizzarli nei giroconti
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo &&
                    !string.IsNullOrWhiteSpace(((Pellarex.Operativi.Impostazioni)mDocumentoVenditaEntity.Impostazioni).ContoChiusuraAutomaticaScadenze))
                {
                    contoGiroconto = ((Pellarex.Operativi.Impostazioni)mDocumentoVenditaEntity.Impostazioni).ContoChiusuraAutomaticaScadenze;
                }
                this.AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, contoGiroconto, "Giroconto Cassa", this.mSegnoGirocontiRighe, mDocumentoOperativoEntity.Acconto, mDocumentoOperativoEntity.AccontoVB);
            }
            #endregion

            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                // Sales withholding counts only when the document is subject to it and the amount
                // is positive; it goes to the account for withholdings still to be verified.
                if (mDocumentoVenditaEntity.CodaDocumento.SoggettoARitenutaAccontoAttiva && mDocumentoVenditaEntity.CodaDocumento.Ritenuta > decimal.Zero)
                {
                    importoTotale += mDocumentoVenditaEntity.CodaDocumento.Ritenuta;
                    string contoRitenutaDocumento = String.Empty;
                    contoRitenutaDocumento = mDocumentoVenditaEntity.Impostazioni.CodRitenutaAccontoAttivaDaAccertare;
                    this.AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, contoRitenutaDocumento, "Giroconto Ritenuta d'Acconto da Accertare", this.mSegnoGirocontiRighe,
                        mDocumentoVenditaEntity.CodaDocumento.Ritenuta, mDocumentoVenditaEntity.CodaDocumento.RitenutaVB);
                }

                if (mDocumentoOperativoEntity.Abbuono > decimal.Zero)
                {
                    // Super bonus discounts use their own account when one is configured,
                    // otherwise the normal discount account.
                    if (mDocumentoVenditaEntity.SoggettoSuperBonus)
                    {
                        if (!string.IsNullOrEmpty(mDocumentoVenditaEntity.Impostazioni.ContoAbbuoniSuperBonus))
                        {
                            this.AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, mDocumentoVenditaEntity.Impostazioni.ContoAbbuoniSuperBonus, "Giroconto Abbuoni per Bonus in Fattura", this.mSegnoGirocontiRighe, mDocumentoVenditaEntity.Abbuono, mDocumentoVenditaEntity.AbbuonoVB);
                        }
                        else
                        {
                            this.AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, mDocumentoVenditaEntity.Impostazioni.ContoAbbuoni, "Giroconto Abbuoni per Bonus in Fattura", this.mSegnoGirocontiRighe, mDocumentoVenditaEntity.Abbuono, mDocumentoVenditaEntity.AbbuonoVB);
                        }
                    }
                    else
                    {
                        this.AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, mDocumentoVenditaEntity.Impostazioni.ContoAbbuoni, "Giroconto Abbuono", this.mSegnoGirocontiRighe, mDocumentoVenditaEntity.Abbuono, mDocumentoVenditaEntity.AbbuonoVB);
                    }
                }
            }
            else
            {
                if (mDocumentoOperativoEntity.Abbuono > decimal.Zero)
                    this.AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, mDocumentoOperativoEntity.Impostazioni.ContoAbbuoni, "Giroconto Abbuono", this.mSegnoGirocontiRighe, mDocumentoOperativoEntity.Abbuono, mDocumentoOperativoEntity.AbbuonoVB);
            }
            #region Giroconto Omaggio

            // Sales gifts are split into a taxable part and VAT (total minus taxable, e.g. 122 −
            // 100 = 22), posted on ContoOmaggi and ContoIvaOmaggi. Other documents post the whole
            // gift amount on ContoOmaggi with no VAT row. Each VB amount is converted at the
            // document's exchange rate.
            if (mDocumentoOperativoEntity.TotaleOmaggi > decimal.Zero)
            {
                decimal imponibileOmaggio, ivaOmaggio;

                // SO - Aggiunto controllo su tipo di documento, perchè l'importo degli omaggi non deve essere suddiviso tra imp e iva per quei documenti
                // che non generanovendite. In questo modo rilevo sul documento la somma.
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    imponibileOmaggio = mDocumentoOperativoEntity.TotaleImponibileOmaggi;
                    ivaOmaggio = mDocumentoOperativoEntity.TotaleOmaggi - mDocumentoOperativoEntity.TotaleImponibileOmaggi;
                }
                else
                {
                    imponibileOmaggio = mDocumentoOperativoEntity.TotaleOmaggi;
                    ivaOmaggio = decimal.Zero;
                }

                AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, mDocumentoOperativoEntity.Impostazioni.ContoOmaggi,
                    "Giroconto Omaggio", this.mSegnoGirocontiRighe, imponibileOmaggio,
                    mDocumentoOperativoEntity.CambioDocumentoEDI.ControvaloreVB(imponibileOmaggio));

                if (ivaOmaggio != decimal.Zero)
                {
                    AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, TipoAnagraficaOperativa.Nessuna, mDocumentoVenditaEntity.Impostazioni.ContoIvaOmaggi,
                    "Giroconto Omaggio", this.mSegnoGirocontiRighe, ivaOmaggio,
                    mDocumentoOperativoEntity.CambioDocumentoEDI.ControvaloreVB(ivaOmaggio));
                }
            }
            #endregion

            // The controparte row's VB amount is the converted total, not the sum of the component
            // rows' VB amounts, so the two can differ by rounding. Except for prepaid orders,
            // ControllaScostamento absorbs such a difference at the end.
            if (importoTotale > decimal.Zero)
            {
                string myContoGiroconto;
                decimal importoTotaleVB = mDocumentoOperativoEntity.CambioDocumentoEDI.ControvaloreVB(importoTotale);
                int newId = 0;

                // A sales document with a bank controparte uses the bank's account; every other
                // document uses its customer/supplier account.
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    if (mDocumentoOperativoEntity.TipologiaControparte == TipoAnagraficaOperativa.Banca)
                    {
                        myContoGiroconto = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Banca, mDocumentoOperativoEntity.IdAnagrafica).Conto;
                    }
                    else
                    {
                        myContoGiroconto = mDocumentoOperativoEntity.ContoClienteFornitore;
                    }
                }
                else
                {
                    myContoGiroconto = mDocumentoOperativoEntity.ContoClienteFornitore;
                }
                newId = AggiungiRigaContabile(TipoRigaPrimaNota.RigaDocumentoContabile, mDocumentoOperativoEntity.TipologiaControparte, myContoGiroconto,
                    mSegnoGirocontiCliFor, importoTotale, importoTotaleVB, TipoRata.Apertura, -1);

                // A bank controparte gets no closure. For other controparti the closure note lists
                // each component present.
                if (mDocumentoOperativoEntity.TipologiaControparte != TipoAnagraficaOperativa.Banca)
                {
                    string commento = string.Empty;

                    if (mDocumentoOperativoEntity.AccontoInCassa && mDocumentoOperativoEntity.Acconto > decimal.Zero)
                    {
                        commento += new TextItem("Acconto ").ToString();
                    }

                    //se c'è la ritenuta su durc allora ci metto la dicitura ritenuta nel corpo del movimento
                    //va fatto solo per le fatture
                    if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo &&
                         mDocumentoVenditaEntity.CodaDocumento.SoggettoARitenutaAccontoAttiva && mDocumentoVenditaEntity.CodaDocumento.Ritenuta > decimal.Zero)
                    {
                        commento += new TextItem("Ritenuta ").ToString();
                    }

                    if (mDocumentoOperativoEntity.Abbuono > decimal.Zero)
                    {
                        commento += new TextItem("Abbuono ").ToString();
                    }

                    if (mDocumentoOperativoEntity.TotaleOmaggi > decimal.Zero)
                    {
                        commento += new TextItem("Omaggio ").ToString();
                    }

                    // Only the instalment numbered 0 of this scadenza is closed; if none exists,
                    // the row stays without a closure.
                    RigaScadenza rigaScadenza = mPrimaNotaEntity.ScadenzeApertura.Find(a => a.TipoRata == TipoRata.Normale && a.IdScadenza == mDocumentoOperativoEntity.IdScadenza && a.NumeroRata == 0);

                    if (rigaScadenza != null)
                    {
                        ChiudiScadenza(this.mPrimaNotaEntity.ScadenzeChiusura, rigaScadenza, importoTotale, importoTotaleVB,
                                    this.mPrimaNotaEntity.TipoDocumento, 0, newId, this.mPrimaNotaEntity.DataDocumento,
                                    this.mPrimaNotaEntity.Divisa, this.mPrimaNotaEntity.CambioEDI, commento);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one VAT row per castelletto row with a non-blank VAT code, copying every amount
        /// and its VB counterpart. Purchases add the purchase-total and reverse-charge flags, plus
        /// the plafond flag when the rate is found in AliquoteIvaEDI. Sales under fiscalità
        /// agevolata on a black-list rate get the rate's black-list type. Rows carry the entry's
        /// IdDocumento as IdPrimaNota.
        /// </summary>
        private void AggiungiRigheIva()
        {
            AliquotaIva aliquotaIva = null;

            foreach (RigaCastelletto rigaCastelletto in mDocumentoOperativoEntity.CastellettoIvaEDI.Castelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva)))
            {
                PrimaNotaRigaIva rigaIva = mPrimaNotaDocumentoEntity.RigheIva.CreateRow();
                rigaIva.IdPrimaNota = mPrimaNotaDocumentoEntity.IdDocumento;
                rigaIva.CodiceIva = rigaCastelletto.Iva;
                rigaIva.Imponibile = rigaCastelletto.Imponibile;
                rigaIva.Imposta = rigaCastelletto.Imposta;
                rigaIva.Indetraibile = rigaCastelletto.Indetraibile;
                rigaIva.IvaACosto = rigaCastelletto.ImpostaACosto;
                rigaIva.Totale = rigaCastelletto.Totale;
                rigaIva.ImponibileVB = rigaCastelletto.ImponibileVB;
                rigaIva.ImpostaVB = rigaCastelletto.ImpostaVB;
                rigaIva.IndetraibileVB = rigaCastelletto.IndetraibileVB;
                rigaIva.IvaACostoVB = rigaCastelletto.ImpostaACostoVB;
                rigaIva.TotaleVB = rigaCastelletto.TotaleVB;
                rigaIva.TipoNonImponibile = rigaCastelletto.TipoNonImponibile;

                aliquotaIva = mPrimaNotaDocumentoEntity.AliquoteIvaEDI.Where(a => a.Iva == rigaCastelletto.Iva).FirstOrDefault();

                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    rigaIva.MonteAcquisti = rigaCastelletto.PartecipaAlMonteAcquisti;
                    rigaIva.ReverseCharge = rigaCastelletto.ReverseCharge;
                    if (aliquotaIva != null)
                    {
                        rigaIva.PlafondSuAcquisti = aliquotaIva.PlafondSuAcquisti;
                    }
                }
                else if (mDocumentoOperativoEntity.FiscalitaAgevolata && aliquotaIva.TipologiaIva == TipoIva.IvaAgevolataBlackList)
                {
                    rigaIva.TipoBlackList = aliquotaIva.TipoAliquotaFiscalitaAgevolata;
                }

                mPrimaNotaDocumentoEntity.RigheIva.Add(rigaIva);
            }
        }

        /// <summary>
        /// Posts one counterpart row per account of the document lines, excluding Costo lines, on
        /// mSegnoRighe and in account order. Sales net CONAI out of each line and post it on the
        /// CONAI account. Purchases keep Enasarco lines as separate rows and fold non-deductible
        /// VAT into the amounts. The last row absorbs any difference from TotaleDocumento −
        /// TotaleImposta − taxable expenses − CONAI.
        /// </summary>
        private void AggiungiRigheContropartita(string contoIndetraibile)
        {
            decimal importoTotalePrimaNota = 0;
            decimal importoTotalePrimaNotaVB = 0;

            decimal indetraibile = 0;
            decimal indetraibileVB = 0;
            decimal indetraibileCosto = 0;
            decimal indetraibileCostoVB = 0;
            decimal totaleIndetraibile = 0, totaleIndetraibileVB = 0;
            decimal totaleIndetraibileCosto = 0, totaleIndetraibileCostoVB = 0;
            decimal importoIndetraibileACosto = 0, importoIndetraibileACostoVB = 0;
            decimal importoMerceACosto = 0, importoMerceACostoVB = 0;
            // Taxable expenses are taken out of the target because AggiungiRigheSpese posts them
            // on their own accounts.
            decimal importoSpeseTotaliImponibili = mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleSpeseCodaImponibili,
                importoSpeseTotaliImponibiliVB = mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleSpeseCodaImponibiliVB;
            decimal importoConai = 0, importoConaiVB = 0;
            int indiceRiga = 0;
            string contoIndetrabileACosto = string.Empty;
            string contoImportoMerceACosto = string.Empty;

            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                importoConai = mDocumentoVenditaEntity.TotaleImportoCONAI;
                importoConaiVB = mDocumentoVenditaEntity.TotaleImportoCONAIVB;
            }
            //Contropartita per tutti i conti diversi da quello di testata documento e
            //riga di tipo CONAI

            List<RigaContropartita> righeContropartita;
            decimal residuoImporto, residuoImportoVB;
            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                // Sales lines are grouped by account with Imponibile equal to line net minus
                // CONAI. Each group's analytic totals add up, over its lines, the linked
                // commesse/CDC analytic rows (CostoVB + RicavoVB), or zero without such a
                // movement. Flags and model come from the group's first line.
                righeContropartita =
                (from righeDocumento in ((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoVendita>().Cast<RigaDocumentoVendita>()
                 where righeDocumento.TipoRiga != TipoRigaDocumento.Costo
                 group righeDocumento by righeDocumento.ContoContabile into c
                 select new RigaContropartita
                 {
                     IdRiga = 0,
                     ContoContabile = c.Key,
                     Imponibile = c.Sum(p => p.ImportoNettoRiga - p.ImportoConai),
                     ImponibileVB = c.Sum(p => p.ImportoNettoRigaVB - p.ImportoConaiVB),
                     Indetraibile = 0,
                     IndetraibileVB = 0,
                     IndetraibileCosto = 0,
                     IndetraibileCostoVB = 0,
                     GeneraMovimentoAnaliticoCDC = c.First().GeneraMovimentoAnaliticoCDC,
                     GeneraMovimentoAnaliticoCom = c.First().GeneraMovimentoAnaliticoCom,
                     ModelloRiparto = c.First().ModelloRiparto,
                     TotaleAnaliticaRigaCom = c.Sum(p => { return mDocumentoOperativoEntity.GetMovimentoAnaliticoCom() != null ? mDocumentoOperativoEntity.GetMovimentoAnaliticoCom().Righe.Where(a => a.LinkIdRiga == p.IdRiga).Sum(a => a.CostoVB + a.RicavoVB) : decimal.Zero; }),
                     TotaleAnaliticaRigaCdc = c.Sum(p => { return mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc() != null ? mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.Where(a => a.LinkIdRiga == p.IdRiga).Sum(a => a.CostoVB + a.RicavoVB) : decimal.Zero; })

                 }).ToList();
            }
            else
            {
                // Purchase lines other than Costo and Enasarco are grouped by account, summing net
                // amounts, non-deductible VAT and VAT charged to cost.
                righeContropartita =
                (from righeDocumento in ((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoAcquisto>().Cast<RigaDocumentoAcquisto>()
                 where righeDocumento.TipoRiga != TipoRigaDocumento.Costo && righeDocumento.TipoRiga != TipoRigaDocumento.Enasarco
                 group righeDocumento by righeDocumento.ContoContabile into c
                 select new RigaContropartita
                 {
                     IdRiga = 0,
                     ContoContabile = c.Key,
                     Imponibile = c.Sum(p => p.ImportoNettoRiga),
                     ImponibileVB = c.Sum(p => p.ImportoNettoRigaVB),
                     Indetraibile = c.Sum(p => p.Indetraibile),
                     IndetraibileVB = c.Sum(p => p.IndetraibileVB),
                     IndetraibileCosto = c.Sum(p => p.IndetraibileCosto),
                     IndetraibileCostoVB = c.Sum(p => p.IndetraibileCostoVB),
                     GeneraMovimentoAnaliticoCDC = c.First().GeneraMovimentoAnaliticoCDC,
                     GeneraMovimentoAnaliticoCom = c.First().GeneraMovimentoAnaliticoCom,
                     ModelloRiparto = c.First().ModelloRiparto,
                     TotaleAnaliticaRigaCom = c.Sum(p => { return mDocumentoOperativoEntity.GetMovimentoAnaliticoCom() != null ? mDocumentoOperativoEntity.GetMovimentoAnaliticoCom().Righe.Where(a => a.LinkIdRiga == p.IdRiga).Sum(a => a.CostoVB + a.RicavoVB) : decimal.Zero; }),
                     TotaleAnaliticaRigaCdc = c.Sum(p => { return mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc() != null ? mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.Where(a => a.LinkIdRiga == p.IdRiga).Sum(a => a.CostoVB + a.RicavoVB) : decimal.Zero; }),

                 }).ToList();
                // Enasarco lines are grouped by their own IdRiga, so each stays a separate row
                // with a non-zero IdRiga. Grouped rows pass IdRiga 0, so only these rows can reach
                // the asset-data copy in the full AggiungiRigaContabile overload.
                IEnumerable<RigaContropartita> righeContropartitaTraGWF =
                (from righeDocumento in ((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoAcquisto>().Cast<RigaDocumentoAcquisto>()
                 where righeDocumento.TipoRiga == TipoRigaDocumento.Enasarco
                 group righeDocumento by righeDocumento.IdRiga into c
                 select new RigaContropartita
                 {
                     IdRiga = c.Key,
                     ContoContabile = c.First().ContoContabile,
                     Imponibile = c.Sum(p => p.ImportoNettoRiga),
                     ImponibileVB = c.Sum(p => p.ImportoNettoRigaVB),
                     Indetraibile = c.Sum(p => p.Indetraibile),
                     IndetraibileVB = c.Sum(p => p.IndetraibileVB),
                     IndetraibileCosto = c.Sum(p => p.IndetraibileCosto),
                     IndetraibileCostoVB = c.Sum(p => p.IndetraibileCostoVB),
                     GeneraMovimentoAnaliticoCDC = c.First().GeneraMovimentoAnaliticoCDC,
                     GeneraMovimentoAnaliticoCom = c.First().GeneraMovimentoAnaliticoCom,
                     ModelloRiparto = c.First().ModelloRiparto,
                     TotaleAnaliticaRigaCom = c.Sum(p => { return mDocumentoOperativoEntity.GetMovimentoAnaliticoCom() != null ? mDocumentoOperativoEntity.GetMovimentoAnaliticoCom().Righe.Where(a => a.LinkIdRiga == p.IdRiga).Sum(a => a.CostoVB + a.RicavoVB) : decimal.Zero; }),
                     TotaleAnaliticaRigaCdc = c.Sum(p => { return mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc() != null ? mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.Where(a => a.LinkIdRiga == p.IdRiga).Sum(a => a.CostoVB + a.RicavoVB) : decimal.Zero; }),

                 });
                righeContropartita.AddRange(righeContropartitaTraGWF.ToList());
            }

            #region MyRegion

            // With no counterpart rows nothing is posted, not even the CONAI row or the
            // non-deductible adjustments.
            decimal numRigheContropartita = righeContropartita.Count();
            //Giro le righe contropartita
            if (numRigheContropartita > decimal.Zero)
            {
                foreach (RigaContropartita rigaContropartitaRaggruppata in righeContropartita.OrderBy(a => a.ContoContabile))
                {
                    decimal importo = rigaContropartitaRaggruppata.Imponibile;
                    decimal importoVB = rigaContropartitaRaggruppata.ImponibileVB;
                    importoTotalePrimaNota += rigaContropartitaRaggruppata.Imponibile;
                    importoTotalePrimaNotaVB += rigaContropartitaRaggruppata.ImponibileVB;
                    // For purchases, the last account (in account order) with non-zero
                    // non-deductible VAT and the last with non-zero VAT charged to cost are
                    // remembered as the targets of the final adjustments.
                    if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                    {
                        indetraibile = rigaContropartitaRaggruppata.Indetraibile;
                        indetraibileVB = rigaContropartitaRaggruppata.IndetraibileVB;
                        totaleIndetraibile += rigaContropartitaRaggruppata.Indetraibile;
                        totaleIndetraibileVB += rigaContropartitaRaggruppata.IndetraibileVB;
                        if (rigaContropartitaRaggruppata.Indetraibile != decimal.Zero || rigaContropartitaRaggruppata.IndetraibileVB != decimal.Zero)
                        {
                            contoIndetrabileACosto = rigaContropartitaRaggruppata.ContoContabile;
                        }
                        if (rigaContropartitaRaggruppata.IndetraibileCosto != decimal.Zero || rigaContropartitaRaggruppata.IndetraibileCostoVB != decimal.Zero)
                        {
                            contoImportoMerceACosto = rigaContropartitaRaggruppata.ContoContabile;
                        }
                        indetraibileCosto = rigaContropartitaRaggruppata.IndetraibileCosto;
                        indetraibileCostoVB = rigaContropartitaRaggruppata.IndetraibileCostoVB;
                        totaleIndetraibileCosto += rigaContropartitaRaggruppata.IndetraibileCosto;
                        totaleIndetraibileCostoVB += rigaContropartitaRaggruppata.IndetraibileCostoVB;
                    }

                    // SO - Giroconto sull'ultimo rigo
                    if (indiceRiga == numRigheContropartita - decimal.One)
                    {
                        // Example: rows 333.33, 333.33 and 333.33 (sum 999.99) with document total
                        // 1220, VAT 220 and no expenses or CONAI give a target of 1000 and a
                        // residual of −0.01, so the last row becomes 333.34. A positive residual
                        // is subtracted instead.
                        residuoImporto = importoTotalePrimaNota - (mDocumentoOperativoEntity.TotaleDocumento - mDocumentoOperativoEntity.TotaleImposta - importoSpeseTotaliImponibili - importoConai);
                        if (residuoImporto > decimal.Zero)
                            importo -= residuoImporto;
                        else if (residuoImporto < decimal.Zero)
                            importo += Math.Abs(residuoImporto);

                        // VB is corrected the same way. When the VB sums already match, the last
                        // row's VB is recomputed by converting its possibly corrected amount.
                        residuoImportoVB = importoTotalePrimaNotaVB - (mDocumentoOperativoEntity.TotaleDocumentoVB - mDocumentoOperativoEntity.TotaleImpostaVB - importoSpeseTotaliImponibiliVB - importoConaiVB);
                        if (residuoImportoVB > decimal.Zero)
                            importoVB -= residuoImportoVB;
                        else if (residuoImportoVB < decimal.Zero)
                            importoVB += Math.Abs(residuoImportoVB);
                        else
                            importoVB = mDocumentoOperativoEntity.CambioDocumentoEDI.ControvaloreVB(importo);

                        // For purchases, the castelletto totals are compared with the row sums,
                        // and the differences are posted afterwards on the remembered accounts.
                        // The non-deductible difference is computed only when no dedicated account
                        // is configured.
                        if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                        {
                            if (string.IsNullOrEmpty(contoIndetraibile))
                            {
                                if (mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleIndetraibile != totaleIndetraibile)
                                    importoIndetraibileACosto = mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleIndetraibile - totaleIndetraibile;
                                if (mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleIndetraibileVB != totaleIndetraibileVB)
                                    importoIndetraibileACostoVB = mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleIndetraibileVB - totaleIndetraibileVB;
                            }
                            if (mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleACosto != totaleIndetraibileCosto)
                                importoMerceACosto = mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleACosto - totaleIndetraibileCosto;
                            if (mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleACostoVB != totaleIndetraibileCostoVB)
                                importoMerceACostoVB = mDocumentoOperativoEntity.CastellettoIvaEDI.TotaleACostoVB - totaleIndetraibileCostoVB;
                        }
                    }

                    // Once any non-deductible amount has been seen, each row adds its own,
                    // possibly zero, non-deductible VAT, unless a dedicated account exists. VAT
                    // charged to cost is added the same way, with no account check.
                    if (totaleIndetraibileVB != decimal.Zero || totaleIndetraibile != decimal.Zero)
                    {
                        if (string.IsNullOrEmpty(contoIndetraibile))
                        {
                            importo += indetraibile;
                            importoVB += indetraibileVB;
                        }
                    }
                    if (totaleIndetraibileCostoVB != decimal.Zero || totaleIndetraibileCosto != decimal.Zero)
                    {
                        importo += indetraibileCosto;
                        importoVB += indetraibileCostoVB;
                    }

                    TipoAnagraficaOperativa tipoAnaOpe = TipoAnagraficaOperativa.Nessuna;
                    // With the Percipienti module and parcel data, each row takes the anagrafica
                    // type of its chart-of-accounts record when that record is valid.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Percipienti) &&
                        mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo &&
                        mPrimaNotaEntity.GetDatiParcelle() != null)
                    {
                        PianoDeiContiSemplificato conto = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, rigaContropartitaRaggruppata.ContoContabile);
                        if (conto.IsValid)
                        {
                            tipoAnaOpe = conto.TipoAnagrafica;
                        }
                    }
                    // IdRiga and the analytic totals are passed through so the row keeps its link
                    // to the Enasarco line and its analytic amounts.
                    this.AggiungiRigaContabile(TipoRigaPrimaNota.Contropartita, tipoAnaOpe, rigaContropartitaRaggruppata.ContoContabile,
                                        this.mSegnoRighe, importo, importoVB, rigaContropartitaRaggruppata.IdRiga, rigaContropartitaRaggruppata.TotaleAnaliticaRigaCom, rigaContropartitaRaggruppata.TotaleAnaliticaRigaCdc);
                    indiceRiga++;
                }

                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    if (importoConaiVB != decimal.Zero || importoConai != decimal.Zero)
                    {
                        string contoConai = mDocumentoVenditaEntity.Impostazioni.ContoConai;
                        this.AggiungiRigaContabile(TipoRigaPrimaNota.Contropartita, TipoAnagraficaOperativa.Nessuna, contoConai,
                            this.mSegnoRighe, importoConai, importoConaiVB);
                    }
                }
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    if (importoIndetraibileACosto != 0 || importoIndetraibileACostoVB != 0)
                        ImpostaScostamentoIvaIndetraibileACosto(importoIndetraibileACosto, importoIndetraibileACostoVB, contoIndetrabileACosto);

                    if (importoMerceACosto != 0 || importoMerceACostoVB != 0)
                        ImpostaScostamentoIvaIndetraibileACosto(importoMerceACosto, importoMerceACostoVB, contoImportoMerceACosto);
                }
            }
            #endregion
        }

        /// <summary>
        /// Adds the deltas to the row on ultimoConto that has the largest amount on the counterpart
        /// section; without such a row they are dropped. Example: a delta of 0.02 on a Dare row of
        /// 500.00 makes it 500.02.
        /// </summary>
        private void ImpostaScostamentoIvaIndetraibileACosto(decimal deltaIva, decimal deltaIvaVB, string ultimoConto)
        {
            PrimaNotaRigaContabileBase rigaContabile;
            if (mSegnoRighe == TipoSezioneContabile.Avere)
            {
                //trovo l'ultimo conto per imputare eventualmente gli scostamenti
                rigaContabile = mPrimaNotaEntity.GetRigheContabili().Where(a => a.CodiceConto == ultimoConto).OrderByDescending(B => B.ImportoAvere).FirstOrDefault();
            }
            else
            {
                //trovo l'ultimo conto per imputare eventualmente gli scostamenti
                rigaContabile = mPrimaNotaEntity.GetRigheContabili().Where(a => a.CodiceConto == ultimoConto).OrderByDescending(B => B.ImportoDare).FirstOrDefault();
            }
            if (rigaContabile != null)
            {
                if (mSegnoRighe == TipoSezioneContabile.Avere)
                {
                    rigaContabile.ImportoAvere = rigaContabile.ImportoAvere + deltaIva;
                    rigaContabile.ImportoAvereVB = rigaContabile.ImportoAvereVB + deltaIvaVB;
                }
                else
                {
                    rigaContabile.ImportoDare = rigaContabile.ImportoDare + deltaIva;
                    rigaContabile.ImportoDareVB = rigaContabile.ImportoDareVB + deltaIvaVB;
                }
            }
        }

        /// <summary>
        /// These overloads only supply defaults to the full one at the end: empty comment,
        /// TipoRata.NonGenerata, instalment id 0, line id 0, zero analytic totals and spesa false,
        /// unless the caller passes them. Each returns the new row's IdRiga.
        /// </summary>
        private int AggiungiRigaContabile(TipoRigaPrimaNota tipoRigaContabile, TipoAnagraficaOperativa tipoAnagrafica,
            string contoContabile, TipoSezioneContabile segno, decimal importo, decimal importoVB, bool spesa)
        {
            return AggiungiRigaContabile(tipoRigaContabile, tipoAnagrafica,
                contoContabile, string.Empty, segno, importo, importoVB, TipoRata.NonGenerata, 0, spesa);
        }

        private int AggiungiRigaContabile(TipoRigaPrimaNota tipoRigaContabile, TipoAnagraficaOperativa tipoAnagrafica,
            string contoContabile, TipoSezioneContabile segno, decimal importo, decimal importoVB)
        {
            return AggiungiRigaContabile(tipoRigaContabile, tipoAnagrafica,
                contoContabile, string.Empty, segno, importo, importoVB, TipoRata.NonGenerata, 0);
        }

        /// <summary>
        /// Variant for counterpart rows, carrying the document line id and the commesse/CDC
        /// analytic totals computed per group.
        /// </summary>
        private int AggiungiRigaContabile(TipoRigaPrimaNota tipoRigaContabile, TipoAnagraficaOperativa tipoAnagrafica,
            string contoContabile, TipoSezioneContabile segno, decimal importo, decimal importoVB,
            int idRiga, decimal totaleAnaliticaRigaCom, decimal totaleAnaliticaRigaCdc)
        {
            return AggiungiRigaContabile(tipoRigaContabile, tipoAnagrafica,
                contoContabile, string.Empty, segno, importo, importoVB,
                TipoRata.NonGenerata, 0, idRiga, totaleAnaliticaRigaCom, totaleAnaliticaRigaCdc, false);
        }

        private int AggiungiRigaContabile(TipoRigaPrimaNota tipoRigaContabile, TipoAnagraficaOperativa tipoAnagrafica,
            string contoContabile, string commento, TipoSezioneContabile segno, decimal importo, decimal importoVB)
        {
            return AggiungiRigaContabile(tipoRigaContabile, tipoAnagrafica,
                contoContabile, commento, segno, importo, importoVB, TipoRata.NonGenerata, 0);
        }

        /// <summary>
        /// Variant for customer/supplier settlement rows, which callers add as openings with
        /// TipoRata.Apertura and instalment id −1.
        /// </summary>
        private int AggiungiRigaContabile(TipoRigaPrimaNota tipoRigaContabile, TipoAnagraficaOperativa tipoAnagrafica,
            string contoContabile, TipoSezioneContabile segno, decimal importo, decimal importoVB,
            TipoRata tipoScadenzaCollegata, int idScadenza)
        {
            return AggiungiRigaContabile(tipoRigaContabile, tipoAnagrafica,
                contoContabile, string.Empty, segno, importo, importoVB, tipoScadenzaCollegata, idScadenza);
        }

        private int AggiungiRigaContabile(TipoRigaPrimaNota tipoRigaContabile, TipoAnagraficaOperativa tipoAnagrafica,
            string contoContabile, string commento, TipoSezioneContabile segno, decimal importo, decimal importoVB,
            TipoRata tipoScadenzaCollegata, int idScadenza)
        {
            return AggiungiRigaContabile(tipoRigaContabile, tipoAnagrafica,
                contoContabile, commento, segno, importo, importoVB, tipoScadenzaCollegata, idScadenza, 0, 0, 0, false);
        }

        private int AggiungiRigaContabile(TipoRigaPrimaNota tipoRigaContabile, TipoAnagraficaOperativa tipoAnagrafica,
            string contoContabile, string commento, TipoSezioneContabile segno, decimal importo, decimal importoVB,
            TipoRata tipoScadenzaCollegata, int idScadenza, bool spesa)
        {
            return AggiungiRigaContabile(tipoRigaContabile, tipoAnagrafica,
                contoContabile, commento, segno, importo, importoVB, tipoScadenzaCollegata, idScadenza, 0, 0, 0, spesa);
        }


        /// <summary>
        /// Creates a row, adds it to the entry and fills its type, anagrafica, instalment links,
        /// account, currency, comment, anagrafica id, amounts, analytic flags, chart data, asset
        /// data, analytic links, parcel id and lock date. Returns the row's IdRiga, which callers
        /// use as the row reference of the closures they build.
        /// </summary>
        private int AggiungiRigaContabile(TipoRigaPrimaNota tipoRigaContabile, TipoAnagraficaOperativa tipoAnagrafica,
            string contoContabile, string commento, TipoSezioneContabile segno, decimal importo, decimal importoVB,
            TipoRata tipoScadenzaCollegata, int idScadenza, int idRiga, decimal totaleAnaliticaRigaCom, decimal totaleAnaliticaRigaCdc, bool spesa)
        {
            //Creo la riga di prima nota a partire dai dati della riga documento contabile
            var rigaContabile = (PrimaNotaRigaContabileBase)mPrimaNotaEntity.GetRigheContabili().CreateRow();
            // The row is added before it is filled; its IdRiga is read afterwards for the −IdRiga
            // instalment ids, the asset data and the analytic links.
            mPrimaNotaEntity.GetRigheContabili().Add(rigaContabile);
            rigaContabile.IdPrimaNota = mPrimaNotaEntity.IdDocumento;
            // Contabile entries only hold RigaDocumentoContabile rows whatever the caller asks
            // for. The comment and parcel id still follow the requested type, tipoRigaContabile.
            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile)
                rigaContabile.TipoRiga = TipoRigaPrimaNota.RigaDocumentoContabile;
            else
                rigaContabile.TipoRiga = tipoRigaContabile;

            rigaContabile.TipoAnagrafica = tipoAnagrafica;

            // In sales documents of a prepaid type other than Ordinario, an economic account whose
            // chart record is typed Cliente gives the row a Cliente anagrafica, even when the
            // caller passed Nessuna.
            if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                if (mDocumentoVenditaEntity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Ordinario)
                {
                    PianoDeiConti pianoconto = AlbeTorCommon.GetPianoDeiConti(AlbeTor, contoContabile);
                    if (pianoconto.Natura == NaturaConto.Economico &&
                        pianoconto.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                    {
                        rigaContabile.TipoAnagrafica = pianoconto.TipoAnagrafica;
                    }
                }

                // A negative amount on a customer document of a prepaid type, other than a credit
                // note, is covered by the customer's open instalments. The full statement for
                // customer, currency and account is read, and instalments are used oldest first.
                // Example: amount −150 with open balances of 100 then 80 gives closures of 100 and
                // 50, then stops. If the statement runs out first, the rest gets no closure.
                if (mDocumentoOperativoEntity.TipologiaAnagrafica == TipoAnagrafica.Cliente &&
                    mDocumentoOperativoEntity.TipoDocumento != TipologiaDocumento.NotaDiCreditoEmessa &&
                    importo < decimal.Zero &&
                    mDocumentoVenditaEntity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Ordinario)
                {
                    Scadenze estratto = new Scadenze();
                    estratto = AlbeTorScadenze.GetEstrattoCompleto(AlbeTor, mDocumentoVenditaEntity.IdAnagrafica, TipoAnagraficaOperativa.Cliente, mDocumentoVenditaEntity.IdPrimaNota, mDocumentoVenditaEntity.Divisa, contoContabile);
                    // The current openings and an empty closure list are passed to SetScadenze
                    // before InserisciScadenza adds the new closures.
                    mPrimaNotaEntity.SetScadenze(new Pellarex.Scadenziario.Scadenze()
                    {
                        Aperture = mPrimaNotaEntity.ScadenzeApertura.ToList(),
                        Chiusure = new List<RigaScadenza>()
                    });

                    short nrRata = 1;
                    decimal residuoImporto = Math.Abs(importo);
                    decimal residuoImportoVB = Math.Abs(importoVB);
                    foreach (RigaScadenza scadenza in estratto.Estratto.OrderBy(a => a.DataScadenza).ThenBy(a => a.IdScadenza + a.NumeroRata))
                    {
                        if (scadenza.SaldoNetto >= residuoImporto)
                        {
                            InserisciScadenza(scadenza, rigaContabile, nrRata, residuoImporto, residuoImportoVB);
                            break;
                        }
                        else
                        {
                            InserisciScadenza(scadenza, rigaContabile, nrRata, scadenza.SaldoNetto, scadenza.SaldoNettoVB);
                            residuoImporto -= scadenza.SaldoNetto;
                            residuoImportoVB -= scadenza.SaldoNettoVB;
                        }
                        nrRata++;
                    }

                    // −IdRiga matches the IdScadenza that InserisciScadenza gave each closure,
                    // tying them to this row.
                    rigaContabile.IdScadenza = -rigaContabile.IdRiga;
                }
            }

            rigaContabile.CodiceConto = contoContabile;
            rigaContabile.CodiceDivisa = mDocumentoOperativoEntity.Divisa;
            rigaContabile.Fixing = mDocumentoOperativoEntity.Fixing;
            rigaContabile.Partita = mDocumentoOperativoEntity.Partita;

            // Non-sales documents take the instalment link from the arguments. Sales documents do
            // so only in the listed prepaid cases; && binds tighter than ||, so the last clause
            // means PrepagatoRimanente with a negative amount. In other sales cases these fields
            // are not set here.
            if (mDocumentoOperativoEntity.TipoFamiglia != TipoFamigliaDocumento.CicloAttivo)
            {
                rigaContabile.TipoScadenzaCollegata = tipoScadenzaCollegata;
                rigaContabile.IdScadenza = idScadenza;
            }
            else if (mDocumentoVenditaEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Ordinario ||
                     mDocumentoVenditaEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatoTotale ||
                    (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa &&
                        (mDocumentoVenditaEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatoParziale ||
                         mDocumentoVenditaEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatoRimanente)) ||
                     mDocumentoVenditaEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatoRimanente && importo < decimal.Zero)
            {
                // A row with an anagrafica links to the first opening of the document's prima nota
                // that matches its anagrafica type and id and its account, with IdRiga other than
                // 1. When there is no match or no instalments, the arguments are used.
                if (rigaContabile.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
                {
                    Scadenze scadenze = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").Read(mPrimaNotaEntity.TipoDocumento, mDocumentoVenditaEntity.IdPrimaNota);
                    if (scadenze != null)
                    {
                        RigaScadenza rigaScadenza = scadenze.Aperture.FirstOrDefault(a => a.TipoAnagrafica == rigaContabile.TipoAnagrafica && a.IdAnagrafica == mDocumentoOperativoEntity.IdAnagrafica && a.CodiceContoRigaContabile == rigaContabile.CodiceConto && a.IdRiga != 1);
                        if (rigaScadenza != null)
                        {
                            rigaContabile.TipoScadenzaCollegata = TipoRata.Normale;
                            rigaContabile.IdScadenza = rigaScadenza.IdScadenza;
                        }
                        else
                        {
                            rigaContabile.TipoScadenzaCollegata = tipoScadenzaCollegata;
                            rigaContabile.IdScadenza = idScadenza;
                        }
                    }
                    else
                    {
                        rigaContabile.TipoScadenzaCollegata = tipoScadenzaCollegata;
                        rigaContabile.IdScadenza = idScadenza;
                    }
                }
            }

            // Header rows always take the document comment; every other row takes the caller's
            // comment.
            if (tipoRigaContabile == TipoRigaPrimaNota.TestaDocumentoContabile)
            {
                rigaContabile.Commento = mDocumentoOperativoEntity.Commento;
            }
            else
            {
                rigaContabile.Commento = commento;
            }
            //Se l'anagrafica non è contabile imposto l'idanagrafica
            if (rigaContabile.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
            {
                // For a prepaid order with the destinations module, the row uses the reference
                // anagrafica, in line with the destination account chosen in FillPrimaNotaEntity.
                if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente && LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini) && ((DocumentoVenditaEntity)mDocumentoOperativoEntity).SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.PagatoAnticipato)
                {
                    rigaContabile.IdAnagrafica = ((DocumentoVenditaEntity)mDocumentoOperativoEntity).CodaDocumento.IdAnagraficaRiferimento;
                }
                else
                {
                    rigaContabile.IdAnagrafica = mDocumentoOperativoEntity.IdAnagrafica;
                }
            }
            // The amount goes wholly on the chosen side and the other side is zeroed; a negative
            // amount stays negative on that side.
            if (segno == TipoSezioneContabile.Dare)
            {
                rigaContabile.ImportoDare = importo;
                rigaContabile.ImportoDareVB = importoVB;
                rigaContabile.ImportoAvere = decimal.Zero;
                rigaContabile.ImportoAvereVB = decimal.Zero;
            }
            else
            {
                rigaContabile.ImportoDare = decimal.Zero;
                rigaContabile.ImportoDareVB = decimal.Zero;
                rigaContabile.ImportoAvere = importo;
                rigaContabile.ImportoAvereVB = importoVB;
            }

            // Expense rows with the Analitica module generate commesse/CDC movements only when the
            // document's expense checks allow it; otherwise, or without the module, the document
            // flags apply. For other rows, when document lines use the same account, a flag is
            // true only if one of those lines asks for the movement. Accounts with no lines keep
            // the document flags.
            bool generaCom = mDocumentoOperativoEntity.GeneraMovimentoCommessa;
            bool generaCdc = mDocumentoOperativoEntity.GeneraMovimentoCentroDiCosto;

            if (spesa)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    if (mDocumentoOperativoEntity.GeneraMovAnaComSpese())
                    {
                        generaCom = mDocumentoOperativoEntity.GeneraMovimentoCommessa;
                    }
                    else
                    {
                        generaCom = false; //se non ho righe di tipo ricalcolo importo non genero movimenti analitici sulle spese
                    }

                    if (mDocumentoOperativoEntity.GeneraMovAnaCdcSpese())
                    {
                        generaCdc = mDocumentoOperativoEntity.GeneraMovimentoCentroDiCosto;
                    }
                    else
                    {
                        generaCdc = false; //se non ho righe di tipo ricalcolo importo non genero movimenti analitici sulle spese
                    }
                }
                else
                {
                    generaCom = mDocumentoOperativoEntity.GeneraMovimentoCommessa;
                    generaCdc = mDocumentoOperativoEntity.GeneraMovimentoCentroDiCosto;
                }
            }
            else
            {
                if (((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.ContoContabile == contoContabile).Count() > 0)
                {
                    generaCom = ((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.ContoContabile == contoContabile && a.GeneraMovimentoAnaliticoCom == true).Count() > 0;
                }

                if (((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.ContoContabile == contoContabile).Count() > 0)
                {
                    generaCdc = ((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.ContoContabile == contoContabile && a.GeneraMovimentoAnaliticoCDC == true).Count() > 0;
                }
            }

            rigaContabile.TotaleAnaliticaRigaCom = totaleAnaliticaRigaCom;
            rigaContabile.TotaleAnaliticaRigaCdc = totaleAnaliticaRigaCdc;

            // The valuation date is the accounting competence date, or the document date when that
            // is the null date.
            LeggiInfoAnagrafiche(rigaContabile, (mPrimaNotaEntity.DataCompetenzaContabile == DBHelper.NullDateValue) ? mPrimaNotaEntity.DataDocumento : mPrimaNotaEntity.DataCompetenzaContabile, generaCom, generaCdc);

            // Asset data is copied only for rows tied to a single line (idRiga not 0) of a
            // received or deferred purchase invoice, and only when that line is found.
            if (idRiga != 0)
            {
                if (mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaRicevuta || mDocumentoOperativoEntity.TipoDocumento == TipologiaDocumento.FatturaAcquistoDifferita)
                {
                    RigaDocumentoAcquisto rigaDocumento = mDocumentoAcquistoEntity.GetRigheDocumento<RigaDocumentoAcquisto>().FirstOrDefault(a => a.IdRiga == idRiga);
                    if (rigaDocumento != null)
                    {
                        rigaContabile.DatiCespiti.AbilitaAmmCivilistico = rigaDocumento.AbilitaAmmCivilistico;
                        rigaContabile.DatiCespiti.AnagraficaCespite = rigaDocumento.Articolo;
                        rigaContabile.DatiCespiti.Categoria = rigaDocumento.CategoriaCespite;
                        rigaContabile.DatiCespiti.Classe = rigaDocumento.ClasseCespite;
                        rigaContabile.DatiCespiti.CostoStoricoVB = rigaDocumento.CostoStoricoVB;
                        rigaContabile.DatiCespiti.DataInizioVitaUtile = rigaDocumento.DataInizioVitaUtileCespite;
                        rigaContabile.DatiCespiti.DataFineVitaUtile = rigaDocumento.DataFineVitaUtileCespite;
                        rigaContabile.DatiCespiti.Descrizione = rigaDocumento.Descrizione;
                        rigaContabile.DatiCespiti.DurataVitaUtile = rigaDocumento.DurataVitaUtileCespite;
                        rigaContabile.DatiCespiti.ManutenzioneOrdinaria = rigaDocumento.ManutenzioneOrdinaria;
                        rigaContabile.DatiCespiti.PercentualeCivilistica = rigaDocumento.PercentualeCivilisticaCespite;
                        rigaContabile.DatiCespiti.PercentualeDeducibile = rigaDocumento.PercentualeDeducibileCespite;
                        rigaContabile.DatiCespiti.PercentualeFiscale = rigaDocumento.PercentualeFiscaleCespite;
                        rigaContabile.DatiCespiti.SottoClasse = rigaDocumento.SottoClasseCespite;
                        // Casting the decimal quantity to int truncates toward zero, so 2.7
                        // becomes 2.
                        rigaContabile.DatiCespiti.QtaAcquisto = (int)rigaDocumento.Quantita;
                        rigaContabile.DatiCespiti.IdRigaDocAcq = idRiga;
                        rigaContabile.DatiCespiti.IdRigaPrimaNota = rigaContabile.IdRiga;
                        rigaContabile.DatiCespiti.DurataConcessione = rigaDocumento.DurataConcessione;
                        rigaContabile.DatiCespiti.ContributoConcedente = rigaDocumento.ContributoConcedente;
                        rigaContabile.DatiCespiti.TipoAmmortamento = rigaDocumento.TipoAmmortamento;
                        rigaContabile.DatiCespiti.CentroDiCosto = rigaDocumento.CentroDiCosto;
                        rigaContabile.DatiCespiti.Sottocentro = rigaDocumento.Sottocentro;

                        rigaContabile.CodiceCespite = rigaDocumento.CodiceCespite;
                        rigaContabile.CategoriaCespite = rigaDocumento.CategoriaCespite;
                    }
                }
            }
            // Analytic movements are linked for counterpart rows and for every row of a Contabile
            // entry. The link goes through document lines on the same account, so all lines
            // sharing an account point to this row.
            if (rigaContabile.TipoRiga == TipoRigaPrimaNota.Contropartita || (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile && rigaContabile.TipoRiga == TipoRigaPrimaNota.RigaDocumentoContabile))
            {
                if (mPrimaNotaEntity.DettagliCdc)
                {
                    if (mPrimaNotaEntity.GetMovimentoAnaliticoCdc() != null)
                    {
                        foreach (RigaDocumentoOperativo rigaDocumentoOperativo in ((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Where(r => r.ContoContabile == rigaContabile.CodiceConto))
                        {
                            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in mPrimaNotaEntity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga))
                            {
                                riga.LinkIdRigaPrimaNota = rigaContabile.IdRiga;
                            }
                        }
                    }
                }
                else
                {
                    // In header mode, every CDC movement header whose account matches points to
                    // this row.
                    if (mPrimaNotaEntity.GetMovimentiAnaliticiCDC() != null)
                    {
                        foreach (TestaMovimentoAnaliticoCdcCollegatoEntity item in mPrimaNotaEntity.GetMovimentiAnaliticiCDC().Master.Where(t => t.CodContoContabile == rigaContabile.CodiceConto))
                        {
                            item.IdRigaContabile = rigaContabile.IdRiga;
                        }
                    }
                }

                if (mPrimaNotaEntity.GetMovimentoAnaliticoCom() != null)
                {
                    foreach (RigaDocumentoOperativo rigaDocumentoOperativo in ((DocumentoCommonEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Where(r => r.ContoContabile == rigaContabile.CodiceConto))
                    {
                        foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in mPrimaNotaEntity.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga))
                        {
                            riga.LinkIdRigaPrimaNota = rigaContabile.IdRiga;
                        }
                    }
                }
            }

            // Only the header row of a Contabile entry takes the parcel id, which
            // FillPrimaNotaEntity sets on the entry before adding that row.
            if (mPrimaNotaEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile && tipoRigaContabile == TipoRigaPrimaNota.TestaDocumentoContabile)
            {
                if (mPrimaNotaEntity.GetDatiParcelle() != null)
                {
                    rigaContabile.IdParcella = mPrimaNotaEntity.GetDatiParcelle().IdParcella;
                }
            }

            // The account's lock date is copied only when the entry's document type is
            // PrimaNotaDefinitiva.
            if (mPrimaNotaEntity.TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva)
            {
                rigaContabile.DataBlocco = AlbeTorCommon.GetPianoDeiConti(AlbeTor, contoContabile).DataBlocco;
            }

            return rigaContabile.IdRiga;
        }

        /// <summary>
        /// Turns an open instalment from the customer's statement into a closure row of this entry.
        /// The original id and number move to LinkApertura and RataApertura; the new id is −IdRiga
        /// and the number nrRiga. The amount goes on Dare. The passed object is changed in place
        /// and added to ScadenzeChiusura.
        /// </summary>
        private void InserisciScadenza(RigaScadenza rigaScadenza, PrimaNotaRigaContabileBase rigaContabile, short nrRiga, decimal saldoRiga, decimal saldoRigaVB)
        {
            TipologiaDocumento tipoDocumento = mPrimaNotaEntity.TipoDocumento;
            rigaScadenza.State = EntityState.Modified;
            rigaScadenza.LinkApertura = rigaScadenza.IdScadenza;
            rigaScadenza.RataApertura = rigaScadenza.NumeroRata;
            rigaScadenza.TipoRata = TipoRata.Apertura;
            rigaScadenza.IdScadenza = -rigaContabile.IdRiga;
            rigaScadenza.IdRiga = rigaContabile.IdRiga;
            rigaScadenza.NumeroRata = nrRiga;
            rigaScadenza.TipoDocumento = tipoDocumento;
            rigaScadenza.IdDocumento = rigaContabile.IdPrimaNota;
            // Number and date are overwritten only when the instalment has not been marked as
            // manually edited.
            if (!rigaScadenza.NumeroDocumentoModificato)
            {
                rigaScadenza.NumeroDocumento = mPrimaNotaEntity.NumeroDocumento;
            }
            if (!rigaScadenza.DataDocumentoModificata)
            {
                rigaScadenza.DataDocumento = mPrimaNotaEntity.DataDocumento;
            }
            // The due date is the entry's document date, or its registration date when the
            // document date is null.
            if (DBHelper.IsNullDate(mPrimaNotaEntity.DataDocumento))
            {
                rigaScadenza.DataScadenza = mPrimaNotaEntity.DataRegistrazione;
            }
            else
            {
                rigaScadenza.DataScadenza = mPrimaNotaEntity.DataDocumento;
            }
            rigaScadenza.ImportoModificato = false;
            rigaScadenza.ImportoDare = saldoRiga;
            rigaScadenza.ImportoDareVB = saldoRigaVB;
            rigaScadenza.ImportoAvere = decimal.Zero;
            rigaScadenza.ImportoAvereVB = decimal.Zero;
            // The effect-type flag comes from the payment type recorded on the instalment.
            TipologiaPagamento tipologiaPagamento = AlbeTorCommon.GetTipologiaPagamento(AlbeTor, rigaScadenza.TipologiaPagamento);
            rigaScadenza.ChiusuraTipologiaEffetto = tipologiaPagamento.Effetto;
            mPrimaNotaEntity.ScadenzeChiusura.Add(rigaScadenza);
        }

        /// <summary>
        /// For each positive expense type (stamp duty, collection, shipping, packaging, accessory,
        /// other), posts a row on its configured account on the counterpart section. The amount is
        /// the taxable expense amount from the castelletto. The analytic expense rows of that type
        /// are then pointed at the new row.
        /// </summary>
        private void AggiungiRigheSpese()
        {
            int idRigaDocumentoContabile = 0;

            if (mDocumentoOperativoEntity.CodaDocumento.SpeseBolli > decimal.Zero)
            {
                TipoRigaPrimaNota tipoRiga;
                // Stamp duty becomes a counterpart row only when it is charged on; otherwise it is
                // a document row.
                if (mDocumentoOperativoEntity.CodaDocumento.AddebitaBolli)
                {
                    tipoRiga = TipoRigaPrimaNota.Contropartita;
                }
                else
                {
                    tipoRiga = TipoRigaPrimaNota.RigaDocumentoContabile;
                }

                // The stamp-duty row is skipped when its taxable VB amount is zero; the analytic
                // links then receive row id 0, since the variable still holds its initial value.
                if (mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseBolliVB != decimal.Zero)
                {
                    idRigaDocumentoContabile = this.AggiungiRigaContabile(tipoRiga, TipoAnagraficaOperativa.Nessuna,
                    mDocumentoOperativoEntity.Impostazioni.ContoSpeseBolli, mSegnoRighe, mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseBolli,
                    mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseBolliVB, true);
                }

                AggiornaLinkidRigaPrimaNotaSpesaAnaCom(TipoSpesaAnalitica.SpeseBolli, idRigaDocumentoContabile);
                AggiornaLinkidRigaPrimaNotaSpesaAnaCdcDettagli(TipoSpesaAnalitica.SpeseBolli, idRigaDocumentoContabile);
            }
            if (mDocumentoOperativoEntity.CodaDocumento.SpeseIncasso > decimal.Zero)
            {
                idRigaDocumentoContabile = this.AggiungiRigaContabile(TipoRigaPrimaNota.Contropartita, TipoAnagraficaOperativa.Nessuna,
                    mDocumentoOperativoEntity.Impostazioni.ContoSpeseIncasso, mSegnoRighe, mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseIncasso,
                    mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseIncassoVB, true);

                AggiornaLinkidRigaPrimaNotaSpesaAnaCom(TipoSpesaAnalitica.SpeseIncasso, idRigaDocumentoContabile);
                AggiornaLinkidRigaPrimaNotaSpesaAnaCdcDettagli(TipoSpesaAnalitica.SpeseIncasso, idRigaDocumentoContabile);
            }
            if (mDocumentoOperativoEntity.CodaDocumento.SpeseSpedizione > decimal.Zero)
            {
                idRigaDocumentoContabile = this.AggiungiRigaContabile(TipoRigaPrimaNota.Contropartita, TipoAnagraficaOperativa.Nessuna,
                            mDocumentoOperativoEntity.Impostazioni.ContoSpeseSpedizione, mSegnoRighe, mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseSpedizione,
                            mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB, true);
                AggiornaLinkidRigaPrimaNotaSpesaAnaCom(TipoSpesaAnalitica.SpeseSpedizione, idRigaDocumentoContabile);
                AggiornaLinkidRigaPrimaNotaSpesaAnaCdcDettagli(TipoSpesaAnalitica.SpeseSpedizione, idRigaDocumentoContabile);
            }
            if (mDocumentoOperativoEntity.CodaDocumento.SpeseImballo > decimal.Zero)
            {
                idRigaDocumentoContabile = this.AggiungiRigaContabile(TipoRigaPrimaNota.Contropartita, TipoAnagraficaOperativa.Nessuna,
                     mDocumentoOperativoEntity.Impostazioni.ContoSpeseImballo, mSegnoRighe, mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseImballo,
                     mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseImballoVB, true);

                AggiornaLinkidRigaPrimaNotaSpesaAnaCom(TipoSpesaAnalitica.SpeseImballo, idRigaDocumentoContabile);
                AggiornaLinkidRigaPrimaNotaSpesaAnaCdcDettagli(TipoSpesaAnalitica.SpeseImballo, idRigaDocumentoContabile);
            }
            if (mDocumentoOperativoEntity.CodaDocumento.SpeseAccessorie > decimal.Zero)
            {
                idRigaDocumentoContabile = this.AggiungiRigaContabile(TipoRigaPrimaNota.Contropartita, TipoAnagraficaOperativa.Nessuna,
                            mDocumentoOperativoEntity.Impostazioni.ContoSpeseAccessorie, mSegnoRighe, mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseAccessorie,
                            mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseAccessorieVB, true);

                AggiornaLinkidRigaPrimaNotaSpesaAnaCom(TipoSpesaAnalitica.SpeseAccessorie, idRigaDocumentoContabile);
                AggiornaLinkidRigaPrimaNotaSpesaAnaCdcDettagli(TipoSpesaAnalitica.SpeseAccessorie, idRigaDocumentoContabile);
            }
            if (mDocumentoOperativoEntity.CodaDocumento.SpeseVarie > decimal.Zero)
            {
                idRigaDocumentoContabile = this.AggiungiRigaContabile(TipoRigaPrimaNota.Contropartita, TipoAnagraficaOperativa.Nessuna,
                            mDocumentoOperativoEntity.Impostazioni.ContoSpeseVarie, mSegnoRighe, mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseVarie,
                            mDocumentoOperativoEntity.CastellettoIvaEDI.ImponibileSpeseVarieVB, true);

                AggiornaLinkidRigaPrimaNotaSpesaAnaCom(TipoSpesaAnalitica.SpeseVarie, idRigaDocumentoContabile);
                AggiornaLinkidRigaPrimaNotaSpesaAnaCdcDettagli(TipoSpesaAnalitica.SpeseVarie, idRigaDocumentoContabile);
            }
        }

        /// <summary>
        /// In the detailed CDC movement, the first row whose LinkIdRiga equals the expense type's
        /// numeric value gets the new row id; any later matching rows are left unchanged.
        /// </summary>
        private void AggiornaLinkidRigaPrimaNotaSpesaAnaCdcDettagli(TipoSpesaAnalitica tipoSpesa, int idRiga)
        {
            if (mPrimaNotaEntity.GetMovimentoAnaliticoCdc() != null)
            {
                RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnalitico = mPrimaNotaEntity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga == (int)tipoSpesa).FirstOrDefault();
                if (rigaMovimentoAnalitico != null)
                {
                    rigaMovimentoAnalitico.LinkIdRigaPrimaNota = idRiga;
                }
            }
        }

        /// <summary>
        /// Same rule for the commesse movement: only the first row linked to the expense type's
        /// numeric value is updated.
        /// </summary>
        private void AggiornaLinkidRigaPrimaNotaSpesaAnaCom(TipoSpesaAnalitica tipoSpesa, int idRiga)
        {
            if (mPrimaNotaEntity.GetMovimentoAnaliticoCom() != null)
            {
                RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAnalitico = mPrimaNotaEntity.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga == (int)tipoSpesa).FirstOrDefault();
                if (rigaMovimentoAnalitico != null)
                {
                    rigaMovimentoAnalitico.LinkIdRigaPrimaNota = idRiga;
                }
            }
        }

        /// <summary>
        /// Builds a closure from a clone of the opening, placing the amount on the side opposite to
        /// it: Avere when the opening has any Dare amount, else Dare. ImportoChiusura is set to the
        /// same amount. Edit flags and bank fields are reset, and the opening's due date and
        /// document type are kept as the old values.
        /// </summary>
        private void ChiudiScadenza(List<RigaScadenza> righeChiusure, RigaScadenza rigaApertura, decimal importoChiusura, decimal importoChiusuraVB, TipologiaDocumento tipoDocumento, int IdScadenza, int IdRiga, DateTime DataDocumento, string Divisa, Cambio cambioScadenza, string annotazioni)
        {
            RigaScadenza rigaChiusura = rigaApertura.Clone() as RigaScadenza;
            if (rigaApertura.ImportoDare != decimal.Zero || rigaApertura.ImportoDareVB != decimal.Zero)
            {
                rigaChiusura.ImportoAvere = importoChiusura;
                rigaChiusura.ImportoAvereVB = importoChiusuraVB;
                rigaChiusura.ImportoDare = 0;
                rigaChiusura.ImportoDareVB = 0;
                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoAvere;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoAvereVB;
            }
            else
            {
                rigaChiusura.ImportoDare = importoChiusura;
                rigaChiusura.ImportoDareVB = importoChiusuraVB;
                rigaChiusura.ImportoAvere = 0;
                rigaChiusura.ImportoAvereVB = 0;
                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoDare;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoDareVB;
            }
            // The amounts excluding commissions copy the closure amounts except on
            // RegistroCorrispettivi, where they keep the cloned values.
            if (tipoDocumento != TipologiaDocumento.RegistroCorrispettivi)
            {
                rigaChiusura.ImportoChiusuraNoProvv = rigaChiusura.ImportoChiusura;
                rigaChiusura.ImportoChiusuraNoProvvVB = rigaChiusura.ImportoChiusuraVB;
            }
            // A positive IdScadenza is used as given; otherwise the id is −IdRiga. Every caller
            // here passes 0, so closures always carry −IdRiga.
            if (IdScadenza > 0)
                rigaChiusura.IdScadenza = IdScadenza;
            else
                rigaChiusura.IdScadenza = -IdRiga;
            // The rata is the number of closures already holding the same id plus one, so the
            // second closure against row 7 gets id −7 and rata 2.
            rigaChiusura.NumeroRata = (short)(righeChiusure.Count(a => a.IdScadenza == rigaChiusura.IdScadenza) + 1);
            rigaChiusura.TipoRata = TipoRata.Apertura;
            rigaChiusura.LinkApertura = rigaApertura.IdScadenza;
            rigaChiusura.RataApertura = rigaApertura.NumeroRata;
            rigaChiusura.IdDocumento = 0;
            rigaChiusura.IdRiga = IdRiga;
            rigaChiusura.DataScadenza = DataDocumento;
            rigaChiusura.TipoDocumento = tipoDocumento;
            rigaChiusura.Divisa = Divisa;
            rigaChiusura.DataModificata = false;
            rigaChiusura.AnnotazioneModificata = false;
            rigaChiusura.ImportoModificato = true;
            rigaChiusura.DataDocumentoModificata = false;
            rigaChiusura.NumeroDocumentoModificato = false;
            rigaChiusura.RataDaInsoluto = false;
            rigaChiusura.BancaCliente = 0;
            rigaChiusura.BancaDitta = 0;
            rigaChiusura.Annotazioni = annotazioni;
            rigaChiusura.OldDataScadenza = rigaApertura.DataScadenza;
            rigaChiusura.OldTipoDocumento = rigaApertura.TipoDocumento;
            righeChiusure.Add(rigaChiusura);
        }

        /// <summary>
        /// Fills a row's account and anagrafica data: by account when it has no anagrafica,
        /// otherwise by anagrafica type and id. The chart record comes from the cache. The
        /// description goes on both description fields, and the analytic info, balance section,
        /// accrual and instalment flags follow. Rows without an account code are left untouched.
        /// </summary>
        private void LeggiInfoAnagrafiche(PrimaNotaRigaContabileBase riga, DateTime dataValutazione, bool generaCom, bool generaCdc)
        {
            if (riga.CodiceConto != null)
            {
                PianoDeiConti datiPianoConto = null;

                if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
                {
                    riga.InformazioniAnagrafica = AlbeTorCommon.GetInfoAnagrafica(AlbeTor, riga.CodiceConto, dataValutazione);
                }
                else
                {
                    riga.InformazioniAnagrafica = AlbeTorCommon.GetInfoAnagrafica(AlbeTor, riga.TipoAnagrafica, riga.IdAnagrafica, dataValutazione, riga.CodiceConto);
                }

                // Each account code is read from the chart of accounts once per instance and
                // reused for every later row on that code.
                if (!mContoToPianoDeiConti.ContainsKey(riga.CodiceConto))
                    mContoToPianoDeiConti.Add(riga.CodiceConto, AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.CodiceConto));

                datiPianoConto = mContoToPianoDeiConti[riga.CodiceConto];

                riga.DescrizioneContoContabile = datiPianoConto.Descrizione;
                riga.Descrizione = datiPianoConto.Descrizione;
                riga.CaratteristicheConto = datiPianoConto.CaratteristicheConto;
                riga.SetInfoAnalitica(datiPianoConto, generaCom, generaCdc);
                riga.SezioneBilancio = datiPianoConto.SezioneBilancio;
                riga.GeneraRateiRisconti = datiPianoConto.GeneraRateiRisconti;
                riga.GeneraScadenze = datiPianoConto.GeneraScadenze;
                // The infragroup flag comes from the account itself when the row has no
                // anagrafica, and from the anagrafica's info otherwise.
                if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
                {
                    riga.ContoInfragruppo = datiPianoConto.Infragruppo;
                }
                else
                {
                    riga.ContoInfragruppo = riga.InformazioniAnagrafica.SoggettoInfragruppo;
                }
            }
        }
        #endregion
    }
}
