/*
 * Backend half of an operational document entity: it rebuilds the VAT summary after an edit,
 * applies numbering, due dates and tax data, and fills each document row from a computed row
 * result. When a row is filled through the ref overload of SetRigaDocumento, exploded note rows,
 * RAEE contribution rows and promotion rows are inserted after it, and the returned position
 * becomes the running row counter. The deletion methods share one sequence for each removed row:
 * take it out of the row collection, drop its movement details, call the CancellaRigheAgenti hook,
 * and then remove the promotion rows linked to it.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : Common.DocumentoCommonEntity
    {
        #region [ Methods - only backend ]
        #region [ SetCastellettoIvaInModifica ]
        /// <summary>
        /// Rebuilds the VAT summary in edit mode. TotaleMerce and TotaleMerceVB are saved first and
        /// written back at the end, so the summing and discount steps in between leave those two
        /// totals as they were. A manual summary is kept as entered. An automatic one is emptied
        /// and filled again from the rows. In both cases the tail discount and surcharge, the
        /// expenses and the tail rates are applied afterwards.
        /// </summary>
        public virtual void SetCastellettoIvaInModifica(Common.CastellettoIva castelletto)
        {
            decimal totaleMerce = TotaleMerce;
            decimal totaleMerceVB = TotaleMerceVB;

            SetCastellettoIva(castelletto);

            this.CastellettoIvaEDI.EsenzioneSpeseDiCoda = this.EsenzioneSpeseCoda;

            // The internal summary is assigned from CastellettoIvaEDI, so the steps below work on
            // the summary just set.
            mCastellettoIvaInternal = this.CastellettoIvaEDI;

            if (!this.mCastellettoIvaInternal.CastellettoManuale)
            {
                this.mCastellettoIvaInternal.SvuotaCastelletto();

                // With automatic packaging, the tail totals for packages, weights and volume are
                // zeroed here, before SommaRighe, so the rows can set them again from zero.
                if (this.CodaDocumento.ImballaggioAutomatico)
                {
                    this.CodaDocumento.TotaleNumeroColli = 0;
                    this.CodaDocumento.TotalePesoNetto = 0;
                    this.CodaDocumento.TotalePesoLordo = 0;
                    this.CodaDocumento.TotaleCubaggio = 0; 
                }

                SommaRighe();
            }

            // The sign argument sets the direction: -1 subtracts the tail discount and +1 adds the
            // surcharge.
            ApplicaScontoMaggiorazioneInModifica(CodaDocumento.ImportoSconto, -1);
            ApplicaScontoMaggiorazioneInModifica(CodaDocumento.ImportoMaggiorazione, 1);

            AggiungiSpese();
            AggiornaAliquoteCoda();

            TotaleMerce = totaleMerce;
            TotaleMerceVB = totaleMerceVB;
        }
        #endregion

        #region [ SetCastellettoIvaCheck ]
        public void SetCastellettoIvaCheck()
        {
            // The check summary is a clone of the current one. The two calculation flags are also
            // set explicitly on the copy, so it computes the same way as the original.
            this.CastellettoIvaCheckEDI = this.CastellettoIvaEDI.Clone();
            this.CastellettoIvaCheckEDI.QuadraImpostaInValuta = this.CastellettoIvaEDI.QuadraImpostaInValuta;
            this.CastellettoIvaCheckEDI.CalcoliSuImponibile = this.CastellettoIvaEDI.CalcoliSuImponibile; 
        }
        #endregion

        #region [ SetNumerazioneDocumento ]
        /// <summary>
        /// A null or invalid numbering clears NumerazioneDocumentoEDI and returns, leaving
        /// protocol, number, reference and Partita untouched. The six register and ticket types get
        /// only a protocol, from UltimoNumero. Every other type gets NumeroDocumento from
        /// NumeroCompleto, and only when the numbering is not manual. NumeroDocumentoProposto is
        /// always overwritten, even with a blank value.
        /// </summary>
        public virtual void SetNumerazioneDocumento(Common.NumerazioneDocumento numerazione, bool assegnaNumeroDocumento, bool assegnaProtocollo)
        {
            if (numerazione == null || !numerazione.IsValid)
            {
                this.NumerazioneDocumentoEDI = null;
                return;
            }

            this.NumerazioneDocumentoEDI = numerazione;

            if (assegnaProtocollo)
            {
                switch (this.TipoDocumento)
                {
                    case TipologiaDocumento.VenditaReg:
                    case TipologiaDocumento.VenditaTicket:
                    case TipologiaDocumento.AcquistoReg:
                    case TipologiaDocumento.AcquistoTicket:
                    case TipologiaDocumento.CorrispettiviReg:
                    case TipologiaDocumento.CorrispettiviTicket:
                        this.Protocollo = this.NumerazioneDocumentoEDI.UltimoNumero;
                        break;
                    default:
                        break;
                }
            }

            // The register and ticket cases here do nothing, so those types never receive
            // NumeroDocumento from this method.
            if (assegnaNumeroDocumento && !this.NumerazioneDocumentoEDI.NumerazioneManuale)
            {
                switch (this.TipoDocumento)
                {
                    case TipologiaDocumento.VenditaReg:
                    case TipologiaDocumento.VenditaTicket:
                    case TipologiaDocumento.AcquistoReg:
                    case TipologiaDocumento.AcquistoTicket:
                    case TipologiaDocumento.CorrispettiviReg:
                    case TipologiaDocumento.CorrispettiviTicket:
                        break;
                    default:
                        this.NumeroDocumento = this.NumerazioneDocumentoEDI.NumeroCompleto;
                        break;
                }
            }

            this.NumeroDocumentoProposto = this.NumerazioneDocumentoEDI.NumeroCompleto;

            // Riferimento and Partita are copied only when a proposed number exists. Partita is
            // filled only for accounting documents that are registered, and only when it is still
            // blank or holds the placeholder text.
            if (!String.IsNullOrWhiteSpace(this.NumeroDocumentoProposto))
            {
                this.Riferimento = this.NumerazioneDocumentoEDI.Riferimento;

                if (DocumentoContabile && this.OpzioniDocumento.RegistraDocumento)
                {
                    if (this.Partita == "Da Assegnare" || string.IsNullOrWhiteSpace(this.Partita))
                        this.Partita = this.NumerazioneDocumentoEDI.Partita;
                }
            }
        }
        #endregion

        #region [ SetScadenze ]
        /// <summary>
        /// Links either the opening or the closing due dates, never both. scadenzeEDI is
        /// dereferenced, so it must not be null. Openings win when at least one of them has a
        /// counterparty type other than Nessuna and a non-zero IdAnagrafica; the whole list is then
        /// taken, including entries without a counterparty. Example: openings [IdAnagrafica 0,
        /// Cliente 15] are both linked and the closures are ignored. If no opening qualifies, a
        /// non-empty closure list is linked instead. With neither, both lists are empty and the
        /// type stays at -1.
        /// </summary>
        public virtual void SetScadenze(Scadenziario.Scadenze scadenzeEDI)
        {
            this.TipoScadenzaCollegata = (TipoRata)(-1);

            this.ScadenzeApertura = new List<Scadenziario.RigaScadenza>();
            this.ScadenzeChiusura = new List<Scadenziario.RigaScadenza>();

            if (scadenzeEDI.Aperture != null)
            {
                if (scadenzeEDI.Aperture.Where(a => a.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna && a.IdAnagrafica != 0).Count() != 0)
                {
                    this.ScadenzeApertura = scadenzeEDI.Aperture;
                    this.TipoScadenzaCollegata = TipoRata.Apertura;
                }
            }

            if (this.ScadenzeApertura.Count == 0 && scadenzeEDI.Chiusure != null && scadenzeEDI.Chiusure.Count != 0)
            {
                this.ScadenzeChiusura = scadenzeEDI.Chiusure;
                this.TipoScadenzaCollegata = TipoRata.Chiusura;
            }
        }
        #endregion

        #region [ SetIntrastat ]
        public virtual void SetIntrastat(Intrastat.TestaIntrastat testaIntrastat)
        {
            this.TestaIntrastat = testaIntrastat;
        }

        /// <summary>
        /// This overload keeps only the header part of the Intrastat data.
        /// </summary>
        public virtual void SetIntrastat(Intrastat.DatiIntrastat datiIntrastatEDI)
        {
            this.TestaIntrastat = datiIntrastatEDI.Testa;
        }
        #endregion

        #region [ SetFiscalitaAgevolata ]
        public virtual void SetFiscalitaAgevolata(Common.DatiFiscalitaAgevolata datiFiscalita)
        {
            this.DatiFiscalitaAgevolata = datiFiscalita;
        }

        public virtual void SetClasseAutorizzazione(Tabelle.ClasseAutorizzazione classe)
        {
            ClasseAutorizzazione = classe;
        }
        #endregion

        #region [ SetTotaliperAutorizzazione ]
        /// <summary>
        /// Copies the current VB taxable amount and document total into the Old fields, keeping the
        /// values of the moment it is called.
        /// </summary>
        public virtual void SetTotaliperAutorizzazione()
        {
            OldTotImponibileVB = TotaleImponibileVB;
            OldTotDocumentoVB = TotaleDocumentoVB;
        }
        #endregion

        #region [ SetRigaDocumento ]
        /// <summary>
        /// Fills an operational row from a row result. Both arguments are narrowed with as, so they
        /// must be the operational row and result types. TipoRiga is copied before
        /// base.SetRigaDocumento runs, and everything else after it. The unbilled quantity restarts
        /// at 0, and the net quantity takes the row quantity. Analytic and accrual fields are
        /// copied only when their licence module is enabled. The method ends by recomputing the row
        /// totals, using the VAT rate read from the summary for the row's Iva code.
        /// </summary>
        public override void SetRigaDocumento(Common.RigaDocumentoBase rigaBase, Common.RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            Operativi.RigaDocumentoOperativo riga = rigaBase as RigaDocumentoOperativo;
            Common.RigaDocumentoOperativoResult rigaDocumentoResult = rigaDocumentoBaseResult as Common.RigaDocumentoOperativoResult;

            riga.TipoRiga = rigaDocumentoResult.TipoRiga;

            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);

            riga.QuantitaNonFatturata = 0;
            riga.QuantitaNetta = riga.Quantita;
            riga.Iva = rigaDocumentoResult.Iva;
            riga.NumeroColli = rigaDocumentoResult.NumeroColli;

            // The description is copied in every case except one: a Nota row with no article and a
            // null result description keeps its current text. A Nota row that has an article takes
            // the result description even when it is null.
            if (riga.TipoRiga != TipoRigaDocumento.Nota || (!String.IsNullOrWhiteSpace(riga.Articolo)) || riga.TipoRiga == TipoRigaDocumento.Nota && rigaDocumentoResult.Descrizione != null)
                riga.Descrizione = rigaDocumentoResult.Descrizione;

            riga.ContoContabile = rigaDocumentoResult.ContoContabile;

            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                riga.GeneraRateiRisconti = rigaDocumentoResult.GeneraRateiRisconti;
                // Outside supplier and customer orders, accruals are applied through
                // ImpostaRateiRisconti. When the flag is off, the day count is forced to 0 first.
                // Orders receive only the flag.
                if (TipoDocumento != TipologiaDocumento.OrdineAFornitore && TipoDocumento != TipologiaDocumento.OrdineDaCliente)
                {
                    if (riga.GeneraRateiRisconti)
                    {
                        riga.NrGiorniRateiRisconti = rigaDocumentoResult.NrGiorniRateiRisconti;
                        ImpostaRateiRisconti(riga, riga.GeneraRateiRisconti, riga.NrGiorniRateiRisconti);
                    }
                    else
                    {
                        riga.NrGiorniRateiRisconti = 0;
                        ImpostaRateiRisconti(riga, riga.GeneraRateiRisconti, riga.NrGiorniRateiRisconti);
                    }
                }
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // Analytic data applies only to article, production, production-commitment, note
                // and bill-of-materials rows.
                if (riga.TipoRiga == TipoRigaDocumento.Articolo ||
                    riga.TipoRiga == TipoRigaDocumento.RigaArticoloDaProduzione ||
                    riga.TipoRiga == TipoRigaDocumento.Nota ||
                    riga.TipoRiga == TipoRigaDocumento.RigaArticoloDaImpegnoProduzione ||
                    riga.TipoRiga == TipoRigaDocumento.Distinta)
                {
                    riga.GeneraMovimentoAnaliticoCDC = rigaDocumentoResult.GeneraMovimentoAnaliticoCDC;
                    riga.GeneraMovimentoAnaliticoCom = rigaDocumentoResult.GeneraMovimentoAnaliticoCom;
                    riga.ModelloRiparto = rigaDocumentoResult.ModelloRiparto;

                    riga.Commessa = rigaDocumentoResult.Commessa;
                    riga.Sottocommessa = rigaDocumentoResult.Sottocommessa;

                    riga.CentroDiCosto = rigaDocumentoResult.CentroDiCosto;
                    riga.Sottocentro = rigaDocumentoResult.Sottocentro;

                    riga.ContoAnaliticoCOM = rigaDocumentoResult.ContoAnaliticoCOM;
                    riga.ContoAnaliticoCDC = rigaDocumentoResult.ContoAnaliticoCDC;

                    riga.CausaleAnalitica = ((Common.RigaDocumentoBaseResult)rigaDocumentoResult).CausaleAnalitica;
                    if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto == true)
                    {
                        riga.LineaProdotto = rigaDocumentoResult.LineaProdotto;
                    }

                    // When the result has no analytic reason, the document's commessa reason is
                    // used. Each movement flag then survives only if the document also allows it.
                    // Example: row CDC true and document CDC false gives false.
                    if (String.IsNullOrWhiteSpace(riga.CausaleAnalitica))
                    {
                        riga.CausaleAnalitica = CodCausaleCommessa;
                        riga.GeneraMovimentoAnaliticoCom = riga.GeneraMovimentoAnaliticoCom && GeneraMovimentoCommessa;
                        riga.GeneraMovimentoAnaliticoCDC = riga.GeneraMovimentoAnaliticoCDC && GeneraMovimentoCentroDiCosto;
                    }

                    if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness == true && TipologiaControparte == TipoAnagraficaOperativa.Cliente)
                    {
                        riga.UnitaBusiness = LineaBusinessDaCliente;
                    }

                    // A row without a commessa inherits the document's commessa and sub-commessa.
                    // For suppliers, the business unit then comes from the commessa; for
                    // customers, it was already set from the customer.
                    if (String.IsNullOrWhiteSpace(riga.Commessa))
                    {
                        riga.Commessa = Commessa;
                        riga.Sottocommessa = Sottocommessa;

                        if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness == true && TipologiaControparte == TipoAnagraficaOperativa.Fornitore)
                        {
                            riga.UnitaBusiness = LineaBusinessDaCommessa;
                        }
                    }

                    // Only with DettagliCdc is a blank cost centre replaced by the document's cost
                    // centre and sub-centre.
                    if (DettagliCdc)
                    {
                        riga.CentroDiCosto = rigaDocumentoResult.CentroDiCosto;
                        riga.Sottocentro = rigaDocumentoResult.Sottocentro;
                        if (String.IsNullOrWhiteSpace(riga.CentroDiCosto))
                        {
                            riga.CentroDiCosto = CentroDiCosto;
                            riga.Sottocentro = SottocentroDiCosto;
                        }
                    }
                }
            }

            #region [ ContributiRAEE ]
            riga.IsContributoRAEE = rigaDocumentoResult.IsContributoRAEE;
            riga.SoggettoRAEE = rigaDocumentoResult.SoggettoContributoRAEE;
            #endregion

            // Product prices are applied only when the result carries a valid price set.
            if (rigaDocumentoResult.PrezziProdotto.IsValid)
                SetPrezziArticolo(riga, rigaDocumentoResult.PrezziProdotto);

            riga.PesoNetto = rigaDocumentoResult.PesoNetto;
            riga.PesoLordo = rigaDocumentoResult.PesoLordo;
            riga.Cubaggio = rigaDocumentoResult.Cubaggio;
            riga.NumeroColli = rigaDocumentoResult.NumeroColli;
            riga.RigaChiusa = rigaDocumentoResult.RigaChiusa;
            riga.RigaChiusaManuale = rigaDocumentoResult.RigaChiusaManuale;
            riga.NonStampa = rigaDocumentoResult.NonStampa;

            riga.QuantitaTotale = rigaDocumentoResult.QuantitaTotale;
            riga.QuantitaPagata = rigaDocumentoResult.QuantitaPagata;

            riga.IdPromozione = rigaDocumentoResult.IdPromozione;

            riga.NonGenerareDatiIntrastat = rigaDocumentoResult.NonGenerareDatiIntrastat;

            #region [ Dettaglio o Ubicazione ]
            // Movement details are taken only for rows that manage details, locations or variants.
            // A null list is skipped. Each detail is stamped with the row's document and row ids
            // before it joins the document's detail collection.
            if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
            {
                if (rigaDocumentoResult.DettagliMovimentazione != null)
                {
                    foreach (Common.RigaDettaglioMovimentazioneBase dettaglio in rigaDocumentoResult.DettagliMovimentazione)
                    {
                        dettaglio.IdDocumento = riga.IdDocumento;
                        dettaglio.IdRiga = riga.IdRiga;
                        DettagliMovimentazione.Add(dettaglio);
                    }
                }
            }
            #endregion

            riga.IdRevisioneSemilavorato = rigaDocumentoResult.IdRevisioneSemilavorato;

            riga.CategoriaMerceologica = rigaDocumentoResult.CategoriaMerceologica;


            #region [=====[Presa carico riga documento]=====]

            // The requested and confirmed delivery dates are filled only while still null, so
            // dates already on the row are kept.
            if (DBHelper.IsNullDate(riga.DataPresConsegnaRichiesta))
                riga.DataPresConsegnaRichiesta = rigaDocumentoResult.DataPresConsegnaRichiesta;

            if (DBHelper.IsNullDate(riga.DataPresConsegnaConfermata))
                riga.DataPresConsegnaConfermata = rigaDocumentoResult.DataPresConsegnaConfermata;

            #endregion [=====[Presa carico riga documento]=====]


            riga.AbilitaGestioneQuantitaNonFatturata = rigaDocumentoResult.AbilitaGestioneQuantitaNonFatturata;

            // Totals are computed last, after prices, quantities and the VAT code have been set on
            // the row.
            CalcolaTotaliRiga(riga, CambioDocumentoEDI, Impostazioni.NoScontoSuOmaggio, TipoDocumento, CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), ValoreUnitarioIvato, QuadraImpostaInValuta, DettaglioAgentiEDI, Impostazioni.TipoScontoListino, Impostazioni.ScontoAValoreUnitario);
        }
        #endregion

        #region [ SetRigaProvvigioni ]
        /// <summary>
        /// Empty virtual hook for commission rows; it is not called in this part of the class.
        /// </summary>
        public virtual void SetRigaProvvigioni(Common.RigaDocumentoBase rigaBase, Common.RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
        }
        #endregion

        #region [ SetDettagliMovimentazioneObbligatori ]
        /// <summary>
        /// Invoice, electronic invoice, register sale and ticket purchase always qualify.
        /// Progressive invoice, DDT and register purchase qualify only as accompanying documents.
        /// For these, movement details are mandatory exactly when the document moves stock. Without
        /// stock movement, every automatic lot and serial flag on every row is cleared. Other types
        /// change nothing.
        /// </summary>
        public override void SetDettagliMovimentazioneObbligatori()
        {
            if ((TipoDocumento == TipologiaDocumento.FatturaImmediata ||
                TipoDocumento == TipologiaDocumento.FatturaElettronica ||
                TipoDocumento == TipologiaDocumento.VenditaReg ||
                TipoDocumento == TipologiaDocumento.AcquistoTicket) ||
                ((TipoDocumento == TipologiaDocumento.FatturaProgressivo ||
                TipoDocumento == TipologiaDocumento.FatturaElettronica ||
                TipoDocumento == TipologiaDocumento.DDT ||
                TipoDocumento == TipologiaDocumento.AcquistoReg) &&
                Accompagnatoria == true))
            {
                Impostazioni.DettagliMovimentazioneObbligatori = GeneraMagazzino;

                if (!GeneraMagazzino)
                {
                    foreach (Common.RigaDocumentoBase riga in GetRigheDocumento<Common.RigaDocumentoBase>())
                    {
                        riga.LottiAutomatici = false;
                        riga.LottiCaricoAutomatico = false;
                        riga.LottiScaricoAutomatico = false;
                        riga.MatricoleAutomatiche = false;
                        riga.MatricoleCaricoAutomatico = false;
                        riga.MatricoleScaricoAutomatico = false;
                    }
                }
            }
        }

        /// <summary>
        /// The base creates the detail. The unbilled quantity is copied from the row only when the
        /// row does not manage details, and the cast requires an operational row.
        /// </summary>
        protected override Common.RigaDettaglioMovimentazioneBase GetNuovaRigaDettaglioMovimentazione(Common.RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            Common.RigaDettaglioMovimentazioneBase r = base.GetNuovaRigaDettaglioMovimentazione(riga, numeroDettaglioMovimentazione);

            if (!riga.GestitoDettagli)
                r.QtaNonFatturata = ((RigaDocumentoOperativo)riga).QuantitaNonFatturata;
            // A detail of a serial-managed row is offered for serial assignment (AttribuisciMatricole).
            r.GestioneMatricola = riga.GestitoMatricole ? DitteMagazzinoGestioneMatricole.Si : DitteMagazzinoGestioneMatricole.No;
            return r;
        }

        /// <summary>
        /// After the base step, a lot or serial number set to load automatically gets the
        /// placeholder text. This happens when automatic detail loading is configured, or when an
        /// accompanying document registers stock.
        /// </summary>
        protected override void ApplicaCodiceDaAssegnare(Common.RigaDocumentoBase riga, Pellarex.Common.RigaDettaglioMovimentazioneBase nuovaRigaDettagliMovimentazione)
        {
            base.ApplicaCodiceDaAssegnare(riga, nuovaRigaDettagliMovimentazione);

            if (riga.LottiCaricoAutomatico)
            {
                if (Impostazioni.CaricaDettagliAutomatici || (Accompagnatoria && OpzioniDocumento.RegistraMagazzino))
                {
                    nuovaRigaDettagliMovimentazione.Lotto = "<Da Assegnare>";
                }
            }

            if (riga.MatricoleCaricoAutomatico)
            {
                if (Impostazioni.CaricaDettagliAutomatici || (Accompagnatoria && OpzioniDocumento.RegistraMagazzino))
                {
                    nuovaRigaDettagliMovimentazione.Matricola = "<Da Assegnare>";
                }
            }
        }
        #endregion

        #region [ Altre Inserimenti Righe]

        /// <summary>
        /// Adds the extra rows that follow a filled row and returns the updated row position. Notes
        /// are exploded for article, production, note, production-commitment and service-component
        /// rows. RAEE contributions follow when automatic explosion is on and the row has an
        /// article. Promotions follow unless the row is linked to a bill of materials.
        /// </summary>
        protected virtual int InserisciRigheAggiuntive(Common.RigaDocumentoBase rigaBase, Common.RigaDocumentoCommonResult rigaDocumentoBaseResult, int numeroRigaCorrente)
        {
            Operativi.RigaDocumentoOperativo riga = rigaBase as RigaDocumentoOperativo;
            Common.RigaDocumentoOperativoResult rigaDocumentoResult = rigaDocumentoBaseResult as Common.RigaDocumentoOperativoResult;

            #region [==================== Inserimento Note esplose ====================]
            if (riga.TipoRiga == TipoRigaDocumento.Articolo ||
                riga.TipoRiga == TipoRigaDocumento.RigaArticoloDaProduzione ||
                riga.TipoRiga == TipoRigaDocumento.Nota ||
                riga.TipoRiga == TipoRigaDocumento.RigaArticoloDaImpegnoProduzione ||
                riga.TipoRiga == TipoRigaDocumento.ComponenteAggiuntivoServizio)
            {
                if (rigaDocumentoResult.Note != null)
                    numeroRigaCorrente = InserisciNote(rigaDocumentoResult.Note, rigaDocumentoResult.NonStampareNoteEsplose, numeroRigaCorrente, riga.IdRiga);
            }

            #endregion

            #region [==================== Inserimento RAEE esplose ====================]
            if (ProprietaEDI.EsplosioneAutomaticaRAEE == true && !String.IsNullOrWhiteSpace(riga.Articolo) && rigaDocumentoResult.ContributiRaee != null)
            {
                // The RAEE overload counts from the row's own NumeroRiga, not from
                // numeroRigaCorrente, and its result replaces the counter.
                numeroRigaCorrente = SetRigheContributiRAEE(rigaDocumentoResult.ContributiRaee, riga);
            }
            #endregion

            #region [==================== Inserimento promozioni ====================]
            if (IsRigaCollegataDistintaBase(riga) == false && rigaDocumentoResult.RighePromozioni.Count() > 0)
            {
                // Promotion rows start one position after the current counter.
                numeroRigaCorrente = SetRighePromozioni(rigaDocumentoResult.RighePromozioni, numeroRigaCorrente + 1);
            }
            #endregion

            return numeroRigaCorrente;
        }

        /// <summary>
        /// Fills the row, then inserts its extra rows and moves the caller's counter past them.
        /// </summary>
        public override void SetRigaDocumento(Common.RigaDocumentoBase rigaBase, Common.RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);

            numeroRigaCorrente = InserisciRigheAggiuntive(rigaBase, rigaDocumentoBaseResult, numeroRigaCorrente);
        }

        #endregion

        #region [ EliminaRigheContributiRaee ]
        /// <summary>
        /// Removes every Nota row flagged as a RAEE contribution. ToList takes a copy first, so
        /// removal does not disturb the enumeration. Because each selected row is a Nota, the
        /// closing type check always passes, so promotions linked to these rows are removed as
        /// well.
        /// </summary>
        public void EliminaRigheContributiRaee()
        {
            foreach (RigaDocumentoOperativo righeCancellare in GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(righeDocumento => righeDocumento.TipoRiga == TipoRigaDocumento.Nota && righeDocumento.IsContributoRAEE == true).ToList())
            {
                GetRigheDocumento().Remove(righeCancellare);

                CancellaDettagliMovimentazione(righeCancellare);
                CancellaRigheAgenti(righeCancellare.IdRiga, righeCancellare.NumeroRiga);

                if (righeCancellare.TipoRiga != TipoRigaDocumento.Promozione)
                {
                    EliminaRigheCollegate(righeCancellare.IdRiga, TipoRigaDocumento.Promozione);
                }
            }
        }

        /// <summary>
        /// Scans the rows after the selected one in row order and collects RAEE contribution notes
        /// until the first Article row. Other rows are skipped without stopping the scan. Example:
        /// selected row 3, then 4 RAEE note, 5 plain note, 6 RAEE note, 7 article, 8 RAEE note:
        /// rows 4 and 6 are removed. Collecting first and removing afterwards keeps the collection
        /// unchanged while it is being scanned.
        /// </summary>
        public void EliminaRigheContributiRaee(RigaDocumentoOperativo rigaSelezionata)
        {

            List<RigaDocumentoOperativo> righeCancellare = new List<RigaDocumentoOperativo>();

            foreach (RigaDocumentoOperativo righeDocumento in GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(a => a.NumeroRiga > rigaSelezionata.NumeroRiga).OrderBy(a => a.NumeroRiga))
            {
                if (righeDocumento.TipoRiga == TipoRigaDocumento.Nota && righeDocumento.IsContributoRAEE == true)
                {
                    righeCancellare.Add(righeDocumento);
                }
                else if (righeDocumento.TipoRiga == TipoRigaDocumento.Articolo)
                {
                    break;
                }
            }

            foreach (RigaDocumentoOperativo riga in righeCancellare)
            {
                GetRigheDocumento().Remove(riga);

                CancellaDettagliMovimentazione(riga);
                CancellaRigheAgenti(riga.IdRiga, riga.NumeroRiga);

                if (riga.TipoRiga != TipoRigaDocumento.Promozione)
                {
                    EliminaRigheCollegate(riga.IdRiga, TipoRigaDocumento.Promozione);
                }
            }
        }
        #endregion

        #region [ EliminaRigheServiziTrasporto ]
        public void EliminaRigheServiziTrasporto()
        {
            // Iterates over a copy, so every transport service row can be removed from the live
            // collection.
            foreach (RigaDocumentoServizioTrasporto righeCancellare in RigheServiziTrasporto.ToList())
            {
                RigheServiziTrasporto.Remove(righeCancellare);
            }
        }
        #endregion

        #region [ EliminaRigheCollegate ]
        /// <summary>
        /// Removes the rows of the given type that point to idRiga through RigaCollegata. Each
        /// removed row that is not a promotion then has its own linked promotions removed through a
        /// recursive call. A call for promotions removes them without going further, so the
        /// recursion ends there.
        /// </summary>
        public void EliminaRigheCollegate(int idRiga, TipoRigaDocumento tipoRiga)
        {
            foreach (RigaDocumentoOperativo righeCancellare in GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(a => a.TipoRiga == tipoRiga && a.RigaCollegata == idRiga).ToList())
            {
                GetRigheDocumento().Remove(righeCancellare);

                CancellaDettagliMovimentazione(righeCancellare);
                CancellaRigheAgenti(righeCancellare.IdRiga, righeCancellare.NumeroRiga);

                if (righeCancellare.TipoRiga != TipoRigaDocumento.Promozione)
                {
                    EliminaRigheCollegate(righeCancellare.IdRiga, TipoRigaDocumento.Promozione);
                }
            }
        }
        #endregion

        #region [ DeleteRighe / AddRiga / TotaleRighe ]
        /// <summary>
        /// Removes the given rows with their movement details and agent rows, as
        /// EliminaRigheCollegate does; with eliminaRigheCollegate the promotion rows linked to a
        /// removed non-promotion row go too.
        /// </summary>
        public void DeleteRighe(IEnumerable<RigaDocumentoOperativo> righe, bool eliminaRigheCollegate)
        {
            // The input is copied first, so righe may be a query over the document's own rows.
            foreach (RigaDocumentoOperativo righeCancellare in righe.ToList())
            {
                GetRigheDocumento().Remove(righeCancellare);

                CancellaDettagliMovimentazione(righeCancellare);
                CancellaRigheAgenti(righeCancellare.IdRiga, righeCancellare.NumeroRiga);

                if (eliminaRigheCollegate && righeCancellare.TipoRiga != TipoRigaDocumento.Promozione)
                {
                    EliminaRigheCollegate(righeCancellare.IdRiga, TipoRigaDocumento.Promozione);
                }
            }
        }

        /// <summary>
        /// Inserts the row at the given row position (as RigheDocumentoExt.Add takes it) and returns
        /// the position for the next row.
        /// </summary>
        public decimal AddRiga(RigaDocumentoOperativo riga, decimal numeroRiga)
        {
            // The decimal position is truncated for the insert, but the return value keeps the
            // fraction: 3.7 inserts at 3 and returns 4.7.
            Common.RigheDocumentoExt.Add(GetRigheDocumento<Common.RigaDocumentoBase>(), riga, (int)numeroRiga);
            return numeroRiga + 1;
        }

        /// <summary>
        /// Number of rows of the document.
        /// </summary>
        public int TotaleRighe
        {
            get { return GetRigheDocumento().Count; }
        }
        #endregion

        #region [ CancellaRigheAgenti]
        /// <summary>
        /// Empty virtual hook. Every deletion method above calls it once for each removed row.
        /// </summary>
        public virtual void CancellaRigheAgenti(int idRiga, int numeroRiga)
        {
        }
        #endregion

        #region [ SetRighePromozioni]
        /// <summary>
        /// Creates one row per promotion result, adds it at the current position, and fills it with
        /// the two-argument SetRigaDocumento, so promotions get no extra rows of their own. The row
        /// is added before it is filled. Example: starting at 5 with two promotions, rows go to 5
        /// and 6 and the method returns 7. An empty list returns the input unchanged.
        /// </summary>
        public int SetRighePromozioni(List<Common.RigaDocumentoOperativoResult> promozioni, int numeroRiga)
        {
            RigaDocumentoOperativo riga = null;

            foreach (Common.RigaDocumentoOperativoResult rigaPromozione in promozioni)
            {
                riga = ((IObservableSlave1N)GetRigheDocumento()).CreateRow() as RigaDocumentoOperativo;

                ((IObservableSlave1N)GetRigheDocumento()).Add(riga, numeroRiga);

                SetRigaDocumento(riga, rigaPromozione);

                numeroRiga++;
            }

            return numeroRiga;
        }
        #endregion

        #region [ Metodi di servizio ]
        public bool IsRigaCollegataDistintaBase(RigaDocumentoOperativo riga)
        {
            // True when some bill-of-materials row has an IdRiga equal to this row's
            // RigaCollegata.
            return GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.IsDistintaBase && a.IdRiga == riga.RigaCollegata).ToList().Count() > 0;
        }
        #endregion

        #region [ SetRigheContributiRAEE ]
        /// <summary>
        /// Inserts the contribution rows for every RAEE-subject row, placing each contribution
        /// whose parent code equals the row's article right after that row. A null list returns 0.
        /// With no subject rows, the method returns 1.
        /// </summary>
        public int SetRigheContributiRAEE(List<Common.RigaDocumentoOperativoResult> contributi)
        {


            if (contributi == null)
            {
                return 0;
            }
            var TempRigheDoc = Enumerable.Empty<RigaDocumentoOperativo>();
            var TempRigheDocRAEE = Enumerable.Empty<RigaDocumentoOperativo>();


            int i = 1;
            RigaDocumentoOperativo riga = null;

            TempRigheDoc = GetRigheDocumento<RigaDocumentoOperativo>();
            TempRigheDocRAEE = TempRigheDoc.Where(rigaDocumento => rigaDocumento.SoggettoRAEE == true);
            // Where is deferred, so Count() and ToList() run the filter again on every pass.
            for (int j = 0; j < TempRigheDocRAEE.Count(); j++ )
            {
                RigaDocumentoOperativo rigaRaee = TempRigheDocRAEE.ToList()[j];
          
                // Positions restart from each subject row. Example: a subject row at 4 with two
                // matching contributions gets them at 5 and 6, and the counter leaves the pass at
                // 7.
                i = rigaRaee.NumeroRiga;
               foreach (Pellarex.Common.RigaDocumentoOperativoResult rigaContributo in contributi)
                {
                    if (rigaRaee.Articolo == rigaContributo.CodicePadreRaee)
                    {
                        i++;
                        riga = ((IObservableSlave1N)GetRigheDocumento()).CreateRow() as RigaDocumentoOperativo;

                        ((IObservableSlave1N)GetRigheDocumento()).Add(riga, i);
                        

                        SetRigaDocumento(riga, rigaContributo);

                        // The row is filled and totalled with the result's discounts, then the
                        // discounts are zeroed and the totals computed again, so contribution rows
                        // carry no discount.
                        if (riga.IsContributoRAEE)
                        {
                            riga.Sconto1 = 0;
                            riga.Sconto2 = 0;
                            riga.Sconto3 = 0;
                            riga.Sconto4 = 0;
                            riga.ImportoSconto = 0;
                            CalcolaTotaliRiga(riga, CambioDocumentoEDI, Impostazioni.NoScontoSuOmaggio, TipoDocumento, CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), ValoreUnitarioIvato, QuadraImpostaInValuta, DettaglioAgentiEDI, Impostazioni.TipoScontoListino, Impostazioni.ScontoAValoreUnitario);
                        }
                    }
                } // foreach
                i++;
            }
            return i;
        }

        /// <summary>
        /// Same insertion for one selected row only: the matching contributions go to NumeroRiga+1
        /// onward, and the next free position is returned. Example: a row at 4 with two matches
        /// fills 5 and 6 and returns 7. A null list returns 0.
        /// </summary>
        public int SetRigheContributiRAEE(List<Common.RigaDocumentoOperativoResult> contributi, RigaDocumentoOperativo rigaSelezionata)
        {
            if (contributi == null)
            {
                return 0;
            }

            RigaDocumentoOperativo riga = null;
            List<Common.RigaDocumentoOperativoResult> contTemp = new List<Common.RigaDocumentoOperativoResult>();
            int i = 0;

            IEnumerable<RigaDocumentoOperativo> righeDoc = GetRigheDocumento<RigaDocumentoOperativo>();

            int nRiga;
            nRiga = rigaSelezionata.NumeroRiga;

            nRiga++;

            foreach (Common.RigaDocumentoOperativoResult rigaContributo in contributi)
            {
                // The index i runs in step with the foreach, so contributi[i] is the current
                // element.
                if (contributi[i].CodicePadreRaee == rigaSelezionata.Articolo)
                {
                    contTemp.Add(contributi[i]);
                }
                i++;
            }
            foreach (Common.RigaDocumentoOperativoResult contributo in contTemp)
            {
                riga = ((IObservableSlave1N)GetRigheDocumento()).CreateRow() as RigaDocumentoOperativo;

                ((IObservableSlave1N)GetRigheDocumento()).Add(riga, nRiga);

                SetRigaDocumento(riga, contributo);

                if (riga.IsContributoRAEE)
                {
                    riga.Sconto1 = 0;
                    riga.Sconto2 = 0;
                    riga.Sconto3 = 0;
                    riga.Sconto4 = 0;
                    riga.ImportoSconto = 0;
                    CalcolaTotaliRiga(riga, CambioDocumentoEDI, Impostazioni.NoScontoSuOmaggio, TipoDocumento, CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), ValoreUnitarioIvato, QuadraImpostaInValuta, DettaglioAgentiEDI, Impostazioni.TipoScontoListino, Impostazioni.ScontoAValoreUnitario);
                }


                nRiga++;

            }

            return nRiga;
        }

        #endregion

        #endregion

    }

}
