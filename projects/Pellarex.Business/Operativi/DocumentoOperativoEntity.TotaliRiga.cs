/*
 * Computes the amounts of each row of an operational document and builds default parameters for
 * its analytic (job and cost-centre) movements and its accruals. CalcolaTotaliRiga resets a row,
 * then fills in the discount, CONAI contribution, taxable amount, tax and net unit value, in that
 * order. Each step reads row fields written by the step before it, and amounts move between
 * document currency and base currency through the Cambio passed in. The analytic helpers turn rows
 * and document expense totals into ParametriDefaultRigaPerCom entries and share
 * GetSezioneBilancio. SetDatiDefaultAnalitica and SetCausaleAnalitica fill in default job and
 * cost-centre codes from Impostazioni. Where VBScriptWrapper is set, several steps pass the row to
 * it after writing their results.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Entity;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Tabelle;
using Pellarex.Intrastat;
using Pellarex.Agenti;
using System.Data;
using Pellarex.Analitica;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : Common.DocumentoCommonEntity
    {
        /// <summary>
        /// Costruisci un parametro di default per ogni riga.
        /// </summary>
        /// <param name="righeDocumentoOperativo">Le righe operative</param>
        /// <returns>L'elenco dei parametri</returns>
        protected 
            virtual List<ParametriDefaultRigaPerCom> CreateDefaultRighePerCom(IEnumerable<RigaDocumentoOperativo> righeDocumentoOperativo)
        {
            // On a modified document that already has a job movement, only rows referenced by a
            // LinkIdRiga of that movement are kept. New rows are left out of the default
            // parameters.
            if (EntityState == CardEntityState.Modified && mMovimentoAnaliticoCom != null)
            {
                // The filter is deferred and is evaluated by the Select/ToList below, so
                // mMovimentoAnaliticoCom must stay unchanged until then.
                righeDocumentoOperativo = righeDocumentoOperativo.Where(r => mMovimentoAnaliticoCom.Righe.Any(t => t.LinkIdRiga == r.IdRiga));
            }
            return righeDocumentoOperativo.Select(r =>
                {
                    // Both codes stay null unless the matching company option is on. This lets the
                    // analytic side tell "not managed" apart from a blank code.
                    String codLineaBusiness = null;
                    String codLineaProdotto = null;
                    if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness)
                    {
                        // On customer documents the business unit comes from the document's
                        // customer-derived value, and every row gets the same one. Otherwise each
                        // row uses its own UnitaBusiness.
                        if (TipologiaControparte == TipoAnagraficaOperativa.Cliente)
                        {
                            codLineaBusiness = LineaBusinessDaCliente;
                        }
                        else
                        {
                            codLineaBusiness = r.UnitaBusiness;
                        }
                    }
                    if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto)
                    {
                        codLineaProdotto = r.LineaProdotto;
                    }
                    // Cost rows become purchase or sales expenses depending on the document
                    // family, discount rows become Sconto, and every other row type is an
                    // Articolo.
                    TipoArticolo tipoArticolo = TipoArticolo.Articolo;
                    if (r.TipoRiga == TipoRigaDocumento.Costo)
                    {
                        if (TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                        {
                            tipoArticolo = TipoArticolo.SpesaAcquisto;
                        }
                        else
                        {
                            tipoArticolo = TipoArticolo.SpesaVendita;
                        }
                    }
                    else if (r.TipoRiga == TipoRigaDocumento.Sconto)
                    {
                        tipoArticolo = TipoArticolo.Sconto;
                    }
                    else
                    {
                        tipoArticolo = TipoArticolo.Articolo;
                    }
                    // Importo is net row amount plus both non-deductible parts minus CONAI, all in
                    // base currency. For example, net 100, non-deductible VAT 22, non-deductible
                    // cost 0 and CONAI 3 give 119.
                    return new ParametriDefaultRigaPerCom
                                {
                                    IdMovCommessa = -1,
                                    IdRiga = r.IdRiga,
                                    NrRiga = r.NumeroRiga,
                                    CodConto = r.ContoContabile,
                                    Importo = r.ImportoNettoRigaVB + r.IndetraibileVB + r.IndetraibileCostoVB - r.ImportoConaiVB,
                                    Indetraibile = r.IndetraibileVB,
                                    LineaProdotto = codLineaProdotto,
                                    UnitaBusiness = codLineaBusiness,
                                    Codarticolo = r.Articolo,
                                    TipoArticolo = tipoArticolo,
                                    UnitaMisura = r.UnitaMisura,
                                    ValoreUnitario = r.ValoreUnitario,
                                    Quantita = r.Quantita,
                                    CategoriaMerceologica = r.CategoriaMerceologica,
                                    Commessa = r.Commessa,
                                    Sottocommessa = r.Sottocommessa,
                                    SezioneBilancio = GetSezioneBilancio(),
                                    DataCompetenza = GetDataCompetenza(r.DataPresConsegnaConfermata, r.DataPresConsegnaRichiesta),
                                    CodContoAnalitico = r.ContoAnaliticoCOM,
                                    CodCausaleAnalitica = r.CausaleAnalitica
                                };
                }).ToList();
        }

        /// <summary>
        /// Builds one job-movement default for each document-level expense type whose company
        /// option asks for a movement and whose taxable amount is non-zero.
        /// </summary>
        private
            List<ParametriDefaultRigaPerCom> CreateDefaultRigheSpesePerCom()
        {
            var result = new List<ParametriDefaultRigaPerCom>();
            // Every value of TipoSpesaAnalitica is visited. A value with no case below keeps
            // generaMovimentoSpesa false and adds nothing.
            foreach (TipoSpesaAnalitica tipoSpesa in System.Enum.GetValues(typeof(TipoSpesaAnalitica)))
            {
                Boolean generaMovimentoSpesa = false;
                String codConto = null;
                decimal importoSpesa = 0;
                int idRigaSpesa = 0;
                switch (tipoSpesa)
                {
                    case Enum.TipoSpesaAnalitica.SpeseVarie:
                        generaMovimentoSpesa = Impostazioni.SpeseVarieGeneraMovAnaCom;
                        codConto = Impostazioni.ContoSpeseVarie;
                        importoSpesa = CastellettoIvaEDI.ImponibileSpeseVarieVB;
                        // The row id is the numeric value of the expense type, so expense entries
                        // get ids from the enum and not from document rows.
                        idRigaSpesa = (int)tipoSpesa;
                        break;

                    case Enum.TipoSpesaAnalitica.SpeseAccessorie:
                        generaMovimentoSpesa = Impostazioni.SpeseAccessorieGeneraMovAnaCom;
                        codConto = Impostazioni.ContoSpeseAccessorie;
                        importoSpesa = CastellettoIvaEDI.ImponibileSpeseAccessorieVB;
                        idRigaSpesa = (int)tipoSpesa;
                        break;

                    case Enum.TipoSpesaAnalitica.SpeseImballo:
                        generaMovimentoSpesa = Impostazioni.SpeseImballoGeneraMovAnaCom;
                        codConto = Impostazioni.ContoSpeseImballo;
                        importoSpesa = CastellettoIvaEDI.ImponibileSpeseImballoVB;
                        idRigaSpesa = (int)tipoSpesa;
                        break;

                    case Enum.TipoSpesaAnalitica.SpeseSpedizione:
                        generaMovimentoSpesa = Impostazioni.SpeseSpedizioneGeneraMovAnaCom;
                        codConto = Impostazioni.ContoSpeseSpedizione;
                        importoSpesa = CastellettoIvaEDI.ImponibileSpeseSpedizioneVB;
                        idRigaSpesa = (int)tipoSpesa;
                        break;

                    case Enum.TipoSpesaAnalitica.SpeseIncasso:
                        generaMovimentoSpesa = Impostazioni.SpeseIncassoGeneraMovAnaCom;
                        codConto = Impostazioni.ContoSpeseIncasso;
                        importoSpesa = CastellettoIvaEDI.ImponibileSpeseIncassoVB;
                        idRigaSpesa = (int)tipoSpesa;
                        break;

                    case Enum.TipoSpesaAnalitica.SpeseBolli:
                        generaMovimentoSpesa = Impostazioni.SpeseBolliGeneraMovAnaCom;
                        codConto = Impostazioni.ContoSpeseBolli;
                        importoSpesa = CastellettoIvaEDI.ImponibileSpeseBolliVB;
                        idRigaSpesa = (int)tipoSpesa;
                        break;
                }
                // A zero amount is skipped even when the option is on. Negative amounts are still
                // added.
                if (generaMovimentoSpesa && importoSpesa != 0m)
                {
                    // Expense entries take job, sub-job, causale and competence date from the
                    // document header, because they have no row of their own.
                    result.Add(new ParametriDefaultRigaPerCom
                                {
                                    IdMovCommessa = -1,
                                    IdRiga = idRigaSpesa,
                                    CodConto = codConto,
                                    Importo = importoSpesa,
                                    Commessa = Commessa,
                                    Sottocommessa = Sottocommessa,
                                    CodCausaleAnalitica = CodCausaleCommessa,
                                    SezioneBilancio = GetSezioneBilancio(),
                                    DataCompetenza = DataCompetenza
                                });
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the document type to the balance-sheet section used by both default builders. Any
        /// type not listed falls back to Nessuno.
        /// </summary>
        private SezioneBilancio GetSezioneBilancio()
        {
            switch (TipoDocumento)
            {
                case TipologiaDocumento.DDT:
                case TipologiaDocumento.DDTreso:
                case TipologiaDocumento.BollaLavorazione:
                case TipologiaDocumento.FatturaImmediata:
                case TipologiaDocumento.FatturaAccompagnatoria:
                case TipologiaDocumento.NotaDiDebito:
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.FatturaTelematica:
                case TipologiaDocumento.TSF:
                case TipologiaDocumento.ScontriniTotalizzatore:
                    return SezioneBilancio.Ricavi;
                case TipologiaDocumento.BollaCarico:
                case TipologiaDocumento.FatturaDifferita:
                case TipologiaDocumento.NotaDiCredito:
                case TipologiaDocumento.NotaDiCreditoAccompagnatoria:
                case TipologiaDocumento.Scontrini:
                case TipologiaDocumento.Corrispettivo:
                case TipologiaDocumento.Autofattura:
                case TipologiaDocumento.FatturaIntegrativa:
                    return SezioneBilancio.Costi;
                default:
                    return SezioneBilancio.Nessuno;
            }
        }

        /// <summary>
        /// Risorsa di inva delle modifiche 
        /// </summary>
        [DataMember]
        public string RestSource
        {
            // Reads and writes mRestSource, the same field that SetRestSource writes.
            get
            {
                return mRestSource;
            }
            set
            {
                mRestSource = value;
            }
        }
        /// <summary>
        /// Sets the same backing field as the RestSource setter.
        /// </summary>
        public void SetRestSource(String service)
        {
            mRestSource = service;
        }
        /// <summary>
        /// Applies an analytic causale to the document header. It copies the movement flags and the
        /// split type, then fills in or clears job and cost-centre codes from company defaults.
        /// </summary>
        public virtual void SetCausaleAnalitica(CausaleMovimentoAnalitico causaleAnalitica, Boolean applicaDefault)
        {
            GeneraMovimentoCentroDiCosto = causaleAnalitica.GeneraMovimentoCentroDiCosto;
            GeneraMovimentoCommessa = causaleAnalitica.GeneraMovimentoCommessa;
            // A causale with a blank code does not pass on its TipoRipartizione. The split type is
            // set to (TipoRipartoAnalitico)(-1) instead.
            if (String.IsNullOrWhiteSpace(causaleAnalitica.CodCausale))
            {
                TipoRipartoCausaleAnalitica = (TipoRipartoAnalitico)(-1);
            }
            else
            {
                TipoRipartoCausaleAnalitica = causaleAnalitica.TipoRipartizione;
            }
            // All the default handling below runs only when the document already has a job causale
            // code. Without one, only the flags and the split type above change.
            if (!String.IsNullOrWhiteSpace(CodCausaleCommessa))
            {
                if (GeneraMovimentoCommessa)
                {
                    // Defaults are applied only when the caller asks for them, so re-applying a
                    // causale with applicaDefault false keeps the codes the user typed.
                    if (applicaDefault)
                    {
                        // Default job codes apply when the company setting covers both sides, or
                        // when it matches the split type (Costi with Costo, Ricavi with Ricavo).
                        // Otherwise job and sub-job are cleared.
                        if (Impostazioni.TipoRipartoCommessa == TipoRipartoCdcCom.Entrambi ||
                        (Impostazioni.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo) ||
                        (Impostazioni.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo))
                        {
                            Commessa = Impostazioni.ParametriAziendaAnaliticaEDI.CodCommessaDefault;
                            Sottocommessa = Impostazioni.ParametriAziendaAnaliticaEDI.CodSottoCommessaDefault;
                        }
                        else
                        {
                            Commessa = String.Empty;
                            Sottocommessa = String.Empty;
                        }
                    }
                }
                else
                {
                    // When no job movement is generated, a blank or null job becomes an empty
                    // string and its sub-job is cleared with it. A job that is filled in is kept.
                    if (String.IsNullOrWhiteSpace(Commessa))
                    {
                        Commessa = String.Empty;
                        Sottocommessa = String.Empty;
                    }
                }
                if (!GeneraMovimentoCentroDiCosto)
                {
                    // Same normalisation for the cost centre when no cost-centre movement is
                    // generated. Null or blank becomes empty, together with the sub-centre.
                    if (String.IsNullOrWhiteSpace(CentroDiCosto))
                    {
                        CentroDiCosto = String.Empty;
                        SottocentroDiCosto = String.Empty;
                    }
                }
                else
                {
                    // Cost-centre defaults need both the DettagliCdc flag and applicaDefault. The
                    // rule is the same as for jobs, but it uses the TipoRipartoCDC setting.
                    if (DettagliCdc && applicaDefault)
                    {
                        if (Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Entrambi ||
                            (Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Costi && TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo) ||
                            (Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Ricavi && TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo))
                        {
                            CentroDiCosto = Impostazioni.ParametriAziendaAnaliticaEDI.CodCDCDefault;
                            SottocentroDiCosto = Impostazioni.ParametriAziendaAnaliticaEDI.CodSottoCdc;
                        }
                        else
                        {
                            CentroDiCosto = String.Empty;
                            SottocentroDiCosto = String.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills in analytic defaults only for a newly added document. Documents that are being
        /// modified or loaded keep their values.
        /// </summary>
        public virtual void SetDatiDefaultAnalitica()
        {
            if (EntityState == CardEntityState.Added)
            {
                // Cost centre, sub-centre and the details flag are copied only when cost-centre
                // details are switched on.
                if (Impostazioni.AttivaDettagliAnaliticaCdC)
                {
                    CentroDiCosto = Impostazioni.CentroDiCosto;
                    SottocentroDiCosto = Impostazioni.SottocentroDiCosto;
                    DettagliCdc = Impostazioni.AttivaDettagliAnaliticaCdC;
                }
                // A job causale already set on the document is not replaced by the company
                // default.
                if (String.IsNullOrWhiteSpace(CodCausaleCommessa))
                {
                    CodCausaleCommessa = Impostazioni.ParametriAziendaAnaliticaEDI.CodCausaleComDefault;
                }
                // Only supplier documents take the company's business-line-from-job setting.
                if (EntityState == CardEntityState.Added && TipologiaControparte == TipoAnagraficaOperativa.Fornitore)
                {
                    LineaBusinessDaCommessa = Impostazioni.ParametriAziendaAnaliticaEDI.LineaBusinessDaCommessa;
                }
            }
        }

        /// <summary>
        /// Calcola totali per la riga di documento
        /// </summary>
        /// <param name="riga">Riga da calcolare</param>
        public virtual void CalcolaTotaliRiga(RigaDocumentoOperativo riga)
        {
            // Takes every parameter from the current document, using the VAT rate of the row's VAT
            // code from the VAT summary, and runs the full calculation.
            CalcolaTotaliRiga(
                riga,
                CambioDocumentoEDI,
                Impostazioni.NoScontoSuOmaggio,
                TipoDocumento,
                CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva),
                ValoreUnitarioIvato,
                QuadraImpostaInValuta,
                DettaglioAgentiEDI,
                Impostazioni.TipoScontoListino,
                Impostazioni.ScontoAValoreUnitario);
        }


        /// <summary>
        /// Calcola totali per la riga di documento
        /// </summary>
        /// <param name="riga">Riga da calcolare</param>
        /// <param name="quadraImpostaInValuta">Indica se quadrare l'imposta del documento in valuta o in VB</param>
        public virtual void CalcolaTotaliRiga(RigaDocumentoOperativo riga,
            Cambio cambioDocumentoEDI,
            Boolean noScontoSuOmaggio,
            TipologiaDocumento tipoDocumento,
            AliquotaIva aliquotaIva,
            Boolean valoreUnitarioIvato,
            Boolean quadraImpostaInValuta,
            List<RigaDettaglioAgenti> dettaglioAgenti,
            TipoScontoListino tipoSconto,
            Boolean scontoAValoreUnitario
            )
        {
            // The reset passes calcolaSconti true, so the percentage discounts on the row are kept
            // and only the computed discount amount is cleared before it is recomputed.
            AzzeraImportiRiga(riga, true);
            riga.ImportoSconto = CalcolaScontoRiga(
                riga,
                cambioDocumentoEDI,
                true,
                noScontoSuOmaggio,
                dettaglioAgenti,
                tipoSconto,
                scontoAValoreUnitario
                );
            // CONAI runs after the discount and before the taxable amount, because
            // CalcolaImponbile adds ImportoConai.
            CalcolaConai(riga, cambioDocumentoEDI, tipoDocumento);
            // Writes Imponibile and ImponibileVB. CalcolaImposta reads both and may overwrite them
            // when prices include VAT.
            CalcolaImponbile(riga, cambioDocumentoEDI);
            CalcolaImposta(riga, cambioDocumentoEDI, valoreUnitarioIvato, quadraImpostaInValuta, aliquotaIva);
            // Computed last. It recomputes the taxable amount from quantity, price, discount and
            // CONAI, and not from the Imponibile that CalcolaImposta may have changed.
            CalcolaValoreUnitarioNetto(riga, cambioDocumentoEDI, true, noScontoSuOmaggio, dettaglioAgenti, tipoSconto, scontoAValoreUnitario);
        }
        /// <summary>
        /// Calcola importo sconto di riga
        /// </summary>
        /// <param name="riga">Riga da calcolare</param>
        /// <returns>Importo sconto di riga</returns>
        protected virtual decimal CalcolaScontoRiga(
            RigaDocumentoOperativo riga,
            Cambio cambioDocumentoEDI,
            Boolean calcolaSconti,
            Boolean noScontoSuOmaggio,
            List<RigaDettaglioAgenti> dettaglioAgenti,
            TipoScontoListino tipoSconto,
            Boolean scontoAValoreUnitario
            )
        {
            // Same as the eight-argument overload, with the result rounded to the document
            // currency.
            return CalcolaScontoRiga(riga, cambioDocumentoEDI, calcolaSconti, noScontoSuOmaggio, dettaglioAgenti, tipoSconto, scontoAValoreUnitario, true);
        }

        /// <summary>
        /// Public entry point that uses the document's own exchange, settings and agent details,
        /// with the result rounded.
        /// </summary>
        public virtual decimal CalcolaScontoRiga(RigaDocumentoOperativo riga, Boolean calcolaSconti)
        {
            return CalcolaScontoRiga(
                riga,
                CambioDocumentoEDI,
                calcolaSconti,
                Impostazioni.NoScontoSuOmaggio,
                DettaglioAgentiEDI,
                Impostazioni.TipoScontoListino,
                Impostazioni.ScontoAValoreUnitario,
                true);
        }

        /// <summary>
        /// Returns the row discount with the sign of the row's gross value (net quantity times unit
        /// value). It is zero when calcolaSconti is false, or when the row is a gift and gifts are
        /// set to get no discount.
        /// </summary>
        protected virtual decimal CalcolaScontoRiga(
            RigaDocumentoOperativo riga,
            Cambio cambioDocumentoEDI,
            Boolean calcolaSconti,
            Boolean noScontoSuOmaggio,
            List<RigaDettaglioAgenti> dettaglioAgenti,
            TipoScontoListino tipoSconto,
            Boolean scontoAValoreUnitario,
            Boolean arrotonda)
        {
            decimal result = 0m;
            // When scontoAValoreUnitario is true the value discount is per unit and is multiplied
            // by the net quantity. Otherwise it is applied once to the whole row.
            decimal quantita = scontoAValoreUnitario ? riga.QuantitaNetta : 1m;
            if (calcolaSconti)
            {
                if (riga.TipoRiga != TipoRigaDocumento.Omaggio
                    || (riga.TipoRiga == TipoRigaDocumento.Omaggio && !noScontoSuOmaggio))
                {
                    decimal valoreLordo = riga.QuantitaNetta * riga.ValoreUnitario;

                    decimal importoSconto1 = 0;
                    decimal importoSconto2 = 0;
                    decimal importoSconto3 = 0;
                    decimal importoSconto4 = 0;

                    // Cumulato applies the cascading percentages to the gross value and then adds
                    // the value discount. Example: gross 100 (10 x 10), Sconto1 10, Sconto2 5,
                    // value discount 2 per unit gives 10 + 4.5 + 20 = 34.5.
                    if (tipoSconto == TipoScontoListino.Cumulato)
                    {
                        // A negative gross value, such as a return, is worked on its absolute
                        // value and the result is negated at the end. A gross of -100 with the
                        // same discounts gives -34.5.
                        if (valoreLordo >= 0)
                        {
                            importoSconto1 = valoreLordo * riga.Sconto1 / 100;
                            importoSconto2 = (valoreLordo - importoSconto1) * riga.Sconto2 / 100;
                            importoSconto3 = (valoreLordo - importoSconto1 - importoSconto2) * riga.Sconto3 / 100;
                            importoSconto4 = (valoreLordo - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4 / 100;
                            result = quantita * riga.ScontoAValore + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4;
                        }
                        else
                        {
                            valoreLordo *= -1;
                            importoSconto1 = valoreLordo * riga.Sconto1 / 100;
                            importoSconto2 = (valoreLordo - importoSconto1) * riga.Sconto2 / 100;
                            importoSconto3 = (valoreLordo - importoSconto1 - importoSconto2) * riga.Sconto3 / 100;
                            importoSconto4 = (valoreLordo - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4 / 100;
                            result = quantita * riga.ScontoAValore + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4;
                            result = -result;
                        }
                    }
                    else
                    {
                        // Otherwise the value discount comes off first and the percentages cascade
                        // on what is left. With the same figures: 20, then (100-20) x 10% = 8,
                        // then (100-20-8) x 5% = 3.6, total 31.6.
                        if (valoreLordo >= 0)
                        {
                            importoSconto1 = (valoreLordo - quantita * riga.ScontoAValore) * riga.Sconto1 / 100;
                            importoSconto2 = (valoreLordo - quantita * riga.ScontoAValore - importoSconto1) * riga.Sconto2 / 100;
                            importoSconto3 = (valoreLordo - quantita * riga.ScontoAValore - importoSconto1 - importoSconto2) * riga.Sconto3 / 100;
                            importoSconto4 = (valoreLordo - quantita * riga.ScontoAValore - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4 / 100;
                            result = quantita * riga.ScontoAValore + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4;
                        }
                        else
                        {
                            valoreLordo *= -1;
                            importoSconto1 = (valoreLordo - quantita * riga.ScontoAValore) * riga.Sconto1 / 100;
                            importoSconto2 = (valoreLordo - quantita * riga.ScontoAValore - importoSconto1) * riga.Sconto2 / 100;
                            importoSconto3 = (valoreLordo - quantita * riga.ScontoAValore - importoSconto1 - importoSconto2) * riga.Sconto3 / 100;
                            importoSconto4 = (valoreLordo - quantita * riga.ScontoAValore - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4 / 100;
                            result = quantita * riga.ScontoAValore + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4;
                            result = -result;
                        }
                    }

                    // The private CalcolaImponbile passes false here, so the net unit value is
                    // worked from an unrounded discount.
                    if (arrotonda)
                    {
                        // Rounding uses the document currency, not the base currency.
                        result = cambioDocumentoEDI.ValutaDocumento.Arrotonda(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Clears the computed amounts in both currencies and the CONAI values before a
        /// recalculation. calcolaSconti decides whether the discount amount is cleared or the
        /// discount inputs are cleared.
        /// </summary>
        protected virtual void AzzeraImportiRiga(RigaDocumentoOperativo riga, Boolean calcolaSconti)
        {
            riga.Imponibile = 0m;
            riga.Imposta = 0m;
            riga.Totale = 0m;
            riga.ImponibileVB = 0m;
            riga.ImpostaVB = 0m;
            riga.TotaleVB = 0m;
            if (calcolaSconti)
            {
                riga.ImportoSconto = 0m;
            }
            else
            {
                // Se non devo calcolare gli sconti e vado a forzare l'azzeramento dei campi percentuali per favorire poi il calcolo all'interno del documento
                riga.Sconto1 = 0m;
                riga.Sconto3 = 0m;
                riga.Sconto2 = 0m;
                riga.Sconto4 = 0m;
                riga.ScontoAValore = 0m;
            }
            riga.ImportoConai = 0m;
            riga.ImportoConaiVB = 0m;
            // CONAI quantity is reset as well, so a document type that skips the CONAI calculation
            // ends up with zero CONAI.
            riga.QuantitaConai = 0;
        }

        /// <summary>
        /// Divides the current Imponibile by the gross Quantita, and the result is rounded as a
        /// unit value. With zero quantity the whole taxable amount is stored, which avoids dividing
        /// by zero.
        /// </summary>
        protected virtual void CalcolaValoreUnitarioNetto(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI)
        {
            if (riga.Quantita == 0) riga.ValoreUnitarioNetto = riga.Imponibile;
            else riga.ValoreUnitarioNetto = cambioDocumentoEDI.ValutaDocumento.ArrotondaValoreUnitario(riga.Imponibile / riga.Quantita);
            // The script hook, when set, gets the row after the net unit value has been written.
            VBScriptWrapper?.Invoke("CalcolaValoreUnitarioNetto", this, riga, cambioDocumentoEDI);
        }

        /// <summary>
        /// Divides a freshly computed taxable amount by the net quantity. When the net quantity is
        /// zero it falls back to riga.Imponibile. Unlike the two-argument overload, no script hook
        /// is called here.
        /// </summary>
        protected virtual void CalcolaValoreUnitarioNetto(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, Boolean calcolaSconti, Boolean noScontoSuOmaggio, List<RigaDettaglioAgenti> dettaglioAgenti, TipoScontoListino tipoSconto, Boolean scontoAValoreUnitario)
        {
            if (riga.QuantitaNetta == 0) riga.ValoreUnitarioNetto = riga.Imponibile;
            else riga.ValoreUnitarioNetto = cambioDocumentoEDI.ValutaDocumento.ArrotondaValoreUnitario(CalcolaImponbile(riga, cambioDocumentoEDI, calcolaSconti, noScontoSuOmaggio, dettaglioAgenti, tipoSconto, scontoAValoreUnitario) / riga.QuantitaNetta);
        }

        /// <summary>
        /// Gross value rounded in the document currency, minus the stored discount, plus CONAI.
        /// ImponibileVB is its base-currency equivalent. ImportoSconto and ImportoConai must
        /// already be set.
        /// </summary>
        protected virtual void CalcolaImponbile(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI)
        {
            riga.Imponibile = cambioDocumentoEDI.ValutaDocumento.Arrotonda(riga.QuantitaNetta * riga.ValoreUnitario) - riga.ImportoSconto + riga.ImportoConai;
            riga.ImponibileVB = cambioDocumentoEDI.ControvaloreVB(riga.Imponibile);
            VBScriptWrapper?.Invoke("CalcolaImponbile", this, riga, cambioDocumentoEDI);
        }

        /// <summary>
        /// Works out tax and total in both currencies. quadraImpostaInValuta decides which currency
        /// is worked directly and which is converted from it, so the tax balances exactly in the
        /// chosen one.
        /// </summary>
        protected virtual void CalcolaImposta(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, Boolean valoreUnitarioIvato, Boolean quadraImpostaInValuta, AliquotaIva aliquotaIva)
        {
            decimal totaleInValuta = 0m;
            decimal totaleInVB = 0m;
            decimal importoImpostaInValuta = 0m;
            decimal importoImpostaInVB = 0m;
            decimal imponibileInValuta = riga.Imponibile;
            decimal imponibileInVB = riga.ImponibileVB;

            // With VAT-inclusive prices, the Imponibile from CalcolaImponbile is treated as the
            // total. The tax is extracted from it, and the taxable amount is total minus tax. For
            // example, total 122 with extracted tax T leaves 122 - T.
            if (valoreUnitarioIvato)
            {
                totaleInValuta = cambioDocumentoEDI.ValutaDocumento.Arrotonda(riga.Imponibile);
                totaleInVB = cambioDocumentoEDI.ControvaloreVB(totaleInValuta);
                if (quadraImpostaInValuta)
                {
                    importoImpostaInValuta = cambioDocumentoEDI.ValutaDocumento.ScorporaImposta(totaleInValuta, aliquotaIva.Aliquota);
                    importoImpostaInVB = cambioDocumentoEDI.ControvaloreVB(importoImpostaInValuta);
                }
                else
                {
                    // The base-currency total is converted from the rounded document total, so
                    // both currencies start from the same figure.
                    importoImpostaInVB = cambioDocumentoEDI.ValutaBase.ScorporaImposta(totaleInVB, aliquotaIva.Aliquota);
                    importoImpostaInValuta = cambioDocumentoEDI.Controvalore(importoImpostaInVB);
                }
                imponibileInValuta = totaleInValuta - importoImpostaInValuta;
                imponibileInVB = totaleInVB - importoImpostaInVB;
            }
            else
            {
                // With VAT-exclusive prices, the tax is worked on the taxable amount, and the
                // total is taxable amount plus tax in each currency.
                if (quadraImpostaInValuta)
                {
                    importoImpostaInValuta = cambioDocumentoEDI.ValutaDocumento.CalcolaImposta(imponibileInValuta, aliquotaIva.Aliquota);
                    importoImpostaInVB = cambioDocumentoEDI.ControvaloreVB(importoImpostaInValuta);
                }
                else
                {
                    importoImpostaInVB = cambioDocumentoEDI.ValutaBase.CalcolaImposta(imponibileInVB, aliquotaIva.Aliquota);
                    importoImpostaInValuta = cambioDocumentoEDI.Controvalore(importoImpostaInVB);
                }
                totaleInValuta = imponibileInValuta + importoImpostaInValuta;
                totaleInVB = imponibileInVB + importoImpostaInVB;
            }

            // All six amounts are written together, so Imponibile and ImponibileVB change here
            // only in the VAT-inclusive case.
            riga.Imponibile = imponibileInValuta;
            riga.ImponibileVB = imponibileInVB;
            riga.Imposta = importoImpostaInValuta;
            riga.Totale = totaleInValuta;
            riga.ImpostaVB = importoImpostaInVB;
            riga.TotaleVB = totaleInVB;
            VBScriptWrapper?.Invoke("CalcolaImposta", this, riga, cambioDocumentoEDI, valoreUnitarioIvato, quadraImpostaInValuta, aliquotaIva);
        }

        /// <summary>
        /// Works out the CONAI quantity and amount from the net weight. Processing documents
        /// (BollaLavorazione) are skipped and keep the zeros set by AzzeraImportiRiga.
        /// </summary>
        protected virtual void CalcolaConai(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, TipologiaDocumento tipoDocumento)
        {
            if (tipoDocumento != TipologiaDocumento.BollaLavorazione)
            {
                // With a positive contribution and an exemption of at most 100%, only the
                // non-exempt share counts. Net weight 500 with 20% exemption gives 400. Any other
                // non-zero contribution, such as an exemption above 100 or a negative rate, uses
                // the full net weight.
                if (riga.ImportoContributoConaiTONEURO > 0 && riga.PercentualeEsenzioneConai <= 100)
                {
                    riga.QuantitaConai = ((riga.PesoNetto / 100) * (100 - riga.PercentualeEsenzioneConai));
                }
                else if (riga.ImportoContributoConaiTONEURO == 0) riga.QuantitaConai = 0;
                else riga.QuantitaConai = riga.PesoNetto;
                // When RapportoKGPeso is zero no amount is computed, and the amounts stay as they
                // were.
                if (Impostazioni.RapportoKGPeso != 0)
                {
                    // Quantity divided by the weight ratio gives kilograms, and divided by 1000
                    // gives tonnes, which are multiplied by the per-tonne contribution in base
                    // currency. Quantity 400, ratio 1 and rate 20 give 8. The document-currency
                    // amount is converted from that.
                    riga.ImportoConaiVB = cambioDocumentoEDI.ValutaBase.Arrotonda(((riga.QuantitaConai / (decimal)Impostazioni.RapportoKGPeso) / (decimal)1000) * riga.ImportoContributoConaiTONEURO);
                    riga.ImportoConai = cambioDocumentoEDI.Controvalore(riga.ImportoConaiVB);
                }
            }
            VBScriptWrapper?.Invoke("CalcolaConai", this, riga, cambioDocumentoEDI, tipoDocumento);
        }

        /// <summary>
        /// Azzera le informazioni relative alla generazione automatica dei ratei e risconti.
        /// </summary>
        /// <param name="riga">Riga documento</param>
        public virtual void ResetInfoRateiRisconti(RigaDocumentoOperativo riga)
        {
            // With NrGiorniRateiRisconti at zero, a later GeneraParametriRateiRisconti call
            // produces no definition row for this row.
            riga.GeneraRateiRisconti = false;
            riga.NrGiorniRateiRisconti = 0;
            riga.DataInizioRateiRisconti = DateTime.MinValue;
            riga.DataFineRateiRisconti = DateTime.MinValue;
        }

        /// <summary>
        /// Genera i parametri per calcolare il rateo per la riga documento.
        /// </summary>
        /// <param name="dataCompetenza">Data di competenza</param>
        /// <param name="generaRiga">Restitusice informazioni per  una piu' corretta generazione </param>
        /// <param name="riga">Riga documento</param>
        /// <returns>Parametri per calcolare rateo.</returns>
        public virtual ParametriDefinizioneRateiRiscontiDoc GeneraParametriRateiRisconti(DateTime dataCompetenza, Boolean generaRiga, RigaDocumentoOperativo riga)
        {
            // The definition row is built only when the row has a day count and both dates.
            // Otherwise it stays null and only the default parameters are returned.
            RigaDefinizioneRateiRisconti rigaRate = null;
            if (riga.NrGiorniRateiRisconti != 0 && !DBHelper.IsNullDate(riga.DataInizioRateiRisconti) && !DBHelper.IsNullDate(riga.DataFineRateiRisconti))
            {
                rigaRate = new RigaDefinizioneRateiRisconti
                {
                    NrGiorniCompetenza = riga.NrGiorniRateiRisconti,
                    DataInizio = riga.DataInizioRateiRisconti,
                    DataFine = riga.DataFineRateiRisconti,
                    NumeroRiga = riga.NumeroRiga,
                    CodContoContropartita = riga.ContoContabile,
                    ImportoVB = riga.ImponibileVB + riga.IndetraibileCostoVB + riga.IndetraibileVB,
                    DataCompetenza = dataCompetenza,
                };
            }
            // The default parameters are always built, with both the competence date and the start
            // date set to dataCompetenza.
            var paramRigaDoc = new ParametriDefinizioneRateiRiscontiRigaDoc
            {
                NumeroRigaDoc = riga.NumeroRiga,
                CodContoContropartita = riga.ContoContabile,
                ImportoVB = riga.ImponibileVB + riga.IndetraibileCostoVB + riga.IndetraibileVB,
                DataCompetenza = dataCompetenza,
                DataInizio = dataCompetenza,
            };
            return new ParametriDefinizioneRateiRiscontiDoc
            {
                ParametriRigaDocumentoDefault = paramRigaDoc,
                RigaDefinizioneRateoRisconto = rigaRate,
                GeneraRiga = generaRiga
            };
        }

        /// <summary>
        /// Inserisce nella riga documento le informazioni sulla generazione dei ratei/risconti.
        /// </summary>
        /// <param name="riga">Riga definizione ratei</param>
        /// <param name="nonGenerarePeriodoCompetenza">Specifica se generare il periodo di competenza</param>
        /// <param name="rigaDocumento">Riga documento</param>
        public virtual void SetRateiRisconti(RigaDefinizioneRateiRisconti riga, Boolean nonGenerarePeriodoCompetenza, RigaDocumentoOperativo rigaDocumento)
        {
            // Copies days, dates and the competence-period flag onto the document row.
            // GeneraRateiRisconti is left unchanged.
            rigaDocumento.NrGiorniRateiRisconti = riga.NrGiorniCompetenza;
            rigaDocumento.DataInizioRateiRisconti = riga.DataInizio;
            rigaDocumento.DataFineRateiRisconti = riga.DataFine;
            rigaDocumento.NonGeneraPeriodoCompetenza = nonGenerarePeriodoCompetenza;
        }

        /// <summary>
        /// Unrounded taxable amount used only for the net unit value: gross value minus the
        /// unrounded discount plus the stored CONAI. Nothing on the row is written.
        /// </summary>
        private decimal CalcolaImponbile(RigaDocumentoOperativo riga,
            Cambio cambioDocumentoEDI,
            Boolean calcolaSconti,
            Boolean noScontoSuOmaggio,
            List<RigaDettaglioAgenti> dettaglioAgenti,
            TipoScontoListino tipoSconto,
            Boolean scontoAValoreUnitario)
        {
            return (riga.QuantitaNetta * riga.ValoreUnitario) - CalcolaScontoRiga(
                riga,
                cambioDocumentoEDI,
                calcolaSconti,
                noScontoSuOmaggio,
                dettaglioAgenti,
                tipoSconto,
                scontoAValoreUnitario, false) + riga.ImportoConai;
        }
    }
}
