/*
 * Spreads a document-level discount, surcharge and accessory charges over the VAT summary and the
 * document rows, in proportion to an amount base computed by TotaleImporto.
 * ApplicaScontoMaggiorazione and its edit variant rescale the totals and call Ripartisci on the
 * internal VAT summary. ApplicaScontoMaggiorazioneSuRighe works out each row's net amount and its
 * shares, and puts any rounding remainder on one control row. AggiornaAliquoteCoda copies footer
 * amounts and VAT summary lines into the footer's numbered fields. The analytic movements linked
 * to the document are held in fields that the Get/Set pairs expose, and
 * AggiornaDateMovimentoAnalitico copies the document dates onto the movements not marked as
 * manual.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Analitica;

namespace Pellarex.Operativi
{
    [KnownType(typeof(Pellarex.Common.ProprietaDocumentoVendita))]
    [KnownType(typeof(Pellarex.Common.ProprietaDocumentoAcquisto))]
    [KnownType(typeof(CodaDocumentoOperativo))]
    [KnownType(typeof(OpzioniDocumento))]
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        /// <summary>
        /// Adds a row rule that flags a row with a non-zero ImportoSconto when all four percentage
        /// discounts and ScontoAValore are zero. The message is raised as a Question, with the row
        /// position passed for the placeholder.
        /// </summary>
        protected virtual void CheckImportoSconto(RowValidations rules)
        {
            rules.Add(new RowValidation<RigaDocumentoOperativo>
            {
                Predicate = a => a.Sconto1 == 0 && a.Sconto2 == 0 && a.Sconto3 == 0 && a.Sconto4 == 0 && a.ScontoAValore == 0 && a.ImportoSconto != 0,
                Message = (row, pos) => new MessageItem("Riga: {0} - L'importo sconto è diverso da zero anche se non è stato impostato nessuno sconto.", -1, MessageType.Question, pos)
            });
        }
        /// <summary>
        /// Runs the base fill first and then copies document-level context onto the row parameters:
        /// type, dates, currency, EDI options, declaration ids and the row's VAT code. Any property
        /// the base also sets is overwritten here. The casts require the parameter object to be a
        /// RigaDocumentoOperativoParamEntity and the row to be a RigaDocumentoOperativo; otherwise
        /// they throw InvalidCastException.
        /// </summary>
        protected override void CompilaRigaParamEntity(RigaDocumentoBase rigaDocumentoBase, RigaDocumentoCommonParamEntity rigaParamEntity)
        {
            base.CompilaRigaParamEntity(rigaDocumentoBase, rigaParamEntity);
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).TipoRiga = rigaDocumentoBase.TipoRiga;
            ((RigaDocumentoBaseParamEntity)rigaParamEntity).TipoDocumento = this.TipoDocumento;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).TipoAnagrafica = this.TipologiaAnagrafica;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).DataCompetenza = this.DataCompetenza;
            rigaParamEntity.Categoria = this.Impostazioni.Categoria;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).Proprieta = this.CodiceProprieta;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).Divisa = this.Divisa;
            ((RigaDocumentoBaseParamEntity)rigaParamEntity).TipoFamiglia = this.TipoFamiglia;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).EsplosioneAutomaticaRAEE = this.ProprietaEDI.EsplosioneAutomaticaRAEE;
            rigaParamEntity.ValoreUnitarioIvato = this.ValoreUnitarioIvato;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).QuadraImpostaInValuta = this.QuadraImpostaInValuta;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).CambioDocumentoEDI = this.CambioDocumentoEDI;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).NoScontoSuOmaggio = this.Impostazioni.NoScontoSuOmaggio;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).GestisciDescrizioniAggiuntive = this.ProprietaEDI.GestisciDescrizioniAggiuntive;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).TipoGestioneDescrizioni = this.ProprietaEDI.TipoGestioneDescrizioni;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).SoggettoDichiarazioneIntento = this.SoggettoDichiarazioneIntento;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).IdDichiarazione = this.IdDichiarazione;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).IdDichiarazione2 = this.IdDichiarazione2;
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).Iva = ((RigaDocumentoOperativo)rigaDocumentoBase).Iva;
        }
        public virtual void ApplicaScontoMaggiorazione(decimal importoDaRipartire, short segno)
        {
            // The base is read before any total changes, so every share below is computed against
            // the same starting amount.
            decimal totaleMerce = this.TotaleImporto();
            decimal totaleImponibileOmaggi = this.TotaleImponibileOmaggi;
            // A zero base or zero amount skips all rescaling and avoids dividing by zero, but the
            // script hook below still runs.
            if (totaleMerce != 0 && importoDaRipartire != 0)
            {
                // Adds this total's proportional share of the amount, with its sign taken from
                // segno. Example: TotaleMerce 800, base 1000, amount 50, segno -1 gives 800 + 50 ×
                // 0.8 × -1 = 760 before rounding.
                this.TotaleMerce = ValutaDocumento.Arrotonda(TotaleMerce + importoDaRipartire * (TotaleMerce / totaleMerce) * segno);
                // Free goods take their share only when discounts on free goods are allowed.
                if (!this.Impostazioni.NoScontoSuOmaggio)
                    this.TotaleOmaggi = ValutaDocumento.Arrotonda(TotaleOmaggi + importoDaRipartire * (TotaleOmaggi / totaleMerce) * segno);

                // TotaleImporto leaves free goods out of the base when NoScontoSuOmaggio is set,
                // so TotaleImponibileOmaggi is added back here before the amount is spread over
                // the VAT summary.
                if (this.Impostazioni.NoScontoSuOmaggio)
                    mCastellettoIvaInternal.Ripartisci(totaleMerce + totaleImponibileOmaggi, importoDaRipartire, segno);
                else
                    mCastellettoIvaInternal.Ripartisci(totaleMerce, importoDaRipartire, segno);
            }

            // Gives the document's script a chance to act after the built-in logic, with the same
            // arguments.
            if (this.VBScriptWrapper != null)
                this.VBScriptWrapper.Invoke("ApplicaScontoMaggiorazione", this, importoDaRipartire, segno);
        }
        /// <summary>
        /// Same spreading over the VAT summary as ApplicaScontoMaggiorazione, but it leaves
        /// TotaleMerce and TotaleOmaggi unchanged. It calls the script hook under the same name
        /// "ApplicaScontoMaggiorazione".
        /// </summary>
        public virtual void ApplicaScontoMaggiorazioneInModifica(decimal importoDaRipartire, short segno)
        {
            decimal totaleMerce = this.TotaleImporto();
            decimal totaleImponibileOmaggi = this.TotaleImponibileOmaggi;
            if (totaleMerce != 0 && importoDaRipartire != 0)
            {
                if (this.Impostazioni.NoScontoSuOmaggio)
                    mCastellettoIvaInternal.Ripartisci(totaleMerce + totaleImponibileOmaggi, importoDaRipartire, segno);
                else
                    mCastellettoIvaInternal.Ripartisci(totaleMerce, importoDaRipartire, segno);
            }

            if (this.VBScriptWrapper != null)
                this.VBScriptWrapper.Invoke("ApplicaScontoMaggiorazione", this, importoDaRipartire, segno);
        }
        /// <summary>
        /// Base amount for every proportional share in this class. In taxable mode it is the
        /// internal summary's taxable total plus the EDI summary's non-taxable total. Otherwise it
        /// is the internal summary's gross total. When NoScontoSuOmaggio is set it takes out the
        /// free goods: their taxable value in the first case, TotaleOmaggi in the second.
        /// </summary>
        protected virtual decimal TotaleImporto()
        {
            if (this.CalcoliSuImponibile)
            {
                if (this.Impostazioni.NoScontoSuOmaggio)
                    return this.mCastellettoIvaInternal.TotaleImponibile + this.CastellettoIvaEDI.TotaleNonImponibile - this.TotaleImponibileOmaggi;

                return this.mCastellettoIvaInternal.TotaleImponibile + this.CastellettoIvaEDI.TotaleNonImponibile;
            }
            else
            {
                if (this.Impostazioni.NoScontoSuOmaggio)
                    return this.mCastellettoIvaInternal.Totale - this.TotaleOmaggi;

                return this.mCastellettoIvaInternal.Totale;
            }
        }
        protected void ApplicaScontoMaggiorazioneSuRighe()
        {
            decimal importoSconto = 0M;
            decimal importoMaggiorazione = 0M;
            decimal sconto = 0M;
            decimal maggiorazione = 0M;
            decimal totaleSconto = 0M;
            decimal totaleMaggiorazione = 0M;

            // Row shares below divide each row's Imponibile by this single base.
            decimal totaleImporto = this.TotaleImporto();

            decimal sconto2 = 0M;
            decimal maggiorazione2 = 0M;
            decimal spesa2 = 0M;

            decimal spesa = 0M;
            decimal totaleSpesa = 0M;

            decimal totaleSpesaAccessoria = 0M;

            // Only rows that carry amounts take part: text and note rows and rows with a blank VAT
            // code are left out. Sorting by IdRiga makes the lowest-id row the control row that
            // absorbs rounding remainders.
            List<RigaDocumentoOperativo> LstRighe = this.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga != TipoRigaDocumento.Testo && a.TipoRiga != TipoRigaDocumento.Nota && !String.IsNullOrWhiteSpace(a.Iva))
                                                                                        .OrderBy(a => a.IdRiga).ToList();

            // Shipping and collection charges count only when the footer flags say they are
            // charged. Packing, miscellaneous and accessory charges count whenever they are
            // non-zero.
            if (this.CodaDocumento.AddebitaSpeseSpedizione && this.CodaDocumento.SpeseSpedizione != 0)
                totaleSpesaAccessoria += this.CodaDocumento.SpeseSpedizione;

            if (this.CodaDocumento.SpeseImballo != 0)
                totaleSpesaAccessoria += this.CodaDocumento.SpeseImballo;

            if (this.CodaDocumento.SpeseVarie != 0)
                totaleSpesaAccessoria += this.CodaDocumento.SpeseVarie;

            if (this.CodaDocumento.SpeseAccessorie != 0)
                totaleSpesaAccessoria += this.CodaDocumento.SpeseAccessorie;

            if (this.CodaDocumento.AddebitaSpeseIncasso && this.CodaDocumento.SpeseIncasso != 0)
                totaleSpesaAccessoria += this.CodaDocumento.SpeseIncasso;

            // With a zero base no shares can be computed, so every row is reset to its plain
            // Imponibile further down.
            if (totaleImporto != 0)
            {
                if (this.CodaDocumento.ImportoSconto != 0 || this.CodaDocumento.ImportoMaggiorazione != 0 || totaleSpesaAccessoria != 0)
                {
                    foreach (RigaDocumentoOperativo riga in LstRighe)
                    {
                        // A free-goods row takes a share unless NoScontoSuOmaggio is set.
                        if (riga.TipoRiga != TipoRigaDocumento.Omaggio || !this.Impostazioni.NoScontoSuOmaggio)
                        {
                            // Each share is rounded on its own, so the sum can differ from the
                            // footer amount. Example: a discount of 10 over three rows of 100 each
                            // (base 300) gives 3.33 per row at two decimals, a total of 9.99, and
                            // the remaining 0.01 is settled later on the control row.
                            sconto = this.ValutaDocumento.Arrotonda(this.CodaDocumento.ImportoSconto * riga.Imponibile / totaleImporto);
                            maggiorazione = this.ValutaDocumento.Arrotonda(this.CodaDocumento.ImportoMaggiorazione * (riga.Imponibile / totaleImporto));
                            totaleSconto += sconto;
                            totaleMaggiorazione += maggiorazione;

                            // The combined adjustment (surcharge minus discount) is stored only as
                            // its value in the VB currency, converted through CambioDocumentoEDI.
                            riga.MaggiorazioniScontiRipartitiVB = this.CambioDocumentoEDI.ControvaloreVB(maggiorazione - sconto);
                            riga.ImportoNettoRiga = riga.Imponibile - sconto;
                            riga.ImportoNettoRiga = riga.ImportoNettoRiga + maggiorazione;
                            riga.ImportoNettoRigaVB = this.CambioDocumentoEDI.ControvaloreVB(riga.ImportoNettoRiga);


                            // The row's share of accessory charges is recorded separately and is
                            // not added to ImportoNettoRiga.
                            spesa = this.ValutaDocumento.Arrotonda(totaleSpesaAccessoria * riga.Imponibile / totaleImporto);
                            totaleSpesa += spesa;
                            riga.SpeseRipartiteVB = this.CambioDocumentoEDI.ControvaloreVB(spesa);
                        }
                        else
                        {
                            // An excluded free-goods row keeps its Imponibile as its net amount,
                            // and its shares are zeroed so values from an earlier run do not
                            // remain.
                            riga.ImportoNettoRiga = riga.Imponibile;
                            riga.ImportoNettoRiga = riga.ImportoNettoRiga;
                            riga.ImportoNettoRigaVB = this.CambioDocumentoEDI.ControvaloreVB(riga.ImportoNettoRiga);
                            riga.MaggiorazioniScontiRipartitiVB = 0;
                            riga.SpeseRipartiteVB = 0;
                        }
                    }

                    // Sets the targets the rounded shares must add up to. In taxable mode these
                    // are the footer amounts as they are.
                    if (CalcoliSuImponibile)
                    {
                        importoSconto = CodaDocumento.ImportoSconto;
                        importoMaggiorazione = CodaDocumento.ImportoMaggiorazione;
                        spesa2 = totaleSpesaAccessoria;
                    }
                    else
                    {
                        // In gross mode an average rate is derived from the base and the EDI
                        // taxable total, and each footer amount is reduced by what ScorporaImposta
                        // returns for that rate. Example: base 1220 and taxable 1000 give (1.22 -
                        // 1) × 100 = 22. A zero taxable total is replaced by 1 so the division
                        // cannot fail.
                        importoSconto = CodaDocumento.ImportoSconto - ValutaDocumento.ScorporaImposta(CodaDocumento.ImportoSconto, (totaleImporto / (this.CastellettoIvaEDI.TotaleImponibile == 0 ? 1 : this.CastellettoIvaEDI.TotaleImponibile) - 1) * 100);
                        importoMaggiorazione = CodaDocumento.ImportoMaggiorazione - ValutaDocumento.ScorporaImposta(CodaDocumento.ImportoMaggiorazione, (totaleImporto / (this.CastellettoIvaEDI.TotaleImponibile == 0 ? 1 : this.CastellettoIvaEDI.TotaleImponibile) - 1) * 100);
                        spesa2 = totaleSpesaAccessoria - ValutaDocumento.ScorporaImposta(totaleSpesaAccessoria, (totaleImporto / (this.CastellettoIvaEDI.TotaleImponibile == 0 ? 1 : this.CastellettoIvaEDI.TotaleImponibile) - 1) * 100);
                    }

                    // Remainders between each target and the sum of its rounded row shares.
                    sconto2 = importoSconto - totaleSconto;
                    maggiorazione2 = importoMaggiorazione - totaleMaggiorazione;
                    spesa2 = spesa2 - totaleSpesa;

                    // The control row is the first filtered row. When no row passes the filter it
                    // falls back to the document's first row, which needs the document to have at
                    // least one row and needs that row to be a RigaDocumentoOperativo.
                    RigaDocumentoOperativo rigaControllo;
                    if (LstRighe.Count > 0)
                        rigaControllo = LstRighe[0];
                    else
                        rigaControllo = (RigaDocumentoOperativo)this.GetRigheDocumento()[0];

                    if (LstRighe.Count > 0)
                        rigaControllo = LstRighe[0];
                    else
                        rigaControllo = (RigaDocumentoOperativo)this.GetRigheDocumento()[0];

                    // A discount remainder lowers the control row's net amount and its VB
                    // adjustment. The VB net amount is then recomputed from the new net amount.
                    if (sconto2 != 0)
                    {
                        rigaControllo.ImportoNettoRiga = rigaControllo.ImportoNettoRiga - sconto2;
                        rigaControllo.ImportoNettoRigaVB = this.CambioDocumentoEDI.ControvaloreVB(rigaControllo.ImportoNettoRiga);
                        rigaControllo.MaggiorazioniScontiRipartitiVB = rigaControllo.MaggiorazioniScontiRipartitiVB - this.CambioDocumentoEDI.ControvaloreVB(sconto2);
                    }
                    if (maggiorazione2 != 0)
                    {
                        rigaControllo.ImportoNettoRiga = rigaControllo.ImportoNettoRiga + maggiorazione2;
                        rigaControllo.ImportoNettoRigaVB = this.CambioDocumentoEDI.ControvaloreVB(rigaControllo.ImportoNettoRiga);
                        rigaControllo.MaggiorazioniScontiRipartitiVB = rigaControllo.MaggiorazioniScontiRipartitiVB + this.CambioDocumentoEDI.ControvaloreVB(maggiorazione2);
                    }
                    // A charge remainder changes only the control row's VB charge share, matching
                    // how charge shares are kept apart from net amounts above.
                    if (spesa2 != 0)
                    {

                        rigaControllo.SpeseRipartiteVB = rigaControllo.SpeseRipartiteVB + this.CambioDocumentoEDI.ControvaloreVB(spesa2);
                    }
                }
                else
                {
                    // With nothing to distribute, each row is reset so that shares from an earlier
                    // calculation do not remain.
                    foreach (var riga in LstRighe)
                    {
                        riga.ImportoNettoRiga = riga.Imponibile;
                        riga.ImportoNettoRigaVB = this.CambioDocumentoEDI.ControvaloreVB(riga.ImportoNettoRiga);
                        riga.MaggiorazioniScontiRipartitiVB = 0;
                        riga.SpeseRipartiteVB = 0;
                    }
                }
            }
            else
            {
                foreach (var riga in LstRighe)
                {
                    riga.ImportoNettoRiga = riga.Imponibile;
                    riga.ImportoNettoRigaVB = this.CambioDocumentoEDI.ControvaloreVB(riga.ImportoNettoRiga);
                    riga.MaggiorazioniScontiRipartitiVB = 0;
                    riga.SpeseRipartiteVB = 0;
                }
            }
        }
        /// <summary>
        /// Rescales the taxable value of free goods by its proportional share of the amount, using
        /// the same formula as TotaleMerce above. The base is read before the update, even though
        /// TotaleImporto may subtract this same value.
        /// </summary>
        protected void ApplicaScontoMaggiorazioneImponibileOmaggi(decimal importo, short segno)
        {
            decimal totaleMerce = TotaleImporto();
            if (totaleMerce != 0 && importo != 0)
            {
                TotaleImponibileOmaggi = ValutaDocumento.Arrotonda(TotaleImponibileOmaggi + importo * (TotaleImponibileOmaggi / totaleMerce) * segno);
            }
        }
        /// <summary>
        /// Fills the VB-currency equivalents of every footer discount, surcharge and charge amount,
        /// all converted through CambioDocumentoEDI.
        /// </summary>
        protected virtual void AggiornaAliquoteCoda()
        {
            CodaDocumento.ImportoScontoVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.ImportoSconto);
            CodaDocumento.ImportoMaggiorazioneVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.ImportoMaggiorazione);
            CodaDocumento.SpeseBolliVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.SpeseBolli);
            CodaDocumento.SpeseIncassoVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.SpeseIncasso);
            CodaDocumento.SpeseSpedizioneVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.SpeseSpedizione);
            CodaDocumento.SpeseImballoVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.SpeseImballo);
            CodaDocumento.SpeseAccessorieVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.SpeseAccessorie);
            CodaDocumento.SpeseVarieVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.SpeseVarie);

            // The VAT summary lines are copied into numbered footer fields starting at 1 in
            // summary order: the first line fills CodIva1, Aliquota1 and so on, the second line
            // fills CodIva2, and so on.
            int contatore = 1;
            foreach (RigaCastelletto riga in this.CastellettoIvaEDI.Castelletto)
            {
                CodaDocumento.Fields["CodIva" + contatore.ToString()] = riga.Iva;
                CodaDocumento.Fields["Aliquota" + contatore.ToString()] = riga.Aliquota;
                CodaDocumento.Fields["Imponibile" + contatore.ToString()] = riga.Imponibile;
                CodaDocumento.Fields["Imposta" + contatore.ToString()] = riga.Imposta;
                CodaDocumento.Fields["Totale" + contatore.ToString()] = riga.Totale;
                CodaDocumento.Fields["ImponibileVB" + contatore.ToString()] = riga.ImponibileVB;
                CodaDocumento.Fields["ImpostaVB" + contatore.ToString()] = riga.ImpostaVB;
                CodaDocumento.Fields["TotaleVB" + contatore.ToString()] = riga.TotaleVB;

                contatore++;
            }
        }
        /// <summary>
        /// Adds one row's packages, weights and volume to the footer totals when automatic packing
        /// is on. The totals are only added to here, so a caller that recalculates must reset them
        /// and call this once per row.
        /// </summary>
        public virtual void CalcolaImballaggiAutomatici(RigaDocumentoOperativo riga)
        {
            if (CodaDocumento.ImballaggioAutomatico)
            {
                CodaDocumento.TotaleNumeroColli += riga.NumeroColli;
                CodaDocumento.TotalePesoNetto += riga.PesoNetto;
                CodaDocumento.TotalePesoLordo += riga.PesoLordo;
                CodaDocumento.TotaleCubaggio += riga.Cubaggio;
            }

            if (this.VBScriptWrapper != null)
                this.VBScriptWrapper.Invoke("CalcolaImballaggiAutomatici", this, riga);
        }

        /// <summary>
        /// Public entry point to the protected base computation, so callers get the same base used
        /// for the proportional shares.
        /// </summary>
        public virtual decimal CalcolaTotaleImporto()
        {
            return this.TotaleImporto();
        }
        public virtual void SetTipoRegistro(TipoRegistro tipoRegistro, bool applicaDefault)
        {
            this.TipoRegistroIva = tipoRegistro;
        }
        /// <summary>
        /// True when the company setting for the document's cycle allows charges in cost-centre
        /// analytics and the document has at least one operative row. At least one charge type must
        /// also be enabled for cost-centre movements and have a non-zero VB taxable amount in the
        /// EDI summary. The cycle setting is the sales one for CicloAttivo and VenditaManutenzioni
        /// and the purchase one otherwise.
        /// </summary>
        public bool GeneraMovAnaCdcSpese()
        {
            if ((TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || TipoFamiglia == TipoFamigliaDocumento.VenditaManutenzioni ?
                Impostazioni.ParametriAziendaAnaliticaEDI.SpeseVENInAnaCdc
                : Impostazioni.ParametriAziendaAnaliticaEDI.SpeseACQInAnaCdc)
                && GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
            {
                // Unlike the charge sum used for row shares, stamp duty (bolli) counts here.
                if (
                    (Impostazioni.SpeseAccessorieGeneraMovAnaCdc && CastellettoIvaEDI.ImponibileSpeseAccessorieVB != 0) ||
                    (Impostazioni.SpeseBolliGeneraMovAnaCdc && CastellettoIvaEDI.ImponibileSpeseBolliVB != 0) ||
                    (Impostazioni.SpeseImballoGeneraMovAnaCdc && CastellettoIvaEDI.ImponibileSpeseImballoVB != 0) ||
                    (Impostazioni.SpeseIncassoGeneraMovAnaCdc && CastellettoIvaEDI.ImponibileSpeseIncassoVB != 0) ||
                    (Impostazioni.SpeseSpedizioneGeneraMovAnaCdc && CastellettoIvaEDI.ImponibileSpeseSpedizioneVB != 0) ||
                    (Impostazioni.SpeseVarieGeneraMovAnaCdc && CastellettoIvaEDI.ImponibileSpeseVarieVB != 0)
                    )
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Same test as GeneraMovAnaCdcSpese but for job-order analytics. It returns false straight
        /// away when the document has no job-order reason code (CodCausaleCommessa).
        /// </summary>
        public bool GeneraMovAnaComSpese()
        {
            if (!string.IsNullOrWhiteSpace(CodCausaleCommessa))
            {
                if ((TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || TipoFamiglia == TipoFamigliaDocumento.VenditaManutenzioni ?
                    Impostazioni.ParametriAziendaAnaliticaEDI.SpeseVENInAnaCom
                    : Impostazioni.ParametriAziendaAnaliticaEDI.SpeseACQInAnaCom)
                    && GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
                {
                    if (
                        (Impostazioni.SpeseAccessorieGeneraMovAnaCom && CastellettoIvaEDI.ImponibileSpeseAccessorieVB != 0) ||
                        (Impostazioni.SpeseBolliGeneraMovAnaCom && CastellettoIvaEDI.ImponibileSpeseBolliVB != 0) ||
                        (Impostazioni.SpeseImballoGeneraMovAnaCom && CastellettoIvaEDI.ImponibileSpeseImballoVB != 0) ||
                        (Impostazioni.SpeseIncassoGeneraMovAnaCom && CastellettoIvaEDI.ImponibileSpeseIncassoVB != 0) ||
                        (Impostazioni.SpeseSpedizioneGeneraMovAnaCom && CastellettoIvaEDI.ImponibileSpeseSpedizioneVB != 0) ||
                        (Impostazioni.SpeseVarieGeneraMovAnaCom && CastellettoIvaEDI.ImponibileSpeseVarieVB != 0)
                        )
                        return true;
                }
            }

            return false;
        }
        /// <summary>
        /// The Get/Set pairs below hand out and replace the stored references directly, so changes
        /// made by a caller affect the document's own movements.
        /// </summary>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> GetMovimentiAnaliticiCDC()
        {
            return mMovimentiAnaliticiCDC;
        }

        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> GetMovimentiAnaliticiCDCSpese()
        {
            return mMovimentiAnaliticiCDCSpese;
        }

        public MovimentoAnaliticoCom GetMovimentoAnaliticoCom()
        {
            return mMovimentoAnaliticoCom;
        }
        public MovimentoAnaliticoCdc GetMovimentoAnaliticoCdc()
        {
            return this.mMovimentoAnaliticoCdcDettagli;
        }

        public void SetMovimentiAnaliticiCDC(ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiAnaliticiCDC)
        {
            mMovimentiAnaliticiCDC = movimentiAnaliticiCDC;
        }

        public void SetMovimentiAnaliticiCDCSpese(ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiAnaliticiCDCSpese)
        {
            mMovimentiAnaliticiCDCSpese = movimentiAnaliticiCDCSpese;
        }

        public void SetMovimentoAnaliticoCom(MovimentoAnaliticoCom movimentoAnaliticoCom)
        {
            mMovimentoAnaliticoCom = movimentoAnaliticoCom;
        }

        public void SetMovimentoAnaliticoCdcDettagli(MovimentoAnaliticoCdc movimentoAnaliticoCdc)
        {
            mMovimentoAnaliticoCdcDettagli = movimentoAnaliticoCdc;
        }

        /// <summary>
        /// Copies the document's registration and accrual dates onto each linked analytic movement
        /// not marked as manual. Movement heads get both dates and their rows get only the accrual
        /// date.
        /// </summary>
        public void AggiornaDateMovimentoAnalitico()
        {
            // Movimenti analitici Com
            if ((GetMovimentoAnaliticoCom() != null) && (!GetMovimentoAnaliticoCom().Testa.MovimentoManuale))
            {
                this.GetMovimentoAnaliticoCom().Testa.DataRegistrazione = this.DataRegistrazione;
                this.GetMovimentoAnaliticoCom().Testa.DataCompetenza = this.DataCompetenza;
                // ToList makes a list of the rows so that List.ForEach can be used to set each
                // date.
                GetMovimentoAnaliticoCom().Righe.ToList().ForEach(r => r.DataCompetenza = this.DataCompetenza);
            }

            // Movimento analitico CDC (dettagli)
            if ((GetMovimentoAnaliticoCdc() != null) && (!GetMovimentoAnaliticoCdc().Testa.MovimentoManuale))
            {
                this.GetMovimentoAnaliticoCdc().Testa.DataRegistrazione = this.DataRegistrazione;
                this.GetMovimentoAnaliticoCdc().Testa.DataCompetenza = this.DataCompetenza;
                GetMovimentoAnaliticoCdc().Righe.ToList().ForEach(r => r.DataCompetenza = this.DataCompetenza);
            }

            // Movimenti analitici CDC
            if (GetMovimentiAnaliticiCDC() != null)
            {
                // Each head's rows are found by IdRelation in UnfilteredSlave, so rows hidden by
                // the current filter are updated too.
                foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in GetMovimentiAnaliticiCDC().Master)
                {
                    if (!testa.MovimentoManuale)
                    {
                        testa.DataRegistrazione = this.DataRegistrazione;
                        testa.DataCompetenza = this.DataCompetenza;
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.IdRelation == testa.IdRelation))
                            riga.DataCompetenza = this.DataCompetenza;
                    }
                }
            }
        }
    }
}
